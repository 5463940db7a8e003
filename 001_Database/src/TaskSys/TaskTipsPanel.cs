using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GuideSys;
using Database;

/// <summary>
/// TaskTipsPanel.
/// </summary>
namespace TaskSys
{
    public class TaskTipsPanel : UIScene,IGuideActionLayer
    {
        float mStandTime = 0.5f;
        List<Common.CommonHelper.Clocks> mClocks = new List<Common.CommonHelper.Clocks>();
        Queue<Action> mActionList = new Queue<Action>();
        Dictionary<Task, GameObject> mTaskItemHeap = new Dictionary<Task, GameObject>();
        
        /// <summary>
        /// Static, so the collapsed state outlives this panel instance and is seen by the next one
        /// opened.
        /// </summary>
        static bool mIsHide;
        Action mAddAction;
        Action mDelteAction;
        Action mActionCloseTeam;
        Func<TweenPosition> mTeamTP;
        VFXffect mCompleteVfx;
        Transform mTopTransform;

        GameObject mTaskItemTem;
        GameObject mSpcialTaskItemTem;


        UIGrid mGrid;
        TweenRotation mHideTR;
        public TweenPosition mRootTP;
        UIEventListener mHideAllBtn;
        bool mPauseAction = false;

        /// <summary>
        /// Reuses an open panel or opens one. Each call reopens TeamFasterPanel and rewires both
        /// close callbacks, so that only one of the two lists shows at a time.
        /// </summary>
        public static TaskTipsPanel Open()
        {
            var ui = Common.UIManager.Instance.FindUISceneByType<TaskTipsPanel>();
            if (ui == null)
            {
                ui = Common.UIManager.Instance.OpenScene<TaskTipsPanel>("UI/Panel/Task/TaskTipsPanel");
            }
            else
            {
                ui.gameObject.SetActive(true);
            }
            //ui 关联的活动tips 开关
            TeamFasterPanel tfp = TeamFasterPanel.Open();
            tfp.actionCloseTaskTips = () => 
            {
                ui.SwitchVisible(false);
            };
            ui.mActionCloseTeam = () => 
            {
                tfp.SwitchVisible(false);
            };
            ui.mTeamTP = tfp.GetTp;

            return ui;
        }

        public static void Close()
        {
            var ui = Common.UIManager.Instance.FindUISceneByType<TaskTipsPanel>();
            if (ui != null)
            {
                Common.UIManager.Instance.CloseScene(ui);
            }
        }

        public static TaskTipsPanel Get()
        {
            return Common.UIManager.Instance.FindUISceneByType<TaskTipsPanel>();
        } 

        #region system function

        protected override void OnUIResLoaded()
        {
            //deleg
            Game.Sig.scene.slot_EnterScene += Scene_slot_EnterScene;
            
            //variable
            mTaskItemTem = rootTransform.FindChild("Anchor/Offset/TaskList/TaskItem").gameObject;
            mSpcialTaskItemTem = rootTransform.FindChild("Anchor/Offset/TaskList/TaskItemSpcial").gameObject;
            mGrid = rootTransform.FindChild("Anchor/Offset/TaskList").GetComponent<UIGrid>();

            mHideAllBtn = UIEventListener.Get(rootTransform.FindChild("Anchor/Offset/HideAll").gameObject);
            mHideTR = mHideAllBtn.GetComponent<TweenRotation>();
            mRootTP = rootTransform.FindChild("Anchor/Offset").GetComponent<TweenPosition>();
            mTopTransform = rootTransform.FindChild("AnchorTop/Offset");
            //init
            mHideAllBtn.onClick = (go) =>
            {
                // Toggles the collapse tween on the list and the button, and also on the team
                // panel's tween when it has one. The flag flips after playing, so it means
                // "collapsed" once the tween runs.
                if (mIsHide)
                {
                    mRootTP.PlayReverse();
                    mHideTR.PlayReverse();
                    if (mTeamTP() != null)
                        mTeamTP().PlayReverse();
                }
                else
                {
                    mRootTP.PlayForward();
                    mHideTR.PlayForward();
                    if (mTeamTP() != null)
                        mTeamTP().PlayForward();
                }
                mIsHide = !mIsHide;
                
            };
            // The task panel opens only if the list was already visible. The click then hides the
            // team tips and shows the list, so a first click switches from team to tasks and a
            // second opens the full panel.
            UIEventListener.Get(rootTransform.FindChild("Anchor/Offset/ToggleGroup/Task").gameObject).onClick = (go) =>
            {
                //打开任务Panel  && 打开团信息
                if (rootTransform.FindChild("Anchor/Offset/TaskList").gameObject.activeSelf)
                {
                    Singleton<TaskManager>.Instance.OpenTaskPanel(1);
                }
                if (mActionCloseTeam != null)
                    mActionCloseTeam();
                SwitchVisible(true);
                
            };

            // Orders grid children by the task's SortIndex, lowest first. The grid passes child
            // transforms, so each item is looked up by value with a full scan of the heap.
            // Children not in the heap, such as the hidden templates, compare as equal. Equal
            // indexes return 1 both ways, so their order is not stable.
            mGrid.onCustomSort = (a, b) =>
            {
                if (mTaskItemHeap.ContainsValue(a.gameObject) && mTaskItemHeap.ContainsValue(b.gameObject))
                {
                    Task taska = null;
                    Task taskb = null;
                    foreach (var kvp in mTaskItemHeap)
                    {
                        if (kvp.Value == a.gameObject)
                            taska = kvp.Key;
                        if (kvp.Value == b.gameObject)
                            taskb = kvp.Key;
                    }

                    if (taska != null && taskb !=null)
                    {
                        if (taska.SortIndex.sortIndex >= taskb.SortIndex.sortIndex)
                            return 1;
                        else
                            return -1;
                    }
                }
                return 0;
            };

            ApplyShow();
            
        }
        bool isShow = true;

        protected override void OnStart() {}

        protected override void OnPreDestroy()
        {
            Game.Sig.scene.slot_EnterScene -= Scene_slot_EnterScene;
        }

        public override void OnUpdate() 
        {
            //clocks
            if (mClocks.Count > 0)
            {
                // Walks backward so RemoveAt does not skip the next clock.
                for (int idx = mClocks.Count -1; idx >=0; --idx)
                {
                    mClocks[idx].TimesUp(Time.deltaTime);
                    if(mClocks[idx].OverTime())
                    {
                        mClocks.RemoveAt(idx);
                    }
                }
            }
            //task manager execute
            if(mActionList.Count >0)
            {
                if (mPauseAction == false)
                {
                    var act = mActionList.Dequeue();
                    if (act != null) 
                        act();
                }
            }
        }

        public void SwitchShow(bool show)
        {
            isShow = show;
            ApplyShow();
        }
        /// <summary>
        /// Does nothing before resources load or after close. OnUIResLoaded calls it again, so a
        /// SwitchShow made earlier still takes effect.
        /// </summary>
        void ApplyShow()
        {
            if (hasClosed || !hasLoaded)
                return;
            rootTransform.FindChild("Anchor").gameObject.SetActive(isShow);
        }
        public void SwitchVisible(bool value)
        {
            rootTransform.FindChild("Anchor/Offset/TaskList").gameObject.SetActive(value);
        }
        /// <summary>
        /// The panel root shows only in town maps, and the team panel follows it. Unknown map ids
        /// leave both as they are.
        /// </summary>
        void Scene_slot_EnterScene(int mapid)
        {
            var mapset = Database.Cfgmapsetting.Get(mapid);
            if (mapset != null)
            {
                if (mapset.type == (int)Database.eMapType.Town)
                {
                    mRootTP.gameObject.SetActive(true);
                    var panel = TeamFasterPanel.Open();
                    if(panel !=null)
                        panel.IsShow(true);
                }
                else
                {
                    mRootTP.gameObject.SetActive(false);
                    var panel = TeamFasterPanel.Open();
                    if (panel !=null)
                    panel.IsShow(false);
                }
            }
           
        }
        #endregion system function
        #region task handle
        public void Add(Task task)
        {
            if (task == null)
                return;
            // Adds go through the same queue as deletes, so they run one per frame in call order
            // and wait while a delete clock holds the queue.
            Action newAct = () => 
            {
                GameObject result = null;
                if (!mTaskItemHeap.ContainsKey(task))
                {
                    GameObject goNew = null;
                    // Special tasks use their own template; all other types share the normal one.
                    goNew = GameObject.Instantiate(task.TaskType == eTaskType.SpecialTask ? mSpcialTaskItemTem : mTaskItemTem) as GameObject;
                    goNew.transform.SetParent(mGrid.transform);
                    goNew.transform.localPosition = Vector3.zero;
                    goNew.transform.localScale = Vector3.one;
                    goNew.gameObject.SetActive(true);
                    mTaskItemHeap.Add(task, goNew);

                    if (goNew != null)
                    {
                        RefrashTask(task, goNew);
                    }
                    mGrid.repositionNow = true;
                }
                else
                {
                    result = mTaskItemHeap[task];
                    if (result != null)
                    {
                        RefrashTask(task, result);
                    }
                    mGrid.repositionNow = true;
                }

                // The completion effect loads only once, on the first non-dialogue task added;
                // later it is reused by Delete. It is parented under the top anchor so it draws
                // above the list.
                if ( mCompleteVfx == null && task.TaskSubType != eTaskSubType.Dialogue)
                {
                    Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_117", false, (_vfx, arrObj) =>
                    {
                        if (_vfx == null)
                            return;

                        mCompleteVfx = _vfx;
                        mCompleteVfx.transform.SetParent(((GameObject)arrObj[0]).transform);
                        mCompleteVfx.transform.localPosition = Vector3.zero;
                        mCompleteVfx.transform.localScale = new Vector3(60f, 60f, 60f);
                        mCompleteVfx.gameObject.SetActive(true);
                        mCompleteVfx.Play(true);

                        Common.UnityUtils.SetLayerRecursively(_vfx.transform, (int)PelroTo.LayerUtils.UITop);
                    }, new object[] { mTopTransform.gameObject });
                }

            };
            mActionList.Enqueue(newAct);
        }
        /// <summary>
        /// Unlike Add, this runs at once and skips tasks with no item yet, for example while their
        /// Add is still queued.
        /// </summary>
        public void Refrash(Task task)
        {
            if (task == null)
                return;
            if (!mTaskItemHeap.ContainsKey(task))
                return;
            GameObject result = mTaskItemHeap[task];

            if (result != null)
            {
                RefrashTask(task, result);
            }
        }
        public void Delete(Task task)
        {
            if (task == null)
                return;

            // The piece effect starts right away, from the item's current world position, not when
            // the queued delete runs.
            if (mTaskItemHeap != null && mTaskItemHeap.ContainsKey(task))
            {
                CheckShowStonePieceVFX(task, mTaskItemHeap[task].transform.position);
            }

            // Runs when dequeued, not when called: the fly effect below checks the task's state at
            // that moment. The item stays in the heap until this clock fires, so Add for the same
            // task in the meantime refreshes the old item.
            Action delAct = () => 
            {
                var deleteTask = task;
                // delete vfx
                VFXffect deleteVfx = null;
                Singleton<PelroTo.VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_46", false, (_vfx, arrObj) =>
                {
                    if (_vfx == null)
                        return;
                    // The effect loads asynchronously; if the item was removed in the meantime,
                    // the effect is unloaded instead of being attached to nothing.
                    if (mTaskItemHeap == null || deleteTask == null || !mTaskItemHeap.ContainsKey(deleteTask))
                    {
                        Singleton<PelroTo.VFXManager>.Instance.Unload(_vfx);
                        return;
                    }

                    deleteVfx = _vfx;
                    deleteVfx.Play(true);
                    deleteVfx.transform.parent = mTaskItemHeap[deleteTask].transform;
                    deleteVfx.transform.localPosition = Vector3.zero;
                    deleteVfx.transform.localScale = new Vector3(120f, 120f, 120f);
                    deleteVfx.gameObject.SetActive(true);
                    Common.UnityUtils.SetLayerRecursively(_vfx.transform, (int)PelroTo.LayerUtils.UITop);
                }, null); 
                //play complete fly vfx 任务特效4
              
                if (task.TaskType != eTaskType.SpecialTask && mCompleteVfx != null && task.TaskSubType != eTaskSubType.Dialogue && task.TaskState == eTaskState.Completed)
                {
                    // The parent's z above 90000 is read as the scene being paused; the fly effect
                    // is then pushed far off on z so it plays but is not seen.
                    var isPause = transform.parent.localPosition.z > 90000;
                    mCompleteVfx.transform.parent = mTopTransform;
                    mCompleteVfx.transform.localPosition = isPause ? new Vector3(0, 0, -999999) : Vector3.zero;
                    mCompleteVfx.transform.localScale = new Vector3(40f, 40f, 40f);
                    // Turning the object off and on restarts the effect even if it is still
                    // playing from an earlier completion.
                    mCompleteVfx.gameObject.SetActive(false);
                    mCompleteVfx.gameObject.SetActive(true);
                    mCompleteVfx.Play(true);
                }

                //delete
                var clock = new Common.CommonHelper.Clocks(mStandTime, true,
                    () => 
                    {
                        mPauseAction = true;
                    }, 
                    () => 
                    {
                        mPauseAction = false;
                        if (deleteVfx != null)
                        {
                            Singleton<PelroTo.VFXManager>.Instance.Unload(deleteVfx);
                            deleteVfx = null;
                        }
                        // The task may already be gone if Clear ran, or if two Deletes for one
                        // task were queued; the second then does nothing.
                        if (mTaskItemHeap == null || deleteTask == null || !mTaskItemHeap.ContainsKey(deleteTask))
                            return;
                        GameObject deleteGo = mTaskItemHeap[deleteTask];
                        mTaskItemHeap.Remove(deleteTask);

                        //destroy
                        deleteGo.transform.parent = null;
                        GameObject.DestroyImmediate(deleteGo);

                        mGrid.repositionNow = true;
                    }
                    );
                mClocks.Add(clock);
                clock.SetAlarm();
            };
            mActionList.Enqueue(delAct);
        }
        /// <summary>
        /// Runs at once, not through the queue: queued actions and running delete clocks stay, and
        /// their heap checks make them skip.
        /// </summary>
        public void Clear()
        {
            if (mTaskItemHeap.Count == 0)
                return;
            foreach (var kvp in mTaskItemHeap)
            {
                GameObject.Destroy(kvp.Value);
            }
            mTaskItemHeap.Clear();
            mGrid.repositionNow = true;
        }
        /// <summary>
        /// refresh task info
        /// </summary>
        /// <param name="task"></param>
        /// <param name="item"></param>
        void RefrashTask(Task task, GameObject item)
        {
            // Types not listed here and not special keep whatever the template shows.
            if (task.TaskType == eTaskType.MainThread ||  task.TaskType == eTaskType.Everyday ||
                task.TaskType == eTaskType.Branch || task.TaskType == eTaskType.Lovers ||
                task.TaskType == eTaskType.HuntingTask || task.TaskType == eTaskType.FloatingStone
                || task.TaskType == eTaskType.PoetRequest)
            {
                RefrashNormalTask(task, item);
            }

            if (task.TaskType == eTaskType.SpecialTask)
            {
                RefrashSpcialTask(task,item);
            }
        }
        void RefrashNormalTask(Task task, GameObject item)
        {
            UILabel name = item.transform.FindChild("taskName").GetComponent<UILabel>();
            UILabel desc = item.transform.FindChild("taskDesc").GetComponent<UILabel>();
            UILabel process = item.transform.FindChild("taskProcess").GetComponent<UILabel>();
            UIProgressBar bar = item.transform.FindChild("ProgressBarSlot").GetComponent<UIProgressBar>();
            GameObject flying = item.transform.FindChild("taskflying").gameObject;
            GameObject completed = item.transform.FindChild("taskCompleted").gameObject;

            // The button is rebuilt on each refresh so onClick holds only the handler for the
            // current state, not one added per refresh.
            UIButton eb = item.GetComponent<UIButton>();
            if (eb != null)
            {
                GameObject.DestroyImmediate(eb);
            }
            eb = item.AddComponent<UIButton>();

            name.text = task.Name;
            desc.text = task.ProcessInfo;
            desc.color = task.ProcessInfoColor;
            process.text = string.Format("({0})", task.RateOfProcessStr);
            bar.value = task.RateOfProcess;

            // A completed task is handed in on click; any other state carries it on.
            eb.onClick.Add(new EventDelegate(() =>
            {
                if (task.TaskState == eTaskState.Completed)
                {
                    task.Sumbit();
                }
                else
                {
                    task.Execute();
                }
            }));
            if (task.TaskState == eTaskState.Uncompleted)
            {
                flying.SetActive(true);
                completed.SetActive(false);
            }
            else
            {
                flying.SetActive(false);
                completed.SetActive(true);
            }

            //star
            var starList = item.transform.FindChild("starList");
            // Stars are built only while the list holds just its template child, so they are added
            // once per item and never updated if Star changes later. Every star uses the same
            // sprite, picked by the total: 3 stars gives "Star_2" on each.
            if (starList.childCount <= 1)
            {
                UIGrid starGrid = starList.GetComponent<UIGrid>();
                var starItem = item.transform.FindChild("starList/item");
                var starNum = task.Star;
                if (starNum > 0)
                {
                    for (int i = 0; i < starNum; ++i)
                    {
                        GameObject clone = GameObject.Instantiate(starItem.gameObject) as GameObject;
                        clone.transform.SetParent(starList);
                        clone.SetActive(true);
                        clone.transform.localScale = Vector3.one;
                        clone.transform.localPosition = new Vector3(-16 * i, 0, 0);
                        clone.GetComponent<UISprite>().spriteName = "Star_" + (starNum - 1);
                        starGrid.Reposition();
                    }
                }
            }

        }
        void RefrashSpcialTask(Task task, GameObject item)
        {
            UILabel name = item.transform.FindChild("taskName").GetComponent<UILabel>();
            UILabel desc = item.transform.FindChild("taskDesc").GetComponent<UILabel>();

            UIButton eb = item.GetComponent<UIButton>();
            if (eb != null)
            {
                GameObject.DestroyImmediate(eb);
            }
            eb = item.AddComponent<UIButton>();

            name.text = task.Name;
            desc.text = task.Desc;
 
            eb.onClick.Add(new EventDelegate(() =>
            {
                task.Execute();
            }));
        }
        #endregion task handle

        public UnityEngine.Transform mGridTF
        {
            get { return mGrid.gameObject.transform; }
        }

        #region 新手引导

        /// <summary>
        /// If the list is collapsed, the guide pauses until the expand tween ends, then restarts
        /// and reports done. Otherwise it is done at once.
        /// </summary>
        void IGuideActionLayer.PreGuideAction()
        {
            IGuideActionLayer guiadeActionLayer = this;
            guiadeActionLayer.PreGuideActionDone = false;

            if(!mIsHide)
            {
                guiadeActionLayer.PreGuideActionDone = true;
                return;
            }
            GuideSysManager.GetInstance().Pause(this);

            mRootTP.SetOnFinished(delegate(){
                GuideSysManager.GetInstance().ReStart(this);
                // Clears the finish handler so later collapse toggles do not restart the guide
                // again.
                if(mRootTP.onFinished !=null)
                    mRootTP.onFinished.Clear();

                guiadeActionLayer.PreGuideActionDone = true;
                return;
            });
            // Calling the click handler with null runs the same toggle as a user click, so it
            // expands the list.
            mHideAllBtn.onClick(null);
            

        }

        void IGuideActionLayer.AfterGuideAction()
        {
        }

        bool IGuideActionLayer.CouldBeSkip(GameObject uiTarget)
        {
            return false;
        }

        System.Nullable<bool> IGuideActionLayer.PreGuideActionDone { get; set; }

        #endregion

        #region 碎片创建
        /// <summary>
        /// Shows the stone piece effect on the main panel for each floating stone or poet request
        /// clue whose condid matches this task; several matching clues each show one.
        /// </summary>
        void CheckShowStonePieceVFX(Task task, Vector3 startPos)
        {
            var configs = Database.CfgFloatingClue.GetAll();
            for (int i = 0; i < configs.Length; ++i)
            {
                if (configs[i].type == (int)eTaskType.FloatingStone || configs[i].type == (int)eTaskType.PoetRequest)
                {
                    if (configs[i].condid == task.ID)
                    {
                        Common.UIManager.Instance.FindUISceneByType<MainPanel>().ShowStonePieceVFX(startPos);
                    }
                }
            }
        }
        #endregion
    }

}
