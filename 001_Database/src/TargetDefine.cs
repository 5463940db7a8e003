/// <summary>
/// Target ids: three-digit class codes grouped by hundreds (1xx, 2xx, 3xx), plus codes 4 to 13 for
/// others; Count 14 is one past Atcion.
/// </summary>
public enum TargetDefine
{
	Undefine = 0,
	Warrior = 101,
	Guardian = 111,
	Fighter = 112,
	Footman = 121,
	Swordsmen = 122,
	Mercenary = 123,
	Magician = 201,
	GodSworn = 211,
	Wizard = 212,
	Priest = 221,
	Warlock = 222,
	Monk = 223,
	Bravo = 301,
	Traveler = 311,
	Rogue = 312,
	Archer = 321,
	Thief = 322,
	Scout = 323,
	SoulReaper = 4,
	Mechanic = 5,
	Pet = 8,
	Npc = 10,
	Monster = 11,
	Boss = 12,
	Atcion = 13,
	Count = 14
}
