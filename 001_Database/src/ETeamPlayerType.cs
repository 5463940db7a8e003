/// <summary>
/// Lists of players a team invitation can be picked from (RequestRoleList).
/// </summary>
public enum ETeamPlayerType
{
	Recommend = 1,
	Friend = 2,
	Guild = 3,
	NearBy = 4,
}
