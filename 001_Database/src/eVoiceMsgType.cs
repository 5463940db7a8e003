/// <summary>
/// Voice message scope used by VoiceMessage: Room 0 or Private 1.
/// </summary>
public enum eVoiceMsgType
{
	Room,
	Private
}
