/// <summary>
/// 七日目标枚举
/// </summary>
public enum SevenDayTargetEnum
{
    //玩法
    SevenDayAim_CopyMap = 1,//试炼副本
    SevenDayAim_WarriorTrial = 2,//战神纪
    SevenDayAim_ProtectGod = 3,//守护女神
    SevenDayAim_Material = 4,//资料矿

    //玩家
    SevenDayAim_RoleLevel = 101,//玩家等级
    SevenDayAim_PetCount = 102,//宠物碎片
    SevenDayAim_FashionCount = 103,//时装数量
    SevenDayAim_Force = 104,//精灵值
    SevenDayAim_Ranking = 105,//公会排名

    //精灵
    SevenDayAim_EquipQuality = 106,//装备品质

    //成长
    SevenDayAim_EquipStar = 201,//装备升星
    SevenDayAim_EquipRefine = 202,//净魂
    SevenDayAim_GemLevel = 203,//宝石等级
    SevenDayAim_GemMaster = 204,//宝石大师
    SevenDayAim_WingLevel = 205,//翅膀等级

    //灵兽
    SevenDayAim_PetLevel = 206,//宠物等级
    SevenDayAim_PetStar = 207,//宠物星级
    SevenDayAim_PetTurn = 208,//宠物转生
    SevenDayAim_PetAdd = 209,//宠物资质

    //玩法
    SevenDayAim_Enchant = 210,//附魔
}
