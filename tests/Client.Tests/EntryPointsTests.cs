using System.Linq;
using Common;
using Goods;
using PelnoTra;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The entry points (issue 27) from the program's start, over the stand-in servers: GM commands,
    /// the console, Lua scripts, cutscenes and updates.
    /// </summary>
    [Collection("Play")]
    public class EntryPointsTests
    {
        const string GmInput = "GMPanel/BtnGrid/gmInputPanel/Input";
        const string GmSend = "click GMPanel/BtnGrid/gmInputPanel/sendBtn";

        // GM commands: MainLeft's hidden GM button, revealed, opens GMPanel; its command line sends
        // world chat that the stand-in carries out (goods in the bag, money), and refuses an unknown command.
        [Fact]
        public void GmCommandsGoAsWorldChat()
        {
            Play.InWorld();
            BackpackInfoManager bag = Singleton<BackpackInfoManager>.Instance;
            int coupons = bag.GetItemCountInBag(7000);
            int gold = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
            Play.Do("show MainPanel/Left/GM", "click MainPanel/Left/GM", "click GMPanel/BtnGrid/openBtn",
                "type " + GmInput + " &additem 7000 2", GmSend, "type " + GmInput + " &addcoin 1 1000", GmSend,
                "type " + GmInput + " &fly 3", GmSend);
            Assert.True(Play.Until(() => bag.GetItemCountInBag(7000) == coupons + 2 && LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) == gold + 1000, 5f),
                bag.GetItemCountInBag(7000) + " " + LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) + " " + gold + Host.Screen());
            Assert.True(Play.Until(() => Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.SYSTEM, 0, 9)
                .Any(m => m._info.m_content.Contains("Unknown GM command: &fly")), 5f));
            Play.Do("click GMPanel/Close_Btn");
            Assert.Null(Play.Panel<GMPanel>());
        }

        // Cutscenes: entering a map whose mapsetting row names an animation (2702, the Intro) plays it
        // in CinemaPanel and the skip ends it; a cutscene the stand-in starts (&cinema) tells it its end.
        [Fact]
        public void CutscenesPlayAndSkip()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
            role.animationOver = 0;
            Play.Do("show MainPanel/Left/GM", "click MainPanel/Left/GM", "click GMPanel/BtnGrid/openBtn",
                "type " + GmInput + " &goto 2702", GmSend, "click GMPanel/Close_Btn");
            Assert.True(Play.Until(() => Play.Panel<CinemaPanel>() != null, 30f), Host.Screen());
            Play.Do("click UICinemaPanel/TopRight/SpriteLabel");
            Assert.True(Play.Until(() => Play.inWorld && WorldState.activeScene.mapId == 2702 && Play.Panel<CinemaPanel>() == null, 30f), Host.Screen());
            Assert.Equal(0u, role.animationOver);
            Play.Do("click MainPanel/Left/GM", "click GMPanel/BtnGrid/openBtn", "type " + GmInput + " &cinema 2701", GmSend, "click GMPanel/Close_Btn");
            Assert.True(Play.Until(() => Play.Panel<CinemaPanel>() != null, 10f), Host.Screen());
            Play.Do("click UICinemaPanel/TopRight/SpriteLabel");
            Assert.True(Play.Until(() => role.animationOver == 2701 && Play.Panel<CinemaPanel>() == null, 5f), Host.Screen());
            Play.Do("click MainPanel/Left/GM", "click GMPanel/BtnGrid/openBtn", "type " + GmInput + " &goto 1001", GmSend, "click GMPanel/Close_Btn");
            Assert.True(Play.Until(() => Play.inWorld && WorldState.activeScene.mapId == 1001, 30f), Host.Screen());
        }

        // Console: ScriptManager's commands as its console runs them; showprops prints the local
        // player's properties, and the history is kept in PlayerPrefs.
        [Fact]
        public void ConsoleRunsItsCommands()
        {
            Play.InWorld();
            Assert.Contains("hello there", Play.Do("console echo hello there"));
            Assert.Contains("showprops [code]", Play.Do("console help"));
            Assert.Contains((int)RolebaseAttribute.Gold + " = " + LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold), Play.Do("console showprops"));
            Play.Do("console gm &tt");
            Assert.Contains(Singleton<ChatManager>.Instance.GetChatMsgsByChannel(ChatChannel.SYSTEM, 0, 9), m => m._info.m_content.Contains("&tt"));
            // The history is saved when the console goes away and read back by the next one (a push
            // with the cursor on the newest entry drops the oldest, so one entry stays).
            Object.DestroyImmediate(ScriptManager.sharedInstance);
            Assert.Equal("gm &tt^", PlayerPrefs.GetString("_GAME_CONSOLE_CMD_RECORDS_"));
            Assert.Equal("gm &tt", ScriptManager.sharedInstance.m_currentText);
        }

        // Lua: the map's own script and the shared one run in the scene's Lua state (the map's
        // script through LuaTinker's class glue, the shared one with print), their output in the log.
        [Fact]
        public void SceneScriptsRun()
        {
            Play.InWorld();
            System.IO.TextWriter log = System.Console.Out;
            System.IO.StringWriter output = new System.IO.StringWriter();
            System.Console.SetOut(output);
            try
            {
                Assert.NotEqual(0, WorldState.activeScene.RunScript("Greenfield/__main__"));
                WorldState.activeScene.RunScript("Scene/__main__");
            }
            finally
            {
                System.Console.SetOut(log);
            }
            Assert.Contains("Greenfield script: the fields are quiet today.", output.ToString());
            Assert.Contains("Scene script: a map was entered.", output.ToString());
        }
    }
}
