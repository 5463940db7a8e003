/// <summary>
/// 聊天消息类型
/// </summary>
public enum ChatMegType
{
    /// <summary>
    /// Text is 0 and Voice is 1.
    /// </summary>
    Text,//文本
    Voice,//语音
}
