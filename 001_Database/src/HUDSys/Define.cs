/*
 * Enumerations shared by the HUD code: name and text colours, unit kinds, floating combat-text
 * kinds and the states of one combat text. eHUDDataType and eHUDCombatMsgType are laid out as bit
 * flags, so several kinds can be joined or tested in one int. The colour and status enums are
 * plain sequences.
 */
namespace HUDSys
{
/// <summary>
/// HUD名字阵营形象颜色枚举
/// </summary>
public enum eHUDUnitColor : int
{
    Red = 0,
    Blue,
    Green,
    White,
    Yellow,
    Orange,

    /// <summary>
    /// The explicit 6 equals the next value after Orange = 5, so the numbering runs on unbroken and
    /// the members below follow as 7, 8 and so on up to FamilyColor = 21.
    /// </summary>
    NpcNameColor = 6,
    PetAttack,
    Crit,
    SunderArmor,
    Dodge,
    SelfNameColor,
    LoverNameColor,
    FriendNameColor,
    MemberNameColor,
    TeamerNameColor,
    StrangerNameColor,
    EnemyNameColor,
    CouldbeAttackNameColor,
    KillerNameColor,
    DeadNameColor,

    FamilyColor
}

/// <summary>
/// 主角单位的阵营形象样式
/// </summary>
public enum eHUDDataType : int
{
    Undefine = 0,
    /// <summary>
    /// Each kind owns one bit, so a mask such as Player | Self (2 | 2048 = 2050) marks several at
    /// once; bit 0 (value 1) is not assigned, and Undefine is the empty mask.
    /// </summary>
    Player = 1 << 1,
    NPC = 1 << 2,
    Monster = 1 << 3,
    MonsterBoss = 1 << 4,
    Pet = 1 << 5,
    Attack = 1 << 6,
    Crit = 1 << 7,
    Magic = 1 << 8,
    Message = 1 << 9,
    Name = 1 << 10,

    Self = 1 << 11,
    Friend = 1 << 12,
    Enemy = 1 << 13,
    Neutrality = 1 << 14,
    Stranger = 1 << 15,
    Lover = 1 << 16,
    Killer = 1 << 17,
    Member = 1 << 18,
    Hate = 1 << 19,

    Plant = 1 << 20,
    Foreign = 1 << 21,
    PetAttack = 1 << 22,
    PetCrit = 1 << 23,
    PetMagic = 1 << 24,
    PetMessage = 1 << 25,
    PetName = 1 << 26,
}

/// <summary>
/// 攻击浮动信息类型
/// </summary>
public enum eHUDCombatMsgType : int
{
    //mFloater信息类型
    Default = 0x0,
    SunderArmor = 0x1,
    Crit = 0x2,
    Hit = 0x4,
    Dodge = 0x8,
    Recover = 0x10,
    Pet = 0x20,
    Cure = 0x40,
    Miss = 0x80,

    Frozen = 0x100,
    Slow = 0x200,
    Speed = 0x400,
    NoMagic = 0x800,
    Bleed = 0x1000,
    Fire = 0x2000,
    Dizziness = 0x4000,
    ContinuousCast = 0x8000,
    /// <summary>
    /// Side and screen-position bits start at bit 20, above the effect bits that end at 0x8000 (bit
    /// 15), so a side can be OR-ed with any effect without the two overlapping.
    /// </summary>
    CombatOnSelfOrFriend = (1 << 20),
    CombatOnEnemy = (1 << 21),
    OnUserLeft = (1 << 22),
    OnUserRight = (1 << 23),
    BuffEffect = (1 << 24),

    // A kind of text on one side: the side bit with the effect bit.
    SelfOrFriend_Crit = CombatOnSelfOrFriend | Crit,
    SelfOrFriend_Hit = CombatOnSelfOrFriend | Hit,
    SelfOrFriend_Dodge = CombatOnSelfOrFriend | Dodge,
    SelfOrFriend_Recover = CombatOnSelfOrFriend | Recover,
    SelfOrFriend_FrozenOrClean = CombatOnSelfOrFriend | Frozen,
    /// <summary>
    /// For example Enemy_Crit is 0x200000 | 0x2 = 0x200002.
    /// </summary>
    Enemy_Crit = CombatOnEnemy | Crit,
    Enemy_Hit = CombatOnEnemy | Hit,
    Enemy_Dodge = CombatOnEnemy | Dodge,
    Enemy_Recover = CombatOnEnemy | Recover,
    Enemy_FrozenOrClean = CombatOnEnemy | Frozen
}

/// <summary>
/// 战斗HUD冒字的状态机
/// </summary>
public enum eHUDCombatStatus
{
    /// <summary>
    /// Zero is UnUsed, so a default-initialised value of this type reads as UnUsed.
    /// </summary>
    UnUsed = 0,
    InThePlay = 1,
    NotWork = 2,
    Recycle = 3
}
}
