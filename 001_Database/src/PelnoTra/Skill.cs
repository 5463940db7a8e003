/*
 * Client-side runtime for one cast of a skill: it holds the skill definition, owner and target,
 * steps through an ordered list of SkillState phases each frame, and passes server replies (target
 * lists and attack results) to the current and previous phase. For a local owner, the target list
 * is recorded with SetTargets and SendRequest then sends one of two use-skill messages. Server
 * replies arrive through SetTargets and PushReceivedResult, and both also run the queue of
 * deferred actions. Tick advances the phases, enforces a time limit that ends the owner's
 * ComboCheck or UseSkill state and marks the skill for deletion, and switches to a looping ready
 * or idle clip once the animation length has passed. Initialize and Uninitialize reset the fields
 * so an instance can be reused, Destroy detaches effects and hands the skill to SkillFactory, and
 * helper methods play sounds and camera shakes from the definition's config.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Database;
using Network;
using Network.Messages;
using PelroTo;
using PelroTo.VFX;

namespace PelnoTra
{
    /// <summary>
    /// Copies a server attack result and adds the life indexes of user and target, plus one play
    /// flag for each damage entry.
    /// </summary>
    public class GS2U_AttackResultHandled : GS2U_AttackResult
    {
        /// <summary>
        /// These three ints and m_realDamageHp are not set by the constructor, so they keep their
        /// defaults until other code writes them.
        /// </summary>
        public int m_bhp_disPer;
        public int m_ahp_disPer;
        public int m_attackHpChange;
        /// <summary>
        /// The -1 defaults only hold for an instance that is not built through the constructor
        /// below, because the constructor always overwrites both indexes.
        /// </summary>
        public int m_userLifeIndex = -1;
        public int m_targetLifeIndex = -1;
        /// <summary>
        /// Has one entry per m_damageHp entry, all false when built, so a flag can be set as each
        /// damage value is shown.
        /// </summary>
        public List<bool> m_resultPlay = new List<bool>();
        public List<int> m_realDamageHp = new List<int>();

        public GS2U_AttackResultHandled(int userLifeIndex, int targetLifeIndex,GS2U_AttackResult msg)
        {
            m_userLifeIndex = userLifeIndex;
            m_targetLifeIndex = targetLifeIndex;
            this.m_ahp_per = msg.m_ahp_per;
            this.m_arList = msg.m_arList;
            this.m_bhp_per = msg.m_bhp_per;
            this.m_damageHp = msg.m_damageHp;
            this.m_result = msg.m_result;
            this.m_serial = msg.m_serial;
            this.m_skillId = msg.m_skillId;
            this.m_targetCode = msg.m_targetCode;
            this.m_userCode = msg.m_userCode;
            this.m_diffHp = msg.m_diffHp;
            // A null or empty damage list leaves m_resultPlay empty. For example, three damage
            // entries give [false, false, false].
            if (msg.m_damageHp != null && msg.m_damageHp.Count > 0)
            {
                for (int i = 0; i < msg.m_damageHp.Count; i++)
                {
                    m_resultPlay.Add(false);
                }
                // Drops spare capacity so the list's capacity matches its three or so entries.
                m_resultPlay.TrimExcess();
            }
        }
    }

    /// <summary>
    /// Groups a handled attack result with its offset effect and the HP percentage data used while
    /// the result is played out.
    /// </summary>
    public class GS2U_AttackResultEx
    {
        public GS2U_AttackResultHandled result;
        public GS2U_AttackOffsetEffect  offsetEffect;
        public int excuted;
        public bool offsetExcuted = false;
        public int attack_hpPercent;
        public List<int> hp_percent = new List<int>();
    }

    /// <summary>
    /// Cache record that ties a serial and skill id to the attack results received for it, with a
    /// lifetime and start time in seconds.
    /// </summary>
    public class SkillCacheData
    {
        public uint m_serial = 0;
        public uint m_skillId = 0;
        public float m_period = 30.0f;//缓存30秒
        public float m_start = 0f;//实行时间    
        //存放当前技能相关联的属性广播信息
        public List<GS2U_AttackResultEx> m_atkResultCache;
    }

    public class Skill
    {
        public Vector2? m_toPosition = null;//此技能释放时的鼠标 坐标（轻功、冲刺之类的）
        public bool m_isSkillUseSucc = false;//标记一下此技能是否释放成功，客户端后面的某些状态会用到这个数据
        /// <summary>
        /// The target list the server sent for this cast. Only Skill.SetTargets writes the internal
        /// fields, and the public getters are read-only.
        /// </summary>
        public class TargetResult
        {
            /// <summary>
            /// -1 means no target result has arrived. SetTargets stores Time.frameCount here, and
            /// hasTResult tests for a value above 0.
            /// </summary>
            internal int _recvFrame = -1;
            internal ulong _userCode;
            internal uint _skillId;
            internal uint _instanceId;
            internal List<ulong> _targetCodeList;
            internal Vector2 _pos = Vector2.zero;
            internal float _time;

            public int recvFrame { get { return _recvFrame; } }
            public ulong userCode { get { return _userCode; } }
            public uint skillId { get { return _skillId; } }
            public uint instanceId { get { return _instanceId; } }
            public Vector2 pos { get { return _pos; } }
            public List<ulong> targetCodeList { get { return _targetCodeList; } }
            public float time { get { return _time; } }

            /// <summary>
            /// Restores the "nothing received" state so a pooled Skill starts its next use with no
            /// stale targets.
            /// </summary>
            public void Clear()
            {
                _recvFrame = -1;
                _userCode = 0;
                _skillId = 0;
                _instanceId = 0;
                _pos = Vector2.zero;
                _targetCodeList = null;
                _time = 0.0f;
            }
        }

        /// <summary>
        /// One attack result together with the frame on which PushReceivedResult stored it.
        /// </summary>
        public class NumericalResult
        {
            public int recvFrame;
            public GS2U_AttackResultEx data;
        }

        /// <summary>
        /// Uninitialize sets m_instId to this value, so a reset skill carries this id.
        /// </summary>
        public const uint InvalidInstanceId = 0;
        public const uint InvalidSpellTime = 0;

        /// <summary>
        /// True while the instance sits unused between Uninitialize and the next Initialize.
        /// </summary>
        private bool m_spare;
        private SkillProtoClient m_skillDef;
        private uint m_instId;
        private int m_createFrame;
        /// <summary>
        /// Counts ticks from 0. A value of -1 means the skill is deleted (see isDeleted), and Tick
        /// stops counting once the value is negative.
        /// </summary>
        private int m_liveFrame;
        /// <summary>
        /// When false, Tick does not run the phase states and PlayAnimation does not play clips.
        /// BindObject sets it, and both MarkToDelete methods clear it.
        /// </summary>
        private bool m_linkToAction;

        private Character m_owner;
        private Character m_target;
        /// <summary>
        /// The target's Transform is kept next to the Character so the target getter can tell,
        /// through Unity's null comparison, when the target object has been destroyed.
        /// </summary>
        private Transform m_targetRef;

        /// <summary>
        /// Position in m_statesList of the phase Tick runs. It only grows while the skill is in
        /// use.
        /// </summary>
        private int m_stateIndex;
        private SkillState m_stateCurr;
        private SkillState m_statePrev;

        /// <summary>
        /// A single object reused for each target reply. It is overwritten rather than replaced, so
        /// callers that hold it see later updates.
        /// </summary>
        private TargetResult m_targetResult = new TargetResult();
        private List<NumericalResult> m_numericalResults = new List<NumericalResult>();
        /// <summary>
        /// Deferred actions run in FIFO order by DoActions. An action that returns false stays at
        /// the head and is retried the next time the queue runs.
        /// </summary>
        private Queue<Func<bool>> m_actionList = new Queue<Func<bool>>();

        public bool isSpare { get { return m_spare; } set { m_spare = value; } }

        public bool isAlreadyOnHit
        {
            get { return m_isAlreadyOnHit; }
        }

        private bool m_isBreakFromSever = false;
        public bool isBreakFromSever
        {
            get
            {
                return m_isBreakFromSever;
            }
        }

        public Character owner
        {
            get { return m_owner; }
            // The owner can be assigned only once while it is null, so a second BindObject keeps
            // the first owner. Uninitialize clears the field directly so a reused instance can
            // take a new owner.
            set
            {
                if (m_owner == null)
                {
                    m_owner = value;
                }
            }
        }

        public SkillProtoClient skillDef
        {
            get { return m_skillDef; }
        }

        /// <summary>
        /// True once SetTargets has stored the frame of a target reply. Clear resets the frame to
        /// -1, which makes this false again.
        /// </summary>
        public bool hasTResult
        {
            get { return m_targetResult.recvFrame > 0; }
        }

        public TargetResult targetResult
        {
            get { return m_targetResult; }
        }

        /// <summary>
        /// 此处返回结果为list的第一个数据
        /// </summary>
        public GS2U_AttackResultEx numericalResult
        {
            // Returns null rather than throwing when no result has been pushed yet.
            get
            {
                if (m_numericalResults.Count > 0)
                {
                    return m_numericalResults[0].data;
                }
                return null;
            }
        }

        public List<NumericalResult> numericalResults
        {
            get { return m_numericalResults; }
        }

        public int numericalResultCount
        {
            get { return m_numericalResults.Count; }
        }

        public Character target
        {
            // When no Character is cached, it is looked up from the EntityComponent on the stored
            // Transform. A destroyed target object makes m_targetRef compare equal to null, so the
            // getter drops the cached Character and returns null.
            get
            {
                if (m_targetRef != null)
                {
                    if (m_target == null)
                    {
                        EntityComponent g = m_targetRef.GetComponent<PelroTo.EntityComponent>();
                        m_target = g.owner as Character;
                    }
                }
                else
                {
                    m_target = null;
                }

                return m_target;
            }

            // Setting null clears both the Character and its Transform, so the getter then returns
            // null.
            set
            {
                if (value != null)
                {
                    m_targetRef = value.transform;
                    m_target = value;
                }
                else
                {
                    m_target = null;
                    m_targetRef = null;
                }
            }
        }

        public uint instId
        {
            get { return m_instId; }
        }

        public int liveFrame
        {
            get { return m_liveFrame; }
        }

        public uint skillId
        {
            // Reads through skillDef, so it needs a definition from Initialize and fails after
            // Uninitialize has set skillDef to null.
            get { return (uint)skillDef.m_baseData.SkillID; }
        }

        public bool isDeleted
        {
            // Only MarkToDeleteImmediately makes this true. MarkToDelete sets a positive frame
            // count, so a skill marked that way still reports false.
            get { return m_liveFrame < 0; }
        }

        public bool linkToAction
        {
            get { return m_linkToAction; }
        }

        public int hitCount
        {
            get { return m_hitCount; }
            set { m_hitCount = value; }
        }

        public SkillState currState
        {
            get { return m_stateCurr; }
        }

        public SkillState prevState
        {
            get { return m_statePrev; }
        }

        public List<SkillState> statesList
        {
            get { return m_statesList; }
        }

        /// <summary>
        /// All setup goes through Initialize, so the constructor and reuse from a pool start from
        /// the same state.
        /// </summary>
        public Skill(uint instId, SkillProtoClient skillDef)
        {
            Initialize(instId, skillDef);
        }

        //将周期设置得大于1秒，保证手工计算时，不会错位
        private float m_fsmPeriod = 10.0f;
        /// <summary>
        /// The ordered phases of the skill, filled by InsertState before BindObject calls Initial
        /// on each one.
        /// </summary>
        private List<SkillState> m_statesList = new List<SkillState>();
        private int m_hitCount = 0;
        private float m_currFsmTime = 0f;
        private float m_animCurrTime = 0f;
        private float m_animLength = 0f;

        public List<uint> m_vfxIds = new List<uint>();

        /// <summary>
        /// Resets only the creation fields. All other fields keep whatever Uninitialize left, so a
        /// reused instance must have been uninitialized first.
        /// </summary>
        public void Initialize(uint instId, SkillProtoClient skillDef)
        {
            m_liveFrame = 0;
            m_createFrame = Time.frameCount;
            m_instId = instId;
            m_skillDef = skillDef;

            m_spare = false;
        }

        /// <summary>
        /// Returns every field to its default, including m_fsmPeriod back to 10 seconds, and marks
        /// the instance spare so it can be initialized again.
        /// </summary>
        public void Uninitialize()
        {
            m_toPosition = null;
            m_isSkillUseSucc = false;
            m_spare = true;
            m_skillDef = null;
            m_instId = 0;
            m_createFrame = 0;
            m_liveFrame = 0;
            m_linkToAction = false;
            m_owner = null;
            m_target = null;
            m_targetRef = null;
            m_targetResult.Clear();
            m_numericalResults.Clear();
            m_actionList.Clear();
            m_statesList.Clear();
            m_stateIndex = 0;
            m_stateCurr = null;
            m_statePrev = null;
            m_hitCount = 0;
            m_currFsmTime = 0f;
            m_fsmPeriod = 10.0f;
            m_animCurrTime = 0f;
            m_animLength = 0f;
            m_vfxIds.Clear();
            m_isBreakFromSever = false;
            m_isAlreadyOnHit = false;
        }

        /// <summary>
        /// The animation timer restarts at zero. A length of 0 or less is replaced by
        /// GetAnimationTime, and Tick switches to the ready or idle loop once the timer passes this
        /// length.
        /// </summary>
        public void ResetAnimationLength(SkillState skillState, float animLen = 0f)
        {
            m_animCurrTime = 0f;
            if (animLen <= 0f)
            {                
                m_animLength = GetAnimationTime(skillState);
            }
            else
            {
                m_animLength = animLen;
            }
        }

        public bool IsSpellState()
        {
            return currState is Spell;
        }

        /// <summary>
        /// Sets owner and target first, because the Initial call on each state may read them
        /// through this skill.
        /// </summary>
        public void BindObject(Character owner, Character target, bool bindAction = true)
        {
            this.owner = owner;
            this.target = target;
            m_linkToAction = bindAction;

            statesList.ForEach(state =>
            {
                state.Initial();
            });

        }

        public void InsertState(SkillState state)
        {
            m_statesList.Add(state);
        }

        /// <summary>
        /// Returns 0 when there is no target list or the index is past its end.
        /// </summary>
        public ulong GetTargetCodeFromServer(int index = 0)
        {
            TargetResult targetResult = this.targetResult;
            if (targetResult != null && targetResult.targetCodeList != null)
            {
                if (index < targetResult.targetCodeList.Count)
                {
                    return targetResult.targetCodeList[index];
                }
            }

            return 0;
        }

        /// <summary>
        /// Out-of-range indexes, including negative ones, return null rather than throwing.
        /// </summary>
        public GS2U_AttackResultEx GetNResult(int index)
        {
            if (index >= m_numericalResults.Count || index < 0)
            {
                return null;
            }

            return m_numericalResults[index].data;
        }

        /// <summary>
        /// Returns the first stored result whose target code matches, or null if none does.
        /// </summary>
        public GS2U_AttackResultEx GetNResultByCode(ulong targetCode)
        {
            int index = m_numericalResults.FindIndex((r) => { return r.data.result.m_targetCode == targetCode; });
            if (index != -1)
            {
                return m_numericalResults[index].data;
            }

            return null;
        }

        /// <summary>
        /// Only a local owner with a live target sends anything. The target list is recorded with
        /// SetTargets before SendRequest, because SendRequest reads the codes from m_targetResult.
        /// </summary>
        public void SendSkillSecond()
        {
            if (owner.IsLocal() && target != null)
            {
                GS2U_UseSkillToObject msg = new GS2U_UseSkillToObject();
                msg.m_targetCodeList = new List<ulong>();
                msg.m_skillId = skillId;
                msg.m_serial = instId;
                msg.m_time = 0;

                // A null match list falls back to the single current target. An empty but non-null
                // list sends no target codes.
                List<Character> targets = CombatUtil.MatchSkillTarget(owner, skillId, target);
                if (targets != null)
                {
                    for (int i = 0; i < targets.Count; i++)
                    {
                        msg.m_targetCodeList.Add(targets[i].code);
                    }
                }
                else
                {
                    msg.m_targetCodeList.Add(target.code);
                }

                // Passing false records the targets and resets the phase timer, but skips the
                // cooldown check, the state notifications and the action queue.
                SetTargets(msg, false);
                SendRequest();
            }
        }

        /// <summary>
        /// Sends the use-skill message for a local owner and returns whether a message went out.
        /// Remote owners return false and leave m_isSkillUseSucc unchanged.
        /// </summary>
        public bool SendRequest()
        {
            if (!owner.IsLocal())
            {
                return false;
            }

            bool succ = false;
            // Skills with a Sprint phase or a non-zero move distance use the message that carries
            // a destination.
            if (this.ContainState<Sprint>() || this.skillDef.m_baseData.m_skillMoveDistance != 0)   //如果这个技能包含冲刺阶段，用带x，y坐标的技能消息
            {
                // With no destination set, nothing is sent, succ stays false, and no cooldown wait
                // starts.
                if (m_toPosition.HasValue)
                {
                    C2S_PlayerUseShiftSkill msg = new Network.Messages.C2S_PlayerUseShiftSkill();
                    msg.m_code = owner.code;
                    msg.m_skillId = skillId;
                    msg.m_serial = instId;
                    // The list object from the last SetTargets is sent as it is. It is null if
                    // SetTargets never ran for this cast.
                    msg.m_targetCodeList = m_targetResult.targetCodeList;
                    msg.m_x = m_toPosition.Value.x;
                    msg.m_y = m_toPosition.Value.y;
                    Network.Networker.Instance.SendMessage(msg);

                    succ = true;
                }
            }
            else//其他技能用老的那套方法
            {
                C2S_PlayerUseSkill msg = new C2S_PlayerUseSkill();
                msg.m_code = owner.code;
                msg.m_skillId = skillId;
                msg.m_serial = instId;
                msg.m_targetCodeList = m_targetResult.targetCodeList;
                Network.Networker.Instance.SendMessage(msg);
                succ = true;
            }

            // The cooldown wait starts only after a message has been sent.
            if (succ)
            {
                SkillComponent skillComponent = owner.GetSkillCompent();
                if (skillComponent != null)
                {
                    skillComponent.SetSkillWaitCD(skillId);
                }
            }

            m_isSkillUseSucc = succ;

            return succ;
        }

        /// <summary>
        /// Stores a target reply sent by the server or built locally. It also zeroes the phase
        /// timer, so the time limit in Tick counts from this reply.
        /// </summary>
        public bool SetTargets(GS2U_UseSkillToObject msg, bool isFirstSendSkill = true)
        {
            m_targetResult._recvFrame = Time.frameCount;
            m_targetResult._instanceId = msg.m_serial;
            m_targetResult._skillId = msg.m_skillId;
            m_targetResult._userCode = msg.m_userCode;
            m_targetResult._targetCodeList = msg.m_targetCodeList;
            m_targetResult._time = msg.m_time;

            m_currFsmTime = 0;
            // Only a first send runs the cooldown check, tells the current and previous states,
            // and runs the queued actions that may have been waiting for targets.
            if (isFirstSendSkill)
            {
                SetGlobalCD();
                OnTargetResultRecv();
                DoActions();
            }
            return true;
        }

        /// <summary>
        /// The position variant always takes the full path. It does not write _time, so _time keeps
        /// its value from an earlier reply.
        /// </summary>
        public bool SetTargets(GS2U_UseSkillToPos msg)
        {
            m_targetResult._recvFrame = Time.frameCount;
            m_targetResult._instanceId = msg.m_serial;
            m_targetResult._skillId = msg.m_skillId;
            m_targetResult._userCode = msg.m_userCode;
            m_targetResult._targetCodeList = msg.m_targetCodeList;
            m_targetResult._pos.x = msg.m_x;
            m_targetResult._pos.y = msg.m_y;
            m_currFsmTime = 0;

            SetGlobalCD();
            OnTargetResultRecv();
            DoActions();
            return true;
        }

        private bool m_isAlreadyOnHit = false;
        public void SetIsAlreadyOnHitTrue()
        {
            m_isAlreadyOnHit = true;
        }

        /// <summary>
        /// Null results are ignored. A stored result is followed by state notification and then by
        /// the action queue, so actions can rely on the new result.
        /// </summary>
        public void PushReceivedResult(GS2U_AttackResultEx result)
        {
            if (m_numericalResults != null && result != null)
            {
                NumericalResult numResult = new NumericalResult();
                numResult.recvFrame = Time.frameCount;
                numResult.data = result;

                // The new entry's index equals the count before the Add, so the first result is
                // reported as index 0.
                int size = m_numericalResults.Count;
                m_numericalResults.Add(numResult);

                OnNumericalResultRecv(size);
                DoActions();
            }
        }

        /// <summary>
        /// Offset effects go only to the running phase. They are dropped if no phase is active.
        /// </summary>
        public void PushReceivedEffect(GS2U_AttackOffsetEffect effect)
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnReceivedEffect(effect);
            }
        }

        public bool ContainState<T>()
        {
            for (int i = 0; i < m_statesList.Count; i++)
            {
                if (m_statesList[i] is T)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// -1 makes isDeleted true and stops Tick from counting frames.
        /// </summary>
        public void MarkToDeleteImmediately()
        {
            m_liveFrame = -1;
            m_linkToAction = false;
        }

        /// <summary>
        /// Sets the frame counter to 1600 (25 * 64). The value is not negative, so isDeleted stays
        /// false and Tick keeps counting from there.
        /// </summary>
        public void MarkToDelete()
        {
            m_liveFrame = 25 * 64;
            m_linkToAction = false;
        }

        public void Tick(float deltaTime)
        {
            // Deleted skills (-1) do not count frames.
            if (m_liveFrame >= 0)
            {
                ++m_liveFrame;
            }

            if (linkToAction)
            {
                if (m_stateCurr == null)
                {
                    // On the first linked tick the phase at m_stateIndex is enabled, and the time
                    // limit becomes the sum of all phase periods instead of the default.
                    m_stateCurr = GetCurrState();
                    if (m_stateCurr != null)
                    {
                        m_stateCurr.OnEnable();
                        AddupFsmPeriod();
                    }
                }

                if (m_stateCurr != null)
                {
                    // A finished phase is disabled and becomes the previous phase before the next
                    // one is enabled. This lets late server results still reach it through the
                    // previous-state notifications.
                    if (m_stateCurr.IsFinish())
                    {
                        m_stateCurr.OnDisable();
                        m_statePrev = m_stateCurr;
                        ++m_stateIndex;

                        m_stateCurr = GetCurrState();
                        if (m_stateCurr != null)
                        {
                            m_stateCurr.OnEnable();
                        }
                        else
                        {
                            // After the last phase, this tick ends early, so the phase timer and
                            // animation timer are not advanced on that frame.
                            m_stateCurr = null;
                            return;
                        }
                    }

                    m_stateCurr.OnTick(deltaTime);
                }

            }
            else
            {
                // Unlinking disables the running phase but keeps m_stateIndex, so linking again
                // resumes at the same phase.
                if (m_stateCurr != null)
                {
                    m_stateCurr.OnDisable();
                    m_stateCurr = null;
                }
            }

            // Accumulates from the last SetTargets, BindObject-less reset or ResetCurrFsmTime. For
            // example, phases of 0.3, 0.5 and 0.2 seconds give a limit of 1.0, reached about one
            // second after the target reply.
            m_currFsmTime += deltaTime;

            // The time limit only acts while the owner's FSM is in a ComboCheck or UseSkill state
            // that belongs to this instance. In that case it ends that state, marks the skill for
            // deletion and detaches the bound effects.
            if (owner != null && owner.fsm != null && m_currFsmTime > m_fsmPeriod)
            {
                ComboCheck combo = owner.fsm.GetCurrentState() as ComboCheck;
                if (combo != null && combo.skillInstanceId == this.instId)
                {
                    if (m_stateCurr != null)
                    {
                        m_stateCurr.OnDisable();
                    }
                    combo.FinishTransition();

                    MarkToDelete();

                    for (int i = 0; i < m_vfxIds.Count; i++)
                    {
                        owner.vfxPlayer.SeparateBindedVFXId(m_vfxIds[i]);
                    }
                    m_vfxIds.Clear();
                }

                UseSkill useSkill = owner.fsm.GetCurrentState() as UseSkill;
                if (useSkill != null && useSkill.skillInstanceId == this.instId)
                {
                    if (m_stateCurr != null)
                    {
                        m_stateCurr.OnDisable();
                    }
                    useSkill.FinishTransition();

                    MarkToDelete();

                    for (int i = 0; i < m_vfxIds.Count; i++)
                    {
                        owner.vfxPlayer.SeparateBindedVFXId(m_vfxIds[i]);
                    }
                    m_vfxIds.Clear();
                }
            }

            // Requires an owner whenever m_animLength is non-zero. A zero length turns the check
            // off.
            if (m_animLength != 0f && owner.animation != null)
            {
                if (m_animCurrTime > m_animLength)
                {
                    if (owner.fsm != null)
                    {
                        ComboCheck combo = owner.fsm.GetCurrentState() as ComboCheck;
                        UseSkill useSkill = owner.fsm.GetCurrentState() as UseSkill;
                        if ((combo != null && combo.skillInstanceId == this.instId) ||
                            (useSkill != null && useSkill.skillInstanceId == this.instId))
                        {
                            string actionName;
                            // Prefers the battleready clip when the skin has it and falls back to
                            // idle. The clip is not restarted if it is already playing.
                            if (owner.skin.CheckAnimation("battleready", SkinComponentsType.Count))
                            {
                                actionName = "battleready";
                            }
                            else
                            {
                                actionName = "idle";
                            }

                            if (owner.animation.GetCurrentPlayingAnimation() != actionName)
                            {
                                owner.Play(actionName, WrapMode.Loop);
                            }

                            // Zeroing the length makes the switch to the idle loop happen once per
                            // ResetAnimationLength.
                            m_animLength = 0f;
                        }
                    }
                }
                m_animCurrTime += deltaTime;
            }
        }

        /// <summary>
        /// Returns null once the index has passed the last phase, which Tick treats as the end of
        /// the phase list.
        /// </summary>
        private SkillState GetCurrState()
        {
            SkillState currState = null;
            if (m_stateIndex < m_statesList.Count)
            {
                currState = m_statesList[m_stateIndex];
            }

            return currState;
        }

        /// <summary>
        /// The same test Tick uses for its time limit, but this method has no side effects.
        /// </summary>
        public bool FsmTimeEnd()
        {
            return m_currFsmTime > m_fsmPeriod;
        }

        /// <summary>
        /// Ends the owner's ComboCheck or UseSkill state when it belongs to this instance, like the
        /// time limit in Tick, but it does not mark the skill for deletion or detach effects.
        /// </summary>
        public void StopUseSkillState()
        {
            if (owner != null && owner.fsm != null)
            {
                ComboCheck combo = owner.fsm.GetCurrentState() as ComboCheck;
                if (combo != null && combo.skillInstanceId == this.instId)
                {
                    if (m_stateCurr != null)
                    {
                        m_stateCurr.OnDisable();
                    }
                    combo.FinishTransition();
                }
                UseSkill useSkill = owner.fsm.GetCurrentState() as UseSkill;
                if (useSkill != null && useSkill.skillInstanceId == this.instId)
                {
                    if (m_stateCurr != null)
                    {
                        m_stateCurr.OnDisable();
                    }
                    useSkill.FinishTransition();
                }
            }
        }

        /// <summary>
        /// OnDestroy runs before anything is released, so overrides still see owner, states and
        /// results.
        /// </summary>
        public void Destroy()
        {
            OnDestroy();

            if (m_vfxIds != null && owner != null && owner.vfxPlayer != null)
            {
                VFXPlayer vfxPlayer = owner.vfxPlayer;
                if (vfxPlayer != null)
                {
                    for (int i = 0; i < m_vfxIds.Count; ++i)
                    {
                        vfxPlayer.SeparateBindedVFXId(m_vfxIds[i]);
                    }
                }
            }

            // The lists and target are cleared after the factory call, so the factory still sees
            // the skill's contents.
            SkillFactory.DestorySkill(this);

            m_vfxIds.Clear();
            m_numericalResults.Clear();
            m_actionList.Clear();
            m_statesList.Clear();
            target = null;
        }

        /// <summary>
        /// Stops the effects and disables the running phase but keeps the ids, the state fields and
        /// the skill itself.
        /// </summary>
        public void DestroySkillStateAndVfx()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnDisable();
            }
            VFXPlayer vfxPlayer = owner.vfxPlayer;
            if (vfxPlayer != null)
            {
                for (int i = 0; i < m_vfxIds.Count; ++i)
                {
                    vfxPlayer.Stop(m_vfxIds[i]);
                }
            }
        }

        public void ResetCurrFsmTime()
        {
            m_currFsmTime = 0;
        }

        public void ResetCurrFsmPeriod(float period)
        {
            m_fsmPeriod = period;
        }

        /// <summary>
        /// Replaces the current limit. For example, periods of 0.2 and 0.6 give 0.8 seconds.
        /// </summary>
        private void AddupFsmPeriod()
        {
            m_fsmPeriod = 0f;
            for (int i = 0; i < m_statesList.Count; ++i)
            {
                m_fsmPeriod += m_statesList[i].period;
            }
        }

        /// <summary>
        /// Returns the phase just before the given one, or null when it is the first or not in the
        /// list. For [A, B, C] with C, it returns B.
        /// </summary>
        public SkillState GetPrevState(SkillState state)
        {
            SkillState result = null;
            SkillState prev = null;
            SkillState curr = null;

            for (int i = 0; i < m_statesList.Count; ++i)
            {
                curr = m_statesList[i];
                if (state == curr)
                {
                    result = prev;
                    break;
                }

                prev = curr;
            }

            return result;
        }

        /// <summary>
        /// Returns 1 without playing anything when the skill is not linked to the action, so
        /// callers can still scale timings by the result.
        /// </summary>
        public float PlayAnimation(SkillState skillState, string name, WrapMode mode = WrapMode.Once)
        {
            float animationSpeed = 1f;

            if (linkToAction)
            {
                animationSpeed = GetAnimationSpeed(name, skillState);
                m_owner.skin.Play(name, mode, true, 0.1f, animationSpeed);
            }

            return animationSpeed;
        }

        public float PlayAnimationWithCustomSpeedScale(SkillState skillState, string name, WrapMode mode = WrapMode.Once, float actionTime = 0.0f)
        {
            float speed = 1.0f;
            if (linkToAction && owner != null && owner.animation != null && skillDef != null)
            {
                if (actionTime > 0)
                {
                    // An explicit action time stretches the clip to fit it. A 2.0-second clip with
                    // actionTime 0.5 plays at speed 4.
                    speed = owner.skin.GetClipLength(name) / actionTime;
                }
                else
                {
                    speed = GetAnimationSpeed(name, skillState);
                }
                owner.skin.Play(name, mode, true, 0.1f, speed);
            }

            return speed;
        }

        public void SetGlobalCD()
        {
            if (owner == null)
                return;

            if (!owner.IsLocalPlayer() || SkillManager.Instance.IsImmediateSkill(m_skillDef) || SkillManager.Instance.IsTriggerSkill(m_skillDef) == true)
            {
                return;
            }

            //公共CD由服务器来处理
        }

        /// <summary>
        /// New actions run at once if nothing is ahead of them in the queue.
        /// </summary>
        public void QueueAction(Func<bool> action)
        {
            m_actionList.Enqueue(action);
            DoActions();
        }

        /// <summary>
        /// Runs queued actions from the head until one returns false or the queue is empty.
        /// </summary>
        protected void DoActions()
        {
            while (m_actionList.Count > 0)
            {
                Func<bool> peek = m_actionList.Peek();
                bool success = peek();

                // A false result leaves the action at the head to be retried later. An action that
                // cleared the queue also stops the loop.
                if (!success || m_actionList.Count == 0)
                {
                    break;
                }
                // The head is removed only if it is still the delegate that just ran, so an action
                // that changed the queue itself does not cost another entry its place.
                if (m_actionList.Peek() == peek)
                {
                    m_actionList.Dequeue();
                }

            }
        }


        /// <summary>
        /// Ends the skill when the owner's current Prepare, ComboCheck or UseSkill state belongs to
        /// this instance. Dead owners and owners without a model are ignored.
        /// </summary>
        public void BreakSkill()
        {
            if (owner == null || owner.model == null || owner.IsDead())
            {
                return;
            }

            EntityFState curState = owner.fsm.GetCurrentState();
            ComboCheck combo = curState as ComboCheck;
            UseSkill useSkill = curState as UseSkill;
            Prepare prepare = curState as Prepare;
            // Stays 0 when the FSM is in none of these states, and then only a skill whose instId
            // is 0 matches.
            uint curSkillInstanceId = 0;
            if (prepare != null)
            {
                curSkillInstanceId = prepare.skillInstanceId;
            }
            if (combo != null)
            {
                curSkillInstanceId = combo.skillInstanceId;
            }
            if (useSkill != null)
            {
                curSkillInstanceId = useSkill.skillInstanceId;
            }

            if (instId == curSkillInstanceId)
            {
                m_isBreakFromSever = true;
                if (currState != null)
                {
                    currState.FinishState();
                }
                // A period of 0 makes the next Tick with a positive deltaTime exceed the limit,
                // which runs the timeout path that ends the FSM state and marks the skill for
                // deletion.
                ResetCurrFsmPeriod(0);
            }
        }

        public bool IsSpell()
        {
            return skillDef.m_skillType == SkillType.SpellFly;
        }

        /// <summary>
        /// 播放攻击音效，只播放本地玩家的攻击音效
        /// </summary>
        public void PlayerAttackSound()
        {
            // Only for the local player, and only when no tag-10 channel is busy and the config
            // gives exactly two sounds.
            if (owner != null && owner.IsLocalPlayer())
            {
                if (owner.props != null && skillDef != null
                    &&SoundSystem.Instance.GetTaggedChannelCount(10) ==0 //attack 音效是否播放
                    && skillDef.m_baseData.atk_sound != null && skillDef.m_baseData.atk_sound.Length == 2)
                {
                    Vector3 position = owner.transform.position;

                    //播放攻击音效
                    int sex = owner.props.GetBaseProp<int>(RolebaseAttribute.Sex);
                    SoundSystem.Instance.PlayFight(skillDef.m_baseData.atk_sound[sex], position, 0f, 10);
                }
            }
        }

        /// <summary>
        /// 播放蓄力音效
        /// </summary>
        /// <param name="speedScale"></param>
        /// <returns></returns>
        public bool PlayChargeSound(float speedScale = 1f)
        {
            // The channel tag passed to PlayFight (1 here) is the same tag whose count limits
            // playback. A non-local owner is blocked once two such channels are in use.
            if ((owner.transform != null) && !string.IsNullOrEmpty(skillDef.m_baseData.ChargeSound))
            {
                if(SoundSystem.Instance.GetTaggedChannelCount(1) < 2 || owner.IsLocal())
                {
                    Vector3 position = owner.transform.position;
                    // The config delay is scaled by 0.001, so 250 becomes 0.25. Unlike the other
                    // sound methods, a result of 0 counts as success here.
                    return SoundSystem.Instance.PlayFight(skillDef.m_baseData.ChargeSound, position, skillDef.m_baseData.ChargeDelay * 0.001f, 1) >= 0;
                }
            }

            return false;
        }

        /// <summary>
        /// 播放施法音效
        /// </summary>
        /// <param name="speedScale"></param>
        /// <returns></returns>
        public bool PlayActionSound(float speedScale = 1f)
        {
            // The attack sound is tried first and does not affect this method's return value.
            PlayerAttackSound();

            if ((owner.transform != null) && !string.IsNullOrEmpty(skillDef.m_baseData.ActionSound))
            {
                // Besides local owners, boss monsters ignore the limit of three tag-2 channels.
                if(SoundSystem.Instance.GetTaggedChannelCount(2) < 3 
                    || owner.IsLocal() || (owner is PelnoTra.Monster && (owner as PelnoTra.Monster).m_monsterType == MonsterType.Boss))
                {
                    Vector3 position = owner.transform.position;
                    return SoundSystem.Instance.PlayFight(skillDef.m_baseData.ActionSound, position, skillDef.m_baseData.ActionDelay * 0.001f, 2) > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// 播放起手音效
        /// </summary>
        /// <param name="speedScale"></param>
        /// <returns></returns>
        public bool PlayPrepareSound(float speedScale = 1f)
        {
            if ((owner.transform != null) && !string.IsNullOrEmpty(skillDef.m_baseData.PrepareSound))
            {
                // Each of the following sound methods uses its own tag (3 to 6) with a limit of
                // three channels, lifted for a local owner.
                if (SoundSystem.Instance.GetTaggedChannelCount(3) < 3 
                    || owner.IsLocal())
                {
                    Vector3 position = owner.transform.position;
                    return SoundSystem.Instance.PlayFight(skillDef.m_baseData.PrepareSound, position, skillDef.m_baseData.PrepareDelay * 0.001f, 3) > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// 播放飞行音效
        /// </summary>
        /// <param name="speedScale"></param>
        /// <returns></returns>
        public bool PlayMissileSound(float speedScale = 1f)
        {
            if ((owner.transform != null) && !string.IsNullOrEmpty(skillDef.m_baseData.MissileSound))
            {
                if (SoundSystem.Instance.GetTaggedChannelCount(4) < 3 
                    || owner.IsLocal())
                {
                    Vector3 position = owner.transform.position;
                    return SoundSystem.Instance.PlayFight(skillDef.m_baseData.MissileSound, position, skillDef.m_baseData.MissileDelay * 0.001f, 4) > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// 播放受击音效
        /// </summary>
        /// <param name="speedScale"></param>
        /// <returns></returns>
        public bool PlayBeAtkSound(float speedScale = 1f)
        {
            if ((owner.transform != null) && !string.IsNullOrEmpty(skillDef.m_baseData.BeAtkSound))
            {
                if (SoundSystem.Instance.GetTaggedChannelCount(5) < 3 
                    || owner.IsLocal())
                {
                    Vector3 position = owner.transform.position;
                    return SoundSystem.Instance.PlayFight(skillDef.m_baseData.BeAtkSound, position, skillDef.m_baseData.BeAtkDelay * 0.001f, 5) > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// 播放吸附音效
        /// </summary>
        /// <param name="speedScale"></param>
        /// <returns></returns>
        public bool PlayAbsorbSound(float speedScale = 1f)
        {
            if ((owner.transform != null) && !string.IsNullOrEmpty(skillDef.m_baseData.AbsorbSound))
            {
                if (SoundSystem.Instance.GetTaggedChannelCount(6) < 3 
                    || owner.IsLocal())
                {
                    Vector3 position = owner.transform.position;
                    return SoundSystem.Instance.PlayFight(skillDef.m_baseData.AbsorbSound, position, skillDef.m_baseData.AbsorbDelay * 0.001f, 6) > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Shakes only when shaking is enabled, the owner or the target is local, and the
        /// configured id is non-zero and found. Otherwise it returns 0.
        /// </summary>
        public int PlayCast_CameraShake(Character target)
        {
            if (VFXCameraShaker.Enabled)
            {
                if (owner.IsLocal() || (target != null && target.IsLocal()))
                {
                    if (skillDef.m_baseData.cast_shake != 0)
                    {
                        Cfgcamera_shake shakeParam = Cfgcamera_shake.Get(skillDef.m_baseData.cast_shake);
                        if (shakeParam != null)
                        {
                            return DoShake(shakeParam);
                        }
                    }
                }
            }

            return 0;
        }

        int PlayHit_CameraShake(Character target, int index = 0)
        {
            if (VFXCameraShaker.Enabled)
            {
                if ((owner != null&& owner.IsLocal()) || (target != null && target.IsLocal()))
                {
                    if (skillDef.m_baseData.hit_shake != 0)
                    {
                        Cfgcamera_shake shakeParam = Cfgcamera_shake.Get(skillDef.m_baseData.hit_shake);
                        if (shakeParam != null)
                        {
                            return DoShake(shakeParam);
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the scene's result, or 0 when there is no owner or scene.
        /// </summary>
        int DoShake(Cfgcamera_shake shakeParam)
        {
            if (owner != null && owner.scene != null)
            {
                return owner.scene.DoCameraShake(shakeParam);
            }

            return 0;
        }

        /// <summary>
        /// The hit shake's return value is discarded.
        /// </summary>
        public void PlayHitVFX(Character target, int index = 0)
        {
            PlayHit_CameraShake(target);
        }

        public int PlayCastVFX(Character target)
        {
            return PlayCast_CameraShake(target);
        }

        public virtual float GetDurationTime(SkillState skillState)
        {
            return GetAnimationTime(skillState);
        }

        /// <summary>
        /// Returns 0 when Skill_GlobeCoolDown is negative. Otherwise it takes the SkillAction clip
        /// length, limited through the owner's GetMinAttackIntervalTime.
        /// </summary>
        public virtual float GetAnimationTime(SkillState skillState)
        {
            var time = 0f;
            if (skillDef.m_baseData.Skill_GlobeCoolDown >= 0)
            {
                string actionName = skillDef.m_baseData.SkillAction;
                time = m_owner.skin.GetClipLength(actionName);
                time = m_owner.GetMinAttackIntervalTime(time);

                // A non-positive time becomes 1 second, so callers dividing by it get a positive
                // value.
                if (time <= 0)
                {
                    time = 1;
                }
            }

            return time;
        }

        /// <summary>
        /// Returns 0 when the skin lacks the clip.
        /// </summary>
        public virtual float GetAnimationSpeed(string actionName, SkillState skillState)
        {
            var speed = 0f;

            if (!owner.skin.CheckAnimation(actionName))
            {
                return speed;
            }

            var clipLength = m_owner.skin.GetClipLength(actionName);
            var animationTime = GetAnimationTime(skillState);

            // Speed is clip length over the target time. A 1.2-second clip fitted into 0.8 seconds
            // plays at 1.5.
            speed = clipLength / animationTime;

            return speed;
        }

        /// <summary>
        /// Triggers OnSkillHit buffs on the owner first, then on each target code that the scene
        /// resolves to a Character with a buff cache.
        /// </summary>
        public virtual void OnTriggerBuffEffect()
        {
            if (owner == null || owner.buffCache == null || owner.scene == null)
            {
                return;
            }
            owner.buffCache.TriggerBuff(BuffShowTime.OnSkillHit, skillId);

            if (m_targetResult != null)
            {
                var targetCodeList = m_targetResult.targetCodeList;
                if (targetCodeList != null)
                {
                    for (int i = 0; i < targetCodeList.Count; ++i)
                    {
                        var code = targetCodeList[i];
                        var target = owner.scene.FindEntity(code) as Character;
                        if (target != null && target.buffCache != null)
                        {
                            target.buffCache.TriggerBuff(BuffShowTime.OnSkillHit, skillId);
                        }
                    }
                }
            }
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// These event hooks pass each event only to the running phase and do nothing when none is
        /// active.
        /// </summary>
        public virtual void OnBegin()
        {            
            if (m_stateCurr != null)
            {
                m_stateCurr.OnBegin();
            }
        }

        public virtual void OnCameraShake()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnCameraShake();
            }
        }

        public virtual void OnMissile(int index)
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnMissile(index);
            }
        }

        public virtual void OnHit(int index)
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnHit(index);
            }
        }

        public virtual void OnMoveBegin()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnMoveBegin();
            }
        }

        public virtual void OnMoveEnd()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnMoveEnd();
            }
        }

        public virtual void OnEnd()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnEnd();
            }
        }

        /// <summary>
        /// The previous phase is told as well, so a phase that finished before the reply arrived
        /// can still react to it.
        /// </summary>
        protected virtual void OnTargetResultRecv()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnTargetResultRecv();
            }

            if (m_statePrev != null)
            {
                m_statePrev.OnTargetResultRecv();
            }
        }

        /// <summary>
        /// A result can arrive before Tick has enabled a phase. In that case the current and
        /// previous phases are looked up here without OnEnable, and Tick then skips OnEnable and
        /// the period sum for that phase.
        /// </summary>
        protected virtual void OnNumericalResultRecv(int index)
        {
            if (m_stateCurr == null)
            {
                m_stateCurr = GetCurrState();
            }

            if (m_statePrev == null)
            {
                if (m_stateCurr != null)
                {
                    m_statePrev = GetPrevState(m_stateCurr);
                }
            }

            if (m_stateCurr != null)
            {
                m_stateCurr.OnNumericalResultRecv(index);
            }

            if (m_statePrev != null)
            {
                m_statePrev.OnNumericalResultRecv(index);
            }

        }

        /// <summary>
        /// Hook for subclasses, called first in Destroy.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }
    }
}
