/*
 * Shows friends' homes as a scrolling NGUI grid, filled page by page from HomeManager, and lets
 * the player enter one. Init stores a row template and an optional role ID to hide, subscribes to
 * friend updates and head-picture downloads, and requests the first page. Dragging past either end
 * of the scroll view asks for the next or previous page. Each row keeps its HomeVisit in the visit
 * button's data holder, which UpdatePanel, the picture handler and the click handler use to find
 * rows.
 */
using UnityEngine;
using Network;
using Network.Messages;
using System.Collections.Generic;
using Locale;
using Friends;
using Common;

public class HomeFriendListPanel : MonoBehaviour
{
	UIGrid grid;
	UIScrollView scroll;
	HomeManager mgr;
	GameObject tmp;
	/// <summary>
	/// Role ID whose row is kept inactive; 0 hides no row, as the SetActive test in
	/// UpdateFriendsList shows.
	/// </summary>
	ulong m_filterID=0;

	void OnDragFinished()
	{
		// The constrain offset is how far the content must move to fit back inside the panel: a
		// negative y calls DragToBottom, a positive y calls DragToTop, and zero requests nothing.
		Vector3 cOffset = scroll.panel.CalculateConstrainOffset(scroll.bounds.min,scroll.bounds.max);
		if(cOffset.y <0){
			DragToBottom();
		}else if(cOffset.y >0){
			DragToTop();
		}
	}

	public void Init(GameObject obj,ulong filterID=0)
	{
		m_filterID = filterID;
		tmp = obj;
		mgr = HomeManager.Instance;
		grid = transform.Find("grid").GetComponent<UIGrid>();
		scroll = transform.GetComponent<UIScrollView>();
		scroll.onDragFinished = OnDragFinished;
		mgr.updateFriends += UpdateFriends;
		RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
		mgr.RequestHomeVist(1);//1, one page,10 people
	}

	void DragToBottom()
	{
		int friendCount = mgr.allFriendVisitCount;
		// Page count is the ceiling of friends over 10 per page: 25 friends gives 2 + 1 = 3 pages,
		// so from page 2 it requests page 3 and from page 3 it requests nothing.
		int max = friendCount % 10 ==0 ? friendCount/10 : friendCount/10+1;
		int curr = mgr.currFriendVisitReqPage +1;
		if(curr <= max)
			mgr.RequestHomeVist((byte)curr);
	}

	void DragToTop()
	{
		if(mgr.currFriendVisitReqPage <= 0)
			return;
		// The prefix decrement lowers the manager's shared page counter itself before the request
		// is sent, so a later DragToBottom counts from the lowered page.
		mgr.RequestHomeVist((byte)--mgr.currFriendVisitReqPage);
	}

	void UpdateFriends()
	{
		UpdateFriendsList(m_filterID);
	}

	void UpdateFriendsList(ulong filterID){
		List<HomeVisit> m_orderHomeFriend = null;
		Transform item = null;
		HomeVisit friendInfo = null;

		if(grid == null){
			return;
		}

		// Rows are only appended: index runs over every entry of every page in dictionary order,
		// and entries whose index falls below the existing child count are skipped, so with 10
		// rows and 20 entries only rows 10 to 19 are built.
		int childCount = grid.transform.childCount;
		int index = 0;
		foreach (KeyValuePair<int, List<HomeVisit>> kvp in mgr.friendsDic) {
			m_orderHomeFriend = kvp.Value;
			if(m_orderHomeFriend == null){
				continue;
			}
			for (int i = 0; i < m_orderHomeFriend.Count;i++) {
				friendInfo =m_orderHomeFriend[i];
				if (childCount <= index) {
					item = NGUITools.AddChild (grid.gameObject, tmp).transform;
					item.GetComponent<UIDragScrollView> ().scrollView = this.scroll;
					item.name = index.ToString();
					// The filtered role's row is still created, just inactive, so UpdatePanel can
					// show it later by toggling instead of rebuilding.
					item.gameObject.SetActive(filterID==0 ||friendInfo.m_roleID!=filterID);
					item.Find("Name").GetComponent<UILabel>().text = friendInfo.m_roleName;
					item.Find("stylish").GetComponent<UILabel>().text = friendInfo.m_stylish.ToString();

					InitHead(friendInfo.m_race,friendInfo.m_sex,(int)friendInfo.m_career,friendInfo.m_head
					         ,friendInfo.m_roleID,item.Find("HeadBg/Head").GetComponent<UISprite>()
					         ,item.Find("HeadBg/Texture").GetComponent<UITexture>());

					GameObject btnObj = item.Find ("VisitBtn").gameObject;

					btnObj.GetComponent<UISprite>().spriteName = friendInfo.m_isdecorate ? "Btn_Building" : "Btn_enterOther";

					// The HomeVisit stored here is how ClictVisit, UpdatePanel and
					// OnPicDownloadHandler find a row's friend later.
					Common.UICustomDataHolder.Get (btnObj).data = friendInfo;
					UIEventListener.Get (btnObj).onClick = ClictVisit;

					var BtnGrid = item.Find("BtnGrid").GetComponent<UIGrid>();
					// All action buttons are hidden first, so only Pick can end up visible, and
					// only when the friend can be picked.
					for (var j = 0; j < BtnGrid.transform.childCount; j++) {
						BtnGrid.transform.GetChild(j).gameObject.SetActive(false);
					}
					BtnGrid.transform.Find("Pick").gameObject.SetActive(friendInfo.m_isCanPick);
				}
				index++;
			}
		}
		grid.Reposition ();
		scroll.ResetPosition ();


	}
	public void UpdatePanel(ulong filterID)
	{
		int count = 0;
		Transform item = null;
		HomeVisit hv = null;
		// Swaps the hidden row: the new filterID's row is hidden and the old m_filterID's row
		// shown, stopping after two matches; when both IDs are equal one row is hidden, then
		// shown, and counts twice.
		for(int i=0;i<grid.transform.childCount;i++)
		{
			item = grid.transform.GetChild(i);
			hv = Common.UICustomDataHolder.Get (item.Find ("VisitBtn").gameObject).data as HomeVisit;
			if(hv!=null&& hv.m_roleID==filterID)
			{
				item.gameObject.SetActive ( false);
				count++;
			}
			if(hv!=null&& hv.m_roleID==m_filterID)
			{
				item.gameObject.SetActive ( true);
				count++;
			}
			if(count==2){
				break;
			}
		}
		grid.Reposition ();
		scroll.ResetPosition ();
		m_filterID = filterID;
	}

	void ClictVisit (GameObject obj) {
		EventSound.play(14);

		HomeVisit curr = Common.UICustomDataHolder.Get (obj).data as HomeVisit;
		if(curr==null){
			return;
		}
		// Entry is refused with a prompt while the friend's home is being decorated, or while
		// closeness is below the manager's friendLimit.
		if (curr.m_isdecorate) {
			Singleton<SinglePanelMgr>.Instance.MessagePanel (MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_isbuilding));
			return;
		}
		if (curr.m_closeness < HomeManager.Instance.friendLimit) {
			Singleton<SinglePanelMgr>.Instance.MessagePanel (MsgType.SystemPrompt, TextManager.GetText_S (Locale.TextDef.home_friendnesslack));
			return;
		}
		VisitOtherRoom (curr);
		MyRoomPanel.Close ();
		HomeLoadingPanel.Open ();
	}


	List<HomeVisit> FilterFriend(List<HomeVisit> mList,ulong filterID)
	{
		if(mList==null){
			return null;
		}
		List<HomeVisit> mR = new List<HomeVisit>();
		for(int i=0;i<mList.Count;i++)
		{
			if(mList[i].m_roleID!=filterID)
			{
				mR.Add(mList[i]);
			}
		}
		return mR;
	}

	void VisitOtherRoom (HomeVisit hv) {
		// Local furniture interaction is ended before the enter-home request with flag 1 is sent
		// for the friend's role.
		Singleton<Furniture.FurnitureDataManager>.Instance.EndLocalFurnitureInteraction();
		//request home info,send to GS
		var gsmsg = new U2GS_EnterHome(); 
		var me = PelnoTra.LPersistentData.props;
		gsmsg.m_roleID = hv.m_roleID;
		gsmsg.m_flag = 1;
		Networker.Instance.SendMessage (gsmsg);
	}

	/// <summary>
	/// Sets the career-based sprite first, then shows the downloaded face texture instead when
	/// RoleHeadPicManager already has one.
	/// </summary>
	void InitHead(int race,int sex,int career,int head,ulong roleID,UISprite icon,UITexture headTex)
	{
		//default icon
		PlayerCareer.SetHeadIcon (race, sex, career, head, icon);
		//face icon
		Texture2D faceIcon = RoleHeadPicManager.Instance.GetRoleHeadPic(roleID,true);
		if(faceIcon!=null)
		{
			icon.gameObject.SetActive(false);
			headTex.gameObject.SetActive(  true);
			headTex.mainTexture = faceIcon;
		}else{
			icon.gameObject.SetActive (true);
			headTex.gameObject.SetActive (false);
		}
	}

	void  OnPicDownloadHandler(ulong id){
			Transform item =null;
			HomeVisit hv = null;
		 
			// Does not stop at the first match, so every row of the downloaded role gets the new
			// texture.
			for(int i=0;i<grid.transform.childCount;i++)
			{
				item = grid.transform.GetChild(i);
				hv = Common.UICustomDataHolder.Get (item.Find ("VisitBtn").gameObject).data as HomeVisit;
				if(hv!=null&&id==hv.m_roleID)
				{
					Texture2D faceIcon = RoleHeadPicManager.Instance.GetRoleHeadPic(hv.m_roleID,true);
					UITexture tmpTex = item.FindChild("HeadBg/Texture").GetComponent<UITexture>();
					GameObject icon = item.FindChild("HeadBg/Head").gameObject;
					if(faceIcon!=null&&tmpTex!=null)
					{
						icon.gameObject.SetActive(false);
						tmpTex.gameObject.SetActive(  true);
						tmpTex.mainTexture = faceIcon;
					}else{
						icon.gameObject.SetActive (true);
						tmpTex.gameObject.SetActive (false);
					}
				}
			}

	}

	void OnDestroy()
	{
		// Removes the handlers added in Init so neither event calls into a destroyed panel.
		if(mgr!=null){
			mgr.updateFriends -= UpdateFriends;
		}

		if(Singleton<RoleHeadPicManager>.Instance!=null)
		{
			Singleton<RoleHeadPicManager>.Instance.onPicDownload-=OnPicDownloadHandler;
		}
	}
	public void Reposition()
	{
		grid.Reposition ();
		scroll.ResetPosition ();
	}
}
