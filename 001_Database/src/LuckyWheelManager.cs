/*
 * Holds the client-side lucky-wheel state received from the game server and sends the wheel
 * requests. Initialize registers one handler per server message type and Uninitialize disposes
 * that registration. Each handler rebuilds its data from the message, then, when the activity
 * panel hosting the wheel is open, tells that wheel to refresh. Item and reward lists are grouped
 * by box under keys 6 and 3, and cost tables are grouped by currency and spin count. The per-box
 * player state in luckyWheelInfo feeds the red-point check run after player-info and spin-result
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Goods;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;
using OperationActivity;

public class LuckyWheelManager : Singleton<LuckyWheelManager>
{
    private NetMessageReg m_msgReg = null;
    private bool m_isInit = false;
    /// <summary>
    /// Keyed 6 for items with m_boxType 1 and 3 for any other box type; each list is sorted by
    /// m_index.
    /// </summary>
    public Dictionary<int, List<DialItem>> rewardDic = new Dictionary<int, List<DialItem>>();
    /// <summary>
    /// Both cost tables are keyed by spin count (m_times); the first entry for a given count is
    /// kept and later duplicates are dropped.
    /// </summary>
    public Dictionary<int, DialCost> costDiamond = new Dictionary<int, DialCost>();
    public Dictionary<int, DialCost> costBindDiamond = new Dictionary<int, DialCost>();
    public Dictionary<int, List<DialReward>> boxDic = new Dictionary<int, List<DialReward>>();
    public List<SelfDialInfo> luckyWheelInfo;

    /// <summary>
    /// Written by GetLuckyWheelPanel; the handlers test the getter and then use lwp, which the
    /// getter has just set.
    /// </summary>
    LuckyWheelPanel lwp;

    /// <summary>
    /// Looks the wheel up afresh on each read and returns null when the activity panel is not open,
    /// so no stale wheel is kept between reads.
    /// </summary>
    public LuckyWheelPanel GetLuckyWheelPanel
    {
        get
        {
            lwp = null;
            OperationActivityPanel panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
            if (panel)
            {
                lwp = panel.m_luckyWheel;
            }
            return lwp;
        }
    }

	/// <summary>
	/// m_isInit guards against registering the message handlers twice.
	/// </summary>
	public override void Initialize ()
	{
        if (!m_isInit)
        {
            RegistMsg();
            m_isInit = true;
        }
	}

	public override void Uninitialize ()
	{
        if (m_isInit)
        {
            UnRegistMsg();
            m_isInit = false;
        }
	}

    public void ClearData()
    {

    }

    void RegistMsg()
    {
        m_msgReg = new NetMessageReg(
             NetMessageReg.Bind<GS2U_SelfDialInfo>(OnNetMessage),
             NetMessageReg.Bind<GS2U_DialItemList>(OnNetMessage),
             NetMessageReg.Bind<GS2U_DialCostList>(OnNetMessage),
             NetMessageReg.Bind<GS2U_DialRewardList>(OnNetMessage),
             NetMessageReg.Bind<GS2U_JqueryrotateResult>(OnNetMessage)
         );
    }

    void UnRegistMsg()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }
        m_msgReg = null;
    }

    void OnNetMessage(GS2U_SelfDialInfo msg)
    {
        if (msg == null)
        {
            return;
        }
        // The player state is replaced wholesale, then the activity panel, if open, is switched to
        // the dial page and the red point is recomputed.
        this.luckyWheelInfo = msg.m_infos;
        OperationActivityPanel panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
        OperationActivityPanel panel2 = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
        if (panel && panel2 != null)
        {
            panel.OpenPanel(OperationActivity.OperationActivityType.DialDiamond);
        }
        OperationActivityManager.Instance.ResetState(OperationActivity.OperationActivityType.DialDiamond, RedPointType.DialDiamond, CheckLuckyWheelRedPoint());
    }

    void OnNetMessage(GS2U_DialItemList msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg.m_items == null)
        {
            return;
        }
        // Cleared only after the null checks, so a message without items leaves the previous lists
        // in place.
        rewardDic.Clear();
        for (int i = 0; i < msg.m_items.Count; i++)
        {
            if (msg.m_items[i].m_boxType == 1)//铜箱子
            {
                if (!rewardDic.ContainsKey(6))
                {
                    rewardDic.Add(6, new List<DialItem>());
                }
                rewardDic[6].Add(msg.m_items[i]);
            }
            else//钻石箱子
            {
                if (!rewardDic.ContainsKey(3))
                {
                    rewardDic.Add(3, new List<DialItem>());
                }
                rewardDic[3].Add(msg.m_items[i]);
            }
        }
        if (rewardDic.ContainsKey(6))
        {
            // Sorting puts each list in m_index order whatever the message order; indices 3, 1, 2
            // become 1, 2, 3.
            rewardDic[6].Sort(SortItem);
        }
        if (rewardDic.ContainsKey(3))
        {
            rewardDic[3].Sort(SortItem);
        }
        if (GetLuckyWheelPanel)
        {
            lwp.UpdateAward();
        }
    }

    void OnNetMessage(GS2U_DialCostList msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg.m_costs == null)
        {
            return;
        }
        costDiamond.Clear();
        costBindDiamond.Clear();
        for (int i = 0; i < msg.m_costs.Count; i++)
        {
            // Cost entries whose currency is neither 3 nor 6 are ignored.
            if (msg.m_costs[i].m_coinType == 3)//钻石
            {
                if (!costDiamond.ContainsKey((int)msg.m_costs[i].m_times))
                {
                    costDiamond.Add((int)msg.m_costs[i].m_times, msg.m_costs[i]);
                }
            }
            else if (msg.m_costs[i].m_coinType == 6)//绑钻
            {
                if (!costBindDiamond.ContainsKey((int)msg.m_costs[i].m_times))
                {
                    costBindDiamond.Add((int)msg.m_costs[i].m_times, msg.m_costs[i]);
                }
            }
        }
        if (GetLuckyWheelPanel)
        {
            lwp.UpdateCostUI();
        }
    }

    void OnNetMessage(GS2U_DialRewardList msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg.m_rewards == null)
        {
            return;
        }
        // Uses the same grouping as the item list: box type 1 goes to key 6 and everything else to
        // key 3. CheckLuckyWheelRedPoint compares the player state against these lists.
        boxDic.Clear();
        for (int i = 0; i < msg.m_rewards.Count; i++)
        {
            if (msg.m_rewards[i].m_boxType == 1)//铜箱子
            {
                if (!boxDic.ContainsKey(6))
                {
                    boxDic.Add(6, new List<DialReward>());
                }
                boxDic[6].Add(msg.m_rewards[i]);
            }
            else//钻石箱子
            {
                if (!boxDic.ContainsKey(3))
                {
                    boxDic.Add(3, new List<DialReward>());
                }
                boxDic[3].Add(msg.m_rewards[i]);
            }
        }
        if (GetLuckyWheelPanel)
        {
            lwp.InitExtraAward();
        }
    }

    void OnNetMessage(GS2U_JqueryrotateResult msg)
    {
        if (msg == null)
        {
            return;
        }
        // The result carries updated state for one box and replaces the entry with the same box
        // type. An info whose box type is not yet listed is added only when the list was null.
        if (luckyWheelInfo == null)
        {
            luckyWheelInfo = new List<SelfDialInfo>();
            luckyWheelInfo.Add(msg.m_info);
        }
        else
        {
            for (int i = 0; i < luckyWheelInfo.Count; i++)
            {
                if (msg.m_info != null && luckyWheelInfo[i].m_boxType == msg.m_info.m_boxType)
                {
                    luckyWheelInfo[i] = msg.m_info;
                    break;
                }
            }
        }
        if (GetLuckyWheelPanel)
        {
            // On the m_type 1 path, result indices are converted from 1-based to 0-based for
            // ShowResult, so server index 4 becomes slot 3. On the m_type 2 path, the extra
            // rewards are reloaded and the received items open the generic award panel.
            if (msg.m_type == 1)
            {
                if (msg.m_results != null)
                {
                    List<int> indexList = new List<int>();
                    for (int i = 0; i < msg.m_results.Count; i++)
                    {
                        indexList.Add(msg.m_results[i].m_index - 1);
                    }
                    if (indexList.Count > 0)
                    {
                        lwp.ShowResult(indexList, msg.m_results);
                    }
                }
                lwp.UpdateUI();
            }
            else if (msg.m_type == 2)
            {
                lwp.InitExtraAward();
                lwp.CloseShowPanel();
                //show extra awards
                if (msg.m_results != null)
                {
                    List<AwardPanel.Award> awards = new List<AwardPanel.Award>();
                    for (int i = 0; i < msg.m_results.Count; i++)
                    {
                        awards.Add(new AwardPanel.Award((int)msg.m_results[i].m_itemID, (int)msg.m_results[i].m_num));
                    }
                    if (awards.Count > 0)
                    {
                        AwardPanel.Open(awards);
                    }
                }
            }
        }
        //包装活动红点状态
        OperationActivityManager.Instance.ResetState(OperationActivity.OperationActivityType.DialDiamond, RedPointType.DialDiamond, CheckLuckyWheelRedPoint());
        // The red point is recomputed and the general activity red point flagged even when the
        // wheel panel is closed.
        RedPointManager.Instance.MarkRedPointChange(RedPointType.OperationAction);
    }

    public void RequestSelfDialInfo()
    {
        U2GS_RequestSelfDialInfo msg = new U2GS_RequestSelfDialInfo();
        Networker.Instance.SendMessage(msg);
    }

    public void RequestJqueryrotate(byte boxType, uint coinID)
    {
        U2GS_RequestJqueryrotate msg = new U2GS_RequestJqueryrotate();
        msg.m_boxType = boxType;
        msg.m_id = coinID;
        Networker.Instance.SendMessage(msg);
    }

    public void RequestGetBox(byte boxType, ushort times)
    {
        U2GS_RequestGetBox msg = new U2GS_RequestGetBox();
        msg.m_boxType = boxType;
        msg.m_getTimes = times;
        Networker.Instance.SendMessage(msg);
    }

    int SortItem(DialItem d1, DialItem d2)
    {
        return d1.m_index.CompareTo(d2.m_index);
    }

    /// <summary>
    /// Converts the panel's key to a server box type: 3 maps to box type 2, and any other value,
    /// such as 6, maps to box type 1. Returns null when no info has arrived or no entry matches.
    /// </summary>
    public SelfDialInfo GetSelfInfoByType(int type)
    {
        type = type == 3 ? 2 : 1;
        if (luckyWheelInfo != null)
        {
            for (int i = 0; i < luckyWheelInfo.Count; i++)
            {
                if (luckyWheelInfo[i].m_boxType == type)
                {
                    return luckyWheelInfo[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as any box has a reward whose m_needTimes the player's m_haveTimes has
    /// reached and which is not in m_getTimes; a null m_getTimes counts as nothing collected.
    /// Example: m_haveTimes 10, rewards needing 5 and 10, and m_getTimes [5] give true because 10
    /// is unclaimed.
    /// </summary>
    public bool CheckLuckyWheelRedPoint()
    {
        if (luckyWheelInfo == null)
        {
            return false;
        }
        SelfDialInfo sdl = null;
        List<DialReward> drl = null;
        DialReward dr = null;
        for (int i = 0; i < luckyWheelInfo.Count; i++)
        {
            sdl = luckyWheelInfo[i];
            // Box type 1 maps to key 6 and any other to 3, matching how boxDic was filled.
            int type = sdl.m_boxType == 1 ? 6 : 3;           
            if (boxDic.ContainsKey(type))
            {
                drl = boxDic[type];
                if (drl != null)
                {
                    for (int j = 0; j < drl.Count; j++)
                    {
                        dr = drl[j];
                        if (sdl.m_haveTimes >= dr.m_needTimes)
                        {
                            if (sdl.m_getTimes == null)
                            {
                                return true;
                            }
                            if (!sdl.m_getTimes.Contains(dr.m_needTimes))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
}
