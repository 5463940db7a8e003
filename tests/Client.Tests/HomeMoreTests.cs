// The home, more: decorating the role's own home through the build panel (BuildRoomPanel,
// from MyRoomPanel's decorate button) and upgrading the home (LevelHomePanel), from the start.
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class HomeMoreTests
    {
        const string Build = "BuildRoomPanel/Anchor/";

        /// <summary>Into the role's own home from the function menu (a home is made first when there is none); true when it was made here.</summary>
        static bool EnterHome(GameServer.Role role)
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/60", "wait 2");
            bool created = role.home == null;
            if (created)
                Play.Do("click HomePanel/btns/infoBtn", "wait 1", "type CreateHomePanel/NameInput Sunny Nook", "click CreateHomePanel/BtnCreate", "wait 1");
            else Play.Do("click HomePanel/btns/infoBtn", "wait 1");
            Play.Do("click HomeInfoPanel/info/BtnEnter", "wait 5");
            Assert.NotNull(Play.Panel<MyRoomPanel>());
            return created;
        }

        /// <summary>Starts keeping the exceptions the client logs; the action returned stops and fails on any kept.</summary>
        internal static System.Action NoExceptions()
        {
            var thrown = new System.Collections.Generic.List<string>();
            UnityEngine.Application.LogCallback keep = (text, stack, type) => { if (type == UnityEngine.LogType.Exception) thrown.Add(text + "\n" + stack); };
            UnityEngine.Application.logMessageReceived += keep;
            return () => { UnityEngine.Application.logMessageReceived -= keep; Assert.True(thrown.Count == 0, string.Join("\n", thrown)); };
        }

        /// <summary>Leaves the home and closes the home panels and the function menu, as the home tests do.</summary>
        static void LeaveHome(GameServer.Role role, bool created)
        {
            Play.Do("click MyRoomPanel/Anchor/TopRight/ReturnBtn", "wait 5");
            Assert.True(Play.inWorld);
            if (created) role.home = null;
            Play.Do("click HomeInfoPanel/Close_Button", "click HomePanel/Static/ButtonClose", "wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
        }

        // Two pieces from the role's furniture placed and the layout saved
        // (U2GS_SaveFurniTrueScheme); in build mode again, one is selected and removed; the home
        // left, with no exception on the way.
        [Fact]
        public void Home_PlacesTwoPiecesSavesAndRemovesOne()
        {
            Play.InWorld();
            System.Action clean = NoExceptions();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            bool created = EnterHome(role);
            var kept = new System.Collections.Generic.List<Network.Messages.HomeLayoutInfo>(role.home.furniture);
            int before = kept.Count;
            string screen = Play.Do("click MyRoomPanel/Anchor/TopRight/DecorationBtn", "wait 1");
            Assert.Contains("Decorate the home? The build mode opens.", screen);
            screen = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Contains("FurnPanel/Class/FurnPanel/3001/Count: 2", screen);
            Assert.Contains("FurnPanel/Class/FurnPanel/3002/Count: 1", screen);
            screen = Play.Do("click " + Build + "BottomRight/FurnPanel/Class/FurnPanel/3001", "wait 0.5");
            Assert.Contains("InfoPanel/Name: Planter", screen);
            // The flower bed on the planter's cell is refused; two cells further it is placed.
            screen = Play.Do("click " + Build + "BottomRight/EditorPanel/1", "click " + Build + "BottomRight/FurnPanel/Class/FurnPanel/3002", "wait 0.5", "click " + Build + "BottomRight/EditorPanel/1");
            Assert.Contains("InformationText/Text: It can't be placed here.", screen);
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "click " + Build + "BottomLeft/ControlPanel/RBtn", "click " + Build + "BottomLeft/ControlPanel/RBtn",
                "click " + Build + "BottomRight/FurnPanel/Class/FurnPanel/3002", "wait 0.5", "click " + Build + "BottomRight/EditorPanel/1");
            screen = Play.Do("click " + Build + "TopRight/SaveBtn", "click " + Build + "Center/1/LevelLine/SureBtn", "wait 1");
            Assert.Contains("MyRoomPanel/Anchor/TopLeft/RoomInfo/stylish: 5/", screen);
            Assert.Equal(before + 2, role.home.furniture.Count);
            screen = Play.Do("click MyRoomPanel/Anchor/TopLeft/RoomInfo/Toggle/FurnitureBtn", "wait 0.5");
            Assert.Contains("Clone(Clone)/Name: [FFFFFF]Flower Bed[-]", screen);
            // The flower bed, two cells right of the planter: the cursor on it offers to select it.
            Play.Do("click MyRoomPanel/Anchor/TopLeft/RoomInfo/Toggle/Trans/CloseBtn", "click MyRoomPanel/Anchor/TopRight/DecorationBtn", "wait 1",
                "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            screen = Play.Do("click " + Build + "BottomLeft/ControlPanel/RBtn", "click " + Build + "BottomLeft/ControlPanel/RBtn", "wait 0.5");
            Assert.Contains("EditorPanel/4/Label: Select", screen);
            screen = Play.Do("click " + Build + "BottomRight/EditorPanel/4", "wait 0.5", "click " + Build + "BottomRight/EditorPanel/2", "wait 1");
            Assert.Contains("The layout is saved.", screen);
            Assert.Equal(before + 1, role.home.furniture.Count);
            Assert.DoesNotContain(role.home.furniture, f => f.m_itemID == 3002);
            Play.Do("click " + Build + "TopRight/ReturnBtn", "click " + Build + "Center/2/LevelLine/ReplyBtn", "wait 1");
            Assert.Null(Play.Panel<BuildRoomPanel>());
            role.home.furniture.RemoveAll(f => !kept.Contains(f));
            LeaveHome(role, created);
            clean();
        }

        // Planting from the start: a planter of the role's own placed before the door, where the role
        // arrives (three cells right and three down from the middle), is tapped and planted.
        [Fact]
        public void Homestead_PlantsInAPlanterPlacedThroughTheClient()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            bool created = EnterHome(role);
            var kept = new System.Collections.Generic.List<Network.Messages.HomeLayoutInfo>(role.home.furniture);
            Play.Do("click MyRoomPanel/Anchor/TopRight/DecorationBtn", "wait 1", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            for (int i = 0; i < 3; i++) Play.Do("click " + Build + "BottomLeft/ControlPanel/RBtn", "click " + Build + "BottomLeft/ControlPanel/BBtn");
            Play.Do("click " + Build + "BottomRight/FurnPanel/Class/FurnPanel/3001", "wait 0.5", "click " + Build + "BottomRight/EditorPanel/1",
                "click " + Build + "TopRight/SaveBtn", "click " + Build + "Center/1/LevelLine/SureBtn", "wait 1");
            Network.Messages.HomeLayoutInfo planter = Assert.Single(role.home.furniture, f => !kept.Contains(f));
            Assert.Equal(141, planter.m_gridID);
            string screen = Play.Do("tap [FurnitureManager]/[Furniture]/Furniture_3001", "wait 1");
            Assert.Contains("Item(Clone)/LblName: Sunflower Seed", screen);
            Play.Do("click SeedPanel/List/Item(Clone)#1/Btn", "wait 1");
            Network.Messages.Plant plant = Assert.Single(role.home.plants);
            Assert.Equal(planter.m_uid, plant.m_itemUid);
            role.home.plants.Clear();
            role.home.furniture.Remove(planter);
            LeaveHome(role, created);
        }

        // The build panel's furniture list (its furniture button) shows what the home holds:
        // a planter placed and saved is listed when the build mode opens again.
        [Fact]
        public void Home_BuildPanelListsThePlacedFurniture()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            bool created = EnterHome(role);
            var kept = new System.Collections.Generic.List<Network.Messages.HomeLayoutInfo>(role.home.furniture);
            Play.Do("click MyRoomPanel/Anchor/TopRight/DecorationBtn", "wait 1", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1",
                "click " + Build + "BottomRight/FurnPanel/Class/FurnPanel/3001", "wait 0.5", "click " + Build + "BottomRight/EditorPanel/1",
                "click " + Build + "TopRight/SaveBtn", "click " + Build + "Center/1/LevelLine/SureBtn", "wait 1");
            Assert.Single(role.home.furniture, f => !kept.Contains(f));
            string screen = Play.Do("click MyRoomPanel/Anchor/TopRight/DecorationBtn", "wait 1", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1",
                "click " + Build + "TopLeft/RoomInfo/Toggle/FurnitureBtn", "wait 0.5");
            Assert.Matches(@"BuildRoomPanel/Anchor/TopLeft/RoomInfo/Toggle/Trans/FurniturePanel/Panel/Clone\(Clone\)/Name: \[\w{6}\]Planter\[-\]", screen);
            Play.Do("click " + Build + "TopRight/ReturnBtn", "click " + Build + "Center/2/LevelLine/ReplyBtn", "wait 1");
            Assert.Null(Play.Panel<BuildRoomPanel>());
            role.home.furniture.RemoveAll(f => !kept.Contains(f));
            LeaveHome(role, created);
        }

        // A saved wall skin (5) turned back to the default wall (1, which saves as 0) and saved:
        // the save is sent (U2GS_SaveFurniTrueScheme), not taken as unchanged.
        [Fact]
        public void Home_SavesTheDefaultWallOverASavedSkin()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            bool created = EnterHome(role);
            Furniture.FurnitureDataManager data = Common.Singleton<Furniture.FurnitureDataManager>.Instance;
            bool? noChange = null;
            Furniture.FurnitureDataManager.SaveResult seen = (ok, none) => noChange = none;
            data.GetSaveResult += seen;
            data.m_houseWall = 5;
            data.m_curWall = 1;
            data.ReqSaveFurnitureInfo();
            Play.Do("wait 1");
            data.GetSaveResult -= seen;
            Assert.False(noChange);
            Assert.Equal(0, data.m_houseWall);
            LeaveHome(role, created);
        }

        // The home's level raised from MyRoomPanel's level button (LevelHomePanel, U2GS_UpgradeHome):
        // refused while its material (a Name Card) is missing; done once &additem gives one.
        [Fact]
        public void Home_UpgradeRefusedWithoutItsMaterialThenDone()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            bool created = EnterHome(role);
            uint level = role.home.level;
            Assert.Equal(0, GameServer.Handlers.GrowthOneJobs.Count(role, 9102));
            string screen = Play.Do("click MyRoomPanel/Anchor/TopLeft/RoomInfo/LevelBtn", "wait 1");
            Assert.Contains("LevelLine/Clone(Clone)/material: Name Card", screen);
            Assert.Contains("LevelLine/Clone(Clone)/Num: [ff4f4f](0/1)[-]", screen);
            screen = Play.Do("click LevelRoomPanel/Anchor/LevelLine/Clone(Clone)/Btn", "wait 1");
            Assert.Contains("Not enough materials", screen);
            Assert.Equal(level, role.home.level);
            CompanionsTests.Chat("&additem 9102 1");
            screen = Play.Do("click MyRoomPanel/Anchor/TopLeft/RoomInfo/LevelBtn", "wait 1");
            Assert.Contains("LevelLine/Clone(Clone)/Num: [54cf60](1/1)[-]", screen);
            screen = Play.Do("click LevelRoomPanel/Anchor/LevelLine/Clone(Clone)/Btn", "wait 1");
            Assert.Contains("MyRoomPanel/Anchor/TopLeft/RoomInfo/Level: " + (level + 1), screen);
            Assert.Equal(0, GameServer.Handlers.GrowthOneJobs.Count(role, 9102));
            role.home.level = level;
            LeaveHome(role, created);
        }
    

        // A friend's furnished home, its owner not decorating, is visited from MyRoomPanel's
        // friends list (the row's decorating flag is the owner's build mode, not its furniture);
        // a saved piece with no home_furniture row is passed over, and the pieces after it stand.
        [Fact]
        public void Home_VisitsAFurnishedHome()
        {
            Play.InWorld();
            GameServer.Server server = Play.host.gameServer;
            GameServer.Role role = server.world.RoleByName("Tester");
            GameServer.Role rowan = server.world.RoleByName("Rowan") ?? server.world.NewRole(server.world.AccountOf("partner-stand-in"), "Rowan");
            rowan.home = rowan.home ?? new GameServer.Home { id = (2UL << 28) | (rowan.id & 0xFFFF), name = "Rowan's Rest" };
            Network.Messages.HomeLayoutInfo piece = new Network.Messages.HomeLayoutInfo { m_uid = server.world.NewId(), m_roleID = rowan.id, m_itemID = 3002, m_gridID = 141 };
            Network.Messages.HomeLayoutInfo unknown = new Network.Messages.HomeLayoutInfo { m_uid = server.world.NewId(), m_roleID = rowan.id, m_itemID = 3099, m_gridID = 142 };
            rowan.home.furniture.Add(unknown);
            rowan.home.furniture.Add(piece);
            bool created = EnterHome(role);
            System.Action clean = NoExceptions();
            string screen = Play.Do("click MyRoomPanel/Anchor/TopLeft/RoomInfo/Toggle/FriendsBtn", "wait 1");
            Assert.Contains("FriendsPanel/Panel/grid/0/Name: Rowan", screen);
            screen = Play.Do("click MyRoomPanel/Anchor/TopLeft/RoomInfo/Toggle/Trans/FriendsPanel/Panel/grid/0/VisitBtn", "wait 5");
            Assert.Contains("OtherRoomPanel/Anchor/TopLeft/RoomInfo/Name: Rowan", screen);
            Assert.NotNull(Host.Find("[FurnitureManager]/[Furniture]/Furniture_3002"));
            Play.Do("click OtherRoomPanel/Anchor/TopRight/ReturnBtn", "click OtherRoomPanel/Anchor/leavePanel/back", "wait 5");
            Assert.True(Play.inWorld);
            rowan.home.furniture.Remove(piece);
            rowan.home.furniture.Remove(unknown);
            clean();
            if (created) role.home = null;
            Play.Do("click HomeInfoPanel/Close_Button", "click HomePanel/Static/ButtonClose", "wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
        }
}
}
