/// <summary>
/// Item table itemType of fertilizers (as ItemTypeDefine).
/// </summary>
public enum ITEMTYPE
{
    ITEMTYPE_FERTILIZER = ItemTypeDefine.Fertilizer,
}
