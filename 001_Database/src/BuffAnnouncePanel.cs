using Common;
using Database;
using UnityEngine;

/// <summary>
/// Announces a buff on screen: at its start (state 1), while it runs (2) and at its end (3) the
/// announce row's message of that moment, with the buff owner's name put in, stays for the row's
/// time of that moment in seconds; a time of 0 means that moment is not announced.
/// </summary>
public class BuffAnnouncePanel : UIScene
{
    private UILabel m_label;
    private float m_leftTime;

    public static BuffAnnouncePanel Open()
    {
        return UIManager.Instance.OpenScene<BuffAnnouncePanel>("UI/Panel/BuffAnnouncePanel/BuffAnnouncePanel");
    }

    protected override void OnUIResLoaded()
    {
        m_label = rootTransform.Find("Anchor/Offset/Label").GetComponent<UILabel>();
    }

    public void SetInfo(CfgBuffAnnounce cfg, int state, string ownerName)
    {
        if (cfg == null)
        {
            return;
        }
        string msg;
        int showTime;
        switch (state)
        {
            case 1:
                msg = cfg.Msg_1;
                showTime = cfg.ShowTime_1;
                break;
            case 2:
                msg = cfg.Msg_2;
                showTime = cfg.ShowTime_2;
                break;
            case 3:
                msg = cfg.Msg_4;
                showTime = cfg.ShowTime_4;
                break;
            default:
                return;
        }
        if (showTime <= 0 || string.IsNullOrEmpty(msg))
        {
            return;
        }
        m_label.text = string.Format(msg, ownerName);
        m_label.gameObject.SetActive(true);
        m_leftTime = showTime;
    }

    public override void OnUpdate()
    {
        if (m_leftTime <= 0f)
        {
            return;
        }
        m_leftTime -= Time.deltaTime;
        if (m_leftTime <= 0f)
        {
            UIManager.Instance.CloseScene(this);
        }
    }
}
