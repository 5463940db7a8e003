/*
 * Builds a list of exchange rows from server resource entries and lets the player pick a quantity
 * and request an exchange. SetInfo stores the entries. On enable, a coroutine fills the template
 * row with each entry's icon, text, prices and limit, clones it under this object and wires the
 * clone's buttons, recording a ResourceInfo for each row. The buttons are renamed to their row
 * index so handlers can find the row in resourceList. Add and minus presses set flags that Update
 * turns into repeated steps while held, and ShowNum clamps every change. Buy sends the count and
 * the row id when the row has stock and the player meets the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

public class EquipExchangeItem : MonoBehaviour
{
	/// <summary>
	/// Per-row state; the index in resourceList matches the row index written into the row's button
	/// names.
	/// </summary>
	private class ResourceInfo
	{
		public uint uid;

		public uint uitemId;

		public int limitLevel;

		public UILabel curLabel;

		public UILabel restLabel;

		public int curNum;

		public int maxNum;
	}

	public int spacing = 100;

	public GameObject targetItem;

	private byte curGroup;

	private float curTime;

	private float chanegTime;

	private bool addIsPress;

	private bool minusIsPress;

	/// <summary>
	/// Index of the next entry to build, so re-enabling resumes where the last pass ended instead
	/// of cloning rows again.
	/// </summary>
	private int loadNum;

	[HideInInspector]
	private Color buyBtnColor = new Color(0.5f, 0.5f, 0.5f);

	private List<Network.Messages.ExchangeResource> resourceItem;

	private List<ResourceInfo> resourceList = new List<ResourceInfo>();

	private ResourceInfo curInfo;

	private Transform itemTrans;

	private UISprite picIcon;

	private UISprite picQuality;

	private UISprite picQualityBg;

	private UILabel describe;

	private UILabel gold;

	private UILabel purple;

	private UILabel curNum;

	private UILabel restNum;

	private void Awake()
	{
		if (targetItem != null)
		{
			itemTrans = targetItem.transform;
			picIcon = itemTrans.FindChild("Pic").GetComponent<UISprite>();
			picQuality = itemTrans.FindChild("Pic/Quality").GetComponent<UISprite>();
			picQualityBg = itemTrans.FindChild("Pic/QualityBG").GetComponent<UISprite>();
			describe = itemTrans.FindChild("Desc").GetComponent<UILabel>();
			gold = itemTrans.FindChild("Gold/Price").GetComponent<UILabel>();
			purple = itemTrans.FindChild("Purple/Price").GetComponent<UILabel>();
			curNum = itemTrans.FindChild("Num/Num").GetComponent<UILabel>();
			restNum = itemTrans.FindChild("Rest/Value").GetComponent<UILabel>();
			picQuality.enabled = false;
			SetName();
		}
	}

	private void OnEnable()
	{
		StartCoroutine(UpdateAllIEnumerator(loadNum));
	}

	private IEnumerator UpdateAllIEnumerator(int index)
	{
		// New rows are numbered after the existing ones, so positions and name indexes continue
		// from resourceList.Count.
		int i = resourceList.Count;
		if (targetItem != null && resourceItem != null)
		{
			for (int j = index; j < resourceItem.Count; j++)
			{
				AddItem(resourceItem[j], ref i);
				loadNum = j + 1;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	private void Update()
	{
		ChangeBuyNum(addIsPress, isAdd: true);
		ChangeBuyNum(minusIsPress, isAdd: false);
	}

	private void SetName()
	{
		itemTrans.FindChild("Gold/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.tips_price);
		itemTrans.FindChild("Purple/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.tips_price);
		itemTrans.FindChild("Rest/Value").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.tips_price);
	}

	/// <summary>
	/// Only stores the data; rows are built by the coroutine started in OnEnable, so this must be
	/// called before the object is enabled.
	/// </summary>
	public void SetInfo(List<Network.Messages.ExchangeResource> item, byte group)
	{
		curGroup = group;
		resourceItem = item;
	}

	public void UpdateOne(Network.Messages.ExchangeResource info)
	{
		// Matches rows by server id, then resets the limit and sets the chosen count back to 1.
		for (int i = 0; i < resourceList.Count; i++)
		{
			if (resourceList[i].uid == info.m_id)
			{
				resourceList[i].maxNum = info.m_limit;
				resourceList[i].restLabel.text = info.m_limit.ToString();
				resourceList[i].curNum = 1;
				resourceList[i].curLabel.text = resourceList[i].curNum.ToString();
			}
		}
	}

	private void AddItem(Network.Messages.ExchangeResource info, ref int i)
	{
		if (info == null)
		{
			return;
		}
		Database.Cfgitem fromDict = Database.Cfgitem.GetFromDict((int)info.m_itemID);
		if (fromDict == null)
		{
			return;
		}
		// These writes go to the template's widgets, so the clone made below copies this entry's
		// icon, text and prices.
		UIResourPath.SetAllIcon(ResourceType.Item, picIcon, fromDict.iconPath.ToString());
		string text = $"[76EE00]{fromDict.name}:[-]{fromDict.desc}";
		WordwrapUtil.WrappedUILabel(describe, text);
		List<Network.Messages.PayItemOfExchange> payItem = info.m_payItem;
		if (payItem != null)
		{
			for (int j = 0; j < payItem.Count; j++)
			{
				switch (payItem[j].m_item)
				{
				// Pay entries with item -2 fill the gold price and -1 the purple price; other
				// entries are ignored.
				case -2:
					gold.text = payItem[j].m_number.ToString();
					break;
				case -1:
					purple.text = payItem[j].m_number.ToString();
					break;
				}
			}
		}
		restNum.text = info.m_limit.ToString();
		UIResourPath.GetQualityGrid(picQuality, fromDict.quality);
		UIResourPath.SetQualityBgGrid(picQualityBg, fromDict.quality);
		GameObject go = NGUITools.AddChild(base.gameObject, targetItem);
		AddButton(go, info, i);
		i++;
	}

	private void AddButton(GameObject go, Network.Messages.ExchangeResource info, int i)
	{
		Transform rowTrans = go.GetComponent<Transform>();
		GameObject buyBtn = rowTrans.FindChild("BuyButton").gameObject;
		GameObject addBtn = rowTrans.FindChild("Num/Add").gameObject;
		GameObject minusBtn = rowTrans.FindChild("Num/Minus").gameObject;
		GameObject numObj = rowTrans.FindChild("Num/Num").gameObject;
		// The row index is stored as the object name so that SetCurInfo can parse it back.
		addBtn.name = i.ToString();
		minusBtn.name = i.ToString();
		numObj.name = i.ToString();
		UIEventListener.Get(addBtn).onPress += OnClick_Add;
		UIEventListener.Get(minusBtn).onPress += OnClick_Minus;
		UIEventListener.Get(numObj).onDrag += OnDrag_Num;
		UIEventListener.Get(buyBtn).onClick += OnClick_Buy;
		buyBtn.name = i.ToString();
		// The buy button is greyed when the entry has no stock or the player's level is below the
		// requirement; OnClick_Buy checks the same conditions.
		if (info.m_limit == 0 || info.m_playerLevel > ItemCheck.GetLevel)
		{
			buyBtn.GetComponent<UISprite>().color = buyBtnColor;
		}
		// Rows stack downward; with spacing 100, row 3 sits at y -300.
		rowTrans.localPosition = new Vector3(0f, -spacing * i);
		ResourceInfo resourceInfo = new ResourceInfo();
		resourceInfo.curLabel = numObj.GetComponent<UILabel>();
		resourceInfo.restLabel = rowTrans.FindChild("Rest/Value").GetComponent<UILabel>();
		resourceInfo.uid = info.m_id;
		resourceInfo.uitemId = info.m_itemID;
		resourceInfo.limitLevel = info.m_playerLevel;
		resourceInfo.maxNum = info.m_limit;
		resourceInfo.curNum = 1;
		resourceList.Add(resourceInfo);
		resourceInfo.curLabel.text = resourceInfo.curNum.ToString();
	}

	private void OnClick_Add(GameObject go, bool isPressed)
	{
		SetCurInfo(go);
		if (curInfo != null)
		{
			// curTime is reset on every press and release, so ChangeBuyNum measures hold time from
			// the latest press, and a release applies one step.
			curTime = Time.time;
			addIsPress = isPressed;
			if (!isPressed && Time.time - curTime <= 0.5f)
			{
				curInfo.curNum++;
				ShowNum();
			}
		}
	}

	private void OnClick_Minus(GameObject go, bool isPressed)
	{
		SetCurInfo(go);
		if (curInfo != null)
		{
			curTime = Time.time;
			minusIsPress = isPressed;
			if (!isPressed && Time.time - curTime <= 0.5f)
			{
				curInfo.curNum--;
				ShowNum();
			}
		}
	}

	private void OnDrag_Num(GameObject go, Vector2 delta)
	{
		SetCurInfo(go);
		if (curInfo != null)
		{
			// Horizontal drag changes the count by the whole-pixel delta; ShowNum then clamps it.
			curInfo.curNum += (int)delta.x;
			ShowNum();
		}
	}

	private void SetCurInfo(GameObject go)
	{
		// Requires go.name to be a row index set by AddButton.
		if (resourceList[Convert.ToInt32(go.name)] != null)
		{
			curInfo = resourceList[Convert.ToInt32(go.name)];
		}
		else
		{
			curInfo = null;
		}
	}

	private void ShowNum()
	{
		// Clamps the count to between 1 and maxNum. For example, 7 with a limit of 5 becomes 5,
		// and 0 becomes 1; a limit of 0 still shows 1, because the lower bound is applied last.
		curInfo.curNum = ((curInfo.curNum <= curInfo.maxNum) ? curInfo.curNum : curInfo.maxNum);
		curInfo.curNum = ((curInfo.curNum >= 1) ? curInfo.curNum : 1);
		curInfo.curLabel.text = curInfo.curNum.ToString();
	}

	private void ChangeBuyNum(bool isPress, bool isAdd)
	{
		if (curInfo == null)
		{
			return;
		}
		// After a 0.5 second hold the count steps every 0.1 seconds; after 1.5 seconds the next
		// block steps once the gap exceeds 0.01 seconds.
		if (isPress && Time.time - curTime > 0.5f && Time.time - curTime <= 1.5f && Time.time - chanegTime > 0.1f)
		{
			if (isAdd)
			{
				curInfo.curNum++;
			}
			else
			{
				curInfo.curNum--;
			}
			ShowNum();
			chanegTime = Time.time;
		}
		if (isPress && Time.time - curTime > 1.5f && Time.time - chanegTime > 0.01f)
		{
			if (isAdd)
			{
				curInfo.curNum++;
			}
			else
			{
				curInfo.curNum--;
			}
			ShowNum();
			chanegTime = Time.time;
		}
	}

	private void OnClick_Buy(GameObject go)
	{
		SetCurInfo(go);
		if (curInfo != null && curInfo.maxNum > 0 && ItemCheck.GetLevel >= curInfo.limitLevel)
		{
			Network.Messages.U2GS_ResourceExchange uMessage = new Network.Messages.U2GS_ResourceExchange();
			// The count is sent as a ushort, so it must stay within that range.
			uMessage.m_itemCount = (ushort)curInfo.curNum;
			uMessage.m_id = curInfo.uid;
			Network.Networker.Instance.SendMessage(uMessage);
		}
		else
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.shop_limit));
		}
	}
}
