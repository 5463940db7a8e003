namespace PelnoTra
{
    /// <summary>
    /// 方向反转状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateOppsiteDirection : PFSM.StateBase
    {
        public StateOppsiteDirection(uint id)
            : base(id)
        {
        }
    }
}
