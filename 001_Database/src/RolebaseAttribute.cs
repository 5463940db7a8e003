/// <summary>
/// 角色基础属性Id声明。无法使用请检查转表工具，创建Csharp类到这里。
/// </summary>
public enum RolebaseAttribute
{
    //公共属性最大长度，用作公共属性类型判断

    PubProp_Start = 0,
    /// <summary>
    /// Public IDs run 1 to 27, strictly between PubProp_Start (0) and PubProp_End (28); a value
    /// such as 23 falls inside, 28 does not.
    /// </summary>
    GuildID = 1,
    GuildLevel = 2,
    GuildName = 3,
    TeamID = 4,
    GroupID = 5,
    FashionMajorHand = 6,
    FashionHead = 7,
    FashionClothes = 8,
    TitleSlot1 = 9,
    TitleSlot2 = 10,
    TitleSlot3 = 11,
    TitleColorSlot = 12,
    TitleFloorSlot = 13,
    DiamondSpriteLevel = 14,
    FashionFlag = 15,
    PetReborn = 16,
    LimiteTitle = 17,
    WingLevel = 18,
    DarknessCamp = 19,
    GodID = 20,

    PubProp_WakeSkillLv = 21,
    PubProp_HeadEmoticonIcon = 22,
    PubProp_MoveSpeed = 23,//公共属性之移动速度
    PubProb_PlayerKillValue = 24,//公共属性，角色pk值
    FashionWing = 25,
    FashionSpirit = 26,
    FashionExpression = 27,
    /// <summary>
    /// Exclusive upper bound of the public range, so adding a public ID means raising this value to
    /// keep it one past the last.
    /// </summary>
    PubProp_End = 28,

    // 以上属性为公共属性，表情从服务器属性值转换得到
    //个人属性最大长度，用作个人属性类型判断
    PriProp_Start = 10000,
    /// <summary>
    /// Private IDs start at 10001, one above PriProp_Start, and stop below PriProp_End (10038).
    /// </summary>
    PriProp_Vip1 = 10001,                 //vip等级一使用次数
    PriProp_Achieve = 10002,
    PriProp_GuildApplyNumber = 10003,       //申请公会数目
    PriProp_MeditationExp = 10004,   //打坐经验
    PriProp_RoleCreateTime = 10005,   //创建角色的时间
    PriProp_GuildGodBlessLastTime = 10006,   //公会祝福上次使用时间
    PriProp_ClosetLevel = 10007, //CLOSET等级
    PriProp_PreRecharge = 10008,
    PriProp_PlayerForce = 10009,  //角色的基础精灵

    PriProp_Vip2 = 10010,                 //vip等级二使用次数
    PriProp_Vip3 = 10011,                 //vip等级三使用次数
    /// <summary>
    /// Numbering skips 10012, so no private ID has that value.
    /// </summary>
    PriProp_PetForce = 10013,             //宠物精灵
    PriProp_PlayerKpNum = 10014,          //玩家PK数目（全部）
    PriProp_ClosetScore = 10015,
    PriProp_ArenaValue = 10016,//竞技场点数，客户端保存
    PriProp_OnLineTime = 10017,//记录角色累计在线时间
    PriProp_OnLineReward = 10018,//记录角色每天在线时间
    PriProp_DailySignIn = 10019,//记录公有属性-每日签到
    PriProp_DailySignInReward = 10020,//记录公有属性-每日领取配套奖品
    PriProp_GMSwitch = 10021,//GM开关
    PriProp_WakeUpExp = 10022,//公有属性-境界丹使用情况
    PriProp_WorldRedEnvelope = 10023,//记录世界红包拥有者roleid
    PriProp_RedEnvelopeSendNum = 10024,//记录角色发送世界红包数目
    PriProp_RedEnvelopeSendMoney = 10025,//记录角色发送世界红包金额
    PriProp_RedEnvelopeRecvNum = 10026,//记录角色接受世界红包数目
    PriProp_RedEnvelopeRecvMoney = 10027,//记录角色接受世界红包金额
    PriProp_Liveness = 10028, //活跃度
    PriProp_MaterialValue = 10029,//资源价值
    PriProp_SkillPoint = 10030,//技能点
    PriProp_PlayerAllPetForce = 10031,      //精灵总值包括玩家基础精灵和宠物精灵
    PriProp_GuildLevel = 10032,  //公会等级
    PriProp_ChangeLineCD = 10033, //切线CD
    PriProp_SpiritValue = 10034,    //精魂值
    PriProp_LastSpiritTime = 10035, //上次刷新精魂值时间
    PriProp_Homepopularity = 10036, //家园人气值
    PriProp_Report_Time = 10037, //服务器往中心发送的报表上次刷新的时间
    PriProp_End = 10038,
    // 以上属性为个人属性，表情从服务器属性值转换得到

    OldAttribute = 20000,
    /// <summary>
    /// Attributes from 20001 up sit outside both ranges above, so range checks on the Start and End
    /// markers treat them as neither public nor private.
    /// </summary>
    Code = 20001,
    RoleID = 20002,
    Name = 20003,
    M_x = 20004,
    M_y = 20005,
    Level = 20006,
    Camp = 20007,
    Career = 20008,
    Race = 20009,
    Sex = 20010,
    Vip = 20011,
    Exp = 20012,
    Hp = 20013,
    DamageHp = 20014,
    HpPerecnt = 20015,
    Mp = 20016,
    MpPerecnt = 20017,
    Sp = 20018,
    MaxSp = 20019,
    Gold = 20020,
    BindGold = 20021,
    Diamond = 20022,
    Prestige = 20023,
    Honor = 20024,
    BindDiamond = 20025,
    Integral = 20026,
    PurpleEssence = 20027, // 紫色精华
    GoldenEssence = 20028, // 金色精华
    MagicCrystal = 20029, // 魔晶
    UnionContrib = 20030, //公会贡献值
    LogicScale = 20031,
    PKMode = 20032,
    MountModelID = 20033,  //坐骑资源Id
    MountID = 20034,   //坐骑道具 Id
    PerformanceHpPer = 20035,
    PerformanceHp = 20036,
    CurEnergy = 20037,
    PlaneID = 20038,
    MaxExp = 20039,
    CurCourage = 20040,    //当前勇气值
    MaxCourage = 20041,    //最大勇气值
    /// <summary>
    /// Despite its prefix, this value lies in the 20000 block, not in the private range.
    /// </summary>
    PripProp_PlayerExploit = 20042, //角色的功勋值
    ServerName = 20043,
    MyServerName = 20044,
    CrossFlaging = 20045,
    BaseMoveSpeed = 20046,  //角色未开buff时基础属性移动速度
    BaseHeadID = 20047,
    GuildContribute = 20048, //公会贡献值（个人在公会的）
    GroupBuyFreezeDiamond = 20049,//团购冻结钻石
    OtherMountCode = 20050, //查看坐骑道具id
    ActivePoint = 20051, //家族活跃度

    CrossFlag = 20052, //跨服状态
    /// <summary>
    /// The begin marker shares 20053 with WeaponRefining; the eight refining slots are 20053 to
    /// 20060, and the end marker, 20061, lies past them.
    /// </summary>
    __EquipRefiningBegin = 20053,
    WeaponRefining = 20053,
    OffhandRefining = 20054,
    BreastplateRefining = 20055,
    BootRefining = 20056,
    RingRefining = 20057,
    NecklaceRefining = 20058,
    HelmetRefining = 20059,
    TrousersRefining = 20060,
    __EquipRefiningEnd = 20061,   //物品精炼度

    __EquipmentIDBegin = 20062, //身上所有装备物品强化
    /// <summary>
    /// Same pattern: Weapon shares 20062 with the begin marker, eight slots run to Boot at 20069,
    /// and 20070 closes the block.
    /// </summary>
    Weapon = 20062, // 武器 强化
    Helmet = 20063, // 头部 强化
    earrings = 20064,  //
    Breastplate = 20065, // 胸铠 强化
    Necklace = 20066,    // 颈铠 强化
    Trousers = 20067,    // 腿铠 强化
    Ring = 20068,        // 戒指
    Boot = 20069,        // 鞋子 强化
    __EquipmentIDEnd = 20070,
    /// <summary>
    /// Unlike the two blocks above, this marker has its own value, 20071; the goddess fields are
    /// 20072 to 20074, and 20075 ends the group.
    /// </summary>
    __RoleGoddessInfo = 20071,    //角色当前女神信息
    GoddessId = 20072,
    GoddessLevel = 20073,
    GoddessShapeId = 20074,
    __RoleGoddessInfoEnd = 20075, //角色当前女神信息
    CrossFlagingChanged = 20076,
    /// <summary>
    /// Though prefixed PubProp, 20077 lies far above PubProp_End, so a public-range check does not
    /// count it as public.
    /// </summary>
    PubProp_BreakIsCntSpd = 20077,
    PubProp_SkillImerSpd = 20078,
    /// <summary>
    /// Count is one past the highest value, 20078, not the number of members.
    /// </summary>
    Count = 20079,
}
