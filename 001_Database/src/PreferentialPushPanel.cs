/*
 * Shows a one-per-day promotional popup that lists either discounted cash-payment items or
 * push-type mall items. QueryPushPayData checks the player's level and a server setting, then
 * requests the player's forever-limit IDs. OnRecvPushPayData stores the reply and asks ShopManager
 * for push mall data. The builders turn the received data into one PushData in the static queue,
 * and CheckPush opens a panel for the first queued entry. A "don't show again today" choice is
 * kept per push id in PlayerPrefs, and CanPush reads it to suppress the popup until a later day.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Common;
using Locale;
using Network.Messages;
using System;
using Database;
using PelnoTra;

public class PreferentialPushPanel : UIScene
{
    //======================================
    private const string KOnlyOneceID = "only_one";            //进入游戏后首次登陆弹出

    /// <summary>
    /// PlayerPrefs value format is "id_time;id_time;". On load the id is separated from the time
    /// at the last '_'.
    /// </summary>
    private const string KeyOfPushSetting = "key_of_push_setting";

    /// <summary>
    /// Per-item details parsed from a payment entry's item_code JSON. m_limit 0 means unlimited,
    /// and m_bat_id, when nonzero, replaces m_itemid as the key for purchase-limit counts.
    /// </summary>
    public class TPropsInfo
    {
        public int m_bat_id = 0;
        public int m_itemid = 0;
        public int m_itemNum = 0;
        public int m_limit = 0;
        public bool m_isBind = false;
    };

    public enum TPushType
    {
        Cash,
        Mall,
    }
    /// <summary>
    /// One queued popup. Cash entries fill m_data and m_props and leave m_malls null. Mall entries
    /// fill m_malls and leave the other two null.
    /// </summary>
    protected class PushData
    {
        public string                       m_id;
        public TPushType                    m_type;
        public List<TPayData>               m_data;
        public List<MallInfo>               m_malls;
        public Dictionary<string, TPropsInfo> m_props = new Dictionary<string, TPropsInfo>();
    }
    /// <summary>
    /// Last forever-limit reply. Both builders need it to be non-null, so it is cleared whenever a
    /// fresh query starts or a reply of another type arrives.
    /// </summary>
    private static Network.Messages.GS2U_RequestForeverLimitIDAck s_limitIds = null;
    /// <summary>
    /// Push id mapped to the time it was disabled. It is built lazily by LoadSetting from
    /// PlayerPrefs and holds only entries from the current day.
    /// </summary>
    private static Dictionary<string, System.DateTime>            s_disableDay = null;
    /// <summary>
    /// Queue of popups. Each builder clears it and adds at most one entry, and CheckPush takes
    /// entries from the front.
    /// </summary>
    private static List<PushData>                                 s_pushDatas = new List<PushData>();
    /*------------------------------------------------*/
    public static void QueryPushPayData()
    {
        Scene scene = WorldState.activeScene;
        LocalPlayer player = (scene == null) ? null : scene.GetLocalPlayer();
        int playerlevel = (player == null) ? 0 : player.GetProp_Level();
        // A player below the configured push_buylevel gets no query at all. With no active scene
        // or local player the level counts as 0, so a positive threshold blocks the query.
        int buylevel = Database.Cfgglobalsetup.GetInt("push_buylevel");

        if (playerlevel < buylevel)
        {
            return;
        }

        // Clears s_limitIds before sending, so a builder that runs before the new reply arrives
        // finds null and adds nothing.
        if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673631u))
        {
            s_limitIds = null;
            U2GS_RequesForeverLimitID req = new U2GS_RequesForeverLimitID();
            req.m_type = (byte)TRechargeType.props;
            Network.Networker.Instance.SendMessage(req);
        }
    }
    public static void OnRecvPushPayData(GS2U_RequestForeverLimitIDAck msg)
    {
        // Only a reply for the props recharge type is kept and moves on to the mall query. Any
        // other reply or a null message clears the stored limits, which keeps the builders from
        // queueing anything.
        if (msg != null && msg.m_type == (byte)TRechargeType.props)
        {
            s_limitIds = msg;
            Singleton<Shop.ShopManager>.Instance.QueryMallData(Shop.TMallType.Push, OnRecvPushMallData);
        }
        else
        {
            s_limitIds = null;
        }
    }
    protected static void OnRecvPushPayList(TRechargeType type, List<TPayData> rcData)
    {
        if (type != TRechargeType.props) {
            return;
        }
        // Nothing changes unless both the payment list and the limit reply are present. The queue
        // is cleared only in that case.
        if (rcData != null && s_limitIds != null)
        {
            s_pushDatas.Clear();
            if (CanPush(KOnlyOneceID) && rcData.Count > 0)
            {
                PushData push_data = new PushData();
                push_data.m_id = KOnlyOneceID;
                push_data.m_data = rcData;
                push_data.m_props = new Dictionary<string, TPropsInfo>();
                push_data.m_malls = null;
                push_data.m_type = TPushType.Cash;
                string txt_limitids = "";
                // Counts how many times each ID appears in the limit reply, which gives the
                // purchases made so far per item. For example, a list of 5, 5, 7 gives {5: 2, 7:
                // 1}.
                Dictionary<int, int> limitIds = new Dictionary<int, int>();
                for (int n = (s_limitIds.m_iDList == null ? 0 : s_limitIds.m_iDList.Count), i = 0; i < n; ++i)
                {
                    int val = s_limitIds.m_iDList[i];
                    if (!limitIds.ContainsKey(val))
                    {
                        limitIds.Add(val, 1);
                    }
                    else
                    {
                        limitIds[val] += 1;
                    }
                    txt_limitids += val + ",";
                }
                for (int i = 0; i < rcData.Count; ++i)
                {
                    TPropsInfo info = new TPropsInfo();
                    TPayData pay = rcData[i];
                    // Backslashes are removed before parsing, and only the first element of the
                    // parsed JSON is read. A missing field falls back to its default: quantity 1,
                    // limit 0, not bound, no batch id.
                    string json_code = pay.item_code.Replace("\\","");
                    Debug.Log("payData.item_code: " + json_code);
                    JSONNode root = JSONNode.Parse(json_code);
                    if (null != root)
                    {
                        JSONNode prop = (root.Count == 0) ? null : root[0];
                        if (null != prop)
                        {
                            info.m_itemid = (prop["item_id"] == null) ? 0 : Convert.ToInt32(prop["item_id"].Value);
                            info.m_itemNum = (prop["item_num"] == null) ? 1 : Convert.ToInt32(prop["item_num"].Value);
                            info.m_limit = (prop["item_limit"] == null) ? 0 : Convert.ToInt32(prop["item_limit"].Value);
                            info.m_limit = info.m_limit < 0 ? 0 : info.m_limit;
                            info.m_isBind = prop["item_bind"] == null ? false : Convert.ToBoolean(prop["item_bind"].Value);
                            info.m_bat_id = (prop["bat_id"] == null) ? 0 : Convert.ToInt32(prop["bat_id"].Value);
                            int key_itemid = (info.m_bat_id == 0) ? (info.m_itemid) : info.m_bat_id;
                            // The entry is kept when it has no limit, was never bought, or was
                            // bought fewer times than its limit. With item_limit 2 and key 5
                            // counted twice, 2 < 2 fails and the item is left out.
                            if (info.m_limit <= 0 || !limitIds.ContainsKey(key_itemid) || limitIds[key_itemid] < info.m_limit)
                            {
                                // If several payment entries share the same item key, only the
                                // first is kept.
                                if (!push_data.m_props.ContainsKey(pay.item))
                                {
                                    push_data.m_props.Add(pay.item, info);
                                }
                            }
                        }
                    }
                }
                if (push_data.m_props.Count > 0)
                {
                    s_pushDatas.Add(push_data);
                }
                else
                {
                    // When no item passes the limit check, any popup already showing is closed
                    // instead of opening an empty list.
                    Close();
                }
            }
            // Runs even when nothing was queued. In that case it does nothing.
            CheckPush();
        }
    }
    protected static void OnRecvPushMallData(List<MallInfo> list)
    {
        // The queue is cleared on every call, so an old entry is dropped even when this reply adds
        // nothing new.
        s_pushDatas.Clear();
        if (s_limitIds != null && list != null && CanPush(KOnlyOneceID))
        {
            PushData push_data = new PushData();
            push_data.m_id = KOnlyOneceID;
            push_data.m_data = null;
            push_data.m_props = null;
            push_data.m_malls = new List<MallInfo>();
            push_data.m_type = TPushType.Mall;
            for (int i = 0; i < list.Count; ++i)
            {
                MallInfo mall = list[i];
                // Only malls whose main menu equals the Push mall type are kept, whatever else the
                // list holds.
                if (mall.m_mainmenu == (byte)Shop.TMallType.Push)
                {
                    push_data.m_malls.Add(mall);
                }
            }
            if (push_data.m_malls.Count > 0)
            {
                s_pushDatas.Add(push_data);
            }
            else
            {
                Close();
            }
        }
        CheckPush();
    }
    protected static PreferentialPushPanel Open(PushData data)
    {
        // An existing instance is reactivated and reused rather than opened again. Either way
        // SetData rebuilds the contents from the new entry.
        PreferentialPushPanel panel = UIManager.Instance.FindUISceneByType<PreferentialPushPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<PreferentialPushPanel>("UI/Panel/Shop/PreferentialPushPanel", true, true);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        panel.SetData(data);
        return panel;
    }
    /// <summary>
    /// Goes through OnClose, which also runs CheckPush, so closing one popup can open the next
    /// queued one.
    /// </summary>
    public static void Close()
    {
        PreferentialPushPanel panel = UIManager.Instance.FindUISceneByType<PreferentialPushPanel>(false);
        if (panel != null)
        {
            panel.OnClose();
        }
    }
    //////////////////////////////////////////////
    ////每天第一登陆后
    protected static void LoadSetting()
    {
        if (s_disableDay == null)
        {
            s_disableDay = new Dictionary<string, DateTime>();
        }
        // Rebuilt from PlayerPrefs on each call, so entries from past days fall away.
        s_disableDay.Clear();
        DateTime time_current = DateTime.Now;
        // The trailing ';' leaves an empty last piece. It has no '_', so it becomes an empty array
        // and is skipped.
        string[] list_set = PlayerPrefs.GetString(KeyOfPushSetting, "").Split(';');
        foreach (string set in list_set)
        {
            // Splitting at the last '_' keeps ids that contain underscores whole.
            // "only_one_<time>" gives the id "only_one" and the time text after it.
            int sep = set.LastIndexOf('_');
            string[] values = (sep < 0) ? new string[0] : new string[] { set.Substring(0, sep), set.Substring(sep + 1) };
            if (values.Length == 2)
            {
                string id = values[0];
                DateTime disabledTime;
                if (!DateTime.TryParse(values[1], out disabledTime))
                {
                    continue;
                }
                // True when the current year, month or day-of-month is greater than the stored
                // one. A time stored on day 10 gives false for the rest of day 10 and true on day
                // 11, and only false entries are loaded.
                bool disable_today = time_current.Year > disabledTime.Year
                    || time_current.Month > disabledTime.Month
                    || time_current.Day > disabledTime.Day;
                if (id.Length > 0 && !disable_today)
                {
                    s_disableDay.Add(id, disabledTime);
                }
            }
        }
    }
    protected static void SaveSetting()
    {
        if (s_disableDay != null)
        {
            string txtSave = "";
            foreach (KeyValuePair<string, DateTime> pair in s_disableDay)
            {
                // Writes each time with DateTime's default text form, which LoadSetting reads back
                // with DateTime.TryParse. Any entry that fails to parse is dropped on load.
                txtSave += pair.Key + "_" + pair.Value + ";";
            }
            PlayerPrefs.SetString(KeyOfPushSetting, txtSave);
        }
    }
    protected static void DisablePush(string id)
    {
        if (s_disableDay == null)
        {
            LoadSetting();
        }
        // Removes the old entry before adding, because Dictionary.Add throws on a duplicate key.
        if (s_disableDay.ContainsKey(id))
        {
            s_disableDay.Remove(id);
        }
        DateTime time_current = DateTime.Now;
        s_disableDay.Add(id, time_current);
        SaveSetting();
    }
    /// <summary>
    /// Returns true if the id has no entry, or if a later day has begun since it was disabled. In
    /// that second case the stale entry is also removed from memory. Returns false only on the day
    /// the id was disabled.
    /// </summary>
    protected static bool CanPush(string id)
    {
        if (s_disableDay == null)
        {
            LoadSetting();
        }
        DateTime disabledTime;
        if (s_disableDay.TryGetValue(id, out disabledTime))
        {
            DateTime time_current = DateTime.Now;
            bool disable_today = time_current.Year > disabledTime.Year
                || time_current.Month > disabledTime.Month
                || time_current.Day > disabledTime.Day;
            if (disable_today)
            {
                s_disableDay.Remove(id);
            }
            return disable_today;
        }
        return true;
    }
    /// <summary>
    /// Opens a panel for the front entry and removes it from the queue. An empty queue does
    /// nothing.
    /// </summary>
    public static void CheckPush()
    {
        if (s_pushDatas.Count > 0)
        {
            PushData pushData = s_pushDatas[0];
            s_pushDatas.RemoveAt(0);
            Open(pushData);
        }
    }
    //===============================================================
    //===============================================================
    void SetData(PushData data)
    {
        // The entry must be stored before SetupUI, which reads m_data to choose the layout.
        m_data = data;
        SetupUI();
    }
    void OnClose()
    {
        UIManager.Instance.CloseScene(this);
        CheckPush();
    }
    public override void OnUpdate()
    {

    }
    void SetupUI()
    {
        if (m_data == null)
        {
            return;
        }
        switch(m_data.m_type)
        {
            case TPushType.Cash:
                SetupByPayData();
                break;
            case TPushType.Mall:
                SetupByMallData();
                break;
        }
    }
    /// <summary>
    /// Hides every grid child, then shows one row per mall. The row for mall i reuses child i+1
    /// when it exists and otherwise clones the child named Item, so child 0 stays hidden.
    /// </summary>
    void SetupByMallData()
    {
        UIScrollView scrollView = rootTransform.FindChild("Anchor/List").GetComponent<UIScrollView>();
        Transform transGrid = rootTransform.FindChild("Anchor/List/Grid");
        UIGrid grid = (transGrid == null) ? null :transGrid.GetComponent<UIGrid>();

        GameObject go_item_def = rootTransform.FindChild("Anchor/List/Grid/Item").gameObject;
        if (transGrid != null)
        {
            for (int i = 0; i < transGrid.childCount; ++i)
            {
                transGrid.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < m_data.m_malls.Count; ++i)
            {
                MallInfo mall = m_data.m_malls[i];
                GameObject itemGo = null;
                if (i + 1 < transGrid.childCount)
                {
                    itemGo = transGrid.GetChild(i + 1).gameObject;
                }
                else
                {
                    itemGo = NGUITools.AddChild(transGrid.gameObject, go_item_def);
                }
                itemGo.SetActive(true);
                int price = 0;
                // Diamond price is used when m_gold is positive, otherwise m_bind_gold with bound
                // diamonds. If neither is positive the price stays 0.
                WealthType wType = WealthType.BindDiamond;
                if (mall.m_gold > 0)
                {
                    wType = WealthType.Diamond;
                    price = mall.m_gold;
                }
                else if (mall.m_bind_gold > 0)
                {
                    wType = WealthType.BindDiamond;
                    price = mall.m_bind_gold;
                }
                // Integer math, evaluated left to right: price 100, rebate 80, quantity 2 gives
                // 100*80/100*2 = 160. The result is then raised to at least 1, so a zero or
                // truncated price still shows 1.
                int curPrice = price * mall.m_rebate / 100 * mall.m_buyNumDefalut;
                curPrice = Math.Max(curPrice, 1);
                Transform trans_price = itemGo.transform.FindChild("Price");
                if (trans_price != null)
                {
                    trans_price.gameObject.SetActive(false);
                }
                Transform trans_gold = itemGo.transform.FindChild("Gold");
                if (trans_gold != null)
                {
                    trans_gold.gameObject.SetActive(true);
                }
                UISprite goldSprite = itemGo.transform.FindChild("Gold/Icon").GetComponent<UISprite>();
                UILabel goldLabel = itemGo.transform.FindChild("Gold/Tex").GetComponent<UILabel>();
                if (goldLabel != null)
                {
                    goldLabel.text = curPrice.ToString();
                }
                if (goldSprite != null)
                {
                    UIResourPath.SetMoneyIcon(wType, goldSprite);
                    // Resizes the icon to the native pixel size of the sprite picked by
                    // SetMoneyIcon.
                    if (goldSprite.atlas != null)
                    {
                        UISpriteData metricdata = goldSprite.atlas.GetSprite(goldSprite.spriteName);
                        goldSprite.width = metricdata.width;
                        goldSprite.height = metricdata.height;
                    }
                }

                //物品
                Transform itembox = itemGo.transform.FindChild("Item");
                Cfgitem cfg_item = Cfgitem.GetFromDict((int)mall.m_itemid);
                if (cfg_item != null)
                {
                    // A row that already has a GoodGrid is updated in place. Otherwise a new one
                    // is created under the Item box with local transforms reset and the grid's
                    // layer, so it draws with the list.
                    if (itembox.childCount > 0)
                    {
                        GoodGrid goodGrid = itembox.GetChild(0).GetComponent<GoodGrid>();
                        goodGrid.Set(cfg_item, (int)mall.m_buyNumDefalut);
                        goodGrid.SetBind(false);
                    }
                    else
                    {
                        GoodGrid itemGood = GoodGrid.Create(cfg_item, (int)mall.m_buyNumDefalut);
                        itemGood.SetBind(false);
                        itemGood.gameObject.name = "Grid_" + i;
                        Transform transGood = itemGood.transform;
                        transGood.parent = itembox;
                        transGood.localPosition = Vector3.zero;
                        transGood.localRotation = Quaternion.identity;
                        transGood.localScale = Vector3.one;
                        itemGood.gameObject.layer = grid.gameObject.layer;
                    }
                }

                Transform transBuy = itemGo.transform.FindChild("Buy");
                if (transBuy != null)
                {
                    UIEventListener ue = UIEventListener.Get(transBuy.gameObject);
                    // The mall is stored as the listener parameter, and OnClickBuy reads it back
                    // from the clicked object.
                    ue.onClick = OnClickBuy;
                    ue.parameter = mall;
                }
            }
        }
        if (grid != null)
        {
            // Asks the grid to lay out the rows again and the scroll view to go back to the top,
            // since rows may have been shown, hidden or added.
            grid.repositionNow = true;
        }
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }
    /// <summary>
    /// Builds the same row layout as the mall version, reusing child i+1. It shows the original and
    /// discounted payment prices and hides the Gold node. A payment entry with no parsed props is
    /// skipped, and its row slot stays hidden.
    /// </summary>
    void SetupByPayData()
    {
        UIScrollView scrollView = rootTransform.FindChild("Anchor/List").GetComponent<UIScrollView>();
        Transform transGrid = rootTransform.FindChild("Anchor/List/Grid");
        UIGrid grid = (transGrid == null) ? null : transGrid.GetComponent<UIGrid>();

        GameObject go_item_def = rootTransform.FindChild("Anchor/List/Grid/Item").gameObject;
        if (transGrid != null)
        {
            for (int i = 0; i < transGrid.childCount; ++i)
            {
                transGrid.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < m_data.m_data.Count;++i )
            {
                TPayData pay = m_data.m_data[i];
                TPropsInfo info = null;
                // m_props holds only entries that passed the limit check in OnRecvPushPayList, so
                // over-limit items end up here and are skipped.
                if (!m_data.m_props.TryGetValue(pay.item, out info))
                {
                    Debug.Log("item info not find:" + pay.item + "= > " + pay.item_code);
                    continue;
                }
                GameObject itemGo = null;
                if (i + 1 < transGrid.childCount)
                {
                    itemGo = transGrid.GetChild(i + 1).gameObject;
                }
                else
                {
                    itemGo = NGUITools.AddChild(transGrid.gameObject, go_item_def);
                }
                itemGo.SetActive(true);
                string money_icon = "￥ ";

                money_icon = "$ ";

                Transform trans_price = itemGo.transform.FindChild("Price");
                if (trans_price != null)
                {
                    trans_price.gameObject.SetActive(true);
                }
                Transform trans_gold = itemGo.transform.FindChild("Gold");
                if (trans_gold != null)
                {
                    trans_gold.gameObject.SetActive(false);
                }

                UILabel priceOriLabel = itemGo.transform.FindChild("Price/Ori/Tex").GetComponent<UILabel>();
                UILabel priceCurLabel = itemGo.transform.FindChild("Price/Cur/Tex").GetComponent<UILabel>();
                UILabel priceOffLabel = itemGo.transform.FindChild("Price/Off/Tex").GetComponent<UILabel>();

                if (priceOriLabel != null)
                {
                    priceOriLabel.text = money_icon+pay.price.ToString();
                }
                if (priceCurLabel != null)
                {
                    priceCurLabel.text = money_icon + pay.discount_price.ToString();
                }
                if (priceOffLabel != null)
                {
                    priceOffLabel.text = "";
                }
                //物品
                Transform itembox = itemGo.transform.FindChild("Item");
                Cfgitem cfg_item = Cfgitem.GetFromDict(info.m_itemid);
                if (cfg_item != null)
                {
                    if (itembox.childCount > 0)
                    {
                        GoodGrid goodGrid = itembox.GetChild(0).GetComponent<GoodGrid>();
                        goodGrid.Set(cfg_item, info.m_itemNum);
                        goodGrid.SetBind(info.m_isBind);
                    }
                    else
                    {
                        GoodGrid itemGood = GoodGrid.Create(cfg_item, info.m_itemNum);
                        itemGood.SetBind(info.m_isBind);
                        itemGood.gameObject.name = "Grid_" + i;
                        Transform transGood = itemGood.transform;
                        transGood.parent = itembox;
                        transGood.localPosition = Vector3.zero;
                        transGood.localRotation = Quaternion.identity;
                        transGood.localScale = Vector3.one;
                        itemGood.gameObject.layer = grid.gameObject.layer;
                    }
                }

                Transform transBuy = itemGo.transform.FindChild("Buy");
                if (transBuy != null)
                {
                    UIEventListener ue = UIEventListener.Get(transBuy.gameObject);
                    // The payment entry is stored as the listener parameter for OnClickPay.
                    ue.onClick = OnClickPay;
                    ue.parameter = pay;
                }
            }
        }
        if (grid != null)
        {
            grid.repositionNow = true;
        }
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }
    void OnClickClose(GameObject go)
    {
        Close();
    }
    /// <summary>
    /// Reads the mall back from the clicked button and works out the currency and price the same
    /// way as the row display, without multiplying by the quantity. It compares that price with the
    /// player's matching diamond balance, which is 0 with no local player. If the balance covers
    /// the price it sends a purchase request for the default quantity.
    /// </summary>
    void OnClickBuy(GameObject go)
    {
        UIEventListener ue = go.GetComponent<UIEventListener>();
        MallInfo pd = (ue == null) ? null : ue.parameter as MallInfo;
        if (pd != null)
        {
            int price = 0;
            WealthType wType = WealthType.BindDiamond;
            if (pd.m_gold > 0)
            {
                wType = WealthType.Diamond;
                price = pd.m_gold;
            }
            else if (pd.m_bind_gold > 0)
            {
                wType = WealthType.BindDiamond;
                price = pd.m_bind_gold;
            }
            int curPrice = price * pd.m_rebate / 100;
            curPrice = Math.Max(curPrice, 1);

            Scene scene = WorldState.activeScene;
            LocalPlayer player = (scene == null) ? null : scene.GetLocalPlayer();
            int mywealth = 0;
            if (player != null)
            {
                mywealth = player.props.GetBaseProp<int>(wType == WealthType.BindDiamond ? RolebaseAttribute.BindDiamond : RolebaseAttribute.Diamond);
            }
            if (mywealth >= curPrice)
            {
                Singleton<Shop.ShopManager>.Instance.BuyRequest(pd, pd.m_buyNumDefalut, wType, OnBuyResponce);
            }
            else
            {
                ButtonInformation buttonInf = new ButtonInformation();
                ButtonInformation buttonInfCancel = new ButtonInformation();
                buttonInf.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.recharge);
                buttonInfCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                buttonInf.buttonDelegate = (go_recharge) => { RechargeData.RequstBuy("", TRechargeType.cash, true); };
                // A shortfall in bound diamonds only shows a prompt. A shortfall in diamonds shows
                // a message with a recharge button that starts a cash recharge request, plus a
                // cancel button.
                if (wType == WealthType.BindDiamond)
                {
                    string txt = Singleton<TextManager>.Instance.GetText(TextDef.D_2);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, txt);
                    return;
                }
                else
                {
                    string txt = Singleton<TextManager>.Instance.GetText(TextDef.push_mall_diamond);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                        txt,
                        buttonInf, buttonInfCancel);
                }
            }
        }
    }
    /// <summary>
    /// Purchase response callback. It runs the whole query chain again so limit counts and the mall
    /// list are refreshed.
    /// </summary>
    void OnBuyResponce(uint dbid, uint num)
    {
        //重新刷新
        QueryPushPayData();
    }
    /// <summary>
    /// Shows a confirmation dialog naming the discounted price in red and the item text in its
    /// quality color and quantity. Confirming starts the payment and closes the popup. Nothing
    /// happens if the parameter or the parsed props are missing.
    /// </summary>
    void OnClickPay(GameObject go)
    {
        UIEventListener ue = go.GetComponent<UIEventListener>();
        TPayData pd = ue == null ? null : ue.parameter as TPayData;
        if (pd != null && m_data != null && m_data.m_props != null)
        {
            ButtonInformation buttonInf = new ButtonInformation();
            ButtonInformation buttonInfCancel = new ButtonInformation();
            buttonInf.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.fashion_buy);
            buttonInfCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            buttonInf.buttonDelegate = (go_buy) =>
            {
                RechargeData.Pay(pd);
                Close();
            };
            //买什么东西
            string txtItem = "";
            TPropsInfo currInfo = null;
            m_data.m_props.TryGetValue(pd.item, out currInfo);
            Cfgitem cfg_item = (currInfo != null) ? Cfgitem.GetFromDict(currInfo.m_itemid) : null;
            if (cfg_item != null)
            {
                // NGUI color markup: the item name and quantity are wrapped in the quality's RGB
                // color and closed with [-].
                txtItem = string.Format("[{0}]{1}x{2}[-]", Goods.GoodsValue.GetRGBColor(cfg_item.quality), cfg_item.name, currInfo.m_itemNum);
            }
            string shopText = Singleton<TextManager>.Instance.GetText(TextDef.promotion_item);
            shopText = string.Format(shopText, "[ff0000]" + RechargeData.GetCashFlag() + pd.discount_price + "[-]", txtItem);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, shopText, buttonInf, buttonInfCancel);
        }
    }
    /// <summary>
    /// The "don't show again today" choice for this popup. It starts unchecked and is applied only
    /// when the panel is destroyed.
    /// </summary>
    bool m_disableNextPush = false;
    void OnClickChoose(GameObject go)
    {
        // Each click flips the choice, and the Select marker's visibility follows the new value.
        m_disableNextPush = !m_disableNextPush;
        Transform sel = rootTransform.FindChild("Anchor/Choose/Select");
        if (sel)
        {
            sel.gameObject.SetActive(m_disableNextPush);
        }
    }
    PushData m_data;
    UILabel m_time;
    protected override void OnUIResLoaded()
    {
        Debug.Log("PreferentialPushPanel Awake");
        m_time = rootTransform.FindChild("Anchor/Time").GetComponent<UILabel>();
        // Wires the Choose checkbox and the Close button. Buy and Pay buttons are wired per row in
        // the setup methods.
        UIEventListener.Get(rootTransform.FindChild("Anchor/Choose").gameObject).onClick = OnClickChoose;
        UIEventListener.Get(rootTransform.FindChild("Anchor/Close").gameObject).onClick = OnClickClose;
    }
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        // When the box was checked, the current push id is disabled for the rest of today, so
        // CanPush rejects it until a later day.
        if (m_disableNextPush && m_data != null)
        {
            DisablePush(m_data.m_id);
        }
    }
}
