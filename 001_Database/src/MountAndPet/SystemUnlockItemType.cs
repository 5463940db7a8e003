namespace MountAndPet
{
    /// <summary>
    /// Item table itemType values the pet system unlocks by (as ItemTypeDefine).
    /// </summary>
    public enum SystemUnlockItemType
    {
        PetPiece = ItemTypeDefine.PetPiece,
    }
}
