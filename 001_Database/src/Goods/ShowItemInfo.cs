namespace Goods
{
    /// <summary>
    /// One entry of a reward display.
    /// </summary>
    public class ShowItemInfo
    {
        public uint id = 0;
        public uint num = 0;
        public byte quality = 0;
        /// <summary>
        /// Nonzero when bound.
        /// </summary>
        public byte isBind = 0;
        /// <summary>
        /// Shown instead of the item's name when set.
        /// </summary>
        public string describe;
    }
}
