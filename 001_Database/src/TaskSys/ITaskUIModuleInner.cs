/*
 * Declares RefrashTaskDelegate, which takes an int id, and the internal task UI interface: adding,
 * refreshing and removing per-task UI, the task tips panel, collect and click buttons that hold an
 * optional action, countdown and read bars, and the hand-in and notice panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TaskSys
{
    delegate void RefrashTaskDelegate(int id);

    /// <summary>
    /// 任务UI模块内部接口
    /// </summary>
    interface ITaskUIModuleInner
    {

        bool CouldOpenTaskTipsPanel();

        void AddTaskUI(Task task);

        void DeleteTaskUI(Task task);

        void RefrashTaskUI(Task task);

        void ClearAllTaskTips();

        void OpenTaskSysPanel(Task mainThreadTask, int sonType = 1);

        /// <summary>
        /// itemID defaults to 0 and doSth to null, so callers may omit both.
        /// </summary>
        void ShowCollectBtn(bool value, int itemID = 0, System.Action doSth = null);

        void CountDown(float value);

        void ReadBar(float value, string name);

        void CloseReadbar();

        void CreateUseItem(int id, System.Action action);

        void InitClikBtn(string name, System.Action action);

        void ClikBtn();

        void ResetActionUI();

        void OpenProectionUI(bool isOpen);

        void OpenHandinPanel(Dictionary<int, int> itemsInfo, ushort taskID, ulong npcCode);

        void OpenTaskNoticePanel(uint star, string content, string name);

        bool TaskTipsPanelIsOpen();

        void CloseRunningUI();
    }
}
