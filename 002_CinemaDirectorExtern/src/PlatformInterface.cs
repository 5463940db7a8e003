/*
 * Bridges the game to a native Android layer through the current Unity activity. Static methods
 * call native methods by name through callSdkApi and its typed variants, which log and swallow any
 * exception and return a fallback value. Results come back as string messages to the instance
 * handlers, which log them and pass them on to the public static callbacks that game code assigns.
 * Progress marks are queued with LogMark and sent one at a time from Update, so they only leave
 * while a PlatformInterface component is updating. Permission results arrive as pipe-separated
 * messages and go to subscribers of eventPermissionRequest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlatformInterface : MonoBehaviour
{
    /// <summary>
    /// Signature shared by every callback_ field; msg is the raw string that arrived, passed on
    /// unparsed.
    /// </summary>
    public delegate void VoidCallback(string msg);
    public static VoidCallback callback_GetPayList; //得到充值列表
    public static VoidCallback callback_onLoginSuccess;
    public static VoidCallback callback_onLoginFailed;
    public static VoidCallback callback_onGetNoticeSuccess;
    public static VoidCallback callback_onLogout;
    public static VoidCallback callback_onGetPayListSuccess;
    public static VoidCallback callback_onSuccess;
    public static VoidCallback callback_onFail;
    public static VoidCallback callback_onCancel;
    public static VoidCallback callback_onGetServerListSuccess;
    public static VoidCallback callback_onGetServerListFail;
    public static VoidCallback callback_onKeyEvent;
    public static VoidCallback callback_onResume;

    /// <summary>
    /// Marks already accepted by the native side; LogMark consults it, so each mark number is sent
    /// successfully at most once while these static lists live.
    /// </summary>
    static List<int> listLogMark = new List<int>();
    /// <summary>
    /// FIFO queue of marks awaiting sending; only its head is sent, and it stays at the head until
    /// the native call returns 1.
    /// </summary>
    static List<int> listWaitLogMark = new List<int>();

    #region 权限相关
    public static readonly string AndroidPermission_Camera = "android.permission.CAMERA";
    public static readonly string AndroidPermission_Location = "android.permission.ACCESS_FINE_LOCATION";
    public static readonly string AndroidPermission_RecordAudio = "android.permission.RECORD_AUDIO";
    public static readonly string AndroidPermission_ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";

    public delegate void BoolCallback(bool value, string msg, string mark);
    static BoolCallback callback_onPermissionRequest;
    /// <summary>
    /// Custom accessors over the private delegate. Combining onto null already yields the handler,
    /// so both add branches end in the same state, and remove is skipped while no handler is set.
    /// </summary>
    public static event BoolCallback eventPermissionRequest
    {
        add
        {
            if (callback_onPermissionRequest == null)
            {
                callback_onPermissionRequest = value;
            }
            else
            {
                callback_onPermissionRequest += value;
            }
        }
        remove
        {
            if (callback_onPermissionRequest != null)
            {
                callback_onPermissionRequest -= value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Looks up UnityPlayer.currentActivity and invokes apiName on it with args; the
    /// AndroidJavaClass is disposed by using. Any exception, such as a missing method, is logged
    /// and swallowed, so callers get no signal of failure.
    /// </summary>
    public static void callSdkApi(string apiName, params object[] args)
    {
        try
        {
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                if (jo == null)
                {
                    return;
                }

                AndroidJavaObject obj = jo.GetStatic<AndroidJavaObject>("currentActivity");
                if (obj != null)
                {
                    obj.Call(apiName, args);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }
    /// <summary>
    /// Same lookup as callSdkApi but reads a Java String result; any failure, including a null
    /// activity, yields string.Empty, so callers cannot tell an empty answer from a failed call.
    /// </summary>
    public static string callSdkApiWithReturn(string apiName, params object[] args)
    {
        try
        {
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                if (jo == null)
                {
                    return string.Empty;
                }

                AndroidJavaObject obj = jo.GetStatic<AndroidJavaObject>("currentActivity");
                if (obj != null)
                {
                    return obj.Call<string>(apiName, args);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return string.Empty;
    }
    /// <summary>
    /// Int variant: -2 when the class handle is null, -1 when the activity is null or the call
    /// throws, otherwise the native result; DoLogMark treats everything but 1 as failure.
    /// </summary>
    public static int callSdkApiWithIntReturn(string apiName, params object[] args)
    {
        try
        {
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                if (jo == null)
                {
                    return -2;
                }

                AndroidJavaObject obj = jo.GetStatic<AndroidJavaObject>("currentActivity");
                if (obj != null)
                {
                    return obj.Call<int>(apiName, args);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return -1;
    }
    /// <summary>
    /// Float variant with the same -2 and -1 fallbacks; CustomSplashGetLiveTime hands these
    /// straight to its caller.
    /// </summary>
    public static float callSdkApiWithFloatReturn(string apiName, params object[] args)
    {
        try
        {
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                if (jo == null)
                {
                    return -2;
                }

                AndroidJavaObject obj = jo.GetStatic<AndroidJavaObject>("currentActivity");
                if (obj != null)
                {
                    return obj.Call<float>(apiName, args);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return -1;
    }

    /// <summary>
    /// Queues a mark unless it was already sent or is already waiting. Example: LogMark(14) twice
    /// leaves a single 14 in the queue, and after 14 has been sent a further call adds nothing.
    /// </summary>
    public static void LogMark(int pointSign)
    {
        if (listLogMark.Contains(pointSign) || listWaitLogMark.Contains(pointSign))
        {
            return;
        }

        listWaitLogMark.Add(pointSign);
    }

    /// <summary>
    /// Marks named by their step. The other marks are sent by number (1 init, 14 login, 19 role
    /// created, 20 first map); no caller or table gives this one's number: 15, the first after login.
    /// </summary>
    public enum LogMarkType
    {
        LM_EnterGame = 15,
    }

    /// <summary>
    /// Typed overload that queues the enum's numeric value, so LM_EnterGame queues 15 through the
    /// same de-duplication.
    /// </summary>
    public static void LogMark(LogMarkType type)
    {
        LogMark((int)type);
    }

    /// <summary>
    /// Sends only the queue head, so listWaitLogMark must not be empty; Update checks this before
    /// calling. The head moves to listLogMark only when the native call returns 1. Any other
    /// result, including the -1 from a caught exception, keeps it at the head for the next try.
    /// </summary>
    public static void DoLogMark()
    {
        string uid = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
        // A missing uid becomes the literal "null", so the native call gets three non-empty
        // strings.
        if (string.IsNullOrEmpty(uid))
        {
            uid = "null";
        }
        // Milliseconds since the app started, unaffected by time scale, not a wall-clock time;
        // e.g. 12.3456 s becomes "12345".
        string timestamp = ((int)(Time.unscaledTime * 1000)).ToString();
        int isSuccess = callSdkApiWithIntReturn("doLogMark", listWaitLogMark[0].ToString(), uid, timestamp);
        if (isSuccess == 1)
        {
            listLogMark.Add(listWaitLogMark[0]);
            listWaitLogMark.RemoveAt(0);
        }
    }

    /// <summary>
    /// Countdown in seconds, held per instance while both lists are static and shared, so each
    /// active component sends at most one mark per second.
    /// </summary>
    float logMarkDelta = 1;
    private void Update()
    {
        if (listWaitLogMark.Count <= 0)
            return;

        // The countdown runs only while marks wait, so a mark queued after an idle spell waits
        // about one second before its first attempt.
        logMarkDelta -= Time.deltaTime;
        if (logMarkDelta > 0)
            return;
        // Reset before sending, so a failed send is retried a second later rather than every
        // frame.
        logMarkDelta = 1;
        DoLogMark();
    }

    public static void initThirdSdk()
    {
    }

    public static void Login()
    {
        // Queues mark 14 as soon as login starts, before any login result arrives.
        callSdkApi("doLogin");

        LogMark(14);
    }

    public static void ReqNotice(string type)
    {
        string uid = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
        if (string.IsNullOrEmpty(uid))
        {
            // Unlike DoLogMark, a missing uid becomes "0" here.
            uid = "0";
        }
        callSdkApi("doGetNotice", type, uid);
    }

    public static void Logout()
    {
        callSdkApi("doLogout");
    }

    public static int Exit()
    {
        callSdkApi("doExit");
        // Returns 1 whatever the native exit call does.
        return 1;
    }

    public static void GetServerList(string white_key = "")
    {
        // The empty default is still passed to the native method as an argument.
        callSdkApi("doGetServerList", white_key);
    }

    public static void Pay(string itemid, string itemName, string type, int num, float money,string currency,string extData,string exData2,
        string GameGoldBalance, string GameUnionName, string RoleId, string RoleLevel,
        string RoleName, string ServerId, string ServerName, string VipLevel)
    {
        // Only the item fields are logged; the role and server fields are not.
        string logSign = String.Format("Pay id = {0}, name = {1},  type = {2},  num = {3},  money = {4}, currency = {5} ,  ex = {6}, ex2 = {7}",
            itemid, itemName, type, num, money, currency, extData, exData2);
        Debug.Log(logSign);

        // Role and server fields go first, then the item fields, and Java arguments bind by
        // position, so this order must not change. money is formatted with the invariant culture,
        // so 6.5 becomes "6.5" even where the device locale writes "6,5"; num goes over as an int,
        // not a string.
        callSdkApi("doPay", GameGoldBalance, GameUnionName, RoleId, RoleLevel,
        RoleName, ServerId, ServerName, VipLevel, type, itemid, itemName, num, money.ToString(System.Globalization.CultureInfo.InvariantCulture), currency, extData, exData2);
    }

    public static void GetPayList(bool isStrangeRefresh, string category)
    {
        Debug.Log("GetPayList:" + category);
        // isStrangeRefresh goes over as a boolean, not a string.
        callSdkApi("doGetPayList", isStrangeRefresh, category);
    }

    public static int GetExitUI()
    {
        return callSdkApiWithIntReturn("GetExitUI");
    }

    public static void CreatRoleEvent(string role_name, string role_id, string serverno,
        string server_name, string role_creat_time, string role_upgrade_time)
    {
        // Fields a new role lacks get fixed values: level "0", VIP "1", balances "0" and an empty
        // union name.
        string role_level = "0";
        string role_recharge_balance = "0";
        string role_gameunion_name = string.Empty;
        string role_vip_level = "1";
        string role_gamegold_balance = "0";

        // The call lists role_id first, which differs from this method's parameter order;
        // arguments are positional.
        callSdkApi("CreatRoleEvent", role_id, serverno, server_name, role_name, role_level, role_gameunion_name, role_gamegold_balance, role_vip_level,
            role_creat_time, role_upgrade_time, role_recharge_balance);
    }
    public static void LoginEvent(string serverno)
    {
        callSdkApi("LoginEvent", serverno);
    }

    public static void RoleLevelUpEvent(int level, string serverno, string role_id, string role_name,
        string server_name, string role_gamegold_balance, string role_gameunion_name, string role_vip_level,
        string role_creat_time, string role_upgrade_time, string role_recharge_balance)
    {
        // level is converted to a string and serverno placed first; every other field is forwarded
        // as given.
        callSdkApi("RoleLevelUpEvent", serverno, level.ToString(), role_id, role_name, server_name, role_gamegold_balance, role_gameunion_name,
            role_vip_level, role_creat_time, role_upgrade_time, role_recharge_balance);
    }
    public static void Server_RoleEvent(string serverno, string role_level, string role_id, string role_name,
        string server_name, string role_gamegold_balance, string role_gameunion_name, string role_vip_level,
        string role_creat_time, string role_upgrade_time, string role_recharge_balance)
    {
        // Same fields as RoleLevelUpEvent in another order, led by role_id. All are strings, so
        // swapping two of them still compiles but sends them to the wrong native parameters.
        callSdkApi("Server_RoleEvent", role_id, role_level, role_name, role_gameunion_name, role_vip_level, serverno,
            server_name, role_gamegold_balance, role_creat_time, role_upgrade_time, role_recharge_balance);
    }

    public static void getOrderList(string serverId, string roleId)
    {
    }

    public static void payFeedback(string billNo)
    {
    }
    public static void SetAreaInfo(string areaID, string areaName)
    {
    }

    public static void SetRoleInfo(string roleName, string roleID, string Profession, int Power, int Gold, int level)
    {
    }

    public static void SetGameUnionName(string name)
    {
    }

    public static void SetGameGoldBalance(int gold)
    {
    }

    public static int GetPlatformID()
    {
        // Parses the string returned by doGetPlatformID as an int.
        return int.Parse(callSdkApiWithReturn("doGetPlatformID"));
    }

    public static string GetPlatformName()
    {
        // Returns string.Empty when the native call fails, per callSdkApiWithReturn.
        return callSdkApiWithReturn("doGetPlatformType");
    }

    public static string GetEveData()
    {
        return callSdkApiWithReturn("doGetEveData");
    }

    public static string GetClientId()
    {
        return callSdkApiWithReturn("doGetClientId");
    }

    public static bool IsSupportUserCenter()
    {
        return false;
    }

    void onInitSuccess(string msg)
    {
        Debug.Log("onInitSuccess:" + msg);
        // Mark 1 is queued only on an init success; onInitFailure queues nothing.
        LogMark(1);
    }

    void onInitFailure(string msg)
    {
        Debug.Log("onInitFailure:" + msg);
    }

    void onLoginSuccess(string msg)
    {
        // This handler and those below take one string. Each forwards msg unchanged to its static
        // callback only when one is assigned, so with no callback set the result is merely logged
        // or dropped.
        Debug.Log("LoginSuccessCallback   " + msg);
        if (callback_onLoginSuccess != null)
            callback_onLoginSuccess(msg);
    }

    void onLoginCancel(string msg)
    {
        // A login cancel is only logged; no callback is raised.
        Debug.Log("PlatformLogin : LoginCancel Msg : " + msg);
    }

    void onLoginFailed(string msg)
    {
        Debug.LogError("onLoginFailed:" + msg);
        if (callback_onLoginFailed != null)
            callback_onLoginFailed(msg);
    }

    void onGetNoticeSuccess(string msg)
    {
        if (callback_onGetNoticeSuccess != null)
            callback_onGetNoticeSuccess(msg);
    }

    void onGetNoticeFailed(string msg)
    {
        Debug.LogError("onGetNoticeFailed:" + msg);
    }

    void onLogout(string msg)
    {
        Debug.Log("PlatformToGameLogout");
        if (callback_onLogout != null)
            callback_onLogout(msg);
    }

    void onGetPayListSuccess(string msg)
    {
        Debug.Log(msg);
        if (callback_onGetPayListSuccess != null)
            callback_onGetPayListSuccess(msg);
    }

    void onGetPayListFail(string msg)
    {
        Debug.Log(msg);
    }

    void onSuccess(string msg)
    {
        // Payment results: success, failure and cancel each log the raw message under the same
        // prefix and raise their own callback.
        Debug.Log("payCallback   " + msg);
        if (callback_onSuccess != null)
            callback_onSuccess(msg);
    }

    void onFail(string msg)
    {
        Debug.Log("payCallback   " + msg);
        if (callback_onFail != null)
            callback_onFail(msg);
    }

    void onCancel(string msg)
    {
        Debug.Log("payCallback   " + msg);
        if (callback_onCancel != null)
            callback_onCancel(msg);
    }

    void onGameExit(string msg)
    {
        Debug.Log("onGameExit:" + msg);
    }

    void onGetServerListSuccess(string msg)
    {
        if (callback_onGetServerListSuccess != null)
            callback_onGetServerListSuccess(msg);
    }

    void onGetServerListFail(string msg)
    {
        Debug.Log("onGetServerListFail:" + msg);
        if (callback_onGetServerListFail != null)
            callback_onGetServerListFail(msg);
    }

    void onKeyEvent(string msg)
    {
        if (callback_onKeyEvent != null)
            callback_onKeyEvent(msg);
    }

    void onResume(string msg)
    {
        if (callback_onResume != null)
            callback_onResume(msg);
    }

    //一次最多请求一个权限
    void OnPermissionRequest(string msg)
    {
        // Expects three fields joined by "|", e.g. "A|true|m", which raises (true, "A", "m").
        // Empty pieces are dropped by the split, so a message with an empty field has fewer than
        // three parts and is ignored.
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }

        string[] array = msg.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
        if (array == null)
        {
            return;
        }

        if (array.Length != 3)
        {
            return;
        }

        if (callback_onPermissionRequest != null)
        {
            // Any second field other than exactly "true" counts as false, including "True".
            callback_onPermissionRequest(array[1] == "true", array[0], array[2]);
        }
    }

    public static void OpenGameCenter()
    {
    }

    public static void JoinTalkRoom(int type, string roomID, string roleId)
    {
        // The voice-room calls below log their arguments at error level and forward them by name;
        // bool and int arguments go over as Java booleans and ints.
        Debug.LogError("C#Begin******JoinTalkRoom:" + type + "," + roomID + "," + roleId);
        callSdkApi("JoinTalkRoom", type, roomID, roleId);
    }
    public static void LeaveTalkRoom()
    {
        Debug.LogError("C#Begin******LeaveTalkRoom:");
        callSdkApi("LeaveTalkRoom");
    }

    public static void SetMicrophone(bool open)
    {
        Debug.LogError("C#Begin******SetMicrophone:" + open);
        callSdkApi("SetMicrophone", open);
    }

    public static void SetOtherMicrophone(string userID, bool open)
    {
        Debug.LogError("C#Begin******SetOtherMicrophone:" + userID + "," + open);
        callSdkApi("SetOtherMicrophone", userID, open);
    }

    public static void SetSpeaker(bool open)
    {
        Debug.LogError("C#Begin******SetSpeaker:" + open);
        callSdkApi("SetSpeaker", open);
    }

    public static void SetOtherSpeaker(string userID, bool open)
    {
        Debug.LogError("C#Begin******SetOtherSpeaker:" + userID + "," + open);
        callSdkApi("SetOtherSpeaker", userID, open);
    }
    public static void SetLiveVol(int vol)
    {
        Debug.LogError("C#Begin******SetLiveVol:" + vol);
        callSdkApi("SetLiveVol", vol);
    }
    public static void SetBGMVol(int vol)
    {
        Debug.LogError("C#Begin******SetBGMVol:" + vol);
        callSdkApi("SetBGMVol", vol);
    }
    public static void PlayBMG(string path, bool repat, int mode)
    {
        Debug.LogError("C#Begin******PlayBMG:" + path + "," + repat + "," + mode);
        callSdkApi("PlayBMG", path, repat, mode);
    }

    public static void StopPlayBMG()
    {
        Debug.LogError("C#Begin******StopPlayBMG:");
        callSdkApi("StopPlayBMG");
    }
    /// <summary>
    /// 设置麦克风监听返听
    /// </summary>
    public static void SetMicBypassToSpeaker(bool flag)
    {
        Debug.LogError("C#Begin******SetMicBypassToSpeaker:" + flag);
        callSdkApi("SetMicBypassToSpeaker", flag);
    }
    public static void SetVolDelay(int delay)
    {
        Debug.LogError("C#Begin******SetVolDelay:" + delay);
        callSdkApi("SetVolDelay", delay);
    }

    public static void SetOtherShield(string userID, bool shield)
    {
        Debug.LogError("C#Begin******SetOtherShield:" + userID + "," + shield);
        callSdkApi("SetOtherShield", userID, shield);
    }

    public static void SetUserNet(bool open)
    {
        Debug.LogError("C#Begin******SetUserNet:" + open);
        callSdkApi("SetUserNet", open);
    }

    public static void PauseVoice()
    {
        Debug.LogError("C#Begin******PauseVoice:");
        callSdkApi("PauseVoice");
    }
    public static void ResumeVoice()
    {
        Debug.LogError("C#Begin******ResumeVoice:");
        callSdkApi("ResumeVoice");
    }

    public void OnJoinTalkRoomFail(string info)
    {
        Debug.LogError("C#Callback******JoinTalkRoomFail" + info);
    }
    public void OnBGMPlayOver(string info)
    {
        Debug.LogError("C#Callback******OnBGMPlayOver" + info);
    }
    //talk列表
    public void OnTalkRoomMember(string info)
    {
        Debug.LogError("C#Callback******OnTalkRoomMember" + info);
        if (info != null)
        {
            string[] infoArray = info.Split(',');
            for (int i = 0; i < infoArray.Length; i++)
            {
            }
        }
    }
    //talk状态变化
    public void OnTalkRoomMemberStatus(string info)
    {
        Debug.LogError("C#Callback******OnTalkRoomMemberStatus" + info);
        if (info != null)
        {
            string[] infoArray = info.Split(',');
            // Expects at least three comma-separated fields, the first and third numeric; fewer
            // fields or a non-number throws here, as no try block guards this handler.
            int uin = int.Parse(infoArray[0]);
            string type = ((string)infoArray[1]).ToString();
            int status = int.Parse(infoArray[2]);

        }
    }
    public static void LoginIM(string psw, string roleId)
    {
    }
    public void OnLoginIM(string info)
    {

    }
    public void OnJoinIMRoom(string info)
    {
        Debug.LogError("C#Callback******OnJoinIMRoom:" + info);
    }

    public static void StartRecord(string revId, int type)
    {
    }

    public static void CancelRecord()
    {
    }

    public static void StopRecordSend()
    {
    }
    public void OnSendVoiceMessage(string info)
    {
        Debug.LogError("C#Callback******OnSendVoiceMessage:" + info);
        if (info != null)
        {
            // Expects "id,userId,path,seconds": id must parse as a long and seconds as an int. A
            // nonzero id sends path to PlaySelfVoiceMessage; a zero id does nothing further.
            string[] infoArray = info.Split(',');
            long recMesId = long.Parse(infoArray[0]);
            string userId = ((string)infoArray[1]).ToString();
            string path = ((string)infoArray[2]).ToString();
            int sec = int.Parse(infoArray[3]);
            if (recMesId != 0)
            {
                //说完话，自己播放
                PlaySelfVoiceMessage(path);
            }
            else
            {

            }
        }
    }
    public static void SentTxtMessage(string revId, int type, string content)
    {
        Debug.LogError("C#Begin******SentTxtMessage:" + revId + "," + type + "," + content);
        // content is sent verbatim, and type as an int.
        callSdkApi("SentTxtMessage", revId, type, content);
    }
    public void OnSentTxtMessage(string info)
    {
        Debug.LogError("C#Callback******OnSentTxtMessage:" + info);
    }
    public static void DownloadVoiceMessage(long recMesId, string path)
    {
    }

    public void OnDownloadVoiceMessage(string info)
    {
        Debug.LogError("C#Callback******OnDownloadVoiceMessage:" + info);
    }
    public static void PlaySelfVoiceMessage(string path)
    {
    }
    public static void LeaveIMRoom(string roomId)
    {
    }
    public void OnLeaveIMRoom(string info)
    {
        Debug.LogError("C#Callback******OnLeaveIMRoom:" + info);
    }
    public static void ExitIMAndTalk()
    {
    }
    public void OnReceiveVoiceMessage(string info)
    {

    }

    public void OnReceiveTxtMessage(string info)
    {
        Debug.LogError("C#Callback******OnReceiveTxtMessage:" + info);
    }
    //===========高德地图SKD
    public static void AMapCall(string apiName, params object[] args)
    {
        try
        {
            // Calls the plugin class's static Instance method to get the target object, instead of
            // using the activity as callSdkApi does; errors are logged and swallowed.
            using (AndroidJavaClass jo = new AndroidJavaClass("com.velbedor.bramero.AMapPlugin"))
            {
                if (jo == null)
                {
                    return;
                }

                AndroidJavaObject obj = jo.CallStatic<AndroidJavaObject>("Instance");
                if (obj != null)
                {
                    obj.Call(apiName, args);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }

    /// <summary>
    /// Generic return variant: any failure yields default(T), i.e. null for strings and 0 or false
    /// for value types, which looks the same as a real result of that value.
    /// </summary>
    public static T AMapCallWithReturn<T>(string apiName, params object[] args)
    {
        try
        {
            using (AndroidJavaClass jo = new AndroidJavaClass("com.velbedor.bramero.AMapPlugin"))
            {
                if (jo == null)
                {
                    return default(T);
                }

                AndroidJavaObject obj = jo.CallStatic<AndroidJavaObject>("Instance");
                if (obj != null)
                {
                    return obj.Call<T>(apiName, args);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
        return default(T);
    }

    //保存图片到相册
    public static void SavePicToGallery(string absolutionPath, string name, string description = "")
    {
        // description defaults to empty but is still passed, so the native method always receives
        // three arguments.
        callSdkApi("SavePicToGallery", absolutionPath, name, description);
    }

    public static void SharePicToWechat(string absolutionPath, string content = "")
    {
        callSdkApi("SharePicToWechat", absolutionPath, content);
    }

    public static float CustomSplashGetLiveTime()
    {
        // The -1 and -2 values come from the fallbacks of callSdkApiWithFloatReturn when the call
        // fails.
        return callSdkApiWithFloatReturn("CustomSplashGetLiveTime");
    }
    public static void CustomSplashFinish()
    {
        callSdkApi("CustomSplashFinish");
    }

    #region 权限相关
    public static void AddRequestPermissionEvent(BoolCallback cb)
    {
        // Thin wrappers over eventPermissionRequest; removing a handler that was never added
        // leaves the delegate unchanged.
        eventPermissionRequest += cb;
    }
    public static void RemoveRequestPermissionEvent(BoolCallback cb)
    {
        eventPermissionRequest -= cb;
    }

    public static void RequestPermission(string permission, string mark)
    {
        // Sends permission and mark by name and returns nothing; permission results reach
        // subscribers only through OnPermissionRequest.
        callSdkApi("RequestPermission", permission, mark);
    }
    #endregion
}
