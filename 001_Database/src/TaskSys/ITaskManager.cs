/*
 * Outward face of the task system: opening panels, querying task state by id, getting the daily,
 * main and working tasks, making requests about usable and collectable objects by their code and
 * about guild tasks, and reaching the task UI module.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using TaskSys;

namespace TaskSys
{
    /// <summary>
    /// 任务对外接口
    /// </summary>
    public interface ITaskManager
    {
        void OpenTaskPanel(int sonType = 1);

        bool CouldOpenTaskTipsPanel();

        /// <summary>
        /// 是否发送riview 消息
        /// </summary>
        bool IsSendTalkToNpcMsg { get; set; }

        Task CurMainTask { get; }

        bool IsReady { get; }

        eTaskState QueryTaskState(int id);

        List<Task> GetDailyTasks();

        void ClearTaskRunningData();

        void StopFindTaskTarget();

        Task GetWorkingTask();

        ///请求使用
        void RequestUseableObj(ulong code);

        void RequestCollectionObj(ulong code);

        void RequestGuildTask();

        ITaskUIModuleOutter TaskUIModule { get; }
    }
}
