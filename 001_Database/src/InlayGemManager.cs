/*
 * Keeps the gem slots inlaid in each equipment position and answers red-point and UI queries about
 * them. m_gemInfos maps an equipment position to an array of six GemInfo entries: slot 0 is unused
 * and slots 1 to 5 are the holes. Server messages fill these entries, recompute TotalLevel, set
 * each updated slot's effect state, fire OnEquipGemInfoChanged and mark the EquipInlay red point.
 * The checking methods compare inlaid gems with bag gems using Cfgitem fields: itemType 4 marks a
 * gem, useParam4 is treated as its color and useParam3 as its level. Cfggembox_info gives each
 * hole's color and level requirement. GemOperate sends player actions back to the server.
 */
using System.Collections.Generic;
using Network.Messages;
using Goods;
using Database;
using Common;

public class InlayGemManager : Singleton<InlayGemManager>
{
    /// <summary>
    /// Binds the full-list and the single-position update messages. Disposed in Uninitialize.
    /// </summary>
    private Network.NetMessageReg m_msgReg;

    //装备宝器信息
    private Dictionary<int, GemInfo[]> m_gemInfos;

    /// <summary>
    /// Hands out the live dictionary. Callers that change it change this manager's state.
    /// </summary>
    public Dictionary<int, GemInfo[]> EquipGemInfos
    {
        get
        {
            return m_gemInfos;
        }
    }
    /// <summary>
    /// 最大宝石等级限制
    /// </summary>
    public int MaxGemLevel = 10;
    /// <summary>
    /// 装备宝石孔总等级
    /// </summary>
    public int TotalLevel = 0;
    /// <summary>
    /// 镶嵌状态
    /// </summary>
    public enum InlayExfectType
    {
        /// <summary>
        /// Slot unchanged, or its gem was removed.
        /// </summary>
        None,
        New,            //空
        LevelUp,        //强化
    }

    /// <summary>
    /// 装备宝石孔
    /// </summary>
    public class GemInfo
    {
        //当前状态
        public InlayExfectType state;
        /// <summary>
        /// Starts as an empty record. Server messages replace it with the received record object.
        /// </summary>
        public GemEmbedInfo m_info = new GemEmbedInfo();
    }


    /// <summary>
    /// The hole count. ResetGemInfos uses the literal 5, which matches this value.
    /// </summary>
    public const int EquipHoleCount = 5;//装备宝石总孔数
    /// <summary>
    /// Number of identical gems one merge consumes.
    /// </summary>
    public const int UpGemCostNum = 2;//合成所需数量

    public delegate void EquipGemInfoChanged(int equipPos);
    /// <summary>
    /// Called with the equipment position after each single-position update has been applied.
    /// </summary>
    public EquipGemInfoChanged OnEquipGemInfoChanged;

    #region 继承
    public override void Initialize()
    {
        // The table is built after registration, so handlers always find an entry for every
        // position from Weapon up to EquipCount.
        base.Initialize();

        m_msgReg = new Network.NetMessageReg(new KeyValuePair<Network.Messages.MessageType, Network.NetMessageHandler>[]{
        Network.NetMessageReg.Bind<Network.Messages.GS2U_EquipGemInfos>(Recv_GemInfo ),
        Network.NetMessageReg.Bind<Network.Messages.GS2U_EquipGemInfoUpdate>(Recv_GemIngoUpdate ),
        });
        ResetGemInfos();
    }


    public void ResetGemInfos()
    {
        // Replaces the whole dictionary, so references taken earlier through EquipGemInfos keep
        // the old data.
        m_gemInfos = new Dictionary<int, GemInfo[]>();
        for (int i = (int)EquipmentDefine.EquipmentType.Weapon; i < (int)EquipmentDefine.EquipmentType.EquipCount; i++)//无坐骑槽位
        {
            // Index 0 is allocated but never treated as a hole. For example, slot 3 is read at
            // info[3].
            GemInfo[] info = new GemInfo[5 + 1];
            for (int k = 0; k < 5 + 1; k++)//0无用
            {
                info[k] = new GemInfo();
                // A gem ID of 0 marks an empty hole throughout this class.
                info[k].m_info.m_gemID = 0;
            }
            m_gemInfos[i] = info;
        }
    }

    /// <summary>
    /// Only the message registration is released here. The gem table is cleared by
    /// BackToLoginClearData.
    /// </summary>
    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        base.Uninitialize();
    }

    public void BackToLoginClearData()
    {
        // ResetGemInfos builds a new dictionary anyway, so this Clear only empties the old
        // instance.
        m_gemInfos.Clear();
        ResetGemInfos();
    }
    #endregion

    #region 解析信息
    public GemInfo GetGemInfo(int equipPos, int gemPos)
    {
        if (m_gemInfos == null)
            return null;
        // Null when the table is missing, the position is unknown or gemPos is past the array.
        // Index 0 returns the unused placeholder.
        if (m_gemInfos.ContainsKey(equipPos) && gemPos < m_gemInfos[equipPos].Length)
        {
            return m_gemInfos[equipPos][gemPos];
        }
        return null;
    }
    public GemInfo[] GetGemInfoList(int equipPos)
    {
        if (m_gemInfos == null)
            return null;
        if (m_gemInfos.ContainsKey(equipPos))
        {
            return m_gemInfos[equipPos];
        }
        return null;
    }

    /// <summary>
    /// 计算等级
    /// </summary>
    private void CalculateTotalLevel()
    {
        // Sums the useParam3 of each filled slot's gem item, for keys 0 up to Count - 1. Empty
        // slots have no Cfgitem entry for ID 0 and add nothing.
        TotalLevel = 0;
        if (m_gemInfos != null)
        {
            for (int i = 0; i < m_gemInfos.Count; i++)
            {
                if (m_gemInfos.ContainsKey(i))
                {
                    for (int j = 0; j < m_gemInfos[i].Length; j++)
                    {
                        if (m_gemInfos[i][j] != null)
                        {
                            Cfgitem cfgitem = Cfgitem.GetFromDict((int)m_gemInfos[i][j].m_info.m_gemID);
                            if (cfgitem != null)
                                TotalLevel += (int)cfgitem.useParam3;
                        }
                    }
                }

            }
        }
    }
    #endregion
    #region 检查红点状态
    /// <summary>
    /// 主角红点提示
    /// </summary>
    public bool CheckRedPointShow()
    {
        return CheckInlay();
    }
    /// <summary>
    /// 检查可镶嵌操作
    /// </summary>
    /// <returns></returns>
    private bool CheckInlay()
    {
        // False while the EquipInlayGem menu is not open, when the bag is missing, when no
        // Weapon-to-Boot slot has gear worn, or when the bag holds no gem.
        if (!MainMenuPanel.IsMenuActive(TMenuType.EquipInlayGem))
        {
            return false;
        }
        BackpackInfo info = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Bag);
        if (info == null)
        {
            return false;
        }
        if (m_gemInfos == null)
        {
            return false;
        }
        GemInfo[] gems = null;
        //获取装备
        EquipInfo[] equipInfos = new EquipInfo[(int)(EquipmentDefine.EquipmentType.Boot - EquipmentDefine.EquipmentType.Weapon) + 1];//装备位置
        bool haveEquip = false;
        for (int i = 0; i <= (EquipmentDefine.EquipmentType.Boot - EquipmentDefine.EquipmentType.Weapon); i++)
        {
            equipInfos[i] = Singleton<BackpackInfoManager>.Instance.GetEquipInfoByType((EquipmentDefine.EquipmentType)(EquipmentDefine.EquipmentType.Weapon + i)) as EquipInfo;
            if (equipInfos[i] != null)
                haveEquip = true;
        }
        if (!haveEquip)
            return false;
        //获取背包宝石最好等级
        int[] gemBest = new int[4];
        bool bFind = false;
        // Walks only unlocked bag cells. Empty cells give a null item and are skipped.
        for (byte i = 0; i < info.m_openedCount; i++)
        {
            GoodsInfoBase _tempGoodsInfo;
            info.m_goodsOfIndex.TryGetValue(i, out _tempGoodsInfo);
            ItemInfo item = _tempGoodsInfo as ItemInfo;
            if (item != null)
            {

                Cfgitem cfg = Cfgitem.Get((int)item.m_id);
                if (cfg != null && cfg.itemType == 4 && gemBest[cfg.useParam4] < cfg.useParam3)
                {
                    gemBest[cfg.useParam4] = (int)cfg.useParam3;
                    bFind = true;
                }
            }
        }
        if (!bFind)
            return false;
        foreach (KeyValuePair<int, GemInfo[]> item in m_gemInfos)
        {
            EquipInfo info1 = equipInfos[item.Key];
            if (info1 != null)
            {
                gems = item.Value;
                // Starts at hole 1. Holes whose Cfggembox_info level is above the worn item's
                // EquipLevel are not yet usable and are skipped.
                for (byte i = 1; i < gems.Length; i++)
                {
                    Cfggembox_info gembox_Info = Cfggembox_info.GetFromDict(item.Key, i);
                    if (Cfgequipment.GetFromDict((int)info1.m_id).EquipLevel < gembox_Info.level)
                        continue;
                    //空
                    if (gems[i] == null || gems[i].m_info.m_gemID == 0)
                    {
                        // An empty usable hole counts when the bag has any gem of the hole's
                        // color.
                        if (gemBest[gembox_Info.color] > 0)
                            return true;
                        else
                            continue;
                    }
                    Cfgitem _gemCfg = Cfgitem.GetFromDict((int)gems[i].m_info.m_gemID);
                    if (_gemCfg != null)
                    {
                        // A filled hole counts when the bag has a higher-level gem of the same
                        // color, or when the inlaid gem can be merged. That merge check uses bag
                        // copies only, without the +1 for the inlaid gem.
                        if (_gemCfg.useParam3 < gemBest[_gemCfg.useParam4])
                            return true;


                        if (_gemCfg.useParam2 > 0)
                        {
                            if (CheckMergeByID(_gemCfg.id))
                                return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 检测是否有可合成
    /// </summary>
    /// <returns></returns>
    private bool CheckMerge()
    {
        // True when any bag item with a positive useParam2 passes CheckMergeByID, counting bag
        // copies only.
        List<GoodsInfoBase> infos = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(Goods.ContainerType.Item_Location_Bag);
        if (infos == null || infos.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < infos.Count; i++)
        {
            Cfgitem cfg = Cfgitem.GetFromDict((int)infos[i].m_id);
            if (null != cfg && cfg.useParam2 > 0)
            {//某个存在合成的材料
                if (CheckMergeByID((int)infos[i].m_id))
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 单个孔有更好的宝石镶嵌
    /// </summary>
    /// <returns></returns>
    public bool HaveBetterGemForInlay(int equipPos, int holeIndex)
    {
        // False when the hole has no box config. Otherwise only bag gems of the hole's color are
        // compared.
        Cfggembox_info boxInfo = Cfggembox_info.GetFromDict(equipPos, holeIndex);
        if (boxInfo == null)
        {
            return false;
        }
        List<GoodsInfoBase> gemLists = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Bag);

        GemInfo gemInfo = GetGemInfo(equipPos, holeIndex);
        for (int i = 0; i < gemLists.Count; i++)
        {
            Cfgitem _itemCfg = Cfgitem.GetFromDict((int)gemLists[i].m_id);
            if (_itemCfg != null && _itemCfg.itemType == 4 && _itemCfg.useParam4 == boxInfo.color)
            {
                // For the first same-color gem found, an empty hole, or one whose gem ID has no
                // item config, gives true. Otherwise the result is true only if a bag gem has a
                // higher useParam3.
                if (gemInfo == null || gemInfo.m_info == null)
                {
                    return true;
                }
                if (gemInfo != null && gemInfo.m_info != null)
                {
                    Cfgitem _gemCfg = Cfgitem.GetFromDict((int)gemInfo.m_info.m_gemID);

                    //空孔
                    if (_gemCfg == null)
                        return true;
                    if (_gemCfg.useParam3 < _itemCfg.useParam3)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 镶嵌宝石是否可升级
    /// </summary>
    /// <param name="holeIndex"></param>
    /// <returns></returns>
    public bool CheckHoleGemCanUp(int equipPos, int holeIndex)
    {
        // Counts the inlaid gem as one copy. With UpGemCostNum 2, a single matching gem in the bag
        // is then enough.
        GemInfo gemInfo = GetGemInfo(equipPos, holeIndex);
        if (gemInfo == null || gemInfo.m_info == null)
        {
            return false;
        }
        //可合成
        return CheckMergeByID((int)gemInfo.m_info.m_gemID, true);
    }

    /// <summary>
    /// 检查某种材料是否可合成
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    private bool CheckMergeByID(int itemID, bool haveNumNeedAdd = false)
    {
        Cfgitem itemBaseCfg = Cfgitem.GetFromDict(itemID);
        if (null != itemBaseCfg && itemBaseCfg.useParam2 > 0)
        {//某个存在合成的材料
            // Example: one copy in the bag plus the inlaid one gives 1 + 1 = 2, which meets
            // UpGemCostNum. Without haveNumNeedAdd, two bag copies are needed.
            if (BackpackInfoManager.Instance.GetItemCountInBag(itemBaseCfg.id) + (haveNumNeedAdd ? 1 : 0) >= UpGemCostNum)//宝石计数
            {//加载数量与所需材料数量 
                // The merge cost row is looked up by color and level. Only the second value of the
                // first cost entry, cost[0][1], is used as the gold price.
                Cfggemproperty gemProp = Cfggemproperty.GetFromDict(itemBaseCfg.useParam4, (int)itemBaseCfg.useParam3);
                if (gemProp != null)
                {
                    int gold = gemProp.cost[0][1];
                    //有钱
                    if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) > gold)
                    {
                        return true;
                    }

                }
            }
        }
        return false;
    }
    /// <summary>
    /// 获取宝石属性加成
    /// </summary>
    /// <param name="itemID"></param>
    /// <param name="desc"></param>
    /// <param name="value"></param>
    /// <param name="battleID">战斗属性ID</param>
    public void Getproperty(int itemID, out string desc, out float value, out int battleID)
    {
        // Defaults returned when any config lookup fails. value is set before the battle-prop
        // lookup, so it can be nonzero while desc stays empty.
        desc = string.Empty;
        value = 0;
        battleID = 0;
        Cfgitem cfg = Cfgitem.GetFromDict(itemID);
        if (cfg == null)
        {
            return;
        }

        Cfggemproperty gemProp = Cfggemproperty.GetFromDict(cfg.useParam4, (int)cfg.useParam3);
        if (gemProp == null)
        {
            return;
        }
        // Only the first pro row is read: pro[0][0] is the battle attribute ID and pro[0][1] its
        // amount.
        value = gemProp.pro[0][1];
        CfgbattlePropInfo cfgUIprop = CfgbattlePropInfo.Get(gemProp.pro[0][0]);
        if (cfgUIprop == null)
        {
            return;
        }
        // Physical and magic attack share one localized label, and so do physical and magic
        // defense. Other attributes use the config's own description.
        if (gemProp.pro[0][0] == (int)RolebattleAttribute.BasePhyAttack || gemProp.pro[0][0] == (int)RolebattleAttribute.BaseMagicAttack)
        {
            desc = Locale.TextManager.GetText_S(Locale.TextDef.gem_attack);
        }
        else if (gemProp.pro[0][0] == (int)RolebattleAttribute.BasePhyDefend || gemProp.pro[0][0] == (int)RolebattleAttribute.BaseMagicDefend)
        {
            desc = Locale.TextManager.GetText_S(Locale.TextDef.gem_def);
        }
        else
            desc = cfgUIprop.desc;
        battleID = cfgUIprop.propertyId;
    }
    /// <summary>
    /// 某个空孔能镶嵌的宝石类型(背包)
    /// </summary>
    /// <param name="equipPos"></param>
    /// <param name="holeIndex"></param>
    /// <returns></returns>
    public List<ItemInfo> GetInlayGemList(int equipPos, int holeIndex)
    {
        // Null when the hole has no box config. Otherwise a list, possibly empty, of bag gems
        // whose color matches the hole.
        Cfggembox_info boxInfo = Cfggembox_info.GetFromDict(equipPos, holeIndex);
        if (boxInfo == null)
        {
            return null;
        }
        List<ItemInfo> result = new List<ItemInfo>();
        List<GoodsInfoBase> gemLists = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Bag);


        for (int i = 0; i < gemLists.Count; i++)
        {
            Cfgitem _itemCfg = Cfgitem.GetFromDict((int)gemLists[i].m_id);
            if (_itemCfg != null && _itemCfg.itemType == 4 && _itemCfg.useParam4 == boxInfo.color)
            {
                result.Add(gemLists[i] as ItemInfo);
            }
        }

        return result;
    }
    #endregion

    #region 发送&接收信息
    //接收到GS宝器信息
    void Recv_GemInfo(GS2U_EquipGemInfos msg)
    {
        // An empty list is ignored, so slots keep their previous data and the red point is not
        // marked.
        if (msg == null || msg.m_equipGemInfos == null || msg.m_equipGemInfos.Count == 0)
            return;
        for (int i = 0; i < msg.m_equipGemInfos.Count; i++)
        {
            for (int j = 0; j < msg.m_equipGemInfos[i].m_gemList.Count; j++)
            {
                // Writes straight into the prebuilt table without range checks. The position and
                // slot must exist, which ResetGemInfos ensures for Weapon up to EquipCount and
                // slots up to 5. No effect state is set on this path.
                m_gemInfos[msg.m_equipGemInfos[i].m_equipPos][msg.m_equipGemInfos[i].m_gemList[j].m_slot].m_info = msg.m_equipGemInfos[i].m_gemList[j];
            }
        }
        CalculateTotalLevel();
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipInlay);
    }

    //接收到宝器信息刷新
    void Recv_GemIngoUpdate(GS2U_EquipGemInfoUpdate msg)
    {
        if (msg == null)
            return;

        // A position missing from the table gets six empty slots, built the same way ResetGemInfos
        // builds them.
        if (!m_gemInfos.ContainsKey(msg.m_equipGemInfo.m_equipPos))
        {
            // A new entry is filled in the same way as in ResetGemInfos.
            GemInfo[] gemInfo = new GemInfo[EquipHoleCount + 1];
            for (int k = 0; k < gemInfo.Length; k++)//0无用
            {
                gemInfo[k] = new GemInfo();
                gemInfo[k].m_info.m_gemID = 0;
            }
            m_gemInfos[msg.m_equipGemInfo.m_equipPos] = gemInfo;
        }

        int equipPos = msg.m_equipGemInfo.m_equipPos;
        List<GemEmbedInfo> gemList = msg.m_equipGemInfo.m_gemList;
        GemInfo info = null;
        for (int i = 0; i < msg.m_equipGemInfo.m_gemList.Count; i++)
        {
            info = m_gemInfos[equipPos][(int)gemList[i].m_slot];
            // The state is decided before the new record overwrites the old one, because it
            // depends on the previous gem ID.
            info.state = InlayExfectType.None;
            //镶嵌
            if (info.m_info.m_gemID == 0 && gemList[i] != null && gemList[i].m_gemID != 0)
            {
                info.state = InlayExfectType.New;
            }
            //升级
            if (info.m_info.m_gemID != 0 && gemList[i] != null && gemList[i].m_gemID != 0)
            {
                Cfgitem _oldGemcfg = Cfgitem.GetFromDict((int)info.m_info.m_gemID);
                Cfgitem _newGemcfg = Cfgitem.GetFromDict((int)gemList[i].m_gemID);

                if (_oldGemcfg.useParam3 < _newGemcfg.useParam3)
                {
                    info.state = InlayExfectType.LevelUp;
                }
            }
            // Stored after the comparison. The next update compares against this record.
            m_gemInfos[equipPos][(int)gemList[i].m_slot].m_info = gemList[i];
        }
        // TotalLevel is recomputed before listeners run, so they see the new total.
        CalculateTotalLevel();

        if (OnEquipGemInfoChanged != null)
        {
            OnEquipGemInfoChanged.Invoke(msg.m_equipGemInfo.m_equipPos);
        }

        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipInlay);
    }

    /// <summary>
    /// 发送宝器操作请求
    /// </summary>
    /// <param name="equipPos"></param>
    /// <param name="gemPos"></param>
    public void GemOperate(int type, int equipPos, int gemPos, ulong param = 0)
    {
        U2GS_GemOperate msg = new U2GS_GemOperate();
        // Narrowing casts keep only the low bits: type and equipPos become 16-bit and gemPos
        // 8-bit.
        msg.m_opType = (ushort)type;
        msg.m_equipPos = (ushort)equipPos;
        msg.m_gemPos = (byte)gemPos;
        msg.m_params = param;
        Network.Networker.Instance.SendMessage(msg);
    }
    #endregion
}
