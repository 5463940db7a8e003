/*
 * Keeps a cache of purchasable pay items per category and runs the recharge flow between the UI,
 * the platform payment bridge and the game server. GetPayData serves a cached list; on a miss,
 * RequestRechargeList parks the callback in s_onRecvPayListCall and asks the platform for its pay
 * list. The platform's JSON answer arrives in OnGetPayList, which fills s_rcData, fires and drops
 * the parked callbacks, then asks the server which gift offers are still open. Pay hands one item
 * plus role details to the platform, and OnPayCallback (only while dealPayCallback is set)
 * forwards the bill number to the server, whose answer lands in OnResponseRechargeAck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using JsonFx.Json;
using Shop;

/// <summary>
/// One purchasable entry from the platform pay list, filled field by field in OnGetPayList; hasGift
/// is set later from the server's gift list.
/// </summary>
public class TPayData
{
    /// <summary>
    /// Position of the entry in the JSON array it was parsed from, so ids start again at zero for
    /// every pay-list response.
    /// </summary>
    public int id;
    public string item;
    public string name;
    public string description;
    public string item_code;
    public string category;
    public string price;
    /// <summary>
    /// OnRespRechargeHasGiftIDList compares this against a gift config's pay money to decide
    /// hasGift.
    /// </summary>
    public Int32 amount;
    /// <summary>
    /// Shown as the price on the recharge panel and passed to the platform when paying.
    /// </summary>
    public float discount_price;
    public string currency;
    public UInt64 start_date;
    public UInt64 end_date;
    public bool hasGift;
    public TRechargeType m_type = TRechargeType.cash;
}

// 参考RechargeData.h (PlatformInterface)
public enum TRechargeEvent
{
    Monitor = 0,		//监控
    SDKPayCallback,	//U3D充值发起
    U2GS_ReqRecharge,	//U3D2GS  --  客户端之间消息值 GM2DB消息值
    GS2U_RespRechargeAck,  //GS2U -- 客户端之间消息值 DB2GM消息值
    /// <summary>
    /// Reported when the server's gift-id-list answer has been handled.
    /// </summary>
    GS2U_RequestRechargeHasGiftIDListAck,

    Button,		//按钮点击
    StartPayList,	//开始请求PayList
    GetPayListSucc,	//获取PayList成功
    Pay,			//点击充值按钮
    TryPay,  //尝试去充值
    ReqRecharge,	//请求游戏服务器充值
    RespRechargeAck,	//游戏服务器返回充值结果
};

public class RechargeData
{
    /// <summary>
    /// Receives the category and the cached list for it; the list passed is the same instance
    /// stored in s_rcData.
    /// </summary>
    public delegate void OnRecvPayList(TRechargeType type, List<TPayData> rcdata);
    //返回的payList类型
    protected static Dictionary<TRechargeType, OnRecvPayList> s_onRecvPayListCall = new Dictionary<TRechargeType,OnRecvPayList>();

    /// <summary>
    /// Cached pay items by category. A missing key means the list must be fetched again, which
    /// GetPayData relies on.
    /// </summary>
    private static Dictionary<TRechargeType, List<TPayData>> s_rcData = new Dictionary<TRechargeType,List<TPayData>>();

    public static string GetCashFlag()
    {
        return "$";
    }

    /// <summary>
    /// Sends the event id, the current game time and a free-form argument to the server as a client
    /// event, then logs whether the send succeeded. The enum value goes out as its number, so
    /// reordering TRechargeEvent changes what the server receives.
    /// </summary>
    public static void ReportEvent(TRechargeEvent evt, string param)
    {
        U2GS_RecClientEvent msg = new U2GS_RecClientEvent();
        msg.m_eventID = (uint)evt;
        msg.m_eventTime = (uint)GameTime.GetCurTime;
        msg.m_eventArgs = param;
        bool bSucc = Networker.Instance.SendMessage(msg);
        ULogFile.sharedInstance.Log("ReportEvent:{0},{1}, {2}", evt, param, bSucc);
    }

    /// <summary>
    /// Gate for OnPayCallback: while false, every payment callback from the platform is logged and
    /// dropped.
    /// </summary>
    static bool s_dealPayCallback = false;
    public static bool dealPayCallback {set{s_dealPayCallback = value;}}

    /// <summary>
    /// Parses the platform's pay-list JSON array into TPayData entries. Missing string fields
    /// become empty and missing numeric fields become zero; a present but non-numeric value makes
    /// Convert throw. The category is parsed into TRechargeType without regard to case, so "Cash"
    /// gives cash, and an unknown category is logged and filed under cash. Items are appended to
    /// whatever list the cache already holds for their category.
    /// </summary>
    public static void OnGetPayList(string json)
    {
        var s = SimpleJSON.JSONNode.Parse(json);

        // Distinct categories seen in this response, in first-seen order, so each waiting callback
        // fires once.
        List<TRechargeType> lstType = new List<TRechargeType>();

        if(null != s)
        {
            Debug.Log("payListResult: " + s.Count);
            for(int i=0; i<s.Count; ++i)
            {
                TPayData pd = new TPayData();
                pd.id = i;
                pd.item = s[i]["item"] == null ? "" : s[i]["item"].Value;
                pd.name = s[i]["name"] == null ? "" : s[i]["name"].Value;
                pd.description = s[i]["description"] == null ? "" : s[i]["description"].Value;
                pd.item_code = s[i]["item_code"] == null ? "" : s[i]["item_code"].Value;
                pd.category = s[i]["category"] == null ? "" : s[i]["category"].Value;
                pd.price = s[i]["price"] == null ? "" : s[i]["price"].Value;
                pd.end_date = s[i]["end_date"] == null ? 0 : System.Convert.ToUInt64(s[i]["end_date"].Value);
                pd.currency = s[i]["currency"] == null ? "" : s[i]["currency"].Value;
                pd.start_date = s[i]["start_date"] == null ? 0 : System.Convert.ToUInt64(s[i]["start_date"].Value);
                pd.amount = s[i]["amount"] == null ? 0 : System.Convert.ToInt32(s[i]["amount"].Value);
                pd.discount_price = s[i]["discount_price"] == null ? 0 : System.Convert.ToSingle(s[i]["discount_price"].Value);
                TRechargeType type = TRechargeType.cash;
                try
                {
                    type = (TRechargeType)Enum.Parse(typeof(TRechargeType), pd.category, true);
                }
                catch (Exception exception)
                {
                    ULogFile.sharedInstance.Log(exception.ToString());
                }
                List<TPayData> list = null;
                if (!s_rcData.TryGetValue(type, out list))
                {
                    list = new List<TPayData>();
                    s_rcData.Add(type, list);
                }
                list.Add(pd);
                if (!lstType.Contains(type))
                {
                    lstType.Add(type);
                }
                Debug.Log("item code: " + pd.item_code);
            }
        }

        // Fires parked callbacks only for categories present in this response, so a category with
        // no items keeps its callback waiting. A callback that throws is reported, and its entry
        // is still removed.
        for(int i=0; i<lstType.Count; ++i)
        {
            OnRecvPayList cb = null;
            if(s_onRecvPayListCall.TryGetValue(lstType[i], out cb) && cb != null)
            {
                try
                {
                    cb(lstType[i], s_rcData[lstType[i]]);
                }
                catch(Exception exception)
                {
                    LogUploader.LogHandler("Exception", StackTraceUtility.ExtractStringFromException(exception), LogType.Exception);                    
                    CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(exception));
                }
                // Removing the entry after the call makes each request's callback one-shot; later
                // GetPayData calls are served from the cache.
                s_onRecvPayListCall.Remove(lstType[i]);
            }
        }
        // Gift flags are set on the list just built, so the server is asked for them after every
        // pay list.
        QueryGiftState();
    }

    /// <summary>
    /// Handles the platform's payment result JSON. A missing or empty billNo ends here without
    /// contacting the server. Otherwise the client id, bill number and access token go to the
    /// server as a recharge request.
    /// </summary>
    public static void OnPayCallback(string info)
    {
        if (!s_dealPayCallback)
        {
            ULogFile.sharedInstance.LogEx("recharge", "ignore pay callback");
            return;
        }
        ReportEvent(TRechargeEvent.SDKPayCallback, info);
        var s = SimpleJSON.JSON.Parse(info);
        string billno = s == null ? null : s["billNo"];
        if (billno == null || billno.Length == 0)
            return;
        U2GS_RequestRecharge msg = new U2GS_RequestRecharge();
        msg.m_selrifenCilentID = PlatformInterface.GetClientId();        
        msg.m_selrifenOrderID = s["billNo"].Value;//BillNo
        msg.m_selrifenAccessToken = s["accessToken"].Value;
        msg.m_extArgs = "";
        bool bSucc = Networker.Instance.SendMessage(msg);
        ULogFile.sharedInstance.Log("U2GS_RequestRecharge:{0}", bSucc);
        ReportEvent(TRechargeEvent.U2GS_ReqRecharge, msg.m_selrifenOrderID);
    }

    /// <summary>
    /// Asks the server for the gift configuration and the gift ids already taken; the answer is
    /// handled by OnRespRechargeHasGiftIDList.
    /// </summary>
    protected static void QueryGiftState()
    {
        U2GS_RequestRechargeHasGiftIDList msg = new U2GS_RequestRechargeHasGiftIDList();
        bool bSucc = Networker.Instance.SendMessage(msg);
        ULogFile.sharedInstance.Log("ReportEvent: send U2GS_RequestRechargeHasGiftIDList: ret = {0}", bSucc);
    }

    //充值返回包
    public static void OnResponseRechargeAck(GS2U_RequestRechargeAck msg)
    {
        // A null message is still reported, with the text NULL, but triggers none of the follow-up
        // steps.
        ReportEvent(TRechargeEvent.GS2U_RespRechargeAck, msg == null ? "NULL" : msg.m_selrifenOrderID);
        ULogFile.sharedInstance.Log("GS2U_RequestRechargeAck: {0}", msg == null ? "NULL" : msg.m_selrifenOrderID);
        if (msg != null) {
            Locale.TextManager.GetText_S(Locale.TextDef.recharge_success);
            // On success the order id goes back to the platform, the shop seed is reset, the
            // recharge activity panel is refreshed, and gift states are queried again because a
            // purchase can use up a gift.
            PlatformInterface.payFeedback(msg.m_selrifenOrderID);
            Singleton<ShopManager>.Instance.ResetSeed();
            RechargeActivityPanel.RefreshGetAll();
            QueryGiftState();
        }        
    }

    //充值赠送返回包
    public static void OnRespRechargeHasGiftIDList(GS2U_RequestRechargeHasGiftIDListAck msg)
    {        
        // Taken gift ids are collected as a comma-terminated list for the final report, e.g. ids 3
        // and 7 give "3,7,".
        string s = "";
        
        if (s_rcData != null && msg != null && msg.m_confIDList != null)
        {
            if (msg.m_takenIDList != null)
            {
                for (int i = 0; i < msg.m_takenIDList.Count; ++i)
                {
                    s += msg.m_takenIDList[i] + ",";
                }
            }
            List<TPayData> rcData = null;
            // Only cash items get gift flags. An item has a gift when some config's pay money,
            // cast to int, equals its amount and that config's id is not among the taken ids. For
            // example, amount 300 with a config of pay money 300 and id 5 is flagged unless 5 was
            // taken. A null taken list counts as nothing taken.
            if(s_rcData.TryGetValue(TRechargeType.cash, out rcData))
            {
                for(int i=0; i<rcData.Count; ++i)
                {
                    var conf = msg.m_confIDList.Find(o => { return (int)o.m_payMoney == rcData[i].amount; });
                    rcData[i].hasGift = (conf != null && (msg.m_takenIDList == null || !msg.m_takenIDList.Exists(o => o == conf.m_id)));
                }
            }
            // An existing recharge panel redraws its items with the new flags; no panel is opened
            // here.
            RechargePanel rc = Common.UIManager.Instance.FindUISceneByType<RechargePanel>(false);
            if (rc)
            {
                rc.OnGetRechargeHasGiftIDList(msg);
            }
        }
        ReportEvent(TRechargeEvent.GS2U_RequestRechargeHasGiftIDListAck, "take id list:" + s);
    }

    //获取充值列表
    public static void GetPayData(TRechargeType type, OnRecvPayList call)
    {
        // Serves a category from the cache and calls the callback at once; otherwise it starts a
        // fetch and the callback fires later from OnGetPayList. Exceptions, including those from a
        // callback run at once, are reported instead of thrown.
        try
        {
            // all fans out over each concrete type from cash to other, giving the callback one
            // call per type; this relies on those enum values being contiguous (all itself lies
            // among them and is skipped).
            if(type == TRechargeType.all)
            {
                for (TRechargeType i = TRechargeType.cash; i <= TRechargeType.other; ++i)
                {
                    if (i != TRechargeType.all) GetPayData(i, call);                    
                }
            }
            else
            {
                List<TPayData> rcData = null;
                if (s_rcData == null || !s_rcData.TryGetValue(type, out rcData))
                {
                    RequestRechargeList(type, call);
                }
                else if (call != null)
                {
                    call(type, rcData);
                }
            }
        }
         catch (Exception exception)
        {
            LogUploader.LogHandler("Exception", StackTraceUtility.ExtractStringFromException(exception), LogType.Exception);
            CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(exception));
        }
    }

    //获取
    protected static void RequestRechargeList(TRechargeType type, OnRecvPayList call)
    {
        // Parks the callback and asks the platform for a fresh list. Callbacks for one category
        // add up in a single multicast delegate, so two requests made before the answer both run
        // when it arrives.
        if (s_rcData == null)
        {
            s_rcData = new Dictionary<TRechargeType, List<TPayData>>();
        }
        if(s_onRecvPayListCall.ContainsKey(type))
        {
            s_onRecvPayListCall[type] += call;
        }
        else
        {
            s_onRecvPayListCall.Add(type, call);
        }
        // Dropping the cached list makes the answer replace it; OnGetPayList only appends.
        if (s_rcData.ContainsKey(type))
        {
            s_rcData.Remove(type);
        }
        // Area and role details are sent to the platform before the request, but only while a
        // scene is active.
        PelnoTra.Scene sce = WorldState.activeScene;
        if (sce != null)
        {
            if (Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo != null)
            {
                PlatformInterface.SetAreaInfo(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.name);
            }
            var role = sce.GetLocalPlayer();
            if (role != null)
            {
                PlatformInterface.SetRoleInfo(role.GetProp_Name(), role.GetProp_RoleID(), role.GetProp_Career().ToString(),
                    (int)role.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce),
                    role.props.GetBaseProp<int>(RolebaseAttribute.Diamond),
                    role.GetProp_Level());
            }
        }
        // An empty category string asks for every category.
        PlatformInterface.GetPayList(true, type == TRechargeType.all ? "" :  type.ToString());
    }

    /// <summary>
    /// Drops cached lists so the next GetPayData fetches again; by default every category is
    /// cleared. Parked callbacks stay in place.
    /// </summary>
    public static void Clear(TRechargeType type = TRechargeType.all)
    {
        if(s_rcData != null)
        {
            if(type == TRechargeType.all)
            {
                s_rcData.Clear();
            }
            else
            {
                s_rcData.Remove(type);
            }
        }
    }

    //充值--第三

    public static void Pay(TPayData data)
    {
        // Refreshes the same area and role details as RequestRechargeList before paying.
        PelnoTra.Scene sce = WorldState.activeScene;
        if (sce != null)
        {
            if (Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo != null)
            {
                PlatformInterface.SetAreaInfo(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.name);
            }
            var role = sce.GetLocalPlayer();
            if (role != null)
            {
                PlatformInterface.SetRoleInfo(role.GetProp_Name(), role.GetProp_RoleID(), role.GetProp_Career().ToString(),
                    (int)role.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce),
                    role.props.GetBaseProp<int>(RolebaseAttribute.Diamond),
                    role.GetProp_Level());
            }
        }

        // A null item skips the purchase, though the role details above have already been sent.
        if(data != null)
        {
            string plat = "";
            string market = null;
            // The platform name is ios, android, or the RuntimePlatform enum name on anything
            // else, e.g. WindowsEditor.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                plat = "ios";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                plat = "android";
            }
            else
                plat = Application.platform.ToString();
            ReportEvent(TRechargeEvent.TryPay, data.item + "," + data.name);
            // Role values come from the persistent property store. Without a store, the numeric
            // values default to "0" and the guild name to empty. The server id is read from player
            // settings either way.
            PelnoTra.RolePropertyComponent tt = PelnoTra.LPersistentData.props;
            string money = tt == null ? "0" : tt.GetBaseProp<int>(RolebaseAttribute.Gold).ToString();
            string group_id = tt == null ? "" : tt.GetBaseProp<string>(RolebaseAttribute.GuildName);
            string roleid = tt == null ? "0" : tt.GetBaseProp<UInt64>(RolebaseAttribute.RoleID).ToString();
            string rolelvl = tt == null ? "0" : tt.GetBaseProp<int>(RolebaseAttribute.Level).ToString();
            string rolename = tt == null ? "0" : tt.GetBaseProp<string>(RolebaseAttribute.Name);
            string server_id = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
            string servername = tt == null ? "0" : tt.GetBaseProp<string>(RolebaseAttribute.ServerName);
            string vip = tt == null ? "0" : tt.GetBaseProp<int>(RolebaseAttribute.Vip).ToString();
            PlatformInterface.Pay(data.item, data.name, data.category, data.amount, data.discount_price, data.currency,
            plat, market, money, group_id, roleid, rolelvl, rolename, server_id, servername, vip);
        }
    }

    /// <summary>
    /// Buys a shop business item by its platform item id; a null item is logged and ignored.
    /// </summary>
    public static void RequstBuy(Business item, TRechargeType rechargeType = TRechargeType.all, bool useRechargePanel = false)
    {
        if (item == null)
        {
            Log("Business item is null!");
            return;
        }
        RequstBuy(item.m_platformItemID, rechargeType, useRechargePanel);
    }

    /// <summary>
    /// Fetches the pay list for the category, then either pays for the matching item directly or
    /// opens the recharge panel with the list. An empty product id is accepted only when the panel
    /// is used.
    /// </summary>
    public static void RequstBuy(string productID, TRechargeType rechargeType = TRechargeType.all, bool useRechargePanel = false)
    {
        if (string.IsNullOrEmpty(productID) && !useRechargePanel)
        {
            Log("ProductID is null!");
            return;
        }
        if(string.IsNullOrEmpty(productID) && useRechargePanel)
        {
            productID = "";
        }
        // With rechargeType all, this callback runs once per category, so the search or the panel
        // open can happen more than once.
        GetPayData(rechargeType, (TRechargeType type, List<TPayData> data) =>
        {
            Log("Start the flow of payment.");
            if (data == null)
            {
                Log("The list of payment: data == null!");
                return;
            }
            if (data.Count == 0)
            {
                Log("The list of payment: data.Count == 0!");
                return;
            }
            Log("business item id:" + productID);
            string tmp = "";
            if (!useRechargePanel)
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    Log("platform：" + data[i].item + " type：" + data[i].m_type);
                    // Both ids are wrapped in slashes before the containment test, so an item
                    // matches a whole slash-separated segment of the product id. Product
                    // "x/y/gem100" contains "/gem100/" and pays for item gem100, while item gem10
                    // does not match. Only the first match is paid.
                    tmp = "/" + data[i].item + "/";
                    if (("/" + productID + "/").Contains(tmp))
                    {
                        Log("Find the data for this payment in list of payment，ready to pay!");
                        Pay(data[i]);
                        return;
                    }
                }
            }
            else
            {
                Log("Open UIPanel of paymemt.");
                RechargePanel.Open(rechargeType, data);
            }
        });
    }

    private static void Log(string msg)
    {
        Debug.Log("RechargeData msg:::" + msg);
    }
}
