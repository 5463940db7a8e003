using System.Collections.Generic;
using PelroTo;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    public class WorldTests
    {
        // The turn-based battle queues scripts like these for an actor; each line must become a
        // command whose arguments read back in the order the actor's translator reads them.
        [Fact]
        public void ActionScriptLinesBecomeCommandsWithTheirArguments()
        {
            List<ActionCmd> cmds = new List<ActionCmd>();
            ASMCmdParser.ParseFromString(cmds, "simplemove 3 4 1\nfaceto 9\nanimeffect 1 42 7 hit");

            Assert.Equal(2, cmds.Count);
            Assert.Equal(ActionCmdId.SimpleMove, cmds[0].GetId());
            using (DataReader r = cmds[0].CreateReader())
            {
                Assert.Equal(new Vector2(3, 4), r.Read<Vector2>());
                Assert.Equal(1u, r.Read<uint>());
            }
            Assert.Equal(ActionCmdId.AnimPlayWithEffect, cmds[1].GetId());
            using (DataReader r = cmds[1].CreateReader())
            {
                Assert.Equal(1u, r.Read<uint>());
                Assert.Equal(42ul, r.Read<ulong>());
                Assert.Equal(7u, r.Read<uint>());
                Assert.Equal("hit", r.Read<string>());
            }
        }

        // A command runs until its period is spent; its over-time notice comes once on the way.
        [Fact]
        public void ActionCommandTimesOutAtTheEndOfItsPeriod()
        {
            ActionCmd cmd = ActionCmd.New();
            cmd.m_period = 1f;
            cmd.m_overTime = 0.5f;
            ActionCmdInstance inst = ActionCmdInstance.New(cmd);
            inst.state = ActionCmdState.Running;

            bool notice;
            Assert.False(inst.Tick(0.6f, out notice));
            Assert.True(notice);
            Assert.False(inst.Tick(0.3f, out notice));
            Assert.False(notice);
            Assert.False(inst.isOver);
            Assert.True(inst.Tick(0.2f, out notice));
            Assert.Equal(ActionCmdState.TimeOver, inst.state);
            Assert.True(inst.isOver);
        }
    }

    [Collection("Engine")]
    public class WorldVfxTests
    {
        // A one-shot effect finishes once nothing of it runs, tells its finish callback once, and
        // is never played again.
        [Fact]
        public void OneShotEffectFinishesOnceAndDoesNotReplay()
        {
            EngineLoop.Reset();
            VFXBase vfx = new GameObject("vfx").AddComponent<VFXBase>();
            vfx.OnSpawned();
            int finished = 0;
            vfx.onFinish = v => ++finished;

            Assert.True(vfx.Play(true, true, false));
            Assert.Equal(VFXState.Playing, vfx.state);
            vfx.Tick(0.1f);
            vfx.Tick(0.1f);

            Assert.Equal(VFXState.Finished, vfx.state);
            Assert.Equal(1, finished);
            Assert.False(vfx.Play());
        }
    }
}
