/*
 * Runs an NPC shop screen: once its UI resources load it caches its widgets, fills a ShopPropItem
 * grid from the item list given to SetParameters, and shows the clicked entry's details, price and
 * a purchase count. The count m_curNum is shared by the add and minus buttons (click or hold), the
 * Max button, dragging and typed input, and every change is redrawn through ShowMoneyNum. Its cap
 * m_maxNum comes from SetMaxNum, which limits the item's stack size by how many units the balances
 * in the header labels can pay for, and it is recomputed when the player's wealth changes. Buying
 * asks for confirmation and then sends one of two network requests. OnUpdate also closes the panel
 * once the local player is more than 3 units from the NPC.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Game;
using PelnoTra;
using Locale;
using Goods;

public class NPCShopPanel : UIScene
{
    /// <summary>
    /// Runs once the prefab is loaded; every later method relies on the references cached here, so
    /// the child paths must match the prefab's hierarchy.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_offset = rootTransform.FindChild("Anchor/Offset");
        GameObject targetitem = m_offset.FindChild("Package/Panel/Sprite").gameObject;
        if (targetitem != null)
        {
            // The grid controller is added at runtime with a two-column layout; it calls back into
            // this panel and clones the _BoxClone template for each entry.
            propItem = targetitem.AddComponent<ShopPropItem>();
            if (propItem != null)
            {
                propItem.maxColumns = 2;
                propItem.spacing = 285;
                propItem.padding = 90;
                propItem.SetNPCShopPanel = this;
                propItem.targetItem = m_offset.FindChild("_BoxClone").gameObject;
            }
        }
        scroll = m_offset.FindChild("Package/Panel").GetComponent<UIScrollView>();
        m_coin = m_offset.FindChild("Money/Coin").GetComponent<UILabel>();
        hallBtn = m_offset.FindChild("Money/HallButton").gameObject;
        m_diamond = m_offset.FindChild("Money/Diamond").GetComponent<UILabel>();

        buyInfor = m_offset.FindChild("BuyInfo");
        m_addButton = buyInfor.FindChild("AddButton").gameObject;
        m_buyButton = buyInfor.FindChild("BuyButton").gameObject;
        m_minusButton = buyInfor.FindChild("MinusButton").gameObject;
        m_maxButton = buyInfor.FindChild("MaxButton").gameObject;
        m_buyNum = buyInfor.FindChild("BuyNum").gameObject;
        m_buyNumLabl = m_buyNum.transform.GetComponent<UILabel>();
        m_buyNuminput = m_buyNum.transform.GetComponent<UIInput>();
        m_needMoney = buyInfor.FindChild("NeedMoney").GetComponent<UILabel>();
        m_moneyBg = m_needMoney.transform.FindChild("BG").GetComponent<UISprite>();

        showMessage = m_offset.FindChild("ShowMessage");
        m_itemDescribe = showMessage.FindChild("Describe").GetComponent<UILabel>();
        m_itemName = showMessage.FindChild("Name").GetComponent<UILabel>();
        m_nameBg = showMessage.FindChild("Name/BG").GetComponent<UISprite>();
        m_itemPic = showMessage.FindChild("Picture").GetComponent<UISprite>();
        m_picQuality = showMessage.FindChild("Picture/Quality").GetComponent<UISprite>();
        m_picQualityBg = showMessage.FindChild("Picture/QualityBG").GetComponent<UISprite>();
        m_type = showMessage.FindChild("Type").GetComponent<UILabel>();
        m_level = showMessage.FindChild("Level").GetComponent<UILabel>();

        m_addButtonSpr = m_addButton.GetComponent<UISprite>();
        m_minusButtonSpr = m_minusButton.GetComponent<UISprite>();
        m_maxButtonSpr = m_maxButton.GetComponent<UISprite>();

        m_addButtonBox = m_addButton.GetComponent<BoxCollider>();
        m_minusButtonBox = m_minusButton.GetComponent<BoxCollider>();
        m_maxButtonBox = m_maxButton.GetComponent<BoxCollider>();
        moneySprite1 = m_offset.Find("Money/Coin/Sign").GetComponent<UISprite>();
        moneySprite2 = m_offset.Find("Money/Diamond/Sign").GetComponent<UISprite>();
        m_maxButtonLabel = m_maxButton.transform.FindChild("Label").GetComponent<UILabel>();

        // Add and minus listen to press rather than click, so a held button can be repeated by
        // OnUpdate through addIsPress and minusIsPress.
        UIEventListener.Get(m_addButton).onPress += OnClick_Add;
        UIEventListener.Get(m_minusButton).onPress += OnClick_Minus;
        UIEventListener.Get(m_maxButton).onClick += OnClick_Max;
        UIEventListener.Get(m_buyButton).onClick += OnClick_Buy;
        UIEventListener.Get(m_buyNum).onDrag += OnDrag_BuyNum;
        UIEventListener.Get(hallBtn).onClick += OnHallBtn;

        // Typed input only updates the count when it parses as a short from 1 up to m_maxNum;
        // other text is ignored and m_curNum keeps its last value.
        EventDelegate.Add(m_buyNuminput.onChange, OnInputChange);

        // These run after every reference is cached, because ShowMoneyNum writes to the labels;
        // the wealth subscription made here is removed in OnPreDestroy.
        ShowMoneyNum();
        GetBroadcast();
        SetName();
    }

    public void OnInputChange()
    {
        short inputNum;
        // Text above 32767 fails the short parse and is ignored like any other invalid entry.
        if (short.TryParse(m_buyNuminput.value, out inputNum) && inputNum >= 1 && inputNum <= m_maxNum)
        {
            m_curNum = inputNum;
            ShowMoneyNum();
        }
    }

    public void SetActiveShowMessage(bool active)
    {
        if (showMessage != null)
            showMessage.gameObject.SetActive(active);
    }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        // ShopPropItem calls this with zeros after filling the grid to scroll back to the start.
        scroll.SetDragAmount(x, y, updateScrollbars);
    }

    private void OnHallBtn(GameObject go)
    {
        // The container panel is closed only if it is currently open; the player info panel is
        // closed unconditionally before the main shop opens on its coin tab.
        if (UIManager.Instance.FindUISceneByType<NPCShopContainerPanel>(false) != null)
        {
            NPCShopContainerPanel.Close();
        }
        PlayerInfo_Panel.PlayerInfoPanel.Close();
        NewShopPanel.Open(NewShopPanel.ShopPanelType.ShopPanel).m_shopPanel.OpenCoinTab();
    }

    public override void OnUpdate()
    {
        // Each frame repeats a held add or minus step and checks the distance to the NPC.
        ChangeBuyNum(addIsPress, true);
        ChangeBuyNum(minusIsPress, false);
        ChangeDistance();
    }

    /// <summary>
    /// Lets HideBtn restyle the step buttons only when their enabled state changes; it starts true,
    /// so the first item capped at one unit greys them.
    /// </summary>
    private bool isShowBtn = true;
    protected void SetName()
    {
        m_buyButton.transform.FindChild("Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.fashion_buy);
    }

    protected void GetBroadcast()
    {
        Sig.property.slot_AttributeChange_int += OnWealthChange;
    }

    protected override void OnPreDestroy()
    {
        Sig.property.slot_AttributeChange_int -= OnWealthChange;
    }

    /// <summary>
    /// npcCode is kept for the NPC store purchase request and for finding the NPC in
    /// ChangeDistance; a zero code turns the distance check off.
    /// </summary>
    public void SetParameters(uint npcId, ulong npcCode, List<LookInfoItem> itemList)
    {
        if (propItem != null)
            propItem.Initialize(itemList);
        m_npcCode = npcCode;
        InitMoney(itemList);
    }

    /// <summary>
    /// The first entry's m_type picks the currency pair for the header: 100 shows Gold and
    /// BindGold, while 103 and 105 show Diamond and BindDiamond. m_coinAttr and m_diamondAttr
    /// record the pair so OnWealthChange updates the right labels. Any other type leaves labels and
    /// attributes as they were, and a null or empty list falls back to InitializeWealth.
    /// </summary>
    private void InitMoney(List<LookInfoItem> itemList)
    {
        if (itemList != null && itemList.Count > 0)
        {
            int shopType = itemList[0].m_type;
            switch (shopType)
            {
                case 100:
                    m_coin.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold).ToString();
                    m_diamond.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold).ToString();
                    moneySprite1.spriteName = "Money";
                    moneySprite2.spriteName = "GoldLock";
                    m_coinAttr = RolebaseAttribute.Gold;
                    m_diamondAttr = RolebaseAttribute.BindGold;
                    break;
                case 103:
                case 105:
                    m_coin.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString();
                    m_diamond.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond).ToString();
                    moneySprite1.spriteName = "Diamond";
                    moneySprite2.spriteName = "Diamond_lock";
                    m_coinAttr = RolebaseAttribute.Diamond;
                    m_diamondAttr = RolebaseAttribute.BindDiamond;
                    break;
            }
        }
        else
            InitializeWealth();
    }

    //------CLICK-------//
    protected void OnClick_Add(GameObject go, bool isPressed)
    {
        // Count controls do nothing until an entry has been selected.
        if (m_curItem != null)
        {
            // The press time starts the hold timer that ChangeBuyNum measures from, and addIsPress
            // keeps the repeat going until release.
            curTime = Time.time;
            addIsPress = isPressed;
            if (isPressed == false
                && Time.time - curTime <= 0.5f)
            {
                // On release the count steps up by one and is clamped to m_maxNum; with a cap of
                // 5, a count of 3 becomes 4.
                m_curNum++;
                m_buyNuminput.value = Convert.ToString(m_curNum);
                m_curNum = m_curNum > m_maxNum ? m_maxNum : m_curNum;
                ShowMoneyNum();
            }

        }
    }

    protected void OnClick_Minus(GameObject go, bool isPressed)
    {
        if (m_curItem != null)
        {
            curTime = Time.time;
            minusIsPress = isPressed;
            if (isPressed == false
                && Time.time - curTime <= 0.5f)
            {
                // Mirrors the add path: a release steps down by one and never goes below 1.
                m_curNum--;
                m_buyNuminput.value = Convert.ToString(m_curNum);
                m_curNum = m_curNum < 1 ? 1 : m_curNum;
                ShowMoneyNum();
            }
        }
    }

    protected void OnClick_Max(GameObject go)
    {
        if (m_curItem != null)
        {
            m_curNum = m_maxNum;
            m_buyNuminput.value = Convert.ToString(m_curNum);
            ShowMoneyNum();
        }
    }

    protected void OnDrag_BuyNum(GameObject go, Vector2 dragDelta)
    {
        if (m_curItem != null)
        {
            // Horizontal drag distance is added directly as units, truncated to int, then clamped
            // to 1..m_maxNum; dragging 3.7 right from 2 with a cap of 10 gives 5.
            m_curNum += (int)dragDelta.x;
            m_curNum = m_curNum > m_maxNum ? m_maxNum : m_curNum;
            m_curNum = m_curNum < 1 ? 1 : m_curNum;
            m_buyNuminput.value = Convert.ToString(m_curNum);
            ShowMoneyNum();
        }
    }

    /// <summary>
    /// Redraws the count and the cost line. The cost line reads balance, slash, total cost, where
    /// the balance is shortened by UIData.GetStrNum; it is green when the balance covers the cost
    /// and red otherwise. With 1000 gold, a count of 3 and a price of 200, the cost part is 600 in
    /// green.
    /// </summary>
    protected void ShowMoneyNum()
    {
        m_buyNumLabl.text = Convert.ToString(m_curNum);
        m_needMoney.text = Convert.ToString(m_curNum * m_price);
        int gold = LPersistentData.props.GetBaseProp<int>(m_curItem != null && (m_curItem.m_type == 103 || m_curItem.m_type == 105) ? RolebaseAttribute.Diamond : RolebaseAttribute.Gold);
        int self = (int)(m_curNum * (long)m_price);
        string color = "";
        // Affordability is judged against Diamond for types 103 and 105 and Gold otherwise.
        if (gold >= self)
        {
            color = "{0}/[00ff00]{1}[-]";
        }
        else
        {
            color = "{0}/[ff0000]{1}[-]";
        }
        m_needMoney.text = string.Format(color, UIData.GetStrNum((ulong)gold, 4), self);
    }

    /// <summary>
    /// ShopPropItem calls this when a grid entry is clicked. The id is looked up as a plain item
    /// first, then as equipment. An id found in neither table returns early, leaving the details as
    /// they were except that m_curItem is already replaced.
    /// </summary>
    public void ShowPropInfo(LookInfoItem info)
    {
        if (info == null)
            return;
        m_curItem = info;

        Database.Cfgitem dbItem = Database.Cfgitem.GetFromDict((int)info.m_itemid);
        Database.Cfgequipment dbEquip = Database.Cfgequipment.GetFromDict((int)info.m_itemid);
        Color col = GoodsValue.GetColor(info.m_quality);
        if (dbItem != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, m_itemPic, dbItem.iconPath.ToString());
            m_itemName.text = dbItem.name;
            itemMaxCount = dbItem.maxAmount;
            WordwrapUtil.WrappedUILabel(m_itemDescribe, dbItem.desc);

            // SetMaxNum reads the balances back from the header label text, so those labels must
            // already hold numbers from InitMoney, InitializeWealth or OnWealthChange.
            SetMaxNum(itemMaxCount, m_curItem.m_type, m_curItem.m_value);
            m_type.text = GoodsValue.GetItemType(dbItem.itemType);
        }
        else if (dbEquip != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Equip, m_itemPic, dbEquip.Icon.ToString());
            m_itemName.text = dbEquip.Name;
            m_itemDescribe.text = TextManager.GetText_S(TextDef.shop_content);
            // Equipment can only be bought one piece at a time.
            m_maxNum = 1;
            m_type.text = GoodsValue.GetEquipType(dbEquip.Class, dbEquip.Type);
        }
        else
        {
            return;
        }

        m_nameBg.color = col;
        // Every new selection restarts at one unit; HideBtn then greys the step buttons if only
        // one unit is allowed, and the cost is redrawn last.
        m_curNum = 1;
        m_price = info.m_value;

        m_level.text = info.m_useLevel.ToString();
        UIResourPath.GetQualityGrid(m_picQuality, info.m_quality);
        UIResourPath.SetQualityBgGrid(m_picQualityBg, info.m_quality);
        HideBtn();
        ShowMoneyNum();
    }

    /// <summary>
    /// Caps the count by both the stack size and what the balance can buy. Gold counts the first
    /// label alone, BindGold and BindDiamond add both labels, and any other currency leaves the
    /// total at zero, so the cap falls to 1. Example: stack size 99, labels 500 and 300, BindGold,
    /// price 100 gives 800 / 100 = 8.
    /// </summary>
    protected virtual void SetMaxNum(int itemNum, byte type, uint value)
    {
        m_maxNum = itemNum;
        ulong playerMoney = 0;
        ulong coverMoney = 0;

        // 根据类型，获取对应货币数额。
        switch (NPCShop.GetNpcWealthy(type))
        {
            case RolebaseAttribute.Gold:
                if (ulong.TryParse(m_coin.text, out playerMoney))
                    coverMoney += playerMoney;
                break;
            case RolebaseAttribute.BindGold:
            case RolebaseAttribute.BindDiamond:
                if (ulong.TryParse(m_diamond.text, out playerMoney))
                    coverMoney += playerMoney;
                if (ulong.TryParse(m_coin.text, out playerMoney))
                    coverMoney += playerMoney;
                break;
        }

        // 除以商品单价，得出这么多货币能购买多少数量的商品。
        playerMoney = coverMoney / value;
        m_maxNum = playerMoney > (ulong)m_maxNum ? m_maxNum : (int)playerMoney;
        // 如果这个数值<1，则会发生错误，容错代码
        m_maxNum = m_maxNum > 1 ? m_maxNum : 1;
        // The input then accepts no more digits than the cap has, for example two digits for a cap
        // of 12.
        m_buyNum.GetComponent<UIInput>().characterLimit = m_maxNum.ToString().Length;
    }

    /// <summary>
    /// The add, minus and max buttons turn half grey with their colliders off when the cap is 1,
    /// and white with colliders on otherwise.
    /// </summary>
    protected void HideBtn()
    {
        bool newShowedIsTrue = false;
        Color col = new Color(0.5f, 0.5f, 0.5f);
        if (m_maxNum > 1)
        {
            col = new Color(1f, 1f, 1f);
            newShowedIsTrue = true;
        }

        if (newShowedIsTrue == isShowBtn)
            return;

        isShowBtn = newShowedIsTrue;
        m_addButtonSpr.color = col;
        m_minusButtonSpr.color = col;
        m_maxButtonSpr.color = col;
        m_addButtonBox.enabled = isShowBtn;
        m_minusButtonBox.enabled = isShowBtn;
        m_maxButtonBox.enabled = isShowBtn;
        m_maxButtonLabel.color = col;
    }

    /// <summary>
    /// Only the confirm button gets a callback, so SureButton runs only on confirmation. Types 103
    /// and 105 use their own prompt text, and every prompt is formatted with the count, the item
    /// name and the total cost in that order.
    /// </summary>
    protected virtual void OnClick_Buy(GameObject go)
    {
        if (m_curItem != null)
        {
            ButtonInformation sureButton = new ButtonInformation();
            ButtonInformation cancelButton = new ButtonInformation();
            sureButton.buttonName = TextManager.GetText_S(TextDef.fashion_buy);
            sureButton.buttonFunc = SureButton;
            cancelButton.buttonName = TextManager.Instance.GetTextCancel();
            string tipFormat = TextManager.GetText_S(TextDef.shop_buyTip);
            if (m_curItem.m_type == 103)
            {
                tipFormat = TextManager.GetText_S(TextDef.needforspeedtext7);
            }
            else if (m_curItem.m_type == 105)
            {
                tipFormat = TextManager.GetText_S(TextDef.needforspeedtext8);
            }
            string newText = string.Format(tipFormat, m_curNum, m_itemName.text, m_curNum * m_price);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, newText, sureButton, cancelButton);
        }
    }

    protected virtual void SureButton()
    {
        // While the player info panel is open, the purchase goes through the shop ID stored under
        // the global setup key nPC_Shop_ID; otherwise it goes through this NPC's code.
        if (UIManager.Instance.FindUISceneByType<PlayerInfo_Panel.PlayerInfoPanel>(false) != null)
        {
            U2GS_BuyItemAtShopIDRequest request = new U2GS_BuyItemAtShopIDRequest();
            request.m_itemid = m_curItem.m_itemid;
            request.m_shopID = (ulong)Database.Cfgglobalsetup.GetInt("nPC_Shop_ID");
            request.m_number = (ushort)m_curNum;
            Networker.Instance.SendMessage(request);
            EventSound.play(EventSound.TEvent.Buy);
            m_curNum = 1;
            ShowMoneyNum();
            // The remembered sort id lets ShopPropItem reselect this entry the next time the grid
            // is filled.
            NPCShop.oldBuySortId = m_curItem.m_sortid;
        }

        else
        {
            U2GS_BuyItemAtNpcStoreRequest request = new U2GS_BuyItemAtNpcStoreRequest();
            request.m_itemid = m_curItem.m_itemid;
            request.m_npccode = m_npcCode;
            request.m_number = (ushort)m_curNum;
            Networker.Instance.SendMessage(request);
            EventSound.play(EventSound.TEvent.Buy);
            m_curNum = 1;
            ShowMoneyNum();
            NPCShop.oldBuySortId = m_curItem.m_sortid;
        }
    }

    /// <summary>
    /// Only the local player's changes to the two currencies shown here update the labels, written
    /// as uint. Any attribute change for the local player then recomputes the cap of the selected
    /// item, because SetMaxNum reads those labels.
    /// </summary>
    protected void OnWealthChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.IsLocalPlayer())
        {
            if (type == m_coinAttr)
            {
                m_coin.text = ((uint)value).ToString();
                ShowMoneyNum();
            }
            else if (type == m_diamondAttr)
            {
                m_diamond.text = ((uint)value).ToString();
            }

            if (m_curItem != null)
            {
                SetMaxNum(itemMaxCount, m_curItem.m_type, m_curItem.m_value);
            }

        }
    }

    /// <summary>
    /// Fallback for an empty list: it shows Gold and BindGold from the active scene's local player
    /// and leaves the labels untouched if there is no scene or player. The default m_coinAttr and
    /// m_diamondAttr match this pair.
    /// </summary>
    protected void InitializeWealth()
    {
        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            Character role = scene.GetLocalPlayer();
            if (role != null && role.props != null)
            {
                m_coin.text = ((uint)role.props.GetBaseProp<int>(RolebaseAttribute.Gold)).ToString();
                m_diamond.text = ((uint)role.props.GetBaseProp<int>(RolebaseAttribute.BindGold)).ToString();
            }
        }
    }

    protected void OnClick_Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// Auto-repeat for a held button, timed from the press time in curTime. Between 0.5 and 1.5
    /// seconds it steps at most once every 0.1 s; after 1.5 s it steps whenever more than 0.01 s
    /// has passed since the last step, recorded in chanegTime. This path redraws through
    /// ShowMoneyNum but does not set the input's value.
    /// </summary>
    protected void ChangeBuyNum(bool isPress, bool isAdd)
    {
        if (isPress
            && Time.time - curTime > 0.5f
            && Time.time - curTime <= 1.5f
            && Time.time - chanegTime > 0.1f)
        {
            if (isAdd)
            {
                m_curNum++;
                m_curNum = m_curNum > m_maxNum ? m_maxNum : m_curNum;
            }
            else
            {
                m_curNum--;
                m_curNum = m_curNum < 1 ? 1 : m_curNum;
            }
            ShowMoneyNum();
            chanegTime = Time.time;
        }

        if (isPress
            && Time.time - curTime > 1.5f
            && Time.time - chanegTime > 0.01f)
        {
            if (isAdd)
            {
                m_curNum++;
                m_curNum = m_curNum > m_maxNum ? m_maxNum : m_curNum;
            }
            else
            {
                m_curNum--;
                m_curNum = m_curNum < 1 ? 1 : m_curNum;
            }
            ShowMoneyNum();
            chanegTime = Time.time;
        }
    }

    protected void ChangeDistance()
    {
        if (npc != null && localPlayer != null)
        {
            // The NPC and player are looked up lazily on a frame where either is missing, and the
            // panel closes once they are more than maxDis apart; with a zero npc code the lookup
            // is skipped and distance is never checked.
            if (Vector3.Distance(npc.position, localPlayer.position) > maxDis)
            {
                // 鼠标点击的方式和直接调用关闭的方式目前来说是不同的，
                // 但是这个点击的方式里面的代码，这暂时只用于关闭商店
                OnClick_Close(null);
                return;
            }
        }
        else
        {
            if (m_npcCode == 0)
                return;
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                npc = scene.Find<Npc>(m_npcCode);
                localPlayer = scene.GetLocalPlayer();
            }
        }

    }

    private const float maxDis = 3f;            // 最大的放回距离
    private Npc npc = null;
    private LocalPlayer localPlayer = null;

    private Transform m_offset = null;
    private UILabel m_npcName = null;
    private ShopPropItem propItem = null;
    private UILabel m_coin = null;              // 现金
    private UILabel m_diamond = null;           // 钻石
    private RolebaseAttribute m_coinAttr = RolebaseAttribute.Gold;
    private RolebaseAttribute m_diamondAttr = RolebaseAttribute.BindGold;
    //购买信息
    protected Transform buyInfor = null;
    private UILabel m_needMoney = null;
    private UISprite m_moneyBg = null;

    private GameObject m_buyNum = null;
    private UILabel m_buyNumLabl = null;
    private UIInput m_buyNuminput = null;
    private GameObject m_addButton = null;
    private GameObject m_minusButton = null;
    private GameObject m_maxButton = null;
    private GameObject m_buyButton = null;
    private GameObject m_closeButton = null;
    //商品信息
    protected Transform showMessage = null;
    private UILabel m_itemDescribe = null;
    protected UILabel m_itemName = null;
    private UISprite m_itemPic = null;
    private UISprite m_picQuality = null;
    private UISprite m_picQualityBg = null;
    private UISprite m_nameBg = null;
    private UILabel m_type = null;
    private UILabel m_level = null;

    private UISprite m_addButtonSpr = null;
    private UISprite m_minusButtonSpr = null;
    private UISprite m_maxButtonSpr = null;
    private BoxCollider m_addButtonBox = null;
    private BoxCollider m_minusButtonBox = null;
    private BoxCollider m_maxButtonBox = null;
    private UILabel m_maxButtonLabel = null;


    /// <summary>
    /// Stays null until an entry is clicked; the count controls and ShowMoneyNum's currency choice
    /// depend on it.
    /// </summary>
    protected LookInfoItem m_curItem = null;
    /// <summary>
    /// Stack limit of the selected plain item, kept so OnWealthChange can recompute the cap.
    /// </summary>
    private int itemMaxCount = 0;
    private ulong m_npcCode = 0;

    // 按钮文本加减的属性
    protected int m_maxNum = 100;       //最大商品数量
    protected int m_curNum = 1;         //当前要购买商品数量
    /// <summary>
    /// Unit price of the selected entry, taken from its m_value.
    /// </summary>
    protected uint m_price = 0;
    /// <summary>
    /// Time of the last add or minus press, used by ChangeBuyNum to measure the hold.
    /// </summary>
    private float curTime = 0;
    private float chanegTime = 0;
    protected bool addIsPress = false;
    protected bool minusIsPress = false;
    private UISprite moneySprite1;
    private UISprite moneySprite2;
    private GameObject hallBtn;
    private UIScrollView scroll;
}
