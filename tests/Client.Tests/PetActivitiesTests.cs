// Issue 20 job 32's pet PvE and PvP from the start: the function menu's pet battles (PetActivityPanel),
// run against the game server stand-in (a battle's outcome from the pets' power).
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class PetActivitiesTests
    {
        /// <summary>Opens the pet battles from the function menu (menu 37, TMenuType.PetPVE).</summary>
        static string Open()
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            return Play.Do("click MainMenuPanel/Anchor/Offset/Grid/37", "wait 2");
        }

        /// <summary>Closes the pet battles and the function menu, leaving the main panel as it was.</summary>
        static void Close()
        {
            Play.Do("click PetActivityPanel/Anchor/ButtonClose", "wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<MountAndPet.PetActivityPanel>());
        }

        /// <summary>Sets a formation of the first two pets in the open formation panel and saves it.</summary>
        static void Formation(string slot)
        {
            Play.Do("click " + slot, "wait 1", "click MAndPStandSortPanel/Anchor/PetList/List/0", "click MAndPStandSortPanel/Anchor/PetList/List/1",
                "click MAndPStandSortPanel/Anchor/ButtonSort", "wait 1");
        }

        [Fact]
        public void PetPve_WinsAStageAndSweepsIt()
        {
            string screen = Open();
            Assert.Contains("Catalog/node1/Label: Stage 1", screen);
            Assert.Contains("Catalog/1/Value: 0/6", screen);
            // Without a formation the stage is lost (no stars); with two pets (power 400 against 300) it is won.
            Play.Do("click PetActivityPanel/Anchor/Pages/PVE/Power/ButtonBattle", "wait 1");
            Assert.Contains("Catalog/1/Value: 0/6", Play.Do("wait 0.6"));
            Formation("PetActivityPanel/Anchor/Pages/PVE/MyTeam/List/0");
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            Assert.Equal(2, role.petPveTeam.Count);
            screen = Play.Do("wait 0.6", "click PetActivityPanel/Anchor/Pages/PVE/Power/ButtonBattle", "wait 1");
            Assert.Contains("Catalog/1/Value: 3/6", screen);
            // A three-star stage sweeps with the stamina left (100 - 12 = 88: 10 times at most, 6 each).
            screen = Play.Do("click PetActivityPanel/Anchor/Pages/PVE/Catalog/node1", "click PetActivityPanel/Anchor/Pages/PVE/Power/ButtonCleanOut", "wait 3");
            Assert.Contains("SweepTimes: Swept 10 times", screen);
            Assert.Contains("Power/Stuff/Value: 28/100", screen);
            Play.Do("click PetPVECleanPanel/Anchor/Close");
            Close();
        }

        [Fact]
        public void PetPvp_SavesADefenceAndTakesACity()
        {
            Open();
            string screen = Play.Do("click PetActivityPanel/Anchor/Option/PVP", "wait 1");
            Assert.Contains("Map/List/0/Level/Value: 1", screen);
            Play.Do("click PetActivityPanel/Anchor/Pages/PVP/Map/List/0", "wait 1");
            Formation("PetPVPBattlePanel/Anchor/MyTeam/List/0");
            Assert.Equal(2, Play.host.gameServer.world.RoleByName("Tester").petPvpTeam.Count);
            screen = Play.Do("click PetPVPBattlePanel/Anchor/Operate/ButtonBattle", "wait 2");
            Assert.Contains("WinPoint/WinTitlePoint/WinTitle: Wave cleared", screen);
            Assert.Contains("Map/List/0/Other/Name: Tester", screen);
            Assert.Contains("MyInfo/MyCapture: 1", screen);
            Play.Do("click PetRoundBattleResultPanel/Anchor/Offset/Point/BtnPoint/Quit_Button", "wait 1");
            Assert.Null(Play.Panel<PetRoundBattleResultPanel>());
            Close();
        }
    }
}
