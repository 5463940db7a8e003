/*
 * Shows two lists of suggested players, one built from the friend manager's push list and one of
 * nearby roles from a distance-limited location list, with each row cloned from a hidden template
 * and wired to send a friend request. OnUIResLoaded finds the widgets, reads the player's own
 * server name, fills both lists, and subscribes to head-picture downloads and app resume.
 * OnPreDestroy removes those two handlers, clears the push list and flags a red point change. The
 * nearby list is built only while GPS reports open, and ChangeGPS checks this both at start and on
 * each resume. Both lists keep id and row pairs so InitRoleHead and OnPicDownloadHandler can swap
 * a row's icon sprite for a downloaded photo.
 */
using UnityEngine;
using Common;
using Network.Messages;
using System;
using System.Collections.Generic;

public class PushFriendPanel : UIScene
{
	/// <summary>
	/// Player's own server name; UpdateNearList compares each nearby role's server against it and
	/// drops roles from other servers.
	/// </summary>
	private string m_mySvername = "";
	private Transform m_closeBtn;
	private Transform m_oneKeyCommonBtn;
	/// <summary>
	/// Role id and row pairs for the push list rows, used to find the row that should show a
	/// downloaded head picture; pairs that Contains already finds are not added twice.
	/// </summary>
	public List<NewFriendChatPanel.ChatInfoTrans> m_ChatInfoList = new List<NewFriendChatPanel.ChatInfoTrans>();
	/// <summary>
	/// Same pairing for nearby rows; cleared at the start of every UpdateNearList call.
	/// </summary>
	public List<NewFriendChatPanel.ChatInfoTrans> m_ChatInfoNearList = new List<NewFriendChatPanel.ChatInfoTrans>();
	/// <summary>
	/// Hidden template row; every row in either list is a clone of it added under a grid panel.
	/// </summary>
	private Transform m_clone;
	private UIPanel m_CommongridPanel;
	private UIGrid m_Commongrid;

	private Transform m_OpenLBSBtn;
	private Transform m_oneKeyNearBtn;
	private Transform m_Nearesc;
	private UIPanel m_NearGridPanel;

	/// <summary>
	/// Last result of GPSIsOpen; while false, UpdateNearPanel does nothing.
	/// </summary>
	private bool m_GPSisOpen = false;

	private List<LBSRole> m_NearFriendsList = new List<LBSRole>();
	/// <summary>
	/// Distance limit passed to GetLBSList; static, so it is shared by every instance of the panel.
	/// </summary>
	public static int m_ShowDis =9999;
	/// <summary>
	/// Reuses an existing instance by reactivating its root instead of loading the prefab again.
	/// </summary>
	public static PushFriendPanel Open()
	{
		var panel = UIManager.Instance.FindUISceneByType<PushFriendPanel>();
		if (panel == null)
		{
			panel = UIManager.Instance.OpenScene<PushFriendPanel>("UI/Panel/NewFriend/PushFriendPanel");
		}
		else
		{
			panel.rootGameObject.SetActive(true);
		}
		return panel;
	}

	public static void Close()
	{
		var panel = UIManager.Instance.FindUISceneByType<PushFriendPanel>();
		if (panel != null)
		{
			UIManager.Instance.CloseScene(panel);
		}
	}

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();
		m_closeBtn = _rootTransform.FindChild("Anchor/Title/Close");
		m_oneKeyCommonBtn = _rootTransform.FindChild("Anchor/Common/oneKeyAgreeCommonBtn");
		m_clone = _rootTransform.FindChild("Anchor/tmp");
		m_CommongridPanel = _rootTransform.FindChild("Anchor/Common/Commonpanel").GetComponent<UIPanel>();
		m_Commongrid =_rootTransform.FindChild("Anchor/Common/Commonpanel").GetComponent<UIGrid>();
		#region Near
		m_OpenLBSBtn =_rootTransform.FindChild("Anchor/Near/OpenGPSBtn");
		m_Nearesc = _rootTransform.FindChild("Anchor/Near/Nearesc");
		m_oneKeyNearBtn=_rootTransform.FindChild("Anchor/Near/oneKeyAgreeNearBtn");
		m_NearGridPanel = _rootTransform.FindChild("Anchor/Near/Nearpanel").GetComponent<UIPanel>();
		#endregion

		UIEventListener.Get(m_oneKeyCommonBtn.gameObject).onClick = ClickOneKeym_oneKeyCommonBtn;
		UIEventListener.Get(m_oneKeyNearBtn.gameObject).onClick = ClickOneKeym_oneKeyNearBtn;
		UIEventListener.Get(m_closeBtn.gameObject).onClick=(go)=>{Close();};

		UIEventListener.Get(m_OpenLBSBtn.gameObject).onClick += this.OpenLBS;

		// Must run before InitNearPanel, because UpdateNearList filters nearby roles against this
		// name.
		m_mySvername = PelnoTra.LPersistentData.props.GetBaseProp<string>( RolebaseAttribute.MyServerName);

		InitCommonePanel();
		InitNearPanel();

		// Both subscriptions are undone in OnPreDestroy; without that the singleton and platform
		// callbacks would keep calling into this panel.
		Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload +=new Friends.RoleHeadPicManager.OnPicDownload(OnPicDownloadHandler);
		PlatformInterface.callback_onResume += onResume;
	}
	
	/// <summary>
	/// Rows are placed by hand 96 units apart using the count of rows added, so null entries leave
	/// no gap, while the background toggles on the list index i. For example, if entry 1 is null,
	/// rows from i=0 and i=2 sit at y=0 and y=-96 and both show a background.
	/// </summary>
	private void InitCommonePanel()
	{
		if (Singleton<FriendsManager>.Instance.pushListInfo == null) return;
		List<Friend2InfoBase> pushList = Singleton<FriendsManager>.Instance.pushListInfo;
		int count = 0;
	
		for(int i=0;i<pushList.Count;i++)
		{
			Friend2InfoBase invi =pushList[i] as Friend2InfoBase;
			if (invi != null)
			{
				GameObject recordObj = NGUITools.AddChild(m_CommongridPanel.gameObject, m_clone.gameObject);
				recordObj.SetActive(true);
				recordObj.name = invi.m_simple.m_id.ToString();
				Transform tran = recordObj.transform;

				PlayerCareer.SetHeadIcon(invi.m_simple.m_race, invi.m_simple.m_sex, (int)invi.m_simple.m_career, 
				                         invi.m_simple.m_head, tran.Find("headIcon").GetComponent<UISprite>());

				tran.localPosition = new Vector3(0, -96 * count, 0);
				tran.Find("Background").gameObject.SetActive(i%2==0);
				tran.Find("lv").GetComponent<UILabel>().text=invi.m_simple.m_level.ToString();
				tran.Find("detail/name").GetComponent<UILabel>().text =invi.m_simple.m_name;
				tran.Find("detail/career").GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon((int)invi.m_simple.m_career, true);
				tran.Find("detail/fightValue").GetComponent<UILabel>().text = invi.m_force.ToString();
				tran.Find("detail/sex").GetComponent<UISprite>().spriteName =PlayerCareer.GetSexIcon(invi.m_simple.m_sex);

				// The role id rides on the button itself; ClickAdd reads it back when the button
				// is clicked.
				UICustomDataHolder.Get(tran.Find("agreeBtn").gameObject).data = (ulong)invi.m_simple.m_id;
				UIEventListener.Get(tran.Find("agreeBtn").gameObject).onClick = this.ClickAdd;

				NewFriendChatPanel.ChatInfoTrans chatInfo = new NewFriendChatPanel.ChatInfoTrans(invi.m_simple.m_id, tran);
				if(!m_ChatInfoList.Contains(chatInfo))
				{
					m_ChatInfoList.Add(chatInfo);
				}
				count++;
			}
		}
		// Runs over both pair lists, not only the one just filled.
		InitRoleHead ();
		
	}

	private void InitNearPanel()
	{
		ChangeGPS ();
	}

	/// <summary>
	/// Public refresh entry that is ignored until ChangeGPS has seen GPS open.
	/// </summary>
	public void UpdateNearPanel()
	{
		if (m_GPSisOpen)
			UpdateNearList ();
	}
	/// <summary>
	/// Earlier rows are deactivated rather than removed, and new clones are added after them, so
	/// the grid's children include both old hidden rows and the current ones.
	/// </summary>
	private void UpdateNearList()
	{
		m_NearFriendsList = Singleton<FriendsManager>.Instance.GetLBSList (m_ShowDis);
		m_Nearesc.gameObject.SetActive (false);
		m_ChatInfoNearList.Clear ();
		// A null or empty result shows the empty hint and returns before anything else in the grid
		// is touched.
		if (m_NearFriendsList == null || m_NearFriendsList.Count == 0) {
			m_Nearesc.gameObject.SetActive (true);
			return;		
		}
		for(int i =0;i<m_NearGridPanel.transform.childCount;i++)
		{
			m_NearGridPanel.transform.GetChild(i).gameObject.SetActive(false);
		}
		int count = 0;
		for (int i=0; i < m_NearFriendsList.Count; i++) {
			
			LBSRole invi =m_NearFriendsList[i];
			
			// A role gets a row only if it is on the player's server and is not already a friend;
			// as in the push list, the background alternates on i, not on the row count.
			if (invi != null && invi.m_server.Equals(m_mySvername) &&!Singleton<FriendsManager>.Instance.IsInFriend(invi.m_id)) {
				GameObject recordObj = NGUITools.AddChild(m_NearGridPanel.gameObject, m_clone.gameObject);
				recordObj.SetActive(true);
				recordObj.name = invi.m_id.ToString();
				Transform tran = recordObj.transform;
				
				tran.localPosition = new Vector3(0, -96 * count , 0);
				PlayerCareer.SetHeadIcon(invi.m_race, invi.m_sex, (int)invi.m_career, 
				                         invi.m_head, tran.Find("headIcon").GetComponent<UISprite>());
				tran.Find("Background").gameObject.SetActive(i%2==0);
				tran.Find("lv").GetComponent<UILabel>().text=invi.m_level.ToString();
				tran.Find("detail/name").GetComponent<UILabel>().text =invi.m_name;
				tran.Find("detail/career").GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon((int)invi.m_career, true);
				tran.Find("detail/fightValue").GetComponent<UILabel>().text = invi.m_maxForceAll.ToString();
				tran.Find("detail/Distance").gameObject.SetActive(true);
				// Distance goes through a localized template and UIData.FormatNum with the
				// distance cast to int.
				tran.Find("detail/Distance").GetComponent<UILabel>().text =string.Format(Locale.TextManager.GetText_S(Locale.TextDef.skill_length), UIData.FormatNum((int)invi.m_dist,1));
				tran.Find("detail/sex").GetComponent<UISprite>().spriteName =PlayerCareer.GetSexIcon(invi.m_sex);
				
				UICustomDataHolder.Get(tran.Find("agreeBtn").gameObject).data = (ulong)invi.m_id;
				UIEventListener.Get(tran.Find("agreeBtn").gameObject).onClick = this.ClickAdd;
				
				NewFriendChatPanel.ChatInfoTrans chatInfo = new NewFriendChatPanel.ChatInfoTrans(invi.m_id, tran);
				if(!m_ChatInfoNearList.Contains(chatInfo))
				{
					m_ChatInfoNearList.Add(chatInfo);
				}
				count++;	
			}
			
		}
		// The grid and scroll view are reset after all clones exist, so the manual localPosition
		// values above are overridden by the grid's layout.
		m_NearGridPanel.GetComponent<UIGrid> ().Reposition ();
		m_NearGridPanel.GetComponent<UIScrollView>().ResetPosition();
		InitRoleHead ();
		// The empty hint stays on only when no child is active, for example when every returned
		// role was filtered out by server or friendship.
		bool gridIsActive = true;
		for(int i =0;i<m_NearGridPanel.transform.childCount;i++)
		{
			if(m_NearGridPanel.transform.GetChild(i).gameObject.activeSelf)
			{
				gridIsActive = false;
			}
		}
		m_Nearesc.gameObject.SetActive (gridIsActive);

	}


	/// <summary>
	/// Expects the agreeBtn of a row: it sends the request for the stored id, hides the button and
	/// shows the sibling "Added" marker in its place.
	/// </summary>
	private void ClickAdd(GameObject obj)
	{
		ulong invitedRoleId = (ulong)UICustomDataHolder.Get(obj).data;
		Singleton<FriendsManager>.Instance.RequestAddFriend(invitedRoleId);
		obj.SetActive(false);
		obj.transform.parent.FindChild("Added").gameObject.SetActive(true);
	}

	/// <summary>
	/// Clicks every row's agreeBtn; unlike the nearby version it does not check whether a row or
	/// its button is still active.
	/// </summary>
	private void ClickOneKeym_oneKeyCommonBtn(GameObject obj)
	{
		Transform unitobj = null;
		for (int i = 0;i<m_CommongridPanel.transform.childCount;i++) {
			
			unitobj = m_CommongridPanel.transform.GetChild(i);
			if(unitobj != null)
			{
				ClickAdd(unitobj.FindChild("agreeBtn").gameObject);
			}
		}
	}

	private void ClickOneKeym_oneKeyNearBtn(GameObject obj)
	{
		Transform unitobj = null;
		// Goes over every child, but only rows still shown and not yet requested are requested.
		for (int i = 0;i<m_NearGridPanel.transform.childCount;i++) {
			
			unitobj = m_NearGridPanel.transform.GetChild(i);
			if(unitobj != null && unitobj.gameObject.activeSelf && unitobj.FindChild("agreeBtn").gameObject.activeSelf)
			{
				ClickAdd(unitobj.FindChild("agreeBtn").gameObject);
			}
		}
	}

	/// <summary>
	/// Only opens the device's GPS settings; the panel picks up the new state when the app resumes
	/// and onResume calls ChangeGPS.
	/// </summary>
	private void OpenLBS(GameObject go)
	{
		AMapPlugin.Interface.OpenGPSSetting();
	}

	/// <summary>
	/// For each row, asks the picture manager for the role's picture; if one comes back, the
	/// texture is shown and the icon sprite hidden, otherwise the sprite stays. A row with no
	/// HeadTexture child ends the whole method, skipping remaining rows and the nearby list.
	/// </summary>
	private void InitRoleHead()
	{
		if(m_ChatInfoList.Count>0)
		{
			for(int i=0;i<m_ChatInfoList.Count;i++)
			{
				if(m_ChatInfoList[i].trans == null)continue;
				
				Texture2D headPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_ChatInfoList[i].sendId,true,true);
				if(m_ChatInfoList[i].trans.FindChild("HeadTexture")==null)
				{
					return;
						}
				UITexture roleHeadTexture =m_ChatInfoList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
				GameObject spriteObj =m_ChatInfoList[i].trans.FindChild("headIcon").gameObject;
				if(headPic != null && roleHeadTexture!=null)
				{
					spriteObj.SetActive(false);
					roleHeadTexture.gameObject.SetActive(true);
					roleHeadTexture.mainTexture = headPic;
				}
				else
				{
					spriteObj.SetActive(true);
					roleHeadTexture.gameObject.SetActive(false);
				}
				
			}	
		}
		
		if(m_ChatInfoNearList.Count>0)
		{
			for(int i=0;i<m_ChatInfoNearList.Count;i++)
			{
				if(m_ChatInfoNearList[i].trans == null)continue;
				
				Texture2D headPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_ChatInfoNearList[i].sendId,true,true);
				if(m_ChatInfoNearList[i].trans.FindChild("HeadTexture")==null)
				{
					return;
						}
				UITexture roleHeadTexture =m_ChatInfoNearList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
				GameObject spriteObj =m_ChatInfoNearList[i].trans.FindChild("headIcon").gameObject;
				if(headPic != null && roleHeadTexture!=null)
				{
					spriteObj.SetActive(false);
					roleHeadTexture.gameObject.SetActive(true);
					roleHeadTexture.mainTexture = headPic;
				}
				else
				{
					spriteObj.SetActive(true);
					roleHeadTexture.gameObject.SetActive(false);
				}
				
			}	
		}

	}

	/// <summary>
	/// Called with a role id when its picture finishes downloading; updates every matching row in
	/// both lists, and a matching row whose transform is gone returns from the whole handler.
	/// </summary>
	private void OnPicDownloadHandler(UInt64 id)
	{
			if(m_ChatInfoList.Count>0)
			{
			for(int i=0;i<m_ChatInfoList.Count;i++)
			{
				if(id == m_ChatInfoList[i].sendId)
				{
				Texture2D headPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_ChatInfoList[i].sendId,true,true);
				if(m_ChatInfoList[i].trans == null)return;
				UITexture roleHeadTexture =m_ChatInfoList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
				GameObject spriteObj =m_ChatInfoList[i].trans.FindChild("headIcon").gameObject;

				if(headPic != null && roleHeadTexture!=null)
				{
					spriteObj.SetActive(false);
					roleHeadTexture.gameObject.SetActive(true);
					roleHeadTexture.mainTexture = headPic;
				}
				else
				{
					spriteObj.SetActive(true);
					roleHeadTexture.gameObject.SetActive(false);
				}
				}
			}	
			}
			
		if(m_ChatInfoNearList.Count>0)
		{
		    for(int i=0;i<m_ChatInfoNearList.Count;i++)
			{
				if(id == m_ChatInfoNearList[i].sendId)
				{
				Texture2D headPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_ChatInfoNearList[i].sendId,true,true);
				if(m_ChatInfoNearList[i].trans == null)return;
				UITexture roleHeadTexture =m_ChatInfoNearList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
				GameObject spriteObj =m_ChatInfoNearList[i].trans.FindChild("headIcon").gameObject;

				if(headPic != null && roleHeadTexture!=null)
				{
					spriteObj.SetActive(false);
					roleHeadTexture.gameObject.SetActive(true);
					roleHeadTexture.mainTexture = headPic;
				}
				else
				{
					spriteObj.SetActive(true);
					roleHeadTexture.gameObject.SetActive(false);
				}
				}
			}	
		}

	}

	/// <summary>
	/// Platform resume callback; rechecking GPS here is what shows the nearby list after the player
	/// returns from the GPS settings.
	/// </summary>
	private void onResume(string msg)
	{
		if(transform != null)

			ChangeGPS();
	}
	
	/// <summary>
	/// Switches between the open-GPS button and the one-key button; when GPS is open the list is
	/// fetched here and fetched again inside UpdateNearList.
	/// </summary>
	private void ChangeGPS()
	{
		m_GPSisOpen = AMapPlugin.Interface.GPSIsOpen();
		if (m_GPSisOpen) 
		{	
			m_OpenLBSBtn.gameObject.SetActive(false);
			m_oneKeyNearBtn.gameObject.SetActive(true);
			m_NearFriendsList = Singleton<FriendsManager>.Instance.GetLBSList (m_ShowDis);
			UpdateNearPanel();
		}
		else
		{
			m_OpenLBSBtn.gameObject.SetActive(true);
			m_oneKeyNearBtn.gameObject.SetActive(false);	
		}
	}


	/// <summary>
	/// Removing a new delegate for the same method and target detaches the one added on load,
	/// because delegate equality compares target and method. The push list is cleared, so it starts
	/// empty until it is filled again.
	/// </summary>
	protected override void OnPreDestroy()
	{
	Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= new Friends.RoleHeadPicManager.OnPicDownload(OnPicDownloadHandler);
	PlatformInterface.callback_onResume -= onResume;
	if (Singleton<FriendsManager>.Instance.pushListInfo != null)
		Singleton<FriendsManager>.Instance.pushListInfo.Clear();
		Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.PushFirend);
	}

}
