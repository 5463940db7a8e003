/*
 * Leaf that clears the host's selection on entry by setting its selected target id to 0; it
 * overrides nothing else.
 */
using BehaviorTree;

namespace PelnoTra.PlayerBT
{
    public class Action_DeselectTarget : NodeTerminal
    {
        public Action_DeselectTarget(Precondition pred = null, string name = "Action_DeselectTarget", params Node[] children)
            : base(pred, name, children)
        {
        }

        protected override void DoEnter(object input)
        {
            Blackboard board = input as Blackboard;
            board.controller.host.SetCurSelectedTargetId(0);
        }
    }
}
