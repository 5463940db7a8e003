namespace PelnoTra.PFSM
{
    /// <summary>
    /// 模糊视线状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateBlur : StateBase
    {
        public StateBlur(uint id)
            : base(id)
        {
        }
    }
}
