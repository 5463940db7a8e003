using System.Linq;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Character growth, part one, what was left of job 20 (issue 18), from the program's start over
    /// the stand-in servers: the crafting panel's Runes page and the crystal merchant's exchange.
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

        // Job 20 (runes): the rune function of the function menu opens the crafting panel on its
        // Runes page; the rune stones' group unfolds to the two recipes, and a recipe shows what it
        // needs from the bag. (MakeRunesPanel has no make action of its own.)
        [Fact]
        public void TheRunesPageListsTheRuneRecipes()
        {
            Play.InWorld();
            const string runes = "CompoundPanel/PanelOffset/Content/Runes/ItemList/Panel/List/";
            MainPanel main = Play.Panel<MainPanel>();
            bool shown = main.m_isShowSystem;
            if (!shown) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 1");
            string page = Play.Do("click MainMenuPanel/Anchor/Offset/Grid/45", "wait 1");
            if (main.m_isShowSystem && !shown) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System", "wait 0.5");
            Has(page, "CompoundPanel/PanelOffset/Content/Runes\n  ItemList/Panel/List/p_5/Name: Rune stones");
            page = Play.Do("click " + runes + "p_5", "wait 0.5", "click " + runes + "1852", "wait 0.5");
            Has(page, "List/1852/Name: Frost Rune Stone");
            Has(page, "Detail/NeedMaterial/0/Item(Clone)/Num: 0/[ff0000]5[-]");
            Play.Do("click CompoundPanel/PublicUI/TopLeft/Close");
        }
    }
}
