/// <summary>
/// Home areas (home_area table ids). No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum AreaType
{
    Eden,
}
