namespace PelnoTra.PFSM
{
    /// <summary>
    /// 怪物行走状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateMonsterWalk : StateBase
    {
        public StateMonsterWalk(uint id)
            : base(id)
        {
        }
    }
}
