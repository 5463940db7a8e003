/*
 * Guide actions 0 to 9 in sequence, plus SpecialGuide_ViewOption at 99.
 */
namespace GuideSys
{
	public enum GUIDEACTION
	{
		NONE,
		Mask,
		DialogBox,
		SpecialDialogBox,
		TipAnim,
		FuncUnLockAnim,
		ArrowTip,
		MenuFunctionOpen,
		Cutline,
		FingerTip,
		SpecialGuide_ViewOption = 99
	}
}
