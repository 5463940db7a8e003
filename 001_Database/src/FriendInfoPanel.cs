/*
 * A UI scene showing a friend's details, with a row of action buttons. Init finds each child by a
 * fixed path under rootTransform and binds its click to a handler. It shows or hides each button
 * according to m_type, and caches the starting text of the level, force and guild labels as format
 * strings. Every click handler closes this panel through the UI manager. The check-info, chat and
 * mail handlers also close the FriendsPanel scene if one is found. The static Close lets outside
 * code shut the panel without holding a reference to it.
 */
using UnityEngine;

/// <summary>
/// 好友详细信息界面
/// </summary>
class FriendInfoPanel : UIScene
{
	/// <summary>
	/// Finds the current FriendInfoPanel through the UI manager's type lookup and closes it. When
	/// no such scene is found, nothing happens.
	/// </summary>
	public static void Close()
	{
        FriendInfoPanel panel = Common.UIManager.Instance.FindUISceneByType<FriendInfoPanel>(false);
        if (panel != null)
        {
            panel.OnClose();
        }
	}
	/// <summary>
	/// Gives this scene to the UI manager to close. Every click handler below ends up here.
	/// </summary>
	private void OnClose()
	{
        Common.UIManager.Instance.CloseScene(this, true);
	}
	
	/// <summary>
	/// Binds the close button and the action buttons by their hierarchy paths, and reads the info
	/// labels. Because button visibility depends on m_type, m_type has to be set before Init runs.
	/// </summary>
	private void Init()
	{
		GameObject go = null;
		// close
		go = rootTransform.FindChild("Anchor/Title/Close").gameObject;
		if (go != null)
		{
			UIEventListener.Get(go).onClick = OnClose;
		}
		// head
		UISprite	picHead = rootTransform.FindChild("Anchor/Info/playerhead/Icon").GetComponent<UISprite>();
		UILabel     name	= rootTransform.FindChild("Anchor/Info/Name").GetComponent<UILabel>();
		UILabel     level	= rootTransform.FindChild("Anchor/Info/Level").GetComponent<UILabel>();
		// The label's text is taken as a format string only while the cached field is still null.
		// A second Init call therefore keeps the first text read rather than replacing it.
		if (level != null && m_formatLevel == null)
		{
		    m_formatLevel = level.text;
		}
		UILabel     force	= rootTransform.FindChild("Anchor/Info/Force").GetComponent<UILabel>();
		if (force != null && m_formatForce == null)
		{
		    m_formatForce = force.text;
		}
		UILabel     guild	= rootTransform.FindChild("Anchor/Info/Guild").GetComponent<UILabel>();
		if (guild != null && m_formatGuild == null)
		{
		    m_formatGuild = guild.text;
		}
		
		// 查看信息
        go = rootTransform.FindChild("Anchor/Button/CheckInfo").gameObject;
        if (go != null)
        {
            UIEventListener.Get(go).onClick = OnCheckInfo;
        }
        
        // 组队
        go = rootTransform.FindChild("Anchor/Button/Team").gameObject;
        if (go != null)
        {
            // Team, Chat, Mail, Go and Black are shown for every type except the black-list type.
            // DelBlack, bound below, is the reverse and shows only for the black-list type.
            go.SetActive(m_type != TFriendType.EFriendType_Black);
            UIEventListener.Get(go).onClick = OnTeam;
            // 未开放
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                PelnoTra.LocalPlayer localplayer = scene.GetLocalPlayer();
                if (localplayer != null && localplayer.props != null && Database.CfgmainMenu.Get((int)TMenuType.Team) != null)
                { 
                    int iLevel = localplayer.props.GetBaseProp<int>(RolebaseAttribute.Level);
                }
            }
        }

        // 删除黑名单
        go = rootTransform.FindChild("Anchor/Button/DelBlack").gameObject;
        if (go != null)
        {
            go.SetActive(m_type == TFriendType.EFriendType_Black);
            UIEventListener.Get(go).onClick = OnDelBlack;
        }

        // 聊天
        go = rootTransform.FindChild("Anchor/Button/Chat").gameObject;
        if (go != null)
        {
            go.SetActive(m_type != TFriendType.EFriendType_Black);
            UIEventListener.Get(go).onClick = OnChat;
        }

        // 邮件
        go = rootTransform.FindChild("Anchor/Button/Mail").gameObject;
        if (go != null)
        {
            go.SetActive(m_type != TFriendType.EFriendType_Black);
            UIEventListener.Get(go).onClick = OnMail;
        }

        // 寻路
        go = rootTransform.FindChild("Anchor/Button/Go").gameObject;
        if (go != null)
        {
            go.SetActive(m_type != TFriendType.EFriendType_Black);
            UIEventListener.Get(go).onClick = OnGo;
        }

        // 添加
        go = rootTransform.FindChild("Anchor/Button/Add").gameObject;
        if (go != null)
        {
            // Add shows only for the nearby type, so a black-listed, friend or temporary entry
            // never offers it.
            go.SetActive(m_type == TFriendType.EFriendType_Nearby);
            UIEventListener.Get(go).onClick = OnAdd;
        }

        // 删除
        go = rootTransform.FindChild("Anchor/Button/Del").gameObject;
        if (go != null)
        {
            // Delete shows only for the friend and temporary types. For example, a nearby entry
            // shows Add instead, and a black-list entry shows DelBlack.
            go.SetActive(m_type == TFriendType.EFriendType_Friend || m_type == TFriendType.EFriendType_Temp);
            UIEventListener.Get(go).onClick = OnDel;
        }

        // 黑名单
        go = rootTransform.FindChild("Anchor/Button/Black").gameObject;
        if (go != null)
        {
            go.SetActive(m_type != TFriendType.EFriendType_Black);
            UIEventListener.Get(go).onClick = OnBlack;
        }
	}

	// >>>>>> click event
	private void OnClose(GameObject go)
	{
		// Adapts the parameterless close to the click delegate's GameObject signature.
		OnClose();
	}
	private void OnCheckInfo(GameObject go)
	{
		// Closes this panel first, then closes the FriendsPanel too if one is found. The chat and
		// mail handlers repeat this same two-step order.
		OnClose();
		FriendsPanel panel = Common.UIManager.Instance.FindUISceneByType<FriendsPanel>(false);
        // Unity's bool conversion on the component is false both for null and for a destroyed
        // object, so a torn-down panel is skipped.
        if (panel)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
	}
	/// <summary>
	/// Like the other single-step handlers below, this only closes this panel.
	/// </summary>
	private void OnTeam(GameObject go)
	{
		OnClose();
	}
	private void OnBeTeam(GameObject go)
	{
		OnClose();
	}
	private void OnDelBlack(GameObject go)
	{
		OnClose();
	}
	private void OnChat(GameObject go)
	{
		OnClose();
		FriendsPanel panel = Common.UIManager.Instance.FindUISceneByType<FriendsPanel>(false);
        if (panel)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
	}
	private void OnMail(GameObject go)
	{
		OnClose();
		FriendsPanel panel = Common.UIManager.Instance.FindUISceneByType<FriendsPanel>(false);
        if (panel)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
	}
	private void OnGo(GameObject go)
	{
		OnClose();
	}
	private void OnAdd(GameObject go)
	{
		OnClose();
	}
	private void OnDel(GameObject go)
	{
		OnClose();
	}
	private void OnBlack(GameObject go)
	{
		OnClose();
	}
	// <<<<<<

	///////////////////////////////////////
	private TFriendType m_type;
	private bool        m_isLocalPlayer;
	/// <summary>
	/// The level, force and guild label texts as first read from the layout, cached by Init.
	/// </summary>
	private string      m_formatLevel;
	private string      m_formatForce;
	private string      m_formatGuild;
}
