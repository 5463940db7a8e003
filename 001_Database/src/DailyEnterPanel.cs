/*
 * Shows the entry screen for one daily activity, chosen by a type number passed to Open, and lets
 * the player enter its map, buy extra entries or look for a team. Open stores the type in the
 * static UIType before the scene is found or opened. OnUIResLoaded then caches the widgets, loads
 * the config row for that type into the static ActivityInfo and calls IntiPanel, which adds any
 * VIP bonus count and hands off to UpdatePanel. UpdatePanel switches on UIType to fill either the
 * shared Bottom1 board (description, remaining entries, buy button, rewards, enter or team button)
 * or Bottom2 for type 105. The enter and team handlers close the panel before sending a network
 * message or opening a team panel.
 */
using Common;
using Database;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

public class DailyEnterPanel : MaximizeBasePanel
{
    /// <summary>
    /// Activity type of the panel. Open sets it before the scene is found or opened, so the load
    /// callback and UpdatePanel read the requested type. Because it is static, it keeps the last
    /// requested type across instances.
    /// </summary>
    public static int UIType;
    /// <summary>
    /// Config row for UIType, loaded by GetActivityInfo. It is left unchanged when the lookup
    /// returns null, so the row of an earlier activity can remain.
    /// </summary>
    public static Database.Cfgdailyinterface_index ActivityInfo;
    /// <summary>
    /// Map id of the selected material copy. EnterMarterailCopy and SelectCopy set it and
    /// btnFindTeamHandler reads it; 0 means no selection.
    /// </summary>
    public static int CurSelectMaterailCopyId = 0;
    private UILabel pageName;            //标题
    private UITexture BG;                //主界面背景
    private Transform Bottom1;           //公用底板1
    private Transform Bottom2;           //公用底板2
    private Transform MaterailCopy;      //材料副本

    /// <summary>
    /// Holds the prefab's original description text, captured by GetStringFormat before anything is
    /// written, and later used as a format whose {0} receives the description.
    /// </summary>
    private string des_format;           //描述格式
    private string count_format;		 //次数格式
    private string buycount_format;      //购买次数格式
    /// <summary>
    /// Extra entries from an active VIP card effect, added to both the remaining and the total
    /// count in SetCount. It starts at 0 and is set only in IntiPanel when ActivityInfo.vipShow is
    /// nonzero.
    /// </summary>
    int m_vipCount;                      //vip获得的额外进入次数
    /// <summary>
    /// Shows the panel for the given activity type and returns it. For type 4 it instead returns
    /// null after a prompt when the server flag is false; every other value passes straight
    /// through. An existing scene is reactivated rather than opened again. UIType is assigned
    /// before either path so that the load callback reads the new type.
    /// </summary>
    public static DailyEnterPanel Open(int type)
    {
        switch (type)
        {
            case 4:
                // Type 4 is gated by a boolean server setting; when it is false only the prompt
                // appears and no panel opens.
                if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673622u))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(Locale.TextDef.personality_noPicFunc), null, null, 0, MsgPriority.Low, true, true);
                    return null;
                }
                break;
            case 30:
            case 31:
            case 105:
                break;
        }
        DailyEnterPanel scene = UIManager.Instance.FindUISceneByType<DailyEnterPanel>(true);
        UIType = type;
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<DailyEnterPanel>("UI/Panel/DailyEnterPanel/DailyEnterPanel", true, true);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }
        return scene;
    }
    /// <summary>
    /// Runs after the prefab loads. GetActivityInfo must come before IntiPanel, because
    /// SetPageName, SetBG and UpdatePanel all read ActivityInfo.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        pageName = rootTransform.FindChild("PublicUI/TopLeft/PageName").GetComponent<UILabel>();
        Transform BGtran = rootTransform.FindChild("PanelOffset/BG");
        BG = BGtran.GetComponent<UITexture>();
        Bottom1 = rootTransform.FindChild("PanelOffset/Bottom1");
        Bottom2 = rootTransform.FindChild("PanelOffset/Bottom2");
        MaterailCopy = rootTransform.FindChild("PanelOffset/MaterialCopy");
        GetActivityInfo(UIType);
        IntiPanel();
    }
    //打开界面初始化界面信息
    private void IntiPanel()
    {
        SetPageName();
        SetBG();
        // A nonzero vipShow names a VIP card effect. Its Param1 counts as extra entries only when
        // CheckVipOpen reports that the effect's VIP level is open; otherwise the count is set to
        // 0.
        int vipCard = ActivityInfo.vipShow;
        if (vipCard != 0)
        {
            Database.Cfgvip_card_effect vipCardEffect = Singleton<Welfare.WelfareManager>.Instance.GetVipCardEffect(vipCard);
            int level = Singleton<Welfare.WelfareManager>.Instance.GetVipLevelByEffectId(vipCard);
            int length;
            bool vipOpen = Singleton<Welfare.WelfareManager>.Instance.CheckVipOpen(level, out length);
            m_vipCount = vipOpen ? vipCardEffect.Param1 : 0;
        }

        UpdatePanel();
    }
    //刷新面板公共部分
    private void UpdatePanel()
    {
        // Each case turns on its own board, and any other UIType leaves the boards as they are.
        // GetStringFormat runs before any label is written, so the templates come from the prefab
        // text and not from earlier output.
        switch (UIType)
        {
            case 4:
                {
                    Bottom1.gameObject.SetActive(true);
                    GetStringFormat();
                    Bottom1.FindChild("Des/Label").GetComponent<UILabel>().text = string.Format(des_format, ActivityInfo.describe_all);
                    Bottom1.FindChild("Single").gameObject.SetActive(true);
                    //添加进入副本回调
                    UIEventListener.Get(Bottom1.FindChild("Single").gameObject).parameter = 520;
                    // btnEnterHandler reads the listener's parameter as the id of the map to
                    // enter, so the parameter set just above must be the target map.
                    UIEventListener.Get(Bottom1.FindChild("Single").gameObject).onClick = btnEnterHandler;
                    SetCount();
                    SetAward();
                    break;
                }
            case 30:
                {
                    Bottom1.gameObject.SetActive(true);
                    GetStringFormat();
                    // These defaults apply when the player's level is below every threshold in the
                    // config: map number 1 and the unlock text "1".
                    int mapID = 1;  //活动地图ID
                    string str = "1"; //下一个地图开启等级
                    int curLevel = PelnoTra.LPersistentData.localPlayer.GetProp_Level();
                    Database.CfgDailyInterface cfg = Database.CfgDailyInterface.Get(ActivityInfo.id);
                    // Each row of cfg.mapid starts with a minimum level. A missing config gives an
                    // empty array, and the defaults are kept.
                    int[][] expmaps = cfg == null ? new int[0][] : cfg.mapid;
                    for (int i = expmaps.Length - 1; i >= 0; i--)
                    {
                        // Scanning backward, the first row the player qualifies for sets the map
                        // number to i + 1, and the next row's level becomes the unlock text. For
                        // levels {30, 50, 70} at player level 55, i = 1 matches, so mapID is 2 and
                        // str is "70" plus the level suffix. At level 75 the last row matches and
                        // str becomes the max-layer text.
                        if (curLevel >= expmaps[i][0]) //找到当前等级对应的地图ID
                        {
                            mapID = i + 1;
                            if (i + 1 < expmaps.Length)
                            {
                                str = expmaps[i + 1][0].ToString() + TextManager.GetText_S(Locale.TextDef.level);
                            }
                            else
                            {
                                str = TextManager.GetText_S(Locale.TextDef.copyexp_maxlayer);
                            }
                            break;
                        }
                    }
                    // describe_all is itself a format: {0} takes the map number and {1} the unlock
                    // text, and the result then fills des_format.
                    string desc = string.Format(ActivityInfo.describe_all, mapID, str);

                    Bottom1.FindChild("Des/Label").GetComponent<UILabel>().text = string.Format(des_format, desc);
                    Bottom1.FindChild("Single").gameObject.SetActive(true);
                    //添加进入副本回调
                    UIEventListener.Get(Bottom1.FindChild("Single").gameObject).parameter = Singleton<Daily.DailyManager>.Instance.GetMapIdByType(Daily.DailyType.CopyExperience);
                    UIEventListener.Get(Bottom1.FindChild("Single").gameObject).onClick = btnEnterHandler;
                    SetCount();
                    SetAward();
                    break;
                }
            case 31://材料副本另需
                {
                    Bottom1.gameObject.SetActive(true);
                    MaterailCopy.gameObject.SetActive(true);
                    GetStringFormat();
                    SetCount();
                    // Selects the first material copy, map 528, as if it had been clicked, so the
                    // description, rewards and team button are filled on open.
                    EnterMarterailCopy(528);  //模拟点击 选择第一个地图
                    break;
                }
            case 105://不停刷怪副本
                {
                    // Type 105 uses Bottom2 only and calls neither GetStringFormat nor SetCount.
                    Bottom2.gameObject.SetActive(true);
                    NeverStop();
                    break;
                }

        }
    }
    
    //设置标题
    private void SetPageName()
    {
        pageName.text = ActivityInfo.name;
    }
    //设置标题 特殊需要
    private void SetPageName(string namestring)
    {
        pageName.text = namestring;
    }
    //设置背景图
    private void SetBG()
    {
        string[] str = ActivityInfo.activity_background;
        // A single "0" entry means no background. Otherwise only the first path is loaded.
        if (str.Length == 1 && str[0] == "0")
        {
            return;
        }
        _LoadTexture(BG, str[0]);
    }
    /// <summary>
    /// Buy-cost tiers for the current map. Each key is the purchase number at which a tier starts,
    /// and each value is {currency use type, amount}. InitBuyCopyEnterTimesData fills it and
    /// GetBuyTimesCostByTimes reads it.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int[]> curMapBuyTimesCostMap = new System.Collections.Generic.Dictionary<int, int[]>();

    //计算进入次数
    public void SetCount()
    {
        // ActivityInfo.id serves both as the DailyType and as the CfgDailyInterface key. The map
        // id, and with it the entry counters and buy count, are resolved from that type.
        Daily.DailyType dailyToType = (Daily.DailyType)ActivityInfo.id;
        Database.CfgDailyInterface actCfg = Database.CfgDailyInterface.Get(ActivityInfo.id);
        int dailyEnterCount = Singleton<Daily.DailyManager>.Instance.GetMapEnterCountByType(dailyToType);
        int mapId = Singleton<Daily.DailyManager>.Instance.GetMapIdByType(dailyToType);
        int vipCopyEnterCount = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.EnterCopyMap_Vip, mapId);
        int buyenterTimesCount = Singleton<Daily.DailyManager>.Instance.GetBuyMapEnterTimesCount(mapId, 106);
        Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(mapId);
        //计算剩余的可进入数；
        int enterCount = actCfg.num + buyenterTimesCount + m_vipCount - dailyEnterCount - vipCopyEnterCount;
        // Remaining equals base num plus bought plus VIP entries, minus normal and VIP-counted
        // entries; the total is the same sum without the subtractions. For example, num 2, bought
        // 1, VIP 1, one entry and no VIP entries shows "3/4".
        Bottom1.FindChild("Count").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}/{1}", enterCount, actCfg.num + buyenterTimesCount + m_vipCount);
        // The buy row appears only when the map allows purchases and the activity has a nonzero
        // base count; otherwise BuyCount and AddBtn keep their prefab state.
        if (map != null && map.buytime != 0 && ActivityInfo != null && actCfg.num != 0)
        {
            Bottom1.FindChild("Count").FindChild("BuyCount").gameObject.SetActive(true);
            int buyTimesCount = map.buytime - buyenterTimesCount;
            Bottom1.FindChild("Count").FindChild("BuyCount").GetComponent<UILabel>().text = buyTimesCount.ToString();
            // Once every purchase is used, the add button is greyed and its collider disabled so
            // it can no longer be clicked.
            bool isEnabled = buyTimesCount > 0;
            Transform addBuyTimesBtn = Bottom1.FindChild("Count").FindChild("AddBtn");
            // The cost table is rebuilt on each refresh, so OnClickAdd prices the next purchase
            // from this map's buycost.
            InitBuyCopyEnterTimesData(map);
            addBuyTimesBtn.gameObject.SetActive(true);
            UIEventListener.Get(addBuyTimesBtn.gameObject).onClick = OnClickAdd;
            addBuyTimesBtn.GetComponent<UISprite>().color = isEnabled ? Color.white : Color.grey;
            addBuyTimesBtn.GetComponent<BoxCollider>().enabled = isEnabled;
        }
        
    }

    //计算奖励
    private void SetAward()
    {
        // Clears the reward grid. Unity defers Destroy to the end of the frame, so childCount
        // stays the same during the loop and every old child is removed.
        for (int i = 0; i < Bottom1.FindChild("Award/Grid").childCount; i++)
        {
            Destroy(Bottom1.FindChild("Award/Grid").GetChild(i).gameObject);
        }

        Daily.DailyType dailyToType = (Daily.DailyType)ActivityInfo.id;
        Database.Cfgmapsetting MAP = Database.Cfgmapsetting.Get(Singleton<Daily.DailyManager>.Instance.GetMapIdByType(dailyToType));
        int count = 0;
        // drop_show is a jagged array. Every item across all rows goes into one line, and count
        // gives each item its slot.
        for (int i = 0; i < MAP.drop_show.Length; i++)
        {
            for (int j = 0; j < MAP.drop_show[i].Length; j++)
            {
                int itemId = MAP.drop_show[i][j];
                showRewardItemList(Bottom1.FindChild("Award/Grid"), itemId, count, 1, true);                
                count++;
            }
        }
    }

    /// <summary>
    /// Works like the parameterless overload, but for a given map. The material copy screens use it
    /// to show the selected copy's drops rather than the activity map's.
    /// </summary>
    private void SetAward(Database.Cfgmapsetting mp)
    {
        for (int i = 0; i < Bottom1.FindChild("Award/Grid").childCount; i++)
        {
            Destroy(Bottom1.FindChild("Award/Grid").GetChild(i).gameObject);
        }
        int count = 0;
        for (int i = 0; i < mp.drop_show.Length; i++)
        {
            for (int j = 0; j < mp.drop_show[i].Length; j++)
            {
                int itemId = mp.drop_show[i][j];
                showRewardItemList(Bottom1.FindChild("Award/Grid"), itemId, count, 1, true);                
                count++;
            }
        }
    }


    /// <summary>
    /// Adds one reward icon under parent at x = index × 90. Only ids below 30000 are looked up in
    /// Cfgitem, so any other id, or one missing from the table, adds nothing. The icon gets depth
    /// 22 so it draws above the background layers at 21, and the Bind marker is always shown.
    /// </summary>
    private void showRewardItemList(Transform parent, int itemID, int index, int num = 1, bool isband = true)
    {
        Database.Cfgitem item = null;
        GoodGrid goodGrid = null;
        bool IsEquip = itemID < 30000;
        if (IsEquip)
        {
            item = Cfgitem.GetFromDict(itemID);
        }


        if (IsEquip && item != null)
        {
            goodGrid = GoodGrid.Create(item, num);
        }
        if (item == null)
        {
            return;
        }
        goodGrid.transform.parent = parent;
        goodGrid.transform.localPosition = new Vector3(index * 90, 0f, 0f);
        goodGrid.name = itemID.ToString();
        goodGrid.transform.localScale = Vector3.one;
        goodGrid.transform.Find("Icon").GetComponent<UISprite>().depth = 22;
        goodGrid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
        goodGrid.transform.Find("Bind").gameObject.SetActive(true);
        goodGrid.transform.Find("Num").GetComponent<UILabel>().depth = 21;
        goodGrid.transform.Find("BG").GetComponent<UISprite>().depth = 21;
    }

    //点击增加购买次数
    private void OnClickAdd(GameObject go)
    {
        // Handles the add-entries button. It checks the purchase limit, prices the next purchase
        // from curMapBuyTimesCostMap, and shows either a confirm dialog or, when the player holds
        // too little of that currency, a top-up dialog.
        Daily.DailyType dailyToType = (Daily.DailyType)ActivityInfo.id;
        int mapID = Singleton<Daily.DailyManager>.Instance.GetMapIdByType(dailyToType);
        Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(mapID);
        if (map == null)
        {
            return;
        }
        int buyTimesMax = map.buytime;
        int boughtTimes = Singleton<Daily.DailyManager>.Instance.GetBuyMapEnterTimesCount(mapID, 106);
        if (boughtTimes >= buyTimesMax)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        WorldState.activeScene.GetLocalPlayer();
        // Prices purchase number boughtTimes + 1. A null result, or one without exactly two
        // values, shows no dialog at all.
        int[] costInfo = GetBuyTimesCostByTimes(boughtTimes + 1);
        if (costInfo != null && costInfo.Length == 2)
        {
            int holdMoney = RoleDefine.GetCoinNumByWealthyUseType(costInfo[0]);
            string moneyName = RoleDefine.GetNameOfWealthyUseType(costInfo[0]);
            WealthType moneyType = RoleDefine.GetWealthTypeOfUseType(costInfo[0]);
            ButtonInformation opBtn = new ButtonInformation();
            ButtonInformation cancelBtn = new ButtonInformation();
            cancelBtn.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            string ctnt = "";
            if (costInfo[1] <= holdMoney)
            {
                // The message states how many purchases remain; a limit of 5 with 2 bought shows
                // 3.
                int buyCount = buyTimesMax - boughtTimes;
                opBtn.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                opBtn.buttonFunc = () =>
                {
                    Network.Messages.U2GS_buy_action_count pak = new Network.Messages.U2GS_buy_action_count();
                    // The map id is narrowed to ushort for the buy request.
                    pak.m_copyMapID = (ushort)mapID;
                    Network.Networker.Instance.SendMessage(pak);
                };
                ctnt = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.daily_timesbuy), costInfo[1], moneyName, buyCount);
            }
            else
            {
                if (moneyType == WealthType.Gold)
                {
                    opBtn.buttonName = Locale.TextManager.GetText_S(TextDef.role_gold);
                    opBtn.buttonFunc = () =>
                    {
                        //打开现金理财
                        Welfare.WelfarePanel.Open(Welfare.WelfareType.MoneyTree);
                    };
                }
                else if (moneyType == WealthType.BindDiamond)
                {
                    opBtn.buttonName = Locale.TextManager.GetText_S(TextDef.consumetype_103);
                    opBtn.buttonFunc = () =>
                    {
                    };
                }
                else if (moneyType == WealthType.Diamond)
                {
                    opBtn.buttonName = Locale.TextManager.GetText_S(TextDef.recharge);
                    opBtn.buttonFunc = () =>
                    {
                        NewDailyPanel.Open(0,0);
                    };
                }

                opBtn.buttonName = Locale.TextManager.GetText_S(TextDef.recharge);
                opBtn.buttonFunc = () =>
                    {
                        //打开首充界面
                        RechargeData.RequstBuy("", TRechargeType.cash, true);
                    };
                // The shortfall text is formatted with the cost amount and the currency name.
                ctnt = Locale.TextManager.GetText_S(Locale.TextDef.recharge_monthcard_buy_diamond_not_enought);
                ctnt = string.Format(ctnt, costInfo[1], moneyName);


            }
            // Both branches share this one dialog call with the chosen text and confirm button;
            // the cancel button has only a label.
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, ctnt, opBtn, cancelBtn, 40, MsgPriority.Low, true, true);

        }

    }
    /// <summary>
    /// Returns the cost tier for a purchase number: the last key not above times, in enumeration
    /// order, which is the largest one when keys were added in ascending order. With keys 1 and 3,
    /// times 2 gives tier 1 and times 4 gives tier 3. If no key qualifies, mapKey stays 0 and a
    /// cost comes back only if a key 0 exists; otherwise the result is null.
    /// </summary>
    public int[] GetBuyTimesCostByTimes(int times)
    {
        int mapKey = 0;
        foreach (var item in curMapBuyTimesCostMap)
        {
            if (item.Key <= times)
            {
                mapKey = item.Key;
            }
        }
        if (curMapBuyTimesCostMap.ContainsKey(mapKey))
        {
            return curMapBuyTimesCostMap[mapKey];
        }
        return null;
    }

    /// <summary>
    /// Fills curMapBuyTimesCostMap from buycost rows of {start purchase, use type, amount}. A
    /// single row whose first value is 0 leaves the table empty. A repeated start value makes
    /// Dictionary.Add throw.
    /// </summary>
    private void InitBuyCopyEnterTimesData(Database.Cfgmapsetting map)
    {
        if (map == null)
        {
            return;
        }
        curMapBuyTimesCostMap.Clear();
        int[][] costByTimesGroup = map.buycost;
        if (costByTimesGroup.Length == 1 && costByTimesGroup[0][0] == 0)
        {
            return;
        }
        for (int i = 0; i < costByTimesGroup.Length; i++)
        {
            curMapBuyTimesCostMap.Add(costByTimesGroup[i][0], new int[] { costByTimesGroup[i][1], costByTimesGroup[i][2] });
        }
    }

    //材料副本界面
    private void EnterMarterailCopy(int mapid)
    {
        // Runs once from UpdatePanel for type 31. SelectCopy repeats only the description and
        // reward steps on later clicks, so the button list and team button are set up here.
        CurSelectMaterailCopyId = mapid;
        SetBtnsName();
        Database.Cfgmapsetting MAP = Database.Cfgmapsetting.Get(mapid);
        Bottom1.FindChild("Des/Label").GetComponent<UILabel>().text = string.Format(des_format, MAP.desc);
        SetAward(MAP);
        Bottom1.FindChild("Team").gameObject.SetActive(true);
        UIEventListener.Get(Bottom1.FindChild("Team").gameObject).onClick = btnFindTeamHandler;
    }
    //按照配置中的id去设置名字和解锁状态
    private void SetBtnsName()
    {
        // Sets up nine copy buttons for maps 528 to 536. Each label is the formatted minimum level
        // plus show_name, and the click parameter is the map id that SelectCopy reads. A copy
        // whose minimum level is above the player's hides its button and shows the matching cloud
        // cover instead.
        Transform CopyList = MaterailCopy.FindChild("CopyList");
        CopyList.gameObject.SetActive(true);
        for (int i = 0; i < 9; i++)
        {
            Transform item = CopyList.FindChild("Item_" + i.ToString());
            Database.Cfgmapsetting MAP = Database.Cfgmapsetting.Get(528 + i);
            item.FindChild("Background/Name").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.element_protect_level), MAP.playerEnter_MinLevel) + MAP.show_name;
            UIEventListener.Get(item.gameObject).parameter = 528 + i;
            UIEventListener.Get(item.gameObject).onClick = SelectCopy;
            CopyList.FindChild("cloud_" + i.ToString()).gameObject.SetActive(false);
            int curLevel = WorldState.activeScene.GetLocalPlayer().GetProp_Level();
            if (MAP.playerEnter_MinLevel > curLevel)
            {
                item.gameObject.SetActive(false);
                CopyList.FindChild("cloud_" + i.ToString()).gameObject.SetActive(true);
            }
        }

        // Cloud textures are loaded through fixed child paths, which must match the prefab
        // hierarchy; if one does not, FindChild returns null.
        _LoadTexture(CopyList.FindChild("cloud_0/temp (3)").GetComponent<UITexture>(), "Textures/UI/Base_Bg_32");
        _LoadTexture(CopyList.FindChild("cloud_1/0").GetComponent<UITexture>(), "Textures/UI/Base_Bg_32");
        _LoadTexture(CopyList.FindChild("cloud_2/temp (3)").GetComponent<UITexture>(), "Textures/UI/Base_Bg_32");
        _LoadTexture(CopyList.FindChild("cloud_3/temp (3)").GetComponent<UITexture>(), "Textures/UI/Base_Bg_34");
        _LoadTexture(CopyList.FindChild("cloud_4/temp (3)").GetComponent<UITexture>(), "Textures/UI/Base_Bg_33");
        _LoadTexture(CopyList.FindChild("cloud_5/temp (3)").GetComponent<UITexture>(), "Textures/UI/Base_Bg_32");
        _LoadTexture(CopyList.FindChild("cloud_6/temp (3)").GetComponent<UITexture>(), "Textures/UI/Base_Bg_32");
        _LoadTexture(CopyList.FindChild("cloud_7/temp (3)").GetComponent<UITexture>(), "Textures/UI/Base_Bg_34");
        _LoadTexture(CopyList.FindChild("cloud_8/0").GetComponent<UITexture>(), "Textures/UI/Base_Bg_33");
        _LoadTexture(CopyList.FindChild("cloud_8/1").GetComponent<UITexture>(), "Textures/UI/Base_Bg_32");
    }



    //点击选中某一个材料副本
    private void SelectCopy(GameObject go)
    {
        // Reads the map id that SetBtnsName stored, then refreshes only the description and
        // rewards; the entry count is not recomputed.
        CurSelectMaterailCopyId = (int)UIEventListener.Get(go).parameter;
        Database.Cfgmapsetting MAP = Database.Cfgmapsetting.Get(CurSelectMaterailCopyId);
        Bottom1.FindChild("Des/Label").GetComponent<UILabel>().text = string.Format(des_format, MAP.desc);
        SetAward(MAP);
    }

    /// <summary>
    /// Closes the panel first, whatever follows. For a selected copy that the player's level
    /// allows, it opens the team hall for the map when the player has no team, the team panel with
    /// the map when the player leads the team, and the team panel with 0 otherwise. If the level is
    /// too low, only a prompt is shown.
    /// </summary>
    private void btnFindTeamHandler(GameObject go)
    {
        Close();
        if (CurSelectMaterailCopyId != 0)
        {
            Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(CurSelectMaterailCopyId);
            if (map != null)
            {
                if (WorldState.activeScene.GetLocalPlayer().GetProp_Level() >= map.playerEnter_MinLevel)
                {
                    var t = Singleton<NewTeamManager>.Instance;
                    if (t.myTeamInfo == null)
                    {

                        NewTeamHallPanel.Open(map.id);
                    }
                    else
                    {
                        if (t.myTeamInfo.m_base.m_leaderID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                        {
                            NewTeamPanel.Open(true, map.id);
                        }
                        else
                        {
                            NewTeamPanel.Open(true, 0);
                        }
                    }
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.UI_into_copy_level), map.playerEnter_MinLevel), null, null, 0, MsgPriority.Low, true, true);
                }
            }
        }
    }
    /// <summary>
    /// Enters the map whose id is the button's listener parameter. Team maps (teamtype &gt; 0) go
    /// through the team manager. A player already in a team is asked to leave before entering.
    /// Otherwise an enter request is sent directly. The panel closes first in every case, even when
    /// the map is missing or the level is too low.
    /// </summary>
    private void btnEnterHandler(GameObject go)
    {
        Close();
        int maxId = (int)go.GetComponent<UIEventListener>().parameter;
        Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(maxId);
        if (map != null)
        {
            if (WorldState.activeScene.GetLocalPlayer().GetProp_Level() >= map.playerEnter_MinLevel)
            {
                var t = Singleton<NewTeamManager>.Instance;

                if (map.teamtype > 0)
                {
                    t.ToTeam(map.id);
                    return;
                }
                else if (t.myTeamInfo != null)
                {
                    t.AskLeaveTeamToCopy((ulong)map.id);
                    return;
                }
                else
                {
                    Network.Messages.U2GS_EnterCopyMap pak = new Network.Messages.U2GS_EnterCopyMap();
                    pak.m_copyMapID = (ushort)map.id;
                    Network.Networker.Instance.SendMessage(pak);
                }
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.UI_into_copy_level), map.playerEnter_MinLevel), null, null, 0, MsgPriority.Low, true, true);
            }
        }
    }

    private void NeverStop()
    {
        // The CfgindexFunction row is keyed by the player's level and supplies both the map name
        // shown here and the monster list used on click.
        Database.CfgindexFunction indexFunctionCfg = Database.CfgindexFunction.Get(GameUtil.GetLocalPlayer().GetProp_Level());
        // Experience progress is the collected value divided by the upper limit, computed in
        // floats.
        Bottom2.FindChild("Exp/Slider").GetComponent<UISlider>().value = (float)Singleton<Daily.DailyManager>.Instance.GotExpValue / (float)Singleton<Daily.DailyManager>.Instance.GotExpUpperLimit;
        Bottom2.FindChild("Exp/Slider/value").GetComponent<UILabel>().text = string.Format("{0}/{1}", Singleton<Daily.DailyManager>.Instance.GotExpValue, Singleton<Daily.DailyManager>.Instance.GotExpUpperLimit);
        Bottom2.FindChild("Map/Mapname").GetComponent<UILabel>().text = indexFunctionCfg.map_name;
        Bottom2.FindChild("Hint").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.field_reminder);
        Bottom2.FindChild("Hint1").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.field_reminder_monster);

        UIEventListener.Get(Bottom2.FindChild("Single").gameObject).onClick = delegate(GameObject go)
        {
            if (indexFunctionCfg != null)
            {
                int[] groupID = indexFunctionCfg.monster_id;
                // Random.Range with int arguments excludes the upper bound, so the index always
                // falls inside monster_id.
                int monsterIndex = UnityEngine.Random.Range(0, groupID.Length);
                int monsterid = indexFunctionCfg.monster_id[monsterIndex];
                Singleton<Daily.DailyManager>.Instance.MoveToMonsterById(monsterid);
                Close();
                // After the move starts, this panel and NewDailyPanel are both closed.
                NewDailyPanel.Close();
            }
        };
    }

    //界面设置后获取原始字符串
    private void GetStringFormat()
    {
        // Captures the prefab's label texts as templates. It must run before those labels are
        // overwritten, or it would read filled-in text.
        des_format = Bottom1.FindChild("Des/Label").GetComponent<UILabel>().text;
        count_format = Bottom1.FindChild("Count/Label").GetComponent<UILabel>().text;
        buycount_format = Bottom1.FindChild("Count/BuyCount").GetComponent<UILabel>().text;

    }

    //通过ID查找配置文件
    void GetActivityInfo(int id)
    {
        Database.Cfgdailyinterface_index Activity = Database.Cfgdailyinterface_index.Get(id);
        if (Activity != null)
        {
            ActivityInfo = Activity;
        }

    }

    /// <summary>
    /// Static, so it can be called without an instance. It finds the current panel and closes it,
    /// and does nothing when none is found.
    /// </summary>
    public static void Close()
    {
        DailyEnterPanel panel = UIManager.Instance.FindUISceneByType<DailyEnterPanel>(false);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }
}
