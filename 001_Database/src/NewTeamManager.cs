/*
 * Keeps the client's copy of the local player's team, updates it from team messages sent by the
 * server, and pushes each change to whichever team-related panels are open at that moment.
 * Initialize binds one handler per incoming message type and caches localized labels, and
 * Uninitialize disposes that binding, so the handlers run only between those two calls. The cached
 * myTeamInfo roster is the shared state. Full team info replaces it, member join, leave, base
 * update and extra-info messages edit it in place, and a team reset sets it to null. The request
 * methods build outgoing messages and send them through Networker, while helpers such as IsLeader,
 * IsTeamMember, IsInSameMap and GetMemberInfo answer questions from the cached roster.
 */
using System.Collections.Generic;
using Common;
using Daily;
using Database;
using HUDSys;
using Locale;
using Network;
using UnityEngine;

public class NewTeamManager : Singleton<NewTeamManager>
{
    /// <summary>
    /// Signature of the listener that receives the whole cached roster after one member's extra
    /// info has been applied to it.
    /// </summary>
    public delegate void TeamInfoChanged(
        List<Network.Messages.TeamMemberInfo> teamInfos
    );

    /// <summary>
    /// Cached team as last received, or null when the player has no team. Handlers change its
    /// roster list in place, and SortTeamInfo moves the leader to index 0 each time it runs, so
    /// panels read the leader first.
    /// </summary>
    public Network.Messages.GS2U_MyTeamInfo myTeamInfo = null;

    /// <summary>
    /// Map IDs used for quick matching. They are cleared by full team info, by a reset and by
    /// ClearData, and resent by the retry button of the quick-match dialog when the list is not
    /// empty.
    /// </summary>
    public List<ushort> quickMatchMapID = new List<ushort>();
    /// <summary>
    /// Pending invitations. The invite handler keeps at most one per inviter and orders them newest
    /// first.
    /// </summary>
    public List<InviteInfo> invites = new List<InviteInfo>();
    /// <summary>
    /// Results of role queries, keyed by query type. A new answer for a type replaces the earlier
    /// list for that type.
    /// </summary>
    public Dictionary<int, List<Network.Messages.OnlineMemberSnapshot>> serchPlayers = new Dictionary<int, List<Network.Messages.OnlineMemberSnapshot>>();

    /// <summary>
    /// Becomes true only when a quick-match ack with result 2 arrives while the team hall is open.
    /// Other match results, full or updated team info, and ClearData set it back to false.
    /// </summary>
    public bool isInMatch = false;
    /// <summary>
    /// Starts false. The full-info and reset handlers set it to true, so full team info that
    /// arrives while it is false does not open a closed team panel, but later team info does.
    /// </summary>
    public bool needOpenTeamPanel = false;
    public float sysRecruitStartTime = 0.0f;
    public float guildRecruitStartTime = 0.0f;

    public const int MaxTeamMemberCount = 4;
    /// <summary>
    /// Copy map of the team, taken from full team info and from base updates that change the map.
    /// </summary>
    public int lastMapID = 0;

    /// <summary>
    /// Read only by the reset handler. A dissolved team opens the team hall only when this is set.
    /// </summary>
    public bool isExitTeamFromTeamPanel = false;

    /// <summary>
    /// Server ID of the local player's own roster entry. It is refreshed when that entry arrives in
    /// full team info, in a join, or in an extra-info update.
    /// </summary>
    public uint mServerID = 0;

    public const string NoticeLeaderFlag = "NoticeLeader_";

    /// <summary>
    /// Optional listener. Only the extra-info handler invokes it, after a roster entry has matched
    /// and been updated.
    /// </summary>
    public TeamInfoChanged OnTeamInfoChanged = null;

    /// <summary>
    /// Holds the message-handler binding. Disposing it removes every handler at once.
    /// </summary>
    NetMessageReg m_msgReg = null;
    /// <summary>
    /// Guards Initialize and Uninitialize so each does its work only once per cycle.
    /// </summary>
    bool m_isInit = false;

    /// <summary>
    /// Localized labels read once in Initialize and returned by CopyTypeStr. They stay empty
    /// strings until Initialize has run.
    /// </summary>
    string copyHero = "";
    string copyChallenge = "";
    string leisureActivities = "";
    string competitiveActivities = "";
    string copyGod = "";
    string copyDefence = "";
    string slimeSecret = "";
    string copyDrama = "";
    string date = "";

    /// <summary>
    /// Because of the m_isInit guard, calling this again neither binds the handlers a second time
    /// nor reloads the texts.
    /// </summary>
    public override void Initialize()
    {
        if (!m_isInit)
        {
            RegistMsg();
            m_isInit = true;

            copyHero = Locale.TextManager.GetText_S(Locale.TextDef.UI_copy_hero);
            copyChallenge =
                Locale.TextManager.GetText_S(Locale.TextDef.UI_copy_challenge);
            copyDrama = Locale.TextManager.GetText_S(Locale.TextDef.UI_copy_drama);

            leisureActivities =
                Locale.TextManager.GetText_S(Locale.TextDef.team_string_26);
            competitiveActivities =
                Locale.TextManager.GetText_S(Locale.TextDef.team_string_27);
            copyGod =
                Locale.TextManager.GetText_S(Locale.TextDef.team_string_40);
            copyDefence =
                Locale.TextManager.GetText_S(Locale.TextDef.team_string_41);
            slimeSecret =
                Locale.TextManager.GetText_S(Locale.TextDef.team_string_46);
            date =
                Locale.TextManager.GetText_S(Locale.TextDef.team_string_52);
        }
    }

    /// <summary>
    /// Only removes the handlers. The cached team data stays until ClearData is called.
    /// </summary>
    public override void Uninitialize()
    {
        if (m_isInit)
        {
            UnRegistMsg();
            m_isInit = false;
        }
    }


    /// <summary>
    /// Each Bind picks the OnNetMessage overload whose parameter type matches the generic message
    /// type, so every message type reaches its own handler below.
    /// </summary>
    void RegistMsg()
    {
        m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType,
            NetMessageHandler>[] {
                NetMessageReg.Bind<Network.Messages.GS2U_MyTeamInfo>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_InviteUJoinTeam>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_TeammateStartCopymapAck>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_QueryTeamListAck>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_TeamReset>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_TeammateLeave>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_UpdateTeamInfo>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_QuickTeamMatchAck>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_QueryRoleListAck>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_UpdateMemberExInfo>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_NewMemberJoin>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_TeamLeaderStartCopymap>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_ReceiveNotice>(OnNetMessage),
                NetMessageReg.Bind<Network.Messages.GS2U_QueryTeamListThisLineAck>(OnNetMessage),
            });

    }

    /// <summary>
    /// Safe to call twice. After the first call m_msgReg is null and the dispose step is skipped.
    /// </summary>
    void UnRegistMsg()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }
        m_msgReg = null;
    }

    /// <summary>
    /// Resets every cached team field and hides the invite badge on the main panel. The handlers
    /// stay bound and the localized labels are kept.
    /// </summary>
    public void ClearData()
    {
        myTeamInfo = null;
        quickMatchMapID.Clear();
        invites.Clear();
        serchPlayers.Clear();

        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
        if (mainPanel)
        {
            mainPanel.ShowTeamInvite(false, 0);
        }

        isInMatch = false;
        needOpenTeamPanel = false;
        sysRecruitStartTime = 0.0f;
        guildRecruitStartTime = 0.0f;
        lastMapID = 0;
        isExitTeamFromTeamPanel = false;

        mServerID = 0;
    }

    /// <summary>
    /// Replaces the cached team with a full snapshot from the server and refreshes every team view
    /// that depends on it.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_MyTeamInfo msg)
    {
        // Match state, invites, the invite badge and the quick-match maps are reset before the
        // null checks. An empty or partial message therefore still clears them, while the previous
        // myTeamInfo stays in place.
        isInMatch = false;

        invites.Clear();

        MainPanel mainPanel0 = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
        if (mainPanel0)
        {
            mainPanel0.ShowTeamInvite(false, 0);
        }

        quickMatchMapID.Clear();

        if (msg == null)
        {
            return;
        }

        if (msg.m_base == null)
        {
            return;
        }

        if (msg.m_infos == null)
        {
            return;
        }

        lastMapID = msg.m_base.m_copyMapID;

        // The leader is moved to index 0 before the message is cached, so every panel opened or
        // refreshed below sees the leader first.
        SortTeamInfo(msg.m_base.m_leaderID, msg.m_infos);

        myTeamInfo = msg;

        if (msg.m_infos != null)
        {
            // Looks for the local player's entry to record its server ID. If the entry is not in
            // the roster, mServerID keeps its earlier value.
            ulong roleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            for (int i = 0; i < msg.m_infos.Count; i++)
            {
                if (roleID == msg.m_infos[i].m_playerID)
                {
                    mServerID = msg.m_infos[i].m_serverID;
                    break;
                }
            }
        }

        // The team hall is closed because the player now has a team.
        if (Common.UIManager.Instance.FindUISceneByType<NewTeamHallPanel>(false))
        {
            NewTeamHallPanel.Close();
        }

        // An open team panel rebuilds itself from the new data. A closed one opens only when
        // needOpenTeamPanel is already true, showing the team's copy map.
        NewTeamPanel teamPanel = Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);
        if (teamPanel)
        {
            teamPanel.Init();
        }
        else if (needOpenTeamPanel)
        {
            NewTeamPanel.Open(true, msg.m_base.m_copyMapID);
        }

        // The flag is set after the check above, so the panel is not opened by the message that
        // first finds the flag false, only by later ones.
        if (!needOpenTeamPanel)
        {
            needOpenTeamPanel = true;
        }

        // Uses the default updateHead of true, so the progress panels also refresh member heads.
        UpdateTeamFasterPanel(msg);

        HUDManager.GetInstance.TriggerRefrashHUDType();
    }

    /// <summary>
    /// Adds an invitation, created with the current server time, and updates the invite badge or
    /// the open invitation panel.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_InviteUJoinTeam msg)
    {
        if (msg == null)
        {
            return;
        }

        InviteInfo invite = new InviteInfo(GameTime.GetCurServeTime, msg);
        // An earlier invite from the same inviter is removed before the new one is added. For
        // example, A at time 10 and B at 20, followed by a new invite from A at 30, gives [A@30,
        // B@20].
        for (int i = 0; i < invites.Count; i++)
        {
            if (invites[i].info.m_inviterPlayerID == msg.m_inviterPlayerID)
            {
                invites.RemoveAt(i);
                break;
            }
        }
        invites.Add(invite);

        invites.Sort(SortInviteByTime);

        int count = invites != null ? invites.Count : 0;

        NewTeamInvitationPanel teamInvitationPanel
            = Common.UIManager.Instance.FindUISceneByType<NewTeamInvitationPanel>(false);

        // While the invitation panel is closed, the main panel badge shows the new count. While it
        // is open, the panel refreshes its own list instead.
        if (teamInvitationPanel == null)
        {
            MainPanel mainPanel =
                Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (mainPanel)
            {
                mainPanel.ShowTeamInvite(true, count);
            }
        }
        else
        {
            teamInvitationPanel.UpdateInvite();
        }
    }

    /// <summary>
    /// A zero m_isAgree means the player refused the copy start, and any other value means the
    /// player agreed.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_TeammateStartCopymapAck msg)
    {
        if (msg == null)
        {
            return;
        }

        if (msg.m_isAgree == 0)
        {
            NewTeamQuickStartPanel quickStartPanel
                = Common.UIManager.Instance.FindUISceneByType<NewTeamQuickStartPanel>(false);
            if (quickStartPanel)
            {
                NewTeamQuickStartPanel.Close();
            }

            // With no cached team, the team panel opens without a map and a Leave operation is
            // sent.
            if (myTeamInfo == null)
            {
                //自己拒绝了副本开始来到这，直接开队伍
                NewTeamPanel.Open(false, 0);
                Singleton<NewTeamManager>.Instance.RequestTeamOp((byte)Network.Messages.TeamOperateType.Leave, 0, 0);
            }
            else
            {
                //队友拒绝了副本开始
                if (msg.m_playerID != PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID)
                    && myTeamInfo.m_infos != null)
                {
                    for (int i = 0; i < myTeamInfo.m_infos.Count; i++)
                    {
                        if (myTeamInfo.m_infos[i].m_playerID == msg.m_playerID)
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(
                                MsgType.SystemPrompt,
                                string.Format(Locale.TextManager.GetText_S(Locale.TextDef.team_string_45), myTeamInfo.m_infos[i].m_playerName),
                                null, null, 0, MsgPriority.Low, true, true
                                );
                            break;
                        }
                    }
                }

                //队伍状态恢复
                NewTeamPanel.Open(true, 0);
            }
        }
        else
        {
            // Each agreement marks that player's head icon in an open quick-start panel. If the
            // panel is closed, nothing happens.
            NewTeamQuickStartPanel quickStartPanel
                = Common.UIManager.Instance.FindUISceneByType<NewTeamQuickStartPanel>(false);
            if (quickStartPanel)
            {
                quickStartPanel.UpdateHeadIconState(msg.m_playerID);
            }
        }
    }

    /// <summary>
    /// Shows the teams returned for a team-list query in the team hall.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_QueryTeamListAck msg)
    {
        NewTeamHallPanel teamHallPanel =
            Common.UIManager.Instance.FindUISceneByType<NewTeamHallPanel>(false);
        if (teamHallPanel)
        {
            // The loading indicator is hidden before the null check, so it stops even when the
            // reply is empty.
            teamHallPanel.ShowLoading(false);
        }

        if (msg == null)
        {
            return;
        }

        if (msg.m_teamSnapshot != null)
        {
            // Each returned team's member list is reordered so its leader comes first before the
            // hall displays it.
            for (int i = 0; i < msg.m_teamSnapshot.Count; ++i)
            {
                SortHallTeamInfo(
                    msg.m_teamSnapshot[i].m_base.m_leaderID,
                    msg.m_teamSnapshot[i].m_members);
            }
        }

        if (teamHallPanel)
        {
            // On its first fill the hall uses its delayed update path. Later replies update it
            // immediately.
            if (teamHallPanel.IsFirst)
            {
                teamHallPanel.DelayUpdateTeams(msg.m_teamSnapshot);
            }
            else
            {
                teamHallPanel.UpdateTeams(msg.m_teamSnapshot);
            }
        }
    }

    /// <summary>
    /// Drops the cached team and brings every team view back to its no-team state.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_TeamReset msg)
    {
        quickMatchMapID.Clear();
        myTeamInfo = null;

        if (Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>(false))
        {
            NewTeamPanel.Close();
        }

        // Passes null, so each open progress panel is told that there is no team.
        UpdateTeamFasterPanel(myTeamInfo);

        CopyPanel copyPanel
            = Common.UIManager.Instance.FindUISceneByType<CopyPanel>(false);
        if (copyPanel)
        {
            copyPanel.SetupSampleTeamState();
        }

        HUDManager.GetInstance.TriggerRefrashHUDType();

        MainPanel main = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();

        // The voice channel is switched to mute only when the main panel exists and the channel is
        // not already mute.
        if (main != null && Singleton<YMTalkManager>.Instance.CurChannel != YMTalkManager.TalkChannel.Mute_Channel)
            main.main_YMTalkFunc.UpdateChannel(YMTalkManager.TalkChannel.Mute_Channel);

        //解散队伍，直接打开组队大厅
        if (msg.m_reason == (int)Network.Messages.ResetTeamType.Dissolve
            || msg.m_reason == (int)Network.Messages.ResetTeamType.LateDissolve)
        {
            if (isExitTeamFromTeamPanel)
            {
                NewTeamHallPanel.Open(0);
            }
        }

        if (!needOpenTeamPanel)
        {
            needOpenTeamPanel = true;
        }
    }

    /// <summary>
    /// Removes one teammate from the cached roster and refreshes the team views.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_TeammateLeave msg)
    {
        if (msg == null)
        {
            return;
        }

        if (myTeamInfo == null)
        {
            return;
        }

        if (myTeamInfo.m_infos == null)
        {
            return;
        }

        // Removes the first entry with the teammate's ID. The remaining entries keep their order
        // and are not re-sorted.
        for (int i = 0; i < myTeamInfo.m_infos.Count; i++)
        {
            if (myTeamInfo.m_infos[i].m_playerID == msg.m_teammateID)
            {
                myTeamInfo.m_infos.RemoveAt(i);
                break;
            }
        }

        NewTeamPanel teamPanel =
            Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);
        // The player list is rebuilt only when someone other than the cached leader left. The
        // match state is refreshed in either case.
        if (msg.m_teammateID != myTeamInfo.m_base.m_leaderID && teamPanel)
        {
            teamPanel.UpdatePlayers(true);
        }

        if (teamPanel)
        {
            teamPanel.SetMatchState();
        }

        UpdateTeamFasterPanel(myTeamInfo);

        HUDManager.GetInstance.TriggerRefrashHUDType();
    }

    /// <summary>
    /// Replaces only the team's base part, such as the leader and the copy map. The roster list
    /// stays as it is.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_UpdateTeamInfo msg)
    {
        isInMatch = false;

        if (msg == null)
        {
            return;
        }

        if (myTeamInfo == null)
        {
            return;
        }

        // Both changes are found by comparing against the old base, so these comparisons must run
        // before the base is overwritten on the next line.
        bool isChangeLeader
             = (msg.m_base.m_leaderID != myTeamInfo.m_base.m_leaderID);
        bool isChangeMap =
            (msg.m_base.m_copyMapID != myTeamInfo.m_base.m_copyMapID);

        myTeamInfo.m_base = msg.m_base;

        // After a leader change, the new leader's entry is swapped to index 0.
        if (isChangeLeader)
        {
            SortTeamInfo(myTeamInfo.m_base.m_leaderID, myTeamInfo.m_infos);
        }

        NewTeamPanel teamPanel =
            Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);

        if (teamPanel)
        {
            if (isChangeLeader)
            {
                SortTeamInfo(myTeamInfo.m_base.m_leaderID, myTeamInfo.m_infos);
                teamPanel.UpdateChangeLeader();
            }
            else
            {
                teamPanel.UpdatePlayers(false);
            }

            // lastMapID follows a map change only while the team panel is open.
            if (isChangeMap)
            {
                lastMapID = msg.m_base.m_copyMapID;
                teamPanel.UpdateCurrentCopyLabel(msg.m_base.m_copyMapID);
            }

            teamPanel.SetMatchState();
        }

        // Passes updateHead as true explicitly, so member heads are refreshed too.
        UpdateTeamFasterPanel(myTeamInfo, true);
    }

    /// <summary>
    /// Handles the quick-match answer. Results 0 and 2 act only while the team hall is open, and
    /// result 1 always shows a retry dialog.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_QuickTeamMatchAck msg)
    {
        NewTeamHallPanel teamHallPanel =
            Common.UIManager.Instance.FindUISceneByType<NewTeamHallPanel>(false);

        if (msg.m_result == 0 && teamHallPanel)
        {
            isInMatch = false;
            teamHallPanel.UpdateMatchState(msg.m_startTime);
        }
        else if (msg.m_result == 1)
        {
            if (teamHallPanel)
            {
                isInMatch = false;
                teamHallPanel.UpdateMatchState(msg.m_startTime);
            }

            // The close button has no action of its own.
            ButtonInformation btn_close = new ButtonInformation();
            btn_close.buttonName = TextManager.GetText_S(TextDef.team_string_06);
            btn_close.buttonDelegate = (GameObject btn) =>
            {

            };

            ButtonInformation btn_ok = new ButtonInformation();
            btn_ok.buttonName = TextManager.GetText_S(TextDef.team_string_07);
            // The list is read when the button is clicked, not when the dialog is built, so it
            // resends whatever maps are stored at that moment. With no maps stored, a prompt is
            // shown instead.
            btn_ok.buttonDelegate = (GameObject btn) =>
             {
                 if (quickMatchMapID.Count > 0)
                 {
                     RequestQuickTeamMatch(quickMatchMapID);
                 }
                 else
                 {
                     Singleton<SinglePanelMgr>.Instance.MessagePanel(
                     MsgType.SystemPrompt,
                     TextManager.GetText_S(TextDef.team_string_03)
                     , null, null, 0,
                     MsgPriority.Low, true, true);
                 }
             };

            string mesg = TextManager.GetText_S(TextDef.team_string_08);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(
                MsgType.SystemMsg, mesg, btn_close, btn_ok, 0,
                MsgPriority.Low, true, true);
        }
        else if (msg.m_result == 2)
        {
            if (teamHallPanel)
            {
                isInMatch = true;
                teamHallPanel.UpdateMatchState(msg.m_startTime);
            }
        }
    }

    /// <summary>
    /// Stores the players returned for one query type and tells an open recommend panel which type
    /// changed.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_QueryRoleListAck msg)
    {
        if (msg == null)
        {
            return;
        }

        if (serchPlayers.ContainsKey(msg.m_queryType))
        {
            serchPlayers[msg.m_queryType] = msg.m_playerList;
        }
        else
        {
            serchPlayers.Add(msg.m_queryType, msg.m_playerList);
        }

        NewTeamRecommendPanel teamRecommendPanel
            = Common.UIManager.Instance.FindUISceneByType<NewTeamRecommendPanel>(false);
        if (teamRecommendPanel)
        {
            teamRecommendPanel.UpdateRoleList(msg.m_queryType);
        }
    }

    /// <summary>
    /// Copies the extra info onto the matching roster entry, then notifies the listener and the
    /// open panels.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_UpdateMemberExInfo msg)
    {
        if (msg == null)
        {
            return;
        }

        ulong selfId = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);

        if (myTeamInfo != null && myTeamInfo.m_infos != null)
        {
            for (int i = 0; i < myTeamInfo.m_infos.Count; i++)
            {
                if (myTeamInfo.m_infos[i].m_playerID == msg.m_infoEx.m_playerID)
                {
                    myTeamInfo.m_infos[i].m_actionPoint = msg.m_infoEx.m_actionPoint;
                    myTeamInfo.m_infos[i].m_mapInstanceID = msg.m_infoEx.m_mapInstanceID;
                    myTeamInfo.m_infos[i].m_mapID = msg.m_infoEx.m_mapID;
                    // The byte cast keeps only the low eight bits if the percentage ever exceeds
                    // 255.
                    myTeamInfo.m_infos[i].m_hpPercent = (byte)msg.m_infoEx.m_hpPercent;
                    myTeamInfo.m_infos[i].m_level = msg.m_infoEx.m_level;
                    myTeamInfo.m_infos[i].m_force = msg.m_infoEx.m_force;
                    myTeamInfo.m_infos[i].m_copyMapLeftCount = msg.m_infoEx.m_copyMapLeftCount;
                    myTeamInfo.m_infos[i].m_code = msg.m_infoEx.m_code;
                    myTeamInfo.m_infos[i].m_assistMapID = msg.m_infoEx.m_assistMapID;
                    myTeamInfo.m_infos[i].m_serverID = msg.m_infoEx.m_serverID;
                    if (myTeamInfo.m_infos[i].m_playerID == selfId)
                    {
                        mServerID = msg.m_infoEx.m_serverID;
                    }

                    // Runs only once an entry has matched. updateHead is false here, which makes
                    // this the only caller that skips the head refresh.
                    UpdateTeamFasterPanel(myTeamInfo, false);


                    if (OnTeamInfoChanged != null)
                    {
                        OnTeamInfoChanged(myTeamInfo.m_infos);
                    }

                    NewTeamPanel teamPanel
                        = Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);
                    if (teamPanel)
                    {
                        teamPanel.UpdatePlayers(false);
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adds a newly joined member and refreshes the team views.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_NewMemberJoin msg)
    {
        if (msg == null)
        {
            return;
        }

        if (msg.m_info == null)
        {
            return;
        }

        if (myTeamInfo != null && myTeamInfo.m_infos != null)
        {
            // When no team is cached, the member is not stored, but mServerID and the panels below
            // are still updated.
            myTeamInfo.m_infos.Add(msg.m_info);
        }

        if (msg.m_info.m_playerID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
        {
            mServerID = msg.m_info.m_serverID;
        }

        // The roster is sorted only when a team is cached.
        if (myTeamInfo != null && myTeamInfo.m_infos != null)
        {
            SortTeamInfo(myTeamInfo.m_base.m_leaderID, myTeamInfo.m_infos);
        }

        NewTeamPanel teamPanel =
            Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);

        if (teamPanel)
        {
            teamPanel.UpdatePlayers(true);
            teamPanel.SetMatchState();
        }

        // Passes myTeamInfo, which may be null here.
        UpdateTeamFasterPanel(myTeamInfo);

        HUDManager.GetInstance.TriggerRefrashHUDType();
    }

    /// <summary>
    /// The message content is not read. The quick-start panel opens only when the cached roster has
    /// more than one member.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_TeamLeaderStartCopymap msg)
    {
        if (myTeamInfo != null && myTeamInfo.m_infos != null
            && myTeamInfo.m_infos.Count > 1)
        {
            NewTeamQuickStartPanel.Open();
        }
    }

    void OnNetMessage(Network.Messages.GS2U_ReceiveNotice msg)
    {
        if (msg == null)
        {
            return;
        }

        // Only the leader sees the notice, and no second notice panel opens while one is already
        // shown.
        if (!IsLeader())
        {
            return;
        }

        if (Common.UIManager.Instance.FindUISceneByType<NoticeLeaderPanel>(false) == null)
        {
            NoticeLeaderPanel.Open(msg);
        }
    }

    /// <summary>
    /// Passes nearby teams to the team hall. The reply is ignored when the hall is not open.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_QueryTeamListThisLineAck msg)
    {
        if (msg == null)
        {
            return;
        }

        NewTeamHallPanel teamHallPanel =
            Common.UIManager.Instance.FindUISceneByType<NewTeamHallPanel>(false);
        if (teamHallPanel != null)
        {
            teamHallPanel.OpenNearbyPanel(msg.m_teamSnapshot);
        }
    }

    /// <summary>
    /// Sends a team operation with an operation type, a target ID and one parameter, each
    /// defaulting to 0. No local state changes here. Any result comes back through the handlers
    /// above.
    /// </summary>
    public void RequestTeamOp(byte type, ulong id = 0, ulong paraml = 0)
    {
        Network.Messages.U2GS_TeamOp msg = new Network.Messages.U2GS_TeamOp();
        msg.m_operateType = type;
        msg.m_operatedID = id;
        msg.m_param1 = paraml;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Sends a team-list query for the given map IDs. The reply is handled by the team-list
    /// handler.
    /// </summary>
    public void RequestQueryTeamList(List<int> m_mapIDList)
    {
        Network.Messages.U2GS_QueryTeamList msg = new Network.Messages.U2GS_QueryTeamList();
        msg.m_mapIDList = m_mapIDList;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Sends a quick-match request. The retry button passes quickMatchMapID here.
    /// </summary>
    public void RequestQuickTeamMatch(List<ushort> m_mapIDList)
    {
        Network.Messages.U2GS_QuickTeamMatch msg = new Network.Messages.U2GS_QuickTeamMatch();
        msg.m_mapList = m_mapIDList;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Answers an invitation by inviter ID. The invites list is not changed here.
    /// </summary>
    public void ReqeustAccetpInvite(byte m_isAgree, ulong m_inviterPlayerID)
    {
        Network.Messages.U2GS_AckInviteJoinTeam msg = new Network.Messages.U2GS_AckInviteJoinTeam();
        msg.m_isAgree = m_isAgree;
        msg.m_inviterPlayerID = m_inviterPlayerID;

        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// The query type sent here becomes the key used in serchPlayers when the answer arrives.
    /// </summary>
    public void RequestRoleList(int type)
    {
        Network.Messages.U2GS_QueryRoleList msg = new Network.Messages.U2GS_QueryRoleList();
        msg.m_queryType = type;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Sends a notice request that carries no fields.
    /// </summary>
    public void NoticeLeader()
    {
        Network.Messages.U2GS_NoticeLeader msg = new Network.Messages.U2GS_NoticeLeader();
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Any copy type not listed, including unknown values, returns the drama label. Before
    /// Initialize every label is an empty string.
    /// </summary>
    public string CopyTypeStr(int copyType)
    {
        switch (copyType)
        {
            case (int)TeamCopyType.Hero:
                return copyHero;
            case (int)TeamCopyType.Challenge:
                return copyChallenge;
            case (int)TeamCopyType.NormalDaily:
                return leisureActivities;
            case (int)TeamCopyType.AthleticDaily:
                return competitiveActivities;
            case (int)TeamCopyType.God:
                return copyGod;
            case (int)TeamCopyType.ElementalDefense:
                return copyDefence;
            case (int)TeamCopyType.SlimeSecret:
                return slimeSecret;
            case (int)TeamCopyType.Dates:
                return date;
            default:
                return copyDrama;
        }
    }

    /// <summary>
    /// Returns an empty string when the member list is null or no member matches the leader ID.
    /// </summary>
    public string GetLeaderName(Network.Messages.TeamSnapshot team)
    {
        string leaderName = "";
        if (team.m_members != null)
        {
            for (int i = 0; i < team.m_members.Count; i++)
            {
                if (team.m_members[i].m_playerID == team.m_base.m_leaderID)
                {
                    leaderName = team.m_members[i].m_playerName;
                    break;
                }
            }
        }

        return leaderName;
    }

    /// <summary>
    /// Swaps the leader's entry with index 0, which moves the former first entry into the leader's
    /// old slot. For example, [A, B, L, C] with leader L becomes [L, B, A, C]. An empty list, or a
    /// list without the leader, is left unchanged.
    /// </summary>
    public void SortTeamInfo(ulong leaderID, List<Network.Messages.TeamMemberInfo> infos)
    {
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].m_playerID == leaderID)
            {
                Network.Messages.TeamMemberInfo temp = infos[i];
                infos[i] = infos[0];
                infos[0] = temp;
            }
        }
    }

    /// <summary>
    /// Same swap for the member snapshots of teams shown in the hall.
    /// </summary>
    public void SortHallTeamInfo(ulong leaderID,
        List<Network.Messages.TeamMemberSnapshot> infos)
    {
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].m_playerID == leaderID)
            {
                Network.Messages.TeamMemberSnapshot temp = infos[i];
                infos[i] = infos[0];
                infos[0] = temp;
            }
        }
    }

    /// <summary>
    /// Compares the second invite's time with the first, so sorting puts the newest first. For
    /// example, times 10 and 30 sort as 30, then 10.
    /// </summary>
    public int SortInviteByTime(InviteInfo i_1, InviteInfo i_2)
    {
        return i_2.time.CompareTo(i_1.time);
    }

    /// <summary>
    /// False when there is no cached team or base, and true only when the cached leader ID equals
    /// the local role ID.
    /// </summary>
    public bool IsLeader()
    {
        return (myTeamInfo != null && myTeamInfo.m_base != null
            && myTeamInfo.m_base.m_leaderID
            == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
    }

    /// <summary>
    /// Forwards the team, or null after a reset, to each of the three progress-style panels that is
    /// open. updateHead is passed through unchanged.
    /// </summary>
    void UpdateTeamFasterPanel(Network.Messages.GS2U_MyTeamInfo msg, bool updateHead = true)
    {
        TeamFasterPanel teamFasterPanel
            = Common.UIManager.Instance.FindUISceneByType<TeamFasterPanel>(false);
        if (teamFasterPanel)
        {
            teamFasterPanel.SetTeamMember(msg, updateHead);
        }

        CopyProcessPanel copyProcessPanel
            = Common.UIManager.Instance.FindUISceneByType<CopyProcessPanel>(false);
        if (copyProcessPanel)
        {
            copyProcessPanel.SetTeamMember(msg, updateHead);
        }

        ActivityProcessPanel actProcessPanel
           = Common.UIManager.Instance.FindUISceneByType<ActivityProcessPanel>(false);
        if (actProcessPanel)
        {
            actProcessPanel.SetTeamMember(msg, updateHead);
        }
    }

    /// <summary>
    /// Accepts either a player ID or a member code, because an entry matches on either field.
    /// </summary>
    public bool IsTeamMember(ulong idORcode)
    {
        if (myTeamInfo != null && myTeamInfo.m_infos != null)
        {
            for (int i = 0; i < myTeamInfo.m_infos.Count; i++)
            {
                if (myTeamInfo.m_infos[i].m_playerID == idORcode
                    || myTeamInfo.m_infos[i].m_code == idORcode)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The local player always counts as being in the same map. Any other player matches only when
    /// both are in the cached roster with equal map ID and map instance ID, so with no team the
    /// result is false.
    /// </summary>
    public bool IsInSameMap(ulong id)
    {
        if (id == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
        {
            return true;
        }

        Network.Messages.TeamMemberInfo memberLhs = GetMemberInfo(PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
        Network.Messages.TeamMemberInfo memberRhs = GetMemberInfo(id);

        if (memberLhs != null && memberRhs != null
            && memberLhs.m_mapID == memberRhs.m_mapID
            && memberLhs.m_mapInstanceID == memberRhs.m_mapInstanceID)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the entry stored in the cached roster, or null when there is no team or no match.
    /// </summary>
    public Network.Messages.TeamMemberInfo GetMemberInfo(ulong id)
    {
        if (myTeamInfo != null && myTeamInfo.m_infos != null)
        {
            for (int i = 0; i < myTeamInfo.m_infos.Count; i++)
            {
                if (myTeamInfo.m_infos[i].m_playerID == id)
                {
                    return myTeamInfo.m_infos[i];
                }
            }
        }

        return null;
    }

    #region level copy

    /// 请求离队AND离开副本
    public void AskLeaveTeamToCopy(ulong mapID)
    {
        // Shows a confirmation dialog. Only the OK button sends the LeaveTeamToCopyMap operation,
        // with the map ID as its target ID.
        ButtonInformation btn_ok = new ButtonInformation();
        ButtonInformation btn_close = new ButtonInformation();

        btn_ok.buttonName = Singleton<Locale.TextManager>.Instance.GetText(
            Locale.TextDef.C_4);
        btn_close.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

        btn_ok.buttonDelegate = (GameObject o) =>
        {
            RequestTeamOp(
                (byte)Network.Messages.TeamOperateType.LeaveTeamToCopyMap, mapID);
        };

        string message
            = Locale.TextManager.GetText_S(Locale.TextDef.team_string_09);

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
            btn_ok, btn_close,
            0, MsgPriority.Low, true, true);
    }

    ///去组队 
    public void ToTeam(int mapID)
    {
        // With no team, the hall opens for mapID. The leader gets the team panel with mapID, and
        // any other member gets it with 0, so the requested map is ignored.
        if (myTeamInfo == null)
        {
            NewTeamHallPanel.Open(mapID);
        }
        else if (myTeamInfo.m_base.m_leaderID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
        {
            NewTeamPanel.Open(true, mapID);
        }
        else
        {
            NewTeamPanel.Open(true, 0);
        }
    }

    /// <summary>
    /// Returns the map of the lowest-level daily that allows teams and has a level below 1000,
    /// preferring dailies with btnType 0 over the rest. For example, btnType 0 dailies at levels 30
    /// and 10 give the level-10 map.
    /// </summary>
    public int GetFirstCopy()
    {
        List<CfgDailyInterface> dailysPVE = new List<CfgDailyInterface>();
        List<CfgDailyInterface> dailysPVP = new List<CfgDailyInterface>();

        List<DailyInfo> allDailys = DailyManager.Instance.m_dailyInfo;
        for (int i = 0; i < allDailys.Count; i++)
        {
            CfgDailyInterface dailyInfo;
            dailyInfo = CfgDailyInterface.Get((int)allDailys[i].type);

            if (dailyInfo != null && dailyInfo.level < 1000)
            {
                Cfgmapsetting mapsetting;
                mapsetting = Cfgmapsetting.Get(DailyManager.Instance.GetMapIdByTypeForTeam(allDailys[i].type));
                if (mapsetting != null && mapsetting.teamtype != 0)
                {
                    if (allDailys[i].btnType == 0)
                    {
                        dailysPVE.Add(dailyInfo);
                    }
                    else
                    {
                        dailysPVP.Add(dailyInfo);
                    }
                }
            }
        }

        // List.Sort is not stable, so two dailies with the same level have no guaranteed order.
        dailysPVE.Sort(SortDaily);
        dailysPVP.Sort(SortDaily);

        if (dailysPVE.Count > 0)
        {
            return DailyManager.Instance.GetMapIdByTypeForTeam(
                (DailyType)(dailysPVE[0].id));
        }
        else if (dailysPVP.Count > 0)
        {
            return DailyManager.Instance.GetMapIdByTypeForTeam(
                (DailyType)(dailysPVP[0].id));
        }
        else
        {
            // Fallback when no daily qualifies. Level types are scanned in this order and the
            // first copy whose map allows teams is returned. If none allows teams, the result is
            // 0.
            int[] levelTypes = { 0, 6, 9 };

            for (int i = 0; i < levelTypes.Length; i++)
            {
                foreach (var item in Database.Copy.difficultys(levelTypes[i]))
                {
                    for (int j = 0; j < item.Value.Count; j++)
                    {
                        Database.Copy.CopyData data = item.Value[j];
                        if (data.m_map.teamtype != 0)
                        {
                            return data.m_map.id;
                        }
                    }
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// Orders dailies by ascending level.
    /// </summary>
    int SortDaily(Database.CfgDailyInterface daily1, Database.CfgDailyInterface daily2)
    {
        return daily1.level.CompareTo(daily2.level);
    }

    /// 确认挑战等级副本 
    public void LevelCopy()
    {
        // The OK button hides the skill panel's wake object and then sends a leave-copy request
        // with type 1.
        ButtonInformation btn_ok = new ButtonInformation();
        ButtonInformation btn_close = new ButtonInformation();

        btn_ok.buttonName = Singleton<Locale.TextManager>.Instance.GetText(
            Locale.TextDef.C_4);
        btn_close.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

        btn_ok.buttonDelegate = (GameObject o) =>
        {
            MainPanel main = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
            if (main != null && main.m_controlSkill != null)
            {
                main.m_controlSkill.m_wakeTemp.SetActive(false);
            }

            Network.Messages.U2GS_LeaveCopyMap request = new Network.Messages.U2GS_LeaveCopyMap();
            request.m_type = 1;
            Network.Networker.Instance.SendMessage(request);
        };

        // The cancel button uses buttonFunc, not buttonDelegate, to show the revival panel again.
        btn_close.buttonFunc = () =>
        {
            RevivalPanel.SetPanelActive(true);
        };

        string message
            = Locale.TextManager.GetText_S(Locale.TextDef.team_string_10);

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
            btn_ok, btn_close, 0, MsgPriority.Low, true, true);
    }

    #endregion

    /// <summary>
    /// True only when the player is in the cached roster and that entry's assist map equals mapID.
    /// </summary>
    public bool IsAssit(ulong id, ushort mapID)
    {
        if (myTeamInfo == null)
        {
            return false;
        }

        if (myTeamInfo.m_infos == null)
        {
            return false;
        }

        for (int i = 0; i < myTeamInfo.m_infos.Count; i++)
        {
            if (myTeamInfo.m_infos[i].m_playerID == id
                && mapID == myTeamInfo.m_infos[i].m_assistMapID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Groups the team-capable dailies into lists by their map's type and subtype, each sorted by
    /// ascending level.
    /// </summary>
    public void InitDailyData(
        out List<CfgDailyInterface> dailysPVE, out List<CfgDailyInterface> dailysPVP,
        out List<CfgDailyInterface> dailysGod, out List<CfgDailyInterface> dailysDefence,
        out List<CfgDailyInterface> dailySlime)
    {
        List<CfgDailyInterface> dailysPVE0 = new List<CfgDailyInterface>();
        List<CfgDailyInterface> dailysPVP0 = new List<CfgDailyInterface>();
        List<CfgDailyInterface> dailysGod0 = new List<CfgDailyInterface>();
        List<CfgDailyInterface> dailysDefence0 = new List<CfgDailyInterface>();
        List<CfgDailyInterface> dailySlime0 = new List<CfgDailyInterface>();

        List<DailyInfo> allDailys = DailyManager.Instance.m_dailyInfo;
		foreach(DailyInfo di in allDailys)
        {
            CfgDailyInterface dailyInfo;
            dailyInfo = CfgDailyInterface.Get((int)di.type);

            // Same eligibility filter as GetFirstCopy: the level is below 1000 and the map allows
            // teams.
            if (dailyInfo != null && dailyInfo.level < 1000)
            {
                Cfgmapsetting mapsetting;
				mapsetting = Cfgmapsetting.Get(DailyManager.Instance.GetMapIdByTypeForTeam(di.type));
                if (mapsetting != null && mapsetting.teamtype != 0)
                {
                    // Type 1 with subtype 1 goes to the god list, and type 1 with subtype 1013 to
                    // the slime list. Subtype 1008 with any type goes to the defence list. All
                    // other maps are dropped.
                    if (mapsetting.type == 1 && mapsetting.subtype == 1)
                    {
                        dailysGod0.Add(dailyInfo);
                    }
                    else if (mapsetting.type == 1 && mapsetting.subtype == 1013)
                    {
                        dailySlime0.Add(dailyInfo);
                    }
                    else if (mapsetting.subtype == 1008)
                    {
                        dailysDefence0.Add(dailyInfo);
                    }
                }
            }
        }

        dailysGod0.Sort(SortDaily);
        dailysDefence0.Sort(SortDaily);

        dailysPVE0.Sort(SortDaily);
        dailysPVP0.Sort(SortDaily);
        dailySlime0.Sort(SortDaily);

        // The out parameters are assigned only after sorting, so callers always receive sorted,
        // non-null lists.
        dailysPVE = dailysPVE0;
        dailysPVP = dailysPVP0;
        dailysGod = dailysGod0;
        dailysDefence = dailysDefence0;
        dailySlime = dailySlime0;
    }
}
