/*
 * Item containers 1 to 12 after UnDefine 0; Item_Location_Count is 13, one past
 * Item_Location_Furniture at 12.
 */
namespace Goods
{
	public enum ContainerType
	{
		UnDefine,
		Item_Location_Bag,
		Item_Location_Storage,
		Item_Location_Equip_Bag,
		Item_Location_Equip_Storage,
		Item_Location_Recycle,
		Item_Location_Dress,
		Item_Location_Gem_Dress,
		Item_Location_Pet_Bag,
		Item_Location_Pet_Storage,
		Item_Location_Material_Bag,
		Item_Location_Material_Storage,
		Item_Location_Furniture,
		Item_Location_Count
	}
}
