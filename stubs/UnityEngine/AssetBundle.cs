// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest and Caching: a bundle exists for a file that exists;
// its assets are the views and text files of the same name under the resources folder (Resources.Load), else null.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal AssetBundle(string path)
        {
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
        public Object LoadAsset(string name) { return Resources.Load(name); }
        public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(name); }
        public Object LoadAsset(string name, System.Type type) { return Resources.Load(name, type); }

        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(LoadAsset(name)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(LoadAsset<T>(name)); }

        /// <summary>The bundle's asset: the one named after the bundle's file (without extension); none when there is no such asset.</summary>
        public Object[] LoadAllAssets()
        {
            Object asset = LoadAsset(Path.GetFileNameWithoutExtension(name));
            return asset != null ? new Object[] { asset } : new Object[0];
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            Object[] assets = LoadAllAssets();
            return new AssetBundleRequest(assets.Length > 0 ? assets[0] : null);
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
