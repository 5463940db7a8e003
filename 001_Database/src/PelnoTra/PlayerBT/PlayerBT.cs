/*
 * Builds one static player behaviour tree and runs it once per frame against a shared Blackboard,
 * which the caller must install with SetBlackboard before calling Run. The static constructor
 * wires a root priority selector whose children come in a fixed order: side-effect checks for a
 * nearby life-skill Npc and auto-fight range, then joystick or click movement, clicked-target
 * selection, and interaction with collections, usable objects and Npcs. Immediate skills,
 * stop-to-fight, auto-fight skill choice, dungeon path finding, and normal skill use or chase
 * follow. Each Run evaluates the root, ticks it when it passes, ticks the blackboard and then
 * erases per-frame input. Several preconditions write to the blackboard while being evaluated, so
 * the evaluation order itself changes state.
 */
using UnityEngine;
using System.Collections.Generic;
using PelroTo;
using Network;
using Network.Messages;
using Common;
using BehaviorTree;
using Database;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// description: 
    /// * PlayerBT 是用于玩家控制的行为树
    /// * 树的输入是由PlayerController发出的指令
    /// * 树的输出是IActionCmd命令，输入部分
    /// </summary>

    public static class PlayerBT
    {
        /// <summary>
        /// Also resets the last debug record so the new blackboard starts with no comparison text.
        /// </summary>
        public static void SetBlackboard(Blackboard blackboard)
        {
            m_blackboard = blackboard;
            LastFrameRecord = string.Empty;
        }

        /// <summary>
        /// SetBlackboard must run first; a null blackboard throws at the owner check, while a
        /// blackboard without an owner skips the whole frame.
        /// </summary>
        public static void Run(float deltaTime)
        {
            if (m_blackboard.owner == null)
            {
                return;
            }

            BTDebugger.enabled = false;
            BTDebugger.BeginSample();

            //  Tick blackboard
            m_blackboard.DeltaTime = deltaTime;

            //  Tick behavior tree
            if (m_root.Evaluate(m_blackboard))
            {
                // The blackboard is passed as both input and output, so nodes read and write the
                // same state.
                m_root.Tick(m_blackboard, m_blackboard);
            }

            //  Tick after root
            m_blackboard.Tick(deltaTime);

            if (BTDebugger.enabled)
            {
                string record = BTDebugger.EndSample();
                if (record != LastFrameRecord)
                {
                    LastFrameRecord = record;
                }
            }

            // Per-frame input is erased last, so every node and the blackboard tick see this
            // frame's input flags first.
            m_blackboard.PreFrameErase();
        }



        #region 子节点的优先级，需要通过意图表来体现
        /*
         * 输入并且不锁定任何攻击目标
         
         * 输入并且锁定了攻击目标
         * 输入并且靠近了锁定目标，但是锁定目标不打算交互
         *
         * 输入并且 对象并不是使用型目标
         * 输入并且 有合法目标 并且 合法目标是使用型目标 并且 距离合法目标不足2米
         * 
         * 自动战斗状态
         * * 优先技能选择条件： 距离为0.8米内，敌人活着，没有技能和敌人发生碰撞 ==>  先于 追击
         * * 追击技能选择条件： 距离在移动到目标技能距离（前项判断无法模拟这个判断条件）

         * 正常战斗状态
         * * 选择技能作为默认释放技能： 鼠标选择角色施放技能，那么技能作为默认技能释放
         * * 选择友金作为释放技能： 鼠标选择友方角色后施放技能，那么技能作为默认技能释放
         * 
         * 这里面首先要计算出，是否有合法的技能对象需要攻击
         */
        #endregion

        #region 输入分支
        private static BehaviorTree.Node m_root;
        /// <summary>
        /// Shared by every node; null until SetBlackboard is called.
        /// </summary>
        private static Blackboard m_blackboard;
        #region 输入分支-移动
        private static Sequence Sequence_Input_Move;
        #endregion

        #region 输入分支-目标选择
        private static Sequence Sequence_Input_SelectTarget;
        #endregion

        #endregion

        #region 交互分支
        private static PrioritySelector PrioritySelector_Handle_Collection;
        private static PrioritySelector PrioritySelector_Handle_UseableObject;
        private static PrioritySelector PrioritySelector_Handle_Npc;
        private static PrioritySelector PrioritySelector_Interactive_WithObject;
        #endregion

        #region 使用瞬发技能
        private static PrioritySelector PrioritySelector_Use_ImmediateSkill;
        #endregion

        #region 自动战斗和通用战斗主要逻辑分支
        private static FAction Action_StopMoveIfCanFight;
        private static FAction Action_AutoFight;
        private static FAction Action_PathFindingInCopy;
        private static FPrecondition Precondition_NormalFight;
        private static PrioritySelector PrioritySelector_NormalFight;
        #endregion

        #region 杂项
        private static FAction Action_CheckNearByNpc;
        private static FAction Action_CheckOtherInfo;
        private static FPrecondition CheckNearByNpc;
        #endregion

        /// <summary>
        /// Replaced only when a frame's debug record differs from the previous one.
        /// </summary>
        private static string LastFrameRecord;

        #region 创建行为
        #region 输入节点
        /// <summary>
        /// Passes on a move touch, an active drag or a just-ended drag, or while a move-to is still
        /// running with no new input. On new input it flags the current skill to break. Unless the
        /// owner is returning to a locked position, it also clears combat and auto-miss state,
        /// except when a locked attack is running under auto-attack.
        /// </summary>
        static bool Precondition_InputMove(Blackboard o)
        {
            bool ret = o.moveTouched || o.isDraging || o.isDragJustEnd;
            if (ret)//检查是否前置条件满足
            {
                o.Write_BreakSkillFlag(true);
                if (o.backtoLockedPos == false)
                {
                    if (o.lockedAttackFlag == false || o.autoAttack == false)
                    {
                        o.IsAutoMiss = false;
                        o.EraseCombat();
                        o.Clean_AllAutoMissFlag();
                    }
                }
            }

            //  正在移动中，但是没有点击动作
            return ret || o.isInMoveTo;
        }
        #endregion

        #region 交互节点
        /// <summary>
        /// Passes when there is a selected target or an auto-miss target, the selection is not
        /// marked handled (value 1), and no miss object is being handled. IsHandlingMissObj is
        /// first reset when neither target exists and no answer is awaited, so a stale flag cannot
        /// block a later selection.
        /// </summary>
        static bool Precondition_InteractiveWithObject(Blackboard o)
        {
            if(o.GetAutoMissTarget() == null && o.owner.GetCurSelectedTarget() == null && !o.IsWaitForAnswer)
            {
                o.IsHandlingMissObj = false;
            }
            //  地面点击，没有敌人。拾东西 或者 使用
            if (o.owner != null && o.owner.model != null)
            {
                if ((o.owner.GetCurSelectedTarget() != null
                     || o.GetAutoMissTarget() != null)
                    && o.hasSelectObjectHandled != 1
                    && !o.IsHandlingMissObj)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        #endregion

        #region 战斗节点
        /// <summary>
        /// When auto-attack has a target during dungeon path finding, the controller's actions are
        /// stopped and cleared and path finding is turned off, so combat takes over from walking.
        /// While auto-attack is waiting and not path finding, the node fails and drops any skill
        /// not chosen by hand click. Otherwise it needs a usable skill, an attack target and no
        /// pending skill with a main target.
        /// </summary>
        static bool Precondition_AutoFight(Blackboard o)
        {
            if (o.attackTarget != null && o.autoAttack && o.copyPathFinding)
            {
                PlayerController controller = o.owner.actionCmdController as PlayerController;
                if (controller != null)
                {
                    controller.StopAction();
                    controller.Clear();
                }
                o.Write_CopyPathFinding(false);
            }

            if (o.autoAttack && !o.IsWaitTimeHangOver && !o.copyPathFinding)
            {
                if (o.skillProto != null && !o.skillProto.m_isHandClick)
                {
                    o.Erase_UseSkillProto();
                }
                return false;
            }
            return CombatUtil.CanUseSkill(o.owner, o) && o.attackTarget != null && (o.skillProto == null || o.skillMainlyTarget == null);
        }

        /// <summary>
        /// Picks a skill and its targets for the current attack target: a matched skill under
        /// auto-attack, otherwise the combo follow-up of the general skill. Only when targets
        /// resolve are the skill, targets and attack target written with a 0.8 combat radius; every
        /// other outcome erases the current combat. A transformed skin skips everything, including
        /// the path-finding reset.
        /// </summary>
        static void Action_AutoFight_ChooseSkill_And_Target(Blackboard o)
        {
            if (o.owner.skin.isTransform)
                return;
            /**
             * 问题1, 如果直接选中Npc或可使用对象作为目标, 
             * AutoAttack后, 不应该直接使用技能. 
             */
            Character combatTarget = o.attackTarget;

            // A result of 0 means no usable skill, so the proto is not written and combat is
            // erased below.
            uint skillKindId = o.autoAttack
                                ? CombatUtil.MatchSkillID(o.owner, combatTarget)
                                : o.owner.skills.CheckComboSkill(o.owner.skills.generalSkill.m_id, false);

            bool bClearSkillTarget = true;

            //  Check is use-able
            if (skillKindId != 0)
            {
                o.Write_UseSkillProto(skillKindId);
                o.Erase_SkillTargets();
                
                //  支援技能需要优先判断是否有死亡态的目标
                if (Singleton<SkillManager>.Instance.IsAssistSkill(o.skillID))
                {
                    // Assist skills search for their own target with unlimited range, replacing
                    // the attack target.
                    combatTarget = CombatUtil.GetAttackableTarget(o.owner, o.skillID, float.MaxValue);
                }

                //  设置攻击目标
                if (CombatUtil.IsMainTargetValid(o.owner, o.skillID, combatTarget))
                {
                    //  设置攻击目标成功
                    List<Character> targets = CombatUtil.MatchSkillTarget(o.owner, o.skillID, combatTarget);
                    if (targets != null && targets.Count > 0)
                    {
                        o.Write_SkillTargets(targets);
                        o.Write_AttackTarget(combatTarget);
                        o.Write_RadiusCombatDistance(0.8f);
                        bClearSkillTarget = false;
                    }
                }
            }
            //  当前技能无效，清空战斗目标
            if (bClearSkillTarget)
            {
                o.EraseCurrCombat();
            }

            // Path finding is switched off after any skill choice, whether or not targets were
            // found.
            if (o.copyPathFinding)
            {
                /**
                 * 停止副本自动寻路
                 */
                o.Write_CopyPathFinding(false);
            }
        }

        /// <summary>
        /// Passes only when the owner could cast but has no attack target and no pending skill with
        /// a main target, auto-attack or auto-move is on, and the map is a dungeon or planes map.
        /// The progress panel must also show the run as unfinished; a missing panel or process
        /// gives false.
        /// </summary>
        static bool Precondition_PathFindInCopy(Blackboard o)
        {
            if (CombatUtil.CanUseSkill(o.owner, o) && CombatUtil.CheckUseSkillFsm(o.owner)
                && (o.autoAttack || o.copyMapAutoMove) 
                && o.attackTarget == null && (o.skillProto == null || o.skillMainlyTarget == null))
            {
                bool bPathFinding = false;
                if (o.owner.scene != null)
                {
                    int curMapId = o.owner.scene.mapId;
                    if (CombatUtil.CheckCopyMapType(curMapId) || CombatUtil.CheckPlanesMapType(curMapId) )
                    {
                        CopyProcessPanel panel = UIManager.Instance.FindUISceneByType<CopyProcessPanel>(false);
                        if (panel != null && panel.process != null)
                        {
                            // Example: schedule 3 of 3 with all sub-schedules complete stops
                            // walking; 3 of 3 with one sub-schedule open, or 2 of 3, keeps
                            // walking.
                            if (panel.process.m_curSchedule == panel.process.m_allSchedule
                                && CopyProcessPanel.IsSubScheduleComplete(panel.process.m_scheduleList))
                            {
                                bPathFinding = false;
                            }
                            else
                            {
                                bPathFinding = true;
                            }
                        }
                    }
                }

                return bPathFinding;
            }
            return false;
        }

        /// <summary>
        /// Uses the current schedule number as a one-based index into the map's sub-condition list,
        /// so schedule 2 reads entry 1, whose key names a schedule config. If a collection listed
        /// by that config exists in the scene, it is selected. Otherwise the config's first two
        /// pathfinding values become a move target, and dungeon path finding is switched on.
        /// </summary>
        static void Action_PathFindInCopy(Blackboard o)
        {
            if (o.owner.scene != null)
            {
                Cfgmapsetting setting = Cfgmapsetting.Get(o.owner.scene.mapId);
                CopyProcessPanel panel = UIManager.Instance.FindUISceneByType<CopyProcessPanel>(false);
                if (panel != null)
                {
                    Network.Messages.GS2U_CopyMapProcess process = panel.process;
                    if (process != null)
                    {
                        List<KeyValuePair<int, int>> schedules = setting.m_lstCopySubCondition;
                        // The count check bounds the one-based index from above; with 3 entries,
                        // schedule 3 reads index 2 and schedule 4 is skipped.
                        if (schedules != null && schedules.Count > process.m_curSchedule - 1)
                        {
                            KeyValuePair<int, int> schedule = schedules[process.m_curSchedule - 1];
                            int subSchId = schedule.Key;
                            CfgcopymapScheduleInit scheduleInit = CfgcopymapScheduleInit.Get(subSchId);
                            if (scheduleInit != null)
                            {
                                float[] pathFindTarget = scheduleInit.pathfinding;
                                bool bFoundObj = false;
                                /**
                                 * 查找阶段中的可采集对象
                                 */
                                if(scheduleInit.addcollect.Length > 0)
                                {
                                    for (int index = 0; index < scheduleInit.addcollect.Length; ++index)
                                    {
                                        // Each addcollect row's first value is matched against
                                        // collection ids, and the first row with a collection
                                        // present in the scene wins.
                                        Collection col = o.owner.scene.entities.listCollection.Find(
                                        delegate(Collection obj)
                                        {
                                            return obj.id == scheduleInit.addcollect[index][0];
                                        });
                                        if (col != null)
                                        {
                                            o.Write_ObjectSelected(col);
                                            o.Write_ObjectSelected(col);
                                            bFoundObj = true;
                                            break;
                                        }
                                    }
                                }

                                if(!bFoundObj)
                                {
                                    /**
                                     * 采用坐标寻路
                                     */
                                    if (pathFindTarget.Length > 1)
                                    {
                                        // Values are truncated to int, so 12.7 becomes 12; the
                                        // second value becomes the z coordinate, and y is fixed at
                                        // 0.
                                        int x = (int) pathFindTarget[0];
                                        int y = (int) pathFindTarget[1];
                                        o.Write_MoveTo(new Vector3(x, 0.0f, y));
                                        // With this flag set, Precondition_AutoFight stops the
                                        // walk once an auto-attack target appears.
                                        o.Write_CopyPathFinding(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /* 辅助节点 - 战斗未发生之前(原理，角色在移动中并且移动经过了目标角色)判断技能是否可以使用，
         *          如果可以使用，那么立即停止移动发送停止移动命令
         *          1, 有合法的攻击目标
         *          2, 合法的攻击目标不是锁定型目标
         *          3, 表示技能目标的选择在技能条目中是合法的。之所以这么长的名字，是不想改变这个节点管理的对象
         */
        #endregion
        static bool Precondition_CheckNearByNpc(Blackboard o)
        {
            // Always returns false, so its action never runs; the node exists for the side effects
            // of evaluation each frame. canUseLifeSkill flips when the owner crosses the Npc body
            // radius plus 2, and the main panel's life-skill button is updated only on such a
            // flip.
            if (o.lifeSkillNpc == null)
                return false;
            //  如果已经在和Npc交互， 就不再切换交互状态
            MainPanel mainpannel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            Npc npc = o.lifeSkillNpc;
            bool modifyflag = false;
            // Example: a body radius of 1.5 gives a threshold of 3.5. At 3.0 away the button
            // shows, beyond 3.5 it hides and the Npc is erased, and at exactly 3.5 nothing
            // changes.
            if ((o.owner.position2d - npc.position2d).magnitude < npc.skin.body.radius + 2f &&
                o.canUseLifeSkill == false)
            {
                modifyflag = true;
                o.canUseLifeSkill = true;
            }
            else if ((o.owner.position2d - npc.position2d).magnitude > npc.skin.body.radius + 2f &&
                     o.canUseLifeSkill == true)
            {
                modifyflag = true;
                o.canUseLifeSkill = false;
                o.Erase_LifeSkillNpc();
            }
            if (modifyflag)
            {
                if (mainpannel != null)
                {
                    mainpannel.ShowLifeSkillBtn(o.canUseLifeSkill, o.canUseLifeSkill ? o.lifeSkillNpc : null);
                }
            }
            // A drag that ends during the LifeSkill state shows a prompt and erases the joystick
            // end command.
            if (o.isDragJustEnd && o.controller.host.fsm.GetCurrentState().GetId() == (uint)FsmState.LifeSkill)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                                                Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_ing));
                o.Erase_JoystickCmdEnd();
            }
            return false;

        }

        /// <summary>
        /// Returns true only when the local player ends a drag while auto-attacking a target
        /// farther than atuoFightOverRadius; auto-attack is erased at that point, and the node it
        /// guards has no action.
        /// </summary>
        static bool Precondition_CheckOtherInfo(Blackboard bd)
        {
            if (bd.isDragJustEnd)
            {
                Character host = bd.controller.host;
                if (host.IsLocalPlayer() && bd.autoAttack && bd.attackTarget != null &&
                    Vector3.Distance(host.position, bd.attackTarget.position) > CombatUtil.atuoFightOverRadius)
                {
                    //  当角色的目标在视野 A 角色无法看到 B 时，玩家通过摇杆离开A，会自动取消自动战斗.
                    //  服务器设计，A 攻击目标 B，没有及时解除函数
                    bd.Erase_AutoAttack();
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 生成树
        /// <summary>
        /// Runs once before the first use of the class; m_blackboard stays null until
        /// SetBlackboard, and m_root is assigned last, after every branch exists.
        /// </summary>
        static PlayerBT()
        {
            m_root = null;
            m_blackboard = null;
            
            //  当前是输入操作状态，那么当前角色不会使用技能
            Sequence_Input_Move = new Sequence(new FPrecondition(delegate(Blackboard o)
                                                                 {
                                                                     // Movement first deselects the target, then tries
                                                                     // MoveTo for a touch or a running move-to, and
                                                                     // MoveDir for a drag.
                                                                     return Precondition_InputMove(o);
                                                                 }, "FPrecondition_InputMove")
                                               , "move player"
                                               , new Action_DeselectTarget()
                                               , new PrioritySelector(null
                                                                      , "move type select"
                                                                      , new Action_MoveTo(new FPrecondition(delegate(Blackboard o)
                                                                      {
                                                                          if (o.moveTouched || o.isInMoveTo)
                                                                          {
                                                                              // A missing pfsm or any can-not-move state makes the
                                                                              // move branch fail; MoveTo also needs the Move
                                                                              // action to be enabled.
                                                                              if (o.owner != null && o.owner.pfsm != null && o.owner.pfsm.IsExistCanNotMoveState() == false)
                                                                              {
                                                                                  return o.owner.IsActionEnable(ActionCmdId.Move);
                                                                              }
                                                                          }
                                                                          return false;
                                                                      }, "FPrecondition Action_MoveTo"), "Action_MoveTo")
                                                                      , new Action_MoveDir(new FPrecondition(delegate(Blackboard o)
                                                                      {
                                                                          if (o.isDraging || o.isDragJustEnd)
                                                                          {
                                                                              if (o.owner != null && o.owner.pfsm != null && o.owner.pfsm.IsExistCanNotMoveState() == false)
                                                                              {
                                                                                  // Drag movement checks the transition into the Move
                                                                                  // state rather than the Move action.
                                                                                  return o.owner.IsTransAble(EntityState.Move);
                                                                              }
                                                                          }
                                                                          return false;

                                                                      }, "FPrecondition Action_MoveDir"), "Action_MoveDir"))
);

            // Runs when something was clicked and no miss object is being handled. It deselects,
            // clears the handled and auto-miss flags, then selects by type in the order Npc,
            // character, object.
            Sequence_Input_SelectTarget = new Sequence(new FPrecondition(delegate(Blackboard o)
                                                                         {
                                                                             return o.curClicked != null && !o.IsHandlingMissObj;
                                                                         }, "FPrecondition InputSelectTarget")
                                                       , "select target from current selected object"
                                                       , new Sequence(null, null
                                                                      , new Action_DeselectTarget()
                                                                      , new FAction(null, "Clear select handler flag",
                                                                            delegate(Blackboard o)
                                                                            {
                                                                                o.Erase_SelectObjectHandleFlag();
                                                                                o.Clean_AllAutoMissFlag();
                                                                                o.IsAutoMiss = false;
                                                                            })
                                                                      , new PrioritySelector(null, "Choose target type",
                                                                            //  Choose type
                                                                            new Action_SelectTarget(new FPrecondition(
                                                                                                        delegate(Blackboard o)
                                                                                                        {
                                                                                                            return o.curClicked is Npc;
                                                                                                        }, "FPrecondition Action_SelectTarget npc"), "Action_SelectTarget"),
                                                                            new Action_SelectTarget(new FPrecondition(
                                                                                                        delegate(Blackboard o)
                                                                                                        {
                                                                                                            return o.IsSelectCharacter();
                                                                                                        }, "FPrecondition, Action_SelectTarget character"), "Action_SelectTarget"),
                                                                            new Action_SelectTarget(new FPrecondition(delegate(Blackboard o)
                                                                                                                      {
                                                                                                                          // With Global.DoubleSelect on, an object needs a
                                                                                                                          // selection count of 2 or more, so a single click
                                                                                                                          // fails; with it off, one click is enough.
                                                                                                                          return o.curClicked is PelroTo.Object
                                                                                                                                 && ((o.selectionCount >= 2
                                                                                                                                      && Global.DoubleSelect) || !Global.DoubleSelect);
                                                                                                                      }, "FPrecondition, Action_SelectTarget Object"), "Action_SelectTarget")))
    );

            #region 处理玩家选中可采集的对象 Collection
            // Applies when the auto-miss target, or failing that the selected target, is a
            // Collection; it sets a radius of 2.8, then collects or else moves to the object.
            PrioritySelector_Handle_Collection =
                new PrioritySelector(new FPrecondition(delegate(Blackboard o)
                                                       {
                                                           Collection autoMissCollection = o.GetAutoMissTarget() as Collection;
                                                           if (autoMissCollection == null)
                                                           {
                                                               autoMissCollection = o.owner.GetCurSelectedTarget() as Collection;
                                                           }
                                                           return autoMissCollection != null;
                                                       }, "FPrecondition Collection")
                                     , "Handle Collection", new Sequence(null, null
                                                                         , new FAction(null, "Set target's radius",
                                                                               delegate(Blackboard o)
                                                                               {
                                                                                   o.Write_RadiusDistance(
                                                                                       2.8f);
                                                                               })
                                                                         , new PrioritySelector(null, "MoveTo Collect",
                                                                               new Action_Collect(), new Action_MoveToObject())));
            #endregion

            #region 与可使用的对象进行交互 UseableObject
            // Same shape as the collection branch, for UseableObject targets with the same 2.8
            // radius.
            PrioritySelector_Handle_UseableObject =
                new PrioritySelector(new FPrecondition(delegate(Blackboard o)
                                                       {
                                                           UseableObject autoMissObj = o.GetAutoMissTarget() as UseableObject;
                                                           if (autoMissObj == null)
                                                           {
                                                               autoMissObj = o.owner.GetCurSelectedTarget() as UseableObject;
                                                           }
                                                           return autoMissObj != null;
                                                       }, "FPrecondition Handle_UseableObject"),
                                     "Handle UseableObject", new Sequence(null, null
                                                                          , new FAction(null, "Set target's radius",
                                                                                delegate(
                                                                                    Blackboard o)
                                                                                {
                                                                                    o.Write_RadiusDistance(
                                                                                        2.8f);
                                                                                })
                                                                          , new PrioritySelector(null, "MoveTo use object",
                                                                                new Action_UseableObj()
                                                                                , new Action_MoveToObject())));
            #endregion

            #region 与NPC交互 Npc
            PrioritySelector_Handle_Npc = new PrioritySelector(new FPrecondition(delegate(Blackboard o)
                                                                 {
                                                                     Npc autoMissNpc = o.GetAutoMissTarget() as Npc;
                                                                     if (autoMissNpc == null)
                                                                     {
                                                                         autoMissNpc = o.owner.GetCurSelectedTarget() as Npc;
                                                                     }
                                                                     return autoMissNpc != null;
                                                                 }, "FPrecondition Handle_Npc")
                                                               , "handle npc", new Sequence(null, null
                                                                            , new FAction(null, "Set target's radius",
                                                                                  delegate(Blackboard o)
                                                                                  {
                                                                                      // Starts at 7, adds 1 when riding as a passenger,
                                                                                      // and is never below the Npc logic body radius plus
                                                                                      // 1.8. Example: radius 6 gives max(7, 7.8) = 7.8; as
                                                                                      // a passenger, max(8, 7.8) = 8.
                                                                                      float distance = 7.0f;
                                                                                      if (o.owner.m_mountAsPassenger)
                                                                                      {
                                                                                          distance += 1.0f;
                                                                                      }
                                                                                      Npc autoMissNpc = o.GetAutoMissTarget() as Npc;
                                                                                      if (autoMissNpc == null)
                                                                                      {
                                                                                          autoMissNpc = o.owner.GetCurSelectedTarget() as Npc;
                                                                                      }
                                                                                      if (autoMissNpc != null)
                                                                                      {
                                                                                          distance = Mathf.Max(distance, autoMissNpc.logicBodyRadius + 1.8f);
                                                                                      }
                                                                                      o.Write_RadiusDistance(distance);
                                                                                  })
                                                                            , new PrioritySelector(null, "MoveTo talk with npc",
                                                                                  new Action_TalkToNpc()
                                                                                  , new Action_MoveToNpc())));
            #endregion

            // Types are tried in the order Collection, UseableObject, Npc, so a selected
            // Collection is handled before an auto-miss Npc.
            PrioritySelector_Interactive_WithObject =
                new PrioritySelector(new FPrecondition(delegate(Blackboard o)
                                                       {
                                                           return Precondition_InteractiveWithObject(o);
                                                       }, "Precondition_InteractiveWithObject")
                                     , "Interactive with object"
                                     , new PrioritySelector(null, "select type",
                                                            PrioritySelector_Handle_Collection,
                                                            PrioritySelector_Handle_UseableObject,
                                                            PrioritySelector_Handle_Npc)
                                     );

            #region 使用瞬发技能
            {
                PrioritySelector_Use_ImmediateSkill = new PrioritySelector(new FPrecondition(delegate(Blackboard o)
                                                                                             {
                                                                                                 bool ret = false;
                                                                                                 // Passes for an immediate skill outside the global
                                                                                                 // cooldown; for a non-trigger skill, evaluation also
                                                                                                 // writes targets matched from the attack target.
                                                                                                 if (o.skillProto != null && Singleton<SkillManager>.Instance.IsImmediateSkill(o.skillProto) && o.owner.skills.IsNotInGlobalCD())
                                                                                                 {
                                                                                                     if (!Singleton<SkillManager>.Instance.IsTriggerSkill(o.skillProto))
                                                                                                     {
                                                                                                         o.Write_SkillTargets(CombatUtil.MatchSkillTarget(o.owner, o.skillID, o.attackTarget));
                                                                                                     }
                                                                                                     ret = true;
                                                                                                 }
                                                                                                 else
                                                                                                 {
                                                                                                     ret = false;
                                                                                                 }
                                                                                                 return ret;
                                                                                             }
                                                                                             , "FPrecondition Use_ImmediateSkill")
                                                                         , "Use immediate skill"
                                                                         , new Action_UseImmediateSkill());
            }
            #endregion

            #region 使用技能分支
            /*
             * 技能分支
             * -- 1. 本帧使用技能了，那么有这个技能, 技能的释放，跟着当前移动指令
             * ---- 当前移动指令优先，那么通过"射线->Onclick"到AttackTarget
             * ---- 移动完成，结束当前移动指令
             * -- 2. 以前帧使用过技能，那么当前逻辑取消移动指令, 以前帧使用过技能记录(bPrevSkillMovedFlag)
             * ---- 移动指令暂停，姿势设置为下一个移动指令
             * ---- 所有的指令不会发出，而导致移动目标点更新
             * 
             * 碰撞体移动
             * -- 将碰撞体当作static目标更加接近
             * 
             */
            Action_StopMoveIfCanFight = new FAction(new FPrecondition(delegate(Blackboard o)
                                                                      {
                                                                          // Stops a move once when a valid skill target
                                                                          // appears during movement; writing the
                                                                          // previous-skill flag keeps it from stopping again.
                                                                          return !o.prevSkillMovedFlag
                                                                                 && o.IsSkillTargetValid() && o.skillProto != null && o.owner.IsXState(EntityState.Move);
                                                                      }, "FPrecondition StopMoveIfCanFight"),
                                                    "StopMoveIfCanFight",
                                                    delegate(Blackboard o)
                                                    {
                                                        //  停止移动状态转态机
                                                        o.controller.Clear();
                                                        o.controller.StopAction();
                                                        //  记录上一次是使用技能中断的
                                                        o.Write_PrevSkillMovedFlag();
                                                    });
            #endregion

            #region 战斗节点
            // Ordered after StopMoveIfCanFight and before path finding, so an auto-attack target
            // is handled before dungeon walking is considered.
            Action_AutoFight = new FAction(new FPrecondition(delegate(Blackboard o)
                                                             {
                                                                 return Precondition_AutoFight(o);
                                                             }, "Precondition AutoFight"),
                                           "AutoFight",
                                           Action_AutoFight_ChooseSkill_And_Target);

            #region 副本寻路
            Action_PathFindingInCopy = new FAction(new FPrecondition(delegate(Blackboard o)
                                                                     {
                                                                         return Precondition_PathFindInCopy(o);
                                                                     }, "Precondition PathFindInCopy"),
                                                   "PathFind in copy map",
                                                   Action_PathFindInCopy);
            #endregion

            /*
             * proto01 > proto02: 这个变量在AutoFight里面也被复用, 
             * move角色时, 会更新上一次移动记录(砍向一个已经死亡的角色), 修改状态这些都不太合适。这类节点需要整体评估。
             * StopMoveIfCanFight, 这个节点也有一个排序问题: 如果角色是在Move状态, 我们才停止, 如果角色在 
             * ForceMove的状态下, 其实我们这里是应该继续Move下去, 而不是停止, 所以还是要好好梳理一遍逻辑
             * 
             */

            Precondition_NormalFight = new FPrecondition(delegate(Blackboard o)
                                                         {
                                                             //  这个判断，判断"使用技能"节点是否被执行
                                                             return CombatUtil.CanUseSkill(o.owner, o)
                                                                    && o.skillProto != null
                                                                    && !Singleton<SkillManager>.Instance.IsImmediateSkill(o.skillProto)
                                                                    && ( o.IsSkillTargetValid() || Singleton<SkillManager>.Instance.IsLockSkill(o.skillID) == false );
                                                         }, "FPrecondition NormalFight");

            // Gated by a usable non-immediate skill whose target is valid or which is not a
            // lock-target skill. UseSkill is tried first, and MoveForChase runs when UseSkill's
            // range check fails; that failed check also writes the 0.8 combat radius.
            PrioritySelector_NormalFight =
                //  如果输入时，使用的是技能对象选中的，那么角色当前逻辑里面使用对象做为技能副目标，而不是去获取该对象的一系列目标
                new PrioritySelector(Precondition_NormalFight, "NormalFight"
                                         //  最符合条件的情况下，使用技能
                                         , new Action_UseSkill()
                                         //  否则可能的话，移动角色位置
                                         , new Action_MoveForChase());

            #endregion

            /*
             * 以下几个动作用来获取这几个层次的信息
             */
            #region 其它
            CheckNearByNpc = new FPrecondition(delegate(Blackboard o)
                                               {
                                                   return o.lifeSkillNpc != null;
                                               }, "CheckNearByNpc");
            // No name and no action; the node exists so its side-effect precondition runs first in
            // root order.
            Action_CheckNearByNpc = new FAction(new FPrecondition(delegate(Blackboard o)
                                                                  {
                                                                      return Precondition_CheckNearByNpc(o);
                                                                  }, "Precondition CheckNearByNpc")
                                                , null, null);

            // Placed second, so a cancelled auto-attack is detected before any input or combat
            // node is evaluated.
            Action_CheckOtherInfo = new FAction(new FPrecondition(delegate(Blackboard o)
                                                                  {
                                                                      return Precondition_CheckOtherInfo(o);
                                                                  }, "Precondition CheckOtherInfo")
                                                , null, null);

            LastFrameRecord = string.Empty;

            #endregion

            
            // Child order sets priority: side-effect checks, input, interaction, immediate skills,
            // stop-to-fight, auto-fight, dungeon walking and, last, normal fighting.
            m_root = new PrioritySelector(null
                                          , "Root"
                                          , Action_CheckNearByNpc
                                          , Action_CheckOtherInfo
                                          , Sequence_Input_Move
                                          , Sequence_Input_SelectTarget
                                          , PrioritySelector_Interactive_WithObject
                                          , PrioritySelector_Use_ImmediateSkill
                                          , Action_StopMoveIfCanFight
                                          , Action_AutoFight
                                          , Action_PathFindingInCopy
                                          , PrioritySelector_NormalFight);
        }
        #endregion
    }
}
