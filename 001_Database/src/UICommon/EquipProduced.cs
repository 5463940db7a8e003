/*
 * Builds an EquipInfo from the equipment config alone, with no server data, for preview tips. The
 * quality picks a multiplier that scales up to five base properties. Affixes from the unique tier
 * are added at the item's level. Force is computed once every entry is in, and the entries are
 * then sorted for display.
 */
using System.Collections.Generic;
using Database;
using Game;
using Goods;

namespace UICommon
{
    public class EquipProduced
    {
        /// <summary>
        /// Returns null when the config id has no row. A negative quality falls back to the
        /// config's QualityType.
        /// </summary>
        public static EquipInfo ProduceEquip(int equipId, int equipQuality, bool isBind)
        {
            EquipInfo equipInfo = null;
            Cfgequipment cfg = Cfgequipment.GetFromDict(equipId);
            if (null != cfg)
            {
                equipInfo = new EquipInfo();
                equipInfo.isBind = isBind;
                equipInfo.m_id = (uint)equipId;
                equipInfo.m_randomPropsCount = cfg.propsCount;
                equipInfo.m_quality = (byte)(equipQuality < 0 ? cfg.QualityType : equipQuality);

                equipInfo.replacetimes = 0;
                equipInfo.info = new List<Info>();
                // The quality bonus is offset by 1 to form a multiplier. For example, a bonus of
                // 0.2 gives 1.2, so a Min of 100 becomes 120.
                float qualityImprove = GoodsValue.GetQualityImprove(equipInfo.m_quality) + 1;//品质加成系数
                AddBaseProps(cfg.PropType1, cfg.Min1, qualityImprove, equipInfo.info);
                AddBaseProps(cfg.PropType2, cfg.Min2, qualityImprove, equipInfo.info);
                AddBaseProps(cfg.PropType3, cfg.Min3, qualityImprove, equipInfo.info);
                AddBaseProps(cfg.PropType4, cfg.Min4, qualityImprove, equipInfo.info);
                AddBaseProps(cfg.PropType5, cfg.Min5, qualityImprove, equipInfo.info);
                // Affixes are looked up at the config's ItemLevel and carry their own values,
                // which the quality multiplier does not scale.
                AddParticualProps(cfg.UniqTierID, cfg.ItemLevel, equipInfo.info);
                // Force is calculated after all properties are added, so it sees them. The sort
                // only reorders them afterwards.
                equipInfo.equipForce = (int)ForceCalculator.GetEquipForce(equipInfo);
                equipInfo.info.Sort(new BackpackInfoManager.BpAttributeComparer());
            }
            return equipInfo;
        }

        /// <summary>
        /// 关联装备品质(读表),暂时保留
        /// </summary>
        private static int GetEquipQuality(int type)
        {
            int eqpQuality = type;//装备品质映射
            switch (type)
            {
                case 0:
                    eqpQuality = 0;
                    break;
                case 5:
                    eqpQuality = 5;
                    break;
                case 3:
                    eqpQuality = 3;
                    break;
                case 4:
                    eqpQuality = 4;
                    break;
            }
            return eqpQuality;
        }

        /// <summary>
        /// A slot with a zero key or a zero value is skipped. Each base property takes the config
        /// Min times the multiplier, with the key cut to a byte.
        /// </summary>
        private static void AddBaseProps(int key, int value, float qualityImpro, List<Info> info)
        {
            if (0 != key && 0 != value)
            {
                Info attributeInfo = new Info();
                attributeInfo.m_propType = (int)USE_PROP_TYPE.USE_BASE;
                attributeInfo.m_propKey = (byte)key;
                attributeInfo.m_propValue = value * qualityImpro;
                info.Add(attributeInfo);
            }
        }

        private static void AddParticualProps(int uniqTierID, int equipLv, List<Info> info)
        {
            if(0 != uniqTierID)
            {
                Database.CfgUniqTierProperty uniqProp = Database.CfgUniqTierProperty.Get(uniqTierID);
                if(uniqProp != null && uniqProp.arrUniqAffixs != null)
                {
                    // Each affix id is looked up with the equipment level. Ids with no row at that
                    // level are skipped. A kept entry records its affix id, the affix's Min value,
                    // and whether the affix multiplies or adds.
                    for(int i = 0; i < uniqProp.arrUniqAffixs.Length; ++i)
                    {
                        CfgEquipAffixes cfg = CfgEquipAffixes.GetByIdAndLevel(uniqProp.arrUniqAffixs[i], equipLv);
                        if(null != cfg)
                        {
                            Info attributeInfo = new Info();
                            attributeInfo.m_propType = (int)USE_PROP_TYPE.USE_Two;
                            attributeInfo.m_propKey = (byte)cfg.PropType;
                            attributeInfo.m_propValue = cfg.Min;
                            attributeInfo.m_affixId = (ushort)uniqProp.arrUniqAffixs[i];
                            attributeInfo.m_calcType = cfg.MulityOrPlus != 0;
                            info.Add(attributeInfo);
                        }
                    }
                }                
            }            
        }
    }
}
