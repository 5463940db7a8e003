/*
 * Predicate delegate deciding whether a given DailyType counts as valid.
 */
namespace Daily
{
	public delegate bool CheckIsValid(DailyType type);
}
