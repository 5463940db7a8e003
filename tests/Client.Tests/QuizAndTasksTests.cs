using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// What was left of the activities, part two, and of the world jobs, from the program's start:
    /// the quiz's voice channel through the YIM stand-in, the chaos field's battle panels, and the
    /// guild's loop task in the task panel, given up.
    /// </summary>
    [Collection("Play")]
    public class QuizAndTasksTests
    {
        // The quiz panel joins the quiz room's voice channel (the YIM stand-in answers the
        // join); a held voice button records an answer, which goes to the room and shows as the
        // role's voice bubble; the bubble plays it back.
        [Fact]
        public void QuizVoiceChannelCarriesAVoiceAnswer()
        {
            Play.InWorld();
            const string Limited = "DailyPanel/PanelOffset/limit/LimitList(Clone)";
            const string Voice = "AllPeopleAnswerPanel/PanelOffset/rightBottom/Input/Voice";
            List<string> logs = new List<string>();
            Application.LogCallback keep = (text, stack, type) => logs.Add(text);
            Application.logMessageReceived += keep;
            try
            {
                Play.Do("click MainPanel/TopRight/PlayMethod", "wait 1", "click DailyPanel/PublicUI/TogglesOffset/Toggles/2", "wait 0.5",
                    "click " + Limited + "/dailys/grid/AllPeopleAnswer/BG", "click " + Limited + "/awards/btn", "wait 2");
                Assert.Contains(logs, l => l.Contains("语音频道 1") && l.EndsWith("True"));
                Assert.Contains("AudioRecordPanel/Anchor/Desc: Recording... release to send", Play.Do("press " + Voice + " down", "wait 1.5"));
                Play.Do("press " + Voice + " up", "wait 1.5");
                Assert.Contains(logs, l => l.Contains("OnSendAudioMessageStatus: Success"));
                string played = Play.Do("click AllPeopleAnswerPanel/PanelOffset/right/panel/grid/meTmp(Clone)/Voice", "wait 0.5");
                Assert.Contains("AudioPlayPanel/Anchor/Desc: ", played);
            }
            finally
            {
                Application.logMessageReceived -= keep;
                if (Play.Panel("AudioPlayPanel") != null) UIManager.Instance.CloseScene(Play.Panel("AudioPlayPanel"));
                AllPeopleAnswerPanel.Close();
                if (Play.Panel<NewDailyPanel>() != null) UIManager.Instance.CloseScene(Play.Panel<NewDailyPanel>());
            }
        }

        // The guild panel's task button takes on the guild's loop task (after the client's
        // own box); the task panel opens on it, on the guild page; its give-up button (after the
        // box) drops it at the stand-in and the page shows it given up, without its buttons, and
        // the dropped task's map routes no longer listen for scene changes.
        [Fact]
        public void GuildLoopTaskIsTakenAndGivenUp()
        {
            Play.InWorld();
            GameServer.Role role = Play.host.gameServer.Players.First().role;
            const string Page = "TaskPanel/PanelOffset/Switch/Guild/";
            System.Func<List<object>> routes = () => Game.Sig.scene.emit_EnterScene.GetInvocationList().Select(d => d.Target).Where(t => t != null && t.GetType().Name == "GotoTargetMapAction").ToList();
            List<object> routesBefore = routes();
            Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            if (Play.Panel<MainMenuPanel>() == null) Play.Do("click MainPanel/BottomLeft/System", "wait 1.6");
            Play.Do("click MainMenuPanel/Anchor/Offset/Grid/15", "wait 2");
            try
            {
                Assert.Contains("InformationText/Text: Take on the guild's tasks? 20 left today.", Play.Do("click MyGuildPanel/BtnGH", "wait 1"));
                string page = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 2");
                Assert.Contains("Guild task accepted.", page);
                Assert.Contains("TogglesOffset/Toggles/3/Name: Daily", page);
                Assert.Contains(Page + "RightBottom/TaskContent/Target: Hunt a Forest Wolf for the guild(0/1)", page);
                Assert.Equal(2501, role.loopTask);
                List<object> taken = routes().Except(routesBefore).ToList();
                Assert.NotEmpty(taken);
                Assert.Contains("InformationText/Text: Give up this guild task?", Play.Do("click " + Page + "Below/giveUpbtn", "wait 1"));
                string after = Play.Do("click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 2");
                Assert.True(role.loopTaskGivenUp);
                Assert.DoesNotContain(role.tasks, t => t.id == 2501);
                Assert.DoesNotContain(Page + "Below/giveUpbtn/Label", after);
                Assert.Empty(taken.Intersect(routes()));
            }
            finally
            {
                if (Play.Panel("TaskPanel") != null) UIManager.Instance.CloseScene(Play.Panel("TaskPanel"));
                if (Play.Panel("MyGuildPanel") != null) UIManager.Instance.CloseScene(Play.Panel("MyGuildPanel"));
            }
        }

        // The herald's daily enter (DailyType 8, the battle) takes the role into the chaos
        // field, an all-field battle copy: BattlePanel opens on entering; its tap asks for the kill
        // ranking and BattleRankPanel lists it; leaving the copy brings the role back.
        [Fact]
        public void ChaosFieldShowsTheBattleAndItsKillRanking()
        {
            Play.InWorld();
            string herald = "[Root]/[SceneRoot]/[EntityContainer]/[Npc]/[Npc_" + (0x50000000UL + 5) + "]";
            Assert.Contains("NewNpcPanel/NpcName: Herald Tor", Play.Do("tap " + herald, "wait 1", "tap " + herald, "wait 3"));
            try
            {
                string field = Play.Do("click NewNpcDialoguePanel/Anchor/Offset/NewNpcPanel/Btn1", "wait 4");
                Assert.Contains("MapName/BackPanel/Name: Chaos Field", field);
                Assert.Contains("BattlePanel/Anchor/Bg/Label: Kill ranking", field);
                string rank = Play.Do("click BattlePanel/Anchor/Bg", "wait 1");
                Assert.Contains("BattleRankPanel/Anchor/Rank/List/Grid/1/Value: 10", rank);
                Assert.Contains("BattleRankPanel/Anchor/Rank/List/Grid/2/Value: 7", rank);
                Play.Do("click BattleRankPanel/Anchor/Bg", "wait 0.5");
                Assert.Null(Play.Panel("BattleRankPanel"));
            }
            finally
            {
                Play.Do("click MainPanel/TopRight/ActivityOffset/LeaveCopyMap", "wait 0.5", "click SysTemMessagePanel/Anchor/Offset/ButtonOne", "wait 4");
                // Leaving the field keeps BattlePanel (the client only logs there): closed here.
                if (Play.Panel("BattlePanel") != null) UIManager.Instance.CloseScene(Play.Panel("BattlePanel"));
                if (Play.Panel("NewNpcDialoguePanel") != null) UIManager.Instance.CloseScene(Play.Panel("NewNpcDialoguePanel"));
            }
            Assert.Equal(1001u, Play.host.gameServer.Players.First().role.mapId);
        }
    }
}
