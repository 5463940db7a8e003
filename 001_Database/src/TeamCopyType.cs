/// <summary>
/// Team copy ids; Challenge 9 and SlimeSecret 1013 equal TMapSubType's same-named values.
/// </summary>
public enum TeamCopyType
{
	Normal = 0,
	Hero = 6,
	Challenge = 9,
	NormalDaily = 13,
	AthleticDaily = 14,
	God = 15,
	ElementalDefense = 16,
	Dates = 17,
	SlimeSecret = 1013
}
