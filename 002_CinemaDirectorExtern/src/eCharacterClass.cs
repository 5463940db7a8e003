/// <summary>
/// Classes of the skill table: the careers (numbered as Career) and the other owners of skills.
/// </summary>
public enum eCharacterClass
{
    WARRIOR = 101,      //战士
    GUARDIAN = 111,     //圣骑
    FIGHTER = 112,      //斗士
    FOOTMAN = 121,      //角斗
    SWORDSMEN = 122,    //剑圣
    MERCENARY = 123,    //佣兵
    MAGICIAN = 201,     //魔法师
    GODSWORN = 211,     //神冥
    WIZARD = 212,       //君主
    PRIEST = 221,       //贤者
    WARLOCK = 222,      //巫师
    MONK = 223,         //教皇
    BRAVO = 301,        //术士
    TRAVELER = 311,     //冒险者
    ROGUE = 312,        //行商
    ARCHER = 321,       //独行
    THIEF = 322,        //流浪
    SCOUT = 323,        //浪迹
    REAPER = 4,         //死神

    MONSTER = 1000,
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
