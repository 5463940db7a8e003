/*
 * Runs a group-buy discount screen. Once its resources load, it looks up its widgets, attaches
 * click handlers, starts a countdown timer and builds a product list from DiscountManager.
 * Selecting a product fills the detail area: the current discount tier, a progress bar and the
 * discounted price. The buy button opens a confirmation notice, and its OK button sends the
 * purchase if the player has enough diamonds. Two overlays, an item preview and a score-award
 * list, reuse grid children named by index. UpdatePanel and UpdateScrAwardPanel are the public
 * refresh points, and OnPreDestroy removes the attribute listener and the timer.
 */
using UnityEngine;
using Common;
using System;
using Config;
using Database;
using PelnoTra;
using Locale;
using UICommon;
using OperationActivity;

public class DiscountPanel : UIScene
{
    /// <summary>
    /// Holds the purchase awaiting confirmation. InitNoticePanel stores one on the OK button's data
    /// holder with a count of 1, and ClickOkBtn reads it back to check diamonds and send the buy
    /// request.
    /// </summary>
    public class ProductInfo
    {
        public int id;
        public int price;
        public int count;

        public ProductInfo(int _id, int _price, int _count)
        {
            id = _id;
            price = _price;
            count = _count;
        }
    }
    private Transform trans;
    private GameObject scoreBtn;
    private Transform scorePoint;
    private UILabel scoreLabel;
    private UILabel allSerPower;
    private UITexture textureBg;
    private UILabel freezeDiamond;

    /// <summary>
    /// Sets the size of discountLabels. sellCounts uses a literal 5, and InitInfoPanel divides
    /// progress into fifths, so each tier takes 0.2 of the bar.
    /// </summary>
    private const int discountCount = 5;
    private GameObject currentProduct;
    private UISprite process;
    private UILabel[] discountLabels;
    private UILabel[] sellCounts;
    private Transform point;
    /// <summary>
    /// The marker's x position captured at load. UpdateProcess always offsets from this base, so
    /// repeated updates do not add up.
    /// </summary>
    private float pointOldPosX;  

    private UISprite currentIcon;
    private UISprite currentBg;
    private UILabel currenntName;
    private UILabel price;
    private UILabel discount;
    private UILabel leftTime;
    private UILabel timeLabel;
    private UILabel leftBuyCount;
    private GameObject buyBtn;

    private GameObject goodsTmp;
    private UIGrid goodsGrid;

    private GameObject noticePanel;
    private GameObject noticeClose;
    private UILabel noticePrice;
    private UILabel noticeScore;
    private UILabel noticeSellCount;
    private GameObject noticeOkBtn;
    private GameObject noticeCancelBtn;

    private GameObject preViewPanel;
    private GameObject preViewTmp;
    private UIScrollView preViewScroll;
    private UIGrid preViewGrid;
    private GameObject preViewClose;

    private GameObject scrAwardPanel;
    private GameObject scrAwardClose;
    private GameObject scrAwardTmp;
    private UIScrollView scrAwardScroll;
    private UIGrid scrAwardGrid;
    public GameObject ScrAwardPanel
    {
        get
        {
            return scrAwardPanel;
        }
    }

    protected override void OnUIResLoaded()
    {
        // Every later lookup is relative to this Offset transform, so the prefab paths below must
        // match exactly.
        trans = rootTransform.Find("Anchor/Offset");

        scoreBtn = trans.Find("info/scoreBtn").gameObject;
        scorePoint = trans.Find("info/scoreBtn/point");
        UIEventListener.Get(scoreBtn).onClick = (GameObject o) =>
        {
            OpenScrAwardPanel();
        };
        scoreLabel = trans.Find("score/Value").GetComponent<UILabel>();
        allSerPower = trans.Find("powerValue/value").GetComponent<UILabel>();
        textureBg = trans.Find("BG/texture").GetComponent<UITexture>();
        freezeDiamond = trans.Find("freezeDiamond/value").GetComponent<UILabel>();
        process = trans.Find("info/progress/bg").GetComponent<UISprite>();

        // The tier labels are children named "0" to "4" under their grid. A missing child makes
        // GetComponent fail at load.
        discountLabels = new UILabel[discountCount];
        Transform dis = trans.Find("currentDiscount/grid");
        for (int i = 0; i < discountLabels.Length; i++)
        {
            discountLabels[i] = dis.Find(i.ToString()).GetComponent<UILabel>();
        }
        sellCounts = new UILabel[5];
        Transform s = trans.Find("sellCount/grid");
        for (int i = 0; i < sellCounts.Length; i++)
        {
            sellCounts[i] = s.Find(i.ToString()).GetComponent<UILabel>();
        }

        point = trans.Find("info/progress/point");
        pointOldPosX = point.localPosition.x;

        currentIcon = trans.Find("info/item/icon").GetComponent<UISprite>();
        currentBg = trans.Find("info/item/bg").GetComponent<UISprite>();
        currenntName = trans.Find("info/item/name").GetComponent<UILabel>();
        price = trans.Find("info/price/value").GetComponent<UILabel>();
        discount = trans.Find("info/discountPrice/value").GetComponent<UILabel>();
        timeLabel = trans.Find("info/time").GetComponent<UILabel>();
        leftTime = trans.Find("info/time/value").GetComponent<UILabel>();
        leftBuyCount = trans.Find("info/buy/value").GetComponent<UILabel>();
        buyBtn = trans.Find("info/buy/btn").gameObject;

        goodsTmp = trans.Find("tmp").gameObject;
        goodsGrid = trans.Find("panel/grid").GetComponent<UIGrid>();

        noticePanel = trans.Find("noticePanel").gameObject;
        noticeClose = trans.Find("noticePanel/close").gameObject;
        UIEventListener.Get(noticeClose).onClick = (GameObject o) =>
        {
            CloseNoticePanel();
        };
        noticePrice = trans.Find("noticePanel/price/value").GetComponent<UILabel>();
        noticeScore = trans.Find("noticePanel/score/value").GetComponent<UILabel>();
        noticeSellCount = trans.Find("noticePanel/count/value").GetComponent<UILabel>();
        noticeOkBtn = trans.Find("noticePanel/ok").gameObject;
        noticeCancelBtn = trans.Find("noticePanel/cancel").gameObject;
        UIEventListener.Get(noticeCancelBtn).onClick = (GameObject o) =>
        {
            CloseNoticePanel();
        };
        UIEventListener.Get(noticeOkBtn).onClick = ClickOkBtn;

        preViewPanel = trans.Find("preViewPanel").gameObject;
        preViewTmp = trans.Find("preViewPanel/tmp").gameObject;
        preViewScroll = trans.Find("preViewPanel/panel").GetComponent<UIScrollView>();
        preViewGrid = trans.Find("preViewPanel/panel/grid").GetComponent<UIGrid>();
        preViewClose = trans.Find("preViewPanel/close").gameObject;
        UIEventListener.Get(preViewClose).onClick = (GameObject o) =>
        {
            ClosePreViewPanel();
        };

        scrAwardPanel = trans.Find("scroeAwardPanel").gameObject;
        scrAwardClose = trans.Find("scroeAwardPanel/close").gameObject;
        UIEventListener.Get(scrAwardClose).onClick = (GameObject o) =>
        {
            CloseScrAwardPanel();
        };
        scrAwardTmp = trans.Find("scroeAwardPanel/tmp").gameObject;
        scrAwardScroll = trans.Find("scroeAwardPanel/panel").GetComponent<UIScrollView>();
        scrAwardGrid = trans.Find("scroeAwardPanel/panel/grid").GetComponent<UIGrid>();

        // Removed again in OnPreDestroy, so the handler does not outlive the panel.
        Game.Sig.property.slot_AttributeChange_int += CharacterAttributeChanged;

        // The server time is read once here. From then on CountDownTime advances curTime locally
        // by one per tick instead of re-reading it.
        curTime = GameTime.GetCurServeTime;
        // This flag must be set before InitProductList runs. That call auto-selects the first
        // product, and InitInfoPanel reads activityEnd to decide whether the buy button is
        // enabled.
        activityEnd = curTime >= DiscountManager.Instance.activityEndTime;
        if (activityEnd)
        {
            timeLabel.text = TextManager.GetText_S(TextDef.group_buy_last_time);
        }
        InitBgPic(DiscountManager.Instance.texturePath, textureBg);
        InitProductList();
        UpdateAwardRedPoint();
        // timeID is kept so CountDownTime can remove the timer when the award period ends, and
        // OnPreDestroy can remove it on close.
        timeID = TimerUtil.SetTimeOut(1,CountDownTime);
    }

    private int timeID;
    private ulong curTime;
    private bool activityEnd;
    /// <summary>
    /// Moves through three phases on each tick. Before activityEndTime, it shows the time left
    /// until getAwardEndTime. Between the two end times, it switches the label and disables buying
    /// once. From getAwardEndTime on, it stops the timer and asks the operation-activity panel to
    /// drop the GroupBuy toggle.
    /// </summary>
    private void CountDownTime()
    {
        //检查活动面板是否还存在

        if (this == null)
        {
            return;
        }
        // The activityEnd guard makes this switch run only once, whether the end was reached here
        // or already at load.
        if (!activityEnd && curTime >= DiscountManager.Instance.activityEndTime && curTime < DiscountManager.Instance.getAwardEndTime)
        {
            if (timeLabel != null)
            {
                timeLabel.text = TextManager.GetText_S(TextDef.group_buy_last_time);
            }
            if (buyBtn != null)
            {
                UpdateBtnState(false, buyBtn);
            }
            activityEnd = true;
        }
        if (curTime >= DiscountManager.Instance.getAwardEndTime)
        {
            TimerUtil.RemoveTimeOut(timeID);
            OperationActivityPanel panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
            if (panel)
            {
                panel.DestroyToggle(OperationActivityType.GroupBuy);
            }
        }
        else if (leftTime != null)
        {
            // The remaining time is counted to getAwardEndTime, not activityEndTime. For example,
            // an end of 5000 with curTime 1400 passes 3600 to the formatter.
            leftTime.text = GameTime.GetTimeDescrip2(DiscountManager.Instance.getAwardEndTime - curTime);
        }
        // Incremented after the checks, so the first tick compares against the exact server time
        // read at load.
        curTime++;
    }

    /// <summary>
    /// Updates only for the local player's GroupBuyFreezeDiamond change, and only after hasLoaded,
    /// so the label exists. It re-reads the full property instead of using value, because the event
    /// may carry a relative amount.
    /// </summary>
    private void CharacterAttributeChanged(Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (hasLoaded && (owner != null) && owner.IsLocalPlayer() && type == RolebaseAttribute.GroupBuyFreezeDiamond)
        {
            freezeDiamond.text = GameUtil.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.GroupBuyFreezeDiamond).ToString();
        }
    }

    /// <summary>
    /// Builds one cell per groupBuyInfos entry, reusing a grid child named by its index or cloning
    /// goodsTmp when none exists. Each cell's bg stores the product id as a string, which
    /// ClickProduct and UpdatePanel later parse. Children beyond the current count are hidden
    /// rather than destroyed, so they can be reused later.
    /// </summary>
    private void InitProductList(bool isInit = true)
    {
        scoreLabel.text = DiscountManager.Instance.tottalScore.ToString();
        DiscountManager.GroupBuyInfo info = null;
        Transform clone = null;
        for (int i = 0; i < DiscountManager.Instance.groupBuyInfos.Count; i++)
        {
            info = DiscountManager.Instance.groupBuyInfos[i];
            clone = goodsGrid.transform.Find(i.ToString());
            if (clone == null)
            {
                clone = NGUITools.AddChild(goodsGrid.gameObject, goodsTmp).transform;
            }
            clone.gameObject.SetActive(true);
            clone.name = i.ToString();
            clone.Find("name").GetComponent<UILabel>().text = info.goodsInfo.m_product_name;
            UIResourPath.SetAllIcon(ResourceType.Item,clone.Find("icon").GetComponent<UISprite>(), info.goodsInfo.m_product_icon);
            GameObject bg = clone.Find("bg").gameObject;
            UIResourPath.SetQualityBgGrid(bg.GetComponent<UISprite>(), info.goodsInfo.m_product_quality);
            UICustomDataHolder.Get(bg).data = info.id.ToString();
            UIEventListener.Get(bg).onClick = ClickProduct;

            // Only the first build auto-selects. UpdatePanel passes false and restores the
            // previous selection itself.
            if (i == 0 && isInit)
            {
                ClickProduct(bg);
            }
        }
        Transform curGo = null;
        for (int i = DiscountManager.Instance.groupBuyInfos.Count; i < goodsGrid.transform.childCount; i++)
        {
            curGo = goodsGrid.transform.Find(i.ToString());
            if(curGo)
                curGo.gameObject.SetActive(false);
        }
        goodsGrid.Reposition();
    }

    /// <summary>
    /// Ignores a second click on the same cell. Otherwise it moves the "select" highlight from the
    /// old cell's parent to the new one and redraws the detail area from the id stored on the
    /// clicked bg.
    /// </summary>
    private void ClickProduct(GameObject obj)
    {
        if (currentProduct == obj)
        {
            return;
        }
        if (currentProduct != null)
        {
            currentProduct.transform.parent.Find("select").gameObject.SetActive(false);
        }
        obj.transform.parent.Find("select").gameObject.SetActive(true);
        currentProduct = obj;
        int id = int.Parse((UICustomDataHolder.Get(obj).data as string));
        InitInfoPanel(id);
    }

    /// <summary>
    /// Disabling the BoxCollider is what blocks clicks, and the grey tint only shows that state.
    /// </summary>
    private void UpdateBtnState(bool isEnable, GameObject btn)
    {
        btn.GetComponent<BoxCollider>().enabled = isEnable;
        btn.GetComponent<UISprite>().color = isEnable ? Color.white : Color.grey;
    }

    /// <summary>
    /// Refreshes the list without auto-selecting, then restores the selection. With nothing
    /// selected yet, it picks child "0". Otherwise it searches the children for a bg holding the
    /// same id and reselects it, falling back to child "0" if no match is found.
    /// </summary>
    public void UpdatePanel()
    {
        UpdateAwardRedPoint();
        InitProductList(false);
        //如果之前没有选过，则初始化时统一选第一个
        if (currentProduct == null && this.goodsGrid.transform.childCount > 0)
        {
            ClickProduct(this.goodsGrid.transform.Find("0").transform.Find("bg").gameObject);
            return;
        }

        int id = int.Parse(UICustomDataHolder.Get(currentProduct).data as string);
        GameObject go = null;
        for (int i = 0; i < this.goodsGrid.transform.childCount; i++)
        {
            go = this.goodsGrid.transform.Find(i.ToString()).transform.Find("bg").gameObject;
            if (id == int.Parse(UICustomDataHolder.Get(go).data as string))
            {
                // Clearing currentProduct makes ClickProduct skip its same-object early return, so
                // the detail area is redrawn with fresh data for the already-selected cell.
                currentProduct = null;
                ClickProduct(go);
                return;
            }
        }
        ClickProduct(this.goodsGrid.transform.Find("0").transform.Find("bg").gameObject);
    }

    /// <summary>
    /// Fills the detail area for one product and rewires the buy and preview handlers. The tier
    /// index comes from GetDiscountByCount. Progress is measured within the first tier whose
    /// needCount is above tottleBuyCount, and each earlier tier counts as a full fifth of the bar.
    /// </summary>
    private void InitInfoPanel(int id)
    {
        freezeDiamond.text = GameUtil.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.GroupBuyFreezeDiamond).ToString();
        DiscountManager.GroupBuyInfo info = DiscountManager.Instance.GetGroupBuyItem(id);
        if (info == null)
        {
            return;
        }
        allSerPower.text = info.tottleBuyCount.ToString();
        leftBuyCount.text = info.leftBuyCount.ToString();
        UIResourPath.SetAllIcon(ResourceType.Item, currentIcon, info.goodsInfo.m_product_icon);
        UIResourPath.SetQualityBgGrid(currentBg, info.goodsInfo.m_product_quality);
        currenntName.text = info.goodsInfo.m_product_name;
        price.text = info.goodsInfo.m_price.ToString();
        int curIndex = 0;
        // Returns the discount as a percentage and the reached tier in curIndex. For example, a
        // true price of 99 at 85 gives 84.15 here, and the notice later rounds it up to 85.
        var curPlayerDiscount = DiscountManager.Instance.GetDiscountByCount(info.id, info.tottleBuyCount, out curIndex);
        double realPrice = info.goodsInfo.m_true_price * (curPlayerDiscount / 100d);
        double realScore = info.goodsInfo.m_score * (curPlayerDiscount / 100d);
        // The label shows the undiscounted m_true_price. The discounted realPrice and realScore
        // are only passed to the notice panel.
        discount.text = info.goodsInfo.m_true_price.ToString();

        float oldPercent = 0.2f;
        ulong minNeedCount = 0;
        ulong maxNeedCount = 0;

        for (int i = 0; i < info.discounts.Count; i++)
        {
            if (i < discountLabels.Length)
            {
                // Every tier up to curIndex gets its point, but only curIndex gets the light, the
                // background and a label without an outline. Tiers beyond the five labels are not
                // drawn, but they still count in the progress search below.
                this.discountLabels[i].transform.Find("point").gameObject.SetActive(curIndex >= i);
                this.discountLabels[i].transform.Find("point/light").gameObject.SetActive(curIndex == i);
                this.discountLabels[i].transform.Find("bg").gameObject.SetActive(curIndex == i);
                this.discountLabels[i].effectStyle = curIndex == i ? UILabel.Effect.None : UILabel.Effect.Outline;
                this.discountLabels[i].text = string.Format(TextManager.GetText_S(TextDef.shop_rateDes), DiscountManager.Instance.GetDiscountStr(info.discounts[i].discount));
            }

            if (i < sellCounts.Length)
            {
                this.sellCounts[i].transform.Find("bg").gameObject.SetActive(curIndex == i);
                this.sellCounts[i].effectStyle = curIndex == i ? UILabel.Effect.None : UILabel.Effect.Outline;
                this.sellCounts[i].text = info.discounts[i].needCount.ToString();
            }

            // The maxNeedCount == 0 check keeps only the first unmet tier. Since the earlier tier
            // was met, tottleBuyCount is at least minNeedCount, so the unsigned subtraction below
            // cannot go negative, and max stays above min.
            if(info.tottleBuyCount < info.discounts[i].needCount && maxNeedCount == 0)
            {
                oldPercent *= (i);
                if (i > 0)
                {
                    minNeedCount = info.discounts[i - 1].needCount;
                } 
                maxNeedCount = info.discounts[i].needCount;
            }
        }

        // Example with needCounts 10, 50, 100, 200, 500 and 30 bought: the first unmet tier is i =
        // 1, so oldPercent is 0.2, min is 10 and max is 50. That gives (20 / 40) / 5 + 0.2 = 0.3.
        // When every tier is met, maxNeedCount stays 0 and the bar is full.
        float curPercent = (maxNeedCount > 0) ? ((float)(info.tottleBuyCount - minNeedCount) / (float)(maxNeedCount - minNeedCount) / 5f + oldPercent) : 1f;
        UpdateProcess(curPercent);
        // Buying needs both an open activity and at least one remaining purchase.
        UpdateBtnState(!activityEnd && info.leftBuyCount > 0, buyBtn);
        // onClick is assigned rather than added, so each call replaces the previous product's
        // handler. The lambdas capture this product's info and prices.
        UIEventListener.Get(buyBtn).onClick = (GameObject o) =>
        {
            OpenNoticePanel(info.id, (int)Math.Ceiling(Convert.ToDecimal(realPrice)), (ulong)Math.Ceiling(Convert.ToDecimal(realScore)), info.tottleBuyCount);
        };
        UIEventListener.Get(currentBg.gameObject).onClick = (GameObject o) =>
        {
            EventSound.play(5);
            OpenPreViewPanel(info.id);
        };
    }

    /// <summary>
    /// Fills the confirmation labels and stores the pending purchase, always with a count of 1, on
    /// the OK button for ClickOkBtn.
    /// </summary>
    private void InitNoticePanel(int id, int price, ulong score, ulong totalBuyCount)
    {
        noticePrice.text = price.ToString();
        noticeScore.text = score.ToString();
        noticeSellCount.text = totalBuyCount.ToString();
        UICustomDataHolder.Get(noticeOkBtn).data = new ProductInfo(id, price, 1);
    }

    /// <summary>
    /// Compares the player's Diamond property with the stored price. When it is short, it plays a
    /// sound and offers recharge; otherwise it sends RequestBuy. The notice panel stays open in
    /// both cases.
    /// </summary>
    private void ClickOkBtn(GameObject obj)
    {
        ProductInfo info = UICustomDataHolder.Get(obj).data as ProductInfo;
        if (info == null)
        {
            return;
        }
        if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < info.price)
        {
            EventSound.play(22);
            ShowRechargeTips();
            return;
        }
        DiscountManager.Instance.RequestBuy(info.id, info.count);
    }

    /// <summary>
    /// Shows a low-priority system message. Confirm starts a cash recharge with an empty id, and
    /// cancel has no action.
    /// </summary>
    private void ShowRechargeTips()
    {
        ButtonInformation comfirmButtonInfo = new ButtonInformation();
        comfirmButtonInfo.buttonName = TextManager.Instance.GetTextConfirm();
        comfirmButtonInfo.buttonFunc = () =>
        {
            RechargeData.RequstBuy("", TRechargeType.cash, true);
        };
        ButtonInformation cancelButtonInfo = new ButtonInformation();
        cancelButtonInfo.buttonName = TextManager.Instance.GetTextCancel();
        cancelButtonInfo.buttonFunc = null;
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg,
                                        TextManager.GetText_S(TextDef.push_mall_diamond),
                                        comfirmButtonInfo, cancelButtonInfo, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Lists the rewards inside one product, reusing grid children by index. It returns early when
    /// the product or its item list is missing. Entries whose Cfgitem lookup fails are skipped, and
    /// children past the item count are hidden.
    /// </summary>
    private void InitPreViewPanel(int id)
    {
        DiscountManager.GroupBuyInfo info = DiscountManager.Instance.GetGroupBuyItem(id);
        if (info == null)
        {
            return;
        }
        if (info.items == null)
        {
            return;
        }
        Cfgitem item = null;
        Transform clone = null;
        for (int i = 0; i < info.items.Count; i++)
        {
            item = Cfgitem.Get(info.items[i].id);
            if (item != null)
            {
                clone = preViewGrid.transform.Find(i.ToString());
                if (clone == null)
                {
                    clone = NGUITools.AddChild(preViewGrid.gameObject, preViewTmp).transform;
                }
                clone.gameObject.SetActive(true);
                clone.name = i.ToString();
                UIResourPath.SetAllIcon(ResourceType.Item,clone.Find("icon").GetComponent<UISprite>(), item.iconPath.ToString());
                clone.Find("name").GetComponent<UILabel>().text = item.name;
                clone.Find("desc").GetComponent<UILabel>().text = item.desc;
                int itemNum = info.items[i].num;
                // A count of zero or below leaves the count label blank.
                clone.Find("num").GetComponent<UILabel>().text = (itemNum > 0) ? itemNum.ToString():"";
                UISprite bg = clone.Find("bg").GetComponent<UISprite>();
                UIResourPath.SetQualityBgGrid(bg, item.quality);
                UICustomDataHolder.Get(bg.gameObject).data = item.id.ToString();
                UIEventListener.Get(bg.gameObject).onClick = ClickItem;
            }
        }
        for (int i = info.items.Count; i < preViewGrid.transform.childCount; i++)
        {
            clone = preViewGrid.transform.Find(i.ToString());
            if (clone != null)
            {
                clone.gameObject.SetActive(false);
            }
        }
        preViewGrid.Reposition();
    }

    /// <summary>
    /// Builds one row per score award from DiscountManager. State 0 enables the get button with the
    /// claim text. State 2 shows the already-got text, and any other state shows the not-available
    /// text; both disable the button. Only the first entry of each award's item list is displayed.
    /// </summary>
    private void InitScrAwardPanel()
    {
        DiscountManager.ScoreAward award = null;
        Transform clone = null;
        Cfgitem item = null;
        for (int i = 0; i < DiscountManager.Instance.scoreAwards.Count; i++)
        {
            award = DiscountManager.Instance.scoreAwards[i];
            clone = scrAwardGrid.transform.Find(i.ToString());
            if (clone == null)
            {
                clone = NGUITools.AddChild(scrAwardGrid.gameObject, scrAwardTmp).transform;
            }
            clone.gameObject.SetActive(true);
            clone.name = i.ToString();
            clone.Find("tittle/value").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.group_buy_score), award.score);
            GameObject getBtn = clone.Find("get").gameObject;
            getBtn.GetComponent<BoxCollider>().enabled = award.state == 0;
            getBtn.GetComponent<UISprite>().color = award.state == 0 ? Color.white : Color.grey;
            getBtn.transform.Find("desc").GetComponent<UILabel>().text = award.state == 2 ? TextManager.GetText_S(TextDef.checkIn_sevenGot) : award.state == 0 ? TextManager.GetText_S(TextDef.recharge_reward_get) : TextManager.GetText_S(TextDef.bussiness_grow_money_not_get);
            if (award.awards == null)
            {
                return;
            }
            if(award.awards.Count <= 0)
            {
                return;
            }
            item = Cfgitem.Get(award.awards[0].id);
            if (item != null)
            {
                clone.Find("name").GetComponent<UILabel>().text = item.name;
                int itemNum = award.awards[0].num;
                // Here a count of 1 is also left blank, unlike the preview panel, which shows it.
                clone.Find("num").GetComponent<UILabel>().text = (itemNum > 1) ? itemNum.ToString() : "";
                UIResourPath.SetAllIcon(ResourceType.Item,clone.Find("icon").GetComponent<UISprite>(), item.iconPath.ToString());
                GameObject bg = clone.Find("qulityBg").gameObject;
                UIResourPath.SetQualityBgGrid(bg.GetComponent<UISprite>(), item.quality);
                UICustomDataHolder.Get(bg).data = item.id.ToString();
                UIEventListener.Get(bg).onClick = ClickItem;
                clone.Find("desc").GetComponent<UILabel>().text = item.desc;

                // The claim handler and award id are attached only when the first item's config
                // exists.
                UICustomDataHolder.Get(getBtn).data = award.id.ToString();
                UIEventListener.Get(getBtn).onClick = ClickGet;
            }
        }
        scrAwardGrid.Reposition();
    }

    /// <summary>
    /// Scrolls the award list back to its start, then rebuilds every row so button states match
    /// DiscountManager's current award states.
    /// </summary>
    public void UpdateScrAwardPanel(int id)
    {
        scrAwardScroll.ResetPosition();
        InitScrAwardPanel();
    }

    private void ClickGet(GameObject obj)
    {
        // Parses the award id stored on the button by InitScrAwardPanel and passes it to
        // DiscountManager.
        int id = int.Parse(UICustomDataHolder.Get(obj).data as string);
        DiscountManager.Instance.RequestGetAward(id);
    }

    private void OpenNoticePanel(int id, int price, ulong score, ulong totalBuyCount)
    {
        noticePanel.SetActive(true);
        InitNoticePanel(id, price, score, totalBuyCount);
    }

    /// <summary>
    /// Public, so callers outside the panel can also hide the notice.
    /// </summary>
    public void CloseNoticePanel()
    {
        noticePanel.SetActive(false);
    }

    private void OpenPreViewPanel(int id)
    {
        preViewPanel.SetActive(true);
        InitPreViewPanel(id);
    }

    private void ClosePreViewPanel()
    {
        // The scroll is reset before hiding, so the next open starts at the top.
        preViewScroll.ResetPosition();
        preViewPanel.SetActive(false);
    }

    private void OpenScrAwardPanel()
    {
        scrAwardPanel.SetActive(true);
        InitScrAwardPanel();
    }

    private void CloseScrAwardPanel()
    {
        scrAwardScroll.ResetPosition();
        scrAwardPanel.SetActive(false);
    }

    /// <summary>
    /// Clamps values of 1 or above to 1 before setting the fill and moving the marker. The marker's
    /// x is pointOldPosX + 844 × value; for example, 0.3 moves it 253.2 to the right.
    /// </summary>
    private void UpdateProcess(float value)
    {
        value = value >= 1 ? 1 : value;
        this.process.fillAmount = value;
        point.localPosition = new Vector3(pointOldPosX + 844f * value, point.localPosition.y, point.localPosition.z);
    }

    /// <summary>
    /// Loads the background asynchronously. If tPanel still compares non-null when the load
    /// finishes, the texture is applied and recorded in m_dynaUsedTextures. Otherwise the loaded
    /// texture is unloaded. tPanel is cleared afterwards, so the callback no longer holds the
    /// panel.
    /// </summary>
    private void InitBgPic(string texturePath, UITexture texture)
    {
        DiscountPanel tPanel = this;
        TextureLoader.AsyncLoadTexture(texturePath, delegate (UnityEngine.Object retObject)
        {
            Texture2D textureBg = retObject as Texture2D;
            if (tPanel != null)
            {
                if (textureBg != null)
                    texture.mainTexture = textureBg;
                tPanel.m_dynaUsedTextures.Add(textureBg);
            }
            else
            {
                TextureLoader.UnloadTexture(ref textureBg);
            }

            tPanel = null;
        }, 0);
    }
    //查看物品
    void ClickItem(GameObject obj)
    {
        // Preview and score-award cells store the item id as a string on their bg. An id of 0
        // shows no tips.
        var temId = int.Parse(UICustomDataHolder.Get(obj).data as string);
        if (temId != 0)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(temId, obj);
        }
    }

    public void UpdateAwardRedPoint()
    {
        // The red dot is shown or hidden by scaling it between one and zero instead of
        // deactivating it.
        scorePoint.localScale = DiscountManager.Instance.CheckCanGetAward() ? Vector3.one : Vector3.zero;
    }
    /// <summary>
    /// Undoes the subscription and timer set up in OnUIResLoaded. Without this,
    /// CharacterAttributeChanged and CountDownTime could still run after the panel is gone.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        Game.Sig.property.slot_AttributeChange_int -= CharacterAttributeChanged;
        TimerUtil.RemoveTimeOut(timeID);
    }
}
