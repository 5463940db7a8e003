/*
 * Shows the detail and purchase panel for a shop item, in one of two modes chosen by which static
 * Open overload ran last. Open stores the item, the mode flag and an optional buy callback in
 * static fields before the scene starts, and OnStart reads them to run either the regular mall
 * setup or the mysterious-shop setup. Both modes share one quantity state: a unit price, a current
 * count and a cap. The add, minus, max, drag and typed-input handlers all change that count and
 * then redraw it through UpdatePriceAndNumber. Buying checks the player's balance, asks for
 * confirmation, then either invokes the callback or sends a buy request to the server.
 */
using Common;
using Database;
using PelnoTra;
using Locale;
using Network.Messages;
using Shop;
using System;
using UICommon;
using Xft;
using UnityEngine;
using Network;

namespace Shop
{
    /// <summary>
    /// A UIScene whose widgets are found by path once the UI resources load; the per-mode widgets
    /// are wired only in Init or InitSecretShopItem.
    /// </summary>
    public class ShopDetailPanel : UIScene
    {
        private Transform mBasePanel = null;
        public UISprite m_back = null;
        private Transform m_previewModel = null;
        private Transform m_loadModel = null;
        private Transform m_item = null;
        private GameObject m_itemClone = null;
        private UILabel m_itemName = null;
        private UILabel m_itemContent = null;

        private UILabel m_conditionCount = null;
        private UILabel m_conditionTime = null;
        private UIToggle m_diamond = null;
        private UIToggle m_diamondBind = null;
        private UISprite m_allPriceMoney = null;
        private UILabel m_allPrice = null;

        /// <summary>
        /// Unit price in the chosen currency; in the regular mode it already has the rebate applied
        /// and is at least 1.
        /// </summary>
        private int m_priceNumber = 0;
        /// <summary>
        /// Currency the price is in, stored as the byte value of a WealthType; it selects the price
        /// source, the balance check and the request's money type.
        /// </summary>
        private Byte m_moneyType = 0;

        /// <summary>
        /// Time.time of the last automatic step while the add or minus button is held.
        /// </summary>
        private float m_curTime = 0.0f;
        /// <summary>
        /// Largest quantity the player may pick; every count handler clamps m_curNumber to it.
        /// </summary>
        private int m_maxNum = 0;
        /// <summary>
        /// Why m_maxNum has its current value, as a MallMaxType; CheckMsgShow picks its prompt text
        /// from it.
        /// </summary>
        private int m_maxType = 1;

        private Byte m_status = 0;//0如果没有按下加减号,1则在加,2则在减
        private UILabel m_number = null;
        private UIInput numInput = null;

        /// <summary>
        /// Delay in seconds between held-button steps; OnUpdate shrinks it so that holding a button
        /// speeds up.
        /// </summary>
        private float m_speed = 0.0f;

        private static bool showOne = false;//true表示显示正常物品，fase表示显示神秘商品

        /// <summary>
        /// Item data shown in the icon and passed to the tips and present panels; its m_count
        /// follows m_curNumber.
        /// </summary>
        private Goods.ItemInfo item = new Goods.ItemInfo();

        /// <summary>
        /// Config id of the preview model; 0 means no preview, which also hides the preview frame
        /// and leaves the panel unshifted.
        /// </summary>
        private int m_modelID = 0;
        /// <summary>
        /// Static so that Open can set it before the scene instance exists; it keeps the last
        /// regular item even after a mysterious item is opened.
        /// </summary>
        private static MallInfo m_info = null;
        private static MysteriousShopItem m_SecertShopitem = null;
        /// <summary>
        /// Selected quantity, kept between 1 and m_maxNum by every handler that changes it.
        /// </summary>
        private int m_curNumber = 1;
        /// <summary>
        /// Label text read at load time and used as a format template with one placeholder, so the
        /// designer text is kept and the numbers are filled in.
        /// </summary>
        private string m_conditionCountStr = String.Empty;
        private string m_conditionTimeStr = String.Empty;

        /// <summary>
        /// Optional buy handler; when set, a confirmed purchase goes to it instead of to the
        /// network.
        /// </summary>
        private static OnBuyCallback m_onBuy = null;

        private GameObject sendBtn = null;

        private GameObject m_param1 = null;

        private GameObject m_param2 = null;

        /// <summary>
        /// Opens the panel in regular mall mode. The statics are set first because OnStart reads
        /// them; an existing instance is reactivated instead of a second one being created.
        /// </summary>
        public static ShopDetailPanel Open(MallInfo info, OnBuyCallback callback = null)
        {
            showOne = true;
            m_info = info;
            m_onBuy = callback;
            ShopDetailPanel panel = UIManager.Instance.FindUISceneByType<ShopDetailPanel>();
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<ShopDetailPanel>("UI/Panel/Shop/ShopDetailPanel", true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        /// <summary>
        /// Same as the overload above, but it selects the mysterious-shop mode by clearing showOne.
        /// </summary>
        public static ShopDetailPanel Open(MysteriousShopItem info, OnBuyCallback callback = null)
        {
            showOne = false;
            m_SecertShopitem = info;
            m_onBuy = callback;
            ShopDetailPanel panel = UIManager.Instance.FindUISceneByType<ShopDetailPanel>();
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<ShopDetailPanel>("UI/Panel/Shop/ShopDetailPanel", true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        /// <summary>
        /// Wires the handlers shared by both modes and caches the widgets found by path. A click
        /// anywhere on the root goes to OnScreenClose, which decides whether the click was outside
        /// the panel.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            UIEventListener.Get(rootGameObject).onClick = OnScreenClose;
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(rootTransform.Find("Anchor/Preview/Frame").gameObject).onDrag = OnDragModel;

            mBasePanel = rootTransform.Find("Anchor/Offset");
            m_previewModel = rootTransform.Find("Anchor/Preview/Model");
            m_back = mBasePanel.Find("Back").GetComponent<UISprite>();

            m_param1 = rootTransform.Find("Anchor/Offset/Param1").gameObject;
            m_param2 = rootTransform.Find("Anchor/Offset/Param2").gameObject;

            m_item = rootTransform.Find("Anchor/Offset/Head/Item");
            m_itemName = rootTransform.Find("Anchor/Offset/Head/Name").GetComponent<UILabel>();
            m_itemContent = rootTransform.Find("Anchor/Offset/Detail/Panel/Text").GetComponent<UILabel>();
            m_conditionCount = rootTransform.Find("Anchor/Offset/Head/ConditionCount").GetComponent<UILabel>();
            m_conditionTime = rootTransform.Find("Anchor/Offset/Head/ConditionTime").GetComponent<UILabel>();

            // The label text is saved before any formatting overwrites it, so UpdateTipUI and
            // CountDown can reuse it as a template.
            m_conditionCountStr = m_conditionCount.text;
            m_conditionTimeStr = m_conditionTime.text;
        }

        /// <summary>
        /// Picks the setup from the static mode flag that the last Open call set.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (showOne)
                Init();
            else
                InitSecretShopItem();
        }

        /// <summary>
        /// Tears down what the setup created: the icon clone, the countdown timer, the loaded model
        /// and the shop camera.
        /// </summary>
        protected override void OnPreDestroy()
        {
            GameObject.Destroy(m_itemClone);
            // The timer is cancelled only when the time limit is positive, which matches the only
            // case in which UpdateTipUI starts it.
            if (m_info != null && m_info.m_lefttime > 0)
                CancelInvoke("CountDown");

            if (m_loadModel != null)
            {
                PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
            }

            if (UIManager.Instance != null)
            {
                UIManager.Instance.CloseCamera(Common.CameraType.Shop);
            }
        }

        /// <summary>
        /// Sets up regular mall mode: it wires the Param1 widgets, fills the icon and text, picks
        /// the default currency, computes the price and cap, and loads a model preview when the
        /// item has one.
        /// </summary>
        private void Init()
        {
            base.OnStart();
            m_param1.SetActive(true);
            m_param2.SetActive(false);
            m_diamond = rootTransform.Find("Anchor/Offset/Choice/1").GetComponent<UIToggle>();
            m_diamondBind = rootTransform.Find("Anchor/Offset/Choice/2").GetComponent<UIToggle>();
            m_diamondBind.onChange.Add(new EventDelegate(OnSelectType));
            m_diamond.onChange.Add(new EventDelegate(OnSelectType));

            m_number = m_param1.transform.Find("NumberInfo/Input/Num").GetComponent<UILabel>();
            numInput = m_param1.transform.Find("NumberInfo/Input").GetComponent<UIInput>();
            numInput.onChange.Add(new EventDelegate(InputSelet));
            UIEventListener.Get(m_param1.transform.Find("Buy/ButtonBuy").gameObject).onClick += OnBuy;
            UIEventListener.Get(m_param1.transform.Find("NumberInfo/AddButton").gameObject).onPress += OnClickAddOrMinus;
            UIEventListener.Get(m_param1.transform.Find("NumberInfo/MinusButton").gameObject).onPress += OnClickAddOrMinus;
            UIEventListener.Get(m_param1.transform.Find("NumberInfo/MaxButton").gameObject).onClick += OnMax;
            UIEventListener.Get(m_number.transform.Find("Bg").gameObject).onDrag = OnDragNum;
            m_allPriceMoney = m_param1.transform.Find("Buy/Icon").GetComponent<UISprite>();
            m_allPrice = m_param1.transform.Find("Buy/Price").GetComponent<UILabel>();

            sendBtn = m_param1.transform.Find("send").gameObject;
            // The send button is shown only when the mall entry's m_present field is 1.
            sendBtn.SetActive(m_info.m_present == 1);
            UIEventListener.Get(sendBtn).onClick = ClickSendBtn;

            UIManager.Instance.OpenCamera(Common.CameraType.Shop);

            item.m_id = m_info.m_itemid;
            item.m_uid = m_info.m_db_id;
            item.m_count = 1;
            item.isBind = false;
            if (m_info.m_itemid < 30000)
            {
                m_itemClone = ItemSet.SetItem(m_item.gameObject, item, false);//设置图标
            }
            else
            {
                m_itemClone = ItemSet.SetItem(m_item.gameObject, item, false);//设置图标
            }
            // The item data is attached to the icon so that OnSelected can read it back and show
            // the tips for it.
            UICustomDataHolder.Get(m_item.gameObject).data = item;
            UIEventListener.Get(m_item.gameObject).onClick = OnSelected;

            GoodsNodeInfo nodeInfo = m_item.GetComponent<GoodsNodeInfo>();
            if (nodeInfo != null)
            {
                nodeInfo.UpdateData();
            }

            // Reset before the lookup so that an item without a config, or one of another type,
            // gets no preview.
            m_modelID = 0;
            Cfgitem cfgItem = Cfgitem.GetFromDict((int)m_info.m_itemid);
            if (cfgItem != null)
            {
                this.m_itemName.text = cfgItem.name; //使用道具类型类型。坐骑类型，造型类型，使用指定参数来判断
                m_itemContent.text = cfgItem.desc;
                // Only mount and fashion items have a preview; their model id comes from the
                // config's useParam1.
                if (cfgItem.itemType == (int)ItemType.Mount || cfgItem.itemType == (int)ItemType.Fashion)
                {
                    m_modelID = cfgItem.useParam1;
                }
            }

            UpdateTipUI();
            // With a model preview the info panel moves 200 units to the right, so that the
            // preview frame can be seen beside it.
            mBasePanel.localPosition = new Vector3(m_modelID > 0 ? 200 : 0, 0, 0);
            m_previewModel.parent.gameObject.SetActive(m_modelID > 0);
            m_allPriceMoney.gameObject.SetActive(true);

            // The bound currency is the default whenever the entry has a bound price; otherwise
            // the normal currency is chosen.
            if (m_info.m_bind_gold > 0)
            {
                m_moneyType = (Byte)WealthType.BindDiamond;
                m_diamondBind.value = true;
                m_diamond.value = false;

            }
            else
            {
                m_moneyType = (Byte)WealthType.Diamond;
                m_diamond.value = true;
                m_diamondBind.value = false;
            }

            // The currency toggles are hidden when there is no real choice, meaning the entry is
            // in the bound-diamond menu or either price is not positive. The default chosen above
            // is then the only currency.
            bool hasMoneyType = (m_info.m_mainmenu == Singleton<ShopManager>.Instance.BindDiamondType) || m_info.m_bind_gold <= 0 || m_info.m_gold <= 0;
            m_diamond.gameObject.SetActive(!hasMoneyType);
            m_diamondBind.gameObject.SetActive(!hasMoneyType);
            UpdatePriceAndMaxCount();
            PreviewModel(m_modelID);
        }


        /// <summary>
        /// Sets up mysterious-shop mode on Param2. The price is the item's raw m_money with no
        /// rebate, and the cap is the item's m_number, so UpdatePriceAndMaxCount and UpdateTipUI,
        /// which read m_info, are not used here.
        /// </summary>
        private void InitSecretShopItem()
        {
            base.OnStart();
            rootTransform.Find("Anchor/Preview").gameObject.SetActive(false);
            m_param1.SetActive(false);
            m_param2.SetActive(true);
            // The price is cast from m_money to int, and the total is computed from it in the buy
            // and redraw paths.
            m_priceNumber = (int)m_SecertShopitem.m_money;
            m_maxNum = m_SecertShopitem.m_number;
            m_number = m_param2.transform.Find("NumberInfo/Input/Num").GetComponent<UILabel>();
            m_number.text = m_curNumber.ToString();
            numInput = m_param2.transform.Find("NumberInfo/Input").GetComponent<UIInput>();
            numInput.onChange.Add(new EventDelegate(InputSelet));
            UIEventListener.Get(m_param2.transform.Find("NumberInfo/AddButton").gameObject).onPress += OnClickAddOrMinus;
            UIEventListener.Get(m_param2.transform.Find("NumberInfo/MinusButton").gameObject).onPress += OnClickAddOrMinus;
            UIEventListener.Get(m_param2.transform.Find("NumberInfo/MaxButton").gameObject).onClick += OnMax;
            UIEventListener.Get(m_number.transform.Find("Bg").gameObject).onDrag = OnDragNum;

            m_allPriceMoney = m_param2.transform.Find("Buy/Icon").GetComponent<UISprite>();
            // The icon shows gold when the item's money type is Gold, and diamond for any other
            // type.
            UIResourPath.SetMoneyIcon(m_SecertShopitem.m_money_type == (Byte)WealthType.Gold ? WealthType.Gold : WealthType.Diamond, m_allPriceMoney);
            m_moneyType = m_SecertShopitem.m_money_type;
            m_allPrice = m_param2.transform.Find("Buy/Price").GetComponent<UILabel>();
            // m_curNumber starts at 1, so the first total shown is the unit price.
            m_allPrice.text = (m_SecertShopitem.m_money * m_curNumber).ToString();
            UIEventListener.Get(m_param2.transform.Find("Buy/ButtonBuy").gameObject).onClick += OnBuy;

            item.m_id = m_SecertShopitem.m_itemid;
            item.m_uid = m_SecertShopitem.m_only_id;
            item.m_count = (uint)m_curNumber;
            item.isBind = false;
            if (m_SecertShopitem.m_itemid < 30000)
            {
                m_itemClone = ItemSet.SetItem(m_item.gameObject, item, false);//设置图标
            }
            else
            {
                m_itemClone = ItemSet.SetItem(m_item.gameObject, item, false);//设置图标
            }
            UICustomDataHolder.Get(m_item.gameObject).data = item;
            UIEventListener.Get(m_item.gameObject).onClick = OnSelected;

            GoodsNodeInfo nodeInfo = m_item.GetComponent<GoodsNodeInfo>();
            if (nodeInfo != null)
            {
                nodeInfo.UpdateData();
            }

            Cfgitem cfgItem = Cfgitem.GetFromDict(m_SecertShopitem.m_itemid);
            if (cfgItem != null)
            {
                this.m_itemName.text = cfgItem.name;
                m_itemContent.text = cfgItem.desc;
            }
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }

        /// <summary>
        /// Closes the panel when a click on the root lands outside both the back sprite and the
        /// visible preview frame. Touch offsets are multiplied by the pixel-size ratio so that they
        /// can be compared with widget sizes in UI units.
        /// </summary>
        private void OnScreenClose(GameObject go)
        {
            bool closeWinow = true;
            float ratio = UIRoot.GetPixelSizeAdjustment(rootGameObject);
            Vector3 vec = (Vector3)UICamera.currentTouch.pos - UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
            vec *= ratio;
            // Horizontally the test uses half the width, and vertically only the region below the
            // sprite's position down to its height, so the back sprite is treated as anchored at
            // its top-center.
            if (Math.Abs(vec.x) * 2 < m_back.localSize.x && vec.y < 0 && Math.Abs(vec.y) < m_back.localSize.y)
            {
                closeWinow = false;
            }

            // The preview frame counts as inside only while it is shown, and it is tested as a
            // centered box in both axes.
            if (m_previewModel.parent.gameObject.activeSelf)
            {
                UITexture tex = rootTransform.Find("Anchor/Preview/Frame").GetComponent<UITexture>();
                vec = (Vector3)UICamera.currentTouch.pos - UICamera.currentTouch.pressedCam.WorldToScreenPoint(tex.transform.position);
                vec *= ratio;
                if (Math.Abs(vec.x) * 2 < tex.localSize.x && Math.Abs(vec.y) * 2 < tex.localSize.y)
                {
                    closeWinow = false;
                }
            }

            if (closeWinow)
            {
                OnClose(null);
            }

        }

        private void OnSelected(GameObject go)
        {
            if (go != null)
            {
                Goods.ItemInfo info = UICustomDataHolder.Get(go).data as Goods.ItemInfo;
                if (info != null)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go, false);
                }
            }
        }

        /// <summary>
        /// Both toggles share this handler, so the current toggle and its new value decide the
        /// currency. Turning a toggle off does nothing, and changing currency resets the count to 1
        /// through UpdatePriceAndMaxCount.
        /// </summary>
        private void OnSelectType()
        {
            if (UIToggle.current == m_diamond && UIToggle.current.value)
            {
                m_moneyType = (int)WealthType.Diamond;
                UpdatePriceAndMaxCount();
                UpdateTipUI();
            }

            if (UIToggle.current == m_diamondBind && UIToggle.current.value)
            {
                m_moneyType = (int)WealthType.BindDiamond;
                UpdatePriceAndMaxCount();
                UpdateTipUI();
            }
        }

        private void OnDragModel(GameObject go, Vector2 delta)
        {
            if (m_loadModel != null)
            {
                // Horizontal drag spins the model around Y at half a degree per pixel of drag,
                // with the direction inverted.
                m_loadModel.Rotate(0, -delta.x / 2, 0);
            }
        }

        /// <summary>
        /// Passes the item, unit price and currency to the present panel and closes this one.
        /// </summary>
        private void ClickSendBtn(GameObject obj)
        {
            PresentPanel.Open(item, m_priceNumber, m_moneyType);
            UIManager.Instance.CloseScene(this);
        }

        /// <summary>
        /// Checks the balance for the chosen currency, then shows a confirm dialog whose confirm
        /// button runs ComfirmBuyHandle. When the balance is too low it jumps to the source panel
        /// for that currency and closes instead.
        /// </summary>
        private void OnBuy(GameObject go)
        {
            int totalMoney = m_priceNumber * m_curNumber;
            string money = "";
            //验证元宝够不够
            int bindDiamond = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
            int diamond = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
            // Diamond must cover the total by itself, while the bound currency may be topped up
            // with diamond. Prestige, and any other type, skips the check and leaves the currency
            // name empty.
            switch (m_moneyType)
            {
                case (int)WealthType.Diamond:
                    if (diamond < totalMoney)
                    {
                        ItemJumpPanel.ItemJump(Cfgitem.Get(ItemSet.GetWealthyItemId(WealthType.Diamond)).id);
                        OnClose(null);
                        return;
                    }
                    money = RoleDefine.GetNameOfWealthyType((int)WealthType.Diamond);
                    break;
                case (int)WealthType.BindDiamond:
                    // For example, with a total of 150, 100 bound and 40 diamond, the sum of 140
                    // is short, so the purchase is refused.
                    if ((diamond + bindDiamond) < totalMoney)
                    {
                        ItemJumpPanel.ItemJump(Cfgitem.Get(ItemSet.GetWealthyItemId(WealthType.BindDiamond)).id);
                        OnClose(null);
                        return;
                    }
                    money = RoleDefine.GetNameOfWealthyType((int)WealthType.BindDiamond);
                    break;
                case (int)WealthType.Prestige:
                    break;
            }

            ButtonInformation buttonInfo1 = new ButtonInformation();
            buttonInfo1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            buttonInfo1.buttonFunc = ComfirmBuyHandle;

            ButtonInformation buttonInfo2 = new ButtonInformation();
            buttonInfo2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            buttonInfo2.buttonFunc = null;
            string message = "";
            // When bound diamond alone cannot pay, the mixed message lists the bound amount and
            // the diamond remainder. For example, a total of 150 with 100 bound shows 100 bound
            // plus 50 diamond.
            if (m_moneyType == (int)WealthType.BindDiamond && totalMoney > bindDiamond)
            {//绑钻不足 混合使用
                int diamondCost = totalMoney - bindDiamond;
                message = string.Format(TextManager.GetText_S(TextDef.shope_buyConfirmEx), m_curNumber, m_itemName.text, bindDiamond, diamondCost);
            }
            else
            {
                message = string.Format(TextManager.GetText_S(TextDef.shop_buyConfirm), m_curNumber, m_itemName.text, totalMoney, money);
            }

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
                buttonInfo1, buttonInfo2);
        }
        private void ComfirmRecharge()
        {
            EventSound.play(EventSound.TEvent.Error);
            RechargeData.RequstBuy("", TRechargeType.cash, true);
        }

        /// <summary>
        /// Runs after the player confirms. A callback takes priority and gets the item id and
        /// quantity; otherwise a buy request is built from the regular mall entry and sent. Both
        /// paths then play the buy sound and close.
        /// </summary>
        private void ComfirmBuyHandle()
        {
            // Each callback call is guarded by the mode flag and by the matching static being
            // non-null, so only the item of the current mode is reported.
            if (m_onBuy != null)
            {
                if (showOne && m_info != null)
                {
                    m_onBuy((int)m_info.m_itemid, m_curNumber);
                }
                if (!showOne && m_SecertShopitem != null)
                {
                    m_onBuy((int)m_SecertShopitem.m_itemid, m_curNumber);
                }
            }
            else
            {
                U2GS_ItemBuyRequest msg = new U2GS_ItemBuyRequest();
                msg.m_db_id = m_info.m_db_id;
                msg.m_itemid = m_info.m_itemid;
                msg.m_itemnum = m_curNumber;
                // Maps the stored money-type byte to the WealthType sent in the request; a byte
                // matching no case leaves m_moneytype unassigned.
                switch (m_moneyType)
                {


                    case 3:
                        msg.m_moneytype = (int)WealthType.Diamond;
                        break;
                    case 6:
                        msg.m_moneytype = (int)WealthType.BindDiamond;
                        break;
                    case 10:
                        msg.m_moneytype = (int)WealthType.Prestige;
                        break;
                }
                Networker.Instance.SendMessage(msg);
            }
            EventSound.play(EventSound.TEvent.Buy);
            OnClose(null);
        }

        /// <summary>
        /// Called each second by InvokeRepeating while a time limit exists, and redraws the time
        /// label.
        /// </summary>
        private void CountDown()
        {
            if (m_info.m_lefttime > 0)
            {
                // m_lefttime is compared against Time.unscaledTime on the same clock; for example,
                // 3600 at an unscaled time of 100 gives 3500 seconds. Once the limit passes, the
                // value is clamped to 0.
                int secondsLeft = m_info.m_lefttime - (int)Time.unscaledTime;
                if (secondsLeft <= 0)
                {
                    secondsLeft = 0;
                }
                m_conditionTime.text = string.Format(m_conditionTimeStr, GameTime.GetTimeDescrip((uint)secondsLeft));
            }
        }

        /// <summary>
        /// Shows the count-limit label only when a purchase limit exists and the time label only
        /// when a time limit exists.
        /// </summary>
        private void UpdateTipUI()
        {
            m_conditionCount.text = string.Format(m_conditionCountStr, m_info.m_leftcount);
            m_conditionCount.gameObject.SetActive(m_info.m_leftcount > 0);
            m_conditionTime.gameObject.SetActive(m_info.m_lefttime > 0);
            // The IsInvoking check stops a second timer from starting when a currency switch calls
            // this again.
            if (m_info.m_lefttime > 0 && !IsInvoking("CountDown"))
            {
                InvokeRepeating("CountDown", 0, 1);
            }
        }

        /// <summary>
        /// Recomputes the unit price and the cap for the current currency and resets the count to
        /// 1. The cap is the affordable amount, lowered to the item's maxAmount and then to the
        /// remaining purchase limit, and m_maxType records which of these won.
        /// </summary>
        private void UpdatePriceAndMaxCount()
        {
            int myMoney = 0;
            m_priceNumber = 0;
            m_maxNum = 1;
            m_curNumber = 1;
            switch (m_moneyType)
            {
                case (int)WealthType.Diamond:
                    m_priceNumber = m_info.m_gold;
                    myMoney = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
                    UIResourPath.SetMoneyIcon(WealthType.Diamond, m_allPriceMoney);
                    break;
                case (int)WealthType.BindDiamond:
                    m_priceNumber = m_info.m_bind_gold;
                    myMoney = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond) + LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
                    UIResourPath.SetMoneyIcon(WealthType.BindDiamond, m_allPriceMoney);
                    break;
                case (int)WealthType.Prestige:
                    m_priceNumber = m_info.m_use_integral;
                    myMoney = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Integral);
                    break;
            }

            // The rebate is a percentage applied with integer division; for example, a price of
            // 100 at a rebate of 80 gives 80.
            m_priceNumber = m_priceNumber * m_info.m_rebate / 100;
            // The floor of 1 keeps the division below from dividing by zero when a small price
            // rounds down, such as 1 at 50 giving 0.
            m_priceNumber = Math.Max(m_priceNumber, 1);
            // For example, 500 currency at a price of 80 allows 6, with the remainder dropped.
            m_maxNum = myMoney / m_priceNumber;
            m_maxType = (int)MallMaxType.SourceLack;
            Cfgitem cfgItem = Cfgitem.GetFromDict((int)m_info.m_itemid);
            // A missing config skips this cap, leaving the affordable amount.
            if (cfgItem != null && m_maxNum > (int)cfgItem.maxAmount)
            {
                m_maxNum = (int)cfgItem.maxAmount;
                m_maxType = (int)MallMaxType.ItemMax;
            }
            // At least 1 can always be picked, even when it cannot be afforded; OnBuy refuses that
            // case later.
            m_maxNum = Math.Max(m_maxNum, 1);
            // The remaining purchase limit caps the count only when it is positive. For example,
            // an affordable 6 with 3 left gives a cap of 3 and a reason of mallMax.
            if (m_info.m_leftcount > 0 && m_maxNum >= m_info.m_leftcount)
            {
                m_maxNum = m_info.m_leftcount;
                m_maxType = (int)MallMaxType.mallMax;
            }
            UpdatePriceAndNumber();

        }

        /// <summary>
        /// Redraws the count and the total, and keeps the item's count in step for the icon and the
        /// present panel.
        /// </summary>
        private void UpdatePriceAndNumber()
        {
            m_number.text = m_curNumber.ToString();
            m_allPrice.text = (m_priceNumber * m_curNumber).ToString();
            item.m_count = (uint)m_curNumber;
        }

        /// <summary>
        /// Shows a low-priority prompt when the count has reached the cap, with text chosen by
        /// m_maxType; an unknown reason shows an empty message.
        /// </summary>
        private void CheckMsgShow()
        {
            if (m_curNumber >= m_maxNum)
            {
                //达到上限了
                string message = string.Empty;
                if (m_maxType == (int)MallMaxType.SourceLack)
                {
                    message = TextManager.GetText_S(TextDef.mallsourcelack);
                }
                else if (m_maxType == (int)MallMaxType.ItemMax)
                {
                    message = TextManager.GetText_S(TextDef.mallsourcelack3);
                }
                else if (m_maxType == (int)MallMaxType.mallMax)
                {
                    message = TextManager.GetText_S(TextDef.mallsourcelack2);
                }

                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, message, null, null, 0, MsgPriority.Low, true);
            }
        }

        /// <summary>
        /// Loads the pet model for a positive model id under the preview node, sets its layer and
        /// material for the UI camera, and loops its idle animation. A missing pet config or model
        /// leaves m_loadModel unset.
        /// </summary>
        private void PreviewModel(int modelID)
        {
            if (modelID > 0)
            {
                Cfgpet cfgPet = Cfgpet.Get(modelID);
                if (cfgPet == null)
                    return;
                Transform model = PelroTo.GameAssetsLoader.LoadModelFromFile(RoleLoader.EntityInfo.GetMountResourcePath(cfgPet.PetModelID));
                if (model)
                {
                    m_loadModel = model;
                    Xft.XffectComponent[] xffComs = m_loadModel.GetComponentsInChildren<Xft.XffectComponent>();
                    for (int i = 0; i < xffComs.Length; i++)
                    {
                        if (xffComs[i] != null)
                        {
                            xffComs[i].MyCamera = UIManager.Instance.Camera3D;
                        }
                    }
                    // The base scale of 240 is multiplied by the pet's own UI scale, so that
                    // different models fit the same frame.
                    float scale = 240f * cfgPet.UIModelScale;
                    m_loadModel.parent = m_previewModel;
                    m_loadModel.localPosition = new Vector3(-450f, -380f, 5000f);
                    m_loadModel.localScale = new Vector3(scale, scale, scale);
                    m_loadModel.localRotation = Quaternion.Euler(0f, -140f, 0f);
                    NGUITools.SetLayer(m_loadModel.gameObject, PelroTo.LayerUtils.UIRole);
                    MountAndPet.MAndPInfoBasePanel.ResetMaterials(m_loadModel);

                    Animation animation = m_loadModel.GetComponent<Animation>();
                    if (animation != null)
                    {
                        animation.wrapMode = WrapMode.Loop;
                        animation.Play("idle");
                    }
                }
            }
        }
        /// <summary>
        /// Jumps straight to the cap without showing the limit prompt.
        /// </summary>
        private void OnMax(GameObject go)
        {
            m_curNumber = m_maxNum;
            UpdatePriceAndNumber();
        }

        /// <summary>
        /// A press sets the step direction by button name and a release stops it. The step delay
        /// goes back to 0.4 on each press and release, so each hold starts slowly.
        /// </summary>
        private void OnClickAddOrMinus(GameObject go, bool isPressed)
        {
            m_speed = 0.4f;
            if (isPressed)
            {
                m_status = (go.name == "AddButton") ? (Byte)1 : (Byte)2;
            }
            else
            {
                m_status = 0;
            }
        }

        /// <summary>
        /// Parses the typed count and writes it back to the input when it exceeds the cap.
        /// </summary>
        private void InputSelet()
        {
            int count = 1;
            // Text that cannot be parsed, or a value below 1, falls back to 1. Values above the
            // cap are clamped and written back to the input.
            if (!int.TryParse(numInput.value, out count) || count < 1)
            {
                count = 1;
            }
            m_curNumber = count;
            if (m_curNumber > m_maxNum)
            {
                numInput.value = m_maxNum.ToString();
                m_curNumber = m_maxNum;
            }

            item.m_count = (uint)m_curNumber;
            UpdatePriceAndNumber();
        }

        /// <summary>
        /// Changes the count by the horizontal drag in whole units per pixel, clamped between 1 and
        /// the cap.
        /// </summary>
        private void OnDragNum(GameObject go, Vector2 dragDelta)
        {
            int curNumber = m_curNumber;
            curNumber += (int)dragDelta.x;
            curNumber = Math.Max(curNumber, 1);
            curNumber = Math.Min(curNumber, m_maxNum);
            m_curNumber = curNumber;
            // The limit prompt is checked only when dragging up, since dragging down cannot reach
            // the cap.
            if (dragDelta.x > 0)
            {
                CheckMsgShow();
            }
            UpdatePriceAndNumber();
        }

        /// <summary>
        /// While a button is held, steps the count once each time the delay passes and shortens the
        /// delay on every frame. Adding shows the limit prompt at the cap, and subtracting stops at
        /// 1.
        /// </summary>
        public override void OnUpdate()
        {
            if (m_status == 0)
            {
                return;
            }

            // The delay drops 0.005 per frame from 0.4 to the floor of 0.01, which takes 78
            // frames, so a long hold steps almost every frame.
            m_speed -= 0.005f;
            m_speed = Math.Max(m_speed, 0.01f);

            if (Time.time - m_curTime > m_speed)
            {
                m_curTime = Time.time;
                if (m_status == 1)
                {
                    m_curNumber++;
                    m_curNumber = Math.Min(m_maxNum, m_curNumber);
                    CheckMsgShow();
                }
                else
                {
                    m_curNumber--;
                    m_curNumber = Math.Max(m_curNumber, 1);
                }
                UpdatePriceAndNumber();
            }
        }
    }
}
