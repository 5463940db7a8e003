/*
 * Fashion slot kinds, numerically matching FashionEquipType: 6 to 8, 25 to 27.
 */
namespace Closet.Model
{
	internal enum eFashionType
	{
		None,
		Hand = 6,
		Helmat,
		Breastplate,
		Back = 25,
		Spirit,
		Emoticon
	}
}
