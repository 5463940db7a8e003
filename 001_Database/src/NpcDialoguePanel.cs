using Common;

/// <summary>
/// Plays a task's story: the show2 group the story id names, in the two-speaker show panel. When
/// the last line is done the dialogue is over and, when the dialogue concludes a quest, that
/// task is submitted. The task chain waits on IsOver.
/// </summary>
public class NpcDialoguePanel
{
    private static bool s_isOver = true;
    private static TaskSys.ITask s_task;

    /// <summary>
    /// npc is the one spoken to (the show2 rows name their own speakers); task is given only when
    /// the dialogue concludes that quest. A story with no rows is over at once.
    /// </summary>
    public static void Open(int storyId, PelnoTra.Npc npc, TaskSys.ITask task = null)
    {
        ShowTwoModel model = TaskSys.TaskUIModule.InstanceOuter().GenShowTwoModel(storyId);
        s_task = task;
        if (model == null || model.LstData == null || model.LstData.Count == 0)
        {
            OnContentDone();
            return;
        }
        s_isOver = false;
        model.ActAfterContentDone = OnContentDone;
        Singleton<SinglePanelMgr>.Instance.NPCShowTwoPanel.Model = model;
    }

    public static bool IsOver()
    {
        return s_isOver;
    }

    /// <summary>
    /// Ends a running dialogue without submitting its task.
    /// </summary>
    public static void Close()
    {
        s_task = null;
        s_isOver = true;
        NpcShowTwoPanel panel = Singleton<SinglePanelMgr>.Instance.GetShowTwoPanel();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    /// <summary>
    /// Ends a running dialogue at once, as when the copy map moves on to its next show.
    /// </summary>
    public static void ForceClose()
    {
        Close();
    }

    private static void OnContentDone()
    {
        TaskSys.ITask task = s_task;
        s_task = null;
        s_isOver = true;
        if (task != null)
        {
            task.SubmitTask();
        }
    }
}
