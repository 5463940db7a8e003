namespace Database
{
	/// <summary>
	/// Map table pkflag values of the PK maps: 2 and 3, as the scene loading tells PK maps
	/// (PelnoTra.TMapPKFlag.Kill_Able and PK_Kill_Able).
	/// </summary>
	public enum eMapPKFlag
	{
		PK_Flag = PelnoTra.TMapPKFlag.Kill_Able,
		PK_All = PelnoTra.TMapPKFlag.PK_Kill_Able,
	}
}
