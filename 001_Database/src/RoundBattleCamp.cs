/// <summary>
/// 回合闯关同意挑战的枚举，敌人是0，我方是1
/// </summary>
public enum RoundBattleCamp
{
    /// <summary>
    /// Enemy is 0 and Friend is 1.
    /// </summary>
    Enemy = 0,
    Friend,
}
