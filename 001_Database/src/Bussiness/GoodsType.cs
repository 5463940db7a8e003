/*
 * Numbers goods kinds from 1: equipment 1, item 2, house 3.
 */
namespace Bussiness
{
	public enum GoodsType
	{
		GoodsTypeEquip = 1,
		GoodsTypeItem,
		GOODSTYPE_HOUSE,
	}
}
