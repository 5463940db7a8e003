// The jobs of companions and home from the start (mounts and pets, the home, the wardrobe),
// each opened from the main panel's function menu and run against the game server stand-in.
using System;
using System.Linq;
using Closet.UI;
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class CompanionsTests
    {
        /// <summary>Opens a function from the main panel's function menu (the system button toggles it, once in 1.5 s).</summary>
        static string Open(int menu)
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            return Play.Do("click MainMenuPanel/Anchor/Offset/Grid/" + menu, "wait 2");
        }

        /// <summary>Closes the function menu the way it was opened, leaving the main panel as it was.</summary>
        static void CloseMenu()
        {
            Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<MainMenuPanel>());
        }

        [Fact]
        public void Wardrobe_BuysWearsAndLevelsUp()
        {
            string screen = Open(62);
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            uint bound = role.money[1];
            Assert.Contains("Item(Clone)/Name: Oak Staff", screen);
            Assert.Contains("Item(Clone)/Name: Jade Blade", screen);
            // Levelling up with too few points is refused by the client.
            screen = Play.Do("click ClosetPanel/PanelOffset/AnchorCenter/LevelUp", "click ClosetPanel/PanelOffset/LevelUp/levelup");
            Assert.Contains("Not enough wardrobe points to level up", screen);
            // Buying for ever pays the bound gold and adds the fashion's points; then it is worn.
            Play.Do("click ClosetPanel/PanelOffset/LevelUp/close", "click ClosetPanel/PanelOffset/AnchorRight/TimeLimit/Grid/Item(Clone)#1",
                "click ClosetPanel/PanelOffset/AnchorRight/UnLock", "wait 1");
            screen = Play.Do("click ClosetPanel/PanelOffset/AnchorRight/Btn/Dress", "wait 1");
            Assert.True(screen.Contains("AnchorCenter/LevelUp/Label: Score 10/10"), screen);
            Assert.Contains("Btn/Undress/Label: Take off", screen);
            Assert.Equal(bound - 100, role.money[1]);
            // The second fashion needs a token the bag lacks: the cost shows 0 of 1 and nothing is bought.
            screen = Play.Do("click ClosetPanel/PanelOffset/AnchorRight/Panel/ItemGrid/Item(Clone)#2/Btn",
                "click ClosetPanel/PanelOffset/AnchorRight/TimeLimit/Grid/Item(Clone)#1", "click ClosetPanel/PanelOffset/AnchorRight/UnLock", "wait 1");
            Assert.Contains("Consume/List/tmp/num: 0/[ff0000]1[-]", screen);
            Assert.False(role.fashions.ContainsKey(9002));
            screen = Play.Do("click ClosetPanel/PanelOffset/AnchorCenter/LevelUp", "click ClosetPanel/PanelOffset/LevelUp/levelup", "wait 1");
            Assert.Contains("LevelUp/level: 2", screen);
            Play.Do("click ClosetPanel/PanelOffset/LevelUp/close", "click ClosetPanel/PanelOffset/Back/Close");
            Assert.Null(Play.Panel<ClosetPanel>());
            CloseMenu();
        }
    

        [Fact]
        public void Home_CreatesRenamesEntersVisitsAndLeaves()
        {
            // Another player of the stand-in's world with a home of its own.
            GameServer.Server server = Play.host.gameServer;
            GameServer.Role rowan = server.world.RoleByName("Rowan") ?? server.world.NewRole(server.world.AccountOf("partner-stand-in"), "Rowan");
            rowan.home = rowan.home ?? new GameServer.Home { id = (2UL << 28) | (rowan.id & 0xFFFF), name = "Rowan's Rest" };
            System.Action clean = HomeMoreTests.NoExceptions();
            Open(60);
            string screen = Play.Do("click HomePanel/btns/infoBtn", "wait 2");
            Assert.Contains("CreateHomePanel/PopupList/Text: Maple Street", screen);
            // An empty name is refused by the client.
            screen = Play.Do("click CreateHomePanel/BtnCreate");
            Assert.Contains("Enter a name for your home", screen);
            screen = Play.Do("type CreateHomePanel/NameInput Sunny Nook", "click CreateHomePanel/BtnCreate", "wait 1");
            Assert.Contains("info/grid/HomeName/value: Sunny Nook", screen);
            Assert.Contains("info/grid/belong/value: Tester", screen);
            screen = Play.Do("click HomeInfoPanel/info/grid/HomeName/edit", "type HomeEditNamePanel/InputName Maple Lodge", "click HomeEditNamePanel/okBtn", "wait 1");
            Assert.Contains("The home has a new name", screen);
            Assert.Contains("info/grid/HomeName/value: Maple Lodge", screen);
            // Entering loads the home map; leaving goes back to the role's map.
            screen = Play.Do("click HomeInfoPanel/info/BtnEnter", "wait 5");
            Assert.NotNull(Play.Panel<HomesteadPanel>());
            Assert.Contains("MyRoomPanel/Anchor/TopLeft/RoomInfo/Name: Maple Lodge", screen);
            // The friends' homes: visiting Rowan's loads its map and records the visit there.
            screen = Play.Do("click MyRoomPanel/Anchor/TopLeft/RoomInfo/Toggle/FriendsBtn", "wait 1");
            Assert.Contains("FriendsPanel/Panel/grid/0/Name: Rowan", screen);
            screen = Play.Do("click MyRoomPanel/Anchor/TopLeft/RoomInfo/Toggle/Trans/FriendsPanel/Panel/grid/0/VisitBtn", "wait 5");
            Assert.Contains("OtherRoomPanel/Anchor/TopLeft/RoomInfo/Name: Rowan", screen);
            Assert.Equal("Tester", rowan.home.visits[rowan.home.visits.Count - 1].m_roleName);
            screen = Play.Do("click OtherRoomPanel/Anchor/TopRight/ReturnBtn", "click OtherRoomPanel/Anchor/leavePanel/back", "wait 5");
            Assert.Contains("MapName/BackPanel/Name: Greenfield", screen);
            Assert.True(Play.inWorld);
            Play.Do("click HomeInfoPanel/Close_Button", "click HomePanel/Static/ButtonClose");
            CloseMenu();
            clean();
        }
    
        [Fact]
        public void Pets_ListsAndRenames()
        {
            const string info = "MAndPPanel/Anchor/Offset/Pages/Info/";
            const string up = info + "MAndPInfoBasePanel/Content/Attribute/Up/";
            string screen = Open(5);
            // The pet table's three pets in their quality groups; the fighting one is selected.
            Assert.Contains("Content/List/quality0/Value: Fine", screen);
            Assert.Contains("Content/List/quality2/Value: Epic", screen);
            Assert.Contains("Attribute/Up/ButtonName/Name: Snow Wolf", screen);
            screen = Play.Do("click " + info + "Content/List/1");
            Assert.Contains("Attribute/Up/ButtonName/Name: Fire Fox", screen);
            // Renaming (the fighting pet): an empty name is refused by the client.
            screen = Play.Do("click " + up + "ButtonName1", "type MAndPReNamePanel/Anchor/Offset/InputName", "click MAndPReNamePanel/Anchor/Offset/ButtonConfirm");
            Assert.Contains("Enter a new name", screen);
            screen = Play.Do("type MAndPReNamePanel/Anchor/Offset/InputName Frost", "click MAndPReNamePanel/Anchor/Offset/ButtonConfirm", "wait 1");
            Assert.Contains("PetHeadOffset\n  Name: Frost", screen);
            // The pet in the world (put away by a visit to a home before, or shown: "<Tester> Frost" over its head) takes the new name.
            PelnoTra.Pet pet = WorldState.activeScene.GetLocalPlayer().FindSystemPet();
            if (pet != null) Assert.Equal("Frost", pet.props.GetBaseProp<string>(RolebaseAttribute.Name));
            Assert.Equal("Frost", Play.host.gameServer.world.RoleByName("Tester").pets[0].m_petName);
            Play.Do("click MAndPPanel/Anchor/Offset/ButtonClose");
            Assert.Null(Play.Panel<MountAndPet.MAndPPanel>());
            CloseMenu();
        }

        /// <summary>A world chat line typed in the chat panel (a GM command, as GMPanel sends them), the panel closed again.</summary>
        internal static void Chat(string text)
        {
            Play.Do("click MainPanel/Bottom/BottomNode/Chat/ChatNode/Ex/Button-Close", "wait 1", "type ChatPanel/Anchor/Input-Panel/BtnNode/Input " + text,
                "click ChatPanel/Anchor/Input-Panel/BtnNode/Button-Send", "wait 0.5", "click ChatPanel/Anchor/Button-Close", "wait 1");
        }

        // On &partnerinvite the role's first friend outside its circle invites it: the first
        // invitation accepted, the next friend's refused; on &partnercall the partner calls, and the
        // role flies to it.
        [Fact]
        public void Partner_AcceptsAnInvitationRefusesAnotherAndAnswersACall()
        {
            Play.InWorld();
            GameServer.World world = Play.host.gameServer.world;
            GameServer.Role me = world.RoleByName("Tester");
            // The inviter is the first friend outside the circle (the friend list as the other jobs left it).
            Func<GameServer.Role> inviter = () => me.friends.Select(id => world.accounts.SelectMany(a => a.roles).FirstOrDefault(r => r.id == id))
                .First(r => r != null && !me.partners.Contains(r.id));
            GameServer.Role aria = inviter();
            Chat("&partnerinvite");
            Assert.Contains(aria.name + " invites you into a partner circle", Host.Screen());
            Play.Do("click UIMessagePanel/Anchor/Offset/SureButton", "wait 0.5");
            Assert.Equal(new[] { aria.id, me.id }, me.partners);
            // The circle's refresh builds the role's own look from its properties, a level for each refining place.
            Assert.True(Play.Until(() => PartnerPanelLogic.Instance.GetMemberInfo(me.id) != null), Host.Screen());
            Assert.Equal(Enumerable.Range(0, RolebaseAttribute.__EquipRefiningEnd - RolebaseAttribute.__EquipRefiningBegin),
                PartnerPanelLogic.Instance.GetMemberInfo(me.id).m_equipLevelList.Select(l => (int)l.m_type));
            Chat("&partnerinvite");
            Assert.Contains(inviter().name + " invites you into a partner circle", Host.Screen());
            Play.Do("click UIMessagePanel/Anchor/Offset/CancelButton", "wait 0.5");
            Assert.Equal(new[] { aria.id, me.id }, me.partners);
            // The partner calls from elsewhere on the map; coming flies the role there.
            float ax = aria.x, ay = aria.y;
            aria.x = me.x + 3;
            aria.y = me.y + 2;
            Chat("&partnercall");
            Assert.Contains("Your partner " + aria.name + " asks you to come", Host.Screen());
            Play.Do("click UIMessagePanel/Anchor/Offset/SureButton", "wait 1");
            Assert.Equal(aria.x, me.x);
            Assert.Equal(aria.y, me.y);
            aria.x = ax;
            aria.y = ay;
            Assert.Null(Play.Panel("UIMessagePanel"));
            Assert.True(Play.inWorld);
        }

        // The stand-in takes a fashion's money cost; with too little bound gold the buy is refused
        // and the fashion stays locked.
        [Fact]
        public void Wardrobe_RefusesABuyWithoutTheMoney()
        {
            Open(62);
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            uint bound = role.money[1];
            role.money[1] = 10;
            string screen = Play.Do("click ClosetPanel/PanelOffset/AnchorLeft/ItemGrid/Item(Clone)#2", "wait 1");
            Assert.Contains("Item(Clone)/Name: Silk Robe", screen);
            screen = Play.Do("click ClosetPanel/PanelOffset/AnchorRight/TimeLimit/Grid/Item(Clone)#1", "click ClosetPanel/PanelOffset/AnchorRight/UnLock", "wait 1");
            Assert.False(role.fashions.ContainsKey(9003));
            Assert.Equal(10u, role.money[1]);
            Assert.Contains("AnchorRight/UnLock/Label: Unlock", screen);
            role.money[1] = bound;
            Play.Do("click ClosetPanel/PanelOffset/Back/Close");
            CloseMenu();
        }

        // In its own home, the role puts a pet into the pet yard (BreedPanel, from HomePanel),
        // finds no food to feed it with, and takes it back.
        [Fact]
        public void Homestead_PutsAPetInTheYardAndTakesItBack()
        {
            Open(60);
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            bool created = role.home == null;
            if (created)
                Play.Do("click HomePanel/btns/infoBtn", "wait 1", "type CreateHomePanel/NameInput Sunny Nook", "click CreateHomePanel/BtnCreate", "wait 1");
            else Play.Do("click HomePanel/btns/infoBtn", "wait 1");
            Play.Do("click HomeInfoPanel/info/BtnEnter", "wait 5", "wait 1.6", "click MainPanel/BottomLeft/System", "click MainMenuPanel/Anchor/Offset/Grid/60", "wait 1");
            string screen = Play.Do("click HomePanel/btns/levelBtn", "wait 1");
            Assert.Contains("Item(Clone)/LblName: Snow Wolf", screen);
            Assert.Contains("Item(Clone)/LblName: Fire Fox", screen);
            // The yard's bounds (left, right, down, up) from its outline, whose first corner is 26,30;
            // its middle lies inside, where the pets' random points are taken.
            Assert.Equal(new UnityEngine.Vector4(26, 46, 30, 46), Database.Cfghome_area.breedAreaBorder);
            Assert.True(Database.Cfghome_area.IsInBreedArea(Database.Cfghome_area.breedAreaCenter));
            screen = Play.Do("click BreedPanel/Anchor/Info/List/Btns/Btn1", "wait 1");
            Assert.Contains("Btns/Btn2/Label: Feed", screen);
            Assert.Single(role.home.farming);
            // No food in the bag: the client says so and sends nothing.
            screen = Play.Do("click BreedPanel/Anchor/Info/List/Btns/Btn2", "wait 1");
            Assert.Contains("Item(Clone)/LblName: Meat Bone", screen);
            screen = Play.Do("click BuyFoodPanel/List/Item(Clone)#1/Btn", "wait 0.5");
            Assert.Contains("You have no pet food", screen);
            Play.Do("click BreedPanel/Anchor/Info/List/Btns/Btn1", "wait 0.5", "click ConfirmPanel/BtnOk", "wait 1");
            Assert.Empty(role.home.farming);
            Play.Do("click BreedPanel/Anchor/Info/BtnExit", "click MyRoomPanel/Anchor/TopRight/ReturnBtn", "wait 5");
            Assert.True(Play.inWorld);
            // The home made here goes again, so the home test still finds the role without one.
            if (created) role.home = null;
            CloseMenu();
        }

        // A planter in the role's own home yard: a tap on it offers the seeds (SeedPanel); once
        // planted its menu (PlantOpMenuPanel) fertilises the plant and harvests it.
        [Fact]
        public void Homestead_PlantsFertilisesAndHarvests()
        {
            Open(60);
            GameServer.Server server = Play.host.gameServer;
            GameServer.Role role = server.world.RoleByName("Tester");
            bool created = role.home == null;
            if (created)
                Play.Do("click HomePanel/btns/infoBtn", "wait 1", "type CreateHomePanel/NameInput Sunny Nook", "click CreateHomePanel/BtnCreate", "wait 1");
            else Play.Do("click HomePanel/btns/infoBtn", "wait 1");
            Network.Messages.HomeLayoutInfo planter = new Network.Messages.HomeLayoutInfo { m_uid = server.world.NewId(), m_roleID = role.id, m_itemID = 3001, m_gridID = 141 };
            role.home.furniture.Add(planter);
            Play.Do("click HomeInfoPanel/info/BtnEnter", "wait 5");
            // The planter stands before the door, where the role arrives.
            const string tap = "tap [FurnitureManager]/[Furniture]/Furniture_3001";
            string screen = Play.Do(tap, "wait 1");
            Assert.Contains("Item(Clone)/LblName: Sunflower Seed", screen);
            Assert.Contains("Item(Clone)/LblName: Wheat Seed", screen);
            Play.Do("click SeedPanel/List/Item(Clone)#1/Btn", "wait 1");
            Network.Messages.Plant plant = Assert.Single(role.home.plants);
            Assert.Equal(1, plant.m_id);
            screen = Play.Do(tap, "wait 1", "click PlantOpMenuPanel/Btn2");
            Assert.Contains("PlantInfo: Plant: Sunflower", screen);
            Assert.Contains("SpItem1/LblName: Compost", screen);
            Play.Do("click PlantOpMenuPanel/Fertilization/SpItem1", "wait 1");
            Assert.Equal(1, plant.m_compostCount);
            Play.Do(tap, "wait 1", "click PlantOpMenuPanel/Btn5", "wait 1");
            Assert.Empty(role.home.plants);
            Play.Do("click MyRoomPanel/Anchor/TopRight/ReturnBtn", "wait 5");
            Assert.True(Play.inWorld);
            role.home.furniture.Remove(planter);
            if (created) role.home = null;
            CloseMenu();
        }

        // Riding: the fighting pet follows the role on its map; the main panel's mount button
        // rides it (U2GS_OnMountPet) and, pressed again, gets off (U2GS_OffMountPet).
        [Fact]
        public void Pets_RidesTheFightingPetAndGetsOff()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            Assert.True(Play.Until(() => player.FindSystemPet() != null, 5f));
            Play.Do("click MainPanel/TopLeft/PetHeadOffset/Mount", "wait 3");
            Assert.True(role.mounted);
            Assert.True(player.mounted);
            Play.Do("click MainPanel/TopLeft/PetHeadOffset/Mount", "wait 1");
            Assert.False(role.mounted);
            Assert.False(player.mounted);
        }

        // The second pet is sent to fight (PetSwitch); the stand-in's status changes reach the client's pet list.
        [Fact]
        public void Pets_SwitchesTheFightingPet()
        {
            const string info = "MAndPPanel/Anchor/Offset/Pages/Info/";
            Open(5);
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            Play.Do("click " + info + "Content/List/1", "click " + info + "MAndPInfoBasePanel/Content/Attribute/Up/ButtonChange", "wait 1");
            Assert.Equal(2, role.pets.Find(p => p.m_petID == 9202).m_status);
            Assert.Equal(0, role.pets.Find(p => p.m_petID == 9201).m_status);
            MountAndPet.MAndPManager pets = Common.Singleton<MountAndPet.MAndPManager>.Instance;
            Assert.Equal("9201:Rest,9202:BattleIn", string.Join(",", pets.MAPetList.GetRange(0, 2).ConvertAll(n => n.ID + ":" + n.Status)));
            // Back to the first pet, as the other tests expect.
            pets.SwitchPet(9201);
            Play.Do("wait 1");
            Assert.Equal(2, role.pets.Find(p => p.m_petID == 9201).m_status);
            Play.Do("click MAndPPanel/Anchor/Offset/ButtonClose");
            CloseMenu();
        }

        /// <summary>Rowan, the partner account's role, with a territory of his own (made once).</summary>
        static GameServer.Role RowanWithTerritory(GameServer.Server server, uint now)
        {
            GameServer.Role rowan = server.world.RoleByName("Rowan") ?? server.world.NewRole(server.world.AccountOf("partner-stand-in"), "Rowan");
            if (rowan.territories.Count == 0)
                rowan.territories.Add(new Network.Messages.TerritoryInfo { m_territoryID = 2, m_cfgReward = 1, m_rewardCount1 = 3, m_rewardCount2 = 1, m_timeSearch = now + 600, m_timeEnd = now + 3600 });
            return rowan;
        }

        // The pet territories (function menu): the role's two territories, their records
        // (a plunder by another role), and a plunder search that finds that role's territory.
        [Fact]
        public void PetTerritory_ListsRecordsAndSearches()
        {
            const string main = "PetTerritoryPanel/PanelOffset/PetTerritoryPanel/Anchor/Offset/";
            Play.InWorld();
            GameServer.Server server = Play.host.gameServer;
            GameServer.Role role = server.world.RoleByName("Tester");
            uint now = (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            GameServer.Role rowan = RowanWithTerritory(server, now);
            if (role.territoryDefences.Count == 0)
                role.territoryDefences.Add(new Network.Messages.TerritoryHistoryCell { m_roleID = rowan.id, m_roleName = "Rowan", m_time = now - 60, m_territoryID = 1, m_cfgReward = 1, m_count1 = 2, m_count2 = 1 });
            string screen = Open(55);
            Assert.Contains("txt: Territory 1", screen);
            Assert.Contains("txt: Territory 2", screen);
            Assert.Contains("main/petCount/value: 2/2", screen);
            screen = Play.Do("click " + main + "main/btns/recordBtn", "wait 1");
            Assert.Contains("name: Rowan", screen);
            Assert.Contains("desc: Defended territory 1", screen);
            Assert.Matches(@"defenceList/grid/0/time: \d+ (seconds|minutes|hours) ago", screen);
            Play.Do("click PetTerritoryRecordPanel/Anchor/ButtonClose");
            screen = Play.Do("click " + main + "main/btns/robBtn", "wait 6.5");
            Assert.Contains("territory/name/nameLabel: Rowan", screen);
            // Plundering it: the defenders' power shows; attacking with no pet chosen is refused.
            screen = Play.Do("click " + main + "searchPanel/panel/btns/robBtn", "wait 0.5", "click " + main + "robPanel/attackBtn");
            Assert.Contains("defenceFight/value: 200", screen);
            Assert.Contains("Choose the pets that fight first", screen);
            // The role's pets fill the places; the attack loads the battle map and shows the spoils.
            Play.Do("click " + main + "robPanel/attack/1/bg", "wait 0.5", "click " + main + "editePet/oneKeyBtn", "click " + main + "editePet/saveBtn");
            screen = Play.Do("click " + main + "robPanel/attackBtn", "wait 5");
            Assert.Contains("MapName/BackPanel/Name: Pet territory", screen);
            Assert.Contains("awardPanel/grid/itemTmp(Clone)/Num: x2", screen);
            Assert.Equal(1u, rowan.territories[0].m_rewardCount1);
            Assert.Equal("Rowan", role.territoryAttacks[role.territoryAttacks.Count - 1].m_roleName);
            screen = Play.Do("click PetTerritoryResultPanel/Anchor/btn", "wait 5");
            Assert.Contains("MapName/BackPanel/Name: Greenfield", screen);
            Assert.True(Play.inWorld);
            // Back in the world, the territory panel shows again.
            Play.Do("click PetTerritoryPanel/PublicUI/TopLeft/Close");
            Assert.Null(Play.Panel<MountAndPet.PetTerritoryPanel>());
            CloseMenu();
        }

        // The servants' draw from the function menu (row 40 asks for the form): two gold draws
        // give the gold pool's prizes in turn and fill its total; the reward panel closes back to the form.
        [Fact]
        public void Servants_DrawsTwiceAndGoesBackToTheForm()
        {
            const string reward = "ForServantRewardPanel/Offset/";
            string screen = Open(40);
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            ulong pond = ulong.Parse(System.Text.RegularExpressions.Regex.Match(screen, @"txtProgressive_0: (\d+)").Groups[1].Value);
            uint gold = role.money[0];
            screen = Play.Do("click ForServantsPanel/Offset/InnerPanelBg/Preview_0/Drag", "wait 1", "click " + reward + "Btns/onceLetteryBtn/Bg", "wait 0.5");
            Assert.Contains("Draw once for 20 gold?", screen);
            string[] prizes = role.draws % 2 == 0 ? new[] { "18001/Num: 2", "18003/Num: 1" } : new[] { "18003/Num: 1", "18001/Num: 2" };
            screen = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 2");
            Assert.Contains("itemOneList/item_0/" + prizes[0], screen);
            screen = Play.Do("click " + reward + "Btns/onceLetteryBtn/Bg", "wait 0.5", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 2");
            Assert.Contains("itemOneList/item_0/" + prizes[1], screen);
            Assert.Equal(gold - 40, role.money[0]);
            screen = Play.Do("click " + reward + "Btns/CloseBtn", "wait 1");
            Assert.Contains("Progressive/txtProgressive_0: " + (pond + 40) + " gold", screen);
            Play.Do("click ForServantsPanel/Offset/Btns/CloseBtn");
            Assert.Null(Play.Panel<ForServantsPanel>());
            CloseMenu();
        }

        // A mistake in the draw: ten diamond draws cost more diamonds than the role has; the client says so
        // and nothing is drawn or paid.
        [Fact]
        public void Servants_RefusesADrawWithoutItsCost()
        {
            Open(40);
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            Assert.True(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < 450);
            int draws = role.draws;
            uint diamonds = role.money[2];
            string screen = Play.Do("click ForServantsPanel/Offset/InnerPanelBg/Preview_1/Drag", "wait 1", "click ForServantRewardPanel/Offset/Btns/tenLetteryBtn/Bg", "wait 1");
            Assert.Contains("Not enough diamonds.", screen);
            Assert.Equal(draws, role.draws);
            Assert.Equal(diamonds, role.money[2]);
            Play.Do("click ForServantRewardPanel/Offset/Btns/CloseBtn", "wait 1", "click ForServantsPanel/Offset/Btns/CloseBtn");
            Assert.Null(Play.Panel<ForServantsPanel>());
            CloseMenu();
        }

        // A territory explored from the territory panel's Explore: two hours, easy, the two
        // pets the pet editor fills in; the territory shows its countdown and rewards, no pet is free.
        [Fact]
        public void PetTerritory_ExploresWithTwoPets()
        {
            const string main = "PetTerritoryPanel/PanelOffset/PetTerritoryPanel/Anchor/Offset/";
            Open(55);
            GameServer.Role role = Play.host.gameServer.world.RoleByName("Tester");
            uint gold = role.money[0];
            string screen = Play.Do("click " + main + "main/territoryPanel/0/exploitBtn", "wait 1");
            Assert.Contains("exploitSelect\n  time/grid/2: 2 hours", screen);
            Assert.Contains("level/grid/1: Easy", screen);
            Assert.Contains("info/cost/value: 20", screen);
            Play.Do("click " + main + "exploitSelect/pets/1/bg", "wait 0.5", "click " + main + "editePet/oneKeyBtn", "click " + main + "editePet/saveBtn", "wait 0.5");
            screen = Play.Do("click " + main + "exploitSelect/exploitBtn", "wait 1");
            Assert.Contains("main/petCount/value: 0/2", screen);
            Assert.Contains("territoryPanel/0\n  txt: Territory 1\n  exploitCountDown/value: 0", screen);
            Assert.Contains("items/grid/0/Num: 2", screen);
            Assert.Equal(gold - 20, role.money[0]);
            Assert.Equal(2, role.petTerritories.Count);
            // The exploration ends here, so the other territory tests find the pets free.
            role.territories.RemoveAll(t => t.m_territoryID == 1);
            role.petTerritories.Clear();
            Common.Singleton<MountAndPet.MAndPManager>.Instance.RequestQueryTerritoryInfo(false);
            Play.Do("wait 0.5", "click PetTerritoryPanel/PublicUI/TopLeft/Close");
            Assert.Null(Play.Panel<MountAndPet.PetTerritoryPanel>());
            CloseMenu();
        }

        // A plunder search that finds no territory in exploration says so (error 3501).
        [Fact]
        public void PetTerritory_SearchFindingNoTerritorySaysSo()
        {
            Open(55);
            var others = new System.Collections.Generic.Dictionary<GameServer.Role, System.Collections.Generic.List<Network.Messages.TerritoryInfo>>();
            foreach (GameServer.Account a in Play.host.gameServer.world.accounts)
                foreach (GameServer.Role r in a.roles)
                {
                    others[r] = r.territories;
                    r.territories = new System.Collections.Generic.List<Network.Messages.TerritoryInfo>();
                }
            string screen = Play.Do("click PetTerritoryPanel/PanelOffset/PetTerritoryPanel/Anchor/Offset/main/btns/robBtn", "wait 7");
            foreach (var o in others) o.Key.territories = o.Value;
            Assert.Contains("No territory to plunder was found.", screen);
            Play.Do("click PetTerritoryPanel/PublicUI/TopLeft/Close");
            Assert.Null(Play.Panel<MountAndPet.PetTerritoryPanel>());
            CloseMenu();
        }

        // Revenge from a defence record searches the raider's territory, not the first one
        // found: the search panel's first Open passes the raider's role on.
        [Fact]
        public void PetTerritory_RevengeSearchesTheRaider()
        {
            const string main = "PetTerritoryPanel/PanelOffset/PetTerritoryPanel/Anchor/Offset/";
            Play.InWorld();
            GameServer.Server server = Play.host.gameServer;
            GameServer.Role role = server.world.RoleByName("Tester");
            uint now = (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            RowanWithTerritory(server, now);
            GameServer.Account raiders = server.world.AccountOf("raider-stand-in");
            GameServer.Role mira = server.world.NewRole(raiders, "Mira");
            mira.territories.Add(new Network.Messages.TerritoryInfo { m_territoryID = 1, m_cfgReward = 1, m_rewardCount1 = 2, m_rewardCount2 = 1, m_timeSearch = now + 600, m_timeEnd = now + 3600 });
            var record = new Network.Messages.TerritoryHistoryCell { m_roleID = mira.id, m_roleName = "Mira", m_time = now - 60, m_territoryID = 1, m_cfgReward = 1, m_count1 = 1, m_count2 = 1 };
            role.territoryDefences.Add(record);
            string screen;
            try
            {
                Open(55);
                Play.Do("click " + main + "main/btns/recordBtn", "wait 1");
                screen = Play.Do("click PetTerritoryRecordPanel/Anchor/defence/defenceList/grid/" + role.territoryDefences.IndexOf(record) + "/btn", "wait 6.5");
            }
            finally
            {
                role.territoryDefences.Remove(record);
                server.world.accounts.Remove(raiders);
            }
            Assert.Contains("territory/name/nameLabel: Mira", screen);
            Play.Do("click " + main + "searchPanel/panel/btns/backBtn", "click PetTerritoryPanel/PublicUI/TopLeft/Close");
            Assert.Null(Play.Panel<MountAndPet.PetTerritoryPanel>());
            CloseMenu();
        }
}
}
