/// <summary>
/// Property groups of equipment (Goods.Info.m_propType), numbered as EquipmentDefine.EquipAttribute:
/// base, washed (re-rolled through the wash table) and extra.
/// </summary>
public enum PropType
{
	PROP_TYPE_BASIC = 1,
	PROP_TYPE_WASH = 2,
	PROP_TYPE_EXTEA = 3,
}
