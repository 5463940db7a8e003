/*
 * Leaf that applies a click on an entity. Its precondition passes only when the clicked code
 * differs from the host's current selection. On entry, a clicked Character whose IsLocal is false,
 * with selectionCount at least 2, starts the combat flow. A valid target gets a matched skill
 * proto, attack target, skill targets and combat radius written to the board; an invalid one
 * triggers a check message. Npcs and task objects stop combat instead, and the click always
 * becomes the new selection. Exit erases the object selection.
 */
using UnityEngine;
using BehaviorTree;
using Game;

namespace PelnoTra.PlayerBT
{
    public class Action_SelectTarget : NodeTerminal
    {
        public Action_SelectTarget(Precondition pred = null, string name = "Action_SelectTarget", params Node[] children)
            : base(pred, name, children)
        {
            if (null == pred)
            {
                pred = new FPrecondition(
                    delegate(Blackboard o)
                    {
                        // 选择的ID没有改变，不发送命令
                        return o.controller.host.GetCurSelectedTargetId() != o.curSelectedCode;
                    },
                    "FPrecondition Action_SelectTarget");

                base.SetPrecondition(pred);
            }
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;
            if (board.curClicked != null)
            {
                LocalPlayer lp = board.owner;
                var entity = board.curClicked;
                if (null != entity)
                {
                    Character target = entity as Character;
                    // The combat flow runs only when selectionCount is at least 2.
                    if (board.selectionCount >= 2 && target != null && !target.IsLocal())
                    {
                        // 发起作战动作流程条件
                        if (CombatUtil.IsMainTargetValid(lp, board.skillID, target))
                        {
                            // A proto of 0 means no skill matched; it is still written to the
                            // board, and only the message below reacts to it.
                            uint proto = CombatUtil.MatchSkillID(lp, target);

                            if (lp.IsLocal())
                            {
                                // 切换为战备模式流程中有请求服务器，不必另行给服务器发脱坐骑命令
                                lp.RequestMountDownImediately();
                            }

                            // 统一切换到PlayerPerform模式
                            if (false == board.IsWaitTimeHangOver)
                            {
                                // False is written only when the wait-time mode has not already
                                // begun.
                                board.Write_WaitTimeHangOverBeginFlag(false);
                            }

                            // Setting the break flag ends a running Action_MoveTo without its
                            // wait-time switch.
                            board.Write_MoveToBreakFlag(true);
                            board.Write_UseSkillProto(proto);
                            // The old attack target is erased before the new code is written.
                            board.Erase_AttackTarget();
                            board.Write_AttackTarget(target.code);
                            board.Write_SkillTargets(CombatUtil.MatchSkillTarget(lp, board.skillID, target));

                            if (proto == 0)
                            {
                                CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, lp);
                            }
                            else
                            {
                                // A combat radius of 0.8 is written only when a skill matched.
                                board.Write_RadiusCombatDistance(0.8F);
                            }
                        }
                        else
                            CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, lp);
                    }

                    // Also runs after the combat branch, so clicking an Npc or task object stops
                    // any skill in progress.
                    if (entity is Npc || entity is MissionObject)
                    {
                        // 停止技能出招
                        CombatUtil.StopLPCombat(board);
                    }
                }

                // The selection is updated for every click, whether or not combat started.
                lp.SetCurSelectedTargetId(board.curSelectedCode);
                board.Write_SelectedEntity(board.curClicked);
            }
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            Blackboard board = input as Blackboard;
            board.Erase_ObjectSelected();
        }
    }
}
