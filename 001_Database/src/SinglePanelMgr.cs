/*
 * Gives game code one place to reach its UI panels by forwarding almost every call to
 * Game.GlobalUI.sharedInstance, using either Get<T> or TryGet<T>. The shown code null-checks
 * TryGet results before using them, and treats Get results as usable except in a few null-checked
 * spots. Several accessors also destroy the panel's BoxCollider before returning it. A few members
 * do more than look up a panel: the resource-exchange accessor may send a network request and
 * reopen the shop panel, the mail accessors set up MailPanelLogic, and the message and marquee
 * calls pass their arguments straight on. The class holds no state of its own, and all of it is
 * reached through the Singleton instance.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using Common;

/// <summary>
/// 单面板管理器
/// </summary>

public class SinglePanelMgr : Singleton<SinglePanelMgr>
{
    #region Private - 私有成员
    #region Private Methods - 私有函数
    /// <summary>
    /// 销毁面板上的碰撞盒, 让下层的面板可以接受点击
    /// </summary>
    private T DestoryBoxCollider<T>() where T : UIScene
    {
        // Uses Get rather than TryGet, so the GetComponent call below assumes a non-null panel.
        // Among the shown members, only the NewBadgeItemPanel getter calls this helper; other
        // accessors repeat the same steps inline.
        T go = Game.GlobalUI.sharedInstance.Get<T>();
        if (go.GetComponent<BoxCollider>() != null)
        {
            // Unity's Object.Destroy defers removal until the end of the current frame. For the
            // rest of the frame the collider can still be found, and a second call in that frame
            // passes it to Destroy again.
            Object.Destroy(go.GetComponent<BoxCollider>());
        }
        return go;
    }
    #endregion
    #endregion
    #region Public - 公有成员
    #region Public Static Methods - 公有静态函数
    /// <summary>
    /// Is static, so it can be called without the singleton. Because it uses TryGet, nothing is
    /// closed when no instance of T is found, and the close itself goes through
    /// UIManager.CloseScene rather than through GlobalUI.
    /// </summary>
    public static void ClosePanel<T>() where T : UIScene
    {
        T go = Game.GlobalUI.sharedInstance.TryGet<T>();
        if (go != null)
        {
            Common.UIManager.Instance.CloseScene(go);
        }
    }
    #endregion

    #region Public Methods - 公有函数
    #region BadgeObjectPanel - 飘字提示
    public BadgeObjectPanel BadgeObjectPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<BadgeObjectPanel>();
        }
    }
    #endregion
    #region NewAchievementPanel - 天赋成就面板
    /// <summary>
    /// Returns TryGet's result unchanged, so callers can test for null. Unlike the
    /// NewAchievementPanel property, it leaves the BoxCollider in place.
    /// </summary>
    public NewAchievementPanel GetNewAchievementPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NewAchievementPanel>();
    }

    /// <summary>
    /// The same lookup as GetNewAchievementPanel but through Get, and it strips the collider each
    /// time it is read.
    /// </summary>
    public NewAchievementPanel NewAchievementPanel
    {
        get
        {
            NewAchievementPanel go = Game.GlobalUI.sharedInstance.Get<NewAchievementPanel>();
            if (go.GetComponent<BoxCollider>() != null)
            {
                Object.Destroy(go.GetComponent<BoxCollider>());
            }
            return go;
        }
    }
    #endregion
    #region NewBadgeItemPanel - 新徽章tips面板
    public NewBadgeItemPanel NewBadgeItemPanel
    {
        get
        {
            return DestoryBoxCollider<NewBadgeItemPanel>();
        }
    }
    #endregion NewBadgeItemPanel - 新徽章tips面板
    #region AchievementPanel - 天赋面板
    public AchievementPanel AchievementPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<AchievementPanel>();
        }
    }

    public AchievementPanel GetAchievementPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<AchievementPanel>();
    }

    #endregion AchievementPanel - 天赋面板

    #region TreasurePanel - 宝藏面板
    public Treasure.TreasurePanel TreasurePanel
    {
        get
        {

            return Game.GlobalUI.sharedInstance.Get<Treasure.TreasurePanel>();
        }
    }
    #endregion TreasurePanel - 宝藏面板
    #region NewSystemGuide - 新手引导面板
    /// <summary>
    /// Unlike TryGetNewSystemGuidePanel below, it does not null-check before calling GetComponent.
    /// </summary>
    public Guide.NewSystemGuidePanel GetNewSystemGuidePanel()
    {
        Guide.NewSystemGuidePanel go = Game.GlobalUI.sharedInstance.Get<Guide.NewSystemGuidePanel>();
        if (go.GetComponent<BoxCollider>() != null)
        {
            Object.Destroy(go.GetComponent<BoxCollider>());
        }
        return go;
    }

    /// <summary>
    /// Checks for null first, because TryGet can return null here; a missing panel is returned as
    /// null without touching any collider.
    /// </summary>
    public Guide.NewSystemGuidePanel TryGetNewSystemGuidePanel()
    {
        Guide.NewSystemGuidePanel go = Game.GlobalUI.sharedInstance.TryGet<Guide.NewSystemGuidePanel>();
        if (go != null && go.GetComponent<BoxCollider>() != null)
        {
            Object.Destroy(go.GetComponent<BoxCollider>());
        }
        return go;
    }
    #endregion  NewSystemGuide - 新手引导面板

    /// <summary>
    /// An alias for Singleton&lt;SinglePanelMgr&gt;.Instance, so sharedInstance and Instance are
    /// the same object.
    /// </summary>
    public static SinglePanelMgr sharedInstance
    {
        get
        {
            return Singleton<SinglePanelMgr>.Instance;
        }
    }

    #region mainPanel - 主面板

    /// <summary>
    /// Reached through a property, while TryGetMainPanel below gives the null-tolerant TryGet form.
    /// </summary>
    public MainPanel mainPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<MainPanel>();
        }
    }

    public MainPanel TryGetMainPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<MainPanel>();
    }

    #endregion

    #region NewNpcDiaPanel - 新npcDialoguePanel面板

    /// <summary>
    /// Despite the Get prefix, this uses TryGet and may return null. The NewNpcDiaPanel property is
    /// the Get form and also strips the collider.
    /// </summary>
    public NewNpcDialoguePanel GetNewNpcDialoguePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NewNpcDialoguePanel>();
    }

    public NewNpcDialoguePanel NewNpcDiaPanel
    {
        get
        {
            NewNpcDialoguePanel go = Game.GlobalUI.sharedInstance.Get<NewNpcDialoguePanel>();
            if (go.GetComponent<BoxCollider>() != null)
            {
                Object.Destroy(go.GetComponent<BoxCollider>());
            }
            return go;
        }
    }

    #endregion NewNpcDiaPanel - 新npcDialoguePanel面板

    #region MessagePanel - 消息面板

    /// <summary>
    /// 设置
    /// </summary>
    /// <param name="msgType">消息类型</param>
    /// <param name="str">文本内容</param>
    /// <param name="btnOne">第一个按钮</param>
    /// <param name="btnTwo">第二个按钮</param>
    /// <param name="title">标题</param>
    /// <param name="depth">UI深度</param> 
    /// <param name="setPriority">设置优先级</param>
    public void MessagePanel(MsgType msgType, string str, ButtonInformation btnOne = null,
                             ButtonInformation btnTwo = null, int depth = 0,
                              MsgPriority setPriority = MsgPriority.Low, bool isNeedClose = true,
                                bool isMask = true)
    {
        // 设置
        Singleton<MessageBoxManager>.Instance.SetParameters(msgType, str, btnOne, btnTwo, depth,
                                                             setPriority, isNeedClose, isMask);
    }

    #endregion MessagePanel - 消息面板

    #region SelectBtnPanel - 选择按钮面板

    public SelectBtnPanel TryGetSelectBtnPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<SelectBtnPanel>();
    }

    public SelectBtnPanel GetSelectBtnPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<SelectBtnPanel>();
    }

    #endregion SelectBtnPanel - 选择按钮面板

    #region NPCShopPanel - NPC商店面板

    public NPCShopPanel NPCShopPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<NPCShopPanel>();
        }
    }

    #endregion NPCShopPanel - NPC商店面板

    #region ResExchangePanel - 资源兑换面板

    /// <summary>
    /// Builds its result in three steps: ask for exchange data if none is cached, then clear or
    /// open the shop panel, then set the exchange child's type and refresh it. For example, if the
    /// cache is empty, a request is sent and UpdateAll is skipped. If the cache holds entries and
    /// an open shop shows a different type, that exchange child is cleared, retyped and updated.
    /// </summary>
    public ResExchangePanel GetResExchangePanel(ResExchangeType type, ResExchangeNormalChildType childType = ResExchangeNormalChildType.None)
    {
        bool needUpdate = false;

        // An empty cached list is the only trigger for the request, so a cache that is already
        // filled is never requested again from here.
        if (Singleton<EquipResolveManager>.Instance.GetExchangeResource.Count == 0)
        {
            Network.Messages.U2GS_RequestExchangeResource msg = new Network.Messages.U2GS_RequestExchangeResource();
            Network.Networker.Instance.SendMessage(msg);
            // Records that fresh data was just requested, so the refresh below does not run
            // against the empty list.
            needUpdate = true;
        }

        NewShopPanel shopPanel = Common.UIManager.Instance.FindUISceneByType<NewShopPanel>();
        // Clears only when the open shop's exchange child is showing a different ResExchangeType.
        // Reopening with the same type keeps what it already shows.
        if ((shopPanel != null) && (shopPanel.m_ResExchange != null) && (shopPanel.m_ResExchange.GetPanelType() != type))
        {
            shopPanel.m_ResExchange.ClearAll();
        }

        if (shopPanel == null)
        {
            // Reached only when no NewShopPanel is open, and it opens one on its resource-exchange
            // tab. Because this runs after the clear step, a newly opened panel is never cleared.
            shopPanel = NewShopPanel.Open(NewShopPanel.ShopPanelType.ResExchangePanel);
        }

        if (shopPanel != null)
        {
            shopPanel.m_ResExchange.SetPanelType(type);
            shopPanel.m_ResExchange.SetResExchangeNormalChildType(childType);
            // The type and child type are set either way. The display refresh runs only when the
            // cache already held data before this call.
            if (!needUpdate)
            {
                if (shopPanel.m_ResExchange)
                {
                    shopPanel.m_ResExchange.UpdateAll();
                }
            }
        }
        return shopPanel.m_ResExchange;
    }

    /// <summary>
    /// Only finds an exchange child that already exists. It never opens a panel or sends a request,
    /// and returns null unless the open shop's child matches the requested type.
    /// </summary>
    public ResExchangePanel TryGetResExchangePanel(ResExchangeType type)
    {
        NewShopPanel shopPanel = Common.UIManager.Instance.FindUISceneByType<NewShopPanel>();
        if (shopPanel == null)
        {
            return null;
        }
        ResExchangePanel resExchangePanel = shopPanel.m_ResExchange;
        if (resExchangePanel == null || resExchangePanel.GetPanelType() != type)
        {
            return null;
        }
        return resExchangePanel;
    }


    #endregion ResExchangePanel - 资源兑换面板

    #region ResolvePanel - 分解面板
    public ResolvePanel ResolvePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ResolvePanel>();
        }
    }

    /// <summary>
    /// The Get/TryGet naming is reversed here compared with the ResolvePanel property: this method
    /// uses TryGet.
    /// </summary>
    public ResolvePanel GetResolvePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<ResolvePanel>();
    }
    #endregion ResolvePanel - 分解面板

    #region ProgressBarPanel - 进度条面板

    public ProgressBarPanel ProgressBarPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ProgressBarPanel>();
        }
    }

    public ProgressBarPanel TryGetProgressBarPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<ProgressBarPanel>();
    }
    #endregion ProgressBarPanel - 进度条面板

    #region WelfarePanel - 福利面板
    public Welfare.WelfarePanel WelfarePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<Welfare.WelfarePanel>();
        }
    }

    /// <summary>
    /// Returns null when no WelfarePanel is found, and the WelfarePanel property is the Get form.
    /// </summary>
    public Welfare.WelfarePanel TryWelfarePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<Welfare.WelfarePanel>();
    }
    #endregion WelfarePanel - 福利面板

    #region MailPanel - 邮件面板
    public MailPanel TryGetMailPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<MailPanel>();
    }


    /// <summary>
    /// Gets the panel first and then resets MailPanelLogic to its default view. Callers that want
    /// the write view should use OpenWriteMailPanel, which starts MailPanelLogic from the write
    /// state instead.
    /// </summary>
    public MailPanel GetMailPanel()
    {
        MailPanel panel = Game.GlobalUI.sharedInstance.Get<MailPanel>();       
        Singleton<MailPanelLogic>.Instance.InitDefault();
        return panel;
    }

    //用于固定装备兑换界面查看邮件时，关闭时需要再打开固定装备兑换界面
    public FixedEquipExchangePanel TryGetFixedEquipExchangePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<FixedEquipExchangePanel>();
    }

    public FixedEquipExchangePanel GetFixedEquipExchangePanel()
    {
        return Game.GlobalUI.sharedInstance.Get<FixedEquipExchangePanel>();
    }

    /// <summary>
    /// 使用写邮件系统
    /// </summary>
    /// <param name="senderName"></param>
    /// <returns></returns>
    public MailPanel OpenWriteMailPanel(string senderName)
    {
        //以前会有两个面板 现在只有一个面板
        //邮件系统
        MailPanel panel = Game.GlobalUI.sharedInstance.Get<MailPanel>();

        //逻辑模块跳转写邮件面板
        Singleton<MailPanelLogic>.Instance.InitFromWrite(senderName);

        // The mail panel and the write view are one panel here; only the logic singleton's start
        // call separates it from GetMailPanel.
        return panel;
    }

    /// <summary>
    /// Returns the panel without calling either MailPanelLogic start method, so the logic keeps
    /// whatever state it was left in.
    /// </summary>
    public MailPanel mailPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<MailPanel>();
        }
    }

    #endregion MailPanel - 邮件面板

    #region WingPanel - 翅膀

    public WingPanel TryGetWingPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<WingPanel>();
    }

    public WingPanel GetWingPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<WingPanel>();
    }

    #endregion WingPanel - 翅膀

    #region DarkLandSideTipPanel - 怪物入侵邪恶之地通知
    /// <summary>
    /// Null-checks the Get result, unlike most Get accessors here, and reads the collider only once
    /// before destroying it.
    /// </summary>
    public DarkLandSideTipPanel GetDarkLandSideTipPanel()
    {
        DarkLandSideTipPanel panel = Game.GlobalUI.sharedInstance.Get<DarkLandSideTipPanel>();
        if (panel != null)
        {
            BoxCollider col = panel.GetComponent<BoxCollider>();
            if (col != null)
            {
                Object.Destroy(col);
            }
        }
        return panel;
    }

    /// <summary>
    /// The same collider removal as GetDarkLandSideTipPanel, but a missing panel is passed back as
    /// null.
    /// </summary>
    public DarkLandSideTipPanel TryGetDarkLandSideTipPanel()
    {
        DarkLandSideTipPanel panel = Game.GlobalUI.sharedInstance.TryGet<DarkLandSideTipPanel>();
        if (panel != null)
        {
            BoxCollider col = panel.GetComponent<BoxCollider>();
            if (col != null)
            {
                Object.Destroy(col);
            }
        }
        return panel;
    }

    #endregion DarkLandSideTipPanel - 怪物入侵邪恶之地通知

    #region countDownPanel - 倒计时面板
    /// <summary>
    /// Null-checks before touching the collider. TryGetCountDownPanel further down does the same
    /// for the TryGet form.
    /// </summary>
    public CountDownPanel countDownPanel
    {
        get
        {
            CountDownPanel go = Game.GlobalUI.sharedInstance.Get<CountDownPanel>();
            if (go != null && go.GetComponent<BoxCollider>() != null)
            {
                Object.Destroy(go.GetComponent<BoxCollider>());
            }

            return go;
        }
    }
    #endregion countDownPanel - 倒计时面板

    #region describeTips - 描述提示面板
    public DescribeTips GetDescribeTips()
    {
        DescribeTips go = Game.GlobalUI.sharedInstance.Get<DescribeTips>();
        // The transform shares its GameObject with the panel, so going through transform finds the
        // same BoxCollider that a direct GetComponent would.
        if (go != null && go.transform.GetComponent<BoxCollider>() != null)
        {
            Object.Destroy(go.transform.GetComponent<BoxCollider>());
        }

        return go;
    }

    public DescribeTips TryGetDescribeTips()
    {
        DescribeTips go = Game.GlobalUI.sharedInstance.TryGet<DescribeTips>();
        if (go != null && go.transform.GetComponent<BoxCollider>() != null)
        {
            Object.Destroy(go.transform.GetComponent<BoxCollider>());
        }
        return go;
    }
    #endregion describeTips - 描述提示面板

    #region countDownPanel - 倒计时面板
    public CountDownPanel TryGetCountDownPanel()
    {
        CountDownPanel go = Game.GlobalUI.sharedInstance.TryGet<CountDownPanel>();
        if (go != null && go.GetComponent<BoxCollider>() != null)
        {
            Object.Destroy(go.GetComponent<BoxCollider>());
        }
        return go;
    }
    #endregion countDownPanel - 倒计时面板

    #region guardSkyCityPanel - 守卫星城
    /// <summary>
    /// Strips the collider on every read, in the same way as TryGetGuardSkyCityPanel below.
    /// </summary>
    public GuardSkyCityPanel guardSkyCityPanel
    {
        get
        {
            GuardSkyCityPanel go = Game.GlobalUI.sharedInstance.Get<GuardSkyCityPanel>();
            if (go != null && go.GetComponent<BoxCollider>() != null)
            {
                Object.Destroy(go.GetComponent<BoxCollider>());
            }

            return go;
        }
    }

    public GuardSkyCityPanel TryGetGuardSkyCityPanel()
    {
        GuardSkyCityPanel go = Game.GlobalUI.sharedInstance.TryGet<GuardSkyCityPanel>();
        if (go != null && go.GetComponent<BoxCollider>() != null)
        {
            Object.Destroy(go.GetComponent<BoxCollider>());
        }
        return go;
    }
    #endregion guardSkyCityPanel - 守卫星城

    #region luckyIconPanel 

    /// <summary>
    /// This property and GetLuckyIconPanel run the same Get lookup. Only TryGetLuckyIconPanel can
    /// report an absent panel as null.
    /// </summary>
    public LuckyCoinPanel luckyIconPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<LuckyCoinPanel>();
        }
    }

    public LuckyCoinPanel GetLuckyIconPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<LuckyCoinPanel>();
    }

    public LuckyCoinPanel TryGetLuckyIconPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<LuckyCoinPanel>();
    }

    #endregion luckyIconPanel 

    #region personalityPanel 性格3.0
    public PersonalityPanel personalityPanel
    {
        get
        {

            return Game.GlobalUI.sharedInstance.Get<PersonalityPanel>();
        }
    }

    public PersonalityPanel GetPersonalityPanel()
    {

        return Game.GlobalUI.sharedInstance.Get<PersonalityPanel>();
    }

    /// <summary>
    /// These PetRoundBattleResultPanel accessors sit in the personality region but look up a
    /// different panel type.
    /// </summary>
    public PetRoundBattleResultPanel TryGetPetRoundBattleResultPanel()
    {

        return Game.GlobalUI.sharedInstance.TryGet<PetRoundBattleResultPanel>();
    }

    public PetRoundBattleResultPanel GetPetRoundBattleResultPanel()
    {

        return Game.GlobalUI.sharedInstance.Get<PetRoundBattleResultPanel>();
    }

    public PersonalityPanel TryGetPersonalityPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<PersonalityPanel>();
    }

    #endregion personalityPanel 性格3.0

    #region MainMenuPanel - 主菜单面板
    public MainMenuPanel MainMenuPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<MainMenuPanel>();
        }
    }
    #endregion MainMenuPanel - 主菜单面板

    #region WorldMapPanel - 世界地图面板
    public WorldMap worldMapPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<WorldMap>();
        }
    }
    #endregion WorldMapPanel - 世界地图面板

    #region LoadingPanel - 加载界面
    public LoadingPanel loadingPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<LoadingPanel>();
        }
    }
    #endregion LoadingPanel - 加载界面

    #region LogoTexAnimation - 加载界面LOGO动画界面
    public LogoTexAnimation LogoTexAnimationPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<LogoTexAnimation>();
        }
    }
    #endregion LogoTexAnimation - 加载界面LOGO动画界面

    #region GameSetting - 游戏设置界面
    public GameSetting gameSettingPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<GameSetting>();
        }
    }
    #endregion GameSetting - 游戏设置界面



    #region ImprovePanel - 提升界面 0是升级 1是星级 2是阶数 3是洗练
    /// <summary>
    /// Passes type straight to OpenByType without checking its range, and returns the panel after
    /// it has been switched.
    /// </summary>
    public ImprovePanel ImprovePanel(int type = 0)
    {
        ImprovePanel panel = Game.GlobalUI.sharedInstance.Get<ImprovePanel>();
        panel.OpenByType(type);
        return panel;
    }
    #endregion ImprovePanel - 提升界面
    #region MarqueePanel - 跑马灯消息界面
    /// <summary>
    /// Passes text, repeat count, head insertion and speed straight to the marquee panel. With the
    /// defaults, the text shows once, is appended rather than put at the head, and moves at speed
    /// 100.
    /// </summary>
    public void MarqueeShow(string str, int times = 1, bool addInHead = false, float speed = 100)
    {
        Game.GlobalUI.sharedInstance.Get<MarqueePanel>().SetInfo(str, times, addInHead, speed);
    }
    #endregion MarqueePanel - 跑马灯消息界面

    #region TeamPanel - 队伍界面
    public TeamPanel TeamPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<TeamPanel>();
        }
    }
    #endregion TeamPanel - 队伍界面

    #region CameraSettingPanel - 摄像机设置界面
    public CameraSetting CameraSettingPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<CameraSetting>();
        }
    }
    #endregion CameraSettingPanel - 摄像机设置界面

    #region NPCShowOnePanel - NPC展示面板一
    public NpcShowOnePanel NPCShowOnePanel
    {
        get
        {
            NpcShowOnePanel go = Game.GlobalUI.sharedInstance.Get<NpcShowOnePanel>();
            if (go.GetComponent<BoxCollider>() != null)
            {
                Object.Destroy(go.GetComponent<BoxCollider>());
            }
            return go;
        }
    }
    /// <summary>
    /// Both GetShow methods use TryGet and keep the collider, while the NPCShowOnePanel and
    /// NPCShowTwoPanel properties use Get and strip it.
    /// </summary>
    public NpcShowOnePanel GetShowOnePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NpcShowOnePanel>();
    }

    public NpcShowTwoPanel GetShowTwoPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NpcShowTwoPanel>();
    }
    #endregion NPCShowOnePanel - NPC展示面板一

    #region NPCShowTwoPanel - NPC展示面板二
    public NpcShowTwoPanel NPCShowTwoPanel
    {
        get
        {
            NpcShowTwoPanel go = Game.GlobalUI.sharedInstance.Get<NpcShowTwoPanel>();
            if (go.GetComponent<BoxCollider>() != null)
            {
                Object.Destroy(go.GetComponent<BoxCollider>());
            }
            return go;
        }
    }
    #endregion NPCShowTwoPanel - NPC展示面板二

    #region updatingPanel - 更新面板
    public UpdatingPanel updatingPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<UpdatingPanel>();
        }
    }
    #endregion updatingPanel - 更新面板
    #region autoUseItemPanel - 自动使用物品面板
    public AutoUseItemPanel autoUseItemPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<AutoUseItemPanel>();
        }
    }
    #endregion autoUseItemPanel - 自动使用物品面板
    #region MissHintEffect - 扫荡界面miss提示
    /// <summary>
    /// Allows at most one MissHintEffect under trs's grandparent, and returns null when one is
    /// already there so callers can tell nothing was created. Requires trs to have both a parent
    /// and a grandparent.
    /// </summary>
    public MissHintEffect SetMissHintEffect(Transform trs)
    {
        if (trs.parent.parent.GetComponentInChildren<MissHintEffect>() != null)
        {
            return null;
        }

        // Loads the prefab synchronously and instantiates it, then adds the MissHintEffect
        // component at runtime. The instance is anchored to trs.parent, while the duplicate check
        // above searches one level higher.
        MissHintEffect missHintEffect = (Object.Instantiate(Res.ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/UIToos/MissHintEffect",null)) as GameObject).AddComponent<MissHintEffect>();
        if (missHintEffect != null)
        {
            missHintEffect.SetPosition(trs.parent);
        }
        return missHintEffect;
    }
    #endregion MissHintEffect - 扫荡界面miss提示
    #region materialSelectionPanel - 指定材料选择面板
    public ManualSelectionPanel manualSelectionPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ManualSelectionPanel>();
        }
    }
    #endregion materialSelectionPanel - 指定材料选择面板
    #region noticePanel - 滚动公告
    public NoticePanel noticePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<NoticePanel>();
        }
    }
    #endregion noticePanel - 滚动公告
    #region loginPanel - 登录
    public LoginPanel loginPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<LoginPanel>();
        }
    }
    #endregion loginPanel - 登录

    #region activationCodeInputPanel - 兑换码
    public ActivationCodeInputPanel activationCodeInputPanel
    {
        get
        {
            // The panel is returned only when this server-setting lookup gives true. Otherwise a
            // system prompt is shown through MessagePanel and null is returned, so callers must
            // null-check.
            if (GameSettingData.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)TableCommon.EGameSetting.ForbidExchangeCode))
            {
                return Game.GlobalUI.sharedInstance.Get<ActivationCodeInputPanel>();
            }
            else
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.common_notyet_developed));
                return null;
            }
        }
    }
    #endregion activationCodeInputPanel - 兑换码
    #region battleRankPanel - 排行面板
    public Daily.BattleRankPanel battleRankPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<Daily.BattleRankPanel>();
        }
    }
    #endregion battleRankPanel - 排行面板
    #region BattlePanel - 战玩法面板
    public Daily.BattlePanel battlePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<Daily.BattlePanel>();
        }
    }
    #endregion BattlePanel - 战玩法面板
    #region helpPanel - 帮助面板
    public HelpPanel helpPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<HelpPanel>();
        }
    }
    #endregion helpPanel - 帮助面板
    #region equipSelectpanel - 装备选择面板

    /// <summary>
    /// Despite the get prefix, this uses TryGet, so it reports an absent selection panel as null
    /// rather than obtaining one.
    /// </summary>
    public EquipSelectPanel getEquipSelectpanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.TryGet<EquipSelectPanel>();
        }
    }
    /// <summary>
    /// 设置回调
    /// </summary>
    /// <param name="func"></param>
    /// <param name="type"></param>
    public void EquipSelectpanel(EquipInfoDel func, SelectType type, System.Collections.Generic.List<Goods.EquipInfo> equips = null)
    {
        // Gets the panel and hands it the callback, the selection type and the optional equipment
        // list, which is null unless the caller passes one.
        Game.GlobalUI.sharedInstance.Get<EquipSelectPanel>().SetCallBack(func, type, equips);
    }
    #endregion equipSelectpanel - 装备选择面板
    #region arenaChallengingPanel - 竞技挑战

    public ArenaChallengingPanel getArenaChallengingPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ArenaChallengingPanel>();
        }
    }
    #endregion arenaChallengingPanel - 竞技挑战
    #region EscortPanel - 运护送面板
    /// <summary>
    /// These are properties even though the names read like methods, so callers read them without
    /// parentheses. The same holds for the Plunder, SlaveDraw and ForServants pairs below.
    /// </summary>
    public EscortPanel TryGetEscortPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.TryGet<EscortPanel>();
        }
    }
    public EscortPanel GetEscortPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<EscortPanel>();
        }
    }
    #endregion EscortPanel - 运护送面板
    #region PlunderPanel - 掠夺面板
    public PlunderPanel TryGetPlunderPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.TryGet<PlunderPanel>();
        }
    }
    public PlunderPanel GetPlunderPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<PlunderPanel>();
        }
    }
    #endregion PlunderPanel - 掠夺面板
    #region SlaveDrawPanel - 神将抽将面板
    public SlaveDrawPanel TryGetSlaveDrawPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.TryGet<SlaveDrawPanel>();
        }
    }
    public SlaveDrawPanel GetSlaveDrawPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<SlaveDrawPanel>();
        }
    }
    #endregion SlaveDrawPanel - 神将抽将面板
    #region ForServantsPanel - 占将界面
    public ForServantsPanel TryGetForServantsPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.TryGet<ForServantsPanel>();
        }
    }
    public ForServantsPanel GetForServantsPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ForServantsPanel>();
        }
    }
    #endregion ForServantsPanel - 占将界面
    #region PetRoundBattlePanel - 妖精相关
    public PetRoundBattlePanel getPetRoundBattlePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<PetRoundBattlePanel>();
        }
    }
    #endregion PetRoundBattlePanel - 妖精相关

    #region ReconnectTipsPanel
    public ReconnectTipsPanel getReconnectTipsPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ReconnectTipsPanel>();
        }
    }
    #endregion ReconnectTipsPanel 
    #region roleLookInfo - 非本玩家自己查看的角色信息
    /// <summary>
    /// Skips SetRoleInfo when Get returns null, so the call does nothing rather than failing when
    /// no RoleLookInfo panel is available.
    /// </summary>
    public void RoleLookInfo(GameObject obj, PelnoTra.RemotePlayer player)
    {
        RoleLookInfo go = Game.GlobalUI.sharedInstance.Get<RoleLookInfo>();
        if (go != null)
        {
            go.SetRoleInfo(obj, player);
        }
    }
    #endregion roleLookInfo - 非本玩家自己查看的角色信息
    #endregion Public Methods - 公有函数
    #endregion Public - 公有成员
}
