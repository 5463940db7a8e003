namespace PelnoTra.PFSM
{
    /// <summary>
    /// PK保护状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StatePKProtect : StateBase
    {
        public StatePKProtect(uint id)
            : base(id)
        {
        }
    }
}
