namespace Shop
{
    /// <summary>
    /// Why the shop limits how many can be bought: not enough money, the item's own limit, the shop's limit.
    /// </summary>
    public enum MallMaxType
    {
        SourceLack,
        ItemMax,
        mallMax,
    }
}
