namespace PelnoTra.PFSM
{
    /// <summary>
    /// 缴械状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateDisarm : StateBase
    {
        public StateDisarm(uint id)
            : base(id)
        {
        }
    }
}
