/// <summary>
/// 角色类型
/// </summary>
public enum RoleType
{
    None    = 0,
    Player,
    Npc,
    Monster,
    Collection,
    UseItem,
    Team,
    Pet,
    Carrier,
    /// <summary>
    /// Count is 9, one past Carrier, the last real type.
    /// </summary>
    Count
}
