/// <summary>
/// 个人基础信息
/// </summary>
public enum PersonalityBaseInfo
{
    /// <summary>
    /// Starts at 1.
    /// </summary>
    Birthday = 1,
    Location = 2,
    StarSign = 3,
    Sign = 4,
}
