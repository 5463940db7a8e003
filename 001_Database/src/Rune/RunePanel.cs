/*
 * Drives a rune screen with four main tabs: player rune slots (currMainTabIndex 0), pet rune slots
 * (1), melt (2) and cast (3), beside a shared bag grid of rune cells. Tab toggles set
 * currMainTabIndex and currBagTabIndex, and bag clicks go through OnClickItem into per-tab
 * selection fields. UpdateBag and UpdateBagBtn then redraw the grid and the action buttons from
 * that state. Equip, unequip, melt and cast change no rune data here; they send network messages,
 * and the public UpdateUI, CheckSelectRune, CheckMeltList and ShowPropEffect re-read RuneManager
 * and redraw. OnUIResLoaded must find every component before anything redraws, and bag cells
 * appear over several frames, gated by hasInitItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Goods;
using PelnoTra;
using Locale;
using MountAndPet;
using Network;
using Network.Messages;
using UICommon;
using PelroTo;
using UnityEngine;

namespace Rune
{
	/// <summary>
	/// Fields are grouped by tab, but many handlers read another tab's fields. For example,
	/// UpdateBagBtn reads the player, pet and melt selections, and OnClickItem writes melt and cast
	/// state.
	/// </summary>
	public class RunePanel : UIScene
	{

		#region  Cast

		/// <summary>
		/// One transform per checkbox row, seven in all. Index i lines up with the i-th entry of
		/// the main rune's m_randProps after UpdateCastUI sorts them.
		/// </summary>
		List<Transform> cast_listTransCB = new List<Transform>();

		/// <summary>
		/// Active cast slot: 0 is the first slot (cast_currSelectedRuneUID1), 1 is the second
		/// (cast_currSelectedRuneUID2). BtnFRHandler places the clicked bag rune into whichever
		/// slot this names.
		/// </summary>
		internal int cast_currSelectedPos;
		/// <summary>
		/// The bag rune most recently clicked while on the cast tab. It is only a candidate;
		/// BtnFRHandler copies it into a slot and cast_UnloadRune clears the slot holding it.
		/// </summary>
		internal ulong cast_currSelectedRuneUID;

		/// <summary>
		/// Rune whose random property is recast, sent as m_targetUID. Zero means the slot is empty.
		/// </summary>
		internal ulong cast_currSelectedRuneUID1;
		/// <summary>
		/// Rune consumed as material, sent as m_materialUID. Its config sets cast_cost. Zero means
		/// empty.
		/// </summary>
		internal ulong cast_currSelectedRuneUID2;
		/// <summary>
		/// Position of the chosen property in the sorted m_randProps of the first rune.
		/// cast_BtnDoHandler turns it into that entry's m_indexNumber.
		/// </summary>
		internal int cast_currCBIndex;

		private Transform cast_transItem1;
		private Transform cast_transItem2;
		private Transform cast_transCBon;

		private UILabel cast_lblAtt1;
		private UILabel cast_lblAtt2;
		private UILabel cast_lblCost;

		/// <summary>
		/// Gold needed for the cast, read from the material rune's config in UpdateCastUI.
		/// cast_BtnDoHandler compares it with the player's gold before sending.
		/// </summary>
		private int cast_cost;

		#region Init UI

		/// <summary>
		/// Looks up the cast page's widgets under rootTransform and wires its clicks. Each slot's
		/// listener.parameter (0 or 1) is the slot position that OnClickCastRuneItem compares with
		/// cast_currSelectedPos.
		/// </summary>
		private void InitCastComponents()
		{
			cast_transItem1 = rootTransform.FindChild("Pages/Cast/LeftRuneItem1");
			cast_transItem2 = rootTransform.FindChild("Pages/Cast/LeftRuneItem2");

			cast_lblAtt1 = rootTransform.FindChild("Pages/Cast/SpAtt1/Lbl2").GetComponent<UILabel>();
			cast_lblAtt2 = rootTransform.FindChild("Pages/Cast/SpAtt1/Lbl3").GetComponent<UILabel>();
			cast_lblCost = rootTransform.FindChild("Pages/Cast/LblCost").GetComponent<UILabel>();

			UIEventListener.Get(rootTransform.FindChild("Pages/Cast/BtnDo").gameObject).onClick +=
				cast_BtnDoHandler;

			UIEventListener listener = UIEventListener.Get(cast_transItem1.gameObject);
			listener.onClick += OnClickCastRuneItem;
			listener.parameter = 0;

			listener = UIEventListener.Get(cast_transItem2.gameObject);
			listener.onClick += OnClickCastRuneItem;
			listener.parameter = 1;

			// The count of seven matches the loop in UpdateCastCB. Every row starts hidden until a
			// main rune with random properties is placed.
			for (int i = 0; i < 7; ++i)
			{
				cast_listTransCB.Add(rootTransform.FindChild("Pages/Cast/SpAtt1/SpCB" + i));

				listener = UIEventListener.Get(cast_listTransCB[i].gameObject);
				listener.onClick += OnClickCastCB;
				listener.parameter = i;

				cast_listTransCB[i].gameObject.SetActive(false);
			}

			// A single highlight sprite that UpdateCastCB moves onto the selected checkbox, rather
			// than one highlight per row.
			cast_transCBon = rootTransform.FindChild("Pages/Cast/SpAtt1/SpCBon");
			cast_transCBon.gameObject.SetActive(false);

			rootTransform.Find("Pages/Cast/LeftRuneItem1/LblDesc").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.main_rune);
			rootTransform.Find("Pages/Cast/LeftRuneItem2/LblDesc").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.aid_rune);
			rootTransform.Find("Pages/Cast/SpAtt1/Lbl1").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.choose_cast_prop);
			rootTransform.Find("Pages/Cast/LblTips").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.cast_aid_rune_tips);
			rootTransform.Find("Pages/Cast/BtnDo/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.cast);

			UIEventListener.Get(rootTransform.Find("Pages/Cast/BackBtn").gameObject).onClick +=
				OnClickBackBtn;
		}

		#endregion

		#region Method

		/// <summary>
		/// Called when the Cast tab is entered. It empties both slots and resets the active slot
		/// and checkbox to 0. cast_currSelectedRuneUID is left as it was.
		/// </summary>
		private void ClearCastUIData()
		{
			cast_currSelectedPos = 0;
			cast_currSelectedRuneUID1 = 0uL;
			cast_currSelectedRuneUID2 = 0uL;
			cast_currCBIndex = 0;
		}

		/// <summary>
		/// Zeroes any slot whose UID RuneManager no longer resolves, so later redraws and
		/// cast_BtnDoHandler never look up a rune that has left the manager.
		/// </summary>
		public void CheckSelectRune()
		{
			if (RuneManager.Instance.GetRuneInfo(cast_currSelectedRuneUID1) == null)
			{
				cast_currSelectedRuneUID1 = 0;
			}

			if (RuneManager.Instance.GetRuneInfo(cast_currSelectedRuneUID2) == null)
			{
				cast_currSelectedRuneUID2 = 0;
			}
		}

		/// <summary>
		/// Redraws the cast page in order: slot highlights, both slot cells, the first rune's
		/// property columns and checkboxes, then the cost from the second rune. If either rune has
		/// a null m_randProps, the method returns at that point and the widgets after it keep their
		/// previous contents.
		/// </summary>
		private void UpdateCastUI()
		{
			// The SpSelected child marks the active slot; only the slot whose position equals
			// cast_currSelectedPos shows it.
			cast_transItem1.FindChild("SpSelected").gameObject.SetActive(cast_currSelectedPos == 0);
			cast_transItem2.FindChild("SpSelected").gameObject.SetActive(cast_currSelectedPos == 1);

			SetItemData(cast_transItem1, cast_currSelectedRuneUID1);
			SetItemData(cast_transItem2, cast_currSelectedRuneUID2);

			RuneInfo ri = RuneManager.Instance.GetRuneInfo(cast_currSelectedRuneUID1);
			if (ri != null)
			{
				if (ri.m_randProps == null)
				{
					return;
				}

				// Sorts the rune's own list in place by m_indexNumber. Checkbox i and the index
				// sent by cast_BtnDoHandler both depend on this order, so it runs before anything
				// reads the list by position.
				ri.m_randProps.Sort((a, b) => a.m_indexNumber.CompareTo(b.m_indexNumber));

				string strProps = "";
				string strValues = "";

				// Builds two parallel columns: property names go into cast_lblAtt1 and formatted
				// values into cast_lblAtt2, one per line. Every line ends with a newline so rows
				// stay aligned. With two properties the columns read "descA\ndescB\n" and
				// "valA\nvalB\n".
				for (int j = 0; j < ri.m_randProps.Count; ++j)
				{
					Database.CfgbattlePropInfo prop = Database.CfgbattlePropInfo.Get((int) ri.m_randProps[j].m_prop.m_prop);
					// The m_calcType == 1 test becomes the boolean flag given to
					// UIData.GetAttributrInfo together with the config's display field.
					string value = UIData.GetAttributrInfo(prop.display, ri.m_randProps[j].m_prop.m_value,
					                                       ri.m_randProps[j].m_prop.m_calcType == 1);

					strProps = string.Format("{0}{1}\n", strProps, prop.desc);
					strValues = string.Format("{0}{1}\n", strValues, value);
				}

				cast_lblAtt1.text = strProps;
				cast_lblAtt2.text = strValues;
			}
			else
			{
				cast_lblAtt1.text = "";
				cast_lblAtt2.text = "";
			}

			// Runs whenever the first slot was handled without an early return. A null ri makes it
			// hide every checkbox and the highlight.
			UpdateCastCB(ri);

			ri = RuneManager.Instance.GetRuneInfo(cast_currSelectedRuneUID2);
			if (ri != null)
			{
				if (ri.m_randProps == null)
				{
					return;
				}

				// The cost depends only on the material rune's config row, looked up by m_runeID
				// and passed to Cfgrune_smeltcost.GetCost.
				Database.Cfgrune r = Database.Cfgrune.Get((int) ri.m_runeID);
				cast_cost = Database.Cfgrune_smeltcost.GetCost(r);

				UILabelTool.SetMaterial(cast_lblCost, -1, cast_cost, 0);
			}
			else
			{
				// With no material rune the cost label is blanked, but cast_cost keeps its last
				// value.
				cast_lblCost.text = "";
			}
		}

		/// <summary>
		/// Shows one checkbox per random property, up to seven, and puts the highlight on
		/// cast_currCBIndex. Example: with three properties and index 1, boxes 0 to 2 show, 3 to 6
		/// hide, and the highlight moves to box 1. If the index is not below the property count,
		/// the highlight stays where it was.
		/// </summary>
		private void UpdateCastCB(RuneInfo ri)
		{
			cast_transCBon.gameObject.SetActive(ri != null);
			for (int i = 0; i < 7; ++i)
			{
				if (ri == null)
				{
					cast_listTransCB[i].gameObject.SetActive(false);
				}
				else if (i < ri.m_randProps.Count)
				{
					cast_listTransCB[i].gameObject.SetActive(true);
					if (cast_currCBIndex == i)
					{
						cast_transCBon.localPosition = cast_listTransCB[i].localPosition;
					}
				}
				else
				{
					cast_listTransCB[i].gameObject.SetActive(false);
				}
			}
		}

		#endregion

		#region UI Action

		/// <summary>
		/// Fills a cast slot cell from a rune UID. Zero blanks every child and hides SpUsed.
		/// Otherwise it shows the level, icon and quality frame from the rune's config, with
		/// quality 0 meaning no frame. The name label is always left empty.
		/// </summary>
		private void SetItemData(Transform trans, ulong runeUID)
		{
			if (runeUID == 0)
			{
				trans.FindChild("LblLv").GetComponent<UILabel>().text = "";
				trans.FindChild("LblName").GetComponent<UILabel>().text = "";
				trans.FindChild("SpItem").GetComponent<UISprite>().spriteName = "";
				trans.FindChild("SpQuality").GetComponent<UISprite>().spriteName = "";
				trans.FindChild("SpUsed").gameObject.SetActive(false);
			}
			else
			{
				RuneInfo ri = RuneManager.Instance.GetRuneInfo(runeUID);
				Database.Cfgrune r = Database.Cfgrune.Get((int) ri.m_runeID);
				trans.FindChild("LblLv").GetComponent<UILabel>().text = "LV." + ri.m_level;
				trans.FindChild("LblName").GetComponent<UILabel>().text = "";
				UIResourPath.SetAllIcon(ResourceType.Rune, trans.FindChild("SpItem").GetComponent<UISprite>(),
				                        r.Icon.ToString());

				UISprite spQuality = trans.Find("SpQuality").GetComponent<UISprite>();
				if (r.quality == 0)
				{
					spQuality.spriteName = "";
				}
				else
				{
					UIResourPath.SetQualityBgGrid(spQuality, r.quality);
				}

				trans.FindChild("SpUsed").gameObject.SetActive(true);
			}
		}

		#endregion

		#region UI Event

		/// <summary>
		/// Clicking the slot that is already active only opens the rune tip, and only when the last
		/// bag pick is the rune in that slot. Clicking the other slot makes it active. If that slot
		/// holds a rune other than the current pick, the pick follows it and the whole bag redraws
		/// so cell states match; otherwise only the buttons refresh.
		/// </summary>
		private void OnClickCastRuneItem(GameObject go)
		{
			UIEventListener listener = UIEventListener.Get(go);

			if (cast_currSelectedPos == (int) listener.parameter)
			{
				if (cast_currSelectedRuneUID != 0)
				{
					if ((cast_currSelectedPos == 0 && cast_currSelectedRuneUID == cast_currSelectedRuneUID1) ||
					    (cast_currSelectedPos == 1 && cast_currSelectedRuneUID == cast_currSelectedRuneUID2))
					{
						Common.Singleton<BaseTips>.Instance.RuneTipsShow(go,
						                                                 RuneManager.Instance.GetRuneInfo(
							                                                 cast_currSelectedRuneUID));
					}
				}

				return;
			}

			cast_currSelectedPos = (int) listener.parameter;
			cast_transItem1.FindChild("SpSelected").gameObject.SetActive(cast_currSelectedPos == 0);
			cast_transItem2.FindChild("SpSelected").gameObject.SetActive(cast_currSelectedPos == 1);

			if ((cast_currSelectedPos == 0 && cast_currSelectedRuneUID1 != 0 &&
			     cast_currSelectedRuneUID1 != cast_currSelectedRuneUID) ||
			    (cast_currSelectedPos == 1 && cast_currSelectedRuneUID2 != 0 &&
			     cast_currSelectedRuneUID2 != cast_currSelectedRuneUID))
			{
				cast_currSelectedRuneUID = cast_currSelectedPos == 0 ? cast_currSelectedRuneUID1 : cast_currSelectedRuneUID2;

				UpdateBag();
			}
			else
			{
				UpdateBagBtn();
			}
		}

		/// <summary>
		/// Repeated clicks on the selected checkbox do nothing. A new index only moves the
		/// highlight; the property text is not redrawn because it does not depend on the choice.
		/// </summary>
		private void OnClickCastCB(GameObject go)
		{
			int index = (int) UIEventListener.Get(go).parameter;
			if (index == cast_currCBIndex)
			{
				return;
			}

			cast_currCBIndex = index;

			RuneInfo ri = RuneManager.Instance.GetRuneInfo(cast_currSelectedRuneUID1);
			UpdateCastCB(ri);
		}

		/// <summary>
		/// Removes the current bag pick from whichever cast slot holds it, then redraws the page
		/// and the bag. If both slots are empty, it returns before redrawing.
		/// </summary>
		private void cast_UnloadRune()
		{
			if (cast_currSelectedRuneUID1 == 0 && cast_currSelectedRuneUID2 == 0)
			{
				return;
			}

			if (cast_currSelectedRuneUID == cast_currSelectedRuneUID1)
			{
				cast_currSelectedRuneUID1 = 0;
			}
			if (cast_currSelectedRuneUID == cast_currSelectedRuneUID2)
			{
				cast_currSelectedRuneUID2 = 0;
			}

			UpdateCastUI();

			UpdateBag();
		}

		/// <summary>
		/// Checks run in order: a target rune, a material rune, target random properties, then
		/// gold. The first failure shows a prompt and stops. The message carries the property's
		/// m_indexNumber, not its list position, so the server gets the same id used for sorting.
		/// </summary>
		private void cast_BtnDoHandler(GameObject go)
		{
			if (cast_currSelectedRuneUID1 == 0)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(
					                                                Locale.TextDef.rune_chooseTarget), null, null, 0,
				                                                MsgPriority.Low, true,true);
				return;
			}

			if (cast_currSelectedRuneUID2 == 0)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(
					                                                Locale.TextDef.rune_chooseMelt), null, null, 0,
				                                                MsgPriority.Low, true,true);
				return;
			}

			RuneInfo ri = RuneManager.Instance.GetRuneInfo(cast_currSelectedRuneUID1);
			if (ri.m_randProps == null)
			{
				return;
			}
			// Gold is read as an int from the player's base props. If props are missing it counts
			// as 0, which fails the check for any positive cost.
			long myGold = 0;
			if (LPersistentData.props != null)
			{
				myGold = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
			}
			if (cast_cost > myGold)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(Locale.TextDef.J_2), null,
				                                                null, 0, MsgPriority.Low, true,true);
				return;
			}

			U2GS_RuneCast msg = new U2GS_RuneCast();
			msg.m_targetUID = cast_currSelectedRuneUID1;
			msg.m_materialUID = cast_currSelectedRuneUID2;
			msg.m_indexNumber = ri.m_randProps[cast_currCBIndex].m_indexNumber;

			Networker.Instance.SendMessage(msg);

			// The effect plays at the world position of the chosen checkbox, on the top UI layer.
			VFXManager.Instance.PlayAt("ui/vfx_25_47", cast_listTransCB[cast_currCBIndex].position, LayerUtils.UITop);
		}

		/// <summary>
		/// Replays the cast effect on the selected checkbox, but only while the Cast tab (index 3)
		/// is showing. On other tabs the checkbox rows are not on screen.
		/// </summary>
		public void ShowPropEffect()
		{
			if (currMainTabIndex == 3)
			{
				VFXManager.Instance.PlayAt("ui/vfx_25_47", cast_listTransCB[cast_currCBIndex].position, LayerUtils.UITop);
			}
		}

		#endregion

		#endregion

		#region  Melt

		/// <summary>
		/// Cell for the rune being fed; OnClickMeltRuneItem handles clicks on it.
		/// </summary>
		Transform melt_transLeftRuneItem;

		/// <summary>
		/// Parent of the projected-attribute rows. Child 0 is the template that UpdateMeltUI clones
		/// when more rows are needed.
		/// </summary>
		Transform melt_list;
		UISlider melt_sliderExp;
		/// <summary>
		/// Second progress bar showing where experience would be after melting, scaled against the
		/// same level maximum as melt_sliderExp.
		/// </summary>
		UISlider melt_sliderExpNext;
		UILabel melt_lblExp;
		UILabel melt_lblCost;
		UILabel melt_lblTips;

		UILabel meltLevel;
		UILabel meltNextLevel;
		UISprite meltUpIcon;
		UILabel meltNum;

		/// <summary>
		/// Ten material cells. Cell i shows melt_listSelectedUID[i] or is hidden.
		/// </summary>
		List<Transform> melt_listTransEatItem = new List<Transform>();

		/// <summary>
		/// Material rune UIDs in the order added. melt_BtnFRHandler keeps at most ten by dropping
		/// the oldest, and only runes of the same type as the target are added through it.
		/// </summary>
		internal List<ulong> melt_listSelectedUID = new List<ulong>();

		/// <summary>
		/// Target rune receiving the experience. Zero means none, which hides the projection and
		/// blocks adding materials.
		/// </summary>
		internal ulong melt_currUID;
		/// <summary>
		/// The rune last clicked in the bag or a melt cell. melt_UnloadRune and melt_BtnFRHandler
		/// act on it.
		/// </summary>
		internal ulong melt_currBagUID;

		/// <summary>
		/// Sum of the materials' level costs from ComputeChange, checked against gold in
		/// melt_BtnDoHandler.
		/// </summary>
		uint melt_cost;

		#region Init UI

		/// <summary>
		/// Looks up the melt page's widgets under rootTransform and wires its clicks. The ten
		/// material cells carry their index as listener.parameter.
		/// </summary>
		private void InitMeltComponents()
		{
			melt_transLeftRuneItem = rootTransform.FindChild("Pages/Melt/LeftRuneItem");
			UIEventListener.Get(melt_transLeftRuneItem.gameObject).onClick += OnClickMeltRuneItem;

			melt_sliderExp = rootTransform.FindChild("Pages/Melt/SpProgress").GetComponent<UISlider>();
			melt_sliderExpNext = rootTransform.FindChild("Pages/Melt/SpProgressGetExp").GetComponent<UISlider>();
			melt_lblExp = rootTransform.FindChild("Pages/Melt/SpProgress/Label").GetComponent<UILabel>();
			melt_lblCost = rootTransform.FindChild("Pages/Melt/LblCost").GetComponent<UILabel>();
			melt_lblTips = rootTransform.FindChild("Pages/Melt/LblTips").GetComponent<UILabel>();

			melt_list = rootTransform.FindChild("Pages/Melt/SpAtt/List");

			Transform upTransform = rootTransform.FindChild("Pages/Melt/LevelUp");
			meltLevel = upTransform.Find("Cur").GetComponent<UILabel>();
			meltNextLevel = upTransform.Find("Next").GetComponent<UILabel>();
			meltUpIcon = upTransform.Find("Icon").GetComponent<UISprite>();

			meltNum = rootTransform.FindChild("Pages/Melt/MeltNum").GetComponent<UILabel>();

			for (int i = 0; i < 10; ++i)
			{
				melt_listTransEatItem.Add(rootTransform.FindChild("Pages/Melt/Items/LeftRuneItem" + i));

				UIEventListener listener = UIEventListener.Get(melt_listTransEatItem[i].gameObject);
				listener.onClick += OnClickMeltEatRuneItem;
				listener.parameter = i;
			}
			
			UIEventListener.Get(rootTransform.FindChild("Pages/Melt/BtnDo").gameObject).onClick +=
				melt_BtnDoHandler;

			rootTransform.Find("Pages/Melt/SpAtt/Lbl1").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.predict_change);
			rootTransform.Find("Pages/Melt/BtnDo/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.melt);

			UIEventListener.Get(rootTransform.Find("Pages/Melt/BackBtn").gameObject).onClick +=
				OnClickBackBtn;
		}

		#endregion

		#region UI Event

		/// <summary>
		/// Ignored while no target is set. A click on the target when it already holds the focus
		/// opens its tip. The click then focuses the target and redraws the bag, so UpdateBagBtn
		/// and the bag cells reflect it.
		/// </summary>
		private void OnClickMeltRuneItem(GameObject go)
		{
			if (melt_currUID == 0)
			{
				return;
			}

			if (melt_currUID == melt_currBagUID)
			{
				Singleton<BaseTips>.Instance.RuneTipsShow(go, RuneManager.Instance.GetRuneInfo(melt_currBagUID));
			}

			melt_currBagUID = melt_currUID;

			UpdateBag();
		}

		/// <summary>
		/// Indexes past the current material count are empty cells and are ignored. Otherwise the
		/// same two-click pattern as the target cell applies: the first click focuses, and clicking
		/// the focused one shows the tip.
		/// </summary>
		private void OnClickMeltEatRuneItem(GameObject go)
		{
			UIEventListener listener = UIEventListener.Get(go);
			int index = (int) listener.parameter;

			if (index < melt_listSelectedUID.Count)
			{
				if (melt_listSelectedUID[index] == melt_currBagUID)
				{
					Singleton<BaseTips>.Instance.RuneTipsShow(go, RuneManager.Instance.GetRuneInfo(melt_currBagUID));
				}

				melt_currBagUID = melt_listSelectedUID[index];

				UpdateBag();
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Called on entering the Melt tab. It drops the target and all materials; melt_currBagUID
		/// is left as it was.
		/// </summary>
		private void ClearMeltUIData()
		{
			melt_currUID = 0;
			melt_listSelectedUID.Clear();
		}

		/// <summary>
		/// Removes materials that RuneManager no longer knows. The step back after RemoveAt
		/// re-checks the index that the shift filled. Example: with [a, b, c] and b gone, b is
		/// removed at index 1, then c, now at index 1, is checked next.
		/// </summary>
		public void CheckMeltList()
		{
			for (int i = 0; i < melt_listSelectedUID.Count; ++i)
			{
				if (RuneManager.Instance.GetRuneInfo(melt_listSelectedUID[i]) == null)
				{
					melt_listSelectedUID.RemoveAt(i);
					--i;
				}
			}
		}

		/// <summary>
		/// Redraws the melt page. Without a resolvable target it blanks everything, shows the hint
		/// and hides all rows and material cells. With one, it projects the experience, level, cost
		/// and attribute values that the selected materials would produce.
		/// </summary>
		private void UpdateMeltUI()
		{
			RuneInfo ri = RuneManager.Instance.GetRuneInfo(melt_currUID);
			if (ri == null)
			{
				melt_cost = 0;
				// Resetting melt_currUID here means a target that vanished from RuneManager is
				// treated as unselected from then on.
				melt_currUID = 0;
				melt_sliderExp.value = 0;
				melt_sliderExpNext.value = 0;
				melt_lblExp.text = "";
				melt_lblCost.text = "";
				melt_lblTips.text = TextManager.GetText_S(TextDef.rune_chooseCastfirst);

				melt_transLeftRuneItem.FindChild("LblLv").GetComponent<UILabel>().text = "";
				melt_transLeftRuneItem.FindChild("LblName").GetComponent<UILabel>().text = "";
				melt_transLeftRuneItem.FindChild("SpItem").GetComponent<UISprite>().spriteName = "";
				melt_transLeftRuneItem.FindChild("SpQuality").GetComponent<UISprite>().spriteName = "";

				for (int i = 0; i < melt_list.childCount; ++i)
				{
					melt_list.GetChild(i).gameObject.SetActive(false);
				}

				for (int i = 0; i < 10; ++i)
				{
					SetEatItemData(melt_listTransEatItem[i], 0);
				}
			}
			else
			{
				Database.Cfgrune r = Database.Cfgrune.Get((int) ri.m_runeID);
				uint nextExp;
				uint maxExp = 1;
				melt_cost = 0;
				int nextLevel;
				// ComputeChange returns the projected total experience and the cost. maxExp is the
				// experience row for the current level, and nextLevel is where that total lands in
				// the rune's experience group.
				bool hasCnange = ComputeChange(ri, r, out nextExp, out melt_cost);
				maxExp = (uint) Database.Cfgrune_level.GetByIdAndLevel(r.exp_group_id, ri.m_level).exp;
				nextLevel = Database.Cfgrune_level.GetAddedExpLevel(r.exp_group_id, ri.m_level, (int) nextExp);

				// Both bars divide by the current level's maximum, so the projected bar can go
				// past full when materials cross a level. Example: exp 30, max 100, materials
				// worth 50 give bars 0.3 and 0.8 and the label "30[00ff00](+50)[-]/100".
				melt_sliderExp.value = ((float) ri.m_exp) / maxExp;
				melt_sliderExpNext.value = ((float) nextExp) / maxExp;
				melt_lblExp.text = string.Format("{0}[00ff00]{1}[-]/{2}", ri.m_exp,
				                                 hasCnange ? "(+" + (nextExp - ri.m_exp) + ")" : "", maxExp);

				UILabelTool.SetMaterial(melt_lblCost, -1, melt_cost, 0);
				melt_lblTips.text = string.Format(TextManager.GetText_S(TextDef.rune_chooseCast),
				                                  melt_listSelectedUID.Count.ToString());

				melt_transLeftRuneItem.FindChild("LblLv").GetComponent<UILabel>().text = "LV." + ri.m_level;
				melt_transLeftRuneItem.FindChild("LblName").GetComponent<UILabel>().text = "";
				UIResourPath.SetAllIcon(ResourceType.Rune, melt_transLeftRuneItem.FindChild("SpItem").GetComponent<UISprite>(),
				                        r.Icon.ToString());
				UISprite spQuality = melt_transLeftRuneItem.FindChild("SpQuality").GetComponent<UISprite>();
				if (r.quality == 0)
				{
					spQuality.spriteName = "";
				}
				else
				{
					UIResourPath.SetQualityBgGrid(spQuality, r.quality);
				}

				List<string[]> listAtt = new List<string[]>();

				// At or above the configured rune_maxsmelt level, the level text shows the max
				// format and the arrow and next level are hidden, whatever materials are picked.
				if (ri.m_level >= Database.Cfgglobalsetup.GetInt("rune_maxsmelt"))
				{
					meltLevel.text = string.Format(TextManager.GetText_S(TextDef.rune_lvMax), ri.m_level);
					meltUpIcon.gameObject.SetActive(false);
					meltNextLevel.text = "";
				}
				else
				{
					meltLevel.text = ri.m_level.ToString();
					meltUpIcon.gameObject.SetActive(hasCnange);
					if (hasCnange)
					{
						meltNextLevel.text = nextLevel.ToString();
					}
					else
					{
						meltNextLevel.text = "";
					}
				}

				// Base properties come first, then random ones. Each row's value is the current
				// value, followed in green by "▶" and the value GetTargetAtt gives for nextLevel
				// when materials are selected.
				if (ri.m_baseProps != null)
				{
					for (int i = 0; i < ri.m_baseProps.Count; ++i)
					{
						Database.CfgbattlePropInfo prop = Database.CfgbattlePropInfo.Get(ri.m_baseProps[i].m_prop);
						string value = UIData.GetAttributrInfo(prop.display, ri.m_baseProps[i].m_value,
						                                       ri.m_baseProps[i].m_calcType == 1);
						string addValue = "";
						if (hasCnange)
						{
							float up = Database.Cfgrune_level.GetTargetAtt(r.exp_group_id, ri.m_level, nextLevel,
							                                               ri.m_baseProps[i].m_value);
							addValue = "▶" + UIData.GetAttributrInfo(prop.display, up, ri.m_baseProps[i].m_calcType == 1);
						}

						listAtt.Add(new string[]
						            {prop.desc, string.Format("{0}[00ff00]{1}[-]", value, addValue)});
					}
				}

				if (ri.m_randProps != null)
				{
					for (int i = 0; i < ri.m_randProps.Count; ++i)
					{
						Database.CfgbattlePropInfo prop = Database.CfgbattlePropInfo.Get(ri.m_randProps[i].m_prop.m_prop);
						string value = UIData.GetAttributrInfo(prop.display, ri.m_randProps[i].m_prop.m_value,
						                                       ri.m_randProps[i].m_prop.m_calcType == 1);
						string addValue = "";
						if (hasCnange)
						{
							float up = Database.Cfgrune_level.GetTargetAtt(r.exp_group_id, ri.m_level, nextLevel,
							                                               ri.m_randProps[i].m_prop.m_value);
							addValue = "▶" + UIData.GetAttributrInfo(prop.display, up,
							                                         ri.m_randProps[i].m_prop.m_calcType == 1);
						}

						listAtt.Add(new string[]
						            {prop.desc, string.Format("{0}[00ff00]{1}[-]", value, addValue)});
					}
				}

				// Rows reuse the children of melt_list and clone child 0 whenever there are more
				// attributes than children. Rows past the attribute count are hidden, and the
				// UIGrid is repositioned to close gaps.
				int rowCount = 0;
				for (int i = 0; i < listAtt.Count; ++i)
				{
					if (i >= melt_list.childCount)
					{
						GameObject go = (GameObject) GameObject.Instantiate(melt_list.GetChild(0).gameObject);
						go.transform.parent = melt_list;
						go.transform.Reset();
					}

					melt_list.GetChild(i).gameObject.SetActive(true);
					// rowCount always equals i in this loop, so the row that was activated is the same
					// row that gets filled.
					SetAtt(melt_list.GetChild(rowCount), listAtt[i][0], listAtt[i][1]);

					++rowCount;
				}

				for (int i = rowCount; i < melt_list.childCount; ++i)
				{
					melt_list.GetChild(i).gameObject.SetActive(false);
				}
				melt_list.GetComponent<UIGrid>().Reposition();

				// The divisor 10 is the same cap melt_BtnFRHandler enforces on the material list.
				meltNum.text = melt_listSelectedUID.Count + " / 10";
				for (int i = 0; i < 10; ++i)
				{
					if (i < melt_listSelectedUID.Count)
					{
						SetEatItemData(melt_listTransEatItem[i], melt_listSelectedUID[i]);
					}
					else
					{
						SetEatItemData(melt_listTransEatItem[i], 0);
					}
				}
			}
		}

		/// <summary>
		/// Projects the result of melting. outExp starts at the target's exp and adds, for each
		/// material, the experience GetLevelExp gives for that material's group, level and exp.
		/// outCost adds that level row's cost, or 0 when the row is missing. Example: target exp 30
		/// with materials worth 20 and 15 gives 65. With no materials it returns false and outExp
		/// equals the current exp.
		/// </summary>
		private bool ComputeChange(RuneInfo ri, Database.Cfgrune r, out uint outExp, out uint outCost)
		{
			outExp = ri.m_exp;
			outCost = 0;
			if (melt_listSelectedUID.Count == 0)
			{
				return false;
			}

			for (int i = 0; i < melt_listSelectedUID.Count; ++i)
			{
				RuneInfo ri2 = RuneManager.Instance.GetRuneInfo(melt_listSelectedUID[i]);
				Database.Cfgrune r2 = Database.Cfgrune.Get((int) ri2.m_runeID);
				outExp += (uint) Database.Cfgrune_level.GetLevelExp(r2.exp_group_id, ri2.m_level, (int) ri2.m_exp);

				Database.Cfgrune_level rl = Database.Cfgrune_level.GetByIdAndLevel(r2.exp_group_id, ri2.m_level);
				outCost += (uint) (rl == null ? 0 : rl.cost);
			}

			return true;
		}

		#endregion

		#region UI Action

		/// <summary>
		/// Acts on the focused rune. If it is the target, the target is cleared and its bag cell
		/// unlocked, and the materials go too because they were chosen to match its type. If it is
		/// a material, only that entry is removed and its cell unmarked. The bag fully redraws only
		/// when materials were dropped; otherwise only the buttons refresh.
		/// </summary>
		private void melt_UnloadRune()
		{
			if (melt_currBagUID == melt_currUID)
			{
				RuneBagItem item = GetRuneBagItem(melt_currUID);
				if (item != null)
				{
					item.SetLocked(false);
				}

				melt_currUID = 0;

				UpdateMeltUI();

				if (melt_listSelectedUID.Count > 0)
				{
					melt_listSelectedUID.Clear();

					UpdateBag();
				}
				else
				{
					UpdateBagBtn();
				}
			}
			else if (melt_listSelectedUID.Contains(melt_currBagUID))
			{
				melt_listSelectedUID.Remove(melt_currBagUID);

				RuneBagItem item = GetRuneBagItem(melt_currBagUID);
				if (item != null)
				{
					item.SetUsed(false);
				}

				UpdateMeltUI();

				UpdateBagBtn();
			}
		}

		/// <summary>
		/// Checks run in order: a target, target below rune_maxsmelt, at least one material, then
		/// enough gold. The first failure shows a prompt and stops. The message is given
		/// melt_listSelectedUID itself as m_materialUIDS.
		/// </summary>
		private void melt_BtnDoHandler(GameObject go)
		{
			if (melt_currUID == 0)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(
					                                                Locale.TextDef.rune_chooseRight), null, null, 0,
				                                                MsgPriority.Low, true,true);
				return;
			}

			if (RuneManager.Instance.GetRuneInfo(melt_currUID).m_level >= Database.Cfgglobalsetup.GetInt("rune_maxsmelt"))
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(Locale.TextDef.rune_lvIsMax), null, null,
				                                                0,
				                                                MsgPriority.Low, true,true);
				return;
			}

			if (melt_listSelectedUID.Count == 0)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(
					                                                Locale.TextDef.rune_chooseMelt), null, null, 0,
				                                                MsgPriority.Low, true,true);
				return;
			}

			long myGold = 0;
			if (LPersistentData.props != null)
			{
				myGold = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
			}
			if (melt_cost > myGold)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(Locale.TextDef.J_2), null,
				                                                null, 0, MsgPriority.Low, true,true);
				return;
			}

			U2GS_RuneMelt msg = new U2GS_RuneMelt();
			msg.m_targetRuneUID = melt_currUID;
			msg.m_materialUIDS = melt_listSelectedUID;

			Networker.Instance.SendMessage(msg);
			
			// The effect is placed on the first material cell, which exists whenever the send is
			// reached because the list is non-empty.
			VFXManager.Instance.PlayAt("ui/vfx_25_47", melt_listTransEatItem[0].position, LayerUtils.UITop);
		}

		/// <summary>
		/// Shows or hides a material cell. A nonzero UID is resolved through RuneManager and its
		/// config for the level, icon and quality frame.
		/// </summary>
		private void SetEatItemData(Transform trans, ulong runeUID)
		{
			if (runeUID == 0)
			{
				trans.gameObject.SetActive(false);
			}
			else
			{
				trans.gameObject.SetActive(true);

				RuneInfo ri = RuneManager.Instance.GetRuneInfo(runeUID);
				Database.Cfgrune r = Database.Cfgrune.Get((int) ri.m_runeID);
				trans.FindChild("LblLv").GetComponent<UILabel>().text = "LV." + ri.m_level;
				UIResourPath.SetAllIcon(ResourceType.Rune, trans.FindChild("SpItem").GetComponent<UISprite>(),
				                        r.Icon.ToString());
				UISprite spQuality = trans.Find("SpQuality").GetComponent<UISprite>();
				if (r.quality == 0)
				{
					spQuality.spriteName = "";
				}
				UIResourPath.SetQualityBgGrid(spQuality, r.quality);
			}
		}

		/// <summary>
		/// Outcomes in order: no focused rune does nothing; with no target, the focused rune
		/// becomes the target and the materials are cleared; a rune already listed is ignored; a
		/// maxed target shows a prompt; a rune of the same type is appended; any other rune shows a
		/// type prompt.
		/// </summary>
		private void melt_BtnFRHandler()
		{
			if (melt_currBagUID == 0)
			{
				return;
			}

			if (melt_currUID == 0)
			{
				melt_currUID = melt_currBagUID;

				melt_listSelectedUID.Clear();

				UpdateBag();

				UpdateMeltUI();

				return;
			}

			if (melt_listSelectedUID.Contains(melt_currBagUID))
			{
				return;
			}

			if (RuneManager.Instance.GetRuneInfo(melt_currUID).m_level >= Database.Cfgglobalsetup.GetInt("rune_maxsmelt"))
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(Locale.TextDef.rune_lvIsMax), null, null,
				                                                0,
				                                                MsgPriority.Low, true,true);
				return;
			}

			if (RuneManager.Instance.IsSameType(melt_currUID, melt_currBagUID))
			{
				melt_listSelectedUID.Add(melt_currBagUID);

				RuneBagItem item = GetRuneBagItem(melt_currBagUID);
				if (item != null)
				{
					item.SetUsed(true);
				}

				// Appending an eleventh material unmarks and drops the oldest, so the list stays
				// at ten and works like a rolling window.
				if (melt_listSelectedUID.Count > 10)
				{
					item = GetRuneBagItem(melt_listSelectedUID[0]);
					if (item != null)
					{
						item.SetUsed(false);
					}

					melt_listSelectedUID.RemoveAt(0);
				}

				UpdateBagBtn();

				UpdateMeltUI();
			}
			else
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(Locale.TextDef.rune_typeTips), null, null,
				                                                0,
				                                                MsgPriority.Low, true,true);
			}
		}

		#endregion

		#endregion

		#region  Bag

		/// <summary>
		/// Pool of bag cells created by InitItem, as many as the larger of the player and pet grid
		/// maximums, so either bag tab fits without creating more.
		/// </summary>
		List<RuneBagItem> listRuneBagItem = new List<RuneBagItem>();

		/// <summary>
		/// 0 player, 1 pet, 2 melt, 3 cast, matching the switches in UpdateUI, UpdateBagBtn and
		/// OnClickItem.
		/// </summary>
		internal int currMainTabIndex;

		/// <summary>
		/// Which rune list the bag shows: 0 player, 1 pet. It is passed to GetRuneInfoList and
		/// decides which grid counts apply.
		/// </summary>
		internal int currBagTabIndex;

		/// <summary>
		/// Set when InitItem has created every cell. UpdateBag skips the cell pass until then.
		/// </summary>
		bool hasInitItem;

		GameObject goBtnTJXQ;
		GameObject goBtnQBXX;
		GameObject goBtnXX;
		GameObject goBtnXQ;
		GameObject goBtnFR;
		GameObject goBtnYJFR;

		#region Open

		/// <summary>
		/// Name of the main tab that was active when SwitchToMeltOrCast ran. OnClickBackBtn
		/// reselects the toggle with this name.
		/// </summary>
		private string m_perPageName = "";

		/// <summary>
		/// Reuses an existing RunePanel scene by reactivating it and opens the prefab only when
		/// none exists, so at most one instance is created through this path.
		/// </summary>
		public static RunePanel Open()
		{
			var panel = Common.UIManager.Instance.FindUISceneByType<RunePanel>();
			if (panel == null)
			{
				panel = Common.UIManager.Instance.OpenScene<RunePanel>("UI/Panel/Rune/RunePanel", true, true);
			}
			else
			{
				panel.gameObject.SetActive(true);
			}

			return panel;
		}

		private void OnClose(GameObject go)
		{
			Common.UIManager.Instance.CloseScene(this);
		}

		#endregion

		#region UI life

		/// <summary>
		/// Order matters here. InitComponents supplies the buttons, texture and red-point objects
		/// that UpdateBagBtn and UpdateRedPoint touch, and InitPlayerComponents fills
		/// player_dictOpen before UpdatePlayerUI reads it. Bag cells are created by a coroutine
		/// over later frames, and the red-point callback registered here is removed in
		/// OnPreDestroy.
		/// </summary>
		protected override void OnUIResLoaded()
		{
			Common.UIManager.Instance.OpenCamera(Common.CameraType.UINoMove);
			
			InitComponents();

			InitPlayerComponents();
			InitPetComponents();
			InitMeltComponents();
			InitCastComponents();

			// Cells are created for the larger of the two grid maximums so switching bag tabs
			// never needs more cells.
			StartCoroutine(InitItem(Math.Max(RuneManager.Instance.playerGridMax, RuneManager.Instance.petGridMax)));

			UpdatePlayerUI();

			InitTexBg();

			UpdateRedPoint(RedPointType.RunePlayer);
			RedPointManager.Instance.AddRedPointUpdateUI(UpdateRedPoint, RedPointType.RunePlayer,
			                                             RedPointType.RunePet);
		}

		/// <summary>
		/// Releases what this panel created: the UI camera, the pet model through
		/// EntitySkinManager, and the player model through Destroy. It also unregisters the
		/// red-point callback. Each step checks for null, so it works even if a model was never
		/// built or a manager is gone.
		/// </summary>
		protected override void OnPreDestroy()
		{
			if (Common.UIManager.Instance != null)
			{
				Common.UIManager.Instance.CloseCamera(Common.CameraType.UINoMove);
			}
			
			if (pet_petSkin != null)
			{
				EntitySkinManager.Instance.UnLoad(pet_petSkin);
				pet_petSkin = null;
			}

			if (player_roleSkin != null)
			{
				player_roleSkin.Destroy();
				player_roleSkin = null;
			}

			if (RedPointManager.Instance != null)
			{
				RedPointManager.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.RunePlayer,
				                                                RedPointType.RunePet);
			}
		}

		#endregion

		#region RedPoint

		GameObject goPlayerRedPoint;

		GameObject goPetRedPoint;

		GameObject goPlayerBagRedPoint;

		GameObject goPetBagRedPoint;

		/// <summary>
		/// Ignores its argument and re-reads both states. The main-tab markers and the bag-tab
		/// markers mirror the same player and pet flags.
		/// </summary>
		private void UpdateRedPoint(RedPointType type)
		{
			goPlayerRedPoint.SetActive(RedPointManager.Instance.GetRedPointState(RedPointType.RunePlayer));
			goPetRedPoint.SetActive(RedPointManager.Instance.GetRedPointState(RedPointType.RunePet));

			goPlayerBagRedPoint.SetActive(RedPointManager.Instance.GetRedPointState(RedPointType.RunePlayer));
			goPetBagRedPoint.SetActive(RedPointManager.Instance.GetRedPointState(RedPointType.RunePet));
		}

		#endregion

		#region Init UI

		/// <summary>
		/// Wires the shared chrome. All four main tabs report through OnMainTabChange and both bag
		/// tabs through OnBagTabChange, which tell them apart by UIToggle.current.name. The names
		/// looked up here must match the cases in those handlers.
		/// </summary>
		private void InitComponents()
		{
			goBtnTJXQ = rootTransform.Find("BgBag/BtnTJXQ").gameObject;
			goBtnQBXX = rootTransform.Find("BgBag/BtnQBXX").gameObject;
			goBtnXX = rootTransform.Find("BgBag/BtnXX").gameObject;
			goBtnXQ = rootTransform.Find("BgBag/BtnXQ").gameObject;
			goBtnFR = rootTransform.Find("BgBag/BtnFR").gameObject;
			goBtnYJFR = rootTransform.Find("BgBag/BtnYJFR").gameObject;

			lblInfo = rootTransform.Find("BgBag/InfoBg/Label").GetComponent<UILabel>();

			textureBg = rootTransform.FindChild("Bg/TexBg").GetComponent<UITexture>();

			goPlayerRedPoint = rootTransform.Find("Tab/Player/SpRP").gameObject;
			goPetRedPoint = rootTransform.Find("Tab/Pet/SpRP").gameObject;

			goPlayerBagRedPoint = rootTransform.Find("BgBag/TabPlayer/SpRP").gameObject;
			goPetBagRedPoint = rootTransform.Find("BgBag/TabPet/SpRP").gameObject;

			UIEventListener.Get(rootTransform.Find("BtnClose").gameObject).onClick += OnClose;

			UIEventListener.Get(goBtnTJXQ).onClick += BtnTJXQHandler;
			UIEventListener.Get(goBtnQBXX).onClick += BtnQBXXHandler;
			UIEventListener.Get(goBtnXX).onClick += BtnXXHandler;
			UIEventListener.Get(goBtnXQ).onClick += BtnXQHandler;
			UIEventListener.Get(goBtnFR).onClick += BtnFRHandler;
			UIEventListener.Get(goBtnYJFR).onClick += BtnYJFRHandler;

			rootTransform.Find("Tab/Player").GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnMainTabChange));
			rootTransform.Find("Tab/Pet").GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnMainTabChange));
			rootTransform.Find("Tab/Melt").GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnMainTabChange));
			rootTransform.Find("Tab/Cast").GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnMainTabChange));

			rootTransform.Find("BgBag/TabPlayer").GetComponent<UIToggle>().onChange.Add(
				new EventDelegate(OnBagTabChange));
			rootTransform.Find("BgBag/TabPet").GetComponent<UIToggle>().onChange.Add(
				new EventDelegate(OnBagTabChange));

			rootTransform.Find("Tab/Player/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.role);
			rootTransform.Find("Tab/Pet/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.goods_mount);
			rootTransform.Find("Tab/Melt/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.melt);
			rootTransform.Find("Tab/Cast/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.cast);

			rootTransform.Find("BgBag/TabPlayer/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.role_rune);
			rootTransform.Find("BgBag/TabPet/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.pet_rune);

			rootTransform.Find("BgBag/BtnTJXQ/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.recommend_fill);
			rootTransform.Find("BgBag/BtnQBXX/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.disboard_all);
			rootTransform.Find("BgBag/BtnXX/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.fashion_down);
			rootTransform.Find("BgBag/BtnXQ/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.diamond_inlay);
			rootTransform.Find("BgBag/BtnFR/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.put);
			rootTransform.Find("BgBag/BtnYJFR/Label").GetComponent<UILabel>().text =
				TextManager.GetText_S(TextDef.quick_put);
		}

		/// <summary>
		/// Coroutine that fills the bag grid. Each cell comes from a fresh synchronous load of the
		/// RuneItem prefab and sits in a four-column grid with 90-unit spacing. Example: cell 5 is
		/// column 1, row 1 at (-44, 20). Only after the loop does hasInitItem open UpdateBag.
		/// </summary>
		IEnumerator InitItem(int count)
		{
			Transform transParent = rootTransform.Find("BgBag/Grid");
			for (int i = 0; i < count; i++)
			{
				UnityEngine.Object obj = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Rune/RuneItem");
				GameObject itemObj = (GameObject) GameObject.Instantiate(obj);
				listRuneBagItem.Add(itemObj.AddComponent<RuneBagItem>());
				itemObj.transform.parent = transParent;
				itemObj.transform.localScale = Vector3.one;

				itemObj.transform.localPosition = new Vector3(i%4*90 - 134, -i/4*90 + 110, 0);

				UIEventListener _l = UIEventListener.Get(itemObj);
				_l.onClick += OnClickItem;
				// The stored index is not read back; OnClickItem gets its data from the cell's
				// RuneBagItem instead.
				_l.parameter = i;

				listRuneBagItem[i].Clear();

				if (i%4 == 0)
				{
					//每帧创建4个
					yield return new WaitForEndOfFrame();
				}
			}

			hasInitItem = true;

			UpdateBag();
		}

		/// <summary>
		/// Buttons are refreshed before the hasInitItem gate so they stay correct while cells are
		/// still loading. Each cell is then hidden past the grid maximum, shown closed past the
		/// open count, empty past the rune count, or filled. Example: max 40, open 24 and 10 runes
		/// give 10 filled, 14 empty, 16 closed and the rest hidden.
		/// </summary>
		private void UpdateBag()
		{
			UpdateBagBtn();

			if (!hasInitItem)
			{
				return;
			}

			int currCount = currBagTabIndex == 0
				                ? RuneManager.Instance.playerGridCurr
				                : RuneManager.Instance.petGridCurr;
			int maxCount = (currBagTabIndex == 0
				                ? RuneManager.Instance.playerGridMax
				                : RuneManager.Instance.petGridMax);

			List<RuneInfo> listRuneInfo = RuneManager.Instance.GetRuneInfoList(currBagTabIndex);

			int itemCount = listRuneBagItem.Count;
			for (int i = 0; i < itemCount; ++i)
			{
				if (i >= maxCount)
				{
					listRuneBagItem[i].gameObject.SetActive(false);
					continue;
				}

				listRuneBagItem[i].gameObject.SetActive(true);
				if (i >= currCount)
				{
					listRuneBagItem[i].SetClosed(true);
				}
				else if (i >= listRuneInfo.Count)
				{
					listRuneBagItem[i].Clear();
				}
				else
				{
					listRuneBagItem[i].SetData(listRuneInfo[i], this);
				}
			}
		}

		/// <summary>
		/// Chooses which action buttons show for the current tab and selection, and returns the
		/// code that OnClickItem passes to RuneTipsShow. The code is 2 when the selected rune sits
		/// on the current target, 1 when it is unequipped and of the tab's Type (0 player, 1 pet),
		/// and 0 otherwise. The cast tab gets no buttons.
		/// </summary>
		int UpdateBagBtn()
		{
			int retValue = 0;
			bool showTJXQ = false;
			bool showQBXX = false;
			bool showXQ = false;
			bool showXX = false;
			bool showFR = false;
			bool showYJFR = false;
			switch (currMainTabIndex)
			{
				case 0: //玩家
				{
					showTJXQ = true;
					showQBXX = true;
					// Slot buttons depend on a selection only when the bag shows the same side as
					// the main tab. A player tab over the pet bag gets neither.
					if (currBagTabIndex == 0)
					{
						RuneInfo r = RuneManager.Instance.GetRuneInfo(player_currSelectedRuneUID);
						if (r != null)
						{
							if (r.m_pos != 0)
							{
								showXX = true;
								retValue = 2;
							}
							else
							{
								if (Database.Cfgrune.Get((int) r.m_runeID).Type == 0)
								{
									showXQ = true;
									retValue = 1;
								}
							}
						}
					}
				}
					break;

				case 1: //宠物
				{
					showTJXQ = true;
					showQBXX = true;
					if (currBagTabIndex == 1)
					{
						RuneInfo r = RuneManager.Instance.GetRuneInfo(pet_currSelectedRuneUID);
						if (r != null)
						{
							if (r.m_pos == pet_currSelectedPetId)
							{
								showXX = true;
								retValue = 2;
							}
							else
							{
								if (r.m_pos == 0 && Database.Cfgrune.Get((int) r.m_runeID).Type == 1)
								{
									showXQ = true;
									retValue = 1;
								}
							}
						}
					}
				}
					break;

				case 2: //融合
				{
					// The button here appears only while a target is set and fewer than ten
					// materials are listed.
					if (melt_currUID != 0)
					{
						if (melt_listSelectedUID.Count < 10)
						{
							showYJFR = true;
						}
					}
				}
					break;
			}

			goBtnTJXQ.SetActive(showTJXQ);
			goBtnQBXX.SetActive(showQBXX);
			goBtnXQ.SetActive(showXQ);
			goBtnXX.SetActive(showXX);
			goBtnFR.SetActive(showFR);
			goBtnYJFR.SetActive(showYJFR);

			// The background texture shows only on the player and pet tabs.
			textureBg.gameObject.SetActive(currMainTabIndex == 0 || currMainTabIndex == 1);

			return retValue;
		}
		#endregion

		#region UI Action

		/// <summary>
		/// Redraws whichever tab is active, then the bag and buttons. The other tabs are not
		/// refreshed.
		/// </summary>
		public void UpdateUI()
		{
			switch (currMainTabIndex)
			{
				case 0:
					UpdatePlayerUI();
					break;
				case 1:
					UpdatePetRuneUI();
					break;
				case 2:
					UpdateMeltUI();
					break;
				case 3:
					UpdateCastUI();
					break;
			}

			UpdateBag();
		}

		/// <summary>
		/// Cells with runeUID 0 ignore clicks. On player and pet tabs a click selects the rune. On
		/// melt, clicking a listed material removes it and clicking any rune other than the target
		/// adds it, making it the target if none is set. On cast, clicking the second-slot rune
		/// removes it and clicking any rune other than the first-slot rune places it in the active
		/// slot.
		/// </summary>
		void OnClickItem(GameObject go)
		{
			RuneBagItem item = go.GetComponent<RuneBagItem>();
			if (item.runeUID == 0)
			{
				return;
			}

			// The info line is written before the tab logic, so it shows the clicked rune even
			// when the click only toggles a slot.
			ShowRuneInfo(item.runeUID);

			bool useTips = true;

			switch (currMainTabIndex)
			{
				case 0: //玩家
				{
					if (player_currSelectedRuneUID != item.runeUID)
					{
						player_currSelectedRuneUID = item.runeUID;

						UpdatePlayerUI();
					}
				}
					break;

				case 1: //宠物
				{
					if (pet_currSelectedRuneUID != item.runeUID)
					{
						pet_currSelectedRuneUID = item.runeUID;

						UpdatePetRuneUI();
					}
				}
					break;

				case 2:
				{
					if (melt_currBagUID != item.runeUID)
					{
						melt_currBagUID = item.runeUID;
					}
					if (melt_listSelectedUID.Contains(melt_currBagUID))
					{
						melt_UnloadRune();
					}
					else if (melt_currUID != melt_currBagUID)
					{
						BtnFRHandler(null);
					}

					// Melt and cast clicks act on the rune right away, so the tip is opened with
					// useTips false.
					useTips = false;
				}
					break;

				case 3:
				{
					if (cast_currSelectedRuneUID != item.runeUID)
					{
						cast_currSelectedRuneUID = item.runeUID;
					}
					if (cast_currSelectedRuneUID == cast_currSelectedRuneUID2)
					{
						cast_UnloadRune();
					}
					else if (cast_currSelectedRuneUID != cast_currSelectedRuneUID1)
					{
						BtnFRHandler(null);
					}

					useTips = false;
				}
					break;
			}

			// UpdateBagBtn runs as an argument after the selection has changed, so the code passed
			// to the tip matches the new selection.
			Singleton<BaseTips>.Instance.RuneTipsShow(go, RuneManager.Instance.GetRuneInfo(item.runeUID), true, useTips,
			                                          UpdateBagBtn());

			UpdateBag();
		}

		/// <summary>
		/// Asks RuneManager.GetTJXQ for a rune list for the current target (1 for the player, the
		/// selected pet id for pets) and sends all of it in one RuneEmbedOn. An empty list only
		/// shows a prompt. EmbedOffBeforeOn is called on the target and UIDs before the send.
		/// </summary>
		private void BtnTJXQHandler(GameObject go)
		{
			List<RuneInfo> ris = null;
			switch (currMainTabIndex)
			{
				case 0:
					ris = RuneManager.Instance.GetTJXQ(1);
					break;
				case 1:
					ris = RuneManager.Instance.GetTJXQ(pet_currSelectedPetId);
					break;
			}

			if (ris.Count == 0)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(
					                                                Locale.TextDef.rune_noRecommend), null, null, 0,
				                                                MsgPriority.Low, true,true);
				return;
			}

			List<ulong> uids = new List<ulong>();
			for (int i = 0; i < ris.Count; i++)
			{
				uids.Add(ris[i].m_runeUID);
			}

			RuneEmbedOn msg = new RuneEmbedOn();
			msg.m_runeUIDs = new List<ulong>();
			msg.m_runeUIDs = uids;
			msg.m_targetID = (currMainTabIndex == 0) ? 1 : (uint) pet_currSelectedPetId;
			RuneManager.Instance.EmbedOffBeforeOn(msg.m_targetID, msg.m_runeUIDs);

			Networker.Instance.SendMessage(msg);
		}

		/// <summary>
		/// Collects every rune UID on the current target (1 for the player, the selected pet id for
		/// pets) and sends them in one U2GS_RuneEmbedOff. An empty or null list sends nothing.
		/// </summary>
		private void BtnQBXXHandler(GameObject go)
		{
			List<ulong> ris = null;
			switch (currMainTabIndex)
			{
				case 0:
					ris = RuneManager.Instance.GetRuneUIDs(1);
					break;
				case 1:
					ris = RuneManager.Instance.GetRuneUIDs((uint) pet_currSelectedPetId);
					break;
			}

			if (ris != null && ris.Count > 0)
			{
				U2GS_RuneEmbedOff msg = new U2GS_RuneEmbedOff();
				msg.m_runeUIDs = ris;
				Networker.Instance.SendMessage(msg);
			}
		}

		/// <summary>
		/// On player and pet tabs it sends an unequip message only when the selected rune's m_pos
		/// equals the target id (1 for the player, the pet id for pets). On melt and cast it only
		/// clears local selections through the tab's unload method and sends nothing.
		/// </summary>
		public void BtnXXHandler(GameObject go)
		{
			switch (currMainTabIndex)
			{
				case 0:
				{
					if (player_currSelectedRuneUID != 0)
					{
						if (RuneManager.Instance.GetRuneInfo(player_currSelectedRuneUID).m_pos == 1)
						{
							U2GS_RuneEmbedOff msg = new U2GS_RuneEmbedOff();
							msg.m_runeUIDs = new List<ulong>();
							msg.m_runeUIDs.Add(player_currSelectedRuneUID);
							Networker.Instance.SendMessage(msg);
						}
					}
				}
					break;

				case 1:
				{
					if (pet_currSelectedPetId != 0 && pet_currSelectedRuneUID != 0)
					{
						if (RuneManager.Instance.GetRuneInfo(pet_currSelectedRuneUID).m_pos == pet_currSelectedPetId)
						{
							U2GS_RuneEmbedOff msg = new U2GS_RuneEmbedOff();
							msg.m_runeUIDs = new List<ulong>();
							msg.m_runeUIDs.Add(pet_currSelectedRuneUID);
							Networker.Instance.SendMessage(msg);
						}
					}
				}
					break;

				case 2:
					melt_UnloadRune();
					break;

				case 3:
					cast_UnloadRune();
					break;
			}
		}

		/// <summary>
		/// Sends an equip message for the single selected rune to the player (target 1) or the
		/// selected pet. It returns early when no rune or pet is chosen. EmbedOffBeforeOn is called
		/// before the send, as in BtnTJXQHandler.
		/// </summary>
		public void BtnXQHandler(GameObject go)
		{
			switch (currMainTabIndex)
			{
				case 0:
				{
					if (player_currSelectedRuneUID == 0)
					{
						return;
					}

					RuneEmbedOn msg = new RuneEmbedOn();
					msg.m_runeUIDs = new List<ulong>();
					msg.m_runeUIDs.Add(player_currSelectedRuneUID);
					msg.m_targetID = 1;
					RuneManager.Instance.EmbedOffBeforeOn(msg.m_targetID, msg.m_runeUIDs);
					Networker.Instance.SendMessage(msg);
				}
					break;

				case 1:
				{
					if (pet_currSelectedPetId == 0 || pet_currSelectedRuneUID == 0)
					{
						return;
					}

					RuneEmbedOn msg = new RuneEmbedOn();
					msg.m_runeUIDs = new List<ulong>();
					msg.m_runeUIDs.Add(pet_currSelectedRuneUID);
					msg.m_targetID = (uint) pet_currSelectedPetId;
					RuneManager.Instance.EmbedOffBeforeOn(msg.m_targetID, msg.m_runeUIDs);

					Networker.Instance.SendMessage(msg);
				}
					break;
			}
		}

		/// <summary>
		/// Places the current bag pick on the melt or cast page; other tabs do nothing. For cast,
		/// the rune must have random properties. Placing it in the first slot resets the checkbox
		/// to 0 and empties the second slot if it holds the same rune or one of another type.
		/// Placing it in the second slot is refused when its type differs from the first slot's
		/// rune.
		/// </summary>
		private void BtnFRHandler(GameObject go)
		{
			switch (currMainTabIndex)
			{
				case 2: //融合
				{
					melt_BtnFRHandler();
				}
					break;

				case 3: //铸造
				{
					RuneInfo ri = RuneManager.Instance.GetRuneInfo(cast_currSelectedRuneUID);
					if (ri == null || ri.m_randProps == null)
					{
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
						                                                Locale.TextManager.GetText_S(
							                                                Locale.TextDef.rune_noRandProp), null, null, 0,
						                                                MsgPriority.Low, true,true);
						return;
					}

					if (cast_currSelectedPos == 0)
					{
						if (cast_currSelectedRuneUID1 != cast_currSelectedRuneUID)
						{
							cast_currCBIndex = 0;

							cast_currSelectedRuneUID1 = cast_currSelectedRuneUID;
							if (cast_currSelectedRuneUID1 == cast_currSelectedRuneUID2)
							{
								cast_currSelectedRuneUID2 = 0;
							}

							if (cast_currSelectedRuneUID1 != 0 && cast_currSelectedRuneUID2 != 0 &&
							    !RuneManager.Instance.IsSameType(cast_currSelectedRuneUID1, cast_currSelectedRuneUID2))
							{
								cast_currSelectedRuneUID2 = 0;
							}

							UpdateCastUI();

							UpdateBag();
						}
					}
					else
					{
						if (cast_currSelectedRuneUID2 != cast_currSelectedRuneUID)
						{
							if (cast_currSelectedRuneUID1 != 0 &&
							    !RuneManager.Instance.IsSameType(cast_currSelectedRuneUID1, cast_currSelectedRuneUID))
							{
								Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
								                                                Locale.TextManager.GetText_S(
									                                                Locale.TextDef.rune_typeTips), null,
								                                                null, 0, MsgPriority.Low, true,true);
								return;
							}

							cast_currSelectedRuneUID2 = cast_currSelectedRuneUID;
							// One rune cannot fill both slots. Example: first slot A, second slot
							// B, then A placed second leaves second A and first empty.
							if (cast_currSelectedRuneUID1 == cast_currSelectedRuneUID2)
							{
								cast_currSelectedRuneUID1 = 0;
							}
							UpdateCastUI();

							UpdateBag();
						}
					}

					break;
				}
			}
		}

		/// <summary>
		/// Replaces the material list with the runes returned by GetRuneByMaxQualityAndPos for the
		/// target's Type, passing the target UID along. An empty result shows a prompt and keeps
		/// the old list. The target is read without a check; UpdateBagBtn shows this button only
		/// while melt_currUID is set.
		/// </summary>
		private void BtnYJFRHandler(GameObject go)
		{
			RuneInfo ri = RuneManager.Instance.GetRuneInfo(melt_currUID);
			Database.Cfgrune r = Database.Cfgrune.Get((int) ri.m_runeID);

			List<RuneInfo> listRune =
				RuneManager.Instance.GetRuneByMaxQualityAndPos(2, 0, r.Type, 10, melt_currUID);
			if (listRune.Count == 0)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(Locale.TextDef.rune_noRune), null,
				                                                null, 0, MsgPriority.Low, true,true);
				return;
			}

			melt_listSelectedUID.Clear();
			for (int i = 0; i < listRune.Count; ++i)
			{
				melt_listSelectedUID.Add(listRune[i].m_runeUID);
			}

			UpdateBag();

			UpdateMeltUI();

			if (melt_listSelectedUID.Count > 0)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
				                                                Locale.TextManager.GetText_S(Locale.TextDef.rune_putOk), null,
				                                                null, 0, MsgPriority.Low, true,true);
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Linear search over the bag cells. Zero returns null at once, so empty cells, whose
		/// runeUID is 0, are never returned.
		/// </summary>
		RuneBagItem GetRuneBagItem(ulong runeUID)
		{
			if (runeUID == 0)
			{
				return null;
			}

			for (int i = 0; i < listRuneBagItem.Count; ++i)
			{
				if (listRuneBagItem[i].runeUID == runeUID)
				{
					return listRuneBagItem[i];
				}
			}

			return null;
		}

		#endregion
		
		/// <summary>
		/// Toggles report both turning off and turning on. The early return lets only the newly
		/// selected tab run. Every switch first resets the pet page to bag view, then sets the bag
		/// tab and clears that tab's selection before redrawing. The final UpdateBag uses the new
		/// currMainTabIndex for the buttons.
		/// </summary>
		void OnMainTabChange()
		{
			if (!UIToggle.current.value)
			{
				return;
			}

			GameObject goBag = rootTransform.Find("BgBag").gameObject;
			goBag.SetActive(true);
			rootTransform.Find("Pages/Pet/SpGridBg").gameObject.SetActive(false);
			rootTransform.Find("Pages/Pet/Grid").gameObject.SetActive(false);
			goBtnQHQC.SetActive(true);
			goBtnFH.SetActive(false);

			lblInfo.text = "";

			switch (UIToggle.current.name)
			{
				case "Player": //人物
				{
					currBagTabIndex = 0;

					goBag.transform.Find("TabPlayer").GetComponent<UIToggle>().SetValue(true);

					player_currSelectedRuneUID = 0;
					UpdatePlayerUI();

					// UpdatePlayerUI does not read currMainTabIndex, so setting it afterwards does
					// not change what is drawn.
					currMainTabIndex = 0;
				}
					break;

				case "Pet":
				{
					currBagTabIndex = 1;

					goBag.transform.Find("TabPet").GetComponent<UIToggle>().SetValue(true);

					pet_currSelectedRuneUID = 0;

					currMainTabIndex = 1;

					UpdatePetUI();
					UpdatePetRuneUI();
				}
					break;

				case "Melt": //融合
				{
					ClearMeltUIData();
					UpdateMeltUI();
					currMainTabIndex = 2;
				}
					break;

				case "Cast": //铸造
				{
					ClearCastUIData();
					UpdateCastUI();
					currMainTabIndex = 3;
				}
					break;
			}

			UpdateBag();
		}

		/// <summary>
		/// Switches the bag between player and pet runes without touching the main tab or its
		/// selection, then redraws the cells and buttons.
		/// </summary>
		void OnBagTabChange()
		{
			if (!UIToggle.current.value)
			{
				return;
			}

			switch (UIToggle.current.name)
			{
				case "TabPlayer":
				{
					currBagTabIndex = 0;
				}
					break;

				case "TabPet":
				{
					currBagTabIndex = 1;
				}
					break;
			}
			UpdateBag();
		}
		/// <summary>
		/// Writes the info line as "LV.level  [color]name[-]  label:power". For an unequipped rune
		/// on the player or pet tab, it appends the power difference against the rune of the same
		/// Subtype already on that target, green with "+" if higher and red if lower. Example: 500
		/// against an equipped 420 appends "(+80)". Without an equipped match, or with equal power,
		/// nothing is appended.
		/// </summary>
		void ShowRuneInfo(ulong uid)
		{
			RuneInfo ri = RuneManager.Instance.GetRuneInfo(uid);
			Database.Cfgrune r = Database.Cfgrune.Get((int) ri.m_runeID);
			int power = RuneManager.Instance.GetRuneInfoPower(ri);

			string strInfo = string.Format("LV.{0}  [{1}]{2}[-]  {3}:{4}", ri.m_level,
			                               GoodsValue.GetRGBColor(r.quality), r.Name,
			                               TextManager.GetText_S(TextDef.common_FightingForce), power);
			if (ri.m_pos == 0)
			{
				//查看是否比当前的增加
				if (currMainTabIndex == 0 || currMainTabIndex == 1)
				{
					RuneInfo r2;
					if (currMainTabIndex == 0)
					{
						r2 = RuneManager.Instance.GetRuneInfo(1, r.Subtype);
					}
					else
					{
						r2 = RuneManager.Instance.GetRuneInfo((uint) pet_currSelectedPetId, r.Subtype);
					}

					int add = r2 == null ? 0 : power - RuneManager.Instance.GetRuneInfoPower(r2);
					if (add != 0)
					{
						strInfo = string.Format("{0}([{1}]{2}[-])", strInfo, NGUIText.EncodeColor(add > 0
							                         ? Color.green
							                         : Color.red), add > 0 ? "+" + add : add.ToString());
					}
				}
			}

			lblInfo.text = strInfo;
		}
		
		#endregion

		#region 主页签 外层标签

		UILabel lblInfo;

		UITexture textureBg;

		/// <summary>
		/// Writes one attribute row; the transform must have LblDesc and LblValue children.
		/// </summary>
		void SetAtt(Transform trans, string desc, string value)
		{
			trans.FindChild("LblDesc").GetComponent<UILabel>().text = desc;
			trans.FindChild("LblValue").GetComponent<UILabel>().text = value;
		}

		#endregion

		#region 主页签 从角色或宠物跳转融合和铸造

		/// <summary>
		/// Opens the Melt or Cast tab with a rune preset. It first stores the active tab's name so
		/// OnClickBackBtn can return to it. The UIDs are assigned after the tab switch, so they sit
		/// on top of whatever state the switch leaves. For cast, the rune becomes the first slot
		/// and the second slot becomes active, ready for a material pick.
		/// </summary>
		public void SwitchToMeltOrCast(int index, ulong runeUID)
		{
			m_perPageName = UIToggle.GetActiveToggle(rootTransform.Find("Tab/Player").GetComponent<UIToggle>().group)
				.transform.gameObject.name;
			switch (index)
			{
				case 2: //融合
				{
					rootTransform.Find("Tab/Melt").GetComponent<UIToggle>().SetValue(true);
					melt_currBagUID = melt_currUID = runeUID;
					UpdateMeltUI();
					UpdateBag();
				}
					break;

				case 3: //铸造
				{
					rootTransform.Find("Tab/Cast").GetComponent<UIToggle>().SetValue(true);
					cast_currSelectedRuneUID = cast_currSelectedRuneUID1 = runeUID;
					cast_currSelectedPos = 1;
					UpdateCastUI();
					UpdateBag();
				}
					break;
			}
		}

		/// <summary>
		/// Reselects the tab stored by SwitchToMeltOrCast, then redraws the cast page and the bag.
		/// </summary>
		void OnClickBackBtn(GameObject go)
		{
			rootTransform.Find("Tab/" + m_perPageName).GetComponent<UIToggle>().SetValue(true);
			UpdateCastUI();
			UpdateBag();
		}

		#endregion

		#region 两个标签共用的元素

		/// <summary>
		/// Loads the background texture asynchronously. The callback holds the panel through a
		/// local, and Unity's null check on it is false once the panel is destroyed. A live panel
		/// takes the texture and records it in m_dynaUsedTextures; otherwise the texture is
		/// unloaded at once. Clearing the local afterwards lets the closure drop the reference.
		/// </summary>
		void InitTexBg()
		{
			RunePanel self = this;
			TextureLoader.AsyncLoadTexture("Textures/UI/BG_Rune", delegate(UnityEngine.Object retObject)
				{
					Texture2D tex = retObject as Texture2D;
					if (self != null)
					{
						if (self.textureBg != null)
						{
							self.textureBg.mainTexture = tex;
						}
						m_dynaUsedTextures.Add(tex);
					}
					else
					{
						TextureLoader.UnloadTexture(ref tex);
					}

					self = null;
				});
		}
		
		#endregion

		#region 宠物符文界面

		Transform pet_transPetSkinRoot;

		/// <summary>
		/// Model of the selected pet, built in UpdatePetSkin and released there on change and in
		/// OnPreDestroy.
		/// </summary>
		EntitySkin pet_petSkin;

		/// <summary>
		/// Selected pet id; 0 means none, and UpdatePetUI then selects the first eligible pet. It
		/// is also the target id in pet equip and unequip messages.
		/// </summary>
		internal ushort pet_currSelectedPetId;

		internal ulong pet_currSelectedRuneUID;

		/// <summary>
		/// Id of the pet whose model is loaded. UpdatePetSkin rebuilds only when this differs from
		/// the selection.
		/// </summary>
		ushort pet_lastPetSkinId;

		GameObject pet_goPetItemPrefab;

		/// <summary>
		/// Pet slot index mapped to the player level that unlocks it, read from rune_openlv_mount.
		/// </summary>
		Dictionary<int, int> pet_dictOpen;

		GameObject pet_goNoRuneTips;

		#region Init UI

		/// <summary>
		/// These two buttons swap the pet page between the bag and the pet selection grid; exactly
		/// one shows at a time.
		/// </summary>
		GameObject goBtnQHQC;
		GameObject goBtnFH;

		List<Transform> pet_listTransAtt = new List<Transform>();
		List<Transform> pet_listTransLeftRuneItem = new List<Transform>();

		/// <summary>
		/// Wires five pet rune slots with their index as listener.parameter, hides the single
		/// attribute row template that UpdatePetRuneUI clones, and loads the unlock table.
		/// </summary>
		void InitPetComponents()
		{
			goBtnQHQC = rootTransform.Find("Pages/Pet/BtnQHQC").gameObject;
			goBtnQHQC.SetActive(true);
			goBtnFH = rootTransform.Find("Pages/Pet/BtnFH").gameObject;
			goBtnFH.SetActive(false);

			UIEventListener.Get(goBtnQHQC).onClick += BtnQHQCHandler;
			UIEventListener.Get(goBtnFH).onClick += BtnFHHandler;

			pet_goNoRuneTips = rootTransform.FindChild("Pages/Pet/LblNoRuneTips").gameObject;

			pet_goPetItemPrefab = rootTransform.FindChild("Pages/Pet/Grid/PetItem").gameObject;

			pet_transPetSkinRoot = rootTransform.FindChild("Pages/Pet/PetSkinRoot/Role");

			UIEventListener.Get(rootTransform.Find("Pages/Pet/PetSkinRoot/Drag").gameObject).onDrag = OnDragPetWhirl;

			for (int i = 0; i < 5; ++i)
			{
				pet_listTransLeftRuneItem.Add(rootTransform.FindChild("Pages/Pet/LeftRuneItem" + i));

				UIEventListener listener = UIEventListener.Get(pet_listTransLeftRuneItem[i].gameObject);
				listener.onClick += OnClickPetRuneItem;
				listener.parameter = i;
			}

			pet_listTransAtt.Add(rootTransform.FindChild("Pages/Pet/SpAtt/Grid/AttItem"));
			pet_listTransAtt[0].gameObject.SetActive(false);

			InitPetDictOpen();
		}

		/// <summary>
		/// Built once. Rows shorter than two values are skipped; the first value is the slot index
		/// and the second the required level. A repeated slot index would make Dictionary.Add
		/// throw. UpdatePetRuneUI reads keys 0 to 4, so each must be present.
		/// </summary>
		void InitPetDictOpen()
		{
			if (pet_dictOpen != null)
			{
				return;
			}

			pet_dictOpen = new Dictionary<int, int>();

			int[][] arr = Database.Cfgglobalsetup.GetIntArray_2d("rune_openlv_mount");
			if (arr != null)
			{
				for (int i = 0, imax = arr.Length; i < imax; ++i)
				{
					if (arr[i].Length >= 2)
					{
						int[] tmp = arr[i];
						pet_dictOpen.Add(tmp[0], tmp[1]);
					}
				}
			}
		}

		/// <summary>
		/// Unity calls this when the panel is re-enabled, for example when Open reactivates it. It
		/// restarts the pet model's looping idle clip.
		/// </summary>
		void OnEnable()
		{
			if (pet_petSkin != null)
			{
				if (pet_petSkin.root != null)
				{
					Animation anim = pet_petSkin.root.GetComponent<Animation>();
					if (anim != null)
					{
						anim.wrapMode = WrapMode.Loop;
						anim.Play("idle");
						anim.cullingType = AnimationCullingType.BasedOnRenderers;
					}
				}
			}
		}

		void OnDragPetWhirl(GameObject go, Vector2 delta)
		{
			if (pet_petSkin != null)
			{
				if (pet_petSkin.root != null)
				{
					// Horizontal drag spins the model around its Y axis by the drag's x delta in
					// degrees, reversed in sign.
					pet_petSkin.root.transform.Rotate(0, -delta.x, 0);
				}
			}
		}

		/// <summary>
		/// Looks up the rune in the clicked slot of the selected pet; an empty slot does nothing. A
		/// new rune unselects the old bag cell, becomes the selection and refreshes the buttons,
		/// the page and the info line. The tip then gets code 1 for an unequipped Type 1 rune and 2
		/// otherwise.
		/// </summary>
		void OnClickPetRuneItem(GameObject go)
		{
			UIEventListener listener = UIEventListener.Get(go);
			RuneInfo r = RuneManager.Instance.GetRuneInfo((uint) pet_currSelectedPetId, (int)listener.parameter);
			if (r == null)
			{
				return;
			}
			if (r != null && r.m_runeUID != pet_currSelectedRuneUID)
			{
				RuneBagItem item = GetRuneBagItem(pet_currSelectedRuneUID);
				if (item != null)
				{
					item.SetSelected(false);
				}

				pet_currSelectedRuneUID = r.m_runeUID;

				UpdateBagBtn();

				UpdatePetRuneUI();

				ShowRuneInfo(pet_currSelectedRuneUID);
			}

			bool used = false;
			if (r.m_pos == 0 && Database.Cfgrune.Get((int) r.m_runeID).Type == 1)
			{
				used = true;
			}

			Singleton<BaseTips>.Instance.RuneTipsShow(go, r, true, true, used ? 1 : 2);
		}

		#endregion

		#region Method

		/// <summary>
		/// Rebuilds the pet selection grid. Only pets with IsLight set and IsSpecial clear get a
		/// cell, in sorted order. Missing cells are cloned from the template in four columns 90
		/// apart. Example: cell 6 goes to (45, 115). Extra cells are hidden. onClick is assigned,
		/// not added, so repeated redraws do not stack handlers.
		/// </summary>
		void UpdatePetUI()
		{
			List<MAPNode> list = new List<MAPNode>();
			list.AddRange(MAndPManager.Instance.MAPetList);
			// Pets in battle sort first. Within each group they sort by BattleValue, highest
			// first.
			list.Sort((x, y) => { return (x.Status >= TState.BattleIn) != (y.Status >= TState.BattleIn) ? (x.Status >= TState.BattleIn ? -1 : 1) : y.BattleValue - x.BattleValue; });

			int petCount = 0;
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].IsLight && !list[i].IsSpecial)
				{
					++petCount;
				}
			}

			Transform trans = rootTransform.FindChild("Pages/Pet/Grid");
			if (trans.childCount < petCount)
			{
				for (int i = trans.childCount; i < petCount; ++i)
				{
					GameObject go = (GameObject) GameObject.Instantiate(pet_goPetItemPrefab);
					go.transform.parent = trans;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = new Vector3((i % 4) * 90 - 135, -(i / 4) * 90 + 205);
				}
			}

			int petIndex = 0;
			for (int i = 0; i < trans.childCount; ++i)
			{
				Transform item = trans.GetChild(i);
				if (i >= petCount)
				{
					item.gameObject.SetActive(false);
					continue;
				}

				while (petIndex < list.Count && (!list[petIndex].IsLight || list[petIndex].IsSpecial)) ++petIndex;

				if (petIndex >= list.Count || !list[petIndex].IsLight || list[petIndex].IsSpecial)
				{
					break;
				}

				if (pet_currSelectedPetId == 0)
				{
					pet_currSelectedPetId = list[petIndex].ID;
				}

				item.gameObject.SetActive(true);

				UISprite spIcon = item.FindChild("SpIcon").GetComponent<UISprite>();
				UIResourPath.SetAllIcon(ResourceType.Item, spIcon, list[petIndex].Icon.ToString());
				UISprite spQuality = item.GetComponent<UISprite>();
				UIResourPath.SetQualityBgGrid(spQuality, list[petIndex].Quality);
				if (list[petIndex].Quality >= 1)
				{
					UIResourPath.SetQualityBgGrid(spQuality, list[petIndex].Quality);
				}
				else
				{
					spQuality.spriteName = "Grid";
				}
				item.FindChild("SpSelected").gameObject.SetActive(list[petIndex].ID == pet_currSelectedPetId);

				UIEventListener listener = UIEventListener.Get(item.gameObject);
				listener.parameter = list[petIndex].ID;
				listener.onClick = OnClickPetItem;

				++petIndex;
			}
		}

		/// <summary>
		/// Redraws the five pet slots and the attribute totals. listProp sums every rune on the
		/// pet. When the selection is an unequipped Type 1 rune, listAdditional starts with that
		/// rune's properties and adds each equipped rune's except one sharing its Subtype, giving
		/// the totals after a swap. Example: selected subtype 3 over equipped subtypes 1 and 3
		/// counts the selection plus subtype 1.
		/// </summary>
		void UpdatePetRuneUI()
		{
			List<RuneBaseProp> listProp = new List<RuneBaseProp>();

			List<RuneBaseProp> listAdditional = null;
			bool ac = false;
			RuneInfo ri = RuneManager.Instance.GetRuneInfo(pet_currSelectedRuneUID);
			Database.Cfgrune r = null;
			if (ri != null && ri.m_pos == 0)
			{
				r = Database.Cfgrune.Get((int) ri.m_runeID);

				if (r.Type == 1)
				{
					listAdditional = new List<RuneBaseProp>();
					RuneManager.CollectBaseProps(ri.m_baseProps, listAdditional);
					RuneManager.CollectBaseProps(ri.m_randProps, listAdditional);

					// ac is true when the pet already has a rune of the selected rune's Subtype;
					// only then is that rune left out of listAdditional.
					ac = RuneManager.Instance.GetRuneInfo((uint) pet_currSelectedPetId, r.Subtype) != null;
				}
			}

			int level = 0;
			if (LPersistentData.props != null)
			{
				level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
			}

			for (int i = 0; i < 5; ++i)
			{
				Transform trans = pet_listTransLeftRuneItem[i];

				Transform transLocked = trans.FindChild("SpLocked");
				Transform transOn = trans.FindChild("SpSelected");
				// Slots unlock by player level, not pet level. A locked slot shows the required
				// level and hides its highlight.
				if (level < pet_dictOpen[i])
				{
					transLocked.gameObject.SetActive(true);
					transOn.gameObject.SetActive(false);
					transLocked.FindChild("Label").GetComponent<UILabel>().text =
						string.Format(TextManager.GetText_S(TextDef.level_unlock), pet_dictOpen[i]);
				}
				else
				{
					transLocked.gameObject.SetActive(false);

					UISprite spItem = trans.FindChild("SpItem").GetComponent<UISprite>();
					UILabel lblName = trans.FindChild("LblName").GetComponent<UILabel>();
					UILabel lblLv = trans.FindChild("LblLv").GetComponent<UILabel>();
					UISprite spQuality = trans.FindChild("SpQuality").GetComponent<UISprite>();

					RuneInfo ri2 = RuneManager.Instance.GetRuneInfo((uint) pet_currSelectedPetId, i);
					if (ri2 != null)
					{
						transOn.gameObject.SetActive(ri2.m_runeUID == pet_currSelectedRuneUID);

						Database.Cfgrune r2 = Database.Cfgrune.Get((int) ri2.m_runeID);

						UIResourPath.SetAllIcon(ResourceType.Rune, spItem, r2.Icon.ToString());
						lblName.text = "";
						lblLv.text = "LV." + ri2.m_level;
						UIResourPath.SetQualityBgGrid(spQuality, r2.quality);

						RuneManager.CollectBaseProps(ri2.m_baseProps, listProp);
						RuneManager.CollectBaseProps(ri2.m_randProps, listProp);
						if (listAdditional != null && (!ac || r == null || r2.Subtype != r.Subtype))
						{
							RuneManager.CollectBaseProps(ri2.m_baseProps, listAdditional);
							RuneManager.CollectBaseProps(ri2.m_randProps, listAdditional);
						}
					}
					else
					{
						transOn.gameObject.SetActive(false);

						UIResourPath.SetAllIcon(ResourceType.Public, spItem, "runebak_" + (i + 11));
						lblName.text = "";
						lblLv.text = "";
						spQuality.spriteName = "";
					}
				}
			}

			// GetStrBaseProps turns the two lists into description-to-value rows. Rows past the
			// template are cloned 40 units apart downward, and unused rows are hidden. With no
			// rows the no-rune hint shows.
			Dictionary<string, string> dict = RuneManager.GetStrBaseProps(listProp, listAdditional);
			int rowCount = 0;
			foreach (string desc in dict.Keys)
			{
				if (rowCount >= pet_listTransAtt.Count)
				{
					GameObject go =
						(GameObject)
						GameObject.Instantiate(pet_listTransAtt[0].gameObject);
					go.transform.parent = pet_listTransAtt[0].parent;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.down * 40 * rowCount;

					pet_listTransAtt.Add(go.transform);
				}
				pet_listTransAtt[rowCount].gameObject.SetActive(true);
				SetAtt(pet_listTransAtt[rowCount], desc, dict[desc]);
				++rowCount;
			}

			pet_goNoRuneTips.SetActive(rowCount == 0);

			for (int i = rowCount; i < pet_listTransAtt.Count; ++i)
			{
				pet_listTransAtt[i].gameObject.SetActive(false);
			}

			UpdatePetSkin();
		}

		/// <summary>
		/// Rebuilds the pet model only when the selected id differs from the loaded one; the loaded
		/// id starts at 0, so the first real selection loads. The old model is unloaded before the
		/// new one is created. The root is scaled by 45 times the pet's UIModelScale times 1.25; a
		/// scale of 1 gives 56.25. On screens narrower than 1.5 times their height, the model
		/// shifts left.
		/// </summary>
		void UpdatePetSkin()
		{
			if (pet_currSelectedPetId != pet_lastPetSkinId)
			{
				pet_lastPetSkinId = pet_currSelectedPetId;

				if (pet_petSkin != null)
				{
					EntitySkinManager.Instance.UnLoad(pet_petSkin);
					pet_petSkin = null;
				}

				MAPNode mapNode = MAndPManager.Instance.GetInfoByID(pet_lastPetSkinId);

				pet_petSkin = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(pet_currSelectedPetId,
				                                                                   LayerUtils.UIRole, false);

				Database.Cfgpet p = Database.Cfgpet.Get(pet_currSelectedPetId);
				pet_petSkin.SetSkinPath(SkinComponentsType.Body, p.modelPath);

				if (pet_petSkin != null)
				{
					if (pet_petSkin.root != null)
					{
						float scale = 45*mapNode.UIModelScale;
						pet_transPetSkinRoot.localScale = scale*Vector3.one*1.25f;
						pet_transPetSkinRoot.localRotation = Quaternion.Euler(0, -155, 0);
						pet_petSkin.root.parent = pet_transPetSkinRoot;
						pet_petSkin.root.Reset();
						if (ScreenTool.width < ScreenTool.height*1.5f)
						{
							pet_petSkin.root.localPosition += new Vector3(-0.5f, 0, 0);
						}
						pet_petSkin.Play("idle", WrapMode.Loop, true, 0.2f, 1.0f, 0f);
					}
				}
			}
		}

		/// <summary>
		/// Selecting another pet clears the rune selection only when that rune is equipped on some
		/// other pet. Unequipped selections survive, so they can be compared against the new pet.
		/// The grid and slot page then redraw.
		/// </summary>
		void OnClickPetItem(GameObject go)
		{
			ushort id = (ushort) go.GetComponent<UIEventListener>().parameter;

			if (id != pet_currSelectedPetId)
			{
				pet_currSelectedPetId = id;

				//这个宠物是否是有符文的
				RuneInfo ri = RuneManager.Instance.GetRuneInfo(pet_currSelectedRuneUID);
				if (ri != null)
				{
					if (ri.m_pos != 0 && ri.m_pos != id)
					{
						pet_currSelectedRuneUID = 0;
						UpdateBagBtn();
					}
				}

				UpdatePetUI();

				UpdatePetRuneUI();
			}
		}

		#endregion

		#region UI Action

		/// <summary>
		/// Switches the pet page to the pet grid by hiding the bag and swapping which of the two
		/// buttons shows.
		/// </summary>
		void BtnQHQCHandler(GameObject go)
		{
			rootTransform.Find("BgBag").gameObject.SetActive(false);
			rootTransform.Find("Pages/Pet/SpGridBg").gameObject.SetActive(true);
			rootTransform.Find("Pages/Pet/Grid").gameObject.SetActive(true);
			goBtnQHQC.SetActive(false);
			goBtnFH.SetActive(true);
		}

		/// <summary>
		/// Reverses BtnQHQCHandler and redraws the bag, which was hidden while the grid showed.
		/// </summary>
		void BtnFHHandler(GameObject go)
		{
			rootTransform.Find("BgBag").gameObject.SetActive(true);
			rootTransform.Find("Pages/Pet/SpGridBg").gameObject.SetActive(false);
			rootTransform.Find("Pages/Pet/Grid").gameObject.SetActive(false);
			goBtnQHQC.SetActive(true);
			goBtnFH.SetActive(false);

			UpdateBag();
		}

		#endregion

		#endregion

		#region 玩家符文界面

		/// <summary>
		/// Rune selected on the player tab; UpdatePlayerUI, UpdateBagBtn and the equip handlers
		/// read it.
		/// </summary>
		internal ulong player_currSelectedRuneUID;

		/// <summary>
		/// Player slot index mapped to its whole config row. UpdatePlayerUI reads entry 1 as the
		/// lock type (0 player level, 1 VIP level) and entry 2 as the required value.
		/// </summary>
		Dictionary<int, int[]> player_dictOpen;

		Transform player_transPlayerSkinRoot;

		PlayerSkinUI player_roleSkin;

		/// <summary>
		/// Set on the first ShowRoleSkin call, before the model is built, so the model is built at
		/// most once per panel.
		/// </summary>
		bool player_hasShowRoleSkin;

		GameObject player_goNoRuneTips;

		#region Init UI

		List<Transform> player_listTransAtt = new List<Transform>();
		List<Transform> player_listTransLeftRuneItem = new List<Transform>();

		/// <summary>
		/// Wires six player rune slots with their index as listener.parameter and hides the single
		/// attribute row template that UpdatePlayerUI clones.
		/// </summary>
		void InitPlayerComponents()
		{
			player_goNoRuneTips = rootTransform.FindChild("Pages/Player/LblNoRuneTips").gameObject;

			player_transPlayerSkinRoot = rootTransform.FindChild("Pages/Player/PlayerSkinRoot/Role");

			UIEventListener.Get(rootTransform.Find("Pages/Player/PlayerSkinRoot/Drag").gameObject).onDrag +=
				OnDragPlayerWhirl;

			for (int i = 0; i < 6; ++i)
			{
				player_listTransLeftRuneItem.Add(rootTransform.FindChild("Pages/Player/LeftRuneItem" + i));

				UIEventListener listener = UIEventListener.Get(player_listTransLeftRuneItem[i].gameObject);
				listener.onClick += OnClickPlayerRuneItem;
				listener.parameter = i;
			}

			player_listTransAtt.Add(rootTransform.FindChild("Pages/Player/SpAtt/Grid/AttItem"));
			player_listTransAtt[0].gameObject.SetActive(false);

			InitDictOpen();
		}

		/// <summary>
		/// Built once from rune_openlv_player, storing each row keyed by its first value.
		/// UpdatePlayerUI reads keys 0 to 5 and entries 1 and 2, so rows need at least three
		/// values. A repeated key would make Dictionary.Add throw.
		/// </summary>
		void InitDictOpen()
		{
			if (player_dictOpen != null)
			{
				return;
			}

			player_dictOpen = new Dictionary<int, int[]>();

			int[][] arr = Database.Cfgglobalsetup.GetIntArray_2d("rune_openlv_player");
			if (arr != null)
			{
				for (int i = 0, imax = arr.Length; i < imax; ++i)
				{
					int[] tmp = arr[i];
					player_dictOpen.Add(tmp[0], tmp);
				}
			}
		}

		/// <summary>
		/// Player counterpart of OnClickPetRuneItem, with target id 1. The tip code is 1 only for
		/// an unequipped Type 0 rune.
		/// </summary>
		void OnClickPlayerRuneItem(GameObject go)
		{
			UIEventListener listener = UIEventListener.Get(go);
			RuneInfo r = RuneManager.Instance.GetRuneInfo(1, (int)listener.parameter);
			if (r == null)
			{
				return;
			}
			if (r != null && r.m_runeUID != player_currSelectedRuneUID)
			{
				RuneBagItem item = GetRuneBagItem(player_currSelectedRuneUID);
				if (item != null)
				{
					item.SetSelected(false);
				}

				player_currSelectedRuneUID = r.m_runeUID;

				UpdateBagBtn();

				UpdatePlayerUI();

				ShowRuneInfo(player_currSelectedRuneUID);
			}

			bool used = false;
			if (r.m_pos == 0 && Database.Cfgrune.Get((int) r.m_runeID).Type == 0)
			{
				used = true;
			}

			Singleton<BaseTips>.Instance.RuneTipsShow(go, r, true, true, used ? 1 : 2);
		}

		#endregion

		#region Method

		/// <summary>
		/// Player counterpart of UpdatePetRuneUI, with six slots and target id 1. A slot locks
		/// either by level or by VIP level. Example: lock type 1, required 3 and VIP level 2 keep
		/// the slot locked with the VIP text. Without player props both levels count as 0. It ends
		/// by building the role model once.
		/// </summary>
		void UpdatePlayerUI()
		{
			int level = 0;
			int vipLv = 0;
			if (LPersistentData.props != null)
			{
				level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
				vipLv = VipManager.Instance.VipLevel;
			}


			List<RuneBaseProp> listProp = new List<RuneBaseProp>();

			List<RuneBaseProp> listAdditional = null;
			bool ac = false;
			RuneInfo ri = RuneManager.Instance.GetRuneInfo(player_currSelectedRuneUID);
			Database.Cfgrune r = null;
			if (ri != null && ri.m_pos == 0)
			{
				r = Database.Cfgrune.Get((int) ri.m_runeID);

				if (r.Type == 0)
				{
					listAdditional = new List<RuneBaseProp>();
					RuneManager.CollectBaseProps(ri.m_baseProps, listAdditional);
					RuneManager.CollectBaseProps(ri.m_randProps, listAdditional);

					ac = RuneManager.Instance.GetRuneInfo(1, r.Subtype) != null;
				}
			}

			for (int i = 0; i < 6; ++i)
			{
				Transform trans = player_listTransLeftRuneItem[i];

				Transform transLocked = trans.FindChild("SpLocked");
				Transform transOn = trans.FindChild("SpSelected");

				int lockType = player_dictOpen[i][1];
				int needLevel = player_dictOpen[i][2];
				if ((lockType == 0 && level < needLevel) || (lockType == 1 && vipLv < needLevel))
				{
					transLocked.gameObject.SetActive(true);
					transOn.gameObject.SetActive(false);
					transLocked.FindChild("Label").GetComponent<UILabel>().text =
						(lockType == 0
							 ? string.Format(TextManager.GetText_S(TextDef.level_unlock), needLevel)
							 : string.Format(TextManager.GetText_S(TextDef.vip_unlock), needLevel));
				}
				else
				{
					transLocked.gameObject.SetActive(false);

					UISprite spItem = trans.FindChild("SpItem").GetComponent<UISprite>();
					UILabel lblName = trans.FindChild("LblName").GetComponent<UILabel>();
					UILabel lblLv = trans.FindChild("LblLv").GetComponent<UILabel>();
					UISprite spQuality = trans.FindChild("SpQuality").GetComponent<UISprite>();

					RuneInfo ri2 = RuneManager.Instance.GetRuneInfo(1, i);
					if (ri2 != null)
					{
						transOn.gameObject.SetActive(ri2.m_runeUID == player_currSelectedRuneUID);

						Database.Cfgrune r2 = Database.Cfgrune.Get((int) ri2.m_runeID);

						UIResourPath.SetAllIcon(ResourceType.Rune, spItem, r2.Icon.ToString());
						lblName.text = "";
						lblLv.text = "LV." + ri2.m_level;
						UIResourPath.SetQualityBgGrid(spQuality, r2.quality);

						RuneManager.CollectBaseProps(ri2.m_baseProps, listProp);
						RuneManager.CollectBaseProps(ri2.m_randProps, listProp);
						if (listAdditional != null && (!ac || r == null || r2.Subtype != r.Subtype))
						{
							RuneManager.CollectBaseProps(ri2.m_baseProps, listAdditional);
							RuneManager.CollectBaseProps(ri2.m_randProps, listAdditional);
						}
					}
					else
					{
						transOn.gameObject.SetActive(false);

						UIResourPath.SetAllIcon(ResourceType.Public, spItem, "runebak_" + (i + 1));
						lblName.text = "";
						lblLv.text = "";
						spQuality.spriteName = "";
					}
				}
			}

			// Same row building as the pet page: clone the template 40 units down per extra row
			// and hide rows beyond the count.
			Dictionary<string, string> dict = RuneManager.GetStrBaseProps(listProp, listAdditional);
			int rowCount = 0;
			foreach (string desc in dict.Keys)
			{
				if (rowCount >= player_listTransAtt.Count)
				{
					GameObject go =
						(GameObject)
						GameObject.Instantiate(player_listTransAtt[0].gameObject);
					go.transform.parent = player_listTransAtt[0].parent;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.down * 40 * rowCount;

					player_listTransAtt.Add(go.transform);
				}
				player_listTransAtt[rowCount].gameObject.SetActive(true);
				SetAtt(player_listTransAtt[rowCount], desc, dict[desc]);
				++rowCount;
			}

			player_goNoRuneTips.SetActive(rowCount == 0);

			for (int i = rowCount; i < player_listTransAtt.Count; ++i)
			{
				player_listTransAtt[i].gameObject.SetActive(false);
			}

			ShowRoleSkin();
		}

		/// <summary>
		/// Builds the player's model once from race, sex, career, head and worn items. Dress
		/// container indices 0 to 3 fill wearIds, from which only the EquipIndex.Body and
		/// EquipIndex.Wing entries are used. The root is placed under the skin root at scale 90 and
		/// kept hidden while UpdatePlayerRoleSkin waits.
		/// </summary>
		void ShowRoleSkin()
		{
			if (player_hasShowRoleSkin)
				return;
			player_hasShowRoleSkin = true;

			PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
			if (props == null)
			{
				return;
			}

			int[] wearIds = new int[4];

			Career career = (Career) props.GetBaseProp<int>(RolebaseAttribute.Career);
			Race race = (Race) props.GetBaseProp<int>(RolebaseAttribute.Race);
			Sex sex = (Sex) props.GetBaseProp<int>(RolebaseAttribute.Sex);
			int headID = props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
			if (Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress) != null)
			{
				Dictionary<byte, GoodsInfoBase> wearInfo =
					Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress).
						m_goodsOfIndex;
				if (wearInfo != null)
				{
					for (byte i = (byte) 0; i <= (byte) 3; i++)
					{
						GoodsInfoBase good = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(
							ContainerType.Item_Location_Dress, i);
						if (good != null)
						{
							wearIds[i] = (int) good.m_id;
						}
					}
				}
			}

			player_roleSkin = new PlayerSkinUI((int) race, (int) sex, (int) career, headID, wearIds[(int) EquipIndex.Body],
			                                   wearIds[(int) EquipIndex.Wing],
			                                   PelnoTra.LPersistentData.props.GetBaseProp<int>(
				                                   RolebaseAttribute.WingLevel), 15, "");

			if (player_roleSkin.skin.root != null)
			{
				player_roleSkin.skin.root.parent = player_transPlayerSkinRoot;
				player_roleSkin.skin.root.Reset();
				player_roleSkin.skin.root.localScale = Vector3.one*90;
				player_roleSkin.skin.root.gameObject.SetActive(false); //先不显示，避免站姿不对

				StartCoroutine(UpdatePlayerRoleSkin());
			}
		}

		/// <summary>
		/// Waits for the end of a frame and then half a second before showing the model. It then
		/// moves the root to 8 units from the 3D UI camera along the camera-to-model direction,
		/// keeping the viewing angle but fixing the distance. Narrow screens get an extra local
		/// offset.
		/// </summary>
		IEnumerator UpdatePlayerRoleSkin()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.5f);

			//应该设置了姿态了
			if (player_roleSkin != null && player_roleSkin.skin.root != null)
			{
				player_roleSkin.skin.root.gameObject.SetActive(true); //播放一会儿后再显示人物

				//调整方向
				Vector3 roleSkinRootPos = player_roleSkin.skin.root.position;
				Vector3 cameraPos = Common.UIManager.Instance.Camera3D.transform.position;
				Vector3 dir = (roleSkinRootPos - cameraPos).normalized;
				player_roleSkin.skin.root.position = cameraPos + dir*8.0f;
				if (ScreenTool.width < ScreenTool.height*1.5f)
				{
					player_roleSkin.skin.root.localPosition += new Vector3(-25, 10, 0);
				}
			}
		}

		/// <summary>
		/// Horizontal drag spins the player model around Y, like OnDragPetWhirl.
		/// </summary>
		void OnDragPlayerWhirl(GameObject go, Vector2 delta)
		{
			if (player_roleSkin != null)
			{
				if (player_roleSkin.skin.root != null)
				{
					player_roleSkin.skin.root.transform.Rotate(0, -delta.x, 0);
				}
			}
		}

		#endregion

		#endregion
	}
}
