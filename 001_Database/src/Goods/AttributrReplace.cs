/*
 * Builds the list of affix config entries that could replace one affix on a piece of equipment.
 * GetAllReplaceAffix looks up the equipment's config and gathers one level-matched entry per affix
 * id that shares the random type of the affix being replaced. It then narrows that list in place,
 * in order, by class, by equipment type, and by conflicts with the equipment's other affixes. Each
 * filter walks the list backwards, so RemoveAt never shifts an entry that has not been checked
 * yet. The result is null when the equipment or its config is missing; otherwise it is a list that
 * may be empty.
 */
using System.Collections.Generic;
using Database;
namespace Goods
{
    public static class AttributrReplace
    {
        public static List<CfgEquipAffixes> GetAllReplaceAffix(EquipInfo equip, int affixId)
        {
            if (equip != null)
            {
                Cfgequipment cfgequip = Cfgequipment.GetFromDict((int)equip.m_id);
                if (cfgequip != null)
                {
                    // A config Class of 0 makes the class filter use ItemCheck.GetCareer instead
                    // of a class fixed by the item.
                    int career = cfgequip.Class == 0 ? ItemCheck.GetCareer : cfgequip.Class;
                    // The entry looked up for affixId serves only as a template: SelectByAffix
                    // reads its AffixType to choose which other affix ids qualify.
                    List<CfgEquipAffixes> affixs = SelectByAffix(CfgEquipAffixes.GetByIdAndLevel(affixId, cfgequip.ItemLevel),
                                                                                                 cfgequip.ItemLevel);
                    RemoveByCareer(affixs, career);
                    RemoveByType(affixs, cfgequip.Type);
                    // RemoveByContain must run on the equipment that passed the null check above,
                    // because it reads equip.info directly.
                    RemoveByContain(affixs, equip, affixId, cfgequip.ItemLevel);
                    return affixs;
                }
            }
            return null;
        }
        /// <summary>
        /// Every index from 0 to GetAll().Length - 1 is treated as an affix id, so ids at or above
        /// that count are never looked up. Returns an empty list when equipaffix is null.
        /// </summary>
        private static List<CfgEquipAffixes> SelectByAffix(CfgEquipAffixes equipaffix, int level)
        {
            List<CfgEquipAffixes> auxData = new List<CfgEquipAffixes>();
            if (equipaffix != null)
            {
                CfgEquipAffixes[] all = CfgEquipAffixes.GetAll();
                for (int i = 0; i < all.Length; i++)
                {
                    List<CfgEquipAffixes> tAuxiliaryData = CfgEquipAffixes.GetById(i);
                    if (tAuxiliaryData != null)
                    {
                        for (int k = 0; k < tAuxiliaryData.Count; k++)
                        {
                            // Only the first non-null entry of an id's list decides; every path
                            // ends in break, so each id adds at most one entry.
                            if (tAuxiliaryData[k] != null)
                            {
                                //随机类型不匹配 OR 权重为０不出现
                                if (tAuxiliaryData[k].AffixType != equipaffix.AffixType || tAuxiliaryData[k].Weight == 0) { break; }
                                // The level-specific entry is chosen from the whole list for that
                                // id, not just the entry that passed the type and weight check.
                                CfgEquipAffixes tAuxData = CfgEquipAffixes.GetEquipAffixesByLevel(tAuxiliaryData, level);
                                if (tAuxData == null) { break; }
                                auxData.Add(tAuxData);
                                break;
                            }
                        }
                    }
                }
            }
            return auxData;
        }
        private static void RemoveByCareer(List<CfgEquipAffixes> equipAffix, int career)
        {
            for (int i = equipAffix.Count - 1; i >= 0; i--)
            {
                if (!JudgeCareer(equipAffix[i], career))
                {
                    equipAffix.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// A first EquipClass value of 0 accepts every class. A null entry, a null array or an
        /// empty array returns false, so RemoveByCareer drops that candidate.
        /// </summary>
        private static bool JudgeCareer(CfgEquipAffixes equipaffix, int career)
        {
            if (equipaffix != null)
            {
                int[] equipCareer = equipaffix.EquipClass;
                if (equipCareer != null)
                {
                    if (equipCareer.Length != 0 && equipCareer[0] == 0)
                        return true;
                    for (int i = 0, count = equipCareer.Length; i < count; i++)
                    {
                        if (equipCareer[i] == career)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        private static void RemoveByType(List<CfgEquipAffixes> equipAffix, int equipType)
        {
            for (int i = equipAffix.Count - 1; i >= 0; i--)
            {
                if (!JudgeType(equipAffix[i], equipType))
                {
                    equipAffix.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// There is no wildcard value here: only an exact match in EquipType keeps the candidate,
        /// and a null or empty array drops it.
        /// </summary>
        private static bool JudgeType(CfgEquipAffixes equipaffix, int equipType)
        {
            if (equipaffix != null)
            {
                int[] type = equipaffix.EquipType;
                if (type != null)
                {
                    for (int i = 0, count = type.Length; i < count; i++)
                    {
                        if (type[i] == equipType)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        private static void RemoveByLevel(List<CfgEquipAffixes> equipAffix, int level)
        {
            List<int> EquipIds = new List<int>();
            for (int i = equipAffix.Count - 1; i >= 0; i--)
            {
                i = i < equipAffix.Count - 1 ? i : equipAffix.Count - 1;
                if (!EquipIds.Contains(equipAffix[i].AffixID))
                {
                    if (equipAffix[i].ItemLevel <= level)
                    {
                        CfgEquipAffixes tempAffix = equipAffix[i];
                        EquipIds.Add(tempAffix.AffixID);
                        for (int j = equipAffix.Count - 1; j >= 0; j--)
                        {
                            if ((object)equipAffix[j] != (object)tempAffix && equipAffix[j].AffixID == tempAffix.AffixID)
                            {
                                if (equipAffix[j].ItemLevel > tempAffix.ItemLevel && equipAffix[j].ItemLevel <= level)
                                {
                                    equipAffix.Remove(tempAffix);
                                    tempAffix = equipAffix[j];
                                }
                                else
                                {
                                    equipAffix.RemoveAt(j);
                                }
                            }
                        }

                    }
                    else
                    {
                        equipAffix.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// For each other basic or extra affix on the item, drops candidates in the same nonzero
        /// Conflict group or with the same PropType as that affix's m_propKey. For example, an
        /// existing affix whose config has Conflict 3 removes every candidate with Conflict 3. A
        /// Conflict of 0 never matches this way.
        /// </summary>
        private static void RemoveByContain(List<CfgEquipAffixes> equipAffix, EquipInfo equip, int affixId, int equipLevel)
        {
            List<Goods.Info> info = equip.info;
            //全是自带
            if (info == null)
            {
                return;
            }
            for (int i = 0; i < info.Count; i++)
            {
                // The affix being replaced is skipped so that it does not block its own
                // replacements.
                if (info[i].m_affixId == affixId)
                {
                    continue;
                }

                if (info[i].m_propType == (int)ItemProp.PropType.PROP_TYPE_BASIC ||
                    info[i].m_propType == (int)ItemProp.PropType.PROP_TYPE_EXTEA)
                {
                    // dbAux may be null when no entry exists for that id and level; the PropType
                    // comparison still applies in that case.
                    CfgEquipAffixes dbAux = CfgEquipAffixes.GetByIdAndLevel(info[i].m_affixId, equipLevel);

                    for (int j = equipAffix.Count - 1; j >= 0; j--)
                    {
                        if ((dbAux != null && dbAux.Conflict != 0
                       && dbAux.Conflict == equipAffix[j].Conflict) ||
                       equipAffix[j].PropType == info[i].m_propKey)
                        {
                            equipAffix.RemoveAt(j);
                        }
                    }
                }
            }
        }
    }
}
