/// <summary>
/// Team operations asked of the team manager. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum TNewTeam_Req_OpType
{
    E_TEAM_OP_KICK,
}
