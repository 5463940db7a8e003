/*
 * Leaf that steers the player by drag direction. Entry clears a running action when moving is
 * allowed, drops a selected entity more than 20 units away, and clears the lock-attack flag. Each
 * tick while dragging writes a Move command with the drag vector into the controller's command and
 * returns Executing. The node finishes when dragging stops or when the furniture manager refuses
 * the direction, and exit sets the wait-time flag.
 */
using PelroTo;
using UnityEngine;
using BehaviorTree;

namespace PelnoTra.PlayerBT
{
    internal class Action_MoveDir : NodeTerminal
    {
        public Action_MoveDir(Precondition pred, string name = "Action_MoveDir", params Node[] children)
            : base(pred, name, children)
        {
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;

            PlayerController controller = board.controller;
            LocalPlayer lp = board.owner;

            // 合法性判断: 不在打击状态时可执行移动
            if (board.isDraging
                && controller.IsActionExecuting()
                && controller.host.IsActionEnable(ActionCmdId.Move))
            {
                // The controller is cleared only when all three hold: dragging is on, an action is
                // running, and Move is enabled for the host.
                controller.Clear();
            }

            // 若光标选择的物件距离人物过远，取消当前选择的物件(主要是动态物件，如小动物)
            if (board.selectedEntity != null
                && board.selectedEntity.transform != null
                && lp != null
                && lp.transform != null
                )
            {
                // This is a 2D distance: an entity 25 units away is deselected, and one at exactly
                // 20 is kept.
                if (lp.GetDistance2d(board.selectedEntity.position2d) > 20.0F)
                {
                    // 取消被选择的物件
                    board.Erase_SelectedEntity();
                }
            }

            // 清除作战模式下服务器自动产生的对不同于LocalPlayer的目标
            CombatUtil.ClearLPLockAttackFlag(board);
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            Blackboard board = input as Blackboard;

            if (board.isDraging)
            {
                Vector2 sceneDir = board.dragDirection;

                // sceneDir is passed by ref, so the direction written below is the one left after
                // this check.
                if (!Furniture.FurnitureManager.Instance.IsCanMoveHutMap(ref sceneDir))
                {
                    return RunningStatus.Finish;
                }

                CtrCmd cmd = board.controller.GetCmd();

                ActionCmdEx.SetId(cmd, ActionCmdId.Move);

                using (DataWriter dw = cmd.CreateWriter())
                {
                    dw.Write(sceneDir);
                }

                // 清除键盘输入
                board.Erase_JoystickCmd();

                return RunningStatus.Executing;
            }
            else
            {
                // 清除键盘输入
                board.Erase_JoystickCmdEnd();
            }

            return RunningStatus.Finish;
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            Blackboard board = input as Blackboard;

            // 统一 切换到 Wait Time模式
            board.Write_WaitTimeHangOverBeginFlag();
        }
    }
}
