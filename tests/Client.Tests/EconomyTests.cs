using System.Collections.Generic;
using System.Linq;
using Common;
using Goods;
using Network.Messages;
using PelnoTra;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The economy jobs from the program's start, over the stand-in servers: the mall and
    /// the mysterious shop, NPC shops and the carry-store, the market, top-up and charge rewards,
    /// lucky coins, the treasure house and the star-moon box.
    /// </summary>
    [Collection("Play")]
    public class EconomyTests
    {
        const string Confirm = "click SysTemMessagePanel/Anchor/Offset/ButtonOne";

        static int Money(RolebaseAttribute type)
        {
            return LPersistentData.props.GetBaseProp<int>(type);
        }

        static int InBag(int itemId)
        {
            return Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemId);
        }

        /// <summary>Opens a function of the main panel's function menu (the menu stays open behind its panels).</summary>
        static string Menu(int id)
        {
            Play.InWorld();
            // Other jobs' tests spend the role's diamonds: enough for these goods, less than the dear one.
            int diamonds = Money(RolebaseAttribute.Diamond);
            if (diamonds < 200)
            {
                Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&addcoin 3 " + (200 - diamonds), 0ul, "");
                Assert.True(Play.Until(() => Money(RolebaseAttribute.Diamond) >= 200, 5f));
            }
            for (int i = 0; i < 3 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            return Play.Do("click MainMenuPanel/Anchor/Offset/Grid/" + id, "wait 1");
        }

        /// <summary>Talks to the peddler on the start map (npc 3701), whose dialogue has the shop and the lucky draw.</summary>
        static string Peddler()
        {
            Play.InWorld();
            int index = Play.host.gameServer.settings["worldJobs"]["maps"]["1001"]["npcs"].AsArray().Select(n => (int)n["id"]).ToList().IndexOf(3701);
            string peddler = "tap [Root]/[SceneRoot]/[EntityContainer]/[Npc]/[Npc_" + (0x50000000UL + (ulong)index + 1) + "]";
            return Play.Do(peddler, "wait 1", peddler, "wait 3");
        }

        static void Close(UIScene panel)
        {
            if (panel != null) UIManager.Instance.CloseScene(panel);
            Play.Do("wait 0.5");
        }

        // The mall lists its two shops' goods from the mall and mysterious_shop tables; two
        // goods are bought (diamonds, then bound diamonds for the limited one, whose count falls), the
        // mysterious shop refreshes, and a good dearer than the diamonds held opens the client's ways
        // to get diamonds instead of buying.
        [Fact]
        public void MallBuysGoodsAndRefreshesTheMysteriousShop()
        {
            string shop = Menu(24);
            Assert.True(Play.Until(() => Shop.ShopManager.Instance.ShopList != null && Play.Panel<NewShopPanel>() != null), Host.Screen());
            shop = Play.Do("wait 0.5");
            Assert.Contains("List2/0/Name: Healing Potion", shop);
            Assert.Contains("List2/1/Name: Mana Potion", shop);
            const string List = "click NewShopPanel/PanelOffset/ShopPanel/List2/";
            const string Buy = "click ShopDetailPanel/Anchor/Offset/Param1/Buy/ButtonBuy";

            // A quantity of 0 typed into the number field is bought as 1, the least its buttons allow.
            int diamonds = Money(RolebaseAttribute.Diamond), potions = InBag(23011);
            Assert.Contains("Buy 1 x Healing Potion for 10 diamonds?", Play.Do(List + "0", "type ShopDetailPanel/Anchor/Offset/Param1/NumberInfo/Input 0", Buy));
            Play.Do(Confirm);
            Assert.True(Play.Until(() => Money(RolebaseAttribute.Diamond) == diamonds - 10 && InBag(23011) == potions + 1), Host.Screen());
            Assert.Contains("TopRight/Diamond/Value: " + (diamonds - 10), Host.Screen());

            Network.Messages.MallInfo limited = Shop.ShopManager.Instance.GetMallByItemID(23012);
            int left = limited.m_leftcount, bound = Money(RolebaseAttribute.BindDiamond);
            Play.Do(List + "1", Buy, Confirm);
            Assert.True(Play.Until(() => Money(RolebaseAttribute.BindDiamond) == bound - 5 && limited.m_leftcount == left - 1), Host.Screen());
            Assert.Contains("List2/1/limitCount: " + (left - 1) + "/5", Host.Screen());

            string jump = Play.Do("wait 0.5", List + "2");
            Assert.True(jump.Contains("ItemJumpPanel/Anchor/Offset/ItemName: Diamond"), jump);
            Assert.Contains("Tips/Clone(Clone)/Label: Top up", jump);
            Play.Do("click ItemJumpPanel/Anchor/Offset/CloseBtn");

            Play.Do("click NewShopPanel/PublicUI/TogglesOffset/Toggles/SecretShop", "wait 1");
            string first = Play.Do("wait 0.2").Split('\n').First(l => l.Contains("itemPanel_0/Atrribute/itemName"));
            // A member's refresh is free (the new role has the card whose perk also opens selling).
            diamonds = Money(RolebaseAttribute.Diamond);
            Play.Do("click NewShopPanel/PanelOffset/SecretShop/RefreshButton");
            Assert.True(Play.Until(() => !Host.Screen().Contains(first)), Host.Screen());
            Assert.Equal(diamonds, Money(RolebaseAttribute.Diamond));
            // The menu's mall, chosen while the mall is still up on the mysterious shop, shows the mall's page again.
            Assert.Contains("/NewShopPanel/PanelOffset/ShopPanel\n  List2/0/Name: Healing Potion", Menu(24));
            Close(Play.Panel<NewShopPanel>());
        }

        // The peddler's goods (his dialogue's shop button) and the carry-store's (what the
        // bag's shop button asks for), from the npcstore table; two goods bought in bound gold; a
        // good dearer than the role's gold is refused with the client's text.
        [Fact]
        public void NpcShopAndCarryStoreSellTheirGoods()
        {
            Assert.Contains("Btn1/Label: Shop", Peddler());
            Play.Do("click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Btn1");
            Assert.True(Play.Until(() => Play.Panel<NPCShopContainerPanel>() != null), Host.Screen());
            string shop = Play.Do("wait 1");
            Assert.Contains("Sprite/1/Name: Healing Potion", shop);
            Assert.Contains("Sprite/2/Name: Mana Potion", shop);
            const string Offset = "NPCShopContainerPanel/Anchor/Offset/NpcShopRoot/NPCShopPanel(Clone)/Anchor/Offset/";
            int gold = Money(RolebaseAttribute.BindGold) + Money(RolebaseAttribute.Gold), potions = InBag(23012);
            Assert.Contains("Buy 1 x Mana Potion for 80?", Play.Do("click " + Offset + "Package/Panel/Sprite/2", "click " + Offset + "BuyInfo/BuyButton"));
            Play.Do(Confirm);
            Assert.True(Play.Until(() => Money(RolebaseAttribute.BindGold) + Money(RolebaseAttribute.Gold) == gold - 80 && InBag(23012) == potions + 1), Host.Screen());
            int crystals = InBag(23014);
            Play.Do("click " + Offset + "Package/Panel/Sprite/4", "click " + Offset + "BuyInfo/BuyButton", Confirm);
            Assert.True(Play.Until(() => Host.Screen().Contains("Not enough resources."), 5f), Host.Screen());
            Assert.Equal(crystals, InBag(23014));
            Close(Play.Panel<NPCShopContainerPanel>());

            CarryStorePanel.Open();
            Shop.ShopManager.Instance.LookInfoItemListAtShopID("nPC_Shop_ID");
            Assert.True(Play.Until(() => Host.Screen().Contains("CommodityList/0(Clone)/Name: Iron Ore")), Host.Screen());
            int ore = InBag(23013);
            Play.Do("click CarryStorePanel/CommodityList/0(Clone)#2", "click CarryStorePanel/BuyInfo/Buy", Confirm);
            Assert.True(Play.Until(() => InBag(23013) == ore + 1), Host.Screen());
            Close(Play.Panel<CarryStorePanel>());
        }

        // The market lists other players' goods of a kind (sorted by the server on request),
        // buys one (its deal recorded), puts a good of the bag up for sale and takes it down; a
        // price of 0 gets the client's own text.
        [Fact]
        public void MarketBuysPutsUpAndTakesDown()
        {
            Menu(11);
            Assert.True(Play.Until(() => Play.Panel<Bussiness.BussyPanel>() != null), Host.Screen());
            const string Buy = "BussyPanel/PanelOffset/Buy/";
            string goods = Play.Do("click BussyPanel/PublicUI/TogglesOffset/Toggles/Buy/SubList/Materials", "click " + Buy + "SubList/List/1", "wait 1");
            Assert.Contains("BussyItem/Name: Iron Ore", goods);
            string sorted = Play.Do("click " + Buy + "Goods/Titles/Price/Sort", "wait 1");
            List<string> rows = sorted.Split('\n').Where(l => l.Contains("Goods/List/") && l.Contains("BussyItem/Name")).ToList();
            Assert.True(rows.Count >= 1, sorted);

            int diamonds = Money(RolebaseAttribute.Diamond), ore = InBag(23013);
            int row = rows.FindIndex(l => l.EndsWith("Iron Ore"));
            Play.Do("click " + Buy + "Goods/List/" + row, "click " + Buy + "Buy/BuyBtn", Confirm);
            Assert.True(Play.Until(() => Money(RolebaseAttribute.Diamond) == diamonds - 20 && InBag(23013) == ore + 1), Host.Screen());
            Assert.Contains("History/List/Clone/Type: Bought", Play.Do("click BussyPanel/PublicUI/TogglesOffset/Toggles/History", "wait 1"));

            const string Sell = "BussyPanel/PanelOffset/Sell/";
            Play.Do("click BussyPanel/PublicUI/TogglesOffset/Toggles/Sell", "wait 1", "click " + Sell + "CanSell/0", "click " + Sell + "Shelf/Shelf/Sell");
            Assert.True(Play.Until(() => Host.Screen().Contains("Please enter a price."), 5f), Host.Screen());
            Play.Do("click " + Sell + "CanSell/0", "click " + Sell + "Shelf/Shelf/Total", "click " + Sell + "NumberInput/List/3/BG",
                "click " + Sell + "NumberInput/0/BG", "click " + Sell + "NumberInput/OK/BG", "click " + Sell + "Shelf/Shelf/Sell", "wait 1");
            Assert.Contains("OnShelf/Clone/Price: 30", Host.Screen());
            Play.Do("click " + Sell + "OnShelf/Clone", "click " + Sell + "Shelf/Reshelf/UnShelf", Confirm, "wait 1");
            Assert.DoesNotContain("OnShelf/Clone/Price: 30", Host.Screen());
            Close(Play.Panel<Bussiness.BussyPanel>());
        }

        // The top-up panel lists the platform's pay list; a payment the platform answers
        // unpaid adds no diamonds; one a test has the platform answer paid adds them (and the good's
        // first-charge bonus), and the charge-reward page then lets the reached tier be claimed.
        [Fact]
        public void TopUpAddsDiamondsOnlyWhenPaid()
        {
            Menu(24);
            Assert.True(Play.Until(() => Play.Panel<NewShopPanel>() != null), Host.Screen());
            Play.Do("click NewShopPanel/PanelOffset/ShopPanel/RechargeBtn");
            Assert.True(Play.Until(() => Host.Screen().Contains("BuyBtn/Label: $4.99")), Host.Screen());
            string list = Host.Screen();
            Assert.Contains("ItemClone(Clone)/Title: 60 Diamonds", list);
            Assert.Contains("ItemClone(Clone)/Title: 300 Diamonds", list);
            const string Pay = "click RechargePanel/PanelOffset/List/Grid/ItemClone(Clone)#1/BuyBtn";

            int diamonds = Money(RolebaseAttribute.Diamond);
            Play.Do(Pay, "wait 2");
            Assert.Equal(diamonds, Money(RolebaseAttribute.Diamond));
            try
            {
                PlatformSdk.AndroidPlatformSdk.paidForTest = true;
                Play.Do(Pay);
                Assert.True(Play.Until(() => Money(RolebaseAttribute.Diamond) >= diamonds + 60), Host.Screen());
            }
            finally
            {
                PlatformSdk.AndroidPlatformSdk.paidForTest = false;
            }
            Close(Play.Panel<NewShopPanel>());
            Close(UIManager.Instance.FindUISceneByTypeName("RechargePanel"));

            Menu(30);
            Play.Do("click RechargeActivityPanel/Anchor/Activities/List/Grid/0/Bg", "wait 1");
            const string Tier = "RechargeActivityPanel/Anchor/Pages/CumulativeCharge/Rewards/List/Grid/0/";
            int potions = InBag(23011);
            if (Host.Screen().Contains(Tier + "Get/Text: Claim"))
            {
                Play.Do("click " + Tier + "Get");
                Assert.True(Play.Until(() => InBag(23011) == potions + 5), Host.Screen());
            }
            Assert.DoesNotContain(Tier + "Get/Text", Play.Do("wait 0.5"));
            Close(Play.Panel<RechargeActivityPanel>());
        }

        // Lucky coins (the peddler's lucky draw) draw the Lottery table's prizes until none
        // is left, then the client's text; the treasure house's free draw shows its prize and a
        // draw dearer than the diamonds held gets the client's text; a star-moon box bought in the
        // mall opens with its key.
        [Fact]
        public void LotteriesDrawAndRefuseWithoutTheCost()
        {
            Assert.Contains("Btn2/Label: Lucky draw", Peddler());
            Play.Do("click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Btn2");
            Assert.True(Play.Until(() => Play.Panel<LuckyCoinPanel>() != null), Host.Screen());
            Play.Do("wait 0.5");
            const string Draw = "click LuckyCoinPanel/Anchor/Offset/Btn/GoButton";
            for (int i = 0; i < 3 && LuckyCoinLogic.Instance.luckyCoinNum > 0; i++)
            {
                int coins = LuckyCoinLogic.Instance.luckyCoinNum;
                Play.Do(Draw);
                Assert.True(Play.Until(() => LuckyCoinLogic.Instance.luckyCoinNum == coins - 1), Host.Screen());
                Play.Do("wait 14");
            }
            Play.Do(Draw);
            Assert.True(Play.Until(() => Host.Screen().Contains("You have no lucky coins."), 12f), Host.Screen());
            Play.Do("click LuckyCoinPanel/Anchor/Offset/Btn/CloseButton");
            Close(Play.Panel<LuckyCoinPanel>());

            Menu(53);
            const string Machines = "TreasurehousePanel/PanelOffset/Offset/InnerPanelBg/";
            Assert.True(Play.Until(() => Host.Screen().Contains("Preview_0/free: Free 1/1")), Host.Screen());
            Play.Do("click " + Machines + "Preview_0/btnOnceTime/Bg");
            Assert.True(Play.Until(() => Host.Screen().Contains("TreasurehouseRewardPanel/Anchor/Offset/List/0/Name:"), 10f), Host.Screen());
            Play.Do("click TreasurehouseRewardPanel/Anchor/Offset/CloseBtn", "click " + Machines + "Preview_1/btnTen/Bg");
            Assert.True(Play.Until(() => Host.Screen().Contains("Not enough diamonds to draw."), 5f), Host.Screen());
            Close(Play.Panel<TreasurehousePanel>());

            Menu(24);
            const string List = "click NewShopPanel/PanelOffset/ShopPanel/List/";
            const string Buy = "click ShopDetailPanel/Anchor/Offset/Param1/Buy/ButtonBuy";
            int boxes = InBag(23000);
            Play.Do("click NewShopPanel/PanelOffset/ShopPanel/Option/2", List + "2", Buy, Confirm, "wait 1", List + "3", Buy, Confirm);
            Assert.True(Play.Until(() => InBag(23000) == boxes + 1 && InBag(23001) > 0), Host.Screen());
            Close(Play.Panel<NewShopPanel>());
            SecretboxPanel.Open(Singleton<BackpackInfoManager>.Instance.GetGoodsByID(ContainerType.Item_Location_Bag, 23000));
            Play.Do("click SecretboxPanel/rightBottom/btnGrid/openOnce", Confirm);
            Assert.True(Play.Until(() => InBag(23000) == boxes), Host.Screen());
            Play.Do("click SecretboxPanel/rightBottom/btnGrid/showRewardBtn");
            Assert.Contains("RewardShow_0/Label: Grand prizes", Host.Screen());
            Close(Play.Panel<SecretboxShowRewardPanel>());
            Close(Play.Panel<SecretboxPanel>());
        }

        // The rule top-up rests on: the game server adds diamonds only for an order the platform
        // reports paid, so a recharge request with a bill the platform never paid changes nothing.
        [Fact]
        public void RechargeWithoutAPaidOrderAddsNothing()
        {
            Play.InWorld();
            int diamonds = Money(RolebaseAttribute.Diamond);
            Network.Networker.Instance.SendMessage(new U2GS_RequestRecharge { m_selrifenCilentID = "local-client", m_selrifenOrderID = "local-999", m_selrifenAccessToken = "", m_extArgs = "" });
            Play.Do("wait 1.5");
            Assert.Equal(diamonds, Money(RolebaseAttribute.Diamond));
        }

        // The rule the mall's limited goods rest on: a purchase past the good's limit is refused and
        // takes no money.
        [Fact]
        public void LimitedGoodIsNotSoldPastItsLimit()
        {
            Play.InWorld();
            int bound = Money(RolebaseAttribute.BindDiamond), diamonds = Money(RolebaseAttribute.Diamond);
            Network.Networker.Instance.SendMessage(new U2GS_ItemBuyRequest { m_db_id = 23012, m_itemid = 23012, m_itemnum = 6, m_moneytype = 6 });
            Play.Do("wait 1.5");
            Assert.Equal(bound, Money(RolebaseAttribute.BindDiamond));
            Assert.Equal(diamonds, Money(RolebaseAttribute.Diamond));
        }
    }
}
