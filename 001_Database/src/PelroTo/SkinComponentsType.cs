/*
 * Skin part slots; Part1Count (12) closes the first group, Count (17) is one past the last.
 */
namespace PelroTo
{
    public enum SkinComponentsType
    {
		Head = 0,
		Body,
		LeftHand,
		RightHand,
		Wing,
		GoddessShape,
		TransferTriggerCarrier,
		Mount,
		Hit,
		LeftFoot,
		RightFoot,
		Face,
		Part1Count,
		VFXBody,
		VFXLeftHand,
		VFXRightHand,
		VFXPetRebornHit,
		Count,
	}
}
