// The social jobs, part two, from the start: rankings, inspecting another role, red envelopes,
// marriage, the dating games and the guild boss, through the client's own panels and the game server
// stand-in's answers; then the rules the panels rest on.
using System.Linq;
using Common;
using GameServer;
using Network.Messages;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class SocialTwoTests
    {
        static Role Me()
        {
            return Play.host.gameServer.Players.First().role;
        }

        static Role Other(string name)
        {
            return Play.host.gameServer.world.RoleByName(name);
        }

        /// <summary>Opens the function menu's button of that menu type, the way the system button shows the menu.</summary>
        static string Menu(int type)
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 0.5");
            Assert.NotNull(Play.Panel<MainMenuPanel>());
            return Play.Do("click MainMenuPanel/Anchor/Offset/Grid/" + type, "wait 2");
        }

        /// <summary>Starts a date the way the team panel does when the couple is ready (the team itself is social part one's).</summary>
        static void Date(byte id)
        {
            Play.InWorld();
            Network.Networker.Instance.SendMessage(new U2GS_DateEnter_Request { m_id = id });
        }

        /// <summary>Closes what the dates leave open: the games' first-time tutorials and the pool party's panel (its leave is the copy map's).</summary>
        static void CloseDates()
        {
            while (Play.Panel<TheTutorialPanel>() != null) Play.Do("click TheTutorialPanel/mask");
            if (Play.Panel<DatePoolParty>() != null) UIManager.Instance.CloseScene(Play.Panel<DatePoolParty>());
        }

        // The function menu's Rank lists the stand-in's roles on two rankings; a second
        // click on a ranked role opens its menu, whose View info inspects it.
        [Fact]
        public void RankingsShowTwoTypesAndTheirRoles()
        {
            string level = Menu(23);
            Assert.Contains("Grid/000_Lina/Name: Lina", level);
            Assert.Contains("Grid/001_Bran/Value: 28", level);
            string wealth = Play.Do("click RankPanel/PublicUI/TogglesOffset/Toggles/RankTypeItem(Clone)#2", "wait 2");
            Assert.Contains("PageName: Wealth", wealth);
            Assert.Contains("Grid/000_Lina/Name: Tester", wealth);
            Assert.Contains("Grid/000_Lina/Value: 1000", wealth);

            string menu = Play.Do("click RankPanel/PanelOffset/Rank/List/Grid/001_Bran/Bg", "wait 1", "click RankPanel/PanelOffset/Rank/List/Grid/001_Bran/Bg", "wait 1");
            Assert.Contains("MutualPanel/Anchor/Name: Bran", menu);
            Play.Do("click MutualPanel/Anchor/Close", "click RankPanel/PublicUI/TopLeft/Close", "click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel("RankPanel"));
        }

        // View info on a ranked role shows its sheet, its two pieces of equipment and,
        // on the pet page, its fighting and assisting pets.
        [Fact]
        public void InspectingARankedRoleShowsItsSheetAndPets()
        {
            Menu(23);
            Play.Do("click RankPanel/PanelOffset/Rank/List/Grid/001_Bran/Bg", "wait 1", "click RankPanel/PanelOffset/Rank/List/Grid/001_Bran/Bg", "wait 1");
            string sheet = Play.Do("click MutualPanel/Anchor/Option/CheckInfo", "wait 2");
            Assert.Contains("Role_Name/Label: Bran", sheet);
            Assert.Contains("Role_Level/Label: 28", sheet);
            Transform equipment = Play.Panel<CheckOtherPanel>().rootTransform.Find("PanelOffset/Attribute/Attribute_Content/RoleEquipment/Equipment");
            int worn = 0;
            for (int i = 0; i < equipment.childCount; i++)
                if (UICustomDataHolder.Get(equipment.GetChild(i).gameObject).data is Goods.EquipInfo) worn++;
            Assert.Equal(2, worn);

            string pets = Play.Do("click CheckOtherPanel/PublicUI/TogglesOffset/Toggles/Pet_Button", "wait 2");
            Assert.Contains("Info/PetName: Ember", pets);
            Assert.Contains("Assist_1/Battle: Assisting", pets);
            Assert.Contains("Info/PetName: Frost", Play.Do("click CheckOtherPanel/PanelOffset/Pet/pet(Clone)/Pages/RidePet/InfoPanel/Assist/Assist_1", "wait 0.5"));
            Play.Do("click CheckOtherPanel/PublicUI/TopLeft/Close", "click RankPanel/PublicUI/TopLeft/Close", "click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<CheckOtherPanel>());
        }

        // A friend's envelope waits on the main panel and is grabbed; a world envelope of
        // more diamonds than the role has is refused by the panel, one it can pay is sent, and
        // the history lists both.
        [Fact]
        public void RedEnvelopesAreGrabbedSentAndListed()
        {
            Play.InWorld();
            Assert.True(Play.Until(() => Play.Panel<MainPanel>().rootTransform.Find("RedEnvelope/Single").gameObject.activeInHierarchy, 10));
            Play.Do("click MainPanel/RedEnvelope/Single", "wait 2");
            string grabbed = Play.Do("click RedEnvelopeDetailHistoryPanel/ForePage/Background", "wait 1");
            Assert.Contains("Head/Name: Lina", grabbed);
            Assert.Contains("Get/Money: 188", grabbed);
            uint diamonds = Me().money[2];

            Play.Do("click RedEnvelopeDetailHistoryPanel/DetailPage/OpenRed", "wait 2", "click RedEnvelopePanel/SecondPageGroup/World", "wait 1");
            string refused = Play.Do("type RedEnvelopePanel/RedEnvelopePage/SendPage/More/Money/Input " + (diamonds + 1), "click RedEnvelopePanel/RedEnvelopePage/SendPage/SendButton", "wait 1");
            Assert.Contains("You don't have that many diamonds.", refused);
            Assert.Equal(diamonds, Me().money[2]);

            string confirm = Play.Do("type RedEnvelopePanel/RedEnvelopePage/SendPage/More/Money/Input 200", "type RedEnvelopePanel/RedEnvelopePage/SendPage/More/Number/Input 2",
                "click RedEnvelopePanel/RedEnvelopePage/SendPage/SendButton", "wait 1");
            Assert.Contains("Send 2 packets with 200 diamonds in all?", confirm);
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 2");
            Assert.Equal(diamonds - 200, Me().money[2]);

            string history = Menu(49) + Play.Do("click RedEnvelopePanel/SecondPageGroup/History", "wait 2");
            Assert.Contains("/Money: -200", history);
            Assert.Contains("/Name: Lina", history);
            Assert.Contains("TotalSend/Money: 200", history);
            Play.Do("click RedEnvelopePanel/TitleAndBackground/CloseButton", "click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<RedEnvelopePanel>());
        }

        // A proposal to a role that is not a friend is refused; the friend says yes, the
        // marriage panel shows the couple, the ring and a couple skill rise with closeness, and
        // the couple parts again (the marriage NPC's request).
        [Fact]
        public void ProposalMarriesAFriendWhoseRingAndSkillRise()
        {
            Menu(47);
            Play.Do("click NewMarriagePanel/Anchor/couplePanel/right/single/proposeBtn", "wait 2");
            string bran = "ProposePanel/Anchor/friendPanel/panel/grid/" + Other("Bran").id + "/Background";
            string lina = "ProposePanel/Anchor/friendPanel/panel/grid/" + Other("Lina").id + "/Background";
            Assert.True(Play.Until(() => Goods.BackpackInfoManager.Instance.GetItemCountInBag(22001) > 0, 10));
            string refused = Play.Do("click " + bran, "click ProposePanel/Anchor/pledgePanel/rings/22001", "click ProposePanel/Anchor/pledgePanel/proposeBtn",
                "click ProposePanel/Anchor/confirmPanel/ok", "wait 1");
            Assert.Contains("Bran is not your friend", refused);
            Assert.Equal(0ul, Me().spouse);

            Play.Do("click " + lina, "click ProposePanel/Anchor/pledgePanel/proposeBtn", "click ProposePanel/Anchor/confirmPanel/ok");
            Assert.True(Play.Until(() => Host.Screen().Contains("Lina said yes to your proposal."), 8), Host.Screen());
            Assert.Null(Play.Panel<ProposePanel>());
            Assert.Equal(Other("Lina").id, Me().spouse);
            string couple = Play.Do("click NewMarriagePanel/Anchor/couplePanel/ButtonClose", "wait 1", "click MainMenuPanel/Anchor/Offset/Grid/47", "wait 2");
            Assert.Contains("couple/wife/name: Lina", couple);
            Assert.Contains("togetherTime/value: Together 0 days", couple);

            Play.Do("click NewMarriagePanel/Anchor/Option/ring", "wait 1");
            Assert.Contains("stage/star/starValue: 2", Play.Do("click NewMarriagePanel/Anchor/ringPanel/right/upStar/updateBtn", "wait 1"));
            Play.Do("click NewMarriagePanel/Anchor/Option/skill", "wait 1");
            Assert.Contains("skill/currentLv: 2", Play.Do("click NewMarriagePanel/Anchor/skillPanel/right/updateBtn", "wait 1"));
            Assert.Equal(80u, Me().closeness);

            Singleton<NewMarriageManager>.Instance.RequestBreakMarrigae(true);
            Assert.True(Play.Until(() => Host.Screen().Contains("Lina and you have parted."), 5), Host.Screen());
            Assert.Equal(0ul, Me().spouse);
            string single = Play.Do("click NewMarriagePanel/Anchor/skillPanel/ButtonClose", "wait 1", "click MainMenuPanel/Anchor/Offset/Grid/47", "wait 2");
            Assert.True(single.Contains("single/proposeBtn: Propose"), single);
            Play.Do("click NewMarriagePanel/Anchor/couplePanel/ButtonClose", "click MainMenuPanel/Anchor/Offset/CloseBtn");
        }

        // The underground city lists three dates; an entry is bought for diamonds; the
        // push box's box beside the player is pushed onto its mark, the partner links a gem and
        // the pool party's shots hit, each ending in the reward panel.
        [Fact]
        public void DatesArePlayedToTheirRewardAndEntriesBought()
        {
            string city = Menu(54);
            Assert.Contains("DragPanel/1/name: Gem Link", city);
            Assert.Contains("DragPanel/3/name: Pool Party", city);
            uint diamonds = Me().money[2];
            Play.Do("click DateUndergroundCity/PanelOffset/Anchor/Offset/List/DragPanel/2", "wait 0.5", "click DateUndergroundCity/PanelOffset/Anchor/Offset/List/DragPanel/2/dailycount/add", "wait 1");
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1", "click DateUndergroundCity/PanelOffset/Anchor/Offset/CloseButton", "wait 0.5");
            Assert.Equal(diamonds - 10, Me().money[2]);
            Assert.Contains("DragPanel/2/dailycount: Today [6cd9d0]4[-]", Play.Do("click MainMenuPanel/Anchor/Offset/Grid/54", "wait 2"));
            // The day's three dates used (the dates' daily type, 0, counted by the server): the bought entry is left.
            Play.host.gameServer.Players.First().Send(new GS2U_SendPlayerDailyCountList { m_playerDailyCountList = new System.Collections.Generic.List<PlayerDailyCount> { new PlayerDailyCount { m_dailyType = 0, m_dailyValue = 3 } } });
            Play.Do("wait 0.5", "click DateUndergroundCity/PanelOffset/Anchor/Offset/CloseButton", "wait 0.5");
            Assert.Contains("DragPanel/2/dailycount: Today [6cd9d0]1[-]", Play.Do("click MainMenuPanel/Anchor/Offset/Grid/54", "wait 2"));
            Play.host.gameServer.Players.First().Send(new GS2U_SendPlayerDailyCountList { m_playerDailyCountList = new System.Collections.Generic.List<PlayerDailyCount> { new PlayerDailyCount { m_dailyType = 0, m_dailyValue = 0 } } });
            Play.Do("click DateUndergroundCity/PanelOffset/Anchor/Offset/CloseButton", "click MainMenuPanel/Anchor/Offset/CloseBtn");

            foreach (byte date in new byte[] { 2, 1, 3 })
            {
                Date(date);
                Assert.True(Play.Until(() => Play.Panel<DateRewardPanel>() != null, 10), Host.Screen());
                Assert.Contains("txtName: " + Database.Cfgappointment.Get(date).name, Host.Screen());
                Play.Do("click DateRewardPanel/Anchor/Offset/outBtn", "wait 0.5");
            }
            Assert.Contains("0/curIntegral: 40", Host.Screen());
            CloseDates();
        }

        // The guild boss: its NPC's request opens the boss panel with the seeded roles'
        // damage and the fastest guild; the challenge is confirmed and the ranking shows, and
        // the guild leader buys the fury for diamonds, raising its level.
        [Fact]
        public void GuildBossIsChallengedAndItsFuryBought()
        {
            Play.InWorld();
            Singleton<Guild.GuildBossManganer>.Instance.RequestGuildBossInfo();
            Assert.True(Play.Until(() => Play.Panel<Guild.GuildBossPanel>() != null, 10));
            string boss = Play.Do("wait 1");
            Assert.Contains("Des/Name: Stone Titan", boss);
            Assert.Contains("PlayerList/item(Clone)/Name: Lina", boss);
            Assert.Contains("MyGuildRank/Name: Moonlight", boss);
            Assert.Contains("GuildBossAwardPanel/hint: The rewards of this level", Play.Do("click GuildBossPanel/PanelOffset/Righttop/Des/AwardBtn", "wait 1"));
            Play.Do("click GuildBossAwardPanel/Close");

            Assert.Contains("Challenge the boss of Level 1?", Play.Do("click GuildBossPanel/PanelOffset/RightBottom/EnterBtn", "wait 1"));
            string ranking = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 2");
            Assert.Contains("GuildBossRankPanel/Offset/Left/player/Name: Tester", ranking);
            Assert.Contains("buyBtn/label: Buy level 1", ranking);
            uint diamonds = Me().money[2];
            Assert.Contains("buff/Index/value: 1", Play.Do("click GuildBossBuyBuffPanel/buyBtn", "wait 2"));
            Assert.Equal(diamonds - 20, Me().money[2]);
            Play.Do("click GuildBossBuyBuffPanel/Close", "click GuildBossPanel/PublicUI/TopLeft/Close");
            Singleton<Guild.GuildBossManganer>.Instance.QuitGuildBoss();
            Assert.Null(Play.Panel<Guild.GuildBossPanel>());
        }

        // A date's reward is the tier its score reached: the push box's 30 points give the first
        // ring, the gem link's 100 the second (appointment_reward row 1: 0 → 22001, 100 → 22002).
        [Fact]
        public void DateRewardIsTheTierTheScoreReached()
        {
            Date(2);
            Assert.True(Play.Until(() => Play.Panel<DateRewardPanel>() != null, 10));
            Assert.NotNull(Play.Panel<DateRewardPanel>().rootTransform.Find("Anchor/Offset/tfRewards/22001"));
            Play.Do("click DateRewardPanel/Anchor/Offset/outBtn", "wait 0.5");
            Date(1);
            Assert.True(Play.Until(() => Play.Panel<DateRewardPanel>() != null, 10));
            Assert.NotNull(Play.Panel<DateRewardPanel>().rootTransform.Find("Anchor/Offset/tfRewards/22002"));
            Play.Do("click DateRewardPanel/Anchor/Offset/outBtn", "wait 0.5");
            CloseDates();
        }

        // The pool party played again reuses its open panel: the reward list keeps one row per
        // tier (row 3's 30 points), not a second copy beside the first. Each round starts once the
        // last round has put its shooters away (3.5 s after the shots).
        [Fact]
        public void PoolPartyPlayedAgainListsEachRewardOnce()
        {
            CloseDates();
            for (int round = 0; round < 2; round++)
            {
                Play.Do("wait 4");
                Date(3);
                Assert.True(Play.Until(() => Play.Panel<DateRewardPanel>() != null, 10), Host.Screen());
                Play.Do("click DateRewardPanel/Anchor/Offset/outBtn", "wait 0.5");
            }
            string[] rows = Host.Screen().Split('\n').Where(l => l.Contains("ItemVrlist/Item(Clone)/Score: 30")).ToArray();
            Assert.Single(rows);
            CloseDates();
        }

        // The proposal needs a chosen role and a ring: the panel says so before anything is sent.
        [Fact]
        public void ProposalWithoutARingIsStoppedByThePanel()
        {
            Menu(47);
            if (Play.Panel<ProposePanel>() == null) Play.Do("click NewMarriagePanel/Anchor/couplePanel/right/single/proposeBtn", "wait 2");
            string stopped = Play.Do("click ProposePanel/Anchor/pledgePanel/proposeBtn", "wait 1");
            Assert.Contains("Choose a ring.", stopped);
            Assert.Equal(0ul, Me().spouse);
            Play.Do("click ProposePanel/Anchor/ButtonClose", "click NewMarriagePanel/Anchor/couplePanel/ButtonClose", "click MainMenuPanel/Anchor/Offset/CloseBtn");
        }

        // A red envelope holds 100 to 2000 diamonds: 50 is refused by the panel.
        [Fact]
        public void RedEnvelopeBelowTheLeastIsRefused()
        {
            Menu(49);
            Play.Do("click RedEnvelopePanel/SecondPageGroup/World", "wait 1");
            string refused = Play.Do("type RedEnvelopePanel/RedEnvelopePage/SendPage/More/Money/Input 50", "click RedEnvelopePanel/RedEnvelopePage/SendPage/SendButton", "wait 1");
            Assert.Contains("A red envelope holds 100 to 2000 diamonds.", refused);
            Play.Do("click RedEnvelopePanel/TitleAndBackground/CloseButton", "click MainMenuPanel/Anchor/Offset/CloseBtn");
        }

        // A couple skill's level is the last of its group's rows whose summed exp the skill has.
        [Fact]
        public void CoupleSkillLevelFollowsTheSummedExp()
        {
            Play.InWorld();
            float left = 0;
            Assert.Equal(1, Singleton<NewMarriageManager>.Instance.GetSkillByGroupIDAndExp(1, 0, ref left).skilllevel);
            Assert.Equal(2, Singleton<NewMarriageManager>.Instance.GetSkillByGroupIDAndExp(1, 15, ref left).skilllevel);
            Assert.Equal(5f, left);
        }
    }
}
