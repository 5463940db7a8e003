/// <summary>
/// Item table itemType values. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum ItemTyp
{
    theMountsAndPets,
    Item_Debris,
}
