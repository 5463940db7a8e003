/*
 * Shows a short end-of-map notice that counts down five seconds of unscaled time, then sends the
 * leave-copy-map message and closes itself; the sure button does the same at once. Opening reuses
 * a live instance and does not hide other scenes.
 */
using UnityEngine;
using Common;
using Locale;
using Network;
using Network.Messages;

public class KingWarWorldOverPanel : UIScene
{
    static public KingWarWorldOverPanel Open()
    {
        KingWarWorldOverPanel panel = Common.UIManager.Instance.FindUISceneByType<KingWarWorldOverPanel>(false);

        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<KingWarWorldOverPanel>("UI/Panel/KingWarWorld/KingWarWorldOverPanel", bIsHideOtherScene: false, bStackAction: true);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }

        return panel;
    }

    GameObject m_normalMode = null;
    GameObject m_sureButton = null;
    UILabel m_normalCountDown = null;
    /// <summary>
    /// End time in whole seconds of Time.unscaledTime.
    /// </summary>
    int m_endTime = 0;
    int m_curCount = 0;

    public override void OnUpdate()
    {
        CountDown();
    }

    protected override void OnUIResLoaded()
    {
        SetTime();

        m_normalMode = rootTransform.Find("Anchor/Offset/NormalMode").gameObject;
        m_sureButton = rootTransform.Find("Anchor/Offset/NormalMode/SureButton").gameObject;
        m_normalCountDown = rootTransform.Find("Anchor/Offset/NormalMode/CountDown").GetComponent<UILabel>();

        UIEventListener.Get(m_sureButton).onClick += OnCloseHandler;
    }

    void CountDown()
    {
        // Because of truncation to int, the wait is shorter than five seconds: if loading happens
        // at 12.7s, the end is 17, so the count reaches 0 after about 4.3 seconds.
        m_curCount = m_endTime - (int)UnityEngine.Time.unscaledTime;

        if (m_curCount <= 0)
        {
            m_curCount = 0;
            ClosePanel();
        }

        if (m_normalCountDown != null)
        {
            m_normalCountDown.text = m_curCount.ToString();
        }
    }

    void SetEndTime(int addEndTime)
    {
        m_endTime = (int)UnityEngine.Time.unscaledTime;
        m_endTime += addEndTime;
    }

    void SetTime()
    {
          int addEndTime = 5;
          SetEndTime(addEndTime);  
    }


    public void OnCloseHandler(GameObject go)
    {
        ClosePanel();
    }

    /// <summary>
    /// Sends the leave message before closing the scene.
    /// </summary>
    public void ClosePanel()
    {
        U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(msg);

        UIManager.Instance.CloseScene(this, true);
    }
}
