namespace Common
{
	/// <summary>
	/// Client-wide constants.
	/// </summary>
	public static class ClientGlobal
	{
		/// <summary>
		/// Event sounds of the panels, valued by their EventSoundCfg id (the number in the name).
		/// </summary>
		public enum EventSoundTypeDetailed
		{
			Button_Developer_13 = 13,
		}
	}
}
