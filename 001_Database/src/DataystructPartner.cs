using System;
using System.Collections.Generic;

using UnityEngine;

using Locale;                        //读技能和法术服的文字表有用
using Database;
using Common;
using Network.Messages;

/// <summary>
/// Client-side record of a partner team, filled from server messages.
/// </summary>
public class PartnerTeamInfo
{
    public long m_teamID;

    /// <summary>
    /// 最大成员数.
    /// </summary>
    public int max_member;

    /// <summary>
    /// 收益等级.
    /// </summary>
    public int m_profitLevel;

    /// <summary>
    /// Initialized empty so callers can iterate without a null check.
    /// </summary>
    public List<PartnerMemberInfo> m_partnerMemberInfoList = new List<PartnerMemberInfo>();
}

public class PartnerTaskInfo
{
    public List<PartnerTask> m_partnerTaskList = new List<PartnerTask>();
}

public class PartnerMemberInfo
{
    /// <summary>
    /// 玩家id.
    /// </summary>
    public UInt64 m_playerID;

    /// <summary>
    /// 玩家名字.
    /// </summary>
    public string m_playerName = string.Empty;
    /// <summary>
    /// 头像信息.
    /// </summary>
    public int m_head = 1;
    /// <summary>
    /// 玩家等级.
    /// </summary>
    public UInt16 m_level;
    /// <summary>
    /// 玩家今日活跃度.
    /// </summary>
    public uint m_todayActive;
    /// <summary>
    /// 玩家周活跃度.
    /// </summary>
    public uint m_weekActive;

    /// <summary>
    /// 玩家今日最大活跃度.
    /// </summary>
    public uint m_todayMaxActive;

    /// <summary>
    /// 未在线持续时间.
    /// </summary>
    public UInt64 m_leaveTime;
    /// <summary>
    /// 职业.
    /// </summary>
    public Career m_career;
    /// <summary>
    /// 种族.
    /// </summary>
    public  Race m_race;
    /// <summary>
    /// 性别.
    /// </summary>
    public Sex m_sex;
    /// <summary>
    /// 上线时间是否满足.
    /// </summary>
    public bool m_onlineTimeEnough;
    /// <summary>
    /// 款式ID.
    /// </summary>
    public int m_styleId;
    /// <summary>
    /// 地图ID.
    /// </summary>
    public int m_mapId;
    /// <summary>
    /// 玩家装备列表.
    /// </summary>
    public List<PlayerEquip> m_equipIDList;

    /// <summary>
    /// 玩家装备等级列表
    /// </summary>
    public List<PlayerEquipLevel> m_equipLevelList;
    /// <summary>
    /// 定装时装列表.
    /// </summary>
    public List<Int32> m_fashionIDs;
    /// <summary>
    /// 伙伴关系
    /// </summary>
    public PartnerRelation m_relation = PartnerRelation.Undefine;
    /// <summary>
    /// 翅膀等级.
    /// </summary>
    public int wingLevel = 0;
}

/// <summary>
/// Pairs a task ID with the current progress toward that task.
/// </summary>
public class PartnerTask
{
    public int m_taskId;
    public int m_taskProgress;
}
