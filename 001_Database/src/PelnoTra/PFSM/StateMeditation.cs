namespace PelnoTra.PFSM
{
    /// <summary>
    /// 打坐状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateMeditation : StateBase
    {
        public StateMeditation(uint id)
            : base(id)
        {
        }
    }
}
