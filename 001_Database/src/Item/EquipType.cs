namespace Item
{
    /// <summary>
    /// Weapon kinds of the player table (Cfgplayer_desc.weapon) that hold a weapon in each hand.
    /// WeaponType numbers the one-weapon kinds 1 to 7; these two come after it.
    /// </summary>
    public enum EquipType
    {
        EPTYPE_DOUBLE_BLADE = WeaponType.Count + 1,
        EPTYPE_DOUBLE_GUN,
    }
}
