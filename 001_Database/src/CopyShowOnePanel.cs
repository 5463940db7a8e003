using Common;
using Database;

/// <summary>
/// When a copy map reaches a stage whose schedule row names a show1 group, plays that show in the
/// single-speaker show panel.
/// </summary>
public class CopyShowOnePanel : Singleton<CopyShowOnePanel>
{
    /// <summary>
    /// curSchedule is the stage reached, counted from 1, as the copy progress message gives it.
    /// </summary>
    public void Open(byte curSchedule)
    {
        CfgcopymapScheduleInit schedule = CopyShowTwoPanel.GetSchedule(curSchedule);
        if (schedule == null || schedule.play_show1 <= 0)
        {
            return;
        }
        ShowOneModel model = TaskSys.TaskUIModule.InstanceOuter().GenShowOneModel(schedule.play_show1);
        if (model != null)
        {
            Singleton<SinglePanelMgr>.Instance.NPCShowOnePanel.Model = model;
        }
    }
}
