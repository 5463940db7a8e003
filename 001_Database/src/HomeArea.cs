/// <summary>
/// Areas of a home (the m_areaType of plants and furniture messages). Furniture is placed in area 1,
/// and plants grow on the land furniture there.
/// </summary>
public enum HomeArea
{
    Growth = 1,
}
