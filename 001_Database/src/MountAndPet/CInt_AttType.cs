namespace MountAndPet
{
    /// <summary>
    /// Pet attribute keys of the pet attribute list: the AllBattleProp keys MAndPManager.CalcBaseProps gives them.
    /// </summary>
    public enum CInt_AttType
    {
        ATT_PET_HP = AllBattleProp.Maxhp,
        ATT_PET_PHYATT = AllBattleProp.Physicaldamage,
        ATT_PET_MAGATT = AllBattleProp.Magicdamage,
        ATT_PET_PHYDEF = AllBattleProp.Physicaldefence,
        ATT_PET_MAGDEF = AllBattleProp.Magicdefence,
        ATT_PET_SPEED = AllBattleProp.Mountspeed,
    }
}
