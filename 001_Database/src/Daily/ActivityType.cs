namespace Daily
{
	public enum ActivityType
	{
		/// <summary>
		/// Starts at 1 with gaps after GuildBattle; Count is 26.
		/// </summary>
		Chaoticbattlefield = 1,
		GuardSkyCity,
		BossInvade,
		NewGuildBattle,
		WorldWar,
		QuastionAndAnswer,
		WildEscort,
		DarkLand,
		PetAroundBattle,
		GuildBattle,
		GuildGrab = 13,
		Race = 16,
		Snow = 19,
		SquareDance = 22,
		GuildBoss = 24,
		BattleRoyale,
		/// <summary>
		/// Count is 26 only because it follows BattleRoyale at 25; it is not the number of members.
		/// </summary>
		Count
	}
}
