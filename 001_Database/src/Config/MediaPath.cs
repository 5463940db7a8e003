namespace Config
{
	/// <summary>
	/// Folders of the resources, each ending with a slash so that a path can be appended.
	/// </summary>
	public static class MediaPath
	{
		public const string UI = "UI/";
	}
}
