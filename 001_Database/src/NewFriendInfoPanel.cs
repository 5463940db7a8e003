/*
 * Shows one player's profile as a popup with action buttons and sends each button to the friend,
 * team, chat, home or red-envelope systems. The static Open overloads reuse an open panel of this
 * type or load a new one, then call OnOpen, which stores the data in static fields and runs Init
 * for regular profiles or InitCross for cross-server profiles. The data, friend type and
 * isFriendPanel flag are static, so the click handlers, confirmation delegates and the static
 * CreatChat read whatever the last Open stored. Each Init pass sets button visibility from the
 * friend type and game state, then resizes the background to fit the visible buttons.
 */
using System;
using Network;
using Network.Messages;
using UnityEngine;
using Database;
using Locale;
using Object = UnityEngine.Object;
using PelnoTra;
using Common;

internal class NewFriendInfoPanel : UIScene
{
    /// <summary>
    /// Written by every Open overload before anything else. Init uses it to show the delete-friend
    /// button and hide the private-chat button, and InitCross uses it to show the cross delete
    /// button.
    /// </summary>
    private static bool isFriendPanel;
    /// <summary>
    /// Static so the static CreatChat and the confirmation delegates can reach the last regular
    /// profile opened. Only the Formal OnOpen writes it.
    /// </summary>
    private static Friend2InfoFormal m_data;
    /// <summary>
    /// Last cross-server profile opened. Only the Cross OnOpen writes it.
    /// </summary>
    private static Friend2InfoCross m_Crossdata;
    /// <summary>
    /// Picks the Button layout (EFriendType_Friend) or the notFriend layout, and is passed on to
    /// the friends panel when a chat is opened.
    /// </summary>
    private static TFriendType m_type;

    private bool m_isLocalPlayer;
    /// <summary>
    /// Templates captured from the prefab label text the first time Init runs. Later opens format
    /// the stored template, because the label itself then holds already formatted text with no
    /// placeholder left.
    /// </summary>
    private string m_formatLevel;
    private string m_formatForce;
    private string m_formatGuild;
    /// <summary>
    /// Like counter label. It is handed to FriendsManager together with the like request.
    /// </summary>
    private UILabel likeCount;

    /// <summary>
    /// Background height with no button rows. Init and InitCross add one gridCellHeight for every
    /// row of two visible buttons.
    /// </summary>
    private int BgBaseHeight = 80;
    private int gridCellHeight;
    /// <summary>
    /// Wraps bare base info in a Friend2InfoFormal and forwards it to the Formal overload. Null
    /// data opens nothing and returns null, but isFriendPanel is still overwritten.
    /// </summary>
    public static NewFriendInfoPanel Open(Friend2InfoBase data, TFriendType type, bool _isFriendPanel = true)
    {
        isFriendPanel = _isFriendPanel;
        if (data != null)
        {
            return Open(new Friend2InfoFormal() { m_base = data }, type, isFriendPanel);
        }
        return null;
    }

    public static NewFriendInfoPanel Open(Friend2InfoFormal data, TFriendType type, bool _isFriendPanel = true)
    {
        isFriendPanel = _isFriendPanel;
        if (data != null)
        {
            // An already open panel is reactivated and refilled instead of opening a second one.
            NewFriendInfoPanel panel = Common.UIManager.Instance.FindUISceneByType<NewFriendInfoPanel>(false);
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<NewFriendInfoPanel>("UI/Panel/NewFriend/NewFriendInfoPanel", false, true);
                // The z offset is applied only when the scene is freshly opened. A reused panel
                // keeps its current position.
                panel.rootTransform.localPosition = new Vector3(0, 0, -5);
            }
            else
            {
                panel.rootGameObject.SetActive(true);
            }
            panel.OnOpen(data, type);
            return panel;
        }
        return null;
    }

    /// <summary>
    /// Same flow as the Formal overload, but stores cross data and builds the reduced cross layout.
    /// </summary>
    public static NewFriendInfoPanel Open(Friend2InfoCross data, TFriendType type, bool _isFriendPanel = true)
    {
        isFriendPanel = _isFriendPanel;
        if (data != null)
        {
            NewFriendInfoPanel panel = Common.UIManager.Instance.FindUISceneByType<NewFriendInfoPanel>(false);
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<NewFriendInfoPanel>("UI/Panel/NewFriend/NewFriendInfoPanel", false, true);
                panel.rootTransform.localPosition = new Vector3(0, 0, -5);
            }
            else
            {
                panel.rootGameObject.SetActive(true);
            }
            panel.OnOpen(data, type);
            return panel;
        }
        return null;
    }

    /// <summary>
    /// Does nothing when no panel of this type is open.
    /// </summary>
    public static void Close()
    {
        NewFriendInfoPanel newFriendInfoPanel = Common.UIManager.Instance.FindUISceneByType<NewFriendInfoPanel>(false);
        if (newFriendInfoPanel != null)
        {
            newFriendInfoPanel.OnClose();
        }
    }

    /// <summary>
    /// The data and type are stored even when there is no active scene or local player. Init runs
    /// only when the local player's props exist, so otherwise the widgets are left as they were.
    /// </summary>
    private void OnOpen(Friend2InfoFormal data, TFriendType type)
    {
        m_data = data;
        m_type = type;
        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer m_player = scene.GetLocalPlayer();
            if (m_player != null && m_player.props != null)
            {
                ulong id = m_player.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                // Matches by role ID. For example, a local RoleID of 1001 and a profile id of 1001
                // give true.
                m_isLocalPlayer = id == m_data.m_base.m_simple.m_id;

                Init();
            }
        }
    }

    private void OnOpen(Friend2InfoCross data, TFriendType type)
    {
        m_Crossdata = data;
        m_type = type;
        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer m_player = scene.GetLocalPlayer();
            if (m_player != null && m_player.props != null)
            {
                ulong id = m_player.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                m_isLocalPlayer = id == m_Crossdata.m_id;

                InitCross();
            }
        }
    }

    /// <summary>
    /// Most handlers end with this call, so using an action also dismisses the popup.
    /// </summary>
    private void OnClose()
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }

    private void Init()
    {
        // Cell height is always read from the Button grid, and the notFriend background is sized
        // with the same value.
        gridCellHeight = (int)rootTransform.Find("Anchor/Button/btns").GetComponent<UIGrid>().cellHeight;
        rootTransform.Find("Anchor/Button").gameObject.SetActive(m_type == TFriendType.EFriendType_Friend);
        // The cross-server friend type shows the notFriend layout here, as it does in InitCross.
        rootTransform.Find("Anchor/notFriend").gameObject.SetActive(m_type == TFriendType.EFriendType_Temp || m_type == TFriendType.EFriendType_None || m_type == TFriendType.EFriendType_Server || m_type == TFriendType.EFriendType_Friend_cross);

        // Both back sprites close the panel, whichever layout is visible.
        UIEventListener.Get(rootTransform.Find("Anchor/Button/BackSprite").gameObject).onClick = delegate(GameObject o) { OnClose(); };
        UIEventListener.Get(rootTransform.Find("Anchor/notFriend/BackSprite").gameObject).onClick = delegate(GameObject o) { OnClose(); };
        GameObject likeBtn = rootTransform.FindChild("Anchor/Title/likeBtn").gameObject;
        // Server-type profiles get no like button.
        likeBtn.SetActive(m_type != TFriendType.EFriendType_Server );

        likeCount = rootTransform.FindChild("Anchor/Title/likeBtn/bg/Label").GetComponent<UILabel>();
        likeCount.text = m_data.m_base.m_like.ToString();

        // Operation 0 is sent together with the counter label and the button sprite, so
        // FriendsManager receives the widgets it may update.
        UIEventListener.Get(likeBtn).onClick = delegate(GameObject o)
        {
            Singleton<FriendsManager>.Instance.RequestFriendOpration(m_data.m_base.m_simple.m_id, 0, likeCount, likeBtn.GetComponent<UISprite>());
        };
        // A like already given dims the button to half alpha and disables its collider so it can't
        // be clicked. Both branches set the state because a reused panel may still hold the state
        // of the previous profile.
        if (m_data.m_base.m_isGiveLike)
        {
            likeBtn.GetComponent<UISprite>().alpha = 0.5f;
            likeBtn.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            likeBtn.GetComponent<UISprite>().alpha = 1.0f;
            likeBtn.GetComponent<BoxCollider>().enabled = true;
        }

        GameObject close = rootTransform.FindChild("Anchor/Title/Close").gameObject;
        if (close != null)
        {
            UIEventListener.Get(close).onClick = OnClose;
        }

        // A click on the panel's own root object also closes it.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject o) { OnClose(o); };
        UISprite headIcon = rootTransform.FindChild("Anchor/Info/playerhead/Icon").GetComponent<UISprite>();
        if (headIcon != null)
        {
            PlayerCareer.SetHeadIcon(m_data.m_base.m_simple.m_race, m_data.m_base.m_simple.m_sex, (int)m_data.m_base.m_simple.m_career, m_data.m_base.m_simple.m_head, headIcon);
            // Resizes the icon to the native size of the sprite chosen by SetHeadIcon. Resizing is
            // skipped when the atlas or the sprite entry is missing.
            if (headIcon.atlas != null)
            {
                UISpriteData data = headIcon.atlas.GetSprite(headIcon.spriteName);
                if (data != null)
                {
                    headIcon.width = data.width;
                    headIcon.height = data.height;
                }
            }
            // A zero m_code greys the head icon. Any other value shows it in full colour.
            headIcon.color = m_data.m_base.m_code != 0 ? Color.white : Color.gray;
        }
        UILabel nameLabel = rootTransform.FindChild("Anchor/Info/Name").GetComponent<UILabel>();
        if (nameLabel != null)
        {
            nameLabel.text = m_data.m_base.m_simple.m_name;
        }
        UILabel levelLabel = rootTransform.FindChild("Anchor/Info/Level").GetComponent<UILabel>();
        if (levelLabel != null)
        {
            // Only the first Init captures the template. For example, a prefab text of "Lv.{0}"
            // and level 45 give "Lv.45", and the next open formats from "Lv.{0}" again.
            if (m_formatLevel == null)
            {
                m_formatLevel = levelLabel.text;
            }
            levelLabel.text = string.Format(m_formatLevel, m_data.m_base.m_simple.m_level);
        }
        UILabel forceLabel = rootTransform.FindChild("Anchor/Info/Force").GetComponent<UILabel>();
        if (forceLabel != null)
        {
            if (m_formatForce == null)
            {
                m_formatForce = forceLabel.text;
            }
            forceLabel.text = string.Format(m_formatForce, m_data.m_base.m_force);
        }
        UILabel guildLabel = rootTransform.FindChild("Anchor/Info/Guild").GetComponent<UILabel>();
        if (guildLabel != null)
        {
            if (m_formatGuild == null)
            {
                m_formatGuild = guildLabel.text;
            }
            // A null family name fills the placeholder with an empty string, because string.Format
            // treats null arguments that way.
            guildLabel.text = string.Format(m_formatGuild, m_data.m_base.m_familyName);
        }
        //查看信息
        close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/1CheckInfo").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/1CheckInfo").gameObject;
        // The check-info button needs a boolean game setting read here to be true. Cross-server
        // profiles never get this button.
        bool isCheck = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673650);
        if (close != null)
        {
            UIEventListener.Get(close).onClick = OnCheckInfo;
        }
        close.SetActive(m_type != TFriendType.EFriendType_Friend_cross && isCheck);

        // teamEnable stays false, and the team button keeps its previous visibility, unless the
        // scene, the local player and menu config 10 all exist.
        bool teamEnable = false;
        //邀请组队
        close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/2Team").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/5Team").gameObject;
        if (close != null)
        {
            UIEventListener.Get(close).onClick = OnTeam;
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                LocalPlayer p = scene.GetLocalPlayer();
                if (p != null && p.props != null)
                {
                    var cfg = Database.CfgmainMenu.Get(10);
                    if (cfg != null)
                    {
                        // Both players must reach cfg.Parameters. For example, with Parameters 20,
                        // a level 25 viewer and a level 18 target hide the button.
                        teamEnable = p.props.GetBaseProp<int>(RolebaseAttribute.Level) >= cfg.Parameters && m_data.m_base.m_simple.m_level >= cfg.Parameters;
                        close.SetActive(teamEnable);
                    }
                }
            }
        }
        //移除
        close = rootTransform.FindChild("Anchor/Button/btns/DelBlack").gameObject;
        if (close != null)
        {
            // DelBlack only gets a click handler here. Its visibility comes from the prefab.
            UIEventListener.Get(close).onClick = OnDelBlack;
        }
        //发消息
        close = rootTransform.FindChild("Anchor/notFriend/btns/2Chat").gameObject;
        if (close != null)
        {
            // Chat in the notFriend layout needs the friend menu to be active and is hidden for
            // cross-server profiles.
            close.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Friend) && m_type != TFriendType.EFriendType_Friend_cross);
            UIEventListener.Get(close).onClick = OnChat;
        }
        //私聊
        close = rootTransform.FindChild("Anchor/Button/btns/Chat").gameObject;
        if (close != null)
        {
            // The private-chat button in the friend layout is hidden when the popup was opened
            // from the friend panel itself.
            close.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Friend)  &&   !isFriendPanel);
            UIEventListener.Get(close).onClick = OnChat;
        }
        //写邮件
        close = rootTransform.FindChild("Anchor/Button/btns/Mail").gameObject;
        if (close != null)
        {
            UIEventListener.Get(close).onClick = OnMail;
        }
        //交友情
        close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/5Go").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/6Go").gameObject;
        if (close != null)
        {
            // Hidden first, then shown only when this profile's id equals the marriage info id. A
            // missing manager or marriage info therefore leaves it hidden.
            close.SetActive(false);
            if (Singleton<NewMarriageManager>.Instance!=null && Singleton<NewMarriageManager>.Instance.marrigaeInfo != null)
            {
                close.SetActive(m_data.m_base.m_simple.m_id == Singleton<NewMarriageManager>.Instance.marrigaeInfo.m_id);
            }
            UIEventListener.Get(close).onClick = OnGo;
        }
        //加好友
        close = rootTransform.FindChild("Anchor/notFriend/btns/8Add").gameObject;
        if (close != null)
        {
            // Add-friend visibility depends only on the friend menu being active.
            close.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Friend));
            UIEventListener.Get(close).onClick = OnAdd;
        }
        //删好友
        close = rootTransform.FindChild("Anchor/Button/btns/7Del").gameObject;
        if (close != null)
        {
            // The delete button appears only for opens from the friend panel.
            close.SetActive(isFriendPanel);
            UIEventListener.Get(close).onClick = OnDel;
        }
        //加黑名单
        close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/8Black").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/9Black").gameObject;
        if (close != null)
        {
            // Blacklisting needs the friend menu and is hidden for cross-server profiles.
            close.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Friend) && m_type != TFriendType.EFriendType_Friend_cross);
            UIEventListener.Get(close).onClick = OnBlack;
        }
        //红包
        close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/4redPaper").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/4redPaper").gameObject;
        // Red envelopes need their menu to be active and the player not to be in a cross-server
        // state.
        var redPaperActive = MainMenuPanel.IsMenuActive(TMenuType.RedEnvelope) && (!PanelTool.IsInCross(false));
        close.SetActive(redPaperActive);
        if (close)
            UIEventListener.Get(close).onClick = OnRedPaper;
        //举报
        close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/6report").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/7report").gameObject;
        if (close)
        {
            UIEventListener.Get(close).onClick = OnReport;
        }

        // Minimum player level for gifting, read from global setup.
        int giftLevelLimit = Cfgglobalsetup.GetInt("giveGiftLevel");
        //礼包
        close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/3gift").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/3gift").gameObject;
        if (close)
        {
            UIEventListener.Get(close).onClick = OnGift;
            // Gifting is hidden if any one of these holds: friend menu inactive, player below
            // giftLevelLimit, or a server or cross-server profile.
            if ((!MainMenuPanel.IsMenuActive(TMenuType.Friend)) ||
                (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) < giftLevelLimit) ||
                (m_type == TFriendType.EFriendType_Server) ||
                (m_type == TFriendType.EFriendType_Friend_cross))
            {
                close.SetActive(false);
            }
            else
                close.SetActive(true);
        }

        #region 组队面板打开相关设置
        // While a team panel is open, the popup acts as a team-member menu. The like button is
        // hidden, and the leader-transfer and kick buttons are shown only to the team leader.
        NewTeamPanel teampanel = Common.UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);
        if (teampanel != null)
        {
            likeBtn.SetActive(false);
            //队长转让
            close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/changeLeader").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/changeLeader").gameObject;
            UIEventListener.Get(close).onClick = ChangeLeader;
            close.SetActive(Singleton<NewTeamManager>.Instance.IsLeader());
            //请离
            {
                close = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns/leave").gameObject : rootTransform.FindChild("Anchor/notFriend/btns/leave").gameObject;
                UIEventListener.Get(close).onClick = Leave;
                close.SetActive(Singleton<NewTeamManager>.Instance.IsLeader());
            }
        }
        #endregion

        #region 邻居Home相关设置
        close = rootTransform.FindChild("Anchor/Button/btns/EnterHome").gameObject;
        if (close != null)
        {
            close.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Home) && Singleton<HomeManager>.Instance.GetMyHomeInfo() != null && Singleton<HomeManager>.Instance.GetMyHomeInfo().m_homeID != 0);
            UIEventListener.Get(close).onClick = OnEnterHome;
        }
        #endregion
        // Background sprite of whichever layout is active. Its height is set at the end of Init.
        UISprite backSprite = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/BackSprite").GetComponent<UISprite>() : rootTransform.FindChild("Anchor/notFriend/BackSprite").GetComponent<UISprite>();
        //显示的菜单数
        Transform mbtns = null;
        UIGrid grid = m_type == TFriendType.EFriendType_Friend ? rootTransform.FindChild("Anchor/Button/btns").GetComponent<UIGrid>() : rootTransform.FindChild("Anchor/notFriend/btns").GetComponent<UIGrid>();
        if (grid)
        {
            // repositionNow makes the grid lay out its active children again, so hidden buttons
            // leave no gaps.
            grid.repositionNow = true;
            mbtns = grid.transform;
        }

        if (mbtns)
        {
            int btnCounts = 0;
            // Counts the buttons by activeSelf, which holds the visibility values set just above.
            for (int i = 0; i < mbtns.childCount; ++i)
            {
                if (mbtns.GetChild(i).gameObject.activeSelf)
                    ++btnCounts;
            }

            // Two buttons per row, rounded up. For example, 5 active buttons give 5/2 + 5%2 = 3
            // rows, and with a cell height of 60 the background becomes 80 + 3*60 = 260.
            int lineCounts = btnCounts / 2 + btnCounts % 2;
            backSprite.height = BgBaseHeight + lineCounts * gridCellHeight;
        }
    }
    /// <summary>
    /// Cross-server version of Init. It fills only the name, hides most notFriend actions, wires
    /// only the cross delete button, and then sizes the notFriend background the same way. Level,
    /// force, guild, head icon and like counter are not filled here, so they keep what the prefab
    /// or an earlier open left.
    /// </summary>
    private void InitCross()
    {
        gridCellHeight = (int)rootTransform.Find("Anchor/Button/btns").GetComponent<UIGrid>().cellHeight;
        rootTransform.Find("Anchor/Button").gameObject.SetActive(m_type == TFriendType.EFriendType_Friend);
        rootTransform.Find("Anchor/notFriend").gameObject.SetActive(m_type == TFriendType.EFriendType_Temp || m_type == TFriendType.EFriendType_None || m_type == TFriendType.EFriendType_Server || m_type == TFriendType.EFriendType_Friend_cross);

        UIEventListener.Get(rootTransform.Find("Anchor/Button/BackSprite").gameObject).onClick = delegate(GameObject o) { OnClose(); };
        UIEventListener.Get(rootTransform.Find("Anchor/notFriend/BackSprite").gameObject).onClick = delegate(GameObject o) { OnClose(); };

        UILabel nameLabel = rootTransform.FindChild("Anchor/Info/Name").GetComponent<UILabel>();
        if (nameLabel != null)
        {
            nameLabel.text = m_Crossdata.m_name;
        }
        // Same like-button rule as Init: hidden only for server-type profiles.
        rootTransform.FindChild("Anchor/Title/likeBtn").gameObject.SetActive(!(m_type == TFriendType.EFriendType_Server));

        GameObject close = rootTransform.FindChild("Anchor/Title/Close").gameObject;
        if (close != null)
        {
            UIEventListener.Get(close).onClick = OnClose;
        }

        UIEventListener.Get(gameObject).onClick = delegate(GameObject o) { OnClose(o); };

        #region 关闭某些选项
        close = rootTransform.FindChild("Anchor/notFriend/btns/1CheckInfo").gameObject;
        close.SetActive(false);

        close = rootTransform.FindChild("Anchor/notFriend/btns/5Team").gameObject;
        close.SetActive(false);

        close = rootTransform.FindChild("Anchor/notFriend/btns/2Chat").gameObject;
        close.SetActive(false);

        close = rootTransform.FindChild("Anchor/notFriend/btns/6Go").gameObject;
        close.SetActive(false);

        close = rootTransform.FindChild("Anchor/notFriend/btns/8Add").gameObject;
        close.SetActive(false);

        //删好友
        close = rootTransform.FindChild("Anchor/notFriend/btns/Del").gameObject;
        // Uses the notFriend "Del" child, not the 7Del button that Init wires in the Button
        // layout.
        if (close != null)
        {
            close.SetActive(isFriendPanel);
            // Deletion goes through the cross-server request and uses the cross id.
            UIEventListener.Get(close).onClick = OnDelCross;
        }

        close = rootTransform.FindChild("Anchor/notFriend/btns/9Black").gameObject;
        close.SetActive(false);

        close = rootTransform.FindChild("Anchor/notFriend/btns/4redPaper").gameObject;
        close.SetActive(false);
        close = rootTransform.FindChild("Anchor/Button/btns/4redPaper").gameObject;
        close.SetActive(false);

        close = rootTransform.FindChild("Anchor/notFriend/btns/7report").gameObject;
        close.SetActive(false);
        close = rootTransform.FindChild("Anchor/notFriend/btns/3gift").gameObject;
        close.SetActive(false);
        #endregion

        //显示的菜单数
        UIGrid grid;
        // Only the notFriend background is resized, because cross profiles use that layout.
        UISprite close1 = rootTransform.FindChild("Anchor/notFriend/BackSprite").GetComponent<UISprite>();
        Transform mbtns = null;
        grid = rootTransform.FindChild("Anchor/notFriend/btns").GetComponent<UIGrid>();
        if (grid)
        {
            grid.repositionNow = true;
            mbtns = grid.transform;
        }

        if (mbtns)
        {
            int btnCounts = 0;
            for (int i = 0; i < mbtns.childCount; ++i)
            {
                if (mbtns.GetChild(i).gameObject.activeSelf)
                    ++btnCounts;
            }

            // Same two-per-row sizing as Init.
            int lineCounts = btnCounts / 2 + btnCounts % 2;
            close1.height = BgBaseHeight + lineCounts * gridCellHeight;
        }
    }
    /// <summary>
    /// Matches the UIEventListener click signature and ignores the clicked object.
    /// </summary>
    private void OnClose(GameObject go)
    {
        OnClose();
    }

    /// <summary>
    /// Closes the popup before asking CheckOtherManager for the role view.
    /// </summary>
    private void OnCheckInfo(GameObject go)
    {
        OnClose();
        Singleton<CheckOtherManager>.Instance.RequestOther(m_data.m_base.m_simple.m_id, CheckOtherType.Role);
    }

    /// <summary>
    /// Sends an invite when the player already has a team, and otherwise a fast-join request aimed
    /// at the target.
    /// </summary>
    private void OnTeam(GameObject go)
    {
        if (Singleton<NewTeamManager>.Instance.myTeamInfo != null)
        {
            Singleton<NewTeamManager>.Instance.RequestTeamOp((byte)Network.Protocol.CS_Team_OP.CS_TEAM_INVITE, m_data.m_base.m_simple.m_id, 0);
        }
        else
        {
            Singleton<NewTeamManager>.Instance.RequestTeamOp((byte)Network.Protocol.CS_Team_OP.CS_TEAM_FASTJOIN, m_data.m_base.m_simple.m_id, 0);
        }
        OnClose();
    }

    private void OnBeTeam(GameObject go)
    {
        Singleton<TeamManager>.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_ApplyIn, m_data.m_base.m_simple.m_id);
        OnClose();
    }

    /// <summary>
    /// Passes both id and name so the friend manager can show and run its own confirmation.
    /// </summary>
    private void OnDelBlack(GameObject go)
    {
        Singleton<FriendsManager>.Instance.DelFriendComfirm(m_data.m_base.m_simple.m_id, m_data.m_base.m_simple.m_name);
        OnClose();
    }

    private void OnCrossChat(GameObject go)
    {
        NewFriendsPanel panel = Common.UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
        if (panel != null && panel.AddFriendPanel != null)
        {
            panel.AddFriendPanel.SetActive(false);
        }
        OnClose();
        NewFriendsPanel mp = Common.UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
        if (mp == null)
        {
            Singleton<FriendsManager>.Instance.RequestChatWithOther(m_Crossdata.m_id);
            return;
        }
        Transform child = mp.crossFriendListGrid.transform.Find(m_Crossdata.m_id.ToString());
        if (child == null)
        {
            return;
        }
        Transform select = child == null ? null : child.Find("select");
        GameObject p = select == null ? null : select.gameObject;
        mp.InitCurrentChatFriendInfo(m_Crossdata, p, m_type);
        mp.friendToggle.SetValue(true);

        if (Common.UIManager.Instance.FindUISceneByType<ApplyFriendPanel>(false) != null)
        {
            ApplyFriendPanel.Close();
            mp.ShowCrossFriendList();
        }
    }

    /// <summary>
    /// Hides the add-friend subpanel of an open friends panel before closing this popup.
    /// </summary>
    private void OnChat(GameObject go)
    {
        NewFriendsPanel panel = Common.UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
        if (panel != null && panel.AddFriendPanel != null)
        {
            panel.AddFriendPanel.SetActive(false);
        }
        OnClose();
        if (m_type == TFriendType.EFriendType_None)
        {
            NewFriendsPanel mp = Common.UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
            if (mp)
            {
                // For EFriendType_None, the friends panel first shows its temporary list and
                // receives CreatChat as the callback. Without a friends panel, the chat request
                // goes straight to FriendsManager.
                mp.ShowTmpFriendList(CreatChat);
            }
            else
            {
                Singleton<FriendsManager>.Instance.RequestChatWithOther(m_data.m_base.m_simple.m_id);
            }
            return;
        }
        CreatChat();
    }

    /// <summary>
    /// Static, so it reads m_data and m_type from the last Formal open and depends on OnOpen having
    /// run first.
    /// </summary>
    public static void CreatChat()
    {
        NewFriendsPanel mp = Common.UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
        if (mp == null)
        {
            Singleton<FriendsManager>.Instance.RequestChatWithOther(m_data.m_base.m_simple.m_id);
            return;
        }
        // Temporary friend rows are named by role id, so id 1001 is found as child "1001". A
        // missing row is created from m_data.
        Transform child = mp.temporaryFriendGrid.transform.Find(m_data.m_base.m_simple.m_id.ToString());
        if (child == null)
        {
            child = mp.CreatTmpFriend(m_data);
        }
        // The highlight object may be null if the row has no "select" child, and it is passed on
        // as null in that case.
        Transform select = child == null ? null : child.Find("select");
        GameObject p = select == null ? null : select.gameObject;
        mp.InitCurrentChatFriendInfo(m_data, p, m_type);
        mp.friendToggle.SetValue(true);

        // If the apply-friend panel is open, it is closed and the temporary list is shown again
        // without a callback.
        if (Common.UIManager.Instance.FindUISceneByType<ApplyFriendPanel>(false) != null)
        {
            ApplyFriendPanel.Close();
            mp.ShowTmpFriendList(null);
        }
    }

    private void OnMail(GameObject go)
    {
        // Closes this popup and any open friends panel.
        OnClose();
        NewFriendsPanel panel = Common.UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
        if (panel)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
    }

    /// <summary>
    /// Operation 3 is sent only after confirmation. Cancel leaves the popup open.
    /// </summary>
    private void OnGo(GameObject go)
    {
        ButtonInformation btn1 = new ButtonInformation();
        ButtonInformation btn2 = new ButtonInformation();
        btn1.buttonName = TextManager.Instance.GetText(TextDef.C_4);
        btn2.buttonName = TextManager.Instance.GetTextCancel();
        btn1.buttonDelegate = delegate(GameObject o)
        {
            Singleton<FriendsManager>.Instance.RequestFriendOpration(m_data.m_base.m_simple.m_id, 3, null,null);
            OnClose();
        };
        // Shown only when this profile matches the marriage info, as Init decides.
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.friend_15), btn1, btn2, 0, MsgPriority.Low, true, true);
    }

    private void OnAdd(GameObject go)
    {
        Singleton<FriendsManager>.Instance.RequestAddFriend(m_data.m_base.m_simple.m_id);
        OnClose();
    }

    private void OnAddCross(GameObject go)
    {
        Singleton<FriendsManager>.Instance.RequestAddFriend(m_Crossdata.m_id);
        OnClose();
    }

    /// <summary>
    /// Deletion happens only on confirm. The confirmation text is formatted with the friend's name.
    /// </summary>
    private void OnDel(GameObject go)
    {
        ButtonInformation btn1 = new ButtonInformation();
        ButtonInformation btn2 = new ButtonInformation();
        btn1.buttonName = TextManager.Instance.GetText(TextDef.C_4);
        btn2.buttonName = TextManager.Instance.GetTextCancel();
        btn1.buttonDelegate = delegate(GameObject o)
        {
            Singleton<FriendsManager>.Instance.RequestDeleteFriend(m_data.m_base.m_simple.m_id);
            OnClose();
        };
        string text = string.Format(TextManager.GetText_S(TextDef.friend_16), m_data.m_base.m_simple.m_name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, btn1, btn2, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Cross-server version of OnDel. It uses the cross id, the cross name and the cross delete
    /// request.
    /// </summary>
    private void OnDelCross(GameObject go)
    {
        ButtonInformation btn1 = new ButtonInformation();
        ButtonInformation btn2 = new ButtonInformation();
        btn1.buttonName = TextManager.Instance.GetText(TextDef.C_4);
        btn2.buttonName = TextManager.Instance.GetTextCancel();
        btn1.buttonDelegate = delegate(GameObject o)
        {
            Singleton<FriendsManager>.Instance.RequestDeleteCrossFriend(m_Crossdata.m_id);
            OnClose();
        };
        string text = string.Format(TextManager.GetText_S(TextDef.friend_16), m_Crossdata.m_name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, btn1, btn2, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Adds the target to the blacklist with no confirmation step.
    /// </summary>
    private void OnBlack(GameObject go)
    {
        Singleton<FriendsManager>.Instance.RequestAddBlack(m_data.m_base.m_simple.m_id);
        OnClose();
    }

    private void OnRedPaper(GameObject go)
    {
        // Closes the friends panel, then this popup, before opening the friend page of the
        // red-envelope panel for this target.
        if (Common.UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false))
        {
            NewFriendsPanel.Close();
        }
        Common.UIManager.Instance.CloseScene(this, true);
        RedEnvelopePanel.Open(RedEnvelopePanel.TotalPageType.RedEnvelope, RedEnvelopePanel.RedEnvelopePageType.Friend, m_data.m_base.m_simple.m_id);
    }

    private void OnReport(GameObject go)
    {
    }

    private void OnGift(GameObject go)
    {
        // Gift handling is left to FriendsManager. Init already hides this button below the gift
        // level limit.
        Singleton<FriendsManager>.Instance.OpenGift(m_data.m_base.m_simple.m_id);
        OnClose();
    }

    void ChangeLeader(GameObject obj)
    {
        // Sends team operation 5 with the target's id, then closes.
        Singleton<NewTeamManager>.Instance.RequestTeamOp(5, m_data.m_base.m_simple.m_id, 0);
        OnClose();
    }

    void Leave(GameObject obj)
    {
        var btn1 = new ButtonInformation();
        var btn2 = new ButtonInformation();
        btn1.buttonName = TextManager.Instance.GetText(TextDef.C_4);
        btn2.buttonName = TextManager.Instance.GetTextCancel();
        // Kicking happens only on confirm.
        btn1.buttonDelegate = delegate(GameObject o)
        {
            Singleton<NewTeamManager>.Instance.RequestTeamOp((byte)TNewTeam_Req_OpType.E_TEAM_OP_KICK, m_data.m_base.m_simple.m_id, 0);
            OnClose();
        };
        string text = Singleton<TextManager>.Instance.GetText(TextDef.orphans_strings_14);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, btn1, btn2, 0, MsgPriority.Low, true, true);
    }

    private void OnEnterHome(GameObject obj)
    {
        // Leaves quietly if there is no home manager or no home info.
        HomeManager hMgr = Singleton<HomeManager>.Instance;
        if(hMgr == null || hMgr.GetMyHomeInfo() == null)
        {
            return;
        }
        // Closeness below friendLimit only shows a prompt and sends nothing. For example,
        // closeness 30 with a limit of 50 blocks entry.
        if((long)m_data.m_closeness < hMgr.friendLimit)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_friendnesslack), null, null, 0, MsgPriority.Low, true, true);
        }
        else if(Singleton<NewTeamManager>.Instance.myTeamInfo != null)
        {
            ButtonInformation btn1 = new ButtonInformation();
            ButtonInformation btn2 = new ButtonInformation();
            string text = TextManager.GetText_S(TextDef.home_quitteam);
            // Uses the argument-less buttonFunc callback. The request is sent only when the player
            // confirms leaving the team.
            btn1.buttonFunc = delegate()
            {
                // Running task data is cleared right before each enter-home request, in both the
                // confirmed and the direct branch.
                TaskManager.GetInstance().ClearTaskRunningData();
                U2GS_EnterHome m = new U2GS_EnterHome();
                m.m_roleID = m_data.m_base.m_simple.m_id;
                m.m_flag = 1;
                Networker.Instance.SendMessage(m);
            };
            btn1.buttonName = TextManager.Instance.GetTextConfirm();
            btn2.buttonName = TextManager.Instance.GetTextCancel();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, btn1, btn2, 0, MsgPriority.Low, true, true);
        }
        else
        {
            // With no team, the enter-home request is sent immediately without a dialog.
            TaskManager.GetInstance().ClearTaskRunningData();
            U2GS_EnterHome m = new U2GS_EnterHome();
            m.m_roleID = m_data.m_base.m_simple.m_id;
            m.m_flag = 1;
            Networker.Instance.SendMessage(m);
        }
    }

}
