// Stand-in for UnityEngine.Object and HideFlags: the base of every engine object (name, instance id,
// Instantiate, Destroy, DontDestroyOnLoad, Find) and the rule that a destroyed object equals null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int s_NextInstanceId = 1;

        int m_InstanceId;
        string m_Name = "";
        internal bool m_Destroyed;

        public Object()
        {
            m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
        }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => m_InstanceId;

        public override int GetHashCode() => m_InstanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool IsAlive(Object o) => (object)o != null && !o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive) return xAlive == yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => IsAlive(exists);

        // A copy with its own instance id; GameObjects and Components are copied by ViewCloner.
        internal virtual Object CloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
            copy.m_Destroyed = false;
            return copy;
        }

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return ViewCloner.Clone(go, null, false);
            if (original is Component c) return ViewCloner.Clone(c.gameObject, null, false).GetComponentAt(c.gameObject.IndexOfComponent(c));
            Object copy = original.CloneObject();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = TransformOf(copy);
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object copy = Instantiate(original, parent, false);
            Transform t = TransformOf(copy);
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return Instantiate(original);
            GameObject copy = ViewCloner.Clone(source, parent, instantiateInWorldSpace);
            return original is Component c ? (Object)copy.GetComponentAt(source.IndexOfComponent(c)) : copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);

        static Transform TransformOf(Object o) => (o as GameObject)?.transform ?? (o as Component)?.transform;

        #endregion

        #region Destroy

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored here. When it is false, Unity refuses to destroy
        /// persistent assets; this stub refuses nothing.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) c.DestroyNow();
            else obj.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This marks the root even when target is a child, with no warning. Unity warns that
            // DontDestroyOnLoad only works for root GameObjects or components on them.
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        #endregion

        #region Find

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        // Active scene objects and their enabled-or-not components of the type (as the engine does), in an
        // array of that type, so that callers may cast it (FindObjectsOfType(typeof(Camera)) as Camera[]).
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in GameObject.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.ComponentList)
                    if (type.IsInstanceOfType(c)) result.Add(c);
            }
            Object[] typed = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), result.Count);
            result.CopyTo(typed);
            return typed;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
            return result;
        }

        #endregion
    }
}
