using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Common;
using Goods;
using PelnoTra;
using Selrifen.UpdateForm.Form;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The entry points from the program's start, over the stand-in servers: GM commands,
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

        // Updates: the program's start (a process of its own) over an update stand-in serving a newer
        // resource version (the folder UPDATE_SERVER_DIR names) shows the update form, downloads the
        // newer script and the start screen shows the new version; the Old Shrine's scene (listed in
        // MapInfo/AllSceneModelPath.bt) comes by the background download. Over none, the updater's failure box.
        static string Start(string served)
        {
            string data = Path.Combine(Path.GetTempPath(), "start-" + Path.GetRandomFileName());
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(System.AppContext.BaseDirectory, "host")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["UNITY_DATA_DIR"] = data;
            start.Environment["HOST_FREE_PORTS"] = "1";
            start.Environment["UPDATE_SERVER_DIR"] = served;
            using (Process host = Process.Start(start))
            {
                host.ErrorDataReceived += (o, e) => { };
                host.BeginErrorReadLine();
                // The form shows for a moment (the files are small): the screen is looked at every 0.05 s.
                host.StandardInput.Write("wait 2.5\n" + string.Concat(Enumerable.Repeat("screen\nwait 0.05\n", 50)) + "wait 3\nscreen\nquit\n");
                string screen = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                foreach (string file in Served)
                    if (File.Exists(Path.Combine(data, "Persistent", "StreamingAssets", file))) screen += File.ReadAllText(Path.Combine(data, "Persistent", "StreamingAssets", file));
                return screen;
            }
        }

        static readonly string[] Served = { "Lua/Scene/__main__.lua", "ab/scenes/output/shrine.upg" };

        [Fact]
        public void StartUpdatesToTheServedVersionOrShowsTheFailure()
        {
            string served = Path.Combine(Path.GetTempPath(), "update-" + Path.GetRandomFileName());
            string[] contents = { "print(\"Scene script: resources 1.0.1.\")\n", "Old Shrine, resources 1.0.1\n" };
            string files = "";
            for (int i = 0; i < Served.Length; i++)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(served, Served[i])));
                File.WriteAllText(Path.Combine(served, Served[i]), contents[i]);
                files += "<file path=\"" + Served[i] + "\" version=\"2\" size=\"" + contents[i].Length + "\" md5=\""
                    + System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(contents[i]))).ToLowerInvariant() + "\"/>";
            }
            File.WriteAllText(Path.Combine(served, "RemoteVersion.xml"), "<version_info><app_version>1.0</app_version><res_version>1.0.1</res_version>" + files + "</version_info>");

            string updated = Start(served);
            Assert.Contains("UIRoot/UIUpdateForm", updated);
            Assert.Contains("ServerListPanel/BottomRight/Offset/ResVersion: GV1.0.1", updated);
            Assert.EndsWith(contents[0] + contents[1], updated);
            string failed = Start(Path.Combine(served, "none"));
            Assert.Contains("UIMsgBoxForm\n  Content: " + string.Format(UMTextLocalize.GetString(UMTextDef.init_res_failed), UMTextLocalize.GetString(UMTextDef.download_rxml_failed)), failed);
            Assert.DoesNotContain(contents[0], failed);
        }

        // Updates, in the world: the welfare panel's update rewards (the packed client holds all three
        // resource stages): the stand-in's two stages show; the first is claimed, its goods in the bag, and shows claimed.
        [Fact]
        public void UpdateRewardIsClaimed()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
            BackpackInfoManager bag = Singleton<BackpackInfoManager>.Instance;
            int meals = bag.GetItemCountInBag(26002);
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            const string Page = "NewWelfarePanel/PanelOffset/Content/ResUpdate/";
            string screen = Play.Do("click MainMenuPanel/Anchor/Offset/Grid/26", "wait 2", "click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/ResUpdate", "wait 1");
            Assert.Contains(Page + "Cur: Every resource stage is downloaded.", screen);
            Assert.Contains(Page + "List/Grid/Stage/Name: Update reward, stage one", screen);
            Assert.Contains(Page + "List/Grid/Stage(Clone)/Name: Update reward, stage two", screen);
            screen = Play.Do("click " + Page + "List/Grid/Stage/Get", "wait 1");
            Assert.True(Play.Until(() => bag.GetItemCountInBag(26002) == meals + 2, 5f), screen);
            Assert.Contains(Page + "List/Grid/Stage(Clone)/Name: Update reward, stage one", Host.Screen());
            Assert.Contains(Page + "List/Grid/Stage(Clone)/Geted: Claimed", Host.Screen());
            Assert.Equal(new byte[] { 1 }, role.updateRewards);
            if (Play.Panel<ItemShowPanel>() != null) Play.Do("click ItemShowPanel/Anchor/Offset/BG");
            Play.Do("click NewWelfarePanel/PublicUI/TopLeft/Close", "wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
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
            // The history is saved when the console goes away and read back by the next one.
            Object.DestroyImmediate(ScriptManager.sharedInstance);
            Assert.Equal("echo hello there^help^showprops^gm &tt^", PlayerPrefs.GetString("_GAME_CONSOLE_CMD_RECORDS_"));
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
