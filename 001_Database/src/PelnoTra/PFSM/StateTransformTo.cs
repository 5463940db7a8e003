namespace PelnoTra.PFSM
{
    /// <summary>
    /// 变身状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateTransformTo : StateBase
    {
        public StateTransformTo(uint id)
            : base(id)
        {
        }
    }
}
