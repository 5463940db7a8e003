using System.Linq;
using Common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Skill casting from the program's start, over the stand-in servers: the
    /// main panel's skill buttons cast at the targeted wolf, the game server answers with the hits
    /// of the skill rows and the HUD shows them; a skill still cooling down is refused.
    /// </summary>
    [Collection("Play")]
    public class SkillCastingTests
    {
        const string Skills = "MainPanel/BottomRight/SkillOffset/AllSkill/";

        /// <summary>The main panel's button of the skill (the slot the stand-in or the skill page put it in).</summary>
        static string Button(uint skill)
        {
            for (int i = 0; i < 4; i++)
                if (UICustomDataHolder.Get(Host.Find(Skills + "Skill_" + i + "/Button")).data as string == skill.ToString()) return Skills + "Skill_" + i + "/Button";
            return null;
        }

        /// <summary>Whirlwind into slot 2 (0) or out of it (1), the request the skill page sends.</summary>
        static void Slot(uint change)
        {
            Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_ChangeSkillSlotRequest
            {
                m_changeType = change, m_skillType = (sbyte)SkillType.Active,
                m_changeSkillInfo = new Network.Messages.SkillSlotInfo { m_index = 2, m_skillID = 18202 },
            });
        }

        // With the wolf targeted, Slash (slot 1) hits it for 12 and Whirlwind (slot 2) for
        // 18, the HUD shows both figures; Slash pressed again within its 3 s is refused with the
        // client's text. A step on the pad ends the fight (the role keeps attacking its target).
        [Fact]
        public void SkillButtonsHitTheWolfAndACoolingSkillIsRefused()
        {
            Play.InWorld();
            string wolf = "[Root]/[SceneRoot]/[EntityContainer]/[Monster]/[Monster_" + (0x40000000UL + 1) + "]";
            GameServer.Role role = Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
            // Whirlwind to slot 2 as the skill page puts it (unless its job did already; taken out at the end).
            bool equip = !role.skillSlots.ContainsKey(2);
            if (equip) Slot(0);
            Assert.True(Play.Until(() => Host.Find(wolf) != null && Button(18201) != null && Button(18202) != null, 10f), Host.Screen());
            // Selected (a tap on the selected wolf would attack it with the slots' skills).
            PelnoTra.PlayerBT.Blackboard board = PelnoTra.LPersistentData.backboard;
            if (board.selectedEntity == null || board.selectedEntity.code != 0x40000001UL) Play.Do("wait 1", "tap " + wolf, "wait 1");

            Play.Do("press " + Button(18201));
            Assert.True(Play.Until(() => Host.Screen().Contains("HUDPanel/RemovableShow/Combat(Clone): 12"), 3f), Host.Screen());
            Assert.Contains("The skill is still cooling down.", Play.Do("press " + Button(18201)));
            Play.Do("press " + Button(18202));
            Assert.True(Play.Until(() => Host.Screen().Contains("HUDPanel/RemovableShow/Combat(Clone): 18"), 3f), Host.Screen());

            Play.Do("drag 100 100 100 110 0.2", "wait 1");
            Assert.Null(board.attackTarget);
            PelnoTra.LocalPlayer me = PelnoTra.LPersistentData.localPlayer;
            Assert.True(Play.Until(() => !me.skills.IsSkillInCD(18201) && !me.skills.IsSkillInCD(18202), 5f));
            if (equip) Slot(1);
            Assert.True(Play.Until(() => role.skillSlots.ContainsKey(2) != equip, 5f));
        }
    }
}
