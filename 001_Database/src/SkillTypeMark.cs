/// <summary>
/// 技能类型
/// </summary>
public enum SkillTypeMark
{
    /// <summary>
    /// Undefine is 4, between GodWeapon and Talent.
    /// </summary>
    Active = 0,     //主动技
    Passive = 1,    //被动技
    Unique = 2,     //专属技
    GodWeapon = 3,   //女神武器技能
    Undefine = 4,   //未知
    Talent=5,  //天赋技能
}
