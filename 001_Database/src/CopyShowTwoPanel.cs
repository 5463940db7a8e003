using Common;
using Database;
using Network.Messages;

/// <summary>
/// When a copy map reaches a stage whose schedule row names a show2 group, plays that show in the
/// two-speaker show panel.
/// </summary>
public class CopyShowTwoPanel : Singleton<CopyShowTwoPanel>
{
    public void Open(GS2U_CopyMapProcess msg)
    {
        CfgcopymapScheduleInit schedule = GetSchedule(msg.m_curSchedule);
        if (schedule == null || schedule.play_show2 <= 0)
        {
            return;
        }
        ShowTwoModel model = TaskSys.TaskUIModule.InstanceOuter().GenShowTwoModel(schedule.play_show2);
        if (model != null)
        {
            Singleton<SinglePanelMgr>.Instance.NPCShowTwoPanel.Model = model;
        }
    }

    /// <summary>
    /// The schedule row of the current map's stage curSchedule (counted from 1); null when the
    /// map has no such stage.
    /// </summary>
    public static CfgcopymapScheduleInit GetSchedule(int curSchedule)
    {
        if (WorldState.activeScene == null)
        {
            return null;
        }
        Cfgmapsetting mapSetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
        if (mapSetting == null || mapSetting.scheduleConf == null || curSchedule < 1 || curSchedule > mapSetting.scheduleConf.Length)
        {
            return null;
        }
        int[] conf = mapSetting.scheduleConf[curSchedule - 1];
        return conf == null || conf.Length == 0 ? null : CfgcopymapScheduleInit.Get(conf[0]);
    }
}
