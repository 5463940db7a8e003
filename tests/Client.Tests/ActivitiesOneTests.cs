using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The activities of part one from the program's start, over the
    /// stand-in servers: the daily hub and the activities it leads to.
    /// </summary>
    [Collection("Play")]
    public class ActivitiesOneTests
    {
        const string Daily = "DailyPanel/PanelOffset/daily/DailyList(Clone)";
        const string Limited = "DailyPanel/PanelOffset/limit/LimitList(Clone)";
        const string Active = "DailyPanel/PanelOffset/dailyActive/DailyActive(Clone)/LivenessProcess";

        static GameServer.Role Role()
        {
            return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
        }

        static uint MapId()
        {
            return WorldState.activeScene == null ? 0u : (uint)WorldState.activeScene.mapId;
        }

        /// <summary>The main panel's play button opens the daily panel (in the field, where it shows).</summary>
        static string OpenDaily()
        {
            Play.InWorld();
            BackToField();
            string screen = Play.Do("click MainPanel/TopRight/PlayMethod", "wait 1");
            Assert.NotNull(Play.Panel<NewDailyPanel>());
            return screen;
        }

        /// <summary>The stand-in opens the day's limited activities (its "&amp;activities"), once; the client's join prompts are put away.</summary>
        static void OpenActivities()
        {
            Play.InWorld();
            if (s_opened) return;
            s_opened = true;
            GameServer.Handlers.ActivitiesOneJobs.OpenActivities(Play.host.gameServer.Players.First(p => p.role.name == "Tester"));
            Play.Do("wait 3");
            Close<MessageBoxPanel>();
        }

        static bool s_opened;

        /// <summary>The limited tab, one activity selected, its join button.</summary>
        static string JoinLimited(string activity, float wait)
        {
            OpenActivities();
            OpenDaily();
            return Play.Do("click DailyPanel/PublicUI/TogglesOffset/Toggles/2", "click " + Limited + "/dailys/grid/" + activity + "/BG",
                "click " + Limited + "/awards/btn", "wait " + wait);
        }

        /// <summary>Back to the field by the main panel's leave button and its box; the panels closed.</summary>
        static void BackToField()
        {
            if (MapId() != 1001)
            {
                Play.Do("click MainPanel/TopRight/ActivityOffset/LeaveCopyMap", "wait 0.5", "click SysTemMessagePanel/Anchor/Offset/ButtonOne");
                Assert.True(Play.Until(() => MapId() == 1001 && Play.inWorld, 30f), Host.Screen());
            }
            Close<NewDailyPanel>();
        }

        static void Close<T>() where T : UIScene
        {
            T panel;
            while ((panel = Play.Panel<T>()) != null) UIManager.Instance.CloseScene(panel);
        }

        // The daily panel lists the activities of the daily and limited tables with their
        // counts and times; a reached activeness chest opens (the stand-in keeps it), one whose
        // points are not reached only shows its item; stamina is bought through the box at the
        // action_buy price of the day's buy (bound diamonds first) up to the day's limit, past
        // which the client refuses, and so does the stand-in.
        [Fact]
        public void DailyHubListsActivitiesAndOpensReachedChests()
        {
            string list = OpenDaily();
            int entered;
            Role().copyEntries.TryGetValue(2401, out entered);
            Assert.Contains("dailys/grid/0/name: Gold copy", list);
            Assert.Contains("dailys/grid/0/times/playCount/value: " + (3 - entered) + "/3", list);
            Assert.Contains("athletics/grid/0/name: Arena", list);
            string limited = Play.Do("click DailyPanel/PublicUI/TogglesOffset/Toggles/2");
            Assert.Contains("dailys/grid/BikeRace/times/TimeCount/value: 21:00-21:13", limited);
            string active = Play.Do("click DailyPanel/PublicUI/TogglesOffset/Toggles/3");
            Assert.Contains("AllLiveness: 60", active);
            Assert.Contains("Items received.", Play.Do("click " + Active + "/Award_1", "wait 0.5"));
            Assert.Contains((ushort)40, Role().activeChests);
            Play.Do("click " + Active + "/Award_2", "wait 0.5");
            Assert.DoesNotContain((ushort)100, Role().activeChests);
            Assert.NotNull(Play.Panel<ItemTips>());
            Close<ItemTips>();
            for (int buys = Role().actionPointBuys; buys < 5; buys++)
            {
                int points = Role().actionPoint, price = buys < 2 ? 10 : 20;
                uint diamonds = Role().money[(byte)WealthType.BindDiamond] + Role().money[(byte)WealthType.Diamond];
                Assert.Contains("Spend " + price + " diamonds for 50 stamina?", Play.Do("click DailyPanel/PublicUI/TopRight/Vitality/Add"));
                string bought = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 0.5");
                Assert.Equal(points + 50, Role().actionPoint);
                Assert.Equal(diamonds - price, Role().money[(byte)WealthType.BindDiamond] + Role().money[(byte)WealthType.Diamond]);
                Assert.Contains("Vitality/Value: " + (points + 50), bought);
            }
            int full = Role().actionPoint;
            Assert.Contains("No more purchases today.", Play.Do("click DailyPanel/PublicUI/TopRight/Vitality/Add", "wait 0.5"));
            Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_buy_action_point());
            Play.Do("wait 1");
            Assert.Equal(full, Role().actionPoint);
            Close<NewDailyPanel>();
        }

        // The activeness page opens the UIOther camera; the panel's close button closes it again.
        [Fact]
        public void DailyPanelClosedClosesItsCamera()
        {
            OpenDaily();
            Play.Do("click DailyPanel/PublicUI/TogglesOffset/Toggles/3", "wait 0.5");
            Assert.NotNull(GameObject.Find("UIOther"));
            Play.Do("click DailyPanel/PublicUI/TopLeft/Close", "wait 1");
            Assert.Null(Play.Panel<NewDailyPanel>());
            Assert.Null(GameObject.Find("UIOther"));
        }

        // The gold copy's button opens CopyPanel with the copies of the map table; entering
        // one loads its map, the stand-in's progress and result show, with the copy's two drops
        // (their tips name them); the main panel leaves it.
        [Fact]
        public void CopyIsEnteredAndCleared()
        {
            OpenDaily();
            string copies = Play.Do("click " + Daily + "/dailys/grid/0/btn", "wait 1");
            Assert.Contains("CopyClone(Clone)/BG/Text: Goblin cave", copies);
            Assert.Contains("CopyClone(Clone)/BG/Text: Spider den", copies);
            Assert.Contains("Enter the copy[ Goblin cave ]?", Play.Do("click CopyPanel/PanelOffset/Copy/Enter"));
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Assert.True(Play.Until(() => Play.Panel<CopyResultPanel>() != null, 30f), Host.Screen());
            Assert.Equal(2401u, MapId());
            Assert.True(Play.Until(() => Host.Screen().Contains("Past/Gold: 500"), 10f), Host.Screen());
            Assert.Contains("CopyProcessPanel/Anchor/Offset/process: 2/2", Host.Screen());
            Assert.Equal(1, Role().copyEntries[2401]);
            const string Drop = "click CopyResultPanel/Anchor/Offset/Items/DropItem/Clone(Clone)#";
            Assert.True(Play.Until(() => Host.Find("CopyResultPanel/Anchor/Offset/Items/DropItem/Clone(Clone)#2") != null, 10f), Host.Screen());
            Assert.DoesNotContain("No items this time.", Host.Screen());
            Assert.Contains("ItemTipsPanel/Anchor/Offset/Top/Name: Gold coins", Play.Do(Drop + "1", "wait 0.5"));
            Assert.Contains("ItemTipsPanel/Anchor/Offset/Top/Name: Boss crystal", Play.Do(Drop + "2", "wait 0.5"));
            Close<ItemTips>();
            Close<CopyResultPanel>();
            Close<CopyProcessPanel>();
            BackToField();
        }

        // WildBossPanel lists the wild boss table's bosses with the stand-in's state (the
        // killed one counts down to its return); its challenge walks to the stone giant, whose
        // owner the head shows; a skill on it hits.
        [Fact]
        public void WildBossIsFound()
        {
            OpenDaily();
            string bosses = Play.Do("click " + Daily + "/dailys/grid/1/btn", "wait 1");
            Assert.Contains("Item(Clone)/Name: Stone giant", bosses);
            Assert.Contains("Item(Clone)/Name: Fire drake", bosses);
            Assert.Contains("Item(Clone)/State: 00:0", bosses);
            Assert.Contains("CurBoss/BossName/Label: Stone giant", bosses);
            Assert.Contains("KillBossCount/Name: 5/5", bosses);
            Play.Do("click WildBossPanel/PanelOffset/ButtonChallenge", "wait 6");
            Assert.Null(Play.Panel<WildBossPanel>());
            Assert.Contains("WildBossBelongToPanel/Offset/Name: Tester", Host.Screen());
            PelnoTra.Monster boss = WorldState.activeScene.FindAll<PelnoTra.Monster>().First(m => m.entityId == 2451);
            WalkTo(boss.transform.position);
            string tap = "tap [Root]/[SceneRoot]/[EntityContainer]/[Monster]/[Monster_" + boss.code + "]";
            Assert.Contains("OtherHeadOffset\n  Name: Stone giant", Play.Do(tap, "wait 1").Replace("\r", ""));
            Play.Do("press MainPanel/BottomRight/SkillOffset/AllSkill/Skill_0/Button");
            Assert.True(Play.Until(() => Host.Screen().Contains("HUDPanel/RemovableShow/Combat(Clone): "), 3f), Host.Screen());
            Play.Do("drag 100 100 100 110 0.2", "wait 1");
        }

        // ArenaPanel shows the stand-in's ladder targets; a challenge asks first, then
        // takes the role to the arena map; the kings are listed for worship.
        [Fact]
        public void ArenaTargetsAreChallenged()
        {
            OpenDaily();
            string ladder = Play.Do("click " + Daily + "/athletics/grid/0/btn", "wait 1");
            Assert.Contains("List/100002461/Name: Arthur", ladder);
            Assert.Contains("List/100002462/Name: Brenna", ladder);
            string kings = Play.Do("click ArenaPanel/PanelOffset/ContentsFrame/PlayerArenaInteraction/KingWorship_Btn", "wait 1");
            Assert.Contains("Card1/100002464/Name: Uther", kings);
            Close<ArenaKingWorshipPanel>();
            Assert.Contains("Challenge this opponent?", Play.Do("click ArenaPanel/PanelOffset/PlayerCardsShow/List/100002461/Button"));
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Assert.True(Play.Until(() => MapId() == 184, 30f), Host.Screen());
            Assert.True(Play.Until(() => Role().ladderTime < 0f, 30f));
            Assert.Equal(49u, Role().ladderRank);
            Close<ArenaPanel>();
            BackToField();
        }

        // The stand-in's players stand on the start map; one is tapped and its head's menu
        // invites it to a duel: Lina (a friend) accepts, the countdown runs and the duel is won;
        // Bran (no friend) refuses, and the client shows the server's error.
        [Fact]
        public void DuelIsFoughtAndRefused()
        {
            Play.InWorld();
            BackToField();
            Assert.Contains("DuelPanel/Anchor/Offset/Num: ", Duel("Lina"));
            Assert.True(Play.Until(() => Host.Screen().Contains("DuelPanel/Anchor/Offset/Result: You won the duel!"), 15f), Host.Screen());
            Duel("Bran");
            Assert.True(Play.Until(() => Host.Screen().Contains("Bran declined your duel."), 5f), Host.Screen());
        }

        // Bran (who has just put up a new portrait) is tapped, then at once the wolf: Bran's
        // portrait, downloaded after that, stays off the wolf's head.
        [Fact]
        public void APlayersPortraitComingAfterTheWolfIsTappedStaysOffItsHead()
        {
            Play.InWorld();
            BackToField();
            string wolf = "[Root]/[SceneRoot]/[EntityContainer]/[Monster]/[Monster_" + (0x40000000UL + 1) + "]";
            // The map's monsters placed again where they first stood (the role at the map's entry point in the
            // stand-in's settings), as another job may have killed the wolf or placed it beside an NPC, which a tap
            // on it would reach first; the wolf is tapped once its model (and so its body) has loaded.
            GameServer.Session me = Play.host.gameServer.Players.First();
            System.Text.Json.Nodes.JsonNode entry = Play.host.gameServer.settings["worldJobs"]["maps"]["1001"];
            (float x, float y) = (me.role.x, me.role.y);
            (me.role.x, me.role.y) = ((float)entry["x"], (float)entry["y"]);
            Play.host.gameServer.EnterMap(me);
            (me.role.x, me.role.y) = (x, y);
            Assert.True(Play.Until(() => Host.Find(wolf)?.GetComponentInChildren<Collider>() != null, 10f), Host.Screen());
            GameServer.Role bran = Play.host.gameServer.world.RoleByName("Bran");
            WalkTo(new Vector3(bran.x, 0f, bran.y));
            bran.card.picture = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGM4IScHAAK2AQU0pnWqAAAAAElFTkSuQmCC";
            bran.card.face = System.Security.Cryptography.MD5.HashData(System.Convert.FromBase64String(bran.card.picture)).ToList();
            Play.host.Command("tap [Root]/[SceneRoot]/[EntityContainer]/[RemotePlayer]/[RemotePlayer_" + bran.id + "]");
            Assert.True(Play.Until(() => Host.Screen().Replace("\r", "").Contains("OtherHeadOffset\n  Name: Bran"), 1f), Host.Screen());
            string head = Play.Do("tap " + wolf, "wait 3").Replace("\r", "");
            Assert.True(head.Contains("OtherHeadOffset\n  Name: Forest Wolf"), head);
            Assert.False(Play.Panel<MainPanel>().M_OtherHead.transform.Find("HeadTexture").gameObject.activeSelf);
        }

        /// <summary>Walks the role with the control pad to near the world point (strokes toward where the camera shows it).</summary>
        static void WalkTo(Vector3 target)
        {
            for (int i = 0; i < 8; i++)
            {
                Transform camera = Camera.main.transform;
                Vector3 way = target - PelnoTra.LPersistentData.localPlayer.transform.position;
                way.y = 0f;
                if (way.magnitude < 4f) return;
                Vector3 forward = new Vector3(camera.forward.x, 0f, camera.forward.z).normalized, right = new Vector3(camera.right.x, 0f, camera.right.z).normalized;
                Vector2 stroke = new Vector2(Vector3.Dot(way, right), Vector3.Dot(way, forward)).normalized * 50f;
                Play.Do(string.Format("drag 100 100 {0} {1} {2}", (int)(100 + stroke.x), (int)(100 + stroke.y), Mathf.Min(way.magnitude / 8f, 2f)), "wait 0.3");
            }
        }

        /// <summary>Walks to the stand-in's player of that name, taps it, opens its head's menu and invites it to a duel.</summary>
        static string Duel(string name)
        {
            GameServer.Role other = Play.host.gameServer.world.RoleByName(name);
            WalkTo(new Vector3(other.x, 0f, other.y));
            string player = "tap [Root]/[SceneRoot]/[EntityContainer]/[RemotePlayer]/[RemotePlayer_" + other.id + "]";
            Assert.Contains("OtherHeadOffset\n  Name: " + name, Play.Do(player, "wait 1").Replace("\r", ""));
            return Play.Do("click MainPanel/TopLeft/OtherHeadOffset/Head", "wait 1", "click RoleLookInfo/Offset/BtnInfo/InviteDuel", "wait 1");
        }

        // The cross-server arena's button opens ArenaPreparePanel; matching finds the
        // stand-in's opponent, whose arena map and roles show; the result lists both fighters and
        // its button leaves.
        [Fact]
        public void CrossServerArenaMatches()
        {
            OpenDaily();
            string prepare = Play.Do("click " + Daily + "/athletics/grid/2/btn", "wait 1");
            Assert.Contains("StartButton/Name: Start matching", prepare);
            Assert.Contains("StartButton/Name: Cancel matching", Play.Do("click ArenaPreparePanel/Anchor/TeamPrepare/StartButton", "wait 0.5"));
            uint wins = Role().crossArenaWins;
            bool arrived = false;
            Assert.True(Play.Until(() => (arrived |= MapId() == 6018) && Role().crossArenaWins > wins, 40f),
                "map " + MapId() + ", stand-in map " + Role().mapId + ", match clock " + Role().crossArenaTime + ", wins " + Role().crossArenaWins + "/" + wins + "\n" + Host.Screen());
            Assert.True(Play.Until(() => Host.Screen().Contains("Grid/RankItemClone(Clone)/0: Morgana"), 5f), Host.Screen());
            Assert.Contains("ArenaResultPanel/Anchor/Info/Value: Victory", Host.Screen());
            Assert.Contains("Grid/RankItemClone(Clone)/0: Tester", Host.Screen());
            Play.Do("click ArenaResultPanel/Anchor/Button");
            Assert.True(Play.Until(() => MapId() == 1001 && Play.inWorld, 30f), Host.Screen());
            Close<ArenaPreparePanel>();
            Close<ArenaInfoPanel>();
        }

        // The king war joins from the limited tab into its temple, where the buff panel
        // opens; one stack is bought; buying all is more copper than the role has. The kill ranks
        // show, then the result (the new king, the ranks); its leave button brings the main panel
        // back in the field.
        [Fact]
        public void KingWarBuffsAreBought()
        {
            JoinLimited("Daily_5", 1);
            Assert.True(Play.Until(() => Play.Panel<BuyBuffPanel>() != null, 30f), Host.Screen());
            Assert.Equal(8001u, MapId());
            Assert.Contains("Self/Label: 5 of 5 stacks left", Host.Screen());
            Assert.Contains("Self/Label: 4 of 5 stacks left", Play.Do("click BuyBuffPanel/Self/BuyOne", "wait 0.5"));
            Assert.Equal(2502, Role().kingAttackBuff);
            Assert.Contains("You don't have that many diamonds.", Play.Do("click BuyBuffPanel/Self/BuyAll", "wait 0.5"));
            Assert.Equal(2502, Role().kingAttackBuff);
            Close<BuyBuffPanel>();
            Assert.True(Play.Until(() => Host.Screen().Contains("BossBattleRankPanel/Anchor/Offset/List/0/Name: Gawain"), 30f), Host.Screen());
            Assert.True(Play.Until(() => Host.Screen().Contains("KingWarResultPanel/ModelShow/Bottom/Offset/Name: Gawain"), 30f), Host.Screen());
            Assert.Null(Play.Panel<MainPanel>());
            Assert.True(Play.Until(() => Host.Screen().Contains("HurtStatistics/Center/Close/Text: Leave("), 15f), Host.Screen());
            Assert.Contains("HurtStatistics/Center/SelfHurt/Hurt: 3", Host.Screen());
            Play.Do("click KingWarResultPanel/HurtStatistics/Center/Close");
            Assert.True(Play.Until(() => MapId() == 1001 && Play.inWorld, 30f), Host.Screen());
        }

        // The cross-server battle joins from the limited tab on a Monday at 21:05 by the
        // stand-in's clock (set here); in its field the stage panel shows the stand-in's phase and
        // the time left beside the tips, its button asks for the exploits; leaving closes both.
        [Fact]
        public void CrossServerBattleShowsItsStage()
        {
            Play.InWorld();
            GameServer.Session me = Play.host.gameServer.Players.First(p => p.role.name == "Tester");
            me.Send(new Network.Messages.GS2U_SyncServerTime { m_time = (uint)new System.DateTimeOffset(2026, 12, 7, 21, 5, 0, System.TimeSpan.Zero).ToUnixTimeSeconds() });
            try
            {
                JoinLimited("CrossServerBattle", 0.5f);
                Assert.True(Play.Until(() => Play.Panel<CrossServerStagePanel>() != null && Play.Panel<CrossServerBattleTipsPanel>() != null, 30f), Host.Screen());
                Assert.Equal(6016u, MapId());
                Assert.Contains("CrossServerStagePanel/Anchor/Offset/Params: 0/3", Host.Screen());
                Assert.Matches("Offset/RestTime: 00:1[0-9]", Host.Screen());
                Close<CrossServerExploitPanel>();
                Assert.Contains("CrossServerExploitPanel/Anchor/Offset/List/0/Name: Morgana", Play.Do("click CrossServerStagePanel/Anchor/Offset/ExploitBtn", "wait 0.5"));
                Assert.True(Play.Until(() => Host.Screen().Contains("CrossServerStagePanel/Anchor/Offset/Phase: 2"), 30f), Host.Screen());
                BackToField();
                Assert.Null(Play.Panel<CrossServerStagePanel>());
                Assert.Null(Play.Panel<CrossServerBattleTipsPanel>());
            }
            finally
            {
                me.Send(new Network.Messages.GS2U_SyncServerTime { m_time = (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
            }
        }

        // The battle royale joins from the limited tab into its sign-up panel with the
        // rank rewards and the stand-in's best power; a role without a weapon may not sign up.
        [Fact]
        public void BattleRoyaleWantsAWeapon()
        {
            string panel = JoinLimited("BattleRoyale", 1);
            Assert.Contains("rankTmp(Clone)/rank: Rank 1", panel);
            Assert.Contains("maxForce/value: 1350", panel);
            Assert.Contains("Equip a weapon to sign up.", Play.Do("click BattleRoyaleEnterPanel/Anchor/Offset/Content/matchBtn", "wait 0.5"));
            Assert.True(Role().royaleTime < 0f);
            Close<BattleRoyaleEnterPanel>();
        }

        // The limited tab's Join walks to the race marshal on the start map, whose talk
        // opens BikeRaceEnterPanel; signing up closes it with the client's note; on the race map
        // the riders' ranks, then the result (the role over the line in its time, the stand-in's
        // rider not) show; the result's button leaves.
        [Fact]
        public void BikeRaceIsRunToItsResult()
        {
            // The role starts on foot beside the marshal, so Join's walk to him is short.
            Play.InWorld();
            BackToField();
            WalkTo(WorldState.activeScene.FindAll<PelnoTra.Npc>().First(n => n.id == 4111).transform.position);
            JoinLimited("BikeRace", 1);
            Assert.True(Play.Until(() => Play.Panel<BikeRaceEnterPanel>() != null, 30f), Host.Screen());
            Assert.Contains("match/me/name: Tester", Host.Screen());
            Assert.Contains("Signed up for the bike race.", Play.Do("click BikeRaceEnterPanel/Anchor/Offset/Content/matchBtn", "wait 0.5"));
            Assert.True(Role().raceTime >= 0f);
            Assert.True(Play.Until(() => MapId() == 2441, 30f), Host.Screen());
            const string Race = "ActivityProcessPanel/Anchor/offset/process/BikeRacePanel(Clone)/Anchor/";
            Assert.True(Play.Until(() => Host.Screen().Contains("info/rank/grid/20/name: Lancelot"), 30f), Host.Screen());
            Assert.True(Play.Until(() => Host.Screen().Contains("result/myself/time: 00:15"), 30f), Host.Screen());
            Assert.Contains("result/panel/grid/tmp(Clone)/time: Unfinished", Host.Screen());
            Play.Do("click " + Race + "result/close");
            Assert.True(Play.Until(() => MapId() == 1001 && Play.inWorld, 30f), Host.Screen());
        }

        // The dark land's button asks for the camps (the role has none), choosing one asks
        // first; the stand-in keeps the camp and the panel shows the role in it.
        [Fact]
        public void DarkLandCampIsChosen()
        {
            OpenDaily();
            string camps = Play.Do("click " + Daily + "/athletics/grid/1/btn", "wait 1");
            Assert.Contains("Positive/List/0/Name: Elaine", camps);
            Assert.Contains("Negative/List/0/Name: Mordred", camps);
            Assert.Contains("Join the Sun camp?", Play.Do("click DarkLandGroupPanel/Anchor/Positive/Button"));
            string chosen = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Equal(1, Role().darkCamp);
            Assert.Contains("Self/Positive/Name: Tester", chosen);
            Close<DarkLand.DarkLandInfoPanel>();
            Close<DarkLand.DarkLandGroupPanel>();
            Close<NewDailyPanel>();
        }

        // The disordered world that the stand-in opens asks the role in; its map shows the
        // battlefield's scores and, at the end, the role's place and rewards.
        [Fact]
        public void DisorderedWorldShowsScores()
        {
            Play.InWorld();
            Play.host.gameServer.Players.First(p => p.role.name == "Tester").Send(new Network.Messages.GS2U_synch_lsbattlefield_state { m_state = 1 });
            Assert.True(Play.Until(() => Host.Screen().Contains("The disordered world is open. Go in?"), 10f), Host.Screen());
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Assert.True(Play.Until(() => Host.Screen().Contains("rank/other/label: 4. Tester: 40"), 30f), Host.Screen());
            Assert.Equal(8000u, MapId());
            Assert.Contains("rank/first/desc: Galahad: 120", Host.Screen());
            Assert.True(Play.Until(() => Host.Screen().Contains("result/desc: You placed 2."), 30f), Host.Screen());
            // The award item's goods node shows its count.
            Assert.Contains("result/awardPanel/grid/24004/Num: 2", Host.Screen());
            Close<DisorderedWorldPanel>();
            BackToField();
        }

        // A copy that costs more stamina than the role has offers to buy stamina instead of
        // entering (CopyPanel.CanAddActionAtNoAction); nothing is sent to enter it.
        [Fact]
        public void CopyWithoutStaminaOffersStamina()
        {
            OpenDaily();
            Play.Do("click " + Daily + "/dailys/grid/0/btn", "wait 1", "click CopyPanel/PanelOffset/Copy/Copys/List/Grid/CopyClone(Clone)#2", "wait 1");
            Assert.Contains("Count_1: [FFFF00]150[-]", Host.Screen());
            Assert.Contains("stamina?", Play.Do("click CopyPanel/PanelOffset/Copy/Enter"));
            Assert.Equal(1001u, MapId());
            Assert.False(Role().copyEntries.ContainsKey(2402));
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonTwo", "click CopyPanel/PublicUI/TopLeft/Close");
            Close<NewDailyPanel>();
        }
    }
}
