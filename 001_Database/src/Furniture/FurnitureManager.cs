/*
 * Runs the home scene's furniture presentation as a lazily created singleton component that
 * persists across scene loads. It builds child groups for the cursor, furniture, floor and wall
 * skins, invisible edge barriers and a camera target, and it keeps a registry of every furniture
 * skin it creates. Setting Building informs the data manager and, after a short delay, switches
 * the camera view, player visibility and HUD. Click events from the data manager load a selection
 * effect scaled to the clicked furniture. Init must run after Instance has created the object,
 * because it parents every group under the stored transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelroTo;
using PelnoTra;
using Network.Messages;
using HUDSys;
using Common;

namespace Furniture
{
    public class FurnitureManager : MonoBehaviour
    {
        private static FurnitureManager _ins;
        private Transform myTrans;
        private Transform m_furniture;
        private Transform m_floor_wall; 
        private Transform m_barrier;
        private FurnitureDataManager m_dataManager = FurnitureDataManager.Instance; 
        public Transform m_cursor;
        public Transform m_cameraTarget;
        private GameObject m_cameraTargetobj; 
        public List<FurnitureSkin> m_allSkinList = new List<FurnitureSkin>();
        public Camera m_camera;
        public bool m_mapIsHut = false;
        private bool m_isBuilding = false;
        public FurnitureBase m_curContrlFurniture;
        private VFXffect m_furnitureChooseEffect;

        /// <summary>
        /// Creates a GameObject with this component on first access and keeps it across scene
        /// loads. Once PreDestroy's Destroy has taken effect, Unity's null comparison on _ins
        /// reports null, so the next access builds a new manager.
        /// </summary>
        public static FurnitureManager Instance
        { get {
            {
                if (_ins == null)
                {
                    GameObject obj = new GameObject("[FurnitureManager]");
                    _ins = obj.AddComponent<FurnitureManager>();
                    _ins.myTrans = obj.transform;

                    DontDestroyOnLoad(obj);
                }
                if (_ins != null)
                {
                    return _ins;
                }
            }
            return null;
        }}

        public bool Building
        {
            get { return m_isBuilding; }
            // The camera switch runs 0.5 s later and reads the field at that moment rather than
            // value. If Building is set twice within the delay, both callbacks apply the latest
            // state. Entering build mode also drops any selection effect.
            set
            {
                m_isBuilding = value;
                m_dataManager.ReqChangeBuildingState(m_isBuilding);
                if (value && m_furnitureChooseEffect != null)
                {
                    VFXManager.Instance.Unload(m_furnitureChooseEffect);
                    m_furnitureChooseEffect = null;
                }
                m_dataManager.m_isBuildingStage = false;
                TimerUtil.SetTimeOut(0.5f, () => { InitOrEndBuildCameraSet(m_isBuilding); });
            }
        }

        public void Start()
        {
            m_dataManager.FurnitureOnClick += SceneFurnitureOnClick;
        }

        /// <summary>
        /// Tears the manager down: restores the camera view settings, clears the hut flag and the
        /// selection effect, removes the click subscription, and tells the data manager that
        /// building ended if it was active.
        /// </summary>
        public void PreDestroy()
        {
            Destroy(gameObject);
            if (CameraControl.Instance != null)
            {
                CameraControl.Instance.ResetViewSetting(true);
            }
            m_mapIsHut = false;
            if (m_furnitureChooseEffect != null)
            {
                VFXManager.Instance.Unload(m_furnitureChooseEffect);
                m_furnitureChooseEffect = null;
            }
            m_dataManager.FurnitureOnClick -= SceneFurnitureOnClick;
            if (m_isBuilding)
            {
                m_dataManager.ReqChangeBuildingState(false); 
            }
        }

        public void Init()
        {
            // Marks the map as the hut, so IsCanMoveHutMap starts collision-checking movement.
            m_mapIsHut = true;
               GameObject cursorObj = new GameObject("[Cursor]");  
            cursorObj.transform.parent = myTrans;
            m_cursor = cursorObj.transform;

            GameObject furnitureObj = new GameObject("[Furniture]");
            furnitureObj.transform.parent = myTrans;
            m_furniture = furnitureObj.transform;
            
            GameObject floorWallObj = new GameObject("[Floor_Wall]");
            floorWallObj.transform.parent = myTrans;
            m_floor_wall = floorWallObj.transform;

            GameObject barrierObj = new GameObject("[Barrier]");
            barrierObj.transform.parent = myTrans;
            m_barrier = barrierObj.transform; 
            CreaterBarrier(); 

            m_cameraTargetobj = new GameObject("[CameraTarget]");
            m_cameraTargetobj.transform.parent = myTrans;
            m_cameraTarget = m_cameraTargetobj.transform;
            // Places the camera target at the center cell's position scaled by 4; a cell at (2, 0,
            // 3) puts the target at (8, 0, 12).
            CellData cd = FurnitureDataManager.Instance.GetCenterCell(2);  
            m_cameraTarget.position = cd.m_pos * 4f;
        }

        /// <summary>
        /// Two invisible walls along the far edges: Barrier1 at z = houseSize, Barrier2 at x = houseSize.
        /// </summary>
        private void CreaterBarrier()
        {
            // Each collider is one unit thick and offset 0.5 outward. With houseSize 10 and height
            // 4, Barrier1 sits at (5, 2, 10) and spans z 10 to 11. Both walls are houseSize + 1
            // long, so they overlap near the corner.
            GameObject zEdgeBarrier = new GameObject("Barrier1");
            GameObject xEdgeBarrier = new GameObject("Barrier2");
            float houseSize = m_dataManager.m_houseSize;
            float houseHeight = m_dataManager.m_houseHeight;
            zEdgeBarrier.transform.position = new Vector3(houseSize / 2, houseHeight / 2, houseSize);
            xEdgeBarrier.transform.position = new Vector3(houseSize, houseHeight / 2, houseSize / 2);
            zEdgeBarrier.transform.parent = m_barrier;
            xEdgeBarrier.transform.parent = m_barrier;
            BoxCollider zEdgeCollider = zEdgeBarrier.AddComponent<BoxCollider>(); 
            BoxCollider xEdgeCollider = xEdgeBarrier.AddComponent<BoxCollider>();
            zEdgeCollider.size = new Vector3(houseSize + 1, houseHeight, 1);
            zEdgeCollider.center = new Vector3(0, 0, 0.5f); 
            xEdgeCollider.size = new Vector3(1, houseHeight, houseSize + 1);
            xEdgeCollider.center = new Vector3(0.5f, 0, 0);
            // The SceneObject layer puts the walls in the mask that IsCanMoveHutMap raycasts
            // against.
            zEdgeBarrier.layer = LayerUtils.SceneObject;
            xEdgeBarrier.layer = LayerUtils.SceneObject;
        }

        /// <summary>
        /// Re-fits the existing walls after the house size changes, finding them by the child names
        /// CreaterBarrier gave them. The new colliders are 0.1 thick and exactly houseSize long,
        /// and the 0.5 center offset stays. With houseSize 10, Barrier1 now spans z 10.45 to 10.55.
        /// </summary>
        public void UpdateBarrier()
        {
            GameObject zEdgeBarrier = m_barrier.FindChild("Barrier1").gameObject;
            GameObject xEdgeBarrier = m_barrier.FindChild("Barrier2").gameObject;
            float houseSize = m_dataManager.m_houseSize;
            float houseHeight = m_dataManager.m_houseHeight; 
            zEdgeBarrier.transform.position = new Vector3(houseSize / 2, houseHeight / 2, houseSize);
            xEdgeBarrier.transform.position = new Vector3(houseSize, houseHeight / 2, houseSize / 2);
            BoxCollider zEdgeCollider = zEdgeBarrier.GetComponent<BoxCollider>();
            BoxCollider xEdgeCollider = xEdgeBarrier.GetComponent<BoxCollider>();  
            zEdgeCollider.size = new Vector3(houseSize , houseHeight, 0.1f);
            xEdgeCollider.size = new Vector3(0.1f, houseHeight, houseSize); 
        }

        /// <summary>
        /// Creates a skin of type T with a new named root, registers it in m_allSkinList and
        /// returns it. Without an explicit parent, ShareType 1 or 2 goes under the floor and wall
        /// group, and every other type goes under the furniture group. If T's constructor already
        /// set a Root, the skin is returned without a new object or a registry entry.
        /// </summary>
        public T NewFurnitureSkin<T>(int layer, FurnitureBase furn, Transform panrent = null) where T : FurnitureSkin, new()
        {
            FurnitureSkin skin = new T();
            if (skin != null && skin.Root == null)
            {
                GameObject furnitureObj = new GameObject("Furniture_" + furn.m_id);
                skin.Root = furnitureObj.transform;
                if (panrent == null)
                {
                    if (furn.ShareType == 1 || furn.ShareType == 2)
                    {
                        skin.Root.parent = m_floor_wall;
                    }
                    else
                    {
                        skin.Root.parent = m_furniture;
                    }
                }
                else
                {
                    skin.Root.parent = panrent;
                }
                UnityUtils.Reset(skin.Root);
                skin.Root.gameObject.layer = layer;

                skin.Root.localPosition = Vector3.zero;
                // eulerAngles is set in world space, so the root ends up unrotated in the world
                // whatever the parent's rotation.
                skin.Root.eulerAngles = Vector3.zero;

                m_allSkinList.Add(skin); 
            }
            return skin as T;
        }

        /// <summary>
        /// Ignores null. A skin is unloaded even when it is not in the registry.
        /// </summary>
        public void UnloadSkin(FurnitureSkin skin)
        {
            if (skin == null)
            {
                return;
            }
            skin.Unload();
            if (m_allSkinList.Contains(skin))
            {
                m_allSkinList.Remove(skin);
            }
        }

        public void UnloadAllSkin()
        {
            // Walks backward so that each removal never shifts an entry still to be visited.
            for (int i = m_allSkinList.Count - 1; i >= 0; i--)
            {
                m_allSkinList[i].Unload();
                m_allSkinList.Remove(m_allSkinList[i]);
            }
        }

        /// <summary>
        /// true enters the building view: the camera follows a fixed target at the center cell, and
        /// the local player is set to Amble and then hidden along with the HUD. false returns to
        /// the furniture view: the camera follows the player, and the player is shown and set to
        /// Idle.
        /// </summary>
        public void InitOrEndBuildCameraSet(bool bol)
        {
            CameraControl cc = CameraControl.Instance;
            if (cc == null)
            {
                return;
            }
            if (bol)
            {
                if (cc.curViewType != ViewType.VIEW_FURNITURE_BUILDING)
                {
                    cc.curViewType = ViewType.VIEW_FURNITURE_BUILDING;
                }
                cc.ResetViewSetting(false);
                // Points m_cameraTarget back at the manager's own object, because an interaction
                // may have pointed it at a seat slot.
                m_cameraTarget = m_cameraTargetobj.transform;
                CellData cd = FurnitureDataManager.Instance.GetCenterCell(2);
                if (cd != null)
                {
                    m_cameraTarget.position = cd.m_pos * 4f;
                }
                SetCameraTarget(false);
                if (LPersistentData.localPlayer != null)
                {
                    LPersistentData.localPlayer.fsm.TransTo((uint)EntityState.Amble, null);
                    LPersistentData.localPlayer.gameObject.SetActive(false);
                }
                UIManager.Instance.FindUISceneByType<HUDPanel>(false).gameObject.SetActive(false);
            }
            else
            {
                if (cc.curViewType != ViewType.VIEW_FURNITURE)
                {
                    cc.curViewType = ViewType.VIEW_FURNITURE;
                }
                cc.ResetViewSetting(false);
                SetCameraTarget();
                if (LPersistentData.localPlayer != null)
                {
                    LPersistentData.localPlayer.gameObject.SetActive(true);
                    LPersistentData.localPlayer.fsm.TransTo((uint)EntityState.Idle, null);
                }
                // The head-up display hidden on entering build mode is found among the hidden scenes.
                UIManager.Instance.FindUISceneByType<HUDPanel>().gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// With isPeople false, the camera follows whatever m_cameraTarget holds: the default
        /// target or a seat slot.
        /// </summary>
        public void SetCameraTarget(bool isPeople = true)
        {
            CameraControl cc = CameraControl.Instance;
            if (cc == null)
            {
                return;
            }
            if (isPeople)
            {
                cc.targetTransform = WorldState.activeScene.GetLocalPlayer().transform;
            }
            else
            {
                cc.targetTransform = m_cameraTarget; 
            }
        }

        /// <summary>
        /// Returns true with dir unchanged outside the hut. Inside, it casts two rays of length 1
        /// from one unit above the player, one along dir's x and one along its y mapped to world z,
        /// against the MissionObj and SceneObject layers. If both axes are blocked it returns
        /// false; if one is blocked it zeroes that axis.
        /// </summary>
        public bool IsCanMoveHutMap(ref Vector2 dir)
        {
            if (!m_mapIsHut)
            {
                return true;
            }

            Vector3 pos = LPersistentData.localPlayer.position;
            pos.y ++;
            LayerMask mask = UnityUtils.GetLayerMask("MissionObj", "SceneObject");
            RaycastHit hitInfo;
            bool xCollider = false;
            bool zCollider = false;
            if (Physics.Raycast(new Ray { origin = pos, direction = new Vector3(dir.x, 0, 0)}, out hitInfo, 1, mask))
            {
                xCollider = true; 
            }
            if(Physics.Raycast(new Ray { origin = pos, direction = new Vector3(0, 0, dir.y)}, out hitInfo, 1, mask))
            {
                zCollider = true; 
            }
            if (xCollider && zCollider)
            {
                return false;
            }
            float sq = dir.sqrMagnitude;
            // The result is normalized and then scaled by the squared length, not the length. For
            // example, dir (0.3, 0.4) with x blocked gives sq 0.25 and a result of (0, 0.25).
            dir = new Vector2(xCollider ? 0 : dir.x, zCollider ? 0 : dir.y);
            dir = dir.normalized * sq;
            return true;
        }

        private void LoadChooseEffect(FurnitureBase furniture)
        {
            if (m_furnitureChooseEffect != null)
            {
                VFXManager.Instance.Unload(m_furnitureChooseEffect); 
                m_furnitureChooseEffect = null; 
            }
            if (m_furnitureChooseEffect == null)
            {
                // Loading is asynchronous, so the callback checks again. It discards the new
                // effect if build mode started in the meantime. It also unloads any effect another
                // click's callback set in the meantime, so only the effect that finished loading
                // last remains.
                VFXManager.Instance.LoadVFX<VFXffect>("other/vfx_26_144", true, (VFXffect vfx, object[] go) =>
                {
                    if (vfx!=null)
                    {
                        if (m_isBuilding)
                        {
                            VFXManager.Instance.Unload(vfx);
                            return;
                        }
                        if (m_furnitureChooseEffect != null)
                        {
                            VFXManager.Instance.Unload(m_furnitureChooseEffect);
                            m_furnitureChooseEffect = null;
                        }
                        vfx.transform.SetLayerRecursively(LayerUtils.MissionObjection, true);

                        vfx.transform.parent = furniture.m_skin.Root;
                        vfx.transform.localPosition = Vector3.zero;
                        vfx.transform.rotation = Quaternion.identity;
                        vfx.Play(true, true, true);
                        vfx.ResetScale();
                        // Scales the effect to the furniture's footprint according to Part; any
                        // other Part keeps (1, 1, 1). For Part 2 with Length 2 and Width 3, a
                        // Direction of 0 or 180 gives (2, 1, 3), and a Direction not divisible by
                        // 90 gives (3, 1, 2).
                        Vector3 dir = Vector3.one;
                         switch (furniture.Part)
                        {
                            case 1:
                                dir = new Vector3(1, furniture.Length, furniture.Width);
                                break;
                            case 2:
                                if (furniture.Direction % 90 == 0)
                                {
                                    dir = new Vector3(furniture.Length, 1, furniture.Width);
                                }
                                else
                                {
                                    dir = new Vector3(furniture.Width, 1, furniture.Length);
                                }
                                break;
                            case 3:
                                dir = new Vector3(furniture.Width, furniture.Length, 1);
                                break;
                        }

                        vfx.transform.localScale = dir;
                        m_furnitureChooseEffect = vfx;
                    }
                });
                
            }
        }

        /// <summary>
        /// Handler for the data manager's click event; Start subscribes it and PreDestroy removes
        /// it.
        /// </summary>
        private void SceneFurnitureOnClick(FurnitureBase furniture)
        { 
            LoadChooseEffect(furniture);
        }
    }

}
