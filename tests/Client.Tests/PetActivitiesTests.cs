// Pet PvE and PvP from the start: the function menu's pet battles (PetActivityPanel),
// run against the game server stand-in; each battle plays as the client's round battle
// (PetRoundBattlePanel over the battlefield) before its result (PetRoundBattleResultPanel).
using System.Text.RegularExpressions;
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

        /// <summary>Puts the first two pets into the formation (a second tap takes a pet out again) and saves it.</summary>
        static void Formation(string slot)
        {
            Play.Do("click " + slot, "wait 1", "click MAndPStandSortPanel/Anchor/PetList/List/0", "click MAndPStandSortPanel/Anchor/PetList/List/1",
                "click MAndPStandSortPanel/Anchor/ButtonSort", "wait 1");
        }

        /// <summary>Sets the formation unless the stand-in already holds one (another test may have set it).</summary>
        static void Formation(string slot, System.Collections.Generic.List<ushort> team)
        {
            if (team.Count == 0) Formation(slot);
        }

        /// <summary>Runs the battle the clicks start until its result shows; the screen then.</summary>
        static string Battle(params string[] clicks)
        {
            Play.Do(clicks);
            Play.Do("wait 1");
            Assert.NotNull(Play.Panel<PetRoundBattlePanel>());
            Assert.True(Play.Until(() => Play.Panel<PetRoundBattleResultPanel>() != null, 60f));
            return Play.Do("wait 0.5");
        }

        const string Quit = "click PetRoundBattleResultPanel/Anchor/Offset/Point/BtnPoint/Quit_Button";

        [Fact]
        public void PetPve_PlaysTheRoundBattleWinsAndSweeps()
        {
            string screen = Open();
            Assert.Contains("Catalog/node1/Label: Stage 1", screen);
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            // Without a pet in the formation (another test's is taken out) the battle is refused (the stand-in's error 3401).
            if (role.petPveTeam.Count > 0) Formation("PetActivityPanel/Anchor/Pages/PVE/MyTeam/List/0");
            Assert.Empty(role.petPveTeam);
            screen = Play.Do("click PetActivityPanel/Anchor/Pages/PVE/Catalog/node1", "click PetActivityPanel/Anchor/Pages/PVE/Power/ButtonBattle", "wait 1");
            Assert.Contains("No pet in the battle formation.", screen);
            Assert.Null(Play.Panel<PetRoundBattlePanel>());
            Formation("PetActivityPanel/Anchor/Pages/PVE/MyTeam/List/0");
            Assert.Equal(2, role.petPveTeam.Count);
            // Two pets against the stage's wolf: after the countdown, a card each and rounds of hits.
            screen = Play.Do("wait 0.6", "click PetActivityPanel/Anchor/Pages/PVE/Power/ButtonBattle", "wait 5");
            Assert.Contains("PetRoundBattlePanel/TopCenterAnchor/Chapter/TitleDesc: Chapter 1 stage 1", screen);
            Assert.Matches("Chapter/Num: Round [1-9]/10", screen);
            Assert.Equal(3, Play.Panel<PetRoundBattlePanel>().rootTransform.Find("BottomLeftAnchor/CardGrid").childCount);
            Assert.True(Play.Until(() => Play.Panel<PetRoundBattleResultPanel>() != null, 60f));
            screen = Play.Do("wait 0.5");
            Assert.Contains("WinTitlePoint/WinTitle: Wave cleared", screen);
            Assert.Contains("WinPrize/MoneyPoint/Num: 200", screen);
            screen = Play.Do(Quit, "wait 1");
            Assert.Null(Play.Panel<PetRoundBattlePanel>());
            Assert.Contains("Catalog/1/Value: 3/6", screen);
            // A three-star stage sweeps with the stamina left (10 times at most, 6 each).
            int stamina = int.Parse(Regex.Match(screen, @"Power/Stuff/Value: (\d+)/100").Groups[1].Value);
            screen = Play.Do("click PetActivityPanel/Anchor/Pages/PVE/Catalog/node1", "click PetActivityPanel/Anchor/Pages/PVE/Power/ButtonCleanOut", "wait 3");
            Assert.Contains("SweepTimes: Swept 10 times", screen);
            Assert.Contains("Power/Stuff/Value: " + (stamina - 60) + "/100", screen);
            Play.Do("click PetPVECleanPanel/Anchor/Close");
            Close();
        }

        [Fact]
        public void PetPve_AStrongerStageIsLost()
        {
            Open();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            Formation("PetActivityPanel/Anchor/Pages/PVE/MyTeam/List/0", role.petPveTeam);
            // Stage 2's wolf and golem outlast the pets' rounds: lost, no stars.
            string screen = Battle("click PetActivityPanel/Anchor/Pages/PVE/Catalog/node2", "click PetActivityPanel/Anchor/Pages/PVE/Power/ButtonBattle");
            Assert.Contains("FailPoint/FailTitle", screen);
            Assert.Contains("BtnPoint/Again_Button/Describel: Challenge again", screen);
            Assert.False(role.petPveStars.ContainsKey(2));
            Play.Do(Quit, "wait 1");
            Close();
        }

        [Fact]
        public void PetPvp_SkipsALostBattleThenTakesACity()
        {
            Open();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            string screen = Play.Do("click PetActivityPanel/Anchor/Option/PVP", "wait 1");
            Assert.Contains("Map/List/0/Level/Value: 1", screen);
            // City 2's guards (stage 2's monsters) hold; the skip button ends the battle at once.
            Play.Do("click PetActivityPanel/Anchor/Pages/PVP/Map/List/1", "wait 1");
            Formation("PetPVPBattlePanel/Anchor/MyTeam/List/0");
            Assert.Equal(2, role.petPvpTeam.Count);
            Play.Do("click PetPVPBattlePanel/Anchor/Operate/ButtonBattle", "wait 4");
            Assert.NotNull(Play.Panel<PetRoundBattlePanel>());
            screen = Play.Do("click PetRoundBattlePanel/TopRightAnchor/SkipButton", "wait 1");
            Assert.Null(Play.Panel<PetRoundBattlePanel>());
            Assert.Contains("FailPoint/FailTitle", screen);
            // City 1 falls to the same formation, round by round.
            Play.Do(Quit, "wait 1", "click PetActivityPanel/Anchor/Pages/PVP/Map/List/0", "wait 1");
            screen = Battle("click PetPVPBattlePanel/Anchor/Operate/ButtonBattle");
            Assert.Contains("WinPoint/WinTitlePoint/WinTitle: Wave cleared", screen);
            Assert.Contains("WinPrize/MoneyPoint/Num: 500", screen);
            screen = Play.Do(Quit, "wait 1");
            Assert.Null(Play.Panel<PetRoundBattleResultPanel>());
            Assert.Contains("Map/List/0/Other/Name: Tester", screen);
            Assert.Contains("MyInfo/MyCapture: 1", screen);
            // The formation now guards the city: another city's battle is refused, its panel stays.
            Assert.Empty(role.petPvpTeam);
            screen = Play.Do("click PetActivityPanel/Anchor/Pages/PVP/Map/List/1", "wait 1", "click PetPVPBattlePanel/Anchor/Operate/ButtonBattle", "wait 1");
            Assert.Contains("No pet in the battle formation.", screen);
            Assert.NotNull(Play.Panel<MountAndPet.PetPVPBattlePanel>());
            Play.Do("click PetPVPBattlePanel/Anchor/ButtonClose", "wait 0.5");
            Close();
        }
    }
}
