/*
 * Shows another player's identity card: name, id, level, personal details, tags, signature, like
 * count and photo. OnUIResLoaded caches every widget reference and loads the default frame
 * texture. If SetLookCardInfo was called earlier, it also asks FriendsManager for the card data by
 * role id. InitInfo then fills the widgets from FriendsManager.lookedPlayerCardInfo, so it has to
 * run after the references are cached. OnPreDestroy clears that shared card state in the manager.
 */
using System.Collections;
using System.Text;
using Common;
using Database;
using Locale;
using Network.Messages;
using UnityEngine;

public class RPCardInfo : UIScene
{
	private Transform mTran;

	private UISprite careerSprite;

	private UILabel playerName;

	private UILabel playerLv;

	private UILabel sex;

	private UILabel hometown;

	private UILabel location;

	private UILabel age;

	private UILabel zodiac;

	private UILabel birthMonth;

	private UILabel birthDay;

	private UILabel family;

	private UILabel blood;

	private UILabel process;

	private GameObject tagTmp;

	private UIGrid tagGrid;

	private UILabel sign;

	private GameObject likeBtn;

	private UILabel likeLabel;

	private UISprite sexSprite;

	private UILabel compeleteDegree;

	private UITexture mTexture;

	private GameObject bg;

	private UITexture defaultTexture;

	private UILabel idLabel;

	/// <summary>
	/// Only its m_roleID is read here, and only if it is set before the resources finish loading.
	/// </summary>
	private GS2U_LookRPInfo_Result lookCardInfo;

	protected override void OnUIResLoaded()
	{
		mTran = base.transform;
		careerSprite = mTran.Find("detail/career").GetComponent<UISprite>();
		playerName = mTran.Find("detail/name").GetComponent<UILabel>();
		idLabel = mTran.Find("detail/id").GetComponent<UILabel>();
		playerLv = mTran.Find("detail/lv").GetComponent<UILabel>();
		sex = mTran.Find("right/info/sex/value").GetComponent<UILabel>();
		hometown = mTran.Find("right/info/hometown/value").GetComponent<UILabel>();
		location = mTran.Find("right/info/location/value").GetComponent<UILabel>();
		age = mTran.Find("right/info/age/value").GetComponent<UILabel>();
		zodiac = mTran.Find("right/info/constellation/value").GetComponent<UILabel>();
		birthMonth = mTran.Find("right/info/birth/month/value").GetComponent<UILabel>();
		birthDay = mTran.Find("right/info/birth/day/value").GetComponent<UILabel>();
		family = mTran.Find("right/info/family/value").GetComponent<UILabel>();
		blood = mTran.Find("right/info/blood/value").GetComponent<UILabel>();
		// process and compeleteDegree point at the same label; InitInfo writes only through
		// compeleteDegree.
		process = mTran.Find("right/info/completeDegree").GetComponent<UILabel>();
		tagTmp = mTran.Find("right/tab/tmp").gameObject;
		tagGrid = mTran.Find("right/tab/grid").GetComponent<UIGrid>();
		sign = mTran.Find("sign/Input/Label").GetComponent<UILabel>();
		likeBtn = mTran.Find("detail/like/sprite").gameObject;
		likeLabel = mTran.Find("detail/like/count").GetComponent<UILabel>();
		sexSprite = mTran.Find("detail/sex").GetComponent<UISprite>();
		compeleteDegree = mTran.Find("right/info/completeDegree").GetComponent<UILabel>();
		mTexture = mTran.Find("head/texture").GetComponent<UITexture>();
		bg = mTran.Find("head/Background").gameObject;
		// Both the photo texture and its background open the photo panel.
		UIEventListener.Get(mTexture.gameObject).onClick = ClickTexture;
		UIEventListener.Get(bg).onClick = ClickTexture;
		defaultTexture = bg.GetComponent<UITexture>();
		InitBgPic();
		if (lookCardInfo != null)
		{
			Singleton<FriendsManager>.Instance.RequestCardInfoByID(lookCardInfo.m_roleID, true);
		}
	}

	private void InitBgPic()
	{
		RPCardInfo tPanel = this;
		// When the load finishes, the texture is kept only while the panel reference still tests
		// non-null; otherwise it is unloaded.
		TextureLoader.AsyncLoadTexture("Textures/UI/Frame_AddPicture", delegate(UnityEngine.Object retObject)
		{
			Texture2D texture2D = retObject as Texture2D;
			if (tPanel != null)
			{
				if (texture2D != null)
				{
					defaultTexture.mainTexture = texture2D;
				}
				base.m_dynaUsedTextures.Add(texture2D);
			}
			else
			{
				TextureLoader.UnloadTexture(ref texture2D);
			}
			tPanel = null;
		});
	}

	/// <summary>
	/// Only stores the result; it causes a request only if called before OnUIResLoaded runs.
	/// </summary>
	public void SetLookCardInfo(GS2U_LookRPInfo_Result info)
	{
		lookCardInfo = info;
	}

	/// <summary>
	/// Returns without touching any widget when the manager holds no card data.
	/// </summary>
	public void InitInfo()
	{
		GS2U_Identity_Ack info = Singleton<FriendsManager>.Instance.lookedPlayerCardInfo;
		if (info == null)
		{
			return;
		}
		careerSprite.spriteName = PlayerCareer.GetCareerIcon((int)info.m_career, true);
		playerName.text = info.m_name;
		idLabel.text = "id: " + FriendsManager.getShortUID((long)info.m_id);
		playerLv.text = string.Format(TextManager.GetText_S(TextDef.equip_refining_level), info.m_level);
		// An m_sex of 0 shows the friend_21 text, and any other value shows friend_20.
		sex.text = ((info.m_sex == 0) ? TextManager.GetText_S(TextDef.friend_21) : TextManager.GetText_S(TextDef.friend_20));
		hometown.text = Singleton<FriendsManager>.Instance.GetProvinceAndCity(info.m_idi_hometown1, info.m_idi_hometown2);
		// Zero means the field is unset and is shown blank: an age of 0 gives "", while 25 gives
		// "25". Zodiac, birth month, birth day and blood type follow the same rule.
		age.text = ((info.m_idi_age == 0) ? "" : info.m_idi_age.ToString());
		location.text = Singleton<FriendsManager>.Instance.GetProvinceAndCity(info.m_idi_location1, info.m_idi_location2);
		zodiac.text = ((info.m_idi_zodiac == 0) ? "" : Cfgidentity_zodiac.Get(info.m_idi_zodiac).name);
		birthMonth.text = ((info.m_idi_birthmonth == 0) ? "" : info.m_idi_birthmonth.ToString());
		birthDay.text = ((info.m_idi_birthday == 0) ? "" : info.m_idi_birthday.ToString());
		family.text = info.m_familyName;
		blood.text = ((info.m_idi_bloodType == 0) ? "" : Singleton<FriendsManager>.Instance.GetBloodName(info.m_idi_bloodType));
		InitTab(info.m_idi_listTag);
		sign.text = info.m_idi_sign;
		UIEventListener.Get(likeBtn).onClick = delegate
		{
			// Passes the like label and sprite so the manager can update them after sending
			// operation 0 for this player.
			Singleton<FriendsManager>.Instance.RequestFriendOpration(info.m_id, 0, likeLabel, likeBtn.GetComponent<UISprite>());
		};
		likeLabel.text = info.m_like.ToString();
		sexSprite.spriteName = PlayerCareer.GetSexIcon(info.m_sex);
		// An already liked card shows the liked sprite and disables the collider, so the button
		// cannot be pressed again.
		if (info.m_isGiveLike)
		{
			likeBtn.GetComponent<UISprite>().spriteName = "Button_Liked";
			likeBtn.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			likeBtn.GetComponent<UISprite>().spriteName = "Button_Like";
			likeBtn.GetComponent<BoxCollider>().enabled = true;
		}
		compeleteDegree.text = Singleton<FriendsManager>.Instance.GetCompleteDegree(info);
		UpdateFaceTexture(info.m_idi_face);
	}

	private void UpdateFaceTexture(System.Collections.Generic.List<byte> md5)
	{
	}

	private void OnUpdatePhotoTexture(byte[] data, int index)
	{
		// Only index -1 with data replaces the photo; the texture is created at 256x256, LoadImage
		// resizes it to the image's size, and it is registered with the dynamic textures.
		if (index == -1 && data != null)
		{
			Texture2D texture2D = new Texture2D(256, 256);
			texture2D.LoadImage(data);
			AddDynaUsedTextures(texture2D);
			mTexture.mainTexture = texture2D;
		}
	}

	public IEnumerator LoadLocalTexture(string filePath, UITexture mTexture)
	{
		StringBuilder newStringBuilder = Common.StringUtils.newStringBuilder;
		newStringBuilder.Append("file://");
		newStringBuilder.Append(filePath);
		WWW www = new WWW(newStringBuilder.ToString());
		yield return www;
		if (mTexture != null)
		{
			mTexture.mainTexture = www.texture;
		}
		else
		{
			UnityEngine.Object.Destroy(www.texture);
		}
	}

	private void ClickTexture(GameObject obj)
	{
		ShowPhotoPanel.Open();
	}

	/// <summary>
	/// Clones the template once per tag, names each clone after the tag's byte value and marks the
	/// grid to reposition; a null list adds nothing.
	/// </summary>
	private void InitTab(System.Collections.Generic.List<byte> tabs)
	{
		if (tabs != null)
		{
			for (int i = 0; i < tabs.Count; i++)
			{
				GameObject tagItem = NGUITools.AddChild(tagGrid.gameObject, tagTmp);
				tagItem.SetActive(value: true);
				tagItem.name = tabs[i].ToString();
			}
			tagGrid.repositionNow = true;
		}
	}

	/// <summary>
	/// Resets the manager's card flag and clears the looked-up card data when the panel is
	/// destroyed.
	/// </summary>
	protected override void OnPreDestroy()
	{
		Singleton<FriendsManager>.Instance.isInitPlayerCardInfo = false;
		Singleton<FriendsManager>.Instance.lookedPlayerCardInfo = null;
	}
}
