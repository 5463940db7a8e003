using Network;
using Network.Messages;

namespace TaskSys
{
    /// <summary>
    /// 任务接口
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// 任务网络数据
        /// </summary>
        /// <returns></returns>
        taskInfo TaskNetInfo();

        /// <summary>
        /// 任务本地配置数据
        /// </summary>
        /// <returns></returns>
        Database.Cfgtask TaskLocalInfo();

        /// <summary>
        /// 当可以获取最新数据时改变任务数据
        /// </summary>
        /// <param name="netInfo"></param>
        void RefrashNetInfo(taskInfo netInfo = null);//当可以获取最新数据时改变任务数据

        /// <summary>
        /// Returns Flying, Completed or NotInTheQuene; the last means the task is not being
        /// executed.
        /// </summary>
        eTaskState TaskState();

        void SubmitTask();

        /// <summary>
        /// 旋转目标模型
        /// </summary>
        void RotateObjectToLP();
    }
}
