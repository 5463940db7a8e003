/// <summary>
/// Item table itemType values (as ItemTypeDefine): mounts and pet pieces.
/// </summary>
public enum ItemTyp
{
    theMountsAndPets = ItemTypeDefine.Mount,
    Item_Debris = ItemTypeDefine.PetPiece,
}
