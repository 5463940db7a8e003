namespace PelnoTra.PFSM
{
    /// <summary>
    /// 无敌状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateInvincible : StateBase
    {
        public StateInvincible(uint id)
            : base(id)
        {
        }
    }
}
