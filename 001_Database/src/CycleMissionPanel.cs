/*
 * Runs a looping daily-task panel. Four private sub-modules each bind to child widgets under the
 * panel transform once the UI resource has loaded, then redraw themselves from live game state
 * whenever the panel resets. A reset runs after loading, on every enable, and whenever the server
 * sends a task-accept or task-update message that carries info. The static Open, GetPanel and
 * Close helpers find the panel through the UI manager. The four buttons share one timestamp as a
 * half-second click throttle; they send an accept request, show a confirmation message, or stop
 * combat and run the current daily task.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using UnityEngine;

public class CycleMissionPanel : UIScene
{
    #region 模块
    /// <summary>
    /// Base for the sub-modules. OnUIResLoaded gets the panel's own transform and must run before
    /// OnReset, because each OnReset uses the widget references that OnUIResLoaded looked up by
    /// child path.
    /// </summary>
    private class ISubModule
    {
        public virtual void OnUIResLoaded(Transform tf_Offset) { }
        public virtual void OnReset() { }
    }

    //循环任务进度条
    private class CProgressBar : ISubModule
    {
        public UISprite sp_ProgressBar;
        public UILabel txt_Progress;
        /// <summary>
        /// Full sprite width, captured at load time. Resets scale this stored value, so a shortened
        /// bar never shrinks the next one.
        /// </summary>
        public float f_Length;

        public CProgressBar()
        {
            sp_ProgressBar = null;
            txt_Progress = null;
        }

        /// <summary>
        /// Stores the bar's starting width before any reset changes it.
        /// </summary>
        public override void OnUIResLoaded(Transform tf_Offset)
        {
            sp_ProgressBar = tf_Offset.FindChild("tfProgress/ProgressBar").GetComponent<UISprite>();
            txt_Progress = tf_Offset.FindChild("tfProgress/txtProgress").GetComponent<UILabel>();
            f_Length = sp_ProgressBar.width;
        }

        /// <summary>
        /// With no active scene, both the bar and its label are hidden.
        /// </summary>
        public override void OnReset()
        {
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                var local_player = scene.GetLocalPlayer();
                var cur_progress = 0;
                // The label reads progress out of c_iCycleMissionLen, for example "0/10" with the
                // default length.
                txt_Progress.text = cur_progress + "/" + c_iCycleMissionLen;
                txt_Progress.gameObject.SetActive(true);
                if (cur_progress > 0)
                {
                    // The width is the stored full width scaled by progress over cycle length. For
                    // example, 3 of 10 on a 200-wide sprite gives 60. Zero progress hides the bar
                    // instead of giving it zero width.
                    sp_ProgressBar.width = (int)(f_Length * (cur_progress * 1.0f / c_iCycleMissionLen));
                    sp_ProgressBar.gameObject.SetActive(true);
                }
                else
                {
                    sp_ProgressBar.gameObject.SetActive(false);
                }
            }
            else
            {
                sp_ProgressBar.gameObject.SetActive(false);
                txt_Progress.gameObject.SetActive(false);
            }
        }
    }

    //10环奖励
    private class CRewardTen : ISubModule
    {
        /// <summary>
        /// Parent whose children are fixed reward slots; each slot holds at most one item grid.
        /// </summary>
        public Transform tf_Rewards;

        public CRewardTen()
        {
            tf_Rewards = null;
        }

        public override void OnUIResLoaded(Transform tf_Offset)
        {
            tf_Rewards = tf_Offset.FindChild("tfRewardTen/tfRewards");
        }

        /// <summary>
        /// Fills reward slots from the daily-task config for the local player's level. The whole
        /// reward area stays hidden when there is no scene or no config row for that level.
        /// </summary>
        public override void OnReset()
        {
            var scene = WorldState.activeScene;
            var active = false;
            if (scene != null)
            {
                //清空格子
                var local_player = scene.GetLocalPlayer();
                var datask = CfgDailytask.Get(local_player.props.GetBaseProp<int>(RolebaseAttribute.Level));
                if (datask != null)
                {
                    //索引
                    int index = 0;
                    // Config entries map to slots in order, but skipped entries do not use up a
                    // slot. Filling stops once every slot is used.
                    for (int i = 0; i < datask.ShowItemList.Count; ++i)
                    {
                        if (index >= tf_Rewards.childCount)
                        {
                            break;
                        }
                        Cfgitem temp_item = null;
                        GoodGrid temp_grid = null;
                        var item_id = datask.ShowItemList[i];
                        // Only ids below 30000 are looked up as items; other ids produce no grid
                        // and take no slot.
                        if(item_id<30000)
                        {
                            // Id 11 gets a grid only when the player's guild id is non-zero.
                            if (11 == item_id)
                            {
                                //加入公会以后才显示
                                ulong guild_uid = local_player.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
                                if (0 != guild_uid)
                                {
                                    temp_item = Cfgitem.GetFromDict(item_id);
                                }
                            }
                            else
                            {
                                temp_item = Cfgitem.GetFromDict(item_id);
                            }
                            if (temp_item != null)
                            {
                                temp_grid = GoodGrid.Create(temp_item, 0);
                            }
                        }

                        if (temp_grid != null)
                        {
                            var tf = tf_Rewards.GetChild(index);
                            // Old grids in the slot are destroyed before the new one is parented.
                            // Unity defers Destroy to the end of the frame, so childCount stays
                            // steady while this loop runs.
                            for (int j = 0; j < tf.childCount; ++j)
                            {
                                GameObject.Destroy(tf.transform.GetChild(j).gameObject);
                            }
                            temp_grid.gameObject.name = item_id.ToString();
                            // The icon is drawn above the background by giving it a higher sprite
                            // depth (10 over 9).
                            temp_grid.transform.Find("Icon").GetComponent<UISprite>().depth = 10;
                            temp_grid.transform.Find("BG").GetComponent<UISprite>().depth = 9;
                            // After reparenting, local position, rotation and scale are reset, and
                            // the layer is copied from the slot so the grid renders with the
                            // panel.
                            temp_grid.transform.parent = tf;
                            temp_grid.transform.localPosition = Vector3.zero;
                            temp_grid.transform.localRotation = Quaternion.identity;
                            temp_grid.transform.localScale = Vector3.one;
                            temp_grid.gameObject.layer = tf.gameObject.layer;

                            ++index;
                        }
                    }
                    // Slots left over after the last shown reward are emptied, so a level with
                    // fewer rewards does not keep stale grids.
                    for ( ; index < tf_Rewards.childCount; ++index)
                    {
                        var tf = tf_Rewards.GetChild(index);
                        for (int j = 0; j < tf.childCount; ++j)
                        {
                            GameObject.Destroy(tf.transform.GetChild(j).gameObject);
                        }
                    }
                    active = true;
                }
            }
            tf_Rewards.gameObject.SetActive(active);
        }
    }

    //当前环任务
    private class CSingleTask : ISubModule
    {
        public UILabel txt_Task;
        public UILabel txt_Reward;

        public CSingleTask()
        {
            txt_Task = null;
            txt_Reward = null;
        }

        public override void OnUIResLoaded(Transform tf_Offset)
        {
            txt_Task = tf_Offset.FindChild("tfTaskContent/txtTaskContent").GetComponent<UILabel>();
            txt_Reward = tf_Offset.FindChild("tfTaskContent/txtRewardContent").GetComponent<UILabel>();
        }

        /// <summary>
        /// Describes only the first daily task. Both labels are hidden when there is no task, the
        /// first entry is null, or it has no config.
        /// </summary>
        public override void OnReset()
        {
            bool active = false;

            var task_list = TaskManager.GetInstance().GetDailyTasks();
            if (task_list.Count > 0)
            {
                var task = task_list[0];
                if (task != null)
                {
                    var task_config = Cfgtask.Get(task.ID);
                    if (task_config != null)
                    {
                        // The task line is the config description followed by the task's progress
                        // string in parentheses.
                        txt_Task.text = String.Format("{0}({1})", task_config.desc, task.RateOfProcessStr);

                        var final_string = string.Empty;
                        // Localized reward names, used by index: 0 gold, 1 exp, 2 guild
                        // contribution, 3 guild money.
                        string[] names = { TextManager.GetText_S(TextDef.role_gold), 
                                           TextManager.GetText_S(TextDef.role_exp), 
                                           TextManager.GetText_S(TextDef.guild_contribute), 
                                           TextManager.GetText_S(TextDef.guild_guildmoney) };
                        //exp
                        if (task_config.reward_exp != 0)
                        {
                            final_string += names[1] + " " + task_config.reward_exp;
                        }

                        //gold,contribution
                        string special_reward = "";
                        // Each reward_coins entry is read as [coin type, amount]. Only gold and
                        // contribution types are shown; other types are skipped.
                        if (task_config.reward_coins != null && task_config.reward_coins.Length != 0)
                        {
                            for (int i = 0; i < task_config.reward_coins.Length; ++i)
                            {
                                if (task_config.reward_coins[i][0] == (int)ECoinType.GOLD)
                                {
                                    special_reward += ", " + names[0] + " " + task_config.reward_coins[i][1];
                                }
                                if (task_config.reward_coins[i][0] == (int)ECoinType.CONTRIBUTION)
                                {
                                    special_reward += ", " + names[2] + " " + task_config.reward_coins[i][1];
                                }
                            }
                        }
                        // reward_spcials entries are matched on index 0, and the shown amount
                        // comes from index 2.
                        if (task_config.reward_spcials != null && task_config.reward_spcials.Length != 0)
                        {
                            for (int i = 0; i < task_config.reward_spcials.Length; ++i)
                            {
                                if (task_config.reward_spcials[i][0] == (int)eAttributeDefine.guildmoney)
                                {
                                    special_reward += ", " + names[3] + " " + task_config.reward_spcials[i][2];
                                }
                            }
                        }
                        // Parts are joined with ", ". For example, exp 500 and gold 1000 give
                        // "<exp name> 500, <gold name> 1000".
                        final_string += special_reward;

                        //item
                        for (int i = 0; i < task_config.reward_item.Length; ++i)
                        {
                            // Each reward_item entry is read as [item id, count].
                            if (task_config.reward_item[i].Length > 1 && task_config.reward_item[i][0] != 0)
                            {
                                Cfgitem reward_cfg = Cfgitem.GetFromDict(task_config.reward_item[i][0]);
                                if (reward_cfg != null)
                                {
                                    final_string += ", " + reward_cfg.name + "+" + task_config.reward_item[i][1];
                                }
                            }
                        }

                        //guildresident
                        var scene = WorldState.activeScene;
                        if (scene != null)
                        {
                            var local_player = scene.GetLocalPlayer();
                            ulong guild_uid = local_player.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
                            if (0 != guild_uid)
                            {
                                // Guild resident points are shown only for players in a guild.
                                // Supply rows are read by id from 1 up to the table size.
                                int nMaleInNum = Cfgguildsupplies.GetAll().Length;
                                Cfgguildsupplies CfgSuppliesGildInfo = null;
                                for (int i = 1; i <= nMaleInNum; i++)
                                {
                                    CfgSuppliesGildInfo = Cfgguildsupplies.Get(i);
                                    if (null != CfgSuppliesGildInfo)
                                    {
                                        if (Cfgguildsuppliestype.RESIDENTPOINT == CfgSuppliesGildInfo.sourcematerial)
                                        {
                                            // The first resident-point supply row whose param
                                            // equals this task's id adds its quantity, and the
                                            // search stops there.
                                            if (CfgSuppliesGildInfo.param == task.ID)
                                            {
                                                final_string += ", " + TextManager.GetText_S(TextDef.guildResidentStr1)
                                                    + "+" + CfgSuppliesGildInfo.quantity;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        txt_Reward.text = final_string;

                        active = true;
                    }
                }
            }
            txt_Task.gameObject.SetActive(active);
            txt_Reward.gameObject.SetActive(active);
        }
    }

    //底部按钮
    private class CBottom : ISubModule
    {
        public UILabel txt_Count;
        public Transform btn_Accept;
        public Transform btn_CompleteAll;
        public Transform btn_CompleteOne;
        public Transform btn_Goto;

        /// <summary>
        /// Format string taken from the count label's text in the loaded UI. Its first placeholder
        /// receives the remaining count.
        /// </summary>
        public string str_Format;

        public CBottom()
        {
            txt_Count = null;
            btn_Accept = null;
            btn_CompleteAll = null;
            btn_CompleteOne = null;
            btn_Goto = null;
            str_Format = string.Empty;
        }

        public override void OnUIResLoaded(Transform tf_Offset)
        {
            txt_Count = tf_Offset.FindChild("tfBottom/txtCount").GetComponent<UILabel>();
            btn_Accept = tf_Offset.FindChild("tfBottom/btnAccept");
            btn_CompleteAll = tf_Offset.FindChild("tfBottom/btnCompleteAll");
            btn_CompleteOne = tf_Offset.FindChild("tfBottom/btnCompleteOne");
            btn_Goto = tf_Offset.FindChild("tfBottom/btnGoto");
            // The label's original text is stored as the format before any reset overwrites it.
            str_Format = txt_Count.text;
        }

        public override void OnReset()
        {
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                var local_player = scene.GetLocalPlayer();
                var task_manager = Singleton<TaskManager>.Instance;
                var cur_count = task_manager.CycleMissisonCount;
                var max_count = Cfgglobalsetup.GetInt("dailytask_number");
                var task_list = TaskManager.GetInstance().GetDailyTasks();

                // Remaining runs are the global "dailytask_number" minus the manager's completed
                // count. For example, 20 minus 5 shows 15.
                txt_Count.text = String.Format(str_Format, max_count - cur_count);
                txt_Count.gameObject.SetActive(true);
                // Accept shows only when no daily task is held and runs remain. Complete-one needs
                // a held task and runs remaining. Complete-all needs only runs remaining. Goto
                // needs only a held task.
                btn_Accept.gameObject.SetActive(task_list.Count == 0 && (max_count - cur_count) > 0);
                btn_CompleteOne.gameObject.SetActive(task_list.Count > 0 && (max_count - cur_count) > 0);
                btn_CompleteAll.gameObject.SetActive((max_count - cur_count) > 0);
                btn_Goto.gameObject.SetActive(task_list.Count > 0);
            }
            else
            {
                txt_Count.gameObject.SetActive(false);
                btn_Accept.gameObject.SetActive(false);
                btn_CompleteAll.gameObject.SetActive(false);
                btn_CompleteOne.gameObject.SetActive(false);
                btn_Goto.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region 数据
    //10环
    public static int c_iCycleMissionLen = 10;
    /// <summary>
    /// Listener on the close sprite; clicking it closes the panel through the static Close.
    /// </summary>
    private UIEventListener m_Close;

    /// <summary>
    /// Minimum seconds between accepted button clicks, shared by all four buttons.
    /// </summary>
    private float m_fWaitTime;

    //模块
    private CProgressBar m_cl_ProgressBar;
    private CRewardTen m_cl_RewardTen;
    private CSingleTask m_cl_SingleTask;
    private CBottom m_cl_Bottom;
    //计时器
    private float m_fLastTime;

    //是否加载完毕
    private bool m_bIsLoaded;
    /// <summary>
    /// True between OnEnable and OnDisable; also cleared in OnPreDestroy.
    /// </summary>
    private bool m_IsActive;

    private Network.NetMessageReg mMsgReger;
    #endregion
    /// <summary>
    /// Reuses the panel if the UI manager already has one and reactivates it. Otherwise it opens a
    /// new one from the resource path.
    /// </summary>
    public static CycleMissionPanel Open()
    {
        var panel = UIManager.Instance.FindUISceneByType<CycleMissionPanel>();

        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<CycleMissionPanel>("UI/Panel/Task/CycleMission");
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    public static CycleMissionPanel GetPanel()
    {
        var panel = UIManager.Instance.FindUISceneByType<CycleMissionPanel>();
        return panel;
    }

    public static void Close()
    {
        var panel = UIManager.Instance.FindUISceneByType<CycleMissionPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    #region UIScene
    /// <summary>
    /// The order matters here. Modules bind their widgets first, then button handlers are attached
    /// to CBottom's transforms, then the loaded flag is set and the first reset runs.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_fWaitTime = 0.5f;
        m_fLastTime = 0.0f;
        m_bIsLoaded = false;
        m_IsActive = false;
        m_cl_ProgressBar = new CProgressBar();
        m_cl_RewardTen = new CRewardTen();
        m_cl_SingleTask = new CSingleTask();
        m_cl_Bottom = new CBottom();
        List<ISubModule> module_list = new List<ISubModule>();
        module_list.Add(m_cl_ProgressBar);
        module_list.Add(m_cl_RewardTen);
        module_list.Add(m_cl_SingleTask);
        module_list.Add(m_cl_Bottom);
        for (int i = 0; i < module_list.Count; ++i)
        {
            module_list[i].OnUIResLoaded(this.transform);
        }
        // These lines read CBottom's button transforms, so they only work after the module loop
        // above has run.
        UIEventListener.Get(m_cl_Bottom.btn_Accept.gameObject).onClick = onBtnAccept;
        UIEventListener.Get(m_cl_Bottom.btn_CompleteAll.gameObject).onClick = onBtnCompleteAll;
        UIEventListener.Get(m_cl_Bottom.btn_CompleteOne.gameObject).onClick = onBtnCompleteOne;
        UIEventListener.Get(m_cl_Bottom.btn_Goto.gameObject).onClick = onBtnGoto;
        // OnReset does nothing until this flag is set, so an OnEnable that fires before loading
        // finishes is skipped safely.
        m_bIsLoaded = true;
        OnReset();
        // Starting the throttle clock here means clicks in the first half second after loading are
        // ignored.
        m_fLastTime = Time.time;
        m_Close = UIEventListener.Get(rootTransform.FindChild("spClose").gameObject);
        m_Close.onClick = delegate(GameObject go)
        {
            Close();
        };

        UISprite bg = rootTransform.FindChild("spBackground").GetComponent<UISprite>();
        bg.gameObject.SetActive(true);
        // The backdrop is sized to twice the screen in each direction so it covers the whole view.
        bg.width = ScreenTool.width * 2;
        bg.height = ScreenTool.height * 2;

        // Accept and update task messages both route to OnNetMessage overloads, and these refresh
        // the panel.
        mMsgReger = new Network.NetMessageReg(new KeyValuePair<Network.Messages.MessageType, Network.NetMessageHandler>[]
        {
            Network.NetMessageReg.Bind<Network.Messages.GS2U_AcceptTask>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_UpdateTask>(OnNetMessage),
        });
    }

    /// <summary>
    /// Returns state to its pre-load values and disposes the message registration so no handler
    /// runs after destruction.
    /// </summary>
    protected override void OnPreDestroy()
    {
        //重置
        m_fWaitTime = 0.5f;
        m_fLastTime = 0.0f;
        m_bIsLoaded = false;
        m_IsActive = false;

        if (mMsgReger != null)
        {
            mMsgReger.Dispose();
        }
        mMsgReger = null;
    }

    /// <summary>
    /// Each reactivation redraws from current state before the panel is marked active.
    /// </summary>
    protected void OnEnable()
    {
        OnReset();
        m_IsActive = true;
    }

    protected void OnDisable()
    {
        m_IsActive = false;
    }
    #endregion

    #region 方法
    public void OnReset()
    {
        // Resets every module in the same order as at load: progress bar, ten-run rewards, current
        // task, then bottom buttons.
        if (m_bIsLoaded)
        {
            //重置
            List<ISubModule> module_list = new List<ISubModule>();
            module_list.Add(m_cl_ProgressBar);
            module_list.Add(m_cl_RewardTen);
            module_list.Add(m_cl_SingleTask);
            module_list.Add(m_cl_Bottom);
            for (int i = 0; i < module_list.Count; ++i)
            {
                module_list[i].OnReset();
            }
        }
    }

    //是否活跃
    public bool IsActive()
    {
        // Reports the flag kept by OnEnable and OnDisable, not the GameObject's own active state.
        return m_IsActive;
    }
    #endregion

    #region 回调
    //接受任务
    private void onBtnAccept(GameObject gameObj)
    {
        //操作间隔
        if (Time.time - m_fLastTime < m_fWaitTime)
        {
            return;
        }
        // All buttons share this timestamp. For example, an accept at 10.0 seconds causes a goto
        // at 10.3 to be ignored, while one at 10.6 goes through.
        m_fLastTime = Time.time;
        // The request carries no fields; the panel refreshes only when the server answers with a
        // task message.
        Network.Messages.U2GS_RequestAcceptLoopTask req = new Network.Messages.U2GS_RequestAcceptLoopTask();
        Network.Networker.Instance.SendMessage(req);
    }

    //本环快速完成
    private void onBtnCompleteAll(GameObject gameObj)
    {
        //操作间隔
        if (Time.time - m_fLastTime < m_fWaitTime)
        {
            return;
        }
		m_fLastTime = Time.time;
		PelnoTra.Scene m_scene = WorldState.activeScene;
        if (m_scene != null)
        {
            PelnoTra.LocalPlayer localplayer = m_scene.GetLocalPlayer();
            //消耗钻石
            string str = TextManager.GetText_S(TextDef.datask_confirm_roundquick);
            ButtonInformation confirm_info = new ButtonInformation();
            ButtonInformation cancel_info = new ButtonInformation();
            confirm_info.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();

            confirm_info.buttonFunc = delegate()
            {
            };
			cancel_info.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

			// The run count is the cycle length minus nCurCycle, which is 10 with the defaults.
			int nCurCycle = 0;
			int nNeedCount = c_iCycleMissionLen - nCurCycle;
			int nNeedMoney = Cfgglobalsetup.GetInt("datask_dianumber");
			// The message is formatted with total cost, then run count. For example, a
			// "datask_dianumber" of 5 over 10 runs gives 50 and 10.
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(str, nNeedMoney*nNeedCount, nNeedCount), confirm_info, cancel_info);
            TaskManager.GetInstance().ClearTaskRunningData();

        }

    }

    //当前环快速完成
    private void onBtnCompleteOne(GameObject gameObj)
    {
        //操作间隔
        if (Time.time - m_fLastTime < m_fWaitTime)
        {
            return;
        }
        m_fLastTime = Time.time;
        if (WorldState.activeScene != null)
        {
            //消耗钻石
            string str = TextManager.GetText_S(TextDef.datask_confirm_oncequick);
            ButtonInformation confirm_info = new ButtonInformation();
            ButtonInformation cancel_info = new ButtonInformation();
            confirm_info.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();

            confirm_info.buttonFunc = delegate()
            {
            };
			cancel_info.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

			int needMoney=0;
			needMoney = Cfgglobalsetup.GetInt("datask_dianumber");
			// Single-run cost is the global "datask_dianumber" value, filled into the message's
			// first placeholder.
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, String.Format(str, needMoney), confirm_info, cancel_info);
            TaskManager.GetInstance().ClearTaskRunningData();

        }

    }

    //前往地点
    private void onBtnGoto(GameObject gameObj)
    {
        //操作间隔
        if (Time.time - m_fLastTime < m_fWaitTime)
        {
            return;
        }
        m_fLastTime = Time.time;

        // Each guard returns silently: no task, null task, no scene, no controller, or no
        // blackboard.
        var task_list = TaskManager.GetInstance().GetDailyTasks();
        if (task_list.Count == 0)
        {
            return;
        }
        var task = task_list[0];
        if (task == null)
        {
            return;
        }

        var scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }
        var local_controller = scene.GetLocalPlayerController();
        if (local_controller == null)
        {
            return;
        }
        var blackboard = (local_controller as PelnoTra.PlayerController).blackboard;
        if (blackboard == null)
        {
            return;
        }

        //副本中自动挂机，不可终止副本
        bool bIsFB = Cfgmapsetting.Get(WorldState.activeScene.mapId).type != 0;
        bool bIsTaskFB = (task.TaskSubType == TaskSys.eTaskSubType.RealTimeFight ||
            task.TaskSubType == TaskSys.eTaskSubType.GameLevel);
        if (bIsFB && !bIsTaskFB)
        {
            return;
        }

        // Auto attack, the current action, skills and combat state are all cleared before the task
        // runs, so the player leaves combat first.
        if (blackboard.autoAttack)
        {
            //清除自动攻击
            blackboard.Erase_AutoAttack();
        }
        blackboard.controller.StopAction();
        blackboard.Write_BreakSkillFlag(true);
        blackboard.EraseCombat();
        // Execution is handed to the task itself; this panel does not move the player.
        task.Execute();

    }
    #endregion

    #region 网络
    /// <summary>
    /// Only messages with non-null info trigger a redraw.
    /// </summary>
    private void OnNetMessage(Network.Messages.GS2U_AcceptTask msg)
    {
        if (msg.m_info != null)
        {
            this.OnReset();
        }
    }

    /// <summary>
    /// Same rule as for accept: a task update with info redraws every module.
    /// </summary>
    private void OnNetMessage(Network.Messages.GS2U_UpdateTask msg)
    {
        if (msg.m_info != null)
        {
            this.OnReset();
        }
    }

    #endregion
}
