/*
 * Shows the death panel that lets the local player revive. It has two layouts: a normal one with a
 * countdown button and an optional paid revive button, and a battle one with only a short
 * countdown. Open reuses an active instance or loads the prefab, and SetMode then picks the
 * layout, resets the timers and arranges the buttons. Widgets are looked up in OnUIResLoaded and
 * events are hooked in OnStart. Each frame OnUpdate closes the panel once the local player is no
 * longer dead; otherwise CountDown unlocks the revive button when the end time passes and sends
 * one automatic revive request once the clock's alarm is over.
 */
using Database;
using PelnoTra;
using Locale;
using Network.Messages;
using UnityEngine;
using Common;

public class DisorderedWorldRevivalPanel : UIScene
{
	/// <summary>
	/// Static, so every instance shares it; InitPanelObjs overwrites it with the prefab's position,
	/// and ShowBothBtn puts the first button back there after ShowAutoReviveBtnOnly has centred it.
	/// </summary>
	private static Vector3 ms_btn1Pos = new Vector3(-120f, -94.5f, 0f);

	private static Vector3 ms_btn2Pos = new Vector3(122.5f, -94.5f, 0f);

	private Transform tempTran;

	private PelnoTra.Character.DeadInfo m_deadInfo;

	/// <summary>
	/// Whole seconds left before revive is allowed, recomputed from m_endTime and clamped at zero.
	/// </summary>
	private int m_curCount;

	/// <summary>
	/// Time.time truncated to whole seconds plus the current mode's delay, as set by SetEndTime.
	/// </summary>
	private int m_endTime;

	private bool isBattleMode;

	private const int msr_autoReviveCountTime = 30;

	private Common.CommonHelper.Clocks m_autoReviveCounter;

	private UILabel m_normalText;

	private UILabel m_normalCountDownText;

	private UILabel m_battleCountDown;

	private UILabel m_activeCountDown;

	private UILabel m_staticLabel;

	private GameObject m_sureButton;

	private GameObject m_normalMode;

	private GameObject m_battleMode;

	private GameObject m_tipsRoot;

	private GameObject m_tip1;

	private GameObject m_tip2;

	private GameObject m_tip3;

	private GameObject m_tip4;

	private GameObject m_sureButton2;

	private UILabel m_sureButton2_Text;

	private UISprite m_sureButton2_Sprite;

	private UILabel m_sureButton2_CostText;

	private UILabel m_autoReviveText;

	/// <summary>
	/// Limits CountDown to one automatic revive request; SetTime sets it back to true.
	/// </summary>
	private bool m_toCountDown = true;

	/// <summary>
	/// Only an active panel is reused, because an inactive one is not found by the lookup and a new
	/// scene is opened instead; either way SetMode runs so the layout and timers match bBattleMode.
	/// </summary>
	public static DisorderedWorldRevivalPanel Open(bool bBattleMode = false)
	{
		DisorderedWorldRevivalPanel disorderedWorldRevivalPanel = Common.UIManager.Instance.FindUISceneByType<DisorderedWorldRevivalPanel>(include_inactive: false);
		if (null == disorderedWorldRevivalPanel)
		{
			disorderedWorldRevivalPanel = Common.UIManager.Instance.OpenScene<DisorderedWorldRevivalPanel>("UI/Panel/DisorderedWorldPanel/DisorderedWorldRevivalPanel", unique: false, showBehind: true);
		}
		else
		{
			disorderedWorldRevivalPanel.gameObject.SetActive(value: true);
		}
		if (null != disorderedWorldRevivalPanel)
		{
			disorderedWorldRevivalPanel.SetMode(bBattleMode);
		}
		return disorderedWorldRevivalPanel;
	}

	public static void Close()
	{
		DisorderedWorldRevivalPanel disorderedWorldRevivalPanel = Common.UIManager.Instance.FindUISceneByType<DisorderedWorldRevivalPanel>(include_inactive: false);
		if (null != disorderedWorldRevivalPanel)
		{
			Common.UIManager.Instance.CloseScene(disorderedWorldRevivalPanel);
		}
	}

	/// <summary>
	/// Runs before OnStart, so the widget fields are filled before SetTime, SetMode or
	/// SetInstantReviveBtn touch them.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		tempTran = rootTransform;
		InitPanelObjs();
	}

	protected override void OnStart()
	{
		SetTime(isBattleMode);
		InitPanelObjFuncs();
		InitFont();
		SetInstantReviveBtn(isBattleMode);
	}

	public override void OnUpdate()
	{
		// The panel closes itself as soon as the local player is alive, whether or not a revive
		// request came from here.
		Scene activeScene = WorldState.activeScene;
		if (activeScene != null && !activeScene.GetLocalPlayer().IsDead())
		{
			Common.UIManager.Instance.CloseScene(this);
		}
		CountDown();
	}

	protected override void OnPreDestroy()
	{
		// Pairs with the subscription in InitPanelObjFuncs so a destroyed panel no longer receives
		// revive signals.
		Game.Sig.player.slot_PlayerRevived -= OnPlayerRevived;
	}

	private void InitPanelObjs()
	{
		m_normalMode = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode");
		m_battleMode = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/BattleMode");
		m_battleCountDown = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/BattleMode/CountDown");
		m_normalCountDownText = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton/CountDown");
		m_normalText = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton/Text");
		m_sureButton = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/SureButton");
		m_tipsRoot = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips");
		m_tip1 = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips/1");
		m_tip2 = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips/2");
		m_tip3 = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips/3");
		m_tip4 = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips/4");
		m_staticLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/Bg/StaticLabel");
		m_sureButton2 = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/SureButton2");
		m_sureButton2_Text = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton2/Text");
		m_sureButton2_Sprite = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(tempTran, "Anchor/Offset/NormalMode/SureButton2/Sprite");
		m_sureButton2_CostText = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton2/CostText");
		m_autoReviveText = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/Bg/AutoReviveText");
		if (null != m_sureButton)
		{
			ms_btn1Pos = m_sureButton.transform.localPosition;
		}
		if (null != m_sureButton2)
		{
			ms_btn2Pos = m_sureButton2.transform.localPosition;
		}
	}

	private void InitPanelObjFuncs()
	{
		Game.Sig.player.slot_PlayerRevived += OnPlayerRevived;
		// Clearing onClick first keeps a repeated call from stacking a second OnClickRevival
		// handler on the button.
		UIEventListener.Get(m_sureButton).onClick = null;
		UIEventListener.Get(m_sureButton).onClick += OnClickRevival;
	}

	private void InitFont()
	{
		SetLabel(m_normalText, TextManager.GetText_S(TextDef.revive_tips_camp), Color.white);
	}

	public void SetMode(bool bBattleMode)
	{
		isBattleMode = bBattleMode;
		SetTime(isBattleMode);
		m_normalMode.SetActive(!bBattleMode);
		m_battleMode.SetActive(bBattleMode);
		// CountDown writes the remaining seconds into whichever label is chosen here.
		m_activeCountDown = ((!bBattleMode) ? m_normalCountDownText : m_battleCountDown);
		SetInstantReviveBtn(bBattleMode);
	}

	private void SetTime(bool bBattleMode)
	{
		// Battle mode waits 3 seconds. Normal mode replaces the 10 with GetReviveTime and arms a
		// 30 second clock for the automatic revive.
		int addEndTime = ((!bBattleMode) ? 10 : 3);
		if (bBattleMode)
		{
			MapUtil.MapIsGuildPVP(Cfgmapsetting.Get(WorldState.activeScene.mapId));
			m_autoReviveCounter = new Common.CommonHelper.Clocks(3f);
			m_autoReviveCounter.SetAlarm();
		}
		else
		{
			m_autoReviveCounter = new Common.CommonHelper.Clocks(30f);
			m_autoReviveCounter.SetAlarm();
			addEndTime = GetReviveTime();
		}
		SetEndTime(addEndTime);
		m_toCountDown = true;
	}

	private void SetEndTime(int addEndTime)
	{
		// The end time is truncated; for example, Time.time 125.7 plus 10 gives 135, so the
		// countdown shows whole seconds.
		m_endTime = (int)Time.time;
		m_endTime += addEndTime;
	}

	private void ShowTips()
	{
	}

	private void CountDown()
	{
		// For example, with m_endTime 135 and Time.time 130.2, 135 - 130 leaves 5 seconds.
		m_curCount = m_endTime - (int)Time.time;
		if (m_curCount <= 0)
		{
			// Enabling the collider is what lets NGUI deliver clicks to the revive button once the
			// wait is over.
			SetSureBtnClickable(click: true);
			m_curCount = 0;
			// Both conditions must hold: the revive wait must have passed and the clock must
			// report OverTime. Clearing m_toCountDown afterwards stops a request from being sent
			// every frame.
			if (m_toCountDown && m_autoReviveCounter != null && m_autoReviveCounter.OverTime())
			{
				OnClickRevival(m_sureButton);
				m_toCountDown = false;
			}
		}
		SetLabel(m_activeCountDown, m_curCount.ToString(), Color.white);
		if (m_autoReviveCounter != null)
		{
			// The displayed seconds are 30 minus the whole part of the clock's Interval; an
			// Interval of 12.4 shows 18, and anything past 30 shows 0.
			int secondsLeft = 30 - (int)m_autoReviveCounter.Interval;
			if (secondsLeft < 0)
			{
				secondsLeft = 0;
			}
			if (m_deadInfo == null)
			{
				// The dead info is fetched lazily, so the killer line appears once GameSettingData
				// holds it.
				m_deadInfo = Singleton<GameSettingData>.Instance.deadInfo;
			}
			m_autoReviveText.text = "";
			if (m_deadInfo != null)
			{
				// Shows the localized killer name in red, together with the seconds left before
				// the automatic revive.
				string text = string.Format(TextManager.GetText_S(TextDef.oneking_skill_alive), Common.CommonHelper.UIHelps.GetUILabelColorStr(Cfgserverstrings.Localize(m_deadInfo.m_killerName), Color.red), secondsLeft);
				SetLabel(m_staticLabel, text, Color.white);
			}
		}
	}

	private void OnClickRevival(GameObject go)
	{
		// The remaining time is rechecked here because this handler is also reached from
		// OnClickTips and from CountDown, not just from the button.
		m_curCount = m_endTime - (int)Time.time;
		if (m_curCount <= 0)
		{
			m_curCount = 0;
			LogToFile("RequestRevive ...");
			// The request is sent with its default revive type; Reflush follows SendMessage so it
			// leaves without waiting.
			U2GS_RequestRevive message = new U2GS_RequestRevive();
			Network.Networker.Instance.SendMessage(message);
			Network.Networker.Instance.Reflush();
		}
		else
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, $"{TextManager.GetText_S(TextDef.revive_tips_camp)}{TextManager.GetText_S(TextDef.I_1)}");
		}
	}

	private void OnClickTips(GameObject go)
	{
		int result = -1;
		bool menuInactive = true;
		// Tip objects are named 1 to 4. A non-numeric name skips the switch, and a number outside
		// 1–4 leaves menuInactive true, so the inactive prompt is shown.
		if (int.TryParse(go.name, out result))
		{
			switch (result)
			{
			case 1:
				if (MainMenuPanel.IsMenuActive(TMenuType.EquipRefining))
				{
					menuInactive = false;
					PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfo_Panel.PlayerInfoPanel.PageType.Intensify, PlayerInfo_Panel.RoleIntensify.IntensifyPage.Refining);
				}
				break;
			case 2:
				if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
				{
					menuInactive = false;
					MountAndPet.RidePetPanel.Open();
				}
				break;
			case 3:
				if (MainMenuPanel.IsMenuActive(TMenuType.TransformP))
				{
					menuInactive = false;
				}
				break;
			case 4:
				if (MainMenuPanel.IsMenuActive(TMenuType.EquipInlayGem))
				{
					menuInactive = false;
					PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfo_Panel.PlayerInfoPanel.PageType.Intensify, PlayerInfo_Panel.RoleIntensify.IntensifyPage.InlayGem);
				}
				break;
			}
			if (menuInactive)
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.system_is_inactive));
			}
		}
		// Every tip click also tries to revive, which succeeds only if the countdown has ended.
		OnClickRevival(go);
	}

	private void OnPlayerRevived(Player player)
	{
		if (player != null && player.IsLocalPlayer())
		{
			Close();
		}
	}

	private int GetReviveTime()
	{
		GameSettingData.PlayerDeadAndReviveData playerReviveData = Singleton<GameSettingData>.Instance.playerReviveData;
		if (playerReviveData != null)
		{
			// Cast to whole seconds for SetEndTime; without revive data the wait is 10 seconds.
			return (int)playerReviveData.m_normalReviveCDTime;
		}
		return 10;
	}

	private void SetInstantReviveBtn(bool isBattleMode)
	{
		if (isBattleMode)
		{
			ShowAutoReviveBtnOnly();
			return;
		}
		ShowBothBtn();
		// Without a local player both buttons stay visible and nothing is priced.
		if (Common.CommonHelper.EntityHelps.GetLP() == null)
		{
			return;
		}
		m_deadInfo = Singleton<GameSettingData>.Instance.deadInfo;
		if (m_deadInfo == null)
		{
			SetLabel(m_staticLabel, TextManager.GetText_S(TextDef.F_4), Color.white);
		}
		bool hasPaidRevive = false;
		GameSettingData.PlayerDeadAndReviveData playerReviveData = Singleton<GameSettingData>.Instance.playerReviveData;
		if (playerReviveData != null)
		{
			UIEventListener.Get(m_sureButton2).onClick = null;
			Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_sureButton2, SendRequestReviveCostMsg);
			// Gold and Diamond costs are shown as their bound forms, so SetCoinIcon receives
			// BindGold or BindDiamond for those.
			WealthType type = (WealthType)playerReviveData.m_moneyType;
			if (type == WealthType.Gold)
			{
				type = WealthType.BindGold;
			}
			if (type == WealthType.Diamond)
			{
				type = WealthType.BindDiamond;
			}
			uint value = playerReviveData.m_value;
			if (value > 0)
			{
				hasPaidRevive = true;
				SetCoinIcon(type, m_sureButton2_Sprite);
				SetLabel(m_sureButton2_CostText, value.ToString(), Color.white);
			}
		}
		// The second button is kept only when the revive data has a cost above zero; otherwise the
		// first button is centred alone.
		if (!hasPaidRevive)
		{
			ShowAutoReviveBtnOnly();
		}
	}

	private void SetCoinIcon(WealthType type, UISprite sprite)
	{
		// GoldLock is the icon for any type not listed below, including BindGold.
		string spriteName = "GoldLock";
		switch (type)
		{
		case WealthType.Gold:
			spriteName = "Money";
			break;
		case WealthType.Diamond:
			spriteName = "Diamond";
			break;
		case WealthType.BindDiamond:
			spriteName = "Diamond_lock";
			break;
		}
		sprite.spriteName = spriteName;
	}

	private void SetLabel(UILabel label, string msg, Color color)
	{
		if (label != null)
		{
			// A null label is skipped silently, so missing prefab widgets don't break the
			// countdown.
			label.text = Common.CommonHelper.UIHelps.GetUILabelColorStr(msg, color);
		}
	}

	private void SendRequestReviveCostMsg(GameObject go)
	{
		LogToFile("RequestReviveCost ...");
		U2GS_RequestRevive message = new U2GS_RequestRevive();
		// This differs from the request in OnClickRevival only by setting m_reviveType to 2, and
		// it is sent with no countdown check.
		message.m_reviveType = 2u;
		Network.Networker.Instance.SendMessage(message);
		Network.Networker.Instance.Reflush();
	}

	private void ShowAutoReviveBtnOnly()
	{
		if (null != m_sureButton)
		{
			m_sureButton.SetActive(value: true);
			Vector3 localPosition = m_sureButton.transform.localPosition;
			// Only x is reset, which centres the single button horizontally and keeps its height.
			localPosition.x = 0f;
			m_sureButton.transform.localPosition = localPosition;
		}
		if (null != m_sureButton2)
		{
			m_sureButton2.SetActive(value: false);
		}
	}

	private void ShowBothBtn()
	{
		if (null != m_sureButton)
		{
			m_sureButton.SetActive(value: true);
			m_sureButton.transform.localPosition = ms_btn1Pos;
		}
		if (null != m_sureButton2)
		{
			m_sureButton2.SetActive(value: true);
		}
	}

	private void SetSureBtnClickable(bool click)
	{
		if (null != m_sureButton)
		{
			BoxCollider boxCollider = m_sureButton.GetComponent<BoxCollider>();
			if (null != boxCollider)
			{
				boxCollider.enabled = click;
			}
		}
	}

	private void LogToFile(string msg)
	{
		Common.ULogFile.sharedInstance.LogEx("RunningLog", msg);
	}
}
