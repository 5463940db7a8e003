using System;
using System.Collections.Generic;
using BehaviorTree;
using Game;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// Casts the skill currently on the blackboard against its stored targets in one step and
    /// always succeeds at once.
    /// </summary>
    public class Action_UseImmediateSkill : NodeTerminal
    {
        public Action_UseImmediateSkill(Precondition pred = null, string name = "Action_UseImmediateSkill", params Node[] children)
            : base(pred, name, children)
        {
            if (null == pred)
            {
                pred = new FPrecondition(
                    delegate(Blackboard o)
                    {
                        return true;
                    },
                    "FPrecondition Action_UseImmediateSkill");

                base.SetPrecondition(pred);
            }
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;

            if (board.skillProto != null)
            {
                if (CombatUtil.CanUserUseSkill(board.owner, board.skillMainlyTarget, board.skillID))
                {
                    Skill skill = SkillFactory.Create((uint)board.skillProto.m_baseData.SkillID);
                    if (skill != null)//如果是技能
                    {
                        // Only entity codes are passed on; the skill cache works with target
                        // codes.
                        List<ulong> targets = new List<ulong>(board.skillTargets.Count);
                        for (int i = 0; i < board.skillTargets.Count; i++)
                        {
                            targets.Add(board.skillTargets[i].code);
                        }
                        // The skill is bound, created and sent only when EnCache returns nonzero.
                        if (board.owner.skillCache.EnCache(skill, targets) != 0)
                        {
                            skill.BindObject(board.owner, board.owner, true);
                            skill.OnCreate();
                            skill.SendRequest();
                        }
                    }

                    // If the cast skill matches the cached skill, the cache is cleared so it isn't
                    // cast again.
                    if (board.skillProto != null && board.skillProto.m_baseData.SkillID == board.cacheSkillID)  //如果要施放的技能与缓存技能一致，则清除缓存技能
                        board.Erase_CacheSkillID();
                }
                else if (!Singleton<SkillManager>.Instance.IsTriggerSkill(board.skillProto) && !board.autoAttack)
                {
                    // 当对主目标施放需要条件的攻击技能时，提示不符合条件
                    CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, board.owner);
                }
            }

            // clear as input..
            board.Erase_SkillTargets();
            // 所有操作顺利执行后，要清理当前技能协议，防止技能cd未到，有重新释放该技能的机会。
            board.Erase_UseSkillProto();
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            return RunningStatus.Finish;
        }
    }
}
