using System;
/// <summary>
/// 好友查询关系列表操作类型 Friend Select Operator Type
/// </summary>
public enum FriendSOT
{
    /// <summary>
    /// Reset is 0 and reloads the whole list.
    /// </summary>
    EFSOT_Reset = 0,//查询
    EFSOT_Add = 1,//请求追加
    EFSOT_Del = 2,//删除
    EFSOT_AddWithoutNotice = 3,//和治疗好友
}
