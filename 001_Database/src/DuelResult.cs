/// <summary>
/// Outcome of a duel: 0 loss, 1 win, 2 draw.
/// </summary>
public enum DuelResult
{
    Fail=0,
    Success=1,
    Drew=2,
}
