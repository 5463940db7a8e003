/*
 * Defines guild task states and operations, a value struct of guild loop counters, and the
 * internal task manager interface, which holds the task heap, the working task, completed tasks
 * and hand-ins and exposes RefrashTaskEvent, whose handlers receive an int id. Also declares task
 * stages numbered 1 to 4, special task ids and sort indexes numbered 1 to 8.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;

namespace TaskSys
{
    /// <summary>
    /// 宗门任务状态
    /// </summary>
    enum eGuildTaskState
    {
        Doing,
        Complated,
        Deserted,
    }

    /// <summary>
    /// 宗门任务操作类型
    /// </summary>
    enum eGuildTaskOperateType
    {
        GiveUp,
        FreeRefrash,
        PayRefrash,
        LevelUp,
        OneKeyLevelUp,
    }

    /// <summary>
    /// Plain value type of unsigned counters; a copy returned by GetGuildTaskInfo is independent of
    /// the manager's own fields.
    /// </summary>
    internal struct sGuildTaskInfo
    {
        public uint mLoopCount;
        public uint mSingleLoopProcessCount;
        public uint mFreeRefrashCount;
        public uint mPayRefrashCount;
        public uint mStartCount;
        public uint mOneKeyFiveStartCount;
    }
    
    /// <summary>
    /// 任务管理器内部接口
    /// </summary>
    interface ITaskMangerInternal
    {
        void AddCompletedList(Task task);

        void SubmitCompeletedTask();

        /// <summary>
        /// Takes a ushort task id, so ids above 65535 can't be passed.
        /// </summary>
        void RequestOperateLoopTask(eGuildTaskOperateType type, ushort taskID);

        List<sGuildTaskState> GetGuildTaskHeap();

        List<Task> TaskHeap { get; }

        /// <summary>
        /// 当前正在执行的任务 包含任务堆的任务与支线任务
        /// </summary>
        Task WorkingTask { get; set; }

        sGuildTaskInfo GetGuildTaskInfo();

        int RewardCoinToItemID(int rewardId);

        void Handin(ushort taskID, ulong npcCode, ushort itemID, uint itemCount);

        bool ExistInTaskHeap(Task task);

        event RefrashTaskDelegate RefrashTaskEvent;
    }

    public enum eTaskStage
    {
        Start = 1,

        ArravalTarget = 2,

        Doing = 3,

        Over = 4,
    }

    internal enum eSpecialTaskID
    {
        EverydayTask = 1501,
        LoversTask = 3001,
    }

    public enum eSortIndexType
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eighth = 8,
        // The task panel lists its categories from Main to Poetry: the first and the last sort index.
        Main = First,
        Poetry = Eighth,
    };
}
