// The phone binding from the start: the welfare panel's page posts the number to the sign-in
// service stand-in (EveData "auth"), the code it made binds the phone through the game server stand-in.
using System.Linq;
using Common;
using Xunit;

namespace Client.Tests
{
    [Collection("Play")]
    public class PhoneBindingTests
    {
        const string Page = "NewWelfarePanel/PanelOffset/Content/MobileCheck/";

        static GameServer.Role Tester
        {
            get { return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester"); }
        }

        // The page shows the reward; an empty number and a wrong code are refused; the code sent binds the
        // phone (the page turns to its claim), then the reward is taken into the bag.
        [Fact]
        public void PhoneBinding_BindsWithTheSentCode()
        {
            Play.InWorld();
            for (int i = 0; i < 2 && Play.Panel<MainMenuPanel>() == null; i++) Play.Do("wait 1.6", "click MainPanel/BottomLeft/System");
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/26", "wait 2");
            string page = Play.Do("click NewWelfarePanel/PublicUI/TogglesOffset/Toggles/MobileBind#1", "wait 1");
            Assert.Contains("MobileCheck\n  Title: Bind your phone number for a reward", page.Replace("\r", ""));
            Assert.Contains("Goods/26001/Num: 2", page);

            Assert.Contains("Enter a correct 11-digit phone number.", Play.Do("click " + Page + "InputMobileNum/Button", "wait 1"));
            Play.Do("type " + Page + "InputMobileNum 13800138000", "click " + Page + "InputMobileNum/Button");
            Assert.True(Play.Until(() => GameServer.SmsService.Sent.Values.Any(v => v.tell == "13800138000"), 5f));
            string code = GameServer.SmsService.Sent.Values.Last(v => v.tell == "13800138000").code;

            Play.Do("wait 1", "type " + Page + "InputVerify 000000", "click " + Page + "InputVerify/Button");
            Assert.True(Play.Until(() => Host.Screen().Contains("The verification code is wrong."), 5f), Host.Screen());
            Assert.Equal(0UL, Tester.phone);

            Play.Do("type " + Page + "InputVerify " + code, "click " + Page + "InputVerify/Button", "wait 1");
            Assert.Equal(13800138000UL, Tester.phone);
            Assert.False(Enabled("InputVerify/Button"));
            Assert.True(Enabled("ReceiveButton"));
            int chests = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(26001);
            Assert.Contains("Sign-in Chest[-]  x2", Play.Do("click " + Page + "ReceiveButton", "wait 1"));
            Assert.True(Tester.phoneRewardTaken);
            Assert.Equal(chests + 2, Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(26001));
            Assert.False(Enabled("ReceiveButton"));

            if (Host.Screen().Contains("SysTemMessagePanel/Anchor/Offset/ButtonOne")) Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne");
            Play.Do("click NewWelfarePanel/PublicUI/TopLeft/Close", "wait 1.6", "click MainPanel/BottomLeft/System");
            if (Play.Panel<MainMenuPanel>() != null) Play.Do("click MainMenuPanel/Anchor/Offset/CloseBtn");
            Assert.Null(Play.Panel<MainMenuPanel>());
        }

        /// <summary>Whether a button of the page takes clicks (the page greys a button and turns its collider off).</summary>
        static bool Enabled(string button)
        {
            return Host.Find(Page + button).GetComponent<UnityEngine.BoxCollider>().enabled;
        }
    }
}
