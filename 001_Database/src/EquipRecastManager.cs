/*
 * Keeps the client's copy of per-slot equipment recast data and sends the two recast requests to
 * the server. An init message replaces the whole list. A recast result replaces one slot's entry
 * and fires OnEquipRecastBack with the entry it replaced. Each time the data changes,
 * CalculateRedPoint rechecks all eight slots against the recast config tables, using the player's
 * level and base career and the material costs. It then tells RedPointManager to refresh the
 * EquipRecast red point, and the UI reads the overall flag and the per-slot flags.
 */
using System;
using System.Collections.Generic;
using Database;
using Game;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Common;


public class EquipRecastManager : Singleton<EquipRecastManager>
{
    /// <summary>
    /// Sorted by m_equipPos on init and indexed by equip position minus one. The slot checks read
    /// entries 0 to 7, so they expect at least eight entries in position order.
    /// </summary>
    public List<RecastPosInfo> equipRecastInfo = null;
    public int equipIndex = 1;

    /// <summary>
    /// Receives the slot's entry from before the update, plus the server's score and recast type
    /// from the same message.
    /// </summary>
    public delegate void EquipRecastBack(RecastPosInfo oldInfo = null, int score = 1, int type = 1);
    public EquipRecastBack OnEquipRecastBack = null;

    /// <summary>
    /// Per-slot results of the last check, where index i describes equip slot i + 1.
    /// </summary>
    private bool[] m_partProperRecast = new bool[8];
    private bool[] m_partMasteryRecast = new bool[8];

    private bool m_canProperRecast = false;
    private bool m_canMasteryRecast = false;
	private bool m_needCalculate=false;
    private NetMessageReg m_msgReg;

    public override void Initialize()
    {
        // Both message types are bound here, and Uninitialize disposes the registration so no
        // handler fires afterwards.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
            NetMessageReg.Bind<GS2U_EquipRecastInfo>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_EquipRecastInfoInit>(this.OnNetMessage),
        });
    }
    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    /// <summary>
    /// Once the list is null, both checks return false and GetRecastInfo returns null until the
    /// next init message.
    /// </summary>
    public void ClearData()
    {
        equipIndex = 1;
        equipRecastInfo = null;
    }

    //部位洗练
    public void RequestEquipRecast(ushort equipPos)
    {
        U2GS_EquipRecast msg = new U2GS_EquipRecast();
        msg.m_equipPos = equipPos;
        Networker.Instance.SendMessage(msg);
    }

    //部位洗炼提升
    public void ReqEquipRecastAdvance(ushort equipPos, ushort pos)
    {
        U2GS_EquipRecastAdvance msg = new U2GS_EquipRecastAdvance();
        msg.m_equipPos = equipPos;
        msg.m_pos = pos;
        Networker.Instance.SendMessage(msg);
    }

    private void OnNetMessage(GS2U_EquipRecastInfoInit msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg.m_recastInfoList == null)
        {
            return;
        }
        // Slots are ordered by position and each property list by m_pos. This lets the checks
        // index slots directly and keeps property rows in a fixed order.
        msg.m_recastInfoList.Sort(SortRecastPosInfo);
        for (int i = 0; i < msg.m_recastInfoList.Count; ++i)
        {
            if (msg.m_recastInfoList[i].m_recastInfo != null)
            {
                msg.m_recastInfoList[i].m_recastInfo.Sort(SortRecastPropInfo);
            }
            if (msg.m_recastInfoList[i].m_recastInfo_ext != null)
            {
                msg.m_recastInfoList[i].m_recastInfo_ext.Sort(SortRecastPropInfo);
            }
        }
        equipRecastInfo = msg.m_recastInfoList;
        CalculateRedPoint();
    }
    private void OnNetMessage(GS2U_EquipRecastInfo msg)
    {
        if (msg == null)
        {
            return;
        }
        ushort score = msg.m_score;
        ushort recastType = msg.m_recastType;
        RecastPosInfo recastPosInfo = msg.m_recastInfo;

        if (equipRecastInfo == null)
        {
            return;
        }
        else
        {
            // m_equipPos is 1-based, so position 3 overwrites index 2. The previous entry is kept
            // to pass to the callback.
            RecastPosInfo oldInfo = equipRecastInfo[recastPosInfo.m_equipPos - 1];
            equipRecastInfo[recastPosInfo.m_equipPos - 1] = recastPosInfo;


            if (equipRecastInfo[recastPosInfo.m_equipPos - 1] == null)
            {
                return;
            }
            if (equipRecastInfo[recastPosInfo.m_equipPos - 1].m_recastInfo != null)
            {
                equipRecastInfo[recastPosInfo.m_equipPos - 1].m_recastInfo.Sort(SortRecastPropInfo);
			}
            if (equipRecastInfo[recastPosInfo.m_equipPos - 1].m_recastInfo_ext != null)
            {
                equipRecastInfo[recastPosInfo.m_equipPos - 1].m_recastInfo_ext.Sort(SortRecastPropInfo);
            }
            // The red point is recomputed before the callback, so listeners that query the flags
            // see the new data.
            CalculateRedPoint();
            if (OnEquipRecastBack != null)
            {
                OnEquipRecastBack(oldInfo, score, recastType);
            }
        }
    }

    /// <summary>
    /// Both comparators give ascending order by subtracting the keys.
    /// </summary>
    int SortRecastPropInfo(RecastPropInfo r1, RecastPropInfo r2)
    {
        return r1.m_pos - r2.m_pos;
    }

    int SortRecastPosInfo(RecastPosInfo r1, RecastPosInfo r2)
    {
        return r1.m_equipPos - r2.m_equipPos;
    }

    #region 红点
    /// <summary>
    /// Red-point cache. CalculateRedPoint clears the flag, so the first CheckRedPoint after a data
    /// change returns the values just computed. That call sets the flag again, and every later call
    /// recomputes until the next change.
    /// </summary>
    public bool CheckRedPoint()
    {
        if (m_needCalculate)
        {
            m_canProperRecast = CheckProperRecast();
            m_canMasteryRecast = CheckMasteryRecast();
        }
        m_needCalculate = true;
        return m_canProperRecast || m_canMasteryRecast;
    }


    void CalculateRedPoint()
    {
        m_needCalculate = false;
        m_canProperRecast = CheckProperRecast();
        m_canMasteryRecast = CheckMasteryRecast();
        // Only marks the red point type as changed; the UI is expected to call CheckRedPoint to
        // read the result.
        RedPointManager.Instance.MarkRedPointChange(RedPointType.EquipRecast);
    }

    bool CheckProperRecast()
    {
        bool res = false;
        LocalPlayer localPlayer = LPersistentData.localPlayer;
        if (localPlayer == null || equipRecastInfo == null)
        {
            return false;
        }
        int level = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level);
        int career = Database.Cfgplayer_desc.GetBaseCareer(localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Career));
        int nextLevel = 0;
        uint recastValue = 0;
        CfgequipRecastInit equipRecastInit = null;
        int[] costs = null;
        // Walks slots 1 to 8. Each flag is reset first, so a slot with no matching config reads
        // false.
        for (int i = 0; i < 8; ++i)
        {
            m_partProperRecast[i] = false;
            equipRecastInit = GetEquipRecastInit(level, career, i + 1, out nextLevel);
            if (equipRecastInit != null)
            {
                costs = equipRecastInit.cost[0];
                // ReCastValue holds band bounds and cost[x] is the cost for band x. For example,
                // with bounds {0, 100, 200} and a value of 150, x = 2 matches and cost[2] is used.
                // Both ends are inclusive, so 100 falls into band 1. A value outside every band
                // keeps cost[0].
                if (equipRecastInit.ReCastValue.Length > 1)
                {
                    for (int x = 1; x < equipRecastInit.ReCastValue.Length; ++x)
                    {
                        recastValue = equipRecastInfo[i].m_recastVal;
                        if ((long)recastValue >= equipRecastInit.ReCastValue[x - 1] && (long)recastValue <= equipRecastInit.ReCastValue[x])
                        {
                            costs = equipRecastInit.cost[x];
                            break;
                        }
                    }
                }
                // A slot is flagged when SetMaterial, called with a null label and the cost's
                // first two entries, returns false and at least one basic property is still below
                // its maximum.
                if (!UILabelTool.SetMaterial(null, costs[0], costs[1]))
                {
                    List<RecastPropInfo> recastInfos = equipRecastInfo[i].m_recastInfo;
                    for (int j = 0; j < recastInfos.Count; ++j)
                    {
                        if (recastInfos[j].m_propValue < recastInfos[j].m_propValMax)
                        {
                            m_partProperRecast[i] = true;
                            res = true;
                        }
                    }
                }
            }
        }
        return res;
    }

    bool CheckMasteryRecast()
    {
        bool res = false;
        LocalPlayer localPlayer = LPersistentData.localPlayer;
        if (localPlayer == null || equipRecastInfo == null)
        {
            return false;
        }
        int level = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level);
        int career = Database.Cfgplayer_desc.GetBaseCareer(localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Career));
        int nextLevel = 0;
        CfgequipRecastAdvance equipRecastAdvance = null;
        int[][] costs = null;
        float[] propVals = null;
        int[] mats = null;
        for (int i = 0; i < 8; ++i)
        {
            m_partMasteryRecast[i] = false;
            equipRecastAdvance = GetEquipRecastAdvance(level, career, i + 1, out nextLevel);
            if (equipRecastAdvance != null)
            {
                // Mastery uses the extended property list. A slot with no extended list is never
                // flagged.
                List<RecastPropInfo> recastInfos = equipRecastInfo[i].m_recastInfo_ext;
                if (recastInfos != null)
                {
                    for (int j = 0; j < recastInfos.Count; ++j)
                    {
                        if (recastInfos[j].m_propValue >= recastInfos[j].m_propValMax)
                        {
                            continue;
                        }
                        // Property rows 0, 1 and 2 take Cost_1/Props_1, Cost_2/Props_2 and
                        // Cost_3/Props_3. Any later row reuses the arrays chosen for the previous
                        // row.
                        if (j == 0)
                        {
                            costs = equipRecastAdvance.Cost_1;
                            // This copies the first Length - 2 entries of the Props array as
                            // thresholds. For example, Props_1 {10, 20, 30, 5, 6} gives {10, 20,
                            // 30}.
                            propVals = new float[equipRecastAdvance.Props_1.Length - 2];
                            for (int k = 2; k < equipRecastAdvance.Props_1.Length; ++k)
                            {
                                propVals[k - 2] = equipRecastAdvance.Props_1[k - 2];
                            }
                        }
                        else if (j == 1)
                        {
                            costs = equipRecastAdvance.Cost_2;
                            propVals = new float[equipRecastAdvance.Props_2.Length - 2];
                            for (int k = 2; k < equipRecastAdvance.Props_2.Length; ++k)
                            {
                                propVals[k - 2] = equipRecastAdvance.Props_2[k - 2];
                            }
                        }
                        else if (j == 2)
                        {
                            costs = equipRecastAdvance.Cost_3;
                            propVals = new float[equipRecastAdvance.Props_3.Length - 2];
                            for (int k = 2; k < equipRecastAdvance.Props_3.Length; ++k)
                            {
                                propVals[k - 2] = equipRecastAdvance.Props_3[k - 2];
                            }
                        }
                        // When there is more than one cost row, the first threshold at or below
                        // the property's maximum picks costs[k - 1]. With thresholds {10, 20, 30}
                        // and a maximum of 25, k = 1 matches and costs[0] is kept. Without a
                        // match, costs[0] stays as well.
                        mats = costs[0];
                        if (costs.GetLength(0) > 1)
                        {
                            for (int k = 1; k < propVals.Length; ++k)
                            {
                                if (recastInfos[j].m_propValMax >= propVals[k - 1])
                                {
                                    mats = costs[k - 1];
                                    break;
                                }
                            }
                        }
                        // Any row below its maximum that passes the same SetMaterial test flags
                        // the slot; the remaining rows are still walked.
                        if (!UILabelTool.SetMaterial(null, mats[0], mats[1]))
                        {
                            m_partMasteryRecast[i] = true;
                            res = true;
                        }
                    }
                }
            }
        }
        return res;
    }

    public bool GetPartProperRecast(int part)
    {
        // part is the 0-based slot index (slot number minus one), and out-of-range values return
        // false.
        return part >= 0 && part < m_partProperRecast.Length && m_partProperRecast[part];
    }

    public bool GetPartMasteryRecast(int part)
    {
        return part >= 0 && part < m_partMasteryRecast.Length && m_partMasteryRecast[part];
    }
    #endregion



    #region 内部方法
    /// <summary>
    /// Returns the config row for this slot and career with the highest Level at or below the
    /// player's level, or null if none. nextlevel gets the lowest Level above it, or int.MaxValue.
    /// For example, with rows at 10, 30 and 50 and a level of 35, the result is the row at 30 and
    /// nextlevel is 50.
    /// </summary>
    public CfgequipRecastInit GetEquipRecastInit(int level, int career, int slot, out int nextlevel)
    {
        nextlevel = int.MaxValue;
        CfgequipRecastInit res = null;
        var list = CfgequipRecastInit.GetAll();
        for (int i = list.Length - 1; i >= 0; --i)
        {
            if (list[i].Slot == slot && list[i].Career == career)
            {
                if (level >= list[i].Level)
                {
                    // On equal levels the row met later wins, and since the scan runs backwards
                    // that is the one with the lower array index.
                    res = res == null ? list[i] : res.Level > list[i].Level ? res : list[i];
                }
                else if (list[i].Level < nextlevel)
                {
                    nextlevel = list[i].Level;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Same selection as GetEquipRecastInit, applied to the advance (mastery) table.
    /// </summary>
    public CfgequipRecastAdvance GetEquipRecastAdvance(int level, int career, int slot, out int nextlevel)
    {
        nextlevel = int.MaxValue;
        CfgequipRecastAdvance res = null;
        var list = CfgequipRecastAdvance.GetAll();
        for (int i = list.Length - 1; i >= 0; --i)
        {
            if (list[i].Slot == slot && list[i].Career == career)
            {
                if (level >= list[i].Level)
                {
                    res = res == null ? list[i] : res.Level > list[i].Level ? res : list[i];
                }
                else if (list[i].Level < nextlevel)
                {
                    nextlevel = list[i].Level;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// part is 0-based, matching the list index rather than the 1-based equip position.
    /// </summary>
    public RecastPosInfo GetRecastInfo(int part)
    {
        if (this.equipRecastInfo == null)
        {
            return null;
        }
        if (part >= this.equipRecastInfo.Count)
        {
            return null;
        }
        return this.equipRecastInfo[part];
    }
    #endregion
}
