/// <summary>
/// 种族
/// </summary>
public enum Race
{
    /// <summary>
    /// Count is 4.
    /// </summary>
    Undefine = 0,//未定义
    Human = 1,
    Spirit = 2,
    Devil = 3,
    Count = 4,
}
