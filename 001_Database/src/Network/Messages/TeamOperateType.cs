namespace Network.Messages
{
    /// <summary>
    /// Team operations sent as U2GS_TeamOp.m_operateType. Leave is 8, the number the panels send
    /// to quit a team; no caller shows the number of leaving for a copy map, so it follows the
    /// ones CS_Team_OP takes.
    /// </summary>
    public enum TeamOperateType
    {
        Leave = 8,
        LeaveTeamToCopyMap = 20,
    }
}
