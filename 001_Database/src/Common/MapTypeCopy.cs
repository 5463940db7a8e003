namespace Common
{
	/// <summary>
	/// The instanced map types, with the values the map table's type column uses
	/// (Database.TMapType: Map 0, Copy 1, Planes 2).
	/// </summary>
	public enum MapTypeCopy
	{
		MapType_Copy = 1,
		MapType_Planes = 2,
	}
}
