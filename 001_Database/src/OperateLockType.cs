/// <summary>
/// Operations with a cool-down (OperateCD). No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum OperateLockType
{
    FRIEND_NEWS,
}
