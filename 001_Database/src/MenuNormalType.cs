/// <summary>
/// Shops an item jump can open. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum MenuNormalType
{
    NORMAL_SHOP,
    NORMAL_SECRET_SHOP,
}
