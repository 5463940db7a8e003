/*
 * Map subtypes from None -1 to End 1014; End equals SlimeSecret 1013 plus one.
 */
namespace Database
{
	public enum TMapSubType
	{
		None = -1,
		Normal,
		DevilWorld,
		SpaceHoles,
		Boss,
		DuelPlanes,
		Activity,
		HeroCopy,
		Challenge = 9,
		GuildGrab = 19,
		Home = 30,
		Hut,
		BraveTrials = 1007,
		MaterialCopyType,
		SlimeSecret = 1013,
		End = 1014
	}
}
