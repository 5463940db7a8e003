namespace PelnoTra.PFSM
{
    /// <summary>
    /// 变回状态：ends the transform and leaves on the next frame.
    /// </summary>
    public class StateTransformBack : StateBase
    {
        public StateTransformBack(uint id)
            : base(id)
        {
        }

        protected override bool OnEnter()
        {
            if (HostPFSM != null)
                HostPFSM.DeleteState((uint)RoleState.TransformTo);
            return true;
        }

        protected override bool OnUpdate(float _dt)
        {
            Leave();
            return true;
        }
    }
}
