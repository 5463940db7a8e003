/// <summary>
/// Tracks per-menu prompt flags and counts in two static arrays of 0x52 slots, indexed by the
/// integer value of TMenuType, plus a running total of all counts in m_promptSum. SetPrompt adds to
/// a slot's count, clamps it at zero and raises the flag only while the count stays positive.
/// ClearPromptByType resets one slot, and both of these recompute the total and notify through
/// Game.Sig. ClearAllPrompt zeroes every slot and the total without any notification.
/// </summary>
public class MainPrompt
{
    static bool[] m_prompt = new bool[0x52];
    static int[] m_promptNum = new int[0x52];
    public static int m_promptSum;
    public static int m_nextGuidId = 0;

    public static void ClearAllPrompt()
    {
        for (int i = 0; i < m_prompt.Length; i++)
        {
            m_prompt[i] = false;
            m_promptNum[i] = 0;
            m_promptSum = 0;
        }
    }

    public static bool ClearPromptByType(TMenuType type)
    {
        int index = (int) type;
        // Types at or past 0x52 have no slot, so the call returns false and leaves all state
        // unchanged.
        if (index >= 0x52)
        {
            return false;
        }
        if (m_prompt[index])
        {
            m_prompt[index] = false;
            // Zero means no id is stored. A stored id is emitted once and then reset, and only
            // while the flag was set.
            if (m_nextGuidId != 0)
            {
                Game.Sig.mission.emit_ClearCornerMark(m_nextGuidId);
            }
            m_nextGuidId = 0;
        }
        m_promptNum[index] = 0;
        CountPromptSum();
        return true;
    }

    private static void CountPromptSum()
    {
        m_promptSum = 0;
        for (int i = 0; i < m_promptNum.Length; i++)
        {
            m_promptSum += m_promptNum[i];
        }
    }

    public static bool GetPrompt(TMenuType type)
    {
        return (((int) type) < 0x52) && m_prompt[(int) type];
    }

    public static int GetPromptNum(TMenuType type)
    {
        if (((int) type) < 0x52)
        {
            return m_promptNum[(int) type];
        }
        return 0;
    }

    public static void SetPrompt(TMenuType type, bool value, int num = 0)
    {
        int index = (int) type;
        if (index < 0x52)
        {
            m_promptNum[index] += num;
            // Example: count 2 plus num -3 gives -1, which is clamped to 0, so the flag becomes
            // false whatever value says.
            m_promptNum[index] = (m_promptNum[index] < 0) ? 0 : m_promptNum[index];
            m_prompt[index] = (m_promptNum[index] <= 0) ? false : value;
            CountPromptSum();
            Game.Sig.player.emit_PlayerPrompt(type, value);
        }
    }
}
