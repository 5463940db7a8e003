/*
 * Client-side chat hub. It receives chat packets, drops those whose channel is switched off, and
 * keeps the newest 100 as LocalMsg entries, newest first. It also sends chat requests, keeps a
 * short history of sent node lists, and builds pooled ChatNode values of many numeric types.
 * Clicks on chat links are routed to tips, teleport, team, guild, voice and copy actions.
 * Initialize must run before any member that touches the message or history lists, and
 * Uninitialize nulls them again. Locally made messages, such as errors and system text, go through
 * the same Recv_ChatInfo path as server ones, so the channel switches apply to them too.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using UnityEngine;
using Network;

public class ChatManager : Singleton<ChatManager>
{
    /// <summary>
    /// Cap on m_allMsgList. After each insert, Recv_ChatInfo removes entries past index 99.
    /// </summary>
    public const int MaxMsgCount = 100;
    /// <summary>
    /// Number of distinct sent lines AddHistory keeps in m_historyList.
    /// </summary>
    private const int MaxHistoryCount = 5;

    /// <summary>
    /// Signature of OnCopyMsg. It receives the raw m_content of a stored packet, still in transfer
    /// form.
    /// </summary>
    public delegate void CopyMsgCallBack(string content);

    /// <summary>
    /// One stored incoming message: channel, the packet itself, local receive time, and a key used
    /// by CopyMessage and GetChatMsgsByChannel.
    /// </summary>
    public class LocalMsg
    {
        public ChatChannel _channel;
        public Network.Messages.GS2U_Chatinfo _info;
        public DateTime _time;
        /// <summary>
        /// Derived from Time.time in hundredths of a second. For example, Time.time 12.345 gives
        /// 1234.5, which truncates to 1234. Two messages stored within the same hundredth share a
        /// key.
        /// </summary>
        public ulong _key;
    }

    /// <summary>
    /// Newest message at index 0. Created in Initialize and null after Uninitialize.
    /// </summary>
    private List<LocalMsg> m_allMsgList;
    /// <summary>
    /// Oldest line first. Each inner list holds nodes that AddHistory retained.
    /// </summary>
    private List<List<ChatNode>> m_historyList;
    /// <summary>
    /// Counts nodes CreateNode had to allocate because the cache was empty.
    /// </summary>
    private int m_counter;
    public CopyMsgCallBack OnCopyMsg;
    protected NetMessageReg m_msgReg;

    /// <summary>
    /// Replaced in Initialize by a PlayerPrefs string keyed by the role id, defaulting to "000000".
    /// </summary>
    public string curColor = "000000";
    public string curColor2 = "FFFFFF";
    /// <summary>
    /// These five world-channel limits are defaults only; InitLimitSetting overwrites each one from
    /// the chatLimited_* config keys.
    /// </summary>
    public int m_worldChnMsgRepeatLimit = 4;
    public int m_worldChnMsgInternalStep = 120;
    public int m_worldChnMsgInternalMax = 3600;
    public int m_worldChnMsgLimitLenght = 15;
    public int m_worldChnMsgStaReset = 180;
    /// <summary>
    /// Channel used by both SendChatMsg overloads.
    /// </summary>
    public ChatChannel m_sendChannel = ChatChannel.WORLD;
    /// <summary>
    /// Indexed by the packet channel number 0..6. Entries 0 and 5 are forced on; the others mirror
    /// game settings.
    /// </summary>
    private bool[] m_setting = new bool[7];
    /// <summary>
    /// Node pool. Recycle adds to the end and CreateNode takes from the end, so the last node
    /// recycled is the first reused.
    /// </summary>
    private List<ChatNode> m_cache = new List<ChatNode>();
    /// <summary>
    /// Static, so all instances share it. Only GetFramesImage uses it.
    /// </summary>
    private static System.Random m_rand = new System.Random();

    public List<List<ChatNode>> historyList
    {
        // Returns the live list object, so callers see and can change AddHistory's data directly.
        get { return m_historyList; }
    }

    public int chatMsgCount
    {
        get { return m_allMsgList.Count; }
    }

    public bool[] setting
    {
        // Returns the same array Recv_ChatInfo filters with; writes through it change which
        // channels are stored.
        get { return m_setting; }
    }

    /// <summary>
    /// The network registration is created once and kept while non-null. The two lists are rebuilt
    /// on every call, and the settings event is subscribed on every call.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        if (m_msgReg == null)
        {
            m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[]
            {
                NetMessageReg.Bind<Network.Messages.GS2U_Chatinfo>(Recv_ChatInfo),
                NetMessageReg.Bind<Network.Messages.GS2U_ChatErrorResult>(OnRecv_ChatError)
            });
        }
        m_allMsgList = new List<LocalMsg>();
        m_historyList = new List<List<ChatNode>>();
        // Uses the role id as the PlayerPrefs key, so each role has its own stored colour.
        curColor = PlayerPrefs.GetString(PelnoTra.LPersistentData.lpRoleId.ToString(), "000000");
        // Must run after the lists exist; it reads game settings and config to fill m_setting and
        // the world limits.
        InitLimitSetting();
        // Keeps m_setting in step with later settings changes. Uninitialize removes this handler.
        Game.Sig.Setting.slot_RecvSettingInfoEX += InitSettingEX;
    }

    /// <summary>
    /// Empties both lists but keeps them and the network registration, so the manager stays usable
    /// after returning to login. Each history node gets one Release, matching the Retain in
    /// AddHistory.
    /// </summary>
    public void BackToLoginClearData()
    {
        m_allMsgList.Clear();
        foreach (List<ChatNode> history in m_historyList)
        {
            foreach (ChatNode node in history)
            {
                node.Release();
            }
        }
        m_historyList.Clear();
    }

    /// <summary>
    /// After this, m_allMsgList and m_historyList are null, and any member that reads them throws
    /// until Initialize runs again.
    /// </summary>
    public override void Uninitialize()
    {
        base.Uninitialize();
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        m_allMsgList.Clear();
        m_allMsgList = null;
        foreach (List<ChatNode> history in m_historyList)
        {
            foreach (ChatNode node in history)
            {
                node.Release();
            }
        }
        m_historyList.Clear();
        m_historyList = null;
        Game.Sig.Setting.slot_RecvSettingInfoEX -= InitSettingEX;
    }

    /// <summary>
    /// Maps settings to channel slots: 1 world, 2 private, 3 team, 4 guild, 6 system. Slots 0 and 5
    /// are always on.
    /// </summary>
    private void InitLimitSetting()
    {
        m_setting[0] = true;
        m_setting[5] = true;
        GameSettingData settingData = Singleton<GameSettingData>.Instance;
        m_setting[1] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg);
        m_setting[2] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg);
        m_setting[3] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg);
        m_setting[4] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg);
        m_setting[6] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_SystemMsg);
        m_worldChnMsgRepeatLimit = Cfgglobalsetup.GetInt("chatLimited_count");
        m_worldChnMsgInternalStep = Cfgglobalsetup.GetInt("chatLimited_time");
        m_worldChnMsgInternalMax = Cfgglobalsetup.GetInt("chatLimited_over");
        m_worldChnMsgLimitLenght = Cfgglobalsetup.GetInt("chatLimited_words");
        m_worldChnMsgStaReset = Cfgglobalsetup.GetInt("chatLimited_Reset");
    }

    /// <summary>
    /// The content goes through a type-0 node, so the server receives that node's transfer
    /// encoding, not the raw text. Receiver id and name default to 0 and empty.
    /// </summary>
    public void SendTextChat(ChatChannel channel, string content, ulong receiverID = 0UL, string receiverName = "")
    {
        Network.Messages.U2GS_ChatInfo request = new Network.Messages.U2GS_ChatInfo();
        request.m_channel = (sbyte)channel;
        request.m_content = GetTextNode(content).GetTransferText();
        request.m_receiverID = receiverID;
        request.m_receiverName = receiverName;
        Networker.Instance.SendMessage(request);
    }

    /// <summary>
    /// Sends content unchanged on m_sendChannel, so callers must pass text already in transfer
    /// form, as the list overload produces.
    /// </summary>
    public void SendChatMsg(string content)
    {
        Network.Messages.U2GS_ChatInfo request = new Network.Messages.U2GS_ChatInfo();
        request.m_channel = (sbyte)m_sendChannel;
        request.m_content = content;
        request.m_receiverID = 0UL;
        request.m_receiverName = "";
        Networker.Instance.SendMessage(request);
    }

    public void SendChatMsg(List<ChatNode> nodes)
    {
        // Concatenates the transfer text of each node in order.
        SendChatMsg(GetTransferContent(nodes));
    }

    /// <summary>
    /// Asks the server for a voice clip identified by sender role id and key.
    /// </summary>
    private void SendRequestAudio(ulong roleID, uint key)
    {
        Network.Messages.U2GS_ReqChatVoice request = new Network.Messages.U2GS_ReqChatVoice();
        request.m_key = key;
        request.m_playerID = roleID;
        Networker.Instance.SendMessage(request);
    }

    /// <summary>
    /// Single entry for server packets and locally built ones. Filtering, localization, keying and
    /// trimming all happen here.
    /// </summary>
    private void Recv_ChatInfo(Network.Messages.GS2U_Chatinfo msg)
    {
        // The bounds test keeps unexpected channel numbers from indexing past m_setting. Muted
        // channels are dropped before anything is stored.
        if (msg.m_channel < 0 || msg.m_channel >= m_setting.Length || !m_setting[msg.m_channel])
        {
            return;
        }
        // For channels 6, 4 and 3 the content is passed through Cfgserverstrings.Localize before
        // storage. This includes locally made system messages, which also use channel 6.
        if (msg.m_channel == 6 || msg.m_channel == 4 || msg.m_channel == 3)
        {
            msg.m_content = Cfgserverstrings.Localize(msg.m_content);
        }
        LocalMsg localMsg = new LocalMsg();
        localMsg._channel = (ChatChannel)msg.m_channel;
        localMsg._info = msg;
        localMsg._time = GameTime.GetCurDateTime;
        localMsg._key = (uint)(Time.time * 100f);
        // Inserting at 0 keeps the list newest first, which GetChatMsgsByChannel and
        // GetOneChatMsgByChannel depend on.
        m_allMsgList.Insert(0, localMsg);
        // Each call adds one entry, so at most one removal happens here. The 101st entry, at index
        // 100, is the oldest.
        while (m_allMsgList.Count > MaxMsgCount)
        {
            m_allMsgList.RemoveAt(MaxMsgCount);
        }
    }

    /// <summary>
    /// Turns an error code into a system-channel chat line. Codes -1 and -8 share a text. Any other
    /// code leaves text empty, so nothing is shown.
    /// </summary>
    private void OnRecv_ChatError(Network.Messages.GS2U_ChatErrorResult msg)
    {
        string text = "";
        switch (msg.m_reason)
        {
            case -1:
            case -8:
                text = TextManager.GetText_S(TextDef.I_5);
                break;
            case -2:
                text = TextManager.GetText_S(TextDef.J_5);
                break;
            case -5:
                text = TextManager.GetText_S(TextDef.G_5);
                break;
            case -7:
                text = TextManager.GetText_S(TextDef.E_6);
                break;
        }
        if (text.Length > 0)
        {
            // Goes through Recv_ChatInfo as channel 6, so it is dropped when system messages are
            // switched off. The node is released once its transfer text is taken.
            ChatNode node = GetTextNode(text);
            Network.Messages.GS2U_Chatinfo info = new Network.Messages.GS2U_Chatinfo();
            info.m_channel = 6;
            info.m_content = node.GetTransferText();
            info.m_senderName = "";
            node.Release();
            Recv_ChatInfo(info);
        }
    }

    /// <summary>
    /// Shows text as a channel-6 message. As with errors, the system switch in m_setting[6] decides
    /// whether it is kept.
    /// </summary>
    public void SystemMsg(string msg)
    {
        ChatNode node = GetTextNode(msg);
        Network.Messages.GS2U_Chatinfo info = new Network.Messages.GS2U_Chatinfo();
        info.m_channel = 6;
        info.m_content = node.GetTransferText();
        info.m_senderName = "";
        info.m_senderVip = 0;
        Recv_ChatInfo(info);
    }

    /// <summary>
    /// Builds the node inline instead of through GetTextNode, then stores it on any channel.
    /// Recv_ChatInfo still applies the channel switch and the localization for channels 3, 4 and 6.
    /// </summary>
    public void Message(ChatChannel channel, string msg)
    {
        ChatNode node = CreateNode();
        node.m_type = 0;
        node.m_param1 = msg;
        Network.Messages.GS2U_Chatinfo info = new Network.Messages.GS2U_Chatinfo();
        info.m_channel = (sbyte)channel;
        info.m_content = node.GetTransferText();
        info.m_senderName = "";
        info.m_senderVip = 0;
        Recv_ChatInfo(info);
    }

    public void Message(Network.Messages.GS2U_Chatinfo info)
    {
        // Lets callers inject a complete packet; it is filtered exactly like one from the server.
        Recv_ChatInfo(info);
    }

    /// <summary>
    /// keeps the last sent lines, skipping duplicates
    /// </summary>
    public void AddHistory(List<ChatNode> nodes)
    {
        if (nodes == null)
        {
            return;
        }
        // Duplicates are found by comparing full transfer strings. When a duplicate is found,
        // nothing changes, including the order of existing entries.
        string content = GetTransferContent(nodes);
        int historyCount = m_historyList.Count;
        for (int i = 0; i < historyCount; i++)
        {
            if (content.Equals(GetTransferContent(m_historyList[i])))
            {
                return;
            }
        }

        List<ChatNode> history;
        // Below the cap a new inner list is made. At the cap, the oldest inner list object is
        // cleared, removed and reused for the new line.
        if (historyCount < MaxHistoryCount)
        {
            history = new List<ChatNode>();
        }
        else
        {
            history = m_historyList[0];
            history.Clear();
            m_historyList.RemoveAt(0);
        }

        for (int i = 0; i < nodes.Count; i++)
        {
            // Type-6 nodes are left out of the stored copy.
            if (nodes[i].m_type == 6)
            {
                continue;
            }
            // An empty param1 is logged with the node index, but the node is still stored.
            if (nodes[i].m_param1.Length == 0)
            {
                ULogFile.sharedInstance.LogError("error" + i);
            }
            // The history holds its own reference; BackToLoginClearData and Uninitialize release
            // it later.
            nodes[i].Retain();
            history.Add(nodes[i]);
        }
        m_historyList.Add(history);

        if (m_historyList.Count > MaxHistoryCount)
        {
            foreach (ChatNode node in m_historyList[0])
            {
                node.Release();
            }
            m_historyList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Walks the newest-first list and counts only matching messages. Those with a match index
    /// from begin up to but not including end are collected, and inserting at 0 returns them
    /// oldest first. The walk stops at the message whose key equals laskKey, so messages from that
    /// one on are never returned. Example: begin 0, end 9 on ALL gives up to the nine newest
    /// messages, oldest first.
    /// </summary>
    public List<LocalMsg> GetChatMsgsByChannel(ChatChannel channel, int begin, int end, ulong laskKey = 0)
    {
        int matched = 0;
        List<LocalMsg> result = new List<LocalMsg>();
        for (int i = 0; i < m_allMsgList.Count; i++)
        {
            LocalMsg msg = m_allMsgList[i];
            if (channel == ChatChannel.ALL || msg._channel == channel)
            {
                // Only messages that pass the channel test are compared with laskKey. With the
                // default 0, a matching message whose key is 0 (stored before Time.time reached
                // 0.01) also ends the walk.
                if (laskKey == msg._key)
                {
                    break;
                }
                if (matched >= begin && matched <= end)
                {
                    result.Insert(0, msg);
                }
                matched++;
            }
            // Checked after every entry, matching or not. With end 0, the loop stops after looking
            // only at index 0.
            if (matched >= end)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// The index counts matching messages only, with 0 the newest. It can never exceed the total
    /// count, so larger indexes return null at once. A negative index never matches and also
    /// returns null.
    /// </summary>
    public LocalMsg GetOneChatMsgByChannel(ChatChannel channel, int index)
    {
        if (index >= m_allMsgList.Count)
        {
            return null;
        }
        int matched = 0;
        foreach (LocalMsg msg in m_allMsgList)
        {
            if (channel == ChatChannel.ALL || msg._channel == channel)
            {
                if (index == matched)
                {
                    return msg;
                }
                matched++;
            }
        }
        return null;
    }

    /// <summary>
    /// Settings-change handler. Only the slot for the changed type is reread; slots 0 and 5 are
    /// forced on again on every call.
    /// </summary>
    private void InitSettingEX(GameSettingData.GameSettingType type)
    {
        m_setting[0] = true;
        m_setting[5] = true;
        GameSettingData settingData = Singleton<GameSettingData>.Instance;
        switch (type)
        {
            case GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg:
                m_setting[1] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg:
                m_setting[2] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg:
                m_setting[3] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg:
                m_setting[4] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_SystemMsg:
                m_setting[6] = settingData.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_SystemMsg);
                break;
        }
    }

    /// <summary>
    /// handle a click on a chat link
    /// </summary>
    public void OnClickContent(GameObject go)
    {
        // The node comes from the listener's parameter. A parameter of another type makes the cast
        // throw, and a null one ends the click.
        ChatNode node = (ChatNode)go.GetComponent<UIEventListener>().parameter;
        if (node == null)
        {
            return;
        }
        switch ((TNodeType)node.m_type)
        {
            // Here param2 holds the role id and m_ownerCode the code. TryParse sets 0 on failure,
            // and OnClickLinkPlayer ignores a role id of 0.
            case TNodeType.Player:
            {
                ulong roleId = 0UL;
                ulong.TryParse(node.m_param2, out roleId);
                OnClickLinkPlayer(go, node.m_ownerCode, roleId, node.m_param1);
                break;
            }
            // This layout differs from Player: param2 holds the code and param3 the role id.
            case TNodeType.PlayerEx:
            {
                uint code = 0u;
                uint.TryParse(node.m_param2, out code);
                ulong roleId = 0UL;
                ulong.TryParse(node.m_param3, out roleId);
                OnClickLinkPlayer(go, code, roleId, node.m_param1);
                break;
            }
            case TNodeType.Item:
            case TNodeType.Equipment:
            {
                // The id comes from param2, or from param1 when param2 does not parse to a nonzero
                // value. Type 5, the value GetEquipNode sets, shows a tip by uid and owner code.
                // Otherwise ids below 30000 are item ids and the rest are equipment config ids.
                // For example, param1 "31000" with an empty param2 gives 31000, which is looked up
                // in Cfgequipment, and an unknown id shows nothing.
                ulong id = 0UL;
                ulong.TryParse(node.m_param2, out id);
                if (id == 0UL)
                {
                    ulong.TryParse(node.m_param1, out id);
                }
                if (node.m_type == 5)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(id, node.m_ownerCode, go, (ButtonInformation)null, (ButtonInformation)null, (ButtonInformation)null, true);
                }
                else if (id < 30000UL)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)id, go, false, (ButtonInformation)null, (ButtonInformation)null, (ButtonInformation)null, true);
                }
                else
                {
                    Cfgequipment equipData = Cfgequipment.Get((int)id);
                    if (equipData != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)id, equipData.QualityType, false, go);
                    }
                }
                break;
            }
            case TNodeType.Rune:
            {
                ulong uuid = 0UL;
                ulong.TryParse(node.m_param2, out uuid);
                Singleton<UICommon.BaseTips>.Instance.RuneTipsShow(go, uuid);
                break;
            }
            case TNodeType.Position:
            {
                int mapId = 0;
                int.TryParse(node.m_param2, out mapId);
                Vector2 pos = default(Vector2);
                // param1 is cut at its first '[' and overwritten on the node itself, then split on
                // brackets and commas. For example, "abc[12.5,30]" becomes "[12.5,30]", which
                // yields pos (12.5, 30). Any other shape leaves pos at (0, 0), but the prompt is
                // still shown.
                int bracket = node.m_param1.IndexOf("[", 0);
                if (bracket >= 0)
                {
                    node.m_param1 = node.m_param1.Substring(bracket);
                }
                string[] coords = node.m_param1.Split(new char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries);
                float coordX;
                float coordY;
                if (coords.Length == 2 && float.TryParse(coords[0], out coordX) && float.TryParse(coords[1], out coordY))
                {
                    pos.x = coordX;
                    pos.y = coordY;
                }
                GotoPositionPrompt(go, mapId, pos);
                break;
            }
            case TNodeType.Audio:
            {
                // For voice links, the key is read from param1 and the code from param3.
                ulong code = 0UL;
                uint key = 0u;
                uint.TryParse(node.m_param1, out key);
                ulong.TryParse(node.m_param3, out code);
                OnClickAudio(go, code, key);
                break;
            }
            case TNodeType.Team:
            {
                // When the team menu is inactive, only a prompt is shown. Otherwise team operation
                // 3 is requested for the leader id in param2.
                if (!MainMenuPanel.IsMenuActive(TMenuType.Team))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_28), null, null, 0, MsgPriority.Low, true, true);
                    break;
                }
                ulong leaderId = 0UL;
                ulong.TryParse(node.m_param2, out leaderId);
                Singleton<NewTeamManager>.Instance.RequestTeamOp(3, leaderId, 0UL);
                break;
            }
            case TNodeType.TeamS:
            {
                if (!MainMenuPanel.IsMenuActive(TMenuType.Team))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_28), null, null, 0, MsgPriority.Low, true, true);
                    break;
                }
                // param3 has the form map_min=max. For example, "1001_30=60" gives map 1001 with
                // levels 30 to 60. A missing '_' or '=' ends the click silently. A part that fails
                // to parse becomes 0.
                string limit = node.m_param3;
                int mapSep = limit == null ? -1 : limit.IndexOf('_');
                if (mapSep < 0)
                {
                    break;
                }
                int mapId = 0;
                int.TryParse(limit.Substring(0, mapSep), out mapId);
                string levels = limit.Substring(mapSep + 1);
                int levelSep = levels.IndexOf('=');
                if (levelSep < 0)
                {
                    break;
                }
                uint minLevel = 0u;
                uint maxLevel = 0u;
                uint.TryParse(levels.Substring(0, levelSep), out minLevel);
                uint.TryParse(levels.Substring(levelSep + 1), out maxLevel);
                ulong leaderId = 0UL;
                ulong.TryParse(node.m_param2, out leaderId);
                OnClickRapidTeam(go, leaderId, mapId, minLevel, maxLevel);
                break;
            }
            case TNodeType.Guild:
            {
                // Acts only when the player has no guild, that is guildID 0, and param1 parses to
                // a nonzero guild id.
                if (Singleton<Guild.GuildManager>.Instance.guildID > 0UL)
                {
                    break;
                }
                ulong guildId = 0UL;
                if (!ulong.TryParse(node.m_param1, out guildId) || guildId == 0UL)
                {
                    break;
                }
                Network.Messages.U2GS_RequestJoinGuild request = new Network.Messages.U2GS_RequestJoinGuild();
                request.m_guildID = guildId;
                Networker.Instance.SendMessage(request);
                break;
            }
            case TNodeType.LoopTaskDonate:
            {
                ulong donateGuildId = 0UL;
                // The donation must belong to the player's own guild, given in param1. param2 is
                // "roleId_name" and param3 the item id as a ushort. For example, param2 "123_abc"
                // with param3 "205" asks to give item 205 to role 123.
                if (!ulong.TryParse(node.m_param1, out donateGuildId) || donateGuildId != Singleton<Guild.GuildManager>.Instance.guildID)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_donation_string8), null, null, 0, MsgPriority.Low, true, true);
                    break;
                }
                if (node.m_param2 == null)
                {
                    break;
                }
                string[] donor = node.m_param2.Split(new char[] { '_' });
                if (donor.Length < 2)
                {
                    break;
                }
                ulong roleID = 0UL;
                ushort itemID = 0;
                if (!ulong.TryParse(donor[0], out roleID) || !ushort.TryParse(node.m_param3, out itemID))
                {
                    break;
                }
                string roleName = donor[1];
                if (roleID == 0UL || itemID == 0)
                {
                    break;
                }
                // A player cannot answer their own request, so this shows a prompt.
                if (roleID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_donation_string7), null, null, 0, MsgPriority.Low, true, true);
                    break;
                }
                int countInBag;
                Cfgitem itemData = null;
                Cfgequipment equipData = null;
                // The same 30000 split as item links: below it the bag item count and item config
                // are used, otherwise the equipment count and equipment config.
                if (itemID < 30000)
                {
                    countInBag = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(itemID);
                    itemData = Cfgitem.GetFromDict(itemID);
                }
                else
                {
                    countInBag = Singleton<Goods.BackpackInfoManager>.Instance.GetEquipCountInBag(itemID);
                    equipData = Cfgequipment.Get(itemID);
                }
                if (countInBag < 1)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_donation_string10), null, null, 0, MsgPriority.Low, true, true);
                    break;
                }
                ButtonInformation okButton = new ButtonInformation();
                ButtonInformation cancelButton = new ButtonInformation();
                okButton.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.C_4);
                cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                // The lambda captures roleID and itemID, so the request sent on OK uses the values
                // parsed at click time.
                okButton.buttonDelegate = delegate(GameObject button)
                {
                    Singleton<Guild.GuildManager>.Instance.GuildLoopTask_Give_Request(roleID, itemID);
                };
                string text = string.Format(TextManager.GetText_S(TextDef.guild_donation_string1), itemData != null ? itemData.name : equipData.Name, roleName);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, okButton, cancelButton, 0, MsgPriority.Low, true, true);
                break;
            }
            case TNodeType.ChannelEx:
            {
                // param1 is the channel and param2 the key, the layout GetChannelNode writes.
                // TryParse replaces the initial 6 and sets 0 on failure, so only text that parses
                // to 6 skips copying.
                uint key = 0u;
                uint.TryParse(node.m_param2, out key);
                int channel = 6;
                int.TryParse(node.m_param1, out channel);
                if (channel != 6)
                {
                    CopyMessage(key);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Does nothing in maps MapUtil reports as cross or wedding maps, or when no scene is active
    /// and both checks accept a null setting. Clicking one's own name shows a prompt, and role id 0
    /// is ignored.
    /// </summary>
    private void OnClickLinkPlayer(GameObject go, ulong code, ulong paramid, string name)
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        Cfgmapsetting mapSetting = scene == null ? null : Cfgmapsetting.Get(scene.mapId);
        if (MapUtil.MapIsInCross(mapSetting) || MapUtil.MapIsWedding(mapSetting))
        {
            return;
        }
        if (paramid == PelnoTra.LPersistentData.lpRoleId)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.chat_can_not_opt_lp_self), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        if (paramid != 0UL)
        {
            Singleton<FriendsManager>.Instance.ReqestFriendForLook(paramid);
        }
    }

    /// <summary>
    /// An unknown map id returns without a prompt. Because the OK handler reads
    /// WorldState.activeScene when pressed, not when the prompt opens, it acts on the scene current
    /// at that moment.
    /// </summary>
    private void GotoPositionPrompt(GameObject go, int mapid, Vector2 pos)
    {
        Cfgmapsetting map = Cfgmapsetting.Get(mapid);
        if (map == null)
        {
            return;
        }
        ButtonInformation okButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        okButton.buttonName = TextManager.GetText_S(TextDef.luckDraw_btnGotoLuckDraw);
        okButton.buttonDelegate = delegate(GameObject button)
        {
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            PelnoTra.PlayerController controller = player.actionCmdController as PelnoTra.PlayerController;
            // Current actions, pending moves and joystick entries are cleared and the state
            // machine is set to state 1 before Transfer2Pos is requested.
            controller.Clear();
            if (controller.IsActionExecuting())
            {
                controller.StopAction();
            }
            controller.blackboard.Erase_MoveTo();
            controller.blackboard.Erase_JoystickCmd();
            controller.blackboard.Erase_JoystickCmdEnd();
            player.fsm.TransTo(1u, null);
            PelnoTra.Scene.Transfer2Pos((uint)map.id, pos.x, pos.y);
        };
        cancelButton.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.D_4);
        string text = TextManager.GetText_S(TextDef.map_transfer_to_confirm) + ": " + map.show_name + "?";
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, okButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    private void OnClickAudio(GameObject go, ulong code, uint key)
    {
        // Playback is handled entirely by VoiceManager, keyed by code and key.
        Singleton<VoiceManager>.Instance.PlayAudio(code, key, go);
    }

    /// <summary>
    /// With no scene or local player, role id and level are both 0. uint MaxValue for both limits
    /// means no range was given. Comparisons of uint limits with the int level are done as long
    /// values, so they are numeric.
    /// </summary>
    private void OnClickRapidTeam(GameObject go, ulong paramid, int mapid, uint minLevel = uint.MaxValue, uint maxLevel = uint.MaxValue)
    {
        PelnoTra.LocalPlayer player = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        ulong roleId = player == null ? 0UL : player.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        int level = player == null ? 0 : player.props.GetBaseProp<int>(RolebaseAttribute.Level);
        if (roleId == paramid)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.map_quick_team_target_is_self), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        Cfgmapsetting map = Cfgmapsetting.Get(mapid);
        // A missing map or a player level below the map's entry level is refused. The map's
        // minimum is appended to the text only when the map exists.
        if (map == null || map.playerEnter_MinLevel > level)
        {
            string text = TextManager.GetText_S(TextDef.map_copy_level_limit);
            text += map != null ? map.playerEnter_MinLevel.ToString() : "";
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        if (minLevel == uint.MaxValue && maxLevel == uint.MaxValue)
        {
            Network.Messages.U2GS_QuickJoinTeam request = new Network.Messages.U2GS_QuickJoinTeam();
            request.m_roleID = paramid;
            request.m_mapID = (uint)mapid;
            Networker.Instance.SendMessage(request);
            return;
        }
        if (minLevel > level)
        {
            string text = TextManager.GetText_S(TextDef.map_copy_level_limit);
            text += minLevel.ToString();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        // The maximum is exclusive. For example, level 60 with range 30=60 is refused, and a
        // maximum that failed to parse becomes 0, which refuses every level from 0 up.
        if (maxLevel <= level)
        {
            string text = TextManager.GetText_S(TextDef.map_copy_level_limit_max);
            text += maxLevel.ToString();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        Network.Messages.U2GS_QuickJoinTeam joinRequest = new Network.Messages.U2GS_QuickJoinTeam();
        joinRequest.m_roleID = paramid;
        joinRequest.m_mapID = (uint)mapid;
        Networker.Instance.SendMessage(joinRequest);
    }

    /// <summary>
    /// Calls OnCopyMsg for every stored message whose key matches, and does nothing if no handler
    /// is set. Any nonzero id returns true, even without a match. U2GS_CopyChat is sent unless
    /// achievement 503 is already complete.
    /// </summary>
    private bool CopyMessage(uint id)
    {
        for (int i = 0; i < m_allMsgList.Count; i++)
        {
            if (m_allMsgList[i]._key == id && OnCopyMsg != null)
            {
                OnCopyMsg(m_allMsgList[i]._info.m_content);
            }
        }
        if (id > 0u)
        {
            if (!Singleton<AchievementManager>.Instance.AchieveIsComplete(503))
            {
                Networker.Instance.SendMessage(new Network.Messages.U2GS_CopyChat());
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reuses the last cached node after resetting its owner code and params, or else allocates a
    /// new one. Both paths set type -1 and call Retain once, and callers set the real type
    /// afterwards.
    /// </summary>
    private ChatNode CreateNode()
    {
        ChatNode node;
        if (m_cache.Count > 0)
        {
            node = m_cache[m_cache.Count - 1];
            m_cache.RemoveAt(m_cache.Count - 1);
            node.m_ownerCode = 0UL;
            node.m_param1 = "";
            node.m_param2 = "";
            node.m_param3 = "";
        }
        else
        {
            node = new ChatNode();
            m_counter++;
        }
        node.m_type = -1;
        node.Retain();
        return node;
    }

    /// <summary>
    /// The node is added with no reset; CreateNode clears it when it is handed out again.
    /// </summary>
    public void Recycle(ChatNode node)
    {
        m_cache.Add(node);
    }

    /// <summary>
    /// Display text of each node joined in order. An empty list gives "".
    /// </summary>
    public string GetDisplayContent(List<ChatNode> msg)
    {
        string content = "";
        for (int i = 0; i < msg.Count; i++)
        {
            content += msg[i].GetDisplayText();
        }
        return content;
    }

    public string GetTransferContent(List<ChatNode> msg)
    {
        string content = "";
        for (int i = 0; i < msg.Count; i++)
        {
            content += msg[i].GetTransferText();
        }
        return content;
    }

    /// <summary>
    /// Same as CreateNode but clears all params explicitly, including on a newly allocated node.
    /// </summary>
    public ChatNode GetEmptyNode()
    {
        ChatNode node = CreateNode();
        node.m_type = -1;
        node.m_param1 = "";
        node.m_param2 = "";
        node.m_param3 = "";
        return node;
    }

    /// <summary>
    /// Type 103 link holding the channel number and message key, which the ChannelEx branch of
    /// OnClickContent reads back.
    /// </summary>
    public ChatNode GetChannelNode(Network.Messages.GS2U_Chatinfo msg, uint key)
    {
        ChatNode node = CreateNode();
        node.m_type = 103;
        node.m_param1 = msg.m_channel.ToString();
        node.m_param2 = key.ToString();
        return node;
    }

    public ChatNode GetPlayerNode(ulong playerID, string playerName, ChatChannel ch)
    {
        // A sender node is made only for world, team, clique and current channels with a non-empty
        // name. Otherwise callers get null.
        bool hasSender = ch == ChatChannel.WORLD || ch == ChatChannel.TEAM || ch == ChatChannel.CLIQUE || ch == ChatChannel.CURRENT;
        if (hasSender && playerName.Length > 0)
        {
            ChatNode node = CreateNode();
            node.m_type = 1;
            node.m_param1 = playerName;
            node.m_param2 = playerID.ToString();
            return node;
        }
        return null;
    }

    public ChatNode GetTextNode(string text)
    {
        // Type 0 with the text in param1; SendTextChat and the error path rely on this encoding.
        ChatNode node = CreateNode();
        node.m_type = 0;
        node.m_param1 = text;
        node.m_param2 = "";
        node.m_param3 = "";
        return node;
    }

    public ChatNode GetColorNode(string color)
    {
        ChatNode node = CreateNode();
        // Type 104 marks the colour node that CheckTextColor looks for.
        node.m_type = 104;
        node.m_param1 = color;
        node.m_param2 = "";
        node.m_param3 = "";
        return node;
    }

    public ChatNode GetFramesImage(HTMLUtilities.TFace face)
    {
        ChatNode node = CreateNode();
        node.m_type = 3;
        node.m_param1 = face.m_prefix;
        node.m_param2 = face.m_fps.ToString();
        // Frame faces get param3 "-" plus a random value from 1 to 19, since the upper bound of
        // Next is exclusive, e.g. "-7". Other faces copy face.loop.
        if (face.m_type == HTMLUtilities.TFaceType.Frames)
        {
            node.m_param3 = "-" + m_rand.Next(1, 20);
        }
        else
        {
            node.m_param3 = face.loop;
        }
        return node;
    }

    public ChatNode GetItemNode(int id)
    {
        // Returns null when the id is not in Cfgitem, so callers must check. param1 comes from the
        // config row, param2 from the argument.
        Cfgitem itemData = Cfgitem.GetFromDict(id);
        if (itemData == null)
        {
            return null;
        }
        ChatNode node = CreateNode();
        node.m_type = 2;
        node.m_param1 = itemData.id.ToString();
        node.m_param2 = id.ToString();
        return node;
    }

    public ChatNode GetRuneNode(ulong uuid)
    {
        // Null when the rune is unknown to RuneManager or has no config row.
        Network.Messages.RuneInfo rune = Singleton<Rune.RuneManager>.Instance.GetRuneInfo(uuid);
        Cfgrune runeData = rune == null ? null : Cfgrune.Get((int)rune.m_runeID);
        if (runeData == null)
        {
            return null;
        }
        ChatNode node = CreateNode();
        node.m_type = 9;
        node.m_param1 = runeData.ID.ToString();
        node.m_param2 = uuid.ToString();
        return node;
    }

    public ChatNode GetEquipNode(ulong uuid)
    {
        // Requires the uid to be in the backpack, to be an EquipInfo, and to have an equipment
        // config row; otherwise null. Type 5 makes OnClickContent show the tip by uid.
        Goods.GoodsInfoBase goods = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByUID(uuid);
        Goods.EquipInfo equipment = goods as Goods.EquipInfo;
        Cfgequipment equipData = goods == null ? null : Cfgequipment.GetFromDict((int)goods.m_id);
        if (equipData == null || equipment == null)
        {
            return null;
        }
        ChatNode node = CreateNode();
        node.m_type = 5;
        node.m_param1 = equipData.ID.ToString();
        node.m_param2 = uuid.ToString();
        node.m_param3 = equipment.m_quality.ToString();
        return node;
    }

    /// <summary>
    /// takes the color node out of the message
    /// </summary>
    public bool CheckTextColor(List<ChatNode> msg, out string color)
    {
        if (msg != null)
        {
            // Only the first type-104 node is taken out. A null list or one with no such node
            // returns false with a null colour.
            ChatNode colorNode = msg.Find(n => n.m_type == 104);
            if (colorNode != null)
            {
                msg.Remove(colorNode);
                colorNode.Release();
                color = colorNode.m_param1;
                return true;
            }
        }
        color = null;
        return false;
    }

    private static string GetQuickTeamDesc(int mapid, uint minLevel = uint.MaxValue, uint maxLevel = uint.MaxValue)
    {
        string desc = "";
        Cfgmapsetting map = Cfgmapsetting.Get(mapid);
        if (map == null)
        {
            return desc;
        }
        // Text is built only for maps of type 1 or subtype 24 to 27; others return "". With no
        // limits, the map's entry level is shown. A maximum of 100 or more shows only the minimum,
        // so 30 and 100 shows 30. Otherwise both are shown, so 30 and 60 shows 30 and 60.
        if (map.type == 1 || map.subtype == 24 || map.subtype == 25 || map.subtype == 26 || map.subtype == 27)
        {
            string difficulty = "";
            if ((TMapSubType)map.subtype == TMapSubType.HeroCopy)
            {
                difficulty = TextManager.GetText_S(TextDef.map_diif_hero) + "·";
            }
            if (minLevel == uint.MaxValue && maxLevel == uint.MaxValue)
            {
                desc = string.Format(TextManager.GetText_S(TextDef.team_quick_team_message), difficulty, map.show_name, map.playerEnter_MinLevel);
            }
            else if (maxLevel >= 100u)
            {
                desc = string.Format(TextManager.GetText_S(TextDef.team_quick_team_message), difficulty, map.show_name, minLevel);
            }
            else
            {
                desc = string.Format(TextManager.GetText_S(TextDef.team_quick_teamS_message), difficulty, map.show_name, minLevel, maxLevel);
            }
        }
        return desc;
    }

    public bool CheckQuickTeam(int chn, List<ChatNode> msg)
    {
        // Only a message of exactly one node on channel 6 or 4 is changed, and every path returns
        // true. Three nodes are inserted at 0, so the final order is leader node (type 100),
        // description (type 13), fixed text (type 0), then the original node.
        if (chn != 6 && chn != 4)
        {
            return true;
        }
        if (msg == null || msg.Count != 1)
        {
            return true;
        }

        if (msg[0].m_type == 8)
        {
            string leaderParam = msg[0].m_param2;
            int mapId = 0;
            if (!int.TryParse(msg[0].m_param3, out mapId))
            {
                LogUploader.LogHandler("parse mapid failed" + msg[0].m_param3, StackTraceUtility.ExtractStackTrace(), LogType.Exception);
            }
            ulong leaderId = 0UL;
            string leaderName = "";
            // param1 is "leaderId_name". For example, "123_abc" gives id 123 and name "abc". The
            // separator must be after index 0, so a leading '_' leaves id 0 and an empty name.
            int sep = msg[0].m_param1.IndexOf('_');
            if (sep > 0)
            {
                ulong.TryParse(msg[0].m_param1.Substring(0, sep), out leaderId);
                leaderName = msg[0].m_param1.Substring(sep + 1);
            }

            ChatNode node = CreateNode();
            node.m_type = 0;
            node.m_param1 = TextManager.GetText_S(TextDef.team_quick_teamS_message_1);
            msg.Insert(0, node);

            node = CreateNode();
            node.m_type = 13;
            node.m_param1 = GetQuickTeamDesc(mapId, uint.MaxValue, uint.MaxValue);
            msg.Insert(0, node);

            node = CreateNode();
            node.m_type = 100;
            node.m_param1 = leaderName;
            node.m_param2 = leaderId.ToString();
            node.m_param3 = leaderParam;
            msg.Insert(0, node);
        }
        else if (msg[0].m_type == 10)
        {
            string leaderParam = msg[0].m_param2;
            // Same limit format as the TeamS click, map_min=max. A malformed value returns true
            // with the message unchanged.
            string limit = msg[0].m_param3;
            int mapSep = limit == null ? -1 : limit.IndexOf('_');
            if (mapSep < 0)
            {
                return true;
            }
            int mapId = 0;
            int.TryParse(limit.Substring(0, mapSep), out mapId);
            string levels = limit.Substring(mapSep + 1);
            int levelSep = levels.IndexOf('=');
            if (levelSep < 0)
            {
                return true;
            }
            uint minLevel = 0u;
            uint maxLevel = 0u;
            uint.TryParse(levels.Substring(0, levelSep), out minLevel);
            uint.TryParse(levels.Substring(levelSep + 1), out maxLevel);
            ulong leaderId = 0UL;
            string leaderName = "";
            int sep = msg[0].m_param1.IndexOf('_');
            if (sep > 0)
            {
                ulong.TryParse(msg[0].m_param1.Substring(0, sep), out leaderId);
                leaderName = msg[0].m_param1.Substring(sep + 1);
            }

            ChatNode node = CreateNode();
            node.m_type = 0;
            node.m_param1 = TextManager.GetText_S(TextDef.team_quick_teamS_message_1);
            msg.Insert(0, node);

            node = CreateNode();
            node.m_type = 13;
            node.m_param1 = GetQuickTeamDesc(mapId, minLevel, maxLevel);
            msg.Insert(0, node);

            node = CreateNode();
            node.m_type = 100;
            node.m_param1 = leaderName;
            node.m_param2 = leaderId.ToString();
            node.m_param3 = leaderParam;
            msg.Insert(0, node);
        }
        return true;
    }

    public bool CheckGuild(List<ChatNode> msg)
    {
        // A leading type-11 node is duplicated with the same params and inserted at 0, so the list
        // then starts with two identical type-11 nodes. Always returns true.
        if (msg != null && msg.Count > 0 && msg[0].m_type == 11)
        {
            ChatNode node = CreateNode();
            node.m_type = 11;
            node.m_param1 = msg[0].m_param1;
            node.m_param2 = msg[0].m_param2;
            node.m_param3 = msg[0].m_param3;
            msg.Insert(0, node);
        }
        return true;
    }

    public bool CheckLoopTaskDonate(List<ChatNode> msg)
    {
        // The same duplication as CheckGuild, applied to a leading type-12 node. Always returns
        // true.
        if (msg != null && msg.Count > 0 && msg[0].m_type == 12)
        {
            ChatNode node = CreateNode();
            node.m_type = 12;
            node.m_param1 = msg[0].m_param1;
            node.m_param2 = msg[0].m_param2;
            node.m_param3 = msg[0].m_param3;
            msg.Insert(0, node);
        }
        return true;
    }
}
