/*
 * Runs the client side of login: the platform sign-in result, login-server authentication,
 * choosing a game-server line, the role list, entering the game, switching lines in game, and
 * recovery after a disconnect. The three handler-registration methods each dispose the previous
 * NetMessageReg first, so only one set of server-message handlers is live at a time. State that
 * carries between steps lives in loginInfo (account, identity, server list, tried lines, reconnect
 * and change-line flags) and in the static ms_gotLoginResult and ms_tempIdentity. Connection work
 * is passed to a hidden LoginTicker component, and platform-specific steps to loginFunc; both are
 * created lazily on first read. Most failure paths end in a message box whose button calls
 * QuitToStartGame, which closes UI, clears data, disconnects and starts
 * loginFunc.QuitToUpdateState.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Game;
using Common;
using Network;
using Common.CommonHelper;
using Locale;
using SimpleJSON;
using Network.Messages;
using System.Threading;
using Common.GameManager;
using PlatformHelper;

public partial class LoginLogic : Singleton<LoginLogic>
{
    #region[Lazy Load]
    /// <summary>
    /// The one live handler registration. It is replaced by IntiLoginPanelInvolveFuncs,
    /// IntiPlatformLoginPanelInvolveFuncs and InitChangeGSLineFuncs, and disposed by UnInitNetMsg.
    /// </summary>
    private Network.NetMessageReg m_msgReg;
    private LoginTicker m_loginTicker;
    /// <summary>
    /// The first read builds the ticker through InitLoginTicker, and later reads return the same
    /// component. Callers can therefore use loginTicker without creating it first.
    /// </summary>
    public LoginTicker loginTicker
    {
        get
        {
            if (m_loginTicker == null)
            {
                InitLoginTicker();
            }
            return m_loginTicker;
        }
    }
    /// <summary>
    /// While this delegate is set, OnGSNetStateChanged hands every state change to it and skips its
    /// own disconnect handling.
    /// </summary>
    public Network.SocketClient.NetStatusChanged onNetStatusChanged = null;
    #endregion

    #region [平台信息]
    /// <summary>
    /// Filled from the platform's result string in OnPlatformLoginResult.
    /// </summary>
    public PlatformUserInfo platformUserInfo = new PlatformUserInfo();
    #endregion

    #region [登录信息]
    private LoginInfo m_loginInfo = new LoginInfo();
    /// <summary>
    /// Recreates the object if the field was nulled, so this getter does not return null.
    /// </summary>
    public LoginInfo loginInfo
    {
        get
        {
            if (m_loginInfo == null)
            {
                m_loginInfo = new LoginInfo();
            }
            return m_loginInfo;
        }
    }
    #endregion

    #region [平台登录逻辑]
    private LoginFunc m_loginFunc;

    /// <summary>
    /// Lazily selects the platform implementation through InitPlatformLoginMethod on first read.
    /// </summary>
    public LoginFunc loginFunc
    {
        get
        {
            if (m_loginFunc == null)
            {
                InitPlatformLoginMethod();
            }
            return m_loginFunc;
        }
    }
    #endregion

    #region [超时处理与重连处理]
    /// <summary>
    /// Retry ceiling for m_gsTryConnCount. When a reconnect attempt gets no usable line this many
    /// times, OnLS2U_GameLineServerList stops re-requesting and shows the reconnect panel instead.
    /// </summary>
    public const int msr_connectRetryMaxTime = 5;
    /// <summary>
    /// Counts server lists received while reconnecting. It is reset to 0 when a login-server result
    /// arrives and when the ceiling is reached.
    /// </summary>
    private int m_gsTryConnCount = 0;
    #endregion

    #region Net Message Register Switcher
    /// <summary>
    /// Each flag records which registration method ran last, so its matching UnInit method acts
    /// only if that registration is still the one in place.
    /// </summary>
    private bool m_loginPanelPCInitialized = false;
    private bool m_loginPanelMobileInitialized = false;
    private bool m_changeGSLineInitialized = false;
    #endregion

    /// <summary>
    /// Reads false and drops writes when loginInfo is null. It only forwards to
    /// loginInfo.currentLoginServerCensor.
    /// </summary>
    public bool isCurrentLoginServerCensor
    {
        get
        {
            return (this.loginInfo != null && this.loginInfo.currentLoginServerCensor);
        }
        set
        {
            if (this.loginInfo != null)
            {
                this.loginInfo.currentLoginServerCensor = value;
            }
        }
    }


    /// <summary>
    /// Only the change-line flag is cleared here. The panel flags are cleared by their own UnInit
    /// methods before they call this.
    /// </summary>
    private void UnInitNetMsg()
    {
        m_changeGSLineInitialized = false;
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    /// <summary>
    /// Drops the handler registration, then clears the login data held in loginInfo.
    /// </summary>
    public void ReleaseData()
    {
        UnInitNetMsg();
        loginInfo.ClearData();
    }

    /// <summary>

    /// 设置使用的平台

    /// </summary>     

    public void InitPlatformLoginMethod()
    {
        // The mobile implementation is the only one created. A second call keeps the existing
        // instance.
        if (m_loginFunc == null)
        {
            m_loginFunc = new LoginFuncMobile();
        }
    }

    //适配的登录服地址和端口
    public void AdaptConnAddress()
    {
        if (loginFunc != null)
        {
            loginFunc.AdaptConnAddress();
        }
    }

    public void PlatformLoginPanel()
    {
        if (loginFunc != null)
        {
            loginFunc.PlatformLoginPanel(null);
        }
    }

    public void InitLoginTicker()
    {
        if (m_loginTicker == null)
        {
            // The ticker sits on its own GameObject, which is kept across scene loads and hidden
            // from the hierarchy, so it outlives scene changes. It is built once, because of the
            // null check above.
            GameObject go = new GameObject();
            go.name = "LoginTicker";
            GameObject.DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideInHierarchy;
            m_loginTicker = go.AddComponent<LoginTicker>();
            // Initialisation runs only if AddComponent returned a component.
            if (m_loginTicker != null)
            {
                m_loginTicker.InitLoginTicker();
            }
        }
    }

    /// <summary>
    /// All three log methods prefix "LoginLogic." and write to the "RunningLog" channel. The
    /// warning and error variants also pass the raw message to LeveledMessageBox.LogMessageBox.
    /// </summary>
    public static void LogToFile(string msg)
    {
        ULogFile.sharedInstance.LogEx("RunningLog", string.Format("LoginLogic.{0}", msg));
    }

    public static void LogWarningToFile(string msg)
    {
        ULogFile.sharedInstance.LogWarningEx("RunningLog", string.Format("LoginLogic.{0}", msg));
        LeveledMessageBox.LogMessageBox(msg);
    }

    public static void LogErrorToFile(string msg)
    {
        ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("LoginLogic.{0}", msg));
        LeveledMessageBox.LogMessageBox(msg);
    }
}

//----------------平台登录Operate------------------
public partial class LoginLogic : Singleton<LoginLogic>
{
    /// <summary>
    /// Registers the handlers for the login-server and role-list phase. It loads the stored
    /// picture-notice versions before any notice ack can arrive, because
    /// OnGS2U_RequestPictureNoticeAck compares against them. It then resets ms_gotLoginResult so
    /// queue updates are shown again.
    /// </summary>
    public void IntiLoginPanelInvolveFuncs()
    {
        UnInitNetMsg();
        //InvolveSelf
        m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[] { 
        NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_LS2U_LoginResult, OnLS2U_LoginResult),
        NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_LS2U_LoginQue, OnLS2U_LoginQue),
        NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_LS2U_GameLineServerList, OnLS2U_GameLineServerList),
        NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_GS2U_UserPlayerList, OnGS2U_UserPlayerList),
        NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_GS2U_RequestPictureNoticeAck, OnGS2U_RequestPictureNoticeAck)
        });
        //InitLocalData
        InitPicLocalData();
        m_loginPanelPCInitialized = true;
        ms_gotLoginResult = false;
    }

    /// <summary>
    /// Does nothing unless IntiLoginPanelInvolveFuncs set its flag. Otherwise it unregisters the
    /// handlers and closes LoginPanel.
    /// </summary>
    public void UnIntiLoginPanelInvolveFuncs()
    {
        if (m_loginPanelPCInitialized)
        {
            m_loginPanelPCInitialized = false;
            UnInitNetMsg();
            UIHelps.CloseOpenedUIPanel<LoginPanel>();
        }
    }

    /// <summary>
    /// Same handler set as IntiLoginPanelInvolveFuncs. It also closes LoginPanel right away and
    /// marks the mobile flag instead of the PC flag.
    /// </summary>
    public void IntiPlatformLoginPanelInvolveFuncs()
    {
        UnInitNetMsg();
        //InvolveSelf
        m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[] { 
            NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_LS2U_LoginResult, OnLS2U_LoginResult),
            NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_LS2U_LoginQue, OnLS2U_LoginQue),
            NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_LS2U_GameLineServerList, OnLS2U_GameLineServerList),
            NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_GS2U_UserPlayerList, OnGS2U_UserPlayerList),
            NetMessageReg.MakePair.Invoke( Network.Messages.MessageType.MSG_GS2U_RequestPictureNoticeAck, OnGS2U_RequestPictureNoticeAck)
            });
        //InitLocalData
        InitPicLocalData();
        UIHelps.CloseOpenedUIPanel<LoginPanel>();
        m_loginPanelMobileInitialized = true;
        ms_gotLoginResult = false;
    }

    /// <summary>
    /// Mirror of UnIntiLoginPanelInvolveFuncs, gated on the mobile flag.
    /// </summary>
    public void UnIntiPlatformLoginPanelInvolveFuncs()
    {
        if (m_loginPanelMobileInitialized)
        {
            m_loginPanelMobileInitialized = false;
            UnInitNetMsg();
            UIHelps.CloseOpenedUIPanel<LoginPanel>();
        }
    }

    //------------------mobile专用 Mobile Only Method-------------------
    public void OnPlatformLoginResult(string result)
    {
        #region [Lock State distribute to GameUpdateModule]
        // Results that arrive before GameUpdateModule has been entered are dropped, and
        // platformUserInfo is left unchanged.
        if (!GameUpdateModule.m_entered)
        { 
            return;
        }
        #endregion

        // The user info is stored and reported before the state check, so the ID is recorded even
        // when the state check below sends the player back to start.
        platformUserInfo.Set(result, false);
        LoginModuleEx.OnPlatformLogin(platformUserInfo.m_userID);

        bool needQuitToLogin = false;
        // The flow continues to the login-server list only in LoginState. With no current scene,
        // or any other state, it logs a warning, closes the open message box and quits to start.
        IGameScene curScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if (curScene != null)
        {
            GameStateBase gameState = curScene.GetCurrentState() as GameStateBase;
            if (gameState != null && gameState is LoginState)
            {
                SetShowTips(TextManager.GetText_S(TextDef.login_platformAuthenticated));
                GameLoginModule.DoLoadLoginServerList();
                needQuitToLogin = true;
            }
        }

        if (!needQuitToLogin)
        {
            LogWarningToFile("Received OnPlatformLoginResult, but Not In LoginState! State Error or send info error");
            ClearStopLoginStepBox();
            QuitToStartGame(null, true, true);
        }
    }

    /// <summary>
    /// Handle The PlatformLoginFailed Msg
    /// </summary>
    /// <param name="msg"></param>
    public void OnPlatformLoginCancel(string msg)
    {
        // Set before the JSON is parsed, so the finally block still quits to start when the state
        // was LoginState, even if parsing or text lookup throws.
        bool needQuitToLogin = false;
        try 
        {
            string showMsg = TextManager.GetText_S(TextDef.login_platformLogin_failed);

            IGameScene curScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
            if (curScene != null)
            {
                GameStateBase gameState = curScene.GetCurrentState() as GameStateBase;
                if (gameState != null && gameState is LoginState)
                {
                    needQuitToLogin = true;

                    JSONNode json_Cancel_Msg = JSON.Parse(msg);
                    // A message that is not a JSON object keeps the generic failure text and is
                    // not logged. Type "1" selects the user-cancelled text, and any other type
                    // keeps the failure text and logs FAILED.
                    if (json_Cancel_Msg != null && json_Cancel_Msg as JSONClass != null)
                    { 
                        if ((string)json_Cancel_Msg["type"] == "1")
                        {
                            showMsg = TextManager.GetText_S(TextDef.login_platformLogin_customCanceled);
                        }
                        else
                        {
                            LogToFile("PlatformLogin --> FAILED");
                        }
                    }
                }
            }

            // The prompt is shown 0.5 s later through a coroutine. It runs in any state, as long
            // as nothing above threw.
            Root.coro.StartCoroutine(UIHelps.DoFuncAfterFunc(null, 0.5f, () =>
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, showMsg, null, null, 0, MsgPriority.Low, true, true);
            }));
        }
        catch (Exception e)
        {
            LogErrorToFile("PlatformLogin --> LoginCancel return Message Parse Error : " + e.ToString());
        }
        finally
        { 
            if(needQuitToLogin)
            {
                QuitToStartGame(null, true, true);
            }
        }
    }
}


//--------------------登录LS-------------------------
public partial class LoginLogic : Singleton<LoginLogic>
{
    private void OnLS2U_LoginQue(BaseMessage msg)
    {
        //只有请求Login，未返回结果。
        //可以按照意愿等待，也可以取消 ShowBox 然后 PreQuit();                                    
        if (!ms_gotLoginResult)
        {
            LS2U_LoginQue lq_info = msg as LS2U_LoginQue;
            if (lq_info != null)
            {
                ClearMessageBoxPanel();

                // During a reconnect, the reconnect marks and tips panel are cleared so the queue
                // box can be seen in their place.
                if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                {
                    Singleton<LoginLogic>.Instance.ClearSpecialLoginMark();
                    ReconnectTipsPanel.Close();
                }        

                // The box uses level 588, which OnLS2U_LoginResult_MsgBoxConflict closes once the
                // result arrives. Its only button quits to start.
                string newInfo = string.Format(TextManager.GetText_S(TextDef.login_queueToLoginLS), lq_info.m_currentNumber);
                LeveledMessageBox.Get(588, newInfo, TextManager.GetText_S(TextDef.D_4), 
                    (go) =>
                    {
                        LoginLogic.QuitToStartGame(null, true, true);
                    }, null, null, false, false);
            }
        }
    }

    private void OnLS2U_LoginResult(BaseMessage msg)
    {
        // Set before anything else so a queue message handled later does not reopen the queue box.
        ms_gotLoginResult = true;
        LS2U_LoginResult result = msg as LS2U_LoginResult;

        LeveledMessageBox.CloseAllLeveledMessageBox(false);
        // Every leveled box is closed now, and the result is handled in a coroutine that waits
        // frames before opening new boxes.
        Root.coro.StartCoroutine(OnLS2U_LoginResult_MsgBoxConflict(result));
    }

    private IEnumerator OnLS2U_LoginResult_MsgBoxConflict(Network.Messages.LS2U_LoginResult value)
    {
        ClearMessageBoxPanel();
        LeveledMessageBox.CloseLeveledMessageBox(588);

        // Two end-of-frame waits separate the closes above from the boxes opened below. The retry
        // counter is reset between them.
        yield return new WaitForEndOfFrame();
        m_gsTryConnCount = 0;
        yield return new WaitForEndOfFrame();
        if (value != null)
        {
            // The raw result is cast to the enum. Codes without a named case fall into default and
            // are treated as a server-closed failure.
            Login_LS_Result loginResult = (Login_LS_Result)value.m_result;
            string serverMsg = Database.Cfgserverstrings.Localize(value.m_msg);
            string resultInformation = string.Empty;
            // Starts true whenever the server sent a message that localises to non-empty text. On
            // success this routes to a box where the user reads the message and chooses to
            // continue.
            bool hasErrOccurs = !string.IsNullOrEmpty(serverMsg);
           
            // The account ID and identity are stored for every result code, including failures.
            Singleton<LoginLogic>.Instance.loginInfo.accountID = value.m_accountID;
            Singleton<LoginLogic>.Instance.loginInfo.identity = value.m_identity;
            switch (loginResult)
            {
                case Login_LS_Result.LoginResultSucc:

                    SetShowTips(TextManager.GetText_S(TextDef.login_authenticateSucc));

                    if (!string.IsNullOrEmpty(serverMsg))
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, serverMsg, null, null, 0, MsgPriority.Low, true, true);
                    }

                    // Example: success with server text "X" gives "<authenticateSucc text>\r\nX".
                    // That string is the two-way box message when hasErrOccurs stays true.
                    resultInformation = string.Format("{0}\r\n{1}", TextManager.GetText_S(TextDef.login_authenticateSucc), serverMsg);
                    // Reconnects and auto-logins skip the confirmation box and go straight to
                    // requesting lines, even when the server sent text.
                    if (loginInfo.isReConnToGS || loginInfo.autoLogin)
                    {
                        hasErrOccurs = false;
                    }
                    break;
                case Login_LS_Result.LoginResultSearchFail:
                    hasErrOccurs = true; 
                    resultInformation = string.Format("{0}\r\n{1}", TextManager.GetText_S(TextDef.login_serverReturn), serverMsg);
                    break;
                case Login_LS_Result.LoginResultAccountDenied:
                    hasErrOccurs = true; 
                    resultInformation = string.Format("{0}\r\n{1}", TextManager.GetText_S(TextDef.login_accountDenied), serverMsg);
                    break;
                case Login_LS_Result.LoginResultDeviceDenied:
                    hasErrOccurs = true; 
                    resultInformation = string.Format("{0}\r\n{1}", TextManager.GetText_S(TextDef.login_deviceDenied), serverMsg);
                    break;
                case Login_LS_Result.LoginResultServerMaintain:
                    hasErrOccurs = true;
                    resultInformation = string.Format("{0}\r\n{1}", TextManager.GetText_S(TextDef.login_ResultServerMaintain), serverMsg);
                    break;
                case Login_LS_Result.LoginResultDbErr:
                    hasErrOccurs = true;
                    resultInformation = string.Format("{0}\r\n{1}", TextManager.GetText_S(TextDef.login_dbError), serverMsg);
                    break;
                default:
                    hasErrOccurs = true;
                    resultInformation = string.Format("{0}\r\n{1}", TextManager.GetText_S(TextDef.KickedByServer_ServerClosed), serverMsg);
                    break;
            }

            // Three outcomes. Success with server text shows a continue/quit box, where continue
            // requests the line list. Any failure code shows StopLoginStepBox with a quit button.
            // Success without text requests the line list at once.
            if (hasErrOccurs && loginResult == Login_LS_Result.LoginResultSucc)
            { 
                TwoWaySelectBox(resultInformation, TextManager.GetText_S(TextDef.lifeskill_hunt_continue),
                (_go) =>
                {
                    U2LS_RequestGSLine request = new U2LS_RequestGSLine();
                    Networker.Instance.SendMessage(request);
                }, TextManager.GetText_S(TextDef.D_4),
                (_go) =>
                {
                    QuitToStartGame(null, true, true);
                });
            }
            else if (hasErrOccurs)
            {
                StopLoginStepBox(resultInformation);
            }
            else
            {
                if (loginResult == Login_LS_Result.LoginResultSucc)
                {
                    U2LS_RequestGSLine request = new U2LS_RequestGSLine();
                    Networker.Instance.SendMessage(request);
                    SetShowTips(TextManager.GetText_S(TextDef.login_getGSOnline));
                }
                else
                {
                    LogErrorToFile("Login Result LoginResult is UnDefine!");
                    StopLoginStepBox("Fatal Error! LoginResult is UnDefine!");
                }
            }
        }
        else
        {
            LogErrorToFile("Login Result LS2U_LoginResult is NULL!");
            StopLoginStepBox("Fatal Error! LoginResult is NULL!");
        }
    }
    #region GameServer Operation
    /// <summary>
    /// GameServerListhasErr
    /// </summary>
    public void ChangeNextLine()
    {
        // A negative current index means no line has been tried, so the method returns without
        // acting. Otherwise the current line is added to the tried list once, because IndexOf
        // guards against duplicates.
        if (loginInfo.m_CurLineIndex >= 0)
        {
            if (loginInfo.m_LineIndex.IndexOf(loginInfo.m_CurLineIndex) < 0)
                loginInfo.m_LineIndex.Add(loginInfo.m_CurLineIndex);
        }
        else
            return;

        // Once every line has been tried, a disconnect box is shown and the ticker stops. Example:
        // with 3 servers and tried {0,1,2}, Count 3 >= 3 ends the search.
        if (loginInfo.m_LineIndex.Count >= loginInfo.gameServerList.m_gameServers.Count)
        {
            DisConnectedMessageBox(TextManager.GetText_S(TextDef.wolrd_ChangeLineError));
            StopLoginTicker();
            return;
        }
        // Draws a random index from 0 to Count-1 and recurses when the draw hits a tried line.
        // Example: with tried {0,2} of 3, it repeats until it draws 1.
        int lineIndex = UnityEngine.Random.Range(0, loginInfo.gameServerList.m_gameServers.Count);
        if (loginInfo.m_LineIndex.IndexOf(lineIndex) >= 0)
            ChangeNextLine();
        else
        {
            // Only the CHANGELOGIN type logs into the drawn line. Any other type draws a line and
            // takes no further action.
            if (loginInfo.m_ChangeType == ChangeLineType.CHANGELOGIN)
                LoginChange(lineIndex);
        }
    }

    /// <summary>
    /// LoginGameServer
    /// </summary>
    /// <param name="lineIndex"></param>
    public void LoginChange(int lineIndex)
    {
        // lineIndex must be a valid index into gameServerList.m_gameServers. It becomes the
        // current line used later by ChangeNextLine.
        int lineindex = lineIndex;
        loginInfo.m_CurLineIndex = lineindex;

        Singleton<LoginLogic>.Instance.loginInfo.m_ChangeType = ChangeLineType.CHANGELOGIN;

        //--替换上次登陆服务器为本次登陆服务器
        PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, loginInfo.gameServerList.m_gameServers[lineindex].m_lineid.ToString());
        // The line ID is written to both settings stores as text. OnLS2U_GameLineServerList reads
        // it back with short.TryParse to prefer that line on reconnect.
        PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_string_LastLoginGSID, loginInfo.gameServerList.m_gameServers[lineindex].m_lineid.ToString());

        AccessGameServer(loginInfo.gameServerList.m_gameServers[lineindex]);
    }

    private void OnLS2U_GameLineServerList(BaseMessage msg)
    {
        LS2U_GameLineServerList info = msg as LS2U_GameLineServerList;

        bool getAccessbileServer = false;

        if (info != null)
        {
            //--GameServerOption
            loginInfo.gameServerList = info;
            // A new list replaces the server list and starts an empty tried-line list, so
            // ChangeNextLine retries lines from scratch.
            loginInfo.m_LineIndex = new List<int>();
            List<GameServerInfo> gameServerList = loginInfo.gameServerList.m_gameServers;

            if (gameServerList != null && gameServerList.Count > 0)
            {
                bool accessible = false;
                // True if at least one line reports an accessible state.
                gameServerList.ForEach((_data) =>
                {
                    if (LoginModule.GSAccessible(_data.m_state))
                    {
                        accessible = true;
                    }
                });
                if (!accessible)
                {
                    // With no accessible line outside a reconnect, the method shows a disconnect
                    // box and returns. During a reconnect it falls through to the retry handling
                    // at the end.
                    if (!Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                    {
                        DisConnectedMessageBox(TextManager.GetText_S(TextDef.login_getGSOnlineFailed));
                        return;
                    }
                }
                string lastLineData = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginGSID);
                if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                {
                    // Counted only in reconnect mode, once per list received.
                    m_gsTryConnCount += 1;
                    short shortValue = 0;

                    // A missing or non-numeric stored ID skips the preferred-line search and goes
                    // to the first-accessible scan below.
                    if (!string.IsNullOrEmpty(lastLineData) && short.TryParse(lastLineData, out shortValue))
                    {
                        for (int index = 0; index < gameServerList.Count; index++)
                        {
                            if (gameServerList[index].m_lineid == shortValue)
                            {
                                // If the remembered line is in the list but not accessible, break
                                // leaves the search, and the general scan below picks another
                                // line.
                                if (!LoginModule.GSAccessible(gameServerList[index].m_state))
                                {
                                    break;
                                }

                                // CHANGELINENULL marks a return to the remembered line. Because
                                // ChangeNextLine only proceeds for CHANGELOGIN, a failure on this
                                // line does not start random line switching.
                                loginInfo.m_ChangeType = ChangeLineType.CHANGELINENULL;
                                loginInfo.m_CurLineIndex = index;
                                getAccessbileServer = true;

                                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, gameServerList[index].m_lineid.ToString());
                                PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_string_LastLoginGSID, gameServerList[index].m_lineid.ToString());

                                AccessGameServer(gameServerList[index]);

                                return;
                            }
                        }
                    }
                }

                // The first accessible line in list order is used and saved as the last-login
                // line. Example: states [down, up, up] pick index 1.
                for (int index = 0; index < gameServerList.Count; index++)
                {
                    if (LoginModule.GSAccessible(gameServerList[index].m_state))
                    {
                        loginInfo.m_ChangeType = ChangeLineType.CHANGELOGIN;
                        loginInfo.m_CurLineIndex = index;
                        getAccessbileServer = true;

                        PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, gameServerList[index].m_lineid.ToString());
                        PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_string_LastLoginGSID, gameServerList[index].m_lineid.ToString());

                        AccessGameServer(gameServerList[index]);

                        return;
                    }
                }

            }
        }

        // Reached when info is null, the list is empty, or no line is accessible.
        if (!getAccessbileServer)
        {
            LogErrorToFile("No Usable Server in GameLineServerList");

            if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
            {
                // Example: the 5th empty list while reconnecting hits the ceiling of 5, resets the
                // count and shows the reconnect panel with countdown. Counts 1 to 4 update the
                // panel text and re-request after 5 s.
                if (m_gsTryConnCount >= msr_connectRetryMaxTime)
                {
                    m_gsTryConnCount = 0;
                    this.MaskConstReconnectTipsPanel(true, true, true);
                }
                else
                {
                    ConstReconnectTipsPanelTimes(m_gsTryConnCount);
                    Root.coro.StartCoroutine(RequestGSLineEnum());
                }
            }
            else
            {
                TwoWaySelectBox(TextManager.GetText_S(TextDef.login_serverListGSDownLoadFailedMsg),
                        TextManager.GetText_S(TextDef.login_getLSOnlineFailedMsg),
                        (_go) =>
                        {
                            U2LS_RequestGSLine request = new U2LS_RequestGSLine();
                            Networker.Instance.SendMessage(request);
                            // After sending the retry request, a "getting lines" box is queued 0.1
                            // s later. It appears only if no other message box has opened by then.
                            Root.coro.StartCoroutine(StopLoginStepBox_NoConflict(0.1f, TextManager.GetText_S(TextDef.login_getGSOnline)));
                        }, TextManager.GetText_S(TextDef.D_4), (_go) =>
                        {
                            QuitToStartGame(null, true, true);
                        });
            }
        }
        else
            SetShowTips(TextManager.GetText_S(TextDef.login_getPlayerList));
    }

    /// <summary>
    /// Fixed 5-second wait before asking the login server for the line list again.
    /// </summary>
    private IEnumerator RequestGSLineEnum()
    {
        yield return new WaitForSeconds(5f);
        U2LS_RequestGSLine request = new U2LS_RequestGSLine();
        Networker.Instance.SendMessage(request);
    }

    private void OnGS2U_UserPlayerList(BaseMessage msg)
    {
        GS2U_UserPlayerList info = msg as GS2U_UserPlayerList;
        if (info != null)
        {
            //--PlayerListOption
            loginInfo.tempUserPlayerList = info;

            try
            {
                // Role preselection and role-ID reporting run only for a non-empty list. The
                // character list is refreshed and the SDK mark sent whether or not roles exist.
                if (info.m_info != null && info.m_info.Count != 0)
                {
                    PanelTool.DefaultSelectRoleData(info.m_info);
                    List<UInt64> roleIDs = new List<ulong>();
                    for (int index = 0; index < info.m_info.Count; index++)
                    {
                        roleIDs.Add(info.m_info[index].m_roleID);
                    }
                    // Reports the role IDs together with the server ID of the selected
                    // login-server entry.
                    LoginModuleEx.OnLogin(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.iserverid, roleIDs);
                }
                GameLoginModule.ChangeCharacterSelectList();

                //SDK LogMark
                PlatformInterface.LogMark(18);
            }
            catch (System.Exception ex)
            {
                // Exceptions from the UI and SDK calls are logged here. The step box is still
                // cleared and notices still requested after the catch.
                LogErrorToFile(string.Format("Received GS2U_UserPlayerList Exception! {0}", ex.ToString()));
            }

            ClearStopLoginStepBox();

            //必须在此请求公告，防止reciveNotice先与UserPlayerList先于EnterGame到达时，AutoShow的公告，可能因缺少WolrdState而被丢弃。
            SendNoticeRequestWithWait();
        }
        else
        {
            LogErrorToFile("GS2U_UserPlayerList is NULL!");
            StopLoginStepBox("Fatal Error! UserPlayerList is NULL!");
        }
    }
    #endregion

    #region[ULI]
    /// <summary>
    /// 初始化本地广告内容
    /// </summary>
    private void InitPicLocalData()
    {
        // The stored format is "site|ver;site|ver;", as written by OnGS2U_RequestPictureNoticeAck.
        // The trailing empty entry, or an empty string, fails the length check and is skipped.
        // Example: "3|7;5|2;" gives [3,7] and [5,2], and a non-numeric part parses to 0.
        m_loginInfo.m_localPicNoticeVersion = new List<int[]>();
        string[] noticeData = PlayerPrefs.GetString("GS2U_RequestPictureNotice").Split(new char[] { ';' });
        for (int index = 0; index < noticeData.Length; index++)
        {
            int[] noticedata = new int[2];
            string[] tempdata = noticeData[index].Split(new char[] { '|' });
            if (tempdata.Length == 2)
            {
                int.TryParse(tempdata[0], out noticedata[0]);
                int.TryParse(tempdata[1], out noticedata[1]);
                m_loginInfo.m_localPicNoticeVersion.Add(noticedata);
            }
        }
    }

    private void SavePicFile(string path, byte[] bt)
    {
        // Empty downloads are not written.
        if (bt.Length == 0)
            return;
        // path must contain '/'. The part before the last '/' is the directory, created if
        // missing. GetFullPath results contain '/' after their separator replacement.
        string dirpath = path.Substring(0, path.LastIndexOf('/'));
        if (!Directory.Exists(dirpath))
        {
            Directory.CreateDirectory(dirpath);
        }
        // File.Create replaces any existing file at the path.
        using (FileStream stream = File.Create(path))
        {
            stream.Write(bt, 0, bt.Length);
            stream.Flush();
            stream.Close();
        }
    }

    /// <summary>
    /// 增删广告内容
    /// </summary>
    /// <param name="baseMsg"></param>
    private void OnGS2U_RequestPictureNoticeAck(BaseMessage baseMsg)
    {
        GS2U_RequestPictureNoticeAck msg = baseMsg as GS2U_RequestPictureNoticeAck;
        // A null ack or a null list clears the notice list, and the stored versions stay as they
        // were.
        if (null == msg || null == msg.m_data)
        {
            loginInfo.m_picNotice = null;
            return;
        }

        m_loginInfo.m_picNotice = msg.m_data;
        //Remove Picture_notice without source!
        {
            // In-place removal of notices with no source URL. index advances only when nothing is
            // removed, so the item shifted into the slot is checked too.
            int index = 0;
            while (index < m_loginInfo.m_picNotice.Count)
            {
                if (string.IsNullOrEmpty(m_loginInfo.m_picNotice[index].m_source))
                {
                    m_loginInfo.m_picNotice.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }
        }

        // Sorted by ascending site, so the version string saved below lists sites in that order.
        m_loginInfo.m_picNotice.Sort((a, b) => { return a.m_site - b.m_site; });

        string curPicSetVersion = "";

        for (int n = 0; n < m_loginInfo.m_picNotice.Count; ++n)
        {
            //环境已经有的图片就不下载了.
            int loacalVersion = GetVersionBySite(m_loginInfo.m_picNotice[n].m_site);
            string path = GetFullPath(m_loginInfo.m_picNotice[n]);
            if (-1 == loacalVersion || loacalVersion != m_loginInfo.m_picNotice[n].m_ver || !File.Exists(path))
            {
                // The coroutine runs until its download yield before DeletOldPicBySite runs, so
                // the delete happens before the new file is written.
                Root.coro.StartCoroutine(LoadPic(m_loginInfo.m_picNotice[n]));
                DeletOldPicBySite(m_loginInfo.m_picNotice[n].m_site);
            }
            // Built from every remaining notice, downloaded or not. The stored string therefore
            // matches the server's current set.
            curPicSetVersion += m_loginInfo.m_picNotice[n].m_site + "|" + m_loginInfo.m_picNotice[n].m_ver + ";";
        }

        // Only PlayerPrefs is updated. m_localPicNoticeVersion keeps the versions loaded by
        // InitPicLocalData until that method runs again.
        PlayerPrefs.SetString("GS2U_RequestPictureNotice", curPicSetVersion);

    }

    private IEnumerator LoadPic(Picture_notice data)
    {
        WWW picData = new WWW(data.m_source);
        // Waits for the download to finish. The texture is then re-encoded as PNG and written to
        // the path built from the notice's site and version.
        yield return picData;
        Debug.LogError("Download Texture successed：" + data.m_source);
        byte[] bt = picData.texture.EncodeToPNG();//将Texture2D转成byte数组
        string path = GetFullPath(data);
        SavePicFile(path, bt);//保存到本地
    }

    private void DeletOldPicBySite(int site)
    {
        List<int[]> m_localPicNoticeVersion = Singleton<LoginLogic>.Instance.loginInfo.m_localPicNoticeVersion;
        if (null == m_localPicNoticeVersion || m_localPicNoticeVersion.Count == 0)
            return;
        for (int n = 0; n < m_localPicNoticeVersion.Count; ++n)
        {
            // Only the first local entry for the site is used, and entries that are null or not
            // two numbers long are ignored.
            if (m_localPicNoticeVersion[n] != null && m_localPicNoticeVersion[n].Length == 2 && site == m_localPicNoticeVersion[n][0])
            {
                string path = GetFullPath(m_localPicNoticeVersion[n]);
                if (File.Exists(path))
                    File.Delete(path);
                break;
            }
        }
    }

    /// <summary>
    /// Both overloads build persistentDataPath/NoticePic/PicNotice{site}_{ver}.jpg with backslashes
    /// turned into '/'. Example: [3,7] gives ".../NoticePic/PicNotice3_7.jpg". The array needs at
    /// least two elements.
    /// </summary>
    public string GetFullPath(int[] data)
    {
        return (Application.persistentDataPath + "/NoticePic/PicNotice" + data[0] + "_" + data[1] + ".jpg").Replace('\\', '/');
    }

    public string GetFullPath(Picture_notice data)
    {
        return (Application.persistentDataPath + "/NoticePic/PicNotice" + data.m_site + "_" + data.m_ver + ".jpg").Replace('\\', '/');
    }

    private int GetVersionBySite(int site)
    {
        // Returns -1 when no versions are loaded or the site has no local entry. The caller treats
        // -1 as "download".
        List<int[]> m_localPicNoticeVersion = Singleton<LoginLogic>.Instance.loginInfo.m_localPicNoticeVersion;
        if (null == m_localPicNoticeVersion || m_localPicNoticeVersion.Count == 0)
            return -1;
        for (int n = 0; n < m_localPicNoticeVersion.Count; ++n)
        {
            if (m_localPicNoticeVersion[n] != null && m_localPicNoticeVersion[n].Length == 2 && site == m_localPicNoticeVersion[n][0])
            {
                return m_localPicNoticeVersion[n][1];
            }
        }
        return -1;
    }
    #endregion

    #region EnterGame 角色启动
    public void SendEnterGameMessage(ulong roleID)
    {
        // The finally block records the role for reconnect, logs, and emits the enter-world signal
        // even if building or sending throws. The exception still propagates afterwards.
        try
        {
            U2GS_SelPlayerEnterGame send = new U2GS_SelPlayerEnterGame();
            send.m_roleID = roleID;
            Networker.Instance.SendMessage(send);

            LoginModuleEx.OnSelectedRole(roleID);
        }
        finally
        {
            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.roleID = roleID;
            LogToFile(string.Format("-------Send U2GS_SelPlayerEnterGame------ Role ID : {0}", roleID));
            Sig.scene.emit_RequestEnterWorld();
        }
    }
    #endregion
}


//-----------------------切换GS------------------------
public partial class LoginLogic : Singleton<LoginLogic>
{
    public void InitChangeGSLineFuncs()
    {
        // Swaps whatever handlers are active, including the login-phase set, for the change-line
        // response and map-change handlers.
        UnInitNetMsg();
        //InvolveSelf
        m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[] { 
        NetMessageReg.Bind<GS2U_ChangeLineResponse>(OnGS2U_ChangeLineResponse),
        NetMessageReg.Bind<Any_ChangeMap>(OnAny_ChangeMap)
        });
       
        m_changeGSLineInitialized = true;
    }

    public void UnInitChangeGSLineFuncs()
    {
        if (m_changeGSLineInitialized)
        {
            m_changeGSLineInitialized = false;
            UnInitNetMsg();
        }
    }

    /// <summary>
    /// Acts only while a reconnect or line change is flagged. It clears both flags, closes the step
    /// box and every leveled box, and drops the change-line handlers.
    /// </summary>
    public void ClearSpecialLoginMark()
    {
        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS ||
            Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine)
        {
            Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS = false;
            Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine = false;

            ClearStopLoginStepBox();
            LeveledMessageBox.CloseAllLeveledMessageBox(true);
            UnInitChangeGSLineFuncs();
        }
    }

    private void OnGS2U_ChangeLineResponse(Network.Messages.GS2U_ChangeLineResponse msg)
    {
        if (msg != null)
        {
            CreatePopListByChangeLineResponse(msg);
        }
    }

    private void OnAny_ChangeMap(Network.Messages.Any_ChangeMap msg)
    {
        Database.Cfgmapsetting cfg = Database.Cfgmapsetting.Get((int)msg.m_mapId);

        if (cfg != null)
        {
            // Map changes are handled here only during a line change, and only when the map
            // matches the active scene's map. Other map changes pass through untouched.
            if (loginInfo.isChangeGSLine)
            {
                // Only the first settings store is updated here. LoginChange and the server-list
                // handler write both stores.
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, Singleton<LoginLogic>.Instance.loginInfo.GSLineID);

                PelnoTra.Scene curActiveScene = WorldState.activeScene;
                if (curActiveScene != null && curActiveScene.mapId == cfg.id)
                {
                    Global.OffLineMode = false;
                    LoadingArgs args = new LoadingArgs();
                    args.mapSetting = cfg;
                    args.x = msg.m_x;
                    // The message's y coordinate is used as the scene z coordinate.
                    args.z = msg.m_y;

                    GlobalUI.sharedInstance.CloseAll(false);
                    UIManager.Instance.CloseAllScene(true);

                    SceneLoadingState.SetfirstTimeToMap(curActiveScene, cfg.id);
                    // Reloads the same map at the new position without unloading it, after closing
                    // all UI. The notice request follows 1.5 s later.
                    GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState(GameStateId.SceneLoading, args,
                        ReservedAction.ReLoadNoUnLoad);

                    SendNoticeRequestWithWait();
                }
            }
        }
    }

    /// <summary>
    /// Order matters: handlers are registered before the request is sent, so the response is
    /// caught. The 597 box opened afterwards carries a cancel button until the list arrives.
    /// </summary>
    public void StartChangeLine()
    {
        InitChangeGSLineFuncs();

        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            scene.FreezeLocalPlayer(0.1f);
        }
        ChangeGSLineRequest(ChangeLineRequest.CHANGELINE);
        SetCancelChangeLineMessageBox(TextManager.GetText_S(TextDef.login_getGSOnline));
    }

    private void ChangeGSLineRequest(ChangeLineRequest request = ChangeLineRequest.CHANGELINE)
    {
        U2GS_ChangeLineRequest send = new U2GS_ChangeLineRequest();
        if (send != null)
        {
            // The enum value is sent as a single byte.
            send.m_type = (byte)request;
            Networker.Instance.SendMessage(send);
        }
    }

    private void RequestAccessGS(GameObject sender)
    {
        GameServerInfo GSInfo = UICustomDataHolder.Get(sender).data as GameServerInfo;

        // The click handler is removed first, so a second click on the same button does nothing
        // while the switch runs.
        UIEventListener.Get(sender).onClick = null;

        // A button with no server data rolls back with a prompt through CancelChangeLine.
        if (GSInfo == null)
        {
            string msg = TextManager.GetText_S(TextDef.login_GSChangeLineRollBackMsg);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null, 0, MsgPriority.Low, true, true);
            CancelChangeLine(null);
            return;
        }
        // The box is reopened without a cancel handler, so the switch cannot be cancelled from it
        // once connecting starts.
        SetCancelChangeLineMessageBox(TextManager.GetText_S(TextDef.login_connecting), false);
        Root.coro.StartCoroutine(UIHelps.DoFuncAfterFunc(() =>
        {
            loginInfo.isChangeGSLine = true;
            U2GS_ChangeLineRequestAck ack = new U2GS_ChangeLineRequestAck();
            ack.m_yes = 0; // Client Allow ChangeGSLine
            Networker.Instance.SendMessage(ack);
        }, 0.5f, () =>
        {
            // Runs after the 0.5 s wait. If the chosen line ID is not in the stored list,
            // m_CurLineIndex keeps its previous value.
            loginInfo.m_ChangeType = ChangeLineType.CHANGEWORLD;
            for (int index = 0; index < loginInfo.gameServerList.m_gameServers.Count; index++)
            {
                if (loginInfo.gameServerList.m_gameServers[index].m_lineid == GSInfo.m_lineid)
                {
                    loginInfo.m_CurLineIndex = index;
                    break;
                }
            }

            try
            {
                //lat ServerInfo set, for ReConn auto change back to oldServer
                Networker.Instance.m_lastIP = Networker.Instance.m_ip;
                Networker.Instance.m_lastPort = Networker.Instance.m_port;

                //New ServerInfo set
                Networker.Instance.m_ip = GSInfo.m_ip;
                Networker.Instance.m_port = GSInfo.m_port;

                DoNetDisconnect();
                // Blocks the calling thread for 100 ms between disconnecting and syncing the new
                // line data.
                Thread.Sleep(100);

                // Uses the identity taken from the change-line response in
                // CreatePopListByChangeLineResponse.
                loginInfo.SyncLoginGSData(ms_tempIdentity, GSInfo.m_lineid.ToString());
            }
            finally
            {
                // In finally, so the ticker is asked to connect even if a step above throws.
                ChangeLine_ConnGS();
            }
        }));
    }

    public void SendChangeLineLoginRequest()
    {
        // The account and key come from the login-server result. The role comes from the in-game
        // properties when they exist, otherwise from the role recorded at enter-game time.
        U2GS_ChangeLineLoginRequest pkgBody = new U2GS_ChangeLineLoginRequest();
        if (pkgBody != null)
        {
            pkgBody.m_accountID = Singleton<LoginLogic>.Instance.loginInfo.accountID;
            pkgBody.m_key = Singleton<LoginLogic>.Instance.loginInfo.identity;
            pkgBody.m_protocolVer = 894;

            if (PelnoTra.LPersistentData.props != null)
            {
                pkgBody.m_roleID = PelnoTra.LPersistentData.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
            }
            else
            {
                pkgBody.m_roleID = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.roleID;
            }

            // The sent values are copied into reConnData_GS so a later reconnect reuses the same
            // credentials and role.
            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.accountID = pkgBody.m_accountID;
            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.key = pkgBody.m_key;
            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.protocolVer = pkgBody.m_protocolVer;
            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.roleID = pkgBody.m_roleID;
        }
        Networker.Instance.SendMessage(pkgBody);
    }

    private void CancelChangeLine(GameObject go)
    {
        // While still connected, cancelling sends a deny ack (m_yes 1). After the connection has
        // already been dropped for the switch, it rolls back to the previous line instead.
        if (Networker.Instance.isConnected)
        {
            U2GS_ChangeLineRequestAck ack = new U2GS_ChangeLineRequestAck();
            ack.m_yes = 1; // Client Deny ChangeGSLine
            Networker.Instance.SendMessage(ack);
        }
        else
        {
            Singleton<LoginLogic>.Instance.ChangeLine_RollBackLineGS();
        }
    }

    private void ChangeLine_ConnGS()
    {
        loginTicker.RequestChangeLineGS();
    }

    private void ChangeLine_RollBackLineGS()
    {
        // The local player and cached entities are released before the old line data is restored
        // and the ticker reconnects.
        ReleaseEntities();
        loginInfo.InverseLoginGSData();
        loginTicker.RollBackLineGS();
    }

    private void CreatePopListByChangeLineResponse(Network.Messages.GS2U_ChangeLineResponse changeLineResponse)
    {
        SetCancelChangeLineMessageBox(TextManager.GetText_S(TextDef.login_GSChangeLineGetListSucc));
        bool gsListOk = false;
        if (changeLineResponse != null)
        {
            // Kept in the static field for RequestAccessGS, which syncs it into the login data
            // after the player picks a line.
            ms_tempIdentity = changeLineResponse.m_identity;
            List<GameServerInfo> serverList = changeLineResponse.m_gameServers;
            if (serverList != null && serverList.Count > 0)
            {
                List<ManualSelectionPanel.Btn> btnArray = null;
                ManualSelectionPanel mplPanel = ManualSelectionPanel.CreateNewPanel(serverList.Count, ref btnArray, true);
                if (mplPanel != null)
                {
                    gsListOk = true;
                    #region [PanelCloseCallBack]
                    // Closing the list panel cancels the change.
                    mplPanel.SetPanelCloseCallBackFunc((_go) =>
                    {
                        CancelChangeLine(_go);
                    });
                    #endregion
                    #region [改GSPanel标题]
                    mplPanel.SetTitle(TextManager.GetText_S(Locale.TextDef.login_changeGSInGame_GSList));
                    #endregion
                }
                else 
                {
                    LogWarningToFile("No UI Res of [ManualSelectionPanel]");
                }

                if (btnArray != null)
                {
                    string lineid = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginGSID);
                    // Pairs buttons with servers up to the shorter list. It runs even when no
                    // panel was created, as long as a button list came back.
                    for (int count = 0; count < btnArray.Count && count < serverList.Count; count++)
                    {
                        GameServerInfo serverInfo = serverList[count];
                        ManualSelectionPanel.Btn oneClickButton = btnArray[count];
                        if (serverInfo != null && oneClickButton != null)
                        {
                            // The line matching the stored last-login ID gets CancelChangeLine, so
                            // choosing the current line does not switch. Every other line gets
                            // RequestAccessGS.
                            if (serverInfo.m_lineid.ToString() == lineid)
                            {
                                oneClickButton.SetButton(serverInfo.m_name, CancelChangeLine, serverInfo, true);
                            }
                            else
                            {
                                oneClickButton.SetButton(serverInfo.m_name, RequestAccessGS, serverInfo, false);
                            }
                        }
                    }
                }
            }
        }
        // The failure prompt appears when the panel could not be created or the list was null or
        // empty. The 597 box is closed in every case.
        if (!gsListOk)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.login_getGSOnlineFailed), null, null, 0, MsgPriority.Low, true, true);
        }

        CloseCancelChangeLineMessageBox();
    }

    private LeveledMessageBox SetCancelChangeLineMessageBox(string msg, bool addCancelFunc = true)
    {
        // With addCancelFunc false, the button still shows but has no handler.
        UIEventListener.VoidDelegate cancelFunc = null;
        if (addCancelFunc)
        {
            cancelFunc = CancelChangeLine;
        }

        return LeveledMessageBox.Get(597, msg, TextManager.GetText_S(TextDef.D_4), 
            cancelFunc, null, null, false, false);
    }

    private void CloseCancelChangeLineMessageBox()
    {
        LeveledMessageBox.CloseLeveledMessageBox(597);
    }
}


//--------------------处理各种回调---------------------
public partial class LoginLogic : Singleton<LoginLogic>
{
    #region [MessageBox与相关回调]
    /// <summary>
    /// A static helper shared by every login failure path. Pressing its button runs the optional
    /// callback, then QuitToStartGame. showBtn false hides both buttons of the found box, leaving
    /// the user no way to dismiss it from there.
    /// </summary>
    public static void StopLoginStepBox(string showMsg, System.Action callBack = null, bool showBtn = true, string btnName = null)
    {
        SetShowTips("");

        ButtonInformation quitButton = new ButtonInformation();
        if (!string.IsNullOrEmpty(btnName))
        {
            quitButton.buttonName = btnName;
        }
        else
        {
            quitButton.buttonName = TextManager.GetText_S(TextDef.D_4);
        }
        quitButton.buttonFunc = null;
        quitButton.buttonDelegate = (GameObject _go) =>
        {
            if (callBack != null)
            {
                callBack();
            }
            QuitToStartGame(null, true, true);
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, quitButton, null, 0, MsgPriority.Low, true, true);

        MessageBoxPanel panel = UIManager.Instance.FindUISceneByType<MessageBoxPanel>(false);
        if (panel != null)
        {
            if (panel.buttonOne != null)
            {
                panel.buttonOne.SetActive(showBtn);
            }
            if (panel.buttonTwo != null)
            {
                panel.buttonTwo.SetActive(showBtn);
            }
        }
    }

    public static void SetShowTips(string str)
    {
        // Does nothing when StartBgPanel is not open.
        StartBgPanel panel = UIManager.Instance.FindUISceneByType<StartBgPanel>(false);
        if (panel != null)
        {
            panel.SetShowTips(str);
        }
    }


    public IEnumerator StopLoginStepBox_NoConflict(float sec, string showMsg, System.Action callBack = null, bool showBtn = true, string btnName = null)
    {
        // Waits one frame plus sec, and shows the box only if no message box exists by then, so a
        // box opened in between is not replaced.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(sec);
        MessageBoxPanel existMessageBox = UIManager.Instance.FindUISceneByType<MessageBoxPanel>(false);

        if (existMessageBox == null)
        {
            ButtonInformation quitButton = new ButtonInformation();
            if (!string.IsNullOrEmpty(btnName))
            {
                quitButton.buttonName = btnName;
            }
            else
            {
                quitButton.buttonName = TextManager.GetText_S(TextDef.D_4);
            }
            quitButton.buttonFunc = null;
            quitButton.buttonDelegate = (GameObject _go) =>
            {
                if (callBack != null)
                {
                    callBack();
                }
                QuitToStartGame(null, true, true);
            };

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, quitButton, null, 0, MsgPriority.Low, true, true);
        }
    }

    //------------------平台专用
    public static void TwoWaySelectBox(string showMsg, string btnOneName, UIEventListener.VoidDelegate funOne, string btnTwoName, UIEventListener.VoidDelegate funTwo)
    {
        ButtonInformation btnInfo_1 = new ButtonInformation();
        btnInfo_1.buttonName = btnOneName;
        btnInfo_1.buttonFunc = null;
        btnInfo_1.buttonDelegate = funOne;

        ButtonInformation btnInfo_2 = new ButtonInformation();
        btnInfo_2.buttonName = btnTwoName;
        btnInfo_2.buttonFunc = null;
        btnInfo_2.buttonDelegate = funTwo;

        // Both buttons use only their delegates. Neither closes anything on its own beyond what
        // the delegate does.
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, btnInfo_1, btnInfo_2, 0, MsgPriority.Low, true, true);
    }

    //------------------平台专用
    public static void ClearStopLoginStepBox()
    {
        MessageBoxPanel existMBp = UIManager.Instance.FindUISceneByType<MessageBoxPanel>(false);
        if (existMBp != null)
        {
            UIManager.Instance.CloseScene(existMBp, true);
        }
    }

    public static void DisConnectedMessageBox(string disConnMsg, string btn = null, System.Action voidFunc = null)
    {
        // Disconnects and pauses message handling before showing the box. The box is high priority
        // with a 500 value, and its button quits to start after the optional callback.
        DoNetDisconnect();
        StopHandleNetMsg();

        ButtonInformation btnInfo_1 = new ButtonInformation();
        if (!string.IsNullOrEmpty(btn))
        {
            btnInfo_1.buttonName = btn;
        }
        else
        {
            btnInfo_1.buttonName = TextManager.GetText_S(TextDef.C_4);
        }
        btnInfo_1.buttonFunc = null;
        btnInfo_1.buttonDelegate = (GameObject _go) =>
        {
            if (voidFunc != null)
            {
                voidFunc();
            }
            QuitToStartGame(null, true, true);
        };

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, disConnMsg, btnInfo_1, null, 500, MsgPriority.High, true, true);
    }

    public static void DisConnectedMessageBox(GameSettingData.MessageBoxLevel msgLevel, string disConnMsg, string btn = null, System.Action voidFunc = null)
    {
        DoNetDisconnect();

        string showBtn = string.IsNullOrEmpty(btn) ? TextManager.GetText_S(TextDef.C_4) : btn;
        // Uses the given level as the box ID. After quitting, all leveled boxes are closed.
        LeveledMessageBox.Get((int)msgLevel, disConnMsg, showBtn,
           (_go) =>
           {
               if (voidFunc != null)
               {
                   voidFunc();
               }
               QuitToStartGame(null, true, true);
               LeveledMessageBox.CloseAllLeveledMessageBox(false);
           }, null, null, false, false);
    }

    public static void CancelDisconnectedMsgBox()
    {
        // Closes box 599, the fallback MaskConstReconnectTipsPanel opens, then resumes message
        // handling and resets the delay count.
        LeveledMessageBox.CloseLeveledMessageBox(599);

        ReHandleNetMsg();
        ReStartHeartBeater();
    }

    public static void StopUpdateStepBox(string showMsg)
    {
        ButtonInformation btn = new ButtonInformation();
        btn.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.D_4);
        btn.buttonFunc = null;
        btn.buttonDelegate = (GameObject _go) =>
        {
            QuitToStartGame(null, true, true);
        };

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, btn, null, 0, MsgPriority.Low, true, true);
    }

    public static void ClearMessageBoxPanel()
    {
        UIHelps.CloseOpenedUIPanel<MessageBoxPanel>();
    }

    public static void NullSceneLoadingTransition()
    {
        Singleton<MessageBoxManager>.Instance.ClearTipsMsg();
    }
    #endregion

    #region[处理断线]
    public static void StopHandleNetMsg()
    {
        // The skip count is cleared first, then set to int.MaxValue frames. ReHandleNetMsg clears
        // it again.
        ReHandleNetMsg();
        Networker.sharedInstance.AddSkipFrame(int.MaxValue);
    }

    public static void ReHandleNetMsg()
    {
        Networker.sharedInstance.ClearSkipFrame();
    }

    /// <summary>
    /// StopHeartBeater, ReStartHeartBeater and SetHeartBeaterListener all only reset the net delay
    /// count, so ReStartHeartBeater resets it twice.
    /// </summary>
    public static void StopHeartBeater()
    {
        Singleton<SimpleNetDelay>.Instance.ResetNetDelayCount();
    }

    public static void ReStartHeartBeater()
    {
        SetHeartBeaterListener();
        Singleton<SimpleNetDelay>.Instance.ResetNetDelayCount();
    }

    public static void SetHeartBeaterListener()
    {
        Singleton<SimpleNetDelay>.Instance.ResetNetDelayCount();
    }

    public void ReStartHeartBeaterFromBackgroundRunner()
    {
        ReStartHeartBeater();
        // When still connected, the stale disconnect box is closed. When disconnected in World,
        // automatic reconnect starts. Message handling resumes at the end in every case.
        if (Networker.Instance.isConnected)
        {
            LeveledMessageBox.CloseLeveledMessageBox(599);
        }
        else
        {
            //在WorldState且网络处于断开状态下才允许自动重连
            if (CheckIsWorldState())
            {
                AutoReConnFunc();
            }
        }
        ReHandleNetMsg();
    }

    public void OnGSNetStateChanged(Network.SocketClient.Status state)
    {
        // An external handler fully replaces the disconnect handling below.
        if (onNetStatusChanged != null)
        {
            onNetStatusChanged(state);
        }
        else
        {
            if (state == Network.SocketClient.Status.Disconnected)
            {
                // On disconnect, the listener is removed first so repeated disconnect events from
                // this connection do not re-enter.
                DeleteNetStateListener();
                StopHeartBeater();
                loginTicker.StopLoginTicker();

                //在WorldState且网络处于断开状态下才允许自动重连
                if (CheckIsWorldState())
                {
                    AutoReConnFunc();
                }
                else
                {
                    // Outside World with a reconnect pending, reconnect starts, and the disconnect
                    // box is shown either way.
                    if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                    {
                        Singleton<LoginLogic>.Instance.DoReConnToServer();
                    }

                    DisConnectedMessageBox(GameSettingData.MessageBoxLevel.MessageBox_Disconnect, Singleton<TextManager>.Instance.GetText(TextDef.NetDisconnected));
                }
            }
        }
        // Runs for every state change, so message processing resumes even after a disconnect box
        // above paused it.
        ReHandleNetMsg();
    }

    public static void PreQuit()
    {
        //登陆界面隐藏显示窗口
        ShowEffectUIController.Instance.QuitGame();
        //Client Data clear
        CopyPanel.ClearSelectCopy();
        MountDatas.release();
        RankPanel.ClearData(0);
        Database.Copy.ResetScore();

        // Disconnect also removes the state listener, so the removal on the next line repeats it.
        DoNetDisconnect();
        Singleton<LoginLogic>.Instance.DeleteNetStateListener();
    }

    public static void QuitToStartGame(object arg = null, bool toShowLoadingPanel = true, bool resetAutoLogin = true)
    {
        // All scenes are closed before data is cleared and the start background is opened.
        UIManager.Instance.CloseAllScene(true);

        Client.gameLogicEnum = Client.GameLogicEnum.Normal;

        //尝试调回选人
        if (resetAutoLogin)
        {
            // resetAutoLogin false keeps the default-server choice. QuitToStartGame_NoticeServer
            // passes false.
            Singleton<LoginLogic>.Instance.loginInfo.useDefaultServer = false;
        }

        RechargeData.Clear(TRechargeType.all);

        MacInfoPlugin.OnLogoutGame();
        PreQuit();
        StartBgPanel.Open();

        //CloseLoadingPanel
        if (!toShowLoadingPanel)
        {
            // Passing false for toShowLoadingPanel closes any open loading panel.
            UIHelps.CloseOpenedUIPanel<LoadingPanel>();
        }

        // The actual state change is left to the platform implementation's coroutine.
        Root.coro.StartCoroutine(Singleton<LoginLogic>.Instance.loginFunc.QuitToUpdateState(arg));
    }

    public static void QuitToStartGame_NoticeServer(LogoutReason reson)
    {
        Root.coro.StartCoroutine(UIHelps.DoFuncAfterFunc(() =>
        {
            // The logout message is sent only if still connected and a scene exists, with the
            // local player's code and the reason as a byte. The hard quit follows 5 s later either
            // way.
            if (Networker.Instance.isConnected)
            {
                Any_PlayerLogout sendmsg = new Any_PlayerLogout();
                PelnoTra.Scene curActiveScene = WorldState.activeScene;
                if (curActiveScene != null)
                {
                    ulong roleID = curActiveScene.GetLocalPlayerCode();
                    sendmsg.m_code = roleID;
                    sendmsg.m_reason = (byte)reson;

                    Networker.Instance.SendMessage(sendmsg);

                    LogToFile(string.Format("-------Send Any_PlayerLogout------ Role ID : {0}", roleID));

                    DoPreNetDisconnect();
                }
            }
        }, 5F, () =>
        {
            QuitToStartGame(null, false, false);
        }));
    }

    public void StopLoginTicker()
    {
        if (loginTicker != null)
        {
            loginTicker.StopLoginTicker();
        }
    }

    public static void DoNetDisconnect()
    {
        // Local cleanup runs before the socket is closed, so nothing is dequeued or reported for
        // the closing connection.
        DoPreNetDisconnect();
        Networker.Instance.Disconnect(false);
    }

    public static void DoPreNetDisconnect()
    {
        // Order: reset the delay count, pause handling, remove the state listener, then drop
        // queued received messages.
        StopHeartBeater();
        StopHandleNetMsg();
        Singleton<LoginLogic>.Instance.DeleteNetStateListener();
        Networker.Instance.ClearRecvQueue();
    }

    public static void DoNetConnected()
    {
        // Reverses DoPreNetDisconnect, except the receive queue, which starts empty.
        ReHandleNetMsg();
        ReStartHeartBeater();
        Singleton<LoginLogic>.Instance.AddNetStateListener();
    }
    #endregion

    #region [登陆服和服务器相关逻辑]
    /// <summary>
    /// Login GameServer
    /// </summary>
    public void AccessGameServer(GameServerInfo gameServerInfo)
    {
        // Connection work is delegated to the ticker, which is created on first use.
        loginTicker.AccessGameServer(gameServerInfo);
    }

    /// <summary>
    /// Login和GS的区分逻辑，非均处于LoginState状态
    /// </summary>
    public void LoginLS()
    {
        loginTicker.LoginLS();
    }
    #endregion

    #region[Register a GSNetState Change Hanlder!]
    public void AddNetStateListener()
    {
        // Adds OnGSNetStateChanged to the network state-change event. DeleteNetStateListener
        // removes it again, and DoNetConnected and DoPreNetDisconnect call these two.
        Networker.Instance.onStateChanged += OnGSNetStateChanged;
    }

    public void DeleteNetStateListener()
    {
        Networker.Instance.onStateChanged -= OnGSNetStateChanged;
    }
    #endregion

    #region [断线重连]
    //比对mask显示的Panel   ,  比对mask消失的Panel
    public static List<string> SelectMaskPanel()
    {
        List<string> panelArr = new List<string>();
        string showPanel = "LoadingPanel";
        // Returns two names: UpdatingPanel if it is open, otherwise LoadingPanel, followed by
        // "StartBgPanel". The initial value is replaced in both branches.
        if (UIManager.Instance.FindScene("UpdatingPanel") != null)
        {
            showPanel = typeof(UpdatingPanel).Name;
        }
        else
        {
            showPanel = typeof(LoadingPanel).Name;
        }
        panelArr.Add(showPanel);
        panelArr.Add("StartBgPanel");
        return panelArr;
    }
    #endregion

    #region [状态判断]
    public static bool CheckIsWorldState()
    {
        return CheckInGameState(GameStateId.World);
    }

    public static bool CheckInGameState(GameStateId gameState)
    {
        bool retBool = false;
        // Uses the unchecked instance with a null check, so it returns false instead of failing
        // while the scene manager does not exist.
        GameSceneManager gameSceneManager = GameSceneManager.sharedInstanceUnsafe;
        if (gameSceneManager != null)
        {
            IGameScene curScene = gameSceneManager.GetCurrentTickScene();
            if (curScene != null)
            {
                GameStateBase gameState_C = curScene.GetCurrentState() as GameStateBase;
                if (gameState_C != null && gameState_C.GetStateId() == gameState)
                {
                    retBool = true;
                }
            }
        }

        return retBool;
    }

    public static bool CheckIsTargetStateOrGameSceneNotInited(GameStateId gameState)
    {
        // Starts true so that a missing manager, scene or GameStateBase state counts as the target
        // state.
        bool retBoolTargetState = true;
        bool retBoolGameSceneNotInited = false;
        GameSceneManager gameSceneManager = GameSceneManager.sharedInstanceUnsafe;
        if (gameSceneManager != null)
        {
            IGameScene curScene = gameSceneManager.GetCurrentTickScene();
            if (curScene != null)
            {
                GameStateBase gameState_C = curScene.GetCurrentState() as GameStateBase;
                if (gameState_C != null)
                {
                    retBoolTargetState = (gameState_C.GetStateId() == gameState);

                    if (gameState_C.GetStateId() == GameStateId.Default)
                    {
                        retBoolGameSceneNotInited = true;
                    }    
                }
            }
        }

        // True when no GameStateBase state could be read (no manager, no scene, or a state of
        // another type), when the current state is the gameState argument, or when it is Default.
        return (retBoolTargetState || retBoolGameSceneNotInited);
    }

    public static GameStateId getCurrentGameStateID
    {
        get
        {
            // Uses sharedInstance, unlike the checks above. No scene, or a state of another type,
            // reports Default.
            IGameScene curScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
            if (curScene != null)
            {
                GameStateBase gameState_C = curScene.GetCurrentState() as GameStateBase;
                if (gameState_C != null)
                {
                    return gameState_C.GetStateId();
                }
            }
            return GameStateId.Default;
        }
    }
    #endregion

    #region Entites The Tool Method
    /// <summary>
    /// 删除mainScene的本地角色
    /// </summary>
    /// <param name="mainScene"></param>
    public void DeleteLocalPLayer(PelnoTra.Scene mainScene)
    {
        // mainScene must not be null. The player is removed from the entity list before the
        // local-player references are cleared and its root destroyed.
        mainScene.entities.Remove(mainScene.GetLocalPlayerCode());
        var container = mainScene.entities;
        if (container != null)
        {
            container.SetLocalPlayer(null);
        }
        mainScene.SetLocalPlayer(null);
        PelnoTra.LocalPlayerRoot.Destroy();
    }

    private void ReleaseEntities()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            scene.FreezeLocalPlayer(0.1f);
            DeleteLocalPLayer(scene);

            // The remaining entities, without the local player, are handed to the scene for
            // deferred removal.
            List<PelroTo.Entity> caches = scene.entities.GetAll(true);
            if (caches != null)
            {
                caches.Remove(scene.GetLocalPlayer());
                scene.SetDefferRemoveCache(caches);
            }
        }
    }
    #endregion

    private static void SendNoticeRequestWithWait()
    {
        // Sent 1.5 s later, with an MD5 of the known notice ID list.
        Root.coro.StartCoroutine(UIHelps.DoFuncAfterFunc(null, 1.5f, () =>
            {
                U2GS_NoticeRequest request = new U2GS_NoticeRequest();
                request.m_md5 = Singleton<GameNoticeData>.Instance.NoticeIDListMD5_Normal();
                Networker.Instance.SendMessage(request);
            }));
    }

    public void ReConnectGameServer_DisconnectedInGame(bool mask = true)
    {
        bool canBackToLogin = false;
        GameStateId gameStateID = getCurrentGameStateID;
        // Only World and Login count as recoverable, and only when the ticker exists. Any other
        // state shows the disconnect box and logs a warning.
        switch (gameStateID)
        {
            case GameStateId.World:
                if (loginTicker != null)
                {
                    canBackToLogin = true;
                }
                break;
            case GameStateId.Login:
                if (loginTicker != null)
                {
                    canBackToLogin = true;
                }
                break;
            default:
                canBackToLogin = false;
                break;
        }

        if (canBackToLogin)//在login与World状态下，认为可以通过ReconnectTicker恢复
        {
            // The reconnect flag makes the later server-list handler prefer the remembered line
            // and count retries.
            loginInfo.isReConnToGS = true;
            StopLoginTicker();
            LeveledMessageBox.CloseAllLeveledMessageBox(false);
            Root.coro.StartCoroutine(Singleton<LoginLogic>.Instance.loginFunc.QuitToLoginState(null));
        }
        else if (!canBackToLogin)
        {
            DisConnectedMessageBox(GameSettingData.MessageBoxLevel.MessageBox_Disconnect, Singleton<TextManager>.Instance.GetText(TextDef.NetDisconnected));
            LogWarningToFile("Net State is NetDisconnected!!");
        }
    }
    public void AutoReConnFunc()
    { 
        // Closes every leveled box and clears client data, then shows the reconnect panel with a
        // countdown and reset data.
        LeveledMessageBox.CloseAllLeveledMessageBox(true);
        PreQuit();
        MaskConstReconnectTipsPanel(true, true, true);
    }

    public void DoReConnToServer()
    {
        // Clears client data first, then either starts the reconnect through the login state or
        // shows the disconnect box.
        PreQuit(); 
        ReConnectGameServer_DisconnectedInGame();
    }

    public bool SendEnterGameMessage_LastLoginRole(GS2U_UserPlayerList playerList)
    {
        // Enters the game only if the recorded role is still in the list. It returns false for a
        // null list or a missing role.
        if (playerList != null && playerList.m_info != null)
        {
            for (int index = 0; index < playerList.m_info.Count; index++)
            {
                UserPlayerData userData = playerList.m_info[index];
                if (userData != null && userData.m_roleID == loginInfo.reConnData_GS.roleID)
                {
                    SendEnterGameMessage(loginInfo.reConnData_GS.roleID);
                    return true;
                }
            }
        }
        return false;
    }

    public ReconnectTipsPanel MaskConstReconnectTipsPanel(bool countDown = false, bool resetData = false, bool forceClose = false)
    {
        // Asks for the panel with countdown values 10 and 1. If none can be shown, the plain 599
        // box with no button handler is opened instead.
        ReconnectTipsPanel panel = ReconnectTipsPanel.Get(countDown, 10f, 1f, resetData, forceClose);
        if (panel == null)
        {
            LeveledMessageBox.Get(599,
                   Singleton<TextManager>.Instance.GetText(TextDef.NetDisconnected),
                   Singleton<TextManager>.Instance.GetText(TextDef.C_4), null, null, null, false, false);
        }

        return panel;
    }

    public void ConstReconnectTipsPanelTimes(int reconnTimes)
    {
        // Runs only in reconnect mode. Example: reconnTimes 3 formats the attempt text with 3 and
        // sets the panel buttons to (true, false).
        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
        {
            ReconnectTipsPanel panel = Singleton<LoginLogic>.Instance.MaskConstReconnectTipsPanel();
            if (panel != null)
            {
                panel.setAppendMessage = string.Format(TextManager.GetText_S(TextDef.login_reconnent_message2), reconnTimes);
                panel.SetBtnClickAble(true, false);
            }
        }
    }
}

public partial class LoginLogic : Singleton<LoginLogic>
{
    /// <summary>
    /// Shared by every instance. It is set true by OnLS2U_LoginResult and false by both login
    /// registration methods, and it gates the queue handler.
    /// </summary>
    private static bool ms_gotLoginResult = false;
    /// <summary>
    /// Identity from the last change-line response, read by RequestAccessGS after the player picks
    /// a line.
    /// </summary>
    private static string ms_tempIdentity = string.Empty;
}
