using System;
using System.Collections.Generic;
using System.Threading;
using Common;
using Selrifen.Update.Common;
using Selrifen.Update.Enum;
using Selrifen.Update.Manager;

namespace Selrifen.Update.Flow
{
    /// <summary>
    /// Flow9: after the user agrees to the download size, fetches the listed resources on the
    /// download threads, then records the new versions in the store's record and LocalVersion.xml.
    /// </summary>
    public class RepairResourceFlow : BaseFlow
    {
        public RepairResourceFlow(UpdateManager manager)
            : base(manager, FlowEnum.Flow9RepairResource)
        {
        }

        public override ErrorCodeEnum Execute()
        {
            List<ResFileInfo> downloads = _manager.BaseDownloads;
            long totalSize = 0;
            for (int i = 0; i < downloads.Count; ++i)
            {
                totalSize += downloads[i].Size;
            }

            if (downloads.Count > 0)
            {
                UseDownload = true;
                ProgressMax = (int)totalSize;
                if (_manager.AskDownload((int)totalSize) && !WaitResume())
                {
                    return _manager.Aborted ? ErrorCodeEnum.Abort : ErrorCodeEnum.User_Operation;
                }

                ErrorCodeEnum result = DownloadAll(downloads);
                if (result != ErrorCodeEnum.None)
                {
                    return result;
                }
            }

            RemoteData remoteData = _manager.RemoteData;
            LocalVersion localVersion = Singleton<LocalVersion>.Instance;
            try
            {
                _manager.SaveLocalRecord(remoteData.AppVersion, remoteData.ResVersion);
                localVersion.resVersion = remoteData.ResVersion;
                localVersion.SaveFile(_manager.LocalXmlPath);
            }
            catch (Exception e)
            {
                _manager.Error("save " + _manager.LocalXmlPath + " failed: " + e.Message);
                return ErrorCodeEnum.Save_LocalXml_Err;
            }
            _manager.SetVersionInfo(localVersion.appVersion, localVersion.resVersion);
            return ErrorCodeEnum.None;
        }

        /// <summary>
        /// Each download thread takes the next resource until the list is done or one fails.
        /// </summary>
        private ErrorCodeEnum DownloadAll(List<ResFileInfo> downloads)
        {
            int next = -1;
            int failure = (int)ErrorCodeEnum.None;
            int threadCount = Math.Max(1, Math.Min(_manager.DownloadThreadCount, downloads.Count));
            Thread[] threads = new Thread[threadCount];
            for (int t = 0; t < threadCount; ++t)
            {
                threads[t] = new Thread(delegate()
                {
                    int index;
                    while (failure == (int)ErrorCodeEnum.None && (index = Interlocked.Increment(ref next)) < downloads.Count)
                    {
                        FileName = downloads[index].Path;
                        ErrorCodeEnum result = _manager.DownloadResFile(downloads[index], delegate(int bytes)
                        {
                            Interlocked.Add(ref ProgressValue, bytes);
                        });
                        if (result != ErrorCodeEnum.None)
                        {
                            Interlocked.CompareExchange(ref failure, (int)result, (int)ErrorCodeEnum.None);
                        }
                    }
                });
                threads[t].IsBackground = true;
                threads[t].Start();
            }
            for (int t = 0; t < threadCount; ++t)
            {
                threads[t].Join();
            }
            return (ErrorCodeEnum)failure;
        }
    }
}
