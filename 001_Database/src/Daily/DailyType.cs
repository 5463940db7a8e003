/*
 * Daily entry ids: a dense run from Undefine 0 to BattleRoyale 38, then sparse ids from 80 to 107
 * and a guild range.
 */
namespace Daily
{
	public enum DailyType
	{
		Undefine,
		Daily_1,
		Daily_2,
		Daily_3,
		Daily_4,
		Daily_5,
		Daily_6,
		Daily_7,
		Daily_8,
		Daily_9,
		Daily_10,
		Daily_11,
		Daily_12,
		Daily_13,
		Daily_14,
		Daily_15,
		Daily_16,
		Daily_17,
		QuastionAndAnswer,
		WildBoss,
		Daily_20,
		DarkLand,
		GuildBattle,
		CrossServerBattle,
		GuildResident,
		CrossServerArena,
		NewYearMission,
		GuildGrab,
		DisorderedWorld,
		BikeRace,
		CopyExperience,
		MaterialCopy,
		LoveTask,
		GuildSnowman,
		WeaponMaterial,
		DateUndergroundCity,
		PetBattle,
		SlimeSecret,
		BattleRoyale,
		EveryDayRecharge = 80,
		LadderKingWorshipCount,
		ChatLabaSendCount = 82,
		PetPVEBuyCount,
		PetPVPBuyCount = 84,
		DailyType_GVGBoss = 95,
		DailyType_act5000,
		DailyType_k2p,
		DailyType_FZQD,
		/// <summary>
		/// SquareDance shares value 103 with Guild_Count below.
		/// </summary>
		SquareDance = 103,
		AllPeopleAnswer,
		NeverStop = 105,
		GuildBoss,
		NewGuildBattle,
		/// <summary>
		/// Count is fixed at 108, one past NewGuildBattle at 107.
		/// </summary>
		Count = 108,
		/// <summary>
		/// Guild ids 101 to 103 follow Count in source but sit below it numerically.
		/// </summary>
		Daily_guildOne = 101,
		Daily_guildMore,
		Guild_Count = 103
	}
}
