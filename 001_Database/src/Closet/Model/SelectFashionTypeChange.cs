/*
 * Handler type for SelectFashionTypeChangeEvent, receiving the chosen eFashionType.
 */
namespace Closet.Model
{
	internal delegate void SelectFashionTypeChange(eFashionType type);
}
