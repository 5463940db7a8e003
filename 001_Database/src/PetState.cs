/// <summary>
/// 宠物状态
/// </summary>
public enum PetState
{
    /// <summary>
    /// Count is 4, one past NONE.
    /// </summary>
    Active = 0,
    Passive = 1,
    Follow = 2,
    NONE = 3,
    Count = 4,
    Action_1_1,
}
