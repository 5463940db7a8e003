/*
 * Moves the local player from this trigger to a landing point past a destination object named in
 * `destination`, by a trampoline launch or an instant move, or only shows a nearby effect
 * (SingleVfx). A CollisionTrigger fires when the player's body touches the collider. A
 * DoubleTrigger fires after two quick clicks on an on-screen button, either at once when the
 * player is close or after walking over. Start resolves the destination, then _DoTriggerIn sends a
 * stop-move, opens a mask panel and runs the chosen transfer. The static isInJump, currentTrigger
 * and workingTask are shared by every instance; Update reads them to hide the active trigger's
 * button and effect and to finish a Move.
 */
using UnityEngine;
using System;
using PelnoTra;
using PelroTo;
using Common;
using Network;
using Network.Messages;
using Res;
using System.IO;
using JsonFx.Json;

namespace MapElement
{
    /// <summary>
    /// Because of ExecuteInEditMode, OnEnable, Start and Update also run in the editor, so
    /// InitComponent and InitParamaters fill the gizmo positions while editing.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/TransferTrigger")]
    public class TransferTrigger : SceneObject
    {
        /// <summary>
        /// CollisionTrigger fires on contact with the local player's body; DoubleTrigger only fires
        /// once clickCount has reached 2 through the button.
        /// </summary>
        public enum TransferType
        {
            CollisionTrigger = 0,
            DoubleTrigger
        }

        /// <summary>
        /// Trampoline hands a command to the player FSM, with or without the hide and launch effect
        /// chain. Move teleports at once and waits in Update for arrival. SingleVfx skips the
        /// destination and only loads an effect on enter, unloading it beyond unLoadDistance.
        /// </summary>
        public enum TransferSubType
        {
            Trampoline = 0,
            Move,
            SingleVfx
        }

        [HeaderAttribute("触发类型")]
        public TransferType type = TransferType.CollisionTrigger;
        [HeaderAttribute("传送变现形式")]
        public TransferSubType subType;
        /// <summary>
        /// Found by name with GameObject.Find in InitParamaters; if no object has that name,
        /// destinationTran stays null and the computed positions stay at Vector3.zero.
        /// </summary>
        [HeaderAttribute("目的地TransferTrigger名字")]
        public string destination;
        /// <summary>
        /// When left empty, InitVFX writes a default path for Trampoline and Move; SingleVfx gets
        /// no default.
        /// </summary>
        [HeaderAttribute("显示特效名字（eg:VFX/other/vfx_xx_xx）--使用默认可不填写")]
        public string vfxName;
        /// <summary>
        /// Compared in Update with the distance from the loaded effect to the persistent local
        /// player position.
        /// </summary>
        [HeaderAttribute("独立特效重置状态的距离")]
        public float unLoadDistance;
        [HideInInspector]
        public bool transferWithMount;

        [HideInInspector]
        public float speed = 10f;
        [HideInInspector]
        public float remainDistanceLength = 1f;

        /// <summary>
        /// Added to the button's UI position in Update so it sits slightly above the projected
        /// trigger point.
        /// </summary>
        Vector3 offSet = new Vector3(0, 0.3f, 0);
        /// <summary>
        /// The halo shown on the trigger. hideEffect and unHideEffect hold the effects of the
        /// launch sequence in _DoTriggerIn.
        /// </summary>
        VFXffect effect;
        VFXffect hideEffect;
        VFXffect unHideEffect;

        /// <summary>
        /// Shared across all triggers. In this file it is set by _DoTriggerIn and cleared only when
        /// a Move transfer arrives in Update.
        /// </summary>
        public static bool isInJump = false;
        /// <summary>
        /// The trigger that started the running transfer; Update compares its TriggerBtn and
        /// VfxTran with its own to hide only that trigger's button and halo.
        /// </summary>
        public static TransferTrigger currentTrigger;
        /// <summary>
        /// Task captured at the start of a transfer and executed 0.5 s after a Move arrives.
        /// </summary>
        public static TaskSys.Task workingTask;
      
        private EntityFSM _localFsm;
      
        private Vector3 terrainPos;
        private Vector3 origianlDestinationPos;
        private Vector3 originalExtendPos;

        /// <summary>
        /// Counts button clicks from 0 to 2; a value of 2 means a double-click is pending and is
        /// consumed by the click handler, OnTriggerEnter or Update.
        /// </summary>
        int clickCount = 0;
        GameObject ui;
        bool hasLoadSingleVFX = false;

        /// <summary>
        /// Timer handles kept for removal in OnDestory.
        /// </summary>
        private int timeID;
        private int timeID2;
        private int timeID3;
        private int timeID4;
        private int timeID5;

        private Transform destinationTran;

        private Vector3 tmpVec;

        private bool isTerminal;

        public VFXffect VfxTran
        {
            get { return effect; }
        }

        public GameObject TriggerBtn
        {
            get { return ui; }
        }

        /// <summary>
        /// Only in the editor, attaches an ObjectSerializer if one is missing.
        /// </summary>
        private void OnEnable()
        {
            if (!Application.isPlaying)
            {
                if (gameObject.GetComponent<ObjectSerializer>() == null)
                {
                    gameObject.AddComponent<ObjectSerializer>();
                }
            }
        }

        /// <summary>
        /// The collider and destination setup runs in both modes. Effects, the button and the
        /// preloading of the two effect paths used by the launch happen only in play mode.
        /// </summary>
        private void Start()
        {
            InitComponent();
            InitParamaters();

            if (!UnityEngine.Application.isPlaying) return;

            InitVFX();
            InitModelAndUI();

            VFXManager.Instance.PreloadPrefab("other/vfx_26_96", true);
            VFXManager.Instance.PreloadPrefab("other/vfx_26_97", true);
        }

        /// <summary>
        /// Runs only once and only for CollisionTrigger, so DoubleTrigger triggers get no halo
        /// here.
        /// </summary>
        private void InitVFX()
        {
            if (effect != null)
                return;
            if (type != TransferType.CollisionTrigger)
                return;
            string transferTriggerVfxPath = vfxName;

            if (string.IsNullOrEmpty(transferTriggerVfxPath))
            {
                if (subType == TransferSubType.Trampoline)
                {
                    transferTriggerVfxPath = "VFX/other/vfx_26_96";
                }
                else if (subType == TransferSubType.Move)
                {
                    transferTriggerVfxPath = "VFX/scene/vfx_20_3";
                }
            }

            // Stores the resolved path back, so the later _LoadVFX call for SingleVfx on enter
            // uses the same name.
            vfxName = transferTriggerVfxPath;
            if(subType!= TransferSubType.SingleVfx)
                _LoadVFX();
        }

        /// <summary>
        /// Asynchronous load. The callback discards a result without position data and unloads any
        /// existing halo before keeping the new one, so at most one halo is held. The effect is
        /// placed at the position returned in arrObj[0].
        /// </summary>
        private void _LoadVFX()
        {
            VFXManager.Instance.LoadVFX<VFXffect>(vfxName, false, (vfx_halo, arrObj) =>
            {
                if (vfx_halo == null)
                    return;

                if (arrObj == null)
                {
                    VFXManager.Instance.Unload(vfx_halo);
                    return;
                }

                if (effect != null)
                {
                    VFXManager.Instance.Unload(effect);
                    effect = null;
                }
                if (subType == TransferSubType.SingleVfx)
                    hasLoadSingleVFX = true;
                effect = vfx_halo;
                vfx_halo.transform.localPosition = (Vector3)arrObj[0];

            }, gameObject.transform.localPosition);
        }

        /// <summary>
        /// Needs the MainPanel. Without it the method returns, and Update calls it again each frame
        /// for DoubleTrigger trampolines while ui is still null.
        /// </summary>
        private void InitModelAndUI()
        {
            MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel == null)
                return;

            if (type == TransferTrigger.TransferType.DoubleTrigger)
            {
                GameObject uiRes = ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Others/TransferTriggerBtn");
                ui = Instantiate(uiRes);
                ui.transform.localRotation = Quaternion.Euler(0, 0, 0);
                ui.transform.SetParent(mainPanel.TriggerBtnParent);
                ui.transform.localScale = Vector3.one;
                ui.layer = LayerUtils.UITop;
                UIEventListener.Get(ui).onClick += OnClickTransferTriggerClick;
                
            }
        }

        /// <summary>
        /// Projects the world point through the main camera to the screen, then back through the UI
        /// camera into UI world space. A point behind the camera (z &lt; 0), or a missing main
        /// camera, yields (0,100000,0) so the button lands off-screen; the offset is added in every
        /// case.
        /// </summary>
        public Vector3 GetWorldToScreenPos(Vector3 worldPos, Vector3? offSet = null)
        {
            if (offSet == null)
                offSet = Vector3.zero;

            Vector3 pos = new Vector3(0, 100000, 0);

            if (UnityEngine.Camera.main != null)
            {
                Vector3 screenPos = UnityEngine.Camera.main.WorldToScreenPoint(worldPos);
                if (screenPos.z < 0)
                    return pos;
                screenPos.z = 0;

                pos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
            }

            return pos + offSet.Value;
        }

        /// <summary>
        /// Ignores clicks while the player is dead or dancing.
        /// </summary>
        void OnClickTransferTriggerClick(GameObject go)
        {
            var player = m_scene.entities.localPlayer;
            var entity = player;

            if ((entity as Character).IsDead() || entity.fsm.GetCurrentState() is Dance)
                return;
       
            // A third click starts a new pair, so the count goes 1, 2, 1, 2.
            if (clickCount >= 2)
                clickCount = 0;

            clickCount++;
    
            // Each click arms a 0.3 s reset, so two clicks must fall within 0.3 s of each other to
            // reach 2.
            timeID = TimerUtil.SetTimeOut(0.3f, delegate () {
                if (this != null)
                    clickCount = 0;
            });
        
            if (clickCount == 2)
            {
                Vector3 pos = m_scene.entities.localPlayer.skin.root.position;

                // The reach is half the box width. A box 4 wide gives 2; with no box it is 2.
                float range = 0;
                var boxCollider = transform.GetComponent<BoxCollider>();
                if (boxCollider != null)
                    range = boxCollider.size.x / 2;
                else range = 2f;

                if (Vector3.Distance(pos, transform.position) <= range)
                {
                    clickCount = 0;
                    if (m_scene.GetLocalPlayer() != null)
                    {
                        var state = (uint)entity.fsm.GetCurrentState().GetId();
                        // The same three FSM state ids block a transfer in every entry path in
                        // this class.
                        if (state == 11u || state == 18u || state == 16u)
                            return;
                        _DoTriggerIn();
                    }
                }
                else
                {
                    // Timing example: clicks at 0.0 s and 0.2 s give resets at 0.3 s and 0.5 s,
                    // then this timer sets the count back to 2 at 0.7 s. The pending double-click
                    // survives while the player walks over, and OnTriggerStay or Update fires it
                    // once in range.
                    timeID2 = TimerUtil.SetTimeOut(0.5f, delegate () {
                        if (this != null)
                            clickCount = 2;
                    });
                    _DoubleClickMoveToTransferTrigger();
                }
            }
        }

        /// <summary>
        /// Puts the object on the Trigger layer and adds a trigger BoxCollider only when none of
        /// its BoxColliders is a trigger.
        /// </summary>
        private void InitComponent()
        {
            gameObject.layer = LayerUtils.Trigger;

            var box = System.Array.Find(GetComponents<BoxCollider>(), c => c.isTrigger);
            if (box == null)
                gameObject.AddComponent<BoxCollider>().isTrigger = true;
 
        }

        /// <summary>
        /// Computes the landing point. It extends the line from this trigger through the
        /// destination by remainDistanceLength, then drops that point to terrain height at its x
        /// and z to give terrainPos.
        /// </summary>
        private void InitParamaters()
        {
            m_name = "temp";
            if (subType == TransferTrigger.TransferSubType.SingleVfx) return;
            var destinationObj = GameObject.Find(this.destination);
            if (destinationObj != null)
            {
                destinationTran = destinationObj.transform;
                origianlDestinationPos = destinationTran == null ? Vector3.zero : destinationTran.position;

                originalExtendPos = FixedLengthPosInExtendLine(transform.position, origianlDestinationPos, remainDistanceLength);
                terrainPos = PelroTo.BaseScene.GetTerrainPosition(originalExtendPos.x, originalExtendPos.z);
            }
        }

        /// <summary>
        /// SceneObject teardown hook. It destroys the button and unloads effects through
        /// VFXManager, nulling each field after unloading.
        /// </summary>
        protected override void OnUninitialize()
        {
            if (ui != null)
                DestroyImmediate(ui);
            if (effect == null)
                return;
            VFXManager.Instance.Unload(effect);
            effect = null;

            if (hideEffect != null)
            {
                VFXManager.Instance.Unload(hideEffect);
                hideEffect = null;
            }

            if (unHideEffect != null)
            {
                VFXManager.Instance.Unload(unHideEffect);
                unHideEffect = null;
            }
        }

        /// <summary>
        /// For SingleVfx, any collider entering loads the effect once, with no player check.
        /// </summary>
        void OnTriggerEnter(Collider collider)
        {
            if (subType == TransferSubType.SingleVfx)
            {
                if (!hasLoadSingleVFX)
                    _LoadVFX();
                return;
            }
            if (type == TransferTrigger.TransferType.DoubleTrigger)
            {
                 // A double-click already pending from walking over fires the transfer when the
                 // player's body enters.
                 if (clickCount == 2)
                {
                    clickCount = 0;
                    if (m_scene != null && m_scene.GetLocalPlayer() != null)
                    {
                        var state = (uint)(m_scene.GetLocalPlayer() as LocalPlayer).fsm.GetCurrentState().GetId();
                        if (state == 11u || state == 18u || state == 16u)
                            return;

                        if ((m_scene.entities.localPlayer.body == collider))
                        {
                            _DoTriggerIn();
                        }
                    }
                }
                else if (clickCount != 2)
                {
                    // A lone first click is dropped when the player enters, so only a full
                    // double-click counts.
                    if (clickCount > 0)
                        clickCount = 0;
                }
            }
            if (type == TransferTrigger.TransferType.CollisionTrigger)
            {
                if (m_scene != null && m_scene.GetLocalPlayer() != null)
                {
                    var state = (uint)(m_scene.GetLocalPlayer() as LocalPlayer).fsm.GetCurrentState().GetId();
                    if (state == 11u || state == 18u || state == 16u)
                        return;
                    if ((m_scene.entities.localPlayer.body == collider))
                    {
                        _DoTriggerIn();
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs the enter logic each physics step while overlapping. It is skipped during a
        /// transfer, and for a DoubleTrigger holding a single click, so that click is not cleared
        /// by the reset in OnTriggerEnter. This lets a count restored to 2 by the walk timer fire
        /// while the player already stands inside.
        /// </summary>
        void OnTriggerStay(Collider collider)
        {
            if (isInJump)
                return;
            if (type == TransferType.DoubleTrigger && clickCount == 1)
                return;
            OnTriggerEnter(collider);
        }
     
        /// <summary>
        /// Closes any unfinished mount-up process first, turns the player to face the destination
        /// on the horizontal plane, and snaps the player onto the trigger's x and z while keeping
        /// its height.
        /// </summary>
        void _DoTriggerIn()
        {
            if(UIManager.Instance.FindUISceneByType<MountUpProcess>()!=null)
            {
                if(!MountUpProcess.IsEnd(out isTerminal))
                {
                    MountUpProcess.Close(true);
                }
            }

            isInJump = true;
        
            var localPlayer = GameUtil.GetLocalPlayer();
            if (destinationTran != null)
            {
                tmpVec = new Vector3(destinationTran.position.x, localPlayer.transform.position.y, destinationTran.position.z);
                localPlayer.transform.LookAt(tmpVec);
            }
            localPlayer.transform.position = new Vector3(transform.position.x, localPlayer.transform.position.y, transform.position.z);

            var mask = UIManager.Instance.FindUISceneByType<TransferTriggerMaskPanel>();
            // An open mask panel means a transfer is already running, so nothing is sent again.
            // isInJump and the snap above still apply.
            if (mask)
                return;

            workingTask = TaskManager.GetInstance().GetWorkingTask();

            currentTrigger = this;
            // Tells the server the player stopped at the trigger's x and z before the transfer
            // starts.
            U2GS_StopMove stopMove = NetCmd.CreateMessage_StopMove(GameUtil.GetLocalPlayer().code, new Vector2(transform.position.x, transform.position.z));
            Networker.Instance.SendMessage(stopMove);

            TransferTriggerMaskPanel.Open();

            if (subType == TransferTrigger.TransferSubType.Trampoline)
            {
                if (ui != null)
                {
                    ui.SetActive(false);
                }

                _localFsm = m_scene.entities.localPlayer.fsm;
                var cmd = Common.SimplePool<CtrCmd>.sharedInstance.Allocate();
                // The command carries the start terrain point, terrainPos, speed and
                // transferWithMount, written in that order. The same command is attached to the
                // current state's parent and passed to TryTransTo(30u).
                var writer = cmd.CreateWriter();
                writer.Write(BaseScene.GetTerrainPosition(transform.position.x, transform.position.z));
                writer.Write(terrainPos);
                writer.Write(speed);
                writer.Write(transferWithMount);
                writer.Dispose();

                _localFsm.GetCurrentState().GetParent().SetUserData(cmd);

                if (m_scene != null && m_scene.GetLocalPlayer() != null)
                {
                    var player = (m_scene.GetLocalPlayer() as Player);
                    if (player == null)
                        return;
                    if (!transferWithMount)
                    {
                        // Hides the player model until the first effect has loaded.
                        player.skin.hideTransform = true;
                        Action startLaunch = null;
                        bool hideDone = false;
                        // First load: shows the effect, unhides the player, installs the launch
                        // carrier and sends a teleport to originalExtendPos, with z placed in m_y.
                        // It then loads a second effect into unHideEffect and marks hideDone.
                        VFXManager.Instance.LoadVFX<VFXffect>("VFX/other/vfx_26_97", false, (vfx_halo, arrObj) =>
                        {
                            if (this == null)
                                return;
                            if (vfx_halo == null)
                                return;

                            if (arrObj == null)
                            {
                                VFXManager.Instance.Unload(vfx_halo);
                                return;
                            }

                            hideEffect = vfx_halo;
                            vfx_halo.transform.position = (Vector3)arrObj[0];
                            vfx_halo.transform.localScale = Vector3.one;

                            player.skin.hideTransform = false;
                            VFXManager.Instance.Unload(hideEffect);

                            player.InstallLaunchCarrier();

                            U2GS_Telesport msg_1 = new U2GS_Telesport();
                            msg_1 = new U2GS_Telesport();
                            msg_1.m_x = originalExtendPos.x;
                            msg_1.m_y = originalExtendPos.z;
                            Networker.Instance.SendMessage(msg_1);

                            VFXManager.Instance.LoadVFX<VFXffect>("VFX/other/vfx_26_97", false, (_vfx_halo, _arrObj) =>
                            {
                                if (this == null)
                                    return;
                                if (_vfx_halo == null)
                                    return;

                                if (_arrObj == null)
                                {
                                    VFXManager.Instance.Unload(_vfx_halo);
                                    return;
                                }

                                unHideEffect = _vfx_halo;
                                _vfx_halo.transform.position = (Vector3)_arrObj[0];
                                _vfx_halo.transform.localScale = Vector3.one;
                                hideDone = true;
                                // startLaunch may not be assigned yet if the loads finished
                                // synchronously. Then hideDone is checked below instead, so the
                                // launch is scheduled exactly once in either order.
                                if (startLaunch != null)
                                    timeID3 = TimerUtil.SetTimeOut(0.0f, delegate () { startLaunch(); });

                            }, player.transform.localPosition);

                        }, player.transform.localPosition);


                        // This runs on the timer tick after the nested load has set unHideEffect.
                        startLaunch = delegate () {
                            if (this == null)
                                return;
                            if (unHideEffect == null || player == null) return;
                            VFXManager.Instance.Unload(unHideEffect);
                            // Plays the launch clip on the skin and on the body component, then
                            // waits the body clip's length before landing.
                            player.skin.Play("launch", WrapMode.Once, true, 0.2f);
                            (player.skin as PlayerSkin).Play(SkinComponentsType.Body, "launch", WrapMode.Once, true);
                            EventSound.play("other_trigger_launch");
                            var time = player.skin.GetClipLength("launch", SkinComponentsType.Body);

                            timeID4 = TimerUtil.SetTimeOut(time, delegate () {
                                if (this == null)
                                    return;
                                // After the clip, loads a third effect, removes the carrier,
                                // clears isLaunching, shows the button again and switches the FSM
                                // to state 30 with the same command. Update(0) applies the
                                // transition immediately.
                                VFXManager.Instance.LoadVFX<VFXffect>("VFX/other/vfx_26_97", false, (_vfx_halo, _arrObj) =>
                                {
                                    if (_vfx_halo == null)
                                        return;

                                    if (_arrObj == null)
                                    {
                                        VFXManager.Instance.Unload(_vfx_halo);
                                        return;
                                    }

                                    unHideEffect = _vfx_halo;
                                    _vfx_halo.transform.position = (Vector3)_arrObj[0];
                                    _vfx_halo.transform.localScale = Vector3.one;

                                    player.UninstallLaunchCarrier();
                                    player.isLaunching = false;
                                    if (ui != null)
                                    {
                                        ui.SetActive(true);
                                    }
                                    _localFsm.TryTransTo(30u, cmd);
                                    _localFsm.Update(0);
                                }, player.transform.localPosition);
                            });
                        };
                        // Covers the case where the nested loads completed before startLaunch was
                        // assigned.
                        if (hideDone)
                            timeID3 = TimerUtil.SetTimeOut(0.0f, delegate () { startLaunch(); });
                    }
                    else
                    {
                        // With a mount, no effect chain: the FSM switches to state 30 at once.
                        _localFsm.TryTransTo(30u, cmd);
                        _localFsm.Update(0);
                    }
                }
            }
            else if (subType == TransferTrigger.TransferSubType.Move)
            {
                CameraControl camera = PelnoTra.Scene.GetCameraControl();
                // The camera flag is set here and cleared by the 0.5 s timer in Update after
                // arrival.
                if (camera != null)
                    camera.IsTransform = true;
                U2GS_Telesport msg = new U2GS_Telesport();
                msg = new U2GS_Telesport();
                msg.m_x = originalExtendPos.x;
                msg.m_y = originalExtendPos.z;
                Networker.Instance.SendMessage(msg);
              
                // Moving the player exactly onto terrainPos is what the Move branch of Update
                // detects as arrival.
                localPlayer.transform.position = terrainPos;
            }
        }

        /// <summary>
        /// Sends the player walking to the terrain point under the trigger when the double-click
        /// happened out of range.
        /// </summary>
        void _DoubleClickMoveToTransferTrigger()
        {
            var cmn = (m_scene.entities.localPlayer.actionCmdController as PlayerController);
            cmn.blackboard.Write_MoveTo(BaseScene.GetTerrainPosition(transform.position.x, transform.position.z));
            cmn.blackboard.TerminateLockedPos();
        }

        /// <summary>
        /// Returns destination + normalized(destination - self) * length. If self equals
        /// destination, the direction is zero and destination itself is returned.
        /// </summary>
        Vector3 FixedLengthPosInExtendLine(Vector3 self, Vector3 destination, float length)
        {
            Vector3 direct = destination - self;
            Vector3 directNomal = direct.normalized;
            return destination + directNomal * length;
        }

        void Update()
        {

            // Play-mode work for Trampoline triggers: lazy button creation, button placement and
            // visibility, hiding the halo, and firing a pending double-click.
            if (Application.isPlaying)
            {
                if (subType == TransferSubType.Trampoline)
                {
                    if (ui == null && type == TransferType.DoubleTrigger)
                        InitModelAndUI();
                    Entity player = m_scene == null ? null : m_scene.GetLocalPlayer();
                    Player actionPlayer = player == null ? null : (player as Player);
                    if (actionPlayer == null) return;
                    if (ui != null && transform != null)
                    {
                        ui.transform.position = GetWorldToScreenPos(transform.position, offSet);
                        if (ui.layer != LayerUtils.UI)
                        {
                            ui.layer = LayerUtils.UI;
                        }

                        // Hides the button of the trigger in use during a jump, and any button 30
                        // or more units from the player.
                        if (isInJump && currentTrigger != null && currentTrigger.TriggerBtn == ui)
                        {
                            ui.SetActive(false);
                        }
                        else if (Vector3.Distance(transform.position, actionPlayer.skin.root.transform.position) >= 30)
                        {
                            ui.SetActive(false);
                        }
                        else
                        {
                            ui.SetActive(true);
                        }
                    }

                    // The halo is hidden by scaling to zero rather than unloading, so the same
                    // effect is restored at scale one later.
                    if (isInJump && effect != null && currentTrigger != null && currentTrigger.VfxTran == effect)
                    {
                        effect.transform.localScale = Vector3.zero;
                    }
                    else if (effect != null && effect.transform.localScale == Vector3.zero)
                    {
                        effect.transform.localScale = Vector3.one;
                    }

                    if (clickCount == 2)
                    {

                        float range = 0;
                        var boxCollider = transform.GetComponent<BoxCollider>();
                        // Unlike the click handler, this uses the full box width. A box 4 wide
                        // fires within 4 here but within 2 on click; with no box it is 4.
                        if (boxCollider != null)
                            range = boxCollider.size.x;
                        else range = 4f;

                        if (Vector3.Distance(actionPlayer.skin.root.position, transform.position) <= range)
                        {

                            clickCount = 0;
                            if (m_scene.GetLocalPlayer() != null)
                            {
                                var state = (uint)(m_scene.GetLocalPlayer() as LocalPlayer).fsm.GetCurrentState().GetId();
                                if (state == 11u || state == 18u || state == 16u)
                                    return;
                                _DoTriggerIn();
                            }
                        }
                    }
                }

            }
            if (subType == TransferSubType.Move)
            {
                // Arrival needs an exact position match with terrainPos, which holds the frame
                // after _DoTriggerIn placed the player unless something else moved it. It then
                // clears the shared state, stops movement at the spot and closes the mask.
                if (currentTrigger == this)
                {
                    LocalPlayer temp = GameUtil.GetLocalPlayer();
                    if (temp != null && temp.transform.position == terrainPos)
                    {
                        isInJump = false;
                        currentTrigger = null;

                        temp.transform.position = terrainPos;
                        (temp.actionCmdController as PlayerController).blackboard.Write_MoveTo(terrainPos);
                        (temp.actionCmdController as PlayerController).blackboard.TerminateLockedPos();
                        TransferTriggerMaskPanel.Close();

                        // After 0.5 s, resumes the task captured at the start and clears the
                        // camera flag.
                        timeID5 = TimerUtil.SetTimeOut(0.5f, delegate () {
                            if (this == null)
                                return;
                            if (workingTask != null)
                            {
                                workingTask.Execute();
                            }
                            workingTask = null;
                            CameraControl camera = PelnoTra.Scene.GetCameraControl();
                            if (camera != null)
                                camera.IsTransform = false;
                        });
                    }
                }
            }

            // Unloads the SingleVfx effect once the player is farther than unLoadDistance, or when
            // there is no persistent player. Clearing hasLoadSingleVFX lets the next enter load it
            // again.
            if (subType == TransferSubType.SingleVfx && hasLoadSingleVFX)
            {
                var player = PelnoTra.LPersistentData.localPlayer;
                if (player != null)
                {
                    if ((effect.transform.position - player.position).magnitude > unLoadDistance)
                    {
                        VFXManager.Instance.Unload(effect);
                        effect = null;
                        hasLoadSingleVFX = false;
                    }
                }
                else
                {
                    if (effect != null)
                        VFXManager.Instance.Unload(effect);
                    effect = null;
                    hasLoadSingleVFX = false;
                }
            }

        }

        void UpdateTransferState()
        {

        }

        /// <summary>
        /// Draws the transfer path: yellow from the trigger to the destination, red on to the
        /// extended point, black down to the terrain landing point.
        /// </summary>
        void OnDrawGizmos()
        {
            if (!m_debugDraw)
                return;
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position, 0.1f);

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position, origianlDestinationPos);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(origianlDestinationPos, originalExtendPos);

            Gizmos.color = Color.black;
            Gizmos.DrawLine(originalExtendPos, terrainPos);
            Gizmos.DrawSphere(terrainPos, 0.1f);
        }

        public override void Serialize(System.IO.BinaryWriter w)
        {
            base.Serialize(w);
        }

        /// <summary>
        /// Draws a circle on the local XZ plane of circleCenter, stepping by m_Theta radians with a
        /// lower limit of 0.0001. With a step of 0.5, points at 0 to 6.0 give 13 points and 12
        /// segments, then the closing line joins the last point to the first. The previous matrix
        /// and color are restored afterwards.
        /// </summary>
        void OnDrawGizmosCircle(float m_Theta, Transform circleCenter, float radius, Color m_Color)
        {
            if (circleCenter == null)
                return;
            if (m_Theta < 0.0001f) m_Theta = 0.0001f;
            Matrix4x4 oldmat = Gizmos.matrix;
            Gizmos.matrix = circleCenter.localToWorldMatrix;
            Color oldcolor = Gizmos.color;
            Gizmos.color = m_Color;
            Vector3 beginPoint = Vector3.zero;
            Vector3 firstPoint = Vector3.zero;
            for (float theta = 0; theta < 2 * Mathf.PI; theta += m_Theta)
            {
                float x = radius * Mathf.Cos(theta);
                float z = radius * Mathf.Sin(theta);
                Vector3 endPoint = new Vector3(x, 0, z);
                if (theta == 0)
                {
                    firstPoint = endPoint;
                }
                else
                {
                    Gizmos.DrawLine(beginPoint, endPoint);
                }
                beginPoint = endPoint;
            }
            //Draw last line
            Gizmos.DrawLine(firstPoint, beginPoint);
            Gizmos.color = oldcolor;
            Gizmos.matrix = oldmat;
        }

        /// <summary>
        /// Destroys the button and cancels all five timers.
        /// </summary>
        private void OnDestory()
        {
            if (ui != null)
                DestroyImmediate(ui);
            TimerUtil.RemoveTimeOut(timeID);
            TimerUtil.RemoveTimeOut(timeID2);
            TimerUtil.RemoveTimeOut(timeID3);
            TimerUtil.RemoveTimeOut(timeID4);
            TimerUtil.RemoveTimeOut(timeID5);
        }
    }
}
