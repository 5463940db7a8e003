namespace Shop
{
    /// <summary>
    /// Shop item limit kinds (m_limitType). No message or table here gives the numbers: the names in plain order.
    /// </summary>
    public enum ShopConditionType
    {
        VipConditionType,
    }
}
