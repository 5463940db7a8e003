using Config;
namespace MountAndPet
{
    public enum TState
    {
        Rest = 0, // 休息状态
        Assist,   // 援助状态
        BattleIn, // 主动接战
        BattleOut,// 被动接战
    }

    /// <summary>
    /// Values are not zero based; All equals Player plus Pet, so it can be tested as both bits set.
    /// </summary>
    public enum TTalentTarget
    {
        Player = 1,// 宠物对玩家
        Pet = 2,   // 宠物对宠物
        All = 3,   // 玩家和宠物都有效
    }

    public enum PetBattleType
    {
        PVE = 0,
        PVP = 1,
    }
}
