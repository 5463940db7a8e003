/// <summary>
/// Character classes and the other owners of skills; SkillClass mirrors these values.
/// </summary>
public enum eCharacterClass
{
    WARRIOR,
    GUARDIAN,
    FIGHTER,
    FOOTMAN,
    SWORDSMEN,
    MERCENARY,
    MAGICIAN,
    GODSWORN,
    WIZARD,
    PRIEST,
    WARLOCK,
    MONK,
    BRAVO,
    TRAVELER,
    ROGUE,
    ARCHER,
    THIEF,
    SCOUT,
    REAPER,

    MONSTER,
    PET,
    STORE,
    ITEM,
    SYSTEM,
    TRANSFORM,
    AFTERTRANSFORM,
    MOUNT,
    DIRAMOND,
    GODWEAPON,
    GODDESS,
}
