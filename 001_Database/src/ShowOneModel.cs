using System.Collections.Generic;

/// <summary>
/// A single-speaker cutscene built from one show1 config group: its lines in order, the group id
/// and the talk the group names (null when none).
/// </summary>
public class ShowOneModel
{
    public List<ShowOneData> m_lstData = new List<ShowOneData>();
    public int m_groupId;
    public string m_showTalk;
}
