/// <summary>
/// Item table itemType of enforce stone materials. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum ItemClass
{
    ic_Enforcestone_Material,
}
