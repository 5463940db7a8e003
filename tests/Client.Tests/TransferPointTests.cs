using System.Linq;
using Common;
using MapElement;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The start map's transfer point from the program's start, over the stand-in
    /// servers: its double-tap button on the main panel jumps the role to the far pad (the trigger's
    /// destination), the landing point goes to the game server (U2GS_Telesport), and the far pad's
    /// button jumps it back.
    /// </summary>
    [Collection("Play")]
    public class TransferPointTests
    {
        const string Button = "click MainPanel/TriggerBtns/TransferTriggerBtn(Clone)#1";
        const string Stop = "drag 100 110 100 100 0.2";

        static GameServer.Role Role()
        {
            return Play.host.gameServer.world.accounts.SelectMany(a => a.roles).First(r => r.name == "Tester");
        }

        static bool Landed(float x, float z)
        {
            Vector3 at = GameUtil.GetLocalPlayer().transform.position;
            return !TransferTrigger.isInJump && Mathf.Abs(at.x - x) < 1f && Mathf.Abs(at.z - z) < 1f
                && Mathf.Abs(Role().x - x) < 1f && Mathf.Abs(Role().y - z) < 1f;
        }

        static string Where()
        {
            return "player " + GameUtil.GetLocalPlayer().transform.position + ", role " + Role().x + "," + Role().y + "\n" + Host.Screen();
        }

        // Two taps of the start pad's button (one tap within 0.3 s of the other) start the
        // jump under the transfer mask; the role lands past the far pad (44, 40), and the far pad's
        // button takes it back past the start pad (11, 10).
        [Fact]
        public void TheTransferPointJumpsToItsDestinationAndBack()
        {
            Play.InWorld();
            Assert.True(Play.Until(() => Play.inWorld && GameObject.Find("JumpPad_Start").GetComponent<TransferTrigger>().TriggerBtn.activeSelf, 20f), Where());
            Assert.Contains("TransferTriggerMaskPanel", Play.Do(Button, Button));
            Assert.True(Play.Until(() => Landed(44.74f, 40.67f), 20f), Where());
            // It lands facing the way it flew (north-east, a yaw of about 45 degrees), not turned
            // back to north.
            Assert.InRange(GameUtil.GetLocalPlayer().skin.root.eulerAngles.y, 20f, 70f);
            // A landing walks on to the last walk's target (FlyTo's continued move target, here the
            // first landing itself); a short pull of the joystick towards the pad drops it, as a
            // player would, so the way back stays where it lands.
            Assert.DoesNotContain("TransferTriggerMaskPanel", Play.Do("wait 1", Stop));

            Play.Do(Button, Button);
            Assert.True(Play.Until(() => Landed(10.26f, 9.33f), 20f), Where());
            Play.Do("wait 2");
            Assert.True(Vector3.Distance(GameUtil.GetLocalPlayer().transform.position, new Vector3(10.26f, 0, 9.33f)) < 3f, Where());
        }
    }
}
