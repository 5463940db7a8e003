/*
 * Dims the screen and lowers the frame rate after three idle minutes in the World state, and
 * restores both on input. Create must run first to store the starting brightness and set the
 * target frame rate. Tick runs idle detection each frame in World. ExitPowerSaving restores and
 * restarts the timer. Destroy puts back the brightness stored by Create.
 */
using UnityEngine;
using Common;

public static class PowerSaver
{
    /// <summary>
    /// 180 seconds without key or touch input.
    /// </summary>
    const float KDarkScreenTime = 3 * 60;
    const float KMinBrightnessOfScreen = 0.1f;
    const int KMinFps = 10;

    /// <summary>
    /// Read once, when the class is first used, and restored on exit from power saving.
    /// </summary>
    static int m_targetFPS = ClientProxy.normalMaxTargetFrame;
    static float m_oriScreenBrightness = 1.0f;

    /// <summary>
    /// Starts at 0, so the first idle period counts from app start.
    /// </summary>
    static float m_lastTouchTime = 0;
    static float m_lastAjustTime = 0;
    static bool m_isTips = false;

    public static void Create()
    {
        Application.targetFrameRate = m_targetFPS;
        m_oriScreenBrightness = PlatformHelper.DeviceSetting.screenBrightness;
    }

    public static void Destroy()
    {
        PlatformHelper.DeviceSetting.screenBrightness = m_oriScreenBrightness;
    }

    public static void Tick()
    {
        GameSceneManager gm = GameSceneManager.sharedInstance;
        var gs = gm == null ? null : (gm.GetCurrentTickScene());
        var ss = gs == null ? null : (gs.GetCurrentState() as GameStateBase);
        if (ss != null && ss.GetStateId() == GameStateId.World)
        {
            DetectUserActivity();
        }
    }

    /// <summary>
    /// 恢复亮度
    /// </summary>
    public static void ExitPowerSaving()
    {
        // Restores only if idle lasted long enough for dimming to have started. The check uses the
        // old touch time, before it is updated below.
        if (Time.time - m_lastTouchTime > KDarkScreenTime)
        {
            Application.targetFrameRate = m_targetFPS;
            PlatformHelper.DeviceSetting.screenBrightness = m_oriScreenBrightness;

            ULogFile.sharedInstance.Log("restore light & fps screenBrightness = " + m_oriScreenBrightness +
                ", targetFrameRate = " + m_targetFPS);

        }
        m_lastTouchTime = Time.time;
        m_isTips = false;
        PowerSavingTips.Close();
    }

    static void DetectUserActivity()
    {
        // Does nothing unless the power-saving option is on.
        if (!PowerSavingTips.m_isOpenPowerSaving)
        {
            return;
        }

            if (Input.anyKeyDown || Input.touchCount > 0)
        {
            ExitPowerSaving();
        }

        // Every 0.2 s once idle, lowers brightness by 0.01 (floor 0.1) and frame rate by 1 (floor
        // 10). From 30 fps it takes 20 steps, about 4 s, to reach 10. Brightness falls from 1.0 to
        // 0.80 in that time, then dimming stops because the frame-rate condition fails.
        if (Time.time - m_lastTouchTime > KDarkScreenTime && Time.time - m_lastAjustTime > 0.2f && Application.targetFrameRate > KMinFps)
        {
            m_lastAjustTime = Time.time;
            float toSet = (PlatformHelper.DeviceSetting.screenBrightness - 0.01f);
            toSet = toSet < KMinBrightnessOfScreen ? KMinBrightnessOfScreen : toSet;
            PlatformHelper.DeviceSetting.screenBrightness = toSet;

            int toSetFps = Application.targetFrameRate - 1;
            toSetFps = toSetFps < KMinFps ? KMinFps : toSetFps;
            Application.targetFrameRate = toSetFps;

            // Opens the tip once per idle period; ExitPowerSaving clears the flag and closes it.
            if (!m_isTips)
            {
                m_isTips = true;
                PowerSavingTips.Open();
            }
        }
    }
}
