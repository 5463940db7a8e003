using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Character growth, part one, what was left of exchange and crafting and of the god
    /// weapon, from the program's start over the stand-in servers: the crafting panel's Runes
    /// page, the crystal merchant's exchange, the weapon materials copy.
    /// </summary>
    [Collection("Play")]
    public class GrowthOneMoreTests
    {
        static GameServer.Role Me
        {
            get
            {
                ulong id = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                return Play.host.gameServer.Players.First(s => s.role.id == id).role;
            }
        }

        static void Has(string screen, string text)
        {
            Assert.True(screen.Contains(text), "no \"" + text + "\" in:\n" + screen);
        }

        // The rune function of the function menu opens the crafting panel on its
        // Runes page; the rune stones' group unfolds to the two recipes, and a recipe shows what it
        // needs from the bag. (MakeRunesPanel has no make action of its own.)
        [Fact]
        public void TheRunesPageListsTheRuneRecipes()
        {
            Play.InWorld();
            const string runes = "CompoundPanel/PanelOffset/Content/Runes/ItemList/Panel/List/";
            bool shown = Play.Panel<MainMenuPanel>() != null;
            for (int i = 0; i < 3 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            string page = Play.Do("click MainMenuPanel/Anchor/Offset/Grid/45", "wait 1");
            if (Play.Panel<MainMenuPanel>() != null && !shown) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 0.5");
            Has(page, "CompoundPanel/PanelOffset/Content/Runes\n  ItemList/Panel/List/p_5/Name: Rune stones");
            page = Play.Do("click " + runes + "p_5", "wait 0.5", "click " + runes + "1852", "wait 0.5");
            Has(page, "List/1852/Name: Frost Rune Stone");
            Has(page, "Detail/NeedMaterial/0/Item(Clone)/Num: 0/[ff0000]5[-]");
            Play.Do("click CompoundPanel/PublicUI/TopLeft/Close");
        }

        const string ExchangePage = "NewShopPanel/PanelOffset/ResExchangePanel/";

        /// <summary>The path of the crystal merchant (NPC 1851) in the start map.</summary>
        static string CrystalMerchant()
        {
            int index = Play.host.gameServer.settings["worldJobs"]["maps"]["1001"]["npcs"].AsArray().Select(n => (int)n["id"]).ToList().IndexOf(1851);
            return "[Root]/[SceneRoot]/[EntityContainer]/[Npc]/[Npc_" + (0x50000000UL + (ulong)index + 1) + "]";
        }

        // Resource exchange: the crystal merchant's talk offers the magic crystal exchange, the
        // shop's exchange page lists the merchant's goods; a Strengthen Stone is exchanged for ten
        // diamonds after the client's confirmation; the Hero Elixir's five Refine Essences are more
        // than the role has, and the client's text says there is no way to get them here.
        [Fact]
        public void TheCrystalMerchantExchangesAResource()
        {
            Play.InWorld();
            string merchant = CrystalMerchant();
            Has(Play.Do("tap " + merchant, "wait 1", "tap " + merchant, "wait 2"), "Btn1/Label: Magic crystal exchange");
            string shop = Play.Do("click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Btn1", "wait 2");
            Has(shop, "Package/Panel/Sprite(Clone)/18011/Name: Strengthen Stone");
            Has(shop, "Package/Panel/Sprite(Clone)/18002/Name: Hero Elixir");
            int stones = Me.goods.Where(g => g.itemId == 18011).Sum(g => g.count);
            uint diamonds = Me.money[2];
            Has(Play.Do("click " + ExchangePage + "BuyInfo/BuyButton", "wait 1"), "Exchange 1 x Strengthen Stone for [99ff00]Diamond * 10[-]");
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Equal(stones + 1, Me.goods.Where(g => g.itemId == 18011).Sum(g => g.count));
            Assert.Equal(diamonds - 10, Me.money[2]);
            Has(Host.Screen(), "BuyInfo/Remain/RemainNum: 4");
            int elixirs = Me.goods.Where(g => g.itemId == 18002).Sum(g => g.count);
            Has(Play.Do("click " + ExchangePage + "Package/Panel/Sprite(Clone)/18002", "wait 0.5", "click " + ExchangePage + "BuyInfo/BuyButton", "wait 1"), "There is no way to get this here.");
            Assert.Equal(elixirs, Me.goods.Where(g => g.itemId == 18002).Sum(g => g.count));
            Play.Do("click NewShopPanel/PublicUI/TopLeft/Close", "wait 0.5");
        }

        // Resource exchange: a negative count typed into the exchange's quantity field is not
        // offered for confirmation, so nothing is exchanged.
        [Fact]
        public void TheCrystalMerchantTakesNoNegativeCount()
        {
            Play.InWorld();
            string merchant = CrystalMerchant();
            Play.Do("tap " + merchant, "wait 1", "tap " + merchant, "wait 2", "click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Btn1", "wait 2");
            string typed = Play.Do("type " + ExchangePage + "BuyInfo/Input -3", "click " + ExchangePage + "BuyInfo/BuyButton", "wait 1");
            Assert.DoesNotContain("Exchange -3 x", typed);
            Play.Do("click NewShopPanel/PublicUI/TopLeft/Close", "wait 0.5");
        }

        // The god weapon's materials: the god weapon page tells where its shards come from: an inactive
        // weapon's material names the weapon materials copy, a level short of shards jumps ("Ways to
        // get": Daily) to the daily list. Its weapon materials copy takes the role into the spirit
        // area; WeaponMaterialPanel counts down to the wave, and at its end shows the cleared area
        // with its rewards (two God Weapon Shards and an Iron Ingot, given to the bag); its leave
        // button takes the role back.
        [Fact]
        public void TheWeaponMaterialsCopyShowsItsRewards()
        {
            Play.InWorld();
            const string grid = "DailyPanel/PanelOffset/daily/DailyList(Clone)/dailys/grid/";
            int shards = Me.goods.Where(g => g.itemId == 18041).Sum(g => g.count);
            bool shown = Play.Panel<MainMenuPanel>() != null;
            for (int i = 0; i < 3 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            string weapon = Play.Do("click MainMenuPanel/Anchor/Offset/Grid/34", "wait 1");
            if (Play.Panel<MainMenuPanel>() != null && !shown) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 0.5");
            ushort level;
            string daily;
            if (Me.weaponLevels.TryGetValue(1, out level) && level >= 2)
            {
                // The level's fifty shards are short (the god weapon test raised it to 2).
                string jump = Play.Do("click WeaponImprovePanel/Anchor/Offset/Content/BaseInfo/LvUp/Buttons/WeaponImpro", "wait 1");
                Has(jump, "ItemJumpPanel/Anchor/Offset/Tips/Clone(Clone)/Label: Daily");
                daily = Play.Do("click ItemJumpPanel/Anchor/Offset/Tips/Clone(Clone)", "wait 1");
            }
            else
            {
                Has(weapon, "BaseDesc/Material/bag/Name: Won in the weapon materials copy (daily list).");
                daily = Play.Do("click MainPanel/TopRight/PlayMethod", "wait 1");
            }
            if (Play.Panel<WeaponImprovePanel>() != null) Play.Do("click WeaponImprovePanel/Anchor/Offset/CloseButton");
            Match row = Regex.Match(daily, @"dailys/grid/(\d+)/name: Weapon materials");
            Assert.True(row.Success, daily);
            Play.Do("click " + grid + row.Groups[1].Value + "/btn", "wait 1");
            Assert.Equal(9902u, Me.mapId);
            Assert.NotNull(Play.Panel<WeaponMaterialPanel>());
            Assert.True(Play.Until(() => Host.Screen().Contains("WeaponMaterialPanel/Anchor/result/tittle: The spirit area is cleared!"), 15f), Host.Screen());
            Has(Host.Screen(), "result/awardPanel/grid/itemTmp(Clone)/Num: 2");
            Assert.Equal(shards + 2, Me.goods.Where(g => g.itemId == 18041).Sum(g => g.count));
            Play.Do("click WeaponMaterialPanel/Anchor/result/btn");
            Assert.True(Play.Until(() => Me.mapId == 1001 && WorldState.activeScene != null && WorldState.activeScene.mapId == 1001, 10f));
            Play.Do("wait 1");
        }
    }
}
