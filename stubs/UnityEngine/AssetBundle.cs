// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest and Caching: a bundle exists for a file that exists;
// its assets are the views and text files of the same name under the resources folder (Resources.Load), else null.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly string m_Path;

        internal AssetBundle(string path)
        {
            m_Path = path;
            name = path != null ? Path.GetFileName(path) : "";
        }

        /// <summary>A bundle for an existing file; null when no file is there.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            return new AssetBundle(path);
        }

        /// <summary>The asset of that name (a view or text under the resources folder); null when there is none.</summary>
        public Object LoadAsset(string name) { return Resources.Load(ResourceName(name)); }
        public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(ResourceName(name)); }
        public Object LoadAsset(string name, System.Type type) { return Resources.Load(ResourceName(name), type); }

        /// <summary>A bundle names its assets by their project path, "Assets/Resources/&lt;path&gt;.&lt;ext&gt;": that is the resource &lt;path&gt;.</summary>
        static string ResourceName(string name)
        {
            const string prefix = "Assets/Resources/";
            if (name == null || !name.StartsWith(prefix)) return name;
            name = name.Substring(prefix.Length);
            string extension = Path.GetExtension(name);
            return extension.Length > 0 ? name.Substring(0, name.Length - extension.Length) : name;
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(LoadAsset(name)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(LoadAsset<T>(name)); }

        /// <summary>The bundle's asset: the one whose path is the bundle file's path under ".../resources/" (else its
        /// file name), extension dropped; empty when the resources folder has no such asset.</summary>
        public Object[] LoadAllAssets()
        {
            string path = m_Path.Replace('\\', '/');
            int under = path.LastIndexOf("/resources/", System.StringComparison.OrdinalIgnoreCase);
            path = under >= 0 ? path.Substring(under + "/resources/".Length) : Path.GetFileName(path);
            int dot = path.LastIndexOf('.');
            Object asset = Resources.Load(dot > 0 ? path.Substring(0, dot) : path);
            return asset != null ? new Object[] { asset } : new Object[0];
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            Object[] all = LoadAllAssets();
            return new AssetBundleRequest(all.Length > 0 ? all[0] : null);
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object m_Asset;

        internal AssetBundleRequest(Object asset) { m_Asset = asset; }

        public Object asset { get { return m_Asset; } }
    }

    public static class Caching
    {
        /// <summary>Nothing is cached, so there is nothing to clear.</summary>
        public static bool CleanCache() { return true; }
    }
}
