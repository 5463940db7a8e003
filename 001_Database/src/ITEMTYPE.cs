/// <summary>
/// Item table itemType of fertilizers. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum ITEMTYPE
{
    ITEMTYPE_FERTILIZER,
}
