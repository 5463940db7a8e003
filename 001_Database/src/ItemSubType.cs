/// <summary>
/// Item table itemType of home seeds. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum ItemSubType
{
    HomeSeeds,
}
