using System.Collections.Generic;
using System.IO;
using Selrifen.Update.Common;
using Selrifen.Update.Enum;
using Selrifen.Update.Manager;

namespace Selrifen.Update.Flow
{
    /// <summary>
    /// Flow8: lists the resources to fetch: those whose remote version is higher than the one on
    /// record, or that are missing from the store. Resources that only a scene needs wait for
    /// the download while playing; the rest, and the special files, are fetched now.
    /// </summary>
    public class CheckResourceFlow : BaseFlow
    {
        public CheckResourceFlow(UpdateManager manager)
            : base(manager, FlowEnum.Flow8CheckResource)
        {
        }

        public override ErrorCodeEnum Execute()
        {
            HashSet<string> sceneFiles = _manager.LoadSceneReferences();
            if (sceneFiles == null)
            {
                return ErrorCodeEnum.Parse_MapFile_err;
            }

            List<ResFileInfo> files = _manager.RemoteData.Files;
            List<ResFileInfo> baseDownloads = new List<ResFileInfo>();
            List<ResFileInfo> backDownloads = new List<ResFileInfo>();
            ProgressMax = files.Count;
            for (int i = 0; i < files.Count; ++i)
            {
                ResFileInfo remote = files[i];
                FileName = remote.Path;
                ProgressValue = i + 1;

                ResFileInfo local = _manager.LocalFiles.Find(remote.Path);
                bool current = local != null && local.Version >= remote.Version
                    && File.Exists(Path.Combine(_manager.StorePath, remote.Path));
                if (current)
                {
                    continue;
                }
                if (sceneFiles.Contains(remote.Path) && !_manager.SpecialFiles.Contains(remote.Path))
                {
                    backDownloads.Add(remote);
                }
                else
                {
                    baseDownloads.Add(remote);
                }
            }
            _manager.SetDownloadLists(baseDownloads, backDownloads);
            return ErrorCodeEnum.None;
        }
    }
}
