using Common;
using UnityEngine;

/// <summary>
/// Shown while the client reconnects to the game server: a message, a line the login logic
/// appends (the attempt count), a countdown, and two buttons: reconnect now, or go back to the
/// start screen.
/// </summary>
public class ReconnectTipsPanel : UIScene
{
    private UILabel m_appendLabel;
    private UILabel m_countDownLabel;
    private GameObject m_reconnectBtn;
    private GameObject m_backBtn;

    private bool m_countDown;
    private float m_leftTime;
    private float m_step;
    private float m_stepTime;

    /// <summary>
    /// Opens the panel (or takes the open one). countDown counts countTime seconds down in steps
    /// of step seconds, with the reconnect button not clickable until it ends; resetData clears
    /// the appended line; forceClose lets the player give up and go back to the start screen.
    /// </summary>
    public static ReconnectTipsPanel Get(bool countDown, float countTime, float step, bool resetData, bool forceClose)
    {
        ReconnectTipsPanel panel = Singleton<SinglePanelMgr>.Instance.getReconnectTipsPanel;
        if (panel == null || !panel.hasLoaded)
        {
            return null;
        }
        if (resetData)
        {
            panel.setAppendMessage = string.Empty;
        }
        panel.m_countDown = countDown;
        panel.m_leftTime = countDown ? countTime : 0f;
        panel.m_step = step;
        panel.m_stepTime = 0f;
        panel.ShowCountDown();
        panel.SetBtnClickAble(!countDown, forceClose);
        return panel;
    }

    public static void Close()
    {
        ReconnectTipsPanel panel = UIManager.Instance.FindUISceneByType<ReconnectTipsPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    public string setAppendMessage
    {
        set { m_appendLabel.text = value; }
    }

    protected override void OnUIResLoaded()
    {
        m_appendLabel = rootTransform.Find("Anchor/Offset/Append").GetComponent<UILabel>();
        m_countDownLabel = rootTransform.Find("Anchor/Offset/CountDown").GetComponent<UILabel>();
        m_reconnectBtn = rootTransform.Find("Anchor/Offset/ReconnectBtn").gameObject;
        m_backBtn = rootTransform.Find("Anchor/Offset/BackBtn").gameObject;
        UIEventListener.Get(m_reconnectBtn).onClick = OnClickReconnect;
        UIEventListener.Get(m_backBtn).onClick = OnClickBack;
    }

    public override void OnUpdate()
    {
        if (!m_countDown)
        {
            return;
        }
        m_stepTime += Time.deltaTime;
        if (m_stepTime < m_step)
        {
            return;
        }
        m_stepTime -= m_step;
        m_leftTime -= m_step;
        if (m_leftTime <= 0f)
        {
            m_leftTime = 0f;
            m_countDown = false;
            SetBtnClickAble(true, m_backBtn.GetComponent<Collider>().enabled);
        }
        ShowCountDown();
    }

    private void ShowCountDown()
    {
        m_countDownLabel.text = m_countDown ? Mathf.CeilToInt(m_leftTime).ToString() : string.Empty;
    }

    /// <summary>
    /// A button that is not clickable ignores clicks (its collider is off).
    /// </summary>
    public void SetBtnClickAble(bool reconnect, bool back)
    {
        m_reconnectBtn.GetComponent<Collider>().enabled = reconnect;
        m_backBtn.GetComponent<Collider>().enabled = back;
    }

    private void OnClickReconnect(GameObject go)
    {
        SetBtnClickAble(false, false);
        Singleton<LoginLogic>.Instance.DoReConnToServer();
    }

    private void OnClickBack(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
        LoginLogic.QuitToStartGame();
    }
}
