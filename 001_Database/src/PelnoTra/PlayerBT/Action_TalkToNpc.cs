/*
 * Leaf that opens the NPC interaction once the player is within radius of the target Npc, chosen
 * as the auto mission target or else the selected target. Entry emits the talk signal with the
 * Npc's code and id and turns the Npc to face the player unless the guild manager marks it. It
 * also records life-skill Npcs on the board and writes the select-object handle flag. DoExecute
 * finishes at once, so the node lasts one tick.
 */
using PelroTo;
using BehaviorTree;
using UnityEngine;
using Common;

namespace PelnoTra.PlayerBT
{
    public class Action_TalkToNpc : NodeTerminal
    {
        // BUG_20120726: 2米内不能拾取道具，dir与targetPos在某帧计算时变为0矢量
        private const float Distance_Epsilon = 0.01F;

        public Action_TalkToNpc(Precondition pred = null, string name = "Action_TalkToNpc", params Node[] children)
            : base(pred, name, children)
        {
            if (null == pred)
            {
                pred = new FPrecondition(
                    delegate(Blackboard o)
                    {
                        // 一定时间间隔内无法触发
                        if (o.controller.IsActionExecuting())
                            return false;

                        bool tag = false;
                        float radius = o.radiusDistance;
                        Npc sn = o.GetAutoMissTarget() as Npc;
                        if (null == sn)
                        {
                            sn = o.controller.host.GetCurSelectedTarget() as Npc;
                        }

                        // Both transforms must exist before any distance is measured.
                        if (sn != null && sn.transform != null && o.controller.host.transform != null)
                        {
                            // The epsilon lets an Npc right on the radius pass: 3.005 against
                            // radius 3 gives 2.995.
                            tag = sn.GetDistance2d(o.controller.host.position2d) - Distance_Epsilon <= radius;
                        }

                        // Also needs an owner whose state machine has no can-not-move state.
                        return tag && (o.owner != null) && (o.owner.pfsm != null) && (!o.owner.pfsm.IsExistCanNotMoveState());
                    },
                    "FPrecondition Action_TalkToNpc");

                base.SetPrecondition(pred);
            }
        }

        /// <summary>
        /// Exit has nothing to undo.
        /// </summary>
        protected override void DoExit(object input, RunningStatus exitId)
        {
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            return RunningStatus.Finish;
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;

            // 确认对象
            Npc sn = board.GetAutoMissTarget() as Npc;
            if (null == sn)
            {
                sn = board.controller.host.GetCurSelectedTarget() as Npc;
            }

            if (sn != null)
            {
                // NPC交互UI显示
                Game.Sig.npc.emit_NPCTalk(sn.code, sn.id);
                // An Npc for which NpcIsSet returns true keeps its facing.
                if (!Singleton<Guild.GuildManager>.Instance.NpcIsSet(sn.id))
                {
                    sn.LookAt(board.controller.host.position);
                }
                // A fishing spot reached is the life skill's place: its button shows while the
                // player stays near (PlayerBT's CheckNearByNpc).
                if (sn.IsLifeSkillNpc())
                {
                    board.Write_LifeSkillNpc(sn);
                }
                board.Write_SelectObjectHandleFlag(1);
            }
        }
    }
}
