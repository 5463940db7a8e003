/*
 * Turns joystick, tap, drag and pinch input for the local player into commands on a behaviour-tree
 * blackboard and into camera changes. Control-pad callbacks only queue JoystickCmd entries. Update
 * clears the controller command, replays that queue, turns each pad degree into a camera-relative
 * XZ direction, steers it around navigation blockers and writes the result to the blackboard
 * before running PlayerBT. FingerGestures events drive the rest: pinches change the camera follow
 * distance, a drag starting in the lower-left area feeds the control pad while other drags add
 * camera yaw and pitch, and taps pick a target by sphere-cast. SetController must run before
 * Update, and input-priority signals toggle m_canInput, which gates movement.
 */
using UnityEngine;
using System.Collections.Generic;
using FSMDash = PelnoTra.FSM.Dash;
using Common;
using System;

namespace PelnoTra {
    /// <summary>
    /// Holds per-player input state; the static fields (UI_Mask, the multi-touch vectors, the yaw
    /// cosines and preRoleMoveCall) are shared by every instance.
    /// </summary>
    internal class PlayerInput {

        #region SlashEvent 相关
        private float m_lastBaseLength;
        private float m_currentBaseLength;
        private int m_cameraDistanceTouchframeCounter;
        /// <summary>
        /// Looked up lazily through Scene.GetCameraControl on scene entry, on gesture events and at
        /// multi-touch start; gesture handling skips or returns while it is still null.
        /// </summary>
        private CameraControl m_cameraControl = null;

        private float m_touchScale = 1f;
        private float m_maxMagnify = 1.1f;
        private float m_minMagnify = 0.9f;
        private Vector2 m_screenMultiTouchPos_first = Vector2.zero;
        private Vector2 m_screenMultiTouchPos_end = Vector2.zero;

        //-- Slash
        private Vector2 m_startSlashPos = Vector2.zero;
        private Vector2 m_endSlashPos = Vector2.zero;
        private int m_slashFrameCounter = 0;
        private float m_startSlashTime = 0f;
        private float m_endSlashTime = 0f;
        /// <summary>
        /// CheckHitUI_WrapFunc(Vector2) sets this true and clears it again when the position lies
        /// on UI; OnSlash_UpdateData only emits a slash while it is true.
        /// </summary>
        private bool m_enableSlash = false;

        //-- for slash ex
        private float m_slashMinimumDis = (ScreenTool.height * 0.15f);
        private float m_slashMinimumSpeed = ScreenTool.height;

        #endregion

        /// <summary>
        /// Copied from LayerUtils in Initialize; CheckHitUI limits its raycast to these layers.
        /// </summary>
        public static int UI_Mask;

        /// <summary>
        /// One slot per CollisionOrder value holding a hit index plus one, so 0 means no hit of
        /// that kind; RoleMove zeroes it before marking and again as it reads each slot.
        /// </summary>
        private int[] m_hitsSorted = new int[(int)CollisionOrder.MAX];

        /// <summary>
        /// Every terrain-path hit from the latest RoleMove sphere cast, kept so the closest
        /// corrected terrain point can be chosen among them.
        /// </summary>
        private List<RaycastHit> m_allTerrainHits = new List<RaycastHit>();

        /// <summary>
        /// Last ground point under the drag; an identical point skips recomputing the direction.
        /// </summary>
        private Vector3 m_curDragPoint = Vector3.zero;
        /// <summary>
        /// Last accepted drag direction on the XZ plane; replaced only when the new one differs by
        /// more than DragDirection_Threshold.
        /// </summary>
        private Vector2 m_curDragDir2d = Vector2.one;
        private Vector2 m_curAdjustedDragDir2d = Vector2.one;


        /// <summary>
        /// Camera-relative direction from the latest joystick degree; reset to zero when the stick
        /// is released.
        /// </summary>
        private Vector2 m_curJoystickDir2d = Vector2.one;
        private Vector2 m_curAdjustedJoystickDir2d = Vector2.one;
        /// <summary>
        /// Pad callbacks only queue here; UpdateJoystick replays the entries in arrival order once
        /// per frame and then clears the list.
        /// </summary>
        private List<JoystickCmd> m_joystickCmdList = new List<JoystickCmd>();

        /// <summary>
        /// Seconds the ground must be held in CheckDragging before holding counts as dragging.
        /// </summary>
        private const float DragTriggerTime_Threshold = 0.5f;
        /// <summary>
        /// Compared with squared distances, so 0.01 means the drag point must be more than 0.1
        /// world units from the host.
        /// </summary>
        private const float DragDistance_Threshold = 0.01f;
        /// <summary>
        /// Squared difference between two unit directions; 0.001 is a gap of about 0.0316, roughly
        /// a 1.8 degree turn.
        /// </summary>
        private const float DragDirection_Threshold = 0.001f;

        /// <summary>
        /// Maximum length of the UI ray cast in CheckHitUI.
        /// </summary>
        private const float RaycastDistance = 13.0f;

        //严禁垃圾消息频发
        private const float SentMsgTime_Threshold = 0.5f;
        //Touch射线探测的范围
        private const float PickRaycastDistance = 200f;
        //Touch射线探测的范围的半径
        private const float PickRayRadius = 0.4f;

        // Mouse left button hold dragging
        private bool m_draging = false;
        private bool m_dragingChanged = false;
        /// <summary>
        /// Together with m_touchTime, read by CheckDragging to decide when a held touch becomes a
        /// drag.
        /// </summary>
        private bool m_touchGround = false;

        private float m_touchTime = 0f;

        private bool m_joystickOn = false;
        /// <summary>
        /// Cleared by InputPriorityChange when the priority leaves the drag-capable types; RoleMove
        /// then does nothing and CanDrag falls back to the attack-target check.
        /// </summary>
        private bool m_canInput = true;
        private bool m_joystickChanged = false;
        /// <summary>
        /// Dragging commands are queued only while this is true; a joystick Begin sets it, and End
        /// or any action-button event clears it.
        /// </summary>
        private bool m_enableHoldDrag = false;

        /// <summary>
        /// Found through MainPanel in UpdateJoystick, which wires its callbacks to this instance;
        /// Uninitialize detaches them.
        /// </summary>
        private ControlPadInput m_controlPad = null;
        private PelroTo.BaseScene m_scene = null;
        /// <summary>
        /// Per finger index, whether that finger's last finger-down landed on UI; a tap by such a
        /// finger is ignored.
        /// </summary>
        private Dictionary<int, bool> dictFingerDownOnUI = new Dictionary<int, bool>();
        private PelnoTra.PlayerBT.Blackboard m_blackboard = null;

        private PlayerController m_controller = null;
        private LocalPlayer m_owner = null;
        static Vector2 m_multiTouchStartVec2 = Vector2.zero;
        static Vector2 m_multiTouchEndVec2 = Vector2.zero;

        static int m_cameraYawMultiTouchFrameCounter = 0;

        /// <summary>
        /// Cosines of 1 and 5 degrees, about 0.99985 and 0.99619; the wider angle has the smaller
        /// cosine.
        /// </summary>
        static float ms_minYawCos = Mathf.Cos(Mathf.Deg2Rad * 1);
        static float ms_maxYawCos = Mathf.Cos(Mathf.Deg2Rad * 5);

        /// <summary>
        /// Set from LPersistentData in SetController and set to null by Uninitialize.
        /// </summary>
        public PelnoTra.PlayerBT.Blackboard blackboard {
            get { return m_blackboard; }
        }

        /// <summary>
        /// Sends the message to the "RunningLog" channel of ULogFile as a warning.
        /// </summary>
        void LogWarningExToFile(string msg)
        {
            ULogFile.sharedInstance.LogWarningEx("RunningLog", msg);
        }

        /// <summary>
        /// Binds the persistent blackboard to the controller and registers it with PlayerBT.
        /// m_owner stays null when the host is not a LocalPlayer, and HaveAnyHandClickedSkill
        /// checks for that. Update dereferences m_controller, so this must run first.
        /// </summary>
        public void SetController(PlayerController controller)
        {
            m_controller = controller;
            m_owner      = m_controller.host as LocalPlayer;

            m_blackboard = LPersistentData.backboard;
            if (m_blackboard != null) {
                m_blackboard.Initialize(controller);
                PelnoTra.PlayerBT.PlayerBT.SetBlackboard(m_blackboard);
            }

        }

        #region Initialize 初始化
        /// <summary>
        /// Subscribes three signal handlers and builds the FingerGestures object with tap, pinch,
        /// drag and finger-down recognizers whose results arrive through the static events, not
        /// SendMessage.
        /// </summary>
        public void Initialize(PelroTo.BaseScene scene)
        {
            UI_Mask = PelroTo.LayerUtils.UI_Mask;
            m_scene = scene;

            // Slashes emitted by OnSlash_UpdateData reach DashLogic through this subscription.
            Game.Sig.FingerEvent.slot_OnSlashSuccExpert += FSMDash.DashLogic.OnSlashSucc_Dash;

            Game.Sig.scene.slot_EnterScene += OnEnterScene;
            
            Game.Sig.InputPriority.slot_InputPriorityChange += InputPriorityChange;

	        // Creating the object only when none exists keeps the static gesture handlers from
	        // being added twice.
	        if (goFingerGestures == null)
	        {
		        goFingerGestures             = new GameObject("[FingerGestures]");
		        goFingerGestures.transform.parent = Common.Root.root;

		        fingerGestures               = goFingerGestures.AddComponent<FingerGestures>();
		        fingerGestures.makePersistent= false;

		        //TapRecognizer
				TapRecognizer tapRecognizer      = goFingerGestures.AddComponent<TapRecognizer>();
				tapRecognizer.UseSendMessage       = false;

		        PinchRecognizer pinchRecognizer  = goFingerGestures.AddComponent<PinchRecognizer>();
		        pinchRecognizer.UseSendMessage   = false;

		        DragRecognizer dragRecognizer    = goFingerGestures.AddComponent<DragRecognizer>();
		        dragRecognizer.UseSendMessage    = false;
		        // Two simultaneous drags let OnGestureEventHandler track the drag-move finger and
		        // a camera-rotation finger at the same time.
		        dragRecognizer.MaxSimultaneousGestures = 2;
		        dragRecognizer.ReInitGestures();

		        FingerDownDetector downDetector  = goFingerGestures.AddComponent<FingerDownDetector>();
		        downDetector.UseSendMessage      = false;

				fingerGestures.SetInputProvider();

		        // These are static events, so Uninitialize must remove the handlers, or the events
		        // keep calling this instance.
		        FingerGestures.OnGestureEvent += OnGestureEventHandler;
				FingerGestures.OnFingerEvent += OnFingerEventHandler;
	        }
        }

        /// <summary>
        /// Undoes SetController and Initialize: it detaches the pad callbacks, releases the
        /// blackboard, drops queued joystick commands so none replay, stops move-touch effects,
        /// unsubscribes the signals and destroys the gesture object. Under Unity's equality the
        /// destroyed object then compares equal to null, so a later Initialize builds a new one.
        /// </summary>
        public void Uninitialize()
        {
            if (m_controlPad != null) {
                m_controlPad.onJoystickDragBegin = null;
                m_controlPad.onJoystickDrag = null;
                m_controlPad.onJoystickDragEnd = null;
                m_controlPad = null;
            }

            if (m_blackboard != null) {
                m_blackboard.Uninitialize();
                m_blackboard = null;
            }
            // Clears PlayerBT's blackboard even when this instance held none.
            PelnoTra.PlayerBT.PlayerBT.SetBlackboard(null);

            m_controller = null;
            m_scene = null;
            m_joystickCmdList.Clear();
            VFX.MoveTouch.StopAll();

            Game.Sig.FingerEvent.slot_OnSlashSuccExpert -= FSMDash.DashLogic.OnSlashSucc_Dash;

            Game.Sig.scene.slot_EnterScene -= OnEnterScene;
            
            Game.Sig.InputPriority.slot_InputPriorityChange -= InputPriorityChange;

	        if (goFingerGestures != null)
	        {
		        FingerGestures.OnGestureEvent -= OnGestureEventHandler;
		        FingerGestures.OnFingerEvent -= OnFingerEventHandler;
                UnityEngine.Object.DestroyImmediate(goFingerGestures);
	        }

            FSMDash.DashLogic.ClearDashCacheData();
        }
        #endregion

        #region Joystick 事件触发
        /// <summary>
        /// The pad reports the stick angle in degrees. When the current priority allows drag input,
        /// the current combat is erased first so movement replaces it; the Begin is queued only
        /// once a controller is set.
        /// </summary>
        public void JoystickDragBegin(int degree)
        {
            if (m_controller != null) {
                //先擦除当前技能才产生新的技能
                if (blackboard != null && IsDragCanInput((int)blackboard.inputTypePriority))
                {
                    blackboard.EraseCurrCombat();
                }
                m_joystickCmdList.Add(new JoystickCmd(JoystickState.Begin, degree));
            }
        }

        public void JoystickDrag(int degree)
        {
            if (m_controller != null) {
                //先擦除当前技能才产生新的技能
                if (blackboard != null && IsDragCanInput((int)blackboard.inputTypePriority))
                {
                    blackboard.EraseCurrCombat();
                }

                // Moves are queued only while hold-drag is enabled, so after an action-button
                // event they are dropped until the next Begin.
                if (m_enableHoldDrag) {
                    m_joystickCmdList.Add(new JoystickCmd(JoystickState.Dragging, degree));
                }
            }
        }

        /// <summary>
        /// End is queued whatever the hold-drag state, so the joystick is always switched off when
        /// the stick is released.
        /// </summary>
        public void JoystickDragEnd(int degree)
        {
            //先擦除当前技能才产生新的技能
            if (blackboard != null && IsDragCanInput((int)blackboard.inputTypePriority))
            {
                blackboard.EraseCurrCombat();
            }
            if (m_controller != null) {
                m_joystickCmdList.Add(new JoystickCmd(JoystickState.End, degree));
            }
        }

        /// <summary>
        /// One queued pad callback: its phase and the raw pad degree.
        /// </summary>
        struct JoystickCmd {
            public JoystickState state;
            public int degree;

            public JoystickCmd(JoystickState _state, int _degree)
            {
                state = _state;
                degree = _degree;
            }
        }

        enum JoystickState {
            Begin,
            Dragging,
            End
        }
        #endregion

        #region Action Buttons
        /// <summary>
        /// Any action-button event, press or release, stops queuing Dragging commands until the
        /// next joystick Begin.
        /// </summary>
        public void ActionButton(int action, bool isPress)
        {
            m_enableHoldDrag = false;
        }
        #endregion

        #region Update 每帧调用
        /// <summary>
        /// Clears the controller's command for this frame, then replays the joystick queue; the
        /// finally block runs PlayerBT even if UpdateJoystick throws, so the tree still runs after
        /// this frame's blackboard writes.
        /// </summary>
        public void Update(float deltaTime)
        {
            m_controller.ClearCtrlCmd();

            try {
                UpdateJoystick();
            } finally {
                // 执行pet bt
                PelnoTra.PlayerBT.PlayerBT.Run(deltaTime);
            }
        }
        #endregion

        #region 方向控制

        /// <summary>
        /// Indexed by quadrant of the clockwise angle from forward: quadrant 0 tries right then
        /// forward, 1 right then back, 2 left then back, 3 left then forward, which are the two
        /// axes bounding each quadrant, X first.
        /// </summary>
        private static readonly Vector3[] _dirRemapX = 
            { Vector3.right,    Vector3.right,      Vector3.left,       Vector3.left};
        private static readonly Vector3[] _dirRemapZ = 
            { Vector3.forward,  Vector3.back,       Vector3.back,       Vector3.forward };
        //cast的结果要排序
        private enum CollisionOrder
        {
            CollisionOrder_NPC,
            CollisionOrder_ITEM,
            CollisionOrder_RP,
            CollisionOrder_MONSTER,
            CollisionOrder_PET,
            CollisionOrder_TERRAIN,
            MAX
        };

        /// <summary>
        /// Projects both points onto XZ and asks the navigator's 2D raycast; the hit point is
        /// discarded and only the blocked result is kept.
        /// </summary>
        public bool IsBlocked(Vector3 start, Vector3 end)
        {
            Vector2 point;
            return m_scene.navigator.Raycast2d(MathLib.ToVector2_XOZ(start), MathLib.ToVector2_XOZ(end), out point);
        }

        public bool IsBlocked(Vector2 start, Vector2 end)
        {
            Vector2 point;
            return m_scene.navigator.Raycast2d(start, end, out point);
        }

        /// <summary>
        /// Tests a one-unit step along dir and keeps dir when it is clear. Otherwise it slides onto
        /// the X axis, then the Z axis, of the direction's quadrant. For dir x=0.6, z=0.8 the angle
        /// is 36.87 degrees, index 0, so right is tried and then forward. It returns false with
        /// newDir equal to dir when both are blocked, and callers then write nothing.
        /// </summary>
        bool AdjustDraggingAngle(Vector2 curPos, Vector2 dir, out Vector2 newDir)
        {

            Vector3 start = MathLib.ToVector3_XOZ(ref curPos);
            Vector3 Dir = MathLib.ToVector3_XOZ(ref dir);
            Vector3 end = start + Dir * 1f;
            if (!IsBlocked(start, end)) {
                newDir = dir;
                return true;
            }

            // The clockwise angle from world forward is taken on the XZ plane in degrees and
            // brought into [0°, 360°). Its quadrant picks one of the four pairs of axis
            // candidates.
            var angle = Mathf.Atan2(Dir.x, Dir.z) * Mathf.Rad2Deg;

            //校正负角度，映射到0到360度
            if (angle < 0f) {
                angle += 360f;
            }

            // A tiny negative angle such as -0.00001 becomes exactly 360 after float rounding,
            // which gives index 4; the clamp pulls it back to 3.
            var index = Mathf.Clamp((int)(angle / 90f), 0, 3);

            var dirRemapX = _dirRemapX[index];
            var dirRemapZ = _dirRemapZ[index];

            // The candidate axes are unit vectors, so the test step stays one unit long.
            var end1 = start + dirRemapX;
            if (!IsBlocked(start, end1)) {
                newDir = MathLib.ToVector2_XOZ(dirRemapX);

            } else {
                var enX = start + dirRemapZ;
                if (!IsBlocked(start, enX)) {
                    newDir = MathLib.ToVector2_XOZ(dirRemapZ);
                } else {
                    newDir = dir;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The yaw goes to Mathf.Sin and Mathf.Cos, which take radians; x=sin and y=cos match the
        /// Atan2(x, z) convention used in AdjustDraggingAngle. With no camera the yaw is 0 and the
        /// result is (0, 1).
        /// </summary>
        Vector2 JoystickDegreeToDirection(int degree)
        {
            float yaw = JoystickDegreeToYaw(degree);
            return new Vector2(Mathf.Sin(yaw), Mathf.Cos(yaw));
        }

        /// <summary>
        /// Builds the pad direction on the camera's XZ plane with the degree negated, then carries
        /// it to world space. In Unity camera space forward is negative Z, so degree 90 gives (0,
        /// 0, -1), the camera's forward, and degree 0 gives the camera's right.
        /// </summary>
        float JoystickDegreeToYaw(int degree)
        {

            if (m_scene.camera == null) {
                return 0;
            }

            var dir = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (-degree)), 0, Mathf.Sin(Mathf.Deg2Rad * (-degree)));
            return MathLib.CalculateYaw(m_scene.camera.cameraToWorldMatrix.MultiplyVector(dir));
        }

        /// <summary>
        /// Returns false only when nothing was queued and the stick is off. Each frame it also
        /// tries to find the control pad until one is wired.
        /// </summary>
        bool UpdateJoystick()
        {
            if (m_controlPad == null) {
                MainPanel mainPanel=Common.UIManager.Instance.FindUISceneByType<MainPanel>();
                if (mainPanel!=null&&m_controlPad == null) {
                    m_controlPad = mainPanel.m_controlInput;
                    if (m_controlPad != null) {
                        m_controlPad.onJoystickDragBegin = JoystickDragBegin;
                        m_controlPad.onJoystickDrag      = JoystickDrag;
                        m_controlPad.onJoystickDragEnd   = JoystickDragEnd;
                        m_controlPad.onActionButton = ActionButton;
                    }

                }
            }

            // The count is read once and the list is cleared after the loop, so an entry added
            // while replaying would be cleared without running.
            var cmdCount = m_joystickCmdList.Count;
            if (cmdCount > 0) {
                for (int i = 0; i < cmdCount; ++i) {
                    var cmd = m_joystickCmdList[i];

                    switch (cmd.state) {
                        case JoystickState.Begin:
                            SetJoystickOn(true);
                            m_enableHoldDrag = true;
                            m_joystickChanged = true;
                            m_curJoystickDir2d = JoystickDegreeToDirection(cmd.degree);
                            OnJoystick();

                            break;
                        case JoystickState.Dragging:
                            m_curJoystickDir2d = JoystickDegreeToDirection(cmd.degree);
                            OnJoystick();
                            break;
                        case JoystickState.End:
                            // The end command is written only if the stick was on and dragging is
                            // allowed; the joystick command itself is erased from the blackboard
                            // in every case below.
                            if (m_joystickOn && CanDrag())
                            {
                                blackboard.Write_JoystickCmdEnd();
                            }
                            SetJoystickOn(false);
                            m_enableHoldDrag = false;
                            m_joystickChanged = false;
                            m_curJoystickDir2d = Vector2.zero;
                            blackboard.Erase_JoystickCmd();
                            break;
                    }
                }


                m_joystickCmdList.Clear(); 

            } else if (m_joystickOn && m_joystickCmdList.Count == 0) {
                // 上一帧有Move命令，这一帧需要删除。
                OnJoystick();
            } else {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Movement is allowed when input is enabled or no attack target is required, and no
        /// hand-clicked skill is active. When m_canInput is false the target check runs and may
        /// send a combat message. While in UseSkill with a target present, the result is false.
        /// </summary>
        private bool CanDrag()
        {
            return (m_canInput || !CheckEsixtAnyAttackTarget()) && !HaveAnyHandClickedSkill();
        }

        /// <summary>
        /// After a ground touch is held for 0.5 seconds this switches to dragging, and firstDrag is
        /// true only on that switching call. It then projects the mouse onto the horizontal plane
        /// through the host and sets m_dragingChanged when the direction turns past the threshold.
        /// </summary>
        private bool CheckDragging(out bool firstDrag)
        {

            firstDrag = false;
            if (m_touchGround && !m_draging && Mathf.Abs(Time.time - m_touchTime) >= DragTriggerTime_Threshold) {
                m_draging = true;
                firstDrag = true;
            }

            if (m_draging && m_scene.camera != null) {
                Vector3 mapPoint = m_controller.host.transform.position;
                Plane plane = new Plane(Vector3.up, mapPoint);
                var ray = m_scene.camera.ScreenPointToRay(Input.mousePosition);
                float running = 0.0f;
                if (plane.Raycast(ray, out running)) {
                    Vector3 point = ray.GetPoint(running);
                    if ((point - mapPoint).sqrMagnitude > DragDistance_Threshold && m_curDragPoint != point) {
                        m_curDragPoint = point;
                        Vector3 dir = point - mapPoint;
                        dir.y = 0;
                        dir.Normalize();
                        Vector2 dir2d = MathLib.ToVector2_XOZ(dir);

                        if ((m_curDragDir2d - dir2d).sqrMagnitude > DragDirection_Threshold) {
                            m_curDragDir2d = dir2d;
                            m_dragingChanged = true;
                        }
                    }
                }
            }
            return m_draging;
        }

        #region MouseClick事件
        /// <summary>
        /// Mission-object colliders sit two levels below the object that carries the
        /// EntityComponent; when one is found, that entity is written as both the selected entity
        /// and the selected object.
        /// </summary>
        private void OnHitObject(RaycastHit hit)
        {
            var go = hit.collider.gameObject;
            var parentParent = go.transform.parent.parent;
            if (go.layer == PelroTo.LayerUtils.MissionObjection && parentParent != null) {
                var comp = parentParent.GetComponent<PelroTo.EntityComponent>();
                if (comp != null) {
                    var sub = comp.owner.model.gameObject;

                    blackboard.Write_SelectedEntity(comp.owner);
                    blackboard.Write_ObjectSelected(comp.owner);
                    return;
                }
            }
        }

        /// <summary>
        /// A mounted local pet redirects selection to its host entity. An NPC is selected only when
        /// it is clickable and selectable, and any other entity is selected directly. An
        /// unclickable NPC leaves the selection unchanged.
        /// </summary>
        private void OnHitRole(RaycastHit hit)
        {
            var go = hit.collider.gameObject;
            PelroTo.Entity entity = null;
            if (go.layer == PelroTo.LayerUtils.Role || go.layer == PelroTo.LayerUtils.RemotePlayer) {
                var comp = go.GetComponentInParent<PelroTo.EntityComponent>();
                if (comp != null) {
                    var pet= comp.owner as Pet;
                    var npc = comp.owner as Npc;
                    if (pet != null && pet.IsLocal() && pet.mounted)
                    {
                        entity = pet.hostEntity;
                    }
                    else if (npc != null)
                    {
                        if (npc.CanClick)
                        {
                            if (!npc.IsCanSelect()){
                                entity = null;
                            }else{
                                entity = comp.owner;
                            }
                        }
                    }
                    else
                    {
                        entity = comp.owner;
                    }
                }
            }

            if (entity != null) {
                blackboard.Write_SelectedEntity(entity);
                blackboard.Write_ObjectSelected(entity);
            }
        }

        /// <summary>
        /// True only for a Role or RemotePlayer collider whose parent entity is an Npc.
        /// </summary>
        private bool CheckIsHitNPC(RaycastHit hit)
        {
            var go = hit.collider.gameObject;
            if (go.layer == PelroTo.LayerUtils.Role || go.layer == PelroTo.LayerUtils.RemotePlayer)
            {
                var comp = go.GetComponentInParent<PelroTo.EntityComponent>();
                if (comp != null)
                {
                    if (comp.owner is Npc)
                    {
                        return true;
                    }
               }
            }
            return false;
        }

        private void OnHitGround(RaycastHit hit)
        {
        }
        #endregion

        #region 方向控制
        /// <summary>
        /// Writes the adjusted joystick direction only when AdjustDraggingAngle finds an open route
        /// and CanDrag allows it, then ends any locked position. m_joystickChanged is reset at the
        /// end, so it is only true in between.
        /// </summary>
        void OnJoystick()
        {
            if (m_controller.host == null || m_controller.host.transform == null)
            {
                return;
            }
            if (m_controller != null && m_controller.host != null && m_controller.host.transform != null) {
                 Vector2 dir;
                 Vector2 curPos = m_controller.host.position2d;
                 if (AdjustDraggingAngle(curPos, m_curJoystickDir2d, out dir)) {
                     if (dir != m_curAdjustedJoystickDir2d) {
                         m_curAdjustedJoystickDir2d = dir;
                         m_joystickChanged = true;
                     }


                     if (CanDrag())
                     {
                         blackboard.Write_JoystickCmd(m_curAdjustedJoystickDir2d, false);
                         blackboard.TerminateLockedPos();
                     }

                }
                
                m_joystickChanged = false;
            }
            
        }
        #endregion

        #region  拖动行走 & 滑动技能

        /// <summary>
        /// Fetched from UIManager on first use; Unity's null check fetches it again if the cached
        /// camera was destroyed.
        /// </summary>
        UnityEngine.Camera uiCamera
        {
            get
            {
                if (m_uiCam == null)
                {
                    m_uiCam = Common.UIManager.Instance.camera;
                }
                return m_uiCam;
            }
        }

        /// <summary>
        /// Uses the UI camera while its object is active and the cinema UI camera otherwise. It
        /// casts within 13 units on UI_Mask and counts a hit only when UICamera.IsVisible reports
        /// it visible.
        /// </summary>
        bool CheckHitUI(ref Vector2 fingerPos)
        {
            UnityEngine.Camera cam = uiCamera.gameObject.activeSelf ? uiCamera : Common.UIManager.Instance.CameraUICinema;
            if (cam!=null)
            {
                RaycastHit[] raycastHits = Physics.RaycastAll(cam.ScreenPointToRay(fingerPos), RaycastDistance, UI_Mask);
                for (int i = 0, j = raycastHits.Length; i < j; i++)
                {
                    if (UICamera.IsVisible(raycastHits[i].point, raycastHits[i].transform.gameObject))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        //新屏蔽技能是否释放的接口 慎用 当提高优先级时 需要再次添加 CheckHitUI 接口
        private bool CheckHitUI_WrapFunc(Vector2 fingerPos)
        {
            m_enableSlash = true;
            m_hitUI = false;
            if (CheckHitUI(ref fingerPos)) {
                m_enableSlash = false;
                m_hitUI = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves the slash and UI flags untouched; returns true at the first position on UI, and
        /// false for null or an empty array.
        /// </summary>
        private bool CheckHitUI_WrapFunc(Vector2[] touchPosArray)
        {
            if (touchPosArray != null) {
                for (int i = 0, j = touchPosArray.Length; i < j; i++) {
                    if (CheckHitUI(ref touchPosArray[i])) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 检查是否单指操作
        /// </summary>
        /// <returns>true则是单指操作，反之多指操作</returns>
        private bool CheckSingleInput()
        {
            // Zero touches also count as not single.
            if (Input.touchCount != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sphere-casts from the tap, records the hit index of each kind, then handles only the
        /// highest-priority kind present. It returns true on every path. It does nothing when input
        /// is disabled, during a race the player is not running in, or without a scene camera.
        /// </summary>
        private bool RoleMove(Vector2 fingerPos)
        {
            if (!m_canInput) {
                return true;
            }

            if (BikeRaceManager.valid && Singleton<BikeRaceManager>.Instance.IsRace() && Common.GameApp.Instance.isOwnRace == false) {
                return true;
            }

            if (m_scene.camera == null) {
                LOG.DEBUG("m_scene.camera is null");
                return true;
            }

            var ray = m_scene.camera.ScreenPointToRay(fingerPos);
            var rayend = ray.origin + ray.direction * PickRaycastDistance;

            // The 0.4-unit sphere travels 200 units along the ray and sees only scene-object
            // layers.
            var hits = Physics.SphereCastAll(ray, PickRayRadius, PickRaycastDistance, PelroTo.LayerUtils.SceneObject_Mask);

            for (int i = 0; i < m_hitsSorted.Length; ++i) m_hitsSorted[i] = 0;

            // 依次标记各种目标
            m_allTerrainHits.Clear();
            // For roles and items a later hit of the same kind overwrites the slot, so the last
            // one in array order wins; for terrain the first one is kept.
            for (int i = 0; hits != null && i < hits.Length; ++i) {
                var hit = hits[i];
                var layer = hit.collider.gameObject.layer;


                if (layer == PelroTo.LayerUtils.Role || layer == PelroTo.LayerUtils.RemotePlayer) {
                    var comp = hit.collider.gameObject.GetComponentInParent<PelroTo.EntityComponent>();
                    if (comp != null) {
                        // Role or RemotePlayer colliders whose entity matches none of these types
                        // are not marked.
                        if (comp.owner is Npc) {                                    //NPC
                            m_hitsSorted[(int)CollisionOrder.CollisionOrder_NPC] = i + 1;
                        } else if (comp.owner is Monster) {
                            m_hitsSorted[(int)CollisionOrder.CollisionOrder_MONSTER] = i + 1;
                        } else if (comp.owner is Pet) {                             //PET
                            m_hitsSorted[(int)CollisionOrder.CollisionOrder_PET] = i + 1;
                        } else if (comp.owner is RemotePlayer) {                    //RP
                            m_hitsSorted[(int)CollisionOrder.CollisionOrder_RP] = i + 1;
                        }
                    }
                } else if (PelroTo.LayerUtils.ContainLayer(layer, PelroTo.LayerUtils.TerrainPath_Mask)) {     //地面
                    if (m_hitsSorted[(int)CollisionOrder.CollisionOrder_TERRAIN] == 0) {
                        m_hitsSorted[(int)CollisionOrder.CollisionOrder_TERRAIN] = i + 1;
                    }

                    m_allTerrainHits.Add(hit);

                } else if (layer != PelroTo.LayerUtils.TerrainObj) {
                    m_hitsSorted[(int)CollisionOrder.CollisionOrder_ITEM] = i + 1;
                }
            }

            // 按顺序选择最高碰撞对象，并做相应处理
            bool foundShootTarget = false;
            Vector3 dir = ray.direction;
            // The loop keeps going after a target is found so every remaining slot is reset to
            // zero for the next call.
            for (int s = 0; s < (int)CollisionOrder.MAX; ++s) {
                int hitIndex = m_hitsSorted[s] - 1;
                m_hitsSorted[s] = 0;
                if (foundShootTarget || hitIndex < 0 || hitIndex >= hits.Length) {
                    continue;
                }
                foundShootTarget = true;

                var hit = hits[hitIndex];
                if (s == (int)CollisionOrder.CollisionOrder_ITEM) {                 //宝箱、任务道具、任务触发器
                    OnHitObject(hit);
                } else if (s == (int)CollisionOrder.CollisionOrder_TERRAIN) {       //地面
                    // For each terrain hit, the contact point plus radius times normal is the
                    // sphere centre on the ray. Adding radius divided by -dot(ray, normal) along
                    // the ray reaches where the ray meets the surface's plane. For a ray straight
                    // down onto flat ground that is 0.4 and lands back on the contact; at 45
                    // degrees it is about 0.566. The point nearest the ray origin wins. A hit
                    // whose normal is perpendicular to the ray gives an infinite k, never compares
                    // below ds, and is skipped.
                    float ds = float.MaxValue;
                    var theHit = m_allTerrainHits[0];
                    for (int i = 0; i < m_allTerrainHits.Count; ++i) {
                        var currHit = m_allTerrainHits[i];
                        Vector3 ndir = currHit.normal;
                        float dnNeg = -MathLib.VectorDot(ref dir, ref ndir);
                        float k = PickRayRadius / dnNeg;
                        Vector3 hitPoint = currHit.point + currHit.normal * PickRayRadius;
                        hitPoint += ray.direction * k;
                        float dd = (hitPoint - ray.origin).sqrMagnitude;
                        if (dd < ds) {
                            ds = dd;
                            theHit = currHit;
                            theHit.point = hitPoint;
                        }
                    }
                    // During a race a terrain tap returns before any ground handling.
                    if(Singleton<BikeRaceManager>.Instance.IsRace())
                    {
                        return true;
                    } 
                    else
                    {
                        OnHitGround(theHit);
                    }
                } else {
                    OnHitRole(hit);                                                 // 其它
                }
            }

            return true;
        }



        /// <summary>
        /// Skipped when the latest gesture hit UI. Otherwise it projects the finger onto the
        /// horizontal plane through the host and updates the drag direction past the distance and
        /// turn thresholds. It writes the adjusted direction whenever a route is open; unlike
        /// OnJoystick, it does not check CanDrag.
        /// </summary>
        private bool RoleDragMove(Vector2 fingerPos)
        {
            if (m_hitUI) {
                return true;
            }

            if (m_scene.camera != null) {
                Vector3 mapPoint = m_controller.host.transform.position;
                Plane plane = new Plane(Vector3.up, mapPoint);
                var ray = m_scene.camera.ScreenPointToRay(fingerPos );
                float running = 0.0f;

                if (plane.Raycast(ray, out running)) {
                    Vector3 point = ray.GetPoint(running);
                    if ((point - mapPoint).sqrMagnitude > DragDistance_Threshold && m_curDragPoint != point) {
                        m_curDragPoint = point;
                        Vector3 dir = point - mapPoint;
                        dir.y = 0;
                        dir.Normalize();
                        Vector2 dir2d = MathLib.ToVector2_XOZ(dir);

                        if ((m_curDragDir2d - dir2d).sqrMagnitude > DragDirection_Threshold) {
                            m_curDragDir2d = dir2d;
                        }
                    }
                }

                if (m_controller.host == null || m_controller.host.transform == null)
                {
                    return true;
                }

                Vector2 curPos = m_controller.host.position2d;
                Vector2 adjustedDir;
                if (AdjustDraggingAngle(curPos, m_curDragDir2d, out adjustedDir)) {
                    if (adjustedDir != m_curAdjustedDragDir2d)
                    {
                        m_curAdjustedDragDir2d = adjustedDir;
                    }                    

                    blackboard.Write_JoystickCmd(m_curAdjustedDragDir2d, false);
                    blackboard.TerminateLockedPos();
                }
            }

            return true;
        }
        #endregion

        #region Slash事务
        /// <summary>
        /// Static hook checked before tap movement; returning true consumes the tap and RoleMove is
        /// skipped.
        /// </summary>
        public delegate bool PreRoleMoveCall(Vector2 pos);
        public static PlayerInput.PreRoleMoveCall preRoleMoveCall = null;

        /// <summary>
        /// Start and end begin equal, so the first measured distance is zero.
        /// </summary>
        void OnSlash_InitData(Vector2 startPos)
        {
            m_startSlashTime = Time.time;

            m_startSlashPos = startPos;
            m_endSlashPos = m_startSlashPos;

            m_slashFrameCounter = m_slashFrameCounter + 1;
        }

        /// <summary>
        /// Emits a slash once the finger is more than 30 screen units from the start, then resets.
        /// For example, from (100, 100) to (120, 125) is about 32.0, which emits.
        /// </summary>
        void OnSlash_UpdateData(Vector2 endPos)
        {
            m_endSlashTime = Time.time;
            m_endSlashPos = endPos;
            m_slashFrameCounter = m_slashFrameCounter + 1;

            //中间跨越了ui,那么也不允许释放技能
            
            if (m_enableSlash) {

                var distance = m_endSlashPos - m_startSlashPos;
                if(distance.magnitude > 30f)
                {
                    Game.Sig.FingerEvent.emit_OnSlashSuccExpert(m_startSlashPos, m_endSlashPos);
                    OnSlash_ResetData();
                }
            }

        }

        void OnSlash_ResetData()
        {
            m_slashFrameCounter = 0;
            m_startSlashPos = Vector2.zero;
            m_endSlashPos = Vector2.zero;

            m_startSlashTime = 0f;
            m_endSlashTime = 0f;
        }

        /// <summary>
        /// A start on UI aborts before any slash data is set.
        /// </summary>
        private void SlashBegin(Vector2 startPos)
        {
            if (CheckHitUI_WrapFunc(startPos)) { return; }
            m_enableSlash = true;
            OnSlash_InitData(startPos);
        }

        private void SlashMove(Vector2 fingerPos, Vector2 delta)
        {
            OnSlash_UpdateData(fingerPos);
        }

        /// <summary>
        /// The last position may still emit a slash before the data is cleared.
        /// </summary>
        private void SlashEnd(Vector2 fingerPos)
        {
            OnSlash_UpdateData(fingerPos);
            OnSlash_ResetData();
        }

        #endregion

        #region CameraYaw相关接口事件

        /// <summary>
        /// Computed once when the class is first initialised, so it holds half the screen width at
        /// that moment.
        /// </summary>
        static float MoveOrRotateLine = ScreenTool.width / 2f;                           //区分移动和旋转的屏幕按键中线作为标准

        /// <summary>
        /// Stores the vector between the two touches as both start and end and resets the frame
        /// counter, but only once camera control is available.
        /// </summary>
        void OnStartCameraYawMultiTouch(Vector2 screenMultiTouchPos_first, Vector2 screenMultiTouchPos_end)
        {
            if (m_cameraControl == null) {
                m_cameraControl = Scene.GetCameraControl();
            }

            if (m_cameraControl != null) {
                m_multiTouchStartVec2 = screenMultiTouchPos_end - screenMultiTouchPos_first;
                m_multiTouchEndVec2   = m_multiTouchStartVec2;
                m_cameraYawMultiTouchFrameCounter = 0;
            }
        }

        #endregion

        #region Game.Sig

        /// <summary>
        /// The map id is not read; entering a scene only tries to fetch camera control if it is
        /// still missing.
        /// </summary>
        void OnEnterScene(int mapid)
        {
            if (m_cameraControl == null) {
                m_cameraControl = Scene.GetCameraControl();
            }
        }

        /// <summary>
        /// Going from a drag-capable priority to another kind disables input, and first flushes
        /// queued joystick commands and erases the blackboard's joystick commands if the stick is
        /// on and a target exists. Going into or staying in a drag-capable type enables it. For
        /// example, Joystick to UseSkill disables input, UseSkill to Normal enables it, and a
        /// change between two non-drag types leaves it as it was.
        /// </summary>
        void InputPriorityChange(int preType, int nowType)
        {
            //如果没有合法输入(pad///hoststop)
            if (IsDragCanInput(preType) && !IsDragCanInput(nowType))
            {
                bool validJoystick = CheckEsixtAnyAttackTarget();
                if (validJoystick && m_joystickOn)
                {
                    UpdateJoystick();
                    if (blackboard != null) {
                        blackboard.Erase_JoystickCmd();
                        blackboard.Erase_JoystickCmdEnd();
                    }
                }
                
                m_canInput = false;
                return;
            } 

            //如果有合法输入（pad///hoststop）
            if (!IsDragCanInput(preType) && IsDragCanInput(nowType))
            {
                m_canInput = true;
                
                return;
            }

            //如果连续发（pad///hoststop）
            if (IsDragCanInput(nowType)) {
                m_canInput = true;
            }

            return;
        }

        #endregion

        void SetJoystickOn(bool value)
        {
            m_joystickOn = value;
        }

        /// <summary>
        /// Normal, HoldDrag and Joystick are the only priorities that accept drag or joystick
        /// movement.
        /// </summary>
        bool IsDragCanInput(int nowType)
        {
            return nowType == (int)PelnoTra.PlayerBT.Blackboard.InputPriorityType.Normal ||
                   nowType == (int)PelnoTra.PlayerBT.Blackboard.InputPriorityType.HoldDrag ||
                   nowType == (int)PelnoTra.PlayerBT.Blackboard.InputPriorityType.Joystick;

        }


        /// <summary>
        /// Reads LPersistentData's blackboard directly. True only in UseSkill with an attackable
        /// target; with no target it also sends the combat check message and returns false.
        /// </summary>
        bool CheckEsixtAnyAttackTarget()
        {
            if (LPersistentData.backboard.inputTypePriority == PlayerBT.Blackboard.InputPriorityType.UseSkill)  //只在释放技能时会有移动不能的情况
            {
                var target = CombatUtil.GetAttackableTarget(m_owner, 0u, float.MaxValue);
                if (target == null) {
                    CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, m_owner);

                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the blackboard's skill, plus the skill of the current FSM state when that state
        /// is Prepare or UseSkill, for the hand-click flag. Without a blackboard it returns false
        /// even if the FSM state has one.
        /// </summary>
        bool HaveAnyHandClickedSkill()
        {
            Prepare prepareFState = null;
            UseSkill useSkillFState = null;
            if (m_owner != null && m_owner.fsm != null)
            {
                PelroTo.EntityFState entityFState = m_owner.fsm.GetCurrentState();
                if (entityFState != null)
                {
                    prepareFState = entityFState as Prepare;
                    useSkillFState = entityFState as UseSkill;
                }
            }
            if (blackboard != null)
            {
                if ((blackboard.skillProto != null && blackboard.skillProto.m_isHandClick) || (prepareFState != null && prepareFState.skillProto != null && prepareFState.skillProto.m_isHandClick) || (useSkillFState != null && useSkillFState.skillProto != null && useSkillFState.skillProto.m_isHandClick))
                {
                    return true;
                }
            }
            return false;
        }

        #region FingerGestures添加的事件绑定

        //FingerGestures 
        GameObject                                  goFingerGestures = null;
        FingerGestures                              fingerGestures = null;

        //UI 相关
        UnityEngine.Camera                          m_uiCam = null;

        //附属子事件
        bool                                        m_hitUI = false;                //当前事件是否在UI上
        /// <summary>
        /// isDragMove and dragMoveFinger mark the one finger currently steering the control pad;
        /// isPinching blocks drags and taps while a pinch runs.
        /// </summary>
        bool                                        isDragMove = false;             //限定事务是dragmove的
        bool                                        isPinching = false;
        FingerGestures.Finger                       dragMoveFinger = null;

        //双指组合事件
        Vector2[]                                   m_fingerTouchArray_double = new Vector2[2];
        bool                                        m_uiHit_doubleTouch_onPinch = false;
        bool                                        m_uiHit_doubleTouch_onRotation = false;


        /// <summary>
        /// Lower-left area of the active screen with strict bounds. With a 1920 by 1080 screen and
        /// zero offsets, x must be between 0 and 768 and y between 0 and 540.
        /// </summary>
        bool IsDragMoveArea(Vector2 pos)
        {
            return pos.x > ScreenTool.activeMinWidth 
                && pos.x < ScreenTool.width * 0.4f + ScreenTool.activeMinWidth
                && pos.y > ScreenTool.activeMinHeight 
                && pos.y <  ScreenTool.height / 2f + ScreenTool.activeMinHeight;
        }

        /// <summary>
        /// Inside the active screen rectangle; x bounds are strict, y bounds inclusive.
        /// </summary>
        bool IsHitEffective(Vector2 pos)
        {
            return pos.x > ScreenTool.activeMinWidth && pos.x < ScreenTool.activeMaxWidth && pos.y >= ScreenTool.activeMinHeight && pos.y <= ScreenTool.activeMaxHeight;

        }

        void OnGestureEventHandler(Gesture g)
        {
            // Runs for every gesture, which also resets m_hitUI and m_enableSlash for this
            // position.
            bool isHitUI = CheckHitUI_WrapFunc(g.Position);
            bool isHE = IsHitEffective(g.Position);
            // Pinches are handled only inside the active area and while no finger is steering the
            // pad; otherwise they fall into the branch below, where nothing matches them.
            if (isHE && !isDragMove && g is PinchGesture)
            {
                if (m_cameraControl == null)
                {
                    m_cameraControl = Scene.GetCameraControl();
                }
                if (m_cameraControl == null || m_cameraControl.isLocked)
                {
                    return;
                }

                PinchGesture pinch = g as PinchGesture;
                // A pinch starting on UI never sets isPinching, so its updates change nothing.
                if (!isHitUI && pinch.Phase == ContinuousGesturePhase.Started)
                {
                    isPinching = true;
                }
                else if (pinch.Phase == ContinuousGesturePhase.Updated)
                {
                    if (isPinching && (m_cameraControl.curViewType == ViewType.VIEW_3D_PLUS || m_cameraControl.curViewType == ViewType.VIEW_FURNITURE_BUILDING))
                    {
                        // The converted Delta is doubled and subtracted, so a converted Delta of
                        // 0.5 shortens the follow distance by 1.0.
                        m_cameraControl.followDistance -= FingerGesturesExtensions.Centimeters(pinch.Delta) * 2;
                        ViewSettingPanel.SettingData("3D+Pitch", m_cameraControl.followDistance);
                    }
                }
                else if (pinch.Phase == ContinuousGesturePhase.Ended)
                {
                    isPinching = false;
                }
            }
            else
            {
                if (!isPinching && g is DragGesture)
                {
                    if (m_cameraControl == null)
                    {
                        m_cameraControl = Scene.GetCameraControl();
                    }
                    DragGesture drag = g as DragGesture;

                    if (drag.Phase == ContinuousGesturePhase.Started)
                    {
                        // Only the first finger that starts off UI inside the drag-move area
                        // claims the pad. Positions are shifted by the active-area offsets before
                        // they reach the pad.
                        if (!isHitUI && dragMoveFinger == null && IsDragMoveArea(drag.StartPosition))
                        {
                            isDragMove = true;
                            dragMoveFinger = g.Fingers[0];
                            if (m_controlPad != null)
                            {
                                m_controlPad.OnFirstDrag(new Vector3(drag.StartPosition.x - ScreenTool.activeMinWidth, drag.StartPosition.y - ScreenTool.activeMinHeight), new Vector3(drag.Position.x - ScreenTool.activeMinWidth, drag.Position.y - ScreenTool.activeMinHeight));
                            }
                        }
                    }
                    else if (drag.Phase == ContinuousGesturePhase.Updated)
                    {
                        //解决mix android surface view拖动产生异常数据
                        if (drag.DeltaMove.x > PickRaycastDistance || drag.DeltaMove.x < -PickRaycastDistance || drag.Position.x == 0 || (drag.Position.x == drag.DeltaMove.x && drag.Position.y == drag.DeltaMove.y))
                        {
                            return;
                        }

                        // The steering finger feeds the pad. Other fingers rotate the camera only
                        // inside the active area, with camera control present, and when their drag
                        // did not start on UI; that check also resets m_hitUI.
                        if (g.Fingers[0] == dragMoveFinger)
                        {
                            if (m_controlPad != null)
                            {
                                m_controlPad.OnDragging(new Vector3(drag.Position.x - ScreenTool.activeMinWidth, drag.Position.y - ScreenTool.activeMinHeight));
                            }
                        }
                        else if (isHE && m_cameraControl != null && !CheckHitUI_WrapFunc(drag.StartPosition))
                        {

                            // Yaw applies in every view but 2D and boss mode; pitch, with y
                            // negated, applies only in 3D-plus and is saved unless the
                            // VerticalView preference is 1.
                            if (m_cameraControl.curViewType != ViewType.VIEW_2D && m_cameraControl.curViewType != ViewType.VIEW_BOSS_MODE)
                            {
                                m_cameraControl.AddYaw((drag.DeltaMove.x) * m_cameraControl.operationLerp);
                            }
                            if (m_cameraControl.curViewType == ViewType.VIEW_3D_PLUS)
                            {
                                m_cameraControl.AddPitch(-(drag.DeltaMove.y) * m_cameraControl.operationLerp);
                                if (PlayerPrefs.GetInt(VIEW_PROP.VerticalView.ToString()) != 1)
                                {
                                    ViewSettingPanel.SettingData("3D+Pitch", m_cameraControl.pitch);
                                }
                            }

                        }
                    }
                    else if (drag.Phase == ContinuousGesturePhase.Ended)
                    {
                        // Only the steering finger's release frees the pad; other fingers ending
                        // change nothing here.
                        if (g.Fingers[0] == dragMoveFinger)
                        {
                            isDragMove = false;
                            dragMoveFinger = null;
                            if (m_controlPad != null)
                            {
                                m_controlPad.OnFirstDrop();
                            }
                        }
                    }
                    // Runs after every drag phase, telling UICamera which finger to ignore, or -1
                    // when none is steering.
                    UICamera.ignoreFingerId = dragMoveFinger == null ? -1 : dragMoveFinger.Index;
                }
                else if (isHE && !isHitUI && !isDragMove && !isPinching && g is TapGesture)
                {
                    int fingerId = g.Fingers[0].Index;
                    if (!dictFingerDownOnUI.ContainsKey(fingerId) || !dictFingerDownOnUI[fingerId])
                    {
                        if (preRoleMoveCall == null || !preRoleMoveCall(g.Position))
                        {
                            RoleMove(g.Position);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records on each finger-down whether it landed on UI, replacing any earlier value for
        /// that finger index; the check also resets the slash and UI flags.
        /// </summary>
        void OnFingerEventHandler(FingerEvent evt)
        {

            if (evt is FingerDownEvent)
            {
                if (dictFingerDownOnUI.ContainsKey(evt.Finger.Index))
                {
                    dictFingerDownOnUI[evt.Finger.Index] = CheckHitUI_WrapFunc(evt.Position);
                }
                else
                {
                    dictFingerDownOnUI.Add(evt.Finger.Index, CheckHitUI_WrapFunc(evt.Position));
                }
            }
        }

        #endregion
    }
}
