namespace Goods
{
    /// <summary>
    /// Sub types of quick-use items (the item's useParam1).
    /// </summary>
    public enum FastUseType
    {
        OneKey = 1,
    }
}
