/*
 * Fashion slots 6 to 8 and 25 to 27; Count 6 matches the six slots and shares Weapon's value.
 */
namespace EquipmentDefine
{
	public enum FashionEquipType
	{
		None,
		Weapon = 6,
		Head = 7,
		Body = 8,
		Wing = 25,
		Spirit = 26,
		Expression = 27,
		Count = 6
	}
}
