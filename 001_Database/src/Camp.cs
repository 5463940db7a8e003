/// <summary>
/// 见common2.0/解决方案定义/战场定义/camp.h，枚举出了战斗中共有的阵营
/// </summary>
public enum Camp
{
    /// <summary>
    /// Starts at 1, so 0 is not a valid camp.
    /// </summary>
    CampPlayer = 1,           ///< 玩家阵营
    CampRedBattle = 2,        ///< 红方
    CampBlueBattle = 3,       ///< 蓝方
    CampMonsterFriendly = 4,  ///< 友方怪物
    CampMonsterEnemies = 5,   ///< 非友方怪物
};
