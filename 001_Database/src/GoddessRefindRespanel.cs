/*
 * Lists the resource entries a player can still recover and lets each be reclaimed for free or for
 * diamonds. On load the panel wires the free/diamond switch, subscribes DisplayRefindList to the
 * player's refind signal, then sends a RefindResList request; a switch click redraws from the list
 * cached in DailyActiveManager. DisplayRefindList lays out one cloned row for each entry that has
 * a Cfgfind_res config, and DisplayRefindOne fills that row's rewards, cost and buttons. Both row
 * buttons lead to OnButtonRefind, which sends U2GS_RefindResOne and opens a reward preview built
 * in signItemList.
 */
using System.Collections.Generic;
using UnityEngine;
using Database;
using Goods;
using Network;
using Network.Messages;
using System;
using Common;

/// <summary>
/// 奇遇副本
/// </summary>
public class GoddessRefindRespanel : UIScene
{
	Transform m_list;
	Transform m_node;
	UILabel m_noTip;
	/// <summary>
	/// Id of the entry last clicked; OnButtonRefind sets it, and the diamond confirmation reads it
	/// when the dialog is accepted.
	/// </summary>
	uint m_tempID;

	GameObject MoneyRefindSwitch;
	/// <summary>
	/// Reward preview for the last clicked entry, rebuilt on every click and possibly doubled in
	/// place by SignItemShow.
	/// </summary>
	List<Goods.ShowItemInfo> signItemList = new List<Goods.ShowItemInfo>();
    protected override void OnUIResLoaded()
    {
        m_list = rootTransform.FindChild("ListRefindRes");
        m_node = rootTransform.Find("tmp");
        // The row template stays hidden; visible rows are clones of it added under the list.
        m_node.gameObject.SetActive(false);
		PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.RoleID);

		m_noTip = rootTransform.Find("Tip").GetComponent<UILabel>();
		m_noTip.text = Locale.TextManager.GetText_S(Locale.TextDef.refindResNoTip);

		MoneyRefindSwitch = rootTransform.FindChild("MoneyRefindSwitch").gameObject;
		// The switch stores its new state in isMoneyRefindRes and redraws every row, so each row
		// shows the diamond or the free button to match.
		AccessCheckBoxClickFunc(MoneyRefindSwitch, (_go) =>
		{
			var state = GetCheckBoxState(MoneyRefindSwitch);
			isMoneyRefindRes = state == 1;

			DisplayRefindList(Singleton<DailyActiveManager>.Instance.RefindResList);
		});

		UIToggle toggle = MoneyRefindSwitch.transform.FindChild("Switch").gameObject.GetComponent<UIToggle>();
		// The toggle starts from the field's default of true, so the diamond button shows until
		// the player switches.
		if (toggle != null) { toggle.SetValue(isMoneyRefindRes); }
		// The handler is attached before the request below is sent, so a list raised through this
		// signal in reply already reaches DisplayRefindList.
		Game.Sig.player.slot_RefindRes += DisplayRefindList;

        Network.Messages.RefindResList msg = new Network.Messages.RefindResList();
        msg.m_resList = null;
        Network.Networker.Instance.SendMessage(msg);
    }

    protected override void OnPreDestroy()
    {
		if (Singleton<DailyActiveManager>.Instance != null)
		{
			// Drops the cached list that the switch handler redraws from.
			Singleton<DailyActiveManager>.Instance.RefindResList = null;
		}
		// Counts down and stops at index 1, so the first row object is kept while every later one
		// is destroyed.
		for (int i = m_list.childCount - 1; i > 0; --i)
			UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);

		Game.Sig.player.slot_RefindRes -= DisplayRefindList;
    }

	/// <summary>
	/// Redraws the list from ary. An empty list, or one where every m_number is 0, shows only the
	/// no-refind tip; a null list shows the list area with no rows filled. Rows are matched to
	/// children named "0", "1", ... and reused, and only config-backed entries take an index, so an
	/// entry whose id has no Cfgfind_res is skipped without leaving a gap.
	/// </summary>
	void DisplayRefindList(List<Network.Messages.RefindResInfo> ary)
	{
		m_node.gameObject.SetActive(false);
		m_noTip.gameObject.SetActive(true);

		//logic to check whether all entries are taken, if all tried, show the no-refind UI
		if (NoRefindTimes(ary))
		{
			m_noTip.gameObject.SetActive(true);
			m_list.gameObject.SetActive(false);
			return;
		}
		m_noTip.gameObject.SetActive(false);
		m_list.gameObject.SetActive(true);
		int index = 0;
		for (int i = 0; ary != null && i < ary.Count; ++i)
		{
			RefindResInfo info = ary[i];
			Cfgfind_res d = Cfgfind_res.Get((int)info.m_id);
			if (d != null)
			{
				var go = m_list.Find(index.ToString());
				if (go == null)
				{
					go = NGUITools.AddChild(m_list.gameObject, m_node.gameObject).transform;
				}
				go.name = index.ToString();
				go.localScale = Vector3.one;
				// Two columns, 206 units per row: index 0 sits at (-60, 140), 1 at (505, 140), 2
				// at (-60, -66), 3 at (505, -66).
				go.localPosition = new Vector3(index % 2 == 0 ? -60 : 505, index / 2 * -206 + 140, 0);
				go.gameObject.SetActive(true);
				DisplayRefindOne(go, info, d);
				++index;
			}
		}

		// Removes children left over from a longer earlier list, from the last down to index, but
		// never child 0: with 5 children and 3 rows drawn, children 4 and 3 go; with no rows
		// drawn, all but child 0 go. Unity's Destroy takes effect at the end of the frame.
		for (int i = m_list.childCount - 1, cnt = Math.Max(index, 1); i >= cnt; --i)
			UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
	}

	/// <summary>
	/// Fills one row: name, remaining count, reward slots under grid, and either the finish marker
	/// or the free/diamond button with its cost. Reward slots are named "0", "1", ... in the order
	/// experience, the type_number amount, then ext_item entries; a slot already present under that
	/// name is reused rather than created again.
	/// </summary>
	void DisplayRefindOne(Transform node, RefindResInfo info, Database.Cfgfind_res d)
	{
		UILabel name = node.Find("Name").GetComponent<UILabel>();
		UILabel count = node.Find("Count").GetComponent<UILabel>();

		var finish = node.Find("Finish");
		var nodeBuyAllFree = node.FindChild("ButtonGold");
		var nodeBuyAll = node.FindChild("ButtonDiamond");
		var gridNode = node.FindChild("grid");
		var costLbl = node.FindChild("Cost").GetComponent<UILabel>();

		name.text = d.name;

		int gridI = 0;

		int rewardExp = 0;
		// For entries whose config ac_id is 12 the count label shows 1, and experience is half of
		// m_number rounded down: 7 gives 3. When that half is 0 (m_number 0 or 1), the last
		// positive value cached in DailyActiveManager.NeverShopExp is shown instead.
		if (d.ac_id == 12)
		{
			count.text = info.m_number > 0 ? string.Format(Locale.TextManager.GetText_S(Locale.TextDef.refindResPanelCount), 1) : "";
			rewardExp = info.m_number / 2;
			if (rewardExp > 0)
			{
				Singleton<DailyActiveManager>.Instance.NeverShopExp = rewardExp;
			}
			else
			{
				rewardExp = Singleton<DailyActiveManager>.Instance.NeverShopExp;
			}
		}
		else
		{
			count.text = info.m_number > 0 ? string.Format(Locale.TextManager.GetText_S(Locale.TextDef.refindResPanelCount), info.m_number) : "";
			rewardExp = d.reward_exp;
		}


		if (rewardExp != 0)
		{
			// Experience is shown with item config 1; a grid is created only when slot gridI does
			// not exist yet.
			Cfgitem cfgitem = Cfgitem.GetFromDict(1);
			var temp = gridNode.Find(gridI.ToString());
			if (temp == null)
			{
				temp = GoodGrid.Create(cfgitem, rewardExp).transform;
			}
			temp.name = gridI.ToString();

			temp.parent = gridNode;
			temp.localPosition = Vector3.zero;
			temp.localRotation = Quaternion.identity;
			temp.localScale = Vector3.one;
			temp.gameObject.layer = gridNode.gameObject.layer;
			++gridI;
		}

		var gsNum = 0;
		// Reads the second value of the first type_number pair, guarding each level; any missing
		// part leaves 0 and adds no slot.
		if (d.type_number != null && d.type_number.Length != 0 && d.type_number[0] != null && d.type_number[0].Length >= 2) { gsNum = d.type_number[0][1]; }
		if (gsNum != 0)
		{
			Cfgitem cfgitem = Cfgitem.GetFromDict(4);
			var temp = gridNode.Find(gridI.ToString());
			if (temp == null)
			{
				temp = GoodGrid.Create(cfgitem, gsNum).transform;
			}
			temp.name = gridI.ToString();

			temp.parent = gridNode;
			temp.localPosition = Vector3.zero;
			temp.localRotation = Quaternion.identity;
			temp.localScale = Vector3.one;
			temp.gameObject.layer = gridNode.gameObject.layer;
			++gridI;
		}

		if (d.ext_item.Length != 0)
		{
			Cfgitem cfgitem = null;
			int itemId = 0, itemNum = 0;
			for (int j = 0; j < d.ext_item.Length; ++j)
			{
				itemId = d.ext_item[j][0];
				itemNum = d.ext_item[j][1];
				// Ids below 30000 are looked up as items; other ids get no new slot here and show
				// only if a slot with this index already exists. A skipped entry does not advance
				// gridI.
				var isItem = itemId < 30000;
				var temp = gridNode.Find(gridI.ToString());
				if (isItem)
				{
					cfgitem = Cfgitem.GetFromDict(itemId);
				}
				if (isItem && cfgitem != null)
				{
					if (temp == null)
						temp = GoodGrid.Create(cfgitem, itemNum).transform;
				}

				if (temp == null) { continue; }

				temp.name = gridI.ToString();

				temp.gameObject.SetActive(true);
				// Every extra reward slot has its Bind marker hidden.
				temp.transform.Find("Bind").gameObject.SetActive(false);
				temp.parent = gridNode;
				temp.localPosition = Vector3.zero;
				temp.localRotation = Quaternion.identity;
				temp.localScale = Vector3.one;
				temp.gameObject.layer = gridNode.gameObject.layer;
				++gridI;
			}
		}

		//--------------------------------------
		var isAvailable = info.m_number > 0;

		// Both buttons share one handler, which tells them apart by object name and reads the
		// entry from parameter and its config from the data holder.
		UIEventListener.Get(nodeBuyAllFree.gameObject).onClick = OnButtonRefind;
		UIEventListener.Get(nodeBuyAll.gameObject).onClick = OnButtonRefind;

		UIEventListener.Get(nodeBuyAllFree.gameObject).parameter = info;
		UIEventListener.Get(nodeBuyAll.gameObject).parameter = info;

		Common.UICustomDataHolder.Get(nodeBuyAllFree.gameObject).data = d;
		Common.UICustomDataHolder.Get(nodeBuyAll.gameObject).data = d;

		// An entry with m_number 0 shows only the finish marker; otherwise the switch decides
		// between the diamond button with its cost label and the free button.
		finish.gameObject.SetActive(!isAvailable);
		if (isAvailable)
		{
			nodeBuyAll.gameObject.SetActive(isMoneyRefindRes);
			nodeBuyAllFree.gameObject.SetActive(!isMoneyRefindRes);
			costLbl.gameObject.SetActive(isMoneyRefindRes);
			var cfg = Cfgfind_res.Get((int)info.m_id);
			if (d.ac_id == 12)
			{
				// Cost is scaled by the share of max_times left and rounded up: m_number 3,
				// max_times 4 and use_diamond 50 give 0.75 × 50 = 37.5, shown as 38.
				// OnButtonRefind charges by the same formula.
				costLbl.text = ((int)Math.Ceiling((float)info.m_number / cfg.max_times * cfg.use_diamond)).ToString();
			}
			else
			{
				costLbl.text = cfg.use_diamond.ToString();
			}
		}
		else
		{
			costLbl.gameObject.SetActive(isAvailable);
			nodeBuyAllFree.gameObject.SetActive(isAvailable);
			nodeBuyAll.gameObject.SetActive(isAvailable);
		}
		// Repositions the grid after the slots are parented so they line up in order.
		gridNode.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// True only for a non-null list whose every m_number is 0 or below; an empty list counts as
	/// true, null as false.
	/// </summary>
	bool NoRefindTimes(List<RefindResInfo> ary) 
	{
		if (ary == null)
		{
			return false;
		}
		for (int i = 0; i < ary.Count; ++i)
		{
			var d = ary[i];
			if (d.m_number > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Doubling changes num in place, so it relies on OnButtonRefind clearing and rebuilding
	/// signItemList before each call; otherwise repeated diamond claims would keep multiplying the
	/// amounts.
	/// </summary>
	void SignItemShow(bool isDouble = false)
	{
		if (signItemList == null || signItemList.Count <= 0)
		{
			return;
		}
		if (isDouble)
		{
			foreach(var item in signItemList)
			{
				item.num = item.num * 2;
			}
		}
		SpicalShowPanel.ItemShowOrdinary(() => {
			ItemShowPanel.OpenWithList(signItemList, false, 0, true);
		});
	}
	/// <summary>
	/// 一键寻回奇遇
	/// </summary>
	void OnButtonRefind(GameObject go)
	{
		EventSound.play("ui_normal_click3");
		// Cleared first so the preview holds only this entry's rewards.
		signItemList.Clear();

		var resCfg = Common.UICustomDataHolder.Get(go).data as Cfgfind_res;
		if (resCfg != null && resCfg.ext_item != null && resCfg.ext_item.Length != 0)
		{
			for (int i = 0; i < resCfg.ext_item.Length; ++i)
			{
				Goods.ShowItemInfo item = new Goods.ShowItemInfo();
				item.id = (uint)resCfg.ext_item[i][0];
				item.num = (ushort)resCfg.ext_item[i][1];
				item.isBind = 0;
				int itemId = resCfg.ext_item[i][0];
				// Quality comes from the item table for ids below 30000 and from the equipment
				// table otherwise, the same split DisplayRefindOne uses.
				if (itemId < 30000)
				{
					Cfgitem itemCfg = Cfgitem.GetFromDict(itemId);
					item.quality = (byte)itemCfg.quality;
				}
				else
				{
					Cfgequipment equipCfg = Cfgequipment.GetFromDict(itemId);
					item.quality = (byte)equipCfg.QualityType;
				}
				signItemList.Add(item);
			}
		}

		var info = UIEventListener.Get(go).parameter as RefindResInfo;

		m_tempID = info.m_id;

		// The free button sends m_type 0 at once and previews the normal rewards; the diamond
		// button goes through a confirmation first.
		if (go.name == "ButtonGold")
		{
			U2GS_RefindResOne msg = new U2GS_RefindResOne();
			msg.m_id = m_tempID;
			msg.m_type = 0;

			Network.Networker.Instance.SendMessage(msg);
			SignItemShow(false);
		}
		else
		{

			int all = 0;
			var d = Cfgfind_res.Get((int)m_tempID);
			if (d != null)
			{
				// Same cost rule as the row label, so the dialog quotes the number the player saw.
				all = d.ac_id == 12 ? (int)Math.Ceiling((float)info.m_number / d.max_times * d.use_diamond) : d.use_diamond;
			}

			ButtonInformation btnConfirm = new ButtonInformation();
			btnConfirm.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
			btnConfirm.buttonFunc = () =>
			{
				PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
				var diaTotal = all;
				var diamond = player.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
				var bindDia = player.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
				// Either balance alone must cover the cost; diamond and bind diamond are not added
				// together. On success m_type 1 is sent and the preview shows doubled amounts.
				if (diaTotal <= diamond || diaTotal <= bindDia)
				{
					U2GS_RefindResOne msg = new U2GS_RefindResOne();
					msg.m_id = m_tempID;
					msg.m_type = 1;

					Network.Networker.Instance.SendMessage(msg);
					SignItemShow(true);
				}
				else
				{
					var des = Locale.TextManager.GetText_S(Locale.TextDef.recharge_monthcard_buy_diamond_not_enought);
					des = string.Format(des, diaTotal);
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, des, null, null, 0, MsgPriority.Low, true, true);
				}
			};

			ButtonInformation btnCancel = new ButtonInformation();
			btnCancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
			btnCancel.buttonFunc = null;

			var str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.refindResConfirm), all);
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btnConfirm, btnCancel, 0, MsgPriority.Low, true, true);
		}
	}

	void ComfirmBuyAll()
	{
		U2GS_RefindResAll msg = new U2GS_RefindResAll();
		msg.m_type = 1;

		Network.Networker.Instance.SendMessage(msg);
	}

	void ComfirmBuyOne()
	{
		U2GS_RefindResOne msg = new U2GS_RefindResOne();
		msg.m_id = m_tempID;
		msg.m_type = 1;

		Network.Networker.Instance.SendMessage(msg);
	}
	//寻回奇遇按钮自动购买切换
	bool isMoneyRefindRes = true;

	/// <summary>
	/// 设置CheckBox点击回调
	/// </summary>
	/// <param name="go"></param>
	/// <param name="func"></param>
	void AccessCheckBoxClickFunc(GameObject go, UIEventListener.VoidDelegate func)
	{
		if (go != null)
		{
			var boxObj = go.transform.FindChild("Switch").gameObject;
			if (boxObj != null)
			{
				// onClick is reset before adding, so calling this again replaces the handler
				// instead of stacking another.
				UIEventListener.Get(boxObj).onClick = null;
				if (func != null)
				{
					UIEventListener.Get(boxObj).onClick += func;
				}
			}
		}
	}

	/// <summary>
	/// 获得CheckBox的状态
	/// 1:check,   0:uncheck
	/// </summary>
	/// <param name="go"></param>
	/// <returns></returns>
	int GetCheckBoxState(GameObject go)
	{
		if (go != null)
		{
			var boxObj = go.transform.FindChild("Switch").gameObject;
			if (boxObj != null)
			{
				UIToggle toggle = boxObj.GetComponent<UIToggle>();
				if (toggle != null)
				{
					if (toggle.value) return 1;
					else if (!toggle.value) return 0;
				}
			}
		}
		// Returns 1 (checked) when the switch or its toggle is not found, matching the default of
		// isMoneyRefindRes.
		return 1;
	}
}
