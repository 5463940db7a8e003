/*
 * Runs the network side of login as a per-frame state machine. InitLoginTicker builds one
 * QueueDelegateSystem per LoginTickerStateControl value, and Update ticks whichever queue is
 * current. The public entry methods only pick the next state, sometimes after setting the target
 * address. Each connecting state starts a delayed socket connect, polls Networker.isConnected and,
 * on timeout, retries with a counter, moves to another server or rolls back the line. Once
 * connected, the state's next step sends the login or reconnect message. Networker.Instance's
 * address, the static retry counter and LoginLogic's loginInfo are shared by all states.
 */
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using UnityEngine;
using System.Net.Sockets;
using Common.CommonHelper;

public class LoginTicker : MonoBehaviour
{
    #region
    //=============  Public Member  =============
    static public List<GameServerInfo> gameServerInfos = new List<GameServerInfo>();

    /// <summary>
    /// Retry ceiling for the LS and GS-reconnect states. The timeout handler compares
    /// ms_connectTimes with it before incrementing. With 5, there is one first attempt plus retries
    /// at counts 1 to 5, and the next timeout gives up.
    /// </summary>
    public const int msr_connectRetryMaxTime = 5;

    //=============  Private Member  =============
    static int ms_connectTimes = 0;
    /// <summary>
    /// Timeout used by the GS reconnect state.
    /// </summary>
    static public float ms_timeIntervalShort = 5f;
    /// <summary>
    /// Timeout used by the LS login, GS login and both line-change states.
    /// </summary>
    static public float ms_timeIntervalNormal = 8f;
    static public float ms_timeIntervalLong = 10f;
    /// <summary>
    /// Seconds to wait before each socket connect. InitLoginTicker replaces it from a config value
    /// given in milliseconds.
    /// </summary>
    static public float m_fChangeSocketDelayTime = 0.5f;

    private Network.Messages.GameServerInfo m_curGameServerInfo;

    /// <summary>
    /// Setting a server also points Networker's ip and port at it, so the next connect goes there.
    /// Setting null keeps the previous address.
    /// </summary>
    public Network.Messages.GameServerInfo curGameServerInfo
    {
        set
        {
            m_curGameServerInfo = value;
            if (m_curGameServerInfo != null)
            {
                Network.Networker.Instance.m_ip = m_curGameServerInfo.m_ip;
                Network.Networker.Instance.m_port = m_curGameServerInfo.m_port;
            }
        }
        get
        {
            return m_curGameServerInfo;
        }
    }

    /// <summary>
    /// Cleared by StopLoginTicker; while false, socket errors cannot switch to SOCKET_ERROR. Each
    /// connecting state sets it back to true in its first step.
    /// </summary>
    bool m_isTicking = true;
    #endregion

    /// <summary>
    /// One queue per state, keyed by the state; only the current queue is ticked.
    /// </summary>
    QueueDataSystem<LoginTickerStateControl, QueueDelegateSystem> allQueueDatas;

    //=============  Init Function  =============
    //开始
    public void InitLoginTicker()
    {
        // Created lazily, but the queues are pushed again on each call to InitLoginTicker.
        if (allQueueDatas == null)
        {
            allQueueDatas = new QueueDataSystem<LoginTickerStateControl, QueueDelegateSystem>();
        }

        allQueueDatas.PushQueue(LoginTickerStateControl.SOCKET_ERROR, InitQueueSystemForLoginTicker(LoginTickerStateControl.SOCKET_ERROR));
        // DEFAULT gets a null queue because its case in InitQueueSystemForLoginTicker builds
        // nothing.
        allQueueDatas.PushQueue(LoginTickerStateControl.DEFAULT, InitQueueSystemForLoginTicker(LoginTickerStateControl.DEFAULT));
        allQueueDatas.PushQueue(LoginTickerStateControl.LOGIN_LS, InitQueueSystemForLoginTicker(LoginTickerStateControl.LOGIN_LS));
        allQueueDatas.PushQueue(LoginTickerStateControl.LOGIN_GS, InitQueueSystemForLoginTicker(LoginTickerStateControl.LOGIN_GS));
        allQueueDatas.PushQueue(LoginTickerStateControl.CHANGELINE_GS, InitQueueSystemForLoginTicker(LoginTickerStateControl.CHANGELINE_GS));
        allQueueDatas.PushQueue(LoginTickerStateControl.CHANGELINE_GS_RollBack, InitQueueSystemForLoginTicker(LoginTickerStateControl.CHANGELINE_GS_RollBack));
        allQueueDatas.PushQueue(LoginTickerStateControl.RECONNECT_GS_REQUESTING, InitQueueSystemForLoginTicker(LoginTickerStateControl.RECONNECT_GS_REQUESTING));

        string _fSocketDelayTime = string.Empty;
        if (ConfigManager.global != null)
        {
            ConfigManager.global.PushPath("Root.LoginServer");
            _fSocketDelayTime = ConfigManager.global.GetString("ChangeSocketDelayTime");
            ConfigManager.global.PopPath();
        }
        // The config text is whole milliseconds, so "800" becomes 0.8 seconds. Missing, empty or
        // non-integer text such as "0.8" falls back to 0.5 seconds.
        int result = 0;
        if (string.IsNullOrEmpty(_fSocketDelayTime) || !int.TryParse(_fSocketDelayTime, out result))
            m_fChangeSocketDelayTime = 0.5f;
        else
            m_fChangeSocketDelayTime = result / 1000f;
    }

    /// <summary>
    /// Ends the current queue and clears m_isTicking, which blocks the SOCKET_ERROR switch until a
    /// state's first step sets it again.
    /// </summary>
    public void StopLoginTicker()
    {
        if (allQueueDatas != null)
        {
            allQueueDatas.EndTickQueueDelegateSystem();
        }

        m_isTicking = false;
    }

    #region customFunc
    /// <summary>
    /// Advances the current state's queue once per frame. Nothing runs until InitLoginTicker has
    /// created the container.
    /// </summary>
    private void Update()
    {
        if (allQueueDatas != null)
        {
            allQueueDatas.TickCurrentQueue();
        }
    }

    private void OnDestroy()
    {
        if (allQueueDatas != null)
        {
            allQueueDatas.Clear();
        }
    }

    /// <summary>
    /// The button callback wraps func so a null func is allowed. With hideBtn, the shown box's
    /// button child is deactivated right after display, leaving a message with no button.
    /// </summary>
    private void SetMessageBox(string btnStr, string msgStr, System.Action func, bool hideBtn = false)
    {
        ButtonInformation _fBtnInfo = new ButtonInformation();
        _fBtnInfo.buttonName = btnStr;
        _fBtnInfo.buttonFunc = null;
        _fBtnInfo.buttonDelegate = (_go) =>
        {
            if (func != null)
                func();
        };

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msgStr, _fBtnInfo, null, 0, MsgPriority.Low, true, true);

        if (hideBtn)
        {
            MessageBoxPanel _fMsgBoxHandle = Common.UIManager.Instance.FindUISceneByType<MessageBoxPanel>(false);
            if (_fMsgBoxHandle != null)
            {
                GameObject btnObj = _fMsgBoxHandle.transform.FindChild("Anchor/Offset/Button").gameObject;
                if (btnObj != null)
                {
                    NGUITools.SetActive(btnObj, false);
                }
            }
        }
    }

    /// <summary>
    /// Closes the open message box, if any, looked up by type.
    /// </summary>
    private void ClearMessageBox()
    {
        MessageBoxPanel _fMsgBoxHandle = Common.UIManager.Instance.FindUISceneByType<MessageBoxPanel>(false);
        if (_fMsgBoxHandle != null)
        {
            Common.UIManager.Instance.CloseScene(_fMsgBoxHandle);
        }
    }

    /// <summary>
    /// Does nothing before InitLoginTicker has created the container.
    /// </summary>
    void ChangeToTargetState(LoginTickerStateControl state)
    {
        if (allQueueDatas != null)
        {
            allQueueDatas.ChangeTickQueue(state);
        }
    }

    public void RequestChangeLineGS()
    {
        ChangeToTargetState(LoginTickerStateControl.CHANGELINE_GS);
    }

    /// <summary>
    /// Points Networker at the chosen server and drops the current connection. It then enters the
    /// reconnect state if loginInfo flags a GS reconnect, or the normal GS login state otherwise.
    /// </summary>
    public void AccessGameServer(GameServerInfo gameServerInfo)
    {
        this.curGameServerInfo = gameServerInfo;
        LoginLogic.DoNetDisconnect();
        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
        {
            ChangeToTargetState(LoginTickerStateControl.RECONNECT_GS_REQUESTING);
        }
        else
        {
            ChangeToTargetState(LoginTickerStateControl.LOGIN_GS);
        }
    }

    public void LoginLS()
    {
        // Lets LoginLogic adjust the connect address before the LS state's first step connects.
        Singleton<LoginLogic>.Instance.AdaptConnAddress();
        ChangeToTargetState(LoginTickerStateControl.LOGIN_LS);
    }

    public void RollBackLineGS()
    {
        ChangeToTargetState(LoginTickerStateControl.CHANGELINE_GS_RollBack);
    }

    public void ReConnectGSState()
    {
        ChangeToTargetState(LoginTickerStateControl.RECONNECT_GS_REQUESTING);
    }

    void SocketConnError(bool safeMode = false)
    {
        // Switches only while ticking and only if CanChangeToSocketConnErrorState allows it. That
        // check can itself show a message or move on to the next line.
        if (allQueueDatas != null && CanChangeToSocketConnErrorState())
        {
            if (safeMode == true)
            {
                ChangeToTargetState(LoginTickerStateControl.SOCKET_ERROR);
            }
            else
            {
                ChangeToTargetState(LoginTickerStateControl.SOCKET_ERROR);
            }
        }
    }

    /// <summary>
    /// Refuses while stopped, while a GS reconnect is flagged, or in RECONNECT_GS_REQUESTING. In
    /// LOGIN_GS with no line change, it shows a server-unavailable box and allows the switch.
    /// During a world change, it asks LoginLogic for the next line and refuses. Every other case
    /// allows it.
    /// </summary>
    private bool CanChangeToSocketConnErrorState()
    {
        bool canChange = true;
        if (!m_isTicking || Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
        {
            return false;
        }
        LoginTickerStateControl currentState = allQueueDatas.GetCurrentState();
        if (currentState == LoginTickerStateControl.RECONNECT_GS_REQUESTING)
        {
            canChange = false;
        }
        else if (currentState == LoginTickerStateControl.LOGIN_GS)
        {
            if (Singleton<LoginLogic>.Instance.loginInfo.m_ChangeType == ChangeLineType.CHANGELINENULL)
            {
                LoginLogic.DisConnectedMessageBox(Locale.TextManager.GetText_S(Locale.TextDef.login_serverAccessUnavailable));
                canChange = true;
            }
            else
                if (Singleton<LoginLogic>.Instance.loginInfo.m_ChangeType == ChangeLineType.CHANGEWORLD)
                {
                    Singleton<LoginLogic>.Instance.ChangeNextLine();
                    canChange = false;
                }
                else
                    if (Singleton<LoginLogic>.Instance.loginInfo.m_ChangeType == ChangeLineType.CHANGEWORLD)
                    {
                        LoginLogic.DisConnectedMessageBox(Locale.TextManager.GetText_S(Locale.TextDef.wolrd_ChangeLineError));
                        canChange = true;
                    }
        }
        return canChange;
    }


    /// <summary>
    /// Socket Connect_With Wait Frames.
    /// </summary>
    /// <param name="frames"></param>
    private void SocketConnect_WithWaitFrames(int frames)
    {
        // Unity runs the coroutine up to its first yield inside StartCoroutine. So the Disconnect
        // happens before ReHandleNetMsg, while the connect comes frames later on Root.coro.
        Root.coro.StartCoroutine(WaitFramesConnFunc(frames));
        LoginLogic.ReHandleNetMsg();
    }

    /// <summary>
    /// Wait frames and match the conditions.
    /// </summary>
    /// <param name="waitFrames"></param>
    private System.Collections.IEnumerator WaitFramesConnFunc(int waitFrames = 2)
    {
        Networker.Instance.Disconnect();

        // The frame waits come first, then the configured delay. With 3 frames and 0.5 seconds,
        // the connect starts after four end-of-frame yields plus half a second.
        if (waitFrames > 0)
        {
            for (int i = 0; i < waitFrames; i++)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(m_fChangeSocketDelayTime);

        Networker.Instance.AsyncConnect(-1);
    }
    #endregion

    #region multFunc

    void SendLoginGSMsg()
    {
        // Refreshes the stored reconnect data first, so a later reconnect request sends the same
        // account, key and protocol version as this login.
        RefreshLoginGSData();
        U2GS_RequestLogin _fLoginRequest = new U2GS_RequestLogin();
        _fLoginRequest.m_protocolVer = 894;
        _fLoginRequest.m_accountID = Singleton<LoginLogic>.Instance.loginInfo.accountID;
        _fLoginRequest.m_key = Singleton<LoginLogic>.Instance.loginInfo.identity;
        Networker.Instance.SendMessage(_fLoginRequest); //LoginGS
    }

    void RefreshLoginGSData()
    {
        Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.accountID = Singleton<LoginLogic>.Instance.loginInfo.accountID;
        Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.key = Singleton<LoginLogic>.Instance.loginInfo.identity;
        Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.protocolVer = 894;
    }

    private void SendReconnectLoginRequest()
    {
        RefreshLoginGSData();
        // Built from reConnData_GS rather than from loginInfo directly. The roleID sent is
        // whatever was stored there earlier, because RefreshLoginGSData does not set it.
        U2GS_ReconnectLoginRequest _fMsg = new U2GS_ReconnectLoginRequest();
        _fMsg.m_accountID = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.accountID;
        _fMsg.m_key = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.key;
        _fMsg.m_protocolVer = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.protocolVer;
        _fMsg.m_roleID = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.roleID;
        Networker.Instance.SendMessage(_fMsg);
    }

    /// <summary>
    /// Builds the step list for one state with AddFuncToLoop, in the order the steps are added. A
    /// connecting step carries an action, a timeout Clocks with its callback and mode, and a check
    /// polling Networker.isConnected; the following step acts on the live connection. The lambdas
    /// capture retSystem, so timeout and dialog callbacks can end this state's own queue. DEFAULT
    /// returns null.
    /// </summary>
    QueueDelegateSystem InitQueueSystemForLoginTicker(LoginTickerStateControl state)
    {
        QueueDelegateSystem retSystem = null;
        switch (state)
        {
            case LoginTickerStateControl.SOCKET_ERROR:
                retSystem = new QueueDelegateSystem();
                retSystem.AddFuncToLoop(delegate()
                {
                    // Logs the failing address, then shows the socket error. Developer builds add
                    // the ip and port to the message text.
                    LoginLogic.LogWarningToFile(string.Concat(new object[] {
                    "Socket Connect Error --> IP:", Networker.Instance.m_ip, " PORT:", Networker.Instance.m_port, " Plz Check SocketErrorLog.log file",
                }));
                    if (Singleton<LocalVersion>.Instance.developer)
                    {
                        LoginLogic.DisConnectedMessageBox(string.Concat(Locale.TextManager.GetText_S(Locale.TextDef.login_socketError),
                                                                                               " \nIP : ",
                                                                                               Networker.Instance.m_ip,
                                                                                               " \nPort : ",
                                                                                               Networker.Instance.m_port));
                    }
                    else
                    {
                        LoginLogic.DisConnectedMessageBox(Locale.TextManager.GetText_S(Locale.TextDef.login_socketError));
                    }
                    LeveledMessageBox.CloseLeveledMessageBox(599);
                });
                return retSystem;

            case LoginTickerStateControl.DEFAULT:
                break;

            case LoginTickerStateControl.LOGIN_LS:
                retSystem = new QueueDelegateSystem();
                retSystem.AddFuncToLoop(delegate ()
                {
                    // First step resets the retry counter before connecting to the login server.
                    m_isTicking = true;
                    ms_connectTimes = 0;
                    TryToConnectToLS(retSystem);
                },
                new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(ms_timeIntervalNormal, true, null, delegate()
                {
                    // At a count of 5, the queue ends and a cannot-connect message appears. Below
                    // that, the count goes up, for example to 3. The retry then shows the connect
                    // text, a newline, the tries label and "[3]" in a box with a stop button.
                    if (ms_connectTimes >= msr_connectRetryMaxTime)
                    {
                        ShowCanNotConnMessage(ref retSystem);
                    }
                    else
                    {
                        ms_connectTimes++;
                        LoginLogic.LogToFile("Socket Connect Over Time! [Login Server]");

                        // During a GS reconnect, the attempt number is also shown on the reconnect
                        // tips panel.
                        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                        {
                            Singleton<LoginLogic>.Instance.ConstReconnectTipsPanelTimes(ms_connectTimes);
                        }

                        TryToConnectToLS(retSystem, string.Concat(new object[] {
                        Locale.TextManager.GetText_S(Locale.TextDef.login_socketConn),
                        "\n",
                        Locale.TextManager.GetText_S(Locale.TextDef.login_tryingTimes),
                        "[",
                        ms_connectTimes,
                        "]",
                    }), true);
                    }
                }), QueueDelegateSystem.TimeOverCallBack.DOTIMER),
                    delegate()
                    {
                        // Success check: once connected, it runs DoNetConnected before reporting
                        // true.
                        if (Networker.Instance.isConnected)
                        {
                            LoginLogic.DoNetConnected();
                            return true;
                        }
                        return false;
                    });

                // Runs after the connection is up. It starts the platform login and shows the LS
                // authentication tip.
                retSystem.AddFuncToLoop(delegate()
                {
                    //================ Platform ================
                    Singleton<LoginLogic>.Instance.loginFunc.PlatformLogin();
                    LoginLogic.SetShowTips(Locale.TextManager.GetText_S(Locale.TextDef.login_authenticatingLS));
                });
                return retSystem;

            case LoginTickerStateControl.LOGIN_GS:
                retSystem = new QueueDelegateSystem();
                retSystem.AddFuncToLoop(delegate()
                {
                    m_isTicking = true;
                    TryToConnectToGS(retSystem, Locale.TextManager.GetText_S(Locale.TextDef.login_socketConn));

                    PlatformInterface.LogMark(17);
                },
                new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(ms_timeIntervalNormal, true, null, delegate()
                {
                    LoginLogic.LogToFile("Socket Connect  Over Time, try next server! [Game Server]");

                    // When servers remain, it takes the head of gameServerInfos and calls
                    // AccessGameServer with it, so the list loses one entry per timeout. With none
                    // left, only the timeout box with the C_4 button is shown.
                    if (gameServerInfos != null && gameServerInfos.Count > 0)
                    {
                        LoginLogic.DisConnectedMessageBox(Locale.TextManager.GetText_S(Locale.TextDef.login_connTimeoutReConnMsg), Locale.TextManager.GetText_S(Locale.TextDef.D_4), delegate()
                        {
                            retSystem.EndTickQueueDelegateSystem();
                        });

                        GameServerInfo tempSi = gameServerInfos[0];
                        gameServerInfos.RemoveAt(0);
                        AccessGameServer(tempSi);
                    }
                    else
                    {
                        LoginLogic.DisConnectedMessageBox(Locale.TextManager.GetText_S(Locale.TextDef.login_connTimeoutMsg), Locale.TextManager.GetText_S(Locale.TextDef.C_4), delegate()
                        {
                            retSystem.EndTickQueueDelegateSystem();
                        });
                    }
                }), QueueDelegateSystem.TimeOverCallBack.DOAGAIN),
                    delegate()
                    {
                        if (Networker.Instance.isConnected)
                        {
                            LoginLogic.DoNetConnected();
                            return true;
                        }
                        return false;
                    });
                retSystem.AddFuncToLoop(delegate()
                {
                    // If a GS reconnect is flagged, it hands over to the reconnect state, which
                    // sends the login after its own connect. Otherwise the login message is sent
                    // here.
                    if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                        ReConnectGSState();
                    else
                    {
                        LoginLogic.SetShowTips(Locale.TextManager.GetText_S(Locale.TextDef.login_authenticatingGS));
                        SendLoginGSMsg();
                    }
                });
                return retSystem;

            case LoginTickerStateControl.CHANGELINE_GS:
                retSystem = new QueueDelegateSystem();
                retSystem.AddFuncToLoop(delegate()
                {
                    m_isTicking = true;
                    try
                    {
                        string _fStrLog = string.Format("Change Line ==> IP:[{0}] Port:[{1}] [Game Server]", Networker.Instance.m_ip, Networker.Instance.m_port);
                        // Connects to whatever address Networker holds at this moment.
                        SocketConnect_WithWaitFrames(3);
                    }
                    catch (SocketException)
                    {
                        SocketConnError(false);
                        retSystem.EndTickQueueDelegateSystem();
                        LoginLogic.LogToFile(Locale.TextManager.GetText_S(Locale.TextDef.login_GSChangeLineFailedMsg2));
                    }
                },
            new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(ms_timeIntervalNormal, true, null, delegate()
                {
                    // A line change that does not connect in time falls back to the previous line.
                    RollBackLineGS();
                }), QueueDelegateSystem.TimeOverCallBack.DEFAULT),
                    delegate()
                    {
                        return Networker.Instance.isConnected;
                    });

                retSystem.AddFuncToLoop(delegate()
                {
                    LoginLogic.DoNetConnected();
                    // Stores the new line id under both the plain and _CN settings before asking
                    // LoginLogic for the change-line login.
                    PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, Singleton<LoginLogic>.Instance.loginInfo.GSLineID.ToString());
                    PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_string_LastLoginGSID, Singleton<LoginLogic>.Instance.loginInfo.GSLineID.ToString());
                    Singleton<LoginLogic>.Instance.SendChangeLineLoginRequest();
                });
                return retSystem;

            case LoginTickerStateControl.CHANGELINE_GS_RollBack:
                retSystem = new QueueDelegateSystem();
                retSystem.AddFuncToLoop(delegate()
                {
                    m_isTicking = true;
                    try
                    {
                        // The box's stop callback ends this rollback queue.
                        LoginLogic.StopLoginStepBox(Locale.TextManager.GetText_S(Locale.TextDef.login_GSChangeLineRollBackMsg), delegate()
                        {
                            retSystem.EndTickQueueDelegateSystem();
                        }, true);
                        // Restores Networker's previous address so the connect goes back to the
                        // line used before the change.
                        Networker.Instance.m_ip = Networker.Instance.m_lastIP;
                        Networker.Instance.m_port = Networker.Instance.m_lastPort;
                        SocketConnect_WithWaitFrames(3);
                    }
                    catch (SocketException)
                    {
                        SocketConnError(false);
                        retSystem.EndTickQueueDelegateSystem();
                        LoginLogic.LogToFile(Locale.TextManager.GetText_S(Locale.TextDef.login_GSChangeLineFailedMsg2));
                    }
                },
            new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(ms_timeIntervalNormal, true, null, delegate()
                {
                    // If the rollback also times out, it is treated as a socket error.
                    SocketConnError(false);
                }), QueueDelegateSystem.TimeOverCallBack.DEFAULT),
                    delegate()
                    {
                        return Networker.Instance.isConnected;
                    });

                retSystem.AddFuncToLoop(delegate()
                {
                    LoginLogic.DoNetConnected();
                    PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, Singleton<LoginLogic>.Instance.loginInfo.GSLineID.ToString());
                    PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_string_LastLoginGSID, Singleton<LoginLogic>.Instance.loginInfo.GSLineID.ToString());
                    // The rollback sends the reconnect request built from stored reconnect data,
                    // not a fresh login.
                    SendReconnectLoginRequest();
                });
                return retSystem;

            case LoginTickerStateControl.RECONNECT_GS_REQUESTING:
                retSystem = new QueueDelegateSystem();
                retSystem.AddFuncToLoop(delegate()
                {
                    m_isTicking = true;
                    ms_connectTimes = 0;
                    LeveledMessageBox.CloseAllLeveledMessageBox();//关闭GS弹板
                    TryToReConnectToGS(retSystem, Locale.TextManager.GetText_S(Locale.TextDef.login_reconnecting));
                },
                new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(ms_timeIntervalShort, true, null, delegate()
                {
                    if (ms_connectTimes >= msr_connectRetryMaxTime)
                    {
                        //重连失败！放弃重连
                        ShowCanNotConnMessage(ref retSystem);
                    }
                    else
                    {
                        //重连中
                        ms_connectTimes++;

                        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                            Singleton<LoginLogic>.Instance.ConstReconnectTipsPanelTimes(ms_connectTimes);

                        TryToReConnectToGS(retSystem, string.Format("{0}\n{1}[{2}]", Locale.TextManager.GetText_S(Locale.TextDef.login_reconnecting), Locale.TextManager.GetText_S(Locale.TextDef.login_tryingTimes), ms_connectTimes.ToString()));
                    }
                }), QueueDelegateSystem.TimeOverCallBack.DOTIMER),
                    delegate()
                    {
                        return Networker.Instance.isConnected;
                    });
                retSystem.AddFuncToLoop(delegate()
                {
                    // After the connection is back, the GS login message is only sent if the
                    // reconnect flag is still set.
                    LoginLogic.DoNetConnected();
                    LeveledMessageBox.CloseLeveledMessageBox(599);
                    if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                    {
                        LoginLogic.SetShowTips(Locale.TextManager.GetText_S(Locale.TextDef.login_authenticatingGS));
                        SendLoginGSMsg();
                    }
                });
                return retSystem;
        }
        return null;
    }

    /// <summary>
    /// The first attempt shows a plain tip. Retries use a box whose stop callback turns off
    /// useDefaultServer and ends the queue. A SocketException ends the queue through
    /// SocketConnError, except while a GS reconnect is flagged, when it is ignored.
    /// </summary>
    void TryToConnectToLS(QueueDelegateSystem retSystem, string showMsg = null, bool useMsgBox = false)
    {
        try
        {
            LoginLogic.DoNetDisconnect();
            string _fStrMsg = showMsg == null ? Locale.TextManager.GetText_S(Locale.TextDef.login_socketConn) : showMsg;
            if (!useMsgBox) LoginLogic.SetShowTips(_fStrMsg);
            else LoginLogic.StopLoginStepBox(_fStrMsg, delegate()
            {
                Singleton<LoginLogic>.Instance.loginInfo.useDefaultServer = false;
                retSystem.EndTickQueueDelegateSystem();
            }, true);
            SocketConnect_WithWaitFrames(3);
        }
        catch (SocketException)
        {
            if (!Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
            {
                SocketConnError(false);
                retSystem.EndTickQueueDelegateSystem();
            }
        }
    }

    /// <summary>
    /// Does not call DoNetDisconnect itself; AccessGameServer does that before entering LOGIN_GS.
    /// </summary>
    void TryToConnectToGS(QueueDelegateSystem retSystem, string showMsg = null)
    {
        try
        {
            LoginLogic.SetShowTips(showMsg);
            SocketConnect_WithWaitFrames(3);
        }
        catch (SocketException)
        {
            SocketConnError(false);
            retSystem.EndTickQueueDelegateSystem();
        }
    }

    /// <summary>
    /// Always shows a box whose stop callback ends the queue. The connect is skipped if Networker
    /// still reports connected after DoNetDisconnect.
    /// </summary>
    void TryToReConnectToGS(QueueDelegateSystem retSystem, string showMsg = null)
    {
        try
        {
            LoginLogic.DoNetDisconnect();
            string _fStrMsg = showMsg == null ? Locale.TextManager.GetText_S(Locale.TextDef.login_reconnecting) : showMsg;
            LoginLogic.StopLoginStepBox(_fStrMsg, delegate()
            {
                retSystem.EndTickQueueDelegateSystem();
            }, true);
            if (!Networker.Instance.isConnected)
                SocketConnect_WithWaitFrames(3);
        }
        catch (SocketException)
        {
            if (!Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
            {
                SocketConnError(false);
                retSystem.EndTickQueueDelegateSystem();
            }
        }
    }

    /// <summary>
    /// Ends the queue first. During a GS reconnect it then updates the reconnect tips panel;
    /// otherwise it shows a stop box with a C_4 button and no callback.
    /// </summary>
    void ShowCanNotConnMessage(ref QueueDelegateSystem retSystem, string showMsg = null)
    {
        string _fStrMsg = showMsg == null ? Locale.TextManager.GetText_S(Locale.TextDef.login_socketError) : showMsg;
        retSystem.EndTickQueueDelegateSystem();
        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
        {
            Singleton<LoginLogic>.Instance.MaskConstReconnectTipsPanel(true, true, true);
        }
        else
        {
            LoginLogic.StopLoginStepBox(_fStrMsg, null, true, Locale.TextManager.GetText_S(Locale.TextDef.C_4));
        }
    }

    #endregion

    /// <summary>
    /// Keys of the per-state queues: SOCKET_ERROR is -1, DEFAULT is 0 and has no queue, and the
    /// rest count up from 1.
    /// </summary>
    public enum LoginTickerStateControl
    {
        SOCKET_ERROR = -1,
        DEFAULT = 0,
        LOGIN_LS,
        LOGIN_GS,
        CHANGELINE_GS,
        CHANGELINE_GS_RollBack,
        RECONNECT_GS_REQUESTING,
    }
}
