/// <summary>
/// An achievement list entry; AchiType names the achievement kinds the lists are built by.
/// </summary>
public class AchievementBaseItem
{
    public enum AchiType
    {
        ACHI_BADGE
    }
}
