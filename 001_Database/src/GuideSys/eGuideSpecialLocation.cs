/*
 * Guide UI placements, None 0 through Task 9; GuideUIAction defaults to None.
 */
namespace GuideSys
{
	public enum eGuideSpecialLocation
	{
		None,
		TopMid,
		TopLeft,
		TopRight,
		ButtomMid,
		ButtomLeft,
		ButtomRight,
		LeftMid,
		RightMid,
		Task,
	}
}
