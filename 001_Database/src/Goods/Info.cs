namespace Goods
{
    /// <summary>
    /// One property of a piece of equipment.
    /// </summary>
    public class Info
    {
        /// <summary>
        /// Property group (see ItemProp.PropType).
        /// </summary>
        public byte m_propType = 0;
        public byte m_propKey = 0;
        /// <summary>
        /// Affix the property came from.
        /// </summary>
        public ushort m_affixId = 0;
        /// <summary>
        /// false: a fixed value; true: a percentage.
        /// </summary>
        public bool m_calcType = false;
        public float m_propValue = 0f;
    }
}
