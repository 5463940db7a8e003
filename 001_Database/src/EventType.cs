/// <summary>
/// Kinds of client event reported to the server. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum EventType
{
    NextDayMonthFree,
}
