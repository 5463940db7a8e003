/*
 * Caches the daily activity state sent by the game server: how often each activity was completed,
 * which liveness thresholds have already had their reward claimed, and a list of resource-refind
 * entries. Initialize binds four server message handlers and registers ClearDailyInfo with
 * GameTime for 4:00:00. Each handler merges its data into the cached collections, and most of them
 * then recompute whether a reward can be claimed and mark red points. Reward thresholds come from
 * the "activereward" global setup array. The liveness that is compared against them is read from
 * DailyManager's GoddessLiveness counter, not summed from the cached counts.
 */
using System;
using System.Collections.Generic;
using Database;
using Daily;
using Network;
using Network.Messages;
using Locale;
using UnityEngine;
using Common;

public class DailyActiveManager : Singleton<DailyActiveManager>
{
    /// <summary>
    /// 总共的活跃度
    /// </summary>
    List<int> m_allActiveInfo = new List<int>();
    /// <summary>
    /// Threshold values already claimed. The init message replaces this list, and each accepted
    /// claim result appends to it.
    /// </summary>
    List<UInt16> m_receivedAwardList = new List<ushort>();
    /// <summary>
    /// Keyed by m_dailyID, so a later entry for the same id overwrites the earlier one.
    /// </summary>
    Dictionary<int, DailyActiveInfo> m_dailyActiveInfo =
        new Dictionary<int, DailyActiveInfo>();

    /// <summary>
    /// Built on the first ActiveReward call and not cleared by ClearDailyInfo, unlike
    /// m_allActiveInfo. Slot i matches config row i; rows with fewer than two values leave a null
    /// slot.
    /// </summary>
    private DailyActivePanel.RewardInfo[] cfgActiveRewards;

    /// <summary>
    /// 消息处理器登记
    /// </summary>
    NetMessageReg m_msgReg = null;

    private bool m_haveNoGetedReward = false;
    public bool haveNoGetedReward
    {
        get { return m_haveNoGetedReward; }
        // Every assignment through the property also pushes the state to the activity panel of an
        // open MainPanel. ClearDailyInfo writes the field directly and skips this UI refresh.
        set {
            m_haveNoGetedReward = value;
            MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            ActivityPanel panel = mainPanel == null ? null : mainPanel.m_activity;
            if (panel != null)
            {
                panel.SetDailyActiveState(m_haveNoGetedReward);
            }
        }
    }

    private List<RefindResInfo> m_refindResList;

    public List<RefindResInfo> RefindResList
    {
        get { return m_refindResList; }
        set { m_refindResList = value; }
    }

    public override void Initialize()
    {
        m_msgReg = new NetMessageReg
        (
          NetMessageReg.Bind<GS2U_InitDailyActiveInfo>(OnNetMessage),
          NetMessageReg.Bind<GS2U_UpdateDailyActiveInfo>(OnNetMessage),
          NetMessageReg.Bind<GS2U_ReceiveDailyActiveAwardResult>(OnNetMessage),
          NetMessageReg.Bind<RefindResList>(OnNetMessage)
        );

        // The daily reset clears thresholds, counts and the claimed list. It leaves the refind
        // list and cfgActiveRewards as they are.
        GameTime.AddFunc(ActionType.DailyActive, ()=>{
            ClearDailyInfo();
        }, "4:00:00");
    }
    
    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        // Drops the refind list as well as the daily collections.
        UninitializeData();
    }

    /// <summary>
    /// 持久化数据注销
    /// </summary>
    public void UninitializeData()
    {
        ClearDailyInfo();
        m_refindResList = null;
    }

    void InitAllActiveInfo()
    {
        // Keeps only the first value of each row, the threshold, and skips rows with fewer than
        // two values. It appends without clearing, so callers run it only while the list is empty.
        int[][] rewardArr = Cfgglobalsetup.GetIntArray_2d("activereward");
        if (rewardArr != null)
        {
            for (int i = 0, max = rewardArr.Length; i < max; i++)
            {
                if (rewardArr[i] != null && rewardArr[i].Length >= 2)
                {
                    m_allActiveInfo.Add(rewardArr[i][0]);
                }
            }
        }
    }

    void OnNetMessage(GS2U_InitDailyActiveInfo msg)
    {
        if (msg != null)
        {
            if (msg.m_dailyActiveInfoList != null)
            {
                for (int i = 0; i < msg.m_dailyActiveInfoList.Count; i++)
                {
                    DailyActiveInfo info = msg.m_dailyActiveInfoList[i];
                    if (info != null)
                    {
                        // Merges into the existing dictionary, so ids absent from this message
                        // keep their previous entries.
                        m_dailyActiveInfo[info.m_dailyID] = info;
                        RedPointManager.Instance.MarkRedPointChange(RedPointType.GoddessRes);
                    }
                }
            }

            if (msg.m_receivedAwardList != null)
            {
                // A null list in the message leaves the previous claimed list in place.
                m_receivedAwardList = msg.m_receivedAwardList;
            }

            UpdaeteNoGetedReward();
        }
    }

    void OnNetMessage(GS2U_UpdateDailyActiveInfo msg)
    {
        if (msg != null && msg.m_dailyActiveInfo != null)
        {          
            m_dailyActiveInfo[msg.m_dailyActiveInfo.m_dailyID] = msg.m_dailyActiveInfo;
            UpdaeteNoGetedReward();

            RedPointManager.Instance.MarkRedPointChange(RedPointType.GoddessRes);
        }
    }

    void OnNetMessage(GS2U_ReceiveDailyActiveAwardResult msg)
    {
        // A result for a threshold already recorded is ignored completely: no prompt, no recompute
        // and no panel callback.
        if (msg != null && !m_receivedAwardList.Contains(msg.m_dailyActivityValue))
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_GetItemPro));
            m_receivedAwardList.Add(msg.m_dailyActivityValue);
            UpdaeteNoGetedReward();

            NewDailyPanel panel = UIManager.Instance.FindUISceneByType<NewDailyPanel>(false);
            if (panel != null)
            {
                panel.dailyActivePanel.OnAwardClickCallBack(msg.m_dailyActivityValue);
            }
        }
    }

    void OnNetMessage(Network.Messages.RefindResList msg)
    {
        if (m_refindResList == null)
        {
            // The first message adopts the server list as it is, which may be null; later messages
            // are merged by id.
            m_refindResList = msg.m_resList;
        }
        else if (msg.m_resList != null)
        {
            for (int i = 0; i < msg.m_resList.Count; i++)
            {
                RefindResInfo info = msg.m_resList[i];
                
                bool haveSame = false;
                // A matching id updates the count in place. An existing entry with a different id
                // but the same ac_id in find_res config is removed, so the incoming entry appended
                // below takes its place.
                for (int j = 0; j < m_refindResList.Count; j++)
                {
                    RefindResInfo info2 = m_refindResList[j];
                    if (info.m_id == info2.m_id)
                    {
                        info2.m_number = info.m_number;
                        haveSame = true;
                        break;
                    }
                    else
                    {
                        Cfgfind_res cfgInfo1 = Cfgfind_res.Get((int)info.m_id);
                        Cfgfind_res cfgInfo2 = Cfgfind_res.Get((int)info2.m_id);
                        if (cfgInfo1!=null&&cfgInfo2!=null&&cfgInfo1.ac_id==cfgInfo2.ac_id)
                        {
                            m_refindResList.Remove(info2);
                        }
                    }
                }

                if (!haveSame)
                {
                    m_refindResList.Add(info);
                }
            }
        }

        // Listeners and both red points are notified after every message, even when nothing
        // changed.
        Game.Sig.player.emit_RefindRes(m_refindResList);
        RedPointManager.Instance.MarkRedPointChange(RedPointType.GoddessRes);
        RedPointManager.Instance.MarkRedPointChange(RedPointType.Welfare);
    }

    /// <summary>
    /// 通过活动ID得到完成任务次数
    /// </summary>
    public int GetDailyActiveTimesById(int id)
    {
        int times = 0;
        DailyActiveInfo info;
        if (m_dailyActiveInfo.TryGetValue(id, out info))
        {
            // Unknown ids count as 0 completions.
            times = info.m_curTimes;
        }

        return times;
    }

    /// <summary>
    /// 得到当前女神活跃度
    /// </summary>
    public int GetDialyActiveValue()
    {
        // Sums ActiveDegree × m_curTimes per activity. For example, degree 10 done 3 times plus
        // degree 5 done once gives 35. Entries with no config row or zero completions add nothing.
        int activeValue = 0;
        foreach(var info in m_dailyActiveInfo.Values)
        {
            if (info != null && info.m_curTimes > 0)
            {
                CfgDailyActive actInfo = CfgDailyActive.Get(info.m_dailyID);
                if (actInfo != null)
                {
                    activeValue += actInfo.ActiveDegree * info.m_curTimes;
                }
            }
        }

        return activeValue;
    }

    /// <summary>
    /// 活跃度是否已经领取
    /// </summary>
    public bool IsDailyActiveGetedReward(int id)
    {
        // The id compared here is a threshold value, not an activity id.
        for (int i = 0; i < m_receivedAwardList.Count;i++)
        {
            if (m_receivedAwardList[i] == id)
            {
                return true;
            }
        }

        return false;
    }

    void UpdaeteNoGetedReward()
    {
        // Reloads thresholds lazily, including after the daily reset has emptied them.
        if (m_allActiveInfo.Count <= 0)
        {
            InitAllActiveInfo();
        }

        // Example: thresholds [20, 50, 100], liveness 60, claimed [20] gives true because 50 ≤ 60
        // and is unclaimed. With claimed [20, 50] it gives false, since 100 > 60.
        int liveness = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.GoddessLiveness);
        for (int i = 0; i < m_allActiveInfo.Count; i++)
        {
            if (m_allActiveInfo[i]<=liveness && !IsDailyActiveGetedReward(m_allActiveInfo[i]))
            {
                haveNoGetedReward = true;
                return;
            }
        }

        haveNoGetedReward = false;
    }

    void ClearDailyInfo()
    {
        // Written to the field directly, so no panel update happens here.
        m_haveNoGetedReward = false;
        m_allActiveInfo.Clear();
        m_dailyActiveInfo.Clear();
        m_receivedAwardList.Clear();
    }

    /// <summary>
    /// Returns true when any configured threshold is reached and unclaimed. This is the same test
    /// as UpdaeteNoGetedReward, but it uses the cached RewardInfo array and does not touch
    /// haveNoGetedReward.
    /// </summary>
    public bool ActiveReward()
    {
        if (cfgActiveRewards == null)
        {
            int[][] rewardArr = Cfgglobalsetup.GetIntArray_2d("activereward");
            if (rewardArr != null)
            {
                int count = rewardArr.Length;
                cfgActiveRewards = new DailyActivePanel.RewardInfo[count];
                for (int i = 0; i < count; i++)
                {
                    if (rewardArr[i] != null && rewardArr[i].Length >= 2)
                    {
                        DailyActivePanel.RewardInfo temp = new DailyActivePanel.RewardInfo();
                        temp.activeValue = rewardArr[i][0];
                        temp.itemId = rewardArr[i][1];
                        cfgActiveRewards[i] = temp;
                    }
                }
            }
        }

        // A missing config leaves the array null, so loading is retried on the next call.
        if (cfgActiveRewards == null)
        {
            return false;
        }

        int liveness = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.GoddessLiveness);
        
        DailyActivePanel.RewardInfo tempInfo = null;
        for (int i = 0; i < cfgActiveRewards.Length; i++)
        {
            tempInfo = cfgActiveRewards[i];
            if (tempInfo != null && liveness >= tempInfo.activeValue && !IsDailyActiveGetedReward(tempInfo.activeValue))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Kept in PlayerPrefs per role under the role id followed by "NSE", defaulting to 1 when
    /// unset.
    /// </summary>
    public int NeverShopExp
    {
        get { return PlayerPrefs.GetInt(PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.RoleID) + "NSE", 1); }
        set { PlayerPrefs.SetInt(PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.RoleID) + "NSE", value); }
    }
}
