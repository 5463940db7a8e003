/*
 * Defines leaf behaviour-tree nodes for the player tree, plus adapters that build nodes and
 * preconditions from delegates over a Blackboard. Action_UseSkill's precondition decides whether
 * the chosen skill can fire now. When it cannot, the precondition either shrinks the combat radius
 * or caches the skill. Its DoEnter queues the cast on the PlayerController, starts the global
 * cooldown and erases consumed skill state, and DoExecute drops a dead or sleeping attack target
 * and finishes in one tick. Action_Wait accumulates frame time from zero on each entry until its
 * wait time is reached, and FAction and FPrecondition run their delegates with the input cast to
 * Blackboard.
 */
using System;
using UnityEngine;
using BehaviorTree;
using PelroTo;
using Network.Messages;
using Common;
using Database;

/// <summary>
/// Description:
/// * 当指定(可视)目标被选中后，如果指定目标在技能可以攻击的范围内，那么攻击指定目标。
/// * 如果指定目标不在技能可以攻击的范围，那么移动到技能可以攻击的范围内后，攻击指定目标。
/// 
/// * 对象地面选中移动后，有可视目标，那么锁定移动的，并发起攻击。
/// * 对象地面选中移动后，Npc目标，那么会靠近Npc。
/// 
/// * 攻击后，那么朝移动方向进行技能释放。
/// * 攻击前经过指定目标，继续移动的，收到继续移动的命令后，会继续移动。
/// 
/// =====
/// * 选择Npc后
/// ** 如果Npc距离角色较远，那么移动到Npc身旁后，进行交互
/// ** 如果Npc距离合适，那么立即进行交互
/// 
/// </summary>
namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// 使用技能
    /// </summary>
    public class Action_UseSkill : NodeTerminal
    {
        /// <summary>
        /// When no precondition is passed, a default is built from the blackboard; the base
        /// constructor still receives null, and the default is installed afterwards through
        /// SetPrecondition.
        /// </summary>
        public Action_UseSkill(Precondition pred = null, string name = "Action_UseSkill",
                               params Node[] children)
            : base(pred, name, children)
        {
            if (pred == null)
            {
                pred = new FPrecondition(delegate(Blackboard o)
                {
                    // Passes when there is no main target and the skill is not a lock-target
                    // skill, or when the owner is within radiusDistance of the main target.
                    bool ret = (o.skillMainlyTarget == null && Singleton<SkillManager>.Instance.IsLockSkill(o.skillID) == false)
                               || CombatUtil.CheckDistanceValid(o.owner, o.skillMainlyTarget, o.radiusDistance);
                    if (!ret)
                    {
                        // Out of range, so the combat radius is written as 0.8 and the
                        // precondition fails, leaving a later sibling such as a chase node to act.
                        o.Write_RadiusCombatDistance(0.8f);
                    }
                    else if(CombatUtil.CheckUseSkillFsm(o.owner))
                    {
                        // In range and casting is allowed by the state machine, but the skill
                        // itself is not usable now; it is dropped from the blackboard, its id is
                        // cached for later use, and the precondition fails.
                        if (CombatUtil.CheckSkillValid((Character) o.owner, o.skillProto) == false)
                        {
                            // The id is read before Erase_UseSkillProto so it comes from the proto
                            // just checked; 0 stands for no proto and caches nothing.
                            uint skillId = 0;
                            if (o.skillProto != null)
                            {
                                skillId = (uint) o.skillProto.m_baseData.SkillID;
                            }
                            o.Erase_UseSkillProto();
                            //缓存当前技能, 下个目标技能可用时使用.
                            if(skillId != 0)
                            {
                                o.Write_CacheSkillID(skillId);
                            }
                            ret = false;
                        }
                    }
                    else
                    {
                        // The owner's state machine does not allow casting this tick, so the skill
                        // stays on the blackboard but the node is not entered.
                        ret = false;
                    }

                    return ret;
                }, "FPrecondition Action_UseSkill");

                SetPrecondition(pred);
            }
        }

        protected override void DoEnter(object input)
        {
            Blackboard o = input as Blackboard;

            // A nonzero result marks a catch or sprint effect, so the targets are recomputed from
            // the main target before the request is built.
            if (Singleton<SkillManager>.Instance.IsHaveCatchOrSprintEffect(o.skillID) != 0)
            {
                o.Write_SkillTargets(CombatUtil.MatchSkillTarget(o.owner, o.skillID, o.skillMainlyTarget), true);
            }

            //  这里发送"使用技能的请求"
            if (o.owner != null && o.skillProto != null)
            {
                // A failed check leads to the else branch, which erases the current combat instead
                // of sending anything.
                bool isOk = CombatUtil.CanUserUseSkill(o.owner, o.skillMainlyTarget, o.skillID);
                if (isOk)
                {
                    o.owner.RequestMountDown(MountFreeState.Passenger);
                    PlayerController controller = o.controller;
                    if (controller != null)
                    {
                        // The command payload is the skill id followed by three zero uint values,
                        // written in that order; the writer is disposed before the command is
                        // queued.
                        PelroTo.ActionCmd cmd = PelroTo.ActionCmd.New();
                        cmd.m_id = 13;
                        cmd.m_period = 30.0f;
                        using (PelroTo.DataWriter writer = cmd.CreateWriter())
                        {
                            writer.Write<int>(o.skillProto.m_baseData.SkillID);
                            writer.Write<uint>(0);
                            writer.Write<uint>(0);
                            writer.Write<uint>(0);
                        }
                        controller.QueueAction(cmd);
                    }
                    // Skill_GlobeCoolDown is divided by 1000 before GetMinAttackIntervalTime, so
                    // 1500 becomes 1.5.
                    o.owner.skills.SetGlobalCD(o.owner.GetMinAttackIntervalTime(o.skillProto.m_baseData.Skill_GlobeCoolDown/1000.0f));
                    //  技能使用之后，清空缓存技能
                    if (o.skillProto.m_baseData.SkillID == o.cacheSkillID)
                    {
                        o.Erase_CacheSkillID();
                    }
                    // The consumed skill is erased after the cached-id comparison, because that
                    // comparison reads the proto's SkillID.
                    o.Erase_UseSkillProto();
                    //  当技能是作用在自己身上时，当前没有锁定目标，那么清除角色的攻击目标
                    if (o.attackTarget != null && o.attackTarget.code == o.owner.code)
                    {
                        o.Erase_AttackTarget();
                    }
                }
                else
                {
                    // Rejected cast: all current combat state is erased, and the prompt is shown
                    // only for non-trigger skills while auto-attack is off.
                    o.EraseCurrCombat();
                    //  如果不是触发型技能，那么输出系统提示信息
                    if (!Singleton<SkillManager>.Instance.IsTriggerSkill(o.skillProto) && !o.autoAttack)
                    {
                        CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, o.owner);
                    }
                }
            }
            else
            {
                // Without an owner or a skill nothing can be requested, so combat state is erased.
                o.EraseCurrCombat();
            }
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            Blackboard o = input as Blackboard;
            Character targetChar = o.attackTarget;
            // The target is cleared when it is missing, or when its state machine has a current
            // state and it is dead or asleep; either way the node finishes after one tick.
            if (targetChar == null
                || targetChar is Character && (targetChar as Character).fsm != null
                && (targetChar as Character).fsm.GetCurrentState() != null
                && (targetChar as Character).IsDeadOrSleep())
            {
                o.Erase_AttackTarget();
            }

            return RunningStatus.Finish;
        }
    };

    /// <summary>
    /// 等待时间
    /// </summary>
    public class Action_Wait : NodeTerminal
    {
        public Action_Wait(float waitTime, Precondition pred = null, string name = "Action_Wait",
                           params Node[] children)
            : base(pred, name, children)
        {
            // Compared against summed Time.deltaTime, so waitTime is in seconds.
            m_maxWaitTime = waitTime;
        }

        protected override void DoEnter(object input)
        {
            // Reset on each entry so a re-entered wait counts from zero again.
            m_currentTime = 0.0f;
        }
        protected override RunningStatus DoExecute(object input, object output)
        {
            m_currentTime += Time.deltaTime;

            // Example: waitTime 0.5 at 0.2 per frame gives 0.2 and 0.4, which return Executing,
            // then 0.6, which returns Finish on the third tick.
            if (m_currentTime < m_maxWaitTime)
            {
                return RunningStatus.Executing;
            }
            return RunningStatus.Finish;
        }

        private float m_maxWaitTime;
        private float m_currentTime;
    };
}


/// <summary>
/// Lambda辅助类
/// </summary>
namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// Leaf node that calls its delegate once when entered, with the input cast to Blackboard.
    /// </summary>
    internal class FAction : NodeTerminal
    {
        public FAction(Precondition pred = null, string name = null, Action<Blackboard> action = null) : base(pred, name)
        {
            this.m_action = action;
        }

        protected override void DoEnter(object input)
        {
            // A null action does nothing on entry, and the debug line is written only when an
            // action ran.
            if (m_action != null)
            {
                m_action(input as Blackboard);
                if (BTDebugger.enabled)
                {
                    BTDebugger.frameRecord.AppendFormat("FAction {0} DoEnter: {1}\n", name, Time.time);
                }
            }
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            if (BTDebugger.enabled)
            {
                BTDebugger.frameRecord.AppendFormat("FAction {0} DoExit {1}, time : {2}\n", name, exitId.ToString(), Time.time);
            }
        }

        private Action<Blackboard> m_action;
    };

    internal class FPrecondition : Precondition
    {
        public FPrecondition(Func<Blackboard, bool> func, string name)
        {
            m_evaluator = func;
            // A null name is stored as empty, which also keeps the success line out of the debug
            // record.
            m_name = name == null ? string.Empty : name;
        }

        public override bool Evaluate(object context)
        {
            // With no delegate the precondition passes.
            bool result = true;
            if (m_evaluator != null)
            {
                result = m_evaluator(context as Blackboard);
                if (BTDebugger.enabled)
                {
                    // Only passing results of named preconditions are written to the record.
                    if (result && !string.IsNullOrEmpty(m_name))
                    {
                        BTDebugger.frameRecord.AppendFormat("FPrecondition ok: {0}\n", m_name);
                    }
                }
            }
            return result;
        }

        private Func<Blackboard, bool> m_evaluator;
        private string m_name = string.Empty;
    };
}
