/// <summary>
/// Cinema trigger sources 0 to 4: scene entry, network message, task events.
/// </summary>
public enum eCinemaTrigger
{
	TriggerByEnterScene,
	TriggerByNetMsg,
	TriggerByTaskSysBegin,
	TriggerByTaskSysComplete,
	TriggerByTaskSysExecuter
}
