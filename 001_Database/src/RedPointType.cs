/// <summary>
/// Identifiers for red-dot categories, numbered 1 to 57 with no gaps, and no member takes 0. Count
/// is implicit, so it takes 58, one past the last entry, and it is not the number of members, which
/// is 57. An array sized by Count therefore has 58 slots, and slot 0 is used by no category.
/// </summary>
public enum RedPointType
{
    Skill = 1,
    Copy = 2,
    Fashion = 3,
    Friend = 4,
    ApplayFriend = 5,
    PushFirend = 6,
    Email = 7,
    Package = 8,
    EquipRefining = 9,
    EquipUpStar = 10,
    EquipInlay = 11,
    EquipSmelt = 12,
    EquipRecast = 13,
    Goddess = 14,
    GoddessRes = 15,
    WeaponImprove = 16,
    RunePlayer = 17,
    RunePet = 18,
    PetRebron = 19,
    PetLand = 20,
    PetWeaponUp = 21,
    Welfare = 22,
    SecretShop = 23,
    Daily = 24,
    Guild = 25,
    GuildGodBless = 26,
    GuildUpgrade = 27,
    GuildPray = 28,
    Treasurehouse = 29,
    MarriageRingUpgrade = 30,
    MarriageSkillUpgrade = 31,
    Wing = 32,
    Achievement = 33,
    SevenDayTarget = 34,
    ActiveReward = 35,
    ThirtyDayTarget = 36,
    ResourceMake = 37,
    Closet = 38,
    MonsterHandbook = 39,
    FoodsGets = 40,
    HomeLevelUp = 41,
    BraveRoad = 42,
    EndlessWealth = 43,
    Peak_of_perfection = 44,
    Sociality = 45,
    LifeSkill = 46,
    FirstRecharge = 47,
    OperationAction = 48,
    GrowMoney = 49, //成长钱庄
    CumulativeRecharge = 50, //累计充值礼包
    RechargeRebate = 51, //充值返利
    DialDiamond = 52, //百抽钻石
    FloatStone = 53, //浮石交换
    CollectFont = 54,  //大字收集
    GloryPraise = 55, //荣耀赞
    Home_Pick = 56,
    Home_Insert = 57,

    // 添加请注意：
    // 1.该类的索引值不允许改变，因此新类型放入Count值之前。
    // 2.请将ModuleManager中GetRedPointValue的使用的值同步修改。

    Count,
}
