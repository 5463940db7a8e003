/*
 * Guild ranks 1 to 3, with Patriarch fixed at 9.
 */
namespace Guild
{
	public enum GuildTittle
	{
		Members = 1,
		Administrators,
		SecondPatriarch,
		Patriarch = 9
	}
}
