/// <summary>
/// Item table useType values. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum TItemUseType
{
    EIUT_OpenPet,
}
