/// <summary>
/// Team operations the leader requests (RequestTeamOp).
/// </summary>
public enum ETeamOp
{
	Ready = 1,
	StartMatch = 2,
}
