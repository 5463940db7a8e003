public enum MsgPriority 
{
    /// <summary>
    /// Default is 0, below Low.
    /// </summary>
    Default,
    Low, //低
    Normal,//普通
    High, //较高
    Highest //最高
}
