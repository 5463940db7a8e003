namespace Daily
{
	/// <summary>
	/// Activity and NPC ids of the guild and weapon activities. The guild match chief is the guild battle sign-up NPC (GuildBattlePanel.NpcID); for the activity ids no table here gives the numbers.
	/// </summary>
	public enum MagicWeaponActInitialization
	{
		GUILD_BATTLE_ACYIVITY_ID,
		GUILD_AFFAIR_ACTIVITYID_LIGHT,
		WEAPON_MATERIAL_ACTIVITYID,
		GUILD_MATCH_CHIEF_NPC_ID = 5433,
	}
}
