using System.Linq;
using Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The social jobs, part one, from the program's start over the stand-in servers:
    /// chat, voice, friends, the ID card, mail, teams and guilds. The other players are the roles
    /// the game server stand-in seeds from its settings ("socialOne": Aria, Bram, Cato, Dana, Evan
    /// and Fay, two guilds and two teams); a new role starts with two friends, a stranger, a
    /// friend application and two mails.
    /// </summary>
    [Collection("Play")]
    public class SocialOneTests
    {
        const string Input = "ChatPanel/Anchor/Input-Panel/BtnNode/Input";
        const string Send = "ChatPanel/Anchor/Input-Panel/BtnNode/Button-Send";
        const string Mail = "NewFriendsPanel/PanelOffset/Anchor/eamilPanel/mail(Clone)/Anchor/Offset/";
        const string Friends = "NewFriendsPanel/PanelOffset/Anchor/friendPanel/";
        const string Team = "NewTeamPanel/PanelOffset/NewTeamPanel/";

        static GameServer.Role Me => Play.host.gameServer.Players.First().role;

        static ulong Id(string name) => Play.host.gameServer.world.RoleByName(name).id;

        /// <summary>The screen comes to show the text (a prompt waits for the one before it).</summary>
        static void Shows(string text, float seconds = 8f)
        {
            Assert.True(Play.Until(() => Host.Screen().Contains(text), seconds), "no \"" + text + "\": " + Host.Screen());
        }

        static string Chat(string text)
        {
            return Play.Do("type " + Input + " " + text, "click " + Send, "wait 1");
        }

        /// <summary>Clicks the chat's voice message of that role (the chat's Audio node), as the player taps it.</summary>
        static string PlayVoiceOf(ulong roleId)
        {
            UIEventListener voice = UnityEngine.Object.FindObjectsOfType<UIEventListener>().LastOrDefault(l => l.name == "Audio" && l.gameObject.activeInHierarchy
                && l.parameter is ChatNode node && node.m_param3 == roleId.ToString());
            Assert.True(voice != null, Host.Screen());
            voice.SendMessage("OnClick");
            return Play.Do("wait 0.5");
        }

        static void LeaveTeam()
        {
            if (Singleton<NewTeamManager>.Instance.myTeamInfo == null) return;
            Singleton<NewTeamManager>.Instance.RequestTeamOp(8, 0, 0);
            Assert.True(Play.Until(() => Singleton<NewTeamManager>.Instance.myTeamInfo == null, 5f), Host.Screen());
            NewTeamPanel.Close();
        }

        /// <summary>
        /// A function of the function menu (opened with the system button, which toggles it and
        /// takes a click each 1.5 seconds), the menu closed again.
        /// </summary>
        static string Menu(int id)
        {
            MainPanel main = Play.Panel<MainPanel>();
            if (main.m_isShowSystem) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 1.6");
            string shown = Play.Do("click MainPanel/BottomLeft/System", "wait 1", "click MainMenuPanel/Anchor/Offset/Grid/" + id, "wait 1");
            if (main.m_isShowSystem) Play.Do("wait 0.6", "click MainPanel/BottomLeft/System", "wait 1");
            return shown + Host.Screen();
        }

        /// <summary>The function menu's team button: with no team, the team hall (the start map is a field map, which hides the team list).</summary>
        static string TeamHall()
        {
            string hall = Menu(10);
            Assert.True(Play.Panel<NewTeamHallPanel>() != null, hall);
            return hall;
        }

        static string CreateTeam()
        {
            TeamHall();
            return Play.Do("click NewTeamHallPanel/PanelOffset/NewTeamHallPanel/rightBottom/creatTeamBtn", "wait 2");
        }

        // A world message comes back from the stand-in into the world channel and the
        // main panel's chat line; an emote goes out as the chat's image node; the team channel
        // carries a message to the team; the chat settings' filter hides the world channel.
        [Fact]
        public void ChatWorldTeamEmoteAndFilter()
        {
            Play.InWorld();
            string world = Play.Do("click MainPanel/Bottom/BottomNode/Chat/ChatNode/Ex/Button-Close", "wait 1") + Chat("Hello world");
            Assert.Contains("Text/New Game Object/Text: [000000]Hello world[-]", world);
            Assert.Contains("ItemClone(Clone)/Text/New Game Object/Text: [FFFFFF]Hello world[-]", world);

            Play.Do("click ChatPanel/Anchor/Input-Panel/BtnNode/Button-Insert", "wait 1", "click InsertPanel/Anchor/FacePanel/Mask/Child/&03",
                "click InsertPanel/Anchor/Close", "click " + Send, "wait 1");
            Assert.EndsWith(",&03</t>", Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.WORLD, 0, 1, 0).Last()._info.m_content);
            // Text and the emote after it deleted at once ("hello" and &03 cut to "he"): the emote goes
            // and the input shows again what is sent.
            Play.Do("type " + Input + " hello", "click ChatPanel/Anchor/Input-Panel/BtnNode/Button-Insert", "wait 1", "click InsertPanel/Anchor/FacePanel/Mask/Child/&03",
                "click InsertPanel/Anchor/Close");
            Assert.Contains(Input + "/Label: hello\n", Play.Do("type " + Input + " he"));
            Play.Do("click " + Send, "wait 1");
            Assert.DoesNotContain("&03", Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.WORLD, 0, 1, 0).Last()._info.m_content);

            CreateTeam();
            Assert.NotNull(Singleton<NewTeamManager>.Instance.myTeamInfo);
            NewTeamPanel.Close();
            string team = Play.Do("click ChatPanel/Anchor/Channel-Grid/C_TEAM", "wait 1") + Chat("Team up");
            Assert.Contains("[000000]Team up[-]", team);
            Assert.Equal(ChatChannel.TEAM, Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.TEAM, 0, 1, 0).Last()._channel);
            LeaveTeam();

            Play.Do("click ChatPanel/Anchor/Channel-Grid/B_WORLD", "click ChatPanel/Anchor/Input-Panel/Button-Setting", "wait 1",
                "click ChatSetting/Anchor/Offset/Panel/grid/World", "click ChatSetting/Anchor/Offset/Close", "wait 1");
            Assert.DoesNotContain("Filtered out", Chat("Filtered out"));
            Play.Do("click ChatPanel/Anchor/Input-Panel/Button-Setting", "wait 1", "click ChatSetting/Anchor/Offset/Panel/grid/World",
                "click ChatSetting/Anchor/Offset/Close", "click ChatPanel/Anchor/Button-Close", "wait 1");
            Assert.True(Singleton<ChatManager>.Instance.setting[(int)ChatChannel.WORLD]);
        }

        // A mistake in chat: an empty message is refused by the client and nothing reaches the server.
        [Fact]
        public void EmptyChatIsNotSent()
        {
            Play.InWorld();
            int before = Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.WORLD, 0, 1000, 0).Count;
            Play.Do("click MainPanel/Bottom/BottomNode/Chat/ChatNode/Ex/Button-Close", "wait 1", "type " + Input, "click " + Send);
            Shows("The content can not be empty.");
            Assert.Equal(before, Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.WORLD, 0, 1000, 0).Count);
            Play.Do("click ChatPanel/Anchor/Button-Close", "wait 1");
        }

        // The emote board lays out the VIP emotes too (grayed); a locked one says so when
        // tapped (the host's paths can't name "#01", so it is tapped as PlayVoiceOf does).
        [Fact]
        public void VipEmoteIsShownAndLocked()
        {
            Play.InWorld();
            Play.Do("click MainPanel/Bottom/BottomNode/Chat/ChatNode/Ex/Button-Close", "wait 1", "click ChatPanel/Anchor/Input-Panel/BtnNode/Button-Insert", "wait 1");
            UIEventListener face = UnityEngine.Object.FindObjectsOfType<UIEventListener>().FirstOrDefault(l => l.name == "#01" && l.gameObject.activeInHierarchy);
            Assert.True(face != null, Host.Screen());
            face.SendMessage("OnClick");
            Assert.Contains("This emote needs a higher VIP level.", Play.Do("wait 1"));
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "click InsertPanel/Anchor/Close", "click ChatPanel/Anchor/Button-Close", "wait 1");
        }

        // Holding the voice button (over two seconds, the shortest clip sent) records through the microphone (AudioRecordPanel);
        // released, the clip goes up in chunks and comes back as a voice message, which plays
        // (AudioPlayPanel) when clicked; another player's voice is fetched from the server to
        // play; the team's talk room is joined and left through the platform.
        [Fact]
        public void VoiceRecordedSentPlayedAndTalkRoom()
        {
            Play.InWorld();
            string recording = Play.Do("click MainPanel/Bottom/BottomNode/Chat/ChatNode/Ex/Button-Close", "wait 1",
                "press ChatPanel/Anchor/Input-Panel/BtnNode/Voice down", "wait 3");
            Assert.Contains("AudioRecordPanel/Anchor/Desc: Recording... release to send", recording);
            Play.Do("press ChatPanel/Anchor/Input-Panel/BtnNode/Voice up");
            Assert.True(Play.Until(() => Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.WORLD, 0, 1, 0).LastOrDefault()?._info.m_content.StartsWith("<t=7>") == true, 10f), Host.Screen());
            Play.Do("wait 1");
            Assert.Contains("AudioPlayPanel/Anchor/Desc:", PlayVoiceOf(Me.id));

            Play.Do("wait 2");
            Chat("&voice");
            Assert.Contains("AudioPlayPanel/Anchor/Desc:", PlayVoiceOf(Id("Aria")));
            Play.Do("wait 2", "click ChatPanel/Anchor/Button-Close", "wait 1");

            CreateTeam();
            NewTeamPanel.Close();
            Play.Do("click MainPanel/Bottom/BottomNode/YMTalkOffset/VoiceButton", "click MainPanel/Bottom/BottomNode/YMTalkOffset/Channel/ChannelList/2");
            Shows("You joined the team's talk room.");
            Assert.Equal(Singleton<NewTeamManager>.Instance.myTeamInfo.m_base.m_teamID.ToString(), Singleton<YMTalkManager>.Instance.CurRoomId);
            Play.Do("click MainPanel/Bottom/BottomNode/YMTalkOffset/VoiceButton", "click MainPanel/Bottom/BottomNode/YMTalkOffset/Channel/ChannelList/4");
            Shows("You left the talk room.");
            Assert.Equal("", Singleton<YMTalkManager>.Instance.CurRoomId);
            LeaveTeam();
        }

        // The friends list from the stand-in; an application accepted (ApplyFriendPanel);
        // a player found by name and added; a friend's chat answered; a friend blacklisted and
        // taken back; the nearby players at the AMap position, nearest first.
        [Fact]
        public void FriendsListAddApplicationChatBlacklistAndNearby()
        {
            Play.InWorld();
            string list = Play.Do("click MainPanel/Bottom/BottomNode/Chat/Social", "wait 1", "click NewFriendsPanel/PublicUI/TogglesOffset/Toggles/A_FriendList", "wait 1");
            Assert.Contains(Friends + "LeftList/Friend/panel/" + Id("Aria") + "/", list);
            Assert.Contains(Friends + "LeftList/Friend/panel/" + Id("Bram") + "/", list);

            if (Me.applicants.Count == 0) Chat("&friendapply");
            ulong applicant = Me.applicants.First();
            Play.Do("click " + Friends + "applyBtn", "wait 1", "click ApplyFriendPanel/Anchor/Commonpanel/grid/" + applicant + "/agreeBtn", "wait 1", "click ApplyFriendPanel/Anchor/Title/Close");
            Assert.Contains(applicant, Me.friends);

            string found = Play.Do("click " + Friends + "addBtn", "wait 1", "type NewFriendsPanel/PanelOffset/Anchor/addPanel/up/Input Cato",
                "click NewFriendsPanel/PanelOffset/Anchor/addPanel/up/Button", "wait 1");
            Assert.Contains("addPanel/down/panel/grid/" + Id("Cato") + "/", found);
            Play.Do("click NewFriendsPanel/PanelOffset/Anchor/addPanel/down/panel/grid/" + Id("Cato") + "/addBtn", "wait 1");
            Assert.Contains("down/changeBtn/Label: Refresh(5 s)", Play.Do("click NewFriendsPanel/PanelOffset/Anchor/addPanel/down/changeBtn", "wait 0.1"));
            Play.Do("click NewFriendsPanel/PanelOffset/Anchor/addPanel/closeBtn");
            Assert.Contains(Id("Cato"), Me.friends);

            Play.Do("click " + Friends + "LeftList/Friend/panel/" + Id("Aria") + "/Background", "wait 1", "type " + Friends + "chat/Input/Input Hi Aria",
                "click " + Friends + "chat/Input/Button-Send");
            Shows("Hi Aria");
            Shows("otherTmp(Clone)/content/Text: [Aria] ");

            Play.Do("click " + Friends + "LeftList/Friend/panel/" + Id("Bram") + "/headBg", "wait 1", "click NewFriendInfoPanel/Anchor/Button/btns/8Black", "wait 1",
                "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Contains(Id("Bram"), Me.blacklist);
            Play.Do("click " + Friends + "Tittle/BlackList", "wait 1", "click " + Friends + "LeftList/BlackList/panel/" + Id("Bram") + "/Background", "wait 1",
                "click " + Friends + "chat/Black/ButtonForgive", "wait 1", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1", "click " + Friends + "Tittle/Friend");
            Assert.DoesNotContain(Id("Bram"), Me.blacklist);

            System.Environment.SetEnvironmentVariable("AMAP_LATITUDE", "31.2305");
            System.Environment.SetEnvironmentVariable("AMAP_LONGITUDE", "121.4737");
            Play.Do("click NewFriendsPanel/PublicUI/TogglesOffset/Toggles/F_LBS");
            Shows("Aria");
            string nearby = Host.Screen();
            Assert.True(nearby.IndexOf("Aria") < nearby.IndexOf("Bram"), nearby);
            Play.Do("click NewFriendsPanel/PublicUI/TopLeft/Close", "wait 1");
        }

        // The two mails the stand-in holds; one read, its attachment taken into the bag;
        // take all deletes the read ones (U2GS_GetDeleteMails); a mail sent to another role.
        [Fact]
        public void MailReadTakeDeleteAndSend()
        {
            Play.InWorld();
            if (Me.mails.Count == 0) Chat("&mail");
            string list = Play.Do("click MainPanel/Bottom/BottomNode/Chat/Social", "wait 1", "click NewFriendsPanel/PublicUI/TogglesOffset/Toggles/D_Eamil", "wait 1");
            Assert.Contains("Left_List/List/Grid/1/", list);
            GameServer.MailRecord first = Me.mails.First(m => m.items.Count > 0);
            Play.Do("click " + Mail + "Get_Mail/Content/Left_List/List/Grid/1", "wait 1");
            Assert.True(Me.mails.First(m => m.id == first.id).read);
            Play.Do("click " + Mail + "Get_Mail/Content/Right_Content/Mail_Content/Goods/GetAll_Button", "wait 1", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.DoesNotContain(Me.mails, m => m.id == first.id);

            Play.Do("click " + Mail + "MailButton/Write_Mail", "wait 1",
                "type " + Mail + "Write_Mail/Content/Right_Content/Describel/Name/Value Aria", "type " + Mail + "Write_Mail/Content/Right_Content/Describel/Theme/Value Thanks",
                "type " + Mail + "Write_Mail/Content/Right_Content/Mail_Content/Input Thank you.", "click " + Mail + "Write_Mail/Content/Right_Content/Send_Button");
            Shows("Mail sent.");
            Assert.Contains(Play.host.gameServer.world.RoleByName("Aria").mails, m => m.title == "Thanks" && m.from == Me.name);
            Play.Do("click NewFriendsPanel/PublicUI/TopLeft/Close", "wait 1");
        }

        // The mail page seen clears the social button's red point; a new mail (&mail)
        // shows it again.
        [Fact]
        public void NewMailShowsTheSocialRedPointAgain()
        {
            Play.InWorld();
            Play.Do("wait 2.5", "click MainPanel/Bottom/BottomNode/Chat/Social", "wait 1", "click NewFriendsPanel/PublicUI/TogglesOffset/Toggles/D_Eamil", "wait 1",
                "click NewFriendsPanel/PublicUI/TopLeft/Close", "wait 2.5");
            UnityEngine.Transform redPoint = Host.Find("MainPanel/Bottom/BottomNode/Chat/Social/NewMsg").transform;
            Assert.Equal(UnityEngine.Vector3.zero, redPoint.localScale);
            Play.Do("click MainPanel/Bottom/BottomNode/Chat/ChatNode/Ex/Button-Close", "wait 1");
            Chat("&mail");
            Play.Do("click ChatPanel/Anchor/Button-Close", "wait 2.5");
            Assert.Equal(UnityEngine.Vector3.one, redPoint.localScale);
        }

        // A mistake in mail: a mail with no receiver is refused by the client.
        [Fact]
        public void MailWithNoReceiverIsRefused()
        {
            Play.InWorld();
            int sent = Play.host.gameServer.world.accounts.SelectMany(a => a.roles).Sum(r => r.mails.Count);
            Play.Do("click MainPanel/Bottom/BottomNode/Chat/Social", "wait 1", "click NewFriendsPanel/PublicUI/TogglesOffset/Toggles/D_Eamil", "wait 1",
                "click " + Mail + "MailButton/Write_Mail", "wait 1", "type " + Mail + "Write_Mail/Content/Right_Content/Describel/Name/Value",
                "click " + Mail + "Write_Mail/Content/Right_Content/Send_Button");
            Shows("Enter a receiver.");
            Assert.Equal(sent, Play.host.gameServer.world.accounts.SelectMany(a => a.roles).Sum(r => r.mails.Count));
            Play.Do("click NewFriendsPanel/PublicUI/TopLeft/Close", "wait 1");
        }

        // An invitation the stand-in sends (&teaminvite) answered from the main panel's
        // invitation list, the team shown, the leader reminded, the team left.
        [Fact]
        public void TeamInvitationAnsweredLeaderRemindedAndLeft()
        {
            Play.InWorld();
            LeaveTeam();
            Play.Do("click MainPanel/Bottom/BottomNode/Chat/ChatNode/Ex/Button-Close", "wait 1");
            Chat("&teaminvite");
            string invites = Play.Do("click ChatPanel/Anchor/Button-Close", "wait 1", "click MainPanel/Bottom/BottomNode/ShowGrid/teamInvite", "wait 1");
            Assert.Contains("NewTeamInvitationPanel/panel/grid/0/Name: Dana", invites);
            Assert.Matches(@"grid/0/time: \d+ seconds ago", invites);
            string team = Play.Do("click NewTeamInvitationPanel/panel/grid/0/acceptBtn", "wait 2");
            Assert.Contains("/info/Name: Dana", team);
            Assert.Contains("/info/Name: Evan", team);
            Assert.Contains("/info/Name: " + Me.name, team);
            ulong teamId = Singleton<NewTeamManager>.Instance.myTeamInfo.m_base.m_teamID;

            Play.Do("click " + Team + "rightBottom/btnGrid/noticeLeaderBtn", "wait 1");
            Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("NoticeLeader_" + Me.id + "_" + teamId));
            Play.Do("click " + Team + "rightBottom/btnGrid/leaveBtn", "wait 1", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Null(Singleton<NewTeamManager>.Instance.myTeamInfo);
            Assert.Null(Play.Panel<NewTeamPanel>());
        }

        // A team created from the function menu's team hall; a friend and a nearby player
        // invited (NewTeamRecommendPanel); then the hall's nearby teams, one joined.
        [Fact]
        public void TeamCreatedInvitesAndHallJoin()
        {
            Play.InWorld();
            LeaveTeam();
            string created = CreateTeam();
            Assert.Contains("/info/Name: " + Me.name, created);
            string friends = Play.Do("click " + Team + "center/members/1/add", "wait 1", "click NewTeamRecommendPanel/SwitchButton/Friend", "wait 1");
            Assert.Contains("NewTeamRecommendPanel/panel/grid/0/Name: Aria", friends);
            Play.Do("click NewTeamRecommendPanel/panel/grid/0/invitationBtn", "wait 1", "click NewTeamRecommendPanel/SwitchButton/Near", "wait 1",
                "click NewTeamRecommendPanel/panel/grid/0/invitationBtn", "wait 1", "click NewTeamRecommendPanel/close", "wait 1");
            Assert.Equal(3, Singleton<NewTeamManager>.Instance.myTeamInfo.m_infos.Count);
            Assert.Contains("/info/Name: Aria", Host.Screen());
            LeaveTeam();

            TeamHall();
            string nearby = Play.Do("click NewTeamHallPanel/PanelOffset/NewTeamHallPanel/leftBottom/nearbyBtn", "wait 1");
            System.Text.RegularExpressions.Match dana = System.Text.RegularExpressions.Regex.Match(nearby, @"nearbyPanel/panel/grid/(\d+)/Name: Leader: Dana");
            Assert.True(dana.Success, nearby);
            string joined = Play.Do("click NewTeamHallPanel/PanelOffset/NewTeamHallPanel/nearbyPanel/panel/grid/" + dana.Groups[1].Value + "/joinBtn", "wait 2");
            Assert.Contains("/info/Name: Dana", joined);
            Assert.Null(Play.Panel<NewTeamHallPanel>());
            LeaveTeam();
        }

        static void LeaveGuild()
        {
            Guild.GuildManager guilds = Singleton<Guild.GuildManager>.Instance;
            if (guilds.guildID == 0) return;
            if (guilds.guildTitle == 9) Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_DeleteGuild());
            else Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_ExitGuild());
            Assert.True(Play.Until(() => guilds.guildID == 0, 5f), Host.Screen());
        }

        /// <summary>Back into the guild a new role starts in (socialTwo's, whose boss another job fights): applied to, then taken in (&amp;guildaccept).</summary>
        static void BackToStartGuild()
        {
            ulong start = (ulong)Play.host.gameServer.settings["socialTwo"]["guild"]["id"];
            Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_RequestJoinGuild { m_guildID = start });
            Play.Do("wait 1", "click MainPanel/Bottom/BottomNode/Chat/ChatNode/Ex/Button-Close", "wait 1");
            Chat("&guildaccept");
            Play.Do("click ChatPanel/Anchor/Button-Close", "wait 1");
            Assert.True(Play.Until(() => Singleton<Guild.GuildManager>.Instance.guildID == start && Singleton<Guild.GuildManager>.Instance.selfGuildLevel >= 3, 5f), Host.Screen());
            Assert.Null(Play.Panel("MyGuildPanel"));
        }

        static string GuildList()
        {
            return Menu(15);
        }

        // With no guild, the guild list; a guild created and shown; its applications
        // (from the stand-in) accepted; a recruit notice; the notice and icon changed; a member
        // promoted up to the leadership, another kicked out; the guild left; a second guild disbanded.
        [Fact]
        public void GuildCreatedManagedLeftAndDisbanded()
        {
            Play.InWorld();
            LeaveGuild();
            string list = GuildList();
            Assert.Contains("List/List/Row/Lbl1: Dawn Riders", list);
            Assert.Contains("List/List/Row(Clone)/Lbl1: Night Owls", list);
            string created = Play.Do("click ApplyGuildPanel/PanelOffset/BtnCreate", "wait 1", "type CreateGuildPanel/Top/LblName Heroes", "click CreateGuildPanel/BtnCreate", "wait 2");
            Assert.Contains("MyGuildPanel/Top/LblName: Heroes", created);
            Assert.Null(Play.Panel("ApplyGuildPanel"));

            string applications = Play.Do("click MyGuildPanel/BtnRYGL", "wait 1", "click MyGuildMemberPanel/btnGrid/BtnApplyList", "wait 1");
            Assert.Contains("MyGuildApplyPanel/List/List/Row/Lbl1: Aria", applications);
            Play.Do("click MyGuildApplyPanel/List/List/Row/BtnOk", "wait 1", "click MyGuildApplyPanel/List/List/Row/BtnOk", "wait 1", "click MyGuildApplyPanel/BtnRecruit");
            Shows("Recruiting notice sent.");
            string members = Play.Do("click MyGuildApplyPanel/BtnReturn", "wait 1");
            Assert.Contains("grid/Row(Clone)/Lbl2: Aria", members);
            Assert.Contains("grid/Row(Clone)/Lbl2: Bram", members);

            string notice = Play.Do("click MyGuildMemberPanel/BtnReturn", "wait 1", "click MyGuildPanel/Top/LblDesc", "wait 1", "type ChangeGuildNoticePanel/LblDesc Train at dusk",
                "click ChangeGuildNoticePanel/BtnOk", "wait 1", "click MyGuildPanel/Top/SpLogo", "wait 1", "click ChangeGuildIconPanel/SpIcon3", "wait 1");
            Assert.Contains("MyGuildPanel/Top/LblDesc: Train at dusk", notice);
            Assert.Equal(3, (int)Singleton<Guild.GuildManager>.Instance.denoter);

            Play.Do("click MyGuildPanel/BtnRYGL", "wait 1", "click MyGuildMemberPanel/List/List/grid/Row(Clone)#2", "click MyGuildMemberPanel/List/MemberMenu/Btn3", "wait 1",
                "click ConfirmPanel/BtnOk", "wait 1");
            Assert.Equal(0ul, Play.host.gameServer.world.RoleByName("Bram").guildId);
            for (int title = 2; title <= 3; title++)
            {
                Play.Do("click MyGuildMemberPanel/List/List/grid/Row(Clone)", "click MyGuildMemberPanel/List/MemberMenu/Btn1", "wait 0.5", "click ConfirmPanel/BtnOk", "wait 1");
                Assert.True(Play.Until(() => Play.host.gameServer.world.RoleByName("Aria").guildTitle == title, 5f), Host.Screen());
            }
            Play.Do("click MyGuildMemberPanel/List/List/grid/Row(Clone)", "click MyGuildMemberPanel/List/MemberMenu/Btn1", "wait 0.5", "click ConfirmPanel/BtnOk", "wait 1");
            Shows("grid/Row/Lbl1: Member");
            Assert.Equal(9, Play.host.gameServer.world.RoleByName("Aria").guildTitle);
            Play.Do("click MyGuildMemberPanel/btnGrid/BtnExit", "wait 1", "click ConfirmPanel/BtnOk", "wait 1");
            Assert.Equal(0ul, Singleton<Guild.GuildManager>.Instance.guildID);
            Assert.Null(Play.Panel("MyGuildMemberPanel"));

            GuildList();
            Play.Do("click ApplyGuildPanel/PanelOffset/BtnCreate", "wait 1", "type CreateGuildPanel/Top/LblName Second", "click CreateGuildPanel/BtnCreate", "wait 2",
                "click MyGuildPanel/BtnRYGL", "wait 1", "click MyGuildMemberPanel/btnGrid/BtnExit", "wait 1", "click ConfirmPanel/BtnOk", "wait 1");
            Assert.Equal(0ul, Singleton<Guild.GuildManager>.Instance.guildID);
            Assert.Null(Play.Panel("MyGuildPanel"));
            BackToStartGuild();
        }

        // A mistake in guild creation: a guild with no name is refused by the client.
        [Fact]
        public void GuildWithNoNameIsRefused()
        {
            Play.InWorld();
            LeaveGuild();
            GuildList();
            Play.Do("click ApplyGuildPanel/PanelOffset/BtnCreate", "wait 1", "type CreateGuildPanel/Top/LblName", "click CreateGuildPanel/BtnCreate");
            Shows("Enter a guild name.");
            Assert.Equal(0ul, Me.guildId);
            Play.Do("click CreateGuildPanel/Static/ButtonClose", "click ApplyGuildPanel/PanelOffset/Static/ButtonClose", "wait 1");
            BackToStartGuild();
        }

        // The ID card's edits (age, birthday, zodiac, home town, sign) go to the stand-in
        // and come back into the client's card, as RoleIDCard sends them; tags are added and deleted;
        // a head picture is uploaded.
        // (The card's page is the character panel's view.)
        [Fact]
        public void IdCardEditsComeBackAndTags()
        {
            Play.InWorld();
            FriendsManager friends = Singleton<FriendsManager>.Instance;
            friends.RequestCardInfoByID(Me.id, true);
            Assert.True(Play.Until(() => friends.playerCardInfo != null, 5f));
            friends.EditAge(25);
            friends.EditBirth(5, 12);
            friends.EditZodiac(2);
            friends.EditHometown(1, 1);
            friends.EditSign("See you at dusk");
            Assert.True(Play.Until(() => friends.playerCardInfo.m_idi_sign == "See you at dusk", 5f));
            Network.Messages.GS2U_Identity_Ack card = friends.playerCardInfo;
            Assert.Equal(new[] { 25, 5, 12, 2, 1, 1 }, new[] { card.m_idi_age, card.m_idi_birthmonth, card.m_idi_birthday, card.m_idi_zodiac, card.m_idi_hometown1, card.m_idi_hometown2 }.Select(b => (int)b));
            Assert.Equal("See you at dusk", Me.card.sign);

            friends.AddTab(new System.Collections.Generic.List<byte> { 1, 2 });
            Assert.True(Play.Until(() => friends.playerCardInfo.m_idi_listTag != null && friends.playerCardInfo.m_idi_listTag.Count == 2, 5f));
            friends.DeleteTab(1);
            Assert.True(Play.Until(() => friends.playerCardInfo.m_idi_listTag.SequenceEqual(new byte[] { 2 }), 5f));
            Assert.Equal(new byte[] { 2 }, Me.card.tags);

            // The head picture the platform's picture dialog gives (NotifyChoosedPhoto) goes up in
            // chunks and becomes the card's face.
            string photo = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "social-photo.png");
            System.IO.File.WriteAllBytes(photo, System.Convert.FromBase64String(Photo));
            Singleton<Friends.RoleHeadPicManager>.Instance.UploadHeadPic(photo);
            Assert.True(Play.Until(() => Me.card.face.Count == 16 && friends.playerCardInfo.m_idi_face != null && friends.playerCardInfo.m_idi_face.Count == 16, 10f));
            Assert.Equal(Photo, Me.card.picture);
        }

        // A 64 by 64 PNG.
        const string Photo = "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAIAAAAlC+aJAAAAeklEQVR4nO3PUQkAIBTAwBfHiEY0liH8OITBAtzm7PV1wwUNaEEDWtCAFjSgBQ1oQQNa0IAWNKAFDWhBA1rQgBY0oAUNaEEDWtCAFjSgBQ1oQQNa0IAWNKAFDWhBA1rQgBY0oAUNaEEDWtCAFjSgBQ1oQQNa0IAWPHYBAOaBS/AeSBkAAAAASUVORK5CYII=";
    }
}
