/*
 * Equipment attribute groups 1 to 8 and 10; Count is 11, one past EquipSkill.
 */
namespace EquipmentDefine
{
	public enum EquipAttribute
	{
		BaseAttribute = 1,
		AddAttribute,
		NoRecastAttribute,
		RecastAttribute,
		PrimordialLock = 5,
		FoundryLock = 6,
		RefineLock = 7,
		DEF = 8,
		EquipSkill = 10,
		Count = 11
	}
}
