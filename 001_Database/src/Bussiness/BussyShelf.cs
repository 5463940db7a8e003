/*
 * Runs the panel where the player lists an item for sale or manages an existing listing. One of
 * the two public SetInfo overloads picks the mode. A GoodsInfoBase shows the Shelf node with a
 * quantity slider, and a QueryTradeList shows the Reshelf node with the listing's fixed count.
 * Both end in the private SetInfo(int), which fills in name, icon and quality and asks
 * BussyManager for other traders' listings; the reply arrives through ReferenceItem. The total
 * price is written through SetPrice, and the sell, relist and unlist buttons send PutTrade or
 * DownTrade messages, then close the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using UICommon;
using Network.Messages;
using Database;
using Goods;
using Locale;

namespace Bussiness
{
    public class BussyShelf : MonoBehaviour
    {
        /// <summary>
        /// Which list the panel was opened from; each SetInfo overload stores it in m_curPage.
        /// </summary>
        public enum OpenType
        {
            CanSellGoods,
            OnShelfGoods
        }

        private BussySell m_parentPanel;
        /// <summary>
        /// An empty name makes OnClick_Sell send an open listing (trade class 2); a non-empty name
        /// sends trade class 3.
        /// </summary>
        private string m_destRoleName = "";             //指定玩家名字

        private OpenType m_curPage;                     //当前打开界面
        private Transform m_shelfNode;
        private Transform m_reshelfNode;
        private Transform m_otherList;
        private GameObject m_desc;

        private UILabel m_nearestPrice;                 //最近交易价格

        private UISprite m_quality;
        private UISprite m_icon;
        private UILabel m_num;
        private UILabel m_name;
        private UILabel m_price;                        //单价
        /// <summary>
        /// Each SetInfo overload rebinds this to the Total/Value label of the node it shows, so no
        /// price code may run before one SetInfo call.
        /// </summary>
        private UILabel m_total;                        //总价 
        /// <summary>
        /// True when the slider value should decide m_curSellNum (drag, close); Add and Sub set it
        /// false so the count they computed is kept.
        /// </summary>
        private bool needChangeNumLabel = true;

        private UILabel m_sellNum;
        private GameObject m_numNode;
        private UIProgressBar m_progress;
        /// <summary>
        /// Stack size of the shown item; m_curSellNum is kept within 1..m_maxNum by Add, Sub and
        /// the slider handler.
        /// </summary>
        private int m_maxNum;
        private int m_curSellNum;

        private GoodsInfoBase m_seletItem;              //可出售物品信息
        private QueryTradeList m_seletTrade;            //已出售物品信息

        /// <summary>
        /// Lets ReferenceItem ignore replies that arrive before Awake has found the UI nodes.
        /// </summary>
        private bool hasLoaded = false;

        public BussySell parentPanel
        {
            set { m_parentPanel = value; }
        }

        #region MonoBehaviour functions
        /// <summary>
        /// Looks up child nodes by fixed paths; if a path is renamed in the prefab, Find returns
        /// null and the chained GetComponent call throws.
        /// </summary>
        void Awake()
        {
            m_desc = transform.Find("Desc").gameObject;
            m_shelfNode = transform.Find("Shelf");
            m_reshelfNode = transform.Find("Reshelf");
            m_otherList = transform.Find("Other");

            m_nearestPrice = transform.Find("NearestDeal/Price").GetComponent<UILabel>();
            m_quality = transform.Find("Item/Quality").GetComponent<UISprite>();
            m_icon = transform.Find("Item/Icon").GetComponent<UISprite>();
            m_name = transform.Find("Item/Name").GetComponent<UILabel>();
            m_num = transform.Find("Item/Num").GetComponent<UILabel>();
            m_price = transform.Find("Item/Price").GetComponent<UILabel>();

            m_numNode = transform.Find("Shelf/Num").gameObject;
            m_progress = m_numNode.transform.Find("ProgressBar").GetComponent<UIProgressBar>();
            m_sellNum = m_progress.transform.Find("Thumb/Num").GetComponent<UILabel>();

            InitEvent();

            hasLoaded = true;
        }

        void OnEnable()
        {

        }

        /// <summary>
        /// Removes the handler added in InitEvent so the manager stops calling into a destroyed
        /// panel; the null check covers a manager that is already gone.
        /// </summary>
        void OnDestroy()
        {
            if (Singleton<BussyManager>.Instance != null)
            {
                Singleton<BussyManager>.Instance.OnReferenceItemBack -= ReferenceItem;
            }
        }
        #endregion

        #region init events

        private void InitEvent()
        {
            Singleton<BussyManager>.Instance.OnReferenceItemBack += ReferenceItem;
            UIEventListener.Get(transform.Find("Close").gameObject).onClick += OnClick_Close;
            UIEventListener.Get(m_numNode.transform.Find("Add").gameObject).onClick += OnClick_Add;
            UIEventListener.Get(m_numNode.transform.Find("Sub").gameObject).onClick += OnClick_Sub;
            UIEventListener.Get(m_progress.transform.Find("Thumb").gameObject).onDrag += OnDrag_Thumb;

            UIEventListener.Get(m_shelfNode.Find("Sell").gameObject).onClick += OnClick_Sell;
            UIEventListener.Get(m_shelfNode.Find("SellSpecified").gameObject).onClick += OnClick_SellSpecified;
            UIEventListener.Get(m_shelfNode.Find("Total").gameObject).onClick += OnClick_InputTotal;

            UIEventListener.Get(m_reshelfNode.Find("ReShelf").gameObject).onClick += OnClick_ReShelf;
            UIEventListener.Get(m_reshelfNode.Find("UnShelf").gameObject).onClick += OnClick_UnShelf;

        }
        #endregion

        #region change view
        /// <summary>
        /// Relist mode: the listing's target role name is carried over, so OnClick_ReShelf sends
        /// the same destination.
        /// </summary>
        public void SetInfo(QueryTradeList info, OpenType type)
        {
            m_curPage = type;
            m_seletTrade = info;
            m_shelfNode.gameObject.SetActive(false);
            m_reshelfNode.gameObject.SetActive(true);

            m_total = m_reshelfNode.Find("Total/Value").GetComponent<UILabel>();

            m_maxNum = (int)info.m_pileCount;
            m_destRoleName = info.m_destRoleName;

            // Clearing the handler first stops tooltip handlers from earlier items piling up; if
            // the id exists in both config tables, both tooltips are attached.
            UIEventListener.Get(m_icon.gameObject).onClick = null;
            Cfgitem item = Cfgitem.Get((int)info.m_itemID);
            if (item != null)
            {
                UIEventListener.Get(m_icon.gameObject).onClick += (GameObject go) =>
                {                    
                    Singleton<BaseTips>.Instance.TipsPanelShow(item, m_icon.gameObject, false, null, null, null, true);
                };
            }
            Cfgequipment equip = Cfgequipment.Get((int)info.m_itemID);
            if (equip != null)
            {
                UIEventListener.Get(m_icon.gameObject).onClick += (GameObject go) =>
                {              
                    Singleton<BaseTips>.Instance.TipsPanelShow((int)info.m_itemID, (int)info.m_quality, false, m_icon.gameObject);
                };   
            }
            // Runs before the price labels are set below, because the private SetInfo resets them
            // to "0".
            SetInfo((int)info.m_itemID);

            // A pile count of zero is shown as a single piece whose unit price is the whole total,
            // which also avoids dividing by zero below.
            if (m_maxNum == 0)
            {
                m_price.text = info.m_diamond.ToString();
                m_total.text = info.m_diamond.ToString();
                m_num.text = "X" + 1;
            }
            else
            {
                // The quotient is cast to int, so 2 diamonds for 5 pieces gives 0 and shows "< 1".
                int unitprice = (int)(info.m_diamond / info.m_pileCount);

                m_price.text = unitprice < 1 ? "< 1" : unitprice.ToString();
                m_total.text = info.m_diamond.ToString();
                m_num.text = "X" + m_maxNum;
            }          
        }

        /// <summary>
        /// New-listing mode: the destination role is cleared. With 7 items the slider starts at 0.5
        /// and m_curSellNum = (int)3.5 = 3. A single item hides the slider and sells the whole
        /// count.
        /// </summary>
        public void SetInfo(GoodsInfoBase info, OpenType type)
        {
            m_curPage = type;
            m_seletItem = info;
            m_shelfNode.gameObject.SetActive(true);
            m_reshelfNode.gameObject.SetActive(false);
            m_total = m_shelfNode.Find("Total/Value").GetComponent<UILabel>();

            m_maxNum = (int)info.m_count;
            m_num.text = "X" + m_maxNum;
            m_destRoleName = "";

            UIEventListener.Get(m_icon.gameObject).onClick = null;
            UIEventListener.Get(m_icon.gameObject).onClick += (GameObject go) =>
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(info, m_icon.gameObject, null, null, null, true);
            };

            if(m_maxNum > 1)
            {
                m_numNode.gameObject.SetActive(true);
                m_progress.value = 0.5f;
                m_curSellNum = (int)(0.5f * m_maxNum);
                // Slider changes go through OnPregressBarValueChanged, which updates the count
                // label and the unit price.
                m_progress.onChange.Add(new EventDelegate(OnPregressBarValueChanged));
            }
            else
            {
                m_numNode.gameObject.SetActive(false);
                m_curSellNum = (int)info.m_count;
            }

            SetInfo((int)info.m_id);
        }

        /// <summary>
        /// Shows the manager's cached reference data at once if it belongs to this id, otherwise
        /// clears the list. It then requests fresh data, which comes back through ReferenceItem.
        /// Item config wins over equipment config; an unknown id leaves an empty name, quality 0
        /// and the Item resource type.
        /// </summary>
        private void SetInfo(int id)
        {
            if(Singleton<BussyManager>.Instance.lastReferenceItemID == id)
            {
                ReferenceItem(Singleton<BussyManager>.Instance.lastReferenceItem);
            }else
            {
                ReferenceItem(null);
            }

            Singleton<BussyManager>.Instance.RequestOtherTrader((uint)id);

            Cfgitem cfg_item = Cfgitem.GetFromDict(id);
            Cfgequipment cfg_equip = Cfgequipment.GetFromDict(id);

            string name = "";
            string iconPath = "";
            int quality = 0;
            ResourceType resType = ResourceType.Item;
            if (cfg_item != null)
            {
                name = cfg_item.name;
                iconPath = cfg_item.iconPath.ToString();
                quality = cfg_item.quality;
                resType = ResourceType.Item;
            }
            else if (cfg_equip != null)
            {
                name = cfg_equip.Name;
                iconPath = cfg_equip.Icon.ToString();
                quality = cfg_equip.QualityType;
                resType = ResourceType.Equip;
            }
            UIResourPath.SetQualityBgGrid(m_quality, quality);
            UIResourPath.SetAllIcon(resType, m_icon, iconPath);
            m_name.text = name;

            // In new-listing mode these stay "0" until SetPrice writes a total.
            m_price.text = "0";
            m_total.text = "0";
        }

        private bool SellCondition()
        {
            // An empty or zero total blocks selling.
            if (m_total.text.Length == 0 || m_total.text == "0")
            {
                // Prompts the player to enter a price and refuses the action.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.trade_inputPrice), null, null, 0, MsgPriority.Low, true, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Divides the total by the current count using integer division. A total of 100 for 3
        /// pieces shows 33, and 2 for 5 pieces shows "&lt; 1". A total of 0 blanks the unit label,
        /// and a count of 0 uses the total as the unit price.
        /// </summary>
        public void SetPrice(int total)
        {
            int unitprice = m_curSellNum == 0 ? total : total / m_curSellNum;
            m_price.text = total == 0 ? "" : unitprice < 1 ? "< 1" : unitprice.ToString();
            m_total.text = total.ToString();
        }

        /// <summary>
        /// Stores the target and reuses the normal sell path, so the message goes out with trade
        /// class 3; the null sender is not read there.
        /// </summary>
        public void SpecifiedSell(string roleName)
        {
            m_destRoleName = roleName;
            OnClick_Sell(null);
        }

        /// <summary>
        /// Hides every row, then reuses existing children and clones the first child for extra
        /// entries. An empty or null message leaves only the Desc placeholder showing. The grid is
        /// repositioned and the scroll view reset after the rows are enabled.
        /// </summary>
        private void ReferenceItem(GS2U_ReferenceItem msg)
        {
            if(!hasLoaded)
            {
                return;
            }

            for (int i = 0; i < m_otherList.childCount; i++)
            {
                m_otherList.GetChild(i).gameObject.SetActive(false);
            }

            if (msg == null || msg.m_referenceItems == null || msg.m_referenceItems.Count == 0)
            {
                m_desc.SetActive(true);
            }
            else
            {
                List<ReferenceItem> list = msg.m_referenceItems;
                Transform goods = null;
                // The first child is the template for clones, so the Other list needs at least one
                // child in the prefab.
                GameObject frArr = m_otherList.GetChild(0).gameObject;
                for (int i = 0; i < list.Count; i++)
                {
                    if (i < m_otherList.childCount)
                    {
                        goods = m_otherList.GetChild(i);
                    }
                    else
                    {
                        goods = GameObject.Instantiate(frArr, m_otherList).transform;
                    }
                    goods.gameObject.SetActive(true);
                    ReferenceItem item = list[i];
                    BussyItem b = goods.transform.Find("BussyItem").GetComponent<BussyItem>();
                    UIEventListener.Get(b.gameObject).parameter = item;
                    b.UpdateData();
                    goods.Find("Price").GetComponent<UILabel>().text = item.m_diamond.ToString();
                    
                }
                m_desc.SetActive(false);

                UIGrid grid = m_otherList.GetComponent<UIGrid>();
                if (grid != null)
                {
                    grid.Reposition();
                }
                UIScrollView scrollView = m_otherList.GetComponent<UIScrollView>();
                if (scrollView != null)
                {
                    scrollView.ResetPosition();
                }
            }

            if (msg == null || msg.m_referenceItem == null)
            {
                m_nearestPrice.text = "0";
            }
            else
            {
                // Integer unit price of the last deal: 90 diamonds for 4 pieces shows 22, and 50
                // for 100 gives 0 and shows "< 1".
                uint unitPrice = msg.m_referenceItem.m_diamond / msg.m_referenceItem.m_sellNumber;
                if(unitPrice == 0)
                {
                    m_nearestPrice.text = "< 1";
                }else
                {
                    m_nearestPrice.text = unitPrice.ToString();
                }
            }
        }
        #endregion

        #region event callback
        /// <summary>
        /// Also called after every send; it resets the slider and drag mode so the next open starts
        /// fresh.
        /// </summary>
        private void OnClick_Close(GameObject go)
        {
            needChangeNumLabel = true;
            m_progress.value = 0.0f;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clamped at m_maxNum. The slider handler then keeps this exact count instead of
        /// recomputing it from the float value, where truncation could land one lower.
        /// </summary>
        private void OnClick_Add(GameObject go)
        {
            needChangeNumLabel = false;
            m_curSellNum = Mathf.Min(++m_curSellNum, m_maxNum);
            m_progress.value = (float)m_curSellNum / m_maxNum;
        }
        private void OnClick_Sub(GameObject go)
        {
            needChangeNumLabel = false;
            // Never goes below one piece.
            m_curSellNum = Mathf.Max(--m_curSellNum, 1);
            m_progress.value = (float)m_curSellNum / m_maxNum;
        }
        /// <summary>
        /// Converts dragged pixels into a slider fraction: dragging 20 px on a 200 px bar adds 0.1.
        /// </summary>
        private void OnDrag_Thumb(GameObject go, Vector2 vec)
        {
            needChangeNumLabel = true;
            float per = 1f / m_progress.foregroundWidget.width;
            m_progress.value += vec.x * per;
        }
        /// <summary>
        /// In drag mode the count is (int)(value * max), at least 1; for example 0.3 * 7 gives 2.
        /// The unit price is recomputed only when the total label parses as a positive number.
        /// </summary>
        private void OnPregressBarValueChanged()
        {
            if (needChangeNumLabel)
            {
                m_curSellNum = Mathf.Max((int)(m_progress.value * m_maxNum), 1);
            }
            m_sellNum.text = m_curSellNum.ToString();
            int total = 0;
            if (int.TryParse(m_total.text, out total) && total > 0)
            {
                SetPrice(total);
            }
        }
        /// <summary>
        /// Shelf mode only: it reads m_seletItem, which only SetInfo(GoodsInfoBase) assigns. The
        /// count is narrowed to ushort and the total label is parsed as uint.
        /// </summary>
        private void OnClick_Sell(GameObject go)
        {
            if (!SellCondition())
            {
                return;
            }

            U2GS_PutTrade msg = new U2GS_PutTrade();
            msg.m_itemUID = m_seletItem.m_uid;
            msg.m_itemID = m_seletItem.m_id;
            msg.m_sellNumber = (ushort)m_curSellNum;
            msg.m_tradeClass = m_destRoleName.Equals("") ? (byte)2 : (byte)3;
            msg.m_diamond = uint.Parse(m_total.text);
            msg.m_destRoleName = m_destRoleName;
            msg.m_opCode = 3;

            Network.Networker.Instance.SendMessage(msg);
            OnClick_Close(null);
        }

        /// <summary>
        /// Relist mode: the item and count come from the existing listing, and only the total comes
        /// from the label.
        /// </summary>
        private void OnClick_ReShelf(GameObject go)
        {
            if (!SellCondition())
            {
                return;
            }

            U2GS_PutTrade msg = new U2GS_PutTrade();
            msg.m_itemUID = m_seletTrade.m_itemUID;
            msg.m_itemID = m_seletTrade.m_itemID;
            // The listing's own pile count is relisted.
            msg.m_sellNumber = (ushort)m_seletTrade.m_pileCount;
            msg.m_tradeClass = 2;       //商品正常上架时的类型，包括普通玩家间交易和游戏商城向个人卖的商品，都属于此类
            msg.m_diamond = uint.Parse(m_total.text);
            msg.m_destRoleName = m_destRoleName;
            msg.m_opCode = 3;

            Network.Networker.Instance.SendMessage(msg);
            OnClick_Close(null);
        }

        /// <summary>
        /// Only the confirm button sends the DownTrade. It re-reads the current listing when
        /// pressed and does nothing if none is selected.
        /// </summary>
        private void OnClick_UnShelf(GameObject go)
        {
            ButtonInformation button1 = new ButtonInformation();
            button1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            button1.buttonFunc = () =>
            {
                QueryTradeList _list = m_seletTrade;
                if (_list == null)
                {
                    return;
                }
                U2GS_DownTrade msg = new U2GS_DownTrade();
                msg.m_orderID = _list.m_orderID;
                msg.m_tradeClass = _list.m_sellType;
                msg.m_opCode = 3;

                Network.Networker.Instance.SendMessage(msg);
                OnClick_Close(null);
            };
            ButtonInformation button2 = new ButtonInformation();
            button2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            button2.buttonFunc = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.trade_cancel), button1, button2, 0, MsgPriority.Low, true, true);
        }

        /// <summary>
        /// Hides this panel and hands control to the parent's destination picker, which later calls
        /// SpecifiedSell.
        /// </summary>
        private void OnClick_SellSpecified(GameObject go)
        {
            this.gameObject.SetActive(false);
            m_parentPanel.ShowSpecifiedSell();
        }

        /// <summary>
        /// Hides this panel while the parent shows number entry; the total comes back through
        /// SetPrice.
        /// </summary>
        private void OnClick_InputTotal(GameObject go)
        {
            this.gameObject.SetActive(false);
            m_parentPanel.ShowNumberInput();
        }
        #endregion
    }
}
