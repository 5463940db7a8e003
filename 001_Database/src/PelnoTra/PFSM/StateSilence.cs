namespace PelnoTra.PFSM
{
    /// <summary>
    /// 禁锢状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateSilence : StateBase
    {
        public StateSilence(uint id)
            : base(id)
        {
        }
    }
}
