/*
 * Loads textures by resource path through ResManager, either synchronously or with a callback, and
 * caches them in a static pool keyed by path. AsyncLoadBytesTexture loads an image and a mask,
 * builds a material with the merge shader once both have arrived, and records the two textures
 * against that material so UnloadMaterial can drop them together. Image sizes come from a binary
 * config read by InitImageConfigInfo and are applied to UI textures by ResizeUIByObj.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Res;
using System.IO;

public class ImageConfigInfo
{
    public string m_originfile;

    public int m_originWidth;

    public int m_originHeight;
}

public class HeadTexInfo
{
    public string m_originfile;

    public float originWidth = 0;

    public float originHeight = 0;

    public float headImageTop = 0.9f;

    public float headImageBottom = 0.3f;

    public float headImageLeft = 0.2f;

    public float headImageRight = 0.8f;
}

public class TextureLoader
{
    /// <summary>
    /// Async loads store whatever comes back, null included, so a failed path keeps answering null
    /// from the cache until Sweep. Sync loads store only non-null Texture2D results.
    /// </summary>
    private static Dictionary<string, UnityEngine.Object> m_texturePool = new Dictionary<string, UnityEngine.Object>();
    private static List<HeadTexInfo> m_listNpcImageInfo = null;
    


    // 异步加载Texture图片
    public static bool AsyncLoadTexture(string file, System.Action<UnityEngine.Object> action, byte priority=0)
    {
        // Returns false only for a missing path or callback. Otherwise the callback is run through
        // Root.RunAction, either at once from the cache or after ResManager finishes. Two requests
        // for the same path before the first completes both miss the cache and both load.
        if(string.IsNullOrEmpty(file) || (action==null))
        {
            return false;
        }
        UnityEngine.Object obj = null;
        if(!m_texturePool.TryGetValue(file, out obj))
        {
			ResManager.Instance.LoadAsset(file, (retObject, retPath, arr) =>
			{
				if(retObject != null && retObject is Texture2D)
				{
					// Naming the texture after its path lets ResizeUIByObj find its size entry
					// later.
					retObject.name = retPath;
				}
				
				m_texturePool[file] = retObject;
                Root.RunAction(action, retObject);
                return;
			}, priority);
        }
        else
        {
            Root.RunAction(action, obj);
        }
        
        return true;
    }

    // 同步加载Texture图片
    public static Texture2D SyncloadTexture(string file)
    {
        if(string.IsNullOrEmpty(file))
        {
            return null;
        }
        UnityEngine.Object obj = null;

        string ext = null;
        ExistTextureFile(file, out ext);

        // A cached entry is returned as is, so a null or non-texture stored by an async load
        // yields null here without a reload.
        if(!m_texturePool.TryGetValue(file, out obj))
        {
            obj = ResManager.Instance.SyncLoadAsset(file);
            if(obj != null && obj is Texture2D)
            {
                obj.name = file;
                m_texturePool[file] = obj;
            }
        }
        
        return obj as Texture2D;
    }

    // SyncloadTexture与AsyncLoadTexture配对使用
    public static void UnloadTexture(ref Texture2D tex)
    {
        // Only clears the caller's reference; the pooled texture stays cached until Sweep.
        if(tex != null)
        {
            tex = null;
        }
    }
    public static void UnloadMaterial(Material mat)
    {
        if (mat != null)
        {
            List<UnityEngine.Object> textureList=null;
            // Drops the material's texture list and destroys the material. The textures themselves
            // are not destroyed and stay in the texture pool.
            if (m_materialPool.TryGetValue(mat, out textureList))
            {
                m_materialPool.Remove(mat);
                for(int i=0;i< textureList.Count;i++)
                {
                    Texture2D tex = textureList[i] as Texture2D;
                    UnloadTexture(ref tex);
                }
                textureList.Clear();
            }
            UnityEngine.Object.Destroy(mat);
            mat = null;
        }
    }

    // 指定图片路径，判断是否存在texture资源，并返回ext
    private static string ExistTextureFile(string withoutExtPath, out string ext)
    {
        string file = null;
        ext = null;
        // Probes png, then jpg, then bytes under Assets/Resources, and returns the first match
        // along with its extension; if none is found, both results are null. If a.png and a.jpg
        // both exist, png wins.
        if( !string.IsNullOrEmpty(withoutExtPath) )
        {
            ext = AssetsUtils.m_extPng;
            file = withoutExtPath + ext;
            if(!ResourcesUtils.ExistAsset("Assets/Resources/" + file))
            {
                ext = AssetsUtils.m_extJpg;
                file = withoutExtPath + ext;
                if(!ResourcesUtils.ExistAsset("Assets/Resources/" + file))
                {
                    ext = AssetsUtils.m_extBytes;
                    file = withoutExtPath + ext;
                    if(!ResourcesUtils.ExistAsset("Assets/Resources/" + file))
                    {
                        file = null;
                        ext = null;
                    }
                }
            }
        }
        return file;
    }

    // 异步加载BytesTexture图片
    public static void AsyncLoadBytesTexture(string image, string mask, System.Action<UnityEngine.Object> action)
    {
        // Both callbacks capture these flags. Whichever result arrives second sees both flags true
        // and builds the material, so action runs only when both loads succeed and is never called
        // if either fails.
        bool loadedFile = false;
        bool loadedMask = false;

        AsyncLoadTexture(image, (retObject) =>
		{
            Texture2D obj = retObject as Texture2D;
			if(obj != null)
			{
                loadedFile = true;
			}
            else
            {
                ULogFile.sharedInstance.LogError("can not find:" + image);
            }

            if (loadedFile && loadedMask)
			{
                // Both textures are already pooled at this point, so these sync loads hit the
                // cache.
                Material tex = SyncLoadBytesTexture(image, mask);

                Root.RunAction(action, tex);

                return;
            }
            else
            {
                TextureLoader.UnloadTexture(ref obj);
            }
			return;
		}, 0);

        AsyncLoadTexture(mask, (retObject) =>
		{
            Texture2D obj = retObject as Texture2D;
			if(obj != null)
			{
                loadedMask = true;
			}
            else
            {
                ULogFile.sharedInstance.LogError("can not find:" + mask);
            }

            if (loadedFile && loadedMask)
			{
                Material tex = SyncLoadBytesTexture(image, mask);

                Root.RunAction(action, tex);

                return;
            }
            else
            {
                TextureLoader.UnloadTexture(ref obj);
            }
			return;
		}, 0);
        

    }

    private static UnityEngine.Material SyncLoadBytesTexture(string image, string mask)
    {
        if(string.IsNullOrEmpty(image) || string.IsNullOrEmpty(mask))
        {
            return null;
        }
        Material mat = null;
        // Without this shader no material is built and null is returned.
        Shader shader = Shader.Find("Bramero/UI/MergeRGBA");
        if (shader == null)
        {
            ULogFile.sharedInstance.LogError("can not find shader Bramero/UI/MergeRGBA");
            return null;
        }
        Texture2D imagetex = SyncloadTexture(image);
        Texture2D masktex = SyncloadTexture(mask);

        mat = new Material(shader);
        mat.mainTexture = imagetex;
        if (masktex != null)
        {
            mat.SetTexture("_AlphaTex", masktex);
        }

        // Recording the pair under the new material lets UnloadMaterial release them together.
        // Each material is a fresh key, so Add does not collide.
        List<UnityEngine.Object> objList = new List<Object>();
        objList.Add(imagetex);
        objList.Add(masktex);
        m_materialPool.Add(mat, objList);

        return mat;
    }

    // 使用默认mask(path/Mask)
    public static void AsyncLoadMaterialWithDefaultMask(string path, string name, System.Action<UnityEngine.Object> action)
    {
        // Example: path "UI/Icons/" and name "Hero" load "UI/Icons/Hero" with the mask
        // "UI/Icons/Mask". The strings are joined directly, so path needs its trailing separator.
        AsyncLoadBytesTexture(path + name, path + "Mask", action);
    }

    private static Dictionary<UnityEngine.Material, List <UnityEngine.Object>> m_materialPool = new Dictionary<Material, List<UnityEngine.Object>>();

    private static Dictionary<string, ImageConfigInfo> m_imageConfigInfoDict = null;
    
    public static void InitImageConfigInfo()
    {
        string path = FileUtils.GetAssetRoot() + "/ImageConfig.bin";
        // On iPhone, a missing file under the asset root falls back to the copy in streaming
        // assets; on other platforms the asset-root path is used as is.
        if (Application.platform == RuntimePlatform.IPhonePlayer && !File.Exists(path))
        {
            path = Application.streamingAssetsPath + "/ImageConfig.bin";
        }
        m_imageConfigInfoDict = ResourcesUtils.LoadImageConfigFromBin(path);

        if (m_imageConfigInfoDict == null)
        {
            ULogFile.sharedInstance.LogError("can not find "+ FileUtils.GetAssetRoot() + "/ImageConfig.bin");
        }
    }

    public static ImageConfigInfo GetImageConfigByPath(string path)
    {
        ImageConfigInfo info = null;
        // Returns null before InitImageConfigInfo has loaded anything, and for an unknown path.
        if (m_imageConfigInfoDict != null)
        {
            if (m_imageConfigInfoDict.ContainsKey(path))
            {
                info = m_imageConfigInfoDict[path];
            }
        }
        
        return info;
    }

    public static void ResizeUIByObj(UITexture ui, UnityEngine.Object obj)
    {
        // obj must be non-null because its name is read before any check. The loaders here set
        // that name to the resource path, which becomes the full-path key for the config lookup.
        string fullPath = ResourcesUtils.GetAssetFullPath(obj.name, "");
        ImageConfigInfo info = GetImageConfigByPath(fullPath);
        if (info != null && ui != null)
        {
            ui.width = info.m_originWidth;
            ui.height = info.m_originHeight;
        }
    }

    /// <summary>
    /// 定期清理
    /// </summary>
    public static void Sweep()
    {
        // Only forgets the cached references: nothing is destroyed, and the material pool is kept.
        m_texturePool.Clear();
    }


}
