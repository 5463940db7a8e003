using System.Collections.Generic;

/// <summary>
/// One line of a single-speaker cutscene: the speaker's name and head (npc id), the text, how many
/// seconds it waits, and, when the player speaks, the player's look.
/// </summary>
public class ShowOneData
{
    /// <summary>
    /// The look of a player model: race, sex, career, head, the equipped body, weapon and wing, and
    /// the worn fashions.
    /// </summary>
    public class m_playerInfo
    {
        public int career;
        public int race;
        public int sex;
        public int head;
        public int body;
        public int weapon;
        public int wing;
        public List<int> fashionList;
    }

    public string m_name;
    public int m_head;
    public string m_content;
    public int m_waitTime;
    public bool isPlayer;
    public m_playerInfo m_info;

    public ShowOneData(string name, int head, string content, int waitTime, bool isPlayer, m_playerInfo info)
    {
        m_name = name;
        m_head = head;
        m_content = content;
        m_waitTime = waitTime;
        this.isPlayer = isPlayer;
        m_info = info;
    }
}
