namespace Database
{
	/// <summary>
	/// Map table types: towns are the normal maps, type 1 (as PelnoTra.MapType.Open).
	/// </summary>
	public enum eMapType
	{
		Town = 1,
	}
}
