using System;
using System.Linq;
using Common;
using Database;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The rest of character growth, part two, from the program's start, over the stand-in servers:
    /// fishing at the start map's fishing spot and the worn title above the name.
    /// </summary>
    [Collection("Play")]
    public class GrowthTwoMoreTests
    {
        static GameServer.Role Role
        {
            get { return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.id == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID)); }
        }

        static readonly Type[] s_Panels =
        {
            typeof(LifeSkillPanel), typeof(LifeSkillBuyPanel), typeof(LifeSkillBuySpiritPanel), typeof(LifeSkillGetPanel), typeof(LifeSkillResultPanel),
            typeof(AchievementPanel), typeof(MainMenuPanel), typeof(MessageBoxPanel),
        };

        /// <summary>In the world with none of these panels open, then a function of the menu (its mainMenu id), then the commands.</summary>
        static string Function(int menuId, params string[] then)
        {
            Play.InWorld();
            foreach (UIScene scene in UnityEngine.Object.FindObjectsOfType<UIScene>())
                if (Array.IndexOf(s_Panels, scene.GetType()) >= 0 && !scene.hasClosed)
                    UIManager.Instance.CloseScene(scene, false);
            Play.Do("wait 0.5");
            for (int i = 0; i < 3 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            return Play.Do(new[] { "click MainMenuPanel/Anchor/Offset/Grid/" + menuId, "wait 1" }.Concat(then).ToArray());
        }

        // Life-skill gathering: the fishing page's Go walks the role to the spot the map places (its
        // MapInfo stub, the stand-in's NPC) and the life-skill button shows; a use there
        // (U2GS_UseLifeSkill) puts the skill's buff on, the role fishes (LifeSkillGetPanel) and each
        // round's catch (U2GS_GiveReward) enters the bag; finishing (U2GS_FinishLifeSkill) ends it
        // and LifeSkillResultPanel lists the catch.
        [Fact]
        public void FishingAtTheSpotCatchesFish()
        {
            Function(65);
            if (Role.lifeSkillCounts[1][2] - Role.lifeSkillCounts[1][0] < 2)
                Play.Do("click LifeSkillPanel/PanelOffset/Pages/Fishing/Buy", "wait 1", "click LifeSkillBuyPanel/Offset/List/0/Buy", "wait 1");
            if (Role.spirit < 10)
                Play.Do("click LifeSkillPanel/PublicUI/TopRight/Spirit/Add", "wait 1", "click LifeSkillBuySpiritPanel/Anchor/Offset/OK", "wait 1");
            UnityEngine.GameObject button = Play.Panel<MainPanel>().rootTransform.Find("Bottom/BottomNode/LifeSkill").gameObject;
            Play.Do("click LifeSkillPanel/PanelOffset/Pages/Fishing/Go");
            Assert.True(Play.Until(() => button.activeSelf, 20f), Host.Screen());

            int fish = GameServer.Handlers.GrowthTwoJobs.Count(Role, 19301);
            string fishing = Play.Do("click MainPanel/Bottom/BottomNode/LifeSkill", "wait 1");
            Assert.Contains("LifeSkillGetPanel/Anchor/Offset/Title: Fishing", fishing);
            Assert.NotEqual(0UL, Role.gatheringBuff);
            Assert.True(Play.Until(() => GameServer.Handlers.GrowthTwoJobs.Count(Role, 19301) >= fish + 2, 10f), Host.Screen());

            string result = Play.Do("click MainPanel/Bottom/BottomNode/LifeSkill", "wait 1");
            Assert.Contains("LifeSkillResultPanel/Anchor/Offset/List/0/Name: Fish", result);
            Assert.Equal(0UL, Role.gatheringBuff);
            Assert.True(Play.Until(() => Play.Panel<LifeSkillGetPanel>() == null, 5f), Host.Screen());
            Play.Do("click LifeSkillResultPanel/Anchor/Offset/ButtonClose", "wait 0.5");
        }

        // The title over the name: a word title worn on the title page (U2GS_ChangeTitleState
        // as the panel closes) shows above the role's name in the HUD.
        [Fact]
        public void TheWornTitleShowsAboveTheName()
        {
            Function(29, "click AchievementPanel/PublicUI/TogglesOffset/Toggles/NicknameTog", "wait 1");
            if (!Role.titleSlots.Contains(2))
                Play.Do("click AchievementPanel/PanelOffset/Anchor/Offset/NicknamePanel/Word/List/Grid/2", "wait 1");
            Play.Do("click AchievementPanel/PublicUI/TopLeft/Close", "wait 1");
            Assert.Contains(2, Role.titleSlots);
            Assert.True(Play.Until(() => Host.Screen().Contains("/Title(Clone)/string: Goddess Friend"), 5f), Host.Screen());
        }
    }
}
