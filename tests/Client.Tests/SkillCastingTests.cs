using Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Issue 17, job 8's skill casting from the program's start, over the stand-in servers: the
    /// main panel's skill buttons cast at the targeted wolf, the game server answers with the hits
    /// of the skill rows and the HUD shows them; a skill still cooling down is refused.
    /// </summary>
    [Collection("Play")]
    public class SkillCastingTests
    {
        const string Skills = "MainPanel/BottomRight/SkillOffset/AllSkill/";

        // Job 8: with the wolf targeted, Slash (slot 1) hits it for 12 and Whirlwind (slot 2) for
        // 18, the HUD shows both figures; Slash pressed again within its 3 s is refused with the
        // client's text. A step on the pad ends the fight (the role keeps attacking its target).
        [Fact]
        public void SkillButtonsHitTheWolfAndACoolingSkillIsRefused()
        {
            Play.InWorld();
            string wolf = "[Root]/[SceneRoot]/[EntityContainer]/[Monster]/[Monster_" + (0x40000000UL + 1) + "]";
            Assert.True(Play.Until(() => Host.Find(wolf) != null && Host.Find(Skills + "Skill_1/Button").activeSelf, 10f), Host.Screen());
            Play.Do("wait 1", "tap " + wolf, "wait 1");

            Assert.Contains("HUDPanel/RemovableShow/Combat(Clone): 12", Play.Do("press " + Skills + "Skill_0/Button", "wait 0.3"));
            Assert.Contains("The skill is still cooling down.", Play.Do("press " + Skills + "Skill_0/Button"));
            Assert.Contains("HUDPanel/RemovableShow/Combat(Clone): 18", Play.Do("press " + Skills + "Skill_1/Button", "wait 0.3"));

            Play.Do("drag 100 100 100 110 0.2", "wait 1");
            Assert.Null(PelnoTra.LPersistentData.backboard.attackTarget);
            PelnoTra.LocalPlayer me = PelnoTra.LPersistentData.localPlayer;
            Assert.True(Play.Until(() => !me.skills.IsSkillInCD(18201) && !me.skills.IsSkillInCD(18202), 5f));
        }
    }
}
