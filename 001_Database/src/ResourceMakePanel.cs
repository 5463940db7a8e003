/*
 * Hosts the crafting screen, which has three sub-panels: items, equipment and runes. Each is a
 * component on a same-named child of Content and is opened by a main toggle with the same name.
 * Open creates or reactivates the screen and selects a page. The page is applied only after the UI
 * has loaded, so a page requested early waits in openPage and is applied at the end of
 * OnUIResLoaded. ResourceMakeManager calls UpdatePrompt and UpdateRedPoint on this screen after
 * crafting results arrive.
 */
using Common;
using UnityEngine;
using Database;
using static Common.Global;
using Network;
using PelroTo;

public class ResourceMakePanel : MaximizeBasePanel
{
    public enum ResourcePage
    {
        /// <summary>
        /// 注: 提供给外部打开指定页签的页面
        /// </summary>
        Items,
        /// <summary>
        /// 装备合成
        /// </summary>
        Equips,
        /// <summary>
        /// 符文合成
        /// </summary>
        Runes,
    }

    /// <summary>
    /// The page to select. Its enum name is also the name of the toggle that ApplyOpenPage looks
    /// up.
    /// </summary>
    private ResourcePage openPage = ResourcePage.Equips;  // 打开指定的panel

    private Transform contentTrs;
    public MakeItemsPanel m_makeItemsPanel;
    public MakeEquipsPanel m_makeEquipsPanel;
    private MakeRunesPanel m_makeRunesPanel;
    /// <summary>
    /// 打开装备合成界面
    /// </summary>
    public static ResourceMakePanel Open(ResourcePage page = ResourcePage.Equips)
    {
        // An existing screen is shown again rather than opening a second one.
        ResourceMakePanel resMakePanel = UIManager.Instance.FindUISceneByType<ResourceMakePanel>(true);
        if (null == resMakePanel)
        {
            resMakePanel = UIManager.Instance.OpenScene<ResourceMakePanel>("UI/Panel/ResExchangePanel/CompoundPanel");
        }
        else
        {
            resMakePanel.rootGameObject.SetActive(true);
        }

        resMakePanel.SetOpenPage(page);
        return resMakePanel;
    }

    public static ResourceMakePanel OpenWithRune()
    {
        return Open(ResourcePage.Runes);
    }

    /// <summary>
    /// 关闭装备合成界面
    /// </summary>
    public static void Close()
    {
        // Does nothing when no crafting screen is open.
        ResourceMakePanel resMakePanel = UIManager.Instance.FindUISceneByType<ResourceMakePanel>(false);
        if (null != resMakePanel)
        {
            UIManager.Instance.CloseScene(resMakePanel);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        contentTrs = m_panelOffset.FindChild("Content");
        m_makeItemsPanel = UnityUtils.RequireComponent<MakeItemsPanel>(contentTrs.FindChild("Items").gameObject);
        m_makeEquipsPanel = UnityUtils.RequireComponent<MakeEquipsPanel>(contentTrs.FindChild("Equips").gameObject);
        m_makeRunesPanel = UnityUtils.RequireComponent<MakeRunesPanel>(contentTrs.FindChild("Runes").gameObject);
        UpdateRedPoint();

        VFXManager.Instance.PreloadPrefab("ui/vfx_25_69", true);

        // Runs last so that the toggle click it triggers reaches sub-panels that are already set
        // up.
        ApplyOpenPage();
    }

    protected void SetOpenPage(ResourcePage _page)
    {
        openPage = _page;
        ApplyOpenPage();
    }

    protected void ApplyOpenPage()
    {
        // Before loading the toggles do not exist, so OnUIResLoaded calls this again once they do.
        if (!hasLoaded || hasClosed)
        {
            return;
        }

        UIToggle main = m_mainToggleList.Find(openPage.ToString()).GetComponent<UIToggle>();
        if (main != null)
        {
            main.value = true;
            // Called right after the toggle is set so that the selected sub-panel builds its list
            // now.
            OnClick_MainToggle(main.gameObject);
        }
    }

    /// <summary>
    /// Each page's toggle is allowed only when its menu is active; any other name is refused.
    /// </summary>
    protected override bool CheckFunction(bool isMain, GameObject go)
    {
        string checkName = go.name;
        if (checkName.Equals("Items"))
        {
            return MainMenuPanel.IsMenuActive(TMenuType.ResourceMake_Item);
        }
        else if (checkName.Equals("Equips"))
        {
            return MainMenuPanel.IsMenuActive(TMenuType.ResourceMake_Equip);
        }
        else if (checkName.Equals("Runes"))
        {
           return MainMenuPanel.IsMenuActive(TMenuType.Rune);
        }
        return false;
    }

    protected override void InitData()
    {
        base.InitData();
    }

    protected override void InitEvent()
    {
        base.InitEvent();
    }

    protected override void OnClick_MainToggle(GameObject go)
    {
        base.OnClick_MainToggle(go);
        string checkName = go.name;
        // These names match the "Items"/"Equips"/"Runes" toggle names used in CheckFunction
        // and ApplyOpenPage.
        if (checkName == "Items")
        {
            m_makeItemsPanel.InitItemList();
        }
        else if (checkName == "Equips")
        {
            m_makeEquipsPanel.InitEquipmentList();
        }
        else if (checkName == "Runes")
        {
            // Rebuilds the grouped rune list from scratch each time the tab is clicked.
            m_makeRunesPanel.InitItemList();
        }
    }

    protected override void OnClick_SubToggle(GameObject go)
    {
        base.OnClick_SubToggle(go);
    }

    public void UpdateRedPoint()
    {
        //打开时刷新提示
        Transform makeTranEquip = m_mainToggleList.FindChild("Equips/Prompt");
        // Only the Equips toggle gets a red point. Its Prompt child is shown at scale one when any
        // equipment recipe in the player's level window can be crafted.
        makeTranEquip.localScale =  Singleton<ResourceMakeManager>.Instance.UpdateEquipRedPoint() ? Vector3.one : Vector3.zero;
    }

    public void UpdatePrompt(int id)
    {
        CfgItemTinker tinker = CfgItemTinker.Get(id);
        // Routes by recipe type: 0 goes to items, 1 to equipment and 2 to runes.
        if (tinker != null)//网络消息来源标志
        {
            if (tinker.sourceType == 0)
            {
                //刷新当前提示界面
                if (null != m_makeItemsPanel)
                {
                    m_makeItemsPanel.UpdatePrompt(tinker);
                }
            }
            else if (tinker.sourceType == 1)
            {
                //刷新当前提示界面	
                if (null != m_makeEquipsPanel)
                {
                    m_makeEquipsPanel.UpdateDetail();
                }
            }
            else if (tinker.sourceType == 2)
            {
                //刷新当前提示界面	
                if (null != m_makeRunesPanel)
                {
                    m_makeRunesPanel.UpdatePrompt(tinker);
                }
            }

            // Whatever the type, the item and rune lists then both refresh every row's prompt.
            if (null != m_makeItemsPanel)
            {
                m_makeItemsPanel.UpdateAllItemPrompt();
            }

            if (null != m_makeRunesPanel)
            {
                m_makeRunesPanel.UpdateAllItemPrompt();
            }
        }
    }

    protected override void OnPreDestroy()
    {
    }
}
