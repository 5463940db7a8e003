/// <summary>
/// Currency kinds 1 to 13; Count is 14, one past the last.
/// </summary>
public enum WealthType
{
	Gold = 1,
	BindGold,
	Diamond,
	Prestige,
	Honor,
	BindDiamond,
	PurpleEssence,
	GoldenEssence,
	Exploit,
	Integral,
	MagicCrystal,
	GuildContribution,
	GroupBuyFreezeDiamond,
	Count
}
