/*
 * Shows a confirm dialog for entering a rift, with the remaining attempts and a countdown taken
 * from the server's NPC info. Open stores that info on the instance, and Reset turns its disappear
 * time into an end time based on Time.unscaledTime and fills both labels. A once-per-second
 * CountDown refreshes the seconds label and closes the panel once the count drops below zero.
 * Confirm sends an enter request built from the stored group and map ids, then closes the panel;
 * Cancel and the close button only close it.
 */
using UnityEngine;
using Common;
using Network.Messages;
using Locale;

namespace Daily
{
    public class RiftPanel : UIScene
    {
        private string m_incomeText = string.Empty;
        private string m_timeText = string.Empty;

        private UILabel m_income;
        private UILabel m_time;
        private GS2U_RequestRiftNpcInfo m_info;

        private int m_curCount;
        private int m_endCount;

        public static RiftPanel Open(GS2U_RequestRiftNpcInfo info)
        {
            RiftPanel ui = UIManager.Instance.FindUISceneByType<RiftPanel>(false);
            if (null == ui)
            {
                ui = UIManager.Instance.OpenScene<RiftPanel>("UI/Panel/Daily/RiftPanel", true, true);
            }
            else
            {
                ui.gameObject.SetActive(true);
            }

            // The info is assigned on both the new-instance and the reused-instance paths. Reset
            // reads it, and OnComfirm reads it again.
            ui.m_info = info;

            return ui;
        }

        protected override void OnUIResLoaded()
        {
            m_incomeText = TextManager.GetText_S(TextDef.daily_remainCount);
            m_timeText = TextManager.GetText_S(TextDef.daily_remainTime);
            rootTransform.Find("Anchor/Offset/ButtonConfirm/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.I_12);
            rootTransform.Find("Anchor/Offset/ButtonCancel/Label").GetComponent<UILabel>().text = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonConfirm").gameObject).onClick = OnComfirm;
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonCancel").gameObject).onClick = OnCancel;
			// The close button shares the cancel handler, so both paths close without sending a
			// request.
			UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnCancel;

            m_income = rootTransform.Find("Anchor/Offset/IncomeTips").GetComponent<UILabel>();
            m_time = rootTransform.Find("Anchor/Offset/TimeTips").GetComponent<UILabel>();
            m_income.text = "";
            m_time.text = "";
        }

        protected override void OnStart()
        {
            Reset();
            // Reset runs before the first tick, so CountDown starts from an anchored end time
            // whenever info is present.
            InvokeRepeating("CountDown", 0, 1.0f);
        }

        protected override void OnPreDestroy()
        {
            CancelInvoke("CountDown");
        }

        /// <summary>
        /// Returns before touching the labels when no info is set, which leaves them empty as
        /// OnUIResLoaded set them. Example: a disappear time of 10 at unscaledTime 50.3 gives
        /// m_endCount 60.
        /// </summary>
        public void Reset()
        {
            if (null == m_info)
            {
                return;
            }
            
            m_curCount = (int)m_info.m_disappearTime;
            m_endCount = (int)Time.unscaledTime + m_curCount;

            m_income.text = string.Format(m_incomeText, m_info.m_surplusTimes);
            m_time.text = string.Format(m_timeText, m_curCount);
        }

        private void CountDown()
        {
            m_curCount = m_endCount - (int)Time.unscaledTime;
            m_time.text = string.Format(m_timeText, m_curCount);

            // The test is strictly less than zero, so 0 stays on screen for a full tick. On the
            // next tick the label is set to -1 just before the close.
            if (m_curCount < 0)
            {
                UIManager.Instance.CloseScene(this, true);
            }
        }

        /// <summary>
        /// The request is sent only when info is present, but the panel closes in both cases.
        /// </summary>
        private void OnComfirm(GameObject go)
        {
            if (null != m_info)
            {
                U2GS_RequestEnterRift req = new U2GS_RequestEnterRift();
                req.m_groupID= m_info.m_groupID;
                req.m_bitplaneMapID = m_info.m_bitplaneMapID;
                Network.Networker.Instance.SendMessage(req);
            }
            UIManager.Instance.CloseScene(this, true);
        }

        private void OnCancel(GameObject go)
        {
            UIManager.Instance.CloseScene(this, true);
        }
    }

}
