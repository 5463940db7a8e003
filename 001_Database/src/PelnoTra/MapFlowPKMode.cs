namespace PelnoTra
{
    /// <summary>
    /// 地图PK规则（地图表 pkflag）：which maps warn of PK on entering.
    /// </summary>
    public enum MapFlowPKMode
    {
        Peace,
        Mix,
        PK,
    }
}
