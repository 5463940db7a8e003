namespace Network.Messages
{
    /// <summary>
    /// The currency of a cost in the tables (the numbers of WealthType).
    /// </summary>
    public enum CurrencyType
    {
        Gold = 0,
        Diamond = 2,
        BindDiamond = 5,
    }
}
