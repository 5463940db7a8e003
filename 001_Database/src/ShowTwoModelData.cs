/// <summary>
/// One line of a two-speaker cutscene: the side it shows on, the speaker's name, the text, the npc
/// model id, and, when the player speaks, the player's look.
/// </summary>
public class ShowTwoModelData
{
    /// <summary>
    /// The side of the screen a line shows on; the show2 table's side column gives the number.
    /// </summary>
    public enum NpcSide
    {
        Left,
        Right
    }

    /// <summary>
    /// The look of a player model: race, sex, career, head, and the equipped body and weapon.
    /// </summary>
    public class m_playerInfo
    {
        public int career;
        public int race;
        public int sex;
        public int head;
        public int body;
        public int weapon;
    }

    public NpcSide m_npcSide;
    public string m_name;
    public string m_content;
    public int m_modeID;
    public bool isPlayer;
    public m_playerInfo m_info;

    public ShowTwoModelData(int side, string name, string content, int modeID, bool isPlayer, m_playerInfo info)
    {
        m_npcSide = (NpcSide)side;
        m_name = name;
        m_content = content;
        m_modeID = modeID;
        this.isPlayer = isPlayer;
        m_info = info;
    }
}
