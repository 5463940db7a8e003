/*
 * Drives the launcher's update screen. Awake picks a storage path and platform type from
 * LauncherUpdate.RuntimePlatform and caches the NGUI widgets. Start checks the network, then
 * configures and starts the UpdateManager singleton. Each frame, Update ticks the manager, redraws
 * download progress and, once the manager reports preloading, a separate preload bar. The manager
 * calls back into the form when a flow begins or ends, for download prompts, when a client
 * download completes and when the update finishes; these callbacks set labels, send flow marks to
 * the platform and open message boxes that resume, retry or quit. A successful finish adds a
 * Launcher component to this object and launches it.
 */
using System;
using System.Collections.Generic;
using Selrifen.Update.Enum;
using Selrifen.Update.Manager;
using Selrifen.Update.Trans;
using Selrifen.Update.Platform;
using Selrifen.Update.Flow;
using Selrifen.Update.Log;
using Selrifen.UpdateForm.Center;
using Selrifen.UpdateForm.Hardware;
using UnityEngine;
using Common;
using PlatformType = BrameroResources.PlatformType;

namespace Selrifen.UpdateForm.Form
{
    public class UIUpdateForm : MonoBehaviour
    {
        /// <summary>
        /// Platform passed to the update manager; Awake overwrites it, and the editor cases leave
        /// it at Windows.
        /// </summary>
        private PlatformType _pType = PlatformType.Windows;
        /// <summary>
        /// 这个控制更新界面显示的一段时间内的状态的刷新速度
        /// 获取速度是在下载流程中
        /// </summary>
        private const float REFRESH_RATE = 0.3f;
        private float _refreshDelta = 0f;
        /// <summary>
        /// Runs from 0 up to 1 second and resets to 0. refreshProgress samples download speed only
        /// on frames where it has just been reset.
        /// </summary>
        private float _perSecondTimer = 0f;
        /// <summary>
        /// Last sampled download speed in KB per second, clamped at 0 and shown next to the
        /// percentage.
        /// </summary>
        private int _speed = 0;

        /// <summary>
        /// Root folder for local resources, set in Awake; StartUpdate passes it to the manager as
        /// the store path.
        /// </summary>
        private static string _storePath = string.Empty;

        private static string _localXmlRelativePath = "LocalVersion.xml";
        /// <summary>
        /// Built in Awake as _storePath + "/" + _localXmlRelativePath, so it must run before
        /// StartUpdate.
        /// </summary>
        private static string _localXmlAbsPath = string.Empty;

        /// <summary>
        /// Frames to wait before telling the platform to finish its splash; counts down in Update.
        /// </summary>
        private int waitCloseSplashCount = 2;

        private Transform transProgress;
        private bool hasShowProgress = false;
        private UIProgressBar _Progress;
        //大版本号
        private UILabel _AppVer;
        //小版本号
        private UILabel _ResVer;
        //数值字符标签
        private UILabel _ProgressMinToMaxLabel;
        //文字提示标签
        private UILabel _StepLabel;
        //进度标签
        private UILabel _PercentageLabel;
        /// <summary>
        /// Byte count from the previous speed sample. When it is 0, refreshProgress seeds it with
        /// the current value, so the first sample reads 0 instead of the whole downloaded total.
        /// </summary>
        private int _oldProgressValue = 0;

        private int _curLodedCount;
        /// <summary>
        /// Preload total, cached once non-zero; while it is 0, RefreshPreloadProgress keeps asking
        /// the manager for it.
        /// </summary>
        private float _total;

        /// <summary>
        /// Percent per second the preload bar grows while no total is known.
        /// </summary>
        private float _speedPreload = 10f;

        private float _deltaTime = 0.0f;

        /// <summary>
        /// Preload bar position in percent, 0 to 100; RefreshPreloadProgress divides it by 100 for
        /// setProgress.
        /// </summary>
        private float _progress = 0;

        void Awake()
        {
            // Default for every platform not matched below, including the default branch, which
            // only changes _pType.
            _storePath = Application.persistentDataPath + "/StreamingAssets";
            _pType = PlatformType.Windows;
            switch (LauncherUpdate.RuntimePlatform)
            {
                // Editor runs read straight from streamingAssetsPath, keep _pType as Windows and
                // set TransAndroidResource.ForTest.
                case MyRuntimePlatform.AndroidEditor:
                    _storePath = Application.streamingAssetsPath;
                    TransAndroidResource.ForTest = true;
                    break;
                // Device builds store resources under persistentDataPath/StreamingAssets.
                case MyRuntimePlatform.Android:
                    _storePath = Application.persistentDataPath + "/StreamingAssets";
                    _pType = PlatformType.Android;
                    break;
                case MyRuntimePlatform.IOSEditor:
                    _storePath = Application.streamingAssetsPath;
                    TransAndroidResource.ForTest = true;
                    break;
                case MyRuntimePlatform.IOS:
                    _storePath = Application.persistentDataPath + "/StreamingAssets";
                    _pType = PlatformType.IOS;
                    break;
                case MyRuntimePlatform.Standalone:
                    _storePath = Application.streamingAssetsPath;
                    _pType = PlatformType.Windows;
                    break;
                case MyRuntimePlatform.StandaloneEditor:
                    _storePath = Application.streamingAssetsPath;
                    TransAndroidResource.ForTest = true;
                    break;
                default:
                    _pType = PlatformType.Android;
                    break;
            }

            _localXmlAbsPath = _storePath + "/" + _localXmlRelativePath;

            // Widgets must be cached here because Update, which dereferences transProgress, can
            // run before any callback.
            FindAllComponents();
            RegUICallback();
        }

        void Start()
        {
            //检查更新前先检查网络状态
            CheckNetWork(StartUpdate);
        }

        void Update()
        {
            // Activates the progress node once, on the first frame.
            if (!hasShowProgress)
            {
                hasShowProgress = true;
                transProgress.gameObject.SetActive(true);                
            }
            // With a start value of 2, the first two frames count down to 0, and from the third
            // frame onward CustomSplashFinish is called every frame.
            if (waitCloseSplashCount == 0)
            {
                PlatformInterface.CustomSplashFinish();
            }
            if (waitCloseSplashCount > 0)
            {
                waitCloseSplashCount--; 
            }

            // The manager is ticked before the UI reads its state, so labels reflect this frame's
            // progress.
            Singleton<UpdateManager>.Instance.Update();
            this.UpdateUI(Time.deltaTime);
            RefreshPreloadProgress();

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                UIMsgBoxForm.Open(
                        UMTextLocalize.GetString(UMTextDef.exit_game),
                        UMTextLocalize.GetString(UMTextDef.ok),
                        UMTextLocalize.GetString(UMTextDef.cancel),
                        delegate
                        {
                            Application.Quit();
                        },
                        null);
            }
        }

        private void OnClose(System.Object obj)
        {
            gameObject.SetActive(false);
        }

        private void OnClickCloseBtn()
        {
            OnClose(null);
        }

        private void ExitGame()
        {
            Application.Quit();
        }

        /// <summary>
        /// Three outcomes. Connected and not on 4G, the callback runs at once. On 4G, a box offers
        /// to continue (the callback) or exit. With no network, the only option is exit.
        /// </summary>
        private void CheckNetWork(EventDelegate.Callback callback)
        {
            if (LauncherUpdate.IsNetworkEnable())
            {
                if (LauncherUpdate.Is4G())
                {
                    UIMsgBoxForm.Open(
                        UMTextLocalize.GetString(UMTextDef.not_wifi_tips),
                        UMTextLocalize.GetString(UMTextDef.go_on),
                        UMTextLocalize.GetString(UMTextDef.exit),
                        callback,
                        ExitGame);
                }
                else
                {
                    callback();
                }
            }
            else
            {
                UIMsgBoxForm.Open(
                    UMTextLocalize.GetString(UMTextDef.no_net_tips),
                    UMTextLocalize.GetString(UMTextDef.exit),
                    null,
                    ExitGame);
            }
        }

        #region 界面相关

        private void FindAllComponents()
        {
            // Expects children named Progress, AppVer, ResVer, Progress/ProgressMinToMaxLabel,
            // Progress/StepLabel, Progress/PercentageLabel and BG under this transform.
            transProgress = this.transform.FindChild("Progress");
            _Progress = transProgress.GetComponent<UIProgressBar>();

            _AppVer = this.transform.FindChild("AppVer").GetComponent<UILabel>();
            _ResVer = this.transform.FindChild("ResVer").GetComponent<UILabel>();
            _ProgressMinToMaxLabel = this.transform.FindChild("Progress/ProgressMinToMaxLabel").GetComponent<UILabel>();
            _StepLabel = this.transform.FindChild("Progress/StepLabel").GetComponent<UILabel>();
            _PercentageLabel = this.transform.FindChild("Progress/PercentageLabel").GetComponent<UILabel>();

            UITexture bg = this.transform.FindChild("BG").GetComponent<UITexture>();
            // Scales the background to the screen size times the UIRoot pixel adjustment, so it
            // fills the screen in NGUI units.
            bg.width = (int)(ScreenTool.width * UIRoot.GetPixelSizeAdjustment(this.gameObject));
            bg.height = (int)(ScreenTool.height * UIRoot.GetPixelSizeAdjustment(this.gameObject));
        }

        #endregion

        #region 界面回调

        private void RegUICallback()
        {
        }

        private void onClickStartBtn()
        {
            StartUpdate();
        }

        private void onClickBackDownBtn()
        {
        }

        #endregion

        #region 更新
        public void StartUpdate()
        {
            // A second call while an update runs is ignored; onClickStartBtn relies on this too.
            if (Singleton<UpdateManager>.Instance.Running())
            {
                DebugLog("running!!! return");
                return;
            }

            string localXmlPath = _localXmlAbsPath;
            string storePath = _storePath;
            string dataPath = string.Empty;

            //从apk到sdcard需要一个中转路径
            string appatchPath = localXmlPath.Replace(storePath, Application.streamingAssetsPath);
            // iOS and Windows read packaged data from streamingAssetsPath and Android from
            // Application.dataPath. Any other type leaves dataPath empty.
            if (_pType == PlatformType.IOS || _pType == PlatformType.Windows)
            {
                dataPath = Application.streamingAssetsPath;
            }
            else if (_pType == PlatformType.Android)
            {
                dataPath = Application.dataPath;
            }

            string[] cdnArray = null;

            // Threads are half the core count, at least 2. With 8 cores: 8 / 2 = 4. With 2 cores:
            // 1, raised to 2. A count of 0 or less becomes 4, then 2.
            int downloadThreadCount = UnityEngine.SystemInfo.processorCount;
            if (downloadThreadCount <= 0)
            {
                downloadThreadCount = 4;
            }
            downloadThreadCount = downloadThreadCount / 2;//暂时支持最大线程是cpu核数的1/2
            downloadThreadCount = downloadThreadCount < 2 ? 2 : downloadThreadCount;

            Singleton<UpdateManager>.Instance.Initialize(
                localXmlPath,
                appatchPath,				// Certaion to replace which only depends on platform
                dataPath,
                _storePath as string,
                _pType == PlatformType.Android,
                downloadThreadCount,
                false);

            // Manager messages go to DebugLog, WarnLog and ErrorLog, which tag each line by level.
            Singleton<UpdateManager>.Instance.RegisterLog(
                new DefaultLog(DebugLog),
                new WarnLog(WarnLog),
                new ErrorLog(ErrorLog));

            Singleton<UpdateManager>.Instance.SetImeiOrMacOrIdfa(HardwareManager.GetMacOrImeiOrIdfa());

            string resYear = BuildVersion.AppVer;
            // The client version handed to the manager is fixed at "1"; the resource year comes
            // from BuildVersion.AppVer.
            string appVersion = "1";
            Singleton<UpdateManager>.Instance.SetTransData(resYear, appVersion, dataPath);

            Singleton<UpdateManager>.Instance.SetBackupCdn(cdnArray);
            // Hooks the callbacks defined below; they are invoked by the manager during its flows.
            Singleton<UpdateManager>.Instance.SetClientDownClientFunc(OnClientDownloadFinish);
            Singleton<UpdateManager>.Instance.SetDownloadNoticeFunc(OnDownloadNotice);

            Singleton<UpdateManager>.Instance.SetOnFlowBeginCallback(onFlowBeginCallback);
            Singleton<UpdateManager>.Instance.SetOnFlowEndCallback(onFlowEndCallback);

            Singleton<UpdateManager>.Instance.SetFinishCallback(FinishCallback);
            Singleton<UpdateManager>.Instance.SetSceneReferenceResConfigPath(FileUtils.GetAssetRoot() + "/MapInfo/AllSceneModelPath.bt");

            List<string> tmp = new List<string>();
            // The single special file is the ClientDLL.dllbt under the folder for the current
            // language.
            tmp.Add("Database/" + UITextLocalize.GetLanuage(Database.Localize.language)  + "/ClientDLL.dllbt");
            Debug.LogError("listSpecialFile[0]：" + tmp[0]);
            Singleton<UpdateManager>.Instance.SetSpecialFileList(tmp);

            //强制更新需要确认磁盘有足够空间
            long freeDiskSpaceMB = (long)MemoryInfoPlugin.GetFreeDiskspaceMByte();
            if(freeDiskSpaceMB < 500)
            {
                Debug.LogError("磁盘剩余空间：" + freeDiskSpaceMB + "MB");
            }
            Singleton<UpdateManager>.Instance.SetDiskFreeSize(freeDiskSpaceMB * 1024 * 1024, 500 * 1024 * 1024);

            // Every setter above is called before this line, which starts the flows.
            Singleton<UpdateManager>.Instance.StartUpdate();
        }

        /// <summary>
        /// Called each frame from Update with Time.deltaTime. Progress redraws only while the
        /// manager is running.
        /// </summary>
        public void UpdateUI(float delta)
        {
            _perSecondTimer += delta;
            if (_perSecondTimer >= 1)
            {
                _perSecondTimer = 0;
            }
            if (Singleton<UpdateManager>.Instance.Running())
            {
                this.refreshProgress();
            }
        }

        private void onFlowBeginCallback(System.Object obj)
        {
            // Redraws progress at once, so a new flow does not show the previous flow's numbers
            // until the next frame.
            this.refreshProgress();

            string clientVer = string.Empty;
            string resVer = string.Empty;
            Singleton<UpdateManager>.Instance.GetVersionInfo(out clientVer, out resVer);
            // Version labels get a CV or GV prefix and stay blank when the manager reports no
            // version.
            _AppVer.text = string.IsNullOrEmpty(clientVer) ? string.Empty : "CV " + clientVer;
            _ResVer.text = string.IsNullOrEmpty(resVer) ? string.Empty : "GV " + resVer;

            // Without a current flow, neither the step label nor the flow mark is updated.
            if (Singleton<UpdateManager>.Instance.CurrentFlow == null)
            {
                return;
            }

            string clientType = string.Empty;
            switch (Singleton<UpdateManager>.Instance.GetCurFlowType())
            {
                case FlowEnum.Flow1TransResource:
                    clientType = UMTextLocalize.GetString(UMTextDef.trans_res);
                    break;
                case FlowEnum.Flow2LocalXml:
                    clientType = UMTextLocalize.GetString(UMTextDef.init_res);
                    break;
                case FlowEnum.Flow3RemoteXml:
                    clientType = UMTextLocalize.GetString(UMTextDef.init_res);
                    break;
                // The client download label includes the remote AppVersion from the current flow's
                // remote data.
                case FlowEnum.Flow4DownloadClient:
                    {
                        string appVer = Singleton<UpdateManager>.Instance.CurrentFlow.CurrentRemoteData.AppVersion;
                        clientType = UMTextLocalize.GetString(UMTextDef.update_client) + "(AppVer:" + appVer + ")";
                        break;
                    }
                case FlowEnum.Flow5DownloadBaseRes:
                    clientType = UMTextLocalize.GetString(UMTextDef.download_base_res);
                    break;
                case FlowEnum.Flow6ReleaseBaseRes:
                    clientType = UMTextLocalize.GetString(UMTextDef.release_res);
                    break;
                case FlowEnum.Flow7DownloadMapFile:
                case FlowEnum.Flow7ExDownloadMapFile:
                    clientType = UMTextLocalize.GetString(UMTextDef.check_res);
                    break;
                case FlowEnum.Flow8CheckResource:
                case FlowEnum.Flow8ExCheckResource:
                    clientType = UMTextLocalize.GetString(UMTextDef.check_res);
                    break;
                case FlowEnum.Flow9RepairResource:
                    string resVersion = Singleton<UpdateManager>.Instance.GetRemoteResVersion();
                    clientType = UMTextLocalize.GetString(UMTextDef.update_res) + "(GV " + resVersion + ")";
                    break;
                default:
                    clientType = UMTextLocalize.GetString(UMTextDef.res_loading);
                    break;
            }
            this.setFlowLabel(clientType);

            // The manager passes the flow name as a string object; LogMark maps it back to
            // FlowEnum.
            LogMark((string)obj, true);
        }

        private void onFlowEndCallback(System.Object obj)
        {
            LogMark((string)obj, false);
        }

        /// <summary>
        /// Flow names that are not exact FlowEnum member names are ignored. Each known flow sends
        /// fixed mark ids to PlatformInterface.LogMark on enter, on exit, on both, or not at all,
        /// as listed below.
        /// </summary>
        private void LogMark(string flowName, bool isEnter)
        {
            if (!Enum.IsDefined(typeof(FlowEnum), flowName))
            {
                return;
            }

            switch ((FlowEnum)Enum.Parse(typeof(FlowEnum), flowName))
            {
                case FlowEnum.Flow1TransResource:
                    if (isEnter)
                    {
                        PlatformInterface.LogMark(2);
                    }
                    else
                    {
                        PlatformInterface.LogMark(3);
                    }
                    break;
                case FlowEnum.Flow2LocalXml:
                    break;
                case FlowEnum.Flow3RemoteXml:
                    if (isEnter)
                    {
                        PlatformInterface.LogMark(4);
                    }
                    else
                    {
                        // Leaving the remote XML flow sends two marks in a row.
                        PlatformInterface.LogMark(5);
                        PlatformInterface.LogMark(6);
                    }
                    break;
                case FlowEnum.Flow4DownloadClient:
                    if (isEnter)
                    {
                        PlatformInterface.LogMark(7);
                    }
                    else
                    {
                        PlatformInterface.LogMark(8);
                    }
                    break;
                case FlowEnum.Flow5DownloadBaseRes:
                    break;
                case FlowEnum.Flow6ReleaseBaseRes:
                    break;
                case FlowEnum.Flow7ExDownloadMapFile:
                    if (isEnter)
                    {
                        PlatformInterface.LogMark(9);
                    }
                    break;
                case FlowEnum.Flow8CheckResource:
                case FlowEnum.Flow8ExCheckResource:
                    if (isEnter)
                    {
                        PlatformInterface.LogMark(10);
                    }
                    break;
                case FlowEnum.Flow9RepairResource:
                    if (isEnter)
                    {
                        PlatformInterface.LogMark(11);
                    }
                    else
                    {
                        PlatformInterface.LogMark(12);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads file name, max, current value and a download flag from the manager, clamps current
        /// to max, and updates the bar and both labels.
        /// </summary>
        private void refreshProgress()
        {
            string fileName = string.Empty;
            int progressValue = 0;
            int progressMax = 0;
            bool useDownload = false;

            BaseFlow curFlow = Singleton<UpdateManager>.Instance.CurrentFlow;
            if (curFlow == null)
            {
                return;
            }

            //获取下载进度，进度条用物理字节单位kb显示
            Singleton<UpdateManager>.Instance.GetDownloadInfo(out fileName, out progressMax, out progressValue, out useDownload);

            FlowEnum curFlowEnum = Singleton<UpdateManager>.Instance.GetCurFlowType();
            // Clamping keeps the bar and the "min/max" label from showing more than 100%.
            if (progressValue > progressMax)
            {
                progressValue = progressMax;
            }

            if (_oldProgressValue == 0)
            {
                _oldProgressValue = progressValue;
            }

            //每秒刷新一次
            if (_perSecondTimer == 0)
            {
                // The byte delta over about one second, converted to KB. Example: 1,048,576 then
                // 1,572,864 gives 524,288 / 1024 = 512 KB/S. A negative delta, such as after the
                // counter resets for a new file, is shown as 0.
                _speed = _perSecondTimer == 0 ? (progressValue - _oldProgressValue) / 1024 : 0;
                _oldProgressValue = progressValue;
                if (_speed < 0)
                {
                    _speed = 0;
                }
            }

            // A max of 0 or less counts as complete: perc is 1.
            float perc = progressMax <= 0 ? 1f : ((float)progressValue / (float)progressMax);

            // During resource transfer the step label shows the name of the file being moved.
            if (curFlowEnum == FlowEnum.Flow1TransResource)
            {
                setFlowLabel(UMTextLocalize.GetString(UMTextDef.trans_which_res) + fileName);
            }

            setProgress(perc, _speed, useDownload);
            setProgressMinToMax(progressValue, progressMax, useDownload);

        }

        /// <summary>
        /// Runs every frame but does nothing until the manager reports that preload progress should
        /// be shown.
        /// </summary>
        private void RefreshPreloadProgress()
        {
            if (!Singleton<UpdateManager>.Instance.ShowPreloadPregress())
            {
                return;
            }

            // Before the total is known, the bar creeps up at 10% per second and stops at 60%. At
            // 60 fps it gains about 0.167 per frame and reaches 60 after 6 seconds.
            if (_total == 0)
            {
                _progress += _speedPreload * Time.deltaTime;
                if (_progress > 60)
                {
                    _progress = 60;
                }
                float total = Singleton<UpdateManager>.Instance.GetPreloadTotal();
                _total = total;
            }
            else
            {
                // Once a total is known, the bar starts at no less than 60. The loaded fraction
                // scaled to 40 is then added to 60, and setProgress caps what is shown at
                // 100%.
                if (_progress < 60)
                {
                    _progress = 60;
                }
                int curLodedCount = Singleton<UpdateManager>.Instance.GetPreloadedCount();
                // curLodedCount / _total is float division because _total is a float. With _total
                // 200 and 50 loaded: 60 + 0.25 * 40 = 70, shown as 70.0%.
                _progress = 60 + curLodedCount / _total *40;
            }

              setProgress(_progress / 100, 0);
        }

        private void FinishCallback(bool result, int ret)
        {
            // Replaced below with a localized message if the update failed.
            string info = "更新流程结束  result=" + result + " ret = " + ret;
            this.refreshProgress();
            // On success, ret 3 returns without entering the game. Any other ret resets the label
            // and bar and enters the game.
            if (result)
            {
                //3：用户中止退出更新(开启了屏蔽热更流程场景)
                if (ret == 3)
                {
                    return;
                }

                this.setFlowLabel(UMTextLocalize.GetString(UMTextDef.begin_preload_res));
                this.setProgress(0f,0);

                EnterGame();
            }
            else
            {
                // The specific error text from GetErrorMsg is put into the generic failure
                // message. If the network is down, a reconnect prompt replaces it.
                info = string.Format(UMTextLocalize.GetString(UMTextDef.init_res_failed), GetErrorMsg(ret));

                if (!LauncherUpdate.IsNetworkEnable())
                {
                    info = UMTextLocalize.GetString(UMTextDef.retry_conn_net);
                }

                UIMsgBoxForm.Open(
                    info,
                    UMTextLocalize.GetString(UMTextDef.retry),
                    UMTextLocalize.GetString(UMTextDef.exit),
                    delegate
                    {
                        // Retry runs the network check again before restarting, so the 4G and
                        // no-network prompts can appear again.
                        CheckNetWork(Singleton<UpdateManager>.Instance.Restart);
                    },
                    delegate
                    {
                        Application.Quit();
                    },
                    delegate()
                    {
                        return !(Application.internetReachability == NetworkReachability.NotReachable);
                    }
                );
            }
        }

        /// <summary>
        /// Codes not listed here fall back to the generic network error text. User_Operation gives
        /// an empty string.
        /// </summary>
        private string GetErrorMsg(int code)
        {
            string ret = UMTextLocalize.GetString(UMTextDef.net_ex);
            switch (code)
            {
                case (int)ErrorCodeEnum.User_Operation:
                    //客户端更新取消，不弹该提示
                    ret = string.Empty;
                    break;
                case (int)ErrorCodeEnum.Demand_Download_Section_Failed:
                    ret = UMTextLocalize.GetString(UMTextDef.download_map_failed);
                    break;
                case (int)ErrorCodeEnum.Download_Section_Failed:
                    ret = UMTextLocalize.GetString(UMTextDef.download_rxml_failed);
                    break;
                case (int)ErrorCodeEnum.Download_Unstable:
                    ret = UMTextLocalize.GetString(UMTextDef.net_instability);
                    break;
                case (int)ErrorCodeEnum.Local_Xml_No_Exist:
                    ret = UMTextLocalize.GetString(UMTextDef.no_lxml);
                    break;
                case (int)ErrorCodeEnum.MD5_Verify_Failed:
                    ret = UMTextLocalize.GetString(UMTextDef.map_md5_err);
                    break;
                case (int)ErrorCodeEnum.Parse_LXml_err:
                    ret = UMTextLocalize.GetString(UMTextDef.parse_lxml_err);
                    break;
                case (int)ErrorCodeEnum.Parse_MapFile_err:
                    ret = UMTextLocalize.GetString(UMTextDef.parse_map_err);
                    break;
                case (int)ErrorCodeEnum.Parse_RXml_Err:
                    ret = UMTextLocalize.GetString(UMTextDef.parse_rxml_err);
                    break;
                case (int)ErrorCodeEnum.RXml_MD5_Err:
                    ret = UMTextLocalize.GetString(UMTextDef.rxml_md5_err);
                    break;
                case (int)ErrorCodeEnum.RXml_No_Exit:
                    ret = UMTextLocalize.GetString(UMTextDef.no_rxml);
                    break;
                case (int)ErrorCodeEnum.RXml_Version_Path_Err:
                    ret = UMTextLocalize.GetString(UMTextDef.rxml_path_err);
                    break;
                case (int)ErrorCodeEnum.Save_LocalXml_Err:
                    ret = UMTextLocalize.GetString(UMTextDef.save_lxml_err);
                    break;
                case (int)ErrorCodeEnum.Trans_Res_Failed:
                    ret = UMTextLocalize.GetString(UMTextDef.trans_res_failed);
                    break;
                case (int)ErrorCodeEnum.Unzip_Res_Failed:
                    ret = UMTextLocalize.GetString(UMTextDef.unzip_res_failed);
                    break;
                case (int)ErrorCodeEnum.Abort:
                    ret = UMTextLocalize.GetString(UMTextDef.abort);
                    break;
            }

            return ret;
        }

        #endregion

        #region 游戏相关
        private void EnterGame()
        {
            PlatformInterface.CustomSplashFinish();
            // Resets the manager's preload total to 0 before the Launcher is added and launched.
            Singleton<UpdateManager>.Instance.SetPreloadTotal(0);
            // The Launcher goes on this same GameObject, so it lives only as long as this object.
            Launcher launch = gameObject.AddComponent<Launcher>();
            launch.Launch();
        }
        #endregion

        #region UI 工具方法

        /// <summary>
        /// Clamps to 0..1 before setting the bar, then formats with one decimal. With 0.4567 and
        /// speed 512, the label is "45.7%" or, for downloads, "45.7% (512 KB/S)".
        /// </summary>
        private void setProgress(float percatage, int speed, bool useDownload = false)
        {
            if (null == _Progress)
            {
                return;
            }

            if (percatage > 1.0f)
            {
                percatage = 1.0f;
            }
            else if (percatage < 0)
            {
                percatage = 0;
            }

            _Progress.value = percatage;

            percatage *= 100.0f;

            if (useDownload)
            {
                _PercentageLabel.text = string.Format("{0:F1}% ({1} KB/S)", percatage, speed);
            }
            else
            {
                _PercentageLabel.text = string.Format("{0:F1}%", percatage);
            }
        }

        /// <summary>
        /// With a max of 0 the label is blank. Download values are bytes shown as whole KB;
        /// 1,536,000 / 10,240,000 becomes "1500KB/10000KB". Other values are shown raw, for example
        /// a count of files.
        /// </summary>
        private void setProgressMinToMax(int min, int max, bool useDownload = false)
        {
            if (max == 0)
            {
                _ProgressMinToMaxLabel.text = string.Empty;
            }
            else if (useDownload)
            {
                _ProgressMinToMaxLabel.text = string.Format("{0}KB/{1}KB", min / 1024, max / 1024);
            }
            else
            {
                _ProgressMinToMaxLabel.text = string.Format("{0}/{1}", min, max);
            }
        }

        private void setFlowLabel(string str)
        {
            _StepLabel.text = str;
        }

        #endregion

        #region 下载客户端

        private void OnClientDownloadFinish(bool success)
        {
            // On failure the only way out is quitting: the confirm button has empty text and no
            // action.
            if (!success)
            {
                UIMsgBoxForm.Open(
                    UMTextLocalize.GetString(UMTextDef.download_client_err),
                    String.Empty,
                    UMTextLocalize.GetString(UMTextDef.exit),
                    null,
                    () =>
                    {
                        Application.Quit();
                    });
            }
            else
            {
                // On success, iOS opens the client URL and Android installs the downloaded APK
                // through the SDK call "setupAPK". Other platforms do nothing here.
                if (Singleton<UpdateManager>.Instance.GetPlatformType() == PlatformType.IOS)
                {
                    string clientUrl = Singleton<UpdateManager>.Instance.GetClientUrl();

                    PlatformHelper.DevicesOperator.OpenUrl(clientUrl);
                }
                else if (Singleton<UpdateManager>.Instance.GetPlatformType() == PlatformType.Android)
                {
                    string path = Singleton<UpdateManager>.Instance.GetApkPath();
                    DebugLog("setup apk from " + path);
                    PlatformInterface.callSdkApi("setupAPK", path);
                }
            }
        }
        #endregion

        #region 下载提示

        private void OnDownloadNotice(int size, string content)
        {
            // On a local-area connection the flow resumes at once, without asking.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                Singleton<UpdateManager>.Instance.CurrentFlow.Resume(true);
                return;
            }

            // A size of 0 or less returns with no prompt and no Resume call.
            if (size <= 0)
            {
                return;
            }

            float outSize;
            string outType;

            // Picks a unit by size. 512 is "512 B", 2,048 is "2 KB", and 5,242,880 is "5 MB".
            if (size < 1024)
            {
                outSize = (float)size;
                outType = "B";
            }
            else if (size < 1024 * 1024)
            {
                outSize = (float)size / 1024.0f;
                outType = "KB";
            }
            else
            {
                outSize = (float)size / 1024.0f / 1024.0f;
                outType = "MB";
            }

            string tips;
            if (string.IsNullOrEmpty(content))
            {
                tips = string.Format(UMTextLocalize.GetString(UMTextDef.res_need_update), outSize, outType);
            }
            else
            {
                // A non-empty content string serves as the format, with {0} for the size and {1}
                // for the unit.
                tips = string.Format(content, outSize, outType);
            }

            UIMsgBoxForm.Open(
                    tips,
                    UMTextLocalize.GetString(UMTextDef.ok),
                    UMTextLocalize.GetString(UMTextDef.exit),
                    delegate()
                    {
                        Singleton<UpdateManager>.Instance.CurrentFlow.Resume(true);
                    },
                    delegate()
                    {
                        Application.Quit();
                    });
        }
        #endregion

        #region 打log
        /// <summary>
        /// Each log helper prepends a line break and a level tag before writing to the matching
        /// Unity log.
        /// </summary>
        private void DebugLog(string log)
        {
            string debugLog = "\r\nDebugLog: " + log;
            Debug.Log(debugLog);
        }

        private void WarnLog(string log)
        {
            string debugLog = "\r\nWarnLog: " + log;
            Debug.LogWarning(debugLog);
        }

        private void ErrorLog(string log)
        {
            string debugLog = "\r\nErrorLog: " + log;
            Debug.LogError(debugLog);
        }
        #endregion

        /// <summary>
        /// Looks up a child by path and returns its component of type T. If the child is missing,
        /// it logs the path and returns null.
        /// </summary>
        private T FindUI<T>(string path) where T : MonoBehaviour, new()
        {
            Transform wBtn = this.transform.FindChild(path);
            if (null == wBtn)
            {
                Debug.LogError("Find ui fail -> " + path);
                return null;
            }
            T btn = wBtn.GetComponent<T>();
            return btn;
        }

    }
}
