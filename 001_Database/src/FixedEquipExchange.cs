/*
 * Tracks how many times each fixed equipment exchange entry may still be used and how many
 * exchanges each group and sub-group pair has recorded. Both lists are rebuilt from the server's
 * used-times list and updated from each exchange result, keyed by Cfgsourceshop ids and searched
 * linearly. Whether an entry can be exchanged combines its remaining count with a daily counter
 * checked against the config's daily limit. Static flags coordinate the exchange panel: isClickFor
 * marks a pending click that opens the panel once the used-times list arrives, and
 * isOpenedFixedPanel records that the list has been received.
 */
using System.Collections.Generic;
using Network;
using UnityEngine;
using Common;
using Network.Messages;

/// <summary>
/// One entry per exchange id. roleRemainTimes counts down from the config's maxchange and is
/// replaced by the server's count after each exchange.
/// </summary>
public class EquipExChangeRemainTimes
{
    //装备模板id
    public int equipId;

    //玩家剩余次数
    public int roleRemainTimes;
}
/// <summary>
/// Exchange count for one groupid and Sub_Groupid pair. Pairs stay unique because an entry is added
/// only when the lookup finds none.
/// </summary>
public class EquipGroupExChangeNum
{
    public int groupId;
    public int subGroupId;

    //玩家已兑换的次数
    public int exChangeNum;
}
public class FixedEquipExchangeLogic : Singleton<FixedEquipExchangeLogic>
{
    #region 装备兑换
    private List<EquipExChangeRemainTimes> m_remainTimesList = new List<EquipExChangeRemainTimes>();
    private List<EquipGroupExChangeNum> m_groupExChangeNumList = new List<EquipGroupExChangeNum>();

    public static bool isClickFor = false;//点击进入兑换界面，判断是否发过请求，防止发多条协议
    /// <summary>
    /// Set once the used-times list has been received, and cleared on both login transitions.
    /// </summary>
    public static bool isOpenedFixedPanel = false;
    //每次从登录而进入游戏初始化：
    public void EnterToLoginInitData()
    {
        m_remainTimesList.Clear();
        m_groupExChangeNumList.Clear();
        isOpenedFixedPanel = false;
    }

    /// <summary>
    /// 从游戏退出到登录
    /// </summary>
    public void BackToLoginClearData()
    {
        // Performs the same reset as EnterToLoginInitData.
        m_remainTimesList.Clear();
        m_groupExChangeNumList.Clear();
        isOpenedFixedPanel = false;
    }
    /// <summary>
    /// 是否可以兑换
    /// </summary>
    /// <param name="id">表id</param>
    public bool EquipHaveExChangeTimes(int id)
    {
        // An id with no entry counts as exchangeable at this step; only the daily check below can
        // then refuse it.
        bool canExchange = false;
        if (m_remainTimesList != null)
        {
            canExchange = true;
            // Entries are unique per id because they are added only when GetRemainTimes finds
            // none, so at most one match decides the result.
            for (int i = 0; i < m_remainTimesList.Count; i++)
            {
                EquipExChangeRemainTimes temp = m_remainTimesList[i];
                if (temp.equipId == id)
                {
                    if (temp.roleRemainTimes > 0)
                    {
                        canExchange = true;
                    }
                    else
                    {
                        canExchange = false;
                    }
                }
            }
        }
        else
        {
            canExchange = true;
        }

        if (canExchange)
        {
            // Daily check: with maxchange_day 2, a counter of 2 refuses and a counter of 1 allows.
            // An id missing from Cfgsourceshop is refused.
            int resourceCounter = Daily.DailyManager.Instance.GetDailyCounter(Daily.TDailyCounter.ResourceExchange, id);
            Database.Cfgsourceshop cfgshop = Database.Cfgsourceshop.Get(id);
            if (null != cfgshop)
            {
                if (cfgshop.maxchange_day > resourceCounter)
                {
                    canExchange = true;
                }
                else
                {
                    canExchange = false;
                }
            }
            else
            {
                canExchange = false;
            }
        }

        return canExchange;
    }

    /// <summary>
    /// 进入游戏初始化玩家兑换设备剩余次数
    /// </summary>
    public void OnRecv_ExchangeUsedTimesList(List<ushort> list)
    {
        // A null list keeps the old data but still marks the data as received and handles a
        // pending click.
        if (list != null)
        {
            //清空以前的数据
            m_remainTimesList.Clear();
            m_groupExChangeNumList.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                // Each occurrence of an id is one past exchange. Example: with maxchange 3 and the
                // id listed twice, the first occurrence stores 3 - 1 = 2 and the second lowers it
                // to 1.
                int id = list[i];
                //判断表格是否有数据，有数据则玩家剩余次数减1
                Database.Cfgsourceshop cfgshop = Database.Cfgsourceshop.Get(id);
                // Ids missing from the config are skipped entirely, including for group counts.
                if (cfgshop != null)
                {
                    //判断有没有，有则找到--
                    EquipExChangeRemainTimes temp = GetRemainTimes(id);
                    if (temp == null)
                    {
                        AddExChangeRemainTimesItem(id, (cfgshop.maxchange - 1));
                    }
                    else
                    {
                        temp.roleRemainTimes -= 1;
                    }
                    // Called once per occurrence after the remaining count is updated, so the
                    // group count rises for each occurrence that leaves the entry unable to
                    // exchange.
                    SetGroupExchangeNum(cfgshop);
                }
            }
        }

        isOpenedFixedPanel = true;
        // The flag is cleared before the panel is opened, so the panel opens once per click even
        // if the list arrives again.
        if (isClickFor)
        {
            //此时是点击进入界面的，需要打开界面
            isClickFor = false;
            SinglePanelMgr.Instance.GetFixedEquipExchangePanel();
        }
    }
    /// <summary>
    /// Counts an exchange toward the entry's group only when EquipHaveExChangeTimes now reports
    /// false. That covers both a used-up remaining count and a reached daily limit. A null config
    /// entry is ignored.
    /// </summary>
    private void SetGroupExchangeNum(Database.Cfgsourceshop shop)
    {
        if (shop != null)
        {
            if (!EquipHaveExChangeTimes(shop.id))
            {
                //判断有没有，有则找到++
                EquipGroupExChangeNum temp = GetGroupExChangeNumItem(shop.groupid, shop.Sub_Groupid);
                if (temp != null)
                {
                    temp.exChangeNum += 1;
                }
                else
                {
                    AddGroupExchangeItem(shop.groupid, shop.Sub_Groupid);
                }
            }
        }
    }
    private void AddGroupExchangeItem(int groupId, int subGroupId)
    {
        var group = new EquipGroupExChangeNum();
        group.groupId = groupId;
        group.subGroupId = subGroupId;
        // Starts at 1 because the item is created for the exchange being counted.
        group.exChangeNum = 1;
        m_groupExChangeNumList.Add(group);
    }
    private void AddExChangeRemainTimesItem(int equipId, int remainTimes)
    {
        var temp = new EquipExChangeRemainTimes();
        temp.equipId = equipId;
        temp.roleRemainTimes = remainTimes;
        m_remainTimesList.Add(temp);
    }
    /// <summary>
    /// 获取对应的组对象
    /// </summary>
    /// <param name="groupId"></param>
    /// <param name="subGroupId"></param>
    /// <returns></returns>
    public EquipGroupExChangeNum GetGroupExChangeNumItem(int groupId, int subGroupId)
    {
        // Linear search that returns null when the pair has not been counted yet.
        EquipGroupExChangeNum temp = null;
        if (m_groupExChangeNumList != null)
        {
            for (int i = 0; i < m_groupExChangeNumList.Count; i++)
            {
                EquipGroupExChangeNum item = m_groupExChangeNumList[i];
                if (item.groupId == groupId && item.subGroupId == subGroupId)
                {
                    temp = item;
                    break;
                }
            }
        }
        return temp;
    }
    /// <summary>
    /// 获取组已兑换次数
    /// </summary>
    public int GetGroupExChangeNum(int groupId, int subGroupId)
    {
        // Returns 0 for a pair with no entry.
        int exchangedCount = 0;
        EquipGroupExChangeNum item = GetGroupExChangeNumItem(groupId, subGroupId);
        if (item != null)
        {
            exchangedCount = item.exChangeNum;
        }

        return exchangedCount;
    }
    /// <summary>
    /// 获取玩家再此剩余次数
    /// </summary>
    public EquipExChangeRemainTimes GetRemainTimes(int id)
    {
        EquipExChangeRemainTimes temp = null;
        if (m_remainTimesList != null)
        {
            for (int i = 0; i < m_remainTimesList.Count; i++)
            {
                EquipExChangeRemainTimes item = m_remainTimesList[i];
                if (item.equipId == id)
                {
                    temp = item;
                    break;
                }
            }
        }
        return temp;
    }

    public void OnRecv_ExchangeResult(GS2U_ExchangeResult reslut)
    {
        int id = (int)reslut.m_id;
        EquipExChangeRemainTimes temp = GetRemainTimes(id);
        if (temp != null)
        {
            // The server's count replaces the local value instead of decrementing it, so the local
            // value follows the server after each exchange.
            temp.roleRemainTimes = reslut.m_itemCount;
        }
        else
        {
            AddExChangeRemainTimesItem(id, reslut.m_itemCount);
        }
        // The config entry is looked up again by id; SetGroupExchangeNum ignores a null result.
        SetGroupExchangeNum(Database.Cfgsourceshop.Get((int)reslut.m_id));

        // The panel is refreshed only if it already exists.
        FixedEquipExchangePanel panel = Singleton<SinglePanelMgr>.Instance.TryGetFixedEquipExchangePanel();
        if (panel != null)
        {
            panel.UpdateExchanged(id);
        }

        string txt = Locale.TextManager.GetText_S(Locale.TextDef.operator_act_exchage_succ);
    }

    #endregion
}
