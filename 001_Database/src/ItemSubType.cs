/// <summary>
/// Item table itemType of home seeds (as ItemTypeDefine).
/// </summary>
public enum ItemSubType
{
    HomeSeeds = ItemTypeDefine.Seed,
}
