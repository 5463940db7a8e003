/// <summary>
/// Team operations numbered 1 to 17 without gaps, from CreatTeam to Assit.
/// </summary>
public enum TeamOp
{
	CreatTeam = 1,
	Invite,
	JoinTeam,
	Kick,
	ChangeLeader,
	ChangeCopy,
	StartCopy,
	Leave,
	CanBeSerach,
	Disband,
	CheckInMatch,
	ReplyStartCopy,
	CancelMatch,
	Recruit,
	CreatInvite,
	EnterCopyLeaveTeam,
	Assit
}
