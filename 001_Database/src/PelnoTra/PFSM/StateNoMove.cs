namespace PelnoTra.PFSM
{
    /// <summary>
    /// 定身状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateNoMove : StateBase
    {
        public StateNoMove(uint id)
            : base(id)
        {
        }
    }
}
