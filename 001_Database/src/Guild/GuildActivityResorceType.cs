/*
 * Six resources 0 to 5; count 6 equals the member total before it.
 */
namespace Guild
{
	public enum GuildActivityResorceType
	{
		Snow,
		Snow2,
		Tomato,
		Carrot,
		Hat,
		Wood,
		count = 6
	}
}
