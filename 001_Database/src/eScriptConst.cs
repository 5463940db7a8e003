/// <summary>
/// The loop task counts of the daily count list: their daily type (TDailyCounter.LoopTaskNum) and their ids. No table here gives the ids: in plain order.
/// </summary>
public enum eScriptConst
{
    ScriptDailyTypesID = Daily.TDailyCounter.LoopTaskNum,
    ScriptDailyIDTaskCycleAcceptCount = 1,
    ScriptDailyIDGuideFreeRefresh,
    ScriptDailyIDGuideDiamondRefresh,
    ScriptDailyIDDoingTaskCount,
}
