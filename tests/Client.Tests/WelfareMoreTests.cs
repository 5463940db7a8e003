// The rest of welfare from the start: the welfare panel's growth gifts, the cash gift packs, the group
// buy and reporting a player, each opened from the main panel's function menu and run against the
// game server stand-in.
using System.Linq;
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class WelfareMoreTests
    {
        static string Open(int menu)
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            return Play.Do("click MainMenuPanel/Anchor/Offset/Grid/" + menu, "wait 2");
        }

        static void CloseMenu()
        {
            Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<MainMenuPanel>());
        }

        static GameServer.Role Tester
        {
            get { return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester"); }
        }

        // The growth gifts: a gift is refused before the fund is bought; the fund bought
        // (98 diamonds), the gift of a level reached is received once, the next waits for level 10.
        [Fact]
        public void GrowthGifts_BuyTheFundThenClaim()
        {
            const string G = "NewWelfarePanel/PanelOffset/Content/GrowingGift/";
            Open(26);
            string page = Play.Do("click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/GrowGift", "wait 1");
            Assert.Contains("Left/Title/Label: Buy the fund for 98 diamonds", page);
            Assert.Contains("Left/GiftShow/List/2/Button/Label: Level too low", page);
            Assert.Contains("Buy the growth fund first.", Play.Do("click " + G + "Left/GiftShow/List/1/Button", "wait 1"));
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne");

            uint bound = Tester.money[(byte)WealthType.BindDiamond];
            string got = Play.Do("click " + G + "Right/BuyBtn", "wait 1", "click " + G + "Left/GiftShow/List/1/Button", "wait 1");
            Assert.Contains("Left/GiftShow/List/1/Received: Received", got);
            Assert.Equal(0x10001u, Tester.growGift);
            Assert.Equal(bound + 100, Tester.money[(byte)WealthType.BindDiamond]);
            Play.Do("click NewWelfarePanel/PublicUI/TopLeft/Close");
            CloseMenu();
        }

        // The cash gift packs list the stand-in's CashGiftBag tiers; buying one goes to the
        // platform, which answers unpaid, so nothing is bought.
        [Fact]
        public void CashGifts_ListedAndUnpaid()
        {
            string screen = Open(72);
            Assert.Contains("CashGiftPanel/ListPanel/List/2641/Buy: Buy for 6 USD", screen);
            Assert.Contains("CashGiftPanel/ListPanel/List/2642/title/Des: Scroll pack", screen);
            string after = Play.Do("click CashGiftPanel/ListPanel/List/2641/Buy", "wait 1");
            Assert.Contains("CashGiftPanel/ListPanel/List/2641/Des: Bought 0/1", after);
            Assert.DoesNotContain(2641u, Tester.businessTaken);
            Assert.Contains("Leave the gift packs?", Play.Do("click CashGiftPanel/Static/Close", "wait 0.5"));
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 0.5");
            Assert.Null(Play.Panel<OperationActivity.CashGiftPanel>());
            CloseMenu();
        }

        // The group buy: goods bought at the tier's price give the items and the score;
        // a score reward reached is taken once, the next waits for its score.
        [Fact]
        public void GroupBuy_BuyGoodsThenScoreReward()
        {
            const string D = "OperationActivityPanel/PanelOffset/Content/DiscountPanel(Clone)/Anchor/Offset/";
            Open(71);
            string page = Play.Do("click OperationActivityPanel/PublicUI/TogglesOffset/Toggles/GroupBuy", "wait 2");
            Assert.Contains(D.Substring(D.IndexOf("Anchor")) + "info/item/name: Exp Scroll pack", page);
            Assert.Contains("Anchor/Offset/panel/grid/1/name: Gift Pack bundle", page);
            uint diamonds = Tester.money[(byte)WealthType.Diamond];
            string bought = Play.Do("click " + D + "info/buy/btn", "wait 0.5", "click " + D + "noticePanel/ok", "wait 1");
            Assert.Contains("AwardPanel/award/panel/grid/item(Clone)/name: Exp Scroll", bought);
            Assert.Contains("Anchor/Offset/score/Value: 10", bought);
            Assert.Equal(diamonds - 80, Tester.money[(byte)WealthType.Diamond]);

            Play.Do("click AwardPanel/award/mask", "wait 0.5", "click " + D + "info/scoreBtn", "wait 0.5");
            string got = Play.Do("click " + D + "scroeAwardPanel/panel/grid/0/get", "wait 1");
            Assert.Contains("scroeAwardPanel/panel/grid/1/get/desc: Received", got);
            Assert.Contains("scroeAwardPanel/panel/grid/0/get/desc: Not reached", got);
            Assert.Equal(new[] { 1 }, Tester.groupRewards);
            Play.Do("click AwardPanel/award/mask", "wait 0.5", "click " + D + "scroeAwardPanel/close", "click OperationActivityPanel/PublicUI/TopLeft/Close");
            CloseMenu();
        }

        // A second good bought while the first one's award panel still shows: the panel
        // lists the second good's items in place of the first's.
        [Fact]
        public void GroupBuy_SecondGoodShowsItsOwnAwards()
        {
            const string D = "OperationActivityPanel/PanelOffset/Content/DiscountPanel(Clone)/Anchor/Offset/";
            const string Award = "AwardPanel/award/panel/grid/item(Clone)/name: ";
            Open(71);
            ulong score = Tester.groupScore;
            var bought = new System.Collections.Generic.Dictionary<int, int>(Tester.groupBought);
            uint diamonds = Tester.money[(byte)WealthType.Diamond];
            Play.Do("click OperationActivityPanel/PublicUI/TogglesOffset/Toggles/GroupBuy", "wait 2");
            Assert.Contains(Award + "Exp Scroll", Play.Do("click " + D + "info/buy/btn", "wait 0.5", "click " + D + "noticePanel/ok", "wait 1"));
            string second = Play.Do("click " + D + "panel/grid/1/bg", "wait 0.5", "click " + D + "info/buy/btn", "wait 0.5", "click " + D + "noticePanel/ok", "wait 1");
            Assert.Contains(Award + "Gift Pack", second);
            Assert.DoesNotContain(Award + "Exp Scroll", second);
            // The stand-in's group buy and the role's diamonds as they were, for the other tests.
            Tester.groupScore = score;
            Tester.groupBought = bought;
            Common.Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&addcoin 3 " + (diamonds - Tester.money[(byte)WealthType.Diamond]), 0ul, "");
            Assert.True(Play.Until(() => Tester.money[(byte)WealthType.Diamond] == diamonds, 5f));
            Play.Do("click AwardPanel/award/mask", "wait 0.5", "click OperationActivityPanel/PublicUI/TopLeft/Close");
            CloseMenu();
        }

        // A ranked role's ID card (its head picture downloaded) offers the report; the
        // report confirmed reaches the stand-in.
        [Fact]
        public void ReportAPlayer_FromTheInspectedCard()
        {
            const string C = "CheckOtherPanel/PanelOffset/Card/card(Clone)/Anchor/cardPanel/";
            Open(23);
            Play.Do("click RankPanel/PanelOffset/Rank/List/Grid/001_Bran/Bg", "wait 1", "click RankPanel/PanelOffset/Rank/List/Grid/001_Bran/Bg", "wait 1");
            Play.Do("click MutualPanel/Anchor/Option/CheckInfo", "wait 2");
            string card = Play.Do("click CheckOtherPanel/PublicUI/TogglesOffset/Toggles/Card_Button", "wait 3");
            Assert.Contains("Anchor/cardPanel/detail/name: Bran", card);
            Assert.Contains("Anchor/cardPanel/ReportBtn: Report", card);
            Assert.Contains("Report Bran's picture?", Play.Do("click " + C + "ReportBtn", "wait 0.5"));
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Contains(Play.host.gameServer.world.RoleByName("Bran").id, Tester.reported);
            Play.Do("click CheckOtherPanel/PublicUI/TopLeft/Close", "click RankPanel/PublicUI/TopLeft/Close", "click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<CheckOtherPanel>());
        }
    }
}
