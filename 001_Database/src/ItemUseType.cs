/// <summary>
/// 物品的使用方式
/// </summary>
public enum ItemUseType
{
    /// <summary>
    /// Values 27 to 31 are unused before AddRingExp at 32.
    /// </summary>
    ItemUse_Unknow = 0,//未知
    ItemUse_DoNothing = 1, // 无
    ItemUse_Buff = 2, //药效
    ItemUse_HPMP = 3, //恢复药水
    ItemUse_Skill = 4, //药水技能
    ItemUse_PetEgg = 5, //宠物蛋
    ItemUse_GetBindedGold = 6, //赠送绑定金币
    ItemUse_OpenGift = 7, //打开礼包随机出物品列表
    ItemUse_LiBao = 8, //打开礼包固定出物品列表
    ItemUse_GetTask = 9, //获得任务
    ItemUse_GetMoney = 10, //摆摊海报
    ItemUse_GetEXP = 11, //增加经验
    ItemUse_AddExpByLevel = 12, //增加指定等级
    ItemUse_MultyExp = 13, //增加指定等级多倍经验
    ItemUse_MountSkin = 14, //表情
    ItemUse_ItemLvUp = 15, //为某个装备道具增加经验道具或增加强化等级道具
    ItemUse_ProMonster = 16, //勇者与秘境
    ItemUse_FashionShow = 17, //时装展示
    ItemUse_GetPrestige = 18, //获得功勋
    ItemUse_Treasure = 19, //拾取关联类型
    ItemUse_TitleSystem = 20, //称号卡
    ItemUse_MonthCard = 21, //月卡 
    ItemUse_TitleEffect = 22, //特效卡
    ItemUse_LuckValue = 23, //吉祥道具
    ItemUse_DarkLandTP = 24, //暗域飞行道具
    ItemUse_ReduceKillValue = 25, //减少PK值
    ItemUse_ModifyRoleName = 26,//角色改名道具
    ItemUse_AddRingExp = 32,//戒灵经验道具
    ib_BagUse_Pet,
}
