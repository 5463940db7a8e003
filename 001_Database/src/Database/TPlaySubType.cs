/*
 * Play subtypes with explicit ids; members after DarkLand count up from 12 to BattleRoyale at 28.
 */
namespace Database
{
	public enum TPlaySubType
	{
		Battle = 7,
		Boss,
		/// <summary>
		/// Declared after Boss but numbered 5, below Battle.
		/// </summary>
		experienceCopy = 5,
		GuildPVP = 9,
		WorldGuard = 10,
		DarkLand = 12,
		DarkLandPrePare,
		GuildPVPBattle,
		CrossServerBattle,
		GuildResident,
		CrossArena,
		Arena,
		GuildGrab,
		Wedding,
		DisorderedWorld,
		experienceMap,
		BikeRace,
		Date,
		Sokoban,
		PoolParty,
		FindTreasure,
		BattleRoyale,
		Homestead = 30,
		GuildBoss = 33,
		GoldCopy = 1009,
		Snow = 1010
	}
}
