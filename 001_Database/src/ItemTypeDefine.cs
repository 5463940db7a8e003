/// <summary>
/// 物品类型描述
/// 
/// </summary>
public enum ItemTypeDefine
{
    /// <summary>
    /// Value 34 and values 43 to 56 are unused; numbers are kept so stored values stay valid.
    /// </summary>
    UnDefine = 0,   //未定义

    Normal = 1, //非消耗品
    Drug = 2,//药品
    Material = 3,//材料
    Gem = 4,// 宝石
    Task = 5, //任务物品
    Fashion = 6,//时装
    Mount = 7,// 坐骑
    Package = 8,//宝箱
    Function = 9,//功能道具
    Food = 10,//食物
    PetEgg = 11,//宠物蛋
    DiamondCard = 12,//钻石卡
    PowerImpro = 13,//功勋提升道具
    TreasurePic = 14,//藏宝图
    TitleCard = 15,//称号卡
    MonthCard = 16,//月卡
    ModiGuidName = 17,//帮会更名卡
    CallMonster = 18,//召唤怪物
    UseTargetItem = 19,//特殊道具
    DivineCard = 20,//创世记忆(封测运营卡)

    ModiRoleName = 21,  //角色改名卡
    WingUpgradeMaterial = 22, //翅膀道具
    GrowPacks = 23, //成长礼包
    RoleRune = 24, //角色符文道具

    PetRune = 25, //宠物符文道具
    PetSkillBook = 26, //宠物技能书
    RingUpgradeItem = 27,   //戒灵升级道具

    PetPiece = 28,  //宠物碎片
    Gift = 29,  //礼包

    Seed = 30,  //种子
    Crop = 31,  //作物
    Fertilizer = 32,  //化肥

    Feed = 33,  //饲料

    PetExp = 35, //宠物经验道具

    FamilyExp = 36, //家族经验道具

    Fish = 37, //家族鱼

    Cook = 38, //料理

    Hunt = 39, //捕猎

    Stone = 40,  //采集

    Furniture = 41, //家具拾取道具

    Trumpet = 42, //拉响宇宙战舰

    /// <summary>
    /// Numbering jumps from 42 to 57 here.
    /// </summary>
    FashionPiece = 57, //时装碎片

    PlaygroundItem = 58 //游乐场道具
}
