/*
 * Coordinates the lifetime of many panel-logic and manager singletons across a game session.
 * Initialize hooks the quit-to-login and enter-scene signals and sets up the skill, mail and wing
 * panel logics, and Uninitialize reverses this. EnterGameCreateMsg and QuitGameDestoryMsg run the
 * broad initialize and uninitialize passes over the feature managers. EnterToLoginInitData and
 * BackToLoginClearData set up and reset per-login data, and Tick forwards per-frame updates. The
 * only own state is an optional UIRegisterNetMessage, created on demand by RegisterUINetMsg and
 * released by DisposeUINetMsg.
 */
using PelnoTra;
using Network;
using System.Runtime.CompilerServices;
using UnityEngine;
using Common;

/// <summary>
/// Held as a singleton. Apart from the UI message registrar, all state it touches lives in the
/// singletons it calls.
/// </summary>
class PanelLogicManager : Singleton<PanelLogicManager>
{
    /// <summary>
    /// Null until RegisterUINetMsg first runs, and null again after DisposeUINetMsg. Otherwise the
    /// same object is reused across registrations.
    /// </summary>
    private UIRegisterNetMessage m_uiRegisterNetMsg;

    /// <summary>
    /// Bound to the quit-to-login signal in RegisteredMsg, so returning to login drops the stored
    /// previous-map data.
    /// </summary>
    private void ClearPreMap()
    {
        LPersistentData.ClearPreMap();
    }

    /// <summary>
    /// Disposes the registrar's handlers and nulls the field, so a later RegisterUINetMsg builds a
    /// fresh object. The null check makes a second call do nothing.
    /// </summary>
    public void DisposeUINetMsg()
    {
        if (this.m_uiRegisterNetMsg != null)
        {
            this.m_uiRegisterNetMsg.DisposeMessage();
            this.m_uiRegisterNetMsg = null;
        }
    }

    /// <summary>
    /// Handler for the enter-scene signal. For a dark-land map it opens the dark-land side tip
    /// panel and closes the select button panel. For any other configured map it closes that tip
    /// and clears the dark-land data, so leaving such a map resets it. A map id with no config row
    /// skips both branches.
    /// </summary>
    private void EnterSence(int mapid)
    {
        Database.Cfgmapsetting setting1 = Database.Cfgmapsetting.Get(mapid);
        if (setting1 != null)
        {
            if (!Database.MapUtil.MapIsDarkLand(setting1))
            {
                SinglePanelMgr.ClosePanel<DarkLandSideTipPanel>();
                Singleton<DarkLandLogic>.Instance.ClearData();
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.GetDarkLandSideTipPanel();
                SinglePanelMgr.ClosePanel<SelectBtnPanel>();
            }
        }
        // Only on the first entry into the game does it run the friends InitLBS and the
        // voice-channel setup. The flag is read here but not changed.
        if (WorldState.firstEnterGame)
        {
            Singleton<FriendsManager>.Instance.InitLBS();
            Singleton<PeopleAnswerManager>.Instance.InitVoiceChanel();
        }
    }

    /// <summary>
    /// Startup pass run when entering the game; it initializes each feature manager in sequence.
    /// QuitGameDestoryMsg uninitializes most of the same objects. A manager added here therefore
    /// generally needs a matching teardown call there, or it will stay registered after leaving the
    /// game.
    /// </summary>
    public void EnterGameCreateMsg()
    {
        Singleton<CharacterAttributePLogic>.Instance.EnterGameCreateMsg();
        // This one goes through Create() instead of Instance, unlike the SkillPanelLogic calls
        // elsewhere in this class.
        Singleton<SkillPanelLogic>.Create().EnterGameCreateMsg();
        Singleton<GuardSkyCityPanelLogic>.Instance.EnterGameCreateMsg();
        Singleton<PetRoundBattleResultLogic>.Instance.EnterGameCreateMsg();
        Goods.BackpackInfoManager.Instance.Initialize();
        Welfare.WelfareManager.Instance.Initialize();
        Singleton<Daily.DailyManager>.Instance.Initialize();
        Singleton<EquipResolveManager>.Instance.Initialize();
        Singleton<LookInfoRPAttribute>.Instance.Initialize();
        Singleton<SkillManager>.Instance.Initialize();
        Singleton<EquipRefiningManager>.Instance.Initialize();
        Singleton<TransformManager>.Instance.Initialize();
        Singleton<WeaponImproveManager>.Instance.Initialize();
        Singleton<PetRoundBattlePanelManager>.Instance.Initialize();
        Singleton<ArenaPanelManager>.Instance.Initialize();
        Singleton<GameSettingData>.Instance.Initialize();
        Singleton<SimpleNetDelay>.Instance.Initialize();
        Singleton<WorldMapInfoReader>.Instance.Initialize();
        Singleton<DailyActiveManager>.Instance.Initialize();
        Singleton<CrossServerArenaManager>.Instance.Initialize();
        Singleton<ResourceMakeManager>.Instance.Initialize();
        Singleton<Rune.RuneManager>.Instance.Initialize();
        Singleton<WingPanelLogic>.Instance.EnterGameCreateMsg();
        Singleton<DisorderedWorldManager>.Instance.Initialize();
        Singleton<TeamManager>.Instance.Initialize();
        Singleton<FriendsManager>.Instance.Initialize();
        Singleton<BikeRaceManager>.Instance.Initialize();
        Singleton<BattleRoyaleManager>.Instance.Initialize();
        Singleton<LuckyWheelManager>.Instance.Initialize();
        Singleton<RedEnvelopeManager>.Instance.Initialize();
        Singleton<DateUndergroundManager>.Instance.Initialize();
        Singleton<MaterialCopyManager>.Instance.Initialize();
        Singleton<NewMarriageManager>.Instance.Initialize();
        Singleton<BossCreateShowManager>.Instance.Initialize();
        Singleton<RedPointManager>.Instance.Initialize();
        Singleton<CopyManager>.Instance.Initialize();
        Singleton<TaskManager>.Instance.Initialize();
        Singleton<TransferManager>.Instance.Initialize();
        Singleton<WeaponMaterialManager>.Instance.Initialize();
        Singleton<EquipRecastManager>.Instance.Initialize();
        Singleton<CinemaManager>.Instance.Initialize();
        Singleton<SpecificEvent>.Instance.Initialize();
        Singleton<NewTeamManager>.Instance.Initialize();
        Friends.RoleHeadPicManager.Instance.Initialize();
        Singleton<ChatManager>.Instance.Initialize();
        Singleton<VoiceManager>.Instance.Initialize();
        Singleton<AchievementManager>.Instance.Initialize();
        Singleton<KingWarWorldPanelLogic>.Instance.Initialize();
        Singleton<ThirtyDaysLandingManager>.Instance.Initialize();
        Singleton<InlayGemManager>.Instance.Initialize();
        Singleton<YMTalkManager>.Instance.Initialize();
        Singleton<BussyManager>.Instance.Initialize();
        Singleton<CheckOtherManager>.Instance.Initialize();
        Singleton<PeopleAnswerManager>.Instance.Initialize();
        Singleton<Guild.GuildManager>.Instance.Initialize();
        Singleton<Shop.ShopManager>.Instance.Initialize();
        Singleton<Fashion.FashionManager>.Instance.Initialize();
        Singleton<MountAndPet.MAndPManager>.Instance.Initialize();
        Singleton<MountAndPet.PetActivityManager>.Instance.Initialize();
        Singleton<TreasurehouseManager>.Instance.Initialize();
        Singleton<HomeManager>.Instance.Initialize();
        Singleton<WarningField.WarningFiledManager>.Instance.Initialize();
        Singleton<Closet.Model.ClosetManager>.Instance.Initialize();
        Singleton<MonsterHandbook.Model.MonsterHandbookMgr>.Instance.Initialize();
        Singleton<LifeSkillManager>.Instance.Initialize();
        Singleton<OperationActivity.OperationActivityManager>.Instance.Initialize();
        Singleton<EquipSmeltManager>.Instance.Initialize();
        Singleton<Guild.GuildBossManganer>.Instance.Initialize();
        Singleton<Furniture.FurnitureDataManager>.Instance.Initialize();
        Singleton<FloatingStoneManager>.Instance.Initialize();
        Singleton<DiscountManager>.Instance.Initialize();
        Singleton<CollectFontManager>.Instance.Initialize();
    }

    /// <summary>
    /// Per-login setup for a small group of panel logics and managers. BackToLoginClearData calls
    /// the matching clear methods for each of them when returning to login.
    /// </summary>
    public void EnterToLoginInitData()
    {
        Singleton<PartnerPanelLogic>.Instance.EnterToLoginInitData();
        Singleton<CharacterAttributePLogic>.Instance.EnterToLoginInitData();
        Singleton<SkillPanelLogic>.Instance.EnterToLoginInitData();
        Singleton<CountDownPanelLogic>.Instance.EnterToLoginInitData();
        Singleton<MailPanelLogic>.Instance.EnterToLoginInitData();
        Singleton<PersonalityPanelLogic>.Instance.EnterToLoginInitData();
        Singleton<FixedEquipExchangeLogic>.Instance.EnterToLoginInitData();
        Singleton<PetRoundBattleResultLogic>.Instance.EnterToLoginInitData();
        Singleton<DarkLandLogic>.Instance.EnterToLoginInitData();
        Singleton<WingPanelLogic>.Instance.EnterToLoginInitData();
        Singleton<Welfare.WelfareManager>.Instance.EnterToLoginInitData();
        Singleton<LifeSkillManager>.Instance.EnterToLoginInitData();
        Singleton<MountAndPet.MAndPManager>.Instance.EnterToLoginInitData();
    }

    /// <summary>
    /// Clears per-account state when going back to login. Besides calling the managers' clear
    /// methods, it writes several fields directly: Copy.buyTimes becomes 0, NPCShop.oldBuySortId
    /// becomes 1, the copy countdown flag goes off and the voice channel is set to Mute_Channel.
    /// The next login therefore starts from these defaults.
    /// </summary>
    public void BackToLoginClearData()
    {
        Singleton<HUDSys.HUDManager>.Instance.BackToLoginClearData();
        Singleton<PartnerPanelLogic>.Instance.BackToLoginClearData();
        Singleton<CountDownPanelLogic>.Instance.BackToLoginClearData();
        Singleton<GuidePanelLogic>.Instance.QuitGameData();
        Singleton<MailPanelLogic>.Instance.BackToLoginClearData();
        Singleton<SkillPanelLogic>.Instance.BackToLoginClearData();
        Singleton<CharacterAttributePLogic>.Instance.BackToLoginClearData();
        Singleton<PersonalityPanelLogic>.Instance.BackToLoginClearData();
        Singleton<FixedEquipExchangeLogic>.Instance.BackToLoginClearData();
        Singleton<PetRoundBattleResultLogic>.Instance.BackToLoginClearData();
        Singleton<DarkLandLogic>.Instance.BackToLoginClearData();
        ItemCheck.UnInitialize();
        Singleton<Welfare.WelfareManager>.Instance.UninitializeData();
        Goods.BackpackInfoManager.Instance.UninitializeData();
        Singleton<EquipResolveManager>.Instance.UninitializeData();
        Singleton<WeaponImproveManager>.Instance.UninitializeData();
        TitleSystemPanel.ClearTitleData();
        Singleton<DailyActiveManager>.Instance.UninitializeData();
        Singleton<CrossServerArenaManager>.Instance.UninitializeData();
        Singleton<ResourceMakeManager>.Instance.UninitializeData();
        Singleton<Rune.RuneManager>.Instance.UninitializeData();
        Singleton<WingPanelLogic>.Instance.BackToLoginClearData();
        Singleton<DisorderedWorldManager>.Instance.ClearData();
        Singleton<RedEnvelopeManager>.Instance.BackToLoginClearData();
        // firstGetFriends goes back to true before FriendsManager clears its data.
        WorldState.firstGetFriends = true;
        Singleton<FriendsManager>.Instance.ClearData();
        Singleton<TransformManager>.Instance.UninitializeData();
        Singleton<Guild.GuildManager>.Instance.UninitializeData();
        Singleton<NewMarriageManager>.Instance.ClearData();
        Singleton<RedPointManager>.Instance.ClearData();
        Singleton<SkillManager>.Instance.ClearData();
        Singleton<CopyManager>.Instance.ClearData();
        Singleton<Fashion.FashionManager>.Instance.ClearData();
        Singleton<EquipRecastManager>.Instance.ClearData();
        Singleton<WeaponMaterialManager>.Instance.ClearData();
        Singleton<MountAndPet.MAndPManager>.Instance.ClearData();
        Database.Copy.buyTimes = 0; 
        Singleton<TaskManager>.Instance.BackToLoginClearData();
        Singleton<CinemaManager>.Instance.BackToLoginClearData();
        Singleton<GuideSys.GuideSysManager>.Instance.BackToLoginClearData();
        Singleton<NewTeamManager>.Instance.ClearData();
        Singleton<ChatManager>.Instance.BackToLoginClearData();
        Singleton<VoiceManager>.Instance.BackToLoginClearData();
        Singleton<InlayGemManager>.Instance.BackToLoginClearData();
        Singleton<BussyManager>.Instance.BackToLoginClearData();
        Singleton<CheckOtherManager>.Instance.ClearData();
        Singleton<HomeManager>.Instance.ClearData();
        Singleton<LifeSkillManager>.Instance.BackToLoginClearData();
        Singleton<FloatingStoneManager>.Instance.BackToLoginClearData();
        Singleton<ThirtyDaysLandingManager>.Instance.BackToLoginClearData();
        Singleton<DiscountManager>.Instance.ClearData();
        // QuitGameDestoryMsg repeats these resets of oldBuySortId, beginCountDown and firstComeIn,
        // but not the voice channel. Both exit paths therefore leave these three values at the
        // same defaults.
        NPCShop.oldBuySortId = 1;
        Singleton<CopyManager>.Instance.beginCountDown = false;
        Singleton<BikeRaceManager>.Instance.ClearData();
        Singleton<BattleRoyaleManager>.Instance.ClearData();
        Singleton<PeopleAnswerManager>.Instance.ClearData();
        Singleton<YMTalkManager>.Instance.CurChannel = YMTalkManager.TalkChannel.Mute_Channel;
        Singleton<YMTalkManager>.Instance.firstComeIn = true;
        Singleton<CollectFontManager>.Instance.BackToLoginClearData();
    }

    /// <summary>
    /// Hooks the scene signals first, then initializes the three session-wide panel logics.
    /// Uninitialize unhooks the same signals and uninitializes the same three logics.
    /// </summary>
    public override void Initialize()
    {
        this.RegisteredMsg();
        Singleton<SkillPanelLogic>.Instance.Initialize();
        Singleton<MailPanelLogic>.Instance.Initialize();
        Singleton<WingPanelLogic>.Instance.Initialize();
    }

    /// <summary>
    /// Teardown pass when leaving the game. It mirrors EnterGameCreateMsg, also uninitializes
    /// HUDManager, and ends with the same field resets as BackToLoginClearData.
    /// </summary>
    public void QuitGameDestoryMsg()
    {
        Singleton<SkillPanelLogic>.Instance.QuitGameDestoryMsg();
        Singleton<CharacterAttributePLogic>.Instance.QuitGameDestoryMsg();
        Singleton<GuardSkyCityPanelLogic>.Instance.QuitGameDestoryMsg();
        Singleton<PetRoundBattleResultLogic>.Instance.QuitGameDestoryMsg();
        Goods.BackpackInfoManager.Instance.Uninitialize();
        Singleton<EquipResolveManager>.Instance.Uninitialize();
        Singleton<HUDSys.HUDManager>.Instance.Uninitialize();
        Singleton<LookInfoRPAttribute>.Instance.Uninitialize();
        Singleton<Daily.DailyManager>.Instance.Uninitialize();
        Welfare.WelfareManager.Instance.Uninitialize();
        Singleton<SkillManager>.Instance.Uninitialize();
        Singleton<EquipRefiningManager>.Instance.Uninitialize();
        Singleton<TransformManager>.Instance.Uninitialize();
        Singleton<WeaponImproveManager>.Instance.Uninitialize();
        Singleton<PetRoundBattlePanelManager>.Instance.Uninitialize();
        Singleton<ArenaPanelManager>.Instance.Uninitialize();
        Singleton<GameSettingData>.Instance.Uninitialize();
        Singleton<SimpleNetDelay>.Instance.Uninitialize();
        Singleton<WorldMapInfoReader>.Instance.Uninitialize();
        Singleton<DailyActiveManager>.Instance.Uninitialize();
        Singleton<CrossServerArenaManager>.Instance.Uninitialize();
        Singleton<ResourceMakeManager>.Instance.Uninitialize();
        Singleton<Rune.RuneManager>.Instance.Uninitialize();
        Singleton<WingPanelLogic>.Instance.QuitGameDestoryMsg();
        Singleton<DisorderedWorldManager>.Instance.Uninitialize();
        Singleton<TeamManager>.Instance.Uninitialize();
        Singleton<FriendsManager>.Instance.Uninitialize();
        Singleton<BikeRaceManager>.Instance.Uninitialize();
        Singleton<BattleRoyaleManager>.Instance.Uninitialize();
        Singleton<LuckyWheelManager>.Instance.Uninitialize();
        Singleton<RedEnvelopeManager>.Instance.Uninitialize();
        Singleton<DateUndergroundManager>.Instance.Uninitialize();
        Singleton<MaterialCopyManager>.Instance.Uninitialize();
        Singleton<NewMarriageManager>.Instance.Uninitialize();
        Singleton<BossCreateShowManager>.Instance.Uninitialize();
        Singleton<RedPointManager>.Instance.Uninitialize();
        Singleton<CopyManager>.Instance.Uninitialize();
        Singleton<TaskManager>.Instance.Uninitialize();
        Singleton<TransferManager>.Instance.Uninitialize();
        Singleton<WeaponMaterialManager>.Instance.Uninitialize();
        Singleton<EquipRecastManager>.Instance.Uninitialize();
        Singleton<CinemaManager>.Instance.Uninitialize();
        Singleton<SpecificEvent>.Instance.Uninitialize();
        Singleton<NewTeamManager>.Instance.Uninitialize();
        Friends.RoleHeadPicManager.Instance.Uninitialize();
        Singleton<ChatManager>.Instance.Uninitialize();
        Singleton<VoiceManager>.Instance.Uninitialize();
        Singleton<KingWarWorldPanelLogic>.Instance.Uninitialize();
        Singleton<ThirtyDaysLandingManager>.Instance.UnInitialize();
        Singleton<InlayGemManager>.Instance.Uninitialize();
        Singleton<YMTalkManager>.Instance.Uninitialize();
        Singleton<BussyManager>.Instance.Uninitialize();
        Singleton<CheckOtherManager>.Instance.Uninitialize();
        Singleton<PeopleAnswerManager>.Instance.Uninitialize();
        Singleton<AchievementManager>.Instance.Uninitialize();
        Singleton<Guild.GuildManager>.Instance.Uninitialize();
        Singleton<Shop.ShopManager>.Instance.Uninitialize();
        Singleton<Fashion.FashionManager>.Instance.Uninitialize();
        Singleton<MountAndPet.MAndPManager>.Instance.Uninitialize();
        Singleton<MountAndPet.PetActivityManager>.Instance.Uninitialize();
        Singleton<TreasurehouseManager>.Instance.Uninitialize();
        Singleton<HomeManager>.Instance.Uninitialize();
        Singleton<WarningField.WarningFiledManager>.Instance.Uninitialize();
        Singleton<Closet.Model.ClosetManager>.Instance.Uninitialize();
        Singleton<MonsterHandbook.Model.MonsterHandbookMgr>.Instance.Uninitialize();
        Singleton<LifeSkillManager>.Instance.Uninitialize();
        Singleton<OperationActivity.OperationActivityManager>.Instance.Uninitialize();
        Singleton<EquipSmeltManager>.Instance.Uninitialize();
        Singleton<Guild.GuildBossManganer>.Instance.Uninitialize();
        Singleton<Furniture.FurnitureDataManager>.Instance.Uninitialize();
        Singleton<FloatingStoneManager>.Instance.Uninitialize();
        Singleton<DiscountManager>.Instance.Uninitialize();
        NPCShop.oldBuySortId = 1;
        Singleton<CopyManager>.Instance.beginCountDown = false;
        Singleton<YMTalkManager>.Instance.firstComeIn = true;
        Singleton<CollectFontManager>.Instance.Uninitialize();

    }

    /// <summary>
    /// Creates the registrar on first use. After that, every call registers its handlers again,
    /// including calls on an existing registrar that was never disposed.
    /// </summary>
    public void RegisterUINetMsg()
    {
        if (this.m_uiRegisterNetMsg == null)
        {
            this.m_uiRegisterNetMsg = new UIRegisterNetMessage();
        }
        this.m_uiRegisterNetMsg.RegisterNetMessageHandler();
    }

    /// <summary>
    /// Each handler added here has a matching removal in UnRegisteredMsg. Removal works because
    /// delegates built from the same instance method on the same object compare equal.
    /// </summary>
    private void RegisteredMsg()
    {
        Game.Sig.scene.slot_QuitToLogin += new Game.SigDef.QuitToLogin(this.ClearPreMap);
        Game.Sig.scene.slot_EnterScene += new Game.SigDef.EnterScene(this.EnterSence);
    }

    /// <summary>
    /// Per-frame driver. It passes deltaTime to the logics and managers that take a time argument,
    /// and calls the refresh or update method of the rest.
    /// </summary>
    public void Tick(float deltaTime)
    {
        Singleton<MailPanelLogic>.Instance.Tick(deltaTime);
        Singleton<GuidePanelLogic>.Instance.Tick(deltaTime);
        Singleton<CountDownPanelLogic>.Instance.Tick(deltaTime);
        Singleton<PersonalityPanelLogic>.Instance.Tick(deltaTime);
        Singleton<GuardSkyCityPanelLogic>.Instance.Tick(deltaTime);
        Singleton<DarkLandLogic>.Instance.Tick(deltaTime);
        Singleton<WingPanelLogic>.Instance.Tick(deltaTime);
        Singleton<GameSettingData>.Instance.OnUpdate(deltaTime);
        Singleton<BossCreateShowManager>.Instance.Update(deltaTime);
        Singleton<TaskManager>.Instance.Refrash();
        Singleton<GuideSys.GuideSysManager>.Instance.Refrash();
        Singleton<Daily.DailyManager>.Instance.Update();
        Singleton<CinemaManager>.Instance.Refrash();
        Singleton<WarningField.WarningFiledManager>.Instance.Refrash();
        Singleton<Closet.Model.ClosetManager>.Instance.Update();
        Singleton<MountAndPet.MAndPManager>.Instance.Update(deltaTime);
        // These two take Unity's Time.deltaTime instead of the deltaTime argument, so they always
        // get the engine frame delta.
        Singleton<RedPointManager>.Instance.Update(Time.deltaTime);
        Singleton<Furniture.FurnitureDataManager>.Instance.Update(Time.deltaTime);
    }

    /// <summary>
    /// Removing a newly built delegate for the same target and method unsubscribes the one that
    /// RegisteredMsg added.
    /// </summary>
    private void UnRegisteredMsg()
    {
        Game.Sig.scene.slot_QuitToLogin -= new Game.SigDef.QuitToLogin(this.ClearPreMap);
        Game.Sig.scene.slot_EnterScene -= new Game.SigDef.EnterScene(this.EnterSence);
    }

    /// <summary>
    /// Unhooks the scene signals before teardown, so no enter-scene or quit handler fires on partly
    /// released logic. It then runs the world-map teleport check and uninitializes the logics set
    /// up in Initialize.
    /// </summary>
    public override void Uninitialize()
    {
        this.UnRegisteredMsg();
        WorldMap.AutoCheckTeleportRequesting();
        Singleton<MailPanelLogic>.Instance.Uninitialize();
        Singleton<SkillPanelLogic>.Instance.Uninitialize();
        Singleton<WingPanelLogic>.Instance.Uninitialize();
    }
}
