/// <summary>
/// 场景Id
/// </summary>
public enum GameSceneId
{
    /// <summary>
    /// 默认场景Id。
    /// </summary>
    Default = 0,
    /// <summary>
    /// Count is 1, one past Default.
    /// </summary>
    Count

}
