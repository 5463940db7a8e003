/*
 * Shows the battlefield's score ranking, the award results and a countdown to leaving the map. The
 * static Open and Close find the single panel instance through UIManager; Open reuses it or loads
 * the prefab. OnUIResLoaded must run before the other methods because it caches every child
 * transform, label and template they use. UpdateRank fills the top three slots and the local
 * player's own line. ShowResultPanel rebuilds the award grid from item templates plus one coin
 * entry. StartLeaveCount drives LeaveCountDown once a second through Unity's Invoke timer.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Goods;
using Locale;
using Network;
using Network.Messages;
using PelnoTra;
using Database;
using UICommon;

public class DisorderedWorldPanel :UIScene
{
    Transform mTrans;
    Object itemTmp;
    UIScrollView scrollView;
    GameObject result;
    GameObject resultClose;
    UILabel resultDesc;
    UIGrid awardGrid;
    GameObject rankObj;
    GameObject otherRank;
    UILabel first;
    UILabel second;
    UILabel third;
    UILabel other;
    UILabel otherRankLabel;
    GameObject firstRank;
    GameObject secondRank;
    GameObject thirdRank;
    GameObject coinTmp;
    GameObject leaveCountDown;
    UILabel countDownLabel;
    /// <summary>
    /// Seconds left before leaving. StartLeaveCount resets it, and each LeaveCountDown tick lowers
    /// it by one.
    /// </summary>
    int countTime = 30;

    public static DisorderedWorldPanel Open()
    {
        var panel = UIManager.Instance.FindUISceneByType<DisorderedWorldPanel>(false);
        if (panel == null)
            panel = UIManager.Instance.OpenScene<DisorderedWorldPanel>("UI/Panel/DisorderedWorldPanel/DisorderedWorldPanel", false, true);
        else 
            panel.gameObject.SetActive(true);
        return panel;
    }

    public static void Close()
    {
        var panel = UIManager.Instance.FindUISceneByType<DisorderedWorldPanel>(false);
        if (panel != null)
            UIManager.Instance.CloseScene(panel, true);
    }

    protected override void OnUIResLoaded()
    {
        mTrans = rootTransform;
        itemTmp = Res.ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/PlayerInfoPanel/GoodsNode", null);
        (itemTmp as GameObject).AddComponent<GoodsNodeInfo>();
        scrollView = mTrans.Find("Anchor/result/awardPanel").GetComponent<UIScrollView>();

        result = mTrans.Find("Anchor/result").gameObject;
        resultClose = mTrans.Find("Anchor/result/close").gameObject;
        if (resultClose)
        {
            // The close button only hides the result section; the panel stays open.
            UIEventListener.Get(resultClose).onClick = CloseResult;
        }
        resultDesc = mTrans.Find("Anchor/result/desc").GetComponent<UILabel>();
        awardGrid = mTrans.Find("Anchor/result/awardPanel/grid").GetComponent<UIGrid>();
        firstRank = mTrans.Find("Anchor/scoreRank/rank/first").gameObject;
        secondRank = mTrans.Find("Anchor/scoreRank/rank/second").gameObject;
        thirdRank = mTrans.Find("Anchor/scoreRank/rank/third").gameObject;
        first = mTrans.Find("Anchor/scoreRank/rank/first/desc").GetComponent<UILabel>();
        second = mTrans.Find("Anchor/scoreRank/rank/second/desc").GetComponent<UILabel>();
        third = mTrans.Find("Anchor/scoreRank/rank/third/desc").GetComponent<UILabel>();
        other = mTrans.Find("Anchor/scoreRank/rank/other/desc").GetComponent<UILabel>();
        rankObj = mTrans.Find("Anchor/scoreRank").gameObject;
        otherRank = mTrans.Find("Anchor/scoreRank/rank/other").gameObject;
        otherRankLabel = mTrans.Find("Anchor/scoreRank/rank/other/label").GetComponent<UILabel>();
        leaveCountDown = mTrans.Find("Anchor/leaveCountDown").gameObject;
        countDownLabel = mTrans.Find("Anchor/leaveCountDown/countDownLabel").GetComponent<UILabel>();
        coinTmp = mTrans.Find("Anchor/coinTmp").gameObject;
    }

    /// <summary>
    /// 开始离开副本的倒计时接受到网络消息开始计时
    /// </summary>
    public void StartLeaveCount()
    {
        // Ticks once a second starting at once. Calling this again restarts the countdown from the
        // beginning with a single repeat.
        CancelInvoke("LeaveCountDown");
        countTime = 30;
        InvokeRepeating("LeaveCountDown", 0, 1);
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        // Stops the repeating tick so it does not keep firing on a panel that is being destroyed.
        CancelInvoke("LeaveCountDown");
    }

    void CloseResult(GameObject obj)
    {
        result.SetActive(false);
    }

    void LeaveCountDown()
    {
        // Example: starting at 30, the label is hidden for the first 20 ticks and appears on the
        // tick where countTime is 10. At 0 it writes the text, stops the repeat and hides the
        // label in the same tick, without decrementing further.
        if (countTime <= 10)
        {
            if (!leaveCountDown.activeSelf)
            {
                leaveCountDown.SetActive(true);
            }
            countDownLabel.text = string.Format(TextManager.GetText_S(TextDef.oneking_out_waiting), countTime.ToString());
            if (countTime <= 0)
            {
                CancelInvoke("LeaveCountDown");
                leaveCountDown.SetActive(false);
                return;
            }
        }
        countTime--;
    }

    /// <summary>
    /// 显示奖励结算界面
    /// </summary>
    public void ShowResultPanel(GS2U_lsbattlefield_award_list msg)
    {
        // m_index is the player's placing, inserted into the award text.
        resultDesc.text = string.Format(TextManager.GetText_S(TextDef.oneking_award_ranking), msg.m_index.ToString());
        CreatAward(msg);
        result.SetActive(true);
    }

    /// <summary>
    /// 创建奖励预制体
    /// </summary>
    void CreatAward(GS2U_lsbattlefield_award_list msg)
    {
        var awardList = msg.m_award_list;
        // Each child is detached from the grid by setting its parent to null before the new
        // entries are built.
        Common.CommonHelper.UIHelps.RemoveChildren(awardGrid.transform, child => child.parent = null);
        if (awardList == null)
            return;
        // The grid is cleared first, so a second award message replaces the first set.
        for (var i = 0; i < awardList.Count; i++)
        {
            CreatItem(awardGrid.gameObject, awardList[i]);
        }
        // The coin entry is a copy of the inactive coinTmp child, added after the item entries and
        // made visible here.
        var coin = GameObject.Instantiate(coinTmp) as GameObject;
        var trans = coin.transform;
        trans.parent = awardGrid.transform;
        trans.localScale = Vector3.one;
        coin.SetActive(true);
        trans.localPosition = Vector3.zero;
        // Coin type 2 shows GoldLock, 3 Diamond, 6 Diamond_lock; any other value keeps Money.
        var sprit = "Money";
        if (msg.m_coinType == 2)
            sprit = "GoldLock";
        else if (msg.m_coinType == 3)
            sprit = "Diamond";
        else if (msg.m_coinType == 6)
            sprit = "Diamond_lock";
        trans.Find("BG").GetComponent<UISprite>().spriteName = sprit;
        trans.Find("Label").GetComponent<UILabel>().text = msg.m_coinValue.ToString();
        // Asks the grid to lay out its children again, now that entries were added.
        awardGrid.repositionNow = true;
    }

    /// <summary>
    /// 创建奖励子预制体
    /// </summary>
    void CreatItem(GameObject parentObj,lsbattlefield_award item)
    {
        var info = new ItemInfo();
        info.m_id = item.m_itemid;
        info.m_count = item.m_number;
        // isBind is true only when m_isBind is 0.
        info.isBind = item.m_isBind == 0;
        GameObject pItem = Instantiate(itemTmp) as GameObject;
        pItem.transform.parent = parentObj.transform;
        pItem.transform.localScale = Vector3.one;
        pItem.SetActive(true);
        pItem.name = item.m_itemid.ToString();
        pItem.transform.localPosition = Vector3.zero;

        // The ItemInfo is stored on the object so that OnSelected can read it back on click.
        UICustomDataHolder.Get(pItem).data = info;
        UIEventListener.Get(pItem).onClick = OnSelected;
        var drag = pItem.GetComponent<UIDragScrollView>();
        if (drag == null)
        {
            drag = pItem.AddComponent<UIDragScrollView>();
        }
        // Linking the item to the award scroll view lets drags that start on an item scroll the
        // list.
        drag.scrollView = scrollView;
        var goodInfo = pItem.GetComponent<GoodsNodeInfo>();
        if (goodInfo != null)
        {
            goodInfo.UpdateData(null, null);
        }
        awardGrid.repositionNow = true;
    }

    /// <summary>
    /// 点击奖励预制体逻辑
    /// </summary>
    void OnSelected(GameObject obj)
    {
        if (obj != null)
        {
            // Entries whose stored data is not a GoodsInfoBase open no tips.
            GoodsInfoBase data = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
            if (data != null)
            {
                BaseTips.Instance.TipsPanelShow((int)data.m_id, obj, true, null, null, null, true);
            }
        }
    }
    /// <summary>
    /// 更新排行榜界面的信息
    /// </summary>
    public void UpdateRank(List<Network.Messages.lsbattlefield_rank> m_rank_list)
    {
        // Slots are chosen by each entry's m_index, not by its position in the list. An entry
        // ranked above 3 is written only when its name matches the local player's name. Labels
        // that no entry matches keep their earlier text.
        for (var i = 0; i < m_rank_list.Count; i++)
        {
            if (m_rank_list[i].m_index == 1)
            {
                first.text = string.Format(TextManager.GetText_S(TextDef.oneking_show), m_rank_list[i].m_roleName, m_rank_list[i].m_score);
            }
            else if (m_rank_list[i].m_index == 2)
            {
                second.text = string.Format(TextManager.GetText_S(TextDef.oneking_show), m_rank_list[i].m_roleName, m_rank_list[i].m_score);
            }
            else if (m_rank_list[i].m_index == 3)
            {
                third.text = string.Format(TextManager.GetText_S(TextDef.oneking_show), m_rank_list[i].m_roleName, m_rank_list[i].m_score);
            }
            else if(m_rank_list[i].m_roleName == LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name) && m_rank_list[i].m_index > 3)
            {
                otherRankLabel.text = string.Format(TextManager.GetText_S(TextDef.oneking_show_own), m_rank_list[i].m_index.ToString(), m_rank_list[i].m_roleName, m_rank_list[i].m_score);
            }
        }
        // Visibility depends only on the entry count. Example: 3 entries with indexes 1, 2 and 5
        // show the first, second and third slots and hide the other slot.
        firstRank.SetActive(m_rank_list.Count > 0);
        secondRank.SetActive(m_rank_list.Count > 1);
        thirdRank.SetActive(m_rank_list.Count > 2);
        otherRank.SetActive(m_rank_list.Count > 3);
        rankObj.SetActive(true);
    }
}
