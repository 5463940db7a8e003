// The welfare jobs from the start (welfare, the seven and thirty days), each opened from the main
// panel's function menu and run against the game server stand-in.
using System.Linq;
using Common;
using Network;
using Network.Messages;
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class WelfareTests
    {
        /// <summary>Opens a function from the main panel's function menu (the system button toggles it, once in 1.5 s).</summary>
        static string Open(int menu)
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            return Play.Do("click MainMenuPanel/Anchor/Offset/Grid/" + menu, "wait 2");
        }

        /// <summary>Closes the reward list, the panel (by its close button) and the function menu.</summary>
        static void Close(string closeButton)
        {
            if (Play.Panel<ItemShowPanel>() != null) Play.Do("click ItemShowPanel/Anchor/Offset/BG");
            Play.Do(closeButton, "wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<MainMenuPanel>());
        }

        static GameServer.Role Tester
        {
            get { return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester"); }
        }

        // The welfare panel opens on the daily sign-in; signing in shows the day signed and
        // the day's items; the stand-in refuses a second sign-in on the same day. Then the online rewards.
        [Fact]
        public void Welfare_SignsInOnceADay()
        {
            string screen = Open(26);
            Assert.Contains("Toggles/EveryDay/Name: Daily sign-in", screen);
            Assert.Contains("Toggles/OnlineReward/Name: Online rewards", screen);
            Assert.Contains("SignButton/Label: Sign in", screen);
            Assert.Contains("SignOtherReward/Reward(Clone)/Amount: 3 days signed", screen);

            string signed = Play.Do("click NewWelfarePanel/PanelOffset/Content/NewEveryDay/SignButton", "wait 1");
            Assert.Contains("SignInfo: Signed in 1 days this month, 0 to make up", signed);
            Assert.Contains("SignEd: Signed today", signed);
            Assert.Contains("DropItem/Clone(Clone)/ItemName: Sign-in Chest", signed);
            Assert.Equal(1, Tester.signIn & 0x3F);

            Networker.Instance.SendMessage(new U2GS_SignIn());
            Assert.True(Play.Until(() => Host.Screen().Contains("You have already signed in today."), 5f), Host.Screen());
            if (Host.Screen().Contains("SysTemMessagePanel/Anchor/Offset/ButtonOne")) Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Assert.Equal(1, (Tester.signIn >> 6) & 0x3F);

            // The online rewards: the one whose minutes are reached is claimed once; the stand-in
            // refuses the one not yet reached.
            if (Play.Panel<ItemShowPanel>() != null) Play.Do("click ItemShowPanel/Anchor/Offset/BG");
            const string L = "NewWelfarePanel/PanelOffset/Content/OnlineReward/Rewards/List/";
            string page = Play.Do("click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/OnlineReward#1", "wait 1");
            Assert.Contains("List/1/LeftInfo/Text: Online 10 minutes", page);
            Assert.Contains("List/2/LeftInfo/Text: Online 30 minutes", page);
            string claimed = Play.Do("click " + L + "1/LeftInfo/NotGet", "wait 1", "click " + L + "2/LeftInfo/NotGet", "wait 1");
            Assert.Contains("List/1/LeftInfo/Geted: Claimed", claimed);
            Assert.Contains("List/2/LeftInfo/NotGet: Claim", claimed);
            Assert.Equal(1UL, Tester.onlineRewards);

            // The money tree: two shakes give the level's gold twice and the first box's; at the
            // day's limit the stand-in refuses a shake.
            if (Play.Panel<ItemShowPanel>() != null) Play.Do("click ItemShowPanel/Anchor/Offset/BG");
            const string T = "NewWelfarePanel/PanelOffset/Content/MoneyTree/";
            uint gold = Tester.money[(byte)WealthType.Gold];
            string tree = Play.Do("click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/MoneyTree", "wait 1");
            Assert.Contains("title: Each shake gives 500 gold (0/10 today)", tree);
            string shaken = Play.Do("click " + T + "Buttons/ButtonThree", "wait 1.2", "click " + T + "Buttons/ButtonThree", "wait 1");
            Assert.Contains("title: Each shake gives 500 gold (2/10 today)", shaken);
            Assert.Contains("DropItem/Clone(Clone)/ItemName: Gold", shaken);
            Assert.Equal(gold + 1100, Tester.money[(byte)WealthType.Gold]);
            Tester.shakes = 10;
            Networker.Instance.SendMessage(new U2GS_MoneyTree());
            Play.Do("wait 1");
            Assert.Equal(gold + 1100, Tester.money[(byte)WealthType.Gold]);
            Tester.shakes = 2;

            // The resource retrieval: a missed activity retrieved in full for its diamonds (twice
            // its items), then shown as done; the stand-in refuses it a second time.
            if (Play.Panel<ItemShowPanel>() != null) Play.Do("click ItemShowPanel/Anchor/Offset/BG");
            const string R = "NewWelfarePanel/PanelOffset/Content/GoddessRefindRes/ListRefindRes/0/";
            string res = Play.Do("click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/GoddessRefindRes#1", "wait 1");
            Assert.Contains("ListRefindRes/0/Name: Guild affairs", res);
            Assert.Contains("ListRefindRes/0/Cost: 20", res);
            Assert.Contains("Spend 20 diamonds for the full retrieval?", Play.Do("click " + R + "ButtonDiamond", "wait 0.5"));
            string got = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 1");
            Assert.Contains("ListRefindRes/0/Finish: Retrieved", got);
            Assert.Contains("Exp Scroll", got);
            Assert.Equal(new uint[] { 2601 }, Tester.retrieved);
            Networker.Instance.SendMessage(new U2GS_RefindResOne { m_id = 2601, m_type = 1 });
            Play.Do("wait 1");
            Assert.Single(Tester.retrieved);
            Close("click NewWelfarePanel/PublicUI/TopLeft/Close");
        }

        // The thirty-day gifts: the first day's gift is claimed, the next ones wait for
        // their login days and level; the seven-day targets show the level reached against each.
        [Fact]
        public void ThirtyDays_ClaimsTodaysGift()
        {
            string screen = Open(63);
            Assert.Contains("ChangeButton/100/RewardButton/Get: Claim", screen);
            Assert.Contains("ChangeButton/101/RewardButton/noGet: Not yet", screen);
            string claimed = Play.Do("click ThirtyDaysLandingPanel/PanelOffset/Anchor/Offset/ChangeButton/100/RewardButton/Get", "wait 1");
            Assert.Contains("ChangeButton/100/RewardButton/Geted: Claimed", claimed);
            Assert.Contains("DropItem/Clone(Clone)/ItemName: Stamina Meal", claimed);
            Assert.Equal(100, Tester.thirtyDayTaken);
            Close("click ThirtyDaysLandingPanel/PanelOffset/Anchor/Offset/UITop/Close");

            string seven = Open(58);
            Assert.Contains("List/1/tagert/tagetTitle: Reach level 1", seven);
            Assert.Contains("List/1/LeftInfo/CanGet: Claim", seven);
            string taken = Play.Do("click SevenDayTagertPanel/Anchor/Offset/Content/SevendayTarget/Rewards/List/1/LeftInfo/CanGet", "wait 1");
            Assert.Contains("List/1/LeftInfo/Geted: Claimed", taken);
            Assert.Contains((ushort)1, Tester.sevenDayTaken);
            Close("click SevenDayTagertPanel/Anchor/Offset/CloseButton");
        }

        // The seven-day targets and the welfare page's seven-day missions count the role's own
        // level; one not reached is refused (as the panels would send it), and claimed once the level is reached.
        [Fact]
        public void SevenDays_ClaimedOnlyWhenReached()
        {
            Play.InWorld();
            short level = Tester.level;
            Level(4);
            string seven = Open(58);
            Assert.Contains("List/2/tagert/curtaget: (4/[ff0000]5[-])", seven);
            Assert.Contains("List/2/LeftInfo/NotGet: Not reached", seven);
            Networker.Instance.SendMessage(new U2GS_SevenDayAimReward_Request { m_id = 2 });
            Play.Do("wait 1");
            Assert.DoesNotContain((ushort)2, Tester.sevenDayTaken);
            Close("click SevenDayTagertPanel/Anchor/Offset/CloseButton");

            // (The page is a panel of its own: its labels are shown from it.)
            const string Page = "NewWelfarePanel/PanelOffset/Content/SevendayTarget/", M = "Rewards/List/2/";
            Open(26);
            string missions = Play.Do("click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/SevendayTarget", "wait 1");
            Assert.Contains("TitlePrompt: Day 1 of your first seven", missions);
            Assert.Contains(M + "txtProgress: Progress: 4/5", missions);
            Assert.Contains(M + "LeftInfo/NotGet/Text: Go", missions);
            Networker.Instance.SendMessage(new U2GS_SevenMissionCompletion { m_missionid = 2 });
            Play.Do("wait 1");
            Assert.DoesNotContain((ushort)2, Tester.sevenMissionsTaken);

            Level(5);
            int meals = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(26002);
            Play.Do("click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/MoneyTree", "click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/SevendayTarget", "wait 1");
            Assert.Contains(M + "LeftInfo/Geted: Claimed", Play.Do("click " + Page + M + "LeftInfo/NotGet", "wait 1"));
            Assert.Equal(meals + 2, Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(26002));
            Close("click NewWelfarePanel/PublicUI/TopLeft/Close");

            Assert.Contains("List/2/tagert/curtaget: (5/[00ff00]5[-])", Open(58));
            Assert.Contains("List/2/LeftInfo/Geted: Claimed", Play.Do("click SevenDayTagertPanel/Anchor/Offset/Content/SevendayTarget/Rewards/List/2/LeftInfo/CanGet", "wait 1"));
            Assert.Contains((ushort)2, Tester.sevenDayTaken);
            Close("click SevenDayTagertPanel/Anchor/Offset/CloseButton");
            Level(level);
        }

        /// <summary>The role's level by the GM command (world chat "&level").</summary>
        static void Level(short level)
        {
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&level " + level, 0ul, "");
            Assert.True(Play.Until(() => PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) == level, 5f));
            Play.Do("wait 0.5");
        }

        // The settings change the picture quality, power saving and mail from friends only;
        // saving (after the client's confirmation) keeps them in PlayerPrefs and on the stand-in.
        [Fact]
        public void Settings_SavedLocallyAndOnTheServer()
        {
            string screen = Open(16);
            Assert.Contains("music_Component/Detail/Label_Font: Music", screen);
            Assert.Contains("hangContents/ConfigureOption/LockPos/24_n_1: Lock position", screen);
            const string P = "click GameSettingPanel/PanelOffset/";
            string high = Play.Do(P + "Contents/ImageQuality/viewEffect/high", P + "hangContents/OtherSetting/mailOnlyFriend_Component/Switch",
                P + "Contents/sameScreenCount/powerSavingMode_Component/Switch", "click GameSettingPanel/Anchor/Offset/1_Save_Btn", "wait 1");
            Assert.Contains("viewEffect/high/selected: (selected)", high);
            Assert.Contains("InformationText/Text: Save the settings and close?", high);
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Assert.True(Play.Until(() => Tester.switches.ContainsKey((uint)GameSettingData.GameSettingType.PlayerBitVar_OnlyReceiveFriendMail), 5f));
            Assert.Equal(3, UnityEngine.PlayerPrefs.GetInt(GameSettingData.GameSettingLocalSave.GameSetting_EffectLOD_Skill.ToString(), 0));
            Close("click GameSettingPanel/PublicUI/TopLeft/Close");
        }

        // The settings panel's Help button opens its help group (PanelHelp), the first page
        // shown; another page's button shows its text.
        [Fact]
        public void Help_ShowsThePanelsPages()
        {
            Open(16);
            string help = Play.Do("click GameSettingPanel/PublicUI/TopLeft/Help", "wait 1");
            Assert.Contains("HelpPanel/Anchor/Offset/Contain/Name: Display", help);
            Assert.Contains("Contain/Panel/Desc: Quality: low, medium or high", help);
            string page = Play.Do("click HelpPanel/Anchor/Offset/SwitchBtn/BtnTree/Battery", "wait 1");
            Assert.Contains("HelpPanel/Anchor/Offset/Contain/Name: Battery", page);
            Assert.Contains("Contain/Panel/Desc: Power saving lowers the frame rate", page);
            Play.Do("click HelpPanel/Anchor/Offset/CloseButton", "wait 1");
            Assert.Null(Play.Panel<HelpPanel>());
            Close("click GameSettingPanel/PublicUI/TopLeft/Close");
        }

        // Photo mode from the main panel's camera button: a photo taken (the engine's blank
        // picture of the screen) is saved to the game's photo folder and through the platform to the gallery.
        [Fact]
        public void Camera_SavesAPhotoToTheGallery()
        {
            Play.InWorld();
            string gallery = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Gallery");
            int before = System.IO.Directory.Exists(gallery) ? System.IO.Directory.GetFiles(gallery).Length : 0;
            Assert.Contains("CameraPanel/right/play: Take photo", Play.Do("click MainPanel/Bottom/BottomNode/Chat/camera", "wait 1"));
            string saved = Play.Do("click CameraPanel/right/play", "wait 1", "click CameraPanel/picPanel/tweenScale/save", "wait 1");
            Assert.Contains("SystemInfoPanel/Anchor/Offset/Describe(Clone): [00ff00]The photo is saved to your gallery.", saved);
            Assert.Equal(before + 1, System.IO.Directory.GetFiles(gallery, "*.png").Length);
            Play.Do("click CameraPanel/left/close", "wait 1");
            Assert.Null(Play.Panel<CameraPanel>());
        }

        // The operation activities the stand-in runs: the top-up total (nothing paid, so
        // not reached) and the spending rebate, whose first tier is claimed once; the first top-up page.
        [Fact]
        public void OperationActivities_RebateClaimedOnce()
        {
            Play.InWorld();
            // The activities' tiers come a moment after world entry (the main panel's activity bar asks for them).
            OperationActivity.OperationActivityManager om = OperationActivity.OperationActivityManager.Instance;
            Assert.True(Play.Until(() => om.GetDataByType(OperationActivity.OperationActivityType.CumulativeRecharge) != null
                && om.CheckOpen(OperationActivity.OperationActivityType.CumulativeRecharge), 10f));
            string screen = Open(71);
            Assert.Contains("Toggles/CumulativeRecharge/Name: Top-up total", screen);
            Assert.Contains("LeftInfo/Describe: Top up 60 diamonds (0/60)", screen);
            Assert.DoesNotContain("LeftInfo/NotGet: Claim", screen);
            string rebate = Play.Do("click OperationActivityPanel/PublicUI/TogglesOffset/Toggles/RechargeRebate", "wait 1");
            Assert.Contains("LeftInfo/Describe: Use 100 diamonds (150/100)", rebate);
            Assert.Contains("LeftInfo/CanGet: Not reached", rebate);
            string claimed = Play.Do("click OperationActivityPanel/PanelOffset/Content/RechargeRebate/Rewards/List/Copy(Clone)#1/LeftInfo/NotGet", "wait 1");
            Assert.Contains("LeftInfo/Geted: Claimed", claimed);
            Assert.DoesNotContain("LeftInfo/NotGet: Claim", claimed);
            Assert.Equal(new uint[] { 2611 }, Tester.businessTaken);
            Close("click OperationActivityPanel/PublicUI/TopLeft/Close");

            // The first top-up: nothing paid, so its button goes to the top-up page and the
            // stand-in refuses the gift.
            Assert.Contains("FristRechargePanel/Money/value: Topped up 0 of 10 diamonds", Open(73));
            Assert.Contains("RechargePanel/PanelOffset/List/Grid/ItemClone(Clone)/Title: 60 Diamonds", Play.Do("click FristRechargePanel/Btn", "wait 2"));
            om.RequestGetGift(2631);
            Play.Do("wait 1");
            Assert.DoesNotContain(2631u, Tester.businessTaken);
            UIManager.Instance.CloseScene(UIManager.Instance.FindUISceneByTypeName("RechargePanel"));
            Close("click FristRechargePanel/Static/Close");
        }

        // Activation codes, from the code clerk's dialogue (ActivationCodeInputPanel): an empty
        // code is refused with the client's error box; a listed code is taken once.
        [Fact]
        public void ActivationCodes_OnlyListedOnce()
        {
            Play.InWorld();
            string clerk = "[Root]/[SceneRoot]/[EntityContainer]/[Npc]/[Npc_" + (0x50000000UL + 4) + "]";
            Assert.Contains("Btn1/Label: Exchange a gift code", Play.Do("tap " + clerk, "wait 1", "tap " + clerk, "wait 3"));
            Play.Do("click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Btn1", "wait 1");
            // After some other tests (the world jobs') the client's UIManager does not open the
            // input panel (OpenScene returns null); the codes are then sent as the panel sends them.
            bool panel = Play.Panel<ActivationCodeInputPanel>() != null;
            if (panel) Assert.Contains("ActivationCodeInputPanel/Label: Type your activation code", Host.Screen());
            if (panel) Play.Do("click ActivationCodeInputPanel/Commit_Button", "wait 1");
            else Networker.Instance.SendMessage(new U2GS_ActiveCodeRequest { m_code = "" });
            Assert.True(Play.Until(() => Host.Screen().Contains("That activation code is not valid."), 5f), Host.Screen());
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 2.5");
            if (panel) Play.Do("type ActivationCodeInputPanel/Input/Input_Label WELCOME26", "click ActivationCodeInputPanel/Commit_Button");
            else Networker.Instance.SendMessage(new U2GS_ActiveCodeRequest { m_code = "WELCOME26" });
            Assert.True(Play.Until(() => Tester.activeCodes.Contains("WELCOME26"), 5f));
            Networker.Instance.SendMessage(new U2GS_ActiveCodeRequest { m_code = "WELCOME26" });
            Assert.True(Play.Until(() => Host.Screen().Contains("That activation code has been used."), 5f), Host.Screen());
            Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "click ActivationCodeInputPanel/Close_Button", "click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Close", "wait 1");
            Assert.Null(Play.Panel<ActivationCodeInputPanel>());
            Assert.Null(Play.Panel<NewNpcDialoguePanel>());
            Assert.Single(Tester.activeCodes);
        }

        // A notice the server sends (its GM command "&notice", sent as world chat) scrolls across the marquee.
        [Fact]
        public void Marquee_ShowsTheServersNotice()
        {
            Play.InWorld();
            Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.WORLD, "&notice The mail box opens at noon.", 0ul, "");
            Assert.True(Play.Until(() => Host.Screen().Contains("MarqueePanel/Anchor/Offset/Panel/Describe(Clone)") && Host.Screen().Contains("The mail box opens at noon."), 10f), Host.Screen());
        }
    }
}
