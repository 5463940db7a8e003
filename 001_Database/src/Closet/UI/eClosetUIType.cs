/*
 * Closet UI parts: None 0, then left, center, right, level-up, preview.
 */
namespace Closet.UI
{
	internal enum eClosetUIType
	{
		None,
		CpLeft,
		CpCenter,
		CpRight,
		CpLevelUp,
		CpPreview
	}
}
