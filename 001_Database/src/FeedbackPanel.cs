/*
 * Shows a feedback form where the player picks a feedback type, writes text and submits it to the
 * server as a U2GS_PlayerCoupleBack message. OnUIResLoaded wires the buttons, input and dropdown
 * first and then fills the types, so the dropdown exists before InitTypes uses it. Choosing an
 * option stores its index, typing updates a character counter, and submitting checks a rate limit.
 * The limit is kept in static fields shared by every instance of the panel, so it still applies
 * after the panel is closed and reopened.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;
using Locale;

// 反馈界面
class FeedbackPanel : UIScene
{
    /// <summary>
    /// Start of the current limit window in Time.time seconds. It is set only when the first
    /// submission of a window is counted, so the window is fixed from that point rather than
    /// sliding.
    /// </summary>
    static float s_lastSumitTime = 0f;
    /// <summary>
    /// Submissions counted in the current window; being static, the count is kept after the panel
    /// closes.
    /// </summary>
    static int s_submitCountIn30Min = 0;
    private const int k_maxSubmitIn30Min = 3;
    /// <summary>
    /// The limit window is 30 minutes, expressed in Time.time units, which are seconds.
    /// </summary>
    private const float k_maxTimeInternal = 30f * 60f;
    /// <summary>
    /// Upper bound on feedback length in characters, also shown as the denominator of the counter
    /// label.
    /// </summary>
    private const int k_maxWord = 255;

    /// <summary>
    /// Type descriptions in config order; a dropdown index indexes this list directly and is sent
    /// as index + 1.
    /// </summary>
    List<string> m_types = new List<string>();

    PopupList m_popList = null;
    UILabel m_typeLabel = null;
    /// <summary>
    /// -1 means no type has been chosen yet; OnSubmit does nothing while this is out of range.
    /// </summary>
    int m_curTypeIndex = -1;

    UILabel m_wordNum;
    UIInput m_input;

    #region public
    // 打开界面
    static public FeedbackPanel Open()
    {
        return null;
    }

    // 关闭 界面
    static public void Close()
    {
        var panel = UIManager.Instance.FindUISceneByType<FeedbackPanel>(false);
        if (null != panel)
        {
            panel.OnClose(null);
        }
    }

    protected override void OnUIResLoaded()
    {
        this.InitEvent();

        this.InitTypes();
    }
    #endregion
    void InitEvent()
    {
        Transform trans = null;

        // 关闭按钮
        trans = this.rootTransform.FindChild("Anchor/Close");
        if (trans)
            UIEventListener.Get(trans.gameObject).onClick += this.OnClose;

        // 客户端日志
        trans = this.rootTransform.FindChild("Anchor/Log");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick += this.OnClickLogPanel;

            // The log button stays visible only when the server setting AccountLogSwitch is on.
            bool isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)eGameSetting_Bool.AccountLogSwitch);

            trans.gameObject.SetActive(isOpen);
        }

        // 提交按钮
        trans = this.rootTransform.FindChild("Anchor/Submit");
        if (trans)
            UIEventListener.Get(trans.gameObject).onClick += this.OnSubmit;

        // 输入
        trans = this.rootTransform.FindChild("Anchor/Content/Input");
        if (trans)
        {
            m_input = trans.GetComponent<UIInput>();

            if (null != m_input)
                EventDelegate.Add(m_input.onChange, OnInputChanged);
        }

        // 输入的总数
        trans = this.rootTransform.FindChild("Anchor/Content/Word");
        if (trans)
        {
            m_wordNum = trans.GetComponent<UILabel>();

            if (m_wordNum)
                m_wordNum.text = "0/" + k_maxWord;
        }

        // 提示语
        trans = this.rootTransform.FindChild("Anchor/Content/Desc");
        if (trans)
        {
            UILabel label = trans.GetComponent<UILabel>();
            if (label)
            {
                label.text = TextManager.GetText_S(TextDef.feedback_limit);
            }
        }

        // 下拉框
        trans = this.rootTransform.FindChild("Anchor/Type/Option");
        if (trans)
        {
            // The dropdown is added at runtime rather than found on the prefab; its items start
            // empty and are filled by InitTypes.
            m_popList = trans.gameObject.AddComponent<PopupList>();

            if (null != m_popList)
            {
                m_popList.items = new List<string>();
                m_popList.expanding = PopupList.Expanding.Down;
                // 向下偏移 3 个像素
                m_popList.offset = 3;
                m_popList.changed += OnOption;
            }
        }

        trans = this.rootTransform.FindChild("Anchor/Type/Label");
        if (trans)
        {
            m_typeLabel = trans.GetComponent<UILabel>();
        }

        trans = this.rootTransform.FindChild("Anchor/Type/Pop");
        // The click on the Pop node is forwarded to m_popList.OnOption, so the dropdown created
        // above must exist by this point.
        if (trans)
            UIEventListener.Get(trans.gameObject).onClick += m_popList.OnOption;

    }

    void InitTypes()
    {
        var cfg = Database.CfgUserFeedbackType.GetAll();
        for (int i = 0; i < cfg.Length; i++)
        {
            m_types.Add(cfg[i].Desc);
        }
        // Entries keep the config order, which OnSubmit relies on when it sends index + 1 as the
        // type.
        m_popList.SetOptions(m_types, PopupList.Expanding.Down, null, 0, true);
    }

    void OnOption(int index, GameObject option)
    {
        m_curTypeIndex = index;

        if (m_typeLabel)
        {
            m_typeLabel.text = m_types[index];
        }
    }

    void OnSubmit(GameObject go)
    {
        // 超过间隔时间重置次数
        if ((Time.time - s_lastSumitTime) > k_maxTimeInternal)
        {
            s_submitCountIn30Min = 0;
        }

        // 间隔时间内只能反馈3次
        if (s_submitCountIn30Min >= k_maxSubmitIn30Min)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.feedback_too_often), null, null, 0, MsgPriority.Low, true, true);

            return;
        }

        // Without a chosen type or an input component the click does nothing and the panel stays
        // open.
        if (m_curTypeIndex >= 0 && m_curTypeIndex < m_types.Count && m_input != null)
        {
            // Length must be between 10 and 255 characters; a rejection shows the same limit text
            // as the Desc label.
            if (m_input.value.Length < 10 || m_input.value.Length > k_maxWord)
            {
                string _tips1 = TextManager.GetText_S(TextDef.feedback_limit);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, _tips1, null, null, 0, MsgPriority.Low, true, true);

                return;
            }

            //发送玩家反馈的消息
            Network.Messages.U2GS_PlayerCoupleBack _msg = new Network.Messages.U2GS_PlayerCoupleBack();
            // Types are sent 1-based, so the first dropdown entry is sent as type 1.
            _msg.m_cbType = (uint)(m_curTypeIndex + 1);
            _msg.m_cbContent = m_input.value;
            Network.Networker.Instance.SendMessage(_msg);

            // 清除输入的东西
            m_input.value = "";

            // Only a sent message counts toward the limit; refused or invalid attempts leave the
            // count unchanged.
            s_submitCountIn30Min++;

            if (s_submitCountIn30Min == 1)
            {
                s_lastSumitTime = Time.time;
            }

            OnClose(null);
        }
    }

    void OnInputChanged()
    {
        if (m_wordNum)
        {
            // Shows the current length over the limit, e.g. 12/255. The counter only reports the
            // length; the allowed range is enforced in OnSubmit.
            m_wordNum.text = m_input.value.Length + "/" + k_maxWord;
        }
    }

    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    void OnClickLogPanel(GameObject go)
    {
        LogReportPanel.Open();
    }
};
