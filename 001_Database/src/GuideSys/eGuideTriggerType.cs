/*
 * Guide trigger kinds numbered consecutively, Undfine 0 through GotFloatingStoneSlice 14, with no
 * gaps.
 */
namespace GuideSys
{
	internal enum eGuideTriggerType
	{
		Undfine,
		LevelUp,
		GotMission,
		CompletedMission,
		GotItem,
		UseAccessoire,
		CompletedGuide,
		EnterLevel,
		HPPercent,
		KillMonster,
		FunctionOpen,
		FirstIntoMap,
		FirstOpenUI,
		CloseUI,
		GotFloatingStoneSlice
	}
}
