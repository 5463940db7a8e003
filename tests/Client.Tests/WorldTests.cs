using System.Collections.Generic;
using Network.Messages;
using PelnoTra;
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

        // An action runs through the controller frame by frame: the entity's translator turns a
        // Wait into a stop command until its period is spent, then the next action runs and ends.
        [Fact]
        public void QueuedActionsRunToTheirEndAsFramesPass()
        {
            ActionCmdController controller = new ActionCmdController();
            controller.SetActionCmdTranslator(new Entity());
            ActionCmd wait = ActionCmd.New();
            wait.SetId(ActionCmdId.Wait);
            wait.m_period = 0.5f;
            ActionCmd turn = ActionCmd.New();
            turn.SetId(ActionCmdId.ChangeDirection);
            controller.QueueAction(wait);
            controller.QueueAction(turn);

            controller.Update(0.3f);
            Assert.Equal((int)CtrCmdId.Stop, controller.GetCmd().id);
            Assert.Equal(2, controller.GetActionNum());
            controller.Update(0.3f);
            Assert.False(controller.IsActionExecuting());
        }
    }

    [Collection("Engine")]
    public class WorldRoleTests
    {
        // The scene hands a property-sync message to the role's properties: each entry lands on
        // the attribute its index names, whatever its value type.
        [Fact]
        public void PropertySyncMessageSetsTheRoleAttributes()
        {
            EngineLoop.Reset();
            Character role = new Character();
            RolePropertyComponent props = new GameObject("role").AddComponent<RolePropertyComponent>();
            props.SetOwner(role);
            GS2U_PropSync msg = new GS2U_PropSync();
            msg.m_ints = new PropInt_List { new PropInt { m_index = (ushort)RolebaseAttribute.Hp, m_value = 250 } };
            msg.m_floats = new PropFloat_List { new PropFloat { m_index = (ushort)RolebaseAttribute.LogicScale, m_value = 1.5f } };
            msg.m_strs = new List<PropString> { new PropString { m_index = (ushort)RolebaseAttribute.Name, m_value = "Ann" } };

            props.PropSync(msg);

            Assert.Equal(250, props.GetBaseProp<int>(RolebaseAttribute.Hp));
            Assert.Equal(1.5f, props.GetBaseProp<float>(RolebaseAttribute.LogicScale));
            Assert.Equal("Ann", props.GetBaseProp<string>(RolebaseAttribute.Name));
            Assert.Equal(7, props.GetBaseProp(RolebaseAttribute.Level, 7));
        }

        // A role's parallel states: a state already held is refused, and walking and running
        // put each other out.
        [Fact]
        public void RoleStateMachineReplacesMutuallyExclusiveStates()
        {
            EngineLoop.Reset();
            PelnoTra.PFSM.PFSM pfsm = new PelnoTra.PFSM.PFSM();
            pfsm.Init(new Character());

            Assert.True(pfsm.TryTransTo((uint)RoleState.Dizzy));
            Assert.True(pfsm.TryTransTo((uint)RoleState.MonsterWalk));
            Assert.False(pfsm.TryTransTo((uint)RoleState.Dizzy));
            Assert.True(pfsm.TryTransTo((uint)RoleState.MonsterRun));

            Assert.True(pfsm.IsExistState((uint)RoleState.Dizzy));
            Assert.True(pfsm.IsExistState((uint)RoleState.MonsterRun));
            Assert.False(pfsm.IsExistState((uint)RoleState.MonsterWalk));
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
