/*
 * A behaviour-tree leaf that fires the Blackboard's pending skill once, when the node is entered,
 * and finishes in the same tick. DoEnter checks that the skill can be used on the main target. If
 * so, it builds a skill object, queues it with the target codes and sends its request; if not, it
 * may send a combat message to the owner instead. The pending skill and its targets are cleared
 * whatever the outcome.
 */
using System.Collections.Generic;
using BehaviorTree;
using UnityEngine;
using PelroTo;
using Common;

namespace PelnoTra.PetBT
{
    public class Action_UseImmediateSkill : NodeTerminal
    {

        public Action_UseImmediateSkill(Precondition pred = null, string name = "Action_UseImmediateSkill",
            params Node[] children)
            : base(pred, name, children)
        {
            if (pred == null)
            {
                pred = new FPrecondition(
                    (o) =>
                    {
                        return true;
                    },
                    "Precondition Action_UseImmediateSkill");
                this.SetPrecondition(pred);
            }
        }

        protected override void DoEnter(object input)
        {
            Blackboard o = input as Blackboard;

            // Reading skillProto reloads the template when it does not match skillID. The
            // skillMainlyTarget read below clears all skill targets if the main target has no
            // model or is dead or asleep, which leaves the code list empty.
            if (o.skillProto != null)
            {
                if (CombatUtil.CanUserUseSkill(o.owner, o.skillMainlyTarget, o.skillID))
                {
                    //创建技能
                    Skill otherOwnSkill = SkillFactory.Create((uint)o.skillProto.m_baseData.SkillID, 0);
                    if(otherOwnSkill != null)
                    {
                        List<ulong> targetCodeList = new List<ulong>();
                        for (int i = 0; i < o.skillTargets.Count; i++)
                        {
                            targetCodeList.Add(o.skillTargets[i].code);

                        }
                        // Only a nonzero result from EnCache goes on to bind the skill to the
                        // owner, create it and send the request; otherwise nothing is sent.
                        if (o.owner.skillCache.EnCache(otherOwnSkill, targetCodeList, 0) != 0)
                        {
                            otherOwnSkill.BindObject(o.owner, o.owner, true);
                            otherOwnSkill.OnCreate();
                            otherOwnSkill.SendRequest();
                        }
                    }
                    
                }
                else if ( !Singleton<SkillManager>.Instance.IsTriggerSkill(o.skillProto) && !o.autoAttack)
                {
                    //可以发普通攻击 & 非自动战斗 时给提醒
                    CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, o.owner);
                }

                //用完就擦掉
                o.Erase_SkillTargets();
                o.Erase_UseSkillProto();
            }
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            // The node always finishes at once, because all of its work happens in DoEnter.
            return RunningStatus.Finish;
        }
    }

}
