/*
 * Fashion types Weapon 6, Head 7, Clothes 8, matching FashionEquipType's first values.
 */
namespace Fashion
{
	public enum FashionType
	{
		WeaponType = 6,
		HeadType = 7,
		ClothesType = 8
	}
}
