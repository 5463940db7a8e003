namespace Common
{
	/// <summary>
	/// Names of the light-probe settings kept with the lightmaps of a scene: by day and by night.
	/// </summary>
	public static class LightMapParams
	{
		public const string Default = "Default";
		public const string Night = "Night";
	}
}
