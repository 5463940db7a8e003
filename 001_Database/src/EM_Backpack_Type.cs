/// <summary>
/// Backpack kinds asked of BackpackInfoManager.GetItemList. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum EM_Backpack_Type
{
    BACKPACK_TYPE_FASTUSE,
}
