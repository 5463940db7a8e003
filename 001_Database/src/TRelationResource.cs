/// <summary>
/// Where a player was met, for the interaction panel. No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum TRelationResource
{
    RR_ARENA_TEAM,
}
