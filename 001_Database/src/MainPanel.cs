/*
 * Runs the main in-game HUD. When its UI resources load, it finds each anchor and widget under the
 * root transform, attaches the child panel components, wires click handlers, and subscribes to
 * game signals and manager callbacks. After that it mostly reacts to events. Map changes,
 * level-ups, task completion, attribute changes and red-point updates each feed into
 * UpdateBtnState, HintFunc or UpdateRedPoint, which show, hide or rescale widgets according to the
 * current map type. Per-frame work is the floating-stone progress animation in Update and the
 * red-envelope and guild-recruit timers in OnUpdate. OnPreDestroy cancels the stored timeouts,
 * tears down the child panels, and removes the signal and manager subscriptions made during
 * loading.
 */
using System;
using System.Collections.Generic;
using Common;
using GameCmd;
using GuideSys;
using Network;
using PlayerInfo_Panel;
using UnityEngine;
using PelroTo;
using Object = UnityEngine.Object;
using JsonFx.Json;

/// <summary>
/// Besides being a UI scene, it implements IGuideActionLayer so the guide system can ask whether a
/// guided click target is already in the state the guide would bring it to.
/// </summary>
public class MainPanel : UIScene, GuideSys.IGuideActionLayer
{
    /// <summary>
    /// Static handle to the live instance. It is assigned during OnUIResLoaded and reset to null in
    /// OnPreDestroy, so it is null before loading finishes and after teardown.
    /// </summary>
    public static MainPanel m_mainPanel;

    /// <summary>
    /// Target-head panel created in AddComponent. It is exposed read-only through M_OtherHead and
    /// reached by the static SetTargetHead.
    /// </summary>
    private OtherHeadPanel m_otherHead;

    #region #CName left

    /// <summary> left </summary>
    public RoleAttributePanel m_roleAttribute;

    public RolePetHead m_rolePet;

    public OtherHeadPanel M_OtherHead
    {
        get { return m_otherHead; }
    }

    public ActivityPanel m_activity;

    /// <summary> control </summary>
    public ControlPadPanel m_controlSkill;

    public ControlPadInput m_controlInput;

    /// <summary> bottom Left </summary>
    public MiniSystemInfo m_miniSystenInfo;

    public MainLeft m_mainLeft;

    /// <summary> bottom right </summary>
    public ItemUse m_itemUse;

    public SimpleChatPanel m_simpleChat;

    public PhizPanel m_phizPanel;

    /// <summary>
    /// Map-name widget under TopRight. UpdateBtnState hides it on date, sokoban, pool-party and
    /// find-treasure maps and on the map with id 8001.
    /// </summary>
    public GameObject m_dayNight;

    /// <summary>
    /// Count badge under the role head, found after AddComponent has created m_roleAttribute.
    /// SetPrompt hides it when the count is zero.
    /// </summary>
    private GameObject m_prompt;

    private UILabel m_promptLb;
    #endregion

    /// <summary>
    /// Bottom/BottomNode, the parent of chat, bag, emoji and the ShowGrid buttons. UpdateBtnState
    /// deactivates it entirely on race maps.
    /// </summary>
    private Transform bottom;

    private Transform bottomLeft;

    private Transform BottomRight;

    private Transform TopLeft;
    public Transform TopRight;

    private Transform Left;

    private GameObject m_floatStoneBtn;
    private UISprite m_floatStoneIcon;

    private GameObject m_backpackBtn;

    private GameObject m_museiconBtn;

    private GameObject m_PetlandBtn;

    private GameObject m_PushFriendBtn;

    private UISprite b_backpackSpr;

    private UISprite b_backpckRedPoint;

    private GameObject m_systemBtn;

    /// <summary>
    /// True while the system menu is expanded. It changes only through SetSystemShow, and it is
    /// read by the detection-box setup, CloseBottomLeftFunc and the guide skip check.
    /// </summary>
    public bool m_isShowSystem = false;

    /// <summary>
    /// Power-up button. Its visibility comes from UpdatePowerUpBtn and can be narrowed by
    /// ShowPowerUpBtn.
    /// </summary>
    private GameObject m_powerUP;

    private Transform m_topTrs;

    private Transform m_hangUp;

    private Transform m_menuTwoTrs;

    /// <summary>
    /// Last isShow value given to SetActivityTipsBtn. UpdateBtnState combines it with the current
    /// map type when it re-evaluates the activity tips button after a map or level change.
    /// </summary>
    private bool activityactive = false;

    private Transform m_allSkill;

    private Transform m_Expbtn;

    #region #CName bottom
    private GameObject goGuildRecruited;

    /// <summary>
    /// Time.time stamp taken when the guild recruit invite is shown, or 0 while it is hidden.
    /// OnUpdate hides the invite once 300 seconds have passed since this stamp.
    /// </summary>
    private float lastShowGuildRecruitedTime;

    private Transform m_singleRedEnvelope;

    private Transform m_moreRedEnvelope;

    private UIGrid m_redList;

    /// <summary>
    /// Set when a world red-envelope window opens. While it is true, OnUpdate shows the remaining
    /// seconds and calls TimeUp when they run out.
    /// </summary>
    private bool m_isShowRed = false;

    /// <summary>
    /// Seconds left in the red-envelope window. AttributeChange sets it to 60, and OnUpdate
    /// subtracts the frame time every frame, even when no window is open.
    /// </summary>
    private float m_redLastTime;

    private UILabel m_lastTime;

    private Transform m_hintFunction;

    private Transform m_playMethod;

    private Transform m_playMethodRedPoint;

    /// <summary>
    /// First function-open config entry the player has not yet reached, as found by HintFunc. It is
    /// null when every level or task entry is already met, or when no local player exists.
    /// </summary>
    public Database.CfgMainmenu_FunctionOpen hint;

    private GameObject m_activityTips;

    /// <summary>
    /// Daily interface index last passed to SetActivityTipsBtn.
    /// </summary>
    private int m_DaliyIndex;

    // Tween map 
    private TweenPosition tweenChat;

    /// <summary>
    /// Skill-area slide tween, driven in step with tweenChat.
    /// </summary>
    private TweenPosition tweenBottomRSkill;

    /// <summary>
    /// Red point on the player's head. UpdateRedPoint recomputes it from skill, package and
    /// equipment red-point states.
    /// </summary>
    private Transform headRedPoint;

    /// <summary>
    /// Red point on the system button. It is recomputed after every red-point callback, and
    /// SetSystemShow zero-scales it while the menu is expanded.
    /// </summary>
    private Transform rightMenuRedPoint;

    private Transform LevelUpSprite;

    private VFXBase m_LevelUpVFV;

    private VFXBase m_HangUpVFV;

    private VFXBase m_StoneVFV;

    private VFXBase m_ActiveVFV;

    private GameObject socialBtn;
    private Transform socialRedPoint;
    private Animation socialAnimation;
    private UISprite socialSprite;
    private UILabel socialLabel;
    private Transform friendApplyBtn;
    private UILabel friendApplyLab;

    private GameObject commCountDownObj;
    private UILabel commCountDownLabel;
    private Countdown commonCountDown;

    /// <summary>
    /// Anchors that SetMianPanelAnchorShow leaves untouched. The array is built during loading,
    /// after AddComponent, because it includes m_controlInput.
    /// </summary>
    private Transform[] ms_dontHideMainPanelAnchor;

    private Transform m_meditation;

    private VFXBase m_meditationVFV;

    /// <summary>
    /// Shared parent for the race and battle sign-up effects.
    /// </summary>
    private Transform m_raceVfxRoot;
    private VFXBase m_raceVfx;

    private VFXBase m_battleVfx;

    #endregion

    private GameObject medicineItem;

    private GameObject teamInviteBtn;
    private UILabel teamInviteCount;

    private GameObject planesTips_battle;
    private GameObject planesTips;
    private GameObject planesIcon;

    private GameObject itemQuickUsePanel;
    public ItemQuickUse itemQuickUse;

    /// <summary>
    /// The BottomNode_* transforms are bottom widgets that UpdateBottomBtnsForBattle zero-scales on
    /// battle-royale maps and restores elsewhere.
    /// </summary>
    private Transform BottomNode_LifeSkill;
    private Transform BottomNode_ShowGrid;
    private Transform BottomNode_GuildRecruited;
    private Transform BottomNode_YMTalkOffset;
    private Transform BottomNode_Chat_Social;
    private Transform BottomNode_Chat_GoodsPrompt;
    private Transform BottomNode_Chat_camera;
    private Transform BottomNode_Phiz;
    private Transform BottomNode_teamInvite;
    private Transform BottomNode_BeibaoButton;
    private Transform BottomNode_null;
    private Transform BottomNode_raceVfx;

    /// <summary>
    /// Switch node under the head area. It is hidden on race and battle-royale maps.
    /// </summary>
    private GameObject SwitchNode;

    private GameObject cameraBtn;

    public Main_YMTalkFunction main_YMTalkFunc;
    private GameObject main_YMTalkFuncRoot;

    /// <summary>
    /// Background detection box. A press on it runs DetectionUI, and it is inactive while the
    /// system menu is open.
    /// </summary>
    private GameObject m_detectionBox;

    private const string m_hangUpVfx = "ui/vfx_25_49";

    private Transform triggerBtnParent;
    public Transform TriggerBtnParent
    {
        get { return triggerBtnParent; }
    }

    /// <summary>
    /// Screen size multiplied by the UI root's pixelSizeAdjustment. It is recomputed on each load
    /// and exposed through ScreenWidth and ScreenHeight.
    /// </summary>
    static float mScreenWidth;
    static float mScreenHeight;
    public static float ScreenWidth { get { return mScreenWidth; } }
    public static float ScreenHeight { get { return mScreenHeight; } }

    public GameObject GetActivityTips
    {
        get { return m_activityTips; }
    }
    public ActivityPanel activityPanel { get { return m_activity; } }

    public GameObject GetbackpackBtn
    {
        get { return m_backpackBtn; }
    }

    /// <summary>
    /// Performs load-time setup in a fixed order. AddComponent must run before
    /// ms_dontHideMainPanelAnchor is built and before m_prompt is looked up, because both read
    /// components it creates, and m_backpackBtn, used by the backpack block, is also assigned
    /// there. After widget lookup and click wiring, it subscribes to game signals, the
    /// floating-stone manager and the red-point manager, marks a set of red points as changed so
    /// their current state is pushed back, and finally loads the persistent button effects.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        Singleton<VFXManager>.Instance.PreloadPrefab("VFX/ui/vfx_25_201", true);
        Singleton<VFXManager>.Instance.PreloadPrefab("VFX/ui/vfx_25_200", true);

        UIRoot root = Common.UIManager.Instance.root.GetComponent<UIRoot>();
        // Example: a width of 1920 with a pixelSizeAdjustment of 0.5 gives a ScreenWidth of 960.
        mScreenWidth = ScreenTool.width * root.pixelSizeAdjustment;
        mScreenHeight = ScreenTool.height * root.pixelSizeAdjustment;
        triggerBtnParent = _rootTransform.Find("TriggerBtns");
        // From here until OnPreDestroy, other code can reach the panel through the static handle.
        m_mainPanel = this;
        bottom = _rootTransform.FindChild("Bottom/BottomNode");
        bottomLeft = _rootTransform.FindChild("BottomLeft");
        BottomRight = _rootTransform.FindChild("BottomRight");
        TopLeft = _rootTransform.FindChild("TopLeft");
        TopRight = _rootTransform.FindChild("TopRight");
        Left = _rootTransform.FindChild("Left");
        m_topTrs = _rootTransform.FindChild("Top");
        m_dayNight = TopRight.transform.Find("MapName").gameObject;
        m_Expbtn = TopRight.transform.Find("ActivityOffset/Expbutton");
        m_singleRedEnvelope = _rootTransform.Find("RedEnvelope/Single");
        m_moreRedEnvelope = _rootTransform.Find("RedEnvelope/More");
        m_lastTime = m_moreRedEnvelope.Find("Time").GetComponent<UILabel>();
        m_redList = _rootTransform.Find("RedEnvelope/List").GetComponent<UIGrid>();
        // Creates the child panel components. Several lookups below dereference what it assigns.
        AddComponent();
        // These six anchors stay visible when SetMianPanelAnchorShow hides the rest of the root's
        // children.
        ms_dontHideMainPanelAnchor = new Transform[] { m_controlInput.transform, TopLeft, bottomLeft, BottomRight, m_topTrs, TopRight };
        m_powerUP = TopLeft.FindChild("PowerUp").gameObject;
        m_meditation = m_topTrs.Find("Meditation");
        m_hangUp = m_topTrs.Find("HangUpShow");
        LevelUpSprite = m_topTrs.Find("LevelUp");

        m_hintFunction = TopRight.FindChild("HintFunction");
        // The hint button starts hidden. Clicking it toggles HintFunctionPanel through
        // OpenhintFunc.
        m_hintFunction.gameObject.SetActive(false);
        UIEventListener.Get(m_hintFunction.gameObject).onClick += OpenhintFunc;

        headRedPoint = TopLeft.Find("MyHeadOffset/redPoint");
        rightMenuRedPoint = bottomLeft.Find("System/redPoint");

        itemQuickUsePanel = TopRight.Find("itemQuickUse").gameObject;
        // ItemQuickUse is added as a new component here rather than fetched, and the public
        // itemQuickUse field exposes it.
        itemQuickUse = itemQuickUsePanel.AddComponent<ItemQuickUse>();

        m_playMethod = TopRight.FindChild("PlayMethod");
        m_playMethodRedPoint = TopRight.FindChild("PlayMethod/redPoint");

        // The play-method button opens the daily panel at its first page and stops the task
        // locator.
        UIEventListener.Get(m_playMethod.gameObject).onClick +=
            delegate (UnityEngine.GameObject _go)
            {
                NewDailyPanel.Open(0, 0);
                // 停止定位式任务引路
                TaskManager.GetInstance().StopFindTaskTarget();
            };

        m_activityTips = TopRight.FindChild("btnActivityTips").gameObject;
        // The activity tips button starts hidden until SetActivityTipsBtn shows it.
        m_activityTips.SetActive(false);
        UnityUtils.SetRenderOrder(m_activityTips.transform, -2, true);
        if (m_activityTips != null)
        {
            UIEventListener.Get(m_activityTips).onClick += OnActivityClick;
        }

        medicineItem = BottomRight.FindChild("SkillOffset/OtherBtns/Item").gameObject;

        m_raceVfxRoot = bottom.Find("raceVfx");

        tweenChat = bottom.GetComponent<TweenPosition>();
        friendApplyBtn = bottom.FindChild("ShowGrid/NewApply");
        friendApplyLab = friendApplyBtn.FindChild("Label").GetComponent<UILabel>();

        teamInviteBtn = bottom.Find("ShowGrid/teamInvite").gameObject;
        teamInviteCount = bottom.Find("ShowGrid/teamInvite/value").GetComponent<UILabel>();
        // Plain assignment rather than +=, so this replaces any earlier click handler on the
        // team-invite button.
        UIEventListener.Get(teamInviteBtn).onClick = delegate (GameObject o)
        {
            NewTeamInvitationPanel.Open();
        };

        tweenBottomRSkill = BottomRight.FindChild("SkillOffset").GetComponent<TweenPosition>();
        m_allSkill = tweenBottomRSkill.transform.FindChild("AllSkill");

        commCountDownObj = TopRight.FindChild("ActivityOffset/countDown").gameObject;
        commCountDownLabel = TopRight.FindChild("ActivityOffset/countDown/value").GetComponent<UILabel>();
        // The Countdown component is required on the label so SetMainPanelCountDown can drive it.
        commonCountDown = Common.UnityUtils.RequireComponent<Countdown>(commCountDownLabel.gameObject);

        planesTips_battle = _rootTransform.Find("Center/PlanesTips/battleTips").gameObject;
        planesTips = _rootTransform.Find("Center/PlanesTips/tips").gameObject;
        planesIcon = _rootTransform.Find("Center/PlanesTips/Icon").gameObject;

        BottomNode_LifeSkill = bottom.Find("LifeSkill");
        BottomNode_ShowGrid = bottom.Find("ShowGrid");
        BottomNode_GuildRecruited = bottom.Find("GuildRecruited");
        BottomNode_YMTalkOffset = bottom.Find("YMTalkOffset");
        BottomNode_Chat_Social = bottom.Find("Chat/Social");
        BottomNode_Chat_GoodsPrompt = bottom.Find("Chat/GoodsPrompt");
        BottomNode_Chat_camera = bottom.Find("Chat/camera");
        BottomNode_Phiz = bottom.Find("Phiz");
        BottomNode_teamInvite = bottom.Find("ShowGrid/teamInvite");
        BottomNode_BeibaoButton = bottom.Find("BeibaoButton");
        BottomNode_null = bottom.Find("null");
        BottomNode_raceVfx = bottom.Find("raceVfx");

        SwitchNode = TopLeft.Find("MyHeadOffset/SwitchNode").gameObject;

        // The prompt badge sits under the role head object that AddComponent equipped with
        // RoleAttributePanel.
        m_prompt = m_roleAttribute.transform.FindChild("Prompt").gameObject;
        if (m_prompt != null)
        {
            m_promptLb = m_prompt.transform.FindChild("PromptCount").GetComponent<UILabel>();

        }

        // newStyleOpened starts at 1 and 1 is also passed as the fallback, so isOne stays true
        // unless the server data for this key holds a different value.
        uint newStyleOpened = 1;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)35004, ref newStyleOpened, 1u);
        isOne = newStyleOpened == 1;

        // Starts with the prompt badge hidden, using the zero-count branch of SetPrompt.
        SetPrompt(0);
        UIEventListener.Get(friendApplyBtn.gameObject).onClick = delegate (GameObject _go) { ApplyFriendPanel.Open(); };

        // Seeds the friends red-point flag from whether any cached chats exist at load time.
        bool chatState = Singleton<FriendsManager>.Instance.cashAllChats.Count > 0;
        Singleton<FriendsManager>.Instance.redPointFlag = chatState;

        // backpack
        b_backpackSpr = m_backpackBtn.transform.FindChild("Sprite").GetComponent<UISprite>();
        b_backpckRedPoint = m_backpackBtn.transform.FindChild("NewMsg").GetComponent<UISprite>();
        // The bag red point is hidden through zero alpha rather than deactivation. UpdateRedPoint
        // switches the alpha between 0 and 1.
        b_backpckRedPoint.alpha = 0;
        SetBackPack(Singleton<Goods.BackpackInfoManager>.Instance.BackPackIsfull());
        // end

        UIEventListener.Get(m_powerUP).onClick +=
            delegate (UnityEngine.GameObject _go)
            {
                MainMenuPanel.MainMenuFunc(TMenuType.ImproveForcePanel, 0);
            };
        goGuildRecruited = bottom.FindChild("GuildRecruited").gameObject;
        // Clicking the recruit invite hides it first, then asks for confirmation. The reply is
        // sent either way, as U2GS_AgreeRecruit with m_agree set to 1 for accept and 0 for refuse,
        // together with the guild and recruiter ids held by the guild manager.
        UIEventListener.Get(goGuildRecruited).onClick +=
            delegate (GameObject _go)
            {
                ShowGuildRecruited(false);
                var mgr = Singleton<Guild.GuildManager>.Instance;
                ConfirmPanel.OpenWith(mgr.recruitRoleName + Locale.TextManager.GetText_S(Locale.TextDef.guild_invite) + mgr.recruitGuildInfo.m_guildName, Locale.TextManager.GetText_S(Locale.TextDef.C_4), Locale.TextManager.GetText_S(Locale.TextDef.D_4), (bool isOk) =>
                {
                    Network.Messages.U2GS_AgreeRecruit msg = new Network.Messages.U2GS_AgreeRecruit();
                    msg.m_agree = isOk ? (byte)1 : (byte)0;
                    msg.m_guildID = mgr.recruitGuildInfo.m_guildID;
                    msg.m_roleID = mgr.recruitRoleID;
                    Network.Networker.Instance.SendMessage(msg);
                }, -1, true);
            };
        main_YMTalkFuncRoot = bottom.FindChild("YMTalkOffset").gameObject;
        // The YM talk function component gets its own OnUIResLoaded call here, and OnPreDestroy
        // calls its OnPreDestroy later.
        main_YMTalkFunc = Common.UnityUtils.RequireComponent<Main_YMTalkFunction>(main_YMTalkFuncRoot);
        main_YMTalkFunc.OnUIResLoaded();
        // Divides by the root's z scale. Example: a root z scale of 0.0025 places the box at local
        // z 3600.
        float boxZ = 9f / Common.UIManager.Instance.root.transform.localScale.z;
        m_detectionBox = _rootTransform.FindChild("Center/Box").gameObject;

        // The box is inactive while the system menu is open, matching the state OnClick_System
        // sets when it toggles the menu.
        if (m_isShowSystem)
        {
            m_detectionBox.SetActive(false);
        }
        else
        {
            m_detectionBox.SetActive(true);
        }

        m_detectionBox.transform.localPosition = new Vector3(0f, 0f, boxZ);
        // Only the press-down edge (bol true) runs DetectionUI, so releasing the press does
        // nothing.
        UIEventListener.Get(m_detectionBox).onPress += delegate (GameObject _go, bool bol)
        {
            if (bol)
            {
                DetectionUI();
            }
        };

        // The life-skill button starts hidden. ShowLifeSkillBtn reveals it next to fishing or
        // mining NPCs when those menus are active.
        m_lifeSkillBtn = bottom.Find("LifeSkill").gameObject;
        m_lifeSkillBtn.gameObject.SetActive(false);
        UIEventListener.Get(m_singleRedEnvelope.gameObject).onClick += OnClick_TakeSingleRed;
        UIEventListener.Get(m_moreRedEnvelope.gameObject).onClick += OnClick_TakeMoreRed;
        // Each of these signal subscriptions has a matching removal in OnPreDestroy. Any
        // subscription added here needs its counterpart there.
        Game.Sig.property.slot_AttributeChange_int += AttributeChange;
        Game.Sig.property.slot_LevelUpTo += OnPlayerLevelChangeHandel;
        Game.Sig.scene.slot_ChangeMap += OnChangeMap;
        Game.Sig.scene.slot_EnterScene += EnterScene;
        Game.Sig.task.slot_CompleteTask += TaskComplete;

        Game.Sig.Setting.slot_RecvSettingInfoEX += GameEventListener;

        // The floating-stone manager calls UpdateStoneProgress. OnPreDestroy removes this handler
        // when the manager still exists.
        Singleton<FloatingStoneManager>.Instance.m_updateStoneProgressHandle += UpdateStoneProgress;

        // Registers UpdateRedPoint for these red-point types. OnPreDestroy unregisters the
        // callback through RemoveRedPointUpdateUI with its own list of types.
        Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint
                                        , RedPointType.Goddess
                                        , RedPointType.Skill
                                        , RedPointType.Package
                                        , RedPointType.GoddessRes
                                        , RedPointType.EquipRefining
                                        , RedPointType.EquipUpStar
                                        , RedPointType.EquipInlay
                                        , RedPointType.EquipSmelt
                                        , RedPointType.EquipRecast
                                        , RedPointType.Closet
                                        , RedPointType.Welfare
                                        , RedPointType.Daily
                                        , RedPointType.ActiveReward
                                        , RedPointType.Wing
                                        , RedPointType.PetRebron
                                        , RedPointType.PetWeaponUp
                                        , RedPointType.Guild
                                        , RedPointType.SevenDayTarget
                                        , RedPointType.Achievement
                                        , RedPointType.WeaponImprove
                                        , RedPointType.Email
                                        , RedPointType.Friend
                                        , RedPointType.ApplayFriend
                                        , RedPointType.ResourceMake
                                        , RedPointType.PetLand
                                        , RedPointType.PushFirend
                                        , RedPointType.FloatStone
                                        , RedPointType.MarriageSkillUpgrade
                                        , RedPointType.MarriageRingUpgrade
                                        , RedPointType.MonsterHandbook
                                        );
        // Marks these types as changed so the red-point manager re-evaluates them right after the
        // panel has registered.
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Fashion,
                                                            RedPointType.Skill,
                                                            RedPointType.EquipRefining,
                                                            RedPointType.Daily,
                                                            RedPointType.EquipUpStar,
                                                            RedPointType.ActiveReward);
        // Loads the two persistent effects on the floating-stone icon and the play-method button.
        LoadVFX();
    }

    /// <summary>
    /// Attaches or fetches the child panel components on their anchor objects with
    /// RequireComponent, then wires the bottom and system buttons and the floating-stone button. It
    /// is called once from OnUIResLoaded before anything reads m_controlInput, m_roleAttribute or
    /// m_backpackBtn, and it ends by opening ForceChangePanel, which OnPreDestroy closes.
    /// </summary>
    private void AddComponent()
    {

        //bottomLeft
        m_miniSystenInfo = Common.UnityUtils.RequireComponent<MiniSystemInfo>(bottomLeft.FindChild("MiniSystemInfo").gameObject);
        //top left
        m_roleAttribute = Common.UnityUtils.RequireComponent<RoleAttributePanel>(TopLeft.FindChild("MyHeadOffset").gameObject);
        m_rolePet = Common.UnityUtils.RequireComponent<RolePetHead>(TopLeft.FindChild("PetHeadOffset").gameObject);
        m_otherHead = Common.UnityUtils.RequireComponent<OtherHeadPanel>(TopLeft.FindChild("OtherHeadOffset").gameObject);

        //top right
        m_activity = Common.UnityUtils.RequireComponent<ActivityPanel>(TopRight.FindChild("ActivityOffset").gameObject);

        //right bottom
        m_controlSkill = Common.UnityUtils.RequireComponent<ControlPadPanel>(BottomRight.FindChild("SkillOffset").gameObject);
        m_controlInput = Common.UnityUtils.RequireComponent<ControlPadInput>(_rootTransform.FindChild("ControlOffset").gameObject);

        m_itemUse = Common.UnityUtils.RequireComponent<ItemUse>(BottomRight.FindChild("SkillOffset/OtherBtns").gameObject);
        m_simpleChat = Common.UnityUtils.RequireComponent<SimpleChatPanel>(bottom.FindChild("Chat").gameObject);
        m_phizPanel = Common.UnityUtils.RequireComponent<PhizPanel>(bottom.FindChild("Phiz").gameObject);
        m_backpackBtn = bottom.FindChild("BeibaoButton").gameObject;
        // The bag button opens the player info panel on its Package page, with Refining as the
        // intensify page argument.
        UIEventListener.Get(m_backpackBtn).onClick =
            delegate(UnityEngine.GameObject _go)
            {
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Package, RoleIntensify.IntensifyPage.Refining);
            };

        m_museiconBtn = bottom.FindChild("ShowGrid/MuseIcon").gameObject;
        // The muse icon opens the welfare panel with an undefined type and then switches it to the
        // muse page.
        UIEventListener.Get(m_museiconBtn).onClick = (GameObject go) => Welfare.NewWelfarePanel.Open(Welfare.WelfareType.Undefine).OpenMusePanel();

        m_PetlandBtn = bottom.FindChild("ShowGrid/PetLand").gameObject;
        // The pet-land button sends a territory-info query to the mount and pet manager instead of
        // opening a panel directly.
        UIEventListener.Get(m_PetlandBtn).onClick = (GameObject go) => Singleton<MountAndPet.MAndPManager>.Instance.RequestQueryTerritoryInfo(true);

        m_PushFriendBtn = bottom.FindChild("ShowGrid/PushFriend").gameObject;
        // The push-friend button hides itself after opening its panel. UpdateRedPoint shows it
        // again when the push list is non-empty.
        UIEventListener.Get(m_PushFriendBtn).onClick =
            (GameObject go) =>
            {
                PushFriendPanel.Open();
                m_PushFriendBtn.gameObject.SetActive(false);
            };

        socialBtn = bottom.Find("Chat/Social").gameObject;
        socialAnimation = bottom.Find("Chat/Social").GetComponent<Animation>();
        socialSprite = bottom.Find("Chat/Social/Sprite").GetComponent<UISprite>();
        socialLabel = bottom.Find("Chat/Social/Name").GetComponent<UILabel>();
        socialRedPoint = bottom.Find("Chat/Social/NewMsg");
        UIEventListener.Get(socialBtn).onClick = OnClick_Social;
        cameraBtn = bottom.Find("Chat/camera").gameObject;
        UIEventListener.Get(cameraBtn).onClick = delegate (GameObject o) { CameraPanel.Open(); };

        m_systemBtn = bottomLeft.FindChild("System").gameObject;
        UIEventListener.Get(m_systemBtn).onClick += OnClick_System;

        m_mainLeft = Common.UnityUtils.RequireComponent<MainLeft>(Left.gameObject);
        m_floatStoneBtn = TopRight.FindChild("FloatingStoneTips").gameObject;
        // Progress light and bar cached for StoneProgress, which animates them every frame.
        m_stoneLinght = m_floatStoneBtn.transform.Find("Progress/Light");
        m_stoneBar = m_floatStoneBtn.transform.Find("Progress/Bar").GetComponent<UISprite>();
        m_floatStoneIcon = TopRight.FindChild("FloatingStoneTips/icon").GetComponent<UISprite>();

        // The floating-stone button shows only when the server global bit Available_Floating is
        // set. UpdateBtnState and GameEventListener later combine this bit with the map type.
        bool stoneOpened = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(ENUM_GLOBALBIT.Available_Floating);
        m_floatStoneBtn.SetActive(stoneOpened);
        UIEventListener.Get(m_floatStoneBtn).onClick +=
            delegate (GameObject _go)
        {
            FloatingStonePanel.Open();
        };

        ForceChangePanel.Open();
    }

    /// <summary>
    /// The count label is written even when hiding, and the default count is 0.
    /// </summary>
    public void ShowTeamInvite(bool isShow, int count = 0)
    {
        teamInviteBtn.SetActive(isShow);
        teamInviteCount.text = count.ToString();
    }

    /// <summary>
    /// Fills the activity tips button from the daily config rows for index: name, state text from
    /// the daily manager, and icon. It is shown only when isShow is true and the current map type
    /// is MT_NORMAL; while m_map is still null its active state is left as it was. Each config or
    /// daily-info lookup that returns null skips its part, leaving that label or icon unchanged.
    /// </summary>
    public void SetActivityTipsBtn(int index, bool isShow)
    {
        m_DaliyIndex = index;
        Database.CfgDailyInterface CfgDailyInterface = Database.CfgDailyInterface.Get(index);
        if (null != CfgDailyInterface)
        {
            m_activityTips.transform.Find("Name").GetComponent<UILabel>().text =
                CfgDailyInterface.name;
        }
        if (m_map != null)
        {
            m_activityTips.SetActive(isShow && (m_map.type == (int)Database.MAP_TYPE.MT_NORMAL));
        }

        Daily.DailyInfo info = Singleton<Daily.DailyManager>.Instance.GetDailyInfo((Daily.DailyType)index);
        if (null != info)
        {
            m_activityTips.transform.Find("state").GetComponent<UILabel>().text =
                Singleton<Daily.DailyManager>.Instance.GetActivityTipsStateStr(info.state);
        }

        Database.Cfgdailyinterface_index CfgDailyPIcon =
            Database.Cfgdailyinterface_index.Get(index);
        if (null != CfgDailyPIcon)
        {
            UIResourPath.SetAllIcon(
                ResourceType.MainMenu,
                m_activityTips.transform.Find("icon").GetComponent<UISprite>(),
                CfgDailyPIcon.limited_icon.ToString());
        }

        // Remembered so UpdateBtnState can re-apply the button's visibility after the map changes.
        activityactive = isShow;
    }

    /// <summary>
    /// Activates or deactivates every direct child of the root except the anchors in
    /// ms_dontHideMainPanelAnchor. It does nothing until the scene has loaded, because that array
    /// is only built during loading.
    /// </summary>
    public void SetMianPanelAnchorShow(bool toShow)
    {
        if (!this.hasLoaded)
        {
            return;
        }

        for (int i = 0; i < this._rootTransform.childCount; i++)
        {
            var tf = _rootTransform.GetChild(i);
            if (tf != null)
            {
                bool isStatic = false;
                for (int j = 0; j < ms_dontHideMainPanelAnchor.Length; j++)
                {
                    if (ms_dontHideMainPanelAnchor[j] == tf)
                    {
                        isStatic = true;
                        break;
                    }
                }

                if (!isStatic)
                {
                    tf.gameObject.SetActive(toShow);
                }
            }
        }
    }

    /// <summary>
    /// Showing stamps Time.time so OnUpdate can auto-hide the invite after 300 seconds. Hiding
    /// resets the stamp to 0, which turns that check off.
    /// </summary>
    public void ShowGuildRecruited(bool show)
    {
        goGuildRecruited.SetActive(show);
        if (show)
        {
            lastShowGuildRecruitedTime = Time.time;
        }
        else
        {
            lastShowGuildRecruitedTime = 0;
        }
    }

    /// <summary>
    /// Brings the system menu to the requested state and calls OnClick_System only when the current
    /// state differs. Example: menu open with false closes it, and menu closed with false is a
    /// no-op. OnClick_System's operation cooldown can still reject the toggle.
    /// </summary>
    public void CloseBottomLeftFunc(bool openOrClose)
    {
        if (m_isShowSystem && !openOrClose)
        {
            OnClick_System();
        }
        else if (!m_isShowSystem && openOrClose)
        {
            OnClick_System();
        }
    }

    /// <summary>
    /// Does the same for the activity panel. ShowActivity(null) is called only when m_isLineOne
    /// differs from the requested state.
    /// </summary>
    public void CheckTopRightFunc(bool openOrClose)
    {
        if (activityPanel.m_isLineOne && !openOrClose)
        {
            activityPanel.ShowActivity(null);
        }
        else if (!activityPanel.m_isLineOne && openOrClose)
        {
            activityPanel.ShowActivity(null);
        }
    }

    private GameObject m_lifeSkillBtn;

    /// <param name="isShow"></param>
    /// <param name="target"></param>
    public void ShowLifeSkillBtn(bool isShow, PelnoTra.Npc target)
    {
        if (isShow)
        {
            Database.Cfgnpc CfgNpc = Database.Cfgnpc.Get(target.id);
            if (CfgNpc.type == (int)Database.TNPC_Type.FishingStation)
            {
                if (MainMenuPanel.IsMenuActive(TMenuType.Fishing))
                {
                    m_lifeSkillBtn.GetComponent<UISprite>().spriteName = "Fishing_0";
                    m_lifeSkillBtn.gameObject.SetActive(true);
                }
            }
            else if (CfgNpc.type == (int)Database.TNPC_Type.MiningStation)
            {
                if (MainMenuPanel.IsMenuActive(TMenuType.Mining))
                {
                    m_lifeSkillBtn.GetComponent<UISprite>().spriteName = "Mine_0";
                    m_lifeSkillBtn.gameObject.SetActive(true);
                }
            }

            UIEventListener.Get(m_lifeSkillBtn).onClick = OnClick_UseLifeSkill;
        }
        else
        {
            m_lifeSkillBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while PanelTool reports the player in cross. With a pending mail red point it
    /// opens the friends panel on its Email page, otherwise on its default page.
    /// </summary>
    private void OnClick_Social(UnityEngine.GameObject go = null)
    {
        if (PanelTool.IsInCross(true))
        {
            return;
        }
        if (Singleton<MailPanelLogic>.Instance.UpdateRedPoint())
        {
            NewFriendsPanel.Open().OpenPanel(NewFriendsPanel.PanelType.Email);
        }
        else
        {
            NewFriendsPanel.Open();
        }
    }

    /// <summary>
    /// Toggles the system menu. The operation cooldown check comes first, so rapid clicks inside
    /// its window are dropped before any state changes. Opening pauses the guide for this layer,
    /// opens MainMenuPanel, slides the chat and skill areas forward, hides the detection box and
    /// any SpecificEventPanel, and passes false to the control pad's isHideControl. Closing closes
    /// MainMenuPanel, reverses the slides, and restores the detection box and event panel.
    /// </summary>
    private void OnClick_System(UnityEngine.GameObject go = null)
    {
        if (OperateCD.OpCdHandle((int)OperateID.MainPanelOnClickSystemBtn, false, 1.5f) == false)
            return;
        // State flips before the branches below, so they read the new value of m_isShowSystem.
        SetSystemShow(!m_isShowSystem);
        main_YMTalkFunc.CloseListRoot();

        if (m_isShowSystem)
        {
            GuideSysManager.GetInstance().Pause(this);
            // The function menu opens with the system menu (and closes with it below).
            Game.GlobalUI.sharedInstance.Get<MainMenuPanel>();

            // A tween can be disabled once it finishes. It is re-enabled here so PlayForward
            // actually runs.
            if (!tweenChat.enabled)
            {
                tweenChat.enabled = true;
            }

            if (!tweenBottomRSkill.enabled)
            {
                tweenBottomRSkill.enabled = true;
            }

            tweenChat.PlayForward();
            tweenBottomRSkill.PlayForward();

            // The box is hidden while the menu is open, so presses on the menu area do not reach
            // DetectionUI.
            m_detectionBox.gameObject.SetActive(false);
            SpecificEventPanel eventPanel = Common.UIManager.Instance.FindUISceneByType<SpecificEventPanel>();
            if (eventPanel != null)
            {
                eventPanel.HidePanel(true);
            }

            m_controlInput.isHideControl(false);
        }
        else
        {
            MainMenuPanel mainMenuPanel = Common.UIManager.Instance.FindUISceneByType<MainMenuPanel>();
            if (mainMenuPanel != null)
            {
                mainMenuPanel.OnClose(mainMenuPanel.gameObject);
            }

            // Same re-enable step before playing in reverse.
            if (!tweenChat.enabled)
            {
                tweenChat.enabled = true;
            }

            if (!tweenBottomRSkill.enabled)
            {
                tweenBottomRSkill.enabled = true;
            }

            tweenChat.PlayReverse();
            tweenBottomRSkill.PlayReverse();
            m_detectionBox.gameObject.SetActive(true);
            SpecificEventPanel eventPanel = Common.UIManager.Instance.FindUISceneByType<SpecificEventPanel>();
            if (eventPanel != null)
            {
                eventPanel.HidePanel(false);
            }
        }
    }

    /// <summary>
    /// Opens the YBLD daily entry unless the active scene's map is a guild-grab map, in which case
    /// it shows the guildGrabNoJump prompt instead. With no active scene or no map config, the jump
    /// goes ahead.
    /// </summary>
    private void OnActivityClick(UnityEngine.GameObject go)
    {
        bool isClick = true;
        PelnoTra.Scene sce = WorldState.activeScene;
        if (sce != null)
        {
            Database.Cfgmapsetting mapSet = Database.Cfgmapsetting.Get(sce.mapId);
            if (mapSet != null && Database.MapUtil.MapIsGuildGrab(mapSet))
            {
                isClick = false;
            }
        }
        if (isClick)
        {
            NewDailyPanel.OpenByConfId(GameCmd.DailyConfIndex.YBLD);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.guildGrabNoJump), null, null, 0, MsgPriority.Low, true, true);
        }

    }

    /// <summary>
    /// Acts as a toggle: it opens HintFunctionPanel when no instance exists and closes the existing
    /// one otherwise.
    /// </summary>
    private void OpenhintFunc(GameObject obj)
    {
        HintFunctionPanel panel = Common.UIManager.Instance.FindUISceneByType<HintFunctionPanel>();

        if (panel == null)
        {
            HintFunctionPanel.Open();
        }
        else
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }

    }

    private void OpenThirtyDaysPanel(GameObject go)
    {
        ThirtyDaysLandingPanel.Open();
    }

    /// <summary>
    /// Scene-entry signal handler. It refreshes level-dependent state, using level 0 when no player
    /// properties exist yet. It then requests the friend apply list, reusing the page of the cached
    /// list or page 0 when there is none, and hides the life-skill button.
    /// </summary>
    public void EnterScene(int mapid)
    {
        PelnoTra.RolePropertyComponent rpc = PelnoTra.LPersistentData.props;
        if (rpc != null)
        {
            OnPlayerLevelChange(rpc.GetBaseProp<int>(RolebaseAttribute.Level));
        }
        else
        {
            OnPlayerLevelChange(0);
        }

        if (Singleton<FriendsManager>.Instance.applyListInfo != null)
        {
            Singleton<FriendsManager>.Instance.RequestApplyList(Singleton<FriendsManager>.Instance.applyListInfo.m_page);
        }
        else
        {
            Singleton<FriendsManager>.Instance.RequestApplyList(0);
        }
        ShowLifeSkillBtn(false, null);
    }

    /// <summary>
    /// Level-up signal handler. It refreshes level-dependent state like EnterScene does, and also
    /// plays the level-up banner.
    /// </summary>
    private void OnPlayerLevelChangeHandel(int level)
    {
        OnPlayerLevelChange(level);
        PlayLevelUp();
    }

    /// <summary>
    /// A completed task can change the current main task ID, which type-2 hint entries compare
    /// against, so the hint is recomputed.
    /// </summary>
    void TaskComplete(int taskid)
    {
        HintFunc();
    }

    /// <summary>
    /// Timeout handles cancelled in OnPreDestroy. timer1 covers the delayed stone update, timer2
    /// the level-up banner, and timer3 and timer4 the planes tips. Each holds only the most recent
    /// handle of its kind.
    /// </summary>
    int timer1;
    int timer2;
    int timer3;
    int timer4;
    /// <summary>
    /// Floating-stone manager callback. An unknown piece id is ignored. With isInit, the bar is
    /// redrawn at once from the manager's current values. Otherwise the icon is updated and a new
    /// animation target is set for StoneProgress; for clue types 1 and 7 this happens after a
    /// 2-second delay. The delayed path maps a zero ratio to a full bar: progress 0 of total 5
    /// gives 1, while 2 of 5 gives 0.4.
    /// </summary>
    void UpdateStoneProgress(int lastCuleId, int stoneId, int pieceId, float progress, float total, bool isInit)
    {
        Database.CfgFloatingPiece CfgFloatPiece = Database.CfgFloatingPiece.Get(pieceId);
        Database.CfgFloatingClue cfgFloatingClue = Database.CfgFloatingClue.Get(lastCuleId);
        if (CfgFloatPiece != null)
        {
            if (!isInit)
            {
                m_floatStoneBtn.transform.Find("icon").GetComponent<UISprite>().spriteName = CfgFloatPiece.icon + "_0";


                if (cfgFloatingClue != null && (cfgFloatingClue.type == 1 || cfgFloatingClue.type == 7))
                {
                    timer1 = TimerUtil.SetTimeOut((float)2, delegate
                                    {
                                        // The timeout can fire after the panel has closed. It then
                                        // returns without touching widgets.
                                        if (this.hasClosed)
                                            return;
                                        m_StoneProgress = progress / total == 0 ? 1f : (progress / total);
                                        m_StoneTotal = total;
                                        // The current fill is captured when the target is set, so
                                        // the lerp starts from what is drawn on screen.
                                        m_oldStoneProgress = m_stoneBar.fillAmount;
                                                    }
                                    );
                }
                else
                {
                    m_StoneProgress = (progress / total);
                    m_StoneTotal = total;
                    m_oldStoneProgress = m_stoneBar.fillAmount;
                }


            }
            else
            {
                InitStoneProgress(Singleton<FloatingStoneManager>.Instance.curStone,
                    Singleton<FloatingStoneManager>.Instance.curPiece,
                    Singleton<FloatingStoneManager>.Instance.curProgress,
                    Singleton<FloatingStoneManager>.Instance.curTotal);
            }
        }
    }

    UISprite m_stoneBar;
    /// <summary>
    /// Target fill ratio for the bar animation, normally from 0 to 1.
    /// </summary>
    float m_StoneProgress;
    /// <summary>
    /// Fill ratio the current animation started from.
    /// </summary>
    float m_oldStoneProgress;
    float m_StoneTotal;

    /// <summary>
    /// Fill ratio drawn on the last animated frame. The animation runs while it differs from
    /// m_StoneProgress.
    /// </summary>
    float m_curStoneProgress;

    /// <summary>
    /// Seconds elapsed in the current animation. Used directly as the lerp factor and reset to 0
    /// when a run finishes.
    /// </summary>
    float m_CurTime;



    Transform m_stoneLinght;
    /// <summary>
    /// Called every frame from Update. It moves the bar from m_oldStoneProgress toward
    /// m_StoneProgress over about one second, using Mathf.Lerp with elapsed time as the factor.
    /// Example: old 0.2 and target 0.6 give 0.4 after 0.5 s. When a run finishes on a target of 1
    /// and the manager's getAll is false, the bar is reset to 0 so the next piece starts empty.
    /// </summary>
    void StoneProgress()
    {
        if (m_curStoneProgress != m_StoneProgress)
        {
            m_CurTime += Time.deltaTime;
            m_curStoneProgress = Mathf.Lerp(m_oldStoneProgress, m_StoneProgress, m_CurTime);
            m_stoneBar.fillAmount = m_curStoneProgress;

            if (m_curStoneProgress == m_StoneProgress || m_CurTime >= 1)
            {
                m_CurTime = 0;
                if (m_StoneProgress == 1 && !Singleton<FloatingStoneManager>.Instance.getAll)
                {
                    m_StoneProgress = 0;
                    m_curStoneProgress = 0;
                    m_stoneBar.fillAmount = 0;
                }
            }

            if (m_StoneProgress > 0)
            {
                m_stoneLinght.gameObject.SetActive(true);

                // The light turns with the fill: 0.25 rotates it to -90 degrees and a full bar to
                // -360.
                m_stoneLinght.localEulerAngles = new Vector3(0, 0, m_curStoneProgress * (-360));
            }
            else
            {
                m_stoneLinght.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        StoneProgress();
    }
    /// <summary>
    /// Sets the bar, icon and light at once, without animation. A total of 0 gives an empty bar.
    /// Example: progress 3 with total 4 gives a fill of 0.75 and the light at -270 degrees.
    /// </summary>
    void InitStoneProgress(int stoneId, int pieceId, float progress, float total)
    {
        Database.CfgFloatingPiece CfgFloatPiece = Database.CfgFloatingPiece.Get(pieceId);
        if (CfgFloatPiece != null)
        {
            Transform m_stoneLinght = m_floatStoneBtn.transform.Find("Progress/Light");
            m_floatStoneBtn.transform.Find("Progress/Bar").GetComponent<UISprite>().fillAmount = total == 0 ? 0f : (progress / total);
            m_floatStoneBtn.transform.Find("icon").GetComponent<UISprite>().spriteName = CfgFloatPiece.icon + "_0";

            if ((progress / total) > 0)
            {
                m_stoneLinght.gameObject.SetActive(true);

                m_stoneLinght.localEulerAngles = new Vector3(0, 0, (progress / total) * (-360));
            }
            else
            {
                m_stoneLinght.gameObject.SetActive(false);
            }


        }
    }

    /// <summary>
    /// Four effect slots. Slots 0 to 2 hold the trail effects on the three moving objects, and slot
    /// 3 holds the arrival effect on the vfx root. ShowStonePieceVFX and InitStonevfx fill and
    /// replace them.
    /// </summary>
    VFXffect[] m_floatStonevfx = new VFXffect[4];

    /// <param name="startpos"></param>
    public void ShowStonePieceVFX(Vector3 startpos)
    {
        Transform vfxtransParent = m_floatStoneBtn.transform.FindChild("vfx");

        vfxtransParent.gameObject.SetActive(true);

        BethelMove normalParent = Common.UnityUtils.RequireComponent<BethelMove>(m_floatStoneBtn.transform.FindChild("vfx/1").gameObject);
        BethelMove simpleParent = Common.UnityUtils.RequireComponent<BethelMove>(m_floatStoneBtn.transform.FindChild("vfx/2").gameObject);
        BethelMove simpleParent1 = Common.UnityUtils.RequireComponent<BethelMove>(m_floatStoneBtn.transform.FindChild("vfx/3").gameObject);

        var TaskTipsPanel = TaskManager.GetInstance().TaskUIModule.GetTaskTipsPanel();
        Vector3 effstartpos = new Vector3(startpos.x, startpos.y, 0);
        Vector3 effendpos = new Vector3(vfxtransParent.transform.position.x, vfxtransParent.transform.position.y, 0);
        EventSound.play("floatingsys_03");
        InitStonevfx(normalParent, 0, effstartpos, new Vector3(0.5f, 0, 0), new Vector3(1.2f, 0, 0), effendpos, delegate
        {
            if (m_floatStonevfx[0] != null)
            {
                Singleton<VFXManager>.Instance.Unload(m_floatStonevfx[0]);
            }
            m_floatStonevfx[0] = null;

            if (m_floatStonevfx[1] != null)
            {
                Singleton<VFXManager>.Instance.Unload(m_floatStonevfx[1]);
            }
            m_floatStonevfx[1] = null;

            if (m_floatStonevfx[2] != null)
            {
                Singleton<VFXManager>.Instance.Unload(m_floatStonevfx[2]);
            }
            m_floatStonevfx[2] = null;

            // The trailing arguments come back in arrobj as used here: arrobj[0] is the parent
            // transform and arrobj[1] is the slot index, 3.
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_201", false, (VFXffect vfx, object[] arrobj) =>
            {
                // Anything already in the slot is unloaded first, so repeated flights do not stack
                // arrival effects.
                if (m_floatStonevfx[(int)arrobj[1]] != null)
                {
                    Singleton<VFXManager>.Instance.Unload(m_floatStonevfx[(int)arrobj[1]]);
                }

                // The Unity null check on this skips attaching when the panel was destroyed before
                // the asynchronous load finished.
                if (vfx != null && this != null)
                {
                    vfx.transform.parent = (arrobj[0] as Transform).transform;
                    vfx.transform.localPosition = Vector3.zero;
                    vfx.ResetScale();
                    Common.UnityUtils.SetLayerRecursively(vfx.transform, vfxtransParent.gameObject.layer, true);
                    m_floatStonevfx[(int)arrobj[1]] = vfx;
                    UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, m_floatStoneIcon, true);
                }
            }, vfxtransParent, 3);

            EventSound.play("floatingsys_04");
        }
        );

        InitStonevfx(simpleParent, 1, effstartpos, new Vector3(0.5f, 0.4f, 0), new Vector3(1.3f, 0.4f, 0), effendpos);
        InitStonevfx(simpleParent1, 2, effstartpos, new Vector3(0.8f, 0.3f, 0), new Vector3(1.2f, 0.4f, 0), effendpos);
    }

    /// <summary>
    /// Starts the move for one BethelMove from startpos through pos1 and pos2 to endPos and replays
    /// it. The trail effect is loaded only when its slot is empty; otherwise the existing effect
    /// stays parented to the moving object. The load callback receives bethel and ffectIndex back
    /// in arrobj and replaces whatever the slot holds by then.
    /// </summary>
    void InitStonevfx(BethelMove bethel, int ffectIndex, Vector3 startpos, Vector3 pos1, Vector3 pos2, Vector3 endPos, BethelMove.MoveEndAction endevent = null)
    {
        bethel.InitBethelMove(bethel.gameObject, startpos, pos1, pos2, endPos, 2f, endevent, 2f, true);
        bethel.PlayAgain();
        if (m_floatStonevfx[ffectIndex] == null)
        {
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_200", false, (VFXffect vfx, object[] arrobj) =>
            {
                if (m_floatStonevfx[(int)arrobj[1]] != null)
                {
                    Singleton<VFXManager>.Instance.Unload(m_floatStonevfx[(int)arrobj[1]]);
                }

                if (vfx != null && this != null)
                {
                    vfx.transform.parent = (arrobj[0] as BethelMove).transform;
                    Common.UnityUtils.SetLayerRecursively(vfx.transform, bethel.gameObject.layer, true);
                    vfx.transform.localPosition = Vector3.zero;
                    vfx.ResetScale();
                    vfx.transform.localScale = 500 * Vector3.one;
                    m_floatStonevfx[(int)arrobj[1]] = vfx;
                    UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, m_floatStoneIcon, true);
                }
            }, bethel, ffectIndex);
        }
    }

    /// <summary>
    /// Finds the next function to advertise. It scans CfgMainmenu_FunctionOpen in table order and
    /// picks the first entry the player has not reached: type 1 compares the player level and type
    /// 2 the current main task ID against param, and other types are skipped. Example: at level 20
    /// with entries (type 1, param 10) and (type 1, param 25), the first is passed over and the
    /// second becomes hint.
    /// </summary>
    private void HintFunc()
    {
        Database.CfgMainmenu_FunctionOpen[] cfgMainmenu_FunctionOpen = Database.CfgMainmenu_FunctionOpen.GetAll();
        PelnoTra.LocalPlayer localPlayer = Common.CommonHelper.EntityHelps.GetLP();
        int taskIndex = 0;

        if (TaskManager.GetInstance().CurMainTask != null)
            taskIndex = TaskManager.GetInstance().CurMainTask.ID;


        // Cleared first, so the early return below leaves no stale hint. UpdateHintBtn is not
        // reached on that path.
        hint = null;

        if (localPlayer == null)
        {
            return;
        }



        for (int i = 0; i < cfgMainmenu_FunctionOpen.Length; i++)
        {
            if (cfgMainmenu_FunctionOpen[i].type == 1)
            {
                if (localPlayer.GetProp_Level() >= cfgMainmenu_FunctionOpen[i].param)
                {
                    continue;
                }
                else
                {
                    hint = cfgMainmenu_FunctionOpen[i];
                    break;
                }
            }
            else if (cfgMainmenu_FunctionOpen[i].type == 2)
            {
                if (taskIndex >= cfgMainmenu_FunctionOpen[i].param)
                {
                    continue;
                }
                else
                {
                    hint = cfgMainmenu_FunctionOpen[i];
                    break;
                }
            }
        }

        UpdateHintBtn();
    }

    /// <summary>
    /// Level seen on the previous OnPlayerLevelChange. It is 0 until the first call, so the skill
    /// red-point flag is raised only from the second call on.
    /// </summary>
    int lvTmp = 0;

    /// <summary>
    /// Current map config. OnChangeMap sets it, and it is filled lazily from the active scene
    /// elsewhere; it stays null until a scene is known.
    /// </summary>
    Database.Cfgmapsetting m_map = null;

    /// <summary>
    /// Recomputes level-dependent UI. It fills m_map from the active scene if needed, raises the
    /// skill level-up flag once per change after the first, marks the equipment and pet-weapon red
    /// points only when their menus are active, then refreshes the hint and the per-map button
    /// states.
    /// </summary>
    private void OnPlayerLevelChange(int level)
    {
        int openlevel = Database.Cfgglobalsetup.GetInt("transformopenlevel");
        if (m_map == null)
        {
            PelnoTra.Scene sce = WorldState.activeScene;
            m_map = sce == null ? null : Database.Cfgmapsetting.Get(sce.mapId);
        }
        if (lvTmp != 0)
        {
            // The skill red point is marked only when the flag is not already set, so repeated
            // level-ups do not re-mark it.
            if (!Singleton<SkillManager>.Instance.playerLevelUpFlag)
            {
                Singleton<SkillManager>.Instance.playerLevelUpFlag = true;
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Skill);
            }
        }
        lvTmp = level;
        if (MainMenuPanel.IsMenuActive(TMenuType.EquipRefining))
        {
            Singleton<RedPointManager>.Instance.MarkRedPointChange(new RedPointType[]
                                                                {
                                                                    RedPointType.EquipRefining,
                                                                    RedPointType.EquipUpStar
                                                                }
                                                                );
        }

        if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
        {
            Singleton<RedPointManager>.Instance.MarkRedPointChange(new RedPointType[]
                                                                {
                                                                    RedPointType.PetWeaponUp
                                                                }
                                                                );
        }


        HintFunc();

        UpdateBtnState(m_map);
    }

    /// <summary>
    /// Shows the level-up banner, restarts its move and fade tweens, and hides it again after the
    /// sum of both tweens' delays and durations plus 0.2 s. Example: alpha delay 0.5 and duration
    /// 1, move delay 0 and duration 1, give a 2.7 s timeout.
    /// </summary>
    private void PlayLevelUp()
    {
        LevelUpSprite.gameObject.SetActive(true);
        TweenPosition movetw = LevelUpSprite.GetComponent<TweenPosition>();
        TweenAlpha alphatw = LevelUpSprite.GetComponent<TweenAlpha>();
        movetw.ResetToBeginning();
        alphatw.ResetToBeginning();
        movetw.PlayForward();
        alphatw.PlayForward();
        float time = alphatw.delay + alphatw.duration + movetw.delay + movetw.duration;
        timer2 = TimerUtil.SetTimeOut(time + 0.2f, delegate
        {
            if (this.hasClosed)
                return;
            LevelUpSprite.gameObject.SetActive(false);
        }
        );
    }

    /// <summary>
    /// Map-change signal handler. A null map falls back to the active scene's config, and the
    /// result becomes m_map before UpdateBtnState runs, which reads it. Arena, cross and wedding
    /// maps hide the system button and collapse the menu.
    /// </summary>
    private void OnChangeMap(Database.Cfgmapsetting map)
    {
        PelnoTra.Scene sce = WorldState.activeScene;
        if (map == null)
        {
            map = sce == null ? null : Database.Cfgmapsetting.Get(sce.mapId);
        }

        m_map = map;

        if (Database.MapUtil.MapIsArena(map) ||
            Database.MapUtil.MapIsInCross(map) ||
            Database.MapUtil.MapIsWedding(map))
        {
            m_systemBtn.SetActive(false);

            CloseBottomLeftFunc(false);
        }
        else
        {
            m_systemBtn.SetActive(true);
        }

        UpdateBtnState(map);

        // Collapses the system menu on every map change, after the button states have been
        // applied.
        CloseBottomLeftFunc(false);
    }

    /// <summary>
    /// Red-point callback for the registered types. Each case refreshes the widget tied to that
    /// type. The system button's own red point is recomputed afterwards, whatever type triggered
    /// the call.
    /// </summary>
    private void UpdateRedPoint(RedPointType type)
    {
        switch (type)
        {
            case (RedPointType.Skill):
            case (RedPointType.EquipRefining):
            case (RedPointType.EquipUpStar):
            case (RedPointType.EquipInlay):
            case (RedPointType.EquipSmelt):
            case (RedPointType.EquipRecast):
            case (RedPointType.GoddessRes):
                {
                    // The head red point shows for skill or package red points. Equipment red
                    // points count only while RoleIntensify's panel is not open.
                    headRedPoint.gameObject.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Skill,
                        RedPointType.Package) ||
                        (!(RoleIntensify.m_panelOpened) &&
                        Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.EquipRefining,
                        RedPointType.EquipUpStar,
                        RedPointType.EquipInlay,
                        RedPointType.EquipSmelt,
                        RedPointType.EquipRecast)));
                }
                break;
            case RedPointType.Package:
                {
                    // The bag red point uses alpha, matching its zero-alpha start in
                    // OnUIResLoaded.
                    b_backpckRedPoint.alpha = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Package) ? 1 : 0;
                    headRedPoint.gameObject.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Skill,
                        RedPointType.Package) ||
                        (!(RoleIntensify.m_panelOpened) &&
                        Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.EquipRefining,
                        RedPointType.EquipUpStar,
                        RedPointType.EquipInlay,
                        RedPointType.EquipSmelt,
                        RedPointType.EquipRecast
                        )));
                }
                break;
            case (RedPointType.Friend):
            case (RedPointType.Email):
                {
                    // Position and red-point scale are reset before choosing an icon. Mail takes
                    // priority over new friend messages, and only the idle case hides the red
                    // point and stops the animation.
                    socialSprite.transform.localPosition = Vector3.zero;
                    socialRedPoint.localScale = Vector3.one;
                    if (Singleton<MailPanelLogic>.Instance.UpdateRedPoint())
                    {
                        UIResourPath.SetAllIcon(ResourceType.MainMenu, socialSprite, "19");
                        socialLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.newinformation);
                        socialAnimation.enabled = true;
                    }
                    else if (Singleton<FriendsManager>.Instance.GetNewMsg())
                    {
                        UIResourPath.SetAllIcon(ResourceType.MainMenu, socialSprite, "23");
                        socialSprite.transform.localPosition = new Vector3(0, 0, -10);
                        socialLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.newmail);
                        socialAnimation.enabled = true;
                    }
                    else
                    {
                        UIResourPath.SetAllIcon(ResourceType.MainMenu, socialSprite, "22");
                        socialLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.socialization);
                        socialAnimation.enabled = false;
                        socialAnimation.transform.localEulerAngles = Vector3.zero;
                        socialRedPoint.localScale = Vector3.zero;
                    }
                }
                break;

            case RedPointType.ApplayFriend:
                // The apply button shows the pending friend application count and hides when it is
                // zero.
                if (Singleton<FriendsManager>.Instance.GetApply() > 0)
                {
                    friendApplyBtn.gameObject.SetActive(true);
                    friendApplyLab.text = Singleton<FriendsManager>.Instance.GetApply().ToString();
                }
                else
                {
                    friendApplyBtn.gameObject.SetActive(false);
                }
                break;
            case RedPointType.PetLand:
                // The pet-land button shows only while the manager holds a positive
                // ExploitPetlandId.
                if (Singleton<MountAndPet.MAndPManager>.Instance.ExploitPetlandId > 0)
                {
                    m_PetlandBtn.gameObject.SetActive(true);
                }
                else
                {
                    m_PetlandBtn.gameObject.SetActive(false);
                }
                break;
            case RedPointType.PushFirend:
                if (Singleton<FriendsManager>.Instance.pushListInfo != null && Singleton<FriendsManager>.Instance.pushListInfo.Count > 0)
                {
                    m_PushFriendBtn.gameObject.SetActive(true);
                }
                else
                {
                    m_PushFriendBtn.gameObject.SetActive(false);
                }
                break;
            case (RedPointType.ActiveReward):
                m_playMethodRedPoint.localScale = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.ActiveReward) ? Vector3.one : Vector3.zero;
                break;
            case RedPointType.FloatStone:
                m_floatStoneBtn.transform.Find("RedPoint").localScale = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.FloatStone) ? Vector3.one : Vector3.zero;
                break;
            default:
                break;
        }

        // Evaluated after every callback, whatever type triggered it.
        rightMenuRedPoint.gameObject.SetActive(
                                                Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Closet
                                                                                                    , RedPointType.PetRebron
                                                                                                    , RedPointType.Guild
                                                                                                    , RedPointType.GuildGodBless
                                                                                                    , RedPointType.GuildUpgrade
                                                                                                    , RedPointType.GuildPray
                                                                                                    , RedPointType.MarriageRingUpgrade
                                                                                                    , RedPointType.MarriageSkillUpgrade
                                                                                                    , RedPointType.MonsterHandbook
                                                                                                    , RedPointType.HomeLevelUp
                                                                                                    , RedPointType.LifeSkill
                                                                                                    )
                                            );
    }

    /// <summary>
    /// Applies per-map visibility to the HUD widgets. A null config returns early. Both callers set
    /// m_map to the same config before calling, and the TopRight and pet-head checks read m_map
    /// directly, so m_map must be non-null here. It ends by refreshing the hint, power-up,
    /// play-method and battle-royale bottom buttons.
    /// </summary>
    private void UpdateBtnState(Database.Cfgmapsetting cfgMap)
    {
        if (cfgMap == null)
        {
            return;
        }

        #region update Sokoban, date
        if (m_systemBtn != null)
        {
            // The system button is hidden on date, arena, sokoban, pool-party, find-treasure,
            // guild PVP, race and battle-royale maps.
            m_systemBtn.gameObject.SetActive(
                !Database.MapUtil.MapIsDate(cfgMap) &&
                !Database.MapUtil.MapIsArena(cfgMap) &&
                !Database.MapUtil.MapIsSokoban(cfgMap) &&
                !Database.MapUtil.MapIsPoolParty(cfgMap) &&
                !Database.MapUtil.MapIsFindTreasure(cfgMap) &&
                !Database.MapUtil.MapIsGuildPVPBattle(cfgMap) &&
                !Database.MapUtil.MapIsRace(cfgMap) &&
                !Database.MapUtil.MapIsBattleRoyale(cfgMap))
                ;
        }

        if (Left != null)
        {
            Left.gameObject.SetActive(!Database.MapUtil.MapIsDate(cfgMap));
        }

        if (socialBtn != null)
        {
            socialBtn.gameObject.SetActive(!Database.MapUtil.MapIsDate(cfgMap));
        }

        if (TopRight != null)
        {
            m_dayNight.SetActive(cfgMap.id != 8001 && !Database.MapUtil.MapIsDate(cfgMap) &&
                !Database.MapUtil.MapIsSokoban(cfgMap) && !Database.MapUtil.MapIsPoolParty(cfgMap) &&
                !Database.MapUtil.MapIsFindTreasure(cfgMap));

            // The tips button reappears only if SetActivityTipsBtn last asked for it and the map
            // type is a plain map.
            m_activityTips.SetActive(
                activityactive &&
                m_map.GetMapType() == Database.TMapType.Map
                );
            // The countdown is forced off on plain maps only. On other map types it keeps the
            // state set by SetMainPanelCountDown.
            if (m_map.GetMapType() == Database.TMapType.Map)
                commCountDownObj.SetActive(false);

            bool stoneOpened = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(ENUM_GLOBALBIT.Available_Floating);
            // The floating-stone button needs both a plain map and the server's Available_Floating
            // bit.
            m_floatStoneBtn.SetActive(m_map.GetMapType() == Database.TMapType.Map && stoneOpened);

        }

        if (BottomRight != null)
        {
            BottomRight.gameObject.SetActive(!Database.MapUtil.MapIsSokoban(cfgMap) && !Database.MapUtil.MapIsPoolParty(cfgMap) && !Database.MapUtil.MapIsRace(cfgMap));
        }

        if (m_Expbtn != null)
        {
            // The EXP button shows only on maps whose subtype is MTP_EXP or MTP_WORLDBOSS.
            m_Expbtn.gameObject.SetActive((cfgMap.subtype == (int)GameCmd.MapType.MTP_EXP) ||
                (cfgMap.subtype == (int)GameCmd.MapType.MTP_WORLDBOSS));
        }

        if (m_backpackBtn != null)
        {
            m_backpackBtn.gameObject.SetActive(!Database.MapUtil.MapIsDate(cfgMap) &&
                        !Database.MapUtil.MapIsArena(cfgMap) && !Database.MapUtil.MapIsSokoban(cfgMap) && !Database.MapUtil.MapIsPoolParty(cfgMap) &&
                        !Database.MapUtil.MapIsFindTreasure(cfgMap) && !Database.MapUtil.MapIsGuildPVPBattle(cfgMap) && !Database.MapUtil.MapIsRace(cfgMap) &&
                        !Database.MapUtil.MapIsBattleRoyale(cfgMap));
        }

        if (m_activity != null)
        {
            m_activity.UpdateLeaveMapBtnState(cfgMap);
        }

        if (m_itemUse != null)
        {
            // The item-use strip is hidden on arena and guild PVP maps. It then re-checks its
            // hang-up state.
            m_itemUse.gameObject.SetActive((!Database.MapUtil.MapIsArena(cfgMap) && !Database.MapUtil.MapIsGuildPVPBattle(cfgMap)));
            m_itemUse.UpdateHangupEnable();
        }

        if (medicineItem != null)
        {
            medicineItem.SetActive(!Database.MapUtil.MapIsBattleRoyale(cfgMap));

        }

        if (m_rolePet != null && m_rolePet)
        {
            // The pet head is hidden on sokoban, pool-party, date, find-treasure, race, homestead
            // and battle-royale maps.
            m_rolePet.gameObject.SetActive(!Database.MapUtil.MapIsSokoban(m_map)
                                            && !Database.MapUtil.MapIsPoolParty(cfgMap)
                                            && !Database.MapUtil.MapIsDate(cfgMap)
                                            && !Database.MapUtil.MapIsFindTreasure(cfgMap)
                                            && !Database.MapUtil.MapIsRace(cfgMap)
                                            && !Database.MapUtil.MapIsHomestead(cfgMap)
                                            && !Database.MapUtil.MapIsBattleRoyale(cfgMap));
        }

        if (bottom != null)
        {
            bottom.gameObject.SetActive(!Database.MapUtil.MapIsRace(cfgMap));
        }

        if (SwitchNode != null)
        {
            SwitchNode.SetActive(!Database.MapUtil.MapIsRace(cfgMap) && !Database.MapUtil.MapIsBattleRoyale(cfgMap));
        }
        #endregion

        UpdateHintBtn();
        UpdatePowerUpBtn(cfgMap);
        UpdatePlayeMethodBtn(cfgMap);
        UpdateBottomBtnsForBattle(cfgMap);
    }

    /// <summary>
    /// On battle-royale maps it hides these bottom widgets by setting their scale to zero, and
    /// elsewhere it restores unit scale. Their active flags are left as other code set them, so a
    /// widget deactivated elsewhere stays hidden after the scale returns to one.
    /// </summary>
    void UpdateBottomBtnsForBattle(Database.Cfgmapsetting map)
    {
        bool isBattle = Database.MapUtil.MapIsBattleRoyale(map);

        BottomNode_raceVfx.localScale = isBattle ? Vector3.zero : Vector3.one;

        BottomNode_BeibaoButton.localScale = isBattle ? Vector3.zero : Vector3.one;
        BottomNode_teamInvite.localScale = isBattle ? Vector3.zero : Vector3.one;
        BottomNode_Phiz.localScale = isBattle ? Vector3.zero : Vector3.one;
        BottomNode_Chat_camera.localScale = isBattle ? Vector3.zero : Vector3.one;
        BottomNode_Chat_GoodsPrompt.localScale = isBattle ? Vector3.zero : Vector3.one;
        // Chained assignment: the life-skill and social nodes share one scale.
        BottomNode_LifeSkill.localScale = BottomNode_Chat_Social.localScale = isBattle ? Vector3.zero : Vector3.one;
        BottomNode_YMTalkOffset.localScale = isBattle ? Vector3.zero : Vector3.one;
        BottomNode_GuildRecruited.localScale = isBattle ? Vector3.zero : Vector3.one;
        BottomNode_ShowGrid.localScale = isBattle ? Vector3.zero : Vector3.one;
    }

    /// <summary>
    /// Fills the hint button's sprite, name and function labels from hint once a map config is
    /// known, loading it from the active scene if needed. With no map config it returns without
    /// touching the button. With no hint it hides the button.
    /// </summary>
    private void UpdateHintBtn()
    {
        if (hint != null)
        {
            PelnoTra.Scene sce = WorldState.activeScene;
            if (m_map == null && sce != null)
            {
                m_map = sce == null ? null : Database.Cfgmapsetting.Get(sce.mapId);
            }
            if (m_map == null)
            {
                return;
            }
            m_hintFunction.FindChild("Sprite").GetComponent<UISprite>().spriteName = hint.icon;
            m_hintFunction.FindChild("Name").GetComponent<UILabel>().text = hint.namedescribe;
            m_hintFunction.FindChild("Func").GetComponent<UILabel>().text = hint.name.ToString();
        }
        else
        {
            m_hintFunction.gameObject.SetActive(false);
        }
    }

    private bool powerUpState = false;

    /// <summary>
    /// Caches whether the power-up button may show: the ImproveForcePanel menu is active and the
    /// map has ImprovePower_open equal to 1. ShowPowerUpBtn can then only show it where both hold.
    /// </summary>
    private void UpdatePowerUpBtn(Database.Cfgmapsetting cfgMap)
    {
        powerUpState = MainMenuPanel.IsMenuActive(TMenuType.ImproveForcePanel) && cfgMap != null && cfgMap.ImprovePower_open == 1;
        m_powerUP.SetActive(powerUpState);
    }

    public void ShowPowerUpBtn(bool show)
    {
        m_powerUP.SetActive(show && powerUpState);
    }

    private void UpdatePlayeMethodBtn(Database.Cfgmapsetting cfgMap)
    {
        // The play-method button shows when its menu is active on plain maps. cfgMap must be
        // non-null.
        m_playMethod.gameObject.SetActive(MainMenuPanel.IsMenuActive(TMenuType.PlayMethod) && cfgMap.GetMapType() == Database.TMapType.Map);
    }

    /// <summary>
    /// Records the menu state and updates the system button only; the tweens and the main menu are
    /// driven by OnClick_System. The button is rotated 180 degrees while collapsed and 0 while
    /// expanded, and its red point is zero-scaled while expanded.
    /// </summary>
    public void SetSystemShow(bool state)
    {
        m_isShowSystem = state;
        if (!m_isShowSystem)
        {
            m_systemBtn.transform.localRotation = Quaternion.Euler(0, 0, 180);
        }
        else
        {
            m_systemBtn.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        rightMenuRedPoint.localScale = m_isShowSystem ? Vector3.zero : Vector3.one;
    }

    /// <summary>
    /// Shows or hides the main HUD groups together. TopRight is scaled rather than deactivated. It
    /// also toggles the MainMenuPanel and ActivityPanel scenes when they exist, and the task tips
    /// and team panel.
    /// </summary>
    public void ShowMainPanelByTSD(bool isShow)
    {
        tweenBottomRSkill.gameObject.SetActive(isShow);
        bottomLeft.FindChild("System").gameObject.SetActive(isShow);
        BottomRight.gameObject.SetActive(isShow);
        TopLeft.gameObject.SetActive(isShow);
        TopRight.localScale = isShow ? Vector3.one : Vector3.zero;
        Left.gameObject.SetActive(isShow);
        m_topTrs.gameObject.SetActive(isShow);

        MainMenuPanel mp = Common.UIManager.Instance.FindUISceneByType<MainMenuPanel>();
        if (mp != null)
        {
            mp.gameObject.SetActive(isShow);
        }

        ActivityPanel ap = Common.UIManager.Instance.FindUISceneByType<ActivityPanel>();
        if (ap != null)
        {
            ap.gameObject.SetActive(isShow);
        }

        TaskManager.GetInstance().TaskUIModule.ShowTaskTipsAndTeamPanel(isShow);


    }

    /// <summary>
    /// Static entry point that sets the target head on the open MainPanel. It is a no-op when no
    /// MainPanel scene or head panel exists.
    /// </summary>
    public static void SetTargetHead(PelnoTra.Character character)
    {
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null
            && mainPanel.m_otherHead != null)
        {
            mainPanel.m_otherHead.SetRole(character);
        }
    }

    /// <param name="isfFull"></param>
    public void SetBackPack(bool isfFull)
    {
    }

    /// <summary>
    /// Style flag. It is set from server data during loading and can be overridden through
    /// SetMainStyle.
    /// </summary>
    public bool isOne = true;

    public void SetMainStyle(bool isOne)
    {
        this.isOne = isOne;
    }

    /// <summary>
    /// In cross, the top area and the left panel are zero-scaled. Otherwise both are restored to
    /// unit scale.
    /// </summary>
    public void SetCrossMainPanelShow(bool isInCross)
    {
        Vector3 vec3 = isInCross ? Vector3.zero : Vector3.one;
        m_topTrs.localScale = vec3;
        m_mainLeft.transform.localScale = vec3;
    }

    public void ShowExpMapUI(int mapID, bool isShow)
    {

    }

    /// <summary>
    /// uintTime drives the HUD countdown. The floating countdown is also set only when both isShow
    /// and isShowFloatCountdown are true.
    /// </summary>
    public void SetMainPanelCountDown(bool isShow, string time, uint uintTime = 0, bool isShowFloatCountdown = true)
    {
        commCountDownObj.SetActive(isShow);
        commonCountDown.SetTime(uintTime);
        if (isShow && isShowFloatCountdown)
        {
            FloatCountdown.FloatCountdown.Instance.SetTime(uintTime, true);
        }

    }

    /// <summary>
    /// Per-frame HUD timers. While a red-envelope window is open, the remaining time is shown on
    /// the More button's label until it reaches zero and TimeUp runs. The guild recruit invite is
    /// auto-hidden 300 seconds after it was shown.
    /// </summary>
    public override void OnUpdate()
    {
        m_redLastTime -= Time.deltaTime;
        if (m_isShowRed)
        {
            if (m_redLastTime <= 0)
            {
                TimeUp();
            }
            else
            {
                if (m_lastTime.isActiveAndEnabled)
                {
                    // The text is built from the prefix, a leading 0 for values of 10 or less, and
                    // the truncated seconds. Example: 45.3 gives "00:45" and 7.4 gives "00:07"
                    // after the prefix.
                    m_lastTime.text = string.Format("[00ff00]00:{0}{1}", m_redLastTime > 10 ? "" : "0", ((int)m_redLastTime).ToString());
                }
            }
        }

        // A stamp of 0 means hidden, so the check is skipped.
        if (lastShowGuildRecruitedTime != 0 && (Time.time - lastShowGuildRecruitedTime >= 300))
        {
            ShowGuildRecruited(false);
        }
    }

    /// <summary>
    /// Teardown. It cancels the four stored timeouts, unloads the meditation effect, closes
    /// ForceChangePanel, destroys the child panels and clears the static handle. It then removes
    /// the signal, floating-stone and red-point subscriptions made in OnUIResLoaded.
    /// </summary>
    protected override void OnPreDestroy()
    {
        TimerUtil.RemoveTimeOut(timer1);
        TimerUtil.RemoveTimeOut(timer2);
        TimerUtil.RemoveTimeOut(timer3);
        TimerUtil.RemoveTimeOut(timer4);

        // Exceptions from child teardown are swallowed, so the unsubscriptions after this block
        // still run.
        try
        {
            if (m_meditationVFV != null)
            {
                if (Singleton<VFXManager>.Instance != null)
                    Singleton<VFXManager>.Instance.Unload(m_meditationVFV);
            }
            ForceChangePanel.Close();
            m_roleAttribute.Destroy();
            m_rolePet.Destroy();
            if (m_otherHead != null)
            {
                m_otherHead.Destroy();
            }
            m_activity.Destroy();
            m_controlSkill.Destroy();
            m_mainLeft.Destroy();
            m_itemUse.Destroy();
            m_simpleChat.Destory();
            // Cleared here, so m_mainPanel is null for callers once teardown has reached this
            // point.
            m_mainPanel = null;
            main_YMTalkFunc.OnPreDestroy();
        }
        catch (Exception)
        {
        }

        Game.Sig.property.slot_AttributeChange_int -= AttributeChange;
        Game.Sig.property.slot_LevelUpTo -= OnPlayerLevelChangeHandel;
        Game.Sig.scene.slot_ChangeMap -= OnChangeMap;
        Game.Sig.scene.slot_EnterScene -= EnterScene;
        Game.Sig.task.slot_CompleteTask -= TaskComplete;
        Game.Sig.Setting.slot_RecvSettingInfoEX -= GameEventListener;

        // Removal is skipped when the manager singleton no longer exists.
        if(Singleton<FloatingStoneManager>.Instance != null)
        Singleton<FloatingStoneManager>.Instance.m_updateStoneProgressHandle -= UpdateStoneProgress;
    
        if(Singleton<RedPointManager>.Instance != null)
        Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint
                                                                        , RedPointType.Goddess
                                                                        , RedPointType.Skill
                                                                        , RedPointType.Package
                                                                        , RedPointType.GoddessRes
                                                                        , RedPointType.EquipRefining
                                                                        , RedPointType.EquipUpStar
                                                                        , RedPointType.EquipInlay
                                                                        , RedPointType.EquipInlay
                                                                        , RedPointType.EquipSmelt
                                                                        , RedPointType.EquipRecast
                                                                        , RedPointType.Closet
                                                                        , RedPointType.Welfare
                                                                        , RedPointType.Daily
                                                                        , RedPointType.ActiveReward
                                                                        , RedPointType.Wing
                                                                        , RedPointType.PetRebron
                                                                        , RedPointType.PetWeaponUp
                                                                        , RedPointType.Guild
                                                                        , RedPointType.SevenDayTarget
                                                                        , RedPointType.Achievement
                                                                        , RedPointType.WeaponImprove
                                                                        , RedPointType.Email
                                                                        , RedPointType.Friend
                                                                        , RedPointType.ApplayFriend
                                                                        , RedPointType.ResourceMake
                                                                        , RedPointType.PetLand
                                                                        , RedPointType.PushFirend
                                                                        , RedPointType.FloatStone
                                                                        , RedPointType.MarriageRingUpgrade
                                                                        , RedPointType.MarriageSkillUpgrade
                                                                        , RedPointType.MonsterHandbook
                                                                        );
    }

    public void countDownExpPanel()
    {
        InvokeRepeating("CountDown", 0, 1);
    }

    /// <param name="promptCount"></param>
    public void SetPrompt(int promptCount)
    {
        if (m_prompt != null)
        {
            if (promptCount == 0)
            {
                m_prompt.SetActive(false);
            }
            else
            {
                m_prompt.SetActive(true);
                m_promptLb.text = promptCount.ToString();
            }
        }
    }

    public static void SetTempActivityBtn(string showName, string iconName, Action action = null)
    {
    }

    public static void HideTempActivityBtn()
    {
    }

    #region UI PVP camera
    /// <summary>
    /// Runs on each press of the background detection box. It passes false to the role panel's
    /// PK-mode click handler and closes the buff panels and the YM talk list, collapsing popups
    /// opened from the HUD.
    /// </summary>
    public void DetectionUI()
    {
        m_roleAttribute.OnClick_ChangePKMode(null, false);
        m_roleAttribute.CloseBufShowPanel();
        m_otherHead.CloseBufShowPanel();
        main_YMTalkFunc.CloseListRoot();
    }

    /// <summary>
    /// Looks up the Top child by name on each call. It is the same transform as m_topTrs.
    /// </summary>
    public void SetTopShow(bool isShow)
    {
        _rootTransform.Find("Top").gameObject.SetActive(isShow);
    }

    #endregion

    public void ShowSingleRedEnvelope(bool show)
    {
        m_singleRedEnvelope.gameObject.SetActive(show);
    }
    /// <summary>
    /// Shows one entry per red envelope in list. Existing children of the grid are reused, extra
    /// entries are cloned from child 0, and leftover children are hidden before the grid is
    /// repositioned. Example: with 3 children and 5 envelopes, children 0 to 2 are reused and 2
    /// clones are added; with 1 envelope, children 1 and 2 are hidden.
    /// </summary>
    public void SetMoreRedEnvelopeList(List<Network.Messages.redEnvelopeBaseInfo> list)
    {
        Transform trans = null;
        m_redList.gameObject.SetActive(true);
        for (int i = 0; i < list.Count; ++i)
        {
            if (i < m_redList.transform.childCount)
            {
                trans = m_redList.transform.GetChild(i);
                trans.gameObject.SetActive(true);
            }
            else
            {
                // Cloning needs at least one template child under the grid.
                trans = Object.Instantiate(m_redList.transform.GetChild(0).gameObject).transform;
                trans.parent = m_redList.transform;
            }
            Common.UnityUtils.Reset(trans);
            // The entry's name holds the envelope UID, which OnClick_TakeRed parses back with
            // ulong.Parse.
            trans.name = list[i].m_redUID.ToString();
            UIEventListener.Get(trans.gameObject).onClick = OnClick_TakeRed;
        }

        for (int i = list.Count; i < m_redList.transform.childCount; ++i)
        {
            m_redList.transform.GetChild(i).gameObject.SetActive(false);
        }
        m_redList.transform.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Attribute-change signal handler. Only changes on the local player are handled. A world
    /// red-envelope change shows or hides the More button and restarts the 60-second window, a
    /// meditation-exp change re-evaluates the muse icon, and a cross flag change re-checks the
    /// play-method button for the character's map.
    /// </summary>
    public void AttributeChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null)
        {
            if (character.IsLocalPlayer())
            {
                if (type == RolebaseAttribute.PriProp_WorldRedEnvelope)
                {
                    // The button shows only for a value of 1. The 60-second countdown restarts for
                    // any value.
                    m_moreRedEnvelope.gameObject.SetActive(value == 1);
                    m_redLastTime = 60;
                    m_isShowRed = true;
                }
                else if (type == RolebaseAttribute.PriProp_MeditationExp)
                {
                    MuseBthswitch(character);
                }
                else if (type == RolebaseAttribute.CrossFlaging)
                {
                    Database.Cfgmapsetting cfgMap = Database.Cfgmapsetting.Get(character.scene.mapId);
                    if (cfgMap != null)
                    {
                        UpdatePlayeMethodBtn(cfgMap);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads meditation exp and the level row only when a character is given. A zero
    /// OffLineExpFreeAll for that level hides the muse icon and returns.
    /// </summary>
    public void MuseBthswitch(PelnoTra.Character character = null)
    {
        if (character != null)
        {
            int value = character.props.GetBaseProp<int>(RolebaseAttribute.PriProp_MeditationExp);
            Database.CfgindexFunction charactermax = Database.CfgindexFunction.Get(character.props.GetBaseProp<int>(RolebaseAttribute.Level));
            if (null != charactermax)
            {
                int maxvalue = charactermax.OffLineExpFreeAll;
                float degreechange = Database.Cfgglobalsetup.GetFloat("exp_autoget") / 10000f;
                if (0 == maxvalue)
                {
                    m_museiconBtn.SetActive(false);
                    return;
                }
                float per = (float)value / (float)maxvalue;
                if (per > 0.025 * 5)
                {
                    m_museiconBtn.SetActive(false);
                    return;
                }
                m_museiconBtn.SetActive(false);
            }
        }
        else
        {
            m_museiconBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Notifies the red-envelope manager once and stops the countdown shown in OnUpdate.
    /// </summary>
    private void TimeUp()
    {
        Singleton<RedEnvelopeManager>.Instance.TimeUp();
        m_isShowRed = false;
    }
    /// <summary>
    /// Asks the manager for the envelope list. The reply is expected to come back through
    /// SetMoreRedEnvelopeList.
    /// </summary>
    private void OnClick_TakeMoreRed(GameObject go)
    {
        Singleton<RedEnvelopeManager>.Instance.RedEnvelopeQuery(1);
    }
    /// <summary>
    /// Robs the envelope whose UID is stored in the clicked entry's name, then deactivates the
    /// entry's parent, which for list entries is the m_redList grid, closing the whole list.
    /// </summary>
    private void OnClick_TakeRed(GameObject go)
    {
        Singleton<RedEnvelopeManager>.Instance.RobRedEnvelope(ulong.Parse(go.name));
        go.transform.parent.gameObject.SetActive(false);
    }
    private void OnClick_TakeSingleRed(GameObject go)
    {
        Singleton<RedEnvelopeManager>.Instance.RobFriendRedEnvelope();
    }

    /// <summary>
    /// Starts fishing or mining at the NPC on the local player's controller blackboard. Player
    /// state ids 2 and 11 block the action with the auto-find prompt. Mining also needs
    /// CheckCanMining, otherwise a level prompt is shown. On success, the button switches to its
    /// "_1" sprite and its click handler swaps to OnClick_FinishLifeSkill.
    /// </summary>
    private void OnClick_UseLifeSkill(GameObject go)
    {
        uint stateId = PelnoTra.LPersistentData.localPlayer.fsm.GetCurrentState().GetId();
        if (stateId == 2 || stateId == 11)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_fish_autofind), null, null, 0, MsgPriority.Low, true, true);
            return;
        }

        bool finish = false;
        PelnoTra.Npc npc = (PelnoTra.LPersistentData.localPlayer.actionCmdController as PelnoTra.PlayerController).blackboard.lifeSkillNpc;
        var info = Database.Cfgnpc.Get(npc.id);
        if (info.type == (int)Database.TNPC_Type.FishingStation)
        {
            finish = Singleton<LifeSkillManager>.Instance.UseLifeSkill(LifeSkillType.Fishing, npc.code, 0, 1);
        }
        else if (info.type == (int)Database.TNPC_Type.MiningStation)
        {
            if (Singleton<LifeSkillManager>.Instance.CheckCanMining(info.id))
                finish = Singleton<LifeSkillManager>.Instance.UseLifeSkill(LifeSkillType.Mining, npc.code, 0, 1);
            else
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.equipExchange_levelLower), null, null, 0, MsgPriority.Low, true, true);
        }
        if (finish)
        {
            UIEventListener.Get(go).onClick = OnClick_FinishLifeSkill;
            if (info.type == (int)Database.TNPC_Type.FishingStation)
            {
                m_lifeSkillBtn.GetComponent<UISprite>().spriteName = "Fishing_1";
            }
            else if (info.type == (int)Database.TNPC_Type.MiningStation)
            {
                m_lifeSkillBtn.GetComponent<UISprite>().spriteName = "Mine_1";
            }
        }
    }

    /// <summary>
    /// Stops the current fishing or mining action for the blackboard NPC, shows the matching stop
    /// prompt, and swaps the click handler back to OnClick_UseLifeSkill, so the button alternates
    /// between start and finish.
    /// </summary>
    private void OnClick_FinishLifeSkill(GameObject go)
    {
        var info = Database.Cfgnpc.Get((PelnoTra.LPersistentData.localPlayer.actionCmdController as PelnoTra.PlayerController).blackboard.lifeSkillNpc.id);
        if (info.type == (int)Database.TNPC_Type.FishingStation)
        {
            Singleton<LifeSkillManager>.Instance.FinishLifeSkill(LifeSkillType.Fishing);
            m_lifeSkillBtn.GetComponent<UISprite>().spriteName = "Fishing_1";
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.fish_stop), null, null, 0, MsgPriority.High, true, true);
        }
        else if (info.type == (int)Database.TNPC_Type.MiningStation)
        {
            Singleton<LifeSkillManager>.Instance.FinishLifeSkill(LifeSkillType.Mining);
            m_lifeSkillBtn.GetComponent<UISprite>().spriteName = "Mine_1";
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.dig_stop), null, null, 0, MsgPriority.High, true, true);
        }
        UIEventListener.Get(go).onClick = OnClick_UseLifeSkill;
    }

    /// <summary>
    /// Guide-system flag. PreGuideAction sets it to true.
    /// </summary>
    bool? GuideSys.IGuideActionLayer.PreGuideActionDone { get; set; }

    /// <summary>
    /// This panel needs no preparation before a guide step, so it only reports itself ready.
    /// </summary>
    void GuideSys.IGuideActionLayer.PreGuideAction()
    {
        ((IGuideActionLayer)this).PreGuideActionDone = true;

    }

    void GuideSys.IGuideActionLayer.AfterGuideAction()
    { }

    /// <summary>
    /// Tells the guide that a step may be skipped when its target is already in the expected state.
    /// For the system button that means the menu is open, and for the activity show button it means
    /// m_isLineOne is true. Any other target, or null, returns false.
    /// </summary>
    bool GuideSys.IGuideActionLayer.CouldBeSkip(GameObject uiTarget)
    {
        if (uiTarget == null)
            return false;

        if (uiTarget == m_systemBtn)
            return m_isShowSystem;

        if (uiTarget == activityPanel.ShowBtn)
        {
            if (activityPanel == null)
                return false;
            else
                return activityPanel.m_isLineOne;
        }

        return false;
    }

    /// <summary>
    /// Shows or hides the meditation marker. The effect is loaded once and replayed on later calls,
    /// and the load callback attaches it only if the panel still exists.
    /// </summary>
    public void ShowMeditation(bool show)
    {
        m_meditation.gameObject.SetActive(show);
        if (m_meditationVFV != null)
        {
            m_meditationVFV.Play(true, true, true);
        }
        else
        {
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_86", false, (VFXffect vfx, object[] arrobj) =>
            {
                if (vfx != null && this != null)
                {
                    vfx.transform.parent = m_meditation;
                    Common.UnityUtils.Reset(vfx.transform);
                    Common.UnityUtils.SetLayerRecursively(vfx.transform, m_meditation.gameObject.layer, true);
                    vfx.Play(true, true, true);
                    m_meditationVFV = vfx;
                }
            });
        }
    }

    /// <summary>
    /// Showing loads a new sign-up effect under m_raceVfxRoot and stores it in m_raceVfx. Hiding
    /// unloads the stored effect and clears the field.
    /// </summary>
    public void ShowRaceSignUpVfx(bool isShow)
    {
        if (isShow)
        {
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_123", false, (VFXffect vfx, object[] arrobj) =>
            {
                if (vfx != null && this != null)
                {
                    vfx.transform.parent = m_raceVfxRoot;
                    Common.UnityUtils.Reset(vfx.transform);
                    Common.UnityUtils.SetLayerRecursively(vfx.transform, m_raceVfxRoot.gameObject.layer, true);
                    vfx.Play(true, true, true);
                    vfx.transform.localScale = Vector3.one * 500;
                    vfx.ResetScale();
                    m_raceVfx = vfx;
                }
            });
        }
        else
        {
            if (m_raceVfx != null)
            {
                Singleton<VFXManager>.Instance.Unload(m_raceVfx);
                m_raceVfx = null;
            }
        }
    }

    /// <summary>
    /// Same pattern as the race effect, with its own effect path and the m_battleVfx slot, under
    /// the shared root.
    /// </summary>
    public void ShowBattleSignUpVfx(bool isShow)
    {
        if (isShow)
        {
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_129", false, (VFXffect vfx, object[] arrobj) =>
            {
                if (vfx != null && this != null)
                {
                    vfx.transform.parent = m_raceVfxRoot;
                    Common.UnityUtils.Reset(vfx.transform);
                    Common.UnityUtils.SetLayerRecursively(vfx.transform, m_raceVfxRoot.gameObject.layer, true);
                    vfx.Play(true, true, true);
                    vfx.transform.localScale = Vector3.one * 500;
                    vfx.ResetScale();
                    m_battleVfx = vfx;
                }
            });
        }
        else
        {
            if (m_battleVfx != null)
            {
                Singleton<VFXManager>.Instance.Unload(m_battleVfx);
                m_battleVfx = null;
            }
        }
    }

    /// <summary>
    /// Loads the persistent effects for the floating-stone icon and the play-method button. If a
    /// callback arrives with no extra arguments or after the panel is gone, the loaded effect is
    /// unloaded instead of attached. Render queues are tied to the owning sprite, so the effect
    /// draws in step with it.
    /// </summary>
    public void LoadVFX()
    {
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("ui/vfx_25_202", true, (VFXffect vfx_stone, object[] arrObj) =>
        {
            if (vfx_stone == null)
                return;

            if (arrObj == null || this == null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx_stone);
                return;
            }

            vfx_stone.transform.SetParent(m_floatStoneIcon.transform);
            vfx_stone.transform.localPosition = Vector3.zero;
            vfx_stone.ResetScale();
            Common.UnityUtils.SetLayerRecursively(vfx_stone.transform, m_floatStoneIcon.gameObject.layer, true);
            UIVFXRenderQueue.SetUIVFXRenderQueue(vfx_stone, m_floatStoneIcon, true);
            m_StoneVFV = vfx_stone;
        }, m_hangUp);

        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("ui/vfx_25_214", true, (VFXffect vfx_active, object[] arrObj) =>
        {
            if (vfx_active == null)
                return;

            if (arrObj == null || this == null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx_active);
                return;
            }

            m_ActiveVFV = vfx_active;
            m_ActiveVFV.transform.SetParent(m_playMethod.FindChild("VFXTrans"));
            m_ActiveVFV.transform.localPosition = Vector3.zero;
            m_ActiveVFV.ResetScale();
            Common.UnityUtils.SetLayerRecursively(m_ActiveVFV.transform, m_playMethod.gameObject.layer, true);
            UIVFXRenderQueue.SetUIVFXRenderQueue(vfx_active, m_playMethod.GetComponent<UISprite>(), true);
        }, m_playMethod);

    }

    /// <summary>
    /// The level-up effect is loaded once under the banner and replayed on later calls.
    /// </summary>
    public void ShowLevelUPVfx()
    {
        if (null != m_LevelUpVFV)
        {
            m_LevelUpVFV.Play(true, true, true);
        }
        else
        {
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_47", false, (VFXffect vfx, object[] arrobj) =>
                {
                    if (vfx != null && this != null)
                    {
                        vfx.transform.parent = LevelUpSprite;
                        Common.UnityUtils.Reset(vfx.transform);
                        Common.UnityUtils.SetLayerRecursively(vfx.transform, LevelUpSprite.gameObject.layer, true);
                        vfx.Play(true, true, true);
                        m_LevelUpVFV = vfx;
                    }
                });
        }
    }

    /// <summary>
    /// Guild-facility view toggle. The top-right area, task tips and team panel are zero-scaled
    /// rather than deactivated, while the system button, bottom-right area, top-left area and
    /// ShowGrid are deactivated.
    /// </summary>
    public void ShowMainByGuildFacilities(bool isShow)
    {
        TopRight.localScale = isShow ? Vector3.one : Vector3.zero;
        m_systemBtn.SetActive(isShow);
        BottomRight.gameObject.SetActive(isShow);
        TopLeft.gameObject.SetActive(isShow);
        bottom.Find("ShowGrid").gameObject.SetActive(isShow);

        TaskSys.TaskTipsPanel taskTips = Common.UIManager.Instance.FindUISceneByType<TaskSys.TaskTipsPanel>();
        if (taskTips)
        {
            taskTips.transform.localScale = isShow ? Vector3.one : Vector3.zero;
        }

        TeamFasterPanel teamFaster = Common.UIManager.Instance.FindUISceneByType<TeamFasterPanel>();
        if (teamFaster)
        {
            teamFaster.transform.localScale = isShow ? Vector3.one : Vector3.zero;
        }
    }

    /// <summary>
    /// Setting-change listener. When the floating global bit changes, it re-applies the
    /// floating-stone button rule, which needs a plain map and the Available_Floating bit. It does
    /// nothing until m_map is known.
    /// </summary>
    private void GameEventListener(GameSettingData.GameSettingType type)
    {
        if (type == GameSettingData.GameSettingType.GlobalBitVarReadOnly_Floating)
        {
            if (m_floatStoneBtn != null && m_map != null)
                m_floatStoneBtn.SetActive((m_map.GetMapType() == Database.TMapType.Map &&
                Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(ENUM_GLOBALBIT.Available_Floating)));
        }
    }

    /// <summary>
    /// Shows the planes icon with either the battle tip or the normal tip, then hides both after 3
    /// seconds. The timeout checks hasClosed, and its handle is kept for cancellation in
    /// OnPreDestroy.
    /// </summary>
    public void ShowPlanesTips(bool isBattle)
    {
        planesIcon.SetActive(true);
        if (isBattle)
        {
            planesTips.SetActive(false);
            planesTips_battle.SetActive(true);
            timer3 = TimerUtil.SetTimeOut(3, delegate
            {
                if (this.hasClosed)
                    return;
                planesTips_battle.SetActive(false);
                planesIcon.SetActive(false);

            }
            );
        }
        else
        {
            planesTips.SetActive(true);
            planesTips_battle.SetActive(false);
            timer4 = TimerUtil.SetTimeOut(3, delegate
            {
                if (this.hasClosed)
                    return;
                planesTips.SetActive(false);
                planesIcon.SetActive(false);
            }
            );
        }
    }
}
