using System.Linq;
using System.Text.RegularExpressions;
using Common;
using Goods;
using PelnoTra;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The guild's activities from the guild panel, from the program's start over
    /// the stand-in servers: the role starts in Moonlight (level 2, 300 funds, 30 liveness, its
    /// contribution 30, two Spirit Shards) with Lina and Bran, who wish for and ask their loop tasks
    /// for a Spirit Shard and a Moon Shard; Dawn Riders is signed up to the guild battle.
    /// </summary>
    [Collection("Play")]
    public class GuildActivitiesTests
    {
        const string Confirm = "click SysTemMessagePanel/Anchor/Offset/ButtonOne";
        const string Wishes = "MyGuildMemberPanel/wishPanel/contributePanel/grid/";
        const string Donations = "MyGuildMemberPanel/donatePanel/contributePanel/grid/";

        static Guild.GuildManager Guilds => Singleton<Guild.GuildManager>.Instance;

        static int InBag(int itemId) => Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemId);

        static void Shows(string text)
        {
            Assert.True(Play.Until(() => Host.Screen().Contains(text), 8f), "no \"" + text + "\": " + Host.Screen());
        }

        /// <summary>The guild panel, from the function menu (15), in the guild the role starts in.</summary>
        static string GuildPanel()
        {
            Play.InWorld();
            if (Play.Panel("MyGuildPanel") == null)
            {
                MainPanel main = Play.Panel<MainPanel>();
                if (main.m_isShowSystem) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 1.6");
                Play.Do("click MainPanel/BottomLeft/System", "wait 1", "click MainMenuPanel/Anchor/Offset/Grid/15", "wait 1");
                if (main.m_isShowSystem) Play.Do("wait 0.6", "click MainPanel/BottomLeft/System", "wait 1");
            }
            Assert.True(Play.Panel("MyGuildPanel") != null && Guilds.guildName == "Moonlight", Host.Screen());
            return Host.Screen();
        }

        static void CloseAll()
        {
            foreach (string panel in new[] { "GuildBattlePanel", "GuildGodPanel", "GuildShopPanel", "MyGuildMemberPanel", "MyGuildPanel" })
                if (Play.Panel(panel) != null) UIManager.Instance.CloseScene(Play.Panel(panel));
            Play.Do("wait 1");
        }

        /// <summary>The row (grid child) of that member's name in the list shown.</summary>
        static string Row(string screen, string name)
        {
            Match row = Regex.Match(screen, @"contributePanel/grid/(\d+)/name: " + name);
            Assert.True(row.Success, screen);
            return row.Groups[1].Value;
        }

        // The other guilds (the guild panel's button): the first listed is selected and its details
        // fill the header, its level with them.
        [Fact]
        public void OtherGuildsShowTheSelectedGuildsLevel()
        {
            GuildPanel();
            try
            {
                string others = Play.Do("click MyGuildPanel/BtnQTSL", "wait 1");
                Network.Messages.GuildInfo first = Guilds.listGuildInfo[0];
                Assert.Contains("OtherGuildPanel/Top/LblName: " + first.m_guildName, others);
                Assert.Contains("OtherGuildPanel/Top/LblLV: " + first.m_guildLevel, others);
            }
            finally
            {
                Play.Do("click OtherGuildPanel/Static/ButtonClose");
                CloseAll();
            }
        }

        // The guild battle: its button lists the guilds signed up; the second patriarch signs the
        // guild up for 50 of its funds and the panel shows it among them and as its own side; the
        // battle's button then is refused by the stand-in, the battle not having begun.
        [Fact]
        public void GuildBattleSignedUpOnceThenRefused()
        {
            GuildPanel();
            uint funds = Guilds.resource;
            try
            {
                string list = Play.Do("click MyGuildPanel/BtnZC", "wait 1");
                Assert.Contains("/Lbl1: Dawn Riders", list);
                Assert.Contains("GuildBattlePanel/signUp/signUpBtn/tips: Guild funds: 50", list);
                string applied = Play.Do("click GuildBattlePanel/signUp/signUpBtn", "wait 1");
                Assert.Contains("GuildBattlePanel/List/List/" + Guilds.guildID + "/Lbl1: Moonlight", applied);
                Assert.Contains("GuildBattlePanel/battle/myself/name: Moonlight", applied);
                Assert.Contains("MyGuildPanel/Top/LblMoney: " + (funds - 50), applied);
                Play.Do("click GuildBattlePanel/battle/battleBtn");
                Shows("Your guild has signed up already; the battle has not begun.");
                Assert.Equal(funds - 50, Guilds.resource);
            }
            finally
            {
                CloseAll();
            }
        }

        // Prayers: the members' wishes; one Spirit Shard given to Lina's wish raises the guild's
        // funds and the role's contribution, and her wish's count.
        [Fact]
        public void PrayersGiveToAWishForContributionAndFunds()
        {
            GuildPanel();
            uint funds = Guilds.resource, contribution = Guilds.selfContribute;
            int shards = InBag(13601);
            try
            {
                string wishes = Play.Do("click MyGuildPanel/BtnQY", "wait 2");
                string lina = Row(wishes, "Lina");
                Assert.Contains("grid/" + lina + "/process/num: 0/5", wishes);
                Assert.Contains("grid/" + Row(wishes, "Bran") + "/process/num: 0/5", wishes);
                Assert.Contains("Give Spirit Shard to Lina?", Play.Do("click " + Wishes + lina + "/contributeBtn", "wait 0.5"));
                string given = Play.Do(Confirm, "wait 2");
                lina = Row(given, "Lina");
                Assert.Contains("grid/" + lina + "/process/num: 1/5", given);
                Assert.Contains("grid/" + lina + "/tips: You have given.", given);
                Assert.Contains("MyGuildMemberPanel/Top/LblMoney: " + (funds + 10), given);
                Assert.Equal(contribution + 5, Guilds.selfContribute);
                Assert.Equal(shards - 1, InBag(13601));
            }
            finally
            {
                CloseAll();
            }
        }

        // The mistake: giving what the role has none of (Bran's Moon Shard) is not offered, on the
        // prayers' page and on the donations' page; his wish and request stay as they were.
        [Fact]
        public void GivingAnItemTheRoleLacksIsNotOffered()
        {
            GuildPanel();
            try
            {
                string wishes = Play.Do("click MyGuildPanel/BtnQY", "wait 2");
                string bran = Row(wishes, "Bran");
                Assert.Contains("grid/" + bran + "/haveCount/value: 0", wishes);
                Assert.Contains("grid/" + bran + "/tips: You have none to give.", wishes);
                Assert.DoesNotContain("grid/" + bran + "/contributeBtn", wishes);
                string donations = Play.Do("click MyGuildMemberPanel/SwitchButton/donate", "wait 2");
                bran = Row(donations, "Bran");
                Assert.Contains("grid/" + bran + "/tips: Not enough of the item.", donations);
                Assert.DoesNotContain("grid/" + bran + "/contributeBtn", donations);
                GameServer.Role role = Play.host.gameServer.world.RoleByName("Bran");
                Assert.Equal(0, (int)role.wishGot);
                Assert.Equal(0, (int)role.loopAskGot);
            }
            finally
            {
                CloseAll();
            }
        }

        // The prayers' own Wish: the pet picker lists the pets' shards; the Snow Wolf's is wished for
        // and shows as the role's own wish, 0/5; a second wish is refused by the client.
        [Fact]
        public void WishPostedFromThePetPickerOnce()
        {
            GuildPanel();
            const string Picker = "MyGuildMemberPanel/wishPanel/wishPanel/";
            try
            {
                Assert.Contains("panel/grid/1/text: 0/10", Play.Do("click MyGuildPanel/BtnQY", "wait 2", "click MyGuildMemberPanel/wishPanel/wishBtn", "wait 1"));
                Assert.Contains("Wish for 5 shards of Snow Wolf?", Play.Do("click " + Picker + "panel/grid/0", "wait 0.5"));
                string wished = Play.Do(Confirm, "wait 2", "click " + Picker + "mask");
                Assert.Contains("myself/name: Tester", wished);
                Assert.Contains("myself/process/num: 0/5", wished);
                Play.Do("click MyGuildMemberPanel/wishPanel/wishBtn");
                Shows("You have made your wish today.");
                Assert.DoesNotContain("panel/grid/0/text", Host.Screen());
            }
            finally
            {
                CloseAll();
            }
        }

        // Donations: the members' requests for their loop tasks' items; one Spirit Shard given to
        // Lina's raises her request's count, the guild's funds and the role's contribution; her
        // request, given to once, offers no second gift though shards are left (two more by &additem).
        [Fact]
        public void DonationsListTheLoopTasksAndTakeAGift()
        {
            Play.InWorld();
            CompanionsTests.Chat("&additem 13601 2");
            GuildPanel();
            uint funds = Guilds.resource, contribution = Guilds.selfContribute;
            int shards = InBag(13601);
            try
            {
                string asks = Play.Do("click MyGuildPanel/BtnRYGL", "wait 1", "click MyGuildMemberPanel/SwitchButton/donate", "wait 2");
                string lina = Row(asks, "Lina");
                Assert.Contains("grid/" + lina + "/process/num: 0/2", asks);
                Assert.Contains("grid/" + Row(asks, "Bran") + "/process/num: 0/2", asks);
                Play.Do("click " + Donations + lina + "/contributeBtn", "wait 0.5");
                string given = Play.Do(Confirm, "wait 2");
                lina = Row(given, "Lina");
                Assert.Contains("grid/" + lina + "/process/num: 1/2", given);
                Assert.Contains("grid/" + lina + "/tips: You have given.", given);
                Assert.DoesNotContain("grid/" + lina + "/contributeBtn", given);
                Assert.Contains("MyGuildMemberPanel/Top/LblMoney: " + (funds + 10), given);
                Assert.Equal(contribution + 5, Guilds.selfContribute);
                Assert.Equal(shards - 1, InBag(13601));
            }
            finally
            {
                CloseAll();
            }
        }

        // The goddess blessing: two gold blessings; the day's count falls from 3 to 1, each paid in
        // gold for contribution, funds and liveness; the guild's progress reaches the first reward,
        // which is taken (500 gold).
        [Fact]
        public void GoddessBlessedTwiceTheCountFalls()
        {
            GuildPanel();
            if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) < 200)
            {
                Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&addcoin 1 1000", 0ul, "");
                Assert.True(Play.Until(() => LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) >= 200, 5f));
            }
            uint funds = Guilds.resource, liveness = Guilds.liveness, contribution = Guilds.selfContribute;
            try
            {
                Assert.Contains("GuildGodPanel/leftCount/value: 3/3", Play.Do("click MyGuildPanel/BtnNSZF", "wait 2"));
                int gold = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
                Assert.Contains("GuildGodPanel/leftCount/value: 2/3", Play.Do("click GuildGodPanel/List/gold/godBtn", "wait 1"));
                string twice = Play.Do("click GuildGodPanel/List/gold/godBtn", "wait 1");
                Assert.Contains("GuildGodPanel/leftCount/value: 1/3", twice);
                Assert.Contains("GuildGodPanel/processPanel/process/value: 2", twice);
                Assert.Equal(gold - 200, LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold));
                Assert.Equal(funds + 40, Guilds.resource);
                Assert.Equal(liveness + 4, Guilds.liveness);
                Assert.Equal(contribution + 20, Guilds.selfContribute);
                Play.Do("click GuildGodPanel/processPanel/0/gift", "wait 1");
                Assert.Equal(gold - 200 + 500, LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold));
                Assert.True(Play.Panel("GuildGodPanel").rootTransform.Find("processPanel/0/got").gameObject.activeSelf);
            }
            finally
            {
                CloseAll();
            }
        }

        // The upgrade: the shop is closed below level 3; the upgrade to 3 spends 200 funds; the shop
        // then lists its two goods, both bought with contribution; the upgrade to 4 (300 funds) is
        // refused short of funds.
        [Fact]
        public void UpgradeOpensTheShopThenTheNextIsRefused()
        {
            GuildPanel();
            Assert.Equal(2, Guilds.guildLevel);
            uint funds = Guilds.resource;
            try
            {
                Play.Do("click MyGuildPanel/BtnSC");
                Shows("The shop opens at guild level 3.");
                Assert.Contains("Upgrade for 20 liveness and 200 wealth to level 3?", Play.Do("click MyGuildPanel/BtnJTSJ", "wait 0.5"));
                string upgraded = Play.Do(Confirm, "wait 2");
                Assert.Contains("MyGuildPanel/Top/LblLV: 3", upgraded);
                Assert.Contains("MyGuildPanel/Top/LblMoney: " + (funds - 200), upgraded);

                string shop = Play.Do("click MyGuildPanel/BtnSC", "wait 1");
                Assert.Contains("GuildShopPanel/Anchor/Offset/List/Row/Name: Guild Ration", shop);
                Assert.Contains("GuildShopPanel/Anchor/Offset/List/1/Name: Guild Banner", shop);
                uint contribution = Guilds.selfContribute;
                int rations = InBag(13611), banners = InBag(13612);
                Play.Do("click GuildShopPanel/Anchor/Offset/List/Row/BuyBtn", "wait 1");
                string bought = Play.Do("click GuildShopPanel/Anchor/Offset/List/1/BuyBtn", "wait 1");
                Assert.Contains("GuildShopPanel/Anchor/Offset/Contribute: " + (contribution - 15), bought);
                Assert.Equal(rations + 1, InBag(13611));
                Assert.Equal(banners + 1, InBag(13612));
                Play.Do("click GuildShopPanel/Anchor/Offset/ButtonClose", "wait 1");

                Assert.Contains("Upgrade for 30 liveness and 300 wealth to level 4?", Play.Do("click MyGuildPanel/BtnJTSJ", "wait 0.5"));
                Play.Do(Confirm);
                Shows("The guild's funds are too low.");
                Assert.Equal(3, Guilds.guildLevel);
            }
            finally
            {
                CloseAll();
            }
        }

        // The territory: the guild panel's button takes the role into the guild's territory map,
        // and leaving it (the copy's leave button) brings it back.
        [Fact]
        public void TerritoryEnteredAndLeft()
        {
            GuildPanel();
            GameServer.Role role = Play.host.gameServer.Players.First().role;
            uint map = role.mapId;
            try
            {
                Assert.Contains("MainPanel/TopRight/MapName/BackPanel/Name: Guild Territory", Play.Do("click MyGuildPanel/BtnEnter", "wait 4"));
                Assert.Equal(3601u, role.mapId);
            }
            finally
            {
                Play.Do("click MainPanel/TopRight/ActivityOffset/LeaveCopyMap", "wait 0.5", Confirm, "wait 4");
                CloseAll();
            }
            Assert.Equal(map, role.mapId);
        }
    }
}
