using System;
using System.Collections.Generic;
using Network;
using Network.Messages;
using UnityEngine;
using Locale;
using PelnoTra;
using Database;
using MapElement;
using Guild;
using JsonFx.Json;
using Game;
using TaskSys;

public class TaskManager : Singleton<TaskManager>, TaskSys.ITaskManager, TaskSys.ITaskMangerInternal
{
    List<TaskSys.Task> mTaskHeap = new List<TaskSys.Task>();
    List<Network.Messages.SubmittedTaskInfo> mCompletedTask = new List<SubmittedTaskInfo>();
    List<Network.Messages.taskInfo> mBranchTaskHeap = new List<taskInfo>();
    ITaskUIModuleInner mUIModule;
	private List<int> mListTaskID = new List<int>();
	private List<int> mListLevel = new List<int>();

    private TaskSys.Actuator mActuator = new Actuator(() => { return true; });
    private List<TaskSys.sGuildTaskState> mGuildTaskHeap = new List<TaskSys.sGuildTaskState>();
    private bool mIsCinemaPlaying = false;
    private Action mBuffAddAction;
    private bool youyinshirenTaskIsDone;
    public int CycleMissisonCount;
    private bool mIsGotTaskList;
    private TaskSys.sGuildTaskInfo mGuildTaskInfo;
    private bool mCouldOpenGuildTask;
    private TaskSys.Task mCurMainThreadTask;
    private NetMessageReg mMsgReger;

    private TaskSys.RefrashTaskDelegate mRefrashTaskDelegate;

    public override void Initialize()
    {
        mMsgReger = new NetMessageReg(NetMessageReg.Bind<GS2U_TaskList>(OnNetMessage),
                                        NetMessageReg.Bind<GS2U_AcceptTask>(OnNetMessage),
                                        NetMessageReg.Bind<GS2U_UpdateTask>(OnNetMessage),
                                        NetMessageReg.Bind<GS2U_DeleteAcceptTask>(OnNetMessage),
                                        NetMessageReg.Bind<GS2U_CompleteTaskList>(OnNetMessage),
                                        NetMessageReg.Bind<GS2U_AddNewCompleteTask>(OnNetMessage),
                                        NetMessageReg.Bind<GS2U_AddNewAcceptTask>(OnNetMessage),
                                        NetMessageReg.Bind<GS2U_TalkToNpcResult>(OnNetMessage),
                                        NetMessageReg.Bind<GS2U_SyncStateLoopTask>(OnNetMessage),
                                         NetMessageReg.Bind<GS2U_SendPlayerDailyCountList>(OnNetMessage)
                                        );

        Game.Sig.property.slot_LevelUpTo += new Game.SigDef.LevelUpTo(Property_slot_LevelUpTo);
        Game.Sig.scene.slot_LeaveWorldState += new Game.SigDef.LeaveWorldState(Scene_slot_LeaveWorldState);
        Game.Sig.scene.slot_EnterScene += new Game.SigDef.EnterScene(Scene_slot_EnterScene);
        Game.Sig.scene.slot_ChangeMap += new Game.SigDef.ChangeMap(Scene_slot_ChangeMap);
        Game.Sig.npc.slot_NPCTalk += new Game.SigDef.NPCTalk(Npc_slot_NPCTalk);
        Singleton<CinemaManager>.Instance.CinemaPlayEvent += Instance_CinemaPlayEvent;
        BuffCache.delegate_BuffInfo += OnNetMessage;
        mUIModule = TaskSys.TaskUIModule.Instance();
    }


	/// <summary>
	/// Removal matches handlers by target and method, so the new delegates here detach the ones
	/// added in Initialize.
	/// </summary>
	public override void Uninitialize()
	{
        Game.Sig.property.slot_LevelUpTo -= new Game.SigDef.LevelUpTo(Property_slot_LevelUpTo);
        Game.Sig.scene.slot_LeaveWorldState -= new Game.SigDef.LeaveWorldState(Scene_slot_LeaveWorldState);
        Game.Sig.scene.slot_EnterScene -= new Game.SigDef.EnterScene(Scene_slot_EnterScene);
        Game.Sig.npc.slot_NPCTalk -= new Game.SigDef.NPCTalk(Npc_slot_NPCTalk);
        Game.Sig.scene.slot_ChangeMap -= new Game.SigDef.ChangeMap(Scene_slot_ChangeMap);
		Singleton<CinemaManager>.Instance.CinemaPlayEvent -= Instance_CinemaPlayEvent;
        BuffCache.delegate_BuffInfo -= OnNetMessage;

        if (mMsgReger != null)
		{
            mMsgReger.Dispose();
		}
	}

    /// <summary>
    /// Tasks are released before the lists are cleared. The guild info is replaced with a fresh
    /// default value.
    /// </summary>
    public void BackToLoginClearData()
    {
        for (int i = 0; i < mTaskHeap.Count; i++)
        {
            mTaskHeap[i].Release();
        }
        mTaskHeap.Clear();
        mCompletedTask.Clear();
        if (mCurMainThreadTask != null)
            mCurMainThreadTask.Release();
        mCurMainThreadTask = null;
        mIsGotTaskList = false;
        mGuildTaskHeap.Clear();
        mGuildTaskInfo = new sGuildTaskInfo();
    }
    public static ITaskManager GetInstance()
    {
        return TaskManager.Instance;
    }
    public void OpenTaskPanel(int sontype = 1)
    {
        mUIModule.OpenTaskSysPanel(mCurMainThreadTask, sontype);
    }
    public bool CouldOpenTaskTipsPanel()
    {
        return mUIModule.CouldOpenTaskTipsPanel();
    }
    /// <summary>
    /// Completion is checked first, so a task that is both completed and still in the heap reports
    /// Completed. Tasks other than the current main-thread one that are neither completed nor in
    /// the heap report NotInTheQuene.
    /// </summary>
    public eTaskState QueryTaskState(int id)
    {
        if (IsTaskCompleted(id))
        {
            return eTaskState.Completed;
        }
        else if (IsTaskFlying(id))
        {
            return eTaskState.Flying;
        }
        else
        {
            if (mCurMainThreadTask == null)
            {
                return eTaskState.NotInTheQuene;
            }
            else
            {
                if (mCurMainThreadTask.ID == id)
                    return mCurMainThreadTask.TaskState;
                else
                    return eTaskState.NotInTheQuene;
            }
        }
    }

    /// <summary>
    /// Completed ids are stored as a bitset split into 64-bit slots: slot = id / 64 and bit = id %
    /// 64. For example, id 130 is slot 2, bit 2, so it sets the mask 0x4 in slot 2's value.
    /// </summary>
    private void SetTaskCompleted(int taskId)
    {
        int index = taskId / 64;
        int bit = taskId % 64;
        for (int i = 0; i < mCompletedTask.Count; i++)
        {
            SubmittedTaskInfo info = mCompletedTask[i];
            if (info.m_slot == index)
            {
                // The bit is ORed into the existing slot, so other completed tasks in the same
                // slot keep their bits.
                info.m_value = info.m_value | ((UInt64)1 << bit);
                return;
            }
        }

        // No slot held this index yet, so a new slot is added with only this task's bit set.
        SubmittedTaskInfo temp = new SubmittedTaskInfo();
        temp.m_slot = (UInt16)index;
        temp.m_value = (UInt64)1 << bit;
        if (mCompletedTask.Count == 0)
        {
            mCompletedTask.Add(temp);
        }
        else
        {
            SubmittedTaskInfo info = mCompletedTask.Find(item => item.m_slot == temp.m_slot);
            if (info == null)
            {
                mCompletedTask.Add(temp);
            }
            else
            {
                mCompletedTask.ForEach(item =>
                {
                    if (item.m_slot == temp.m_slot)
                    {
                        item.m_value = temp.m_value;
                    }
                }
                    );
            }
        }
    }

    public bool IsTaskFlying(int taskId)
    {
        if (this.mTaskHeap == null || this.mTaskHeap.Count == 0)
        {
            return false;
        }

        int index = this.mTaskHeap.FindIndex((TaskSys.Task task) => { return task.ID == taskId; });
        return (index != -1);
    }

    /// <summary>
    /// Uses the same slot/bit layout as SetTaskCompleted: id 130 reads bit 2 of the entry whose
    /// m_slot is 2. A missing slot means not completed.
    /// </summary>
    public bool IsTaskCompleted(int taskId)
    {
        int index = taskId / 64;
        int bit = taskId % 64;

        for (int i = 0; i < mCompletedTask.Count; i++)
        {
            SubmittedTaskInfo info = mCompletedTask[i];
            if (info.m_slot == index)
            {
                return ((ulong)(info.m_value >> bit) & 1U) != 0;
            }
        }
        return false;
    }

    #region ITaskMangerInternal
    void TaskSys.ITaskMangerInternal.AddCompletedList(TaskSys.Task task)
    {
        if (task == null) return;
        if (task.TaskState == TaskSys.eTaskState.Completed)
        {
            SetTaskCompleted(task.ID);
        }
    }
    void TaskSys.ITaskMangerInternal.SubmitCompeletedTask()
    {
        if (mCurMainThreadTask != null && mCurMainThreadTask.TaskState == TaskSys.eTaskState.Completed)
        {
            mCurMainThreadTask.Sumbit();
        }
    }
    void TaskSys.ITaskMangerInternal.RequestOperateLoopTask(TaskSys.eGuildTaskOperateType type, ushort taskID)
    {
        RequestOperateLoopTask(type, taskID);
    }
    TaskSys.sGuildTaskInfo TaskSys.ITaskMangerInternal.GetGuildTaskInfo()
    {
        return mGuildTaskInfo;
    }
    List<TaskSys.sGuildTaskState> TaskSys.ITaskMangerInternal.GetGuildTaskHeap()
    {
        return mGuildTaskHeap;
    }
    void TaskSys.ITaskMangerInternal.Handin(ushort taskID, ulong npcCode, ushort itemID, uint itemCount)
    {
        RequestHandin(taskID, npcCode, itemID, itemCount);
    }
    bool TaskSys.ITaskMangerInternal.ExistInTaskHeap(TaskSys.Task task)
    {
        return mTaskHeap.Contains(task);
    }

    List<TaskSys.Task> TaskSys.ITaskMangerInternal.TaskHeap
    {
        get { return mTaskHeap; }
    }

    /// <summary>
    /// Reward ids not listed here map to item 0, which several listed ids also return.
    /// </summary>
    int TaskSys.ITaskMangerInternal.RewardCoinToItemID(int rewardId)
    {
        int itemID = 0;
        switch (rewardId)
        {
            case -1:
                itemID = 4;
                break;
            case -2:
                itemID = 5;
                break;
            case -3:
                itemID = 2;
                break;
            case -4:
                itemID = 14;
                break;
            case -5:
                itemID = 0;
                break;
            case -6:
                itemID = 3;
                break;
            case -7:
                itemID = 0;
                break;
            case -8:
                itemID = 0;
                break;
            case -9:
                itemID = 73;
                break;
            case -10:
                itemID = 0;
                break;
            case -11:
                itemID = 0;
                break;
            case -12:
                itemID = 13;
                break;
            case 2:
                itemID = 33;
                break;
            case 3:
                itemID = 32;
                break;
            case 4:
                itemID = 11;
                break;
            case 5:
                itemID = 15;
                break;
            default:
                itemID = 0;
                break;
        }

        return itemID;
    }
    /// <summary>
    /// Handlers are combined into mRefrashTaskDelegate. Removing one when none is set does nothing.
    /// </summary>
    event TaskSys.RefrashTaskDelegate TaskSys.ITaskMangerInternal.RefrashTaskEvent
    {
        add
        {
            if (mRefrashTaskDelegate == null)
            {
                mRefrashTaskDelegate = value;
            }
            else
            {
                mRefrashTaskDelegate += value;
            }
        }
        remove
        {
            if (mRefrashTaskDelegate != null)
            {
                mRefrashTaskDelegate -= value;
            }
        }
    }

    private TaskSys.Task workingTask;
    TaskSys.Task TaskSys.ITaskMangerInternal.WorkingTask
    {
        get
        {
            return workingTask;
        }
        set
        {
            workingTask = value;
        }
    }
    #endregion

    #region ITaskManager
    List<TaskSys.Task> TaskSys.ITaskManager.GetDailyTasks()
    {
        return mTaskHeap.FindAll(task => { return task.TaskType == TaskSys.eTaskType.Everyday; });
    }
    /// <summary>
    /// Running data is kept while a cinema is playing. The cinema event toggles mIsCinemaPlaying on
    /// start and end.
    /// </summary>
    void TaskSys.ITaskManager.ClearTaskRunningData()
    {
        if (mIsCinemaPlaying) return;
        foreach (TaskSys.Task task in mTaskHeap)
        {
            if (task != null)
            {
                task.ClearRunningData();
            }
        }
        ActionSequenceMaster.Instance.Clear("");
        this.workingTask = null;
        mUIModule.CloseRunningUI();
    }

    /// <summary>
    /// Writing the current position as the move target stops a run in progress. This happens only
    /// when the run animation is playing.
    /// </summary>
    void TaskSys.ITaskManager.StopFindTaskTarget()
    {
        TaskManager.GetInstance().ClearTaskRunningData();
        LocalPlayer player = GameUtil.GetLocalPlayer();
        PelnoTra.PlayerBT.Blackboard backboard = LPersistentData.backboard;

        if (player != null && backboard != null)
        {
            if (player.animation.IsPlaying("run"))
            {
                Vector3 moveToPos = player.transform.localPosition;
                backboard.Write_MoveTo(moveToPos);
            }
        }
    }

    void TaskSys.ITaskManager.RequestCollectionObj(ulong code)
    {
        U2GS_CollectObj msg = new U2GS_CollectObj();
        msg.m_code = code;
        Networker.Instance.SendMessage(msg);
    }
    void TaskSys.ITaskManager.RequestUseableObj(ulong code)
    {
        U2GS_UseItemObj msg = new U2GS_UseItemObj();
        msg.m_code = code;
        Networker.Instance.SendMessage(msg);
    }
    void TaskSys.ITaskManager.RequestGuildTask()
    {
        RequestGuildTask();
    }
    bool TaskSys.ITaskManager.IsSendTalkToNpcMsg { get; set; }
    TaskSys.Task TaskSys.ITaskManager.CurMainTask
    {
        get { return mCurMainThreadTask; }
    }
    /// <summary>
    /// Ready needs both the task list and a non-empty completed bitset. A player with no completed
    /// tasks is therefore never ready.
    /// </summary>
    bool TaskSys.ITaskManager.IsReady
    {
        get { return mIsGotTaskList && mCompletedTask.Count > 0; }
    }
	
	TaskSys.ITaskUIModuleOutter TaskSys.ITaskManager.TaskUIModule
	{
        get { return TaskSys.TaskUIModule.InstanceOuter(); }
	}

    TaskSys.Task TaskSys.ITaskManager.GetWorkingTask()
    {
        return workingTask;
    }

    #endregion
    public bool hasHuntingTask(out TaskSys.Task task)
    {
        task = null;
        if (this.mTaskHeap == null || this.mTaskHeap.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < mTaskHeap.Count; i++)
        {
            if (mTaskHeap[i].TaskType == TaskSys.eTaskType.HuntingTask)
            {
                task = mTaskHeap[i];
                return true;
            }
        }
        return false;
    }
    public bool ExecuteTask(int taskID)
    {
        if (this.mTaskHeap == null || this.mTaskHeap.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < mTaskHeap.Count; i++)
        {
            if (mTaskHeap[i].ID == taskID)
            {
                mTaskHeap[i].Execute();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the ready flag before the empty checks, so an empty or null list still marks the list
    /// as received but leaves the current heap untouched.
    /// </summary>
    void OnNetMessage(GS2U_TaskList msg)
    {
        mIsGotTaskList = true;
        List<taskInfo> tasks = msg.m_list;
        if (tasks == null) return;
        if (tasks.Count == 0) return;

        mUIModule.ClearAllTaskTips();
        mTaskHeap.Clear();
        mBranchTaskHeap.Clear();
        // The static first-created flag is true only while the full list is being rebuilt, letting
        // Task tell bulk creation apart from single accepts. It must be reset afterwards.
        TaskSys.Task.mIsFirstCreated = true;
        for (int i = 0; i < tasks.Count; i++)
        {
            if (tasks[i] != null )
            {
                // Server tasks with no local config row are skipped, so the heap only holds tasks
                // that Cfgtask knows.
                if (Cfgtask.Get(tasks[i].m_taskID) != null)
                {
                    AddTask(tasks[i]);
                }
            }
        }
        TaskSys.Task.mIsFirstCreated = false;
    }

    /// <summary>
    /// Accepts that arrive before the full task list are dropped, so the later list stays the
    /// single source of the initial heap. Tasks already in the heap are ignored.
    /// </summary>
    void OnNetMessage(GS2U_AcceptTask msg)
    {
        taskInfo info = msg.m_info;
        if (info == null) return;
        if (!mIsGotTaskList) return;

        if (QueryTask(info.m_taskID) == null)
        {
            Database.Cfgtask cfgTask = Database.Cfgtask.Get(info.m_taskID);
            if (cfgTask != null)
            {
                AddTask(info);
                if (cfgTask.type == (byte)TaskSys.eTaskType.MainThread)
                {
                    mUIModule.OpenTaskNoticePanel((uint)Cfgtask.Get(info.m_taskID).task_star, TaskSys.TaskCfgParse.DescParse(cfgTask, cfgTask.desc), cfgTask.name);
                }
                // A special task is cleared from the completed bitset before it runs, so it can be
                // accepted and executed again even after an earlier completion.
                if (cfgTask.type == (byte)TaskSys.eTaskType.SpecialTask)
                {
                    RemoveCompletedTask(info);
                    ExecuteTask(info.m_taskID);
                }
            }

            if (LPersistentData.localPlayer != null)
            {
                PelnoTra.LocalPlayer player = LPersistentData.localPlayer;
                // Only players at level 15 or below trigger the platform mark, offset by 300000
                // from the task id.
                if (player != null && player.props != null
                    && player.props.GetBaseProp<int>(RolebaseAttribute.Level) <= 15)
                {
                    PlatformInterface.LogMark(info.m_taskID + 300000);
                }
            }
        }
    }

    /// <summary>
    /// An id not in the main heap may be a queued branch entry. Only its progress counters are
    /// copied there, and listeners are still notified.
    /// </summary>
    void OnNetMessage(GS2U_UpdateTask msg)
    {
        taskInfo info = msg.m_info;
        if (info == null) return;

        TaskSys.Task task = QueryTask(info.m_taskID);
        if (task != null)
        {
            task.Refrash(info);
            mUIModule.RefrashTaskUI(task);
            if (mRefrashTaskDelegate != null)
            {
                mRefrashTaskDelegate.Invoke(info.m_taskID);
            }

            // Task 1100 submits itself as soon as it reaches Completed. The flag set here makes
            // AddTask auto-execute 1101 when it arrives.
            if (task.ID == 1100)
            {
                if (task.TaskState == TaskSys.eTaskState.Completed)
                {
                    task.Sumbit();
                    youyinshirenTaskIsDone = true;
                }
            }
        }
        else
        {
            foreach (taskInfo info1 in mBranchTaskHeap)
            {
                if (info1.m_taskID == info.m_taskID)
                {
                    info1.m_curNumber = info.m_curNumber;
                    info1.m_maxNumber = info.m_maxNumber;

                    if (mRefrashTaskDelegate != null)
                    {
                        mRefrashTaskDelegate.Invoke(info.m_taskID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The task goes into the completed bitset before release and removal, while its state can
    /// still be read. Listeners get the id after removal.
    /// </summary>
    void OnNetMessage(GS2U_DeleteAcceptTask msg)
    {
        TaskSys.Task task = QueryTask(msg.m_taskID);
        if (task != null)
        {
            ((TaskSys.ITaskMangerInternal)this).AddCompletedList(task);
            mUIModule.DeleteTaskUI(task);
            task.Release();
            mTaskHeap.Remove(task);
            task = null;
            if (mRefrashTaskDelegate != null)
            {
                mRefrashTaskDelegate.Invoke(msg.m_taskID);
            }
        }
    }

    /// <summary>
    /// The list is always cleared first, so a null or empty message leaves no completed tasks.
    /// Otherwise the message's list replaces the local one outright.
    /// </summary>
    void OnNetMessage(GS2U_CompleteTaskList msg)
    {
        mCompletedTask.Clear();
        if (msg.m_list == null) return;
        if (msg.m_list.Count == 0) return;
        mCompletedTask = msg.m_list;
    }

    /// <summary>
    /// A signal is emitted only for tasks referenced by a main-menu entry of type 3. Duplicate menu
    /// rows emit the signal once per row.
    /// </summary>
    void OnNetMessage(GS2U_AddNewCompleteTask msg)
    {
        Database.CfgmainMenu[] cfgMainMenus = Database.CfgmainMenu.GetAll();
        for (int i = 0; i < cfgMainMenus.Length; i++)
        {
            if(cfgMainMenus[i].type==3 && cfgMainMenus[i].Parameters == msg.m_taskID)
            {
                Game.Sig.mission.emit_AddNewCompleteTask(msg.m_taskID);
            }
        }
    }

    void OnNetMessage(GS2U_AddNewAcceptTask msg)
    {
        Database.CfgmainMenu[] cfgMainMenus = Database.CfgmainMenu.GetAll();
        for (int i = 0; i < cfgMainMenus.Length; i++)
        {
            if (cfgMainMenus[i].type == 3 && cfgMainMenus[i].Parameters == msg.m_taskID)
            {
                Game.Sig.mission.emit_AddNewAcceptTask(msg.m_taskID);
            }
        }
    }

    /// <summary>
    /// NpcId was stored by Npc_slot_NPCTalk before the talk request was sent, so the dialogue opens
    /// for that NPC. It is skipped while a TSD panel is open or a flagged talk message is pending.
    /// </summary>
    void OnNetMessage(GS2U_TalkToNpcResult msg)
    {
        GS2U_TalkToNpcResult recvMsg = msg;
        ulong npcCode = recvMsg.m_code;
        if (recvMsg.m_result == (byte)TaskSys.eTalkNpcResultType.Succeed)
        {
            TSDPanel tsdPanel = Common.UIManager.Instance.FindUISceneByType<TSDPanel>(false);
            if (!TaskManager.GetInstance().IsSendTalkToNpcMsg && tsdPanel == null)
            {
                TaskSys.TaskUIModule.InstanceOuter().OpenNewDialoguePanel((uint)NpcId, npcCode);
            }
        }
        else
        {
            Singleton<ChatManager>.Instance.SystemMsg(Locale.TextManager.GetText_S(TextDef.common_MissionNet_NPC_DiagFilaed));
        }

        // The pending-talk flag lasts for only one result, whether the talk succeeded or failed.
        if (TaskManager.GetInstance().IsSendTalkToNpcMsg)
        {
            TaskManager.GetInstance().IsSendTalkToNpcMsg = false;
        }
    }

    /// <summary>
    /// The handler is kept in mBuffAddAction and retried from Refrash until the local player exists
    /// and its code matches. A newer buff message replaces any pending one.
    /// </summary>
    void OnNetMessage(GS2U_BuffInfo msg)
    {
        if (msg == null) return;
        if (msg.m_buffID == 0) return;
        mBuffAddAction = () =>
        {
            LocalPlayer player = GameUtil.GetLocalPlayer();
            if (player != null && player.code == msg.m_code)
            {
                Cfgbuff cfgBuff = Cfgbuff.Get((int)msg.m_buffID);
                if (cfgBuff == null) return;
                if (cfgBuff.BuffEffect != 33) return;

                // Flag 0 shows the protection display and flag 1 hides it. Any other flag changes
                // nothing but still ends the retry.
                if (msg.m_flag == 0) //添加
                {
                    mUIModule.OpenProectionUI(true);
                }
                else if (msg.m_flag == 1)
                {
                    mUIModule.OpenProectionUI(false);
                }
                mBuffAddAction = null;
            }
        };

        mBuffAddAction();
    }

    /// <summary>
    /// Every sync rebuilds the guild heap from scratch. A null list leaves it empty and notifies
    /// listeners with id 0.
    /// </summary>
    private void OnNetMessage(GS2U_SyncStateLoopTask msg)
    {
        if (msg == null) return;
        string GuildAcceptDesc = Locale.TextManager.Instance.GetText(Locale.TextDef.orphans_strings_4);
        if ((msg.m_state == (byte)TaskSys.eGuildTaskSyncState.Accept)
            || (msg.m_state == (byte)TaskSys.eGuildTaskSyncState.StartOneKey))
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, GuildAcceptDesc);
        }

        if (msg.m_state == (byte)TaskSys.eGuildTaskSyncState.OneKeyHandInAll
            || msg.m_state == (byte)TaskSys.eGuildTaskSyncState.OneKeyAbandonAll)
        {
            GetRewardPanel getRewardPanel = GetRewardPanel.Open();
            mListLevel = new List<int>();
            LocalPlayer player = GameUtil.GetLocalPlayer();
            if (player != null)
            {
                mListLevel = new List<int>(){ player.GetProp_Level() };
            }
            getRewardPanel.SetData(mListTaskID, mListLevel, true, msg.m_state == (byte)TaskSys.eGuildTaskSyncState.OneKeyHandInAll);
        }

        mGuildTaskHeap.Clear();
        if (msg.m_list == null)
        {
            if (mRefrashTaskDelegate != null)
            {
                mRefrashTaskDelegate(0);
            }
            return;
        }
        TaskSys.Task task = null;
        // Counts entries with state 1, reset on each sync.
        mGuildTaskInfo.mSingleLoopProcessCount = 0;
        foreach (LoopTaskState info in msg.m_list)
        {
            TaskSys.sGuildTaskState mLoopState = new TaskSys.sGuildTaskState();
            // An existing heap task is reused only for entries in state 0. All other entries get a
            // fresh Task built from the message.
            task = mTaskHeap.Find((item) =>
            {
                return item.ID == info.m_task.m_taskID && info.m_state == 0;
            });
            mLoopState.mTask = task != null ? task : new TaskSys.Task(info.m_task);
            mLoopState.mTaskState = (TaskSys.eGuildTaskState)info.m_state;
            if (info.m_state == 1) mGuildTaskInfo.mSingleLoopProcessCount++;
            mGuildTaskHeap.Add(mLoopState);
        }
        // After the loop, task holds the match for the last list entry. State 2 opens the panel
        // only once, after the accept button set mCouldOpenGuildTask.
        if (msg.m_state == 2 && mCouldOpenGuildTask)
        {
            mUIModule.OpenTaskSysPanel(task, 1);
            mCouldOpenGuildTask = false;
        }
        TaskSys.sGuildTaskState mProcessTaskState = null;
        // For states other than 0 and 1, listeners are told the id of the first entry in Doing
        // state, if there is one.
        if (msg.m_state != 0 && msg.m_state != 1)
        {
            // 刷新进行中提示
            mProcessTaskState = mGuildTaskHeap.Find((item) =>
            {
                return item.mTaskState == TaskSys.eGuildTaskState.Doing;
            });
            if (mProcessTaskState != null && mRefrashTaskDelegate != null)
            {
                mRefrashTaskDelegate.Invoke(mProcessTaskState.mTask.ID);
            }
        }

        mGuildTaskInfo.mOneKeyFiveStartCount = msg.m_allFive;
    }

    /// <summary>
    /// Only entries of the script daily type update counters. Unknown ids and a null list leave the
    /// counters unchanged.
    /// </summary>
    private void OnNetMessage(GS2U_SendPlayerDailyCountList msg)
    {
        if (msg.m_playerDailyCountList != null)
        {
            foreach (PlayerDailyCount item in msg.m_playerDailyCountList)
            {
                if (item.m_dailyType == (uint)eScriptConst.ScriptDailyTypesID) 
                {
                    if (item.m_dailyID == (uint)eScriptConst.ScriptDailyIDTaskCycleAcceptCount)
                    {
                        mGuildTaskInfo.mLoopCount = item.m_dailyValue;
                    }
                    else if (item.m_dailyID == (uint)eScriptConst.ScriptDailyIDGuideFreeRefresh)
                    {
                        mGuildTaskInfo.mFreeRefrashCount = item.m_dailyValue;
                    }
                    else if (item.m_dailyID == (uint)eScriptConst.ScriptDailyIDGuideDiamondRefresh)
                    {
                        mGuildTaskInfo.mPayRefrashCount = item.m_dailyValue;
                    }
                    else if (item.m_dailyID == (uint)eScriptConst.ScriptDailyIDDoingTaskCount)
                    {
                        mGuildTaskInfo.mStartCount = item.m_dailyValue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The first element of dailytask_number is the daily accept cap. For example, with a cap of 20
    /// and mLoopCount 3, the prompt offers 17 remaining.
    /// </summary>
    private void RequestGuildTask()
    {
        int guildTaskCount = Cfgglobalsetup.GetIntArray("dailytask_number")[0];
        int guildTaskLevelSet = Cfgglobalsetup.GetInt("dailytask_levellimit");
        if (GameUtil.GetLocalPlayer().GetProp_Level() < Cfgglobalsetup.GetInt("dailytask_levellimit"))
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(TextDef.guildtask_opensetlevel), guildTaskLevelSet));
            return;
        }
        if (mGuildTaskInfo.mLoopCount >= guildTaskCount)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.Instance.GetText(TextDef.guildtask_accepttimes));
            return;
        }

        // An existing everyday task opens the panel directly. Otherwise the player is asked to
        // confirm before the accept request is sent.
        TaskSys.Task task = mTaskHeap.Find((item) =>
        {
            return item.TaskType == TaskSys.eTaskType.Everyday;
        });
        if (task == null)
        {
            ButtonInformation buttonOK = new ButtonInformation(),
                              buttonCancel = new ButtonInformation();
            string textOk = Singleton<Locale.TextManager>.Instance.GetText(TextDef.C_4);
            buttonOK.buttonName = textOk;
            buttonOK.buttonFunc += () =>
            {
                U2GS_RequestAcceptLoopTask request = new U2GS_RequestAcceptLoopTask();
                Networker.Instance.SendMessage(request);
                // Set only after the request is sent, so the next sync in state 2 opens the task
                // panel once.
                mCouldOpenGuildTask = true;
            };
            buttonCancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(Locale.TextManager.GetText_S(TextDef.guildtask_ui_accepttxt), guildTaskCount - mGuildTaskInfo.mLoopCount), buttonOK, buttonCancel);
        }
        else
        {
            mUIModule.OpenTaskSysPanel(task, 1);
        }
    }

    private void RequestOperateLoopTask(TaskSys.eGuildTaskOperateType type, ushort taskID)
    {
        U2GS_RequestOperateLoopTask msg = new U2GS_RequestOperateLoopTask();
        msg.m_opType = (byte)type;
        msg.m_taskID = taskID;
        Networker.Instance.SendMessage(msg);
    }

    private void RequestHandin(ushort taskID, ulong npcCode, ushort itemID, uint itemCount)
    {
        U2GS_RequestHandIn request = new U2GS_RequestHandIn();
        request.m_taskID = taskID;
        request.m_npcCode = npcCode;
        request.m_itemID = itemID;
        request.m_itemCount = itemCount;
        Networker.Instance.SendMessage(request);
    }

    void Property_slot_LevelUpTo(int level)
    {
        mTaskHeap.ForEach(item =>
            {
                if (item != null)
                {
                    item.RefrashTipsInfo();
                }
            });
    }

    void Scene_slot_LeaveWorldState(PelnoTra.Scene scene)
    {
    }

    /// <summary>
    /// Map type 2 disables every TransferTrigger collider in the scene, and any other map type
    /// enables them. A null map or a scene with no triggers leaves them as they are.
    /// </summary>
    void Scene_slot_ChangeMap(Cfgmapsetting map)
    {
        Cfgmapsetting mapSetting = map;
        if (mapSetting == null) return;
        TransferTrigger[] triggers = UnityEngine.Object.FindObjectsOfType<TransferTrigger>();
        if (triggers == null || triggers.Length == 0) return;
        if (mapSetting.type == 2)
        {
            foreach (TransferTrigger trigger in triggers)
            {
                trigger.GetComponent<BoxCollider>().enabled = false;
            }
        }
        else
        {
            foreach (TransferTrigger trigger in triggers)
            {
                trigger.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

    void Scene_slot_EnterScene(int mapid)
    {
    }
    public ulong NpcCode;
    private int NpcId;

    /// <summary>
    /// The branches are checked in order and only the first match runs. NPC types 1 and 2 are
    /// ignored entirely.
    /// </summary>
    void Npc_slot_NPCTalk(ulong code, int id)
    {
        Cfgnpc cfgNpc = Cfgnpc.Get(id);
        if (cfgNpc == null) return;
        if (cfgNpc.type == 1 || cfgNpc.type == 2) return;

        List<int> buttonTypes = Common.UnityUtils.DecimalNumDecompse(cfgNpc.button_type);
        if(id == BraveTrialsPanel.WarriorTrialId)
        {
            BraveTrialsPanel.Open();
            NewDailyPanel.Close();
        }else if(id == 4111)               // 单车赛事
        {
            BikeRaceEnterPanel.Open();
            return;
        }
        else if (cfgNpc.id != 30014
            && (Guild.GuildManager.Instance.NpcAndFacilities.ContainsKey(id) || cfgNpc.type == 12))
        {
            if (Guild.GuildManager.Instance.IsPlayingSet()) return;
            Cfgride cfgRide = (cfgNpc.type == 12) ? Cfgride.GetCfgrideByAdiminNPCID(id) : Cfgride.GetCfgride(id);
            if (cfgRide == null) return;
            if (cfgRide.open == 0)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_facilitiesup_3));
                return;
            }
            Guild.GuildManager.Instance.TalkToNpc(code, cfgNpc, cfgRide);
        }
        else if (id == 30026)  // 神兽奇遇NPC
        {
            Guild.GuildGodPanel.Open();
        }
        else if (cfgNpc.id == Guild.MyGuildMemberPanel.NpcID)// 公会成员管理NPC
        {
            Guild.MyGuildMemberPanel.Open(1);
        }
        else if (cfgNpc.id == Guild.GuildShopPanel.NpcID)// 仓库商店NPC
        {
            Guild.GuildShopPanel.Open();
        }
        else if (cfgNpc.id == Guild.GuildActivityEnterPanel.NpcID)//雪人货架NPC
        {
            int snowMapID = Singleton<Daily.DailyManager>.Instance.GetMapIdByType(Daily.DailyType.GuildSnowman);
            Singleton<Daily.DailyManager>.Instance.NeedUpdateResource(//更新下地图
                snowMapID,
                new Action(() =>
                {
                    U2GS_EnterCopyMap req = new U2GS_EnterCopyMap();
                    req.m_copyMapID = (ushort)snowMapID;
                    Networker.Instance.SendMessage(req);
                }));
        }
        else if (cfgNpc.id == Guild.GuildBattlePanel.NpcID)//报名公会战NPC
        {
            Singleton<Guild.GuildManager>.Instance.OpenGuildBattleSignUpPanel();
        }
        else if (cfgNpc.id == GuildBossPanel.NpcID)
        {
            Singleton<Guild.GuildBossManganer>.Instance.RequestGuildBossInfo();
        }
        else if (Singleton<Daily.DailyManager>.Instance.m_KingWarNPCIdList.Find(t => t == id) != 0)
        {
            U2GS_RequestMarrorInfo crossarenaMirrorinfo = new U2GS_RequestMarrorInfo();
            Networker.Instance.SendMessage(crossarenaMirrorinfo);
        }
        else if (id == EscortPanel.m_EscortNpcId)//天枢镖局
        {
            bool result = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673639);
            if (result)
            {
                EscortPanel escortPanel = Singleton<SinglePanelMgr>.Instance.GetEscortPanel;
            }
        }
        else if (id == PlunderPanel.m_PlunderNpcId)//混沌商会
        {
            bool result = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673639);
            if (result)
            {
                U2GS_RequestEscortList request = new U2GS_RequestEscortList();
                Networker.Instance.SendMessage(request);
            }
        }
        else if (buttonTypes.Contains(128))  // 跨服排行榜NPC
        {
            CrossServerRankPanel.OpenCrossServerRankPanel();
        }
        else if (buttonTypes.Contains(256))  // 跨服竞技场排行榜NPC
        {
            ArenaRankPanel.OpenCrossArenaRankPanel();
        }
        else if (id == Singleton<Daily.DailyManager>.Instance.m_KingWarWorldNPCId || cfgNpc.type == 6)  // 镜族族长
        {
            U2GS_RequestMarrorInfo request = new U2GS_RequestMarrorInfo();
            Networker.Instance.SendMessage(request);

            if (Singleton<KingWarWorldPanelLogic>.Instance.m_marrorInfo != null)
            {
                KingAttributePanel.Open();
            }
        }
        // 驯兽师
        else if (cfgNpc.type == 15)
        {
            if (!Singleton<HomeManager>.Instance.isMyHomeMap) return;
            BreedPanel breedPanel = Common.UIManager.Instance.FindUISceneByType<BreedPanel>();
            if (breedPanel == null)
            {
                BreedPanel.Open();
            }
        }
        else
        {
            // In the default branch, NPCs with istalk 0 do nothing. A dialogue already open for
            // the same NPC suppresses a repeated request.
            if (cfgNpc.istalk == 0) return;
            if (Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel() != null && NewNpcDialoguePanel.m_model.NpcId == id) return;

            // These are stored before sending, because the talk result message reads NpcId to open
            // the dialogue.
            NpcCode = code;
            NpcId = id;

            U2GS_TalkToNpc request = new U2GS_TalkToNpc();
            request.m_code = code;
            Networker.Instance.SendMessage(request);
        }
    }


    void Instance_CinemaPlayEvent(int cinemaid, bool startOrOver)
    {
        mIsCinemaPlaying = startOrOver;
    }

    /// <summary>
    /// Runs every pending step, including the retried buff handler, each time it is called.
    /// </summary>
    public void Refrash()
    {
		ActionSequenceMaster.Instance.Refrash();
        if (mTaskHeap.Count > 0)
        {
            for (int i = 0; i < mTaskHeap.Count; i++)
            {
                mTaskHeap[i].Update();
            }
        }

        if (mActuator != null)
        {
            mActuator.Refrash();
        }

        if (mBuffAddAction != null)
        {
            mBuffAddAction();
        }
    }

    private TaskSys.Task QueryTask(int taskID)
    {
        if (mTaskHeap.Count > 0)
        {
            for (int i = 0; i < mTaskHeap.Count; i++)
            {
                if (mTaskHeap[i].ID == taskID)
                {
                    return mTaskHeap[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Only main-thread tasks replace the current one, and the previous main task is released
    /// first.
    /// </summary>
    private void RefrashMainThread(TaskSys.Task task)
    {
        if (task.TaskType == TaskSys.eTaskType.MainThread)
        {
            if (mCurMainThreadTask != null) mCurMainThreadTask.Release();
            mCurMainThreadTask = task;
        }
    }

    /// <summary>
    /// Only one branch task is kept in the heap at a time. Queued branches are added in arrival
    /// order.
    /// </summary>
    private void PushBranchTask()
    {
        foreach (TaskSys.Task task in mTaskHeap)
        {
            if (task.TaskType == TaskSys.eTaskType.Branch)
            {
                return;
            }
        }

        if (mBranchTaskHeap.Count > 0)
        {
            AddTask(mBranchTaskHeap[0]);
            mBranchTaskHeap.RemoveAt(0);
        }
    }

    /// <summary>
    /// Special tasks do not emit the accept signal. Task 1101 runs immediately once task 1100 has
    /// completed.
    /// </summary>
    private void AddTask(taskInfo taskInfo)
    {
        TaskSys.Task task = new TaskSys.Task(taskInfo);
        mTaskHeap.Add(task);

        RefrashMainThread(task);
        mUIModule.AddTaskUI(task);
        if (task.TaskType != TaskSys.eTaskType.SpecialTask)
        {
            Game.Sig.task.emit_AcceptTask(taskInfo.m_taskID);
        }
        if (youyinshirenTaskIsDone)
        {
            if (taskInfo.m_taskID == 1101)
            {
                if (task != null)
                {
                    task.Execute();
                }
            }
        }
    }

    /// <summary>
    /// Clears the task's completion bit so the task reads as not completed again. For example, id
    /// 65 clears bit 1 of slot 1. Every entry with that slot is cleared.
    /// </summary>
    private void RemoveCompletedTask(taskInfo taskInfo)
    {
        if (mCompletedTask == null || mCompletedTask.Count == 0) return;
        int index = taskInfo.m_taskID / 64;
        int bit = taskInfo.m_taskID % 64;
        for (int i = 0; i < mCompletedTask.Count; ++i)
        {
            if (mCompletedTask[i].m_slot == index)
            {
                mCompletedTask[i].m_value &= ~((UInt64)1 << bit);
            }
        }
    }

}
