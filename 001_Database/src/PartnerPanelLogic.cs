/*
 * Keeps the client's copy of the player's partner team and answers the server's partner messages.
 * When a team snapshot arrives, OnRecv_TeamMemberInfo clears the team and task data, sets the team
 * flag, builds the member list and then rebuilds the task list from counts that HandleTaskCount
 * stored earlier. The local player's equipment is filled at once from their own backpack and
 * properties. For every other member a player-info request is sent, and its reply is merged in
 * later by OnRecv_PartnerEquip. Task counts survive each rebuild and are cleared only by the two
 * login-reset methods, next to the static text formatters and the two invite dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Network;
using Network.Messages;
using Goods;
using Locale;
using Common;

public class PartnerPanelLogic : Singleton<PartnerPanelLogic>
{
    /// <summary>
    /// 1小时的秒数
    /// </summary>
    const uint m_oneHoursSecondes = 3600;

    /// <summary>
    /// 1天的秒数
    /// </summary>
    const uint m_oneDaySecondes = 86400;

    ///<summary>
    ///是否从好友界面中点击的伙伴功能
    ///</summary>
    public bool isClickForPanel;

    /// <summary>
    /// m_teamID is only ever set to one of these two values here, so it acts as a flag for "the
    /// server sent at least one member" and is not a real team identifier.
    /// </summary>
    public const int invalidTeamId = 0;
    public const int validTeamId = 1;

    /// <summary>
    /// 离线天数显示上限
    /// </summary>
    private const int m_maxLeftDay = 99;

    ///<summary>
    ///任务index=>useCount
    ///</summary>
    private Dictionary<uint, uint> m_taskCount = new Dictionary<uint, uint>();
    
    /// <summary>
    /// 与本人的关系
    /// </summary>
    private PartnerRelation m_myRelation = PartnerRelation.Undefine;
    /// <summary>
    /// Returns the same object every time, because the field is never reassigned here; a rebuild
    /// clears and refills its list, so any reference a caller holds sees the new data.
    /// </summary>
    public PartnerTeamInfo partnerTeamInfo
    {
        get
        {
            return m_partnerTeamInfo;
        }
    }
    public PartnerTaskInfo partnerTaskInfo
    {
        get
        {
            return m_partnerTaskInfo;
        }
    }
    /// <summary>
    /// A new snapshot does not reset this value; if the local player is not among the members, the
    /// previous relation stays until BackToLoginClearData.
    /// </summary>
    public PartnerRelation myRelation
    {
        get
        {
            return m_myRelation;
        }
    }

    /// <summary>
    /// 伙伴组队信息，不要保存任务信息
    /// </summary>
    PartnerTeamInfo m_partnerTeamInfo = new PartnerTeamInfo();
    /// <summary>
    /// 伙伴的任务信息，不要保存组队信息
    /// </summary>
    PartnerTaskInfo m_partnerTaskInfo = new PartnerTaskInfo();

    public void Request_Partner()
    {
        
    }

    /// <summary>
    /// 通过roleId获取伙伴组队信息
    /// </summary>
    /// <param name="roleId"></param>
    /// <returns></returns>
    public PartnerMemberInfo GetMemberInfo(ulong roleId)
    {
        // Linear search that returns the first member with a matching ID, or null when none
        // matches.
        PartnerMemberInfo info = null;
        for (int i = 0; i < m_partnerTeamInfo.m_partnerMemberInfoList.Count;i++)
        {
            if (m_partnerTeamInfo.m_partnerMemberInfoList[i].m_playerID == roleId)
            {
                info = m_partnerTeamInfo.m_partnerMemberInfoList[i];
                break;
            }
        }
        return info;
    }

    public void OnRecv_TeamMemberInfo(GS2U_RequestCompanion msg)
    {
        // Clearing must come first, because AddPartnerMember and InitTask only append; skipping it
        // would duplicate members and tasks on every snapshot.
        ClearForPartnerInitMsgData();

        InitTeamInfo(msg);
        InitMember(msg);
        InitTask();

        isClickForPanel = false;
    }

    /// <summary>
    /// Overwrites rather than adds, so the stored value is the latest count the caller passed in.
    /// The task list only picks it up on the next OnRecv_TeamMemberInfo, because InitTask runs only
    /// there.
    /// </summary>
    public void HandleTaskCount(uint taskId, uint value)
    {
        if (!m_taskCount.ContainsKey(taskId))
        {
            m_taskCount.Add(taskId, value);
        }
        else
        {
            m_taskCount[taskId] = value;
        }
    }

    public uint GetTaskCount(uint taskId)
    {
        uint value = 0;
        // A task that was never recorded returns 0, because TryGetValue leaves the out value at
        // default on a miss.
        m_taskCount.TryGetValue(taskId, out value);
        return value;
    }

    /// <summary>
    /// 清除服务器初始化消息传递过来的数据
    /// </summary>
    private void ClearForPartnerInitMsgData()
    {
        m_partnerTeamInfo.m_teamID = invalidTeamId;
        m_partnerTeamInfo.m_profitLevel = 0;
        m_partnerTeamInfo.m_partnerMemberInfoList.Clear();

        m_partnerTaskInfo.m_partnerTaskList.Clear();
    }

    private void InitTeamInfo(GS2U_RequestCompanion msg)
    {
        // The member cap is copied even when the member list is empty or null.
        m_partnerTeamInfo.max_member = msg.m_max_member;
        if (msg.m_members == null || msg.m_members.Count <= 0)
        {
            m_partnerTeamInfo.m_teamID = invalidTeamId;
        }
        else
        {
            m_partnerTeamInfo.m_teamID = validTeamId;
        }
        m_partnerTeamInfo.m_profitLevel = msg.m_profileLevel;
    }

    private void InitMember(GS2U_RequestCompanion msg)
    {
        if (msg.m_members != null)
        {
            for (int i = 0; i < msg.m_members.Count; i++)
            {
                AddPartnerMember(msg.m_members[i]);
                // Matches the member against the local role ID to record the local player's
                // relation; if several entries matched, the last one would win.
                if (msg.m_members[i].m_roleid == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                {
                    m_myRelation = (PartnerRelation)msg.m_members[i].m_relation;

                }
            }
        }
        //伙伴按照是否在线排序（离线时间从小到大），队长排在最前面
        m_partnerTeamInfo.m_partnerMemberInfoList.Sort(SortByOnline);
    }

    /// <summary>
    /// Orders by leave time ascending, so online members (leave time 0) come first. For example,
    /// a=0 and b=7200 returns -1, which puts a first. On equal times a team leader goes ahead of a
    /// non-leader, and a null on either side compares as equal.
    /// </summary>
    private int SortByOnline(PartnerMemberInfo a, PartnerMemberInfo b)
    {
        if (a != null && b != null)
        {
            if (a.m_leaveTime < b.m_leaveTime)
            {
                return -1;
            }
            else if (a.m_leaveTime > b.m_leaveTime)
            {
                return 1;
            }
            else
            {
                //队长排在前面
                if (a.m_relation == PartnerRelation.TeamLeader && (b.m_relation != PartnerRelation.TeamLeader))
                {
                    return -1;
                }
                else if (b.m_relation == PartnerRelation.TeamLeader && (a.m_relation != PartnerRelation.TeamLeader))
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 增加伙伴,伙伴容错 伙伴与本人拼装装备
    /// </summary>
    /// <param name="msgMember"></param>
    private PartnerMemberInfo AddPartnerMember(CompanionMember msgMember)
    {
        PartnerMemberInfo member = new PartnerMemberInfo();

        member.m_level = msgMember.m_lvl;
        member.m_playerID = msgMember.m_roleid;
        member.m_playerName = msgMember.m_name;
        member.m_relation = (PartnerRelation)msgMember.m_relation;
        member.m_todayActive = msgMember.m_cur_lively;
        member.m_weekActive = msgMember.m_all_lively;
        member.m_todayMaxActive = msgMember.m_max_lively;
        member.m_leaveTime = msgMember.m_offlinetime;
        member.m_career = (Career)(int)msgMember.m_career;
        member.m_race = (Race)msgMember.m_race;
        member.m_sex = (Sex)msgMember.m_sex;
        member.m_head = (int)msgMember.m_head;
        member.m_onlineTimeEnough = msgMember.m_onlineTimeEnough;
        // A map ID is kept only for members who are online (offline time 0); offline members get
        // 0.
        if (msgMember.m_offlinetime == 0)
        {
            member.m_mapId = msgMember.m_mapID;
        }
        else
        {
            member.m_mapId = 0;
        }
        // A style ID of 0 falls back to the default animation for the member's career from the
        // config table.
        if (msgMember.m_styleID == 0)
        {
            member.m_styleId = Database.Cfgpartner_animation.CareerDefaultAniId((int)msgMember.m_career);
        }
        else
        {
            member.m_styleId = msgMember.m_styleID;
        }
        m_partnerTeamInfo.m_partnerMemberInfoList.Add(member);

        // The local player's equipment comes from local data at once; any other member needs a
        // server round trip that ends in OnRecv_PartnerEquip.
        if (PelnoTra.LPersistentData.props != null && msgMember.m_roleid == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
        {
            SetEquipOfSelf(member);
        }
        else
        {
            RequsetPartnerEquip(msgMember.m_roleid);
        }

        return member;
    }

    private void RequsetPartnerEquip(UInt64 roleId)
    {
        U2GS_RequestPlayerInfo msg = new U2GS_RequestPlayerInfo();
        msg.m_roleID = roleId;
        Networker.Instance.SendMessage(msg);
    }

    public void OnRecv_PartnerEquip(GS2U_SendPropList msg)
    {
        // A reply for a role that is no longer in the member list, for instance after a rebuild,
        // is ignored.
        PartnerMemberInfo member = GetMemberInfo(msg.m_roleID);
        if (member != null)
        {
            // If the reply concerns the local player, local backpack data is used instead of the
            // message contents.
            if (PelnoTra.LPersistentData.props != null && msg.m_roleID == PelnoTra.LPersistentData.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID))
            {
                SetEquipOfSelf(member);
            }
            else
            {
                member.m_equipIDList = msg.m_equipIDList;
                member.m_equipLevelList = msg.m_equipLevelList;
                member.m_fashionIDs = msg.m_fashionIDs;
            }
        }
    }

    private void SetEquipOfSelf(PartnerMemberInfo info)
    {
        if (info != null && PelnoTra.LPersistentData.props != null)
        {
            //装备idList，External模式拼装没有更新的装备数据
            if (BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress).m_goodsOfIndex != null)
            {
                if (info.m_equipIDList != null)
                {
                    info.m_equipIDList.Clear();
                }
                else
                {
                    info.m_equipIDList = new List<PlayerEquip>();
                }

                // Checks dress slots 0 to 3. Empty slots are skipped, so the list can hold fewer
                // than four entries and an entry's position does not show which slot it came from.
                for (byte id = 0; id <= 3; id++)
                {
                    PlayerEquip playerEquip = new PlayerEquip();
                    Goods.GoodsInfoBase goodInfo = BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, id);
                    if (goodInfo != null)
                    {
                        playerEquip.m_equipID = goodInfo.m_id;
                        info.m_equipIDList.Add(playerEquip);
                    }
                }
            }

            //装备强化等级、装备精炼等级
            info.m_equipLevelList = new List<PlayerEquipLevel>();
            // Walks the attribute range between the two markers and stores each one's offset as
            // its type; for example, the attribute at Begin+2 gets m_type 2. Casting the level to
            // byte keeps only its low 8 bits.
            for (RolebaseAttribute att = RolebaseAttribute.__EquipRefiningBegin; att < RolebaseAttribute.__EquipRefiningEnd; att++)
            {
                PlayerEquipLevel level = new PlayerEquipLevel();
            
                level.m_level = (byte)PelnoTra.LPersistentData.props.GetBaseProp<int>(att);
                level.m_type =(byte)( att - RolebaseAttribute.__EquipRefiningBegin);
                info.m_equipLevelList.Add(level);
            }
        }
    }

    private void InitTask()
    {
        // Takes the keys as a snapshot, and the task order follows dictionary enumeration, which
        // is not guaranteed to be insertion order.
        List<uint> keys = m_taskCount.Keys.ToList();
        if (keys != null)
        {
            for (int i = 0; i < keys.Count; i++)
            {
                PartnerTask task = new PartnerTask();
                task.m_taskId = (int)keys[i];
                task.m_taskProgress = ((int)m_taskCount[keys[i]]);
                m_partnerTaskInfo.m_partnerTaskList.Add(task);
            }
        }
    }

    /// <summary>
    /// 别人邀请组队确认界面
    /// </summary>
    /// <param name="msg"></param>
    public void OnRecv_MakePartnerRequest(GS2U_RecvInviteFriend msg)
    {
        ButtonInformation leftBtn = new ButtonInformation();
        ButtonInformation rightBtn = new ButtonInformation();

        leftBtn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        // Both handlers capture msg and send the same companion ID; they differ only in m_isAgree.
        leftBtn.buttonDelegate = delegate(GameObject go)
        {
            U2GS_AgreeInvite req = new U2GS_AgreeInvite();
            req.m_companionID = msg.m_companionID;
            req.m_isAgree = true;
            Networker.Instance.SendMessage(req);
        };
        rightBtn.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        rightBtn.buttonDelegate = delegate(GameObject go)
        {
            U2GS_AgreeInvite req = new U2GS_AgreeInvite();
            req.m_companionID = msg.m_companionID;
            req.m_isAgree = false;
            Networker.Instance.SendMessage(req);
        };

        string tips = string.Format(TextManager.GetText_S(TextDef.partner_beInvited), msg.m_name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.TeamInvite, tips, leftBtn, rightBtn, 0, MsgPriority.Low, true, true);
    }


    /// <summary>
    /// 得到离线时间描述
    /// </summary>
    /// <param name="leaveTime"></param>
    /// <returns></returns>
    public static string GetLeaveTimeDescrible(UInt64 leaveTime)
    {
        string result = string.Empty;
        // leaveTime is unsigned, so this branch is taken only at 0, which means online.
        if (leaveTime <= 0)
        {
            //"在线"
            result = TextManager.GetText_S(TextDef.guild_lobby_online);
        }
        else if (leaveTime < m_oneDaySecondes)
        {
            //"N小时前离线"
            result = string.Format(TextManager.GetText_S(TextDef.partner_show_hours), leaveTime / m_oneHoursSecondes + 1);
        }
        else
        {
            // Days are floored and then capped at m_maxLeftDay; for example, 90000 seconds shows
            // 1, and 9,000,000 seconds (104 days) shows 99.
            int day = (int)(leaveTime / m_oneDaySecondes);
            //"N天前离线"
            result = string.Format(TextManager.GetText_S(TextDef.partner_show_days), day > m_maxLeftDay ? m_maxLeftDay : day);
        }
        return result;
    }

    /// <summary>
    /// 得到关系描述
    /// </summary>
    /// <param name="relation"></param>
    /// <returns></returns>
    public static string GetRelationDescrible(PartnerRelation relation)
    {
        string result = string.Empty;
        // Any other relation, such as Undefine, returns an empty string.
        if (relation == PartnerRelation.TeamLeader)
        {
            //"队长"
            result = TextManager.GetText_S(TextDef.C_10);
        }
        else if (relation == PartnerRelation.Self)
        {
            //"自己"
            result = TextManager.GetText_S(TextDef.partner_show_self);
        }
        else if (relation == PartnerRelation.Partner)
        {
            //"普通伙伴"
            result = TextManager.GetText_S(TextDef.partner_show_partner);
        }
        return result;
    }

    /// <summary>
    /// 进入登录界面在清理数据
    /// </summary>
    public void EnterToLoginInitData()
    {
        ClearForPartnerInitMsgData();
        m_taskCount.Clear();
    }

    public void BackToLoginClearData()
    {
        ClearForPartnerInitMsgData();
        m_taskCount.Clear();

        m_myRelation = PartnerRelation.Undefine;

        isClickForPanel = false;
    }

    /// <summary>
    /// 其他伙伴圈玩家被请求回
    /// </summary>
    /// <param name="msg"></param>
    public static void OnRecv_PartnerAskForHelp(GS2U_InviteFriendToMe msg)
    {
        ButtonInformation leftBtn = new ButtonInformation();
        ButtonInformation rightBtn = new ButtonInformation();

        leftBtn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        leftBtn.buttonDelegate = delegate(GameObject go)
        {
            U2GS_ToTargetFriendResult msgResult = new U2GS_ToTargetFriendResult();
            msgResult.m_inviteRoleID = msg.m_inviteRoleID;
            msgResult.m_comming = true;
            Networker.Instance.SendMessage(msgResult);
        };
        rightBtn.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        rightBtn.buttonDelegate = delegate(GameObject go)
        {
            U2GS_ToTargetFriendResult msgResult = new U2GS_ToTargetFriendResult();
            msgResult.m_inviteRoleID = msg.m_inviteRoleID;
            msgResult.m_comming = false;
            Networker.Instance.SendMessage(msgResult);
        };

        string tips = string.Format(TextManager.GetText_S(TextDef.partner_askForHelpTip), msg.m_inviteName);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.PartnerHelp, tips, leftBtn, rightBtn, 0, MsgPriority.Low, true, true);
    }
}
