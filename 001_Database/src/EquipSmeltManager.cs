/*
 * Handles equipment washing on worn equips: it sends the wash request, applies the server reply,
 * and offers config lookups and a red-point check. Initialize must run before use, since it
 * registers the network handler and reads the color thresholds and limits from global config;
 * Uninitialize disposes that registration. On a reply, the stored value is raised if the new one
 * is higher. The OnRefreshEquipSmelt listeners then receive the message and the wash red point is
 * marked changed. m_oldValue holds the pre-wash value so listeners can compare it.
 */
using UnityEngine;
using Goods;
using Common;
using Database;
using Network;
using Network.Messages;

/// <summary>
/// 装备洗炼管理类
/// </summary>
public class EquipSmeltManager : Singleton<EquipSmeltManager>
{
    public delegate void RefreshEquipSmelt(GS2U_WashEquip msg);


    NetMessageReg m_msgReg;
    public RefreshEquipSmelt OnRefreshEquipSmelt;

    /// <summary>
    /// 玩家当前需要洗炼的属性数值
    /// </summary>
    public float m_oldValue = 0.0f;
    /// <summary>
    /// 洗炼属性比例
    /// </summary>
    private float[] m_propRatio;
    /// <summary>
    /// 洗炼装备品质限制
    /// </summary>
    public int m_qualityLimit;
    /// <summary>
    /// 洗炼装备等级限制
    /// </summary>
    public int m_levelLimit;
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Initialize()
    {
        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_WashEquip>(OnNetMessage));

        // Config percentages become ratios, so 80 becomes 0.8. The first three entries are the
        // thresholds GetPropColor compares against.
        int[] ratio = Cfgglobalsetup.GetIntArray("equip_wash_color_range");
        m_propRatio = new float[3];
        for (int i = 0; i < 3; i++)
        {
            m_propRatio[i] = ratio[i] / 100f;
        }

        // The quality limit comes from index 1 and the level limit from index 2 of the equip_wash
        // entry.
        int[] limit = Cfgglobalsetup.GetIntArray("equip_wash");
        m_qualityLimit = limit[1];
        m_levelLimit = limit[2];
    }

    /// <summary>
    /// 注销
    /// </summary>
    public override void Uninitialize()
    {
        if (null != m_msgReg)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    /// <summary>
    /// 发送装备洗炼请求
    /// </summary>
    /// <param name="part"></param>
    /// <param name="prop"></param>
    /// <param name="index"></param>
    /// <param name="value"></param>
    public void ReqEquipSmelt(ushort part, ushort prop, ushort index, float value)
    {
        U2GS_WashEquip req = new U2GS_WashEquip();
        req.m_equipPos = (ushort)part;
        req.m_propID = prop;
        req.m_index = index;
        // The value is truncated to int for the message, so 12.9 is sent as 12.
        req.m_propValue = (int)value;
        Networker.Instance.SendMessage(req);
    }

    /// <summary>
    /// 洗炼网络消息
    /// </summary>
    /// <param name="msg"></param>
    private void OnNetMessage(GS2U_WashEquip msg)
    {
        // The reply's equip position is used as the slot index into the worn-equipment container,
        // and m_index picks the attribute within that equip.
        EquipInfo equipInfo = BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress,(byte)msg.m_equipPos) as EquipInfo;

        // 记录老属性值
        m_oldValue = equipInfo.info[msg.m_index].m_propValue;

        // 如果是增加（洗练后比洗练前大）
        if (m_oldValue < msg.m_propInfo.m_propValue)
        {
            // A lower rolled value is not written back, so the equip keeps the better of the old
            // and new values. Listeners still receive the full message either way.
            BackpackInfoManager.Instance.SetEquipPropInfo(equipInfo.m_uid, msg.m_propInfo.m_propValue, msg.m_index);
        }

        if (OnRefreshEquipSmelt != null)
        {
            OnRefreshEquipSmelt(msg);
        }
        
        RedPointManager.Instance.MarkRedPointChange(RedPointType.EquipSmelt);
    }

    /// <summary>
    /// 根据装备id获取装备部位
    /// </summary>
    /// <param name="equipId"></param>
    /// <returns></returns>
    public int GetEuipPart(int equipId)
    {
        return Cfgequipment.Get(equipId).Type;
    }

    /// <summary>
    /// 根据装备id获取装备等级
    /// </summary>
    /// <param name="equipId"></param>
    /// <returns></returns>
    public int GetEuipLevel(int equipId)
    {
        // LevelGroup is the value CheckRedPoint uses as the level key for both wash config tables.
        return Cfgequipment.Get(equipId).LevelGroup;
    }

    /// <summary>
    /// 根据等级，品质，属性ID获取属性基础值条目
    /// </summary>
    /// <param name="level"></param>
    /// <param name="quality"></param>
    public CfgequipWash GetEquipPropInfo(int level, int quality,int propId)
    {
        // Scans every row without stopping, so when several rows match, the last one is returned.
        // Returns null when none match.
        CfgequipWash equipList = null;
        CfgequipWash[] cfglist = CfgequipWash.GetAll();
        for (int i = 0; i < cfglist.Length; ++i)
        {
            if (cfglist[i].equipLevel == level &&
                cfglist[i].equipQuality == quality &&
                cfglist[i].valueKind == propId)
            {
                equipList = cfglist[i];
            }
        }
        return equipList;
    }

    /// <summary>
    /// 根据等级，品质，装备部位获取花费表
    /// </summary>
    /// <param name="level"></param>
    /// <param name="quality"></param>
    /// <param name="partId"></param>
    public CfgequipWashEco GetEquipSmeltCost(int level, int quality, int partId)
    {
        // Same last-match scan as GetEquipPropInfo, but keyed on equip part instead of property
        // id.
        CfgequipWashEco equip = null;
        CfgequipWashEco[] cfglist = CfgequipWashEco.GetAll();
        for (int i = 0; i < cfglist.Length; ++i)
        {
            if (cfglist[i].equipLevel == level &&
                cfglist[i].equipQuality == quality &&
                cfglist[i].equipPart == partId)
            {
                equip = cfglist[i];
            }
        }
        return equip;
    }

    /// <summary>
    /// 根据属性值和添加的属性比例获取颜色值
    /// </summary>
    /// <param name="cfg"></param>
    /// <param name="curValue"></param>
    /// <returns></returns>
    public string GetPropColor(CfgequipWash cfg, float curValue)
    {
        // The ratio of the current value to the config cap picks the color. The checks run from
        // the top tier down and each later match overwrites the earlier one, so the lowest
        // threshold the ratio falls under wins. With thresholds 0.5, 0.8 and 0.95, a ratio of 0.7
        // ends on the blue value and 1.0 keeps the variant value.
        float ratio = curValue / cfg.valueUp;
        string color = "";

        // 变异
        if (ratio >= m_propRatio[2])
        {
            color = "ff4cff";
        }
        // 红色
        if (ratio < m_propRatio[2])
        {
            color = "ff4c4c";
        }
        // 蓝色
        if (ratio < m_propRatio[1])
        {
            color = "4ce1ff";
        }
        // 绿色
        if (ratio < m_propRatio[0])
        {
            color = "4cffc3";
        }
        return color;
    }

    /// <summary>
    /// 检查红点（计算身上全部装备每个属性是否满足条件）
    /// </summary>
    /// <returns></returns>
    public bool CheckRedPoint()
    {
        // Checks the eight worn slots, 0 to 7, using the loop index both as the equipment type and
        // as the cost table's part id.
        for (int dress = 0; dress < 8; dress++)
        {
            // 判断装备属性是否在连续洗炼范围内
            // 消耗品数量充足
            EquipInfo info = BackpackInfoManager.Instance.GetEquipInfoByType((EquipmentDefine.EquipmentType)dress)as EquipInfo;
            if (info != null)
            {

                int level = EquipSmeltManager.Instance.GetEuipLevel((int)info.m_id);

                // 需要判断资源是否足够
                CfgequipWashEco cost = EquipSmeltManager.Instance.GetEquipSmeltCost(level, info.m_quality, dress);

                if (cost != null)
                {
                    // SetMaterial gets no label here and is used only for its shortage result. A
                    // true result means the cost cannot be paid, and the slot is skipped.
                    bool isResourceNotEnough = UILabelTool.SetMaterial(null, cost.item, cost.itemNum);
                    if (!isResourceNotEnough)
                    {
                        bool isCanSmelt = false;
                        Info prop;
                        for (int j = 0; j < info.info.Count; j++)
                        {
                            prop = info.info[j];
                            if (prop.m_propType == EquipmentDefine.EquipAttributeType.AddAttribute)
                            {
                                CfgequipWash item = EquipSmeltManager.Instance.GetEquipPropInfo(level, info.m_quality, prop.m_propKey);
                                // 值是否满足
                                if (item != null && (int)(prop.m_propValue + 0.5) < item.valueUp)
                                {
                                    isCanSmelt = true;
                                    break;
                                }
                            }
                        }
                        if (isCanSmelt)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
