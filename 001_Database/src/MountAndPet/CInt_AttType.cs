namespace MountAndPet
{
    /// <summary>
    /// Pet attribute keys of the pet attribute list. No message or table here gives the numbers: the names in plain order.
    /// </summary>
    public enum CInt_AttType
    {
        ATT_PET_HP,
        ATT_PET_PHYATT,
        ATT_PET_MAGATT,
        ATT_PET_PHYDEF,
        ATT_PET_MAGDEF,
        ATT_PET_SPEED,
    }
}
