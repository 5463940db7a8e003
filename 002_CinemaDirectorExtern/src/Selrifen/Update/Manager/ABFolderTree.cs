using System.Collections.Generic;

namespace Selrifen.Update.Manager
{
    /// <summary>
    /// The resources packed in the application, by path under the asset root. A resource listed
    /// here but not yet copied or downloaded is read from the package.
    /// </summary>
    public static class ABFolderTree
    {
        private static Dictionary<string, int> _index = new Dictionary<string, int>();

        public static void Load(List<string> paths)
        {
            Dictionary<string, int> index = new Dictionary<string, int>();
            for (int i = 0; i < paths.Count; ++i)
            {
                index[Normalize(paths[i])] = i;
            }
            _index = index;
        }

        /// <summary>
        /// The position of the resource in the package list, or -1 when it is not packed.
        /// </summary>
        public static int GetFileIndex(string path)
        {
            int index;
            if (_index.TryGetValue(Normalize(path), out index))
            {
                return index;
            }
            return -1;
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').TrimStart('/');
        }
    }
}
