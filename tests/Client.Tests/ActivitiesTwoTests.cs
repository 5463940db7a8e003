using System.Linq;
using Common;
using GameServer;
using GameServer.Handlers;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The activities of part two from the program's start, over the stand-in servers: the trials
    /// tower, the monster handbook, the sky city's guard and the special events.
    /// </summary>
    [Collection("Play")]
    public class ActivitiesTwoTests
    {
        static Session Me()
        {
            return Play.host.gameServer.Players.First();
        }

        /// <summary>Taps an NPC of the start map twice (picked, then talked to once the role has walked to it) until its panel opens.</summary>
        static string Talk(uint npcId, string panel)
        {
            Assert.True(Play.Until(() => WorldState.activeScene != null && WorldState.activeScene.FindAll<PelnoTra.Npc>().Any(n => n.entityId == npcId), 10));
            UnityEngine.Transform t = WorldState.activeScene.FindAll<PelnoTra.Npc>().First(n => n.entityId == npcId).transform;
            string path = t.name;
            for (UnityEngine.Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
            // Out of sight, the role walks toward it with the control pad first (a drag right walks east, up north).
            for (int i = 0; i < 20; i++)
            {
                UnityEngine.Vector3 to = t.position - WorldState.activeScene.GetLocalPlayer().position;
                UnityEngine.Vector2 way = new UnityEngine.Vector2(to.x, to.z);
                if (way.magnitude < 6) break;
                way = way.normalized * 100;
                Play.Do("drag 100 100 " + (int)(100 + way.x) + " " + (int)(100 + way.y) + " 0.5");
            }
            // (Just back on the map, the role may not take the first taps.)
            for (int i = 0; i < 3 && Play.Panel(panel) == null; i++)
            {
                Play.Do("tap " + path, "wait 1", "tap " + path);
                Play.Until(() => Play.Panel(panel) != null, 5);
            }
            Assert.True(Play.Panel(panel) != null, Host.Screen());
            return Play.Do("wait 1");
        }

        /// <summary>Opens a function of the main panel's system menu (the system button toggles the menu; it waits 1.5 s between clicks).</summary>
        static string Menu(string function)
        {
            Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            if (Play.Panel<MainMenuPanel>() == null) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            return Play.Do("click MainMenuPanel/Anchor/Offset/Grid/" + function, "wait 2");
        }

        // The function menu's handbook lists the maps' monsters with the role's records;
        // the snapped wolf is unlocked, its kills reach the target and its bonus comes (MHBTipPanel),
        // the Sky Woods' progress lists its steps.
        [Fact]
        public void HandbookUnlocksASnappedMonsterAndItsBonusComes()
        {
            Play.InWorld();
            string book = Menu("61");
            Assert.Contains("NodeHead/Label: Greenfield(", book);
            Assert.Contains("NodeHead/Label: Sky Woods(0/1)", book);
            Assert.Contains("LeftUpward/head/Label: Moss Slime", book);
            Assert.Contains("unlockinfo/num: Defeated 10/10 Moss Slime: the extra bonus is yours.", book);

            string unlocked = Play.Do("click MHBPanel/Right/AllMonsterBook/Node(Clone)/NodeBody/item(Clone)#2/add", "wait 2");
            Assert.Contains("UnlockTips/title: Thorn Wolf", unlocked);
            Assert.Contains("InformationText/Title: Extra bonus reached", unlocked);
            Assert.Contains("InformationText/Reward: Defence+15", unlocked);
            Assert.True(Me().role.handbook[25002].reward);

            string locked = Play.Do("click MHBTipPanel/Anchor/Offset/ButtonOne", "click MHBPanel/Right/AllMonsterBook/Node(Clone)#2/NodeBody/item(Clone)/btn", "wait 1");
            Assert.Contains("lockinfo/detail/Label: Snap it with the camera to collect it.", locked);
            string steps = Play.Do("click MHBPanel/Right/AllMonsterBook/Node(Clone)#2/NodeHead/btn", "wait 1");
            Assert.Contains("Grid/item(Clone): 0/1 Not reached Attack+30 Not reached", steps);
            Play.Do("click MHBPanel/Back/Close");
            Assert.Null(Play.Panel<MonsterHandbook.UI.MHBPanel>());
        }

        // The sky city's guard shows its time left from the timer message and closes when
        // it runs out.
        [Fact]
        public void SkyCityGuardCountsDownAndCloses()
        {
            Play.InWorld();
            ActivitiesTwoJobs.OpenSkyCity(Me(), 3);
            Assert.Contains("DuelPanel/Anchor/Offset/Num: 00:0", Play.Do("wait 1"));
            Assert.NotNull(SinglePanelMgr.Instance.TryGetGuardSkyCityPanel());
            Assert.True(Play.Until(() => SinglePanelMgr.Instance.TryGetGuardSkyCityPanel() == null, 10));
        }

        // A special event lends the goddess's strike; without a weapon its lock says why.
        [Fact]
        public void SpecialEventSkillIsLockedWithoutAWeapon()
        {
            Play.InWorld();
            ActivitiesTwoJobs.StartSpecificEvent(Me());
            string shown = Play.Do("wait 1");
            Assert.Contains("Skill_Goddess/Button/Name: Goddess Strike", shown);
            // (Other jobs' tests may have given the role a weapon.)
            if (PelnoTra.LPersistentData.localPlayer.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin) == 0)
                Assert.Contains("Equip a weapon to use this skill.", Play.Do("click SpecificEventPanel/UIAchor/Skill_Goddess/Button/Lock", "wait 1"));
            SpecificEventPanel.Close();
        }

        // The event's settle message, with no panel open, opens the panel without a skill
        // to lend, and nothing throws.
        [Fact]
        public void SpecialEventSettleOpensThePanelCleanly()
        {
            Play.InWorld();
            // (The stand-in's own event, due a few seconds after entering the world, has come.)
            Play.Do("wait 4");
            SpecificEventPanel.Close();
            Assert.True(Play.Until(() => Play.Panel<SpecificEventPanel>() == null, 5));
            System.Collections.Generic.List<string> thrown = Play.Thrown(() =>
            {
                Me().Send(new Network.Messages.GS2U_SpecificEvent_Sync { m_eventID = 2, m_initOrSettle = false, m_scheduleID = 2501 });
                Assert.True(Play.Until(() => Play.Panel<SpecificEventPanel>() != null, 5));
                Play.Do("wait 1");
            });
            Assert.True(thrown.Count == 0, string.Join("\n", thrown));
            SpecificEventPanel.Close();
        }

        // The daily list's trials tower shows the floors and the role's progress; a floor is begun in the tower
        // map (its countdown), won, and the next floors climbed to the last, which takes the role
        // back; the last floor's boss is above the role's power, so its challenge warns first; the
        // second floor's first-kill chest is claimed. The next day the floors count from the first
        // again: a sweep takes the cleared ones at once (their coins); then none is left to sweep.
        [Fact]
        public void TrialsTowerIsClimbedToTheTopAndWarnsOfPower()
        {
            Play.InWorld();
            Role role = Me().role;
            string list = Play.Do("click MainPanel/TopRight/PlayMethod", "wait 1");
            string row = System.Text.RegularExpressions.Regex.Match(list, @"dailys/grid/(\d+)/name: Trials tower").Groups[1].Value;
            string tower = Play.Do("click DailyPanel/PanelOffset/daily/DailyList(Clone)/dailys/grid/" + row + "/btn", "wait 2");
            Assert.Contains("List/0/Value: 0/3", tower);
            Assert.Contains("LeftPanel/BOSSname: Tower Guard", tower);
            Assert.Contains("RightPanel/time/value: 02:00", tower);
            // The floor's boss stands in the preview (its model's height places it).
            Assert.NotNull(Host.Find("BraveTrialsPanel/PanelOffset/Offset/MAPInfoBasePanel/Info/Preview/Role").GetComponentInChildren<UnityEngine.CharacterController>());

            string floor = Play.Do("click BraveTrialsPanel/PanelOffset/Offset/RightPanel/Atrribute/btnCheckPoint", "wait 3");
            Assert.Contains("MapName/BackPanel/Name: Trials Tower", floor);
            Assert.Contains("Score/Schedule: Floor 1", floor);
            Assert.Contains("ConfirmPanel/LblDesc: The floor is cleared. Go up to the next floor?", Play.Do("wait 5"));
            Assert.Contains("Score/Schedule: Floor 2", Play.Do("click ConfirmPanel/BtnOk", "wait 8"));
            Assert.Contains("Score/Schedule: Floor 3", Play.Do("click ConfirmPanel/BtnOk", "wait 5"));
            Assert.Contains("ConfirmPanel/LblDesc: All floors cleared!", Play.Do("wait 5"));
            Assert.Contains("MapName/BackPanel/Name: Greenfield", Play.Do("click ConfirmPanel/BtnOk", "wait 5"));
            Assert.Equal(3, role.trialRecord);
            Assert.Equal(20u + 30u + 40u, role.trialCoins);

            BraveTrialsPanel.Open();
            string top = Play.Do("wait 2");
            Assert.Contains("List/0/Value: 3/3", top);
            Assert.Contains("BOSSname: Storm Knight (first kill)", top);
            Assert.Contains("Your power is below this floor's boss. Challenge it anyway?",
                Play.Do("click BraveTrialsPanel/PanelOffset/Offset/RightPanel/Atrribute/btnCheckPoint", "wait 1"));
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "click BraveTrialsPanel/PanelOffset/Offset/LeftPanel/Frist/sprite", "wait 1");
            Assert.Contains("ItemShowPanel/Anchor/Offset/Items/DropItem/Clone(Clone)/ItemName: Tower chest",
                Play.Do("click BraveTrialsPanel/PanelOffset/Offset/MAPInfoBasePanel/FirstAward/Get", "wait 2"));
            Assert.Equal(2, role.trialReward);
            Play.Do("click ItemShowPanel/Anchor/Offset/BG", "click BraveTrialsPanel/PanelOffset/Offset/ButtonClose");
            Assert.Null(Play.Panel<BraveTrialsPanel>());

            role.trialDay--;
            BraveTrialsPanel.Open();
            Play.Do("wait 2", "click BraveTrialsPanel/PanelOffset/Offset/RightPanel/Atrribute/btnSweepCheckPoint", "wait 1");
            Assert.Contains("CopyClearPanel/Anchor/Offset/Title/Label: Trials Tower", Play.Do("click CopyClearPanel/Anchor/Offset/warriortrialBtn/btnSweep", "wait 1"));
            Assert.Equal(4, role.trialFloor);
            Assert.Equal(2u * (20u + 30u + 40u), role.trialCoins);
            Assert.Contains("There are no floors left to sweep today.", Play.Do("wait 2", "click CopyClearPanel/Anchor/Offset/warriortrialBtn/btnSweep", "wait 1"));
            Assert.Equal(2u * (20u + 30u + 40u), role.trialCoins);
            Play.Do("click CopyClearPanel/Anchor/Offset/Close", "click BraveTrialsPanel/PanelOffset/Offset/ButtonClose");
            Assert.Null(Play.Panel<CopyClearPanel>());
            Assert.Null(Play.Panel<BraveTrialsPanel>());
            if (Play.Panel<NewDailyPanel>() != null) UIManager.Instance.CloseScene(Play.Panel<NewDailyPanel>());
        }

        // A treasure map's use (the bag's use button) shows where the treasure lies; Go
        // flies the player to that map (U2GS_DigTransferMap) and walks to the spot.
        [Fact]
        public void TreasureMapFliesToItsSpot()
        {
            Play.InWorld();
            Singleton<SinglePanelMgr>.Instance.TreasurePanel.SetInfo(new Goods.ItemInfo { m_id = 25301 });
            string map = Play.Do("wait 1");
            Assert.Contains("Text_Offset/Quality: ★★", map);
            Assert.Contains("Text_Offset/Level: 10", map);
            Assert.Contains("Text_Offset/Location: Sky Woods", map);
            string there = Play.Do("click TreasurePanel/CenterAnchor/Button_Offset/Go_Btn", "wait 5");
            Assert.Contains("MapName/BackPanel/Name: Sky Woods", there);
            Assert.Equal(2501u, Me().role.mapId);
            Assert.Null(Play.Panel<Treasure.TreasurePanel>());
            Me().Send(new Network.Messages.Any_ChangeMap { m_mapId = 1001, m_lineID = 1, m_x = 10, m_y = 10 });
            Me().role.mapId = 1001;
            Assert.True(Play.Until(() => WorldState.activeScene != null && WorldState.activeScene.mapId == 1001, 10));
        }

        // Talking to the rift keeper on the start map asks for its rift: the entries left and the time it
        // stays open; entering takes the role into the rift and uses an entry.
        [Fact]
        public void RiftKeeperOpensTheRift()
        {
            Play.InWorld();
            uint entries = Me().role.riftEntries;
            string rift = Talk(25401, "RiftPanel");
            Assert.Contains("RiftPanel/Anchor/Offset/IncomeTips: Entries left today: " + entries, rift);
            Assert.Matches("RiftPanel/Anchor/Offset/TimeTips: The rift closes in (5[0-9]|60) s", rift);
            string inside = Play.Do("click RiftPanel/Anchor/Offset/ButtonConfirm", "wait 5");
            Assert.Contains("MapName/BackPanel/Name: Rift of Shadows", inside);
            Assert.Equal(entries - 1, Me().role.riftEntries);
            Play.Do("click MainPanel/TopRight/ActivityOffset/LeaveCopyMap", "wait 0.5", "click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Assert.True(Play.Until(() => WorldState.activeScene != null && WorldState.activeScene.mapId == 1001, 10));
        }

        // The agency master's (on the start map) escort panel shows the day's escorts and rewards; escorting
        // alone takes the role onto the escort road, where the convoy may be strengthened with a
        // banner bought for diamonds (the gold one costs more than the role has), then the convoy
        // arrives with its goods.
        [Fact]
        public void ConvoyIsEscortedAlone()
        {
            Play.InWorld();
            string agency = Talk(397, "EscortPanel");
            Assert.Contains("AlevelEscort/ADescription: Reward: 15W coins", agency);
            Assert.Contains("AlevelEscort/Anum: " + Me().role.escortsSolo + "/3", agency);
            Assert.Contains("SlevelEscort/Snum: " + Me().role.escortsTeam + "/2", agency);

            string road = Play.Do("click EscortPanel/Offset/EscortProperty/AlevelEscort/ASureButton", "wait 4");
            Assert.Contains("MapName/BackPanel/Name: Escort Road", road);
            Assert.Contains("Tips/Item_1/Detail/25503/Num: 1", road);
            Assert.Contains("Not enough diamonds.", Play.Do("click BuyAttributePanel/Anchor/Offset/NormalMode/Tips/Item_1/Switch",
                "click BuyAttributePanel/Anchor/Offset/NormalMode/BtnBuy", "wait 1"));
            Assert.Contains("AllEscortOverItem/Value/Label: 150000", Play.Do("wait 6"));
            Assert.Equal(1u, Me().role.escortsSolo);
            Play.Do("click EscortOverPanel/Anchor/Offset/NormalMode/SureButton");
            Assert.True(Play.Until(() => WorldState.activeScene != null && WorldState.activeScene.mapId == 1001, 10));
            Assert.Null(Play.Panel<EscortOverPanel>());
        }

        // The main panel's stone button opens the stone book, turned to
        // the piece whose reward waits, with its clues; the reward is claimed; the catalog lists
        // both stones, and the one not found yet says so.
        [Fact]
        public void FloatingStoneRewardIsClaimed()
        {
            Play.InWorld();
            Assert.True(Play.Until(() => Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(ENUM_GLOBALBIT.Available_Floating), 10));
            string piece = Play.Do("click MainPanel/TopRight/FloatingStoneTips", "wait 3");
            Assert.Contains("Stone/Left/Stone/Name: Stone of Dawn", piece);
            Assert.Contains("ClueList/1/Name: Main clues", piece);
            Assert.Contains("Rewards/GetReward: Claim", piece);
            Assert.Contains("ItemName: Tower coin", Play.Do("click FloatingStonePanel/Stone/Right/Rewards/GetReward", "wait 2"));
            Assert.True(Me().role.floatingRewards[1]);
            Play.Do("click ItemShowPanel/Anchor/Offset/BG");
            Assert.Null(Play.Panel<ItemShowPanel>());
            Assert.Contains("This is the first page.", Play.Do("click FloatingStonePanel/Static/Option/Pre", "wait 1"));
            string catalog = Play.Do("click FloatingStonePanel/Static/Option/Catalog", "wait 3");
            Assert.Contains("AllStone/ListLeft/Clone(Clone)/Name: Stone of Dusk", catalog);
            Assert.Contains("This stone is not found yet.", Play.Do("click FloatingStonePanel/AllStone/ListLeft/Clone(Clone)/Bg", "wait 1"));
            FloatingStonePanel.Close();
        }

        // The all-people quiz from the daily panel's limited list: joining shows the
        // question of the moment and the ranking; an empty answer is refused by the client; a
        // wrong answer shows without its mark, a right one with its order and the score, and the
        // next question follows.
        [Fact]
        public void QuizIsJoinedAndAnswered()
        {
            Play.InWorld();
            const string Limited = "DailyPanel/PanelOffset/limit/LimitList(Clone)";
            const string Input = "AllPeopleAnswerPanel/PanelOffset/rightBottom/Input/";
            string quiz = Play.Do("click MainPanel/TopRight/PlayMethod", "wait 1", "click DailyPanel/PublicUI/TogglesOffset/Toggles/2",
                "click " + Limited + "/dailys/grid/AllPeopleAnswer/BG", "click " + Limited + "/awards/btn", "wait 2");
            Assert.Contains("center/Question: What colour is the sky city's stone at dawn?", quiz);
            Assert.Contains("grid/copyTmp(Clone)/Name: Lina", quiz);
            Assert.Contains("The content can not be empty.", Play.Do("click " + Input + "ButtonSend", "wait 0.5"));
            string wrong = Play.Do("type " + Input + "Input it is silver", "click " + Input + "ButtonSend", "wait 1");
            Assert.Contains("grid/meTmp(Clone)/chat: it is silver", wrong);
            Assert.DoesNotContain("Award/Answer: Rank", wrong);
            string right = Play.Do("type " + Input + "Input gold", "click " + Input + "ButtonSend", "wait 4");
            Assert.Contains("grid/meTmp(Clone)/Award/Answer: Rank 3", right);
            Assert.Contains("left/meTmp/Score: 5", right);
            Assert.Contains("center/Question: How many floors has the trials tower?", right);
            AllPeopleAnswerPanel.Close();
            if (Play.Panel<NewDailyPanel>() != null) UIManager.Instance.CloseScene(Play.Panel<NewDailyPanel>());
        }

        // The function menu's word collection lists the rewards with the words in the bag;
        // one is exchanged (its words go, the day's count rises, the reward shows); the other,
        // short of words, is refused.
        [Fact]
        public void WordsAreExchangedForAReward()
        {
            Play.InWorld();
            Assert.True(Play.Until(() => Singleton<CollectFontManager>.Instance.ListReward != null && MainMenuPanel.IsMenuActive(TMenuType.Collectword), 10));
            uint sky = (uint)GrowthOneJobs.Count(Me().role, 25601);
            const string List = "CollectFontPanel/PanelOffset/AwardPanel/list/";
            string words = Menu("81");
            Assert.Contains(List + "2/m_list/25601/count: [FF0000]" + sky + "[-][4C4C4C]/3[-]", words);
            string done = Play.Do("click " + List + "1/GetBtn", "wait 1");
            Assert.Contains("ItemName: Tower coin", done);
            Assert.Contains(List + "1/m_list/25601/count: [4C4C4C]" + (sky - 1) + "/[-]", done);
            Play.Do("click ItemShowPanel/Anchor/Offset/SureBtn", "click " + List + "2/GetBtn", "wait 1");
            Assert.Equal(sky - 1, (uint)GrowthOneJobs.Count(Me().role, 25601));
            Assert.False(Me().role.wordExchanges.ContainsKey(2));
            Play.Do("click CollectFontPanel/PublicUI/TopLeft/Close", "wait 0.5");
            Assert.Null(Play.Panel<CollectFontPanel>());
        }

        // The limited list's square dance leads to its host; her dialogue's "Square dance"
        // takes the role to the square (its dancers there) with the four dances; a wrong dance is not taken, the
        // called one is (the count to the next one runs); leaving the dance brings the role back.
        [Fact]
        public void SquareDanceIsJoinedDancedAndLeft()
        {
            Play.InWorld();
            const string Limited = "DailyPanel/PanelOffset/limit/LimitList(Clone)";
            Play.Do("click MainPanel/TopRight/PlayMethod", "wait 1", "click DailyPanel/PublicUI/TogglesOffset/Toggles/2",
                "click " + Limited + "/dailys/grid/Guild_Count/BG", "click " + Limited + "/awards/btn", "wait 3");
            // Talking to the host the list led to (her code: the start map's third NPC).
            Game.Sig.npc.emit_NPCTalk(0x50000000UL + 3, 2590);
            string talk = Play.Do("wait 2");
            Assert.Contains("NewNpcPanel/NpcName: Dance Host Mira", talk);
            string square = Play.Do("click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Btn1", "wait 5");
            Assert.Contains("MapName/BackPanel/Name: Dance Square", square);
            Assert.Contains("TimelimitedSquareDancing/Anchor/Bar/Label: Dance exp 0/1000", square);
            Assert.Contains(WorldState.activeScene.FindAll<PelnoTra.Npc>(), n => n.entityId == 2591);

            string[] buttons = { "greenBtn", "yellowBtn", "redBtn", "blueBtn" };
            uint called = Me().role.dance;
            int right = (int)(called - 2501);
            Play.Do("click TimelimitedSquareDancing/Anchor/" + buttons[(right + 1) % 4], "wait 1");
            Assert.Equal(called, Me().role.dance);
            Assert.Contains("countdownLabel: Next dance in 3s", Play.Do("click TimelimitedSquareDancing/Anchor/" + buttons[right], "wait 1.2"));
            Assert.NotEqual(called, Me().role.dance);

            Play.Do("click TimelimitedSquareDancing/Anchor/QuitBtn");
            Assert.True(Play.Until(() => WorldState.activeScene != null && WorldState.activeScene.mapId == 1001, 10));
            Assert.Null(Play.Panel<TSDPanel>());
        }

        // The Chaos Chamber's master on the start map lists the convoys on the road with their robberies; a convoy
        // robbed as often as it may be is refused; robbing another takes the role onto the road.
        [Fact]
        public void ConvoyIsRobbed()
        {
            Play.InWorld();
            const string Bars = "PlunderPanel/Offset/PlunderProperty/AlevelPlunder/";
            string list = Talk(403, "PlunderPanel");
            Assert.Contains(Bars + "PlunderBar_0/Consumption_0: Lina's convoy", list);
            Assert.Contains(Bars + "PlunderBar_1/txtPlundernum_0: 3/3", list);
            string refused = Play.Do("click " + Bars + "PlunderBar_1", "click PlunderPanel/Offset/PlunderProperty/SlevelPlunder/PlunderButton", "wait 1");
            Assert.Contains("This convoy has been robbed too often already.", refused);

            Talk(403, "PlunderPanel");
            string road = Play.Do("click PlunderPanel/Offset/PlunderProperty/SlevelPlunder/PlunderButton", "wait 4");
            Assert.Contains("MapName/BackPanel/Name: Escort Road", road);
            Play.Do("click MainPanel/TopRight/ActivityOffset/LeaveCopyMap", "wait 0.5", "click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Assert.True(Play.Until(() => WorldState.activeScene != null && WorldState.activeScene.mapId == 1001, 10));
            Assert.Null(Play.Panel<PlunderPanel>());
        }
    }
}
