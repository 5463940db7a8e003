namespace Daily
{
	/// <summary>
	/// Monster table subtypes of the wild bosses. No message or table here gives the numbers; 0 is
	/// the subtype of the monster table's ordinary rows (no subtype), so the bosses count from 1.
	/// </summary>
	public enum MonsterSubType
	{
		WildBoss = 1,
		EliteWildBoss,
	}
}
