namespace PelnoTra
{
    /// <summary>
    /// 隐身状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateInvisible : PFSM.StateBase
    {
        public StateInvisible(uint id)
            : base(id)
        {
        }
    }
}
