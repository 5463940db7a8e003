/*
 * PK modes: Error -1, then Peace 0, Team 1, Guild 2.
 */
namespace PelnoTra
{
	public enum PKFlag
	{
		Error = -1,
		PeaceMode,
		TeamMode,
		GuildMode
	}
}
