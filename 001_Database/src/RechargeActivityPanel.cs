/*
 * Hosts the recharge and activity panel: a scrollable tab list on the left and one page per tab,
 * with the page behind each tab attached or instantiated on first selection. Server replies reach
 * static OnRecv handlers, which cache operator-activity lists in s_optActivity and raise signals;
 * the open panel listens for those signals and rebuilds its tabs through ResetUI. A seven-day
 * countdown, measured from role creation, decides whether tabs 1 to 3 appear. Red-dot state is
 * kept in dictCanGet and dictCanGetLight, which SetupUI fills, and is refreshed two frames after
 * each rebuild or whenever a game setting changes.
 */
using Common;
using Database;
using Game;
using PelnoTra;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;
using Welfare;
/// <summary>
/// 首冲活动界面，包括盟主礼包
/// </summary>
public class RechargeActivityPanel : UIScene
{
    //icon 特效
    public const string KItemEffect = "UI/Skin/ItemEffect";
    private const int KSecPerDay = 86400;
    private const int KSecPerHour = 3600;

    /// <summary>
    /// Page and activity type of the tab shown now; SetPage compares against both, so clicking the
    /// same tab again does not re-toggle pages.
    /// </summary>
    TPageType m_curPage;
    int m_curParam;
    /// <summary>
    /// Tab to select on the next SetupUI; None means the first tab in the list.
    /// </summary>
    TPageType m_defaultType;

    /// <summary>
    /// Reuses an existing instance by reactivating it instead of opening a second scene, then
    /// records which tab to select first.
    /// </summary>
    public static RechargeActivityPanel Open(TPageType pt = TPageType.None)
    {
        RechargeActivityPanel scene = UIManager.Instance.FindUISceneByType<RechargeActivityPanel>();
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<RechargeActivityPanel>("UI/Panel/RechargeActivity/RechargeActivityPanel", true, true);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }
        scene.m_defaultType = pt;
        // Opening the panel clears the stored icon-light message, so HasActivty reports false
        // until the next GS2U_IconLight arrives, and listeners are told the state is now off.
        s_rechargeActLight = null;
        Sig.OperatorActivity.emit_OnActStateChanged(0, false);
        return scene;
    }

    public static void Close()
    {
        RechargeActivityPanel scene = UIManager.Instance.FindUISceneByType<RechargeActivityPanel>();
        if (scene != null)
        {
            // Calls OnClose directly, so the scene is closed through UIManager right away.
            scene.OnClose(null); //直接关，避免前最后一帧隐藏，然后被打开
        }
    }

    public static RechargeActivityPanel panel
    {
        get { return UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(); }
    }

    /// <summary>
    /// Does nothing when the panel is closed or the Suggest page has not been registered.
    /// </summary>
    public static void RefreshGetAll()
    {
        var p = panel;
        var suggest = p == null ? null : p.GetSuggestPage();
        if (suggest != null) suggest.RefreshButtonGetAll();
    }

    public static void OnRecv(GS2U_IconLight msg)
    {
        // Keeps only the latest message; HasActivty reads it later.
        s_rechargeActLight = msg;
        Sig.OperatorActivity.emit_OnActStateChanged(msg.m_id, msg.m_light);
    }

    /// <summary>
    /// Stores or replaces the cached rule list for one operator activity type, then signals
    /// listeners, which makes an open panel rebuild.
    /// </summary>
    public static void OnRecv(GS2U_RequestChargeOrUseListAck msg)
    {
        msg.m_activityDesc = Cfgserverstrings.ParseNotice(msg.m_activityDesc);
        msg.m_activityName = Cfgserverstrings.ParseNotice(msg.m_activityName);
        // At most one entry per type is kept: the old one is removed before the new one is added.
        var p = s_optActivity.Find(o => o.m_info.m_type == msg.m_type);
        if (p != null)
        {
            s_optActivity.Remove(p);
        }
        // TActivityData's constructor sorts the rule list, so a null list is swapped for an empty
        // one first.
        if (msg.m_ruleInfoList == null) msg.m_ruleInfoList = new List<ChargeOrUseRuleInfo>();
        // Time.time is stamped so GetData can expire the entry after 60 seconds.
        s_optActivity.Add(new TActivityData(Time.time, msg));
        Sig.OperatorActivity.emit_OnRecvActivity(msg.m_type);
    }

    /// <summary>
    /// On success, marks the claimed rule as taken in the cached copy so IsLight stops counting it
    /// without a new request.
    /// </summary>
    public static void OnRecv(GS2U_GetChargeOrUseGiftAck msg)
    {
        if (msg.m_success)
        {
            var p = s_optActivity.Find(o => o.m_info.m_type == msg.m_type);
            if (p != null)
            {
                var ruleInfo = p.m_info.m_ruleInfoList.Find(o => o.m_ruleID == msg.m_ruleID);
                ruleInfo.m_hasTake = true;
            }
            Sig.OperatorActivity.emit_OnRecvGetRewardAck(msg.m_type, msg.m_ruleID);
        }
        else
        {
            // On failure only a system prompt is shown; the cache is left unchanged.
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.operator_act_get_faild));
        }
    }

    /// <summary>
    /// Returns cached data for a type, or null while a fresh request is in flight; the reply comes
    /// back through OnRecv and the OnRecvActivity signal.
    /// </summary>
    public static TActivityData GetData(int type)
    {
        var p = s_optActivity.Find(o => o.m_info.m_type == (byte)type);
        // Entries older than 60 seconds of Time.time are dropped; for example, one stored at 10.0
        // is still served at 69.9 and refetched at 70.1.
        if (p != null && Time.time - p.m_time > 60) //有1分钟的缓存时间
        {
            s_optActivity.Remove(p);
            p = null;
        }
        if (p == null)
        {
            U2GS_RequestOPActivityConfList qry = new U2GS_RequestOPActivityConfList();
            qry.m_type = (byte)type;
            Networker.Instance.SendMessage(qry);
        }
        return p;
    }

    /// <summary>
    /// 判断活动是否存在
    /// </summary>
    /// <returns>true 活动处于开启状态 false没开启</returns>
    static public bool HasActivty()
    {
        // True only when the last icon-light message has id 1 and its light flag is on.
        return s_rechargeActLight!=null && s_rechargeActLight.m_id == 1 && s_rechargeActLight.m_light;
    }

    /// <summary>
    /// 清空缓存。1.充值成功关闭页面 2.重新登录
    /// </summary>
    static public void ClearActivityData()
    {
        s_optActivity.Clear();
    }

    /// <summary>
    /// Formats the countdown as days, hours, minutes and seconds, each number wrapped in NGUI red
    /// colour tags, for example five days and 22 hours at 514739 seconds left.
    /// </summary>
    public static string remainSec
    {
        get {
            if (_total > 0)
            {
                return "[ff0000]" + _day + "[-]" + Locale.TextManager.GetText_S(Locale.TextDef.closet_day) +
                       "[ff0000]" + _hour + "[-]" + Locale.TextManager.GetText_S(Locale.TextDef.hour) + 
                       "[ff0000]" + _min + "[-]" + Locale.TextManager.GetText_S(Locale.TextDef.minute) + 
                       "[ff0000]" + _sec + "[-]" + Locale.TextManager.GetText_S(Locale.TextDef.B_4) ;
            }
            else
            {
                // Shown once the countdown has reached zero or was never started.
                return Locale.TextManager.GetText_S(Locale.TextDef.activity_limited_strings_5);
            }
        } }

    /// <summary>
    /// Cache of operator activities shared by every panel instance and the static handlers; it
    /// survives closing the panel, but ClearActivityData and OnUIResLoaded empty it.
    /// </summary>
    static List<TActivityData> s_optActivity = new List<TActivityData>();
    /// <summary>
    /// Broken-down countdown fields; OnUIResLoaded sets them and OnUpdate decrements them with
    /// borrow.
    /// </summary>
    static int _day = 0;
    static int _hour = 0;
    static int _min = 0;
    static int _sec = 0;
    /// <summary>
    /// Total seconds left in the seven-day window; a value of zero or below hides tabs 1 to 3 and
    /// switches remainSec to the ended text.
    /// </summary>
    static int _total = 0;
    static GS2U_IconLight s_rechargeActLight = null;

    /// <summary>
    /// One cached operator-activity reply, its arrival time and its type as an int id.
    /// </summary>
    public class TActivityData
    {
        public GS2U_RequestChargeOrUseListAck m_info;
        public float m_time;
        public int m_id;

        public TActivityData(float time, GS2U_RequestChargeOrUseListAck data)
        {
            m_id = (int)data.m_type;
            m_time = time;
            m_info = data;
            // Sorts rules by m_diamon ascending, so lower thresholds come first for pages that
            // read this list.
            m_info.m_ruleInfoList.Sort((a, b) => { return a.m_diamon > b.m_diamon ? 1 : (a.m_diamon == b.m_diamon ? 0 : -1); });
        }

        /// <summary>
        /// Lit when at least one unclaimed rule's m_diamon is at most m_amountInTime and the
        /// current game time lies within m_beginTime to m_endTime, both inclusive.
        /// </summary>
        public bool IsLight()
        {
            uint time = (uint)GameTime.GetCurTime;
            bool fActTake = false;
            if (m_info.m_ruleInfoList != null)
            {
                for (int i = 0; i < m_info.m_ruleInfoList.Count; ++i )
                {
                    fActTake |= (!m_info.m_ruleInfoList[i].m_hasTake && m_info.m_amountInTime >= m_info.m_ruleInfoList[i].m_diamon);
                }
            }
            return fActTake && (m_info.m_beginTime <= time && m_info.m_endTime >= time);
        }
    };

    /// <summary>
    /// Values double as configuration tab ids, as indexes into m_prefab and m_pagesType, and as the
    /// hundreds part of GetID keys; End sizes those arrays.
    /// </summary>
    public enum TPageType
    {
        None = 0,
        Suggest = 1,
        FirstCharge = 2,
        FirstChargeHaoLi = 3,
        CamulativeCharge = 4,
        privilege = 5,
        AngelInvestment = 6,
        OperatorActivity = 7,
        RechargeDay = 8,
        End = 9,
    }

    /// <summary>
    /// Page roots keyed by GetID, so built-in pages sit at multiples of 100 and operator activity
    /// pages at 700 plus their type.
    /// </summary>
    Dictionary<int, Transform> m_pages = new Dictionary<int,Transform>();
    /// <summary>
    /// Template per page type, used only when a page has no transform in m_pages yet.
    /// </summary>
    Transform[] m_prefab = new Transform[(int)TPageType.End];
    /// <summary>
    /// Maps each tab's clickable Bg object to its Sel highlight; SetPage turns on just the one for
    /// the clicked tab.
    /// </summary>
    Dictionary<GameObject, GameObject> m_selects = new Dictionary<GameObject, GameObject>();
    /// <summary>
    /// Static, and refilled on every load, mapping a page type to the component class attached to
    /// its page root.
    /// </summary>
    public static Type[] m_pagesType = new Type[(int)TPageType.End];

    /// <summary>
    /// Runs once when the panel's resources load: it resets the cache, subscribes to signals, sends
    /// the initial queries, computes the countdown and registers page roots and templates.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        ClearActivityData();
        //事件
        Sig.Setting.slot_RecvSettingInfoEX += OnPrizeLevelChangedEx;
        Sig.OperatorActivity.slot_OnRecvActivity += OnRecvOperatorActivity;
        Sig.OperatorActivity.slot_OnRecvGetRewardAck += OnGetRewardAck;
        // Requests lists for activity types from Start up to 4; every reply replaces its cache
        // entry and triggers a rebuild.
        for (RechargeOpteratorActivity.TType t = RechargeOpteratorActivity.TType.Start; (int)t < 5; ++t)
        {
            U2GS_RequestOPActivityConfList qry = new U2GS_RequestOPActivityConfList();
            qry.m_type = (byte)t;
            Networker.Instance.SendMessage(qry);
        }
        // One-shot handler: OnNetMessage disposes this registration after the first reply.
        _regAngelInvestment = new NetMessageReg(NetMessageReg.Bind<GS2U_AngelInvestmentList>(OnNetMessage));
        U2GS_QueryAngelInvestment send = new U2GS_QueryAngelInvestment();
        Networker.Instance.SendMessage(send);

        LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
        // Without a local player, the creation time is 0 and passTime becomes the whole current
        // game time.
        int rt = (player == null) ? 0 : player.props.GetBaseProp<int>(RolebaseAttribute.PriProp_RoleCreateTime);
        int passTime = (int)GameTime.GetCurTime - rt;
        if (passTime > 0)
        {
            // Seconds left in seven days; for example, passTime 90061 gives t 514739, which splits
            // into 5 days, 22 hours, 58 minutes and 59 seconds.
            int t = 7 * 24 * 60 * 60 - passTime ;
            _total = t;
            _day = t / (24 * 60 * 60);
            _hour = (t % (24 * 60 * 60)) / (60 * 60);
            // Removes whole hours from the remainder of the day and divides by 60; with 82739
            // seconds left in the day this gives (82739 − 79200) / 60 = 58.
            _min = ((t % (24 * 60 * 60)) - _hour * 60 * 60) / 60;
            // If passTime is over seven days, t is negative, so _total is at or below zero and the
            // countdown behaves as ended, just like the else branch.
            _sec = t % 60;
        }else{
            _total = 0; //活动结束
        }
        
        m_pagesType[(int)TPageType.Suggest] = typeof(RechargeSuggest);
        m_pagesType[(int)TPageType.FirstCharge] = typeof(Recharge7Day);
        m_pagesType[(int)TPageType.CamulativeCharge] = typeof(RechargeCamulative);
        m_pagesType[(int)TPageType.privilege] = typeof(RechargePrivilegePanel);
        m_pagesType[(int)TPageType.OperatorActivity] = typeof(RechargeOpteratorActivity);
        m_pagesType[(int)TPageType.FirstChargeHaoLi] = typeof(RechargeFirstPanel);
        m_pagesType[(int)TPageType.AngelInvestment] = typeof(AngelInvestmentPanel);
        m_pagesType[(int)TPageType.RechargeDay] = typeof(RechargeDay);

        // OperatorActivity has no fixed root here; its pages are created from the template and
        // added under per-type keys in SetPage.
        m_pages[GetID(TPageType.Suggest)] = rootTransform.FindChild("Anchor/Pages/Suggest");
        m_pages[GetID(TPageType.FirstCharge)] = rootTransform.FindChild("Anchor/Pages/FirstCharge");
        m_pages[GetID(TPageType.CamulativeCharge)] = rootTransform.FindChild("Anchor/Pages/CumulativeCharge");
        m_pages[GetID(TPageType.privilege)] = rootTransform.FindChild("Anchor/Pages/privilege");
        m_pages[GetID(TPageType.FirstChargeHaoLi)] = rootTransform.FindChild("Anchor/Pages/RechargeFirstPanel");
        m_pages[GetID(TPageType.AngelInvestment)] = rootTransform.FindChild("Anchor/Pages/AngelInvestment");
        m_pages[GetID(TPageType.RechargeDay)] = rootTransform.FindChild("Anchor/Pages/RechargeDay");
       
        //prefab
        m_prefab[(int)TPageType.Suggest] = null;
        m_prefab[(int)TPageType.FirstCharge] = null;
        m_prefab[(int)TPageType.CamulativeCharge] = null;
        m_prefab[(int)TPageType.privilege] = null;
        // The only page type with a template, so each operator activity gets its own instantiated
        // page.
        m_prefab[(int)TPageType.OperatorActivity] = rootTransform.FindChild("Anchor/Prefab/OptActivity");
        m_prefab[(int)TPageType.AngelInvestment] = null;
        m_prefab[(int)TPageType.RechargeDay] = null; 

        //GM工具领取充值返利
        Transform btnGetBill = transform.FindChild("Anchor/btnGetBill");
        // The button is optional; when present it is shown and wired to request the order list.
        if (btnGetBill != null)
        {
            btnGetBill.gameObject.SetActive(true);
            UIEventListener.Get(btnGetBill.gameObject).onClick = btnGetBillHandler;
        }
    }

    float m_initTime;
    float m_waitTime = 60;//60秒请求一次账单获取

    /// <summary>
    /// Throttled by m_waitTime; m_initTime starts at 0, so clicks do nothing until Time.time
    /// reaches 60, and after that at most once per 60 seconds.
    /// </summary>
    private void btnGetBillHandler(GameObject go)
    {
        if (Time.time - m_initTime < m_waitTime)
        {
            return;
        }
        m_initTime = Time.time;
        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer localPlayer = scene.GetLocalPlayer();
            PlatformInterface.getOrderList(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, localPlayer.GetProp_RoleID());
        }
    }

    /// <summary>
    /// Undoes the subscriptions made in OnUIResLoaded, so signals stop reaching a destroyed panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Sig.Setting.slot_RecvSettingInfoEX -= OnPrizeLevelChangedEx;
        Sig.OperatorActivity.slot_OnRecvActivity -= OnRecvOperatorActivity;
        Sig.OperatorActivity.slot_OnRecvGetRewardAck -= OnGetRewardAck;
        // The registration may already have been disposed by OnNetMessage, hence the null check.
        if (_regAngelInvestment != null)
        {
            _regAngelInvestment.Dispose();
            _regAngelInvestment = null;
        }
    }

    /// <summary>
    /// Any setting change recomputes all red dots, because their inputs are read from
    /// GameSettingData.
    /// </summary>
    void OnPrizeLevelChangedEx(GameSettingData.GameSettingType type)
    {
        UpdateLight();
    }
    
    /// <summary>
    /// Linear search of the shared cache by m_id; returns null when no entry matches.
    /// </summary>
    TActivityData GetActivityData(int id)
    {
        for (int i = 0; i < s_optActivity.Count; ++i)
        {
            if (s_optActivity[i].m_id == id)
            {
                return s_optActivity[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps the current page as the default so the rebuild reselects it instead of jumping to the
    /// first tab.
    /// </summary>
    void OnRecvOperatorActivity(int type)
    {
        m_defaultType = m_curPage;
        ResetUI();
    }

    void OnGetRewardAck(int type, int id)
    {
        m_defaultType = m_curPage;
        ResetUI();
    }

    /// <summary>
    /// Click handlers and textures are set up before the first build of the tab list.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        InitEvent();
        ResetUI();
    }

    /// <summary>
    /// Rebuilds tabs and then schedules UpdateLight for two OnUpdate calls later, after the rebuild
    /// has refilled the red-dot dictionaries.
    /// </summary>
    public void ResetUI()
    {
        SetupUI();
        m_waitLightUpdateCount = 2;
    }

    /// <summary>
    /// Wires the close button and loads two background textures asynchronously; the texture
    /// callbacks may run after the panel is gone.
    /// </summary>
    void InitEvent()
    {
        Transform close = rootTransform.FindChild("Anchor/Close");
        if (close)
        {
            UIEventListener.Get(close.gameObject).onClick = OnClose;
        }
        close = rootTransform.FindChild("Anchor/Frame");
        if ((bool)close)
        {
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", delegate(UnityEngine.Object o)
            {
                Texture2D texture2D = o as Texture2D;
                // Looks the panel up again instead of capturing this, because it may have closed
                // before loading finished; in that case the texture is unloaded.
                RechargeActivityPanel rechargeActivityPanel = UIManager.Instance.FindUISceneByType<RechargeActivityPanel>();
                if ((bool)rechargeActivityPanel)
                {
                    rechargeActivityPanel.m_dynaUsedTextures.Add(texture2D);
                    Transform frameTrans = rechargeActivityPanel.rootTransform.FindChild("Anchor/Frame");
                    UITexture frameTexture = (frameTrans == null) ? null : frameTrans.GetComponent<UITexture>();
                    if ((bool)frameTexture)
                    {
                        frameTexture.mainTexture = texture2D;
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture2D);
                }
            });
        }
        close = rootTransform.FindChild("Anchor/Pages/MonthCard/Text");
        if ((bool)close)
        {
            TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", delegate(UnityEngine.Object o)
            {
                Texture2D texture2D = o as Texture2D;
                RechargeActivityPanel rechargeActivityPanel = UIManager.Instance.FindUISceneByType<RechargeActivityPanel>();
                if ((bool)rechargeActivityPanel)
                {
                    rechargeActivityPanel.m_dynaUsedTextures.Add(texture2D);
                    Transform textTrans = rechargeActivityPanel.rootTransform.FindChild("Anchor/Pages/MonthCard/Text");
                    UITexture textTexture = (textTrans == null) ? null : textTrans.GetComponent<UITexture>();
                    if ((bool)textTexture)
                    {
                        textTexture.mainTexture = texture2D;
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture2D);
                }
            });
        }
    }
    
    /// <summary>
    /// Builds the m_pages key: page times 100 plus param, for example OperatorActivity with type 3
    /// gives 703, and built-in pages with param 0 give 100, 200 and so on.
    /// </summary>
    static int GetID(TPageType page, int param = 0)
    {
        return ((int)page * 100) + param;
    }

    int m_waitLightUpdateCount = 0;
    /// <summary>
    /// Counts down the delayed light update, then ticks the seven-day countdown once a second and
    /// drops at most one expired operator activity per tick.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_waitLightUpdateCount > 0)
        {
            m_waitLightUpdateCount--;
            if (m_waitLightUpdateCount == 0)
            {
                UpdateLight();
            }
        }
        // Resetting to 0 rather than subtracting 1 discards the leftover fraction, so each tick
        // takes at least one full second.
        m_timer+= Time.deltaTime;
        if (_total > 0 && m_timer >= 1)
        {
            _total--;
            m_timer = 0;
            // Borrow cascade: a second underflow wraps to 59 and takes a minute, and so on up to
            // days, which never go below zero.
            if ((--_sec) < 0)
            {
                _sec = 59;
                if ((--_min) < 0)
                {
                    _min = 59;
                    if ((--_hour) < 0)
                    {
                        _hour = 23;
                        if (_day > 0)
                        {
                            _day--;
                        }
                    }
                }
            }
            bool refresh = false;
            uint time = (uint)GameTime.GetCurTime;
            // Stops after the first removal because RemoveAt shifts later indexes; other expired
            // entries go on later ticks.
            for (int i = 0; i < s_optActivity.Count; ++i)
            {
                if (s_optActivity[i].m_info.m_endTime < time)
                {
                    // If the expired activity is on screen, the rebuild falls back to the
                    // cumulative-charge tab.
                    if (m_curPage == TPageType.OperatorActivity && m_curParam == s_optActivity[i].m_info.m_type)
                    {
                        m_defaultType = TPageType.CamulativeCharge;
                    }
                    m_pages.Remove(GetID(TPageType.OperatorActivity, s_optActivity[i].m_info.m_type));
                    s_optActivity.RemoveAt(i);
                    refresh = true;
                    break;
                }
            }
            // Rebuilds when the countdown has just ended, since that hides tabs 1 to 3, or when an
            // activity was removed.
            if (_total <= 0 | refresh)
            {
                ResetUI();
            }
        }
    }

    float m_timer = 0;

    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// Fills the grid in two passes, configuration tabs sorted by their sort field and then
    /// unexpired operator activities, reusing existing children before instantiating more, and
    /// hides any leftover children.
    /// </summary>
    void SetupUI()
    {
        Transform monthCard = rootTransform.FindChild("Anchor/Activities/List/Grid");
        UIGrid grid = (monthCard == null) ? null : monthCard.GetComponent<UIGrid>();
        // The grid's first child is the template for extra tab items.
        Transform prefabTransform = (monthCard == null) ? null : monthCard.GetChild(0);
        GameObject prefab = (prefabTransform == null) ? null : prefabTransform.gameObject;
        if (grid)
        {
            int count = 0;
            bool fIsDefault = false;
            GameObject defaultObj = null;
            var all = CfgRechargeActivitie.GetAll();
            Array.Sort(all, (a, b) => { return a.sort > b.sort ? 1 : (a.sort == b.sort ? 0 : -1); });
            m_selects.Clear();
            dictCanGet.Clear();
            dictCanGetLight.Clear();
            for (int i = 0; i < all.Length; ++i)
            {
                int id = all[i].id;

                // Tabs 1 to 3 need the countdown to be running; tab 6 needs the angel-investment
                // flag set by OnNetMessage.
                if (id == 1 || id == 2 || id == 3)
                {
                    if (_total <= 0)  
                    {
                        Common.ULogFile.sharedInstance.Log("_total " + _total);
                        continue;   
                    }
                }
                else if (id == 6 && !showAngelInvestment)
                {
                    continue;
                }
                
                GameObject item = null;
                if (count < monthCard.childCount)
                {
                    item = monthCard.GetChild(count).gameObject;
                }
                else
                {
                    item = NGUITools.AddChild(monthCard.gameObject, prefab);
                } 
                item.SetActive(true);
                GameObject open = SetupType(item, all[i]);
                item.name = count.ToString();
                m_selects.Add(open, item.transform.FindChild("Bg/Sel").gameObject);
                dictCanGet.Add((TPageType)id, false);
                // With no default, the first tab shown is chosen; otherwise the tab whose id
                // equals m_defaultType.
                if ((m_defaultType == TPageType.None && count == 0) || (m_defaultType != TPageType.None && m_defaultType == (TPageType)id))
                {
                    defaultObj = open;
                    fIsDefault = true;
                }
                count++;
            }
            uint curTime = (uint)GameTime.GetCurTime;
            // Only activities whose end time has not passed get a tab; expired ones remain cached
            // until OnUpdate removes them.
            for (int i = 0; i < s_optActivity.Count; ++i)
            {
                if (s_optActivity[i].m_info.m_endTime >= curTime)
                {
                    GameObject item = null;
                    if (count < monthCard.childCount)
                    {
                        item = monthCard.GetChild(count).gameObject;
                    }
                    else
                    {
                        item = NGUITools.AddChild(monthCard.gameObject, prefab);
                    }
                    item.SetActive(true);
                    count++;
                    GameObject open = SetupType(item, s_optActivity[i]);
                    m_selects.Add(open, item.transform.FindChild("Bg/Sel").gameObject);
                    // Event types share dictCanGet keys with TPageType, so an event type equal to
                    // a built-in page id reuses the existing key.
                    if (!dictCanGet.ContainsKey((TPageType)s_optActivity[i].m_id))
                        dictCanGet.Add((TPageType)s_optActivity[i].m_id, false);
                    item.name = count.ToString();
                }
            }
            // Hides children left over from a longer earlier list, so reused items stay pooled.
            while (count < monthCard.childCount)
            {
                monthCard.GetChild(count).gameObject.SetActive(false);
                count++;
            }
            // When no configuration tab matched, defaultObj is still null and OnClickOperatorPage
            // returns without switching pages.
            if (fIsDefault)
            {
                OnClickPage(defaultObj);
            }
            else
            {
                OnClickOperatorPage(defaultObj);
            }
            // Repositions the grid and resets the scroll view after items were shown or hidden.
            UIGrid mynewGrid = monthCard.GetComponent<UIGrid>();
            UIScrollView scroll = monthCard.parent.GetComponent<UIScrollView>();
            if (mynewGrid)
            {
                mynewGrid.repositionNow = true;
            }
            if (scroll)
            {
                scroll.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Updates red dots only where the computed state has changed; certainType limits the work to a
    /// single type.
    /// </summary>
    public void UpdateLight(TPageType certainType = TPageType.None)
    {
        // Only keys with values from None to End − 1 are visited; higher ids in dictCanGet are not
        // refreshed here, and their Vfx keeps the state set in SetupType.
        for (TPageType t = TPageType.None; t < TPageType.End; ++t)
        {
            if (!dictCanGet.ContainsKey(t))
                continue;
            if (certainType != TPageType.None && certainType != t)
                continue;
            bool next = GetLightState(t);
            if (dictCanGet[t] != next)
            {
                dictCanGet[t] = next;
                dictCanGetLight[t].SetActive(next);
            }
        }
    }

    /// <summary>
    /// Computes whether a tab has a claimable reward, using server settings or welfare data; types
    /// with no case give false.
    /// </summary>
    bool GetLightState(TPageType type)
    {
        switch (type)
        {
            case TPageType.FirstCharge://某天充值 是否达到领取条件
            {
                CfgRechargeFirst[] allcfg=CfgRechargeFirst.GetAll();
                uint clientmoney = 0;
                uint serverReward = 0;
                Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.SGST_HongDianRechargeMoney, out clientmoney);
                Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.SGST_HongDianDaysBitMap, out serverReward);
                // The upper 16 bits of the bitmap setting hold the last claimed id here; for
                // example 0x00030005 gives 3, so any entry with id above 3 and a diamond cost
                // within the recharged amount lights the dot.
                int lastIndex = (int)((serverReward >> 16) & 0xFFFF);
                for(int i=0;i<allcfg.Length;i++)
                {
                    if (lastIndex < allcfg[i].id && allcfg[i].diamond <= clientmoney)
                    {
                        return true;
                    }
                }
                break;
            }
            case TPageType.FirstChargeHaoLi://累计充值 是否达到领取条件
            {
                uint clientmoneyHaoLi = 0;//玩家充值的钱
                uint isGetAwardHaoLi = 0; // 是否达到某种条件 领取了奖励
                Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.SGST_HongDianRechargeMoney, out clientmoneyHaoLi);
                Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.SGST_HongDianDaysBitMap, out isGetAwardHaoLi);
                int lastIndex = (int)((isGetAwardHaoLi >> 16) & 0xFFFF);
                CfgRechargeFirst[] allcfgHaoLi=CfgRechargeFirst.GetAll();
                // Only the first configuration entry is checked, reading the same upper 16 bits as
                // FirstCharge.
                CfgRechargeFirst cfg = allcfgHaoLi[0];
                return cfg.id > lastIndex && cfg.diamond <= clientmoneyHaoLi;
            }
            case TPageType.CamulativeCharge://累计充值 是否达到领取条件
            {
                CfgRechargeAccumulation[] allcfg=CfgRechargeAccumulation.GetAll();
                uint clientmoney = 0;
                uint serverReward = 0;
                Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.SGST_HongDianRechargeMoney, out clientmoney);
                Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.SGST_HongDianDaysBitMap, out serverReward);
                // This page reads the lower 16 bits of the same setting; with 0x00030005 that
                // gives 5.
                int lastIndex=(int)serverReward&0xFFFF;
                for(int i=0;i<allcfg.Length;i++)
                {
                    if (lastIndex < allcfg[i].id && allcfg[i].diamond <= clientmoney)
                    {
                        return true;
                    }
                }
            }
                break;
            case TPageType.RechargeDay://充值某天红点状况
            {
                    WelfareManager manager = Singleton<WelfareManager>.Instance;
                    if (manager != null)
                    {
                        // Takes the entries for the manager's current day; the dot is lit when any
                        // entry's diamond is within rechargeMoney and its id is above getReward.
                        List<CfgDailyrecharge> list = CfgDailyrecharge.GetDailyItemByGay((DayOfWeek)manager.dailyDay);
                        if (list == null) return false;
                        for (int i = 0; i < list.Count; ++i )
                        {
                            CfgDailyrecharge cfg = list[i];
                            if (cfg == null) continue;
                            if (cfg.diamond <= manager.rechargeMoney && cfg.id > manager.getReward)
                            {
                                return true;
                            }
                        }
                    }
            }
                break;
        }
        return false;
    }

	/// <summary>
	/// Last known red-dot state per tab, cleared and repopulated with false by each SetupUI.
	/// </summary>
	Dictionary<TPageType, bool> dictCanGet = new Dictionary<TPageType, bool>();
	/// <summary>
	/// Vfx object per tab, filled by both SetupType overloads; operator activities and
	/// configuration tabs share this key space.
	/// </summary>
	Dictionary<TPageType, GameObject> dictCanGetLight = new Dictionary<TPageType, GameObject>();


    /// <summary>
    /// 获取当前标签 赋值，并且处理事件回调
    /// </summary>
    /// <param name="item"></param>
    /// <param name="config"></param>
    /// <returns></returns>
	GameObject SetupType(GameObject item, CfgRechargeActivitie config)
    {
        // Sets the tab's label text, wires Bg to OnClickPage with the configuration id as
        // parameter, and registers its Vfx, hidden at first, under that id; returns the Bg object,
        // or null when it is missing.
        GameObject result = null;

        if (item != null && config != null)
        {
            Transform type = item.transform.FindChild("Val");
            UILabel label = (type == null) ? null : type.GetComponent<UILabel>();
            Transform select = item.transform.Find("Bg/Sel/Val");
            UILabel selBtnValLab = (select == null) ? null : select.GetComponent<UILabel>();
            if (label)
            {
                label.text = config.name;
                selBtnValLab.text = config.name;
            }
           
            type = item.transform.FindChild("Bg");
            if (type)
            {
                UIEventListener listener = UIEventListener.Get(type.gameObject);
                listener.parameter = (int)config.id;
                listener.onClick = OnClickPage;
                result = type.gameObject;
                UIToggle toggle = type.GetComponent<UIToggle>();
                if (toggle)
                {
                    // Starts active only when this tab is the page currently shown.
                    toggle.startsActive = (config.id == (int)m_curPage);
                }
            }
            type = item.transform.FindChild("Vfx");
            if (type)
            {
                type.gameObject.SetActive(false);
                dictCanGetLight.Add((TPageType)config.id, type.gameObject);
            }
            
        }
        return result;
    }

    /// <summary>
    /// Like the configuration overload, but the label comes from the activity name, clicks go to
    /// OnClickOperatorPage with the activity id, and the Vfx starts from IsLight.
    /// </summary>
    GameObject SetupType(GameObject item, TActivityData activity)
    {
        GameObject result = null;

        if (item != null && activity != null)
        {
            Transform type = item.transform.FindChild("Val");
            UILabel label = (type == null) ? null : type.GetComponent<UILabel>();
            if (label)
            {
                label.text = activity.m_info.m_activityName;
            }
            type = item.transform.FindChild("Bg");
            if (type)
            {
                UIEventListener listener = UIEventListener.Get(type.gameObject);
                listener.parameter = activity.m_id;
                listener.onClick = OnClickOperatorPage;
                result = type.gameObject;
                UIToggle toggle = type.GetComponent<UIToggle>();
                if (toggle)
                {
                    toggle.startsActive = (TPageType.OperatorActivity == m_curPage && m_curParam == activity.m_id);
                }
            }
            type = item.transform.FindChild("Vfx");
            if (type)
            {
                type.gameObject.SetActive(activity.IsLight());
                // Registers the Vfx only if no tab has already used this id as a key.
                if (!dictCanGetLight.ContainsKey((TPageType)activity.m_id))
                    dictCanGetLight.Add((TPageType)activity.m_id, type.gameObject);
            }
        }
        return result;
    }

    /// <summary>
    /// Shows the Sel highlight only on bg, then, when the page or param changed, activates the
    /// matching root and hides the others, creates the root from its template if it is missing, and
    /// attaches the page component once.
    /// </summary>
    void SetPage(int page, int param = 0, GameObject bg = null)
    {
        foreach (KeyValuePair<GameObject, GameObject> k in m_selects)
        {
            k.Value.SetActive(k.Key == bg);
        }
        TPageType p = (TPageType)page;
        if (m_curPage != p || m_curParam != param)
        {
            m_curParam = param;
            m_curPage = p;
            int id = GetID(m_curPage, m_curParam);
            Transform trans = null;
            foreach (KeyValuePair<int, Transform> k in m_pages)
            {
                if (id == k.Key)
                {
                    trans = k.Value;
                }
                if (k.Value)
                {
                    k.Value.gameObject.SetActive(id == k.Key);
                }
            }
            if (page > (int)TPageType.None && page < (int)TPageType.End)
            {
                // Only pages with a template can be created; the new root is registered so later
                // visits reuse it.
                if (trans == null && m_prefab[page] != null)
                {
                    GameObject newPageObj = NGUITools.AddChild(rootTransform.FindChild("Anchor/Pages").gameObject, m_prefab[page].gameObject);
                    newPageObj.SetActive(true);
                    trans = newPageObj.transform;
                    m_pages.Add(id, trans);
                }
                // The component is attached only if absent, so SetType runs once per operator
                // page, when it is created.
                if (trans != null && trans.GetComponent(m_pagesType[page]) == null)
                {
                    Component p2 = trans.gameObject.AddComponent(m_pagesType[page]);
                    if (m_curPage == TPageType.OperatorActivity)
                    {
                        RechargeOpteratorActivity o = p2 as RechargeOpteratorActivity;
                        if (o != null)
                        {
                            o.SetType(m_curParam);
                        }
                    }
                }
            }
        }
    }

    void OnClickPage(GameObject go)
    {
        UIEventListener listener = (go == null) ? null : go.GetComponent<UIEventListener>();
        if (listener)
        {
            // Stores the clicked id as the default so later rebuilds come back to this tab.
            m_defaultType = (TPageType)(int)listener.parameter;
            SetPage((int)listener.parameter, 0, go);
        }
    }

    void OnClickOperatorPage(GameObject go)
    {
        UIEventListener listener = (go == null) ? null : go.GetComponent<UIEventListener>();
        if (listener)
        {
            // The activity type travels as param, which selects the GetID key and the SetType
            // argument.
            SetPage((int)TPageType.OperatorActivity, (int)listener.parameter, go);
        }
    }

    /// <summary>
    /// Each page getter returns the component only when its root is registered and exists, and null
    /// otherwise.
    /// </summary>
    RechargeSuggest GetSuggestPage()
    {
        Transform trans = null;
        if (m_pages.TryGetValue(GetID(TPageType.Suggest), out trans) && trans != null)
        {
            return trans.GetComponent<RechargeSuggest>();
        }
        return null;
    }

    public RechargePrivilegePanel GetPrivilegePage()
    {
        Transform trans = null;
        if (m_pages.TryGetValue(GetID(TPageType.privilege), out trans) && trans != null)
        {
            return trans.GetComponent<RechargePrivilegePanel>();
        }
        return null;
    }

    public AngelInvestmentPanel GetAngelInvestmentPage()
    {
        Transform trans = null;
        if (m_pages.TryGetValue(GetID(TPageType.AngelInvestment), out trans) && trans != null)
        {
            return trans.GetComponent<AngelInvestmentPanel>();
        }
        return null;
    }

    public RechargeDay GetRechargeDayPage()
    {
        Transform trans = null;
        if (m_pages.TryGetValue(GetID(TPageType.RechargeDay), out trans) && trans != null)
        {
            return trans.GetComponent<RechargeDay>();
        }
        return null;
    }

    public RechargeFirstPanel GetRechargeFirstPage()
    {
        Transform trans = null;
        if (m_pages.TryGetValue(GetID(TPageType.FirstChargeHaoLi), out trans) && trans != null)
        {
            return trans.GetComponent<RechargeFirstPanel>();
        }
        return null;
    }

    /// <summary>
    /// Forwards daily recharge data to the RechargeDay page when that page exists.
    /// </summary>
    public void RechargeDailyChange(DayOfWeek day,uint rechargeMoney, uint getReward)
    {
        RechargeDay rechargeDay = GetRechargeDayPage();
        if (rechargeDay)
        {
            rechargeDay.SetRechargeInfo(day, rechargeMoney, getReward);
        }
    }

    public Recharge7Day GetRecharge7DayPage()
    {
        Transform trans = null;
        if (m_pages.TryGetValue(GetID(TPageType.FirstCharge), out trans) && trans != null)
        {
            return trans.GetComponent<Recharge7Day>();
        }
        return null;
    }

    public RechargeCamulative GetCamulativeChargePage()
    {
        Transform trans = null;
        if (m_pages.TryGetValue(GetID(TPageType.CamulativeCharge), out trans) && trans != null)
        {
            return trans.GetComponent<RechargeCamulative>();
        }
        return null;
    }

    /// <summary>
    /// Static so the flag persists across panel instances; SetupUI reads it to show or hide tab 6.
    /// </summary>
    static bool showAngelInvestment = false;

    /// <summary>
    /// Decides whether the angel-investment tab should show, rebuilds only if that changed, and
    /// then drops the handler so later lists are ignored.
    /// </summary>
    private void OnNetMessage(GS2U_AngelInvestmentList msg)
    {
        bool bServerShow = false;
        if (msg == null)
        {
            bServerShow = false;
        }
        else if (msg.m_lists == null)
        {
            bServerShow = true;
        }
        else
        {
            // Shows the tab when any entry still has m_leftNumber above zero; an empty list hides
            // it.
            for (int i = 0; i < msg.m_lists.Count; ++i)
            {
                if (msg.m_lists[i].m_leftNumber > 0)
                {
                    bServerShow = true;
                    break;
                }
            }
        }
        if (showAngelInvestment != bServerShow)
        {
            showAngelInvestment = bServerShow;
            ResetUI();
        }
        if (_regAngelInvestment != null)
        {
            _regAngelInvestment.Dispose();
            _regAngelInvestment = null;
        }
    }

    /// <summary>
    /// Registration made in OnUIResLoaded; set to null once disposed by either OnNetMessage or
    /// OnPreDestroy.
    /// </summary>
    private NetMessageReg _regAngelInvestment;
}
