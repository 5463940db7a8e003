/*
 * Builds and drives the trading panel. Static Open and Close find or create the panel scene
 * through the UI manager. Once its resources load, the panel attaches BussyBuy, BussySell and
 * BussyHistory to its Buy, Sell and History children. Sub toggles under Buy are generated from
 * CfgbussyItemTree rows, and each one carries its row as the click parameter that
 * OnClick_SubToggle reads. Selling is tied to VIP effect m_vipEffect: when that effect is closed,
 * the Sell toggle is disabled and choosing Sell shows a VIP tip that links to the VIP card panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Network.Messages;
using Welfare;
using Game;
using Common;


namespace Bussiness
{	
	public class BussyPanel : MaximizeBasePanel
	{
		BussyBuy m_buy;
		BussySell m_sell;
		BussyHistory m_history;
		UISprite m_vipIcon;
		GameObject m_vipTips;
		UISprite m_vipTipsIcon;
		/// <summary>
		/// VIP effect id that gates selling; the same id drives the Sell toggle state, the icon
		/// color and the tip.
		/// </summary>
		int m_vipEffect = 11;
		
		/// <summary>
		/// Returns the existing panel after reactivating it, or opens a new one from the prefab
		/// path when none is found.
		/// </summary>
		public static BussyPanel Open()
		{
			BussyPanel buss = Common.UIManager.Instance.FindUISceneByType<BussyPanel>();
			if(buss == null)
			{
				buss = Common.UIManager.Instance.OpenScene<BussyPanel>("UI/Panel/Bussiness/BussyPanel",true,false) as BussyPanel;
			}
			else
			{
				buss.gameObject.SetActive(true);
			}
			return buss;
		}
		
		public static void Close()
		{
			BussyPanel buss = Common.UIManager.Instance.FindUISceneByType<BussyPanel>(false);
			if(buss != null)
			{
				Common.UIManager.Instance.CloseScene(buss);
			}		
		}
		
		protected override void OnUIResLoaded ()
		{
			base.OnUIResLoaded ();
			
			// Item components go onto the Clone template nodes before the page scripts are added,
			// so rows later instantiated from those templates already carry BussyItem or
			// GoodsNodeInfo for GetComponent lookups.
			GameObject go = m_panelOffset.Find("Buy").gameObject;
			go.transform.Find("Goods/List/Clone/BussyItem").gameObject.AddComponent< BussyItem >();
			go.transform.Find("Search/Level/PopupList").gameObject.AddComponent<PopupListEx>();
			go.transform.Find("Search/Quality/PopupList").gameObject.AddComponent<PopupListEx>();
			go.transform.Find("Search/Weapon/PopupList").gameObject.AddComponent<PopupListEx>();
			go.transform.Find("Search/Career/PopupList").gameObject.AddComponent<PopupListEx>();
			m_buy	= go.AddComponent<BussyBuy>();

			go = m_panelOffset.Find("Sell").gameObject;
			go.transform.Find("OnShelf/Clone/BussyItem").gameObject.AddComponent< BussyItem >();
			go.transform.Find("CanSell/Item").gameObject.AddComponent<GoodsNodeInfo>();
			go.transform.Find("Shelf/Other/Clone/BussyItem").gameObject.AddComponent< BussyItem >();
			m_sell	= go.AddComponent<BussySell>();
			
			go = m_panelOffset.Find("History").gameObject;
			go.transform.Find("List/Clone/BussyItem").gameObject.AddComponent< BussyItem >();
			m_history = go.AddComponent<BussyHistory>();
			
			OnClick_MainToggle(m_mainToggleList.GetChild(0).gameObject);
			// Sub toggles of the first main toggle are moved into the group of the second main
			// toggle, so selecting either side clears the other.
			for(int i = 0;i < m_mainToggleList.GetChild(0).Find("SubList").childCount;i++)
			{
				Transform tf = m_mainToggleList.GetChild(0).Find("SubList").GetChild(i);
				if( null != tf.GetComponent<UIToggle>() )
				{
					tf.GetComponent<UIToggle>().group = m_mainToggleList.GetChild(1).GetComponent<UIToggle>().group;
				}
			}
			//init select
			Transform tfSelf = m_mainToggleList.GetChild(0).Find("SubList").GetChild(1);
			// Selects the sub toggle at index 1 both in logic, through OnClick_SubToggle, and
			// visually, through its UIToggle value.
			OnClick_SubToggle(tfSelf.gameObject);
			tfSelf.GetComponent<UIToggle>().value = true;
			
			// vip icon
			m_vipIcon = m_mainToggleList.Find("Sell/VipIcon").GetComponent<UISprite>();
			m_vipIcon.gameObject.SetActive(true);
			// The icon shows the VIP level at which effect m_vipEffect unlocks, white when
			// CheckVipOpenByEffect reports it open and gray otherwise.
			int lvl = Singleton<WelfareManager>.Instance.GetVipLevelByEffectId(m_vipEffect);
			m_vipIcon.spriteName = Singleton<WelfareManager>.Instance.GetVipIconName(lvl);
			m_vipIcon.color = Singleton<WelfareManager>.Instance.CheckVipOpenByEffect(m_vipEffect) ? Color.white : Color.gray;
			m_vipTips = m_panelOffset.Find("VipTips").gameObject;
			// The tip puts the VIP card name into the business-sold tip text, and its button icon
			// copies the sprite and color chosen above.
			string text = string.Format(TextManager.GetText_S(TextDef.vip_tips_business_sold),TextManager.GetText_S(TextDef.vip_card1_name));
			m_vipTips.transform.Find("Desc").GetComponent<UILabel>().text = text;
			m_vipTipsIcon = m_vipTips.transform.Find("Button/Icon").GetComponent<UISprite>();
			m_vipTipsIcon.spriteName = m_vipIcon.spriteName;
			m_vipTipsIcon.color = m_vipIcon.color;
			UIEventListener.Get(m_vipTips.transform.Find("Button").gameObject).onClick = OnClick_OpenVipCard;
			UIEventListener.Get(m_vipTips.transform.Find("Close").gameObject).onClick = OnClick_CloseVipTips;
			
		}
		
		protected override void OnPreDestroy ()
		{
		}

		/// <summary>
		/// Adds one Buy sub toggle per CfgbussyItemTree row whose isFirst is 1, named and labelled
		/// with the row text and storing the row as its listener parameter. With no rows the method
		/// returns before the Sell toggle is set from VIP state.
		/// </summary>
		protected override void  CreateDynamicToggle ()
		{
			base.CreateDynamicToggle ();
			
			Transform tf_buySubList = m_mainToggleList.Find("Buy/SubList");
			m_mainToggleList.Find("Buy").GetComponent<UIToggle>().group = m_mainToggleList.Find("Sell").GetComponent<UIToggle>().group;
			
			Database.CfgbussyItemTree[] ary = Database.CfgbussyItemTree.GetAll();
			
			if( null == ary || ary.Length == 0)
			{
				return ;
			}
			for(int i = 0 ; i < ary.Length ; i++)
			{
				if(ary[i].isFirst == 1)//create only the first level node
				{
					Transform tf = (GameObject.Instantiate(m_subToggleClone,tf_buySubList) as GameObject).transform;
					
					tf.name = ary[i].text;
					
					Common.UnityUtils.Reset(tf);
					tf.Find("Name").GetComponent<UILabel>().text = ary[i].text;
					tf.Find("Check/Name").GetComponent<UILabel>().text = ary[i].text;
					tf.GetComponent<UIToggle>().group = m_mainToggleList.Find("Sell").GetComponent<UIToggle>().group;
					
					UIEventListener.Get(tf.gameObject).parameter = ary[i];
				}
			}
			// The Sell toggle is disabled and its check mark hidden while the VIP effect is
			// closed.
			UIToggle tg = m_mainToggleList.Find("Sell").GetComponent<UIToggle>();
			bool tag = Singleton<WelfareManager>.Instance.CheckVipOpenByEffect(m_vipEffect);
			tg.enabled = tag;
			tg.transform.Find("Check").gameObject.SetActive(tag);
		}
		
		void OnClick_Close(GameObject go)
		{
			Close();
		}
		
		protected override void OnClick_MainToggle (GameObject go)
		{
			// Choosing Sell without the VIP effect shows the tip, and the base handler still runs
			// afterwards.
			if( go.name == "Sell" && !Singleton<WelfareManager>.Instance.CheckVipOpenByEffect(m_vipEffect) )
			{
				m_vipTips.SetActive(true);
			}
			
			base.OnClick_MainToggle (go);
		}
		
		void OnClick_OpenVipCard(GameObject go)
		{
			Singleton<WelfareManager>.Instance.OpenVipCardPanel();
			m_vipTips.SetActive(false);
		}
		
		void OnClick_CloseVipTips(GameObject go)
		{
			m_vipTips.SetActive(false);
		}
		
		/// <summary>
		/// 次级点击事件
		/// </summary>
		protected override void OnClick_SubToggle(GameObject go)
		{
			base.OnClick_SubToggle(go);
			
			// History and Sell are hidden first; a non-Self toggle without a config parameter
			// changes nothing else and leaves Buy as it was.
			m_history.gameObject.SetActive(false);
			m_sell.gameObject.SetActive(false);
			
			if(go.name.Equals("Self"))
			{
				Singleton<BussyManager>.Instance.QueryTrade(3,2);// seld only
				m_buy.gameObject.SetActive(true);
				m_buy.SetSubList(null);
			}
			else
			{
				// Reads back the row stored in CreateDynamicToggle and passes it to Buy as the sub
				// list to show.
				Database.CfgbussyItemTree btree = UIEventListener.Get(go).parameter as Database.CfgbussyItemTree;
				
				if(null != btree && null != m_buy)
				{
					m_buy.gameObject.SetActive(true);
					m_buy.SetSubList(btree);
				}
			}
		}
	}
}
