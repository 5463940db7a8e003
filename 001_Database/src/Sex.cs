/// <summary>
/// 性别
/// </summary>
public enum Sex
{
    /// <summary>
    /// Undefine and Female are both 0 and cannot be told apart.
    /// </summary>
    Undefine = 0,//未定义
    Male = 1,//男
    Female = 0,//女
}
