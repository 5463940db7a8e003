/*
 * Leaf for usable objects built on Action_MissObject. Its range precondition and its entry work on
 * UseableObject targets and queue a UseableObj command, and exit resets the player only from the
 * UseableObj state.
 */
using PelroTo;
using BehaviorTree;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// 	/// 可使用物件 <-> 使用物、可使用物-> useableobj
    /// </summary>
    public class Action_UseableObj : Action_MissObject
    {
        public Action_UseableObj(Precondition pred = null, string name = "Action_UseableObj", params Node[] children)
            : base(pred, name, children)
        {
            SetPrecondition<UseableObject>(pred);
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            DoWhenExit<UseableObj>(input);
        }

        protected override void DoEnter(object input)
        {
            DoWhenEnter<UseableObject>(input, ActionCmdId.UseableObj);
        }
    }
}
