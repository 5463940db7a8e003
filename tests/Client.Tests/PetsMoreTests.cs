// The remaining pet parts from the start: star-up, rebirth, feeding and the skill
// reroll of the pet MAndPPanel shows, opened from the main panel's function menu and run against the
// game server stand-in (Companions.cs answers; the new role's goods from PetsMore.cs).
using System.Text.RegularExpressions;
using Closet.UI;
using Common;
using MountAndPet;
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class PetsMoreTests
    {
        const string Attribute = "MAndPPanel/Anchor/Offset/Pages/Info/MAndPInfoBasePanel/Content/Attribute/";

        /// <summary>Opens the mounts-and-pets panel from the function menu (the system button toggles it, once in 1.5 s).</summary>
        static string OpenPets()
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            return Play.Do("click MainMenuPanel/Anchor/Offset/Grid/5", "wait 2");
        }

        /// <summary>Closes the pets panel and the function menu, leaving the main panel as it was.</summary>
        static void Close()
        {
            Play.Do("click MAndPPanel/Anchor/Offset/ButtonClose", "wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<MAndPPanel>());
        }

        /// <summary>The stand-in's record of the pet the panel shows (the fighting one).</summary>
        static Network.Messages.PetBaseInfo Pet()
        {
            ushort id = Singleton<MAndPManager>.Instance.CurBattleInfo.ID;
            return Play.host.gameServer.world.RoleByName("Tester").pets.Find(p => p.m_petID == id);
        }

        static int Life(string screen)
        {
            return int.Parse(Regex.Match(screen, Regex.Escape(Attribute) + @"List/0/Value: (\d+)").Groups[1].Value);
        }

        [Fact]
        public void Pets_StarUpRaisesTheNumbers()
        {
            string screen = OpenPets();
            int life = Life(screen), star = Pet().m_petStar;
            screen = Play.Do("click " + Attribute + "Up/ButtonUpdate", "wait 1");
            Assert.Equal(star + 1, Pet().m_petStar);
            // The star's row (pet_star) adds 20 to the life.
            Assert.Equal(life + 20, Life(screen));
            Close();
        }

        [Fact]
        public void Pets_RebornThenFed()
        {
            OpenPets();
            int raw = Pet().m_petRaw, level = (int)Pet().m_petLevel;
            string screen = Play.Do("click " + Attribute + "Up/ButtonReborn", "wait 2");
            Assert.Equal(raw + 1, Pet().m_petRaw);
            Assert.Contains("is reborn!", screen);
            Assert.Contains("RidePetRebornPanel/Anchor/Offset/List/1/Add: +50", screen);
            // Its close shows the pet's info, where it is fed: not past the master's level.
            const string info = "RidePetInfoPanel/Anchor/Offset/InfoPanel/Info/";
            Play.Do("click RidePetRebornPanel/Anchor/Offset/ButtonClose", "wait 1", "click " + info + "LevelBtn", "wait 0.5");
            short roleLevel = Play.host.gameServer.world.RoleByName("Tester").level;
            if (roleLevel <= level)
            {
                screen = Play.Do("click " + info + "LevelBtn/Show/List/Item(Clone)", "wait 1");
                Assert.Contains("A pet cannot pass its master's level", screen);
                Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&level " + (level + 2), 0ul, "");
                Assert.True(Play.Until(() => PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) == level + 2, 5f));
            }
            // A biscuit's 100 experience is the first level's whole need.
            screen = Play.Do("click " + info + "LevelBtn/Show/List/Item(Clone)", "wait 1");
            Assert.Equal(level + 1, (int)Pet().m_petLevel);
            Assert.Contains(info + "Level/Value: " + (level + 1), screen);
            if (roleLevel <= level)
            {
                Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&level " + roleLevel, 0ul, "");
                Assert.True(Play.Until(() => PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) == roleLevel, 5f));
            }
            Play.Do("click RidePetInfoPanel/Anchor/Offset/ButtonClose");
            Assert.Null(Play.Panel<RidePetInfoPanel>());
            Close();
        }

        [Fact]
        public void Pets_SkillRerollAndReplace()
        {
            OpenPets();
            const string up = "RideablePetSkillUpPanel/Anchor/";
            Play.Do("click MAndPPanel/Anchor/Offset/Pages/Info/MAndPInfoBasePanel/Option/Skill",
                "click MAndPPanel/Anchor/Offset/Pages/Info/MAndPInfoBasePanel/Content/Skill/Update", "wait 1");
            var pet = Pet();
            string first = Database.Cfgskill.Get(pet.m_skillList[0].m_petSkillId).SkillName;
            string screen = Play.Do("click " + up + "Try", "wait 1");
            // Each skill is offered one the pet doesn't hold; the replace takes them.
            Network.Messages.PetSkillCastResult offer = Play.host.gameServer.world.RoleByName("Tester").petPendingCast.Value[0];
            string offered = Database.Cfgskill.Get(offer.m_newSkillID).SkillName;
            Assert.Contains("Grid/1/New/Name: " + offered, screen);
            screen = Play.Do("click " + up + "Replace", "wait 1");
            Assert.Equal(offer.m_newSkillID, pet.m_skillList[0].m_petSkillId);
            Assert.Contains("Grid/1/Old/Name: " + offered, screen);
            Assert.DoesNotContain("Grid/1/Old/Name: " + first, screen);
            Play.Do("click " + up + "Close");
            Assert.Null(Play.Panel("RideablePetSkillUpPanel"));
            Close();
        }
        [Fact]
        public void Pets_AssistSetAndTakenBack()
        {
            Play.InWorld();
            const string assist = "RidePetPanel/PanelOffset/RidePetPanel/Pages/Assist/RidePetAssistPanel(Clone)/Offset/Assist/";
            // The pet head opens the pets' page; its Assist tab lists the owned pets and the slots.
            Play.Do("click MainPanel/TopLeft/PetHeadOffset/Head", "wait 1", "click RidePetPanel/PublicUI/TogglesOffset/Toggles/Assist", "wait 0.5");
            var role = Play.host.gameServer.world.RoleByName("Tester");
            // The fighting pet is refused; the other takes the first slot.
            string screen = Play.Do("click " + assist + "PetList/0", "wait 0.5", "click " + assist + "PetList/1", "wait 1");
            Assert.Contains("The fighting pet cannot assist", screen);
            Assert.Contains(assist + "AssistPetList/AssistPet/Assist_1/lv: ", screen);
            ushort helper = role.assistPets[1];
            Assert.NotEqual(0, helper);
            Assert.Equal(1, role.pets.Find(p => p.m_petID == helper).m_status);
            // A second tap takes it back.
            screen = Play.Do("click " + assist + "PetList/0", "wait 0.5", "click " + assist + "PetList/1", "wait 1");
            Assert.Equal(0, role.assistPets[1]);
            Assert.DoesNotContain(assist + "AssistPetList/AssistPet/Assist_1/lv: ", screen);
            Play.Do("click RidePetPanel/PublicUI/TopLeft/Close");
            Assert.Null(Play.Panel<RidePetPanel>());
        }
    

        // The pets' page builds its list again over the same cells (on opening, on a tab's
        // return); a tap on another pet only selects it, and a second tap opens its info.
        [Fact]
        public void Pets_OneTapOnAnotherPetOnlySelectsIt()
        {
            Play.InWorld();
            const string list = "RidePetPanel/PanelOffset/RidePetPanel/Pages/RidePet/InfoPanel/List/";
            Play.Do("click MainPanel/TopLeft/PetHeadOffset/Head", "wait 1", "click RidePetPanel/PublicUI/TogglesOffset/Toggles/Assist", "wait 0.5",
                "click RidePetPanel/PublicUI/TogglesOffset/Toggles/RidePet", "wait 0.5");
            Play.Do("click " + list + "1", "wait 0.5");
            Assert.Null(Play.Panel<RidePetInfoPanel>());
            Play.Do("click " + list + "1", "wait 0.5");
            Assert.NotNull(Play.Panel<RidePetInfoPanel>());
            Play.Do("click RidePetInfoPanel/Anchor/Offset/ButtonClose", "wait 0.5", "click RidePetPanel/PublicUI/TopLeft/Close");
            Assert.Null(Play.Panel<RidePetPanel>());
        }

        // A pet state chosen from the pet head's list: resting puts the fighting pet away
        // (U2GS_HideMountPet), fighting calls it back (U2GS_ShowMountPet).
        [Fact]
        public void Pets_StateChosenFromTheHead()
        {
            Play.InWorld();
            System.Action clean = HomeMoreTests.NoExceptions();
            const string head = "MainPanel/TopLeft/PetHeadOffset/";
            Network.Messages.PetBaseInfo pet = Play.host.gameServer.world.RoleByName("Tester").pets.Find(p => p.m_status >= 2);
            Play.Do("click " + head + "RecallBtn", "wait 0.5", "click " + head + "States/List/3", "wait 1");
            Assert.Equal(3, pet.m_status);
            Play.Do("click " + head + "RecallBtn", "wait 0.5", "click " + head + "States/List/0", "wait 1");
            Assert.Equal(2, pet.m_status);
            clean();
        }
}
}
