/// <summary>
/// Voice callback taking message type, clip path, text, int duration and name.
/// </summary>
public delegate void VoiceMessage(eVoiceMsgType msgType, string audioClipPath, string text, int duration, string name);
