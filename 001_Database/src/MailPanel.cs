/*
 * Drives the mail window: when its UI resources load, it clears the new-mail flag and prompt on
 * the shared MailPanelLogic singleton, fetches the receive and write components from the root
 * object, and wires click handlers to child controls found by fixed paths. It then opens on the
 * receive tab, fills the localized label texts and sorts the shared mail list. Each frame it
 * forwards its update to the receive component. The tab handlers set the page title and initialize
 * the matching component, and the reply handler switches to the write tab when the selected mail
 * has a sender.
 */
using Common;
using Network;
using Network.Messages;
using Locale;
using UnityEngine;

public class MailPanel : UIScene
{
    GameObject m_closeButton;
    UIToggle m_getMailToggle;
    UIButton m_getMailBut;
    UIToggle m_writeMailToggle;
    GetMailComponent m_getMailComponent;
    WriteMailComponent m_writeMailComponent;
    GameObject m_reply;
    UILabel pageLabel;

    public UIToggle writeMailToggle
    {
        get
        {
            return m_writeMailToggle;
        }
    }
    public UIToggle getMailToggle
    {
        get
        {
            return m_getMailToggle;
        }
    }

    public GetMailComponent getMailComponent
    {
        get
        {
            return m_getMailComponent;
        }
    }

    public WriteMailComponent writeMailComponent
    {
        get
        {
            return m_writeMailComponent;
        }
    }

    /// <summary>
    /// 打开部件面板
    /// </summary>
    protected override void OnUIResLoaded()
    {
        // MailPanelLogic.UpdateRedPoint returns this flag, so it is cleared before the email red
        // point is marked as changed; a refresh that reads it then sees no new mail.
        MailPanelLogic.Instance.m_isNew = false;
        RedPointManager.Instance.MarkRedPointChange(RedPointType.Email);
        MailPanelLogic.Instance.DealMailIcon(false);
        MainPrompt.SetPrompt(TMenuType.Mail, false);
        // Both components must be set here, before OpenWithGetMail below and before OnUpdate,
        // which calls m_getMailComponent every frame.
        m_getMailComponent = UnityUtils.RequireComponent<GetMailComponent>(this.rootGameObject);
        m_writeMailComponent = UnityUtils.RequireComponent<WriteMailComponent>(this.rootGameObject);

        //Control button
        Transform offsetTransform = NGUITools.FindChild(this.rootTransform, "Anchor/Offset");
        Transform m_panelMenu = NGUITools.FindChild(offsetTransform, "MailButton");
        m_reply = offsetTransform.Find("Get_Mail/Content/Right_Content/Reply_Button").gameObject;
        m_closeButton = offsetTransform.Find("Close_Button").gameObject;
        m_writeMailToggle = NGUITools.FindChildComponent<UIToggle>(m_panelMenu, "Write_Mail");
        if (m_writeMailToggle != null)
        {
            // Assigned with = rather than +=, so it replaces whatever click delegate that object's
            // listener already holds.
            UIEventListener.Get(m_writeMailToggle.gameObject).onClick = ClickWriteBtn;
        }
        m_getMailBut = NGUITools.FindChildComponent<UIButton>(m_panelMenu, "Get_Mail");
        // The same "Get_Mail" child supplies both the button used for its click handler and the
        // toggle exposed through getMailToggle.
        m_getMailToggle = NGUITools.FindChildComponent<UIToggle>(m_panelMenu, "Get_Mail");
        pageLabel = offsetTransform.Find("typeName").GetComponent<UILabel>();
        // The close, reply and get-mail handlers are all attached only when both the close and
        // reply objects were found.
        if (m_closeButton != null && m_reply != null)
        {
            UIEventListener.Get(m_closeButton.gameObject).onClick += this.OnClick_CloseButton;
            UIEventListener.Get(m_reply.gameObject).onClick += this.OnClick_ReplyButton;
            UIEventListener.Get(m_getMailBut.gameObject).onClick += OnClick_GetMailButton;
        }
        // Opening on the receive tab runs before the labels are filled and before the list is
        // sorted.
        OpenWithGetMail();

        FillArtFontLabel();
        
        // The sort puts unread mail first, then read mail with attachments, with newer send times
        // first inside each group.
        MailPanelLogic.Instance.SortMailInfo();
    }

    /// <summary>
    /// Looks up each localized string and writes it into a label under a fixed child path; the
    /// "All" filter label and the show-button count label both get TextDef.K_7.
    /// </summary>
    private void FillArtFontLabel()
    {
        Transform m_offsetTransform = NGUITools.FindChild(this.rootTransform, "Anchor/Offset");
        NGUITools.FindChildComponent<UILabel>(m_offsetTransform.transform, "BG/Title").text = TextManager.GetText_S(TextDef.A_7);
        NGUITools.FindChildComponent<UILabel>(m_offsetTransform.transform, "MailButton/Get_Mail/Checkmark/Label").text = TextManager.GetText_S(TextDef.mail_receiveMail_show);
        NGUITools.FindChildComponent<UILabel>(m_offsetTransform.transform, "MailButton/Write_Mail/Checkmark/Label").text = TextManager.GetText_S(TextDef.mail_sendMail_show);

        Transform contentTransform = NGUITools.FindChild(m_offsetTransform, "Get_Mail/Content");
        Transform leftPanelTransform = NGUITools.FindChild(contentTransform, "Left_List/Pop_Panel");
        Transform rightPanelTransform = NGUITools.FindChild(contentTransform, "Right_Content");
        NGUITools.FindChildComponent<UILabel>(leftPanelTransform, "Show_Button/Num/Value").text = TextManager.GetText_S(TextDef.K_7);
        NGUITools.FindChildComponent<UILabel>(leftPanelTransform, "Show_Select/All/Label").text = TextManager.GetText_S(TextDef.K_7);
        NGUITools.FindChildComponent<UILabel>(leftPanelTransform, "Show_Select/System/Label").text = TextManager.GetText_S(TextDef.L_7);
        NGUITools.FindChildComponent<UILabel>(leftPanelTransform, "Show_Select/Player/Label").text = TextManager.GetText_S(TextDef.M_7);
        NGUITools.FindChildComponent<UILabel>(rightPanelTransform, "Mail_Content/Goods/Delete_Button/Label").text = TextManager.GetText_S(TextDef.mail_delete_show);
        NGUITools.FindChildComponent<UILabel>(rightPanelTransform, "DeleteAll_Button/Label").text = TextManager.GetText_S(TextDef.mail_deleteAllRead_show);
        NGUITools.FindChildComponent<UILabel>(rightPanelTransform, "Reply_Button/Label").text = TextManager.GetText_S(TextDef.mail_reply_show);
        Transform writeMailTransform = NGUITools.FindChild(m_offsetTransform, "Write_Mail/Content/Right_Content");
        NGUITools.FindChildComponent<UILabel>(writeMailTransform, "Insert_Button/Label").text = TextManager.GetText_S(TextDef.mail_insert_show);
        NGUITools.FindChildComponent<UILabel>(writeMailTransform, "Send_Button/Label").text = TextManager.GetText_S(TextDef.mail_send_show);
    }

    void OnClick_CloseButton(GameObject go)
    {
    }

    public override void OnUpdate()
    {
        // Runs every frame and relies on m_getMailComponent having been set in OnUIResLoaded.
        m_getMailComponent.UpdateComponent();
    }

    void CloseMailPanel()
    {
        UIManager.Instance.CloseScene(this, true);
    }

    public void OpenWriteWithName(string name)
    {
    }
    public void OpenWithGetMail()
    {
        // Marks the receive toggle as the one active at start, then initializes only the receive
        // component; the write component is initialized only when its tab is clicked.
        m_getMailToggle.startsActive = true;
        InitComponent();
    }

    public void InitComponent()
    {
        m_getMailComponent.InitComponent();
    }

    void OnClick_GetMailButton(GameObject go)
    {
        // The page title follows the chosen tab: the receive title here and the send title in
        // ClickWriteBtn.
        pageLabel.text = TextManager.GetText_S(TextDef.mail_receiveMail_show);
        getMailComponent.FromGet();
    }

    void ClickWriteBtn(GameObject obj)
    {
        pageLabel.text = TextManager.GetText_S(TextDef.mail_sendMail_show);
        m_writeMailComponent.InitComponent();
    }

    void OnClick_ReplyButton(GameObject go)
    {
        // The selected mail comes from the receive component; without a selection, or when the
        // sender name is null or empty, the click does nothing.
        MailInfoEx mailInfoEx = m_getMailComponent.selecetMailInfo;

        if (mailInfoEx != null && !string.IsNullOrEmpty(mailInfoEx.m_mailInfo.m_senderName))
        {
            // Switching to the write tab is done by setting the toggle's value, not by calling
            // ClickWriteBtn.
            writeMailToggle.value = true;
        }
    }
}
