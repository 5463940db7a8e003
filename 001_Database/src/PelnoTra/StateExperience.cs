namespace PelnoTra
{
    /// <summary>
    /// 体验卡状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateExperience : PFSM.StateBase
    {
        public StateExperience(uint id)
            : base(id)
        {
        }
    }
}
