/*
 * Keeps the client's record of achievement progress and badge collections, fed by four server
 * messages that Initialize registers. The schedule-list and single-schedule handlers fill and
 * update m_dicSchedule by achievement ID. Each update files the ID in m_dicTypeCanRequest, whose
 * per-type lists the Check methods read to drive red points. The badge-list and single-badge
 * handlers fill m_dicBadge by map ID and keep the owned count. UI code pulls ordered AchieveItem
 * lists built from the stored schedules and the configuration rows. Initialize must run before any
 * handler, because it creates the dictionaries they write to.
 */
using Database;
using Network;
using Network.Messages;
using UnityEngine;
using System.Collections.Generic;
using Common;
using PelnoTra;
using System.Linq;
using System;
using Locale;

using WordTable = System.Collections.Generic.List<string>;
using IdList = System.Collections.Generic.List<int>;
using WordTableIter = System.Collections.Generic.List<string>.Enumerator;
using IdListIter = System.Collections.Generic.List<int>.Enumerator;

/// <summary>
/// Uninitialize empties the collections but keeps the dictionary objects and their per-type and
/// per-map keys, so the handlers can run again without a new Initialize.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
    /// <summary>
    /// Wraps one collection configuration row. GetAllBadgeItems builds one per badge map.
    /// </summary>
    public class BadgeItem
    {
        public Cfgachievecollection m_badgeInfo;
        public BadgeItem(Cfgachievecollection info)
        {
            m_badgeInfo = info;
        }
    }

    /// <summary>
    /// Display snapshot of one achievement. Name, description, points, diamonds and step count are
    /// computed once, by GenProperty in the constructor. Id, CompleteID, CompleteNum and RewardStep
    /// read the current schedule on every call.
    /// </summary>
    public class AchieveItem
    {
        public AchieveSchedule m_schedule;
        public string m_name;
        public string m_description;
        public int m_point;
        public int m_diamend;
        public int m_totalStep;
        public bool hadClick;

        public AchieveItem(AchieveSchedule sche)
        {
            m_schedule = sche;
            GenProperty();
        }

        public int Id
        {
            get
            {
                return m_schedule.m_achieveID;
            }
        }

        public int CompleteID
        {
            get
            {
                return m_schedule.m_scheduleCompleteID;
            }
        }

        public uint CompleteNum
        {
            get
            {
                return m_schedule.m_scheduleCompleteNum;
            }
        }

        public int TargetNum
        {
            get
            {
                // Looks up configuration on every read and takes the target for the current reward
                // ID, that is, the next step still to be rewarded.
                return Cfgachievement.Get(m_schedule.m_achieveID).GetTargetNum(m_schedule.m_scheduleRewardID);
            }
        }

        public int RewardStep
        {
            get
            {
                return m_schedule.m_scheduleRewardID;
            }
        }

        /// <summary>
        /// Replaces only the schedule. The text and reward fields keep their old values until
        /// GenProperty is called again.
        /// </summary>
        public void UpdateSchedule(AchieveSchedule sche)
        {
            m_schedule = sche;
        }

        public void GenProperty()
        {
            Cfgachievement data = Cfgachievement.Get(Id);
            if (data != null)
            {
                m_name = data.name;
                // When the reward ID has reached the step count, the item reads the step below it.
                // So with 3 steps, reward ID 3 shows step 2, while reward ID 1 shows step 1.
                int reward_step = (int)(data.GetStepCount() == m_schedule.m_scheduleRewardID ? m_schedule.m_scheduleRewardID - 1 : m_schedule.m_scheduleRewardID);
                List<int> reward = data.GetReward(reward_step);
                if (reward != null)
                {
                    // The reward list is read by position: entry 1 is points and entry 2 is
                    // diamonds. Entry 0 is not used here.
                    m_diamend = reward[2];
                    m_point = reward[1];
                    m_description = data.Getdescription(reward_step);
                }
                m_totalStep = data.GetStepCount();
            }
        }
    }

    /// <summary>
    /// Built lazily from the map field of every collection row, in GetAll order. The setter can
    /// replace it.
    /// </summary>
    private List<int> m_badgeIds;

    public List<int> BadgeIds
    {
        get
        {
            if (m_badgeIds == null)
            {
                m_badgeIds = new List<int>();
                Cfgachievecollection[] all = Cfgachievecollection.GetAll();
                for (int i = 0; i < all.Length; ++i)
                {
                    m_badgeIds.Add(all[i].map);
                }
            }
            return m_badgeIds;
        }
        set { m_badgeIds = value; }
    }


    private Network.NetMessageReg     m_msgReg;

    private Dictionary<int, AchieveSchedule> m_dicSchedule;   // key --- achieveID
    /// <summary>
    /// Achievement IDs per type whose completed step is ahead of the rewarded step. Initialize
    /// creates keys 0 to TypeCount-1, and an achievement files under its configuration type minus
    /// one.
    /// </summary>
    public Dictionary<int, List<int>> m_dicTypeCanRequest;  // key---type  value -- id
    /// <summary>
    /// The badge handlers fill this with map IDs as keys and owned item IDs as values.
    /// </summary>
    public Dictionary<int, List<uint>> m_dicBadge;          // key --- achieveID

    /// <summary>
    /// Holds four names. A null value makes every Check method return false, and its length bounds
    /// the loop in CheckComlateAchievement.
    /// </summary>
    public string[] m_typeNames = null;
    /// <summary>
    /// Number of per-type lists created in m_dicTypeCanRequest.
    /// </summary>
    private const int TypeCount = 6;

    /// <summary>
    /// Mirrors the local player's PriProp_Achieve value, refreshed by OnPointsChanged.
    /// </summary>
    public int m_achievePoints;

    /// <summary>
    /// Running diamond total. The schedule list seeds it and each claimed reward step adds to it.
    /// Only Initialize and Uninitialize reset it.
    /// </summary>
    public int m_diamends;

    private int m_badgesTotalCount;
    private int m_badgesCurrentCount;

    private int m_achiLevel;
    /// <summary>
    /// Minimum local-player level at which OnGS2U_BadgeInfo shows its badge pop-up and item prompt.
    /// </summary>
    private int m_badgeLevel;

    public Dictionary<int, AchieveSchedule> DicSchedule
    {
        get { return m_dicSchedule; }
        set { m_dicSchedule = value; }
    }
    public int BadgesCurrentCount
    {
        get { return m_badgesCurrentCount; }
        set { m_badgesCurrentCount = value; }
    }

    public int BadgesTotalCount
    {
        get { return m_badgesTotalCount; }
        set { m_badgesTotalCount = value; }
    }

    public override void Initialize()
    {
        m_typeNames = new string[] { 
            TextManager.GetText_S(TextDef.common_braveRoad), 
            TextManager.GetText_S(TextDef.common_endlessWealth),
            TextManager.GetText_S(TextDef.common_peak_of_perfection),
            TextManager.GetText_S(TextDef.common_sociality)};

        // The dictionaries are created before the handlers are registered below, since the
        // handlers write to them.
        m_dicSchedule = new Dictionary<int, AchieveSchedule>();
        m_dicBadge = new Dictionary<int, List<uint>>();
        m_dicTypeCanRequest = new Dictionary<int, List<int>>();

        m_badgesTotalCount = Cfgachievecollection.GetTotalItemsCount();

        // One list per type index 0..5. CachedIdIfCanRequest therefore finds a list only for
        // configuration types 1 to 6 and skips any other type.
        for (int i = 0; i < TypeCount; ++i)
        {
            m_dicTypeCanRequest.Add(i, new List<int>());
        }

        m_achievePoints = 0;
        m_diamends = 0;

        m_msgReg = new Network.NetMessageReg(
            NetMessageReg.MakePair(Network.Messages.MessageType.MSG_GS2U_AchieveScheduleList, OnGS2U_AchieveScheduleList),
            NetMessageReg.MakePair(Network.Messages.MessageType.MSG_GS2U_AchieveSchedule, OnGS2U_AchieveSchedule),
            NetMessageReg.MakePair(Network.Messages.MessageType.MSG_GS2U_BadgeInfoList, OnGS2U_BadgesList),
            NetMessageReg.MakePair(Network.Messages.MessageType.MSG_GS2U_BadgeInfo, OnGS2U_BadgeInfo)
            );

        int ach_l = Cfgglobalsetup.GetInt("achievement_level");
        // A configuration value of 0 falls back to 20. Any other value is used as read.
        m_achiLevel = ach_l == 0 ? 20 : ach_l;
        int bag_l = Cfgglobalsetup.GetInt("badge_level");
        m_badgeLevel = bag_l == 0 ? 20 : bag_l;

        // Fires for every attribute change, not only changes to achievement points.
        Game.Sig.property.slot_AttributeChange_int += OnPointsChanged;
    }

    /// <summary>
    /// The per-type lists and per-map badge lists are emptied in place rather than removed, so
    /// their keys stay for the next session's handlers.
    /// </summary>
    public override void Uninitialize()
    {
        m_achievePoints = 0;
        m_diamends = 0;
        m_dicSchedule.Clear();
        m_badgesCurrentCount = 0;
        foreach(List<int> type_values in m_dicTypeCanRequest.Values)
        {
            type_values.Clear();
        }

        foreach( List<uint> nid in m_dicBadge.Values)
        {
            nid.Clear();
        }
    }

    /// <summary>
    /// Ignores the type and value arguments. On any change for the local player, it re-reads the
    /// achievement-point property in full.
    /// </summary>
    private void OnPointsChanged(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null)
        {
            if (character.IsLocalPlayer())
            {
                m_achievePoints = character.props.GetBaseProp<int>(RolebaseAttribute.PriProp_Achieve);
            }
        }
    }

    /// <summary>
    /// The ID is cast to ushort, so values above 65535 wrap.
    /// </summary>
    public void RequestAchieveValue(int id)
    {
        U2GS_ReceiveAchieveValue send_msg = new U2GS_ReceiveAchieveValue();
        send_msg.m_achieveID = (ushort)id;
        Networker.Instance.SendMessage(send_msg);
    }

    #region callback

    /// <summary>
    /// Only updates achievements already in m_dicSchedule; IDs not stored there are ignored. Same
    /// reward ID with a new complete ID means a step was finished, which may show a pop-up. A new
    /// reward ID with the same complete ID means a reward was taken, which adds diamonds. In every
    /// known case, it copies the fields, refiles the ID, resets the open panel and marks all five
    /// red points.
    /// </summary>
    private void OnGS2U_AchieveSchedule(Network.Messages.BaseMessage msg)
    {
        GS2U_AchieveSchedule ach_data = msg as GS2U_AchieveSchedule;

        AchieveSchedule achScheduleOrig = null;
        m_dicSchedule.TryGetValue((int)ach_data.m_achieveID, out achScheduleOrig);

        if (achScheduleOrig != null)
        {
            // Pop-up path: a new step was completed while the rewarded step stayed the same.
            if (achScheduleOrig.m_scheduleRewardID == ach_data.m_scheduleRewardID && achScheduleOrig.m_scheduleCompleteID != ach_data.m_scheduleCompleteID)
            {
                achScheduleOrig.m_scheduleCompleteID = ach_data.m_scheduleCompleteID;
                achScheduleOrig.m_scheduleCompleteNum = ach_data.m_scheduleCompleteNum;
                achScheduleOrig.m_scheduleRewardID = ach_data.m_scheduleRewardID;
                if(MainMenuPanel.IsMenuActive(TMenuType.Achievement))
                {
                    Cfgachievement achievement = Cfgachievement.Get(achScheduleOrig.m_achieveID);
                    // Type 999 achievements never get a pop-up.
                    if (achievement.type != 999)
                    {
                        NewAchievementPanel pop = Singleton<SinglePanelMgr>.Instance.GetNewAchievementPanel();
                        // A pop-up is built only when none is open; otherwise this update shows
                        // nothing.
                        if (pop == null)
                        {
                            pop = Singleton<SinglePanelMgr>.Instance.NewAchievementPanel;
                            AchieveItem it = GenAchiItem(achScheduleOrig);
                            if (it != null)
                            {
                                pop.m_achi = it;
                                pop.OnStartData();
                            }                            
                        }
                    }
                }
            }
            else if(achScheduleOrig.m_scheduleRewardID != ach_data.m_scheduleRewardID && achScheduleOrig.m_scheduleCompleteID == ach_data.m_scheduleCompleteID)
            {
                Cfgachievement aData = Cfgachievement.Get(ach_data.m_achieveID);
                // Adds the diamonds of the step just rewarded. If the reward ID moves from 1 to 2,
                // step 1's diamonds are added; the clamp keeps the index at 0 or above.
                m_diamends += aData.GetDiamendCurrentStep((int)Mathf.Clamp(ach_data.m_scheduleRewardID - 1, 0, int.MaxValue));
            }
            // Copied again for every known ID. A message that changes both IDs still updates the
            // record, but with no pop-up and no diamonds.
            achScheduleOrig.m_scheduleCompleteID = ach_data.m_scheduleCompleteID;
            achScheduleOrig.m_scheduleCompleteNum = ach_data.m_scheduleCompleteNum;
            achScheduleOrig.m_scheduleRewardID = ach_data.m_scheduleRewardID;
            CachedIdIfCanRequest(achScheduleOrig);

            AchievementPanel pane = Common.UIManager.Instance.FindUISceneByType<AchievementPanel>(false);
            if (pane != null)
            {
                pane.Reset();
            }

            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Achievement);
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.BraveRoad);
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EndlessWealth);
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Peak_of_perfection);
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Sociality);
        }
    }

    // check if there have any complete achievement.
    public bool CheckComlateAchievement()
    {
        // Reports nothing while the achievement menu is inactive. It then checks type indexes 0 to
        // 3, one for each name in m_typeNames.
        if (!MainMenuPanel.IsMenuActive(TMenuType.Achievement))
            return false;
        if (m_typeNames != null)
        {
            for (int i = 0; i < m_typeNames.Length; ++i)
            {
                if (CheckCanRequest(i))
                   return true;
            }
        }
        return false;
    }

    /// <summary>
    /// This and the three methods below each check one fixed type index, 0 to 3, in the same order
    /// as m_typeNames. They return false until Initialize has run.
    /// </summary>
    public bool CheckbraveRoad()
    {
        if (m_typeNames != null)
        {
            if (CheckCanRequest(0))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Type index 1.
    /// </summary>
    public bool CheckendlessWealth()
    {
        if (m_typeNames != null)
        {
            if (CheckCanRequest(1))
                return true;
        }
        return false;
    }

    public bool Checkpeak_of_perfection()
    {
        // Type index 2.
        if (m_typeNames != null)
        {
            if (CheckCanRequest(2))
                return true;
        }
        return false;
    }

    public bool Checksociality()
    {
        // Type index 3.
        if (m_typeNames != null)
        {
            if (CheckCanRequest(3))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Zero-progress placeholder for an opened achievement that the server sent no schedule for.
    /// </summary>
    private AchieveSchedule NewAchieveSchedule(int id)
    {
        AchieveSchedule schedule = new AchieveSchedule();
        schedule.m_achieveID = (ushort)id;
        schedule.m_scheduleCompleteID = 0;
        schedule.m_scheduleRewardID = 0;
        schedule.m_scheduleCompleteNum = 0;
        return schedule;
    }

    /// <summary>
    /// Files the achievement under its configuration type minus one. When complete is 3 and reward
    /// is 2, the ID is added once; after the reward reaches 3, it is removed. A type with no
    /// matching list leaves everything unchanged.
    /// </summary>
    private void CachedIdIfCanRequest(AchieveSchedule schedule)
    {
        Cfgachievement data = Cfgachievement.Get(schedule.m_achieveID);
        List<int> ids = null;
        if (m_dicTypeCanRequest.TryGetValue((int)(data.type - 1), out ids))
        {
            if (schedule.m_scheduleCompleteID > schedule.m_scheduleRewardID)
            {
                if (!ids.Contains(schedule.m_achieveID))
                {
                    ids.Add(schedule.m_achieveID);
                }
            }
            else
            {
                ids.Remove(schedule.m_achieveID);
            }
        } 
    }

    private void OnGS2U_BadgesList(Network.Messages.BaseMessage msg)
    {
        GS2U_BadgeInfoList badges_msg = msg as GS2U_BadgeInfoList;
        // The full list comes again at each entry into the world: the owned count starts over.
        m_badgesCurrentCount = 0;
        // With no list in the message, every configured badge map gets an empty item list.
        if (badges_msg.m_badgeInfoList == null)
        {
            for (int i = 0; i < BadgeIds.Count; ++i)
            {
                Cfgachievecollection data = Cfgachievecollection.Get(BadgeIds[i]);
                if (data != null)
                {
                    Common.CommonHelper.ContainerUtils.DictionaryAdd(m_dicBadge, data.map, new List<uint>());
                }
            }
            return;
        }
        BadgeInfo it = null;
        // Walks configured maps, not the message. Server entries for other maps are ignored, and
        // configured maps missing from the message get an empty list.
        for (int i = 0; i < BadgeIds.Count; ++i)
        {
            Cfgachievecollection badgeInfo = Cfgachievecollection.Get(BadgeIds[i]);
            it = badges_msg.m_badgeInfoList.Find(t => 
                {
                    return t.m_mapID == badgeInfo.map;
                });
            if (it != null)
            {
                Common.CommonHelper.ContainerUtils.DictionaryAdd(m_dicBadge, it.m_mapID, it.m_itemList);
                // The owned count adds up every item list from the full list.
                m_badgesCurrentCount += it.m_itemList.Count;
            }
            else
            {
                Common.CommonHelper.ContainerUtils.DictionaryAdd(m_dicBadge, BadgeIds[i], new List<uint>());
            }
        }
    }

    private int GetLPLevel()
    {
        Scene activeScene = WorldState.activeScene;
        if (activeScene == null)
        {
            return 0;
        }
        return activeScene.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Level);
    }

    private void OnGS2U_BadgeInfo(Network.Messages.BaseMessage msg)
    {
        // An unknown map ID, or an item already held, changes neither the list nor the count.
        GS2U_BadgeInfo badgeinfo = msg as GS2U_BadgeInfo;
        List<uint> badges = null;
        this.m_dicBadge.TryGetValue((int)badgeinfo.m_mapID, out badges);
        if (badges != null && !badges.Contains(badgeinfo.m_itemID))
        {
            badges.Add(badgeinfo.m_itemID);
            ++m_badgesCurrentCount;
        }

        // Runs even when the item was already held. GetLPLevel returns 0 with no active scene,
        // which holds the pop-up back unless the threshold is 0 or less.
        if(GetLPLevel() >= m_badgeLevel)
        {
            NewBadgeItemPanel.Open(badgeinfo.m_mapID);
            Cfgitem item = Cfgitem.GetFromDict((int)badgeinfo.m_itemID);
            if (item != null)
            {
                SimpleChatPanel.GoodsPrompt(item, 1);
            }
        }
    }

    /// <summary>
    /// Builds m_dicSchedule from the opened achievements in configuration, not from the message.
    /// Server schedules for achievements not opened are ignored. Opened ones without server data
    /// get zero placeholders, and all five red points are marked afterwards.
    /// </summary>
    private void OnGS2U_AchieveScheduleList(Network.Messages.BaseMessage msg)
    {
        GS2U_AchieveScheduleList sch_list = msg as GS2U_AchieveScheduleList;
        if (sch_list == null)
        {
            return;
        }

        IdList openedIds = Cfgachievement.GetOpenedAchievements();

        if (sch_list.m_scheduleList != null && openedIds != null)
        {
            AchieveSchedule achieveSchedule = null;
            for (int i = 0; i < openedIds.Count; ++i)
            {
                achieveSchedule = sch_list.m_scheduleList.Find(t => 
                    {
                        return t.m_achieveID == openedIds[i];
                    });
                if (achieveSchedule != null)
                {
                    // Adds every diamond reward up to the current reward step. Repeated lists keep
                    // adding to the total until Uninitialize resets it.
                    m_diamends += Cfgachievement.Get(openedIds[i]).GetTotalDiamendUntilCurrentStep(achieveSchedule.m_scheduleRewardID);
                    Common.CommonHelper.ContainerUtils.DictionaryAdd<int, AchieveSchedule>(m_dicSchedule, achieveSchedule.m_achieveID, achieveSchedule);
                    // Placeholders are not filed, since their complete and reward IDs are both 0.
                    CachedIdIfCanRequest(achieveSchedule);
                }
                else
                {
                    AchieveSchedule achieSch = NewAchieveSchedule(openedIds[i]);
                    Common.CommonHelper.ContainerUtils.DictionaryAdd<int, AchieveSchedule>(m_dicSchedule, achieSch.m_achieveID, achieSch);
                }
            }
        }
        else  // create default schedule
        {
            // Default path when the message has no list: every opened achievement is reset to zero
            // progress, overwriting any stored schedule.
            for (int i = 0; i < openedIds.Count; ++i)
            {
                AchieveSchedule achieSch = NewAchieveSchedule(openedIds[i]);
                if (m_dicSchedule.ContainsKey(achieSch.m_achieveID))
                    m_dicSchedule[achieSch.m_achieveID] = achieSch;
                else
                    m_dicSchedule.Add(achieSch.m_achieveID, achieSch);
            }
        }

        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Achievement);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.BraveRoad);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EndlessWealth);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Peak_of_perfection);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Sociality);
    }
    #endregion


    public void OpenAchievePanel()
    {
        AchievementPanel panel = AchievementPanel.Open();
        if (panel != null)
        {
            // The panel first opens on type 1.
            panel.m_achieveList = GetOrdedSchedulesByType(1);
        }
    }

    /// <summary>
    /// Keeps configuration order and skips achievements with no stored schedule. Returns null when
    /// configuration has no list for the type. The type is passed unshifted, unlike the minus-one
    /// key in CachedIdIfCanRequest.
    /// </summary>
    public List<AchieveSchedule> GetAchieveScheduleByType(int type)
    {
        List<AchieveSchedule> schedules = null;
        List<Cfgachievement> data_list = Cfgachievement.GetAchievementByType(type);

        if (data_list != null)
        {
            schedules = new List<AchieveSchedule>();

            for (int i = 0; i < data_list.Count; ++i)
            {
                AchieveSchedule sche = null;
                m_dicSchedule.TryGetValue(data_list[i].id, out sche);

                if (sche != null)
                {
                    schedules.Add(sche);
                }
            }
        }
        return schedules;
    }

    /// <summary>
    /// Returns null when the achievement has no configuration row.
    /// </summary>
    public AchievementManager.AchieveItem GenAchiItem(AchieveSchedule achiSch)
    {
        Cfgachievement data = Cfgachievement.Get(achiSch.m_achieveID);
        AchieveItem item = null;
        if (data != null)
        {
            item = new AchieveItem(achiSch);
        }
        return item;
    }

    /// <summary>
    /// Keeps positions one-to-one with the input, so entries can be null where GenAchiItem found no
    /// row. A null input gives a null result.
    /// </summary>
    public List<AchieveItem> ScheduleToItem(List<AchieveSchedule> list)
    {
        List<AchieveItem> items = null;

        if (list != null)
        {
            items = new List<AchieveItem>();
            for (int i = 0; i < list.Count; ++i)
            {
                items.Add(GenAchiItem(list[i]));
            }
        }
        return items;
    }

    /// <summary>
    /// Splits schedules into three groups. First come claimable ones (reward below complete), then
    /// unfinished ones, then ones whose complete step reached the step count. Each group is sorted
    /// by configuration subtype, ascending. For example, with 3 steps, complete 2 and reward 1 is
    /// claimable, 2/2 is unfinished, and 3/3 is finished.
    /// </summary>
    public List<AchieveSchedule> GetOrderdSchedule(List<AchieveSchedule> list)
    {
        List<AchieveSchedule> exp_data_list = new List<AchieveSchedule>(); // unreceive
        List<AchieveSchedule> compStepHighestData = new List<AchieveSchedule>();
        List<AchieveSchedule> unFinishedData = new List<AchieveSchedule>();
        List<AchieveSchedule> orderedData = new List<AchieveSchedule>();

        for (int i = 0; i < list.Count; ++i)
        {
            Cfgachievement aData = Cfgachievement.Get(list[i].m_achieveID);
            if (list[i].m_scheduleRewardID < list[i].m_scheduleCompleteID) {
                exp_data_list.Add(list[i]);
            }
            else{
                if (list[i].m_scheduleCompleteID >= (int)aData.GetStepCount())
                {
                    compStepHighestData.Add(list[i]);
                }
                else
                {
                    unFinishedData.Add(list[i]);
                }
            }
        }

        exp_data_list.Sort((AchieveSchedule a, AchieveSchedule b) =>
        {
            return Cfgachievement.Get(a.m_achieveID).subtype >= Cfgachievement.Get(b.m_achieveID).subtype ? 1 : -1;
        });
        unFinishedData.Sort((AchieveSchedule a, AchieveSchedule b) =>
        {
             return Cfgachievement.Get(a.m_achieveID).subtype >= Cfgachievement.Get(b.m_achieveID).subtype ? 1 : -1;
        });      
        compStepHighestData.Sort((AchieveSchedule a, AchieveSchedule b) =>
        {
               return Cfgachievement.Get(a.m_achieveID).subtype >= Cfgachievement.Get(b.m_achieveID).subtype ? 1 : -1;
        });

        orderedData.AddRange(exp_data_list);
        orderedData.AddRange(unFinishedData);
        orderedData.AddRange(compStepHighestData);
        return orderedData;
    }

    /// <summary>
    /// Returns null when configuration has no achievements of this type.
    /// </summary>
    public List<AchieveItem> GetOrdedSchedulesByType(int index)
    {
        List<AchieveSchedule> sche_list = GetAchieveScheduleByType(index);
        if (sche_list != null)
        {
            return ScheduleToItem(GetOrderdSchedule(sche_list));
        }
        return null;
    }

    /// <summary>
    /// Find yields 0 when nothing matches, so only a nonzero result counts as owned.
    /// </summary>
    public bool IsOwnedBadgeItem(int mapId, int itemId)
    {
        List<uint> itemList = null;
        uint uintItemId = (uint)itemId;
        m_dicBadge.TryGetValue((ushort)mapId, out itemList);
        return itemList != null && itemList.Find(t =>
            {
                return t == uintItemId;
            }) != 0;
    }

    /// <summary>
    /// Builds one item per badge map, then orders them by configuration rank, ascending.
    /// </summary>
    public List<BadgeItem> GetAllBadgeItems()
    {
        List<BadgeItem> items = null;
        if (BadgeIds != null)
        {
            items = new List<BadgeItem>();

            for (int i = 0; i < BadgeIds.Count; ++i)
            {
                Cfgachievecollection data = Cfgachievecollection.Get(BadgeIds[i]);
                items.Add(new BadgeItem(data));
            }
        }
        items.Sort( (BadgeItem x,BadgeItem y)=>
            {
            return x.m_badgeInfo.rank.CompareTo(y.m_badgeInfo.rank);
            });
        return items;
    }

    /// <summary>
    /// An achievement counts as complete only when the configuration gives a target of -1 for its
    /// completed step. An ID with no stored schedule or no configuration row is not complete.
    /// </summary>
    public bool AchieveIsComplete(int achieveId)
    {
        bool _complete = false;
        AchieveSchedule schedule = null;
        if (m_dicSchedule != null && m_dicSchedule.TryGetValue(achieveId, out schedule))
        {
            Cfgachievement ach = Cfgachievement.Get(achieveId);
            if (ach != null)
            {               
                if (ach.GetTargetNum(schedule.m_scheduleCompleteID) == -1)
                {
                    _complete = true;
                }
            }
        }
        return _complete;
    }

    /// <summary>
    /// True only when the type index has at least one achievement with a reward waiting. An unknown
    /// index gives false.
    /// </summary>
    public bool CheckCanRequest(int type)
    {
        List<int> result = null;
        m_dicTypeCanRequest.TryGetValue(type, out result);
        if (result != null && result.Count > 0)
        {
            return true;
        }
        return false;
    }
}
