/*
 * Holds the base login behaviour and the shared ways to leave a game session. PlatformLogin fills
 * a U2LS_Login_Normal message with fixed platform fields and parsed version numbers, sends it
 * through Networker, and shows a fatal error box when anything throws. DisConnAndDataRelease drops
 * the network listener and the login ticker. QuitToUpdateState and QuitToLoginState are coroutines
 * that call it, wait for frame ends and choose the next GameStateId from the current one.
 * AdaptConnAddress sets Networker's ip and port from the chosen or last-used login server, and
 * VersionStructToDigital turns version strings into integers.
 */
using System;
using System.Collections;
using Common;
using Common.GameManager;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

public class LoginFunc
{


    public virtual void PlatformLoginPanel(object obj = null)
    {
        // Only reports a missing panel; it opens nothing itself.
        if (Singleton<SinglePanelMgr>.Instance.loginPanel == null)
        {
            Debug.LogWarning("PlatformLoginPanel.LOG : Cant open LoginPanel, plz check Game Resources [LoginPanel]");
        }
    }

    
    public virtual void PlatformLogin()
    {
        bool isOk = false;
        try
        {
            Singleton<LoginLogic>.Instance.IntiLoginPanelInvolveFuncs();
            
          
            
            

            U2LS_Login_Normal loginMessage = new U2LS_Login_Normal();
            loginMessage.m_platformAccount  = Singleton<LoginLogic>.Instance.platformUserInfo.m_userID;
            loginMessage.m_platformName = "100";
            loginMessage.m_platformNickName = "";
            loginMessage.m_time = 123123456;
            loginMessage.m_sign = "<LOGIN_SIGN>";

            loginMessage.m_deviceId = PlatformHelper.SoftID.id;
            loginMessage.m_imei = string.Empty;
            loginMessage.m_idfa = string.Empty;
            loginMessage.m_mac  = string.Empty;

            

            loginMessage.m_extParam = string.Empty;

            // Each version falls back to its given default when the string does not parse: 1 for
            // the resource version, 43 for the exe version and 1 for the game version.
            loginMessage.m_versionRes = VersionStructToDigital(Singleton<LocalVersion>.Instance.resVersion, 1);
            loginMessage.m_versionExe = VersionStructToDigital(Singleton<LocalVersion>.Instance.appVersion, 43);
            loginMessage.m_versionGame = VersionStructToDigital(Singleton<LocalVersion>.Instance.appVersion, 1);
            loginMessage.m_versionPro  = 894;
            loginMessage.m_versionPackageHash = UnityEngine.Application.bundleIdentifier.GetHashCode();

            Networker.Instance.SendMessage(loginMessage);
            // Set only after SendMessage returns, so an exception anywhere above, including during
            // the send, leaves it false.
            isOk = true;
        }
        catch (Exception e)
        {
            Debug.Log(string.Format("Request Login LS Exception: {0}", e.ToString()));
        }
        finally
        {
            // Runs on success too but acts only on failure, starting the error box coroutine with
            // a 0.1 second delay.
            if (!isOk) Root.coro.StartCoroutine(Singleton<LoginLogic>.Instance.StopLoginStepBox_NoConflict(0.1f,
                                      "Fatal Error! Send U2LS_Login_Normal FAILED", null, true, null));
        }
    }


    public void DisConnAndDataRelease(bool releaseData = false)
    {
        // Emits the quit signal first, then removes the network state listener and stops the
        // ticker. LoginLogic data is released only when releaseData is true.
        Game.Sig.scene.emit_QuitToLogin();

        Singleton<LoginLogic>.Instance.DeleteNetStateListener();
        
        Singleton<LoginLogic>.Instance.StopLoginTicker();
        
        if (releaseData)
        {
            Singleton<LoginLogic>.Instance.ReleaseData();
        }
    }

    
    public virtual System.Collections.IEnumerator QuitToUpdateState(object arg = null)
    {
        // Releases LoginLogic data as well, unlike QuitToLoginState.
        DisConnAndDataRelease(true);
        yield return new WaitForEndOfFrame();
        

        IGameScene curScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if (curScene != null)
        {
            GameStateBase curState = curScene.GetCurrentState() as GameStateBase;
            if (curState != null)
            {
                GameStateId curGameStateId = curState.GetStateId();
                switch (curGameStateId)
                {
                    case GameStateId.Login:
                        {
                            Common.CommonHelper.UIHelps.CloseOpenedUIPanel<LoadingPanel>();
                            // From Login the state changes to Default only when canUpdateToNextRes
                            // is true; otherwise it stays in Login with the loading panel closed.
                            if (ResourcePatch.canUpdateToNextRes())
                            {
                                GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(
                                                                         GameStateId.Default, arg, ReservedAction.CLEAR_ONLY);
                            }
                        }
                        break;
                    case GameStateId.CreatePlayer: //新创建角色，未展示am形象的时候.
                    case GameStateId.SelectPlayer: //玩家选择页面
                        {
                            // Stops GameLoginModule ticking before leaving the role screens for
                            // Default.
                            GameLoginModule.StopTick();
                            GameSceneManager.sharedInstance.GetCurrentTickScene()
                                .ChangeToState<GameStateId>(
                                                        GameStateId.Default,
                                                        arg,
                                                        ReservedAction.CLEAR_ONLY);
                        }
                        break;
                    default:
                          {
                              // Any scene loading in progress is stopped first, with a frame end
                              // between stopping it and loading the main scene.
                              if (curGameStateId == GameStateId.SceneLoading)
                              {
                                  SceneLoadingState.StopStep(arg);
                                  yield return new WaitForEndOfFrame();
                              }
                              else if (curGameStateId == GameStateId.SameResSceneLoading)
                              {
                                  SameResSceneLoadingState.StopStep(arg);
                                  yield return new WaitForEndOfFrame();
                              }

                              Launcher.LoadMainScene();

                              // Three frame ends pass between LoadMainScene and the state change;
                              // QuitToLoginState uses the same wait.
                              yield return new WaitForEndOfFrame();
                              yield return new WaitForEndOfFrame();
                              yield return new WaitForEndOfFrame();

                              GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(
                                                                        GameStateId.Default, arg, ReservedAction.CLEAR_ONLY);
                          }
                        break;
                }
            }

            // Runs after every branch whenever a tick scene existed, including the Login branch
            // that made no state change.
            CameraControl cameraControl = Scene.GetCameraControl();
            if (cameraControl != null)
            {
                GameObject.Destroy(cameraControl.gameObject);
            }
        }
    }

    public virtual System.Collections.IEnumerator QuitToLoginState(object arg = null)
    {
        // Keeps LoginLogic data, so loginInfo.isSelRole is still set for the check at the end.
        DisConnAndDataRelease(false);

        yield return new WaitForEndOfFrame();

        var getCurrentGameStateID = LoginLogic.getCurrentGameStateID;
        switch (getCurrentGameStateID)
        {
            case GameStateId.World:
                {
                    Launcher.LoadMainScene();

                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();
                    yield return new WaitForEndOfFrame();

                    GameSceneManager.sharedInstance.GetCurrentTickScene().
                        ChangeToState<GameStateId>(GameStateId.Login, arg, ReservedAction.CLEAR_ONLY);

                    CameraControl cameraControl = Scene.GetCameraControl();
                    if (cameraControl != null)
                    {
                        GameObject.Destroy(cameraControl.gameObject);
                    }
                }
                break;
            case GameStateId.Login:
                {
                    // Already in Login: one more frame end passes, then the Login state is entered
                    // again.
                    yield return new WaitForEndOfFrame();
                    GameSceneManager.sharedInstance.GetCurrentTickScene().
                        ChangeToState<GameStateId>(GameStateId.Login, arg, ReservedAction.CLEAR_ONLY);
                }
                break;
            // Any other state gets no state change here, but the isSelRole step below still runs.
            default:
                break;
        }

        // When returning to role selection, the platform login reruns with the saved account, the
        // server list is loaded again and the state moves to SelectPlayer.
        if (Singleton<LoginLogic>.Instance.loginInfo.isSelRole)
        {
            LoginModuleEx.OnPlatformLogin(PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_Account));
            GameLoginModule.DoLoadLoginServerList();
            GameSceneManager.sharedInstance.GetCurrentTickScene()
                .ChangeToState<GameStateId>(
                                        GameStateId.SelectPlayer,
                                        arg,
                                        ReservedAction.CLEAR_ONLY);
        }
    }

    public virtual void AdaptConnAddress()
    {
        string m_newIP = string.Empty;
        string m_newPort = string.Empty;

        if (Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo != null)
        {
            m_newIP = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.ip;
            m_newPort = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.port;
        }
        else
        {
            m_newIP = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSIP);
            m_newPort = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSPort);
        }

        int temp;
        // The ip and port are applied together, and only when the port parses; an empty or
        // non-numeric port leaves Networker's address unchanged.
        if (Int32.TryParse(m_newPort, out temp))
        {
            Network.Networker.Instance.m_ip = m_newIP;
            Network.Networker.Instance.m_port = temp;
        }


    }

    /// <summary>
    /// Example: "12" gives 12. "1.2.3" fails the first parse and gives 123 once the dots are
    /// removed. "1.a" or a value too large for an int gives defaultValue.
    /// </summary>
    public static int VersionStructToDigital(string versionData, int defaultValue)
    {
        int value;
        if (Int32.TryParse(versionData, out value))
            return value;
        if (Int32.TryParse(versionData.Replace(".", ""), out value))
            return value;
        return defaultValue;
    }
}
