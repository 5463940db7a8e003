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
		BossBattle,
		KingWarWorld,
		/// <summary>
		/// Count is 28 only because it follows KingWarWorld at 27; it is not the number of members.
		/// </summary>
		Count
	}
}
