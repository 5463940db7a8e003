using System.Linq;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The world map and the map lines from the program's start,
    /// over the stand-in servers: the main panel's map opens WorldMap, its teleport takes the role
    /// to another map (and refuses a map above the role's level), its line list moves the role to
    /// another line of its map.
    /// </summary>
    [Collection("Play")]
    public class WorldMapTests
    {
        const string Scenes = "WorldMapPanel/CenterAnchor/Maps_Ossfet/Map_Panel/WorldMap/MapComponent/SceneComponent/";
        const string PopList = "WorldMapPanel/CenterAnchor/CurrentMapPanel/Offect/PopList_Offset/";
        const string Ok = "SysTemMessagePanel/Anchor/Offset/ButtonOne";

        static GameServer.Role Role()
        {
            return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
        }

        /// <summary>The main panel's map opens the world map (once the main panel has bound it).</summary>
        static void OpenMap()
        {
            Assert.True(Play.Until(() => Play.inWorld && Object.FindObjectsOfType<UIEventListener>().Any(l => l.name == "MapName" && l.onClick != null), 20f), Host.Screen());
            Play.Do("click MainPanel/TopRight/MapName", "wait 1");
            Assert.NotNull(Play.Panel<WorldMap>());
        }

        static bool OnMap(int mapId)
        {
            return Play.inWorld && WorldState.activeScene.mapId == mapId && Role().mapId == mapId;
        }

        // Highlands needs level 30 (the client refuses); the teleport to Riverside goes
        // through the loading panel and the main panel names the new map; the way back waits out
        // the teleport's cool-down.
        [Fact]
        public void TheWorldMapTeleportsToAnotherMap()
        {
            Play.InWorld();
            OpenMap();
            string refused = Play.Do("click " + Scenes + "Scene_1712", "click " + PopList + "Teleport_Btn");
            Assert.Contains("You need level 30 to teleport there.", refused);
            Assert.Equal(1001u, Role().mapId);

            Play.Do("click " + Scenes + "Scene_1711", "click " + PopList + "Teleport_Btn");
            Assert.Contains("LoadingPanel", Play.Do("click " + Ok));
            Assert.True(Play.Until(() => OnMap(1711), 20f), Host.Screen());
            Assert.True(Play.Until(() => Host.Screen().Contains("MapName/BackPanel/Name: Riverside"), 10f), Host.Screen());

            OpenMap();
            Play.Do("wait 6", "click " + Scenes + "Scene_1001", "click " + PopList + "Teleport_Btn", "click " + Ok);
            Assert.True(Play.Until(() => OnMap(1001), 20f), Host.Screen());
        }

        // The world map lists the map's two lines; the second one moves the role there
        // (U2GS_RequestEnterMapLine) and the main panel shows it; back to line 1 the same way.
        [Fact]
        public void TheLineListMovesTheRoleToAnotherLine()
        {
            Play.InWorld();
            foreach (uint line in new uint[] { 2, 1 })
            {
                OpenMap();
                string lines = Play.Do("wait 0.5");
                Assert.Contains("PopUpBtn(Clone)/Chatlabel: Line 2", lines);
                Play.Do("click " + PopList + "PopUpList_ChangeLine/PopUpBtn(Clone)#" + line);
                Assert.True(Play.Until(() => Role().mapLine == line && Play.inWorld && WorldMap.m_worldLine == line, 20f), Host.Screen());
                Assert.True(Play.Until(() => Host.Screen().Contains("MapName/BackPanel/Channel: [Line " + line + "]"), 10f), Host.Screen());
            }
        }
    }
}
