/*
 * Shows the trial reward preview: after the prefab loads it collects six fixed item slots and
 * fills each with an icon for the item id in the third column of the global setup array
 * "shilianjiangli". Rows beyond six are ignored, and rows that are null, whose id is 30000 or
 * more, or whose id has no item config leave their slot empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using Common;

public class WarriorTrialRewardPanel:UIScene
{
	/// <summary>
	/// Number of Item_N slots looked up, Item_0 through Item_5.
	/// </summary>
	private int itemLen = 6;
	private List<GameObject> m_itemList = new List<GameObject>();
	private GameObject m_ButtonClose;

	public static WarriorTrialRewardPanel Open()
	{
		WarriorTrialRewardPanel browser = UIManager.Instance.FindUISceneByType<WarriorTrialRewardPanel>(false);

		if (browser == null)
			browser = UIManager.Instance.OpenScene<WarriorTrialRewardPanel>("UI/Panel/BraveTrialsPanel/WarriorTrialRewardPanel", true, true);
		else
			browser.rootGameObject.SetActive(true);

		return browser;
	}
	protected override void OnUIResLoaded()
	{
		m_ButtonClose = rootTransform.FindChild("Anchor/Offset/ButtonClose").gameObject;
		UIEventListener.Get(m_ButtonClose).onClick = btnCloseThisHandler;

		for (int i = 0; i < itemLen; i++)
		{
			m_itemList.Add(rootTransform.FindChild("Anchor/Offset/NormalMode/Tips/Item_" + i).gameObject);
		}
		SetItemList();
	}
	void SetItemList()
	{
		int[][] itemlist = Database.Cfgglobalsetup.GetIntArray_2d("shilianjiangli");
		if (itemlist != null)
		{
			for (int i = 0; i < itemlist.Length && i < m_itemList.Count; i++)
			{
				if (itemlist[i] != null)
				{
					// Column 2 of each row is the item id; the other columns are not read here.
					int itemid = itemlist[i][2];
					Transform cardTip = m_itemList[i].transform;
					Cfgitem iteminfo = null; GoodGrid good = null;
					// Only ids below 30000 are looked up as items; there is no equipment branch,
					// so higher ids are skipped.
					bool isItem = itemid < 30000;
					if (itemid < 30000)
						iteminfo = Cfgitem.GetFromDict(itemid);
					if (isItem && iteminfo != null)
						good = GoodGrid.Create(iteminfo, 1);
					if (good == null)
						continue;
					good.gameObject.name = itemid.ToString();
					good.transform.Find("Icon").GetComponent<UISprite>().depth = 3; good.transform.Find("BG").GetComponent<UISprite>().depth = 2;
					Transform tf = good.transform;
					tf.parent = cardTip;
					tf.localPosition = Vector3.zero;
					tf.localRotation = Quaternion.identity;
					tf.localScale = Vector3.one;
					good.gameObject.layer = cardTip.gameObject.layer;
				}
			}
		}
	}
	void btnCloseThisHandler(GameObject go)
	{
		UIManager.Instance.CloseScene(this, true);
	}
	/// <summary>
	/// Drops the slot references; the slot objects themselves belong to the prefab.
	/// </summary>
	protected override void OnPreDestroy()
	{
		m_itemList.Clear();
		m_itemList = null;
	}
}
