using System.Collections.Generic;
using Network.Messages;

namespace Goods
{
    /// <summary>
    /// One piece of equipment: its rolled properties, the enhancement properties and the force
    /// they add up to.
    /// </summary>
    public class EquipInfo : GoodsInfoBase
    {
        /// <summary>
        /// Rolled properties, as the server sent them.
        /// </summary>
        public List<Info> info = new List<Info>();
        /// <summary>
        /// Enhancement properties, replaced by each GS2U_EquipEnhancedProp.
        /// </summary>
        public List<Info> improInfo = new List<Info>();
        public int equipForce = 0;
        public uint price = 0;
        public uint replacetimes = 0;
        public int[] m_randomPropsCount;
        /// <summary>
        /// Another player's piece, shown for viewing only.
        /// </summary>
        public bool isOthers = false;
        public bool isMakeEquip = false;

        public EquipInfo()
        {
            m_count = 1;
        }

        public EquipInfo(EquipItemInfo equip)
        {
            m_id = equip.m_itemID;
            m_uid = equip.m_itemUID;
            m_count = 1;
            m_quality = equip.m_quality;
            isBind = equip.m_isBind;
            isLock = equip.m_isLocked;
            endTime = equip.m_expiredTime;
            replacetimes = equip.m_recastNum;
            if (equip.m_equipProps != null)
            {
                for (int i = 0; i < equip.m_equipProps.Count; i++)
                {
                    Info prop = new Info();
                    prop.m_propType = equip.m_equipProps[i].m_propType;
                    prop.m_propKey = equip.m_equipProps[i].m_propKey;
                    prop.m_affixId = equip.m_equipProps[i].m_propAffix;
                    prop.m_calcType = equip.m_equipProps[i].m_calcType;
                    prop.m_propValue = equip.m_equipProps[i].m_propValue;
                    info.Add(prop);
                }
            }
            equipForce = (int)ForceCalculator.GetEquipForce(this);
        }
    }
}
