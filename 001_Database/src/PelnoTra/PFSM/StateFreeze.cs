namespace PelnoTra.PFSM
{
    /// <summary>
    /// 冰冻状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateFreeze : StateBase
    {
        public StateFreeze(uint id)
            : base(id)
        {
        }

        /// <summary>
        /// The role can do nothing more: what it was doing stops.
        /// </summary>
        protected override bool OnEnter()
        {
            if (Host != null && Host.actionCmdController != null)
                Host.actionCmdController.StopAction();
            return true;
        }
    }
}
