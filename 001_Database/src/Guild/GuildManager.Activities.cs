/*
 * Keeps the client's copy of the guild activities' state as server messages arrive, and pushes
 * each change into whichever activity panel is open. Request methods only send a message; nothing
 * changes locally until the matching OnNetMessage handler, bound in Initialize of the other part
 * of GuildManager, stores the answer. Most handlers either replace a whole list from a sync or
 * patch one entry from an ack. They then look the panel up with FindUISceneByType and refresh it,
 * or open it when the answer is what a request asked to show. The red point checks read these
 * fields together with the daily counters and guildID.
 */
using System.Collections.Generic;
using Common;
using Daily;
using Database;
using Network;
using Network.Messages;
using UnityEngine;

namespace Guild
{
    /// <summary>
    /// The guild's activities: battle sign-up, exchanges, god bless, wishes (supplication), the
    /// loop task donations and the snowman; each keeps what its messages tell and refreshes its
    /// open panel.
    /// </summary>
    public partial class GuildManager
    {
        #region 公会战报名
        /// <summary>
        /// The last sign-up list the server sent (m_targetGuildID is the matched opponent).
        /// </summary>
        public GS2U_GuildBattleApply guildBattleInfo = null;
        /// <summary>
        /// Set while the battle is in its match phase.
        /// </summary>
        public bool isBattleMatchOver = false;
        /// <summary>
        /// Set once the sign-up panel was offered in this match phase.
        /// </summary>
        public bool isShowEnterTipRequest = false;
        public bool isInFacilitiesMap = false;

        /// <summary>
        /// Asks for the sign-up list; the panel opens with the answer.
        /// </summary>
        public void OpenGuildBattleSignUpPanel()
        {
            // The panel is not opened here; it opens or refreshes only when the
            // GS2U_GuildBattleApply answer arrives.
            Networker.Instance.SendMessage(new U2GS_GuildBattleApply());
        }

        private void OnNetMessage(GS2U_GuildBattleApply msg)
        {
            // The list is stored before the panel is touched, so the refreshed or newly opened
            // panel and later readers of guildBattleInfo see the same answer. A null panel lookup
            // leads to opening it, so every sign-up answer ends with the panel showing.
            guildBattleInfo = msg;
            GuildBattlePanel panel = UIManager.Instance.FindUISceneByType<GuildBattlePanel>(false);
            if (panel != null)
            {
                panel.SignUpCallBack(msg);
            }
            else
            {
                GuildBattlePanel.Open(msg);
            }
        }
        #endregion

        #region 兑换
        /// <summary>
        /// Exchange id → its effective and learned level, as the server last told.
        /// </summary>
        public Dictionary<uint, GuildSkillLevel> guildExchangeInfo = new Dictionary<uint, GuildSkillLevel>();
        /// <summary>
        /// Built on the first read of AllGuildExchange and then kept. UninitializeData does not
        /// reset it, since it only regroups the static Cfgguildexchange table.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, Cfgguildexchange>> m_allGuildExchange;

        /// <summary>
        /// The exchange table by id, then by level.
        /// </summary>
        public Dictionary<uint, Dictionary<uint, Cfgguildexchange>> AllGuildExchange
        {
            get
            {
                // The table is grouped only once; every later read returns the same dictionaries.
                if (m_allGuildExchange == null)
                {
                    m_allGuildExchange = new Dictionary<uint, Dictionary<uint, Cfgguildexchange>>();
                    Cfgguildexchange[] all = Cfgguildexchange.GetAll();
                    for (int i = 0; i < all.Length; i++)
                    {
                        Dictionary<uint, Cfgguildexchange> levels;
                        // Rows with the same id share one inner dictionary keyed by level. For
                        // example, rows (id 3, level 1) and (id 3, level 2) give
                        // AllGuildExchange[3][1] and AllGuildExchange[3][2].
                        if (!m_allGuildExchange.TryGetValue((uint)all[i].id, out levels))
                        {
                            levels = new Dictionary<uint, Cfgguildexchange>();
                            m_allGuildExchange.Add((uint)all[i].id, levels);
                        }
                        // The indexer is used rather than Add, so a repeated (id, level) row
                        // overwrites the earlier one instead of throwing.
                        levels[(uint)all[i].level] = all[i];
                    }
                }
                return m_allGuildExchange;
            }
        }

        /// <summary>
        /// Sends the exchange for one id and level. guildExchangeInfo and the panel change only
        /// when GS2U_Guild_Exchange_Ack comes back with error code 0.
        /// </summary>
        public void RequestGuildExchange(uint id, uint level)
        {
            U2GS_Guild_Exchange_Request req = new U2GS_Guild_Exchange_Request();
            req.m_id = id;
            req.m_level = level;
            Networker.Instance.SendMessage(req);
        }

        private void OnNetMessage(GS2U_Guild_ExchangeAll_Sync msg)
        {
            // The sync is the full state, so earlier entries are dropped first; a null id list
            // leaves the table empty.
            guildExchangeInfo.Clear();
            if (msg.m_listID == null)
            {
                return;
            }
            for (int i = 0; i < msg.m_listID.Count; i++)
            {
                // The three lists are read at the same index. A missing learned level counts as 0,
                // and a missing effective level falls back to the learned one. For example, ids
                // [5] and levels [2] with no current list give id 5 → (valid 2, learn 2).
                uint learn = msg.m_listLevel != null && i < msg.m_listLevel.Count ? msg.m_listLevel[i] : 0;
                uint valid = msg.m_listLevelCur != null && i < msg.m_listLevelCur.Count ? msg.m_listLevelCur[i] : learn;
                guildExchangeInfo[msg.m_listID[i]] = new GuildSkillLevel(valid, learn);
            }
        }

        private void OnNetMessage(GS2U_Guild_Exchange_Ack msg)
        {
            // A failed exchange changes nothing and leaves the panel as it is.
            if (msg.m_errorCode != 0)
            {
                return;
            }
            GuildSkillLevel info;
            if (guildExchangeInfo.TryGetValue(msg.m_id, out info))
            {
                // The effective level takes the acknowledged one, while the learned level is
                // raised to it but never lowered. For example, learned 4 with an ack of level 2
                // gives valid 2 and learned 4.
                info.validLevel = msg.m_level;
                if (info.learnLevel < msg.m_level)
                {
                    info.learnLevel = msg.m_level;
                }
            }
            else
            {
                // An id the last sync did not list starts with both levels at the acknowledged
                // one.
                guildExchangeInfo.Add(msg.m_id, new GuildSkillLevel(msg.m_level, msg.m_level));
            }
            GuildExchangePanel panel = UIManager.Instance.FindUISceneByType<GuildExchangePanel>(false);
            if (panel != null)
            {
                // The panel is told only the id and the acknowledged level, not the learned level.
                panel.UpdateSkill(msg.m_id, msg.m_level);
            }
        }
        #endregion

        #region 祭祀
        /// <summary>
        /// The last schedule the server sent; reward acks append the rewarded id to its m_listID.
        /// </summary>
        public GS2U_Guild_GodBless_Schedule_Sync godBlessSchedule = null;

        /// <summary>
        /// costType goes to the server as the bless request's type. The red point and the panel
        /// react only when GS2U_Guild_GodBless_Ack arrives.
        /// </summary>
        public void RequestGuildGodBless(byte costType)
        {
            U2GS_Guild_GodBless_Request req = new U2GS_Guild_GodBless_Request();
            req.m_type = costType;
            Networker.Instance.SendMessage(req);
        }

        public void RequestGuildGodBlessSchedule()
        {
            Networker.Instance.SendMessage(new U2GS_Guild_GodBless_Schedule_Request());
        }

        public void RequestGuildGodBlessScheduleReward(uint id)
        {
            U2GS_Guild_GodBless_Schedule_Reward_Request req = new U2GS_Guild_GodBless_Schedule_Reward_Request();
            req.m_id = id;
            Networker.Instance.SendMessage(req);
        }

        /// <summary>
        /// The player has blessings left today (guild_godbless_limit[0] a day).
        /// </summary>
        public bool CheckGodBlessCount()
        {
            // Only the first entry of the setting is read, and today's GuildGodBlessCount must be
            // below it. For example, a limit of 3 allows blessing while the counter is 0, 1 or 2.
            int maxCount = Cfgglobalsetup.GetIntArray("guild_godbless_limit")[0];
            return DailyManager.Instance.GetDailyCounter(TDailyCounter.GuildGodBlessCount) < maxCount;
        }

        /// <summary>
        /// Red point: a member with blessings left.
        /// </summary>
        public bool GuildGodBless()
        {
            return guildID != 0 && CheckGodBlessCount();
        }

        private void OnNetMessage(GS2U_Guild_GodBless_Ack msg)
        {
            // This only marks the red point as changed; GuildGodBless recomputes it from guildID
            // and the daily counter.
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.GuildGodBless);
            GuildGodPanel panel = UIManager.Instance.FindUISceneByType<GuildGodPanel>(false);
            if (panel != null)
            {
                panel.UpdateAfterBless(msg);
            }
        }

        private void OnNetMessage(GS2U_Guild_GodBless_Schedule_Sync msg)
        {
            // The schedule is replaced as a whole, even when no panel is open.
            godBlessSchedule = msg;
            GuildGodPanel panel = UIManager.Instance.FindUISceneByType<GuildGodPanel>(false);
            if (panel != null)
            {
                panel.UpdateProcess(msg);
            }
        }

        private void OnNetMessage(GS2U_Guild_GodBless_Schedule_Reward_Ack msg)
        {
            // Before any schedule has arrived, the ack only reaches the panel. A null id list is
            // created first, and an id already present is not added again, so repeated acks for
            // one id leave a single entry.
            if (godBlessSchedule != null)
            {
                if (godBlessSchedule.m_listID == null)
                {
                    godBlessSchedule.m_listID = new List<uint>();
                }
                if (!godBlessSchedule.m_listID.Contains(msg.m_id))
                {
                    godBlessSchedule.m_listID.Add(msg.m_id);
                }
            }
            GuildGodPanel panel = UIManager.Instance.FindUISceneByType<GuildGodPanel>(false);
            if (panel != null)
            {
                panel.UpdateAfterReward(msg.m_id);
            }
        }
        #endregion

        #region 祈愿
        /// <summary>
        /// Every wish of the guild, as the last list told.
        /// </summary>
        public List<Supplication> supplicationDatas = new List<Supplication>();
        /// <summary>
        /// The wish panel splits supplicationDatas into the others' wishes and the player's own.
        /// </summary>
        public List<Supplication> supplicationDatasExceptMe = new List<Supplication>();
        public Supplication mySelfData = null;
        public List<SuppHistory2> supplicationHistory = new List<SuppHistory2>();
        /// <summary>
        /// Maps role id → name. Names from the give acks and give syncs are merged in and kept
        /// across them; only UninitializeData empties the map. It is read through
        /// GetGuildWishNameByID.
        /// </summary>
        private Dictionary<ulong, string> supplicationNames = new Dictionary<ulong, string>();

        public void RequestSupplication()
        {
            // The answer replaces supplicationDatas and, if the member panel is open, shows its
            // wish view.
            Networker.Instance.SendMessage(new U2GS_Guild_OpenSupplication_Request());
        }

        /// <summary>
        /// Posts the player's wish for an item.
        /// </summary>
        public void RequestGuildSupplicate(ushort itemID)
        {
            U2GS_Guild_Supplicate_Request req = new U2GS_Guild_Supplicate_Request();
            req.m_itemID = itemID;
            // Nothing is added locally; the Supplicate ack asks for the whole list again.
            Networker.Instance.SendMessage(req);
        }

        /// <summary>
        /// Gives one of the item to a member's wish.
        /// </summary>
        public void RequestSendWish(ulong roleID, ushort itemID)
        {
            U2GS_Guild_SupplicateGive_Request req = new U2GS_Guild_SupplicateGive_Request();
            req.m_roleID = roleID;
            req.m_itemID = itemID;
            Networker.Instance.SendMessage(req);
        }

        /// <summary>
        /// How many of an item a wish asks for, by the item's quality: the global setting
        /// "guild_wish_num" holds one count per quality (index = quality); 0 where it has none.
        /// </summary>
        public int GetGuildWishValueN(int quality)
        {
            int[] counts = Cfgglobalsetup.GetIntArray("guild_wish_num");
            // A null setting, a negative quality or one past the end gives 0. For example, counts
            // [0, 1, 2, 5] give 5 for quality 3 and 0 for quality 4.
            return counts != null && quality >= 0 && quality < counts.Length ? counts[quality] : 0;
        }

        public string GetGuildWishNameByID(ulong roleID)
        {
            string name;
            // An id that no name table has supplied yields an empty string, never null.
            return supplicationNames.TryGetValue(roleID, out name) ? name : string.Empty;
        }

        /// <summary>
        /// Red point: a member who has not posted a wish yet.
        /// </summary>
        public bool GuildPray()
        {
            if (guildID == 0)
            {
                return false;
            }
            // The role id comes from the player's base properties. The red point stays on while
            // none of the wishes in the last list belongs to that role, so it is only as fresh as
            // the last GS2U_Guild_OpenSupplication_Ack.
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            return !supplicationDatas.Exists(s => s.m_roleID == roleID);
        }

        private void OnNetMessage(GS2U_Guild_OpenSupplication_Ack msg)
        {
            // The list is fully replaced; a null list leaves no wishes, which turns GuildPray on
            // for a guild member.
            supplicationDatas.Clear();
            if (msg.m_listInfo != null)
            {
                supplicationDatas.AddRange(msg.m_listInfo);
            }
            // Marked after the list is updated, because GuildPray reads supplicationDatas.
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.GuildPray);
            MyGuildMemberPanel panel = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (panel != null)
            {
                panel.SetWishPanel();
            }
        }

        private void OnNetMessage(GS2U_Guild_Supplicate_Ack msg)
        {
            // The wish is posted: the list is asked again to show it.
            RequestSupplication();
        }

        private void OnNetMessage(GS2U_Guild_SupplicateGive_Ack msg)
        {
            // Names are merged first, so they are already present when UpdateWishPanel refreshes
            // the view.
            AddSupplicationNames(msg.m_nameTables);
            if (msg.m_history != null)
            {
                // The newest give goes to the front of the history. The target member's wish then
                // takes the entry's m_itemM, so the list shows the change without being asked for
                // again; a target not in the list is left alone.
                supplicationHistory.Insert(0, msg.m_history);
                Supplication target = supplicationDatas.Find(s => s.m_roleID == msg.m_history.m_history.m_tarRoleID);
                if (target != null)
                {
                    target.m_itemM = msg.m_history.m_history.m_itemM;
                }
            }
            UpdateWishPanel();
        }

        private void OnNetMessage(GS2U_Guild_SupplicateGive_Sync msg)
        {
            // A history sync replaces the whole history, but names are only merged, so names from
            // earlier acks stay.
            supplicationHistory.Clear();
            if (msg.m_listHistory != null)
            {
                supplicationHistory.AddRange(msg.m_listHistory);
            }
            AddSupplicationNames(msg.m_nameTables);
            UpdateWishPanel();
        }

        private void AddSupplicationNames(List<NameTable2> names)
        {
            if (names == null)
            {
                return;
            }
            for (int i = 0; i < names.Count; i++)
            {
                // The indexer lets a later table overwrite the name stored under the same id.
                supplicationNames[names[i].m_id] = names[i].m_name;
            }
        }

        private void UpdateWishPanel()
        {
            MyGuildMemberPanel panel = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            // The wish view is refreshed only when the member panel is open and its wishPanel
            // exists.
            if (panel != null && panel.wishPanel != null)
            {
                panel.wishPanel.UpdateUI();
            }
        }
        #endregion

        #region 循环任务捐献
        /// <summary>
        /// The members' open requests for items of their loop tasks.
        /// </summary>
        public List<GuildLoopTask_Get> loopTask_GetList = new List<GuildLoopTask_Get>();
        /// <summary>
        /// The player's own open request, or null.
        /// </summary>
        public GuildLoopTask_Get myLoopTask_Get = null;
        /// <summary>
        /// The give history, replaced as a whole by each history answer. loopTaskGetNameHistory
        /// maps role id → name and is only ever merged into.
        /// </summary>
        public List<GuildLoopTaskGiveHistory2> loopTaskGetHistory = new List<GuildLoopTaskGiveHistory2>();
        public Dictionary<ulong, string> loopTaskGetNameHistory = new Dictionary<ulong, string>();

        public void GuildLoopTask_OpenUI_Request()
        {
            // Answered by GS2U_GuildLoopTask_OpenUI_Ack, which splits the requests and shows the
            // donate view.
            Networker.Instance.SendMessage(new U2GS_GuildLoopTask_OpenUI_Request());
        }

        /// <summary>
        /// Asks the guild for the items the loop task needs.
        /// </summary>
        public void GuildLoopTask_WantGet_Request(ushort taskID)
        {
            U2GS_GuildLoopTask_WantGet_Request req = new U2GS_GuildLoopTask_WantGet_Request();
            req.m_taskID = taskID;
            // myLoopTask_Get changes only when a MyGet sync or a request list that includes the
            // player arrives.
            Networker.Instance.SendMessage(req);
        }

        /// <summary>
        /// Gives a member the item his loop task asks for.
        /// </summary>
        public void GuildLoopTask_Give_Request(ulong roleID, ushort itemID)
        {
            U2GS_GuildLoopTask_Give_Request req = new U2GS_GuildLoopTask_Give_Request();
            req.m_roleID = roleID;
            req.m_itemID = itemID;
            // The answer carries the whole request list, which is split again as it is on opening.
            Networker.Instance.SendMessage(req);
        }

        public void GuildLoopTask_History_Request()
        {
            Networker.Instance.SendMessage(new U2GS_GuildLoopTask_History_Request());
        }

        /// <summary>
        /// The player has free requests left today (guild_claim_times a day; -1 is no limit).
        /// </summary>
        public bool LoopTaskGetCountEngouh()
        {
            // A value of -1 turns the limit off. Any other value is compared with today's
            // LoopTaskNum counter in the donate scope; for example, 2 allows requests while the
            // counter is 0 or 1.
            int freeCount = Cfgglobalsetup.GetInt("guild_claim_times");
            if (freeCount == -1)
            {
                return true;
            }
            return DailyManager.Instance.GetDailyCounter(TDailyCounter.LoopTaskNum, (int)TaskSys.LoopTaskScope.donate) < freeCount;
        }

        /// <summary>
        /// The task is one of the player's guild loop tasks in progress, with no request of its
        /// own open yet.
        /// </summary>
        public bool CanLoopTaskGet(Cfgtask task)
        {
            if (task == null || guildID == 0)
            {
                return false;
            }
            // An open request for this very task rules it out; an open request for another task
            // does not.
            if (myLoopTask_Get != null && myLoopTask_Get.m_taskID == task.id)
            {
                return false;
            }
            // The heap is read through the task manager's internal interface. Entries without a
            // task are skipped, and the task qualifies only if an entry with the same id is in the
            // Doing state.
            List<TaskSys.sGuildTaskState> heap = ((TaskSys.ITaskMangerInternal)TaskManager.Instance).GetGuildTaskHeap();
            return heap.Exists(s => s.mTask != null && s.mTask.ID == task.id && s.mTaskState == TaskSys.eGuildTaskState.Doing);
        }

        public string GetLoopTaskGetNameByID(ulong roleID)
        {
            string name;
            // An unknown id gives an empty string, not null.
            return loopTaskGetNameHistory.TryGetValue(roleID, out name) ? name : string.Empty;
        }

        private void OnNetMessage(GS2U_GuildLoopTask_OpenUI_Ack msg)
        {
            // The list is split before the member panel is asked to show the donate view, which
            // reads the split lists.
            SetLoopTaskGetList(msg.m_listData);
            MyGuildMemberPanel panel = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (panel != null)
            {
                panel.SetDonatePanel();
            }
        }

        private void OnNetMessage(GS2U_GuildLoopTask_Give_Ack msg)
        {
            SetLoopTaskGetList(msg.m_listData);
            UpdateDonatePanel();
        }

        private void OnNetMessage(GS2U_GuildLoopTask_MyGet_Sync msg)
        {
            // Only the first of the player's requests is kept; an empty or null list clears it.
            myLoopTask_Get = msg.m_myGet != null && msg.m_myGet.Count > 0 ? msg.m_myGet[0] : null;
            UpdateDonatePanel();
        }

        private void OnNetMessage(GS2U_GuildLoopTask_History_Ack msg)
        {
            // The history is replaced, while names are merged below and outlast later history
            // answers.
            loopTaskGetHistory.Clear();
            if (msg.m_listHistory != null)
            {
                loopTaskGetHistory.AddRange(msg.m_listHistory);
            }
            if (msg.m_nameTables != null)
            {
                for (int i = 0; i < msg.m_nameTables.Count; i++)
                {
                    loopTaskGetNameHistory[msg.m_nameTables[i].m_id] = msg.m_nameTables[i].m_name;
                }
            }
            MyGuildMemberPanel panel = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (panel != null && panel.donatePanel != null)
            {
                // Only the record part of the donate view is refreshed here.
                panel.donatePanel.SetRecordPanel();
            }
        }

        /// <summary>
        /// The player's own request is kept apart from the others'.
        /// </summary>
        private void SetLoopTaskGetList(List<GuildLoopTask_Get> list)
        {
            // Only the others' list is cleared. myLoopTask_Get is set when the player's own entry
            // appears and otherwise keeps its earlier value, and a null list changes only the
            // others' list.
            loopTask_GetList.Clear();
            if (list == null)
            {
                return;
            }
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].m_roleID == roleID)
                {
                    myLoopTask_Get = list[i];
                }
                else
                {
                    loopTask_GetList.Add(list[i]);
                }
            }
        }

        private void UpdateDonatePanel()
        {
            MyGuildMemberPanel panel = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (panel != null && panel.donatePanel != null)
            {
                panel.donatePanel.UpdateUI();
            }
        }
        #endregion

        #region 堆雪人
        /// <summary>
        /// The full snowman state. guildSnowmanInfo carries the snowman part of it, and each
        /// partial sync writes into both so that they agree.
        /// </summary>
        public GS2U_Guild_SnowmanAll_Sync allGuildSnowInfo = null;
        public GS2U_Guild_SnowmanSnowman_Sync guildSnowmanInfo = null;
        /// <summary>
        /// The snowman's current stage, from 1.
        /// </summary>
        public int guildSnowMaterialProcess = 0;
        /// <summary>
        /// The materials the player carries, one a stage.
        /// </summary>
        public List<uint> guildSnowmanResorceOnPlayer = null;
        public GS2U_Guild_SnowmanSettle_Sync guildSnowmanRank = null;
        /// <summary>
        /// The effect shown on each snowman, by its id.
        /// </summary>
        public Dictionary<int, Transform> snowVfxDic = new Dictionary<int, Transform>();

        /// <summary>
        /// The snowman table's stages in order.
        /// </summary>
        public Cfgguildsnowman[] AllSnowmanRes
        {
            // Not cached; every read calls GetAll.
            get { return Cfgguildsnowman.GetAll(); }
        }

        public void RequestCheckSnowman(uint snowID)
        {
            Networker.Instance.SendMessage(new U2GS_Guild_SnowmanCheck_Request());
        }

        public void RequestDonateSnowmanResorce(uint id, uint snowmanID)
        {
            U2GS_Guild_SnowmanDonate_Request req = new U2GS_Guild_SnowmanDonate_Request();
            req.m_id = id;
            req.m_snowmanID = snowmanID;
            Networker.Instance.SendMessage(req);
        }

        public void ShowSnowManSubmitBtn(bool isShow, int snowID = 0)
        {
            // Does nothing while the resource panel is closed; snowID stays 0 when it is not
            // given.
            GuildActivityResourcePanel panel = UIManager.Instance.FindUISceneByType<GuildActivityResourcePanel>(false);
            if (panel != null)
            {
                panel.ShowSubmitBtn(isShow, snowID);
            }
        }

        private void OnNetMessage(GS2U_Guild_SnowmanAll_Sync msg)
        {
            allGuildSnowInfo = msg;
            // A separate snowman message is built from the full one, so guildSnowmanInfo and
            // UpdateSnowmanPanel read the same counts. The snowman resource list is shared by
            // reference, not copied.
            guildSnowmanInfo = new GS2U_Guild_SnowmanSnowman_Sync();
            guildSnowmanInfo.m_count = msg.m_count;
            guildSnowmanInfo.m_countMax = msg.m_countMax;
            guildSnowmanInfo.m_subState = msg.m_subState;
            guildSnowmanInfo.m_listResSnowman = msg.m_listResSnowman;
            // The sub state is taken as the stage number.
            guildSnowMaterialProcess = (int)msg.m_subState;
            guildSnowmanResorceOnPlayer = msg.m_listResPlayer;
            // The first full sync opens the panel; later ones refresh it in place.
            if (UIManager.Instance.FindUISceneByType<GuildActivityResourcePanel>(false) == null)
            {
                // The panel reads the snowman from here when it loads.
                GuildActivityResourcePanel.Open();
            }
            else
            {
                UpdateSnowmanPanel();
            }
        }

        private void OnNetMessage(GS2U_Guild_SnowmanSnowman_Sync msg)
        {
            guildSnowmanInfo = msg;
            guildSnowMaterialProcess = (int)msg.m_subState;
            // Copied into the full state only if one has already arrived. The player's materials
            // in it are left untouched.
            if (allGuildSnowInfo != null)
            {
                allGuildSnowInfo.m_count = msg.m_count;
                allGuildSnowInfo.m_countMax = msg.m_countMax;
                allGuildSnowInfo.m_subState = msg.m_subState;
                allGuildSnowInfo.m_listResSnowman = msg.m_listResSnowman;
            }
            UpdateSnowmanPanel();
        }

        private void OnNetMessage(GS2U_Guild_SnowmanPlayer_Sync msg)
        {
            // The player's list is stored in both places; the snowman counts are not touched.
            guildSnowmanResorceOnPlayer = msg.m_listResPlayer;
            if (allGuildSnowInfo != null)
            {
                allGuildSnowInfo.m_listResPlayer = msg.m_listResPlayer;
            }
            UpdateSnowmanPanel();
        }

        /// <summary>
        /// The materials left over are turned into the stage's extra award.
        /// </summary>
        private void OnNetMessage(GS2U_Guild_SnowmanExtraRes_Sync msg)
        {
            // m_count is handed to the result panel as it opens; nothing is stored.
            GuildActivityStageResultPanel.Open((int)msg.m_count);
        }

        private void OnNetMessage(GS2U_Guild_SnowmanSettle_Sync msg)
        {
            // The ranking is stored before the rank panel opens.
            guildSnowmanRank = msg;
            GuildActivityRankPanel.Open();
        }

        private void UpdateSnowmanPanel()
        {
            GuildActivityResourcePanel panel = UIManager.Instance.FindUISceneByType<GuildActivityResourcePanel>(false);
            // Both guards are needed: with no panel, or no snowman state yet, nothing happens. The
            // maximum goes first, then the current count; for example, m_countMax 50 and m_count
            // 30 give InitResorce(50, 30).
            if (panel != null && guildSnowmanInfo != null)
            {
                panel.InitResorce((int)guildSnowmanInfo.m_countMax, (int)guildSnowmanInfo.m_count);
                panel.InitSnowProcess();
            }
        }
        #endregion
    }
}
