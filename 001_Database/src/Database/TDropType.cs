/*
 * Drop entry is a single Item (0) or a DropPackage (1).
 */
namespace Database
{
	public enum TDropType
	{
		Item,
		DropPackage
	}
}
