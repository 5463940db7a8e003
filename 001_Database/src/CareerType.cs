/// <summary>
/// Career codes count in hundreds: the code divided by the interval is the base career (101 and 112 are both 1).
/// </summary>
public enum CareerType
{
    CareerTypeIntervalCount = 100,
}
