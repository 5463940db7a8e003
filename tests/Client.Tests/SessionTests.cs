using System.Linq;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The session jobs (issue 16) from the program's start, over the stand-in servers: sign in,
    /// the server list, create a role and enter the world, the main panel's function menu, log out.
    /// </summary>
    [Collection("Play")]
    public class SessionTests
    {
        // Job 3: a new account gets character creation; an empty name gets the client's own
        // warning and nothing is sent; the created role enters the world and the main panel shows
        // its name and level 1, from what the game server keeps.
        [Fact]
        public void CreatedRoleEntersTheWorld()
        {
            Assert.True(Play.Until(() => Play.Panel<ServerListPanel>() != null || Play.inWorld, 60f), Host.Screen());
            if (!Play.inWorld && Play.host.gameServer.world.accounts.All(a => a.roles.Count == 0))
            {
                string warning = Play.Do("click ServerListPanel/Bottom/Offset/EnterGame", "wait 2", "click CreatePlayerPanel/CGBG/TopRight/SkipButton",
                    "click CreatePlayerPanel/CareerPanel/Center/Careers/Warrior/Male", "type CreatePlayerPanel/DIYPanel/Bottom/Player_Name/Input",
                    "click CreatePlayerPanel/DIYPanel/BottomRight/Next");
                Assert.Contains("Please type a name.", warning);
                Assert.All(Play.host.gameServer.world.accounts, a => Assert.Empty(a.roles));
                Play.Do("click SysTemMessagePanel/Anchor/Offset/Close");
            }
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
            string screen = Host.Screen();
            Assert.Contains("Name: Tester", screen);
            Assert.Contains("Level: 1", screen);
            Assert.Equal(role.id, PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
        }

        // Jobs 84 and 6: the system button opens the function menu with a button per open
        // function; its Quit goes back to the start screen, whose sign-in leads to the server list.
        [Fact]
        public void FunctionMenuQuitsToTheServerList()
        {
            Play.InWorld();
            string menu = Play.Do("click MainPanel/BottomLeft/System");
            Assert.Contains("Grid/2/Name: Bag", menu);
            Assert.Contains("Grid/17/Name: Quit", menu);
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/17");
            Assert.True(Play.Until(() => Play.Panel<ServerListPanel>() != null), Host.Screen());
            Assert.False(Play.inWorld);
            Assert.Contains("Offset/Server: Local", Host.Screen());
        }
    }
}
