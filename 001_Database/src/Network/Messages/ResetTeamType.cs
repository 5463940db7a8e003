namespace Network.Messages
{
    /// <summary>
    /// Why the player's team was reset (GS2U_TeamReset.m_reason).
    /// </summary>
    public enum ResetTeamType
    {
        Dissolve,
        LateDissolve,
    }
}
