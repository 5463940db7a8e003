namespace PelnoTra
{
    /// <summary>
    /// 不可攻击状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateUnAttack : PFSM.StateBase
    {
        public StateUnAttack(uint id)
            : base(id)
        {
        }
    }
}
