public enum LoginServerState
{
    /// <summary>
    /// Values 0 to 7.
    /// </summary>
    Normal = 0,
    Crowd = 1,//拥挤
    Full = 2,//爆满
    Maintain = 3,//维护
    QAVisible = 4,//白名单可见
    Invisible = 5,//不可见
    IsNew = 6,//新服
    recommend = 7,//推荐
}
