namespace MountAndPet
{
    /// <summary>
    /// Item table itemType values the pet system unlocks by. No message or table here gives the numbers: the names in plain order.
    /// </summary>
    public enum SystemUnlockItemType
    {
        PetPiece,
    }
}
