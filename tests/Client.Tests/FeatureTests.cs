using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    [Collection("Engine")]
    public class FeatureTests
    {
        private readonly string folder;

        public FeatureTests()
        {
            EngineLoop.Reset();
            folder = Path.Combine(Path.GetTempPath(), "feature-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            EngineLoop.DataFolder = folder;
            EngineLoop.ResourcesFolder = folder;
        }

        [Fact]
        public void GlobalConfigAnswersFromTheSectionItIsIn()
        {
            string path = Path.Combine(folder, "GlobalConfig.xml");
            File.WriteAllText(path, "<Root><Debug><LogNetMessage>1</LogNetMessage></Debug>"
                + "<LoginServer><ChangeSocketDelayTime>3</ChangeSocketDelayTime></LoginServer></Root>");
            ConfigFile config = new ConfigFile();
            Assert.True(config.Load(path));

            config.PushPath("Root.LoginServer");
            Assert.Equal("3", config.GetString("ChangeSocketDelayTime"));
            Assert.False(config.GetBool("LogNetMessage", false));
            config.PopPath();

            config.PushPath("Root.Debug");
            Assert.True(config.GetBool("LogNetMessage", false));
            Assert.Null(config.GetString("TracingMsgs", false));
            config.PopPath();

            Assert.False(new ConfigFile().Load(Path.Combine(folder, "none.xml")));
        }

        [Fact]
        public void FightSoundCountsUnderItsTagUntilItsClipEnds()
        {
            // One second of sound for every name.
            UniSound.SoundBank._loader = (path, done) => done(AudioClip.Create(path, 44100, 1, 44100, false));
            try
            {
                int id = SoundSystem.Instance.PlayFight("hit", Vector3.zero, 0f, 5);
                Assert.True(id > 0);
                Assert.Equal(1, SoundSystem.Instance.GetTaggedChannelCount(5));
                Assert.Equal(0, SoundSystem.Instance.GetTaggedChannelCount(4));

                for (int i = 0; i < 5; i++)
                {
                    EngineLoop.RunFrame(0.5f);
                }
                Assert.Equal(0, SoundSystem.Instance.GetTaggedChannelCount(5));
            }
            finally
            {
                UniSound.SoundBank._loader = null;
            }
        }

        [Fact]
        public void ConsoleCommandsRunWithTheirArgumentsUntilAnUnknownOne()
        {
            List<string> seen = new List<string>();
            List<XPL.FunctionInfo> funcs = new List<XPL.FunctionInfo>();
            funcs.Add(new XPL.FunctionInfo("setmd", ctx =>
            {
                int id = 0;
                string type;
                ctx.PopInteger(ref id);
                ctx.PopString(out type);
                seen.Add(id + ":" + type);
                return XPL.Status.OK;
            }));
            funcs.Add(new XPL.FunctionInfo("gm", ctx =>
            {
                seen.Add(ctx.PopText());
                return XPL.Status.OK;
            }));
            XPL xpl = new XPL(funcs, true, null);

            xpl.Load("SETMD 12 n left over\ngm add item 5;nope 1\ngm never");
            Assert.Equal(XPL.Status.UnknownFunction, xpl.Run());
            Assert.Equal(new[] { "12:n", "add item 5" }, seen);
        }
    }
}
