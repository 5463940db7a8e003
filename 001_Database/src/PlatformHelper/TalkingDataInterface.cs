/*
 * Connects game signals to the statistics wrappers and holds every report back on a censor login
 * server. InitTDListener starts the SDK once and subscribes handlers for task accept and complete,
 * copy map results, map changes, player death and currency events. The handlers turn config data
 * into mission ids with task_, fb_ and action_ prefixes and pass them to the tdga methods here.
 * Those methods return early on a censor login server and otherwise forward to
 * CPFCThirdStatistics.
 */
using Database;
using Common;
using Locale;
using PlatformHelper;

namespace PlatformHelper{
public static class TalkingDataInterface
{
    private const string KTalkingDataID = "YOUR_TALKINGDATA_APP_ID";
    /// <summary>
    /// Set only after every subscription is in place, so later InitTDListener calls return at once.
    /// </summary>
    private static bool _inited;

    /// <summary>
    /// Values are cast to int for tdgaSetGender.
    /// </summary>
    public enum GENDER
    {
        GENDER_MALE = 1,
        GENDER_FEMALE = 2,
        GENDER_UNKNOW = 0
    };

    public enum COINREWARD_TYPE
    {
        REWARD_CoinSourceMail = 1001,                   // 邮件战利品领取
        REWARD_CoinSourceOnLineGM = 1002,               // GM
        REWARD_CoinSourceTask = 1003,                   // 任务/战线
        REWARD_CoinSourceEquipResolve = 1004,           // 装备分解
        REWARD_CoinSourceUseItem = 1005,                // 道具使用
        REWARD_CoinSourceCopyMapReward = 1006,          // 副本结算
        REWARD_CoinSourceCreateRecycle = 1007,          // 角色捏脸
        REWARD_CoinSourceRecharge = 1008,               // 元宝充值
        REWARD_CoinSourceActivity = 1009,               // 活动
        REWARD_CoinSourceAchieve = 1010,                // 成就
    };

    /// <summary>
    /// Starts the SDK with the app id and platform name, then subscribes each handler. Removing
    /// each handler just before adding it stops this method from adding it twice.
    /// </summary>
    public static void InitTDListener()
    {
        if (_inited) return;

        CPFCThirdStatistics.tdgaOnStart(KTalkingDataID, Common.Singleton<global::LocalVersion>.Instance.platformName);

        //监听任务
        Game.Sig.mission.slot_AddNewAcceptTask -= OnAddNewAcceptTask;
        Game.Sig.mission.slot_AddNewAcceptTask += OnAddNewAcceptTask;
        Game.Sig.mission.slot_AddNewCompleteTask -= OnAddNewCompleteTask;
        Game.Sig.mission.slot_AddNewCompleteTask += OnAddNewCompleteTask;

        //监听副本
        Game.Sig.scene.slot_CopyMapResult -= OnCopyMapResult;
        Game.Sig.scene.slot_CopyMapResult += OnCopyMapResult;

        //监听死亡
        Game.Sig.CustomEvent.slot_PlayerDead_TalkingData -= OnPlayerDead;
        Game.Sig.CustomEvent.slot_PlayerDead_TalkingData += OnPlayerDead;

        // 监听货币流动
        Game.Sig.CustomEvent.slot_Currency_Statistics -= OnMonetaryStatistics;
        Game.Sig.CustomEvent.slot_Currency_Statistics += OnMonetaryStatistics;

        Game.Sig.scene.slot_ChangeMap -= OnAnyChangeMap;
        Game.Sig.scene.slot_ChangeMap += OnAnyChangeMap;

        _inited = true;
    }

    /// <summary>
    /// Every wrapper below follows this pattern: nothing is forwarded while the current login
    /// server is flagged as censor.
    /// </summary>
    public static void tdgaSetAccount(string accountId)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaSetAccount(accountId);
    }

    public static void tdgaSetAccountType()
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        // Sends the fixed value 8 whatever the account.
        CPFCThirdStatistics.tdgaSetAccountType(8);
    }

    public static void tdgaSetAccountName(string name)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaSetAccountName(name);
    }

    public static void tdgaSetLevel(int level)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaSetLevel(level);
    }
    
    public static void tdgaSetGender(GENDER gender)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaSetGender((int)gender);
    }

    public static void tdgaSetAge(int age)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaSetAge(age);
    }

    public static void tdgaSetGameServer(string gameServer)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaSetGameServer(gameServer);
    }

    public static void tdgaOnChargeRequest(string orderid, string iapid, double currencyamount, string currencytype, double virtualcurrencyamount, string paymenttype)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnChargeRequest(orderid, iapid, currencyamount, currencytype, virtualcurrencyamount, paymenttype);
    }

    public static void tdgaOnChargeSuccess(string orderid)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnChargeSuccess(orderid);
    }

    public static void tdgaOnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnPurchase(item, itemNumber, priceInVirtualCurrency);
    }

    public static void tdgaOnUse(string item, int itemNumber)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnUse(item, itemNumber);
    }

    public static void tdgaOnBegin(string missionId)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnBegin(missionId);
    }

    public static void tdgaOnCompleted(string missionId)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnCompleted(missionId);
    }

    public static void tdgaOnFailed(string missionId, string cause)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnFailed(missionId, cause);
    }

    public static void tdgaOnEvent(string eventId, string jsonEventData)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnEvent(eventId, jsonEventData);
    }

    public static void tdgaOnReward(double virtualCurrencyAmount, string reason)
    {
        if (Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor)
            return;
        CPFCThirdStatistics.tdgaOnReward(virtualCurrencyAmount, reason);
    }

    #region 自动统计映射

    /// <summary>
    /// Builds the id task_&lt;id&gt;_&lt;name&gt;, so id 1203 with name N gives task_1203_N. Begin
    /// and completion use the same format, so the two reports pair up; a task with no config is not
    /// reported.
    /// </summary>
    private static void OnAddNewAcceptTask(int missionID)
    {
        Cfgtask_new cfg = Cfgtask_new.Get(missionID);
        if (cfg != null)
        {
            tdgaOnBegin("task_" + missionID + "_" + cfg.task_name);
        }
    }

    private static void OnAddNewCompleteTask(int missionID)
    {
        Cfgtask_new cfg = Cfgtask_new.Get(missionID);
        if (cfg != null)
        {
            tdgaOnCompleted("task_" + missionID + "_" + cfg.task_name);
        }
    }

    /// <summary>
    /// Death and currency events are forwarded unchanged as custom events.
    /// </summary>
    private static void OnPlayerDead(string eventId, string jsonEventData)
    {
        tdgaOnEvent(eventId, jsonEventData);
    }

    private static void OnMonetaryStatistics(string eventId, string jsonEventData)
    {
        tdgaOnEvent(eventId, jsonEventData);
    }
    #endregion

    #region 地图相关统计
    /// <summary>
    /// Copy maps start an fb_ mission, which OnCopyMapResult completes with the same id. Play maps
    /// and Planes maps of subtype 2 start an action_ mission, and any other map sends nothing.
    /// </summary>
    private static void OnAnyChangeMap(Cfgmapsetting map)
    {
        if (map.GetMapType() == TMapType.Copy)
        {
            tdgaOnBegin("fb_" + map.id.ToString() + "_" + map.desc);
        }
        else if (map.GetMapType() == TMapType.PlayMap)
        {
            tdgaOnBegin("action_" + map.id.ToString() + "_" + map.desc);
        }
        else if (map.GetMapType() == TMapType.Planes && map.subtype == 2)
        {
            tdgaOnBegin("action_" + map.id.ToString() + "_" + map.desc);
        }
    }

    /// <summary>
    /// Completes the fb_ id that OnAnyChangeMap started for the same map.
    /// </summary>
    private static void OnCopyMapResult(Cfgmapsetting map)
    {
        tdgaOnCompleted("fb_" + map.id.ToString() + "_" + map.desc);
    }
    #endregion

    private static void Log(string msg)
    {
        ULogFile.sharedInstance.LogEx("RunningLog", msg);
    }

    private static void LogToFile(string msg)
    {
        ULogFile.sharedInstance.LogEx("RunningLog", msg);
    }

    private static void LogErrorToFile(string msg)
    {
        ULogFile.sharedInstance.LogErrorEx("RunningLog", msg);
    }
}
}
