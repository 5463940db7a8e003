/*
 * Shows a waiting panel with an optional countdown. Open reuses or opens the panel, then SetInfo
 * stores an absolute end time in unscaled time. When autoClose is set, OnUpdate shows the whole
 * seconds left and closes the panel once that time passes; otherwise the label stays empty and the
 * panel stays until Close is called.
 */
using UnityEngine;
using Network;
using Network.Messages;
using PelnoTra;
using Common;

public class ArenaWaitingPanel : UIScene
{
    float m_endTime = 0f;
    bool autoClose = false;
    UILabel m_timeLab;

    public static ArenaWaitingPanel Open(float waitTime, bool autoClose)
    {
        var obj = UIManager.Instance.FindUISceneByType<ArenaWaitingPanel>();
        if (obj == null)
        {
            obj = UIManager.Instance.OpenScene<ArenaWaitingPanel>("UI/Panel/CrossServerArena/ArenaWaitingPanel", true, true);
        }
        else
        {
            obj.rootGameObject.SetActive(true);
        }

        obj.SetInfo(waitTime, autoClose);

        return obj;
    }

    public static void Close()
    {
        ArenaWaitingPanel obj = UIManager.Instance.FindUISceneByType<ArenaWaitingPanel>();
        if (obj != null)
            UIManager.Instance.CloseScene(obj);
    }

    protected override void OnUIResLoaded()
    {
        m_timeLab = rootTransform.FindChild("Time").GetComponent<UILabel>();
        m_timeLab.text = "";
    }

    void SetInfo(float waitTime, bool autoClose)
    {
        // Unscaled time keeps the wait independent of the time scale; waitTime 10 at unscaledTime
        // 100 ends at 110.
        m_endTime = waitTime + Time.unscaledTime;
        this.autoClose = autoClose;
    }

    public override void OnUpdate()
    {
        if (autoClose)
        {
            if (m_endTime < Time.unscaledTime)
            {
                UIManager.Instance.CloseScene(this);
            }
            else
            {
                // The cast truncates, so 3.9 seconds left is shown as 3.
                m_timeLab.text = ((int)(m_endTime - Time.unscaledTime)).ToString();
            }
        }
    }
}
