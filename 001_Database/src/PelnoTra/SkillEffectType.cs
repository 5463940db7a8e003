namespace PelnoTra
{
    /// <summary>
    /// 技能效果类型（技能效果表 EffectType）
    /// </summary>
    public enum SkillEffectType
    {
        ST_MoveToTarget = 1,
        Catch,
        Berserk,
    }
}
