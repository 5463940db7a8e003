/// <summary>
/// Item actions asked of BackpackInfoManager.GetItemList. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum ITEMACTION
{
    AA_USE,
}
