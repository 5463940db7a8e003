/*
 * Keeps the client's view of daily activities: a sorted DailyInfo list built from
 * CfgDailyInterface, per-day counters pushed by the server, the latest phase of each timed
 * activity, and quiz, boss and queue data. Initialize binds the server messages. InitDailyInfo
 * then loads the list and schedules clock-time re-checks; each message or timer funnels into
 * ChangeDailyInfo, which re-runs CheckValid, resorts the list and refreshes the main panel's
 * activity tips. Counter lookups such as GetMapEnterCount and GetBuyMapEnterTimesCount read
 * m_remainCountStore, so they report 0 until the count list arrives. OnPanelButtonClick turns a
 * daily type into travel, team or enter-map requests, and OpenOrCloseTemporaryPanel tidies
 * mode-specific UI when the player changes maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Database;
using DarkLand;
using Selrifen.Code.Logic;
using Guild;
using PelnoTra;
using ImproveFoece;
using MapElement;
using MountAndPet;
using Network;
using Network.Messages;
using OperationActivity;
using TaskSys;
using PelroTo;
using UnityEngine;
using Welfare;

namespace Daily
{
    /// <summary>
    /// Singleton used both as Singleton&lt;DailyManager&gt;.Instance and DailyManager.Instance.
    /// ChallengePanelTemplate and other panels read its public fields directly.
    /// </summary>
    public class DailyManager : Singleton<DailyManager>
    {
        /// <summary>
        /// Last result of GetAllState, stored by SortAndUpdate and passed to the activity panel.
        /// </summary>
        private bool activityVfx;

        //排队数值
        public GS2U_QueueNumber m_QueueNumber;
        //攻防战名额 
        public GS2U_AttackerDefenderQuotaNumberAck m_GS2U_AttackerDefenderQuotaNumberAck;
        //哥布林开放状态
        public GS2U_Goblin_Open_State m_Goblin_Open_State;

        /// <summary>
        /// Panel that last asked to buy an entry. ChallengePanelTemplate sets it before sending; a
        /// panel being disabled or destroyed clears it, and so does ClearDailyCount.
        /// </summary>
        public ChallengePanelTemplate currentTmp;

        public MaterialCopy currentMaterialCopy;

        public DateUndergroundCity currentDateUndergroundCity;

        /// <summary>
        /// Shared comparer used for every resort of m_dailyInfo.
        /// </summary>
        private DailyManager.DailyInfoComparer m_comparer = new DailyManager.DailyInfoComparer();

        /// <summary>
        /// Overwritten by the daily count message. CheckValid treats the new year activity as valid
        /// only when this is 0, so the default of 1 keeps it invalid until the server reports
        /// otherwise.
        /// </summary>
        public int m_newYearMissionCount = 1; //新年活动次数
        /// <summary>
        /// Kept sorted by DailyInfoComparer after every add or change.
        /// </summary>
        public List<DailyInfo> m_dailyInfo = new List<DailyInfo>();
        /// <summary>
        /// Per-day counters from the server as (type, id, value) entries. The count list handler
        /// merges them in, and the count lookups near the end of the class read them.
        /// </summary>
        public List<PlayerDailyCount> m_remainCountStore = new List<PlayerDailyCount>();
        /// <summary>
        /// Rows of the last kill ranking. Each GS2U_KillRank message rebuilds the list.
        /// </summary>
        public List<BattleInfo> m_battleInfoStore = new List<BattleInfo>();
        /// <summary>
        /// Map whose scene asset must pass the resource check before the cross server battle
        /// request is sent.
        /// </summary>
        public int m_crossServerMapId = 6016; //十二国战MapData.m_idFieldValueArray赋值

        //是否因为游戏中秘境令不足达到每日限制，显示秘境狩猎斩妖令buy面板
        public int secretShopManualRefreshTime;
        public int secretShopManualRefreshTimeVip;

        /// <summary>
        /// Holds every network binding made in Initialize. Disposing it in Uninitialize removes all
        /// of them together.
        /// </summary>
        private NetMessageReg m_msgReg;
        /// <summary>
        /// Monster id taken from the chaos config. Daily count entries of type ENTER_RAID with this
        /// id feed m_guardSkyCity.
        /// </summary>
        private int m_guardSkyCityCollectionId; //守护皇城怪物集合ID
        //世界地图神殿忽然删除，修复可能引发的报错
        public uint m_KingWarWorldMapId = 8001;
        public uint m_KingWarWorldNPCId = 4100;
        /// <summary>
        /// Map id that IsBattleChaoticbattlefield compares against.
        /// </summary>
        public uint m_ChaoticbattlefieldMapId = 4000;
        public uint m_AllPeopleAnswerNPCId = 4110;

        /// <summary>
        /// Entry count for the guard city activity, reported as at most 1 by
        /// GetMapEnterCountByType.
        /// </summary>
        private int m_guardSkyCity;
        /// <summary>
        /// Value of the ESCORT_TIME counter with id 1. GetMapEnterCountByType reports it for
        /// Daily_3, capped at 15.
        /// </summary>
        public int Time_DailyCount;
        public int m_escort_singleplayer_num;
        public int m_escort_multiplayer_num;
        /// <summary>
        /// Last boss battle state. CheckValid, OnNpcTalk and the Daily_2 button read its flag or
        /// map id, so the Daily_2 button needs a state message received first.
        /// </summary>
        public GS2U_BossBattleState m_bossBattleInfo;
        public GS2U_BossBattleRankResult m_bossBattleRank;

        //野外BOSS表配置值
        public List<WildBossInfo> m_wildBossInfo;
        public List<int> wildBossIDList;

        /// <summary>
        /// Backing values of GotExpValue and GotExpUpperLimit, filled from gotExpValue counter
        /// entries with ids 0 and 1.
        /// </summary>
        private uint mGotExpValue;
        private uint mGotExpUpperLimit;

        // 全服答题
        public float m_qaPrepareTime = 300;
        /// <summary>
        /// Defaults that LoadData replaces with global setup values. isInQA and isInQAPrepare
        /// compare elapsed time against them.
        /// </summary>
        public float m_qaTime = 300;
        /// <summary>
        /// Current quiz questions. A new question message replaces it and Uninitialize drops it.
        /// </summary>
        public GS2U_AnswerQuestion m_questions;
        public GS2U_AnswerFirstAndLuckyPlayer m_lastQAResult;
        public GS2U_PlayerAnswerInfo m_answerInfo;
        /// <summary>
        /// Robots are reused by index across GS2U_RobitAutoAnswer messages. They are only cleared,
        /// never removed from the list.
        /// </summary>
        private List<TQARobot> m_qaRobot = new List<TQARobot>();

        public List<int> m_KingWarNPCIdList = new List<int>(); //世界地图神殿NPCid列表(名人堂雕像)

        /// <summary>
        /// Indexed by activity id. It is null until the first state message and again after
        /// ClearActivityState.
        /// </summary>
        private GS2U_ActivityState[] m_activityStateList; //角色当前活动状态

        /// <summary>
        /// Latest state message of each limited activity in arrival order, newest last. GetAllState
        /// scans it from the end.
        /// </summary>
        private List<GS2U_ActivityState> limitStateList = new List<GS2U_ActivityState>();

        // every daily type registers a validation delegate; a null delegate is ignored.
        public void AddDailyInfo(DailyType type, CheckIsValid check)
        {
            // Each add resorts the whole list and refreshes the main panel tips through
            // SortAndUpdate, so loading N rows sorts N times.
            if (check != null)
            {
                DailyInfo info = new DailyInfo(type, check);
                m_dailyInfo.Add(info);
                SortAndUpdate(info);
            }
        }

        public DailyInfo GetDailyInfo(DailyType type)
        {
            // Linear scan that returns the first entry of the type, or null when the type is
            // absent.
            if (m_dailyInfo != null)
            {
                for (int i = 0; i < m_dailyInfo.Count; ++i)
                {
                    if (m_dailyInfo[i].type == type)
                    {
                        return m_dailyInfo[i];
                    }
                }
            }

            return null;
        }

        public void ChangeDailyInfo(DailyType type, int state = -1)
        {
            // Refreshes one entry and may schedule a start reminder. Only the first entry of the
            // type is handled, because every path out of the matching branch leaves the loop or
            // the method.
            DailyInfo info = null;
            for (int i = 0; i < m_dailyInfo.Count; ++i)
            {
                info = m_dailyInfo[i];
                if (info.type == type)
                {
                    // Re-runs the stored validity delegate. The default state of -1 keeps the
                    // previous phase.
                    info.isValid = info.ckeckDel(type);
                    if (state != -1)
                        info.state = state;

                    // Sorting reorders m_dailyInfo while the loop walks it. No later element is
                    // visited, because the branch always ends the loop.
                    SortAndUpdate(info);

                    // The reminder below needs the daily menu unlocked, the activity open for this
                    // player, a limited activity, and role props loaded.
                    if (!MainMenuPanel.IsMenuActive(TMenuType.Daily)) break;
                    if (!IsDailyActive(info)) break;
                    if (!info.isLimitActivity) break;
                    if (PelnoTra.LPersistentData.props == null)
                        break;

                    ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                    // Reminders happen only on a map whose config type is 0. An unknown map or any
                    // other type ends the method.
                    Database.Cfgmapsetting pfgmapsetting = Cfgmapsetting.Get(WorldState.activeScene != null ? WorldState.activeScene.mapId : 0);
                    if(pfgmapsetting == null) return;
                    if (pfgmapsetting != null && pfgmapsetting.type != 0) return;
                    #region 活动开启后，将开启提示绑定到角色上
                    // Relies on the numeric order of ActivityState: any phase from starting to
                    // waiting, inclusive, counts as running.
                    if (info.state >= (int)ActivityState.starting && info.state <= (int)ActivityState.waiting)
                    {
                        // The PlayerPrefs key "<roleId>_<type>" holds 1 once this role has seen
                        // the reminder for this activity, so the reminder appears once per run.
                        if (PlayerPrefs.GetInt(roleID + "_" + (int)type, 0) != 0)
                            break;

                        PlayerPrefs.SetInt(roleID + "_" + (int)type, 1);

                        var btn_a = new ButtonInformation();
                        var btn_b = new ButtonInformation();
                        btn_a.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
                        btn_b.buttonName = Locale.TextManager.Instance.GetTextCancel();

                        btn_a.buttonDelegate = delegate (GameObject o)
                        {
                            DailyManager.Instance.OnPanelButtonClick(info.type);
                        };

                        string desc = string.Format(
                            Locale.TextManager.GetText_S(Locale.TextDef.activity_limited_strings_6),
                            info.name);

                        // The message box is shown after 2 seconds. Confirming goes through
                        // OnPanelButtonClick, exactly like the panel button.
                        TimerUtil.SetTimeOut(2f, delegate
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, desc, btn_a, btn_b);
                        });
                    }
                    else
                    {
                        // Outside the running phases the flag is reset to 0, so the next start
                        // shows the reminder again.
                        if (PlayerPrefs.GetInt(roleID + "_" + (int)type, 0) != 1)
                            break;
                        PlayerPrefs.SetInt(roleID + "_" + (int)type, 0);
                    }
                    #endregion
                    break;
                }
            }
        }
        /// <summary>
        /// 根据DailyType判断活动是否开起
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsDailyActive(int type)
        {
            // An unknown type leaves info null, and the DailyInfo overload returns true for null.
            DailyInfo info = null;
            for (int i = 0; i < m_dailyInfo.Count; ++i)
            {
                var temp = m_dailyInfo[i];
                if (null != temp && (int)temp.type == type)
                {
                    info = temp;
                    break;
                }
            }

            return IsDailyActive(info);
        }

        /// <summary>
        /// 根据DailyInfo对象判断活动是否开起
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsDailyActive(DailyInfo info)
        {
            // Null info counts as active. Condition 1 compares parameter with the current level,
            // and condition 2 requires the task to be in any state but NotInTheQuene. The result
            // is then combined with the server switch.
            bool result = true;
            if (null != info)
            {
                switch (info.openconditions)
                {
                    case 1:
                        // Example: parameter 30 with level 29 makes this false.
                        result = info.parameter <= ItemCheck.GetLevel;
                        break;
                    case 2:
                        result = TaskManager.GetInstance().QueryTaskState(info.parameter) != TaskSys.eTaskState.NotInTheQuene;
                        break;
                }

                result = result && DailyServerActive(info.type);
            }

            return result;
        }

        public static bool DailyServerActive(DailyType type)
        {
            // Types without a case are always on. The listed ones read a menu unlock or a server
            // boolean setting, and Daily_17 and Daily_20 share the same setting.
            var active = true;
            switch (type)
            {
                case DailyType.DarkLand:
                    active = MainMenuPanel.IsMenuActive(TMenuType.DarkLand);
                    break;
                case DailyType.Daily_3://公会狩猎
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.FACTIONHUNTINGOPEN);
                    break;
                case DailyType.Daily_11://采集地(地精之门)
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.GOLEMDOOROPEN);
                    break;
                case DailyType.Daily_4://魔灵战场
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.MAGICBATTLEFIELDOPEN);
                    break;
                case DailyType.Daily_7://矿山洞窟
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.IRONMOUNTAINCAVEROPEN);
                    break;
                case DailyType.Daily_2://世界BOSS
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.WORLDBOSSOPEN);
                    break;
                case DailyType.QuastionAndAnswer:
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.QUESTIONOPEN);
                    break;
                case DailyType.Daily_10://守护皇城
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.DEFENDSACREDLANDOPEN);
                    break;
                case DailyType.NewYearMission://新年节日活动
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.NEWYEARMISSIONOPEN);
                    break;
                case DailyType.CrossServerBattle://十二国战
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.CROSSSERVERBATTLEOPEN);
                    break;
                case DailyType.CrossServerArena://跨服竞技场
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.CROSSSERVERARENAOPEN);
                    break;
                case DailyType.Daily_5:
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.FIGHTOPEN);
                    break;
                case DailyType.Daily_17:
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.GOLDESCORTSOPEN);
                    break;
                case DailyType.Daily_20:
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.GOLDESCORTSOPEN);
                    break;
                case DailyType.GuildSnowman:
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.GUIDESNOWMANOPEN);
                    break;
                case DailyType.PetBattle:
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.PETOPEN);
                    break;
                case DailyType.LoveTask:
                    active = MainMenuPanel.IsMenuActive(TMenuType.Marriage);
                    break;
                case DailyType.NewGuildBattle:
                    active = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.ServerEnumIndex.NEWGUILDBATTLE);
                    break;
            }
            return active;
        }

        private void SortAndUpdate(DailyInfo info)
        {
            // Resorts, recomputes the running limited activity, and updates the main panel's
            // activity icon and tips button.
            m_dailyInfo.Sort(m_comparer);

            Int32 index = 0;
            // index receives the type of the newest running limited activity, or 0 when none is
            // running.
            Boolean state = GetAllState(ref index);
            this.activityVfx = state;

            MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            ActivityPanel activityPanel = main == null ? null : main.m_activity;
            // Only a limited activity changes the activity panel's state icon.
            if (info.isLimitActivity && main != null)
            {
                activityPanel.SetDailyState(this.activityVfx);
            }

            // The tips button shows the index and lights up only when a limited activity is
            // running and the panel's daily entry is open.
            if (activityPanel != null)
                main.SetActivityTipsBtn(index,state && activityPanel.GetDailyOpen());
        }

        public string GetActivityTipsStateStr(int state)
        {
            // Phase values other than normal, starting, underway and waiting give an empty string.
            string str = "";
            if (state == (int)ActivityState.normal)
            {
                str = Locale.TextManager.GetText_S(Locale.TextDef.activity_limited_strings_1);
            }
            else if (state == (int)ActivityState.starting)
            {
                str = Locale.TextManager.GetText_S(Locale.TextDef.activity_limited_strings_2);
            }
            else if (state == (int)ActivityState.underway)
            {
                str = Locale.TextManager.GetText_S(Locale.TextDef.activity_limited_strings_3);
            }
            else if (state == (int)ActivityState.waiting)
            {
                str = Locale.TextManager.GetText_S(Locale.TextDef.activity_limited_strings_4);
            }
            return str;
        }

        //获取可以显示VFX的类型与状态
        public bool GetAllVfxState(ref int index)
        {
            // Picks the first entry in sorted order that is limited, valid and open, so the sort
            // order decides which type wins. index is 0 when none qualifies.
            for (int i = 0; i < m_dailyInfo.Count; ++i)
            {
                if (m_dailyInfo[i].isLimitActivity && m_dailyInfo[i].isValid && IsDailyActive(m_dailyInfo[i]))
                {
                    index = (int)m_dailyInfo[i].type;
                    return true;
                }
            }
            index = (int)0;
            return false;
        }

        public bool GetAllState(ref int index)
        {
            // Each stored state maps through its activity config to a daily interface id. The
            // matching entry must have a non-zero phase, be open to the player, and have stars
            // exactly 1.
            DailyInfo info = null;
            Database.Cfgactivity a = null;
            for (int i = limitStateList.Count - 1; i >= 0; i--)              //后开的活动优先显示
            {
                a = Cfgactivity.Get(limitStateList[i].m_activityID);
                if (a != null)
                {
                    info = GetDailyInfo((DailyType)a.DailyInterfaceid);     
                    if (info != null && info.state > 0 && IsDailyActive(info) && IsLimitActive(info.type))
                    {
                        index = (int)info.type;
                        return true;
                    }
                }
            }
            index = (int)0;
            return false;
        }

        public bool IsLimitActive(DailyType type)
        {
            // Stricter than DailyInfo.isLimitActivity: that field counts any non-zero stars, while
            // this accepts only stars == 1.
            var daily = CfgDailyInterface.Get((int)type);
            if (null != daily && daily.stars == 1)
            {
                return true;
            }
            return false;
        }

        public override void Initialize()
        {
            // Binds every server message this manager handles to an OnNetMessage overload. The
            // bindings stay until Uninitialize disposes m_msgReg; the NPC talk handler is added
            // separately, in InitDailyInfo.
            m_msgReg = new NetMessageReg(NetMessageReg.Bind<GS2U_RequestRiftNpcInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CopyMapProcessCurrentScheduleSurplusSecond>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BossBattleState>(OnNetMessage),
                NetMessageReg.Bind<UpdataHurtToBoss>(OnNetMessage),
                NetMessageReg.Bind<UpdataGuildHurtToBoss>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BossBattleRankResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SendPlayerDailyCountList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_KillPlayerNumber>(OnNetMessage),
                NetMessageReg.Bind<GS2U_KillRank>(OnNetMessage),
                NetMessageReg.Bind<GS2U_JoinHDBattle>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InitWarriorTrialMissionInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_QueueNumber>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Goblin_Open_State>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ActivityState>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AttackerDefenderQuotaNumberAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ActivityEnd>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AnswerQuestion>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerAnswerResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerAnswerInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AnswerFirstAndLuckyPlayer>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RobitAutoAnswer>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InitWildBossInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_NoticeWildBossDead>(OnNetMessage),
                NetMessageReg.Bind<GS2U_NoticeWildBossTarget>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ReturnEscortList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TriggerEventResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_EscortResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TriggerEvent>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CurEscortType>(OnNetMessage),
                NetMessageReg.Bind<GS2U_DestinyStar>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LotteryMoney>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LotteryNote>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LotteryResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_HDBattleOpenSurplusTime>(OnNetMessage),
                NetMessageReg.Bind<GS2U_HDBattlePhase>(OnNetMessage),
                NetMessageReg.Bind<GS2U_HDBattleCD>(OnNetMessage),
                NetMessageReg.Bind<GS2U_HDBattleExploits>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CrosBattleExploits>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AcceptHolidayTaskSucc>(OnNetMessage),
                NetMessageReg.Bind<GS2U_WarriorTrialSuccess>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MapBossInfo>(OnNetMessage)
                );

            // Must run before daily count messages arrive, so ENTER_RAID entries can be matched to
            // the guard city counter.
            SetGuardSkyCityCollectionId();

            // Scene entry and quit-to-login handlers are added here and removed in Uninitialize.
            Game.Sig.scene.slot_EnterScene += OnEnterScene;
            Game.Sig.scene.slot_QuitToLogin += QuitToLogin;

            //国王战世界地图神殿NPC列表
            float[][] KingWarNPC_2d = Cfgglobalsetup.GetFloatArray_2d("fightall_statue");
            // Only the first column of each row is kept, truncated to int.
            if (KingWarNPC_2d != null)
            {
                for (int i = 0; i < KingWarNPC_2d.Length; i++)
                {
                    int idInt = (int)KingWarNPC_2d[i][0];
                    m_KingWarNPCIdList.Add(idInt);
                }
            }

            ITsd tsd = TimelimitedSquareDancing.Instance;

            mGotExpValue = 0;
        }

        void OnEnterScene(int mapid)
        {
        // Reads the world map id from global setup on every scene entry, unlike the fixed
        // m_KingWarWorldMapId field.
        int KingWarWorldMapId = Cfgglobalsetup.GetInt("fightall_map_id");
        if (mapid == KingWarWorldMapId)
            {
                // Entering the world map opens the buy panel; every scene entry also sets or
                // clears the world rank state on the main panel.
                SetMissionPanelActive(false);

                //进入世界地图（神殿）界面主动打开购买面板
                BuyBuffPanel.Open();
            }

        MainPanel main;

        // 判断是否进入的是世界地图
        if (mapid == KingWarWorldMapId)
        {
            main = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (main != null)
                main.activityPanel.SetKingWarWorldRankState(true);
        }
        else
        {
            main = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (main != null)
                main.activityPanel.SetKingWarWorldRankState(false);
        }

        // The guild battle map is the first map listed on that activity config.
        Database.Cfgactivity cfgactivity = Cfgactivity.Get((int)MagicWeaponActInitialization.GUILD_BATTLE_ACYIVITY_ID);
        if (mapid == cfgactivity.mapidlist[0])
        {
            GuildCountBattlePanel.Open();
            // The flag key is just the role id text, defaulting to 1. The marquee tip shows on the
            // first entry for each role, 3 seconds after entering, and then stays off.
            if(PlayerPrefs.GetInt(PelnoTra.LPersistentData.lpRoleId.ToString(), 1) == 1)
            {
                PlayerPrefs.SetInt(PelnoTra.LPersistentData.lpRoleId.ToString(), 0);
                TimerUtil.SetTimeOut(3f, () =>
                {
                    string desc = Locale.TextManager.GetText_S(Locale.TextDef.guild_battle_tishi);
                    Singleton<SinglePanelMgr>.Instance.MarqueeShow(desc, 1, false, 100f);
                });
            }
        }

        if (mapid == cfgactivity.mapidlist[0])
        {
            this.SetMissionPanelActive(false);
        }

        // Entering map 22 opens the world boss buff panel and refreshes the boss state on the main
        // panel.
        if (mapid == 22)
        {
            WorldBossBuffPanel.Open();
            UIManager.Instance.FindUISceneByType<MainPanel>()
            .activityPanel.UpdateBossBattleState(null);
        }
    }

        void QuitToLogin()
        {
            // Drops the stored activity phases and resets the static buff purchase counts and the
            // exp value, so a new login starts clean.
            ClearActivityState();
            WorldBossBuffPanel.buyTimesOf_diamond = 0;
            WorldBossBuffPanel.buyTimesOf_gold = 0;
            mGotExpValue = 0;
        }

        void SetGuardSkyCityCollectionId()
        {
            // Finds the chaos config named by global setup and keeps its first monster id for
            // matching ENTER_RAID counters.
            Cfgchaos collectionCfg = Cfgchaos.Get(Cfgglobalsetup.GetInt("defendcity_chest"));
            if (collectionCfg != null)
            {
                m_guardSkyCityCollectionId = Cfgchaos.GetFirstMonster(collectionCfg);
            }
        }

        public override void Uninitialize()
        {
            // Also removes the NPC talk handler that InitDailyInfo added. Removing a handler that
            // was never added leaves the event unchanged.
            Game.Sig.scene.slot_EnterScene -= OnEnterScene;
            Game.Sig.npc.slot_NPCTalk -= OnNpcTalk;
            Game.Sig.scene.slot_QuitToLogin -= QuitToLogin;

            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;

            }

            // Resets the static rank panel values and the stored quiz state along with the
            // bindings.
            BossBattleRankPanel.m_myHurt = 0;
            BossBattleRankPanel.m_myRank = 0;

            m_KingWarNPCIdList.Clear();

            ClearActivityState();

            m_questions = null;
            m_lastQAResult = null;
            m_answerInfo = null;

            TimelimitedSquareDancing.Release();
        }

        protected override void OnReset()
        {
            // Rebuilds the daily list from config. Existing DailyInfo objects are discarded, so
            // their state values start again at 0.
            m_dailyInfo.Clear();
            LoadData();
        }

        public void InitDailyInfo()
        {
            // Subscribes with +=, so calling InitDailyInfo a second time without Uninitialize adds
            // a second handler.
            Game.Sig.npc.slot_NPCTalk += OnNpcTalk;
            OnReset();

            // Each pair of timed callbacks re-checks one activity at the start and end of its
            // window, so validity flips without a server message. Daily_8 is re-checked at 21:00
            // and 22:00, the same window CheckValid tests.
            GameTime.AddFunc(ActionType.Daily8Add, () =>
            {
                ChangeDailyInfo(DailyType.Daily_8);
            }, "21:00:00");
            GameTime.AddFunc(ActionType.Daily8Del, () =>
            {
                ChangeDailyInfo(DailyType.Daily_8);
            }, "22:00:00");
            GameTime.AddFunc(ActionType.Daily10Add, () =>
            {
                ChangeDailyInfo(DailyType.Daily_10);
            }, "19:30:00");
            GameTime.AddFunc(ActionType.Daily10Del, () =>
            {
                ChangeDailyInfo(DailyType.Daily_10);
            }, "21:30:00");
            GameTime.AddFunc(ActionType.CrossServerBattleAdd, () =>
            {
                ChangeDailyInfo(DailyType.CrossServerBattle);
            }, "21:00:00");
            GameTime.AddFunc(ActionType.CrossServerBattleDel, () =>
            {
                ChangeDailyInfo(DailyType.CrossServerBattle);
            }, "21:30:00");
            GameTime.AddFunc(ActionType.CrossServerArenaAdd, () =>
            {
                ChangeDailyInfo(DailyType.CrossServerArena);
            }, "21:00:00");
            GameTime.AddFunc(ActionType.CrossServerArenaDel, () =>
            {
                ChangeDailyInfo(DailyType.CrossServerArena);
            }, "21:30:00");
            GameTime.AddFunc(ActionType.DisorderedWorldAdd, () =>
            {
                ChangeDailyInfo(DailyType.DisorderedWorld);
            }, "20:30:00");
            GameTime.AddFunc(ActionType.DisorderedWorldDel, () =>
            {
                ChangeDailyInfo(DailyType.DisorderedWorld);
            }, "21:00:00");
            GameTime.AddFunc(ActionType.GuildSnowmanAdd, () =>
            {
                ChangeDailyInfo(DailyType.GuildSnowman);
            }, "20:00:00");
            GameTime.AddFunc(ActionType.GuildSnowmanDel, () =>
            {
                ChangeDailyInfo(DailyType.GuildSnowman);
            }, "20:15:00");
            GameTime.AddFunc(ActionType.BikeRaceAdd, () =>
            {
                ChangeDailyInfo(DailyType.BikeRace);
            }, "21:00:00");
            GameTime.AddFunc(ActionType.BikeRaceDel, () =>
            {
                ChangeDailyInfo(DailyType.BikeRace);
            }, "21:13:00");

            // Daily_2 and Daily_5 also have phase messages. These timers only force a re-check at
            // the configured clock times.
            GameTime.AddFunc(ActionType.Daily_2Add, () =>
            {
                ChangeDailyInfo(DailyType.Daily_2);
            }, "17:40:00");
            GameTime.AddFunc(ActionType.Daily_2Del, () =>
            {
                ChangeDailyInfo(DailyType.Daily_2);
            }, "20:00:00");
            GameTime.AddFunc(ActionType.Daily_5Add, () =>
            {
                ChangeDailyInfo(DailyType.Daily_5);
            }, "20:00:00");
            GameTime.AddFunc(ActionType.Daily_5Del, () =>
            {
                ChangeDailyInfo(DailyType.Daily_5);
            }, "20:20:00");
        }

        /// <summary>
        /// 检查是否有满足条件的日常
        /// </summary>
        /// <returns></returns>
        public bool HasAnyDailyCanEnter()
        {
            // Returns false early when there is no scene, no local player, or the daily menu is
            // locked.
            if (WorldState.activeScene == null) return false;
            var lp = WorldState.activeScene.GetLocalPlayer();
            if (lp == null) return false;
            if (!MainMenuPanel.IsMenuActive(TMenuType.Daily)) return false;

            // First pass: a daily with a non-zero allowance, a met level, and remaining = num +
            // bought - used above 0 ends the search with true. Example: num 2, bought 1, used 3
            // gives 0 and is skipped.
            for (var i = 0; i < m_dailyInfo.Count; ++i)
            {
                var cfg = CfgDailyInterface.Get((int)m_dailyInfo[i].type);
                if (cfg == null) continue;
                if (cfg.level > lp.GetProp_Level()) continue;
                var iCount = GetMapEnterCountByType(m_dailyInfo[i].type);
                if (cfg.num == 0) continue;
                // Bought entries are looked up on the map id in the second column of the first
                // mapid row.
                var buyTimes = GetBuyMapEnterTimesCount(cfg.mapid[0][1]);
                if (cfg.num + buyTimes - iCount <= 0) continue;
                return true;
            }

            bool bCanEnter = false;
            // 宠物大冒险
            var inst = Singleton<DailyActiveManager>.Instance;
            if (inst == null)
                bCanEnter = false;

            // Second pass over the daily-active config. An entry counts when done fewer times than
            // its Limit and its jump target's level is met; a missing jump config counts as level
            // 1.
            var daily_active_arr = CfgDailyActive.GetAll();
            for (var i = 0; i < daily_active_arr.Length; ++i)
            {
                var cfg_daily_if = CfgDailyInterface.Get(daily_active_arr[i].JumpSonId);
                var tmpLv = cfg_daily_if == null ? 1 : cfg_daily_if.level;
                var tmp = inst.GetDailyActiveTimesById(daily_active_arr[i].ID);
                if (tmp < daily_active_arr[i].Limit && tmpLv <= lp.GetProp_Level())
                    bCanEnter = true;

            }
            // An unclaimed daily-active reward also makes it true.
            if (Singleton<DailyActiveManager>.Instance.haveNoGetedReward)
                bCanEnter = true;

            // Pet territory completion alone is also enough to return true.
            return Singleton<MAndPManager>.Instance.petTerritoryComplete || bCanEnter;
        }

        private void LoadData()
        {
            // Adds one DailyInfo per config row. Each one uses CheckValid as its delegate, so
            // CheckValid runs once per row during loading.
            var ary = CfgDailyInterface.GetAll();
            for (int i = 0; i < ary.Length; i++)
            {
                AddDailyInfo((DailyType)ary[i].id, new CheckIsValid(CheckValid));
            }

            // q&a
            m_qaPrepareTime = Cfgglobalsetup.GetFloat("qa_prepare_time");
            m_qaTime = Cfgglobalsetup.GetFloat("qa_time");
        }

        void OnNpcTalk(ulong code, int id)
        {
            // NPC talk routing. Rift NPCs request their info with the NPC code; the boss NPC
            // enters the boss battle only while a new battle is open. Other NPC types do nothing.
            Cfgnpc cfgnpc = Cfgnpc.Get(id);

            if (null == cfgnpc)
                return;

            switch (cfgnpc.type)
            {
                case (int)NpcType.Rift:
                    U2GS_RequestRiftNpcInfo msg = new U2GS_RequestRiftNpcInfo();
                    msg.m_npcCode = code;
                    Networker.Instance.SendMessage(msg);
                    break;
                case (int)NpcType.Boss:
                    {
                        // Entry is requested only while the stored boss state reports a new
                        // battle. Otherwise a prompt says the activity is closed.
                        if (m_bossBattleInfo != null && m_bossBattleInfo.m_flag == (byte)BossTimeState.NEW_BATTLE)
                        {
                            U2GS_EnterBossBattle msg2 = new U2GS_EnterBossBattle();
                            Networker.Instance.SendMessage(msg2);
                        }
                        else
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.daily_activityClose));
                        }
                    }
                    break;
            }
        }

        void OnNetMessage(GS2U_WarriorTrialSuccess msg)
        {
            if (null == msg)
                return;

            // The result panel opens only when m_result is false.
            if (!msg.m_result)
                GoddessCopyResultPanel.Open();
        }

        void OnNetMessage(GS2U_RequestRiftNpcInfo msg)
        {
            // Opens the rift panel with the message and resets it.
            RiftPanel.Open(msg).Reset();
        }

        void OnNetMessage(GS2U_AcceptHolidayTaskSucc msg)
        {
        }

        void OnNetMessage(GS2U_CopyMapProcessCurrentScheduleSurplusSecond msg)
        {
        }

        void OnNetMessage(GS2U_InitWarriorTrialMissionInfo msg)
        {
            // Opens the countdown panel and hands it the mission info.
            WarriorTrialCountdownPanel.Open().OnNetMessage(msg);
        }

        void OnNetMessage(GS2U_QueueNumber msg)
        {
            // Stored for ChallengePanelTemplate's queue row. No panel is refreshed here.
            m_QueueNumber = msg;
        }

        void OnNetMessage(GS2U_ActivityState msg)
        {
            // Stored before any dispatch, so CheckValid, called through ChangeDailyInfo below,
            // sees the new phase.
            AddActivityState(msg);
            AddLimitStateList(msg);

            // Only the first matching branch runs. KingWarWorld and WildEscort also require the
            // message's map to equal their map.
            if (msg.m_mapID == m_KingWarWorldMapId && msg.m_activityID == (ushort)ActivityType.KingWarWorld)
            {
                ChangeDailyInfo(DailyType.Daily_5, msg.m_phase);
            }
            else if ((long)msg.m_mapID == EscortBuyPanel.m_EscortMapid && msg.m_activityID == (ushort)ActivityType.WildEscort)
            {
                // One escort state updates both escort daily types.
                ChangeDailyInfo(DailyType.Daily_17, msg.m_phase);
                ChangeDailyInfo(DailyType.Daily_20, msg.m_phase);
            }
            else if (msg.m_activityID == (ushort)ActivityType.DarkLand)        //暗黑领域
            {
                ChangeDailyInfo(DailyType.DarkLand, msg.m_phase);
            }
            else if (msg.m_activityID == 10)    // 公会领地战
            {
                // Activity ids 10, 19 and 25 are compared as plain numbers.
                ChangeDailyInfo(DailyType.GuildBattle, msg.m_phase);
            }
            else if (msg.m_activityID == (ushort)ActivityType.GuildBattle)
            {
                Guild.MyGuildPanel mgp = Common.UIManager.Instance.FindUISceneByType<MyGuildPanel>();
                if (mgp != null)
                {
                    mgp.SetGuildBattleTips();
                }
                // isShowEnterTipRequest keeps the sign-up panel from opening twice. A repeated
                // match-phase message returns here before NewGuildBattle is re-checked.
                if (msg.m_phase == (ushort)GuildBattlePhase.PHASE_MATCH)
                {
                    Singleton<GuildManager>.Instance.isBattleMatchOver = true;
                    if (Singleton<GuildManager>.Instance.isShowEnterTipRequest)
                        return;
                    Singleton<GuildManager>.Instance.isShowEnterTipRequest = true;
                    Singleton<GuildManager>.Instance.OpenGuildBattleSignUpPanel();
                }
                else
                {
                    // Any other phase clears both flags, so the next match phase opens the panel
                    // again.
                    Singleton<GuildManager>.Instance.isShowEnterTipRequest = false;
                    Singleton<GuildManager>.Instance.isBattleMatchOver = false;
                }
                ChangeDailyInfo(DailyType.NewGuildBattle, msg.m_phase);
            }
            else if (msg.m_activityID == 19)//公会烟花活动
            {
                ChangeDailyInfo(DailyType.GuildSnowman, msg.m_phase);
            }
            else if (msg.m_activityID == 25)    // 大逃杀活动
            {
                ChangeDailyInfo(DailyType.BattleRoyale, msg.m_phase);
            }
            else if (msg.m_activityID == (ushort)ActivityType.Race)     //自行车
            {
                ChangeDailyInfo(DailyType.BikeRace, msg.m_phase);
            }
            else if (msg.m_activityID == (ushort)ActivityType.SquareDance)//广场舞活动
            {
                ChangeDailyInfo(DailyType.SquareDance, msg.m_phase);
            }
            else if (msg.m_activityID == (ushort)ActivityType.QuastionAndAnswer)//全服答题活动
            {
                ChangeDailyInfo(DailyType.AllPeopleAnswer, msg.m_phase);
            }
            else if (msg.m_activityID == (ushort)ActivityType.GuildBoss)//工会BOSS活动
            {
                ChangeDailyInfo(DailyType.GuildBoss, msg.m_phase);
            }
            else if (msg.m_activityID == (ushort)ActivityType.BossBattle) // 世界BOSS
            {
                ChangeDailyInfo(DailyType.Daily_2, msg.m_phase);
            }
        }

        void OnNetMessage(GS2U_ActivityEnd msg)
        {
            // The end message always opens the world over panel; the message content is not read.
            KingWarWorldOverPanel.Open();
        }

        void OnNetMessage(GS2U_AttackerDefenderQuotaNumberAck msg)
        {
            // Read by ChallengePanelTemplate to compute the remaining attacker entries.
            m_GS2U_AttackerDefenderQuotaNumberAck = msg;
        }

        void OnNetMessage(GS2U_Goblin_Open_State msg)
        {
            // CheckValid and the Daily_11 button read m_isOpen from this message, so it is stored
            // before the re-check.
            m_Goblin_Open_State = msg;
            ChangeDailyInfo(DailyType.Daily_11);
        }

        void OnNetMessage(GS2U_BossBattleState msg)
        {
            m_bossBattleInfo = msg;
            // Stored before the re-check so CheckValid reads the new flag.
            ChangeDailyInfo(DailyType.Daily_2);

            if (m_bossBattleInfo != null)
            {
                if (m_bossBattleInfo.m_flag == (byte)BossTimeState.NEW_BATTLE)
                {
                    // A new battle drops the old ranking and resets the static rank and damage
                    // shown.
                    m_bossBattleRank = null;

                    BossBattleRankPanel.m_myRank = 0;
                    BossBattleRankPanel.m_myHurt = 0;
                }
                else // 战场结束
                {
                    // Any other flag ends the battle. The result panel opens or updates only when
                    // the rank panel is on screen.
                    if (UIManager.Instance.FindUISceneByType<BossBattleRankPanel>() != null)
                    {
                        // 有排行榜板子就正常结算
                        BossBattleResultPanel brp =
                            UIManager.Instance.FindUISceneByType<BossBattleResultPanel>();
                        if (brp == null)
                        {
                            BossBattleResultPanel.Open(m_bossBattleInfo.m_flag);
                        }
                        else
                        {
                            brp.UpdatePanel(m_bossBattleInfo.m_flag);
                        }
                    }
                }
            }

            // The main panel refresh runs in a coroutine because the main panel may not exist yet.
            Common.Root.coro.StartCoroutine(UpdateBossBattleState());
        }

        private IEnumerator UpdateBossBattleState()
        {
            // 等待主界面创建完成
            MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
            // Polls every 0.1 s until a main panel exists, for as long as that takes.
            while (null == mainPanel)
            {
                yield return new WaitForSeconds(0.1f);
                mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
            }

            mainPanel.activityPanel.UpdateBossBattleState(null);
        }

        void OnNetMessage(GS2U_SendPlayerDailyCountList iMsg)
        {
            // Handles each entry by its (type, id), merges it into m_remainCountStore, and then
            // refreshes the open panels once. All counter lookups depend on this merge.
            List<PlayerDailyCount> listStore = iMsg.m_playerDailyCountList;
            for (int i = 0; i < listStore.Count; ++i)
            {
                // The settlement count sets the finished cycle mission count and resets an open
                // cycle mission panel.
                if (listStore[i].m_dailyType == (uint) DailyLogicType.ALLCOUNT_SETTLEMENT)
                {
                    Singleton<TaskManager>.Instance.CycleMissisonCount = (int)listStore[i].m_dailyValue; // 当前已经完成的循环任务次数;
                    CycleMissionPanel panelInstance = CycleMissionPanel.GetPanel();
                    if (null != panelInstance)
                    {
                        panelInstance.OnReset();
                    }
                }
                // Recharge entries end here. The continue skips the store merge and the red point
                // below for that entry.
                if (listStore[i].m_dailyType == (uint)DailyLogicType.RECHARGE)
                {
                    WelfareManager.Instance.ChangeRechargeDaily(listStore[i].m_dailyValue);
                    continue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.PRAY)
                {
                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.GuildPray);
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.VIP_GIFT_DIAMOND)
                {
                    OperationActivityPanel operaPanel = Common.UIManager.Instance.FindUISceneByType<OperationActivityPanel>(false);
                    if (operaPanel != null && operaPanel.m_dailySuperGift != null)
                    {
                        operaPanel.m_dailySuperGift.UpdateDailyAwardBtn();
                    }
                }
                // Only id 1 of the new year type updates the count and re-checks that activity.
                if (listStore[i].m_dailyType == (uint)DailyLogicType.NEW_YEAR_MISSION && listStore[i].m_dailyID == 1)
                {
                    m_newYearMissionCount = (int)listStore[i].m_dailyValue;
                    ChangeDailyInfo(DailyType.NewYearMission);
                }
                // The ESCORT_TIME type is split by id: 1 is Time_DailyCount, 2 single escorts, 3
                // multi escorts, 4 and 7 the secret shop refresh counts.
                if (listStore[i].m_dailyType == (uint)DailyLogicType.ESCORT_TIME && listStore[i].m_dailyID == 2)
                {
                    m_escort_singleplayer_num = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.ESCORT_TIME && listStore[i].m_dailyID == 3)
                {
                    m_escort_multiplayer_num = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.ESCORT_TIME && listStore[i].m_dailyID == 1)
                {
                    Time_DailyCount = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.ESCORT_TIME && listStore[i].m_dailyID == 4)
                {
                    secretShopManualRefreshTime = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.ESCORT_TIME && listStore[i].m_dailyID == 7)
                {
                    secretShopManualRefreshTimeVip = (int)listStore[i].m_dailyValue;
                }
                // LOTTERY_EQUIP ids 1 to 6 go to static fields of the draw and servant panels.
                if (listStore[i].m_dailyType == (uint)DailyLogicType.LOTTERY_EQUIP && listStore[i].m_dailyID == 1)
                {
                    SlaveDrawPanel.m_Lottery_AllNumber = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.LOTTERY_EQUIP && listStore[i].m_dailyID == 2)
                {
                    SlaveDrawPanel.m_Lottery_MainProcess = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.LOTTERY_EQUIP && listStore[i].m_dailyID == 3)
                {
                    ForServantsPanel.DailySubType_Lottery_GoldFreeNumber = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.LOTTERY_EQUIP && listStore[i].m_dailyID == 4)
                {
                    ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.LOTTERY_EQUIP && listStore[i].m_dailyID == 5)
                {
                    ForServantsPanel.DailySubType_Lottery_GoldTotalNumber = (int)listStore[i].m_dailyValue;
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.LOTTERY_EQUIP && listStore[i].m_dailyID == 6)
                {
                    ForServantsPanel.DailySubType_Lottery_DiamondTotalNumber = (int)listStore[i].m_dailyValue;
                }
                // Matches the monster id found by SetGuardSkyCityCollectionId.
                if (listStore[i].m_dailyType == (uint)DailyLogicType.ENTER_RAID && listStore[i].m_dailyID == m_guardSkyCityCollectionId)
                {
                    m_guardSkyCity = (int)listStore[i].m_dailyValue;
                }
                // Ids 100 and 103 set the gold and diamond buff purchase counts. Any BUYBUFFTIMES
                // entry refreshes an open buff panel with its id.
                if (listStore[i].m_dailyType == (uint)DailyLogicType.BUYBUFFTIMES)
                {
                    if (listStore[i].m_dailyID == 100)
                        WorldBossBuffPanel.buyTimesOf_gold = listStore[i].m_dailyValue;
                    else if (listStore[i].m_dailyID == 103)
                        WorldBossBuffPanel.buyTimesOf_diamond = listStore[i].m_dailyValue;

                    WorldBossBuffPanel p = UIManager.Instance.FindUISceneByType<WorldBossBuffPanel>(false);
                    if (p != null)
                        p.UpdataData((int)listStore[i].m_dailyID);
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.LOTTERY_PARTNER)
                {
                    Singleton<PartnerPanelLogic>.Instance.HandleTaskCount(listStore[i].m_dailyID, listStore[i].m_dailyValue);
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.TOP_RANK_CHEER_REQ && listStore[i].m_dailyID == 1)
                {
                    Singleton<ArenaPanelManager>.Instance.kingWorshipCount=(int) listStore[i].m_dailyValue;
                }
                // Both buy-times types write the same static Copy.buyTimes, so the last such entry
                // in the message wins.
                if (listStore[i].m_dailyType == (uint)DailyLogicType.LIMITED_SPECIAL_ENEMIES_BUYTIMES)
                {
                    Database.Copy.buyTimes = (int)listStore[i].m_dailyValue;
                    CopyPanel p = UIManager.Instance.FindUISceneByType<CopyPanel>(false);
                    if (p != null)
                        p.UpdateBuyTimes();
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.COPY_BUYTIMES)
                {
                    Database.Copy.buyTimes = (int)listStore[i].m_dailyValue;
                    CopyPanel p = UIManager.Instance.FindUISceneByType<CopyPanel>(false);
                    if (p != null)
                        p.UpdateBuyTimes();
                }

                if (listStore[i].m_dailyType == (uint)DailyLogicType.COLLECTFONT)
                {
                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.CollectFont);
                }

                if (listStore[i].m_dailyType == (uint)DailyLogicType.ACTIVITY_BOX && listStore[i].m_dailyID == 0)
                {
                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ActiveReward);
                }
                       
                if (listStore[i].m_dailyType == (uint)DailyLogicType.gotExpValue)
                {
                    // Ids 0 and 1 go through the properties that also update NeverStop.
                    if (listStore[i].m_dailyID == 0)
                    {
                        GotExpValue = listStore[i].m_dailyValue;
                    }
                    else if(listStore[i].m_dailyID == 1)
                    {
                        GotExpUpperLimit = listStore[i].m_dailyValue;
                    }

                }

                if (listStore[i].m_dailyType == (uint)DailyLogicType.PUSH)
                {
                    if (Singleton<FriendsManager>.Instance != null)
                        Singleton<FriendsManager>.Instance.m_pushIndex = listStore[i].m_dailyValue;
                }

                // Updates every stored entry with the same type and id. Otherwise the received
                // object itself is appended, and later messages overwrite its value in place.
                bool bFound = false;
                for (int j = 0; j < m_remainCountStore.Count; ++j)
                {
                    if (listStore[i].m_dailyType == m_remainCountStore[j].m_dailyType && listStore[i].m_dailyID == m_remainCountStore[j].m_dailyID)
                    {
                        m_remainCountStore[j].m_dailyValue = listStore[i].m_dailyValue;
                        bFound = true;
                    }
                }
                if (!bFound)
                {
                    m_remainCountStore.Add(listStore[i]);
                }
                // The daily red point is marked once per non-recharge entry, and again for the
                // whole message at the end.
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Daily);
                if (listStore[i].m_dailyType == (uint)DailyLogicType.FOODS_GET_REFRESH ||
                    listStore[i].m_dailyType == (uint)DailyLogicType.FOODS_GET_COLLECTION)
                {
                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.FoodsGets);
                    NewWelfarePanel newWelfarePanel = Common.UIManager.Instance.FindUISceneByType<NewWelfarePanel>(false);
                    if (newWelfarePanel != null)
                    {
                        FoodsGetPanel foodsGetPanel = newWelfarePanel.GetScript<FoodsGetPanel>(0);
                        if (foodsGetPanel != null)
                            foodsGetPanel.CheckBtn(false);
                    }
                }
                if (listStore[i].m_dailyType == (uint)DailyLogicType.PROTECT_TREE)
                    WelfareManager.Instance.ChangeDailyInfo(WelfareType.MoneyTree);

                // Type 29 with id 6 refreshes the task panel's donate count.
                if (listStore[i].m_dailyType == 29 &&listStore[i].m_dailyID == 6)
                {
                    TaskPanel taskPanel = Common.UIManager.Instance.FindUISceneByType<TaskPanel>(false);
                    if (taskPanel != null)
                        taskPanel.UpdateDonateCount();
                }
            }

            // After all entries are handled, the open copy and daily enter panels refresh once.
            CopyPanel panel = Common.UIManager.Instance.FindUISceneByType<CopyPanel>(false);
            if (panel != null)
            {
                panel.UpdateRemainCount();
            }

            DailyEnterPanel panel2 = Common.UIManager.Instance.FindUISceneByType<DailyEnterPanel>(false);
            if (panel2)
            {
                panel2.SetCount();
            }

            //需要排除保护女神的次数条数
            bool isGuardGoddessType = iMsg.m_playerDailyCountList.Count == 1 && iMsg.m_playerDailyCountList[0].m_dailyType == (uint)DailyLogicType.gotExpValue;

            // A message holding a single gotExpValue entry skips the team and daily list
            // refreshes.
            NewTeamPanel panel3 = Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);
            if (panel3 && !isGuardGoddessType)
            {
                panel3.UpdateEnterCount();
            }

            NewDailyPanel panel4 = Common.UIManager.Instance.FindUISceneByType<NewDailyPanel>(false);
            if (panel4 && !isGuardGoddessType && null != panel4.dailyListPanel)
            {
                panel4.dailyListPanel.UpdateList();
            }
            Singleton<RedPointManager>.Instance.MarkRedPointChange(new RedPointType[]
            {
                RedPointType.Daily,
                RedPointType.Welfare
            });
        }

        void OnNetMessage(GS2U_JoinHDBattle iMsg)
        {
            // Asks whether to join. Confirming sends the join request, and the other button does
            // nothing.
            ButtonInformation info_a = new ButtonInformation();
            info_a.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.C_4);
            info_a.buttonFunc = null;
            info_a.buttonDelegate = delegate (GameObject _go)
            {
                U2GS_RequestJoinHDBattle msg = new U2GS_RequestJoinHDBattle();
                Networker.Instance.SendMessage(msg);
            };

            ButtonInformation info_b = new ButtonInformation();
            info_b.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.D_4);
            info_b.buttonFunc = null;
            info_b.buttonDelegate = delegate (GameObject _go) { };

            string str = Locale.TextManager.GetText_S(Locale.TextDef.daily_enter_battle);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, info_a, info_b);
        }

        void OnNetMessage(GS2U_KillPlayerNumber iMsg)
        {
            Debug.LogError("混沌战场，UI结算界面屏蔽");
        }

        void OnNetMessage(GS2U_KillRank iMsg)
        {
            // Rebuilds the ranking from scratch. The player's own kills and rank come from the row
            // whose name equals the local role name and stay 0 when no row matches.
            string myName = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
            BattlePanel battlePanel = Common.UIManager.Instance.FindUISceneByType<BattlePanel>(false);
            BattleRankPanel battleRankPanel = Singleton<SinglePanelMgr>.Instance.battleRankPanel;
            m_battleInfoStore.Clear();

            int killNum = 0;
            int rankPos = 0;

            for (int i = 0; i < iMsg.m_rank.Count; ++i)
            {
                BattleInfo bInfo = new BattleInfo(iMsg.m_rank[i].m_playerName, (int)iMsg.m_rank[i].m_sortNumber, (int)iMsg.m_rank[i].m_killNumber);
                m_battleInfoStore.Add(bInfo);
                if (myName == bInfo.m_name)
                {
                    killNum = bInfo.m_killCount;
                    rankPos = bInfo.m_rankPos;
                }
            }

            if (battlePanel != null)
                battlePanel.SetKillNum(killNum);
            battleRankPanel.UpdateBattleInfo(rankPos, killNum);
            battleRankPanel.SetRankInfo(m_battleInfoStore);
        }

        #region --- 全服答题 ---
        void OnNetMessage(GS2U_AnswerQuestion msg)
        {
            // A new question set stops every robot and clears the previous result and answer info
            // before storing.
            foreach (var item in m_qaRobot)
                item.Clear();
            m_lastQAResult = null;
            m_answerInfo = null;
            m_questions = msg;

            // A missing list becomes empty, so later Count reads work.
            if (m_questions.m_questionList == null)
                m_questions.m_questionList = new List<Question>();

            Game.Sig.QA.emit_OnRecvQuestion();

            ChangeDailyInfo(DailyType.QuastionAndAnswer);
        }
        void OnNetMessage(GS2U_PlayerAnswerResult msg)
        {
            Game.Sig.QA.emit_OnRecvAnswerResult(msg);

            // m_answerNum counts answered questions and never exceeds the list length.
            if (m_questions != null && m_questions.m_answerNum < m_questions.m_questionList.Count)
                ++m_questions.m_answerNum;
        }
        void OnNetMessage(GS2U_PlayerAnswerInfo msg)
        {
            m_answerInfo = msg;

            // Once every question is answered, each answer info message posts the total exp and
            // coin reward in chat.
            if (m_questions != null && m_questions.m_answerNum >= m_questions.m_questionList.Count)
            {
                string text = Locale.TextManager.GetText_S(Locale.TextDef.qa_reward_tips);
                text = string.Format(text, msg.m_totalExp, msg.m_totalCoin);
                Singleton<ChatManager>.Instance.SystemMsg(text);
            }

            Game.Sig.QA.emit_OnRecvAnswerInfo(msg);
        }
        void OnNetMessage(GS2U_AnswerFirstAndLuckyPlayer msg)
        {
            // The final result also stops the robots. A missing name list becomes empty before
            // storing.
            foreach(var item in m_qaRobot)
                item.Clear();
            if (msg.m_playerName == null)
                msg.m_playerName = new List<string>();
            m_lastQAResult = msg;
            m_answerInfo = null;

            Game.Sig.QA.emit_OnRecvLastResult();

            ChangeDailyInfo(DailyType.QuastionAndAnswer);
        }
        void OnNetMessage(GS2U_RobitAutoAnswer msg)
        {
            // A null message or list counts as zero schedules, which clears every existing robot.
            int cnt = msg == null || msg.m_answerList == null ? 0 : msg.m_answerList.Count;
            int i = 0;
            for(; i<cnt; ++i)
            {
                if(i < m_qaRobot.Count)
                {
                    // Example: with 3 robots and 2 schedules, robots 0 and 1 are reset and the
                    // loop below clears robot 2.
                    m_qaRobot[i].Reset(msg.m_answerList[i].m_startTime, msg.m_answerList[i].m_intervalTime);
                }
                else
                {
                    m_qaRobot.Add(new TQARobot(msg.m_answerList[i].m_startTime, msg.m_answerList[i].m_intervalTime));
                }
            }
            for(; i<m_qaRobot.Count; ++i)
            {
                m_qaRobot[i].Clear();
            }
        }
        #endregion

        #region --- 野外BOSS ---

        void OnNetMessage(GS2U_MapBossInfo msg)
        {
            // Opens the belonging panel for the first message, then updates the open one.
            WildBossBelongToPanel p = UIManager.Instance.FindUISceneByType<WildBossBelongToPanel>(false);

            if (p == null)
                WildBossBelongToPanel.Open(msg);
            else
                p.UpdateInfo(msg);
        }

        public void SendAnswer(uint id, int answer)
        {
            U2GS_PlayerAnswerQuestion msg = new U2GS_PlayerAnswerQuestion();
            msg.m_questionID = id;
            // answer is narrowed to a byte, so values above 255 keep only their low 8 bits.
            msg.m_answers = (byte)answer;
            Networker.Instance.SendMessage(msg);
        }
        #endregion

        public void ClearDailyCount()
        {
            // Drops the guard city and escort counts, every stored counter, and the panel
            // references. Counter lookups then return 0 until the next count list.
            Time_DailyCount = 0;
            m_guardSkyCity = 0;
            m_remainCountStore.Clear();

            currentTmp = null;
            currentMaterialCopy = null;
            currentDateUndergroundCity = null;
        }

        public void SetMissionPanelActive(bool toShow)
        {
        }

        public void OpenOrCloseTemporaryPanel(Cfgmapsetting currentMap, Cfgmapsetting goalMap)
        {
            // Leaving-map cleanup. The chain stops at the first branch whose test holds, so a map
            // matching two tests gets only the first.
            if (IsBattlekingWarWorld(currentMap))
            {
                BuyAttribute panel = Common.UIManager.Instance.FindUISceneByType<BuyAttribute>();
                if (null != panel)
                {
                    Common.UIManager.Instance.CloseScene(panel);
                    SetMissionPanelActive(true);
                }

                // Leaving the world map also clears the world rank state on the main panel.
                UIManager.Instance.FindUISceneByType<MainPanel>().activityPanel.SetKingWarWorldRankState(false);
            }
            else if (IsBattleEscort(currentMap))
            {
                EscortOverPanel panel = Common.UIManager.Instance.FindUISceneByType<EscortOverPanel>();
                if (null != panel)
                {
                    Common.UIManager.Instance.CloseScene(panel);
                }
            }
            else if (IsBattleWarriorTrial(currentMap))
            {
                WarriorTrialCountdownPanel.Close();
            }
            else if (IsBattlePalace(currentMap))
            {
                PalacePanel.Close();
            }
            else if (IsBattleField(currentMap))
            {
                Debug.LogError("混沌战场无用界面屏蔽");
            }
            else if (IsGuildBattle(currentMap))
            {
                SetMissionPanelActive(true);
                if (UIManager.Instance.FindUISceneByType<GuildCountBattlePanel>())
                {
                    GuildCountBattlePanel.Close();
                }
                if (UIManager.Instance.FindUISceneByType<GuildBattleInfoPanel>())
                {
                    GuildBattleInfoPanel.Close();
                }
            }
            else if (!MapUtil.MapIsGuildGrab(currentMap))
            {
                // Inside this block, goal-map checks come before current-map checks for several
                // modes, so entering one of those maps takes priority over leaving another.
                if (IsDarkLand(currentMap))
                {
                    DarkLandInfoPanel.Close();
                    DarkLandLogic.Instance.IsInDarkLand = false;
                }
                else if (IsCrossServerBattle(currentMap))
                {
                    var panel = Game.GlobalUI.sharedInstance.TryGet<CrossServerStagePanel>(Game.GlobalUI.GroupId.Default);
                    if (panel != null)
                        Common.UIManager.Instance.CloseScene(panel);
                }
                else if (IsDisorderedWorld(currentMap))
                {
                    var panel = UIManager.Instance.FindUISceneByType<DisorderedWorldPanel>();
                    if (null != panel)
                    {
                        DisorderedWorldPanel.Close();
                    }
                }
                else if (IsBikeRaceMap(goalMap))
                {
                    // Saves the current camera values before applying the race settings, so
                    // leaving the race can restore them.
                    CameraControl control = PelnoTra.Scene.GetCameraControl();
                    BikeRaceManager.Instance.camAngleLerp = control.angleLerp;
                    BikeRaceManager.Instance.camFollowDistace = control.followDistance;
                    control.angleLerp = Database.Cfgglobalsetup.GetFloat("race_cameracontrol");
                    control.followDistance = Database.Cfgglobalsetup.GetFloat("race_cameracontrol_dis");
                    BikeRaceManager.Instance.NoshowOnMainPanel();
                }
                else if (IsBikeRaceMap(currentMap))
                {
                    ActivityProcessPanel.Close();
                    CameraControl control = PelnoTra.Scene.GetCameraControl();
                    // A saved value of 0 is treated as not saved and left alone.
                    if (BikeRaceManager.Instance.camAngleLerp != 0)
                    {
                        control.angleLerp = BikeRaceManager.Instance.camAngleLerp;
                    }
                    if (BikeRaceManager.Instance.camFollowDistace != 0)
                    {
                        control.followDistance = BikeRaceManager.Instance.camFollowDistace;
                    }
                    BikeRaceManager.Instance.ShowOnMainPanel();
                    // Removes the arrow object under the player's parent when one exists.
                    if (Common.CommonHelper.EntityHelps.GetLP() != null && Common.CommonHelper.EntityHelps.GetLP().transform.parent.Find("arrow") != null)
                    {
                        UnityEngine.Object.Destroy(Common.CommonHelper.EntityHelps.GetLP().transform.parent.Find("arrow").gameObject);
                    }
                }
                else if (Database.MapUtil.MapIsBattleRoyale(currentMap))
                {
                    ActivityProcessPanel.Close();
                }
                else if (IsDateMap(goalMap))
                {
                    DateUndergroundManager.Instance.NoshowOnMainPanel();
                }
                else if (IsDateMap(currentMap))
                {
                    DateUndergroundManager.Instance.ShowOnMainPanel();
                }
                else if (IsGuildBoss(goalMap))
                {
                    GuildBossManganer.Instance.StartGuildBoss();
                }
                else if (IsGuildBoss(currentMap))
                {
                    GuildBossManganer.Instance.QuitGuildBoss();
                }
                else if (IsGuildSnowmanMap(currentMap))
                {
                    GuildActivityPanel.Close();
                    GuildActivityRankPanel.Close();
                    GuildActivityResourcePanel.Close();
                }
                else if (IsWeaponMaterialMap(currentMap))
                {
                    MainPanel p = UIManager.Instance.FindUISceneByType<MainPanel>(false);
                    if (p)
                    {
                        p.SetMainPanelCountDown(false, "", 0);
                    }

                    // Stops the weapon material counter and closes its panel after clearing the
                    // main panel countdown.
                    WeaponMaterialManager.Instance.canCount = false;
                    WeaponMaterialPanel.Close();
                }
                else if (IsPetTerritoryMap(currentMap))
                {
                    // Leaving pet territory refreshes the territory info, shows the player and
                    // system pet again, and restarts the player state machine.
                    Singleton<MAndPManager>.Instance.RequestQueryTerritoryInfo(true);

                    var lp = WorldState.activeScene.GetLocalPlayer();
                    lp.skin.root.gameObject.SetActive(true);
                    PelnoTra.Pet sysPet = lp.FindSystemPet();
                    if (sysPet != null)
                    {
                        sysPet.skin.root.gameObject.SetActive(true);
                    }
                    lp.fsm.TryTransTo(EntityState._Begin);

                    var battlePanel = UIManager.Instance.FindUISceneByType<PetTerritoryBattlePanel>(false);
                    if (battlePanel)
                    {
                        battlePanel.Close();
                    }
                } else if (IsPetTerritoryMap(goalMap))
                {
                    var lp = WorldState.activeScene.GetLocalPlayer();
                    // Entering pet territory forces the player out of control, applies that at
                    // once with Update(0), then hides the player and pet models.
                    lp.fsm.TryTransTo(EntityState.OutControl);
                    lp.fsm.Update(0);
                    lp.skin.root.gameObject.SetActive(false);
                    PelnoTra.Pet sysPet = lp.FindSystemPet();
                    if (sysPet != null)
                    {
                        sysPet.skin.root.gameObject.SetActive(false);
                    }
                }
                else if (IsGoldCopyMap(goalMap))
                {
                    BikeRaceManager.Instance.NoshowOnMainPanel();
                    SoundSystem.Instance.PrepareSound("item_baozhu_1");
                }
                else if (IsGoldCopyMap(currentMap))
                {
                    BikeRaceManager.Instance.ShowOnMainPanel();
                }
                else if (IsMaterialCopy(goalMap))
                {
                    BikeRaceManager.Instance.NoshowOnMainPanel();
                }
                else if (IsMaterialCopy(currentMap))
                {
                    BikeRaceManager.Instance.ShowOnMainPanel();
                }
            }

            // Goal-map setup runs after the cleanup, whichever branch above ran.
            if (IsBattleField(goalMap))
            {
                Game.GlobalUI.sharedInstance.Get<BattlePanel>(Game.GlobalUI.GroupId.Default);
            } 
            else if (IsCrossServerBattle(goalMap))
            {
                // Entering a cross server battle sets attack-player priority and makes sure the
                // stage and tips panels exist.
                PelnoTra.LPersistentData.backboard.Write_AttackPlayerPriority(true);
                Game.GlobalUI.sharedInstance.Get<CrossServerStagePanel>(Game.GlobalUI.GroupId.Default);
                var battleTipsPanel = Game.GlobalUI.sharedInstance.Get<CrossServerBattleTipsPanel>(Game.GlobalUI.GroupId.Default);
                if(battleTipsPanel != null)
                {
                    battleTipsPanel.SetMapInfo(goalMap != null ? goalMap.id :0 );
                }
            }
            else if (!IsCrossServerArena(goalMap))
            {
                // Arena panels close whenever the goal is neither a battlefield, a cross server
                // battle nor a cross server arena map.
                ArenaInfoPanel.Close();
                ArenaWaitingPanel.Close();
            }
            if(IsGuildFacilitiesMap(goalMap))
            {
                GuildManager.Instance.isInFacilitiesMap = true;
            }
            else if(IsGuildFacilitiesMap(currentMap))
            {
                GuildManager.Instance.isInFacilitiesMap = false;
            }
            
            // The cross map flag switches the main panel's cross layout and the mission panel call
            // together.
            bool crossMap = Database.MapUtil.MapIsInCross(goalMap); //是否进入跨服地图
            MainPanel m = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (m != null)
            {
                m.SetCrossMainPanelShow(crossMap);
            }
            SetMissionPanelActive(!crossMap);

            if (IsDarkLand(goalMap))
            {
                DarkLandLogic.Instance.IsInDarkLand = true;
            }
        }

        public bool IsBattleField(Cfgmapsetting map)
        {
            // These map tests read their row without a null check, so callers must pass a real
            // config row. Only IsexperienceCopyMap accepts null and returns false.
            return map.type == (int)TMapType.Copy && map.subtype == (int)TCopyMap.Allfieldofbattle;
        }

        public bool IsMaterialCopy(Cfgmapsetting map)
        {
            return map.type == 1 && map.subtype == (int)TCopyMap.MaterialCopy;
        }

        public bool IsBattlePalace(Cfgmapsetting map)
        {
            return map.type == 1 && map.subtype == (int)TCopyMap.HolyHall;
        }

        public bool IsBattleWarriorTrial(Cfgmapsetting map)
        {
            return map.type == 1 && map.subtype == (int)TCopyMap.WarriorTrial;
        }

        public bool IsBattlekingWarWorld(Cfgmapsetting map)
        {
            // Compares with the fixed field, not the fightall_map_id setting used in OnEnterScene.
            return map.id == (int)m_KingWarWorldMapId;
        }

        public bool IsBattleChaoticbattlefield(Cfgmapsetting map)
        {
            return map.id == (int)m_ChaoticbattlefieldMapId;
        }

        public bool IsBattleEscort(Cfgmapsetting map)
        {
            return map.id == EscortBuyPanel.m_EscortMapid;
        }
        public bool IsGuildBattle(Cfgmapsetting map)
        {
            // Activity-based tests compare the map id with the first map listed on a Cfgactivity
            // row.
            Database.Cfgactivity cfgactivity = Cfgactivity.Get((int)MagicWeaponActInitialization.GUILD_BATTLE_ACYIVITY_ID);
            return map.id == cfgactivity.mapidlist[0];
        }

        public bool IsGuildSnowmanMap(Cfgmapsetting map)
        {
            Database.Cfgactivity cfgactivity = Cfgactivity.Get((int)MagicWeaponActInitialization.GUILD_AFFAIR_ACTIVITYID_LIGHT);
            return map.id == cfgactivity.mapidlist[0];
        }

        public bool IsGuildFacilitiesMap(Cfgmapsetting map)
        {
            return map.type == (int)TMapType.Copy && map.subtype == (int)TCopyMap.ESCORT_FOLKS;
        }

        public bool IsWeaponMaterialMap(Cfgmapsetting map)
        {
            Database.Cfgactivity cfgactivity = Cfgactivity.Get((int)MagicWeaponActInitialization.WEAPON_MATERIAL_ACTIVITYID);
            return map.id == cfgactivity.mapidlist[0];
        }

        public bool IsDarkLand(Cfgmapsetting map)
        {
            return map.type == (int)TMapType.Copy && (map.subtype == (int)TCopyMap.DarkTerritory || map.subtype == (int)TCopyMap.JusticeLeague);
        }

        public bool IsCrossServerBattle(Cfgmapsetting map)
        {
            return map.type == (int)TMapType.Copy && map.subtype == (int)TCopyMap.CrossServerBattle;
        }

        public bool IsCrossServerArena(Cfgmapsetting map)
        {
            return map.type == (int)TMapType.Copy && map.subtype == (int)TCopyMap.CrossServerArena;
        }

        public bool IsDisorderedWorld(Cfgmapsetting map)
        {
            return map.type == (int)TMapType.Copy && map.subtype == (int)TCopyMap.DisorderedWorld;
        }

        public bool IsBikeRaceMap(Cfgmapsetting map)
        {
            return map.type == (int)TMapType.Copy && map.subtype == (int)TCopyMap.BikeRace;
        }

        public bool IsPetTerritoryMap(Cfgmapsetting map)
        {
            Database.Cfgactivity cfgactivity = Cfgactivity.Get(21);
            return map.id == cfgactivity.mapidlist[0];
        }

        public bool IsDateMap(Cfgmapsetting map)
        {
            return map.type == (int)TMapType.Copy && map.subtype == (int)TCopyMap.DateUndergroundCity;
        }

        public bool IsGuildBoss(Cfgmapsetting map)
        {
            return map.type == (int)TMapType.Copy && map.subtype == (int)TCopyMap.GuildBoss;
        }

        public bool IsGoldCopyMap(Cfgmapsetting map)
        {
            return map.type == 1 && map.subtype == (int)TCopyMap.GoldCopy;
        }

        public bool IsexperienceCopyMap(Cfgmapsetting map)
        {
            return map != null && map.type == 1 && map.subtype == (int)TCopyMap.Experience;
        }

        #region --- 周年庆世界BOSS 相关 ---

        void OnNetMessage(GS2U_BossBattleRankResult iMsg)
        {
            // Stores the ranking, updates the static rank fields, and refreshes an open rank
            // panel.
            m_bossBattleRank = iMsg;
            BossBattleRankPanel.m_myRank = (int)iMsg.m_curRankNum;
            BossBattleRankPanel.m_myFamilyRank = (int)iMsg.m_curGuildRankNum;    
            BossBattleRankPanel.UpdateMyRank();
            BossBattleRankPanel b_panel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>(false);
            if (b_panel != null)
                b_panel.SetData();
        }

        void OnNetMessage(UpdataHurtToBoss iMsg)
        {
            // Own and guild damage go to static rank panel fields, followed by that panel's update
            // call.
            BossBattleRankPanel.m_myHurt = iMsg.m_hurt;
            BossBattleRankPanel.UpdateMyHurt();
        }
        void OnNetMessage(UpdataGuildHurtToBoss msg)
        {
            BossBattleRankPanel.m_myFamilyHurt = msg.m_hurt;
            BossBattleRankPanel.UpdateFamilyHurt();
        }
        #endregion

        /// <summary>
        /// 检查活动入口是否开启(1级，不在组队等待中，限制日常次数)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool CheckValid(DailyType type)
        {
            //GM开关屏蔽活动条件
            RolePropertyComponent lpprops = PelnoTra.LPersistentData.props;
            // Any non-zero GM switch value makes every activity valid.
            if (lpprops != null && lpprops.GetBaseProp<int>(RolebaseAttribute.PriProp_GMSwitch) != 0)
                return true;

            bool valid = false;
            CfgDailyInterface dailyInterface = CfgDailyInterface.Get((int)type);
            // Without a config row, or below its level, the result stays false.
            if (dailyInterface != null && ItemCheck.GetLevel >= dailyInterface.level)
            {
                switch (type)
                {
                    case DailyType.Daily_2://世界BOSS
                        // Valid while the stored boss state reports a new battle.
                        if (Singleton<DailyManager>.Instance.m_bossBattleInfo != null && Singleton<DailyManager>.Instance.m_bossBattleInfo.m_flag == (byte)BossTimeState.NEW_BATTLE)
                            valid = true;
                        break;
                    case DailyType.Daily_8://魔神试炼
                        // Window 21:00 to 22:00, in minutes of the day, matching the Daily_8
                        // timers in InitDailyInfo.
                        if (GameTime.IsInTimeSection(21 * 60, 22 * 60))
                            valid = true;
                        break;
                    case DailyType.Daily_guildMore://勇闯深渊
                        valid = true;
                        break;
                    case DailyType.Daily_10://守护皇城
                        // Weekdays only, 19:30 to 21:30, and only while allowance + bought - used
                        // is above 0. Example: num 1, bought 0 and used 1 fails.
                        if (GameTime.GetCurDateTime.DayOfWeek != DayOfWeek.Saturday &&
                            GameTime.GetCurDateTime.DayOfWeek != DayOfWeek.Sunday &&
                            GameTime.IsInTimeSection(19 * 60 + 30, 21 * 60 + 30))
                            if (dailyInterface.num + GetBuyMapEnterTimesCount(dailyInterface.mapid[0][1]) - GetMapEnterCountByType(type) > 0)
                                valid = true;
                        break;
                    case DailyType.Daily_11://哥布林新手区(采集地)
                        if (m_Goblin_Open_State == null) //没数据不显示
                            valid = false;
                        else
                            valid = m_Goblin_Open_State.m_isOpen; //是否开启始显示
                        break;
                    case DailyType.Daily_15:
                        valid = Cfgglobalsetup.GetInt("dailytask_number") > Singleton<TaskManager>.Instance.CycleMissisonCount;
                        break;
                    case DailyType.Daily_1://保护女神，魔神碎片，勇闯深渊
                    case DailyType.Daily_3://公会狩猎
                    case DailyType.Daily_4://魔灵战场
                    case DailyType.Daily_6://除魔战场
                    case DailyType.Daily_7://矿山洞窟
                    case DailyType.Daily_12://团队狩猎 现在只剩叛碎祭坛可以使用
                    case DailyType.WeaponMaterial://神器矿石
                    case DailyType.Daily_guildOne:// 公会狩猎
                        // remainCount holds the entries already used.
                        int remainCount = GetMapEnterCountByType(type);
                        int pubCount = dailyInterface.num;
                        int mapID = dailyInterface.mapid[0][1];
                        Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapID);
                        int mapBuyCount = GetBuyMapEnterTimesCount(mapID,(int)DailyLogicType.COPY_BUYTIMES);
                        // Valid while used < allowance + bought, or while more purchases remain.
                        // Example: num 2, bought 0, used 2, buytime 3: the first test fails, 3 - 0
                        // > 0 passes.
                        valid = remainCount < pubCount + mapBuyCount || cfgMap.buytime - mapBuyCount > 0;
                        break;
                    case DailyType.Daily_5:
                    case DailyType.Daily_14:
                        // 国战
                        GS2U_ActivityState state = GetActivityState(ActivityType.KingWarWorld);
                        // The activity-state cases are valid while the stored phase for that
                        // activity is above normal.
                        if (state != null && state.m_activityID == (ushort)ActivityType.KingWarWorld && state.m_phase > (ushort)ActivityState.normal)
                            valid = true;
                        break;
                    case DailyType.BattleRoyale:
                        // 大逃杀
                        GS2U_ActivityState royaleState = GetActivityState(ActivityType.BattleRoyale);
                        if (royaleState != null && royaleState.m_activityID == (ushort)ActivityType.BattleRoyale && royaleState.m_phase > (ushort)ActivityState.normal)
                            valid = true;
                        break;
                    case DailyType.Daily_17:
                    case DailyType.Daily_20:
                        // 押镖
                        GS2U_ActivityState s = GetActivityState(ActivityType.WildEscort);
                        if (s != null && s.m_activityID == (ushort)ActivityType.WildEscort && s.m_phase > (ushort)ActivityState.normal)
                            valid = true;
                        break;
                    case DailyType.QuastionAndAnswer:
                        valid = isInQA() || isInQAPrepare();
                        break;
                    case DailyType.CrossServerBattle:
                        //十二国战
                        if (GameTime.IsInTimeSection(21 * 60, 21 * 60 + 30, new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Wednesday, DayOfWeek.Friday, DayOfWeek.Sunday }))
                            valid = true;
                        break;
                    case DailyType.CrossServerArena:
                        //跨服竞技场
                        if (GameTime.IsInTimeSection(12 * 60, 18 * 60))
                            valid = true;
                        else
                            MainPanel.HideTempActivityBtn();
                        break;
                    case DailyType.NewYearMission://新年活动
                        // Valid only when the server-reported count is 0.
                        valid = m_newYearMissionCount > 0 ? false : true;
                        break;
                    case DailyType.GuildGrab://公会抢矿
                        valid = Database.Cfgactivity.IsOpenActivity((int)ActivityType.GuildGrab);
                        break;
                    case DailyType.DisorderedWorld://混乱时空
                        if (GameTime.IsInTimeSection(20 * 60 + 30, 21 * 60))
                            valid = true;
                        break;
                    case DailyType.BikeRace://自行车
                        GS2U_ActivityState state2 = GetActivityState(ActivityType.Race);
                        if (state2 != null && state2.m_activityID == (ushort)ActivityType.Race && state2.m_phase > (ushort)ActivityState.normal)
                            valid = true;
                        break;
                    case DailyType.GuildSnowman:// 公会烟花
                        GS2U_ActivityState snowState = GetActivityState(ActivityType.Snow);
                        if (snowState != null && snowState.m_activityID == (ushort)ActivityType.Snow && snowState.m_phase > (ushort)ActivityState.normal)
                            valid = true;
                        break;
                    case DailyType.MaterialCopy://材料副本
                        Database.Cfgmapsetting materialMap = Database.Cfgmapsetting.Get(Database.Cfgglobalsetup.GetIntArray("materialCopyMapID")[0]);
                        if (materialMap == null)
                            break;
                        // Valid while the group enter counter is below the map's daily_entercount.
                        // A missing material map leaves it false.
                        valid = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.EnterCopyMapGroup, materialMap.daily_entercount_group) < materialMap.daily_entercount;
                        break;
                    case DailyType.CopyExperience://经验副本
                        {
                            int remainCount3 = GetMapEnterCountByType(type);
                            int mapBoughtCount = GetBuyMapEnterTimesCount(dailyInterface.mapid[0][1]);
                            Cfgmapsetting cfgMap3 = Cfgmapsetting.Get(dailyInterface.mapid[0][1]);
                            valid = remainCount3 < dailyInterface.num + mapBoughtCount || cfgMap3.buytime - mapBoughtCount > 0;
                        }
                        break;
                    case DailyType.Daily_9: //永不停止
                        {
                            int spareTime = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.ExpmapEffectTime, 0);
                            // Same remaining-time formula as ChallengePanelTemplate's countdown.
                            // Valid while any time is left.
                            float tmpValue = Database.Cfgglobalsetup.GetInt("expmaptime") - spareTime / 1000;
                            valid = tmpValue > 0;
                            break;
                        }
                    case DailyType.SquareDance://广场舞
                        GS2U_ActivityState state3 = GetActivityState(ActivityType.SquareDance);
                        if (state3 != null && state3.m_phase > (ushort)ActivityState.normal)
                            valid = true;
                        break;
                    case DailyType.LoveTask:
                        valid = false;
                        int[] loveTaskArray = Cfgglobalsetup.marriage_taskFidlist;
                        // Valid while any configured marriage task is not yet completed.
                        for (int i = 0; i < loveTaskArray.Length; i++)
                        {
                            if (TaskManager.GetInstance().QueryTaskState(loveTaskArray[i]) != eTaskState.Completed)
                            {
                                valid = true;
                                break;
                            }
                        }
                        break;
                    case DailyType.AllPeopleAnswer://全服答题
                        valid = false;
                        GS2U_ActivityState answerActivity = GetActivityState(ActivityType.QuastionAndAnswer);
                        if (answerActivity != null && answerActivity.m_phase > (ushort)ActivityState.normal)
                            valid = true;
                        break;
                    case DailyType.GuildBoss: //工会BOSS
                        valid = false;
                        GS2U_ActivityState guildBoss = GetActivityState(ActivityType.GuildBoss);
                        if (guildBoss != null && guildBoss.m_phase > (ushort)ActivityState.normal)
                            valid = true;
                        break;
                    case DailyType.NewGuildBattle:  //新公会领地战
                        valid = false;
                        GS2U_ActivityState guildBattle = GetActivityState(ActivityType.NewGuildBattle);
                        if(guildBattle != null && guildBattle.m_phase > (ushort)ActivityState.normal)
                        {
                            valid = true;
                        }
                        break;
                    default:
                        // Types without a case are valid as soon as the level is met.
                        valid = true;
                        break;

                }
            }
            return valid;
        }

        public void MoveToNpcById(int npcId)
        {
            // Travels to an NPC by id and talks to it. Actions are queued under the "DailyManager"
            // key and run in order; an id of 0, or an unknown map or scene, queues nothing.
            if (npcId != 0)
            {
                string map = GameUtil.GetMapNameOfNpc(npcId);
                if (!string.IsNullOrEmpty(map))
                {
                    Cfgmapsetting cfgMap = Cfgmapsetting.Get(map);
                    Scene shortScene = WorldState.activeScene;
                    if (null == cfgMap || null == shortScene)
                        return;

                    // 读取Npc对应地图的Npc点数据
                    MapInfoData.MapBody SceneData = MapInfoData.LoadSceneMsg(cfgMap.name, null);
                    if (null != SceneData)
                    {
                        // The NPC stub is looked up by id in the target map's scene data.
                        NpcStubData npc = SceneData.mapNpcStubs.Find(t => t.m_id == npcId);
                        // Nothing is queued unless the scene asset check passes.
                        if (ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName()))
                        {
                            if (shortScene.mapId == cfgMap.id)
                            {
                                ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUMoveToPosition(npc.m_pos, 3f));
                            }
                            else
                            {
                                ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUDFlyToTreasureMap((uint)cfgMap.id));
                                if (SceneData != null && npc != null)
                                {
                                    ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUMoveToPosition(npc.m_pos, 3f));
                                }
                            }

                            // The talk action is queued in both branches, after any fly and move.
                            ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUTalkToNpc(npcId));
                        }
                    }
                }
            }
        }

        public void MoveToMonsterById(int monsterId)
        {
            // Travels toward a monster's spawn point, using the monster's map resolved as a normal
            // map type.
            if (monsterId != 0)
            {
                string map = GameUtil.GetMapNameOfMonster(monsterId);
                if (!string.IsNullOrEmpty(map))
                {
                    Cfgmapsetting cfgMap = GameUtil.GetMapByNameAndType(map, TMapType.Map);
                    Scene shortScene = WorldState.activeScene;
                    if (null == cfgMap || null == shortScene)
                        return;

                    // 读取Monster对应地图的Monster点数据
                    MapInfoData.MapBody SceneData = MapInfoData.LoadSceneMsg(cfgMap.name, null);
                    if (null != SceneData)
                    {
                        MonsterStubData monsterData = SceneData.mapMonsterStubs.Find(t => t.m_id == monsterId);
                        if (ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName()))
                        {
                            if (shortScene.mapId == cfgMap.id)
                            {
                                // On the same map it walks only when the stub is more than 10
                                // units away; closer than that, it shows a prompt.
                                if (Vector3.Distance(monsterData.m_pos, GameUtil.GetLocalPlayer().position) > 10.0f)
                                    ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUMoveToPosition(monsterData.m_pos, 3f));
                                else
                                {
                                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.field_reminder_place));
                                }
                            }
                            else
                            {
                                ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUDFlyToTreasureMap((uint)cfgMap.id));
                                if (SceneData != null && monsterData != null)
                                {
                                    ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUMoveToPosition(monsterData.m_pos, 3f));
                                    // After flying, walking to the stub turns auto attack on.
                                    ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUAction(() => { GameUtil.SwitchToAutoAttack(true); }));
                                }
                            }
                        }
                    }
                }
            }
        }

        public void OnPanelButtonClick(DailyType type)
        {
            // Routes a daily type to its entry action. Many map cases share one pattern after the
            // resource check: a team map goes through ToTeam, a solo player enters directly, and a
            // player in a team is asked to leave first.
            NewTeamManager teamMgr = Singleton<NewTeamManager>.Instance;
            switch (type)
            {
                case DailyType.GuildBoss: // 公会BOSS
                    // Without a guild name a prompt appears, and confirming requests page 1 of the
                    // guild list.
                    if (string.IsNullOrEmpty(PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.GuildName)))
                    {
                        string text = Locale.TextManager.GetText_S(Locale.TextDef.voice_noneguild);
                        ButtonInformation info_a = new ButtonInformation();
                        info_a.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                        info_a.buttonFunc = delegate ()
                        {
                            U2GS_GuildList msg = new U2GS_GuildList();
                            msg.m_requestPageNumber = 1;
                            Networker.Instance.SendMessage(msg);
                        };

                        ButtonInformation info_b = new ButtonInformation();
                        info_b.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, info_a, info_b);
                    }
                    else
                    {
                        MoveToNpcById(Guild.GuildBossPanel.NpcID);
                    }
                    break;
                case DailyType.Daily_2:
                    {
                        // Uses the map from the last boss battle state and sends the enter request
                        // only after the scene bundle check calls back.
                        Cfgmapsetting cfgmap = Cfgmapsetting.Get((int)m_bossBattleInfo.m_mapID);
                        var sceneBundlePath = Common.FileUtils.GetAssetRoot() + "/ab/scenes/output/" +
                                              cfgmap.GetLevelName() + ".upg";
                        UpdateSystem.Instance.CheckSceneResExist(cfgmap.id,sceneBundlePath, () =>
                        {
                            EnterCopy(m_bossBattleInfo.m_mapID);
                        });
                    }
                    break;
                case DailyType.Daily_9://永不停止
                    {
                        // 检查副本类型（组队或单人）,根据副本类型决定显示组队界面还是直接进入副本
                        int mapId = GetMapIdByType(DailyType.Daily_9);
                        // The team check uses the map found by type 3 and subtype 22, while the
                        // team calls use the level-matched map id.
                        Cfgmapsetting cfgMap = Cfgmapsetting.GetByTypeAndSubType(3, 22);
                        if (cfgMap != null)
                        {
                            //队伍活动
                            if (cfgMap.teamtype > 0)
                            {
                                teamMgr.ToTeam(mapId);
                            }
                            else
                            {
                                if (null == teamMgr.myTeamInfo)
                                {
                                    var sceneBundlePath = Common.FileUtils.GetAssetRoot() + "/ab/scenes/output/" +
                                                          cfgMap.GetLevelName() + ".upg";
                                    UpdateSystem.Instance.CheckSceneResExist(cfgMap.id,sceneBundlePath, () =>
                                    {
                                        U2GS_GoToExpMap goToExpMap = new U2GS_GoToExpMap();
                                        Networker.Instance.SendMessage(goToExpMap);
                                    });
                                }
                                else
                                {
                                    teamMgr.AskLeaveTeamToCopy((ulong)mapId);
                                }
                            }
                        }
                        else
                        {
                            // Without that map config the exp map request is sent directly.
                            U2GS_GoToExpMap goToExpMap = new U2GS_GoToExpMap();
                            Networker.Instance.SendMessage(goToExpMap);
                        }
                        break;
                    }
                case DailyType.Daily_10://守护皇城
                    {
                        CfgDailyInterface dailyInterface = CfgDailyInterface.Get((int)type);
                        if (dailyInterface != null)
                        {
                            Cfgmapsetting cfgMap = Cfgmapsetting.Get(dailyInterface.lookup_mapid);
                            if (null == cfgMap)
                                return;
                            // Needs at least x and z. The target point uses y 0.
                            int[] coordArray = dailyInterface.coordinate;
                            if (coordArray.Length > 1)
                            {
                                int x = coordArray[0];
                                int z = coordArray[1];
                                if (ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName()))
                                {
                                    Scene shortScene = WorldState.activeScene;
                                    // Flies only when not already on the lookup map, then always
                                    // queues the walk.
                                    if (null == shortScene || shortScene.mapId != dailyInterface.lookup_mapid)
                                        ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUDFlyToTreasureMap((uint)dailyInterface.lookup_mapid));
                                    ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUMoveToPosition(new Vector3(x, 0, z), 3f));
                                }
                            }
                        }
                        break;
                    }
                case DailyType.Daily_guildOne:// 公会狩猎
                    {
                        int mapID = GetMapIdByType(DailyType.Daily_guildOne);                       
                        DailyManager.Instance.NeedUpdateResource(mapID, ()=>
                        {
                            // Enters through EnterCopy, which does its own team and bundle checks.
                            EnterCopy((uint)GetMapIdByType(DailyType.Daily_guildOne));
                        });
                    }
                    break;
                case DailyType.Daily_guildMore://勇闯深渊
                    {
                        int mapID = GetMapIdByType(DailyType.Daily_guildMore);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapID, () =>
                        {
                            Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapID);
                            //队伍活动
                            if (cfgMap.teamtype > 0)
                            {
                                teamMgr.ToTeam(mapID);
                            }
                            else
                            {
                                if (null == teamMgr.myTeamInfo)
                                {
                                    var sceneBundlePath = Common.FileUtils.GetAssetRoot() + "/ab/scenes/output/" +
                                                          cfgMap.GetLevelName() + ".upg";
                                    UpdateSystem.Instance.CheckSceneResExist(cfgMap.id,sceneBundlePath, () =>
                                    {
                                        U2GS_EnterGuildCopy msg = new U2GS_EnterGuildCopy();
                                        msg.m_mapID = (uint)GetMapIdByType(DailyType.Daily_guildMore);
                                        Networker.Instance.SendMessage(msg);
                                    });
                                }
                                else
                                {
                                    teamMgr.AskLeaveTeamToCopy((ulong)mapID);
                                }
                            }
                        });
                        
                        break;
                    }
                case DailyType.Daily_11://哥布林新手区(采集地 4-1)
                    {
                        // Acts only when the goblin state says the area is open. It flies only
                        // when not already on that map.
                        if (m_Goblin_Open_State != null && m_Goblin_Open_State.m_isOpen == true)
                        {
                            int mapID = (int)m_Goblin_Open_State.m_mapID;
                            Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapID);
                            if (null == cfgMap)
                                return;
                            if (ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName()))
                            {
                                Scene shortScene = WorldState.activeScene;
                                if (null == shortScene || shortScene.mapId != mapID)
                                    ActionSequenceMaster.Instance.AddAction("DailyManager", new ActionSequence.AUDFlyToTreasureMap((uint)mapID));
                            }
                        }
                        break;
                    }
                case DailyType.Daily_5:
                case DailyType.Daily_14:
                    {
                        int mapId = Cfgglobalsetup.GetInt("fightall_map_id");
                        Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapId);
                        if (ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName()))
                        {
                            if (cfgMap.teamtype > 0)
                            {
                                teamMgr.ToTeam(mapId);
                            }
                            else
                            {
                                // 聊天是否有队伍信息
                                if (teamMgr.myTeamInfo != null)
                                {
                                    // In a team, confirming quits the team and then requests entry
                                    // and the buff info.
                                    ButtonInformation btn_a = new ButtonInformation();
                                    ButtonInformation btn_b = new ButtonInformation();
                                    btn_a.buttonName = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.C_4);
                                    btn_b.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

                                    btn_a.buttonDelegate = delegate (GameObject o)
                                    {
                                        // 先退出再进入
                                        teamMgr.RequestTeamOp((byte)NewTeamOp.TEAM_OP_QUIT, 0, 0);
                                        U2GS_RequestInActivity msg = new U2GS_RequestInActivity();
                                        msg.m_mapID = (uint)mapId;
                                        msg.m_activityID = (ushort)ActivityType.KingWarWorld;
                                        Networker.Instance.SendMessage(msg);

                                        U2GS_KingBattleGetBuffInfo sbiMsg = new U2GS_KingBattleGetBuffInfo();
                                        Networker.Instance.SendMessage(sbiMsg);
                                    };

                                    string str = Locale.TextManager.GetText_S(Locale.TextDef.team_string_09);
                                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btn_a, btn_b);
                                }
                                else
                                {
                                    U2GS_RequestInActivity msg = new U2GS_RequestInActivity();
                                    msg.m_mapID = (uint)mapId;
                                    msg.m_activityID = (ushort)ActivityType.KingWarWorld;
                                    Networker.Instance.SendMessage(msg);

                                    U2GS_KingBattleGetBuffInfo sbiMsg = new U2GS_KingBattleGetBuffInfo();
                                    Networker.Instance.SendMessage(sbiMsg);
                                }
                            }
                        }
                    }
                    break;
                case DailyType.DarkLand://暗黑领域
                    {
                        int mapID = GetMapIdByType(DailyType.DarkLand);
                        Cfgmapsetting cfgMapsetting = Cfgmapsetting.Get(mapID);
                        // A missing map config, or a level below the map's minimum, shows the
                        // level prompt instead.
                        if (cfgMapsetting == null || cfgMapsetting.playerEnter_MinLevel > (int)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level))
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.equipExchange_levelLower));
                            return;
                        }

                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapID, () =>
                        {
                            EnterCopy((uint)GetMapIdByType(DailyType.DarkLand));
                        });
                    }
                    break;
                case DailyType.GuildBattle:     //公会攻防战
                    {
                        int mapId = GetMapIdByType(DailyType.GuildBattle);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapId, () =>
                        {
                            Database.Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapId);
                            //副本活动
                            if (cfgMap != null)
                            {
                                if (cfgMap.teamtype > 0)
                                {
                                    teamMgr.ToTeam(mapId);
                                }
                                else
                                {
                                    if (null == teamMgr.myTeamInfo)
                                    {
                                        U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                        msg.m_copyMapID = (ushort)mapId;
                                        Networker.Instance.SendMessage(msg);
                                    }
                                    else
                                    {
                                        teamMgr.AskLeaveTeamToCopy((ulong)mapId);
                                    }
                                }
                            }
                            else
                            {
                                U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                msg.m_copyMapID = (ushort)mapId;
                                Networker.Instance.SendMessage(msg);
                            }
                        });
                    }
                    break;
                case DailyType.CrossServerBattle://十二国战
                    NeedUpdateResource(m_crossServerMapId, () =>
                     {
                         U2GS_RequestHDBattle msg = new U2GS_RequestHDBattle();
                         Networker.Instance.SendMessage(msg);
                     });
                    break;
                case DailyType.CrossServerArena:
                    // Runs only when all three listed maps pass the asset check.
                    NeedUpdateResource(new int[] { 6018, 6019, 6020 }, () => { ArenaPreparePanel.Open(); });
                    break;
                case DailyType.NewYearMission:
                    U2GS_AcceptHolidayTask holidayTask = new U2GS_AcceptHolidayTask();
                    Networker.Instance.SendMessage(holidayTask);
                    break;
                case DailyType.GuildGrab:
                    if (WorldMap.OpenCheck())
                    {
                        WorldMap panel = Singleton<SinglePanelMgr>.Instance.worldMapPanel;
                        if (panel != null)
                        {
                            panel.OpenGuildMap();
                        }
                    }
                    break;
                case DailyType.DisorderedWorld:
                    // Uses the fixed map 8000 for the asset check before asking
                    // DisorderedWorldManager to enter.
                    var cfgInfo = Cfgmapsetting.Get(8000);
                    if (null != cfgInfo)
                    {
                        if (ResourcePatch.CheckSceneAssetFile(cfgInfo.id, cfgInfo.GetLevelName()))
                        {
                            DisorderedWorldManager.Instance.RequestEnterDisorderedWorld();
                        }
                    }
                    break;
                case DailyType.Daily_4://魔灵战场
                    {
                        int mapId = GetMapIdByType(DailyType.Daily_4);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapId, () =>
                        {
                            Database.Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapId);
                                if (cfgMap != null)
                                {
                                    if (cfgMap.teamtype > 0)
                                    {
                                        teamMgr.ToTeam(mapId);
                                    }
                                    else
                                    {
                                        if (null == teamMgr.myTeamInfo)
                                        {
                                            U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                            msg.m_copyMapID = (ushort)mapId;
                                            Networker.Instance.SendMessage(msg);
                                        }
                                        else
                                        {
                                            teamMgr.AskLeaveTeamToCopy((ulong)mapId);
                                        }
                                    }
                                }
                                else
                                {
                                    U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                    msg.m_copyMapID = (ushort)mapId;
                                    Networker.Instance.SendMessage(msg);
                                }
                        });
                    }
                    break;
                case DailyType.WeaponMaterial:
                    {
                        int mapId = GetMapIdByType(DailyType.WeaponMaterial);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapId, () =>
                        {
                            Database.Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapId);
                                if (cfgMap != null)
                                {
                                    if (cfgMap.teamtype > 0)
                                    {
                                        teamMgr.ToTeam(mapId);
                                    }
                                    else
                                    {
                                        if (null == teamMgr.myTeamInfo)
                                        {
                                            U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                            msg.m_copyMapID = (ushort)mapId;
                                            Networker.Instance.SendMessage(msg);
                                        }
                                        else
                                        {
                                            teamMgr.AskLeaveTeamToCopy((ulong)mapId);
                                        }
                                    }
                                }
                                else
                                {
                                    U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                    msg.m_copyMapID = (ushort)mapId;
                                    Networker.Instance.SendMessage(msg);
                                }
                        });
                    }
                    break;
                case DailyType.GuildSnowman:
                case DailyType.NewGuildBattle:   // 新公会领地战
                    PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
                    // A guild id of 0 or a missing local player counts as having no guild.
                    if (null != player && player.props.GetBaseProp<int>(RolebaseAttribute.GuildID) != 0)
                    {
                        if (type == DailyType.GuildSnowman)
                        {
                            MoveToNpcById(Guild.GuildActivityEnterPanel.NpcID);
                        }
                        else if(type == DailyType.NewGuildBattle)
                        {
                            MoveToNpcById((int)MagicWeaponActInitialization.GUILD_MATCH_CHIEF_NPC_ID);
                        }
                    }
                    else
                    {
                        string text = Locale.TextManager.GetText_S(Locale.TextDef.voice_noneguild);
                        ButtonInformation info_a = new ButtonInformation();
                        info_a.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                        info_a.buttonFunc = delegate ()
                        {
                            U2GS_GuildList msg = new U2GS_GuildList();
                            msg.m_requestPageNumber = 1;
                            Networker.Instance.SendMessage(msg);
                        };

                        ButtonInformation info_b = new ButtonInformation();
                        info_b.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, info_a, info_b);
                    }
                    break;
                case DailyType.SlimeSecret://史莱姆秘境
                    {
                        int mapId = GetMapIdByType(DailyType.SlimeSecret);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapId, () =>
                        {
                            Database.Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapId);
                            {
                                if (cfgMap != null)
                                {
                                    if (cfgMap.teamtype > 0)
                                    {
                                        teamMgr.ToTeam(mapId);
                                    }
                                    else
                                    {
                                        if (null == teamMgr.myTeamInfo)
                                        {
                                            U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                            msg.m_copyMapID = (ushort)mapId;
                                            Networker.Instance.SendMessage(msg);
                                        }
                                        else
                                        {
                                            teamMgr.AskLeaveTeamToCopy((ulong)mapId);
                                        }
                                    }
                                }
                                else
                                {
                                    U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                    msg.m_copyMapID = (ushort)mapId;
                                    Networker.Instance.SendMessage(msg);
                                }
                            }
                        });
                    }
                    break;
                case DailyType.CopyExperience:
                    {
                        int mapId = GetMapIdByType(DailyType.CopyExperience);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapId, () =>
                        {
                            Database.Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapId);
                                if (cfgMap != null)
                                {
                                    if (cfgMap.teamtype > 0)
                                    {
                                        teamMgr.ToTeam(mapId);
                                    }
                                    else
                                    {
                                        if (null == teamMgr.myTeamInfo)
                                        {
                                            U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                            msg.m_copyMapID = (ushort)mapId;
                                            Networker.Instance.SendMessage(msg);
                                        }
                                        else
                                        {
                                            teamMgr.AskLeaveTeamToCopy((ulong)mapId);
                                        }
                                    }
                                }
                                else
                                {
                                    U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                    msg.m_copyMapID = (ushort)mapId;
                                    Networker.Instance.SendMessage(msg);
                                }
                        });
                    }
                    break;
                case DailyType.PetBattle:
                    Singleton<MAndPManager>.Instance.RequestQueryTerritoryInfo(true);
                    break;
                case DailyType.Daily_1://保护女神
                    {
                        int mapId = GetMapIdByType(DailyType.Daily_1);
                        Singleton<DailyManager>.Instance.NeedUpdateResource(mapId, () =>
                        {
                            Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapId);
                            if (cfgMap != null)
                            {
                                if (cfgMap.teamtype > 0)
                                {
                                    teamMgr.ToTeam(mapId);
                                }
                                else
                                {
                                    if (null == teamMgr.myTeamInfo)
                                    {
                                        U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                        msg.m_copyMapID = (ushort)mapId;
                                        Networker.Instance.SendMessage(msg);
                                    }
                                    else
                                    {
                                        teamMgr.AskLeaveTeamToCopy((ulong)mapId);
                                    }
                                }
                            }
                            else
                            {
                                U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                                msg.m_copyMapID = (ushort)mapId;
                                Networker.Instance.SendMessage(msg);
                            }
                        });
                    }
                    break;
                case DailyType.Daily_13://勇气试炼
                    BraveTrialsPanel.Open();
                    break;
                case DailyType.AllPeopleAnswer://全服答题
                    // While the quiz is valid it applies through PeopleAnswerManager; otherwise it
                    // walks to the configured NPC.
                    if (Singleton<PeopleAnswerManager>.Instance != null && CheckValid(DailyType.AllPeopleAnswer))
                    {
                        Singleton<PeopleAnswerManager>.Instance.SendApply();
                    }
                    else
                    {
                        CfgDailyInterface dailyInterface = CfgDailyInterface.Get((int)type);
                        if (dailyInterface != null)
                        {
                            int npcid = dailyInterface.npcid;
                            MoveToNpcById(npcid);
                        }
                    }
                    break;
                case DailyType.BattleRoyale:
                    BattleRoyaleEnterPanel.Open();
                    break;
                case DailyType.LoveTask:
                    {
                        CfgDailyInterface dailyInterface = CfgDailyInterface.Get((int)type);
                        if (dailyInterface != null)
                        {
                            // Requires a marriage record with a non-zero id. Otherwise a prompt
                            // says the player is single.
                            if (null != Singleton<NewMarriageManager>.Instance.marrigaeInfo && Singleton<NewMarriageManager>.Instance.marrigaeInfo.m_id != (ulong)0)
                            {
                                int npcid = dailyInterface.npcid;
                                MoveToNpcById(npcid);
                            }
                            else
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.marriage_issingle));
                            }
                        }
                    }
                    break;
                default:
                    {
                        // Every other type walks to the NPC named in its config row.
                        CfgDailyInterface dailyInterface = CfgDailyInterface.Get((int)type);
                        if (dailyInterface != null)
                        {
                            int npcid = dailyInterface.npcid;
                            MoveToNpcById(npcid);
                        }
                    }
                    break;
            }
        }

        public void StartDaily(int type)
        {
            // Daily_8 sends the battle join request, every other type requests its active map, and
            // the daily panel closes in both cases.
            DailyType dailyType = (DailyType) type;
            if (dailyType == DailyType.Daily_8)
            {
                ApplyBattle();
            }
            else
            {
                EnterDailyMap(type);
            }

            NewDailyPanel.Close();
        }

        public void NeedUpdateResource(int mapID, System.Action action)
        {
            // Runs action only when the map config exists and its scene asset check passes.
            // Otherwise nothing happens.
            Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapID);
            if (null != cfgMap)
            {
                if (ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName()))
                {
                    if (action != null)
                        action();
                }
            }
        }

        public void NeedUpdateResource(int[] mapIDs, System.Action action)
        {
            // needUpdate starts true and turns false at the first missing config or failed check,
            // so a null or empty array still runs the action.
            bool needUpdate = true;
            if (null != mapIDs)
            {
                for (int i = 0; i < mapIDs.Length; ++i)
                {
                    Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapIDs[i]);
                    if (null == cfgMap || !ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName()))
                    {
                        needUpdate = false;
                        break;
                    }
                }
            }
            if (needUpdate)
            {
                if (action != null)
                    action();
            }
        }

        public void CloseDailyPanel()
        {
            NewDailyPanel.Close();
            ImproveForcePanel.Close();
        }

        void ApplyBattle()
        {
            U2GS_RequestJoinHDBattle msg = new U2GS_RequestJoinHDBattle();
            Networker.Instance.SendMessage(msg);
        }

        void PreEnterMap()
        {
            // In combat it only shows a prompt. Otherwise it clears the movement blackboard and
            // the action queue, stopping any action in progress.
            Scene shortScene = WorldState.activeScene;
            if (null != shortScene)
            {
                PelnoTra.LocalPlayer lp = shortScene.GetLocalPlayer();
                if (null != lp && null != lp.props)
                {
                    // 检查是否在战斗状态
                    if (lp.props.IsInCombatState())
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.map_checkChangeMap));
                        return;
                    }
                    else
                    {
                        // 清除移动状态
                        (((WorldState.activeScene as PelnoTra.Scene).GetLocalPlayerController()) as PelnoTra.PlayerController).blackboard.EraseAll();

                        // 清除技能队列
                        var playerController = lp.actionCmdController;
                        playerController.Clear();
                        if (playerController.IsActionExecuting())
                            playerController.StopAction();
                    }
                }
            }
        }

        void SendEnterCopyMessage(uint mapid)
        {
            // 进入场景
            C2S_ChangeMap msg = new C2S_ChangeMap();
            // Always enters at the waypoint named "StartPoint1".
            msg.m_mapId = mapid;
            msg.m_waypointName = "StartPoint1";
            Networker.Instance.SendMessage(msg);
        }

        public void EnterCopy(uint mapId)
        {
            // Same team routing as the panel buttons, plus a check on the load mode.
            Cfgmapsetting cfgMap = Cfgmapsetting.Get((int)mapId);
            if (null == cfgMap)
                return;
            if (ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName()))
            {
                NewTeamManager teamMgr = Singleton<NewTeamManager>.Instance;
                //队伍活动
                if (cfgMap.teamtype > 0)
                {
                    teamMgr.ToTeam((int)mapId);
                }
                else
                {
                    if (null == teamMgr.myTeamInfo)
                    {
                        // In RESOURCESLOAD mode the message is sent at once. Otherwise it is sent
                        // only after the scene bundle check calls back.
                        if(Common.Global.LoadMode == BrameroResources.GAMELOADMODE.RESOURCESLOAD)
                            SendEnterCopyMessage(mapId);
                        else
                        {
                            var sceneBundlePath = Common.FileUtils.GetAssetRoot() + "/ab/scenes/output/" + cfgMap.GetLevelName() + ".upg";
                            UpdateSystem.Instance.CheckSceneResExist((int)mapId, sceneBundlePath, () =>
                            {
                                SendEnterCopyMessage(mapId);
                            });
                        }

                    }
                    else
                    {
                        teamMgr.AskLeaveTeamToCopy(mapId);
                    }
                }
            }
        }

        void EnterDailyMap(int dailyId)
        {
            int mapID = GetMapIdByType((DailyType)dailyId);
            Cfgmapsetting cfgMap = Cfgmapsetting.Get(mapID);
            // A type with no map (-1) still sends the request. A real map needs both its config
            // and the asset check.
            if ((null != cfgMap && ResourcePatch.CheckSceneAssetFile(cfgMap.id, cfgMap.GetLevelName())) || mapID == -1)
            {
                PreEnterMap();

                U2GS_EnterActiveMap msg = new U2GS_EnterActiveMap();
                msg.m_activeID = (ushort)dailyId;
                // The NPC code comes from the dialogue panel's model.
                msg.m_npcCode = NewNpcDialoguePanel.m_model.NpcCode;
                Networker.Instance.SendMessage(msg);
            }
        }

        public int GetMapIdByType(DailyType type)
        {
            // Returns -1 when there is no config row or no mapid table. Otherwise it uses the
            // level-adapted lookup.
            int mapId = -1;

            CfgDailyInterface dailyInterface = CfgDailyInterface.Get((int)type);
            if (null != dailyInterface && null != dailyInterface.mapid)
            {
                mapId = GetMapIdByLpLevel(dailyInterface.mapid, true);
            }

            return mapId;
        }
        // 根据队伍人数获得组队地图ID
        public int GetMapIdByTypeForTeam(DailyType type)
        {
            int mapId = -1;

            CfgDailyInterface dailyInterface = CfgDailyInterface.Get((int)type);
            if (null != dailyInterface && null != dailyInterface.mapid)
            {
                mapId = GetMapIdByLpLevel(dailyInterface.mapid_team, true);
            }

            return mapId;
        }

        public static int GetMapIdByLpLevel(int[][] idTable, bool bAutoAdapt = false)
        {
            // Rows are [level, mapId]. Without role props the result is -1.
            int ret = -1;
            if (null == PelnoTra.LPersistentData.props)
                return ret;

            // 取出人物等级
            int roleLv = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            int cutoff = 0;

            for (int i = 0; i < idTable.Length; ++i)
            {
                var val = idTable[i];
                if (null == val || val.Length == 0)
                    continue;

                // A row with level -1 sets a default that later rows can replace.
                if (val[0] == -1)
                {
                    ret = val[1];
                    continue;
                }

                if (bAutoAdapt)
                {
                    // cutoff stays 0, so every row with 0 < level <= role level overwrites ret,
                    // and the last such row in table order wins. Example:
                    // [[-1,100],[1,101],[30,102],[60,103]] at level 45 gives 102.
                    if (val[0] <= roleLv)
                    {
                        if (cutoff < val[0])
                        {
                            ret = val[1];
                            continue;
                        }
                    }
                }
                else
                {
                    // Without auto adapt only an exact level match counts. Example: level 30 in
                    // the table above gives 102; level 31 keeps the -1 default of 100.
                    if (val[0] == roleLv)
                    {
                        ret = val[1];
                        break;
                    }
                }
            }

            return ret;
        }

        public int GetMapEnterCount(int mapid, int type = (int)DailyLogicType.COPY)
        {
            // Finds the used-entry counter for a map, or 0 when the server has sent none.
            int fieldA = type;
            int fieldB = mapid;
            // 类型和id转换
            if (type == (int)DailyLogicType.COPY)
            {
                Cfgmapsetting cfgmap = Cfgmapsetting.Get(mapid);
                // For the COPY type, a map in an enter-count group is counted by its group through
                // COPY_GROUP.
                if (null != cfgmap && cfgmap.daily_entercount_group != 0)
                {
                    fieldA = (int)DailyLogicType.COPY_GROUP;
                    fieldB = cfgmap.daily_entercount_group;
                }
            }

            for (int i = 0; i < m_remainCountStore.Count; ++i)
            {
                if (m_remainCountStore[i].m_dailyType == fieldA && m_remainCountStore[i].m_dailyID == fieldB)
                {
                    return (int)m_remainCountStore[i].m_dailyValue;
                }
            }
            return 0;
        }

        public int GetBuyMapEnterTimesCount(int mapid, int type = (int)DailyLogicType.COPY_BUYTIMES)
        {
            // A grouped map always reads COPY_GROUP_BUYTIMES for its group, whatever type was
            // passed; the type argument applies only to maps outside a group.
            int fieldA = type;
            int fieldB = mapid;
            // 类型和id转换
            Cfgmapsetting cfgmap = Cfgmapsetting.Get(mapid);
            if (null != cfgmap && cfgmap.daily_entercount_group != 0)
            {
                fieldA = (int)DailyLogicType.COPY_GROUP_BUYTIMES;
                fieldB = cfgmap.daily_entercount_group;
            }

            for (int i = 0; i < m_remainCountStore.Count; ++i)
            {
                if (m_remainCountStore[i].m_dailyType == fieldA && m_remainCountStore[i].m_dailyID == fieldB)
                {
                    return (int)m_remainCountStore[i].m_dailyValue;
                }
            }
            return 0;
        }

        public int GetDailyCounter(TDailyCounter type, int id = 0)
        {
            // For a map in an enter-count group, sums the values of this counter type over every
            // stored id whose map shares the group. Otherwise it returns the first exact (type,
            // id) match, or 0.
            if (null == m_remainCountStore)
                return 0;
            int fieldA = (int)type;
            Cfgmapsetting cfgmap = Cfgmapsetting.Get(id);
            Cfgmapsetting cfgmap2 = null;
            int totalCount = 0;
            for (int i = 0; i < m_remainCountStore.Count; ++i)
            {
                if (null != cfgmap && cfgmap.daily_entercount_group > 0)
                {
                    cfgmap2 = Cfgmapsetting.Get((int)m_remainCountStore[i].m_dailyID);
                    if (m_remainCountStore[i].m_dailyType == fieldA && null != cfgmap2 && cfgmap2.daily_entercount_group == cfgmap.daily_entercount_group)
                    {
                        // Example: maps 10 and 11 both in group 5, with stored values 2 and 1,
                        // give 3 for id 10.
                        totalCount += (int)m_remainCountStore[i].m_dailyValue;
                    }
                }
                else if (m_remainCountStore[i].m_dailyType == fieldA && m_remainCountStore[i].m_dailyID == id)
                {
                    return (int)m_remainCountStore[i].m_dailyValue;
                }
            }
            return totalCount;
        }
        public int GetMapEnterCountByType(DailyType type)
        {
            // Daily_3 reports Time_DailyCount capped at 15, Daily_10 reports m_guardSkyCity capped
            // at 1, and other types read their level-matched map's COPY counter.
            int count = 0;
            switch (type)
            {
                case DailyType.Daily_3:
                    count = Time_DailyCount > 15 ? 15 : Time_DailyCount;//为了适配掉OperationType = 85的bug
                    break;
                case DailyType.Daily_10:
                    count = m_guardSkyCity > 1 ? 1 : m_guardSkyCity; //为了适配掉OperationType = 85的bug
                    break;
                default:
                    count = GetMapEnterCount(GetMapIdByType(type), (int)DailyLogicType.COPY);
                    break;
            }
            return count;
        }

        public uint GetValue(DailyType type)
        {
            // Returns the value of the first stored entry whose type number equals the DailyType
            // value, ignoring the id.
            for (int i = 0; i < m_remainCountStore.Count; ++i)
            {
                if (m_remainCountStore[i].m_dailyType == (int)type)
                {
                    return m_remainCountStore[i].m_dailyValue;
                }
            }
            return 0;
        }
        
        /// <summary>
        /// 是否处于全服答题活动期间
        /// </summary>
        /// <returns></returns>
        public bool isInQA()
        {
            if (m_questions != null)
            {
                // Elapsed time since the questions started. Example: prepare 300 and quiz 300 make
                // an elapsed 450 in QA, since 300 < 450 <= 600.
                ulong second = GameTime.GetCurTime - m_questions.m_startTime;
                return second > m_qaPrepareTime && second <= m_qaTime + m_qaPrepareTime;
            }
            return false;
        }

        public bool isAnsweredAllQuestion()
        {
            if (m_questions == null || m_questions.m_questionList == null)
                return false;
            return m_questions.m_answerNum >= m_questions.m_questionList.Count;
        }

        /// <summary>
        /// 是否处于备战时间
        /// </summary>
        /// <returns></returns>
        public bool isInQAPrepare()
        {
            if (m_questions != null)
            {
                ulong second = GameTime.GetCurTime - m_questions.m_startTime;

                // second >= 0 always holds for an unsigned value. A current time before the start
                // wraps to a huge number and fails the upper bound.
                return second >= 0 && second <= m_qaPrepareTime;
            }
            return false;
        }

        public void IsWildBossBelongto(int monsterID, ulong code = 0, bool isAdd = false)
        {
            // Applies only to wild and elite wild bosses. Adding one queries its belonging info by
            // entity code, and removing one closes the panel.
            Database.Cfgmonster monsterData = Database.Cfgmonster.Get(monsterID);
            if (monsterData != null)
            {
                if (monsterData.MonsterSubType == (int)MonsterSubType.WildBoss ||
                    monsterData.MonsterSubType == (int)MonsterSubType.EliteWildBoss)
                {
                    if (isAdd)
                    {
                        U2GS_QueryMapBossInfo msg = new U2GS_QueryMapBossInfo();
                        msg.m_targetCode = code;
                        Networker.Instance.SendMessage(msg);
                    }
                    else
                    {
                        WildBossBelongToPanel.Close();
                    }
                }
            }
        }

        public void CheckIsWildBossBelongTo(ulong code)
        {
            // Forwards the entity code to an open belonging panel.
            WildBossBelongToPanel p = UIManager.Instance.FindUISceneByType<WildBossBelongToPanel>(false);
            if (p != null)
            {
                p.CheckIsWildBoss(code);
            }
        }

        public void Update()
        {
            // Forwards the per-frame update to the square dancing helper.
            TimelimitedSquareDancing.Update();
        }

        void OnNetMessage(GS2U_InitWildBossInfo msg)
        {
            // Replaces the whole boss list. Lookups by map or boss id read it afterwards.
            m_wildBossInfo = msg.m_infos;
        }

        void OnNetMessage(GS2U_NoticeWildBossDead msg)
        {
            // Updates the refresh time of the cached entry in place. An unknown boss id is
            // ignored.
            WildBossInfo info = GetWildBossInfoByBossId(msg.m_info.m_bossID);
            if (info != null)
            {
                info.m_refreshTime = msg.m_info.m_refreshTime;
                WildBossPanel.UpdateBossInfo(info);
            }
        }
        void OnNetMessage(GS2U_NoticeWildBossTarget msg)
        {
            // 野外boss出现，开启追踪
            if (msg.m_isShow)
            {
                WildBossTarget.OPen(msg);
            }
            else
            {
                WildBossTarget.Close();
            }
        }
        void OnNetMessage(GS2U_ReturnEscortList msg)
        {
            // Passes the escort list to the plunder panel when it exists.
            PlunderPanel p = Singleton<SinglePanelMgr>.Instance.GetPlunderPanel;
            if (p != null)
                p.SetData(msg);
        }

        void OnNetMessage(GS2U_TriggerEventResult msg)
        {
            EggRewardPanel.Open((int)msg.m_eventID);
        }

        void OnNetMessage(GS2U_EscortResult msg)
        {
            EscortOverPanel.Open(msg);
        }

        void OnNetMessage(GS2U_TriggerEvent msg)
        {
            MainPanel mp = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if(mp != null)
            {
                mp.m_mainLeft.SetEggsTipsBtn(true);
            }
        }

        void OnNetMessage(GS2U_CurEscortType msg)
        {
            // Stores the escort type statically, then opens the buy panel with it.
            EscortBuyPanel.m_EscortType = msg.m_escortType;
            BuyAttribute.Open(false, EscortBuyPanel.m_EscortType);
        }

        void OnNetMessage(GS2U_DestinyStar msg)
        {
            ForServantsPanel panel = UIManager.Instance.FindUISceneByType<ForServantsPanel>(false);
            if (panel != null)
                panel.SetDestinyStar(msg);
        }

        void OnNetMessage(GS2U_LotteryMoney msg)
        {
            // Lottery money updates are skipped while the reward panel is open.
            if (UIManager.Instance.FindUISceneByType<ForServantRewardPanel>(false) != null)
                return;
            ForServantsPanel panel = Singleton<SinglePanelMgr>.Instance.GetForServantsPanel;
            if (panel != null)
                panel.SetLotteryMoney(msg);
        }

        void OnNetMessage(GS2U_LotteryNote msg)
        {
            ForServantsPanel panel = UIManager.Instance.FindUISceneByType<ForServantsPanel>(false);
            if (panel != null)
                panel.SetLotteryNote(msg);
            ForServantsSituationPanel situation = UIManager.Instance.FindUISceneByType<ForServantsSituationPanel>(false);
            if (situation != null)
                situation.SetLotteryNote(msg);
        }

        void OnNetMessage(GS2U_LotteryResult msg)
        {
            SlaveDrawPanel panel = UIManager.Instance.FindUISceneByType <SlaveDrawPanel>(false);
            if (panel != null)
            {
                panel.SetLotteryResult(msg);
            }
        }

        void OnNetMessage(GS2U_HDBattleOpenSurplusTime msg)
        {
            Singleton<GuardSkyCityPanelLogic>.Instance.SetRemainSeconds(msg.m_surplusTime);
        }

        public WildBossInfo GetWildBossInfoById(uint mapId)
        {
            // Returns the first boss entry on the map, or null when none matches or no list has
            // arrived.
            WildBossInfo info = null;

            if (null != m_wildBossInfo)
            {
                for (int i = 0; i < m_wildBossInfo.Count; i++)
                {
                    if (m_wildBossInfo[i].m_mapID == mapId)
                    {
                        info = m_wildBossInfo[i];                        
                        break;
                    }
                }
            }
            return info;
        }

        public WildBossInfo GetWildBossInfoByBossId(uint bossId)
        {
            // Returns the first boss entry with the id, or null when none matches or no list has
            // arrived.
            WildBossInfo info = null;

            if (null != m_wildBossInfo)
            {
                for (int i = 0; i < m_wildBossInfo.Count; i++)
                {
                    if (m_wildBossInfo[i].m_bossID == bossId)
                    {
                        info = m_wildBossInfo[i];                        
                        break;
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// The array has one slot per activity id up to ActivityType.Count. Ids at or above that size
        /// are dropped silently. The first message for an id is stored as-is. Later ones copy map
        /// and phase into that stored object, so existing references to it see the update.
        /// </summary>
        void AddActivityState(GS2U_ActivityState msg)
        {
            if (null == m_activityStateList)
            {
                m_activityStateList = new GS2U_ActivityState[(int)ActivityType.Count];
            }
            if (msg != null && m_activityStateList.Length > msg.m_activityID)
            {
                GS2U_ActivityState m_activityState = m_activityStateList[msg.m_activityID];
                if (m_activityState != null)
                {
                    m_activityState.m_mapID = msg.m_mapID;
                    m_activityState.m_phase = msg.m_phase;
                }
                else
                {
                    m_activityStateList[msg.m_activityID] = msg;
                }
            }
        }

        void AddLimitStateList(GS2U_ActivityState msg)
        {
            // Only activities linked to a limited daily entry are tracked. An existing entry for
            // the same id is removed and the message appended, so the end of the list is always
            // the most recent.
            Cfgactivity cfg = Cfgactivity.Get(msg.m_activityID);
            if (cfg == null)
                return;
            DailyInfo info = GetDailyInfo((DailyType)cfg.DailyInterfaceid);
            if (info == null)
                return;
            if (!info.isLimitActivity)
                return;

            for (int i = 0; i < limitStateList.Count; i++)
            {
                if (limitStateList[i].m_activityID == msg.m_activityID)
                {
                    limitStateList.RemoveAt(i);
                    break;
                }
            }
            limitStateList.Add(msg);             //后开显示
        }

        public GS2U_ActivityState GetActivityState(ActivityType type)
        {
            // Null when no state has arrived for the activity or its id is outside the array.
            GS2U_ActivityState msg = null;
            int id = (int)type;
            if (null != m_activityStateList && m_activityStateList.Length > id)
            {
                msg = m_activityStateList[id];
            }
            return msg;
        }

        void ClearActivityState()
        {
            // Leaves limitStateList as it is.
            m_activityStateList = null;
        }

        #region 十二国战
        void OnNetMessage(GS2U_HDBattlePhase msg)
        {
            CrossServerStagePanel.SetStageData(msg);
        }

        void OnNetMessage(GS2U_HDBattleCD msg)
        {
            CrossServerStagePanel.SetRestTime(msg.m_time);
        }

        void OnNetMessage(GS2U_HDBattleExploits msg)
        {
            if (msg != null)
                CrossServerExploitPanel.SetRankInfo((CrossServerExploitPanel.RankState)msg.m_type, msg.m_exploits);
        }
        #endregion

        void OnNetMessage(GS2U_CrosBattleExploits msg)
        {
            if (msg != null)
                CrossServerRankPanel.SetRankInfo(msg.m_ranks);
        }

        public static bool CurMapIsCrossBattle()
        {
            // True only when the active scene's map config is a copy map of the cross server
            // battle subtype.
            bool ret = false;
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                Cfgmapsetting cfgmapsetting = Cfgmapsetting.Get(scene.mapId);
                if (cfgmapsetting != null && cfgmapsetting.type == (int)TMapType.Copy && cfgmapsetting.subtype == (int)TCopyMap.CrossServerBattle)
                {
                    ret = true;
                }
            }

            return ret;
        }

        public uint GotExpValue
        {
            get { return mGotExpValue; }
            // Also passes the value to NeverStop when that instance exists. The upper limit setter
            // below does the same with SetMaxExp.
            set
            {
                mGotExpValue = value;
                if (NeverStop.Instance != null)
                    NeverStop.Instance.SetGotExp(value);
            }

        }
        public uint GotExpUpperLimit
        {
            get { return mGotExpUpperLimit; }
            set
            {
                mGotExpUpperLimit = value;
                if (NeverStop.Instance != null)
                    NeverStop.Instance.SetMaxExp(value);
            }
        }

        // 有效的排前面，其次限时活动，最后按sortId升序
        private class DailyInfoComparer : IComparer<DailyInfo>
        {
            public int Compare(DailyInfo x, DailyInfo y)
            {
                // Subtracting converted booleans and negating the result puts true first. Example:
                // x valid and y not gives validDiff 1 and returns -1, so x sorts before y.
                int validDiff = Convert.ToInt32(x.isValid) - Convert.ToInt32(y.isValid);
                if (validDiff != 0)
                    return -validDiff;

                int limitDiff = Convert.ToInt32(x.isLimitActivity) - Convert.ToInt32(y.isLimitActivity);
                if (limitDiff != 0)
                    return -limitDiff;

                return x.sortId - y.sortId;
            }
        }
    }
}
