namespace Database
{
	/// <summary>
	/// NPC table types of the gathering stations. No table here gives their numbers: they follow
	/// after the NPC types the code names (Boss 1, Rift 2, facility 12).
	/// </summary>
	public enum TNPC_Type
	{
		FishingStation = 13,
		MiningStation,
	}
}
