/*
 * Handler type for IClosetInternal.CloseLevelUpEvent, taking a uint level.
 */
namespace Closet.Model
{
	internal delegate void ClosetLevelUp(uint level);
}
