/*
 * Drives the life-skill screen, with one page per gathering or crafting type and a left-hand list
 * of skill levels that open to show the products of each level. Selecting a product fills a shared
 * state (m_selectInfo, m_curSpiritCost, m_maxNum), which the Go, Make and quantity handlers then
 * read. Gathering pages either send the player to a target NPC or ask the LifeSkillManager
 * singleton to start a hunt and then close the panel. Crafting pages run a timed progress bar in
 * OnUpdate before sending the request, then wait for the manager's reward callback to show the
 * result page. The panel subscribes to three manager events in InitEvent and removes them in
 * OnPreDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using UICommon;
using PelnoTra;
using Locale;
using Network.Messages;
using Goods;
using Database;
using TaskSys;
using Daily;
using PelroTo;
public class LifeSkillPanel : MaximizeBasePanel
{
    /// <summary>
    /// Page opened when the panel loads. InitPage overwrites it, and ApplyInitPage copies it into
    /// m_curPage.
    /// </summary>
    private LifeSkillType initType = LifeSkillType.Fishing;

    /// <summary>
    /// Reuses a panel that already exists by reactivating it instead of opening a second one.
    /// Either way, InitPage then asks for the requested page.
    /// </summary>
    public static LifeSkillPanel Open(LifeSkillType type)
    {
        LifeSkillPanel panel = UIManager.Instance.FindUISceneByType<LifeSkillPanel>();
        if (panel == null)
            panel = UIManager.Instance.OpenScene<LifeSkillPanel>("UI/Panel/LifeSkill/LifeSkillPanel");
        else
            panel.gameObject.SetActive(true);

        // Runs in both branches, so reopening an existing panel also switches it to the requested
        // page.
        panel.InitPage(type);
        return panel;
    }

    public static void Close()
    {
        // Does nothing when no panel is found.
        LifeSkillPanel panel = UIManager.Instance.FindUISceneByType<LifeSkillPanel>(false);
        if (panel != null)
            UIManager.Instance.CloseScene(panel);
    }

    /// <summary>
    /// Caches every node the handlers use. The LifeSkill camera opened here is closed again in
    /// OnPreDestroy.
    /// </summary>
    protected override void OnLoadPanelUI()
    {

        UIManager.Instance.OpenCamera(Common.CameraType.LifeSkill);

        m_subList = m_panelOffset.Find("SubList/List");
        m_mainItemClone = m_panelOffset.Find("SubList/MainItem").gameObject;
        m_subItemClone = m_panelOffset.Find("SubList/SubItem").gameObject;

        m_normalNode = m_panelOffset.Find("Normal");
        m_pageTitle = m_normalNode.Find("Title").GetComponent<UILabel>();
        m_skillLevel = m_normalNode.Find("Level").GetComponent<UILabel>();
        m_expBar = m_normalNode.Find("Exp").GetComponent<UIProgressBar>();
        m_expValue = m_normalNode.Find("Exp/Value").GetComponent<UILabel>();
        m_infoNode = m_normalNode.Find("Info");
        m_levelLow = m_infoNode.Find("LevelLow").gameObject;

        Transform pages = m_panelOffset.Find("Pages");

        m_fishingNode = pages.Find("Fishing");
        m_huntingNode = pages.Find("Hunting");
        m_miningNode = pages.Find("Mining");
        m_cookingNode = pages.Find("Cooking");
        m_makingNode = pages.Find("Making");

        // Handlers index this array with (int)m_curPage, so the order here has to match the
        // numeric values of LifeSkillType, with the general info node at index 0.
        m_nodes = new Transform[] { m_normalNode, m_fishingNode, m_huntingNode, m_miningNode, m_cookingNode, m_makingNode };

        m_subPageMaking = m_panelOffset.Find("SubPage_Making");
        m_makingDesc = m_subPageMaking.Find("Desc").GetComponent<UILabel>();
        m_makingNum = m_subPageMaking.Find("Num").GetComponent<UIInput>();

        m_subPageMakingResult = m_panelOffset.Find("SubPage_MakingResult");

        m_makingLoading = m_panelOffset.Find("MakingLoading").gameObject;
        m_makingProgress = m_makingLoading.transform.Find("Bar").GetComponent<UIProgressBar>();
        m_model = m_makingLoading.transform.Find("Model").gameObject;

        m_dailyExp = m_normalNode.Find("DailyExp").GetComponent<UILabel>();
        m_helpText = m_dailyExp.transform.Find("HelpText").GetComponent<UILabel>();

        // The prompt markers sit under the Cooking and Making main toggles. SetRedPoint turns them
        // on and off.
        m_cookRedPoint = m_mainToggleList.Find("Cooking/Prompt").gameObject;
        m_makeRedPoint = m_mainToggleList.Find("Making/Prompt").gameObject;

        _LoadTexture(m_panelOffset.Find("BG/Texture").GetComponent<UITexture>(), "Textures/UI/Base_Bg_54");

        Transform t = m_publicUI.Find("TopRight");
        m_spiritAdd = t.Find("Spirit/Add").gameObject;
        m_spiritValue = t.Find("Spirit/Value").GetComponent<UILabel>();
        m_spiritCost = pages.Find("Spirit/Num").GetComponent<UILabel>();

        // Current spirit is read once here. After that, CharacterAttributeChanged keeps the value
        // and the "current/limit" label up to date.
        m_curSpiritValue = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_SpiritValue);

        m_spiritValue.text = m_curSpiritValue.ToString() + "/" + CfgIndexGrowth.Get(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level)).Energy_limit1.ToString();

        // Does nothing unless InitPage has already run. If InitPage runs after loading, it calls
        // ApplyInitPage itself.
        ApplyInitPage();
    }

    /// <summary>
    /// Hold state of the quantity buttons: 1 while Add is held, -1 while Sub is held, 0 when
    /// neither is held.
    /// </summary>
    int m_numState;
    float m_pressTime;
    /// <summary>
    /// Seconds a quantity button has to be held before OnUpdate starts repeating the step.
    /// </summary>
    float m_interval = 2f;
    /// <summary>
    /// Largest quantity that can be made, set by SetStuffs from spirit and materials. It caps every
    /// way of changing m_curNum.
    /// </summary>
    int m_maxNum;
    /// <summary>
    /// Quantity chosen on the making sub-page. It is sent as the count in the crafting request.
    /// </summary>
    int m_curNum;

    Transform m_subList;
    GameObject m_mainItemClone;
    GameObject m_subItemClone;

    /// <summary>
    /// Level row that is expanded at the moment, or null when all rows are collapsed.
    /// </summary>
    GameObject m_selectMainItem;

    LifeSkillType m_curPage;
    UILabel m_pageTitle;
    UILabel m_skillLevel;
    UIProgressBar m_expBar;
    UILabel m_expValue;
    GameObject m_levelLow;
    Transform m_infoNode;
    Transform[] m_nodes;
    Transform m_normalNode;
    Transform m_fishingNode;
    Transform m_huntingNode;
    Transform m_miningNode;
    Transform m_cookingNode;
    Transform m_makingNode;
    /// <summary>
    /// Product selected in the sub-list. Go, Make, SetPageInfo and SetStuffs all read it.
    /// </summary>
    Cfglifeskill_info m_selectInfo;

    Transform m_subPageMaking;
    UILabel m_makingDesc;
    UIInput m_makingNum;
    GameObject m_model;
    PlayerSkinUI m_playerModel;
    string m_toolModelRoot = "Prefab/role/lifeskilltool/";
    Transform m_subPageMakingResult;

    GameObject m_makingLoading;
    UIProgressBar m_makingProgress;
    /// <summary>
    /// Duration of the crafting progress bar in seconds, taken from the manager when crafting
    /// starts.
    /// </summary>
    float m_makingCD;
    float m_makingTime;
    /// <summary>
    /// True while the progress bar is filling. OnUpdate sends the request when the bar reaches
    /// full.
    /// </summary>
    bool m_begingMaking;
    /// <summary>
    /// True after the request is sent and before the reward arrives. A second timer in OnUpdate
    /// ends it.
    /// </summary>
    bool m_waitingMsg;
    float m_waitTime;
    /// <summary>
    /// Chooses one of the selected product's target NPCs for fishing and mining.
    /// </summary>
    System.Random m_rand = new System.Random();

    UILabel m_dailyExp;
    UILabel m_helpText;

    GameObject m_cookRedPoint;
    GameObject m_makeRedPoint;

    GameObject m_spiritAdd;
    UILabel m_spiritValue;
    UILabel m_spiritCost;
    int m_curSpiritValue;
    /// <summary>
    /// Spirit cost of one use of the selected product, set in OnClick_SubItem.
    /// </summary>
    int m_curSpiritCost;

    /// <summary>
    /// Runs three timers each frame: press-and-hold repeat for the quantity, the crafting progress
    /// bar, and the wait for the server's reply.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();

        float deltaTime = Time.deltaTime;

        if (m_numState != 0)
        {
            m_pressTime += deltaTime;
        }

        // m_pressTime is reset only when a press starts. So once a button has been held past 2
        // seconds, the step runs again on every frame until it is released.
        if (m_pressTime > m_interval)
        {
            if (m_numState == 1)
            {
                OnClick_AddNum(null);
            }
            else if (m_numState == -1)
            {
                OnClick_SubNum(null);
            }
        }

        if (m_begingMaking)
        {
            m_makingTime += deltaTime;
            // For example, with a CD of 3 seconds the bar reads 0.5 after 1.5 seconds and reaches
            // 1 after 3 seconds.
            m_makingProgress.value = m_makingTime / m_makingCD;
            if (m_makingProgress.value >= 1f)
            {
                // The request goes out with the quantity chosen on the making page, and crafting
                // switches to waiting for the reply. m_waitTime restarts so the one-second wait
                // below begins now.
                Singleton<LifeSkillManager>.Instance.UseLifeSkill(m_curPage, 0, m_selectInfo.poolid, m_curNum);
                m_begingMaking = false;
                m_waitingMsg = true;
                m_waitTime = 0;
            }
            if (m_playerModel != null)
                m_playerModel.Update();
        }

        // Hides the loading overlay one second after the request, even if no reward has arrived.
        // OnGiveReword also clears this flag when the reward arrives.
        if (m_waitingMsg)
        {
            m_waitTime += deltaTime;
            if (m_waitTime > 1f)
            {
                m_waitingMsg = false;
                m_makingLoading.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Undoes the setup from OnLoadPanelUI and InitEvent: it frees the preview model, removes the
    /// event handlers and closes the camera.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (m_playerModel != null)
            m_playerModel.Destroy();

        if (Singleton<LifeSkillManager>.Instance != null)
        {
            // Removing a newly built delegate works because C# delegates compare equal when they
            // have the same target and method.
            Singleton<LifeSkillManager>.Instance.OnGiveReword -= new LifeSkillManager.GiveRewordCallBack(OnGiveReword);
            Singleton<LifeSkillManager>.Instance.OnUpdateSkillInfo -= new LifeSkillManager.UpdateSkillInfoCallBack(OnUpdateSkillInfo);
            Singleton<LifeSkillManager>.Instance.OnUpdateUseingCount -= new LifeSkillManager.UpdateUseingCountCallBack(OnUpdateUseingCount);
        }

        UIManager.Instance.CloseCamera(Common.CameraType.LifeSkill);

        // The auto-hunt choice is sent to the manager only here, and only if the toggle was
        // changed.
        if (m_needSaveAutoHunt)
        {
            Singleton<LifeSkillManager>.Instance.SetAutoHuntState(m_autoHunt);
        }
    }

    /// <summary>
    /// Connects the buttons on each page. Fishing and Mining share the Buy and Go handlers with
    /// Hunting, and Cooking and Making share OnClick_Make.
    /// </summary>
    protected override void InitEvent()
    {
        base.InitEvent();

        UIEventListener.Get(m_fishingNode.Find("Buy").gameObject).onClick = OnClick_Buy;
        UIEventListener.Get(m_fishingNode.Find("Go").gameObject).onClick = OnClick_Go;

        UIEventListener.Get(m_huntingNode.Find("Buy").gameObject).onClick = OnClick_Buy;
        UIEventListener.Get(m_huntingNode.Find("Go").gameObject).onClick = OnClick_Go;
        UIEventListener.Get(m_huntingNode.Find("Switch").gameObject).onClick = OnClick_ChangeAutoHuntState;

        UIEventListener.Get(m_cookingNode.Find("Make").gameObject).onClick = OnClick_Make;

        UIEventListener.Get(m_miningNode.Find("Buy").gameObject).onClick = OnClick_Buy;
        UIEventListener.Get(m_miningNode.Find("Go").gameObject).onClick = OnClick_Go;

        UIEventListener.Get(m_makingNode.Find("Make").gameObject).onClick = OnClick_Make;

        UIEventListener.Get(m_normalNode.Find("DailyExp/Help").gameObject).onClick = OnClick_ShowDailyExpHelpInfo;
        UIEventListener.Get(m_normalNode.Find("DailyExp/HelpText/BG").gameObject).onClick = OnClick_HideDailyExpHelpInfo;

        Transform t = m_subPageMaking.Find("Sub");
        // Sub and Add each have two handlers. The click handler steps once, and the press handler
        // starts the hold-to-repeat that OnUpdate checks.
        UIEventListener.Get(t.gameObject).onClick = OnClick_SubNum;
        UIEventListener.Get(t.gameObject).onPress = OnPress_SubNum;
        t = m_subPageMaking.Find("Add");
        UIEventListener.Get(t.gameObject).onClick = OnClick_AddNum;
        UIEventListener.Get(t.gameObject).onPress = OnPress_AddNum;
        UIEventListener.Get(m_subPageMaking.Find("Max").gameObject).onClick = OnClick_MaxNum;
        // Typed quantities go through OnInputChanged, which clamps them to the range 1 to
        // m_maxNum.
        m_makingNum.onChange.Add(new EventDelegate(OnInputChanged));
        UIEventListener.Get(m_subPageMaking.Find("Cancel").gameObject).onClick = OnClick_CloseMakingPage;
        UIEventListener.Get(m_subPageMaking.Find("Close").gameObject).onClick = OnClick_CloseMakingPage;
        UIEventListener.Get(m_subPageMaking.Find("OK").gameObject).onClick = OnClick_SureMake;

        UIEventListener.Get(m_makingLoading.transform.Find("Cancel").gameObject).onClick = OnClick_CancelMake;

        UIEventListener.Get(m_subPageMakingResult.Find("Close").gameObject).onClick = OnClick_CloseMakingResultPage;
        UIEventListener.Get(m_subPageMakingResult.Find("OK").gameObject).onClick = OnClick_CloseMakingResultPage;

        // These three handlers are removed again in OnPreDestroy.
        Singleton<LifeSkillManager>.Instance.OnGiveReword += new LifeSkillManager.GiveRewordCallBack(OnGiveReword);
        Singleton<LifeSkillManager>.Instance.OnUpdateSkillInfo += new LifeSkillManager.UpdateSkillInfoCallBack(OnUpdateSkillInfo);
        Singleton<LifeSkillManager>.Instance.OnUpdateUseingCount += new LifeSkillManager.UpdateUseingCountCallBack(OnUpdateUseingCount);

        UIEventListener.Get(m_spiritAdd).onClick = OnClick_AddSpirit;
        UIEventListener.Get(m_spiritValue.gameObject).onClick = OnClick_ShowTime;
    }

    protected override void InitData()
    {
        base.InitData();
        // The daily experience limit label is filled from the manager's value through a localized
        // format string.
        m_dailyExp.text = string.Format(TextManager.GetText_S(TextDef.lifeskill_explimt), Singleton<LifeSkillManager>.Instance.GetDailyExp());
        m_helpText.text = TextManager.GetText_S(TextDef.lifeskill_explimtinfo);
    }

    /// <summary>
    /// Matches the toggle name against the names of the first six LifeSkillType values. A name that
    /// matches none of the five handled types is reported as unavailable.
    /// </summary>
    protected override bool CheckFunction(bool isMain, GameObject go)
    {
        for (int i = 0; i < 6; i++)
        {
            if (go.name.Equals(((LifeSkillType)i).ToString()))
            {
                switch ((LifeSkillType)i)
                {
                    case LifeSkillType.Fishing:
                        return MainMenuPanel.IsMenuActive(TMenuType.Fishing);
                    case LifeSkillType.Hunting:
                        return MainMenuPanel.IsMenuActive(TMenuType.Hunting);
                    case LifeSkillType.Mining:
                        return MainMenuPanel.IsMenuActive(TMenuType.Mining);
                    case LifeSkillType.Cooking:
                        return MainMenuPanel.IsMenuActive(TMenuType.Cooking);
                    case LifeSkillType.Making:
                        return MainMenuPanel.IsMenuActive(TMenuType.Making);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Maps the toggle's name back to a LifeSkillType, using the same name matching as
    /// CheckFunction. If no name matches, m_curPage keeps its previous value.
    /// </summary>
    protected override void OnClick_MainToggle(GameObject go)
    {
        base.OnClick_MainToggle(go);

        for (int i = 0; i < 6; i++)
        {
            if (go.name.Equals(((LifeSkillType)i).ToString()))
            {
                m_curPage = (LifeSkillType)i;
                break;
            }
        }
        // Runs after the base call, which is expected to have updated m_pageName for the chosen
        // toggle.
        m_pageTitle.text = m_pageName.text;
        // Rebuilding the list also selects an item and refreshes the info, so this is the single
        // entry point for showing a page.
        SetSubList();
    }

    protected override void CharacterAttributeChanged(Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
        base.CharacterAttributeChanged(owner, type, value, relativeValue);

        // Responds only once the panel has loaded and only to changes on the local player.
        if (hasLoaded && owner != null && owner.IsLocalPlayer())
        {
            switch (type)
            {
                case RolebaseAttribute.PriProp_SpiritValue:

                    m_curSpiritValue = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_SpiritValue);
                    // Uses the same format as the initial label. For example, 80 spirit with a
                    // level limit of 200 shows "80/200".
                    m_spiritValue.text = m_curSpiritValue.ToString() + "/" + CfgIndexGrowth.Get(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level)).Energy_limit1.ToString()
;
                    break;
            }
        }
    }

    /// <summary>
    /// Called by Open. setData marks that a page has been requested, so ApplyInitPage may run.
    /// </summary>
    void InitPage(LifeSkillType type)
    {
        initType = type;
        setData = true;
        ApplyInitPage();
    }

    /// <summary>
    /// Called from both OnLoadPanelUI and InitPage. It does its work only when the panel has
    /// loaded, is not closed and has a requested page, so whichever of the two calls comes second
    /// applies the page.
    /// </summary>
    void ApplyInitPage()
    {
        if (!hasLoaded || hasClosed || !setData)
            return;

        m_curPage = initType;
        string toggleName = initType.ToString();
        Transform t = m_mainToggleList.Find(toggleName);
        // If no toggle has the type's name, m_curPage is still set but the list is not rebuilt.
        if (t != null)
        {
            t.GetComponent<UIToggle>().value = true;
            OnClick_MainToggle(t.gameObject);
        }

        SetRedPoint();
    }

    /// <summary>
    /// Rebuilds the level list as a flat series of children: each level row is followed directly by
    /// its product rows. OnClick_MainItem relies on this order to expand one level.
    /// </summary>
    void SetSubList()
    {
        Transform child = null;
        // The child is detached before being destroyed so that childCount drops at once and the
        // loop always takes child 0 next.
        while (m_subList.childCount > 0)
        {
            child = m_subList.GetChild(0);
            child.parent = null;
            DestroyImmediate(child.gameObject);
        }

        List<Cfglifeskill> pages = Cfglifeskill.GetSkillDatasByType((int)m_curPage);
        int[] items;
        Cfglifeskill_info info = null;
        int index = 1;
        // Format string for the row names. Level rows are named "1", "2", … in config order, and
        // the index is also put into this text.
        string baseName = Singleton<LifeSkillManager>.Instance.GetSubName(m_curPage);
        for (int i = 0; i < pages.Count; i++)
        {
            child = Instantiate(m_mainItemClone, m_subList).transform;
            child.gameObject.SetActive(true);
            child.Reset();
            child.name = index.ToString();
            child.Find("Name").GetComponent<UILabel>().text = string.Format(baseName, index);
            UIEventListener.Get(child.gameObject).onClick = OnClick_MainItem;
            // Level rows carry a boxed int (the skill level), while product rows carry a
            // Cfglifeskill_info. Later loops tell the two kinds apart by this parameter.
            UIEventListener.Get(child.gameObject).parameter = pages[i].skill_level;

            items = pages[i].product;
            // A level with no products stays in the list but is hidden.
            if (items.Length == 0)
                child.gameObject.SetActive(false);

            for (int j = 0; j < items.Length; j++)
            {
                info = Cfglifeskill_info.Get(items[j]);
                // Products with ifshow equal to 0 get no row at all.
                if (info.ifshow == 0)
                {
                    continue;
                }
                Cfgitem item = Cfgitem.Get(info.item_id);
                if (item != null)
                {
                    child = Instantiate(m_subItemClone, m_subList).transform;
                    child.gameObject.SetActive(true);
                    child.Reset();
                    child.Find("Name").GetComponent<UILabel>().text = item.name;
                    child.Find("Select/Name").GetComponent<UILabel>().text = item.name;
                    UIEventListener.Get(child.gameObject).parameter = info;
                    UIEventListener.Get(child.gameObject).onClick = OnClick_SubItem;
                    // Product rows start hidden. OnClick_MainItem shows the rows under the level
                    // that gets expanded.
                    child.gameObject.SetActive(false);
                }
            }
            index++;
        }
        ResetGridOrScrollView(m_subList);

        // Opens the row for the player's current skill level and selects the child after it. For
        // example, at level 3 the "3" row opens and its first product becomes the selection.
        for (int i = 0; i < m_subList.childCount; i++)
        {
            object obj = UIEventListener.Get(m_subList.GetChild(i).gameObject).parameter;
            // GetType() is checked first because product rows hold a Cfglifeskill_info, which must
            // not be cast to int.
            if (obj.GetType() == typeof(int) && Singleton<LifeSkillManager>.Instance.GetSkillLevel(m_curPage) == (int)obj)
            {
                OnClick_MainItem(m_subList.GetChild(i).gameObject);
                m_subList.GetChild(i).GetComponent<UIToggle>().value = true;
                // If the next child is another level row, OnClick_SubItem returns early because
                // its parameter is not a Cfglifeskill_info.
                if (i + 1 < m_subList.childCount)
                {
                    m_subList.GetChild(i + 1).GetComponent<UIToggle>().value = true;
                    OnClick_SubItem(m_subList.GetChild(i + 1).gameObject);
                }
            }
        }

        // Runs after selection, so the level, experience and count labels belong to the page just
        // built.
        SetNormalInfo();
    }

    /// <summary>
    /// Shows nothing new when the manager has no info for this page. The labels then keep what they
    /// showed before.
    /// </summary>
    void SetNormalInfo()
    {
        LifeSkillInfo info = Singleton<LifeSkillManager>.Instance.GetSkillInfo(m_curPage);

        if (info != null)
        {
            m_skillLevel.text = info.m_level.ToString();
            int maxExp = Cfglifeskill.GetSkillDataByTypeAndLevel((int)m_curPage, info.m_level).skill_exp;
            // A required experience of 0 for the current level is shown as a full bar labelled
            // MAX.
            if (maxExp == 0)
            {
                m_expValue.text = "MAX";
                m_expBar.value = 1;
            }
            else
            {
                m_expValue.text = info.m_exp + "/" + maxExp;
                // For example, 30 experience with 120 needed shows "30/120" and a bar at 0.25. The
                // float cast keeps integer division from giving 0.
                m_expBar.value = (float)info.m_exp / maxExp;
            }
            SetCount();
        }
    }

    /// <summary>
    /// Only the Fishing, Hunting and Mining nodes have a Num label. It shows the remaining count
    /// from the manager.
    /// </summary>
    void SetCount()
    {
        UILabel numLabel = null;
        if (m_curPage == LifeSkillType.Fishing || m_curPage == LifeSkillType.Hunting || m_curPage == LifeSkillType.Mining)
        {
            numLabel = m_nodes[(int)m_curPage].Find("Num").GetComponent<UILabel>();
        }
        if (numLabel != null)
        {
            numLabel.text = ":" + Singleton<LifeSkillManager>.Instance.GetCount(m_curPage);
        }

        // Each refresh of the Hunting page overwrites m_autoHunt with the manager's state and
        // updates the Switch toggle to match.
        if (m_curPage == LifeSkillType.Hunting)
        {
            m_autoHunt = Singleton<LifeSkillManager>.Instance.IsAutoHuntOpen();
            m_nodes[(int)m_curPage].Find("Switch").GetComponent<UIToggle>().value = m_autoHunt;
        }
    }

    /// <summary>
    /// Stores the item id on the icon so OnClick_ShowTips can read it back when the icon is
    /// clicked.
    /// </summary>
    void AddTipsData(GameObject go, int itemID)
    {
        UIEventListener listener = UIEventListener.Get(go);
        listener.onClick = OnClick_ShowTips;
        listener.parameter = itemID;
    }

    /// <summary>
    /// Fills the info area for m_selectInfo. The item details and materials are refreshed only when
    /// the item exists in the dictionary.
    /// </summary>
    void SetPageInfo()
    {
        Cfgitem item = Cfgitem.GetFromDict(m_selectInfo.item_id);
        if (item != null)
        {
            UISprite icon = m_infoNode.Find("Icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());
            UIResourPath.SetQualityBgGrid(icon.transform.Find("BG").GetComponent<UISprite>(), item.quality);
            AddTipsData(icon.gameObject, m_selectInfo.item_id);

            m_infoNode.Find("Name").GetComponent<UILabel>().text = item.name;
            m_infoNode.Find("Level").GetComponent<UILabel>().text = m_selectInfo.level.ToString();
            m_infoNode.Find("Desc/Desc").GetComponent<UILabel>().text = item.desc;
            SetStuffs();
        }

        // The "level too low" marker is shown when the player's skill level is below the product's
        // required level.
        m_levelLow.SetActive(Singleton<LifeSkillManager>.Instance.GetSkillLevel(m_curPage) < m_selectInfo.level);
    }

    /// <summary>
    /// Fills the material list and works out m_maxNum, the number of times the selected product can
    /// be made.
    /// </summary>
    void SetStuffs()
    {
        Transform parent = m_nodes[(int)m_curPage];
        Transform stuffs = parent.Find("List");
        // The action button is shown only when the player's level meets the product's level.
        bool isShow = m_selectInfo.level <= Singleton<LifeSkillManager>.Instance.GetSkillLevel(m_curPage);

        string btnName = "Go";
        // Crafting pages use a Make button and clear their material list before cloning. Gathering
        // pages use a Go button.
        if (m_curPage == LifeSkillType.Cooking || m_curPage == LifeSkillType.Making)
        {
            btnName = "Make";
            PanelTool.HideAllChild(stuffs);
        }

        parent.Find(btnName).gameObject.SetActive(isShow);

        int[][] stuffData = m_selectInfo.stuff;
        // This starts at the spirit limit (int.MaxValue when spirit costs nothing), and each
        // material then lowers it through Mathf.Min.
        int canMakingNum = m_curSpiritCost > 0 ? m_curSpiritValue / m_curSpiritCost : int.MaxValue;
        // With no material list or no materials needed, spirit alone limits m_maxNum.
        if (stuffs == null || stuffData == null || stuffData.Length == 0)
        {
            m_maxNum = canMakingNum;
            return;
        }

        CloneItemsForList(stuffs, m_selectInfo.stuff.Length, (child, i) =>
        {
            int[] data = stuffData[i];
            Cfgitem item = Cfgitem.GetFromDict(data[0]);
            if (item == null && data.Length == 2)
            {
                child.gameObject.SetActive(false);
                return;
            }
            UISprite sprite = child.Find("Icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Item, sprite, item.iconPath.ToString());
            AddTipsData(sprite.gameObject, item.id);

            sprite = child.Find("BG").GetComponent<UISprite>();
            UIResourPath.SetQualityBgGrid(sprite, item.quality);

            UILabel countLabel = child.Find("Num").GetComponent<UILabel>();
            int curNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
            countLabel.text = curNum + "/" + m_selectInfo.stuff[i][1];
            // Worked example: 50 spirit at cost 10 allows 5, and 7 owned of a material needing 2
            // allows 3, so 3 can be made. Integer division rounds down, so 1 owned of 2 needed
            // gives 0.
            canMakingNum = Mathf.Min(canMakingNum, curNum / m_selectInfo.stuff[i][1]);
        }, true);

        // Set after all rows are cloned. OnClick_Make and the quantity handlers read it.
        m_maxNum = canMakingNum;
    }

    /// <summary>
    /// Opens the quantity picker at 1 each time, whatever quantity was used before.
    /// </summary>
    void SetMakingPage()
    {
        m_curNum = 1;
        m_makingNum.value = m_curNum.ToString();
        int[] getNum = m_selectInfo.get_num;
        // The group note is added only when one make gives more than one item (get_num[0] > 1).
        m_makingDesc.text = string.Format(TextManager.GetText_S(TextDef.lifeskill_mix), "[" + m_selectInfo.name + "]") + (getNum[0] > 1 ? "(" + string.Format(TextManager.GetText_S(TextDef.cook_group_num), getNum[0]) + ")" : "");
    }

    /// <summary>
    /// Fills the result overlay from the manager's addExp and isLevelUp and from the first reward
    /// entry in the message.
    /// </summary>
    void SetMakingResultPage(GS2U_GiveRewardAck msg)
    {
        m_subPageMakingResult.Find("Title").GetComponent<UILabel>().text = Singleton<LifeSkillManager>.Instance.GetSkillTypeString(m_curPage);
        m_subPageMakingResult.Find("Level").GetComponent<UILabel>().text = Singleton<LifeSkillManager>.Instance.GetSkillLevel(m_curPage).ToString();
        m_subPageMakingResult.Find("Exp/Value").GetComponent<UILabel>().text = "Exp+ " + Singleton<LifeSkillManager>.Instance.addExp;
        // Copies the page's experience bar, which reflects the last SetNormalInfo call.
        m_subPageMakingResult.Find("Exp").GetComponent<UIProgressBar>().value = m_expBar.value;
        m_subPageMakingResult.Find("LevelUp").gameObject.SetActive(Singleton<LifeSkillManager>.Instance.isLevelUp);
        m_subPageMakingResult.Find("Result").GetComponent<UILabel>().text = Singleton<LifeSkillManager>.Instance.GetSkillTypeString(m_curPage);
        // If the reward list is null, a system prompt is shown instead and the item fields keep
        // their previous contents.
        if (msg.m_infos != null)
        {
            Cfgitem item = Cfgitem.GetFromDict(msg.m_infos[0].m_itemID);
            m_subPageMakingResult.Find("Name").GetComponent<UILabel>().text = item.name;

            UISprite icon = m_subPageMakingResult.Find("Icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());
            AddTipsData(icon.gameObject, item.id);

            m_subPageMakingResult.Find("Num").GetComponent<UILabel>().text = "x" + msg.m_infos[0].m_itemNum;
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_PetBattle_Loose));
        }
    }

    void SetRedPoint()
    {
        // The Cooking and Making markers are each set from the manager's CheckCanOutput for that
        // type.
        m_cookRedPoint.SetActive(Singleton<LifeSkillManager>.Instance.CheckCanOutput(LifeSkillType.Cooking));
        m_makeRedPoint.SetActive(Singleton<LifeSkillManager>.Instance.CheckCanOutput(LifeSkillType.Making));
    }

    /// <summary>
    /// Called by the manager when a reward arrives. The result overlay opens only for a crafting
    /// page of the same type as the reward.
    /// </summary>
    void OnGiveReword(GS2U_GiveRewardAck msg)
    {
        if (!hasLoaded)
            return;

        if ((int)m_curPage == msg.m_type)
        {
            if (m_curPage == LifeSkillType.Cooking || m_curPage == LifeSkillType.Making)
            {
                m_subPageMakingResult.gameObject.SetActive(true);
                // SetPageInfo runs before the result page so the material counts and m_maxNum
                // already reflect the materials just used.
                SetPageInfo();
                SetMakingResultPage(msg);
            }
        }
        // These run for any reward type, ending the loading overlay and the one-second wait in
        // OnUpdate.
        m_makingLoading.SetActive(false);
        m_waitingMsg = false;

        SetRedPoint();
    }

    /// <summary>
    /// Refreshes level and experience only when the update is for the page on screen.
    /// </summary>
    void OnUpdateSkillInfo(GS2U_UpdateLifeSkill msg)
    {
        if (!hasLoaded)
            return;

        if ((int)m_curPage == msg.m_info.m_type)
        {
            SetNormalInfo();
        }
    }

    /// <summary>
    /// Refreshes the Num label only when the changed count is for the page on screen.
    /// </summary>
    void OnUpdateUseingCount(LifeSkillType type)
    {
        if (!hasLoaded)
            return;

        if (m_curPage == type)
        {
            SetCount();
        }
    }

    /// <summary>
    /// Rebuilds the player preview shown during crafting, using the local player's race, sex,
    /// career, head, equipment and fashion.
    /// </summary>
    void LoadModel()
    {
        LocalPlayer player = LPersistentData.localPlayer;
        if (player != null)
        {
            // Any earlier preview is destroyed first, so only one model exists under m_model.
            if (m_playerModel != null)
            {
                m_playerModel.Destroy();
                m_playerModel = null;
            }
            string animation = null;
            string leftAttachment = null;
            string rightAttachment = null;
            // Cooking holds two tools and plays "cooking". Any other page plays "make" with one
            // right-hand tool, and the left hand gets a null path.
            if (m_curPage == LifeSkillType.Cooking)
            {
                animation = "cooking";
                leftAttachment = m_toolModelRoot + "w_chanzi";
                rightAttachment = m_toolModelRoot + "w_guo";
            }
            else
            {
                animation = "make";
                rightAttachment = m_toolModelRoot + "w_chuizi";
            }

            m_playerModel = new PlayerSkinUI((int)player.GetProp_Race(), (int)player.GetProp_Sex(), (int)player.GetProp_Career(), player.GetProp_BaseHead(), player.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin), player.props.GetBaseProp<int>(RolebaseAttribute.Breastplate), player.props.GetBaseProp<int>(RolebaseAttribute.WingLevel), LayerUtils.UIRole, animation);
            m_playerModel.normalAnim = animation;
            m_playerModel.SetFashion(player.GetProp_FashionList());
            m_playerModel.SetModelParent(m_model, m_model, new Vector3(0, 180, 0), 450);
            m_playerModel.skin.SetSkinPath(SkinComponentsType.RightHand, rightAttachment);
            m_playerModel.skin.SetSkinPath(SkinComponentsType.LeftHand, leftAttachment);
        }
    }

    /// <summary>
    /// Expands the clicked level row and collapses all others. Clicking the row that is already
    /// open collapses it.
    /// </summary>
    void OnClick_MainItem(GameObject go)
    {
        bool needClose = false;
        if (m_selectMainItem != null)
        {
            m_selectMainItem.transform.Find("Select").gameObject.SetActive(false);
        }
        if (m_selectMainItem == go)
        {
            needClose = true;
            m_selectMainItem = null;
        }
        else
        {
            m_selectMainItem = go;
            m_selectMainItem.transform.Find("Select").gameObject.SetActive(true);
        }

        GameObject subItem = null;
        bool hasOpend = false;
        GameObject firstSub = null;
        // Worked example: with children [L1, P1a, P1b, L2, P2a], clicking L2 hides P1a and P1b,
        // shows P2a and selects P2a first. Clicking L2 again hides P2a as well.
        for (int i = 0; i < m_subList.childCount; i++)
        {
            subItem = m_subList.GetChild(i).gameObject;
            if (UIEventListener.Get(subItem).parameter is Cfglifeskill_info)
            {
                subItem.SetActive(!needClose && hasOpend);

                if (hasOpend && firstSub == null)
                    firstSub = subItem;
            }
            else if (subItem == go)
            {
                hasOpend = true;
            }
            else if (hasOpend)
            {
                hasOpend = false;
            }
        }

        // A product is selected automatically only when a row was opened and it has at least one
        // shown product.
        if (m_selectMainItem != null && firstSub != null)
        {
            firstSub.GetComponent<UIToggle>().value = true;
            OnClick_SubItem(firstSub);
        }

        ResetGridOrScrollView(m_subList);
    }

    /// <summary>
    /// Level rows also reach this handler through SetSubList, so a parameter that is not a
    /// Cfglifeskill_info is ignored.
    /// </summary>
    void OnClick_SubItem(GameObject go)
    {
        Cfglifeskill_info info = UIEventListener.Get(go).parameter as Cfglifeskill_info;
        if (info == null)
        {
            return;
        }

        m_selectInfo = info;
        // The spirit cost is stored here before SetPageInfo, because SetStuffs uses it to compute
        // m_maxNum.
        m_curSpiritCost = m_selectInfo.energy_cost;
        m_spiritCost.text = m_curSpiritCost.ToString();
        SetPageInfo();
    }

    void OnClick_Buy(GameObject go)
    {
        LifeSkillBuyPanel.Open(m_curPage);
    }

    void OnClick_ShowTips(GameObject go)
    {
        // An id of 0 opens no tip.
        int id = (int)UIEventListener.Get(go).parameter;
        if (id != 0)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow(id, go);
        }
    }

    /// <summary>
    /// Runs the gathering action for the page: Fishing and Mining travel to a target, and Hunting
    /// runs through the task system.
    /// </summary>
    void OnClick_Go(GameObject go)
    {
        LocalPlayer player = LPersistentData.localPlayer;
        // Stops here with a prompt if the player is already using a life skill.
        if (player != null && player.fsm.GetCurrentState().GetId() == (uint)EntityState.UseLifeSkill)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.lifeskill_ing));

            return;
        }

        // If spirit is too low for one use, the spirit purchase panel opens instead.
        if (m_curSpiritValue < m_curSpiritCost)
        {
            LifeSkillBuySpiritPanel.Open(false);
            return;
        }

        if (m_curPage == LifeSkillType.Fishing || m_curPage == LifeSkillType.Mining)
        {
            if (Singleton<LifeSkillManager>.Instance.GetCount(m_curPage) > 0)
            {
                // Next has an exclusive upper bound, so with 3 targets curId is 0, 1 or 2.
                int curId = m_rand.Next(0, m_selectInfo.target.Length);
                Singleton<DailyManager>.Instance.MoveToNpcById(m_selectInfo.target[curId]);
                LifeSkillPanel.Close();
            }
            else
            {
                ButtonInformation con = new ButtonInformation();
                ButtonInformation fal = new ButtonInformation();
                string content = TextManager.GetText_S(m_curPage == LifeSkillType.Fishing ? TextDef.lifeskill_no_enough_1 : TextDef.lifeskill_no_enough_2);
                con.buttonName = TextManager.GetText_S(TextDef.fashion_buy);
                con.buttonFunc = () =>
                {
                    LifeSkillBuyPanel.Open(m_curPage);
                };

                fal.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, content, con, fal);
            }
        }
        else if (m_curPage == LifeSkillType.Hunting)
        {
            if (Singleton<LifeSkillManager>.Instance.GetCount(m_curPage) > 0)
            {
                Task task = null;
                if (Singleton<TaskManager>.Instance.hasHuntingTask(out task))
                {
                    // If the hunting task already taken is this product's task (get_way[1]), that
                    // task is run and the panel closes only when it starts.
                    if (task.ID == m_selectInfo.get_way[1])
                    {
                        if (Singleton<TaskManager>.Instance.ExecuteTask(m_selectInfo.get_way[1]))
                        {
                            LifeSkillPanel.Close();
                        }
                    }
                    else
                    {
                        // A different hunting task is active. Confirming gives it up and starts
                        // this hunt, and cancelling leaves it in place.
                        ButtonInformation con = new ButtonInformation();
                        con.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        con.buttonFunc = () =>
                        {
                            task.GiveUp();
                            GoHunting();
                        };

                        ButtonInformation fal = new ButtonInformation();
                        fal.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.hunt_acceptother), con, fal);
                    }
                }
                else
                {
                    GoHunting();
                }
            }
            else
            {
                ButtonInformation con = new ButtonInformation();
                ButtonInformation fal = new ButtonInformation();
                string content = TextManager.GetText_S(TextDef.lifeskill_no_enough_3);
                con.buttonName = TextManager.GetText_S(TextDef.fashion_buy);
                con.buttonFunc = () =>
                {
                    LifeSkillBuyPanel.Open(m_curPage);
                };

                fal.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, content, con, fal);
            }
        }
    }

    /// <summary>
    /// Asks for one hunting use. On failure, the buy panel opens if purchases remain today,
    /// otherwise a prompt is shown.
    /// </summary>
    void GoHunting()
    {
        if (Singleton<LifeSkillManager>.Instance.UseLifeSkill(LifeSkillType.Hunting, 0, m_selectInfo.poolid, 1))
        {
            LifeSkillPanel.Close();
        }
        else
        {
            if (Singleton<LifeSkillManager>.Instance.GetLastBuyTimes(m_curPage) > 0)
            {
                LifeSkillBuyPanel.Open(m_curPage);
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_15));
            }
        }
    }

    /// <summary>
    /// Opens the quantity picker for crafting, after checking that one use's spirit is available.
    /// </summary>
    void OnClick_Make(GameObject go)
    {
        if (m_curSpiritValue < m_curSpiritCost)
        {
            LifeSkillBuySpiritPanel.Open(false);
            return;
        }

        // m_maxNum comes from the last SetStuffs call. At 0 there are not enough materials or
        // spirit for even one make.
        if (m_maxNum > 0)
        {
            m_subPageMaking.gameObject.SetActive(true);
            SetMakingPage();
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_materialNotEnough));
        }
    }

    void OnClick_CloseMakingPage(GameObject go)
    {
        m_subPageMaking.gameObject.SetActive(false);
    }

    /// <summary>
    /// Press tracking only. Each press resets the hold timer, and release stops the repeat in
    /// OnUpdate.
    /// </summary>
    void OnPress_SubNum(GameObject go, bool isPress)
    {
        if (isPress)
        {
            m_numState = -1;
            m_pressTime = 0;
        }
        else
        {
            m_numState = 0;
        }
    }

    void OnPress_AddNum(GameObject go, bool isPress)
    {
        if (isPress)
        {
            m_numState = 1;
            m_pressTime = 0;
        }
        else
        {
            m_numState = 0;
        }
    }

    void OnClick_SubNum(GameObject go)
    {
        // The quantity never goes below 1.
        m_curNum = Mathf.Max(1, --m_curNum);
        m_makingNum.value = m_curNum.ToString();
    }

    void OnClick_AddNum(GameObject go)
    {
        // Capped at m_maxNum. For example, at 3 with a maximum of 3 it stays 3.
        m_curNum = Mathf.Min(m_maxNum, ++m_curNum);
        m_makingNum.value = m_curNum.ToString();
    }

    void OnClick_MaxNum(GameObject go)
    {
        m_curNum = m_maxNum;
        m_makingNum.value = m_curNum.ToString();
    }

    /// <summary>
    /// Clamps typed text to the range 1 to m_maxNum. Text that does not parse becomes 0 and then 1,
    /// and "99" with a maximum of 3 becomes 3.
    /// </summary>
    void OnInputChanged()
    {
        int inputNum;
        int.TryParse(m_makingNum.value, out inputNum);
        m_curNum = Mathf.Min(m_maxNum, Mathf.Max(1, inputNum));
        m_makingNum.value = m_curNum.ToString();
    }

    /// <summary>
    /// Starts the timed crafting run. OnUpdate fills the bar over m_makingCD seconds and then sends
    /// the request.
    /// </summary>
    void OnClick_SureMake(GameObject go)
    {
        m_makingLoading.SetActive(true);
        m_begingMaking = true;
        m_makingProgress.value = 0;
        m_makingTime = 0;
        m_makingCD = Singleton<LifeSkillManager>.Instance.GetSkillCD(m_curPage);
        LoadModel();
        m_subPageMaking.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the bar. A request already sent by OnUpdate is not affected.
    /// </summary>
    void OnClick_CancelMake(GameObject go)
    {
        m_makingLoading.SetActive(false);
        m_begingMaking = false;
    }

    void OnClick_CloseMakingResultPage(GameObject go)
    {
        m_subPageMakingResult.gameObject.SetActive(false);
    }

    void OnClick_ShowDailyExpHelpInfo(GameObject go)
    {
        m_helpText.gameObject.SetActive(true);
    }

    void OnClick_HideDailyExpHelpInfo(GameObject go)
    {
        m_helpText.gameObject.SetActive(false);
    }

    void OnClick_AddSpirit(GameObject go)
    {
        LifeSkillBuySpiritPanel.Open(true);
    }

    void OnClick_ShowTime(GameObject go)
    {
        LifeSkillSpiritTimePanel.Open();
    }

    bool m_autoHunt;
    bool m_needSaveAutoHunt;

    /// <summary>
    /// Records the toggle state. OnPreDestroy saves it only if this flag is set.
    /// </summary>
    void OnClick_ChangeAutoHuntState(GameObject go)
    {
        m_autoHunt = go.GetComponent<UIToggle>().value;
        m_needSaveAutoHunt = true;
    }

    /// <summary>
    /// Becomes true on the first InitPage call and is never reset. ApplyInitPage runs only after it
    /// is set.
    /// </summary>
    bool setData = false;

    /// <summary>
    /// Lays the list out again and scrolls it back to its start.
    /// </summary>
    private void ResetGridOrScrollView(Transform list)
    {
        if (list == null)
        {
            return;
        }
        // Both components are optional: a list may have a grid, a scroll view, both or neither.
        UIGrid gridComponent = list.GetComponent<UIGrid>();
        if (gridComponent != null)
        {
            gridComponent.Reposition();
        }
        UIScrollView scrollViewComponent = list.GetComponent<UIScrollView>();
        if (scrollViewComponent != null)
        {
            scrollViewComponent.ResetPosition();
        }
    }
}
