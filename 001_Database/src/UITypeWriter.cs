using UnityEngine;

/// <summary>
/// Types the text of the UILabel beside it out one character at a time (an NGUI colour tag
/// such as [ff0000] or [-] appears whole), then removes itself: a panel knows the typing is done
/// when the label has no UITypeWriter left, and destroying it early leaves the text as it is.
/// </summary>
public class UITypeWriter : MonoBehaviour
{
    public int charsPerSecond = 20;

    private UILabel m_label;
    private string m_text;
    private int m_offset;
    private float m_nextChar;

    void OnEnable()
    {
        // Enabling again starts over from the label's current text.
        m_label = null;
    }

    public void Update()
    {
        if (m_label == null)
        {
            m_label = GetComponent<UILabel>();
            if (m_label == null)
            {
                return;
            }
            m_text = m_label.text ?? string.Empty;
            m_offset = 0;
            m_nextChar = Time.time;
            m_label.text = string.Empty;
        }

        while (m_offset < m_text.Length && m_nextChar <= Time.time)
        {
            if (m_text[m_offset] == '[')
            {
                int close = m_text.IndexOf(']', m_offset);
                if (close > m_offset)
                {
                    m_offset = close + 1;
                    continue;
                }
            }
            m_offset++;
            m_nextChar += 1f / Mathf.Max(1, charsPerSecond);
        }
        m_label.text = m_text.Substring(0, m_offset);

        if (m_offset >= m_text.Length)
        {
            Destroy(this);
        }
    }
}
