/*
 * Furniture styles 0 to 4, with Default as 0.
 */
namespace Furniture
{
	public enum FurnitureStyle
	{
		Default,
		Magic,
		Candy,
		SeaBad,
		Japan
	}
}
