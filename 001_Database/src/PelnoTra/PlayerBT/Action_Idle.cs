/*
 * Named idle leaf that overrides no NodeTerminal behaviour and only forwards its constructor
 * arguments.
 */
using BehaviorTree;
using PelroTo;

namespace PelnoTra.PlayerBT
{
    public class Action_Idle : NodeTerminal
    {
        public Action_Idle(Precondition pred = null, string name = "Action_Idle", params Node[] children) : base(pred, name, children) { }
    }
}
