namespace PelnoTra.PFSM
{
    /// <summary>
    /// 怪物奔跑状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateMonsterRun : StateBase
    {
        public StateMonsterRun(uint id)
            : base(id)
        {
        }
    }
}
