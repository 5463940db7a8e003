using System.IO;
using Selrifen.Update.Enum;
using Selrifen.Update.Manager;
using Selrifen.Update.Trans;

namespace Selrifen.Update.Flow
{
    /// <summary>
    /// Flow1: copies the packed resources into the store folder, once after installation.
    /// </summary>
    public class TransResourceFlow : BaseFlow
    {
        public TransResourceFlow(UpdateManager manager)
            : base(manager, FlowEnum.Flow1TransResource)
        {
        }

        public override ErrorCodeEnum Execute()
        {
            // In the editor the store is the packed folder itself.
            if (TransAndroidResource.ForTest)
            {
                return ErrorCodeEnum.None;
            }

            string packedFolder = Path.GetDirectoryName(_manager.PackedXmlPath);
            if (Path.GetFullPath(packedFolder) == Path.GetFullPath(_manager.StorePath))
            {
                return ErrorCodeEnum.None;
            }
            if (_manager.AssetsTransed && File.Exists(_manager.LocalXmlPath))
            {
                return ErrorCodeEnum.None;
            }
            if (_manager.DiskFreeSize < _manager.DiskNeedSize)
            {
                _manager.Error("not enough disk space to copy the resources: " + _manager.DiskFreeSize);
                return ErrorCodeEnum.Trans_Res_Failed;
            }

            bool result = TransAndroidResource.Trans(packedFolder, _manager.StorePath, delegate(string fileName, int index, int count)
            {
                FileName = fileName;
                ProgressValue = index + 1;
                ProgressMax = count;
            });
            if (!result)
            {
                return ErrorCodeEnum.Trans_Res_Failed;
            }
            _manager.OnAssetsTransed();
            return ErrorCodeEnum.None;
        }
    }
}
