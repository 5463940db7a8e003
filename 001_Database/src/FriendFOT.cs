using System;
/// <summary>
/// 好友黑白名单操作类型 FriendFilter Operator Type
/// </summary>
public enum FriendFOT
{
    /// <summary>
    /// Del is 0, Add is 1, Ban is 2.
    /// </summary>
    EFFOT_Del = 0,
    EFFOT_Add = 1,
    EFFOT_Ban = 2,
}
