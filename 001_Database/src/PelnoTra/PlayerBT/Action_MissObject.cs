using PelroTo;
using BehaviorTree;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// 任务需要使用的object，如：采集，Talk，使用物件
    /// </summary>
    public class Action_MissObject : NodeTerminal
    {
        // BUG_20120726: 2米内不能拾取道具，dir与targetPos在某帧计算时变为0矢量
        private const float Distance_Epsilon = 0.01F;

        public Action_MissObject(Precondition pred = null, string name = "Action_MissObject", params Node[] children)
            : base(pred, name, children)
        {
        }

        /// <summary>
        /// Installs a default precondition only when none was given, so a caller-supplied
        /// precondition replaces this whole check.
        /// </summary>
        protected virtual void SetPrecondition<T>(Precondition pred) where T : MissionObject
        {
            if (null == pred)
            {
                pred = new FPrecondition(
                    delegate(Blackboard o)
                    {
                        // 一定时间间隔内无法触发
                        if (o.controller.IsActionExecuting())
                            return false;

                        // The automatic task target takes priority over the cursor selection; a
                        // target of the wrong type T counts as no target.
                        bool tag = false;
                        float radius = o.radiusDistance;

                        MissionObject mo = o.GetAutoMissTarget() as T;
                        if (null == mo)
                        {
                            mo = o.controller.host.GetCurSelectedTarget() as T;
                        }

                        if (mo != null)
                        {
                            // Subtracting the epsilon lets an object sitting exactly on the radius
                            // still count as in reach despite float error.
                            tag = mo.GetDistance2d(o.controller.host.position2d) - Distance_Epsilon <= radius;
                        }

                        return tag;
                    },
                    "FPrecondition Action_MissObject: " + typeof(T).Name);

                base.SetPrecondition(pred);
            }
        }

        /// <summary>
        /// Resets the FSM only when it is still in state T, so a state entered by something else is
        /// left alone; the selection is cleared in every case.
        /// </summary>
        protected virtual void DoWhenExit<T>(object input) where T : TransitionState
        {
            Blackboard board = input as Blackboard;
            LocalPlayer lp = board.controller.host as LocalPlayer;

            if (null != lp && lp.fsm.GetCurrentState() is T)
            {
                lp.actionCmdController.Clear();
                lp.fsm.TryTransTo(EntityState._Begin);
            }

            board.controller.host.ClearCurrentSelection();
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            Blackboard board = input as Blackboard;

            // Stays Running while the queued action command is executing and succeeds as soon as
            // it finishes.
            if (board.controller.IsActionExecuting() == true)
            {
                // 执行中
                return RunningStatus.Executing;
            }

            return RunningStatus.Finish;
        }

        protected virtual void DoWhenEnter<T>(object input, ActionCmdId actId) where T : MissionObject
        {
            Blackboard board = input as Blackboard;

            T mo = board.GetAutoMissTarget() as T;
            if (null == mo)
            {
                mo = board.controller.host.GetCurSelectedTarget() as T;
            }

            if (null != mo)
            {
                // 判断服务器是否为采集点增加采集标志
                if (Singleton<Guild.GuildManager>.Instance.IsSelfCollectFlag((uint)mo.id))
                    return;

                if (mo.IsMissionObject() || mo.IsCopyUseObject()
                    || mo.IfCanGetItem()
                )
                {
                    board.IsHandlingMissObj = true;

                    //pathfinding~ scene  交互引入人物A*寻路
                    var lp = board.owner;

                    if (null != lp)
                    {
                        // Set the target position before queueing so the pathfinding movement
                        // heads toward the object.
                        lp.SetTargetPosition(mo.position);

                        ActionCmdController ctroller = lp.actionCmdController;
                        if (null != ctroller)
                        {
                            // The payload is the object's code and then its id; the receiver must
                            // read them back in that order.
                            ActionCmd cmd = ActionCmd.New();
                            cmd.m_id = (int)actId;
                            using (DataWriter dw = cmd.CreateWriter())
                            {
                                dw.Write(mo.code);
                                dw.Write(mo.id);
                            }
                            // The command may run for up to 30 units of the controller's period.
                            cmd.m_period = 30.0F;
                            ctroller.QueueAction(cmd);
                        }
                    }
                }
            }
        }
    }
}
