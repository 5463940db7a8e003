/// <summary>
/// Team kinds 0 to 2: normal, system, partner.
/// </summary>
public enum TeamType
{
	NormalTeam,
	SystemTeam,
	PartnerTeam
}
