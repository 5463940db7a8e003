/*
 * Names the kinds of entity that can cast a skill; the values run 0, 1, 2 in the order declared.
 */
namespace PelnoTra
{
    /// <summary>
    /// 技能释放者类型
    /// </summary>
    public enum SkillCastEntityType
    {
        SKILL_CAST_PLAYER,
        SKILL_CAST_PET,
        SKILL_CAST_MONSTER,
    }
}
