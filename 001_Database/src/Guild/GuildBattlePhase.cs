namespace Guild
{
	/// <summary>
	/// Phases of the guild battle as its phase message carries them.
	/// </summary>
	public enum GuildBattlePhase
	{
		PHASE_MATCH = 1,
	}
}
