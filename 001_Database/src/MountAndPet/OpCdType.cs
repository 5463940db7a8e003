namespace MountAndPet
{
    /// <summary>
    /// Operations with a cool-down (OperateCD) of the pet panels. No message or table here gives the numbers: the names in plain order.
    /// </summary>
    public enum OpCdType
    {
        RidePet,
    }
}
