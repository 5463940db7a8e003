/// <summary>
///基础战斗属性    AllBattleProp
/// </summary>
public enum AllBattleProp
{
    /// <summary>
    /// Values are sent as numbers, so existing values must not be renumbered.
    /// </summary>
    UNDEFINE= 0,    //无
    Strength = 1,	//力量
    Agility = 2,//灵巧
    Intelligence = 3,//智力
    Constitution = 4,//体质
    Lucky = 5,//运气
    Medicinefactor = 6,//治疗力
    LifeMaster = 7,//生命精通
    Attackboss = 8,//物理穿透
    Defenceboss = 9,//物理免疫
    Maxholypower = 10,//PH值上限


    Holypowersec = 11,//每秒恢复的PH
    Maxmagicpower = 12,//AM值上限


    Magicpowersec = 13,//每秒恢复的AM
    Maxragepower = 14,//CH值上限
    Ragepowersec = 15,//每秒恢复CH
    Maxshadowpower = 16,//DH值上限
    Shadowpowersec = 17,//每秒恢复DH


    Maxhp = 18,//hp上限


    Hpsec = 19,//每秒hp
    Hppersec = 20,//每秒hp回复百分比
    Hphit = 21,//每秒hp回复百分比
    Hpdam = 22,//生命消耗


    Mana = 23,//mp
    Manapersec = 24,//mp每秒回复
    Holydefence = 25,//hp，护盾
    Physicaldefence = 26,//物理护盾
    Shadowdefence = 27,//黑暗护盾


    Magicdefence = 28,//法术护盾
    Chaosdefence = 29,//混沌护盾
    Holydamage = 30,//神圣伤害
    Physicaldamage = 31,//物理伤害
    Shadowdamage = 32,//黑暗伤害
    Elementdamage = 33,//魔法伤害
    Chaosdamage = 34,//混沌伤害
    Critical = 35,//暴击


    Criticalfactor = 36,//暴击伤害系数
    Blockfactor = 37,//格挡系数
    Healfactor = 38,//治疗加成
    Gethealfactor = 39,//受置疗加成


    Movespeed = 40,//移动速度


    Thorn = 41,//荆棘
    Attackspeed = 42,//攻击速度
    EnergySave = 43,//绿色内力
    Coolspeed = 44,//冷却速度


    Tough = 45,//耐久
    Absorbshield = 46,//吸收盾
    Holyresist = 47,//神圣命中
    Physicalresist = 48,//物理命中
    Shadowresist = 49,//黑暗命中


    Elementresist = 50,//魔法命中
    Chaosresist = 51,//混沌命中
    Dominateresist = 52,//恐惧
    Sealresist = 53,//沉默
    Slowresist = 54,//减速


    Parry = 55,//招架
    Dodge = 56,//闪避
    Block = 57,//格挡
    Damageabsorb = 58,//伤害吸收


    Resistall = 59,//等级抗性
    Defenseall = 60,//等级护盾
    Becritical = 61,//致命一击


    Adddefense = 62,//创造护盾


    Shieldbash = 63,//御罩冲击
    Spiritual = 64,//灵性


    Revenge = 65,//复仇
    Everlight = 66,//永光


    Counterstrike = 67,//反击风暴


    Punish = 68,//惩罚
    Honourlaw = 69,//荣耀


    Fireball = 70,//火球术
    Meteor = 71,//陨石术
    Fireblast = 72,//炎爆术
    Icepike = 73,//冰枪术
    Icestorm = 74,//暴风雪
    Disintegrate = 75,//湮灭
    Lifereap = 76,//生命收割
    Soulreap = 77,//灵魂收割
    Blasphemy = 78,//渎神


    Leap = 79,//跳跃
    Soulstorm = 80,//灵魂风暴
    Deathstorm = 81,//死亡风暴
    Cleave = 82,//重劈
    Crippling = 83,//瘫痪
    Impale = 84,//刺突
    Thunderstab = 85,//雷霆重击
    Execute = 86,//斩杀


    Shadowstrike = 87,//暗影突袭
    Sweep = 88,//横扫
    Shock = 89,//昏迷
    Evilstrike = 90,//罪恶之击
    Dagronpet = 91,//亡灵护符
    Demon = 92,//邪道
    Ancientdemon = 93,//古魔道
    RegainMaster = 94,//回复大师
    HurtMaster = 95,//伤害大师
    Blasphemycd = 96,//渎神冷却时间
    Anciendemoncd = 97,//古魔道冷却时间
    Counterstrikecost = 98,//反击风暴冷却时间
    Fireballcast = 99,//火魂咒
    Castmeteor = 100,//陨石术施法时间
    Holyrestore = 101,//神圣之愈恢复值
    Maxragerestore = 102,//战意恢复值
    EnergyMax = 103,//最大内力
    EnergyRegenPersecond = 104,//内力回复
    ReduceTransFormCd = 105,//武器变形冷却时间减少
    LastTransFormTime = 106,//武器变形持续时间增加
    LightCdSpeed = 107,//圣光冷却时间减少
    KingLasetTime = 108,//王座持续时间增加
    HopeLasetTime = 109,//希望之种持续时间增加
    UnholyPresenceCdSpeed = 110,//邪恶威压冷却时间减少
    ShadowAuraCdSpeed = 111,//暗影涌动冷却时间减少


    /// <summary>
    /// Values 112 and 113 stay reserved as placeholders so later values keep their numbers.
    /// </summary>
    Nouse1 = 112,//未使用属性


    Nouse2 = 113,//未使用属性

    Petattackspeed = 114,//宠物攻击速度 
    AbsoluteDamage = 115,//绝对伤害
    AbsoluteDefence = 116,//绝对防御
    DerateCritical = 117,//减少暴击1
    DerateCriticalHurt = 118,//减少暴击2
    DerateDizzy = 119,//减少眩晕
    DerateFreeze = 120,//减少冰冻
    DerateSlowdown = 121,//减少减速


    DizzyProbability = 122,//眩晕概率
    FreezeProbability = 123,//冰冻概率
    SlowdownProbability = 124,//减速概率


    HitRatio = 125,//命中率系数    
    MaxMechanicPower = 126,//最大机械能第2条
    MechanicPowerSec = 127,//每秒恢复机械能



    #region 宠物属性基础属性
    /// <summary>
    /// Pet properties start at 135, leaving 128 to 134 unused.
    /// </summary>
    PriProp_HP = 135,//血量
    PriProp_PhysicalAttack = 136,//物理攻击
    PriProp_MagicAttack = 137,//魔法攻击
    PriProp_PhysicalDefence = 138,//物理防御
    PriProp_MagicDefence = 139,//魔法防御
    PriProp_CriticalLevel = 140,//暴击
    PriProp_CriticalResistLevel = 141,//暴击抵抗
    PriProp_CriticalDamageLevel = 142,//暴击伤害
    PriProp_TenaciousLevel = 143,//坚强
    PriProp_HitLevel = 144,//命中
    PriProp_DodgeLevel = 145,//闪避
    PriProp_ArmorPenetrationLevel = 146,//护甲穿透
    PriProp_HPRecover = 147,//生命恢复
    PriProp_MPRecover = 148,//魔法恢复
    PriProp_DamagePlus = 149,//伤害加成
    PriProp_DamageReduct = 150,//伤害减免
    PriProp_PetDamagePlus = 151,//主人物伤害加成
    PriProp_PetDamageReduce = 152,//主人伤害减免
    PriProp_SkillMinusCDFactor = 153,//技能CD减少
    PriProp_HealthFactor = 154,//治疗加成
    PriProp_GethealFactor = 155,//被治疗加成
    PriProp_Absorbshield = 156,//护盾吸收
    PriProp_MoveSpeed = 157,//移动速度
    PriProp_ExpFactor = 158,//经验加成
    PriProp_ItemHPRecoverFactor = 159,//物品生命恢复
    PriProp_ArmorLevel = 160,//护甲等级
    #endregion

    /// <summary>
    /// 暴击概率 与属性无关
    /// </summary>
    Prop_CriticalProb = 161,
    /// <summary>
    /// 现避概率 与属性无关
    /// </summary>
    Prob_DodgeProb = 162,
    /// <summary>
    /// 护甲穿透概率 与属性无关
    /// </summary>
    Prop_ArmorPenetrationProb = 163,

    Attack = 164,
    Defence = 165,
    Hit = 166,
    Magicdamage = 167,
    Mountspeed = 168,

    /// <summary>
    /// Max and Count are sentinels above the last real value 168; new values go below Max with both
    /// moved up.
    /// </summary>
    Max = 169,
    Count = 170,
}
