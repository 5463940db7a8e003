/*
 * Shows the dark land camp-selection screen: two ranked player lists side by side, a camp-balance
 * tip, the player's own rank row and a boss countdown. Open fills the tip and both lists from a
 * GS2U_SelectCamp message, and reuses a panel that is already open if it finds one. OnUIResLoaded
 * must run before those fill methods, because it looks up every label, list and button they write
 * to. It also requests the player's own standing and starts a countdown that runs once a second.
 * Each join button stores the chosen camp in m_campSelect and opens a confirm dialog, and the
 * dialog's confirm button sends that camp to the server.
 */
using Common;
using Locale;
using Network;
using Network.Messages;
using System.Collections.Generic;
using UnityEngine;

namespace DarkLand
{
    public class DarkLandGroupPanel : UIScene
    {
        #region self member
        /// <summary>
        /// Own-standing row, holding separate camp 1 and camp 2 variants; UpdateSelfRank shows at
        /// most one of them.
        /// </summary>
        private Transform m_selfTrans;
        private Transform m_selfpositive;
        private Transform m_selfnagetive;

        private GameObject m_SelfBtn;

        /// <summary>
        /// Boss display name, cached by UpdateSelfRank and read by CountDown each second.
        /// </summary>
        private string m_monsterName;
        private UILabel m_monsterInfo;

        /// <summary>
        /// Subscription for GS2U_SelfDarkness, created in OnUIResLoaded and disposed in
        /// OnPreDestroy.
        /// </summary>
        private NetMessageReg m_msgReg;
        private UILabel m_tip1;
        private UILabel m_tip2;

        #endregion

        /// <summary>
        /// Works whether or not the panel is already open: a found instance is reactivated and
        /// refilled with the new data instead of being created again.
        /// </summary>
        public static DarkLandGroupPanel Open(GS2U_SelectCamp data)
        {
            DarkLandGroupPanel panel = UIManager.Instance.FindUISceneByType<DarkLandGroupPanel>();
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<DarkLandGroupPanel>("UI/Panel/DarkLand/DarkLandGroupPanel", true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            // These calls write to fields that OnUIResLoaded assigns, so the panel's resources
            // must be loaded by this point.
            panel.DisPlayTip(data);
            panel.DisplayPositiveList(data.m_camp1, data.m_cam1Num, data.m_cam2Num);
            panel.DisplayOtherList(data.m_camp2, data.m_cam1Num, data.m_cam2Num);
            return panel;
        }

        /// <summary>
        /// Builds the first tip line from how far apart the two camp counts are, looking the gap up
        /// in the darkness_buff table.
        /// </summary>
        public void DisPlayTip(GS2U_SelectCamp Data)
        {
            double povalue = 1;
            uint value = 0;

            // Each row is [min, max, bonus] and matches when min <= difference < max.
            float[][] numArr = Database.Cfgglobalsetup.GetFloatArray_2d("darkness_buff");
            if (numArr != null && Data != null)
            {
                // Subtracting the smaller count from the larger avoids unsigned wrap-around; for
                // example, counts of 10 and 4 give 6 whichever camp is larger.
                if (Data.m_cam1Num > Data.m_cam2Num)
                {
                    value = Data.m_cam1Num - Data.m_cam2Num;
                }
                else
                {
                    value = Data.m_cam2Num - Data.m_cam1Num;
                }
                // The first matching row wins. With a row [5, 10, 20], a gap of 6 sets povalue to
                // 20; if no row matches, povalue stays 1.
                for (int i = 0, len = numArr.Length; i < len; i++)
                {
                    if (numArr[i] != null && numArr[i].Length >= 3 && value >= numArr[i][0] && value < numArr[i][1])
                    {
                        povalue = numArr[i][2];
                        break;
                    }
                }
            }
            string campName = TextManager.GetText_S(TextDef.darkLandCampName1);
            // The named camp is the one with fewer players. When camp 1 leads, camp 2's name is
            // used; otherwise camp 1's name stays, including on a tie.
            if (Data != null && Data.m_cam2Num < Data.m_cam1Num)
            {
                campName = TextManager.GetText_S(TextDef.darkLandCampName2);
            }
            string text = null;
            // Equal counts, or missing data, give a gap of 0, which switches to the plain
            // player-count tip instead of the rate tip.
            if (value != 0)
            {
                // The cast truncates, so a table value of 1.5 prints as 1.
                text = string.Format(TextManager.GetText_S(TextDef.darkLandRateTip1), campName, (int)povalue);
            }
            else
            {
                text = TextManager.GetText_S(TextDef.darkLandNumberTip);
            }

            // The second part is always appended, formatted with the fixed value 2.
            m_tip1.text = text + "," + string.Format(TextManager.GetText_S(TextDef.darkLandRateTip2), 2);
        }
        /// <summary>
        /// Resolves every child control once; the child named "0" in each list becomes the row
        /// template used by the display methods.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            UIEventListener.Get(rootTransform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
            m_tip1 = rootTransform.Find("Anchor/Static/Tip1").GetComponent<UILabel>();
            m_tip2 = rootTransform.Find("Anchor/Static/Tip2").GetComponent<UILabel>();

            m_list = rootTransform.Find("Anchor/Positive/List");
            m_node = m_list.Find("0");
            m_number = rootTransform.Find("Anchor/Positive/Number").GetComponent<UILabel>();
            m_button = rootTransform.Find("Anchor/Positive/Button");
            UIEventListener.Get(m_button.gameObject).onClick += OnButtonPositive;

            m_listOther = rootTransform.Find("Anchor/Negative/List");
            m_nodeOther = m_listOther.Find("0");
            m_numberOther = rootTransform.Find("Anchor/Negative/Number").GetComponent<UILabel>();
            m_buttonOther = rootTransform.Find("Anchor/Negative/Button");
            UIEventListener.Get(m_buttonOther.gameObject).onClick += OnButtonOther;
            rootTransform.Find("Anchor/Positive/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.darkLandCampName1);
            rootTransform.Find("Anchor/Negative/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.darkLandCampName2);

            m_selfTrans = rootTransform.Find("Anchor/Self");
            m_SelfBtn = m_selfTrans.Find("Button").gameObject;
            UIEventListener.Get(m_SelfBtn).onClick += SelfButtonClick;
            m_selfpositive = m_selfTrans.Find("Positive");
            m_selfnagetive = m_selfTrans.Find("Negative");
            // Asks the server for the player's own standing; the reply arrives through the
            // GS2U_SelfDarkness binding set up at the end of this method.
            SendSelfMsg();

            m_monsterInfo = rootTransform.Find("Anchor/Monster").GetComponent<UILabel>();

            // Runs CountDown immediately and then every second; DarkLandLogic can also trigger it
            // through selfDarknessCallBack.
            InvokeRepeating("CountDown", 0, 1);
            Singleton<DarkLandLogic>.Instance.selfDarknessCallBack += CountDown;

            m_msgReg = new NetMessageReg(
              NetMessageReg.Bind<GS2U_SelfDarkness>(OnNetMessage));
        }

        void SendSelfMsg()
        {
            U2GS_SelfDarkness selfMsg = new U2GS_SelfDarkness();
            Networker.Instance.SendMessage(selfMsg);
        }

        /// <summary>
        /// Undoes OnUIResLoaded: removes cloned rows, the message binding, the repeating invoke and
        /// the callback subscription.
        /// </summary>
        protected override void OnPreDestroy()
        {
            // Counting down to 1 leaves child 0 alone, which is expected to be the template row
            // found in OnUIResLoaded.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
            for (int i = m_listOther.childCount - 1; i > 0; i--)
            {
                Destroy(m_listOther.GetChild(i).gameObject);
            }
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

            this.CancelInvoke("CountDown");
            // DarkLandLogic may already be gone during teardown, hence the check before
            // unsubscribing.
            if (Singleton<DarkLandLogic>.Instance != null)
            {
                Singleton<DarkLandLogic>.Instance.selfDarknessCallBack -= CountDown;
            }
        }

        void OnClose(GameObject go)
        {
            Common.UIManager.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// Refreshes the own-standing row and boss data from the message kept in DarkLandLogic, and
        /// returns early until the resources are loaded.
        /// </summary>
        void UpdateSelfRank()
        {
            if (!base.hasLoaded)
            {
                return;
            }

            GS2U_SelfDarkness msg = Singleton<DarkLandLogic>.Instance.SelfDarkNess;

            UILabel rankLabel = null;
            UISprite rankSpr = null;
            UILabel nameLabel = null;
            UILabel valueLabel = null;
            // A positive camp means the player has already joined, so both join buttons are hidden
            // and the row for that camp is shown.
            if (msg != null && msg.m_self != null && msg.m_self.m_camp > 0)
            {
                m_selfTrans.gameObject.SetActive(true);
                m_button.gameObject.SetActive(false);
                m_buttonOther.gameObject.SetActive(false);
                if (msg.m_self.m_camp == 1)
                {
                    m_selfpositive.gameObject.SetActive(true);
                    m_selfnagetive.gameObject.SetActive(false);
                    rankLabel = m_selfpositive.FindChild("Rank").GetComponent<UILabel>();
                    nameLabel = m_selfpositive.FindChild("Name").GetComponent<UILabel>();
                    valueLabel = m_selfpositive.FindChild("Value").GetComponent<UILabel>();
                    rankSpr = m_selfpositive.FindChild("RankSpr").GetComponent<UISprite>();
                }
                if (msg.m_self.m_camp == 2)
                {
                    m_selfpositive.gameObject.SetActive(false);
                    m_selfnagetive.gameObject.SetActive(true);
                    rankLabel = m_selfnagetive.FindChild("Rank").GetComponent<UILabel>();
                    nameLabel = m_selfnagetive.FindChild("Name").GetComponent<UILabel>();
                    valueLabel = m_selfnagetive.FindChild("Value").GetComponent<UILabel>();
                    rankSpr = m_selfnagetive.FindChild("RankSpr").GetComponent<UISprite>();
                }
                // Ranks 1 to 3 use a medal sprite whose suffix is the rank minus one, so rank 2
                // gives "Rank_0_1"; higher ranks show the number as text.
                if (msg.m_self.m_rank <= 3)
                {
                    rankSpr.gameObject.SetActive(true);
                    rankLabel.gameObject.SetActive(false);
                    rankSpr.spriteName = "Rank_0_" + (msg.m_self.m_rank - 1);
                }
                else
                {
                    rankSpr.gameObject.SetActive(false);
                    rankLabel.gameObject.SetActive(true);
                    rankLabel.text = msg.m_self.m_rank.ToString();
                }
                valueLabel.text = msg.m_self.m_integral.ToString();
                nameLabel.text = PelnoTra.LPersistentData.localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name);
            }
            else
            {
                m_selfTrans.gameObject.SetActive(false);
            }

            // 更新讨伐boss信息
            if (msg != null)
            {
                Database.Cfgmonster bossData = Database.Cfgmonster.GetFromDict((int)msg.m_bossID);
                if (bossData != null)
                {
                    m_monsterName = bossData.ShowName;
                }
                // 倒计时
                if (msg.m_syFreshTime > 0)
                {
                    // Turns the remaining seconds into an absolute unscaledTime deadline stored
                    // back in the shared message. For example, 120 remaining at time 50 becomes
                    // 170, which CountDown at time 80 shows as 90 seconds left.
                    msg.m_syFreshTime = msg.m_syFreshTime + (uint)Time.unscaledTime;
                }
            }
        }

        /// <summary>
        /// The refresh reads the SelfDarkNess stored in DarkLandLogic, not iMsg, so it shows
        /// whatever that singleton holds.
        /// </summary>
        void OnNetMessage(GS2U_SelfDarkness iMsg)
        {
            var msg = Singleton<DarkLandLogic>.Instance.SelfDarkNess;
            UpdateSelfRank();
        }

        void SelfButtonClick(GameObject obj)
        {
            Singleton<Daily.DailyManager>.Instance.OnPanelButtonClick(Daily.DailyType.DarkLand);
        }

        /// <summary>
        /// Writes the boss name and time left into the monster label; nothing is written while no
        /// boss id is set.
        /// </summary>
        public void CountDown()
        {
            if (!base.hasLoaded)
            {
                return;
            }
            // 倒计时
            var msg = Singleton<DarkLandLogic>.Instance.SelfDarkNess;
            if(msg != null && msg.m_bossID > 0)
            {
                int time = (int)msg.m_syFreshTime - (int)Time.unscaledTime;
                // Clamped so that a passed deadline shows zero instead of a negative value being
                // cast to ulong.
                if (time <= 0)
                {
                    time = 0;
                }
                m_monsterInfo.text = string.Format(TextManager.GetText_S(TextDef.darkLandMonsterTime), m_monsterName, GameTime.GetTimeDescrip((ulong)time));
            }
        }

        /// <summary>
        /// Confirm callback of the join dialog; sends whichever camp the last join button recorded
        /// in m_campSelect.
        /// </summary>
        void ComfirmBuyHandle(GameObject go)
        {
            U2GS_SelectCamp msg = new U2GS_SelectCamp();
            msg.m_camp = m_campSelect;
            Networker.Instance.SendMessage(msg);
        }

        #region positive
        /// <summary>
        /// Holds 1 or 2, set by OnButtonPositive or OnButtonOther just before the confirm dialog
        /// opens.
        /// </summary>
        byte m_campSelect;
        Transform m_list;
        Transform m_node;
        UILabel m_number;
        Transform m_button;
        /// <summary>
        /// Fills the camp 1 list, reusing rows named by their index and cloning the template only
        /// for indexes that have no row yet.
        /// </summary>
        public void DisplayPositiveList(List<DarknessPlayerRank> ary, uint camp1Count, uint camp2Count)
        {
            // The template, named "0", doubles as the first row: it is hidden here and switched
            // back on by the loop only when the list has at least one entry.
            m_node.gameObject.SetActive(false);
            ulong selfRoleId = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            int index = 0;

            float y = m_node.GetComponent<BoxCollider>().size.y;
            float panelHalfWidth = (int)(m_list.GetComponent<UIPanel>().baseClipRegion.w / 2);
            float itemHalfWidth = y / 2;
            // Rows left over from a longer earlier list are hidden after the loop.
            for (int i = 0; ary != null && i < ary.Count; i++)
            {
                DarknessPlayerRank msg = ary[i];

                Transform t = m_list.Find(index.ToString());
                if (t == null)
                {
                    t = (Instantiate(m_node.gameObject) as GameObject).transform;
                    t.name = index.ToString();
                    // Setting the parent keeps the world scale, so the local scale is reset to one
                    // afterwards.
                    t.parent = m_list;
                    t.localScale = Vector3.one;
                }
                t.gameObject.SetActive(true);
                UILabel rankLabel = t.Find("Rank").GetComponent<UILabel>();
                UILabel nameLabel = t.Find("Name").GetComponent<UILabel>();
                UILabel valueLabel = t.Find("Value").GetComponent<UILabel>();
                UISprite rankSpr = t.Find("RankSpr").GetComponent<UISprite>();
                if (msg.m_rank <= 3)
                {
                    rankSpr.gameObject.SetActive(true);
                    rankLabel.gameObject.SetActive(false);
                    rankSpr.spriteName = "Rank_0_" + (msg.m_rank - 1);
                }
                else
                {
                    rankSpr.gameObject.SetActive(false);
                    rankLabel.gameObject.SetActive(true);
                    rankLabel.text = msg.m_rank.ToString();
                }
                nameLabel.text = msg.m_roleName;
                valueLabel.text = msg.m_integral.ToString();
                index++;
            }
            // Hides rows left over from a longer earlier call; for example, 5 rows before and 3
            // entries now hides rows "3" and "4".
            for (int i = 0; i < m_list.childCount; i++)
            {
                Transform c = m_list.GetChild(i);
                int n;
                if (c != m_node && int.TryParse(c.name, out n) && n >= index)
                {
                    c.gameObject.SetActive(false);
                }
            }
            // Repositions the grid after the set of active rows has changed.
            m_list.GetComponent<UIGrid>().Reposition();
            // Compares camp 1 with camp 2 from this side's point of view: more players shows the
            // green text, fewer shows the red text, and a tie uses the colour (219, 89, 59).
            if (camp1Count > camp2Count)
            {
                m_number.text = TextManager.GetText_S(TextDef.darkLandNumber1);
                m_number.color = Color.green;
            }
            else if (camp1Count < camp2Count)
            {
                m_number.text = TextManager.GetText_S(TextDef.darkLandNumber2);
                m_number.color = Color.red;
            }
            else
            {
                m_number.text = TextManager.GetText_S(TextDef.darkLandNumber3);
                m_number.color = new Color(219f / 255, 89f / 255, 59f / 255);
            }
        }

        /// <summary>
        /// Records camp 1 and asks for confirmation; only the confirm button carries a handler, so
        /// cancelling sends nothing.
        /// </summary>
        void OnButtonPositive(GameObject go)
        {
            m_campSelect = 1;
            ButtonInformation cButtonInfoR = new ButtonInformation();
            cButtonInfoR.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            cButtonInfoR.buttonDelegate = ComfirmBuyHandle;
            ButtonInformation cButtonInfoR1 = new ButtonInformation();
            cButtonInfoR1.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            cButtonInfoR1.buttonFunc = null;

            string text = string.Format(TextManager.GetText_S(TextDef.darkJoinTip), TextManager.GetText_S(TextDef.darkLandCampName1));
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, cButtonInfoR, cButtonInfoR1, 0, MsgPriority.Low, true, true);
        }
        #endregion positive

        #region negative
        Transform m_listOther;
        Transform m_nodeOther;
        UILabel m_numberOther;
        Transform m_buttonOther;
        /// <summary>
        /// Mirrors DisplayPositiveList for the camp 2 list, with the count comparison reversed so
        /// each side's label is judged against the other camp.
        /// </summary>
        public void DisplayOtherList(List<DarknessPlayerRank> ary, uint camp1Count, uint camp2Count)
        {
            m_nodeOther.gameObject.SetActive(false);
            ulong selfRoleId = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            int index = 0;

            float y = m_nodeOther.GetComponent<BoxCollider>().size.y;
            float panelHalfWidth = (int)(m_listOther.GetComponent<UIPanel>().baseClipRegion.w / 2);
            float itemHalfWidth = y / 2;
            for (int i = 0; ary != null && i < ary.Count; i++)
            {
                DarknessPlayerRank msg = ary[i];

                Transform t = m_listOther.Find(index.ToString());
                if (t == null)
                {
                    t = (Instantiate(m_nodeOther.gameObject) as GameObject).transform;
                    t.name = index.ToString();
                    t.parent = m_listOther;
                    t.localScale = Vector3.one;
                }
                t.gameObject.SetActive(true);
                UILabel rankLabel = t.Find("Rank").GetComponent<UILabel>();
                UILabel nameLabel = t.Find("Name").GetComponent<UILabel>();
                UILabel valueLabel = t.Find("Value").GetComponent<UILabel>();
                UISprite rankSpr = t.Find("RankSpr").GetComponent<UISprite>();
                if (msg.m_rank <= 3)
                {
                    rankSpr.gameObject.SetActive(true);
                    rankLabel.gameObject.SetActive(false);
                    rankSpr.spriteName = "Rank_0_" + (msg.m_rank - 1);
                }
                else
                {
                    rankSpr.gameObject.SetActive(false);
                    rankLabel.gameObject.SetActive(true);
                    rankLabel.text = msg.m_rank.ToString();
                }
                nameLabel.text = msg.m_roleName;
                valueLabel.text = msg.m_integral.ToString();
                index++;
            }
            for (int i = 0; i < m_listOther.childCount; i++)
            {
                Transform c = m_listOther.GetChild(i);
                int n;
                if (c != m_nodeOther && int.TryParse(c.name, out n) && n >= index)
                {
                    c.gameObject.SetActive(false);
                }
            }
            m_listOther.GetComponent<UIGrid>().Reposition();

            if (camp1Count < camp2Count)
            {
                m_numberOther.text = TextManager.GetText_S(TextDef.darkLandNumber1);
                m_numberOther.color = Color.green;
            }
            else if (camp1Count > camp2Count)
            {
                m_numberOther.text = TextManager.GetText_S(TextDef.darkLandNumber2);
                m_numberOther.color = Color.red;
            }
            else
            {
                m_numberOther.text = TextManager.GetText_S(TextDef.darkLandNumber3);
                m_numberOther.color = new Color(219f / 255, 89f / 255, 59f / 255);
            }
        }

        /// <summary>
        /// Same as OnButtonPositive, but records camp 2 and names camp 2 in the dialog text.
        /// </summary>
        void OnButtonOther(GameObject go)
        {
            m_campSelect = 2;
            ButtonInformation cButtonInfoR = new ButtonInformation();
            cButtonInfoR.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            cButtonInfoR.buttonDelegate = ComfirmBuyHandle;
            ButtonInformation cButtonInfoR1 = new ButtonInformation();
            cButtonInfoR1.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            cButtonInfoR1.buttonFunc = null;

            string text = string.Format(TextManager.GetText_S(TextDef.darkJoinTip), TextManager.GetText_S(TextDef.darkLandCampName2));
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, cButtonInfoR, cButtonInfoR1, 0, MsgPriority.Low, true, true);
        }
        #endregion negative
    }
}
