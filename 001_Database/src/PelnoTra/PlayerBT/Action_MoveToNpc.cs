/*
 * Leaf for following an Npc that reuses all of Action_MoveToCharacter's tracking and replanning.
 * Passing a null precondition lets the base constructor install its out-of-range check.
 */
using PelroTo;
using UnityEngine;
using BehaviorTree;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// 人物攻击_追随Npc目标：用于“追随Npc”，当技能施放距离小于人物与技能的有效的距离的情况下才会触发人物的追随Npc动作
    /// </summary>
    public class Action_MoveToNpc : Action_MoveToCharacter
    {
        /// <summary>
        /// The base constructor runs first and receives the same pred argument.
        /// </summary>
        public Action_MoveToNpc(Precondition pred = null, string name = "Action_MoveToNpc", params Node[] children)
            : base(pred, name, children)
        {
            if (null == pred)
            {
                pred = new FPrecondition(
                    delegate(Blackboard o)
                    {
                        return (o.owner != null) && (o.owner.pfsm != null) && (!o.owner.pfsm.IsExistCanNotMoveState());
                    },
                    "FPrecondition Action_MoveToNpc");
            }
        }
    }
}
