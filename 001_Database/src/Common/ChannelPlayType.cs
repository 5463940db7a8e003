namespace Common
{
	/// <summary>
	/// Sound channels the sound system plays on.
	/// </summary>
	public enum ChannelPlayType
	{
		BgMusic,
	}
}
