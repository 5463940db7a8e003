/*
 * Shows a timed panel for buying battle items or reviving, in one of two panel types. Open finds
 * or opens the scene, records whether the player is dead and calls SetMode, which picks the
 * buttons and fills up to four item slots for the player's camp. Once the resources load, the four
 * slot toggles, the buy button and the revival buttons get their handlers, and a ten-second
 * countdown starts. Toggling slots updates the diamond total. Buying, reviving or the countdown
 * running out sends one purchase message per selected slot and then closes the panel.
 */
using System.Collections.Generic;
using Common;
using Database;
using Goods;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UICommon;
using UnityEngine;


public class BuyAttribute : UIScene
{
	/// <summary>
	/// A nonzero EscortType opens an EscortBuyPanel instead, from the same prefab path, and returns
	/// it as a BuyAttribute. m_isDie is set before SetMode so that InitPanel shows the matching
	/// button on a reused panel as well.
	/// </summary>
	public static BuyAttribute Open(bool isDie = false, ushort EscortType = 0)
	{
		BuyAttribute item =EscortType!=0 ? UIManager.Instance.FindUISceneByType<EscortBuyPanel>(false) : UIManager.Instance.FindUISceneByType<BuyAttribute>(false);
		if (item == null)
		{
            item = EscortType != 0 ? UIManager.Instance.OpenScene<EscortBuyPanel>("UI/Panel/KingWarWorld/BuyAttributePanel", false, true) : UIManager.Instance.OpenScene<BuyAttribute>("UI/Panel/KingWarWorld/BuyAttributePanel", false, true);
		}
		else
		{
            item.rootGameObject.SetActive(true);
		}
        item.rootGameObject.SetActive(true);
		item.m_isDie = isDie;
		item.SetMode();
		return item;
	}
    
	public override void OnUpdate()
	{
		CountDown();
	}
    
	private void SetTime()
	{
        // The countdown length in seconds. SetEndTime adds it to the current unscaled time.
        int paperTimeCD = 10;
		Cfgmapsetting cfgmapsetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
		MapUtil.MapIsGuildPVP(cfgmapsetting);
		SetEndTime(paperTimeCD);
	}
    
	private void SetEndTime(int addEndTime)
	{
		// Truncates unscaled time to whole seconds. For example, 95.7 becomes 95, so adding 10
		// gives an end time of 105.
		m_endTime = (int)Time.unscaledTime;
		m_endTime += addEndTime;
	}
    
	private void CountDown()
	{
		// With an end time of 105, at 100.2 seconds this gives 105 - 100 = 5. Once it reaches
		// zero, every OnUpdate takes the same path as the sure button: it sends a revive request,
		// sends the selected purchases and closes the panel.
		m_curCount = m_endTime - (int)Time.unscaledTime;
		if (m_curCount <= 0)
		{
			m_curCount = 0;
			OnClickRevival(m_sureButton);
		}
		if (m_normalCountDown != null)
		{
			m_normalCountDown.text = m_curCount.ToString();
		}
	}
    
	/// <summary>
	/// Virtual so the escort panel type can fill its slots differently. A dead player sees only the
	/// sure (revive) button and a living one only the buy button. Camp 2 loads the defender list
	/// and camp 3 the attacker list. Any other camp leaves the slots as they were.
	/// </summary>
	protected virtual void InitPanel()
	{
        PelnoTra.Scene activeScene = WorldState.activeScene;
		if (activeScene != null)
		{
			int baseProp = activeScene.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Camp);
			if (m_isDie)
			{
				m_sureButton.SetActive(true);
				m_BtnBuy.SetActive(false);
			}
			else
			{
                m_sureButton.SetActive(false);
				m_BtnBuy.SetActive(true);
			}
			if (baseProp == 2)
			{
				SetItemList("fightall_defender", 0);
			}
			else
			{
				if (baseProp == 3)
				{
					SetItemList("fightall_attacker", 0);
				}
			}
		}
	}
    
	private void ClearPanel()
	{
		// Clears every toggle and hides every slot, so a refill starts with no selections left
		// over from earlier.
		for (int i = 0; i < m_itemList.Count; i++)
		{
            UIToggle toggle = m_itemList[i].transform.Find("Switch").GetComponent<UIToggle>();
            toggle.value = false;
			m_itemList[i].SetActive(false);
		}
	}
    
    
	public void SetItemList(string type, int globalindex = 0)
	{
		ClearPanel();
        // A null row set leaves every slot hidden, because ClearPanel has already run.
        int[][] itemList = Database.Cfgglobalsetup.GetIntArray_2d(type);
		if (itemList != null)
		{
            // A globalindex of 0, the default, takes row 1, and any other value takes row 0. Each
            // cost id in the chosen row fills the slot at the same position in m_itemList.
            int[] costIds = (globalindex != 0) ? itemList[0] : itemList[1];
			for (int i = 0; i < costIds.Length; i++)
			{
                Cfgcost cfgcost = Cfgcost.Get(costIds[i]);
				if (cfgcost != null)
				{
					m_itemList[i].SetActive(true);
					// The slot object is the key later used to find its cost id, both when
					// totalling diamonds and when sending purchases.
					m_CostList[m_itemList[i]] = cfgcost.id;
					m_itemList[i].SetActive(true);
					Transform detail = m_itemList[i].transform.Find("Detail");
					UILabel textLabel = m_itemList[i].transform.Find("text").GetComponent<UILabel>();
					Cfgitem cfgitem = null;
					GoodGrid goodGrid = null;
					// Only item ids below 30000 are looked up as items. For other ids, and for
					// items missing from the table, no grid is made and the loop continues. The
					// slot then stays visible with its cost id recorded but no icon or text.
					bool isItem = cfgcost.itemid < 30000;
					if (isItem)
					{
						cfgitem = Cfgitem.GetFromDict(cfgcost.itemid);
					}
					if (isItem)
					{
						if (cfgitem != null)
						{
							goodGrid = GoodGrid.Create(cfgitem, 1);
						}
					}
					if (goodGrid == null)
					{
						continue;
					}
					goodGrid.gameObject.name = cfgcost.itemid.ToString();
					// Sets the icon above the background within the grid. Clearing the
					// background's click handler stops the grid from acting on its own clicks
					// inside this panel.
					goodGrid.transform.Find("Icon").GetComponent<UISprite>().depth = 3;
					Component gridBg = goodGrid.transform.Find("BG");
					gridBg.GetComponent<UISprite>().depth = 2;
					gridBg.GetComponent<UIEventListener>().onClick =null;
					textLabel.text = cfgitem.txt;
					Transform gridTransform = goodGrid.transform;
					// Reparents the grid under the slot's Detail node and resets its transform and
					// layer, so it draws in place on the panel's layer.
					gridTransform.parent = detail;
					gridTransform.localPosition = Vector3.zero;
					gridTransform.localRotation = Quaternion.identity;
					gridTransform.localScale = Vector3.one;
					goodGrid.gameObject.layer = detail.gameObject.layer;
				}
			}
		}
	}
    
	public void SetMode()
	{
        m_normalMode.SetActive(true);
		InitPanel();
	}
    
	/// <summary>
	/// SetTime runs first, so the countdown starts when the resources load, not when Open is
	/// called.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		SetTime();
        m_normalMode = rootTransform.Find("Anchor/Offset/NormalMode").gameObject;
		m_battleMode = rootTransform.Find("Anchor/Offset/BattleMode").gameObject;
		m_battleMode.SetActive(false);
		m_normalCountDown = rootTransform.Find("Anchor/Offset/NormalMode/CountDown").GetComponent<UILabel>();
        m_battleCountDown = rootTransform.Find("Anchor/Offset/BattleMode/CountDown").GetComponent<UILabel>();
        m_sureButton = rootTransform.Find("Anchor/Offset/NormalMode/SureButton").gameObject;
		m_tipsRoot = rootTransform.Find("Anchor/Offset/NormalMode/Tips").gameObject;
		m_Item_0 = m_tipsRoot.transform.Find("Item_0").gameObject;
        m_textDiamod = rootTransform.Find("Anchor/Offset/NormalMode/textDiamod").GetComponent<UILabel>();
        m_text2 = rootTransform.Find("Anchor/Offset/NormalMode/text2").GetComponent<UILabel>();
        m_text2.gameObject.SetActive(false);
		// All four slot toggles share one handler, which recomputes the diamond total over every
		// slot each time.
		UIEventListener.Get(m_Item_0.transform.Find("Switch").gameObject).onClick = new UIEventListener.VoidDelegate(btnSelectBuyItemHandler);
		m_Item_0.SetActive(false);
		m_Item_1 = m_tipsRoot.transform.Find("Item_1").gameObject;
		UIEventListener.Get(m_Item_1.transform.Find("Switch").gameObject).onClick = new UIEventListener.VoidDelegate(btnSelectBuyItemHandler);
		m_Item_1.SetActive(false);
		m_Item_2 = m_tipsRoot.transform.Find("Item_2").gameObject;
		UIEventListener.Get(m_Item_2.transform.Find("Switch").gameObject).onClick = new UIEventListener.VoidDelegate(btnSelectBuyItemHandler);
		m_Item_2.SetActive(false);
		m_Item_3 = m_tipsRoot.transform.Find("Item_3").gameObject;
		UIEventListener.Get(m_Item_3.transform.Find("Switch").gameObject).onClick = new UIEventListener.VoidDelegate(btnSelectBuyItemHandler);
		m_Item_3.SetActive(false);
		m_BtnBuy = rootTransform.Find("Anchor/Offset/NormalMode/BtnBuy").gameObject;
		m_BtnBuy.SetActive(false);
		m_BtnOut = rootTransform.Find("Anchor/Offset/NormalMode/BtnOut").gameObject;
		m_BtnOut.SetActive(false);
		// Slot order here fixes which cost id in a config row each slot shows.
		m_itemList.Add(m_Item_0);
		m_itemList.Add(m_Item_1);
		m_itemList.Add(m_Item_2);
		m_itemList.Add(m_Item_3);
		m_textDiamod.text = "0";
		UIEventListener.Get(this.m_BtnBuy).onClick += new UIEventListener.VoidDelegate(this.btnBtnBuyHandler);
		UIEventListener.Get(m_sureButton).onClick += new UIEventListener.VoidDelegate(OnClickRevival);
		UIEventListener.Get(m_BtnOut).onClick += new UIEventListener.VoidDelegate(OnClickRevival);
	}
    
	private void btnSelectBuyItemHandler(GameObject go)
	{
		// Sums the diamond cost of every toggled slot. For example, slots costing 20 and 30 show
		// "50". If the free bag space drops below the running selected count, the backpack message
		// is shown, once for each slot over the limit.
		int totalDiamond = 0;
		int selectedCount = 0;
		for (int i = 0; i < m_itemList.Count; i++)
		{
			if (m_itemList[i].transform.Find("Switch").GetComponent<UIToggle>().value)
			{
                Cfgcost cfgcost = Cfgcost.Get(m_CostList[m_itemList[i]]);
				if (cfgcost != null)
				{
					totalDiamond += cfgcost.diamond;
					selectedCount++;
					if (Singleton<BackpackInfoManager>.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Bag) < selectedCount)
					{
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_backpack_message2), null, null, 0, MsgPriority.Low, true, true);
					}
				}
			}
		}
		m_textDiamod.text = totalDiamond.ToString();
	}
    
	private void btnBtnBuyHandler(GameObject go)
	{
		SendNeedBuyCostId();
		BuyAttribute.Close();
	}
    
	/// <summary>
	/// Handles the sure button, the out button and the countdown running out. It sends the revive
	/// request and flushes it before sending any purchase messages.
	/// </summary>
	private void OnClickRevival(GameObject go)
	{
		U2GS_RequestRevive netMsg = new U2GS_RequestRevive();
		Networker.Instance.SendMessage(netMsg);
		Networker.Instance.Reflush();
		SendNeedBuyCostId();
		BuyAttribute.Close();
	}
    
	/// <summary>
	/// Sends one purchase of quantity 1 for each toggled slot. It checks free bag space against the
	/// running count before each send. With one free slot and two selected, the first purchase is
	/// sent, then the message is shown and the method returns without sending the second.
	/// </summary>
	public void SendNeedBuyCostId()
	{
		int selectedCount = 0;
		for (int i = 0; i < m_itemList.Count; i++)
		{
            UIToggle toggle = m_itemList[i].transform.Find("Switch").GetComponent<UIToggle>();
            if (toggle != null && toggle.value)
			{
				selectedCount++;
				if (Singleton<BackpackInfoManager>.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Bag) < selectedCount)
				{
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_backpack_message2), null, null, 0, MsgPriority.Low, true, true);
					return;
				}
                int costId = m_CostList[m_itemList[i]];
				U2GS_Buy4System u2GS_Buy4System = new U2GS_Buy4System();
				u2GS_Buy4System.m_costID = (uint)costId;
				u2GS_Buy4System.m_number = 1u;
				Networker.Instance.SendMessage(u2GS_Buy4System);
			}
		}
	}
/// <summary>
/// Closes both panel types, so this one call works for either type that Open may have created.
/// </summary>
public  new static void Close()
	{
        BuyAttribute uiscene = UIManager.Instance.FindUISceneByType<BuyAttribute>(false);
        if (uiscene != null)
        {
            UIManager.Instance.CloseScene(uiscene);
        }
        uiscene = UIManager.Instance.FindUISceneByType<EscortBuyPanel>(false);
		if (uiscene != null)
		{
            UIManager.Instance.CloseScene(uiscene);
		}
	}
    
	/// <summary>
	/// Clears both collections and sets them to null, so no slot objects stay referenced after
	/// destruction.
	/// </summary>
	protected override void OnPreDestroy()
	{
		m_itemList.Clear();
		m_itemList = null;
		m_CostList.Clear();
        m_CostList = null;
	}
    
	protected List<GameObject> m_itemList = new List<GameObject>();
    
	/// <summary>
	/// Maps each slot object to the cost id that SetItemList put in it.
	/// </summary>
	protected Dictionary<GameObject, int> m_CostList = new Dictionary<GameObject, int>();
    
	protected int m_price = 20;
    
	protected int m_curCount;
    
	/// <summary>
	/// The countdown deadline, in whole seconds of unscaled time.
	/// </summary>
	protected int m_endTime;
    
	protected bool isBattleMode;
    
	protected UILabel m_normalCountDown;
    
	protected UILabel m_battleCountDown;
    
	protected UILabel m_activeCountDown;
    
	protected UnityEngine.GameObject m_sureButton;
    
	protected UnityEngine.GameObject m_normalMode;
    
	protected UnityEngine.GameObject m_battleMode;
    
	protected UnityEngine.GameObject m_tipsRoot;
    
	protected UnityEngine.GameObject m_Item_0;
    
	protected UnityEngine.GameObject m_Item_1;
    
	protected UnityEngine.GameObject m_Item_2;
    
	protected UnityEngine.GameObject m_Item_3;
    
	protected UnityEngine.GameObject m_BtnBuy;
    
	protected UnityEngine.GameObject m_BtnOut;
    
	protected UILabel m_textDiamod;
    
	protected UILabel m_text2;
    
	protected bool m_acttckType;
    
	protected bool m_isDie;
}
