/*
 * Fills one row of a friends list from either a regular friend record or a cross-server record,
 * and connects the row's buttons to friend requests. SetData stores the record and list type,
 * names the GameObject after the friend id, then calls the matching SetupUI2 overload. That
 * overload fills labels and icons, shows or hides buttons by type, and attaches click handlers
 * whose listener parameter carries the id or the whole record. The handlers read those parameters,
 * or the stored fields, to call FriendsManager or open panels. Awake subscribes to global events
 * and OnDestroy removes them; the picture and closeness handlers act only when the event's id
 * matches the stored record.
 */
using Common;
using Friends;
using Network.Messages;
using System;
using UnityEngine;

public class NewFriendsListComponent : MonoBehaviour
{
    /// <summary>
    /// Holds the row's record when it was filled from a regular friend; SetData for regular friends
    /// also clears m_dataCross, so only this one stays set.
    /// </summary>
    private Friend2InfoFormal m_data;
    /// <summary>
    /// Holds the row's record when it was filled from a cross-server friend. The cross overload of
    /// SetData does not clear m_data, so both can be set at once; OnPicDownloadHandler then uses
    /// this one because it checks it second.
    /// </summary>
    private Network.Messages.Friend2InfoCross m_dataCross;
    /// <summary>
    /// Set by SetData and read later by click handlers and the closeness handler, so they see the
    /// type current at click time rather than the type in effect when the handler was attached.
    /// </summary>
    private TFriendType m_type;
    private ulong roleId = 0;

    /// <summary>
    /// Subscribes to three events. FriendsManager may be absent, so its closeness event is only
    /// hooked when an instance exists.
    /// </summary>
    private void Awake()
    {
        Game.Sig.Friend.slot_OnFriendInfoChanged += new Game.SigDef.OnFriendInfoChanged(this.InfoChangedEvent);
        RoleHeadPicManager.Instance.onPicDownload += new RoleHeadPicManager.OnPicDownload(this.OnPicDownloadHandler);
        if (FriendsManager.Instance != null)
        {
            FriendsManager.Instance.onUpdateCurrentChatCloseness += new FriendsManager.UpdateCloseness(this.OnUpdateCurrentChatCloseness);
        }
    }

    /// <summary>
    /// Removes each subscription Awake added, so the event sources stop calling a destroyed row.
    /// Removal with a new delegate works because delegates compare equal by target and method.
    /// </summary>
    private void OnDestroy()
    {
        Game.Sig.Friend.slot_OnFriendInfoChanged -= new Game.SigDef.OnFriendInfoChanged(this.InfoChangedEvent);
        if (FriendsManager.Instance != null)
        {
            FriendsManager.Instance.onUpdateCurrentChatCloseness -= new FriendsManager.UpdateCloseness(this.OnUpdateCurrentChatCloseness);
        }
        if (RoleHeadPicManager.Instance != null)
        {
            RoleHeadPicManager.Instance.onPicDownload -= new RoleHeadPicManager.OnPicDownload(this.OnPicDownloadHandler);
        }
    }

    /// <summary>
    /// The GameObject is renamed to the friend id in decimal, for example id 10086 becomes "10086".
    /// </summary>
    public void SetData(Friend2InfoFormal info, TFriendType type, UIScrollView scrollView)
    {
        this.m_data = info;
        this.m_dataCross = null;
        this.m_type = type;
        base.gameObject.name = info.m_base.m_simple.m_id.ToString();
        this.SetupUI2(this.m_data, type, scrollView);
    }

	public void SetData(Network.Messages.Friend2InfoCross info, TFriendType type, UIScrollView scrollView)
	{
		this.m_dataCross = info;
		this.m_type = type;
		base.gameObject.name = info.m_id.ToString();
		this.SetupUI2(this.m_dataCross, type, scrollView);
	}

    /// <summary>
    /// A zero m_code is treated as offline throughout: the head icon is greyed and the online label
    /// shows the last-online tip instead of the online text.
    /// </summary>
    private void SetupUI2(Friend2InfoFormal info, TFriendType type, UIScrollView scrollView)
    {
        if (info != null)
        {
            // Runs the picture check at once, so the real head picture shows if it is already
            // available; otherwise the sprite icon set below remains visible.
            this.OnPicDownloadHandler(info.m_base.m_simple.m_id);
            UISprite headIcon = base.transform.FindChild("headIcon").GetComponent<UISprite>();
            if (headIcon != null)
            {
                PlayerCareer.SetHeadIcon(info.m_base.m_simple.m_race, info.m_base.m_simple.m_sex, (int) info.m_base.m_simple.m_career, info.m_base.m_simple.m_head, headIcon);
                headIcon.color = (info.m_base.m_code == 0L) ? Color.gray : Color.white;
            }
            UILabel nameLabel = base.transform.FindChild("detail/name").GetComponent<UILabel>();
            UILabel selectNameLabel = base.transform.FindChild("select/name").GetComponent<UILabel>();
            if (nameLabel != null)
            {
                nameLabel.text = info.m_base.m_simple.m_name;
            }
            // The "select" child mirrors the "detail" labels, so the highlighted state shows the
            // same name, and the same online text further down.
            selectNameLabel.text = nameLabel.text;
            UILabel levelLabel = base.transform.FindChild("lv").GetComponent<UILabel>();
            if (levelLabel != null)
            {
                levelLabel.text = info.m_base.m_simple.m_level.ToString();
            }
            UISprite careerSprite = base.transform.Find("detail/career").GetComponent<UISprite>();
            if (careerSprite != null)
            {
                careerSprite.spriteName = PlayerCareer.GetCareerIcon((int) info.m_base.m_simple.m_career, true);
            }
            GameObject serverLabel = base.transform.Find("detail/ServerLabel").gameObject;
            GameObject selectServerLabel = base.transform.Find("select/ServerLabel").gameObject;
            // Regular friends carry no server name, so both server labels are hidden. The cross
            // overload turns them back on, which matters when a row object is filled again with
            // the other kind of record.
            serverLabel.SetActive(false);
            selectServerLabel.SetActive(false);
            UISprite sexSprite = base.transform.Find("detail/sex").GetComponent<UISprite>();
            if (sexSprite)
            {
                sexSprite.spriteName = PlayerCareer.GetSexIcon(info.m_base.m_simple.m_sex);
            }
            UILabel onlineLabel = base.transform.Find("detail/onlineLabel").GetComponent<UILabel>();
            UILabel selectOnlineLabel = base.transform.Find("select/onlineLabel").GetComponent<UILabel>();
            // Last-online time is stored as seconds after GameTime.beginAt. For example, 3600
            // gives beginAt plus one hour, which GetLastOnlineTip turns into display text.
            DateTime time = GameTime.beginAt.AddSeconds((double) info.m_base.m_timeLastOnline);
            onlineLabel.text = (info.m_base.m_code == 0L) ? FriendsManager.GetLastOnlineTip(time) : Locale.TextManager.GetText_S(Locale.TextDef.guild_lobby_online);
            // Blocked entries show no online status, in either the detail or the select view.
            onlineLabel.gameObject.SetActive(type != TFriendType.EFriendType_Black);
            selectOnlineLabel.text = onlineLabel.text;
            selectOnlineLabel.gameObject.SetActive(type != TFriendType.EFriendType_Black);
            UILabel charmLabel = base.transform.Find("detail/CharmLabel").GetComponent<UILabel>();
            // Closeness is shown only on rows of the friend type. Concatenating with an empty
            // string turns the number into text, so a closeness of 25 becomes "25".
            // OnUpdateCurrentChatCloseness later refreshes the label with the same rule.
            if (type == TFriendType.EFriendType_Friend)
            {
                charmLabel.gameObject.SetActive(true);
                string closeness = "";
                charmLabel.text = closeness + info.m_closeness;
            }
            else
            {
                charmLabel.gameObject.SetActive(false);
            }
            GameObject getPowerBtn = base.transform.Find("getPowerBtn").gameObject;
            if (getPowerBtn)
            {
                // The collect button is visible only when this friend has given points
                // (m_isBeGiveAP) and they have not been collected yet (m_isGainAP false). Its
                // collider is switched off once they have been collected.
                getPowerBtn.SetActive(!info.m_isGainAP && info.m_isBeGiveAP);
                UISprite getPowerSprite = getPowerBtn.GetComponent<UISprite>();
                BoxCollider getPowerCollider = getPowerBtn.GetComponent<BoxCollider>();
                if (info.m_isGainAP)
                {
                    getPowerCollider.enabled = false;
                }
                else
                {
                    getPowerSprite.spriteName = "Btn_Power_Out";
                    getPowerCollider.enabled = true;
                }
                UIEventListener getPowerListener = UIEventListener.Get(getPowerBtn);
                getPowerListener.onClick = new UIEventListener.VoidDelegate(this.OnGetPower);
                // The friend id is boxed into the listener parameter; OnGetPower reads it back
                // with a ulong cast.
                getPowerListener.parameter = info.m_base.m_simple.m_id;
            }
            GameObject powerBtn = base.transform.FindChild("powerBtn").gameObject;
            if (powerBtn != null)
            {
                // The give button is hidden regardless of m_isGiveAP. Its sprite, collider and
                // click handler are still set, so OnAPGive would run only if something else
                // activates the button.
                powerBtn.SetActive(false);
                UISprite powerSprite = powerBtn.GetComponent<UISprite>();
                BoxCollider powerCollider = powerBtn.GetComponent<BoxCollider>();
                if (info.m_isGiveAP)
                {
                    powerSprite.spriteName = "Btn_Power_In";
                    powerCollider.enabled = false;
                }
                else
                {
                    powerSprite.spriteName = "Btn_Power_In";
                    powerCollider.enabled = true;
                }
                UIEventListener powerListener = UIEventListener.Get(powerBtn);
                powerListener.onClick = new UIEventListener.VoidDelegate(this.OnAPGive);
                powerListener.parameter = info.m_base.m_simple.m_id;
            }
            GameObject headBg = base.transform.FindChild("headBg").gameObject;
            if (headBg != null)
            {
                UIEventListener headBgListener = UIEventListener.Get(headBg);
                // For blocked entries no handler is assigned here, so an onClick attached by an
                // earlier SetData on this same object is kept.
                if (type != TFriendType.EFriendType_Black)
                {
                    headBgListener.onClick = new UIEventListener.VoidDelegate(this.OnInfo);
                    headBgListener.parameter = info.m_base.m_simple.m_id;
                }
            }
            GameObject addBtn = base.transform.Find("addBtn").gameObject;
            if (addBtn)
            {
                UIEventListener addListener = UIEventListener.Get(addBtn);
                addListener.onClick = new UIEventListener.VoidDelegate(this.OnAdd);
                addListener.parameter = info.m_base.m_simple.m_id;
            }
            // The add button shows only on temporary-type rows, and the delete button only on
            // blocked rows, where it calls RequestRemoveBlack.
            addBtn.SetActive(type == TFriendType.EFriendType_Temp);
            GameObject deleteBtn = base.transform.Find("deleteBtn").gameObject;
            if (deleteBtn)
            {
                UIEventListener deleteListener = UIEventListener.Get(deleteBtn);
                deleteListener.onClick = new UIEventListener.VoidDelegate(this.OnDelete);
                deleteListener.parameter = info.m_base.m_simple.m_id;
            }
            deleteBtn.SetActive(type == TFriendType.EFriendType_Black);
            GameObject background = base.transform.Find("Background").gameObject;
            background.GetComponent<UIDragScrollView>().scrollView = scrollView;
            // The lambda captures this record but reads m_type when clicked. It shows the select
            // overlay and then finds the friends panel. Non-blocked rows get both the current-chat
            // info and the chat grid; blocked rows get only the current-chat info.
            UIEventListener.Get(background).onClick = o => {
                GameObject select = base.transform.Find("select").gameObject;
                select.SetActive(true);
                NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
                if (panel && (m_type != TFriendType.EFriendType_Black))
                {
                    panel.InitCurrentChatFriendInfo(info, select, m_type);
                    panel.chat.InitChatGrid(info);
                }
                else if (m_type == TFriendType.EFriendType_Black)
                {
                    panel.InitCurrentChatFriendInfo(info, select, m_type);
                }
            };
        }
    }

	/// <summary>
	/// Cross-server rows reuse the same child layout. A zero m_whereis plays the role of a zero
	/// m_code: greyed icon and last-online tip.
	/// </summary>
	private void SetupUI2(Network.Messages.Friend2InfoCross info, TFriendType type, UIScrollView scrollView)
	{
		if (info != null)
		{
			this.OnPicDownloadHandler(info.m_id);
			UISprite headIcon = base.transform.FindChild("headIcon").GetComponent<UISprite>();
			if (headIcon != null)
			{
				PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head, headIcon);
				headIcon.color = ((info.m_whereis == 0) ? Color.gray : Color.white);
			}
			UILabel nameLabel = base.transform.FindChild("detail/name").GetComponent<UILabel>();
			UILabel selectNameLabel = base.transform.FindChild("select/name").GetComponent<UILabel>();
			if (nameLabel != null)
			{
				nameLabel.text = info.m_name;
			}
			selectNameLabel.text = nameLabel.text;
			UILabel levelLabel = base.transform.FindChild("lv").GetComponent<UILabel>();
			if (levelLabel != null)
			{
				levelLabel.text = info.m_level.ToString();
			}
			UISprite careerSprite = base.transform.Find("detail/career").GetComponent<UISprite>();
			if (careerSprite != null)
			{
				careerSprite.spriteName = PlayerCareer.GetCareerIcon((int)info.m_career, true);
			}
			UISprite sexSprite = base.transform.Find("detail/sex").GetComponent<UISprite>();
			if (sexSprite)
			{
				sexSprite.spriteName = PlayerCareer.GetSexIcon(info.m_sex);
			}
			// The server labels are activated before the null check on serverLabel, and the select
			// copy takes its text from the detail label.
			UILabel serverLabel = base.transform.Find("detail/ServerLabel").GetComponent<UILabel>();
			UILabel selectServerLabel = base.transform.Find("select/ServerLabel").GetComponent<UILabel>();
			serverLabel.gameObject.SetActive(true);
			selectServerLabel.gameObject.SetActive(true);
			if (serverLabel)
			{
				serverLabel.text = info.m_server;
			}
			selectServerLabel.text = serverLabel.text;
			UILabel onlineLabel = base.transform.Find("detail/onlineLabel").GetComponent<UILabel>();
			UILabel selectOnlineLabel = base.transform.Find("select/onlineLabel").GetComponent<UILabel>();
			DateTime dateTime = GameTime.beginAt.AddSeconds((double)info.m_timeLastOnline);
			onlineLabel.text = ((info.m_whereis == 0) ? FriendsManager.GetLastOnlineTip(dateTime) : Locale.TextManager.GetText_S(Locale.TextDef.guild_lobby_online));
			onlineLabel.gameObject.SetActive(type != TFriendType.EFriendType_Black);
			selectOnlineLabel.text = onlineLabel.text;
			selectOnlineLabel.gameObject.SetActive(type != TFriendType.EFriendType_Black);
			// Closeness, both power buttons and the add button have no meaning for cross-server
			// rows, so they are hidden. Delete is always shown.
			base.transform.Find("detail/CharmLabel").GetComponent<UILabel>().gameObject.SetActive(false);
			base.transform.Find("getPowerBtn").gameObject.SetActive(false);
			base.transform.FindChild("powerBtn").gameObject.SetActive(false);
			GameObject headBg = base.transform.FindChild("headBg").gameObject;
			if (headBg != null)
			{
				UIEventListener headBgListener = UIEventListener.Get(headBg);
				if (type != TFriendType.EFriendType_Black)
				{
					headBgListener.onClick = new UIEventListener.VoidDelegate(this.OnCrossInfo);
					headBgListener.parameter = info.m_id;
				}
			}
			base.transform.Find("addBtn").gameObject.SetActive(false);
			GameObject deleteBtn = base.transform.Find("deleteBtn").gameObject;
			if (deleteBtn)
			{
				UIEventListener deleteListener = UIEventListener.Get(deleteBtn);
				deleteListener.onClick = new UIEventListener.VoidDelegate(this.OnDeleteCross);
				// Unlike the regular overload, the whole record is stored as the parameter,
				// because OnDeleteCross needs both the id and the name for its confirmation
				// message.
				deleteListener.parameter = info;
			}
			deleteBtn.SetActive(true);
			GameObject background = base.transform.Find("Background").gameObject;
			background.GetComponent<UIDragScrollView>().scrollView = scrollView;
			// Blocked cross-server rows ignore background clicks entirely, so even the select
			// overlay is not shown for them.
			UIEventListener.Get(background).onClick = delegate(GameObject o)
			{
				if (this.m_type == TFriendType.EFriendType_Black)
				{
					return;
				}
				GameObject select = base.transform.Find("select").gameObject;
				select.SetActive(true);
				NewFriendsPanel newFriendsPanel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
				if (newFriendsPanel)
				{
					newFriendsPanel.InitCurrentChatFriendInfo(info, select, this.m_type);
					newFriendsPanel.chat.InitChatGrid(info);
				}
			};
		}
	}

    /// <summary>
    /// Sends the friend operation with code 1 for the id stored on the clicked button.
    /// </summary>
    private void OnAPGive(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            ulong parameter = (ulong) listener.parameter;
            FriendsManager.Instance.RequestFriendOpration(parameter, 1, null, null);
        }
    }

    /// <summary>
    /// Same request path as OnAPGive, but with operation code 2.
    /// </summary>
    private void OnGetPower(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            ulong parameter = (ulong) listener.parameter;
            FriendsManager.Instance.RequestFriendOpration(parameter, 2, null, null);
        }
    }

    /// <summary>
    /// Closes the FriendsPanel scene if one is open. The id read from the listener does not affect
    /// what happens.
    /// </summary>
    private void OnChat(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            ulong friendId = (ulong) listener.parameter;
            FriendsPanel scene = UIManager.Instance.FindUISceneByType<FriendsPanel>(false);
            if (scene)
            {
                UIManager.Instance.CloseScene(scene, true);
            }
        }
    }

	/// <summary>
	/// Opens the info panel from the stored m_data rather than from the clicked id. The two match
	/// because SetupUI2 stores that record's id as the parameter.
	/// </summary>
	private void OnInfo(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener)
		{
			ulong friendId = (ulong)listener.parameter;
			NewFriendInfoPanel.Open(this.m_data, this.m_type, true);
		}
	}

	/// <summary>
	/// Cross-server counterpart of OnInfo, opening the info panel from the stored m_dataCross.
	/// </summary>
	private void OnCrossInfo(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener)
		{
			ulong friendId = (ulong)listener.parameter;
			NewFriendInfoPanel.Open(this.m_dataCross, this.m_type, true);
		}
	}

    private void OnAdd(GameObject obj)
    {
        UIEventListener listener = obj.GetComponent<UIEventListener>();
        if (listener)
        {
            ulong parameter = (ulong) listener.parameter;
            FriendsManager.Instance.RequestAddFriend(parameter);
        }
    }

    private void OnDelete(GameObject obj)
    {
        UIEventListener listener = obj.GetComponent<UIEventListener>();
        if (listener)
        {
            ulong parameter = (ulong) listener.parameter;
            FriendsManager.Instance.RequestRemoveBlack(parameter);
        }
    }

    /// <summary>
    /// Asks for confirmation before deleting a cross-server friend. The request is sent only from
    /// the confirm button's delegate, using the id of the record taken from the listener.
    /// </summary>
    private void OnDeleteCross(GameObject obj)
    {
        Network.Messages.Friend2InfoCross info = new Network.Messages.Friend2InfoCross();
        UIEventListener listener = obj.GetComponent<UIEventListener>();
        if (listener)
        {
            // The as-cast yields null if the parameter is not a cross-server record; the fresh
            // instance above is replaced in either case.
            info = listener.parameter as Network.Messages.Friend2InfoCross;
        }
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.C_4);
        cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        confirmButton.buttonDelegate = o => FriendsManager.Instance.RequestDeleteCrossFriend(info.m_id);
        // The localized message is a format string whose first placeholder receives the friend's
        // name.
        string text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_16), info.m_name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Subscribed in Awake and removed in OnDestroy, but its body is empty, so friend-info change
    /// signals leave the row as drawn.
    /// </summary>
    private void InfoChangedEvent(ulong friendid)
    {
    }

    /// <summary>
    /// Called directly from SetupUI2 and again by RoleHeadPicManager when a picture download
    /// finishes. It acts only when the id matches the row's record. An id of 0 means no record is
    /// set, so nothing is done.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        ulong currentId = 0L;
        if (this.m_data != null)
        {
            currentId = this.m_data.m_base.m_simple.m_id;
        }
        if (this.m_dataCross != null)
        {
            currentId = this.m_dataCross.m_id;
        }
        if ((currentId != 0L) && (currentId == id))
        {
            // When the picture is available, the downloaded texture replaces the sprite icon. When
            // GetRoleHeadPic returns null, the sprite icon is restored and the texture hidden, so
            // one of the two is always visible after a match.
            Texture2D headPic = RoleHeadPicManager.Instance.GetRoleHeadPic(id, true, true);
            if (headPic != null)
            {
                base.transform.FindChild("headIcon").gameObject.SetActive(false);
                base.transform.FindChild("HeadTexture").gameObject.SetActive(true);
                base.transform.FindChild("HeadTexture").GetComponent<UITexture>().mainTexture = headPic;
            }
            else
            {
                base.transform.FindChild("headIcon").gameObject.SetActive(true);
                base.transform.FindChild("HeadTexture").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Handles closeness updates from FriendsManager. Only rows filled from a regular friend record
    /// with the same id react; cross-server rows are skipped because m_data is null for them.
    /// </summary>
    private void OnUpdateCurrentChatCloseness(Friend2InfoFormal info)
    {
        if ((info != null) && (this.m_data != null))
        {
            if (this.m_data.m_base.m_simple.m_id == info.m_base.m_simple.m_id)
            {
                UILabel charmLabel = base.transform.Find("detail/CharmLabel").GetComponent<UILabel>();
                // Repeats the closeness rule from SetupUI2: the label shows the new value on
                // friend-type rows and stays hidden otherwise.
                if (this.m_type == TFriendType.EFriendType_Friend)
                {
                    charmLabel.gameObject.SetActive(true);
                    string str = "";
                    str = str + info.m_closeness;
                    charmLabel.text = str;
                }
                else
                {
                    charmLabel.gameObject.SetActive(false);
                }
            }
        }
    }
}
