/*
 * Links app lifecycle callbacks to the game: each heartbeat passes the frame's delta time to the
 * current scene, and going inactive or active stops or restarts the login heartbeater. Memory
 * warnings raise a signal, and OnMemoryWarning responds by sweeping caches and lowering quality,
 * at most once every three seconds. Create and Destroy attach and detach the memory-warning and
 * network-condition handlers, so they should be called as a pair.
 */
using UnityEngine;
using Common;
using PelroTo;
using Game;
using UniSound;
using PlatformHelper;
using Locale;

public static class BackgroundRunner
{
    /// <summary>
    /// Time.time of the last handled warning. Because it starts at 0, warnings in the first three
    /// seconds of play are ignored.
    /// </summary>
    static float __lastMemoryWarningTime__ = 0.0f;
    /// <summary>
    /// Set the first time quality is lowered, so the quality switch happens at most once. Nothing
    /// here clears it.
    /// </summary>
    static bool _resLODlower = false;

    /// <summary>
    /// Each call adds the handlers again, so calling it twice without Destroy would run them twice
    /// per signal.
    /// </summary>
    public static void Create()
    {
        Sig.NetCondition.slot_NetConditionChanged += OnNetCondChanged;
        Sig.System.slot_MemoryWarning += OnMemoryWarning;
    }

    public static void Destroy()
    {
        Sig.System.slot_MemoryWarning -= OnMemoryWarning;
        Sig.NetCondition.slot_NetConditionChanged -= OnNetCondChanged;
    }

    /// <summary>
    /// Does nothing until a scene is set. The string argument is ignored.
    /// </summary>
    public static void OnHeartbeat(string param)
    {
        if (GameSceneManager.curScene != null)
        {
            float deltaTime = UnityEngine.Time.deltaTime;
            GameSceneManager.curScene.OnUpdate(deltaTime);
        }
    }

    public static void OnAppResignActive(string param)
    {
        ULogFile.sharedInstance.Log("OnAppResignActive");
        LoginLogic.StopHeartBeater();
    }

    /// <summary>
    /// The heartbeater is restarted before the signal fires, so listeners run with it already going
    /// again.
    /// </summary>
    public static void OnAppBecomeActive(string param)
    {
        ULogFile.sharedInstance.Log("OnAppBecomeActive: deltaTime = " + Time.deltaTime);
        Singleton<LoginLogic>.Instance.ReStartHeartBeaterFromBackgroundRunner();
        Sig.System.emit_AppBecomeActiveFromBackground.Invoke();
    }

    public static void OnReceiveMemoryWarning(string param)
    {
        Sig.System.emit_MemoryWarning.Invoke();
    }

    public static void OnMemoryWarning()
    {
        // Example: a warning handled at 10.0 sets the stamp; one at 12.5 is skipped (13.0 is not
        // below 12.5); one at 13.1 is handled. The stamp updates even when VFXManager is not
        // valid.
        if (__lastMemoryWarningTime__ + 3.0f < Time.time)
        {
            __lastMemoryWarningTime__ = Time.time;

            if (Singleton<VFXManager>.valid)
            {
                Singleton<VFXManager>.Instance.Sweep(false);
                GameAssetsLoader.Sweep(false);
                SoundBank.CheckAndUnloadBufferClip();

                if (!_resLODlower)
                {
                    _resLODlower = true;
                    Common.CommonHelper.QualitySettingsEx.SetQualitySettings("BrameroEighth");
                }

                // Only developer versions show the prompt with the free-memory text.
                if (Singleton<LocalVersion>.Instance != null && Singleton<LocalVersion>.Instance.developer)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.memory_warning) + Common.MemoryInfoPlugin.GetFreeMemoryString(), null, null, 0, MsgPriority.Low, true, true);
                }
            }
        }
    }

    static void OnNetCondChanged(Network.SocketClient.Status condition)
    {
        var networker = Network.Networker.Instance;

        if (networker != null)
        {
            // The condition value is ignored: any change passes the current socket handle with
            // fixed arguments.
            MacInfoPlugin.SetNetHandle(networker.socketHandle, 39242, 6);
        }
    }
}
