/*
 * Wraps the YIM messaging SDK as a singleton behind IVoicePlugin, for recording, sending and
 * receiving voice messages in chat rooms and private chats. Construction clears the local voice
 * folder, registers this object as the SDK's listener, reads the app key and secret from the
 * Android activity metadata and initializes the SDK. Init logs in, and a successful login joins
 * the default room. Outgoing audio is tracked by one shared request id and finished through stored
 * one-shot callbacks. Incoming voice messages are downloaded to numbered files and then passed to
 * VoiceMsg subscribers on a coroutine.
 */
using YIMEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class VoicePlugin : Common.CommonHelper.SimpleSingleton<VoicePlugin>,IVoicePlugin, LoginListen, ChatRoomListen, DownloadListen, ContactListen, MessageListen, LocationListen, AudioPlayListen, NoticeListen
{
    private string accountName;
    private string chatRoom;
    /// <summary>
    /// The SDK fills in this request id on each SendAudioMessage; send events are handled only when
    /// they carry the latest id, so a new recording replaces the previous one.
    /// </summary>
    private ulong msgRequestID;
    private bool voiceplugin_record_status = false;
    /// <summary>
    /// Pending join and leave callbacks, at most one per channel name; each is removed when the SDK
    /// reports the result.
    /// </summary>
    private Dictionary<string, Action<string, bool>> joinChatChannelCBList = new Dictionary<string, Action<string, bool>>();
    private Dictionary<string, Action<string, bool>> leaveChatChannelCBList = new Dictionary<string, Action<string, bool>>();
    /// <summary>
    /// Suffix for downloaded voice file names; goes up by one for each received voice message.
    /// </summary>
    private ulong revMsgCount = 0;
    /// <summary>
    /// Each of these holds one pending action that is set to null after it runs; a later call
    /// overwrites an earlier pending one.
    /// </summary>
    private Action<string> voiceConvertToTextCB;
    private Action<string, string, int, bool> speakOverCB;
    private Action<string, bool> blockCB;
    VoiceMessage voicemessage;
    /// <summary>
    /// Gives access to the singleton through its interface, because the IVoicePlugin members are
    /// implemented explicitly.
    /// </summary>
    public static IVoicePlugin Interface
    {
        get { return Common.CommonHelper.SimpleSingleton<VoicePlugin>.Instance; }
    }

    protected override void Constructor()
    {
        base.Constructor();
        ClearRestorePath();
        IMAPI.Instance().SetLoginListen(this);
        IMAPI.Instance().SetMessageListen(this);
        IMAPI.Instance().SetChatRoomListen(this);
        IMAPI.Instance().SetDownloadListen(this);
        IMAPI.Instance().SetContactListen(this);
        IMAPI.Instance().SetAudioPlayListen(this);
        IMAPI.Instance().SetLocationListen(this);
        IMAPI.Instance().SetLoginListen(this);

        // These values are replaced below by the YIMAppKey and YIMAppSecretKey entries of the
        // current activity's metadata bundle, read through the Android Java bridge, so this path
        // needs an Android player.
        string appKey = @"<YIM_APP_KEY>";
        string appSecret = @"<YIM_APP_SECRET>";
        
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appInfo = pm.Call<AndroidJavaObject>("getActivityInfo", currentActivity.Call<AndroidJavaObject>("getComponentName"), 128);
        AndroidJavaObject bundle = appInfo.Get<AndroidJavaObject>("metaData");
        appKey = bundle.Call<String>("getString", "YIMAppKey");
        appSecret = bundle.Call<String>("getString", "YIMAppSecretKey");

        // Recognition language and server zone are set before Init is called.
        IMAPI.Instance().SetSpeechRecognizeLanguage(SpeechLanguage.SPEECHLANG_TRADITIONAL);
        IMAPI.Instance().SetServerZone(ServerZone.HongKong);
        IMAPI.Instance().Init(appKey, appSecret);

    }
    /// <summary>
    /// Leaves the default room, logs out and clears the SDK's audio cache.
    /// </summary>
    protected override void Destructor()
    {
        base.Destructor();
        IMAPI.Instance().LeaveChatRoom(chatRoom);
        IMAPI.Instance().Logout();
        IMAPI.Instance().ClearAudioCachePath();
    }
    /// <summary>
    /// The default room name is set before logging in, because OnLogin joins that room.
    /// </summary>
    void IVoicePlugin.Init(string name)
    {
        chatRoom = "JalranorGameChatRoom@@@<CHAT_ROOM_KEY>";
        IMAPI.Instance().Login(name, "<YIM_LOGIN_TOKEN>", "");
    }

    /// <summary>
    /// Records toward the default room; the stop call stores the action that gets the recognized
    /// text once OnStartSendAudioMessage reports success.
    /// </summary>
    void IVoicePlugin.VoiceConvertToText_StartSpeak()
    {
        voiceplugin_record_status = true;
        IMAPI.Instance().SendAudioMessage(chatRoom, ChatType.RoomChat, ref msgRequestID);
    }

    void IVoicePlugin.VoiceConvertToText_StopSpeak(Action<string> action)
    {
        voiceplugin_record_status = false;
        IMAPI.Instance().StopAudioMessage();
        voiceConvertToTextCB = action;
    }
    /// <summary>
    /// Set true by each start call and false by each stop call.
    /// </summary>
    bool IVoicePlugin.VoiceConvertToText_Status
    {
        get { return voiceplugin_record_status; }
    }

    /// <summary>
    /// A null callback makes the call do nothing. An empty name, or a name already waiting for a
    /// result, fails at once through the callback; otherwise the callback waits in
    /// joinChatChannelCBList until OnJoinRoom.
    /// </summary>
    void IVoicePlugin.JoinChatChannel(string chatChannel, Action<string, bool> callback)
    {
        if (callback == null)
            return;
        if (string.IsNullOrEmpty(chatChannel))
        {
            callback(chatChannel, false);
            return;
        }
        if (joinChatChannelCBList.ContainsKey(chatChannel))
        {
            Debug.LogWarning("重复加入聊天室");
            callback(chatChannel, false);
            return;
        }
        joinChatChannelCBList.Add(chatChannel, callback);
        IMAPI.Instance().JoinChatRoom(chatChannel);
    }

    /// <summary>
    /// Same rules as joining: a null callback does nothing, and an empty or already pending name
    /// fails at once; otherwise the callback waits in leaveChatChannelCBList until OnLeaveRoom.
    /// </summary>
    void IVoicePlugin.LeaveChatChannel(string chatChannel, Action<string, bool> callback)
    {
        if (callback == null)
            return;
        if (string.IsNullOrEmpty(chatChannel))
        {
            callback(chatChannel, false);
            return;
        }
        if (leaveChatChannelCBList.ContainsKey(chatChannel))
        {
            callback(chatChannel, false);
            return;
        }
        leaveChatChannelCBList.Add(chatChannel, callback);
        IMAPI.Instance().LeaveChatRoom(chatChannel);
    }

    void IVoicePlugin.StartSpeak_ChatChannel(string chatChannel)
    {
        if (string.IsNullOrEmpty(chatChannel))
            return;
        voiceplugin_record_status = true;
        IMAPI.Instance().SendAudioMessage(chatChannel, ChatType.RoomChat, ref msgRequestID);
    }

    /// <summary>
    /// Stops recording and, if a callback is given, stores it for OnStartSendAudioMessage; with a
    /// null callback, any callback stored earlier stays in place.
    /// </summary>
    void IVoicePlugin.EndSpeak_ChatChannel(Action<string, string, int, bool> callback)
    {
        voiceplugin_record_status = false;
        IMAPI.Instance().StopAudioMessage();
        if (callback == null)
            return;
        speakOverCB = callback;
    }

    void IVoicePlugin.StartSpeak_PrivateChat(string userID)
    {
        if (string.IsNullOrEmpty(userID))
            return;
        voiceplugin_record_status = true;
        IMAPI.Instance().SendAudioMessage(userID, ChatType.PrivateChat, ref msgRequestID);
    }

    void IVoicePlugin.EndSpeak_PrivateChat(Action<string, string, int, bool> callback)
    {
        voiceplugin_record_status = false;
        IMAPI.Instance().StopAudioMessage();
        if (callback == null)
            return;
        speakOverCB = callback;
    }

    void IVoicePlugin.CancelSpeak()
    {
        IMAPI.Instance().CancleAudioMessage();
    }

    void IVoicePlugin.SetVolume(float volume)
    {
        IMAPI.Instance().SetVolume(volume);
    }

    /// <summary>
    /// The callback is stored only when the SDK accepts the request, so OnBlockUser reports for
    /// this call; a rejected request reports nothing and drops any pending callback.
    /// </summary>
    void IVoicePlugin.BlockUser(string userID, bool block, Action<string, bool> callback)
    {
        ErrorCode code = IMAPI.Instance().BlockUser(userID, block);
        if (code == ErrorCode.Success)
        {
            blockCB = callback;
        }
        else
        {
            blockCB = null;
        }
    }

    void IVoicePlugin.PlayAudio(string path)
    {
        IMAPI.Instance().StartPlayAudio(path);
    }

    /// <summary>
    /// Subscribers are combined into voicemessage, which DownloadAudio invokes for each downloaded
    /// room or private voice message.
    /// </summary>
    event VoiceMessage IVoicePlugin.VoiceMsg
    {
        add
        {
            if (voicemessage == null)
            {
                voicemessage = value;
            }
            else
            {
                voicemessage += value;
            }
        }
        remove
        {
            if (voicemessage != null)
            {
                voicemessage -= value;
            }
        }
    }

    #region 登陆
    /// <summary>
    /// On success, joins the default room set by Init and remembers the returned user id; on
    /// failure it only logs.
    /// </summary>
    void LoginListen.OnLogin(ErrorCode errorcode, string strYouMeID)
    {
        if (errorcode != ErrorCode.Success)
        {
            Log("VoicePlugin OnLogin: errorcode = " + errorcode + " userid:" + strYouMeID.ToString());
            return;
        }
        Log("VoicePlugin OnLogin: " + errorcode + " userid:" + strYouMeID.ToString());
        IMAPI.Instance().JoinChatRoom(chatRoom);
        accountName = strYouMeID;
    }
    void LoginListen.OnLogout() { }
    #endregion 登陆

    #region 聊天室
    /// <summary>
    /// Passes the result to the callback waiting for this room id, then removes it so the channel
    /// can be joined again. Rooms joined without a callback, such as the default one after login,
    /// are only logged.
    /// </summary>
    void ChatRoomListen.OnJoinRoom(ErrorCode errorcode, string strChatRoomID)
    {
        Log("OnJoinRoom: errorcode" + errorcode + " userid:" + strChatRoomID.ToString());

        if (joinChatChannelCBList.ContainsKey(strChatRoomID))
        {
            joinChatChannelCBList[strChatRoomID](strChatRoomID,errorcode == ErrorCode.Success);
            joinChatChannelCBList.Remove(strChatRoomID);
        }
    }

    void ChatRoomListen.OnLeaveRoom(ErrorCode errorcode, string strChatRoomID)
    {
        Log("OnLeaveRoom: errorcode" + errorcode + " userid:" + strChatRoomID.ToString());

        if (leaveChatChannelCBList.ContainsKey(strChatRoomID))
        {
            leaveChatChannelCBList[strChatRoomID](strChatRoomID, errorcode == ErrorCode.Success);
            leaveChatChannelCBList.Remove(strChatRoomID);
        }
    }

    void ChatRoomListen.OnUserJoinChatRoom(string strRoomID, string strUserID)
    {
        Log(strUserID + " join chatroom " + strRoomID);
    }

    void ChatRoomListen.OnUserLeaveChatRoom(string strRoomID, string strUserID)
    {
        Log(strUserID + " leave chatroom " + strRoomID);
    }
    #endregion 聊天室


    #region 语音消息
    /// <summary>
    /// Ignores results for any request but the latest. On success, speakOverCB runs through
    /// DownloadAudioLocal, whose body runs up to its first yield inside StartCoroutine, so it is
    /// called immediately. On failure it gets an empty path and false. The text callback runs only
    /// on success.
    /// </summary>
    void MessageListen.OnStartSendAudioMessage(ulong iRequestID, ErrorCode errorcode, string strText, string strAudioPath, int iDuration)
    {
        if (iRequestID != msgRequestID)
        {
            Log("OnStartSendAudioMessage: iRequestID != msgRequestID");
            return;
        }
        if (speakOverCB != null)
        {
            if (errorcode == ErrorCode.Success)
            {
                Log("OnStartSendAudioMessage: errorcode ======= ErrorCode.Success");
                // On success the speak callback runs in a coroutine, which then clears it.
                Common.Root.coro.StartCoroutine(DownloadAudioLocal(strAudioPath, strText, iDuration));
            }
            else
            {
                Log("OnStartSendAudioMessage: errorcode !!!!!!= ErrorCode.Success");
                speakOverCB("", strText, iDuration, false);
                speakOverCB = null;
            }
        }
        if (errorcode != ErrorCode.Success)
        {
            Log("OnStartSendAudioMessage: errorcode = " + errorcode);
            return;
        }
        Log("Audio Text: " + strText);
        Log("Audio Path: " + strAudioPath);
        Log("Audio Duration: " + iDuration);
        if (voiceConvertToTextCB != null)
        {
            voiceConvertToTextCB(strText);
            voiceConvertToTextCB = null;
        }
    }

    /// <summary>
    /// Each incoming voice message is downloaded to
    /// persistentDataPath/VoicePlugin/voicepluginrevmsg{n}.wav, with n taken from revMsgCount; for
    /// example, the third message goes to voicepluginrevmsg2.wav.
    /// </summary>
    void MessageListen.OnRecvMessage(MessageInfoBase message)
    {
        Log("OnRecvMessage!");
        if (message.MessageType == MessageBodyType.Voice)
        {
            YIMEngine.VoiceMessage vm = (YIMEngine.VoiceMessage)message;
            Log("OnRecvMessage: " + vm.Text);
            IMAPI.Instance().DownloadAudioFile(vm.RequestID, string.Format(GetVoicePluginRestorePath() + "voicepluginrevmsg{0}.wav", revMsgCount));
            revMsgCount++;
        }
    }

    /// <summary>
    /// Only downloaded voice messages from rooms or private chats are passed on; the chat type
    /// picks Room or Private.
    /// </summary>
    void DownloadListen.OnDownload(ErrorCode errorcode, MessageInfoBase message, string strSavePath)
    {
        Log("OnDownload!");
        if (errorcode != ErrorCode.Success)
        {
            Log("OnDownload: errorcode = " + errorcode);
            return;
        }
        if (message.MessageType == MessageBodyType.Voice)
        {
            YIMEngine.VoiceMessage vm = (YIMEngine.VoiceMessage)message;
            Log("Start play " + strSavePath);
            if (message.ChatType == ChatType.RoomChat || message.ChatType == ChatType.PrivateChat)
            {
                Common.Root.coro.StartCoroutine(DownloadAudio((message.ChatType == ChatType.RoomChat) ? eVoiceMsgType.Room : eVoiceMsgType.Private, strSavePath, vm.Text, vm.Duration, vm.SenderID));
            }
        }
    }
    /// <summary>
    /// Yields once first, so subscribers are called on a later frame and not inside the SDK
    /// callback; with no subscribers the message is only logged.
    /// </summary>
    System.Collections.IEnumerator DownloadAudio(eVoiceMsgType type, string path, string text, int duration, string name)
    {
        yield return true;
        if (voicemessage != null)
        {
            Log("voicemessage !!!!!!!!!!!!!!!!!!!!!!!!!!!!!= null");
            voicemessage(type, path, text, duration, name);
        }
        else
        {
            Log("voicemessage ============== null");
        }
    }
    /// <summary>
    /// Runs the speak callback with the recorded file path before yielding, then clears it so it
    /// fires once.
    /// </summary>
    System.Collections.IEnumerator DownloadAudioLocal(string path, string text, int duration)
    {
        if (speakOverCB != null)
        {
            speakOverCB(path, text, duration, true);
            speakOverCB = null;
        }
        yield return null;
    }

    /// <summary>
    /// Fires and clears the one pending block callback, reporting true only when the SDK returned
    /// Success.
    /// </summary>
    void MessageListen.OnBlockUser(ErrorCode errorcode, string userID, bool block)
    {
        if (blockCB != null)
        {
            blockCB(userID, errorcode == ErrorCode.Success);
            blockCB = null;
        }
    }

    void MessageListen.OnUnBlockAllUser(ErrorCode errorcode) { }
    void MessageListen.OnGetBlockUsers(ErrorCode errorcode, List<string> userList) { }
    void MessageListen.OnAccusationResultNotify(AccusationDealResult result, string userID, uint accusationTime) { }
    #endregion 语音消息
    #region 其他未用
    void NoticeListen.OnCancelNotice(ulong noticeID, string channelID) { }
    void DownloadListen.OnDownloadByUrl(ErrorCode errorcode, string strFromUrl, string strSavePath) { }
    void ContactListen.OnGetContact(List<ContactsSessionInfo> contactLists) { }
    void MessageListen.OnGetForbiddenSpeakInfo(ErrorCode errorcode, List<ForbiddenSpeakInfo> forbiddenSpeakList) { }
    void AudioPlayListen.OnGetMicrophoneStatus(AudioDeviceStatus status) { }
    void LocationListen.OnGetNearbyObjects(ErrorCode errorcode, List<RelativeLocation> neighbourList, uint startDistance, uint endDistance) { }
    void ChatRoomListen.OnGetRoomMemberCount(ErrorCode errorcode, string strRoomID, uint count) { }
    void ContactListen.OnGetUserInfo(ErrorCode code, string userID, IMUserInfo userInfo) { }
    void AudioPlayListen.OnPlayCompletion(ErrorCode errorcode, string path) { }
    void MessageListen.OnQueryHistoryMessage(ErrorCode errorcode, string targetID, int remain, List<HistoryMsg> messageList) { }
    void ContactListen.OnQueryUserStatus(ErrorCode code, string userID, UserStatus status) { }
    void MessageListen.OnRecvNewMessage(ChatType chatType, string targetID) { }
    void NoticeListen.OnRecvNotice(Notice notice) { }
    void MessageListen.OnStopAudioSpeechStatus(ErrorCode errorcode, ulong iRequestID, string strDownloadURL, int iDuration, int iFileSize, string strLocalPath, string strText) { }
    void MessageListen.OnSendMessageStatus(ulong iRequestID, ErrorCode errorcode, uint sendTime, bool isForbidRoom, int reasonType, ulong forbidEndTime) { }
    /// <summary>
    /// Only logs: it checks the request id and error code but changes no state.
    /// </summary>
    void MessageListen.OnSendAudioMessageStatus(ulong iRequestID, ErrorCode errorcode, string strText, string strAudioPath, int iDuration, uint sendTime, bool isForbidRoom, int reasonType, ulong forbidEndTime)
    {
        if (iRequestID != msgRequestID)
        {
            Log("OnSendAudioMessageStatus: iRequestID != MsgRequestID");
            return;
        }
        if (errorcode != ErrorCode.Success)
        {
            Log("OnSendAudioMessageStatus: Errorcode = " + errorcode);
            return;
        }
       
        Log("OnSendAudioMessageStatus: Success");
    }

    void MessageListen.OnQueryRoomHistoryMessageFromServer(ErrorCode errorcode, string roomID, int remain, List<MessageInfoBase> messageList) { }
    void MessageListen.OnGetRecognizeSpeechText(ulong iRequestID, ErrorCode errorcode, string text) { }
    void MessageListen.OnRecordVolume(int volume) { }
    void LocationListen.OnUpdateLocation(ErrorCode errorcode, GeographyLocation location) { }
    void LocationListen.OnGetDistance(ErrorCode errorcode, string userID, uint distance) { }

    #endregion 其他未用

    #region 工具
    /// <summary>
    /// Folder under persistentDataPath that holds downloaded voice files.
    /// </summary>
    private string GetVoicePluginRestorePath()
    {
        return Application.persistentDataPath + "/VoicePlugin/";
    }

    /// <summary>
    /// Deletes the files directly in that folder, not in subfolders. It runs at construction, when
    /// revMsgCount is 0, so file names start again from 0 without old files left over.
    /// </summary>
    private void ClearRestorePath()
    {
        string path = GetVoicePluginRestorePath();
        if (Directory.Exists(path))
        {
            string[] files = Directory.GetFiles(path);
            if (files != null && files.Length > 0)
            {
                foreach (string s in files)
                {
                    File.Delete(s);
                }
            }
        }
    }
    #endregion 

    /// <summary>
    /// Prefixes each message with "voicemessage: " and writes it to the Unity log.
    /// </summary>
    private void Log(string msg)
    {
        Debug.Log("voicemessage: "+ msg);
    }
}
