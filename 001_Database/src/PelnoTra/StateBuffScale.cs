namespace PelnoTra
{
    /// <summary>
    /// 缩放状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateBuffScale : PFSM.StateBase
    {
        public StateBuffScale(uint id)
            : base(id)
        {
        }
    }
}
