/*
 * Runs the maximized closet screen. It builds the left, center and right areas once its resources
 * load, owns the level-up popup and the preview, and keeps the currency counts and level-up badge
 * up to date. Open can ask for a specific fashion item before the areas exist. In that case the
 * request is stored and applied at the end of OnUIResLoaded. OnStart subscribes to fashion
 * results, goods updates and the model-display signal, and OnPreDestroy disposes every area,
 * empties the shared registry and unsubscribes. Each frame, OnUpdate drives the Update of every
 * registered area.
 */
using Closet.Model;
using Common;
using Database;
using PelnoTra;
using Locale;
using Network.Messages;
using System;
using UnityEngine;

namespace Closet.UI
{
	public class ClosetPanel : MaximizeBasePanel
	{
		private static string ClostName = "";

		private static string ClostPreviewName = "";

		private ClosetPanelLeft mClosetPanelLeft;

		private ClosetPanelCenter mClosetPanelCenter;

		private ClosetPanelRight mClosetPanelRight;

		private ClosetLevelUp mClosetLevelUp;

		private ClosetPreview mClosetPreview;

		private UILabel m_debris;

		private UILabel m_crystal;

		private GameObject m_debrisAdd;

		private GameObject m_crystalAdd;

		private int m_openItem;

		private eFashionType m_openType;

		private int mMaxLevel;

		public override UISceneType sceneType
		{
			get
			{
				return UISceneType.Maximize;
			}
		}

		/// <summary>
		/// Reuses an open instance or opens the scene. A nonzero itemId is acted on only when its
		/// config exists and its itemType is 6 or 57. useParam1 gives the category, and the item id
		/// comes from useParam3 when the Sex property is nonzero, otherwise from useParam2.
		/// </summary>
		public static ClosetPanel Open(int itemId = 0)
		{
			ClosetPanel closetPanel = UIManager.Instance.FindUISceneByType<ClosetPanel>();
			if (closetPanel == null)
			{
				closetPanel = UIManager.Instance.OpenScene<ClosetPanel>("UI/Panel/Closet/ClosetPanel");
			}
			if (itemId == 0)
			{
				return closetPanel;
			}
			Database.Cfgitem cfgitem = Database.Cfgitem.Get(itemId);
			if (cfgitem == null || (cfgitem.itemType != 6 && cfgitem.itemType != 57))
			{
				return closetPanel;
			}
			int prop = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
			// The left and right areas exist only after OnUIResLoaded. Until then the request is
			// kept in m_openType and m_openItem.
			if (closetPanel.mClosetPanelRight != null && closetPanel.mClosetPanelLeft != null)
			{
				closetPanel.mClosetPanelLeft.ChangeSelectType((eFashionType)cfgitem.useParam1);
				closetPanel.mClosetPanelRight.SetOpenItem((int)((prop != 0) ? cfgitem.useParam3 : cfgitem.useParam2));
			}
			else
			{
				closetPanel.m_openType = (eFashionType)cfgitem.useParam1;
				closetPanel.m_openItem = (int)((prop != 0) ? cfgitem.useParam3 : cfgitem.useParam2);
			}
			return closetPanel;
		}

		/// <summary>
		/// Does nothing when no closet panel is found.
		/// </summary>
		public static void Close()
		{
			ClosetPanel closetPanel = UIManager.Instance.FindUISceneByType<ClosetPanel>(false);
			if (closetPanel != null)
			{
				UIManager.Instance.CloseScene(closetPanel);
			}
		}

		public static void RefrashRight()
		{
			ClosetPanel closetPanel = UIManager.Instance.FindUISceneByType<ClosetPanel>(false);
			if (closetPanel != null)
			{
				closetPanel.RefrashRightPanel();
			}
		}

		/// <summary>
		/// Areas are built right, left, center. The center must exist before the level-up button
		/// can be pressed, because the popup is handed mClosetPanelCenter.
		/// </summary>
		protected override void OnUIResLoaded()
		{
			base.OnUIResLoaded();
			Singleton<ClosetManager>.Instance.OnStart();
			ClostName = Singleton<TextManager>.Instance.GetText(TextDef.closet_name);
			ClostPreviewName = Singleton<TextManager>.Instance.GetText(TextDef.closet_previewname);
			mClosetPanelRight = new ClosetPanelRight(m_panelOffset.FindChild("AnchorRight"), m_panelOffset);
			mClosetPanelLeft = new ClosetPanelLeft(m_panelOffset.FindChild("AnchorLeft"), m_panelOffset);
			mClosetPanelCenter = new ClosetPanelCenter(m_panelOffset.FindChild("AnchorCenter"), m_panelOffset);
			UIEventListener.Get(m_panelOffset.FindChild("Back/Close").gameObject).onClick = delegate
			{
				Close();
			};
			UIEventListener.Get(m_panelOffset.FindChild("AnchorCenter/LevelUp").gameObject).onClick = delegate
			{
				// The old popup is disposed before the new one is built. Dispose removes the
				// CpLevelUp registry entry and its subscriptions, and the new constructor then
				// registers itself. Building first would let the old Dispose remove the new entry.
				DisposeUI(mClosetLevelUp);
				mClosetLevelUp = new ClosetLevelUp(m_panelOffset.FindChild("LevelUp"), mClosetPanelCenter, m_panelOffset);
				// Assigned after construction, so later popup refreshes also update this panel's
				// badge and score label.
				mClosetLevelUp.RefrashAction = RefrashScore;
			};
			// True means preview mode: the large title shows the preview name, the small title
			// shows the closet name, and the side areas are hidden. False reverses all three.
			System.Action<bool> switchAction = delegate(bool isSwitch)
			{
				bool showSides = !isSwitch;
				GameUtil.GetComponent<UILabel>(m_publicUI, "TopLeft/PageName").text = (showSides ? ClostName : ClostPreviewName);
				GameUtil.GetComponent<UILabel>(m_publicUI, "TopLeft/PageNameSmall").text = (isSwitch ? ClostName : ClostPreviewName);
				mClosetPanelRight.Show(showSides);
				mClosetPanelLeft.Show(showSides);
			};
			// Toggles the preview. A second click closes the existing preview and forgets it
			// instead of building another.
			UIEventListener.Get(m_publicUI.FindChild("TopLeft/Switch").gameObject).onClick = delegate
			{
				if (mClosetPreview != null)
				{
					mClosetPreview.Close();
					mClosetPreview = null;
				}
				else
				{
					mClosetPreview = new ClosetPreview(m_panelOffset.FindChild("PreView"), m_panelOffset);
					switchAction(true);
					mClosetPreview.CloseAction = switchAction;
				}
			};
			m_debris = m_publicUI.Find("TopRight/Debris/Value").GetComponent<UILabel>();
			m_crystal = m_publicUI.Find("TopRight/Crystal/Value").GetComponent<UILabel>();
			m_debrisAdd = m_publicUI.Find("TopRight/Debris/Add").gameObject;
			UIEventListener.Get(m_debrisAdd).onClick = delegate
			{
				MainMenuPanel.MainMenuFunc(TMenuType.ImproveForcePanel, 1);
			};
			m_crystalAdd = m_publicUI.Find("TopRight/Crystal/Add").gameObject;
			UIEventListener.Get(m_crystalAdd).onClick = delegate
			{
				NewShopPanel.Open(NewShopPanel.ShopPanelType.ShopPanel, needOpenCashGiftPanel: false);
			};
			UITexture bgTexture = m_publicUI.Find("BG/BGTexture").GetComponent<UITexture>();
			_LoadTexture(bgTexture, "Textures/UI/Base_Bg_10");
			// Applies a request stored by Open before the areas existed. Both the item and the
			// type must be set.
			if (m_openItem != 0 && m_openType != eFashionType.None)
			{
				mClosetPanelLeft.ChangeSelectType(m_openType);
				mClosetPanelRight.SetOpenItem(m_openItem);
			}
		}

		protected override void OnStart()
		{
			base.OnStart();
			// Draws the badge once before any fashion result or popup refresh arrives.
			RefrashScore();
			IClosetInternal closetInternal = Singleton<ClosetManager>.Instance;
			if (closetInternal != null)
			{
				closetInternal.FashionOperateResultEvent += Mgr_FashionOperateResultEvent;
			}
			// Draws the counts once; after that, every single-goods update redraws them.
			UpdateItem();
			Game.Sig.goods.slot_GoodsUpdateOne += UpdateItem;
			SpicalShowPanel.showModel += ShowIsModel;
		}

		/// <summary>
		/// When the model-display signal reports true, the closet's own player model is hidden, and
		/// it is shown again on false.
		/// </summary>
		private void ShowIsModel(bool isShow)
		{
			mClosetPanelCenter.ShowPlayer(!isShow);
		}

		protected override void OnPreDestroy()
		{
			base.OnPreDestroy();
			DisposeUI(mClosetPanelLeft);
			DisposeUI(mClosetPanelCenter);
			DisposeUI(mClosetPanelRight);
			DisposeUI(mClosetLevelUp);
			DisposeUI(mClosetPreview);
			// Empties the static registry after each area has been disposed, so no stale area is
			// updated by a later closet panel.
			ClosetUIBase.Clear();
			IClosetInternal closetInternal = Singleton<ClosetManager>.Instance;
			if (closetInternal != null)
			{
				closetInternal.FashionOperateResultEvent -= Mgr_FashionOperateResultEvent;
			}
			Game.Sig.goods.slot_GoodsUpdateOne -= UpdateItem;
			SpicalShowPanel.showModel -= ShowIsModel;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// Calls Update on every area currently in the shared registry.
			ClosetUIBase.Refrash();
		}

		public override void OnInsertToList()
		{
			base.OnInsertToList();
			m_panelOffset.FindChild("AnchorCenter").gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the center anchor and the player model again after OnInsertToList hid the anchor.
		/// </summary>
		public override void OnRemoveFormList()
		{
			base.OnRemoveFormList();
			m_panelOffset.FindChild("AnchorCenter").gameObject.SetActive(true);
			mClosetPanelCenter.ShowPlayer(true);
		}

		/// <summary>
		/// Repeats the max-level scan from ClosetLevelUp.ComputeMaxLevel. The red point shows only
		/// when the score covers the clamped level's experience and the level is below the maximum.
		/// For example, max 10, level 3, score 120, exp 100 shows it, and level 10 hides it
		/// whatever the score.
		/// </summary>
		private void RefrashScore()
		{
			int maxLevel = 0;
			foreach (Database.CfgfashionCollectionLevel all in Database.CfgfashionCollectionLevel.GetAll())
			{
				maxLevel = ((maxLevel <= all.Level) ? all.Level : maxLevel);
			}
			LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
			uint closetLevel = localPlayer.props.GetBaseProp<uint>(RolebaseAttribute.PriProp_ClosetLevel);
			bool isMaxLevel = closetLevel >= maxLevel;
			int clampedLevel = Mathf.Clamp((int)closetLevel, 0, maxLevel);
			int score = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetScore);
			Database.CfgfashionCollectionLevel cfgfashionCollectionLevel = Database.CfgfashionCollectionLevel.Get(clampedLevel);
			int exp = (cfgfashionCollectionLevel != null) ? cfgfashionCollectionLevel.Exp : 0;
			m_panelOffset.Find("AnchorCenter/LevelUp/RedPoint").gameObject.SetActive(score >= exp && !isMaxLevel);
			GameUtil.GetComponent<UILabel>(m_panelOffset, "AnchorCenter/LevelUp/Label").text = string.Format(Singleton<TextManager>.Instance.GetText(TextDef.closet_score), score, exp);
		}

		private void RefrashRightPanel()
		{
			if (mClosetPanelRight != null)
			{
				mClosetPanelRight.RefrashUI();
			}
		}

		private void DisposeUI(ClosetUIBase ui)
		{
			if (ui != null)
			{
				ui.Dispose();
			}
		}

		/// <summary>
		/// Only results whose m_type is 0 refresh the badge; null messages are ignored.
		/// </summary>
		private void Mgr_FashionOperateResultEvent(GS2U_FashionResult msg)
		{
			if (msg != null && msg.m_type == 0)
			{
				RefrashScore();
			}
		}

		/// <summary>
		/// Defaults let this serve both as the goods-signal handler and as a plain call. It shows
		/// the bag counts of item ids 20 and 2601.
		/// </summary>
		private void UpdateItem(byte bagType = 0, byte sortId = 0)
		{
			m_debris.text = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(20).ToString();
			m_crystal.text = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(2601).ToString();
		}
	}
}
