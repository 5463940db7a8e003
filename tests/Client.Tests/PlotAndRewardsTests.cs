using System.Linq;
using Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The rest of the NPC talks and tasks from the program's start: the guild loop task's one-key
    /// raise hands the tasks in and GetRewardPanel shows the rewards of the role's level.
    /// </summary>
    [Collection("Play")]
    public class PlotAndRewardsTests
    {
        // The guild page's "All five stars" button (after the client's box with its
        // cost) hands the loop task in at the stand-in; the one-key hand-in sync opens
        // GetRewardPanel with the Dailytask row of the role's level: diamonds, bound diamonds and
        // the iron ore.
        [Fact]
        public void OneKeyHandInShowsTheRewardPanel()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.Players.First().role;
            Database.CfgDailytask row = Database.CfgDailytask.Get(role.level);
            Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            if (Play.Panel<MainMenuPanel>() == null) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/15", "wait 2");
            try
            {
                if (Play.Do("click MyGuildPanel/BtnGH", "wait 1").Contains("InformationText/Text: Take on"))
                    Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 2");
                Assert.Contains("InformationText/Text: Raise all guild tasks to five stars for 200 diamonds and hand them in?",
                    Play.Do("click TaskPanel/PanelOffset/Switch/Guild/RightBottom/TaskContent/OneKeylevelUpBtn", "wait 1"));
                string shown = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
                Assert.True(role.loopTaskDone);
                Assert.Contains("GetRewardPanel/Anchor/Offset/Reward/tfRewards/Item_0(Clone)/Num: " + row.reward_money[0][1], shown);
                Assert.Contains("GetRewardPanel/Anchor/Offset/Reward/tfRewards/Item_0(Clone)/Num: " + row.reward_money[1][1], shown);
                Assert.Contains("GetRewardPanel/Anchor/Offset/Reward/itemRewards/Item(Clone)/Num: " + row.reward_item1[0][1], shown);
            }
            finally
            {
                if (Play.Panel<GetRewardPanel>() != null) UIManager.Instance.CloseScene(Play.Panel<GetRewardPanel>());
                if (Play.Panel("TaskPanel") != null) UIManager.Instance.CloseScene(Play.Panel("TaskPanel"));
                if (Play.Panel("MyGuildPanel") != null) UIManager.Instance.CloseScene(Play.Panel("MyGuildPanel"));
                // The day's loop starts over, as the guild task tests expect it.
                role.loopTask = 0;
                role.loopTaskDone = false;
            }
        }

        // A second hand-in while GetRewardPanel still shows (it closes itself after 6 s)
        // fills the same panel again: its reward rows replace the earlier ones, not add to them.
        [Fact]
        public void ASecondHandInReplacesTheShownRewards()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.Players.First().role;
            Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            if (Play.Panel<MainMenuPanel>() == null) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/15", "wait 2");
            try
            {
                string first = "", second = "";
                for (int round = 0; round < 2; round++)
                {
                    if (Play.Do("click MyGuildPanel/BtnGH", "wait 0.5").Contains("InformationText/Text: Take on"))
                        Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 0.5");
                    Play.Do("click TaskPanel/PanelOffset/Switch/Guild/RightBottom/TaskContent/OneKeylevelUpBtn", "wait 0.5");
                    second = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 0.5");
                    if (round == 0) first = second;
                }
                Assert.True(role.loopTaskDone);
                Assert.NotNull(Play.Panel<GetRewardPanel>());
                int shown = first.Split('\n').Count(l => l.Contains("GetRewardPanel/Anchor/Offset/Reward/"));
                Assert.True(shown > 0, first);
                Assert.Equal(shown, second.Split('\n').Count(l => l.Contains("GetRewardPanel/Anchor/Offset/Reward/")));
            }
            finally
            {
                if (Play.Panel<GetRewardPanel>() != null) UIManager.Instance.CloseScene(Play.Panel<GetRewardPanel>());
                if (Play.Panel("TaskPanel") != null) UIManager.Instance.CloseScene(Play.Panel("TaskPanel"));
                if (Play.Panel("MyGuildPanel") != null) UIManager.Instance.CloseScene(Play.Panel("MyGuildPanel"));
                role.loopTask = 0;
                role.loopTaskDone = false;
            }
        }
    }
}
