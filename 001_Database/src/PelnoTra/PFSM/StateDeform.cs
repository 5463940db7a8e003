namespace PelnoTra.PFSM
{
    /// <summary>
    /// 变形状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateDeform : StateBase
    {
        public StateDeform(uint id)
            : base(id)
        {
        }
    }
}
