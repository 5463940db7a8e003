/*
 * Wraps one quest sent by the server as a taskInfo message and joins it with its Cfgtask config
 * row to derive type, progress, state, display text, colours, sort order and rewards. Work that
 * needs the local player or a loaded scene is queued in delegate fields, and Update runs them each
 * frame until they can finish: deferred start, tracking-tip refresh and spawning of task models
 * and effects. A TaskExecuter, created on the first refresh, does the per-subtype work. Execute,
 * Sumbit, GiveUp, Reset and the ITask members drive it and send messages to the server. Scene
 * signals subscribed in the constructor load, hide or unload the spawned objects, and Release
 * removes the subscriptions, the timer and the objects.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;
using Network;
using TaskSys;
using UnityEngine;

// 数据类
namespace TaskSys
{
    /// <summary>
    /// One client-side quest. Its state comes from the latest taskInfo passed to the constructor,
    /// Refrash or ITask.RefrashNetInfo, and its static text comes from the Cfgtask row with the
    /// same id.
    /// </summary>
    public class Task : ITask
    {
        /// <summary>
        /// Coloured type labels shared by every Task. The constructor fills each one only while it
        /// is still empty, so the locale lookup and colouring run once per process, and
        /// TaskTypeName reads them.
        /// </summary>
        private static string MainThreadStr = "";
        private static string EveryDayStr = "";
        private static string BranchStr = "";
		private static string MarriageStr = "";
        private static string HuntingStr = "";
        private static string FloatingStr = "";
        private static string PoetRequest = "";
        /// <summary>
        /// Shared flag read by the constructor and InitTask. While true, a new Task skips the
        /// deferred start and the automatic Execute. Nothing in this class writes it.
        /// </summary>
        public static bool mIsFirstCreated = true;

        /// <summary>
        /// 任务计时器ID;
        /// </summary>
        int timeID = 0;

        /// <summary>
        /// Set at the end of Release so that a second call, for example from the finalizer after an
        /// explicit Release, returns at once.
        /// </summary>
        bool mIsRelease = false;
        /// <summary>
        /// Set after InitDataModelAndVfx has queued its own load, so the next EnterScene signal
        /// skips a second LoadModelAndVfx. That handler then clears the flag.
        /// </summary>
        bool mInitObjectByConstructor = false;
        /// <summary>
        /// Deferred start, built only when a task arrives after the first batch. Update calls it
        /// every frame, and it clears itself once a local player exists and InitTaskDelay has run.
        /// </summary>
        System.Action mTaskInitAction;
        /// <summary>
        /// Pending tracking-tip refresh from RefrashTipsInfo. Update retries it every frame until a
        /// local player and config are available.
        /// </summary>
        System.Action mTaskTipsAction;
        /// <summary>
        /// Starts as an empty action, so Update's call is harmless until LoadModelAndVfx installs a
        /// real loader. After spawning, that loader sets the field to null.
        /// </summary>
        System.Action mLoadTaskObjAction = () => { };
        TaskExecuter mTaskExecuter;
        /// <summary>
        /// Cfgtask_obj rows resolved from the config's add_obj ids. Each scene entry spawns the
        /// rows whose maps value matches the active scene name.
        /// </summary>
        List<Database.Cfgtask_obj> mTaskObjList = new List<Database.Cfgtask_obj>();
        List<VFXffect> mVfxList = new List<VFXffect>();
        /// <summary>
        /// Each spawned model transform, mapped to whether its name ended in "!" (a movable model).
        /// </summary>
        Dictionary<UnityEngine.Transform, bool> mModelList = new Dictionary<UnityEngine.Transform, bool>();//transform,isCouldBeMove


        int mCurNumber;
        int mMaxNumber;
        int mChapter;
        eTaskState mTaskState;
        eTaskType mTaskType;
        eTaskSubType mTaskSubType;
        Database.Cfgtask mCfgData;
        Network.Messages.taskInfo mNetData;
        List<Database.Cfgitem> mRewards = new List<Database.Cfgitem>();
        /// <summary>
        /// Sorting category, initialised as MainThread and replaced by CalculateSortIndex on every
        /// refresh. The name colour getters switch on it too, so a remapped special task is
        /// coloured like the type it sorts as.
        /// </summary>
        SortIndex mSortIndex = new SortIndex(eTaskType.MainThread);

        /// <summary>
        /// Progress line shown under the name, with its colour. It is either the level-limit
        /// warning in yellow, or the parsed processDesc in green when completed and white
        /// otherwise.
        /// </summary>
        string mDescInfo = "";
        Color mDescInfoColor = Color.white;
        string mDesc = "";
        string mName = "";
        /// <summary>
        /// Format string for the level-limit warning. RefrashTipsInfo fills placeholder 0 with the
        /// config's level_limit.
        /// </summary>
        readonly string LowLevelTips = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.marriage_level);


        /// <summary>
        /// Byte components are divided by 255 to get Unity's 0..1 range, e.g. 215 / 255 ≈ 0.843 for
        /// green.
        /// </summary>
        readonly Color YellowColor = new Color(254.0f / 255.0f, 215.0f / 255.0f, 0.0f / 255.0f);
        readonly Color GreenColor = new Color(127.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f);

        /// <summary>
        /// Hex RGBA pairs for each task type. The solid colour tints the static type label and
        /// GetNameSoildColor, and the side colour is returned by GetNameSideColor, both through
        /// GameUtil.
        /// </summary>
        readonly string MainThread_SoildColor = "a6ff7aff";
        readonly string MainThread_SideColor = "095e00ff";
        readonly string EveryDay_SoildColor = "29caffff";
        readonly string EveryDay_SideColor = "004377ff";
        readonly string Branch_SoildColor = "29caffff";
        readonly string Branch_SideColor = "004377ff";
        readonly string Marriage_SoildColor = "ff76ffff";
        readonly string Marriage_SideColor = "650074ff";
        readonly string Hunting_SoildColor = "29caffff";
        readonly string Hunting_SideColor = "004377ff";
        readonly string FloatingStone_SoildColor = "29caffff";
        readonly string FloatingStone_SideColor = "004377ff";
        readonly string PoetRequest_SoildColor = "29caffff";
        readonly string PoetRequest_SideColor = "004377ff";


        /// <summary>
        /// Resource folders for spawned objects. The name prefix m, n or c picks the monster, NPC
        /// or plain object folder, and a VFX name that contains "/" is resolved from the VFX root
        /// instead of VFX/other/.
        /// </summary>
        readonly string TasObjModelPath = "Prefab/object/";
        readonly string TasObjModelNpcPath = "Prefab/role/npc/";
        readonly string TasObjMOdelMonsterPath = "Prefab/role/monster/";
        readonly string TasObjVfxPath = "VFX/other/";
        readonly string TasObjVfxRootPath = "VFX/";
       

        /// <summary>
        /// Builds the static labels if needed and stores the message. Only when a config row exists
        /// for the id does it run Refrash and, for tasks that arrive later, queue the deferred
        /// start. The scene signals are subscribed whether or not a config row exists.
        /// </summary>
        public Task(Network.Messages.taskInfo data)
        {
            if (string.IsNullOrEmpty(MainThreadStr))
            {
                MainThreadStr = GameUtil.ColourStringForNGUI(MainThread_SoildColor, GetMainTaskTypeName(eTaskType.MainThread));
            }

            if (string.IsNullOrEmpty(EveryDayStr))
            {
                EveryDayStr = GameUtil.ColourStringForNGUI(EveryDay_SoildColor, GetMainTaskTypeName(eTaskType.Everyday));
            }
            if (string.IsNullOrEmpty(BranchStr))
            {
                BranchStr = GameUtil.ColourStringForNGUI(Branch_SoildColor, GetMainTaskTypeName(eTaskType.Branch));
            }
            if (string.IsNullOrEmpty(MarriageStr))
            {
                MarriageStr = GameUtil.ColourStringForNGUI(Marriage_SoildColor, GetMainTaskTypeName(eTaskType.Lovers));
            }
            if (string.IsNullOrEmpty(HuntingStr))
            {
                HuntingStr = GameUtil.ColourStringForNGUI(Hunting_SoildColor, GetMainTaskTypeName(eTaskType.HuntingTask));
            }
            if (string.IsNullOrEmpty(FloatingStr))
            {
                FloatingStr = GameUtil.ColourStringForNGUI(FloatingStone_SoildColor, GetMainTaskTypeName(eTaskType.FloatingStone));
            }
            if (string.IsNullOrEmpty(PoetRequest))
            {
                PoetRequest = GameUtil.ColourStringForNGUI(PoetRequest_SoildColor, GetMainTaskTypeName(eTaskType.PoetRequest));
            }

            mNetData = data;

            // Without a config row every Cfgtask-derived field keeps its default, so the task has
            // no executer and ID reads 0.
            if (Database.Cfgtask.Get(data.m_taskID) != null)
            {
                Refrash(data);
                // 如果不是第一次从服务器拿到任务的话, 则默认提交的是下一个任务
                if (!mIsFirstCreated)
                {
                    // The deferred start runs InitTaskDelay only once GameUtil.GetLocalPlayer
                    // returns a player. Until then the action stays set, and Update retries it
                    // each frame.
                    mTaskInitAction = () =>
                    {
                        if (GameUtil.GetLocalPlayer() != null)
                        {
                            InitTaskDelay(mNetData);

                            mTaskInitAction = null;
                        }
                    };
                }
            }

            // These handlers keep the spawned objects in step with map changes. Release must
            // remove them, because the signals would otherwise keep this task reachable.
            Game.Sig.scene.slot_EnterScene += Scene_slot_EnterScene;
            Game.Sig.scene.slot_RequestChangeMap += Scene_slot_RequestChangeMap;
            Game.Sig.scene.slot_ChangeMap += Scene_slot_ChangeMap;
        }

        /// <summary>
        /// Finalizer fallback. The mIsRelease guard makes it a no-op if Release already ran.
        /// </summary>
        ~Task()
        {
            Release();
        }


        /// <summary>
        /// Maps a task type to its localized label, falling back to text A_4 for types with no
        /// case. With needBracket false the first and last characters are cut off, e.g. a
        /// 6-character text returns its middle 4. The text must therefore be at least 2 characters
        /// long.
        /// </summary>
        public static string GetMainTaskTypeName(eTaskType type, bool needBracket = true)
        {
            Locale.TextDef nameRes = Locale.TextDef.A_4;
            switch (type)
            {
                case eTaskType.MainThread:
                    nameRes = Locale.TextDef.MainThreadStr;
                    break;
                case eTaskType.Branch:
                    nameRes = Locale.TextDef.ElseStr;
                    break;
                case eTaskType.Everyday:
                    nameRes = Locale.TextDef.BranchStr;
                    break;
                case eTaskType.Lovers:
                    nameRes = Locale.TextDef.MarriageStr;
                    break;
				case eTaskType.HuntingTask:
                    nameRes = Locale.TextDef.task_hunt;
                    break;
                case eTaskType.FloatingStone:
                    nameRes = Locale.TextDef.StoneStr;
                    break;
                case eTaskType.PoetRequest:
                    nameRes = Locale.TextDef.poet_request;
                    break;
                default:
                    break;
            }

            string taskTypeName = Singleton<Locale.TextManager>.Instance.GetText(nameRes);

            if (!needBracket)
            {
                taskTypeName = taskTypeName.Substring(1, taskTypeName.Length - 2);
            }

            return taskTypeName;
        }

        /// <summary>
        /// Tears down in order: cancels the pending ExecuteCore timer, unsubscribes scene signals,
        /// releases the executer and unloads spawned objects. A completed hunting task then shows
        /// its rewards. Finally it marks the task released and clears executer run data.
        /// </summary>
        public void Release()
        {
            if (mIsRelease)
            {
                return;
            }

            TimerUtil.RemoveTimeOut(timeID);

            Game.Sig.scene.slot_RequestChangeMap -= Scene_slot_RequestChangeMap;
            Game.Sig.scene.slot_EnterScene -= Scene_slot_EnterScene;
            Game.Sig.scene.slot_ChangeMap -= Scene_slot_ChangeMap;
            if (mTaskExecuter != null)
            {
                mTaskExecuter.Release();
            }

            UnloadModelAndVfx();

            if (mTaskType == eTaskType.HuntingTask)
            {
                if (TaskState == eTaskState.Completed)
                {
                    if (mCfgData.reward_item != null)
                    {
                        // Each reward row is read as [itemId, count] and narrowed to UInt16. The
                        // first reward item picks the life-skill pool shown in the result panel.
                        List<Network.Messages.itemInfo> itemInfos = new List<Network.Messages.itemInfo>();
                        int[][] rewardArr = mCfgData.reward_item;
                        for (int i = 0; i < rewardArr.Length; i++)
                        {
                            Network.Messages.itemInfo real = new Network.Messages.itemInfo();
                            real.m_itemID = (UInt16)rewardArr[i][0];
                            real.m_itemNum = (UInt16)rewardArr[i][1];
                            itemInfos.Add(real);
                        }
                        Database.Cfglifeskill_info info = Database.Cfglifeskill_info.GetByItemId(itemInfos[0].m_itemID);
                        Singleton<LifeSkillManager>.Instance.AddGetItem(itemInfos);
                        LifeSkillResultPanel.Open(LifeSkillType.Hunting, info.poolid);
                    }
                }
            }

            mIsRelease = true;
            ClearRunningData();
        }

        /// <summary>
        /// Per-frame pump in a fixed order: deferred start, executer tick, pending object spawn,
        /// pending tip refresh. Each delegate clears itself once its preconditions hold.
        /// </summary>
        public void Update()
        {
            if (mTaskInitAction != null)
            {
                mTaskInitAction();
            }

            if (mTaskExecuter != null)
            {
                mTaskExecuter.Update();
            }

            if (mLoadTaskObjAction != null)
            {
                mLoadTaskObjAction();
            }

            if (mTaskTipsAction != null)
            {
                mTaskTipsAction();
            }
        }

        /// <summary>
        /// Reloads everything derived from a server message and its config row. A zero maximum is
        /// treated as 1, and the task counts as completed when current progress reaches the
        /// maximum. With cur 3 and max 5 it stays Uncompleted; with cur 5 and max 5 it is
        /// Completed.
        /// </summary>
        public void Refrash(Network.Messages.taskInfo data)
        {
            mNetData = data;

            Database.Cfgtask cfgTask = Database.Cfgtask.Get(data.m_taskID);
            mCfgData = cfgTask;

            mTaskType = (eTaskType)cfgTask.type;
            mTaskSubType = (eTaskSubType)cfgTask.sub_type;
            mName = cfgTask.name;
            mDesc = cfgTask.desc;
            mChapter = cfgTask.chapter;
            mMaxNumber = data.m_maxNumber == 0 ? 1 : data.m_maxNumber;
            mCurNumber = data.m_curNumber;
            // mMaxNumber was already forced to at least 1 above, so this second zero check never
            // changes the comparison.
            mTaskState = (mCurNumber >= (mMaxNumber == 0 ? 1 : mMaxNumber)) ? eTaskState.Completed : eTaskState.Uncompleted;

            RefrashTipsInfo();

            CalculateSortIndex();

            //奖励项
            int[][] rewardArr = cfgTask.reward_item;
            // Every integer in every inner reward array is looked up as an item id, and ids with
            // no Cfgitem row are skipped.
            if (rewardArr != null && rewardArr.Length > 0)
            {
                foreach (var item in rewardArr)
                {
                    if (item != null && item.Length > 0)
                    {
                        foreach (var itemId in item)
                        {
                            Database.Cfgitem cfgItem = Database.Cfgitem.Get(itemId);
                            if (cfgItem != null)
                            {
                                mRewards.Add(cfgItem);
                            }
                        }
                    }
                }
            }

            // The executer is created only on the first refresh and reused afterwards, so a later
            // change of subtype does not replace it.
            if (mTaskExecuter == null)
            {
                mTaskExecuter = TaskExecuter.CreateTaskExecuter(this);
            }

            // On completion the task is registered with the manager, the CompleteTask signal fires
            // with its id, and a cinema configured for trigger 2 starts. An uncompleted Collect
            // task starts its collect executer directly.
            if (TaskState == eTaskState.Completed)
            {
                ((ITaskMangerInternal)TaskManager.Instance).AddCompletedList(this);

                Game.Sig.task.emit_CompleteTask(ID);

                PlayCinema(mCfgData, 2, eCinemaTrigger.TriggerByTaskSysComplete);
            }
            else
            {
                if (TaskSubType == eTaskSubType.Collect)
                {
                    CollectTaskExecuter collectTaskExecuter = mTaskExecuter as CollectTaskExecuter;
                    if (collectTaskExecuter != null)
                    {
                        collectTaskExecuter.ExecuteDirect();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the tip refresh as a closure. It runs at once if a local player already exists;
        /// otherwise Update keeps calling it until a player appears. Besides the progress line, it
        /// re-parses the description and pushes the task to the task UI.
        /// </summary>
        public void RefrashTipsInfo()
        {
            PelnoTra.LocalPlayer lp = GameUtil.GetLocalPlayer();

            //更新任务追踪提示信息
            mTaskTipsAction = () =>
            {
                lp = GameUtil.GetLocalPlayer();
                if (lp != null && mCfgData != null)
                {
                    if (lp.GetProp_Level() < mCfgData.level_limit)
                    {
                        mDescInfo = string.Format(LowLevelTips, mCfgData.level_limit);
                        mDescInfoColor = YellowColor;
                    }
                    else
                    {
                        mDescInfo = string.IsNullOrEmpty(mCfgData.processDesc)
                            ? ""
                            : TaskCfgParse.DescParse(mCfgData, mCfgData.processDesc);

                        mDescInfoColor = TaskState == eTaskState.Completed
                            ? this.GreenColor
                            : Color.white;
                    }

                    mDesc = string.IsNullOrEmpty(mCfgData.desc)
                        ? ""
                        : TaskCfgParse.DescParse(mCfgData, mCfgData.desc);

                    TaskUIModule.Instance().RefrashTaskUI(this);

                    mTaskTipsAction = null;
                }
            };

            if (lp != null)
            {
                mTaskTipsAction();

                // Cleared here as well, because the closure leaves itself set when mCfgData is
                // null even though a player exists.
                mTaskTipsAction = null;
            }
        }


        /// <summary>
        /// Sends a drop request for any task except MainThread tasks, which return without a
        /// message.
        /// </summary>
        public void GiveUp()
        {
            if (mTaskType == eTaskType.MainThread)
            {
                return;
            }

            Network.Messages.U2GS_DropTask msg = new Network.Messages.U2GS_DropTask();
            msg.m_taskID = mCfgData.id;
            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Refuses to submit a RealTimeFight task while the player is on the map in target_conf[0].
        /// Otherwise it marks this as the manager's working task and submits through the executer.
        /// </summary>
        public void Sumbit()
        {
            //如果是战斗类型的任务 并且 当前正在set的正是这个战斗任务  则不让set  服务器需要清除已杀怪属性
            if (TaskSubType == eTaskSubType.RealTimeFight && WorldState.activeScene.mapId == mCfgData.target_conf[0])
            {
                return;
            }

            if (mTaskExecuter != null)
            {
                ((ITaskMangerInternal)TaskManager.Instance).WorkingTask = this;
                mTaskExecuter.Submit();

                if (PelnoTra.LPersistentData.localPlayer != null)
                {
                    PelnoTra.LocalPlayer lp = PelnoTra.LPersistentData.localPlayer;
                    if (lp != null && lp.props != null && lp.props.GetBaseProp<int>(RolebaseAttribute.Level) <= 15)
                    {
                        // Marks submissions by players at level 15 or below with the task id
                        // offset by 400000, e.g. task 1001 logs 401001.
                        PlatformInterface.LogMark((int)mCfgData.id + 400000);
                    }
                }
            }
        }

        public void Complete()
        {
        }

        /// <summary>
        /// Clears the global TaskUtil state unless a system-function executer is in use, then
        /// delays ExecuteCore by 0.5 seconds. The timer id is kept so that Release can cancel the
        /// call.
        /// </summary>
        public void Execute()
        {
            if (!(mTaskExecuter is SystemFuncTaskExecuter))
            {
                TaskUtil.Instance.ClearAllState();
            }

            timeID = TimerUtil.SetTimeOut(0.5f, ExecuteCore);
        }

        /// <summary>
        /// Sends a reset request for any task except Everyday tasks.
        /// </summary>
        public void Reset()
        { 
            if(mTaskType == eTaskType.Everyday)
            {
                return ;
            }

            Network.Messages.U2GS_ResetTask msg = new Network.Messages.U2GS_ResetTask();
            msg.m_taskID = this.ID;
            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// 采用延时初始化
        /// 1.是为了获取玩家信息,
        /// 2.当(一个任务刚提交完一个任务时，会延迟一段时间 所以需要改变任务状态 否侧
        /// 一瞬间切换的任务状态会造成判断错误
        /// </summary>
        /// <param name="data"></param>
        void InitTaskDelay(Network.Messages.taskInfo data)
        {
            // If a trigger-1 cinema starts here for the first time, initialisation waits until
            // CinemaManager invokes TaskBeginAction. If the cinema was already playing, or none is
            // configured, InitTask runs now.
            if (PlayCinema(Database.Cfgtask.Get(data.m_taskID), 1, eCinemaTrigger.TriggerByTaskSysBegin))
            {
                Network.Messages.taskInfo task = data;

                Singleton<CinemaManager>.Instance.TaskBeginAction = () =>
                {
                    InitTask(task);
                };
            }
            else
            {
                InitTask(data);
            }
        }

        /// <summary>
        /// Refreshes from the message, resolves and queues the task objects, and may start the
        /// task. Only MainThread and Everyday tasks that arrive after the first batch auto-execute,
        /// and only when uncompleted, with the tips panel open and auto_pathfind equal to 1.
        /// </summary>
        void InitTask(Network.Messages.taskInfo taskInfo)
        {
            Refrash(taskInfo);

            InitDataModelAndVfx();

            if (!mIsFirstCreated)
            {
                if (TaskType == eTaskType.MainThread
                    || TaskType == eTaskType.Everyday)
                {
                    if (TaskState == eTaskState.Uncompleted
                        && TaskUIModule.Instance().TaskTipsPanelIsOpen()
                        && mCfgData.auto_pathfind == 1)
                    {
                        Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Gate checked before executing. It needs a local player and a level at or above
        /// level_limit; below the limit it opens the level-up page of ImproveForcePanel instead.
        /// Task 3001 also needs marriage info with a non-zero id, and shows the marriage_issingle
        /// prompt otherwise.
        /// </summary>
        bool ExecuteConditional()
        {
            PelnoTra.LocalPlayer lp = GameUtil.GetLocalPlayer();
            if (lp == null)
            {
                return false;
            }

            if (lp.GetProp_Level() < mCfgData.level_limit)
            {
                ImproveFoece.ImproveForcePanel.OpenOtherPanel(TMenuType.ImproveForcePanel, (int)(ImproveFoece.ImproveIndex.Up_Level));
                return false;
            }
            int taskID = ID;

            if (taskID == 3001)
            {
                bool result = true;
                if (Singleton<NewMarriageManager>.Instance.marrigaeInfo == null ||
                    Singleton<NewMarriageManager>.Instance.marrigaeInfo.m_id == 0)
                {
                    result = false;
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.marriage_issingle));
                }
                return result;
            }

            return true;
        }

        /// <summary>
        /// Runs when the Execute timer fires. It makes this the working task, stops any ongoing
        /// movement and action sequences, checks ExecuteConditional, and then executes an
        /// uncompleted task or submits a completed one.
        /// </summary>
        void ExecuteCore()
        {
			if(this == null)
			{
				return;
			}
			
            ((ITaskMangerInternal)TaskManager.Instance).WorkingTask = this;

            if (PelnoTra.LPersistentData.backboard != null)
            {
                PelnoTra.LPersistentData.backboard.Erase_ContinueMoveToTarget();
                PelnoTra.LPersistentData.backboard.Erase_MoveTo();
                PelnoTra.LPersistentData.backboard.controller.StopAction();
            }
            ActionSequenceMaster.Instance.Clear("");

            if (!ExecuteConditional())
            {
                return;
            }

            if (TaskState != eTaskState.Completed)
            {
                if (mTaskExecuter != null)
                {
                    mTaskExecuter.Execute();
                }
            }
            else
            {
                Sumbit();
            }

        }

        /// <summary>
        /// Submits without player input only when the task is completed and its config has
        /// auto_submit set to 1. ITask.RefrashNetInfo calls it when given a null message.
        /// </summary>
        void AutoSubmit()
        {
            if (mTaskState == eTaskState.Completed
                 && mCfgData.auto_submit == 1)
            {
                Sumbit();
            }
        }

        /// <summary>
        /// Runs only for tasks held in the manager's task heap. It resolves each add_obj id to a
        /// Cfgtask_obj row, dropping unknown ids, queues the spawn, and sets the flag so the next
        /// EnterScene does not queue it again.
        /// </summary>
        void InitDataModelAndVfx()
        {
            if (!((ITaskMangerInternal)TaskManager.Instance).ExistInTaskHeap(this))
            {
                return;
            }

            int[] taskObjIDs = mCfgData.add_obj;

            if (taskObjIDs == null)
            {
                return;
            }

            if (taskObjIDs.Length == 0)
            {
                return;
            }

            foreach (int taskObjID in taskObjIDs)
            {
                Database.Cfgtask_obj cfgtask_obj = Database.Cfgtask_obj.Get(taskObjID);
                if (cfgtask_obj != null)
                {
                    mTaskObjList.Add(cfgtask_obj);
                }
            }

            LoadModelAndVfx();

            mInitObjectByConstructor = true;
        }

        void LoadModelAndVfx()
        {
            if (!((ITaskMangerInternal)TaskManager.Instance).ExistInTaskHeap(this))
            {
                return;
            }

            // The queued loader returns without clearing itself while there is no active scene or
            // local player, so Update retries it. Once both exist it spawns the matching objects a
            // single time and clears itself.
            mLoadTaskObjAction = () =>
            {
                if (WorldState.activeScene == null)
                    return;

                if (GameUtil.GetLocalPlayer() == null)
                    return;

                foreach (Database.Cfgtask_obj cfg in mTaskObjList)
                {
                    if (WorldState.activeScene.name == cfg.maps && cfg.location != null && cfg.rotate != null)
                    {
                        if (cfg.location.Length == 3 || cfg.rotate.Length == 3 || cfg.scale.Length == 3)
                        {
                            CreateSingleModelAndVfx(cfg.type,
                                cfg.name,
                                new Vector3(cfg.location[0], cfg.location[1], cfg.location[2]),
                                new Vector3(cfg.rotate[0], cfg.rotate[1], cfg.rotate[2]),
                                new Vector3(cfg.scale[0], cfg.scale[1], cfg.scale[2]));

                            // An attached object is placed at the parent's location plus
                            // attachOffset, or with no offset when the offset is not three values,
                            // but it uses its own rotate and scale.
                            if (cfg.attach != 0)
                            {
                                Database.Cfgtask_obj cfgAttach = Database.Cfgtask_obj.Get(cfg.attach);
                                if (cfgAttach != null)
                                {
                                    Vector3 offset = Vector3.zero;
                                    if (cfg.attachOffset != null && cfg.attachOffset.Length == 3)
                                    {
                                        offset = new Vector3(cfg.attachOffset[0], cfg.attachOffset[1], cfg.attachOffset[2]);
                                    }

                                    CreateSingleModelAndVfx(cfgAttach.type, cfgAttach.name,
                                        new Vector3(cfg.location[0], cfg.location[1], cfg.location[2]) + offset,
                                        new Vector3(cfgAttach.rotate[0], cfgAttach.rotate[1], cfgAttach.rotate[2]),
                                        new Vector3(cfgAttach.scale[0], cfgAttach.scale[1], cfgAttach.scale[2]));
                                }
                            }
                        }
                    }
                }

                mLoadTaskObjAction = null;
            };
        }

        /// <summary>
        /// Spawns one config object. Type 1 is a model whose name must look like prefix%rest with
        /// prefix m, n or c; type 2 is an effect. Any other type does nothing. For example
        /// "n%guard!" loads Prefab/role/npc/guard as an animated, movable model.
        /// </summary>
        void CreateSingleModelAndVfx(int type, string name, Vector3 location, Vector3 rotate, Vector3 scale)
        {
            if (type == 1)
            {
                if (!Regex.IsMatch(name, "^(m|n|c)%\\S+"))
                {
                    return;
                }

                string path = TasObjModelPath;
                bool isAnimationObject = false;
                bool isCouldBeMove = false;
                if (name[0] == 'm')
                {
                    path = TasObjMOdelMonsterPath;
                }
                else if (name[0] == 'n')
                {
                    path = TasObjModelNpcPath;
                }
                else if (name[0] == 'c')
                {
                    path = TasObjModelPath;
                }

                // Monster and NPC models get their idle animation looped in the load callback;
                // plain objects do not.
                isAnimationObject = name[0] == 'm' || name[0] == 'n';

                name = Regex.Replace(name, "^(m|n|c)%", "");

                if (Regex.IsMatch(name, "!$"))
                {
                    isCouldBeMove = true;
                    name = Regex.Replace(name, "!$", "");
                }

                Res.ResManager.Instance.LoadAssetsFromPool(path + name, GameObjectPool.rolePool, (transObj, retPath, arr) =>
                {

                    Transform objTrans = transObj;
                    if (objTrans != null)
                    {
                        Transform trans = objTrans;
                        UnityUtils.SetLayerRecursively(trans, PelroTo.LayerUtils.SceneObject, true);
                        trans.position = location;
                        trans.eulerAngles = rotate;
                        trans.localScale = scale;

                        // Once the model is placed it is recorded, so that scene changes,
                        // RotateObjectToLP and Release can reach it.
                        mModelList.Add(objTrans, isCouldBeMove);

                        if (isAnimationObject)
                        {
                            UnityEngine.Animation anim = trans.GetComponentInChildren<UnityEngine.Animation>();
                            if (anim != null)
                            {
                                PelnoTra.RoleLoader.SetNormalShader(trans);

                                anim.wrapMode = UnityEngine.WrapMode.Loop;
                                anim.Play("idle");
                            }
                        }
                    }
                });
            }
            else if (type == 2)
            {
                // The effect is placed in the load callback, and a null result is dropped without
                // being recorded.
                VFXffect vfx = null;

                Vector3 vfxLocation = location;
                Vector3 vfxRotate = rotate;
                Vector3 vfxScale = scale;

                string path = TasObjVfxPath;

                if (name.Contains("/"))
                {
                    path = TasObjVfxRootPath;
                }

                Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>(path + name, false, (_vfx, arrObj) =>
                {
                    if (_vfx == null)
                    {
                        return; //VFX加载失败
                    }

                    vfx = _vfx;
                    UnityUtils.SetLayerRecursively(_vfx.transform, PelroTo.LayerUtils.SceneObject, true);
                    vfx.transform.position = vfxLocation;
                    vfx.transform.eulerAngles = vfxRotate;
                    vfx.transform.localScale = vfxScale;

                    mVfxList.Add(vfx);
                });
            }
        }

        /// <summary>
        /// Returns every recorded model and effect to its loader and empties both lists. It also
        /// clears the constructor-init flag, so the next EnterScene reloads the objects.
        /// </summary>
        void UnloadModelAndVfx()
        {
            mInitObjectByConstructor = false;

            if (mModelList.Count > 0)
            {
                foreach (KeyValuePair<Transform, bool> pair in mModelList)
                {
                    PelroTo.GameAssetsLoader.Unload(pair.Key);
                }

                mModelList.Clear();
            }

            if (mVfxList.Count > 0)
            {
                foreach (VFXffect vfx in mVfxList)
                {
                    if (vfx != null)
                    {
                        Singleton<PelroTo.VFXManager>.Instance.Unload(vfx);
                    }
                }

                mVfxList.Clear();
            }
        }

        /// <summary>
        /// The config's animation is read as [trigger, cinemaId]; trigger 1 is used at task start
        /// and 2 at completion. If the trigger matches and the id is non-zero, the cinema is
        /// played, and the result is true only if it was not already playing. Tasks outside the
        /// task heap never play one.
        /// </summary>
        bool PlayCinema(Database.Cfgtask cfg, int trigger, eCinemaTrigger type)
        {
            if (!((ITaskMangerInternal)TaskManager.Instance).ExistInTaskHeap(this))
            {
                return false;
            }

            if (cfg.animation != null &&
                cfg.animation.Length == 2 &&
                cfg.animation[0] == trigger &&
                cfg.animation[1] != 0)
            {
                bool newPlay = !Singleton<CinemaManager>.Instance.IsPlayThis(cfg.animation[1]);

                Singleton<CinemaManager>.Instance.PlayCinema(cfg.animation[1], type, null);
                return newPlay;
            }

            return false;
        }

        /// <summary>
        /// Sorts by config type, except that special task 3001 sorts as Lovers and 1501 as
        /// Everyday, matching the labels chosen in TaskTypeName.
        /// </summary>
        void CalculateSortIndex()
        {
            eTaskType TaskType = (eTaskType)mCfgData.type;

            mSortIndex.SetSortID(TaskType);
            if (TaskType == eTaskType.SpecialTask)
            {
                if (mCfgData.id == 3001)
                    mSortIndex.SetSortID(eTaskType.Lovers);
                else if (mCfgData.id == 1501)
                    mSortIndex.SetSortID(eTaskType.Everyday);
            }
        }

        /// <summary>
        /// Loads the task objects on entering a scene unless InitDataModelAndVfx has just queued
        /// them, and clears that flag so that later entries always reload.
        /// </summary>
        void Scene_slot_EnterScene(int mapid)
        {
            if (!mInitObjectByConstructor)
            {
                LoadModelAndVfx();
            }

            mInitObjectByConstructor = false;
        }

        /// <summary>
        /// Objects are unloaded as soon as a map change is requested, before the new scene loads.
        /// </summary>
        void Scene_slot_RequestChangeMap(string name)
        {
            UnloadModelAndVfx();
        }

        /// <summary>
        /// Shows objects only when the new map is the task's configured map and hides them
        /// otherwise. When the maps match, the objects are unloaded and the flag cleared, so the
        /// following EnterScene spawns fresh ones.
        /// </summary>
        void Scene_slot_ChangeMap(Database.Cfgmapsetting map)
        {
            if (mCfgData == null)
            {
                return;
            }

            Database.Cfgmapsetting currentMap = Database.Cfgmapsetting.Get(mCfgData.maps);
            if (currentMap == null)
            {
                return;
            }

            bool state = currentMap.id == map.id ? true : false;

            //隐藏显示模型
            if (mModelList.Count > 0)
            {
                foreach (KeyValuePair<Transform, bool> pair in mModelList)
                {
                    pair.Key.gameObject.SetActive(state);
                }
            }

            if (mVfxList.Count > 0)
            {
                foreach (VFXffect vfx in mVfxList)
                {
                    vfx.gameObject.SetActive(state);
                }
            }

            if (state)
            {
                UnloadModelAndVfx();
                mInitObjectByConstructor = false;
            }
        }

        #region ITask

        Network.Messages.taskInfo ITask.TaskNetInfo()
        {
            return mNetData;
        }

        Database.Cfgtask ITask.TaskLocalInfo()
        {
            return mCfgData;
        }

        /// <summary>
        /// 如果网络消息为空, 则尝试自动提交
        /// </summary>
        /// <param name="netInfo"></param>
        void ITask.RefrashNetInfo(Network.Messages.taskInfo netInfo)
        {
            // A non-null message refreshes state, tips and UI.
            if (netInfo != null)
            {
                this.Refrash(netInfo);
                this.RefrashTipsInfo();

                TaskUIModule.Instance().RefrashTaskUI(this);

                return;
            }

            AutoSubmit();
        }

        eTaskState ITask.TaskState()
        {
            return mTaskState;
        }

        /// <summary>
        /// Does nothing until the task is completed. When submit_task_npc is set, the NPC with that
        /// id is looked up among the world's entities and its code is sent; if the NPC is missing,
        /// or no submit NPC is configured, code 0 is sent.
        /// </summary>
        void ITask.SubmitTask()
        {
            if (TaskState != eTaskState.Completed)
            {
                return;
            }
            if (mCfgData.submit_task_npc != 0)
            {
                List<PelnoTra.Npc> npcList = GameUtil.GetEntitiesFromWorldState<PelnoTra.Npc>();
                if (npcList != null)
                {
                    PelnoTra.Npc agent = npcList.Find(npc => npc.id == mCfgData.submit_task_npc);
                    if (agent != null)
                    {
                        Network.Messages.U2GS_SumbitTask msg = new Network.Messages.U2GS_SumbitTask();
                        msg.m_taskID = mCfgData.id;
                        msg.m_code = agent.code;
                        Networker.Instance.SendMessage(msg);
                    }
                    else
                    {
                        Network.Messages.U2GS_SumbitTask msg = new Network.Messages.U2GS_SumbitTask();
                        msg.m_taskID = mCfgData.id;
                        msg.m_code = 0;
                        Networker.Instance.SendMessage(msg);
                    }
                }
                else
                {
                    Network.Messages.U2GS_SumbitTask msg = new Network.Messages.U2GS_SumbitTask();
                    msg.m_taskID = mCfgData.id;
                    msg.m_code = 0;
                    Networker.Instance.SendMessage(msg);
                }
            }
            else
            {

                Network.Messages.U2GS_SumbitTask msg = new Network.Messages.U2GS_SumbitTask();
                msg.m_taskID = mCfgData.id;
                msg.m_code = 0;
                Networker.Instance.SendMessage(msg);
            }

            if (TaskState == eTaskState.Completed)
            {
                // 这一句要放在S2U消息之后，否则taskDataset找不到自己，添加失败
                ((ITaskMangerInternal)TaskManager.Instance).AddCompletedList(this);
            }


        }

        /// <summary>
        /// Turns every spawned model to face the local player, and does nothing when there is no
        /// player.
        /// </summary>
        void ITask.RotateObjectToLP()
        {
            PelnoTra.LocalPlayer lp = GameUtil.GetLocalPlayer();
            if (lp == null)
            {
                return;
            }

            if (mModelList.Count > 0)
            {
                foreach (KeyValuePair<Transform, bool> pair in mModelList)
                {
                    Transform objTransform = pair.Key;
                    objTransform.LookAt(lp.transform);
                }
            }
        }
        #endregion

        #region Tips

        /// <summary>
        /// Picks the cached coloured label for the task type that Name prefixes. Special tasks 1501
        /// and 3001 borrow the Everyday and Marriage labels, other special tasks get an empty
        /// label, and unknown types get an empty string.
        /// </summary>
        string TaskTypeName()
        {
            string typeName = "";
            switch (mTaskType)
            {
                case eTaskType.MainThread:
                    typeName = MainThreadStr;
                    break;
                case eTaskType.Everyday:
                    typeName = EveryDayStr;
                    break;
                case eTaskType.Branch:
                    typeName = BranchStr;
                    break;
                case eTaskType.SpecialTask:
                    typeName = "";
                    switch (mCfgData.id)
                    {
                        case 1501:
                            typeName = EveryDayStr;
                            break;
                        case 3001:
                            typeName = MarriageStr;
                            break;
                    }
                    break;
                case eTaskType.Lovers:
                    typeName = MarriageStr;
                    break;
				case eTaskType.HuntingTask:
                    typeName = HuntingStr;
                    break;
                case eTaskType.FloatingStone:
                    typeName = FloatingStr;
                    break;
                case eTaskType.PoetRequest:
                    typeName = PoetRequest;
                    break;
                default:
                    break;
            }

            return typeName;
        }
        #endregion

        /// <summary>
        /// False when no executer exists, for example when the config row was missing at
        /// construction.
        /// </summary>
        public bool IsWorking()
        {
            if (mTaskExecuter != null)
            {
                return mTaskExecuter.IsWorking;
            }
            return false;
        }

        /// <summary>
        /// 清除任务执行过程缓存数据
        /// </summary>
        public void ClearRunningData()
        {
            // Executer run data is cleared only when a scene is active and its map type is Map, or
            // when the map has no settings row.
            if(WorldState.activeScene == null)
            {
                return;
            }

            Database.Cfgmapsetting mapset = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);

            if(mapset != null)
            {
                if(mapset.GetMapType() !=  Database.TMapType.Map)
                {
                    return ;
                }
            }
            
            if (mTaskExecuter != null)
            {
                mTaskExecuter.ClearRunningData();
            }
        }

        public eTaskType TaskType
        {
            get { return mTaskType; }
        }

        public eTaskSubType TaskSubType
        {
            get { return mTaskSubType; }
        }

        public eTaskState TaskState
        {
            get { return mTaskState; }
        }



        /// <summary>
        /// The coloured type label followed by the config name.
        /// </summary>
        public string Name
        {
            get { return TaskTypeName() + mName; }
        }

        public string Desc
        {
            get { return mDesc; }
        }

        public string ProcessInfo
        {
            get { return mDescInfo; }
        }

        public Color ProcessInfoColor
        {
            get { return mDescInfoColor; }
        }

        /// <summary>
        /// This always returns an empty string; the numeric chapter is available through ChapterID.
        /// </summary>
        public string Chapter
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Switches on the sort category, not the config type, so special tasks 3001 and 1501 get
        /// the Lovers and Everyday colours. Other categories fall back to white.
        /// </summary>
        public Color GetNameSideColor()
        {
            switch (this.SortIndex.taskType)
            {
                case eTaskType.MainThread:
                    return GameUtil.HexToColor(MainThread_SideColor);
                case eTaskType.Branch:
                    return GameUtil.HexToColor(Branch_SideColor);
                case eTaskType.Everyday:
                    return GameUtil.HexToColor(EveryDay_SideColor);
                case eTaskType.Lovers:
                    return GameUtil.HexToColor(Marriage_SideColor);
                case eTaskType.HuntingTask:
                    return GameUtil.HexToColor(Hunting_SideColor);
                case eTaskType.FloatingStone:
                    return GameUtil.HexToColor(FloatingStone_SideColor);
                case eTaskType.PoetRequest:
                    return GameUtil.HexToColor(PoetRequest_SideColor);
                default:
                    return Color.white;
            }
        }

        public Color GetNameSoildColor()
        {
            switch (mSortIndex.taskType)
            {
                case eTaskType.MainThread:
                    return GameUtil.HexToColor(MainThread_SoildColor);
                case eTaskType.Branch:
                    return GameUtil.HexToColor(Branch_SoildColor);
                case eTaskType.Everyday:
                    return GameUtil.HexToColor(EveryDay_SoildColor);
                case eTaskType.Lovers:
                    return GameUtil.HexToColor(Marriage_SoildColor);
                case eTaskType.HuntingTask:
                    return GameUtil.HexToColor(Hunting_SoildColor);
                case eTaskType.FloatingStone:
                    return GameUtil.HexToColor(FloatingStone_SoildColor);
                case eTaskType.PoetRequest:
                    return GameUtil.HexToColor(PoetRequest_SoildColor);
                default:
                    return Color.white;
            }
        }

        public int ChapterID
        {
            get
            {
                if (mCfgData != null)
                {
                    return mCfgData.chapter;
                }

                return 0;
            }
        }

        /// <summary>
        /// Zero when no config row was found for the server's task id.
        /// </summary>
        public int ID
        {
            get
            {
                if (mCfgData != null)
                {
                    return mCfgData.id;
                }

                return 0;
            }
        }

        /// <summary>
        /// Current progress divided by the maximum, treating a zero maximum as 1, e.g. 3 of 5 gives
        /// 0.6.
        /// </summary>
        public float RateOfProcess
        {
            get { return (float)mCurNumber / (float)(mMaxNumber == 0 ? 1 : mMaxNumber); }
        }

        /// <summary>
        /// Progress as "current/max", e.g. "3/5", with a zero maximum shown as 1.
        /// </summary>
        public string RateOfProcessStr
        {
            get { return mCurNumber + "/" + (mMaxNumber == 0 ? 1 : mMaxNumber); }
        }

        List<Database.Cfgitem>.Enumerator Rewards
        {
            get { return mRewards.GetEnumerator(); }
        }

        public SortIndex SortIndex
        {
            get { return mSortIndex; }
        }

        /// <summary>
        /// Read straight from the config row, so it needs mCfgData to be set.
        /// </summary>
        public int Star
        {
            get { return mCfgData.task_star; }
        }
    }
}
