namespace Common
{
	/// <summary>
	/// Load priorities for the resource loaders; a higher value is loaded first.
	/// </summary>
	public static class LoadPriority
	{
		public const byte Normal = 0;
	}
}
