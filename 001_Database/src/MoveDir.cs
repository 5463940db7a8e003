/// <summary>
/// 移动方向
/// </summary>
public enum MoveDir
{
    /// <summary>
    /// Stop is 0, so a default value means no movement.
    /// </summary>
    Stop = 0,
    Up = 1,
    Down = 2,
    Left = 3,
    Right = 4,
}
