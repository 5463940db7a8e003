/*
 * Runs the friends side of the social window. Once the prefab loads, it binds the widgets and
 * builds rows for the formal, cross-server, temporary and blocked lists from server sync messages.
 * It also fills the right-hand header and chat area for whichever row is selected. FriendsManager
 * holds the shared state: cached list replies, the last shown list type, page indexes, and the top
 * and bottom row Y values used when scrolling appends a page. Dragging past a list's end requests
 * a neighbouring page and marks its direction, and the matching Update method adds the rows and
 * clears the mark. The add-friend popup, search, refresh cooldown, mail tab and LBS tab hang off
 * the same panel, and teardown unhooks events and zeroes the paging state.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System;
using Network;
using Network.Messages;
using Res;
using Locale;
using Database;
using Common;

/// <summary>
/// Open and Close work on the one scene that UIManager finds, so the static fields below act as
/// parameters read when the prefab finishes loading.
/// </summary>
public class NewFriendsPanel : MaximizeBasePanel
{

    /// <summary>
    /// Pairs each recommended player's id with its row in the add-friend grid, so a head picture
    /// that finishes downloading later can be put on the right row; cleared whenever the add list
    /// is rebuilt.
    /// </summary>
    private List<NewFriendChatPanel.ChatInfoTrans> m_addFriendsList = new List<NewFriendChatPanel.ChatInfoTrans>();

    /// <summary>
    /// Texture paths loaded asynchronously by AddTextrue for the empty-list hint and the no-chat
    /// hint backgrounds.
    /// </summary>
    private string Frame_elfPicture = "Textures/UI/Base_Bg_3";
    private string Frame_heartPicture = "Textures/UI/Base_Bg_2";
    string m_bg1Spr = "Base_Bg4_1";
    string m_bg2Spr = "Base_Bg4_4";
    /// <summary>
    /// Page 0 of a list with fewer rows than this turns on disableDragIfFits, so a list of 3 does
    /// not drag while a list of 4 can; on later pages dragging stays possible, which keeps paging
    /// by drag available.
    /// </summary>
    const int panelMaxItemCount=4;


    /// <summary>
    /// Section to bring forward when the panel is told what to show; applied by ApplyOpenType.
    /// </summary>
    public enum PanelType
    {
        Friends, Email
    }

    /// <summary>
    /// The statics are set before the scene is found or created because OnUIResLoaded reads
    /// isNewChatFlag and isStranger when loading completes. currentChatID changes only when a chat
    /// target is passed; with null it keeps the id from the previous session. An existing scene
    /// only has its root reactivated rather than being opened again.
    /// </summary>
    public static NewFriendsPanel Open(Friend2InfoFormal _currentChat = null, bool _isStranger = false, bool _isNewChatFlag = true)
    {
        isNewChatFlag = _isNewChatFlag;
        isStranger = _isStranger;
        if (_currentChat != null)
          currentChatID = _currentChat.m_base.m_simple.m_id;
        var panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();

        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<NewFriendsPanel>("UI/Panel/NewFriend/NewFriendsPanel", openCloseAnima: false);
        }
        else
        {
            // Reuses the existing scene; nothing here re-requests lists or changes the selection.
            panel.rootGameObject.SetActive(true);
        } 
        return panel;
    }

    /// <summary>
    /// Looks the scene up with the false argument to FindUISceneByType and closes it; with no panel
    /// it does nothing.
    /// </summary>
    public static void Close()
    {
        var panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }


    /// <summary>
    /// Root for every widget lookup, taken from the base panel's m_panelOffset in OnUIResLoaded.
    /// </summary>
    private Transform mTran;
    private GameObject friendPanel;
    private UIGrid friendGrid;
    private Transform temporaryFriendList;
    public UIGrid temporaryFriendGrid;
    private Transform blackList;
    private UIGrid blackGrid;
    private GameObject friendListPanel;
    private GameObject noFriendHint;
    private GameObject temporaryFriendListPanel;
    private GameObject crossFriendListPanel;
    public UIGrid crossFriendListGrid;
    private GameObject blackListPanel;
    /// <summary>
    /// Hidden row template cloned with NGUITools.AddChild for every row of all four lists; it must
    /// contain a "select" child and a "BgSpr" child.
    /// </summary>
    private GameObject friendPanelTmp;
    private UILabel currentChatLv;
    private UILabel currentChatName;
    private UITexture currentChatHeadTexture;
    private UISprite currentChatHeadIcon;
    private UILabel currentChatFriendshipValue;
    private UILabel currentChatFriendCharmValue;
    private GameObject currentChatLike;
    private GameObject currentChatGift;
    private UILabel currentChatLikeCount;
    private GameObject currentChatLikeBtn;
    private UISprite currentChatCareer;
    private UILabel currentChatServerLabel;
    private UISprite currentChatSex;
    private GameObject currentChatHint;
    private GameObject currentChatObj;
    private GameObject sendMsgBtn;
    private GameObject insertBtn;
    private GameObject voiceBtn;
    private UIInput chatInput;
    private GameObject clickFriendList;
    private GameObject clickCrossFriendList;
    private GameObject clickTemporaryFriendList;
    private GameObject clickBlackList;

    private GameObject applyBtn;
    private GameObject applyRedPoint;

    public UIToggle friendToggle;
    private UIToggle emailToggle;
    private UIToggle LBSToggle;

    private UIScrollView friendScroll;
    private UIScrollView tmpFriendScroll;
    private UIScrollView blackFriendScroll;

    GameObject m_BlackNode;
    UILabel m_BlackName;
    Transform m_BlackExplain;
    GameObject m_BlackForGiveBtn;


    private GameObject addFriendPanel;
    private UIGrid addFriendGrid;
    private GameObject addFriendTmp;
    private GameObject addFriendBtn;

    private GameObject selectMaleBtn;
    private GameObject selectFemaleBtn;
    private GameObject selectMaleFlag;
    private GameObject selectFemaleFlag;
    private GameObject changeBtn;
    private UILabel changeLabel;
    private GameObject serchBtn;
    private UIInput serchName;
    private GameObject closeAddFriendBtn;

    private GameObject chatPanel;
    public NewFriendChatPanel chat;

    public GameObject AddFriendPanel { get { return addFriendPanel; } }

    /// <summary>
    /// Set by Open and consumed once in InitTmpFriendList to open a chat with
    /// FriendsManager.strangerInfo; cleared before use so it fires a single time.
    /// </summary>
    private static bool isStranger = false;
    /// <summary>
    /// When true, OnUIResLoaded picks the starting list from FriendsManager.chatRelationShip
    /// instead of restoring the last shown list type.
    /// </summary>
    private static bool isNewChatFlag = true;

    /// <summary>
    /// The "select" highlight object of the chosen row; InitCurrentChatFriendInfo hides the
    /// previous one before showing a new one.
    /// </summary>
    private GameObject currentSelectFriend = null;

    /// <summary>
    /// Id of the player whose header and chat are on screen, 0 meaning none. Static, so it survives
    /// closing the panel and is what the forgive-button handlers read when clicked.
    /// </summary>
    public static ulong currentChatID = 0;

    private UnityEngine.Object mailObj;
    private Transform mailPanel;
    public MailPanel mail;

    public LBSFriendsPanel lbsFriendsPanel;
    private Transform lbsFriendsPanelTrans;

    /// <summary>
    /// Sex filter for recommended players: 0 while the female flag is on, 1 while the male flag is
    /// on, 2 when neither; sent as a byte with every recommend request.
    /// </summary>
    private int currentSelectSex = 2;

    private Transform emailRedPoint;

    private PanelType opentype = PanelType.Friends;
    /// <summary>
    /// Section requested through OpenPanel, kept so ApplyOpenType can apply it once the UI has
    /// loaded.
    /// </summary>
    private PanelType openType = PanelType.Friends;



    /// <summary>
    /// Online counts, counting rows whose m_code (m_whereis for cross-server rows) is non-zero;
    /// Init methods reset a count to 0 and Update methods add to it.
    /// </summary>
    int friendOnLineCount = 0;
    int tmpFriendOnLineCount = 0;
    int blackOnlineCount = 0;

    /// <summary>
    /// Seconds left before the recommend list can be refreshed again; set to 5 on click and counted
    /// down by ChangeCD.
    /// </summary>
    private int changeAddCD = 0;

    /// <summary>
    /// Title toggle of the list now shown; ClickFriendList ignores a click on it so the chat is not
    /// cleared for nothing.
    /// </summary>
    private GameObject currentList = null;

    /// <summary>
    /// Runs once the prefab is loaded. It caches widgets by fixed hierarchy paths, wires click and
    /// drag handlers, requests every list, chooses the visible list, subscribes to manager,
    /// head-picture and red-point events, and applies any tab requested before loading. Each
    /// subscription made here is removed in OnPreDestroy, and a new one needs the matching removal
    /// there or a destroyed panel stays on the event.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        mTran = m_panelOffset;
        // Main tabs come from the base panel's toggle list; mail and LBS get click handlers that
        // build their sub-panels on first use.
        friendToggle = m_mainToggleList.Find("A_FriendList").GetComponent<UIToggle>();
        emailToggle = m_mainToggleList.Find("D_Eamil").GetComponent<UIToggle>();
        UIEventListener.Get(emailToggle.gameObject).onClick = OpenEmail;
        LBSToggle = m_mainToggleList.Find("F_LBS").GetComponent<UIToggle>();
        UIEventListener.Get(LBSToggle.gameObject).onClick = OpenLBS;

        friendPanel = mTran.Find("Anchor/friendPanel").gameObject;

        lbsFriendsPanelTrans = mTran.Find("Anchor/LBS");


        temporaryFriendList = mTran.Find("Anchor/friendPanel/LeftList/TimeFriend");
        blackList = mTran.Find("Anchor/friendPanel/LeftList/BlackList");

        // The same "panel" node of each list is used as its GameObject, its UIGrid and, further
        // down, its UIScrollView.
        friendListPanel = mTran.Find("Anchor/friendPanel/LeftList/Friend/panel").gameObject;
        noFriendHint = mTran.Find("Anchor/friendPanel/LeftList/Background/Hint").gameObject;
        friendGrid = mTran.Find("Anchor/friendPanel/LeftList/Friend/panel").GetComponent<UIGrid>();

        temporaryFriendListPanel = mTran.Find("Anchor/friendPanel/LeftList/TimeFriend/panel").gameObject;
        temporaryFriendGrid = mTran.Find("Anchor/friendPanel/LeftList/TimeFriend/panel").GetComponent<UIGrid>();


        crossFriendListPanel = mTran.Find("Anchor/friendPanel/LeftList/ServerFriend/panel").gameObject;
        crossFriendListGrid = mTran.Find("Anchor/friendPanel/LeftList/ServerFriend/panel").GetComponent<UIGrid>();

        blackListPanel = mTran.Find("Anchor/friendPanel/LeftList/BlackList/panel").gameObject;
        blackGrid = mTran.Find("Anchor/friendPanel/LeftList/BlackList/panel").GetComponent<UIGrid>();


        friendPanelTmp = mTran.Find("Anchor/friendPanel/tmp").gameObject;
        currentChatLv = mTran.Find("Anchor/friendPanel/chat/currentChat/headBg/lv").GetComponent<UILabel>();
        currentChatName = mTran.Find("Anchor/friendPanel/chat/currentChat/name").GetComponent<UILabel>();

        currentChatHeadIcon = mTran.Find("Anchor/friendPanel/chat/currentChat/headBg/headIcon").GetComponent<UISprite>();
        currentChatHeadTexture = mTran.Find("Anchor/friendPanel/chat/currentChat/headBg/HeadTexture").GetComponent<UITexture>();

        currentChatFriendshipValue = mTran.Find("Anchor/friendPanel/chat/currentChat/friendshipValue").GetComponent<UILabel>();
        currentChatFriendCharmValue = mTran.Find("Anchor/friendPanel/chat/currentChat/gift/friendcharmValue").GetComponent<UILabel>();

        currentChatServerLabel = mTran.Find("Anchor/friendPanel/chat/currentChat/ServerLabel").GetComponent<UILabel>();
        currentChatLikeCount = mTran.Find("Anchor/friendPanel/chat/currentChat/like/count").GetComponent<UILabel>();
        currentChatLikeBtn = mTran.Find("Anchor/friendPanel/chat/currentChat/like/sprite").gameObject;

        currentChatGift = mTran.Find("Anchor/friendPanel/chat/currentChat/gift").gameObject;
        currentChatLike = mTran.Find("Anchor/friendPanel/chat/currentChat/like").gameObject;
        currentChatCareer = mTran.Find("Anchor/friendPanel/chat/currentChat/career").GetComponent<UISprite>();
        currentChatSex = mTran.Find("Anchor/friendPanel/chat/currentChat/sex").GetComponent<UISprite>();

        currentChatHint = mTran.Find("Anchor/friendPanel/chat/Hint").gameObject;
        currentChatObj = mTran.Find("Anchor/friendPanel/chat/currentChat").gameObject;

        sendMsgBtn = mTran.Find("Anchor/friendPanel/chat/Input/Button-Send").gameObject;
        insertBtn = mTran.Find("Anchor/friendPanel/chat/Input/Button-Insert").gameObject;
        voiceBtn = mTran.Find("Anchor/friendPanel/chat/Input/Voice").gameObject;
        chatInput = mTran.Find("Anchor/friendPanel/chat/Input/Input").GetComponent<UIInput>();

        // All four title buttons share ClickFriendList, which tells them apart by comparing the
        // clicked object with these fields.
        clickFriendList = mTran.Find("Anchor/friendPanel/Tittle/Friend").gameObject;
        if (clickFriendList != null)
            UIEventListener.Get(clickFriendList).onClick = ClickFriendList;

        clickCrossFriendList = mTran.Find("Anchor/friendPanel/Tittle/ServerFriend").gameObject;
        if (clickCrossFriendList != null)
            UIEventListener.Get(clickCrossFriendList).onClick = ClickFriendList;

        clickTemporaryFriendList = mTran.Find("Anchor/friendPanel/Tittle/TimeFriend").gameObject;
        if (clickTemporaryFriendList != null)
            UIEventListener.Get(clickTemporaryFriendList).onClick = ClickFriendList;

        clickBlackList = mTran.Find("Anchor/friendPanel/Tittle/BlackList").gameObject;
        if (clickBlackList != null)
            UIEventListener.Get(clickBlackList).onClick = ClickFriendList;

        // Opens the friend-request window; the red dot child is toggled by UpdateApplyRedPoint.
        applyBtn = mTran.Find("Anchor/friendPanel/applyBtn").gameObject;
        if (applyBtn)
            UIEventListener.Get(applyBtn).onClick = delegate(GameObject o) { ApplyFriendPanel.Open(); };
        applyRedPoint = mTran.Find("Anchor/friendPanel/applyBtn/point").gameObject;

        friendScroll = mTran.Find("Anchor/friendPanel/LeftList/Friend/panel").GetComponent<UIScrollView>();
        tmpFriendScroll = mTran.Find("Anchor/friendPanel/LeftList/TimeFriend/panel").GetComponent<UIScrollView>();
        blackFriendScroll = mTran.Find("Anchor/friendPanel/LeftList/BlackList/panel").GetComponent<UIScrollView>();
        // Drag-end handlers drive paging for the friend, temporary and blocked lists; the
        // cross-server list gets no drag handler, so it is not paged by scrolling.
        friendScroll.onDragFinished = OnFriendDragFinished;
        tmpFriendScroll.onDragFinished = OnTmpFriendDragFinished;
        blackFriendScroll.onDragFinished = OnBlackFriendDragFinished;
	
        chatPanel = mTran.Find("Anchor/friendPanel/chat").gameObject;
        // The chat component is prepared here, before any list reply feeds it through
        // InitChatGrid2.
        chat = UnityUtils.RequireComponent<NewFriendChatPanel>(chatPanel);
        chat.InitObjs();

        addFriendPanel = mTran.Find("Anchor/addPanel").gameObject;
        addFriendGrid = mTran.Find("Anchor/addPanel/down/panel/grid").GetComponent<UIGrid>();
        addFriendTmp = mTran.Find("Anchor/addPanel/tmp").gameObject;

        addFriendBtn = mTran.Find("Anchor/friendPanel/addBtn").gameObject;
        if (addFriendBtn != null)
            UIEventListener.Get(addFriendBtn).onClick = ClickAddFriendBtn;

        closeAddFriendBtn = mTran.Find("Anchor/addPanel/closeBtn").gameObject;
        // Closing the add popup only hides it; its rows stay until the next InitAddFriend.
        UIEventListener.Get(closeAddFriendBtn).onClick = eo => { addFriendPanel.SetActive(false); };

        selectMaleBtn = mTran.Find("Anchor/addPanel/up/male").gameObject;
        if (selectMaleBtn)
            UIEventListener.Get(selectMaleBtn).onClick = ClickSelectSex;
        selectMaleFlag = mTran.Find("Anchor/addPanel/up/male/select").gameObject;

        selectFemaleBtn = mTran.Find("Anchor/addPanel/up/female").gameObject;
        if (selectFemaleBtn)
            UIEventListener.Get(selectFemaleBtn).onClick = ClickSelectSex;
        selectFemaleFlag = mTran.Find("Anchor/addPanel/up/female/select").gameObject;


        changeBtn = mTran.Find("Anchor/addPanel/down/changeBtn").gameObject;

        if (changeBtn)
            UIEventListener.Get(changeBtn).onClick = ClickChangeAddList;

        changeLabel = mTran.Find("Anchor/addPanel/down/changeBtn/Label").GetComponent<UILabel>();

        serchBtn = mTran.Find("Anchor/addPanel/up/Button").gameObject;
        if (serchBtn)
            UIEventListener.Get(serchBtn).onClick = ClickSerchBtn;

        serchName = mTran.Find("Anchor/addPanel/up/Input").GetComponent<UIInput>();
        // Every edit of the search box passes the trimmed text through keyword replacement.
        EventDelegate.Add(serchName.onChange, OnApplySerchChange);



        m_BlackNode = mTran.Find("Anchor/friendPanel/chat/Black").gameObject;
        m_BlackName = m_BlackNode.transform.Find("name").GetComponent<UILabel>();
        m_BlackExplain = m_BlackNode.transform.Find("Explain");
        m_BlackForGiveBtn = m_BlackNode.transform.Find("ButtonForgive").gameObject;
        // Fixed explanation lines of the blocked-player view are localised once at load.
        m_BlackExplain.FindChild("1").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_5);
        m_BlackExplain.FindChild("2").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_6);
        m_BlackExplain.FindChild("3").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_7);
        m_BlackExplain.FindChild("4").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_8);

        // Hint backgrounds load asynchronously; AddTextrue handles a panel that is gone by the
        // time they arrive.
        AddTextrue(Frame_elfPicture, mTran.Find("Anchor/friendPanel/LeftList/Background/Hint/Texture"));
        AddTextrue(Frame_heartPicture, mTran.Find("Anchor/friendPanel/chat/Hint/Texture"));

        mailPanel = mTran.Find("Anchor/eamilPanel");
        emailRedPoint = emailToggle.transform.Find("Prompt");


        // Requests every list up front. The replies arrive later through the Init methods, so the
        // branches below only decide which list is visible and remembered.
        RequestAllList();

        // chatRelationShip is a one-shot request from whoever opened the panel: 1 or 4 selects the
        // temporary list, 0 the friend list and 5 the cross-server list. Each branch sets it to -1
        // so a later open does not repeat it. With no request, the type saved in lastTFriendType
        // by the previous session is restored.
        if (isNewChatFlag == true && (Singleton<FriendsManager>.Instance.chatRelationShip == 1 || Singleton<FriendsManager>.Instance.chatRelationShip == 4))
        { 
            Singleton<FriendsManager>.Instance.chatRelationShip = -1;
            ShowFriendList(clickTemporaryFriendList);
        }
        else if (isNewChatFlag == true && Singleton<FriendsManager>.Instance.chatRelationShip == 0)
        {
            Singleton<FriendsManager>.Instance.chatRelationShip = -1;
            ShowFriendList(clickFriendList);
        }
        else if (isNewChatFlag == true && Singleton<FriendsManager>.Instance.chatRelationShip == 5)
        {
            Singleton<FriendsManager>.Instance.chatRelationShip = -1;
            ShowFriendList(clickCrossFriendList);
            // The cross-server list is rebuilt right away from the cached manager data rather than
            // waiting for a reply.
            InitCrossFriendList(Singleton<FriendsManager>.Instance.crossFriendListInfo);
        }
        else
        {
            if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
            {

                ShowFriendList(clickFriendList);
            }
            else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server)
            {
                ShowFriendList(clickCrossFriendList);
                InitCrossFriendList(Singleton<FriendsManager>.Instance.crossFriendListInfo);
            }
            else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
            {

                ShowFriendList(clickTemporaryFriendList);
            }
            else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black)
            {
                ShowFriendList(clickBlackList);
            }
        }

        // Refreshes the friend-request list, keeping the page last received when a reply is cached
        // and page 0 otherwise.
        if (Singleton<FriendsManager>.Instance.applyListInfo != null)
            Singleton<FriendsManager>.Instance.RequestApplyList(Singleton<FriendsManager>.Instance.applyListInfo.m_page);
        else
            Singleton<FriendsManager>.Instance.RequestApplyList(0);

        // These handlers filter on currentChatID, so updates for players not on screen are
        // ignored.
        Singleton<FriendsManager>.Instance.onUpdateCurrentChatLike += OnUpdateCurrentChatLike;
        Singleton<FriendsManager>.Instance.onUpdateCurrentChatCharm += OnUpdateCurrentChatCharm;
        Singleton<FriendsManager>.Instance.onUpdateCurrentChatCloseness += OnUpdateCurrentChatCloseness;
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
        Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint, RedPointType.Email);
        // Called once directly so the mail dot is right before any change event arrives.
        UpdateRedPoint(RedPointType.Email);

        // Requests the cross-server list unconditionally, while RequestAllList asks only when the
        // cache is null or empty.
        Singleton<FriendsManager>.Instance.RequestCrossFriendList(); 
        // Applies a section chosen through OpenPanel before loading had finished.
        ApplyOpenType();
    }

    /// <summary>
    /// Decides whether a tab is available. The main LBS tab depends on a boolean server setting
    /// that GameSettingData reads by its numeric key; every other tab passes.
    /// </summary>
    protected override bool CheckFunction(bool isMain, GameObject go)
    {
        if (isMain && go.name == "F_LBS")
            return Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673663u);
        return true; 
    }

    /// <summary>
    /// Safe to call before loading: ApplyOpenType returns early then, and the stored openType is
    /// applied at the end of OnUIResLoaded.
    /// </summary>
    public void OpenPanel(PanelType type)
    {
        openType = type;
        ApplyOpenType();
    }

    /// <summary>
    /// Sets which main toggle starts active, and for Email also builds the mail sub-panel right
    /// away. It does nothing until loaded or once closed.
    /// </summary>
    private void ApplyOpenType()
    {
        if (!hasLoaded || hasClosed)
            return;

        switch (openType)
        {
            case PanelType.Friends:
                friendToggle.startsActive = true;
                emailToggle.startsActive = false;
                LBSToggle.startsActive = false;
                break;
            case PanelType.Email:
                friendToggle.startsActive = false;
                emailToggle.startsActive = true;
                LBSToggle.startsActive = false;
                OpenEmail(emailToggle.gameObject);
                break;
        }
    }

    protected override void OnClick_MainToggle(GameObject go)
    {
        base.OnClick_MainToggle(go);
    }

    /// <summary>
    /// Hides the mail dot by scaling it to zero instead of deactivating it.
    /// </summary>
    private void UpdateRedPoint(RedPointType type)
    {
        if (type == RedPointType.Email)
        {
            emailRedPoint.localScale = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Email)
                ? Vector3.one
                : Vector3.zero;
        }
    }

    /// <summary>
    /// Writes back the trimmed text after keyword replacement; an empty box is left untouched.
    /// </summary>
    void OnApplySerchChange()
    {
        if (string.IsNullOrEmpty(serchName.value) == false)
            serchName.value = Cfgoffstringingame.ReplaceKeyWords(serchName.value.Trim());
    }

    /// <summary>
    /// Shows the request dot only when the cached request list exists and holds at least one entry;
    /// a null reply or null list hides it.
    /// </summary>
    public void UpdateApplyRedPoint()
    {
        bool active = false;
        if (Singleton<FriendsManager>.Instance.applyListInfo != null && Singleton<FriendsManager>.Instance.applyListInfo.m_listInfo != null
            && Singleton<FriendsManager>.Instance.applyListInfo.m_listInfo.Count > 0)
        {
            active = true;
        }
        // Driven only by the cached data, so it reflects the last reply the manager stored.
        applyRedPoint.SetActive(active);
    }

    /// <summary>
    /// Reacts only when the like is for the player on screen. It dims the like button to half alpha
    /// and disables its collider, the same look InitCurrentChatFriendInfo uses for a like already
    /// given.
    /// </summary>
    void OnUpdateCurrentChatLike(ulong id, uint like)
    {
        if (currentChatID.Equals(0))
        {
            return;
        }
        if (currentChatID == id)
        {
            currentChatLikeCount.text = like.ToString();
            var light = currentChatLikeBtn.GetComponent<UISprite>();
            var collider = currentChatLikeBtn.GetComponent<BoxCollider>();
            light.alpha = 0.5f;
            collider.enabled = false;
        }
    }

    /// <summary>
    /// Updates the header charm only when the receiving id is the player on screen; the giver id is
    /// not checked.
    /// </summary>
    void OnUpdateCurrentChatCharm(ulong giveid, ulong takeid, uint changeValue, uint Valuenew)
    {
        if (currentChatID.Equals(0))
        {
            return;
        }
        if (currentChatID == takeid)
        {
            currentChatFriendCharmValue.text = (Valuenew < 0 ? 0 : Valuenew).ToString();
        }
    }

    /// <summary>
    /// A null record or no current chat leaves the closeness label unchanged.
    /// </summary>
    void OnUpdateCurrentChatCloseness(Friend2InfoFormal info)
    {
        if (currentChatID.Equals(0) || info == null)
        {
            return;
        }
        if (currentChatID == info.m_base.m_simple.m_id)
        {
            currentChatFriendshipValue.text = info.m_closeness.ToString();
        }
    }

    /// <summary>
    /// Re-requests each list at the page last received, or page 0 when nothing is cached; the
    /// temporary list is requested with no create-chat callback.
    /// </summary>
    void RequestAllList()
    {
        if (Singleton<FriendsManager>.Instance.friendListInfo != null)
            Singleton<FriendsManager>.Instance.RequestFriendList(Singleton<FriendsManager>.Instance.friendListInfo.m_page);
        else
            Singleton<FriendsManager>.Instance.RequestFriendList(0);

        if (Singleton<FriendsManager>.Instance.tempFriendListInfo != null)
        {
            Singleton<FriendsManager>.Instance.RequestTmpFriendList(Singleton<FriendsManager>.Instance.tempFriendListInfo.m_page, null);
        }            
        else
        {
            Singleton<FriendsManager>.Instance.RequestTmpFriendList(0, null);
        }
        if (Singleton<FriendsManager>.Instance.blackFriendListInfo != null)
            Singleton<FriendsManager>.Instance.RequestBlackList(Singleton<FriendsManager>.Instance.blackFriendListInfo.m_page);
        else
            Singleton<FriendsManager>.Instance.RequestBlackList(0);

        if (Singleton<FriendsManager>.Instance.crossFriendListInfo == null || Singleton<FriendsManager>.Instance.crossFriendListInfo.Count == 0)
            Singleton<FriendsManager>.Instance.RequestCrossFriendList(); 
    }

    /// <summary>
    /// Refreshes one list, chosen by its title object, and sets the empty hint from the grid's
    /// child count. That count is the rows already built, not the reply being requested; the Init
    /// and Update methods set the hint again when the reply lands. creatChat is forwarded only for
    /// the temporary list.
    /// </summary>
    void RequestList(GameObject obj, FriendsManager.CreatChat creatChat = null)
    {
        if (obj == clickFriendList)
        {
            if (Singleton<FriendsManager>.Instance.friendListInfo != null)
                Singleton<FriendsManager>.Instance.RequestFriendList(Singleton<FriendsManager>.Instance.friendListInfo.m_page);
            else
                Singleton<FriendsManager>.Instance.RequestFriendList(0);
            if (friendGrid.transform.childCount == 0)
            {
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_1);
            }
            else
            {
                noFriendHint.SetActive(false);
            }
        }
        else if (obj == clickCrossFriendList)
        {
            Singleton<FriendsManager>.Instance.RequestCrossFriendList(); 
            if (crossFriendListGrid.transform.childCount == 0)
            {
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_12);
            }
            else
            {
                noFriendHint.SetActive(false);
            }
        }
        else if (obj == clickTemporaryFriendList)
        {
            if (Singleton<FriendsManager>.Instance.tempFriendListInfo != null)
                Singleton<FriendsManager>.Instance.RequestTmpFriendList(Singleton<FriendsManager>.Instance.tempFriendListInfo.m_page, creatChat);
            else
                Singleton<FriendsManager>.Instance.RequestTmpFriendList(0, creatChat);
            if (temporaryFriendGrid.transform.childCount == 0)
            {
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_11);
            }
            else
            {
                noFriendHint.SetActive(false);
            }
        }
        else if (obj == clickBlackList)
        {
            if (Singleton<FriendsManager>.Instance.blackFriendListInfo != null)
                Singleton<FriendsManager>.Instance.RequestBlackList(Singleton<FriendsManager>.Instance.blackFriendListInfo.m_page);
            else
                Singleton<FriendsManager>.Instance.RequestBlackList(0);
            if (blackGrid.transform.childCount == 0)
            {
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_13);
            }
            else
            {
                noFriendHint.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the header and chat for one player. Temporary and blocked rows reach here too, as a
    /// Friend2InfoFormal whose m_base carries their data. currentChatID is set before the branches
    /// so the forgive and like handlers act on the player shown.
    /// </summary>
    public void InitCurrentChatFriendInfo(Friend2InfoFormal info, GameObject selectObj, TFriendType type)
    {
        currentChatObj.SetActive(true);
        currentChatHint.SetActive(false);
        m_BlackNode.SetActive(false);

        // Hides the previous row's highlight unless it is the same object, then shows the new one;
        // a null selectObj leaves no row highlighted.
        if (currentSelectFriend != null && currentSelectFriend != selectObj)
            currentSelectFriend.SetActive(false);
        currentSelectFriend = selectObj;
        if (currentSelectFriend != null)
            currentSelectFriend.SetActive(true);

        currentChatID = info.m_base.m_simple.m_id;




        // Blocked players get only their name and a forgive button, and the header fields are not
        // refilled. The forgive handler reads the static currentChatID at click time rather than
        // capturing this record.
        if (type == TFriendType.EFriendType_Black)
        {
            m_BlackNode.SetActive(true);
            m_BlackName.text = info.m_base.m_simple.m_name;
            // Assigning onClick replaces the earlier handler, so selecting rows again and again
            // does not stack calls.
            UIEventListener.Get(m_BlackForGiveBtn).onClick = (go) =>
            {
                Singleton<FriendsManager>.Instance.RequestRemoveBlack(NewFriendsPanel.currentChatID);
            };
        }
        else
        {
            // true makes this player's history the one displayed in the chat area.
            chat.InitChatGrid2(info, true);
            PlayerCareer.SetHeadIcon(info.m_base.m_simple.m_race, info.m_base.m_simple.m_sex, (int)info.m_base.m_simple.m_career, info.m_base.m_simple.m_head, currentChatHeadIcon);
            currentChatName.text = info.m_base.m_simple.m_name;
            currentChatCareer.spriteName = PlayerCareer.GetCareerIcon((int)info.m_base.m_simple.m_career, true);
            // The server label is only for cross-server players, so it is hidden here.
            currentChatServerLabel.gameObject.SetActive(false);
            currentChatSex.spriteName = PlayerCareer.GetSexIcon(info.m_base.m_simple.m_sex);
            currentChatLv.text = info.m_base.m_simple.m_level.ToString();
            // Closeness is shown only for formal friends; gift and like are hidden for
            // cross-server and blocked types.
            currentChatFriendshipValue.gameObject.SetActive(type == TFriendType.EFriendType_Friend);
            currentChatFriendshipValue.text = info.m_closeness.ToString();

            currentChatGift.SetActive(!(type == TFriendType.EFriendType_Server || type == TFriendType.EFriendType_Black));

            currentChatFriendCharmValue.gameObject.SetActive(true);
            currentChatFriendCharmValue.text = info.m_base.m_charm.ToString();
            currentChatLikeCount.gameObject.SetActive(true);
            currentChatLikeCount.text = info.m_base.m_like.ToString();
            currentChatLike.gameObject.SetActive(!(type == TFriendType.EFriendType_Server || type == TFriendType.EFriendType_Black));
            // The handler captures this record's id and is replaced on each selection; the label
            // and sprite are handed over so the manager can update them.
            UIEventListener.Get(currentChatLikeBtn).onClick = (o)=> 
            {
                Singleton<FriendsManager>.Instance.RequestFriendOpration(info.m_base.m_simple.m_id, 0, currentChatLikeCount, currentChatLikeBtn.GetComponent<UISprite>());
            };
            // A gift needs the player's level to reach the configured giveGiftLevel. With a
            // setting of 20, a level 19 player gets a prompt naming 20 instead of the gift window.
            UIEventListener.Get(currentChatGift).onClick = (o) =>
            {
                var giveGiftLevel = Cfgglobalsetup.GetInt("giveGiftLevel");
                if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= giveGiftLevel)
                {
                    Singleton<FriendsManager>.Instance.OpenGift(info.m_base.m_simple.m_id);
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.giveGift_strings_5), giveGiftLevel.ToString()));
                }
            };
            var light = currentChatLikeBtn.GetComponent<UISprite>();
            var collider = currentChatLikeBtn.GetComponent<BoxCollider>();
            // Half alpha plus a disabled collider marks a like already given; otherwise the button
            // is fully visible and clickable.
            if (info.m_base.m_isGiveLike)
            {
                light.alpha = 0.5f;
                collider.enabled = false;
            }
            else
            {
                light.alpha = 1;
                collider.enabled = true;
            }
                          
            // Shows the cached head picture when one exists, otherwise the sprite icon set above
            // stays visible.
            Texture2D headPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(info.m_base.m_simple.m_id, true, needReq: true);
            if (headPic != null)
            {
                currentChatHeadTexture.mainTexture = headPic;
                currentChatHeadTexture.gameObject.SetActive(true);
                currentChatHeadIcon.gameObject.SetActive(false);
            }
            else
            {
                currentChatHeadTexture.gameObject.SetActive(false);
                currentChatHeadIcon.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Cross-server variant: shows the server label and hides closeness, charm, like and gift.
    /// Unlike the formal overload, currentChatID is updated only outside the blocked branch.
    /// </summary>
    public void InitCurrentChatFriendInfo(Friend2InfoCross info, GameObject selectObj, TFriendType type)
    {
        currentChatObj.SetActive(true);
        currentChatHint.SetActive(false);
        m_BlackNode.SetActive(false);

        if (currentSelectFriend != null && currentSelectFriend != selectObj)
            currentSelectFriend.SetActive(false);
        currentSelectFriend = selectObj;
        if (currentSelectFriend != null)
            currentSelectFriend.SetActive(true);

        if (type == TFriendType.EFriendType_Black)
        {
            m_BlackNode.SetActive(true);
            m_BlackName.text = info.m_name;
            UIEventListener.Get(m_BlackForGiveBtn).onClick = (go) =>
            {
                Singleton<FriendsManager>.Instance.RequestRemoveBlack(NewFriendsPanel.currentChatID);
            };
        }
        else
        {
            // Set before InitChatGrid2 so the chat and any later manager events match this player.
            currentChatID = info.m_id;
            chat.InitChatGrid2(info, true);

            PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head, currentChatHeadIcon);
            currentChatGift.SetActive(!(type == TFriendType.EFriendType_Server || type == TFriendType.EFriendType_Black));
            currentChatName.text = info.m_name;
            currentChatCareer.spriteName = PlayerCareer.GetCareerIcon((int)info.m_career, true);
            currentChatServerLabel.gameObject.SetActive(true);
            // The server number is shown as plain text.
            currentChatServerLabel.text = info.m_server.ToString();
            currentChatSex.spriteName = PlayerCareer.GetSexIcon(info.m_sex);
            currentChatLv.text = info.m_level.ToString();
            currentChatFriendshipValue.gameObject.SetActive(false);
            currentChatFriendCharmValue.gameObject.SetActive(false);
            currentChatLikeCount.gameObject.SetActive(false);
            currentChatLike.gameObject.SetActive(false);
            Texture2D headPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(info.m_id, true, needReq: true);
            if (headPic != null)
            {
                currentChatHeadTexture.mainTexture = headPic;
                currentChatHeadTexture.gameObject.SetActive(true);
                currentChatHeadIcon.gameObject.SetActive(false);
            }
            else
            {
                currentChatHeadTexture.gameObject.SetActive(false);
                currentChatHeadIcon.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the header, shows the no-chat hint and clears the chat area; currentChatID is left as
    /// it was.
    /// </summary>
    private void DestoryCurrentChat()
    {
        currentChatObj.SetActive(false);
        currentChatHint.SetActive(true);
        chat.ClearCurrentChat();
    }

    /// <summary>
    /// Finds the row's "select" child, shows it and passes it as the highlight. currentSelectFriend
    /// is assigned again after the call, with the same object.
    /// </summary>
    private void SetCurrentChatObj(Friend2InfoFormal info, GameObject obj, TFriendType type)
    {
        GameObject select = obj.transform.Find("select").gameObject;
        select.SetActive(true);
        InitCurrentChatFriendInfo(info, select, type);
        currentSelectFriend = select;
    }

    private void SetCurrentChatObj(Friend2InfoCross info, GameObject obj, TFriendType type)
    {
        GameObject select = obj.transform.Find("select").gameObject;
        select.SetActive(true);
        InitCurrentChatFriendInfo(info, select, type);
        currentSelectFriend = select;
    }

    /// <summary>
    /// Appends a page received after scrolling, placing rows against the saved top or bottom Y
    /// instead of rebuilding the list. The direction comes from updateType, set by RequestListUp or
    /// RequestListDown; with None no rows are added, but the drag flag and hint are still updated.
    /// </summary>
    public void UpdateFriendList(GS2U_Friend2FormalReset_Sync msg)
    {
        UIScrollView scr = friendListPanel.GetComponent<UIScrollView>();
        List<Friend2InfoFormal> list = msg.m_listInfo;
        if (FriendsManager.Instance.updateType == FriendUpdateType.Up)
        {
            // Up places the page above the current top, walking from its last entry so entry 0
            // ends highest. With top Y 0 and three entries, entries 2, 1 and 0 land at 95, 190 and
            // 285, and the top Y becomes 285.
            int offset = 1;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var item = list[i];
                if (item.m_base.m_code != 0)
                {
                    friendOnLineCount++;
                }

                var obj = NGUITools.AddChild(friendGrid.gameObject, friendPanelTmp);
                obj.SetActive(true);

                var tran = obj.transform;
                tran.localPosition = new Vector3(0, FriendsManager.Instance.friendTopPosY + 95 * offset, 0);
                if (i == 0)
                    FriendsManager.Instance.friendTopPosY = tran.localPosition.y;

                obj.AddMissingComponent<NewFriendsListComponent>().SetData(item, TFriendType.EFriendType_Friend, scr);
                offset++;
            }
        }
        else if (FriendsManager.Instance.updateType == FriendUpdateType.Down)
        {
            // Down places rows below the saved bottom in order. With bottom Y -190 and three
            // entries they land at -285, -380 and -475, and the bottom Y becomes -475.
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (item.m_base.m_code != 0)
                {
                    friendOnLineCount++;
                }

                var obj = NGUITools.AddChild(friendGrid.gameObject, friendPanelTmp);
                obj.SetActive(true);

                var tran = obj.transform;
                tran.localPosition = new Vector3(0, FriendsManager.Instance.friendBottomPosY - 95 * (i + 1), 0);
                if (i == (list.Count - 1))
                    FriendsManager.Instance.friendBottomPosY = tran.localPosition.y;

                obj.AddMissingComponent<NewFriendsListComponent>().SetData(item, TFriendType.EFriendType_Friend, scr);
            }
        }
        // Counts every row in the grid, so once appending brings the total to four or more the
        // list can always be dragged.
        scr.disableDragIfFits = msg.m_page == 0 && friendGrid.transform.childCount < panelMaxItemCount;
        // Clearing the direction lets RequestListDown ask for another page.
        FriendsManager.Instance.updateType = FriendUpdateType.None;

        if (friendGrid.transform.childCount == 0)
        {
            noFriendHint.SetActive(true);
            noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_1);
        }
        else
        {
            noFriendHint.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the formal list from a full reply. It clears the grid, lays rows top-down 95 apart,
    /// records the top and bottom Y for later appends, and, when this list is shown, picks the
    /// selected row. Every row's history is passed to the chat, with true only for the row being
    /// displayed.
    /// </summary>
    public void InitFriendList(GS2U_Friend2FormalReset_Sync msg)
    {
        UIScrollView scr = friendListPanel.GetComponent<UIScrollView>();

        // Destroy is deferred to the end of the frame, so the children stay put while indexing and
        // childCount does not shrink during the loop.
        for (int i = 0; i < friendGrid.transform.childCount; i++)
        {
            GameObject.Destroy(friendGrid.transform.GetChild(i).gameObject);
        }

        // A null reply or a null list only clears the chat and shows the empty hint when the
        // friend list is the one on screen.
        if(msg == null)
        {
            if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
            {
                DestoryCurrentChat();
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_1);
            }
            return;
        }

        if (msg.m_listInfo == null)
        {
            if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
            {
                DestoryCurrentChat();
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_1);
            }
            return;
        }

        List<Friend2InfoFormal> list = msg.m_listInfo;
        // True when the player already being chatted with is on this page; then only that row gets
        // selected, otherwise the first row takes the selection.
        bool prePage = false;  
        if (currentChatID != 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].m_base.m_simple.m_id == currentChatID)
                {
                    prePage = true;
                    break;
                }
            }
        }

        friendOnLineCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            if (item.m_base.m_code != 0)
            {
                friendOnLineCount++;
            }

            var obj = NGUITools.AddChild(friendGrid.gameObject, friendPanelTmp);
            obj.SetActive(true);

            var tran = obj.transform;
            // Background sprite on odd rows only (1, 3, 5…), striping the list; row i sits at
            // -95·i, so row 3 is at -285.
            tran.FindChild("BgSpr").gameObject.SetActive(i % 2 != 0);
            tran.localPosition = new Vector3(0, -95 * i, 0);
            if (i == 0)
            {
                // The first row's Y becomes the top reference for pages appended above.
                FriendsManager.Instance.friendTopPosY = tran.localPosition.y;
            }
            else if (i == (list.Count - 1))
            {
                FriendsManager.Instance.friendBottomPosY = tran.localPosition.y;
            }
            obj.AddMissingComponent<NewFriendsListComponent>().SetData(item, TFriendType.EFriendType_Friend, scr);

            // With no current chat, the first row is selected only when this list is on screen.
            // With a current chat on the shown list, its row is selected, or the first row when it
            // is not on this page. On any other list, rows only feed chat history.
            if (currentChatID == 0)
            {
                if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend && i == 0)
                {
                    SetCurrentChatObj(item, obj, TFriendType.EFriendType_Friend);
                }
                chat.InitChatGrid2(item, i == 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend);
            }
            else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
            {
                if (item.m_base.m_simple.m_id == currentChatID)
                {
                    SetCurrentChatObj(item, obj, TFriendType.EFriendType_Friend);
                    chat.InitChatGrid2(item, true);
                }
                else
                {
                    if (prePage)
                    {
                        chat.InitChatGrid2(item, false);
                    }
                    else if (i == 0)
                    {
                        SetCurrentChatObj(item, obj, TFriendType.EFriendType_Friend);
                        chat.InitChatGrid2(item, true);
                    }
                    else
                    {
                        chat.InitChatGrid2(item, false);
                    }
                }
            }
            else
            {
                chat.InitChatGrid2(item, false);
            }
        }

        // Uses the reply's count: page 0 with 3 friends disables dragging when the rows fit, and
        // any later page keeps dragging enabled.
        scr.disableDragIfFits = msg.m_page == 0 && list.Count < panelMaxItemCount;

        // An empty page on the shown list clears the chat and shows the no-friends text.
        if (list.Count == 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
        {
            DestoryCurrentChat();
            noFriendHint.SetActive(true);
            noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_1);
        }
        else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
        {
            noFriendHint.SetActive(false);
        }
    }

    /// <summary>
    /// Temporary-list counterpart of UpdateFriendList. Each base record is wrapped in a new
    /// Friend2InfoFormal so the row component always gets one type, and rows are striped by their
    /// index within this page.
    /// </summary>
    public void UpdateTmpFriendList(GS2U_Friend2TempReset_Sync msg)
    {
        UIScrollView scr = temporaryFriendListPanel.GetComponent<UIScrollView>();
        List<Friend2InfoBase> list = msg.m_listInfo;
        if (FriendsManager.Instance.updateType == FriendUpdateType.Up)
        {
            int offset = 1;
            Friend2InfoBase item = null;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                item = list[i];
                if (item.m_code != 0)
                {
                    tmpFriendOnLineCount++;
                }

                var obj = NGUITools.AddChild(temporaryFriendGrid.gameObject, friendPanelTmp);
                obj.SetActive(true);

                var tran = obj.transform;
                tran.FindChild("BgSpr").gameObject.SetActive(i % 2 != 0);
                // Same upward placement as the formal list: each earlier entry sits 95 above the
                // one after it.
                tran.localPosition = new Vector3(0, FriendsManager.Instance.tmpFriendTopPosY + 95 * offset, 0);
                if (i == 0)
                    FriendsManager.Instance.tmpFriendTopPosY = tran.localPosition.y;
                var temporaryFriendMsgItem = obj.AddMissingComponent<NewFriendsListComponent>();
                Friend2InfoFormal finfo = new Friend2InfoFormal();
                finfo.m_base = item;
                temporaryFriendMsgItem.SetData(finfo, TFriendType.EFriendType_Temp, scr);
                offset++;
            }
        }
        else if (FriendsManager.Instance.updateType == FriendUpdateType.Down)
        {
            Friend2InfoBase item = null;
            for (int i = 0; i < list.Count; i++)
            {
                item = list[i];
                if(item.m_code != 0)
                {
                    tmpFriendOnLineCount++;
                }

                var obj = NGUITools.AddChild(temporaryFriendGrid.gameObject, friendPanelTmp);
                obj.SetActive(true);

                var tran = obj.transform;
                tran.FindChild("BgSpr").gameObject.SetActive(i % 2 != 0);
                tran.localPosition = new Vector3(0, FriendsManager.Instance.tmpFriendBottomPosY - 95 * (i + 1), 0);
                if (i == (list.Count - 1))
                    FriendsManager.Instance.tmpFriendBottomPosY = tran.localPosition.y;
                var temporaryFriendMsgItem = obj.AddMissingComponent<NewFriendsListComponent>();
                Friend2InfoFormal finfo = new Friend2InfoFormal();
                finfo.m_base = item;
                temporaryFriendMsgItem.SetData(finfo, TFriendType.EFriendType_Temp, scr);
            }
        }
        // Uses the grid's whole child count, as in UpdateFriendList.
        scr.disableDragIfFits = msg.m_page == 0 && temporaryFriendGrid.transform.childCount < panelMaxItemCount;
        FriendsManager.Instance.updateType = FriendUpdateType.None;

        if (temporaryFriendGrid.transform.childCount == 0)
        {
            noFriendHint.SetActive(true);
            noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_11);
        }
        else
        {
            noFriendHint.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the temporary list. Unlike the formal and blocked versions, null or missing replies
    /// do not return early, so the stranger or pending-chat step at the end still runs.
    /// </summary>
    public void InitTmpFriendList(GS2U_Friend2TempReset_Sync msg)
    {
        UIScrollView scr = temporaryFriendListPanel.GetComponent<UIScrollView>();

        for (int i = 0; i < temporaryFriendGrid.transform.childCount; i++)
        {
            GameObject.Destroy(temporaryFriendGrid.transform.GetChild(i).gameObject);
        }

        if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
        {
            noFriendHint.SetActive(false);
        }

        // Null and list-less replies are handled separately but do the same thing when the
        // temporary list is shown.
        if (msg == null && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
        {
            DestoryCurrentChat();
            noFriendHint.SetActive(true);
            noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_11);
        }
        if (msg != null && msg.m_listInfo == null && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
        {
            DestoryCurrentChat();
            noFriendHint.SetActive(true);
            noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_11);
        }

        if (msg != null && msg.m_listInfo != null)
        {
            var list = msg.m_listInfo;
            bool prePage = false;
            // Same selection rule as the formal list: keep the current chat if it is on this page,
            // else select the first row.
            if (currentChatID != 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].m_simple.m_id == currentChatID)
                    {
                        prePage = true;
                        break;
                    }
                }
            }

            tmpFriendOnLineCount = 0;
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if(item.m_code != 0)
                {
                    tmpFriendOnLineCount++;
                }

                var obj = NGUITools.AddChild(temporaryFriendGrid.gameObject, friendPanelTmp);
                obj.SetActive(true);

                var tran = obj.transform;
                tran.FindChild("BgSpr").gameObject.SetActive(i % 2 != 0);
                tran.localPosition = new Vector3(0, -95 * i, 0);              
                if (i == 0)
                {
                    FriendsManager.Instance.tmpFriendTopPosY = tran.localPosition.y;
                }
                else if (i == (list.Count - 1))
                {
                    FriendsManager.Instance.tmpFriendBottomPosY = tran.localPosition.y;
                }

                var temporaryFriendMsgItem = obj.AddMissingComponent<NewFriendsListComponent>();
                var friendInfo = new Friend2InfoFormal();
                friendInfo.m_base = item;
                temporaryFriendMsgItem.SetData(friendInfo, TFriendType.EFriendType_Temp, scr);

                if (currentChatID == 0)
                {
                    if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp && i == 0)
                    {
                        SetCurrentChatObj(friendInfo, obj, TFriendType.EFriendType_Temp);
                    }
                    chat.InitChatGrid2(friendInfo, i == 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp);
                }
                else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
                {
                    if (friendInfo.m_base.m_simple.m_id == currentChatID)
                    {
                        SetCurrentChatObj(friendInfo, obj, TFriendType.EFriendType_Temp);
                        chat.InitChatGrid2(friendInfo, true);
                    }
                    else
                    {
                        if (prePage)
                        {
                            chat.InitChatGrid2(friendInfo, false);
                        }
                        else if(i == 0)
                        {
                            SetCurrentChatObj(friendInfo, obj, TFriendType.EFriendType_Temp);
                            chat.InitChatGrid2(friendInfo, true);
                        }
                        else
                        {
                            chat.InitChatGrid2(friendInfo, false);
                        }
                    }
                }
                else
                {
                    chat.InitChatGrid2(friendInfo, false);
                }
            }
            // Page 0 with fewer than four entries disables dragging when the rows fit.
            scr.disableDragIfFits = msg.m_page == 0 && list.Count < panelMaxItemCount;

            if (list.Count == 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
            {
                DestoryCurrentChat();
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_11);
            }
            else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
            {
                noFriendHint.SetActive(false);
            }
        }
        // A stranger chat takes priority and is opened once; otherwise a queued onCreatChat
        // callback is run once and dropped.
        if (isStranger == true)
        {
            isStranger = false;
            if (Singleton<FriendsManager>.Instance.strangerInfo != null)
            {
                CreatStrangerChat(Singleton<FriendsManager>.Instance.strangerInfo);
                noFriendHint.SetActive(false);
            }
        }
        else if (Singleton<FriendsManager>.Instance.onCreatChat != null)
        {
            Singleton<FriendsManager>.Instance.onCreatChat();
            Singleton<FriendsManager>.Instance.onCreatChat = null;
        }
    }

    /// <summary>
    /// Rebuilds the cross-server list from a plain list. Online counting uses m_whereis and shares
    /// friendOnLineCount with the formal list. No top or bottom Y is recorded, as this list has no
    /// paging by scrolling.
    /// </summary>
    public void InitCrossFriendList(List<Friend2InfoCross> list)
    {

        UIScrollView scr = crossFriendListPanel.GetComponent<UIScrollView>();

        for (int i = 0; i < crossFriendListGrid.transform.childCount; i++)
        {
            GameObject.Destroy(crossFriendListGrid.transform.GetChild(i).gameObject);
        }

        if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server)
        {
            noFriendHint.SetActive(false);
        }

        // A null or empty list returns here after clearing the chat and showing the hint, when
        // this list is the one shown.
        if (list == null ||  list.Count == 0)
        {
            if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server)
            {
                DestoryCurrentChat();
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_12);
            }
            return;
        }
        bool prePage = false;
        if (currentChatID != 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].m_id == currentChatID)
                {
                    prePage = true;
                    break;
                }
            }
        }

        friendOnLineCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            if(item.m_whereis != 0)
            {
                friendOnLineCount++;
            }

            var obj = NGUITools.AddChild(crossFriendListGrid.gameObject, friendPanelTmp);
            obj.SetActive(true);

            var tran = obj.transform;
            // Rows sit 95 apart, with no striping.
            tran.localPosition = new Vector3(0, -95 * i, 0);

            var crossFriendsMsgItem = obj.AddMissingComponent<NewFriendsListComponent>();
            crossFriendsMsgItem.SetData(item, TFriendType.EFriendType_Server, scr);

            if (currentChatID == 0)
            {
                if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server && i == 0)
                {
                    SetCurrentChatObj(item, obj, TFriendType.EFriendType_Server);
                }
                chat.InitChatGrid2(item, i == 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server);
            }
            else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server)
            {
                if (item.m_id == currentChatID)
                {
                    SetCurrentChatObj(item, obj, TFriendType.EFriendType_Server);
                    chat.InitChatGrid2(item, true);
                }
                else
                {
                    if (prePage)
                    {
                        chat.InitChatGrid2(item, false);
                    }
                    else if (i == 0)
                    {
                        SetCurrentChatObj(item, obj, TFriendType.EFriendType_Server);
                        chat.InitChatGrid2(item, true);
                    }
                    else
                    {
                        chat.InitChatGrid2(item, false);
                    }
                }
            }
            else
            {
                chat.InitChatGrid2(item, false);
            }
        }

        if (list.Count == 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server)
        {
            DestoryCurrentChat();
            noFriendHint.SetActive(true);
            noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_12);
        }
        else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Server)
        {
            noFriendHint.SetActive(false);
        }
    }

    /// <summary>
    /// Opens a chat with a player from outside the lists. It finds their row in the temporary grid
    /// as the child named with their id, or appends one, then selects it and turns the friends tab
    /// on. It works through the panel UIManager finds rather than this instance and returns when
    /// either is missing.
    /// </summary>
    private void CreatStrangerChat(Friend2InfoBase strangerInfo)
    {
        if (strangerInfo == null)
            return;
        var panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>(false);
        if (panel == null)
            return;
        Friend2InfoFormal finfo = new Friend2InfoFormal();
        finfo.m_base = strangerInfo;
        var obj = panel.temporaryFriendGrid.transform.Find(strangerInfo.m_simple.m_id.ToString());
        if (obj == null)
            obj = panel.CreatTmpFriend(finfo);
        // A missing row or missing "select" child gives a null highlight, which
        // InitCurrentChatFriendInfo accepts.
        var s = (obj == null) ? null : obj.Find("select");
        var o = (s == null) ? null : s.gameObject;
        panel.InitCurrentChatFriendInfo(finfo, o, TFriendType.EFriendType_Temp);
        panel.friendToggle.SetValue(true);
        // Cleared so the same stranger is not opened on the next temporary-list reply.
        Singleton<FriendsManager>.Instance.strangerInfo = null;
    }

    /// <summary>
    /// Appends a row under the cached temporary entries and returns its transform.
    /// </summary>
    public Transform CreatTmpFriend(Friend2InfoFormal finfo)
    {
        var list = Singleton<FriendsManager>.Instance.tempFriendListInfo;
        UIScrollView scr = temporaryFriendListPanel.GetComponent<UIScrollView>();
        var obj = NGUITools.AddChild(temporaryFriendGrid.gameObject, friendPanelTmp);        
        obj.SetActive(true);
        var tran = obj.transform;
        // With 3 cached entries the row goes to -285, and that Y becomes the bottom reference so
        // later pages go under it; with no cache it sits at 0.
        int count = (list != null && list.m_listInfo != null) ? (list.m_listInfo.Count) : 0;
        tran.localPosition = new Vector3(0, -95 * count, 0);
        FriendsManager.Instance.tmpFriendBottomPosY = tran.localPosition.y;
        var temporaryFriendMsgItem = obj.AddMissingComponent<NewFriendsListComponent>();
        temporaryFriendMsgItem.SetData(finfo, TFriendType.EFriendType_Temp, scr);
        return tran;
    }

    /// <summary>
    /// Blocked-list counterpart of UpdateFriendList, with the same Up and Down placement and no
    /// striping.
    /// </summary>
    public void UpdateBlackFriendList(Network.Messages.GS2U_Friend2BlackReset_Sync msg)
    {
        UIScrollView scr = blackListPanel.GetComponent<UIScrollView>();
        List<Friend2InfoBase> list = msg.m_listInfo;
        if (FriendsManager.Instance.updateType == FriendUpdateType.Up)
        {
            int offset = 1;
            Friend2InfoBase item = null;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                item = list[i];
                if(item.m_code != 0)
                {
                    blackOnlineCount++;
                }

                var obj = NGUITools.AddChild(blackGrid.gameObject, friendPanelTmp);
                obj.SetActive(true);

                var tran = obj.transform;
                tran.localPosition = new Vector3(0, FriendsManager.Instance.blackFriendTopPosY + 95 * offset, 0);
                if (i == 0)
                    FriendsManager.Instance.blackFriendTopPosY = tran.localPosition.y;
                var blackFriendMsgItem = obj.AddMissingComponent<NewFriendsListComponent>();
                Friend2InfoFormal finfo = new Friend2InfoFormal();
                finfo.m_base = item;
                blackFriendMsgItem.SetData(finfo, TFriendType.EFriendType_Black, scr);
                offset++;
            }
        }
        else if (FriendsManager.Instance.updateType == FriendUpdateType.Down)
        {
            Friend2InfoBase item = null;
            for (int i = 0; i < list.Count; i++)
            {
                item = list[i];
                if (item.m_code != 0)
                {
                    blackOnlineCount++;
                }

                var obj = NGUITools.AddChild(blackGrid.gameObject, friendPanelTmp);
                obj.SetActive(true);

                var tran = obj.transform;
                tran.localPosition = new Vector3(0, FriendsManager.Instance.blackFriendBottomPosY - 95 * (i + 1), 0);
                if (i == (list.Count - 1))
                    FriendsManager.Instance.blackFriendBottomPosY = tran.localPosition.y;
                var blackFriendMsgItem = obj.AddMissingComponent<NewFriendsListComponent>();
                Friend2InfoFormal finfo = new Friend2InfoFormal();
                finfo.m_base = item;
                blackFriendMsgItem.SetData(finfo, TFriendType.EFriendType_Black, scr);
            }
        }
        scr.disableDragIfFits = msg.m_page == 0 && blackGrid.transform.childCount < panelMaxItemCount;
        FriendsManager.Instance.updateType = FriendUpdateType.None;

        if (blackGrid.transform.childCount == 0)
        {
            noFriendHint.SetActive(true);
            noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_13);
        }
        else
        {
            noFriendHint.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the blocked list. When it is shown, the first row is selected, which switches the
    /// right side to the forgive view. Rows do not feed chat history.
    /// </summary>
    public void InitBlackFriendList(GS2U_Friend2BlackReset_Sync msg)
    {
        UIScrollView scr = blackListPanel.GetComponent<UIScrollView>();
        for (int i = 0; i < blackGrid.transform.childCount; i++)
        {
            GameObject.Destroy(blackGrid.transform.GetChild(i).gameObject);
        }

        if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black)
        {
            noFriendHint.SetActive(false);
        }

        if (msg == null)
        {
            if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black)
            {
                DestoryCurrentChat();
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_13);
            }
            return;
        }

        if (msg.m_listInfo == null)
        {
            if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black)
            {
                DestoryCurrentChat();
                noFriendHint.SetActive(true);
                noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_13);
            }
            return;
        }

        var list = msg.m_listInfo;
        blackOnlineCount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            if(item.m_code != 0)
            {
                blackOnlineCount++;
            }

            var obj = NGUITools.AddChild(blackGrid.gameObject, friendPanelTmp);
            obj.SetActive(true);

            var tran = obj.transform;
            tran.localPosition = new Vector3(0, -95 * i, 0);
            if (i == 0)
            {
                FriendsManager.Instance.blackFriendTopPosY = tran.localPosition.y;
            }
            else if (i == (list.Count - 1))
            {
                FriendsManager.Instance.blackFriendBottomPosY = tran.localPosition.y;
            }
            var blackFriendMsgItem = obj.AddMissingComponent<NewFriendsListComponent>();
            Friend2InfoFormal finfo = new Friend2InfoFormal();
            finfo.m_base = item;
            blackFriendMsgItem.SetData(finfo, TFriendType.EFriendType_Black, scr);
            // Only the first row is selected, and only while the blocked list is on screen.
            if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black && i == 0)
            {
                SetCurrentChatObj(finfo, obj, TFriendType.EFriendType_Black);
            }
        }
        // Page 0 with fewer than four entries disables dragging when the rows fit.
        scr.disableDragIfFits = msg.m_page == 0 && list.Count < panelMaxItemCount;

        if (list.Count == 0 && Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black)
        {
            DestoryCurrentChat();
            noFriendHint.SetActive(true);
            noFriendHint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.friendssystem_13);
        }
        else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black)
        {
            noFriendHint.SetActive(false);
        }
    }

    /// <summary>
    /// Reports the popup's own active flag, whatever its parents' state.
    /// </summary>
    public bool IsAddPanelActive()
    {
        return addFriendPanel.activeSelf;
    }

    /// <summary>
    /// Removes the recommended row whose name is the id's decimal text, if present, and repositions
    /// the grid. The Unity bool conversion treats a missing transform as false.
    /// </summary>
    public void UpdateAddPanel(ulong id)
    {
        var en = addFriendGrid.transform.Find(id.ToString());

        if ((bool)en)
        {
            GameObject.Destroy(en.gameObject);
            addFriendGrid.repositionNow = true;
        }
    }
    /// <summary>
    /// Forwards to InitAddFriend.
    /// </summary>
    public void InitAddFriendList(List<Friend2InfoBase> list)
    {
        InitAddFriend(list);
    }

    /// <summary>
    /// Rebuilds the recommended-player rows. Each row shows the add button, or the applied marker
    /// when GetApplyedFriendState returns above 0. Each id is registered in m_addFriendsList and
    /// its head picture applied at once, and a null list leaves the popup empty.
    /// </summary>
    public void InitAddFriend(List<Friend2InfoBase> list)
    {
        for (int i = 0; i < addFriendGrid.transform.childCount; i++)
        {
            GameObject.Destroy(addFriendGrid.transform.GetChild(i).gameObject);
        }
        // Cleared together with the rows so stale transforms never get head pictures.
        m_addFriendsList.Clear();
        if (list == null)
            return;
        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            int applyState = FriendsManager.Instance.GetApplyedFriendState(item.m_simple.m_id);

            var addBtn = NGUITools.AddChild(addFriendGrid.gameObject, addFriendTmp);
            var sprAdd = addBtn.transform.FindChild("addBtn");
            var spAplaed= addBtn.transform.FindChild("applyed");
            if (applyState > 0)
            {
                sprAdd.gameObject.SetActive(false);
                spAplaed.gameObject.SetActive(true);

            }
            else
            {
                spAplaed.gameObject.SetActive(false);
                sprAdd.gameObject.SetActive(true);
            }


            addBtn.SetActive(true);
            var tran = addBtn.transform;

            var nCommendFriend = addBtn.AddMissingComponent<NewCommendFriend>();

            Friend2InfoFormal finfo = new Friend2InfoFormal();
            finfo.m_base = item;
            nCommendFriend.SetData(finfo, TFriendType.EFriendType_None);


            // The entry is added only when Contains finds no equal entry, so the picture is
            // applied once per new entry.
            NewFriendChatPanel.ChatInfoTrans Temp = new NewFriendChatPanel.ChatInfoTrans(item.m_simple.m_id, tran);
            if(!m_addFriendsList.Contains(Temp))
            {
                m_addFriendsList.Add(Temp);
                // Applies any cached picture now; later downloads reach the row through the
                // onPicDownload subscription.
                OnPicDownloadHandler(item.m_simple.m_id);
            }
        }
        addFriendGrid.repositionNow = true;
    }

    /// <summary>
    /// Rejects an empty name and the player's own name with a prompt. A valid search clears both
    /// sex flags and resets the filter to 2 before asking the manager.
    /// </summary>
    private void ClickSerchBtn(GameObject obj)
    {
        if (string.IsNullOrEmpty(serchName.value))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.friend_4));
            return;
        }
        else if(serchName.value ==  PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.chat_can_not_opt_lp_self));
            return; 
        }
        selectFemaleFlag.SetActive(false);
        selectMaleFlag.SetActive(false);
        currentSelectSex = 2;
        Singleton<FriendsManager>.Instance.SerchFriend(serchName.value);
    }

    /// <summary>
    /// Toggles the sex filter and requests a new recommend list. Starting from 2, clicking female
    /// turns its flag on and sets 0. Clicking female again turns it off and sets 2. Clicking male
    /// while female is on turns female off and male on, giving 1.
    /// </summary>
    private void ClickSelectSex(GameObject obj)
    {
        selectFemaleFlag.SetActive(!selectFemaleFlag.activeSelf && obj == selectFemaleBtn && currentSelectSex != 0);
        selectMaleFlag.SetActive(!selectMaleFlag.activeSelf && obj == selectMaleBtn && currentSelectSex != 1);
        if (selectFemaleFlag.activeSelf)
        {
            currentSelectSex = 0;
        }
        else if (selectMaleFlag.activeSelf)
        {
            currentSelectSex = 1;
        }
        else
        {
            currentSelectSex = 2;
        }
        // Every click sends a request, including one that turns a flag off.
        Singleton<FriendsManager>.Instance.RequestRecommendFriendList((byte)currentSelectSex);
    }

    /// <summary>
    /// Refreshes the recommend list with a five-second cooldown; clicks during the cooldown return
    /// here, and the collider is disabled too.
    /// </summary>
    private void ClickChangeAddList(GameObject obj)
    {
        if (changeAddCD > 0)
            return;
        changeBtn.GetComponent<BoxCollider>().enabled = false;
        changeAddCD = 5;
        changeLabel.text = TextManager.GetText_S(TextDef.friend_19)+"(" + changeAddCD + TextManager.GetText_S(TextDef.B_4) + ")";
        // InvokeRepeating with zero delay runs ChangeCD at once and then every second; the
        // IsInvoking check avoids starting a second timer.
        if (!IsInvoking("ChangeCD"))
            InvokeRepeating("ChangeCD", 0, 1.0f);
        Singleton<FriendsManager>.Instance.RequestRecommendFriendList((byte)currentSelectSex);
    }

    /// <summary>
    /// Label countdown step. From 5, the calls show 5, 4, 3, 2, 1 while decrementing to 0. The next
    /// call stops the timer, restores the plain label and re-enables the button, about five seconds
    /// after the click.
    /// </summary>
    void ChangeCD()
    {
        if (changeAddCD > 0)
        {
            changeLabel.text = TextManager.GetText_S(TextDef.friend_19) + "(" + changeAddCD + TextManager.GetText_S(TextDef.B_4)+")";
            changeAddCD--;
        }
        else
        {
            changeAddCD = 0;
            CancelInvoke("ChangeCD");
            changeLabel.text = TextManager.GetText_S(TextDef.friend_19);
            changeBtn.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Opens the add popup. It requests recommendations with filter 2 when none are cached or the
    /// cache is empty, otherwise it fills the rows from the cache.
    /// </summary>
    private void ClickAddFriendBtn(GameObject obj)
    {
        if (Singleton<FriendsManager>.Instance.recommendListInfo == null)
        {
            Singleton<FriendsManager>.Instance.RequestRecommendFriendList(2);
        }
        else if (Singleton<FriendsManager>.Instance.recommendListInfo.Count == 0)
        {
            Singleton<FriendsManager>.Instance.RequestRecommendFriendList(2);
        }
        else
        {
            InitAddFriendList(Singleton<FriendsManager>.Instance.recommendListInfo);
           
        }
        addFriendPanel.SetActive(true);

    }

    /// <summary>
    /// Used at load: shows and records the list without requesting data or clearing the chat, since
    /// the replies to RequestAllList fill it.
    /// </summary>
    private void ShowFriendList(GameObject obj)
    {
        ActiveListPanel(obj);
        SaveLastShowType(obj);
        currentList = obj;
    }
    /// <summary>
    /// Switches lists on a title click. The type is saved first so the coming reply treats the new
    /// list as shown, then the old chat is cleared and fresh data requested.
    /// </summary>
    private void ClickFriendList(GameObject obj)
    {
        if (obj == currentList)
            return;
        SaveLastShowType(obj);
        ActiveListPanel(obj);
        DestoryCurrentChat();
        if (chat)
        {
            chat.HideAllChat();
        }
        RequestList(obj);
        currentList = obj;
    }

    /// <summary>
    /// Public entry to switch to the temporary list, forwarding creatChat with the request. The
    /// type is saved before requesting so the reply's selection logic applies to this list.
    /// </summary>
    public void ShowTmpFriendList(FriendsManager.CreatChat creatChat = null)
    {
        SaveLastShowType(clickTemporaryFriendList);
        RequestList(clickTemporaryFriendList, creatChat);
        ActiveListPanel(clickTemporaryFriendList);
        currentList = clickTemporaryFriendList;
    }

    /// <summary>
    /// Records the cross-server list as current and requests it; the reply is built by
    /// InitCrossFriendList.
    /// </summary>
    public void ShowCrossFriendList()
    {
        SaveLastShowType(clickCrossFriendList);
        RequestList(clickCrossFriendList);
        currentList = clickCrossFriendList;
    }

    /// <summary>
    /// Stored in FriendsManager so it outlives the panel. It decides which list replies may change
    /// the selection, hint and chat; any other object leaves it unchanged.
    /// </summary>
    private void SaveLastShowType(GameObject obj)
    {
        if (obj == clickFriendList)
        {
            Singleton<FriendsManager>.Instance.lastTFriendType = TFriendType.EFriendType_Friend;
        }
        else if (obj == clickCrossFriendList)
        {
            Singleton<FriendsManager>.Instance.lastTFriendType = TFriendType.EFriendType_Server;
        }
        else if (obj == clickTemporaryFriendList)
        {
            Singleton<FriendsManager>.Instance.lastTFriendType = TFriendType.EFriendType_Temp;
        }
        else if (obj == clickBlackList)
        {
            Singleton<FriendsManager>.Instance.lastTFriendType = TFriendType.EFriendType_Black;
        }
    }

    /// <summary>
    /// Turns the title toggle on and shows only the matching list panel.
    /// </summary>
    private void ActiveListPanel(GameObject obj)
    {
        obj.GetComponent<UIToggle>().value = true;
        friendListPanel.SetActive(obj == clickFriendList);
        crossFriendListPanel.SetActive(obj == clickCrossFriendList);
        temporaryFriendListPanel.SetActive(obj == clickTemporaryFriendList);
        blackListPanel.SetActive(obj == clickBlackList);
        obj.GetComponent<UIToggle>().SetValue(true);
    }

    /// <summary>
    /// Runs for each finished download and once per new add row. When a picture exists, the row's
    /// "HeadTexture" child shows it and "headIcon" is hidden; otherwise the icon stays and the
    /// texture is hidden. Rows for other ids are untouched.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (m_addFriendsList.Count > 0)
        {
            for (int i = 0; i < m_addFriendsList.Count; i++)
            {
                if (id == m_addFriendsList[i].sendId)
                {
                    var Texture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_addFriendsList[i].sendId, true, needReq: true);
                    var HeadIcon = m_addFriendsList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
                    var HeadTexture = m_addFriendsList[i].trans.FindChild("headIcon").gameObject;
                    if (Texture != null && HeadIcon != null)
                    {
                        HeadTexture.SetActive(false);
                        HeadIcon.gameObject.SetActive(true);
                        HeadIcon.mainTexture = Texture;
                    }
                    else
                    {
                        HeadTexture.SetActive(true);
                        HeadIcon.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// After a drag ends, the offset needed to pull the content back inside the panel picks the
    /// page: a negative vertical correction loads the next page, a positive one the previous page,
    /// and zero does nothing.
    /// </summary>
    void OnFriendDragFinished()
    {
        var offset = friendScroll.panel.CalculateConstrainOffset(friendScroll.bounds.min, friendScroll.bounds.max);
        if (offset.y < 0)
        {
            RequestListDown();
        }
        else if (offset.y > 0)
        {
            RequestListUp();
        }
    }


    void OnTmpFriendDragFinished()
    {
        var offset = tmpFriendScroll.panel.CalculateConstrainOffset(tmpFriendScroll.bounds.min, tmpFriendScroll.bounds.max);
        if (offset.y < 0)
        {
            RequestListDown();
        }
        else if (offset.y > 0)
        {
            RequestListUp();
        }
    }


    void OnBlackFriendDragFinished()
    {
        var offset = blackFriendScroll.panel.CalculateConstrainOffset(blackFriendScroll.bounds.min, blackFriendScroll.bounds.max);
        if (offset.y < 0)
        {
            RequestListDown();
        }
        else if (offset.y > 0)
        {
            RequestListUp();
        }
    }

    /// <summary>
    /// Loads the page after the lowest one loaded for the shown list; the cross-server type is not
    /// handled.
    /// </summary>
    void RequestListDown()
    {
        // Skips while a Down load is still pending; the Update method clears the flag when rows
        // arrive.
        if (Singleton<FriendsManager>.Instance.updateType == FriendUpdateType.Down) return;
        if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
        {
            var list = Singleton<FriendsManager>.Instance.friendListInfo;
            if (list == null)
                return;
            if(Singleton<FriendsManager>.Instance.ShowPlayesPerPage == 0)
            {
                // Page size comes from the manager, or from the first value of the configured
                // page-count array while it is still 0.
                Singleton<FriendsManager>.Instance.ShowPlayesPerPage = Cfgglobalsetup.GetIntArray("friend2_formal_page_count")[0];
            }
            // Rounds up: 25 entries at 10 per page gives 3 pages, indexes 0 to 2, so no request is
            // made once the bottom page is 2. With 20 entries it is exactly 2 pages.
            int totalPage = (list.m_count % Singleton<FriendsManager>.Instance.ShowPlayesPerPage == 0) ? (list.m_count / Singleton<FriendsManager>.Instance.ShowPlayesPerPage)
                : ((int)(list.m_count / Singleton<FriendsManager>.Instance.ShowPlayesPerPage) + 1);
            if (Singleton<FriendsManager>.Instance.friendBottomPage >= (totalPage - 1))
                return;
            // Increments the bottom page before requesting; the page is sent as a byte, so only
            // indexes up to 255 fit.
            Singleton<FriendsManager>.Instance.RequestFriendList((byte)(++Singleton<FriendsManager>.Instance.friendBottomPage));
            Singleton<FriendsManager>.Instance.updateType = FriendUpdateType.Down;
        }
        else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
        {
            var list = Singleton<FriendsManager>.Instance.tempFriendListInfo;
            if (list == null)
                return;
            if(Singleton<FriendsManager>.Instance.tmpShowPlayesPerPage == 0)
            {
                Singleton<FriendsManager>.Instance.tmpShowPlayesPerPage = Cfgglobalsetup.GetIntArray("friend2_temp_page_count")[0];
            }
            int totalPage = (list.m_count % Singleton<FriendsManager>.Instance.tmpShowPlayesPerPage == 0) ? (list.m_count / Singleton<FriendsManager>.Instance.tmpShowPlayesPerPage)
                : ((int)(list.m_count / Singleton<FriendsManager>.Instance.tmpShowPlayesPerPage) + 1);
            if (Singleton<FriendsManager>.Instance.tmpFriendBottomPage >= (totalPage - 1))
                return;
            Singleton<FriendsManager>.Instance.RequestTmpFriendList((byte)(++Singleton<FriendsManager>.Instance.tmpFriendBottomPage), null);
            Singleton<FriendsManager>.Instance.updateType = FriendUpdateType.Down;
        }
        else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black)
        {
            var list = Singleton<FriendsManager>.Instance.blackFriendListInfo;
            if (list == null)
                return;
            if (Singleton<FriendsManager>.Instance.blackShowPlayesPerPage == 0)
            {
                Singleton<FriendsManager>.Instance.blackShowPlayesPerPage = Cfgglobalsetup.GetIntArray("friend2_black_page_count")[0];
            }
            int totalPage = (list.m_count % Singleton<FriendsManager>.Instance.blackShowPlayesPerPage == 0) ? (list.m_count / Singleton<FriendsManager>.Instance.blackShowPlayesPerPage)
                : ((int)(list.m_count / Singleton<FriendsManager>.Instance.blackShowPlayesPerPage) + 1);
            if (Singleton<FriendsManager>.Instance.blackFriendBottomPage >= (totalPage - 1))
                return;
            Singleton<FriendsManager>.Instance.RequestBlackList((byte)(++Singleton<FriendsManager>.Instance.blackFriendBottomPage));
            Singleton<FriendsManager>.Instance.updateType = FriendUpdateType.Down;
        }
    }

    /// <summary>
    /// Loads the page before the highest one loaded for the shown list, stopping at page 0; the top
    /// page is decremented before the request.
    /// </summary>
    void RequestListUp()
    {
        if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Friend)
        {
            if (Singleton<FriendsManager>.Instance.friendListInfo == null)
                return;
            if (Singleton<FriendsManager>.Instance.friendTopPage <= 0)
                return;
            Singleton<FriendsManager>.Instance.RequestFriendList((byte)(--Singleton<FriendsManager>.Instance.friendTopPage));
            Singleton<FriendsManager>.Instance.updateType = FriendUpdateType.Up;
        }
        else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Temp)
        {
            if (Singleton<FriendsManager>.Instance.tempFriendListInfo == null)
                return;
            if (Singleton<FriendsManager>.Instance.tmpFriendTopPage <= 0)
                return;
            Singleton<FriendsManager>.Instance.RequestTmpFriendList((byte)(--Singleton<FriendsManager>.Instance.tmpFriendTopPage), null);
            Singleton<FriendsManager>.Instance.updateType = FriendUpdateType.Up;
        }
        else if (Singleton<FriendsManager>.Instance.lastTFriendType == TFriendType.EFriendType_Black)
        {
            if (Singleton<FriendsManager>.Instance.blackFriendListInfo == null)
                return;
            if (Singleton<FriendsManager>.Instance.blackFriendTopPage <= 0)
                return;
            Singleton<FriendsManager>.Instance.RequestBlackList((byte)(--Singleton<FriendsManager>.Instance.blackFriendTopPage));
            Singleton<FriendsManager>.Instance.updateType = FriendUpdateType.Up;
        }
    }

    /// <summary>
    /// Marks the mail red point changed and builds the mail sub-panel once. The prefab is loaded
    /// synchronously and cached in mailObj, then instantiated under mailPanel.
    /// </summary>
    private void OpenEmail(GameObject obj)
    {
        OnClick_MainToggle(obj);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Email);
        if (mail == null)
        {
            if (mailObj == null)
            {
                mailObj = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/NewFriend/mail");
            }
            GameObject mailGo = Instantiate(mailObj) as GameObject;
            
            // Local position and scale are reset because setting parent keeps the world transform.
            mailGo.transform.parent = mailPanel;
            mailGo.transform.localPosition = Vector3.zero;
            mailGo.transform.localScale = Vector3.one;
            mail = UnityUtils.RequireComponent<MailPanel>(mailGo);
        }
    }

    /// <summary>
    /// Attaches the LBS panel component to its existing node on first use; later clicks only run
    /// the base toggle handling.
    /// </summary>
    private void OpenLBS(GameObject obj)
    {
        OnClick_MainToggle(obj);
        if (lbsFriendsPanel == null)
        {
            lbsFriendsPanel = UnityUtils.RequireComponent<LBSFriendsPanel>(lbsFriendsPanelTrans.gameObject);
        }
    }

    /// <summary>
    /// The texture may arrive after the panel is gone, and `this != null` uses Unity's
    /// destroyed-object check. A live panel records the texture in m_dynaUsedTextures and assigns
    /// it to the target UITexture. Otherwise the texture is unloaded at once.
    /// </summary>
    private void AddTextrue(string path, Transform trans)
    {
        TextureLoader.AsyncLoadTexture(path, (retObject) =>
        {
            Texture2D Texture = retObject as Texture2D;
            if (Texture != null)
            {
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    m_dynaUsedTextures.Add(Texture);
                    if (trans != null)
                    {
                        UITexture temp = trans.GetComponent<UITexture>();
                        if (temp != null)
                        {
                            temp.mainTexture = Texture;
                        }
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref Texture);
                }

            }

        });
    }

    /// <summary>
    /// Unhooks every event added in OnUIResLoaded and zeroes the page indexes and Y references kept
    /// in FriendsManager, so the next open appends from page 0. It also drops the pending
    /// create-chat callback and cached recommend list, and marks the friend red point changed.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (Singleton<FriendsManager>.Instance != null)
        {
            Singleton<FriendsManager>.Instance.onCreatChat = null;
            Singleton<FriendsManager>.Instance.isInitPlayerCardInfo = false;
            Singleton<FriendsManager>.Instance.recommendListInfo = null;
            Singleton<FriendsManager>.Instance.onUpdateCurrentChatLike -= OnUpdateCurrentChatLike;
            Singleton<FriendsManager>.Instance.onUpdateCurrentChatCharm -= OnUpdateCurrentChatCharm;
            Singleton<FriendsManager>.Instance.onUpdateCurrentChatCloseness -= OnUpdateCurrentChatCloseness;
            if (Singleton<Friends.RoleHeadPicManager>.Instance != null)
            {
                Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
            }
			// Clearing updateType keeps a pending direction from blocking or misplacing rows on
			// the next open.
			Singleton<FriendsManager>.Instance.updateType = FriendUpdateType.None;
			Singleton<FriendsManager>.Instance.friendTopPage = 0;
			Singleton<FriendsManager>.Instance.friendBottomPage = 0;
			Singleton<FriendsManager>.Instance.friendTopPosY = 0;
			Singleton<FriendsManager>.Instance.friendBottomPosY = 0;
			Singleton<FriendsManager>.Instance.tmpFriendTopPage = 0;
			Singleton<FriendsManager>.Instance.tmpFriendBottomPage = 0;
			Singleton<FriendsManager>.Instance.tmpFriendTopPosY = 0;
			Singleton<FriendsManager>.Instance.tmpFriendBottomPosY = 0;
			Singleton<FriendsManager>.Instance.blackFriendTopPage = 0;
			Singleton<FriendsManager>.Instance.blackFriendBottomPage = 0;
			Singleton<FriendsManager>.Instance.blackFriendTopPosY = 0;
            Singleton<FriendsManager>.Instance.blackFriendBottomPosY = 0;
        }
        if (Singleton<RedPointManager>.Instance != null)
        {
            Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.Email);
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
        }
    }

   
    /// <summary>
    /// Closes this panel through UIManager, the same call the static Close makes.
    /// </summary>
    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

   

}
