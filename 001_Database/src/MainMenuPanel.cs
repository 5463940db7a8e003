using System;
using System.Collections.Generic;
using Common;
using Database;
using PlayerInfo_Panel;
using UnityEngine;

/// <summary>
/// The function menu beside the main panel: one button per main-menu row of the Main kind, shown
/// only while the function is open. The static part answers for every screen whether a function
/// is open (its mainMenu row's condition and the server's switch) and jumps to a function's panel.
/// </summary>
public class MainMenuPanel : UIScene
{
    #region Open conditions
    /// <summary>
    /// Condition kinds of the mainMenu type column (and of the welfare table's openconditions):
    /// 1 needs the player's level to reach the parameter, 3 needs the task the parameter names
    /// to be completed. Any other kind has no condition.
    /// </summary>
    private const int OpenByLevel = 1;
    private const int OpenByTask = 3;

    /// <summary>
    /// Functions the server switched off or on, by menu id; a function the server never named is on.
    /// </summary>
    private static Dictionary<int, bool> s_serverPanelActive = new Dictionary<int, bool>();

    public static void SetServerPanelActive(TMenuType type, bool active)
    {
        s_serverPanelActive[(int)type] = active;
    }

    public static bool GetServerPanelActive(int id)
    {
        bool active;
        return !s_serverPanelActive.TryGetValue(id, out active) || active;
    }

    /// <summary>
    /// Open when the server has not switched it off, it is not shielded while in a cross server,
    /// and its row's condition is met. A function with no mainMenu row has no condition.
    /// </summary>
    public static bool IsMenuActive(TMenuType type)
    {
        if (!GetServerPanelActive((int)type))
        {
            return false;
        }
        CfgmainMenu cfg = CfgmainMenu.Get((int)type);
        if (cfg == null)
        {
            return true;
        }
        if (cfg.Cross_Shielding != 0 && PanelTool.IsInCross(false))
        {
            return false;
        }
        return IsMenuActive(cfg.type, cfg.Parameters);
    }

    public static bool IsMenuActive(int openconditions, int parameter)
    {
        switch (openconditions)
        {
            case OpenByLevel:
                {
                    PelnoTra.LocalPlayer localPlayer = Common.CommonHelper.EntityHelps.GetLP();
                    return localPlayer != null && localPlayer.GetProp_Level() >= parameter;
                }
            case OpenByTask:
                return Singleton<TaskManager>.Instance.IsTaskCompleted(parameter);
            default:
                return true;
        }
    }

    /// <summary>
    /// Whether a jump (a menu id and its sub page, as the config tables give them) can be taken:
    /// the sub page opens with its menu.
    /// </summary>
    public static bool IsActiveMenuActive(int menuId, int sonType)
    {
        return IsMenuActive((TMenuType)menuId);
    }

    /// <summary>
    /// The panel a function opens, from its mainMenu row's PanelType (the panel's class name);
    /// None when the row names no known panel.
    /// </summary>
    public static UIPanelName GetPanelNameByType(TMenuType type)
    {
        CfgmainMenu cfg = CfgmainMenu.Get((int)type);
        if (cfg == null || string.IsNullOrEmpty(cfg.PanelType) || !Enum.IsDefined(typeof(UIPanelName), cfg.PanelType))
        {
            return UIPanelName.None;
        }
        return (UIPanelName)Enum.Parse(typeof(UIPanelName), cfg.PanelType);
    }
    #endregion

    #region Jump
    /// <summary>
    /// Opens the panel of a function; sonType picks its page where the panel has pages.
    /// </summary>
    public static void MainMenuFunc(TMenuType type, int sonType = 0)
    {
        switch (type)
        {
            case TMenuType.RoleInfo:
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Attribute);
                break;
            case TMenuType.Bag:
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Package);
                break;
            case TMenuType.Skill:
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Skill);
                break;
            case TMenuType.EquipRefining:
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.Refining);
                break;
            case TMenuType.EquipUpStar:
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.UpStar);
                break;
            case TMenuType.EquipInlayGem:
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.InlayGem);
                break;
            case TMenuType.EquipReplace:
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.Recast);
                break;
            case TMenuType.EquipSmelt:
                PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.Smelt);
                break;
            case TMenuType.Friend:
                NewFriendsPanel.Open();
                break;
            case TMenuType.Mail:
                NewFriendsPanel.Open().OpenPanel(NewFriendsPanel.PanelType.Email);
                break;
            case TMenuType.Mission:
                TaskManager.GetInstance().OpenTaskPanel(sonType == 0 ? 1 : sonType);
                break;
            case TMenuType.Mount:
                MountAndPet.MAndPPanel.Open();
                break;
            case TMenuType.PetPackage:
                MountAndPet.RidePetPanel.Open();
                break;
            case TMenuType.PetPVE:
                MountAndPet.PetActivityPanel.Open(sonType == 1);
                break;
            case TMenuType.PetTerritoryExploit:
            case TMenuType.PetTerritoryRob:
                MountAndPet.PetTerritoryPanel.Open(sonType);
                break;
            case TMenuType.Team:
                // With no team, the team hall (as the team list's button and the daily panel open it).
                if (Singleton<NewTeamManager>.Instance.myTeamInfo == null)
                    NewTeamHallPanel.Open(0);
                else
                    NewTeamPanel.Open();
                break;
            case TMenuType.Bussy:
                Bussiness.BussyPanel.Open();
                break;
            case TMenuType.Resolve:
                Singleton<SinglePanelMgr>.Instance.GetResolvePanel();
                break;
            case TMenuType.Guild:
                // With no guild the guilds to apply to are listed (GuildManager opens them with the list).
                if (Singleton<Guild.GuildManager>.Instance.guildID == 0)
                {
                    Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_GuildList { m_requestPageNumber = 1u });
                }
                else
                {
                    Guild.MyGuildPanel.Open();
                }
                break;
            case TMenuType.Setting:
                Game.GlobalUI.sharedInstance.Get<GameSetting>();
                break;
            case TMenuType.Quit:
                QuitToStartGame(null);
                break;
            case TMenuType.TransformP:
                TransformPanel.Open();
                break;
            case TMenuType.Help:
                Game.GlobalUI.sharedInstance.Get<HelpPanel>();
                break;
            case TMenuType.Copy:
                CopyPanel.Open(sonType);
                break;
            case TMenuType.Notice:
                NoticePanel.OpenPanel(0);
                break;
            case TMenuType.Daily:
                NewDailyPanel.OpenByConfId(sonType);
                break;
            case TMenuType.Rank:
                RankPanel.Open();
                break;
            case TMenuType.Shop:
                NewShopPanel.Open(NewShopPanel.ShopPanelType.ShopPanel);
                break;
            case TMenuType.SecretShop:
                NewShopPanel.Open(NewShopPanel.ShopPanelType.SecretShop);
                break;
            case TMenuType.ResExchange:
                NewShopPanel.Open(NewShopPanel.ShopPanelType.ResExchangePanel);
                break;
            case TMenuType.Welfare:
                Welfare.NewWelfarePanel.Open((Welfare.WelfareType)sonType);
                break;
            case TMenuType.Achievement:
                AchievementPanel.Open();
                break;
            case TMenuType.RechargeActivity:
                RechargeActivityPanel.Open();
                break;
            case TMenuType.RechargeReturn:
                RechargeReturnPanel.Open();
                break;
            case TMenuType.WeaponImprove:
                Game.GlobalUI.sharedInstance.Get<WeaponImprovePanel>();
                break;
            case TMenuType.ImproveForcePanel:
                ImproveFoece.ImproveForcePanel.Open((ImproveFoece.ImproveForcePanel.PageType)sonType);
                break;
            case TMenuType.FixedEquipExchange:
                Singleton<SinglePanelMgr>.Instance.GetFixedEquipExchangePanel();
                break;
            case TMenuType.Wing:
                Singleton<SinglePanelMgr>.Instance.GetWingPanel();
                break;
            case TMenuType.ResourceMake:
                ResourceMakePanel.Open();
                break;
            case TMenuType.ResourceMake_Equip:
                ResourceMakePanel.Open(ResourceMakePanel.ResourcePage.Equips);
                break;
            case TMenuType.ResourceMake_Item:
                ResourceMakePanel.Open(ResourceMakePanel.ResourcePage.Items);
                break;
            case TMenuType.Rune:
                ResourceMakePanel.OpenWithRune();
                break;
            case TMenuType.Marriage:
                NewMarriagePanel.Open();
                break;
            case TMenuType.RedEnvelope:
                RedEnvelopePanel.Open();
                break;
            case TMenuType.Lottery:
                TreasurehousePanel.Open();
                break;
            case TMenuType.LotteryForm:
                Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_OpenLotteryForm());
                break;
            case TMenuType.DateCity:
                DateUndergroundCity.Open();
                break;
            case TMenuType.SevenDayTarget:
                SevenDayTagertPanel.Open();
                break;
            case TMenuType.ThirtyDayTarget:
                ThirtyDaysLandingPanel.Open();
                break;
            case TMenuType.Home:
                HomePanel.Open();
                break;
            case TMenuType.MonsterHandbook:
                MonsterHandbook.UI.MHBPanel.OpenByNet();
                break;
            case TMenuType.Closet:
            case TMenuType.Fashion:
                Closet.UI.ClosetPanel.Open();
                break;
            case TMenuType.LifeSkill:
                LifeSkillPanel.Open(sonType == 0 ? LifeSkillType.Fishing : (LifeSkillType)sonType);
                break;
            case TMenuType.Fishing:
                LifeSkillPanel.Open(LifeSkillType.Fishing);
                break;
            case TMenuType.Hunting:
                LifeSkillPanel.Open(LifeSkillType.Hunting);
                break;
            case TMenuType.Mining:
                LifeSkillPanel.Open(LifeSkillType.Mining);
                break;
            case TMenuType.Cooking:
                LifeSkillPanel.Open(LifeSkillType.Cooking);
                break;
            case TMenuType.Making:
                LifeSkillPanel.Open(LifeSkillType.Making);
                break;
            case TMenuType.OperationActivity:
                OperationActivity.OperationActivityPanel.Open();
                break;
            case TMenuType.CashGift:
                OperationActivity.CashGiftPanel.OpenCashPanel();
                break;
            case TMenuType.FirstCharge:
                OperationActivity.FristRechargePanel.Open();
                break;
            case TMenuType.Recharge:
                RechargePanel.Open();
                break;
            case TMenuType.Collectword:
                CollectFontPanel.Open();
                break;
            default:
                ULogFile.sharedInstance.LogError("MainMenuFunc: no panel for " + type);
                break;
        }
    }

    /// <summary>
    /// Leaves the game for the start screen; tips is handed to the start screen to show.
    /// </summary>
    public static void QuitToStartGame(string tips)
    {
        LoginLogic.QuitToStartGame(tips);
    }
    #endregion

    #region Panel
    /// <summary>
    /// Rows of the mainMenu table whose effect column puts them in this menu.
    /// </summary>
    private const int MainEffect = (int)CfgmainMenu.TType.Main;

    private Transform m_grid;
    private GameObject m_template;
    private List<GameObject> m_buttons = new List<GameObject>();

    protected override void OnUIResLoaded()
    {
        m_grid = rootTransform.Find("Anchor/Offset/Grid");
        m_template = m_grid.Find("Item").gameObject;
        m_template.SetActive(false);

        GameObject closeBtn = rootTransform.Find("Anchor/Offset/CloseBtn").gameObject;
        UIEventListener.Get(closeBtn).onClick = OnClose;

        CreateButtons();
        // The main panel paused the guide while the menu opens; the open menu lets it go on (as
        // the activity row does once it has slid out), so a guide step may point into the menu.
        GuideSys.GuideSysManager.GetInstance().ReStart(this);
        Game.Sig.mission.slot_AddNewCompleteTask += OnTaskCompleted;
        Game.Sig.property.slot_LevelUpTo += OnLevelUpTo;
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.mission.slot_AddNewCompleteTask -= OnTaskCompleted;
        Game.Sig.property.slot_LevelUpTo -= OnLevelUpTo;
    }

    /// <summary>
    /// One button per row of the menu, in the rows' sort order; the button's name is its menu id.
    /// </summary>
    private void CreateButtons()
    {
        List<CfgmainMenu> menus = new List<CfgmainMenu>();
        CfgmainMenu[] all = CfgmainMenu.GetAll();
        for (int i = 0; all != null && i < all.Length; i++)
        {
            if (all[i] != null && all[i].effect == MainEffect)
            {
                menus.Add(all[i]);
            }
        }
        menus.Sort((CfgmainMenu a, CfgmainMenu b) => a.sort - b.sort);

        for (int i = 0; i < menus.Count; i++)
        {
            GameObject button = NGUITools.AddChild(m_grid.gameObject, m_template);
            button.name = menus[i].id.ToString();
            button.transform.Find("Name").GetComponent<UILabel>().text = menus[i].Name;
            UIResourPath.SetAllSprite(ResourceType.MainMenu, button.transform.Find("Icon").GetComponent<UISprite>(), "MenuIcon_" + menus[i].icon);
            UIEventListener.Get(button).onClick = OnClickMenu;
            m_buttons.Add(button);
        }
        RefreshButtons();
    }

    /// <summary>
    /// Shows the buttons of the open functions only and lays them out again.
    /// </summary>
    private void RefreshButtons()
    {
        for (int i = 0; i < m_buttons.Count; i++)
        {
            m_buttons[i].SetActive(IsMenuActive((TMenuType)int.Parse(m_buttons[i].name)));
        }
        UIGrid grid = m_grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
        }
    }

    private void OnTaskCompleted(int taskId)
    {
        RefreshButtons();
    }

    private void OnLevelUpTo(int level)
    {
        RefreshButtons();
    }

    private void OnClickMenu(GameObject go)
    {
        MainMenuFunc((TMenuType)int.Parse(go.name));
    }

    public void OnClose(GameObject go)
    {
        // The main panel folds its system menu as its system button does (that closes this menu too).
        MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
        {
            mainPanel.CloseBottomLeftFunc(false);
        }
        UIManager.Instance.CloseScene(this);
    }
    #endregion
}
