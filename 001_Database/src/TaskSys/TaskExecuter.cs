/*
 * Turns a task's config into two chains of Actuator steps: mRootActuator does the task and
 * mSubmitActuator hands it in, and Update advances both on each call. A subclass's Execute calls
 * base.Execute, which resets the root chain and records a cross-map path when the target map
 * differs. It then calls LegalityCheck, which validates the target arrays and queues the common
 * start steps, and appends its own steps through the AddAction_ helpers. Moves go through
 * MoveToTarget or MoveToTargetSubmit, which store the path end in mPos or mSubmitNpcPos for the
 * arrival steps to measure against. CreateTaskExecuter picks the subclass from the config's type
 * and sub_type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Database;
using MapElement;
using UnityEngine;
using PelnoTra;
using Guild;
using Common;

namespace TaskSys
{
    internal class TaskExecuter
    {
        /// <summary>
        /// Set true by StartTask and Submit and false by ClearRunningData; read through IsWorking.
        /// </summary>
        private bool                                        mIsWorking = false;            
        /// <summary>
        /// mCfg must be assigned before AnalyzeTaskDialogue, which reads mCfg.story. Field
        /// initializers have already created mStateStoryHeap by this point.
        /// </summary>
        protected TaskExecuter(eTaskSubType subType, ITask taskInterface)
        {
            this.mSubType       = subType;
            this.mTaskInterface = taskInterface;
            this.mCfg           = taskInterface.TaskLocalInfo();
            AnalyzeTaskDialogue();
        }

        ~TaskExecuter()
        {

        }


        /// <summary>
        /// The result is kept in mBeginTaskExecute. If it is false, any LegalityCheck that follows
        /// also fails and no task steps are queued.
        /// </summary>
        public virtual void Execute()
        {
            mBeginTaskExecute = BeginTaskExecute();
            if (!mBeginTaskExecute)
            {
                return;
            }
            ClearAllState();
            //打断整个任务节的执行
            mRootActuator = new Actuator(() => true);
            // The fresh root is reset and then replaced by a root whose first step runs
            // ClearAllState. Every step a subclass adds afterwards follows that step.
            mRootActuator.Reset();
            mRootActuator = new Actuator(() =>
            {
                ClearAllState();
                return true;
            });
            
            // Fills mGotoTaregtMap only when the player is on a different map. StartTask uses
            // HavePathData to decide whether to add the cross-map steps.
            SetSpanMapInfo();            
        }

        /// <summary>
        /// Builds a fresh submit chain. A path to the submit NPC's map is set only when
        /// submit_task_npc is nonzero and its map name is found, and that path starts from the
        /// scene active at the time of this call.
        /// </summary>
        public virtual void Submit()
        {
            mIsWorking = true;
            mSubmitActuator = new Actuator(()=>true);
            mSubmitActuator.Reset();
            if (mCfg.submit_task_npc != 0)
            {
                string mapName = TaskUtil.Instance.GetMapName(mCfg.submit_task_npc, eTaskItemType.Npc);
                if (!String.IsNullOrEmpty(mapName))
                {
                    List<Vector3> vex = TaskUtil.Instance.GetMapTriggerPathToTargetMap(WorldState.activeScene.name, mapName);
                    mGotoSubmitNpcMap.SetPath(vex, mCfg);
                }
            }
            AddAction_TaskOverSubmit();
        }

        /// <summary>
        /// The root chain is advanced first, then the submit chain.
        /// </summary>
        public virtual void Update()
        {
            mRootActuator.Refrash();
            mSubmitActuator.Refrash();
        }

        public bool IsWorking
        {
            get
            {
                return mIsWorking;
            }
        }


        /// <summary>
        /// This is the override point for refusing execution; the default always allows it.
        /// </summary>
        protected virtual bool BeginTaskExecute()
        {
            return true;
        }



        /// <summary>
        /// Each story row holds a stage value followed by story ids, and rows shorter than 2 are
        /// skipped. The first row for a stage wins. For example, rows {0,101,102}, {0,200} and {3}
        /// give (eTaskStage)0 mapped to [101,102]; the second stage-0 row is ignored, and {3} is
        /// dropped for having no id.
        /// </summary>
        private void AnalyzeTaskDialogue()
        {
            int[][] story = mCfg.story;
            if (story == null)
            {
                return;
            }
            if (story.Length == 0)
            {
                return;
            }
            foreach (int[] arr in story)
            {
                if (arr.Length >= 2)
                {
                    List<int> matterList = new List<int>();
                    for (int i = 1; i < arr.Length; ++i)
                    {
                        matterList.Add(arr[i]);
                    }
                    eTaskStage stage = (eTaskStage)arr[0];
                    if (!mStateStoryHeap.ContainsKey(stage))
                    {
                        mStateStoryHeap.Add(stage, matterList.ToArray());
                    }
                }
            }
        }



        /// <summary>
        /// Fails when the root chain reports flying, or when either target array is null or has a
        /// length other than the given count. It also fails when mIsDoing has been set, or when
        /// BeginTaskExecute refused. On success it calls StartTask, so the start steps come before
        /// any step the caller adds next. For example, the dialogue executer passes (1,2), so
        /// target_conf {x} with target_conf_params {npc, y} passes, and a one-entry params array
        /// fails.
        /// </summary>
        protected bool LegalityCheck(uint firstParamCount, uint secendParamCount = 1)
        {
            // IsFlying is nullable, and only an explicit true blocks; null or false pass.
            bool? flying = mRootActuator.IsFlying();
            if (flying == true)
            {
                return false;
            }
            int[] target_conf = mCfg.target_conf;
            int[] target_conf_params = mCfg.target_conf_params;

            if (target_conf == null)
            {
                return false;
            }
            if (target_conf.Length != firstParamCount)
            {
                return false;
            }
            if (target_conf_params == null)
            {
                return false;
            }
            if (target_conf_params.Length != secendParamCount)
            {
                return false;
            }
            if (mIsDoing)
            {
                return false;
            }
            if (!mBeginTaskExecute)
            {
                return false;
            }
            StartTask();
            return true;
        }

        /// <summary>
        /// Runs the same checks as LegalityCheck but does not call StartTask, so no start steps are
        /// queued.
        /// </summary>
        protected bool LegalityCheckPure(uint firstParamCount, uint secendParamCount)
        {
            bool? flying = mRootActuator.IsFlying();
            if (flying == true)
            {
                return false;
            }
            int[] target_conf = mCfg.target_conf;
            int[] target_conf_params = mCfg.target_conf_params;

            if (target_conf == null)
            {
                return false;
            }
            if (target_conf.Length != firstParamCount)
            {
                return false;
            }
            if (target_conf_params == null)
            {
                return false;
            }
            if (target_conf_params.Length != secendParamCount)
            {
                return false;
            }
            if (mIsDoing)
            {
                return false;
            }
            if (!mBeginTaskExecute)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks only that the arrays are non-null, without any length checks. Unlike the
        /// two-argument overload, it does call StartTask.
        /// </summary>
        protected bool LegalityCheckPure()
        {
            bool? flying = mRootActuator.IsFlying();
            if (flying == true)
            {
                return false;
            }
            int[] target_conf = mCfg.target_conf;
            int[] target_conf_params = mCfg.target_conf_params;

            if (target_conf == null)
            {
                return false;
            }            
            if (target_conf_params == null)
            {
                return false;
            }
            if (mIsDoing)
            {
                return false;
            }
            if (!mBeginTaskExecute)
            {
                return false;
            }
            StartTask();
            return true;
        }


        /// <summary>
        /// Returns false, leaving the path untouched, when there is no active scene or the scene
        /// name already equals mCfg.maps. Otherwise it sets the trigger path from the current scene
        /// to mCfg.maps.
        /// </summary>
        protected bool SetSpanMapInfo()
        {
            if (WorldState.activeScene == null)
            {
                return false;
            }

            if (mCfg.maps == WorldState.activeScene.name)
            {// 当前玩家所在地图就是目标地图
                return false;
            }
                        
            List<Vector3> vex = TaskUtil.Instance.GetMapTriggerPathToTargetMap(WorldState.activeScene.name, mCfg.maps);
            mGotoTaregtMap.SetPath(vex, mCfg);
            return true;
        }

        //判断目标npc是否在当前地图存在
        protected bool JudgeHaveTarget(eTaskItemType itemType, int id)
        {
            // Finds the map entry holding the id for the item type, then searches the stub list
            // for that type. An item type other than the four handled leaves item null and gives
            // false.
            MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(id, itemType);
            if (mapInfo != null)
            {
                object item = null;
                if (itemType == eTaskItemType.Npc)
                {
                    item = mapInfo.mapNpcStubs.Find(stub => stub.m_id == id);
                }
                else if (itemType == eTaskItemType.Monster)
                {
                    item = mapInfo.mapMonsterStubs.Find(stub => stub.m_id == id);
                }
                else if(itemType == eTaskItemType.Collection)
                {
                    item = mapInfo.mapCollections.Find(stub => stub.m_id == id);
                }
                else if (itemType == eTaskItemType.UseableObj)
                {
                    item = mapInfo.mapUseableObjs.Find(stub => stub.m_id == id);
                }
                if (item == null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// MoveToTarget clears this flag and sets it true again before returning. It therefore
        /// stays false only when no local player was found, or when no move has been made.
        /// </summary>
        protected bool IsStartMove()
        {
            return mIsStartMove;
        }
        //开始任务
        protected void StartTask()
        {
            // mHaveReceiveNpc is set here when the steps are built and again when the move step
            // runs. If no map entry is found, it keeps its previous value.
            MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(mCfg.receive_task_npc, eTaskItemType.Npc);
            if (mapInfo != null)
            {
                NpcStubData npcItem = mapInfo.mapNpcStubs.Find(item =>item.m_id == mCfg.receive_task_npc);
                if (npcItem != null)
                {//任务接受人为挂接任务的npc
                    mHaveReceiveNpc = true;
                }
                else
                {
                    mHaveReceiveNpc = false;
                }
            }
            mIsWorking = true;
            // Auto attack is switched off first, so all start steps run with it off.
            AddAction_NotAutoAttack();
            // The cross-map StartMove and Arrival steps come before the move to the receiving NPC,
            // whose stub is looked up only when that step runs.
            if (mGotoTaregtMap.HavePathData())
            {//如果需要跨地图则添加跨地图引行动作
                mRootActuator.NextActuator = new Actuator(mGotoTaregtMap.StartMove);
                mRootActuator.NextActuator = new Actuator(mGotoTaregtMap.Arrival);
            }
          
            
            // Moves to within 5 units of the receiving NPC when its stub is found on a map. It
            // returns true either way.
            mRootActuator.NextActuator = new Actuator(() => 
                {
                   
                    MapInfoData.MapBody currentMapInfo = TaskUtil.Instance.GetBriefMapInfo(mCfg.receive_task_npc, eTaskItemType.Npc);
                    if (currentMapInfo != null)
                    {
                        NpcStubData npcItem = currentMapInfo.mapNpcStubs.Find(npcStub => npcStub.m_id == mCfg.receive_task_npc);
                        if (npcItem != null)
                        {//任务接受人为挂接任务的npc
                            mHaveReceiveNpc = true;
                            MoveToTarget(npcItem.m_pos, 5);
                            
                        }
                    }                    
                    
                    return true;
                });
            if (JudgeHaveTarget(eTaskItemType.Npc, mCfg.receive_task_npc))
            {
                AddAction_SetArriveTargetAction(true);
            }

            // Also queues another auto-attack-off step and clears mDelayTimeList.
            AddAction_SetTaskStory(eTaskStage.Start);
            // Resetting mPos to Impossible_2DPosition makes a later arrival step pass at once,
            // unless a new move sets a target first.
            mRootActuator.NextActuator = new Actuator(() => 
            {
                if (mPos != GameUtil.Impossible_2DPosition)
                {
                    mPos = GameUtil.Impossible_2DPosition;
                }
                return true;
            });
        }

         
        

        /// <summary>
        /// Only acts for the local player's code and a non-empty point list. It sums the segment
        /// lengths, skipping zero-length ones. For example, (0,0), (3,4), (3,10) gives 5 + 6 = 11,
        /// and a mount-up is requested when that reaches GetMinDistanceForMountUp. A single point
        /// gives 0.
        /// </summary>
        private void CheckRequsetMountUp(ulong code, List<Vector2> ptlist)
        {
            if (code == LPersistentData.playerCode
                && ptlist != null
                && ptlist.Count > 0
                )
            {
                float dis = 0;
                for (int i = 0; i < ptlist.Count - 1; i++)
                {
                    float sqrMag = (ptlist[i + 1] - ptlist[i]).sqrMagnitude;
                    if (sqrMag > 0)
                    {
                        float abcDis = (float)Math.Sqrt(sqrMag);

                        dis += abcDis;
                    }
                }

                float minMountUpDis = MountDatas.datas.GetMinDistanceForMountUp();
                if (dis >= minMountUpDis)
                {
                    Scene scene = WorldState.activeScene;
                    if (scene != null)
                    {
                        LocalPlayer lp = scene.Find<Character>(code) as LocalPlayer;
                        if (lp != null)
                        {
                            lp.RequsetMountUpEquiped();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the current move state and requests a move. If Action_MoveTo returns true, mPos
        /// is set to the target's x and z (y dropped); otherwise mPos keeps its old value. When the
        /// path-finding callback runs, it replaces mPos with the path's last point, sends the path
        /// to the server and checks for a mount-up.
        /// </summary>
        protected void MoveToTarget(Vector3 pos,float radiusDis = 5.0f)
        {
            LocalPlayer player = GameUtil.GetLocalPlayer();
            if(player != null)
            {
                ClearMoveTarget();

                mIsStartMove = false;
                bool b = player.Action_MoveTo(pos, radiusDis, (code, ptlist) =>
                {//寻路回调                    
                    // An empty path changes nothing and sends nothing.
                    if (ptlist.Count == 0)
                    {
                        return;
                    }

                    mPos = ptlist[ptlist.Count - 1];
                    NetCmd.SendMessage_MoveTo(code, ptlist);
                    mIsStartMove = true;

                    CheckRequsetMountUp(code, ptlist);                 
                });
                mPos = b ? new Vector2(pos.x, pos.z) : mPos;
                mIsStartMove = true;
                // The radius is shared by both move methods and read by both arrival steps.
                mRadiusDis = radiusDis;
            }
        }

        /// <summary>
        /// This mirrors MoveToTarget, but the target goes into mSubmitNpcPos, which the submit
        /// arrival step reads.
        /// </summary>
        protected void MoveToTargetSubmit(Vector3 pos, float radiusDis = 5.0f)
        {
            LocalPlayer player = GameUtil.GetLocalPlayer();
            if (player != null)
            {
                ClearMoveTarget();

                mIsStartMove = false;
                bool b = player.Action_MoveTo(pos, radiusDis, (code, ptlist) =>
                {//寻路回调
                    if (ptlist.Count == 0)
                    {
                        return;
                    }

                    mSubmitNpcPos = ptlist[ptlist.Count - 1];
                    NetCmd.SendMessage_MoveTo(code, ptlist);
                    mIsStartMove = true;

                    CheckRequsetMountUp(code, ptlist);                    
                });
                mSubmitNpcPos = b ? new Vector2(pos.x, pos.z) : mSubmitNpcPos;
                mIsStartMove = true;
                mRadiusDis = radiusDis;
            }
        }

        /// <summary>
        /// Always returns true, so a step using it never waits. Only with a live player, a
        /// PlayerController and its blackboard does it stop and clear the controller and lock the
        /// current position. It then either writes auto attack, which happens only while the HangUp
        /// menu is active, or erases it.
        /// </summary>
        protected bool SwitchToAutoAttack(bool autoAttack)
        {
            if (WorldState.activeScene != null)
            {
                LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
                if (player != null && !player.IsDead())
                {
                    if (player.actionCmdController != null)
                    {
                        PlayerController playerController = player.actionCmdController as PlayerController;
                        if (playerController != null)
                        {
                            if (playerController.blackboard != null)
                            {
                                PelnoTra.PlayerBT.Blackboard backboard = playerController.blackboard;
                                playerController.StopAction();
                                playerController.Clear();
                                backboard.lockedPostion = player.position;
                                if (autoAttack)
                                {
                                    if (MainMenuPanel.IsMenuActive(TMenuType.HangUp))
                                    {
                                        backboard.Write_AutoAttack();
                                    }
                                }
                                else
                                {
                                    backboard.Erase_AutoAttack();
                                }

                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only when a local player exists and its "run" animation is playing.
        /// </summary>
        protected bool JudgeIsRun()
        {
            LocalPlayer player = GameUtil.GetLocalPlayer();
            if (player != null && player.animation.IsPlaying("run"))
            {
                return true;
            }
            return false;
        }

        public void Release()
        {
            mGotoTaregtMap.Release();
            mGotoSubmitNpcMap.Release();
        }

        //清除本次运行的相关数据
        public virtual void ClearRunningData()
        {
            // Replaces both chains with single finished steps and re-enables execution, so the
            // next Execute rebuilds from scratch. mIsDoing, mPos and mSubmitNpcPos keep their
            // values.
            mGotoTaregtMap.Clear();
            mGotoSubmitNpcMap.Clear();
            mRootActuator = new Actuator(() => true);
            mSubmitActuator = new Actuator(() => true);
            mBeginTaskExecute = true;
            mIsWorking = false;
        }

        /// <summary>
        /// Sends the task id to the server; it is called by the arrival-stage story step.
        /// </summary>
        protected void TriggerTaskBuff()
        {
            Network.Messages.U2GS_TriggerTaskBuff tra = new Network.Messages.U2GS_TriggerTaskBuff();
            tra.m_taskID = mCfg.id;
            Network.Networker.Instance.SendMessage(tra);
        }

        protected void ClearAllState()
        {
        }
        protected void ClearMoveTarget()
        {
            // Does nothing when the shared blackboard is null. Otherwise it erases all entries,
            // clears the player's selection, erases the continue-move and move-to entries, and
            // stops the controller's action.
            if (LPersistentData.backboard != null)
            {
                LPersistentData.backboard.EraseAll();
                GameUtil.GetLocalPlayer().ClearCurrentSelection();
                LPersistentData.backboard.Erase_ContinueMoveToTarget();
                LPersistentData.backboard.Erase_MoveTo();
                LPersistentData.backboard.controller.StopAction();
            }
        }

        //添加进入非自动战斗
        protected virtual void AddAction_NotAutoAttack(Actuator actuator = null)
        {
            // A null actuator means the root chain; the submit flow passes mSubmitActuator.
            if (actuator == null)
            {
                actuator = mRootActuator;
            }
            actuator.NextActuator = new Actuator(() =>
            {
                return SwitchToAutoAttack(false);
            });
        }
        //添加进入自动战斗状态
        protected void AddAction_AutoAttack()
        {
            // Root chain only. Auto attack is written only if the HangUp menu is active when the
            // step runs.
            mRootActuator.NextActuator = new Actuator(() =>
            {
                return SwitchToAutoAttack(true);
            });
        }
        //添加播放剧情的行动,如果下一个阶段不需要剧情则返回false
        protected bool AddAction_SetTaskStory(eTaskStage stage, Actuator actuator = null)
        {
            // Returns false for Doing or for a stage without story ids, and true when a story is
            // queued. It also returns true for Over on the root chain when a submit NPC exists;
            // that story is then left to the submit chain.
            if (actuator == null)
            {
                actuator = mRootActuator;
            }
            // Every call clears the delay list and queues an auto-attack-off step before anything
            // else, even when it returns false.
            mDelayTimeList.Clear();
            AddAction_NotAutoAttack(actuator);

            if (stage == eTaskStage.Doing)
            {
                return false;
            }
            // The buff trigger is queued for ArravalTarget even when that stage has no story.
            if (stage == eTaskStage.ArravalTarget)
            {
                actuator.NextActuator = new Actuator(() => 
                {
                    TriggerTaskBuff();                    
                    return true;
                });
            }
            
            if (!mStateStoryHeap.ContainsKey(stage))
            {
                return false;
            }
            if (mCfg.submit_task_npc != 0 && stage == eTaskStage.Over && actuator == mRootActuator)
            {
                return true;
            }
            int[] data = mStateStoryHeap[stage];
            // Only the first story id of the stage is opened. The task interface is passed on the
            // submit chain, or for Over on the root chain when there is no submit NPC; otherwise
            // it is not passed.
            actuator.NextActuator = new Actuator(() =>
            {//播放剧情                                              
                if (actuator == mSubmitActuator)
                {
                    NpcDialoguePanel.Open(data[0], null, mTaskInterface);
                }
                else
                {
                    if (stage == eTaskStage.Over && mCfg.submit_task_npc == 0)
                    {
                        NpcDialoguePanel.Open(data[0], null, mTaskInterface);
                    }
                    else
                    {
                        NpcDialoguePanel.Open(data[0], null);
                    }
                }
                return true;
            });
            // Holds the chain until the dialogue panel reports it is over.
            actuator.NextActuator = new Actuator(() =>
            {
                return NpcDialoguePanel.IsOver();
            });
            return true;
        }

        /// <summary>
        /// Same as AddAction_SetTaskStory except that no buff trigger is queued for ArravalTarget.
        /// </summary>
        protected bool AddAction_SetTaskStory_NoBuff(eTaskStage stage, Actuator actuator = null)
        {
            if (actuator == null)
            {
                actuator = mRootActuator;
            }
            mDelayTimeList.Clear();
            AddAction_NotAutoAttack(actuator);

            if (stage == eTaskStage.Doing)
            {
                return false;
            }                        

            if (!mStateStoryHeap.ContainsKey(stage))
            {
                return false;
            }
            if (mCfg.submit_task_npc != 0 && stage == eTaskStage.Over && actuator == mRootActuator)
            {
                return true;
            }
            int[] data = mStateStoryHeap[stage];
            actuator.NextActuator = new Actuator(() =>
            {//播放剧情  
                if (actuator == mSubmitActuator)
                {
                    NpcDialoguePanel.Open(data[0], null, mTaskInterface);
                }
                else
                {
                    if (stage == eTaskStage.Over && mCfg.submit_task_npc == 0)
                    {
                        NpcDialoguePanel.Open(data[0], null, mTaskInterface);
                    }
                    else
                    {
                        NpcDialoguePanel.Open(data[0], null);
                    }
                }
                return true;
            });
            actuator.NextActuator = new Actuator(() =>
            {
                return NpcDialoguePanel.IsOver();
            });
            return true;
        }

        //添加播放过程中对话的行动,如果下一个阶段不需要剧情则返回false
        protected virtual bool AddAction_SetTaskDoingStory()
        {
            // Reports whether the Doing stage has story ids.
            if (!mStateStoryHeap.ContainsKey(eTaskStage.Doing))
            {
                return false;
            }
            int[] data = mStateStoryHeap[eTaskStage.Doing];
            return true;
        }

        //添加有到达过程的相关行动
        protected void AddAction_SetArriveTargetAction(bool isTalk = true)
        {
            // isTalk true first waits until a move has started.
            if (isTalk)
            {
                mRootActuator.NextActuator = new Actuator(() => 
                { return IsStartMove(); });
            }
            // Arrival means being within mRadiusDis + 0.5 of mPos and not playing "run". For
            // example, with radius 5 an idle player 5.3 away arrives, while one 5.6 away does not.
            // An unset mPos passes immediately.
            mRootActuator.NextActuator = new Actuator(() =>
            {//测试是否到达寻路的目标位置                
                LocalPlayer player = GameUtil.GetLocalPlayer();
                if (mPos != GameUtil.Impossible_2DPosition)
                {
                    bool b = (player.position2d - mPos).magnitude <= mRadiusDis + 0.5;

                    if (b)
                    {
                        if (player.animation.IsPlaying("run"))
                        {
                            b = false;
                        }
                        else
                        {
                            b = true;
                        }
                    }
                    return b;
                }
                return true;
            });
        }

        //添加提交任务行为中有到达过程的相关行动
        protected void AddAction_SetArriveTargetAction_Submit()
        {
            // The move state is cleared when these steps are built, not when they run.
            ClearMoveTarget();

            mSubmitActuator.NextActuator = new Actuator(() =>
            { return IsStartMove(); });

            mSubmitActuator.NextActuator = new Actuator(() =>
               {//测试是否到达寻路的目标位置                
                   // Uses the same test as the root arrival step, against mSubmitNpcPos.
                   if (mSubmitNpcPos != GameUtil.Impossible_2DPosition)
                   {
                       bool b = (GameUtil.GetLocalPlayer().position2d - mSubmitNpcPos).magnitude <= mRadiusDis + 0.5;
                       if (b)
                       {
                           if (GameUtil.GetLocalPlayer().animation.IsPlaying("run"))
                           {
                               b = false;
                           }
                           else
                           {
                               b = true;
                           }
                       }
                       return b;
                   }
                   return true;
               });            
        }
        /// <summary>
        /// Sets the flag at once rather than as a step. From then on, LegalityCheck and both
        /// LegalityCheckPure overloads fail.
        /// </summary>
        protected void AddAction_SetExecuterFlyingState()
        {
            mIsDoing = true;
        }

        /// <summary>
        /// Waits for the Completed state, optionally plays the Over story, then calls
        /// RefrashNetInfo with null.
        /// </summary>
        protected void AddAction_TaskOver(bool needTalk = true)
        {
            mRootActuator.NextActuator = new Actuator(() =>
            {
                return mTaskInterface.TaskState() == eTaskState.Completed;
            });
            if (needTalk)
            {
                AddAction_SetTaskStory(eTaskStage.Over);
            }
            mRootActuator.NextActuator = new Actuator(() =>
            {
                mTaskInterface.RefrashNetInfo(null);
                return true;
            });           
        }
        /// <summary>
        /// Steps in order: wait for Completed, cross-map move if a path exists, move to within 3
        /// units of the submit NPC, arrival wait when its stub is known, Over story, then
        /// SubmitTask. With submit_task_npc 0, only the wait and SubmitTask do anything.
        /// </summary>
        protected void AddAction_TaskOverSubmit()
        {
            mSubmitActuator.NextActuator = new Actuator(() =>
            {
                return mTaskInterface.TaskState() == eTaskState.Completed;
            });
            if (mGotoSubmitNpcMap.HavePathData())
            {                
                mSubmitActuator.NextActuator = new Actuator(mGotoSubmitNpcMap.StartMove);
                mSubmitActuator.NextActuator = new Actuator(mGotoSubmitNpcMap.Arrival);
            }
            
            mSubmitActuator.NextActuator = new Actuator(() =>
                {
                    if (mCfg.submit_task_npc == 0)
                    {
                        return true;
                    }
                    MapInfoData.MapBody currentMapInfo = TaskUtil.Instance.GetBriefMapInfo(mCfg.submit_task_npc, eTaskItemType.Npc);
                    if (currentMapInfo != null)
                    {
                        NpcStubData npcItem = currentMapInfo.mapNpcStubs.Find(npcStub => npcStub.m_id == mCfg.submit_task_npc);
                        if (npcItem != null)
                        {
                            MoveToTargetSubmit(npcItem.m_pos, 3);
                        }
                    }
                    
                    return true;
                });
            if (mCfg.submit_task_npc != 0)
            {
                MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(mCfg.submit_task_npc, eTaskItemType.Npc);
                if (mapInfo != null)
                {
                    NpcStubData npcItem = mapInfo.mapNpcStubs.Find(npcStub => npcStub.m_id == mCfg.submit_task_npc);
                    if (npcItem != null)
                    {
                        AddAction_SetArriveTargetAction_Submit();
                    }
                }
                AddAction_SetTaskStory(eTaskStage.Over, mSubmitActuator);
            }
            mSubmitActuator.NextActuator = new Actuator(() =>
            {
                mTaskInterface.SubmitTask();
                return true;
            });                        
        }

        /// <summary>
        /// The DelayAction is created when the step is added, and the step holds until it reports
        /// over.
        /// </summary>
        protected void AddAction_DelayTime(float time)
        {
            DelayAction da = new DelayAction(time);
            mDelayTimeList.Add(da);

            mRootActuator.NextActuator = new Actuator(() => 
            {
                return da != null ? da.IsOver() : true;
            });
        }
        //-------------以下引用同余atuator中的成员-----
        protected GotoTargetMapAction                       mGotoTaregtMap      = new GotoTargetMapAction();
        /// <summary>
        /// Filled by Submit with the path to the submit NPC's map; mGotoTaregtMap holds the path to
        /// the task's target map.
        /// </summary>
        protected GotoTargetMapAction                       mGotoSubmitNpcMap   = new GotoTargetMapAction();


        /// <summary>
        /// Filled by AddAction_DelayTime and cleared by each story helper.
        /// </summary>
        protected List<DelayAction>                         mDelayTimeList      = new List<DelayAction>();      //延时队列
        /// <summary>
        /// Maps a story stage to the story ids after the stage column.
        /// </summary>
        private Dictionary<eTaskStage, int[]>               mStateStoryHeap     = new Dictionary<eTaskStage, int[]>();          //各剧情阶段保存的剧情id

        /// <summary>
        /// False after BeginTaskExecute refuses, which makes LegalityCheck fail; ClearRunningData
        /// sets it back to true.
        /// </summary>
        protected bool                                      mBeginTaskExecute   = true;                             //任务是否可以正常执行

        //-------------执行器--------
        protected Actuator                                  mRootActuator       = new Actuator(() => true);     //执行器的出根节点
        /// <summary>
        /// Replaced by Submit and by ClearRunningData.
        /// </summary>
        protected Actuator                                  mSubmitActuator     = new Actuator(() => true);    //提交
        //------------ 可变的相关数据-------
        protected Vector2                                   mPos                = GameUtil.Impossible_2DPosition;                       //要寻路的目标位置xz
        /// <summary>
        /// Impossible_2DPosition means no target, and the submit arrival step then passes at once.
        /// </summary>
        protected Vector2                                   mSubmitNpcPos       = GameUtil.Impossible_2DPosition;
        protected bool                                      mHaveReceiveNpc     = false;                       //任务接受人是否为当前地图一npc
        /// <summary>
        /// Set by AddAction_SetExecuterFlyingState; it makes every LegalityCheck variant fail.
        /// </summary>
        private bool                                        mIsDoing            = false;
        private bool                                        mIsStartMove        = false;
        /// <summary>
        /// The last radius passed to either move method.
        /// </summary>
        private float                                       mRadiusDis          = 5.0f;
        protected eTaskSubType                              mSubType;
        protected Cfgtask                                   mCfg;
        protected ITask                                     mTaskInterface;


        //-----------------------------固定方法---------
        public static TaskExecuter CreateTaskExecuter(ITask taskInterface)
        {
            // A null interface gives null.
            if (taskInterface == null)
            {
                return null;
            }
            Cfgtask cfg = taskInterface.TaskLocalInfo();
            // Type 5 is checked first, so such a config gets SpecialUITaskExecuter whatever its
            // sub_type. An unlisted sub_type gives null.
            if (cfg.type == 5)
            {
                return new SpecialUITaskExecuter(cfg, taskInterface);
            }
            switch ((eTaskSubType)cfg.sub_type)
            {
                case eTaskSubType.KillMonster:
                    return new KillMonsterTaskExecuter(cfg, taskInterface);
                case eTaskSubType.Collect:
                    return new CollectTaskExecuter(cfg, taskInterface);
                case eTaskSubType.Dialogue:
                    return new DialogueTaskExecuter(cfg, taskInterface);
                case eTaskSubType.GameLevel:
                    return new GameLevelTaskExecuter(cfg, taskInterface);
                case eTaskSubType.Gather:
                    return new GatherTaskExecuter(cfg, taskInterface);
                case eTaskSubType.RealTimeFight:
                    return new RealTimeFightTaskExecuter(cfg, taskInterface);
                case eTaskSubType.UseItem:
                    return new UseItemTaskExecuter(cfg, taskInterface);
                case eTaskSubType.DoSth:
                    return new DoSthTaskExecuter(cfg, taskInterface);
                case eTaskSubType.Transfer:
                    return new TransferTaskExecuter(cfg, taskInterface);
                case eTaskSubType.Protection:
                    return new ProtectionTaskExecuter(cfg, taskInterface);
                case eTaskSubType.Activity:
                    return new ActivityTaskExecuter(cfg, taskInterface);
                case eTaskSubType.SystemFunc:
                    return new SystemFuncTaskExecuter(cfg, taskInterface);
                case eTaskSubType.HandIn:
                    return new HandInTaskExecuter(cfg, taskInterface);
                default:
                    return null;                
            }
        }
    }
}
