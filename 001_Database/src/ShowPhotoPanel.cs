/*
 * Shows up to three photos of the player being looked at, plus an enlarged view of one of them.
 * OnUIResLoaded binds the three photo slots, starts async loads of the decorative backgrounds and
 * calls InitPic, which records the indexes of pictures that carry an md5. UpdatePic decodes image
 * bytes into the slot chosen by index. Clicking a slot that has a texture copies it into the
 * enlarged view, and clicking its mask hides it again. LoadTexture reads a local file, hands its
 * bytes and md5 to the friend manager's upload request and saves the path in PlayerPrefs.
 */
using UnityEngine;
using Common;
using Network.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Network;

/// <summary>
/// 好友的照片展示
/// </summary>

public class ShowPhotoPanel : UIScene {
	
	private Transform mTran;
	private GameObject closeBtn;

	private UITexture texture1;
	private UITexture texture2;
	private UITexture texture3;

	private GameObject textureObj1;
	private GameObject textureObj2;
	private GameObject textureObj3;

	private GameObject textureSelect1;
	private GameObject textureSelect2;
	private GameObject textureSelect3;

	private UITexture leftTexture;
	private UITexture rightTexture;

	private UITexture bg1;
	private UITexture bg2;
	private UITexture bg3;

	/// <summary>
	/// Initial size for each new Texture2D; LoadImage in UpdatePic replaces it with the decoded
	/// image's own size.
	/// </summary>
	public const int m_textureWidth = 312;
	public const int m_textureHight = 392;

	private GameObject showPhotoObj;
	private GameObject maskObj;
	private UITexture showPhotoTexture;
	
	private GameObject currentClickTexture;
	private UITexture currentAddTexture;
	private string Frame_AddPicture = "Textures/UI/Frame_AddPicture";
	private string Friend_PictureLineLeft = "Textures/UI/Friend_PictureLine1";
	private string Friend_PictureLineRight = "Textures/UI/Friend_PictureLine2";
	
	/// <summary>
	/// Indexes into m_idi_listPic whose md5 is not null, filled only by InitPic.
	/// </summary>
	public List<int> needDownLoadIndex = new List<int>();
	public static ShowPhotoPanel Open()
	{
		var panel = UIManager.Instance.FindUISceneByType<ShowPhotoPanel>();
		if (panel == null)
		{
			panel = UIManager.Instance.OpenScene<ShowPhotoPanel>("UI/Panel/NewFriend/ShowPhotoPanel");
		}
		else
		{
			panel.rootGameObject.SetActive(true);
		}
		return panel;
	}
	public static void Close()
	{
		var panel = UIManager.Instance.FindUISceneByType<ShowPhotoPanel>();
		if (panel != null)
		{
			UIManager.Instance.CloseScene(panel);
		}
	}
	
	protected override void OnUIResLoaded()
	{
		// A click on the panel's own object closes the whole panel.
		UIEventListener.Get(this.gameObject).onClick = (o) => 
		{
			Close();
		};
		mTran = _rootTransform;

		closeBtn = mTran.Find ("Anchor/Title/Close").gameObject;
		if(closeBtn != null)
		{
			UIEventListener.Get(closeBtn).onClick = this.OnClose;
		}
	
		texture1 = (mTran.Find("Anchor/photo1/texture")).GetComponent<UITexture>();
		textureObj1 = texture1.gameObject;
		UIEventListener.Get (textureObj1).onClick = ClickTexture;
		textureSelect1 = mTran.Find("Anchor/photo1/select").gameObject;
		
		texture2 = (mTran.Find ("Anchor/photo2/texture")).GetComponent<UITexture>();
		textureObj2 =texture2.gameObject;
		UIEventListener.Get (textureObj2).onClick = ClickTexture;
		textureSelect2 = mTran.Find("Anchor/photo2/select").gameObject;
		
		texture3 = (mTran.Find ("Anchor/photo3/texture")).GetComponent<UITexture>();
		textureObj3 = texture3.gameObject;
		UIEventListener.Get (textureObj3).onClick = ClickTexture;
		textureSelect3 = mTran.Find("Anchor/photo3/select").gameObject;

		leftTexture = (mTran.Find ("Anchor/textureLeft")).GetComponent<UITexture>();
		rightTexture = (mTran.Find ("Anchor/textureRight")).GetComponent<UITexture>();

		bg1 = (mTran.Find ("Anchor/photo1/bg")).GetComponent<UITexture>();
		bg2 = (mTran.Find ("Anchor/photo2/bg")).GetComponent<UITexture>();
		bg3 = (mTran.Find ("Anchor/photo3/bg")).GetComponent<UITexture>();

		InitBgTexture (Friend_PictureLineLeft,leftTexture);
		InitBgTexture (Friend_PictureLineRight, rightTexture);
		InitBgTexture (Frame_AddPicture,bg1);
		InitBgTexture (Frame_AddPicture,bg2);
		InitBgTexture (Frame_AddPicture,bg3);

		showPhotoObj = mTran.Find ("Anchor/showtexture").gameObject;
		maskObj = mTran.Find ("Anchor/showtexture/mask").gameObject;
		UIEventListener.Get (maskObj).onClick = CloseShowPhoto;
		
		showPhotoTexture = (mTran.Find("Anchor/showtexture/texture")).GetComponent<UITexture>();

		
		InitPic();
	}

	/// <summary>
	/// The load finishes later; tPanel is captured and cleared after the first callback. A loaded
	/// texture is kept in m_dynaUsedTextures, or unloaded at once when tPanel is already null.
	/// </summary>
	private void InitBgTexture(string bgPath,UITexture uiTexture)
	{
		ShowPhotoPanel tPanel = this;
		TextureLoader.AsyncLoadTexture(bgPath, delegate(UnityEngine.Object retObject)
		                               {
			Texture2D texture2D = retObject as Texture2D;
			if (tPanel != null)
			{
				if (uiTexture != null && texture2D != null)
				{
					uiTexture.mainTexture = texture2D;
				}
				m_dynaUsedTextures.Add(texture2D);
			}
			else
			{
				TextureLoader.UnloadTexture(ref texture2D);
			}
			tPanel = null;
		});
	}

	/// <summary>
	/// Example: three pictures whose second md5 is null give needDownLoadIndex {0, 2}; it does
	/// nothing if either the card info or its picture list is null.
	/// </summary>
	public void InitPic()
	{
		if (Singleton<FriendsManager>.Instance.lookedPlayerCardInfo != null && Singleton<FriendsManager>.Instance.lookedPlayerCardInfo.m_idi_listPic != null)
		{
			for (int i=0;i<Singleton<FriendsManager>.Instance.lookedPlayerCardInfo.m_idi_listPic.Count;i++)
			{
				if (Singleton<FriendsManager>.Instance.lookedPlayerCardInfo.m_idi_listPic[i].m_md5 != null)
				{
					needDownLoadIndex.Add(i);
				}
			}	
		}
	}
	
	/// <summary>
	/// Null data is ignored. Any index other than 0 or 1 goes to the third slot, so 2 and 5 both
	/// fill texture3.
	/// </summary>
	private void UpdatePic(byte[] data,int index)
	{
		if (data == null) {
			return;
		}
		Texture2D texture = new Texture2D ((int)m_textureWidth, (int)m_textureHight);
		texture.LoadImage (data);
		AddDynaUsedTextures (texture);
		if (index == 0) {
			texture1.mainTexture = texture;
		}else if(index == 1){
			texture2.mainTexture = texture;
		}else{
			texture3.mainTexture = texture;
		}
	}
	
	/// <summary>
	/// Opens the enlarged view only for one of the three slots, and only when that slot already
	/// holds a texture.
	/// </summary>
	private void ClickTexture(GameObject obj)
	{
		UITexture tex = null;
		if(obj == textureObj1)
		{
			tex = texture1;
		}
		else if(obj == textureObj2)
		{
			tex = texture2;
		}
		else if(obj == textureObj3)
		{
			tex = texture3;
		}
		if(tex != null && tex.mainTexture != null)
		{
			showPhotoTexture.mainTexture = tex.mainTexture;
			showPhotoObj.SetActive(true);
		}
	}

	/// <summary>
	/// Drops the texture reference before hiding, so the enlarged view does not keep showing the
	/// old photo.
	/// </summary>
	private void CloseShowPhoto(GameObject obj)
	{
		showPhotoTexture.mainTexture =null;
		showPhotoObj.SetActive(false);
	}

	public IEnumerator LoadLocalTexture(string filePath,UITexture mTexture)
	{
		StringBuilder builder = StringUtils.newStringBuilder;
		builder.Append("file://");
		builder.Append(filePath);
		WWW www = new WWW(builder.ToString());
		yield return www;
		if (mTexture != null) {
			mTexture.mainTexture = www.texture;	
		} else {
			UnityEngine.Object.Destroy(www.texture);
		}
	}

	//filePath是本地图片保存路径，mTexture是ui上要显示的贴图
	public IEnumerator LoadTexture(string filePath,UITexture mTexture , int index)
	{
		// After the file loads, the upload request gets the texture, the file bytes as a list, the
		// md5 bytes, the target widget and the slot index.
		StringBuilder builder = StringUtils.newStringBuilder;
		builder.Append("file://");
		builder.Append(filePath);
		Debug.LogError (builder.ToString ());
		WWW www = new WWW(builder.ToString());
		yield return www;
		if (mTexture != null) {
			List<byte> data = new List<byte>(www.bytes);
			List<byte> md5 = MD5Utils.GetMD5Bytes(filePath);
			Singleton<FriendsManager>.Instance.UploadPhotoRequestBegin(www.texture,data,md5,true,mTexture,index);
			
			// Key joins role id and slot, e.g. role 1001 and index 2 give "1001_UploadPhoto_2", so
			// each slot remembers its own path.
			PlayerPrefs.SetString(PelnoTra.LPersistentData.lpRoleId + "_UploadPhoto_" + index, filePath);
		} else {
			UnityEngine.Object.Destroy(www.texture);
		}
	}
	protected override void OnPreDestroy()
	{
	}

	private void OnClose(GameObject go)
	{
		UIManager.Instance.CloseScene (this);
	}
}
