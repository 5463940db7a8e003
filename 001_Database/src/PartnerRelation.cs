/// <summary>
/// 队伍成员关系
/// </summary>
public enum PartnerRelation
{
    /// <summary>
    /// TeamLeader is 9, not 2.
    /// </summary>
    Undefine = -1,
    Member = 0,
    Self = 1,
    TeamLeader = 9,
    Partner,
}
