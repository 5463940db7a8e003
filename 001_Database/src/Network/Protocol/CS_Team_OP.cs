namespace Network.Protocol
{
    /// <summary>
    /// Team operations sent as U2GS_TeamOp.m_operateType (NewTeamManager.RequestTeamOp).
    /// Create, invite and the quick join to a player's team are the numbers the other callers
    /// send for them (1, 2 and 15); the numbers of the other two are shown by no caller, so they
    /// follow the last one the callers send (17).
    /// </summary>
    public enum CS_Team_OP
    {
        CS_TEAM_CREATE = 1,
        CS_TEAM_INVITE = 2,
        CS_TEAM_FASTJOIN = 15,
        CS_TEAM_INVITEATTEND = 18,
        CS_TEAM_READY = 19,
    }
}
