/*
 * Base class for scene objects that keeps the logical state (identity code, state machines,
 * facing, scale, LOD values) apart from the visual skin it drives. Setup goes through Initialize
 * or ReInitialize, which both attach the skin under a root GameObject and then call the
 * overridable hooks InitializeComponent, SetupFSM and the PFSM setup in a fixed order. Each frame
 * Update runs the command controller, the physics, entity and PFSM state machines, animation
 * events and the rotation interpolator. Position is written to the skin root, or to m_posData
 * while the entity rides as a passenger. Facing is held in radians by the interpolator and copied
 * to the skin root's Y rotation.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using PelnoTra;
using PelnoTra.PFSM;

namespace PelroTo
{
    /// <summary>
    /// 所有动态对象的基类
    /// 逻辑部分与显示部分解耦
    /// </summary>
    public class Entity : IActionCmdTranslator, IAnimEventInterface, System.IComparable<Entity>
    {
#region Constants
        /// <summary>
        /// Squared-length threshold shared by the direction helpers below: XZ offsets shorter than
        /// sqrt(0.001), about 0.0316 units, are treated as no direction and leave the facing
        /// unchanged.
        /// </summary>
        public const float Epsilon_RotateLenSq = 0.001f;
        public const float Epsilon_MoveToDisSq = 0.01f;
        public const float Epsilon_MoveToBlockErrorDis = 0.001f;           //碰撞误差值

        /// <summary>
        /// 540 degrees expressed in radians (about 9.42), the interpolator speed set at
        /// initialization and restored when SetRotationSpeed receives zero or a negative value.
        /// </summary>
        public const float BaseRotationSpeed = 540.0f * Mathf.Deg2Rad;    //基础转身速度

        public const float BaseMoveSpeed = 5.0f;

        public const int Max_BlockFrame = 30;
        public const int Max_Remoter_BlockFrame = 60;               //遥控Block超时次数
#endregion
        /// <summary>
        /// When true, the position setters and the position getter use m_posData instead of the
        /// skin root; Uninitialize resets it to false.
        /// </summary>
        public bool m_mountAsPassenger = false;      //当此单位作为乘客时，为true。

        public override string ToString()
        {
            // Used for debugging and log output; the same type-and-code pair also names the root
            // GameObject.
            return string.Format("{0}:{1}", GetType().Name, code);
        }

        ///<summary>
        ///获取与实际位移速度相匹配的动画播放的加速度
        ///</summary>
        public float GetCurrentMoveAnimSpeedScale()
        {
            // Dividing by body scale makes larger bodies play the move animation more slowly for
            // the same speed, e.g. a speed scale of 1.5 on a body scale of 2 gives 0.75. The
            // bodyScale setter never stores zero or a negative value, so the division is always
            // defined.
            return m_moveSpeedScale / m_bodyScale;
        }
        #region Non_Serialized_Members
        /// <summary>
        /// Zero when the entity is not initialized; Uninitialize sets it back to zero, and
        /// CompareTo orders entities by it.
        /// </summary>
        protected ulong m_code = 0;                            //唯一标识
        protected int m_entityId = 0;                           //配置中的Entity Id

        //Physics
        protected Vector3 m_posData = Vector3.zero;          //此单位作为乘客时，使用pos，因为此时单位的transform.position已经被Carrier接管了.
        /// <summary>
        /// Physics state machine, ticked in Update before the entity FSM; its ID comparer and hash
        /// are installed by the static constructor.
        /// </summary>
        protected FSM<PhysicsState> m_physicsState = new FSM<PhysicsState>(PhysicsState.UnDefine);

        protected BaseScene m_scene = null;                 //场景

        /// <summary>
        /// Created by SetupFSM and destroyed in Uninitialize; the goal-state loop in Update and the
        /// transition checks read it.
        /// </summary>
        protected EntityFSM m_fsm = null;
        protected PFSM m_pfsm = null;

        /// <summary>
        /// Optional command source assigned through actionCmdController; Update ticks it first so
        /// the state machines see this frame's commands.
        /// </summary>
        protected ActionCmdController m_controller = null;
        /// <summary>
        /// Holds the facing angle in radians: Get is the angle shown now and GetDest is the angle
        /// being turned toward.
        /// </summary>
        protected MathEx.Interpolator_Linear m_roter = null;        //旋转插值器

        protected uint m_lodWeight = 0;
        protected bool m_lodImmutable = false;                      //为真时，m_lod与m_vfxLOD不受改变

        protected GameObject m_gameObject = null;                   //对象的根对象，注意，每个entity都会有，但只有远程的entity会加到场景中。
        /// <summary>
        /// Uniform model scale, kept above zero by the bodyScale setter.
        /// </summary>
        protected float m_bodyScale = 1f;
        protected float m_moveSpeedScale = 1f;

        /// <summary>
        /// Last normalized XZ direction passed to SetDirection; comparing against it lets repeated
        /// calls with the same direction skip the turn recalculation.
        /// </summary>
        protected Vector3 m_movingDirection = Vector3.forward;

        protected EntityPropertySet m_props = null;

        protected EntitySkin m_skin;

        //特效类
        protected VFXLODLevel m_vfxLODLevel = VFXLODLevel.Hide;
        #endregion

        /// <summary>
        /// Runs once for the type and sets the ID comparison and hashing that
        /// FSM&lt;PhysicsState&gt; uses, ordering physics states by their numeric enum value.
        /// </summary>
        static Entity()
        {
            FSM<PhysicsState>.IDComparer = (l, r) => (l < r) ? -1 : ((l == r) ? 0 : 1);
            FSM<PhysicsState>.IDHashCode = (id) => (int)id;
        }

        #region Member_Funcs
        /// 基础接口

        public int CompareTo(Entity other)
        {
            // Sorting entities with this comparison orders them by their unique code.
            return code.CompareTo(other.code);
        }

        /// <summary>
        /// The scene is stored before LoadSkin runs so an override can already read it; with the
        /// base LoadSkin returning null, Initialize returns false unless a subclass supplies a
        /// skin.
        /// </summary>
        public bool Initialize(BaseScene scene, EntityInitInfo baseInfo)
        {
            m_scene = scene;

            return InitializeBase(LoadSkin(baseInfo), scene, baseInfo);
        }

        protected virtual void OnSkinChange(int type, object parm) { }
        /// <summary>
        /// Reuses a GameObject and a skin prepared by the caller instead of building new ones, then
        /// repeats the same component, FSM and PFSM steps as InitializeBase. It returns false for a
        /// null skin, for any failing step, or when an exception is thrown. Fields assigned before
        /// that point keep their new values.
        /// </summary>
        public bool ReInitialize(GameObject go, EntitySkin skin, BaseScene scene, Vector2 pos, ulong code)
        {
            if (skin == null)
            {
                return false;
            }

            try
            {
                m_code = code;

                m_scene = scene;

                m_roter = new MathEx.Interpolator_Linear();
                m_roter.SetSpeed(BaseRotationSpeed);

                m_gameObject = go;
                m_gameObject.name = string.Format("[{0}_{1}]", GetType().Name, code);

                EntitySkinManager.Instance.UnLoad(m_skin); //m_skin需要提前销毁，然后重用。以避免一些子孙形象的切换瞬间不正确

                m_skin = skin;
                // Only this path registers OnSkinChange on the skin; InitializeBase does not.
                skin.SetChangeCallback(OnSkinChange);
                // The skin root is parented under the GameObject before it is placed on the
                // terrain, so the world position below is applied to the attached root.
                m_skin.root.parent = m_gameObject.transform;
                if (m_mountAsPassenger)
                {
                    m_posData = BaseScene.GetTerrainPosition(pos.x, pos.y);
                }
                m_skin.root.position = BaseScene.GetTerrainPosition(pos.x, pos.y);

                // InitializeComponent creates the property set only if m_props is still null, so a
                // reused entity keeps its existing one.
                if (!InitializeComponent())
                {
                    return false;
                }

                if (!SetupFSM())
                {
                    return false;
                }

                // The PFSM is created after SetupFSM, and the custom hook runs last so overrides
                // see every base member already in place.
                m_pfsm = new PFSM();
                m_pfsm.Init(this);
                if(!ReInitializeCustom())
                {
                    return false;
                }
            }
            catch(Exception)
            {
                // Exceptions from any step are turned into a false result rather than passed to
                // the caller.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared setup for Initialize: it copies code and config id from the init info, creates a
        /// new root GameObject named from the type and code, places the skin on the terrain at the
        /// info's x and z, then runs the virtual setup hooks in order. The first hook returning
        /// false, or any exception, ends it with false.
        /// </summary>
        protected bool InitializeBase(EntitySkin skin, BaseScene scene, EntityInitInfo baseInfo)
        {
            if (skin == null)
            {
                return false;
            }

            try
            {
                m_code = baseInfo.m_code;
                m_entityId = (int)baseInfo.m_id;

                m_scene = scene;

                m_roter = new MathEx.Interpolator_Linear();
                m_roter.SetSpeed(BaseRotationSpeed);

                // The name uses the code property, so m_code must be assigned first, as it is
                // above.
                m_gameObject = new GameObject(string.Format("[{0}_{1}]", GetType().Name, code));

                m_skin = skin;
                m_skin.root.parent = m_gameObject.transform;
                if (m_mountAsPassenger)
                {
                    m_posData = BaseScene.GetTerrainPosition(baseInfo.m_x, baseInfo.m_z);
                }
                m_skin.root.position = BaseScene.GetTerrainPosition(baseInfo.m_x, baseInfo.m_z);

                // m_gameObject must exist before this call because the base InitializeComponent
                // takes the property set from it.
                if (!InitializeComponent())
                {
                    return false;
                }

                if (!SetupFSM())
                {
                    return false;
                }

                m_pfsm = new PFSM();
                m_pfsm.Init(this);
                // InitializeCustom receives the init info so subclasses can read their own fields
                // after the base state is ready.
                if (!InitializeCustom(baseInfo))
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subclasses override this to build or fetch the skin; the base returns null, which makes
        /// Initialize fail.
        /// </summary>
        protected virtual EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            return null;
        }

        /// <summary>
        /// Returning false here aborts initialization; the base version always succeeds and sets
        /// the property set's owner to this entity.
        /// </summary>
        protected virtual bool InitializeComponent()
        {
            if (m_props == null)
            {
                m_props = m_gameObject.RequireComponent<EntityPropertySet>();
                m_props.SetOwner(this);
            }

            return true;
        }

        protected virtual bool ReInitializeCustom() { return true; }

        /// <summary>
        /// Hook for subclass-specific setup on the Initialize path; ReInitializeCustom is its
        /// counterpart for ReInitialize.
        /// </summary>
        protected virtual bool InitializeCustom(EntityInitInfo baseInfo)
        {
            return true;
        }

        /// <summary>
        /// Overrides may install a derived state machine; returning false stops initialization
        /// before the PFSM is created.
        /// </summary>
        protected virtual bool SetupFSM()
        {
            m_fsm = new EntityFSM(this);

            return true;
        }

        /// <summary>
        /// Writes the scale to the skin root through the transform property; the bodyScale setter
        /// calls this only when the value changes.
        /// </summary>
        protected virtual void OnBodyScaleChanged()
        {
            float scale = m_bodyScale;
            transform.localScale = new Vector3(scale, scale, scale);
        }

        public virtual void OnPropertyChanged(int propId, int group = 0)
        {
        }

        /// <summary>
        /// Tears down in order: entity FSM, PFSM, skin (returned to the skin manager), then the
        /// root GameObject.
        /// </summary>
        public virtual void Uninitialize()
        {
            if (m_fsm != null)
            {
                m_fsm.Destroy();
                m_fsm = null;
            }

            if (m_pfsm != null)
            {
                m_pfsm.Destroy();
                m_pfsm = null;
            }

            if (m_skin != null)
            {
                EntitySkinManager.Instance.UnLoad(m_skin);
                m_skin = null;
            }

            // Local entities keep their root GameObject; only non-local ones are detached and
            // destroyed.
            if (!IsLocal() && m_gameObject != null)
            {
                m_gameObject.transform.parent = null;
                GameObject.Destroy(m_gameObject);
                m_gameObject = null;
            }

            // The signal is sent before m_code is cleared, so listeners can still read this
            // entity's code.
            Game.Sig.entity.emit_EntityUninitialize(this);

            m_code = 0;
            m_mountAsPassenger = false;
        }

        /// <summary>
        /// Per-frame tick. Commands are processed first, then the physics state, the entity FSM and
        /// the PFSM, so each later step sees the earlier step's results. Animation events run after
        /// the state machines so they reach the state current at that moment, and rotation is
        /// advanced last, before pending state transitions are finished.
        /// </summary>
        public virtual void Update(float elapsedTime)
        {
            if (m_controller != null)
            {
                m_controller.Update(elapsedTime);
            }

            if (m_physicsState != null)
            {
                m_physicsState.Update(elapsedTime);
            }

            if (m_fsm != null)
            {
                m_fsm.Update(elapsedTime);
            }

            if (m_pfsm != null)
            {
                m_pfsm.Update(elapsedTime);
            }

            // Queued animation events are dispatched to the FSM's current state; see
            // HandleAnimEvent.
            HandleAnimEvent();

            UpdateRotation(elapsedTime);
            if (m_fsm != null)
            {
                // Repeats zero-time updates while the FSM has a goal state, so transitions
                // requested during this frame are completed before Update returns.
                while (m_fsm.GetGoalState() != null)
                {
                    m_fsm.Update(0);
                }
            }
        }

        /** 是否本地玩家；
        */
        public virtual bool IsLocal() { return false; }

        ///获取自己关联的lod对象是否独自处理lod级别
        public virtual bool SelfLODUpdateEnabled() { return false; }

        /// <summary>
        /// Base handling reports every message as handled.
        /// </summary>
        public virtual bool HandleGameMessage(Message msg) { return true; }

        //有些属性是需要自己判断的，此时调用这个函数，可以主动触发属性相关的改变
        public virtual void ReflushSelfLODLevel()
        {
        }

        /// <summary>
        /// Linear search over the list for the entity with the smallest XZ distance to center that
        /// is also strictly below radius. It returns null when center or its scene is null or no
        /// entity qualifies; entries without a transform are skipped. With entities at distances 3,
        /// 1.5 and 4 and radius 2, the one at 1.5 is returned; with radius 1.5, none is.
        /// </summary>
        public static Entity FindNearestEntity<T>(Entity center, List<T> entities, float radius = float.MaxValue) where T : Entity
        {
            if (null == center || null == center.scene) return null;
            float minDis = float.MaxValue;
            Entity en = null;
            for (int i = 0; i < entities.Count; i++)
            {
                if (null != entities[i].transform && null != center.transform)
                {
                    float dis = entities[i].GetDistance2d(center.position2d);
                    if (dis < minDis && dis < radius)
                    {
                        minDis = dis;
                        en = entities[i];
                    }
                }

            }
            return en;
        }

        #endregion

        #region Operations
        /// 基本操作
        public void RayCastToGround(Vector3 position)
        {
            // Only x and z of the argument are used; the height comes from the terrain lookup.
            if (m_mountAsPassenger)
            {
                m_posData = BaseScene.GetTerrainPosition(position.x, position.z);
            }
            else
            {
                m_skin.root.position = BaseScene.GetTerrainPosition(position.x, position.z);
            }
        }

        /// <summary>
        /// The Vector2's y component is the world z coordinate. In passenger mode the terrain point
        /// goes to m_posData and Reset is called on the skin root.
        /// </summary>
        public void RayCastToGroundXOZ(Vector2 position)
        {
            if (m_mountAsPassenger)
            {
                m_posData = BaseScene.GetTerrainPosition(position.x, position.y);
                skin.root.Reset();
            }
            else
            {
                m_skin.root.position = BaseScene.GetTerrainPosition(position.x, position.y);
            }
        }

        /// <summary>
        /// In passenger mode the skin root is not moved here; only the stored position changes.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            if (m_mountAsPassenger)
            {
                m_posData = position;
            }
            else
            {
                m_skin.root.position = position;
            }
        }

        /// <summary>
        /// Returns the previous speed so a caller can restore it later; zero or a negative value
        /// selects BaseRotationSpeed.
        /// </summary>
        public float SetRotationSpeed(float speed = 0)
        {
            float pre = m_roter.GetSpeed();
            if (speed <= 0)
            {
                speed = BaseRotationSpeed;
            }
            m_roter.SetSpeed(speed);
            return pre;
        }

        public void SetTargetPosition(Vector2 pt)
        {
            SetTargetPosition(pt.x, pt.y);
        }

        public void SetTargetPosition(float x, float z)
        {
            SetTargetPosition(new Vector3(x, 0, z));
        }

        /// <summary>
        /// Turns smoothly toward the point on the XZ plane, ignoring height. Points closer than
        /// about 0.0316 units are ignored so a near-zero vector is never normalized.
        /// </summary>
        public void SetTargetPosition(Vector3 position)
        {
            Vector3 direction = position - this.position;
            direction.y = 0;
            float len = direction.sqrMagnitude;
            if (len < Epsilon_RotateLenSq)
            {
                return;
            }
            // Multiplies by the inverse length to normalize x and z; y is already zero, so
            // SetDirection can be told the vector is normalized.
            float isq = 1.0f / (float)Math.Sqrt(len);
            direction.x *= isq;
            direction.z *= isq;
            SetDirection(direction, true, true);
        }

        /// <summary>
        /// Same computation as SetTargetPosition, except that the caller can ask for an immediate
        /// turn instead of a smooth one.
        /// </summary>
        public void LookAtPosition(Vector3 position, bool smooth = true)
        {
            Vector3 direction = position - this.position;
            direction.y = 0;
            float len = direction.sqrMagnitude;
            if (len < Epsilon_RotateLenSq)
            {
                return;
            }
            float isq = 1.0f / (float)Math.Sqrt(len);
            direction.x *= isq;
            direction.z *= isq;
            SetDirection(direction, smooth, true);
        }

        /// <summary>
        /// Returns a unit XZ vector toward the given point. When the point is within about 0.0316
        /// units, Vector2.up is returned, the vector GetFacingDirection2d yields for facing 0.
        /// </summary>
        public Vector2 GetTargetDirection2d(Vector2 position)
        {
            Vector2 direction = position - ((Vector3)this.position).ToVector2_XOZ();
            float len = direction.sqrMagnitude;
            if (len < Epsilon_RotateLenSq)
            {
                return Vector2.up;
            }
            float isq = 1.0f / (float)Math.Sqrt(len);
            direction.x *= isq;
            direction.y *= isq;
            return direction;
        }

        /// <summary>
        /// Lifts the 2D direction into the XZ plane (its y becomes world z); Carrier instances
        /// return without any change.
        /// </summary>
        public void SetDirection2d(Vector2 direction, bool smooth = true, bool normalized = false)
        {
            // 坐骑行为特殊，这里没用 
            if (typeof(Carrier).IsInstanceOfType(this)) return;
            Vector3 tmp = new Vector3(direction.x, 0, direction.y);
            SetDirection(tmp, smooth, normalized);
        }

        /// <summary>
        /// Converts a direction to a facing angle and sets it as the interpolator's target.
        /// Passenger characters and Carrier instances return without any change. With smooth false
        /// the turn is finished at once and written to the skin root; otherwise UpdateRotation
        /// advances it frame by frame.
        /// </summary>
        public void SetDirection(Vector3 direction, bool smooth = true, bool normalized = false)
        {
            // 乘坐坐骑状态 
            if (this is Character && (this as Character).mountedAsPassenger) return;
            // 坐骑行为特殊，这里没用 
            if (typeof(Carrier).IsInstanceOfType(this)) return;
            Vector3 tmp = direction;
            // Unnormalized input is flattened to the XZ plane and normalized here; callers passing
            // normalized true must already supply a flat unit vector.
            if (!normalized)
            {
                tmp.y = 0;
                tmp.Normalize();
            }

            // The angle is recalculated only when the direction differs from the stored one
            // (Unity's vector inequality ignores very small differences).
            if (tmp != m_movingDirection)
            {
                m_movingDirection = tmp;
                // The acos gives the unsigned angle from +Z, and the sign is taken from x, so +X
                // maps to +π/2. GetMovingDirection turns it back with (sin, 0, cos), giving (1, 0,
                // 0).
                float targetFacing = Mathf.Acos(Vector3.Dot(tmp, Vector3.forward));
                if (tmp.x < 0)
                {
                    targetFacing = -targetFacing;
                }
                float curfacing = MathLib.NormalizeRadian(m_roter.Get());
                float tgtfacing = MathLib.NormalizeRadian(targetFacing);
                float facingGap = tgtfacing - curfacing;
                // Shifts the target by a full turn when the gap is larger than half a turn so the
                // shorter way round is taken: current 170° and target −170° give a gap of −340°,
                // so the target becomes 190° and the entity turns 20°.
                if (facingGap < -Mathf.PI)
                {
                    tgtfacing += Mathf.PI * 2f;
                }
                else if (facingGap > Mathf.PI)
                {
                    tgtfacing -= Mathf.PI * 2f;
                }
                // The current angle is reset to its normalized value so it and the adjusted target
                // lie in the same range.
                m_roter.SetCur(curfacing);
                m_roter.SetDest(tgtfacing);
            }
            // A non-smooth call copies the destination into the current value and writes the
            // rotation now, which also finishes any turn already in progress.
            if (!smooth)
            {
                m_roter.SetCur(m_roter.GetDest());
                m_skin.root.rotation = Quaternion.Euler(0, m_roter.Get() * Mathf.Rad2Deg, 0);
            }
        }

        /// <summary>
        /// Returns 0 when the squared distance is not positive and otherwise takes its square root.
        /// </summary>
        public float GetDistance2d(Vector2 pos)
        {
            float len2d = GetSqrDistance2d(pos);
            if (len2d > 0)
            {
                return (float)Math.Sqrt(len2d);
            }
            return 0;
        }

        public float GetDistance2d(Vector3 pos)
        {
            float len2d = GetSqrDistance2d(pos);
            if (len2d > 0)
            {
                return (float)Math.Sqrt(len2d);
            }
            return 0;
        }

        /// <summary>
        /// Compares in the XZ plane only; the height of pos is dropped by the XOZ conversion.
        /// </summary>
        public float GetSqrDistance2d(Vector3 pos)
        {
            Vector2 targetPos = pos.ToVector2_XOZ();
            return (position2d - targetPos).sqrMagnitude;
        }

        public float GetSqrDistance2d(Vector2 pos)
        {
            return (position2d - pos).sqrMagnitude;
        }

        public float GetSqrDistance2d(ref Vector2 pos)
        {
            return (position2d - pos).sqrMagnitude;
        }

        /// <summary>
        /// Uses the interpolator's destination, so during a turn this is the direction being turned
        /// toward, while GetFacingDirection gives the angle shown now.
        /// </summary>
        public Vector3 GetMovingDirection()
        {
            float facing = m_roter.GetDest();
            return new Vector3(Mathf.Sin(facing), 0, Mathf.Cos(facing));
        }

        public Vector2 GetMovingDirection2d()
        {
            float facing = m_roter.GetDest();
            return new Vector2(Mathf.Sin(facing), Mathf.Cos(facing));
        }

        /// <summary>
        /// Uses the current interpolated angle: with a current value of 0 and a destination of π/2,
        /// this gives (0, 0, 1) while GetMovingDirection already gives (1, 0, 0).
        /// </summary>
        public Vector3 GetFacingDirection()
        {
            float facing = m_roter.Get();
            return new Vector3(Mathf.Sin(facing), 0, Mathf.Cos(facing));
        }

        public Vector2 GetFacingDirection2d()
        {
            float facing = m_roter.Get();
            return new Vector2(Mathf.Sin(facing), Mathf.Cos(facing));
        }

        /// <summary>
        /// Sets the interpolator to the normalized angle through Set and writes the rotation
        /// immediately.
        /// </summary>
        public void ResetDirection(float facing = 0)
        {
            facing = MathLib.NormalizeRadian(facing);
            m_roter.Set(facing);
            m_skin.root.rotation = Quaternion.Euler(0, m_roter.Get() * Mathf.Rad2Deg, 0);
        }

        /// <summary>
        /// Faces the target point immediately through a non-smooth SetDirection; points within
        /// about 0.0316 units leave the facing unchanged.
        /// </summary>
        public void ResetDirection(Vector3 target)
        {
            Vector3 direction = target - position;
            direction.y = 0;
            float len = direction.sqrMagnitude;
            if (len < Epsilon_RotateLenSq)
            {
                return;
            }
            float isq = 1.0f / (float)Math.Sqrt(len);
            direction.x *= isq;
            direction.z *= isq;
            SetDirection(direction, false, true);
        }

        /// <summary>
        /// Forwards to the skin and returns false when there is no skin.
        /// </summary>
        public virtual bool Play(string anim, WrapMode wrapMode = WrapMode.Default, bool isCrossFade = true,
            float crossFadeTime = 0.2f, float speed = 1.0f, float normalizedTime = 0.0f)
        {
            if (m_skin == null) return false;
            return m_skin.Play(anim, wrapMode, isCrossFade, crossFadeTime, speed, normalizedTime);
        }

        /// <summary>
        /// Returns false when there is no skin or no main animation player; otherwise returns the
        /// player's result.
        /// </summary>
        public bool FreezeAnimation(bool enable = true)
        {
            if (m_skin == null || m_skin.mainAnimationPlayer == null) return false;
            return m_skin.mainAnimationPlayer.Freeze(enable);
        }

        public void SetVisible(bool? visible = null)
        {
        }

        /// <summary>
        /// Public entry point that runs the OnSelect hook; Deselect does the same for OnDeselect.
        /// </summary>
        public void Select()
        {
            OnSelect();
        }

        public void Deselect()
        {
            OnDeselect();
        }

        protected virtual void OnSelect()
        {
        }

        protected virtual void OnDeselect()
        {
        }
        #endregion

        #region ActionCmd Operations
        /// 指令相关
        public virtual bool RunASMCmd(string source)
        {
            // The base class runs no command source and reports failure.
            return false;
        }

        public virtual void ActionCmd_StateChange(ActionCmd action, ActionCmdState state)
        { }

        /// <summary>
        /// Translates an action command into a controller command and reports whether it was
        /// translated. ChangeDirection returns true. Wait sets the command id to Stop but still
        /// returns false. Idle and any other id return false and leave cmd unchanged.
        /// </summary>
        public virtual bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
        {
            bool ret = false;
            switch ((ActionCmdId)action.m_id)
            {
                case ActionCmdId.ChangeDirection:
                    {
                        using (ByteStream reader = action.CreateReader())
                        {

                        }
                        ret = true;
                    }
                    break;
                case ActionCmdId.Idle:
                    break;
                case ActionCmdId.Wait:
                    cmd.id = (int)CtrCmdId.Stop;
                    break;
            }
            return ret;
        }
        #endregion

        #region B State Machine Operations
        /// <summary>
        /// Looks up the entity state the command leads to. A mapped value of 0 is always allowed;
        /// otherwise only the QueryTransAble rule from the current state's id is checked, not the
        /// current state's own IsTransAble.
        /// </summary>
        public bool IsActionEnable(ActionCmdId id)
        {
            EntityState idState = ActionCmdIdToState.GetTargetState(id);
            return (int)idState == 0 || IsTransAble(fsm.GetCurrentState().GetId(), (uint)idState);
        }

        /// <summary>
        /// Override point for transition rules: the result is written into value. The return value
        /// is ignored by IsTransAble, so an override that leaves value untouched allows the
        /// transition.
        /// </summary>
        protected virtual bool QueryTransAble(uint src, uint dest, ref bool value)
        {
            value = true;
            return true;
        }

        /// <summary>
        /// Starts from true, so a transition is allowed unless QueryTransAble sets the value to
        /// false.
        /// </summary>
        public bool IsTransAble(uint src, uint dest)
        {
            bool ret = true;
            QueryTransAble(src, dest, ref ret);
            return ret;
        }

        /// <summary>
        /// Checks a transition from the current state: it needs both the state's own IsTransAble
        /// and the QueryTransAble rule, and returns false when there is no FSM.
        /// </summary>
        public bool IsTransAble(uint id)
        {
            if (fsm != null)
            {
                EntityFState curState = fsm.GetCurrentState();
                if (!curState.IsTransAble(id))
                {
                    return false;
                }
                if (IsTransAble(curState.GetId(), id))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Animation Event Handler
        public virtual void OnAnimEvent_ActionBegin() { }
        public virtual void OnAnimEvent_ActionEnd() { }
        public virtual void OnAnimEvent_CameraShake() { }
        public virtual void OnAnimEvent_Hit(int index) { }
        public virtual void OnAnimEvent_Missile(int index) { }
        public virtual void OnAnimEvent_BladeBegin() { }
        public virtual void OnAnimEvent_BladeEnd() { }
        public virtual void OnAnimEvent_PlaySFX(string name) { }
        public virtual void OnAnimEvent_PlayVFX(string name, string slot) { }
        public virtual void OnAnimEvent_FootStep() { }
        public virtual void OnAnimEvent_SetComboState() { }
        public virtual void OnAnimEvent_MoveBegin() { }
        public virtual void OnAnimEvent_MoveEnd() { }
        public virtual void OnAnimEvent_Command(string cmd) { }

        /// <summary>
        /// The dispatcher's target is set to the FSM's current state each time before the queue is
        /// processed, so events go to the state active at that moment rather than an earlier one.
        /// </summary>
        public void HandleAnimEvent()
        {
            if (m_skin != null && m_skin.animEventDispatcher != null)
            {
                if (m_fsm != null)
                {
                    m_skin.animEventDispatcher.target = m_fsm.GetCurrentState();
                }
                m_skin.animEventDispatcher.HandleEventQueue();
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Advances the facing interpolator and writes the skin root's Y rotation, converted from
        /// radians to degrees, only when the angle changed and a root exists.
        /// </summary>
        protected void UpdateRotation(float elapsedTime)
        {
            float pre = m_roter.Get();
            m_roter.Update(elapsedTime);
            if (m_roter.Get() != pre && m_skin != null && m_skin.root != null)
            {
                m_skin.root.rotation = Quaternion.Euler(0, m_roter.Get() * Mathf.Rad2Deg, 0);
            }
        }
        #endregion

        #region Property Access
        /// 属性访问
        public BaseScene scene { get { return m_scene; } }
        public int layer { get { return m_skin.root.gameObject.layer; } }
        public CharacterController body { get { return m_skin.body; } }
        public ActionCmdController actionCmdController { get { return m_controller; } set { m_controller = value; } }
        public AnimationPlayer animation { get { return m_skin == null ? null : m_skin.mainAnimationPlayer; } }
        public GameObject gameObject { get { return m_gameObject; } }
        /// <summary>
        /// Picks the first available of the Mount skin part, the Body skin part and the skin root;
        /// null when there is no skin.
        /// </summary>
        public Transform transModelInfoCacheRoot
        {
            get
            {
                if (m_skin != null)
                {
                    Transform trans = m_skin.GetSkin(SkinComponentsType.Mount);
                    if (trans != null)
                    {
                        return trans;
                    }
                    trans = m_skin.GetSkin(SkinComponentsType.Body);
                    if (trans != null)
                    {
                        return trans;
                    }
                    return m_skin.root;
                }
                return null;
            }
        }
        /// <summary>
        /// Same fallback without the Mount step: the Body skin part, else the skin root; null when
        /// there is no skin.
        /// </summary>
        public Transform transBodyInfoCacheRoot
        {
            get
            {
                if (m_skin != null)
                {
                    Transform trans = m_skin.GetSkin(SkinComponentsType.Body);
                    if (trans != null)
                    {
                        return trans;
                    }
                    return m_skin.root;
                }
                return null;
            }
        }
        /// <summary>
        /// Alias for model, the skin root; null when there is no skin.
        /// </summary>
        public Transform transform { get { return model; } }
        public Transform model
        {
            get
            {
                if (m_skin != null) return m_skin.root;
                return null;
            }
        }
        public EntityFSM fsm { get { return m_fsm; } }
        public PFSM pfsm { get { return m_pfsm; } }
        /// <summary>
        /// While riding as a passenger the stored m_posData is returned; otherwise the skin root
        /// position, or the origin when there is no skin root.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (m_mountAsPassenger)
                {
                    return m_posData;
                }
                else if (m_skin != null && m_skin.root != null)
                {
                    return m_skin.root.position;
                }
                return Vector3.zero;
            }
        }
        public Vector2 position2d { get { return position.ToVector2_XOZ(); } }
        public ulong code { get { return m_code; } }
        public int entityId { get { return m_entityId; } }

        /// <summary>
        /// The getter returns the normalized current angle, or 0 before the interpolator exists.
        /// </summary>
        public float facing
        {
            get
            {
                if (m_roter != null)
                {
                    return MathLib.NormalizeRadian(m_roter.Get());
                }
                return 0f;
            }
            set
            {
                // The setter starts a smooth turn using the same shortest-way wrap as SetDirection
                // and updates m_movingDirection from the new destination. It does nothing when the
                // raw value already equals the destination.
                if (m_roter != null && m_roter.GetDest() != value)
                {
                    float urad = MathLib.NormalizeRadian(value);
                    float rad = MathLib.NormalizeRadian(m_roter.Get());
                    float diff = urad - rad;
                    if (diff < -Mathf.PI)
                    {
                        urad += Mathf.PI * 2f;
                    }
                    else if (diff > Mathf.PI)
                    {
                        urad -= Mathf.PI * 2f;
                    }
                    m_roter.SetCur(rad);
                    m_roter.SetDest(urad);
                    m_movingDirection = GetMovingDirection();
                }
            }
        }

        public float moveSpeedScale
        {
            get
            {
                return m_moveSpeedScale;
            }
            set
            {
                m_moveSpeedScale = value;
            }
        }
        /// <summary>
        /// Zero or negative values are replaced by 1, and OnBodyScaleChanged runs only when the
        /// stored value actually changes.
        /// </summary>
        public float bodyScale
        {
            get
            {
                return m_bodyScale;
            }
            set
            {
                if (value <= 0f)
                    value = 1f;
                if (value != m_bodyScale)
                {
                    m_bodyScale = value;
                    OnBodyScaleChanged();
                }
            }
        }

        public VFXPlayer vfxPlayer { get { return m_skin == null ? null : m_skin.vfxPlayer; } }
        public EntityPropertySet props { get { return m_props; } }

        /// <summary>
        /// Always true for this class.
        /// </summary>
        public bool visible { get { return true; } }    //始终激活，由LODObjectEntity进行特殊处理

        /// <summary>
        /// Writes are ignored while lodImmutable is true; vfxLOD follows the same rule.
        /// </summary>
        public uint lodWeight
        {
            get { return m_lodWeight; }
            set
            {
                if (!m_lodImmutable)
                {
                    m_lodWeight = value;
                }
            }
        }

        //特效LOD相关LOD
        public VFXLODLevel vfxLOD
        {
            get { return m_vfxLODLevel; }
            set
            {
                if (!m_lodImmutable)
                {
                    m_vfxLODLevel = value;
                }
            }
        }

        /// <summary>
        /// While true, writes to lodWeight and vfxLOD have no effect; reads still return the stored
        /// values.
        /// </summary>
        public bool lodImmutable
        {
            get { return m_lodImmutable; }
            set
            {
                m_lodImmutable = value;
            }
        }

        /// <summary>
        /// Base vertical camera offset of zero; subclasses override it.
        /// </summary>
        public virtual float cameraOffY { get { return 0.0f; } }

        public EntitySkin skin
        {
            get
            {
                return m_skin;
            }
        }
        #endregion
    }
}
