using System.Linq;
using UnityEngine;
using Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The world jobs from the program's start, over the stand-in servers: walking with
    /// the control pad, talking to an NPC through the task tracker, handing a task in, gathering
    /// the ore of a gathering task, the loot of a killed monster.
    /// </summary>
    [Collection("Play")]
    public class WorldJobsTests
    {
        static GameServer.Role Role()
        {
            return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
        }

        /// <summary>The path of the task tracker's item whose description reads so (the live one of its task).</summary>
        static string TaskItem(string desc)
        {
            Transform list = Object.FindObjectsOfType<Transform>().First(t => t.name == "TaskList" && t.parent.parent.parent.name == "TaskTipsPanel");
            int k = 0;
            for (int i = 0; i < list.childCount; i++)
            {
                Transform item = list.GetChild(i);
                if (!item.gameObject.activeInHierarchy || item.name != "TaskItem(Clone)") continue;
                k++;
                if (item.Find("taskDesc").GetComponent<UILabel>().text == desc) return "TaskTipsPanel/Anchor/Offset/TaskList/TaskItem(Clone)#" + k;
            }
            return null;
        }

        // A drag in the control pad's corner walks the role; the position it reports
        // (U2GS_MoveTo, U2GS_StopMove) is the one the game server keeps.
        [Fact]
        public void ThePadWalksTheRole()
        {
            Play.InWorld();
            GameServer.Role role = Role();
            float x = role.x;
            Play.Do("drag 100 100 200 100 1", "wait 1");
            Assert.True(Play.Until(() => role.x > x + 1f, 10f), "the role stayed at " + role.x);
            Assert.Equal(role.x, PelnoTra.LPersistentData.localPlayer.position2d.x, 1);
            // Back the other way, near the start map's NPCs again.
            float far = role.x;
            Play.Do("drag 200 100 100 100 1", "wait 1");
            Assert.True(Play.Until(() => role.x < far - 1f, 10f), "the role stayed at " + role.x);
        }

        // The tracker lists the main task; the ore tapped first is gathered before
        // its task (it stands again after a while); running the task talks to the Elder (the plot
        // lines of the show2 table), the stand-in counts the talk and the Elder hands out the side
        // task; handing the main task in brings the next one.
        [Fact]
        public void TalkingToTheElderCompletesTheTaskAndTheNextComes()
        {
            Play.InWorld();
            GameServer.Role role = Role();
            if (!role.doneTasks.Contains(1701))
            {
                Assert.Contains("Talk to the Elder", Host.Screen());
                string ore = "[Root]/[SceneRoot]/[EntityContainer]/[Collection]/[Collection_" + (0x60000000UL + 1) + "]";
                Assert.True(Play.Until(() => Host.Find(ore) != null, 10f), Host.Screen());
                Play.Do("wait 1", "tap " + ore, "wait 1", "tap " + ore);
                Assert.True(Play.Until(() => role.gathered.Contains(801), 15f), Host.Screen());
                Play.Do("wait 5");
                string talk = Play.Do("click " + TaskItem("Talk to the Village Elder"), "wait 2");
                Assert.Contains("Village Elder", talk);
                Assert.True(Play.Until(() => role.tasks.Exists(t => t.id == 1701 && t.cur == 1), 20f), Host.Screen());
                Assert.Contains(role.tasks, t => t.id == 1711);
                Play.Do("wait 1", "click " + TaskItem("Talk to the Village Elder"));
                Assert.True(Play.Until(() => role.doneTasks.Contains(1701), 10f), Host.Screen());
            }
            // The ore's job (below) may have gone on to the next task.
            if (role.doneTasks.Contains(1702)) return;
            Assert.True(Play.Until(() => TaskItem("Mine iron ore") != null, 10f), Host.Screen());
            Assert.Contains("Iron for the forge", Host.Screen());
            Assert.Contains("Visit the smith", Host.Screen());
        }

        // Gathering and the main line's ore step: the gathering task runs the role to the ore the map
        // places (its MapInfo stub; gathered before, it stands again) and offers the collect button
        // with the item's text; the button starts the gathering bar, and a step with the pad while it
        // fills cancels it (the mistake). The task and its button again gather it: the step is done,
        // handed in from the tracker, and the chain goes on to the wolf hunt.
        [Fact]
        public void TheGatherTaskGathersTheOreAndTheChainGoesOn()
        {
            TalkingToTheElderCompletesTheTaskAndTheNextComes();
            GameServer.Role role = Role();
            if (role.doneTasks.Contains(1702)) return;
            Play.Do("click " + TaskItem("Mine iron ore"));
            Assert.True(Play.Until(() => Host.Screen().Contains("CollectRT/Label: A lump of iron ore for the forge."), 30f), Host.Screen());
            Vector2 ore = new Vector2(10, 7);
            Assert.True((PelnoTra.LPersistentData.localPlayer.position2d - ore).magnitude < 3.5f);
            Play.Do("click TaskActionUI/AnchorBT/CollectRT/Button");
            Assert.True(Play.Until(() => Host.Screen().Contains("ProgressBarPanel/Anchor/Offset/Label: Mining..."), 10f), Host.Screen());
            Play.Do("drag 100 100 200 100 0.3");
            Assert.True(Play.Until(() => !Host.Screen().Contains("Mining..."), 3f), Host.Screen());
            Play.Do("drag 200 100 100 100 0.3", "wait 3");
            Assert.DoesNotContain(801u, role.gathered);
            Play.Do("click " + TaskItem("Mine iron ore"));
            Assert.True(Play.Until(() => Host.Screen().Contains("CollectRT/Label: A lump of iron ore for the forge."), 20f), Host.Screen());
            Play.Do("click TaskActionUI/AnchorBT/CollectRT/Button");
            Assert.True(Play.Until(() => role.tasks.Exists(t => t.id == 1702 && t.cur == 1), 15f), Host.Screen());
            Assert.True(Play.Until(() => Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(7001) > 0, 5f), Host.Screen());
            Play.Do("wait 1", "click " + TaskItem("Mine iron ore"));
            Assert.True(Play.Until(() => TaskItem("Hunt a Forest Wolf") != null, 10f), Host.Screen());
        }

        // Gathering, second part: tapping the dropped herb near the player (select, then act) fills
        // the progress bar with the object's text; U2GS_CollectObj reaches the stand-in, the herb
        // leaves the ground and enters the bag; moving first cancels it. The bag keeps the gathered
        // herb and ore after Quit to the role list and entering again.
        [Fact]
        public void TappingTheDroppedHerbPicksItUp()
        {
            Play.InWorld();
            GameServer.Role role = Role();
            if (role.gathered.Contains(802)) return;
            int before = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(7002);
            string herb = "[Root]/[SceneRoot]/[EntityContainer]/[Collection]/[Collection_" + (0x60000000UL + 2) + "]";
            // A step with the pad while the bar fills cancels the gathering (the mistake).
            Play.Do("tap " + herb, "wait 1", "tap " + herb);
            Assert.True(Play.Until(() => Host.Screen().Contains("ProgressBarPanel/Anchor/Offset/Label: Gathering..."), 10f), Host.Screen());
            Play.Do("drag 100 100 200 100 0.3");
            Assert.True(Play.Until(() => !Host.Screen().Contains("Gathering..."), 3f), Host.Screen());
            Play.Do("drag 200 100 100 100 0.3", "wait 3");
            Assert.DoesNotContain(802u, role.gathered);
            Play.Do("tap " + herb, "wait 1", "tap " + herb);
            Assert.True(Play.Until(() => Host.Screen().Contains("ProgressBarPanel/Anchor/Offset/Label: Gathering..."), 10f), Host.Screen());
            Assert.True(Play.Until(() => role.gathered.Contains(802), 10f), Host.Screen());
            Assert.True(Play.Until(() => Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(7002) == before + 1, 5f), Host.Screen());
            int ore = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(7001);
            // Quit from the camp (struck down, revived there), where the other jobs expect the map's monsters placed on entering it.
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&die", 0ul, "");
            Assert.True(Play.Until(() => Play.Panel<RevivalPanel>() != null, 10f), Host.Screen());
            Play.Do("wait 1", "click RevivalPanel/Anchor/Offset/NormalMode/SureButton");
            Assert.True(Play.Until(() => !role.dead && Play.Panel<RevivalPanel>() == null, 10f), Host.Screen());
            Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "click MainMenuPanel/Anchor/Offset/Grid/17");
            Assert.True(Play.Until(() => Play.Panel<ServerListPanel>() != null), Host.Screen());
            Play.InWorld();
            Assert.True(Play.Until(() => Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(7002) == before + 1
                && Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(7001) == ore, 10f), Host.Screen());
        }

        // Loot: the wolf the role kills (a tap selects it, a tap on the selected wolf attacks)
        // drops its fang, the row of its DropList: the bag takes it from the wolf and says so.
        [Fact]
        public void TheKilledWolfDropsItsFangIntoTheBag()
        {
            Play.InWorld();
            int before = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(7011);
            string wolf = "[Root]/[SceneRoot]/[EntityContainer]/[Monster]/[Monster_" + (0x40000000UL + 1) + "]";
            Assert.True(Play.Until(() => Host.Find(wolf) != null, 10f), Host.Screen());
            Play.Do("wait 1", "tap " + wolf, "wait 1", "tap " + wolf);
            Assert.True(Play.Until(() => Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(7011) == before + 1, 90f), Host.Screen());
            Assert.True(Play.Until(() => Host.Screen().Contains("Wolf Fang[-]  x1"), 5f), Host.Screen());
            // The wolf back for the other jobs (once its body is gone): the start map's monsters placed again, as on entering it.
            Assert.True(Play.Until(() => Host.Find(wolf) == null, 20f), Host.Screen());
            Play.host.gameServer.EnterMap(Play.host.gameServer.Players.First());
            Assert.True(Play.Until(() => Host.Find(wolf) != null, 10f), Host.Screen());
        }

        // The stand-in's level-up to 10 (GM command "&level 10") starts the guide of that
        // level (guideAction 1701): its dialog and finger on the main panel's system button, a click there opens the function menu and the finger moves to its
        // close button, whose click ends the guide.
        [Fact]
        public void TheLevelUpStartsTheGuideAndItsStepsEnd()
        {
            Play.InWorld();
            short level = Role().level;
            // An NPC's dialogue left open hides the main panel, and the guide waits for its target.
            if (Play.Panel<NewNpcDialoguePanel>() != null) Play.Do("click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Close", "wait 1");
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&level 10", 0ul, "");
            Assert.True(Play.Until(() => Host.Screen().Contains("Label: New functions are open: tap the menu."), 10f), Host.Screen());
            Play.Do("click MainPanel/BottomLeft/System", "wait 1");
            Assert.True(Play.Until(() => Host.Screen().Contains("Label: Close the menu to go on."), 10f), Host.Screen());
            Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn", "wait 1");
            Assert.True(Play.Until(() => !Host.Screen().Contains("Label: Close the menu to go on."), 10f), Host.Screen());
            // Back to the level the other jobs expect.
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&level " + level, 0ul, "");
            Assert.True(Play.Until(() => PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) == level, 5f), Host.Screen());
        }

        // Targeting: tapping the wolf the stand-in placed near the player selects it; the
        // main panel's head of the other shows its name and level from the monster table.
        [Fact]
        public void TappingTheWolfTargetsIt()
        {
            Play.InWorld();
            string wolf = "[Root]/[SceneRoot]/[EntityContainer]/[Monster]/[Monster_" + (0x40000000UL + 1) + "]";
            Assert.True(Play.Until(() => Host.Find(wolf) != null, 10f), Host.Screen());
            Play.Do("wait 2", "tap " + wolf, "wait 1");
            Assert.True(Play.Until(() => Host.Screen().Replace("\r", "").Contains("OtherHeadOffset\n  Name: Forest Wolf\n  Level: 3"), 5f), Host.Screen());
        }

        // PK mode: the head's mode button opens the modes; picking Slaughter (team mode)
        // asks the stand-in, whose answer sets the role's mode, the button's label and the prompt;
        // back to Peace after.
        [Fact]
        public void ThePkModeChangesThroughTheHead()
        {
            Play.InWorld();
            const string Switch = "MainPanel/TopLeft/MyHeadOffset/SwitchNode/";
            Play.Do("click " + Switch + "playermode_button", "wait 1", "click " + Switch + "ModeChange/mode_button_2", "wait 1");
            Assert.True(Play.Until(() => Host.Screen().Contains("mode_label: Slaughter"), 5f), Host.Screen());
            Assert.Equal((int)PelnoTra.PKFlag.TeamMode, Role().pkMode);
            Assert.Contains("PK mode: Slaughter", Host.Screen());
            Play.Do("click " + Switch + "playermode_button", "wait 1", "click " + Switch + "ModeChange/mode_button_1", "wait 1");
            Assert.True(Play.Until(() => Host.Screen().Contains("mode_label: Peace"), 5f), Host.Screen());
        }

        // The monster near the player strikes it down (the stand-in's attack, on the GM
        // command "&die" sent as world chat); the revival panel opens and reviving at the camp
        // brings the role back with its life.
        [Fact]
        public void DeathOpensTheRevivalPanelAndTheRoleRevives()
        {
            Play.InWorld();
            GameServer.Role role = Role();
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&die", 0ul, "");
            Assert.True(Play.Until(() => Play.Panel<RevivalPanel>() != null, 10f), Host.Screen());
            Assert.True(role.dead);
            string revival = Play.Do("wait 1");
            Assert.Contains("Revive at camp", revival);
            Play.Do("click RevivalPanel/Anchor/Offset/NormalMode/SureButton");
            Assert.True(Play.Until(() => !role.dead && Play.Panel<RevivalPanel>() == null, 10f), Host.Screen());
            Assert.False(PelnoTra.LPersistentData.localPlayer.IsDead());
        }
    
        // Revive in place: the paid button (10 gold, the stand-in's revive cost) brings the
        // role back at once where it fell (away from the camp: a walk first).
        [Fact]
        public void RevivingInPlaceKeepsThePosition()
        {
            Play.InWorld();
            GameServer.Role role = Role();
            Play.Do("drag 100 100 100 200 1", "wait 1");
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&die", 0ul, "");
            Assert.True(Play.Until(() => Play.Panel<RevivalPanel>() != null, 10f), Host.Screen());
            float x = role.x, y = role.y;
            Assert.NotEqual(10f, y);
            Play.Do("wait 1", "click RevivalPanel/Anchor/Offset/NormalMode/SureButton2/SureButton2");
            Assert.True(Play.Until(() => !role.dead && Play.Panel<RevivalPanel>() == null, 3f), Host.Screen());
            Assert.Equal(x, role.x);
            Assert.Equal(y, role.y);
            Play.Do("drag 100 200 100 100 1", "wait 1");
        }

        // Tapping an NPC of the start map (twice: select, then talk) sends the talk; the
        // stand-in's answer opens the NPC's dialogue with its name and words from the npc table.
        [Fact]
        public void TappingTheSmithOpensHisDialogue()
        {
            Play.InWorld();
            string smith = "[Root]/[SceneRoot]/[EntityContainer]/[Npc]/[Npc_" + (0x50000000UL + 2) + "]";
            string dialogue = Play.Do("tap " + smith, "wait 1", "tap " + smith, "wait 3");
            Assert.Contains("NpcName: Blacksmith Bram", dialogue);
            Assert.Contains("Content: My forge is cold without iron ore.", dialogue);
            Play.Do("click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Close");
            Assert.True(Play.Until(() => Play.Panel<NewNpcDialoguePanel>() == null, 5f), Host.Screen());
        }
    }
}
