/*
 * Keeps the client's copy of the local player's team and reacts to team messages from the game
 * server. RegistMsgProcessor binds each incoming message type to an OnRecv_ handler; handlers
 * rewrite m_teamInfo and then call NotifyUpdateUI, which puts the leader first and fires both the
 * Team signal and the m_onTeamMemberChanged delegate. Outgoing requests go through the Send_
 * methods, which also stamp m_lastInvitesTime for the invite cooldown. Incoming invites are shown
 * one at a time: m_beenInvitedInfo holds the pending one and m_inviteQueue the rest, drained as
 * the user answers. Handlers are only bound once Initialize has run.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using PelnoTra;
using HUDSys;
using UnityEngine;
using Locale;

public class TeamManager : Singleton<TeamManager>
{

    /// <summary>
    /// Client-side view of one team member, filled from a TeamMemberInfo by Set and refreshed field
    /// by field by SetEx and the online, offline, revive, location and force handlers.
    /// </summary>
    public class TeamMember
    {
        public ulong m_playerID;
        /// <summary>
        /// Session code, 0 while offline: Set derives m_isOnline from it being nonzero, and the
        /// offline handler writes 0 back.
        /// </summary>
        public ulong m_code;
        public string m_playerName = string.Empty;
        public ushort m_level;
        public byte m_race;
        public byte m_sex;
        public int m_career;
        public int m_head = 1;
        //MapID
        public ushort m_mapID;

        /// <summary>
        /// Health as a percentage, 100 until the server reports a value.
        /// </summary>
        public byte m_hpPC = 100;

        /// <summary>
        /// Map position, written only by OnRecv_TeamLocation and TeamMemberRevive; Set leaves it
        /// untouched.
        /// </summary>
        public float m_x;
        public float m_y;

        /// <summary>
        /// Fighting capacity, filled only by OnRecv_RespForce after Send_RequestTeammateForce.
        /// </summary>
        public ulong m_force;

        public bool m_isOnline = true;
        public bool m_isMyself;

        /// <summary>
        /// Copies every field from the server record except position and force, which keep their
        /// old values. Online state comes from the code, so a code of 0 means offline. The local
        /// player's own entry is then forced online and flagged m_isMyself by comparing the
        /// record's ID with the local RoleID; with no scene or local player the RoleID reads as 0,
        /// so nothing is flagged unless the record's ID is also 0.
        /// </summary>
        public void Set(TeamMemberInfo info)
        {
            m_playerID = info.m_playerID;
            m_code = info.m_code;
            m_playerName = info.m_playerName;
            m_level = info.m_level;
            m_race = info.m_race;
            m_sex = info.m_sex;
            m_career = (int)info.m_career;
            m_head = info.m_head;
            m_hpPC = info.m_hpPercent;
            m_isOnline = (0 != m_code);
            m_mapID = info.m_mapID;

            var sc =WorldState.activeScene;
            var player = sc == null ? null : sc.GetLocalPlayer();
            var roleId = player == null ? 0ul : player.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            if (roleId == info.m_playerID)
            {
                m_isOnline = true;
                m_isMyself = true;
            }
        }

        /// <summary>
        /// Applies level, health and map, returning true only if at least one differed, so the
        /// caller can skip a UI refresh. Example: stored level 30, hp 80, map 5 and a message with
        /// 30, 80, 5 returns false; the same message with hp 60 returns true.
        /// </summary>
        public bool SetEx(GS2U_TeamMemberExtInfo msg)
        {
            bool update = (m_level != msg.m_level ||m_hpPC != msg.m_hpPC || m_mapID != msg.m_mapID);
            m_level = msg.m_level;
            m_hpPC = msg.m_hpPC;
            m_mapID = msg.m_mapID;
            return update;
        }
    }

    /// <summary>
    /// Team snapshot; both lookups tolerate a null m_members, and every TeamInfo the manager
    /// creates gets its list at the same time.
    /// </summary>
    public class TeamInfo
    {
        public long m_teamID;
        public ulong m_leaderID;
        public List<TeamMember> m_members = null;

        /// <summary>
        /// 根据玩家ID获取队伍成员
        /// </summary>
        /// <param name="id"></param>
        public TeamMember GetMember(ulong id)
        {
            if (m_members != null)
            {
                for (int i = 0; i < m_members.Count; ++i)
                {
                    if (m_members[i].m_playerID == id)
                    {
                        return m_members[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search by session code rather than player ID, returning the first match or null;
        /// with code 0 it matches any offline member.
        /// </summary>
        public TeamMember GetMemberCode(ulong code)
        {
            if (m_members != null)
            {
                for (int i = 0; i < m_members.Count; ++i)
                {
                    if (m_members[i].m_code == code)
                    {
                        return m_members[i];
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Per-member pair of seconds: m_timer accumulates frame time in Update while the local player
    /// leads, and m_timeCount holds a limit, 300 by default and 1800 after OnDelOneFriend.
    /// </summary>
    public class TJoinTimer
    {
        public float m_timeCount;       //记录时间总和                
        public float m_timer;               //记录累计时间
        public TJoinTimer(float time, float timeCount = 300)
        {
            m_timer = time;
            m_timeCount = timeCount;
        }
    }

    public TeamInfo m_teamInfo = null;
    /// <summary>
    /// Null when not in a team; after NotifyUpdateUI the leader, if present, sits at index 0.
    /// </summary>
    public List<TeamManager.TeamMember> teamMembers
    {
        get
        {
            return m_teamInfo != null ? m_teamInfo.m_members : null;
        }
    }

    /// <summary>
    /// holding last few invites that beed received
    /// </summary>
    protected List<GS2U_BeenInviteTeam> m_inviteQueue = new List<GS2U_BeenInviteTeam>();

    /// <summary>
    /// Seconds that must pass before the same ID may be invited or applied to again, checked by
    /// IsInviteAble.
    /// </summary>
    private const float KInviteInternal = 5f;
    /// <summary>
    /// the player that the localplayer has invited. the value stored into the dictionary means last invite time
    /// </summary>
    protected Dictionary<ulong, float> m_lastInvitesTime = new Dictionary<ulong, float>();

    /// <summary>
    /// Join timers keyed by player ID: created when members arrive, reset by OnDelOneFriend,
    /// removed when a member leaves, is added as a temp friend, or the team ends.
    /// </summary>
    protected Dictionary<ulong, TJoinTimer> m_joinTeamTime = new Dictionary<ulong, TJoinTimer>();

    /// <summary>
    /// 附近玩家的响应
    /// </summary>
    public GS2U_NearbyPlayer_Ack m_nearbyPlayer = null;

    /// <summary>
    /// 附近队伍的响应
    /// </summary>
    public GS2U_NearTeamInfo m_nearbyTeams = null;

    public delegate void OnTeamMemberChanged(TeamInfo data, ulong whoChanged);
    /// <summary>
    /// Called by NotifyUpdateUI after the Team signal; while it is set and TeamPanel is open, each
    /// update also re-requests nearby players.
    /// </summary>
    public OnTeamMemberChanged m_onTeamMemberChanged = null;

    public delegate void OnNearbyPlayerChanged(GS2U_NearbyPlayer_Ack data);
    public OnNearbyPlayerChanged m_onNearbyPlayerChanged = null;

    public delegate void OnNearbyTeamChanged(GS2U_NearTeamInfo data);
    public OnNearbyTeamChanged m_onNearbyTeamChanged = null;

    /// <summary>
    /// Invite currently shown to the user; while it is non-null, new invites go to m_inviteQueue
    /// instead of opening a second prompt.
    /// </summary>
    protected GS2U_BeenInviteTeam m_beenInvitedInfo = null;
    /// <summary>
    /// Holds all message bindings; disposing it in UnRegistMsgProcessor unbinds every handler at
    /// once.
    /// </summary>
    protected NetMessageReg m_msgReg = null;
    /// <summary>
    /// Guards Initialize so signal handlers and bindings are not added twice.
    /// </summary>
    protected bool m_isInit = false;
    protected bool m_isAsking=false;

    #region 四个请求协议类型
    //被邀请者回复
    protected enum TBennInviteType
    {
        /// <summary>
        /// Compared as bytes with GS2U_BeenInviteTeam.m_inviteType: 1 selects the invited-you
        /// prompt text, any other value the applied-to-you text.
        /// </summary>
        EBeenInviteType_BeInvite   = 1,  //被邀请
        EBeenInviteType_ApplyIn = 2,  //被申请
    }

    /// <summary>
    /// 请求者操作标志
    /// </summary>
    public enum TTeamOpType
    {
        /// <summary>
        /// Cast to byte into U2GS_OperateTeam.m_operateType; only Invite and ApplyIn are stamped
        /// for the cooldown.
        /// </summary>
        ETeamOpType_Invite = 1,  //邀请加入队伍
        ETeamOpType_ApplyIn = 2,  //申请加入队伍
        ETeamOpType_RemoveMember = 3,  //请出队伍
        ETeamOpType_AwardLeader = 4,  //授予队长
    }
    #endregion

    /// <summary>
    /// Resets team state and delegates, binds network messages and subscribes to the quit, friend
    /// and revive signals; m_isInit makes repeat calls no-ops, which OnRecv_TeamMemberInfo relies
    /// on since it calls this on every snapshot.
    /// </summary>
    public override void Initialize()
    {
        if (m_isInit == false)
        {
            m_teamInfo = null;
            m_beenInvitedInfo = null;
            m_nearbyPlayer = null;
            m_nearbyTeams = null;
            m_onNearbyPlayerChanged = null;
            m_onTeamMemberChanged = null;
            m_onNearbyTeamChanged = null;
            RegistMsgProcessor();
            Game.Sig.scene.slot_QuitToLogin += WrapedUninitialize;
            Game.Sig.Friend.slot_AddFriend += OnAddOneFriend;
            Game.Sig.Friend.slot_DelFriend += OnDelOneFriend;
            Game.Sig.player.slot_PlayerRevived_NoEntity += TeamMemberRevive;

            m_isInit = true;
        }
    }

    /// <summary>
    /// remove all the peripheral data
    /// but m_isInit is still set to true in order to prevent register event handler twice 
    /// </summary>
    public void ClearAllData()
    {
        m_teamInfo = null;
        m_beenInvitedInfo = null;
        m_nearbyPlayer = null;
        m_nearbyTeams = null;
        m_onNearbyPlayerChanged = null;
        m_onTeamMemberChanged = null;
        // Emptying the cooldown map lets every ID be invited again at once.
        m_lastInvitesTime.Clear();
    }

    /// <summary>
    /// Clears data and unbinds network messages, then drops m_isInit so a later Initialize binds
    /// again; the signal subscriptions are removed separately by WrapedUninitialize on quit to
    /// login.
    /// </summary>
    public override void Uninitialize()
    {
        if (m_isInit == true)
        {
            ClearAllData();
            UnRegistMsgProcessor();
            m_isInit = false;
        }
    }

    #region 公共接口
    /// <summary>
    /// 是否在队伍中
    /// </summary>
    public bool isInTeam()
    {
        // Joined only while the leader ID is nonzero; a TeamInfo created by
        // OnRecv_AddTeamMemberInfo with leader 0 still reads as not in a team.
        return m_teamInfo != null && m_teamInfo.m_leaderID != 0uL;
    }

    /// <summary>
    /// 是否队长
    /// </summary>
    public bool isLpLeader()
    {
        if (m_teamInfo != null && m_teamInfo.m_leaderID > 0)
        {
            var scene = WorldState.activeScene;
            var lplayer = scene == null ? null : scene.GetLocalPlayer();
            // With no local player or property component the RoleID is taken as 0, which cannot
            // equal the leader ID here because it was checked to be above 0.
            return ((lplayer == null || lplayer.props == null) ? 0uL : lplayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID)) == m_teamInfo.m_leaderID;
        }
        return false;
    }

    /// <summary>
    /// The index is into m_members, kept leader-first by NotifyUpdateUI, so index 0 is normally the
    /// leader; the caller must pass an index within the list's range.
    /// </summary>
    public bool IsMemberLeader(int index)
    {
        return (m_teamInfo != null && m_teamInfo.m_leaderID > 0 && m_teamInfo.m_members[index].m_playerID == m_teamInfo.m_leaderID);
    }

    /// <summary>
    /// Matches by session code, which offline members have reset to 0.
    /// </summary>
    public bool IsTeamMate(ulong code)
    {
        if (m_teamInfo != null && m_teamInfo.m_members != null && m_teamInfo.GetMemberCode(code) != null)
            return true;//is pt member
        else
            return false;
    }

    public bool IsTeamMatePlayerID(ulong playerID)
    {
        return (m_teamInfo != null && m_teamInfo.m_members != null && m_teamInfo.GetMember(playerID) != null);
    }

    /// <summary>
    /// Allows an invite if the ID was never stamped or at least KInviteInternal seconds have
    /// passed. Example: stamped at Time.time 10, a check at 13 gives 3 &lt; 5 and returns false; at
    /// 15 it gives 5 and returns true.
    /// </summary>
    public bool IsInviteAble(ulong playerID)
    {
        var currentTime = Time.time;
        float lastInviteTime;
        return !m_lastInvitesTime.TryGetValue(playerID, out lastInviteTime) || ((currentTime - lastInviteTime) >= KInviteInternal);
    }

    /// <summary>
    /// True unless the player's RejectTeamRequest setting is switched on.
    /// </summary>
    public bool IsAllowedBeInvite()
    {
        return !Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_RejectTeamRequest);
    }

    /// <summary>
    /// Advances every join timer by the frame delta only while the local player leads, so it has to
    /// be called once per frame from outside for the timers to track real time.
    /// </summary>
    public void Update()
    {
        if (isLpLeader())
        {
            foreach (var item in m_joinTeamTime)
            {
                item.Value.m_timer += Time.deltaTime;
            }

            if (m_isAsking == false)
            {
                AddFriendTest();
            }
        }
    }

    /// <summary>
    /// While true, Update skips AddFriendTest.
    /// </summary>
    public bool isAsking
    {
        get
        {
            return m_isAsking;
        }
        set
        {
            m_isAsking = value;
        }
    }

    void AddFriendTest()
    {
    }
    #endregion

    #region 好友事件
    /// <summary>
    /// Removing a temporary friend restarts that player's join timer with a 30 * 60 = 1800 second
    /// limit, if the player has one.
    /// </summary>
    protected void OnDelOneFriend(ulong id, TFriendType type)
    {
        if (type == TFriendType.EFriendType_Temp)
        {
            TJoinTimer joinTime = null;
            if (m_joinTeamTime.TryGetValue(id, out joinTime))
            {
                joinTime.m_timer = 0f;
                joinTime.m_timeCount = 30 * 60;
            }
        }
    }

    /// <summary>
    /// Adding a temporary friend drops the player's join timer entirely.
    /// </summary>
    protected void OnAddOneFriend(ulong id, TFriendType type)
    {
        if (type == TFriendType.EFriendType_Temp)
        {
            m_joinTeamTime.Remove(id);
        }
    }
    #endregion

    protected void UserAcceptTeamInvite(GameObject go)
    {
        UserAckInvite(true);
    }

    protected void UserRefuseTeamInvite(GameObject go)
    {
        UserAckInvite(false);
    }

    /// <summary>
    /// Answers the pending invite with the inviter's ID and original type, then shows the next
    /// queued one through OnRecv_BeenInviteTeam; clearing m_beenInvitedInfo first is what lets that
    /// call open a new prompt instead of queuing the message again.
    /// </summary>
    protected void UserAckInvite(bool isAccept)
    {
        if (m_beenInvitedInfo != null)
        {
            Send_AckInviteTeam(isAccept, m_beenInvitedInfo.m_inviteType, m_beenInvitedInfo.m_inviterPlayerID);
            m_beenInvitedInfo = null;
        }

        //if there is any other invite process it
        if (m_inviteQueue.Count > 0)
        {
            GS2U_BeenInviteTeam info = m_inviteQueue[0];
            m_inviteQueue.RemoveAt(0);
            OnRecv_BeenInviteTeam(info);
        }
    }

    #region 登入登出
    /// <summary>
    /// Creates the bindings only once; OnRecv_TeamMemberInfo is not bound here and is public
    /// instead. The two fast-team messages reach the OnRecvMessage overloads chosen by parameter
    /// type.
    /// </summary>
    protected void RegistMsgProcessor()
    {
        if (m_msgReg == null)
        {
            m_msgReg = new NetMessageReg(
                          NetMessageReg.Bind<GS2U_BeenInviteTeam>(OnRecv_BeenInviteTeam),
                          NetMessageReg.Bind<GS2U_AddTeamMemberInfo>(OnRecv_AddTeamMemberInfo),
                          NetMessageReg.Bind<GS2U_DelTeammateInfo>(OnRecv_DelTeammateInfo),
                          NetMessageReg.Bind<GS2U_TeammateLeaveAwayTeam>(OnRecv_TeammateLeaveAwayTeam),
                          NetMessageReg.Bind<GS2U_TeamChangeLeader>(OnRecv_TeamChangeLeader),
                          NetMessageReg.Bind<GS2U_KickOutByLeader>(OnRecv_KickOutByLeader),
                          NetMessageReg.Bind<GS2U_TeamDisbanded>(OnRecv_TeamDisbanded),
                          NetMessageReg.Bind<GS2U_NearTeamInfo>(OnRecv_NearbyTeam),
                          NetMessageReg.Bind<GS2U_TeamMemberOnline>(OnRecv_TeamMemberOnline),
                          NetMessageReg.Bind<GS2U_TeamMemberOffline>(OnRecv_TeamMemberOffline),
                          NetMessageReg.Bind<GS2U_TeamMemberExtInfo>(OnRecv_TeamMemberExInfo),
                          NetMessageReg.Bind<GS2U_TeammateLocation>(this.OnRecv_TeamLocation),
                          NetMessageReg.Bind<GS2U_RequestFightingCapacity>(this.OnRecv_RespForce),//request tm force
                           NetMessageReg.Bind<GS2U_FastTeamAck>(OnRecvMessage),
                           NetMessageReg.Bind<GS2U_FastTeamSucc>(OnRecvMessage),

                           NetMessageReg.Bind<GS2U_Error>(OnRecv_Error),

                          NetMessageReg.Bind<GS2U_NearbyPlayer_Ack>(OnRecv_NearbyPlayer)
             );
        }
    }

    /// <summary>
    /// Detaches the four signal handlers added by Initialize, itself included, so it runs once per
    /// subscription.
    /// </summary>
    private void WrapedUninitialize()
    {
        Game.Sig.scene.slot_QuitToLogin -= WrapedUninitialize;
        Game.Sig.Friend.slot_AddFriend -= OnAddOneFriend;
        Game.Sig.Friend.slot_DelFriend -= OnDelOneFriend;
        Game.Sig.player.slot_PlayerRevived_NoEntity -= TeamMemberRevive;
    }

    protected void UnRegistMsgProcessor()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    #endregion

    #region 通知更新
    /// <summary>
    /// Moves the leader to index 0 so lists show it first, then raises the Team signal and the
    /// delegate with the team, which is null after a kick or disband. playerID names the changed
    /// member, 0 for a general refresh.
    /// </summary>
    protected void NotifyUpdateUI(ulong playerID = 0)
    {
        if (m_teamInfo != null)
        {
            TeamMember leader = m_teamInfo.GetMember(m_teamInfo.m_leaderID);
            if (leader != null)
            {
                m_teamInfo.m_members.Remove(leader);
                m_teamInfo.m_members.Insert(0, leader);
            }
        }
        Game.Sig.Team.emit_TeamMemberChanged(m_teamInfo, playerID);
        if (m_onTeamMemberChanged != null)
        {
            m_onTeamMemberChanged(m_teamInfo, playerID);
            if (Singleton<UIManager>.Instance.FindUISceneByType<TeamPanel>(false) != null)
            {
                Send_RequestNearbyPlayer();
            }
        }
    }

    /// <summary>
    /// Removes the first member with the ID together with its join timer; the UI is notified even
    /// if nobody matched.
    /// </summary>
    protected void RemoveMember(ulong id)
    {
        if (m_teamInfo != null)
        {
            for (int i = 0; i < m_teamInfo.m_members.Count; ++i)
            {
                if (m_teamInfo.m_members[i].m_playerID == id)
                {
                    m_teamInfo.m_members.RemoveAt(i);

                    //把离开队伍时时间从列表中删除
                    m_joinTeamTime.Remove(id);
                    break;
                }
            }
            NotifyUpdateUI();
        }
    }
    #endregion

    #region 申请消息发送操作
    /// <summary>
    /// Picks the request from the target's TeamID property: a target in a team gets an apply-in
    /// addressed to that team ID, unless the local player is already in a team, which only shows a
    /// prompt; a target with TeamID 0 gets an invite addressed to its RoleID.
    /// </summary>
    public void Send_TeamOperate(Player player)
    {
        if (player != null)
        {
            RolePropertyComponent rpc = player.props;

            if (rpc != null)
            {
                ulong teamId = rpc.GetBaseProp<ulong>(RolebaseAttribute.TeamID);
                if (teamId != 0)
                {
                    if (isInTeam())
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.option_all_in_team));
                    }
                    else
                    {
                        Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_ApplyIn, teamId);
                    }
                }
                else
                {
                    Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_Invite, System.Convert.ToUInt64(rpc.GetBaseProp<ulong>(RolebaseAttribute.RoleID)));
                    
                }
            }
        }
    }

    //请求者的操作
    public void Send_TeamOperate(TTeamOpType type, ulong targetID)
    {
        // Sends first, then stamps the target for the cooldown; for ApplyIn the stamped key is the
        // team ID that was passed in, not a player ID.
        Network.Messages.U2GS_OperateTeam sendMessage = new Network.Messages.U2GS_OperateTeam();
        sendMessage.m_operateType = (byte)type;
        sendMessage.m_operatedID = targetID;
        Network.Networker.Instance.SendMessage(sendMessage);

        if (type == TTeamOpType.ETeamOpType_ApplyIn)
        {
            m_lastInvitesTime[targetID] = Time.time;
        }
        else if (type == TTeamOpType.ETeamOpType_Invite)
        {
            m_lastInvitesTime[targetID] = Time.time;
        }
    }

    /// <summary>
    /// isAgree travels as 1 or 0; type and targetID are echoed from the invite being answered.
    /// </summary>
    public void Send_AckInviteTeam(bool isAgree, byte type, ulong targetID)
    {
        U2GS_AckInviteTeam sendMessage = new global::Network.Messages.U2GS_AckInviteTeam();
        sendMessage.m_isAgree = (byte)(isAgree ? 1 : 0);
        sendMessage.m_inviteType = type;
        sendMessage.m_inviterPlayerID = targetID;
        Networker.Instance.SendMessage(sendMessage);
    }

    public void Send_RequestNearbyPlayer()
    {
        U2GS_NearbyPlayer_Request sendMessage = new global::Network.Messages.U2GS_NearbyPlayer_Request();
        Networker.Instance.SendMessage(sendMessage);
    }

    public void Send_RequestNearbyTeam()
    {
        U2GS_RequestNearByTeamInfo sendMessage = new Network.Messages.U2GS_RequestNearByTeamInfo();
        Networker.Instance.SendMessage(sendMessage);
    }

    /// <summary>
    /// Stores the inverse: allowing invites switches RejectTeamRequest off.
    /// </summary>
    public void Send_ChangeInviteState(bool isAllowInvite)
    {
        Singleton<GameSettingData>.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_RejectTeamRequest, !isAllowInvite, true);
    }

    public void Send_LeaveAwayTeam()
    {
        U2GS_LeaveAwayTeam sendMessage = new Network.Messages.U2GS_LeaveAwayTeam();
        Networker.Instance.SendMessage(sendMessage);
    }

    /// <summary>
    /// Does nothing outside a team; the reply arrives as GS2U_RequestFightingCapacity in
    /// OnRecv_RespForce.
    /// </summary>
    public void Send_RequestTeammateForce()
    {
        if (isInTeam())
        {
            Network.Messages.U2GS_RequestFightingCapacity sendMessage = new Network.Messages.U2GS_RequestFightingCapacity();
            Network.Networker.Instance.SendMessage(sendMessage);
        }
    }
    #endregion

    #region 通知消息处理
    /// <summary>
    /// Ignores non-team kinds. While a prompt is pending, a different inviter or type is queued
    /// once, and a repeat of the pending or a queued invite is dropped. Otherwise the message
    /// becomes pending; if the player rejects team requests it is refused at once, which also pulls
    /// the next queued invite, else a confirm/cancel panel opens whose buttons answer through
    /// UserAckInvite.
    /// </summary>
    private void OnRecv_BeenInviteTeam(GS2U_BeenInviteTeam msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }

        if (m_beenInvitedInfo != null)
        {
            if (msg.m_inviterPlayerID != m_beenInvitedInfo.m_inviterPlayerID || msg.m_inviteType != m_beenInvitedInfo.m_inviteType)
            {
                if (!m_inviteQueue.Exists(o => o.m_inviterPlayerID == msg.m_inviterPlayerID && o.m_inviteType == msg.m_inviteType))
                {
                    m_inviteQueue.Add(msg);
                }
            }
        }
        else
        {
            m_beenInvitedInfo = msg;
            if (!IsAllowedBeInvite())
            {
                UserRefuseTeamInvite(null);
                return;
            }

            ButtonInformation buttonOK = new ButtonInformation();
            ButtonInformation buttonCancel = new ButtonInformation();

            buttonOK.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            buttonOK.buttonDelegate = UserAcceptTeamInvite;

            buttonCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            buttonCancel.buttonDelegate = UserRefuseTeamInvite;

            string playerName = msg.m_inviterPlayerName;


            // Type 1 means the local player was invited; any other type is shown as someone
            // applying to the local player's team.
            if (msg.m_inviteType == (byte)TBennInviteType.EBeenInviteType_BeInvite)
            {
                playerName = string.Format(Singleton<TextManager>.Instance.GetText(TextDef.B_10), playerName);//player [name] has invited you to join his/her team
            }
            else
            {
                playerName = string.Format(Singleton<TextManager>.Instance.GetText(TextDef.E_10), playerName);//player [name] ask to join your team
            }
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.TeamInvite, playerName, buttonOK, buttonCancel);
        }
    }

    //自己加入队伍或者被邀请时收到队伍里所有成员信息
    public void OnRecv_TeamMemberInfo(GS2U_TeamInfo msg)
    {
        // Full team snapshot; other team kinds are skipped before anything is touched.
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }
        Initialize();
        if (m_teamInfo == null)
        {
            m_teamInfo = new TeamInfo();
            m_teamInfo.m_members = new List<TeamMember>();
        }
        m_teamInfo.m_members.Clear();
        m_teamInfo.m_leaderID = msg.m_leaderID;
        m_teamInfo.m_teamID = msg.m_teamID;
        for (int i = 0; i < msg.m_info_list.Count; ++i)
        {
            TeamMember member = new TeamMember();
            member.Set(msg.m_info_list[i]);
            m_teamInfo.m_members.Add(member);

            // The list is rebuilt from scratch, so every member, old or new, gets a fresh join
            // timer starting at 0 with the default 300 second limit.
            m_joinTeamTime[member.m_playerID] = new TJoinTimer(0);
        }
        NotifyUpdateUI();
        // Force values are not in the snapshot, so they are requested after the UI refresh.
        Send_RequestTeammateForce();
    }

    /// <summary>
    /// Refreshes the UI only for a known member whose level, health or map actually changed.
    /// </summary>
    private void OnRecv_TeamMemberExInfo(GS2U_TeamMemberExtInfo msg)
    {
        if (m_teamInfo != null)
        {
            TeamMember member = m_teamInfo.GetMember(msg.m_roleID);
            if (member != null)
            {
                if (member.SetEx(msg))
                {
                    NotifyUpdateUI(msg.m_roleID);
                }
            }
        }
    }

    /// <summary>
    /// Creates the TeamInfo if needed, then updates an existing member in place, keeping its join
    /// timer, or appends a new one with a fresh timer. Force is requested and the HUD refreshed
    /// even when the message carries no member.
    /// </summary>
    private void OnRecv_AddTeamMemberInfo(GS2U_AddTeamMemberInfo msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }
        if (m_teamInfo == null)
        {
            m_teamInfo = new TeamInfo();
            m_teamInfo.m_members = new List<TeamMember>();
        }

        if (msg.m_memberInfo != null)
        {
            TeamMember member = m_teamInfo.GetMember(msg.m_memberInfo.m_playerID);
            if (member == null)
            {
                member = new TeamMember();
                m_teamInfo.m_members.Add(member);

                m_joinTeamTime[msg.m_memberInfo.m_playerID] = new TJoinTimer(0);
            }
            member.Set(msg.m_memberInfo);
            NotifyUpdateUI();
        }
        Send_RequestTeammateForce();

        HUDSys.HUDManager.GetInstance.TriggerRefrashHUDType();
    }

    /// <summary>
    /// Removes the member through RemoveMember, then refreshes the HUD types.
    /// </summary>
    private void OnRecv_DelTeammateInfo(GS2U_DelTeammateInfo msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }
        RemoveMember(msg.m_teammateID);

        HUDSys.HUDManager.GetInstance.TriggerRefrashHUDType();
    }

    /// <summary>
    /// Replaces the previous reply with this one, then calls the listener if any.
    /// </summary>
    private void OnRecv_NearbyPlayer(GS2U_NearbyPlayer_Ack msg)
    {
        m_nearbyPlayer = msg;
        if (m_onNearbyPlayerChanged != null)
        {
            m_onNearbyPlayerChanged(m_nearbyPlayer);
        }
    }

    private void OnRecv_NearbyTeam(GS2U_NearTeamInfo msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }

        m_nearbyTeams = msg;
        if (m_onNearbyTeamChanged != null)
        {
            m_onNearbyTeamChanged(m_nearbyTeams);
        }
    }

    /// <summary>
    /// Being kicked drops the whole team state and all join timers, notifies with a null team, then
    /// asks for nearby teams.
    /// </summary>
    private void OnRecv_KickOutByLeader(GS2U_KickOutByLeader msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }

        m_teamInfo = null;
        m_joinTeamTime.Clear();
        NotifyUpdateUI();
        Send_RequestNearbyTeam();
    }

    /// <summary>
    /// Same teardown as a kick: null team, no join timers, nearby teams re-requested.
    /// </summary>
    private void OnRecv_TeamDisbanded(GS2U_TeamDisbanded msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }

        m_teamInfo = null;
        m_joinTeamTime.Clear();
        NotifyUpdateUI();
        Send_RequestNearbyTeam();
    }

    private void OnRecv_TeammateLeaveAwayTeam(GS2U_TeammateLeaveAwayTeam msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }

        RemoveMember(msg.m_teammateID);
    }

    /// <summary>
    /// Only the leader ID changes; NotifyUpdateUI then moves the new leader to index 0.
    /// </summary>
    private void OnRecv_TeamChangeLeader(GS2U_TeamChangeLeader msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }

        if (m_teamInfo != null)
        {
            m_teamInfo.m_leaderID = msg.m_newLeaderID;
            NotifyUpdateUI();
        }
    }

    /// <summary>
    /// Marks the member online with the new level and session code; the UI is notified with the ID
    /// even if no member matched.
    /// </summary>
    private void OnRecv_TeamMemberOnline(GS2U_TeamMemberOnline msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }
        if (m_teamInfo != null)
        {
            for (int i = 0; i < m_teamInfo.m_members.Count; ++i)
            {
                if (m_teamInfo.m_members[i].m_playerID == msg.m_playerID)
                {
                    m_teamInfo.m_members[i].m_isOnline = true;
                    m_teamInfo.m_members[i].m_level = msg.m_level;
                    m_teamInfo.m_members[i].m_code = msg.m_code;
                    break;
                }
            }
            NotifyUpdateUI(msg.m_playerID);
        }
    }

    /// <summary>
    /// The code is reset to 0, so lookups by the member's old code no longer find it.
    /// </summary>
    private void OnRecv_TeamMemberOffline(GS2U_TeamMemberOffline msg)
    {
        if ((TeamMsgType)msg.m_teamType != TeamMsgType.TMT_Team)
        {
            return;
        }
        if (m_teamInfo != null)
        {
            for (int i = 0; i < m_teamInfo.m_members.Count; ++i)
            {
                if (m_teamInfo.m_members[i].m_playerID == msg.m_playerID)
                {
                    m_teamInfo.m_members[i].m_isOnline = false;
                    m_teamInfo.m_members[i].m_code = 0;
                    break;
                }
            }
            NotifyUpdateUI(msg.m_playerID);
        }
    }

    /// <summary>
    /// Subscribed to a player signal rather than a network binding; a matching member gets new
    /// health, map and position.
    /// </summary>
    public void TeamMemberRevive(GS2U_BroadcastTeamRevive msg)
    {
        if (msg==null)
        {
            return;
        }

        if (m_teamInfo != null)
        {
            for (int i = 0; i < m_teamInfo.m_members.Count; ++i)
            {
                if (m_teamInfo.m_members[i].m_playerID == msg.m_roleID)
                {
                    m_teamInfo.m_members[i].m_hpPC = msg.m_hpPC;
                    m_teamInfo.m_members[i].m_mapID = msg.m_mapId;
                    m_teamInfo.m_members[i].m_x = msg.m_x;
                    m_teamInfo.m_members[i].m_y = msg.m_y;
                    break;
                }
            }
            NotifyUpdateUI(msg.m_roleID);
        }
    }

    /// <summary>
    /// Sends the flag in U2GS_IsOpenMapPanel and changes no local state.
    /// </summary>
    public void RequireForTeamMemberPos(bool isRequire)
    {
        Network.Messages.U2GS_IsOpenMapPanel msg = new U2GS_IsOpenMapPanel();
        msg.m_isOpen =isRequire;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Updates positions of known members only and raises just the position signal, leaving member
    /// order and the general change notification untouched.
    /// </summary>
    void OnRecv_TeamLocation(GS2U_TeammateLocation msg)
    {
        if (m_teamInfo != null)
        {
            for (int i = 0; i < msg.m_teammateLocations.Count; ++i)
            {
                TeamMember member = m_teamInfo.GetMember(msg.m_teammateLocations[i].m_playerID);
                if (member != null)
                {
                    member.m_x = msg.m_teammateLocations[i].m_x;
                    member.m_y = msg.m_teammateLocations[i].m_y;
                }
            }

            Game.Sig.Team.emit_TeamMemberPosChanged(m_teamInfo);
        }
    }

    //接收队友战力消息
    void OnRecv_RespForce(GS2U_RequestFightingCapacity msg)
    {
        // Sets each reported member's force by role ID, skipping unknown IDs, then refreshes the
        // UI once.
        if (m_teamInfo != null)
        {
            if (msg != null && msg.m_fightingCapacityInfos != null)
            {
                for (int i = 0; i < msg.m_fightingCapacityInfos.Count; ++i)
                {
                    TeamMember member = m_teamInfo.GetMember(msg.m_fightingCapacityInfos[i].m_roleID);
                    if (member != null)
                    {
                        member.m_force = msg.m_fightingCapacityInfos[i].m_fightingCapacity;
                    }
                }
                NotifyUpdateUI();
            }
        }
    }
    /// <summary>
    /// Only TEAM_NOT_WORK_NOW is handled: a confirm panel whose OK button leaves the team, while
    /// the cancel button has no delegate.
    /// </summary>
    void OnRecv_Error(GS2U_Error msg)
    {
        if (msg != null)
        {
            switch (msg.m_errorCode)
            {
                case ClientErrorType.TEAM_NOT_WORK_NOW:
                    {
                        //弹出选择窗口
                        var bc = new ButtonInformation();
                        var cancele = new ButtonInformation();
                        bc.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        cancele.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                        bc.buttonDelegate = (_) =>
                        {
                            Send_LeaveAwayTeam();
                        };
                        string message = TextManager.GetText_S(TextDef.map_none_team_leader_enter_copy_comfirm);
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message, bc, cancele);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// 发起组队回应
    /// </summary>
    /// <param name="msg"></param>
    void OnRecvMessage(GS2U_FastTeamAck msg)
    {
       // Only raises the apply-success signal.
       Game.Sig.Team.emit_SampleTeamApplySuccess();
    }
    /// <summary>
    /// 组队成功
    /// </summary>
    /// <param name="msg"></param>
    void OnRecvMessage(Network.Messages.GS2U_FastTeamSucc msg)
    {
        // Passes the server's m_time on with the prepare-enter-copy signal.
        Game.Sig.Team.emit_PrepareEnterCopy(msg.m_time);
       
    }

    #endregion
}
