using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Database;
using Network.Messages;
using Rune;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Character growth, part two, from the program's start, over the stand-in servers:
    /// wings, runes, goddesses, the class change, titles, achievements and badges, the combat-power
    /// advice, life skills and VIP.
    /// </summary>
    [Collection("Play")]
    public class GrowthTwoTests
    {
        static GameServer.Role Role
        {
            get { return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.id == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID)); }
        }

        /// <summary>In the world with no panel over the main panel, then a function of the menu (its mainMenu id), then the commands.</summary>
        static string Function(int menuId, params string[] then)
        {
            Play.InWorld();
            CloseAll();
            for (int i = 0; i < 3 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            return Play.Do(new[] { "click MainMenuPanel/Anchor/Offset/Grid/" + menuId, "wait 1" }.Concat(then).ToArray());
        }

        static readonly Type[] s_Panels =
        {
            typeof(WingPanel), typeof(WingOneTouch), typeof(RunePanel), typeof(RuneTips), typeof(RuneCastEndPanel), typeof(TransformPanel), typeof(TransferPanel),
            typeof(AchievementPanel), typeof(BadgeObjectPanel), typeof(NewAchievementPanel), typeof(NewBadgeItemPanel), typeof(ImproveFoece.ImproveForcePanel),
            typeof(LifeSkillPanel), typeof(LifeSkillBuyPanel), typeof(LifeSkillBuySpiritPanel), typeof(VipPanel), typeof(UIScene).Assembly.GetType("KnightRewardPanel"), typeof(RechargeActivityPanel), typeof(ItemJumpPanel), typeof(MessageBoxPanel),
        };

        /// <summary>Closes the panels of these jobs that are open.</summary>
        static void CloseAll()
        {
            foreach (UIScene scene in UnityEngine.Object.FindObjectsOfType<UIScene>())
                if (Array.IndexOf(s_Panels, scene.GetType()) >= 0 && !scene.hasClosed)
                    Common.UIManager.Instance.CloseScene(scene, false);
            Play.Do("wait 0.5");
        }

        // The wing panel shows the level's exp from the tables; a chosen feather raises it
        // (U2GS_WingRise) by its exp, as the stand-in counts it; with no feathers of that kind left
        // the client shows that they can't be got now, and nothing is sent.
        [Fact]
        public void WingRisesWithFeathers()
        {
            Play.InWorld();
            using WardrobeKept kept = new WardrobeKept();
            string wing = Function(42, "click WingPanel/Anchor/Offset/Right/ItemSelect/ItemAdd");
            Assert.Contains("ListPoint1/0/Label: Feather", wing);
            Assert.Contains("ListPoint1/1/Label: Bright feather", wing);
            int exp = WingExp(), feathers = GameServer.Handlers.GrowthTwoJobs.Count(Role, 19101);
            wing = Play.Do("click WingPanel/Anchor/Offset/Right/ItemAdd/ListPoint1/0", "click WingPanel/Anchor/Offset/Right/ExpAdd/1", "wait 1");
            Assert.Equal(exp + 20, WingExp());
            Assert.Equal(feathers - 1, GameServer.Handlers.GrowthTwoJobs.Count(Role, 19101));
            Assert.Contains("ExpDesc: " + Role.closetScore + "/" + Cfgwing.Get(Role.closetLevel).exp, wing);

            int bright = GameServer.Handlers.GrowthTwoJobs.Count(Role, 19102);
            List<string> raise = new List<string> { "click WingPanel/Anchor/Offset/Right/ItemSelect/ItemAdd", "click WingPanel/Anchor/Offset/Right/ItemAdd/ListPoint1/1" };
            for (int i = 0; i <= bright; i++) raise.AddRange(new[] { "click WingPanel/Anchor/Offset/Right/ExpAdd/1", "wait 0.5" });
            wing = Play.Do(raise.ToArray());
            Assert.Equal(0, GameServer.Handlers.GrowthTwoJobs.Count(Role, 19102));
            Assert.Contains("There is no way to get this here.", wing);
            CloseAll();
        }

        // A feather pressed in the wing's item list (its tip shows) is the one chosen: the
        // wing is fed with it.
        [Fact]
        public void WingFeedsThePressedFeather()
        {
            Play.InWorld();
            using WardrobeKept kept = new WardrobeKept();
            GameServer.Handlers.GrowthTwoJobs.Give(Play.host.gameServer.Players.First(p => p.role == Role), 19101, 1);
            Function(42, "click WingPanel/Anchor/Offset/Right/ItemSelect/ItemAdd", "press WingPanel/Anchor/Offset/Right/ItemAdd/ListPoint/19101/Item", "wait 0.5");
            for (ItemTips tips; (tips = Play.Panel<ItemTips>()) != null; ) UIManager.Instance.CloseScene(tips);
            int exp = WingExp(), feathers = GameServer.Handlers.GrowthTwoJobs.Count(Role, 19101);
            Play.Do("click WingPanel/Anchor/Offset/Right/ExpAdd/1", "wait 1");
            Assert.Equal(feathers - 1, GameServer.Handlers.GrowthTwoJobs.Count(Role, 19101));
            Assert.Equal(exp + 20, WingExp());
            CloseAll();
        }

        /// <summary>
        /// The wing's level and exp are the wardrobe's (the client reads both from the same role
        /// properties): as a wing test found them, they are put back at its end for the wardrobe's tests.
        /// </summary>
        sealed class WardrobeKept : IDisposable
        {
            readonly GameServer.Role m_Role = Role;
            readonly int m_Level = Role.closetLevel, m_Score = Role.closetScore;

            public void Dispose()
            {
                m_Role.closetLevel = m_Level;
                m_Role.closetScore = m_Score;
                GameServer.Handlers.GrowthTwoJobs.Props(Play.host.gameServer.Players.First(p => p.role == m_Role),
                    (RolebaseAttribute.PriProp_ClosetLevel, m_Level), (RolebaseAttribute.PriProp_ClosetScore, m_Score));
                Play.Do("wait 0.5");
            }
        }

        /// <summary>All the exp the role's wing has taken: the levels passed and the current one's.</summary>
        static int WingExp()
        {
            int exp = Role.closetScore;
            for (int level = 1; level < Role.closetLevel; level++) exp += Cfgwing.Get(level).exp;
            return exp;
        }

        // The wing shown: taking the worn wing off (U2GS_ChangeWingLevel 0) hides it, and
        // wearing it again shows stage 1; a stage not reached can't be worn.
        [Fact]
        public void WingShownIsChanged()
        {
            string wing = Function(42);
            if (Role.wingShown == 0) wing = Play.Do("click WingPanel/Anchor/Offset/Dress", "wait 1");
            Assert.Contains("Dress/Down/Label: Take off", wing);
            wing = Play.Do("click WingPanel/Anchor/Offset/Dress", "wait 1");
            Assert.Equal(0, Role.wingShown);
            Assert.Contains("Wing hidden", wing);
            Assert.Contains("Dress/Up/Label: Wear", wing);
            wing = Play.Do("click WingPanel/Anchor/Offset/Dress", "wait 1");
            Assert.Equal(1, Role.wingShown);
            Assert.Contains("Dress/Down/Label: Take off", wing);
            wing = Play.Do("click WingPanel/Anchor/Offset/ShowList/List/1", "wait 0.5");
            Assert.Contains("OpenText: Unlocks after stage 1", wing);
            CloseAll();
        }

        // The rune panel (as the bag's rune pouch opens it) lists the role's runes; the
        // recommended ones are embedded (RuneEmbedOn), one is taken off from its tips
        // (U2GS_RuneEmbedOff); from a rune's tips it is melted with another (U2GS_RuneMelt) and
        // cast with another (U2GS_RuneCast, RuneCastEndPanel, U2GS_RuneCastAffirm). The tips and
        // the melt page show with no exception.
        [Fact]
        public void RunesAreEmbeddedMeltedAndCast()
        {
            Play.InWorld();
            CloseAll();
            RunePanel.Open();
            string runes = Play.Do("wait 1");
            Assert.Contains("Tab/Player/Label: Role", runes);
            runes = Play.Do("click RunePanel/BgBag/BtnTJXQ", "wait 1");
            Assert.True(Role.runes.Count(r => r.pos == 1) >= 2, runes);
            Assert.Contains("Pages/Player/LeftRuneItem0/LblLv: LV.1", runes);
            Assert.Contains("Pages/Player/LeftRuneItem1/LblLv: LV.1", runes);

            // The worn stone rune (slot 2): its tips, then taken off.
            GameServer.RuneState stone = Role.runes.First(r => r.runeId == 1904);
            runes = Play.DoClean("click RunePanel/Pages/Player/LeftRuneItem2", "wait 0.5");
            Assert.Contains("RuneTipsPanel/Top/Name: Stone rune", runes);
            Play.Do("click RuneTipsPanel/BtnXX", "wait 1");
            Assert.Equal(0, stone.pos);

            // Melt: the flame rune takes the stone rune's exp and reaches level 2.
            GameServer.RuneState flame = Role.runes.First(r => r.runeId == 1901);
            Play.DoClean("click RunePanel/BgBag/Grid/RuneItem(Clone)#" + BagSlot(flame.uid), "wait 0.5", "click RuneTipsPanel/BtnMelt", "wait 0.5",
                "click RunePanel/BgBag/Grid/RuneItem(Clone)#" + BagSlot(stone.uid), "wait 0.5");
            // The material's cell, pressed twice, shows the stone rune and no other rune.
            runes = Play.DoClean("click RunePanel/Pages/Melt/Items/LeftRuneItem0", "wait 0.5", "click RunePanel/Pages/Melt/Items/LeftRuneItem0", "wait 0.5");
            Assert.Contains("RuneTipsPanel/Top/Name: Stone rune", runes);
            Assert.Contains("InfoBg/Label: LV.2  [39d34a]Stone rune", runes);
            runes = Play.DoClean("click RunePanel/Pages/Melt/BtnDo", "wait 1");
            Assert.DoesNotContain(Role.runes, r => r.uid == stone.uid);
            Assert.Equal(2, flame.level);
            Assert.Contains("Pages/Melt/LeftRuneItem/LblLv: LV.2", runes);

            // Cast: the frost rune, taken off, is the material of the flame rune's random property.
            Play.Do("click RunePanel/Tab/Player", "wait 0.5", "click RunePanel/Pages/Player/LeftRuneItem1", "wait 0.5", "click RuneTipsPanel/BtnXX", "wait 1");
            GameServer.RuneState frost = Role.runes.First(r => r.runeId == 1902);
            Assert.Equal(0, frost.pos);
            float before = flame.randProps[0][2];
            Play.Do("click RunePanel/BgBag/Grid/RuneItem(Clone)#" + BagSlot(flame.uid), "wait 0.5", "click RuneTipsPanel/BtnCast", "wait 0.5",
                "click RunePanel/BgBag/Grid/RuneItem(Clone)#" + BagSlot(frost.uid), "wait 0.5");
            string cast = Play.Do("click RunePanel/Pages/Cast/BtnDo", "wait 1");
            Assert.Contains("RuneCastEndPanel/lblAtt1: HP", cast);
            Play.Do("click RuneCastEndPanel/BtnOk", "wait 1");
            Assert.NotEqual(before, flame.randProps[0][2]);
            Assert.DoesNotContain(Role.runes, r => r.uid == frost.uid);
            CloseAll();
        }

        /// <summary>The rune's place in the bag grid (1-based, as the panel sorts the bag).</summary>
        static int BagSlot(ulong uid)
        {
            return RuneManager.Instance.GetRuneInfoList(0).FindIndex(r => r.m_runeUID == uid) + 1;
        }

        // The goddess panel lists the two cards; the unlocked one is summoned
        // (U2GS_CallGoddess: fighting, ready message) and levelled (U2GS_OnKeyUpWakeInfo) while the
        // liveness lasts; then the client says there is not enough.
        [Fact]
        public void GoddessIsSummonedAndLevelled()
        {
            string goddess = Function(18, "wait 1");
            Assert.Contains("List/1/LblName: Luna", goddess);
            Assert.Contains("List/2/LblName: Aurora", goddess);
            goddess = Play.Do("click TransformPanel/PageGoddess/List/1", "click TransformPanel/PageGoddess/Btn/GoddessGoFight", "wait 1");
            Assert.Equal(1, Role.goddessFighting);
            Assert.Contains("List/1/IsFighting: Fighting", goddess);
            int level = Role.goddesses[1][0];
            goddess = Play.Do("click TransformPanel/PageGoddess/SpBg/BtnLevelUp", "wait 1", "click TransformPanel/PageGoddess/SpBg/BtnLevelUp", "wait 1");
            Assert.True(Role.goddesses[1][0] > level || level > 0);
            Assert.Contains("List/1/LblLevel: " + Role.goddesses[1][0], goddess);
            Assert.True(goddess.Contains("Not enough liveness") || goddess.Contains("A goddess's level cannot pass yours"), goddess);
            CloseAll();
        }

        // With the class trial (task 1901) under way, TransferPanel shows the Warrior's next
        // classes and their conditions; the Berserker needs level 20 (the stand-in refuses: the
        // client shows its message); the Knight is taken (U2GS_ChangeCarrer) and the panel shows it.
        // Nothing in the client opens TransferPanel, so the test opens it (its Open()).
        [Fact]
        public void ClassIsChanged()
        {
            Play.InWorld();
            CloseAll();
            GameServer.Role role = Role;
            uint career = role.career;
            role.career = 101;
            PelnoTra.LPersistentData.props.SetBaseProp(RolebaseAttribute.Career, 101);
            if (Singleton<TaskManager>.Instance.QueryTaskState(1901) != TaskSys.eTaskState.Flying)
                Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&task 1901", 0ul, "");
            Assert.True(Play.Until(() => Singleton<TaskManager>.Instance.QueryTaskState(1901) == TaskSys.eTaskState.Flying, 5));

            TransferPanel.Open();
            string transfer = Play.Do("wait 1", "press TransferPanel/Trans/CareerTurntable/offset/CareerList/112", "wait 1.5");
            Assert.Contains("CareerName: Berserker", transfer);
            Assert.Contains("List/Level: Level [db543b]20[-]", transfer);
            transfer = Play.Do("click TransferPanel/Trans/CareerDesc/Right/Transfer", "wait 0.5", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Contains("Your level is too low for this class.", transfer);
            Assert.Equal(101u, role.career);

            Play.Do("press TransferPanel/Trans/CareerTurntable/offset/CareerList/111", "wait 1.5");
            transfer = Play.Do("click TransferPanel/Trans/CareerDesc/Right/Transfer", "wait 0.5", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Equal(111u, role.career);
            Assert.Equal(111, PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
            Assert.Contains("Bottom/Desc: You are now a Knight!", transfer);
            Assert.Contains("Bottom/Reward/Name: Feather", transfer);
            Play.Do("click TransferPanel/Succeed/BottomRight/Button/BG", "wait 1");
            role.career = career;
            PelnoTra.LPersistentData.props.SetBaseProp(RolebaseAttribute.Career, (int)career);
            Network.Networker.Instance.SendMessage(new U2GS_DropTask { m_taskID = 1901 });
            CloseAll();
        }

        // At the last class: a Knight has no next class, so TransferPanel says so and closes
        // before it builds anything, and it closes cleanly.
        [Fact]
        public void LastClassClosesTransfer()
        {
            Play.InWorld();
            CloseAll();
            int career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
            PelnoTra.LPersistentData.props.SetBaseProp(RolebaseAttribute.Career, 111);
            string screen = null;
            List<string> thrown;
            try
            {
                thrown = Play.Thrown(() => { TransferPanel.Open(); screen = Play.Do("wait 1"); });
            }
            finally
            {
                PelnoTra.LPersistentData.props.SetBaseProp(RolebaseAttribute.Career, career);
            }
            Assert.True(thrown.Count == 0, string.Join("\n", thrown));
            Assert.Contains("已经最高阶了，敬请期待下一职阶开放", screen);
            Assert.Null(Play.Panel<TransferPanel>());
            CloseAll();
        }

        // The title page lists the two word titles from the stand-in; a title worn fills
        // the first slot, and when the panel closes U2GS_ChangeTitleState keeps it; the limited
        // title is worn with U2GS_ChangeLimiteTitleState.
        [Fact]
        public void TitlesAreWorn()
        {
            string titles = Function(29, "click AchievementPanel/PublicUI/TogglesOffset/Toggles/NicknameTog", "wait 1");
            Assert.Contains("Word/List/Grid/1/Val: Wing Rider", titles);
            Assert.Contains("Word/List/Grid/2/Val: Goddess Friend", titles);
            if (Role.titleSlots.Contains(2)) Play.Do("click AchievementPanel/PanelOffset/Anchor/Offset/NicknamePanel/Slot/Slot1", "click AchievementPanel/PanelOffset/Anchor/Offset/NicknamePanel/Slot/Slot1");
            titles = Play.Do("click AchievementPanel/PanelOffset/Anchor/Offset/NicknamePanel/Word/List/Grid/2", "wait 2");
            Assert.Contains("Title/Val: Goddess Friend", titles);
            titles = Play.Do("click AchievementPanel/PublicUI/TogglesOffset/Toggles/LimiteTog", "wait 1");
            if (Role.limitedTitle != 0) titles = Play.Do("click AchievementPanel/PanelOffset/Anchor/Offset/TitleLimitePanel/Detail/DressButton", "wait 1");
            Assert.Contains("DressButton/Name: Wear", titles);
            titles = Play.Do("click AchievementPanel/PanelOffset/Anchor/Offset/TitleLimitePanel/Detail/DressButton", "wait 1");
            Assert.Equal(3, Role.limitedTitle);
            Assert.Contains("TitleLimitePanel/List/Grid/3/State: Worn", titles);
            Play.Do("click AchievementPanel/PublicUI/TopLeft/Close", "wait 1");
            Assert.Contains(2, Role.titleSlots);
        }

        // The achievement page lists the achievements with their progress; the finished
        // one is claimed (U2GS_ReceiveAchieveValue: points, bound diamonds, a badge, which
        // NewBadgeItemPanel pops with its name and share done); the badge
        // page's collection opens BadgeObjectPanel; raising the wing a level finishes the other,
        // and NewAchievementPanel pops.
        [Fact]
        public void AchievementsAreClaimed()
        {
            string achievements = Function(29, "wait 1");
            Assert.Contains("DetailItem(Clone)_1901/AchieveName: Wing raiser", achievements);
            Assert.Contains("DetailItem(Clone)_1902/AchieveName: Goddess friend", achievements);
            if (Role.achievements[1902][0] > Role.achievements[1902][1])
            {
                int points = Role.achievePoints;
                achievements = Play.Do("click AchievementPanel/PanelOffset/Anchor/Offset/AchievePanel/DetailList/DetailItem(Clone)_1902/Button", "wait 1");
                Assert.Equal(points + 10, Role.achievePoints);
                Assert.Contains("AchieveNum: " + Role.achievePoints + "/20", achievements);
                Assert.Contains("NewBadgeItemPanel/Offset/BadgeItem/Name: Goddess badges", achievements);
                Assert.Contains("BadgeItem/Percent: Done " + Role.badges[2].Count * 50 + " %", achievements);
            }
            string badges = Play.Do("click AchievementPanel/PublicUI/TogglesOffset/Toggles/BadgeTog", "wait 1", "click AchievementPanel/PanelOffset/Anchor/Offset/BadgePanel/BadgeList/BadgeItem_2", "wait 1");
            Assert.Contains("BadgeObjectPanel/Offset/Labels/InstanceName: Goddess badges", badges);
            Assert.Contains("Proportion: 1/2", badges);
            CloseAll();

            if (Role.achievements[1901][0] == 0)
            {
                using WardrobeKept kept = new WardrobeKept();
                int level = Role.closetLevel;
                string wing = Function(42, "click WingPanel/Anchor/Offset/Right/ItemSelect/ItemAdd", "click WingPanel/Anchor/Offset/Right/ItemAdd/ListPoint1/0");
                for (int i = 0; i < 6 && Role.closetLevel == level; i++) wing = Play.Do("click WingPanel/Anchor/Offset/Right/ExpAdd/1", "wait 0.5");
                Assert.Contains("NewAchievementPanel/Anchor/Offset/ach_nameStr: Wing raiser", wing);
                CloseAll();
            }
            Assert.Equal(1, Role.achievements[1901][0]);
            // The badge page counts each badge item the role owns once.
            string page = Function(29, "click AchievementPanel/PublicUI/TogglesOffset/Toggles/BadgeTog", "wait 1");
            Assert.Contains("BadgePanel/ObjectNum: " + Role.badges.Values.Sum(b => b.Count) + "\n", page);
            CloseAll();
        }

        // The badge page's collection opened again, over the one still open, lists each
        // badge item once.
        [Fact]
        public void BadgeCollectionOpenedAgainListsItsItemsOnce()
        {
            const string Badge = "click AchievementPanel/PanelOffset/Anchor/Offset/BadgePanel/BadgeList/BadgeItem_2";
            Func<string, int> items = screen => screen.Split('\n').Count(l => l.Contains("BadgeObjectPanel/Offset/InnerPanel/InnerList/item_") && l.Contains("/ItemName: "));
            int first = items(Function(29, "click AchievementPanel/PublicUI/TogglesOffset/Toggles/BadgeTog", "wait 1", Badge, "wait 1"));
            Assert.True(first > 0);
            Assert.Equal(first, items(Play.Do(Badge, "wait 1")));
            CloseAll();
        }

        // The advice page lists the rows of the tables for the role (level, wing,
        // goddess), the materials and the exp pages theirs; a row's button opens its panel.
        [Fact]
        public void AdviceJumpsToThePanel()
        {
            string advice = Function(35, "wait 1");
            Assert.Contains("Prompt: Reach level 10", advice);
            Assert.Contains("Name: Wings", advice);
            Assert.Contains("Name: Goddess", advice);
            Assert.Contains("Prompt: Feathers raise the wing", Play.Do("click ImprovForcePanel/PublicUI/TogglesOffset/Toggles/GetMaterial", "wait 1"));
            Assert.Contains("desc: Gather and craft for experience", Play.Do("click ImprovForcePanel/PublicUI/TogglesOffset/Toggles/GetExp", "wait 1"));
            Play.Do("click ImprovForcePanel/PublicUI/TogglesOffset/Toggles/BeStrong", "wait 1",
                "click ImprovForcePanel/PanelOffset/ImprovForcePanel/Anchor/Offset/Content/BeStrong/List/Grid/Clone(Clone)#2/Btn", "wait 1");
            Assert.NotNull(Play.Panel<WingPanel>());
            CloseAll();
        }

        // The life skill page lists the skills; with no bait the client offers to buy
        // (U2GS_LifeSkillBuyCount adds uses); cooking a recipe (U2GS_UseLifeSkill) takes its
        // materials and spirit and shows what was made; spirit is bought (U2GS_BuySpirit), the
        // purchases left today shown from the first open.
        [Fact]
        public void LifeSkillsAreUsedAndBought()
        {
            string life = Function(65, "wait 1");
            Assert.Contains("Normal/Title: Fishing", life);
            if (Role.lifeSkillCounts[1][2] - Role.lifeSkillCounts[1][0] == 0)
            {
                life = Play.Do("click LifeSkillPanel/PanelOffset/Pages/Fishing/Go", "wait 1");
                Assert.Contains("No bait left. Buy more?", life);
                Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonTwo");
            }
            int uses = Role.lifeSkillCounts[1][2];
            life = Play.Do("click LifeSkillPanel/PanelOffset/Pages/Fishing/Buy", "wait 1", "click LifeSkillBuyPanel/Offset/List/0/Buy", "wait 1");
            Assert.Equal(uses + 5, Role.lifeSkillCounts[1][2]);
            Assert.Contains("Fishing/Num: :" + (Role.lifeSkillCounts[1][2] - Role.lifeSkillCounts[1][0]), life);

            int fish = GameServer.Handlers.GrowthTwoJobs.Count(Role, 19301), soup = GameServer.Handlers.GrowthTwoJobs.Count(Role, 19311);
            if (fish >= 2)
            {
                life = Play.Do("click LifeSkillPanel/PublicUI/TogglesOffset/Toggles/Cooking", "wait 1", "click LifeSkillPanel/PanelOffset/Pages/Cooking/Make", "wait 0.5",
                    "click LifeSkillPanel/PanelOffset/SubPage_Making/OK", "wait 2.5");
                Assert.Equal(fish - 2, GameServer.Handlers.GrowthTwoJobs.Count(Role, 19301));
                Assert.Equal(soup + 1, GameServer.Handlers.GrowthTwoJobs.Count(Role, 19311));
                Assert.Contains("SubPage_MakingResult/Name: Fish soup", life);
                Play.Do("click LifeSkillPanel/PanelOffset/SubPage_MakingResult/OK");
            }
            int spirit = Role.spirit, bought = Role.spiritBuys;
            Assert.Contains("ResidueText: Purchases left today: " + (3 - bought), Play.Do("click LifeSkillPanel/PublicUI/TopRight/Spirit/Add", "wait 1"));
            life = Play.Do("click LifeSkillBuySpiritPanel/Anchor/Offset/OK", "wait 1");
            Assert.Equal(spirit + 50, Role.spirit);
            Assert.Equal(bought + 1, Role.spiritBuys);
            Assert.Contains("Spirit/Value: " + Role.spirit + "/100", life);
            CloseAll();
        }

        // The VIP icon of the head opens the VIP panel: the level and what each level gives;
        // a charge reward tier's VIP cell opens KnightRewardPanel with that level's privileges.
        [Fact]
        public void VipPanelShowsTheLevels()
        {
            Play.InWorld();
            CloseAll();
            string vip = Play.Do("click MainPanel/TopLeft/MyHeadOffset/VIPIcon", "wait 1");
            Assert.Contains("TopInfo/CurName: VIP 0", vip);
            Assert.Contains("Top up 100 more to reach the next level", vip);
            Assert.Contains("Name: VIP 1", vip);
            Assert.Contains("1.One more wing raise a day", vip);
            CloseAll();

            // The charge rewards' first tier shows its VIP level; its cell opens KnightRewardPanel.
            string knight = Function(30, "click RechargeActivityPanel/Anchor/Activities/List/Grid/0/Bg", "wait 1",
                "click RechargeActivityPanel/Anchor/Pages/CumulativeCharge/Rewards/List/Grid/0/List/Grid/knight", "wait 1");
            Assert.Contains("KnightRewardPanel/Anchor/Name: VIP 1", knight);
            Assert.Contains("Grid/Item/Desc: 1.One more wing raise a day", knight);
            CloseAll();
        }

        // A VIP reward (U2GS_GetVipReward, as the top-up rewards page sends it) for a level
        // not reached gives nothing; one reached gives its items and sets the level's bit.
        [Fact]
        public void VipRewardNeedsTheLevel()
        {
            Play.InWorld();
            int feathers = GameServer.Handlers.GrowthTwoJobs.Count(Role, 19101);
            Network.Networker.Instance.SendMessage(new U2GS_GetVipReward { m_vipLevel = 1 });
            Play.Do("wait 1");
            Assert.Equal(feathers, GameServer.Handlers.GrowthTwoJobs.Count(Role, 19101));
            Role.vipLevel = 1;
            Network.Networker.Instance.SendMessage(new U2GS_GetVipReward { m_vipLevel = 1 });
            Play.Do("wait 1");
            Assert.Equal(feathers + 5, GameServer.Handlers.GrowthTwoJobs.Count(Role, 19101));
            Assert.Contains(1, Role.vipRewards);
        }
    }
}
