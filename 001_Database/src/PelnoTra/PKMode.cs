namespace PelnoTra
{
    /// <summary>
    /// 地图PK模式（地图表 pkflag）
    /// </summary>
    public enum PKMode
    {
        CommonMode,
        TeamMode,
        GuildMode,
        Arena,
    }
}
