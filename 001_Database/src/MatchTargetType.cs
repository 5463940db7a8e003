/// <summary>
/// 匹配模式枚举
/// </summary>
public enum MatchTargetType
{
    /// <summary>
    /// 默认
    /// </summary>
    Undefine = 0,
    /// <summary>
    /// 全自由
    /// </summary>
    Free = 1,
    /// <summary>
    /// 半锁定
    /// </summary>
    HalfFree = 2,
    /// <summary>
    /// 半解锁
    /// </summary>
    HalfLock = 3,
    /// <summary>
    /// 全锁定
    /// </summary>
    Lock = 4
}
