using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The leftovers of issues 25 and 17 from the program's start: the quiz's voice channel through
    /// the YIM stand-in, and the guild's loop task in the task panel, given up.
    /// </summary>
    [Collection("Play")]
    public class QuizAndTasksTests
    {
        // Job 66: the quiz panel joins the quiz room's voice channel (the YIM stand-in answers the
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
    }
}
