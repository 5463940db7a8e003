/*
 * Builds and maintains the daily cumulative-recharge reward list. InitRechargeInfo clones a
 * template row for each Database.CfgDailyrecharge entry of a weekday, and a RechargeDayInfo tracks
 * each row; its checkType setter swaps which of the three state buttons is visible. Awake seeds
 * the list from Welfare.WelfareManager. SetRechargeInfo later either rebuilds the list when the
 * weekday changes or only refreshes progress text and states. The cached recharge and reward
 * values drive every state decision, so they are stored before rows are created, and after any
 * change the rows are re-sorted and placed by hand at cellHeight spacing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;

public class RechargeDay : MonoBehaviour {
    // 记录奖励信息

    private List<RechargeDayInfo> m_rechargeDayInfo = new List<RechargeDayInfo>();

    /// <summary>
    /// Wraps one cloned row and looks up its LeftInfo children on first use, caching each, so every
    /// child is searched for at most once per row.
    /// </summary>
    private class RechargeDayInfo {
        public int id;
        public int diamond;
        public GameObject parentObj;
        private Transform m_leftTrs;
        private GameObject m_getedBtn;
        private GameObject m_cangetBtn;
        private GameObject m_cannotgetBtn;
        private UILabel m_leftInfoLab;
        /// <summary>
        /// Starts at UnCheck, so constructing a row with UnCheck leaves the buttons untouched;
        /// InitRewardBtn has already shown NotGet in that case.
        /// </summary>
        private Welfare.CheckState m_checkType = Welfare.CheckState.UnCheck;

        /// <summary>
        /// parentObj must be assigned before checkType, because the setter reaches the buttons
        /// through parentObj. For Check or Checked the setter hides NotGet and shows the matching
        /// button, which InitRewardBtn has already switched on.
        /// </summary>
        public RechargeDayInfo(Transform trs, int id, int diamond, Welfare.CheckState checkType) {
            this.parentObj = trs.gameObject;
            this.id = id;
            this.diamond = diamond;
            this.checkType = checkType;
        }

        private Transform leftTrs {
            get {
                if (m_leftTrs == null) {
                    m_leftTrs = parentObj.transform.FindChild("LeftInfo");
                }
                return m_leftTrs;
            }
        }
        public GameObject getedBtn {
            get {
                if (m_getedBtn == null) {
                    m_getedBtn = leftTrs.FindChild("Geted").gameObject;
                }
                return m_getedBtn;
            }
        }
        public GameObject cangetBtn {
            get {
                if (m_cangetBtn == null) {
                    m_cangetBtn = leftTrs.FindChild("CanGet").gameObject;
                }
                return m_cangetBtn;
            }
        }
        public GameObject cannotgetBtn {
            get {
                if (m_cannotgetBtn == null) {
                    m_cannotgetBtn = leftTrs.FindChild("NotGet").gameObject;
                }
                return m_cannotgetBtn;
            }
        }
        public UILabel leftInfoLab { 
            get {
                if (m_leftInfoLab == null) {
                    m_leftInfoLab = leftTrs.FindChild("Text").GetComponent<UILabel>();
                }
                return m_leftInfoLab;
            }
        }

        /// <summary>
        /// Maps each state to its button: Check to CanGet, Checked to Geted, UnCheck to NotGet; any
        /// other value changes nothing.
        /// </summary>
        private void SetObjActiveByType(Welfare.CheckState c, bool active) {
            switch (c) {
                case Welfare.CheckState.Check:
                    cangetBtn.SetActive(active);
                    break;
                case Welfare.CheckState.Checked:
                    getedBtn.SetActive(active);
                    break;
                case Welfare.CheckState.UnCheck:
                    cannotgetBtn.SetActive(active);
                    break;
            }
        }
        
        /// <summary>
        /// Hides the previous state's button and then shows the new one; assigning the current
        /// value does nothing, so repeated refreshes make no SetActive calls.
        /// </summary>
        public Welfare.CheckState checkType {
            get { return m_checkType; }
            set {
                if (m_checkType != value) {
                    SetObjActiveByType(m_checkType, false);
                    SetObjActiveByType(value, true);
                    m_checkType = value;
                }
            }
        }
    }

    private bool isAwake = false;
    /// <summary>
    /// Null until the first InitRechargeInfo that finds configuration, which makes the first
    /// SetRechargeInfo call rebuild the list.
    /// </summary>
    private DayOfWeek? dayWeek = null;
    /// <summary>
    /// Last known recharged total and claimed tier. GetRewardType and InitRewardBtn read these, so
    /// they are updated before any row state is recomputed.
    /// </summary>
    private uint recharge = 0;
    private uint reward = 0;
    private GameObject effectitem;
    private UILabel titlePrompt;
    /// <summary>
    /// Vertical spacing for manual row placement, taken from the Grid's UIGrid in InitRechargeInfo,
    /// or 100 when no UIGrid is found.
    /// </summary>
    private float cellHeight;

    void Awake() {
        // Loaded synchronously before InitRechargeInfo runs, so SetGoods can attach effect
        // overlays while building the first rows.
        effectitem = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Skin/ItemEffect");
        isAwake = true;
        titlePrompt = transform.FindChild("TitlePrompt").GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("Recharge").gameObject).onClick = go => {
            RechargeData.RequstBuy("", TRechargeType.cash, true);
        };
        // The list is built here only when the welfare manager singleton exists; otherwise rows
        // first appear on a SetRechargeInfo call.
        Welfare.WelfareManager instance = Singleton<Welfare.WelfareManager>.Instance;
        if (instance != null) {
            InitRechargeInfo(instance.dailyDay, instance.rechargeMoney, instance.getReward);
            SortRechargeDayInfo();
        }
    }

    /// <summary>
    /// A different weekday has a different tier set, so the rows are rebuilt; the same weekday only
    /// needs progress text and states refreshed. Sorting runs in both cases, then
    /// RechargeActivityPanel is told to refresh the light for the RechargeDay page.
    /// </summary>
    public void SetRechargeInfo(DayOfWeek day, uint rechargeMoney ,uint getReward) {
        if (this.dayWeek == null || this.dayWeek.Value != day) {
            InitRechargeInfo(day, rechargeMoney, getReward);
        } else {
            UpdateLeftInfo(rechargeMoney, getReward);
        }
        SortRechargeDayInfo();
        Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false).UpdateLight(RechargeActivityPanel.TPageType.RechargeDay);
    }

    /// <summary>
    /// Sorts by CompareInfo, then sets each row's y to -cellHeight times its index; with cellHeight
    /// 100, the third row lands at y = -200.
    /// </summary>
    private void SortRechargeDayInfo() {
        m_rechargeDayInfo.Sort(CompareInfo);
        for (int i = 0; i < m_rechargeDayInfo.Count; i++) {
            m_rechargeDayInfo[i].parentObj.transform.localPosition = new Vector3(0, -cellHeight * i);
        }
    }

    /// <summary>
    /// The order is claimable (Check) first, then not yet reached (UnCheck), then already claimed,
    /// with ties broken by ascending id. Swapping the arguments negates the result.
    /// </summary>
    private int CompareInfo(RechargeDayInfo a, RechargeDayInfo b) {
        if (a.checkType == b.checkType) {
            return a.id.CompareTo(b.id);
        } else {
            return GetCheckStateNum(a.checkType).CompareTo(GetCheckStateNum(b.checkType));
        }
    }

    /// <summary>
    /// Gives Check 1, UnCheck 2 and every other state, such as Checked, 3; CompareInfo sorts by
    /// this rank in ascending order.
    /// </summary>
    private int GetCheckStateNum(Welfare.CheckState type) {
        switch (type) {
            case Welfare.CheckState.Check:
                return 1;
            case Welfare.CheckState.UnCheck:
                return 2;
        }
        return 3;
    }

    /// <summary>
    /// 初始化当前日期下领取信息
    /// </summary>
    /// <param name="day">当前日期</param>
    /// <param name="rechargeMoney">已经充值钻石数量</param>
    /// <param name="getReward">已领取奖励档次</param>
    private void InitRechargeInfo(DayOfWeek day, uint rechargeMoney, uint getReward) {
        // Old rows are destroyed first, so even when the weekday has no configuration the list
        // ends up empty. dayWeek then stays unchanged, so the next SetRechargeInfo for that day
        // tries the rebuild again.
        ClearObjs();
        List<Database.CfgDailyrecharge> dailyRecharge = Database.CfgDailyrecharge.GetDailyItemByGay(day);
        if (dailyRecharge == null) return;
        // Stored before the loop because InitRewardBtn reads recharge and reward to choose each
        // row's state.
        this.dayWeek = day;
        this.recharge = rechargeMoney;
        this.reward = getReward;
        Transform trs = transform.FindChild("Rewards/List/Grid");
        GameObject listObj = trs.gameObject;
        // 克隆列表
        GameObject item = listObj.transform.FindChild("Clone").gameObject;
        Transform leftTrs = item.transform.FindChild("LeftInfo");
        UILabel leftInfoLab = leftTrs.FindChild("Text").GetComponent<UILabel>();
        UILabel prompt = item.transform.FindChild("Prompt").GetComponent<UILabel>();
        GameObject completedBtn = leftTrs.FindChild("Geted").gameObject;
        GameObject getBtn = leftTrs.FindChild("CanGet").gameObject;
        GameObject cannotgetBtn = leftTrs.FindChild("NotGet").gameObject;
        // All three state buttons are hidden on the template, so every clone starts with none
        // visible and InitRewardBtn switches on exactly one.
        completedBtn.SetActive(false);
        getBtn.SetActive(false);
        cannotgetBtn.SetActive(false);

        item.SetActive(true);
        for (int i = 0; i < dailyRecharge.Count; i++) {
            var info = dailyRecharge[i];
            if (info != null) {
                // The template's label and prompt are set before each AddChild, so each clone
                // copies the text of its own tier. Progress is capped at the tier's goal: with 300
                // recharged, a 100 tier shows 100/100 and a 500 tier shows 300/500.
                leftInfoLab.text = string.Format("{0}/{1}", rechargeMoney > info.diamond ? (uint)info.diamond : rechargeMoney, info.diamond);
                prompt.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.recharge_reward_camulative_need), info.diamond);
                GameObject trsTemp = NGUITools.AddChild(listObj, item);
                if (trsTemp != null) {
                    trsTemp.name = info.id.ToString();
                    Transform t = trsTemp.transform;
                    InitRewardBtn(t, info);
                    SetGoods(t, info.reward);
                }
            }
        }
        // Hidden again so the template itself never appears as a row.
        item.SetActive(false);
        cellHeight = 100f;
        // The UIGrid is destroyed after its cell height is read, so it cannot reposition the rows
        // and undo the order that SortRechargeDayInfo sets by hand.
        UIGrid grd = listObj.GetComponent<UIGrid>();
        if (grd != null) {
            cellHeight = grd.cellHeight;
            DestroyImmediate(grd);
        }
        // Moves the scroll view back to its start after the rows are replaced.
        transform.FindChild("Rewards/List").GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 更新剩余数量
    /// </summary>
    /// <param name="rechargeMoney"></param>
    /// <param name="getReward"></param>
    private void UpdateLeftInfo(uint rechargeMoney, uint getReward) {
        // A changed total can alter both progress text and state, so every row is refreshed and
        // reward is stored too. When only the claimed tier changed, just the states are
        // recomputed. When neither changed, nothing happens.
        if (recharge != rechargeMoney) {
            recharge = rechargeMoney;
            reward = getReward;
            for (int i = 0; i < m_rechargeDayInfo.Count; i++) {
                RechargeDayInfo info = m_rechargeDayInfo[i];
                if(info != null) {
                    info.leftInfoLab.text = string.Format("{0}/{1}", rechargeMoney > info.diamond ? (uint)info.diamond : rechargeMoney, info.diamond);
                    info.checkType = GetRewardType(info.id, info.diamond);
                }
            }
        } else {
            if (reward != getReward) {
                reward = getReward;
                for (int i = 0; i < m_rechargeDayInfo.Count; i++) {
                    RechargeDayInfo info = m_rechargeDayInfo[i];
                    if (info != null) {
                        info.checkType = GetRewardType(info.id, info.diamond);
                    }
                }
            }
        }
    }

    // 左侧奖励按钮设置
    private void InitRewardBtn(Transform trs, Database.CfgDailyrecharge info) {
        // The state follows the same rules as GetRewardType. The matching button is also switched
        // on here directly, because the constructor's setter does nothing for UnCheck.
        Welfare.CheckState checkType = Welfare.CheckState.UnCheck;
        GameObject getBtn = trs.FindChild("LeftInfo/CanGet").gameObject;
        GameObject cannotgetBtn = trs.FindChild("LeftInfo/NotGet").gameObject;
        // NotGet gets CannotGetBtn added with +=, while CanGet's handler is assigned with = in
        // SetGetRewardBtn.
        UIEventListener.Get(cannotgetBtn).onClick += CannotGetBtn;
        SetGetRewardBtn(getBtn, info.id);
        if (info.diamond <= recharge) {
            if (reward >= info.id) {
                trs.FindChild("LeftInfo/Geted").gameObject.SetActive(true);
                checkType = Welfare.CheckState.Checked;
            } else {
                getBtn.SetActive(true);
                checkType = Welfare.CheckState.Check;
            }
        } else {
            cannotgetBtn.SetActive(true);
            checkType = Welfare.CheckState.UnCheck;
        }
        // Appended in configuration order; SortRechargeDayInfo reorders the list afterwards.
        m_rechargeDayInfo.Add(new RechargeDayInfo(trs, info.id, info.diamond, checkType));
    }

    /// <summary>
    /// 获取单项奖励状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="diamond"></param>
    /// <returns></returns>
    private Welfare.CheckState GetRewardType(int id, int diamond) {
        // A tier is reached when its diamond goal is at most the recharged total, and claimed when
        // reward is at least its id. With recharge 300 and reward 1: id 1 with goal 100 is
        // Checked, id 2 with goal 300 is Check, and id 3 with goal 500 is UnCheck.
        Welfare.CheckState type = Welfare.CheckState.UnCheck;
        if (diamond <= recharge) {
            if (reward >= id) {
                type = Welfare.CheckState.Checked;
            } else {
                type = Welfare.CheckState.Check;
            }
        } else {
            type = Welfare.CheckState.UnCheck;
        }
        return type;
    }

    /// <summary>
    /// 设置单项充值奖励按钮
    /// </summary>
    /// <param name="btn">按钮对象</param>
    /// <param name="id">充值档次</param>
    private void SetGetRewardBtn(GameObject btn, int id) {
        // The lambda captures id, so each row's button requests its own tier, sending m_type 3
        // with m_grade set to that id. In this class the row changes state only when
        // SetRechargeInfo later delivers a new reward value.
        UIEventListener.Get(btn).onClick = (GameObject _go) => {
            Network.Messages.U2GS_RechargeGettingEvent client = new Network.Messages.U2GS_RechargeGettingEvent();
            client.m_type = 3;
            client.m_grade = (uint)id;
            Network.Networker.Instance.SendMessage(client);
        };
    }

    /// <summary>
    /// Opens a system message with two buttons. Confirm starts the same cash recharge request as
    /// the Recharge button; Cancel has no delegate.
    /// </summary>
    private void CannotGetBtn(GameObject go) {
        ButtonInformation buttonInformation1 = new ButtonInformation();
        buttonInformation1.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

        ButtonInformation buttonInformation = new ButtonInformation();
        buttonInformation.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        buttonInformation.buttonDelegate = o => {
            RechargeData.RequstBuy("", TRechargeType.cash, true);
        };
        string txt = Locale.TextManager.GetText_S(Locale.TextDef.recharge_reward_not_enougth_recharge_confirm);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, txt, buttonInformation, buttonInformation1);
    }

    /// <summary>
    /// DestroyImmediate removes the old rows at once rather than at frame end, so new clones added
    /// in the same call never sit beside them under the Grid.
    /// </summary>
    private void ClearObjs() {
        for (int i = 0; i < m_rechargeDayInfo.Count; i++) {
            if (m_rechargeDayInfo[i] != null) {
                DestroyImmediate(m_rechargeDayInfo[i].parentObj);
            }
        }
        m_rechargeDayInfo.Clear();
    }

    // 奖励显示
    private void SetGoods(Transform trs, Database.Reward[] rewards) {
        // Only rewards whose carrer is 0 or equals ItemCheck.GetCareer are shown. SetTipsItem is
        // tried first, with SetEquip as the fallback. i counts only the icons actually placed, so
        // skipped rewards leave no gap: if the first of three rewards is filtered out, the other
        // two sit at x 0 and 90.
        if (rewards == null) return;
        int i = 0;
        GameObject obj = trs.FindChild("List").gameObject;
        for (int j = 0; j < rewards.Length; j++) {
            if (rewards[j] != null) {
                if (rewards[j].carrer == 0 || rewards[j].carrer == ItemCheck.GetCareer) {
                    GameObject tipsObj = ItemSet.SetTipsItem(obj, rewards[j].id, (uint)rewards[j].param, true, true);
                    if (tipsObj == null) {
                        tipsObj = ItemSet.SetEquip(obj, rewards[j].id, true, true, rewards[j].param, true);
                    }
                    if (tipsObj != null) {
                        tipsObj.AddComponent<UIDragScrollView>();
                        tipsObj.transform.localPosition = new Vector3(i * 90, 0, 0);
                        i++;
                        // The effect overlay is added only when the reward asks for it and the
                        // effect asset loaded, and it is drawn at depth 10.
                        if (rewards[j].effect && effectitem != null) {
                            UITexture tex = Common.UnityUtils.RequireComponent<UITexture>(NGUITools.AddChild(tipsObj, effectitem));
                            tex.depth = 10;
                        }
                    }
                }
            }
        }
    }
}
