// Stand-in for UnityEngine.GameObject and SendMessageOptions: an object in the scene with a Transform,
// components, an active flag, layer and tag; Find by name/path/tag and SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        // Every live scene object (templates loaded by Resources are not in the scene).
        static readonly List<GameObject> s_SceneObjects = new List<GameObject>();
        // Set while the view loader builds a template.
        [ThreadStatic] internal static bool s_CreatingTemplate;

        readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";
        internal bool m_IsTemplate;
        internal bool m_DontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsTemplate = s_CreatingTemplate;
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            if (!m_IsTemplate) s_SceneObjects.Add(this);
            foreach (Type type in components) AddComponent(type);
        }

        internal List<Component> ComponentList => m_Components;
        internal Component GetComponentAt(int index) => m_Components[index];
        internal int IndexOfComponent(Component c) => m_Components.IndexOf(c);
        internal static List<GameObject> SceneObjects() => new List<GameObject>(s_SceneObjects);

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;

        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is kept, and null or empty become "Untagged". Unity throws for a tag that
            // is not defined in the Tag Manager.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// This is a plain string comparison. Unity reports an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        #region Active state

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf) return false;
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            RefreshHierarchy();
        }

        // Sets activeSelf without messages (while a view or a copy is being built).
        internal void SetActiveSelfQuietly(bool value) { m_ActiveSelf = value; }

        // Sends Awake/OnEnable/OnDisable to the behaviours of this object and its children whose state changed.
        internal void RefreshHierarchy()
        {
            if (m_Destroyed) return;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_GameObject == this) mb.RefreshState();
            foreach (Transform child in transform.ChildList.ToArray())
                child.gameObject.RefreshHierarchy();
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            if (componentType.IsAbstract) throw new ArgumentException("Cannot add component of abstract type " + componentType.FullName);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            // No [DisallowMultipleComponent] check is made, so a second component of such a type
            // is added. Unity refuses to add it.
            Component component = Component.Create(componentType, this);
            m_Components.Add(component);
            if (component is MonoBehaviour mb) mb.RefreshState();
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }

        public Component[] GetComponents(Type type) => Collect(type, this, false, false).ToArray();

        public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), this, false, false));

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in Collect(typeof(T), this, false, false)) results.Add((T)(object)c);
        }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = Collect(type, this, true, includeInactive);
            return found.Count > 0 ? found[0] : null;
        }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Collect(type, this, true, includeInactive).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(Collect(typeof(T), this, true, includeInactive));

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Component c in Collect(typeof(T), this, true, includeInactive)) results.Add((T)(object)c);
        }

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(Collect(typeof(T), t.gameObject, false, false));
            return Cast<T>(found);
        }

        static List<Component> Collect(Type type, GameObject root, bool children, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInto(found, type, root, children, includeInactive);
            return found;
        }

        static void CollectInto(List<Component> found, Type type, GameObject go, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components)
                if (type.IsInstanceOfType(c)) found.Add(c);
            if (!children) return;
            foreach (Transform child in go.transform.ChildList)
                CollectInto(found, type, child.gameObject, true, includeInactive);
        }

        static T[] Cast<T>(List<Component> list)
        {
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
            return result;
        }

        #endregion

        #region Find

        // By name among active scene objects, or by path "root/child/grandchild" ("/root/..." anchors at a root).
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') >= 0)
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in s_SceneObjects)
                {
                    if (go.transform.parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in s_SceneObjects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that is not defined just finds nothing here. Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in s_SceneObjects)
                if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in s_SceneObjects)
                if (go.m_Tag == tag && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) received |= t.gameObject.Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Broadcast(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy) return false;
            bool received = Deliver(methodName, parameter);
            foreach (Transform child in transform.ChildList.ToArray())
                received |= child.gameObject.Broadcast(methodName, parameter);
            return received;
        }

        // Calls the method on every MonoBehaviour of this object (enabled or not) that has it.
        bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && Messages.Send(mb, methodName, value))
                    received = true;
            return received;
        }

        #endregion

        #region Destruction

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb) mb.Disable();
            foreach (Transform child in transform.ChildList.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.SendDestroy();
                c.m_Destroyed = true;
            }
            transform.DetachFromParent();
            s_SceneObjects.RemoveAll(go => ReferenceEquals(go, this));
            m_Destroyed = true;
        }

        internal void RemoveComponent(Component c) => m_Components.RemoveAll(x => ReferenceEquals(x, c));

        #endregion
    }
}
