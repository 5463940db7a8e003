/// <summary>
/// Item definitions of the guild donation.
/// </summary>
public static class ItemDef
{
    /// <summary>
    /// Item table itemType of equipment upgrade materials. No message or table here gives the
    /// number: the first.
    /// </summary>
    public enum ItemType
    {
        EQUIP_UPGRADE,
    }
}
