using UnityEngine;

/// <summary>
/// Sits on a UILabel and shows the time left (mm:ss, or hh:mm:ss from one hour up), counting
/// down to zero once SetTime has been given the seconds.
/// </summary>
public class Countdown : MonoBehaviour
{
    private UILabel m_label;
    private float m_endTime = 0f;
    private int m_shownSeconds = -1;

    void Awake()
    {
        m_label = GetComponent<UILabel>();
    }

    /// <summary>
    /// Starts counting down from seconds; 0 shows nothing.
    /// </summary>
    public void SetTime(uint seconds)
    {
        m_endTime = Time.realtimeSinceStartup + seconds;
        m_shownSeconds = -1;
        if (seconds == 0 && m_label != null)
        {
            m_label.text = "";
        }
    }

    void Update()
    {
        if (m_label == null || m_shownSeconds == 0)
        {
            return;
        }
        int left = Mathf.Max(0, Mathf.CeilToInt(m_endTime - Time.realtimeSinceStartup));
        if (left == m_shownSeconds)
        {
            return;
        }
        m_shownSeconds = left;
        int hours = left / 3600;
        int minutes = left % 3600 / 60;
        int secs = left % 60;
        m_label.text = hours > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, secs) : string.Format("{0:D2}:{1:D2}", minutes, secs);
    }
}
