/*
 * Wraps a stack of normal items in the GoodsInfoBase fields, built either from an item id and a
 * count or copied field by field from a NormalItemInfo message.
 */
using Network.Messages;

namespace Goods
{
    /// <summary>
    /// A stack of normal items.
    /// </summary>
    public class ItemInfo : GoodsInfoBase
    {
        public ItemInfo()
        {
        }

        public ItemInfo(int id, int num)
        {
            m_id = (uint)id;
            m_count = (uint)num;
        }

        public ItemInfo(NormalItemInfo item)
        {
            m_id = item.m_itemID;
            m_uid = item.m_itemUID;
            m_count = item.m_itemSum;
            isBind = item.m_isBind;
            isLock = item.m_isLocked;
            endTime = item.m_expiredTime;
        }
    }
}
