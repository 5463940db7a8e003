/*
 * NPC kinds 0 to 3 in sequence, with GuildGrab fixed at 10.
 */
namespace Database
{
	public enum NPCType
	{
		ForMission,
		SpaceTimeCracks,
		WorldBoss,
		LuckDraw,
		GuildGrab = 10
	}
}
