// Issue 20's jobs from the start: companions and home (mounts and pets, the home, the wardrobe),
// each opened from the main panel's function menu and run against the game server stand-in.
using Closet.UI;
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class CompanionsTests
    {
        static string Open(int menu)
        {
            Play.InWorld();
            return Play.Do("click MainPanel/BottomLeft/System", "click MainMenuPanel/Anchor/Offset/Grid/" + menu, "wait 2");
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
            Assert.Contains("AnchorCenter/LevelUp/Label: Score 10/10", screen);
            Assert.Contains("Btn/Undress/Label: Take off", screen);
            Assert.Equal(bound - 100, role.money[1]);
            // The second fashion needs a token the bag lacks: the cost shows 0 of 1 and nothing is bought.
            screen = Play.Do("click ClosetPanel/PanelOffset/AnchorRight/Panel/ItemGrid/Item(Clone)#2/Btn",
                "click ClosetPanel/PanelOffset/AnchorRight/TimeLimit/Grid/Item(Clone)#1", "click ClosetPanel/PanelOffset/AnchorRight/UnLock", "wait 1");
            Assert.Contains("Consume/List/tmp/num: 0/[ff0000]1[-]", screen);
            Assert.False(role.fashions.ContainsKey(9002));
            screen = Play.Do("click ClosetPanel/PanelOffset/AnchorCenter/LevelUp", "click ClosetPanel/PanelOffset/LevelUp/levelup", "wait 1");
            Assert.Contains("LevelUp/level: 1", screen);
            Play.Do("click ClosetPanel/PanelOffset/LevelUp/close", "click ClosetPanel/PanelOffset/Back/Close", "click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<ClosetPanel>());
        }
    }
}
