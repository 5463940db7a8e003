// Test helper: the program as the start runs it (host's Host: a fresh data folder, the stand-in
// servers on free ports), one for the whole test run, driven with the host's own commands. The Play
// collection runs first (PlayFirst), before the engine tests that reset the scene, and no two
// collections run at once: the engine is one per process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Client.Tests.PlayFirst", "Client.Tests")]

namespace Client.Tests
{
    [CollectionDefinition("Play")]
    public class PlayCollection
    {
    }

    public class PlayFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return collections.OrderBy(c => c.DisplayName.EndsWith("Play") ? 0 : 1).ThenBy(c => c.DisplayName);
        }
    }

    public static class Play
    {
        static Host s_Host;

        /// <summary>The running program, started at first use (it logs in by itself, as the client's start screen does).</summary>
        public static Host host
        {
            get
            {
                if (s_Host == null)
                {
                    EngineLoop.Reset();
                    s_Host = new Host(Path.Combine(Path.GetTempPath(), "play-" + Path.GetRandomFileName()), true);
                }
                return s_Host;
            }
        }

        /// <summary>Runs frames until the condition holds (at most the seconds given); false if it never did.</summary>
        public static bool Until(Func<bool> done, float seconds = 30f)
        {
            return host.RunUntil(done, seconds);
        }

        /// <summary>
        /// Runs the host's commands in order ("wait N" runs frames for N seconds; each other
        /// command is followed by a few frames), then returns what they printed and the screen.
        /// </summary>
        public static string Do(params string[] commands)
        {
            StringBuilder output = new StringBuilder();
            foreach (string command in commands)
            {
                string[] words = command.Split(' ');
                float seconds;
                if (words[0] == "wait" && float.TryParse(words[1], out seconds)) host.RunUntil(null, seconds);
                else
                {
                    output.Append(host.Command(command));
                    host.RunUntil(null, 0.2f);
                }
            }
            return output.Append(Host.Screen()).ToString();
        }

        /// <summary>The exceptions (text and stack) the client logs while the steps run.</summary>
        public static List<string> Thrown(Action steps)
        {
            List<string> thrown = new List<string>();
            Application.LogCallback keep = (text, stack, type) => { if (type == LogType.Exception) thrown.Add(text + "\n" + stack); };
            Application.logMessageReceived += keep;
            try { steps(); }
            finally { Application.logMessageReceived -= keep; }
            return thrown;
        }

        /// <summary>Runs the commands as Do does, failing when the client logs an exception meanwhile.</summary>
        public static string DoClean(params string[] commands)
        {
            string output = null;
            List<string> thrown = Thrown(() => output = Do(commands));
            Assert.True(thrown.Count == 0, string.Join("\n", thrown));
            return output;
        }

        /// <summary>The client's state is the world, with the main panel showing the local player.</summary>
        public static bool inWorld
        {
            get
            {
                GameScene scene = GameSceneManager.curScene;
                return scene != null && scene.GetCurrentState() is WorldState && WorldState.activeScene != null
                    && WorldState.activeScene.GetLocalPlayer() != null && Panel<MainPanel>() != null;
            }
        }

        /// <summary>
        /// The running program with a role in the world and MainPanel open, reached the way a player
        /// does from wherever the client is: the server list, then the role list (its first role) or,
        /// for a new account, character creation (a Warrior named Tester).
        /// </summary>
        public static Host InWorld()
        {
            if (inWorld) return host;
            Assert.True(Until(() => Panel<ServerListPanel>() != null || Panel("SelectPlayerPanel") != null || Panel<CreatePlayerPanel>() != null || inWorld, 60f), "no server list: " + Host.Screen());
            if (Panel<ServerListPanel>() != null)
            {
                Do("click ServerListPanel/Bottom/Offset/EnterGame");
                Assert.True(Until(() => Panel("SelectPlayerPanel") != null || Panel<CreatePlayerPanel>() != null || inWorld), "no role list: " + Host.Screen());
            }
            if (Panel<CreatePlayerPanel>() != null)
                Do("click CreatePlayerPanel/CGBG/TopRight/SkipButton", "click CreatePlayerPanel/CareerPanel/Center/Careers/Warrior/Male",
                    "type CreatePlayerPanel/DIYPanel/Bottom/Player_Name/Input Tester", "click CreatePlayerPanel/DIYPanel/BottomRight/Next");
            else if (Panel("SelectPlayerPanel") != null)
                Do("click SelectPlayerPanel/BottomRight/EnterButton");
            Assert.True(Until(() => inWorld, 60f), "not in the world: " + Host.Screen());
            return host;
        }

        /// <summary>The open panel of the class of that name (for classes the tests can't name), or null.</summary>
        public static UIScene Panel(string className)
        {
            UIScene scene = UIManager.Instance.FindUISceneByTypeName(className);
            return scene != null && scene.gameObject.activeInHierarchy ? scene : null;
        }

        /// <summary>The open panel of that class, or null.</summary>
        public static T Panel<T>() where T : UIScene
        {
            UIManager ui = UIManager.Instance;
            return ui.FindUISceneByType<T>(false);
        }
    }
}
