namespace PelnoTra.PFSM
{
    /// <summary>
    /// 霸体状态：held while the buff that gives it lasts; the role's checks read that it is there.
    /// </summary>
    public class StateSuperArmor : StateBase
    {
        public StateSuperArmor(uint id)
            : base(id)
        {
        }
    }
}
