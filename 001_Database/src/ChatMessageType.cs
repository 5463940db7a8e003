/// <summary>
/// Kinds of chat message. A voice message goes out as a chat node of this type, which the chat
/// views draw as TNodeType.Audio.
/// </summary>
public enum ChatMessageType
{
    CMT_AUDIO = TNodeType.Audio,
}
