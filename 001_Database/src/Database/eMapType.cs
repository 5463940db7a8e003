namespace Database
{
	/// <summary>
	/// Map table types: towns are the normal maps, the mapsetting type of TMapType.Map (0; 1 is a copy).
	/// </summary>
	public enum eMapType
	{
		Town = 0,
	}
}
