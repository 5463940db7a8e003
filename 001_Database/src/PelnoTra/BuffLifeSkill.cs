namespace PelnoTra
{
    /// <summary>
    /// 生活技能BUFF：no role state of its own.
    /// </summary>
    public class BuffLifeSkill : Buff
    {
        public BuffLifeSkill(BuffInfo aBuff)
            : base(aBuff)
        {
        }
    }
}
