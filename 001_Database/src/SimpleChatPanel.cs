/*
 * Runs a small chat strip and a ticker of "goods" prompts. The static GoodsPrompt overloads put
 * GoodsInfo records in one shared queue. Each Update, ShowPrompt takes at most one record per 0.5
 * s and writes it into the next of five reused rows, placed 30 units apart, while UpdateInfoPos
 * slides their container upward and resets it once 5 s pass with no new prompt. Once a second,
 * UpdateMsg fetches chat messages from ChatManager using m_lastMsgKey, and ShowMessage adds one
 * cloned row for each, stacked by m_itemOffy. ShowMessage does nothing until Start has finished.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;
using Locale;
using Network;
using System.Collections.Generic;
using Common;

public class SimpleChatPanel : MonoBehaviour
{

    /// <summary>
    /// One pending prompt line; SetShowPrompt may replace name before display when the icon is
    /// "Liveness" or "ExpIcon".
    /// </summary>
    private class GoodsInfo
    {
        public ResourceType type;   // 资源类型
        public string icon;         // 图标资源
        public string name;         // 物品名称
        public int quality;         // 物品品质
        public int num;             // 数量
        public int expAdd;          // 经验加成
    }

    /// <summary>
    /// Caches one prompt row and its children; the row must have children named Icon and Name, or
    /// GetComponent is called on null here.
    /// </summary>
    private class PromptInfo
    {
        public Transform trans;     // 孩子
        public UISprite icon;       // 图标
        public UILabel desc;        // 描述

        public PromptInfo(Transform trs)
        {
            trans = trs;
            icon = trans.FindChild("Icon").GetComponent<UISprite>();
            desc = trans.FindChild("Name").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance and by the static callers; prompts queued before a
    /// panel exists wait here until some panel's Update drains them.
    /// </summary>
    private static Queue<GoodsInfo> promptInfo = new Queue<GoodsInfo>();

    private const int maxShowItem = 5;
    /// <summary>
    /// Parking spot for rows not in use, far above the visible strip.
    /// </summary>
    private readonly Vector3 improssiblePos = new Vector3(0, 1000, 0);
    private const float promptWaitingTime = 0.5f;               // 物品提示间隔
    private const float promptContinueTime = 5f;                // 物品提示持续时间
    /// <summary>
    /// Used as a ring: SetShowPrompt takes the front row and puts it back at the end, so the sixth
    /// prompt reuses the first row.
    /// </summary>
    private Queue<PromptInfo> showItem = new Queue<PromptInfo>(maxShowItem);
    /// <summary>
    /// Fixed-index view of the same five rows, so ResetAllItem can park them all without disturbing
    /// the ring order.
    /// </summary>
    private Transform[] allItemTransform = new Transform[maxShowItem];

    private float lastShowTime = 0;
    private bool needUpdatePos = false;
    /// <summary>
    /// Drops by 30 per prompt shown: rows go to 0, -30, -60 and curPosY ends at -90; it returns to
    /// 0 only when the strip finishes sliding out.
    /// </summary>
    private float curPosY = 0;                          // 下一个提示信息 Y 坐标
    private Transform promptPosTrs;                         // 滑入滑出移动面板坐标

    /// <summary>
    /// 是否接受对应频道消息
    /// </summary>
    public bool[] m_setting = new bool[7];
    public CNGUIHTML m_htmlS;
    public Transform m_chatNode;
    public Transform m_ItemClone;

    /// <summary>
    /// 虚拟渠道对应的id列表
    /// </summary>
    public int[] KChannelsLabelTextID = new int[7]
    {
        14448,
        13289,
        13733,
        6890,
        2070,
        8206,
        5333
    };

    /// <summary>
    /// 最小聊天框显示条数
    /// </summary>
    private int KMaxSmallMsg = 6;
    private float m_htmlOffy;
    /// <summary>
    /// Local Y for the next cloned chat row; each message moves it down by its drawn height, at
    /// least 40.
    /// </summary>
    private float m_itemOffy;

    private UIScrollView m_htmlScroll;
    private VoicePanel m_voicePanel;
    private bool m_canUpMsg;
    /// <summary>
    /// Key of the last message handled, blacklisted ones included, passed back to ChatManager on
    /// the next poll.
    /// </summary>
    private ulong m_lastMsgKey;
    /// <summary>
    /// Countdown to the next chat poll; it starts at 0, so the first Update polls at once.
    /// </summary>
    private float m_upMsgTime;
    /// <summary>
    /// Set only at the end of Start; ShowMessage and GetChatPanelSides return early until then.
    /// </summary>
    private bool hasLoaded;


    public static int GetPromptCacheNum
    {
        get { return promptInfo == null ? 0 : promptInfo.Count; }
    }

    /// <summary>
    /// 获得物品提示
    /// </summary>
    /// <param name="info"></param>
    public static void GoodsPrompt(Database.Cfgequipment info, int quality)
    {
        if (info == null)
            return;
        // Equipment prompts use the default count of 1.
        GoodsPrompt(ResourceType.Equip, info.Icon.ToString(), info.Name, quality);
    }

    /// <summary>
    /// 获得物品提示
    /// </summary>
    /// <param name="info"></param>
    public static void GoodsPrompt(Database.Cfgitem info, int num)
    {
        if (info == null)
            return;
        // Item prompts take quality from the config record and count from the caller.
        GoodsPrompt(ResourceType.Item, info.iconPath.ToString(), info.name, info.quality, num);
    }

    /// <summary>
    /// 获得物品提示
    /// </summary>
    public static void GoodsPrompt(ResourceType type, string icon, string name, int quality, int num = 1, int addParam = 0)
    {
        GoodsInfo goods = new GoodsInfo();
        goods.type = type;
        goods.icon = icon;
        goods.name = name;
        goods.quality = quality;
        goods.num = num;
        // addParam is shown only for Public prompts whose icon is "ExpIcon", as a percentage.
        goods.expAdd = addParam;

        promptInfo.Enqueue(goods);
    }

    public static void GoodsPrompt(string name, int num)
    {
        GoodsInfo goods = new GoodsInfo();
        // Tittle prompts have no icon and a fixed quality of 1; SetShowPrompt hides the icon for
        // this type.
        goods.type = ResourceType.Tittle;
        goods.icon = "";
        goods.name = name;
        goods.quality = 1;
        goods.num = num;
        promptInfo.Enqueue(goods);
    }

    public void ClearPromptInfo()
    {
        // Clears the static queue, dropping prompts queued by any caller.
        promptInfo.Clear();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitPromptInfo()
    {
        // 初始化滑动坐标
        promptPosTrs = transform.FindChild("GoodsPrompt/Offset");

        // Clones the Item template maxShowItem times under Offset; the template itself is never
        // shown by this code.
        GameObject parent = promptPosTrs.gameObject;
        GameObject item = promptPosTrs.FindChild("Item").gameObject;
        for (int i = 0; i < maxShowItem; ++i)
        {
            GameObject showItemTransform = NGUITools.AddChild(parent, item);
            showItem.Enqueue(new PromptInfo(showItemTransform.transform));
            allItemTransform[i] = showItemTransform.transform;
        }

        ResetAllItem();
    }

    /// <summary>
    /// 更新物品提示显示
    /// </summary>
    private void PromptUpdate()
    {
        // A new row is placed first, so the slide in UpdateInfoPos already accounts for the
        // updated curPosY.
        ShowPrompt();
        UpdateInfoPos();
    }

    /// <summary>
    /// 显示提示信息
    /// </summary>
    private void ShowPrompt()
    {
        if (promptInfo.Count == 0)
            return;

        // Throttles prompts to one per half second; with lastShowTime 9.0 and three queued, they
        // show at the first frames after 9.5, 10.0 and 10.5.
        if (Time.time > lastShowTime + promptWaitingTime)
        {
            lastShowTime = Time.time;
            SetShowPrompt(promptInfo.Dequeue());
        }
    }

    /// <summary>
    /// 设置将要播出的信息
    /// </summary>
    /// <param name="info"></param>
    private void SetShowPrompt(GoodsInfo info)
    {
        if (info == null)
            return;

        // Rotates the ring so the row reused is always the oldest one.
        PromptInfo old = showItem.Dequeue();
        showItem.Enqueue(old);
        // The row is placed at the current curPosY, and the next row goes 30 units lower.
        old.trans.localPosition = new Vector3(0, curPosY);
        curPosY -= 30;
        needUpdatePos = true;

        // 物品
        if (info.icon == "Liveness")
        {
            old.icon.gameObject.SetActive(false);
            info.name = "女神好感度";
        }
        else if (info.icon != "ExpIcon")
        {
            // UIResourPath picks the sprite by resource type and icon name.
            UIResourPath.SetAllIcon(info.type, old.icon, info.icon);
            old.icon.gameObject.SetActive(true);
        }
        else
        {   // 经验
            old.icon.gameObject.SetActive(false);
            // Experience rows show localized text in place of the queued name.
            info.name = Locale.TextManager.GetText_S(Locale.TextDef.role_exp);
        }
        // Public rows show "name  +num" in colour 1, plus "  (+expAdd%)" for ExpIcon: num 500,
        // expAdd 20 gives "name  +500  (+20%)". Tittle rows use the same form without the
        // percentage. Other rows show the name in its quality colour followed by "  x" and num.
        // The square-bracket tags are NGUI colour markup closed by [-].
        if (info.type == ResourceType.Public)
        {
            old.desc.text = string.Format("[{0}]{1}  +{2}[-]",
                Goods.GoodsValue.GetRGBColor(1), 
                info.name,
                info.num + (info.icon == "ExpIcon" && info.expAdd > 0 ? ("  (+" + info.expAdd + "%)") : ""));
            old.icon.MakePixelPerfect();
        }else if (info.type==ResourceType.Tittle)
        {
            old.icon.gameObject.SetActive(false);
            old.desc.text = string.Format("[{0}]{1}  +{2}[-]",
                Goods.GoodsValue.GetRGBColor(1),
                info.name,
                info.num);
        }
        else
        {
            old.desc.text = string.Format("[{0}]{1}[-]  x{2}",
                Goods.GoodsValue.GetRGBColor(info.quality),
                info.name,
                info.num);
        }
        // Runs after MakePixelPerfect, so the icon always ends at 30 by 30.
        old.icon.width = 30;
        old.icon.height = 30;
    }

    /// <summary>
    ///  根据情况改变位置
    /// </summary>
    private void UpdateInfoPos()
    {
        if (needUpdatePos)
        {
            // After 5 s with no new prompt, the strip keeps rising at 60 units/s until it passes
            // -curPosY + 100. With curPosY at -90 it stops at 190, about 1.7 s past 90. It then
            // snaps back and parks every row.
            if (lastShowTime < Time.time - promptContinueTime)
            {   // 显示所有的信息过后
                if (promptPosTrs.localPosition.y < -curPosY + 100) 
                {
                    promptPosTrs.localPosition += new Vector3(0, Time.deltaTime * 60);
                }
                else
                {   // 复位坐标
                    promptPosTrs.localPosition = Vector3.zero;
                    needUpdatePos = false;
                    curPosY = 0;
                    ResetAllItem();
                }
            }
            else
            {   // 正在显示
                // While prompts are arriving, the strip rises only until it reaches -curPosY, so
                // it moves up 30 for each row added.
                if (promptPosTrs.localPosition.y < -curPosY)
                {
                    promptPosTrs.localPosition += new Vector3(0, Time.deltaTime * 60);
                }
            }
        }
    }

    /// <summary>
    /// 重置所有面板位置
    /// </summary>
    private void ResetAllItem()
    {
        for (int i = 0; i < allItemTransform.Length; ++i)
        {
            allItemTransform[i].localPosition = improssiblePos;
        }
    }

    void Start()
    {
        // Destory removes these same handlers; delegates for the same method and target compare
        // equal, so -= with a new delegate works.
        Game.Sig.Setting.slot_RecvSettingInfoEX += InitSetting;
        Game.Sig.scene.slot_ExitScene += new Game.SigDef.ExitScene(ExitScene);
        Game.Sig.scene.slot_EnterScene += new Game.SigDef.EnterScene(EnterScene);

        // These lookups need the ChatNode, Chat-Panel/Text and ItemClone children to exist.
        m_chatNode = transform.Find("ChatNode");
        m_htmlS = Common.UnityUtils.RequireComponent<CNGUIHTML>(m_chatNode.Find("Chat-Panel/Text").gameObject);
        m_htmlScroll = m_chatNode.Find("Chat-Panel").GetComponent<UIScrollView>();
        m_ItemClone = m_chatNode.FindChild("ItemClone");

        InitHtml(m_htmlS);
        InitComponent();
        // Set last, so messages polled before setup finishes are ignored rather than drawn into
        // missing nodes.
        hasLoaded = true;
    }

    void Update()
    {
        // 提示信息
        PromptUpdate();

        // Polls chat once per second, independent of frame rate.
        m_upMsgTime -= Time.deltaTime;
        if (m_upMsgTime <= 0)
        {
            m_upMsgTime = 1.0f;
            UpdateMsg();
        }
    }

    /// <summary>
    /// Teardown the owner must call; it does not destroy the GameObject. It also clears the static
    /// prompt queue for everyone.
    /// </summary>
    public void Destory()
    {
        ClearPromptInfo();

        Game.Sig.Setting.slot_RecvSettingInfoEX -= InitSetting;
        Game.Sig.scene.slot_ExitScene -= new Game.SigDef.ExitScene(ExitScene);
        Game.Sig.scene.slot_EnterScene -= new Game.SigDef.EnterScene(EnterScene);

        if ((null != Common.UIManager.Instance))
        {
            ChatPanel chatPanel = Common.UIManager.Instance.FindUISceneByType<ChatPanel>(false);
            if (null != chatPanel)
            {
                // Unhooks the full chat's close callback only if the UI manager and that panel
                // still exist.
                chatPanel.OnChatPanelClose -= ShowSimpleChat;
            }
        }

        m_chatNode = null;
    }

    private void EnterScene(int mapID)
    {
        m_canUpMsg = true;
    }

    private void ExitScene(int mapID)
    {
        m_canUpMsg = false;
    }

    /// <summary>
    /// Slots 0 and 5 are forced on. Slots 1, 2, 3, 4 and 6 follow the world, private, team, guild
    /// and system switches in GameSettingData.
    /// </summary>
    private void InitSetting(GameSettingData.GameSettingType type)
    {
        m_setting[0] = true;
        m_setting[5] = true;
        m_setting[1] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg);
        m_setting[2] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg);
        m_setting[3] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg);
        m_setting[4] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg);
        m_setting[6] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_SystemMsg);

        m_setting[0] = true;
        m_setting[5] = true;
        // The changed setting named by type is read again after the full refresh.
        switch (type)
        {
            case GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg:
                m_setting[1] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg:
                m_setting[2] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg:
                m_setting[3] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg:
                m_setting[4] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_SystemMsg:
                m_setting[6] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_SystemMsg);
                break;
        }
    }

    /// <summary>
    /// 初始化聊天文本宽度
    /// </summary>
    /// <param name="html"></param>
    public void InitHtml(CNGUIHTML html)
    {
        if (null == html || null == html.transform)
        {
            return;
        }
        UIPanel panel = NGUITools.FindInParents<UIPanel>(html.transform);
        // Lines wrap at 92% of the enclosing panel width, or of 1024 with no panel; a 500-wide
        // panel gives 460.
        int maxLineWidth = (int)((null == panel ? 1024 : panel.width) * 0.92f);
		html.maxLineWidth = maxLineWidth;
        
        Rigidbody rgb = null == panel ? null : panel.transform.GetComponent<Rigidbody>();
        if (null != rgb)
        {
            // A Rigidbody on the panel, if any, is made kinematic.
            rgb.isKinematic = true;
        }
    }

    private void InitComponent()
    {
        InitPromptInfo();
        m_chatNode.FindChild("Chat-Panel");
        Transform trans = m_chatNode.FindChild("Voice");
        if (null != trans)
        {
            // VoicePanel is added only when a Voice child exists.
            m_voicePanel = trans.gameObject.AddComponent<VoicePanel>();
        }
        InitEvent();
    }

    private void InitEvent()
    {
        // The close button opens the full chat panel and hides this strip.
        UIEventListener.Get(m_chatNode.FindChild("Ex/Button-Close").gameObject).onClick += OnClick_OpenChatPanel;
    }

	/// <summary>
	/// Keeps at most KMaxSmallMsg rows by removing the oldest children first. With 8 rows and a
	/// limit of 6, two are removed.
	/// </summary>
	private void CheckMax(Transform parent,UIScrollView scroll,UIPanel panel)
    {
        if (parent.childCount > KMaxSmallMsg)
        {
            int removeCount = parent.childCount - KMaxSmallMsg;

            Transform recycleGo = parent;

            for (int i = 0; i < removeCount; i++)
            {
                GameObject go = recycleGo.GetChild(0).gameObject;
                if (go != null && i < removeCount)
                {
                    // Detaching first matters because Destroy is deferred to frame end; otherwise
                    // GetChild(0) would return the same child on the next pass.
                    go.transform.parent = null;
                    Object.Destroy(go);
                }
            }
        }
    }

	/// <summary>
	/// Draws the nodes into parent with HTMLUtilities.Draw at the shared line width and returns the
	/// Y offset Draw reports. A null parent returns offsetY unchanged.
	/// </summary>
	private float AddMsg(List<ChatNode> content, Transform parent, uint ik, string textColor, float offsetY = 0)
    {         
        if (null != parent)
        {            
			float retOffsetY = offsetY;
			UIPanel tempPanel = m_htmlScroll.transform.GetComponent<UIPanel>();
			retOffsetY = HTMLUtilities.Draw(parent, content, m_htmlS.maxLineWidth, retOffsetY, Singleton<ChatManager>.Instance.OnClickContent, false, false, textColor, false);
			offsetY = retOffsetY;
            // Trims the row container, not parent, so whole message rows are removed.
            CheckMax(m_htmlS.transform, m_htmlScroll, tempPanel);
			StartCoroutine(SetScrollAmount(m_htmlScroll));
        }
        return offsetY;
    }

    /// <summary>
    /// 让滚动条定位到最底
    /// </summary>
    /// <param name="scroll"></param>
    /// <returns></returns>
    private IEnumerator SetScrollAmount(UIScrollView scroll)
    {
		// Waits two frames so the newly drawn lines and the trimmed ones are counted in the scroll
		// bounds before it snaps. A drag amount of 1 pins the content to the bottom whether or not
		// it fits vertically.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        if (null != scroll)
        {
            if (scroll.isVerticallyFits)
            {
				scroll.SetDragAmount(0, 1, false);
            }else
			{
				scroll.SetDragAmount(0, 1, false);
			}
        }
    }
    
 	private void UpdateMsg()
    {
		// Asks ChatManager for messages across all channels, passing the last handled key so
		// earlier ones are not shown again.
		List<ChatManager.LocalMsg> listMsg = Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.ALL, 0, 4, m_lastMsgKey);
		for (int i=0; i<listMsg.Count; i++)
		{
			ShowMessage(listMsg[i]._info, listMsg[i]._key);
		}
    }
	
	private void ShowMessage(Network.Messages.GS2U_Chatinfo msg, ulong ik)
    {
        if (!hasLoaded)
        {
            return;
        }
        // Blacklisted senders are dropped, but m_lastMsgKey still moves past them.
        bool isMask = Singleton<FriendsManager>.Instance.IsInBlack(msg.m_senderID);
        if (isMask)
        {
            //被屏蔽人的玩家
            Debug.Log("Ignore msg from blacklist" + msg.m_content);
            m_lastMsgKey = ik;
            return;
        }

        PelnoTra.LocalPlayer player = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        if (player != null)
        {
            player.props.GetBaseProp<ulong>(RolebaseAttribute.Code);
        }

        // Every node in the final list is stamped with the sender code below, including the
        // prefixed channel and player nodes.
        ulong ownerCode = msg.m_senderCode;

        //需要解析颜色值
        List<ChatNode> list = HTMLUtilities.ParseContent(msg.m_content);

		// The out parameter replaces this value; an empty result falls back to
		// ChatManager.curColor2.
		string defaultColor="FFFFFF";
		Singleton<ChatManager>.Instance.CheckTextColor(list,out defaultColor);
		if (string.IsNullOrEmpty(defaultColor))
		{
			defaultColor = Singleton<ChatManager>.Instance.curColor2;
		}

        // 解析
        Singleton<ChatManager>.Instance.CheckQuickTeam(msg.m_channel, list);
        Singleton<ChatManager>.Instance.CheckGuild(list);
        Singleton<ChatManager>.Instance.CheckLoopTaskDonate(list);
        // 判断数据是否是复合数据
        for (int i = 0; i < list.Count; ++i)
        {
            ChatNode node = list[i];
            // Type 7 nodes need param1 as uint, param3 as ulong and param2 as float. With all
            // three valid, length is recorded in VoiceManager under "otherId_id", such as "42_7".
            if (node.m_type == 7)
            {
                uint id = 0;
                ulong otherId = 0;
                float length = 0;
                if ((uint.TryParse(node.m_param1, out id))
                    && (ulong.TryParse(node.m_param3, out otherId))
                    && (float.TryParse(node.m_param2, out length)))
                {
                    string key = string.Format("{0}_{1}", otherId, id);
                    Singleton<VoiceManager>.Instance.AddRecvsLen(key, length);
                }
            }
        }

        // The player node is inserted first and the channel node in front of it, so the line reads
        // channel, player, content.
        ChatNode playerNode = Singleton<ChatManager>.Instance.GetPlayerNode(msg.m_senderID, msg.m_senderName, (ChatChannel)msg.m_channel);
        {
            if (null != playerNode)
            {
                list.Insert(0, playerNode);
            }
        }
        ChatNode channelNode = Singleton<ChatManager>.Instance.GetChannelNode(msg, (uint)ik);
        list.Insert(0, channelNode);
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].m_ownerCode = ownerCode;
        }
 
        // Each message gets its own clone of ItemClone under the row container, placed at
        // m_itemOffy.
        GameObject mClone = (GameObject)Instantiate(m_ItemClone.gameObject);
        mClone.transform.parent = m_htmlS.transform;
        Common.UnityUtils.Reset(mClone.transform);
        mClone.transform.localPosition = new Vector3(mClone.transform.localPosition.x, m_itemOffy, 0);

        UIResourPath.GetChatChannel(mClone.transform.FindChild("Sprite").GetComponent<UISprite>(), (ChatChannel)msg.m_channel);

        Transform html = mClone.transform.FindChild("Text");
        float offset = AddMsg(list, html, (uint)ik, defaultColor);
        // Draw returns a negative offset; its size is the row height, at least 40. A result of -25
        // uses 40, and -70 uses 70.
        offset = Mathf.Abs(offset);
        if (offset < 40)
        {
            offset = 40;
        }
        m_itemOffy -= offset;

        // The key advances only after drawing; the blacklist branch above also advances it.
        m_lastMsgKey = ik;

        if (msg.m_channel == (uint)ChatChannel.CLIQUE)
        {
            // Messages on the CLIQUE channel are also passed to ChatMessagePanel with the same
            // node list.
            ChatMessagePanel.Open(list, msg.m_channel, (ulong)msg.m_senderID, ownerCode, defaultColor);
        }

        for (int i = 0; i < list.Count; ++i)
        {
            // Nodes are released only after every use above, so nothing after this may touch list.
            list[i].Release();
        }
    }

    /// <summary>
    /// Returns null before Start finishes or when the Sprite child has no UISprite; otherwise
    /// returns the sprite's sides relative to relativeTo.
    /// </summary>
    public Vector3[] GetChatPanelSides(Transform relativeTo)
    {
        if (!this.hasLoaded)
        {
            return null;
        }
        else
        {
            UISprite sprite = m_chatNode.transform.FindChild("Sprite").GetComponent<UISprite>();
            if (null != sprite)
            {
                return sprite.GetSides(relativeTo);
            }
        }
        return null;
    }

    private void OnClick_OpenChatPanel(GameObject go)
    {
        // Hides the strip by moving its parent to y -1000, taking x from this transform, not the
        // parent.
        transform.parent.localPosition = new Vector3(transform.localPosition.x, -1000f, 0);
        ChatPanel chatPanel = ChatPanel.Open();
        if (null != chatPanel)
        {
            // Subscribes with +=, so opening the full chat several times can add ShowSimpleChat
            // more than once. Destory removes it with -=.
            chatPanel.OnChatPanelClose += ShowSimpleChat;
        }
    }

    public void ShowSimpleChat()
    {
        // Returns the parent to y 0 when the full chat closes.
        transform.parent.localPosition = new Vector3(transform.localPosition.x, 0, 0);
    }
}
