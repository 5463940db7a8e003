using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The NPC talks' end from the program's start: a plot dialogue ends with U2GS_PlotDialogueEnd.
    /// </summary>
    [Collection("Play")]
    public class PlotDialogueTests
    {
        // The seer's talk (her plot dialogue) gives her vision task; the stand-in takes the role into
        // the vision's plane, where the client reloads the start map's scene in place and sends
        // U2GS_PlotDialogueEnd; its answer hands the task in and brings the role back: out of the
        // plane in place, then onto the start map as any map change, whose scene entry shows the task
        // list again (leaving the plane hid it) and whose NPCs come again.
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
                // Her words show until the return's map change closes them.
                Play.Do("tap " + seer);
                Assert.True(Play.Until(() => Host.Screen().Contains("NewNpcPanel/NpcName: Seer Ilsa"), 3f), Host.Screen());
                Assert.True(Play.Until(() => maps.Count == 3 && role.doneTasks.Contains(GameServer.Handlers.PlotDialogue.Task), 10f), Host.Screen());
                Assert.Equal(new List<int> { 1791, 1001, 1001 }, maps);
                Assert.True(Play.Until(() => Host.Screen().Contains("TaskTipsPanel/Anchor/Offset/ToggleGroup/Task: Tasks"), 10f), Host.Screen());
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
