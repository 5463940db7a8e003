namespace Database
{
	/// <summary>
	/// Map table types: normal maps are type 1 (as PelnoTra.MapType.Open).
	/// </summary>
	public enum MAP_TYPE
	{
		MT_NORMAL = 1,
	}
}
