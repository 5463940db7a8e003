/*
 * Keeps the client's cross-server arena team list and routes arena network messages to panels.
 * Initialize registers handlers for nine message types; Uninitialize disposes them and clears the
 * data. Team updates, removals and ready flags change m_curArenaPlayerData, then refresh the
 * prepare panel and the main-panel activity button, and setting isMatch refreshes the same views.
 * The remaining messages open or update the info, result and rank panels. Static helpers map an
 * arena score to a stage name using a config table that is read, sorted by threshold and cached on
 * first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelnoTra;
using Network;
using Network.Messages;
using Daily;
using Database;
using Locale;
using Common;

public class CrossServerArenaManager : Singleton<CrossServerArenaManager>
{
    /// <summary>
    /// One team member's arena entry, built either from the local player's scene object or from a
    /// server team-member record.
    /// </summary>
    public class ArenaPlayerData
    {
        public UInt64 id;
        public UInt64 code;
        public string name;
        public bool isLeader;
        public byte level;
        public int career;
        public UInt64 force;
        public uint arenaVal;
        public bool isPrepare;

        /// <summary>
        /// Fields are filled only when the active scene holds a Player with this code that has
        /// properties; otherwise every field keeps its default, id 0 included. A filled entry is
        /// marked leader and prepared, with arena value 0.
        /// </summary>
        public ArenaPlayerData(UInt64 code)
        {
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                Player player = scene.Find<Player>(code);
                RolePropertyComponent props = (player == null ? null : player.props);
                if (props != null)
                {
                    this.code = code;
                    id = props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
                    name = props.GetBaseProp<string>(RolebaseAttribute.Name);
                    isLeader = true;
                    level = (byte)props.GetBaseProp<int>(RolebaseAttribute.Level);
                    // Career is read as int and narrowed through byte before being stored as int,
                    // so values above 255 wrap.
                    career = (byte)props.GetBaseProp<int>(RolebaseAttribute.Career);
                    force = props.GetBaseProp<UInt64>(RolebaseAttribute.PriProp_PlayerForce);
                    arenaVal = 0;
                    isPrepare = true;
                }
            }
        }

        public ArenaPlayerData(ArenaTeamMemberInfo info)
        {
            SetInfo(info);
        }

        /// <summary>
        /// A null info leaves all existing values unchanged.
        /// </summary>
        public void SetInfo(ArenaTeamMemberInfo info)
        {
            if (info != null)
            {
                id = info.m_id;
                code = info.m_code;
                name = info.m_name;
                isLeader = info.m_isLeader;
                level = info.m_level;
                career = (int)info.m_career;
                force = info.m_force;
                arenaVal = info.m_arenaVal;
                isPrepare = info.m_isPrepare;
            }
        }
    }

    /// <summary>
    /// Used as the maximum shown next to the member count in UpdateMainPanelShowInfo.
    /// </summary>
    public const int m_maxArenaCount = 3;
    /// <summary>
    /// UpdateArenaTeamMember keeps one entry per role id by updating a matching entry in place
    /// instead of adding another.
    /// </summary>
    List<ArenaPlayerData> m_curArenaPlayerData = new List<ArenaPlayerData>();

    NetMessageReg m_msgReg;

    bool m_isMatch = false;
    /// <summary>
    /// The setter refreshes the prepare panel and the main button on every assignment, even when
    /// the value does not change.
    /// </summary>
    public bool isMatch
    {
        get { return m_isMatch; }
        set
        {
            m_isMatch = value;

            UpdatePanelMatch(m_isMatch);
        }
    }

    public override void Initialize()
    {
        // Each Bind pairs a message type with its OnNetMessage overload; the handlers stay
        // registered until Uninitialize disposes m_msgReg.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
             NetMessageReg.Bind<GS2U_UpdateArenaTeamMember>(OnNetMessage)
            ,NetMessageReg.Bind<DeleteArenaTeamMember>(OnNetMessage)
            ,NetMessageReg.Bind<GS2U_ArenaRoleList>(OnNetMessage)
            ,NetMessageReg.Bind<GS2U_ArenaRoleDead>(OnNetMessage)
            ,NetMessageReg.Bind<GS2U_ArenaBattleList>(OnNetMessage)
            ,NetMessageReg.Bind<CrosArenaMatch>(OnNetMessage)
            ,NetMessageReg.Bind<ArenaTeamMemberPrepare>(OnNetMessage)
            ,NetMessageReg.Bind<GS2U_CrosArenaBattleRanks>(OnNetMessage)
            ,NetMessageReg.Bind<GS2U_CrosArenaBattleHighRanks>(OnNetMessage)
        });
    }

    /// <summary>
    /// Cache filled lazily by GetArenaStageData; it is static and Uninitialize does not clear it.
    /// </summary>
    static ArenaStageData[] arenaStageData;

    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        UninitializeData();
    }

    public void UninitializeData()
    {
        ClearData();
    }

    /// <summary>
    /// isInArena is taken before any update is applied, so isFind is true only when the local
    /// player appears in this message and was not already listed. In that case UpdatePanel opens
    /// the prepare panel; otherwise a panel that is already open is only refreshed.
    /// </summary>
    void OnNetMessage(GS2U_UpdateArenaTeamMember msg)
    {
        bool isFind = false;
        ulong lpId = LPersistentData.lpRoleId;
        bool isInArena = GetArenaPlayerDataById(lpId) != null;
        if (msg != null && msg.m_teamMemberInfos != null)
        {
            for (int i = 0; i < msg.m_teamMemberInfos.Count; i++)
            {
                var memberInfo = msg.m_teamMemberInfos[i];
                UpdateArenaTeamMember(memberInfo);

                if (!isInArena && memberInfo != null && memberInfo.m_id == lpId)
                {
                    isFind = true;
                }
            }
        }

        UpdatePanel(isFind);
    }

    /// <summary>
    /// When the local player is the one removed, the whole list is cleared and the panel closed,
    /// and a kick prompt is shown if m_isMyself is false. Removing another member only drops that
    /// entry.
    /// </summary>
    void OnNetMessage(DeleteArenaTeamMember msg)
    {
        if (msg != null)
        {
            if (msg.m_id == LPersistentData.lpRoleId)
            {
                if (!msg.m_isMyself)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt
                        , TextManager.GetText_S(TextDef.team_kickPrompt)
                        , null
                        , null
                        , 0
                        , MsgPriority.Low, true, true);
                }

                ClearData();
                ClosePanel();
                UpdateMainPanelShowInfo();
            }
            else
            {
                var data = GetArenaPlayerDataById(msg.m_id);
                if (data != null)
                {
                    m_curArenaPlayerData.Remove(data);
                }

                UpdatePanel(false);
            }
        }
    }

    void OnNetMessage(GS2U_ArenaRoleList msg)
    {
        if (msg != null)
        {
            ArenaInfoPanel.Open(msg);
        }
    }

    /// <summary>
    /// The death is forwarded only when ArenaInfoPanel is already open; otherwise it is dropped.
    /// </summary>
    void OnNetMessage(GS2U_ArenaRoleDead msg)
    {
        if (msg != null)
        {
            var panel = UIManager.Instance.FindUISceneByType<ArenaInfoPanel>();
            if (panel != null)
            {
                panel.PlayerDead(msg.m_id);
            }
        }
    }

    void OnNetMessage(GS2U_ArenaBattleList msg)
    {
        if (msg != null)
        {
            ArenaResultPanel.Open(msg);
        }
    }

    void OnNetMessage(CrosArenaMatch msg)
    {
        if (msg != null)
        {
            isMatch = msg.m_isMatch;
        }
    }

    /// <summary>
    /// Unknown ids are ignored. Passing the entry to UpdatePanel refreshes only that member and
    /// skips the main-panel update.
    /// </summary>
    void OnNetMessage(ArenaTeamMemberPrepare msg)
    {
        if (msg != null)
        {
            var preapreData = GetArenaPlayerDataById(msg.m_id);
            if (preapreData != null)
            {
                preapreData.isPrepare = msg.m_isPrepare;

                UpdatePanel(false, preapreData);
            }
        }
    }

    void OnNetMessage(GS2U_CrosArenaBattleRanks msg)
    {
        if (msg != null)
        {
            ArenaRankPanel.Open(msg);
        }
    }

    void OnNetMessage(GS2U_CrosArenaBattleHighRanks msg)
    {
        if (msg != null)
        {
            ArenaRankPanel.Open(msg);
        }
    }

    /// <summary>
    /// Assigning through the isMatch setter instead of the field also refreshes the panels.
    /// </summary>
    public void ClearData()
    {
        m_curArenaPlayerData.Clear();

        isMatch = false;
    }

    /// <summary>
    /// Returns null for null info; otherwise returns the updated or newly added entry.
    /// </summary>
    public ArenaPlayerData UpdateArenaTeamMember(ArenaTeamMemberInfo info)
    {
        ArenaPlayerData data = null;
        if (info != null)
        {
            data = GetArenaPlayerDataById(info.m_id);
            if (data != null)
            {
                data.SetInfo(info);
            }
            else
            {
                data = new ArenaPlayerData(info);
                m_curArenaPlayerData.Add(data);
            }
        }
        return data;
    }

    public ArenaPlayerData GetArenaPlayerDataById(ulong id)
    {
        return m_curArenaPlayerData.Find(t => { return t.id == id; });
    }

    /// <summary>
    /// With needCreat true and an empty list, this adds the local player and sends U2GS_ReadyArena.
    /// If the local player leads a normal team, it also sends an add request for each other member.
    /// Otherwise it just returns the live list, which callers share.
    /// </summary>
    public List<ArenaPlayerData> GetArenaPlayerData(bool needCreat = false)
    {
        if (needCreat && m_curArenaPlayerData.Count <= 0)
        {
            m_curArenaPlayerData.Add(new ArenaPlayerData(LPersistentData.playerCode));

            U2GS_ReadyArena sendMsg = new U2GS_ReadyArena();
            Networker.sharedInstance.SendMessage(sendMsg);

            if (TeamManager.Instance.isLpLeader())
            {
                var lpId = LPersistentData.lpRoleId;
                var teamMembers = TeamManager.Instance.teamMembers;
                if (teamMembers != null)
                {
                    for (int i = 0; i < teamMembers.Count; i++)
                    {
                        if (teamMembers[i] != null && teamMembers[i].m_playerID != lpId)
                        {
                            U2GS_AddArenaTeamMember sendMemberMsg = new U2GS_AddArenaTeamMember();
                            sendMemberMsg.m_id = teamMembers[i].m_playerID;
                            Networker.Instance.SendMessage(sendMemberMsg);
                        }
                    }
                }
            }
        }

        return m_curArenaPlayerData;
    }

    /// <summary>
    /// An empty list returns true, and a null entry counts as not ready.
    /// </summary>
    public bool AllPlayerIsPrepare()
    {
        bool result = true;
        for (int i = 0; i < m_curArenaPlayerData.Count; i++)
        {
            if (m_curArenaPlayerData[i] == null || !m_curArenaPlayerData[i].isPrepare)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    public bool LPIsLeader()
    {
        var data = GetArenaPlayerDataById(LPersistentData.lpRoleId);
        return data != null && data.isLeader;
    }

    /// <summary>
    /// needOpen opens or reuses the prepare panel; otherwise only an already open panel is updated.
    /// A null info means a full refresh, which also updates the main-panel button.
    /// </summary>
    public void UpdatePanel(bool needOpen, ArenaPlayerData info = null)
    {
        ArenaPreparePanel panel = null;
        if (needOpen)
        {
            panel = ArenaPreparePanel.Open();
        }
        else
        {
            panel = UIManager.Instance.FindUISceneByType<ArenaPreparePanel>();
        }

        if (panel != null)
        {
            panel.UpdatePlayerInfo(info, m_isMatch);
        }

        if (info == null)
        {
            UpdateMainPanelShowInfo();
        }
    }

    public void UpdatePanelMatch(bool isMatch)
    {
        ArenaPreparePanel panel = UIManager.Instance.FindUISceneByType<ArenaPreparePanel>();
        if (panel != null)
        {
            panel.UpdateIsMatch(isMatch);
        }

        UpdateMainPanelShowInfo();
    }

    /// <summary>
    /// Acts only when the arena daily is valid and IsDailyActive(25) passes. With members, the text
    /// shows the count and m_maxArenaCount, using the matching text or the member text depending on
    /// isMatch; with none, it shows the join prompt. The button reopens the prepare panel.
    /// </summary>
    public void UpdateMainPanelShowInfo()
    {
        if (DailyManager.Instance.CheckValid(DailyType.CrossServerArena) && DailyManager.Instance.IsDailyActive(25))
        {
            string showInfo = string.Empty;
            if (m_curArenaPlayerData.Count > 0)
            {
                showInfo = string.Format(TextManager.GetText_S(isMatch ? TextDef.teamSetup_matching : TextDef.team_memberFoodHint)
                     , m_curArenaPlayerData.Count, m_maxArenaCount);
            }
            else
            {
                showInfo = TextManager.GetText_S(Locale.TextDef.crossServer_Arena_Match);
            }

            MainPanel.SetTempActivityBtn(showInfo, "Notice_1", () =>
            {
                ArenaPreparePanel.Open();
            });
        }
    }
    
    public void ClosePanel()
    {
        ArenaPreparePanel.Close();
    }

    /// <summary>
    /// The stages are sorted ascending, so the loop keeps the last description whose threshold is
    /// not above value and stops at the first higher one. With thresholds 0, 100, 300, a value of
    /// 150 gives the 100 stage; a value below every threshold returns the empty string.
    /// </summary>
    public static string GetArenaDesc(int value)
    {
        string result = string.Empty;
        ArenaStageData[] data = CrossServerArenaManager.GetArenaStageData;
        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] != null)
                {
                    if (value < data[i].stageValue)
                    {
                        break;
                    }
                    else
                    {
                        result = data[i].stageDesc;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Indexes 1 to 6 select their own stage name; any other index falls back to the first.
    /// </summary>
    public static string GetArenaDescByIndex(int index)
    {
        TextDef result;

        switch (index)
        {
            case 1:
                {
                    result = TextDef.crossServer_Arena_StageName1;
                    break;
                }
            case 2:
                {
                    result = TextDef.crossServer_Arena_StageName2;
                    break;
                }
            case 3:
                {
                    result = TextDef.crossServer_Arena_StageName3;
                    break;
                }
            case 4:
                {
                    result = TextDef.crossServer_Arena_StageName4;
                    break;
                }
            case 5:
                {
                    result = TextDef.crossServer_Arena_StageName5;
                    break;
                }
            case 6:
                {
                    result = TextDef.crossServer_Arena_StageName6;
                    break;
                }
            default:
                {
                    result = TextDef.crossServer_Arena_StageName1;
                    break;
                }
        }

        return TextManager.GetText_S(result);
    }

    public static ArenaStageData[] GetArenaStageData
    {
        get
        {
            if (arenaStageData == null)
            {
                // Each config row must hold at least two ints, the threshold and then the
                // stage-name index; a shorter or null row leaves a null slot.
                var data = Cfgglobalsetup.GetIntArray_2d("arena_Title");
                if (data != null)
                {
                    int count = data.Length;
                    arenaStageData = new ArenaStageData[count];
                    for (int i=0;i<count;i++)
                    {
                        if (data[i] != null && data[i].Length >= 2)
                        {
                            ArenaStageData info = new ArenaStageData();

                            info.stageValue = data[i][0];
                            info.stageDesc = GetArenaDescByIndex(data[i][1]);
                            arenaStageData[i] = info;
                        }
                    }
                }

                // Bubble sort ascending by stageValue, so GetArenaDesc can stop at the first
                // higher threshold.
                if (arenaStageData != null)
                {
                    for (int i=0;i<arenaStageData.Length-1;i++)
                    {
                        for (int j=0;j<arenaStageData.Length-i-1;j++)
                        {
                            if (arenaStageData[j].stageValue > arenaStageData[j + 1].stageValue)
                            {
                                ArenaStageData temp = arenaStageData[j];
                                arenaStageData[j] = arenaStageData[j + 1];
                                arenaStageData[j + 1] = temp;
                            }
                        }
                    }
                }
            }

            // Stays null when the config lookup returned null, in which case the next call reads
            // the config again.
            return arenaStageData;
        }
    }

    public class ArenaStageData
    {
        public int stageValue;
        public string stageDesc;
    }
}
