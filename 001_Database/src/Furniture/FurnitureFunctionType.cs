/*
 * Furniture behaviours numbered 0 to 10, from General to IndependentAndGrounding.
 */
namespace Furniture
{
	public enum FurnitureFunctionType
	{
		General,
		SingleInteraction,
		MultiplayerInteraction,
		Feed,
		Plant,
		CARPET,
		DESK,
		SOFA,
		MISSON,
		HangingPictureFrame,
		IndependentAndGrounding,
	}
}
