/*
 * Four day phases in order: Morning 0 through Night 3.
 */
namespace DayNightSwitch
{
	public enum TimeType
	{
		Morning,
		Day,
		Dusk,
		Night
	}
}
