/// <summary>
/// Where BackpackInfoManager.GetItemNum counts: Default counts items in the bags (type 1 is currency).
/// </summary>
public enum ItemDbType
{
    Default,
}
