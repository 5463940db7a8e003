/// <summary>
/// 好友操作类型
/// </summary>
public enum FriendUpdateType
{
    /// <summary>
    /// None is 0 for no change.
    /// </summary>
    None = 0,
    Up = 1,
    Down = 2,
}
