using Common;

/// <summary>
/// Counts down the time left that the server sends, shows it on GuardSkyCityPanel and closes
/// the panel when it runs out. Tick must be called every frame.
/// </summary>
public class GuardSkyCityPanelLogic : Singleton<GuardSkyCityPanelLogic>
{
    private float m_remainSeconds = 0f;
    private int m_shownSeconds = -1;

    public void EnterGameCreateMsg()
    {
        m_remainSeconds = 0f;
        m_shownSeconds = -1;
    }

    public void QuitGameDestoryMsg()
    {
        m_remainSeconds = 0f;
        m_shownSeconds = -1;
        ClosePanel();
    }

    /// <summary>
    /// Starts showing seconds left; zero or less closes the panel.
    /// </summary>
    public void SetRemainSeconds(long seconds)
    {
        m_remainSeconds = seconds;
        m_shownSeconds = -1;
        if (seconds <= 0)
        {
            m_remainSeconds = 0f;
            ClosePanel();
            return;
        }
        Show();
    }

    public void Tick(float deltaTime)
    {
        if (m_remainSeconds <= 0f)
        {
            return;
        }
        m_remainSeconds -= deltaTime;
        if (m_remainSeconds <= 0f)
        {
            m_remainSeconds = 0f;
            ClosePanel();
            return;
        }
        Show();
    }

    /// <summary>
    /// The panel is redrawn only when the whole seconds shown change.
    /// </summary>
    private void Show()
    {
        int seconds = (int)System.Math.Ceiling(m_remainSeconds);
        if (seconds == m_shownSeconds)
        {
            return;
        }
        GuardSkyCityPanel panel = SinglePanelMgr.Instance.guardSkyCityPanel;
        if (panel != null)
        {
            m_shownSeconds = seconds;
            panel.ShowRemainSeconds(seconds);
        }
    }

    private void ClosePanel()
    {
        GuardSkyCityPanel panel = SinglePanelMgr.Instance.TryGetGuardSkyCityPanel();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }
}
