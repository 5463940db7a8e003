/*
 * Runs the seven-day sign-in panel. Left-hand buttons named 0 to 6 select days 1 to 7, and
 * WelfareManager's check-in array is indexed directly by day number. Selecting a day shows its
 * reward items and sets the receive button from that day's sign state. Claiming sends
 * SevenDaySignIn and updates the buttons and tags locally, then shows the rewards gathered when
 * the day's items were laid out. ChangeBtnState lets outside code update a day's tag and button,
 * but only after the panel's resources have loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network.Messages;
using Common;

namespace Welfare
{
    public class SevenDayPanel : UIScene
    {
        /// <summary>
        /// Widgets of one left-hand day button. goodBox and Geted point at the same Background
        /// sprite.
        /// </summary>
        private class SevenDayLabel
        {
            public UILabel dayLab;
            public UILabel promptLab;
            public UISprite goodBox;
            public GameObject check;
            public UISprite Geted;
        }

        private const int daysNum = 7;

        private SevenDayLabel[] m_sevenDaysLab = new SevenDayLabel[daysNum];
        private Transform[] m_sevenDays = new Transform[daysNum];
        /// <summary>
        /// Item icons created by SetItems, stored by their index in the day's item list so they can
        /// be destroyed when another day is shown.
        /// </summary>
        private GameObject[] m_sevenDayItems = new GameObject[6];

        private UILabel m_desc;
        private GameObject m_goodsParent;
        private GameObject m_clickBtn;
        private GameObject m_clickedBtn;
        private UITexture texBg;
        /// <summary>
        /// Day currently shown, from 1 to 7. It starts at 0, so the first LookSevenDayInfo call
        /// always proceeds.
        /// </summary>
        private int m_curSevenDay;
  
        private string m_bgPath = "Textures/UI/Base_Bg_28";
        private float m_cardInnerSize = 100;
        /// <summary>
        /// Set once resources are loaded; until then ChangeBtnState does nothing, because the
        /// widgets are not yet found.
        /// </summary>
        private bool isAwake = false;
        bool hasLoadBg;

        /// <summary>
        /// Sign-in info from WelfareManager, indexed by day number; index 0 is never read here.
        /// </summary>
        SignInInfo[] checkInfo;

        /// <summary>
        /// These three lists are filled by SetItems for the shown day and read by SignItemShow when
        /// that day is claimed.
        /// </summary>
        List<Goods.ShowItemInfo> signItemList = new List<Goods.ShowItemInfo>();
        List<Database.Cfgitem> cfgitemList = new List<Database.Cfgitem>();
        List<Database.Cfgequipment> cfgequipmentList = new List<Database.Cfgequipment> ();

        /// <summary>
        /// isAwake is set first and the widgets are found before InitSevenData, because that call
        /// sets tag states and lays out items using them.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            isAwake = true;
            checkInfo = Singleton<WelfareManager>.Instance.m_checkInInfo;

            m_desc = rootTransform.FindChild("Describel").GetComponent<UILabel>();

            m_goodsParent = rootTransform.FindChild("Goods").gameObject;
            m_clickBtn = rootTransform.FindChild("CheckButton").gameObject;
            m_clickedBtn = rootTransform.FindChild("CheckedButton").gameObject;
            texBg = rootTransform.FindChild("Model").GetComponent<UITexture>();


            Transform myWelfareButtons = rootTransform.FindChild("SevenButton");
            if (myWelfareButtons != null)
            {

                for (int i = 0; i < m_sevenDays.Length; i++)
                {
                    m_sevenDays[i] = myWelfareButtons.FindChild(i.ToString());
                    UIEventListener.Get(m_sevenDays[i].gameObject).onClick += this.OnClick_SevenDayButton;

                    SevenDayLabel label = new SevenDayLabel();
                    label.dayLab = m_sevenDays[i].FindChild("Day").GetComponent<UILabel>();
                    label.promptLab = m_sevenDays[i].FindChild("Prompt").GetComponent<UILabel>();
                    label.goodBox = m_sevenDays[i].FindChild("Background").GetComponent<UISprite>();
                    label.check = m_sevenDays[i].FindChild("Background/Sprite").gameObject;
                    label.Geted = m_sevenDays[i].FindChild("Background").GetComponent<UISprite>();
                    m_sevenDaysLab[i] = label;
                }
            }
            UIEventListener.Get(m_clickBtn).onClick += this.OnClick_Receive;
            AddTextureBg(m_bgPath, rootTransform.FindChild("LeftBg/LeftBgBak").GetComponent<UITexture>());
            InitSevenData();
            LoadTexBg();
        }

        /// <summary>
        /// 改变按钮状态
        /// </summary>
        /// <param name="day">Day.</param>
        /// <param name="state">State.</param>
        public void ChangeBtnState(int day, CheckState state)
        {
            // The receive button reflects only the shown day, so it changes only when day equals
            // m_curSevenDay. The left tag is updated for any day.
            if (isAwake)
            {
                if (day == m_curSevenDay)
                {
                    ChangeReceiveBtn(state);
                }
                SetTagState(day, state);
            }
        }

        /// <summary>
        /// 初始化七天签到面板数据
        /// </summary>
        private void InitSevenData()
        {
            // First sets each day's tag from its state. It then shows the highest day whose state
            // is 0, the state OnClick_Receive accepts. If none has state 0, it shows the highest
            // day with state 1. For example, if days 3 and 5 both have state 0, day 5 is shown.
            if (checkInfo != null)
            {
                int maxDay = daysNum;
                int minDay = 1;
                for (int i = minDay; i <= maxDay; i++)
                {
                    if(i<checkInfo.Length && checkInfo[i] != null)
                    {
                        SetTagState(i, (CheckState)checkInfo[i].m_signState);
                    }
                }
                for (int i = maxDay; i >= minDay; i--)
                {
                    if (i < checkInfo.Length && checkInfo[i] != null && checkInfo[i].m_signState == 0)
                    {
                        LookSevenDayInfo(i);
                        return;
                    }
                }
                for (int i = maxDay; i >= minDay; i--)
                {
                    if (i < checkInfo.Length && checkInfo[i] != null && checkInfo[i].m_signState == 1)
                    {
                        LookSevenDayInfo(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 点击领取
        /// </summary>
        /// <param name="go">Go.</param>
        private void OnClick_Receive(GameObject go)
        {
            // Claims only when the shown day is in range and its state is 0. The UI is switched to
            // checked right after sending, without waiting for a server reply.
            if (checkInfo != null && m_curSevenDay >= 1 && m_curSevenDay<checkInfo.Length && checkInfo[m_curSevenDay] != null && checkInfo[m_curSevenDay].m_signState == 0)
            {
                SevenDaySignIn si = new Network.Messages.SevenDaySignIn();
                si.m_dayCount = (byte)m_curSevenDay;

                Network.Networker.Instance.SendMessage(si);

                ChangeReceiveBtn(CheckState.Checked);
                SignItemShow();
                ChangeBtnState(m_curSevenDay, CheckState.Checked);
                // go is the receive button, so this changes that button's own background sprite.
                go.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Gift_1_1";
            }
        }

        /// <summary>
        /// 查看详情
        /// </summary>
        /// <param name="dayCount">Day.</param>
        private void LookSevenDayInfo(int dayCount)
        {
            // Reselecting the shown day is ignored, so its items are not rebuilt. An out-of-range
            // day is still stored as current but changes nothing else.
            if (dayCount != m_curSevenDay)
            {
                m_curSevenDay = dayCount;

                if (checkInfo != null && m_curSevenDay >= 1 && m_curSevenDay < checkInfo.Length)
                {
                    var info = checkInfo[m_curSevenDay];
                    if (info != null)
                    {
                        ChangeReceiveBtn((CheckState)info.m_signState);
                        SetItems(info.m_itemList);
                        m_desc.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.checkIn_sevenContent), m_curSevenDay);
                    }
                }
            }
        }

        /// <summary>
        /// 修改领取按钮状态
        /// </summary>
        /// <param name="state">State.</param>
        private void ChangeReceiveBtn(CheckState state)
        {
            // Check shows the receive button, Checked shows the received button, and UnCheck hides
            // both. Any other value leaves the buttons as they are.
            switch (state)
            {
                case CheckState.Check:
                    {
                        m_clickBtn.SetActive(true);
                        m_clickedBtn.SetActive(false);
                        break;
                    }
                case CheckState.Checked:
                    {
                        m_clickBtn.SetActive(false);
                        m_clickedBtn.SetActive(true);
                        break;
                    }
                case CheckState.UnCheck:
                    {
                        m_clickBtn.SetActive(false);
                        m_clickedBtn.SetActive(false);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// 设置签到物品
        /// </summary>
        /// <param name="itemList">Item list.</param>
        private void SetItems(List<SignItem> itemList)
        {
            // Previous icons are destroyed before the award model is checked, so a day without one
            // shows no items.
            if (itemList != null)
            {
                // 把最多6个物品全部销毁
                for (int i = 0; i < m_sevenDayItems.Length; i++)
                {
                    if (m_sevenDayItems[i] != null)
                    {
                        UnityEngine.Object.Destroy(m_sevenDayItems[i]);
                        m_sevenDayItems[i] = null;
                    }
                }

                Database.Cfgsigninaward sign = Singleton<WelfareManager>.Instance.GetSigninAwardModel(m_curSevenDay);
                if (sign == null)
                {
                    return;
                }

                signItemList.Clear();
                cfgitemList.Clear();
                cfgequipmentList.Clear();
                int count = 0;
                for (int i = 0; i < itemList.Count; i++)
                {
                    GameObject item = ItemSet.SetItem(m_goodsParent, (int)itemList[i].m_itemID, itemList[i].m_itemNumber, false, false);
                    if (item != null)
                    {
                        // The item matching the award model's item id sits at the origin. The
                        // others form a row at y = -100, spaced 100 apart and centred for n - 1
                        // items. For example, with 4 items the three others land at x = -100, 0
                        // and 100.
                        if (itemList[i].m_itemID == sign.itemid)
                            item.transform.localPosition = new Vector3(0, 0, 0);
                        else
                        {
                            item.transform.localPosition = new Vector3(count * 100 - (50 * (itemList.Count - 2)), -100, 0);
                            count++;
                        }

                        item.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                        item.name = itemList[i].m_itemID.ToString();
                        m_sevenDayItems[i] = item;
                        // Each icon is named by its item id, so the tip handler recovers the id by
                        // parsing the clicked object's name.
                        UIEventListener.Get(item).onClick = (_go) =>
                        {
                            if (_go != null)
                            {
                                int tempID = -1;
                                if (Int32.TryParse(_go.name, out tempID) == true)
                                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(tempID, _go, true, null, null, null, true);
                                 
                            }
                        };

                        Goods.ShowItemInfo showInfo = new Goods.ShowItemInfo();
                        showInfo.id = itemList[i].m_itemID;
                        showInfo.num = itemList[i].m_itemNumber;
                        showInfo.isBind = 0;
                        int itemId = itemList[i].m_itemID;
                        // Ids below 30000 are read from the item config and the rest from the
                        // equipment config. Each goes into the matching list for SignItemShow's
                        // popups.
                        if(itemId < 30000)
                        {
                            Database.Cfgitem cfgitem = Database.Cfgitem.GetFromDict(itemId);
                            showInfo.quality = (byte)cfgitem.quality;
                            cfgitemList.Add(cfgitem);
                        }
                        else
                        {
                            Database.Cfgequipment cfgequipment = Database.Cfgequipment.GetFromDict(itemId);
                            showInfo.quality = (byte)cfgequipment.QualityType;
                            cfgequipmentList.Add(cfgequipment);
                        }
                        signItemList.Add(showInfo);
                    }
                }
            }
        }

        private void SignItemShow()
        {
            // Shows a special popup for every collected item and equipment config. It then passes
            // the whole reward list to ItemShowPanel through SpicalShowPanel.ItemShowOrdinary.
            for(int i = 0; i < cfgitemList.Count; i++)
            {
                SpicalShowPanel.Show(cfgitemList[i], null);
            }
            for(int i = 0; i < cfgequipmentList.Count; i++)
            {
                SpicalShowPanel.Show(cfgequipmentList[i], null);
            }
            if (signItemList != null)
                SpicalShowPanel.ItemShowOrdinary(delegate () { ItemShowPanel.OpenWithList(signItemList, false, 0f, true); });
        }

        /// <summary>
        /// 设置左侧按钮的状态
        /// </summary>
        /// <param name="day">从1--7.</param>
        /// <param name="state">State.</param>
        private void SetTagState(int day, CheckState state)
        {
            // Converts the 1-based day to a button index; days outside 1 to 7 are ignored.
            day -= 1;
            if (day < 0 || day >= m_sevenDaysLab.Length || m_sevenDaysLab[day]==null)
            {
                return;
            }
            switch (state)
            {
                case CheckState.Check:
                    {
                        m_sevenDaysLab[day].promptLab.text = Locale.TextManager.GetText_S(Locale.TextDef.checkIn_sevenBtn);
                        break;
                    }
                case CheckState.Checked:
                    {
                        // A checked day shows its check mark, switches the background to the
                        // received sprite and clears its prompt.
                        m_sevenDaysLab[day].check.SetActive(true);
                        m_sevenDaysLab[day].Geted.spriteName = "Gift_1_1";
                        m_sevenDaysLab[day].promptLab.text = null;
                        break;
                    }
                case CheckState.UnCheck:
                    {
                        m_sevenDaysLab[day].promptLab.text = null;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// 七日签到左侧按钮触发事件
        /// </summary>
        /// <param name="go">Go.</param>
        private void OnClick_SevenDayButton(GameObject go)
        {
            // Button names 0 to 6 map to days 1 to 7. A name that fails to parse leaves day at 0,
            // which selects day 1.
            int day = -1;
            Int32.TryParse(go.name, out day);
            LookSevenDayInfo(day + 1);
        }          

        private void AddTextureBg(string modelBg, UITexture uiTexture)
        {
            TextureLoader.AsyncLoadTexture (modelBg, (UnityEngine.Object retObject) =>
                {
                    Texture2D loadTex = retObject as Texture2D;
                    // The texture is applied and tracked in m_dynaUsedTextures only if the panel
                    // and target widget still exist when loading finishes; otherwise it is
                    // unloaded at once.
                    if(this != null && loadTex != null && uiTexture != null)
                    {
                        uiTexture.mainTexture = loadTex;
                        m_dynaUsedTextures.Add(loadTex);
                    }else
                    {
                        TextureLoader.UnloadTexture(ref loadTex);
                    }
                });
        }

        void LoadTexBg()
        {
            // hasLoadBg makes sure the chest texture is requested only once. If the panel has
            // closed by the time it arrives, or the load failed, the texture is unloaded instead
            // of applied.
            if (hasLoadBg) {
                return;
            }
            hasLoadBg = true;
            TextureLoader.AsyncLoadTexture ("Textures/UI/TreasureChest", (UnityEngine.Object texture) => {
				var tex = texture as Texture2D;
				if (!hasClosed && null != tex) {
					m_dynaUsedTextures.Add (tex);
					texBg.mainTexture = tex;
				} else {
					TextureLoader.UnloadTexture (ref tex);
				}
            });
        }

    }
}
