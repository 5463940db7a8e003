/*
 * Lists up to four material copy maps and lets the player pick one. For the selected map it shows
 * the entry count, the level requirement and the rewards. Entry goes either straight to the server
 * or through the team system. Awake wires the buttons and calls initPanel, which tags each list
 * item with its Cfgmapsetting and selects a default through btnSelectCopyHandler. Every button
 * handler reads the selection from m_curSelectItem, and selecting a map reloads
 * curMapBuyTimesCostMap, which ClickAdd uses to price extra entries.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;

using Common;
using PelnoTra;
using Database;
using Locale;
using Daily;

using Network;
using Network.Messages;

/// <summary>
/// 材料副本
/// </summary>
public class MaterialCopy : MonoBehaviour {
    /// <summary>
    /// 副本列表
    /// </summary>
    private Transform m_CopyList;
    /// <summary>
    /// 奖励列表
    /// </summary>
    private Transform m_RewordList;
    /// <summary>
    /// 以Item为节点的副本list
    /// </summary>
    private List<Transform> m_listItem;
    /// <summary>
    /// 共四个title
    /// </summary>
    private UILabel m_title;
    /// <summary>
    /// 共四个
    /// </summary>
    private Transform m_Desc;
    private UILabel m_Name;
    private UILabel m_Condition;
    /// <summary>
    /// 名字相同 所以写成m_Reword
    /// </summary>
    private UILabel m_Reword;
    private UILabel m_num;
    private GameObject m_add;
    /// <summary>
    /// 共四个 当前选中副本
    /// </summary>
    private GameObject m_curSelectItem;
    /// <summary>
    /// 人物等级
    /// </summary>
    private int m_level;

    // for new team UI
    private UILabel enterLabel;
    // 购买副本进入次数配置
    public Dictionary<int, int> curMapBuyTimesCostMap = new Dictionary<int, int>();

	private void Awake()
	{
		m_listItem = new List<Transform>();
		m_CopyList = transform.Find("CopyList");
		m_listItem.Add(m_CopyList.Find("Item_0"));
		m_listItem.Add(m_CopyList.Find("Item_1"));
		m_listItem.Add(m_CopyList.Find("Item_2"));
		m_listItem.Add(m_CopyList.Find("Item_3"));
		m_RewordList = transform.Find("Desc/RewordList");
		m_title = transform.Find("Desc/Title").GetComponent<UILabel>();
		m_Desc = transform.Find("Desc");
		m_Name = transform.Find("Desc/Name").GetComponent<UILabel>();
		m_Condition = transform.Find("Desc/Condition").GetComponent<UILabel>();
		m_Reword = transform.Find("Desc/Reword").GetComponent<UILabel>();
		m_num = transform.Find("Desc/num").GetComponent<UILabel>();
		m_add = transform.Find("Desc/add").gameObject;
		UIEventListener.Get(m_add).onClick = ClickAdd;
		enterLabel = transform.Find("Enter/Label").GetComponent<UILabel>();
		UIEventListener.Get(transform.Find("FindTeam").gameObject).onClick = btnFindTeamHandler;
		transform.Find("FindTeam/Label").GetComponent<UILabel>().text = Singleton<NewTeamManager>.Instance.myTeamInfo == null ? TextManager.GetText_S(TextDef.team_sample_team) : TextManager.GetText_S(TextDef.team_string_32);
		UIEventListener.Get(transform.Find("Enter").gameObject).onClick = btnEnterHandler;
		initPanel();
	}

	/// <summary>
	/// Offers one more entry for the selected map unless its buytime limit is reached. The price is
	/// for the next purchase: with two already bought, it asks GetBuyTimesCostByTimes for 3.
	/// </summary>
	private void ClickAdd(GameObject obj)
	{
		if (m_curSelectItem == null)
		{
			return;
		}
		Cfgmapsetting cf = m_curSelectItem.GetComponent<UIEventListener>().parameter as Cfgmapsetting;
		if (cf == null)
		{
			return;
		}
		Cfgmapsetting config = Cfgmapsetting.Get(cf.id);
		if (config == null)
		{
			return;
		}
		int buyMaxTimes = config.buytime;
		int copyMapBuyTimes = DailyManager.Instance.GetBuyMapEnterTimesCount(cf.id, 106);
		if (copyMapBuyTimes >= buyMaxTimes)
		{
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax));
			return;
		}
		LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
		int cost = GetBuyTimesCostByTimes(copyMapBuyTimes + 1);
		int diamond = lp.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
		int bindDiamond = lp.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
		ButtonInformation str_confirm_btn = new ButtonInformation();
		ButtonInformation str_cancel_btn = new ButtonInformation();
		str_cancel_btn.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
		String str = "";
		// Each diamond kind is compared with the cost on its own, not summed. A cost of 50 with 30
		// bound and 30 normal diamonds leads to the recharge prompt.
		if (cost <= bindDiamond || cost <= diamond)
		{
			int buyTimes = buyMaxTimes - copyMapBuyTimes;
			str_confirm_btn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
			str_confirm_btn.buttonDelegate = delegate(GameObject o)
			{
				// Hands DailyManager a reference to this view before sending the request;
				// OnDisable clears it again.
				DailyManager.Instance.currentMaterialCopy = this;
				U2GS_buy_action_count msg = new U2GS_buy_action_count();
				msg.m_copyMapID = (UInt16)cf.id;
				Networker.Instance.SendMessage(msg);
			};
			str = string.Format(TextManager.GetText_S(TextDef.daily_timesbuy), cost, buyTimes);
		}
		else
		{
			str_confirm_btn.buttonName = TextManager.GetText_S(TextDef.recharge);
			str_confirm_btn.buttonDelegate = delegate(GameObject o)
			{
				RechargeData.RequstBuy("", TRechargeType.cash, true);
			};
			str = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
			str = string.Format(str, cost);
		}
		SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, str_confirm_btn, str_cancel_btn, 40);
	}

	/// <summary>
	/// Step lookup that keeps the last key not above times met while enumerating. With tiers {1:10,
	/// 3:20} added in ascending order, times 2 costs 10 and times 5 costs 20. If no key qualifies,
	/// the cost is the entry at key 0, or 0 when there is none, as with an empty table.
	/// </summary>
	public int GetBuyTimesCostByTimes(int times)
	{
		int buyMaxTimes = 0;
		foreach (KeyValuePair<int, int> pair in curMapBuyTimesCostMap)
		{
			if (pair.Key <= times)
			{
				buyMaxTimes = pair.Key;
			}
		}
		if (curMapBuyTimesCostMap.ContainsKey(buyMaxTimes))
		{
			return curMapBuyTimesCostMap[buyMaxTimes];
		}
		return 0;
	}

	/// <summary>
	/// 初始化数据
	/// </summary>
	/// <param name="map">Map.</param>
	private void InitBuyCopyEnterTimesData(Cfgmapsetting map)
	{
		curMapBuyTimesCostMap.Clear();
		int[][] buycost = map.buycost;
		// Rows are [purchase number, cost]. A single row starting with 0 means no tiers, which
		// leaves the table empty so every purchase is priced 0. A repeated purchase number makes
		// Dictionary.Add throw.
		if (buycost.Length == 1 && buycost[0][0] == 0)
		{
			return;
		}
		for (int i = 0; i < buycost.Length; i++)
		{
			curMapBuyTimesCostMap.Add(buycost[i][0], buycost[i][1]);
		}
	}

	private void btnEnterHandler(GameObject go)
	{
		if (m_curSelectItem != null)
		{
			Cfgmapsetting cf = m_curSelectItem.GetComponent<UIEventListener>().parameter as Cfgmapsetting;
			if (cf != null)
			{
				// Team maps are checked first, so they always go through the team flow. For solo
				// maps, a player in a team is asked to leave before entering, and only a player
				// without a team sends U2GS_EnterCopyMap directly.
				if (m_level >= cf.playerEnter_MinLevel)
				{
					NewTeamManager team = Singleton<NewTeamManager>.Instance;
					if (cf.teamtype > 0)
					{
						team.ToTeam(cf.id);
						return;
					}
					if (team.myTeamInfo != null)
					{
						team.AskLeaveTeamToCopy((UInt64)cf.id);
						return;
					}
					U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
					msg.m_copyMapID = (UInt16)cf.id;
					Networker.Instance.SendMessage(msg);
					return;
				}
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.UI_into_copy_level), cf.playerEnter_MinLevel));
			}
		}
	}

	private void btnFindTeamHandler(GameObject go)
	{
		if (m_curSelectItem != null)
		{
			Cfgmapsetting cf = m_curSelectItem.GetComponent<UIEventListener>().parameter as Cfgmapsetting;
			if (cf != null)
			{
				// Below the map's minimum level only a prompt is shown. Otherwise a player without
				// a team opens the team hall for this map, the team leader opens the team panel
				// with the map id, and other members open it without one.
				if (m_level >= cf.playerEnter_MinLevel)
				{
					NewTeamManager team = Singleton<NewTeamManager>.Instance;
					if (team.myTeamInfo == null)
					{
						NewTeamHallPanel.Open(cf.id);
					}
					else if (team.myTeamInfo.m_base.m_leaderID == PelnoTra.LPersistentData.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID))
					{
						NewTeamPanel.Open(true, cf.id);
					}
					else
					{
						NewTeamPanel.Open(true);
					}
					return;
				}
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.UI_into_copy_level), cf.playerEnter_MinLevel));
			}
		}
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
		// Drops the reference set in ClickAdd, so DailyManager no longer points at this view once
		// it is disabled.
		if (DailyManager.Instance != null)
		{
			DailyManager.Instance.currentMaterialCopy = null;
		}
	}

	/// <summary>
	/// 初始化界面 
	/// </summary>
	private void initPanel()
	{
		int[] mapids = Database.Cfgglobalsetup.GetIntArray("materialCopyMapID");
		Scene scene = WorldState.activeScene;
		// Without an active scene no item is filled and nothing gets selected.
		if (scene == null)
		{
			return;
		}
		LocalPlayer lp = scene.GetLocalPlayer();
		m_level = lp.GetProp_Level();
		GameObject toSelected = null;
		// Items are filled only up to the smaller of the configured map count and the four slots.
		// An item whose map has no config keeps no parameter.
		for (int i = 0; i < mapids.Length && i < m_listItem.Count; i++)
		{
			Cfgmapsetting cf = Database.Cfgmapsetting.Get(mapids[i]);
			if (cf != null)
			{
				Transform trans = m_listItem[i];
				GameObject go = trans.Find("Background/lock").gameObject;
				GameObject unlock = trans.Find("Background/Sprite").gameObject;
				go.SetActive(m_level < cf.playerEnter_MinLevel);
				unlock.SetActive(!go.activeSelf);
				// The last unlocked item in list order becomes the default selection. If none is
				// unlocked, the first item is selected even though it is locked.
				if (m_level >= cf.playerEnter_MinLevel)
				{
					toSelected = trans.gameObject;
				}
				trans.Find("Background/Name").GetComponent<UILabel>().text = cf.show_name;
				UIEventListener.Get(trans.gameObject).onClick = this.btnSelectCopyHandler;
				trans.gameObject.GetComponent<UIEventListener>().parameter = cf;
			}
		}
		btnSelectCopyHandler(toSelected == null ? m_listItem[0].gameObject : toSelected);
	}

	public void UpdateCount()
	{
		if (m_curSelectItem == null)
		{
			return;
		}
		Cfgmapsetting cf = m_curSelectItem.GetComponent<UIEventListener>().parameter as Cfgmapsetting;
		Database.CfgDailyInterface cd = Database.CfgDailyInterface.Get(31);
		if (cf != null && cd != null)
		{
			int count = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.EnterCopyMapGroup, cf.daily_entercount_group);
			int copyMapBuyTimes = DailyManager.Instance.GetBuyMapEnterTimesCount(cf.id, 106);
			// Remaining entries are the base allowance plus bought entries minus used ones, or 0
			// once used exceeds the base allowance. For example, allowance 3 with one bought and
			// two used gives 2, displayed 2/3.
			count = cf.daily_entercount - count < 0 ? 0 : cf.daily_entercount + copyMapBuyTimes - count;
			m_num.text = string.Format("{0}:{1}/{2}", TextManager.GetText_S(TextDef.specialinstancedaynumber), count, cf.daily_entercount);
			AddBuyActive(cf.id);
		}
	}

	private void AddBuyActive(int id)
	{
		Cfgmapsetting config = Cfgmapsetting.Get(id);
		if (config == null)
		{
			return;
		}
		// The buy button is shown only while fewer than buytime extra entries have been bought.
		int buyMaxTimes = config.buytime;
		int copyMapBuyTimes = DailyManager.Instance.GetBuyMapEnterTimesCount(id, 106);
		m_add.gameObject.SetActive(copyMapBuyTimes < buyMaxTimes);
	}

	/// <summary>
	/// 当选择副本  
	/// </summary>
	/// <param name="go">点击的副本对象</param>
	private void btnSelectCopyHandler(GameObject go)
	{
		// Clicking the current item does nothing. Otherwise the old item returns to normal scale
		// and the new one is enlarged. The selection is recorded at the end even when the config
		// or the daily interface row is null, and in that case the description is left unchanged.
		if (m_curSelectItem == go)
		{
			return;
		}
		if (m_curSelectItem != null)
		{
			m_curSelectItem.transform.localScale = Vector3.one;
		}
		go.transform.localScale = new Vector3(1.1f, 1.1f, 0f);
		Cfgmapsetting cf = UIEventListener.Get(go).parameter as Cfgmapsetting;
		Database.CfgDailyInterface cd = Database.CfgDailyInterface.Get(31);
		enterLabel.text = cf != null && cf.teamtype > 0 ? Locale.TextManager.GetText_S(Locale.TextDef.team_up) : Locale.TextManager.GetText_S(Locale.TextDef.team_string_44);
		if (cf != null && cd != null)
		{
			int count = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.EnterCopyMapGroup, cf.daily_entercount_group);
			int copyMapBuyTimes = DailyManager.Instance.GetBuyMapEnterTimesCount(cf.id, 106);
			count = cf.daily_entercount - count < 0 ? 0 : cf.daily_entercount + copyMapBuyTimes - count;
			m_num.text = string.Format("{0}:{1}/{2}", TextManager.GetText_S(TextDef.specialinstancedaynumber), count, cf.daily_entercount);
			AddBuyActive(cf.id);
			m_Desc.transform.Find("Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.specialinstancepurname) + cf.show_name;
			m_Desc.transform.Find("Desc").GetComponent<UILabel>().text = cd.txt;
			m_Desc.transform.Find("Purpose").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.specialinstancepurname) + cf.desc;
			m_Desc.transform.Find("Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.specialinstancepurname) + cf.show_name;
			m_Desc.transform.Find("Condition").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.specialinstancecondition), cf.playerEnter_MinLevel);
			int index = 0;
			index = 0;
			// GameObject.Destroy takes effect after the current frame, so childCount stays fixed
			// while this loop walks the old reward icons.
			while (index < m_RewordList.childCount)
			{
				GameObject.Destroy(m_RewordList.GetChild(index).gameObject);
				index++;
			}
			int iconIndex = 0;
			index = 0;
			// All reward groups are laid out as one row, with iconIndex counting across groups to place
			// each icon 90 units apart.
			while (index < cf.drop_show.Length)
			{
				for (int i = 0; i < cf.drop_show[index].Length; i++)
				{
					int itemID = cf.drop_show[index][i];
					this.showRewardItemList(this.m_RewordList, itemID, iconIndex);
					iconIndex++;
				}
				index++;
			}
			// Rebuilds the price tiers so that the add button prices purchases for this map.
			InitBuyCopyEnterTimesData(cf);
		}
		m_curSelectItem = go;
	}

	private void showRewardItemList(Transform parent, int itemID, int index, int count = 1, bool isband = true)
	{
		Cfgitem cfgitem = null;
		GoodGrid item = null;
		// Only ids below 30000 are looked up as items. Any other id, or one with no item entry,
		// adds no icon.
		bool isItemId = itemID < 30000;
		if (isItemId)
		{
			cfgitem = Cfgitem.GetFromDict(itemID);
		}
		if (isItemId && cfgitem != null)
		{
			item = GoodGrid.Create(cfgitem, count);
		}
		if (cfgitem == null)
		{
			return;
		}
		item.transform.parent = parent;
		// Icons sit 90 units apart along x, so index 3 lands at 270.
		item.transform.localPosition = new Vector3((float)(index * 90), 0f, 0f);
		item.gameObject.name = itemID.ToString();
		item.transform.localScale = Vector3.one;
		// The icon is drawn at depth 22, above its frame, number and background at 21.
		item.transform.Find("Icon").GetComponent<UISprite>().depth = 22;
		item.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
		item.transform.Find("Bind").gameObject.SetActive(true);
		item.transform.Find("Num").GetComponent<UILabel>().depth = 21;
		item.transform.Find("BG").GetComponent<UISprite>().depth = 21;
	}
}
