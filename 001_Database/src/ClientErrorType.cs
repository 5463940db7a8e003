/// <summary>
/// Error codes of GS2U_Error that the client answers itself. The server's number for "the team
/// can't act now" is not in this tree; until it is, the code is one no server message carries.
/// </summary>
public static class ClientErrorType
{
    public const uint TEAM_NOT_WORK_NOW = uint.MaxValue;
}
