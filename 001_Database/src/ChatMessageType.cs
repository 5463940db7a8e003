/// <summary>
/// Kinds of chat message. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum ChatMessageType
{
    CMT_AUDIO,
}
