/*
 * Exchange shop groups: Undefine -1, SourcesShop 0, EquipShop 3.
 */
namespace Database
{
	public enum ExChangeGroupType
	{
		Undefine = -1,
		SourcesShop,
		EquipShop = 3
	}
}
