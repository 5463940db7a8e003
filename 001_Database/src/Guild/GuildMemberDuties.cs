namespace Guild
{
	/// <summary>
	/// Duties in the guild, numbered as GuildTittle.
	/// </summary>
	public enum GuildMemberDuties
	{
		GuildChief = 9,
	}
}
