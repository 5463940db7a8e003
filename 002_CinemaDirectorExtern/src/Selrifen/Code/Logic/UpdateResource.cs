/*
 * Wraps the UpdateManager download engine in a lazily created UpdateSystem singleton that game
 * code calls to start background resource downloads, gate scene entry on its resources, pause or
 * resume transfers and read sizes and speed. Most members forward straight to
 * UpdateManager.Instance. The logic of its own sits in InitialBackDownload and CheckSceneResExist,
 * which open message boxes and the UIUpdateNoticeForm progress panel. UpdateInfo is the payload
 * handed to that panel when it should show a confirm prompt, and it reads scene progress back
 * through the same singleton. The static _initialize flag is set by the first InitialBackDownload
 * outside Resources load mode, and scene checks stay off until it is set.
 */
using System;
using UnityEngine;
using System.Runtime.ExceptionServices;
using Selrifen.Update.Common;
using Selrifen.Update.Manager;
using Selrifen.Update.Delegate;
using Selrifen.UpdateForm.Form;

namespace Selrifen.Code.Logic
{
    /// <summary>
    /// Carries what UIUpdateNoticeForm needs for a confirm prompt: the message text, callbacks for
    /// its OK and No buttons, and a way to read current-scene progress. The form shows its central
    /// prompt only when given one of these.
    /// </summary>
    public class UpdateInfo
    {
        public UpdateInfo() { }

        public Action OkAction { get; set; }
        public Action NoAction { get; set; }
        public string Message { get; set; }
        public long TotalSize { get; set; }
        public bool ReturnToLogin { get; set; }

        /// <summary>
        /// Goes through the UpdateSystem singleton, so the form's percentage and bar follow
        /// whatever scene UpdateManager currently treats as the current one.
        /// </summary>
        public void GetCurSceneProgress(out long total, out long downloaded)
        {
            UpdateSystem.Instance.GetCurSceneTotalResSize(out total, out downloaded);
        }
    }

    public class UpdateSystem
    {
        private static UpdateSystem _instance = null;
        /// <summary>
        /// Created on first access, so the constructor's log registration happens at that moment.
        /// </summary>
        public static UpdateSystem Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UpdateSystem();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Static and shared by every caller; CheckSceneResExist does no existence check until
        /// InitialBackDownload has set it.
        /// </summary>
        private static bool _initialize = false;

        public UpdateSystem()
        {
            // Routes UpdateManager's debug, warning and error messages to Unity's matching Debug
            // log levels.
            UpdateManager.Instance.RegisterLog(DebugUpdateLog, WarnUpdateLog, ErrorUpdateLog);
        }

        public bool IsResValid(string absPath)
        {
            return UpdateManager.Instance.IsValid(absPath);
        }

        public void InitialBackDownload()//实际是每次挂机开始时，必须先调用此函数
        {
            // In Resources load mode nothing is downloaded and _initialize stays false, so
            // CheckSceneResExist treats every scene as present.
            if (Common.Global.LoadMode == BrameroResources.GAMELOADMODE.RESOURCESLOAD)
            {
                return;
            }

            // On later calls this only reopens the panel while the base download is unfinished;
            // with a base total of 0 the panel stays closed.
            if (_initialize)
            {
                int baseTotal = GetBaseResTotalSize();
                int totalDownloaded = GetTotalDownloadedSize();
                if (baseTotal > 0 && totalDownloaded < baseTotal)
                {
                    OpenUI(null);
                }
                return;
            }

            // Current downloads are held while base totals are queued; StartDownloadBack resumes
            // them.
            PauseAll();//暂停当前下载

            UpdateManager.Instance.BackDownloadTotalData();

            int totalResSize = GetBaseResTotalSize();
            if (totalResSize > 0 && Is4G())
            {//移动网络
                // The size is divided by 1024 twice for the MB figure, e.g. 52428800 becomes 50.0.
                String needDownloadSize = String.Format(UMTextLocalize.GetString(UMTextDef.need_playing_update), totalResSize / 1024f / 1024f);
                needDownloadSize += UMTextLocalize.GetString(UMTextDef.not_wifi_download);
                // On a carrier network the player must confirm: OK starts the background download,
                // the other button quits the application.
                UIMsgBoxForm.Open(needDownloadSize, UMTextLocalize.GetString(UMTextDef.ok), UMTextLocalize.GetString(UMTextDef.exit), ()=>
                {
                    StartDownloadBack();
                }, ()=>
                {
                    Application.Quit();
                }, null);
            }
            else
            {
                StartDownloadBack();
            }

            // Set as soon as the prompt is up, before the player answers, so a repeat call in the
            // meantime takes the early branch above.
            _initialize = true;
        }

        /// <summary>
        /// Queues scene 1 for background download with both flags false, resumes everything paused
        /// earlier and opens the panel with null, which puts it in base-progress mode. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        private void StartDownloadBack()
        {
            try
            {
                UpdateManager.Instance.BackDownloadSceneData(1, false, false);
                ResumeAll();//静默下载 ，继续下载当前场景资源

                UpdateSystem.Instance.OpenUI(null);
            }
            catch (Exception e)
            {
                Debug.LogError("begin download res err:" + e.ToString());
            }
        }


        //检查指定路径所在场景的资源是否存在
        public bool CheckSceneResExist(int mapID, string sceneAbsPath, Action callback = null)
        {

            // Case by case: outside the check, or when the resource exists, the callback runs at
            // once and true is returned. When it is missing but cached, the callback runs and
            // false is returned. When it is missing and uncached, the map is queued, and either a
            // prompt runs the callback on confirm or, with nothing left to download, the callback
            // runs at once; false is returned either way.
            bool isCache = false;
            bool isExist = true;  //默认存在，不作处理

            if (Common.Global.LoadMode != BrameroResources.GAMELOADMODE.RESOURCESLOAD && _initialize)
            {
                isExist = UpdateManager.Instance.IsExist(sceneAbsPath, out isCache);
                if (isExist == false && isCache == false)
                {
                    // Marks this map as the current scene (second argument true) before the
                    // current-scene totals are read, so the prompt size belongs to it.
                    DownloadCurSceneRes(mapID);
                    long totalSize, downloadedSize;
                    GetCurSceneTotalResSize(out totalSize, out downloadedSize);
                    long needDownloadSize = totalSize - downloadedSize;
                    if (needDownloadSize > 0)
                    {

                        string info = string.Format(UMTextLocalize.GetString(UMTextDef.download_for_enter), needDownloadSize / 1024f / 1024f);
                        // Confirming resumes downloads and then calls back; cancelling does
                        // nothing, so the caller never gets its callback.
                        UIMsgBoxForm.Open(info, UMTextLocalize.GetString(UMTextDef.download), UMTextLocalize.GetString(UMTextDef.cancel), ()=>
                        {
                            ResumeAll();
                            if (callback != null)
                            {
                                callback();
                            }
                        }, ()=>
                        {

                        }, null);
                        Debug.LogError("Scene res is not exist, wait for download: " + sceneAbsPath);
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }

                        Debug.LogError("needDownloadSize==0, check SceneConfig:" + needDownloadSize + ",path=" + sceneAbsPath);
                    }
                }
            }

            // Exclusive with the inner branches above, so the callback runs at most once per call.
            if (isExist || isCache)
            {
                if (callback != null)
                {
                    callback();
                }
            }

            return isExist;
        }

        public bool DownloadRes(string path, UpdateAction<string, bool, object> callback, object obj)
        {
            //用此接口请求静默不需要在此界面打开之前打开UpdateForm
            return UpdateManager.Instance.DownloadResource(path, callback, obj);
        }

        /// <summary>
        /// Same call as DownloadCurSceneRes except the second argument is false here.
        /// </summary>
        public void DownloadNextSceneRes(int mapID)
        {
            UpdateManager.Instance.BackDownloadSceneData(mapID, false, false);
        }

        private void OnDownloadCallback(string path, bool result, object obj)
        {

        }

        private void DebugUpdateLog(String msg)
        {
            Debug.Log(msg);
        }

        private void WarnUpdateLog(String msg)
        {
            Debug.LogWarning(msg);
        }

        private void ErrorUpdateLog(String msg)
        {
            Debug.LogError(msg);
        }

        public void DownloadCurSceneRes(int mapID)
        {
            UpdateManager.Instance.BackDownloadSceneData(mapID, true, false);
        }

        public void PauseBaseResDownload()
        {
            UpdateManager.Instance.PauseBaseDownload();
        }

        public void PauseAll()
        {
            UpdateManager.Instance.PauseAll();
        }

        public void ResumeAll()
        {
            UpdateManager.Instance.ResumeAll();
        }

        public void ResumeBaseResDownload()
        {
            UpdateManager.Instance.ResumeBaseDownload();
        }

        public void PauseCurSceneDownload()
        {
            UpdateManager.Instance.PauseCurSceneDownload();
        }

        public void ResumeCurSceneDownload()
        {
            UpdateManager.Instance.ResumeCurSceneDownload();
        }

        public bool IsPaused()
        {
            return UpdateManager.Instance.IsPaused();
        }

        public bool IsBaseResPaused()
        {
            return UpdateManager.Instance.IsBaseResPaused();
        }

        public bool IsCurSceneDownloadFinish()
        {
            return UpdateManager.Instance.IsCurSceneDownloadFinish();
        }

        public bool IsBaseResDownloadFinish()
        {
            return UpdateManager.Instance.IsBaseResDownloadFinish();
        }

        public bool IsCurScenePaused()
        {
            return UpdateManager.Instance.IsCurScenePaused();
        }

        public void GetCurSceneTotalResSize(out long total, out long downloaded)
        {
            UpdateManager.Instance.GetCurSceneTotalResSize(out total, out downloaded);
        }

        public int GetBaseResTotalSize()
        {
            int total = UpdateManager.Instance.GetTotalBaseResSize();
            return total;
        }

        public int GetTotalDownloadedSize()
        {
            return UpdateManager.Instance.GetTotalDownloadedSize();
        }

        public int GetDownloadSpeed()
        {
            return UpdateManager.Instance.GetDownloadSpeed();
        }

        public void SetPreloadTotal(int total)
        {
            UpdateManager.Instance.SetPreloadTotal(total);
        }

        public void SetPreloadedCount(int count)
        {
            UpdateManager.Instance.SetPreloadedCount(count);
        }

        public void Update()
        {
            UpdateManager.Instance.Update();
        }

        public void AbortUpdate()
        {
            UpdateManager.Instance.AbortFlows();
        }

        /// <summary>
        /// Any reachability, Wi-Fi or carrier, counts as enabled.
        /// </summary>
        public bool IsNetworkEnable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public bool Is4G()
        {
            Debug.LogError("NetWork： " + Application.internetReachability);
            return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool IsSDKLogin()
        {
            return true;
        }

        #region UI operation

        /// <summary>
        /// Passing null opens base-progress mode; passing an UpdateInfo opens the confirm prompt.
        /// </summary>
        public void OpenUI(object obj)
        {
            UIUpdateNoticeForm.Instance.Open(obj);
        }

        public void CloseUI(object obj)
        {
            UIUpdateNoticeForm.Instance.Close();
        }

        #endregion

    }
}
