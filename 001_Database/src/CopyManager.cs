/*
 * Keeps global dungeon state as a singleton. Initialize registers the left-time message handler
 * and builds the stamina-purchase price table from the "action_buy" setup. Level-ups feed
 * CheckOpenCopy, which collects newly reachable dungeons per difficulty into newOpenCopys and
 * marks the copy red point. UpdateRedPoint reports whether any such entries are waiting, and
 * ClearData empties them.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Database;
using Network;
using Network.Messages;
using Game;
using GameLogic;
using static Database.Copy;

public class CopyManager : Singleton<CopyManager>
{
    public Dictionary<int, List<CopyData>> newOpenCopys = new Dictionary<int, List<CopyData>>();

    /// <summary>
    /// Difficulty keys passed one by one to Database.Copy.difficultys in CheckOpenCopy; also the
    /// keys of newOpenCopys.
    /// </summary>
    int[] param = new int[] { 9, -1 };

    NetMessageReg m_msgReg;

    /// <summary>
    /// Maps a purchase-count threshold to its price; GetBuyVitCostByTimes reads from it.
    /// </summary>
    public Dictionary<int, int> buyVitCostMap = new Dictionary<int, int>();

    public float leftTimes = 0;

    public bool beginCountDown = false;

    public override void Initialize()
    {
        m_msgReg = new NetMessageReg(
        NetMessageReg.Bind<GS2U_CopyMapLeftTime>(OnNetMessage));

        InitBuyVitCostMap();
    }

    private void InitBuyVitCostMap()
    {
        // Each inner array gives threshold then price. Dictionary.Add throws if the same threshold
        // appears twice.
        buyVitCostMap.Clear();
        int[][] action_buy = Cfgglobalsetup.GetIntArray_2d("action_buy");
        for (int i = 0; i < action_buy.Length; i++)
        {
            buyVitCostMap.Add(action_buy[i][0], action_buy[i][1]);
        }
    }

    /// <summary>
    /// Uses the largest threshold not above times. With keys 1→10, 5→20 and 10→50, times 7 picks 5
    /// and returns 20. When no key is at or below times, it looks up key 0 and returns 0 if that
    /// key is absent.
    /// </summary>
    public int GetBuyVitCostByTimes(int times)
    {
        int maxTimes = 0;
        foreach (var pair in buyVitCostMap)
        {
            if (pair.Key <= times)
                maxTimes = pair.Key;
        }
        if (buyVitCostMap.ContainsKey(maxTimes))
            return buyVitCostMap[maxTimes];
        else
            return 0;
    }

    public int VitDelta()
    {
        return Cfgglobalsetup.GetInt("action_point_buy");
    }

    private void OnNetMessage(GS2U_CopyMapLeftTime msg)
    {
        // Milliseconds to seconds; 90500 ms becomes 90.5.
        leftTimes = msg.m_leftTimeMs /1000.0f;

        Cfgmapsetting map = Cfgmapsetting.Get((int)msg.m_mapID);
        //不等于86400则需要倒计时
        if (map != null && map.all_time != 86400)
        {
            beginCountDown = true;
        }
        else
        {
            beginCountDown = false;
        }

        if (beginCountDown)
        {
            if (leftTimes > 0)
            {
                MainPanel mainPanel1 = UIManager.Instance.FindUISceneByType<MainPanel>();
                if (mainPanel1)
                {
                    // The cast to uint drops the fraction, so 90.5 s is shown as 90.
                    mainPanel1.SetMainPanelCountDown(true, WeaponMaterialManager.Instance.TransTimeFormat((uint)leftTimes), (uint)leftTimes);
                }
            }
        }
    }

    public void UnInitialize()
    {
    }

    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    public void ClearData()
    {
        newOpenCopys.Clear();
    }
    /// <summary>
    /// 开启新的副本
    /// </summary>
    /// <param name="oldLv"></param>
    /// <param name="newLv"></param>
    public void CheckOpenCopy(int oldLv, int newLv)
    {
        // With the copy menu inactive, pending entries are dropped and no red point is marked.
        if (!MainMenuPanel.IsMenuActive(TMenuType.Copy))
        {
            if (newOpenCopys.Count > 0)
            {
                newOpenCopys.Clear();
            }
            return;
        }

        Dictionary<int, List<CopyData>> jDatas = new Dictionary<int, List<CopyData>>();
        List<CopyData> jCopys = new List<CopyData>();
        CopyData item;
        for (int i = 0; i < param.Length; i++)
        {
            jDatas = Database.Copy.difficultys(param[i]);
            if (jDatas != null)
            {
                foreach (KeyValuePair<int, List<CopyData>> keyValue in jDatas)
                {
                    jCopys = keyValue.Value;
                    for (int j = 0; j < jCopys.Count; j++)
                    {
                        item = jCopys[j];
                        // The range is half-open: from oldLv 29 to newLv 31, levels 30 and 31
                        // qualify but 29 does not. Entries are appended to any earlier ones until
                        // ClearData runs.
                        if (item.m_map.playerEnter_MinLevel > oldLv && item.m_map.playerEnter_MinLevel <= newLv)
                        {
                            if (!newOpenCopys.ContainsKey(param[i]))
                            {
                                List<CopyData> jData = new List<CopyData>();
                                jData.Add(item);
                                newOpenCopys.Add(param[i], jData);
                            }
                            else
                            {
                                newOpenCopys[param[i]].Add(item);
                            }
                        }
                    }
                }
            }
        }
        RedPointManager.Instance.MarkRedPointChange(RedPointType.Copy);
    }

    public bool UpdateRedPoint()
    {
        return newOpenCopys.Count > 0;
    }
}
