using Locale;
using SimpleJSON;
using UnityEngine;
using static GameLauncher;

/// <summary>
/// Static handlers wired to the native platform bridge by Reg.
/// </summary>
public class PlatformInterfaceCallbackReg : MonoBehaviour
{
    /// <summary>
    /// Time.time of the last handled back-key press, used to debounce repeats within a second.
    /// </summary>
    private static float lastEscTime;

    /// <summary>
    /// Each notice type is stored only if empty, so the first entry of a type wins and later
    /// fetches don't overwrite it. A missing content field stores "".
    /// </summary>
    private static void onGetNoticeSuccess(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            JSONNode node = JSONNode.Parse(msg);
            if (node["message"] != null && (node["message"].Value == "success"))
            {
                node = node["data"];
                for (int i = 0; i < node.Count; i++)
                {
                    if ((node[i]["type"].Value == "login") && string.IsNullOrEmpty(GameNoticeData.startGameNoticeMessage))
                    {
                        GameNoticeData.startGameNoticeMessage = (node[i]["content"] == null) ? "" : node[i]["content"].Value;
                    }
                    else if ((node[i]["type"].Value == "activity") && string.IsNullOrEmpty(GameNoticeData.activityNoticeMessage))
                    {
                        GameNoticeData.activityNoticeMessage = (node[i]["content"] == null) ? "" : node[i]["content"].Value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles only the message "4"; a repeat within 1 second of the last handled press is ignored.
    /// </summary>
    private static void onKeyEvent(string msg)
    {
        if (msg == "4")
        {
            if (Time.time - PlatformInterfaceCallbackReg.lastEscTime > 1f)
            {
                PlatformInterfaceCallbackReg.lastEscTime = Time.time;
                int exitUI = PlatformInterface.GetExitUI();
                Debug.LogError("hasExitUI:" + exitUI);
                // When GetExitUI returns 0 the game shows its own quit confirmation; otherwise the
                // platform's exit flow is used.
                if (exitUI == 0)
                {
                    LeveledMessageBox.Get(0x5ea, TextManager.GetText_S(TextDef.login_exitApplication), TextManager.GetText_S(TextDef.C_4), delegate (GameObject _go)
                    {
                        LeveledMessageBox.CloseAllLeveledMessageBox(false);
                        Application.Quit();
                        PlatformInterface.ExitIMAndTalk();
                    }, TextManager.GetText_S(TextDef.D_4), delegate (GameObject _go)
                    {
                        LeveledMessageBox.CloseAllLeveledMessageBox(false);
                    }, false, false);
                }
                else
                {
                    PlatformInterface.Exit();
                }
            }
        }
    }

    private static void onLogout(string msg)
    {
        LoginLogic.QuitToStartGame_NoticeServer(LogoutReason.Logout_Platform);
    }

    /// <summary>
    /// Restarts the heartbeat, then replays the scene's background music only when the local music
    /// setting is 1.
    /// </summary>
    private static void onResume(string msg)
    {
        Debug.LogError("onResume:" + msg);
        Network.Heartbeater.onResume();
        if (WorldState.activeScene != null)
        {
            Database.Cfgmapsetting setting = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if ((setting != null) && (Singleton<GameSettingData>.Instance.gameSettingLocalSave[GameSettingData.GameSettingLocalSave.Player_Music] == 1))
            {
                SoundSystem.Instance.PlayBGMusic(setting.music);
            }
        }
    }

    /// <summary>
    /// Must run before the platform fires any callback. Pay success, failure and cancel share one
    /// handler, as do server-list success and failure.
    /// </summary>
    public static void Reg()
    {
        PlatformInterface.callback_GetPayList = new PlatformInterface.VoidCallback(RechargeData.OnGetPayList);
        PlatformInterface.callback_onLoginSuccess = new PlatformInterface.VoidCallback(Singleton<LoginLogic>.Instance.OnPlatformLoginResult);
        PlatformInterface.callback_onLoginFailed = new PlatformInterface.VoidCallback(Singleton<LoginLogic>.Instance.OnPlatformLoginCancel);
        PlatformInterface.callback_onGetNoticeSuccess = new PlatformInterface.VoidCallback(PlatformInterfaceCallbackReg.onGetNoticeSuccess);
        PlatformInterface.callback_onLogout = new PlatformInterface.VoidCallback(PlatformInterfaceCallbackReg.onLogout);
        PlatformInterface.callback_onGetPayListSuccess = new PlatformInterface.VoidCallback(RechargeData.OnGetPayList);
        PlatformInterface.callback_onSuccess = new PlatformInterface.VoidCallback(RechargeData.OnPayCallback);
        PlatformInterface.callback_onFail = new PlatformInterface.VoidCallback(RechargeData.OnPayCallback);
        PlatformInterface.callback_onCancel = new PlatformInterface.VoidCallback(RechargeData.OnPayCallback);
        PlatformInterface.callback_onGetServerListSuccess = new PlatformInterface.VoidCallback(ServerListLauncher.SetserverListText);
        PlatformInterface.callback_onGetServerListFail = new PlatformInterface.VoidCallback(ServerListLauncher.SetserverListText);
        PlatformInterface.callback_onKeyEvent = new PlatformInterface.VoidCallback(PlatformInterfaceCallbackReg.onKeyEvent);
        PlatformInterface.callback_onResume = new PlatformInterface.VoidCallback(PlatformInterfaceCallbackReg.onResume);
    }
}
