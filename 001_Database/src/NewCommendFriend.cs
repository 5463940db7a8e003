/*
 * Fills one recommended-player row from a Friend2InfoFormal and handles its head and add buttons.
 * SetData must be called to fill the row: it stores the data, names the GameObject after the role
 * id and builds the widgets. Adding a friend swaps the add button for an applied marker and
 * restores it after a configured delay. OnDestroy cancels that delay's timer and drops the
 * friend-info signal subscription made in Awake.
 */
using UnityEngine;
using Friends;
using Common;

public class NewCommendFriend : MonoBehaviour 
{
	Network.Messages.Friend2InfoFormal m_data;
	TFriendType m_type;
	int timerIndex;

	void Awake()
	{
		Game.Sig.Friend.slot_OnFriendInfoChanged += InfoChangedEvent;
	}

	void OnDestroy()
	{
		Game.Sig.Friend.slot_OnFriendInfoChanged -= InfoChangedEvent;
		TimerUtil.RemoveTimeOut(timerIndex);
	}

	public void SetData(Network.Messages.Friend2InfoFormal info, TFriendType type)
	{
		m_data = info;
		m_type = type;

		name = info.m_base.m_simple.m_id.ToString();
		SetupUI(m_data, type);
	}

	void SetupUI(Network.Messages.Friend2InfoFormal info, TFriendType type)
	{
		if (info != null)
		{
			UISprite icon = transform.FindChild("headIcon").GetComponent<UISprite>();
			if (icon != null)
			{
				PlayerCareer.SetHeadIcon(info.m_base.m_simple.m_race, info.m_base.m_simple.m_sex, (int)info.m_base.m_simple.m_career, info.m_base.m_simple.m_head, icon);
				// The icon is white when m_code is nonzero and gray when it is 0.
				if(info.m_base.m_code != 0)
					icon.color = Color.white;
				else
					icon.color = Color.gray;
			}
			
			UILabel playerNameLabel = transform.FindChild("detail/name").GetComponent<UILabel>();
			if (playerNameLabel != null)
			{
				playerNameLabel.text = info.m_base.m_simple.m_name;
			}
			
			UILabel lvLabel = transform.FindChild("lv").GetComponent<UILabel>();
			if (lvLabel != null)
			{
				lvLabel.text = info.m_base.m_simple.m_level.ToString();
			}

			UISprite occupationIcon = transform.Find("detail/career").GetComponent<UISprite>();
			if (occupationIcon != null)
			{
				occupationIcon.spriteName = PlayerCareer.GetCareerIcon((int)info.m_base.m_simple.m_career);
			}

			UISprite sexIcon = transform.Find("detail/sex").GetComponent<UISprite>();
			if (sexIcon)
			{
				sexIcon.spriteName = PlayerCareer.GetSexIcon(info.m_base.m_simple.m_sex);
			}

			UILabel fightValue = transform.Find("detail/fightValue").GetComponent<UILabel>();
			fightValue.text = info.m_base.m_force.ToString();


			GameObject headBtn = transform.FindChild("headBg").gameObject;
			if (headBtn != null)
			{
				UIEventListener listener = UIEventListener.Get(headBtn);
				// Handlers are assigned with = rather than +=, so calling SetData again replaces
				// them instead of stacking duplicates.
				listener.onClick = this.OnInfo;
				listener.parameter = info.m_base.m_simple.m_id;
			}

			GameObject applyBtn = transform.Find("addBtn").gameObject;
			if (applyBtn)
			{
				UIEventListener listener = UIEventListener.Get(applyBtn);
				listener.onClick = this.OnAdd;
				listener.parameter = info.m_base.m_simple.m_id;
			}
		}
	}

	void OnInfo(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener)
		{
			ulong friendId = (ulong)listener.parameter;
			// The info panel is opened from the stored row data and type.
			NewFriendInfoPanel.Open(this.m_data, this.m_type);
		}
	}

	void OnAdd(GameObject obj)
	{
		UIEventListener listener = obj.GetComponent<UIEventListener>();
		if (listener)
		{
			ulong	roleId = (ulong)listener.parameter;
			
			FriendsManager.Instance.RequestAddFriend(roleId);

		}
		BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
		UISprite sprite = boxCollider.GetComponent<UISprite>();
		Transform Addbtn = transform.FindChild("addBtn");
		Transform Applayed = transform.FindChild("applyed");
		if (boxCollider != null)
		{
			Addbtn.gameObject.SetActive(false);
			Applayed.gameObject.SetActive(true);
			// The first value of the friend2_add_cd setting is the delay before the add button
			// comes back.
			int[] aaa= Database.Cfgglobalsetup.GetIntArray("friend2_add_cd");
			
			timerIndex = TimerUtil.SetTimeOut((float)aaa[0],()=>
			{
				// The row may be destroyed before the timer fires; Unity's destroyed-object null
				// check stops the callback from touching it.
				if(this == null) return;
				if(Addbtn == null || Applayed == null)
					TimerUtil.RemoveTimeOut(timerIndex);
				if(Addbtn != null)
					Addbtn.gameObject.SetActive(true);
				if(Applayed != null)
					Applayed.gameObject.SetActive(false);
			}
			);
		}
	}

	void InfoChangedEvent(ulong friendid)
	{
	}
}
