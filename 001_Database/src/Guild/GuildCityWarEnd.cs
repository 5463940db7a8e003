namespace Guild
{
	/// <summary>
	/// How a guild city war result ended (its m_isEnd): 0 while it goes on.
	/// </summary>
	public enum GuildCityWarEnd
	{
		EndTime = 1,
	}
}
