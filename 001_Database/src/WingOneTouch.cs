/*
 * Lets the player choose how many units of one item to spend on a wing rise and sends that count
 * as a U2GS_WingRise message. Open sets the item id and calls Init, which fills the icon and name
 * from item config and then calls OnMax to set the count to the allowed maximum. The count changes
 * through holding the add or minus button (stepped in OnUpdate), dragging over the number, or the
 * Max button, and is always clamped between 0 and m_maxNum. The bind toggle decides which bag
 * items are counted and is sent along with the request.
 */
using System;
using Common;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

public class WingOneTouch : UIScene
{
	private float m_curTime;

	private int m_curNum;

	private int m_maxNum;

	/// <summary>
	/// Holds 0 when idle, 1 while add is held and 2 while minus is held. The press handlers set it,
	/// and OnUpdate reads it.
	/// </summary>
	private byte m_status;

	private UILabel m_number;

	private UISprite m_itemIcon;

	private UILabel m_itemName;

	private Transform m_bindFlag;

	private int ItemID;

	/// <summary>
	/// This is the item's maxAmount from config. If the item is not found, it keeps its previous
	/// value, which is 0 on first use.
	/// </summary>
	private int m_itemDieMax;

	/// <summary>
	/// ItemID must be set before Init, because Init and OnMax read it.
	/// </summary>
	public static WingOneTouch Open(int id)
	{
		WingOneTouch wingOneTouch = UIManager.Instance.FindUISceneByType<WingOneTouch>(false);
		if (wingOneTouch == null)
		{
			wingOneTouch = UIManager.Instance.OpenScene<WingOneTouch>("UI/Panel/wing/WingOneTouch", true, true);
		}
		else
		{
			wingOneTouch.gameObject.SetActive(true);
		}
		wingOneTouch.ItemID = id;
		wingOneTouch.Init();
		return wingOneTouch;
	}

	public void Init()
	{
		this.m_maxNum = 0;
		string itemIconPath = string.Empty;
		string itemName = string.Empty;
		Database.Cfgitem fromDict = Database.Cfgitem.GetFromDict(this.ItemID);
		if (fromDict != null)
		{
			itemIconPath = fromDict.iconPath.ToString();
			itemName = fromDict.name;
			this.m_itemDieMax = fromDict.maxAmount;
		}
		UIResourPath.SetAllIcon(ResourceType.Item, this.m_itemIcon, itemIconPath);
		this.m_itemName.text = itemName;
		this.OnMax(null);
	}

	protected override void OnUIResLoaded()
	{
		UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/CloseBtn").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClose);
		UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/numberInfo/AddButton").gameObject).onPress += new UIEventListener.BoolDelegate(this.OnClickAddOrMinus);
		UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/numberInfo/MinusButton").gameObject).onPress += new UIEventListener.BoolDelegate(this.OnClickAddOrMinus);
		UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/numberInfo/MaxButton").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnMax);
		UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/numberInfo/Num/Bg").gameObject).onDrag += new UIEventListener.VectorDelegate(this.OnDragNum);
		Transform bindToggle = base.rootTransform.Find("Anchor/Offset/BindFlag");
		this.m_bindFlag = bindToggle.Find("select");
		// The bind filter starts switched on, and OnToggle flips it and recalculates the maximum.
		this.m_bindFlag.gameObject.SetActive(true);
		UIEventListener.Get(bindToggle.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnToggle);
		UIEventListener.Get(base.rootTransform.Find("Anchor/Offset/Use").gameObject).onClick += new UIEventListener.VoidDelegate(this.OnUse);
		this.m_number = base.rootTransform.Find("Anchor/Offset/numberInfo/Num").GetComponent<UILabel>();
		this.m_itemName = base.rootTransform.Find("Anchor/Offset/Item/Label").GetComponent<UILabel>();
		this.m_itemIcon = base.rootTransform.Find("Anchor/Offset/Item").GetComponent<UISprite>();
	}

	private void OnClose(GameObject go)
	{
		UIManager.Instance.CloseScene(this, true);
	}

	private void OnToggle(GameObject go)
	{
		bool active = !this.m_bindFlag.gameObject.activeSelf;
		this.m_bindFlag.gameObject.SetActive(active);
		this.OnMax(null);
	}

	private void OnUse(GameObject go)
	{
		// With nothing available, only a prompt is shown, and a zero count sends nothing. The
		// panel closes in every case.
		if (this.m_maxNum == 0)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.noBindStuff), null, null, 0, MsgPriority.Low, true, true);
		}
		else if (this.m_curNum > 0)
		{
			U2GS_WingRise u2GS_WingRise = new U2GS_WingRise();
			u2GS_WingRise.m_itemID = (uint)this.ItemID;
			u2GS_WingRise.m_itemNum = (uint)this.m_curNum;
			// The toggle's visible state is sent as 1 when shown and 0 when hidden.
			u2GS_WingRise.m_firstBind = (byte)((!this.m_bindFlag.gameObject.activeSelf) ? 0 : 1);
			Networker.Instance.SendMessage(u2GS_WingRise);
		}
		this.OnClose(null);
	}

	/// <summary>
	/// Recomputes the cap from the bag count under the current bind filter and the item's max stack
	/// (maxAmount), then selects the full amount. limit is int.MaxValue, so it never limits; the gold
	/// values read here are unused.
	/// </summary>
	private void OnMax(GameObject go)
	{
		int nowLevel = Singleton<WingPanelLogic>.Instance.nowLevel;
		int limit = int.MaxValue;
		Database.Cfgwing cfgwing = Database.Cfgwing.Get(nowLevel);
		if (cfgwing != null)
		{
			int gold = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold, 0);
			int bindGold = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold, 0);
		}
		// The bag count uses filter 1 while the bind flag is shown and -1 otherwise.
		int itemCountInBag = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(this.ItemID, Goods.ContainerType.Item_Location_Bag, (short)((!this.m_bindFlag.gameObject.activeSelf) ? -1 : 1));
		// For example, a maxAmount of 99 with 5 in the bag gives a maximum and selected count of
		// 5.
		this.m_maxNum = Math.Min(this.m_itemDieMax, itemCountInBag);
		this.m_maxNum = Math.Min(this.m_maxNum, limit);
		this.m_curNum = this.m_maxNum;
		this.m_number.text = this.m_curNum.ToString();
	}

	private void OnClickAddOrMinus(GameObject go, bool isPressed)
	{
		if (isPressed)
		{
			// The button is identified by its GameObject name, so renaming "AddButton" would make
			// it act as minus.
			this.m_status = (byte)((go.name == "AddButton") ? 1 : 2);
		}
		else
		{
			this.m_status = 0;
		}
	}

	private void OnDragNum(GameObject go, Vector2 dragDelta)
	{
		int newCount = this.m_curNum;
		// Horizontal drag pixels map directly to units: a 3-pixel drag right adds 3 before the
		// result is clamped to the range 0 to m_maxNum.
		newCount += (int)dragDelta.x;
		newCount = Math.Max(newCount, 0);
		newCount = Math.Min(newCount, this.m_maxNum);
		this.m_curNum = newCount;
		this.m_number.text = this.m_curNum.ToString();
	}

	public override void OnUpdate()
	{
		if (this.m_status == 0)
		{
			return;
		}
		// While a button is held, the count steps once every 0.1 seconds. If the last step was
		// long ago, the first step happens on the next frame.
		if (Time.time - this.m_curTime > 0.1f)
		{
			this.m_curTime = Time.time;
			if (this.m_status == 1)
			{
				this.m_curNum++;
				this.m_curNum = Math.Min(this.m_maxNum, this.m_curNum);
			}
			else
			{
				this.m_curNum--;
				this.m_curNum = Math.Max(this.m_curNum, 0);
			}
			this.m_number.text = this.m_curNum.ToString();
		}
	}
}
