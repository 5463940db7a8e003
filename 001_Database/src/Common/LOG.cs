namespace Common
{
	/// <summary>
	/// Debug-level lines of the client log.
	/// </summary>
	public static class LOG
	{
		public static void DEBUG(string message)
		{
			ULogFile.sharedInstance.LogEx("Debug", message);
		}
	}
}
