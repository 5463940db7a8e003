using Common;
using System.Collections.Generic;
using Common;
using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;

/// <summary>
/// 装备精炼: keeps the refining level of each worn part as the server tells it, answers the
/// refining panels from it and tells them when a refine comes back.
/// </summary>
public class EquipRefiningManager : Singleton<EquipRefiningManager>
{
    /// <summary>
    /// Parts that are refined: the worn equipment slots.
    /// </summary>
    private const int PartCount = (int)EquipmentDefine.EquipmentType.EquipCount;
    /// <summary>
    /// The part number of the whole set's bonus in GetBonusInfoByType.
    /// </summary>
    private const int AllPart = 8;

    private NetMessageReg m_msgReg;

    public List<EquipRefineLevel> equipRefines = new List<EquipRefineLevel>();

    /// <summary>
    /// A refine came back: the part and whether its level rose.
    /// </summary>
    public event System.Action<byte, bool> OnEquipRefiningBack;
    /// <summary>
    /// The lowest level of all parts rose (a set bonus may be reached): the new lowest level.
    /// </summary>
    public event System.Action<int> OnSuitSucceed;

    public int maxLevel
    {
        get { return CfgequipIntenLevel.maxLevel; }
    }

    public override void Initialize()
    {
        base.Initialize();
        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_EquipRefineLevel>(OnNetMessage),
            NetMessageReg.Bind<GS2U_EquipRefineResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_EquipRefineResultOneKey>(OnNetMessage));
    }

    public override void Uninitialize()
    {
        base.Uninitialize();
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        equipRefines.Clear();
    }

    #region 查询
    public EquipRefineLevel GetInfoByType(int part)
    {
        return equipRefines.Find(r => r.m_type == part);
    }

    public int GetLevelByType(int part)
    {
        EquipRefineLevel info = GetInfoByType(part);
        return info == null ? 0 : info.m_level;
    }

    public int GetLowestLevel()
    {
        int lowest = int.MaxValue;
        for (int part = 0; part < PartCount; part++)
        {
            lowest = System.Math.Min(lowest, GetLevelByType(part));
        }
        return lowest;
    }

    /// <summary>
    /// The bonus of a part (AllPart: of the whole set) at a level for a career; null when the
    /// table has no such row.
    /// </summary>
    public TProperty[] GetBonusInfoByType(int level, int career, int part)
    {
        CfgequipIntensify[] rows = CfgequipIntensify.GetAll();
        if (rows == null)
        {
            return null;
        }
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i] != null && rows[i].Level == level && rows[i].Class == career)
            {
                return ToProperties(GetBonusColumn(rows[i], part));
            }
        }
        return null;
    }

    public string GetNamebyType(int part)
    {
        return GoodsValue.GetEquipTypeName(part);
    }

    public string GetImproveNamebyType(int part)
    {
        return GetNamebyType(part) + TextManager.GetText_S(TextDef.equip_refining_increase);
    }

    /// <summary>
    /// Red point: a part below the top level whose next refine's material is in the bag.
    /// </summary>
    public bool EquipStrengthRedPoint()
    {
        for (int part = 0; part < PartCount; part++)
        {
            int level = GetLevelByType(part);
            if (level >= maxLevel)
            {
                continue;
            }
            CfgequipIntenLevel next = CfgequipIntenLevel.GetDataByLevelAndPart(level + 1, part);
            if (next == null || next.arrMaterialcost == null || next.arrMaterialcost.id == 0)
            {
                continue;
            }
            if (Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(next.arrMaterialcost.id) >= next.arrMaterialcost.needNum)
            {
                return true;
            }
        }
        return false;
    }

    private static int[][] GetBonusColumn(CfgequipIntensify row, int part)
    {
        switch ((EquipmentDefine.EquipmentType)part)
        {
            case EquipmentDefine.EquipmentType.Weapon: return row.MainHandBonus;
            case EquipmentDefine.EquipmentType.Helmet: return row.HelmBonus;
            case EquipmentDefine.EquipmentType.earrings: return row.OffHandBonus;
            case EquipmentDefine.EquipmentType.Breastplate: return row.ChestBonus;
            case EquipmentDefine.EquipmentType.Necklace: return row.AmuletBonus;
            case EquipmentDefine.EquipmentType.Trousers: return row.PantBonus;
            case EquipmentDefine.EquipmentType.Ring: return row.RingBonus;
            case EquipmentDefine.EquipmentType.Boot: return row.BootBonus;
        }
        return part == AllPart ? row.AllBonus : null;
    }

    /// <summary>
    /// Each entry is [property id, value, type]; a type other than 0 is a percentage.
    /// </summary>
    private static TProperty[] ToProperties(int[][] bonus)
    {
        if (bonus == null)
        {
            return null;
        }
        List<TProperty> props = new List<TProperty>();
        for (int i = 0; i < bonus.Length; i++)
        {
            if (bonus[i] != null && bonus[i].Length >= 3)
            {
                TProperty prop = new TProperty();
                prop.id = bonus[i][0];
                prop.value = bonus[i][1];
                prop.calcType = bonus[i][2] != 0;
                props.Add(prop);
            }
        }
        return props.ToArray();
    }
    #endregion

    #region 消息
    private void OnNetMessage(GS2U_EquipRefineLevel msg)
    {
        equipRefines.Clear();
        if (msg.m_equipRefines != null)
        {
            equipRefines.AddRange(msg.m_equipRefines);
        }
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipRefining);
    }

    private void OnNetMessage(GS2U_EquipRefineResult msg)
    {
        int lowestBefore = GetLowestLevel();
        EquipRefineLevel info = GetInfoByType(msg.m_type);
        if (info == null)
        {
            info = new EquipRefineLevel();
            info.m_type = msg.m_type;
            equipRefines.Add(info);
        }
        bool succeed = msg.m_level > info.m_level;
        info.m_level = msg.m_level;
        info.m_bless = msg.m_bless;
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipRefining);

        if (OnEquipRefiningBack != null)
        {
            OnEquipRefiningBack(msg.m_type, succeed);
        }
        NotifySuit(lowestBefore);
    }

    private void OnNetMessage(GS2U_EquipRefineResultOneKey msg)
    {
        int lowestBefore = GetLowestLevel();
        if (msg.m_typeList != null)
        {
            for (int i = 0; i < msg.m_typeList.Count; i++)
            {
                EquipRefineLevel info = GetInfoByType(msg.m_typeList[i]);
                if (info == null)
                {
                    info = new EquipRefineLevel();
                    info.m_type = msg.m_typeList[i];
                    equipRefines.Add(info);
                }
                info.m_level = msg.m_levelNew;
                if (OnEquipRefiningBack != null)
                {
                    OnEquipRefiningBack(msg.m_typeList[i], msg.m_levelNew > msg.m_levelOld);
                }
            }
        }
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipRefining);
        NotifySuit(lowestBefore);
    }

    private void NotifySuit(int lowestBefore)
    {
        int lowest = GetLowestLevel();
        if (lowest > lowestBefore && OnSuitSucceed != null)
        {
            OnSuitSucceed(lowest);
        }
    }
    #endregion
}
