/*
 * Drives the market's buy tab: a category list, a goods list that is paged both locally and by
 * server batch, and a buy panel with a confirm step. Awake caches the UI nodes and hooks the trade
 * signals. Picking a category through SetSubList and OnClick_Type fills the search filters and
 * calls OnSearch, which asks BussyManager for m_eachPageShowNumber * m_eachRequestPageCount
 * entries at once. QueryTrade caches that batch in m_data, uses the total last stored by
 * QueryTradeInfo for paging, and renders the slice for m_localPage. Flipping pages inside a batch
 * only re-renders m_data, while crossing a batch boundary requests another server page, and a
 * matching OpTradeResult drops the sold order and redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Database;
using Locale;
using Common;

namespace Bussiness
{
    public class BussyBuy : MonoBehaviour
    {
        //每页显示多少个
         private byte m_eachPageShowNumber = 6;
        // 一次请求几页
        private int m_eachRequestPageCount = 10;
        //交易的市场类型
        private TradeType m_bussyType = TradeType.TradeTypeDiamond;
        // 操作码,用来确认是点击分类返回还是查看+- 分页返回
        private byte m_opCode = 1;
        // 物品条件
        private int m_itemClass = -1;
        /// <summary>
        /// OnClick_Type fills this from the selected tree node's type array and it is sent as is to
        /// QueryTrade; ResetSearchData clears it, so the same list instance is reused.
        /// </summary>
        private List<sbyte> m_itemTypeList = new List<sbyte>();
        private int m_itemSubType = -1;
        // 职业条件
        private int m_career = -1;
        // 最小等级
        private int m_minLv = -1;
        // 最大等级
        private int m_maxLv = -1;
        // 装备品质
        private int m_quality = -1;
        // 本地页
        private int m_localPage = 1;
        // 价格生序
        private bool m_isPriceUp = true;
        // 总价生序
        private bool m_isTotalUp = true;

        private Transform m_subPage;                    //子页
        private Transform m_goodsPage;                  //货品页
        private Transform m_subList;
        private UILabel m_subTitle;
        private Transform m_goodsList;
        private UILabel m_page;
        private GameObject m_prePageBtn;
        private GameObject m_nextPageBtn;
        /// <summary>
        /// QueryTrade sets this to ceil(total / 60) with the default sizes; OnClick_NetPage clamps
        /// the next server page to it.
        /// </summary>
        private int m_serverTotalPage;                  //服务器总页
        /// <summary>
        /// Number of 6-entry pages across all results, never below 1; for example, 130 entries give
        /// 22.
        /// </summary>
        private int m_localTotalPage ;                  //本地页
        /// <summary>
        /// The 1-based batch number from the last accepted GS2U_QueryTrade; it is passed with sort
        /// requests and is the base for previous and next batch requests.
        /// </summary>
        private int m_serverPage;                       //服务器页
        private GameObject m_priceSort;                 //价格排序      1生序,2降序
        private GameObject m_totalSort;                 //总价排序
        /// <summary>
        /// The last accepted result batch; local page flips re-render it and OpTradeResult edits it
        /// in place.
        /// </summary>
        private Network.Messages.GS2U_QueryTrade m_data;
        /// <summary>
        /// Holds the total entry count behind every page calculation; while it is null, QueryTrade
        /// renders rows but leaves the page label and buttons unchanged.
        /// </summary>
        private Network.Messages.GS2U_QueryTradeInfo m_tradeInfo;
        /// <summary>
        /// The row chosen in the goods list; the buy panel displays it and OnClick_BuyGoods sends
        /// it.
        /// </summary>
        private Network.Messages.QueryTradeList m_selectGoodsInfo;
        private GameObject m_buySubPage;
        private UISprite m_goodsQuality;
        private UISprite m_goodsIcon;
        private UILabel m_goodsName;
        private UILabel m_goodsNum;
        private UILabel m_goodsPrice;
        private UILabel m_goodsTotal;
        private UILabel m_diamond;
        private GameObject m_tip;


        /// <summary>
        /// Set at the end of Awake; before then SetSubList returns without effect because the
        /// cached transforms are still null.
        /// </summary>
        private bool hasLoaded = false;
        /// <summary>
        /// Every child node is found by a fixed path, so renaming a node in the prefab causes a
        /// null reference here. The panel subscribes through InitEvent and starts on the category
        /// list with the goods and buy panels hidden.
        /// </summary>
        void Awake()
        {
            m_subPage = this.transform.Find("SubList");
            m_subList = m_subPage.Find("List");
            m_subTitle = m_subPage.Find("Title").GetComponent<UILabel>();

            m_goodsPage = this.transform.Find("Goods");
            m_goodsList = m_goodsPage.Find("List");
            m_priceSort = m_goodsPage.Find("Titles/Price/Sort").gameObject;
            m_totalSort = m_goodsPage.Find("Titles/Total/Sort").gameObject;

            m_page = this.transform.Find("Page/Input/Label").GetComponent<UILabel>();
            m_prePageBtn = this.transform.Find("Page/Pre").gameObject;
            m_nextPageBtn = this.transform.Find("Page/Next").gameObject;

            m_buySubPage = this.transform.Find("Buy").gameObject;
            Transform item = m_buySubPage.transform.Find("Item");
            m_goodsQuality = item.Find("BG").GetComponent<UISprite>();
            m_goodsIcon = item.Find("Icon").GetComponent<UISprite>();
            m_goodsName = item.Find("Name").GetComponent<UILabel>();
            m_goodsNum = item.Find("Num").GetComponent<UILabel>();
            m_goodsPrice = item.Find("Price").GetComponent<UILabel>();
            m_goodsTotal = item.Find("Total").GetComponent<UILabel>();
            m_diamond = m_buySubPage.transform.Find("Diamond/Value").GetComponent<UILabel>();


            m_tip = m_goodsPage.Find("Tip").gameObject;
            InitEvent();

            m_subPage.gameObject.SetActive(true);
            m_goodsPage.gameObject.SetActive(false);
            m_buySubPage.SetActive(false);

            hasLoaded = true;
            
        }

        // Use this for initialization
        void Start()
        {
           

        }

        // Update is called once per frame
        void Update()
        {
            
        }

        /// <summary>
        /// Removes the three signal handlers that InitEvent added, so later trade messages no
        /// longer reach a destroyed panel.
        /// </summary>
        void OnDestroy()
        {
            Game.Sig.trade.slot_QueryTradeList -= QueryTrade;
            Game.Sig.trade.slot_QueryTradeInfo -= QueryTradeInfo;
            Game.Sig.trade.slot_OpTradeResult -= OpTradeResult;
        }

        /// <summary>
        /// Called once from Awake. Signal and paging handlers are added with +=, while the sort
        /// headers use =, which replaces any handler already on them.
        /// </summary>
        private void InitEvent()    
        {
            Game.Sig.trade.slot_QueryTradeList += QueryTrade;
            Game.Sig.trade.slot_QueryTradeInfo += QueryTradeInfo;
            Game.Sig.trade.slot_OpTradeResult += OpTradeResult;

            UIEventListener.Get(m_buySubPage.transform.Find("Close").gameObject).onClick += OnClick_CloseBuySubPage;
            UIEventListener.Get(m_buySubPage.transform.Find("BuyBtn").gameObject).onClick += OnClick_BuyGoods;
            
            UIEventListener.Get(m_priceSort).onClick = OnClick_PriceSort;
            UIEventListener.Get(m_totalSort).onClick = OnClick_TotalSort;

            UIEventListener.Get(m_prePageBtn).onClick += OnClick_PrePage;
            UIEventListener.Get(m_nextPageBtn).onClick += OnClick_NetPage;
        }

        #region 设置数据事件
        /// <summary>
        /// A null node skips the category list and opens the goods page directly. Otherwise the
        /// entries come from CfgbussyItemTree.GetSubItems(order / 10); for example, order 35 gives
        /// parent type 3, which also hides each row's Color sprite.
        /// </summary>
        public void SetSubList(CfgbussyItemTree info)
        {
            if (!hasLoaded)
                return;

            if (info == null)
            {
                m_subPage.gameObject.SetActive(false);
                m_goodsPage.gameObject.SetActive(true);
                return;
            }
            // Hides every row first; only rows reached by the loop below are shown again, so rows
            // left over from a longer earlier list stay hidden.
            for (int i = 0; i < m_subList.childCount; i++)
                m_subList.GetChild(i).gameObject.SetActive(false);
            m_subPage.gameObject.SetActive(true);
            m_goodsPage.gameObject.SetActive(false);
            m_subTitle.text = string.Format(Locale.TextManager.GetText_S(TextDef.bussy_choice), info.text);

            int parentType = info.order / 10;
            List<CfgbussyItemTree> list = CfgbussyItemTree.GetSubItems(parentType);
            if (list == null)
            {
                list = new List<CfgbussyItemTree>();
            }

            Transform child = null;
            // Starts at index 1, so list[0] is never shown; entry i uses child i - 1, and extra
            // rows are cloned from the first child.
            for (int i = 1; i < list.Count; i++)
            {
                if (i <= m_subList.childCount)
                    child = m_subList.GetChild(i - 1);
                else
                    child = Instantiate(m_subList.GetChild(0).gameObject, m_subList).transform;
 
                child.gameObject.SetActive(true);
                child.name = i.ToString();
                Common.UnityUtils.Reset(child);
                child.transform.Find("Name").GetComponent<UILabel>().text = list[i].text;

                UISprite icon = child.transform.Find("Icon").GetComponent<UISprite>();
                // mainType 1 loads the icon from the equipment resources; any other value loads it
                // from the item resources.
                UIResourPath.SetAllIcon(list[i].mainType == 1 ? ResourceType.Equip : ResourceType.Item, icon, list[i].icon.ToString());
                icon = child.Find("Color").GetComponent<UISprite>();
                if (parentType == 3)
                {
                    icon.gameObject.SetActive(false);
                }
                UIEventListener.Get(child.gameObject).onClick = OnClick_Type;
                // The tree node is stored on the row as its parameter, and OnClick_Type reads it
                // back to build the filters.
                UIEventListener.Get(child.gameObject).parameter = list[i];
            }

            m_subList.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Sends the current filters with a batch size of m_eachPageShowNumber *
        /// m_eachRequestPageCount, which is 60 with the defaults, plus m_opCode so replies can be
        /// matched.
        /// </summary>
        private void OnSearch()
        {
            Singleton<BussyManager>.Instance.QueryTrade((int)m_bussyType, m_itemClass, m_itemTypeList,
                m_itemSubType, m_career, m_minLv, m_maxLv, m_quality, m_eachPageShowNumber * m_eachRequestPageCount, m_opCode);
        }

        /// <summary>
        /// Sets every filter back to -1 and empties the type list; OnClick_Type calls this before
        /// writing new filters, so nothing from an earlier category carries over.
        /// </summary>
        private void ResetSearchData()
        {
            m_career = -1;
            m_minLv = -1;
            m_maxLv = -1;
            m_quality = -1;

            m_itemClass = -1;
            m_itemSubType = -1;
            m_itemTypeList.Clear();
        }

        /// <summary>
        /// Fills the buy panel for m_selectGoodsInfo, looking the ID up in the item table first and
        /// the equipment table second; an ID found in neither table closes the panel again.
        /// </summary>
        private void SetBuySubPage()
        {
            if (m_selectGoodsInfo == null)
                return;
            Cfgitem itemData = Cfgitem.GetFromDict((int)m_selectGoodsInfo.m_itemID);
            Database.Cfgequipment equipData = Database.Cfgequipment.GetFromDict((int)m_selectGoodsInfo.m_itemID);

            m_buySubPage.SetActive(true);
            string name = "";
            string iconIndex = "";
            ResourceType type = ResourceType.Item;


            if (itemData != null)
            {
                name = itemData.name;
                iconIndex = itemData.iconPath.ToString();
                type = ResourceType.Item;

                // Clearing the handler before += leaves exactly one tip handler on the icon, even
                // though the panel is reused for each selection.
                UIEventListener.Get(m_goodsIcon.gameObject).onClick = null;
                UIEventListener.Get(m_goodsIcon.gameObject).onClick += (go) =>
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemData, m_goodsIcon.gameObject);
                };
            }
            else if (equipData != null)
            {
                name = equipData.Name;
                iconIndex = equipData.Icon.ToString();
                type = ResourceType.Equip;

                UIEventListener.Get(m_goodsIcon.gameObject).onClick = null;
                UIEventListener.Get(m_goodsIcon.gameObject).onClick += (go) =>
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equipData.ID, (int)m_selectGoodsInfo.m_quality, false, m_goodsIcon.gameObject);
                };
            }
            else
            {
                m_buySubPage.SetActive(false);
                return;
            }

            UIResourPath.SetQualityBgGrid(m_goodsQuality, m_selectGoodsInfo.m_quality);
            UIResourPath.SetAllIcon(type, m_goodsIcon, iconIndex);
            m_goodsName.text = name;
            
            // With a pile count, the unit price is total / count shown as an integer, or "< 1"
            // when it is below one (for example, 50 diamonds for 100 pieces); without a pile
            // count, the total is shown as the price.
            if (m_selectGoodsInfo.m_pileCount > 0)
            {
                m_goodsNum.text = "X" + m_selectGoodsInfo.m_pileCount;
                m_goodsPrice.text = (int)(m_selectGoodsInfo.m_diamond / m_selectGoodsInfo.m_pileCount) < 1 ? "< 1" : ((int)(m_selectGoodsInfo.m_diamond / m_selectGoodsInfo.m_pileCount)).ToString();
            }
            else
            {
                m_goodsNum.text = "";
                m_goodsPrice.text = m_selectGoodsInfo.m_diamond + "";
            }

            m_goodsTotal.text = m_selectGoodsInfo.m_diamond + "";
            // Shows the player's current diamond balance next to the cost.
            m_diamond.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString();
        }
        #endregion

        #region 服务器事件
        /// <summary>
        /// Drops replies whose op code differs from m_opCode. Updates paging from the stored
        /// m_tradeInfo, then redraws only the rows of m_localPage from the cached batch.
        /// </summary>
        private void QueryTrade(Network.Messages.GS2U_QueryTrade iMsg)
        {
            // 非本次请求的返回数据不进行显示
            if (m_opCode != iMsg.m_opCode)
                return;
            m_data = iMsg;

            if (m_tradeInfo != null)
            {
                // 服务器分页
                m_serverTotalPage = (int)Math.Ceiling((double)m_tradeInfo.m_allNumber / (m_eachPageShowNumber * m_eachRequestPageCount));

                // Example with 6 per page and 10 pages per batch: 130 entries give 3 server pages
                // and 22 local pages.
                m_localTotalPage = (int)Math.Ceiling((double)(m_tradeInfo.m_allNumber) / m_eachPageShowNumber);
                if (m_localTotalPage < 1)
                    m_localTotalPage = 1;

                m_serverPage = (int)m_data.m_pageNumber;
                // Global page number: server page 2 at local page 3 gives 3 + (2 - 1) * 10 = 13,
                // shown as "13/22".
                int finleCurPage = m_localPage + (m_serverPage - 1) * m_eachRequestPageCount;
                m_page.text = finleCurPage + "/" + m_localTotalPage.ToString();

                // No buttons for a single page, no Pre on the first page, no Next on the last
                // page, and both otherwise.
                if (m_localTotalPage == 1)
                {
                    m_prePageBtn.SetActive(false);
                    m_nextPageBtn.SetActive(false);
                }
                else if (finleCurPage == 1)
                {
                    m_prePageBtn.SetActive(false);
                    m_nextPageBtn.SetActive(true);
                }
                else if (finleCurPage == m_localTotalPage)
                {
                    m_prePageBtn.SetActive(true);
                    m_nextPageBtn.SetActive(false);
                }
                else 
                {
                    m_prePageBtn.SetActive(true);
                    m_nextPageBtn.SetActive(true);
                }
            }

            for (int i = 0; i < m_goodsList.childCount; i++)
                m_goodsList.GetChild(i).gameObject.SetActive(false);
            // An empty or missing batch shows the Tip node and stops after hiding every row.
            bool isNone = m_data == null || m_data.m_queryTradeList == null || m_data.m_queryTradeList.Count == 0;
            m_tip.SetActive(isNone);
            if (isNone)
                return; 

            Transform child = null;

            // Takes the slice of the batch for the local page: page 2 covers indexes 6 to 11, cut
            // short at the end of the batch. Rows are chosen by the same absolute index, so rows
            // belonging to other pages stay hidden.
            int startIndex = (m_localPage - 1) * m_eachPageShowNumber;
            int endIndex = Mathf.Min(m_localPage * m_eachPageShowNumber, m_data.m_queryTradeList.Count);
            for (int i = startIndex; i < endIndex; i++)
            {
                if (i < m_goodsList.childCount)
                    child = m_goodsList.GetChild(i);
                else
                    child = Instantiate(m_goodsList.GetChild(0).gameObject, m_goodsList).transform;

                child.gameObject.SetActive(true);
                Common.UnityUtils.Reset(child);
                child.name = i.ToString();

                Network.Messages.QueryTradeList item = iMsg.m_queryTradeList[i];

                BussyItem goods = child.Find("BussyItem").GetComponent<BussyItem>();
                UIEventListener.Get(child.gameObject).onClick = OnClick_Goods;             
                // The entry is stored on the BussyItem child, where UpdateData, OnClick_Goods and
                // the icon handler read it.
                UIEventListener.Get(goods.gameObject).parameter = item;
                goods.UpdateData();
                UIEventListener.Get(child.Find("BussyItem/Icon").gameObject).onClick = null;
                // Reads the entry back from the parameter rather than the loop variable; if the ID
                // exists in both tables, both an item tip and an equipment tip are requested.
                UIEventListener.Get(child.Find("BussyItem/Icon").gameObject).onClick += (go) =>
                {
                    Network.Messages.QueryTradeList dataInfo = UIEventListener.Get(goods.gameObject).parameter as Network.Messages.QueryTradeList;
                    Cfgitem itemInfo = Cfgitem.GetFromDict((int)dataInfo.m_itemID);
                    Database.Cfgequipment equipInfo = Database.Cfgequipment.GetFromDict((int)dataInfo.m_itemID);

                    if (itemInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo, go);
                    }
                    if (equipInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)dataInfo.m_itemID, (int)dataInfo.m_quality, false, go);
                    }
                };

                UILabel priceLabel = child.Find("Price").GetComponent<UILabel>();
                if (item.m_pileCount > 0)
                {
                    // Same rule as the buy panel: a unit price below 1 shows "< 1", otherwise it
                    // is formatted with no decimals.
                    float price = (float)(item.m_diamond / item.m_pileCount);
                    priceLabel.text = price < 1f ? "< 1" : price.ToString("0");
                }
                else
                {
                    priceLabel.text = item.m_diamond + "";
                }

                priceLabel = child.Find("Total").GetComponent<UILabel>();
                priceLabel.text = item.m_diamond + "";
            }

            // Lays the grid out again and scrolls back to the top once the rows have changed.
            UIGrid grid = m_goodsList.GetComponent<UIGrid>();
            if (grid != null)
                grid.Reposition();
            UIScrollView scView = m_goodsList.GetComponent<UIScrollView>();
            if (scView)
                scView.ResetPosition();
             
        }

        /// <summary>
        /// Stores the total-count reply for the current op code; QueryTrade reads it when the next
        /// list arrives.
        /// </summary>
        private void QueryTradeInfo(Network.Messages.GS2U_QueryTradeInfo msg)
        {
            if (m_opCode != msg.m_opCode)
                return;
            m_tradeInfo = msg;
        }

        /// <summary>
        /// For a reply with the current op code, removes the cached entry whose m_orderID matches
        /// and redraws the current local page; an unknown ID leaves the list as it is.
        /// </summary>
        void OpTradeResult(Network.Messages.GS2U_OpTradeResult msg)
        {
            if (msg.m_opCode != m_opCode)
                return;
            if (m_data == null || m_data.m_queryTradeList == null)
                return;
            for (int i = 0; i < m_data.m_queryTradeList.Count; i++)
            {
                Network.Messages.QueryTradeList tmp = m_data.m_queryTradeList[i];
                if (tmp == null)
                    continue;
                if (tmp.m_orderID == msg.m_orderID)
                {
                    // The loop ends right after the removal, so at most one entry is dropped per
                    // reply.
                    m_data.m_queryTradeList.Remove(tmp);
                    QueryTrade(m_data);
                    break;
                }
            }
        }

        #endregion
        #region 事件
        /// <summary>
        /// Turns a category row into search filters (mainType, each type byte, subType and
        /// quality), sends the query, and switches to the goods page while the reply is pending.
        /// </summary>
        void OnClick_Type(GameObject go)
        {
            CfgbussyItemTree treeInfo = UIEventListener.Get(go).parameter as CfgbussyItemTree;
            if (treeInfo == null)
                return;
            ResetSearchData();
            m_itemClass = treeInfo.mainType;
            for (int i = 0; i < treeInfo.type.Length; i++)
                m_itemTypeList.Add((sbyte)treeInfo.type[i]);
            m_itemSubType = treeInfo.subType;
            m_quality = treeInfo.quality;

            OnSearch();
            m_subPage.gameObject.SetActive(false);
            m_goodsPage.gameObject.SetActive(true);
        }

        void OnClick_Goods(GameObject go)
        {
            // Reads the entry that QueryTrade attached to the row's BussyItem child.
            m_selectGoodsInfo = UIEventListener.Get(go.transform.Find("BussyItem").gameObject).parameter as Network.Messages.QueryTradeList;
            SetBuySubPage();
        }

        void OnClick_CloseBuySubPage(GameObject go)
        {
            m_buySubPage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns early when OperateCD.OpCdHandle refuses the click. Otherwise it flips the
        /// direction, shows the matching toggle, and requests the sort for the current server page.
        /// </summary>
        void OnClick_PriceSort(GameObject go)
        {
            if (!OperateCD.OpCdHandle(9, true, 1.5f))
                return;
            m_isPriceUp = !m_isPriceUp;
            if (m_isPriceUp)
                m_priceSort.transform.Find("Up").GetComponent<UIToggle>().SetValue(true);
            else
                m_priceSort.transform.Find("Down").GetComponent<UIToggle>().SetValue(true);

            // 6价格 1
            Singleton<BussyManager>.Instance.ResultSort(6, m_isPriceUp ? (byte)1 : (byte)2, m_serverPage);
        }

        /// <summary>
        /// Works like the price sort but uses field 5 and has no click gate.
        /// </summary>
        void OnClick_TotalSort(GameObject go)
        {
            m_isTotalUp = !m_isTotalUp;
            if (m_isTotalUp)
                m_totalSort.transform.Find("Up").GetComponent<UIToggle>().SetValue(true);
            else
                m_totalSort.transform.Find("Down").GetComponent<UIToggle>().SetValue(true);


            Singleton<BussyManager>.Instance.ResultSort(5, m_isTotalUp ? (byte)1 : (byte)2,
                m_serverPage);
        }

        /// <summary>
        /// 本地上一页/下一页
        /// </summary>
        void OnClick_PrePage(GameObject go)
        {
            // Stepping below page 1 requests the previous server batch and lands on its last local
            // page (10); the list redraws when that reply reaches QueryTrade.
            m_localPage--;
            if (m_localPage < 1)
            {
                // 上一服务器页
                Singleton<BussyManager>.Instance.RquestNextPage(Mathf.Max(1, m_serverPage - 1));
                m_localPage = m_eachRequestPageCount;
            }
            else
                QueryTrade(m_data);
        }

        void OnClick_NetPage(GameObject go)
        {
            // Stepping past local page 10 resets to page 1 and requests the next batch, clamped to
            // m_serverTotalPage; within the batch it only re-renders m_data.
            m_localPage++;
            if (m_localPage > m_eachRequestPageCount)
            {
                m_localPage = 1;
                // 下一服务器页
                Singleton<BussyManager>.Instance.RquestNextPage(Mathf.Min(m_serverTotalPage, m_serverPage + 1));
            }
            else
                QueryTrade(m_data);
        }

        
        /// <summary>
        /// With no selection it shows a prompt. Otherwise it opens a confirm dialog: OK sends the
        /// purchase and closes the buy panel, and cancel only closes the dialog.
        /// </summary>
        void OnClick_BuyGoods(GameObject go)
        {
            if (m_selectGoodsInfo == null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.trade_choiceTip));
                return;
            }

            ButtonInformation ok = new ButtonInformation();
            ok.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            ok.buttonFunc = () => {
                Singleton<BussyManager>.Instance.BuyGoods(m_selectGoodsInfo);
                m_buySubPage.SetActive(false);
            };
            ButtonInformation cancle = new ButtonInformation();
            cancle.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            cancle.buttonFunc = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.trade_buyTip), ok, cancle);
        }
        #endregion
    }
}
