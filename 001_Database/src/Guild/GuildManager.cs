/*
 * Holds the client's view of the player's own guild, its member and applicant lists, and the paged
 * guild list, all fed by the messages bound in Initialize, and keeps the open guild panels in step
 * with them. Initialize must run before messages can reach the handlers. It binds every
 * OnNetMessage overload, including the activity ones, and Uninitialize disposes those bindings and
 * clears the data. GS2U_OpenGuildForm is the pivot: guild 0 wipes all state and closes the guild
 * panels, while a form for the player's own guild refills the fields and, after a join, opens the
 * guild view. The red point queries read guildID, selfGuildLevel and the counts these handlers
 * keep.
 */
using System.Collections.Generic;
using Common;
using Database;
using Network;
using Network.Messages;

namespace Guild
{
    /// <summary>
    /// 公会的数据中间层: keeps what the guild messages tell (the own guild, its members, the
    /// requests to join, the guild list pages) and refreshes the open guild panels from it.
    /// </summary>
    public partial class GuildManager : Singleton<GuildManager>
    {
        /// <summary>
        /// Created by Initialize and disposed by Uninitialize; it is set to null there, so a second
        /// Uninitialize skips the dispose.
        /// </summary>
        private NetMessageReg m_msgReg;

        #region 本公会
        /// <summary>
        /// A value of 0 means the player has no guild; most checks and handlers test it first.
        /// </summary>
        public ulong guildID = 0;
        public string guildName = string.Empty;
        public int guildLevel = 0;
        public byte denoter = 0;
        public uint fightForce = 0;
        public uint memberNumber = 0;
        public uint maxMemberNumber = 0;
        public uint resource = 0;
        public uint liveness = 0;
        public string notice = string.Empty;
        public uint selfContribute = 0;
        /// <summary>
        /// The player's title in the guild (GuildTittle: 1 member, 2 administrator, 3 second
        /// patriarch, 9 patriarch).
        /// </summary>
        public int selfGuildLevel = 0;
        /// <summary>
        /// Always set to the same value as selfGuildLevel wherever either one changes.
        /// </summary>
        public int guildTitle = 0;
        /// <summary>
        /// Seconds until the player may recruit again.
        /// </summary>
        public uint recruitCD = 0;
        /// <summary>
        /// The number of pending applications. It follows listGuildApplyMemberInfo.Count whenever
        /// that list changes, and is otherwise taken from the guild form.
        /// </summary>
        public uint requestJoinNum = 0;
        #endregion

        #region 列表
        public List<GuildInfo> listGuildInfo = new List<GuildInfo>();
        /// <summary>
        /// Pages count from 1 and go back to 1 whenever the list is reset.
        /// </summary>
        public uint listGuildInfoCurrPage = 1;
        public uint listGuildInfoMaxPage = 1;

        public List<GuildMemberInfo> listGuildMemberInfo = new List<GuildMemberInfo>();
        public uint listGuildMemberInfoCurrPage = 1;
        public uint listGuildMemberInfoMaxPage = 1;
        /// <summary>
        /// Set when the leadership passed to another member, until the member list is shown again.
        /// </summary>
        public bool isChangeLeader = false;

        /// <summary>
        /// Replaced as a whole by each applicant answer; RemoveApplyMember and ClearApplyMember
        /// edit it locally.
        /// </summary>
        public List<GuildApplyMemberInfo> listGuildApplyMemberInfo = new List<GuildApplyMemberInfo>();
        #endregion

        public override void Initialize()
        {
            // base.Initialize runs first. Every message the manager handles must be bound here, or
            // its OnNetMessage overload never runs.
            base.Initialize();
            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_GuildList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OpenGuildForm>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestJoinGuild_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OneKeyRecruit_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RefreshGuildProp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestLookMemberList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestJoinGuildList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GivePower>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ChangeNotice>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ChangeDenoter>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Upgrade_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildBattleApply>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_ExchangeAll_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_Exchange_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_GodBless_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_GodBless_Schedule_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_GodBless_Schedule_Reward_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_OpenSupplication_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_Supplicate_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_SupplicateGive_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_SupplicateGive_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildLoopTask_OpenUI_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildLoopTask_Give_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildLoopTask_MyGet_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildLoopTask_History_Ack>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_SnowmanAll_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_SnowmanSnowman_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_SnowmanPlayer_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_SnowmanExtraRes_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Guild_SnowmanSettle_Sync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Recruit>(OnNetMessage),
                NetMessageReg.Bind<SyncRideItem>(OnNetMessage),
                NetMessageReg.Bind<SyncRideInfo>(OnNetMessage),
                NetMessageReg.Bind<DeleteRide>(OnNetMessage),
                NetMessageReg.Bind<SyncPlayerInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OccupyOwnerChange>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildBattleResult>(OnNetMessage));
        }

        public override void Uninitialize()
        {
            // The bindings are dropped before the data is cleared, so no late message refills what
            // UninitializeData resets.
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            UninitializeData();
            base.Uninitialize();
        }

        /// <summary>
        /// Forgets everything of the last role (on leaving the game world).
        /// </summary>
        public void UninitializeData()
        {
            // Each field returns to its declared starting value. Lists are cleared rather than
            // replaced, so anything holding the same list sees it empty.
            guildID = 0;
            guildName = string.Empty;
            guildLevel = 0;
            denoter = 0;
            fightForce = 0;
            memberNumber = 0;
            maxMemberNumber = 0;
            resource = 0;
            liveness = 0;
            notice = string.Empty;
            selfContribute = 0;
            selfGuildLevel = 0;
            guildTitle = 0;
            recruitCD = 0;
            requestJoinNum = 0;
            listGuildInfo.Clear();
            listGuildInfoCurrPage = 1;
            listGuildInfoMaxPage = 1;
            listGuildMemberInfo.Clear();
            listGuildMemberInfoCurrPage = 1;
            listGuildMemberInfoMaxPage = 1;
            listGuildApplyMemberInfo.Clear();
            isChangeLeader = false;
            guildBattleInfo = null;
            isBattleMatchOver = false;
            isShowEnterTipRequest = false;
            isInFacilitiesMap = false;
            guildExchangeInfo.Clear();
            godBlessSchedule = null;
            supplicationDatas.Clear();
            supplicationDatasExceptMe.Clear();
            mySelfData = null;
            supplicationHistory.Clear();
            supplicationNames.Clear();
            loopTask_GetList.Clear();
            myLoopTask_Get = null;
            loopTaskGetHistory.Clear();
            loopTaskGetNameHistory.Clear();
            allGuildSnowInfo = null;
            guildSnowmanInfo = null;
            guildSnowMaterialProcess = 0;
            guildSnowmanResorceOnPlayer = null;
            guildSnowmanRank = null;
            snowVfxDic.Clear();
            recruitList.Clear();
            recruitRoleID = 0;
            recruitRoleName = string.Empty;
            recruitGuildInfo = null;
            rideSetInfo.Clear();
            NpcAndFacilities.Clear();
            rideItems.Clear();
            snowNpcIDs.Clear();
            guildCollectFlagInfo = null;
        }

        #region 成员
        public GuildMemberInfo GetGuildMemberInfo(ulong roleID)
        {
            // Only the pages already loaded are searched, so a member on a page not yet loaded
            // gives null.
            return listGuildMemberInfo.Find(m => m.m_roleID == roleID);
        }

        public void RemoveMember(ulong roleID)
        {
            // memberNumber drops by one only if an entry was removed and it is above 0, so it
            // never wraps below zero. Removing several entries with the same id still counts as
            // one.
            if (listGuildMemberInfo.RemoveAll(m => m.m_roleID == roleID) > 0 && memberNumber > 0)
            {
                memberNumber--;
            }
        }

        /// <summary>
        /// Both characters (by their codes) are members of the player's guild.
        /// </summary>
        public bool IsInSameGuild(ulong code1, ulong code2)
        {
            if (guildID == 0)
            {
                return false;
            }
            // Role codes are compared, not role ids, and only against loaded members; with no
            // guild the result is false. Passing the same code twice asks whether that one
            // character is a member.
            return listGuildMemberInfo.Exists(m => m.m_roleCode == code1) && listGuildMemberInfo.Exists(m => m.m_roleCode == code2);
        }
        #endregion

        #region 申请
        public void RemoveApplyMember(ulong roleID)
        {
            listGuildApplyMemberInfo.RemoveAll(m => m.m_roleID == roleID);
            // requestJoinNum follows the list's count, and the Guild red point is then
            // re-evaluated through HasApply.
            requestJoinNum = (uint)listGuildApplyMemberInfo.Count;
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Guild);
        }

        public void ClearApplyMember()
        {
            listGuildApplyMemberInfo.Clear();
            requestJoinNum = 0;
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Guild);
        }

        public List<ulong> GetApplyMemberIds()
        {
            // A new list is returned on each call, so callers may change it without touching the
            // applicants.
            return listGuildApplyMemberInfo.ConvertAll(m => m.m_roleID);
        }

        /// <summary>
        /// Red point: someone asks to join and the player may let them in.
        /// </summary>
        public bool HasApply()
        {
            // Only SecondPatriarch and the titles whose value is higher see this red point, and
            // only while requestJoinNum is above 0.
            return guildID != 0 && selfGuildLevel >= (int)GuildTittle.SecondPatriarch && requestJoinNum > 0;
        }

        /// <summary>
        /// Red point: the guild can be upgraded (by the patriarchs, with the liveness and the
        /// resources the current level asks).
        /// </summary>
        public bool GuildUpgrade()
        {
            // There are three gates: a guild, a title of at least SecondPatriarch, and a next
            // level in Cfgguild, so a guild at the top level never shows the red point. The needs
            // come from the current level's row; for example, at level 2 both rows 2 and 3 must
            // exist, and liveness and resource must reach row 2's need_liv and need_res.
            if (guildID == 0 || selfGuildLevel < (int)GuildTittle.SecondPatriarch || Cfgguild.Get(guildLevel + 1) == null)
            {
                return false;
            }
            Cfgguild cfg = Cfgguild.Get(guildLevel);
            return cfg != null && liveness >= cfg.need_liv && resource >= cfg.need_res;
        }
        #endregion

        #region 消息
        private void OnNetMessage(GS2U_GuildList msg)
        {
            // The first page starts the list again; later pages are appended as the view scrolls.
            if (msg.m_nowPage <= 1)
            {
                listGuildInfo.Clear();
            }
            if (msg.m_guildInfoList != null)
            {
                listGuildInfo.AddRange(msg.m_guildInfoList);
            }
            // The page numbers are stored as sent, and an m_nowPage of 0 also counted as a first
            // page in the clear above.
            listGuildInfoCurrPage = msg.m_nowPage;
            listGuildInfoMaxPage = msg.m_maxPage;

            // Whichever list panels are open are refreshed.
            ApplyGuildPanel applyPanel = UIManager.Instance.FindUISceneByType<ApplyGuildPanel>(false);
            if (applyPanel != null)
            {
                applyPanel.UpdateUI();
            }
            OtherGuildPanel otherPanel = UIManager.Instance.FindUISceneByType<OtherGuildPanel>(false);
            if (otherPanel != null)
            {
                otherPanel.UpdateUI();
            }
            // The list was asked for to be shown: a player with no guild sees the guilds to apply
            // to, a member the other guilds.
            if (applyPanel == null && otherPanel == null)
            {
                if (guildID == 0)
                {
                    ApplyGuildPanel.Open();
                }
                else
                {
                    OtherGuildPanel.Open();
                }
            }
        }

        private void OnNetMessage(GS2U_OpenGuildForm msg)
        {
            // Another guild's form (no title of the player's in it) is the detail of a listed guild.
            if (msg.m_guildID != 0 && msg.m_guildID != guildID && msg.m_selfGuildLevel == 0)
            {
                // Only the top part of the list panels changes; none of the player's own guild
                // state is touched.
                ApplyGuildPanel applyPanel = UIManager.Instance.FindUISceneByType<ApplyGuildPanel>(false);
                if (applyPanel != null)
                {
                    applyPanel.UpdateTopUI(msg);
                }
                OtherGuildPanel otherPanel = UIManager.Instance.FindUISceneByType<OtherGuildPanel>(false);
                if (otherPanel != null)
                {
                    otherPanel.UpdateTopUI(msg);
                }
                return;
            }
            // Guild 0: the player left the guild, was removed or the guild was disbanded.
            if (msg.m_guildID == 0)
            {
                // Checked before UninitializeData resets guildID, so the red points are marked
                // only when a guild was actually lost.
                bool hadGuild = guildID != 0;
                UninitializeData();
                MyGuildApplyPanel applications = UIManager.Instance.FindUISceneByType<MyGuildApplyPanel>(false);
                if (applications != null)
                {
                    UIManager.Instance.CloseScene(applications, true);
                }
                MyGuildMemberPanel.Close();
                MyGuildPanel.Close();
                if (hadGuild)
                {
                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Guild, RedPointType.GuildUpgrade);
                }
                return;
            }
            // Read before guildID is overwritten: true only when the player had no guild before
            // this form.
            bool joined = guildID == 0;
            guildID = msg.m_guildID;
            guildName = msg.m_guildName;
            guildLevel = msg.m_guildLevel;
            fightForce = msg.m_fightForce;
            memberNumber = msg.m_memberNumber;
            maxMemberNumber = msg.m_maxMemberNumber;
            resource = msg.m_resource;
            liveness = msg.m_liveness;
            notice = msg.m_notice;
            denoter = msg.m_denoter;
            requestJoinNum = msg.m_requestJoinNum;
            selfContribute = msg.m_selfContribute;
            selfGuildLevel = msg.m_selfGuildLevel;
            guildTitle = msg.m_selfGuildLevel;
            recruitCD = msg.m_cd;
            // Marked after the fields are set, because both red points read them.
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Guild, RedPointType.GuildUpgrade);
            RefreshMyGuild();
            // A guild just created or joined from the guild lists: the lists and the creation close,
            // the guild shows. (The guild a player has at world entry opens nothing.)
            CreateGuildPanel create = UIManager.Instance.FindUISceneByType<CreateGuildPanel>(false);
            ApplyGuildPanel listPanel = UIManager.Instance.FindUISceneByType<ApplyGuildPanel>(false);
            OtherGuildPanel othersPanel = UIManager.Instance.FindUISceneByType<OtherGuildPanel>(false);
            if (joined && (create != null || listPanel != null || othersPanel != null))
            {
                if (create != null)
                {
                    UIManager.Instance.CloseScene(create);
                }
                if (listPanel != null)
                {
                    UIManager.Instance.CloseScene(listPanel);
                }
                if (othersPanel != null)
                {
                    UIManager.Instance.CloseScene(othersPanel);
                }
                MyGuildPanel.Open();
            }
        }

        private void OnNetMessage(GS2U_RequestJoinGuild_Ack msg)
        {
            // The application is marked on the listed guild; one made before to another guild is withdrawn.
            for (int i = 0; i < listGuildInfo.Count; i++)
            {
                // Only listed guilds are touched: m_isRequest 1 marks the application and 0 clears
                // it. If both ids name the same guild, the first branch wins.
                if (listGuildInfo[i].m_guildID == msg.m_guildID)
                {
                    listGuildInfo[i].m_isRequest = 1;
                }
                else if (listGuildInfo[i].m_guildID == msg.m_cancelID)
                {
                    listGuildInfo[i].m_isRequest = 0;
                }
            }
            ApplyGuildPanel applyPanel = UIManager.Instance.FindUISceneByType<ApplyGuildPanel>(false);
            if (applyPanel != null)
            {
                // The panels get both ids so they can patch the two rows.
                applyPanel.UpdateGuildList(msg.m_guildID, msg.m_cancelID);
            }
            OtherGuildPanel otherPanel = UIManager.Instance.FindUISceneByType<OtherGuildPanel>(false);
            if (otherPanel != null)
            {
                otherPanel.UpdateGuildList(msg.m_guildID, msg.m_cancelID);
            }
        }

        private void OnNetMessage(GS2U_OneKeyRecruit_Ack msg)
        {
            // The cooldown is stored whatever m_ret is; only 0 shows the success prompt.
            recruitCD = msg.m_cd;
            if (msg.m_ret == 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.guild_recruit_success), null, null, 0, MsgPriority.Low, true, true);
            }
        }

        private void OnNetMessage(GS2U_RefreshGuildProp msg)
        {
            // Properties sent for another guild are ignored.
            if (msg.m_guildID != guildID)
            {
                return;
            }
            resource = msg.m_resource;
            liveness = msg.m_liveness;
            selfContribute = msg.m_selfContribute;
            // GuildUpgrade reads liveness and resource, so its red point is marked after they
            // change.
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.GuildUpgrade);
            RefreshMyGuild();
            MyGuildMemberPanel members = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (members != null)
            {
                members.UpdateTopUI();
            }
            GuildShopPanel shop = UIManager.Instance.FindUISceneByType<GuildShopPanel>(false);
            if (shop != null)
            {
                shop.UpdateContribute();
            }
        }

        private void OnNetMessage(GS2U_RequestLookMemberList msg)
        {
            // Page 1 or lower restarts the member list; later pages are merged in.
            if (msg.m_nowPage <= 1)
            {
                listGuildMemberInfo.Clear();
            }
            if (msg.m_memberList != null)
            {
                for (int i = 0; i < msg.m_memberList.Count; i++)
                {
                    // A member already listed (sent again on a later page) is replaced in place.
                    int index = listGuildMemberInfo.FindIndex(m => m.m_roleID == msg.m_memberList[i].m_roleID);
                    if (index >= 0)
                    {
                        listGuildMemberInfo[index] = msg.m_memberList[i];
                    }
                    else
                    {
                        listGuildMemberInfo.Add(msg.m_memberList[i]);
                    }
                }
            }
            // The page numbers are stored as sent.
            listGuildMemberInfoCurrPage = msg.m_nowPage;
            listGuildMemberInfoMaxPage = msg.m_maxPage;

            MyGuildMemberPanel panel = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (panel != null)
            {
                panel.UpdateUI();
            }
        }

        private void OnNetMessage(GS2U_RequestJoinGuildList msg)
        {
            // The applicant list is replaced as a whole, and requestJoinNum then follows its count
            // rather than the form's number.
            listGuildApplyMemberInfo.Clear();
            if (msg.m_requestList != null)
            {
                listGuildApplyMemberInfo.AddRange(msg.m_requestList);
            }
            requestJoinNum = (uint)listGuildApplyMemberInfo.Count;
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Guild);

            MyGuildApplyPanel panel = UIManager.Instance.FindUISceneByType<MyGuildApplyPanel>(false);
            if (panel != null)
            {
                panel.UpdateUI();
            }
        }

        private void OnNetMessage(GS2U_GivePower msg)
        {
            // The listed member, if that member's page is loaded, gets the new title.
            GuildMemberInfo member = GetGuildMemberInfo(msg.m_targetRoleID);
            if (member != null)
            {
                member.m_roleGuildLevel = msg.m_guileLevel;
            }
            // If the target is the player, both title fields take the new title. Otherwise a
            // Patriarch title given to someone else moves the player to Members and sets
            // isChangeLeader.
            if (msg.m_targetRoleID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
            {
                selfGuildLevel = msg.m_guileLevel;
                guildTitle = msg.m_guileLevel;
            }
            else if (msg.m_guileLevel == (int)GuildTittle.Patriarch)
            {
                // The leadership went to another member: the player steps down to a member.
                isChangeLeader = true;
                selfGuildLevel = (int)GuildTittle.Members;
                guildTitle = (int)GuildTittle.Members;
            }

            MyGuildMemberPanel panel = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>(false);
            if (panel != null)
            {
                // The panel is given the target's id to update that row.
                panel.UpdateUI(msg.m_targetRoleID);
            }
        }

        private void OnNetMessage(GS2U_ChangeNotice msg)
        {
            // The notice is taken without the guild id check the denoter and upgrade handlers
            // make.
            notice = msg.m_guildNotice;
            RefreshMyGuild();
        }

        private void OnNetMessage(GS2U_ChangeDenoter msg)
        {
            if (msg.m_guildID == guildID)
            {
                denoter = msg.m_denoter;
                RefreshMyGuild();
            }
        }

        private void OnNetMessage(GS2U_Upgrade_Ack msg)
        {
            if (msg.m_guildID == guildID)
            {
                // After the level changes, the GuildUpgrade red point compares against the new
                // level's Cfgguild row.
                guildLevel = (int)msg.m_level;
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.GuildUpgrade);
                RefreshMyGuild();
            }
        }

        private void RefreshMyGuild()
        {
            // Every change to the player's guild fields ends here; with the guild panel closed,
            // nothing is refreshed.
            MyGuildPanel panel = UIManager.Instance.FindUISceneByType<MyGuildPanel>(false);
            if (panel != null)
            {
                panel.UpdateUI();
            }
        }
        #endregion
    }
}
