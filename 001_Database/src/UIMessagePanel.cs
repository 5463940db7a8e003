/*
 * Shows a timed message box with up to two buttons and a countdown, and closes itself through
 * MessageBoxManager when time runs out. OnUIResLoaded finds the widgets and hides the text and
 * buttons. SetParameters must follow it to set the timeout, text and buttons. OnUpdate shows the
 * whole seconds left, starts the marquee after waitTime, and on expiry calls the timeout callback
 * once. Text wider than the panel scrolls as a marquee made of the label and a clone that take
 * turns.
 */
using UnityEngine;

// 信息面板
public class UIMessagePanel : UIScene
{
    // 位置偏移量
    private UnityEngine.Transform m_offset;

    // 倒计时文本
    private UILabel m_countDown;

    // 关闭倒计时
    private float countDown;

    // 确认按钮
    private GameObject m_sureBtn;

    // 确认按钮文本
    private UILabel m_sureText;

    // 取消按钮
    private GameObject m_cancelBtn;

    // 取消按钮文本
    private UILabel m_cancelText;

    // 滚动面板
    private GameObject m_panel;

    // 信息文本
    private UILabel m_informationText;

    // 克隆的信息文本
    private GameObject m_cloneInfoText;

    // 信息面板宽度
    private float maxWidth = 0;

    // 信息面板开始时间
    private float m_time = 0;

    // 信息面板关闭时间
    private float closeTime = 0;

    /// <summary>
    /// Label width measured after the text is set; compared with maxWidth to decide whether to
    /// scroll.
    /// </summary>
    private float textWidth = 0;

    /// <summary>
    /// Marquee speed in units per second.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// Seconds after SetInformation before scrolling starts.
    /// </summary>
    private float waitTime = 5f;

    /// <summary>
    /// Gap between the end of one copy and the start of the next.
    /// </summary>
    private float space = 70f;

    /// <summary>
    /// Set to maxWidth/2 - textWidth - space: panel 400 and text 600 give -470. A copy falling
    /// below it starts the other copy.
    /// </summary>
    private float minX = 0f;

    private float oneX = 0f;

    private float twoX = 0f;

    private bool isLoop = false;

    private bool playOne = false;

    private bool playTwo = false;

    /// <summary>
    /// Set on timeout so the callback and ClosePanel run once and later frames return early.
    /// </summary>
    private bool isClose = false;

    // 超时回调
    private OnTimeout timeOut;

    protected override void OnUIResLoaded()
    {
        this.m_offset = base.rootGameObject.transform.FindChild("Anchor/Offset");

        // 倒计时文本
        this.m_countDown = m_offset.transform.FindChild("CountDown").GetComponent<UILabel>();

        // 确认按钮
        this.m_sureBtn = this.m_offset.FindChild("SureButton").gameObject;
        this.m_sureText = this.m_sureBtn.transform.FindChild("Text").GetComponent<UILabel>();

        // 取消按钮
        this.m_cancelBtn = this.m_offset.FindChild("CancelButton").gameObject;
        this.m_cancelText = this.m_cancelBtn.transform.FindChild("Text").GetComponent<UILabel>();

        // 面板
        this.m_panel = this.m_offset.FindChild("Panel").gameObject;
        this.m_informationText = this.m_panel.transform.FindChild("InforMation").GetComponent<UILabel>();

        // Measured once here; SetInformation relies on it, so it must run after load.
        this.maxWidth = this.m_panel.transform.GetComponent<UIPanel>().width;

        this.m_informationText.gameObject.SetActive(false);
        this.m_sureBtn.SetActive(false);
        this.m_cancelBtn.SetActive(false);
    }

    public override void OnUpdate()
    {
        if (this.isClose == true)
        {
            return;
        }

        // 倒计时
        this.countDown = Time.time - this.m_time;
        // Seconds left are truncated: closeTime 10 with 3.4 s elapsed shows 6.
        this.m_countDown.text = ((int)(this.closeTime - this.countDown)).ToString();

        // 循环额外信息判断
        if (isLoop)
        {
            if (Time.time > this.m_time + waitTime)
            {
                StartLoop();
            }
        }

        // 倒计时结束关闭
        if (Time.time > (this.m_time + this.closeTime))
        {
            // The flag is set before the callback so later frames skip all of this.
            this.isClose = true;
            this.timeOut();
            MessageBoxManager.Instance.ClosePanel();
        }

    }

    // 设置界面参数
    public void SetParameters(OnTimeout timeOutFunc, float time, string information,
        ButtonInformation buttonOne, ButtonInformation buttonTwo, bool isMonopolize = false)
    {
        var box = this.rootTransform.GetComponent<BoxCollider>();
        if (box != null)
        {
            box.enabled = isMonopolize;
        }

        this.closeTime = time;
        this.timeOut = timeOutFunc;

        // SetInformation also records the start time used by the countdown and the marquee.
        this.SetInformation(information);

        this.SetButton(this.m_sureText, this.m_sureBtn, buttonOne);
        this.SetButton(this.m_cancelText, this.m_cancelBtn, buttonTwo);
    }

    // 设置文本信息
    private void SetInformation(string mtext)
    {
        // Start time for both the countdown and waitTime.
        this.m_time = Time.time;
        this.m_informationText.text = mtext;

        this.textWidth = this.m_informationText.width;

        if (this.textWidth > this.maxWidth)
        {
            // The clone gets the same text and waits at maxWidth/2, while the original starts at
            // -maxWidth/2.
            m_cloneInfoText = NGUITools.AddChild(this.m_panel, this.m_informationText.gameObject);
            twoX = maxWidth/2;
            m_cloneInfoText.transform.localPosition = new Vector3(twoX,0,0);
            m_cloneInfoText.SetActive(true);

            oneX = -maxWidth/2;
            m_informationText.transform.localPosition = new Vector3(oneX,0,0);
            m_informationText.gameObject.SetActive(true);

            isLoop = true;
            playOne = true;
            minX = maxWidth / 2 - textWidth - space;
        }
        else
        {
            // Text that fits is shifted left by half its width and does not scroll.
            m_informationText.gameObject.transform.localPosition = new Vector3(-textWidth/2,0,0);
            m_informationText.gameObject.SetActive(true);
        }

    }


    //设置按钮信息
    private void SetButton(UILabel btnText,GameObject btnObj, ButtonInformation button)
    {
        if (button != null)
        {
            btnObj.SetActive(true);
            btnText.text = button.buttonName;
            // Every shown button closes the panel on click, and that handler is added before the
            // button's own action. buttonFunc takes precedence; buttonDelegate is used only when
            // buttonFunc is null.
            EventDelegate.Add(btnObj.transform.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnClick_Close));
            if (button.buttonFunc != null)
            {
                EventDelegate.Add(btnObj.transform.GetComponent<UIButton>().onClick, button.buttonFunc);
            }
            else if (button.buttonDelegate != null)
            {
                UIEventListener.Get(btnObj).onClick += button.buttonDelegate;
            }
        }
        else
        {
            btnObj.SetActive(false);
        }
    }

    private void StartLoop()
    {
        // The original moves left and starts the clone once below minX. Below minX - maxWidth
        // (-870 with panel 400 and text 600), it parks at maxWidth/2 and stops until the clone
        // crosses minX and restarts it. The clone follows the same rule in reverse.
        if(playOne)
        {
            oneX -= Time.deltaTime*speed;
            m_informationText.transform.localPosition = new Vector3(oneX,0,0);
            if(oneX < minX)
            {
                playTwo = true;
            }

            if(oneX < minX-maxWidth)
            {
                oneX = maxWidth/2;
                m_informationText.transform.localPosition = new Vector3(oneX, 0, 0);
                playOne = false;
            }
        }

        if(playTwo)
        {
            twoX -= Time.deltaTime*speed;
            m_cloneInfoText.transform.localPosition = new Vector3(twoX, 0, 0);
            if (twoX < minX)
            {
                playOne = true;
            }

            if(twoX < minX - maxWidth)
            {
                twoX = maxWidth / 2;
                m_cloneInfoText.transform.localPosition = new Vector3(twoX, 0, 0);
                playTwo = false;
            }
        }
    }

    void OnClick_Close()
    {
        // Registered on every visible button by SetButton.
        MessageBoxManager.Instance.ClosePanel();
    }
}
