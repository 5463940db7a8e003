using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BrameroResources;
using Common;
using Selrifen.Update.Common;
using Selrifen.Update.Delegate;
using Selrifen.Update.Enum;
using Selrifen.Update.Flow;
using Selrifen.Update.Log;
using Selrifen.Update.Platform;
using UnityEngine;

namespace Selrifen.Update.Manager
{
    /// <summary>
    /// The resource updater. StartUpdate runs the flows on a worker thread, in this order:
    /// Flow1TransResource (copy the packed resources into the store folder), Flow2LocalXml (read
    /// LocalVersion.xml and the store's record), Flow3RemoteXml (fetch the remote version file from
    /// LocalVersion.xml's VersionInfoURL), Flow8CheckResource (list what is newer or missing),
    /// Flow9RepairResource (download it, then write the new versions). Every callback (flow begin
    /// and end, download notice, finish) is posted to EventLisenter, which RootScript.Update runs on
    /// the main thread. Resources that only a scene needs are downloaded later, while playing
    /// (BackDownloadSceneData, DownloadResource).
    ///
    /// Version file (the remote one, and the store's record "ResVersion.xml" of the resources on
    /// disk, which the packed folder ships too):
    ///     &lt;version_info&gt;
    ///         &lt;app_version&gt;1.0&lt;/app_version&gt;
    ///         &lt;res_version&gt;1.0.2&lt;/res_version&gt;
    ///         &lt;res_url&gt;base URL of the resources; when empty, the version file's folder&lt;/res_url&gt;
    ///         &lt;client_url&gt;where a new client is published&lt;/client_url&gt;
    ///         &lt;file path="ab/resources/ui/uiskin.upg" version="3" size="1024" md5="lowercase hex"/&gt;
    ///     &lt;/version_info&gt;
    /// A resource is fetched (from res_url + path, else from each backup CDN + path) when its
    /// version is higher than the record's, or when it is missing from the store.
    ///
    /// Scene reference file (SetSceneReferenceResConfigPath): text, one "mapId path" a line, the
    /// resources a scene needs; these wait for the download while playing.
    /// </summary>
    public class UpdateManager : Singleton<UpdateManager>
    {
        public const string RECORD_FILE = "ResVersion.xml";
        private const string ASSETS_TRANSED_KEY = "AssetsTransed";

        private static int _runtimePlatform = (int)MyRuntimePlatform.None;

        #region settings
        internal string LocalXmlPath = string.Empty;
        internal string PackedXmlPath = string.Empty;
        internal string StorePath = string.Empty;
        internal int DownloadThreadCount = 2;
        internal long DiskFreeSize = long.MaxValue;
        internal long DiskNeedSize = 0;
        internal List<string> SpecialFiles = new List<string>();
        internal bool AssetsTransed = false;
        private string _dataPath = string.Empty;
        private bool _isAndroid = false;
        private string _imeiOrMacOrIdfa = string.Empty;
        private string _transResYear = string.Empty;
        private string _transAppVersion = string.Empty;
        private string[] _backupCdn = null;
        private string _sceneReferenceResConfigPath = string.Empty;
        #endregion

        #region callbacks
        private DefaultLog _log = null;
        private WarnLog _warn = null;
        private ErrorLog _error = null;
        private Action<bool> _clientDownFunc = null;
        private Action<int, string> _downloadNoticeFunc = null;
        private Action<object> _onFlowBegin = null;
        private Action<object> _onFlowEnd = null;
        private Action<bool, int> _finishCallback = null;
        private readonly UpdateEventLisenter _eventLisenter = new UpdateEventLisenter();
        #endregion

        #region state
        internal RemoteData RemoteData = null;
        internal RemoteData LocalFiles = new RemoteData();
        internal List<ResFileInfo> BaseDownloads = new List<ResFileInfo>();
        private Thread _thread = null;
        private volatile bool _running = false;
        private volatile bool _aborted = false;
        private volatile bool _succeeded = false;
        private volatile BaseFlow _currentFlow = null;
        private string _clientVersion = string.Empty;
        private string _resVersion = string.Empty;
        private int _preloadTotal = 0;
        private int _preloadedCount = 0;
        private long _downloadedBytes = 0;
        private long _lastDownloadedBytes = 0;
        private float _speedTimer = 0f;
        private int _downloadSpeed = 0;
        #endregion

        #region back download
        private readonly object _backLock = new object();
        private List<ResFileInfo> _backDownloads = new List<ResFileInfo>();
        private readonly Dictionary<int, List<string>> _sceneFiles = new Dictionary<int, List<string>>();
        private readonly List<string> _backQueue = new List<string>();
        private readonly Dictionary<string, List<KeyValuePair<UpdateAction<string, bool, object>, object>>> _resCallbacks =
            new Dictionary<string, List<KeyValuePair<UpdateAction<string, bool, object>, object>>>();
        private Thread _backThread = null;
        private int _curSceneId = 0;
        private long _backTotalSize = 0;
        private long _backDownloadedSize = 0;
        private volatile bool _pauseAll = false;
        private volatile bool _pauseBase = false;
        private volatile bool _pauseCurScene = false;
        #endregion

        public static void SetRuntimePlatform(int platform)
        {
            _runtimePlatform = platform;
        }

        public static MyRuntimePlatform RuntimePlatform
        {
            get { return (MyRuntimePlatform)_runtimePlatform; }
        }

        public UpdateEventLisenter EventLisenter
        {
            get { return _eventLisenter; }
        }

        public BaseFlow CurrentFlow
        {
            get { return _currentFlow; }
        }

        internal bool Aborted
        {
            get { return _aborted; }
        }

        internal string LocalRecordPath
        {
            get { return Path.Combine(StorePath, RECORD_FILE); }
        }

        #region setup
        public void Initialize(string localXmlPath, string appatchPath, string dataPath, string storePath, bool isAndroid, int downloadThreadCount, bool reserved)
        {
            LocalXmlPath = localXmlPath;
            PackedXmlPath = appatchPath;
            _dataPath = dataPath;
            StorePath = storePath;
            _isAndroid = isAndroid;
            DownloadThreadCount = downloadThreadCount;
        }

        public void RegisterLog(DefaultLog log, WarnLog warn, ErrorLog error)
        {
            _log = log;
            _warn = warn;
            _error = error;
        }

        public void SetImeiOrMacOrIdfa(string id)
        {
            _imeiOrMacOrIdfa = id;
        }

        public void SetTransData(string resYear, string appVersion, string dataPath)
        {
            _transResYear = resYear;
            _transAppVersion = appVersion;
            _dataPath = dataPath;
        }

        public void SetBackupCdn(string[] cdnArray)
        {
            _backupCdn = cdnArray;
        }

        public void SetClientDownClientFunc(Action<bool> func)
        {
            _clientDownFunc = func;
        }

        public void SetDownloadNoticeFunc(Action<int, string> func)
        {
            _downloadNoticeFunc = func;
        }

        public void SetOnFlowBeginCallback(Action<object> callback)
        {
            _onFlowBegin = callback;
        }

        public void SetOnFlowEndCallback(Action<object> callback)
        {
            _onFlowEnd = callback;
        }

        public void SetFinishCallback(Action<bool, int> callback)
        {
            _finishCallback = callback;
        }

        public void SetSceneReferenceResConfigPath(string path)
        {
            _sceneReferenceResConfigPath = path;
        }

        public void SetSpecialFileList(List<string> files)
        {
            SpecialFiles = new List<string>(files);
        }

        public void SetDiskFreeSize(long freeSize, long needSize)
        {
            DiskFreeSize = freeSize;
            DiskNeedSize = needSize;
        }
        #endregion

        #region flows
        public bool Running()
        {
            return _running;
        }

        public void StartUpdate()
        {
            if (_running)
            {
                return;
            }
            _running = true;
            _aborted = false;
            _succeeded = false;
            AssetsTransed = PlayerPrefs.GetInt(ASSETS_TRANSED_KEY, 0) == 1;
            Log("start update, store " + StorePath + ", app " + _transAppVersion + " " + _transResYear);

            BaseFlow[] flows = new BaseFlow[]
            {
                new TransResourceFlow(this),
                new LocalXmlFlow(this),
                new RemoteXmlFlow(this),
                new CheckResourceFlow(this),
                new RepairResourceFlow(this),
            };
            _thread = new Thread(delegate()
            {
                RunFlows(flows);
            });
            _thread.IsBackground = true;
            _thread.Start();
        }

        public void Restart()
        {
            StartUpdate();
        }

        /// <summary>
        /// Stops the flows and the downloads, and writes the record of what is already downloaded.
        /// </summary>
        public void AbortFlows()
        {
            _aborted = true;
            BaseFlow flow = _currentFlow;
            if (flow != null)
            {
                flow.Resume(false);
            }
            if (_thread != null)
            {
                _thread.Join(1000);
            }
            if (_backThread != null)
            {
                _backThread.Join(1000);
            }
            if (!string.IsNullOrEmpty(StorePath) && LocalFiles.Files.Count > 0)
            {
                lock (LocalFiles)
                {
                    LocalFiles.Save(LocalRecordPath);
                }
            }
        }

        private void RunFlows(BaseFlow[] flows)
        {
            ErrorCodeEnum result = ErrorCodeEnum.None;
            for (int i = 0; i < flows.Length && result == ErrorCodeEnum.None; ++i)
            {
                if (_aborted)
                {
                    result = ErrorCodeEnum.Abort;
                    break;
                }
                BaseFlow flow = flows[i];
                string flowName = flow.FlowType.ToString();
                _currentFlow = flow;
                Log("flow begin: " + flowName);
                Post(delegate()
                {
                    if (_onFlowBegin != null)
                    {
                        _onFlowBegin(flowName);
                    }
                });
                try
                {
                    result = flow.Execute();
                }
                catch (Exception e)
                {
                    Error(flowName + ": " + e);
                    result = ErrorCodeEnum.Download_Unstable;
                }
                Post(delegate()
                {
                    if (_onFlowEnd != null)
                    {
                        _onFlowEnd(flowName);
                    }
                });
            }

            bool success = result == ErrorCodeEnum.None;
            int ret = (int)result;
            Log("update finished: " + result);
            _succeeded = success;
            _running = false;
            Post(delegate()
            {
                if (_finishCallback != null)
                {
                    _finishCallback(success, ret);
                }
            });
        }

        internal void OnAssetsTransed()
        {
            Post(delegate()
            {
                PlayerPrefs.SetInt(ASSETS_TRANSED_KEY, 1);
                PlayerPrefs.Save();
            });
        }

        /// <summary>
        /// Posts the download notice; true when the flow must wait for CurrentFlow.Resume.
        /// </summary>
        internal bool AskDownload(int size)
        {
            if (_downloadNoticeFunc == null)
            {
                return false;
            }
            Post(delegate()
            {
                _downloadNoticeFunc(size, null);
            });
            return true;
        }

        internal void SetVersionInfo(string clientVersion, string resVersion)
        {
            _clientVersion = clientVersion;
            _resVersion = resVersion;
        }

        internal void SetDownloadLists(List<ResFileInfo> baseDownloads, List<ResFileInfo> backDownloads)
        {
            BaseDownloads = baseDownloads;
            lock (_backLock)
            {
                _backDownloads = backDownloads;
                _backQueue.Clear();
                _backTotalSize = 0;
                _backDownloadedSize = 0;
            }
        }

        /// <summary>
        /// Reads the scene reference file into the scene lists; the paths of every listed
        /// resource, or null when a line does not read.
        /// </summary>
        internal HashSet<string> LoadSceneReferences()
        {
            HashSet<string> files = new HashSet<string>();
            lock (_backLock)
            {
                _sceneFiles.Clear();
                if (string.IsNullOrEmpty(_sceneReferenceResConfigPath) || !File.Exists(_sceneReferenceResConfigPath))
                {
                    return files;
                }
                foreach (string line in File.ReadAllLines(_sceneReferenceResConfigPath))
                {
                    string entry = line.Trim();
                    if (entry.Length == 0)
                    {
                        continue;
                    }
                    int space = entry.IndexOf(' ');
                    int mapId;
                    if (space <= 0 || !int.TryParse(entry.Substring(0, space), out mapId))
                    {
                        return null;
                    }
                    string path = entry.Substring(space + 1).Trim();
                    List<string> sceneFiles;
                    if (!_sceneFiles.TryGetValue(mapId, out sceneFiles))
                    {
                        sceneFiles = new List<string>();
                        _sceneFiles.Add(mapId, sceneFiles);
                    }
                    sceneFiles.Add(path);
                    files.Add(path);
                }
            }
            return files;
        }

        /// <summary>
        /// Downloads one resource into the store (from res_url, else from the backup CDNs),
        /// checks its size and md5, and records its version.
        /// </summary>
        internal ErrorCodeEnum DownloadResFile(ResFileInfo info, Action<int> onBytes)
        {
            List<string> baseUrls = new List<string>();
            baseUrls.Add(RemoteData.ResUrl);
            if (_backupCdn != null)
            {
                baseUrls.AddRange(_backupCdn);
            }

            string savePath = Path.Combine(StorePath, info.Path);
            bool downloaded = false;
            for (int i = 0; i < baseUrls.Count && !downloaded && !_aborted; ++i)
            {
                string url = baseUrls[i].EndsWith("/") ? baseUrls[i] + info.Path : baseUrls[i] + "/" + info.Path;
                downloaded = HttpDownloader.DownloadFile(url, savePath, delegate(int bytes)
                {
                    Interlocked.Add(ref _downloadedBytes, bytes);
                    onBytes(bytes);
                }, delegate()
                {
                    return _aborted;
                });
                if (!downloaded)
                {
                    Warn("download " + url + " failed");
                }
            }
            if (!downloaded)
            {
                return _aborted ? ErrorCodeEnum.Abort : ErrorCodeEnum.Download_Unstable;
            }
            if (new FileInfo(savePath).Length != info.Size || HttpDownloader.FileMd5(savePath) != info.Md5.ToLowerInvariant())
            {
                Error("md5 of " + info.Path + " does not match");
                File.Delete(savePath);
                return ErrorCodeEnum.MD5_Verify_Failed;
            }

            lock (LocalFiles)
            {
                ResFileInfo local = LocalFiles.Find(info.Path);
                if (local == null)
                {
                    local = new ResFileInfo();
                    local.Path = info.Path;
                    LocalFiles.Files.Add(local);
                }
                local.Version = info.Version;
                local.Size = info.Size;
                local.Md5 = info.Md5;
            }
            return ErrorCodeEnum.None;
        }

        internal void SaveLocalRecord(string appVersion, string resVersion)
        {
            lock (LocalFiles)
            {
                LocalFiles.AppVersion = appVersion;
                LocalFiles.ResVersion = resVersion;
                LocalFiles.ResUrl = RemoteData.ResUrl;
                LocalFiles.ClientUrl = RemoteData.ClientUrl;
                LocalFiles.Save(LocalRecordPath);
            }
        }
        #endregion

        #region form queries
        /// <summary>
        /// Called each frame: measures the download speed.
        /// </summary>
        public void Update()
        {
            _speedTimer += Time.deltaTime;
            if (_speedTimer >= 1f)
            {
                long downloaded = Interlocked.Read(ref _downloadedBytes);
                _downloadSpeed = (int)((downloaded - _lastDownloadedBytes) / _speedTimer);
                _lastDownloadedBytes = downloaded;
                _speedTimer = 0f;
            }
        }

        public void GetVersionInfo(out string clientVersion, out string resVersion)
        {
            clientVersion = _clientVersion;
            resVersion = _resVersion;
        }

        public FlowEnum GetCurFlowType()
        {
            BaseFlow flow = _currentFlow;
            return flow == null ? FlowEnum.Flow1TransResource : flow.FlowType;
        }

        public string GetRemoteResVersion()
        {
            return RemoteData == null ? string.Empty : RemoteData.ResVersion;
        }

        public void GetDownloadInfo(out string fileName, out int progressMax, out int progressValue, out bool useDownload)
        {
            BaseFlow flow = _currentFlow;
            if (flow == null)
            {
                fileName = string.Empty;
                progressMax = 0;
                progressValue = 0;
                useDownload = false;
                return;
            }
            fileName = flow.FileName;
            progressMax = flow.ProgressMax;
            progressValue = flow.ProgressValue;
            useDownload = flow.UseDownload;
        }

        /// <summary>
        /// The preload bar shows once the update has finished well.
        /// </summary>
        public bool ShowPreloadPregress()
        {
            return _succeeded;
        }

        public int GetPreloadTotal()
        {
            return _preloadTotal;
        }

        public void SetPreloadTotal(int total)
        {
            _preloadTotal = total;
        }

        public int GetPreloadedCount()
        {
            return _preloadedCount;
        }

        public void SetPreloadedCount(int count)
        {
            _preloadedCount = count;
        }

        /// <summary>
        /// The runtime platform as the form sees it: a device is Android or IOS, an editor or a
        /// standalone player is Windows, and an unknown one is taken as Android.
        /// </summary>
        public PlatformType GetPlatformType()
        {
            switch (RuntimePlatform)
            {
                case MyRuntimePlatform.IOS:
                    return PlatformType.IOS;
                case MyRuntimePlatform.Android:
                case MyRuntimePlatform.None:
                    return PlatformType.Android;
                default:
                    return PlatformType.Windows;
            }
        }

        public string GetClientUrl()
        {
            return RemoteData == null ? string.Empty : RemoteData.ClientUrl;
        }

        public string GetApkPath()
        {
            return Path.Combine(StorePath, "client.apk");
        }

        public int GetDownloadSpeed()
        {
            return _downloadSpeed;
        }
        #endregion

        #region back download
        /// <summary>
        /// Sums the resources left for the download while playing.
        /// </summary>
        public void BackDownloadTotalData()
        {
            lock (_backLock)
            {
                _backTotalSize = 0;
                for (int i = 0; i < _backDownloads.Count; ++i)
                {
                    _backTotalSize += _backDownloads[i].Size;
                }
            }
        }

        /// <summary>
        /// Queues a scene's resources; the current scene's go first.
        /// </summary>
        public void BackDownloadSceneData(int mapId, bool isCurScene, bool reserved)
        {
            lock (_backLock)
            {
                List<string> sceneFiles;
                if (!_sceneFiles.TryGetValue(mapId, out sceneFiles))
                {
                    return;
                }
                if (isCurScene)
                {
                    _curSceneId = mapId;
                }
                for (int i = sceneFiles.Count - 1; i >= 0; --i)
                {
                    if (FindBackDownload(sceneFiles[i]) == null)
                    {
                        continue;
                    }
                    _backQueue.Remove(sceneFiles[i]);
                    if (isCurScene)
                    {
                        _backQueue.Insert(0, sceneFiles[i]);
                    }
                    else
                    {
                        _backQueue.Add(sceneFiles[i]);
                    }
                }
            }
            StartBackThread();
        }

        /// <summary>
        /// Queues one resource first (absolute path under the store); callback(path, ok, obj) runs
        /// on the main thread. False when the resource is not waiting for a download: then the
        /// callback tells at once whether the store has the file.
        /// </summary>
        public bool DownloadResource(string path, UpdateAction<string, bool, object> callback, object obj)
        {
            string relativePath = ToRelativePath(path);
            lock (_backLock)
            {
                if (FindBackDownload(relativePath) == null)
                {
                    // Nothing to download: the answer is whether the store has it already.
                    if (callback != null)
                    {
                        Post(() => callback(path, File.Exists(path), obj));
                    }
                    return false;
                }
                if (callback != null)
                {
                    List<KeyValuePair<UpdateAction<string, bool, object>, object>> callbacks;
                    if (!_resCallbacks.TryGetValue(relativePath, out callbacks))
                    {
                        callbacks = new List<KeyValuePair<UpdateAction<string, bool, object>, object>>();
                        _resCallbacks.Add(relativePath, callbacks);
                    }
                    callbacks.Add(new KeyValuePair<UpdateAction<string, bool, object>, object>(callback, obj));
                }
                _backQueue.Remove(relativePath);
                _backQueue.Insert(0, relativePath);
            }
            StartBackThread();
            return true;
        }

        /// <summary>
        /// isCache: the resource is packed in the application. Exists: on disk and not waiting
        /// for a download.
        /// </summary>
        public bool IsExist(string absPath, out bool isCache)
        {
            string relativePath = ToRelativePath(absPath);
            isCache = ABFolderTree.GetFileIndex(relativePath) >= 0;
            return IsValid(absPath);
        }

        public bool IsValid(string absPath)
        {
            lock (_backLock)
            {
                if (FindBackDownload(ToRelativePath(absPath)) != null)
                {
                    return false;
                }
            }
            return File.Exists(absPath);
        }

        public void PauseAll()
        {
            _pauseAll = true;
        }

        public void ResumeAll()
        {
            _pauseAll = false;
            _pauseBase = false;
            _pauseCurScene = false;
            StartBackThread();
        }

        public void PauseBaseDownload()
        {
            _pauseBase = true;
        }

        public void ResumeBaseDownload()
        {
            _pauseBase = false;
            StartBackThread();
        }

        public void PauseCurSceneDownload()
        {
            _pauseCurScene = true;
        }

        public void ResumeCurSceneDownload()
        {
            _pauseCurScene = false;
            StartBackThread();
        }

        public bool IsPaused()
        {
            return _pauseAll;
        }

        public bool IsBaseResPaused()
        {
            return _pauseAll || _pauseBase;
        }

        public bool IsCurScenePaused()
        {
            return _pauseAll || _pauseCurScene;
        }

        public bool IsBaseResDownloadFinish()
        {
            lock (_backLock)
            {
                return _backDownloads.Count == 0;
            }
        }

        public bool IsCurSceneDownloadFinish()
        {
            long total, downloaded;
            GetCurSceneTotalResSize(out total, out downloaded);
            return downloaded >= total;
        }

        public void GetCurSceneTotalResSize(out long total, out long downloaded)
        {
            total = 0;
            downloaded = 0;
            lock (_backLock)
            {
                List<string> sceneFiles;
                if (!_sceneFiles.TryGetValue(_curSceneId, out sceneFiles))
                {
                    return;
                }
                for (int i = 0; i < sceneFiles.Count; ++i)
                {
                    ResFileInfo remote = RemoteData == null ? null : RemoteData.Find(sceneFiles[i]);
                    if (remote == null)
                    {
                        continue;
                    }
                    total += remote.Size;
                    if (FindBackDownload(sceneFiles[i]) == null)
                    {
                        downloaded += remote.Size;
                    }
                }
            }
        }

        public int GetTotalBaseResSize()
        {
            return (int)_backTotalSize;
        }

        public int GetTotalDownloadedSize()
        {
            return (int)Interlocked.Read(ref _backDownloadedSize);
        }

        private void StartBackThread()
        {
            lock (_backLock)
            {
                if (_backThread != null && _backThread.IsAlive)
                {
                    return;
                }
                _backThread = new Thread(BackDownloadLoop);
                _backThread.IsBackground = true;
                _backThread.Start();
            }
        }

        /// <summary>
        /// Downloads the queued resources, then the rest of the list, until all are done, the
        /// downloads are paused, or the flows are aborted.
        /// </summary>
        private void BackDownloadLoop()
        {
            while (!_aborted && !_pauseAll)
            {
                ResFileInfo info = null;
                lock (_backLock)
                {
                    for (int i = 0; i < _backQueue.Count && info == null; ++i)
                    {
                        bool curScene = _sceneFiles.ContainsKey(_curSceneId) && _sceneFiles[_curSceneId].Contains(_backQueue[i]);
                        if (curScene ? !_pauseCurScene : !_pauseBase)
                        {
                            info = FindBackDownload(_backQueue[i]);
                        }
                    }
                    if (info == null && !_pauseBase && _backDownloads.Count > 0)
                    {
                        info = _backDownloads[0];
                    }
                }
                if (info == null)
                {
                    return;
                }

                ErrorCodeEnum result = DownloadResFile(info, delegate(int bytes)
                {
                    Interlocked.Add(ref _backDownloadedSize, bytes);
                });
                List<KeyValuePair<UpdateAction<string, bool, object>, object>> callbacks = null;
                lock (_backLock)
                {
                    _backQueue.Remove(info.Path);
                    if (result == ErrorCodeEnum.None)
                    {
                        _backDownloads.Remove(info);
                    }
                    if (_resCallbacks.TryGetValue(info.Path, out callbacks))
                    {
                        _resCallbacks.Remove(info.Path);
                    }
                }
                if (callbacks != null)
                {
                    string absPath = Path.Combine(StorePath, info.Path);
                    bool ok = result == ErrorCodeEnum.None;
                    Post(delegate()
                    {
                        for (int i = 0; i < callbacks.Count; ++i)
                        {
                            callbacks[i].Key(absPath, ok, callbacks[i].Value);
                        }
                    });
                }
                if (result != ErrorCodeEnum.None)
                {
                    return;
                }
            }
        }

        private ResFileInfo FindBackDownload(string relativePath)
        {
            for (int i = 0; i < _backDownloads.Count; ++i)
            {
                if (_backDownloads[i].Path == relativePath)
                {
                    return _backDownloads[i];
                }
            }
            return null;
        }

        private string ToRelativePath(string path)
        {
            string fullPath = path.Replace('\\', '/');
            string store = StorePath.Replace('\\', '/').TrimEnd('/');
            if (fullPath.StartsWith(store))
            {
                fullPath = fullPath.Substring(store.Length);
            }
            return fullPath.TrimStart('/');
        }
        #endregion

        #region log
        internal void Post(Action action)
        {
            _eventLisenter.Post(action);
        }

        internal void Log(string msg)
        {
            if (_log != null)
            {
                _log(msg);
            }
        }

        internal void Warn(string msg)
        {
            if (_warn != null)
            {
                _warn(msg);
            }
        }

        internal void Error(string msg)
        {
            if (_error != null)
            {
                _error(msg);
            }
        }
        #endregion
    }
}
