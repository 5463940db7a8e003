/*
 * Connects the trade screens to the game server. Initialize registers one handler per incoming
 * trade message type, and the public request methods build outgoing U2GS messages and send them
 * through Networker. Trade-list, trade-info and operation results are re-emitted on Game.Sig.trade
 * signals. Reference-item and deal-record replies go to the public delegates OnReferenceItemBack
 * and OnDealRecordBack, and the latest reference-item reply is also cached for later reads.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Database;
using Common;

public class BussyManager : Singleton<BussyManager>
{
    protected NetMessageReg m_msgReg;
    private GS2U_ReferenceItem m_lastReferenceItem;
    /// <summary>
    /// Holds the most recent reference-item reply and stays null until one arrives.
    /// </summary>
    public GS2U_ReferenceItem lastReferenceItem { get { return m_lastReferenceItem; } }
    /// <summary>
    /// Returns the item id of the first reference entry, or 0 when no reply has been cached or its
    /// list is empty.
    /// </summary>
    public uint lastReferenceItemID
    {
        get
        {
            if(m_lastReferenceItem != null && m_lastReferenceItem.m_referenceItems != null && m_lastReferenceItem.m_referenceItems.Count > 0)
            {
                return m_lastReferenceItem.m_referenceItems[0].m_itemID;
            }
            return 0;
        }
    }
    public override void Initialize()
    {
        base.Initialize();
        // The null check keeps repeated Initialize calls from registering the handlers a second
        // time.
        if (m_msgReg == null)
        {
            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_QueryTrade>(OnNetMessage),
                NetMessageReg.Bind<GS2U_QueryTradeInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OpTradeResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ReferenceItem>(OnNetMessage),
                NetMessageReg.Bind<GS2U_DealRecord>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BuyTradeSuccess>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BuyTradeFaild>(OnNetMessage)
                );
        }
    }

    public override void Uninitialize()
    {
        base.Uninitialize();
    }

    public void BackToLoginClearData()
    {

    }
    void OnNetMessage(GS2U_QueryTrade msg)
    {
        if (null == msg)
            return;
        Game.Sig.trade.emit_QueryTradeList(msg);
    }
    void OnNetMessage(GS2U_QueryTradeInfo msg)
    {
        if (null == msg)
            return;
        Game.Sig.trade.emit_QueryTradeInfo(msg);
    }
    void OnNetMessage(GS2U_OpTradeResult msg)
    {
        if (null == msg)
            return;
        Game.Sig.trade.emit_OpTradeResult(msg);
    }
    /// <summary>
    /// The reply is cached before subscribers run, so a handler can already read lastReferenceItem
    /// or lastReferenceItemID.
    /// </summary>
    void OnNetMessage(GS2U_ReferenceItem msg)
    {
        if (null == msg)
            return;
        m_lastReferenceItem = msg;
        if (OnReferenceItemBack != null) OnReferenceItemBack(msg);
    }
    void OnNetMessage(GS2U_DealRecord msg)
    {
        if (null == msg)
            return;
        if (OnDealRecordBack != null) OnDealRecordBack(msg);
    }
    void OnNetMessage(GS2U_BuyTradeSuccess msg)
    {

    }
    void OnNetMessage(GS2U_BuyTradeFaild msg)
    {

    }

    /// <summary>
    /// Passing -1 leaves a filter unset: cast to sbyte or short it stays -1. Values outside the
    /// field's range wrap instead of failing, so tradeClass 300 becomes byte 44. The item list is
    /// always sent as null.
    /// </summary>
    public void QueryTrade(int tradeClass, int itemClass, List<sbyte> itemTypeList = null, int itemSubType = -1, int career = -1, int minLevel = -1, int maxLevel = -1, int quality = -1, int showCount = -1, int opCode = 0)
    {
        U2GS_QueryTrade req = new U2GS_QueryTrade();
        req.m_tradeClass = (byte)tradeClass;
        req.m_itemClass = (byte)itemClass;
        req.m_itemTypeList = itemTypeList;
        req.m_itemSubType = (sbyte)itemSubType;
        req.m_career = (short)career;
        req.m_itemList = null;
        req.m_itemLvlMin = (sbyte)minLevel;
        req.m_itemLvlMax = (sbyte)maxLevel;
        req.m_itemQuality = (sbyte)quality;
        req.m_oneNumber = (sbyte)showCount;
        req.m_opCode = 1;//请求页查询
        Network.Networker.Instance.SendMessage(req);
    }

    /// <summary>
    /// The sort column, sort direction and page number are each cast to byte, so pages above 255
    /// wrap.
    /// </summary>
    public void ResultSort(int sortIndex, int sortType, int pageNumber)
    {
        U2GS_ResultSort req = new U2GS_ResultSort();
        req.m_sortIndex = (byte)sortIndex;
        req.m_pageNumber = (byte)pageNumber;
        req.m_sortType = (byte)sortType;
        req.m_opCode = 1;
        Network.Networker.Instance.SendMessage(req);
    }

    public void RquestNextPage(int page)
    {
        U2GS_NextResult req = new U2GS_NextResult();
        req.m_pageNumber = (byte)page;
        req.m_opCode = 1;
        Network.Networker.Instance.SendMessage(req);
    }

    public delegate void DealRecordBack(GS2U_DealRecord msg);
    /// <summary>
    /// Invoked with each non-null deal-record reply. Assign before calling RequestDealRecord.
    /// </summary>
    public DealRecordBack OnDealRecordBack;
    public void RequestDealRecord(int pageNumber)
    {
        U2GS_RequestDealRecord req = new U2GS_RequestDealRecord();
        // -1 leaves the per-page row count to the server.
        req.m_oneNumber = -1;
        req.m_pageNumber = (byte)pageNumber;
        req.m_opCode = 1;
        Network.Networker.Instance.SendMessage(req);
    }

    /// <summary>
    /// A null listing sends nothing. The order id and the listing's sell type are enough for the
    /// server to identify the purchase.
    /// </summary>
    public void BuyGoods(QueryTradeList info)
    {
        if(info == null)
        {
            return;
        }
        U2GS_TradeBuy req = new U2GS_TradeBuy();
        req.m_orderID = info.m_orderID;
        req.m_tradeClass = info.m_sellType;
        req.m_opCode = 1;
        Network.Networker.Instance.SendMessage(req);
    }

    //导入：(因为我背包页内没有关闭方法，所以额外处理，间隔计时使用) 
    public void RequestSelfTrader()
    {
        // When OpCdHandle returns false for this operation code, the request is dropped silently
        // and no reply follows.
        if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.BUSSSELF))
            return;
        
        U2GS_QuerySelfTrade req = new U2GS_QuerySelfTrade();
        req.m_tradeClass = 0;
        req.m_opCode = 3;
        Network.Networker.Instance.SendMessage(req);
    }

    public delegate void ReferenceItemBack(GS2U_ReferenceItem msg);
    /// <summary>
    /// Invoked after lastReferenceItem has been updated with the new reply.
    /// </summary>
    public ReferenceItemBack OnReferenceItemBack;
    public void RequestOtherTrader(uint itemID)
    {
        // This uses its own operation code, so its cooldown check is separate from
        // RequestSelfTrader's.
        if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.BUSSOTHER))
            return;

        U2GS_ReferenceItem refItem = new U2GS_ReferenceItem();
        refItem.m_tradeClass = 2;
        refItem.m_itemID = itemID;
        // Asks for up to 4 reference entries of trade class 2 for the given item.
        refItem.m_requestNumber = 4;
        Network.Networker.Instance.SendMessage(refItem);
    }
}
