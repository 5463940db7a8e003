/// <summary>
/// 生活技能类型
/// </summary>
public enum LifeSkillType
{
    UnDefine = 0,
    Fishing = 1,
    Hunting = 2,
    Mining = 3,
    Cooking = 4,
    Making = 5,
    /// <summary>
    /// Count is one past the last skill, Making (5).
    /// </summary>
    Count = 6,
}
