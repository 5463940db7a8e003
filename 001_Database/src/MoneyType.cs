/// <summary>
/// Money kinds of the thirty-day rewards. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum MoneyType
{
    JJC,
    Wing,
    Piece,
    GW66,
}
