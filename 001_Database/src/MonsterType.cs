/// <summary>
/// 怪物类型
/// </summary>
public enum MonsterType
{
    Undefine = 0,
    /// <summary>
    /// Normal shares 0 with Undefine, so the two compare equal.
    /// </summary>
    Normal = 0,
    Boss = 1,
    Carrier = 2,
    Summon = 3,
    AsPlayer = 4,
    Goddess = 5,
    WorldDefender = 6,
    Elite = 7,
    Others = 8,
}
