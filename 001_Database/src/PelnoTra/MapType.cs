namespace PelnoTra
{
    /// <summary>
    /// 地图类型（地图表 type）
    /// </summary>
    public enum MapType
    {
        Open = 1,
        Copy,
        Arena,
    }
}
