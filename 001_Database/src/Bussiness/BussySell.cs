/*
 * Runs the Sell tab: it lists sellable goods and the trades returned for op code 3, and it opens
 * the shelf, specified-sell and number-input sub pages that it creates in Awake. Sellable goods
 * are gathered from five backpack containers plus unbound runes, filtered, and laid into reused
 * grid slots by a coroutine spread over frames. Trade responses are cached in m_data, sorted
 * newest first and shown with their diamond price. Clicking either list opens the shelf page for
 * the chosen goods or trade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Locale;
using Network.Messages;
using Game;
using Goods;
using Rune;

namespace Bussiness
{
    public class BussySell:MonoBehaviour
	{
		Transform m_onShelfList;
		Transform m_canSellList;
		UILabel m_onShelfNum;
		
		BussyShelf m_shelfPage;
		BussySpecifiedSell m_specifiedSell;
		BussyNumberInput m_numberInput;
		
		GS2U_QueryTrade m_data;
		/// <summary>
		/// Maximum shelf count from the normal_sellnum setting, shown as the denominator of the
		/// on-shelf counter.
		/// </summary>
		int m_maxTrandeNum {
			get{
				return GoodsValue.GetInt("normal_sellnum",6);//default 6
			}
		}
		GameObject m_desc;
		int m_index = 0;
		bool hasLoaded = false;
		
		/// <summary>
		/// Orders trades by m_putTime descending: for put times 100 and 250, Compare returns 150,
		/// so the one at 250 sorts first.
		/// </summary>
		private class TradeListComparer : IComparer<QueryTradeList>
		{
			public int Compare(QueryTradeList x, QueryTradeList y)
			{
				return (int)(y.m_putTime - x.m_putTime);
			}
		}
		
		#region MonoBehaviour
	
		void Awake()
		{
			m_desc = transform.Find("BG/Desc").gameObject;
			m_onShelfNum = transform.Find("BG/BG_Left/Value").GetComponent<UILabel>();
			m_onShelfList = transform.Find("OnShelf");
			m_canSellList = transform.Find("CanSell");
			
			GameObject go = transform.Find("Shelf").gameObject;
			m_shelfPage = go.AddComponent< BussyShelf >();
			// Each sub page gets this panel as parentPanel, and a specified sell raised by
			// BussySpecifiedSell is forwarded to the shelf page.
			m_shelfPage.parentPanel = this;
			
			go = transform.Find("SpecifiedSell").gameObject;
			m_specifiedSell = go.AddComponent< BussySpecifiedSell >();
			m_specifiedSell.parentPanel = this;
			m_specifiedSell.OnSpecifiedSell += SpecifiedSell;
			
			go = transform.Find("NumberInput").gameObject;
			m_numberInput = go.AddComponent< BussyNumberInput >();
			m_numberInput.parentPanel = this;
			
			InitEvent();
			
			hasLoaded = true;
		}
		
		void Start () 
		{		
			
		}
		
		void OnEnable()
		{
			// Each enable after Awake calls RequestSelfTrader, rebuilds the sellable list and
			// closes all three sub pages.
			if(hasLoaded)
			{
				
				Singleton<BussyManager>.Instance.RequestSelfTrader();

				SetCanSell();
				m_shelfPage.gameObject.SetActive(false);
				m_numberInput.gameObject.SetActive(false);
				m_specifiedSell.gameObject.SetActive(false);
			}
		}
		
		void Update () 
		{
			
		}		
		
		void OnDestroy()
		{
			// Removes exactly the handlers added in InitEvent, so the signals stop calling this
			// component once it is destroyed.
			Sig.trade.slot_QueryTradeList	-= QueryTrade;
			Sig.trade.slot_QueryTradeInfo	-= QueryTradeInfo;
			Sig.trade.slot_OpTradeResult	-= OpTradeResult;			
			Sig.goods.slot_GoodsUpdateOne 	-= OnGoodsUpdateOne;
		}
		#endregion
		
		#region Init
		
		void InitEvent()
		{
			Sig.trade.slot_QueryTradeList	+= QueryTrade;
			Sig.trade.slot_QueryTradeInfo	+= QueryTradeInfo;
			Sig.trade.slot_OpTradeResult	+= OpTradeResult;
			Sig.goods.slot_GoodsUpdateOne	+= OnGoodsUpdateOne;

			
		}
		#endregion
		
		#region Logic
		/// <summary>
		/// can sell
		/// </summary>
		void SetCanSell()
		{
			List<Goods.GoodsInfoBase> listq7= Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Equip_Bag);
			
			List<Goods.GoodsInfoBase> listq  = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Bag);
			List<Goods.GoodsInfoBase> listp  = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Pet_Bag);
			List<Goods.GoodsInfoBase> listf  = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Furniture);
			List<Goods.GoodsInfoBase> listm  = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Material_Bag);
			List<Goods.GoodsInfoBase> listr = Singleton<RuneManager>.Instance.GetUnBindBagRuneInfoX();
			
			List<Goods.GoodsInfoBase> list = new List<GoodsInfoBase>();
			m_index = 0;//清零
			list.AddRange(listq7);
			list.AddRange(listq);
			list.AddRange(listp);
			list.AddRange(listf);
			list.AddRange(listm);
			list.AddRange(listr);
			
			// StopAllCoroutines ends any fill still in progress, so two runs never advance m_index
			// together. StartCoroutine runs CreateList up to its first yield before returning, so
			// m_index then counts only the slots filled so far.
			StopAllCoroutines();
			StartCoroutine(CreateList(list));
			
			Transform tf = null;
			// Slots from m_index up to 42 are shown as blank entries with a null parameter, so
			// OnClick_CanSellGoods ignores them; the resumed coroutine later writes goods over the
			// ones it reaches.
			for(int i = m_index; i < 42; i++)
			{
				if( i < m_canSellList.childCount )
				{
					tf = m_canSellList.GetChild(i);
				}
				else
				{
					tf = (GameObject.Instantiate(m_canSellList.GetChild(0).gameObject,m_canSellList) as GameObject).transform;
				}
				
				tf.name = m_index.ToString();
				tf.gameObject.SetActive(true);
				
				GoodsNodeInfo nd = tf.GetComponent<GoodsNodeInfo >();
				UIEventListener listener = UIEventListener.Get(tf.gameObject);
				// The handler is detached before it is attached, so a reused slot keeps it once.
				listener.onClick -= OnClick_CanSellGoods;
				listener.onClick += OnClick_CanSellGoods;
				listener.parameter = null;
				UICustomDataHolder.Get(tf.gameObject).data = null;
				
				nd.UpdateData(null);
			}
			
			UIGrid grid =  m_canSellList.GetComponent<UIGrid>();
			if(null != grid)
			{
				grid.Reposition();
			}
			UIScrollView scrv = m_canSellList.GetComponent<UIScrollView>();
			if(null != scrv)
			{
				scrv.ResetPosition();
			}
		}
		
		/// <summary>
		/// Hides every slot, then walks the goods in container order and gives each one that passes
		/// the filters the next slot, cloning child 0 when the existing slots run out.
		/// </summary>
		IEnumerator CreateList(List<GoodsInfoBase> ary)
		{
			for(int i = 0; i < m_canSellList.childCount; i++)
			{
				m_canSellList.GetChild(i).gameObject.SetActive(false);
			}
			
			if(null == ary)
			{
				yield break;
			}
			
			Transform tf = null;
			// Items and equipment below this quality setting are left out, as is any item whose
			// operate field has bit 0x08 set.
			int equipmentLimitQuality = GoodsValue.GetInt("bussy_equipment_quality");

			for(int i = 0; i < ary.Count; i++)
			{	
				GoodsInfoBase goods = ary[i];
				if(goods.isBind)
				{
					//remove bind goods
					continue;
				}
				if(goods.isLock)
				{
					//remove locked goods
					continue;
				}
				
				Database.Cfgitem itemCfg = Database.Cfgitem.GetFromDict((int)goods.m_id);
				if(null != itemCfg && (itemCfg.quality < equipmentLimitQuality || (itemCfg.operate & 0x08) > 1))
				{
					//remove special items
					continue;
				}
				Database.Cfgequipment eq = Database.Cfgequipment.GetFromDict((int)goods.m_id);
				if(null != eq && eq.QualityType < equipmentLimitQuality)
				{
					//remove white equipment
					continue;
				}

				if( m_index < m_canSellList.childCount )
				{
					tf = m_canSellList.GetChild(m_index);
				}
				else
				{
					tf = (GameObject.Instantiate(m_canSellList.GetChild(0).gameObject,m_canSellList) as GameObject).transform;
				}
				
				tf.name = m_index.ToString();
				tf.gameObject.SetActive(true);
				m_index ++;

				GoodsNodeInfo nd = tf.GetComponent<GoodsNodeInfo>();
				UIEventListener listener = UIEventListener.Get(nd.gameObject);
				listener.parameter = goods;
				UICustomDataHolder.Get(nd.gameObject).data = goods;
				listener.onClick -= OnClick_CanSellGoods;
				listener.onClick += OnClick_CanSellGoods;
				
				nd.UpdateData(null);
				
				// After the 5th, 11th, 17th and later accepted goods, the coroutine waits for the
				// end of the frame, which spreads slot creation across frames.
				if(m_index % 6 == 5)
				{
					yield return new WaitForEndOfFrame();
				}
				
			}
			
			UIGrid grid =  m_canSellList.GetComponent<UIGrid>();
			if(null != grid)
			{
				grid.Reposition();
			}
			UIScrollView scrv = m_canSellList.GetComponent<UIScrollView>();
			if(null != scrv)
			{
				scrv.ResetPosition();
			}
		}
		
		public void ShowNumberInput()
		{
			m_numberInput.gameObject.SetActive(true);
		}
		
		public void ShowSpecifiedSell()
		{
			m_specifiedSell.gameObject.SetActive(true);
		}
		
		public void ShowOnShelf()
		{
			m_shelfPage.gameObject.SetActive(true);
		}
		
		public void SetSellPrice(int total)
		{
			if(null != m_shelfPage)
			{
				m_shelfPage.gameObject.SetActive(true);
				m_shelfPage.SetPrice(total);
			}
		}
		
		#endregion
		#region Callback

		void QueryTrade(GS2U_QueryTrade msg)
		{
			// Only op code 3 responses are handled; m_data is stored after this check, which
			// OpTradeResult relies on when it passes m_data back in.
			if(msg.m_opCode != 3)
			{
				return;
			}
			
			m_data = msg;
			//clear list
			for(int i = 0; i < m_onShelfList.childCount; i++)
			{
				m_onShelfList.GetChild(i).GetComponent<UIToggle>().activeSprite.alpha = 0;
				m_onShelfList.GetChild(i).gameObject.SetActive(false);
			}
			
			// With no trades, the description is shown and the method returns before the counter
			// or layout is touched.
			bool tag = (null == m_data || null == m_data.m_queryTradeList || m_data.m_queryTradeList.Count == 0);
			m_desc.SetActive( tag );
			
			//排序
			if(!tag)
			{
				m_data.m_queryTradeList.Sort(new TradeListComparer());
			}
			else
			{
				return;
			}		
			int index = 0;
			Transform tf = null;
			// Shows the listed count over m_maxTrandeNum; for example, 2 listings with the default
			// of 6 gives 2/6.
			m_onShelfNum.text = m_data.m_queryTradeList.Count + "/" + m_maxTrandeNum;
			for(int i = 0; i < m_data.m_queryTradeList.Count; i++)
			{
				if( index < m_onShelfList.childCount )
				{
					tf = m_onShelfList.GetChild(index);
				}
				else
				{
					tf = (GameObject.Instantiate(m_onShelfList.GetChild(0).gameObject,m_onShelfList) as GameObject).transform;
				}

				tf.gameObject.SetActive(true);
				
				QueryTradeList ql = m_data.m_queryTradeList[i];
				
				// The trade is stored on the inner BussyItem, where OnClick_OnShelfGoods reads it,
				// while the click handler sits on the row itself and is removed before being
				// added, so a reused row holds it once.
				BussyItem item = tf.Find("BussyItem").GetComponent< BussyItem >();
				UIEventListener.Get(item.gameObject).parameter = ql;
				item.UpdateData();

				UIEventListener.Get(tf.gameObject).onClick -= OnClick_OnShelfGoods;
				UIEventListener.Get(tf.gameObject).onClick += OnClick_OnShelfGoods;
				UILabel lal = tf.Find("Price").GetComponent<UILabel>();
				UILabel lal2 = tf.Find("BussyItem/Selected/Price").GetComponent<UILabel>();
				lal.text = ql.m_diamond.ToString();
				lal2.text = ql.m_diamond.ToString();

				index ++;
			}
			
			UIGrid grid =  m_onShelfList.GetComponent<UIGrid>();
			if(null != grid)
			{
				grid.Reposition();
			}
			UIScrollView scrv = m_onShelfList.GetComponent<UIScrollView>();
			if(null != scrv)
			{
				scrv.ResetPosition();
			}
		}
		
		void QueryTradeInfo(GS2U_QueryTradeInfo msg)
		{
			
		}
		
		void OpTradeResult(GS2U_OpTradeResult msg)
		{
			// A result for op code 3 whose order id is in the cached list re-renders that list
			// from m_data; other orders and op codes are ignored.
			if( msg.m_opCode == 3)
			{
				if(m_data != null && null != m_data.m_queryTradeList)
				{
					for(int i = 0; i < m_data.m_queryTradeList.Count; i++)
					{
						QueryTradeList temp = m_data.m_queryTradeList[i];
						if(null == temp)
						{
							continue;
						}
						
						if(temp.m_orderID == msg.m_orderID)
						{
							QueryTrade(m_data);
							break;
						}
					}
				}
			}
			
		}
		
		void SpecifiedSell(string name)
		{
			m_shelfPage.SpecifiedSell(name);
		}
		
		/// <summary>
		/// Any single-goods change rebuilds the whole sellable list; the bag type and index are not
		/// used.
		/// </summary>
		void OnGoodsUpdateOne (byte bagtype, byte index)
		{
			SetCanSell();
		}
		#endregion
		#region Event

		void OnClick_CanSellGoods(GameObject go)
		{
			// Blank slots carry a null parameter, so clicking them returns without opening the
			// shelf page.
			GoodsInfoBase goods = UIEventListener.Get(go).parameter as GoodsInfoBase;
			if(null == goods)
			{
				return;
			}
			m_shelfPage.gameObject.SetActive(true);
			m_shelfPage.SetInfo(goods,BussyShelf.OpenType.CanSellGoods);
		}

		void OnClick_OnShelfGoods(GameObject go)
		{
			//goods on bussy
			Transform des = go.transform.Find("BussyItem");
			// The trade is read from the row's BussyItem child, and the shelf page opens with the
			// same OpenType as for sellable goods.
			QueryTradeList ql = UIEventListener.Get(des.gameObject).parameter as QueryTradeList;
			if(null == ql)
			{
				return;
			}
			m_shelfPage.gameObject.SetActive(true);
			m_shelfPage.SetInfo(ql, BussyShelf.OpenType.CanSellGoods);
		}
		#endregion
		
	}
}
