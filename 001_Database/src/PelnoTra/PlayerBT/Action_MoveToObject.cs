/*
 * Leaf that walks the player to a collectable or other task object. Entry picks the auto mission
 * target, or else the selected target, and issues one path move that stops at 80% of the board's
 * radius distance; unlike the chasing leaves it never replans. Each tick returns Executing while
 * the action controller is busy, and exit erases the object selection.
 */
using PelroTo;
using UnityEngine;
using BehaviorTree;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// 人物攻击_追随采集物目标：用于“追随采集物”，当技能施放距离小于人物与技能的有效的距离的情况下才会触发人物的追随采集物动作
    /// </summary>
    public class Action_MoveToObject : NodeTerminal
    {
        /// <summary>
        /// Holds the target position for IsBlocked and Action_MoveTo, which both take it by ref.
        /// </summary>
        private Vector3 m_curTargetPosition = Vector3.zero;  // 目的地，断寻径路时设置

        public Action_MoveToObject(Precondition pred = null, string name = "Action_MoveToObject", params Node[] children)
            : base(pred, name, children)
        {
            if (null == pred)
            {
                pred = new FPrecondition(
                    delegate(Blackboard o)
                    {
                        return (o.owner != null) && (o.owner.pfsm != null) && (!o.owner.pfsm.IsExistCanNotMoveState());
                    },
                    "FPrecondition Action_MoveToObject");
            }
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            Blackboard board = input as Blackboard;
            Character lp = board.controller.host;

            // The node lasts as long as an action runs; it does not check whether the object was
            // reached.
            if (lp.actionCmdController.IsActionExecuting())
            {
                return RunningStatus.Executing;
            }

            return RunningStatus.Finish;
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            Blackboard board = input as Blackboard;
            board.Erase_ObjectSelected();
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;
            // 合法性判定
            PlayerController lpController = board.controller;
            Character lp = lpController.host;

            // 确认对象
            Entity target = board.GetAutoMissTarget();
            if (null == target)
            {
                target = lp.GetCurSelectedTarget();
            }

            // With no target at all, entry issues nothing, and the first tick finishes unless an
            // earlier action is still executing.
            if (null == target)
            {
                return;
            }

            m_curTargetPosition = target.position;

            // 添加path-finding控制...
            bool dflag = lp.scene.navigator.IsBlocked(ref m_curTargetPosition);
            // A blocked position or a disabled Move leaves the controller untouched.
            if (dflag == false && lp.IsActionEnable(ActionCmdId.Move))
            {
                lpController.Clear();

                if (dflag == false)
                {
                    // A running action is stopped after queued commands are cleared, so the path
                    // move starts on an idle controller.
                    if (lpController.IsActionExecuting())
                    {
                        lpController.StopAction();
                    }

                    // walkable
                    lp.Action_MoveTo(m_curTargetPosition, board.radiusDistance * 0.8F, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
                }
            }
        }
    }
}
