/*
 * Public task UI calls: NPC dialogue by id and code, one- or two-model displays built from a show
 * group id, and the task tips panel.
 */
using UI;
using UnityEngine;

namespace TaskSys
{
    /// <summary>
    /// 任务UI模块对外接口
    /// </summary>
    public interface ITaskUIModuleOutter
    {
        void OpenNewDialoguePanel(uint npcId, ulong npcCode);

        ShowOneModel GenShowOneModel(int showGroupId);

        ShowTwoModel GenShowTwoModel(int showGroupId);

        void CloseShowOnePanel();

        void ShowTaskTipsAndTeamPanel(bool isShow);

        TaskTipsPanel GetTaskTipsPanel();
    }
}
