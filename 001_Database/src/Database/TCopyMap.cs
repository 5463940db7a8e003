namespace Database
{
	/// <summary>
	/// Sub types (mapsetting subtype) of the copy maps the daily activities check, numbered as
	/// TMapSubType where that names them (BraveTrials 1007, MaterialCopyType 1008).
	/// </summary>
	public enum TCopyMap
	{
		Allfieldofbattle = 1001,
		HolyHall,
		ESCORT_FOLKS,
		DarkTerritory,
		JusticeLeague,
		CrossServerBattle,
		WarriorTrial = 1007,
		MaterialCopy = 1008,
		CrossServerArena,
		DisorderedWorld,
		BikeRace,
		DateUndergroundCity,
		GuildBoss = 1014,
		GoldCopy,
		Experience,
	}
}
