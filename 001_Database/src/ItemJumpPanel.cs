/*
 * Shows a popup of the places where an item or piece of equipment can be obtained, with one icon
 * per source menu that is currently active, and opens that menu when an icon is clicked.
 * CheckItemAndJump, ItemJump and ItemJump_0 all lead into Jump. Jump either stores the config on a
 * panel that is still loading, for OnUIResLoaded to build later, or rebuilds a panel that is
 * already shown. SetJumpInfo and SetEquipInfo fill the name label and pass the source table to
 * SetBaseInfo, which lays out the buttons. JumpFunc skips the popup and opens the first active
 * source directly.
 */
using UnityEngine;
using Common;
using Database;
using Goods;
using Locale;

public class ItemJumpPanel : UIScene
{
    private Transform offsetTrs;
    private UILabel itemName;
    private GameObject parent;
    private GameObject clone;
    private UISprite iconSpr;
    private UILabel iconName;
    private UISprite bgSpr;
    private Vector3 m_parentBasePos;
    public UILabel m_title;
    private bool jumpToDailyGoddessTab;
    private bool m_isItem;
    private UIPanelName[] m_panelNames;
    private Cfgitem m_itemDb;
    private Cfgequipment m_equipDb;

    /// <summary>
    /// Reuses the instance UIManager already holds and only reactivates its root; the prefab is
    /// loaded only when no instance exists.
    /// </summary>
    public static ItemJumpPanel Open()
    {
        ItemJumpPanel panel = UIManager.Instance.FindUISceneByType<ItemJumpPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<ItemJumpPanel>("UI/Panel/UIToos/ItemJumpPanel");
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        return panel;
    }

    /// <summary>
    /// Returns true when the player holds fewer than needNum, after showing the popup or, if none
    /// could be shown, a "not enough" prompt. Returns false when the amount is enough, and then
    /// nothing is shown. A negative itemId denotes a wealth type: its amount is read with the other
    /// GetItemNum mode, then the id becomes that currency's item id. Example: needNum 5 with 3 held
    /// returns true.
    /// </summary>
    public static bool CheckItemAndJump(int itemId, int needNum, params UIPanelName[] panelName)
    {
        uint itemCanUseNum = 0;
        if (itemId > 0)
        {
            itemCanUseNum = (uint)BackpackInfoManager.GetItemNum(0, itemId, false);
        }
        else
        {
            itemCanUseNum = (uint)BackpackInfoManager.GetItemNum(1, -itemId, true);
            itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
        }

        if (itemCanUseNum < needNum)
        {
            if (!ItemJump(itemId, panelName))
            {
                Cfgitem itemDb = Cfgitem.GetFromDict(itemId);
                // If the item has no config, the prompt text is empty.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, itemDb == null ? "" : string.Format(TextManager.GetText_S(TextDef.notEnough), itemDb.name),
                    null, null, 0, MsgPriority.Low);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set by Jump before the panel finishes loading; OnUIResLoaded reads it to show or hide the
    /// title.
    /// </summary>
    private bool m_showTitle = true;
    /// <summary>
    /// ItemJump and ItemJump_0 differ only in whether the popup title is shown.
    /// </summary>
    public static bool ItemJump(int itemId, params UIPanelName[] panelNames)
    {
        return Jump(itemId,true, panelNames);
    }
    public static bool ItemJump_0(int itemId, params UIPanelName[] panelNames)
    {
        return Jump(itemId,false, panelNames);
    }
    /// <summary>
    /// Ids below 30000 are looked up in the item table and the rest in the equipment table; a
    /// negative id is first mapped from a wealth type. Returns false when there is no config or no
    /// source table.
    /// </summary>
    private static bool Jump(int itemId, bool showTitle = true,params UIPanelName[] panelNames)
    {
        bool isJump = false;
        //特殊物品处理
        if (itemId < 0)
        {
            itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
        }

        if (itemId < 30000) //物品
        {
            Cfgitem itemDb = Cfgitem.GetFromDict(itemId);
            if (itemDb != null)
            {
                if (itemDb.ItemJump == null) return false;
                ItemJumpPanel panel = ItemJumpPanel.Open();
                if (panel != null)
                {
                    panel.jumpToDailyGoddessTab = itemId == 33;
                    // A panel that has not loaded cannot build buttons yet, so the config is
                    // stored on its fields for OnUIResLoaded. The return value here is only a
                    // pre-count of active sources, and the popup is closed with a prompt when that
                    // count is zero. Example: two rows with one active menu give activeNum 1 and
                    // return true.
                    if (!panel.hasLoaded || panel.hasClosed)
                    {
                        panel.m_showTitle = showTitle;
                        panel.m_itemDb = itemDb;
                        panel.m_panelNames = panelNames;
                        panel.m_isItem = true;
                        int[,] infos = null;
                        if (itemDb == null || (infos = itemDb.ItemJump) == null)
                        {
                            return false;
                        }
                        int activeNum = 0;
                        for (int i = 0; i < infos.GetLength(0); i++)
                        {
                            if (MainMenuPanel.IsActiveMenuActive(infos[i, 0], infos[i, 1]))
                            {
                                activeNum++;
                            }
                        }
                        if(activeNum > 0)
                        {
                            return true;
                        }
                        else
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.resource_getPathFail),
                                null, null, 0, MsgPriority.Low);
                            UIManager.Instance.CloseScene(panel);
                            return false;
                        }
                                 
                    }
                    else
                    {
                        // A panel that has already loaded is rebuilt in place, and the result says
                        // whether any button was created.
                        isJump = panel.SetJumpInfo(itemDb, panelNames);
                    }
                }
            } 
        }
        else //装备
        {
            Cfgequipment equipDb = Cfgequipment.GetFromDict(itemId);
            if (equipDb != null)
            {
                if (equipDb.ItemJump == null) return false;
                ItemJumpPanel panel = ItemJumpPanel.Open();
                if (panel != null)
                {
                    panel.jumpToDailyGoddessTab = itemId == 33;
                    if (!panel.hasLoaded || panel.hasClosed)
                    {
                        panel.m_showTitle = showTitle;
                        panel.m_equipDb = equipDb;
                        panel.m_panelNames = panelNames;
                        // Tells OnUIResLoaded to call SetEquipInfo instead of SetJumpInfo.
                        panel.m_isItem = false;
                        int[,] infos = null;
                        if (equipDb == null || (infos = equipDb.ItemJump) == null)
                        {
                            return false;
                        }
                        int activeNum = 0;
                        for (int i = 0; i < infos.GetLength(0); i++)
                        {
                            if (MainMenuPanel.IsActiveMenuActive(infos[i, 0], infos[i, 1]))
                            {
                                activeNum++;
                            }
                        }
                        if (activeNum > 0)
                        {
                            return true;
                        }
                        else
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.resource_getPathFail),
                                null, null, 0, MsgPriority.Low);
                            UIManager.Instance.CloseScene(panel);
                            return false;
                        }
                        
                    }
                    else
                    {
                        isJump = panel.SetEquipInfo(equipDb, panelNames);
                    }
                }
            }
        }

        return isJump;
    }


    /// <summary>
    /// Caches the widgets by path under Anchor/Offset, then builds the buttons from what Jump
    /// stored. Jump must therefore set m_isItem, m_itemDb or m_equipDb, and m_panelNames before
    /// loading finishes.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        offsetTrs = rootTransform.FindChild("Anchor/Offset");
        itemName = offsetTrs.FindChild("ItemName").GetComponent<UILabel>();
        parent = offsetTrs.FindChild("Tips").gameObject;
        m_parentBasePos = parent.transform.localPosition;
        clone = offsetTrs.FindChild("Clone").gameObject;
        iconSpr = clone.GetComponent<UISprite>();
        iconName = clone.transform.FindChild("Label").GetComponent<UILabel>();
        bgSpr = offsetTrs.FindChild("Bg").GetComponent<UISprite>();
        m_title = offsetTrs.FindChild("Title").GetComponent<UILabel>();
        m_title.gameObject.SetActive(m_showTitle);
        UIEventListener.Get(offsetTrs.FindChild("CloseBtn").gameObject).onClick = delegate(GameObject _go)
        {
            UIManager.Instance.CloseScene(this);
        };

        if (m_isItem)
            SetJumpInfo(m_itemDb,m_panelNames);
        else
            SetEquipInfo(m_equipDb, m_panelNames);
    }

    private bool SetJumpInfo(Cfgitem itemDb, params UIPanelName[] panelNames)
    {
        int[,] infos = null;
        if (itemDb == null || (infos = itemDb.ItemJump) == null)
        {
            return false;
        }

        // Remembered for the shop or exchange panel that a button may open; equipment sets it to 0
        // instead.
        m_itemID = itemDb.id;

        itemName.text = itemDb.name;
        itemName.color = Goods.GoodsValue.GetColor(itemDb.quality);
        return SetBaseInfo(infos,panelNames);
    }

    private bool SetEquipInfo(Cfgequipment itemDb, params UIPanelName[] panelNames)
    {   
        if (itemDb == null || itemDb.ItemJump == null)
        {
            return false;
        }
        int[,] infos = itemDb.ItemJump;
        m_itemID = 0;
        itemName.text = itemDb.Name;
        itemName.color = Goods.GoodsValue.GetColor(itemDb.QualityType);
        return SetBaseInfo(infos, panelNames);
    }
    /// <summary>
    /// Static, so every instance and every click callback built earlier share it; the shop and
    /// exchange branches reset it to 0 after handing it over.
    /// </summary>
    private static int m_itemID = 0;
    /// <summary>
    /// Each row of info is read as menu type, menu sub type and, for shops, a shop parameter in
    /// column 2. The clone template is shown and set to each active menu's icon and name, then
    /// copied under parent. Each copy therefore keeps the icon and text that were set just before
    /// it was made.
    /// </summary>
    private bool SetBaseInfo(int[,] info, params UIPanelName[] panelNames)
    {
        bool isJumpAble = false;
        clone.SetActive(true);
        Vector3 pos = Vector3.zero;
        // Removes the buttons from a previous build; clone is not a child of parent, so it is
        // kept.
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            Destroy(parent.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < info.GetLength(0); i++)
        {
            if (MainMenuPanel.IsActiveMenuActive(info[i, 0], info[i, 1]))
            {
                CfgmainMenu menuDb = CfgmainMenu.Get(info[i, 0]);
                if (menuDb != null)
                {
                    UIResourPath.SetAllSprite(ResourceType.MainMenu, iconSpr, "MenuIcon_" + menuDb.icon);
                    iconName.text = menuDb.Name;
                    GameObject quick = NGUITools.AddChild(parent, clone);
                    if (quick != null)
                    {
                        // The row index is stored on the button so the callback reads its own row
                        // and not the loop variable.
                        UIEventListener.Get(quick).parameter = i;
                        UIEventListener.Get(quick).onClick = delegate(GameObject _go)
                        {
                            int index = (int)UIEventListener.Get(_go).parameter;
                            UIManager.Instance.CloseScene(this);
                            ImproveFoece.ImproveForcePanel.Close();
                            // Checked again because the menu may have become inactive between
                            // building the button and clicking it.
                            if (MainMenuPanel.IsActiveMenuActive(info[index, 0], info[index, 1]))
                            {
                                if (info[index, 0] == (int)TMenuType.Shop)  //商店
                                {
                                    if (info[index, 1] == (int)MenuNormalType.NORMAL_SHOP)
                                    {
                                        Shop.ShopPanel.SetOpenParam(info[index, 2], m_itemID);
                                    }
                                    else if (info[index, 1] == (int)MenuNormalType.NORMAL_SECRET_SHOP)
                                    {
                                        Shop.SecretShop.m_openSelectItem = m_itemID;
                                    }
                                    
                                    m_itemID = 0;
                                }
                                else if (info[index, 0] == (int)TMenuType.ResExchange)  //资源交换
                                {
                                    ResExchangePanel.m_openSelectItemID = m_itemID;
                                    m_itemID = 0;
                                }
                                MainMenuPanel.MainMenuFunc((TMenuType)info[index, 0], info[index, 1]);
                            }
                            else
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.resource_getPathFail),
                                null, null, 0, MsgPriority.Low);
                            }
                        };
                        // Buttons are 130 apart, so after the loop pos.x is 130 times the number
                        // of buttons.
                        quick.transform.localPosition = pos;
                        pos.x += 130;
                    }
                }
            }
        }
        // No button was added, so the popup closes and a "no source" prompt is shown.
        if (pos == Vector3.zero)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.resource_getPathFail),
                null, null, 0, MsgPriority.Low);
            UIManager.Instance.CloseScene(this);
            isJumpAble = false;
        }
        else
        {
            isJumpAble = true;
        }
        clone.SetActive(false);
        // Example: three buttons leave pos.x at 390, so the background is 430 wide; one button
        // gives 170, which is raised to the 300 minimum.
        int width = (int)pos.x + 40;
        bgSpr.width = width > 300 ? width : 300;
        // After this, pos.x is the distance from the first button to the last, e.g. 260 for three
        // buttons. Shifting by half of it, 130, centres the row; one button gives no shift.
        pos.x -= 130;
        // This offsets from the position the row had when the prefab loaded, so each rebuild sets
        // it absolutely.
        parent.transform.localPosition = m_parentBasePos - pos / 2;

        return isJumpAble;
    }

    /// <summary>
    /// Opens the first row whose menu is active and returns; if no row is active, an error is
    /// logged. Does nothing for a null or empty table.
    /// </summary>
    public static void JumpFunc(int[,] jumpPath)
    {
        int[,] infos;
        if ((infos = jumpPath) == null) return;
        if (infos.GetLength(0) <= 0) return;

        for (int i = 0; i < infos.GetLength(0); i++)
        {
            if (MainMenuPanel.IsActiveMenuActive(infos[i, 0], infos[i, 1]))
            {
                // ImproveForcePanel is closed before the menu is checked again and opened.
                ImproveFoece.ImproveForcePanel.Close();
                if (MainMenuPanel.IsActiveMenuActive(infos[i, 0], infos[i, 1]))
                {
                    MainMenuPanel.MainMenuFunc((TMenuType)infos[i, 0], infos[i, 1]);
                    return;
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.resource_getPathFail),
                        null, null, 0, MsgPriority.Low);
                }
            }
        }
        Debug.LogError("ID 为 {0} 的Item似乎没有配置有效的获取途径，或者在目前游戏进度在配置中没有激活的获取途径！");
    }
}
