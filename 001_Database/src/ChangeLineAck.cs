/// <summary>
/// Answer codes for a line change: confirm it or cancel it.
/// </summary>
public enum ChangeLineAck
{
    CHANGELINE = 0,
    CANCELCHANGELINE = 1,
}
