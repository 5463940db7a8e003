/// <summary>
/// 角色职业
/// </summary>
public enum Career
{
    /// <summary>
    /// The hundreds digit gives the base class, and the tens digit the branch under it, e.g. 112
    /// falls under 101.
    /// </summary>
    Undefine     = 0,  //未定义

    //战士
    Warrior      = 101, //战士
    Guardian     = 111, //战士 圣武士
    Fighter      = 112, //战士 狂战士
    Infantry     = 121, //战士 步兵
    Swordsman    = 122, //战士 剑士
    Mercenary    = 123, //战士 佣兵


    //法师
    Magician     = 201, //法师  
    GodSworn     = 211, //法师 神官
    Wizard       = 212, //法师 巫师
    Minister      = 221, //法师 大臣
    Warlock      = 222, //法师 术士
    Monk         = 223, //法师 魔僧
    

    //游侠
    Bravo        = 301, //游侠
    Traveler     = 311, //游侠 旅人
    Rogue        = 312, //游侠 贼
    Archer       = 321, //游侠 弓箭手
    Thief        = 322, //游侠 小偷
    Scout        = 323, //游侠 侦查员


    /// <summary>
    /// These small values sit outside the hundreds scheme, and Count equals SoulReaper's value 4.
    /// </summary>
    SoulReaper   = 4,    //魂灵使
    Mechanic     = 5,
    Count        = 4,

}
