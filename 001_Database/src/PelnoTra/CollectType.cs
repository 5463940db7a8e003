/*
 * Collect kinds 1 to 11 in sequence, then GuildSnowCollect 13 and GuildBattle 15.
 */
namespace PelnoTra
{
	public enum CollectType
	{
		CollectType = 1,
		UseItemType,
		DropItemType,
		GuildCannonType,
		CrossServe1Type,
		CrossServe2Type,
		CrossServe3Type,
		GuildResident,
		GuildResidentCollect,
		GuildGrabFlag,
		GuildGrabBuff,
		GuildSnowCollect = 13,
		GuildBattle = 15
	}
}
