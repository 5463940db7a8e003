/// <summary>
/// 答题活动的状态
/// </summary>
public enum AnswerState
{
    /// <summary>
    /// Values follow the activity order from not open to closed.
    /// </summary>
    NotOpen = 0, //没有开启
    OpenWait = 1,//开启，等待问题生成
    Opening = 2,///开始答题
    Close = 3, //关闭答题
}
