/*
 * Lists mall items by tab, opens a detail panel for items the player can afford, and manages a VIP
 * discount button on the daily-limit tab. OnUIResLoaded wires the tab toggles and asks the server
 * for mall data using the manager's seed. Checking a tab sets the shared static m_curType and
 * calls UpdateList, which rebuilds item cards from ShopManager.Instance.ShopList under one of two
 * grids. SetOpenParam can preset the tab and an item id before opening; UpdateList then scrolls to
 * that item and briefly animates it, once. OnPreDestroy closes the detail panel, removes cloned
 * cards and resets the statics to their defaults.
 */
using System;
using System.Collections.Generic;

using Database;
using Common;
using UnityEngine;
using Network.Messages;

namespace Shop
{
    public class ShopPanel : UIScene
    {
        /// <summary>
        /// The values match the tab toggle names Option/1 to Option/4 and the m_mainmenu field of
        /// each MallInfo.
        /// </summary>
        public enum SubType
        {
            UnDefine = 0,		
            DailyLimit = 1,	//商城热门
            Material = 2,	    //材料
            Function = 3,		//功能
            BindDiamond = 4, //绑钻商城
        }
        /// <summary>
        /// This is static so SetOpenParam can preset it before the panel exists; it keeps its value
        /// between openings until OnPreDestroy resets it to DailyLimit.
        /// </summary>
        static public sbyte m_curType = (sbyte)SubType.DailyLimit;
		/// <summary>
		/// The item id to highlight on the next UpdateList; 0 means none.
		/// </summary>
		static public ulong m_openSelectItem=0;
        /// <summary>
        /// The timer id of the highlight animation, removed in OnPreDestroy.
        /// </summary>
        int timeID;

        GameObject m_actCodeBtn;
        GameObject m_curSelected;
        Transform m_list, m_list2;
        GameObject m_bg, m_bg2;
		GameObject m_vipButton;
		UILabel m_tips;
		UILabel m_vipBtnLabel;
		UISprite m_vipBtnSprite;
        GameObject m_RechargeBtn;
        Transform m_node;

        protected override void OnUIResLoaded()
        {
            m_list = _rootTransform.Find("List");
            m_list2 = _rootTransform.Find("List2");
            m_bg = _rootTransform.Find("Static").gameObject;
            m_bg2 = _rootTransform.Find("Static2").gameObject;
			m_vipButton = _rootTransform.Find("Static2/btn").gameObject;
			m_vipBtnLabel = rootTransform.Find("Static2/btn/label").GetComponent<UILabel>();
			m_vipBtnSprite = rootTransform.Find("Static2/btn/vipIcon").GetComponent<UISprite>();
			m_tips = _rootTransform.Find("Static2/Tips").GetComponent<UILabel>();
            // The first card under List is the template for every card; it stays hidden and is
            // never destroyed.
            m_node = _rootTransform.Find("List/0");
            m_RechargeBtn = _rootTransform.FindChild("RechargeBtn").gameObject;
            bool show = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673665u);
            m_RechargeBtn.gameObject.SetActive(show);

            UIEventListener.Get(m_RechargeBtn).onClick += OnRecharge;
			UIEventListener.Get(m_vipButton).onClick += OnClick_GetVip;

            // Tabs numbered above BindDiamond (4) are hidden, so toggle 5 is hidden if present and
            // toggles holds the found tabs 1 to 4 in ascending order.
            int subTypeCount = (int)SubType.BindDiamond;

            toggles.Clear();
            for (int i = (int)SubType.DailyLimit; i <= 5; i++)
            {
                Transform toggleTransform = _rootTransform.Find("Option/" + i);
                if (toggleTransform != null)
                {
                    if (i <= subTypeCount)
                    {
                        toggles.Add(toggleTransform.GetComponent<UIToggle>());
                        toggleTransform.GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnChoiceType));
                    }
                    else
                    {
                        toggleTransform.gameObject.SetActive(false);
                    }
                }
            }
            
            // Requests the mall contents; the card data itself is read later from ShopManager.
            U2GS_MallInfo sent = new U2GS_MallInfo();
            sent.m_seed = ShopManager.Instance.Seed; 
            Network.Networker.Instance.SendMessage(sent);
        }


        protected override void OnPreDestroy()
        {
            // close detail panel
            UIManager uim = UIManager.Instance;
            if (uim != null)
            {
                ShopDetailPanel detailPanel = uim.FindUISceneByType<ShopDetailPanel>();
                if (detailPanel != null)
                {
                    uim.CloseScene(detailPanel);
                }
            }

            if (m_list != null && m_list.childCount > 0)
            {
                // The loop counts down and stops at index 1, so child 0 survives; in List that
                // child is the card template.
                for (int i = m_list.childCount - 1; i > 0; i--)
                    Destroy(m_list.GetChild(i).gameObject);
            }
            if (m_list2 != null && m_list2.childCount > 0)
            {
                for (int i = m_list2.childCount - 1; i > 0; i--)
                    Destroy(m_list2.GetChild(i).gameObject);
            }

            // The shared statics are reset so the next opening starts on the daily-limit tab with
            // no item preselected.
            m_curType = (sbyte)SubType.DailyLimit;
			m_openSelectItem = 0;

            TimerUtil.RemoveTimeOut(timeID);
        }
        void OnRecharge(GameObject go)
        {
            RechargeData.RequstBuy("", TRechargeType.cash, true);
        }

        void OnSelected(GameObject go)
        {
            if (go != null)
            {
                UIButtonDefine select_sound = go.GetComponent<UIButtonDefine>();
                // The click sound plays only when the listener has fewer than two click handlers;
                // the sound row is looked up by button type plus one.
                if (select_sound != null && UIEventListener.Get(go).onClick.GetInvocationList().Length < 2)
                {
                    Database.CfgUiSoundCfg sound = Database.CfgUiSoundCfg.Get((int)select_sound.type + 1);
                    if (sound != null && !string.IsNullOrEmpty(sound.sound))
                    {
                        EventSound.play(sound.sound);
                    }
                }
            }

            // Moves the Selected marker from the previous card to the new one; a null argument
            // just clears it.
            if (m_curSelected != null)
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            m_curSelected = go;
            if (m_curSelected != null)
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            if (m_curSelected != null)
            {
                MallInfo data = UICustomDataHolder.Get(m_curSelected).data as MallInfo;
                if (data != null)
                {
                    //点击显示详细信息  绑钻、钻石验证
                    int bindMoney = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
                    int money = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
                    //是否够绑钻
                    if (data.m_bind_gold > 0)
                    {
                        // A bind-diamond price can be paid from bind diamonds and diamonds
                        // together, so a price of 100 with 30 bind and 80 normal passes (110). A
                        // diamond price counts only diamonds. When the player is short, the jump
                        // panel for the missing currency opens instead of the details.
                        if (data.m_bind_gold > bindMoney + money)
                        {
                            ItemJumpPanel.ItemJump(Cfgitem.Get(ItemSet.GetWealthyItemId(WealthType.BindDiamond)).id);
                            return;
                        }
                    }
                    else if (data.m_gold > 0)
                    {
                        if (data.m_gold > money)
                        {
                            ItemJumpPanel.ItemJump(Cfgitem.Get(ItemSet.GetWealthyItemId(WealthType.Diamond)).id);
                            return;
                        }
                    }
                    ShopDetailPanel.Open(data);
                }
            }
        }

        void OnChoiceType()
        {
            // onChange also fires for the toggle being switched off, so only the newly checked tab
            // is acted on; its object name is parsed as the tab number.
            if (UIToggle.current.value)
            {
                m_curType = sbyte.Parse(UIToggle.current.name);
                UpdateList();
            }
        }

        public void UpdateList(bool isResetPos = true)
        {
            // The daily-limit tab uses List2 and Static2 with the VIP button; every other tab uses
            // List and Static.
            bool isVip = m_curType == (int)SubType.DailyLimit;
            m_list.gameObject.SetActive(!isVip);
            m_list2.gameObject.SetActive(isVip);
            m_bg.gameObject.SetActive(!isVip);
            m_bg2.gameObject.SetActive(isVip);
            Transform parent = m_curType != (int)SubType.DailyLimit ? m_list : m_list2;
			if (isVip) 
			{
				UpdateButton();
			}

            List<MallInfo> itemList = ShopManager.Instance.ShopList;
            int validCount = 0;
            // The template is hidden so it never shows as a card itself.
            m_node.gameObject.SetActive(false);

            for (int i = 0; itemList != null && i < itemList.Count; i++)
            {
                MallInfo data = itemList[i];
                if (data.m_mainmenu != m_curType)
                    continue;
                // Cards are named by their position among matching items and reused across
                // rebuilds; only missing cards are cloned from the template.
                Transform go = parent.Find(validCount.ToString()) as Transform;
                if (go == null)
                {
                    go = Instantiate(m_node.gameObject).transform;
                    go.name = validCount.ToString();
                    go.parent = parent;
                    go.localScale = Vector3.one;
                    // Cards sit in three columns 380 apart and rows 260 apart; card 4 is in column
                    // 1, row 1, so it is placed at (0, -75).
                    go.localPosition = new Vector3(validCount % 3 * 380 - 380, 185 - validCount / 3 * 260, 0);
                }
                go.gameObject.SetActive(true);
                UICustomDataHolder.Get(go.gameObject).data = data;
                UIEventListener.Get(go.gameObject).onClick = OnSelected;
                UISprite quality = (go.Find("Item/Quality")as Transform).GetComponent<UISprite>();
                UISprite isCondition = (go.Find("IsCondition") as Transform).GetComponent<UISprite>();
                UISprite type = (go.Find("Type") as Transform).GetComponent<UISprite>();
                UILabel name = (go.Find("Name") as Transform).GetComponent<UILabel>();
                UISprite moneyIcon = (go.Find("Money1/MoneyIcon") as Transform).GetComponent<UISprite>();
                UILabel moneyLabel = (go.Find("Money1") as Transform).GetComponent<UILabel>();
                UILabel oriMoneyLabel = (go.Find("Money2") as Transform).GetComponent<UILabel>();
                UILabel type1 = (go.Find("Type/Value") as Transform).GetComponent<UILabel>();
                UILabel limitCount = (go.Find("limitCount") as Transform).GetComponent<UILabel>();
                GameObject limitCountSoldOut = (go.Find("limitCount/soldout")as Transform).gameObject;
                (go.Find("Selected") as Transform).gameObject.SetActive(false);
                (go.Find("Money2/RateFlag") as Transform).gameObject.SetActive(data.m_rebate != 100);
                isCondition.gameObject.SetActive(data.m_limitType == (byte)ShopConditionType.VipConditionType);
                type.gameObject.SetActive(data.m_rebate != 100);
                // The discount label shows m_rebate divided by ten using integer division, so a
                // rebate of 85 shows 8.
                type1.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.shop_rateDes), data.m_rebate/10);
                // Name and quality are cleared first, so a reused card whose item has no config
                // shows no stale name or frame.
                name.text = "";
                quality.spriteName = "";

                Cfgitem itemCfg = Cfgitem.GetFromDict((int)data.m_itemid);
                if (itemCfg != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, (go.Find("Item/Icon") as Transform).GetComponent<UISprite>(), itemCfg.iconPath.ToString());
                    UIResourPath.SetQualityBgGrid(quality, itemCfg.quality);
                    name.text = itemCfg.name;
                    name.color = Goods.GoodsValue.GetColor(itemCfg.quality);
                    UIEventListener.Get(go.Find("Item").gameObject).parameter = itemCfg;
                    UIEventListener.Get(go.Find("Item").gameObject).onClick = OnClickItemTips;
                }
                if (data.m_limitType > 0)
                {
                    limitCount.gameObject.SetActive(true);
                    // Limited items show the remaining count over the maximum, and the sold-out
                    // mark appears once the remaining count is zero or below.
                    limitCount.text = data.m_leftcount + "/" + data.m_leftcountMax;
                    limitCountSoldOut.SetActive((data.m_leftcount<=0));
                    

                }
                else
                {
                    limitCount.gameObject.SetActive(false);
                }
                int cash = 0;
                
                moneyIcon.gameObject.SetActive(true);
                // The icon is bind diamond unless the price is in diamonds only; when both prices
                // are set, the diamond price below still sets the amount shown.
                if (data.m_gold > 0 && data.m_bind_gold > 0)
                {
                    UIResourPath.SetMoneyIcon(WealthType.BindDiamond,moneyIcon);
                }
                else if (data.m_gold > 0)
                {
                    UIResourPath.SetMoneyIcon(WealthType.Diamond, moneyIcon);
                }
                else
                {
                    UIResourPath.SetMoneyIcon(WealthType.BindDiamond,moneyIcon);
                }
                if (data.m_bind_gold > 0)
                {
                    cash = data.m_bind_gold;
                }
                if (data.m_gold > 0)
                {
                    cash = data.m_gold;
                }
                if (data.m_rebate != 100)
                {
                    oriMoneyLabel.gameObject.SetActive(true);
                    // The discounted price uses integer math with a floor of 1. For example, a
                    // price of 50 at rebate 80 shows 40 with 50 as the original, and a price of 1
                    // at rebate 50 still shows 1.
                    int rb = (cash * data.m_rebate/100);
                    rb = Math.Max(rb, 1);
                    moneyLabel.text = rb.ToString();
                    oriMoneyLabel.text = cash.ToString();
                }
                else
                {
                    oriMoneyLabel.gameObject.SetActive(false);
                    moneyLabel.text = cash.ToString();
                }
                oriMoneyLabel.transform.localPosition = data.m_rebate != 100 ? new Vector3(-36f, -98f, 0f) : new Vector3(-36f, -98, 0f);
                moneyLabel.transform.localPosition = data.m_rebate != 100 ? new Vector3(51f, -100f, 0f) : new Vector3(20, -100, 0f);
                validCount++;
            }

            // Destroys List cards beyond the current count but always keeps index 0, the template.
            for (int i = m_list.childCount - 1, count = Math.Max(validCount, 1); i >= count; i--)
                Destroy(m_list.GetChild(i).gameObject);
            if (isResetPos)
                m_list.GetComponent<UIScrollView>().ResetPosition();
			if (m_openSelectItem != 0)
			{
				for (int i = 0; i < validCount; i++)
				{
					Transform t=parent.GetChild(i);
					MallInfo data = UICustomDataHolder.Get(t.gameObject).data as MallInfo;
					if(data!=null&&data.m_itemid==m_openSelectItem)
					{
						// Scrolls to the card's row: (i+1)/3, rounded up, is the row number,
						// divided by the count of full rows. For example, i 4 with 9 cards gives 2
						// / 3, about 0.67.
						float  deregemAmount =(float)((i+1)/3+((i+1)%3==0?0:1))/(float)(validCount/3);
						m_list.GetComponent<UIScrollView>().SetDragAmount(0,deregemAmount,false);
						m_curSelected = t.gameObject;
						t.Find("Selected").gameObject.SetActive(true);
						TweenScale selectedTweenScale = t.Find("Selected").GetComponent<TweenScale>();
						selectedTweenScale.enabled = true;
						selectedTweenScale.Play(true);
						// After 1.6 seconds the marker's scale tween is reversed and its scale
						// reset, unless the panel has closed or the tween was destroyed.
						timeID = TimerUtil.SetTimeOut(1.6f, delegate()
						{
                            if (hasClosed || (UnityEngine.Object)selectedTweenScale == (UnityEngine.Object)null)
                                return;
		                    selectedTweenScale.Play(false);
		                    selectedTweenScale.enabled = false;
		                    selectedTweenScale.transform.localScale = Vector3.one;
			            });
						break;
					}
				}
				// This is cleared so the preselection applies to only one rebuild.
				m_openSelectItem=0;
			}
			else
			{
            	// Without a preselected item, any previous selection is cleared; a null argument
            	// skips both the sound and the detail panel.
            	OnSelected(null);
			}
        }
        void UpdateButton()
        {
            int effectId = 3;
            if (effectId != 0)
            {
                Cfgvip_card_effect data = Welfare.WelfareManager.Instance.GetVipCardEffect(effectId);
				// Shows the effect's Param1 minus one as a percentage, so a Param1 of 2 reads
				// 100%.
				m_tips.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.vip_everyday_discounts),((data.Param1-1)*100).ToString()+"%");
                int level = Welfare.WelfareManager.Instance.GetVipLevelByEffectId(effectId);
				int day = 0;
                // hasCurVip sets the button's sprite, tint and label here, and picks the branch
                // taken in OnClick_GetVip.
                hasCurVip = Welfare.WelfareManager.Instance.CheckVipOpen(level, out day);
                m_vipBtnSprite.spriteName = Welfare.WelfareManager.Instance.GetVipIconName(level);
                m_vipBtnSprite.color = hasCurVip ? Color.white : Color.gray;
                m_vipButton.GetComponent<UISprite>().spriteName = hasCurVip ? "Base_Btn_0_3": "Base_Btn_0_1";
				m_vipBtnLabel.text = hasCurVip ? Locale.TextManager.GetText_S(Locale.TextDef.fashion_activate):Locale.TextManager.GetText_S(Locale.TextDef.vip_go_to_activate);
            }
        }
		bool hasCurVip;
		public void OnClick_GetVip(GameObject go)
		{
			// A player whose VIP is already active gets a prompt; otherwise the VIP card panel
			// opens.
			if (hasCurVip)
			{
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt,
				      Locale.TextManager.GetText_S(Locale.TextDef.vip_yet_own), null, null,
				                                            0, MsgPriority.Low, true, true);
			}
			else
			{
				Welfare.WelfareManager.Instance.OpenVipCardPanel();
			}
		}

        private void OnClickItemTips(GameObject go)
        {
            // UpdateList stored the item config as the listener parameter.
            Cfgitem item = UIEventListener.Get(go).parameter as Cfgitem;
            UICommon.BaseTips.Instance.TipsPanelShow(item.id, go);
        }

        Color limitCountColor = new Color(0.4862745f, 0.32156864f, 0.14117648f);

        public void OpenCoinTab()
        {
            // Tab numbers start at 1 and toggles at 0, so tab 2 is toggles[1]; only that toggle is
            // switched on, and all others are switched off.
            int index = m_curType - 1;
            for (int i = 0; i < toggles.Count; ++i)
            {
                if (i == index)
                {
                    toggles[i].value = true;
                }
                else
                {
                    toggles[i].value = false;
                }
            }

            // For index 0 the list is rebuilt directly here, in addition to any toggle callbacks.
            if (index == 0)
            {
                UpdateList();
            }
        }

        /// <summary>
        /// Filled in OnUIResLoaded with the kept tab toggles, in tab order.
        /// </summary>
        public List<UIToggle> toggles = new List<UIToggle>();

		public static void SetOpenParam(int subType,int itemID)
		{
			// A sub type of 0 is treated as DailyLimit; the item id is stored so the next rebuild
			// selects it.
			if(subType==0)
			{
				subType+=1;
			}
            m_curType = (sbyte)subType;
			m_openSelectItem = (ulong)itemID;
		}
    }
}
