/*
 * Lists experience items (use type 13) in a scrollable grid, where bag items show their real
 * counts and mall items the bag lacks show a zero count. Once the UI resources load, it builds the
 * list, clones a row per entry from a hidden template, subscribes to single-slot goods updates and
 * asks the server for mall data. A row's button uses the item when the count is positive and
 * otherwise sends a one-unit purchase request. After a use, the next goods update closes the panel
 * and unsubscribes; updates for bag type 1 rebuild the list and rows first.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using UICommon;
using Database;
using Goods;
using Common;

public class UseExpPanel : UIScene
{
    
    /// <summary>
    /// Hidden row template that InitTmp clones once for each list entry.
    /// </summary>
    Transform tmp;
    Transform m_grid;
    GameObject m_closeBtn;
    /// <summary>
    /// Entries to display, refilled by GetExpitem; mall-only placeholders carry a count of 0.
    /// </summary>
    List<Goods.ItemInfo> tmplist;
    /// <summary>
    /// Rows made by InitTmp, destroyed at the start of each rebuild so old rows never stay beside
    /// new ones.
    /// </summary>
    List<GameObject> TempIcon;
    UILabel tittle;
    /// <summary>
    /// Set once a use request is sent; the next goods update reads it to close the panel.
    /// </summary>
    bool isclose = false;

    #region init

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        tmplist = new List<Goods.ItemInfo>();
        TempIcon = new List<GameObject>();
        tmp = _rootTransform.Find("Anchor/Offset/tmp");
        // The template stays inactive, so only the clones, which InitTmp activates, are visible.
        tmp.gameObject.SetActive(false);
        m_grid = _rootTransform.Find("Anchor/Offset/Information/grid");
        tittle = _rootTransform.Find("Anchor/Offset/Background/Label").GetComponent<UILabel>();
        m_closeBtn = _rootTransform.Find("Anchor/Offset/ButtonClose").gameObject;

        UIEventListener.Get(m_closeBtn).onClick += OnClose;

        // GetExpitem must fill tmplist before InitTmp sorts and renders it.
        GetExpitem();
        InitTmp();
        // Removed again in OnGoodsUpdateOne, either when the grid is gone or after the panel
        // closes following a use.
        Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;

        // Sends the shop seed with the mall request; ComfirmBuy later reads server mall entries
        // from ShopManager by item id.
        Network.Messages.U2GS_MallInfo info = new Network.Messages.U2GS_MallInfo();
        info.m_seed = Shop.ShopManager.Instance.Seed;
        Network.Networker.Instance.SendMessage(info);
    }


    void OnClose(GameObject obj)
    {
        // Closes whichever instance of this panel type UIManager finds, not necessarily this
        // object.
        UseExpPanel Joingrouppanel = UIManager.Instance.FindUISceneByType<UseExpPanel>();
        if (Joingrouppanel != null)
            UIManager.Instance.CloseScene(Joingrouppanel);
    }

    void OnGoodsUpdateOne(byte bagType, byte sortId)
    {
        // A panel whose objects are already gone drops this handler instead of rebuilding rows.
        if (m_grid == null)
        {
            Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
            return;
        }

        // Only bag type 1 triggers a rebuild, but every update, whatever its bag type, still
        // reaches the close check below.
        if (bagType == 1)
        {
            GetExpitem();
            InitTmp();
        }

        if (isclose)
        {
            isclose = false;
            UseExpPanel Joingrouppanel = UIManager.Instance.FindUISceneByType<UseExpPanel>();
            if (Joingrouppanel != null)
                UIManager.Instance.CloseScene(Joingrouppanel);

            Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
        }
    }

    void GetExpitem()
    {
        PelnoTra.LocalPlayer player = GameUtil.GetLocalPlayer();
        if (tmplist != null)
            tmplist.Clear();
        // Bag items returned for use type 13 and the player's level; an entry already in tmplist
        // is not added twice.
        List<Goods.ItemInfo> itemList = BackpackInfoManager.Instance.GetItemList(13, 0, player.GetProp_Level());
        for (int i = 0; i < itemList.Count; i++)
        {
            if (!(tmplist.Contains(itemList[i])))
                tmplist.Add(itemList[i]);
        }

        // Adds a zero-count placeholder for each mall item of use type 13 with no bag entry of the
        // same id. Example: the bag holds id 500 and the mall lists 500 and 501, so tmplist ends
        // with the bag's 500 and a placeholder for 501.
        foreach (Database.Cfgmall mallitem in Database.Cfgmall.GetAll())
        {
            Cfgitem item = Cfgitem.Get(mallitem.item_id);
            if (item != null && item.useType == 13)
            {
                bool hasInBagList = false;
                for (int i = 0; i < itemList.Count; i++)
                {
                    if ((int)itemList[i].m_id == item.id)
                    {
                        hasInBagList = true;
                    }
                }
                if (!hasInBagList)
                {
                    Goods.ItemInfo itemInfo = new Goods.ItemInfo();
                    itemInfo.m_id = (uint)item.id;
                    itemInfo.m_count = 0;
                    tmplist.Add(itemInfo);
                }
            }
        }

        tittle.text = Locale.TextManager.GetText_S(Locale.TextDef.useexp_tittleuse);
    }

    /// <summary>
    /// Sorts by id ascending, then for each adjacent pair with equal ids removes the entry whose
    /// count is larger. Example: (id 7, count 3) and (id 7, count 0) leave only the count-0 entry.
    /// </summary>
    void SortTmpList(List<Goods.ItemInfo> tmplist)
    {
        tmplist.Sort(delegate(Goods.ItemInfo x, Goods.ItemInfo y)
        {
            return x.m_id.CompareTo(y.m_id);
        }
        );


        for (int i = 0; i < tmplist.Count - 1; i++)
        {
            if (tmplist[i].m_id == tmplist[i + 1].m_id)
            {
                Goods.ItemInfo result = tmplist[i].m_count > tmplist[i + 1].m_count ? tmplist[i] : tmplist[i + 1];
                tmplist.Remove(result);
            }
        }
    }

    void InitTmp()
    {
        SortTmpList(tmplist);

        if (tmplist == null)
        {
            return;
        }

        // Destroys the previous rows before cloning new ones, so a rebuild replaces the grid
        // instead of adding to it.
        if (TempIcon != null)
        {
            for (int i = 0; i < TempIcon.Count; i++)
            {
                if (TempIcon[i] != null)
                    GameObject.Destroy(TempIcon[i]);
            }
            TempIcon.Clear();
        }

        for (int i = 0; i < tmplist.Count; i++)
        {
            if (tmp == null)
                return;

            Goods.ItemInfo Iteminfo = tmplist[i];
            Cfgitem baseItem = Cfgitem.Get((int)Iteminfo.m_id);
            GameObject temobj = NGUITools.AddChild(m_grid.gameObject, tmp.gameObject);
            // Each row is named after its item id in decimal.
            temobj.name = System.Convert.ToInt32(Iteminfo.m_id).ToString();
            TempIcon.Add(temobj);
            temobj.SetActive(true);

            UISprite icon = temobj.transform.FindChild("Icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Item, icon, baseItem.iconPath.ToString());
            UIResourPath.SetQualityBgGrid(temobj.transform.FindChild("Icon/bg").GetComponent<UISprite>(), baseItem.quality);

            // The icon and the button both hold the ItemInfo, so ShowTips and BtnClickSendMessage
            // recover it through UICustomDataHolder.
            UICustomDataHolder.Get(icon.gameObject).data = Iteminfo;
            UIEventListener.Get(icon.gameObject).onClick += ShowTips;

            UILabel NumLabel = temobj.transform.FindChild("Icon/Label").GetComponent<UILabel>();
            // The count label shows only for owned items, and the exp label moves aside when it
            // does.
            NumLabel.gameObject.SetActive(Iteminfo.m_count > 0 ? true : false);
            NumLabel.text = Iteminfo.m_count.ToString();

            UILabel ExpLabel = temobj.transform.FindChild("Exp").GetComponent<UILabel>();
            // Displays useParam1 followed by a percent sign.
            ExpLabel.text = string.Format(baseItem.useParam1.ToString() + "%");
            if (Iteminfo.m_count > 0)
            {
                ExpLabel.transform.localPosition = new Vector3(-36, 2, 0);
            }

            UILabel CostLabel = temobj.transform.FindChild("cost").GetComponent<UILabel>();
            UISprite CostType = temobj.transform.FindChild("cost/costType").GetComponent<UISprite>();
            // The price shows only when the player has none of the item.
            CostLabel.gameObject.SetActive(Iteminfo.m_count > 0 ? false : true);

            Cfgmall mallitem = Cfgmall.Get((int)Iteminfo.m_id);

            // Price choice: with no mall config, the diamond icon shows and the label text is not
            // set; when gold and bind_gold are both positive, the bind price wins. Example: gold
            // 20, bind_gold 30 shows the bind-diamond icon with 30.
            if (mallitem == null)
            {
                UIResourPath.SetMoneyIcon(WealthType.Diamond,CostType);
            }
            else if (mallitem.gold > 0 && mallitem.bind_gold > 0)
            {
                UIResourPath.SetMoneyIcon(WealthType.BindDiamond, CostType);
                CostLabel.text = mallitem.bind_gold.ToString();
            }
            else if (mallitem.gold > 0)
            {
                UIResourPath.SetMoneyIcon(WealthType.Diamond, CostType);
                CostLabel.text = mallitem.gold.ToString();
            }
            else
            {
                UIResourPath.SetMoneyIcon(WealthType.BindDiamond, CostType);
                CostLabel.text = mallitem.bind_gold.ToString();
            }

            GameObject buttonObj = temobj.transform.FindChild("Buttonuse").gameObject;
            UICustomDataHolder.Get(buttonObj).data = Iteminfo;
            UIEventListener.Get(buttonObj).onClick += BtnClickSendMessage;
            string buyString = Locale.TextManager.GetText_S(Locale.TextDef.useexp_buybutton);
            string useString = Locale.TextManager.GetText_S(Locale.TextDef.goods_use);
            // The text matches the branch BtnClickSendMessage takes: use when the count is
            // positive, buy otherwise.
            temobj.transform.FindChild("Buttonuse/Text").GetComponent<UILabel>().text = Iteminfo.m_count > 0 ? useString : buyString;
            // Repositioning and the scroll reset run once per row inside the loop.
            m_grid.GetComponent<UIGrid>().repositionNow = true;
            _rootTransform.Find("Anchor/Offset/Information").GetComponent<UIScrollView>().ResetPosition();
        }
    }

    void BtnClickSendMessage(GameObject obj)
    {
        // Owned items send a use request with the uid, id and ItemTips.curNum cast to ushort, then
        // flag the panel to close; otherwise a mall config must exist to buy.
        Goods.ItemInfo Iteminfo = UICustomDataHolder.Get(obj).data as Goods.ItemInfo;

        if (Iteminfo.m_count > 0)
        {
            Goods.BackpackInfoManager.SendPlayerUseItem(Iteminfo.m_uid, (int)Iteminfo.m_id, (ushort)ItemTips.curNum);
            isclose = true;
            return;
        }

        Cfgmall mallitem = Cfgmall.Get((int)Iteminfo.m_id);

        if (mallitem != null)
        {
            ComfirmBuy(mallitem);
        }
    }

    /// <summary>
    /// Reads the server mall entry that the MallInfo request fills in, not the local config, and
    /// shows a sold-out prompt when it is missing. It buys one unit, with money type 6 when that
    /// entry has a bind-gold price and 3 otherwise.
    /// </summary>
    void ComfirmBuy(Cfgmall mallitem)
    {
        Network.Messages.U2GS_ItemBuyRequest buyReq = new Network.Messages.U2GS_ItemBuyRequest();

        Network.Messages.MallInfo info = Shop.ShopManager.Instance.GetMallByItemID(mallitem.item_id);
        if (info == null)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.shop_soldOut));
            return;
        }


        buyReq.m_db_id = info.m_db_id;
        buyReq.m_itemid = info.m_itemid;
        buyReq.m_itemnum = 1;

        if (info.m_bind_gold > 0)
        {
            buyReq.m_moneytype = 6;
        }
        else
        {
            buyReq.m_moneytype = 3;
        }
        Network.Networker.Instance.SendMessage(buyReq);
    }

    void ShowTips(GameObject obj)
    {
        // The ItemInfo stored on the icon supplies the id for the tips panel, anchored to the
        // clicked icon.
        Goods.ItemInfo Iteminfo = UICustomDataHolder.Get(obj).data as Goods.ItemInfo;
        BaseTips.Instance.TipsPanelShow((int)Iteminfo.m_id, obj);
    }
    #endregion
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
