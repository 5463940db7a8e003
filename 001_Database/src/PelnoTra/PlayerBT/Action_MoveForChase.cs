/*
 * Leaf that chases the skill's main target until it is within the board's radius distance. Entry
 * records the target's code and position, then issues a path move that stops at 80% of the radius.
 * Each tick it finds the target again by code and replans when the target changed or drifted far
 * enough from the stored destination. It returns Executing while the action controller is busy.
 * Exit erases the radius distance; m_targetCode and m_curTargetPosition carry state between ticks
 * of one instance.
 */
using UnityEngine;
using PelroTo;
using BehaviorTree;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// 人物攻击_追随目标：用于“追随目标”，当技能施放距离小于人物与技能的有效的距离的情况下才会触发人物的追随目标动作
    /// </summary>
    public class Action_MoveForChase : NodeTerminal
    {
        /// <summary>
        /// Replan thresholds, compared with squared 2D distance; the threshold used each tick is
        /// interpolated between these two.
        /// </summary>
        public const float Range_MinReplanDistanceSq = 1.5f;
        public const float Range_MaxReplanDistanceSq = 5.0f;

        /// <summary>
        /// Squared-distance band that is mapped to 0..1 for the interpolation; Range_DistanceSq is
        /// its width, 6.0 − 1.8 = 4.2.
        /// </summary>
        public const float Range_MinDistanceSq = 1.8f;
        public const float Range_MaxDistanceSq = 6.0f;
        public const float Range_DistanceSq = Range_MaxDistanceSq - Range_MinDistanceSq;

        /// <summary>
        /// Code of the target being chased; a different code on the board forces an immediate
        /// replan.
        /// </summary>
        private ulong m_targetCode = 0;
        /// <summary>
        /// Passed by ref to IsBlocked and Action_MoveTo, which can write to it; each tick measures
        /// the target's drift against it.
        /// </summary>
        private Vector3 m_curTargetPosition = Vector3.zero;  // 目的地，断寻径路时设置

        public Action_MoveForChase(Precondition pred = null, string name = "Action_MoveForChase", params Node[] children)
            : base(pred, name, children)
        {
            if (null == pred)
            {
                pred = new FPrecondition(
                    delegate(Blackboard o)
                    {
                        bool tag = false;
                        float distance = o.radiusDistance;

                        // 人物可行动
                        if (o.owner.IsTransAble(2) == true)
                        {
                            Character target = o.skillMainlyTarget;
                            if (target != null && target.transform != null && o.controller != null)
                                tag = target.GetDistance2d(o.controller.host.position2d) > distance;
                        }

                        // Passes only when the target is farther away than radiusDistance and the
                        // owner's state machine has no can-not-move state, so the chase is no
                        // longer chosen once the target is in range.
                        return tag && (o.owner != null) && (o.owner.pfsm != null) && (!o.owner.pfsm.IsExistCanNotMoveState());
                    },
                    "FPrecondition Action_MoveForChase");

                base.SetPrecondition(pred);
            }
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            Blackboard board = input as Blackboard;
            Character lp = board.controller.host;

            bool bNeedReplan = false;
            Character target = board.skillMainlyTarget;
            // Targets are compared by code, so switching targets replans at once whatever the
            // distance.
            if (target != null && target.code != m_targetCode)
            {
                m_targetCode = target.code;

                bNeedReplan = true;   // 目标发生改变时，马上反馈给参照物。
            }

            // The target is looked up again by code, so one that has left the scene gives null and
            // no replan happens.
            target = lp.scene.Find<Character>(m_targetCode);

            // 采用的基础算法
            if (target != null && target.transform != null)
            {
                // Example: sqrDist 3.9 gives dr 0.5 and a threshold of 3.25, so it replans;
                // sqrDist 1.4 gives dr clamped to 0 and a threshold of 1.5, so it does not.
                float sqrDist = target.GetSqrDistance2d(m_curTargetPosition);
                float dr = (sqrDist - Range_MinDistanceSq) / Range_DistanceSq;  // [0, 1]
                dr = Mathf.Clamp01(dr);
                float replanDistanceSq = Range_MinReplanDistanceSq + dr * (Range_MaxReplanDistanceSq - Range_MinReplanDistanceSq);

                if (sqrDist >= replanDistanceSq || bNeedReplan)
                {
                    // The error is 80% of the radius, so radius 5 gives 4 and the player stops
                    // inside the range the precondition tests.
                    ReplanPath(board.controller, target.position, board.radiusDistance * 0.8F);
                }
            }

            // Finishes as soon as no action is executing, even if the target is still out of
            // range.
            if (lp.actionCmdController.IsActionExecuting())
            {
                return RunningStatus.Executing;
            }

            return RunningStatus.Finish;
        }

        /// <summary>
        /// 路径重规划 for chasing...
        /// </summary>
        private bool ReplanPath(PlayerController ctrl, Vector3 target, float error)
        {
            Character lp = ctrl.host;

            // navigator判断是否可达
            bool blocked = lp.scene.navigator.IsBlocked(ref target);
            // IsBlocked takes the target by ref; a blocked target returns false before anything on
            // the controller changes.
            if (blocked == true)
                return false;

            // Needs MoveTo to be enabled; queued commands are cleared and a running action is
            // stopped before the new path is issued.
            if (lp.IsActionEnable(ActionCmdId.MoveTo))
            {
                ctrl.Clear();

                // path-finding
                if (blocked == false)
                {
                    if (ctrl.IsActionExecuting())
                    {
                        ctrl.StopAction();
                    }

                    // walkable
                    lp.Action_MoveTo(target, error, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
                    return true;
                }
            }

            return false;
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            Blackboard board = input as Blackboard;
            board.Erase_RadiusDistance();
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;

            // 合法性判定
            PlayerController lpController = board.controller;
            Character lp = lpController.host;

            // 确认对象
            Character target = board.skillMainlyTarget;
            if (null == target)
            {
                return;
            }

            // Entry does nothing when the target reports IsLocal.
            if (target.IsLocal())
            {
                return;
            }

            m_targetCode = target.code;
            m_curTargetPosition = target.position;

            // 添加path-finding控制...
            bool dflag = lp.scene.navigator.IsBlocked(ref m_curTargetPosition);
            // dflag is true when the position is blocked; then no move is issued, and only a later
            // replan in DoExecute can start one.
            if (dflag == false && lp.IsActionEnable(ActionCmdId.Move))
            {
                lpController.Clear();

                if (dflag == false)
                {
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
