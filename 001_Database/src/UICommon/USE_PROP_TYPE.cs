namespace UICommon
{
    /// <summary>
    /// Property groups set on shown equipment, numbered as EquipmentDefine.EquipAttribute.
    /// </summary>
    public enum USE_PROP_TYPE
    {
        USE_BASE = 1,
        USE_Two = 2,
        USE_SKILL = 10,
    }
}
