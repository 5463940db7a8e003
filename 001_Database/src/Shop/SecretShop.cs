/*
 * A shop screen whose goods restock on a timer and can be re-rolled by hand. OnUIResLoaded binds
 * the widgets, hides the item slots, asks the server for the goods and starts a one-second
 * CountDown tick. UpdatePanel takes a GS2U_MysteriousShop message, fills one slot per item, resets
 * the countdown and recomputes the refresh counters. Refresh clicks use a VIP free refresh while
 * one is left, and otherwise check diamonds and the daily limit before a confirm dialog. When the
 * countdown reaches zero, the goods are requested again.
 */
using System.Collections.Generic;
using Database;
using Network;
using Network.Messages;
using UnityEngine;
using Common;

//
// \brief   神秘商店
////
namespace Shop
{
    public class SecretShop : UIScene
    {
        #region Member Variables

        /// <summary>
        /// Static, so a value set before the scene opens is still there when data arrives.
        /// UpdatePanel selects the item whose id matches it, then resets it to 0 so it applies only
        /// once.
        /// </summary>
        public static int m_openSelectItem = 0;         // 打开商店时候,重新选中的物品

        private Transform m_Offset;
        private UILabel m_TextSecret;
        /// <summary>
        /// Slots in the order they were found; UpdatePanel pairs item i of the message with
        /// m_listItem[i].
        /// </summary>
        private List<Transform> m_listItem = new List<Transform>();//列表物品
        /// <summary>
        /// Keyed by slot GameObject name and filled by UpdatePanel. Click handlers look items up by
        /// that name, so a slot that has never had data gives null and is ignored.
        /// </summary>
        private Dictionary<string, SecretShopItem> m_DicSecretShopItem = new Dictionary<string, SecretShopItem>();//物品属性
        /// <summary>
        /// Latest shop data, or null before the first UpdatePanel; the refresh handler returns
        /// early while it is null.
        /// </summary>
        private GS2U_MysteriousShop m_MysteriousShop;
        private Transform m_itmePanel;
        private SecretShopItem m_theSelectItem = null;
        private UILabel m_textCountdown;
        private UILabel manualRefreshTime;
        /// <summary>
        /// Manual refreshes left today: the config limit minus the count kept by DailyManager.
        /// </summary>
        private int leftTime;
        private Transform m_RefreshBtn;
        private UILabel m_RefreshLab;
        /// <summary>
        /// Seconds left; CountDown subtracts one each tick.
        /// </summary>
        private int m_endTime;//倒计时结束时间          

        /// <summary>
        /// Hours, minutes and seconds, each padded to two digits by CountDown.
        /// </summary>
        private const string timeFormat = "{0}:{1}:{2}";

        private GameObject m_vipButton;
        private UILabel m_vipName;
        private UILabel m_vipBtnLabel;
        private UISprite m_vipBtnSprite;
        private UILabel manualRefreshTimeVip;
        private GameObject m_refreshFree;
        private GameObject m_refreshNotFree;
        /// <summary>
        /// Set by UpdateVipButton; gates the free refresh and the VIP counter.
        /// </summary>
        private bool hasCurVip = false;

        /// <summary>
        /// Taken from the VIP card effect's Param1 in UpdateVipButton.
        /// </summary>
        private int vipMaxTimes = 0;
        private int vipLeftTime = 0;

        #endregion

        #region Private Functions

        protected override void OnUIResLoaded()
        {
            m_TextSecret = rootTransform.Find("textSecret").GetComponent<UILabel>();

            m_itmePanel = rootTransform.Find("ListPanel");
            m_textCountdown = rootTransform.Find("textCountdown").GetComponent<UILabel>();
            m_RefreshBtn = rootTransform.Find("RefreshButton");
            m_RefreshLab = rootTransform.Find("RefreshButton/notFree/Lab").GetComponent<UILabel>();
            manualRefreshTime = rootTransform.Find("manualRefresh").GetComponent<UILabel>();
            m_refreshFree = rootTransform.Find("RefreshButton/free").gameObject;
            m_refreshNotFree = rootTransform.Find("RefreshButton/notFree").gameObject;

            manualRefreshTimeVip = rootTransform.Find("manualRefreshVip").GetComponent<UILabel>();
            m_vipButton = rootTransform.Find("vipButton").gameObject;
            m_vipBtnLabel = rootTransform.Find("vipButton/label").GetComponent<UILabel>();
            m_vipBtnSprite = rootTransform.Find("vipButton/vipIcon").GetComponent<UISprite>();

            m_vipName = rootTransform.Find("vipName").GetComponent<UILabel>();
            m_vipName.text = Locale.TextManager.GetText_S(Locale.TextDef.vip_limit_shop);

            UIEventListener.Get(m_vipButton).onClick += OnClick_GetVip;

            Transform list_item = null;
            // Child indices are tried as itemPanel_0, itemPanel_1 and so on; only names that exist
            // become slots.
            for (int i = 0; i < m_itmePanel.childCount; i++)
            {
                list_item = m_itmePanel.FindChild("itemPanel_" + i);
                if (list_item != null)
                {
                    // Slots stay hidden until UpdatePanel gives them data.
                    list_item.gameObject.SetActive(false);

                    //添加选中物品
                    UIEventListener.Get(list_item.gameObject).onClick += btnSeleckItemHandler;
                    // The buy button is a child of the slot, so its handler looks the item up by
                    // the parent's name.
                    UIEventListener.Get(list_item.FindChild("BuyButton").gameObject).onClick += btnBuyItemHandler;
                    m_listItem.Add(list_item);
                }
            }

            // 添加刷新按钮
            UIEventListener.Get(m_RefreshBtn.gameObject).onClick += btnRefreshHandler;

            //请求添加物品列表
            U2GS_RequestMysteriousShop msg = new U2GS_RequestMysteriousShop();
            Networker.Instance.SendMessage(msg);

            UpdateManualRefresh();
            // Ticks right away and then every second; before any data m_endTime is 0, so CountDown
            // just returns.
            InvokeRepeating("CountDown", 0.0f, 1.0f);
        }

        /// <summary>
        /// UpdateVipButton runs first because hasCurVip and vipMaxTimes come from it. Example: a
        /// limit of 5 with 2 used shows "3/5".
        /// </summary>
        public void UpdateManualRefresh()
        {
            UpdateVipButton();

            int temp = Cfgglobalsetup.GetInt("randomshop_limit");

            leftTime = temp - Singleton<Daily.DailyManager>.Instance.secretShopManualRefreshTime;
            vipLeftTime = vipMaxTimes - Singleton<Daily.DailyManager>.Instance.secretShopManualRefreshTimeVip;

            manualRefreshTime.text = string.Format("{0}/{1}", leftTime, temp);
            // Without an active VIP the VIP counter shows 0 left.
            manualRefreshTimeVip.text = string.Format("{0}/{1}", hasCurVip ? vipLeftTime : 0, vipMaxTimes);

            // The free face shows only with VIP and VIP refreshes left; otherwise the paid face
            // shows, with the diamond cost label only when data is loaded and the cost is not
            // negative.
            if (hasCurVip&&vipLeftTime>0)
            {
                m_refreshFree.SetActive(true);
                m_refreshNotFree.SetActive(false);
            }
            else
            {
                m_refreshFree.SetActive(false);
                m_refreshNotFree.SetActive(true);
                if (m_MysteriousShop != null && m_MysteriousShop.m_freshMSShopDaimond >= 0)
                {
                    m_RefreshLab.gameObject.SetActive(true);
                    m_RefreshLab.text = m_MysteriousShop.m_freshMSShopDaimond.ToString();
                }
                else
                {
                    m_RefreshLab.gameObject.SetActive(false);
                }
            }
        }

        void UpdateVipButton()
        {
            // The effect id is fixed, so the branch always runs.
            int effectId = 5;
            if (effectId != 0)
            {
                Cfgvip_card_effect vipCardEffect = Singleton<Welfare.WelfareManager>.Instance.GetVipCardEffect(effectId);
                int vipLevel = Singleton<Welfare.WelfareManager>.Instance.GetVipLevelByEffectId(effectId);

                int day;
                hasCurVip = Singleton<Welfare.WelfareManager>.Instance.CheckVipOpen(vipLevel, out day);

                m_vipBtnSprite.spriteName = Singleton<Welfare.WelfareManager>.Instance.GetVipIconName(vipLevel);
                // The VIP icon is grey when the VIP is not active.
                m_vipBtnSprite.color = hasCurVip ? Color.white : Color.gray;

                m_vipButton.GetComponent<UISprite>().spriteName = hasCurVip ? "Base_Btn_0_3" : "Base_Btn_0_1";

                m_vipBtnLabel.text = hasCurVip ? Locale.TextManager.GetText_S(Locale.TextDef.fashion_activate) : Locale.TextManager.GetText_S(Locale.TextDef.vip_go_to_activate);


                // Param1 of this effect is the cap on VIP refreshes.
                vipMaxTimes = vipCardEffect.Param1;
            }
        }

        /// <summary>
        /// An active VIP just gets a prompt; otherwise the VIP card panel opens.
        /// </summary>
        public void OnClick_GetVip(GameObject go)
        {
            if (hasCurVip)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.vip_yet_own));
            }
            else
            {
                Singleton<Welfare.WelfareManager>.Instance.OpenVipCardPanel();
            }
        }

        /// <summary>
        /// Example: 3661 becomes 3660 and shows "01:01:00". When it hits 0 one request is sent, and
        /// later ticks return early until UpdatePanel sets a new end time.
        /// </summary>
        private void CountDown()
        {
            if (m_endTime <= 0)
            {
                return;
            }
            m_endTime--;
            FormatCountDownTime();

            m_textCountdown.text = string.Format(timeFormat, m_hours >= 10 ? m_hours.ToString() : "0" + m_hours, m_minutes >= 10 ? m_minutes.ToString() : "0" + m_minutes, m_seconds >= 10 ? m_seconds.ToString() : "0" + m_seconds);
            if (m_endTime <= 0)
            {
                U2GS_RequestMysteriousShop msg = new U2GS_RequestMysteriousShop();
                Networker.Instance.SendMessage(msg);
            }
        }

        int m_hours = 0;//时
        int m_minutes = 0;//分
        int m_seconds = 0;//秒

        /// <summary>
        /// Example: 7384 gives 2 hours, 184 % 3600 / 60 = 3 minutes and 4 seconds, shown as
        /// "02:03:04".
        /// </summary>
        private void FormatCountDownTime()
        {
            m_hours = m_endTime / 3600;
            m_minutes = ((m_endTime % 3600) / 60);
            m_seconds = ((m_endTime % 3600) % 60);
        }

        private void btnSeleckItemHandler(GameObject go)
        {
            if (go == null) return;

            SecretShopItem temSecretShopItem;
            m_DicSecretShopItem.TryGetValue(go.name, out temSecretShopItem);
            if (temSecretShopItem != null)
            {
                // A zero-count item does not change the selection; the detail panel still opens
                // for whatever item is selected.
                if (temSecretShopItem.m_MysteriousShopItem.m_number != 0)
                {
                    if (m_theSelectItem != null)
                    {
                        m_theSelectItem.m_selectBg.SetActive(false);
                    }
                    temSecretShopItem.m_selectBg.SetActive(true);
                    m_theSelectItem = temSecretShopItem;
                }
                if (m_theSelectItem == null) return;
                // The item's SendBuyItemInfo is passed to the detail panel as its buy callback.
                ShopDetailPanel.Open(m_theSelectItem.m_MysteriousShopItem, m_theSelectItem.SendBuyItemInfo);
            }
        }

        /// <summary>
        /// 刷新按钮回调
        /// </summary>
        /// <param name="go"></param>
        private void btnRefreshHandler(GameObject go)
        {
            // A VIP free refresh is sent right away, before the null, diamond and limit checks and
            // with no confirm dialog.
            if (hasCurVip && vipLeftTime > 0)
            {
                U2GS_FreshMSShop msg = new U2GS_FreshMSShop();
                Networker.Instance.SendMessage(msg);
                return;
            }

            if (m_MysteriousShop == null)
            {
                return;
            }

            // The diamond check comes before the daily limit check, so a player short on both sees
            // the diamond prompt.
            if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_MysteriousShop.m_freshMSShopDaimond)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.NotEnough_dimond));
                return;
            }

            if (leftTime <= 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mysterious_shoprefresh));
                return;
            }

            // Confirm sends the refresh; Cancel has no action.
            ButtonInformation button1 = new ButtonInformation()
            {
                buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm(),
                buttonFunc = () =>
                {
                    U2GS_FreshMSShop msg = new U2GS_FreshMSShop();
                    Networker.Instance.SendMessage(msg);
                }
            };
            ButtonInformation button2 = new ButtonInformation()
            {
                buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel(),
                buttonFunc = null
            };
            string tips = Locale.TextManager.GetText_S(Locale.TextDef.shop_tips);
            // The cost fills the placeholder of the localized tip.
            tips = string.Format(tips , m_MysteriousShop.m_freshMSShopDaimond);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, tips, button1, button2);
        }

        /// <summary>
        /// 购买物品回调
        /// </summary>
        /// <param name="go"></param>
        private void btnBuyItemHandler(GameObject go)
        {
            SecretShopItem temSecretShopItem;
            m_DicSecretShopItem.TryGetValue(go.transform.parent.gameObject.name, out temSecretShopItem);
            if (temSecretShopItem != null)
            {
                    // Selection works as in a slot click, but the check below returns when the
                    // selected item's count is 0.
                    if(temSecretShopItem.m_MysteriousShopItem.m_number != 0)
                    {
                        if (m_theSelectItem != null)
                        {
                            m_theSelectItem.m_selectBg.SetActive(false);
                        }
                        temSecretShopItem.m_selectBg.SetActive(true);
                        m_theSelectItem = temSecretShopItem;
                    }
            }
            if (m_theSelectItem == null || m_theSelectItem.m_MysteriousShopItem.m_number == 0) return;
            ShopDetailPanel.Open(m_theSelectItem.m_MysteriousShopItem, m_theSelectItem.SendBuyItemInfo);
        }

        /// <summary>
        /// 插入item物品
        /// </summary>
        /// <param name="msg"></param>
        public void UpdatePanel(GS2U_MysteriousShop msg)
        {
            // The old selection is dropped because the slots are about to get new data.
            m_theSelectItem = null;
            m_MysteriousShop = msg;
            // The remaining time is truncated to whole seconds, and the split runs at once so the
            // values are current before the first tick.
            m_endTime = (int)m_MysteriousShop.m_residueTime;
            FormatCountDownTime();

            if (m_MysteriousShop != null)
            {
                Transform list_item = null;

                // Item i goes to slot i; slots beyond the item count keep what they had.
                for (int i = 0; i < m_MysteriousShop.m_items.Count; i++)
                {
                    list_item = m_listItem[i];
                    if (list_item == null) continue;

                    SecretShopItem temSecretShopItem;

                    m_DicSecretShopItem.TryGetValue(list_item.name, out temSecretShopItem);
                    // On first use a slot is shown and given a SecretShopItem component; later
                    // refreshes reuse that component.
                    if (temSecretShopItem == null)
                    {
                        list_item.gameObject.SetActive(true);
                        temSecretShopItem = list_item.gameObject.AddComponent<SecretShopItem>();
                        m_DicSecretShopItem[list_item.name] = temSecretShopItem;
                    }
                    if (temSecretShopItem != null)
                    {
                        var _SecretShopItem = m_MysteriousShop.m_items[i];
                        // The message's level phase goes to each item with its data.
                        temSecretShopItem.SetData(_SecretShopItem, (int)m_MysteriousShop.m_lvlPhase);
                        // Preselects the item chosen before the scene opened.
                        if (_SecretShopItem.m_itemid == m_openSelectItem)
                        {
                            m_theSelectItem = temSecretShopItem;
                            temSecretShopItem.SetOpenSelect();
                            m_openSelectItem = 0;

                        }
                    }
                }
            }
            // Recomputed because the new data may change the refresh cost.
            UpdateManualRefresh();
            
        }

        /// <summary>
        /// Stops the tick and clears the item maps; the static preselection is reset so it does not
        /// carry over to the next opening.
        /// </summary>
        protected override void OnPreDestroy()
        {
            m_hours = 0;
            m_minutes = 0;
            m_seconds = 0;
            m_MysteriousShop = null;
            m_DicSecretShopItem.Clear();
            m_DicSecretShopItem = null;
            m_listItem.Clear();
            m_listItem = null;
            m_theSelectItem = null;
            CancelInvoke("CountDown");
            m_openSelectItem = 0;
        }

        #endregion
    }
}
