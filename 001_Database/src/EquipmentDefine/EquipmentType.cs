/*
 * Equip slots 0 to 7; EquipCount is 8, then Wing 9 and AllCount 10.
 */
namespace EquipmentDefine
{
	public enum EquipmentType
	{
		Weapon,
		Helmet,
		earrings,
		Breastplate,
		Necklace,
		Trousers,
		Ring,
		Boot,
		EquipCount,
		Wing,
		AllCount
	}
}
