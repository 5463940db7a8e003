/*
 * Shows a pop-up menu of actions on another player, built from a bit mask of table options plus
 * optional caller-supplied text entries. Open reuses or opens the panel, then OnOpen stores the
 * target; once the local player is known, Init wires the close button and background, InitOptions
 * rebuilds the buttons from the shared static table and sizes the background, and Reposition
 * places the panel. A click goes first to the onOption callback, and if that is null or returns
 * false, Default runs a built-in action before the panel closes. Picks are refused when the target
 * is the local player.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

internal class MutualPanel : UIScene
{
	/// <summary>
	/// Apart from Ex, None and All, each value is one bit, so options combine into the uint mask
	/// passed to Open. Ex marks a click on a caller-supplied text entry, and All sets every
	/// non-sign bit.
	/// </summary>
	public enum TOption
	{
		Ex = -1,
		None = 0,
		AddFriend = 1,
		Chat = 2,
		CheckInfo = 4,
		SendMail = 8,
		AddTeam = 0x10,
		[Tooltip("申请入队")]
		ApplyInTeam = 0x20,
		[Tooltip("飞到玩家所在位置")]
		Fly = 0x40,
		DelFriend = 0x80,
		BlackList = 0x100,
		SendFlower = 0x200,
		ApplyInGuild = 0x400,
		[Tooltip("全量")]
		All = int.MaxValue
	}

	/// <summary>
	/// Pairs an option with the text id that InitOptions resolves through
	/// Locale.TextManager.GetText_S for the button label.
	/// </summary>
	private class OptConfig
	{
		public TOption opt;

		public int txtID;

		public OptConfig(TOption op, int txtid)
		{
			opt = op;
			txtID = txtid;
		}
	}

	/// <summary>
	/// Returning true means the caller handled the pick; false makes the panel run Default. ex
	/// carries the extra entry's index for TOption.Ex and is otherwise left at 0.
	/// </summary>
	public delegate bool OnOption(TOption opt, ulong id, ulong code, string name, int ex = 0);

	/// <summary>
	/// Shared by every instance and filled once, lazily, by InitOptionConfig.
	/// </summary>
	private static Dictionary<TOption, OptConfig> s_opts;

	public OnOption onOption;

	private string m_selectName = string.Empty;

	private ulong m_selectID;

	private ulong m_code;

	private bool m_isLocalPlayer;

	private TOption m_opt;

	private uint m_mask;

	private Transform m_close;

	private Transform m_name;

	private Transform m_option;

	private UISprite m_bg;

	private GameObject m_ItemTem;

	private GameObject m_refObj;

	private List<string> m_exOpt;

	private int m_depth = 5;

	private int m_exOptIndex = -1;

	/// <summary>
	/// Example: mask AddFriend|Chat (3) shows those two buttons. refObj anchors the panel's
	/// position, and each exOpt string adds a button after the table options. A newly opened panel
	/// gets z = -5, while an existing one is just reactivated.
	/// </summary>
	public static MutualPanel Open(string name, ulong id, ulong code, uint mask, GameObject refObj = null, List<string> exOpt = null)
	{
		InitOptionConfig();
		MutualPanel mutualPanel = UIManager.Instance.FindUISceneByType<MutualPanel>();
		if (mutualPanel == null)
		{
			mutualPanel = UIManager.Instance.OpenScene<MutualPanel>("UI/Panel/ChatSystem/MutualPanel");
			mutualPanel.rootTransform.localPosition = new Vector3(0f, 0f, -5f);
		}
		else
		{
			mutualPanel.rootGameObject.SetActive(value: true);
		}
		mutualPanel.OnOpen(name, id, code, mask, refObj, exOpt);
		return mutualPanel;
	}

	public static void Close()
	{
		MutualPanel mutualPanel = UIManager.Instance.FindUISceneByType<MutualPanel>();
		if (mutualPanel != null)
		{
			mutualPanel.OnClose();
		}
	}

	/// <summary>
	/// Builds the table only while it is null. Ex, None and All have no entry, so no button is made
	/// for them even when their bits are set.
	/// </summary>
	private static void InitOptionConfig()
	{
		if (s_opts == null)
		{
			s_opts = new Dictionary<TOption, OptConfig>();
			s_opts.Add(TOption.AddFriend, new OptConfig(TOption.AddFriend, 14116));
			s_opts.Add(TOption.Chat, new OptConfig(TOption.Chat, 14485));
			s_opts.Add(TOption.CheckInfo, new OptConfig(TOption.CheckInfo, 14486));
			s_opts.Add(TOption.SendMail, new OptConfig(TOption.SendMail, 14490));
			s_opts.Add(TOption.AddTeam, new OptConfig(TOption.AddTeam, 14480));
			s_opts.Add(TOption.ApplyInTeam, new OptConfig(TOption.ApplyInTeam, 14484));
			s_opts.Add(TOption.Fly, new OptConfig(TOption.Fly, 14257));
			s_opts.Add(TOption.DelFriend, new OptConfig(TOption.DelFriend, 14487));
			s_opts.Add(TOption.BlackList, new OptConfig(TOption.BlackList, 14481));
			s_opts.Add(TOption.SendFlower, new OptConfig(TOption.SendFlower, 19098));
			s_opts.Add(TOption.ApplyInGuild, new OptConfig(TOption.ApplyInGuild, 14483));
		}
	}

	/// <summary>
	/// The fields are stored before the scene check. With no active scene, local player or props,
	/// Init never runs and no buttons are rebuilt.
	/// </summary>
	private void OnOpen(string name, ulong id, ulong code, uint mask, GameObject refObj, List<string> exOpt = null)
	{
		m_refObj = refObj;
		m_selectName = name;
		m_selectID = id;
		m_code = code;
		m_mask = mask;
		m_exOpt = exOpt;
		PelnoTra.Scene activeScene = WorldState.activeScene;
		if (activeScene == null)
		{
			return;
		}
		PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
		if (localPlayer != null && !(localPlayer.props == null))
		{
			ulong baseProp = localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
			// Compares the local player's RoleID with the target id; OnSelectOption and
			// OnSelectOptionEx read this flag to block self-targeted actions.
			m_isLocalPlayer = baseProp == m_selectID;
			Init();
		}
	}

	/// <summary>
	/// m_depth falls back to 110 without a background sprite. Buttons go 10 above it and labels 20
	/// above it, so they draw over the background.
	/// </summary>
	private void Init()
	{
		m_close = rootTransform.FindChild("Anchor/Close");
		EventDelegate.Add(m_close.GetComponent<UIButton>().onClick, OnClose);
		UILabel nameLabel = rootTransform.FindChild("Anchor/Name").GetComponent<UILabel>();
		if (nameLabel != null)
		{
			nameLabel.text = m_selectName;
			m_name = nameLabel.transform;
		}
		GameObject background = rootTransform.FindChild("Anchor/BackSprite").gameObject;
		m_bg = ((background == null) ? null : background.GetComponent<UISprite>());
		m_depth = ((m_bg == null) ? 110 : m_bg.depth);
		BoxCollider boxCollider = UnityUtils.RequireComponent<BoxCollider>(background);
		float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(rootGameObject);
		// The collider covers twice the screen in UI units, so a click anywhere off the buttons
		// lands on the background and closes the panel.
		boxCollider.size = new Vector3((float)ScreenTool.width * pixelSizeAdjustment * 2f, (float)ScreenTool.height * pixelSizeAdjustment * 2f);
		UIEventListener.Get(background).onClick = OnClickBg;
		m_ItemTem = rootTransform.FindChild("Anchor/ItemTem").gameObject;
		InitOptions();
		Reposition();
	}

	private void InitOptions()
	{
		if (s_opts == null)
		{
			InitOptionConfig();
		}
		m_option = rootTransform.FindChild("Anchor/Option");
		UIGrid grid = m_option.GetComponent<UIGrid>();
		// DestroyImmediate lowers childCount on each pass, which ends the loop and keeps the
		// sizing below counting only the new buttons.
		while (m_option.childCount > 0)
		{
			Object.DestroyImmediate(m_option.GetChild(0).gameObject);
		}
		int optionCount = 0;
		foreach (KeyValuePair<TOption, OptConfig> s_opt in s_opts)
		{
			uint optionBit = (uint)s_opt.Key;
			// SendMail never gets a button even when its bit is set. CheckInfo is further gated on
			// a server setting read below.
			if ((optionBit & m_mask) == 0 || s_opt.Key == TOption.SendMail)
			{
				continue;
			}
			if (s_opt.Key == TOption.CheckInfo && !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673650u))
			{
				continue;
			}
			GameObject button = NGUITools.AddChild(m_option.gameObject, m_ItemTem);
			button.SetActive(value: true);
			button.name = s_opt.Key.ToString();
			button.GetComponent<UISprite>().depth = m_depth + 10;
			UIEventListener listener = button.AddComponent<UIEventListener>();
			// Stores the option's bit so OnSelectOption can cast it back to a TOption.
			listener.parameter = optionBit;
			listener.onClick = OnSelectOption;
			UILabel label = button.GetComponentInChildren<UILabel>();
			label.depth = m_depth + 20;
			label.text = Locale.TextManager.GetText_S(s_opt.Value.txtID);
			optionCount++;
		}
		if (m_exOpt != null)
		{
			for (int i = 0; i < m_exOpt.Count; i++)
			{
				GameObject exButton = NGUITools.AddChild(m_option.gameObject, m_ItemTem);
				exButton.SetActive(value: true);
				exButton.name = "ex_" + i;
				exButton.GetComponent<UISprite>().depth = m_depth + 10;
				UIEventListener exListener = exButton.AddComponent<UIEventListener>();
				// Stores the index into m_exOpt, which OnSelectOptionEx forwards to the callback
				// as ex.
				exListener.parameter = i;
				exListener.onClick = OnSelectOptionEx;
				UILabel exLabel = exButton.GetComponentInChildren<UILabel>();
				exLabel.depth = m_depth + 20;
				exLabel.text = m_exOpt[i];
			}
		}
		grid.Reposition();
		// Example: 5 buttons with maxPerLine 2 give 2 columns and Ceil(2.5) = 3 rows, so the
		// height is 3 × cellHeight and the width is 2 × cellWidth + 20. A maxPerLine of 0 puts all
		// buttons in one row.
		int columnCount = ((grid.maxPerLine == 0) ? m_option.childCount : grid.maxPerLine);
		float rowCount = Mathf.Ceil((float)m_option.childCount / (float)columnCount);
		float bgHeight = grid.cellHeight * rowCount;
		float bgWidth = grid.cellWidth * (float)columnCount + 20f;
		Resize(bgHeight, bgWidth);
		grid.repositionNow = true;
	}

	private void Resize(float height, float width)
	{
		if ((bool)m_bg)
		{
			// Height and width are both replaced by the rows' size.
			m_bg.height = (int)height;
			m_bg.width = (int)width;
		}
	}

	/// <summary>
	/// Works in screen pixels: the background size is divided by the pixel adjustment to convert
	/// from UI units, the anchor is shifted and clamped, and the result is mapped back to world
	/// space.
	/// </summary>
	private void Reposition()
	{
		if (m_refObj != null && (bool)m_bg)
		{
			float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(rootGameObject);
			Vector3 screenPoint = UICamera.currentCamera.WorldToScreenPoint(m_refObj.transform.position);
			float bgWidth = (float)m_bg.width / pixelSizeAdjustment;
			float bgHeight = (float)m_bg.height / pixelSizeAdjustment;
			// An anchor on the right half of the screen moves the panel left, and one on the left
			// half moves it right.
			if (screenPoint.x > (float)(ScreenTool.width / 2))
			{
				screenPoint.x -= bgWidth / pixelSizeAdjustment * 0.5f;
			}
			else
			{
				screenPoint.x += bgWidth * 0.5f;
			}
			if (screenPoint.x < 0f)
			{
				screenPoint.x = bgWidth / 2f;
			}
			if (screenPoint.x + bgWidth > (float)ScreenTool.width)
			{
				screenPoint.x = ScreenTool.width - 20;
			}
			// Keeps the background's full height above the bottom edge and pulls the panel back
			// below the top edge.
			if (screenPoint.y - bgHeight < 0f)
			{
				screenPoint.y = bgHeight;
			}
			if (screenPoint.y > (float)ScreenTool.height)
			{
				screenPoint.y = ScreenTool.height - 20;
			}
			rootTransform.position = UICamera.currentCamera.ScreenToWorldPoint(screenPoint);
		}
		else
		{
			// Without a reference object the panel goes to the screen's centre, (0.5, 0.5) in
			// viewport coordinates.
			Vector3 viewport = new Vector3(0.5f, 0.5f, 0f);
			rootTransform.position = UICamera.currentCamera.ViewportToWorldPoint(viewport);
		}
	}

	private void OnClose()
	{
		UIManager.Instance.CloseScene(this);
	}

	private void OnClickBg(GameObject go)
	{
		OnClose();
	}

	/// <summary>
	/// m_opt is set before the callback so that Default can switch on it, and the panel closes
	/// whether or not the pick was handled.
	/// </summary>
	private void OnSelectOption(GameObject go)
	{
		if (m_isLocalPlayer)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.chat_can_not_opt_lp_self));
			return;
		}
		uint optionBit = (uint)go.GetComponent<UIEventListener>().parameter;
		m_opt = (TOption)optionBit;
		if (onOption == null || !onOption((TOption)optionBit, m_selectID, m_code, m_selectName))
		{
			Default();
		}
		OnClose();
	}

	private void OnSelectOptionEx(GameObject go)
	{
		if (m_isLocalPlayer)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.chat_can_not_opt_lp_self));
			return;
		}
		int ex = (int)go.GetComponent<UIEventListener>().parameter;
		m_opt = TOption.Ex;
		if (onOption == null || !onOption(TOption.Ex, m_selectID, m_code, m_selectName, ex))
		{
			Default();
		}
		OnClose();
	}

	/// <summary>
	/// Ex, Fly and SendMail have no built-in action. AddTeam sends op 2 when the local player
	/// already has team info and op 15 otherwise. SendFlower also calls the static Close itself
	/// after opening the gift view.
	/// </summary>
	private void Default()
	{
		switch (m_opt)
		{
		case TOption.AddFriend:
			if (!string.IsNullOrEmpty(m_selectName))
			{
				Singleton<FriendsManager>.Instance.RequestAddFriend(m_selectID);
			}
			break;
		case TOption.Chat:
			if (!string.IsNullOrEmpty(base.name))
			{
				Singleton<FriendsManager>.Instance.RequestChatWithOther(m_selectID);
			}
			break;
		case TOption.CheckInfo:
			Singleton<CheckOtherManager>.Instance.RequestOther(m_selectID, CheckOtherType.Role);
			break;
		case TOption.AddTeam:
			if (Singleton<NewTeamManager>.Instance.myTeamInfo != null)
			{
				Singleton<NewTeamManager>.Instance.RequestTeamOp(2, m_selectID, 0uL);
			}
			else
			{
				Singleton<NewTeamManager>.Instance.RequestTeamOp(15, m_selectID, 0uL);
			}
			break;
		case TOption.ApplyInTeam:
			Singleton<TeamManager>.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_ApplyIn, m_selectID);
			break;
		case TOption.DelFriend:
			Singleton<FriendsManager>.Instance.DelFriendComfirm(m_selectID, m_selectName);
			break;
		case TOption.BlackList:
			Singleton<FriendsManager>.Instance.AddToBlackListComfirm(m_selectID, m_selectName);
			break;
		case TOption.SendFlower:
			Singleton<FriendsManager>.Instance.OpenGift(m_selectID);
			Close();
			break;
		case TOption.Fly:
			break;
		}
	}
}
