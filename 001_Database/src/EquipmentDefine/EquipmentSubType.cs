/*
 * Weapon subtypes: NoSubType 0, then Epee 1 through Wand 7.
 */
namespace EquipmentDefine
{
	public enum EquipmentSubType
	{
		NoSubType,
		Epee,
		Sabre,
		Sword_shield,
		Dagger,
		Bow,
		Staff,
		Wand
	}
}
