/*
 * Label states in order: Lock 0, UnLock 1, Selected 2, UnSelected 3.
 */
namespace Closet.UI
{
	internal enum eLabelState
	{
		Lock,
		UnLock,
		Selected,
		UnSelected,
	}
}
