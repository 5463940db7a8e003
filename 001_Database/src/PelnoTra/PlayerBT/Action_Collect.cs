/*
 * Leaf for collection points built on Action_MissObject. Its range precondition and its entry look
 * only at Collection targets. Entry queues a Collect command. Exit resets the player only when the
 * player is still in the Collect state.
 */
using PelroTo;
using BehaviorTree;

namespace PelnoTra.PlayerBT
{
    public class Action_Collect : Action_MissObject
    {   
        // BUG_20120726: 2米内不能拾取道具，dir与targetPos在某帧计算时变为0矢量
        private const float Distance_Epsilon = 0.01F;

        public Action_Collect(Precondition pred = null, string name = "Action_Collect", params Node[] children)
            : base(pred, name, children)
        {
            SetPrecondition<Collection>(pred);
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            DoWhenExit<Collect>(input);
        }

        protected override void DoEnter(object input)
        {
            // Passing Collection as the type makes the cast drop any other kind of target, so
            // nothing is queued for it.
            DoWhenEnter<Collection>(input, ActionCmdId.Collect);
        }
    }
}
