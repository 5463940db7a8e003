/// <summary>
/// States of a bike race map, in the order a race goes through them.
/// </summary>
public enum RaceMapState
{
	RACE_STATE_READY,
	RACE_STATE_BEGIN,
	RACE_STATE_RACE,
	RACE_STATE_END,
}
