namespace Guild
{
	/// <summary>
	/// Titles with authority in the guild, numbered as GuildTittle.
	/// </summary>
	public enum GuildMemberTitle
	{
		ADMIN = 2,
		CHAIRMAN = 9,
	}
}
