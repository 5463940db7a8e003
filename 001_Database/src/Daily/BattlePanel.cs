/*
 * Shows the player's kill and gather progress and a remaining-time countdown during a battle
 * activity, placed next to the main panel's leave button. SetData takes a server
 * GS2U_KillPlayerNumber message. It writes each progress label as "current/needed" or as a
 * completed text with an effect, and it seeds the countdown from the remaining seconds. OnUpdate
 * then ticks CountDown about once per second until no time remains. Clicking the background sends
 * a U2GS_KillRank request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Locale;
using UI;
using Database;
using Network;
using Network.Messages;
using PelnoTra;
using PelroTo;

namespace Daily
{
    public class BattlePanel : UIScene
    {
        NetMessageReg m_msgReg;
        /// <summary>
        /// Minimum real seconds between countdown ticks. OnUpdate compares it with Time.time minus
        /// m_initTime.
        /// </summary>
        float m_waitTime = 1f;
        /// <summary>
        /// Remaining seconds of the activity. SetData sets it from the server and each tick lowers
        /// it by one. Ticking stops once it is zero or below.
        /// </summary>
        int m_endTime;
        float m_initTime;

        UILabel m_killNum;
        UILabel m_gatherNum;
        UILabel m_countDown;

        /// <summary>
        /// Clock fields split from m_endTime by GetCountDownTime and then counted down on their own
        /// by CountDown, so they must be reseeded whenever m_endTime is replaced.
        /// </summary>
        int m_hours;
        int m_minutes;
        int m_seconds;

        public void SetKillNum(int num)
        {
            m_killNum.text = num.ToString();
        }

        protected override void OnUIResLoaded()
        {
            m_killNum = rootGameObject.transform.FindChild("Anchor/Record/KillNum").GetComponent<UILabel>();

            m_gatherNum = rootGameObject.transform.FindChild("Anchor/Record_2/KillNum").GetComponent<UILabel>();

            m_countDown = rootGameObject.transform.FindChild("Anchor/Record_1/KillNum").GetComponent<UILabel>();

            // The background click handler asks the server for the kill ranking.
            UIEventListener.Get(rootGameObject.transform.FindChild("Anchor/Bg").gameObject).onClick += OnClick;
        }

        protected override void OnStart()
        {
            // Runs on the shared root coroutine runner, so it can keep waiting for MainPanel to
            // appear.
            Common.Root.coro.StartCoroutine(UpdatePosition());
        }

        public void SetData(GS2U_KillPlayerNumber msg)
        {
            // A met or exceeded target shows the completed text and plays the effect again on each
            // SetData call while it stays met.
            if (msg.m_killNumber >= msg.m_needKill)
            {
                m_killNum.text = TextManager.GetText_S(TextDef.common_CompletedStr);

                Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/vfx_25_46", new Vector3(0, 0, 0), LayerUtils.UITop, null, 1, 1, true, true);
            }
            else
            {
                // For example, 3 kills with 10 needed shows "3/10".
                m_killNum.text = msg.m_killNumber.ToString() + "/" + msg.m_needKill;
            }

            if (msg.m_gatherNumber >= msg.m_needGatherNumber)
            {
                m_gatherNum.text = TextManager.GetText_S(TextDef.common_CompletedStr);

                Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/vfx_25_46", new Vector3(0, 0, 0), LayerUtils.UITop, null, 1, 1, true, true);
            }
            else
            {
                m_gatherNum.text = msg.m_gatherNumber.ToString() + "/" + msg.m_needGatherNumber;
            }

            // Server seconds replace any running countdown, and the clock fields are reseeded from
            // them right after.
            m_endTime = (int)msg.m_remainSecond;

            GetCountDownTime(m_endTime);
        }

        /// <summary>
        /// Advances one second and borrows like a clock. For example, 1:00:00 becomes 0:59:59 and
        /// 0:05:00 becomes 0:04:59. At 0:00:00 the fields stay put.
        /// </summary>
        void CountDown()
        {
            if (m_endTime <= 0)
            {
                return;
            }

            m_endTime--;

            if (m_seconds <= 0)
            {
                if (m_minutes <= 0)
                {
                    if (m_hours <= 0)
                    {
                        return;
                    }
                    else
                    {
                        m_hours--;
                        m_minutes = 59;
                        m_seconds = 59;
                    }
                }
                else
                {
                    m_minutes--;
                    m_seconds = 59;
                }
            }
            else
            {
                m_seconds--;
            }

            string str = "{0}:{1}";
            // Only minutes and seconds reach the label, as plain integers, so 4 minutes 5 seconds
            // shows "4:5".
            m_countDown.text = string.Format(str, m_minutes, m_seconds);
        }

        void GetCountDownTime(int time)
        {
            // Splits m_endTime into clock fields. For example, 3725 gives 3725/3600 = 1 hour,
            // 125/60 = 2 minutes and 125%60 = 5 seconds.
            m_hours = m_endTime / 3600;
            m_minutes = m_endTime % 3600 / 60;
            m_seconds = m_endTime % 3600 % 60;
        }

        public override void OnUpdate()
        {
            if (m_endTime > 0)
            {
                // m_initTime starts at zero, so the first tick after data arrives can fire on the
                // next frame.
                if (Time.time - m_initTime >= m_waitTime)
                {
                    m_initTime = Time.time;
                    CountDown();
                }
            }
        }

        protected override void OnPreDestroy()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

        private void OnClick(GameObject go)
        {
            U2GS_KillRank msg = new U2GS_KillRank();
            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Polls every 0.1 s until MainPanel is open, then places this panel's Anchor relative to
        /// the leave-copy-map button in screen space.
        /// </summary>
        IEnumerator UpdatePosition()
        {
            MainPanel panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
            while (panel == null)
            {
                yield return new WaitForSeconds(0.1f);
                panel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
            }
            GameObject obj = panel.activityPanel.buttonLeaveCopyMap;
            if (obj != null)
            {
                float version = UIRoot.GetPixelSizeAdjustment(rootGameObject);
                Vector3 targetPos = UICamera.currentCamera.WorldToScreenPoint(obj.transform.position);
                // Offsets are UI pixels divided by the root's pixel-size adjustment. Subtracting
                // -130 moves the anchor right by 130/adjustment, and the next line moves it down
                // by 220/adjustment.
                targetPos.x -= -130 / version;
                targetPos.y -= 220 / version;
                rootTransform.Find("Anchor").position = UICamera.currentCamera.ScreenToWorldPoint(targetPos);
            }
        }
    }
}
