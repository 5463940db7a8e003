/*
 * Runs the client side of one loaded map. OnCreate registers event and network handlers, loads
 * camera settings, music, the PK flag, the cutscene, turn-based play, screen effects and the VFX
 * root, and then sends EnterScene to every entity. Each Update runs the Lua thread bank in whole
 * milliseconds, ticks the base scene and flushes the cached death notices every 2 seconds and the
 * pet checks every 60 seconds. It then does LOD, dead-zone, deferred-removal and far-distance
 * position work. Death notices live in two linked lists that the public methods query and mark
 * deleted. A notice only reaches a character when its stored life index still matches. After the
 * app returns from background, the missed time is replayed in slices of at most 0.25 seconds.
 */
using Common;
using Selrifen.Code.Logic;
using PelnoTra;
using Network;
using Network.Messages;
using static UniLuax.LuaTasker;
using PelroTo;
using System;
using System.Collections.Generic;
using UnityEngine;
using Database;
using System.Linq;
using PelroTo.VFX;
using Game;
using System.Runtime;
using Daily;

namespace PelnoTra
{
    public partial class Scene : BaseScene
    {
        public const string CutsceneRootName = "[Cutscene]";
        public const string TurnbasedMultisRootName = "[TurnbasedMultiscene]";

        public const string SceneRootPath = "SceneRoot";
        /// <summary>
        /// Full hierarchy path of the VFX root: SceneRootPath plus SceneVFXRootName as its child.
        /// LoadVFXController looks this path up first and rebuilds it from the two parts when it is
        /// absent.
        /// </summary>
        public const string SceneVFXRootPath = "SceneRoot/scene_effect";
        public const string SceneVFXRootName = "scene_effect";

        public const string ScriptExt = ".lua";
        public const string BinScriptExt = ".luac";

        public const string SceneScriptFileName = "__main__";

        /// <summary>
        /// Disposed and set to null in OnDestroy.
        /// </summary>
        private NetMessageReg m_msgReg;

        public bool UnitedWing;

        private Transform m_curSceneRoot;
        private Transform m_turnbasedmultiSceneRoot;

        private SceneVFXRoot m_sceneVFXRoot;

        /// <summary>
        /// Exposed through turnbasedMultiController. Update ticks it only after its initialized
        /// flag turns true.
        /// </summary>
        private TurnBasedMultiplayerController m_turnbasedmultiplayerController;

        // Landscape scripts
        private LuaThreadBank m_scriptBank;

        // Screen effects
        private VFXCameraShaker m_cameraShaker;

        /// <summary>
        /// Cached local player. GetLocalPlayer refetches it from the base scene whenever it is null
        /// or its code is 0, so a placeholder player with code 0 is never kept.
        /// </summary>
        private LocalPlayer m_localPlayer;

        /// <summary>
        /// Set when a revive request arrives on the map checked in RequestRevive. While true,
        /// Update adds Time.deltaTime to m_deadthtime each frame. Once that exceeds
        /// m_deadthmaxtime, which comes from the map's finish_time, it quits through the result
        /// panel and clears the flag.
        /// </summary>
        private bool m_Isdeadedgoddess;
        private float m_deadthtime;
        private float m_deadthmaxtime;

        /// <summary>
        /// Real-time stamp of the last cooldown-counted teleport. It is read against
        /// Time.realtimeSinceStartup, so a paused or scaled game clock does not stretch the
        /// 2-second cooldown.
        /// </summary>
        private float m_lastTriggerTeleportTime;
        private const float ms_teleportCD = 2.0f;

        private static List<LookInfoNpc> tempNpcList;
        private static float expLastTime = 0.0f;
        private static int expLastNum = 0;


        #region LocalPlayer

        /// <summary>
        /// Map PK mode, read from the map config's pkflag in LoadSceneFlag. It stays at its
        /// previous value when the config is missing.
        /// </summary>
        public TMapPKFlag PKFlag { get { return m_pkFlag; } }

        private TMapPKFlag m_pkFlag;

        /// <summary>
        /// A cached dead message is acted on only once its timestamp is more than 3 seconds old in
        /// Time.time.
        /// </summary>
        private const float MaxDelayDeadTime = 3.0f;
        /// <summary>
        /// A pet check entry is examined only once its timestamp is more than 60 seconds old.
        /// </summary>
        private const float PetCheckTime = 60.0f;

        /// <summary>
        /// The pet and dead-message flushes are throttled by these accumulators. Each adds the
        /// frame dt and fires when it reaches its interval, 60 and 2 seconds, and then resets to 0.
        /// </summary>
        private const float m_petCheckIntervalTime = 60.0f;
        private float m_petCheckCurrentTime = 0.0f;
        private const float m_deadIntervalTime = 2.0f;
        private float m_deadCurrentTime = 0.0f;
        /// <summary>
        /// Queues a pet for host monitoring, stamped with the current Time.time, so it is first
        /// examined by the first pet-check tick after it is 60 seconds old. There is no duplicate
        /// check here, so inserting the same pet code twice yields two independent entries.
        /// </summary>
        public void InsertPetCheckCaches(ulong petCode)
        {
            CachePetCheck checkrace = new CachePetCheck();
            checkrace.m_petCode = petCode;
            checkrace.m_timestamp = Time.time;
            checkrace.m_lastNoHostMark = false;
            m_petCheckCaches.AddLast(checkrace);
        }

        /// <summary>
        /// Returns the first dead-message entry, in insertion order, that is not marked deleted and
        /// is for the given actor code. With skipFake set, entries flagged fake are passed over, so
        /// a later real entry for the same actor can be returned instead. The method returns null
        /// when nothing matches.
        /// </summary>
        public CacheDeadMsg GetCacheDeadMsg(ulong code, bool skipFake = false)
        {
            if (m_deadCaches.Count > 0)
            {
                LinkedListNode<CacheDeadMsg> node = m_deadCaches.First;
                while (node != null)
                {
                    if (!node.Value.deleted)
                    {
                        GS2U_Dead deadInfo = node.Value.m_msg;
                        if (deadInfo != null && deadInfo.m_deadActorCode == code)
                        {
                            if (skipFake && node.Value.fake == true)
                            {
                                node = node.Next;
                                continue;
                            }

                            return node.Value;
                        }
                    }

                    node = node.Next;
                }
            }

            return null;
        }

        #endregion

        #region Dead Zone Check

        private float m_lastDeadZoneCheckTime;
        private float m_deadZoneCheckTimer;

        #endregion
        public static float cameraShakeGlobalPowerScale = 1.0f;

        #region FarDis MsgHandle

        /// <summary>
        /// Counts consecutive position reports for one far-away character. A different code
        /// restarts the count at 1 and the keep timer at 0. A repeat of the same code only
        /// increments the count. The position is always overwritten with the newest report. For
        /// example, five reports for code A make the count 5, and the next HandFarDistanceCode
        /// snaps A to the fifth position.
        /// </summary>
        public void SetFarDisCode(ulong code, float x, float y)
        {
            if (code != m_farDisCode)
            {
                m_farDisCode = code;
                m_farDisCount = 1;
                m_farDisTime = 0;
            }
            else
            {
                ++m_farDisCount;
            }

            m_farDisPos.x = x;
            m_farDisPos.y = y;
        }
        private ulong m_farDisCode = 0;
        /// <summary>
        /// Reports needed before the snap happens.
        /// </summary>
        private const uint m_farDisMaxCount = 5;
        private uint m_farDisCount = 0;
        /// <summary>
        /// Seconds after which pending far-distance data is discarded, even if fewer than
        /// m_farDisMaxCount reports arrived.
        /// </summary>
        private const float m_farDisKeepTime = 50;
        private float m_farDisTime = 0;

        #endregion

        /// <summary>
        /// Remaining cooldown in seconds, clamped to [0, 2]. For example, a teleport stamped at
        /// 10.0 read at 11.5 gives 2 - 1.5 = 0.5, and read at 13.0 gives -1 clamped to 0.
        /// </summary>
        public float teleportCD_remainTime
        {
            get
            {
                return Mathf.Clamp(Scene.ms_teleportCD - (Time.realtimeSinceStartup - m_lastTriggerTeleportTime), 0.0f, Scene.ms_teleportCD);
            }
        }

        public bool isTeleportCDing
        {
            get
            {
                return teleportCD_remainTime > 0.0f;
            }
        }

        public bool markToHackLocalPlayerMove { get; set; }

        public TurnBasedMultiplayerController turnbasedMultiController { get { return m_turnbasedmultiplayerController; } }

        /// <summary>
        /// Hands out the live list itself, not a copy. Callers that add or remove nodes change what
        /// OnHandleDeadCache processes.
        /// </summary>
        public LinkedList<CacheDeadlyMsg> deadlyMsgCaches
        {
            get { return m_deadlyMsgCaches; }
        }

        /// <summary>
        /// Also the live list. Entries marked deleted stay in it until the next OnHandleDeadCache
        /// pass removes them.
        /// </summary>
        public LinkedList<CacheDeadMsg> deadCaches
        {
            get { return m_deadCaches; }
        }

        #region Camera

        /// <summary>
        /// Shows or hides the whole camera controller object. This does nothing when no
        /// CameraControl instance exists, and so does CloseMainCanera below.
        /// </summary>
        public void OpenMainCanera()
        {
            if (CameraControl.Instance != null)
            {
                CameraControl.Instance.gameObject.SetActive(true);
            }
        }

        public void CloseMainCanera()
        {
            if (CameraControl.Instance != null)
            {
                CameraControl.Instance.gameObject.SetActive(false);
            }
        }

        #endregion

        #region  Function Defines

        /// <summary>
        /// Subscribed in OnCreate and removed in UnregisterGameEventHandler from OnDestroy. The two
        /// lists must stay in step, or a destroyed scene keeps receiving signals.
        /// </summary>
        private void RegisterGameEventHandler()
        {
            Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
            Sig.mission.slot_EnterPlanesInstance += OnEnterPlanesInstance;
        }

        private void UnregisterGameEventHandler()
        {
            Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
            Sig.mission.slot_EnterPlanesInstance -= OnEnterPlanesInstance;
        }

        /// <summary>
        /// Returns 0 when no local player can be resolved, so callers can compare against 0 instead
        /// of checking for null.
        /// </summary>
        public ulong GetLocalPlayerCode()
        {
            LocalPlayer lp = GetLocalPlayer();
            if (lp == null)
                return 0;

            return lp.code;
        }

        /// <summary>
        /// The base result is cast with as, so anything that is not a LocalPlayer leaves the cache
        /// null. The next call then tries the base scene again.
        /// </summary>
        public LocalPlayer GetLocalPlayer()
        {
            if (m_localPlayer == null || m_localPlayer.code == 0)
            {
                m_localPlayer = base.GetLocalPlayer() as LocalPlayer;
            }

            return m_localPlayer;
        }

        /// <summary>
        /// Calling it with no argument clears the cache and forces the next GetLocalPlayer to
        /// refetch.
        /// </summary>
        public void SetLocalPlayer(LocalPlayer lp = null)
        {
            m_localPlayer = lp;
        }

        public void PrintMapInfo()
        {
            Cfgmapsetting mapInfo = Cfgmapsetting.Get(mapId);
        }

        protected void LoadSceneFlag()
        {
            Cfgmapsetting mapInfo = Cfgmapsetting.Get(mapId);
            if (mapInfo != null)
                m_pkFlag = (TMapPKFlag)mapInfo.pkflag;
        }

        /// <summary>
        /// Adds the ripple and dying effects disabled, so that later code, such as AddRippleEffect,
        /// can switch them on. The camera shaker is kept in a field. When camera is null none of
        /// this runs and m_cameraShaker keeps its previous value.
        /// </summary>
        protected void LoadScreenEffects()
        {
            if (camera != null)
            {
                // Ripple effect
                UnityUtils.RequireComponent<RippleGen>(camera.gameObject).enabled = false;

                // Dying effect
                UnityUtils.RequireComponent<DyingEffect>(camera.gameObject).enabled = false;

                // Camera shake effect
                m_cameraShaker = UnityUtils.RequireComponent<VFXCameraShaker>(camera.gameObject);
            }
        }

        /// <summary>
        /// The ripple direction is set only when the ripple is not already running. A second call
        /// during an active ripple keeps the first direction, but the matching planes-in or
        /// planes-out sound still plays each time.
        /// </summary>
        public void AddRippleEffect(bool isIn)
        {
            Camera cam = this.camera;
            RippleGen ripple = UnityUtils.RequireComponent<RippleGen>(cam.gameObject);
            if (ripple.enabled == false)
            {
                ripple.m_type = isIn ? RippleGen.Type.In : RippleGen.Type.Out;
                ripple.enabled = true;
            }

            if (isIn)
            {
                EventSound.play(EventSound.TEvent.PlanesIn);
            }
            else
            {
                EventSound.play(EventSound.TEvent.PlanesOut);
            }
        }

        /// <summary>
        /// Finds the scene_effect object by its path. If it is missing, it reuses or creates
        /// SceneRoot and creates scene_effect under it. After this branch vfx_root always refers to
        /// an object. The SceneVFXRoot component is then activated and given the current
        /// sceneVFXLOD. m_sceneVFXRoot is reset first so a failed lookup cannot leave the previous
        /// scene's root in place.
        /// </summary>
        protected void LoadVFXController()
        {
            m_sceneVFXRoot = null;

            GameObject vfx_root = GameObject.Find(SceneVFXRootPath);
            if (vfx_root == null)
            {
                GameObject scene_root = GameObject.Find(SceneRootPath);
                if (scene_root == null)
                {
                    scene_root = new GameObject(SceneRootPath);
                }

                vfx_root = new GameObject(SceneVFXRootName) { transform = { parent = scene_root.transform } };
            }

            if (vfx_root != null)
            {
                m_sceneVFXRoot = UnityUtils.RequireComponent<SceneVFXRoot>(vfx_root);
                if (m_sceneVFXRoot != null)
                {
                    m_sceneVFXRoot.gameObject.SetActive(true);
                    m_sceneVFXRoot.SetLOD((int)sceneVFXLOD);
                }
            }
        }

        /// <summary>
        /// Lighter path than OnCreate: it reloads music with false, reapplies the PK flag and
        /// retargets the camera. It does not register handlers or rebuild effects.
        /// </summary>
        protected override bool OnReCreate()
        {
            LoadMusicAndAmbient(false);

            LoadSceneFlag();

            SetCameraTarget(GetLocalPlayer());

            return true;
        }

        /// <summary>
        /// Camera yaw comes from the map itself when it is a personal city or has no Belongto
        /// parent. Otherwise the yaw comes from the parent map and the yaw movement from the map
        /// itself. For example, a map with Belongto 7 takes cam_yaw from map 7 but keeps its own
        /// cam_yawmove. A missing parent is logged and leaves both values at 0.
        /// CameraControl.Instance is used without a null check, so it must exist before OnCreate.
        /// </summary>
        protected void LoadCameraSettings()
        {
            Cfgmapsetting mapInfo = Cfgmapsetting.Get(mapId);

            // 场景有绑定，优先绑定场景的, 比如采集场景
            float horizonCamRot = 0.0f, verticalCamRotDelta = 0.0f;
            if (mapInfo != null)
            {
                if (mapInfo.GetMapType() == TMapType.PersonalCity || mapInfo.Belongto == 0)
                {
                    horizonCamRot = mapInfo.cam_yaw;
                    verticalCamRotDelta = mapInfo.cam_yawmove;
                }
                else
                {
                    Cfgmapsetting belonger = Cfgmapsetting.Get(mapInfo.Belongto);
                    if (belonger != null)
                    {
                        horizonCamRot = belonger.cam_yaw;
                        verticalCamRotDelta = mapInfo.cam_yawmove;
                    }
                    else
                    {
                        ULogFile.sharedInstance.LogError("MapSetting config Belongto has Error! MapID = " + mapInfo.id.ToString());
                    }
                }
            }

            CameraControl.Instance.InitializeFromConfig(horizonCamRot, true, verticalCamRotDelta);
            SetCameraTarget(GetLocalPlayer());
        }

        /// <summary>
        /// Order matters. Handlers are registered before anything else loads, camera settings come
        /// before music and effects, and EnterScene is sent to every entity only after all scene
        /// pieces are loaded, so entity handlers can rely on them.
        /// </summary>
        protected override bool OnCreate()
        {
            m_scriptBank = new LuaThreadBank();

            RegisterGameEventHandler();

            RegisterNetMessageHandler();

            LoadCameraSettings();

            LoadMusicAndAmbient(true);

            LoadSceneFlag();

            LoadCutscene();

            LoadTurnBasedMultiplayer();

            LoadScreenEffects();

            LoadVFXController();

            Message enterSceneMsg = new Message();
            enterSceneMsg.msgId = MessageId.EnterScene;
            this.entities.ForEach((ulong key, Entity value) =>
            {
                value.HandleGameMessage(enterSceneMsg);
            });

            return true;
        }

        /// <summary>
        /// Tears down what OnCreate set up: it closes the Lua bank, disposes the message
        /// registration, drops UI network handlers and unsubscribes game events. Fields are nulled
        /// so a second call skips the close and dispose steps.
        /// </summary>
        protected override void OnDestroy()
        {
            m_localPlayer = null;

            if (m_scriptBank != null)
            {
                m_scriptBank.Close();
                m_scriptBank = null;
            }

            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

            Singleton<PanelLogicManager>.Instance.DisposeUINetMsg();

            // Note: All child objects in SceneRoot is initialized from editor
            //       so we do not destroy anything.
            m_curSceneRoot = null;

            UnregisterGameEventHandler();
        }

        /// <summary>
        /// Reacts only to a GroupID attribute change on the local player. It reads the current
        /// PlaneID property and does not use the passed value.
        /// </summary>
        public void ChangeMapPanleID(Character owner, RolebaseAttribute type, ulong value)
        {
            if (owner.IsLocalPlayer() && null != owner.props && type == RolebaseAttribute.GroupID)
            {
                int planeID = owner.props.GetBaseProp<int>(RolebaseAttribute.PlaneID);
                ChangePlane(planeID);
            }
        }

        /// <summary>
        /// Plane id 0 means leaving a plane. The target is the map saved in
        /// LPersistentData.preMapId, which is cleared as it is read. A non-zero id is the plane map
        /// to enter, and the current map is saved as the return point unless the current map is
        /// already a plane. That keeps the original map across plane-to-plane hops. For example,
        /// from map 100 entering plane 900 saves 100, and leaving with 0 goes back to 100 and
        /// resets the saved value to 0.
        /// </summary>
        protected void ChangePlane(int planeId)
        {
            // If u change planes, group i should be (id,to 0) or (0, to id).
            if (this.entities != null)
            {
                LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
                if (localPlayer != null && null != localPlayer.props)
                {
                    Database.Cfgmapsetting curMapSetting = Database.Cfgmapsetting.Get(this.mapId);
                    int toMapId = planeId;
                    // With nothing saved, toMapId stays 0, so the config lookup below finds no
                    // distinct target and no map change is started.
                    if (planeId == 0)
                    {
                        int prevMapId = LPersistentData.preMapId;
                        LPersistentData.preMapId = 0;
                        if (prevMapId != 0)
                            toMapId = prevMapId;
                    }
                    else
                    {
                        if (curMapSetting.GetMapType() != Database.TMapType.Planes)
                            LPersistentData.preMapId = this.mapId;
                    }

                    Database.Cfgmapsetting toMapInfo = Database.Cfgmapsetting.Get(toMapId);

                    // Leaving or entering from a duel plane ends the duel: both duelists get the
                    // same HP messages and the local duel code is cancelled, before any map
                    // switch.
                    if (Database.MapUtil.MapIsDuelPlanes(curMapSetting))
                    {
                        localPlayer.props.EmitHpMesg(int.MaxValue);
                        localPlayer.props.EmitHpPerMesg(200);

                        Character duelTarget = Find<Character>(localPlayer.props.DuelCode);
                        if (duelTarget != null && duelTarget.props != null)
                        {
                            duelTarget.props.EmitHpMesg(int.MaxValue);
                            duelTarget.props.EmitHpPerMesg(200);
                        }

                        localPlayer.props.CanelDuelCode();
                    }


                    // Switches only when the target config exists and differs from the current
                    // map. Ordinary maps use OnChangeMap directly. Plane transitions try
                    // OnEnterOrExitPlanes first and fall back to OnChangeMap when it returns
                    // false. ChangeMap is signalled in either case.
                    if (toMapInfo != null && toMapInfo.id != mapId)
                    {
                        float toX = localPlayer.position2d.x;
                        float toY = localPlayer.position2d.y;

                        if (toMapInfo.GetMapType() != Database.TMapType.Planes && curMapSetting.GetMapType() != Database.TMapType.Planes)
                        {
                            OnChangeMap(curMapSetting, toMapInfo, toX, toY);
                        }
                        else
                        {
                            if (!OnEnterOrExitPlanes(toMapInfo, curMapSetting, toX, toY))
                            {
                                OnChangeMap(curMapSetting, toMapInfo, toX, toY); // switch planes error
                            }
                        }

                        Sig.scene.emit_ChangeMap(toMapInfo);
                    }
                }
            }
            // The rift prompt follows planeId even when no local player or entity table was
            // available above.
            if (planeId != 0)
                RiftPromptPanel.Open(planeId);
            else
                RiftPromptPanel.Close();
        }

        /// <summary>
        /// Handled messages return false after the switch. Unrecognised ids return whatever the
        /// base scene decides.
        /// </summary>
        protected override bool OnGameMessage(Message msg)
        {
            MessageId msgId = msg.msgId;
            switch (msgId)
            {
                case MessageId.LaunchScript:
                    {
                        string scriptName = msg.Read<string>();
                        RunScript(scriptName);
                    }
                    break;
                case MessageId.PlayAnimation:
                    {
                        ULogFile.sharedInstance.Log("MessageId.PlayAnimation");
                        string entityName = msg.Read<string>();
                        string animName = msg.Read<string>();

                        Trigger_PlayAnimation(entityName, animName);
                    }
                    break;
                case MessageId.Teleport:
                    {
                        Cfgmapsetting curMapInfo = Cfgmapsetting.Get(this.mapId);
                        // Teleport is processed only on maps whose config type and subtype pass
                        // this check. On other maps the message payload is not read at all.
                        if (curMapInfo.type == 0 || (curMapInfo.type == 3 && curMapInfo.subtype == 19))
                        {
                            ULogFile.sharedInstance.Log("MessageId.Teleport");
                            string toMapName = msg.Read<string>();           // mapname(for templete by name)
                            string wayPointName = msg.Read<string>();        // waypoint name
                            int toMapId = msg.Read<int>();                   // mapid(for templete by id)
                            int consumItem = msg.Read<int>();                // first consume item (this time no use, for out of review)
                            // Only teleports with no consumed item count toward the cooldown. Such
                            // a teleport inside the 2-second window is dropped, and otherwise it
                            // restamps the cooldown time. Item teleports bypass both steps.
                            if (consumItem == 0)
                            {
                                if (isTeleportCDing)
                                {
                                    break;
                                }

                                m_lastTriggerTeleportTime = Time.realtimeSinceStartup;
                            }

                            Cfgmapsetting mapInfo = null;

                            // templete by name
                            if (toMapId == 0)
                            {
                                if (this.name != toMapName)
                                {
                                    mapInfo = Cfgmapsetting.Get(toMapName);
                                }
                            }
                            else   // templete by id
                            {
                                if (this.mapId != toMapId)
                                {
                                    mapInfo = Cfgmapsetting.Get(toMapId);
                                }
                            }

                            if (mapInfo != null)
                            {
                                if (ResourcePatch.CheckSceneAssetFile(mapInfo.id, mapInfo.GetLevelName()))
                                {
                                    // Offline mode changes the tick scene's game state directly,
                                    // with no server round trip. A shared res1 resource selects
                                    // the lighter same-resource loading state. Network handlers
                                    // are closed only if the state change succeeded.
                                    if (Global.OffLineMode)
                                    {
                                        LoadingArgs resLoadArg = new LoadingArgs();
                                        resLoadArg.mapSetting = mapInfo;
                                        resLoadArg.wayPointName = wayPointName;
                                        bool isSameResScene = curMapInfo.res1 == mapInfo.res1;
                                        bool isSwitchScenesSuccess = false;
                                        // As the online change of map: a shared resource goes
                                        // to SameResSceneLoading, a different one to
                                        // SceneLoading.
                                        if (isSameResScene)
                                        {
                                            isSwitchScenesSuccess = GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(GameStateId.SameResSceneLoading, resLoadArg);
                                        }
                                        else
                                        {
                                            isSwitchScenesSuccess = GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(GameStateId.SceneLoading, resLoadArg);
                                        }
                                        if (isSwitchScenesSuccess)
                                            CloseAllNetMessageHandlers();
                                    }
                                    else
                                    {
                                        if (Global.LoadMode == BrameroResources.GAMELOADMODE.BUNDLELOAD)
                                        {
                                            NetChangeMap(mapInfo, wayPointName);
                                        }
                                        else
                                        {
                                            // Outside bundle mode, the scene package path is
                                            // checked through the update system. The map change is
                                            // requested from its callback, using the captured map
                                            // config.
                                            string path = FileUtils.GetAssetRoot() + "/ab/scenes/output/" + mapInfo.GetLevelName() + ".upg";
                                            var sceneMapInfo = mapInfo;
                                            UpdateSystem.Instance.CheckSceneResExist(mapInfo.id, path, () =>
                                            {
                                                NetChangeMap(sceneMapInfo, wayPointName);
                                            });
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ULogFile.sharedInstance.LogError("mapInfo not found-> mapid{0}, mapname:{1} ", this.mapId, toMapName);
                            }
                        }
                    }
                    break;
                case MessageId.RequestRevive:
                    {
                        // Panel choice is ordered: the special map first, then king war, then
                        // disordered world, then the general revival panel. The general panel
                        // opens only when a revive type other than none is configured, and its
                        // flag is true for guild PVP or experience copy maps.
                        Cfgmapsetting curMapInfo = Cfgmapsetting.Get(this.mapId);
                        if (curMapInfo != null)
                        {
                            // 巨神兽关卡,弹出巨神兽副本结算面板
                            if(curMapInfo.id == 506)
                            {
                                m_deadthmaxtime = curMapInfo.finish_time;
                                m_Isdeadedgoddess = true;
                                GoddessCopyResultPanel.Open();
                            }
                            else if (Singleton<DailyManager>.Instance.IsBattlekingWarWorld(curMapInfo))
                            {
                                KingWarDeadPanel.Open();
                            }
                            else if (Singleton<DailyManager>.Instance.IsDisorderedWorld(curMapInfo))
                            {
                                DisorderedWorldRevivalPanel.Open();
                            }
                            else
                            {
                                GameSettingData.PlayerDeadAndReviveData reviveData = Singleton<GameSettingData>.Instance.playerReviveData;
                                if (reviveData != null && reviveData.m_revivaType != (uint)GameSettingData.PlayerDeadAndReviveData.RevivaType.none)
                                {
                                    RevivalPanel.Open(MapUtil.MapIsGuildPVP(curMapInfo) || Singleton<DailyManager>.Instance.IsexperienceCopyMap(curMapInfo));
                                }
                            }
                        }
                        // The killer name and race are read whether or not a map config was found,
                        // so the payload is always consumed. The chat line uses the current game
                        // time formatted as HH:mm.
                        string killName = Cfgserverstrings.Localize(msg.Read<string>());
                        uint killRace = msg.Read<uint>();
                        Singleton<ChatManager>.Instance.SystemMsg(string.Format(Locale.TextManager.GetText_S(Locale.TextDef.role_dead), killName, GameTime.GetCurDateTime.ToString("HH:mm")));
                    }
                    break;
                default:
                    {
                        return base.OnGameMessage(msg);
                    }
            }
            return false;
        }

        /// <summary>
        /// Sends the enter request only when the map config exists, its scene asset passes the
        /// patch check and the id is non-zero. The id is narrowed to ushort, so only ids up to
        /// 65535 survive unchanged.
        /// </summary>
        protected void EnterCopyMapPrompt(int mapId)
        {
            Cfgmapsetting mapInfo = Cfgmapsetting.Get(mapId);
            if (mapInfo != null && ResourcePatch.CheckSceneAssetFile(mapInfo.id, mapInfo.GetLevelName()) && mapId != 0)
            {
                Network.Messages.U2GS_EnterCopyMap req = new Network.Messages.U2GS_EnterCopyMap();
                req.m_copyMapID = (ushort)mapId;
                Networker.Instance.SendMessage(req);
                ULogFile.sharedInstance.Log(" Request U2GS_EnterCopyMap");
            }
        }

        /// <summary>
        /// Replays time missed in the background. Lua scripts receive the whole gap at once. A
        /// zero-length base update then lets entity action queues be updated with 0, and queued
        /// commands other than BeatFly, Attack, Cast, Replace, BeatBack, Drag and PickUp are
        /// finished and discarded so stale movement-type actions do not replay. Pet checks are not
        /// run during this catch-up.
        /// </summary>
        private void HandleActiveFromBackground(float readDeltaTime)
        {
            ULogFile.sharedInstance.Log("HandleActiveFromBackground: catch delta time = {0}, Time.deltaTime = {1}", readDeltaTime, Time.deltaTime);

            float deltaTime = readDeltaTime;

            // Update luabank
            if (m_scriptBank != null)
            {
                int dtms = (int)(deltaTime * 1000);
                m_scriptBank.RunScript(dtms);
            }

            // Update netmsg
            float deltaTimeAcc = deltaTime;
            float thisTime = 0;
            base.Update(0);

            this.entities.ForEach((ulong code, Entity e) =>
            {
                ActionCmdController ctrl = e.actionCmdController;
                if (ctrl != null)
                {
                    ctrl.Update(0);
                    int actionNum = ctrl.GetActionNum();
                    if (actionNum > 0)
                    {
                        ctrl.Discard((ActionCmdInstance arg) =>
                        {
                            ActionCmdId id = ActionCmdEx.GetId(arg.m_cmd);
                            if (id != ActionCmdId.BeatFly && id != ActionCmdId.Attack && id != ActionCmdId.Cast && id != ActionCmdId.Replace && id != ActionCmdId.BeatBack && id != ActionCmdId.Drag && id != ActionCmdId.PickUp)
                            {
                                arg.Finish();

                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        });
                    }
                }
            });

            // Splits the gap into slices of at most 0.25 seconds. For example, 0.6 seconds runs as
            // 0.25, 0.25 and 0.1. Each slice drives the networker, the scene, the dead cache and
            // the deferred removals, so timers see bounded steps instead of one large jump.
            while (deltaTimeAcc > 0)
            {
                if (deltaTimeAcc > 0.25f)
                {
                    deltaTimeAcc -= 0.25f;
                    thisTime = 0.25f;
                }
                else
                {
                    thisTime = deltaTimeAcc;
                    deltaTimeAcc = 0;
                }

                Networker.sharedInstance.Update(thisTime);

                // update scene
                base.Update(thisTime);

                //clear dead cache. parm srv's disappear msg.
                OnHandleDeadCache(thisTime);

                //update defer-removed cache.
                m_defferRemoveCache.Tick(thisTime, PostHandle_GS2U_BroadcastDisapear);
            }
        }

        private float m_deltaTimeActiveFromBG = 0;
        /// <summary>
        /// Stores the background gap. The next Update consumes it once and resets it to 0 before
        /// the replay, and a zero or negative value triggers nothing.
        /// </summary>
        public void MarkActiveFromBackground(float dt)
        {
            m_deltaTimeActiveFromBG = dt;
        }

        private const float _lodRangeSq = 100.0f;

        private int m_curNRPRoleCount = 0;
        private int m_curRPRoleCount = 0;

        private bool m_roleLODUpdateColddownInfoDirty = false;

        //Sorting buffer to avoid GC 
        private static List<Entity> _sortingBuffer_rp = new List<Entity>(50);
        private static List<Entity> _sortingBuffer_nrp = new List<Entity>(50);
        private static int _maxRPLODUpdateCount = 2;

        private static float _lastCheckTime = 0.0f;
        private static int _maxNoneRemotePlayerNum = 20;
        private static int _maxRemotePlayerNum = 30;



        private static int _sceneVFXLOD = 2;

        private const float MinVFXLODDownTriggerFPS = 15.0f;
        private const float MaxVFXLODUpTriggerFPS = 25.0f;
        private const float MaxVFXLODFadeTime = 4.0f;
        private const float MinVFXLODFadeInterval = 5.0f;

        private float m_curVFXLODFadeTime = 0;
        private float m_curVFXLODFadeTotalTime = 0;
        private float m_lastVFXLODFadeTime = 0;


        /// <summary>
        /// Per-frame order: the special-map death timer, then any background catch-up, then Lua
        /// scripts, then the base scene update, then the dead and pet caches. After those come
        /// turn-based play, LOD, the dead-zone check, deferred removals and far-distance snapping.
        /// Caches are flushed after base.Update so they see entities updated this frame.
        /// </summary>
        public override void Update(float dt)
        {
            if (m_Isdeadedgoddess)
            {
                if (m_deadthtime > m_deadthmaxtime)
                {
                    UIManager.Instance.FindUISceneByType<GoddessCopyResultPanel>(false).QuitGoddessCFCopy(new GameObject());
                    m_Isdeadedgoddess = false;
                }
                m_deadthtime += Time.deltaTime;
            }
            
            if (m_deltaTimeActiveFromBG > 0f)
            {
                float deltaFromBG = m_deltaTimeActiveFromBG;

                m_deltaTimeActiveFromBG = 0;

                ULogFile.sharedInstance.Log(string.Format("HandleActiveFromBackground, deltaTime: {0}", deltaFromBG));

                if (deltaFromBG > 0f)
                    HandleActiveFromBackground(deltaFromBG);
            }

            if (m_scriptBank != null)
            {
                // Time is truncated to whole milliseconds, so a 16.6 ms frame passes 16.
                int dtms = (int)(dt * 1000);
                m_scriptBank.RunScript(dtms);
            }

            base.Update(dt);

            OnHandleDeadCache(dt);
            OnHandlePetCheckCache(dt);

            if (m_turnbasedmultiplayerController != null && m_turnbasedmultiplayerController.initialized)
            {
                m_turnbasedmultiplayerController.Tick(dt);
            }

            ReflushSelfLODLevel(false);

            ReflushVFXLODLevel();

            DeadZoneCheck();

            // Uses the cached static delegate, so no new delegate is made from the method group
            // each frame.
            m_defferRemoveCache.Tick(dt, PostHandle_GS2U_BroadcastDisapear_Action);

            HandFarDistanceCode(dt);
        }
        /// <summary>
        /// Once m_farDisMaxCount reports have arrived for one code, a non-local character still
        /// away from the last reported point is placed there by a ground ray cast, and the data is
        /// cleared. The 50-second limit clears the data independently. The timer is advanced after
        /// both checks.
        /// </summary>
        private void HandFarDistanceCode(float dt)
        {
            if (m_farDisCode != 0)
            {
                if (m_farDisCount >= m_farDisMaxCount)
                {
                    Character srv = this.Find<Character>(m_farDisCode);
                    if (srv != null && (!srv.IsLocal()) && srv.position2d != m_farDisPos)
                    {
                        srv.RayCastToGroundXOZ(m_farDisPos);
                    }

                    ClearFarDisData();
                }

                if (m_farDisTime >= m_farDisKeepTime)
                {
                    ClearFarDisData();
                }

                m_farDisTime += dt;
            }
        }

        private void ClearFarDisData()
        {
            m_farDisPos = Vector2.zero;
            m_farDisCode = 0;
            m_farDisCount = 0;
            m_farDisTime = 0;
        }

        /// <summary>
        /// Marks every live entry for the code as deleted, whatever its life index, but returns
        /// only the last entry whose life index matches, or null. Nodes stay in the list until the
        /// next OnHandleDeadCache pass removes them.
        /// </summary>
        public CacheDeadMsg DeleteDeadCache(ulong code, int lifeIndex)
        {
            LinkedListNode<CacheDeadMsg> node = deadCaches.First, next;
            CacheDeadMsg msg1 = null;
            while (node != null)
            {
                next = node.Next;
                if (node.Value.m_msg != null && node.Value.m_msg.m_deadActorCode == code && !node.Value.deleted)
                {
                    node.Value.deleted = true;
                    if (node.Value.m_lifeIndex == lifeIndex)
                    {
                        msg1 = node.Value;
                    }
                }

                node = next;
            }
            return msg1;
        }

        /// <summary>
        /// Every 2 seconds of accumulated dt, deleted dead entries are removed. Live entries older
        /// than 3 seconds fire OnDeadResponse on their character only when the life indices still
        /// match, and a mismatch is logged. Such an entry is removed even when its character is
        /// gone. Exceptions are logged per entry so one failure does not stop the pass.
        /// </summary>
        private void OnHandleDeadCache(float dt)
        {
            m_deadCurrentTime += dt;
            if (m_deadCurrentTime >= m_deadIntervalTime)
            {
                LinkedList<CacheDeadMsg> msgs = deadCaches;
                // Dead message
                var deadNode = deadCaches.First;
                while (deadNode != null)
                {
                    var nextNode = deadNode.Next;
                    if (!deadNode.Value.deleted)
                    {
                        if (deadNode.Value.m_timestamp + MaxDelayDeadTime < Time.time)
                        {
                            if (deadNode.Value.m_msg != null)
                            {
                                Character cr = this.entities.Find(deadNode.Value.m_msg.m_deadActorCode) as Character;
                                if (cr != null)
                                {
                                    try
                                    {
                                        if (deadNode.Value.m_lifeIndex == cr.lifeIndex)
                                        {
                                            cr.OnDeadResponse();
                                        }
                                        else
                                        {
                                            ULogFile.sharedInstance.Log("dead message is out of date, msg.life = {0}, role.life = {1}", deadNode.Value.m_lifeIndex, cr.lifeIndex);
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        ULogFile.sharedInstance.LogException(ex);
                                    }
                                }
                                msgs.Remove(deadNode);
                            }
                        }
                    }
                    else
                    {
                        msgs.Remove(deadNode);
                    }
                    deadNode = nextNode;
                }
                // Deadly message
                try
                {
                    LinkedListNode<CacheDeadlyMsg> node = deadlyMsgCaches.First;
                    while (node != null)
                    {
                        Character cr = this.entities.Find(node.Value.m_deadCode) as Character;
                        if (cr != null)
                        {
                            try
                            {
                                if (node.Value.m_lifeIndex == cr.lifeIndex)
                                {
                                    cr.OnDeadResponse();
                                }
                                else
                                {
                                    ULogFile.sharedInstance.Log("dead message is out of date, msg.life = {0}, role.life = {1}", node.Value.m_lifeIndex, cr.lifeIndex);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                ULogFile.sharedInstance.LogException(ex);
                            }
                        }

                        node = node.Next;
                    }
                }
                finally
                {
                    deadlyMsgCaches.Clear();
                }

                m_deadCurrentTime = 0.0f;
            }
        }

        /// <summary>
        /// Each pet entry that has waited 60 seconds is examined once per pass. An entry whose pet
        /// is gone is removed. An entry whose pet has a host has its marks reset. A hostless pet is
        /// marked on the first examination, along with its position. On a later examination it
        /// reports disappearance to the server if the pet has not moved or was already given one
        /// extra round.
        /// </summary>
        public void OnHandlePetCheckCache(float dt)
        {
            m_petCheckCurrentTime += dt;

            if (m_petCheckCurrentTime >= m_petCheckIntervalTime)
            {
                LinkedList<CachePetCheck> caches = m_petCheckCaches;
                LinkedListNode<CachePetCheck> checkNode = caches.First;
                while (checkNode != null)
                {
                    LinkedListNode<CachePetCheck> nextCheckNode = checkNode.Next;
                    if (checkNode.Value.m_timestamp + PetCheckTime < Time.time)
                    {
                        Pet pet = this.Find<Pet>(checkNode.Value.m_petCode);
                        if (pet != null)
                        {
                            if (pet.hostEntity != null)
                            {
                                checkNode.Value.m_lastNoHostMark = false;
                                checkNode.Value.m_cacheMsgOnce = false;
                            }
                            else
                            {
                                // For example, the first pass marks the pet. If the pet has moved
                                // by the second pass, m_cacheMsgOnce is set. The third pass then
                                // sends U2GS_PetDisapear regardless of position, and the marks
                                // reset.
                                if (checkNode.Value.m_lastNoHostMark)
                                {
                                    if ((pet.skin != null && pet.skin.root != null && pet.position == checkNode.Value.m_lasetPostion) || checkNode.Value.m_cacheMsgOnce)
                                    {
                                        U2GS_PetDisapear msg = new U2GS_PetDisapear();
                                        msg.m_code = pet.code;
                                        Networker.Instance.SendMessage(msg);
                                        checkNode.Value.m_lastNoHostMark = false;
                                        checkNode.Value.m_cacheMsgOnce = false;
                                    }
                                    else
                                    {
                                        checkNode.Value.m_cacheMsgOnce = true;
                                    }
                                }
                                else
                                {
                                    checkNode.Value.m_lastNoHostMark = true;
                                    if (pet.skin != null && pet.skin.root != null)
                                    {
                                        checkNode.Value.m_lasetPostion = pet.position;
                                    }
                                    checkNode.Value.m_cacheMsgOnce = false;
                                }
                            }
                        }
                        else
                        {
                            caches.Remove(checkNode);
                        }

                        // Restamping the entry makes it wait another 60 seconds before its next
                        // examination.
                        checkNode.Value.m_timestamp = Time.time;
                    }
                    checkNode = nextCheckNode;
                }
                m_petCheckCurrentTime = 0.0f;
            }
        }

        /// <summary>
        /// Code 0 returns null. Otherwise the first live dead entry for the code is marked deleted
        /// and its message returned, and the first live deadly entry for the code is also marked.
        /// Only one entry per list is affected.
        /// </summary>
        public GS2U_Dead GetKillerAndMarkDeadCacheInvalid(ulong code)
        {
            GS2U_Dead tempdead = null;
            if (code != 0)
            {
                LinkedList<CacheDeadMsg> msgs = deadCaches;
                if (msgs != null)
                {
                    LinkedListNode<CacheDeadMsg> node = msgs.First;
                    while (node != null)
                    {
                        if (node.Value != null && !node.Value.deleted && node.Value.m_msg != null && node.Value.m_msg.m_deadActorCode == code)
                        {
                            tempdead = node.Value.m_msg;
                            node.Value.MakeDelete();
                            break;
                        }
                        node = node.Next;
                    }
                }

                if (deadlyMsgCaches != null)
                {
                    LinkedListNode<CacheDeadlyMsg> node = deadlyMsgCaches.First;
                    while (node != null)
                    {
                        if (!node.Value.deleted && node.Value != null && node.Value.m_deadCode == code)
                        {
                            node.Value.MakeDelete();
                            break;
                        }
                        node = node.Next;
                    }
                }
            }

            return tempdead;
        }

        /// <summary>
        /// True only for a live dead entry matching both the actor code and the life index, so a
        /// message from an earlier life of the same actor does not count.
        /// </summary>
        public bool IsCachedDeadMsg(ulong deadCode, int lifeIndex)
        {
            if (deadCaches.Count == 0)
                return false;

            LinkedListNode<CacheDeadMsg> node = deadCaches.First;
            while (node != null)
            {
                if (node.Value.m_msg != null && node.Value.m_msg.m_deadActorCode == deadCode && !node.Value.deleted && node.Value.m_lifeIndex == lifeIndex)
                    return true;
                node = node.Next;
            }

            return false;
        }

        /// <summary>
        /// Matches on code and life index only. The deleted flag is not consulted here.
        /// </summary>
        public bool IsCachedDeadlyMsg(ulong deadActorCode, int lifeIndex)
        {
            if (m_deadlyMsgCaches.Count == 0)
                return false;

            LinkedListNode<CacheDeadlyMsg> node = m_deadlyMsgCaches.First;
            while (node != null)
            {
                if (node.Value.m_deadCode == deadActorCode && node.Value.m_lifeIndex == lifeIndex)
                {
                    return true;
                }
                node = node.Next;
            }

            return false;
        }

        /// <summary>
        /// Removes every deadly entry with the given code and life index. The next node is saved
        /// first because Remove detaches the current one.
        /// </summary>
        public void RemoveCachedDeadlyMsg(ulong code, int lifeIndex)
        {
            if (m_deadlyMsgCaches.Count == 0)
                return;

            LinkedListNode<CacheDeadlyMsg> node = m_deadlyMsgCaches.First;
            LinkedListNode<CacheDeadlyMsg> nextNode;
            while (node != null)
            {
                nextNode = node.Next;
                if (node.Value.m_deadCode == code && node.Value.m_lifeIndex == lifeIndex)
                {
                    m_deadlyMsgCaches.Remove(node);
                }

                node = nextNode;
            }
        }
        /// <summary>
        /// The life index is written to msg before the duplicate scan, so a rejected duplicate
        /// still has it changed. A duplicate is an entry with the same dead code and an equal
        /// m_msg. A new entry sets the dead timer to its interval, so the next OnHandleDeadCache
        /// flushes immediately instead of waiting up to 2 seconds.
        /// </summary>
        public void InsertCachedDeadlyMsg(CacheDeadlyMsg msg, int lifeIndex)
        {
            LinkedListNode<CacheDeadlyMsg> node = m_deadlyMsgCaches.First;
            bool needInsert = true;
            msg.m_lifeIndex = lifeIndex;
            while (node != null)
            {
                if (node.Value.m_deadCode == msg.m_deadCode && node.Value.m_msg == msg.m_msg)
                {
                    needInsert = false;
                    break;
                }

                node = node.Next;
            }

            if (needInsert)
            {
                m_deadlyMsgCaches.AddLast(msg);
                m_deadCurrentTime = m_deadIntervalTime;
            }
        }

        /// <summary>
        /// Built once from the static method group, so Update can pass the same delegate instance
        /// every frame.
        /// </summary>
        private static System.Action<Scene, GS2U_BroadcastDisapear> PostHandle_GS2U_BroadcastDisapear_Action = PostHandle_GS2U_BroadcastDisapear;

        #endregion

        #region VFX

        private const float DeadZoneCheckTimeOut = 3.0f;
        private const float DeadZoneCheckDeltaTime = 1.0f;
        private static bool m_deadZoneCheckTriggered = false;

        #endregion


    }
}
