namespace Daily
{
	/// <summary>
	/// Monster table subtypes of the wild bosses. No message or table here gives the numbers: the names in plain order.
	/// </summary>
	public enum MonsterSubType
	{
		WildBoss,
		EliteWildBoss,
	}
}
