/*
 * Drives a timed stage panel that shows the current schedule number, a seconds countdown with a
 * shrinking slider, and a battle marker once time runs out. Open and Close manage a single
 * instance through UIManager. OnUIResLoaded caches the labels and localized strings and starts a
 * once-per-second CountDown tick. The schedule message anchors an end time to Time.unscaledTime,
 * and each tick recomputes the remaining seconds from that anchor, so the display does not drift
 * even if a tick is late. OnStart sends a goddess code request after a one-second delay, and the
 * acknowledgement stores the returned code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Locale;

namespace Daily
{
    public class PalacePanel : UIScene
    {
        public string m_firstEnterTips = string.Empty;
        private string m_updateTips = string.Empty;
        private string m_sucTips = string.Empty;
        private string m_failTips = string.Empty;
        private string m_scheduleText = string.Empty;
        private string m_timeText = string.Empty;
        private string m_readyText = string.Empty;
        private string m_monsterText = string.Empty;

        private ulong m_goddessCode;
        private UILabel m_schedule;
        private UILabel m_time;
        private UILabel m_timeLabel;
        private UILabel m_monster;
        private UISlider m_slider;
        private UILabel m_goddessHp;
        private UILabel m_addGoddess;
        private GameObject m_battleing;

        private int m_curCount;  //当前剩余时间
        private int m_allCount;
        private int m_endTime;
        /// <summary>
        /// Static so other code can read the current schedule without holding the panel; it is set
        /// from each schedule message and reset to 0 when the panel is destroyed.
        /// </summary>
        public static int m_pointNum;
        private static byte m_goddessSurplusHP = 0;

        /// <summary>
        /// Reuses an existing instance by reactivating its GameObject, otherwise loads the panel
        /// from its resource path; either way the returned panel is the one now on screen.
        /// </summary>
        public static PalacePanel Open()
        {
            PalacePanel ui = UIManager.Instance.FindUISceneByType<PalacePanel>(false);
            if (null == ui)
            {
                ui = UIManager.Instance.OpenScene<PalacePanel>("UI/Panel/Daily/PalacePanel", false, true);
            }
            else
            {
                ui.gameObject.SetActive(true);
            }
            return ui;
        }

        /// <summary>
        /// Does nothing when no instance is found.
        /// </summary>
        public static void Close()
        {
            PalacePanel ui = UIManager.Instance.FindUISceneByType<PalacePanel>(false);
            if (null != ui)
            {
                UIManager.Instance.CloseScene(ui, true);
            }
        }

        protected override void OnUIResLoaded()
        {
            m_slider = rootTransform.Find("Anchor/Offset/Slider").GetComponent<UISlider>();
            m_schedule = rootTransform.Find("Anchor/Offset/Schedule").GetComponent<UILabel>();
            m_timeLabel = rootTransform.Find("Anchor/Offset/TimeLabel").GetComponent<UILabel>();
            m_time = rootTransform.Find("Anchor/Offset/Time").GetComponent<UILabel>();
            m_battleing = rootTransform.Find("Anchor/Offset/battleing").gameObject;
            m_goddessHp = rootTransform.Find("Anchor/Offset/goddess").GetComponent<UILabel>();
            m_goddessHp.text = "100%";
            m_addGoddess = rootTransform.Find("Anchor/Offset/addGoddess").GetComponent<UILabel>();
            m_addGoddess.text = "0";
            m_addGoddess.gameObject.SetActive(false);
            m_monster = rootTransform.Find("Anchor/Offset/Monster").GetComponent<UILabel>();
            m_monster.text = "0";

            // The label's authored text is kept as the format string that OnNetMessage fills with
            // the schedule number, so it has to be captured before any formatted text overwrites
            // the label.
            m_scheduleText = m_schedule.text;

            m_timeText = TextManager.GetText_S(TextDef.daily_bTime);
            m_readyText = TextManager.GetText_S(TextDef.daily_rTime);

            m_firstEnterTips = TextManager.GetText_S(TextDef.daily_welcome);
            m_updateTips = TextManager.GetText_S(TextDef.daily_monsterComeTip);
            m_sucTips = TextManager.GetText_S(TextDef.daily_monsterDeadTip);
            m_failTips = TextManager.GetText_S(TextDef.daily_failTip);

            // The first tick runs immediately. Until a schedule message arrives, m_endTime is 0,
            // so CountDown takes its expired branch and shows the battle marker with a count of 0.
            InvokeRepeating("CountDown", 0.0f, 1.0f);
        }

        protected override void OnStart()
        {
            // Runs on the shared coroutine host rather than on this panel; the one-second wait
            // comes first.
            Common.Root.coro.StartCoroutine(GetGoddessGode());
        }

        protected override void OnPreDestroy()
        {
            // Stops the repeating tick so it no longer touches this panel's labels, and clears the
            // static schedule number so a later panel does not show a stale value.
            CancelInvoke("CountDown");
            m_goddessCode = 0;
            m_pointNum = 0;
        }

        private void CountDown()
        {
            // Remaining seconds are the whole-second distance to the anchored end. Example:
            // m_endTime 130 and unscaledTime 100.7 give 130 - 100 = 30.
            m_curCount = m_endTime - (int)Time.unscaledTime;

            // When the count is zero or negative, the countdown is hidden, the battle marker is
            // shown, and the count is clamped to 0 so the label and slider never show negative
            // values.
            if (m_curCount <= 0)
            {
                m_timeLabel.gameObject.SetActive(false);
                m_time.gameObject.SetActive(false);
                m_battleing.SetActive(true);
                m_curCount = 0;
            }
            else
            {
                m_timeLabel.gameObject.SetActive(true);
                m_time.gameObject.SetActive(true);
                m_battleing.SetActive(false);
            }

            m_time.text = m_curCount.ToString();

            // This is the fraction of the window still left. Example: 30 of 60 seconds gives 0.5.
            m_slider.value = (float)m_curCount / (float)(m_allCount);
        }

        /// <summary>
        /// Starts a new window. The total and the remaining count both take the server's seconds,
        /// and the end time is that many seconds after the current unscaled time, which CountDown
        /// then counts toward.
        /// </summary>
        public void OnNetMessage(Network.Messages.GS2U_CopyMapProcessCurrentScheduleSurplusSecond iMsg)
        {
            m_curCount = (int)iMsg.m_surplusSecond;
            m_allCount = (int)iMsg.m_surplusSecond;
            m_endTime = (int)Time.unscaledTime + m_allCount;
            m_schedule.text = string.Format(m_scheduleText, iMsg.m_curSchedule);
            m_pointNum = (int)iMsg.m_curSchedule;
            // Type 1 selects the "ready" caption; every other type selects the battle-time
            // caption.
            if (iMsg.m_type == 1)
            {
                m_timeLabel.text = m_readyText;
            }
            else
            {
                m_timeLabel.text = m_timeText;
            }
            m_time.text = m_curCount.ToString();
            // The bar starts full because the remaining count equals the total at this point.
            m_slider.value = 1.0f;
        }

        public static byte GetgoddessHP()
        {
            return m_goddessSurplusHP;
        }
        private void OnNetMessage(Network.Messages.GS2U_RequestGoddessCodeAck iMsg)
        {
            m_goddessCode = iMsg.m_goddessCode;
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so this delay stretches when Time.timeScale is below 1.
        /// </summary>
        IEnumerator GetGoddessGode()
        {
            yield return new WaitForSeconds(1.0f);
            RequestGoddessCode();
        }

        private void RequestGoddessCode()
        {
            Network.Messages.U2GS_RequestGoddessCode req = new Network.Messages.U2GS_RequestGoddessCode();
            Network.Networker.Instance.SendMessage(req);
        }
    }
}
