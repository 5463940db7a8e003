/*
 * Drives a lucky-wheel draw screen: OnUIResLoaded looks up every widget, lays out a ring of reward
 * slots, builds the five-draw result grid and the milestone box list, and starts a countdown to
 * the weekly reset. The wallet type in costType selects which reward pool, box list, cost entries
 * and self info are read from LuckyWheelManager, and switching it rebuilds all of those views. A
 * draw click checks the price, locks input through IsDoing and sends a request. ShowResult then
 * animates the highlight through Play, which for a five-draw hands over to PlayFive for the
 * remaining targets before the award panel opens. Milestone boxes open a detail panel whose button
 * requests the box.
 */
using UnityEngine;
using System.Collections.Generic;
using Config;
using Common;
using System;
using Network.Messages;
using Database;
using UICommon;
using Goods;
using Locale;
using MountAndPet;
using Closet.Model;

/// <summary>
/// 幸运转盘界面
/// </summary>
public class LuckyWheelPanel : UIScene
{
    /// <summary>
    /// Offset node that every widget path in OnUIResLoaded is resolved from.
    /// </summary>
    private Transform mTrans;

    private GameObject closeBtn;        // 关闭界面
    private GameObject tmp;             // 转盘预设
    private GameObject awardParent;     // 转盘中的所有预设
    private GameObject startBtn;        // 钻石开始按钮
    private Transform select;           // 转盘选择框图标
    /// <summary>
    /// Extra frames left on earlier five-draw results; SetSelect ignores indices past these four
    /// entries, so the fifth result is marked only by select.
    /// </summary>
    private Transform[] selectTrans = new Transform[4];  // 转盘选中图标
    private GameObject fiveBtn;         // 五连抽按钮
    private GameObject diamondBtn;      // 非绑钻
    private GameObject bindDiamondBtn;  // 绑钻
    private GameObject ruleBtn;         // 规则
    private GameObject rulePanel;       // 规则界面
    private GameObject closeRulePanel;  // 关闭规则界面界面
    private GameObject extraTmp;        // 额外奖励预设
    private UIGrid extraGrid;           // 额外奖励Grid
    private UIScrollView extraSv;       // 额外奖励SV
    private UILabel countLabel;         // 次数
    private UILabel timeLabel;          // 时间
    private UIArrayTexture luckyLabel;  // 幸运值文本
    private UITexture processTexture;   // 进度条图片

    private UISprite oneBtnCostIcon;    // 单抽图标
    private UISprite fiveBtnCostIcon;   // 五连抽图标
    private UILabel oneBtnCostValue;    // 单抽钻石数量
    private UILabel fiveBtnCostValue;   // 五连抽钻石数量

    private UITexture textureBg;        // Bg背景图片        

    /// <summary>
    /// Every pool, cost, box and luck lookup keys on this value; only ClickCostBtn changes it, and
    /// only to Diamond or BindDiamond.
    /// </summary>
    private int costType = (int)WealthType.Diamond; // 1金币,2仙晶,3钻石,6绑钻,当前使用的钱包类型
    private List<DialItem> awards = new List<DialItem>();                // 奖励列表
    private List<int> awardIndex = new List<int>();                      // 已转到的奖项
    private List<DialItem> awardList = new List<DialItem>();             // 最终获得的奖品列表
    private List<DialReward> boxList = new List<DialReward>();           // 宝箱奖励列表

    private Transform maskPanel;        // 一连抽展示区
    private Transform maskAwardTran;    // 五连抽的展示列表根节点
    private UIGrid maskGrid;            // 五连抽的展示列表grid
    private GameObject maskTmp;         // 五连抽展示列表预设
    private UITexture maskTexture;      // 遮罩层背景图片

    private GameObject closeShowPanel;  // 关闭展示界面按钮
    private UIGrid showPanelGrid;       // 展示界面grid
    private GameObject showPanel;       // 展示界面
    private GameObject showPanelItem;   // 展示界面预设
    private GameObject showPanelOkBtn;  // 展示界面领取按钮
    private UILabel showPanelOkBtnLabel;// 展示界面领取文字
    private UISprite showPanelOkBtnSprite;  // 展示界面领取
    private BoxCollider showPanelOkBtnBox;  // 展示界面领取碰撞盒
    private UIScrollView showPanelSv;   // 展示界面sv

    private UILabel label;              // 展示累计登录文本
    private UILabel label1;             // 累计多少次可解锁文本

    /// <summary>
    /// Source of the reward pools, box lists, cost tables and per-wallet self info, and the target
    /// of the draw, box and info requests.
    /// </summary>
    private LuckyWheelManager mgr;
    /// <summary>
    /// Number of children under awardParent, set at the end of InitAward; Play and PlayFive wrap
    /// findIndex back to 0 when it reaches this.
    /// </summary>
    private int totalAward;
    private const int lap = 3;                              // 转几圈到目标
    /// <summary>
    /// Self info of the current wallet, re-read from the manager before each use; null makes the
    /// luck, box and detail refreshes stop early.
    /// </summary>
    private SelfDialInfo currentInfo = null;
    /// <summary>
    /// Slot index the highlight must stop on; set from the first result in ShowResult and from
    /// awardIndex for each later step of a five-draw.
    /// </summary>
    public int getIndex = -1;
    private float startSpeed = 0.5f;                        // 转盘起步的切换速度
    private float speedRate = 0.1f;                         // 转盘切换速度的控制变量

    protected override void OnUIResLoaded()
    {
        mgr = Singleton<LuckyWheelManager>.Instance;
        currentInfo = mgr.GetSelfInfoByType(costType);
        mTrans = rootTransform.Find("Anchor/Offset");
        processTexture = mTrans.Find("Content/progress").GetComponent<UITexture>();
        // The progress texture is found and emptied before anything else so UpdateProcess has a
        // target; its picture arrives later through the asynchronous InitBgPic.
        InitBgPic("Textures/Recharge/Diamond", processTexture);
        UpdateProcess(0);

        closeBtn = mTrans.Find("CloseButton").gameObject;
        UIEventListener.Get(closeBtn).onClick = CloseScene;

        tmp = mTrans.Find("Content/tmp").gameObject;
        awardParent = mTrans.Find("Content/award").gameObject;

        startBtn = mTrans.Find("Content/matchBtn").gameObject;
        UIEventListener.Get(startBtn).onClick = ClickOneBtn;

        select = mTrans.Find("Content/select/bg");
        selectTrans[0] = mTrans.Find("Content/select/bg1");
        selectTrans[1] = mTrans.Find("Content/select/bg2");
        selectTrans[2] = mTrans.Find("Content/select/bg3");
        selectTrans[3] = mTrans.Find("Content/select/bg4");

        fiveBtn = mTrans.Find("Content/fiveBtn").gameObject;
        UIEventListener.Get(fiveBtn).onClick = ClickFiveBtn;

        diamondBtn = mTrans.Find("Content/diamondBtn").gameObject;
        bindDiamondBtn = mTrans.Find("Content/bindDiamondBtn").gameObject;
        // Both wallet buttons share one handler, which tells them apart by reference.
        UIEventListener.Get(diamondBtn).onClick = UIEventListener.Get(bindDiamondBtn).onClick = ClickCostBtn;

        ruleBtn = mTrans.Find("Content/ruleBtn").gameObject;
        // rulePanel is assigned just below, but the handler reads it only when clicked, by which
        // time it is set.
        UIEventListener.Get(ruleBtn).onClick = (GameObject o) =>
        {
            rulePanel.SetActive(true);
        };

        rulePanel = mTrans.Find("Content/rulePanel").gameObject;

        closeRulePanel = mTrans.Find("Content/rulePanel/CloseButton").gameObject;
        UIEventListener.Get(closeRulePanel).onClick = (GameObject o) =>
        {
            rulePanel.SetActive(false);
        };

        extraTmp = mTrans.Find("Content/extraTmp").gameObject;
        extraGrid = mTrans.Find("Content/extraAward/grid").GetComponent<UIGrid>();
        extraSv = mTrans.Find("Content/extraAward").GetComponent<UIScrollView>();
        countLabel = mTrans.Find("Content/extraDesc/value").GetComponent<UILabel>();
        timeLabel = mTrans.Find("Content/time/time").GetComponent<UILabel>();
        luckyLabel = mTrans.Find("Content/currentLucky/value").GetComponent<UIArrayTexture>();

        oneBtnCostIcon = mTrans.Find("Content/matchBtn/icon").GetComponent<UISprite>();
        fiveBtnCostIcon = mTrans.Find("Content/fiveBtn/icon").GetComponent<UISprite>();
        oneBtnCostValue = mTrans.Find("Content/matchBtn/value").GetComponent<UILabel>();
        fiveBtnCostValue = mTrans.Find("Content/fiveBtn/value").GetComponent<UILabel>();

        mTrans.Find("Content/rulePanel/panel/label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.turn_plate_rule_des);
        mTrans.Find("Content/rulePanel/BG/Titletext").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.turn_plate_rule_title);

        textureBg = mTrans.Find("BG/texture").GetComponent<UITexture>();
        InitBgPic("Textures/UI/Base_Bg_88", textureBg);

        closeShowPanel = mTrans.Find("Content/extraAwardTips/close").gameObject;
        UIEventListener.Get(closeShowPanel).onClick = CloseShowPanel;
        showPanelGrid = mTrans.Find("Content/extraAwardTips/panel/grid").GetComponent<UIGrid>();
        showPanel = mTrans.Find("Content/extraAwardTips").gameObject;
        showPanelItem = mTrans.Find("Content/extraAwardTips/item").gameObject;
        showPanelOkBtn = mTrans.Find("Content/extraAwardTips/okBtn").gameObject;
        showPanelOkBtnLabel = mTrans.Find("Content/extraAwardTips/okBtn/desc").GetComponent<UILabel>();
        showPanelOkBtnSprite = mTrans.Find("Content/extraAwardTips/okBtn").GetComponent<UISprite>();
        showPanelOkBtnBox = mTrans.Find("Content/extraAwardTips/okBtn").GetComponent<BoxCollider>();
        showPanelSv = mTrans.Find("Content/extraAwardTips/panel").GetComponent<UIScrollView>();
        label = mTrans.Find("Content/extraAwardTips/label").GetComponent<UILabel>();
        label1 = mTrans.Find("Content/extraAwardTips/label1").GetComponent<UILabel>();

        maskPanel = mTrans.Find("maskPanel");
        maskAwardTran = mTrans.Find("maskPanel/award");
        maskGrid = mTrans.Find("maskPanel/award/grid").GetComponent<UIGrid>();
        maskTmp = mTrans.Find("maskPanel/award/tmp").gameObject;
        maskTexture = mTrans.Find("maskPanel/award/texture").GetComponent<UITexture>();
        InitBgPic("Textures/UI/Base_Bg_91", maskTexture);
        // The five result slots must exist before any five-draw result is shown, since
        // ShowGetAward finds them by name.
        InitMaskPanel();

        // InitAward must run before ResetSelect, which places the highlight on the slot named "0".
        InitAward();
        ResetSelect();
        InitExtraAward();
        UpdateLuckyValue();
        UpdateCostUI();

        // Finds the next weekly reset at Monday 04:00:02 server time: curDay is 7 on Sunday, 8 on
        // Monday before 04:00, otherwise the weekday number with Monday as 1, and the target is 8
        // − curDay days ahead. Wednesday gives 5 days, Sunday 1, Monday 02:00 gives 0 (the same
        // morning) and Monday 10:00 gives 7.
        now = GameTime.GetDataTimeBySerTime(GameTime.GetCurServeTime);
        int curDay = 0;
        if (now.DayOfWeek == DayOfWeek.Sunday)
        {
            curDay = 7;
        }
        else if (now.DayOfWeek == DayOfWeek.Monday && now.Hour < 4)
        {
            curDay = 8;
        }
        else
        {
            curDay = Convert.ToInt32(now.DayOfWeek.ToString("d"));
        }
        targetWeek = now.AddDays(8 - curDay);
        targetWeek = new DateTime(targetWeek.Year, targetWeek.Month, targetWeek.Day, 4, 0, 2);
        SetTime();
        // The countdown callback is scheduled through TimerUtil and its id kept in mTimeID so
        // OnPreDestroy can remove it.
        mTimeID = TimerUtil.SetTimeOut(1, SetTime);

        // The bind-diamond wallet button stays visible only when the server setting read here is
        // true.
        if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673662u))
        {
            bindDiamondBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Server time of the last countdown tick.
    /// </summary>
    private DateTime now;
    /// <summary>
    /// Next weekly reset; the countdown label shows the time left until it.
    /// </summary>
    private DateTime targetWeek;

    private int mTimeID = 0;
    /// <summary>  设置时间   </summary>
    void SetTime()
    {
        // Returns at once if the panel already compares equal to null, so a late timer call
        // touches no widgets.
        if (this == null) return;
        now = GameTime.GetDataTimeBySerTime(GameTime.GetCurServeTime);
        if (timeLabel != null)
        {
            // The remaining time is cast to whole seconds as ulong and formatted by GameTime into
            // the end-time text.
            timeLabel.text = String.Format(TextManager.GetText_S(TextDef.group_buy_end), GameTime.GetTimeDescrip2((ulong)(targetWeek - now).TotalSeconds));
        }
        // Only when server time equals the target exactly does the target roll forward, using the
        // same weekday rule as OnUIResLoaded, and fresh self info is requested from the manager.
        if (now.Equals(targetWeek))
        {
            int curDay = 0;
            if (now.DayOfWeek == DayOfWeek.Sunday)
            {
                curDay = 7;
            }
            else if (now.DayOfWeek == DayOfWeek.Monday && now.Hour < 4)
            {
                curDay = 8;
            }
            else
            {
                curDay = Convert.ToInt32(now.DayOfWeek.ToString("d"));
            }
            targetWeek = now.AddDays(8 - curDay);
            targetWeek = new DateTime(targetWeek.Year, targetWeek.Month, targetWeek.Day, 4, 0, 2);
            mgr.RequestSelfDialInfo();
        }
    }

    /// <summary>  刷新界面  </summary>
    public void UpdteWheelPanel()
    {
        // Unlike ClickCostBtn this refresh leaves the highlight frames where they are; it reuses
        // the existing slots and only rewrites their contents.
        UpdateAward();          // 刷新奖励
        InitExtraAward();       // 刷新最终奖励
        UpdateLuckyValue();     // 刷新幸运值
        UpdateCostUI();         // 刷新按钮上钻石数量
    }


    /// <summary>   刷新幸运值   </summary>
    public void UpdateLuckyValue()
    {
        // Luck text and bar follow the wallet in costType; with no self info both keep their
        // previous state.
        currentInfo = mgr.GetSelfInfoByType(costType);
        if (currentInfo == null)
        {
            return;
        }
        luckyLabel.SetStrContent(currentInfo.m_haveLuck.ToString(), Color.white, '\u0016');
        // The luck cap comes from the single-draw cost entry (key 1) of the current wallet, or 0
        // when that entry is absent.
        float maxLuck = costType == (int)WealthType.Diamond 
            ? mgr.costDiamond.ContainsKey(1) ? mgr.costDiamond[1].m_maxLuck : 0 
            : mgr.costBindDiamond.ContainsKey(1) ? mgr.costBindDiamond[1].m_maxLuck : 0;
        // The fill is luck divided by the cap, e.g. 30 luck against a cap of 120 fills a quarter
        // of the bar.
        UpdateProcess(currentInfo.m_haveLuck / maxLuck);
    }

    /// <summary>   初始化展示遮罩层  </summary>
    private void InitMaskPanel()
    {
        // Creates five slots named "0" to "4", one per five-draw result, which ShowGetAward and
        // ShowMaksPanel look up by name.
        for (int i = 0; i < 5; i++)
        {
            Transform tran = NGUITools.AddChild(maskGrid.gameObject, maskTmp).transform;
            tran.gameObject.SetActive(true) ;
            tran.name = i.ToString();
        }
        maskGrid.Reposition();
    }

    /// <summary>
    /// 展示遮罩层
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowMaksPanel(bool isShow)
    {
        // Showing and hiding work through scale rather than active state; the result grid inside
        // is scaled up only during a five-draw.
        maskPanel.localScale = isShow ? Vector3.one : Vector3.zero;
        maskAwardTran.localScale = isFive ? Vector3.one : Vector3.zero;

        // When hiding after a five-draw, each result slot is cleared back to no icon, blank texts
        // and the default background so the next draw starts empty.
        if (!isShow && isFive)
        {
            for (int i = 0; i < maskGrid.transform.childCount; i++)
            {
                Transform findTran = maskGrid.transform.Find(i.ToString());
                findTran.Find("icon").GetComponent<UISprite>().atlas = null;
                findTran.Find("name").GetComponent<UILabel>().text = "";
                findTran.Find("num").GetComponent<UILabel>().text = "";
                findTran.Find("bg").GetComponent<UISprite>().spriteName = "Gridbak_0";
            }
        }
    }

    /// <summary>
    /// 展示五连抽的物品
    /// </summary>
    /// <param name="index"></param>
    private void ShowGetAward(int index, DialItem di)
    {
        // A missing slot or missing item config leaves the slot as it was.
        Cfgitem itemData = Database.Cfgitem.Get((int)di.m_itemID);
        Transform tran = maskGrid.transform.Find(index.ToString());
        if (tran == null || itemData == null)
        {
            return;
        }
        UIResourPath.SetAllIcon(ResourceType.Item, tran.Find("icon").GetComponent<UISprite>(), itemData.iconPath.ToString());
        tran.Find("name").GetComponent<UILabel>().text = itemData.name;
        // A count of 1 is left blank, so only stacks show a number.
        tran.Find("num").GetComponent<UILabel>().text = di.m_num == 1 ? "" : di.m_num.ToString();
        UIResourPath.SetQualityBgGrid(tran.Find("bg").GetComponent<UISprite>(), itemData.quality);
    }

    /// <summary>  初始化奖励  </summary>
    private void InitAward()
    {
        // Keeps the previous pool when the manager has none for this wallet.
        if (mgr.rewardDic != null && mgr.rewardDic.ContainsKey(costType))
        {
            awards = mgr.rewardDic[costType];
        }

        // Lays the slots clockwise around a 5×5 ring, 193 apart across and 121 down: slots 0–4 run
        // along the top from x 0 to 772, 5–8 down the right side to y −484, 9–12 back along the
        // bottom to x 0, and 13–15 up the left side to y −121, giving 16 slots.
        float xOffset = 193;
        float yOffset = 121;
        int verticalCount = 5;
        Vector3 vecPos = Vector3.zero;
        int topRowEnd = 0;
        int rightColumnEnd = 0;
        int bottomRowEnd = 0;
        for (int i = 0; i < verticalCount; i++)
        {
            if (i != 0)
            {
                vecPos.x += xOffset;
            }
            CreatTran(i, vecPos, true);
            topRowEnd = i;
        }
        rightColumnEnd = 0;
        // Each later loop starts one past where the previous ended; this one and the next take
        // four steps and the last takes three, so no corner is placed twice and the ring stops
        // short of slot 0.
        for (int i = topRowEnd + 1; i < verticalCount + topRowEnd; i++)
        {
            vecPos.y -= yOffset;
            CreatTran(i, vecPos, true);
            rightColumnEnd = i;
        }
        bottomRowEnd = 0;
        for (int i = rightColumnEnd + 1; i < verticalCount + rightColumnEnd; i++)
        {
            vecPos.x -= xOffset;
            CreatTran(i, vecPos, true);
            bottomRowEnd = i;
        }
        for (int i = bottomRowEnd + 1; i < verticalCount + bottomRowEnd - 1; i++)
        {
            vecPos.y += yOffset;
            CreatTran(i, vecPos, true);
        }
        // totalAward is taken from the child count rather than the pool size, so slots beyond the
        // pool still count as stops for the spin.
        totalAward = awardParent.transform.childCount;
    }

    /// <summary>   刷新奖池   </summary>
    public void UpdateAward()
    {
        if (mgr.rewardDic != null && mgr.rewardDic.ContainsKey(costType))
        {
            awards = mgr.rewardDic[costType];
        }

        // Refills slots 0 to awards.Count − 1 in place; positions stay as laid out because isInit
        // is false.
        for (int i = 0; i < awards.Count; i++)
        {
            CreatTran(i, Vector3.zero);
        }
    }

    /// <summary>  初始化宝箱奖励  </summary>
    public void InitExtraAward()
    {
        if (mgr.boxDic != null && mgr.boxDic.ContainsKey(costType))
        {
            boxList = mgr.boxDic[costType];
        }

        Transform findTran = null;
        UISprite sprite = null;
        GameObject getObj = null;

        // Box states need the self info, so without it the whole list stays as last drawn.
        currentInfo = mgr.GetSelfInfoByType(costType);
        if (currentInfo == null)
        {
            return;
        }

        countLabel.text = currentInfo.m_haveTimes.ToString();
        for (int i = 0; i < boxList.Count; i++)
        {
            if (Database.Cfgitem.Get((int)boxList[i].m_itemID) == null)
            {
                continue;
            }
            // Box entries reuse children named by their list index and create one only when
            // missing, so repeated refreshes do not stack duplicates.
            findTran = extraGrid.transform.Find(i.ToString());
            if (findTran == null)
            {
                findTran = NGUITools.AddChild(extraGrid.gameObject, extraTmp).transform;
                findTran.name = i.ToString();
            }
            findTran.gameObject.SetActive(true);
            getObj = findTran.Find("get").gameObject;
            sprite = findTran.Find("icon").GetComponent<UISprite>();
            findTran.Find("label").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.turn_plate_num), boxList[i].m_needTimes);
            GameObject go = findTran.Find("bg").gameObject;
            // The box data rides on the background object so ClickExtraAward can read it back.
            UICustomDataHolder.Get(go).data = boxList[i];
            UIEventListener.Get(go).onClick = ClickExtraAward;
            // A null claimed list is replaced by an empty one so the Contains checks below can
            // run.
            if (currentInfo.m_getTimes == null)
            {
                currentInfo.m_getTimes = new List<ushort>();
            }
            // Three states: enough draws with this threshold already in the claimed list, enough
            // draws but unclaimed, or not enough draws; the claimed list is keyed by the required
            // draw count.
            if (currentInfo.m_haveTimes >= boxList[i].m_needTimes)             // 已经满足需求
            {
                if (currentInfo.m_getTimes.Contains(boxList[i].m_needTimes))   // 已经领取过
                {
                    getObj.SetActive(true);
                    sprite.spriteName = "Rward_5_1";
                    continue;
                }
                else
                {
                    getObj.SetActive(false);
                    sprite.spriteName = "Rward_5";
                }
            }
            else
            {
                getObj.SetActive(false);
                sprite.spriteName = "Rward_Gary";
            }
        }

        // 超出部分
        if (boxList.Count < extraGrid.transform.childCount)
        {
            for (int i = boxList.Count; i < extraGrid.transform.childCount; i++)
            {
                findTran = extraGrid.transform.Find(i.ToString());
                if (findTran != null)
                {
                    findTran.gameObject.SetActive(false);
                }
            }
            extraSv.ResetPosition();
        }

        extraGrid.Reposition();
    }

    /// <summary>
    /// 点击奖励
    /// </summary>
    /// <param name="obj"></param>
    void ClickExtraAward(GameObject obj)
    {
        DialReward dr = UICustomDataHolder.Get(obj).data as DialReward;
        if (dr == null)
        {
            return ;
        }
        // Opens the detail panel for the box whose data was stored on the clicked background.
        OpenShowPanel(dr);
    }

    /// <summary>
    /// 点击抽取按钮
    /// </summary>
    /// <param name="obj"></param>
    public void ClickOneBtn(GameObject obj)
    {
        // A click during a spin only shows a cooldown prompt.
        if (isDoing)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                        TextManager.GetText_S(TextDef.trade_opCD));
            return;
        }
        // Cost entry key 1 is the single draw of the current wallet; with no entry the click does
        // nothing.
        awardIndex.Clear();
        DialCost dc = null;
        if (costType == (int)WealthType.Diamond)
        {
            dc = mgr.costDiamond.ContainsKey(1) ? mgr.costDiamond[1] : null;
        }
        else
        {
            dc = mgr.costBindDiamond.ContainsKey(1) ? mgr.costBindDiamond[1] : null;
        }
        if (dc == null)
        {
            return ;
        }
        // With too little money the recharge tip is shown and no request is sent.
        if (!IsHaveEnoughDiamond(costType, dc.m_coinNum))
        {
            ShowRechargeTips((int)dc.m_coinNum);
            return;
        }
        // Input is locked and the mask shown before the request; the lock is released once the
        // animation finishes in Play or PlayFive.
        IsDoing(true);
        mgr.RequestJqueryrotate(dc.m_boxType, dc.m_id);
    }

    /// <summary>
    /// 点击五连抽按钮
    /// </summary>
    /// <param name="obj"></param>
    public void ClickFiveBtn(GameObject obj)
    {
        if (isDoing)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                        TextManager.GetText_S(TextDef.trade_opCD));
            return;
        }
        awardIndex.Clear();
        DialCost dc = null;
        if (costType == (int)WealthType.Diamond)
        {
            // Same flow as ClickOneBtn with cost entry key 5.
            dc = mgr.costDiamond.ContainsKey(5) ? mgr.costDiamond[5] : null;
        }
        else
        {
            dc = mgr.costBindDiamond.ContainsKey(5) ? mgr.costBindDiamond[5] : null;
        }
        if (dc == null)
        {
            return;
        }
        if (!IsHaveEnoughDiamond(costType, dc.m_coinNum))
        {
            ShowRechargeTips((int)dc.m_coinNum);
            return;
        }
        // isFive is set before IsDoing so ShowMaksPanel also scales up the five-draw result grid.
        isFive = true;
        IsDoing(true);
        mgr.RequestJqueryrotate(dc.m_boxType, dc.m_id);
    }

    /// <summary>
    /// True from a draw click until the highlight stops; draw and wallet clicks check it.
    /// </summary>
    private bool isDoing = false;
    /// <summary>
    /// Marks a five-draw in progress; it decides whether Play hands over to PlayFive and whether
    /// the mask shows the result grid, and PlayFive clears it at the end.
    /// </summary>
    private bool isFive = false;
    /// <summary>
    /// 判断是否在抽奖中，如果在则按钮屏蔽
    /// </summary>
    /// <param name="_isDoing"></param>
    private void IsDoing(bool _isDoing)
    {
        isDoing = _isDoing;
        ShowMaksPanel(_isDoing);
    }

    /// <summary>
    /// 判断是否钱包内有足够的钱
    /// </summary>
    /// <returns></returns>
    private bool IsHaveEnoughDiamond(int costType, uint needCoin)
    {
        if (costType == (int)WealthType.Diamond)
        {
            // Diamond and bind diamond are checked with different third arguments to GetItemNum;
            // any other wallet type counts as not enough.
            return BackpackInfoManager.GetItemNum(1, costType, false) >= needCoin;
        }
        else if (costType == (int)WealthType.BindDiamond)
        {
            return BackpackInfoManager.GetItemNum(1, costType, true) >= needCoin;
        }
        return false;
    }

    /// <summary>
    /// 开始抽奖
    /// </summary>
    public void ShowResult(List<int> indexs, List<DialItem> awards)
    {
        // The first step fires after startSpeed; findIndex starts at 1, getIndex at the first
        // result, and awardIndex keeps the whole index list so a five-draw can read targets 1 to
        // 4.
        timeID = TimerUtil.SetTimeOut(startSpeed, Play);
        ResetSelect();
        findIndex = 1;
        getIndex = indexs[0];
        awardIndex = indexs;
        awardList = awards;
    }

    /// <summary>
    /// 大于需求弹出充值提示
    /// </summary>
    private void ShowRechargeTips(int cost)
    {
        // Only the diamond wallet offers a confirm/cancel dialog whose confirm starts a cash
        // recharge; bind diamond just shows a prompt.
        if (costType == (int)WealthType.Diamond)
        {
            ButtonInformation bi1 = new ButtonInformation();
            bi1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            bi1.buttonFunc = () =>
            {
                RechargeData.RequstBuy("", TRechargeType.cash, true);
            };
            
            ButtonInformation bi2 = new ButtonInformation();
            bi2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            bi2.buttonFunc = null;

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                        TextManager.GetText_S(TextDef.push_mall_diamond), bi1, bi2);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                        TextManager.GetText_S(TextDef.resource_getPathFail));
        }
    }

    private void ClickCostBtn(GameObject obj)
    {
        // Ignored during a spin, and clicking the wallet already selected does nothing.
        if (isDoing)
        {
            return;
        }
        if (obj == diamondBtn)
        {
            if (costType == (int)WealthType.Diamond)
            {
                return;
            }
            costType = (int)WealthType.Diamond;
            bindDiamondBtn.transform.Find("select").gameObject.SetActive(false);
            diamondBtn.transform.Find("select").gameObject.SetActive(true);
        }
        else if (obj == bindDiamondBtn)
        {
            if (costType == (int)WealthType.BindDiamond)
            {
                return;
            }
            costType = (int)WealthType.BindDiamond;
            bindDiamondBtn.transform.Find("select").gameObject.SetActive(true);
            diamondBtn.transform.Find("select").gameObject.SetActive(false);
        }
        // After the switch every view is rebuilt for the new wallet, starting with the highlight
        // reset to slot 0.
        ResetSelect();
        UpdateAward();
        InitExtraAward();
        UpdateLuckyValue();
        UpdateCostUI();
    }

    /// <summary>   刷新单抽消耗   </summary>
    public void UpdateCostUI()
    {
        // Both buttons take the wallet's icon; price text comes from cost keys 1 and 5 of that
        // wallet and is empty when a key is missing.
        UIResourPath.SetMoneyIcon((WealthType)costType, oneBtnCostIcon);
        UIResourPath.SetMoneyIcon((WealthType)costType, fiveBtnCostIcon);
        oneBtnCostValue.text = costType == (int)WealthType.Diamond
         ? mgr.costDiamond.ContainsKey(1) ? mgr.costDiamond[1].m_coinNum.ToString() : ""
         : mgr.costBindDiamond.ContainsKey(1) ? mgr.costBindDiamond[1].m_coinNum.ToString() : "";
        fiveBtnCostValue.text = costType == (int)WealthType.Diamond
         ? mgr.costDiamond.ContainsKey(5) ? mgr.costDiamond[5].m_coinNum.ToString() : ""
         : mgr.costBindDiamond.ContainsKey(5) ? mgr.costBindDiamond[5].m_coinNum.ToString() : "";
    }

    /// <summary>   刷新界面   </summary>
    public void UpdateUI()
    {
        InitExtraAward();
    }

    /// <summary>
    /// Slot the highlight moves to next; shared by Play and PlayFive.
    /// </summary>
    private int findIndex = 0;
    private Transform findTran = null;
    /// <summary>   转盘转动  </summary>
    private void Play()
    {
        // Returns at once if the panel already compares equal to null, so a late spin step touches
        // no widgets.
        if (this == null)
        {
            return;
        }
        // Passing the last slot wraps to 0 and counts a lap.
        if (findIndex >= totalAward)
        {
            lapCount++;
            findIndex = 0;
        }
        // On the third lap the spin slows: from five slots before the target (or from slot 0 when
        // the target is below 5) each step adds 0.1 × lastCount to the delay while it is under
        // startSpeed + speedRate. For target 10, steps at slots 5, 6 and 7 add 0.1, 0.2 and 0.3.
        if (lapCount == lap)
        {
            if (findIndex >= (getIndex - 5 <= 0 ? 0 : getIndex - 5))
            {
                lastCount++;
                if (speed < startSpeed + speedRate)
                {
                    speed += speedRate * lastCount;
                    SetSpeed(speed, Play);
                }
            }

            // On reaching the target the timer is removed, the highlight set on it and the spin
            // counters reset. IsDoing(isFive) keeps the lock and mask for a five-draw, which shows
            // the first result and continues in PlayFive; a single draw opens the award panel.
            if (getIndex == findIndex)
            {
                PlayAwardSound();
                TimerUtil.RemoveTimeOut(timeID);
                select.localPosition = awardParent.transform.Find(getIndex.ToString()).localPosition;
                findIndex = 0;
                lapCount = 0;
                speed = 0;
                lastCount = 0;

                IsDoing(isFive);
                if (isFive)
                {
                    if (awardList.Count > 0)
                    {
                        ShowGetAward(0, awardList[0]);
                    }
                    ContinuePlay(getIndex);
                    SetSelect(0, true, select.localPosition);
                    return;
                }

                LuckyWheelAwardPanel.Open(costType, isFive, awardList);
                return;
            }
        }
        else
        {
            // During the first laps the delay is 0.5 − 0.1 × findIndex while the stored speed is
            // non-negative: slot 1 gives 0.4, slot 4 gives 0.1, slot 5 gives 0.
            if (speed >= 0)
            {
                speed = startSpeed - speedRate * findIndex;
                SetSpeed(speed, Play);
            }
        }
        // The highlight moves to the current slot with a tick sound before findIndex advances, so
        // the next call handles the following slot.
        select.localPosition = awardParent.transform.Find(findIndex.ToString()).localPosition;
        PlayTurnSound();
        findIndex++;
    }

    /// <summary>
    /// 设置选择框图片位置
    /// </summary>
    /// <param name="index"></param>
    /// <param name="isShow"></param>
    private void SetSelect(int index, bool isShow, Vector3 pos)
    {
        // Indices past the four extra frames are ignored, so the fifth five-draw result gets no
        // extra frame.
        if (index >= selectTrans.Length)
        {
            return;
        }
        selectTrans[index].localPosition = pos;
        selectTrans[index].gameObject.SetActive(isShow);
    }

    private void ResetSelect()
    {
        // Needs the slot named "0", so it must run after InitAward has built the ring.
        select.localPosition = awardParent.transform.Find("0").localPosition;
        select.gameObject.SetActive(true);
        for (int i = 0; i < selectTrans.Length; i++)
        {
            SetSelect(i, false, select.localPosition);
        }
    }

    /// <summary>  五连抽转动  </summary>
    private void PlayFive()
    {
        if (this == null)
        {
            return;
        }
        if (findIndex >= totalAward)
        {
            findIndex = 0;
        }
        // Steps with zero delay until the highlight lands on the current target, then shows that
        // result in its mask slot, leaves an extra frame there and waits 0.5 before heading to the
        // next target.
        if (getIndex == findIndex)
        {
            if (awardList.Count > fiveCount)
            {
                ShowGetAward(fiveCount, awardList[fiveCount]);
            }
            PlayAwardSound();
            TimerUtil.RemoveTimeOut(timeID);
            select.localPosition = awardParent.transform.Find(getIndex.ToString()).localPosition;
            SetSelect(fiveCount, true, select.localPosition);
            // After the fifth result (fiveCount 4) the award panel opens with every item, and the
            // lock and five-draw flag are cleared.
            if (fiveCount == 4)
            {
                LuckyWheelAwardPanel.Open(costType, isFive, awardList);
                findIndex = 0;
                IsDoing(false);
                isFive = false;
                return;
            }
            else
            {
                fiveCount++;
                // awardIndex must hold at least five entries for targets 1 to 4 to be read.
                getIndex = awardIndex[fiveCount];
                SetSpeed(0.5f, PlayFive);
            }
        }
        else
        {
            SetSpeed(0f, PlayFive);
        }
        // Also runs after a non-final hit, so the search for the next target starts one slot past
        // the current one; a repeated target then takes a full lap.
        select.localPosition = awardParent.transform.Find(findIndex.ToString()).localPosition;
        PlayTurnSound();
        findIndex++;
    }

    /// <summary>
    /// 继续抽奖
    /// </summary>
    /// <param name="index"></param>
    private void ContinuePlay(int index)
    {
        // Starts the remaining four results from the first target's slot; since findIndex is not
        // advanced here, a second result on the same slot is hit on the first PlayFive call.
        fiveCount = 1;
        getIndex = awardIndex[1];
        findIndex = index;
        SetSpeed(0.5f, PlayFive);
    }

    private int lapCount = 0;
    private float speed = 0;
    private int lastCount = 0;
    private int fiveCount = 0;
    private int timeID = -1;

    /// <summary>   设置速度   </summary>
    private void SetSpeed(float time, TimerUtil.Callback callBack)
    {
        // Any pending step is removed before scheduling the next, so each reschedule replaces the
        // pending step rather than adding one.
        TimerUtil.RemoveTimeOut(timeID);
        timeID = TimerUtil.SetTimeOut(time, callBack);
    }

    /// <summary>
    /// 创建元件
    /// </summary>
    /// <param name="i"></param>
    /// <param name="pos"></param>
    /// <param name="isInit"></param>
    /// <returns></returns>
    private Transform CreatTran(int i, Vector3 pos, bool isInit = false)
    {
        // Slots are found by name and created from the template only when missing; the name is set
        // to the index either way.
        Transform findTran = awardParent.transform.Find(i.ToString());
        if (findTran == null)
        {
            findTran = NGUITools.AddChild(awardParent, tmp).transform;
        }
        findTran.gameObject.SetActive(true);
        findTran.name = i.ToString();
        // Only the initial layout moves a slot; refreshes keep its place.
        if (isInit)
        {
            findTran.localPosition = pos;
        }
        // Slots past the pool size stay active with whatever they showed before.
        if (i >= awards.Count)
        {
            return findTran;
        }
        DialItem di = awards[i];
        Cfgitem itemData = Database.Cfgitem.Get((int)di.m_itemID);
        UISprite icon = null;
        UISprite sprite = null;
        UISprite bg = null;
        string spriteName = "";

        // Without item config the slot keeps its old contents.
        if (itemData != null)
        {
            sprite = findTran.Find("tip").GetComponent<UISprite>();
            bg = findTran.Find("bg").GetComponent<UISprite>();
            bg.spriteName = "Bg_6_0";
            spriteName = "";
            sprite.gameObject.SetActive(false);
            MAPNode matData = itemData.itemType == (int)ItemTyp.theMountsAndPets ? Singleton<MAndPManager>.Instance.GetInfoByID((ushort)itemData.useParam1) : null;
            Cfgfashion fashion = itemData.itemType == (int)MallProto.MallGoodsSubType.Fashion ? Database.Cfgfashion.GetFashionByItemID(itemData.id) : null;
            // Tag choice: m_index 1 takes Tab_1 and the other background; otherwise a lit mount or
            // pet, or an owned fashion, takes Tab_2; anything else leaves the tag hidden.
            if (di.m_index == 1)
            {
                spriteName = "Tab_1";
                bg.spriteName = "Bg_6_1";
            }
            else if (matData != null && matData.IsLight)
            {
                spriteName = "Tab_2";
            }
            else if (fashion != null && ClosetManager.GetInterface().HavedThis(fashion))
            {
                spriteName = "Tab_2";
            }

            if (!string.IsNullOrEmpty(spriteName))
            {
                sprite.gameObject.SetActive(true);
                sprite.spriteName = spriteName;
            }
            icon = findTran.Find("icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Item, icon, itemData.iconPath.ToString());
            findTran.Find("name").GetComponent<UILabel>().text = itemData.name;
            findTran.Find("num").GetComponent<UILabel>().text = di.m_num <= 1 ? "" : di.m_num.ToString();
            GameObject itemBg = findTran.Find("bg").gameObject;
            // The item id is stored as a string; ClickItem parses it back to show the item tips.
            UICustomDataHolder.Get(itemBg).data = (di.m_itemID).ToString();
            UIEventListener.Get(itemBg).onClick = ClickItem;
        }
        return findTran;
    }

    /// <summary>
    /// 弹奖励tips
    /// </summary>
    /// <param name="obj"></param>
    private void ClickItem(GameObject obj)
    {
        // Parses the id string stored by CreatTran or OpenShowPanel.
        int itemID = int.Parse((UICustomDataHolder.Get(obj).data as string));
        Singleton<BaseTips>.Instance.TipsPanelShow(itemID, obj, true);
    }

    protected override void OnPreDestroy()
    {
        // Both the spin timer and the countdown timer are removed so neither calls back into a
        // closed panel.
        TimerUtil.RemoveTimeOut(timeID);
        TimerUtil.RemoveTimeOut(mTimeID);
    }

    void CloseScene(GameObject obj)
    {
        UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// 更新进度条
    /// </summary>
    /// <param name="_process"></param>
    private void UpdateProcess(float _process)
    {
        // Takes the ratio as given; UpdateLuckyValue passes luck divided by the cap.
        processTexture.fillAmount = _process;
    }

    /// <summary>
    /// 打开展示界面
    /// </summary>
    private void OpenShowPanel(DialReward dr)
    {
        Database.Cfgitem cfgitem = Database.Cfgitem.Get((int)dr.m_itemID);
        if (cfgitem == null)
        {
            return;
        }
        // The box item's useParam1 is treated as a drop id, and every drop row with that id is
        // collected by a full scan of the drop table.
        int dropID = cfgitem.useParam1;
        List<Cfgdrop> list = new List<Cfgdrop>();
        Cfgdrop[] cs =  Database.Cfgdrop.GetAll();
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i].dropId == dropID)
            {
                list.Add(cs[i]);
            }
        }

        Cfgitem tmpCfgitem = null;
        UISprite sprite = null;
        // Each row with item config gets a new child named by its row index, showing the minimum
        // count when above 1 and the piece marker for debris items; children pile up until
        // CloseShowPanel destroys them.
        for (int i = 0; i < list.Count; i++)
        {
            tmpCfgitem = Cfgitem.Get(list[i].dataId);
            if (tmpCfgitem != null)
            {
                Transform tran = NGUITools.AddChild(showPanelGrid.gameObject, showPanelItem).transform;
                tran.gameObject.SetActive(true);
                tran.name = i.ToString();
                sprite = tran.Find("icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, sprite, tmpCfgitem.iconPath.ToString());
                tran.Find("name").GetComponent<UILabel>().text = tmpCfgitem.name;
                int minCount = list[i].min;
                tran.Find("num").GetComponent<UILabel>().text = minCount > 1 ? minCount.ToString() : "";
                GameObject obj = tran.Find("bg").gameObject;
                UIResourPath.SetQualityBgGrid(obj.GetComponent<UISprite>(), tmpCfgitem.quality);
                UICustomDataHolder.Get(obj).data = (tmpCfgitem.id).ToString();
                UIEventListener.Get(obj).onClick = ClickItem;
                tran.Find("piece").gameObject.SetActive(tmpCfgitem.itemType == (int)ItemTyp.Item_Debris);
            }
        }
        showPanel.SetActive(true);
        showPanelGrid.Reposition();

        // Without self info the panel stays open with the texts and button as they were.
        currentInfo = mgr.GetSelfInfoByType(costType);
        if (currentInfo == null)
        {
            return;
        }
        label.text = string.Format(TextManager.GetText_S(TextDef.turn_plate_add_up), currentInfo.m_haveTimes);
        label1.text = string.Format(TextManager.GetText_S(TextDef.turn_plate_add_up_award), dr.m_needTimes);

        if (currentInfo.m_getTimes == null)
        {
            currentInfo.m_getTimes = new List<ushort>();
        }
        // Button state matches the box list: claimed shows the got text and is disabled and grey,
        // claimable is enabled and white, and not reached is disabled and grey.
        if (currentInfo.m_haveTimes >= dr.m_needTimes)             // 已经满足需求
        {
            if (currentInfo.m_getTimes.Contains(dr.m_needTimes))   // 已经领取过
            {
                showPanelOkBtnLabel.text = TextManager.GetText_S(TextDef.checkIn_sevenGot);
                showPanelOkBtnBox.enabled = false;
                showPanelOkBtnSprite.color = Color.grey;
            }
            else
            {
                showPanelOkBtnLabel.text = TextManager.GetText_S(TextDef.checkIn_sevenBtn);
                showPanelOkBtnBox.enabled = true;
                showPanelOkBtnSprite.color = Color.white;
            }
        }
        else
        {
            showPanelOkBtnLabel.text = TextManager.GetText_S(TextDef.everydaypower_not_get);
            showPanelOkBtnBox.enabled = false;
            showPanelOkBtnSprite.color = Color.grey;
        }

        UIEventListener.Get(showPanelOkBtn).onClick = ClickReceive;
        // The box data is stored on the button so ClickReceive can send its box type and
        // threshold.
        UICustomDataHolder.Get(showPanelOkBtn).data = dr;
    }
    /// <summary>
    /// 点击领取
    /// </summary>
    /// <param name="obj"></param>
    private void ClickReceive(GameObject obj)
    {
        DialReward dr = UICustomDataHolder.Get(obj).data as DialReward;
        if (dr == null)
        {
            return;
        }
        // Asks the manager for the box by box type and required draw count.
        mgr.RequestGetBox(dr.m_boxType, dr.m_needTimes);
    }

    /// <summary>
    /// 关闭领取界面
    /// </summary>
    /// <param name="obj"></param>
    public void CloseShowPanel(GameObject obj = null)
    {
        // Scroll position and clipping are zeroed so the next open starts at the top.
        showPanelSv.transform.localPosition = Vector3.zero;
        showPanelSv.panel.clipOffset = Vector2.zero;
        for (int i = 0, count = showPanelGrid.transform.childCount; i < count; i++)
        {
            // DestroyImmediate removes the child at once, so index 0 is always the next one; the
            // count is taken before the loop.
            GameObject.DestroyImmediate(showPanelGrid.transform.GetChild(0).gameObject);
        }
        label.text = "";
        label1.text = "";
        showPanel.SetActive(false);
    }

    /// <summary>   初始化背景图片   </summary>
    private void InitBgPic(string texturePath, UITexture texture)
    {
        // The callback checks the captured panel reference: a live panel gets the texture and
        // records it in m_dynaUsedTextures, otherwise the loaded texture is unloaded.
        LuckyWheelPanel tPanel = this;
        TextureLoader.AsyncLoadTexture(texturePath, delegate(UnityEngine.Object retObject)
        {
            Texture2D retTexture = retObject as Texture2D;
            if (tPanel != null)
            {
                if (retTexture != null)
                {
                    texture.mainTexture = retTexture;
                }
                m_dynaUsedTextures.Add(retTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTexture);
            }
            // Drops the captured reference once the callback has run.
            tPanel = null;
        });
    }

    /// <summary>
    /// 播放转盘的声音
    /// </summary>
    private void PlayTurnSound()
    {
        EventSound.play("other_luckyturntable_trun");
    }

    /// <summary>
    /// 播放获奖的声音
    /// </summary>
    private void PlayAwardSound()
    {
        EventSound.play("other_luckyturntable_trunoff");
    }
}
