/*
 * Ways a guide step completes: click, timed wait, UI action, panel open.
 */
namespace GuideSys
{
	public enum eGuideFinishType
	{
		None,
		ClickOver,
		WaitingAWhile,
		UIActionOver,
		UIPanelOpened
	}
}
