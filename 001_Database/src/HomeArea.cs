/// <summary>
/// Areas of a home (the m_areaType of plants and furniture messages). Plants grow on the land
/// furniture of area 4, the area the planters' panels send (PlantTrans.areaId, FurniturePlant).
/// </summary>
public enum HomeArea
{
    Growth = 4,
}
