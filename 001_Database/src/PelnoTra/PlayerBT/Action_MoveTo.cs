/*
 * Leaf that walks the player to the board's move target. Entry stops any running action and issues
 * a path move with SendMessage_MoveTo as callback. That callback stores the path's last waypoint
 * in the static last, marks an empty path through isValid, and then passes the path to the map
 * signal and the network. Each tick keeps returning Executing while the action controller is busy
 * and the destination still matches. A break flag, an empty path or reaching the locked position
 * ends the node, and exit clears last.
 */
using System;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;
using BehaviorTree;
using System.Linq;
using Common;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// 人物行动_移动不带静态触发物：用于“移动”，在此节点状态中人物为移动状态
    /// </summary>
    internal class Action_MoveTo : NodeTerminal
    {
        /// <summary>
        /// Static, so every instance shares it; it is false after an empty or null path, which
        /// makes DoExecute finish.
        /// </summary>
        private static bool isValid = true;
        /// <summary>
        /// Last waypoint of the most recent path; null until a path arrives and null again after
        /// each exit.
        /// </summary>
        private static Nullable<Vector2> last = null;

        public Action_MoveTo(Precondition pred, string name = "Action_MoveTo", params Node[] children)
            : base(pred, name, children)
        {
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;

            PlayerController controller = board.controller;
            LocalPlayer lp = board.owner;

            // Runs before the Move check, so path hints are cleared even when the move is not
            // allowed.
            PathHintMgr.ClearPathList(false);

            if (lp.IsActionEnable(ActionCmdId.Move))
            {
                controller.Clear();

                if (controller.IsActionExecuting())
                {
                    controller.StopAction();
                }

                // The board's move target is erased right after this call uses it, and the break
                // flag is reset, so ticks start from a clean board.
                lp.Action_MoveTo(board.moveTarget, SendMessage_MoveTo);

                board.Erase_MoveTo();
                board.Write_MoveToBreakFlag(false);
            }

            // 清除作战模式下服务器自动产生的对不同于LocalPlayer的目标
            CombatUtil.ClearLPLockAttackFlag(board);
        }

        static void SendMessage_MoveTo(ulong code, List<Vector2> ptlist)
        {
            // Example: the points (0,0), (4,3), (8,6) set last to (8,6); a null or empty list sets
            // isValid to false and leaves last as it was.
            if (null != ptlist && ptlist.Count > 0)
            {
                isValid = true;
                last = ptlist.Last(); // 取最后一个..
            }
            else
            {
                isValid = false;
            }

            // The map signal and the network message receive the list even when it is empty.
            Game.Sig.Map.emit_PlayerMoveToWayPointInfo(code, ptlist);
            NetCmd.SendMessage_MoveTo(code, ptlist);
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            Blackboard board = input as Blackboard;

            var lp = board.controller.host;
            if (lp != null && lp.transform != null
                    && isValid == true
                    && board.isMoveToBreakFlag == false
                )
            {
                // The player keeps walking only when there is no attack target or copyPathFinding
                // is false.
                if (board.attackTarget == null
                        || board.copyPathFinding == false)
                {
                    // && binds tighter than ||: the move continues if no waypoint is recorded yet,
                    // or if the player is not at the last waypoint and the move target is either
                    // zero or has that waypoint as its XZ.
                    if (last.HasValue == false || lp.position2d != last.Value
                            && (board.moveTarget == Vector3.zero || last.Value == board.moveTarget.ToVector2_XOZ()))
                    {
                        // 检查主动攻击回位
                        if (board.autoAttack && board.lockedPostionFlag)
                        {
                            // With auto attack and a locked position, being within lockPosRadius
                            // erases the move and the back-to-lock state and the node finishes;
                            // otherwise it keeps running while an action executes.
                            var error = lp.GetDistance2d(board.lockedPostion);
                            if (error <= board.lockPosRadius)
                            {
                                board.Erase_MoveTo();
                                board.Write_MoveToBreakFlag(false);
                                board.Erase_BacktoLockedPos();
                            }
                            else
                            {
                                if (lp.actionCmdController.IsActionExecuting())
                                {
                                    // Marks the move as in progress; DoExit writes the flag back
                                    // to false.
                                    board.Write_MoveToFlag();
                                    return RunningStatus.Executing;
                                }
                            }
                        }
                        else
                        {
                            if (lp.actionCmdController.IsActionExecuting())
                            {
                                board.Write_MoveToFlag();
                                return RunningStatus.Executing;
                            }
                        }
                    }
                }
            }

            return RunningStatus.Finish;
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            Blackboard board = input as Blackboard;

            // Resetting last lets the next move keep running in the ticks before its callback has
            // recorded a waypoint.
            last = null; // 关键...
            board.Write_MoveToFlag(false);

            // A move ended by the break flag, which Action_SelectTarget sets when it starts
            // combat, skips the wait-time switch.
            if (board.isMoveToBreakFlag == false)
            {
                // 统一 切换到 Wait Time模式
                board.Write_WaitTimeHangOverBeginFlag();
            }
        }
    }
}
