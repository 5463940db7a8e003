namespace PelnoTra
{
    /// <summary>
    /// 特殊任务状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateSpecailTask : PFSM.StateBase
    {
        public StateSpecailTask(uint id)
            : base(id)
        {
        }
    }
}
