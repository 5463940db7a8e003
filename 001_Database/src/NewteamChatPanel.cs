/*
 * Shows the latest chat messages from all channels in a small scrolling window, one cloned item
 * per message. Start finds the chat nodes, sizes the HTML text area and wires events; only after
 * that do messages render. Update polls ChatManager once a second. ShowMessage turns each message
 * into parsed nodes, clones a row below the previous one and draws the text into it. AddMsg then
 * trims the oldest rows and scrolls to the bottom. The shared fields m_itemOffy and m_lastMsgKey
 * carry row position and poll progress between calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class NewteamChatPanel : MonoBehaviour
{
    /// <summary>
    /// Cap on rows kept under the text node; CheckMax deletes the oldest rows beyond it.
    /// </summary>
    private int KMaxSmallMsg = 4;

    public CNGUIHTML m_htmlS;
    public Transform m_chatNode;
    private VoicePanel m_voicePanel;
    /// <summary>
    /// Y position for the next cloned row. It only decreases, by each row's drawn height, so rows
    /// stack downward.
    /// </summary>
    private float m_itemOffy;
    /// <summary>
    /// Key of the last message handled, shown or blacklisted. It is passed back to
    /// GetChatMsgsByChannel on the next poll.
    /// </summary>
    private ulong m_lastMsgKey;
    /// <summary>
    /// Countdown to the next poll. It starts at 0, so the first Update polls at once.
    /// </summary>
    private float m_upMsgTime;
    public bool[] m_setting = new bool[7];
    private bool hasLoaded = false;
    private Transform m_ItemClone;
    public int[] KChannelsLabelTextID = new int[7] {
        14448,
        13289,
        13733,
        6890,
        2070,
        8206,
        5333
    };

    /// <summary>
    /// The order matters: m_chatNode must be found before its children, and InitComponent/InitEvent
    /// read m_htmlS. hasLoaded is set last, so ShowMessage and GetChatPanelSides do nothing until
    /// the panel is wired.
    /// </summary>
    void Start()
    {
        m_chatNode = transform.FindChild("ChatNode");
        m_ItemClone = m_chatNode.FindChild("ItemClone");
        m_htmlS = Common.UnityUtils.RequireComponent<CNGUIHTML>(m_chatNode.FindChild("Chat-Panel/SAll/Text").gameObject);
        this.InitHtml(m_htmlS);
        InitComponent();
        hasLoaded = true;
    }
    // Update is called once per frame
    void Update()
    {
        m_upMsgTime -= Time.deltaTime;
        if (m_upMsgTime <= 0)
        {
            m_upMsgTime = 1;
            UpdateMsg();
        }

    }

    void Destory()
    {
    }

    public void InitHtml(CNGUIHTML html)
    {
        // The line width is 90% of the enclosing UIPanel's width; for example, a 400-wide panel
        // gives 360. A Rigidbody on that panel, if any, is made kinematic.
        UIPanel panel = NGUITools.FindInParents<UIPanel>(html.transform);
        var Ktest = (int)(panel.width * 0.9f);
        html.maxLineWidth = Ktest;
        Rigidbody rigidbody = panel.transform.GetComponent<Rigidbody>();
        if (rigidbody != null)
            rigidbody.isKinematic = true;
    }

    #region Init
    private void InitComponent()
    {
        Transform obj = m_chatNode.FindChild("Chat-Panel");
        Transform voice = m_chatNode.FindChild("Voice");
        if (voice != null)
        {
            m_voicePanel = voice.gameObject.AddComponent<VoicePanel>();
        }
        this.InitEvent();
    }
    private void InitEvent()
    {
        // The close button on this small window opens the full ChatPanel.
        UIEventListener.Get(m_chatNode.FindChild("Ex/Button-Close").gameObject).onClick += OnClick_OpenChatPanel;
        // Text sits at Chat-Panel/SAll/Text, so two parents up is Chat-Panel, where the scroll
        // view is looked for. Finishing a drag resets the window via ResetSmallWindowEvent.
        UIScrollView scroll = m_htmlS.transform.parent.parent.GetComponent<UIScrollView>();
        if (scroll != null)
        {
            scroll.onDragFinished += ResetSmallWindowEvent;
        }
    }
    private void CheckMax(Transform parent, UIScrollView scroll, UIPanel panel)
    {
        // Deletes children from index 0, the oldest rows, until KMaxSmallMsg remain. For example,
        // 6 rows gives temp = 2, so the two oldest go.
        if (parent.childCount > KMaxSmallMsg)
        {
            int temp = parent.childCount - KMaxSmallMsg;
            Transform tem = parent;
            for (int i = 0; i < temp; i++)
            {
                GameObject child = tem.GetChild(0).gameObject;
                if (child != null && i < temp)
                {
                    // Detaching first matters because Destroy is deferred to the end of the frame.
                    // Without it, GetChild(0) would return the same object on every pass.
                    child.transform.parent = null;
                    GameObject.Destroy(child);
                }
            }
        }
    }
    private float AddMsg
        (
        List<ChatNode> content,
        Transform parentTrans,     // 对话列表
        int maxWidth,         // 最大宽度
        CNGUIHTML html,            // for detect effect bound
        uint ik,               // different for each item
        string textColor,
        float m_htmlOffY = 0  //Y轴开始偏移量
        )
    {
        if (html != null)
        {
            Transform HTMLParent = parentTrans;
            float y = m_htmlOffY;
            UIPanel panel = HTMLParent.GetComponentInParent<UIPanel>();
            // Draw returns the Y reached after drawing the content from the start offset. That
            // value is returned, and ShowMessage uses its magnitude as the row height.
            y = HTMLUtilities.Draw(HTMLParent, content, maxWidth, y, Singleton<ChatManager>.Instance.OnClickContent, false, false, textColor);
            m_htmlOffY = y;

            UIScrollView scroller = HTMLParent.GetComponentInParent<UIScrollView>();
            // Trimming runs on the HTML object's transform, whose children are the message rows,
            // not on the row just drawn into.
            CheckMax(html.transform, scroller, panel);
            this.StartCoroutine(SetScrollAmount(scroller));
        }

        return m_htmlOffY;
    }

    IEnumerator SetScrollAmount(UIScrollView scroll)
    {
        // Waiting two frames lets the new row be laid out before the drag amount is set.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (scroll != null)
        {
            if (scroll.isVerticallyFits)
            {
                // The view goes to the bottom whether or not everything fits.
                scroll.SetDragAmount(0, 1, false);
            }
            else
                scroll.SetDragAmount(0, 1, false);
        }
    }

    void UpdateMsg()
    {
        // Each poll asks only for the ALL channel, starting from the last handled key.
        var msgList = Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.ALL, 0, 4, m_lastMsgKey);
        for (int i = 0; i < msgList.Count; i++)
        {
            ShowMessage(msgList[i]._info, msgList[i]._key);
        }
    }

    private void ShowMessage(Network.Messages.GS2U_Chatinfo msg, ulong ik)
    {
        // Returns before Start has finished, without advancing m_lastMsgKey.
        if (!hasLoaded)
        {
            return;
        }
        if (Singleton<FriendsManager>.Instance.IsInBlack(msg.m_senderID))
        {
            Debug.Log("Ignore msg from blacklist" + msg.m_content);
            // Blacklisted messages still advance the key, so they are not fetched again, but no
            // row is made.
            m_lastMsgKey = ik;
            return;
        }

        Transform HTMLParent = null;
        PelnoTra.LocalPlayer player = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer() ;
        if (player != null)
            player.props.GetBaseProp<ulong>(RolebaseAttribute.Code) ;
        ulong senderCode = msg.m_senderCode ;

        List<ChatNode> content = HTMLUtilities.ParseContent(msg.m_content);
        string textColor = null;
        Singleton<ChatManager>.Instance.CheckTextColor(content, out textColor);
        if (string.IsNullOrEmpty(textColor))
        {
            textColor = Singleton<ChatManager>.Instance.curColor;
        }

        Singleton<ChatManager>.Instance.CheckQuickTeam(msg.m_channel, content);
        Singleton<ChatManager>.Instance.CheckGuild(content);
        Singleton<ChatManager>.Instance.CheckLoopTaskDonate(content);

        for (int i = 0; i < content.Count; i++)
        {
            ChatNode node = content[i];
            if (node.m_type == (int)ParamType.PARAM_VOICE)//语音
            {
                ulong targetCode = 0;
                uint voiceId = 0;
                float duration = 0;
                // All three parameters must parse, or nothing is recorded. param1 is the voice id,
                // param2 the duration and param3 the target code; for example, target 42 and voice
                // 7 give the key "42_7".
                if (uint.TryParse(node.m_param1, out voiceId) && ulong.TryParse(node.m_param3, out targetCode) && float.TryParse(node.m_param2, out duration))
                {
                    string code = string.Format("{0}_{1}", targetCode, voiceId);
                    Singleton<VoiceManager>.Instance.AddRecvsLen(code, duration);
                }
            }
        }

        // The sender node goes first, so it draws before the message text. Owner code is then
        // stamped on every node, this one included.
        ChatNode pcontent = Singleton<ChatManager>.Instance.GetPlayerNode(msg.m_senderID, msg.m_senderName, (ChatChannel)msg.m_channel);
        if (pcontent != null)
        {
            content.Insert(0, pcontent);
        }
        for (int i = 0; i < content.Count; i++)
        {
            content[i].m_ownerCode = senderCode;
        }

        GameObject item = GameObject.Instantiate<GameObject>(m_ItemClone.gameObject);
        item.transform.parent = m_htmlS.transform;
        Common.UnityUtils.Reset(item.transform);

        // Keeps the clone's X and sets Y to the running offset, placing the row below the previous
        // one.
        item.transform.localPosition = new Vector3(item.transform.localPosition.x, m_itemOffy, 0);
        // 取该消息频道的颜色名字
        UIResourPath.GetChatChannel(item.transform.FindChild("Sprite").GetComponent<UISprite>(), (ChatChannel)(int)msg.m_channel);
        HTMLParent = item.transform.FindChild("Text");
        float effect_y_size = AddMsg(content, HTMLParent, m_htmlS.maxLineWidth, m_htmlS, (uint)ik, textColor);

        // Rows shorter than 40 still take 40. For example, a drawn height of -25 becomes 25, then
        // 40, so m_itemOffy drops by 40.
        effect_y_size = Mathf.Abs(effect_y_size);
        if (effect_y_size < 40)
        {
            effect_y_size = 40;
        }

        m_itemOffy -= effect_y_size;

        m_lastMsgKey = ik;

        if (msg.m_channel == (int)(ChatChannel.GM))
        {
            // GM-channel messages also open a ChatMessagePanel with the same content.
            ChatMessagePanel.Open(content, msg.m_channel, msg.m_senderID, senderCode, textColor);
        }

        int count = content.Count;
        // Nodes are released only after drawing and the GM panel call have used them.
        for (int i = 0; i < count; i++)
        {
            content[i].Release();
        }
    }
    #endregion

    #region External
    /// <summary>
    /// Returns null before Start has finished or when the Sprite has no UISprite. Otherwise it
    /// returns the sprite's sides relative to the given transform.
    /// </summary>
    public Vector3[] GetChatPanelSides(Transform relativeTo)
    {
        if (!hasLoaded)
        {
            return null;
        }
        UISprite sprite = m_chatNode.transform.FindChild("Sprite").GetComponent<UISprite>();
        if (sprite != null)
        {
            return sprite.GetSides(relativeTo);
        }
        return null;
    }

    private void OnClick_OpenChatPanel(GameObject go)
    {
        var panel = ChatPanel.Open();
    }

    #endregion

    #region 拖拉聊天框，只让其处于欲显示状态
    private void ResetSmallWindowEvent()
    {
        UIPanel panel = m_chatNode.FindChild("Chat-Panel").GetComponent<UIPanel>();
        if (m_htmlS && panel) //非索引内容不可拖拉
        {
            // Rows are children of m_htmlS and widgets are their children. Any widget with a
            // BoxCollider has that collider turned off.
            for (int i = 0; i < m_htmlS.transform.childCount; i++)
            {
                Transform line = m_htmlS.transform.GetChild(i);
                for (int j = 0; j < line.childCount; j++)
                {
                    Component obj = line.GetChild(j);
                    BoxCollider box = obj.GetComponent<BoxCollider>();
                    UIWidget widget = obj.GetComponent<UIWidget>();
                    if (box && widget)
                    {
                        box.enabled = false;
                    }
                }
            }
        }
        Component clickbox = m_chatNode.FindChild("Sprite");
        UIDragScrollView scroll = clickbox.GetComponent<UIDragScrollView>();
        BoxCollider temp = clickbox.GetComponent<BoxCollider>();
        UISprite tempsprite = clickbox.GetComponent<UISprite>();
        // Turns off dragging and the click collider on the background sprite, and sets the
        // collider's height to the sprite's height.
        if (scroll && temp && tempsprite)
        {
            scroll.enabled = false;
            temp.enabled = false;
            temp.size = new Vector3(temp.size.x, tempsprite.height);
        }
    }
    #endregion
}
