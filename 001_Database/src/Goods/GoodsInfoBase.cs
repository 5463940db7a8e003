namespace Goods
{
    /// <summary>
    /// One stack or piece held in a container: its template id, its unique id, the slot it sits
    /// in and the flags the server sends with it.
    /// </summary>
    public class GoodsInfoBase
    {
        public uint m_id = 0;
        public ulong m_uid = 0;
        /// <summary>
        /// Slot in its container; set by the backpack when the goods are placed.
        /// </summary>
        public byte m_index = 0;
        public uint m_count = 0;
        public byte m_quality = 0;
        public bool isBind = false;
        public bool isLock = false;
        /// <summary>
        /// Expiry time from the server, 0 when the goods never expire.
        /// </summary>
        public uint endTime = 0;
    }
}
