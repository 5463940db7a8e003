/*
 * Shows a chat filter panel with one toggle row for each of five chat channels. Open, IsOpen and
 * Close find the single loaded instance through UIManager; Open reuses and reactivates it instead
 * of loading the prefab again. After loading, InitSetting stores each row's channel number in the
 * row's listener and keeps a link to its check mark. OnSetting reads that number back on a click,
 * flips the flag in the settings array from ChatManager, updates the check mark and sends the
 * matching server setting.
 */
using UnityEngine;
using Common;

public class ChatSettingPanel : UIScene
{
	[SerializeField]
	private Transform[] m_sel = new Transform[7];

	private bool m_isChanged = false;
	/// <summary>
	/// Indexed by ChatChannel value; each toggle writes into the array that ChatManager.setting
	/// returned when the panel loaded.
	/// </summary>
	private bool[] m_setting;

	/// <summary>
	/// Sets the z offset of -5 only on first load; a reopened instance keeps its current position
	/// and is just reactivated.
	/// </summary>
	public static ChatSettingPanel Open()
	{
		ChatSettingPanel scene = Common.UIManager.Instance.FindUISceneByType<ChatSettingPanel>();
		if (scene == null)
		{
			scene = Common.UIManager.Instance.OpenScene<ChatSettingPanel>("UI/Panel/ChatSystem/ChatSetting", false);
			scene.rootTransform.localPosition = new Vector3(0, 0, -5);
		}
		else
		{
			scene.rootGameObject.SetActive(true);
		}
		return scene;
	}

	/// <summary>
	/// A loaded but inactive instance counts as closed.
	/// </summary>
	public static bool IsOpen()
	{
		ChatSettingPanel scene = Common.UIManager.Instance.FindUISceneByType<ChatSettingPanel>();
		return (scene != null && scene.rootGameObject.activeSelf);
	}

	/// <summary>
	/// Does nothing when no instance is loaded.
	/// </summary>
	public static void Close()
	{
		ChatSettingPanel scene = Common.UIManager.Instance.FindUISceneByType<ChatSettingPanel>();
		if (scene != null)
		{
			scene.OnClose(null);
		}
	}

	protected override void OnUIResLoaded()
	{
		m_isChanged = false;
		m_setting = Singleton<ChatManager>.Instance.setting;

		// Both the close button and the background close the panel, and a missing node is skipped.
		Transform node = rootTransform.FindChild("Anchor/Offset/Close");
		if (node != null)
		{
			UIEventListener.Get(node.gameObject).onClick += OnClose;
		}
		node = rootTransform.FindChild("Anchor/Offset/Background");
		if (node != null)
		{
			UIEventListener.Get(node.gameObject).onClick += OnClose;
		}
		
		InitSetting();
	}

	/// <summary>
	/// Every row follows the same steps: store the channel number in listener.parameter, hook
	/// OnSetting, and match the check mark to the current flag. That stored number is the only link
	/// OnSetting has back to the channel.
	/// </summary>
	private void InitSetting()
	{
		Transform list = rootTransform.FindChild("Anchor/Offset/Panel/grid");
		//系统
		Transform item = list.FindChild("System");
		Transform sel = null;
		if (item != null)
		{
			UIEventListener listener = UIEventListener.Get(item.gameObject);
			listener.parameter = ((int)ChatChannel.SYSTEM);
			listener.onClick += OnSetting;
			sel = item.FindChild("Select");
			if (sel) sel.gameObject.SetActive(m_setting[(int)listener.parameter]);
		}
		m_sel[(int)ChatChannel.SYSTEM] = sel;
		//工会
		item = list.FindChild("Guild");
		sel = null;
		if (item != null)
		{
			UIEventListener listener = UIEventListener.Get(item.gameObject);
			listener.parameter = ((int)ChatChannel.CLIQUE);
			listener.onClick += OnSetting;
			sel = item.FindChild("Select");
			if (sel) sel.gameObject.SetActive(m_setting[(int)listener.parameter]);
		}
		m_sel[(int)ChatChannel.CLIQUE] = sel;
		//私聊
		item = list.FindChild("Private");
		sel = null;
		if (item != null)
		{
			UIEventListener listener = UIEventListener.Get(item.gameObject);
			listener.parameter = ((int)ChatChannel.PRIVATE);
			listener.onClick += OnSetting;
			sel = item.FindChild("Select");
			if (sel) sel.gameObject.SetActive(m_setting[(int)listener.parameter]);
		}
		m_sel[(int)ChatChannel.PRIVATE] = sel;
		//队伍
		item = list.FindChild("Team");
		sel = null;
		if (item != null)
		{
			UIEventListener listener = UIEventListener.Get(item.gameObject);
			listener.parameter = ((int)ChatChannel.TEAM);
			listener.onClick += OnSetting;
			sel = item.FindChild("Select");
			if (sel) sel.gameObject.SetActive(m_setting[(int)listener.parameter]);
		}
		m_sel[(int)ChatChannel.TEAM] = sel;
		//世界
		item = list.FindChild("World");
		sel = null;
		if (item != null)
		{
			UIEventListener listener = UIEventListener.Get(item.gameObject);
			listener.parameter = ((int)ChatChannel.WORLD);
			listener.onClick += OnSetting;
			sel = item.FindChild("Select");
			if (sel) sel.gameObject.SetActive(m_setting[(int)listener.parameter]);
		}
		m_sel[(int)ChatChannel.WORLD] = sel;
		
		// Lays the grid out again after setup, so absent rows leave no gaps.
		list.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Example: a Team row whose flag is true becomes false, its check mark is hidden, and
	/// PlayerBitVar_TeamChatMsg is sent as false.
	/// </summary>
	private void OnSetting(GameObject go)
	{
		UIEventListener listener = go.transform.GetComponent<UIEventListener>();
		if (listener)
		{
			int index = (int)listener.parameter;
			m_setting[index] = !m_setting[index];
			if (m_sel[index])
			{
				m_sel[index].gameObject.SetActive(m_setting[index]);
			}

			// The Guild row uses the CLIQUE channel number and maps to the guild server setting.
			switch ((ChatChannel)index)
			{
			case ChatChannel.WORLD:
				Singleton<GameSettingData>.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg, m_setting[(int)ChatChannel.WORLD]);
				break;
			case ChatChannel.PRIVATE:
				Singleton<GameSettingData>.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg, m_setting[(int)ChatChannel.PRIVATE]);
				break;
			case ChatChannel.TEAM:
				Singleton<GameSettingData>.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg, m_setting[(int)ChatChannel.TEAM]);
				break;
			case ChatChannel.CLIQUE:
				Singleton<GameSettingData>.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg, m_setting[(int)ChatChannel.CLIQUE]);
				break;
			case ChatChannel.SYSTEM:
				Singleton<GameSettingData>.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_SystemMsg, m_setting[(int)ChatChannel.SYSTEM]);
				break;
			default:
				break;
			}
		}
	}

	private void OnClose(GameObject go)
	{
		Common.UIManager.Instance.CloseScene(this);
	}
}
