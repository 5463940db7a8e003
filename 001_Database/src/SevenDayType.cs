/// <summary>
/// Goal kinds of the seven-day targets. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum SevenDayType
{
    level = 1,
    combatPower,
    equipStrength,
    yueka,
    totalPet,
    mount,
    petBlood,
    equipStar,
    equipFlush,
    petUp,
    closetUpTo,
    mountLevel,
    petRank,
    petIncarn,
    HorseClothing,
    pewPeiClothing,
}
