/*
 * Builds one game scene under a "[SceneRoot]" object and tears it down again. Load reads the map
 * setting for the id and caches its path grid, map body and scene objects. It then sets up the
 * navigator, messenger callback, entity container, camera and gfx controller in that order before
 * OnCreate. Update ticks the messenger, then the entities, and scene-level messages reach
 * OnGameMessage. Reload keeps the level but swaps id, name and entities, and Unload reverses Load
 * and destroys the root. Static helpers find terrain height by raycasting, and instance helpers
 * look up blockers and way points in the loaded scene objects.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.BitMsger;
using UnityEngine;

namespace PelroTo
{
    public class BaseScene
    {
        /// <summary>
        /// Child names looked up under the scene objects root: SetupCameraBounds uses
        /// CameraBounderRootName, and CacheSubRoots uses the way point and dynamic blocker names.
        /// </summary>
        public const string CameraBounderRootName = "[CameraBounder]";
        public const string SpawnPointRootName = "[SpawnPoint]";
        public const string MonsterStubRootName = "[MonsterStub]";
        public const string WayPointRootName = "[WayPoint]";
        public const string DynamicBlockerRootName = "[DynamicBlocker]";
        public const string CollectionRootName = "[Collection]";

        /// <summary>
        /// Name of the camera root that PreLoadCamera finds or creates under Root.root, and of the
        /// camera it creates when no usable "Main Camera" exists.
        /// </summary>
        public const string CameraRootName = "[SceneCameraRoot]";
        public const string CameraName = "[SceneCamera]";

        /// <summary>
        /// Ticked by Update; Load registers HandleGameMessage on it and Unload unregisters it.
        /// </summary>
        protected Messenger m_msger = new Messenger(0);

        private int m_id = -1;
        private string m_name = string.Empty;
        private string m_levelName = string.Empty;
        /// <summary>
        /// Level name plus an optional "_" suffix, e.g. "Town" and "night" give "Town_night"; Load
        /// and Reload set these, and Unload clears them.
        /// </summary>
        private string m_pathFileName = string.Empty;
        private string m_mapInfoFileName = string.Empty;

        /// <summary>
        /// Parent of everything this scene creates; made in the constructor and destroyed in
        /// Unload.
        /// </summary>
        protected Transform m_root;
        /// <summary>
        /// Active scene objects returned by GetSceneObjects, moved under m_root in Load; the two
        /// sub-roots below come from CacheSubRoots and stay null when the child is missing, which
        /// the lookup helpers treat as nothing found.
        /// </summary>
        protected Transform m_sceneObjectsRoot;
        protected Transform m_wayPointRoot;
        protected Transform m_dynamicBlockerRoot;

        private EntityContainer m_entityContainer;
        private SceneGfxController m_gfxController;
        private Navigator m_navigator;

        /// <summary>
        /// Per-map cache keyed by map setting id; each id is loaded once, and Unload destroys the
        /// cached scene objects and clears it.
        /// </summary>
        SceneParamsDict m_scenesParams = new SceneParamsDict();

        /// <summary>
        /// Shared name carried by whichever cached scene object set is active; GetSceneObjects
        /// swaps it in and gives the others their own names back.
        /// </summary>
        private const string SceneObjectsName = "[SceneObjects]";

        /// <summary>
        /// Load needs both the root and the container. Unload destroys the root and drops the
        /// container, and this class makes them only here, so a Load after Unload needs a new
        /// instance.
        /// </summary>
        public BaseScene()
        {
            GameObject sceneRootObj = new GameObject("[SceneRoot]");
            m_root = sceneRootObj.transform;
            m_root.parent = Common.Root.root;
            m_entityContainer = new EntityContainer(this);
        }

        /// <summary>
        /// Shows or hides the active scene objects; does nothing until Load has set the root.
        /// </summary>
        public void EnableSceneObjects(bool enable = true) {
            if (m_sceneObjectsRoot != null) {
                m_sceneObjectsRoot.gameObject.SetActive(enable);
            }
        }

        public virtual void Update(float deltaTime)
        {
            m_msger.Tick(deltaTime);
            m_entityContainer.Update(deltaTime);
        }

        /// <summary>
        /// 各具体场景处理具体消息,基类只会处理一些基本消息
        /// </summary>
        protected virtual bool OnGameMessage(Message msg)
        {
            // A message with a target id goes only to that entity and skips the scene's own
            // handling below. The result is false when no such entity exists or the entity
            // declines the message.
            if (msg.toId != 0)
            {
                Entity e = entities.Find(msg.toId);              
                if (e != null)
                {
                    if (e.HandleGameMessage(msg))
                        return true;
                }
                return false;
            }
            // Messages with toId 0 are handled by the scene itself; every message id reaching here
            // returns true, whether a case matched or not.
            switch (msg.msgId)
            {
                case MessageId.DeleteObject:
                    {
                        // The payload starts with the id of the entity to delete; its effects are
                        // stopped before it leaves the container, and an unknown id is ignored.
                        ulong id = msg.Read<ulong>();
                        Entity entity = entities.Find(id);
                        if (entity != null)
                        {
                            if (entity.vfxPlayer != null)
                                entity.vfxPlayer.StopAll();
                            entities.Remove(id);
                        }
                    }
                    break;
            }

            return true;
        }
        
        /// <summary>
        /// Adapter registered with the messenger in Load; it casts the base message to Message for
        /// OnGameMessage.
        /// </summary>
        bool HandleGameMessage(BaseMessage msg)
        {
            return OnGameMessage(msg as Message);
        }

        /// <summary>
        /// Teleports the local player: pending actions are stopped and the queue cleared, the state
        /// machine is moved to state 1, the position is set, and the camera is retargeted and reset
        /// around the new spot. Returns false when there is no local player.
        /// </summary>
        public bool SetLocalPlayerPosition(Vector3 position)
        {
            Entity player = m_entityContainer.localPlayer;
            if (player != null)
            {
                player.actionCmdController.StopAction();
                player.actionCmdController.Clear();
                player.fsm.TransTo(1u, null);
                player.transform.position = position;
                SetCameraTarget(player);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Height comes from GetTerrainPosition, so the player lands 0.1 above the terrain hit, or
        /// at height 0 where the ray hits nothing.
        /// </summary>
        public bool SetLocalPlayerPosition(Vector2 xz)
        {
            Vector3 pos = GetTerrainPosition(xz.x, xz.y);
            return SetLocalPlayerPosition(pos);
        }

        public bool SetLocalPlayerPosition(float x, float z)
        {
            Vector3 pos = GetTerrainPosition(x, z);
            return SetLocalPlayerPosition(pos);
        }

        public ActionCmdController GetLocalPlayerController()
        {
            if (m_entityContainer.localPlayer == null)
                return null;

            return m_entityContainer.localPlayer.actionCmdController;
        }

        public Entity GetLocalPlayer()
        {
            if (m_entityContainer != null)
                return m_entityContainer.localPlayer;

            return null;
        }
        
        /// <summary>
        /// The cast uses as, so an entity of another type gives null just as a missing one does.
        /// </summary>
        public T Find<T>(ulong code) where T : Entity
        {
            Entity e = null;
            if (m_entityContainer != null)
            {
                e = m_entityContainer.Find(code);
            }
            return e as T;
        }

        public Entity FindEntity(ulong code)
        {
            Entity e = null;
            if (m_entityContainer != null)
            {
                e = m_entityContainer.Find(code);
            }
            return e;
        }

        /// <summary>
        /// Unlike Find, this needs a live container, so it must not be called after Unload.
        /// </summary>
        public List<T> FindAll<T>() where T : Entity {
            return this.m_entityContainer.FindAll<T>();
        }
        
        /// <summary>
        /// Hooks for subclasses: Load calls OnCreate last and ignores its result, Reload returns
        /// OnReCreate's result, and Unload calls OnDestroy before the entities get ExitScene.
        /// </summary>
        protected virtual bool OnCreate()
        {
            return true;
        }

        protected virtual bool OnReCreate()
        {
            return true;
        }

        protected virtual void OnDestroy()
        {

        }

        /// <summary>
        /// Reads m_id, which is why Load sets the id before calling this.
        /// </summary>
        void LoadSceneParams()
        {
            Database.Cfgmapsetting setting = Database.Cfgmapsetting.Get(m_id);
            LoadSceneParams(setting);
        }

        void LoadSceneParams(Database.Cfgmapsetting setting)
        {
            // An unknown map id adds nothing to the cache, so the grid, map body and scene objects
            // are all missing for that id afterwards.
            if (setting == null)
                return;

            string levelName = setting.GetLevelName();
            string gridSuffix = setting.GetPathGridSuffix();
            string mapname = setting.name;

            SceneParams sceneParams = null;
            // Only the first load of a setting id reads files; later calls for the same id reuse
            // the cached data.
            if (!m_scenesParams.TryGetValue(setting.id, out sceneParams))
            {
                sceneParams = new SceneParams();
                m_scenesParams.Add(setting.id, sceneParams);

                sceneParams.m_id = setting.id;
                PathGridData gridData = Navigator.LoadPathGridData(levelName, gridSuffix);
                sceneParams.m_pathGirdData = gridData;

                MapElement.MapInfoData.MapBody md = MapElement.MapInfoData.LoadSceneMsg(mapname);
                sceneParams.m_mapBody = md;
                GameObject sceneObjects = MapElement.MapInfoData.LoadScene(levelName, setting.GetMapInfoSuffix());
                // The loaded name is kept so GetSceneObjects can restore it. The object itself
                // gets the id suffix, e.g. "Town" with id 12 becomes "Town_12", and stays inactive
                // under m_root until it is selected.
                sceneParams.m_sceneObjectName = sceneObjects.name;
  
                sceneParams.m_sceneObjects = sceneObjects;
                sceneParams.m_sceneObjects.name = sceneObjects.name + "_" + setting.id;
                sceneParams.m_sceneObjects.SetActive(false);
                sceneParams.m_sceneObjects.transform.parent = m_root;
            }
        }

        public PathGridData GetSceneGirdData(int id)
        {
            SceneParams sceneParams = null;
            if (m_scenesParams.TryGetValue(id, out sceneParams))
            {
                return sceneParams.m_pathGirdData;
            }

            return null;
        }

        public MapElement.MapInfoData.MapBody GetMapBody(int id)
        {
            SceneParams sceneParams = null;
            if (m_scenesParams.TryGetValue(id, out sceneParams))
            {
                return sceneParams.m_mapBody;
            }

            return null;
        }

        /// <summary>
        /// Activates the cached set for id and gives it the shared SceneObjectsName, so only the
        /// active set carries that name. m_sceneObjectName holds the object's own name while it
        /// carries the shared one, and holds SceneObjectsName as a marker once its own name is
        /// back.
        /// </summary>
        public GameObject GetSceneObjects(int id)
        {
            SceneParams sceneParams = null;
            GameObject gobj = null;
            if (m_scenesParams.TryGetValue(id, out sceneParams))
            {
                if (sceneParams.m_sceneObjects != null && sceneParams.m_sceneObjects.name != SceneObjectsName) {
                    sceneParams.m_sceneObjectName = sceneParams.m_sceneObjects.name;
                    sceneParams.m_sceneObjects.name = SceneObjectsName;
                }

                gobj = sceneParams.m_sceneObjects;
                gobj.SetActive(true);
            }

            // Every other cached set not yet marked gets its stored name back and is marked and
            // deactivated. For example, after selecting 12 then 15, set 12 carries its stored name
            // again and is inactive. With an unknown id every set is handled this way and null is
            // returned.
            foreach(var kv in m_scenesParams) {
                if (kv.Value.m_sceneObjects == null)
                    continue;

                if (kv.Value.m_sceneObjects == gobj) {
                    continue;
                }
                if (kv.Value.m_sceneObjectName == SceneObjectsName) {
                    continue;
                }
                kv.Value.m_sceneObjects.name = kv.Value.m_sceneObjectName;
                kv.Value.m_sceneObjectName = SceneObjectsName;
                kv.Value.m_sceneObjects.SetActive(false);
            }

            return gobj;
        }
        
        /// <summary>
        /// Requires m_sceneObjectsRoot; Load calls this after assigning it.
        /// </summary>
        void CacheSubRoots()
        {
           m_wayPointRoot = m_sceneObjectsRoot.FindChild(WayPointRootName);
           m_dynamicBlockerRoot = m_sceneObjectsRoot.FindChild(DynamicBlockerRootName);
        }

        /// <summary>
        /// Works only on the level already loaded: a different levelName returns false and changes
        /// nothing. The navigator, scene objects and camera from Load are kept; only id, name, file
        /// names and entities change, and OnReCreate gives the result.
        /// </summary>
        public bool Reload(int id, string name, string levelName, Action hackEntitesFunc, string pathSuffix = null, string mapInfoSuffix = null) {
            if (m_levelName != levelName)
                return false;

            m_id = id;
            m_name = name;
            m_levelName = levelName;

            string pathfilename = levelName;
            string mapinfofilename = levelName;
            if (!string.IsNullOrEmpty(pathSuffix))
            {
                pathfilename = pathfilename + "_" + pathSuffix;
            }

            if (!string.IsNullOrEmpty(mapInfoSuffix))
            {
                mapinfofilename = mapinfofilename + "_" + mapInfoSuffix;
            }

            // With no callback, remote objects are removed from the container; a callback replaces
            // that step entirely.
            if (hackEntitesFunc == null)
                this.m_entityContainer.RemoveAllRemoteObjects();
            else
                hackEntitesFunc();

            this.m_pathFileName = pathfilename;
            this.m_mapInfoFileName = mapinfofilename;
            return OnReCreate();
        }

        /// <summary>
        /// Order matters: the id is set before LoadSceneParams, the navigator gets its grid before
        /// way points load, and scene objects are active and parented before CacheSubRoots. The
        /// entity container takes the navigator's 2D size. Always returns true.
        /// </summary>
        public bool Load(int id, string name, string levelName, string pathSuffix = null, string mapInfoSuffix = null)
        {
            m_id = id;
            m_name = name;
            m_levelName = levelName;
            
            m_pathFileName = levelName;
            m_mapInfoFileName = levelName;
            
            LoadSceneParams(); //子类继续添加其他scene params
            
            if (!string.IsNullOrEmpty(pathSuffix))
            {
                m_pathFileName = m_pathFileName + "_" + pathSuffix;
            }

            if (!string.IsNullOrEmpty(mapInfoSuffix))
            {
                m_mapInfoFileName = m_mapInfoFileName + "_" + mapInfoSuffix;
            }

            PathGridData  gridData = GetSceneGirdData(id);

            m_navigator = new Navigator();
            m_navigator.Initialize(this);
            if (gridData != null)
            {
                m_navigator.SetPathData(gridData);
            }
            else {
                // Missing grid data is only logged; loading goes on with a navigator that has no
                // path data.
                ULogFile.sharedInstance.LogError<int, string, string>("navigator data is null, please check!id:{0}, levelName:{1}, pathSuffix:{2}", id, levelName, pathSuffix);
            }

            m_msger.ClearMsgPool();
            m_msger.RegisterCallback(HandleGameMessage);


            GameObject sceneObject = GetSceneObjects(id);
            if (sceneObject != null)
            {
                m_sceneObjectsRoot = sceneObject.transform;
                m_sceneObjectsRoot.parent = m_root;
                // GetSceneObjects has just activated the object, so its children's scene objects
                // are found here and each is given this scene.
                MapElement.SceneObject[] objs = sceneObject.GetComponentsInChildren<MapElement.SceneObject>();
                foreach (MapElement.SceneObject obj in objs)
                {
                    obj.Initlaize(this);
                }
            }

            m_navigator.LoadWayPointData();
            m_entityContainer.Initialize(m_root, m_navigator.Get2DSize());

            CacheSubRoots();
            LoadSceneCamera();
            OnCreate();
            return true;
        }

        /// <summary>
        /// A scene with no name counts as not loaded, so a second Unload does nothing. Teardown
        /// runs in this order: OnDestroy, ExitScene to each entity, cached scene objects destroyed,
        /// handler removed, then container, gfx controller, root and navigator, and finally the
        /// fields are reset.
        /// </summary>
        public void Unload()
        {   
            if (string.IsNullOrEmpty(m_name))
                return;

            OnDestroy();
            Message exitSceneMsg = new Message();
            exitSceneMsg.msgId = MessageId.ExitScene;
            // One message object is reused, its toId set to each entity's key before delivery; it
            // goes straight to the entity, not through the messenger.
            this.entities.ForEach((key, value) =>
            {
                exitSceneMsg.toId = key;
                value.HandleGameMessage(exitSceneMsg);
            });


            foreach (var kv in m_scenesParams){
                if (kv.Value.m_sceneObjects == null)
                    continue;

                if (kv.Value.m_sceneObjects != null) {
                    // Deactivated and detached first because Destroy takes effect only at the end
                    // of the frame; this hides them at once and keeps them out of the root
                    // destroyed below.
                    kv.Value.m_sceneObjects.SetActive(false);
                    kv.Value.m_sceneObjects.transform.parent = null;
                    GameObject.Destroy(kv.Value.m_sceneObjects);
                }
            }
            m_scenesParams.Clear();

            m_msger.UnregisterCallback(HandleGameMessage);
            m_wayPointRoot = null;
            m_dynamicBlockerRoot = null;

            if (m_entityContainer != null)
            {
                m_entityContainer.Uninitialize();
                m_entityContainer = null;
            }

            if (m_gfxController != null)
                m_gfxController.Uninitialize();

            if (m_sceneObjectsRoot != null)
            {
                GameObject.Destroy(m_sceneObjectsRoot.gameObject);
                m_sceneObjectsRoot = null;
            }
            if (m_root != null)
            {
                GameObject.Destroy(m_root.gameObject);
                m_root = null;
            }

            if (m_navigator != null)
            {
                m_navigator.Uninitialize();
                m_navigator = null;
            }

            m_id = -1;
            m_name = string.Empty;
            m_levelName = string.Empty;
            m_pathFileName = string.Empty;
            m_mapInfoFileName = string.Empty;
        }

        #region 场景摄像机

        /// <summary>
        /// Looks for a "[CameraBounder]" child with at least two children and picks the first
        /// bounder of each bind type, Min and Max.
        /// </summary>
        protected void SetupCameraBounds()
        {
            CameraControl cam = PelnoTra.Scene.GetCameraControl();
            Transform scene = m_sceneObjectsRoot;
            if (scene != null)
            {
                Transform cameraBounds = scene.gameObject.transform.FindChild(CameraBounderRootName);
                if (cameraBounds != null && cameraBounds.childCount >= 2)
                {
                    MapElement.CameraBounder[] bounds = cameraBounds.GetComponentsInChildren<MapElement.CameraBounder>();
                    MapElement.CameraBounder min = Array.Find<MapElement.CameraBounder>(bounds, b => b.m_bindType == MapElement.CameraBounder.BindType.Min);
                    MapElement.CameraBounder max = Array.Find<MapElement.CameraBounder>(bounds, b => b.m_bindType == MapElement.CameraBounder.BindType.Max);

                    if (min != null && max != null)
                    {
                    }
                }
            }
        }

        public void SetCameraTarget(Entity target)
        {
            if (target != null)
            {
                SetCameraTarget(target.transform, target.cameraOffY);
            }
        }

        /// <summary>
        /// The camera sits 2 units above the given offset, e.g. an entity cameraOffY of 1.5 gives
        /// offsetY 3.5; nothing happens without a CameraControl.
        /// </summary>
        public void SetCameraTarget(Transform target, float cameraOffY = 0.0f)
        {
            CameraControl cc = PelnoTra.Scene.GetCameraControl();
            if (cc != null)
            {
                cc.targetTransform = target;
                cc.offsetY = cameraOffY + 2.0f;
                cc.ResetPosition();
            }
        }

        /// <summary>
        /// Returns null when a CameraControl already exists. A "Main Camera" object is reused only
        /// if it has a Camera and the MainCamera tag. With no camera root, one is created with
        /// CameraControl and the camera is placed under it; with an existing root, the found main
        /// camera object is destroyed instead.
        /// </summary>
        public static Camera PreLoadCamera()
        {
            if (CameraControl.Instance != null)
                return null;

            GameObject copymainCameraObj = GameObject.Find("Main Camera");
            if (copymainCameraObj != null)
            {
                if (copymainCameraObj.GetComponent<Camera>() == null || copymainCameraObj.tag != "MainCamera")
                {
                    copymainCameraObj = null;
                }
            }

            Transform cameraRootObj = Root.root.FindChild(CameraRootName);
            if (cameraRootObj == null)
            {
                GameObject gameCamRootObj = new GameObject(CameraRootName);
                cameraRootObj = gameCamRootObj.transform;
                cameraRootObj.transform.parent = Root.root;

                UnityUtils.RequireComponent<CameraControl>(gameCamRootObj);

                GameObject cameraObj = null;
                if (copymainCameraObj == null)
                {
                    cameraObj = new GameObject(CameraName);
                }
                else
                {
                    cameraObj = copymainCameraObj;
                }
                cameraObj.transform.parent = null;
                UnityUtils.Reset(cameraObj.transform);
                cameraObj.transform.parent = cameraRootObj.transform;

                Camera cam = UnityUtils.RequireComponent<Camera>(cameraObj);
                var f = cameraObj.AddComponent<CameraViewPortRect>();
                cam.tag = "MainCamera";
                cam.cullingMask = LayerUtils.MainCameraCullingMask;
                cam.clearFlags = CameraClearFlags.Skybox;
                cam.farClipPlane = 2000;
            }
            else
            {
                if (copymainCameraObj != null)
                    GameObject.Destroy(copymainCameraObj);
            }

            // The root must hold exactly one child; that child's Camera gets a disabled RippleGen
            // and is returned, otherwise the result is null.
            if (cameraRootObj != null && cameraRootObj.childCount == 1)
            {
                Camera cam = cameraRootObj.GetChild(0).GetComponent<Camera>();
                cam.cullingMask = LayerUtils.MainCameraCullingMask;

                CameraControl camControl = cameraRootObj.GetComponent<CameraControl>();
                if (cam != null && camControl != null)
                {
                    var ripper = UnityUtils.RequireComponent<RippleGen>(cam.gameObject);
                    ripper.enabled = false;
                    return cam;
                }
            }

            return null;
        }

        /// <summary>
        /// Disables the AudioListener on every active camera; it runs before PreLoadCamera, so a
        /// reused "Main Camera" loses its listener too.
        /// </summary>
        void CheckCamera()
        {
            Camera[] allCamera = GameObject.FindObjectsOfType(typeof(Camera)) as Camera[];
            for (int i = 0; i < allCamera.Length; ++i)
            {
                if (allCamera[i] != null)
                {
                    AudioListener al = allCamera[i].GetComponent<AudioListener>();
                    if (al != null)
                    {
                        al.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Camera setup runs only while no CameraControl exists, so later Loads keep the existing
        /// camera; the gfx controller is made new on every Load.
        /// </summary>
        void LoadSceneCamera()
        {
            if (CameraControl.Instance == null)
            {
                CheckCamera();
                PreLoadCamera();

                SetupCameraBounds();
            }

            m_gfxController = new SceneGfxController();
            m_gfxController.Initialize(this);
        }
        #endregion

        #region properties
        public int mapId
        {
            get { return m_id; }
        }

        public string name
        {
            get { return m_name; }
        }

        public Transform sceneObjectsRoot
        {
            get { return m_sceneObjectsRoot; }
        }

        public Messenger msger
        {
            get { return m_msger; }
        }

        /// <summary>
        /// The main camera held by CameraControl, or null before one exists.
        /// </summary>
        public Camera camera
        {
            get
            {
                if (CameraControl.Instance != null)
                    return CameraControl.Instance.mainCamera;

                return null;
            }
        }

        public EntityContainer entities
        {
            get { return m_entityContainer; }
        }

        public SceneGfxController gfxController
        {
            get { return m_gfxController; }
        }

        public Navigator navigator
        {
            get { return m_navigator; }
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Wraps GetHeightOnTerrain; a miss gives height 0.
        /// </summary>
        public static Vector3 GetTerrainPosition(float x, float z)
        {
            float height = 0.0f;
            GetHeightOnTerrain(x, z, out height);
            return new Vector3(x, height, z);
        }  
      
        /// <summary>
        /// Casts from y 1000 straight down for 2000 units, so only terrain-path colliders between y
        /// 1000 and -1000 count. A hit returns its height plus 0.1, e.g. 12.3 gives 12.4; a miss
        /// gives 0 and false.
        /// </summary>
        public static bool GetHeightOnTerrain(float aX, float aZ, out float aHeight)
        {
            Ray r = new Ray();
            r.origin = new Vector3(aX, 1000.0f, aZ);
            r.direction = Vector3.down;

            RaycastHit hit;
            LayerMask mask = LayerUtils.TerrainPath_Mask;
            Physics.Raycast(r, out hit, 2000.0f, mask);

            if (hit.collider != null)
            {
                aHeight = hit.point.y + 0.1f;
                return true;
            }
            else
            {
                aHeight = 0.0f;
                return false;
            }
        }
                
        /// <summary>
        /// Searches direct children of the blocker root, ignoring case under the current culture; a
        /// matching child without a DynamicBlocker is skipped and the search goes on.
        /// </summary>
        public MapElement.DynamicBlocker FindDynamicBlockerByName(string name)
        {
            if (m_dynamicBlockerRoot != null)
            {
                for (int i = 0; i < m_dynamicBlockerRoot.childCount; ++i)
                {
                    Transform child = m_dynamicBlockerRoot.GetChild(i);
                    if (child.name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        MapElement.DynamicBlocker child_blocker = child.GetComponent<MapElement.DynamicBlocker>();
                        if (child_blocker != null)
                            return child_blocker;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Case-sensitive match on node name; the first match wins, and the result is null without
        /// a root, plan data or nodes.
        /// </summary>
        public MapElement.WayPointNode FindWayPointByName(string name)
        {
            if (m_wayPointRoot != null)
            {
                MapElement.WayPointPlanData planData = m_wayPointRoot.GetComponent<MapElement.WayPointPlanData>();
                if (planData != null && planData.m_pointInfo != null)
                {
                    for (int i = 0; i < planData.m_pointInfo.Length; ++i)
                    {
                        if (planData.m_pointInfo[i].name == name)
                            return planData.m_pointInfo[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches the node's index field, not its position in the array.
        /// </summary>
        public MapElement.WayPointNode FindWayPointById(int id)
        {
            if (m_wayPointRoot != null)
            {
                MapElement.WayPointPlanData planData = m_wayPointRoot.GetComponent<MapElement.WayPointPlanData>();
                if (planData != null && planData.m_pointInfo != null)
                {
                    for (int i = 0; i < planData.m_pointInfo.Length; ++i)
                    {
                        if (planData.m_pointInfo[i].index == id)
                            return planData.m_pointInfo[i];
                    }
                }
            }


            return null;
        }

        /// <summary>
        /// Projects pos onto XZ, with z becoming the 2D y, and returns the node at the index the
        /// plan data reports; -1 means none. pos is passed by ref but not changed here.
        /// </summary>
        public MapElement.WayPointNode GetNearestWayPoint(ref Vector3 pos)
        {
            if (m_wayPointRoot != null)
            {
                MapElement.WayPointPlanData planData = m_wayPointRoot.GetComponent<MapElement.WayPointPlanData>();
                if (planData != null)
                {
                    Vector2 pos2d = Vector2.zero;
                    pos2d.x = pos.x; pos2d.y = pos.z;
                    int nearestIndex = planData.GetNearestIndexBypos(ref pos2d);
                    if (nearestIndex != -1)
                    {
                        return planData.m_pointInfo[nearestIndex];
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
