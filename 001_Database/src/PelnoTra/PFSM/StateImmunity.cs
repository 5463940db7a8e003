namespace PelnoTra.PFSM
{
    /// <summary>
    /// 免疫状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateImmunity : StateBase
    {
        public StateImmunity(uint id)
            : base(id)
        {
        }
    }
}
