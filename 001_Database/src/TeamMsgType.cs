/// <summary>
/// Kinds of team of the team messages (m_teamType). No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum TeamMsgType : byte
{
    TMT_Team,
}
