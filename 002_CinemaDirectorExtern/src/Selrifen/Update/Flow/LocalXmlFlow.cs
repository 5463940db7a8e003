using System.Collections.Generic;
using System.IO;
using Common;
using Selrifen.Update.Common;
using Selrifen.Update.Enum;
using Selrifen.Update.Manager;

namespace Selrifen.Update.Flow
{
    /// <summary>
    /// Flow2: reads LocalVersion.xml from the store, the record of the resources in the store,
    /// and the list of the packed ones.
    /// </summary>
    public class LocalXmlFlow : BaseFlow
    {
        public LocalXmlFlow(UpdateManager manager)
            : base(manager, FlowEnum.Flow2LocalXml)
        {
        }

        public override ErrorCodeEnum Execute()
        {
            if (!File.Exists(_manager.LocalXmlPath))
            {
                return ErrorCodeEnum.Local_Xml_No_Exist;
            }
            LocalVersion localVersion = Singleton<LocalVersion>.Instance;
            localVersion.LoadFile(_manager.LocalXmlPath);
            if (string.IsNullOrEmpty(localVersion.remoteVersionURL))
            {
                return ErrorCodeEnum.Parse_LXml_err;
            }
            _manager.SetVersionInfo(localVersion.appVersion, localVersion.resVersion);

            RemoteData localFiles = ReadRecord(_manager.LocalRecordPath);
            if (localFiles == null)
            {
                return ErrorCodeEnum.Parse_LXml_err;
            }
            _manager.LocalFiles = localFiles;

            RemoteData packedFiles = ReadRecord(Path.Combine(Path.GetDirectoryName(_manager.PackedXmlPath), UpdateManager.RECORD_FILE));
            List<string> packedPaths = new List<string>();
            if (packedFiles != null)
            {
                for (int i = 0; i < packedFiles.Files.Count; ++i)
                {
                    packedPaths.Add(packedFiles.Files[i].Path);
                }
            }
            ABFolderTree.Load(packedPaths);
            return ErrorCodeEnum.None;
        }

        /// <summary>
        /// A missing record means no resource is known yet; an unreadable one is null.
        /// </summary>
        private static RemoteData ReadRecord(string path)
        {
            if (!File.Exists(path))
            {
                return new RemoteData();
            }
            return RemoteData.Parse(File.ReadAllText(path));
        }
    }
}
