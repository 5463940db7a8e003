/*
 * Scrolls queued text messages right to left across a clipped strip. SetInfo queues messages in
 * m_label; SetPlayLabel takes the head, clones the hidden Describe template, renders the text as
 * HTML nodes, measures its width and moves it into m_playLabel. Each OnUpdate, Playing slides
 * every on-screen copy left, destroys copies that have left the strip, starts the next message
 * once the last one has moved its own width, and closes the scene when nothing is left playing. A
 * static flag hides or shows the strip by scaling it. MessageBoxPanel shows a dialog whose
 * parameters may be set before or after its resources load, with a priority that lets a
 * lower-priority box be ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common;
using Locale;

/// <summary>
/// 跑马灯
/// </summary>
public class MarqueePanel : UIScene
{
    /// <summary>
    /// Messages waiting to play; index 0 is always the next one taken by SetPlayLabel.
    /// </summary>
    private List<AddInfo> m_label = new List<AddInfo>();
    /// <summary>
    /// Copies currently on screen, in the order they started.
    /// </summary>
    private List<PlayInfo> m_playLabel = new List<PlayInfo>();
    /// <summary>
    /// Width of the clip region (the z of NGUI's baseClipRegion); it sets both the start x and how
    /// far a copy travels before removal.
    /// </summary>
    private float m_panelWidth;

    private GameObject m_describe;
    private GameObject m_panel;
    private float curtime;
    /// <summary>
    /// Static, so SetPanelActive works without an instance; OnUIResLoaded applies the stored
    /// setting to a newly loaded panel.
    /// </summary>
    private static bool m_isShow = true;
    /// <summary>
    /// Transform of the most recently loaded panel's offset, used by the static visibility toggle.
    /// </summary>
    private static Transform m_panelTrs = null;
    /// <summary>
    /// A queued message with its already-repeated text and scroll speed in units per second.
    /// </summary>
    class AddInfo
    {
        public float speed;
        public string str;
    }

    /// <summary>
    /// A copy in motion: its start x, the distance travelled so far and its measured width.
    /// </summary>
    class PlayInfo
    {
        public Transform transPos;
        public float speed;
        public float curLength;
        public float strLength;
        public float x;
    }

    /// <summary>
    /// The Describe template is hidden so only clones show; SetPlayLabel runs here because messages
    /// queued before loading were skipped by its hasLoaded guard.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        Transform offsetTrans = rootTransform.FindChild("Anchor/Offset");
        m_panel = offsetTrans.FindChild("Panel").gameObject;
        m_panelWidth = m_panel.GetComponent<UIPanel>().baseClipRegion.z;
        m_describe = offsetTrans.FindChild("Panel/Describe").gameObject;
        m_panelTrs = offsetTrans;
        UpdatePanelActive();
        m_describe.SetActive(false);
        SetPlayLabel();
    }

    public override void OnUpdate()
    {

        Playing();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    public static void SetPanelActive(bool isShow)
    {
        if (m_isShow != isShow)
        {
            m_isShow = isShow;
            UpdatePanelActive();
        }
    }

    /// <summary>
    /// Repeats the text times times, each copy preceded by three spaces; for example, "Hi" with
    /// times 2 becomes "   Hi   Hi".
    /// </summary>
    public void SetInfo(string str, int times, bool addInHead, float speed)
    {
        string str_1 = null;
        for (int i = 0; i < times; i++)
        {
            str_1 = str_1 + "   " + str;
        }
        AddInfo info = new AddInfo();
        info.str = str_1;
        info.speed = speed;
        // Head insertion goes to index 1, behind the entry about to play next; with one or no
        // entries pending, the message is simply appended.
        if (addInHead == true && m_label.Count > 1)
        {
            m_label.Insert(1, info);
        }
        else
        {
            m_label.Add(info);
        }
        // Starts playing at once only when nothing is on screen; otherwise Playing picks the
        // message up later.
        if (this.m_playLabel.Count < 1)
        {
            SetPlayLabel();
        }
    }

    private static void UpdatePanelActive()
    {
        // Hides by zero scale, so the strip's objects stay active while invisible.
        if (m_panelTrs != null)
        {
            m_panelTrs.localScale = m_isShow ? Vector3.one : Vector3.zero;
        }
    }

    private void Playing()
    {
        // 播放队列有播放内容
        for (int i = 0; i < m_playLabel.Count; i++)
        {
            PlayInfo pl = m_playLabel[i];
            pl.curLength += (Time.deltaTime * pl.speed);
            // Position is start x minus distance travelled, at a fixed y of 8.
            pl.transPos.localPosition = new UnityEngine.Vector3(pl.x - pl.curLength, 8, 0);
            // Removed after travelling its own width plus the clip width. For example, with width
            // 600 (start x 300) and strLength 220, it goes once x drops below -520.
            if (pl.curLength > pl.strLength + m_panelWidth)
            {
                UnityEngine.Object.Destroy(pl.transPos.gameObject);
                // Removes the finished entry at index i; a faster later message can leave first.
                m_playLabel.RemoveAt(i);
                // Steps back so the element that moved into slot i is not skipped.
                i--;
                if (m_playLabel.Count == 0)
                {
                    // 播放完毕 销毁了panel
                    UIManager.Instance.CloseScene(this, true);
                }
            }
        }

        // 队列里最后一个已经开始移动， 且队列中还有未播放的消息
        if (m_playLabel.Count > 0)
        {
            // The next message starts as soon as the newest copy has moved its own measured width,
            // so several copies can scroll at once, each one width apart.
            if (m_playLabel[m_playLabel.Count - 1].curLength > m_playLabel[m_playLabel.Count - 1].strLength)
            {
                SetPlayLabel();
            }
        }

        // 没有正在播放的消息
        if (m_playLabel.Count == 0)
        {
            // Also runs right after the scene was closed above; SetPlayLabel then returns on its
            // hasClosed check.
            SetPlayLabel();
        }
    }

    private void SetPlayLabel()
    {
        if (!hasLoaded)
        {
            return;
        }

        if (hasClosed)
        {
            return;
        }

        if (m_label.Count > 0)
        {
            // 拷贝一份
            GameObject copy = NGUITools.AddChild(m_panel, m_describe);
            // The clone starts inactive because the template is inactive.
            copy.SetActive(true);
            CNGUIHTML htmlTool = Common.UnityUtils.RequireComponent<CNGUIHTML>(copy);
            // Draw has already built the child widgets from the nodes, so the nodes are released
            // and the list emptied afterwards.
            List<ChatNode> nodes = HTMLUtilities.ParseFaceInTextNode(HTMLUtilities.ParseContent(m_label[0].str));
            HTMLUtilities.Draw(htmlTool.transform, nodes,
                10000, 0, null, false, false, null, false);

            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].Release();
            }
            nodes.Clear();

            // 播放字符串长度
            int strLength = 20;

            // Sets each rendered child to y 8 and adds up the widths of the widgets on its
            // children, on top of the starting 20.
            for (int i = 0; i < copy.transform.childCount; i++)
            {
                Transform ti = copy.transform.GetChild(i);

                ti.localPosition = new UnityEngine.Vector3(ti.localPosition.x, 8, 0);

                for (int j = 0; j < ti.childCount; j++)
                {
                    UIWidget w = NGUIMonoBehaviour.GetComponent<UIWidget>(ti.GetChild(j));
                    if (w != null)
                    {
                        strLength += w.width;
                    }
                }
            }

            // Starts half the clip width to the right of the panel's local origin.
            UnityEngine.Vector3 pos = new UnityEngine.Vector3(m_panelWidth / 2, 8, 0);
            copy.transform.localPosition = pos;
            PlayInfo _playInfo = new PlayInfo();
            _playInfo.transPos = copy.transform;
            _playInfo.speed = m_label[0].speed;
            _playInfo.curLength = 0;
            _playInfo.strLength = strLength;
            _playInfo.x = pos.x;
            m_playLabel.Add(_playInfo);
            // The head is consumed only after its copy is built and queued for play.
            m_label.RemoveAt(0);
            curtime = Time.time;
        }
    }

}

/// <summary>
/// Describes one message-box button. ApplyParameters attaches buttonFunc when set and otherwise
/// buttonDelegate, never both.
/// </summary>
public class ButtonInformation
{
    public UICommon.UIButtonType type;
    public string buttonName;
    public string resName = "";
    public EventDelegate.Callback buttonFunc = null;
    public UIEventListener.VoidDelegate buttonDelegate = null;
}

public class MessageBoxPanel : UIScene
{
    #region Public properties

    /// <summary>
    /// A message box arriving with a lower priority than this is ignored by ApplyParameters;
    /// OnPreDestroy resets it to Low.
    /// </summary>
    [HideInInspector]
    public MsgPriority currentMessageBoxPriority = MsgPriority.Low;

    /// <summary>
    /// When false, both buttons are hidden and OnClick_Close does nothing.
    /// </summary>
    public bool isNeedClose = true;

    public GameObject buttonOne
    {
        get { return m_button; }
    }

    public GameObject buttonTwo
    {
        get { return m_buttonTwo; }
    }
    public UILabel infoLabel
    {
        get { return m_informationText; }
    }

    #endregion

    #region Private members

    private Transform m_offset;
    private GameObject m_background;
    private GameObject m_button;
    private GameObject m_buttonTwo;
    private UILabel m_buttonText;
    private GameObject m_information;
    private GameObject m_mask;
    private UILabel m_informationText;
    private UISprite m_informationBackground;
    private const string BtnTwoStr = "ButtonTwo";
    /// <summary>
    /// Finishes by calling ApplyParameters, so parameters passed through SetParameters before
    /// loading take effect now.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_offset = rootGameObject.transform.FindChild("Anchor/Offset");
        m_background = m_offset.FindChild("Background").gameObject;
        m_button = m_offset.FindChild("ButtonOne").gameObject;
        m_buttonText = m_button.transform.FindChild("Text").GetComponent<UILabel>();
        m_information = m_offset.FindChild("InformationText").gameObject;
        m_mask = m_offset.FindChild("Mask").gameObject;
        m_informationText = m_information.transform.FindChild("Text").GetComponent<UILabel>();
        if (m_informationText != null)
            m_informationText.pivot = UIWidget.Pivot.TopLeft;
        m_informationBackground = m_information.transform.GetComponent<UISprite>();
        UIEventListener.Get(m_offset.FindChild("Close").gameObject).onClick += OnClick_Close;

        ApplyParameters();
    }

    protected override void OnStart()
    {
    }

    /// <summary>
    /// Stores the values and tries to apply them; before loading, ApplyParameters returns and they
    /// wait until OnUIResLoaded. isNeedClose is assigned immediately either way.
    /// </summary>
    public void SetParameters(string information,
        ButtonInformation buttonOne, ButtonInformation buttonTwo, int depth, MsgPriority setPriority = MsgPriority.Low,
        bool isNeedClose = true, bool isMask = true)
    {
        _information = information;
        _buttonOne = buttonOne;
        _buttonTwo = buttonTwo;
        _depth = depth;
        _setPriority = setPriority;
        _isMask = isMask;
        this.isNeedClose = isNeedClose;

        ApplyParameters();
    }

    /// <summary>
    /// Pending values; ApplyParameters clears the text and both buttons after use, so a repeat call
    /// without new parameters stops at the empty-text check.
    /// </summary>
    private string _information;
    private int _depth;
    private ButtonInformation _buttonOne;
    private ButtonInformation _buttonTwo;
    private MsgPriority _setPriority;
    private bool _isMask;
    private void ApplyParameters()
    {
        if (!hasLoaded)
            return;

        if (string.IsNullOrEmpty(this._information))
            return;

        // Equal priority replaces the current box; only a strictly lower one is dropped.
        if (currentMessageBoxPriority > _setPriority)
            return;

        currentMessageBoxPriority = _setPriority;

        // A depth of 0 keeps the panel's existing depth.
        if (_depth != 0)
            rootTransform.GetComponent<UIPanel>().depth = _depth;

        GameObject btn_two = m_offset.FindChild(BtnTwoStr).gameObject;
        btn_two.SetActive(_buttonTwo != null);

        UISprite sprite_background = m_background.transform.GetComponent<UISprite>();

        // Sizing the text and its background must come first, because the button positions and
        // outer box below are computed from it.
        SetInformation(_information);

        if (_buttonTwo != null)
        {
            // 更换物体名称  保持按钮统一性质
            m_buttonTwo = btn_two;
            m_buttonTwo.name = BtnTwoStr;

            Vector3 localPos = Vector3.zero;
            // With two buttons, x is -(background width / 2 - 80); for a background 434 wide,
            // button one sits at -137 and button two at +137. Both sit 35 below the bottom of the
            // text background.
            localPos.x = -(((int)m_informationBackground.width) / 2 - 80);
            localPos.y = (int)m_information.transform.localPosition.y - (int)m_informationBackground.height - 35;
            m_button.transform.localPosition = localPos;
            m_button.SetActive(true);

            // This branch reads _buttonOne without a null check, so a second button requires a
            // first one.
            m_buttonText.text = _buttonOne.buttonName;

            // Clears both the UIButton delegate list and the UIEventListener handler, so handlers
            // from an earlier message do not stack.
            m_button.transform.GetComponent<UIButton>().onClick.Clear();
            UIEventListener.Get(m_button).onClick = null;
            if (_buttonOne.buttonFunc != null)
            {
                EventDelegate.Add(this.m_button.transform.GetComponent<UIButton>().onClick,
                    _buttonOne.buttonFunc);
            }
            else if (_buttonOne.buttonDelegate != null)
            {
                UIEventListener.Get(m_button).onClick += _buttonOne.buttonDelegate;
            }

            // 按键一的关闭按键
            UIEventListener.Get(m_button).onClick += OnClick_Close;
            // Mirrors button one's x for button two.
            localPos.x = -localPos.x;
            m_buttonTwo.transform.localPosition = localPos;
            m_buttonTwo.transform.FindChild(("Text")).GetComponent<UILabel>().text = _buttonTwo.buttonName;

            this.m_buttonTwo.transform.GetComponent<UIButton>().onClick.Clear();
            UIEventListener.Get(m_buttonTwo).onClick = null;
            if (_buttonTwo.buttonFunc != null)
            {
                EventDelegate.Add(this.m_buttonTwo.transform.GetComponent<UIButton>().onClick,
                        _buttonTwo.buttonFunc);
            }
            else if (_buttonTwo.buttonDelegate != null)
            {
                UIEventListener.Get(m_buttonTwo).onClick += _buttonTwo.buttonDelegate;
            }

            // 按键二的关闭按键
            UIEventListener.Get(m_buttonTwo).onClick += OnClick_Close;
        }
        else
        {
            // 若存在上一次消息的点击事件则clear掉
            m_button.transform.GetComponent<UIButton>().onClick.Clear();
            UIEventListener.Get(m_button).onClick = null;
            if (_buttonOne != null)
            {
                m_button.SetActive(true);
                m_buttonText.text = _buttonOne.buttonName;
                if (_buttonOne.buttonFunc != null)
                {
                    EventDelegate.Add(m_button.transform.GetComponent<UIButton>().onClick,
                        _buttonOne.buttonFunc);
                }
                else if (_buttonOne.buttonDelegate != null)
                {
                    UIEventListener.Get(m_button).onClick += _buttonOne.buttonDelegate;
                }
                UIEventListener.Get(m_button).onClick += OnClick_Close;
            }
            else
            {
                //若按钮为none，则代表messagebox只关闭一个按钮，点击之后关闭整个panel
                m_buttonText.text = Singleton<TextManager>.Instance.GetTextConfirm();
                // No button info: the single button shows the confirm text and only closes the
                // box.
                UIEventListener.Get(m_button).onClick += OnClick_Close;
            }

            Vector3 localPos = Vector3.zero;
            if (_buttonOne != null)
            {
                localPos.x = 0;
                localPos.y = (int)m_information.transform.localPosition.y - (int)m_informationBackground.height - 35;
                m_button.SetActive(true);
                m_button.transform.localPosition = localPos;
            }
            else
            {
                // With no buttons, the lone button keeps the same height and the text is moved to
                // y -10.
                localPos.y = (int)m_information.transform.localPosition.y - 35 - (int)m_informationBackground.height;
                m_button.transform.localPosition = localPos;
                localPos.y = -10;
                m_informationText.transform.localPosition = localPos;
            }
        }
        if (!isNeedClose)
        {
            if (m_buttonTwo != null)
                m_buttonTwo.SetActive(false);
            if (m_button != null)
                m_button.SetActive(false);
        }
        // The outer box is the text background plus 10 wide and 125 high; a 434 by 80 background
        // gives 444 by 205, and the offset is then raised by half the height, 102.5.
        sprite_background.width = (int)m_informationBackground.width + 10;
        sprite_background.height = (int)m_informationBackground.height + 125;
        m_mask.SetActive(_isMask);
        m_offset.localPosition = new Vector3(0, (sprite_background.height) / 2f, 0);
        _buttonOne = _buttonTwo = null;
        _information = null;
    }
    /// <summary>
    /// Measures the text on the hidden TestText label and clamps the width to 350 to 400, so 500
    /// becomes 400 and the background 434. The height is the wrapped text plus 30, capped at the
    /// scaled screen height minus 10 and never below 80, so text 40 high gives 80.
    /// </summary>
    private void SetInformation(string mtext)
    {
        UILabel testLabel = m_information.transform.FindChild("TestText").GetComponent<UILabel>();
        testLabel.text = mtext;

        // 控制文本宽度
        m_informationText.width = Mathf.Clamp(testLabel.width, 350, 400);

        // 换行计算控件最后高度
        WordwrapUtil.WrappedUILabel(m_informationText, mtext);

        m_informationBackground.width = m_informationText.width + 34;
        int height = m_informationText.height + 30;
        int maxHeight = (int)(ScreenTool.height * Common.CommonHelper.UIHelps.activeScale - 10f);
        height = height > maxHeight ? maxHeight : height;
        m_informationBackground.height = height > 80 ? height : 80;
    }

    /// <summary>
    /// Passes false to CloseScene; clicks do nothing while isNeedClose is false.
    /// </summary>
    private void OnClick_Close(GameObject go)
    {
        if (isNeedClose)
        {
            UIManager.Instance.CloseScene(this, false);
        }
    }
    #endregion

    protected override void OnPreDestroy()
    {
        currentMessageBoxPriority = MsgPriority.Low;
    }
}
