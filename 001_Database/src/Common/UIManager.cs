using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Owns the UI root (UIRoot, the UI cameras and the UICanvas that holds every open scene).
    /// Panels are opened, found and closed through it.
    /// </summary>
    public class UIManager
    {
        private static UIManager s_instance;

        public static UIManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new UIManager();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Raised with the scene's type name: true when it opened, false when it closed.
        /// </summary>
        public static event Action<string, bool> OpenOrCloseUIEvent;

        private GameObject m_root;
        private UICanvas m_sharedCanvas;
        private Camera m_camera;
        private Camera m_camera3D;
        private Camera m_cameraUITop;
        private Camera m_cameraUICinema;
        private Dictionary<CameraType, Camera> m_cameras = new Dictionary<CameraType, Camera>();

        /// <summary>
        /// Open full-screen scenes, oldest first; only the last one is uncovered.
        /// </summary>
        private List<UIScene> m_maximizeList = new List<UIScene>();

        /// <summary>
        /// Open scenes that hid the others (bIsHideOtherScene); closing one shows the others again.
        /// </summary>
        private List<UIScene> m_hidingList = new List<UIScene>();

        public GameObject root { get { return m_root; } }
        public UICanvas sharedCanvas { get { return m_sharedCanvas; } }
        public Camera camera { get { return m_camera; } }
        public Camera Camera3D { get { return m_camera3D; } }
        public Camera CameraUITop { get { return m_cameraUITop; } }
        public Camera CameraUICinema { get { return m_cameraUICinema; } }

        public float AspectRatio
        {
            get
            {
                UIRoot uiRoot = m_root == null ? null : m_root.GetComponent<UIRoot>();
                if (uiRoot == null)
                {
                    return (float)Screen.width / Screen.height;
                }
                return (float)uiRoot.manualWidth / uiRoot.manualHeight;
            }
        }

        #region Initialize
        /// <summary>
        /// Builds the UI root once: UIRoot, the NGUI camera, the 3D UI camera, the top and cinema
        /// cameras and the canvas the scenes go under.
        /// </summary>
        public void Initialize()
        {
            if (m_root != null)
            {
                return;
            }
            m_root = new GameObject("UIRoot");
            m_root.layer = LayerMask.NameToLayer("UI");
            m_root.AddComponent<UIRoot>();
            // The launcher's root went with its scene: this root delivers the updater's events now (resource loads).
            m_root.AddComponent<Selrifen.UpdateForm.Form.RootScript>();
            UnityEngine.Object.DontDestroyOnLoad(m_root);

            m_camera = CreateCamera("Camera", true, 1);
            m_camera.gameObject.AddComponent<UICamera>();
            m_camera3D = CreateCamera("Camera3D", false, 2);
            m_cameraUITop = CreateCamera("CameraUITop", true, 3);
            m_cameraUITop.gameObject.AddComponent<UICamera>();
            m_cameraUICinema = CreateCamera("CameraUICinema", true, 4);
            m_cameraUICinema.gameObject.SetActive(false);

            m_cameras[CameraType.UI] = m_camera;
            m_cameras[CameraType.Camera3D] = m_camera3D;
            m_cameras[CameraType.FullCamera] = m_camera3D;

            GameObject canvas = new GameObject("UICanvas");
            canvas.layer = m_root.layer;
            canvas.transform.parent = m_root.transform;
            canvas.transform.localPosition = Vector3.zero;
            canvas.transform.localScale = Vector3.one;
            m_sharedCanvas = canvas.AddComponent<UICanvas>();
        }

        private Camera CreateCamera(string name, bool orthographic, float depth)
        {
            GameObject go = new GameObject(name);
            go.layer = m_root.layer;
            go.transform.parent = m_root.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            Camera cam = go.AddComponent<Camera>();
            cam.orthographic = orthographic;
            cam.depth = depth;
            cam.clearFlags = CameraClearFlags.Depth;
            return cam;
        }

        public static void Destroy()
        {
            if (s_instance == null)
            {
                return;
            }
            if (s_instance.m_root != null)
            {
                UnityEngine.Object.Destroy(s_instance.m_root);
            }
            s_instance = null;
        }
        #endregion

        #region Open
        /// <summary>
        /// Opens the panel whose view is at resourcePath. open_action_mask (or needMask) shows the
        /// UI mask while it is open; bIsHideOtherScene hides the other panels until it closes. Null
        /// when there is no UI root or the view can't be loaded. Views load synchronously and panels are
        /// ordered by their depth, with no back stack, so bIsAsync, bIsDestroy, unique,
        /// showBehind, bStackAction, sortDepth and addToBackStack change nothing here.
        /// </summary>
        public T OpenScene<T>(string resourcePath, bool open_action_mask = false, bool openCloseAnima = true,
            bool needMask = false, bool bIsHideOtherScene = false, bool bIsAsync = false, bool bIsDestroy = false,
            bool unique = true, bool showBehind = false, bool bStackAction = false, bool sortDepth = true,
            bool addToBackStack = false) where T : UIScene
        {
            open_action_mask = open_action_mask || needMask;
            if (bIsHideOtherScene)
            {
                HideAll();
            }
            if (m_sharedCanvas == null)
            {
                return null;
            }
            UISceneLoadParam param = new UISceneLoadParam();
            param.resourcePath = resourcePath;
            param.classOverride = typeof(T);

            T scene = null;
            if (!m_sharedCanvas.OpenScene<T>(param, out scene, open_action_mask, true) || scene == null)
            {
                return null;
            }
            scene.isMonopolize = open_action_mask;
            scene.openCloseAnima = openCloseAnima;
            if (!scene.hasLoaded)
            {
                DestroyScene(scene);
                return null;
            }

            if (bIsHideOtherScene)
            {
                m_hidingList.Add(scene);
            }
            if (scene.sceneType == UISceneType.Maximize)
            {
                if (m_maximizeList.Count > 0)
                {
                    m_maximizeList[m_maximizeList.Count - 1].OnInsertToList();
                }
                m_maximizeList.Add(scene);
            }

            if (OpenOrCloseUIEvent != null)
            {
                OpenOrCloseUIEvent(typeof(T).Name, true);
            }
            return scene;
        }
        #endregion

        #region Find
        /// <summary>
        /// The first open scene of type T; include_inactive false skips hidden ones. A scene whose
        /// view was destroyed (a panel that destroys its own view) is not found: opening loads it again.
        /// </summary>
        public T FindUISceneByType<T>(bool include_inactive = true) where T : UIScene
        {
            if (m_sharedCanvas == null)
            {
                return null;
            }
            Transform canvas = m_sharedCanvas.transform;
            for (int i = 0; i < canvas.childCount; ++i)
            {
                T scene = canvas.GetChild(i).GetComponent<T>();
                if (scene == null || scene.hasClosed || (scene.hasLoaded && scene.rootGameObject == null))
                {
                    continue;
                }
                if (!include_inactive && (!scene.gameObject.activeInHierarchy || (scene.rootGameObject != null && !scene.rootGameObject.activeSelf)))
                {
                    continue;
                }
                return scene;
            }
            return null;
        }

        public UIScene FindUISceneByTypeName(string typeName)
        {
            return m_sharedCanvas == null ? null : m_sharedCanvas.FindWithTypeName(typeName);
        }

        public UIScene FindScene(string typeName)
        {
            return FindUISceneByTypeName(typeName);
        }
        #endregion

        #region Close
        public bool CloseScene(UIScene scene, bool play = true)
        {
            if (scene == null || m_sharedCanvas == null)
            {
                return false;
            }
            OnSceneClosing(scene);
            return m_sharedCanvas.CloseScene(scene, play);
        }

        public bool DestroyScene(UIScene scene, bool notify = true)
        {
            if (scene == null || m_sharedCanvas == null)
            {
                return false;
            }
            OnSceneClosing(scene);
            return m_sharedCanvas.DestroyScene(scene, notify);
        }

        /// <summary>
        /// Uncovers the full-screen scene under a closing one (or all of them, under one that hid
        /// the others) and tells the listeners.
        /// </summary>
        private void OnSceneClosing(UIScene scene)
        {
            if (m_hidingList.Remove(scene))
            {
                ShowAll();
            }
            int index = m_maximizeList.IndexOf(scene);
            if (index >= 0)
            {
                m_maximizeList.RemoveAt(index);
                if (index == m_maximizeList.Count && m_maximizeList.Count > 0)
                {
                    m_maximizeList[m_maximizeList.Count - 1].OnRemoveFormList();
                }
            }
            if (!scene.hasClosed && OpenOrCloseUIEvent != null)
            {
                OpenOrCloseUIEvent(scene.GetType().Name, false);
            }
        }

        private List<UIScene> OpenScenes()
        {
            List<UIScene> scenes = new List<UIScene>();
            if (m_sharedCanvas == null)
            {
                return scenes;
            }
            Transform canvas = m_sharedCanvas.transform;
            for (int i = 0; i < canvas.childCount; ++i)
            {
                UIScene scene = canvas.GetChild(i).GetComponent<UIScene>();
                if (scene != null && !scene.hasClosed)
                {
                    scenes.Add(scene);
                }
            }
            return scenes;
        }

        public void CloseAllScene(bool play = true)
        {
            List<UIScene> scenes = OpenScenes();
            for (int i = scenes.Count - 1; i >= 0; --i)
            {
                CloseScene(scenes[i], play);
            }
        }

        /// <summary>
        /// Closes every open scene whose type name is not in typeNames.
        /// </summary>
        public void CloseAllSceneButTypeOf(List<string> typeNames)
        {
            List<UIScene> scenes = OpenScenes();
            for (int i = scenes.Count - 1; i >= 0; --i)
            {
                if (typeNames == null || !typeNames.Contains(scenes[i].GetType().Name))
                {
                    CloseScene(scenes[i], true);
                }
            }
        }
        #endregion

        #region Show and hide
        public void ShowAll()
        {
            if (m_sharedCanvas != null)
            {
                m_sharedCanvas.ShowAll();
            }
        }

        public void HideAll()
        {
            if (m_sharedCanvas != null)
            {
                m_sharedCanvas.HideAll();
            }
        }

        public void HideAllExclude(params string[] types)
        {
            if (m_sharedCanvas != null)
            {
                m_sharedCanvas.HideAllExclude(types);
            }
        }

        public void ShowScene(bool show, int maxPanelDepth)
        {
            if (m_sharedCanvas != null)
            {
                m_sharedCanvas.ShowScene(show, maxPanelDepth);
            }
        }

        /// <summary>
        /// Shows or hides all the panels at once (the canvas), leaving the cameras as they are.
        /// </summary>
        public void SetUIActive(bool active)
        {
            if (m_sharedCanvas != null)
            {
                m_sharedCanvas.gameObject.SetActive(active);
            }
        }
        #endregion

        #region Cameras
        /// <summary>
        /// The camera of that type, made under the UI root the first time it is asked for.
        /// </summary>
        private Camera GetCamera(CameraType type)
        {
            Camera cam = null;
            if (!m_cameras.TryGetValue(type, out cam) || cam == null)
            {
                if (m_root == null)
                {
                    return null;
                }
                cam = CreateCamera(type.ToString(), false, 2);
                cam.gameObject.SetActive(false);
                m_cameras[type] = cam;
            }
            return cam;
        }

        public void OpenCamera(CameraType type)
        {
            ActiveCamera(type, true);
        }

        public void CloseCamera(CameraType type)
        {
            ActiveCamera(type, false);
        }

        public void ActiveCamera(CameraType type, bool active)
        {
            Camera cam = GetCamera(type);
            if (cam != null)
            {
                cam.gameObject.SetActive(active);
                cam.enabled = active;
            }
        }

        /// <summary>
        /// Places the camera of that type: local position, local euler angles and scale.
        /// </summary>
        public void SetCameraPRS(CameraType type, Vector3 position, Vector3 eulerAngles, Vector3 scale)
        {
            Camera cam = GetCamera(type);
            if (cam != null)
            {
                cam.transform.localPosition = position;
                cam.transform.localEulerAngles = eulerAngles;
                cam.transform.localScale = scale;
            }
        }
        #endregion
    }
}
