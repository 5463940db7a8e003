/*
 * Runs the chat window. It shows chat and system messages from ChatManager in a scrolling list,
 * and it builds outgoing messages from the input box. Incoming messages are drawn into a ring of
 * 20 reusable row nodes. When a system message lands on a slot holding a player row, or the
 * reverse, the row is swapped with a parked one from m_ItemList or m_SysList, and per-channel head
 * and tail positions plus top and bottom y offsets record which part of the history is on screen.
 * OnUpdate polls ChatManager once a second for messages after m_lastMsgKey, and OnDrag loads one
 * more message above or below when the list is dragged near an end. The message being typed is
 * kept as ChatNode pieces in m_chatContent, which OnInputChange keeps in step with the raw input
 * text and SendToServer checks against cooldown, level, length and laba rules before handing it to
 * ChatManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Network.Messages;
using Locale;
using Common;
using GameLogic;
using Network;
using PelnoTra;
using Database;

/***
 *   聊天及消息通知窗口
 * 
 ***/
public class ChatPanel : UIScene
{
    /// <summary>
    /// Player-row nodes parked outside the visible ring. It starts empty and gains a node each time
    /// a system message takes over a slot that held a player row, so ShowMessage can take one back
    /// later.
    /// </summary>
    List<Transform> m_ItemList;
    /// <summary>
    /// System-row nodes parked outside the ring. InitData fills it with MaxInitNode clones of
    /// m_systemClone, and ShowMessage moves nodes between it and m_ShowList.
    /// </summary>
    List<Transform> m_SysList;
    /// <summary>
    /// Ring of MaxInitNode visible row slots, all player rows at first. ShowMessage tells which
    /// kind a slot holds only by whether its name contains "Node" or "Sys".
    /// </summary>
    Transform[] m_ShowList;

    const int MaxInitNode = 20;
    /// <summary>
    /// Cursor into m_ShowList for the slot the next ShowMessage writes. It wraps around at both
    /// ends.
    /// </summary>
    int m_curShowIndex = 0;
    /// <summary>
    /// Vertical space each slot takes in the list, indexed like m_ShowList. When a slot is reused,
    /// its old value is read first so the offsets can give that space back.
    /// </summary>
    float[] m_ShowHeight;
    private CNGUIHTML m_html;
    UIInput m_input;

    /// <summary>
    /// Y of the top edge of the topmost row. A row added above is placed here after the offset has
    /// grown by that row's height.
    /// </summary>
    float m_htmlOffsetY_Up;
    /// <summary>
    /// Y at which the next row added below is placed. It drops by each appended row's height, for
    /// example from 0 to -110 after a 60-high player row with its 50 gap.
    /// </summary>
    float m_htmlOffsetY_Down;

    /// <summary>
    /// Per-channel window of ChatManager message positions, indexed by the channel value. Tail
    /// minus head never exceeds MaxInitNode, and OnDrag asks for tail+1 and head-1 to extend the
    /// window.
    /// </summary>
    int[] m_channelHeadIndex;
    int[] m_channelTailIndex;

    float[] m_dragAmounts;
    
    UIDragScrollView m_dragScrollView;

    /// <summary>
    /// Pieces of the message being typed, in input order. ResetInputValue rebuilds the input text
    /// by joining their display texts.
    /// </summary>
    public List<ChatNode> m_chatContent = new List<ChatNode>();
    ulong m_receiverID = 0;
    ulong m_receiverCode = 0;
    string m_receiverName = string.Empty;
    /// <summary>
    /// Direction of the previous ShowMessage call, true for appending below. A change of direction
    /// shifts m_curShowIndex by one before the next write.
    /// </summary>
    bool preDir = true;
    float m_chatCD = 25f;    //变量，点击发送后进行倒计时

    public int[] KChannelsLabelTextID = new int[] { 14448, 13289, 13733, 6890, 2070, 8206, 5333 };

    private const string KCmdFlag = "$cmd";
    /// <summary>
    /// The defaults on these limit fields are replaced from Cfgglobalsetup by InitLimitSetting.
    /// </summary>
    public int m_worldChnLevelLimit = 15;
    int KMaxInsertItems = 3;        //表情等物品
    int KMaxChar = 50;              //一次能说的最大字数
    int KMaxMsg = 50;               //队列能存储的最大消息数
    int KMaxHistoryMsg = 5;         //历史消息数  

    //ui
    private static ChatChannel m_channel = ChatChannel.WORLD;

    /// <summary>
    /// Laba settings: item id, price read from horn_diamond, minimum level, daily uses for non-VIP
    /// players and the character limit. All of them are reloaded by InitLimitSetting.
    /// </summary>
    int m_labaItemID = 0;
    int m_labaItemPrice = 0;
    int m_labaMinLv = 30;
    int m_labaUseTimeLimit = 3;
    int m_labaWorldLimit = 20;
    /// <summary>
    /// Time.time of the last too-long tip, so that tip appears at most once every 3 seconds.
    /// </summary>
    float m_lastMaxWorldTipsTime = 0.0f;
    
    GameObject m_itemClone;
    GameObject m_systemClone;
    VoicePanel m_voicePanel = null;
    GameObject m_btnNode;
    UILabel m_noticeLab;
    UIWidget target;

    public delegate void ChatPanelClose();
    /// <summary>
    /// Invoked from OnPreDestroy when the panel is destroyed.
    /// </summary>
    public ChatPanelClose OnChatPanelClose;

    /// <summary>
    /// Date format from the text table, used for the day label.
    /// </summary>
    string m_timeStr = "";
    /// <summary>
    /// Key of the newest message shown by appending. UpdateMsg asks ChatManager for messages
    /// relative to it, and ResetData sets it back to 0.
    /// </summary>
    ulong m_lastMsgKey = 0;
    /// <summary>
    /// Seconds left until the next poll in OnUpdate.
    /// </summary>
    float m_upMsgTime = 0f;

    UILabel m_dayLab;
    UILabel m_HourLab;

    /// <summary>   
    /// 刚进游戏也需要有这个面板,所以不掉面板，只处理数据
    /// </summary>
    public static ChatPanel Open()
    {
        // Reuses an existing instance by reactivating it. The prefab is loaded only when no
        // instance exists.
        ChatPanel panel = UIManager.Instance.FindUISceneByType<ChatPanel>();

        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<ChatPanel>("UI/Panel/ChatPanel/ChatPanel");
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    public static void Close()
    {
        // Static, so InitEvent can bind it directly as the close button's click handler. Does
        // nothing when no panel is open.
        ChatPanel panel = UIManager.Instance.FindUISceneByType<ChatPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    public override UISceneType sceneType
    {
        get { return UISceneType.MainMenu; }
    }

    /// <summary>
    /// Level, read from the GoodsValue table, at or above which a player only waits the shorter
    /// chat_cd2 cooldown. It is 30 when the key is absent.
    /// </summary>
    private float m_chat_CD_Level
    {
        get
        {
            return Goods.GoodsValue.GetFloat("chat_level", 30);
        }
    }

    private float m_chat_CD1
    {
        get
        {
            // Only the first element of the configured array is used. It is 25 seconds when the
            // key is absent.
            return Goods.GoodsValue.GetFloatArray("chat_cd1", new float[] { 25f })[0];
        }
    }

    private float m_chat_CD2
    {
        get
        {
            // This reads the "chat_cd2" key, with a fallback value of 10.
            return Goods.GoodsValue.GetFloatArray("chat_cd2", new float[] { 10f })[0];
        }
    }

    #region unity
    protected override void OnUIResLoaded()
    {
        // Finds every UI part, then runs the Init steps in a fixed order. m_html, the clone
        // templates, the channel index arrays and m_channelGrid must be set before InitData and
        // InitEvent use them, and the tab selection in InitEvent relies on the row ring that
        // InitData builds.
        base.OnUIResLoaded();

        // Subscribed here and removed in OnPreDestroy, so the handler is detached when the panel
        // is destroyed.
        Singleton<ChatManager>.Instance.OnCopyMsg += new ChatManager.CopyMsgCallBack(CopyMsg);
        UIAnchor anchor = rootTransform.FindChild("Anchor").GetComponent<UIAnchor>();
        target = anchor.transform.FindChild("Target").GetComponent<UIWidget>();

        m_input = anchor.transform.FindChild("Input-Panel/BtnNode/Input").GetComponent<UIInput>();
        m_input.onValidate = new UIInput.OnValidate(OnValidateInput);
        m_btnNode = anchor.transform.FindChild("Input-Panel/BtnNode").gameObject;
        m_noticeLab = anchor.transform.FindChild("Input-Panel/Notice").GetComponent<UILabel>();
        EventDelegate.Add(m_input.onSubmit, OnEditSubmit);
        EventDelegate.Add(m_input.onChange, OnInputChange);
        m_itemClone = anchor.transform.Find("ItemClone").gameObject;
        m_systemClone = anchor.transform.Find("SystemClone").gameObject;

        m_chatContent = new List<ChatNode>();

        m_dayLab = anchor.transform.FindChild("Time/Day").GetComponent<UILabel>();
        m_HourLab = anchor.transform.FindChild("Time/hour").GetComponent<UILabel>();
        
        Transform boder = anchor.transform.FindChild("Bg/Boder");
        if (boder != null)
        {
            m_dragScrollView = boder.GetComponent<UIDragScrollView>();
            // Momentum movement of the list drives OnDrag, which loads more rows near either end.
            m_dragScrollView.scrollView.onMomentumMove += OnDrag;
        }
        
        m_timeStr = Locale.TextManager.GetText_S(TextDef.chat_time);
        m_html = UnityUtils.RequireComponent<CNGUIHTML>(anchor.transform.FindChild("Chat-Panel/Text").gameObject);
        m_htmlOffsetY_Up = 0;
        m_htmlOffsetY_Down = 0;

        // One head and one tail entry for each channel value 0 to 6 used by the tabs.
        m_channelHeadIndex = new int[7];
        m_channelTailIndex = new int[7];

        m_channelGrid = anchor.transform.Find("Channel-Grid").GetComponent<UIGrid>();
        InitHtml(m_html);
        InitData();
        InitEvent();
        InitLimitSetting();
    }
    #endregion

    public override void OnUpdate()
    {
        base.OnUpdate();
        float dt = Time.deltaTime;

        // m_chatCD counts seconds since the last successful send. SendToServer resets it to 0 and
        // compares it with the two cooldowns.
        m_chatCD += dt;

        // Runs once a second rather than every frame: it pulls new messages and refreshes the day
        // and HH:mm clock labels.
        m_upMsgTime -= dt;
        if (m_upMsgTime <= 0)
        {
            m_upMsgTime = 1;
            UpdateMsg();
            m_dayLab.text = GameTime.GetCurDateTime.ToString(m_timeStr);
            m_HourLab.text = GameTime.GetCurDateTime.ToString("HH:mm");
        }
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();

        if (Singleton<ChatManager>.Instance != null)
        {
            Singleton<ChatManager>.Instance.OnCopyMsg -= CopyMsg;
        }

        if (null != OnChatPanelClose)
        {
            OnChatPanelClose();
        }

        // Destroys the nodes parked in the two pools. Rows sitting in m_ShowList are not touched
        // here.
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            GameObject.Destroy(m_ItemList[i].gameObject);
        }

        for (int i = 0; i < m_SysList.Count; i++)
        {
            GameObject.Destroy(m_SysList[i].gameObject);
        }
    }

    /// <summary>
    /// 配置文件
    /// </summary>
    private void InitLimitSetting()
    {
        // Each key replaces the default given in its field's declaration.
        m_worldChnLevelLimit = Database.Cfgglobalsetup.GetInt("chat_level");
        KMaxInsertItems = Database.Cfgglobalsetup.GetInt("kmaxinsertitems");
        KMaxChar = Database.Cfgglobalsetup.GetInt("kmaxchar");
        KMaxMsg = Database.Cfgglobalsetup.GetInt("kmaxmsg");
        KMaxHistoryMsg = Database.Cfgglobalsetup.GetInt("kmaxhistorymsg");
        m_labaMinLv = Database.Cfgglobalsetup.GetInt("horn_level");
        m_labaUseTimeLimit = Database.Cfgglobalsetup.GetInt("horn_num");
        m_labaWorldLimit = Database.Cfgglobalsetup.GetInt("horn_words");
        m_labaItemID = Database.Cfgglobalsetup.GetInt("horn_item");
        m_labaItemPrice = Database.Cfgglobalsetup.GetInt("horn_diamond");        
    }
    
    /// <summary>
    /// 初始化节点数
    /// </summary>
    void InitData()
    {
        // Builds MaxInitNode player rows under m_html as the visible ring and MaxInitNode system
        // rows under target as the parked pool, all inactive. It then shows the first messages of
        // the ALL channel.
        m_ItemList = new List<Transform>();
        m_SysList = new List<Transform>();

        m_ShowHeight = new float[MaxInitNode];
        m_ShowList = new Transform[MaxInitNode];

        for (int i = 0; i < MaxInitNode; i++)
        {
            GameObject newObject = GameObject.Instantiate(m_itemClone) as GameObject;

            newObject.transform.parent = m_html.transform;
            newObject.name = "Node->" + i;

            newObject.SetActive(false);
            newObject.transform.Reset();
            m_ShowList[i] = newObject.transform;
        }

        for (int i = 0; i < MaxInitNode; i++)
        {
            GameObject newObject = GameObject.Instantiate(m_systemClone) as GameObject;

            newObject.name = "Sys->" + i;

            newObject.transform.parent = target.transform;

            newObject.SetActive(false);
            newObject.transform.Reset();
            m_SysList.Add(newObject.transform);
        }

        m_curShowIndex = 0;
        // Always the ALL channel here. InitEvent afterwards clicks the current tab, which reloads
        // the list through ResetData.
        List<ChatManager.LocalMsg> list = Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.ALL,0,MaxInitNode+1);
        for (int i = 0; i < list.Count; i++)
        {
            ShowMessage(list[i]);
        }

        // Scrolls the list after layout. See SetScrollAmount.
        StartCoroutine(SetScrollAmount(m_dragScrollView.scrollView));
    }

    void ResetData(bool isUpdateSelf = false)
    {
        // Hides every visible row and rebuilds the list for the current channel from position 0.
        // Only the current channel's head and tail are zeroed; the other channels keep theirs.
        for (int i = 0; i < MaxInitNode; i++)
        {
            m_ShowList[i].gameObject.SetActive(false);
        }
        
        m_curShowIndex = 0;
        m_htmlOffsetY_Up = 0;
        m_htmlOffsetY_Down = 0;
        int start = 0 ;
        int end = 0 ;

        start = 0;
        end = MaxInitNode + 1; 

        m_channelHeadIndex[(int)m_channel] = 0;
        m_channelTailIndex[(int)m_channel] = 0;

        // m_lastMsgKey starts at 0, so the loop below leaves it at the last message appended.
        // Setting m_upMsgTime to 1 puts the next poll a full second away.
        m_lastMsgKey = 0;
        m_upMsgTime = 1f;
        // Requests positions 0 to MaxInitNode+1, so the ring's 20 slots may receive one more
        // message than they hold, and the oldest slot is recycled.
        List<ChatManager.LocalMsg> list = Singleton<ChatManager>.Instance.GetChatMsgsByChannel(m_channel, start, end);
        for (int i = 0; i < list.Count; i++)
        {
            ShowMessage(list[i]);
        }
        StartCoroutine(SetScrollAmount(m_dragScrollView.scrollView));
    }

    /// <summary>
    /// 绑定点击事件
    /// </summary>
    void InitEvent()
    {
        // Binds the buttons, then wires each channel tab to OnClick_Tabel and applies the tab that
        // matches m_channel.
        Transform rootNode = rootTransform.FindChild("Anchor");
        
        EventDelegate.Add(rootNode.FindChild("Button-Close").gameObject.GetComponent<UIButton>().onClick, Close);
        EventDelegate.Add(rootNode.FindChild("Input-Panel/BtnNode/Button-Send").gameObject.GetComponent<UIButton>().onClick, OnSendContent);
        EventDelegate.Add(rootNode.FindChild("Input-Panel/Button-Setting").gameObject.GetComponent<UIButton>().onClick, OnSetting);
        UIEventListener.Get(rootNode.FindChild("Input-Panel/Button-Color").gameObject).onClick = delegate { ChatColorSelectPanel.Open(); };
        UIEventListener.Get(rootNode.FindChild("Input-Panel/Button-History").gameObject).onClick += OnClick_OpenHistory;
        UIEventListener.Get(rootNode.FindChild("Input-Panel/BtnNode/Button-Insert").gameObject).onClick += OnClick_OpenInsertPanel;
        // The array index is the channel value handed to OnClick_Tabel through the listener
        // parameter. Index 5 has no tab and is skipped by the null check.
        Transform[] channels = new Transform[7];
        channels[0] = rootNode.FindChild("Channel-Grid/A_ALL");
        channels[1] = rootNode.FindChild("Channel-Grid/B_WORLD");
        channels[3] = rootNode.FindChild("Channel-Grid/C_TEAM");
        channels[4] = rootNode.FindChild("Channel-Grid/D_CLIQUE");
        channels[2] = rootNode.FindChild("Channel-Grid/E_PRIVATE");
        channels[6] = rootNode.FindChild("Channel-Grid/F_SYSTEM");

        bool IsInCross = PanelTool.IsInCross(false);
        for (int i = 0; i < 7; i++)
        {
            if (channels[i] != null)
            {
                UIEventListener listener = UIEventListener.Get(channels[i].gameObject);
                listener.parameter = i;
                listener.onClick = OnClick_Tabel;
                UIToggle toggle = channels[i].GetComponent<UIToggle>();

                // The tab at index 4 is hidden while PanelTool.IsInCross reports true.
                if (IsInCross && i == 4)
                {
                    channels[i].gameObject.SetActive(false);
                }
                
                // m_channel is static, so a reopened panel starts on the last selected tab.
                // Clicking it here sets up the input area and loads that channel's messages.
                if ((int)m_channel == i)
                {
                    toggle.startsActive = true;
                    toggle.SetValue(true);
                    OnClick_Tabel(channels[i].gameObject);
                }
            }
        }
        m_channelGrid.Reposition();

        Transform tVoicePanel = rootNode.FindChild("Input-Panel/BtnNode/Voice");

        if (tVoicePanel != null)
        {
            // VoicePanel is added at runtime, and only when the prefab has a Voice node.
            m_voicePanel = tVoicePanel.gameObject.AddComponent<VoicePanel>();
        }
    }

    public char OnValidateInput(string text, int charIndex, char addedChar)
    {
        // Accepts every character unchanged.
        return addedChar;
    }

    public void OnEditSubmit()
    {
        // Submitting only deselects the input. Sending is bound to the send button.
        m_input.isSelected = false;
    }

    public void OnInputChange()
    {
        // Keeps m_chatContent in step with the edited input text. It walks the nodes with
        // idxStart, finds where each node's text now ends, and handles the first mismatch it
        // finds. Link nodes cannot be partly edited: an edit that breaks a link's text removes the
        // whole link. When anything changed, the input is rewritten from the nodes. An exception
        // during this walk is caught and dropped, leaving m_chatContent in whatever state it had
        // reached.
        try
        {
            bool bChanged = false;
            // First edit: the whole text becomes one text node.
            if (m_chatContent.Count == 0)
            {
                if (m_input.value.Length > 0)
                {
                    ChatNode node = Singleton<ChatManager>.Instance.GetTextNode(m_input.value);
                    m_chatContent.Add(node);
                }
            }
            else if (m_input.value.Length == 0)
            {
                // An empty input drops every node.
                m_chatContent.Clear();
            }
            else
            {
                string content = m_input.value;
                // idxStart is where the current node's text should begin in the input.
                // replaceIndex is where it now ends.
                int idxStart = 0;
                int idxEnd = 0;
                int replaceIndex = 0;
                for (int i = 0; i < m_chatContent.Count; i++)
                {
                    ChatNode node = m_chatContent[i];
                    ChatNode nextNode = i + 1 < m_chatContent.Count ? m_chatContent[i + 1] : null;
                    string hypertext = node.GetDisplayText();
                    // A link node whose display text still sits intact at idxStart ends right
                    // after that text.
                    if (node.m_type != 0  && idxStart + hypertext.Length <= content.Length
                        && content.Substring(idxStart, hypertext.Length) == hypertext)
                    {
                        replaceIndex = idxStart + hypertext.Length;
                    }
                    else if (nextNode == null || idxStart + 1 >= content.Length)
                    {
                        replaceIndex = content.Length;
                    }
                    else
                    {
                        replaceIndex = content.IndexOf(nextNode.GetDisplayText(), idxStart + 1);
                    }

                    if (replaceIndex >= 0)
                    {
                        // The span's length differs from the node's text, so the edit belongs to
                        // this node. Only this one change is applied per call.
                        if (replaceIndex - idxStart != hypertext.Length)
                        {
                            if (node.m_type == 0)
                            {
                                // Example: nodes are text "hi " and an item whose display text is
                                // [Sword], and the input is "hi x[Sword]". [Sword] is found at 4,
                                // 4-0 differs from 3, so the text node becomes "hi x".
                                node.m_param1 = content.Substring(idxStart, replaceIndex - idxStart);
                                if (node.m_param1.Length == 0)
                                {
                                    m_chatContent.Remove(node);
                                }
                                idxStart = replaceIndex;
                                bChanged = true;
                                break;
                            }
                            else
                            {
                                // The link's text is searched for again from idxStart. Example:
                                // for "hi [Sord]" it is not found, so the item node is removed and
                                // the rebuilt input becomes "hi ".
                                idxEnd = content.IndexOf(hypertext, idxStart);
                                if (idxEnd < 0)
                                {
                                    // Removing a friend link also clears m_receiverID and
                                    // m_receiverName.
                                    if (node.m_type == (int)TNodeType.Friend)
                                    {
                                        m_receiverID = 0;
                                        m_receiverName = "";
                                    }
                                    m_chatContent.Remove(node);
                                    bChanged = true;
                                    break;
                                }
                                else
                                {
                                    // The link is still present, but extra text appeared beside
                                    // it. Text typed before it goes into a new text node in front
                                    // of it; otherwise text after it goes into a new node behind
                                    // it.
                                    ChatNode textNode = Singleton<ChatManager>.Instance.GetTextNode("");
                                    if (idxEnd > idxStart)
                                    {
                                        textNode.m_param1 = content.Substring(idxStart, idxEnd - idxStart);
                                        m_chatContent.Insert(i, textNode);
                                    }
                                    else if (replaceIndex - idxEnd - hypertext.Length > 0)
                                    {
                                        textNode.m_param1 = content.Substring(idxEnd + hypertext.Length, replaceIndex - idxEnd - hypertext.Length);
                                        m_chatContent.Insert(i + 1, textNode);
                                    }
                                    bChanged = true;
                                    break;
                                }
                            }
                        }
                        else if (node.m_type == 0)
                        {
                            node.m_param1 = content.Substring(idxStart, replaceIndex - idxStart);
                        }
                    }
                    // Advances by the node's display length, clamped to the end of the input.
                    idxStart = Math.Min(idxStart + hypertext.Length, content.Length);
                }

                // Text typed after a trailing link becomes a new text node at the end.
                if (!bChanged && idxStart < content.Length)
                {
                    int last = m_chatContent.Count - 1;
                    if (m_chatContent[last].m_type != 0)
                    {
                        ChatNode node = Singleton<ChatManager>.Instance.GetTextNode(content.Substring(idxStart));
                        m_chatContent.Add(node);
                    }
                }
            }

            if (bChanged)
            {
                // Rewrites the input from the nodes so the two match exactly.
                ResetInputValue();
            }
        }
        catch (Exception)
        {
        }
    }

    void CopyMsg(string content)
    {
        // Parses a copied message into pieces and appends them only when their total display
        // length fits the limit. Custom nodes are released and skipped. Expressions above the
        // player's VIP level are downgraded to plain text nodes.
        int vipLv = Singleton<VipManager>.Instance.VipLevel;
        List<ChatNode> msg = HTMLUtilities.ParseContent(content);
        if (ValidInputLenght(Singleton<ChatManager>.Instance.GetDisplayContent(msg).Length))
        {
            for (int i = 0; i < msg.Count; i++)
            {
                if (msg[i].m_type == (int)TNodeType.Custom)
                {
                    msg[i].Release();
                    continue;
                }
                ChatNode node = msg[i];
                if (node.m_type == (int)TNodeType.Expression)
                {
                    // An expression missing from expressionVip reads as VIP 0 and stays an
                    // expression.
                    int vip = 0;
                    HTMLUtilities.expressionVip.TryGetValue(node.m_param1,out vip);
                    if (vip > vipLv)
                    {
                        node.m_type = 0;
                    }
                    // Both extra parameters are cleared on every copied expression, whether
                    // downgraded or not.
                    node.m_param2 = "";
                    node.m_param3 = "";
                }

                m_chatContent.Add(node);
            }

            ResetInputValue();
        }
    }

    public void ResetInputValue()
    {
        // Joins the display texts of all pieces in order. An empty list gives an empty input.
        string value = "";
        for (int i = 0; i < m_chatContent.Count; i++)
        {
            value += m_chatContent[i].GetDisplayText();
        }
        m_input.value = value;
    }

    public void InitHtml(CNGUIHTML html)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(html.transform);
        // Lines wrap at 92% of the enclosing panel's width, for example 460 for a 500-wide panel.
        int maxWidth = (int)(panel.width * 0.92f);
        html.maxLineWidth = maxWidth;
        Rigidbody rg = panel.transform.GetComponent<Rigidbody>();
        if (rg != null)
        {
            // Setting the Rigidbody to kinematic keeps physics from moving the panel.
            rg.isKinematic = true;
        }
    }

    Network.Messages.GS2U_Chatinfo GenerateMsg(string notify, ChatChannel channel = ChatChannel.SYSTEM)
    {
        // Wraps local text in a server-format chat record with an empty sender name. This lets a
        // tip be shown through ShowMessage like any received message.
        ChatNode node = Singleton<ChatManager>.Instance.GetTextNode(notify);
        Network.Messages.GS2U_Chatinfo msg = new Network.Messages.GS2U_Chatinfo()
        {
            m_channel = (sbyte)channel,
            m_content = node.GetTransferText(),
            m_senderName = "",
            m_senderVip = 0
        };

        return msg;
    }

    int GetObjectCount(List<ChatNode> msgs)
    {
        // Counts item, equipment and rune pieces, which are the ones limited by KMaxInsertItems.
        // For example, [text, item, expression, rune] counts 2.
        int cnt = 0;
        for (int i = 0; i < msgs.Count; i++)
        {
            switch ((TNodeType)msgs[i].m_type)
            {
                case TNodeType.Item:
                case TNodeType.Equipment:
                case TNodeType.Rune:
                    cnt++;
                    break;
                default:
                    break;
            }
        }
        return cnt;
    }

    void InputItemsCountError()
    {
        string desc = TextManager.Instance.GetText(TextDef.C_11);
        // The tip text is formatted with the current link limit.
        desc = string.Format(desc, KMaxInsertItems);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, desc, null, null, 0, MsgPriority.Low);
    }

    void OnAddHistory(List<ChatNode> msg)
    {
        // Adds a history entry to the message being typed. It refuses the entry when the links
        // would exceed the limit or the text would exceed the length limit.
        if (msg == null)
        {
            return;
        }

        // With a limit of 3, two links already typed plus two from history gives 4, which is
        // refused.
        int selfCount = GetObjectCount(m_chatContent);
        int addCount = GetObjectCount(msg);

        if (selfCount + addCount > KMaxInsertItems)
        {
            InputItemsCountError();
            return;
        }

        string inputText = Singleton<ChatManager>.Instance.GetDisplayContent(msg);
        // Only the added display length is checked, on top of the current input length.
        if (ValidInputLenght(inputText.Length))        
        {
            for (int i = 0; i < msg.Count; i++)
            {
                // An incoming text piece that follows a text piece is merged into it, so this path
                // never leaves two text nodes side by side.
                if (msg[i].m_type == 0 && m_chatContent.Count > 0 && m_chatContent[m_chatContent.Count-1].m_type == 0)
                {
                    m_chatContent[m_chatContent.Count-1].m_param1 += msg[i].m_param1;
                    continue;
                }
                else
                {
                    // Any other piece goes into a new node from GetEmptyNode, filled by Set.
                    ChatNode node = Singleton<ChatManager>.Instance.GetEmptyNode();
                    node.Set(msg[i]);
                    m_chatContent.Add(node);
                }
            }
            ResetInputValue();
        }
    }

    bool IsCommond()
    {
        // Counts as a command only if the input is one text piece starting with '&' and under 20
        // characters, such as "&help". Such input skips the level and laba checks in IsValid.
        if (m_chatContent != null && m_chatContent.Count == 1 &&
            m_chatContent[0].m_type == 0 && m_chatContent[0].m_param1.IndexOf('&') == 0 &&
            m_chatContent[0].m_param1.Length < 20)
        {
            return true;
        }
        return false;
    }

    void ShowMessage(Network.Messages.GS2U_Chatinfo msg)
    {
        // Hands the record to ChatManager. If it is a laba message from the local player, the
        // chat_laba_item_cost tip is also shown.
        Singleton<ChatManager>.Instance.Message(msg);
        PelnoTra.LocalPlayer local = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        ulong myID = local == null ? 0 : local.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        if (msg.m_channel == (sbyte)ChatChannel.LABA && msg.m_senderID == myID)
        {
            string tips = Locale.TextManager.GetText_S(Locale.TextDef.chat_laba_item_cost);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, tips, null, null, 0, MsgPriority.Low);
        }
    }

    void OnBuyLaba(int itemid, int num)
    {
        // Sends a quick-buy request for num of itemid.
        U2GS_ConvenientBuyItem set = new U2GS_ConvenientBuyItem();
        set.m_itemid = (uint)itemid;
        set.m_buynumber = (uint)num;
        Networker.Instance.SendMessage(set);
    }

    bool IsValid()
    {
        // Checks run in order: length first; then, for ALL, WORLD and LABA input that is not a
        // command, the level and laba rules. Any failure shows a tip and returns false. With no
        // local player, only the length check applies.
        if (!ValidInputLenght())
        {
            return false;
        }

        if (m_channel == ChatChannel.ALL || m_channel == ChatChannel.WORLD || m_channel == ChatChannel.LABA)
        {
            if (!IsCommond())
            {
                PelnoTra.LocalPlayer local = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
                if (local != null)
                {
                    if (m_channel == ChatChannel.LABA)
                    {
                        if (local.GetProp_Level() < m_labaMinLv)
                        {
                            string tips = Locale.TextManager.GetText_S(Locale.TextDef.chat_laba_min_level_limit);
                            tips = string.Format(tips, m_labaMinLv);
                            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, tips, null, null, 0, MsgPriority.Low);                            
                            return false;
                        }
                        else
                        {
                            // Non-VIP players may send at most m_labaUseTimeLimit laba messages a
                            // day, as counted by DailyManager. With a limit of 3, a count of 3 is
                            // refused, and the tip is shown as a local system message.
                            uint times = Singleton<Daily.DailyManager>.Instance.GetValue(Daily.DailyType.ChatLabaSendCount);
                            if (Singleton<VipManager>.Instance.VipLevel == 0 && times >= m_labaUseTimeLimit)
                            {
                                string tips = Locale.TextManager.GetText_S(Locale.TextDef.chat_laba_time_limit);
                                tips = string.Format(tips, m_labaUseTimeLimit);
                                ShowMessage(GenerateMsg(tips, ChatChannel.SYSTEM));
                                return false;
                            }

                            // With no laba item in the bag, a confirm/cancel dialog is shown when
                            // MapIsInCross is false, and a not-enough tip otherwise. Either way
                            // the send is refused.
                            if (Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(m_labaItemID) <= 0)
                            {
                                PelnoTra.Scene scene = WorldState.activeScene;
                                if (!Database.MapUtil.MapIsInCross(scene == null ? null : Database.Cfgmapsetting.Get(scene.mapId)))
                                {
                                    ButtonInformation info1 = new ButtonInformation();
                                    ButtonInformation info2 = new ButtonInformation();

                                    info1.buttonName = TextManager.Instance.GetTextConfirm();
                                    info2.buttonName = TextManager.Instance.GetTextCancel();

                                    info1.buttonDelegate = delegate(GameObject o)
                                    {
                                    };

                                    string content = Locale.TextManager.GetText_S(Locale.TextDef.chat_laba_item_buy_confirm);

                                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, content, info1, info2, 0, MsgPriority.Low);
                                }
                                else
                                {
                                    string tips = Locale.TextManager.GetText_S(Locale.TextDef.chat_laba_item_not_enought);
                                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, tips, null, null, 0, MsgPriority.Low);
                                }
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // ALL and WORLD messages need at least m_worldChnLevelLimit.
                        if (local.GetProp_Level() < m_worldChnLevelLimit)
                        {
                            string tips = Locale.TextManager.GetText_S(Locale.TextDef.chat_min_level_limit);
                            tips = string.Format(tips, m_worldChnLevelLimit);
                            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, tips, null, null, 0, MsgPriority.Low);
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    void OnPicDownloadHandler(Network.Messages.GS2U_Chatinfo info, UISprite spr, UITexture texture)
    {
        
        // Uses the sender's head picture when GetRoleHeadPic returns one. Otherwise it shows the
        // sprite built from race, sex, career and head id.
        Texture2D tex = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(info.m_senderID, true, true);
        
        if (tex != null)
        {
            spr.gameObject.SetActive(false);
            texture.gameObject.SetActive(true);
            texture.mainTexture = tex;
        }
        else
        {
            spr.gameObject.SetActive(true);
            texture.gameObject.SetActive(false);
            PlayerCareer.SetHeadIcon(info.m_senderRace, info.m_senderSex, (int)info.m_senderCareer, info.m_senderHead, spr);   
        }       
    }

    private void SetItemStyle(Transform useNode, bool isSelf)
    {
        // Pooled rows may have been mirrored before, so every part is first put back at the
        // template's position and rotation.
        Transform headNode = useNode.Find("Head");
        Transform nameNode = useNode.Find("Name");
        Transform timeNode = useNode.Find("Time");

        Transform bgNode = useNode.Find("BG");
        Transform textNode = useNode.Find("Text");
        useNode.localPosition = new Vector3(-30, 0, 0);
        headNode.localPosition = m_itemClone.transform.Find("Head").localPosition;
        nameNode.localPosition = m_itemClone.transform.Find("Name").localPosition;
        timeNode.localPosition = m_itemClone.transform.Find("Time").localPosition;
        bgNode.localEulerAngles = Vector3.zero;
        bgNode.localPosition = m_itemClone.transform.Find("BG").localPosition;
        textNode.localPosition = m_itemClone.transform.Find("Text").localPosition;

        if (isSelf)
        {
            // The player's own messages are mirrored: the row shifts 100 left, the head moves 530
            // right and the background flips 180 degrees about Y. Setting m_needUpdateScroll makes
            // the list follow the player's own message.
            useNode.localPosition += new Vector3(-100, 0, 0);
            headNode.localPosition += new Vector3(530, 0, 0);
            useNode.Find("BG").localEulerAngles = new Vector3(0, 180, 0);

            m_needUpdateScroll = true;
        }
    }

    void UpdateMsg()
    {
        // Fetches the current channel's messages relative to m_lastMsgKey, with range arguments 0
        // to 6, and treats each one as an append.
        List<ChatManager.LocalMsg> list = Singleton<ChatManager>.Instance.GetChatMsgsByChannel(m_channel,0,6,m_lastMsgKey);
        for (int i = 0; i < list.Count; i++)
        {
            CheckMsgShow(list[i], true);
        }
    }

    void CheckMsgShow(ChatManager.LocalMsg msg, bool isNext)
    {
        // Ignores messages until the panel's resources have loaded. On a specific tab, it also
        // ignores messages from other channels.
        if (!this.hasLoaded)
            return;
        
        if (m_channel != ChatChannel.ALL && m_channel != msg._channel)
            return;
        PelnoTra.LocalPlayer local = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        // Self detection compares role codes. With no local player the code used is 0.
        bool isSelf = (local == null ? 0 : local.props.GetBaseProp<ulong>(RolebaseAttribute.Code)) == msg._info.m_senderCode;
        // Near the bottom of the list the message is appended. When the list is scrolled up, only
        // the player's own message causes a full reload through ResetData; other messages are not
        // shown, and because m_lastMsgKey moves only in ShowMessage, the next poll asks from the
        // same key.
        if (m_needUpdateScroll)
        {
            ShowMessage(msg, isNext);
        }
        else if (isSelf)
        {
            ResetData(true);
        }
    }

    void UpdataMessage(ChatManager.LocalMsg msg)
    {
        // Draws a message into a newly instantiated row instead of a pooled slot. The row is
        // placed at m_htmlOffsetY_Down, and that offset then drops by the row height plus 50.
        // Messages from blacklisted senders are ignored.
        if (Singleton<FriendsManager>.Instance.IsInBlack(msg._info.m_senderID))
        {
            UnityEngine.Debug.Log("Ignore msg from blacklist" + msg._channel.ToString());
            return;
        }

        PelnoTra.LocalPlayer local = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        bool isSelf = (local == null ? 0 : local.props.GetBaseProp<ulong>(RolebaseAttribute.Code)) == msg._info.m_senderCode;
        Transform tsfNode = null;
        tsfNode = (GameObject.Instantiate(m_itemClone) as GameObject).transform;
        tsfNode.gameObject.SetActive(true);
        tsfNode.Reset();

        Transform headNode = tsfNode.Find("Head");
        SetItemStyle(tsfNode, isSelf);

        UISprite picSprite = headNode.Find("Sprite").GetComponent<UISprite>();
        UITexture picTexture = headNode.Find("Texture").GetComponent<UITexture>();

        ChatNode playerNode = Singleton<ChatManager>.Instance.GetPlayerNode(msg._info.m_senderID, msg._info.m_senderName, (ChatChannel)msg._info.m_channel);
        if (playerNode != null)
        {
            var headListener = UIEventListener.Get(headNode.Find("BG").gameObject);
            headListener.parameter = playerNode;
            headListener.onClick += Singleton<ChatManager>.Instance.OnClickContent;
        }

        UILabel name = tsfNode.Find("Name").GetComponent<UILabel>();
        UILabel level = tsfNode.Find("Head/LevelBg/Level").GetComponent<UILabel>();
        UISprite channel = tsfNode.Find("Sprite").GetComponent<UISprite>();
        if (msg._channel != ChatChannel.SYSTEM)
        {
            name.text = msg._info.m_senderName;
            level.text = msg._info.m_senderLevel.ToString();
            UIResourPath.GetChatChannel(channel, msg._channel);
            OnPicDownloadHandler(msg._info, picSprite, picTexture);
        }
        else
        {
            name.text = Locale.TextManager.GetText_S(Locale.TextDef.chat_system_name);
            UIResourPath.GetChatChannel(channel, msg._channel);
            picSprite.gameObject.SetActive(true);
            picTexture.gameObject.SetActive(false);
            picSprite.spriteName = "System";
        }

        UILabel timeNode = tsfNode.Find("Time").GetComponent<UILabel>();
        timeNode.text = msg._time.ToString("HH:mm:ss");
        
        ulong senderCode = msg._info.m_senderCode;
        List<ChatNode> content = HTMLUtilities.ParseContent(msg._info.m_content);
        string textColor = Singleton<ChatManager>.Instance.curColor;
        // CheckTextColor may report a colour carried in the content. An empty result falls back to
        // the current colour.
        Singleton<ChatManager>.Instance.CheckTextColor(content, out textColor);
        if (string.IsNullOrEmpty(textColor))
            textColor = Singleton<ChatManager>.Instance.curColor;
        Singleton<ChatManager>.Instance.CheckQuickTeam((int)msg._channel, content);
        Singleton<ChatManager>.Instance.CheckGuild(content);
        Singleton<ChatManager>.Instance.CheckLoopTaskDonate(content);

        for (int i = 0; i < content.Count; i++)
        {
            ChatNode node = content[i];
            if (node.m_type == (int)TNodeType.Audio)
            {
                ulong roleID = 0;
                uint length = 0;
                float time = 0;
                // An audio piece carries length, duration and role id as text. All three must
                // parse before the duration is registered under "roleId_length", for example
                // "42_7".
                if (uint.TryParse(node.m_param1, out length) && ulong.TryParse(node.m_param3, out roleID) && float.TryParse(node.m_param2, out time))
                {
                    string voiceId = string.Format("{0}_{1}", roleID, length);
                    Singleton<VoiceManager>.Instance.AddRecvsLen(voiceId, time);
                }
            }
        }

        for (int i = 0; i < content.Count; i++)
        {
            content[i].m_ownerCode = senderCode;
        }

        tsfNode.localPosition = new Vector3(tsfNode.localPosition.x, m_htmlOffsetY_Down, 0);

        float offsetY = AddMsg(content, (uint)msg._key, tsfNode.Find("Text"), textColor);
        offsetY = Mathf.Abs(offsetY);
        // Rows are at least 60 high, whatever Draw returns.
        if (offsetY < 60)
        {
            offsetY = 60;
        }

        m_htmlOffsetY_Down -= (offsetY + 50);

        tsfNode.Find("BG").GetComponent<UISprite>().height = (int)offsetY;
    }

    /// <summary>
    /// 显示消息
    /// </summary>
    /// <param name="msg"></param>
    void ShowMessage(ChatManager.LocalMsg msg, bool isNext = true)
    {
        // Blacklisted senders are dropped before the cursor, direction or message key is touched.
        if (Singleton<FriendsManager>.Instance.IsInBlack(msg._info.m_senderID))
        {
            UnityEngine.Debug.Log("Ignore msg from blacklist" + msg._channel.ToString());
            return;
        }

        PelnoTra.LocalPlayer local = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        bool isSelf = (local == null ? 0 : local.props.GetBaseProp<ulong>(RolebaseAttribute.Code)) == msg._info.m_senderCode;
        // The cursor sits one step past the last slot written in the current direction. On a
        // change of direction it steps back, so the row at the other end of the visible list is
        // the one recycled. Example: after appending into slot 4 the cursor is 5; a prepend first
        // moves it to 4, reuses slot 4 as the new top row, and leaves the cursor at 3.
        if (preDir != isNext)
        {
            if (isNext)
            {
                m_curShowIndex++;
                if (m_curShowIndex >= MaxInitNode)
                {
                    m_curShowIndex = 0;
                }
            }
            else
            {           
                m_curShowIndex--;              
                if (m_curShowIndex < 0)
                {
                    m_curShowIndex = MaxInitNode - 1;
                }
            }
        }

        preDir = isNext;

        // Only appended messages move m_lastMsgKey, so UpdateMsg continues from the newest message
        // shown.
        if (isNext)
        {
            m_lastMsgKey = msg._key;
        }

        Transform tsfNode = null;
        ulong senderCode = msg._info.m_senderCode;
        List<ChatNode> content = HTMLUtilities.ParseContent(msg._info.m_content);
        string textColor = Singleton<ChatManager>.Instance.curColor;
        Singleton<ChatManager>.Instance.CheckTextColor(content, out textColor);
        if (string.IsNullOrEmpty(textColor))
            textColor = Singleton<ChatManager>.Instance.curColor;

        bool isCreateSystem = false;
        float offsetY = 0;
        float curItemHeight = 0;
        // A sender id of 0 marks a system message, which uses the system row layout.
        if (msg._info.m_senderID == 0)
        {
            // The slot holds a player row. That row is parked in m_ItemList, and the first parked
            // system row takes its place in the ring.
            if (!m_ShowList[m_curShowIndex].name.Contains("Sys"))
            {
                tsfNode = m_ShowList[m_curShowIndex];
                tsfNode.parent = target.transform;
                m_ItemList.Add(tsfNode);
                tsfNode = m_SysList[0];
                m_ShowList[m_curShowIndex] = tsfNode;
                m_SysList.RemoveAt(0);
            }
            else
            {
                tsfNode = m_ShowList[m_curShowIndex];
            }
            isCreateSystem = true;
            
        }
        else
        {
            // The slot holds a system row. It is parked in m_SysList, and the first parked player
            // row takes its place. A parked player row exists because each system row in the ring
            // displaced one.
            if (!m_ShowList[m_curShowIndex].name.Contains("Node"))
            {
                tsfNode = m_ShowList[m_curShowIndex];
                tsfNode.parent = target.transform;
                m_SysList.Add(tsfNode);
                tsfNode = m_ItemList[0];
                m_ShowList[m_curShowIndex] = tsfNode;
                m_ItemList.RemoveAt(0);
            }
            else
            {
                tsfNode = m_ShowList[m_curShowIndex];
            }
        }

        if (tsfNode == null)
        {
            UnityEngine.Debug.LogError(m_curShowIndex + "is null");
        }

        // Rows swapped in come from under target and are moved back under m_html with the other
        // visible rows.
        tsfNode.transform.parent = m_html.transform;

        tsfNode.gameObject.SetActive(true);
        tsfNode.Reset();

        Singleton<ChatManager>.Instance.CheckQuickTeam((int)msg._channel, content);
        Singleton<ChatManager>.Instance.CheckGuild(content);
        Singleton<ChatManager>.Instance.CheckLoopTaskDonate(content);
        if (!isCreateSystem)
        {
            Transform headNode = tsfNode.Find("Head");
            SetItemStyle(tsfNode, isSelf);

            UISprite sprite = headNode.Find("Sprite").GetComponent<UISprite>();
            UITexture texture = headNode.Find("Texture").GetComponent<UITexture>();

            ChatNode playerNode = Singleton<ChatManager>.Instance.GetPlayerNode(msg._info.m_senderID, msg._info.m_senderName, (ChatChannel)msg._info.m_channel);
            if (playerNode != null)
            {
                var headListener = UIEventListener.Get(headNode.Find("BG").gameObject);
                headListener.parameter = playerNode;
                headListener.onClick += Singleton<ChatManager>.Instance.OnClickContent;
            }

            UILabel targetLabel = tsfNode.Find("Name").GetComponent<UILabel>();

            UILabel level = tsfNode.Find("Head/LevelBg/Level").GetComponent<UILabel>();
            if (msg._channel != ChatChannel.SYSTEM)
            {
                targetLabel.text = msg._info.m_senderName;
                level.text = msg._info.m_senderLevel.ToString();
                OnPicDownloadHandler(msg._info, sprite, texture);
            }
            else
            {
                targetLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.chat_system_name);

                sprite.gameObject.SetActive(true);
                texture.gameObject.SetActive(false);
                sprite.spriteName = "System";
            }

            UISprite channel = tsfNode.Find("Sprite").GetComponent<UISprite>();
            UIResourPath.GetChatChannel(channel, msg._channel);
            UILabel time = tsfNode.Find("Time").GetComponent<UILabel>();
            time.text = msg._time.ToString("HH:mm:ss");

            for (int i = 0; i < content.Count; i++)
            {
                ChatNode node = content[i];
                if (node.m_type == (int)TNodeType.Audio)
                {
                    ulong roleID = 0;
                    uint length = 0;
                    float time1 = 0;
                    if (uint.TryParse(node.m_param1, out length) && ulong.TryParse(node.m_param3, out roleID) && float.TryParse(node.m_param2, out time1))
                    {
                        string voiceId = string.Format("{0}_{1}", roleID, length);
                        Singleton<VoiceManager>.Instance.AddRecvsLen(voiceId, time1);
                    }
                }
            }

            for (int i = 0; i < content.Count; i++)
            {
                content[i].m_ownerCode = senderCode;
            }

            Transform textTransform = tsfNode.Find("Text");
            // Unity's Destroy takes effect only at the end of the frame. Each child is therefore
            // detached first, so childCount drops and the loop ends.
            while (textTransform.childCount > 0)
            {
                Transform textItem = textTransform.GetChild(0);
                textItem.parent = null;
                UnityEngine.Object.Destroy(textItem.gameObject);
            }

            float height = AddMsg(content, (uint)msg._key, textTransform, textColor);
            height = Mathf.Abs(height);
            if (height < 60)
            {
                height = 60;
            }

            offsetY = height;
            // The slot's previous height is kept in curItemHeight for the offset arithmetic below.
            curItemHeight = m_ShowHeight[m_curShowIndex];

            // A player row takes its drawn height plus a 50 gap. The background sprite gets the
            // drawn height alone.
            m_ShowHeight[m_curShowIndex] = height + 50;
            tsfNode.Find("BG").GetComponent<UISprite>().height = (int)height;

            // Clicks on the channel sprite go to ChatManager.OnClickContent with the channel node
            // for this message.
            ChatNode channelNode = Singleton<ChatManager>.Instance.GetChannelNode(msg._info, (uint)msg._key);
            UIEventListener.Get(channel.gameObject).parameter = channelNode;
            UIEventListener.Get(channel.gameObject).onClick = Singleton<ChatManager>.Instance.OnClickContent;
        }
        else
        {
            for (int i = 0; i < content.Count; i++)
            {
                content[i].m_ownerCode = senderCode;
            }

            Transform textTransform = tsfNode.Find("Text");
            while (textTransform.childCount > 0)
            {
                Transform textItem = textTransform.GetChild(0);
                textItem.parent = null;
                UnityEngine.Object.Destroy(textItem.gameObject);
            }

            ChatNode channelNode = Singleton<ChatManager>.Instance.GetChannelNode(msg._info, (uint)msg._key);
            // A system row has no header, so its channel node is drawn inline at the start of the
            // text. The row is at least 40 high, with no gap added.
            content.Insert(0, channelNode);
            float height = AddMsg(content, (uint)msg._key, textTransform, textColor);
            height = Mathf.Abs(height);
            if (height < 40)
            {
                height = 40;
            }

            offsetY = height;
            curItemHeight = m_ShowHeight[m_curShowIndex];
            m_ShowHeight[m_curShowIndex] = height;
        }

        if (isNext)
        {
            // Appending: the row goes at the bottom offset, then the offset drops by the row's
            // height.
            tsfNode.localPosition = new Vector3(tsfNode.localPosition.x, m_htmlOffsetY_Down, 0);

            // While the window holds fewer than MaxInitNode rows, it only grows at the tail. Once
            // it is full, the recycled top row's height is taken off the top offset, and when head
            // is above 0 the window moves one position: head 3 and tail 23 become head 2 and tail
            // 22.
            if (m_channelTailIndex[(int)m_channel] - m_channelHeadIndex[(int)m_channel] <= (MaxInitNode - 1))
            {
                m_channelTailIndex[(int)m_channel]++;
                m_htmlOffsetY_Down -= m_ShowHeight[m_curShowIndex];
            }
            else
            {
                if (m_channelHeadIndex[(int)m_channel] > 0)
                {
                    m_channelHeadIndex[(int)m_channel]--;
                    m_channelTailIndex[(int)m_channel]--;
                    m_htmlOffsetY_Up -= curItemHeight;
                    m_htmlOffsetY_Down -= m_ShowHeight[m_curShowIndex];
                }
                else
                {
                    m_htmlOffsetY_Up -= curItemHeight;
                    m_htmlOffsetY_Down -= m_ShowHeight[m_curShowIndex];
                }
            }
            m_curShowIndex++;
            if (m_curShowIndex >= MaxInitNode)
            {
                m_curShowIndex = 0;
            }
        }
        else
        {
            // Prepending: while tail is at most 100, head and tail both move one position. The top
            // offset grows by the new row's height, and the bottom offset gives back the recycled
            // row's height.
            if (m_channelTailIndex[(int)m_channel] <= 100)
            {
                m_channelHeadIndex[(int)m_channel]++;
                m_channelTailIndex[(int)m_channel]++;
                m_htmlOffsetY_Up += m_ShowHeight[m_curShowIndex];
                m_htmlOffsetY_Down += curItemHeight;
            }
            m_curShowIndex--;
            if (m_curShowIndex < 0)
            {
                m_curShowIndex = MaxInitNode - 1;
            }
            // The new row's top edge is the top offset after it has grown.
            tsfNode.localPosition = new Vector3(tsfNode.localPosition.x, m_htmlOffsetY_Up, 0);
        }

        StartCoroutine(SetScrollAmount(m_dragScrollView.scrollView));
       
        // Every parsed piece, including an inserted channel node, is released once drawn.
        for (int i = 0; i < content.Count; i++)
        {
            content[i].Release();
        }
    }

    UIGrid m_channelGrid;

    float AddMsg(List<ChatNode> content, uint kye, Transform parent, string textColor, float offsetY = 0)
    {
        // Draws the pieces into parent at a fixed width of 400, with clicks routed to
        // ChatManager.OnClickContent, and returns the offset from Draw. Callers take its absolute
        // value as the row height.
        int width = 400;
        offsetY = HTMLUtilities.Draw(parent, content, width, offsetY, Singleton<ChatManager>.Instance.OnClickContent, false, false, textColor);
        return offsetY;
    }

    IEnumerator SetScrollAmount(UIScrollView scroll)
    {
        // Waits two frames so the rows added this frame are in place before the list moves. Then
        // it jumps to the bottom with a drag amount of 1, but only while m_needUpdateScroll is
        // true.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        if (m_needUpdateScroll)
        {
            if (scroll != null)
            {
                if (scroll.isVerticallyFits)
                {
                    scroll.SetDragAmount(0, 1, false);
                }
                else
                {
                    scroll.SetDragAmount(0, 1, false);
                }
            }
        }
    }
        
    public void SendToServer()
    {
        // An empty input shows a tip and sends nothing.
        if (string.IsNullOrEmpty(m_input.value))
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.personality_noEmpty), null, null, 0, MsgPriority.Low);
            return;
        }

        LocalPlayer local = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        // Before m_chatCD reaches chat_cd1, a player below chat_level without VIP is blocked, and
        // anyone is blocked before chat_cd2. With the defaults 25, 10 and 30: a level 40 player 12
        // seconds after the last send may send, while a level 20 non-VIP player may not.
        if (local != null && !(m_chatCD >= m_chat_CD1))
        {
            if (!(local.GetProp_Level() >= m_chat_CD_Level) && local.props.GetBaseProp<int>(RolebaseAttribute.Vip) <= 0 || !(m_chatCD >= m_chat_CD2))
            {
                string tips;
                int param;
                // The cooldown tip text comes from ErrorCode.
                ErrorCode.GetCodeDesc(4001, out tips, out param);
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, tips, null, null, 0, MsgPriority.Low);
                return;
            }
        }

        if (!IsValid())
        {
            return;
        }

        // Text pieces go through the keyword filter and are stripped of <br>, CR and LF. A piece
        // left empty is removed, and i steps back so the following piece is not skipped.
        for (int i = 0; i < m_chatContent.Count; i++)
        {
            if (m_chatContent[i].m_type == (int)TNodeType.Text)
            {
                m_chatContent[i].m_param1 = Database.Cfgoffstringingame.ReplaceKeyWords(m_chatContent[i].m_param1)
                    .Replace("<br>", "")
                    .Replace("\r", "")
                    .Replace("\n", "");
                if (m_chatContent[i].m_param1.Length == 0)
                {
                    m_chatContent.RemoveAt(i--);
                    continue;
                }
            }
        }

        Singleton<ChatManager>.Instance.AddHistory(m_chatContent);                          //将发送出去的消息记录到历史纪录中
        string sendTextColor = Singleton<ChatManager>.Instance.curColor;
        if (!string.IsNullOrEmpty(sendTextColor) && !sendTextColor.Equals(Singleton<ChatManager>.Instance.curColor))
        {
            m_chatContent.Add(Singleton<ChatManager>.Instance.GetColorNode(sendTextColor));
        }

        // The cooldown restarts only after every check has passed.
        m_chatCD = 0.0f;
        Singleton<ChatManager>.Instance.SendChatMsg(m_chatContent);
        // The pieces are released after sending; then the list is cleared and the input emptied.
        for (int i = 0; i < m_chatContent.Count; i++)
        {
            m_chatContent[i].Release();
        }

        m_chatContent.Clear();
        ResetInputValue();
    }

    void OnSendContent()
    {
        // This exact input turns on ScreenLog.quickHideUIMode locally and is not sent.
        if (m_input.value == "&quickhideuimode")
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, "点右键快捷隐藏UI模式开启", null, null, 0, MsgPriority.Low);
            ScreenLog.quickHideUIMode = true;
            return;
        }
                
        SendToServer();
        ResetInputValue();
    }

    void OnSendPos()
    {
    }

    void InputMoreThanValidChar(int max)
    {
        if (Time.time - m_lastMaxWorldTipsTime > 3)//"更多内容请点击聊天板的‘历史纪录’快速输入",必须加检测，临界点时会出现玩家无法发送消息的情况
        {
            m_lastMaxWorldTipsTime = Time.time;
            string content = TextManager.Instance.GetText(TextDef.B_11);
            content = string.Format(content, max);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, content, null, null, 0, MsgPriority.Low);
        }
    }

    bool ValidInputLenght(int add = 0)
    {
        // The limit is KMaxChar, or m_labaWorldLimit on the laba channel. add is the length about
        // to be inserted. Example: limit 50, 45 typed, 6 added gives 51, which is refused with a
        // tip.
        int max = this.KMaxChar;
        if (m_channel == ChatChannel.LABA)
        {
            max = m_labaWorldLimit;
        }
        else
        {
            max = KMaxChar;
        }

        if (m_input.value.Length + add > max)
        {
            InputMoreThanValidChar(max);
            return false;
        }
        return true;
    }

    void OnSetting()
    {
        // Toggles the settings panel.
        if (ChatSettingPanel.IsOpen())
        {
            ChatSettingPanel.Close();
        }
        else
        {
            ChatSettingPanel.Open();
        }
    }

    void OnClick_OpenHistory(GameObject go)
    {
        HistoryPanel panel = HistoryPanel.Open();
        if (panel != null)
        {
            // History picks go through OnAddHistory, which enforces the link and length limits.
            panel.SetPanel(OnAddHistory, go);
        }
    }

    void OnClick_OpenInsertPanel(GameObject go)
    {
        // Closes the settings panel before the insert panel opens.
        ChatSettingPanel.Close();
        InsertPanel panel = InsertPanel.Open();
        if (panel != null)
        {
            // Text, links and history picks from the insert panel come back through InsertText,
            // InsertNode and OnAddHistory.
            panel.OnClickText = InsertText;
            panel.OnClickNode = InsertNode;
            panel.SetHistorys(Singleton<ChatManager>.Instance.historyList);
            panel.OnClickHistory = OnAddHistory;
            panel.ResetDeleget();
        }
    }

    void InsertNode(ChatNode node, string text)
    {
        // Refuses a new link once KMaxInsertItems are present, for example a fourth when the limit
        // is 3.
        if (GetObjectCount(m_chatContent) >= KMaxInsertItems)
        {
            InputItemsCountError();
            return;
        }
        if (ValidInputLenght(text.Length))
        {
            m_chatContent.Add(node);
            m_input.value += node.GetDisplayText();
        }
    }

    void InsertText(string text)
    {
        if (ValidInputLenght(text.Length))        
        {
            // The last piece is reused only when it is a text node. Otherwise a new empty text
            // node is added to hold the text.
            ChatNode lastNode = m_chatContent.Count == 0 ? null : m_chatContent[m_chatContent.Count - 1].m_type == (int)TNodeType.Text ? m_chatContent[m_chatContent.Count - 1] : null;
            if (lastNode == null)
            {
                lastNode = Singleton<ChatManager>.Instance.GetTextNode("");
                m_chatContent.Add(lastNode);
            }
            lastNode.m_param1 = text;
            m_input.value += lastNode.GetDisplayText();
        }
    }

    /// <summary>
    /// True while the list sits near its bottom (OnDrag sets it at a drag amount of 0.8 or more) or
    /// after the player's own message is styled. While it is true, new messages are appended and
    /// SetScrollAmount follows them.
    /// </summary>
    bool m_needUpdateScroll = true;

    void OnClick_Tabel(GameObject go)
    {
        // The channel value comes from the listener parameter set in InitEvent, and is 0 when no
        // listener exists.
        int type = 0;
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener != null)
        {
            type = (int)listener.parameter;
        }

        switch (type)
        {
            // The ALL tab and the tab with value 6 are read-only: the input buttons are hidden and
            // a notice is shown instead.
            case 0:
                m_btnNode.gameObject.SetActive(false);
                m_noticeLab.gameObject.SetActive(true);
                m_noticeLab.text = string.Format(TextManager.GetText_S(TextDef.chat_ainosay), TextManager.GetText_S(TextDef.O_5));
                break;
            case 1:
            case 2:
                m_btnNode.gameObject.SetActive(true);
                m_noticeLab.gameObject.SetActive(false);
                break;
            case 3:
                // The team tab accepts input only when the player has a team id or team info.
                if (PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.TeamID) != 0
                    || Singleton<NewTeamManager>.Instance.myTeamInfo != null)
                {
                    m_btnNode.gameObject.SetActive(true);
                    m_noticeLab.gameObject.SetActive(false);
                }
                else
                {
                    m_btnNode.gameObject.SetActive(false);
                    m_noticeLab.gameObject.SetActive(true);
                    m_noticeLab.text = string.Format(TextManager.GetText_S(TextDef.chat_teamguildnosay), TextManager.GetText_S(TextDef.A_10));
                }
                break;
            case 4:
                // When PanelTool.IsInCross is true, the guild tab returns before the channel is
                // switched.
                if (PanelTool.IsInCross(true))
                {
                    return;
                }
                // The guild tab accepts input only with a non-zero guild id.
                if (PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID) != 0)
                {
                    m_btnNode.gameObject.SetActive(true);
                    m_noticeLab.gameObject.SetActive(false);
                }
                else
                {
                    m_btnNode.gameObject.SetActive(false);
                    m_noticeLab.gameObject.SetActive(true);
                    m_noticeLab.text = string.Format(TextManager.GetText_S(TextDef.chat_teamguildnosay), TextManager.GetText_S(TextDef.C_5));
                }
                break;

            case 6:
                m_btnNode.gameObject.SetActive(false);
                m_noticeLab.gameObject.SetActive(true);
                m_noticeLab.text = string.Format(TextManager.GetText_S(TextDef.chat_ainosay), TextManager.GetText_S(TextDef.CnTextLuckyCoinSystem));
                break;

            default:
                break;
        }

        if (m_dragScrollView != null)
        {
            // Sending from the ALL or SYSTEM tab goes to WORLD. Selecting any tab reloads the list
            // for that channel.
            if (type >=0 && type <=  6)
            {
                m_channel = (ChatChannel)type;
                Singleton<ChatManager>.Instance.m_sendChannel = 
                    (m_channel == ChatChannel.ALL || m_channel == ChatChannel.SYSTEM) 
                    ? ChatChannel.WORLD : m_channel;
                ResetData();
            }
        }
    }

    void OnDrag()
    {
        if (m_dragScrollView != null)
        {   //这里自动加载更多数据显示,没有超出已经加入的最大节点数量
            // Near the top (drag amount below 0.35) the message at position tail+1 is prepended.
            // Near the bottom (above 0.65) the one at head-1 is appended. Between those values
            // nothing is loaded.
            float amountY = m_dragScrollView.scrollView.curDragAmountY;
            if (amountY < 0.35f)
            {
                ChatManager.LocalMsg preMsg = Singleton<ChatManager>.Instance.GetOneChatMsgByChannel(m_channel, m_channelTailIndex[(int)m_channel] + 1);
                if (preMsg != null)
                {
                    ShowMessage(preMsg, false);
                }
            }
            else if(amountY > 0.65f)
			{
                ChatManager.LocalMsg preMsg = Singleton<ChatManager>.Instance.GetOneChatMsgByChannel(m_channel, m_channelHeadIndex[(int)m_channel] - 1);
                if (preMsg != null)
                {
                    ShowMessage(preMsg);
                }
			}

            // Below 0.8 the list counts as scrolled up, so CheckMsgShow stops appending new
            // messages and SetScrollAmount stops moving.
            if (amountY < 0.8f)
            {
                m_needUpdateScroll = false;
            }
            else
            {
                m_needUpdateScroll = true;
            }
            // Repositions the scroll view after any rows were added.
            m_dragScrollView.scrollView.UpdatePosition();
        }
    }

    void OnDrag_Finished()
    {
        if (m_dragScrollView != null)
        {
            // Asks the scroll view's panel for the constraint offset of the current content
            // bounds.
            UIScrollView scroll = m_dragScrollView.scrollView;
            scroll.panel.CalculateConstrainOffset(scroll.bounds.min, scroll.bounds.max);
        }
    }
}
