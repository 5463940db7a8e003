/*
 * Equipment operations from 1: Improve 1, Recast 2, Enchant 3.
 */
namespace Goods
{
	public enum EquipUpdateOperate
	{
		Improve = 1,
		Recast,
		Enchant
	}
}
