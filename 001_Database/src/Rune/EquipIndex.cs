namespace Rune
{
    /// <summary>
    /// Dress slots 0 to 3 hold the weapon, head, body and wing, in FashionEquipType's order.
    /// </summary>
    public enum EquipIndex
    {
        Body = 2,
        Wing = 3,
    }
}
