/*
 * Shows a confirmation dialog with OK, Cancel, close and a toggle, and passes the toggle's state
 * to caller callbacks. Open finds or loads the panel and hands all callbacks and texts to Init,
 * which caches them and writes them to the labels only once the UI has loaded. OnUIResLoaded
 * replays Init with the cached values, so texts passed before loading still appear. OK and Cancel
 * call their callback with the toggle value and then close; the close button closes with no
 * callback, and each toggle change calls the switch callback.
 */
using UnityEngine;
using Common;
using Locale;

public class ConfirmWithCheckPanel : UIScene
{
	/// <summary>
	/// Callbacks get the toggle state; the default lets callers invoke them without an argument.
	/// </summary>
	public delegate void Func(bool check = false);

    private Func m_okFun = null;
    private Func m_cancelFun = null;
	private Func m_switchFun = null;

    private Transform m_offset;
    private GameObject m_close;
    private UILabel m_content;
    private UILabel m_title;
    private UIToggle m_toggle;
	private UILabel m_tip;

    private GameObject m_okBtnObj;
    private UILabel m_okBtnText;
    private GameObject m_cancelBtnObj;
    private UILabel m_cancelBtnText;
    
    private string m_contentText = "";
    private string m_titleText = "";
    private string m_okBtn = "";
    private string m_cancelBtn = "";
	private string m_tipText = "";

	private bool m_setData = false;

    public static ConfirmWithCheckPanel Open(string content, Func switchFun = null, Func okFun = null, Func cancelFun = null, string title = null, string okBtn = null, string cancelBtn = null, string switchTxt = null)
    {
        // A null content opens nothing and returns null.
        if (content == null)
            return null;
        ConfirmWithCheckPanel confirmPanel = UIManager.Instance.FindUISceneByType<ConfirmWithCheckPanel>();
        if (confirmPanel == null)
        {
            confirmPanel = UIManager.Instance.OpenScene<ConfirmWithCheckPanel>("UI/Panel/PlayerInfoPanel/ConfirmWithCheckPanel");
        }
        else
        {
            confirmPanel.gameObject.SetActive(true);
        }

        confirmPanel.Init(okFun, cancelFun, switchFun, content, title, okBtn, cancelBtn, switchTxt);
        return confirmPanel;
    }

	public static void Close()
    {
        ConfirmWithCheckPanel confirmPanel = UIManager.Instance.FindUISceneByType<ConfirmWithCheckPanel>();
        if (confirmPanel != null)
        {
            UIManager.Instance.CloseScene(confirmPanel);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        m_offset = _rootTransform.FindChild("Anchor/Offset");
        m_close = m_offset.Find("Close").gameObject;
        m_title = m_offset.Find("Title").GetComponent<UILabel>();
        m_content = m_offset.Find("Text").GetComponent<UILabel>();
        m_toggle = m_offset.Find("Switch").GetComponent<UIToggle>();
		m_tip = m_offset.Find("Tip").GetComponent<UILabel>();

        m_okBtnText = m_offset.Find("OK/Text").GetComponent<UILabel>();
        m_cancelBtnText = m_offset.Find("Cancel/Text").GetComponent<UILabel>();
        m_okBtnObj = m_offset.Find("OK").gameObject;
        m_cancelBtnObj = m_offset.Find("Cancel").gameObject;

		// Applies the values cached by an Init call made before the labels were bound.
		Init(m_okFun, m_cancelFun, m_switchFun, m_contentText, m_titleText, m_okBtn, m_cancelBtn, m_tipText);
    }

    protected override void OnStart()
    {
        base.OnStart();
        m_toggle.onChange.Add(new EventDelegate(OnToggleChange));
        // Handlers are assigned with =, replacing any earlier click handler on these objects.
        UIEventListener.Get(m_okBtnObj).onClick = OnClick_OK;
        UIEventListener.Get(m_cancelBtnObj).onClick = OnClick_Cancel;
        UIEventListener.Get(m_close).onClick = OnClick_Close;
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

	private void Init(Func okFun, Func cancelFun, Func switchFun, string content, string title, string okBtn, string cancelBtn, string switchTxt)
    {
        m_okFun = okFun;
        m_cancelFun = cancelFun;
		m_switchFun = switchFun;
		m_contentText = content;
        m_titleText = title;
        m_okBtn = okBtn;
        m_cancelBtn = cancelBtn;
		m_tipText = switchTxt;

        // Before loading or after closing, only the cached values are updated.
        if (!hasLoaded || hasClosed)
            return;

        m_content.text = m_contentText;
        // A null or empty title, button text or tip leaves the prefab's label text as it is; the
        // content is always written.
        if (!string.IsNullOrEmpty(m_titleText))
        {
            m_title.text = m_titleText;
        }
        if (!string.IsNullOrEmpty(m_okBtn))
        {
            m_okBtnText.text = m_okBtn;
        }
        if (!string.IsNullOrEmpty(m_cancelBtn))
        {
            m_cancelBtnText.text = m_cancelBtn;
        }
		if (!string.IsNullOrEmpty(m_tipText))
		{
			m_tip.text = m_tipText;
		}
    }

    private void OnClick_Close(GameObject go)
    {
        Close();
    }

    private void OnClick_OK(GameObject go)
    {
        if (m_okFun != null)
            m_okFun(m_toggle.value);
        Close();
    }

    private void OnClick_Cancel(GameObject go)
    {
        if (m_cancelFun != null)
            m_cancelFun(m_toggle.value);
        Close();
    }

	private void OnToggleChange()
	{
 		if (m_switchFun != null)
            m_switchFun(m_toggle.value);
	}
}
