using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Issue 17 job 9's end from the program's start: a plot dialogue ends with U2GS_PlotDialogueEnd.
    /// </summary>
    [Collection("Play")]
    public class PlotDialogueTests
    {
        // The seer's talk (her plot dialogue) gives her vision task; the stand-in takes the role into
        // the vision's plane, where the client reloads the start map's scene in place and sends
        // U2GS_PlotDialogueEnd; its answer hands the task in and brings the role back to the start
        // map, whose NPCs come again.
        [Fact]
        public void TheSeersVisionEndsWithThePlotDialogueEnd()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.Players.First().role;
            role.doneTasks.Remove(GameServer.Handlers.PlotDialogue.Task);
            int index = Play.host.gameServer.settings["worldJobs"]["maps"]["1001"]["npcs"].AsArray().Select(n => (int)n["id"]).ToList().IndexOf(1791);
            string seer = "[Root]/[SceneRoot]/[EntityContainer]/[Npc]/[Npc_" + (0x50000000UL + (ulong)index + 1) + "]";
            List<int> maps = new List<int>();
            Game.SigDef.ChangeMap changed = map => maps.Add(map.id);
            Game.Sig.scene.slot_ChangeMap += changed;
            try
            {
                Play.Do("tap " + seer, "wait 1", "tap " + seer, "wait 0.5");
                Assert.Contains("NewNpcPanel/NpcName: Seer Ilsa", Host.Screen());
                Assert.True(Play.Until(() => maps.Count == 2 && role.doneTasks.Contains(GameServer.Handlers.PlotDialogue.Task), 10f), Host.Screen());
                Assert.Equal(new List<int> { 1791, 1001 }, maps);
                Assert.Equal(1001u, role.mapId);
                Assert.True(Play.Until(() => UnityEngine.GameObject.Find(seer) != null, 5f), Host.Screen());
            }
            finally
            {
                Game.Sig.scene.slot_ChangeMap -= changed;
                if (Play.Panel("NewNpcDialoguePanel") != null) UIManager.Instance.CloseScene(Play.Panel("NewNpcDialoguePanel"));
            }
        }
    }
}
