/// <summary>
/// Kinds of resource load. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum EResType
{
    OldUI,
}
