/*
 * Holds the shared state that a local player's behavior tree reads and writes each frame. This
 * covers clicked and selected entity codes, move and joystick commands, skill and attack targets,
 * hang-up (auto-attack) settings and a stack of input priorities. Write_* methods set state and
 * Erase_* methods clear it. Several getters check cached codes or characters against the scene and
 * clear them when the entity is gone, dead or has no model. Initialize must run first: it binds
 * the controller and owner, subscribes to scene and property signals, and loads per-role settings
 * from PlayerPrefs; Uninitialize unsubscribes. Clearing the attack target while auto-attack is on
 * starts a new target search, which can instead order a move back to a locked hang-up position.
 */
using Common;
using Database;
using Network;
using Network.Messages;
using Locale;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PelnoTra.PlayerBT
{
    public class Blackboard
    {
        /// <summary>
        /// Kinds of input stored in m_inputList. InsertInput never stores Undefine; CancelInput
        /// writes it into cancelled slots so TrimInputList can remove them. Normal is the default
        /// priority, and CheckNowType ignores Normal entries when choosing.
        /// </summary>
        public enum InputPriorityType
        {
            Undefine = 0,
            Normal,
            Move,
            UseSkill,
            HoldDrag,
            Joystick,
        }

        /// <summary>
        /// Three-state values for the int stored under DT_Flag_InteractiveWithObject.
        /// Erase_SelectObjectHandleFlag writes Flag_Nil, and hasSelectObjectHandled returns
        /// whichever value is stored.
        /// </summary>
        public const int Flag_Nil = -1;
        public const int Flag_False = 0;
        public const int Flag_True = 1;
        /// <summary>
        /// Key in m_dataTable for the object interaction flag. EraseAll clears the whole table and
        /// then writes Flag_Nil back under this key.
        /// </summary>
        public const int DT_Flag_InteractiveWithObject = 0;

        /// <summary>
        /// PlayerPrefs keys built by SetKey from the role ID plus a fixed suffix, so each role
        /// keeps its own saved hang-up settings.
        /// </summary>
        private string m_lockTargetKey = string.Empty;
        private string m_attackPlayerKey = string.Empty;
        private string m_autoUseUniqueSkillKey = string.Empty;
        private string m_lockPositionKey = string.Empty;

        //////////////Io
        private ulong m_curClickedCode = 0;
        /// <summary>
        /// Last clicked code, used only to count repeated clicks in m_selectionCount. It is
        /// separate from m_selectCode, which is the entity actually marked as selected and reported
        /// to the server.
        /// </summary>
        private ulong m_selectedCode = 0;
        private int m_selectionCount = 0;
        private ulong m_selectCode = 0;
        private Vector3 m_moveTarget = Vector3.zero;
        private Vector3 m_continueMoveToTarget = Vector3.zero;
        private float m_deltaTime = 0;
        private bool m_moveTouched = false;
        private float m_radiusDistance = 0f;
        private bool m_isDraging = false;
        private bool m_isDragJustEnd = false;//一顿手指面板的触摸优化处理
        private bool m_isFirstDrag = false;
        private Vector2 m_dragDirection = Vector2.zero;
        private Common.DataTable m_dataTable = new Common.DataTable();
        protected List<InputPriorityType> m_inputList = new List<InputPriorityType>();
        /// <summary>
        /// CheckNowType needs at least this many non-Normal, non-Undefine entries in the list
        /// before the priority leaves Normal. With the value 2, a single Move entry still yields
        /// Normal.
        /// </summary>
        protected int m_inputChangeBTValidCount = 2;//过滤被改变的原因 被改变无效最低条数 eg: 刚进入寻路，刚进入宝箱
        /// <summary>
        /// When an insert pushes the list above this length, InsertInput drops the oldest entry.
        /// </summary>
        protected int m_inputMaxLength = 15;//过滤被改变的原因 记录的最大条数 eg: 刚进入寻路，刚进入宝箱
        private bool m_isAutoMiss = false;
        private bool m_isAutoMoving = false;//显示是否为一建送货
        private bool m_isOneKeyAutoMiss = false;//显示是否为一键任务状态
        private bool m_isHandlingMissObj = false;//是否正在执行任务物体交互
        private bool m_isWaitForAnswer = false;//是否正在等待服务器选择答案，此时只有服务器的选项选择成功才可以继续处理任务
        private const int maxRepeatCounter = 10;
        private ulong m_autoMissTargetCode = 0;//任务交互目标
        private ulong m_oldMissTargetCode = 0;//上一次任务交互目标

        /// <summary>
        /// Returns the clicked code, but first resets it to 0 when the scene no longer holds that
        /// entity. A stale click therefore reads as 0.
        /// </summary>
        public ulong curSelectedCode
        {
            get
            {
                if (m_curClickedCode != 0 && null == m_controller.host.scene.FindEntity(m_curClickedCode))
                {
                    m_curClickedCode = 0;
                }
                return m_curClickedCode;
            }
        }

        /// <summary>
        /// Runs the same scene lookup as curSelectedCode but returns the entity. If the lookup
        /// fails, the stored code is reset and null is returned.
        /// </summary>
        public PelroTo.Entity curClicked
        {
            get
            {
                if (m_curClickedCode != 0)
                {
                    var e = m_controller.host.scene.FindEntity(m_curClickedCode);
                    if (null == e)
                    {
                        m_curClickedCode = 0;
                    }
                    return e;
                }
                return null;
            }
        }

        public int selectionCount
        {
            get { return m_selectionCount; }
        }

        /// <summary>
        /// Same lazy check as curSelectedCode, applied to the selected entity code: a code whose
        /// entity has left the scene reads as 0.
        /// </summary>
        public ulong selectCode
        {
            get
            {
                if (m_selectCode != 0 && null == m_controller.host.scene.FindEntity(m_selectCode))
                {
                    m_selectCode = 0;
                }
                return m_selectCode;
            }
        }

        /// <summary>
        /// Returns the selected entity from the scene, clearing m_selectCode when it is no longer
        /// found. Erase_SelectedEntity relies on this to decide whether Deselect can be called.
        /// </summary>
        public PelroTo.Entity selectedEntity
        {
            get
            {
                if (m_selectCode != 0)
                {
                    var e = m_controller.host.scene.FindEntity(m_selectCode);
                    if (null == e)
                    {
                        m_selectCode = 0;
                    }
                    return e;
                }
                return null;
            }
        }

        public bool IsWaitForAnswer
        {
            get { return m_isWaitForAnswer; }
            set { m_isWaitForAnswer = value; }
        }

        public bool IsAutoMoving
        {
            get { return m_isAutoMoving; }
            set { m_isAutoMoving = value; }
        }

        public bool IsOneKeyAutoMiss
        {
            get { return m_isOneKeyAutoMiss; }
            set { m_isOneKeyAutoMiss = value; }
        }

        public bool IsHandlingMissObj
        {
            get { return m_isHandlingMissObj; }
            set { m_isHandlingMissObj = value; }
        }

        public float DeltaTime
        {
            get { return m_deltaTime; }
            set { m_deltaTime = value; }
        }

        public bool IsAutoMiss
        {
            get { return m_isAutoMiss; }
            set { m_isAutoMiss = value; }
        }

        public ulong AutoMissTargetCode
        {
            get { return m_autoMissTargetCode; }
            set { m_autoMissTargetCode = value; }
        }

        public ulong OldMissTargetCode
        {
            get { return m_oldMissTargetCode; }
            set { m_oldMissTargetCode = value; }
        }

        /// <summary>
        /// 是否静止不运动，这里的静止，是行为状态上的静止。
        /// </summary>
        public bool IsStopMoving()
        {
            // With no owner, the player does not count as stopped. Otherwise, stopped means the
            // owner is in the _Begin entity state.
            if (owner == null)
            {
                return false;
            }
            return owner.IsXState(PelroTo.EntityState._Begin);
        }

        /// <summary>
        /// Writes the same field as the AutoMissTargetCode setter.
        /// </summary>
        public void Write_AutoMissTarget(ulong targetCodel)
        {
            m_autoMissTargetCode = targetCodel;
        }
        public void EraseAutoMissTarget()
        {
            m_autoMissTargetCode = 0;
        }
        public PelroTo.Entity GetAutoMissTarget()
        {
            // Looks the target up in the owner's scene on every call. Returns null when the code
            // is 0 or when there is no owner or scene; a stale code is not cleared here.
            if (m_autoMissTargetCode != 0 && owner != null && owner.scene != null)
            {
                return owner.scene.FindEntity(m_autoMissTargetCode);
            }
            return null;
        }
        /// <summary>
        /// 自动寻路接口，Enter进攻范围会被自动打断。
        /// </summary>
        public void Write_AutoMoveTo(Vector3 target)
        {
            // Sets only the target. Unlike Write_MoveTo, it leaves m_moveTouched alone and skips
            // the life-skill and passenger checks. Vector3.zero stands for no target.
            m_moveTarget = target;
        }
        public void Erase_AutoMoveTo()
        {
            m_moveTarget = Vector3.zero;
        }

        public void Write_ContinueMoveToTarget(Vector3 target)
        {
            // This target is cleared again by Write_JoystickCmd and by both Write_UseSkillProto
            // overloads, so a joystick or skill input cancels a pending continued move.
            m_continueMoveToTarget = target;
        }

        public void Erase_ContinueMoveToTarget()
        {
            m_continueMoveToTarget = Vector3.zero;

        }

        //==================================================
        /// <summary>
        /// 清掉一键任务标记，清掉自动接近任务物体的状态，清楚任务交互物体目标，是个缩减版的CleanIOFlags（）
        /// </summary>
        public void Clean_AllAutoMissFlag()
        {
            // Needs a live owner, because owner.ClearCurrentSelection is called below. The object
            // interaction flag is reset to Flag_Nil, not to Flag_False.
            IsHandlingMissObj = false;
            EraseAutoMissTarget();
            Erase_SelectObjectHandleFlag();
            owner.ClearCurrentSelection();
            AutoMissTargetCode = 0;
            OldMissTargetCode = 0;
            IsWaitForAnswer = false;
        }
        //==================================================

        public bool moveTouched
        {
            get { return m_moveTouched; }
        }

        public Vector3 moveTarget
        {
            get { return m_moveTarget; }
        }

        public float radiusDistance
        {
            get { return m_radiusDistance; }
        }

        public Vector3 ContinueMoveToTarget
        {
            get { return m_continueMoveToTarget; }
        }

        public bool isDraging
        {
            get { return m_isDraging; }
        }

        public bool isFirstDrag
        {
            get
            {
                // Read-once flag: the getter returns the value and clears it. After
                // Write_JoystickCmd(dir, true), only the first caller to read this sees true.
                bool ret = m_isFirstDrag;
                m_isFirstDrag = false;

                return ret;
            }
        }

        public bool isDragJustEnd
        {
            get { return m_isDragJustEnd; }
        }

        public Vector2 dragDirection
        {
            get { return m_dragDirection; }
        }

        public Common.DataTable dataTable
        {
            get { return m_dataTable; }
        }

        //LocalPlayer在模型被销毁过，某次遗漏了释放时，会出现空物体残留。
        //      这里的特殊处理可以避免空物体被玩家角色永久占有，而导致一直运行行为树阻塞主线程。
        private PlayerController m_controller = null;
        public PlayerController controller
        {
            get
            {
                // The owner getter reads this property, so clearing both fields here also makes
                // owner return null until Initialize runs again.
                if (null != m_controller && null != m_controller.host && null == m_controller.host.model)
                {
                    m_controller = null;
                    m_owner = null;
                }
                return m_controller;
            }
        }

        private LocalPlayer m_owner = null;
        public LocalPlayer owner
        {
            get
            {
                // An owner whose model is gone is dropped together with the controller. The
                // controller check below then finds nothing to resync to.
                if (null != m_owner && null == m_owner.model)
                {
                    m_owner = null;
                    m_controller = null;
                }
                if (null != controller)
                {
                    // The object casts compare references, bypassing any overloaded == operator.
                    // The owner is re-taken from controller.host whenever the two differ; it
                    // becomes null if the host is not a LocalPlayer.
                    if (null == m_owner || (object)m_owner != (object)controller.host)
                    {
                        m_owner = controller.host as LocalPlayer;
                    }
                }
                return m_owner;
            }
        }

        #region 挂机等待
        private float m_lockPosRadius = 0;
        private float m_waitTimeHang = 0;
        private float m_waitTimeHangMark = 0;
        private bool m_waitTimeHangOverBegin = false;

        /// <summary>
        /// True once the countdown mark reaches 0 or below. It is also true before any countdown
        /// starts, because the mark begins at 0.
        /// </summary>
        public bool IsWaitTimeHangOver { get { return m_waitTimeHangMark <= 0; } }
        public void Write_WaitTimeHangOverBeginFlag(bool result = true)
        {
            // Starting copies the configured wait into the mark, and Tick counts it down. For
            // example, with a wait of 3 and deltaTime 0.5, the mark reaches 0 after six ticks, and
            // the begin flag is cleared on the seventh.
            m_waitTimeHangOverBegin = result;
            if (result)
            {
                m_waitTimeHangMark = m_waitTimeHang;
            }
            else
            {
                m_waitTimeHangMark = 0;
            }
        }
        #endregion

        #region 正在MoveTo的标记
        private bool m_isInMoveTo = false;

        public bool isInMoveTo { get { return m_isInMoveTo; } }

        /// <summary>
        /// Records whether a move-to is in progress; nothing in this class reads the flag apart
        /// from its getter.
        /// </summary>
        public void Write_MoveToFlag(bool value = true)
        {
            m_isInMoveTo = value;
        }
        #endregion

        #region 摇杆或者其他需要停止MoveTo的标记
        private bool m_isMoveToBreakFlag = false;
        public bool isMoveToBreakFlag { get { return m_isMoveToBreakFlag; } }

        /// <summary>
        /// Set to true by Write_JoystickCmd and by a repeated click on a qualifying character; the
        /// flag is never cleared inside this class.
        /// </summary>
        public void Write_MoveToBreakFlag(bool value)
        {
            m_isMoveToBreakFlag = value;
        }
        #endregion

        public int hasSelectObjectHandled
        {
            get
            {
                // Returns the Flag_* value last written under the interaction key.
                return m_dataTable.Get<int>(DT_Flag_InteractiveWithObject);
            }
        }

        #region initialize and uninitialize
        /////////IO//////////////////////
        public void Initialize(PlayerController c)
        {
            // The controller must be set before the owner, because the owner getter resolves
            // through the controller. The owner must be non-null for the role ID read below.
            m_controller = c;
            m_owner = controller.host as LocalPlayer;

            // Each subscription here is undone in Uninitialize. Without that, the handlers would
            // keep firing for a blackboard that is no longer in use.
            Game.Sig.scene.slot_Disapear += RoleDisapear;
			Game.Sig.property.slot_AttributeChange_UInt64 += RoleIdReceive;
			
			Game.Sig.scene.slot_RoleDead += OnRoleDead;

            ulong id = owner.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            // When the role ID is not known yet, settings are loaded later by RoleIdReceive as
            // soon as the ID attribute arrives.
            if (0 != id)
            {
                SetKey(id);
                ReadHangUpConf();
            }

            // The hang-up wait and radius are loaded whether or not the role ID is known.
            InitHangWaitingTimeFormDataBase();
        }
        void InitHangWaitingTimeFormDataBase()
        {
            var conf = Database.Cfgglobalsetup.Get("guaji_stay_time");
            if (null != conf)
            {
                // The setting is divided by 1000 and then counted down by Tick with deltaTime, so
                // a value of "5000" gives a wait of 5. float.Parse throws if the text is not
                // numeric.
                float time = float.Parse(conf.setpara) / 1000;
                m_waitTimeHang = time;
            }

            conf = Database.Cfgglobalsetup.Get("auto_range");
			// Falls back to 10000 when the setting or its value is missing. Erase_AttackTarget
			// compares this radius with GetDistance2d from the locked position.
			m_lockPosRadius = (null == conf || null == conf.setpara) ? 10000: float.Parse(conf.setpara);

        }

        void ClearHangWaitingTime()
        {
            m_waitTimeHang = 0;
        }
        //设置默认进入游戏的取值
        void RoleIdReceive(Character character,RolebaseAttribute type,UInt64 value)
        {
            // Reacts only to the local player's RoleID. It rebuilds the keys and reloads the
            // settings, so a new role reads its own saved values.
            if (character.IsLocalPlayer() && type == RolebaseAttribute.RoleID)
            {
                SetKey(value);
                ReadHangUpConf();
            }
                
        }
            //key日志记录配置
            void SetKey(UInt64 roleId)
            {
                // A zero ID leaves the keys unchanged. Role 42 gives "42LockTarget",
                // "42AttackPlayer", "42UniqueSkill" and "42LockPosition".
                if (0 != roleId)
                {
                    var sb = Common.StringUtils.newStringBuilder;
                    string id = roleId.ToString();
                    sb.Append(id);
                    sb.Append("LockTarget");
                    m_lockTargetKey = sb.ToString();
 
                    // The same builder is reused, so it is emptied before each key is built.
                    sb.Remove(0, sb.Length);
                    sb.Append(id);
                    sb.Append("AttackPlayer");
                    m_attackPlayerKey = sb.ToString();
 
                    sb.Remove(0, sb.Length);
                    sb.Append(id);
                    sb.Append("UniqueSkill");
                    m_autoUseUniqueSkillKey = sb.ToString();
 
                    sb.Remove(0, sb.Length);
                    sb.Append(id);
                    sb.Append("LockPosition");
                    m_lockPositionKey = sb.ToString();
                }
           }

            void ReadHangUpConf()
            {
				// Each Read* method calls a Write_* method. For the first three settings, that
				// call also saves the value straight back to PlayerPrefs.
				ReadTargetLockConf();
				ReadAttackPlayerConf();
				ReadAutoUseUniqueSkillConf();
				//在副本中，锁定坐标战斗总是会让角色退出副本（笔记本地图）
                if(!MapUtil.MapIsInCopyOrPlanes(owner.scene.mapId))
                {
                    ReadLockPositionConf();
                }
            }

            //各功能默认数据读取
            void ReadTargetLockConf()
            {
                // Only the exact strings bool.TrueString and bool.FalseString change the flag. A
                // missing or different value keeps the field's default: true for target lock and
                // unique skill, false for attack-player priority.
                var lockTarget = PlayerPrefs.GetString(m_lockTargetKey.ToString());
                if (!string.IsNullOrEmpty(lockTarget))
                {
                    if (lockTarget == bool.TrueString)
                    {
                        Write_LockedAttackFlag(true);
                    }
                    else if (lockTarget == bool.FalseString)
                    {
                        Write_LockedAttackFlag(false);
                    }
                }
            }

            void ReadAttackPlayerConf()
            {
                var attackPlayer = PlayerPrefs.GetString(m_attackPlayerKey.ToString());
                if (!string.IsNullOrEmpty(attackPlayer))
                {
                    if (attackPlayer == bool.TrueString)
                    {
                        Write_AttackPlayerPriority(true);
                    }
                    else if (attackPlayer == bool.FalseString)
                    {
                        Write_AttackPlayerPriority(false);
                    }
                }
            }

            void ReadAutoUseUniqueSkillConf()
            {
                var autoUseUniqueSkill = PlayerPrefs.GetString(m_autoUseUniqueSkillKey.ToString());
                if (!string.IsNullOrEmpty(autoUseUniqueSkill))
                {
                    if (autoUseUniqueSkill == bool.TrueString)
                    {
                        Write_AutoUseUniqueSkillFlag(true);
                    }
                    else if (autoUseUniqueSkill == bool.FalseString)
                    {
                        Write_AutoUseUniqueSkillFlag(false);
                    }
                }
            }

            void ReadLockPositionConf()
            {
                // This flag comes from the GameSettingData singleton, not from PlayerPrefs, and
                // Write_LockedPositionFlag does not save it.
                Write_LockedPositionFlag(Singleton<GameSettingData>.Instance.GetLockPositionFlag());
            }

        public void Uninitialize()
        {
            // Unsubscribes the handlers added in Initialize, then clears the move, joystick and
            // life-skill state.
            Game.Sig.scene.slot_Disapear -= RoleDisapear;
            Game.Sig.scene.slot_RoleDead -= OnRoleDead;
			Game.Sig.property.slot_AttributeChange_UInt64 -= RoleIdReceive;
			
			Erase_MoveTo();
            Erase_JoystickCmd();
            Erase_JoystickCmdEnd();
            Erase_LifeSkillNpc();
            // Zeroes the wait, so a countdown started before Initialize reloads the value ends on
            // the next Tick.
            ClearHangWaitingTime();
        }

            //各功能默认数据写入
            void WriteTargetLockConf()
            {
                // Saved with bool.ToString, which produces exactly the strings that
                // ReadTargetLockConf parses back.
                PlayerPrefs.SetString(m_lockTargetKey, lockedAttackFlag.ToString());
                PlayerPrefs.Save();
            }

            void WriteAttackPlayerConf()
            {
                PlayerPrefs.SetString(m_attackPlayerKey, attackPlayerPriority.ToString());
                PlayerPrefs.Save();
            }

            void WriteAutoUseUniqueSkillConf()
            {
                PlayerPrefs.SetString(m_autoUseUniqueSkillKey, autoUseUniqueFlag.ToString());
                PlayerPrefs.Save();
            }

        #endregion

        #region moveTo
        public void Write_MoveTo(Vector3 target)
        {
            // A move is refused with a prompt while the FSM is in the LifeSkill state. It is
            // refused silently while the owner rides as a passenger.
            if (this.owner.IsLocalPlayer() && this.owner.fsm.GetCurrentState().GetId() == (uint)PelnoTra.PlayerFSM.ePlayerState.LifeSkill)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.lifeskill_ing), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            if (owner.IsLocal() && owner.mountedAsPassenger)
            {
                return;
            }
            // This clears the back-to-locked-position flag. Erase_AttackTarget therefore calls
            // Write_MoveTo before Write_BacktoLockedPos; in the reverse order, the flag would be
            // lost.
            Erase_BacktoLockedPos();
            m_moveTouched = true;
            m_moveTarget = target;

        }

        public void Erase_MoveTo()
        {
            // Also clears the back-to-locked-position flag, so any cancelled move ends a return to
            // the hang-up point.
            Erase_BacktoLockedPos();
            m_moveTouched = false;
            m_moveTarget = Vector3.zero;
        }
        #endregion

        #region moveToTip
        public void Write_RadiusDistance(float f)
        {
            m_radiusDistance = f;
            // Negative radii are clamped, so -2 is stored as 0.
            if (m_radiusDistance < 0)
            {
                m_radiusDistance = 0;
            }
        }

        public void Write_RadiusCombatDistance(float factor = 1f)
        {
            float factoredRange = 0f;

            // Uses the current skillID and skillMainlyTarget; reading skillMainlyTarget may first
            // clear a dead target. When CombatUtil returns false, the previous radius is kept.
            if (CombatUtil.CalculationSkillRange(skillID, skillMainlyTarget, factor, out factoredRange))
            {
                Write_RadiusDistance(factoredRange);
            }
        }

        public void Erase_RadiusDistance()
        {
            m_radiusDistance = 0;
        }
        #endregion

        #region interact with Object
        public void Write_SelectObjectHandleFlag(int flag)
        {
            m_dataTable.Set<int>(DT_Flag_InteractiveWithObject, flag);
        }

        public void Erase_SelectObjectHandleFlag()
        {
            m_dataTable.Set<int>(DT_Flag_InteractiveWithObject, Flag_Nil);
        }
        #endregion

        #region mouse press and release

        public void Write_ObjectSelected(PelroTo.Entity e)
        {
            // Counts clicks. Clicking a new entity sets the count to 1 and remembers its code;
            // clicking the same entity again increments the count. Clicking A twice gives a count
            // of 2, which with DoubleSelect on makes IsSelectCharacter true and sets the move-to
            // break flag.
            m_curClickedCode = e.code;

            if (m_selectedCode != e.code)
            {
                if (null != e)
                {
                    m_selectionCount = 1;
                }

                m_selectedCode = e.code;
            }
            else
            {
                ++m_selectionCount;

                if (IsSelectCharacter())
                {
                    Write_MoveToBreakFlag(true);
                }
            }
        }

        public bool IsSelectCharacter()
        {
            // With Global.DoubleSelect on, a clicked Character needs at least two clicks. With it
            // off, any clicked Character qualifies.
            return (null != curClicked) &&
                   (curClicked is Character) &&
                   ((selectionCount >= 2 && Global.DoubleSelect) || (!Global.DoubleSelect));
        }

        public void Write_SelectedEntity(PelroTo.Entity e)
        {
            // Ignores null, the owner itself and the entity that is already selected. Otherwise it
            // deselects the previous entity, selects the new one and sends U2GS_SelectTarget with
            // its code.
            if (null == e || e.code == owner.code || e.code == m_selectCode)
            {
                return;
            }
            Erase_SelectedEntity();
            e.Select();
            m_selectCode = e.code;

            // Reading attackTarget can itself start a search when auto-attack is on and no target
            // is set. A Monster chosen here becomes the locked and attack target directly, without
            // going through Write_AttackTarget.
            if (autoAttack && attackTarget != null && e is Monster)
            {
                m_lockedTarget = e as Character;
                m_attackTarget = e as Character;
            }

            U2GS_SelectTarget req = new U2GS_SelectTarget();
            if (req != null)
            {
                req.m_code = e.code;
                Networker.Instance.SendMessage(req);
            }
        }

        private void RoleDisapear(UInt64 code)
        {
            // Drops the selection when the selected entity disappears from the scene; a code of 0
            // is ignored.
            if (0 != code && code == m_selectCode)
            {
                Erase_SelectedEntity();
            }
        }


        private void OnRoleDead(Character character,Character.DeadInfo deadMsg)
        {
            // Drops the selection when the selected character dies, using the same code check as
            // RoleDisapear.
            if (character != null && character.code == m_selectCode)
            {
                Erase_SelectedEntity();
            }
        }
        public void Erase_SelectedEntity()
        {
            // Deselect runs only if the entity is still found in the scene; the code is zeroed
            // either way.
            var e = selectedEntity;
            if (null != e)
            {
                e.Deselect();
            }
            m_selectCode = 0;
        }

        public void Erase_ObjectSelected()
        {
            // Keeps m_selectedCode, so the next click on the same entity takes the repeat branch
            // and counts up from 0 to 1.
            m_curClickedCode = 0;
            m_selectionCount = 0;
        }
        #endregion

        #region Joystick
        public void Write_JoystickCmd(Vector2 dir, bool isFirstDrag = false)
        {
            // The break flag stops any move-to in progress. The continued move target is also
            // cleared, so joystick input takes over.
            Write_MoveToBreakFlag(true);
            m_isDraging = true;
            m_isFirstDrag = isFirstDrag;
            m_dragDirection = dir;
            

            Erase_ContinueMoveToTarget();
        }

        public void Erase_JoystickCmd()
        {
            m_isDraging = false;
            m_isFirstDrag = false;
            m_dragDirection = Vector2.zero;
        }

        public void Write_JoystickCmdEnd()
        {
            // Stays set until Erase_JoystickCmdEnd is called; nothing here clears it
            // automatically.
            m_isDragJustEnd = true;
        }

        public void Erase_JoystickCmdEnd()
        {
            if (m_isDragJustEnd)
            {
                m_isDragJustEnd = false;
            }
        }
        #endregion

        #region 移动输入优先级权限控制
        //看起来放blackBoard方便被判定的行为(MoveTo, AttackTarget)读取到。
        public InputPriorityType inputTypePriority
        {
            get { return m_inputTypePriority; }
        }
        /// <summary>
        /// Changed only through InputPriorityChange, which also emits the change signal.
        /// </summary>
        protected InputPriorityType m_inputTypePriority = InputPriorityType.Normal;//默认UI优先级级别为Normal

        public void InsertInput(InputPriorityType type)
        {
            // Undefine is ignored. Otherwise the entry is appended, Undefine holes are removed,
            // the oldest entry is dropped if the list is over its limit, and the priority is
            // recomputed.
            if (InputPriorityType.Undefine != type)
            {
                m_inputList.Add(type);
                TrimInputList();

                if (m_inputList.Count > m_inputMaxLength)
                {
                    m_inputList.RemoveAt(0);
                }

                InputPriorityChange();
            }
        }

        public void CancelInput(InputPriorityType type)
        {
            // Removes only the most recent entry of this type. CancelInputTypeAll removes every
            // entry of the type.
            CancelInput(type, false);
            InputPriorityChange();
        }

        public void CancelInputTypeAll(InputPriorityType type)
        {
            CancelInput(type, true);
            InputPriorityChange();
        }

        protected void InputPriorityChange()
        {
            var temp = CheckNowType();
            // The signal fires only when the computed priority differs from the stored one, and it
            // carries the old and new values as ints.
            if (temp != m_inputTypePriority)
            {
                var oldType = m_inputTypePriority;
                m_inputTypePriority = temp;

                try
                {
                    Game.Sig.InputPriority.emit_InputPriorityChange((int)oldType, (int)temp);
                }
                catch (Exception)
                {
                    //这里只是保证不影响BT的的正常功能。
                }
            }
        }

        void CancelInput(InputPriorityType type, bool isAll)
        {
            if (InputPriorityType.Undefine != type)
            {
                // Scans from newest to oldest, marking matches as Undefine; TrimInputList then
                // removes them. If there is no match, the list is left unchanged.
                for (int i = m_inputList.Count - 1; i >= 0; --i)
                {
                    var inputType = m_inputList[i];
                    if (inputType == type)
                    {
                        m_inputList[i] = InputPriorityType.Undefine;
                        if (false == isAll)
                        {
                            break;
                        }
                    }
                }
                TrimInputList();
            }
        }

        InputPriorityType CheckNowType()
        {
            InputPriorityType ret = InputPriorityType.Normal;//默认UI优先级级别为Normal
            List<InputPriorityType> typeList = null;
            // Walks from newest to oldest. The result is the newest entry that is neither Normal
            // nor Undefine, unless the whole list holds fewer such entries than
            // m_inputChangeBTValidCount. [Normal, Move] gives Normal; [Joystick, Normal, Move]
            // gives Move.
            for (int i = m_inputList.Count - 1; i >= 0; --i)
            {
                var inputType = m_inputList[i];
                if (InputPriorityType.Normal != inputType && InputPriorityType.Undefine != inputType)
                {
                    if (ret == InputPriorityType.Normal)
                    {
                        ret = inputType;
                    }
                    if (null == typeList)
                    {
                        typeList = new List<InputPriorityType>();
                    }
                    typeList.Add(inputType);
                }
                
            }
            if (null == typeList || typeList.Count < m_inputChangeBTValidCount)
            {
                ret = InputPriorityType.Normal;
            }

            return ret;
        }
        void TrimInputList()
        {
            List<int> indexList = null;
            // Collects the Undefine indices first, then removes them from the highest down so the
            // lower indices stay valid. [Move, Undefine, Joystick, Undefine] removes index 3, then
            // index 1, leaving [Move, Joystick].
            for (int i = 0; i < m_inputList.Count; ++i)
            {
                if (InputPriorityType.Undefine == m_inputList[i])
                {
                    if (null == indexList)
                    {
                        indexList = new List<int>();
                    }
                    indexList.Add(i);
                }
            }
            if (null != indexList)
            {
                for (int i = indexList.Count - 1; i >= 0; --i)
                {
                    m_inputList.RemoveAt(indexList[i]);//注意，没有备份，不能冲回退操作
                }
            }
        }
        #endregion

        public void EraseAll()
        {
            // Clearing the table removes the interaction flag as well;
            // Erase_SelectObjectHandleFlag below writes Flag_Nil back.
            m_dataTable.Clear();
            m_selectionCount = 0;
            m_selectedCode = 0;
            Erase_AutoMoveTo();
            Erase_MoveTo();
            Erase_RadiusDistance();
            Erase_SelectObjectHandleFlag();
            Erase_SelectedEntity();
            Erase_ObjectSelected();
            Erase_JoystickCmd();
            Erase_JoystickCmdEnd();
            Erase_UseSkillProto();
            // Auto-attack is turned off before Erase_AttackTarget runs, so clearing the target
            // does not start a new search or a move back. Erase_AutoAttack also emits
            // HangUpModelChange.
            Erase_AutoAttack();
            Erase_SkillTargets();
            Erase_CacheSkillID();
            Erase_LockedTarget();
            
            Erase_AttackTarget();
            Erase_PrevSkillMovedFlag();
            Erase_LifeSkillNpc();
            EraseAutoMissTarget();
            Erase_ContinueMoveToTarget();
        }
        public void EraseCombat()
        {
            // Does nothing when there is no attack target. Otherwise auto-attack is switched off
            // before EraseCurrCombat, so the target erase there does not search for a replacement.
            if (null != m_attackTarget)
            {
                Erase_AutoAttack();
                Erase_LockedTarget();
                
                EraseCurrCombat();
            }
        }

        public void EraseCurrCombat()
        {
            // Leaves auto-attack as it is. If auto-attack is on, this erase immediately searches
            // for a new target or orders a move back to the locked position.
            Erase_AttackTarget();
            Erase_SkillTargets();
            Erase_CacheSkillID();
            Erase_UseSkillProto();
            
            Erase_PrevSkillMovedFlag();

            // Marks that the current skill should be broken off; the flag stays set until
            // Write_BreakSkillFlag(false) is called.
            Write_BreakSkillFlag(true);
        }

        public void PreFrameErase()
        {
        }
        #region UsingSkill
        private uint m_skillID = 0;
        public uint skillID
        {
            get { return m_skillID; }
        }
        private SkillProtoClient m_skillProto = null;
        public SkillProtoClient skillProto
        {
            get 
            {
                // A cached proto left behind with skillID 0 is dropped.
                if (0 == m_skillID && null != m_skillProto)
                {
                    Erase_UseSkillProto();
                }
                else if (0 != m_skillID)
                {
                    // Fetches the proto again when none is cached or its ID differs. With skillID
                    // 1001 and a cached proto for 1000, a fresh proto is fetched from
                    // SkillManager.
                    if (null == m_skillProto || (long)m_skillID != m_skillProto.m_baseData.SkillID)
                    {
                        m_skillProto = Singleton<SkillManager>.Instance.GetSkillProto(m_skillID);
                    }
                }
                return m_skillProto; 
            }
        }
        #endregion

        #region CopyPathFindingDataDefine
        private bool m_copyPathFinding = false;
        private bool m_copyMapAutoMove = false;

        public bool copyPathFinding { get { return m_copyPathFinding; } }
        public bool copyMapAutoMove {
            get
            {
                // Read-once flag: the first read returns the value and clears it.
                var t = m_copyMapAutoMove;
                m_copyMapAutoMove = false;
                return t;
            }
        }
        public void Write_CopyPathFinding(bool value)
        {
            m_copyPathFinding = value;
        }
        public void Write_CopyMapAutoMove()
        {
            m_copyMapAutoMove = true;
        }

        public void Erase_CopyMapAutoMove()
        {
            m_copyMapAutoMove = false;
        }
        #endregion


        private bool m_autoAttack = false;
        private bool m_attackPlayerPriority = false;
        private bool m_breakSkillFlag = false;

        public bool autoAttack { get { return m_autoAttack; } }

        #region Write_AttackPlayerPriority
        public bool attackPlayerPriority { get { return m_attackPlayerPriority; } }
        public void Write_AttackPlayerPriority(bool isPlayerPrioritey)
        {
            // Saved to PlayerPrefs straight away under the role's key.
            m_attackPlayerPriority = isPlayerPrioritey;
            WriteAttackPlayerConf();
        }
        #endregion


        public bool breakSkillFlag { get { return m_breakSkillFlag; } }
        public void Write_BreakSkillFlag(bool isBreak)
        {
            m_breakSkillFlag = isBreak;
        }

        #region LockAttackFlag
        private bool m_lockedAttackFlag = true;//25224 锁定目标是默认锁定
        public bool lockedAttackFlag { get { return m_lockedAttackFlag; } }
        public void Write_LockedAttackFlag(bool isLock)
        {
            // Saved straight away. Because ReadTargetLockConf calls this, loading a value also
            // writes it back.
            m_lockedAttackFlag = isLock;
            WriteTargetLockConf();
        }
        #endregion

        #region SearchPositon
        private Vector3 m_lockPosition = Vector3.zero;//挂机锁定地点
        private bool m_backtoLockedPosFlag = false;
        private bool m_lockedPostionFlag = false;//是否锁定安全挂机点播开关  

        public Vector3 lockedPostion
        {
            // The return point for locked-position hang-up; nothing in this class sets it apart
            // from this setter.
            get { return m_lockPosition; }
            set { m_lockPosition = value;}
        }
        public float lockPosRadius { get { return m_lockPosRadius; } }

        public bool backtoLockedPos { get { return m_backtoLockedPosFlag; } }
        public bool lockedPostionFlag { get { return m_lockedPostionFlag; } }

        public void Write_LockedPositionFlag(bool isLock)
        {
            // Only held in memory, unlike the other hang-up flags, which are saved to PlayerPrefs.
            m_lockedPostionFlag = isLock;
        }

        // 挂机过程中按下移动摇杆终止寻路
        // return:  true--终止锁地点
        public bool TerminateLockedPos()
        {
            // 挂机过程中且锁住地点挂机时生效
            if (lockedPostionFlag)
            {
                // When the position is not locked, nothing changes and false is returned.
                Erase_BacktoLockedPos();
                Write_LockedPositionFlag(false);    // ui上需要已经做好层彻底关闭状态，所以在这里关闭
                return true;
            }
            return false;
        }

        #endregion

        #region GetUniqueSkill
        private bool m_autoUseUniqueFlag = true;//25224 独占技能获取是默认开启
        public bool autoUseUniqueFlag { get { return m_autoUseUniqueFlag; } }
        public void Write_AutoUseUniqueSkillFlag(bool autoUse)
        {
            // Saved straight away, the same way as the other persisted flags.
            m_autoUseUniqueFlag = autoUse;
            WriteAutoUseUniqueSkillConf();
        }
        #endregion

        #region LockedTarget
        private Character m_lockedTarget = null;
        public Character lockedTarget
        {
            get
            {
                if (null != m_lockedTarget)
                {
                    //24712 玩家角色未进入战斗，也判断lockedAttackFlag，保证玩家战斗时会锁定玩家攻击目标锁定的Monster，两个都活着的时候。
                    if (!lockedAttackFlag || m_lockedTarget.IsDeadOrSleep() || null == m_lockedTarget.model)
                    {
                        // The locked target is dropped when target locking is off, when the target
                        // is dead or asleep, or when its model is gone.
                        Erase_LockedTarget();
                    }
                }
                return m_lockedTarget;
            }
        }
        
        public void Write_LockedTarget(Character target)
        {
            // Ignored unless auto-attack and target locking are both on and the target is a
            // non-local character. When it is ignored, the previous locked target is kept.
            if (autoAttack  && lockedAttackFlag && null != target && !target.IsLocal())
            {
                m_lockedTarget = target;
            }
        }

        public void Erase_LockedTarget()
        {
            m_lockedTarget = null;
        }
        #endregion

        #region SkillTarget
        private Character m_skillMainlyTarget = null;
        private Character m_attackTarget = null;
        private uint m_cacheSkillID = 0;

        public Character skillMainlyTarget
        {
            get
            {
                if (null != m_skillMainlyTarget)
                {
                    // A dead or asleep main target, or one with no transform, clears the whole
                    // target list, not just the main target.
                    if (m_skillMainlyTarget.IsDeadOrSleep() || m_skillMainlyTarget.transform == null)
                    {
                        Erase_SkillTargets();
                    }
                }


                return m_skillMainlyTarget;
            }
        }
        public List<Character> skillTargets
        {
            // Returns the list itself, so changes made by callers also change the blackboard.
            get { return m_skillTargets; }
        }

        public Character GetCurAttackTargetWithoutFind()
        {
            // Returns the raw field, with no validity check and no search.
            return m_attackTarget;
        }
        public Character attackTarget
        {
            get
            {
                if (null != m_attackTarget)
                {//先通过判断m_attackTarget.model 是否为null，如果为null表示这个m_attackTarget已经不可用了 那么设置成null 要求重新搜索新目标  否则此处可能会导致更新暂停
                    // A target whose model is gone, or that is dead/asleep, is dropped. Erasing
                    // here re-runs
                    // target search when auto-attack is on.
                    if (null == m_attackTarget.model || m_attackTarget.IsDeadOrSleep())
                    {
                        Erase_AttackTarget();
                    }
                }
                else if (m_autoAttack)
                {
                    // With auto-attack on and no target, a plain read starts a search. Reading
                    // this getter can therefore set a new target, select it, send a select message
                    // or order a move back.
                    Erase_AttackTarget();
                }
                return m_attackTarget;
            }
        }
        public uint cacheSkillID
        {
            get { return m_cacheSkillID; }
        }
        public bool prevSkillMovedFlag
        {
            get { return m_prevSkillMovedFlag; }
        }

        private List<Character> m_skillTargets = new List<Character>();
        public void Write_UseSkillProto(uint id)
        {
            Erase_ContinueMoveToTarget();
            // Sets the ID only. The proto is resolved later by the skillProto getter.
            m_skillID = id;
        }
        //测试技能指示器BUG用，不正规
        public void Write_UseSkillProto(SkillProtoClient proto)
        {
            Erase_ContinueMoveToTarget();
            // A null proto, or one whose ID matches the current skill, leaves the state unchanged.
            if (null != proto && proto.m_baseData.SkillID != (long)m_skillID)
            {
                m_skillProto = proto;
                m_skillID = (uint)proto.m_baseData.SkillID;
            }
        }

        public void Erase_UseSkillProto()
        {
            m_skillProto = null;
            m_skillID = 0;
        }

        public void Write_AutoAttack()
        {
            //教程引导结束后才开启挂机
            if (LPersistentData.isAutoAttackGuideOver)
            {
                // The flag is set before the target is erased, so the erase starts a target search
                // right away. Nothing happens until the auto-attack guide is over.
                m_autoAttack = true;
                Erase_AttackTarget();
                Game.Sig.scene.emit_HangUpModelChange(owner);
            }
        }

        public void Erase_AutoAttack()
        {
            m_autoAttack = false;

            // The change signal is emitted even when auto-attack was already off.
            Game.Sig.scene.emit_HangUpModelChange(owner);
        }
        
        public void Write_SkillTargets(Character target)
        {
            if (null != target)
            {
                // Skipped when the target's code matches the current main target's code.
                if (null == m_skillMainlyTarget || m_skillMainlyTarget.code != target.code)
                {
                    Write_SkillTargets(new List<Character>(){target});
                }
            }
        }

        public void Write_SkillTargets(uint target)
        {
            // If the scene lookup finds nothing, the main target becomes null and no attack target
            // is written.
            if (null == m_attackTarget || null == m_skillMainlyTarget || null != m_skillMainlyTarget && m_skillMainlyTarget.code != target)
            {
                var cea = owner.scene.Find<Character>(target);
                Write_SkillTargets(new List<Character>(){cea});
            }
        }

        public void Write_SkillTargets(List<Character> targets, bool isSelectTarget = true)
        {
            // A null or empty list leaves the current targets in place. Otherwise the list is
            // replaced, and the first entry becomes the main target.
            if (null == targets || 0 == targets.Count)
            {
                return;
            }

            Erase_SkillTargets();
            m_skillMainlyTarget = targets[0];

            if (null != m_skillMainlyTarget && m_skillMainlyTarget.code != owner.code)
            {
                // The main target becomes the attack target unless it is the owner or already the
                // attack target; it is selected too when isSelectTarget is true. Reading
                // attackTarget here may first run a search.
                if (attackTarget == null || m_skillMainlyTarget.code != attackTarget.code)
                {
                    Write_AttackTarget(m_skillMainlyTarget, isSelectTarget);
                }
            }

            for (int i = 0; i < targets.Count; ++i)
            {
                m_skillTargets.Add(targets[i]);
            }
        }

        public void Erase_SkillTargets()
        {
            m_skillTargets.Clear();
            m_skillMainlyTarget = null;
        }

        public void Write_CacheSkillID(uint id)
        {
            m_cacheSkillID = id;
        }

        public void Erase_CacheSkillID()
        {
            m_cacheSkillID = 0;
        }

        public void Write_AttackTarget(Character target, bool isSelect = true)
        {
            // Does nothing for the current target or for the owner. Otherwise it sets the target,
            // optionally selects it, and tries to lock it; Write_LockedTarget also requires
            // auto-attack.
            if (null == m_attackTarget || target != m_attackTarget)
            {
                if (target != owner)
                {
                    m_attackTarget = target;
                    if (isSelect)
                    {
                        Write_SelectedEntity(target);
                    }

                    if (lockedAttackFlag)
                    {
                        Write_LockedTarget(target);
                    }
                }
            }
        }

        //返回锁地点模式下约定地点
        public void Write_BacktoLockedPos()
        {
            // Cleared by Write_MoveTo, Erase_MoveTo and TerminateLockedPos.
            m_backtoLockedPosFlag = true;
        }

        public void Erase_BacktoLockedPos()
        {
            m_backtoLockedPosFlag = false;
        }

        public void Write_AttackTarget(ulong target)
        {
            // Acts only when there is no attack target yet, and ignores the owner's own code.
            if (null == m_attackTarget && target != owner.code)
            {
                var cea = owner.scene.Find<Character>(target);
                Write_AttackTarget(cea, true);
            }
        }

        public void Erase_AttackTarget()
        {
            m_attackTarget = null;

            // With auto-attack off, the target is simply cleared.
            if (autoAttack)
            {
                //小助手挂机寻找目标是否是在锁地点挂机 Stay and Wait mode is valid

                if (owner.IsLocalPlayer() && lockedPostionFlag && owner.GetDistance2d(lockedPostion) > lockPosRadius)
                {
                    Write_MoveTo(lockedPostion);
                    Write_BacktoLockedPos();
                    return;
                }

                Character target = null;

                // The candidate starts as the selected entity, if it is a Character.
                if (null != selectedEntity)
                {
                    target = selectedEntity as Character;
                }

                if (attackPlayerPriority)
                {
                    // With player priority on, a candidate that is not another player is replaced
                    // by CombatUtil's pick.
                    if (null == target || !(target is Player) || target.IsLocal())
                    {
                        target = CombatUtil.GetAttackableTarget(owner, skillID, float.MaxValue);
                    }
                }

                // A valid locked target overrides everything chosen so far.
                if (null != lockedTarget && m_lockedAttackFlag && CombatUtil.IsMainTargetValid(owner, skillID, lockedTarget))
                {
                    target = lockedTarget;
                }

                // The last fallback: a missing, modelless, dead or skill-invalid candidate is
                // replaced by CombatUtil's pick. A valid selected Monster, with player priority
                // off and no lock, is kept.
                if (null == target || null == target.model || target.IsDeadOrSleep() || !CombatUtil.IsMainTargetValid(owner, skillID, target))
                {
                    target = CombatUtil.GetAttackableTarget(owner, m_skillID, float.MaxValue);
                }

                if (null != target)
                {
                    // Write_AttackTarget may also select the target. Write_LockedTarget then
                    // applies the lock whether or not target locking is on in Write_AttackTarget's
                    // check.
                    Write_AttackTarget(target);
                    Write_LockedTarget(target);
                }
            }
        }

        /// <summary>
        /// 技能目标是：被选择的目标，或者是正在攻击的目标。
        /// </summary>
        /// <returns>是否有有效的技能目标</returns>
        public bool IsSkillTargetValid()
        {
            // Reading attackTarget here can itself start a target search when auto-attack is on.
            return null != attackTarget || null != skillMainlyTarget; 
        }
        #endregion

        #region Tick
        public void Tick(float deltaTime)
        {
            if (m_waitTimeHangOverBegin)
            {
                // Counts the mark down while it is positive. The begin flag is cleared on the
                // first tick after the mark reaches 0 or below.
                if (m_waitTimeHangMark > 0)
                {
                    m_waitTimeHangMark -= deltaTime;
                }
                else
                {
                    m_waitTimeHangOverBegin = false;
                }
            }
        }
        #endregion


        #region prevUsedSkill Indicator Moved
        private bool m_prevSkillMovedFlag = false;
        public void Write_PrevSkillMovedFlag()
        {
            // Cleared by EraseAll and EraseCurrCombat through the private eraser.
            m_prevSkillMovedFlag = true;
        }
        private void Erase_PrevSkillMovedFlag()
        {
            m_prevSkillMovedFlag = false;
        }
        #endregion

        //=============== lifeSkill Data ==============
        private bool m_canUseLifeSkill = false;
        private Npc m_lifeSkillNpc = null;

        public bool canUseLifeSkill
        {
            get { return m_canUseLifeSkill; }
            set { m_canUseLifeSkill = value; }
        }

        public Npc lifeSkillNpc
        {
            get { return m_lifeSkillNpc; }
        }

        public void Write_LifeSkillNpc(Npc target)
        {
            if (target != null)
            {
                // A null target is ignored; use Erase_LifeSkillNpc to clear the NPC.
                m_lifeSkillNpc = target;
            }
        }

        public void Erase_LifeSkillNpc()
        {
            m_lifeSkillNpc = null;
        }
        //==============================================
    }
}
