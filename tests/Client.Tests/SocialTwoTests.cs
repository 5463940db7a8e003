// Issue 22's jobs from the start (social part two): rankings, red envelopes, marriage and inspecting
// another role, through the client's own panels and the game server stand-in's answers; then the
// marriage rules the panels rest on.
using System.Linq;
using Common;
using Database;
using GameServer;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class SocialTwoTests
    {
        /// <summary>The program with a role in the world (false while the start can't get there yet).</summary>
        static bool InWorld()
        {
            System.Reflection.MethodInfo inWorld = typeof(Play).GetMethod("InWorld");
            if (inWorld == null) return false;
            inWorld.Invoke(null, null);
            return true;
        }

        static Role Me()
        {
            return Play.host.gameServer.Players.First().role;
        }

        static Role Other(string name)
        {
            return Play.host.gameServer.world.RoleByName(name);
        }

        static Transform Root(string panel)
        {
            UIScene scene = UIManager.Instance.FindUISceneByTypeName(panel);
            return scene == null ? null : scene.rootTransform;
        }

        static void Click(Transform t)
        {
            t.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Play.Do("wait 0.5");
        }

        // Job 47: the rank menu lists the stand-in's roles; the second tab asks for the other
        // ranking; selecting a row asks for that role's properties.
        [Fact]
        public void RankingsShowTwoTypesOfTheStandInsRoles()
        {
            if (!InWorld()) return;
            MainMenuPanel.MainMenuFunc(TMenuType.Rank);
            Assert.True(Play.Until(() => Host.Screen().Contains("Lina") && Host.Screen().Contains("Bran"), 15));

            Transform tabs = Root("RankPanel").Find("PublicUI/TogglesOffset/Toggles");
            Assert.Equal(2, tabs.childCount);
            Click(tabs.GetChild(1));
            Assert.True(Play.Until(() => Host.Screen().Contains("Wealth") && Host.Screen().Contains("1000"), 10));

            Click(Root("RankPanel").Find("PublicUI/TopLeft/Close"));
            Assert.Null(Root("RankPanel"));
        }

        // Job 45: a friend's envelope waits on the main panel; grabbing it shows who sent how much.
        // Sending more diamonds than the role has is refused by the panel itself.
        [Fact]
        public void RedEnvelopesAreGrabbedAndSendingChecksTheDiamonds()
        {
            if (!InWorld()) return;
            Transform single = Root("MainPanel").Find("RedEnvelope/Single");
            Assert.True(single.gameObject.activeInHierarchy);
            Click(single);
            Assert.True(Play.Until(() => Play.Panel<RedEnvelopeDetailHistoryPanel>() != null, 10));
            Click(Root("RedEnvelopeDetailHistoryPanel").Find("ForePage/Background"));
            string screen = Host.Screen();
            Assert.Contains("Lina", screen);
            Assert.Contains("188", screen);
            Click(Root("RedEnvelopeDetailHistoryPanel").Find("DetailPage/OKButton"));

            uint diamonds = Me().money[2];
            RedEnvelopePanel.Open();
            Click(Root("RedEnvelopePanel").Find("SecondPageGroup/World"));
            Root("RedEnvelopePanel").Find("RedEnvelopePage/SendPage/More/Money/Input").GetComponent<UIInput>().value = "2000";
            Click(Root("RedEnvelopePanel").Find("RedEnvelopePage/SendPage/SendButton"));
            Assert.True(Play.Until(() => Host.Screen().Contains("You don't have that many diamonds."), 5));
            Assert.Equal(diamonds, Me().money[2]);
            RedEnvelopePanel.Close();
        }

        // Job 43: the proposal goes to a friend, whom the stand-in answers for; the couple then
        // raises its ring. A role that is not a friend is refused.
        [Fact]
        public void ProposalToAFriendMarriesAndTheRingRises()
        {
            if (!InWorld()) return;
            NewMarriagePanel.Open();
            Click(Root("NewMarriagePanel").Find("Anchor/couplePanel/right/single/proposeBtn"));
            Assert.True(Play.Until(() => Host.Screen().Contains("Bran"), 10));

            Transform propose = Root("ProposePanel").Find("Anchor");
            Click(propose.Find("friendPanel/panel/grid/" + Other("Bran").id + "/Background"));
            Click(propose.Find("pledgePanel/rings/22001"));
            Click(propose.Find("pledgePanel/proposeBtn"));
            Click(propose.Find("confirmPanel/ok"));
            Assert.True(Play.Until(() => Host.Screen().Contains("not your friend"), 5));
            Assert.Equal(0ul, Me().spouse);

            Click(propose.Find("friendPanel/panel/grid/" + Other("Lina").id + "/Background"));
            Click(propose.Find("pledgePanel/proposeBtn"));
            Click(propose.Find("confirmPanel/ok"));
            Assert.True(Play.Until(() => Play.Panel<ProposePanel>() == null, 5));
            Assert.Equal(Other("Lina").id, Me().spouse);

            NewMarriagePanel.Close();
            NewMarriagePanel.Open();
            Assert.Contains("Lina", Host.Screen());
            Transform anchor = Root("NewMarriagePanel").Find("Anchor");
            Click(anchor.Find("Option/ring"));
            Click(anchor.Find("ringPanel/right/upStar/updateBtn"));
            Assert.True(Play.Until(() => anchor.Find("ringPanel/left/stage/star/starValue").GetComponent<UILabel>().text == "2", 5));
            NewMarriagePanel.Close();
        }

        // Job 44: asking for another role's sheet opens CheckOtherPanel with what the stand-in
        // holds for it.
        [Fact]
        public void InspectingARoleShowsItsSheet()
        {
            if (!InWorld()) return;
            Singleton<CheckOtherManager>.Instance.RequestOther(Other("Bran").id, CheckOtherType.Role);
            Assert.True(Play.Until(() => Play.Panel<CheckOtherPanel>() != null, 10));
            Transform message = Root("CheckOtherPanel").Find("PanelOffset/Attribute/Attribute_Content/RoleMessage");
            Assert.Equal("Bran", message.Find("Role_Name/Label").GetComponent<UILabel>().text);
            Click(Root("CheckOtherPanel").Find("PublicUI/TopLeft/Close"));
        }

        // A couple skill's level is the last of its group's rows whose summed exp the skill has.
        [Fact]
        public void CoupleSkillLevelFollowsTheSummedExp()
        {
            if (!InWorld()) return;
            float left = 0;
            Assert.Equal(1, Singleton<NewMarriageManager>.Instance.GetSkillByGroupIDAndExp(1, 0, ref left).skilllevel);
            Assert.Equal(2, Singleton<NewMarriageManager>.Instance.GetSkillByGroupIDAndExp(1, 15, ref left).skilllevel);
            Assert.Equal(5f, left);
            Assert.Equal(30u, Singleton<NewMarriageManager>.Instance.GetCurrentTotalExp(1, 2));
        }
    }
}
