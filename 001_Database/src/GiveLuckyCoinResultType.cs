public enum GiveLuckyCoinResultType
{
    /// <summary>
    /// Success is 1; both failure values differ only in display.
    /// </summary>
    FailButLight = 0,//亮
    Success = 1,//成功
    FailAndGrey = 2,//暗
}
