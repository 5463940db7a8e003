/*
 * Keeps the current voice-talk channel and the room it has joined, and holds the rules for
 * switching between channels. Initialize registers a handler for GS2U_SetUpAnchor, which replaces
 * the list of anchor role ids, and loads the anchor time sections from the global config. Setting
 * CurChannel checks the target channel's precondition (guild, team or an active anchor section),
 * shows a localized prompt, calls PlatformInterface.JoinTalkRoom or LeaveTalkRoom, and updates
 * CurRoomId. A refused switch leaves curChannel unchanged. Main_YMTalkFunction writes CurChannel
 * and reads it back to refresh its button, and SetAnchorChannelValid pushes that widget to
 * Mute_Channel when anchor time ends.
 */
using Network;
using Network.Messages;
using System.Collections.Generic;
using PelnoTra;
using UnityEngine;
using Common;

public class YMTalkManager : Singleton<YMTalkManager>
{
    public enum TalkChannel
    {
        Command_Channel,
        Family_Channel,
        Team_Channel,
        Anchor_Channel,
        Mute_Channel,
    };

    /// <summary>
    /// Its numeric values coincide with the literals passed to JoinTalkRoom: 1 when joining the
    /// anchor room as an anchor, 2 as a listener, and 3 for family and team rooms.
    /// </summary>
    public enum TalkSchema
    {
        Anchor_Schema_Anchor = 1,
        Anchor_Schema_Listener = 2,
        Freestyle_Schema = 3
    };

    public bool isCommandChannelAnchor;
    public bool isCommandBattle_Guild;
    public bool isCommandBattle_ArmyGroup;

    /// <summary>
    /// Starts muted; only the CurChannel setter changes it, and only after the target's check
    /// passes.
    /// </summary>
    private TalkChannel curChannel = TalkChannel.Mute_Channel;
    /// <summary>
    /// An empty string means no room is recorded; the Mute_Channel case leaves a room only when
    /// this is non-empty.
    /// </summary>
    private string curRoomId = "";

    /// <summary>
    /// One fixed room id used by every client that joins the anchor channel.
    /// </summary>
    public static string anchorChannelRoomId = "luna_anchor_channel_roomid_12345";

    public string commandChanelRoomId = "";

    /// <summary>
    /// Role ids that CheckAnchorChannelIsAnchor matches against; each GS2U_SetUpAnchor message
    /// replaces the list.
    /// </summary>
    public List<long> anchorChannelAnchorList = new List<long>();

    /// <summary>
    /// Kept in config order; GetAnchorStartToEndTime takes the first section's start and the last
    /// section's end.
    /// </summary>
    public List<AnchorSection> anchorSectionList = new List<AnchorSection>();
    /// <summary>
    /// Times are packed as hour*100+minute, so 1930 gives GetBeginHour 19 and GetBeginMinute 30.
    /// </summary>
    public class AnchorSection
    {
        private int beginTime;
        private int endTime;

        private int anchorIndex;
        public int AnchorIndex
        {
            get { return anchorIndex; }
            set { anchorIndex = value; }
        }

        public AnchorSection(int _beginTime, int _endTime,int _anchorIndex)
        {
            beginTime = _beginTime;
            endTime = _endTime;
            anchorIndex = _anchorIndex;
        }

        public int GetBeginHour()
        {
            return beginTime / 100;
        }

        public int GetBeginMinute()
        {
            return beginTime % 100;
        }

        public int GetEndHour()
        {
            return endTime / 100;
        }

        public int GetEndMinute()
        {
            return endTime % 100;
        }

        public string GetFormatStrBeginTime()
        {
            int hour = beginTime / 100;
            int min = beginTime % 100;
            // Pads single digits with a leading zero, e.g. 905 formats as "09:05".
            return string.Format("{0}:{1}", hour > 9 ? hour.ToString() : "0" + hour, min > 9 ? min.ToString() : "0" + min);
        }

        public string GetFormatStrEndTime()
        {
            int hour = endTime / 100;
            int min = endTime % 100;
            return string.Format("{0}:{1}", hour > 9 ? hour.ToString() : "0" + hour, min > 9 ? min.ToString() : "0" + min);
        }

        public override string ToString()
        {
            return GetFormatStrBeginTime() + "-->" + GetFormatStrEndTime();
        }
    }

	//这个是打开语音频道第一次进入的时间点
	public bool firstComeIn = true;

	/// <summary>
	/// The handler registration is kept in m_msgReg so that Uninitialize can dispose it; sections
	/// are rebuilt from config on each call.
	/// </summary>
	public override void Initialize()
    {
        base.Initialize();

        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[] {
            NetMessageReg.Bind<GS2U_SetUpAnchor>(OnNetMessage),
        });

        InitAnchorSectionList();

        AddGameTimeFunc();
    }

    private void OnNetMessage(GS2U_SetUpAnchor msg)
    {
        // Clears before assigning, so a message with null args leaves an empty list; otherwise the
        // field takes the message's own list object.
        anchorChannelAnchorList.Clear();
        if (msg != null && msg.m_args != null)
        {
            anchorChannelAnchorList = msg.m_args;
        }
        
    }

    /// <summary>
    /// True when the local role id appears in the anchor list; false when role properties or the
    /// list are unavailable.
    /// </summary>
    public bool CheckAnchorChannelIsAnchor()
    {
        RolePropertyComponent props = PelnoTra.LPersistentData.props;
        if(props == null || anchorChannelAnchorList == null)
        {
            return false;
        }
        long myRoleId = props == null ? 0 : (long)props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        for(int i = 0; i < anchorChannelAnchorList.Count; ++i)
        {
            if(myRoleId == anchorChannelAnchorList[i])
            {
                return true;
            }
        }
        return false;
    }

    private void InitAnchorSectionList()
    {
        anchorSectionList.Clear();
        // Each row of voice_anchorname is [begin, end, anchorIndex], with times as
        // hour*100+minute; a row with fewer than three values throws.
        int[][] sectionTime = Database.Cfgglobalsetup.GetIntArray_2d("voice_anchorname");
        for (int i = 0; i < sectionTime.Length; i++)
        {
            AnchorSection section = new AnchorSection(sectionTime[i][0], sectionTime[i][1],sectionTime[i][2]);
            anchorSectionList.Add(section);
        }
    }

    //获取起始时间段
    public string GetAnchorStartToEndTime()
    {
        // Returns an empty string when no sections are configured. Otherwise the localized prompt
        // gets the first start and last end, e.g. sections 1200-1300 and 2000-2200 give "12:00"
        // and "22:00".
        if (anchorSectionList == null || anchorSectionList.Count == 0)
        {
            return "";
        }

        string beginTime = anchorSectionList[0].GetFormatStrBeginTime();
        string endTime = anchorSectionList[anchorSectionList.Count - 1].GetFormatStrEndTime();

        return string.Format(Locale.TextManager.GetText_S(Locale.TextDef.voice_noneanchor), beginTime, endTime);
    }

    public void AddGameTimeFunc()
    {
    }

    /// <summary>
    /// When invalid, switches the main panel's widget to Mute_Channel through UpdateChannel, which
    /// runs the CurChannel setter and leaves the room. Any non-mute channel is switched, not only
    /// the anchor one. Nothing happens when already muted or when there is no main panel.
    /// </summary>
    public void SetAnchorChannelValid(bool valid)
    {
        if(valid == true)
        {
            Debug.LogError("主播时间正在进行");
        }
        else
        {
            Debug.LogError("主播时间结束，退出主播房间");
            MainPanel mainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
            if(mainPanel != null && CurChannel != TalkChannel.Mute_Channel)
            {
                mainPanel.main_YMTalkFunc.UpdateChannel(TalkChannel.Mute_Channel);
            }            
        }
    }

    /// <summary>
    /// Converts each section to minutes from midnight and returns the first one
    /// GameTime.IsInTimeSection accepts, e.g. 1930 to 2100 becomes 1170 to 1260. Returns null when
    /// none matches.
    /// </summary>
    public AnchorSection GetValidAnchorSection()
    {
        for(int i = 0; i < anchorSectionList.Count; ++i)
        {
            AnchorSection section = anchorSectionList[i];
            int beginHour = section.GetBeginHour();
            int beginMin = section.GetBeginMinute();
            int endHour = section.GetEndHour();
            int endMin = section.GetEndMinute();
            if (GameTime.IsInTimeSection(beginHour * 60 + beginMin, endHour * 60 + endMin))
            {
                return section;
            }
        }
        return null;
    }

    private NetMessageReg m_msgReg;
    /// <summary>
    /// Disposes the registration and nulls it, so a repeated call skips the dispose.
    /// </summary>
    public override void Uninitialize()
    {
        base.Uninitialize();

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    /// <summary>
    /// The setter does more than store the value: it shows prompts, joins or leaves voice rooms,
    /// and may restart music. Each case writes curChannel only after its check passes, so a failed
    /// check breaks out with the previous channel kept.
    /// </summary>
    public TalkChannel CurChannel
    {
        get { return curChannel; }
        set
        {
            switch (value)
            {
                case TalkChannel.Command_Channel:
                    {
                        curChannel = value;
                        break;
                    }
                case TalkChannel.Family_Channel:
                    {
                        ulong guildId = Singleton<Guild.GuildManager>.Instance.guildID;
                        // guildID is unsigned, so this holds only when it is 0.
                        if (guildId <= 0)
                        {
                            string message = Locale.TextManager.GetText_S(Locale.TextDef.voice_noneguild);
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, message, null, null);
                            break;
                        }

                        curChannel = value;

                        string nameS = Locale.TextManager.GetText_S(Locale.TextDef.voice_enterguild);
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, nameS, null, null);

                        string channelId = guildId.ToString();
                        RolePropertyComponent props = PelnoTra.LPersistentData.props;
                        string roleId = props == null ? "0" : props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
                        // Family rooms use the guild id as room id with type 3; CurRoomId records
                        // it so a later switch to Mute_Channel knows a room must be left.
                        PlatformInterface.JoinTalkRoom(3, channelId, roleId);
                        CurRoomId = channelId;

                        //强行刷新音乐
                        Singleton<GameSettingData>.Instance.ForceRePlayMusic();
                        break;
                    }
                case TalkChannel.Team_Channel:
                    {
                        GS2U_MyTeamInfo teamInfo = Singleton<NewTeamManager>.Instance.myTeamInfo;
                        if (teamInfo == null)
                        {
                            string message = Locale.TextManager.GetText_S(Locale.TextDef.voice_noneteam);
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, message, null, null);
                            break;
                        }

                        curChannel = value;

                        string nameS = Locale.TextManager.GetText_S(Locale.TextDef.voice_enterteam);
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, nameS, null, null);

                        // Team rooms use the team id from m_base as room id, with the same type 3
                        // as family rooms.
                        string channelId = teamInfo.m_base.m_teamID.ToString();
                        RolePropertyComponent props = PelnoTra.LPersistentData.props;
                        string roleId = props == null ? "0" : props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
                        PlatformInterface.JoinTalkRoom(3, channelId, roleId);
                        CurRoomId = channelId;

                        //强行刷新音乐
                        Singleton<GameSettingData>.Instance.ForceRePlayMusic();
                        break;
                    }
                case TalkChannel.Anchor_Channel:
                    {
                        string timeStr = null;
                        AnchorSection section = GetValidAnchorSection();
                        if (section == null)
                        {
                            timeStr = GetAnchorStartToEndTime();
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, timeStr, null, null);
                            break;
                        }

                        // Everyone joins the same fixed room here, and the join type depends on
                        // whether the local role is in the anchor list.
                        curChannel = value;

                        string channelId = anchorChannelRoomId;
                        RolePropertyComponent props = PelnoTra.LPersistentData.props;
                        string roleId = props == null ? "0" : props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
                        if (CheckAnchorChannelIsAnchor())
						{
                            //主播身份
                            PlatformInterface.JoinTalkRoom(1, channelId, roleId);//请求加入, channelId固定，需要12位以上
                        }
                        else
						{
                            //玩家身份
                            PlatformInterface.JoinTalkRoom(2, channelId, roleId);//请求加入, channelId固定，需要12位以上
                        }
                        
                        CurRoomId = channelId;
                        break;
                    }
                case TalkChannel.Mute_Channel:
                    {
                        curChannel = value;

                        //这个是为了第一次进入的时候不会刷新音乐的
                        if(firstComeIn == false)
						{
                            Singleton<GameSettingData>.Instance.ForceRePlayMusic();
                        }
                        else
						{
                            firstComeIn = false;
                        }
                        
                        // Leaves only when a room is recorded, so muting while not in a room shows
                        // no prompt.
                        if(CurRoomId != "")
						{
                            string message = Locale.TextManager.GetText_S(Locale.TextDef.voice_esc);
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, message, null, null);
                            PlatformInterface.LeaveTalkRoom();
                            CurRoomId = "";
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }

    public string CurRoomId
    {
        get
        { return curRoomId; }
        set
        { curRoomId = value; }
    }

    /// <summary>
    /// Returns the sprite names Main_YMTalkFunction assigns; Mute_Channel and any undefined value
    /// fall to the mute sprite.
    /// </summary>
    public string GetChannelStrByChannel(TalkChannel channel)
    {
        switch (channel)
        {
            case TalkChannel.Command_Channel:
                {
                    return "Btn_Vioce_Command";
                }
            case TalkChannel.Family_Channel:
                {
                    return "Btn_Vioce_Family";
                }
            case TalkChannel.Team_Channel:
                {
                    return "Btn_Vioce_Team";
                }
			case TalkChannel.Anchor_Channel:
				{
					return "Btn_Vioce_Anchor";
				}
            default:
                {
                    return "Btn_Vioce_Mute";
                }
        }
    }

	/// <summary>
	/// Maps anchorIndex values 1 to 3 from the section config to localized names; any other index
	/// returns the literal "Default".
	/// </summary>
	public string GetAnchorNameByIndex(int index)
	{
		if (index == 1)
		{
			return Locale.TextManager.GetText_S(Locale.TextDef.voice_anchorname_1);
		}
		else if (index == 2)
		{
			return Locale.TextManager.GetText_S(Locale.TextDef.voice_anchorname_2);
		}
		else if (index == 3)
		{
			return Locale.TextManager.GetText_S(Locale.TextDef.voice_anchorname_3);
		}

		return "Default";
	}
}
