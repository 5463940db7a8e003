// Stand-in for UnityEngine.Resources, TextAsset, AsyncOperation and ResourceRequest: loads views
// (<ResourcesFolder>/<path>.prefab, see ViewLoader), text assets (<path>.txt|.bytes|.xml|.json) and,
// for other asset types, a blank object when a file of that name exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress => isDone ? 1f : 0f;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes => m_Bytes;

        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".xml", ".json" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        internal static void Forget() => s_Loaded.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(EngineLoop.ResourcesFolder)) return null;
            string key = systemTypeInstance.FullName + "|" + path;
            Object cached;
            if (s_Loaded.TryGetValue(key, out cached) && cached) return cached;
            Object asset = Find(path, systemTypeInstance);
            if (asset != null) s_Loaded[key] = asset;
            return asset;
        }

        static Object Find(string path, Type type)
        {
            string file = Path.Combine(EngineLoop.ResourcesFolder, path.Replace('\\', '/'));
            bool wantsView = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsView && File.Exists(file + ".prefab"))
            {
                GameObject view = ViewLoader.Load(file + ".prefab");
                if (view == null || type == typeof(Object) || type == typeof(GameObject)) return view;
                return view.GetComponent(type);
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                foreach (string extension in s_TextExtensions)
                    if (File.Exists(file + extension))
                        return new TextAsset(File.ReadAllBytes(file + extension)) { name = Path.GetFileName(path) };
            }
            if (type == typeof(Object)) type = TypeByExtension(file);
            if (type == null || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            // Where Unity would give the real asset data, this stub gives a blank instance of the
            // type, named after the file, whenever any file of that name exists.
            return AnyFileExists(file) ? Placeholder(type, Path.GetFileName(path)) : null;
        }

        // For an untyped Load: the asset type that a file's extension stands for.
        static Type TypeByExtension(string file)
        {
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder)) return null;
            foreach (string found in Directory.GetFiles(folder, Path.GetFileName(file) + ".*"))
            {
                string typeName;
                switch (Path.GetExtension(found).ToLowerInvariant())
                {
                    case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": typeName = "UnityEngine.Texture2D"; break;
                    case ".mat": typeName = "UnityEngine.Material"; break;
                    case ".wav": case ".ogg": case ".mp3": typeName = "UnityEngine.AudioClip"; break;
                    case ".ttf": case ".otf": case ".fontsettings": typeName = "UnityEngine.Font"; break;
                    case ".shader": typeName = "UnityEngine.Shader"; break;
                    case ".anim": typeName = "UnityEngine.AnimationClip"; break;
                    case ".asset": typeName = "UnityEngine.ScriptableObject"; break;
                    default: continue;
                }
                Type type = typeof(Object).Assembly.GetType(typeName);
                if (type != null) return type;
            }
            return null;
        }

        static bool AnyFileExists(string file)
        {
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder)) return false;
            return Directory.GetFiles(folder, Path.GetFileName(file) + ".*").Length > 0 || File.Exists(file);
        }

        // A blank asset of the type (art is not loaded): made with the type's plainest constructor.
        static Object Placeholder(Type type, string name)
        {
            Object asset = null;
            if (type.GetConstructor(Type.EmptyTypes) != null) asset = (Object)Activator.CreateInstance(type);
            else
            {
                foreach (var ctor in type.GetConstructors())
                {
                    var parameters = ctor.GetParameters();
                    object[] args = new object[parameters.Length];
                    for (int i = 0; i < args.Length; i++)
                        args[i] = parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null;
                    asset = (Object)ctor.Invoke(args);
                    break;
                }
            }
            if (asset != null) asset.name = name;
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// Unlike Unity, which finishes a ResourceRequest over later frames, this stub loads at
        /// once through Load, so the request it returns is already done, at full progress, and
        /// holds the asset.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string folder = Path.Combine(EngineLoop.ResourcesFolder, path);
            if (string.IsNullOrEmpty(EngineLoop.ResourcesFolder) || !Directory.Exists(folder)) return found.ToArray();
            HashSet<string> names = new HashSet<string>();
            foreach (string file in Directory.GetFiles(folder))
                names.Add(Path.GetFileNameWithoutExtension(file));
            foreach (string name in names)
            {
                Object asset = Load(path.TrimEnd('/') + "/" + name, systemTypeInstance);
                if (asset != null) found.Add(asset);
            }
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unity unloads unreferenced assets over later frames; this stub only empties its
            // cache of loaded assets and returns an operation that is already done.
            s_Loaded.Clear();
            return new AsyncOperation();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Loaded))
                if (ReferenceEquals(pair.Value, assetToUnload)) s_Loaded.Remove(pair.Key);
        }
    }
}
