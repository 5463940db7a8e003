/*
 * Placement targets 0 to 5: floor, wall, on furniture, or cursor.
 */
namespace Furniture
{
	public enum FurniturePutType
	{
		Default,
		Floor,
		Wall,
		FurnitureOnFloor,
		FurnitureOnWall,
		Cursor
	}
}
