/*
 * Shows a small dark land overlay with rank and reward buttons, and opens only when DarkLandLogic
 * reports that the player has a camp. While the overlay is open, the main panel's top section is
 * hidden; OnPreDestroy shows everything again. Both buttons pass through OperateCD before acting.
 */
using Common;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

namespace DarkLand
{
    public class DarkLandInfoPanel : UIScene
    {
        int m_GetCountMaxDay;//一整天可获得boss最大数量
        NetMessageReg m_msgReg;
        bool m_isHideUI = false;
        /// <summary>
        /// Returns null without opening anything when there is no camp record or its camp is 0.
        /// </summary>
        public static DarkLandInfoPanel Open()
        {
            var msg = Singleton<DarkLandLogic>.Instance.MyDarkCamp;
            // 未处于黑暗大陆
            if (msg == null || msg.m_camp == 0)
            {
                return null;
            }
            DarkLandInfoPanel panel = UIManager.Instance.FindUISceneByType<DarkLandInfoPanel>();
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<DarkLandInfoPanel>("UI/Panel/DarkLand/DarkLandInfoPanel", false, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static void Close()
        {
            DarkLandInfoPanel panel = UIManager.Instance.FindUISceneByType<DarkLandInfoPanel>();
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel, true);
            }
        }

        #region func
        protected override void OnUIResLoaded()
        {
            // Points the anchor at the UI camera so the overlay is positioned against it.
            rootTransform.Find("Anchor").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;
            UIEventListener.Get(rootTransform.Find("Anchor/ButtonRank").gameObject).onClick += OnRank;
            UIEventListener.Get(rootTransform.Find("Anchor/ButtonReward").gameObject).onClick += OnReward;
            SetMainPanelShow(false);
            m_GetCountMaxDay = Database.Cfgglobalsetup.GetInt("dark_maximum");
            m_msgReg = new NetMessageReg(
               NetMessageReg.Bind<GS2U_SendPlayerDailyCountList>(OnNetMessage));
        }

        /// <summary>
        /// Restores what OnUIResLoaded hid and drops the message binding; the UIManager check
        /// covers teardown after the manager is gone.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (UIManager.Instance != null)
            {
                UIManager.Instance.ShowAll();
                SetMainPanelShow(true);
            }

            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }
        #endregion

        #region handler
        void OnNetMessage(GS2U_SendPlayerDailyCountList iMsg)
        {

        }

        void OnRank(GameObject go)
        {
            // OpCdHandle gates each button with its own id, 0 here and 1 for rewards; a false
            // result drops the click.
            if(!OperateCD.OpCdHandle((byte)0,false))
            {
                return;
            }
            U2GS_DarknessRank msg = new U2GS_DarknessRank();
            Networker.Instance.SendMessage(msg);
        }

        void OnReward(GameObject go)
        {
            if (!OperateCD.OpCdHandle(1, false))
            {
                return;
            }
            DarkLandRewardPanel.Open();
        }
        #endregion

        #region logic
        /// <summary>
        /// 设置左上+右边面板是否显示
        /// </summary>
        private void SetMainPanelShow(bool toShow)
        {
            MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (main != null)
            {
                main.SetTopShow(toShow);
            }
        }

        /// <summary>
        /// Once the task tips panel can open, m_isHideUI latches to true and every later frame
        /// returns at the first check.
        /// </summary>
        public override void OnUpdate()
        {
            if (m_isHideUI == true)
                return;

            if (Singleton<TaskManager>.Instance.CouldOpenTaskTipsPanel() == false)
                return;

            m_isHideUI = true;
            return;
        }
        #endregion
    }
}
