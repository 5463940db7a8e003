using System;
using System.IO;

namespace Selrifen.Update.Trans
{
    /// <summary>
    /// Copies the resources packed in the application into the writable store folder, so that
    /// the updater can replace them one by one.
    /// </summary>
    public static class TransAndroidResource
    {
        /// <summary>
        /// Set in the editor, where the store folder is the packed folder itself: nothing is copied.
        /// </summary>
        public static bool ForTest = false;

        /// <summary>
        /// Copies every file under packedFolder to the same place under storeFolder, reporting each
        /// relative path with its index and the file count. False when a copy fails.
        /// </summary>
        public static bool Trans(string packedFolder, string storeFolder, Action<string, int, int> onFile)
        {
            if (!Directory.Exists(packedFolder))
            {
                return false;
            }
            string[] files = Directory.GetFiles(packedFolder, "*", SearchOption.AllDirectories);
            try
            {
                for (int i = 0; i < files.Length; ++i)
                {
                    string relativePath = files[i].Substring(packedFolder.Length).Replace('\\', '/').TrimStart('/');
                    onFile(relativePath, i, files.Length);
                    string target = Path.Combine(storeFolder, relativePath);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(files[i], target, true);
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }
    }
}
