/// <summary>
/// Appointment table ids of the date games. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum DateLimited
{
    DateBox,
}
