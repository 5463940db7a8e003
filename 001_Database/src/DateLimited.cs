/// <summary>
/// Appointment table ids of the date games. The gem link is row 1, the pool party row 3 and the
/// treasure hunt row 4 (their panels read those rows); the push box, which the daily counters place
/// between the gem link and the pool party, is row 2.
/// </summary>
public enum DateLimited
{
    DateBox = 2,
}
