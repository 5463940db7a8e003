/// <summary>
/// Money kinds of the task table's reward_coins (first value of an entry).
/// </summary>
public enum ECoinType
{
	GOLD = 1,
	CONTRIBUTION = 2,
}
