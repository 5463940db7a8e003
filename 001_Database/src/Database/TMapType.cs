/*
 * Map kinds 0 to 5, NONE -1, then PersonalCity 6 and StartingPoint 7.
 */
namespace Database
{
	public enum TMapType
	{
		Map,
		Copy,
		Planes,
		PlayMap,
		NoUse,
		GuildCopy,
		NONE = -1,
		PersonalCity = 6,
		StartingPoint = 7,
	}
}
