using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The session jobs from the program's start, over the stand-in servers: sign in,
    /// the server list, create a role and enter the world, the main panel's function menu, log out.
    /// </summary>
    [Collection("Play")]
    public class SessionTests
    {
        // A new account gets character creation; an empty name gets the client's own
        // warning and nothing is sent, a seeded player's name is refused; the created role enters the world and the main panel shows
        // its name and level 1, from what the game server keeps.
        [Fact]
        public void CreatedRoleEntersTheWorld()
        {
            Assert.True(Play.Until(() => Play.Panel<ServerListPanel>() != null || Play.inWorld, 60f), Host.Screen());
            GameServer.World world = Play.host.gameServer.world;
            if (!Play.inWorld && world.RoleByName("Tester") == null)
            {
                int roles = world.accounts.Sum(a => a.roles.Count);
                string warning = Play.Do("click ServerListPanel/Bottom/Offset/EnterGame", "wait 2", "click CreatePlayerPanel/CGBG/TopRight/SkipButton",
                    "click CreatePlayerPanel/CareerPanel/Center/Careers/Warrior/Male", "type CreatePlayerPanel/DIYPanel/Bottom/Player_Name/Input",
                    "click CreatePlayerPanel/DIYPanel/BottomRight/Next");
                Assert.Contains("Please type a name.", warning);
                Play.Do("click SysTemMessagePanel/Anchor/Offset/Close");
                // A seeded player's name is taken: the server refuses it and the seeded role stays as it was.
                string taken = Play.Do("type CreatePlayerPanel/DIYPanel/Bottom/Player_Name/Input Aria", "click CreatePlayerPanel/DIYPanel/BottomRight/Next", "wait 1");
                Assert.Contains("That name is taken.", taken);
                Assert.Equal(roles, world.accounts.Sum(a => a.roles.Count));
                Assert.Equal(12, world.RoleByName("Aria").level);
                Play.Do("click SysTemMessagePanel/Anchor/Offset/Close");
            }
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
            string screen = Host.Screen();
            Assert.Contains("Name: Tester", screen);
            Assert.Contains("Level: 1", screen);
            Assert.Equal(role.id, PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
        }

        // The system button opens the function menu with a button per open
        // function; closed by its own close button, one tap opens it again; its Quit goes back
        // to the start screen, whose sign-in leads to the server list.
        [Fact]
        public void FunctionMenuQuitsToTheServerList()
        {
            Play.InWorld();
            if (Play.Panel<MainMenuPanel>() == null) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            Play.Do("wait 1.6", "click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<MainMenuPanel>());
            string menu = Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            Assert.Contains("Grid/2/Name: Bag", menu);
            Assert.Contains("Grid/17/Name: Quit", menu);
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/17");
            Assert.True(Play.Until(() => Play.Panel<ServerListPanel>() != null), Host.Screen());
            Assert.False(Play.inWorld);
            Assert.Contains("Offset/Server: Local", Host.Screen());
            // The login notice, from the platform's notice, on the server list's notice button.
            string notice = Play.Do("click ServerListPanel/TopLeft/Offset/Notice");
            Assert.Contains("NoticeLabel: Welcome. The servers of this build run on this machine.", notice);
            Play.Do("click StartGameNoticePanel/ToptRightAnchor/Close");
        }

        // The settings' Back to login asks first (its Cancel keeps the role in the world);
        // its OK goes back to the start screen, as the function menu's Quit does.
        [Fact]
        public void SettingsBackToLoginReturnsToTheServerList()
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/16", "wait 2");
            string box = Play.Do("click GameSettingPanel/PanelOffset/Other_Btn/BackLogin", "wait 1");
            Assert.Contains("InformationText/Text: Go back to the login screen?", box);
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonTwo", "wait 6");
            Assert.True(Play.inWorld, Host.Screen());
            Play.Do("click GameSettingPanel/PanelOffset/Other_Btn/BackLogin", "click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Assert.True(Play.Until(() => Play.Panel<ServerListPanel>() != null, 20f), Host.Screen());
            Assert.False(Play.inWorld);
        }

        /// <summary>Runs the steps and returns the exceptions the client logged meanwhile.</summary>
        static void ToRoleList()
        {
            Play.InWorld();
            Play.Do("click MainPanel/BottomLeft/System", "click MainMenuPanel/Anchor/Offset/Grid/17");
            Assert.True(Play.Until(() => Play.Panel<ServerListPanel>() != null), Host.Screen());
            Play.Do("click ServerListPanel/Bottom/Offset/EnterGame");
            Assert.True(Play.Until(() => Play.Panel("SelectPlayerPanel") != null), Host.Screen());
        }

        // The role list lists the account's roles; a second role is created from it (and
        // enters the world), renamed and deleted, each change shown by the list, then the first
        // role enters the world again, with no exception (the main panel of the entry before is gone).
        [Fact]
        public void RoleListCreatesRenamesDeletesAndEnters()
        {
            ToRoleList();
            Assert.Contains("PlayerList/1/Level: 1", Host.Screen());
            Play.Do("click SelectPlayerPanel/Bottom/CreateButton", "wait 1", "click CreatePlayerPanel/CGBG/TopRight/SkipButton",
                "click CreatePlayerPanel/CareerPanel/Center/Careers/Magician/Female", "type CreatePlayerPanel/DIYPanel/Bottom/Player_Name/Input Cedar",
                "click CreatePlayerPanel/DIYPanel/BottomRight/Next");
            Assert.True(Play.Until(() => Play.inWorld && Host.Screen().Contains("Name: Cedar")), Host.Screen());

            ToRoleList();
            Assert.Contains("PlayerList/2/Level: 1", Host.Screen());
            string renamed = Play.Do("click SelectPlayerPanel/Left/PlayerList/2/Icon", "click SelectPlayerPanel/Bottom/RenameButton",
                "type Rename/Input Dale", "click Rename/Confirm", "wait 1");
            Assert.Contains("PlayerList/2/Name: Dale", renamed);
            GameServer.Account account = Play.host.gameServer.world.accounts.First(a => a.roles.Any(r => r.name == "Dale"));
            // A second rename in the same visit opens the dialog again, which checks the name.
            string empty = Play.Do("click SelectPlayerPanel/Left/PlayerList/1/Icon", "click SelectPlayerPanel/Bottom/RenameButton", "click Rename/Confirm", "wait 1");
            Assert.Contains("InformationText/Text: Please type a name.", empty);
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "click Rename/Cancel", "click SelectPlayerPanel/Left/PlayerList/2/Icon");

            string deleted = Play.Do("click SelectPlayerPanel/Left/Delete", "type DeletePlayerPanel/Anchor/Offset/Delete_Content/Input Dale",
                "click DeletePlayerPanel/Anchor/Offset/Confirm_Button", "wait 1");
            Assert.DoesNotContain("PlayerList/2/Level", deleted);
            Assert.Contains("PlayerList/2/Add: New role", deleted);
            Assert.DoesNotContain(account.roles, r => r.name == "Dale");

            List<string> thrown = Play.Thrown(() =>
            {
                Play.Do("click SelectPlayerPanel/Left/PlayerList/1/Icon", "click SelectPlayerPanel/BottomRight/EnterButton");
                Assert.True(Play.Until(() => Play.inWorld), Host.Screen());
                Play.Do("wait 3");
            });
            Assert.Contains("Name: Tester", Host.Screen());
            Assert.True(thrown.Count == 0, string.Join("\n", thrown));
        }

        // When the game server drops the connection the client offers to reconnect; its
        // reconnect logs in again and the role is back in the world, with no exception; a role of
        // the notice's level (8) gets the in-game notice (NoticePanel), which closes.
        [Fact]
        public void DroppedConnectionReconnectsToTheWorld()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            short level = role.level;
            if (level < NoticePanel.autoShowLevel) Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&level 8", 0ul, "");
            Assert.True(Play.Until(() => role.level >= NoticePanel.autoShowLevel, 5f));
            MainPanel before = Play.Panel<MainPanel>();
            try
            {
                List<string> thrown = Play.Thrown(() =>
                {
                    Play.Do("drop");
                    Assert.True(Play.Until(() => Play.Panel<ReconnectTipsPanel>() != null), Host.Screen());
                    Assert.Contains("The connection to the server was lost.", Host.Screen());
                    Play.Do("wait 11", "click ReconnectTipsPanel/Anchor/Offset/ReconnectBtn");
                    Assert.True(Play.Until(() => Play.inWorld && Play.Panel<MainPanel>() != before && Play.Panel<NoticePanel>() != null), Host.Screen());
                    Play.Do("wait 2");
                });
                string notice = Host.Screen();
                Assert.Contains("Name: Tester", notice);
                Assert.Contains("New_Substance/DragableLabel_Component/Label: This build: the in-game notice", notice);
                Assert.Contains("ContentPanel/Frame/DragableLabel/Label: This week in the fields", notice);
                Play.Do("click NoticePanel/Anchor/Offset/Other_Btn/Close_Button", "wait 1");
                Assert.Null(Play.Panel<NoticePanel>());
                Assert.True(thrown.Count == 0, string.Join("\n", thrown));
            }
            finally
            {
                // Back to the level the other jobs expect.
                Play.InWorld();
                if (level < NoticePanel.autoShowLevel) Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&level " + level, 0ul, "");
                Play.Until(() => role.level == level, 5f);
            }
        }
    }
}
