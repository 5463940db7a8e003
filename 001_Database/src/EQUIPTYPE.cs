/// <summary>
/// Equipment slots the rank panel shows, numbered as EquipmentDefine.EquipmentType.
/// </summary>
public enum EQUIPTYPE
{
	EQUIPTYPE_WEAPON = 0,
	EQUIPTYPE_CLOTH = 3,
}
