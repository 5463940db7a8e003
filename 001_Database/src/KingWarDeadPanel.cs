/*
 * Shows a revive countdown after death in the king war. On load, the end time is set from the
 * normal revive cooldown, and each frame OnUpdate recomputes and shows the whole seconds left.
 * When the count reaches zero the panel closes itself through Close, which then opens the buff
 * purchase panel.
 */
using UnityEngine;
using Common;

public class KingWarDeadPanel : UIScene
{
    /// <summary>
    /// 普通模式节点
    /// </summary>
    private GameObject m_normalMode;

    /// <summary>
    /// 普通模式复活倒计时
    /// </summary>
    private UILabel m_normalCountDown;

    private int m_curCount;
    /// <summary>
    /// An absolute Time.unscaledTime second, so changes to the time scale do not slow the
    /// countdown.
    /// </summary>
    private int m_endTime;
    public static KingWarDeadPanel Open()
    {
        KingWarDeadPanel tmpObj = UIManager.Instance.FindUISceneByType<KingWarDeadPanel>(false);
        if (tmpObj == null)
        {
            tmpObj = UIManager.Instance.OpenScene<KingWarDeadPanel>("UI/Panel/KingWarWorld/KingWarDeadPanel", false, true);
        }
        else
        {
            tmpObj.rootGameObject.SetActive(true);
        }
        return tmpObj;
    }

    public static void Close()
    {
        KingWarDeadPanel tmpObj = UIManager.Instance.FindUISceneByType<KingWarDeadPanel>(false);
        if (tmpObj != null)
        {
            UIManager.Instance.CloseScene(tmpObj);
            // The buff panel opens only when a dead panel was actually found and closed.
            BuyBuffPanel.Open();
        }
    }

    protected override void OnUIResLoaded()
    {
        SetTime();
        m_normalMode = rootTransform.Find("Anchor/Offset/NormalMode").gameObject;
        m_normalCountDown = rootTransform.Find("Anchor/Offset/NormalMode/CountDown").GetComponent<UILabel>();
    }

    /// <summary>
    /// 计算结束时间,普通复活时间未配置时默认30秒
    /// </summary>
    void SetTime()
    {
        int endTime = (int)Singleton<GameSettingData>.Instance.playerReviveData.m_normalReviveCDTime;
        // A missing or non-positive cooldown falls back to 30 seconds.
        if (endTime <= 0)
            endTime = 30;
        SetEndTime(endTime);
    }

    /// <summary>
    /// 设置结束时间
    /// </summary>
    /// <param name="addEndTime"></param>
    void SetEndTime(int addEndTime)
    {
        // Truncates to whole seconds: loaded at 12.7 s with a 30 s cooldown gives 42, so the label
        // reads 1 at 41.9 s and the panel closes at 42.0 s.
        m_endTime = (int)Time.unscaledTime;
        m_endTime += addEndTime;
    }

    public override void OnUpdate()
    {
        CountDown();
    }

    void CountDown()
    {
        m_curCount = m_endTime - (int)Time.unscaledTime;
        // Negative remainders are clamped, so the label never shows below 0.
        if (m_curCount <= 0)
        {
            m_curCount = 0;
            Close();
        }
        if (m_normalCountDown != null)
        {
            m_normalCountDown.text = m_curCount.ToString();
        }
    }
}
