namespace Daily
{
	/// <summary>
	/// Kinds of daily NPC the daily manager answers.
	/// </summary>
	public enum NpcType
	{
		Boss = 1,
		Rift = 2,
	}
}
