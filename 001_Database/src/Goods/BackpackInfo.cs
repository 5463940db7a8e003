using System.Collections.Generic;

namespace Goods
{
    /// <summary>
    /// One container: its slot count, the slots opened so far, and the goods held, by slot and by
    /// unique id. An opened slot that is empty holds null.
    /// </summary>
    public class BackpackInfo
    {
        public byte m_allCount = 0;
        public byte m_openedCount = 0;
        public Dictionary<byte, GoodsInfoBase> m_goodsOfIndex = new Dictionary<byte, GoodsInfoBase>();
        public Dictionary<ulong, GoodsInfoBase> m_goodsOfUid = new Dictionary<ulong, GoodsInfoBase>();
        /// <summary>
        /// Unique ids of the goods got since the container was last looked at (shown as new).
        /// </summary>
        public List<ulong> newList = new List<ulong>();
    }
}
