/*
 * Builds an equipment exchange screen with two lists: groups of exchange offers that suit the
 * player's career and level, and the offers inside the chosen group. OnStart finds the widgets,
 * wires the buttons and the global close-panel signal, and then builds one group row per config
 * entry; building the row at index 0 selects it, which fills the item list. Item rows are kept as
 * children of m_equipItemList and are reused or hidden, never destroyed, when another group is
 * chosen. Each row holds its Cfgsourceshop in UICustomDataHolder, and its button holds the code
 * returned by SetNeeds, which OnClick_GetEquip reads to either jump to another panel or ask for
 * confirmation. A jump hides this panel and records the target panel's name, so OnClosePanel can
 * show and refresh it again when that panel closes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Common;

using Database;
using PelnoTra;
using JsonFx;
using JsonFx.Json;
using Network;
using Network.Messages;
using UICommon;
using Locale;
using UnityEngine;



/// <summary>
/// A UIScene whose setup runs in OnStart and whose signal subscription is undone in OnPreDestroy;
/// all row state lives in the child transforms and their data holders, not in fields.
/// </summary>
public class FixedEquipExchangePanel : UIScene
{
    /// <summary>
    /// Vertical step between group rows; row n is placed at m_levelStartPos minus n times this, so
    /// index 2 sits 170 units below the start.
    /// </summary>
    private UnityEngine.Vector3 m_levelHeight = new UnityEngine.Vector3(0f, 85f, 0f);
    /// <summary>
    /// Vertical step between item rows; index 3 lands 375 units below m_itemStartPos.
    /// </summary>
    private UnityEngine.Vector3 m_itemHeight = new UnityEngine.Vector3(0f, 125f, 0f);
    private UnityEngine.Vector3 m_levelStartPos = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 m_itemStartPos = UnityEngine.Vector3.zero;

    private Transform m_closeBtn;
    private Transform m_questionBtn;

    private Transform m_equipLevelList;
    private Transform m_equipItemList;

    /// <summary>
    /// Set by OpenDirectPanel to the panel it opened; OnClosePanel compares against it, and it
    /// stays empty until a jump happens.
    /// </summary>
    private string m_panelName = string.Empty;

    protected override void OnStart()
    {
        var offsetRootT = NGUITools.FindChild(rootTransform, "Anchor/Offset");

        m_closeBtn = NGUITools.FindChild(offsetRootT, "Close_Button");
        m_questionBtn = NGUITools.FindChild(offsetRootT, "Question_Button");

        m_equipLevelList = NGUITools.FindChild(offsetRootT, "EquipOfLevel/Panel/List");
        m_equipItemList = NGUITools.FindChild(offsetRootT, "EquipItem/Panel/List");

        UIEventListener.Get(m_closeBtn.gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_questionBtn.gameObject).onClick += OnClick_Question;

        // Removed again in OnPreDestroy; without that, the global signal would keep calling into a
        // destroyed panel.
        Game.Sig.scene.slot_ClosePanel += OnClosePanel;

        LoadEquipLevelList();
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.scene.slot_ClosePanel -= OnClosePanel;
    }

    /// <summary>
    /// Reacts only when the panel this screen jumped to closes, then shows this screen again and
    /// redraws every item row, because materials or exchange counts may have changed while it was
    /// hidden.
    /// </summary>
    void OnClosePanel(string panelName)
    {
        if (m_panelName == panelName)
        {
            rootGameObject.SetActive(true);
            EquipItemChangeState();
        }
    }

    void FillString()
    {
        NGUITools.FindChildComponent<UILabel>(rootTransform, "Anchor/Offset/BG/Title").text = TextManager.GetText_S(TextDef.equipExchange_title);
    }

    void OnClick_Close(GameObject go)
    {
        CloseSelf();
    }

    void OnClick_Question(GameObject go)
    {

    }

    //装备部分
    public void LoadEquipLevelList()
    {
        // With no role properties nothing is built, and the group list stays empty.
        RolePropertyComponent rpf = LPersistentData.props;

        if (null != rpf)
        {
            int career = rpf.GetBaseProp<int>(RolebaseAttribute.Career);
            int lpLevel = rpf.GetBaseProp<int>(RolebaseAttribute.Level);

            int selectGroupId = 0;

            // The selected group id comes out through the out parameter but is not used; the first
            // entry of the list is what gets selected.
            List<Cfgsourceshop> shopList = Cfgsourceshop.GetCareerEquip(career, lpLevel, out selectGroupId);
            if (null != shopList)
            {
                // Walks backwards, but each row is placed by its list index, so shopList[0] is
                // built last, sits at the start position and is auto-selected; with three entries,
                // rows land at 0, -85 and -170 while the child order is reversed.
                for (int i = shopList.Count - 1; i >= 0; i--)
                {
                    var childGo = LoadEquipLevelRes();
                    if (null != childGo)
                    {
                        InitEquipLevel(childGo, shopList[i], i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the row prefab synchronously on every call; returns null when the asset is missing,
    /// and the caller then skips that entry.
    /// </summary>
    private GameObject LoadEquipLevelRes()
    {
        GameObject go = null;

        UnityEngine.Object prefab = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/FixedEquipExchange/EquipLevel");
        if (prefab != null)
            go = UnityEngine.Object.Instantiate(prefab) as GameObject;

        return go;
    }

    private void InitEquipLevel(GameObject go, Cfgsourceshop shop, int index)
    {
        if (null != go && null != shop)
        {
            var childT = go.transform;

            childT.parent = m_equipLevelList;
            childT.localEulerAngles = Vector3.zero;
            childT.localScale = Vector3.one;
            childT.localPosition = m_levelStartPos - index * m_levelHeight;
            // The group id becomes the object name, and the full config goes into the data holder
            // below, which OnClick_SelectGroup and EquipGroupNumChange read back.
            childT.name = shop.Sub_Groupid.ToString();

            UICustomDataHolder.Get(go).data = shop;
            UIEventListener.Get(go).onClick += OnClick_SelectGroup;

            SetGroupData(childT, shop);

            // Only the row at list index 0 triggers a selection, so the item list is filled
            // exactly once while the group list is built.
            if (index == 0)
            {
                OnClick_SelectGroup(go);
            }
        }
    }

    /// <summary>
    /// The checked and the unchecked label get the same text, so the name looks the same whether or
    /// not the toggle is on.
    /// </summary>
    void SetGroupData(Transform trans, Cfgsourceshop shop)
    {
        if (null != trans && null != shop)
        {
            NGUITools.FindChildComponent<UILabel>(trans, "Checkmark/NameAndProccess").text = shop.name;
            NGUITools.FindChildComponent<UILabel>(trans, "NameAndProccess").text = shop.name;
        }
    }
    //排序
    int SortItem(Cfgsourceshop a, Cfgsourceshop b)
    {
        if (null != a && null != b)
            return a.ordernum - b.ordernum;
        return 0;
    }
    /// <summary>
    /// Sets the toggle explicitly so the row looks selected even when this is called from code
    /// rather than a click, then rebuilds the item list for that group.
    /// </summary>
    void OnClick_SelectGroup(GameObject go)
    {
        go.transform.GetComponent<UIToggle>().value = true;

        var shop = UICustomDataHolder.Get(go).data as Cfgsourceshop;
        if (null != shop)
        {
            LoadEquipItemList(shop.Sub_Groupid);
        }
    }

    private void LoadEquipItemList(int groupId)
    {
        // Scrolls the item list back to the top before rows are swapped, so a new group starts at
        // its first offer.
        ResetScrollPanelPos();

        RolePropertyComponent rpf = LPersistentData.props;

        if (null != rpf)
        {
            int lpLevel = rpf.GetBaseProp<int>(RolebaseAttribute.Level);

            List<Cfgsourceshop> shopList = Cfgsourceshop.GetGroupEquip(groupId);
            shopList.Sort(SortItem);

            // Existing children are reused first. With 5 children and 3 entries, rows 0 to 2 are
            // refilled and rows 3 and 4 are hidden (mustAdd is 2). With 2 children and 4 entries,
            // 2 rows are refilled and 2 new ones are made at indexes 2 and 3.
            int childCount = m_equipItemList.childCount;
            int listCount = 0;

            if (null != shopList)
                listCount = shopList.Count;

            int mustAdd = (childCount > listCount) ? (childCount - listCount) : 0;

            for (int i = 0; i < listCount; i++)
            {
                GameObject childGo = null;
                if (i < childCount)
                {
                    childGo = m_equipItemList.GetChild(i).gameObject;
                    childGo.SetActive(true);

                    // A reused row keeps its position and its click listener; only its name, data
                    // and visuals are refreshed.
                    ReLoadEquipItem(childGo, shopList[i], lpLevel);
                }
                else
                {
                    childGo = LoadEquipItemRes();
                    // New rows are appended after the existing children, so index i matches their
                    // place in the list; a null prefab leaves that slot out.
                    InitEquipItem(childGo, shopList[i], i, lpLevel);
                }
            }

            if (mustAdd > 0)
            {
                for (int j = listCount; j < childCount; j++)
                {
                    // Surplus rows are only deactivated so later groups can reuse them; they keep
                    // their old data holders.
                    m_equipItemList.GetChild(j).gameObject.SetActive(false);
                }
            }
        }
    }

    private void ResetScrollPanelPos()
    {
        //拖动控制器
        var scrollV = m_equipItemList.parent.GetComponent<UIScrollView>();
        if (null != scrollV)
        {
            // Resets the drag amount on both axes to zero without a spring, which jumps straight
            // to the start of the list.
            scrollV.SetDragAmount(0f, 0f, false);
        }
    }

    private GameObject LoadEquipItemRes()
    {
        GameObject go = null;

        UnityEngine.Object prefab = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/FixedEquipExchange/EquipItem");
        if (prefab != null)
            go = UnityEngine.Object.Instantiate(prefab) as GameObject;

        return go;
    }

    private void InitEquipItem(GameObject go, Cfgsourceshop shop, int index, int lpLevel)
    {
        if (null != go && null != shop)
        {
            var childT = go.transform;

            childT.parent = m_equipItemList;
            childT.localEulerAngles = Vector3.zero;
            childT.localScale = Vector3.one;
            childT.localPosition = m_itemStartPos - index * m_itemHeight;
            // The shop id becomes the row name, while the config object itself goes into the data
            // holder that EquipItemChangeState and OnClick_GetEquip read.
            childT.name = shop.id.ToString();

            UICustomDataHolder.Get(go).data = shop;

            SetEquipItemData(go, shop, lpLevel);

            // The exchange listener is added only when a row is created, so reused rows never
            // collect duplicate handlers.
            AddListenToGetItemBtn(go);
        }
    }

    private void ReLoadEquipItem(GameObject go, Cfgsourceshop shop, int lpLevel)
    {
        if (null != go && null != shop)
        {
            go.transform.name = shop.id.ToString();

            UICustomDataHolder.Get(go).data = shop;

            SetEquipItemData(go, shop, lpLevel);
        }
    }

    /// <summary>
    /// Fills a row's icon, name, level and combat text, then picks the button state. With no
    /// exchanges left the button is swapped for the exchanged label. Otherwise the SetNeeds code
    /// decides the caption: 0 means exchange, negative means a currency entry and positive means a
    /// material; a level below the requirement then disables the button.
    /// </summary>
    private void SetEquipItemData(GameObject go, Cfgsourceshop shop, int lpLevel)
    {
        if (null != go && null != shop)
        {
            var childT = go.transform;
            var dbItem = Cfgequipment.GetFromDict(shop.itemid);

            if (null != dbItem)
            {
                SetItemIcon(childT.Find("IconPoint"), shop);

                NGUITools.FindChildComponent<UILabel>(childT, "Info/Name").text = dbItem.Name;

                // For example, a player at level 40 and an offer needing 45 give false, so the red
                // level text is used.
                bool levelFit = lpLevel >= shop.level;
                NGUITools.FindChildComponent<UILabel>(childT, "Info/Level").text =
                    string.Format(levelFit
                    ? TextManager.GetText_S(TextDef.equipExchange_level)
                    : TextManager.GetText_S(TextDef.equipExchange_redLevel), shop.level);

                NGUITools.FindChildComponent<UILabel>(childT, "Info/Combat").text =
                    string.Format(TextManager.GetText_S(TextDef.equipExchange_combat),
                    (int)ForceCalculator.GetEquipForce(shop.itemid, shop.Quality, true));
                
                var btn = NGUITools.FindChild(childT, "BtnPoint/Button");
                var has = NGUITools.FindChild(childT, "BtnPoint/AlreadyHave");

                var need1 = NGUITools.FindChild(childT, "Info/Need1");
                var need2 = NGUITools.FindChild(childT, "Info/Need2");
                if (!Singleton<FixedEquipExchangeLogic>.Instance.EquipHaveExChangeTimes(shop.id))
                {
                    // Even with no exchanges left, the cost slots are still filled so the row
                    // shows what it costs.
                    EquipItemExChangedDesc(childT);
                    SetNeeds(childT, shop.payItem);
                }
                else
                {
                    has.gameObject.SetActive(false);
                    btn.gameObject.SetActive(true);

                    UILabel label = NGUITools.FindChildComponent<UILabel>(btn, "Desc");

                    int retIdx = 0;
                    retIdx = SetNeeds(childT, shop.payItem);
                    // Removed before it might be added again, so repeated refreshes never stack
                    // the no-money handler; OnClick_GetEquip stays attached as well.
                    UIEventListener.Get(btn.gameObject).onClick -= OnChick_NoMoney;

                    if (0 != retIdx)
                    {
                        if (retIdx < 0)
                        {
                            label.text = TextManager.GetText_S(TextDef.equipExchange_getRes);
                            UIEventListener.Get(btn.gameObject).onClick += OnChick_NoMoney;
                        }
                        else
                        {
                            label.text = TextManager.GetText_S(TextDef.equipExchange_getMatrial);
                        }
                    }
                    else
                    {
                        label.text = TextManager.GetText_S(TextDef.equipExchange_toExchange);
                    }

                    // A level that is too low disables the collider, greys the button and
                    // overrides the caption; the early return leaves the button's stored code
                    // unchanged, but the disabled collider blocks clicks.
                    if (!levelFit)
                    {
                        (btn.GetComponent<BoxCollider>()).enabled = false;
                        NGUITools.FindChildComponent<UISprite>(btn, "Background").color = Color.gray;
                        label.text = TextManager.GetText_S(TextDef.equipExchange_levelLower);
                        return;
                    }
                    else
                    {
                        (btn.GetComponent<BoxCollider>()).enabled = true;
                        NGUITools.FindChildComponent<UISprite>(btn, "Background").color = Color.white;
                        // OnClick_GetEquip unboxes this value as an int to decide between a jump
                        // and the confirmation box.
                        UICustomDataHolder.Get(btn.gameObject).data = retIdx;
                    }
                }
            }
        }
    }

    private void AddListenToGetItemBtn(GameObject itemGo)
    {
        if (null != itemGo)
        {
            UIEventListener.Get((itemGo.transform.Find("BtnPoint/Button")).gameObject).onClick += OnClick_GetEquip;
        }
    }

    /// <summary>
    /// Fills at most two cost slots from rows of [id, count] and returns the id of the first entry
    /// for which UILabelTool.SetMaterial returns true, or 0 if there is none. Rows shorter than two
    /// or with a count of zero or less are skipped, and slots left unused are hidden.
    /// </summary>
    int SetNeeds(Transform trans, int[][] dataTable)
    {
        int retIdx = 0;
        bool nxType = false, nxNum = false;
        Transform need1 = NGUITools.FindChild(trans, "Info/Need1");
        Transform need2 = NGUITools.FindChild(trans, "Info/Need2");

        Transform icon1 = NGUITools.FindChild(need1, "Icon");
        Transform icon2 = NGUITools.FindChild(need2, "Icon");

        var need1Label = NGUITools.FindChildComponent<UILabel>(need1, "Num");
        var need2Label = NGUITools.FindChildComponent<UILabel>(need2, "Num");

        if (0 != dataTable.Length)
        {
            for (int i = 0; i < dataTable.Length; i++)
            {
                int[] pyItem = dataTable[i];
                if (pyItem.Length > 1)
                {
                    int itemId = pyItem[0];
                    int itemCount = pyItem[1];

                    if (itemCount > 0)
                    {
                        UILabel numLab = null;
                        Transform icon = null;

                        // The first valid entry goes to slot 1 and later ones to slot 2; given
                        // [[-1,500],[1001,3]], slot 1 shows currency 1 and slot 2 shows item 1001,
                        // and a third entry would overwrite slot 2.
                        if (nxType)
                        {
                            nxNum = true;
                            numLab = need2Label;
                            icon = icon2;
                            need2.gameObject.SetActive(true);
                        }
                        else
                        {
                            nxType = true;
                            numLab = need1Label;
                            icon = icon1;
                            need1.gameObject.SetActive(true);
                        }

                        // A negative id stands for a WealthType whose absolute value is mapped to
                        // its item id for the icon; the returned code keeps the negative id.
                        SetItemNeedsIcon(icon, (itemId < 0) ? ItemSet.GetWealthyItemId((WealthType)System.Math.Abs(itemId)) : itemId);

                        if (UILabelTool.SetMaterial(numLab, itemId, itemCount) && 0 == retIdx)
                        {
                            // Only the first qualifying id is kept, because retIdx is tested
                            // against 0 before each assignment.
                            retIdx = itemId;
                        }
                    }
                }
            }
        }

        if (!nxType)
            need1.gameObject.SetActive(false);
        if (!nxNum)
            need2.gameObject.SetActive(false);

        return retIdx;
    }

    void OnClick_GetEquip(GameObject go)
    {
        // The button sits under BtnPoint inside the row, so parent.parent reaches the row that
        // holds the Cfgsourceshop; the cast needs the int stored by SetEquipItemData.
        int selectKey = (int)UICustomDataHolder.Get(go).data;

        var itemData = UICustomDataHolder.Get(go.transform.parent.parent.gameObject).data as Cfgsourceshop;

        if (null != itemData)
        {
            if (0 != selectKey)
            {
                // A nonzero code looks for a material_ui row of [itemId, menuType, targetId] whose
                // itemId matches it. Negative currency codes never match because itemId must be
                // positive, so those clicks only reach the no-money prompt.
                int[][] dataTable = itemData.material_ui;
                if (dataTable.Length != 0)
                {
                    for (int i = 0; i < dataTable.Length; i++)
                    {
                        int[] pyItem = dataTable[i];
                        if (pyItem.Length > 2)
                        {
                            int itemId = pyItem[0];
                            int itemType = pyItem[1];
                            int targetId = pyItem[2];

                            if (itemId > 0 && itemType > 0 && targetId > 0 && itemId == selectKey)
                            {
                                OpenDirectPanel(itemType, targetId);
                                return;
                            }

                        }
                    }

                }
            }
            else
            {
                // A code of 0 means nothing is missing, so the click asks to confirm the exchange.
                ConfirmToExchange(itemData);
            }
        }
    }

    void OnChick_NoMoney(GameObject go)
    {
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.J_2));
    }

    public void OpenDirectPanel(int panelType, int selectId)
    {
        // The configured number is read directly as a TMenuType value.
        TMenuType menuType = (TMenuType)panelType;//转换到按钮枚举

        // Nothing happens when the menu entry isn't active. Copy and Daily open with the given id,
        // while other active types only hide this panel and record the panel's name.
        if (MainMenuPanel.IsMenuActive(menuType))
        {
            if (TMenuType.Copy == menuType)
            {
                CopyPanel.Open(selectId);
            }
            else if (TMenuType.Daily == menuType)
            {
                NewDailyPanel.OpenByConfId(selectId);
            }

            m_panelName = MainMenuPanel.GetPanelNameByType(menuType).ToString();

            // Hidden, not closed, so OnClosePanel can show it again with all rows intact.
            rootGameObject.SetActive(false);
        }
    }

    void CloseSelf()
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }

    void ConfirmToExchange(Cfgsourceshop shop)
    {
        if (null != shop)
        {
            ButtonInformation cancelButton = new ButtonInformation();
            cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            // Cancel has no action, so it only dismisses the message box.
            cancelButton.buttonFunc = null;

            ButtonInformation confirmButton = new ButtonInformation();
            confirmButton.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            // Confirming sends one exchange request for this shop id with a count of 1; the row is
            // redrawn later through UpdateExchanged.
            confirmButton.buttonDelegate = (go) =>
            {
                U2GS_ResourceExchange msg = new U2GS_ResourceExchange();
                msg.m_id = (uint)shop.id;
                msg.m_itemCount = 1;
                Networker.Instance.SendMessage(msg);
            };

            string need1Name = null;
            int need1Num = 0;
            string need2Name = null;
            int need2Num = 0;

            NeedsDesc(shop.payItem, ref need1Name, ref need1Num, ref need2Name, ref need2Num);

            var dbItem = Cfgequipment.GetFromDict(shop.itemid);

            if (null != dbItem)
            {
                // The one-cost text is chosen when no second cost name was found; otherwise the
                // two-cost text is used.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                    MsgType.SystemMsg,
                    (null == need2Name) ?
                    string.Format(TextManager.GetText_S(TextDef.equipExchange_confirmOne), need1Num, need1Name, dbItem.Name) :
                    string.Format(TextManager.GetText_S(TextDef.equipExchange_confirmTwo), need1Num, need1Name, need2Num, need2Name, dbItem.Name),
                    confirmButton,
                    cancelButton);
            }
        }
    }

    /// <summary>
    /// Builds the names and counts for the confirmation from the same [id, count] rows as SetNeeds,
    /// but also skips id 0. If the first entry's name lookup returns null, the next entry fills
    /// slot 1 again, and any entry after the second overwrites slot 2.
    /// </summary>
    void NeedsDesc(int[][] dataTable, ref string need1Name, ref int need1Num, ref string need2Name, ref int need2Num)
    {
        if (0 != dataTable.Length)
        {
            for (int i = 0; i < dataTable.Length; i++)
            {
                int[] pyItem = dataTable[i];
                if (pyItem.Length > 1)
                {
                    int itemId = pyItem[0];
                    int itemCount = pyItem[1];

                    if (itemId != 0 && itemCount > 0)
                    {
                        bool isMoneyType = itemId < 0;
                        // The sign is read before Abs removes it, because it decides whether the
                        // id is a currency type or an item.
                        itemId = System.Math.Abs(itemId);

                        if (null == need1Name)
                        {
                            need1Name = GetConfNeedName(itemId, isMoneyType);
                            need1Num = itemCount;
                        }
                        else
                        {
                            need2Name = GetConfNeedName(itemId, isMoneyType);
                            need2Num = itemCount;
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Currency ids resolve through RoleDefine and item ids through Cfgitem; an unknown item id
    /// returns null.
    /// </summary>
    string GetConfNeedName(int id, bool isMoneyType)
    {
        string need1Name = null;
        if (isMoneyType)
        {
            need1Name = RoleDefine.GetNameOfWealthyType(id); ;
        }
        else
        {
            var itemData = Cfgitem.GetFromDict(id);
            if (null != itemData)
            {
                need1Name = itemData.name;
            }
        }
        return need1Name;
    }

    private void SetItemIcon(Transform parentTrans, Cfgsourceshop shop)
    {
        if (null != parentTrans && null != shop)
        {
            // Old icons are cleared first so a reused row never shows two icons.
            ClearBeforeChildTrans(parentTrans);
            var equipIcon = ItemSet.SetEquip(parentTrans.gameObject, shop.itemid, true, true, shop.Quality, false);
            if (null != equipIcon)
            {
                // The collider makes the icon clickable, and the object name carries the item id
                // that the click handler parses back into the tips call.
                equipIcon.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                equipIcon.transform.localPosition = Vector3.zero;
                equipIcon.name = shop.itemid.ToString();
                equipIcon.transform.localScale = new Vector3(1, 1, 1);

                // UIDragScrollView lets a drag that starts on the icon still scroll the list.
                UnityUtils.RequireComponent<UIDragScrollView>(equipIcon);
                UIEventListener.Get(equipIcon).onClick = (go =>
                {
                    if (null != go)
                    {
                        int id = -1;
                        if (int.TryParse(go.name, out id))
                        {
                            Singleton<BaseTips>.Instance.TipsPanelShow(id, shop.Quality, true, go);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Works like SetItemIcon but for cost items: half scale, count 1, and a tips call without
    /// quality.
    /// </summary>
    private void SetItemNeedsIcon(Transform parentTrans, int itemId)
    {
        if (null != parentTrans)
        {
            ClearBeforeChildTrans(parentTrans);
            var itemIcon = ItemSet.SetItem(parentTrans.gameObject, itemId, 1, false, false);
            if (null != itemIcon)
            {
                itemIcon.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                itemIcon.transform.localPosition = Vector3.zero;
                itemIcon.name = itemId.ToString();
                itemIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                UnityUtils.RequireComponent<UIDragScrollView>(itemIcon);
                UIEventListener.Get(itemIcon).onClick = (go =>
                {
                    if (null != go)
                    {
                        int id = -1;
                        if (int.TryParse(go.name, out id))
                        {
                            Singleton<BaseTips>.Instance.TipsPanelShow(id, go);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Each child is detached before Destroy because Unity destroys objects only at the end of the
    /// frame; detaching makes childCount drop right away, so the new icon is not mixed up with the
    /// old one.
    /// </summary>
    private void ClearBeforeChildTrans(Transform parentTrans)
    {
        for (int i = parentTrans.childCount - 1; i >= 0; i--)
        {
            Transform childT = parentTrans.GetChild(i);
            childT.parent = null;
            UnityEngine.Object.Destroy(childT.gameObject);
        }
    }

    /// <summary>
    /// Run after an exchange: redraws every item row with fresh counts, then refreshes the label of
    /// the group that owns this shop id.
    /// </summary>
    public void UpdateExchanged(int shopId)
    {
        EquipItemChangeState();

        var temShopData = Cfgsourceshop.Get(shopId);
        if (null != temShopData)
        {
            EquipGroupNumChange(temShopData.Sub_Groupid);
        }
    }

    /// <summary>
    /// Goes over all children, including hidden surplus rows, redrawing each one from the config
    /// stored in its data holder.
    /// </summary>
    private void EquipItemChangeState()
    {
        RolePropertyComponent rpf = LPersistentData.props;

        if (null != rpf)
        {
            int lpLevel = rpf.GetBaseProp<int>(RolebaseAttribute.Level);

            for (int i = 0; i < m_equipItemList.childCount; i++)
            {
                var childT = m_equipItemList.GetChild(i);
                var shopData = UICustomDataHolder.Get(childT.gameObject).data as Cfgsourceshop;

                SetEquipItemData(childT.gameObject, shopData, lpLevel);
            }
        }
    }

    /// <summary>
    /// Only the first group row with a matching Sub_Groupid is updated, then the loop stops.
    /// </summary>
    private void EquipGroupNumChange(int subGroudId)
    {
        for (int i = 0; i < m_equipLevelList.childCount; i++)
        {
            var childT = m_equipLevelList.GetChild(i);
            var shopData = UICustomDataHolder.Get(childT.gameObject).data as Cfgsourceshop;
            if (null != shopData && shopData.Sub_Groupid == subGroudId)
            {
                SetGroupData(childT, shopData);
                break;
            }
        }
    }

    //把兑换按钮替换成已兑换，解决周期为“只限一次”的情况
    private void EquipItemExChangedDesc(Transform child)
    {
        var btn = NGUITools.FindChild(child, "BtnPoint/Button");
        var has = NGUITools.FindChild(child, "BtnPoint/AlreadyHave");

        btn.gameObject.SetActive(false);
        // The label text is set before the object is shown, so the old text never appears.
        has.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.equipExchange_exchanged);
        has.gameObject.SetActive(true);
    }
}
