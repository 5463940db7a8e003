/*
 * Cost modes from 1: Free 1, Gold 2, Diamond 3.
 */
namespace Guild
{
	public enum GuildGodCostType
	{
		Free = 1,
		Gold,
		Diamond
	}
}
