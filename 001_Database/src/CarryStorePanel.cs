/*
 * Runs a shop panel that lists goods sent by ShopManager, shows the details of the selected row
 * and buys a chosen count after a confirmation box. When the item list arrives, InitData sorts it
 * and a coroutine fills the rows, and the first row becomes the selection through
 * SetCommodityInfo. SetCommodityInfo loads the price, currency type and stack limit into fields
 * that the buyNum setter, SetNumAndCost and the buy handler share. Currency change events and the
 * plus/minus and typed-count handlers all pass through the buyNum clamp and refresh the
 * "cost/owned" label. OnPreDestroy undoes the event subscriptions and timers set up in InitEvent
 * and the press handlers.
 */
using UnityEngine;
using System.Collections;
using Common;
using Database;
using Goods;
using PelnoTra;
using Locale;
using Network.Messages;
using Shop;

public class CarryStorePanel : UIScene
{
	/// <summary>
	/// Told false when the panel closes.
	/// </summary>
	public System.Action<bool> OnOpen_Closed;

    /// <summary>
    /// Reuses a panel that is already open and reactivates it; otherwise it loads the prefab at
    /// this path.
    /// </summary>
    public static CarryStorePanel Open()
    {
        CarryStorePanel carryStore = UIManager.Instance.FindUISceneByType<CarryStorePanel>();
        if (carryStore == null)
        {
            carryStore = UIManager.Instance.OpenScene<CarryStorePanel>("UI/Panel/CarryStorePanel/CarryStorePanel");
        }
        else
        {
            carryStore.gameObject.SetActive(true);
        }
        return carryStore;
    }

	public static void Close()
    {
        CarryStorePanel carryStore = UIManager.Instance.FindUISceneByType<CarryStorePanel>();
        if (carryStore != null)
        {
            UIManager.Instance.CloseScene(carryStore);
        }
    }

	private Transform m_buyInfoTrans;

	private Transform m_commodityList;

	private Transform m_commodityInfo;

	private UISprite m_commodityQuality;

	private UISprite m_commodityIcon;

	private UILabel m_commodityName;

	private UILabel m_commodityLevel;

	private UILabel m_commodityType;

	private UILabel m_commodityDesc;

	private UILabel m_commodityProduct;

	private UIInput m_buyNumText;

	private UISprite m_costIcon;

	private UILabel m_costText;

	private GameObject m_selectCommodity;

	/// <summary>
	/// Upper bound for buyNum: the item table's maxAmount for items, 1 for equipment.
	/// </summary>
	private int m_itemMaxNum = 0;

	private int m_buyNum = 0;

	/// <summary>
	/// Currency code of the selected good: 100 reads Gold and 105 reads Diamond from the player's
	/// base properties.
	/// </summary>
	private int m_costType = 0;

	private int m_price = 0;

	/// <summary>
	/// Timer indices of the held minus and plus buttons, kept so release and OnPreDestroy can
	/// remove them.
	/// </summary>
	private int m_timerIndex_1;

	private int m_timerIndex_2;

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();

		m_buyInfoTrans = _rootTransform.Find("BuyInfo");
		m_commodityList = _rootTransform.Find("CommodityList");
		m_commodityInfo = m_buyInfoTrans.Find("Commodity");
		m_commodityQuality = m_commodityInfo.Find("Quality").GetComponent<UISprite>();
		m_commodityIcon = m_commodityInfo.Find("Icon").GetComponent<UISprite>();
		m_commodityName = m_commodityInfo.Find("Name").GetComponent<UILabel>();
		m_commodityLevel = m_commodityInfo.Find("Level").GetComponent<UILabel>();
		m_commodityType = m_commodityInfo.Find("Type").GetComponent<UILabel>();
		m_commodityDesc = m_commodityInfo.Find("Desc").GetComponent<UILabel>();
		m_commodityProduct = m_commodityInfo.Find("Product").GetComponent<UILabel>();
		m_buyNumText = m_buyInfoTrans.Find("BuyNum/BG").GetComponent<UIInput>();
		Transform cost_t = m_buyInfoTrans.Find("Cost");
		m_costIcon = cost_t.Find("Icon").GetComponent<UISprite>();
		m_costText = cost_t.Find("Value").GetComponent<UILabel>();

		// The detail area stays hidden until SetCommodityInfo has a selection to show.
		m_buyInfoTrans.gameObject.SetActive(false);

		InitEvent();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
	}

	protected override void OnPreDestroy()
	{
		base.OnPreDestroy();
		// Listeners get false when the panel is destroyed.
		if (OnOpen_Closed != null) { OnOpen_Closed(false); }
		if (ShopManager.Instance != null)
		{
			ShopManager.Instance.OnItemListRecv -= InitData;
		}
		// Unsubscribes from the static signal so it no longer calls back into a destroyed panel.
		Game.Sig.property.slot_AttributeChange_int -= CharacterAttributeChanged;
		TimerUtil.RemoveTimeOut(m_timerIndex_1);
		TimerUtil.RemoveTimeOut(m_timerIndex_2);
	}

	private void InitEvent()
	{
		ShopManager.Instance.OnItemListRecv += InitData;
		Game.Sig.property.slot_AttributeChange_int += CharacterAttributeChanged;
		UIEventListener.Get(_rootTransform.Find("Title/Close").gameObject).onClick += OnClick_Close;
		UIEventListener.Get(m_buyInfoTrans.Find("Sub").gameObject).onClick += OnClick_SubNum;
		UIEventListener.Get(m_buyInfoTrans.Find("Add").gameObject).onClick += OnClick_AddNum;
		UIEventListener.Get(m_buyInfoTrans.Find("Sub").gameObject).onPress += OnClick_SubNumPress;
		UIEventListener.Get(m_buyInfoTrans.Find("Add").gameObject).onPress += OnClick_AddNumPress;
		UIEventListener.Get(m_buyInfoTrans.Find("Max").gameObject).onClick += OnClick_MaxNum;
		UIEventListener.Get(m_buyInfoTrans.Find("Cost/Add").gameObject).onClick += OnClick_AddCoin;
		UIEventListener.Get(m_buyInfoTrans.Find("Buy").gameObject).onClick += OnClick_Buy;
		// Typing goes through OnDrag_ChangeNum; submit and loss of focus go through OnSubmit,
		// which restores an empty field to 1.
		EventDelegate.Add(m_buyNumText.onChange, delegate()
		{
			OnDrag_ChangeNum();
		});
		EventDelegate.Add(m_buyNumText.onSubmit, delegate()
		{
			OnSubmit();
		});
		m_buyNumText.SelectCallBack += delegate(bool b)
		{
			OnSelect(b);
		};
	}

	private void InitData(System.Collections.Generic.List<Network.Messages.LookInfoItem> itemList)
	{
		// A list that arrives before the UI resources are loaded is dropped, because the row
		// template and fields are not bound yet.
		if (!hasLoaded)
		{
			return;
		}
		// Ascending by m_sortid, so the lowest sort id becomes the first row and the default
		// selection.
		itemList.Sort(delegate(LookInfoItem a, LookInfoItem b)
		{
			return (int)(a.m_sortid - b.m_sortid);
		});
		StartCoroutine(LoadAllItem(itemList));
	}

	/// <summary>
	/// Reuses existing child rows and clones child 0 as a template for any extra items. Rows past
	/// the list length are hidden afterwards, then the grid and scroll view are laid out again and
	/// the first row's toggle is turned on.
	/// </summary>
	private IEnumerator LoadAllItem(System.Collections.Generic.List<Network.Messages.LookInfoItem> itemList)
	{
		Transform t = null;
		LookInfoItem item = null;
		for (int i = 0; i < itemList.Count; ++i)
		{
			item = itemList[i];
			if (i < m_commodityList.childCount)
			{
				t = m_commodityList.GetChild(i);
			}
			else
			{
				t = (GameObject.Instantiate(m_commodityList.GetChild(0), m_commodityList) as Transform);
			}
			t.gameObject.SetActive(true);
			UnityUtils.Reset(t);

			Transform iconT = t.Find("Icon");
			// Removes the icon left by the row's previous use before ItemSet adds a new one.
			if (iconT.childCount > 0)
			{
				GameObject.Destroy(iconT.GetChild(0).gameObject);
			}
			t.Find("CostIcon").GetComponent<UISprite>();
			UILabel name = t.Find("Name").GetComponent<UILabel>();
			UILabel prices = t.Find("Prices").GetComponent<UILabel>();
			UIEventListener listener = UIEventListener.Get(t.gameObject);
			// 道具
			Database.Cfgitem defItem = Database.Cfgitem.GetFromDict(item.m_itemid);
			// Ids below 30000 that are found in the item table are shown as items; any other id is
			// looked up in the equipment table, and a row found in neither keeps no text, price or
			// click handler.
			if (defItem != null && item.m_itemid < 30000)
			{
				ItemSet.SetItem(iconT.gameObject, defItem.id);
				name.color = GoodsValue.GetColor(defItem.quality);
				name.text = defItem.name;
                prices.text = item.m_value.ToString();
				listener.parameter = item;
				listener.onClick += OnClick_Commodity;
			}
			else
			{
				// 装备
				Database.Cfgequipment defEquip = Database.Cfgequipment.GetFromDict(item.m_itemid);
                if (defEquip != null)
                {
					ItemSet.SetEquip(iconT.gameObject, defEquip.ID, false, false, defEquip.QualityType, false);
					name.color = GoodsValue.GetColor(defEquip.QualityType);
					name.text = defEquip.Name;
					prices.text = item.m_value.ToString();
					listener.parameter = item;
					listener.onClick += OnClick_Commodity;
				}
			}
			if (i == 0)
			{
				m_selectCommodity = t.gameObject;
				SetCommodityInfo();
			}
			// Yields after indices 1, 6, 11 and so on, so a long list is built a few rows per
			// frame.
			if (i % 5 == 1)
				yield return new WaitForEndOfFrame();
		}
		for (int i = itemList.Count; i < m_commodityList.childCount; ++i)
		{
			m_commodityList.GetChild(i).gameObject.SetActive(false);
		}
		m_commodityList.GetComponent<UIGrid>().Reposition();
		m_commodityList.GetComponent<UIScrollView>().ResetPosition();
		m_commodityList.GetChild(0).GetComponent<UIToggle>().SetValue(true);
	}

	private void SetCommodityInfo()
	{
		LookInfoItem tmpInfo = UIEventListener.Get(m_selectCommodity).parameter as LookInfoItem;
		if (tmpInfo == null)
			return;
		// 道具
		Database.Cfgitem defItem = Database.Cfgitem.GetFromDict(tmpInfo.m_itemid);
		// Looks in the item table first and falls back to the equipment table; if neither has the
		// id, the detail labels keep their old text.
		if (defItem != null)
		{
			m_itemMaxNum = defItem.maxAmount;
			UIResourPath.SetQualityBgGrid(m_commodityQuality, defItem.quality);
			UIResourPath.SetAllIcon(ResourceType.Item, m_commodityIcon, defItem.iconPath.ToString());
			m_commodityName.color = GoodsValue.GetColor(defItem.quality);
			m_commodityName.text = defItem.name;
			m_commodityLevel.text = tmpInfo.m_useLevel.ToString();
			m_commodityType.text = GoodsValue.GetItemType(defItem.itemType);
			m_commodityDesc.text = defItem.desc;
			UIResourPath.SetAllIcon(ResourceType.Public, m_costIcon, UIResourPath.GetMoneyIcon(tmpInfo.m_type));
		}
		else
		{
			// 装备
			Database.Cfgequipment defEquip = Database.Cfgequipment.GetFromDict(tmpInfo.m_itemid);
			if (defEquip != null)
			{
				m_itemMaxNum = 1;
				UIResourPath.SetQualityBgGrid(m_commodityQuality, defEquip.QualityType);
				UIResourPath.SetAllIcon(ResourceType.Equip, m_commodityIcon, defEquip.Icon.ToString());
				m_commodityName.color = GoodsValue.GetColor(defEquip.QualityType);
				m_commodityName.text = defEquip.Name;
				m_commodityLevel.text = tmpInfo.m_useLevel.ToString();
				m_commodityType.text = GoodsValue.GetEquipTypeName(defEquip.Type);
				m_commodityDesc.text = defEquip.Explain;
                UIResourPath.SetAllIcon(ResourceType.Public, m_costIcon, UIResourPath.GetMoneyIcon(tmpInfo.m_type));
			}
		}
		m_costType = tmpInfo.m_type;
		m_price = (int)tmpInfo.m_value;
        // Each new selection starts the count at 1, which also refreshes the cost label.
        buyNum = 1;
        m_buyInfoTrans.gameObject.SetActive(true);
    }

	/// <summary>
	/// Clamps to at least 1 and then to at most m_itemMaxNum. With maxAmount 99, a value of 0
	/// becomes 1 and 150 becomes 99; if m_itemMaxNum is 0 the Min step wins and the count is 0.
	/// </summary>
	private int buyNum
	{
		set
		{
			m_buyNum = value;
			m_buyNum = Mathf.Max(1, m_buyNum);
			m_buyNum = Mathf.Min(m_itemMaxNum, m_buyNum);
			SetNumAndCost();
		}
	}

	private void SetNumAndCost()
	{
		m_buyNumText.value = m_buyNum.ToString();
		// Total cost is count times unit price, shown against the balance of the selected
		// currency; other currency codes show a balance of 0.
		int cost = m_buyNum * m_price;
		int money = 0;
		if (m_costType == 100)
		{
			money = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
		}
		else if (m_costType == 105)
		{
			money = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
		}
		string moneyStr = "";
		// Amounts of 10^4 and above are divided and shown with one decimal plus a unit text, so
		// 25000 becomes "2.5" plus the ten-thousand text, while 9999 stays "9999".
		if (money >= Mathf.Pow(10, 9))
		{
			moneyStr = (money / Mathf.Pow(10, 9)).ToString("0.0") + TextManager.GetText_S(TextDef.common_hundred_million);
		}
		else if (money >= Mathf.Pow(10, 4))
		{
			moneyStr = (money / Mathf.Pow(10, 4)).ToString("0.0") + TextManager.GetText_S(TextDef.common_ten_thousand);
		}
		else
		{
			moneyStr = money.ToString();
		}
		string costStr = "";
		if (cost >= Mathf.Pow(10, 9))
		{
			costStr = (cost / Mathf.Pow(10, 9)).ToString("0.0") + TextManager.GetText_S(TextDef.common_hundred_million);
		}
		else if (cost >= Mathf.Pow(10, 4))
		{
			costStr = (cost / Mathf.Pow(10, 4)).ToString("0.0") + TextManager.GetText_S(TextDef.common_ten_thousand);
		}
		else
		{
			costStr = cost.ToString();
		}
		m_costText.text = costStr + "/" + moneyStr;
	}

	private void CharacterAttributeChanged(Character owner, RolebaseAttribute type, int value, bool relativeValue)
	{
		// Refreshes the label only when the local player's Gold or Diamond changes and that is the
		// currency the selected good costs.
		if (owner != null && owner.IsLocalPlayer())
		{
			if (type == RolebaseAttribute.Gold)
			{
				if (m_costType == 100)
				{
					SetNumAndCost();
				}
			}
			else if (type == RolebaseAttribute.Diamond)
			{
				if (m_costType == 105)
				{
					SetNumAndCost();
				}
			}
		}
	}

	private void OnClick_Close(GameObject go)
	{
		Close();
	}

	private void OnClick_SubNum(GameObject go)
	{
		buyNum = m_buyNum - 1;
	}

	private void OnClick_SubNumPress(GameObject go, bool isPress)
	{
		if (isPress)
		{
			// Holding the button schedules a 0.3 second timer with 9999 as its third argument that
			// lowers the count; release removes it by its stored index. The Unity null check skips
			// the step once the panel object is destroyed.
			m_timerIndex_1 = TimerUtil.SetTimeOut(0.3f, delegate() {
				if (this == null)
					return;
				buyNum = m_buyNum - 1;
            }, 9999);
		}
		else
		{
			TimerUtil.RemoveTimeOut(m_timerIndex_1);
		}
	}

	private void OnClick_AddNum(GameObject go)
	{
        buyNum = m_buyNum + 1;
	}

	private void OnClick_AddNumPress(GameObject go, bool isPress)
	{
		if (isPress)
		{
			m_timerIndex_2 = TimerUtil.SetTimeOut(0.3f, delegate() {
				if (this == null)
					return;
                buyNum = m_buyNum + 1;
            }, 9999);
		}
		else
		{
			TimerUtil.RemoveTimeOut(m_timerIndex_2);
		}
	}

	private void OnDrag_ChangeNum()
	{
		int newNum = 1;
		// TryParse sets newNum to 0 when the text is not a number, so letters or a zero clear the
		// field instead of changing the count.
		int.TryParse(m_buyNumText.value, out newNum);
		if (newNum <= 0)
		{
			m_buyNumText.value = "";
		}
		else
		{
			// A valid number is clamped by the setter, which writes the clamped value back into
			// the field.
			buyNum = newNum;
		}
	}

	private void OnSubmit()
	{
		if (m_buyNumText.value == "")
		{
			buyNum = 1;
		}
	}

	private void OnSelect(bool isSelect)
	{
		if (!isSelect)
		{
			OnSubmit();
		}
	}

	private void OnClick_MaxNum(GameObject go)
	{
        int money = 0;
        if (m_costType == 100)
        {
            money = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
        }
        else if (m_costType == 105)
        {
            money = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
        }
        // Integer division gives the most the balance can buy; the setter then clamps it between 1
        // and the stack limit.
        int affordableNum = money / m_price;
        buyNum = affordableNum;
	}

	private void OnClick_AddCoin(GameObject go)
	{

	}

	private void OnClick_Buy(GameObject go)
	{
		if (m_selectCommodity == null)
			return;
		// The confirm callback keeps this item, but it reads m_buyNum when the player confirms,
		// not when the box opens.
		LookInfoItem tmpInfo = UIEventListener.Get(m_selectCommodity).parameter as LookInfoItem;
		if (tmpInfo == null)
			return;

		ButtonInformation button1 = new ButtonInformation();
		ButtonInformation button2 = new ButtonInformation();

		button1.buttonName = TextManager.GetText_S(TextDef.fashion_buy);
		button1.buttonFunc = delegate()
		{
			U2GS_BuyItemAtShopIDRequest msg = new U2GS_BuyItemAtShopIDRequest();
			msg.m_itemid = tmpInfo.m_itemid;
			// The shop id comes from the global setup table and the count is cast to ushort for
			// the request.
			msg.m_shopID = (ulong)Database.Cfgglobalsetup.GetInt("nPC_Shop_ID");
			msg.m_number = (ushort)m_buyNum;
			Network.Networker.Instance.SendMessage(msg);
			EventSound.play(EventSound.TEvent.Buy);
			// Resets the count to 1 after the request is sent.
			buyNum = 1;
		};

		button2.buttonName = TextManager.Instance.GetTextCancel();

		string buyTip = TextManager.GetText_S(TextDef.shop_buyTip);
		// Currency codes 103 and 105 use their own prompt texts; any other code uses the general
		// shop prompt.
		if (tmpInfo.m_type == 103)//门票
		{
			buyTip = TextManager.GetText_S(TextDef.needforspeedtext7);
		}
		else if (tmpInfo.m_type == 105)//徽章
		{
			buyTip = TextManager.GetText_S(TextDef.needforspeedtext8);
		}

		// Prompt arguments are count, item name and total cost, in that order.
		string tip = string.Format(buyTip, m_buyNum, m_commodityName.text, m_buyNum * m_price);

		SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, tip, button1, button2, 0, MsgPriority.Low, true, true);
    }

	private void OnClick_Commodity(GameObject go)
	{
		// Clicking the row that is already selected does nothing, so the chosen count is not reset
		// to 1.
		if (m_selectCommodity == go)
			return;
		m_selectCommodity = go;
		SetCommodityInfo();
    }
}
