/*
 * Builds and drives a task window with a left column of category toggles, each holding one
 * sub-toggle per task. The right side shows either a normal task's text, rewards and action
 * button, or a looping guild-style task's stars, rewards and operation buttons. The static Open
 * stores the task and category to select in static fields, so the instance reads them when it
 * starts even if it was created by that same call. After resources load, the panel caches its
 * child widgets and subscribes to accept, complete and refresh events; each event runs
 * Updatepanel, which may rebuild the toggle tree and reselect. A sub-toggle's parameter type, Task
 * or sGuildTaskState, decides which right-side layout is filled, and OnPreDestroy undoes the
 * subscriptions and the refresh timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Database;
using Daily;
using Locale;
using UnityEngine;

namespace TaskSys
{
    /// <summary>
    /// Both main-task and guild loop-task details live in one panel; the two right-side roots are
    /// switched active so only one layout shows at a time.
    /// </summary>
    public class TaskPanel : MaximizeBasePanel
    {
        /// <summary>
        /// Template that CreatGlodClone copies for each currency, experience or special reward; it
        /// must have an "Icon" UISprite child and a "Count" UILabel child.
        /// </summary>
        private Transform m_GlodClone;
        /// <summary>
        /// Right-side roots under "Switch"; UpdateRPanel and UpdateGuildRPanel set the main and
        /// guild roots active opposite to each other.
        /// </summary>
        private Transform m_mainTaskTog, m_GuideTaskTog, m_GuildTaskTog;
        /// <summary>
        /// Category toggle and sub-toggle that CreateDynamicToggle marked as holding the current
        /// task; OnChangeSelect clicks them when the main-thread category is requested.
        /// </summary>
        private Transform m_FristOPenMain, m_FristOPenSub;
        private UILabel m_mainTask_Name, m_mainTask_Target, m_mainTask_Doc;
        private UIGrid m_mainItemGrid, m_mainGlodGrid;
        private UIEventListener m_mainBtn;
        private UILabel m_mainBtnLab;
        private UIProgressBar m_GuildTaskBar;
        private Transform m_TopRewardRoot;
        /// <summary>
        /// Star instances made for the shown guild task, kept so the next refresh can take them out
        /// of the grid and destroy them before new ones are added.
        /// </summary>
        private List<GameObject> mStarList = new List<GameObject>();
        private List<GameObject> mRewardList = new List<GameObject>();
        private UIEventListener m_RefrashBtn;
        private UIEventListener m_LevelUpBtn;
        private UIEventListener m_OneKeyLevelUpBtn;
        private UIEventListener m_GiveUpBtn;
        private UIEventListener m_AutoMoveBtn;
        private UIGrid m_RewardItemGrid;
        private UILabel m_HonorLab;
        private Transform m_HonorRoot;
        private GameObject m_StarTem;
        private UILabel m_TaskTarget;
        private UILabel m_TaskContent;
        private UISprite m_TaskStatus;



        /// <summary>
        /// Shown only when the guild manager allows a loop-task claim for a task still in the Doing
        /// state; hidden again at the start of every guild refresh.
        /// </summary>
        private GameObject m_donateObj;//捐献
        private GameObject m_donateGetBtn;
        private UILabel  m_donateGetCount;

        /// <summary>
        /// Same object as TaskManager.Instance, seen through the internal interface; event hookup
        /// and every refresh go through it.
        /// </summary>
        private ITaskMangerInternal m_TaskManager;


        /// <summary>
        /// Clears the manager's running-task data, then stores the task and category in the static
        /// fields before opening or re-showing the scene. This order matters because OnStart and
        /// Updatepanel read those statics. An existing panel is only set active again, so its
        /// toggle tree is not rebuilt here.
        /// </summary>
        public static TaskPanel Open(Task mainThreadTask, int taskType = (int) eTaskType.MainThread)
        {
            TaskManager.GetInstance().ClearTaskRunningData();
            var taskPanel = UIManager.Instance.FindUISceneByType<TaskPanel>(true);
            m_currentTask = mainThreadTask;
            m_taskType = taskType;

            if (taskPanel == null)
            {
                
                taskPanel = UIManager.Instance.OpenScene<TaskPanel>("UI/Panel/Task/TaskPanel");
            }
            else
            {
                taskPanel.gameObject.SetActive(true);
                
                
            }

            return taskPanel;
            

        }

        /// <summary>
        /// Looks up the panel without opening one; returns null when none is found.
        /// </summary>
        public static TaskPanel GetExistingTaskPanel()
        {
            return UIManager.Instance.FindUISceneByType<TaskPanel>(true);
        }

        /// <summary>
        /// Closes the panel through the UI manager only if one is found; does nothing otherwise.
        /// </summary>
        public static void Close()
        {
            var taskPanel = UIManager.Instance.FindUISceneByType<TaskPanel>(false);
            if (taskPanel != null)
            {
                UIManager.Instance.CloseScene(taskPanel);
            }

        }


        /// <summary>
        /// Static so Open can set it before an instance exists; sub-toggle clicks, Updatepanel and
        /// CreateDynamicToggle also replace it, and every instance shares it.
        /// </summary>
        static private Task m_currentTask;

        /// <summary>
        /// Category requested by Open, stored as the int value of eTaskType; OnChangeSelect
        /// compares it with toggle names, which CreateDynamicToggle sets to the same int.
        /// </summary>
        static private int m_taskType;


        /// <summary>
        /// Player career, read once when resources load; UpdateMainTaskPanel uses it to keep only
        /// the reward equipment meant for this career group.
        /// </summary>
        private uint m_career;
        
        /// <summary>
        /// Player level, read once when resources load; RefrashTopReward uses it as the key for the
        /// daily-task config row.
        /// </summary>
        private int m_level;
        
        //刷新CD控制
        private bool m_RefrashCD = false;

        //日常任务
        private Dictionary<eTaskType, List<Task>> m_taskDic = new Dictionary<eTaskType, List<Task>>();

        /// <summary>
        /// Set by Updatepanel when the event's task ID is the current task's ID; only then is the
        /// whole toggle tree rebuilt.
        /// </summary>
        private bool needUpdatePanel = false;

        /// <summary>
        /// Handle of the latest refresh-cooldown timer; OnPreDestroy removes it. Only the most
        /// recent handle is kept.
        /// </summary>
        private int timeID;
        #region UI初始化

        /// <summary>
        /// Reports this panel to the UI manager as a normal scene.
        /// </summary>
        public override UISceneType sceneType
        {
            get { return UISceneType.Normal; }
        }

        /// <summary>
        /// m_TaskManager is assigned before the base call, so it is already set while the base
        /// class does its loading work.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            m_TaskManager = (ITaskMangerInternal) TaskManager.Instance;
            base.OnUIResLoaded();

            // Reward template looked up by name under the panel offset; the three Switch roots
            // below must exist, because every later lookup hangs off them.
            m_GlodClone = m_panelOffset.FindChild("GoldClone");

            m_mainTaskTog = m_panelOffset.FindChild("Switch/Main");
            m_GuideTaskTog = m_panelOffset.FindChild("Switch/Guide");
            m_GuildTaskTog = m_panelOffset.FindChild("Switch/Guild");

            // Widgets of the normal-task layout, which UpdateMainTaskPanel fills on each
            // selection.
            m_mainTask_Name = m_mainTaskTog.transform.FindChild("TaskTitle").GetComponent<UILabel>();
            m_mainTask_Target = m_mainTaskTog.transform.FindChild("TaskTarget").GetComponent<UILabel>();
            m_mainTask_Doc = m_mainTaskTog.transform.FindChild("TaskDoc").GetComponent<UILabel>();
            m_mainItemGrid = m_mainTaskTog.transform.FindChild("ItemGird").GetComponent<UIGrid>();
            m_mainGlodGrid = m_mainTaskTog.transform.FindChild("Gold/GoldGrid").GetComponent<UIGrid>();
            m_mainBtn = UIEventListener.Get(m_mainTaskTog.transform.FindChild("GetBtn").gameObject);
            m_mainBtnLab = m_mainTaskTog.transform.FindChild("GetBtn/Lab").GetComponent<UILabel>();
            

            // Progress bar and top reward slots of the guild layout; RefrashTopUI fills them.
            m_GuildTaskBar = m_GuildTaskTog.transform.FindChild("RightHead/Progress").GetComponent<UIProgressBar>();
            m_TopRewardRoot = m_GuildTaskTog.transform.FindChild("RightHead/RewardTen/Rewards");
            


            //公会任务
            m_RefrashBtn = UIEventListener.Get(m_GuildTaskTog.transform.FindChild("RightBottom/TaskContent/refrashBtn").gameObject);
            // Buttons of the guild layout; their onClick handlers are replaced each time
            // RefrashBelowUI runs for a selected task.
            m_LevelUpBtn = UIEventListener.Get(m_GuildTaskTog.transform.FindChild("RightBottom/TaskContent/levelUpBtn").gameObject);
            m_OneKeyLevelUpBtn = UIEventListener.Get(m_GuildTaskTog.transform.FindChild("RightBottom/TaskContent/OneKeylevelUpBtn").gameObject);
            m_GiveUpBtn = UIEventListener.Get(m_GuildTaskTog.transform.FindChild("Below/giveUpbtn").gameObject);
            m_AutoMoveBtn = UIEventListener.Get(m_GuildTaskTog.transform.FindChild("Below/autoMovebtn").gameObject);
            m_RewardItemGrid = m_GuildTaskTog.transform.FindChild("RightBottom/TaskContent/reward/GoldGrid").GetComponent<UIGrid>();
            

            
            // m_StarTem is the "item" child under the honor list; RefrashBelowUI clones it once
            // per star.
            m_HonorRoot = GameUtil.GetComponent<Transform>(m_GuildTaskTog, "RightBottom/TaskContent/honor/itemList");
            m_HonorLab = GameUtil.GetComponent<UILabel>(m_GuildTaskTog, "RightBottom/TaskContent/honor");
            m_StarTem = GameUtil.GetComponent<Transform>(m_HonorRoot,"item").gameObject;
            m_TaskTarget = GameUtil.GetComponent<UILabel>(m_GuildTaskTog, "RightBottom/TaskContent/Target");
            m_TaskContent = GameUtil.GetComponent<UILabel>(m_GuildTaskTog, "RightBottom/TaskContent/TaskContent");
            m_TaskStatus = GameUtil.GetComponent<UISprite>(m_GuildTaskTog, "RightBottom/TaskContent/status");




            // Donate tip block, claim button and remaining-count label, all found under the guild
            // task content.
            m_donateObj = m_GuildTaskTog.Find("RightBottom/TaskContent/donateTips").gameObject;
            m_donateGetBtn = m_GuildTaskTog.Find("RightBottom/TaskContent/donateTips/getBtn").gameObject;
            m_donateGetCount = m_GuildTaskTog.Find("RightBottom/TaskContent/donateTips/count").GetComponent<UILabel>();


            //获取角色当前等级和职业
            m_career = PelnoTra.LPersistentData.props.GetBaseProp<uint>(RolebaseAttribute.Career);
            // Values come from the persistent player props at load time and are not read again by
            // this class.
            m_level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            //关闭按钮
            UIEventListener.Get(m_panelOffset.FindChild("Bg/Close").gameObject).onClick += go =>
            {
                // The close handler looks the panel up by type and closes it through the UI
                // manager, the same way the static Close does.
                var taskPanel = UIManager.Instance.FindUISceneByType<TaskPanel>(false);
                if (taskPanel != null)
                {
                    UIManager.Instance.CloseScene(taskPanel);
                }
            };


            // Event hookup comes last, after every widget reference it will touch has been cached.
            InitHandle();
        }

        /// <summary>
        /// The same handler goes onto three events; UnInitHandle removes all three, so a destroyed
        /// panel is not called back.
        /// </summary>
        void InitHandle()
        {
            Game.Sig.task.slot_AcceptTask += Updatepanel;
            Game.Sig.task.slot_CompleteTask += Updatepanel;
            m_TaskManager.RefrashTaskEvent += Updatepanel;
        }


        /// <summary>
        /// The manager's refresh event is detached only while TaskManager.Instance is not null.
        /// </summary>
        void UnInitHandle()
        {
            Game.Sig.task.slot_AcceptTask -= Updatepanel;
            Game.Sig.task.slot_CompleteTask -= Updatepanel;
            if (TaskManager.Instance!=null)
            {
                m_TaskManager.RefrashTaskEvent -= Updatepanel;
            }
        }

        /// <summary>
        /// Applies the category and task stored by Open, then lifts the toggle list's panel depth
        /// to 9.
        /// </summary>
        protected override void OnStart()
        {
            OnChangeSelect();
            m_mainToggleList.GetComponent<UIPanel>().depth = 9;
        }

        /// <summary>
        /// For the main-thread category, clicks the category toggle and sub-toggle marked by
        /// CreateDynamicToggle. For any other category, it clicks the category toggle whose name
        /// equals m_taskType. If nothing matches, nothing is clicked.
        /// </summary>
        private void OnChangeSelect()
        {
            if (m_taskType == (int) eTaskType.MainThread)
            {
                if (m_FristOPenMain!=null)
                {
                    OnClick_MainToggle(m_FristOPenMain.gameObject);
                }
                if (m_FristOPenSub!=null)
                {
                    OnClick_SubToggle(m_FristOPenSub.gameObject);
                }

            }
            else
            {
                GameObject obj = null;
                // Finds the first child whose name is the category number; for example, m_taskType
                // 5 matches a toggle named "5".
                for (int i = 0; i < m_mainToggleList.childCount; i++)
                {
                    if (m_mainToggleList.GetChild(i).gameObject.name ==
                        GameUtil.StringFormat("{0}", m_taskType))
                    {
                        obj = m_mainToggleList.GetChild(i).gameObject;
                        break;
                    }
                }
                    

                if (obj != null)
                {
                    OnClick_MainToggle(obj);
                   
                }

            }
        }

        #endregion

        #region UI更新

        /// <summary>
        /// Shared handler for accept, complete and refresh events. It repairs m_currentTask when
        /// that task has left the manager's heap, rebuilds the toggles only when the event concerns
        /// the current task, and then redraws the right side.
        /// </summary>
        private void Updatepanel(int taskID)
        {
            
            // Example: the current task has ID 1200; an event for 1200 sets the flag, while an
            // event for 1300 clears it.
            needUpdatePanel = m_currentTask != null && taskID == m_currentTask.ID;
            // The block below runs only when the current task is missing from TaskHeap; this
            // includes the case where m_currentTask is null.
            if (m_TaskManager.TaskHeap.Find(a =>
            {
                if (m_currentTask!=null && a.ID == m_currentTask.ID)
                {
                    return true;
                }
                return false;
            }) == null)
            {
                var task = m_TaskManager.TaskHeap.Find(a =>
                {
                    if (a.ID == taskID)
                    {
                        return true;
                    }
                    return false;
                });
                // Prefers the task named by the event, if it is in the heap; otherwise it keeps
                // the previous current task.
                m_currentTask = task != null? task: m_currentTask != null? m_currentTask: null;
                // Falls back to the first heap entry when there is still no current task.
                if (m_currentTask == null && m_TaskManager.TaskHeap != null)
                {
                    m_currentTask = m_TaskManager.TaskHeap[0];
                }
            }
            // Rebuild, re-wire and reselect in this order, so the reselection can find the new
            // m_FristOPenMain and m_FristOPenSub.
            if (needUpdatePanel)
            {
                CreateDynamicToggle();
                InitEvent();


                OnChangeSelect();
            }
            // The right side is redrawn for every event, whether or not the tree was rebuilt.
            var task2 = m_currentTask;
            UpdateRPanel(task2);
        }

        /// <summary>
        /// Rebuilds the left toggle tree from scratch. Normal tasks are grouped by their SortIndex
        /// task type, guild loop tasks are added to their own groups, and one category toggle is
        /// emitted per non-empty group in sort-index order. It also records which toggles hold
        /// m_currentTask.
        /// </summary>
        protected override void CreateDynamicToggle()
        {
            //清空列表
            for (int i = m_mainToggleList.childCount - 1; i >= 0; i--)
            {
                // Children are destroyed from the last index down; DestroyImmediate removes each
                // one from childCount at once, so counting upward would skip children.
                UnityEngine.Object.DestroyImmediate(m_mainToggleList.GetChild(i).gameObject);
            }
            m_taskDic.Clear();

            var taskHeap = m_TaskManager.TaskHeap;
            // Sorts the manager's heap in place by table type, then by ID; for two equal keys the
            // comparer returns -1 rather than 0.
            taskHeap.Sort((_a, _b) =>
            {
                if (((ITask) _a).TaskLocalInfo().type > ((ITask) _b).TaskLocalInfo().type)
                    return 1;
                else if (((ITask) _a).TaskLocalInfo().type < ((ITask) _b).TaskLocalInfo().type)
                    return -1;
                else if (_a.ID > _b.ID)
                    return 1;
                else
                    return -1;
            }
                );
            for (int i = 0; i < taskHeap.Count; i++)
            {
                var task = taskHeap[i];
                var taskType = task.TaskType;

                //趣味任务和日常任务不筛进主线里
                if (taskType == eTaskType.SpecialTask || taskType == eTaskType.Everyday)
                    continue;


                if (task.ID == 1501)
                {
                    taskType = eTaskType.Everyday;
                }
                if (task.ID == 3001)
                {
                    taskType = eTaskType.Lovers;
                }
                // Grouping uses task.SortIndex.taskType, which decides the category each task's
                // sub-toggle appears under.
                if (m_taskDic.ContainsKey(task.SortIndex.taskType))
                {
                    m_taskDic[task.SortIndex.taskType].Add(task);
                }
                else
                {
                    var taskList = new List<Task>();
                    taskList.Add(task);
                    m_taskDic.Add(task.SortIndex.taskType, taskList);
                }
            }
            // When the guild heap is null, the method returns here, before any category toggle is
            // created.
            var guildTaskHeap = m_TaskManager.GetGuildTaskHeap();
            if (guildTaskHeap == null)
                return;
            // Guild tasks are ordered by the numeric value of their state, lowest first; equal
            // states compare as 0.
            guildTaskHeap.Sort((a, b) =>
            {
                int aval = (int) (a.mTaskState);
                int bval = (int) (b.mTaskState);
                if (aval < bval)
                    return -1;
                if (aval > bval)
                    return 1;
                return 0;
            });
            // Guild tasks go into the same dictionary, keyed by their own task's SortIndex type.
            for (int i = 0; i < guildTaskHeap.Count; i++)
            {
                
                var taskStata = guildTaskHeap[i];
               

                if (m_taskDic.ContainsKey(taskStata.mTask.SortIndex.taskType))
                {
                    m_taskDic[taskStata.mTask.SortIndex.taskType].Add(taskStata.mTask);
                }
                else
                {
                    var taskList = new List<Task>();
                    taskList.Add(taskStata.mTask);
                    m_taskDic.Add(taskStata.mTask.SortIndex.taskType, taskList);
                }
            }

            // One list per sort index from Main through Poetry; an empty list stands in for any
            // type with no tasks, so list position follows sort-index order.
            List<List<Task>> itemList = new List<List<Task>>();


            for (int i = (int)eSortIndexType.Main; i <= (int)eSortIndexType.Poetry; i++)
            {
                var taskType = SortIndex.GetTaskTypeBySortIndex((eSortIndexType)i);
                if (m_taskDic.ContainsKey(taskType))
                {
                    itemList.Add(m_taskDic[taskType]);
                }
                else
                {
                    itemList.Add(new List<Task>());
                }
            }

            //排列List
            for (int i = 0; i < itemList.Count; i++)
            {
                // Turns list position i back into a task type through sort index i + 1.
                var taskType = SortIndex.GetTaskTypeBySortIndex((eSortIndexType)(i + 1));
                var taskList = itemList[i];
                // Categories with no tasks get no toggle.
                if (taskList == null || taskList.Count == 0)
                    continue;
                // One category toggle per non-empty group, cloned from the base class's template
                // under the toggle list.
                var mainItem = NGUITools.AddChild(m_mainToggleList.gameObject, m_mainToggleClone).transform;
                string typeName = "";
                // Task types not listed here leave the label as an empty string.
                switch (taskType)
                {
                    case eTaskType.Branch:
                        typeName = Task.GetMainTaskTypeName(eTaskType.Branch, false);
                        break;

                    case eTaskType.Everyday:
                        typeName = Task.GetMainTaskTypeName(eTaskType.Everyday, false);
                        break;

                    case eTaskType.HuntingTask:
                        typeName = Task.GetMainTaskTypeName(eTaskType.HuntingTask, false);
                        break;

                    case eTaskType.Lovers:
                        typeName = Task.GetMainTaskTypeName(eTaskType.Lovers, false);
                        break;

                    case eTaskType.MainThread:
                        typeName = Task.GetMainTaskTypeName(eTaskType.MainThread, false);
                        break;

                    case eTaskType.SpecialTask:
                        typeName = Task.GetMainTaskTypeName(eTaskType.SpecialTask, false);
                        break;

                    case eTaskType.FloatingStone:
                        typeName = Task.GetMainTaskTypeName(eTaskType.FloatingStone, false);
                        break;

                    case eTaskType.PoetRequest:
                        typeName = Task.GetMainTaskTypeName(eTaskType.PoetRequest, false);
                        break;

                }
                mainItem.Find("Name").GetComponent<UILabel>().text = typeName;
                mainItem.Find("Check/Name").GetComponent<UILabel>().text = typeName;
                // The category toggle carries its task type as its event parameter.
                UIEventListener.Get(mainItem.gameObject).parameter = taskType;


                // The name is the type's int value, which OnChangeSelect matches against
                // m_taskType.
                mainItem.name = ((int) taskType).ToString();


                //对第一个Toggle处理，自动打开
                var isMainToggleOpen = false;
                // With no current task, the first entry of the sorted heap becomes current, so the
                // matching below has an ID to compare.
                if (m_currentTask == null)
                {
                    m_currentTask = taskHeap[0];
                }

                // Everyday categories get one sub-toggle per guild heap entry, with
                // sGuildTaskState as the parameter; every other category uses its Task list, with
                // the Task as the parameter.
                if (taskType != eTaskType.Everyday)
                {
                    for (int j = 0; j < taskList.Count; j++)
                    {
                        var task = taskList[j];
                        var subTransform = NGUITools.AddChild(mainItem.FindChild("SubList").gameObject,
                            m_subToggleClone).transform;
                        subTransform.Find("Name").GetComponent<UILabel>().text = ((ITask) task).TaskLocalInfo().name;
                        subTransform.Find("Check/Name").GetComponent<UILabel>().text =
                            ((ITask) task).TaskLocalInfo().name;
                        UIEventListener.Get(subTransform.gameObject).parameter = task;
                        // Only the first sub-toggle whose task ID matches the current task is
                        // remembered per category.
                        if (!isMainToggleOpen && task.ID == m_currentTask.ID)
                        {
                            isMainToggleOpen = true;
                            m_FristOPenSub = subTransform;
                        }
                    }

                }
                else
                {
                    for (int j = 0; j < guildTaskHeap.Count; j++)
                    {
                        var taskStata = guildTaskHeap[j];
                        var subTransform = NGUITools.AddChild(mainItem.FindChild("SubList").gameObject,
                            m_subToggleClone).transform;
                        subTransform.Find("Name").GetComponent<UILabel>().text =
                            ((ITask) taskStata.mTask).TaskLocalInfo().name;
                        subTransform.Find("Check/Name").GetComponent<UILabel>().text =
                            ((ITask) taskStata.mTask).TaskLocalInfo().name;
                        UIEventListener.Get(subTransform.gameObject).parameter = taskStata;
                        if (!isMainToggleOpen && taskStata.mTask.ID == m_currentTask.ID)
                        {
                            isMainToggleOpen = true;
                            m_FristOPenSub = subTransform;
                        }
                    }
                }
                // Marks this category as the one holding the current task; when several categories
                // match, the last one built wins.
                if (isMainToggleOpen)
                {
                    m_FristOPenMain = mainItem;
                }
                
            }
        }

        

        /// <summary>
        /// After the base behaviour, clicks the sub-toggle at child index 1 of SubList when SubList
        /// has more than one child, then resets the scroll view.
        /// </summary>
        protected override void OnClick_MainToggle(GameObject go)
        {
            
            base.OnClick_MainToggle(go);
            if (go.transform.FindChild("SubList").childCount>1)
            {
                OnClick_SubToggle(go.transform.FindChild("SubList").GetChild(1).gameObject);
                
            }
            m_mainToggleList.GetComponent<UIScrollView>().ResetPosition();

        }

        /// <summary>
        /// The toggle's parameter tells which layout to fill: a Task opens the normal layout, and
        /// an sGuildTaskState opens the guild layout. Both paths force the toggle on and make the
        /// clicked task current.
        /// </summary>
        protected override void OnClick_SubToggle(GameObject go)
        {
            var task = UIEventListener.Get(go).parameter as Task;
            if (task != null)
            {
                base.OnClick_SubToggle(go);
                go.GetComponent<UIToggle>().SetValue(true);
                m_currentTask = task;
                UpdateRPanel(task);
            }

            var subState = UIEventListener.Get(go).parameter as sGuildTaskState;
            if (subState != null)
            {
                base.OnClick_SubToggle(go);
                go.GetComponent<UIToggle>().SetValue(true);
                m_currentTask = subState.mTask;
                UpdateGuildRPanel(subState);
            }
        }

        #endregion

        #region 右侧任务UI界面刷新

        /// <summary>
        /// Shows the normal layout for the listed task types. Everyday, SpecialTask and any other
        /// type leave the right side as it was.
        /// </summary>
        private void UpdateRPanel(Task task)
        {
            switch (task.TaskType)
            {
                case eTaskType.MainThread:
                case eTaskType.Branch:
                case eTaskType.Lovers:
                case eTaskType.HuntingTask:
                case eTaskType.FloatingStone:
                case eTaskType.PoetRequest:
                    m_GuildTaskTog.gameObject.SetActive(false);
                    m_mainTaskTog.gameObject.SetActive(true);
                    UpdateMainTaskPanel(task);
                    break;

                case eTaskType.Everyday:
                case eTaskType.SpecialTask:
                    break;
                
                default:
                    break;
            }
        }

        /// <summary>
        /// Only Everyday guild tasks switch to the guild layout; other types change nothing.
        /// </summary>
        private void UpdateGuildRPanel(sGuildTaskState task)
        {
            var taskType = task.mTask.TaskType;
            switch (taskType)
            {
                case eTaskType.Everyday:
                    m_GuildTaskTog.gameObject.SetActive(true);
                    m_mainTaskTog.gameObject.SetActive(false);
                    UpdateGuildTaskPanel(task);
                    break;
                
                    
            }
        }

        //普通任务
        private void UpdateMainTaskPanel(Task task)
        {
            // Fills the normal layout from the task's table row: title, target with progress,
            // description, item and equipment rewards, currency rewards, and an action button
            // whose label and click depend on completion.
            var tableInfo = ((ITask) task).TaskLocalInfo();

            m_mainTask_Name.text = tableInfo.name.ToString();
            // Example: processDesc "Defeat wolves" with progress "3/5" shows "Defeat wolves
            // (3/5)".
            m_mainTask_Target.text = tableInfo.processDesc + "  " + GameUtil.StringFormat("({0})", task.RateOfProcessStr);
            m_mainTask_Doc.text = tableInfo.desc;
            // Both grids are emptied first, so rewards from the previously selected task do not
            // remain.
            for (int i = m_mainItemGrid.transform.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.DestroyImmediate(m_mainItemGrid.transform.GetChild(i).gameObject);
            }
            for (int i = m_mainGlodGrid.transform.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.DestroyImmediate(m_mainGlodGrid.transform.GetChild(i).gameObject);
            }
            //创建物品列表
            for (int i = 0; i < tableInfo.reward_item.Length; i++)
            {
                // Item rewards are [itemId, count] pairs; entries of any other length are skipped.
                // The id is rounded up with Mathf.Ceil before use.
                if (tableInfo.reward_item[i].Length == 2)
                {
                    int ftimeid = (int) Mathf.Ceil(tableInfo.reward_item[i][0]);
                    ItemSet.SetTipsItem(m_mainItemGrid.gameObject, ftimeid, (uint) tableInfo.reward_item[i][1], false);
                }
            }

            //  根据职业类型匹配奖励装备
            for (int i = 0; i < tableInfo.reward_equips.Length; i++)
            {
                // Career groups are compared by integer division by 100; for example, career 205
                // and entry 210 both give 2, so that equipment is shown.
                if (tableInfo.reward_equips[i].Length == 2 && (int) m_career/100 == tableInfo.reward_equips[i][0]/100)
                {
                    var equipTable = Database.Cfgequipment.GetFromDict(tableInfo.reward_equips[i][1]);
                    // A missing equipment row falls back to quality 0.
                    int quality = equipTable != null ? equipTable.QualityType : 0;
                    ItemSet.SetEquip(m_mainItemGrid.gameObject, tableInfo.reward_equips[i][1], true, false, quality);
                }
            }
            m_mainItemGrid.Reposition();

            //创建奖励金钱
            if (tableInfo.reward_exp > 0)
            {
                // Experience is shown with the icon of item 1.
                CreatGlodClone(m_mainGlodGrid.gameObject, Database.Cfgitem.Get(1).iconPath.ToString(),
                          tableInfo.reward_exp);

            }
            // Coin rewards are [coinType, amount] pairs; the coin type is mapped to an item ID for
            // its icon, and entries whose item row is missing are skipped.
            for (int i = 0; i < tableInfo.reward_coins.Length; i++)
            {
                if (tableInfo.reward_coins[i].Length == 2)
                {
                    var table = Database.Cfgitem.Get(m_TaskManager.RewardCoinToItemID(tableInfo.reward_coins[i][0]));
                    if (table != null)
                    {
                        CreatGlodClone(m_mainGlodGrid.gameObject, table.iconPath.ToString(),
                            tableInfo.reward_coins[i][1]);
                    }
                }
            }
            // Special rewards are triples; the icon comes from element 0 and the shown amount from
            // element 2.
            for (int i = 0; i < tableInfo.reward_spcials.Length; i++)
            {
                if (tableInfo.reward_spcials[i].Length == 3)
                {
                    var table = Database.Cfgitem.Get(m_TaskManager.RewardCoinToItemID(tableInfo.reward_spcials[i][0]));
                    if (table != null)
                    {
                        CreatGlodClone(m_mainGlodGrid.gameObject, table.iconPath.ToString(),
                            tableInfo.reward_spcials[i][2]);
                    }
                }
            }
            m_mainGlodGrid.Reposition();


            // A completed task shows the submit label; any other state shows the go-to label.
            if (task.TaskState == eTaskState.Completed)
            {
                m_mainBtnLab.text = TextManager.GetText_S(TextDef.N_3);
            }
            else
            {
                m_mainBtnLab.text = TextManager.GetText_S(TextDef.guildtask_ui_click5);
            }
            // Assigning onClick, rather than adding to it, replaces the previous task's handler,
            // so one click acts on one task only.
            m_mainBtn.onClick = go =>
            {
                
                // The state is read again at click time, so a task that completes after drawing is
                // submitted, not executed.
                if (task.TaskState == eTaskState.Completed)
                {
                    task.Sumbit();
                }
                else
                {
                    task.Execute();
                }

            };
        }

        /// <summary>
        /// Redraws the guild layout: the shared progress and top rewards, then the task's own
        /// details and buttons, then its bottom rewards.
        /// </summary>
        private void UpdateGuildTaskPanel(sGuildTaskState task)
        {
            RefrashTopUI();
            RefrashBelowUI(task);
            RefrashBottomReward(task);

        }
        //刷新顶部UI
        private void RefrashTopUI()
        {
            // Progress counts out of 10; for example, 4 finished loops give a bar value of 0.4.
            float value = (float)m_TaskManager.GetGuildTaskInfo().mSingleLoopProcessCount / (float)10;
            m_GuildTaskBar.value = value;
            RefrashTopReward();
        }
        //刷新顶部十奖励
        private void RefrashTopReward()
        {
            // Fills the top reward slots from the daily-task row for m_level. Entries are skipped
            // until a valid item is found for each slot, and leftover slots are emptied. The root
            // is active only when a scene and that row both exist.
            PelnoTra.Scene s = WorldState.activeScene;
            bool noReward = false;
            if (s != null)
            {
                PelnoTra.LocalPlayer localPlayer = s.GetLocalPlayer();

                CfgDailytask dailytask = CfgDailytask.Get(m_level);
                if (dailytask != null)
                {
                    
                    int reward_idCount = 0;
                    int showItLsIdx = 0;
                    // Stops when every slot is filled or the show list runs out, whichever comes
                    // first.
                    while ( reward_idCount < m_TopRewardRoot.childCount
                            && showItLsIdx < dailytask.ShowItemList.Count) 
                    {
                        Cfgitem table = null;
                        int rId = (int) dailytask.ShowItemList[showItLsIdx];
                        // Only ids below 30000 can fill a slot; other entries are passed over.
                        if (rId < 30000)//显示物品
                        {
                            // The guild contribution item is shown only when the local player has
                            // a non-zero guild ID.
                            if (Cfgitem.eIDType.GUILD_CONTRIBUTION == (Cfgitem.eIDType) rId)
                            {
                                UInt64 guildId = localPlayer.props.GetBaseProp<UInt64>(RolebaseAttribute.GuildID);
                                if (guildId != 0)
                                    table = Database.Cfgitem.GetFromDict(rId);
                            }
                            else
                            {
                                table = Database.Cfgitem.GetFromDict(rId);
                            }
                            if (table != null)
                            {
                                // The slot's old content is destroyed before the new item is
                                // placed into it.
                                Transform curRoot = m_TopRewardRoot.GetChild(reward_idCount);
                                for (int i = 0; i < curRoot.childCount; i++)
                                {
                                    Destroy(curRoot.transform.GetChild(i).gameObject);
                                }
                                ItemSet.SetTipsItem(curRoot.gameObject, rId, 0, false);
                                reward_idCount++;
                            }

                        }
                        // The list index advances for every entry, but the slot index advances
                        // only when a slot is filled.
                        showItLsIdx++;
                    }

                    // Slots left over after the list ends are emptied.
                    while (reward_idCount < m_TopRewardRoot.childCount)
                    {
                        var curRoot = m_TopRewardRoot.GetChild(reward_idCount);
                        for (int i = 0; i < curRoot.childCount; i++)
                        {
                            Destroy(curRoot.transform.GetChild(i).gameObject);
                        }
                        reward_idCount++;
                    }

                    // Here the flag means the reward root will be shown.
                    noReward = true;
                }


            }

            m_TopRewardRoot.gameObject.SetActive(noReward);
        }
        /// <summary>
        /// Shows the remaining claim count, computed as configured free times minus today's donate
        /// counter and floored at 0.
        /// </summary>
        public void UpdateDonateCount()
        {
            int freeCount = Database.Cfgglobalsetup.GetInt("guild_claim_times");
            int refCount = Daily.DailyManager.Instance.GetDailyCounter(Daily.TDailyCounter.LoopTaskNum,
                (int) LoopTaskScope.donate);
            // Example: 3 free times with 1 used gives 2; 3 free times with 4 used gives 0.
            int count = freeCount > refCount ? freeCount - refCount : 0;
            // A configured value of -1 shows an empty label instead of a count.
            m_donateGetCount.text = freeCount == -1 ? "" : string.Format(TextManager.GetText_S(TextDef.guild_claim_string2), count);
        }
        //刷新底部UI
        private void RefrashBelowUI(sGuildTaskState task)
        {
            // Buttons and rewards are re-enabled and shown at the start of each refresh, because
            // the end of this method hides them for tasks no longer in progress.
            m_RefrashBtn.GetComponent<UIButton>().isEnabled = true;
            m_LevelUpBtn.GetComponent<UIButton>().isEnabled = true;
            m_GiveUpBtn.GetComponent<UIButton>().isEnabled = true;
            m_AutoMoveBtn.GetComponent<UIButton>().isEnabled = true;
            m_RefrashBtn.gameObject.SetActive(true);
            m_LevelUpBtn.gameObject.SetActive(true);
            m_OneKeyLevelUpBtn.gameObject.SetActive(true);
            m_GiveUpBtn.gameObject.SetActive(true);
            m_AutoMoveBtn.gameObject.SetActive(true);
            m_RewardItemGrid.transform.parent.gameObject.SetActive(true);

            var guildTaskHeap = m_TaskManager.GetGuildTaskHeap();
            var taskState = task;

            // With no task state, the method stops after only resetting the buttons.
            if (taskState == null)
                return;
            // Old stars are taken out of the grid before being destroyed, so the grid does not
            // keep destroyed transforms.
            var starGrid = m_HonorRoot.GetComponent<UIGrid>();
            //移除星星
            foreach (var starItem in mStarList)
            {
                starGrid.RemoveChild(starItem.transform);
                UnityEngine.Object.DestroyImmediate(starItem);
            }
            mStarList.Clear();
            //显示星星
            var tableInfo = ((ITask) taskState.mTask).TaskLocalInfo();
            // Creates task_star clones that all use the same sprite; for example, 3 stars each use
            // "Star_2".
            for(int i = 0; i < tableInfo.task_star; i++)
            {
                GameObject starItem = GameObject.Instantiate(m_StarTem);
                mStarList.Add(starItem);
                starItem.transform.SetParent(m_HonorRoot);
                starItem.SetActive(true);
                starItem.transform.localScale = Vector3.one;
                starItem.GetComponent<UISprite>().spriteName = "Star_" + (tableInfo.task_star - 1);
                starGrid.Reposition();
            }

            // The grid is laid out again two frames later, after the new children have settled.
            TimerUtil.AddFramesAction(() =>
            {
                starGrid.Reposition();
            }, 2);

            //捐献
            m_donateObj.SetActive(false);
            // The claim handler is reattached for the current task; it requests a claim only when
            // the claim count allows one, and otherwise shows a prompt.
            if (Guild.GuildManager.Instance.CanLoopTaskGet(tableInfo)
                && taskState.mTaskState == eGuildTaskState.Doing)
            {
                m_donateObj.SetActive(true);
                UIEventListener.Get(m_donateGetBtn).onClick = o => {
                    if (Guild.GuildManager.Instance.LoopTaskGetCountEngouh())
                    {
                        Guild.GuildManager.Instance.GuildLoopTask_WantGet_Request((ushort)tableInfo.id);
                    }
                    else
                    {
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt,TextManager.GetText_S(TextDef.guild_donation_string11));
                    }
                };

                // The count label is refreshed only when the donate block is shown.
                UpdateDonateCount();
            }

            // Name, target with progress, and description come from the task's table row and live
            // task data.
            m_HonorLab.text = tableInfo.name;
            m_TaskTarget.text = GameUtil.StringFormat("{0}({1})", taskState.mTask.ProcessInfo, taskState.mTask.RateOfProcessStr);
            m_TaskContent.text = taskState.mTask.Desc;
            // The status sprite is shown only for tasks no longer in progress: "Complete" for
            // completed tasks and "Give_Up" for every other non-Doing state.
            m_TaskStatus.gameObject.SetActive(taskState.mTaskState != eGuildTaskState.Doing);
            m_TaskStatus.spriteName = taskState.mTaskState == eGuildTaskState.Complated ? "Complete" : "Give_Up";
            var localPosition = m_TaskStatus.transform.localPosition;
            // The sprite sits at y -322 when completed and at -165 otherwise.
            localPosition.y = taskState.mTaskState == eGuildTaskState.Complated ? -322 : -165;
            m_TaskStatus.transform.localPosition = localPosition;
            
            //获取刷新任务的消耗免费刷新的次数守卫数
            int datask_refreshcost_free = Database.Cfgglobalsetup.GetInt("datask_refreshcost_free");
            int[][] datask_refreshcost_single = Database.Cfgglobalsetup.GetIntArray_2d("datask_refreshcost_single");
            var taskInfo = m_TaskManager.GetGuildTaskInfo();
            // While free refreshes used are below the configured free count, the button shows the
            // free label; otherwise it shows the paid label.
            if (taskInfo.mFreeRefrashCount < datask_refreshcost_free)
            {
                m_RefrashBtn.GetComponentInChildren<UILabel>().text = TextManager.Instance.GetText(TextDef.guildtask_ui_click1);
            }
            else
            {
                m_RefrashBtn.GetComponentInChildren<UILabel>().text = TextManager.Instance.GetText(TextDef.guildtask_ui_click2);
            }
            // Refresh click: during cooldown it only shows a prompt. Otherwise it requests a free
            // refresh directly, or asks for confirmation of a paid one, and then starts a 2 second
            // cooldown.
            m_RefrashBtn.onClick = go =>
            {
                // The cooldown flag blocks repeated refresh requests until the timer clears it.
                if (m_RefrashCD)
                {
                    var s = Singleton<TextManager>.Instance.GetText(TextDef.orphans_strings_3);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, s);
                    return;
                }
                // The free count is the value captured when the panel was drawn, not a fresh read.
                if (taskInfo.mFreeRefrashCount < datask_refreshcost_free)
                {
                    m_TaskManager.RequestOperateLoopTask(eGuildTaskOperateType.FreeRefrash, (ushort) taskState.mTask.ID);
                    
                }
                else
                {
                    // Confirming sends the paid refresh request; cancelling sends nothing.
                    ButtonInformation enterbutton = new ButtonInformation();
                    ButtonInformation cancelbutton = new ButtonInformation();
                    enterbutton.buttonName = TextManager.GetText_S(TextDef.C_4);
                    enterbutton.buttonFunc = () =>
                    {
                        m_TaskManager.RequestOperateLoopTask(eGuildTaskOperateType.PayRefrash, (ushort)taskState.mTask.ID);
                    };
                    cancelbutton.buttonName =Singleton<TextManager>.Instance.GetTextCancel();
                    // With no paid-cost config, no dialog appears, but the cooldown below still
                    // starts.
                    if (datask_refreshcost_single != null) 
                    {
                        string s = TextManager.GetText_S(TextDef.guildtask_ui_refreshtxt);
                        // The cost row follows the paid-refresh count. With 3 rows, a count of 0
                        // gives index -1, which is clamped to 0; a count of 2 gives 1; a count of
                        // 5 gives the last row, 2.
                        int index = taskInfo.mPayRefrashCount > datask_refreshcost_single.Length ? datask_refreshcost_single.Length - 1 : (int)taskInfo.mPayRefrashCount - 1;
                        index = index < 0 ? 0 : index;
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(s, datask_refreshcost_single[index][1], RoleDefine.GetNameOfWealthyUseType(datask_refreshcost_single[index][0])), enterbutton, cancelbutton);
                    }
                }
                
                // The cooldown starts after any click that passed the check, including one that
                // only opened the confirmation dialog.
                m_RefrashCD = true;
                timeID = TimerUtil.SetTimeOut(2f, () =>
                {
                    // The check stops the timer callback from writing to a panel that Unity has
                    // already destroyed.
                    if (this == null)
                    {
                        return;
                    }
                    m_RefrashCD = false;
                });

            };
            // Star upgrade asks for confirmation, with the cost row picked from mStartCount the
            // same way as the paid refresh cost; the dialog appears only when that config exists.
            m_LevelUpBtn.onClick = go =>
            {
                ButtonInformation enterbutton = new ButtonInformation();
                ButtonInformation cancelbutton = new ButtonInformation();
                enterbutton.buttonName = TextManager.GetText_S(TextDef.C_4);
                enterbutton.buttonFunc = () =>
                {
                    m_TaskManager.RequestOperateLoopTask(eGuildTaskOperateType.LevelUp, (ushort)taskState.mTask.ID);
                };
                cancelbutton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                int[][] datask_refreshcost_fivestars = Database.Cfgglobalsetup.GetIntArray_2d("datask_refreshcost_fivestars");
                if (datask_refreshcost_fivestars != null)
                {
                    // Example: with 4 rows and mStartCount 1, index 0 is used; with mStartCount 9,
                    // the last row, 3, is used.
                    int index = taskInfo.mStartCount > datask_refreshcost_fivestars.Length ? datask_refreshcost_fivestars.Length - 1 : (int)taskInfo.mStartCount - 1;
                    index = index < 0 ? 0 : index;
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.guildtask_ui_refreshfivestartxt), datask_refreshcost_fivestars[index][1], RoleDefine.GetNameOfWealthyUseType(datask_refreshcost_fivestars[index][0])), enterbutton, cancelbutton);
                }
            };
            //一键提升
            var isDisable = taskInfo.mOneKeyFiveStartCount == 1 ? true : false;
            // When mOneKeyFiveStartCount is 1, the button is greyed and its collider is turned
            // off, so it cannot be clicked.
            m_OneKeyLevelUpBtn.GetComponent<UISprite>().color = isDisable ? Color.gray : Color.white;
            m_OneKeyLevelUpBtn.GetComponent<BoxCollider>().enabled = !isDisable;
            // One-key upgrade asks for confirmation, with the total cost for the remaining tasks
            // shown in the dialog.
            m_OneKeyLevelUpBtn.onClick = go =>
            {
                ButtonInformation enterbutton = new ButtonInformation();
                ButtonInformation cancelbutton = new ButtonInformation();
                enterbutton.buttonName = TextManager.GetText_S(TextDef.C_4);
                enterbutton.buttonFunc = () =>
                {
                    m_TaskManager.RequestOperateLoopTask(eGuildTaskOperateType.OneKeyLevelUp, (ushort)taskState.mTask.ID);
                };
                cancelbutton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                int[] ketask_refreshcost_fivestars_all = Database.Cfgglobalsetup.GetIntArray("datask_refreshcost_fivestars_all");
                int[] dailytask_number_array = Cfgglobalsetup.GetIntArray("dailytask_number");
                if (ketask_refreshcost_fivestars_all != null)
                {
                    // Cost = (1 + dailytask_number[1] − current guild heap size) × unit cost; for
                    // example, (1 + 10 − 4) × 20 = 140.
                    int totalCost = (1 + dailytask_number_array[1] - m_TaskManager.GetGuildTaskHeap().Count) * ketask_refreshcost_fivestars_all[1];
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.guildtask_ui_refreshfivestartxt02), totalCost, RoleDefine.GetNameOfWealthyUseType(ketask_refreshcost_fivestars_all[0])), enterbutton, cancelbutton);
                }
            };
            //放弃任务
            m_GiveUpBtn.onClick = go =>
            {
                // Giving up needs confirmation; only the confirm button sends the give-up request.
                ButtonInformation enterbutton = new ButtonInformation();
                ButtonInformation cancelbutton = new ButtonInformation();
                enterbutton.buttonName = TextManager.GetText_S(TextDef.C_4);
                enterbutton.buttonFunc = () =>
                {
                    m_TaskManager.RequestOperateLoopTask(eGuildTaskOperateType.GiveUp, (ushort)taskState.mTask.ID);
                };
                cancelbutton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.guildtask_ui_giveuptasktxt), enterbutton, cancelbutton);
            };
            //一键前往
            m_AutoMoveBtn.onClick = go =>
            {
                // Starts the task, then closes this panel and the guild panel if it is open, so
                // the world view is clear.
                taskState.mTask.Execute();
                Close();
                var guildPanel = UIManager.Instance.FindUISceneByType<Guild.MyGuildPanel>(false);
                if (guildPanel != null)
                {
                    UIManager.Instance.CloseScene(guildPanel);
                }


            };

            //公会任务 完成 或者失败 部分按钮不显示奖励不显示
            if (taskState.mTaskState != eGuildTaskState.Doing)
            {
                // A finished or abandoned task keeps no action buttons and no reward list.
                m_RefrashBtn.gameObject.SetActive(false);
                m_LevelUpBtn.gameObject.SetActive(false);
                m_OneKeyLevelUpBtn.gameObject.SetActive(false);
                m_GiveUpBtn.gameObject.SetActive(false);
                m_AutoMoveBtn.gameObject.SetActive(false);
                m_RewardItemGrid.transform.parent.gameObject.SetActive(false);
            }
        }
        //刷新底部奖励
        private void RefrashBottomReward(sGuildTaskState guildtask)
        {

            //创建物品列表
            for (int i = m_RewardItemGrid.transform.childCount - 1; i >= 0; i--)
            {
                // The grid is emptied before the null check, so a null task leaves it empty.
                UnityEngine.Object.DestroyImmediate(m_RewardItemGrid.transform.GetChild(i).gameObject);
            }

            if (guildtask == null)
                return;
            var tableInfo = ((ITask) guildtask.mTask).TaskLocalInfo();
            //创建奖励金钱
            for (int i = 0; i < tableInfo.reward_coins.Length; i++)
            {
                // Coin rewards come first here; entries are [coinType, amount] pairs, shown with
                // the mapped item's icon.
                if (tableInfo.reward_coins[i].Length == 2)
                {
                    var table = Database.Cfgitem.Get(m_TaskManager.RewardCoinToItemID(tableInfo.reward_coins[i][0]));
                    if (table != null)
                    {
                        CreatGlodClone(m_RewardItemGrid.gameObject, table.iconPath.ToString(),
                            tableInfo.reward_coins[i][1]);
                    }
                }
            }
            // Experience follows the coins in this grid, shown with item 1's icon.
            if (tableInfo.reward_exp > 0)
            {
                CreatGlodClone(m_RewardItemGrid.gameObject, Database.Cfgitem.Get(1).iconPath.ToString(),
                          tableInfo.reward_exp);
            }
            // Special rewards are triples; the shown amount comes from element 2.
            for (int i = 0; i < tableInfo.reward_spcials.Length; i++)
            {
                if (tableInfo.reward_spcials[i].Length == 3)
                {
                    var table = Database.Cfgitem.Get(m_TaskManager.RewardCoinToItemID(tableInfo.reward_spcials[i][0]));
                    if (table != null)
                    {
                        CreatGlodClone(m_RewardItemGrid.gameObject, table.iconPath.ToString(),
                            tableInfo.reward_spcials[i][2]);
                    }
                }
            }
            // One layout pass after all rewards are added.
            m_RewardItemGrid.Reposition();
        }

        //创建奖励金钱
        private void CreatGlodClone(GameObject parent, string IconPath, int num)
        {
            // Adds one reward entry under parent: sets the icon from the item icon path and writes
            // the amount as plain text.
            var Clone = (GameObject)NGUITools.AddChild(parent, m_GlodClone.gameObject);
            UISprite icon = Clone.transform.FindChild("Icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Item, icon, IconPath);
            Clone.transform.FindChild("Count").GetComponent<UILabel>().text = num.ToString();
        }
        #endregion

        /// <summary>
        /// Detaches the three event handlers and cancels the last cooldown timer before the panel
        /// goes away.
        /// </summary>
        protected override void OnPreDestroy()
        {
            UnInitHandle();
            TimerUtil.RemoveTimeOut(timeID);
        }
        public override void OnUpdate()
        {
            
        }
    }
}
