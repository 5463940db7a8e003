/*
 * Runs a material exchange shop screen. Once its UI resources load, it caches its widgets and
 * wires input events. For any panel type other than Normal, it then builds one tab and one
 * ResExchangeItem container per non-empty exchange group taken from EquipResolveManager.
 * ShowPropInfo takes one shop entry, fills the detail and payment widgets, computes the largest
 * affordable count and resets the count to one. The add, minus, max, drag and typed-input controls
 * all change m_curNum, then re-clamp it and redraw costs through CheckResEnough and ShowPayment,
 * while OnUpdate repeats steps for a held button. Buying checks the remaining limit and material
 * sufficiency, then confirms in a dialog whose confirm button sends a U2GS_ResourceExchange
 * message.
 */
using Common;
using UICommon;
using Goods;
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Database;
using Locale;
#region 材料兑换的父界面
//ResExchangePanel
/// <summary>
/// 材料兑换
/// </summary>
public class ResExchangePanel : UIScene
{
    /// <summary>
    /// Horizontal spacing between tab buttons in ReadItem, replaced by the ButtonAnchor grid's
    /// cellWidth when that grid exists. Example: at 144, the third visible tab (tabIndex 2) sits at
    /// x = 288.
    /// </summary>
    private float btmHeight = 144;
    //存储每个材料组
    private Dictionary<int, ResExchangeItem> equipExchangeItem = new Dictionary<int, ResExchangeItem>();
    //是否材料是否充足
    private bool materialIsEnough = true;
    /// <summary>
    /// UpdateAll builds nothing while this is Normal, so SetPanelType must change it before any
    /// tabs appear.
    /// </summary>
    private ResExchangeType m_type = ResExchangeType.Normal;
    private Transform Offset;
    private GameObject itemBoxClone;
    private GameObject toggleButtonClone;
    private GameObject toggleButtonAnchor;
    private GameObject m_changeItem;
    //每次开启窗口选中的ID 无ID 默认为0；
    public static int m_openSelectItemID = 0;
    GameObject m_addButton;
    GameObject m_minusButton;
    GameObject m_maxButton;
    GameObject m_buyButton;
    GameObject m_buyNum;
    UIInput m_NumInput;
    GameObject m_panel;
    GameObject m_payment1;
    GameObject m_payment2;
    GameObject m_paymentCost1;
    GameObject m_paymentCost2;
    GameObject m_itemPicGo;
    GameObject m_showModelBtn;
    UISprite m_itemPic;
    UISprite m_itemPicBg;
    /// <summary>
    /// 强化材料标识
    /// </summary>
    GameObject m_itemIsPiece;
    UISprite m_paymentPic1;
    UISprite m_paymentPic2;
    UISprite m_paymentCostPic1;
    UISprite m_paymentCostPic2;
    GameObject m_paymentCostBg1;
    GameObject m_paymentCostBg2;
    UILabel m_paymentCount1;
    UILabel m_paymentCount2;
    UILabel m_paymentName1;
    UILabel m_paymentName2;
    UILabel m_paymentCostCount1;
    UILabel m_paymentCostCount2;
    UILabel m_itemDescribe;
    UILabel m_itemType;
    UILabel m_itemLevel;
    UILabel m_itemName;
    UILabel m_remainCount;

    /// <summary>
    /// Shop entry currently shown in the detail area; most handlers do nothing while it is null.
    /// </summary>
    Cfgsourceshop m_curItem;
    ResExchangeItem m_container;
    int m_curNum;      //当前数量
    int m_maxNum;      //当前最大数量
    /// <summary>
    /// Held state of the add and minus buttons, polled every frame by OnUpdate through
    /// ChangeBuyNum.
    /// </summary>
    bool addIsPress = false;
    bool minusIsPress = false;
    /// <summary>
    /// curTime marks when a button was pressed and chanegTime when the last repeat step ran; the
    /// add and minus buttons share both.
    /// </summary>
    float curTime;
    float chanegTime;
    /// <summary>
    /// Table item id of the first payment that a single exchange can't cover, or 0 when none.
    /// </summary>
    int noEnoughItemId;
    Cfgitem m_CurItemInfo;
    /// <summary>
    /// One-shot choice of the starting tab for the next ReadItem, reset to None once the tabs are
    /// built.
    /// </summary>
    ResExchangeNormalChildType m_normalChildType;
    /// <summary>
    /// Set at the end of OnUIResLoaded; before then UpdateAll returns early because the widget
    /// fields are still unset.
    /// </summary>
    bool m_IsInit;
    public void SetResExchangeNormalChildType(ResExchangeNormalChildType mType)
    {
        m_normalChildType = mType;
    }
    /// <summary>
    /// Widget lookups must finish before the closing UpdateAll, since ReadItem clones the templates
    /// found here.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        //窗口基本属性
        toggleButtonAnchor = base.transform.FindChild("Background/ButtonAnchor").gameObject;
        toggleButtonClone = base.transform.FindChild("_ToggleButtonClone").gameObject;
        itemBoxClone = base.transform.FindChild("_ItemBoxClone").gameObject;

        m_addButton = base.transform.FindChild("BuyInfo/AddButton").gameObject;
        m_minusButton = base.transform.FindChild("BuyInfo/MinusButton").gameObject;
        m_buyButton = base.transform.FindChild("BuyInfo/BuyButton").gameObject;
        m_maxButton = base.transform.FindChild("BuyInfo/MaxButton").gameObject;
        m_buyNum = base.transform.FindChild("BuyInfo/Input/BuyNum").gameObject;
        m_NumInput = base.transform.FindChild("BuyInfo/Input").GetComponent<UIInput>();
        m_panel = base.transform.FindChild("Package/Panel").gameObject;
        m_changeItem = base.transform.FindChild("Package/Sprite").gameObject;
        // Adding ResExchangeItem to the template means every clone ReadItem makes from it carries
        // its own copy, which ReadItem then fetches with GetComponent.
        m_container = m_changeItem.AddComponent<ResExchangeItem>();
        m_container.targetItem = itemBoxClone;
        m_container.maxColumns = 2;
        m_container.spacing = 300;
        m_container.padding = 100;
        m_container.SetNPCShopPanel = this;
        m_payment1 = base.transform.FindChild("Money/Coin").gameObject;
        m_payment2 = base.transform.FindChild("Money/Diamond").gameObject;
        m_paymentCost1 = base.transform.FindChild("BuyInfo/Coin").gameObject;
        m_paymentCost2 = base.transform.FindChild("BuyInfo/Diamond").gameObject;
        m_paymentCostPic1 = base.transform.FindChild("BuyInfo/Coin/Sign").GetComponent<UISprite>();
        m_paymentCostPic2 = base.transform.FindChild("BuyInfo/Diamond/Sign").GetComponent<UISprite>();
        m_paymentCostBg1 = base.transform.FindChild("BuyInfo/Coin/BG").gameObject;
        m_paymentCostBg2 = base.transform.FindChild("BuyInfo/Diamond/BG").gameObject;
        m_itemPicGo = base.transform.FindChild("ShowMessage/Picture").gameObject;
        m_itemPic = m_itemPicGo.transform.GetComponent<UISprite>();
        m_itemPicBg = base.transform.FindChild("ShowMessage/Picture/Quality").GetComponent<UISprite>();
        m_itemIsPiece = base.transform.FindChild("ShowMessage/Picture/isPiece").gameObject;
        m_paymentPic1 = base.transform.FindChild("Money/Coin/Sign").GetComponent<UISprite>();
        m_paymentPic2 = base.transform.FindChild("Money/Diamond/Sign").GetComponent<UISprite>();
        m_paymentCount1 = base.transform.FindChild("Money/Coin").GetComponent<UILabel>();
        m_paymentCount2 = base.transform.FindChild("Money/Diamond").GetComponent<UILabel>();
        m_paymentName1 = base.transform.FindChild("Money/Coin/Label").GetComponent<UILabel>();
        m_paymentName2 = base.transform.FindChild("Money/Diamond/Label").GetComponent<UILabel>();
        m_paymentCostCount1 = base.transform.FindChild("BuyInfo/Coin").GetComponent<UILabel>();
        m_paymentCostCount2 = base.transform.FindChild("BuyInfo/Diamond").GetComponent<UILabel>();
        m_itemDescribe = base.transform.FindChild("ShowMessage/Describe").GetComponent<UILabel>();
        m_itemType = base.transform.FindChild("ShowMessage/Type").GetComponent<UILabel>();
        m_itemLevel = base.transform.FindChild("ShowMessage/Level").GetComponent<UILabel>();
        m_itemName = base.transform.FindChild("ShowMessage/Name").GetComponent<UILabel>();
        m_showModelBtn = base.transform.FindChild("ShowMessage/ShowModel").gameObject;
        m_remainCount = base.transform.FindChild("BuyInfo/Remain/RemainNum").GetComponent<UILabel>();
        UIGrid girdFirst = toggleButtonAnchor.GetComponent<UIGrid>();
        if (girdFirst != null)
        {
            btmHeight = girdFirst.cellWidth;
        }
        // Add and minus listen to onPress rather than onClick, so both press and release arrive
        // and a held button can be timed.
        UIEventListener.Get(m_itemPicGo).onClick += OnClick_Item;
        UIEventListener.Get(m_paymentCostBg1).onClick += OnClick_Payment;
        UIEventListener.Get(m_paymentCostBg2).onClick += OnClick_Payment;
        UIEventListener.Get(m_addButton).onPress += OnClick_Add;
        UIEventListener.Get(m_minusButton).onPress += OnClick_Minus;
        UIEventListener.Get(m_maxButton).onClick += OnClick_Max;
        UIEventListener.Get(m_buyButton).onClick += OnClick_Buy;
        UIEventListener.Get(m_buyNum).onDrag += OnDrag_BuyNum;
        UIEventListener.Get(m_payment1).onPress += OnPressPayment;
        UIEventListener.Get(m_payment2).onPress += OnPressPayment;
        UIEventListener.Get(m_showModelBtn).onClick += OnClick_ShowModel;
        // Typing into the count field runs parsing and clamping through InputSelet.
        m_NumInput.onChange.Add(new EventDelegate(InputSelet));
        // Must be set before UpdateAll, which returns early while it is false.
        m_IsInit = true;
        UpdateAll();
    }

    /// <summary>
    /// 获取拖动界面
    /// </summary>
    /// <returns></returns>
    public GameObject GetDragPanel()
    {
        return m_panel;
    }
    /// <summary>
    /// 设置界面类型
    /// </summary>
    /// <param name="type"></param>
    public void SetPanelType(ResExchangeType type)
    {
        m_type = type;
    }
    public ResExchangeType GetPanelType()
    {
        return m_type;
    }
    /// <summary>
    /// Walks the children from last to first and detaches each one before Destroy, because Destroy
    /// only takes effect at the end of the frame; detaching updates childCount and GetChild at
    /// once.
    /// </summary>
    public void ClearAll()
    {
        for (int i = toggleButtonAnchor.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = toggleButtonAnchor.transform.GetChild(i);
            child.transform.parent = null;
            GameObject.Destroy(child.gameObject);
        }
        for (int i = m_panel.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = m_panel.transform.GetChild(i);
            child.transform.parent = null;
            GameObject.Destroy(child.gameObject);
        }
        equipExchangeItem.Clear();
    }
    /// <summary>
    /// Builds tabs only for non-Normal panels after load. ReadItem only adds, so ClearAll is what
    /// removes a previous build.
    /// </summary>
    public void UpdateAll()
    {
        if (m_type == ResExchangeType.Normal || !m_IsInit)
        {
            return;
        }
        ReadItem();
    }
    /// <summary>
    /// Forwards an update to one group's container; a group with no built tab is ignored.
    /// </summary>
    public void UpdateOne(int group, ExchangeResource info)
    {
        ResExchangeItem targetContainer = null;
        if (equipExchangeItem.TryGetValue(group, out targetContainer))
        {
            targetContainer.UpdateOne(info);
        }
    }
    void ReadItem()
    {
        // Group ids run from 0 to GetMaxGroup - 1; empty groups and groups of another panel type
        // are skipped, so tabIndex (visible tab index) can lag behind i (group id).
        int curGroupNum = EquipResolveManager.Instance.GetMaxGroup;
        Dictionary<int, List<ExchangeResource>> allDic = EquipResolveManager.Instance.GetExchangeResource;
        int tabIndex = 0;
        for (int i = 0; i < curGroupNum; i++)
        {
            List<ExchangeResource> list = null;
            allDic.TryGetValue(i, out list);
            if (list != null && list.Count > 0 && EquipResolveManager.Instance.IsGroupBelongType(list[0].m_id,m_type))
            {               
                string gName = EquipResolveManager.Instance.GetGroupName(i);
                // Each shown group gets a cloned tab button and a cloned container. The tab's
                // UIToggledObjects list shows the container only while that tab is on.
                GameObject go = NGUITools.AddChild(toggleButtonAnchor, toggleButtonClone);
                GameObject container = NGUITools.AddChild(m_panel, m_changeItem);
                container.transform.localPosition = m_changeItem.transform.localPosition;
                ResExchangeItem exchangeItem = container.GetComponent<ResExchangeItem>();
                exchangeItem.SetNPCShopPanel = this;
                go.transform.localPosition = new Vector3(btmHeight * tabIndex, 0, 0);
                go.transform.FindChild("Name").GetComponent<UILabel>().text = gName;
                go.transform.FindChild("Checkmark/Name").GetComponent<UILabel>().text = gName;
                go.GetComponent<UIToggledObjects>().activate.Add(container);
                exchangeItem.SetInfo(list, i);
                equipExchangeItem[i] = exchangeItem;
                UIEventListener.Get(go).onClick += OnChangeItem;
                // Coin starts on the second visible tab and Normal on the first; with None, the
                // first tab starts active.
                if (m_normalChildType != ResExchangeNormalChildType.None)
                {
                    switch (m_normalChildType)
                    {
                        case ResExchangeNormalChildType.Normal:
                            go.transform.GetComponent<UIToggle>().startsActive = tabIndex == 0;
                            break;
                        case ResExchangeNormalChildType.Coin:
                            go.transform.GetComponent<UIToggle>().startsActive = tabIndex == 1;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    go.transform.GetComponent<UIToggle>().startsActive = tabIndex == 0;
                }
                // Only the first visible group fills the detail area during the build.
                if (tabIndex == 0)
                {
                    exchangeItem.ShowCurrentItem();
                }
                // Group id 2 is shown only when the ResExchange menu entry is active; it still
                // takes a tab slot and a tabIndex value while hidden.
                if (i == 2)
                {
                    bool isActive = MainMenuPanel.IsMenuActive(TMenuType.ResExchange);
                    go.transform.gameObject.SetActive(isActive);
                    equipExchangeItem[i].gameObject.SetActive(isActive);
                }
                tabIndex++;
            }
        }
        // Cleared so that a later rebuild starts on the default tab unless a new choice is set.
        m_normalChildType = ResExchangeNormalChildType.None;
        m_panel.GetComponent<UIScrollView>().ResetPosition();
    }
    public void SetPanelDrgAmount(float x, float y)
    {
        // hasLoaded and hasClosed come from UIScene; calls before load or after close are ignored.
        if (!hasLoaded || hasClosed)
        {
            return;
        }
        m_panel.GetComponent<UIScrollView>().SetDragAmount(x, y, false);
    }
    #region Functional Response

    /// <summary>
    /// Reads each payItem row as an id at index 0 and an amount per exchange at index 1. A null
    /// entry gives null, not an empty list. Example: the row {-3, 50} becomes id -3, num 50.
    /// </summary>
    List<PayItem> GetPayList(Cfgsourceshop info)
    {
        List<PayItem> payList=null;
        if (info != null )
        {
            payList = new List<PayItem>();
            for (int i = 0; i < info.payItem.Length; i++)
            {
                PayItem item = new PayItem();
                item.id = info.payItem[i][0];
                item.num = info.payItem[i][1];
                payList.Add(item);
            }
        }
        return payList;
    }
    /// <summary>
    /// 按压支付方式切换
    /// </summary>
    /// <param name="go"></param>
    /// <param name="isPressed"></param>
    void OnPressPayment(GameObject go, bool isPressed)
    {
        if (m_curItem == null) return;
        // The first money widget maps to payment index 0 and any other to index 1. The tip shows
        // only on press, anchored on the widget's BG child.
        int tempId = m_curItem.payItem[go == m_payment1 ? 0 : 1][0];
        int itemId = GetIdFromItemTable(tempId);
        if (m_curItem != null)
        {
            if (isPressed)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(itemId, go.transform.FindChild("BG").gameObject, false, null, null, null, true);
            }
        }
    }
    /// <summary>
    /// 根据货币的枚举值获取item在表中对应的id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    int GetIdFromItemTable(int id)
    {
        // Ids of zero or below encode a currency as a negated WealthType. Example: -3 becomes
        // WealthType 3, which ItemSet resolves; positive ids pass through unchanged.
        if (id <= 0)
        {
            return ItemSet.GetWealthyItemId((WealthType)(-1 * id));
        }
        return id;
    }
    void OnChangeItem(GameObject go)
    {
        // Switching tabs returns the scroll view to its start position.
        m_panel.GetComponent<UIScrollView>().ResetPosition();
    }
    void InputSelet()
    {
        // A blank or non-numeric entry leaves curValue at 0, which OnClick_Buy refuses. Values
        // above m_maxNum are written back as m_maxNum.
        int curValue = 0;
        Int32.TryParse(m_NumInput.value, out curValue);
        m_curNum = curValue;
        if (m_curNum > m_maxNum)
        {
            m_NumInput.value = m_maxNum.ToString();
            m_curNum = m_maxNum;
        }
        CheckResEnough();
        ShowPayment();
    }
    /// <summary>
    /// 按压增加按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Add(GameObject go, bool isPressed)
    {
        if (m_curItem != null)
        {
            // A press records its time and the held flag for ChangeBuyNum. A release adds one and
            // re-clamps, so a tap moves the count by one.
            curTime = Time.time;
            addIsPress = isPressed;
            if (!isPressed && Time.time - curTime <= 0.5)
            {
                m_curNum++;
                CheckResEnough();
                ShowPayment();
            }
        }
    }
    /// <summary>
    /// 按压判断材料充足
    /// </summary>
    void CheckResEnough()
    {
        // The cap is m_maxNum, never below 1. When the count reaches it and m_maxNum is below the
        // remaining exchange limit, owned materials are the limit, so a not-enough prompt appears.
        // Example: limit 10, m_maxNum 2, count 3 becomes 2 with the prompt; with a limit of 2 it
        // is clamped silently.
        int maxNumTemp = m_maxNum > 1 ? m_maxNum : 1;
        if (m_curNum > maxNumTemp)
        {
            m_curNum = maxNumTemp;
            if (m_maxNum < EquipResolveManager.Instance.GetRemainCount(m_curItem))
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.resource_NotEnough), null, null, 0, MsgPriority.Low);
            }
        }
    }

    /// <summary>
    /// 按压减少按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Minus(GameObject go, bool isPressed)
    {
        if (m_curItem != null)
        {
            // Mirrors OnClick_Add, but floors the count at 1 and skips CheckResEnough, since
            // lowering the count can't pass the cap.
            curTime = Time.time;
            minusIsPress = isPressed;
            if (!isPressed && Time.time - curTime <= 0.5)
            {
                m_curNum--;
                m_curNum = m_curNum < 1 ? 1 : m_curNum;
                ShowPayment();
            }
        }
    }

    private void OnClick_Max(GameObject go)
    {
        // m_maxNum is already the cap set by SetMaxNum, so no recheck runs.
        m_curNum = m_maxNum;
        ShowPayment();
    }

    private void OnClick_Buy(GameObject go)
    {
        // A zero or negative count, which is reachable from typed input, sends nothing.
        if (m_curNum <= 0 || m_curItem == null) return;
        List<PayItem> payList = GetPayList(m_curItem);
        //检测是否达到兑换上限
        if (EquipResolveManager.Instance.GetRemainCount(m_curItem) <= 0)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.resource_ExchangeLimit), null, null, 0, MsgPriority.Low);
            return;
        }
        // When a single exchange is short, ItemJumpPanel is asked to open a source for the first
        // short item; a not-enough message shows only if that jump fails.
        if (!materialIsEnough)
        {
            if (!ItemJumpPanel.ItemJump(noEnoughItemId, new UIPanelName[] { UIPanelName.ResExchangePanel }))
            {
                Cfgitem item = Cfgitem.GetFromDict((int)noEnoughItemId);
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, item == null ? "" : string.Format(TextManager.GetText_S(TextDef.notEnough), item.name), null, null, 0, MsgPriority.Low);
                return;
            }
        }
        else
        {
            #region 兑换窗口确认窗口
            ButtonInformation sureBtn = new ButtonInformation();
            sureBtn.buttonName = TextManager.GetText_S(TextDef.C_4);
            int secondCost = 0;
            // secondCost is only set when a second payment exists; a zero second cost leaves it out of
            // the confirmation text.
            for (int i = 0; i < payList.Count; i++)
            {
                if (i == 1)
                {
                    secondCost = Convert.ToInt32(m_paymentCostCount2.text);
                }
            }
            sureBtn.buttonFunc = SureButton;
            ButtonInformation cancelBtn = new ButtonInformation();
            cancelBtn.buttonName = TextManager.Instance.GetTextCancel();
            // The message lists the count, the item name and each payment total as the per-unit
            // amount times the count (20 per unit at count 3 shows 60), with NGUI color tags
            // marking the totals.
            string finalMes = string.Format(TextManager.GetText_S(TextDef.resource_ExchangeTip), m_curNum, m_itemName.text);
            string part = TextManager.GetText_S(TextDef.part);
            finalMes = Common.StringUtils.CombineString(finalMes, string.Format("[99ff00]{0} * {1}[-]" + part + " ", GetNameByID(payList[0].id), (payList[0].num * m_curNum).ToString()));
            if (secondCost != 0)
            {
                finalMes = Common.StringUtils.CombineString(finalMes, string.Format("[99ff00]{0} * {1}[-]" + part, GetNameByID(payList[1].id), (payList[1].num * m_curNum).ToString()));
            }
            // Nothing is sent unless the dialog's confirm button runs SureButton.
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, finalMes, sureBtn, cancelBtn, 0, MsgPriority.Low);
            #endregion
        }
    }
    string GetNameByID(int id)
    {
        // Currency ids are resolved first. The lookup result is used directly, so the id must
        // exist in the item table.
        return Cfgitem.GetFromDict(GetIdFromItemTable(id)).name;
    }
    void SureButton()
    {
        // Sends the count and shop entry id as they stand when the dialog is confirmed, narrowed
        // to the message's ushort and uint fields.
        U2GS_ResourceExchange msg = new U2GS_ResourceExchange();
        msg.m_itemCount = (ushort)m_curNum;
        msg.m_id = (uint)m_curItem.id;
        Networker.Instance.SendMessage(msg);
    }
    private void OnDrag_BuyNum(GameObject go, Vector2 delta)
    {
        if (m_curItem != null)
        {
            // A horizontal drag changes the count by the whole part of delta.x, floored at 1.
            // Example: 3.7 adds 3 and -2.4 subtracts 2.
            m_curNum += (int)delta.x;
            m_curNum = m_curNum < 1 ? 1 : m_curNum;
            CheckResEnough();
            ShowPayment();
        }
    }

    /// <summary>
    /// Total cost of the first payment, last computed by ShowPayment.
    /// </summary>
    private int cost = 0;
    void ShowPayment()
    {
        if (m_curItem != null)
        {
            List<PayItem> payList = GetPayList(m_curItem);
            m_buyNum.GetComponent<UILabel>().text = Convert.ToString(m_curNum);
            // Parses the owned amount that ShowPropInfo wrote into the first money label, so
            // ShowPropInfo must have run for the current item.
            int payNum1 = Int32.Parse(m_paymentCount1.text);
            m_paymentCount1.gameObject.SetActive(false);
            for (int i = 0; i < payList.Count; i++)
            {
                if (i == 0)
                {
                    // Example: 10 per unit at count 6 with 50 owned gives cost 60 and the label
                    // 50/60, with 60 in red; with 60 owned it shows green.
                    cost=payList[i].num * m_curNum;
                    string findTempString="";
                    if (payNum1 >= cost)
                    {
                        findTempString = "{0}/[00ff00]{1}[-]";
                    }
                    else
                    {
                        findTempString = "{0}/[ff0000]{1}[-]";
                    }
                    m_paymentCostCount1.text = string.Format(findTempString,payNum1,cost);
                }
                if (i == 1)
                {
                    // The second payment shows only its total, and OnClick_Buy reads this text
                    // back as secondCost.
                    m_paymentCostCount2.text = (payList[i].num * m_curNum).ToString();
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Polls both held flags every frame, so each held button repeats on its own.
    /// </summary>
    public override void OnUpdate()
    {
        ChangeBuyNum(addIsPress, true);
        ChangeBuyNum(minusIsPress, false);
    }
    /// <summary>
    /// 循环计时
    /// </summary>
    /// <param name="isPress"></param>
    private void ChangeBuyNum(bool isPress, bool isAdd)
    {
        // Held between 0.5 and 1.5 seconds, the count steps about ten times a second; past 1.5
        // seconds, the 0.01 gap allows a step nearly every frame. Example: pressed at 2.0,
        // stepping starts after 2.5 and speeds up after 3.5. The time ranges keep both blocks from
        // running in one frame.
        if (isPress && Time.time - curTime > 0.5 && Time.time - curTime <= 1.5 && Time.time - chanegTime > 0.1)
        {
            if (isAdd)
            {
                m_curNum++;
                CheckResEnough();
            }
            else
            {
                m_curNum--;
                m_curNum = m_curNum < 1 ? 1 : m_curNum;
            }
            ShowPayment();
            chanegTime = Time.time;
        }
        if (isPress && Time.time - curTime > 1.5 && Time.time - chanegTime > 0.01)
        {
            if (isAdd)
            {
                m_curNum++;
                CheckResEnough();
            }
            else
            {
                m_curNum--;
                m_curNum = m_curNum < 1 ? 1 : m_curNum;
            }
            ShowPayment();
            chanegTime = Time.time;
        }
    }

    /// <summary>
    /// Positive ids and ids of zero or below are counted through GetItemNum with different first
    /// arguments, the latter with the sign removed.
    /// </summary>
    private int GetItemCountById(int id)
    {
        if (id > 0)
            return Goods.BackpackInfoManager.GetItemNum(2, id, true);
        else
            return Goods.BackpackInfoManager.GetItemNum(1, -id, true);
    }
    /// <summary>
    /// 根据条件计算最大兑换次数
    /// </summary>
    private void SetMaxNum()
    {
        // Starts from the remaining exchange limit, lowers it to what each nonzero payment can
        // afford, then floors it at 1. Example: limit 10; payment A at 3 each with 20 owned allows
        // 6; payment B at 5 each with 12 owned allows 2; so m_maxNum is 2. Owning none still gives
        // 1.
        if (m_curItem != null)
        {
            int isRemainCount= EquipResolveManager.Instance.GetRemainCount(m_curItem);
            List<PayItem> payList = GetPayList(m_curItem);
            for (int i = 0; i < payList.Count; i++)
            {
                int id = payList[i].id;
                int payNum = payList[i].num;
                if (payNum != 0)
                {
                    int ownedCount = GetItemCountById(id);
                    int  curNum = ownedCount / payNum;
                    isRemainCount = isRemainCount > curNum ? curNum : isRemainCount;
                }
            }
            m_maxNum = isRemainCount > 1 ? isRemainCount : 1;
        }
    }
    #region 面板交互

    void OnClick_ShowModel(GameObject go)
    {
        // Acts only for items whose useType marks them as pets.
        if (m_CurItemInfo == null || m_CurItemInfo.useType != (int)ItemUseType.ib_BagUse_Pet)
            return;
        RechargeShowPetPanel.Open(m_CurItemInfo);
    }

    void OnClick_Item(GameObject go)
    {
        // ShowPropInfo sets the picture's data to either a Cfgitem or a Cfgequipment; equipment
        // tips take the shop entry's Quality.
        Cfgitem item = UICustomDataHolder.Get(go).data as Cfgitem;
        if (item != null)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow(item.id, go, true, null, null, null, true);
        }
        else
        {
            Cfgequipment equip = UICustomDataHolder.Get(go).data as Cfgequipment;
            if (equip != null&&m_curItem!=null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(equip.ID, m_curItem.Quality, true, go);
            }
        }
    }

    void OnClick_Payment(GameObject go)
    {
        // The BG data is the payment's Cfgitem, set in ShowPropInfo; nothing shows when no item
        // was found.
        Cfgitem item = UICustomDataHolder.Get(go).data as Cfgitem;       

        if (item != null)
        {
            
            Singleton<BaseTips>.Instance.TipsPanelShow(item.id, go, true, null, null, null, true);
        }
    }
    #endregion
    /// <summary>
    /// Resets the shortage state, fills both payment slots, then fills the detail widgets from the
    /// item table or, failing that, the equipment table. It ends by setting m_maxNum, resetting the
    /// count to 1 and drawing the costs; the money labels are written before ShowPayment because it
    /// parses them.
    /// </summary>
    public void ShowPropInfo(Cfgsourceshop item)
    {
        if (item == null)
        {
            return;
        }
        materialIsEnough = true;
        noEnoughItemId = 0;
        m_curItem = item;
        List<PayItem> payList = GetPayList(item);
        int payNum1 = 0, payNum2 = 0;
        string payName1 = "", payName2 = "";
        // With fewer than two payments, the second slot is hidden and the loop never reaches index
        // 1.
        if (payList.Count < 2)
        {
            m_payment2.SetActive(false);
            m_paymentCost2.SetActive(false);
        }
        for (int i = 0; i < payList.Count; i++)
        {
            if (i == 0)
            {
                payName1 = GetNameByID(payList[i].id);
                payNum1 = GetItemCountById(payList[i].id);
                // Shortage is judged for one unit only, and noEnoughItemId keeps the first short
                // payment.
                if (payList[i].num > payNum1)
                {
                    materialIsEnough = false;
                    noEnoughItemId = GetIdFromItemTable(payList[i].id);
                }
                else
                    m_paymentCount1.color = Color.white;
                Cfgitem itemInfo = Cfgitem.GetFromDict(GetIdFromItemTable(payList[i].id));
                if (itemInfo != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, m_paymentPic1, itemInfo.iconPath.ToString());
                    UIResourPath.SetAllIcon(ResourceType.Item, m_paymentCostPic1, itemInfo.iconPath.ToString());
                    UICustomDataHolder.Get(m_paymentCostBg1).data = itemInfo;
                }
                // A payment with a zero amount hides its widgets.
                m_payment1.SetActive(payList[i].num > 0);
                m_paymentCost1.SetActive(payList[i].num > 0);
            }
            else if (i == 1)
            {
                payName2 = GetNameByID(payList[i].id);
                payNum2 = GetItemCountById(payList[i].id);
                if (payList[i].num > payNum2)
                {
                    materialIsEnough = false;
                    // Keeps the shortage from index 0 if one was already recorded.
                    noEnoughItemId = noEnoughItemId == 0 ? GetIdFromItemTable(payList[i].id) : noEnoughItemId;
                    m_paymentCount2.color = Color.red;
                }
                else
                    m_paymentCount2.color = Color.white;
                Cfgitem itemInfo = Cfgitem.GetFromDict(GetIdFromItemTable(payList[i].id));
                if (itemInfo != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, m_paymentPic2, itemInfo.iconPath.ToString());
                    UIResourPath.SetAllIcon(ResourceType.Item, m_paymentCostPic2, itemInfo.iconPath.ToString());
                    UICustomDataHolder.Get(m_paymentCostBg2).data = itemInfo;
                }
                m_payment2.SetActive(payList[i].num > 0);
                m_paymentCost2.SetActive(payList[i].num > 0);
            }
        }       
        string name = string.Empty;
        string type = string.Empty;
        string level = string.Empty;
        int quality = 0;
        string desc = string.Empty;
        // The item table is tried first. An equipment entry takes its quality from the shop entry
        // instead of from the table.
        Cfgitem itemInfo2 = (Cfgitem)Cfgitem.GetFromDict(item.itemid);
        m_CurItemInfo = itemInfo2;
        if (itemInfo2 != null)
        {
            name = itemInfo2.name;
            type = Goods.GoodsValue.GetItemType(itemInfo2.itemType);
            level = itemInfo2.level.ToString();
            quality = itemInfo2.quality;
            desc = itemInfo2.desc;

            UIResourPath.SetAllIcon(ResourceType.Item, m_itemPic, itemInfo2.iconPath.ToString());
            UICustomDataHolder.Get(m_itemPicGo).data = itemInfo2;
            m_itemIsPiece.SetActive(itemInfo2.itemType == (int)ItemClass.ic_Enforcestone_Material);
        }
        else
        {
            m_itemIsPiece.SetActive(false);
            Cfgequipment equipInfo = (Cfgequipment)Cfgequipment.GetFromDict(item.itemid);

            if (equipInfo != null)
            {
                name = equipInfo.Name;
                type = Singleton<EquipRefiningManager>.Instance.GetNamebyType(equipInfo.Type);
                level = equipInfo.EquipLevel.ToString();
                quality = item.Quality;
                desc = equipInfo.Description;

                UIResourPath.SetAllIcon(ResourceType.Equip, m_itemPic, equipInfo.Icon.ToString());
                UICustomDataHolder.Get(m_itemPicGo).data = equipInfo;

            }
        }
        // The model button shows only for pet items.
        bool isPet=  m_CurItemInfo !=null ?m_CurItemInfo.useType == (int)ItemUseType.ib_BagUse_Pet:false;
        m_showModelBtn.gameObject.SetActive(isPet);
        m_itemName.text = name;
        m_itemType.text = type;
        m_itemLevel.text = level;
        m_paymentCount1.text = payNum1.ToString();
        m_paymentCount2.text = payNum2.ToString();
        m_paymentName1.text = payName1.ToString();
        m_paymentName2.text = payName2.ToString();
        UIResourPath.SetQualityBgGrid(m_itemPicBg, quality);
        WordwrapUtil.WrappedUILabel(m_itemDescribe, desc);
        // This remaining count is also the starting limit in SetMaxNum.
        m_remainCount.text = EquipResolveManager.Instance.GetRemainCount(item).ToString();
        SetMaxNum();
        // The count restarts at 1 for each newly shown entry, matching the floor that SetMaxNum
        // applies to m_maxNum.
        m_curNum = 1;
        ShowPayment();
    }

    /// <summary>
    /// One payment requirement of a shop entry: an id (a negated currency when zero or below) and
    /// an amount per exchange.
    /// </summary>
    public class PayItem
    {
        public int id;
        public int num;
    }
}
#endregion
