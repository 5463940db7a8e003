/*
 * Drives a recharge suggestion widget: it fills text and reward grids from recharge configuration
 * tables, shows a remaining-time label, and manages a button that claims every reward tier the
 * player has reached. Awake wires the two buttons, computes claimable tiers through
 * RefreshButtonGetAll, and starts SetupUI, which waits for the active scene and local player
 * before building career-specific reward rows. CanGetSomeReward stores the highest claimable tiers
 * in m_7dayLevel and m_accLevel. OnClickGetAll sends claim messages for exactly those tiers, so a
 * claim click depends on an earlier refresh.
 */
using System.Collections;
using UnityEngine;
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Common;

public class RechargeSuggest : MonoBehaviour
{
    /// <summary>
    /// Number of leading CfgRechargeFirstAD entries shown in the Reward1 grid; SetupUI fills
    /// Reward2 from index 3 onward, which lines up with this count.
    /// </summary>
    private const int KReward1MaxNum = 3;
    private UILabel m_time;
    /// <summary>
    /// Seconds accumulated since the time label was last refreshed; Update resets it once it
    /// reaches one second.
    /// </summary>
    private float m_timer;

    private void Awake()
    {
        Transform recharge = transform.FindChild("Recharge");
        if (recharge)
        {
            UIEventListener.Get(recharge.gameObject).onClick = OnClickRecharge;
        }
        Transform getAll = transform.FindChild("GetAll");
        if (getAll)
        {
            UIEventListener.Get(getAll.gameObject).onClick = OnClickGetAll;
            // Evaluates claimable tiers right away, which also sets m_7dayLevel and m_accLevel for
            // OnClickGetAll.
            RefreshButtonGetAll();
        }
        Transform timeTransform = transform.FindChild("Time");
        m_time = timeTransform == null ? null : timeTransform.GetComponent<UILabel>();
        // The coroutine is started on the activity panel's behaviour, so Unity ties its lifetime
        // to that panel rather than to this component.
        RechargeActivityPanel.panel.StartCoroutine(SetupUI());
    }

    private void Update()
    {
        m_timer += Time.deltaTime;
        // Throttles the label update to about once per second; any time beyond one second is
        // dropped, because the timer is set to zero rather than reduced by one.
        if (m_timer >= 1)
        {
            m_timer = 0;
            if (m_time)
            {
                m_time.text = RechargeActivityPanel.remainSec;
            }
        }
    }

    private IEnumerator SetupUI()
    {
        // Record 3 of the first-recharge table supplies the diamond amount quoted in both reward
        // texts; a missing record yields 0.
        CfgRechargeFirst item = CfgRechargeFirst.Get(3);
        string txtSuggst = TextManager.GetText_S(TextDef.recharge_activity_suggest_notice);

        Transform textTransform = transform.FindChild("Reward1/Text");
        UILabel txtWidget = textTransform == null ? null : textTransform.GetComponent<UILabel>();
        if (txtWidget)
        {
            string strText = TextManager.GetText_S(TextDef.recharge_activity_suggest_need);
            // The amount is wrapped in NGUI colour tags so it renders yellow inside the localized
            // sentence.
            strText = string.Format(strText, "[ffff00]" + (item == null ? 0 : item.diamond) + "[-]");
            txtWidget.text = strText;
        }
        textTransform = transform.FindChild("Reward2/Text");
        txtWidget = textTransform == null ? null : textTransform.GetComponent<UILabel>();
        if (txtWidget)
        {
            CfgRechargeAccumulation acc = CfgRechargeAccumulation.Get(4);
            // Extra diamonds needed beyond the first-recharge amount: an accumulation record of
            // 500 and a first-recharge record of 300 give 200; if either record is missing the
            // result is 0.
            int need = acc == null || item == null ? 0 : (int)(acc.diamond - item.diamond);
            string strText = TextManager.GetText_S(TextDef.recharge_activity_suggest_add_need);
            strText = string.Format(strText, "[ffff00]" + need + "[-]");
            txtWidget.text = strText;
        }

        textTransform = transform.FindChild("Reward2/Text1");
        txtWidget = textTransform == null ? null : textTransform.GetComponent<UILabel>();
        if (txtWidget)
        {
            txtWidget.text = txtSuggst;
        }

        // Career-specific rewards need the local player, so the coroutine polls every second for a
        // scene and then every two seconds for the player before it touches the grids.
        Scene scene = WorldState.activeScene;
        while (scene == null)
        {
            yield return new WaitForSeconds(1f);
            scene = WorldState.activeScene;
        }

        LocalPlayer main = scene.GetLocalPlayer();
        while (main == null)
        {
            yield return new WaitForSeconds(2f);
            main = scene.GetLocalPlayer();
        }

        int carrer = (int)main.GetProp_Career();

        Transform gridTrans = transform.FindChild("Reward1/List/Grid");
        UIGrid grid = gridTrans == null ? null : gridTrans.GetComponent<UIGrid>();
        // The grid's first child is the template that gets cloned when the grid has fewer children
        // than rewards.
        Transform first = gridTrans == null ? null : gridTrans.GetChild(0);
        GameObject prefab = first == null ? null : first.gameObject;
        if (grid)
        {
            CfgRechargeFirstAD[] ids = CfgRechargeFirstAD.GetAll();
            // Fills at most KReward1MaxNum rows, reusing existing children by index.
            for (int i = 0; i < KReward1MaxNum && i < ids.Length; ++i)
            {
                GameObject go = null;
                if (i < gridTrans.childCount)
                {
                    go = gridTrans.GetChild(i).gameObject;
                }
                else
                {
                    go = NGUITools.AddChild(gridTrans.gameObject, prefab);
                }
                Database.CfgRechargeFirstAD.Reward[] rewards = ids[i].reward;
                Database.CfgRechargeFirstAD.Reward reward = null;
                // Picks the first reward whose career matches the player's or is 0, which applies
                // to every career; a row with no match is hidden below.
                for (int k = 0; k < rewards.Length; ++k)
                {
                    if (rewards[k].carrer == carrer || rewards[k].carrer == 0)
                    {
                        reward = rewards[k];
                        break;
                    }
                }
                SetupReward1(go, reward);
                go.SetActive(reward != null);
                // After each row the grid is asked to reposition and the scroll view is reset,
                // then the coroutine waits a frame so the layout settles before the next row.
                UIGrid switcher = gridTrans.GetComponent<UIGrid>();
                UIScrollView scroll = gridTrans.parent.GetComponent<UIScrollView>();
                if (switcher)
                {
                    switcher.repositionNow = true;
                }
                if (scroll)
                {
                    scroll.ResetPosition();
                }
                yield return new WaitForEndOfFrame();
            }
        }

        gridTrans = transform.FindChild("Reward2/List/Grid");
        int idx = 0;
        if (gridTrans)
        {
            CfgRechargeFirstAD[] ids = CfgRechargeFirstAD.GetAll();
            // Reward2 starts at index 3, after the entries Reward1 may use, and shows each
            // remaining entry that has a reward for this career.
            for (int i = 3; i < ids.Length; ++i)
            {
                Database.CfgRechargeFirstAD.Reward[] rewards = ids[i].reward;
                Database.CfgRechargeFirstAD.Reward reward = null;
                for (int k = 0; rewards != null && k < rewards.Length; ++k)
                {
                    if (rewards[k].carrer == carrer || rewards[k].carrer == 0)
                    {
                        reward = rewards[k];
                        break;
                    }
                }
                // Entries without a matching reward are skipped without advancing idx, so the next
                // shown reward takes the same slot.
                if (reward == null || (reward.carrer != 0 && reward.carrer != carrer))
                {
                    continue;
                }

                Cfgitem it = null;
                Cfgequipment eq = null;
                // Reward ids below 30000 are looked up in the item table and all others in the
                // equipment table; SetupReward1 uses the same split.
                bool isItem = reward.id < 30000;
                if (isItem)
                {
                    it = Cfgitem.GetFromDict(reward.id);
                }
                else
                {
                    eq = Cfgequipment.GetFromDict(reward.id);
                }

                GoodGrid goodsGrid = null;
                // Slots that already exist are reused and renamed by reward id; otherwise a new
                // GoodGrid is created and parented to the grid with a zeroed local transform and
                // the grid's layer.
                if (gridTrans.childCount > idx)
                {
                    goodsGrid = gridTrans.GetChild(idx).GetComponent<GoodGrid>();
                    if (isItem)
                    {
                        goodsGrid.Set(it, reward.param);
                    }
                    else
                    {
                        goodsGrid.Set(eq, reward.param);
                    }
                    goodsGrid.name = reward.id.ToString();
                }
                else
                {
                    if (isItem)
                    {
                        goodsGrid = GoodGrid.Create(it, reward.param);
                    }
                    else
                    {
                        goodsGrid = GoodGrid.Create(eq, reward.param);
                    }
                    goodsGrid.name = reward.id.ToString();
                    Transform trans = goodsGrid.transform;
                    trans.parent = gridTrans.transform;
                    trans.localPosition = Vector3.zero;
                    trans.localRotation = Quaternion.identity;
                    trans.localScale = Vector3.one;
                    goodsGrid.gameObject.layer = gridTrans.gameObject.layer;
                }

                // Here the coroutine waits one frame after adding the slot and repositions
                // afterwards, whereas Reward1 repositions before waiting.
                yield return new WaitForEndOfFrame();
                UIGrid switcher = gridTrans.GetComponent<UIGrid>();
                UIScrollView scroll = gridTrans.parent.GetComponent<UIScrollView>();
                if (switcher)
                {
                    switcher.repositionNow = true;
                }
                if (scroll)
                {
                    scroll.ResetPosition();
                }
                idx += 1;
            }
        }
    }

    /// <summary>
    /// Fills one Reward1 row: a Desc label with the reward's name and quality colour, and an Icon
    /// holder with a GoodGrid; it does nothing if the row or the reward is null.
    /// </summary>
    private void SetupReward1(GameObject go, Database.CfgRechargeFirstAD.Reward reward)
    {
        if (go != null && reward != null)
        {
            Cfgitem it = null;
            Cfgequipment eq = null;
            bool isItem = reward.id < 30000;
            if (isItem)
            {
                it = Cfgitem.GetFromDict(reward.id);
            }
            else
            {
                eq = Cfgequipment.GetFromDict(reward.id);
            }

            Transform name = go.transform.FindChild("Desc");
            UILabel desc = name == null ? null : name.GetComponent<UILabel>();
            if (desc)
            {
                desc.text = isItem ? (it == null ? "" : it.name) : (eq == null ? "" : eq.Name);
                // Items are coloured by their table quality and equipment by the reward's param
                // value; a missing item falls back to quality 0 and an empty name.
                desc.color = Goods.GoodsValue.GetColor(isItem ? (it == null ? 0 : it.quality) : reward.param);
            }

            name = go.transform.FindChild("Icon");
            if (name)
            {
                GoodGrid goodsGrid = null;
                // An existing first child of Icon is reused; otherwise a GoodGrid is created and
                // attached with a reset local transform and the holder's layer.
                if (name.childCount > 0)
                {
                    goodsGrid = name.GetChild(0).GetComponent<GoodGrid>();
                    if (isItem)
                    {
                        goodsGrid.Set(it, reward.param);
                    }
                    else
                    {
                        goodsGrid.Set(eq, reward.param);
                    }
                    goodsGrid.name = reward.id.ToString();
                }
                else
                {
                    if (isItem)
                    {
                        goodsGrid = GoodGrid.Create(it, reward.param);
                    }
                    else
                    {
                        goodsGrid = GoodGrid.Create(eq, reward.param);
                    }
                    goodsGrid.name = reward.id.ToString();
                    Transform trans = goodsGrid.transform;
                    trans.parent = name.transform;
                    trans.localPosition = Vector3.zero;
                    trans.localRotation = Quaternion.identity;
                    trans.localScale = Vector3.one;
                    goodsGrid.gameObject.layer = name.gameObject.layer;
                }
                // Rewards flagged with effect get the item-effect path, and all others get an
                // empty path.
                goodsGrid.SetEffect(reward.effect ? "UI/Skin/ItemEffect" : "");
            }
        }
    }

    /// <summary>
    /// Public entry that recomputes claimable tiers, storing them for OnClickGetAll, and enables or
    /// greys the GetAll button to match.
    /// </summary>
    public void RefreshButtonGetAll()
    {
        bool enable = CanGetSomeReward();
        SetButtonGet(enable);
    }

    /// <summary>
    /// Disabling turns off the collider, so the button stops receiving clicks, and the colour
    /// component, then greys both the sprite and the Text label.
    /// </summary>
    private void SetButtonGet(bool enable)
    {
        Transform getAll = transform.FindChild("GetAll");
        if (getAll)
        {
            // Set Button
            var buttonColor = getAll.GetComponent<UIButtonColor>();
            if (buttonColor)
            {
                buttonColor.enabled = enable;
            }
            var collider = getAll.GetComponent<BoxCollider>();
            if (collider)
            {
                collider.enabled = enable;
            }
            var select = getAll.GetComponent<UISprite>();
            if (select)
            {
                select.color = enable ? Color.white : Color.gray;
            }
            var button = getAll.FindChild("Text").GetComponent<UILabel>();
            if (button)
            {
                button.color = enable ? Color.white : Color.gray;
            }
        }
    }

    /// <summary>
    /// Returns whether any accumulation or first-recharge tier is above its claimed level and
    /// within the player's diamond total, and records the highest such tier of each kind in
    /// m_accLevel and m_7dayLevel.
    /// </summary>
    private bool CanGetSomeReward()
    {
        bool can = false;
        uint diamond = 0;
        uint rechargeSevenGotMaxlv = 0;

        // Both levels are reset first so that only tiers qualifying under the current server data
        // stay stored.
        m_7dayLevel = m_accLevel = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25008, out diamond);
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25009, out rechargeSevenGotMaxlv);
        
        // Server value 25009 packs two claimed levels: the low 16 bits for accumulation and the
        // high 16 bits for first-recharge. For example, 0x00030002 gives accumulation 2 and
        // first-recharge 3.
        int accGotMaxlv = (int)rechargeSevenGotMaxlv & 0xFFFF;
        var accs = CfgRechargeAccumulation.GetAll();
        foreach (var acc in accs)
        {
            // Example: with claimed level 2, a diamond total of 600 and tiers 1=100, 2=300, 3=500,
            // 4=1000, only tier 3 is claimable, so m_accLevel becomes 3.
            bool addCan = acc.id > accGotMaxlv && acc.diamond <= diamond;
            can |= addCan;
            if (addCan && m_accLevel < acc.id)
            {
                m_accLevel = acc.id;
            }
        }

        int sevenGotMaxlv = (int)(rechargeSevenGotMaxlv >> 16) & 0xFFFF;
        var records = CfgRechargeFirst.GetAll();
        foreach (var item in records)
        {
            bool sevenCan = item.id > sevenGotMaxlv && item.diamond <= diamond;
            can |= sevenCan;
            if (sevenCan && m_7dayLevel < item.id)
            {
                m_7dayLevel = item.id;
            }
        }

        return can;
    }

    private void OnClickRecharge(GameObject go)
    {
        RechargeData.RequstBuy("", TRechargeType.cash, true);
    }

    private void OnClickGetAll(GameObject go)
    {
        // The button is disabled at once so repeated clicks send no duplicate claims; only a later
        // RefreshButtonGetAll enables it again.
        SetButtonGet(false);
        // Each kind gets one claim message carrying its highest claimable tier: type 1 for the
        // first-recharge level and type 2 for the accumulation level. A level of 0 means there is
        // nothing to claim.
        if (m_7dayLevel > 0) {
            U2GS_RechargeGettingEvent msg7d = new U2GS_RechargeGettingEvent();
            msg7d.m_type = 1;
            msg7d.m_grade = (uint)m_7dayLevel;
            Networker.Instance.SendMessage(msg7d);
        }

        if (m_accLevel > 0) {
            U2GS_RechargeGettingEvent msgACC = new U2GS_RechargeGettingEvent();
            msgACC.m_type = 2;
            msgACC.m_grade = (uint)m_accLevel;
            Networker.Instance.SendMessage(msgACC);
        }

        uint rechargeSevenGotMaxlv = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)25009, out rechargeSevenGotMaxlv);
        // Re-reads the claimed accumulation level so that one VIP reward request goes out per
        // newly reached tier: claimed 2 and m_accLevel 4 sends levels 3 and 4. When m_accLevel is
        // not above the claimed level, nothing is sent.
        int accGotMaxlv = (int)rechargeSevenGotMaxlv & 0xFFFF;
        // 领取VIP奖励
        for (int i = accGotMaxlv + 1; i <= m_accLevel; ++i)
        {
            U2GS_GetVipReward msg = new U2GS_GetVipReward();
            msg.m_vipLevel = (short)i;
            Networker.Instance.SendMessage(msg);
        }
    }

    /// <summary>
    /// Highest claimable tiers, written by CanGetSomeReward and read by OnClickGetAll; 0 means
    /// none.
    /// </summary>
    private int m_accLevel, m_7dayLevel;
}
