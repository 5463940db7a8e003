/*
 * Shows a modal panel where the player types an activation code and sends it to the server.
 * OnStart looks up the commit button, the close button and the input field. It then sizes a
 * full-screen background collider, wires the click handlers and sets the localized label text, in
 * that order. Commit clicks pass through a 3-second cooldown kept in a static field, so the
 * cooldown carries over between panel instances. Only clicks outside the cooldown send a
 * U2GS_ActiveCodeRequest.
 */
using UnityEngine;
using Common;
using Locale;
using Network.Messages;
using Network;


public class ActivationCodeInputPanel : UIScene
{
    private GameObject m_commitBtn;
    private GameObject m_closeBtn;
    private UIInput m_activationCodeInput;

    /// <summary>
    /// Static and created on the first commit click, so null means no code has been sent since the
    /// class was loaded.
    /// </summary>
    private static Common.CommonHelper.Clocks m_clickCDTimer = null;

    protected override void OnStart()
    {
        base.OnStart();

        m_commitBtn = rootTransform.FindChild("Commit_Button").gameObject;
        m_closeBtn = rootTransform.FindChild("Close_Button").gameObject;
        m_activationCodeInput = GetChildComponent<UIInput>("Input/Input_Label");

        InitPanelObj();
        InitPanelFunc();
        InitPanelObjFont();
    }

    // 初始化组件
    private void InitPanelObj()
    {
        var rootHeight = Common.UIManager.Instance.root.GetComponent<UIRoot>().activeHeight;
        // Converts screen pixels to UIRoot units: with activeHeight 720 on a 1920x1080 screen the
        // factor is 720/1080 ≈ 0.667, which gives a 1280x720 collider covering the whole screen
        // and catching touches on the background.
        float resolution = 1.0f * (float)rootHeight / (float)ScreenTool.height;
        var backgroundObj = rootGameObject.transform.FindChild("BG").gameObject;
        if (null != backgroundObj)
        {
            BoxCollider bgBox = backgroundObj.AddComponent<BoxCollider>();
            if (null != bgBox)
            {
                bgBox.center = Vector3.zero;
                bgBox.size = new Vector3(ScreenTool.width * resolution, ScreenTool.height * resolution, 0);
            }
        }
    }

    // 初始化逻辑函数
    private void InitPanelFunc()
    {
        if (null != m_closeBtn)
        {
            UIEventListener.Get(m_closeBtn).onClick += OnClick_Close_Btn;
        }
        // Commit is wired only when the input field was found, because SendActiveCode reads its
        // value.
        if (null != m_commitBtn && null != m_activationCodeInput)
        {
            UIEventListener.Get(m_commitBtn).onClick += SendActivationCode;
        }
    }

    // 初始化显示文字
    private void InitPanelObjFont()
    {
        var titleLabel = GetChildComponent<UILabel>("Label");
        if (null != titleLabel)
        {
            titleLabel.text = TextManager.GetText_S(TextDef.notice_Activation_InputCodeMsg);
        }
        var okButtonLabel = GetChildComponent<UILabel>("Commit_Button/Label");
        if (null != okButtonLabel)
        {
            okButtonLabel.text = TextManager.GetText_S(TextDef.C_4);
        }
    }

    public void OnClick_Close_Btn(GameObject go)
    {
        // 关闭输入兑换码界面,并解除已经载入的资源
        Common.UIManager.Instance.CloseScene(this);
    }

    public static void ClosePanel()
    {
        // Lets code without a panel reference close the open instance through the same handler as
        // the close button; does nothing when no panel is found.
        var gameUISceneMark = Common.UIManager.Instance.FindUISceneByType<ActivationCodeInputPanel>(false);
        if (null != gameUISceneMark)
        {
            gameUISceneMark.OnClick_Close_Btn(gameUISceneMark.rootGameObject);
        }
    }

    private void SendActivationCode(GameObject go)
    {        
        if (null == m_clickCDTimer)
        {
            m_clickCDTimer = new Common.CommonHelper.Clocks(3.0f, false);
            m_clickCDTimer.SetAlarm();

            SendActiveCode();
        }
        else
        {
            // A click inside the cooldown re-arms nothing, so the cooldown still counts from the
            // last sent code and the player only gets a prompt.
            if (m_clickCDTimer.OverTime())
            {
                m_clickCDTimer.SetAlarm();

                SendActiveCode();
            }
            else
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.notice_AccessCDMsg), null, null, 0, MsgPriority.Low, true, true);
            }
        }
    }

    private void SendActiveCode()
    {
        if (null != m_activationCodeInput)
        {
            // The raw field value is sent as it is, with no trimming or empty check.
            string codeStr = m_activationCodeInput.value;

            // 设计上点击按钮的同时就停止了对codeStr进行输入，这里可以不用添加异常处理
            U2GS_ActiveCodeRequest msg = new U2GS_ActiveCodeRequest();
            msg.m_code = codeStr;
            Networker.Instance.SendMessage(msg);
        }
    }
}
