using Database;
using Daily;
using Locale;
using System.Collections.Generic;
using UICommon;
using UnityEngine;

/// <summary>
/// Panel listing the guardian-goddess dungeon by difficulty; the open button enters the selected
/// map while tries remain, otherwise it offers to buy another try.
/// </summary>
public class GuardGoddessPanel : MaximizeBasePanel
{
    private const string copydifflit = "CopyLevel_Light_{0}";
    private const string copydiffdrak = "CopyLevel_{0}";
    private const string texload = "Textures/DailyPanelImage/{0}";
    private const string modelBgPath = "Textures/UI/Base_Bg_24";

    private Transform m_quickTeamBtn;
    private UILabel m_quickTeamBtnLab;
    private Transform m_awardList;
    private Transform m_listOffect;
    private Transform m_item;
    private GameObject m_selectItem;
    private UILabel m_opentime;
    private UILabel m_copyName;
    private UILabel m_copyLevel;
    private WildBossSelectEd editor;
    private int[] m_textureName;
    private int m_openCount;
    private int[][] m_copyList;
    public Dictionary<int, int[]> curMapBuyTimesCostMap = new Dictionary<int, int[]>();//每次购买次数消耗
    /// <summary>
    /// Reuses an already open instance so the scene is never opened twice.
    /// </summary>
    public static GuardGoddessPanel Open()
    {
        GuardGoddessPanel tPanel = Common.UIManager.Instance.FindUISceneByType<GuardGoddessPanel>(true);
        if (tPanel == null)
        {
            tPanel = Common.UIManager.Instance.OpenScene<GuardGoddessPanel>("UI/Panel/DailyPanel/GuardGoddessPanel", true, true);
        }
        return tPanel;
    }

    void Start()
    {
        m_quickTeamBtn = this.m_panelOffset.FindChild("ButtonOpen");
        m_quickTeamBtnLab = this.m_panelOffset.FindChild("ButtonOpen/Label").GetComponent<UILabel>();
        m_awardList = this.m_panelOffset.FindChild("Buttom/List");
        m_opentime = this.m_panelOffset.FindChild("Time").GetComponent<UILabel>();
        m_listOffect = this.m_panelOffset.FindChild("List/Offset");
        m_item = this.m_panelOffset.FindChild("Item");
        m_copyLevel = m_item.FindChild("Level").GetComponent<UILabel>();
        m_copyName = m_item.FindChild("Name").GetComponent<UILabel>();
        LoadTexTure();
        InitRightList();
        UpdateTimeCount();
        // Reads the map id from whichever item was selected last, so InitRightList or a click must
        // have set m_selectItem before this runs.
        UIEventListener.Get(m_quickTeamBtn.gameObject).onClick = delegate (GameObject go)
        {

            int guardGoddessMapID = (int)UIEventListener.Get(m_selectItem).parameter;

            // m_openCount comes from UpdateTimeCount; at zero or below the same button switches to
            // buying a try.
            if (m_openCount > 0)
            {
                NewTeamManager mgr = Singleton<NewTeamManager>.Instance;
                // Entry waits until the map's resources are ready; nothing happens if the map
                // config is missing.
                Singleton<DailyManager>.Instance.NeedUpdateResource(guardGoddessMapID, () =>
                {
                    Database.Cfgmapsetting ms = Database.Cfgmapsetting.Get(guardGoddessMapID);

                    if (ms != null)
                    {
                        // A teamtype above zero goes through the team flow; otherwise a player
                        // already in a team is asked to leave it first, and only a player with no
                        // team sends the enter request directly.
                        if (ms.teamtype > 0)
                        {
                            if (WorldState.activeScene.GetLocalPlayer().GetProp_Level() < ms.playerEnter_MinLevel)
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.equipExchange_levelLower), null, null, 0, MsgPriority.Low, true, true);
                            }
                            else
                            {
                                mgr.ToTeam(guardGoddessMapID);
                            }
                        }
                        else
                        {
                            if (mgr.myTeamInfo != null)
                            {
                                if (WorldState.activeScene.GetLocalPlayer().GetProp_Level() < ms.playerEnter_MinLevel)
                                {
                                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.equipExchange_levelLower), null, null, 0, MsgPriority.Low, true, true);
                                }
                                else
                                {
                                    mgr.AskLeaveTeamToCopy((ulong)guardGoddessMapID);
                                }
                            }
                            else
                            {
                                Network.Messages.U2GS_EnterCopyMap msg = new Network.Messages.U2GS_EnterCopyMap();
                                msg.m_copyMapID = (ushort)guardGoddessMapID;
                                Network.Networker.Instance.SendMessage(msg);
                            }
                        }

                    }
                });
            }
            else
            {
                // Reached only when no tries remain, matching the label set in UpdateTimeCount.
                ClickAddOPenCount(guardGoddessMapID);
            }
        };
    }
    private void LoadTexTure()
    {
        m_textureName = Cfgglobalsetup.GetIntArray("goddess_textures");


        AddTextureBg(modelBgPath, this.m_panelOffset.FindChild("Texture").GetComponent<UITexture>());
    }
    /// <summary>
    /// Shows a dialog to buy one extra try, or points to a top-up option when the balance is below
    /// the price.
    /// </summary>
    void ClickAddOPenCount(int mapID)
    {
        Cfgmapsetting curMap = Cfgmapsetting.Get(mapID);
        if (curMap == null) return;
        int totalTimes = curMap.buytime;
        // curTimes counts tries already bought today; buytime is the daily purchase cap.
        int curTimes = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(mapID, 106);
        if (curTimes >= totalTimes)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        PelnoTra.Player localPlayer = WorldState.activeScene.GetLocalPlayer();
        // The next purchase is try number curTimes + 1, so the price tier is looked up for that
        // count.
        int[] costGroup = GetBuyTimesCostByTimes(curTimes + 1);
        // A tier must hold exactly a currency type and an amount; otherwise no dialog is shown.
        if (costGroup != null && costGroup.Length == 2)
        {
            int costCoin = RoleDefine.GetCoinNumByWealthyUseType(costGroup[0]);
            WealthType costWealthyType = RoleDefine.GetWealthTypeOfUseType(costGroup[0]);
            string costType = RoleDefine.GetNameOfWealthyUseType(costGroup[0]);
            ButtonInformation ok = new ButtonInformation();
            ButtonInformation cancel = new ButtonInformation();
            cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            string msg = "";
            if (costGroup[1] <= costCoin)
            {
                // For example, with buytime 5 and 2 bought, the prompt reports 3 still
                // purchasable.
                int canBuyTimes = totalTimes - curTimes;
                ok.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                ok.buttonFunc = () =>
                {
                    Network.Messages.U2GS_buy_action_count msg2 = new Network.Messages.U2GS_buy_action_count();
                    msg2.m_copyMapID = (ushort)mapID;
                    Network.Networker.Instance.SendMessage(msg2);
                };
                msg = string.Format(TextManager.GetText_S(TextDef.daily_timesbuy), costGroup[1], costType, canBuyTimes);
            }
            else
            {
                if (costWealthyType == WealthType.Gold)
                {
                    ok.buttonName = TextManager.GetText_S(TextDef.role_gold);
                    ok.buttonFunc = () =>
                    {
                        Welfare.WelfarePanel.Open(Welfare.WelfareType.MoneyTree);
                    };
                }
                else if (costWealthyType == WealthType.BindDiamond)
                {
                    ok.buttonName = TextManager.GetText_S(TextDef.consumetype_103);
                    ok.buttonFunc = () =>
                    {

                    };
                }
                else if (costWealthyType == WealthType.Diamond)
                {
                    ok.buttonName = TextManager.GetText_S(TextDef.recharge);
                    ok.buttonFunc = () =>
                    {
                        NewDailyPanel.Open(0, 0);
                    };
                }
                // These assignments run after the currency branches above, so every shortfall ends
                // on the generic recharge button whatever the currency.
                ok.buttonName = TextManager.GetText_S(TextDef.recharge);
                ok.buttonFunc = () =>
                {
                    RechargeData.RequstBuy("", TRechargeType.cash, true);
                };
                msg = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
                msg = string.Format(msg, costGroup[1], costType);
            }
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, ok, cancel, 40, MsgPriority.Low, true, true);
        }
    }
    /// <summary>
    /// 获取当前次数的价格金额和货币类型
    /// </summary>
    /// <param name="times"></param>
    /// <returns>costGroup[0]消耗货币类型;costGroup[1]消耗货币金额</returns>
    public int[] GetBuyTimesCostByTimes(int times)
    {
        // Picks the largest configured threshold not above times. With tiers {1, 3, 6}, times 4
        // uses tier 3 and times 7 uses tier 6. If every key is above times, bestKey stays 0 and
        // null is returned unless a tier keyed 0 exists.
        int bestKey = 0;
        foreach (var pair in curMapBuyTimesCostMap)
        {
            if (pair.Key <= times)
            {
                bestKey = pair.Key;
            }
        }
        if (curMapBuyTimesCostMap.ContainsKey(bestKey))
        {
            return curMapBuyTimesCostMap[bestKey];
        }
        return null;
    }
    /// <summary>
    /// Rebuilds the tier table from buycost rows of the form {fromCount, currencyType, amount}.
    /// </summary>
    private void InitBuyCopyEnterTimesData(Database.Cfgmapsetting map)
    {
        if (map == null) return;
        curMapBuyTimesCostMap.Clear();
        int[][] cfgStr = map.buycost;
        // A single row starting with 0 means the map has no purchase price, leaving the table
        // empty so GetBuyTimesCostByTimes returns null.
        if (cfgStr.Length == 1 && cfgStr[0][0] == 0) return;
        for (int i = 0; i < cfgStr.Length; i++)
        {
            // Add throws if two rows share the same starting count.
            curMapBuyTimesCostMap.Add(cfgStr[i][0], new int[] { cfgStr[i][1], cfgStr[i][2] });
        }
    }
    public void UpdateTimeCount()
    {
        CfgDailyInterface dailyCfg = CfgDailyInterface.Get(1);

        int coinCount = Singleton<DailyManager>.Instance.GetMapEnterCountByType(DailyType.Daily_1);
        int mapid = Singleton<DailyManager>.Instance.GetMapIdByType(DailyType.Daily_1);
        int buycount = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(mapid, 106);
        // Cfgmapsetting.Get is dereferenced without a check, so the daily map id must exist in the
        // config.
        int maxbuycount = Cfgmapsetting.Get(mapid).buytime;


        if (dailyCfg != null)
        {
            m_opentime.gameObject.SetActive(false);
            if (dailyCfg.num != 0)
            {
                // Remaining tries are the base daily count plus purchased tries minus entries
                // used. For example, 2 + 1 - 2 = 1.
                m_openCount = dailyCfg.num + buycount - coinCount;
                var maps = Cfgmapsetting.Get(Singleton<DailyManager>.Instance.GetMapIdByType(DailyType.Daily_1));
                InitBuyCopyEnterTimesData(maps);
                m_opentime.gameObject.SetActive(true);
                m_opentime.text = string.Format(TextManager.GetText_S(TextDef.guildResidentRemainCount), m_openCount, dailyCfg.num);
                m_quickTeamBtnLab.text = m_openCount > 0 ? TextManager.GetText_S(TextDef.team_up) : TextManager.GetText_S(TextDef.buy_times);
            }
            // Stays visible while a try remains or another can still be bought.
            m_quickTeamBtn.gameObject.SetActive(m_openCount > 0 || maxbuycount > buycount);
        }
    }
    private string GetTexName(int i)
    {
        // Difficulties outside 1–4 fall back to the first texture.
        string texname = "Luna_Kind1";
        switch (i)
        {
            case 1:
                texname = "Luna_Kind1";
                break;
            case 2:
                texname = "Luna_Night1";
                break;
            case 3:
                texname = "Luna_War1";
                break;
            case 4:
                texname = "Luna_Wisdom1";
                break;
        }
        return texname;
    }
    private string GetDiffStr(int i)
    {
        // Difficulties outside 1–6 fall back to the first difficulty text.
        string diffStr = TextManager.GetText_S(TextDef.difficulty_strings_1);
        switch (i)
        {
            case 1:
                diffStr = TextManager.GetText_S(TextDef.difficulty_strings_1);
                break;
            case 2:
                diffStr = TextManager.GetText_S(TextDef.difficulty_strings_2);
                break;
            case 3:
                diffStr = TextManager.GetText_S(TextDef.difficulty_strings_3);
                break;
            case 4:
                diffStr = TextManager.GetText_S(TextDef.difficulty_strings_4);
                break;
            case 5:
                diffStr = TextManager.GetText_S(TextDef.difficulty_strings_5);
                break;
            case 6:
                diffStr = TextManager.GetText_S(TextDef.difficulty_strings_6);
                break;
        }
        return diffStr;
    }

    /// <summary>
    /// Builds one list item per {requiredLevel, mapId} row and preselects the last row whose level
    /// requirement the player meets.
    /// </summary>
    private void InitRightList()
    {
        int index = 0;
        this.m_copyList = CfgDailyInterface.Get(1).mapid;
        if (m_copyList == null)
            return;
        int curLevel = WorldState.activeScene.GetLocalPlayer().GetProp_Level();
        for (int i = 0; i < m_copyList.Length; i++)
        {
            var cell = m_copyList[i];
            // The template item's labels are filled before it is cloned, so each clone inherits
            // its own row's text.
            m_copyLevel.text = string.Format(TextManager.GetText_S(TextDef.equip_refining_level), cell[0].ToString());
            var map = Database.Cfgmapsetting.Get(cell[1]);

            m_copyName.text = GetDiffStr(map.difficulty) + map.show_name;
            string img = string.Format(texload, GetTexName(map.difficulty));

            GameObject villageItem = GameObject.Instantiate(this.m_item.gameObject);
            UITexture texture = villageItem.transform.FindChild("Texture").GetComponent<UITexture>();
            this.AddTextureBg(img, texture);

            UITexture selectSprite = villageItem.transform.FindChild("Selected").GetComponent<UITexture>();
            this.AddTextureBg(img, selectSprite);
            villageItem.transform.parent = this.m_listOffect;
            Common.UnityUtils.Reset(villageItem.transform);

            UIEventListener listen = UIEventListener.Get(villageItem);
            listen.parameter = cell[1];
            listen.onClick = CopyItemOnClick;
            // Rows are expected in ascending level order; the last one that qualifies wins. If
            // none qualifies, m_selectItem stays unset and index stays 0.
            if (curLevel >= cell[0])
            {
                this.m_selectItem = villageItem;
                index = i;
            }
        }
        editor = Common.UnityUtils.RequireComponent<WildBossSelectEd>(m_listOffect.gameObject);
        editor.spaceH = 30;
        editor.spaceW = 550;
        // The layout values are passed to the selector component as they stand.
        editor.Scale = 4;
        editor.Index = index;
        editor.OnAction = SelectBoss;
    }

    private void SelectBoss(int Index, GameObject Obj)
    {
        CopyItemOnClick(Obj);
    }

    private void CopyItemOnClick(GameObject go)
    {
        // Forces the toggle on so that clicks from the selector and direct clicks show the same
        // highlight.
        go.GetComponent<UIToggle>().value = true;
        int copyID = 0;
        copyID = (int)UIEventListener.Get(go).parameter;
        if (copyID == 0)
        {
            return;
        }
        // Clears the previous map's reward grids before new ones are added. Destroy runs at the
        // end of the frame, so old and new grids coexist briefly.
        if (m_awardList.transform.childCount > 0)
        {
            for (int i = 0; i < m_awardList.transform.childCount; i++)
            {
                GameObject obj = m_awardList.transform.GetChild(i).gameObject;
                if (obj != null)
                {
                    GameObject.Destroy(obj);
                }
            }
        }
        m_selectItem = go;
        int[][] m = Cfgmapsetting.Get(copyID).drop_show;
        int index = 0;
        for (int i = 0; i < m.Length; i++)
        {


            for (int j = 0; j < m[i].Length; j++)
            {
                Cfgitem cfgItem = Database.Cfgitem.GetFromDict(m[i][j]);
                if (cfgItem != null)
                {

                    GoodGrid m_itemGrid = GoodGrid.Create(cfgItem, 0);
                    m_itemGrid.gameObject.name = "Grid_" + index;
                    Transform t_itemGrid = m_itemGrid.transform;
                    // Items are placed only by the inner index j, so every drop_show row starts
                    // again at x = 0 and rows overlap.
                    t_itemGrid.parent = this.m_awardList.transform;
                    t_itemGrid.localPosition = Vector3.zero;
                    t_itemGrid.localRotation = Quaternion.identity;
                    t_itemGrid.localScale = Vector3.one;
                    m_itemGrid.gameObject.layer = this.m_awardList.gameObject.layer;
                    UIEventListener.Get(m_itemGrid.gameObject).parameter = cfgItem.id;
                    m_itemGrid.OnClick = OnSelected;
                    m_itemGrid.transform.localPosition = new Vector3(100 * j, 0, 0);
                }
            }

        }
    }

    private void OnSelected(GameObject go)
    {
        if (null != go)
        {
            int id = (int)UIEventListener.Get(go).parameter;
            if (id != 0)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(id, go, true, null, null, null, true);
            }
        }
    }

    private void AddTextureBg(string modelBg, UITexture uiTexture)
    {
        // The callback clears the captured panel after it runs; a texture that arrives without a
        // panel or target is unloaded so it does not leak.
        GuardGoddessPanel tPanel = this;
        TextureLoader.AsyncLoadTexture(modelBg, delegate (UnityEngine.Object retObject)
        {
            Texture2D retTex = retObject as Texture2D;
            if (tPanel != null && retTex != null && uiTexture != null)
            {
                uiTexture.mainTexture = retTex;
                // Loaded textures are recorded so that Destroy can unload them.
                m_dynaUsedTextures.Add(retTex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTex);
            }
            tPanel = null;
        }, 0);
    }

    /// <summary>
    /// Unloads every texture this panel loaded asynchronously.
    /// </summary>
    private void Destroy()
    {
        for (int i = 0; i < m_dynaUsedTextures.Count; i++)
        {
            Texture2D retTex = m_dynaUsedTextures[i];
            if (retTex != null)
            {
                TextureLoader.UnloadTexture(ref retTex);
            }
        }
        m_dynaUsedTextures.Clear();
    }
}
