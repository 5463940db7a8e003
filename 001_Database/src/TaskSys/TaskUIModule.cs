/*
 * One shared object serves both task UI interfaces. The inner side forwards task calls to the
 * tips, action, hand-in, notice and task panels. The outer side builds the scripted show models
 * and the NPC dialogue. The private constructor fills a table that maps power-of-two button types
 * to labelled callbacks. GenNewDiaModel later splits an NPC's button_type and copies the matching
 * callbacks into the dialogue model. OpenNewDialoguePanel closes a panel left open for a different
 * NPC, then waits for the end of the frame before it builds the model and assigns it to
 * NewNpcDialoguePanel.m_model. Several callbacks read that model back to find the NPC.
 */
namespace TaskSys
{
    using ActionSequence;
    using Common;
    using Database;
    using PelnoTra;
    using Locale;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    internal class TaskUIModule : ITaskUIModuleInner, ITaskUIModuleOutter
    {
        /// <summary>
        /// Appends rather than replaces, so registering a type twice leaves two buttons under that
        /// key in registration order. Type 0x1000 below is registered this way.
        /// </summary>
        public void AddBtnCallBackType(int type, string btnName, UIEventListener.VoidDelegate callback)
        {
            if (!this.m_npcBtnToInfokPair.ContainsKey(type))
            {
                List<NewNpcDiaModel.NpcButtonInfo> infos = new List<NewNpcDiaModel.NpcButtonInfo>();
                infos.Add(new NewNpcDiaModel.NpcButtonInfo(btnName, callback));
                this.m_npcBtnToInfokPair.Add(type, infos);
            }
            else
            {
                this.m_npcBtnToInfokPair[type].Add(new NewNpcDiaModel.NpcButtonInfo(btnName, callback));
            }
        }

        /// <summary>
        /// True when TaskTipsPanel.Open returns a panel.
        /// </summary>
        bool ITaskUIModuleInner.CouldOpenTaskTipsPanel()
        {
            return (TaskTipsPanel.Open() != null);
        }

        /// <summary>
        /// Instance and InstanceOuter share mInstace and create it on first use. Both interfaces
        /// therefore reach the same object, and the constructor's button table is built once.
        /// </summary>
        public static ITaskUIModuleInner Instance()
        {
            if (mInstace == null)
            {
                mInstace = new TaskUIModule();
            }
            return mInstace;
        }

        public static ITaskUIModuleOutter InstanceOuter()
        {
            if (mInstace == null)
            {
                mInstace = new TaskUIModule();
            }
            return mInstace;
        }

        /// <summary>
        /// The Add, Delete, Refrash and Clear task methods all act on whatever TaskTipsPanel.Open()
        /// returns at the time of the call.
        /// </summary>
        void ITaskUIModuleInner.AddTaskUI(Task task)
        {
            TaskTipsPanel.Open().Add(task);
        }

        /// <summary>
        /// The readbar, countdown, button and collect methods work the same way through
        /// TaskActionUI.Open().
        /// </summary>
        void ITaskUIModuleInner.CloseReadbar()
        {
            TaskActionUI.Open().CloseReadbar();
        }

        /// <summary>
        /// Closes NpcDialoguePanel, not the NewNpcDialoguePanel used by OpenNewDialoguePanel.
        /// </summary>
        void ITaskUIModuleInner.CloseRunningUI()
        {
            NpcDialoguePanel.Close();
        }

        void ITaskUIModuleInner.ClikBtn()
        {
            TaskActionUI.Open().ClikBtn();
        }

        void ITaskUIModuleInner.ClearAllTaskTips()
        {
            TaskTipsPanel.Open().Clear();
        }

        void ITaskUIModuleInner.CountDown(float value)
        {
            TaskActionUI.Open().CountDown(value);
        }

        void ITaskUIModuleInner.CreateUseItem(int id, Action action)
        {
            TaskActionUI.Open().CreateUseItem(id, action);
        }

        void ITaskUIModuleInner.DeleteTaskUI(Task task)
        {
            TaskTipsPanel.Open().Delete(task);
        }

        void ITaskUIModuleInner.InitClikBtn(string name, Action action)
        {
            TaskActionUI.Open().InitClikBtn(name, action);
        }

        void ITaskUIModuleInner.OpenHandinPanel(Dictionary<int, int> itemsInfo, ushort taskID, ulong npcCode)
        {
            TaskHandinPanel.Open(itemsInfo, taskID, npcCode);
        }

        void ITaskUIModuleInner.OpenProectionUI(bool isOpen)
        {
            TaskActionUI.Open().OpenProtectionUI(isOpen);
        }

        void ITaskUIModuleInner.OpenTaskNoticePanel(uint star, string content, string name)
        {
            TaskNoticePanel.Open(star, content, name);
        }

        void ITaskUIModuleInner.OpenTaskSysPanel(Task mainThreadTask, int sonType = 1)
        {
            TaskPanel.Open(mainThreadTask, sonType);
        }

        void ITaskUIModuleInner.RefrashTaskUI(Task task)
        {
            TaskTipsPanel.Open().Refrash(task);
        }

        void ITaskUIModuleInner.ReadBar(float value, string name)
        {
            TaskActionUI.Open().ReadBar(value, name);
        }

        void ITaskUIModuleInner.ResetActionUI()
        {
            TaskActionUI.Open().Reset();
        }

        void ITaskUIModuleInner.ShowCollectBtn(bool value, int itemID, Action doSth)
        {
            TaskActionUI.Open().CollectBtn(value, itemID, doSth);
        }

        /// <summary>
        /// Counts as open only when the panel exists and its parent's local z is below 90000; a
        /// panel found at a larger z reports false.
        /// </summary>
        bool ITaskUIModuleInner.TaskTipsPanelIsOpen()
        {
            TaskTipsPanel panel = UIManager.Instance.FindUISceneByType<TaskTipsPanel>(false);
            return ((panel != null) && (panel.transform.parent.localPosition.z < 90000f));
        }

        /// <summary>
        /// Nothing is assigned when GenNewDiaModel returns null, which happens for an unknown NPC
        /// id or when no entity has that code.
        /// </summary>
        private IEnumerator OpenDialoguePanelNextFrame(uint npcId, ulong npcCode)
        {
            yield return new WaitForEndOfFrame();
            NewNpcDiaModel model = this.GenNewDiaModel(npcId, npcCode);
            if (model != null)
            {
                // The static model is set before the panel property is read, and the constructor's
                // callbacks read NpcId and NpcCode from it later.
                NewNpcDialoguePanel.m_model = model;
                NewNpcDialoguePanel panel = Singleton<SinglePanelMgr>.Instance.NewNpcDiaPanel;
            }
        }

        /// <summary>
        /// Builds one entry for each Cfgshow1 row of the group. It returns null only when the
        /// lookup does. An empty list gives a model with no entries, default m_groupId and null
        /// m_showTalk.
        /// </summary>
        ShowOneModel ITaskUIModuleOutter.GenShowOneModel(int showGroupId)
        {
            List<Cfgshow1> data = Cfgshow1.GetShowOneByGroupId(showGroupId);
            if (data != null)
            {
                ShowOneModel model = new ShowOneModel();
                string showTalk = null;
                for (int i = 0; i < data.Count; i++)
                {
                    int head = 0;
                    bool isPlayer = false;
                    ShowOneData.m_playerInfo playerInfo = new ShowOneData.m_playerInfo();
                    // A head of 0 marks a player line: the player's career, race, sex and base
                    // head go into playerInfo, and head stays 0. Any other value is used as the
                    // head directly.
                    if (data[i].head == 0)
                    {
                        isPlayer = true;
                        playerInfo.career = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
                        playerInfo.race = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Race);
                        playerInfo.sex = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
                        playerInfo.head = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
                    }
                    else
                    {
                        head = data[i].head;
                    }
                    string playerName = LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
                    // A showname_1 of "0" or an empty one is replaced with the player's name; any
                    // other text is used as written.
                    string scriptName = (data[i].showname_1.Equals("0") || data[i].showname_1.Equals("")) ? playerName : data[i].showname_1;
                    // show_wait is divided by 1000 (0x3e8) before it reaches ShowOneData.
                    ShowOneData data2 = new ShowOneData(scriptName, head, data[i].content, data[i].show_wait / 0x3e8, isPlayer, playerInfo);
                    model.m_lstData.Add(data2);
                    // Written on every row with the same value, so it is set only when at least
                    // one row exists.
                    model.m_groupId = showGroupId;
                    // The last row with a non-empty show_talk wins: rows with "a", "" and "b"
                    // leave m_showTalk as "b".
                    if (!string.IsNullOrEmpty(data[i].show_talk))
                    {
                        showTalk = data[i].show_talk;
                    }
                }
                model.m_showTalk = showTalk;
                return model;
            }
            return null;
        }

        /// <summary>
        /// Uses the same row rules as GenShowOneModel, applied to Cfgshow2. An npcid of 0 marks a
        /// player line, and a name of "0" or an empty one becomes the player's name. Each entry
        /// also carries its row's side.
        /// </summary>
        ShowTwoModel ITaskUIModuleOutter.GenShowTwoModel(int showGroupId)
        {
            List<Cfgshow2> data = Cfgshow2.GetShowTwoByGroupId(showGroupId);
            if (data != null)
            {
                List<ShowTwoModelData> targetData = new List<ShowTwoModelData>();
                for (int i = 0; i < data.Count; i++)
                {
                    int head = 0;
                    bool isPlayer = false;
                    ShowTwoModelData.m_playerInfo playerInfo = new ShowTwoModelData.m_playerInfo();
                    if (data[i].npcid == 0)
                    {
                        isPlayer = true;
                        playerInfo.career = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
                        playerInfo.race = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Race);
                        playerInfo.sex = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
                        playerInfo.head = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
                    }
                    else
                    {
                        head = data[i].npcid;
                    }
                    string playerName = LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
                    string scriptName = (data[i].name.Equals("0") || data[i].name.Equals("")) ? playerName : data[i].name;
                    targetData.Add(new ShowTwoModelData(data[i].side, scriptName, data[i].content, head, isPlayer, playerInfo));
                }
                ShowTwoModel model = new ShowTwoModel {
                    LstData = targetData
                };
                return model;
            }
            return null;
        }

        /// <summary>
        /// Does nothing when no show-one panel is returned.
        /// </summary>
        void ITaskUIModuleOutter.CloseShowOnePanel()
        {
            NpcShowOnePanel p = Singleton<SinglePanelMgr>.Instance.GetShowOnePanel();
            if (p != null)
            {
                p.CloseShowOnePanel();
            }
        }

        TaskTipsPanel ITaskUIModuleOutter.GetTaskTipsPanel()
        {
            return TaskTipsPanel.Get();
        }

        /// <summary>
        /// m_oldNpcId changes only when a differing NPC id meets an existing panel, which is then
        /// closed. The coroutine starts in every case, so asking again for the same NPC rebuilds
        /// the model without closing first.
        /// </summary>
        void ITaskUIModuleOutter.OpenNewDialoguePanel(uint npcId, ulong npcCode)
        {
            if (this.m_oldNpcId != npcId)
            {
                NewNpcDialoguePanel p = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                if (p != null)
                {
                    p.OnClosePanel(null);
                    this.m_oldNpcId = npcId;
                }
            }
            Common.Root.coro.StartCoroutine(this.OpenDialoguePanelNextFrame(npcId, npcCode));
        }

        /// <summary>
        /// Switches each of the two panels on its own, skipping any that is not found.
        /// </summary>
        void ITaskUIModuleOutter.ShowTaskTipsAndTeamPanel(bool isShow)
        {
            TaskTipsPanel panel1 = UIManager.Instance.FindUISceneByType<TaskTipsPanel>(false);
            if (panel1 != null)
            {
                panel1.SwitchShow(isShow);
            }
            TeamFasterPanel panel2 = UIManager.Instance.FindUISceneByType<TeamFasterPanel>(false);
            if (panel2 != null)
            {
                panel2.SwitchShow(isShow);
            }
        }

        /// <summary>
        /// Returns null unless the NPC has a Cfgnpc config and an Npc entity with npcCode is in the
        /// active scene. The model takes the config's name, common talk and head image, plus the
        /// entity's current position.
        /// </summary>
        private NewNpcDiaModel GenNewDiaModel(uint npcId, ulong npcCode)
        {
            Cfgnpc temp = Cfgnpc.Get((int) npcId);
            Npc npc = WorldState.activeScene.entities.Find(npcCode) as Npc;
            if ((temp != null) && (npc != null))
            {
                int rand;
                NewNpcDiaModel model = new NewNpcDiaModel();
                model.NpcId = npcId;
                model.NpcCode = npcCode;
                model.Name = temp.name;
                model.Content = temp.commonTalk;
                model.HeadImage = temp.npc_head.ToString();
                model.NpcPosition = npc.position;
                // Picks a talk line at even odds. A roll of 0.3 gives rand 0 and npc_talk1,
                // falling back to npc_talk2 when npc_talk1 is empty. A roll of 0.7 does the
                // reverse.
                if (UnityEngine.Random.Range(0f, 1f) <= 0.5f)
                {
                    rand = 0;
                }
                else
                {
                    rand = 1;
                }
                switch (rand)
                {
                    case 0:
                        if (!string.IsNullOrEmpty(temp.npc_talk1))
                        {
                            model.NpcTalk = temp.npc_talk1;
                            break;
                        }
                        model.NpcTalk = temp.npc_talk2;
                        break;

                    case 1:
                        if (!string.IsNullOrEmpty(temp.npc_talk2))
                        {
                            model.NpcTalk = temp.npc_talk2;
                            break;
                        }
                        model.NpcTalk = temp.npc_talk1;
                        break;
                }
                // Each value from DecimalNumDecompse is used as a key into m_npcBtnToInfokPair, so
                // every value it returns must be a type registered in the constructor. All
                // callbacks under a key are copied in order.
                List<int> outTypes = UnityUtils.DecimalNumDecompse(temp.button_type);
                if (outTypes != null)
                {
                    for (int i = 0; i < outTypes.Count; i++)
                    {
                        // Type 8, registered with the beginlottery text, is added only while
                        // LuckyCoinLogic reports IsShowLuckDraw; every other type is added
                        // unconditionally.
                        if ((outTypes[i] != 8) || Singleton<LuckyCoinLogic>.Instance.IsShowLuckDraw)
                        {
                            for (int j = 0; j < this.m_npcBtnToInfokPair[outTypes[i]].Count; j++)
                            {
                                model.m_npcBtnInfo.Add(this.m_npcBtnToInfokPair[outTypes[i]][j]);
                            }
                        }
                    }
                }
                return model;
            }
            return null;
        }

        /// <summary>
        /// Registers the fixed button types, with power-of-two keys from 1 to 0x4000 (0x80 and
        /// 0x100 unused). Each label is fetched from TextManager once, here.
        /// </summary>
        private TaskUIModule()
        {
            this.AddBtnCallBackType(1, TextManager.GetText_S(TextDef.K_12), new UIEventListener.VoidDelegate(NewNpcDialoguePanel.OnOpenStore));
            this.AddBtnCallBackType(2, TextManager.GetText_S(TextDef.resource_storage), delegate (GameObject go) {
                // Type 2 only logs an error when clicked.
                Debug.LogError("仓库功能删除了");
            });
            this.AddBtnCallBackType(4, TextManager.GetText_S(TextDef.daily_enter), delegate (GameObject go) {
                // Closes the dialogue first, then takes button_para1 of the NPC in the current
                // model as the daily type.
                Singleton<SinglePanelMgr>.Instance.NewNpcDiaPanel.OnClosePanel(null);
                int dayType = Cfgnpc.Get((int) NewNpcDialoguePanel.m_model.NpcId).button_para1;
                NewTeamManager ntMgr = Singleton<NewTeamManager>.Instance;
                int tMapId = Singleton<Daily.DailyManager>.Instance.GetMapIdByType((Daily.DailyType) dayType);
                Cfgmapsetting map = Cfgmapsetting.Get(tMapId);
                // With a map config, a positive teamtype goes through ToTeam. Otherwise a player
                // already in a team is asked to leave it for the copy, and a player with no team
                // starts the daily directly. Without a config, the daily starts directly.
                if (map != null)
                {
                    if (map.teamtype > 0)
                    {
                        ntMgr.ToTeam(tMapId);
                    }
                    else if (ntMgr.myTeamInfo != null)
                    {
                        ntMgr.AskLeaveTeamToCopy((ulong) tMapId);
                    }
                    else
                    {
                        Singleton<Daily.DailyManager>.Instance.StartDaily(dayType);
                    }
                }
                else
                {
                    Singleton<Daily.DailyManager>.Instance.StartDaily(dayType);
                }
            });
            this.AddBtnCallBackType(8, TextManager.GetText_S(TextDef.beginlottery), delegate (GameObject go) {
                Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel().OnClosePanel(null);
                if (LuckyCoinLogic.CheckLockyDraw())
                {
                    Singleton<SinglePanelMgr>.Instance.GetLuckyIconPanel();
                }
            });
            this.AddBtnCallBackType(0x10, TextManager.GetText_S(TextDef.magicCrystalExchange), delegate (GameObject go) {
                Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel().OnClosePanel(null);
                Singleton<SinglePanelMgr>.Instance.GetResExchangePanel(ResExchangeType.MagicCrystal, ResExchangeNormalChildType.None);
            });
            this.AddBtnCallBackType(0x20, TextManager.GetText_S(TextDef.enterNextFloor), delegate (GameObject go) {
                // Types 0x20, 0x40 and 0x400 share this body: enter the NPC's enter_map when its
                // config exists, then close the dialogue either way.
                Cfgnpc npc = Cfgnpc.Get((int) NewNpcDialoguePanel.m_model.NpcId);
                if (npc != null)
                {
                    Scene.EnterCopyMap(npc.enter_map);
                }
                Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel().OnClosePanel(null);
            });
            this.AddBtnCallBackType(0x40, TextManager.GetText_S(TextDef.enterPreFloor), delegate (GameObject go) {
                Cfgnpc npc = Cfgnpc.Get((int) NewNpcDialoguePanel.m_model.NpcId);
                if (npc != null)
                {
                    Scene.EnterCopyMap(npc.enter_map);
                }
                Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel().OnClosePanel(null);
            });
            this.AddBtnCallBackType(0x200, TextManager.GetText_S(TextDef.guild_ride), delegate (GameObject go) {
                Cfgnpc npc = Cfgnpc.Get((int) NewNpcDialoguePanel.m_model.NpcId);
                // Does nothing while the guild manager reports IsPlayingSet. Otherwise NPC type 12
                // looks up the ride by admin NPC id, and every other type looks it up by NPC id.
                if (!Singleton<Guild.GuildManager>.Instance.IsPlayingSet())
                {
                    Cfgride rideinfo = (npc.type != 12) ? Cfgride.GetCfgride(npc.id) : Cfgride.GetCfgrideByAdiminNPCID(npc.id);
                    if (rideinfo != null)
                    {
                        // A ride with open 0 shows a system prompt instead of talking. The
                        // dialogue closes only when a ride config was found.
                        if (rideinfo.open == 0)
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_facilitiesup_3), null, null, 0, MsgPriority.Low, true, true);
                        }
                        else
                        {
                            Singleton<Guild.GuildManager>.Instance.TalkToNpc(NewNpcDialoguePanel.m_model.NpcCode, npc, rideinfo);
                        }
                        Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel().OnClosePanel(null);
                    }
                }
            });
            this.AddBtnCallBackType(0x400, TextManager.GetText_S(TextDef.map_transTo), delegate (GameObject go) {
                Cfgnpc npc = Cfgnpc.Get((int) NewNpcDialoguePanel.m_model.NpcId);
                if (npc != null)
                {
                    Scene.EnterCopyMap(npc.enter_map);
                }
                Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel().OnClosePanel(null);
            });
            this.AddBtnCallBackType(0x800, TextManager.GetText_S(TextDef.marriage_task), delegate (GameObject go) {
                // Sends the marriage task request, then closes the dialogue if one is returned.
                Singleton<NewMarriageManager>.Instance.RequestGetMarriageTask();
                NewNpcDialoguePanel panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                if (panel != null)
                {
                    panel.OnClosePanel(null);
                }
            });
            this.AddBtnCallBackType(0x1000, TextManager.GetText_S(TextDef.marriage_adivorce), delegate (GameObject go) {
                // Both divorce buttons under 0x1000 open a confirmation in which only the right
                // button acts. It requests the break with true here and with false in the second
                // entry, then closes the dialogue.
                ButtonInformation rbtnInfo = new ButtonInformation();
                ButtonInformation lbtnInfo = new ButtonInformation();
                rbtnInfo.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.C_4);
                lbtnInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                rbtnInfo.buttonDelegate = delegate (GameObject _go) {
                    Singleton<NewMarriageManager>.Instance.RequestBreakMarrigae(true);
                    NewNpcDialoguePanel panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                    if (panel != null)
                    {
                        panel.OnClosePanel(null);
                    }
                };
                string content = TextManager.GetText_S(TextDef.marriage_adivorceconfirm);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, content, rbtnInfo, lbtnInfo, 0, MsgPriority.Low, true, true);
            });
            this.AddBtnCallBackType(0x1000, TextManager.GetText_S(TextDef.marriage_cdivorce), delegate (GameObject go) {
                ButtonInformation rbtnInfo = new ButtonInformation();
                ButtonInformation lbtnInfo = new ButtonInformation();
                rbtnInfo.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.C_4);
                lbtnInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                rbtnInfo.buttonDelegate = delegate (GameObject _go) {
                    Singleton<NewMarriageManager>.Instance.RequestBreakMarrigae(false);
                    NewNpcDialoguePanel panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                    if (panel != null)
                    {
                        panel.OnClosePanel(null);
                    }
                };
                // The confirmation text is formatted with the global marriage_BreakCost value.
                string content = string.Format(TextManager.GetText_S(TextDef.marriage_cdivorceconfirm), Cfgglobalsetup.GetInt("marriage_BreakCost"));
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, content, rbtnInfo, lbtnInfo, 0, MsgPriority.Low, true, true);
            });
            this.AddBtnCallBackType(0x2000, TextManager.GetText_S(TextDef.square_dancing_string_8), delegate (GameObject go) {
                TimelimitedSquareDancing.Instance.ApllyForDance();
                NewNpcDialoguePanel panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                if (panel != null)
                {
                    panel.OnClosePanel(null);
                }
            });
            this.AddBtnCallBackType(0x4000, TextManager.GetText_S(TextDef.activation_code_exchange), delegate (GameObject go) {
                // Only reads activationCodeInputPanel; the dialogue is not closed here.
                ActivationCodeInputPanel panel = Singleton<SinglePanelMgr>.Instance.activationCodeInputPanel;
            });
        }

        ~TaskUIModule()
        {
            this.m_npcBtnToInfokPair.Clear();
        }

        /// <summary>
        /// Last NPC id whose panel OpenNewDialoguePanel closed; it starts at 0.
        /// </summary>
        private uint m_oldNpcId;
        /// <summary>
        /// Maps each button type to its callbacks. The constructor fills it once, and
        /// GenNewDiaModel reads it.
        /// </summary>
        private Dictionary<int, List<NewNpcDiaModel.NpcButtonInfo>> m_npcBtnToInfokPair = new Dictionary<int, List<NewNpcDiaModel.NpcButtonInfo>>();
        private static TaskUIModule mInstace;
    }
}
