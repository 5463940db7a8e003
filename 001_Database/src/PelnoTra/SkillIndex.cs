namespace PelnoTra
{
    /// <summary>
    /// 宠物技能位置
    /// </summary>
    public enum SkillIndex
    {
        Base,
        Talent,
    }
}
