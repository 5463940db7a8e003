namespace MountAndPet
{
    /// <summary>
    /// VIP power ids (vip_power powerid). No message or table here gives the numbers: the names in plain order.
    /// </summary>
    public enum VipPower
    {
        PetTerritoryCount,
    }
}
