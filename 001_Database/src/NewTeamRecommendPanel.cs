/*
 * Lists players the user can invite to a team, in four tabs (nearby, recommended, friends and
 * guild), with an invite button on each row. Resource loading wires the tabs, requests the friend
 * list and subscribes to head-picture downloads. A tab click asks the team manager for another
 * list, and UpdateRoleList redraws rows from the manager's serchPlayers entry for a type. Rows are
 * children of the grid named by index and are reused across redraws, with surplus rows hidden. The
 * static mapID picks both the prefab and what an invite click sends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Network.Messages;
using Network.Protocol;

public class NewTeamRecommendPanel : UIScene
{
    GameObject tmp;
    GameObject nearBtn;
    GameObject recommendBtn;
    GameObject friendBtn;
    GameObject guildBtn;
    UIGrid grid;
    UIScrollView scorll;

    GameObject m_CloseBtn;
    UILabel tips;

    /// <summary>
    /// Static so the value passed to Open is still there when ClickInvite reads it; 0 means a plain
    /// team invite.
    /// </summary>
    static int mapID = 0;
    string m_Bg1Str = "Base_Bg4_1";
    string m_Bg2Str = "Base_Bg4_4";
    /// <summary>
    /// Starts on Friend to match the list requested and the toggle set at load.
    /// </summary>
    private int requestType = (int)ETeamPlayerType.Friend;

    NewTeamManager mgr;

    /// <summary>
    /// Player IDs paired with their row, rebuilt on each non-empty redraw, for routing head-picture
    /// downloads.
    /// </summary>
    List<NewFriendChatPanel.ChatInfoTrans> m_teamList = new List<NewFriendChatPanel.ChatInfoTrans>();

	public static NewTeamRecommendPanel Open(int mID = 0)
	{
        mapID = mID;
		NewTeamRecommendPanel panel = Common.UIManager.Instance.FindUISceneByType<NewTeamRecommendPanel>(false);
		if (panel == null)
        {
            // With no map ID the recommend prefab is loaded, otherwise the invite-friends prefab.
            // An already open panel keeps the prefab it was built from, though mapID is still
            // updated.
            if (mapID == 0)
            {
                panel = Common.UIManager.Instance.OpenScene<NewTeamRecommendPanel>("UI/Panel/NewTeamPanel/NewTeamRecommendPanel", true, true);
            }
            else
            {
                panel = Common.UIManager.Instance.OpenScene<NewTeamRecommendPanel>("UI/Panel/NewTeamPanel/NewTeamInvitefriendsPanel", true, true);
            }
		}
		else
		{
			panel._rootGameObject.SetActive(true);
		}

		return panel;
	}

	public static void Close()
	{
        NewTeamRecommendPanel panel = Common.UIManager.Instance.FindUISceneByType<NewTeamRecommendPanel>(false);
		if (panel != null)
		{
			panel.OnClosed();
		}
	}

    protected override void OnUIResLoaded()
    {
        mgr = NewTeamManager.Instance;
        tmp = _rootTransform.Find("tmp").gameObject;
        nearBtn = _rootTransform.Find("SwitchButton/Near").gameObject;
        recommendBtn = _rootTransform.Find("SwitchButton/Recommend").gameObject;
        friendBtn = _rootTransform.Find("SwitchButton/Friend").gameObject;
        guildBtn = _rootTransform.Find("SwitchButton/Guild").gameObject;
        m_CloseBtn = _rootTransform.Find("close").gameObject;
        grid = _rootTransform.Find("panel/grid").GetComponent<UIGrid>();
        scorll = _rootTransform.Find("panel").GetComponent<UIScrollView>();
        UIEventListener.Get(m_CloseBtn).onClick += (GameObject o) =>
        {
            OnClosed();
        };
        UIEventListener.Get(nearBtn).onClick = ClickRequestRoleList;
        UIEventListener.Get(recommendBtn).onClick = ClickRequestRoleList;
        UIEventListener.Get(friendBtn).onClick = ClickRequestRoleList;
        UIEventListener.Get(guildBtn).onClick = ClickRequestRoleList;
        tips = _rootTransform.Find("tips").GetComponent<UILabel>();
        // The toggle is set to Friend so the selected tab agrees with requestType and with the
        // list just requested.
        mgr.RequestRoleList((int)ETeamPlayerType.Friend);
        friendBtn.GetComponent<UIToggle>().SetValue(true);
        Friends.RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
    }

    /// <summary>
    /// Maps the clicked tab to a list type and requests only on a change. For example, with Friend
    /// selected, clicking Guild sends one request and clicking Guild again sends none.
    /// </summary>
    void ClickRequestRoleList(GameObject obj)
    {
        int old = requestType;
        if (obj == nearBtn && requestType != (int)ETeamPlayerType.NearBy)
        {
            requestType = (int)ETeamPlayerType.NearBy;
        }
        else if (obj == recommendBtn && requestType != (int)ETeamPlayerType.Recommend)
        {
            requestType = (int)ETeamPlayerType.Recommend;
        }
        else if (obj == friendBtn && requestType != (int)ETeamPlayerType.Friend)
        {
            requestType = (int)ETeamPlayerType.Friend;
        }
        else if (obj == guildBtn && requestType != (int)ETeamPlayerType.Guild)
        {
            requestType = (int)ETeamPlayerType.Guild;
        }
        if (old != requestType)
        {
            mgr.RequestRoleList(requestType);
        }
    }

    /// <summary>
    /// Clears any old tip, then fills rows from the cached list for type. A missing or null entry
    /// hides every row and shows the tip for that type.
    /// </summary>
    public void UpdateRoleList(int type)
    {
        tips.text = "";
        List<OnlineMemberSnapshot> ls = null;
        if (mgr.serchPlayers.ContainsKey(type))
        {
            ls = mgr.serchPlayers[type];
        }
        scorll.ResetPosition();
        if (ls == null)
        {
            ClearRoleList(type);
            grid.repositionNow = true;
            return;
        }
        m_teamList.Clear();
        int index = 0;
        for (int i = 0; i < ls.Count; ++i)
        {
            OnlineMemberSnapshot item = ls[i];
            // Row i is looked up by name and created from the tmp template only when absent, so
            // later redraws reuse earlier rows.
            Transform trans = grid.transform.Find(i.ToString());
            if (trans == null)
            {
                trans = NGUITools.AddChild(grid.gameObject, tmp).transform;
                trans.name = i.ToString();
            }
            trans.gameObject.SetActive(true);
            // The extra background shows on odd rows only, giving alternating stripes.
            trans.Find("Bg").gameObject.SetActive(i % 2 != 0);

            PlayerCareer.SetHeadIcon(item.m_race, item.m_sex, (int)item.m_career, item.m_head, trans.Find("head/icon").GetComponent<UISprite>());
            trans.Find("careerIcon").GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon((int)item.m_career, true);
            trans.Find("Name").GetComponent<UILabel>().text = item.m_playerName;
            trans.Find("Power").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.team_string_18), item.m_force);
            trans.Find("friendFlag").gameObject.SetActive(item.m_friendState == 1);
            // The guild flag shows only when the player belongs to a guild and it is the user's
            // own guild.
            trans.Find("guildFlag").GetComponent<UISprite>().enabled = item.m_guildID > 0 && item.m_guildID == Guild.GuildManager.Instance.guildID;
            trans.Find("guildFlag/label").GetComponent<UILabel>().text = string.IsNullOrEmpty(item.m_guildName) ? "" : item.m_guildName;
            trans.Find("level").GetComponent<UILabel>().text = item.m_level.ToString();
            GameObject invitationBtn = trans.Find("invitationBtn").gameObject;
            // Reset because a reused row may carry a button greyed by an earlier invite.
            invitationBtn.GetComponent<UISprite>().color = Color.white;
            invitationBtn.GetComponent<BoxCollider>().enabled = true;
            // The snapshot is stored on the button so ClickInvite knows whom to invite.
            Common.UICustomDataHolder.Get(invitationBtn).data = item;
            UIEventListener.Get(invitationBtn).onClick = ClickInvite;

            index++;
            NewFriendChatPanel.ChatInfoTrans ift = new NewFriendChatPanel.ChatInfoTrans(item.m_playerID, trans);
            if (!m_teamList.Contains(ift))
            {
                m_teamList.Add(ift);
            }
            OnPicDownloadHandler(item.m_playerID);
        }
        // index equals the number of rows filled, so rows from there on are hidden. With an empty
        // list it is 0 and the empty-list tip is shown.
        ClearRoleList(type, index);
        grid.repositionNow = true;
    }

    /// <summary>
    /// Hides the rows named index through childCount minus one. It sets a tip only when nothing was
    /// shown: NearBy, Friend and Guild each have one, Guild differing by whether the user has a
    /// guild, and Recommend is left blank.
    /// </summary>
    private void ClearRoleList(int type, int index = 0)
    {
        for (int i = index; i < grid.transform.childCount; i++)
        {
            Transform trans = grid.transform.Find(i.ToString());
            if (trans != null)
            {
                trans.gameObject.SetActive(false);
            }
        }
        if (index == 0)
        {
            if (type == (int)ETeamPlayerType.NearBy)
            {
                tips.text = TextManager.GetText_S(TextDef.team_string_23);
            }
            else if (type == (int)ETeamPlayerType.Friend)
            {
                tips.text = TextManager.GetText_S(TextDef.team_string_24);
            }
            else if (type == (int)ETeamPlayerType.Guild && Guild.GuildManager.Instance.guildID > 0)
            {
                tips.text = TextManager.GetText_S(TextDef.team_string_25);
            }
            else if (type == (int)ETeamPlayerType.Guild && Guild.GuildManager.Instance.guildID <= 0)
            {
                tips.text = TextManager.GetText_S(TextDef.rank_my_guild_is_null);
            }
        }

    }
    


    void ClickInvite(GameObject obj)
    {
        // Buttons without a snapshot attached are ignored.
        OnlineMemberSnapshot item = Common.UICustomDataHolder.Get(obj).data as OnlineMemberSnapshot;
        if (item == null)
        {
            return;
        }
        // When opened with a map ID and not yet in a team, it sends an invite-to-attend request
        // carrying the map ID and closes the panel. Otherwise it sends a plain team invite and
        // greys that button, so the row cannot be clicked again until a redraw resets it.
        if (mapID != 0 && mgr.myTeamInfo == null)
        {
            mgr.RequestTeamOp((int)CS_Team_OP.CS_TEAM_INVITEATTEND, item.m_playerID, (ulong)mapID);
            Close();
        }
        else
        {
            mgr.RequestTeamOp((int)CS_Team_OP.CS_TEAM_INVITE, item.m_playerID);
            obj.GetComponent<UISprite>().color = Color.grey;
            obj.GetComponent<BoxCollider>().enabled = false;
        }
    }

    protected void OnClosed()
    {
        Common.UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// Same routing as the quick-start panel's handler, but the texture and icon live under the
    /// row's head child.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (m_teamList.Count > 0)
        {
            for (int index = 0; index < m_teamList.Count; ++index)
            {
                if (id == m_teamList[index].sendId)
                {
                    Texture2D headPic = Friends.RoleHeadPicManager.Instance.GetRoleHeadPic(m_teamList[index].sendId);
                    UITexture texture = m_teamList[index].trans.FindChild("head/Texture").GetComponent<UITexture>();
                    GameObject icon = m_teamList[index].trans.FindChild("head/icon").gameObject;
                    if (headPic != null && texture != null)
                    {
                        icon.SetActive(false);
                        texture.gameObject.SetActive(true);
                        texture.mainTexture = headPic;
                    }
                    else
                    {
                        icon.SetActive(true);
                        texture.gameObject.SetActive(false);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Unsubscribes from the download event when the panel is destroyed.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (Friends.RoleHeadPicManager.Instance != null)
        {
            Friends.RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        }
    }
}
