/// <summary>
/// 查看别人的信息类型
/// </summary>
public enum CheckOtherType
{
    /// <summary>
    /// Starts at 1; 0 is not a valid type.
    /// </summary>
    Role = 1,
    Fashion = 2,
    Pet = 3,
    Marriage = 4,
    Card = 5,
}
