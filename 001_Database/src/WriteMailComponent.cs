/*
 * A mail-writing tab: receiver, subject and body inputs, a friend list for picking the receiver,
 * an insert panel for faces and stock phrases, an HTML preview and a send button. Awake caches the
 * widgets and wires the handlers. InitComponent and UpdateComponent keep the friend-list highlight
 * in step with the receiver field through m_writeName. Sending runs the checks in order and sends
 * a U2GS_SendMail only when all of them pass; SendMailTip clears the form on success.
 * OnInputChange keeps m_chatContent, a list of text and face nodes, lined up with the body text so
 * that a damaged face token is removed whole.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Network;
using Network.Messages;
using Common;
using PelnoTra;
using Database;
public class WriteMailComponent : MonoBehaviour
{
    /// <summary>
    /// The highlighted friend row in the grid, or null when none is highlighted. The setter only
    /// stores the reference and changes no toggle or checkmark.
    /// </summary>
    private GameObject m_selectFriend = null;
    public GameObject selectFriend
    {
        set
        {
            m_selectFriend = value;
        }
    }

    private UIGrid m_writeMailGrid;
    private UIToggle m_writeMailToggle;
    private UIToggle m_firstFriend;
    private UIInput m_receiveName;
    private UIInput m_theme;
    private UIInput m_writeMailContent;
    private GameObject m_send;
    private GameObject m_Insert;
    private Transform m_insetTrans;
    private MailInsertPanel m_insertPanel;
    private GameObject m_insertCloserBut;
    private CNGUIHTML m_html;
    private GameObject m_preview;
    private Friend2InfoFormal m_selectFriendInfo;
    private FriendItemComponent friendItemComponent;
    EventDelegate WordsLimit;
    /// <summary>
    /// Read from config on every access, keyed by language, with 80 as the fallback. It serves both
    /// as the input's characterLimit and as the bound for inserts.
    /// </summary>
    private int m_maxWordCount { get { return Goods.GoodsValue.GetInt("mail_content_max_length_" + Localize.language, 80); } }
    private UIInput m_input;

    System.Random s_rand = new System.Random();

    /// <summary>
    /// Ordered text and face nodes whose display texts, joined together, are meant to equal
    /// m_input.value. OnInputChange keeps them aligned, and a successful send clears them.
    /// </summary>
    List<ChatNode> m_chatContent = new List<ChatNode>();

    void Awake()
    {
        friendItemComponent = gameObject.AddComponent<FriendItemComponent>();

        Transform anchorTran = NGUITools.FindChild(transform, "Anchor/Offset");
        Transform rightTran = NGUITools.FindChild(anchorTran, "Write_Mail/Content");
        m_writeMailGrid = NGUITools.FindChildComponent<UIGrid>(rightTran, "Left_List/Panel/Grid");
        m_writeMailToggle = NGUITools.FindChildComponent<UIToggle>(anchorTran, "MailButton/Write_Mail");


        Transform rTran = NGUITools.FindChild(rightTran, "Right_Content");
        m_Insert = rTran.Find("Insert_Button").gameObject;

        m_insertCloserBut = rightTran.Find("InsertPanel/Anchor/Close").gameObject;

        m_receiveName = NGUITools.FindChildComponent<UIInput>(rTran, "Describel/Name/Value");
        m_theme = NGUITools.FindChildComponent<UIInput>(rTran, "Describel/Theme/Value");
        m_writeMailContent = NGUITools.FindChildComponent<UIInput>(rTran, "Mail_Content/Input");
        // m_input is the same widget as the body input. The node-model code and the post-send
        // reset work through this alias.
        m_input = m_writeMailContent;
        // Submitting the body deselects the field through OnEditSubmit.
        m_writeMailContent.onSubmit.Add(new EventDelegate(this.OnEditSubmit));
        m_writeMailContent.onChange.Add(new EventDelegate(this.OnInputChange));
        m_send = rTran.Find("Send_Button").gameObject;

        
        m_insetTrans = rightTran.Find("InsertPanel");
        m_insertPanel = UnityUtils.RequireComponent<MailInsertPanel>(m_insetTrans.gameObject);
        m_insertPanel.voidDelegateFace = InsertFace;
        m_insertPanel.voidDelegateUseful = OnPickUseful;

        m_html = rTran.FindChild("PreView/Html/Text").GetComponent<CNGUIHTML>();
        m_preview = rTran.FindChild("PreView").gameObject;
        // The preview starts hidden and is only shown by the preview button.
        m_preview.SetActive(false);

        Transform preTran = rTran.FindChild("PreViewBtn");
        if (preTran != null)
        {
            // Rebuilds the preview each time from the current body text and draws it with its
            // faces.
            UIEventListener.Get(preTran.gameObject).onClick = (GameObject o) =>
                {
                    if (m_preview != null)
                    {
                        m_preview.SetActive(true);
                    }

                    if (m_html != null)
                    {
                        // Each child is unparented before Destroy because Destroy is deferred to
                        // the end of the frame. Without that step, childCount would stay above
                        // zero and the loop would never end.
                        while (m_html.transform.childCount > 0)
                        {
                            Transform childT = m_html.transform.GetChild(0);
                            childT.parent = null;
                            Object.Destroy(childT.gameObject);
                        }

                        List<ChatNode> msg = HTMLUtilities.ParseFaceInTextNode(HTMLUtilities.ParseContent(m_writeMailContent.value));
                        HTMLUtilities.Draw(m_html.transform, msg, m_html.maxLineWidth, 0f, null, false, false, "5f3e21", true);

                        // Nodes are released after drawing, and the list is not kept.
                        for (int i = 0; i < msg.Count; i++)
                            msg[i].Release();

                        msg.Clear();
                    }
                };
        }

        Transform bgTran = rTran.FindChild("PreView/Bg");
        if (bgTran != null)
        {
            UIEventListener.Get(bgTran.gameObject).onClick = (GameObject o) =>
                {
                    if (m_preview != null)
                    {
                        m_preview.SetActive(false);
                    }
                };
        }

        WordsLimit = new EventDelegate(OnWriteMaillWordsLimit);

        // The send, insert and close-insert handlers and the empty WordsLimit submit delegate are
        // wired only when the send button and the insert close button were both found. m_Insert
        // itself is not checked.
        if (m_send != null && m_insertCloserBut != null)
        {
            UIEventListener.Get(m_send.gameObject).onClick += OnClick_SendButton;
            UIEventListener.Get(m_Insert.gameObject).onClick += this.OnClick_InsertButton;
            UIEventListener.Get(m_insertCloserBut.gameObject).onClick += this.OnClick_CloseInsert;

            m_receiveName.onSubmit.Add(WordsLimit);
            m_theme.onSubmit.Add(WordsLimit);
            m_writeMailContent.onSubmit.Add(WordsLimit);
        }

        if (m_writeMailContent != null)
        {
            // The body's character limit comes from the config value above.
            m_writeMailContent.characterLimit = m_maxWordCount;
            m_writeMailContent.transform.FindChild("Label").GetComponent<UILabel>().maxLineCount = 0;//不限制多行
        }
            
        
    }

    void OnWriteMaillWordsLimit()
    {
    }

    private string m_writeName = string.Empty;

    /// <summary>
    /// Puts m_writeName back into the receiver field, asks FriendsManager for the friend list, and
    /// tries to highlight that friend. If the grid has no row with that name yet, the lookup fails
    /// and any selection is cleared.
    /// </summary>
    public void InitComponent()
    {
        //发邮件处理
        m_receiveName.value = m_writeName;
        Singleton<FriendsManager>.Instance.RequestAllFriend();
        SetSelectFriend(m_writeName);
    }


    //寻找好友，选中，刷新
    public GameObject SetSelectFriend(string writeMailName)
    {
        GameObject retTrans = null;
        m_writeName = writeMailName;

        if (!string.IsNullOrEmpty(writeMailName))
        {
            Transform childTrans = m_writeMailGrid.transform.FindChild(writeMailName);

            if (childTrans != null)
            {
                if (m_selectFriend == null || (m_selectFriend != null && !m_selectFriend.name.Equals(writeMailName)))
                {
                    childTrans.GetComponent<UIToggle>().value = true;
                    NGUITools.FindChild(childTrans, "Checkmark").gameObject.SetActive(true);
                    retTrans = childTrans.gameObject;
                    m_selectFriend = retTrans;
                }
            }
            else
            {
                UnSelectFriend();
            }
        }

        return retTrans;
    }


    /// <summary>
    /// Unchecks the toggle, hides the checkmark and drops the reference. Does nothing when no row
    /// is selected.
    /// </summary>
    private void UnSelectFriend()
    {
        if (m_selectFriend != null)
        {
            m_selectFriend.transform.GetComponent<UIToggle>().value = false;
            NGUITools.FindChild(m_selectFriend.transform, "Checkmark").gameObject.SetActive(false);
            m_selectFriend = null;
        }
    }

    /// <summary>
    /// Re-syncs the selection only when the typed receiver differs from the last known name, so
    /// unchanged text costs nothing.
    /// </summary>
    public void UpdateComponent()
    {
        if (m_receiveName.value != m_writeName)
            SetSelectFriend(m_receiveName.value);
    }

    /// <summary>
    /// Creates one row per friend, each calling OnClick_Friend on click, then asks the grid to
    /// reposition. Does nothing if the friend data is null. SetSelectFriend finds rows by name, so
    /// rows are expected to carry the friend's name.
    /// </summary>
    public void InitFriend()
    {
        if (Singleton<FriendsManager>.Instance.friendListInfo != null
            && Singleton<FriendsManager>.Instance.friendListInfo.m_listInfo != null)
        {
            for (int i = 0; i < Singleton<FriendsManager>.Instance.friendListInfo.m_listInfo.Count; i++)
            {
                friendItemComponent.CreatFriendItem("UI/Panel/MailPanel/Friend_Item",
                    Singleton<FriendsManager>.Instance.friendListInfo.m_listInfo[i], m_writeMailGrid, OnClick_Friend);
            }

            m_writeMailGrid.repositionNow = true;
        }

    }

    /// <summary>
    /// Also setting m_writeName means UpdateComponent sees no mismatch and does not redo the
    /// lookup.
    /// </summary>
    public void OnClick_Friend(GameObject go)
    {

        m_selectFriend = go;
        m_selectFriendInfo = Singleton<FriendsManager>.Instance.GetFriendInfo(go.name);
        m_receiveName.value = go.name;
        m_writeName = go.name;
        NGUITools.FindChild(go.transform, "Checkmark").gameObject.SetActive(true);
    }


    /// <summary>
    /// Toggles the insert panel between shown and hidden.
    /// </summary>
    private void OnClick_InsertButton(GameObject go)
    {
        if (m_insetTrans.gameObject.activeInHierarchy)
        {
            m_insetTrans.gameObject.SetActive(false);
        }
        else
        {
            m_insetTrans.gameObject.SetActive(true);
        }
    }

    private void OnClick_CloseInsert(GameObject go)
    {
        m_insetTrans.gameObject.SetActive(false);
    }
    private void OnClick_SendButton(GameObject go)
    {
        // If OpCdHandle reports failure for the SendMail operation code (5.0f is passed as the
        // cooldown), nothing else runs.
        if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.SendMail, true, 5.0f))
            return;

        // The checks run in order: empty receiver, sending to oneself, empty body. The first one
        // that fails shows a prompt and stops the send.
        if (m_receiveName.value == string.Empty)
        {
            ButtonInformation button = new ButtonInformation();
            button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            button.buttonFunc = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.E_7), button, null, 0, MsgPriority.Low, true, true);
        }
        else if (m_receiveName.value == LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mail_sendToMyself), null, null, 0, MsgPriority.Low, true, true);
        }
        else if (m_writeMailContent.value == string.Empty)
        {
            ButtonInformation button = new ButtonInformation();
            button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            button.buttonFunc = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.F_7), button, null, 0, MsgPriority.Low, true, true);
        }
        else
        {
            // If filtering changed either text, the fields are replaced with the filtered text, a
            // warning is shown and the send stops. Pressing send again sends the text, as long as
            // filtering it a second time leaves it unchanged.
            string writeTheme = Cfgoffstringingame.ReplaceKeyWords(m_theme.value);
            string writeMail = Cfgoffstringingame.ReplaceKeyWords(m_writeMailContent.value);

            //将敏感词替换为*内容
            if (writeTheme != m_theme.value || writeMail != m_writeMailContent.value)
            {
                m_theme.value = writeTheme;
                m_writeMailContent.value = writeMail;

                ButtonInformation button = new ButtonInformation();
                button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                button.buttonFunc = null;
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.sensitiveWord), button, null, 0, MsgPriority.Low, true, true);
                return;
            }

            // A blacklisted receiver gets a tip, and no message is sent.
            if (!IsBlockFriend(m_receiveName.value))
            {
                U2GS_SendMail sendMail = new U2GS_SendMail();
                sendMail.m_toRoleName = m_receiveName.value;
                sendMail.m_mailTitle = writeTheme;
                sendMail.m_mailContent = writeMail;
                Networker.Instance.SendMessage(sendMail);
                // Clears only the body and its node model. Subject and receiver stay until
                // SendMailTip reports success.
                m_input.value = "";
                m_chatContent.Clear();
            }
            else
            {
                ButtonInformation button = new ButtonInformation();
                button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                button.buttonFunc = null;
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mail_sendTip), button, null, 0, MsgPriority.Low, true, true);
            }
        }
    }

    /// <summary>
    /// True when FriendsManager has a blacklist entry for the name.
    /// </summary>
    private bool IsBlockFriend(string name)
    {
        if (Singleton<FriendsManager>.Instance.GetBlackInfo(name) != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only success is handled; on failure this method shows nothing and keeps the form.
    /// </summary>
    public void SendMailTip(bool isSuceess, string senderName)
    {
        ButtonInformation button = new ButtonInformation();
        button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        button.buttonFunc = null;

        if (isSuceess)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.G_7), button, null, 0, MsgPriority.Low, true, true);
            ClearContent();
        }
    }


    /// <summary>
    /// m_writeName is not cleared here. On the next UpdateComponent the empty receiver differs from
    /// it, so SetSelectFriend("") runs and sets m_writeName to empty.
    /// </summary>
    private void ClearContent()
    {
        m_theme.value = string.Empty;
        m_receiveName.value = string.Empty;
        m_writeMailContent.value = string.Empty;

        if (m_selectFriend != null)
        {
            UnSelectFriend();
        }

        m_selectFriendInfo = null;
    }
        


    /// <summary>
    /// The room check uses the length of the sprite name, while the text that is appended is the
    /// face node's transfer text.
    /// </summary>
    private void InsertFace(GameObject go)
    {
        UISprite sprite = go.GetComponent<UISprite>();
        if (IsCanInsertToContent(sprite.spriteName.Length))
        {
            List<ChatNode> list = new List<ChatNode>();
            HTMLUtilities.TFace param = (HTMLUtilities.TFace)go.GetComponent<UIEventListener>().parameter;
            ChatNode faceNode = Singleton<ChatManager>.Instance.GetFramesImage(param);
            list.Add(faceNode);


            m_writeMailContent.value += GetTransferContent(list);

        }
        
    }

    /// <summary>
    /// Strict less-than. With a limit of 80 and 70 characters already typed, a 10-character insert
    /// is refused (80 is not less than 80) and a 9-character insert is allowed.
    /// </summary>
    bool IsCanInsertToContent(int insertCount)
    {
        if (m_writeMailContent.value.Length + insertCount < m_maxWordCount)
            return true;
        
        return false;
    }

    /// <summary>
    /// Appends the phrase label's text when it fits.
    /// </summary>
    private void OnPickUseful(GameObject go)
    {
        string content = go.GetComponentInChildren<UILabel>().text;
        if (IsCanInsertToContent(content.Length))
        {
            m_writeMailContent.value += content;
        }
    }

    public string GetWriteContent()
    {
        return m_writeMailContent.value;
    }

    /// <summary>
    /// Sets both values so UpdateComponent finds no mismatch. The grid selection is not touched
    /// here.
    /// </summary>
    public void SetWriteName(string name)
    {
        m_writeName = name;
        m_receiveName.value = name;
    }

    public string GetWriteName()
    {
        return m_writeName;
    }


    #region 屏蔽输入框提交
    private void OnEditSubmit()
    {
        m_input.isSelected = false;
    }
    #endregion

    #region 私聊输入框
    /// <summary>
    /// Walks the nodes with a cursor, start, into the new text and finds where each node's span
    /// ends: at its own text for a face found at the cursor, at the end of the text for the last
    /// node, or else where the next node's text appears. The first span whose length no longer
    /// matches is repaired, and the text is rebuilt from the nodes. Any exception is swallowed,
    /// leaving the model as it was.
    /// </summary>
    private void OnInputChange()
    {
        try
        {
            bool change = false;
            if (m_chatContent.Count == 0)
            {
                if (m_input.value.Length > 0)
                {
                    ChatNode txtNode = Singleton<ChatManager>.Instance.GetTextNode(m_input.value);
                    m_chatContent.Add(txtNode);
                }
            }
            else
            {
                if (m_input.value.Length == 0)
                {
                    m_chatContent.Clear();
                }
                else
                {
                    string str = m_input.value;
                    int start = 0;
                    int index = 0;
                    int findcontentlength = 0;
                    for (int i = 0; i < m_chatContent.Count; i++)
                    {
                        ChatNode node = m_chatContent[i];
                        ChatNode nextNode = (i + 1) < m_chatContent.Count ? m_chatContent[i + 1] : null;
                        string content = node.GetDisplayText();
                        // Example: if a face displays as the three characters [1], the body
                        // "ab[1]" has nodes [text ab, face]. Deleting the last character leaves
                        // "ab[1". The text node finds no [1] after index 1 and keeps its span. The
                        // face is not found at start 2, and the span to the end is only 2 long, so
                        // IndexOf fails, the face is removed, and the body is reset to "ab".
                        if (node.m_type != NodeType.T_Normal && start + content.Length <= str.Length && str.Substring(start, content.Length) == content)
                        {
                            findcontentlength = start + content.Length;
                        }
                        else if (null == nextNode || ((start + 1) >= str.Length))
                        {
                            findcontentlength = str.Length;
                        }
                        else
                        {
                            findcontentlength = str.IndexOf(nextNode.GetDisplayText(), start + 1);
                        }
                        if (findcontentlength >= 0)
                        {
                            if ((findcontentlength - start) != content.Length)
                            {
                                // For a text node, its text becomes the new span, and an empty
                                // span removes the node.
                                if (node.m_type == NodeType.T_Normal)
                                {
                                    node.m_param1 = str.Substring(start, findcontentlength - start);
                                    if (node.m_param1.Length == 0)
                                        m_chatContent.Remove(node);
                                    start = findcontentlength;
                                    change = true;
                                    break;
                                }
                                else
                                {
                                    index = str.IndexOf(content, start);
                                    if (index < 0)
                                    {
                                        m_chatContent.Remove(node);
                                        change = true;
                                        break;
                                    }
                                    else
                                    {
                                        // The face text is still present but has stray text beside
                                        // it, so a new text node is inserted before or after the
                                        // face to hold those characters.
                                        ChatNode txtNode = Singleton<ChatManager>.Instance.GetTextNode("");
                                        if (index > start)
                                        {
                                            txtNode.m_param1 = str.Substring(start, index - start);
                                            m_chatContent.Insert(i, txtNode);
                                        }
                                        else if ((findcontentlength - index - content.Length) > 0)
                                        {
                                            txtNode.m_param1 = str.Substring(index + content.Length, findcontentlength - index - content.Length);
                                            m_chatContent.Insert(i + 1, txtNode);
                                        }
                                        change = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (node.m_type == NodeType.T_Normal)
                                {
                                    node.m_param1 = str.Substring(start, findcontentlength - start);
                                }
                            }
                        }

                        // The cursor moves by the node's previous display length. The loop stops
                        // at the first repair, so later nodes are realigned on following changes.
                        start += content.Length;
                    }
                    //append txt.
                    if (!change && start < str.Length)
                    {
                        int count = m_chatContent.Count - 1;
                        if (m_chatContent[count].m_type != NodeType.T_Normal)
                        {
                            ChatNode txtNode = Singleton<ChatManager>.Instance.GetTextNode(str.Substring(start));
                            m_chatContent.Add(txtNode);
                        }
                    }
                }
            }
            if (change)
            {
                ResetInputValue();
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Joins the nodes' display texts and writes the result back into the input, so the field
    /// matches the repaired model.
    /// </summary>
    private void ResetInputValue()
    {
        StringBuilder builder = Common.StringUtils.newStringBuilder;
        for (int n = 0; n < m_chatContent.Count; n++)
        {
            builder.Append(m_chatContent[n].GetDisplayText());
        }
        m_input.value = builder.ToString();
    }

    #endregion

    /// <summary>
    /// Joins the nodes' transfer texts; this form, not the display text, is what gets appended to
    /// the body.
    /// </summary>
    private string GetTransferContent(List<ChatNode> msg)
    {
        string ret = "";
        for (int i = 0; i < msg.Count; i++)
        {
            ret += msg[i].GetTransferText();
        }
        return ret;
    }
}
