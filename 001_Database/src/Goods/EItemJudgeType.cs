namespace Goods
{
    /// <summary>
    /// What BackpackInfoManager.GetItemNum counts: ItemTypeAll counts the item over the bags.
    /// </summary>
    public enum EItemJudgeType
    {
        ItemTypeAll = 0,
    }
}
