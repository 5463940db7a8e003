/*
 * Builds and refreshes a daily-activity panel with two scrolling lists made from one row template:
 * one from Cfgdailyinterface_index.DailyList and one from AthleticsList. OnUIResLoaded looks up
 * the widgets and fills both lists through InitList. It then asks the server for GS2U_SelfDarkness
 * data, runs any pending guide highlight and handles a type set earlier by SetDailyType. Clicking
 * a row background runs ClickDaily, which marks the row and fills the shared description, reward
 * grid and VIP button. Clicking a row's button runs ClickBtn, which routes by id to a panel or to
 * DailyManager. Row objects are named by index and reused on refresh, and OnPreDestroy releases
 * the guide timer and message registration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using UICommon;
using Network;
using Network.ServerConfig;
using Network.Messages;
using Daily;
using Welfare;

public class DailyListPanel : UIScene 
{
    /// <summary>
    /// Id of the entry to highlight on the next load; -1 means none. It is static, so it can be set
    /// before the panel exists, and GuideDaily resets it to -1 after use.
    /// </summary>
    public static int Guideid = -1;
    
    /// <summary>
    /// Id of a daily to act on once loading finishes, as if its button had been clicked; 0 means
    /// none, and it is cleared after use.
    /// </summary>
    private int dailyType = 0;
    #region UI控件

    /// <summary>
    /// 模板
    /// </summary>
    private GameObject tmp;

    /// <summary>
    /// 日常显示
    /// </summary>
    private UIGrid grid;
    private UIScrollView gridScroll;

    /// <summary>
    /// 描述显示模板
    /// </summary>
    private GameObject awardTmp;

    /// <summary>
    /// 奖励显示
    /// </summary>
    private UIGrid awardGrid;

    /// <summary>
    /// 描述
    /// </summary>
    private UILabel desc;

    /// <summary>
    /// 竞技列表
    /// </summary>
    private UIGrid athleticsGrid;
    private UIScrollView athleticsScroll;
    /// <summary>
    /// vip购买按钮
    /// </summary>
    private GameObject vipButton;
    /// <summary>
    /// vip购买按钮 文字描述
    /// </summary>
    private UILabel vipBtnLabel;
    /// <summary>
    /// vip图标
    /// </summary>
    private UISprite vipBtnSprite;

    /// <summary>
    /// Background object of the selected row. ClickDaily uses it to hide the previous selection
    /// marker, and UpdateList clicks it again to refresh the details.
    /// </summary>
    private GameObject currentClickDaily;
    #endregion

    /// <summary>
    /// 用于引导的properties
    /// </summary>
    private Dictionary<int, GameObject> BgObjTransDic = new Dictionary<int, GameObject>();
	
	// guide timer
	private int guideTimeriD = 0;

    /// <summary>
    /// Keeps the GS2U_SelfDarkness handler registered until OnPreDestroy disposes it.
    /// </summary>
    private NetMessageReg m_msgReg;

	#region Init
    /// <summary>
    /// Order matters here: InitList must run before GuideDaily, because GuideDaily reads
    /// BgObjTransDic, which InitList fills. Only the first list passes firstClick, so only its top
    /// row can be selected automatically.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        #region get component

        tmp = rootTransform.Find("tmp").gameObject;

        grid = (rootTransform.Find("dailys/grid")).GetComponent<UIGrid>();
        gridScroll = (rootTransform.Find("dailys")).GetComponent<UIScrollView>();

        awardTmp = rootTransform.Find("awards/awards/tmp").gameObject;

        awardGrid = (rootTransform.Find("awards/awards/grid")).GetComponent<UIGrid>();

        desc = (rootTransform.Find("awards/desc/value")).GetComponent<UILabel>();

        athleticsGrid = (rootTransform.Find("athletics/grid")).GetComponent<UIGrid>();
        athleticsScroll = (rootTransform.Find("athletics")).GetComponent<UIScrollView>();
        vipButton = rootTransform.Find("awards/btn").gameObject;
        vipBtnLabel = rootTransform.Find("awards/btn/label").GetComponent<UILabel>();
        vipBtnSprite = rootTransform.Find("awards/btn/vipIcon").GetComponent<UISprite>();

        // Added with += once per load, while the row listeners below are assigned with =, so
        // reused rows do not stack handlers.
        UIEventListener.Get(vipButton).onClick += OnClick_GetVip;
        #endregion

        InitList(Database.Cfgdailyinterface_index.DailyList, grid.gameObject, tmp, gridScroll, true);
        InitList(Database.Cfgdailyinterface_index.AthleticsList, athleticsGrid.gameObject, tmp, athleticsScroll);

        SpecialHandle();

        GuideDaily();

        if (dailyType != 0)
        {
            // Runs after both lists are built, so the requested daily opens over an already
            // populated panel.
            ClickBtn(dailyType);
            dailyType = 0;
        }
    }

    public void SetDailyType(int  type)
    {
        dailyType = type;
    }

    /// <summary>
    /// Rebuilds both lists without firstClick, then clicks the remembered row again so the
    /// description and rewards match the new counts. It expects currentClickDaily to have been set
    /// by an earlier selection.
    /// </summary>
    public void UpdateList()
    {
        InitList(Database.Cfgdailyinterface_index.DailyList, grid.gameObject, tmp, gridScroll);
        InitList(Database.Cfgdailyinterface_index.AthleticsList, athleticsGrid.gameObject, tmp, athleticsScroll);
        ClickDaily(currentClickDaily);
    }

    /// <summary>
    /// Scrolls the list that holds the guided entry so the entry is visible, then selects it. It
    /// plays the select marker's TweenScale for 2.4 seconds while both lists are frozen.
    /// </summary>
    private void GuideDaily()
    {
        if (Guideid == -1)
            return;

        UIScrollView scroll;
        Vector3 pos = new Vector3(0,0,0);

        if (Database.CfgDailyInterface.Get(Guideid).ispvp == 1)
        {
            // 这是竞技场的东西
            scroll = athleticsScroll;
            // Row objects are named by their sorted index, so the parent's name gives the row's
            // position. Example: index 5 in the athletics list moves by (5 - 3) * 75 = 150, index
            // 4 moves by 75, and indexes 0 to 3 leave pos at zero.
            int i = int.Parse(BgObjTransDic[Guideid].transform.parent.gameObject.name);
            if (i >= 4)
            {
                pos = new Vector3(0, (i - 3) * 75, 0);
            }

        }
        else
        {
            scroll = gridScroll;
            int i = int.Parse(BgObjTransDic[Guideid].transform.parent.gameObject.name);
            if (i >= 6)
            {
                // Example: index 7 gives Ceiling(2.0) * 150 = 300 and index 6 gives 150. Indexes
                // below 6 do not scroll.
                pos = new Vector3(0, (float)(Math.Ceiling((i - 5) * 1.0) * 150), 0);
            }
        }

        scroll.MoveRelative(pos);
		
        ClickDaily(BgObjTransDic[Guideid]);

		// The marker is moved under selectpanel while it animates. temp remembers its original
		// parent so the timeout can put it back.
		TweenScale TS = BgObjTransDic[Guideid].transform.parent.FindChild("select").GetComponent<TweenScale>() as TweenScale;
        GameObject temp = new GameObject();
        temp = TS.transform.parent.gameObject;
        TS.transform.parent = rootTransform.FindChild("selectpanel");

        // Both scroll views stay disabled until the timeout callback enables them again.
        gridScroll.enabled = false;
        athleticsScroll.enabled = false;

        TS.enabled = true;

        // Cleared before the timeout fires, so a rebuild does not run the guide again and
        // InitList's automatic selection works again.
        Guideid = -1;

        // The timer id is kept so OnPreDestroy can cancel the callback if the panel is destroyed
        // first.
        guideTimeriD = TimerUtil.SetTimeOut(2.4f, delegate()
        {
            TS.enabled = false;
            gridScroll.enabled = true;
            athleticsScroll.enabled = true;

            TS.transform.parent = temp.transform;
            // Restores the marker's scale and switches it off and on again, resetting its state
            // after the tween.
            TS.transform.localScale = new Vector3(1, 1, 1);
            TS.gameObject.SetActive(false);
            TS.gameObject.SetActive(true);
        });
    }
	#endregion

	#region special msg
	/// <summary>
	/// Registers for the reply before sending the request, so the response is caught. The stored
	/// result is later read by ClickBtn for id 21.
	/// </summary>
	private void SpecialHandle()
    {
        //血色
        m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[] { NetMessageReg.Bind<GS2U_SelfDarkness>(OnNetMessage) });
        U2GS_SelfDarkness msg = new U2GS_SelfDarkness();
        Networker.Instance.SendMessage(msg);
    }
    void OnNetMessage(GS2U_SelfDarkness iMsg)
    {
        // Stored in DarkLandLogic rather than on the panel, and ClickBtn reads it from there.
        Singleton<DarkLandLogic>.Instance.SelfDarkNess = iMsg;
    }
	#endregion

	#region Daily Tab List
	/// <summary>
    /// 初始化Daily列表
    /// </summary>
    /// <param name="cfgList">配置信息</param>
    /// <param name="parent">列表父对象</param>
    /// <param name="mTmp">列表模板</param>
    /// <param name="scroll">父对象的scrollView</param>
    /// <param name="firstClick">是否刷新显示时点击</param>
    private void InitList(List<Database.Cfgdailyinterface_index> cfgList, GameObject parent, GameObject mTmp, UIScrollView scroll, bool firstClick = false)
    {
        // The next daily to unlock is looked up once per call. It comes from DailyList even when
        // cfgList is the athletics list.
        Database.Cfgdailyinterface_index nextOpenDaily;
        CheckNextOpenDaily(out nextOpenDaily);

        int currentLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);

        List<DailyInfo> openDailiyList = new List<DailyInfo>();
        Database.Cfgdailyinterface_index configIndex = null;
        DailyInfo info = null;
        for (int i = 0; i < cfgList.Count; i++ )
        {
            configIndex = cfgList[i];
            // An entry is kept only when the player's level reaches it, it is not the next one to
            // unlock, and DailyManager reports it active on the server.
            if (configIndex.level > currentLevel)
                continue;
            if (nextOpenDaily != null && nextOpenDaily.id == configIndex.id)
                continue;
            if (!Daily.DailyManager.DailyServerActive((Daily.DailyType)configIndex.id))
                continue;

            bool isNextOpen = nextOpenDaily != null && nextOpenDaily.id == configIndex.id;
            info = new DailyInfo();
            info.cfg = configIndex;
            // flag drives the sort: 0 for available entries and 2 for entries CheckIsValid
            // rejects. Any other active_num value leaves flag at its default of 0.
            if (isNextOpen)
                info.flag = 1;
            else if (configIndex.active_num == 0)
                info.flag = 0;
            else if (configIndex.active_num == 1)
                info.flag = CheckIsValid(configIndex) ? 0 : 2;
            openDailiyList.Add(info);
        }

        info = null;
        Transform objTranform = null;
        int orderCount = 0;

        // SortDaily orders by flag and then by position, so available rows come before rejected
        // ones.
        openDailiyList.Sort(SortDaily);
        for (int i = 0; i < openDailiyList.Count; i++)
        {
            info = openDailiyList[i];

            // Rows are reused by their index name, and only missing rows are cloned from the
            // template.
            objTranform = parent.transform.Find(i.ToString());
            if (objTranform == null)
            {
                objTranform = NGUITools.AddChild(parent, mTmp).transform;
                objTranform.name = i.ToString();
            }
            objTranform.gameObject.SetActive(true);

            #region 背景图
            GameObject BGObj = objTranform.Find("BG").gameObject;
            // The config is attached to both the background and the button, so the click handlers
            // read it back through UICustomDataHolder.
            UICustomDataHolder.Get(BGObj).data = info.cfg;
            // Assigned with =, so a reused row keeps a single handler after a refresh.
            UIEventListener.Get(BGObj).onClick = ClickDaily;
            // Points the drag at this list's own scroll view, because one template serves both
            // lists.
            BGObj.GetComponent<UIDragScrollView>().scrollView = scroll;

            #endregion

            #region 名称
            objTranform.Find("name").GetComponent<UILabel>().text = info.cfg.name;
            #endregion

            #region 按钮
            objTranform.Find("btn/label").GetComponent<UILabel>().text = info.cfg.button_string;
            #endregion

            #region 图标
            objTranform.Find("icon").GetComponent<UISprite>().spriteName = info.cfg.activity_icon;
            #endregion

            #region 进入按钮
            GameObject enterBtn = objTranform.Find("btn").gameObject;
            UICustomDataHolder.Get(enterBtn).data = info.cfg;
            UIEventListener.Get(enterBtn).onClick = (_go) =>
            {
                Database.Cfgdailyinterface_index data = UICustomDataHolder.Get(_go).data as Database.Cfgdailyinterface_index;
                ClickBtn(data.id);
            };
            #endregion

            #region 次数
            GameObject timesObj = objTranform.Find("times").gameObject;
            UILabel playCountLabel = objTranform.Find("times/playCount/value").GetComponent<UILabel>();
            UILabel buyCountLabel = objTranform.Find("times/buyCount/value").GetComponent<UILabel>();
            #endregion

            #region Vip可额外增加次数
            GameObject vipInfoObj = objTranform.Find("vipCount").gameObject;
            UILabel vipLabel = objTranform.Find("vipCount/value").GetComponent<UILabel>();
            UISprite vipIcon = objTranform.Find("vipCount/vipIcon").GetComponent<UISprite>();
            #endregion

            #region tips
            UILabel nextTips = objTranform.Find("nextTips").GetComponent<UILabel>();
            #endregion

            // vipCount is the number of VIP bonus entries passed to SetDailyCount. It stays 0 when
            // the entry has no vipShow effect or the VIP level is not active.
            int vipCount = 0;
            int vipEffect = info.cfg.vipShow;

            vipInfoObj.SetActive(vipEffect != 0);
            if (vipEffect != 0)
            {
                Database.Cfgvip_card_effect vipCardEffect = Singleton<WelfareManager>.Instance.GetVipCardEffect(vipEffect);
                int curVipLevel = Singleton<WelfareManager>.Instance.GetVipLevelByEffectId(vipEffect);
                int times = 0;
                bool activityValid = Singleton<WelfareManager>.Instance.CheckVipOpen(curVipLevel, out times);

                vipIcon.spriteName = Singleton<WelfareManager>.Instance.GetVipIconName(curVipLevel);
                vipCount = activityValid ? vipCardEffect.Param1 : 0;
                int mapId = Singleton<DailyManager>.Instance.GetMapIdByType((Daily.DailyType)info.cfg.id);
                int mapEnterCount = Singleton<DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.EnterCopyMap_Vip, mapId);
                // Shows the VIP entries left over the card's total. Example: Param1 of 3, an
                // active card and 1 VIP entry used give 2/3.
                vipLabel.text = (vipCount - mapEnterCount) + "/" + vipCardEffect.Param1;
            }

            // Hidden by default. SetDailyCount shows it only when the entry has a map config and a
            // nonzero cfg.num.
            timesObj.SetActive(false);

            // flag 1 shows the unlock-level tip and hides the enter button in place of the
            // counters.
            if (info.flag == 1)
            {
                nextTips.gameObject.SetActive(true);
                nextTips.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_assistant_open), info.cfg.level);
                enterBtn.SetActive(false);
            }
            else
            {
                nextTips.gameObject.SetActive(false);
                enterBtn.SetActive(true);
                if (info.cfg.active_num > 0 && info.cfg.id > 0)
                    SetDailyCount(info.cfg.id, timesObj, playCountLabel, buyCountLabel, enterBtn, vipCount);
            }

            #region 活动类型图标
            Transform _transIcon = objTranform.Find("rewardType");
            // Turns on each reward-type icon whose child name matches a rewardtype value. Values
            // with no matching child are skipped.
            for (int k = 0; k < info.cfg.rewardtype.Length; k++)
            {
                Transform objIcon = _transIcon.Find(info.cfg.rewardtype[k].ToString());
                if (objIcon != null)
                {
                    objIcon.gameObject.SetActive(true);
                }
            }
            _transIcon.GetComponent<UIGrid>().Reposition();
            #endregion

            // Selects the first sorted row only when asked to and when no guide is pending, so the
            // guide controls the first selection.
            if (orderCount == 0 && firstClick && Guideid == -1)
                ClickDaily(BGObj);

            // Keyed by config id for GuideDaily. An id that is already present keeps its first
            // stored object.
            if (!BgObjTransDic.ContainsKey(info.cfg.id))
                BgObjTransDic.Add(info.cfg.id, BGObj);

            orderCount++;
        }

        // Rows beyond the current count are hidden rather than destroyed, so they stay ready for
        // reuse.
        for (int i = openDailiyList.Count; i < parent.transform.childCount; i++)
        {
            objTranform = parent.transform.Find(i.ToString());
            if (objTranform != null)
                objTranform.gameObject.SetActive(false);
        }
        parent.GetComponent<UIGrid>().Reposition();
    }

    public void SetGuideDaily(int id)
    {
        Guideid = id;
    }

    /// <summary>
    /// Fills a row's play and buy counters. It greys out and disables the button when no entry is
    /// possible.
    /// </summary>
    private void SetDailyCount(int nType, GameObject timesObj,UILabel playCountLabel ,UILabel buyCountLabel, GameObject btn, int vipCount = 0)
    {
        Daily.DailyType type = (Daily.DailyType)nType;

        Database.CfgDailyInterface cfg = Database.CfgDailyInterface.Get(nType);

        int enterCount = Singleton<DailyManager>.Instance.GetMapEnterCountByType(type);
        int mapId = Singleton<DailyManager>.Instance.GetMapIdByType(type);
        int vipAddCount = Singleton<DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.EnterCopyMap_Vip, mapId);
        int countBuyTimes = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(mapId, 106);

        Database.Cfgmapsetting mapConfig = Database.Cfgmapsetting.Get(mapId);

        if (mapConfig != null && cfg != null
            && cfg.num != 0)
        {
            timesObj.SetActive(true);
            // daily数据
            int canEnterCount = cfg.num + countBuyTimes + vipCount - enterCount - vipAddCount;
            canEnterCount = canEnterCount <= 0 ? 0 : canEnterCount;
            playCountLabel.text = canEnterCount + "/" + (cfg.num + countBuyTimes + vipCount);

            int countLeftBuyTimes = mapConfig.buytime - countBuyTimes;
            buyCountLabel.text = countLeftBuyTimes <= 0 ? "0" : "" + countLeftBuyTimes;

            // Entry stays possible while entries or purchases remain, or while the map's
            // daily_entercount is 0 or 9999.
            bool canEnter = canEnterCount > 0 || countLeftBuyTimes > 0 || mapConfig.daily_entercount == 0 || mapConfig.daily_entercount == 9999;
            btn.GetComponent<UISprite>().color = canEnter ? Color.white : Color.grey;
            // Disabling the BoxCollider blocks clicks, in addition to the grey tint.
            btn.GetComponent<BoxCollider>().enabled = canEnter;
        }
    }

    /// <summary>
    /// Runs the same count check as SetDailyCount but leaves out VIP entries, then ANDs the result
    /// with DailyManager.CheckValid. A missing map or interface config, or a num of 0, makes the
    /// result false.
    /// </summary>
    bool CheckIsValid(Database.Cfgdailyinterface_index cfg)
    {
        bool validFlag = false;

        Daily.DailyType type = (Daily.DailyType)cfg.id;
        Database.CfgDailyInterface cfg1 = Database.CfgDailyInterface.Get(cfg.id);

        int enterCount = Singleton<DailyManager>.Instance.GetMapEnterCountByType(type);
        int mapId = Singleton<DailyManager>.Instance.GetMapIdByType(type);
        int countBuyTimes = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(mapId, 106);

        Database.Cfgmapsetting mapConfig = Database.Cfgmapsetting.Get(mapId);
        if (mapConfig != null && cfg1 != null
            && cfg1.num != 0)
        {
            int canEnterCount = cfg1.num + countBuyTimes - enterCount;
            int countLeftBuyTimes = mapConfig.buytime - countBuyTimes;
            validFlag = canEnterCount > 0 || countLeftBuyTimes > 0 || mapConfig.daily_entercount == 0 || mapConfig.daily_entercount == 9999;
        }

        validFlag &= Singleton<DailyManager>.Instance.CheckValid(type);

        return validFlag;
    }

    /// <summary>
    /// 获取下一个会开启的日常
    /// </summary>
    private void CheckNextOpenDaily(out Database.Cfgdailyinterface_index nextOpenDaily)
    {
        // Picks the DailyList entry with the lowest level above the player's level. Ties keep the
        // earliest entry in list order, and the result is null when every entry is unlocked.
        nextOpenDaily = null;

        Database.Cfgdailyinterface_index configIndex = null;
        int currentLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        for(int i=0;i<Database.Cfgdailyinterface_index.DailyList.Count;i++)
        {
            configIndex = Database.Cfgdailyinterface_index.DailyList[i];
            if (configIndex.level <= currentLevel)
                continue;
            if(nextOpenDaily == null)
                nextOpenDaily = configIndex;
            else if(configIndex.level < nextOpenDaily.level)
                nextOpenDaily = configIndex;
        }
    }
	#endregion

	#region daily click
	/// <summary>
    /// 点击大背景
    /// </summary>
    private void ClickDaily(GameObject obj)
    {
        // Clears the previous row's marker. If that row has no select child, the method returns
        // without selecting the new row.
        if (currentClickDaily != null )
        {
            if (currentClickDaily.transform.parent.Find("select") == null)
                return;

            currentClickDaily.transform.parent.Find("select").gameObject.SetActive(false);
        }

        currentClickDaily = obj;
        obj.transform.parent.Find("select").gameObject.SetActive(true);
        
        Database.Cfgdailyinterface_index cfg = UICustomDataHolder.Get(obj).data as Database.Cfgdailyinterface_index;
        if (cfg == null)
            return;

        // For id 30, describe_all gets the current layer and the next unlock text. Example: mapid
        // first values 10, 20, 30 at level 25 match index 1 when scanning from the end, giving
        // layer 2 and next "30" plus the level text. Level 35 gives layer 3 with the max-layer
        // text, and below 10 the defaults of 1 and "1" stay.
        if(cfg.id == 30)
        {
            int currentLayer = 1;
            string nextLayer = "1";
            int playerLevel = PelnoTra.LPersistentData.localPlayer.GetProp_Level();
            Database.CfgDailyInterface exp = Database.CfgDailyInterface.Get(cfg.id);
            int[][] mapids = exp == null ? new int[0][] : exp.mapid;
            for (int i = mapids.Length - 1; i >= 0; i--)
            {
                if (playerLevel >= mapids[i][0])
                {
                    currentLayer = i + 1;
                    if (i + 1 < mapids.Length)
                    {
                        nextLayer = mapids[i + 1][0].ToString() + Locale.TextManager.GetText_S(Locale.TextDef.level);
                        break;
                    }
                    nextLayer = Locale.TextManager.GetText_S(Locale.TextDef.copyexp_maxlayer);
                    break;
                }
            }
            desc.text = string.Format(cfg.describe_all, currentLayer, nextLayer);
        }
        else
        {
            desc.text = cfg.describe_all;
        }
        #region 奖励显示
        {
            Transform awardObj = null;
            Database.Cfgitem itemCfg = null;
            // Slots are named by their main_output index. An item id with no config leaves its
            // slot unchanged.
            for (int i = 0; i < cfg.main_output.Length; i++ )
            {
                itemCfg = Database.Cfgitem.Get(cfg.main_output[i]);
                if (itemCfg != null)
                {
                    awardObj = awardGrid.transform.Find(i.ToString());
                    if (awardObj == null)
                    {
                        awardObj = NGUITools.AddChild(awardGrid.gameObject, awardTmp).transform;
                        awardObj.name = i.ToString();
                    }
                    awardObj.gameObject.SetActive(true);

                    UISprite icon = awardObj.Find("icon").GetComponent<UISprite>();
                    UIResourPath.SetAllIcon(ResourceType.Item,icon,itemCfg.iconPath.ToString());
                    UIResourPath.SetQualityBgGrid(awardObj.Find("iconBg").GetComponent<UISprite>(),itemCfg.quality);
                    Goods.ItemInfo goodsInfo = new Goods.ItemInfo();
                    goodsInfo.m_id = (uint)itemCfg.id;
                    UICustomDataHolder.Get(icon.gameObject).data = goodsInfo;
                    UIEventListener.Get(icon.gameObject).onClick = ClickItem;
                }
            }

            // Hides slots past this entry's output count. It expects every child below childCount
            // to be named by its index.
            for (int i = cfg.main_output.Length; i < awardGrid.transform.childCount; i++)
                awardGrid.transform.Find(i.ToString()).gameObject.SetActive(false);

            awardGrid.Reposition();
        }
        #endregion

        #region VIP设置
        {
            int vipEffect = cfg.vipShow;
            vipButton.SetActive(vipEffect !=0);
            if (vipEffect != 0)
            {
                Database.Cfgvip_card_effect vipCardEffect = Singleton<WelfareManager>.Instance.GetVipCardEffect(vipEffect);
                int curVipLevel = Singleton<WelfareManager>.Instance.GetVipLevelByEffectId(vipEffect);
                int times = 0;
                // hasCurVip is also read by OnClick_GetVip to choose between the owned message and
                // opening the VIP card panel.
                hasCurVip = Singleton<WelfareManager>.Instance.CheckVipOpen(curVipLevel, out times);

                vipBtnSprite.spriteName = Singleton<WelfareManager>.Instance.GetVipIconName(curVipLevel);
                vipBtnSprite.color = hasCurVip ? Color.white : Color.gray;
                vipButton.GetComponent<UISprite>().spriteName = hasCurVip ? "Base_Btn_0_3" : "Base_Btn_0_1";
                vipBtnLabel.text = hasCurVip ? Locale.TextManager.GetText_S(Locale.TextDef.fashion_activate) : Locale.TextManager.GetText_S(Locale.TextDef.vip_go_to_activate);
            }
        }
        #endregion
    }

    /// <summary>
    /// Reads the ItemInfo attached in ClickDaily and opens the item tips anchored on the clicked
    /// icon.
    /// </summary>
    private void ClickItem(GameObject obj)
    {
        Goods.GoodsInfoBase goodsInfo = UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;
        if (goodsInfo != null)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow((int)goodsInfo.m_id, obj, true, null, null, null, true);
        }
    }
	#endregion

	#region action to UI
	/// <summary>
	/// Routes by config id. Some ids open a dedicated panel and several share DailyEnterPanel. Id
	/// 21 first asks the server to pick a camp when SelfDarkNess requires it, and every other id
	/// goes to DailyManager.OnPanelButtonClick. An id with no config returns quietly.
	/// </summary>
	public void ClickBtn(int cfgid)
    {
        Database.Cfgdailyinterface_index cfg = Database.Cfgdailyinterface_index.Get(cfgid);
        if (cfg == null)
            return;
        switch (cfg.id)
        {
            case 1:       //女神守卫
                GuardGoddessPanel.Open();
                break;
            case 2:     //真实罪恶狂热
                DailyEnterPanel.Open(cfg.id);
                break;
            case 4:     //  野外捕猎
                DailyEnterPanel.Open(cfg.id);
                break;
            case 31://多人野外挑战 
                DailyEnterPanel.Open(cfg.id);
                break;
            case 105:   //付费挑战
                DailyEnterPanel.Open(cfg.id);
                break;
            case 13:    // 勇士试练
                BraveTrialsPanel.Open();
                break;
            case 35:    // 现金挑战
                DateUndergroundCity.Open();
                break;
            case 999:   //金币副本
                CopyPanel.Open(0);
                break;
            case 19:    //野外BOSS
                WildBossPanel.Open();
                break;
            case 16:    //竞技场
                ArenaPanel.Open();
                break;
            case 21:    //英雄之战
                // Reads the SelfDarkNess value that OnNetMessage stored from SpecialHandle's
                // reply.
                if (Singleton<DarkLandLogic>.Instance.SelfDarkNess.m_isNeedSelectCamp)
                {
                    U2GS_OpenSelectCamp msg = new U2GS_OpenSelectCamp();
                    Networker.Instance.SendMessage(msg);
                }
                else
                    Singleton<DailyManager>.Instance.OnPanelButtonClick((DailyType)cfg.id);
                break;
            case 30:    //经验之塔
                DailyEnterPanel.Open(cfg.id);
                break;
             case 32:    //个人守矿
                Singleton<DailyManager>.Instance.OnPanelButtonClick((DailyType)cfg.id);
                // Id 32 also closes NewDailyPanel after handing off to DailyManager.
                NewDailyPanel.Close();
                break;                
            default:
                Singleton<DailyManager>.Instance.OnPanelButtonClick((DailyType)cfg.id);
                break;
        }
    }

    /// <summary>
    /// 排序
    /// </summary>
    private int SortDaily(DailyInfo d1,DailyInfo d2)
    {
        // Lower flag comes first, then lower position. List.Sort is not stable, so entries equal
        // on both can land in any order.
        int result = d1.flag.CompareTo(d2.flag);
        if(result == 0)
        {
            result = d1.cfg.position.CompareTo(d2.cfg.position);
        }
        return result;
    }
	#endregion

    /// <summary>
    /// Pairs a config row with its sort flag: 0 for available, 1 for next to unlock and 2 for
    /// rejected by CheckIsValid.
    /// </summary>
    public class DailyInfo
    {
        public Database.Cfgdailyinterface_index cfg;
        public int flag;
    }

    /// <summary>
    /// Cancels the pending guide timeout and disposes the message registration, so neither callback
    /// runs on a destroyed panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        // remove timer
        TimerUtil.RemoveTimeOut(guideTimeriD);

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

	#region vip
	/// <summary>
	/// Set in ClickDaily for the selected entry's VIP effect. It keeps its last value when an entry
	/// has no effect, and the button is hidden in that case.
	/// </summary>
	private bool hasCurVip = false;
	public void OnClick_GetVip(GameObject go)
    {
        if (hasCurVip)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.vip_yet_own), null, null, 0, MsgPriority.Low, true, true);
        }
        else
        {
            Singleton<WelfareManager>.Instance.OpenVipCardPanel();
        }
    }
	#endregion
}
