namespace PelnoTra.PFSM
{
    /// <summary>
    /// 红名状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateRedName : StateBase
    {
        public StateRedName(uint id)
            : base(id)
        {
        }
    }
}
