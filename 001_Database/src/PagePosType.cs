/// <summary>
/// Slot indexes of the containers by page.
/// </summary>
public static class PagePosType
{
    /// <summary>
    /// Dress slots 0 to 3 hold the weapon, head, body and wing, in FashionEquipType's order.
    /// </summary>
    public static class Recharge_EquipPart
    {
        public const byte WEAPON = 0;
    }
}
