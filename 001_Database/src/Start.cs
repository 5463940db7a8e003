/*
 * A Unity startup component. Its Awake prepares the writable asset folder, registers platform
 * callbacks, initializes core services and the local version, then sets up the UI and the client
 * proxy object. The proxy setup has two branches, and both end in DoImplementClientProxy. When no
 * proxy exists yet, the first branch also opens the loading background and initializes the login
 * and device helpers before that.
 */
using System.IO;
using BrameroResources;
using Common;
using Debug = Common.ULogFile;
using PelnoTra;

public class Start : UnityEngine.MonoBehaviour
{
    private const string KLanguageSettingFlag = "k_language_setting_flag";

    public static bool videoCtrl = true;

    void Awake()
    {
        ScreenLog.Log("Start Awake:{0}", Utils.GetFormatedLocalTime());
        string dirPath = FileUtils.WritableAssetsPath;

        // Re-enter game from background MUST NOT reload remote assets
        if (!Directory.Exists(dirPath))
        {
            try
            {
                Directory.CreateDirectory(dirPath);
            }
            catch (IOException e)
            {
                UnityEngine.Debug.LogError(e);
            }
            // A missing folder resets both transfer flags to 0 and saves them at once. If creating
            // the directory fails, the error is only logged and the flags are still reset.
            UnityEngine.PlayerPrefs.SetInt("AssetsTransed", 0);
			UnityEngine.PlayerPrefs.SetInt("IOSFirstTransedAndUpdated", 0);
			UnityEngine.PlayerPrefs.Save();
        }

        // 注册平台回调函数块，这个要在SDK实例化之前完成
        PlatformInterfaceCallbackReg.Reg();

        // 全局初始化 设置资源路径
        FileUtils.GetAssetRoot();

        Root.Initialize();
        CrashReporter.AsyncCrash();
        PlatformHelper.SoftID.Init();

        // 清理Cache
        UnityEngine.Caching.CleanCache();
        LogUploader.Init();

        Singleton<LocalVersion>.Instance.LoadFileContain();

        // If videoCtrl is true, it stays true only on platforms other than Windows; once false, it
        // stays false.
        videoCtrl = videoCtrl ? !PlatformTypeCompare.PlatformTypeIsSame(BrameroResources.PlatformType.Windows) : videoCtrl;

        TryChangeLanguage();
    }

    private void TryChangeLanguage()
    {
        // UIManager is initialized before UIMask because UIMask.Initialize does nothing while
        // UIManager.Instance is null.
        if (ClientProxy.sharedInstance == null)
        {
            UIManager.Instance.Initialize();
            UIMask.Initialize();
            ExMethodForUI.Initialize();
        }
        InitClientProxy();
    }

    private void InitClientProxy()
    {
        if (null == ClientProxy.sharedInstance)
        {
            PrepareImplementClientProxy();
            return;
        }

        DoImplementClientProxy();
    }

    private void PrepareImplementClientProxy()
    {
        //遮罩
        PanelTool.MaskUpdatingPanel(true);
        // 开启背景LoadingPanel
        StartBgPanel.Open();
        Singleton<LoginLogic>.Instance.InitPlatformLoginMethod();
        PlatformHelper.MobileInfoInterface.InitMobileInfoInterface();
        PlatformHelper.TalkingDataInterface.InitTDListener();
        PlatformHelper.DevicesInfo.Initialize();
        DoImplementClientProxy();
    }

    private void DoImplementClientProxy()
    {
        Singleton<LocalVersion>.Instance.LoadFile("");

        // The proxy object is created only if none exists yet, and it is parented under Root.root.
        // Awake calls Root.Initialize before this point is reached.
        if (null == ClientProxy.sharedInstance)
        {
            UnityEngine.GameObject go = new UnityEngine.GameObject();
            go.name = "[ClientProxy]";
            go.transform.parent = Root.root;
            UnityUtils.RequireComponent<ClientProxy>(go);
        }
    }

    /// <summary>
    /// All three helpers write to the UpdateLaunchFlow channel with the game time and frame count
    /// appended. The warning and error versions also show msg in a message box when logToMsgBox is
    /// true.
    /// </summary>
    private void LogToFile(string msg, bool logToMsgBox = true)
    {
        ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", string.Format("Start. {0} Time Info : {1}/{2}", msg, UnityEngine.Time.time, UnityEngine.Time.frameCount));
    }

    private void LogWarningToFile(string msg, bool logToMsgBox = true)
    {
        ULogFile.sharedInstance.LogWarningEx("UpdateLaunchFlow", string.Format("Start. {0} Time Info : {1}/{2}", msg, UnityEngine.Time.time, UnityEngine.Time.frameCount));
        if (logToMsgBox)
            LeveledMessageBox.LogMessageBox(msg);
    }

    private void LogErrorToFile(string msg, bool logToMsgBox = true)
    {
        ULogFile.sharedInstance.LogErrorEx("UpdateLaunchFlow", string.Format("Start. {0} Time Info : {1}/{2}", msg, UnityEngine.Time.time, UnityEngine.Time.frameCount));
        if (logToMsgBox)
            LeveledMessageBox.LogMessageBox(msg);
    }
}
