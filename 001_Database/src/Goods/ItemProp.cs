namespace Goods
{
    public class ItemProp
    {
        /// <summary>
        /// Property groups of equipment (Info.m_propType), numbered as EquipmentDefine.EquipAttribute.
        /// </summary>
        public enum PropType
        {
            PROP_TYPE_BASIC = 1,
            PROP_TYPE_EXTEA = 3,
        }
    }
}
