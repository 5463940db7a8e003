/*
 * Runs the team screen. The static Open records a map to preselect, asks the server for
 * action-point info, and then reuses or opens the panel scene. OnUIResLoaded finds every widget,
 * wires the clicks and subscribes to friend-list, player-model and head-picture events;
 * OnPreDestroy removes those subscriptions. Init and UpdateChangeLeader redraw the leader-only
 * buttons, the four member slots and the copy list from NewTeamManager.myTeamInfo, which the panel
 * reads and sometimes writes. Clicks become RequestTeamOp calls or purchase dialogs, and OnUpdate
 * re-enables buttons once their cooldown timers run out.
 */
using Common;
using Daily;
using Database;
using Friends;
using JsonFx.Json;
using Locale;
using Network.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Welfare;
using Network;

/// <summary>
/// Relies on inherited members it does not declare: hasLoaded and hasClosed gate Init and
/// UpdateActionPoint, and m_panelOffset is the root that every widget lookup starts from.
/// </summary>
public class NewTeamPanel : MaximizeBasePanel
{
    UILabel countLabel;
    UILabel powerLabel;
    GameObject addPower;
    GameObject addCount;
    UILabel friendBuffLabel;
    GameObject friendBuffIcon;
    UILabel guildBuffLabel;
    GameObject guildBuffIcon;
    GameObject recruitPanel;
    GameObject recruitToSys;
    GameObject recruitToGuild;
    GameObject quickStartBtn;
    GameObject leaveBtn;
    GameObject matchBtn;
    UISprite matchBtnSprit;
    GameObject matchSelect;
    GameObject matchHelpPanel;
    GameObject matchHelpMask;
    GameObject matchHelpBtn;
    GameObject matchTips;
    UILabel matchTipsLabel;
    UIGrid btnGrid;
    GameObject noticeLeaderBtn;
    GameObject copyTittleBtn;
    GameObject copyTmp;
    GameObject copyTittleTmp;
    UIGrid copyGrid;
    UIGrid copyRightGrid;
    GameObject copyPanel;
    UILabel currentSelectCopyLabel;
    UILabel currentSelectpointLabel;
    GameObject currentSelectCopyObj;
    UITexture BgAre;
    GameObject copyMask;
    NewteamChatPanel chatPanel;
    GameObject assitSwitch;
    GameObject assitHelp;
    GameObject assitSelect;
    GameObject assitHelpPanel;
    GameObject assitCloseHelp;
    GameObject assitTips;
    /// <summary>
    /// Holds the Time.time at which the assist tip was shown, and 0 while the tip is hidden.
    /// OnUpdate hides the tip once 5 seconds have passed since that time.
    /// </summary>
    float showAssitTipsTime = 0;


    /// <summary>
    /// Static, so that Open can set it before any instance has loaded. Init also sets it when it is
    /// called too early, and OnUIResLoaded runs Init when it is set.
    /// </summary>
    static bool isNeedInit;
    /// <summary>
    /// Holds the four member slots found under center/members/0 to 3, and index i pairs with
    /// myTeamInfo.m_infos[i]. UpdatePlayers renames an occupied slot to its player ID, which is how
    /// UpdateModel finds the slot later.
    /// </summary>
    Transform[] players = new Transform[4];
    /// <summary>
    /// Gives the seconds before a recruit button is usable again. The timer is measured against
    /// mgr.guildRecruitStartTime or mgr.sysRecruitStartTime, and a start time of 0 means no
    /// cooldown is running.
    /// </summary>
    float recruitCD = 30f;

    /// <summary>
    /// Holds one model per slot, parallel to players. Every replacement goes through Destroy first,
    /// in both UpdatePlayers and UpdateModel, so that the old model does not stay in the scene.
    /// </summary>
    PlayerSkinUI[] models = new PlayerSkinUI[4];
    string roleBgPath = "Textures/UI/Base_Bg_4";
    string buffLight = "BaseFrame_addition_2";
    string buffGrey = "BaseFrame_addition_1";

    /// <summary>
    /// Holds the localized level word, read once in OnUIResLoaded. CreatCopy builds entry labels
    /// with it, so a minimum level of 30 gives "【30" + levelStr + "】" + show_name.
    /// </summary>
    string levelStr = "";

    /// <summary>
    /// The five daily lists are filled together by mgr.InitDailyData whenever any one of them is
    /// empty. InitCopy turns each non-empty list into one title group with its entries.
    /// </summary>
    List<Database.CfgDailyInterface> dailysPVE = new List<Database.CfgDailyInterface>();
    List<Database.CfgDailyInterface> dailysPVP = new List<Database.CfgDailyInterface>();
    List<Database.CfgDailyInterface> dailyGod = new List<Database.CfgDailyInterface>();
    List<Database.CfgDailyInterface> dailyDefence = new List<Database.CfgDailyInterface>();
    List<Database.CfgDailyInterface> dailysSlime = new List<Database.CfgDailyInterface>();
    /// <summary>
    /// Links each member's player ID to the info transform of that member's slot.
    /// OnPicDownloadHandler uses it to find where a downloaded head picture belongs, and
    /// UpdatePlayers keeps the transforms current.
    /// </summary>
    List<NewFriendChatPanel.ChatInfoTrans> teamList = new List<NewFriendChatPanel.ChatInfoTrans>();
    /// <summary>
    /// Maps a purchase threshold to its cost for the team's current map. InitBuyCopyEnterTimesData
    /// rebuilds it from map.buycost, and GetBuyTimesCostByTimes reads it.
    /// </summary>
    public Dictionary<int, int> curMapBuyTimesCostMap = new Dictionary<int, int>();
    NewTeamManager mgr;
    ulong mRoleID;
    /// <summary>
    /// Static map ID to preselect, set by Open and read by InitCopy and OpenRecommondPanel. The
    /// coroutine resets it to 0, so a later list build falls back to the team's own map.
    /// </summary>
    static int requestMapID;
    /// <summary>
    /// Match-button cooldown: ClickMatch sets matchCDFlag and startMatchTime, and OnUpdate restores
    /// the button once matchCDTime seconds (3) have passed.
    /// </summary>
    float matchCDTime = 3f;
    bool matchCDFlag = false;
    float startMatchTime;
    /// <summary>
    /// Sends the action-point info request before the panel is found or created, so the reply can
    /// refresh the power label. mapID defaults to 0, which means no copy is preselected.
    /// </summary>
    public static NewTeamPanel Open( bool needInit = false,int mapID=0)
    {
        requestMapID = mapID;
        U2GS_get_action_point_info req = new U2GS_get_action_point_info();
        Networker.Instance.SendMessage(req);
        isNeedInit = needInit;
        NewTeamPanel instance = UIManager.Instance.FindUISceneByType<NewTeamPanel>( true );
        if (instance == null)
        {
            instance = UIManager.Instance.OpenScene<NewTeamPanel>("UI/Panel/NewTeamPanel/NewTeamPanel", true, false);
        }
        else
        {
            instance.gameObject.SetActive(true);
        }

        return instance;
    }
    /// <summary>
    /// Reads the global setup entry action_buytime. ClickQuickStart and AddActionPoint compare it
    /// with Copy.buyTimes to decide whether another action-point purchase is allowed.
    /// </summary>
    public static int getMaxActionBuyTimes
    {
        get { return Database.Cfgglobalsetup.GetInt("action_buytime"); }
    }
    /// <summary>
    /// Looks the panel up with false instead of the true used by Open, and does nothing when no
    /// panel is found.
    /// </summary>
    public static void Close()
    {
        NewTeamPanel instance = UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);
        if (instance != null)
        {
            instance.OnClosed();
        }
    }

    /// <summary>
    /// The order matters here. mRoleID is read first because SetNoticeBtn builds its PlayerPrefs
    /// key from it, and mgr must be set before the IsLeader calls and the click lambdas below run.
    /// Init is called only at the end, after every widget field has been assigned, because it
    /// touches nearly all of them.
    /// </summary>
    protected override void OnUIResLoaded()
    {
          mRoleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        base.OnUIResLoaded();
        // Every later path is relative to this NewTeamPanel child. If a node in the prefab is
        // renamed, its Find returns null and the chained GetComponent or gameObject call throws.
        Transform panelRoot = m_panelOffset.FindChild("NewTeamPanel");

        levelStr = TextManager.GetText_S(TextDef.level);
        mgr = Singleton<NewTeamManager>.Instance;
        countLabel = panelRoot.Find("rightTop/count/value").GetComponent<UILabel>();
        powerLabel = panelRoot.Find("rightTop/power/value").GetComponent<UILabel>();
        addPower = panelRoot.Find("rightTop/power/add").gameObject;
        addCount = panelRoot.Find("rightTop/count/add").gameObject;
        UIEventListener.Get(addCount).onClick = BuyCopyEnterTimes;
        UIEventListener.Get(addPower).onClick = AddActionPoint;
        copyTittleBtn = panelRoot.Find("leftTop/copyTittleBtn").gameObject;
        copyMask = panelRoot.Find("leftTop/copy/mask").gameObject;
        // Only the leader may open the copy list. Other members get the team_string_11 prompt and
        // the list stays closed.
        UIEventListener.Get(copyTittleBtn).onClick = (s) =>
        {
            if (!mgr.IsLeader())
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.team_string_11));
                return;
            }
            copyPanel.SetActive(!copyPanel.activeSelf);
        };
        // The mask sits under copyPanel (leftTop/copy/mask), so it can only be clicked while the
        // list is visible. Toggling it therefore always closes the list.
        UIEventListener.Get(copyMask).onClick = (s) =>
        {
            copyPanel.SetActive(!copyPanel.activeSelf);
        };
        copyTmp = panelRoot.Find("leftTop/copy/copyTmp").gameObject;
        copyTittleTmp = panelRoot.Find("leftTop/copy/tittleTmp").gameObject;
        copyGrid = panelRoot.Find("leftTop/copy/panel/grid").GetComponent<UIGrid>();
        copyRightGrid = panelRoot.Find("leftTop/copy/rightpanel/grid").GetComponent<UIGrid>();
        copyPanel = panelRoot.Find("leftTop/copy").gameObject;
        currentSelectCopyLabel = panelRoot.Find("leftTop/copyTittleBtn/currentCopy").GetComponent<UILabel>();
        currentSelectpointLabel = panelRoot.Find("leftTop/copyTittleBtn/point").GetComponent<UILabel>();

        recruitPanel = panelRoot.Find("bottom/recruitPanel").gameObject;
        recruitToGuild = recruitPanel.transform.Find("guildBtn").gameObject;
        recruitToSys = recruitPanel.transform.Find("worldBtn").gameObject;
        //如果不是队长则屏蔽按钮、
        recruitToGuild.SetActive(mgr.IsLeader());
        recruitToSys.SetActive(mgr.IsLeader());
        // Both recruit buttons share one handler, and ClickRecruit tells them apart by comparing
        // the clicked object with each field.
        UIEventListener.Get(recruitToSys).onClick = UIEventListener.Get(recruitToGuild).onClick = ClickRecruit;
        matchBtn = panelRoot.Find("rightBottom/btnGrid/matchBtn").gameObject;
        noticeLeaderBtn = panelRoot.Find("rightBottom/btnGrid/noticeLeaderBtn").gameObject;
        matchBtnSprit = matchBtn.GetComponent<UISprite>();
        matchSelect = panelRoot.Find("rightBottom/btnGrid/matchBtn/select").gameObject;
        matchHelpPanel = panelRoot.Find("rightBottom/btnGrid/matchBtn/helpPanel").gameObject;
        matchHelpMask = panelRoot.Find("rightBottom/btnGrid/matchBtn/helpPanel/mask").gameObject;
        matchHelpBtn = panelRoot.Find("rightBottom/btnGrid/matchBtn/help").gameObject;
        matchTips = panelRoot.Find("leftTop/matchTips").gameObject;
        matchTipsLabel = panelRoot.Find("leftTop/matchTips/label").GetComponent<UILabel>();
        UIEventListener.Get(matchHelpMask).onClick = (s) => { matchHelpPanel.SetActive(false); };
        UIEventListener.Get(matchHelpBtn).onClick = (s) => { matchHelpPanel.SetActive(true); };
        btnGrid = panelRoot.Find("rightBottom/btnGrid").GetComponent<UIGrid>();
        UIEventListener.Get(noticeLeaderBtn).onClick = NoticeLeader;
        UIEventListener.Get(matchBtn).onClick = ClickMatch;
        quickStartBtn = panelRoot.Find("rightBottom/btnGrid/quickStartBtn").gameObject;
        // Sets the first visibility from leadership; Init and UpdateChangeLeader apply the same
        // rule again whenever they run.
        quickStartBtn.SetActive( mgr.IsLeader() );
        UIEventListener.Get(quickStartBtn).onClick = ClickQuickStart;
        leaveBtn = panelRoot.Find("rightBottom/btnGrid/leaveBtn").gameObject;
        UIEventListener.Get(leaveBtn).onClick = ClickLeave;

        // Assumes the prefab has exactly four children named 0 to 3, matching the length of
        // players.
        for (int i = 0; i < players.Length; ++i)
        {
            players[i] = panelRoot.Find("center/members/" + i);
        }

        BgAre = panelRoot.Find("center/Bg2").GetComponent<UITexture>();
        friendBuffLabel = panelRoot.Find("rightTop/friendBuff/value").GetComponent<UILabel>();
        friendBuffLabel.text = TextManager.GetText_S(TextDef.team_bonus_friends);

        friendBuffLabel = panelRoot.Find("rightTop/friendBuff/friendBuff/value").GetComponent<UILabel>();
        friendBuffLabel.text = TextManager.GetText_S(TextDef.team_bonus_friends);
        // friendBuffIcon is what CheckFriendBuff shows or hides; the label texts set above are
        // static.
        friendBuffIcon = panelRoot.Find("rightTop/friendBuff/friendBuff").gameObject;

        guildBuffLabel = panelRoot.Find("rightTop/guildBuff/value").GetComponent<UILabel>();
        guildBuffLabel.text = TextManager.GetText_S(TextDef.team_bonus_familys);

        guildBuffLabel = panelRoot.Find("rightTop/guildBuff/guildBuff/value").GetComponent<UILabel>();
        guildBuffLabel.text = TextManager.GetText_S(TextDef.team_bonus_familys);
        // guildBuffIcon is shown or hidden at the end of UpdatePlayers, depending on whether
        // another member shares the local guild.
        guildBuffIcon = panelRoot.Find("rightTop/guildBuff/guildBuff").gameObject;
        // The chat panel component is added at runtime to the existing bottom/chat node instead of
        // being found on it.
        chatPanel = panelRoot.Find("bottom/chat").gameObject.AddComponent<NewteamChatPanel>();
        assitSwitch = panelRoot.Find("leftTop/assistSwitch").gameObject;
        assitHelp = panelRoot.Find("leftTop/assistSwitch/help").gameObject;
        assitSelect = panelRoot.Find("leftTop/assistSwitch/select").gameObject;
        assitHelpPanel = panelRoot.Find("leftTop/assistSwitch/helpPanel").gameObject;
        assitCloseHelp = panelRoot.Find("leftTop/assistSwitch/helpPanel/mask").gameObject;
        assitTips = panelRoot.Find("leftTop/assitTips").gameObject;
        UIEventListener.Get(assitSwitch).onClick = ClickAssitSwitch;
        UIEventListener.Get(assitHelp).onClick = (s) => { assitHelpPanel.SetActive(true); };
        UIEventListener.Get(assitCloseHelp).onClick = (s) => { assitHelpPanel.SetActive(false); };
        // These three subscriptions are removed in OnPreDestroy. Each add needs its matching
        // remove, or the event keeps the handler referenced after the panel is gone.
        Singleton<FriendsManager>.Instance.onUpdateFriendList += CheckFriendBuff;
        Singleton<ArenaPanelManager>.Instance.updatePlayerModel += UpdateModel;
        Singleton<RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
        // The background loads asynchronously, and LoadTexture handles the case where the target
        // is gone when the texture arrives.
        LoadTexture(roleBgPath, BgAre);



        // Runs Init only when it was requested through Open or deferred from an early Init call,
        // so a fresh panel does not draw team data before it is asked to.
        if (isNeedInit)
        {
            Init();
        }

        Common.UIManager.Instance.OpenCamera(Common.CameraType.TeamPanel);
        // Calls MatchTime once right away and then every second. OnPreDestroy cancels it by the
        // same method name, so renaming MatchTime would break both strings.
        InvokeRepeating("MatchTime", 0, 1);
        // Fills the power label even when Init is skipped.
        UpdateActionPoint();
    }

    /// <summary>
    /// Needs the team's copy map and does nothing without one. If the local role is already an
    /// assist for that map and the checkmark is on, it clears the mark, hides the tip and sends op
    /// 17 with 2. Otherwise it sets the mark, sends op 17 with 1, shows the tip and stamps
    /// showAssitTipsTime so OnUpdate hides the tip after 5 seconds. The checkmark changes locally
    /// before any server reply.
    /// </summary>
    void ClickAssitSwitch(GameObject obj)
    {
        Cfgmapsetting copyMap = Cfgmapsetting.Get(mgr.myTeamInfo.m_base.m_copyMapID);

        if (copyMap == null)
        {
            return;
        }

        if (mgr.IsAssit(PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID), (ushort)copyMap.id) && assitSelect.activeSelf)
        {
            assitTips.SetActive(false);
            showAssitTipsTime = 0;
            assitSelect.SetActive(false);
            mgr.RequestTeamOp(17, 2, (ulong)copyMap.id);
        }
        else
        {
            assitSelect.SetActive(true);
            mgr.RequestTeamOp(17, 1, (ulong)copyMap.id);
            assitTips.SetActive(true);
            showAssitTipsTime = Time.time;
        }
    }

    /// <summary>
    /// Clears the matchSelect mark once the team is searchable and has a non-zero search start
    /// time. SetMatchState is the only place that sets the mark again.
    /// </summary>
    void MatchTime()
    {
        if (mgr.myTeamInfo != null && mgr.myTeamInfo.m_base.m_canBeSearched != 0 && mgr.myTeamInfo.m_base.m_searchStartTime != 0 && matchSelect.activeSelf )
        {
            matchSelect.SetActive(false);
        }
    }

    /// <summary>
    /// When the panel is not loaded yet, or already closed, Init only records isNeedInit and
    /// returns, so OnUIResLoaded runs it later. After that, the leader branch shows recruit, match
    /// and quick start and hides notice-leader; the member branch does the reverse and restores the
    /// notice button's greyed state.
    /// </summary>
    public void Init()
    {
        if (hasClosed || !hasLoaded)
        {
            isNeedInit = true;
            return;
        }

        // No map is found when the team has no copy yet, and the label is then left empty.
        Cfgmapsetting teamCopyMap = Cfgmapsetting.Get(mgr.myTeamInfo.m_base.m_copyMapID);

        currentSelectCopyLabel.text = teamCopyMap != null ? teamCopyMap.show_name : "";
        // An actionPoint of -1 is shown as 0.
        powerLabel.text = ((Database.Copy.actionPoint == -1) ? 0 : Database.Copy.actionPoint).ToString();

        if (mgr.IsLeader())
        {
            recruitToGuild.SetActive(true);
            recruitToSys.SetActive(true);
            matchBtn.SetActive(true);
            quickStartBtn.SetActive(true);
            noticeLeaderBtn.SetActive(false);
        }
        else 
        {
            recruitToGuild.SetActive(false);
            recruitToSys.SetActive(false);
            matchBtn.SetActive(false);
            quickStartBtn.SetActive(false);
            noticeLeaderBtn.SetActive(true);
            SetNoticeBtn();
        }
        
        SetMatchState();
        UpdatePlayers();
        InitCopy();
        // Repositions the grid only after the button visibility has changed, so the layout matches
        // the buttons now shown.
        btnGrid.Reposition();
        StartCoroutine(OpenRecommondPanel());
    }
    /// <summary>
    /// Waits 0.3 seconds, then opens the recommend panel only when a non-zero requestMapID equals
    /// the team's current copy and that map is a date, sokoban, pool-party or find-treasure map.
    /// requestMapID is reset to 0 afterwards whatever the outcome.
    /// </summary>
    IEnumerator OpenRecommondPanel()
    {
        yield return new WaitForSeconds(0.3f);

        if (mgr.myTeamInfo != null && requestMapID == mgr.myTeamInfo.m_base.m_copyMapID&& requestMapID != 0)
        {
            int mapid = mgr.myTeamInfo.m_base.m_copyMapID;
            if (MapUtil.MapIsDate(mapid) || MapUtil.MapIsSokoban(mapid) || MapUtil.MapIsPoolParty(mapid) || MapUtil.MapIsFindTreasure(mapid))
            {
                NewTeamRecommendPanel.Open(0);
            }
        }

        requestMapID = 0;
    }

    /// <summary>
    /// Public refresh for the power label. The hasLoaded and !hasClosed guard keeps it from
    /// touching powerLabel before it is assigned or after close, and -1 is shown as 0 as in Init.
    /// </summary>
    public void UpdateActionPoint()
    {
        if (hasLoaded && !hasClosed)
            powerLabel.text = ((Database.Copy.actionPoint == -1) ? 0 : Database.Copy.actionPoint).ToString();
    }

    /// <summary>
    /// Repeats Init's leader and member layout and its refresh steps, but without Init's load guard
    /// or the recommend coroutine, so it must only be called after OnUIResLoaded has assigned the
    /// widgets.
    /// </summary>
    public void UpdateChangeLeader()
    {
        if (mgr.IsLeader())
        {
            recruitToGuild.SetActive(true);
            recruitToSys.SetActive(true);
            matchBtn.SetActive(true);
            quickStartBtn.SetActive(true);
            noticeLeaderBtn.SetActive(false);
        }
        else
        {
            recruitToGuild.SetActive(false);
            recruitToSys.SetActive(false);
            matchBtn.SetActive(false);
            quickStartBtn.SetActive(false);
            noticeLeaderBtn.SetActive(true);
            SetNoticeBtn();
        }
        SetMatchState();
        UpdatePlayers();
        InitCopy();
        btnGrid.Reposition();
    }

    /// <summary>
    /// The callback can run after the panel is gone. When the target UITexture compares as null
    /// (Unity's destroyed-object check), the loaded texture is released through
    /// TextureLoader.UnloadTexture instead of being assigned.
    /// </summary>
    void LoadTexture( string path,UITexture texture)
    {
        TextureLoader.AsyncLoadTexture(path, (_texture) =>
        {
            Texture2D loadedTexture = _texture as Texture2D;
            if (texture != null)
            {
                texture.mainTexture = loadedTexture;
            }
            else
            {
                TextureLoader.UnloadTexture(ref loadedTexture);
            }
        }
        );
    }

    /// <summary>
    /// Only ever turns matchSelect on: when the team is full (4 or more members) or cannot be
    /// searched. MatchTime is what turns it off.
    /// </summary>
    public void SetMatchState()
    {
        if (mgr.myTeamInfo.m_infos.Count >= 4 || mgr.myTeamInfo.m_base.m_canBeSearched == 0)
        {
            matchSelect.SetActive(true);
        }
    }

    /// <summary>
    /// Requires a chosen copy (m_copyMapID not 0), and the guild button also needs guildID greater
    /// than 0. The clicked button stores Time.time on mgr, turns grey, loses its collider and sends
    /// op 14 with 4 for guild or 6 for world; OnUpdate restores it after recruitCD (30) seconds.
    /// </summary>
    void ClickRecruit(GameObject obj)
    {
        if (Singleton<NewTeamManager>.Instance.myTeamInfo.m_base.m_copyMapID == 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_36));
            return;
        }

        if (obj == recruitToGuild)
        {
            if (Guild.GuildManager.Instance.guildID <= 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.rank_my_guild_is_null));
                return;
            }
            mgr.guildRecruitStartTime = Time.time;
            recruitToGuild.GetComponent<UISprite>().color = Color.grey;
            recruitToGuild.GetComponent<BoxCollider>().enabled = false;
            mgr.RequestTeamOp(14, 4);
        }
        else if (obj == recruitToSys)
        {
            mgr.sysRecruitStartTime = Time.time;
            recruitToSys.GetComponent<UISprite>().color = Color.grey;
            recruitToSys.GetComponent<BoxCollider>().enabled = false;
            mgr.RequestTeamOp(14, 6);
        }
    }

    /// <summary>
    /// A team of 4 or more is refused with team_string_12. Otherwise m_canBeSearched is flipped
    /// locally right away and op 9 is sent with the new value: 1 when it was 0, else 0. The
    /// matching tip is shown and the button stays disabled for matchCDTime seconds.
    /// </summary>
    public void ClickMatch(GameObject obj)
    {
        if (mgr.myTeamInfo.m_infos.Count >= 4)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_12));
            return;
        }
        //开始匹配或取消匹配
        matchBtnSprit.color = Color.grey;
        matchBtn.GetComponent<BoxCollider>().enabled = false;
        if (mgr.myTeamInfo.m_base.m_canBeSearched == 0)
        {
            mgr.RequestTeamOp(9, 1);
            // Writing the flag locally before any reply is what makes the next click send the
            // opposite request.
            mgr.myTeamInfo.m_base.m_canBeSearched = 1;
            matchTipsLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.team_string_34);
        }
        else
        {
            mgr.RequestTeamOp(9, 0);
            mgr.myTeamInfo.m_base.m_canBeSearched = 0;
            matchTipsLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.team_string_33);
        }
        startMatchTime = Time.time;
        matchCDFlag = true;
        matchTips.SetActive(true);
    }

    /// <summary>
    /// Leaders are ignored, and a team with no valid copy map gets the team_string_51 prompt. After
    /// sending, a PlayerPrefs flag keyed by role and team ID keeps the button greyed for this team
    /// across panel openings; a new team ID gives a fresh key.
    /// </summary>
    void NoticeLeader(GameObject obj)
    {
        if (mgr.IsLeader())
        {
            return;
        }
        if (Cfgmapsetting.Get(mgr.myTeamInfo.m_base.m_copyMapID) == null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_51));
            return;
        }
        mgr.NoticeLeader();
        PlayerPrefs.SetInt("NoticeLeader_" + mRoleID + "_" + mgr.myTeamInfo.m_base.m_teamID, 1);
        SetNoticeBtn();
    }

    /// <summary>
    /// Reads the key written by NoticeLeader. For role 1001 in team 55 the key is
    /// "NoticeLeader_1001_55", and a stored 1 greys the button and disables its collider, while any
    /// other value restores it.
    /// </summary>
    void SetNoticeBtn()
    {
        UISprite sprite = noticeLeaderBtn.GetComponent<UISprite>();
        BoxCollider boxCollider = noticeLeaderBtn.GetComponent<BoxCollider>();
        if (PlayerPrefs.GetInt("NoticeLeader_" + mRoleID + "_" + mgr.myTeamInfo.m_base.m_teamID) == 1)
        {
            sprite.color = Color.grey;
            boxCollider.enabled = false;
        }
        else
        {
            sprite.color = Color.white;
            boxCollider.enabled = true;
        }
    }

    /// <summary>
    /// Runs four separate timers each frame. When the match cooldown ends, SetMatchState runs again
    /// and the button and tip are reset. The guild and world recruit buttons come back after
    /// recruitCD, where a start time of 0 means idle. The assist tip hides 5 seconds after it was
    /// shown.
    /// </summary>
    public override void OnUpdate()
    {
        if (matchCDFlag && Time.time - startMatchTime >= matchCDTime)
        {
            matchCDFlag = false;
            SetMatchState();
            matchBtnSprit.color = Color.white;
            matchBtn.GetComponent<BoxCollider>().enabled = true;
            matchTips.SetActive(false);
        }
        if (mgr.guildRecruitStartTime != 0 && Time.time - mgr.guildRecruitStartTime >= recruitCD)
        {
            mgr.guildRecruitStartTime = 0;
            recruitToGuild.GetComponent<UISprite>().color = Color.white;
            recruitToGuild.GetComponent<BoxCollider>().enabled = true;
        }
        if (mgr.sysRecruitStartTime != 0 && Time.time - mgr.sysRecruitStartTime >= recruitCD)
        {
            mgr.sysRecruitStartTime = 0;
            recruitToSys.GetComponent<UISprite>().color = Color.white;
            recruitToSys.GetComponent<BoxCollider>().enabled = true;
        }
        if (showAssitTipsTime > 0 && Time.time - showAssitTipsTime >= 5)
        {
            showAssitTipsTime = 0;
            assitTips.SetActive(false);
        }
    }

    /// <summary>
    /// Throttled through OperateCD.OpCdHandle with a 3-second window. The copy map must exist. If
    /// the local action point is below the map's useVitality and purchases remain, the buy dialog
    /// opens instead. Then every member is checked and the first failure aborts with a prompt; date
    /// maps send a DateEnter request instead of op 7. When myTeamInfo or m_infos is null, all
    /// checks are skipped and op 7 is sent directly.
    /// </summary>
    void ClickQuickStart(GameObject obj)
    {
        if (!OperateCD.OpCdHandle(12, true, 3f))
            return;
        if (mgr.myTeamInfo != null && mgr.myTeamInfo.m_infos != null)
        {
            Cfgmapsetting teamCopyMap = Cfgmapsetting.Get(mgr.myTeamInfo.m_base.m_copyMapID);
            if (teamCopyMap == null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_36));
                return;
            }
            // Uses the local Copy values, not the member entries: with actionPoint 4, useVitality
            // 6, buyTimes 1 and a maximum of 3, the action-point dialog opens and the start is
            // abandoned.
            if (Copy.actionPoint < teamCopyMap.useVitality && getMaxActionBuyTimes > Copy.buyTimes)
            {
                AddActionPoint(null);
                return;
            }

            // The checks run in this order for each member: current map type not 0, group map type
            // 2, team size over teamtype, too little action point (skipped for assists), no
            // entries left unless daily_entercount is 9999 (also skipped for assists), level below
            // the minimum, and m_code 0. The team-size test does not depend on the member, so with
            // teamtype 2 and 3 members it fires on the first member as team_string_35 showing 2.
            for (int i = 0; i < mgr.myTeamInfo.m_infos.Count; i++)
            {
                bool isAsist =  mgr.IsAssit(mgr.myTeamInfo.m_infos[i].m_playerID, (ushort)teamCopyMap.id);
                Cfgmapsetting tempMap = Cfgmapsetting.Get((int)mgr.myTeamInfo.m_infos[i].m_mapID);
                Cfgmapsetting groupMap = Cfgmapsetting.Get((int)mgr.myTeamInfo.m_infos[i].m_groupID);
                if (tempMap != null && tempMap.type != 0)
                {
                    string tip2 = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.team_string_13);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip2);
                    return;
                }
                else if (groupMap != null && groupMap.type == 2)
                {
                    string tip3 = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.team_string_14);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip3);
                    return;
                }
                else if ( teamCopyMap.teamtype  < mgr.myTeamInfo.m_infos.Count)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format( TextManager.GetText_S( TextDef.team_string_35), teamCopyMap.teamtype));
                    return;
                }
                else if (  !isAsist && teamCopyMap.useVitality > 0 &&  mgr.myTeamInfo.m_infos[i].m_actionPoint < teamCopyMap.useVitality)
                {
                    string tip3 = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.skill_noEnoughEnergy);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip3);
                    return;
                }
                else if (  !isAsist && mgr.myTeamInfo.m_infos[i].m_copyMapLeftCount <= 0 && teamCopyMap.daily_entercount != 9999)
                {
                    string tip3 = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.team_string_15);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip3);
                    return;
                }
                else if (teamCopyMap != null && mgr.myTeamInfo.m_infos[i].m_level < teamCopyMap.playerEnter_MinLevel)
                {
                    string tip4 = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.equipExchange_levelLower);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip4);
                    return;
                }
                else if (mgr.myTeamInfo.m_infos[i].m_code == 0)
                {
                    string tip5 = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.team_string_16);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip5);
                    return;
                }
            }

            // For date maps, the date-enter request uses the appointment's id as a byte and
            // replaces op 7. The method returns even when no appointment is found, so nothing is
            // sent in that case.
            if (MapUtil.MapIsForDate(teamCopyMap))
            {
                Cfgappointment cfgAppointment = Singleton<DateUndergroundManager>.Instance.GetAppointmentByMapID(teamCopyMap.id);

                if (cfgAppointment != null)
                {
                    U2GS_DateEnter_Request request = new U2GS_DateEnter_Request();
                    request.m_id = (byte)cfgAppointment.id;
                    Networker.Instance.SendMessage(request);
                }
                return;
            }
        }

        mgr.RequestTeamOp(7);
    }

    /// <summary>
    /// Only the confirm button acts. It sets mgr.isExitTeamFromTeamPanel before sending op 8, so
    /// the flag is already set when the reply is handled.
    /// </summary>
    void ClickLeave(GameObject obj)
    {
        ButtonInformation confirm = new ButtonInformation();
        ButtonInformation cancle = new ButtonInformation();
        confirm.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.C_4);
        cancle.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        confirm.buttonDelegate = delegate(GameObject o)
        {
            //退出小队界面
            mgr.isExitTeamFromTeamPanel = true;
            // 发送队伍申请的协议申请
            mgr.RequestTeamOp(8);
        };

        string msgbody = Locale.TextManager.GetText_S(Locale.TextDef.team_string_17);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msgbody,confirm,cancle);
    }

    /// <summary>
    /// With needUpdate true, it rebuilds models, head-picture links, equipment requests and the
    /// friend-list request; with false it only refreshes labels, flags and the add and lock state.
    /// Slot i shows member i when one exists and an empty add or lock slot otherwise. The
    /// guild-buff icon is evaluated last, over all members.
    /// </summary>
    public void UpdatePlayers( bool needUpdate=true )
    {
        if (mgr.myTeamInfo == null)
        {
            return;
        }
        if (mgr.myTeamInfo.m_infos == null)
        {
            return;
        }
        Cfgmapsetting teamCopyMap = Cfgmapsetting.Get(mgr.myTeamInfo.m_base.m_copyMapID);
        for (int i = 0; i < players.Length; ++i)
        {
            Transform tran = players[i];

            // All four slots lose their model when needUpdate is true, including empty ones, but
            // only occupied slots get a new model below.
            if (needUpdate && models[i] != null)
            {
                models[i].Destroy();
            }

            GameObject infoObj = tran.Find("info").gameObject;
            GameObject addObj = tran.Find("add").gameObject;
            GameObject tipsObj = tran.Find("tips").gameObject;
            GameObject lockObj = tran.Find("lock").gameObject;
            // Assigning onClick with = replaces the previous handler, so calling this again does
            // not stack listeners on the add button.
            UIEventListener.Get(addObj).onClick = (obj) => {
                if (obj.GetComponent<UIButtonDefine>() != null)
                { 
                    UIButtonDefine define = obj.GetComponent<UIButtonDefine>();
                    EventSound.play((int)define.type);
                }
                NewTeamRecommendPanel.Open(0);
                
            };
            if (mgr.myTeamInfo.m_infos.Count > i)
            {
                TeamMemberInfo info = mgr.myTeamInfo.m_infos[i];
                // Renaming the slot to the player ID is what UpdateModel later matches against
                // info.m_roleID.
                tran.name = info.m_playerID.ToString();
                infoObj.SetActive(true);
                addObj.SetActive(false);
                tipsObj.SetActive(false);
                UILabel tempTipsLabel = infoObj.transform.Find("tips").GetComponent<UILabel>();
                tempTipsLabel.text = ShowCantEnterCopyTips(info, mgr.myTeamInfo.m_base.m_copyMapID, tempTipsLabel.gameObject);
                // Members whose m_serverID differs from mgr.mServerID get a bracketed
                // team_string_54 suffix after their name.
                infoObj.transform.Find("Name").GetComponent<UILabel>().text = mgr.mServerID == info.m_serverID?info.m_playerName:info.m_playerName+"["+TextManager.GetText_S(TextDef.team_string_54)+"]";
                infoObj.transform.Find("level").GetComponent<UILabel>().text = info.m_level.ToString();
                infoObj.transform.Find("Power").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.team_string_18), info.m_force);
                infoObj.transform.Find("head/leader").gameObject.SetActive(mgr.myTeamInfo.m_base.m_leaderID == info.m_playerID);
                UISprite playerHeadSpr = infoObj.transform.Find("head/icon").GetComponent<UISprite>();

                PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head, playerHeadSpr);

                GameObject clickObj = infoObj.transform.Find("click").gameObject;
                UIEventListener.Get(clickObj).onClick = ClickModel;
                UICustomDataHolder.Get(clickObj).data = info;

                if (needUpdate)
                {
                    bool find = false;

                    // Existing entries for this player get the fresh info transform. Only when
                    // none match is a new entry built, and it is still checked with Contains
                    // before Add.
                    if (teamList != null)
                    {
                        for (int k = 0; k < teamList.Count; k++)
                        {
                            if(teamList[k].sendId == info.m_playerID)
                            {
                                teamList[k].trans = infoObj.transform;
                                find = true;
                            }
                        }
                    }

                    if(!find)
                    {
                        NewFriendChatPanel.ChatInfoTrans infoTrans = new NewFriendChatPanel.ChatInfoTrans(info.m_playerID, infoObj.transform);
                        if (!teamList.Contains(infoTrans))
                        {
                            teamList.Add(infoTrans);

                        }
                    }

                    // The default model comes from the member's basic data, without weapon or
                    // wing. RequestEquip asks for the full player info, and UpdateModel replaces
                    // this model when a matching GS2U_SendPropList reaches it through
                    // updatePlayerModel.
                    InitDefaultModel(i, tran, info);
                    RequestEquip(info.m_playerID);
                    // Called directly so a head picture RoleHeadPicManager already holds is shown
                    // right away; otherwise the default icon is used until onPicDownload fires.
                    OnPicDownloadHandler(info.m_playerID);
                }
            }
            else
            {
                // This removes teamList entries whose player is no longer in the team.
                teamList.RemoveAll(entry => !IsTeamMember(entry));

                infoObj.SetActive(false);     
                tipsObj.SetActive(true);

                // Empty slots stay addable when no copy is chosen. Otherwise slot i is locked when
                // teamtype < i + 1: with teamtype 2, slots 0 and 1 stay addable and slots 2 and 3
                // are locked.
                if(teamCopyMap == null)
                {
                    addObj.SetActive(true);
                    lockObj.SetActive(false);
                }
                else
                {
                    if(teamCopyMap.teamtype < (i + 1))
                    {
                        addObj.SetActive(false);
                        lockObj.SetActive(true);
                    }
                    else
                    {
                        addObj.SetActive(true);
                        lockObj.SetActive(false);
                    }
                }
            }
        }
        // Requests the friend lists with type 0; CheckFriendBuff runs whenever onUpdateFriendList
        // fires.
        if(needUpdate)
            Singleton<FriendsManager>.Instance.RequestAllListByType(0);
        // j is declared outside the loop so that, after the loop, j equal to Count means no other
        // member shares the local non-zero guild, and the guild-buff icon is hidden.
        int j;
        for (j = 0; j < mgr.myTeamInfo.m_infos.Count; j++)
        {
            if (Guild.GuildManager.Instance.guildID != 0 && mgr.myTeamInfo.m_infos[j].m_playerID != PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) &&  Guild.GuildManager.Instance.guildID == mgr.myTeamInfo.m_infos[j].m_guildID)
            {
                guildBuffIcon.SetActive(true);
                break;
            }
        }
        if (j >= mgr.myTeamInfo.m_infos.Count)
        {
            guildBuffIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Linear scan of the current members by player ID, used to drop teamList entries for players
    /// who have left.
    /// </summary>
    private bool IsTeamMember(NewFriendChatPanel.ChatInfoTrans entry)
    {
        for (int k = 0; k < mgr.myTeamInfo.m_infos.Count; k++)
        {
            if (entry.sendId == mgr.myTeamInfo.m_infos[k].m_playerID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs from the friend-list event. For occupied slots only, both flags are reset, the local
    /// role is skipped, a friend gets the friend flag (which wins over guild), and a same-guild
    /// non-friend gets the guild flag. allFriends is only null-checked; friendship comes from
    /// IsMyFriendByRoleId. friendBuffIcon is shown when at least one other member is a friend.
    /// </summary>
    void CheckFriendBuff(List<Friend2InfoSimple> allFriends)
    {
        bool haveOneFriend = false;
        GameObject friendFlag = null;
        GameObject guildFlag = null;
        TeamMemberInfo info = null;

        PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;

        if (allFriends != null && mgr.myTeamInfo != null && mgr.myTeamInfo.m_infos != null)
        {
            for (int i = 0; i < mgr.myTeamInfo.m_infos.Count; ++i)
            {
                friendFlag = players[i].Find("info/friendFlag").gameObject;
                guildFlag = players[i].Find("info/guildFlag").gameObject;
                friendFlag.SetActive(false);
                guildFlag.SetActive(false);
                info = mgr.myTeamInfo.m_infos[i];
                if (info.m_playerID != props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                {
                    if (Singleton<FriendsManager>.Instance.IsMyFriendByRoleId(info.m_playerID))
                    {
                        haveOneFriend = true;
                        friendFlag.SetActive(true);
                        guildFlag.SetActive(false);
                    }
                    else if (info.m_guildID != 0 && info.m_guildID == Guild.GuildManager.Instance.guildID)
                    {
                        friendFlag.SetActive(false);
                        guildFlag.SetActive(true);
                    }
                }
            }
        }
        friendBuffIcon.SetActive(haveOneFriend);
    }

    /// <summary>
    /// Returns the slot's warning text and shows obj only when that text is not empty. m_code 0
    /// gives team_string_19 at once. Otherwise a current map with type not 0 gives team_string_43,
    /// and a group ID above 0 gives team_string_42. Without either, the copy checks apply: an
    /// assist shows team_string_31, a member short of energy gets the energy text, and one with no
    /// entries left gets "0/total". A too-low level appends team_string_20 after any of the copy
    /// texts.
    /// </summary>
    string ShowCantEnterCopyTips(TeamMemberInfo info, int copyID, GameObject obj)
    {
        if (info.m_code == 0)
        {
            obj.SetActive(true);
            return TextManager.GetText_S(TextDef.team_string_19);
        }

        string result = "";
        Cfgmapsetting tempMap = Cfgmapsetting.Get((int)info.m_mapID);
        bool flag = tempMap != null && tempMap.type != 0;
        if (flag || info.m_groupID > 0)
        {
            if (flag)
            {
                result = result + TextManager.GetText_S(TextDef.team_string_43);
            }
            else
            {
                result = result + TextManager.GetText_S(TextDef.team_string_42);
            }
        }
        else
        {
            Cfgmapsetting teamCopyMap = Cfgmapsetting.Get(copyID);

            if (teamCopyMap != null)
            {
                if (mgr.IsAssit(info.m_playerID, (ushort)copyID))
                {
                    result += TextManager.GetText_S(TextDef.team_string_31);
                }
                else
                {
                    if (teamCopyMap.useVitality > 0 && info.m_actionPoint < teamCopyMap.useVitality)
                    {
                        result += TextManager.GetText_S(TextDef.skill_noEnoughEnergy) + "！";
                    }
                    else if (info.m_copyMapLeftCount <= 0 && teamCopyMap.daily_entercount != 9999)
                    {
                        // Adds the VIP bonus to the total only when the map's subtype equals
                        // Param2 of VIP card effect 6 and CheckVipOpen(2, ...) is true. With
                        // daily_entercount 3 and Param1 2, the text becomes "0/5".
                        Cfgvip_card_effect effect = WelfareManager.Instance.GetVipCardEffect(6);
                        if(teamCopyMap.subtype == effect.Param2)
                        {
                            int vip = 0;
                            bool open = WelfareManager.Instance.CheckVipOpen(2, out vip);
                            result += "0/" + (teamCopyMap.daily_entercount + (open?effect.Param1:0));
                        }
                        else
                        {
                            result += "0/" + teamCopyMap.daily_entercount;
                        }
                    }
                }
                if (teamCopyMap.playerEnter_MinLevel > info.m_level)
                {
                    result += TextManager.GetText_S(TextDef.team_string_20);
                }
            }
        }
        obj.SetActive(!string.IsNullOrEmpty(result));
        return result;
    }

    /// <summary>
    /// Scans the equipment list, and the last wing and the last weapon found in list order win;
    /// unknown equipment IDs and null entries are ignored. It builds a PlayerSkinUI on the UIRole
    /// layer, applies the fashion IDs and places it under model with the fixed rotation (10, 180,
    /// 0). The caller owns the result and must Destroy it before replacing it.
    /// </summary>
    PlayerSkinUI InitModel(GS2U_SendPropList info, GameObject model)
    {
        List<PlayerEquip> equips = info.m_equipIDList;
        int weaponID = 0;
        int wingID = 0;

        if (equips != null)
        {
            for (int i = 0; i < equips.Count; ++i)
            {
                PlayerEquip equip = equips[i];
                if (equip != null)
                {
                    Cfgequipment cfgEquip = Cfgequipment.GetFromDict((int)equip.m_equipID);
                    if (cfgEquip != null)
                    {
                        if (cfgEquip.Type == (int)(EquipmentDefine.EquipmentType.Wing))
                        {
                            wingID = cfgEquip.ID;
                        }
                        if (cfgEquip.Type == (int)(EquipmentDefine.EquipmentType.Weapon))
                        {
                            weaponID = cfgEquip.ID;
                        }
                    }
                }
            }
        }

        PlayerSkinUI ui = new PlayerSkinUI(info.m_race,
                                           info.m_sex,
                                           (int)info.m_career,
                                           info.m_head,
                                           weaponID,
                                           wingID,
                                           info.m_wingLevel,
                                           PelroTo.LayerUtils.UIRole, "");
        ui.SetFashion(info.m_fashionIDs);
        ui.SetModelParent(model, model, new Vector3(10f, 180f, 0), 300);
        return ui;
    }

    /// <summary>
    /// Sends only the role ID; the reply is handled outside this method, and UpdateModel redraws
    /// the slot when the player's prop list arrives.
    /// </summary>
    void RequestEquip(ulong playerID)
    {
        U2GS_RequestPlayerInfo request = new U2GS_RequestPlayerInfo();
        request.m_roleID = playerID;
        Networker.Instance.SendMessage(request);
    }

    /// <summary>
    /// Builds the copy list only once, returning early when copyGrid already has children, so the
    /// later calls from UpdateChangeLeader do not duplicate entries. The groups are added in a
    /// fixed order: PVE, PVP, dates, God, defense, slime, then copy type 9 by difficulty. Finally
    /// the first title is clicked and toggled on, and both grids reposition on the next update.
    /// </summary>
    void InitCopy()
    {
        if(copyGrid.transform.childCount > 0)
        {
            return;
        }

        int level = WorldState.activeScene.GetLocalPlayer().GetProp_Level();
        // Refetches all five lists together when any one of them is empty, so a single empty
        // category means InitDailyData runs on every list build.
        if (dailysPVE.Count == 0 || dailysPVP.Count == 0 || dailyGod.Count == 0 || dailyDefence.Count==0 || dailysSlime.Count ==0)
        {
            mgr.InitDailyData(out dailysPVE, out dailysPVP,out dailyGod,out dailyDefence,out dailysSlime);
        }
        CreatDailyCopy(dailysPVE, TeamCopyType.NormalDaily, 0, requestMapID, level);
        CreatDailyCopy(dailysPVP, TeamCopyType.AthleticDaily, 0, requestMapID, level);
        CreatDailyForDate(0, requestMapID, level);
        CreatDailyCopy(dailyGod, TeamCopyType.God, 0, requestMapID, level);
        CreatDailyCopy(dailyDefence, TeamCopyType.ElementalDefense, 0, requestMapID, level);
        CreatDailyCopy(dailysSlime, TeamCopyType.SlimeSecret, 0, requestMapID, level);
        // Only copy type 9 is read from Copy.difficultys here. Its maps use VIP effect 6, while
        // the daily groups pass 0, and maps whose teamtype is 0 are skipped.
        int[] activeCopyTypes = { 9 };
        for (int i = 0; i < activeCopyTypes.Length; ++i)
        {
            Dictionary<int, List<Copy.CopyData>> difficultys = Copy.difficultys(activeCopyTypes[i]);
            if (difficultys != null)
            {
                foreach (KeyValuePair<int, List<Copy.CopyData>> entry in difficultys)
                {
                    for (int j = 0; j < entry.Value.Count; ++j)
                    {
                        if (entry.Value[j].m_map.teamtype == 0)
                        {
                            continue;
                        }
                        if (entry.Value[j].m_map.playerEnter_MinLevel <= level)
                        {
                            // The title is created on the first map that passes the level check
                            // and is named after the type number ("9"), so this Find stops a
                            // second title from being made.
                            if (copyGrid.transform.Find(activeCopyTypes[i].ToString()) == null)
                            {
                                CreatCopyTittle(activeCopyTypes[i].ToString(), mgr.CopyTypeStr(activeCopyTypes[i]), activeCopyTypes[i]);
                            }

                            GameObject copyObj = CreatCopy(entry.Key.ToString(), 6, entry.Value[j].m_map, activeCopyTypes[i], level);

                            if (copyObj == null)
                            {
                                continue;
                            }

                            // Chooses what to preselect. With no requested map, the team's current
                            // copy is clicked; otherwise the requested map is. For example,
                            // requestMapID 0 and team copy 301 clicks entry 301, which marks it
                            // selected and closes the list without sending op 6.
                            if (requestMapID == 0&&mgr.myTeamInfo!=null&&mgr.myTeamInfo.m_base!=null&&mgr.myTeamInfo.m_base.m_copyMapID == entry.Value[j].m_map.id)
                            {
                                ClickCopy(copyObj);
                                continue;
                            }
                            if (entry.Value[j].m_map.id == requestMapID)
                                ClickCopy(copyObj);
                        }
                    }
                }
            }
        }

        if(copyGrid.transform.childCount > 0)
        {
            ClickCopyTittle(copyGrid.transform.GetChild(0).gameObject);
            copyGrid.transform.GetChild(0).GetComponent<UIToggle>().SetValue(true);
        }
        copyGrid.repositionNow = true;
        copyRightGrid.repositionNow = true;
    }

    /// <summary>
    /// Adds a left-column title under copyGrid, named after the type so it can be found again. Its
    /// TeamCopyInfo has isTittle set and mapID 0, and clicking it filters the right column through
    /// ShowCopy.
    /// </summary>
    GameObject CreatCopyTittle(string objName, string name, int type)
    {
        GameObject obj = NGUITools.AddChild(copyGrid.gameObject, copyTittleTmp);
        obj.SetActive(true);
        obj.name = objName;
        obj.transform.Find("Label").GetComponent<UILabel>().text = name;
        obj.transform.Find("tittleTmp/Label").GetComponent<UILabel>().text = name;
        UICustomDataHolder.Get(obj).data = new TeamCopyInfo(true, 0, type, true,"");
        UIEventListener.Get(obj).onClick = ClickCopyTittle;
        return obj;
    }

    /// <summary>
    /// Returns null when the player's level is below the map's minimum, and every caller skips
    /// those. Entries for date maps show a lock unless their appointment exists with valid equal to
    /// 1. The remaining count is daily_entercount plus bought entries plus the VIP bonus, minus
    /// entries used: 5 + 1 + 2 - 3 = 5. Each entry also sets assitSwitch, so the last entry built
    /// decides it until a click or refresh sets it again.
    /// </summary>
    GameObject CreatCopy(string objName, int vipEffect, Cfgmapsetting map, int type, int level)
    {
        if (level < map.playerEnter_MinLevel)
        {
            return null;
        }
        GameObject obj = NGUITools.AddChild(copyRightGrid.gameObject, copyTmp);
        obj.SetActive(true);

        if (type == (int)TeamCopyType.Dates)
        {
            var appointment = Singleton<DateUndergroundManager>.Instance.GetAppointmentDataInfoByMap(map.id);
            obj.transform.Find("lock").gameObject.SetActive(appointment == null || appointment.valid != 1);
        }
        obj.name = objName;
        UILabel label = obj.transform.Find("Label").GetComponent<UILabel>();
        UILabel selectLable = obj.transform.Find("select/Label").GetComponent<UILabel>();
        UILabel levelLable = obj.transform.Find("Level").GetComponent<UILabel>();
        UILabel remainTimeLable = obj.transform.Find("Time").GetComponent<UILabel>();
        label.text = "【" + map.playerEnter_MinLevel + levelStr + "】" + map.show_name;
        selectLable.text = label.text;
        levelLable.text = map.playerEnter_MinLevel.ToString();
        if (map != null)
        {
            int mapEnterCount = Singleton<DailyManager>.Instance.GetMapEnterCount(map.id, 1);
            if (map.daily_entercount == 9999)
            {
                assitSwitch.SetActive(map.useVitality > 0);
                remainTimeLable.text = TextManager.GetText_S(TextDef.common_wipe_infiniti);
            }
            else
            {
                assitSwitch.SetActive(true);
                Cfgvip_card_effect cfgVip = WelfareManager.Instance.GetVipCardEffect(vipEffect);
                int vipEnterTimes = (WelfareManager.Instance.CheckVipOpenByEffect(vipEffect) && cfgVip != null) ? cfgVip.Param1 : 0;
                int extraEnterCount = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(map.id, 106);
                int totalEnterCount = map.daily_entercount + extraEnterCount + vipEnterTimes;
                remainTimeLable.text = (totalEnterCount - mapEnterCount).ToString();
            }
        }

        // The TeamCopyInfo stored here, with map ID, type and display name, is what ClickCopy and
        // ShowCopy read back from the entry.
        UICustomDataHolder.Get(obj).data = new TeamCopyInfo(false, map.id, type, false, map.show_name);
        UIEventListener.Get(obj).onClick = ClickCopy;

        return obj;
    }

    private void SetCopyName(UILabel label,string copyName,GameObject obj)
    {
        if (label.width < copyName.ToCharArray().Length * label.fontSize)
        {
            obj.SetActive(true);
        }
        else
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// The title is added when the list has at least one entry, even if every map in it is later
    /// filtered out by level. Element [1] of each mapid_team row is used as the map ID, which also
    /// names the entry object. The preselection rule matches the type 9 loop in InitCopy.
    /// </summary>
    void CreatDailyCopy(List<Database.CfgDailyInterface> dailys, TeamCopyType type, int vipEffect, int mRequestMapID, int level)
    {
        int copyType = (int)type;
        for (int j = 0; j < dailys.Count; ++j)
        {
            if (j == 0)
            {
                CreatCopyTittle(copyType.ToString(), mgr.CopyTypeStr(copyType), copyType);
            }

            foreach (var mapid in dailys[j].mapid_team)
            {
                Cfgmapsetting map = Cfgmapsetting.Get(mapid[1]);
                GameObject copyObj = CreatCopy(map.id.ToString(), vipEffect, map, copyType, level);
                if (copyObj == null)
                {
                    continue;
                }
                if (mRequestMapID == 0 && mgr.myTeamInfo != null && mgr.myTeamInfo.m_base != null && mgr.myTeamInfo.m_base.m_copyMapID == map.id)
                {
                    ClickCopy(copyObj);
                    continue;
                }
                if (map.id == mRequestMapID)
                    ClickCopy(copyObj);
            }
        }
    }

    /// <summary>
    /// Walks the date appointments in order and stops completely at the first one whose map needs a
    /// higher level than the player's, so later appointments are not listed. The title is added
    /// only when the first appointment passes that check.
    /// </summary>
    void CreatDailyForDate(int vipEffect, int mRequestMapID, int level)
    {
        int copyType = (int)TeamCopyType.Dates;
        List<DateUndergroundManager.AppointmentDataInfo> appointmentInfos = Singleton<DateUndergroundManager>.Instance.AppointmentDateInfos;
        for (int i = 0; i < appointmentInfos.Count; ++i)
        {
            Cfgmapsetting map = Cfgmapsetting.Get(appointmentInfos[i].cfg.mapid);

            if (map.playerEnter_MinLevel > level)
            {
                return;
            }

            if (i == 0)
            {
                CreatCopyTittle(copyType.ToString(), mgr.CopyTypeStr(copyType), copyType);
            }

            GameObject copyObj = CreatCopy(map.id.ToString(), vipEffect, map, copyType, level);
            if (copyObj == null)
            {
                continue;
            }
            if (mRequestMapID == 0 && mgr.myTeamInfo != null && mgr.myTeamInfo.m_base != null && mgr.myTeamInfo.m_base.m_copyMapID == map.id)
            {
                ClickCopy(copyObj);
                continue;
            }
            if (map.id == mRequestMapID)
                ClickCopy(copyObj);

        }
    }

    /// <summary>
    /// Reads the member stored on the click area by UpdatePlayers. It ignores missing data and the
    /// local role, and requests the profile for any other member.
    /// </summary>
    void ClickModel(GameObject obj)
    {
        TeamMemberInfo info = UICustomDataHolder.Get(obj).data as TeamMemberInfo;
        if (info == null)
        {
            return;
        }
        PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
        if (props == null)
        {
            return;
        }
        if (props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) == info.m_playerID)
        {
            return;
        }

        FriendsManager.Instance.ReqestFriendForLook(info.m_playerID);
    }

    /// <summary>
    /// Left-column titles carry a TeamCopyInfo with the copy type that ShowCopy filters by.
    /// </summary>
    void ClickCopyTittle(GameObject obj)
    {
        TeamCopyInfo tci = UICustomDataHolder.Get(obj).data as TeamCopyInfo;
        if (tci == null)
        {
            return;
        }
        ShowCopy(tci);
    }

    /// <summary>
    /// Resets the scroll view, then shows only the right-column entries that are not titles and
    /// match the clicked copy type. Children without a TeamCopyInfo keep their current visibility.
    /// </summary>
    void ShowCopy(TeamCopyInfo tci)
    {
        copyRightGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        for(int i = 0; i<copyRightGrid.transform.childCount ; ++i)
        {
            TeamCopyInfo temp = UICustomDataHolder.Get(copyRightGrid.transform.GetChild(i).gameObject).data as TeamCopyInfo;
            if(temp != null )
            {
                if (!temp.isTittle &&  tci.copyType == temp.copyType)
                {
                    copyRightGrid.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    copyRightGrid.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        copyRightGrid.Reposition();
    }
    /// <summary>
    /// Shows the overflow marker when the name is estimated wider than the label, as characters
    /// times fontSize. An 8-character name at size 24 gives 192, which exceeds a width of 180.
    /// assitSwitch is hidden only for maps marked 9999 that use no vitality.
    /// </summary>
    public void UpdateCurrentCopyLabel(int mapID)
    {
        Cfgmapsetting teamCopyMap = Cfgmapsetting.Get(mapID);
        if (teamCopyMap != null)
        {
            currentSelectCopyLabel.text = teamCopyMap.show_name;
            currentSelectpointLabel.gameObject.SetActive(currentSelectCopyLabel.width < teamCopyMap.show_name.ToCharArray().Length * currentSelectCopyLabel.fontSize);

            assitSwitch.SetActive((teamCopyMap.daily_entercount != 9999 || teamCopyMap.useVitality > 0));
            if (assitSwitch.activeSelf)
            {
                assitSelect.SetActive(mgr.IsAssit(PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID), (ushort)teamCopyMap.id));
            }
        }
    }
    /// <summary>
    /// Runs for user clicks and for InitCopy's preselection. A date map whose appointment has valid
    /// 0 is refused with its parameters joined by "、", so {3, 5} gives "3、5". Picking the team's
    /// current copy only closes the list. Otherwise the level is checked and the labels, count and
    /// assist mark are refreshed, and a leader whose team map differs sends op 6 with the new map
    /// ID.
    /// </summary>
    void ClickCopy(GameObject obj)
    {
        TeamCopyInfo tci = UICustomDataHolder.Get(obj).data as TeamCopyInfo;

        if (tci!=null && tci.copyType == (int)TeamCopyType.Dates) // 约会地下城
        {
            DateUndergroundManager.AppointmentDataInfo appointmentInfo = Singleton<DateUndergroundManager>.Instance.GetAppointmentDataInfoByMap(tci.mapID);
            if (appointmentInfo != null && appointmentInfo.valid == 0)
            {
                string paramText = "";
                int[] paramter = appointmentInfo.cfg.param;
                for (int i = 0; i < paramter.Length; ++i)
                {
                    if (i == paramter.Length - 1)
                    {
                        paramText += paramter[i];
                    }
                    else
                    {
                        paramText += paramter[i] + "、";
                    }
                }

                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.team_string_53), paramText));
                return;
            }
        }

        if (currentSelectCopyObj != null)
        {
            currentSelectCopyObj.transform.Find("select").gameObject.SetActive(false);
        }

        currentSelectCopyObj = obj;

        currentSelectCopyObj.transform.Find("select").gameObject.SetActive(true);

        if (tci != null && mgr.myTeamInfo != null && mgr.myTeamInfo.m_base != null && tci.mapID == mgr.myTeamInfo.m_base.m_copyMapID)
        {
            copyPanel.SetActive(false);
            return;
        }
         
        int localPlayerLevel = WorldState.activeScene.GetLocalPlayer().GetProp_Level();

        if (null != tci)
        {
            Cfgmapsetting teamCopyMap = Cfgmapsetting.Get(tci.mapID);
            if (teamCopyMap.playerEnter_MinLevel > localPlayerLevel)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.equipExchange_levelLower));
                return;
            }
            currentSelectCopyLabel.text = tci.copyName;
            currentSelectpointLabel.gameObject.SetActive(currentSelectCopyLabel.width < tci.copyName.ToCharArray().Length * currentSelectCopyLabel.fontSize);
            if (teamCopyMap != null)
            {
                int mapEnterCount = Singleton<DailyManager>.Instance.GetMapEnterCount(teamCopyMap.id, 1);
                if (teamCopyMap.daily_entercount == 9999)
                {
                    assitSwitch.SetActive(teamCopyMap.useVitality > 0);
                    countLabel.text = TextManager.GetText_S(TextDef.common_wipe_infiniti);
                }
                else
                {
                    assitSwitch.SetActive(true);
                    int extraEnterCount = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(teamCopyMap.id, 106);
                    // Unlike CreatCopy, this count leaves out the VIP bonus: daily_entercount 5
                    // plus 1 bought, minus 3 used, shows 3.
                    int totalEnterCount = teamCopyMap.daily_entercount + extraEnterCount;
                    countLabel.text = (totalEnterCount - mapEnterCount).ToString();
                }
            }

            assitSelect.SetActive(mgr.IsAssit(PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID), (ushort)teamCopyMap.id));

            UICustomDataHolder.Get(currentSelectCopyObj).data = tci;

            if (mgr.IsLeader() && mgr.myTeamInfo != null && mgr.myTeamInfo.m_base != null && mgr.myTeamInfo.m_base.m_copyMapID != tci.mapID)
            {
                //更换当前小队选择的副本
                mgr.RequestTeamOp(6, (ulong)tci.mapID);
                // The size warning only informs; the map change has already been requested even
                // when the team is larger than teamtype.
                if (teamCopyMap.teamtype < mgr.myTeamInfo.m_infos.Count)
                {
                    ShowOverNumTips(teamCopyMap.teamtype);
                }
            }
            // Refreshes the buy button and the cost table for the map that was just chosen.
            InitBuyCopyEnterTimesData();
        }
        copyPanel.SetActive(false);
    }

    /// <summary>
    /// Builds a minimal prop list from the team entry, with no equipment or fashion, so the first
    /// model shows no weapon or wing until UpdateModel replaces it.
    /// </summary>
    void InitDefaultModel(int index, Transform tran, TeamMemberInfo tmi)
    {
        GS2U_SendPropList info = new GS2U_SendPropList();
        info.m_race = (sbyte)tmi.m_race;
        info.m_sex = (sbyte)tmi.m_sex;
        info.m_head = tmi.m_head;
        info.m_career = tmi.m_career;
        info.m_roleID = tmi.m_playerID;
        models[index] = InitModel(info, tran.Find("Model/Point").gameObject);
    }

    /// <summary>
    /// Finds the slot whose transform name equals the role ID that UpdatePlayers wrote, and
    /// replaces that slot's model. A role that is not in the team matches no slot and is ignored.
    /// </summary>
    void UpdateModel(GS2U_SendPropList info)
    {
        Transform tran = null;
        for (int i = 0; i < players.Length; ++i)
        {
            tran = players[i];
            if (tran.name == info.m_roleID.ToString())
            {
                if (models[i] != null)
                {
                    models[i].Destroy();
                }
                models[i] = InitModel(info, tran.Find("Model/Point").gameObject);
                break;
            }
        }
    }
    public void UpdateEnterCount()
    {
        InitBuyCopyEnterTimesData();
    }
    /// <summary>
    /// Buying stops once the bought count reaches map.buytime. The price is looked up for the next
    /// purchase, bought + 1. Either balance alone must cover it, because the two are not added: a
    /// cost of 50 with 30 bound and 40 normal diamonds opens the recharge dialog. Confirm sends
    /// U2GS_buy_action_count with the map ID cast to ushort.
    /// </summary>
    void BuyCopyEnterTimes(GameObject go)
    {
        if (mgr.myTeamInfo.m_base == null)
        {
            return;
        }
        Cfgmapsetting map = Cfgmapsetting.Get(mgr.myTeamInfo.m_base.m_copyMapID);

        if (map == null)
        {
            return;
        }
        //次数
        int localBuyTimes = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(map.id, 106);

        int mapbuytime = map.buytime;

        if (localBuyTimes >= mapbuytime)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax));
            return;
        }

        PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();

        int mCurBuyTimesCost = GetBuyTimesCostByTimes(localBuyTimes + 1);

        //钻石
        int diamond = player.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
        int bindDiamond = player.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);

        ButtonInformation conform = new ButtonInformation();
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();



        string msgstr = "";
        if (mCurBuyTimesCost <= bindDiamond || mCurBuyTimesCost <= diamond)
        {
            int reaminTimes = mapbuytime - localBuyTimes;
            conform.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            conform.buttonDelegate = delegate(GameObject o)
            {
                U2GS_buy_action_count request = new U2GS_buy_action_count();
                request.m_copyMapID = (ushort)map.id;
                Networker.Instance.SendMessage(request);
            };
            msgstr = string.Format(TextManager.GetText_S(TextDef.UI_copy_times_buy), mCurBuyTimesCost, reaminTimes);
        }
        else
        {
            conform.buttonName = TextManager.GetText_S(TextDef.recharge);
            conform.buttonDelegate = delegate(GameObject o)
            {
                RechargeData.RequstBuy("",TRechargeType.cash, true);
            };
            //充值提示
            msgstr = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
            msgstr = string.Format(msgstr, mCurBuyTimesCost);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msgstr, conform, cancel, 40);
    }

    /// <summary>
    /// Returns the cost of the last threshold key, in enumeration order, that is at or below times,
    /// or 0 when none matches. Because the map is rebuilt with Clear and Add from map.buycost,
    /// ascending rows [[1,20],[3,50]] give 20 for times 2 and 50 for times 4.
    /// </summary>
    public int GetBuyTimesCostByTimes(int times)
    {
        int key = 0;
        foreach (var entry in curMapBuyTimesCostMap)
        {
            if (entry.Key <= times)
            {
                key = entry.Key;
            }
        }
        if (curMapBuyTimesCostMap.ContainsKey(key))
        {
            return curMapBuyTimesCostMap[key];
        }
        return 0;
    }

    /// <summary>
    /// Hides the buy button when the team has no copy or the map is unknown. For maps marked 9999
    /// it shows the unlimited text. Otherwise the count label is daily plus bought minus used, and
    /// the button hides once the bought count reaches buytime. The cost table is rebuilt only when
    /// buying is still possible, which is the only time addCount can be clicked.
    /// </summary>
    void InitBuyCopyEnterTimesData()
    {
        if(mgr.myTeamInfo != null && mgr.myTeamInfo.m_base!=null &&  mgr.myTeamInfo.m_base.m_copyMapID == 0)
        {
            addCount.SetActive(false);
            return;
        }
        Cfgmapsetting map = Cfgmapsetting.Get(mgr.myTeamInfo.m_base.m_copyMapID);
        if (map == null)
        {
            addCount.SetActive(false);
            return;
        }
        int mapEnterCount = Singleton<DailyManager>.Instance.GetMapEnterCount(map.id, 1);
        int extraEnterCount = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(map.id, 106);

        //map
        if (map == null)
        {
            addCount.SetActive(false);
            return;
        }

        //无限次数
        if (map.daily_entercount == 9999)
        {          
            assitSwitch.SetActive(map.useVitality > 0);
            addCount.SetActive(false);
            countLabel.text = TextManager.GetText_S(TextDef.common_wipe_infiniti);
            return;
        }
        else
        {
            assitSwitch.SetActive(true);
        }

        int totalEnterCount = map.daily_entercount + extraEnterCount;
        countLabel.text = (totalEnterCount - mapEnterCount).ToString();


        if (extraEnterCount >= map.buytime)
        {
            addCount.SetActive(false);
            return;
        }
        addCount.SetActive(true);
        //buy times cost
        curMapBuyTimesCostMap.Clear();
        int[][] mapBuyCost = map.buycost;
        for (int i = 0; i < mapBuyCost.Length; ++i)
        {
            // Each buycost row is read as [threshold, cost]. Dictionary.Add throws
            // ArgumentException when two rows share the same first value.
            curMapBuyTimesCostMap.Add(mapBuyCost[i][0], mapBuyCost[i][1]);
        }

    }

    /// <summary>
    /// Also called from ClickQuickStart with a null object. The price comes from CopyManager for
    /// purchase number Copy.buyTimes + 1. The global action_buytime limit is checked first, then
    /// either balance alone must cover the price. The confirm text shows the price and
    /// CopyManager's VitDelta.
    /// </summary>
    void AddActionPoint(GameObject go)
    {
        PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();

        int vitCost = CopyManager.Instance.GetBuyVitCostByTimes(Copy.buyTimes + 1);

        int diamond = player.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
        int bindDiamond = player.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);

        if (getMaxActionBuyTimes <= Copy.buyTimes)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax));
            return;
        }
        ButtonInformation conform = new ButtonInformation();
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();



        string msgstr = "";
        if (vitCost <= bindDiamond || vitCost <= diamond)
        {

            conform.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            conform.buttonDelegate = delegate(GameObject o)
            {
                U2GS_buy_action_point request = new U2GS_buy_action_point();
                Networker.Instance.SendMessage(request);
            };
            msgstr = string.Format(TextManager.GetText_S(TextDef.UI_copy_vitality_buy_inquiry), vitCost, Singleton<CopyManager>.Instance.VitDelta());
            msgstr = string.Format(msgstr, vitCost);
        }
        else
        {
            conform.buttonName = TextManager.GetText_S(TextDef.recharge);
            conform.buttonDelegate = delegate(GameObject o)
            {
                RechargeData.RequstBuy("",TRechargeType.cash, true);
            };
            //充值提示
            msgstr = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
            msgstr = string.Format(msgstr, vitCost);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msgstr, conform, cancel, 40);
    }

    /// <summary>
    /// Handles every teamList entry with the given ID. It shows the downloaded texture and hides
    /// the default icon when both the texture and the UITexture exist, and shows the default icon
    /// otherwise. It runs from onPicDownload and directly from UpdatePlayers.
    /// </summary>
    void OnPicDownloadHandler(ulong id)
    {
        if (teamList.Count > 0)
        {
            for(int i = 0;i< teamList.Count ; i++)
            {
                if (id == teamList[i].sendId)
                {
                    Texture2D texture = RoleHeadPicManager.Instance.GetRoleHeadPic(teamList[i].sendId, true, true);
                    UITexture picImage = teamList[i].trans.Find("head/Texture").GetComponent<UITexture>();
                    GameObject defaultPhoto = teamList[i].trans.FindChild("head/icon").gameObject;

                    if (texture != null && picImage != null)
                    {
                        defaultPhoto.SetActive(false);
                        picImage.gameObject.SetActive(true);
                        picImage.mainTexture = texture;
                    }
                    else
                    {
                        defaultPhoto.SetActive(true);
                        picImage.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Closing goes through UIManager.CloseScene; the static Close reaches this method for the open
    /// instance.
    /// </summary>
    protected void OnClosed()
    {
        UIManager.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Reverses OnUIResLoaded: it removes the three event subscriptions, closes the team camera and
    /// cancels the repeating MatchTime call. Each step checks its singleton for null first.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (Singleton<ArenaPanelManager>.Instance != null)
        {
            Singleton<ArenaPanelManager>.Instance.updatePlayerModel -= UpdateModel;
        }

        if (Singleton<FriendsManager>.Instance != null)
        {
            Singleton<FriendsManager>.Instance.onUpdateFriendList -= CheckFriendBuff;
        }

        if(Singleton<RoleHeadPicManager>.Instance !=null)
        {
            Singleton<RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
        }

        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.TeamPanel);
        }

        CancelInvoke("MatchTime");
    }

    /// <summary>
    /// Shows a dialog with only a confirm button, stating the copy's team-size limit through
    /// team_string_35 and num, the same text ClickQuickStart uses.
    /// </summary>
    void ShowOverNumTips(int num)
    {
        ButtonInformation buttonInfo2 = new ButtonInformation();
        buttonInfo2.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.team_string_35), num), buttonInfo2);
    }
}
