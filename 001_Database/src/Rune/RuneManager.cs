using System;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using Database;
using MountAndPet;
using UICommon;
using Locale;
using UnityEngine;

namespace Rune
{
    /// <summary>
    /// Client cache of the player's runes and pets' runes, kept in step with server messages. m_pos
    /// is 0 for a bag rune, 1 for one on the player, and otherwise the pet ID it sits on.
    /// </summary>
    public class RuneManager : Singleton<RuneManager>
    {
        public List<RuneInfo> listRuneInfo;
        public ushort playerGridCurr;
        public ushort playerGridMax;
        public ushort petGridCurr;
        public ushort petGridMax;

        public List<RuneSuitProp> listRuneSuitProp;

        /// <summary>
        /// Every handler is bound through one registration object, so Uninitialize can drop all of
        /// them with a single Dispose.
        /// </summary>
        public override void Initialize()
        {
            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_QueryRuneTipsAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneGrid>(OnNetMessage),
                NetMessageReg.Bind<DeleteRunes>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneInfoList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneSuitPropList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneEmbedOffAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneEmbedOnAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneMeltAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneCastProp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneCastAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneCompoundAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RPRuneInfoList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RuneOpenBorad>(OnNetMessage));
        }

        public override void Uninitialize()
        {
            if (null != m_msgReg)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

        /// <summary>
        /// listRuneInfo is set to null rather than left empty, so the next GS2U_RuneInfoList takes
        /// its list whole. The suit list is only emptied, so later suit messages merge into it.
        /// </summary>
        public void UninitializeData()
        {
            if (null != listRuneInfo)
            {
                listRuneInfo.Clear();
            }
            listRuneInfo = null;
            if (null != listRuneSuitProp)
            {
                listRuneSuitProp.Clear();
            }
        }

        /// <summary>
        /// Order: subtype ascending, then quality descending, then level descending, then unbound
        /// before bound. Runes that tie on all four compare equal.
        /// </summary>
        private int Sort(RuneInfo a, RuneInfo b)
        {
            Cfgrune aCfg = Cfgrune.Get((int)a.m_runeID);
            Cfgrune bCfg = Cfgrune.Get((int)b.m_runeID);
            if (aCfg.Subtype == bCfg.Subtype)
            {
                if (aCfg.quality == bCfg.quality)
                {
                    if (a.m_level == b.m_level)
                    {
                        if (a.m_isBind == b.m_isBind)
                        {
                            return 0;
                        }
                        else if (a.m_isBind)
                        {
                            return 1;
                        }
                        return -1;
                    }
                    else if (a.m_level < b.m_level)
                    {
                        return 1;
                    }
                    return -1;
                }
                else if (aCfg.quality < bCfg.quality)
                {
                    return 1;
                }
                return -1;
            }
            else if (aCfg.Subtype > bCfg.Subtype)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// With justBag false, runes of the given type are returned wherever they sit. The result
        /// is a new list sorted by Sort.
        /// </summary>
        public List<RuneInfo> GetRuneInfoList(int type, bool justBag)
        {
            List<RuneInfo> listRes = new List<RuneInfo>();
            if (null == listRuneInfo)
            {
                return listRes;
            }

            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (Cfgrune.Get((int)listRuneInfo[i].m_runeID).Type == type)
                {
                    if (justBag == false || (justBag && listRuneInfo[i].m_pos == 0))
                    {
                        listRes.Add(listRuneInfo[i]);
                    }
                }
            }
            listRes.Sort(Sort);
            return listRes;
        }

        public RuneInfo GetRuneInfo(ulong uid)
        {
            if (null == listRuneInfo)
            {
                return null;
            }
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_runeUID == uid)
                {
                    return listRuneInfo[i];
                }
            }
            return null;
        }

        // 根据类型获取符文信息
        public RuneInfo GetRuneInfo(uint pos, int subType)
        {
            if (null == listRuneInfo)
            {
                return null;
            }
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_pos == pos
                    && Cfgrune.Get((int)listRuneInfo[i].m_runeID).Subtype == subType)
                {
                    return listRuneInfo[i];
                }
            }
            return null;
        }

        //获取某人装备的所有符文的uid
        public List<ulong> GetRuneUIDs(uint pos)
        {
            List<ulong> listRes = new List<ulong>();
            if (null == listRuneInfo)
            {
                return listRes;
            }
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_pos == pos)
                {
                    listRes.Add(listRuneInfo[i].m_runeUID);
                }
            }
            return listRes;
        }
        //检测背包符文是否比玩家身上有提升
        public bool HasBetterRuneThanPlayerEquip()
        {
            if (null == listRuneInfo)
            {
                return false;
            }
            for (int i = 0; i < listRuneInfo.Count; i++)
            {
                if (listRuneInfo[i].m_pos == 0)
                { 
                    var rune_cfg = Cfgrune.Get((int)listRuneInfo[i].m_runeID);
                    if (rune_cfg.Type == 0)
                    { 
                        int score = Singleton<RuneManager>.Instance.GetRuneInfoPower(listRuneInfo[i]);
                        RuneInfo info1 = Singleton<RuneManager>.Instance.GetRuneInfo((uint)1, rune_cfg.Subtype);
                        if (info1 == null)
                        {
                            return true;
                        }
                        int score1 = Singleton<Rune.RuneManager>.Instance.GetRuneInfoPower(info1);
                        if (score > score1)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;

        }
        //检测背包符文是否有比精灵身上大的
        public bool HasBetterRuneThanPetEquip()
        {
            if (null == listRuneInfo)
            {
                return false;
            }
            for (int j = 0; j < listRuneInfo.Count; j++)
            { 
                if(listRuneInfo[j].m_pos == 0)
                {
                    var rune_info_cfg = Cfgrune.Get((int)listRuneInfo[j].m_runeID);
                    if (rune_info_cfg.Type == 1)
                    {
                        if (IsBetterRuneThanAnyPetEquip(listRuneInfo[j], Singleton<MAndPManager>.Instance.MAPetList, rune_info_cfg))
                            return true;
                    }
                }
            }
            return false;
        }

        //检查法宝是否比精灵上的佩饰更优
        public bool IsBetterRuneThanAnyPetEquip(RuneInfo ri, List<MAPNode> list, Cfgrune cfg = null)
        {
            if (null == cfg)
            {
                cfg = Cfgrune.Get((int)ri.m_runeID);
            }
            int score = GetRuneInfoPower(ri);
            for (int i = 0; i < list.Count; i++)
            {
                var node = list[i];
                if (node.IsLight && !node.IsSpecial)
                {
                    RuneInfo info = GetRuneInfo((uint)node.ID, cfg.Subtype);
                    if (info == null)
                    {
                        return true;
                    }
                    else
                    {
                        int score2 = GetRuneInfoPower(info);
                        if (score > score2)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        //判断两个符文是否同类型
        public bool IsSameType(ulong uid1, ulong uid2)
        {
            RuneInfo ri1 = GetRuneInfo(uid1);
            if (null == ri1)
            {
                return false;
            }
            RuneInfo ri2 = GetRuneInfo(uid2);
            if (null == ri2)
            {
                return false;
            }
            Cfgrune cfg1 = Cfgrune.Get((int)ri1.m_runeID);
            Cfgrune cfg2 = Cfgrune.Get((int)ri2.m_runeID);
            return cfg1.Type == cfg2.Type;
        }
        //判断两个符文是否是同类型同子类型
        public bool IsSameTypeAndSubType(ulong uid1, ulong uid2)
        {
            if (0 == uid1 || 0 == uid2)
            {
                return false;
            }
            RuneInfo ri1 = GetRuneInfo(uid1);
            if (null == ri1)
            {
                return false;
            }
            RuneInfo ri2 = GetRuneInfo(uid2);
            if (null == ri2)
            {
                return false;
            }
            Cfgrune cfg1 = Cfgrune.Get((int)ri1.m_runeID);
            Cfgrune cfg2 = Cfgrune.Get((int)ri2.m_runeID);
            return cfg1.Type == cfg2.Type && cfg1.Subtype == cfg2.Subtype;
        }
        //一键替换
        public List<RuneInfo> GetTJXQ(uint pos)
        {
            List<RuneInfo> listRes = new List<RuneInfo>();
            if (null == listRuneInfo)
            {
                return listRes;
            }
            // Bag position 0 has no slots to fill.
            if (pos == 0) { return listRes; }
            // Position 1 is the player and takes type 0 runes. Any other position is a pet and
            // takes type 1.
            int reTyep = pos == 1 ? 0 : 1;
            Dictionary<int, RuneInfo> dic = new Dictionary<int, RuneInfo>();
            Dictionary<int, int> powerDic = new Dictionary<int, int>();
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_pos == 0 || listRuneInfo[i].m_pos == pos)
                {
                    Cfgrune cfg = Cfgrune.Get((int)listRuneInfo[i].m_runeID);
                    if (cfg.Type == reTyep)
                    {
                        int runePower = GetRuneInfoPower(listRuneInfo[i]);
                        if (!powerDic.ContainsKey(cfg.Subtype))
                        {
                            dic.Add(cfg.Subtype, listRuneInfo[i]);
                            powerDic.Add(cfg.Subtype, runePower);
                        }
                        else
                        {
                            // On equal score the rune already at pos wins, so a bag rune is
                            // returned only if it strictly scores higher. Example: equipped 100
                            // and bag 100 returns nothing for that subtype; a bag rune at 120 is
                            // returned.
                            if (powerDic[cfg.Subtype] < runePower || (powerDic[cfg.Subtype] == runePower && listRuneInfo[i].m_pos == pos))
                            {
                                dic[cfg.Subtype] = listRuneInfo[i];
                                powerDic[cfg.Subtype] = runePower;
                            }
                        }
                    }
                }
            }
            foreach (RuneInfo ri in dic.Values)
            {
                if (ri.m_pos == 0)
                {
                    listRes.Add(ri);
                }
            }
            return listRes;
        }

        /// <summary>
        /// Position 0 never counts as holding a rune.
        /// </summary>
        public bool HasRuneInfo(uint pos, int subType)
        {
            if (pos == 0)
            {
                return false;
            }
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_pos == pos
                    && Cfgrune.Get((int)listRuneInfo[i].m_runeID).Subtype == subType)
                {
                    return true;
                }
            }
            return false;
        }

        public RuneInfo GetRuneInfo(uint pos, int type, int subType)
        {
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_pos == pos)
                {
                    Cfgrune cfgrune = Cfgrune.Get((int)listRuneInfo[i].m_runeID);
                    if (cfgrune.Subtype == subType && cfgrune.Type == type)
                    {
                        return listRuneInfo[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first entry with that UID.
        /// </summary>
        private void DelRuneInfo(ulong uid)
        {
            if (null == listRuneInfo)
            {
                return;
            }
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_runeUID == uid)
                {
                    listRuneInfo.RemoveAt(i);
                    return;
                }
            }
        }

        private NetMessageReg m_msgReg;


        public GameObject goForTips = null;
        public System.Collections.Generic.List<RuneInfo> listRPRuneInfo;

        /// <summary>
        /// For each rune about to go on, the rune of the same subtype at targetPos is sent off
        /// first, so each slot keeps one rune per subtype. Each UID in listEmbedOnUID must be in
        /// the cache. No message is sent when nothing needs removing.
        /// </summary>
        public void EmbedOffBeforeOn(uint targetPos, List<ulong> listEmbedOnUID)
        {
            List<ulong> listEmbedOffUID = new List<ulong>();
            for (int i = 0; i < listEmbedOnUID.Count; ++i)
            {
                Cfgrune replaceRune = Cfgrune.Get((int)GetRuneInfo(listEmbedOnUID[i]).m_runeID);
                RuneInfo replacedRuneInfo = GetRuneInfo(targetPos, replaceRune.Subtype);
                if (null != replacedRuneInfo)
                {
                    listEmbedOffUID.Add(replacedRuneInfo.m_runeUID);
                }
            }

            if (listEmbedOffUID.Count > 0)
            {
                U2GS_RuneEmbedOff msg = new U2GS_RuneEmbedOff();
                msg.m_runeUIDs = new List<ulong>();
                msg.m_runeUIDs = listEmbedOffUID;
                Networker.Instance.SendMessage(msg);
            }
        }

        //获取符文的战力
        public int GetRuneInfoPower(RuneInfo ri)
        {
            CfgfightForce cfgfightForce = CfgfightForce.GetByCareer(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
            List<RuneBaseProp> baseProps = ri.m_baseProps;
            float p = 0;

            if (cfgfightForce != null && baseProps != null)
            {
                for (int i = 0; i < baseProps.Count; ++i)
                {
                    p += cfgfightForce.GetAddProps(baseProps[i].m_prop) * baseProps[i].m_value;
                }
            }

            List<RuneRandProp> randProps = ri.m_randProps;
            if (cfgfightForce != null && randProps != null)
            {
                for (int i = 0; i < randProps.Count; ++i)
                {
                    p += cfgfightForce.GetAddProps(randProps[i].m_prop.m_prop) * randProps[i].m_prop.m_value;
                }
            }
            return (int)p;
        }

        /// <summary>
        /// Value divided by the standard for its calc type, times player or pet power, rounded half
        /// away from zero. Example: a result of 2.5 becomes 3.
        /// </summary>
        private int GetRuneBaseProPower(RuneBaseProp prop, bool isPet)
        {
            Cfgrune_battlepower cfgRuneBP = Cfgrune_battlepower.Get(prop.m_prop);

            if (0 == prop.m_calcType)
            {
                // Calc type 0 uses the additive standard. Any other calc type uses the
                // multiplicative one.
                return (int)Math.Round(prop.m_value / cfgRuneBP.standard_addition * (isPet ? cfgRuneBP.pet_power : cfgRuneBP.power), MidpointRounding.AwayFromZero);
            }
            else
            {
                return (int)Math.Round(prop.m_value / cfgRuneBP.standard_multi * (isPet ? cfgRuneBP.pet_power : cfgRuneBP.power), MidpointRounding.AwayFromZero);
            }
        }

        //获取品质小于等于quality，且部位为pos的主人身上的符文列表
        public List<RuneInfo> GetRuneByMaxQualityAndPos(int quality, int pos, int type, int maxCount, ulong exceptUID)
        {
            List<RuneInfo> listRes = new List<RuneInfo>();
            if (null == listRuneInfo)
            {
                return listRes;
            }
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_runeUID != exceptUID && listRuneInfo[i].m_pos == pos)
                {
                    Cfgrune cfg = Cfgrune.Get((int)listRuneInfo[i].m_runeID);
                    if (cfg.quality <= quality && cfg.Type == type)
                    {
                        listRes.Add(listRuneInfo[i]);
                        if (listRes.Count >= maxCount)
                        {
                            break;
                        }
                    }
                }
            }
            return listRes;
        }


        //获取精灵身上符文的属性和
        public float GetPetRuneAtt(int petId, int attType)
        {
            if (null == listRuneInfo)
            {
                return 0;
            }

            float va = 0;

            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                RuneInfo runeInfo = listRuneInfo[i];
                if (runeInfo.m_pos == petId)
                {
                    if (runeInfo.m_baseProps != null)
                    {
                        for (int j = 0; j < runeInfo.m_baseProps.Count; ++j)
                        {
                            if (runeInfo.m_baseProps[j].m_prop == attType)
                                va += runeInfo.m_baseProps[j].m_value;
                        }
                    }

                    if (runeInfo.m_randProps != null)
                    {
                        for (int j = 0; j < runeInfo.m_randProps.Count; ++j)
                        {
                            if (runeInfo.m_randProps[j].m_prop.m_prop == attType)
                                va += runeInfo.m_randProps[j].m_prop.m_value;
                        }
                    }
                }
            }
            return va;
        }

        /// <summary>
        /// Counts only lit, non-special pets whose status is below MAPS_Battle, so pets in battle
        /// are left out.
        /// </summary>
        public float GetNoBattlePetRuneAtt(int attType)
        {
            float va = 0;
            List<MAPNode> list = Singleton<MAndPManager>.Instance.MAPetList;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].IsLight && !list[i].IsSpecial)
                {
                    if (list[i].Status >= MountAndPet.TState.BattleIn)
                    {
                        continue;
                    }
                    va += GetPetRuneAtt(list[i].ID, attType);
                }
            }
            return va;
        }

        //临时数据
        public RuneInfo GetRPRuneInfo(uint pos, int subType)
        {
            if (null == listRPRuneInfo)
            {
                return null;
            }
            for (int i = 0; i < listRPRuneInfo.Count; ++i)
            {
                if (listRPRuneInfo[i].m_pos == pos
                    && Cfgrune.Get((int)listRPRuneInfo[i].m_runeID).Subtype == subType)
                {
                    return listRPRuneInfo[i];
                }
            }
            return null;
        }

		public bool HasRPRune(uint pos)
		{
			if( listRPRuneInfo == null )
				return false;

			for (int i = 0; i < listRPRuneInfo.Count; ++i)
			{
				if (listRPRuneInfo[i].m_pos == pos )
				{
					return true;
				}
			}
			return false;
		}

        public float GetRPPetRuneAtt(int petId, int attType)
        {
            if (null == listRPRuneInfo)
            {
                return 0;
            }

            float va = 0;

            for (int i = 0; i < listRPRuneInfo.Count; ++i)
            {
                RuneInfo runeInfo = listRPRuneInfo[i];
                if (runeInfo.m_pos == petId)
                {
                    if (runeInfo.m_baseProps != null)
                    {
                        for (int j = 0; j < runeInfo.m_baseProps.Count; ++j)
                        {
                            if (runeInfo.m_baseProps[j].m_prop == attType)
                                va += runeInfo.m_baseProps[j].m_value;
                        }
                    }

                    if (runeInfo.m_randProps != null)
                    {
                        for (int j = 0; j < runeInfo.m_randProps.Count; ++j)
                        {
                            if (runeInfo.m_randProps[j].m_prop.m_prop == attType)
                                va += runeInfo.m_randProps[j].m_prop.m_value;
                        }
                    }
                }
            }
            return va;
        }

        // 静态方法

        public static string GetQualityTex(int quality)
        {
            switch (quality)
            {
                case 0:
                    return TextManager.GetText_S(TextDef.difficult1);
                case 1:
                    return TextManager.GetText_S(TextDef.quality1);
                case 2:
                    return TextManager.GetText_S(TextDef.quality2);
                case 3:
                    return TextManager.GetText_S(TextDef.common_epic);
                case 4:
                    return TextManager.GetText_S(TextDef.quality4);
                case 5:
                    return TextManager.GetText_S(TextDef.quality5);
                default:
                    return "";
            }
        }

        /// <summary>
        /// Subtypes outside 0 to 5 give an empty string.
        /// </summary>
        public static string GetRuneSubTypeTex(int subType)
        {
            switch (subType)
            {
                case 0:
                    return TextManager.GetText_S(TextDef.rune_sub_type0);
                case 1:
                    return TextManager.GetText_S(TextDef.rune_sub_type1);
                case 2:
                    return TextManager.GetText_S(TextDef.rune_sub_type2);
                case 3:
                    return TextManager.GetText_S(TextDef.rune_sub_type3);
                case 4:
                    return TextManager.GetText_S(TextDef.rune_sub_type4);
                case 5:
                    return TextManager.GetText_S(TextDef.rune_sub_type5);
                default:
                    return "";
            }
        }

        /// <summary>
        /// Merges each property into listTarget by property ID, adding values together.
        /// </summary>
        public static void CollectBaseProps(List<RuneBaseProp> list, List<RuneBaseProp> listTarget)
        {
            if (null == listTarget)
            {
                return;
            }
            for (int i = 0; i < list.Count; ++i)
            {
                CollectBaseProps(list[i], listTarget);
            }
        }

        public static void CollectBaseProps(List<RuneRandProp> list, List<RuneBaseProp> listTarget)
        {
            if (null == list)
            {
                return;
            }
            for (int i = 0; i < list.Count; ++i)
            {
                CollectBaseProps(list[i].m_prop, listTarget);
            }
        }

        /// <summary>
        /// Every entry in listTarget with the same property ID gets the value added. A new entry is
        /// a copy, so the source rune's property is never changed by later sums. calcType comes
        /// from the first rune that had the property.
        /// </summary>
        private static void CollectBaseProps(RuneBaseProp runeBaseProp, List<RuneBaseProp> listTarget)
        {
            bool hasBaseProp = false;
            for (int i = 0; i < listTarget.Count; ++i)
            {
                if (runeBaseProp.m_prop == listTarget[i].m_prop)
                {
                    hasBaseProp = true;
                    listTarget[i].m_value += runeBaseProp.m_value;
                }
            }
            if (!hasBaseProp)
            {
                RuneBaseProp baseProp = new RuneBaseProp();
                baseProp.m_prop = runeBaseProp.m_prop;
                baseProp.m_value = runeBaseProp.m_value;
                baseProp.m_calcType = runeBaseProp.m_calcType;
                listTarget.Add(baseProp);
            }
        }

        // 返回的Dictionary的Key为显示的描述，Value为字符串
        public static Dictionary<string, string> GetStrBaseProps(List<RuneBaseProp> listOld, List<RuneBaseProp> listReplaced)
        {
            Dictionary<string, string> dicRes = new Dictionary<string, string>();
            for (int i = 0; i < listOld.Count; ++i)
            {
                RuneBaseProp newProp = GetBaseProp(listReplaced, listOld[i].m_prop);
                Database.CfgbattlePropInfo cfgBP = Database.CfgbattlePropInfo.Get(listOld[i].m_prop);
                string strValue = UIData.GetAttributrInfo(cfgBP.display, listOld[i].m_value, listOld[i].m_calcType == 1);
                if (null != newProp)
                {
                    if (newProp.m_value != listOld[i].m_value)
                    {
                        string strNewValue = UIData.GetAttributrInfo(cfgBP.display, newProp.m_value, newProp.m_calcType == 1);
                        strValue = strValue + (newProp.m_value > listOld[i].m_value ?
                            "[00ff00]" : "[ff0000]") + "▶" + strNewValue + "[-]";
                    }
                }
                else if (null != listReplaced)
                {
                    strValue = strValue + "[ff0000]▶0[-]";
                }
                // Keyed by the property's description. Dictionary.Add throws if two properties
                // share one description.
                dicRes.Add(cfgBP.desc, strValue);
            }
            if (null != listReplaced)
            {
                for (int i = 0; i < listReplaced.Count; ++i)
                {
                    if (null == GetBaseProp(listOld, listReplaced[i].m_prop))
                    {
                        Database.CfgbattlePropInfo cfgBP = Database.CfgbattlePropInfo.Get(listReplaced[i].m_prop);
                        string strValue = UIData.GetAttributrInfo(cfgBP.display, listReplaced[i].m_value, listReplaced[i].m_calcType == 1);
                        strValue = (string.Format("0[00ff00]▶{1}[-]", cfgBP.desc, strValue));
                        dicRes.Add(cfgBP.desc, strValue);
                    }
                }
            }
            return dicRes;
        }

        private static RuneBaseProp GetBaseProp(List<RuneBaseProp> list, int prop)
        {
            if (null == list)
            {
                return null;
            }
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].m_prop == prop)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Unbound bag runes only, each wrapped as RuneInfoX so goods lists can show them.
        /// </summary>
        public List<Goods.GoodsInfoBase> GetUnBindBagRuneInfoX()
        {
            List<Goods.GoodsInfoBase> listRes = new List<Goods.GoodsInfoBase>();
            if (null == listRuneInfo)
            {
                return listRes;
            }

            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_isBind == false && listRuneInfo[i].m_pos == 0)
                {
                    listRes.Add(new RuneInfoX(listRuneInfo[i]));
                }
            }
            return listRes;
        }

        // 服务器协议

        void OnNetMessage(GS2U_RuneOpenBorad msg)
        {
            int code = msg.m_code;
            switch (code)
            {
                case 0:
                    RunePanel.Open();
                    break;
                default :
                    break ;
            }
        }

        void OnNetMessage(GS2U_QueryRuneTipsAck msg)
        {
            // The tip shows only if the anchor object is still active. goForTips is cleared either
            // way, so each query answers at most once.
            if (null != msg.m_info && null != goForTips && goForTips.activeInHierarchy)
            {
                Singleton<BaseTips>.Instance.RuneTipsShow(goForTips,
                msg.m_info, true, false);
            }
            goForTips = null;
        }

        void OnNetMessage(GS2U_RuneGrid msg)
        {
            // Owner 1 is the player. Any other owner updates the shared pet slot counts.
            if (msg.m_ownerID == 1)
            {
                playerGridCurr = msg.m_cur;
                playerGridMax = msg.m_max;
            }
            else
            {
                petGridCurr = msg.m_cur;
                petGridMax = msg.m_max;
            }
        }

        void OnNetMessage(DeleteRunes msg)
        {
            for (int i = 0; i < msg.m_runeUIDS.Count; ++i)
            {
                DelRuneInfo(msg.m_runeUIDS[i]);
            }
            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if (null != panel)
            {
                panel.UpdateUI();
            }
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.RunePlayer,RedPointType.RunePet);
        }

        void OnNetMessage(GS2U_RuneInfoList msg)
        {
            if (null == msg.m_runeList)
            {
                return;
            }
            // The first list is adopted by reference. Later lists are merged by UID: known runes
            // are replaced, and new ones are appended and handed to the guide panel.
            if (null == listRuneInfo)
            {
                listRuneInfo = msg.m_runeList;
            }
            else
            {
                for (int i = 0; i < msg.m_runeList.Count; ++i)
                {
                    bool isUpdate = false;
                    for (int j = 0; j < listRuneInfo.Count; ++j)
                    {
                        if (listRuneInfo[j].m_runeUID == msg.m_runeList[i].m_runeUID)
                        {
                            isUpdate = true;
                            listRuneInfo[j] = msg.m_runeList[i];
                            break;
                        }
                    }
                    if (!isUpdate)
                    {
                        //加新的符文
                        listRuneInfo.Add(msg.m_runeList[i]);
                        // Only runes not seen before reach the guide, so updates to known runes
                        // don't show again.
                        Guide.EquipmentGuidePanel.AddRuneInfo(msg.m_runeList[i]);
                    }
                }
            }
            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if (null != panel)
            {
                panel.UpdateUI();
            }

            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.RunePlayer,RedPointType.RunePet);
        }

        void OnNetMessage(GS2U_RuneSuitPropList msg)
        {
            // First list adopted by reference. Later entries are merged by suit ID.
            if (null == listRuneSuitProp)
            {
                listRuneSuitProp = msg.m_suitProps;
            }
            else
            {
                for (int i = 0; i < msg.m_suitProps.Count; ++i)
                {
                    bool isUpdate = false;
                    for (int j = 0; j < listRuneSuitProp.Count; ++j)
                    {
                        if (listRuneSuitProp[j].m_suitID == msg.m_suitProps[i].m_suitID)
                        {
                            listRuneSuitProp[j] = msg.m_suitProps[i];
                            isUpdate = true;
                            break;
                        }
                    }
                    if (!isUpdate)
                    {
                        listRuneSuitProp.Add(msg.m_suitProps[i]);
                    }
                }
            }
            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if (null != panel)
            {
                panel.UpdateUI();
            }
        }

        /// <summary>
        /// Entries are replaced by the server's copies, which carry their new position.
        /// </summary>
        void OnNetMessage(GS2U_RuneEmbedOffAck msg)
        {
            for (int i = 0; i < msg.m_runeList.Count; ++i)
            {
                for (int j = 0; j < listRuneInfo.Count; ++j)
                {
                    if (listRuneInfo[j].m_runeUID == msg.m_runeList[i].m_runeUID)
                    {
                        listRuneInfo[j] = msg.m_runeList[i];
                        
                        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.RunePlayer,RedPointType.RunePet);
                        break;
                    }
                }
            }
            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if (null != panel)
            {
                panel.UpdateUI();
            }

            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.RunePlayer,RedPointType.RunePet);
        }

        void OnNetMessage(GS2U_RuneEmbedOnAck msg)
        {
            // Only the position changes on cached entries. UIDs not in the cache are skipped.
            for (int i = 0; i < msg.m_runeList.Count; ++i)
            {
                RuneInfo ri = GetRuneInfo(msg.m_runeList[i].m_runeUID);
                if (null != ri)
                {
                    ri.m_pos = msg.m_targetID;
                }
            }
            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if (null != panel)
            {
                panel.UpdateUI();
            }

            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.RunePlayer,RedPointType.RunePet);
        }

        void OnNetMessage(GS2U_RuneMeltAck msg)
        {
            if (null == listRuneInfo)
            {
                return;
            }

            // The target rune is replaced before the consumed runes are deleted. The panel then
            // rechecks its melt selection before redrawing, since selected runes may be gone.
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_runeUID == msg.m_runeInfo.m_runeUID)
                {
                    listRuneInfo[i] = msg.m_runeInfo;

                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.RunePlayer,RedPointType.RunePet);
                    break;
                }
            }
            for (int i = 0; i < msg.m_runeUIDS.Count; ++i)
            {
                DelRuneInfo(msg.m_runeUIDS[i]);
            }
            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if (null != panel)
            {
                panel.CheckMeltList();
                panel.UpdateUI();
            }
        }

        void OnNetMessage(GS2U_RuneCastProp msg)
        {
            RuneCastEndPanel.OpenWith(msg.m_flagID, msg.m_oldprop, msg.m_newprop);
        }

        void OnNetMessage(GS2U_RuneCastAck msg)
        {
            if (null == listRuneInfo)
            {
                return;
            }

            // Same order as melting: update the cast rune, delete the consumed ones, then let the
            // panel recheck its selection before redrawing.
            for (int i = 0; i < listRuneInfo.Count; ++i)
            {
                if (listRuneInfo[i].m_runeUID == msg.m_runeInfo.m_runeUID)
                {
                    listRuneInfo[i] = msg.m_runeInfo;

                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.RunePlayer,RedPointType.RunePet);
                    break;
                }
            }
            for (int i = 0; i < msg.m_runeUIDS.Count; ++i)
            {
                DelRuneInfo(msg.m_runeUIDS[i]);
            }

            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if (null != panel)
            {
            	panel.CheckSelectRune();
                panel.UpdateUI();
            }
        }

        void OnNetMessage(GS2U_RuneCompoundAck msg)
        {
            if (null == listRuneInfo)
            {
                listRuneInfo = new List<RuneInfo>();
            }

            // Appended without a UID check, because the compound result is a new rune. It is also
            // handed to the guide panel.
            listRuneInfo.Add(msg.m_runeInfo);

            RunePanel panel = UIManager.Instance.FindUISceneByType<RunePanel>(false);
            if (null != panel)
            {
                panel.UpdateUI();
            }

            Guide.EquipmentGuidePanel.AddRuneInfo(msg.m_runeInfo);

            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.RunePlayer,RedPointType.RunePet);
        }

        void OnNetMessage(GS2U_RPRuneInfoList msg)
        {
            // Replaces the whole list. No merging.
            listRPRuneInfo = msg.m_runeList;
        }
    }
}
