/// <summary>
/// Cool-down keys (OperateCD) of the role card. They follow after OperateCD.OperateCode's keys,
/// OperateID's and OpCdType's, so no two operations share a cool-down.
/// </summary>
public enum OperateLockType
{
    FRIEND_NEWS = 20,
}
