/// <summary>
/// Team operations of the brave trials. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum OP_TEAM_ACTION
{
    TA_CHALLENGE_WARRIORTRIAL,
}
