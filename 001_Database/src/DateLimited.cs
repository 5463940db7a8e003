/// <summary>
/// Appointment table ids of the date games. The push box is appointment 1, the row whose rewards
/// DateRewardPanel reads when a date ends.
/// </summary>
public enum DateLimited
{
    DateBox = 1,
}
