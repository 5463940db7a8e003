/*
 * Shows the player's home panel: a home info page, a friends visit list and three filtered pages
 * of home records, with data taken from the HomeManager singleton and refreshed from server
 * replies. OnUIResLoaded binds every widget, requests the home info and visit records, and draws
 * whatever is already cached. Later refreshes come from outside callers through UpdateUI,
 * UpdateRecordPanel and UpdateVisitList. Events and managers feed the panel through red-point
 * callbacks, friend-list events, HomeManager.updateFriends and head-picture downloads, and
 * OnPreDestroy removes those subscriptions again. Entering a home always sends U2GS_EnterHome.
 * When the player is in a team, a confirmation dialog comes first, and accepting it also sends a
 * team request.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using PelnoTra;
using Database;
using Network;
using Network.Messages;
using Locale;


public class HomeInfoPanel : UIScene
{
	public enum PanelType
	{
		Info,
		Visit,
		Record
	}

	GameObject closeBtn = null;
 
	UILabel familyName = null;
	GameObject editFamilyName = null;
	UILabel  belong = null;
	UILabel level = null;
	UILabel couple = null;
	UILabel gorgeousLevel = null;
	UILabel popularityLevel = null;

	UILabel leftNeighbor = null;
	UILabel rightNeighbor = null;

	UILabel openArea = null;
	UILabel nextOpenArea = null;
	UILabel nextCostGorgeousLevel = null;
	UILabel nextCostComfortLevel = null;
	GameObject nextCostHelp = null;

	UIToggle toggleRecord = null;
	UIToggle toggleVisit  = null;

	UIGrid m_btnGrid = null;

	GameObject m_pickBtn = null;
	GameObject m_insectBtn = null;
	GameObject m_petUpBtn = null;

	UIGrid m_netMsggrid = null;
	GameObject m_netMsgClone = null;


	public PanelType paneltype = PanelType.Info;

	public override UISceneType sceneType { get { return UISceneType.Normal; } }
	/// <summary>
	/// Reuses an existing HomeInfoPanel scene when the UIManager finds one and reactivates it, and
	/// otherwise opens a new one from the prefab path. paneltype is set after either branch, so a
	/// reused panel also gets the new value.
	/// </summary>
	public static HomeInfoPanel Open(PanelType openType=PanelType.Info)
	{
		HomeInfoPanel panel = UIManager.Instance.FindUISceneByType<HomeInfoPanel>(true);
		if (panel == null)
		{
			// The load is asynchronous, so OnUIResLoaded runs later than this return. The caller
			// gets the panel object before its widgets are bound.
			panel = UIManager.Instance.OpenScene<HomeInfoPanel>("UI/Panel/Home/HomeInfoPanel", bIsAsync: true, bIsDestroy: true) as HomeInfoPanel;
		}
		else
		{
			panel.gameObject.SetActive(true);
		}
		panel.paneltype = openType;
		return panel;
	}

	/// <summary>
	/// Runs once the prefab is loaded and binds every widget by its path under rootTransform, so a
	/// renamed or moved node in the prefab breaks these Find calls. The order here matters: the
	/// record and visit pages are initialised before UpdateUI and the red-point registration use
	/// the bound fields.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		closeBtn = rootTransform.Find("Close_Button").gameObject;
		UIEventListener.Get(closeBtn).onClick = OnClick_Close;

		// 家将名称
		familyName = rootTransform.Find("info/grid/HomeName/value").GetComponent<UILabel>();
		editFamilyName = rootTransform.Find("info/grid/HomeName/edit").gameObject;
		UIEventListener.Get(editFamilyName).onClick = OpenEditName;
		// 主人
		belong = rootTransform.Find("info/grid/belong/value").GetComponent<UILabel>();
		// 家将等级
		level = rootTransform.Find("info/grid/level/value").GetComponent<UILabel>();
		// 伴侣			
		couple = rootTransform.Find("info/grid/couple/value").GetComponent<UILabel>();
		// 华丽度		
		gorgeousLevel = rootTransform.Find("info/grid/gorgeousLevel/value").GetComponent<UILabel>();
		// 舒适度	
		popularityLevel = rootTransform.Find("info/grid/popularityLevel/value").GetComponent<UILabel>();
		// 左邻玩家
		leftNeighbor = rootTransform.Find("info/grid/leftNeighbor/value").GetComponent<UILabel>();
		// 右邻玩家
		rightNeighbor = rootTransform.Find("info/grid/rightNeighbor/value").GetComponent<UILabel>();
		// 解锁区域
		openArea = rootTransform.Find("info/buildInfo/grid/openArea/value").GetComponent<UILabel>();
		// 下一级完成后解锁区域
		nextOpenArea = rootTransform.Find("info/buildInfo/grid/nextOpenArea/value").GetComponent<UILabel>();

		// 升级华丽度消耗
		nextCostGorgeousLevel = rootTransform.Find("info/buildInfo/grid/nextCost/gorgeousLevel/value").GetComponent<UILabel>();
		// 升级舒适度消耗
		nextCostComfortLevel = rootTransform.Find("info/buildInfo/grid/nextCost/comfortLevel/value").GetComponent<UILabel>();
		nextCostHelp = rootTransform.Find("info/buildInfo/grid/nextCost/help").gameObject;


		//最近通知消息区
		m_netMsggrid=rootTransform.Find("info/NearMsg/panel/Grid").GetComponent<UIGrid>();
		m_netMsgClone=rootTransform.Find("info/NearMsg/Clone").gameObject;




		m_btnGrid = rootTransform.Find("info/BtnGrid/grid").GetComponent<UIGrid>();

		m_pickBtn = rootTransform.Find("info/BtnGrid/grid/Pick").gameObject;
		m_insectBtn = rootTransform.Find("info/BtnGrid/grid/Insect").gameObject;
		m_petUpBtn = rootTransform.Find("info/BtnGrid/grid/PetUp").gameObject;

		UIEventListener.Get(m_pickBtn).onClick = PickHandler;
		UIEventListener.Get(m_insectBtn).onClick  = InsectHandler;
		UIEventListener.Get(m_petUpBtn).onClick  = PetUpHandler;

		UIEventListener.Get(rootTransform.Find("info/BtnEnter").gameObject).onClick = BtnEnterHandler;

		toggleVisit = rootTransform.Find("switchBtns/visit").GetComponent<UIToggle>();
		EventDelegate.Add(toggleVisit.onChange, ToggleChangeHandler);

		toggleRecord = rootTransform.Find("switchBtns/record").GetComponent<UIToggle>();
		EventDelegate.Add(toggleRecord.onChange, ToggleChangeHandler);

		// The pick and insect buttons are visible only while their red points are on.
		// UpdateRedPoint keeps them in step afterwards.
		m_insectBtn.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Home_Insert));
		m_pickBtn.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Home_Pick));

		InitVisitUI();
		InitRecordUI();

		RolePropertyComponent comp = LPersistentData.props;
			// Asks the server for this role's home info. When the persistent props are missing,
			// role ID 0 is sent.
			Singleton<HomeManager>.Instance.RequestHomeInfo(comp == null ? 0 : comp.GetBaseProp<ulong>(RolebaseAttribute.RoleID)
			                                                ,true);
		//请求记录红点
		if (Singleton<HomeManager>.Instance.GetMyHomeInfo () != null) {
			// Visit records are requested only when home info is already cached, because the owner
			// ID comes from that info.
			U2GS_RequestVisitRecord RequestVisitRecord = new U2GS_RequestVisitRecord ();
			RequestVisitRecord.m_roleID = Singleton<HomeManager>.Instance.GetMyHomeInfo().m_ownerID;
			Networker.Instance.SendMessage (RequestVisitRecord);
		}
		// Draws from cached data right away. UpdateUI returns early if the home info has not
		// arrived yet.
		UpdateUI();

		Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint,RedPointType.HomeLevelUp,RedPointType.Home_Pick,RedPointType.Home_Insert);
		// HomeLevelUp matches no case in UpdateRedPoint, so this call only repositions the button
		// grid after the visibility changes above.
		UpdateRedPoint(RedPointType.HomeLevelUp);

		UITexture BgTexture = rootTransform.Find("info/Texture").GetComponent<UITexture>();
		TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_0", (Object retObject) => {
			Texture2D texture = retObject as Texture2D;
			if (texture != null) {
				// The texture loads asynchronously. Unity's overloaded null check on this tells
				// whether the panel was destroyed while the load was running.
				if (this != null && transform != null) {
					// 没有问题：将图片赋给界面.
					if (BgTexture != null) {
						BgTexture.mainTexture = texture;
					}
				} else {  // 界面资源加载完成的时候，该界面已经被中途关闭了.则直接将资源卸载.
					// The panel is already gone, so the texture is unloaded here rather than left
					// without an owner.
					TextureLoader.UnloadTexture(ref texture);
				}
			}
		}, 0);
		Friends.RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
    }

    /// <summary>
    /// Undoes the subscriptions made in OnUIResLoaded and InitVisitUI so that destroyed panels get
    /// no callbacks. It also saves the record-history time and clears the manager's friend visit
    /// dictionary.
    /// </summary>
    protected override void OnPreDestroy()
	{
		Friends.RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
		Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint,RedPointType.HomeLevelUp,RedPointType.Home_Pick,RedPointType.Home_Insert);
		Singleton<HomeManager>.Instance.SaveRecHistoryList();
		HomeManager.Instance.updateFriends -= UpdateVisitList;
		mgr.friendsDic.Clear();
		Singleton<FriendsManager>.Instance.onUpdateFriendList -= UpdateVisitList;
	}

	/// <summary>
	/// Only Home_Pick and Home_Insert change a button. Any other type falls through and just
	/// repositions the grid, so hidden buttons leave no gaps.
	/// </summary>
	void UpdateRedPoint(RedPointType type)
	{
		switch (type) {
		case RedPointType.Home_Pick:
			m_pickBtn.SetActive (Singleton<RedPointManager>.Instance.GetRedPointState (type));
			break;
		case RedPointType.Home_Insert:
			m_insectBtn.SetActive (Singleton<RedPointManager>.Instance.GetRedPointState (type));
			break;
		}
		m_btnGrid.Reposition();
	}

	/// <summary>
	/// Fills the info page from the cached home info and the home configuration tables. It returns
	/// early when the manager, the home info or myHomeIdInfo is missing, and then nothing on the
	/// page changes.
	/// </summary>
	public void UpdateUI()
    {
        HomeManager homeMgr = Singleton<HomeManager>.Instance;
        if (homeMgr == null) {
            return;
        }
        Network.Messages.GS2U_HomeInfo homeInfo = homeMgr.GetMyHomeInfo();        
        if ( homeInfo == null || homeMgr.myHomeIdInfo == null )
        {
            return;
        }

		Cfghome refHomeInfo = Cfghome.Get(homeMgr.myHomeIdInfo.cityId);

		// 主人名字
		belong.text = homeInfo.m_ownerName;
		// 等级
		level.text = homeInfo.m_homeLvl.ToString();
		// 伴侣
		couple.text = string.IsNullOrEmpty(homeInfo.m_mateName) ? TextManager.GetText_S(TextDef.home_norelationship) : homeInfo.m_mateName;
		//华丽度
		gorgeousLevel.text = homeInfo.m_stylish.ToString();
		// 舒适度
		popularityLevel.text = homeInfo.m_popularity.ToString();
		//左邻
		leftNeighbor.text = string.IsNullOrEmpty(homeInfo.m_leftName) ? TextManager.GetText_S(TextDef.home_norelationship) : homeInfo.m_leftName;
		//右邻
		rightNeighbor.text = string.IsNullOrEmpty(homeInfo.m_rightName) ? TextManager.GetText_S(TextDef.home_norelationship) : homeInfo.m_rightName;
		string tempStr="";
		// Lists the names of every area available up to the current home level, joined with "、".
		// Entries whose level is 0 are skipped. For example, areas with levels 0, 1 and 2 and the
		// names A, B and C produce "B、C".
		List<Cfghome_area> tempArea= Cfghome_area.GetByMaxHomeLevel((int)homeInfo.m_homeLvl);
		for (int i = 0; i < tempArea.Count; i++) {
			if(tempArea[i].level!=0 ){
				if(!string.IsNullOrEmpty(tempStr)){
					tempStr+="、";
				}
				tempStr += tempArea[i].name;
			}
		}
		//解锁区域
		openArea.text = tempStr;
		tempStr = "";
		// If there is no configuration for the next level, the home is at its highest level and
		// the max-level text is shown. Otherwise only the areas tied exactly to the next level are
		// listed.
		Cfghome_level nextData = Cfghome_level.Get((int)homeInfo.m_homeLvl+1);
		if(nextData==null){
			tempStr=TextManager.GetText_S(TextDef.home_levelmax);
		}else{
			tempArea= Cfghome_area.GetByHomeLevel((int)homeInfo.m_homeLvl+1);
			for (int i = 0; i < tempArea.Count; i++) {
				if(tempArea[i].level!=0 ){
					if(!string.IsNullOrEmpty(tempStr)){
						tempStr+="、";
					}
					tempStr += tempArea[i].name;
				}
			}
		}

		//完成下级所需要解锁区域
		nextOpenArea.text = tempStr;
		// The upgrade cost comes from the configuration of the current level. Without that row the
		// method stops here, so the cost, the home name and the recent messages stay unchanged.
		Cfghome_level homeLevel = Cfghome_level.Get((int)homeInfo.m_homeLvl);
		if (homeLevel == null) {//最高等级无配置
			return;
		}

		nextCostGorgeousLevel.text = "";

		RolePropertyComponent comp = LPersistentData.props;
		int diamond = comp.GetBaseProp<int> (RolebaseAttribute.Diamond);
		int bindDiamond = comp.GetBaseProp<int> (RolebaseAttribute.BindDiamond);
		int gold = comp.GetBaseProp<int> (RolebaseAttribute.Gold);
		
		// Each cost_coin entry is a pair of a currency kind and an amount. Kind 1 is checked
		// against gold, kind 2 against diamond plus bound diamond, and kind 3 against diamond
		// alone. The amount is wrapped in an NGUI colour tag: red when the player has too little,
		// green otherwise. For example, {1, 500} with 300 gold appends the gold text followed by
		// "[ff0000]500[-]".
		for (int i = 0; i <homeLevel.cost_coin.Length; i++) {
			if(homeLevel.cost_coin[i][0]==1){
				nextCostGorgeousLevel.text +="  " + TextManager.GetText_S(TextDef.role_gold) + (gold < homeLevel.cost_coin[i][1] ? "[ff0000]" : "[00ff00]") + homeLevel.cost_coin[i][1] + "[-]";
			}else if(homeLevel.cost_coin[i][0]==2){
				nextCostGorgeousLevel.text +="  " + TextManager.GetText_S(TextDef.consumetype_103) + ((diamond+bindDiamond) < homeLevel.cost_coin[i][1] ? "[ff0000]" : "[00ff00]") + homeLevel.cost_coin[i][1] + "[-]";
			}else if(homeLevel.cost_coin[i][0]==3){
				nextCostGorgeousLevel.text +="  " + TextManager.GetText_S(TextDef.role_diamond) + (diamond < homeLevel.cost_coin[i][1] ? "[ff0000]" : "[00ff00]") + homeLevel.cost_coin[i][1] + "[-]";
			}
		}


		// When the server sends no custom home name, the level's configured name is shown instead.
		if(string.IsNullOrEmpty(homeInfo.m_homeName))
		{
			familyName.text = homeLevel.name;
		}
		else
		{
			familyName.text = homeInfo.m_homeName;
		}

		ShowNearMsg ();

	}

	/// <summary>
	/// Shows at most four recent visit records in the notice grid. Grid children are reused by
	/// their names "0", "1" and so on, and new children are cloned from m_netMsgClone when needed.
	/// </summary>
	public void ShowNearMsg()
	{
		// Every existing child is hidden first, so only the slots filled below become visible.
		for (int i = 0; i < m_netMsggrid.transform.childCount; i++) {
			m_netMsggrid.transform.GetChild(i).gameObject.SetActive(false);
		}

		if (Singleton<HomeManager>.Instance.listVisitRecord == null || Singleton<HomeManager>.Instance.listVisitRecord.Count == 0) {
			return;
		}
		// The loop count is the larger of the record count and the child count, capped at 4. With
		// 6 records and 2 children it is 4: slots 0 and 1 are reused and slots 2 and 3 are cloned.
		int tempCount = Singleton<HomeManager>.Instance.listVisitRecord.Count > m_netMsggrid.transform.childCount ? Singleton<HomeManager>.Instance.listVisitRecord.Count : m_netMsggrid.transform.childCount;

		tempCount = tempCount > 4 ? 4 : tempCount;
		
		Transform tempTran=null;
		VisitRecord item=null;
		for (int i = 0; i < tempCount; i++) {

			// AddChild raises childCount during the loop, so each later check sees the grown grid.
			if(i >= m_netMsggrid.transform.childCount && i < Singleton<HomeManager>.Instance.listVisitRecord.Count)
			{
				tempTran = (NGUITools.AddChild(m_netMsggrid.gameObject, m_netMsgClone.gameObject)).transform;
				tempTran.name = i.ToString();
			}
			else if(i < m_netMsggrid.transform.childCount && i < Singleton<HomeManager>.Instance.listVisitRecord.Count)
			{
				// Reused slots are found by name, so every cloned slot must keep its index as its
				// name.
				tempTran = m_netMsggrid.transform.FindChild(i.ToString());
			}
			//移除多余节点
			else if(i >= Singleton<HomeManager>.Instance.listVisitRecord.Count && i < m_netMsggrid.transform.childCount -2)
			{
				// Slots past the end of the record list are hidden and left out of the fill step
				// below.
				tempTran = m_netMsggrid.transform.FindChild(i.ToString());
				tempTran.gameObject.SetActive(false);
				continue;
			}
			else
			{
				continue;
			}
			item = Singleton<HomeManager>.Instance.listVisitRecord[i];
			// Record timestamps are seconds from GameTime.beginAt. The hour and minute are not
			// zero-padded, so 09:05 shows as "9:5".
			System.DateTime dt = GameTime.beginAt.AddSeconds(item.m_timestamp);

			string strTime = dt.Hour.ToString ()+":"+ dt.Minute.ToString ();

			tempTran.gameObject.SetActive(true);

			tempTran.FindChild ("time").GetComponent<UILabel> ().text = strTime;

			UILabel lab_Describer = tempTran.FindChild ("Value").GetComponent<UILabel> ();
			bool isShowBtn = false;
			lab_Describer.text = GetShowString (item,out isShowBtn );
		}
		m_netMsggrid.Reposition ();
	}

    #region event listener

    /// <summary>
    /// onChange fires on both toggles whenever either one changes. InitVisitUI does its work only
    /// once because of hasInitVisit, while InitRecordUI runs again on every call and refreshes the
    /// popularity label.
    /// </summary>
    private void ToggleChangeHandler()
    {
		if (toggleVisit.value) {
			InitVisitUI ();
		}
		if (toggleRecord.value) {
			InitRecordUI ();
		}
    }
	

    /// <summary>
    /// The pick, insect and pet buttons only show a system prompt; they start no action.
    /// </summary>
    private void PickHandler( GameObject go)
    {
		SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_btntips_mature), null, null);
    }
    private void InsectHandler( GameObject go)
    {
		SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_btntips_bugs), null, null);
    }
    private void PetUpHandler( GameObject go)
    {
		SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.home_btntips_expfull), null, null);
    }
    private void HomeUpHandler( GameObject go)
    {
        LevelHomePanel.Open();
    }
    /// <summary>
    /// Enters the player's own home. It does nothing until home info is cached.
    /// </summary>
    private void BtnEnterHandler( GameObject go)
    {
		HomeManager mgr=Singleton<HomeManager>.Instance;
		if (null == mgr || null == mgr.GetMyHomeInfo()) {
			return;
		}
		//在队伍中
		if (NewTeamManager.Instance.myTeamInfo != null) {

			// While the player is in a team, entering happens only through the confirm button of
			// this dialog. Cancel has no action.
			ButtonInformation yesBtnInfo = new ButtonInformation ();
			ButtonInformation noBtnInfo = new ButtonInformation ();
			string tempStr = TextManager.GetText_S (TextDef.home_quitteam);

			// The confirmed path clears running task data, sends team request 8, and then performs
			// the same enter-home steps as the path without a team.
			yesBtnInfo.buttonFunc = delegate {
				TaskManager.GetInstance().ClearTaskRunningData();
				Singleton<NewTeamManager>.Instance.RequestTeamOp(8, 0, 0);
				//加载地图  
				U2GS_EnterHome enterHome = new U2GS_EnterHome();
				RolePropertyComponent comp = LPersistentData.props;
				// The home owner is this role, or 0 when props are missing. m_flag is 1 on every
				// enter-home request in this class.
				enterHome.m_roleID = comp == null ? 0 : comp.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
				enterHome.m_flag = 1;
				Networker.Instance.SendMessage(enterHome);
				
				MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
				
				if (panel != null)
				{
					panel.DetectionUI();
				}
			};
			yesBtnInfo.buttonName = TextManager.Instance.GetTextConfirm();
			noBtnInfo.buttonName = TextManager.Instance.GetTextCancel();

			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, tempStr,  yesBtnInfo, noBtnInfo);
		}
		else
		{
		
			TaskManager.GetInstance().ClearTaskRunningData();
			//加载地图  
			U2GS_EnterHome enterHome = new U2GS_EnterHome();
			RolePropertyComponent comp = LPersistentData.props;
			enterHome.m_roleID = comp == null ? 0 : comp.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
			enterHome.m_flag = 1;
			Networker.Instance.SendMessage(enterHome);
			
			MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
			
			if (panel != null)
			{
				panel.DetectionUI();
			}
		}

    }
    private void OnClick_Close(GameObject go)
    {
		UIManager.Instance.CloseScene(this);
    }

	/// <summary>
	/// Opens the rename panel only when home info is cached.
	/// </summary>
	void OpenEditName(GameObject obj)
	{
		HomeManager mgr = Singleton<HomeManager>.Instance;
		if (null == mgr || null == mgr.GetMyHomeInfo()) 
		{
			return;
		}
		HomeEditNamePanel.Open();
	}
    #endregion event listener

	#region record

	/// <summary>
	/// Must run before UpdateRecordPanel, because it sets the page lists and the item template that
	/// UpdatePanel uses.
	/// </summary>
	private void InitRecordUI()
	{
		GS2U_HomeInfo recordHomeInfo = HomeManager.Instance.GetMyHomeInfo();
		if (recordHomeInfo != null)
			rootTransform.Find ("record/LblInfo").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.home_hotvalue) + recordHomeInfo.m_popularity;
		m_itemClone = rootTransform.FindChild ("record/ItemClone");
		m_panelTrans_1 = rootTransform.FindChild ("record/Page1/List");
		m_panelTrans_2 = rootTransform.FindChild ("record/Page2/List");
		m_panelTrans_3 = rootTransform.FindChild ("record/Page3/List");
	}

	/// <summary>
	/// Fills all three record pages from the same visit record list. Each page has its own filter
	/// list: page 1 shows every type, page 2 every type except Visit, and page 3 only Visit.
	/// </summary>
	public void UpdateRecordPanel()
	{
		UpdatePanel (m_panelTrans_1, Singleton<HomeManager>.Instance.listVisitRecord, m_panelArray_1);
		UpdatePanel (m_panelTrans_2, Singleton<HomeManager>.Instance.listVisitRecord, m_panelArray_2);
		UpdatePanel (m_panelTrans_3, Singleton<HomeManager>.Instance.listVisitRecord, m_panelArray_3);
	}

	/// <summary>
	/// Lays out one record page by reusing or cloning the child items of trans. Two children of
	/// trans are left out of the slot count, and SpTitle2 is one of the nodes this method moves.
	/// </summary>
	void UpdatePanel(Transform trans,List<VisitRecord> recordlist, List<ShowRecordType> ShowType)
	{
		int i=0;
		int recordLen = recordlist == null ? 0 : recordlist.Count;
		// Example: if trans holds 3 item slots plus 2 other children (childCount 5) and there are
		// 5 records, the loop runs 5 times. Slots 0 to 2 are reused, and slots 3 and 4 are cloned
		// as childCount grows.
		int tempcount = recordLen > trans.childCount-2 ? recordLen : trans.childCount;
		
		Transform tempTran=null;
		UILabel answer = null;
		Transform SpTitle2 = trans.FindChild("SpTitle2");
		int indexShow = 0;
		for (; i < tempcount; i++) {
			if(i >= trans.childCount-2 && i < recordLen)
			{
				tempTran = (NGUITools.AddChild(trans.gameObject, m_itemClone.gameObject)).transform;
				tempTran.name = i.ToString();
			}
			else if(i < trans.childCount-2 && i < recordLen)
			{
				tempTran = trans.FindChild(i.ToString());
			}
			//移除多余节点
			else if(i >= recordLen && i < trans.childCount-2)
			{
				tempTran = trans.FindChild(i.ToString());
				tempTran.gameObject.SetActive(false);
				continue;
			}
			else
			{
				continue;
			}
			// A record whose type is not in the page's filter is hidden, and indexShow does not
			// advance, so shown items stay packed together with no gaps.
			if(!ShowType.Contains((ShowRecordType)recordlist[i].m_opType))
			{
				tempTran.gameObject.SetActive(false);
				continue;
			}

			tempTran.gameObject.SetActive(true);
			answer = tempTran.FindChild("LblCost").GetComponent<UILabel>();

			GameObject btnGo = tempTran.FindChild("Btn").gameObject;
			bool isShowBtn = false;
			answer.text = GetShowString(recordlist[i],out isShowBtn);
			btnGo.SetActive(isShowBtn);

			// The role ID is copied into a variable declared inside the loop body, so each
			// button's delegate keeps the ID of its own record.
			ulong tempRoleID = recordlist[i].m_roleID;
			UIEventListener.Get(btnGo).onClick = delegate(GameObject _go) {
				RecordBtnOnClick(tempRoleID);
			};

			
			// Records newer than the saved history time are placed above SpTitle2, and SpTitle2 is
			// moved to 40 units below the last new record. Older records get a further 46-unit
			// offset so they sit beneath the title. For example, a new record at indexShow 0 goes
			// to y=-40 with SpTitle2 at -80, and an older record at indexShow 1 goes to y=-146.
			if(Singleton<HomeManager>.Instance.m_Recordshistorytime<recordlist[i].m_timestamp){
				
				tempTran.localPosition = new Vector3(0,-60*indexShow-40,0);
				SpTitle2.localPosition = new Vector3(0,-60*indexShow-80,0);
			}else{
				
				tempTran.localPosition = new Vector3(0,-60*indexShow-86,0);
			}
			indexShow++;
		}
		
	}

	/// <summary>
	/// Builds the text for one record from a localized format string chosen by its type. isShowBtn
	/// becomes true only for Visit records, which are the only ones offering a jump to the
	/// visitor's home.
	/// </summary>
	string GetShowString(VisitRecord visitRecord,out bool isShowBtn)
	{
		string str="";
		System.DateTime dt = GameTime.beginAt.AddSeconds(visitRecord.m_timestamp);
		// Month, day, hour and minute are not zero-padded, for example "3/7 9:5".
		string strTime = dt.Month + "/" + dt.Day +" "+ dt.Hour + ":" + dt.Minute;
		Cfghome_plants cfgPlant = null;
		Cfgpet cfgPet = null;
		isShowBtn = false;
		// The server's m_opType is cast directly to ShowRecordType. An unknown type matches no
		// case, and a missing plant or pet configuration skips the format, so both return an empty
		// string.
		switch ((ShowRecordType)visitRecord.m_opType)
		{
			case ShowRecordType.Visit:
				str = string.Format (TextManager.GetText_S(TextDef.home_log1), strTime, visitRecord.m_roleName);
				isShowBtn = true;
				break;
			case ShowRecordType.Harvest:
				cfgPlant = Cfghome_plants.Get((int)visitRecord.m_opParam3);

				if(cfgPlant != null)
					str = string.Format (TextManager.GetText_S(TextDef.home_log2), strTime, visitRecord.m_roleName, cfgPlant.name);
				break;
			case ShowRecordType.Cooked:
				cfgPlant = Cfghome_plants.Get((int)visitRecord.m_opParam3);
				
				if(cfgPlant != null)
					str = string.Format(TextManager.GetText_S(TextDef.home_log3), strTime, cfgPlant.name);
				break;
			case ShowRecordType.Pests: 
				cfgPlant = Cfghome_plants.Get((int)visitRecord.m_opParam3);
				
				if(cfgPlant != null)
					str = string.Format(TextManager.GetText_S(TextDef.home_log4), strTime, cfgPlant.name);
				break;
			case ShowRecordType.UnHealthy: 
				cfgPlant = Cfghome_plants.Get((int)visitRecord.m_opParam3);
				
				if(cfgPlant != null)
					str = string.Format(TextManager.GetText_S(TextDef.home_log5), strTime, cfgPlant.name);
				break;
			case ShowRecordType.PetExpFull: 
				cfgPet =Cfgpet.Get((int)visitRecord.m_opParam3);
				
				if(cfgPet != null)
					str = string.Format(TextManager.GetText_S(TextDef.home_log6), strTime, cfgPet.PetName);
				break;
			case ShowRecordType.PetHungry: 
				cfgPet = Cfgpet.Get((int)visitRecord.m_opParam3);
				
				if(cfgPet != null)
					str = string.Format(TextManager.GetText_S(TextDef.home_log7), strTime, cfgPet.PetName);
				break;
			case ShowRecordType.HomeCanUpLevel:
				str = string.Format(TextManager.GetText_S(TextDef.home_log8), strTime);
				break;
			case ShowRecordType.HomeOpType_watering:
				str = string.Format(TextManager.GetText_S(TextDef.home_log9), strTime, visitRecord.m_roleName);
				break;
			case ShowRecordType.HomeOpType_fertilization:
				str = string.Format(TextManager.GetText_S(TextDef.home_log10), strTime, visitRecord.m_roleName);
				break;
			case ShowRecordType.HomeOpType_removeinsect:
				str = string.Format(TextManager.GetText_S(TextDef.home_log11), strTime, visitRecord.m_roleName);
				break;
		}
		return str;
	}

	/// <summary>
	/// Its numbers, 1 to 11 in order, are compared with the server's m_opType by a cast, so
	/// inserting or reordering members changes which record type each code means.
	/// </summary>
	private enum ShowRecordType		//要显示的记录类型
	{
		Visit = 1,		//访问
		Harvest,		//收获
		Cooked,			//煮熟
		Pests,			//虫害
		UnHealthy,		//不健康
		PetExpFull,		//宠物升级满
		PetHungry,		//宠物饥饿
		HomeCanUpLevel,	//家园可以升级
		HomeOpType_watering,//浇水
		HomeOpType_fertilization,//施肥
		HomeOpType_removeinsect,//除虫
	};

	/// <summary>
	/// Enters the home of the role behind a record. It follows the same team-confirmation steps as
	/// BtnEnterHandler, but sends the given role ID instead of the player's own.
	/// </summary>
	private void RecordBtnOnClick(ulong roleID)
	{
		//在队伍中
		if (NewTeamManager.Instance.myTeamInfo != null) {
			
			ButtonInformation yesBtnInfo = new ButtonInformation ();
			ButtonInformation noBtnInfo = new ButtonInformation ();
			string tempStr = TextManager.GetText_S (TextDef.home_quitteam);
			
			// The confirm path also refreshes MainPanel through DetectionUI. The path without a
			// team below does not call it.
			yesBtnInfo.buttonFunc = delegate {
				TaskManager.GetInstance().ClearTaskRunningData();
				Singleton<NewTeamManager>.Instance.RequestTeamOp(8, 0, 0);
				//加载地图  前往家园
				U2GS_EnterHome enterHome = new U2GS_EnterHome();
				enterHome.m_roleID = roleID;
				enterHome.m_flag = 1;
				Networker.Instance.SendMessage(enterHome);
				
				MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
				
				if (panel != null)
				{
					panel.DetectionUI();
				}
			};
			yesBtnInfo.buttonName = TextManager.Instance.GetTextConfirm();
			noBtnInfo.buttonName = TextManager.Instance.GetTextCancel();
			
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, tempStr,  yesBtnInfo, noBtnInfo);
		}
		else
		{
			
			TaskManager.GetInstance().ClearTaskRunningData();
			//加载地图  前往家园
			U2GS_EnterHome enterHome = new U2GS_EnterHome();
			enterHome.m_roleID = roleID;
			enterHome.m_flag = 1;
			Networker.Instance.SendMessage(enterHome);

		}
	} 
	
	//看家记录
	private List<ShowRecordType> m_panelArray_1 = new List<ShowRecordType>
	{
		ShowRecordType.Visit,		//访问
		ShowRecordType.Harvest,		//收获
		ShowRecordType.Cooked,			//煮熟
		ShowRecordType.Pests,			//虫害
		ShowRecordType.UnHealthy,		//不健康
		ShowRecordType.PetExpFull,		//宠物升级满
		ShowRecordType.PetHungry,		//宠物饥饿
		ShowRecordType.HomeCanUpLevel,	//家园可以升级
		ShowRecordType.HomeOpType_watering,//浇水
		ShowRecordType.HomeOpType_fertilization,//施肥
		ShowRecordType.HomeOpType_removeinsect,//除虫
	};
	//访客记录
	private List<ShowRecordType> m_panelArray_2 = new List<ShowRecordType>
	{
		ShowRecordType.Harvest,		//收获
		ShowRecordType.Cooked,			//煮熟
		ShowRecordType.Pests,			//虫害
		ShowRecordType.UnHealthy,		//不健康
		ShowRecordType.PetExpFull,		//宠物升级满
		ShowRecordType.PetHungry,		//宠物饥饿
		ShowRecordType.HomeCanUpLevel,	//家园可以升级
		ShowRecordType.HomeOpType_watering,//浇水
		ShowRecordType.HomeOpType_fertilization,//施肥
		ShowRecordType.HomeOpType_removeinsect,//除虫
	};
	//家园访问记录

	private List<ShowRecordType> m_panelArray_3 = new List<ShowRecordType>
	{
		ShowRecordType.Visit,		//访问
  
	};


	#endregion record





	#region visit
	
	private Transform m_rootTrans = null;
	private Transform m_panelTrans_1 = null;
	private Transform m_panelTrans_2 = null;
	private Transform m_panelTrans_3 = null;
	private Transform m_itemClone = null;
	/// <summary>
	/// Keeps InitVisitUI's setup and event subscriptions from running twice while this panel
	/// exists.
	/// </summary>
	private bool hasInitVisit;
	private UILabel lblVisitTitle1;
	private UILabel lblVisitTitle2;
	private Transform transVisitSpTitle2;
	private GameObject itemVisitClone;
	private List<VisitItem> listVisitItem;
	private UIScrollView scrollView ;
	/// <summary>
	/// Set on every InitVisitUI call. OnPreDestroy and UpdateVisitList read it, so InitVisitUI must
	/// run before either of them.
	/// </summary>
	private HomeManager mgr;

	/// <summary>
	/// Binds the visit page once, asks FriendsManager for friend list type 0, and subscribes
	/// UpdateVisitList to both friend-list and HomeManager updates.
	/// </summary>
	private void InitVisitUI()
	{
		mgr = HomeManager.Instance;
		if (hasInitVisit)
		{
			return;
		}
		hasInitVisit = true;
		GS2U_HomeInfo visitHomeInfo = HomeManager.Instance.GetMyHomeInfo();
		if (visitHomeInfo != null)
			rootTransform.Find ("visit/LblInfo").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.home_hotvalue) + visitHomeInfo.m_popularity;
		lblVisitTitle1 = rootTransform.FindChild("visit/Page1/List/SpTitle1/Label").GetComponent<UILabel>();
		lblVisitTitle2 = rootTransform.FindChild("visit/Page1/List/SpTitle2/Label").GetComponent<UILabel>();
		transVisitSpTitle2 = rootTransform.Find ("visit/Page1/List/SpTitle2");
		itemVisitClone = rootTransform.Find ("visit/Page1/List/Item").gameObject;
		scrollView = rootTransform.FindChild("visit/Page1/List").GetComponent<UIScrollView>();
		scrollView.onDragFinished = OnDragFinished;
		listVisitItem = new List<VisitItem>();
		FriendsManager.Instance.RequestAllListByType(0);
		FriendsManager.Instance.onUpdateFriendList += UpdateVisitList;
		mgr.updateFriends += UpdateVisitList;
		
	}
	private float lastReqTime;
	/// <summary>
	/// Requests the next page of friend visits after a drag ends. It fires only when the vertical
	/// momentum is positive and more than one second has passed since the last request.
	/// </summary>
	private void OnDragFinished()
	{
		if (Time.time - lastReqTime > 1f && scrollView.currentMomentum.y > 0) {
			lastReqTime = Time.time;
			U2GS_HomeVisit req = new U2GS_HomeVisit ();
			req.m_paga = Singleton<HomeManager>.Instance.currFriendVisitReqPage;
			// The page number is one past the manager's current page. currFriendVisitReqPage is
			// not changed here, so advancing it depends on how the manager handles the reply.
			req.m_paga++;
			Networker.Instance.SendMessage (req);
		}
	}

	/// <summary>
	/// Runs on a friend-list update and restarts visit paging by requesting page 1. The list
	/// argument itself is not read.
	/// </summary>
	private void UpdateVisitList(List<Friend2InfoSimple> list)
	{
		U2GS_HomeVisit req = new U2GS_HomeVisit();
		req.m_paga = 1;
		Networker.Instance.SendMessage(req);
	}
	
	/// <summary>
	/// Places every HomeVisit from the manager's friend dictionary into pooled items, 98 units
	/// apart. The title shows allFriendVisitCount in parentheses.
	/// </summary>
	public void UpdateVisitList()
	{
		lblVisitTitle2.text = TextManager.GetText_S(TextDef.A_6)+"（"+mgr.allFriendVisitCount+"）";
		List<HomeVisit> tempList= null;
		int tempIndex = 0;
		// tempIndex runs on across all dictionary entries, so items from different keys form one
		// continuous column in the dictionary's enumeration order.
		foreach(var v in mgr.friendsDic )
		{
			tempList = v.Value;
			if (tempList != null)
			{
				for (int i = 0; i < tempList.Count; i++)
				{
					VisitItem item = GetVisitItem(tempIndex);
					item.rootTrans.localPosition = new Vector3(0, tempIndex * -98);
					item.SetData(tempList[i]);
					tempIndex ++;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the pooled item at index, or clones the template when the pool is too short. Callers
	/// ask for indices in order from 0, so each miss adds exactly one item at the end of the pool.
	/// </summary>
	private VisitItem GetVisitItem(int index)
	{
		if (listVisitItem.Count > index)
		{
			return listVisitItem[index];
		}
		// The clone is parented next to the template and its scale is reset to one, so it lays out
		// like the template in the scroll list.
		GameObject go = GameObject.Instantiate(itemVisitClone) as GameObject;
		go.SetActive(true);
		go.transform.parent = itemVisitClone.transform.parent;
		go.transform.localScale = Vector3.one;
		VisitItem item = new VisitItem();
		item.Init(go.transform);
		listVisitItem.Add(item);
		return item;
	}
	
	
	/// <summary>
	/// 异步加载头像返回时
	/// </summary>
	/// <param name="id"></param>
	private void OnPicDownloadHandler(ulong id)
	{
		// Called when a head picture finishes downloading. It updates every pooled visit item
		// whose role ID matches the id.
		Transform trans = null;
		VisitItem item = null;
		for (int i = 0; i < listVisitItem.Count; i++)
		{
			item = listVisitItem[i];
			trans = item.rootTrans;
			if (id == item.homeVisit.m_roleID)
			{
				//异步头像
				Texture2D tempTexture = Friends.RoleHeadPicManager.Instance.GetRoleHeadPic(item.homeVisit.m_roleID, true, true);
				UITexture texture = trans.FindChild("HeadTexture").GetComponent<UITexture>();
				GameObject Icon = trans.FindChild("Icon").gameObject;
				
				// When the picture or its UITexture is missing, the default icon is shown and the
				// texture node is hidden.
				if (tempTexture != null && texture!= null)
				{
					Icon.SetActive(false);
					texture.gameObject.SetActive(true);
					texture.mainTexture = tempTexture;
				}
				else
				{
					Icon.SetActive(true);
					texture.gameObject.SetActive(false);
				}
			}

			
		}
	}
	#endregion visit
}
