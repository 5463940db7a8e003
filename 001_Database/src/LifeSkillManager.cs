/*
 * Client-side manager for life skills that keeps each skill's server-sent info and daily counters,
 * sends use, reward, finish and purchase requests, and tracks the exp, level-up flag and items
 * gained during a session for the result panel. Initialize binds the server message handlers.
 * EnterToLoginInitData has to run before those handlers fire, because they write into the six-slot
 * arrays it allocates. Both arrays are indexed by the skill type cast to int. The m_resetMemory
 * flag decides whether a skill update clears the session results or adds to them, so fishing and
 * mining results build up until FinishLifeSkill or a break message.
 */
using Common;
/// <summary>
/// 生活技能模块相关管理器
/// </summary>
public class LifeSkillManager: Singleton<LifeSkillManager>
{
    /// <summary>
    /// Null until EnterToLoginInitData and again after BackToLoginClearData; a null slot means no
    /// info for that type has arrived yet.
    /// </summary>
    private Network.Messages.LifeSkillInfo[] m_lifeSkills;
    private LifeSkillDailyInfo[] m_dailyInfo;
    /// <summary>
    /// Exp gained since the last reset, summed over update messages and across a level boundary.
    /// </summary>
    private int m_addExp;
    private bool m_isLeveUp;
    /// <summary>
    /// The auto-hunt methods build the same PlayerPrefs key prefix from an identical literal.
    /// </summary>
    public const string AUTO_HUNT = "AutoHunt_";
    /// <summary>
    /// When true, each Recv_UpdateLifeSkill clears the session exp, level-up flag and items before
    /// adding the new change.
    /// </summary>
    private bool m_resetMemory = true;
    /// <summary>
    /// Items picked up in the current session, merged by item ID in AddGetItem; the result panel
    /// opens only when this list is not empty.
    /// </summary>
    private System.Collections.Generic.List<Network.Messages.itemInfo> m_getItem = new System.Collections.Generic.List<Network.Messages.itemInfo>(); 

    public int addExp
    {
        get { return m_addExp; }
    }

    public bool isLevelUp
    {
        get { return m_isLeveUp; }
    }

    public System.Collections.Generic.List<Network.Messages.itemInfo> getItem
    {
        get { return m_getItem; }
    }
    public delegate void GiveRewordCallBack(Network.Messages.GS2U_GiveRewardAck msg);
    public delegate void UpdateSkillInfoCallBack(Network.Messages.GS2U_UpdateLifeSkill msg);
    public delegate void UpdateUseingCountCallBack(LifeSkillType type);
    public GiveRewordCallBack OnGiveReword;
    public UpdateSkillInfoCallBack OnUpdateSkillInfo;
    public UpdateUseingCountCallBack OnUpdateUseingCount;
    /// <summary>
    /// Three per-type daily counters that SetDailyInfo fills from the server's flattened list.
    /// </summary>
    public struct LifeSkillDailyInfo
    {
        public uint useCount;       //当天使用次数
        public uint buyTimes;       //当天购买生活技能次数（不区分类型）
        public uint buyUseCount;    //当天在购买次数上的总次数
    }
    public override void Initialize()
    {
        base.Initialize();
        // The null check stops a repeated Initialize from registering the handlers twice.
        if (m_msgReg == null)
        {
            m_msgReg = new Network.NetMessageReg(new System.Collections.Generic.KeyValuePair<Network.Messages.MessageType, Network.NetMessageHandler>[]
            {
                Network.NetMessageReg.Bind<Network.Messages.GS2U_InitLifeSkillList>(Recv_InitLifeSkill),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_UpdateLifeSkill>(Recv_UpdateLifeSkill),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_GiveRewardAck>(Recv_RewardAck),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_BreakLifeSkill>(Recv_BreakLifeSkill),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_LifeSkillCanUseCount>(Recv_LifeSkillCanUseCount),
            });
        }
    }

    public override void Uninitialize()
    {
        base.Uninitialize();
        if(m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    //=============================================================

    public void EnterToLoginInitData()
    {
        // Six slots, so every LifeSkillType value used as an index must be below 6.
        m_lifeSkills = new Network.Messages.LifeSkillInfo[6];
        m_dailyInfo = new LifeSkillDailyInfo[6];
    }

    public void BackToLoginClearData()
    {
        m_lifeSkills = null;
        m_dailyInfo = null;
    }

    public bool UseLifeSkill(LifeSkillType type, ulong npcCode = 0, long param = 0, int makeCount = 1)
    {
        // Only these three gathering types are limited by a daily count; cooking and making skip
        // straight to the energy check.
        if(type == LifeSkillType.Fishing || type == LifeSkillType.Mining || type == LifeSkillType.Hunting)
        {
            // When bought uses minus used uses is zero or less, show a prompt to buy more and send
            // nothing.
            if (GetCount(type) <= 0)
            {
                ButtonInformation btnConfirm = new ButtonInformation();
                ButtonInformation btnCancel = new ButtonInformation();
                int textID = 0;
                switch (type)
                {
                    case LifeSkillType.Fishing:
                        textID = 26298;
                        break;
                    case LifeSkillType.Hunting:
                        textID = 26300;
                        break;
                    case LifeSkillType.Mining:
                        textID = 26299;
                        break;
                }
                string str = Locale.TextManager.GetText_S(textID);
                btnConfirm.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.fashion_buy);
                // Confirm opens the buy panel for the same type; cancel has no action attached.
                btnConfirm.buttonFunc = () =>
                {
                    LifeSkillBuyPanel.Open(type);
                };

                btnCancel.buttonName = Locale.TextManager.Instance.GetTextCancel();

                //弹出消息框
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, btnConfirm, btnCancel);  

                return false;
            }
        }

        // The energy check uses the cost of the first product configured for the skill's current
        // level.
        Database.Cfglifeskill skillData = Database.Cfglifeskill.GetSkillDataByTypeAndLevel((int)type, GetSkillInfo(type).m_level);
        Database.Cfglifeskill_info infoData = Database.Cfglifeskill_info.Get(skillData.product[0]);
        int curSpirit = (int)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_SpiritValue);
        // Example: spirit 8 and energy_cost 10 opens the spirit purchase panel and returns false.
        if (curSpirit < infoData.energy_cost)
        {
            //在进行生活技能时，体力不足，弹出购买界面
            LifeSkillBuySpiritPanel.Open(false);
            return false;
        }

        // Type, times and the other values are narrowed to the message's field types.
        Network.Messages.U2GS_UseLifeSkill message = new Network.Messages.U2GS_UseLifeSkill();
        message.m_type = (short)type;
        message.m_npcCode = (long)npcCode;
        message.m_param = (long)param;
        message.m_times = (short)makeCount;
        Network.Networker.Instance.SendMessage(message);

        // Session results are reset as soon as the request is sent.
        m_isLeveUp = false;
        m_addExp = 0;
        m_getItem.Clear();
        // Fishing and mining set false so successive updates add up over the session; every other
        // type clears on each update.
        m_resetMemory = type == LifeSkillType.Fishing || type == LifeSkillType.Mining ? false : true;

        return true;
    }

    public void GiveReward(LifeSkillType type, ulong npcCode = 0, long param = 0)
    {
        Network.Messages.U2GS_GiveReward message = new Network.Messages.U2GS_GiveReward();
        message.m_type = (short)type;
        message.m_npcCode = (long)npcCode;
        message.m_param = (long)param;
        Network.Networker.Instance.SendMessage(message);
    }

    public void FinishLifeSkill(LifeSkillType type)
    {
        Network.Messages.U2GS_FinishLifeSkill message = new Network.Messages.U2GS_FinishLifeSkill();
        message.m_type = (short)type;
        Network.Networker.Instance.SendMessage(message);

        //打开生活技能结果面板
        if (type == LifeSkillType.Fishing || type == LifeSkillType.Mining)
        {
            if (m_getItem.Count > 0)
                LifeSkillResultPanel.Open(type);
        }

        m_isLeveUp = false;
        m_addExp = 0;
        m_getItem.Clear();
        // Back to true so later updates outside a session start from zero.
        m_resetMemory = true;
    }

    //生活技能购买次数
    public void BuyCount(LifeSkillType type, int count)
    {
        Network.Messages.U2GS_LifeSkillBuyCount message = new Network.Messages.U2GS_LifeSkillBuyCount();
        message.m_type = (short)type;
        message.m_count = (short)count;
        Network.Networker.Instance.SendMessage(message);
    }

    //体力购买
    public void BuySpirit()
    {
        Network.Messages.U2GS_BuySpirit message = new Network.Messages.U2GS_BuySpirit();
        Network.Networker.Instance.SendMessage(message);
    }

    //=============================================================

    protected Network.NetMessageReg m_msgReg;

    private void Recv_InitLifeSkill(Network.Messages.GS2U_InitLifeSkillList msg)
    {
        if (msg == null) return;
        for (int i = 0; i < msg.m_infos.Count; ++i)
        {
            // Each entry goes into the slot of its own type, not the position it has in the list.
            m_lifeSkills[(int)msg.m_infos[i].m_type] = msg.m_infos[i];
        }
    }

    private void Recv_UpdateLifeSkill(Network.Messages.GS2U_UpdateLifeSkill msg)
    {
        if (msg == null)
            return;

        if (m_resetMemory)
        {
            m_isLeveUp = false;
            m_addExp = 0;
            m_getItem.Clear();
        }

        int type = msg.m_info.m_type;

        int lv;
        // For a skill seen for the first time, both the old level and the old exp count as 0.
        bool firstGotThisSkill = (m_lifeSkills[type] == null);

        lv = (firstGotThisSkill) ? 0 : (int)m_lifeSkills[type].m_level;

        //升级
        bool levelChanged = (lv != msg.m_info.m_level);
        // The |= keeps the flag set once any update in the session changed the level.
        m_isLeveUp |= levelChanged;

        //加上经验
        if (levelChanged && !firstGotThisSkill)
        {
            Database.Cfglifeskill skillData = Database.Cfglifeskill.GetSkillDataByTypeAndLevel(type, lv);
            // Across a level change the gain is what was left of the old level plus the new exp;
            // for example, old level 3 at exp 80 with skill_exp 100 and new exp 30 adds 100 - 80 +
            // 30 = 50. Only one level step is counted.
            m_addExp += skillData.skill_exp - (int)m_lifeSkills[type].m_exp  + msg.m_info.m_exp;
        }
        else
        {
            // Same level: old exp 40 and new exp 65 add 25; a skill seen for the first time adds
            // its whole exp.
            m_addExp += (int)msg.m_info.m_exp - (firstGotThisSkill ? 0 : (int)m_lifeSkills[type].m_exp);
        }

        // Stored only after the diff, because the lines above read the old entry.
        m_lifeSkills[type] = msg.m_info;

        //抛出事件给需要同步显示的模块
        if (OnUpdateSkillInfo != null)
            OnUpdateSkillInfo(msg);
    }

    private void Recv_RewardAck(Network.Messages.GS2U_GiveRewardAck msg)
    {
        if (msg == null) return;

        //保存捡到的物品
        AddGetItem(msg.m_infos);

        //抛出事件给需要同步显示的模块
        if (OnGiveReword != null)
            OnGiveReword(msg);
    }

    /// <summary>
    /// Merges by item ID into m_getItem by adding to the stored entry's count; for example, stored
    /// {5:2} plus incoming {5:3},{7:1} gives {5:5},{7:1}. A repeated ID within one incoming list
    /// merges into the entry added earlier.
    /// </summary>
    public void AddGetItem(System.Collections.Generic.List<Network.Messages.itemInfo> items)
    {
        if (items == null) return;
        bool isSameItem = false;
        for (int i = 0; i < items.Count; ++i)
        {
            isSameItem = false;
            for (int j = 0; j < m_getItem.Count; ++j)
            {
                if (m_getItem[j].m_itemID == items[i].m_itemID)
                {
                    m_getItem[j].m_itemNum += items[i].m_itemNum;
                    isSameItem = true;
                    break;
                }
            }

            if(isSameItem == false)
            {
                m_getItem.Add(items[i]);
            }   
        }
    }

    public void SetDailyInfo(Network.Messages.lifeSkillCanUseCount info)
    {
        // Each skill type takes three consecutive codes starting at 1. For example, m_type 5 gives
        // type (5-1)/3+1 = 2 and remainder 1, so it sets buyTimes for type 2, while m_type 1 sets
        // useCount for type 1.
        int type = (info.m_type - 1) / 3 +1;
        int remainder = (info.m_type - 1) % 3;
        if ( remainder == 0)
        {
            m_dailyInfo[type].useCount = info.m_count;
        }
        else if (remainder == 1)
        {
            m_dailyInfo[type].buyTimes = info.m_count;
        }
        else if (remainder == 2)
        {
            m_dailyInfo[type].buyUseCount = info.m_count;
        }

        //抛出事件给需要同步显示的模块
        if (OnUpdateUseingCount != null)
            OnUpdateUseingCount((LifeSkillType)type);
    }

    //中断生活技能
    public void Recv_BreakLifeSkill(Network.Messages.GS2U_BreakLifeSkill info)
    {
        // The break only takes effect while the local player's state machine is in the
        // UseLifeSkill state; otherwise nothing happens.
        PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
        if (player == null) return;

        if (player.fsm == null)
            return;

        PelnoTra.UseLifeSkill state = player.fsm.GetCurrentState() as PelnoTra.UseLifeSkill;
        if (state == null)
            return;

        state.SetOutState();

        //打开生活技能结果面板
        if (info.m_type == (int)LifeSkillType.Fishing || info.m_type == (int)LifeSkillType.Mining)
        {
            if (m_getItem.Count > 0)
                LifeSkillResultPanel.Open((LifeSkillType)info.m_type);
        }

        // Only the items are cleared here; the exp and level-up flag stay as they are.
        m_getItem.Clear();
    }

    public void Recv_LifeSkillCanUseCount(Network.Messages.GS2U_LifeSkillCanUseCount msg)
    {
        for (int i = 0; i < msg.m_listNew.Count; ++i)
        {
            // Each entry updates one counter and raises OnUpdateUseingCount on its own.
            SetDailyInfo(msg.m_listNew[i]);
        }
    }

    //==============================================================

    public string GetSkillTypeString(LifeSkillType type)
    {
        switch(type)
        {
            case LifeSkillType.Fishing:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_fish_cite);
            case LifeSkillType.Hunting:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_hunt_cite);
            case LifeSkillType.Mining:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_mine_cite);
            case LifeSkillType.Cooking:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_cook_cite);
            case LifeSkillType.Making:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_decorate_cite);
            default:
                return "";
        }
    }

    public string GetBuyPanelTitle(LifeSkillType type)
    {
        switch (type)
        {
            case LifeSkillType.Fishing:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_buybait);
            case LifeSkillType.Hunting:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_buybow);
            case LifeSkillType.Mining:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_buyhoe);
            default:
                return "";
        }
    }

    public string GetSubName(LifeSkillType type)
    {
        switch (type)
        {
            case LifeSkillType.Fishing:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_fish);
            case LifeSkillType.Hunting:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_hunt);
            case LifeSkillType.Cooking:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_cook);
            case LifeSkillType.Mining:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_mine);
            case LifeSkillType.Making:
                return Locale.TextManager.GetText_S(Locale.TextDef.lifeskill_decorate);
            default:
                return "{}";
        }
    }

    public Network.Messages.LifeSkillInfo GetSkillInfo(LifeSkillType type)
    {
        // Returns null before login init or when no info has arrived for the type.
        if (m_lifeSkills == null) return null;
        return m_lifeSkills[(int)type];
    }

    public LifeSkillDailyInfo GetDailyInfo(LifeSkillType type)
    {
        // Returns a zeroed struct before init; the check relies on both arrays being set and
        // cleared together.
        if(m_lifeSkills == null) return new LifeSkillDailyInfo();
        return m_dailyInfo[(int)type];
    }

    //根据等级配置的CD
    public int GetSkillCD(LifeSkillType type)
    {
        // Expects info for this type to exist; when there is no config row for the level, the
        // cooldown falls back to 10.
        Database.Cfglifeskill skillData = Database.Cfglifeskill.GetSkillDataByTypeAndLevel((int)type, m_lifeSkills[(int)type].m_level);
        if(skillData != null)
        {
            return skillData.cd;
        }
        else
        {
            return 10;
        }
    }

    public int GetSkillLevel(LifeSkillType type)
    {
        // Returns 0 before init, for an out-of-range type, and for a skill with no info.
        if (m_lifeSkills == null || (int)type >= m_lifeSkills.Length) return 0;
        if (m_lifeSkills[(int)type] != null)
        {
            return m_lifeSkills[(int)type].m_level;
        }
        else
        {
            return 0;
        }
    }

    //根据等级获取购买信息
    public int[][] GetBuyArray(LifeSkillType type)
    {
        int lv = GetSkillLevel(type);
        return Database.Cfglifeskill.GetBuyInfo((int)type, lv);
    }

    public int GetLimitBuyTimes(LifeSkillType type)
    {
        int lv = GetSkillLevel(type);
        // The limit is looked up by type only.
        return Database.Cfglifeskill.GetLimitTimes((int)type);
    }

    public int GetLastBuyTimes(LifeSkillType type)
    {
        int lv = GetSkillLevel(type);
        // Purchases left today, for example limit 5 with 2 bought gives 3.
        return Database.Cfglifeskill.GetLimitTimes((int)type) - (int)GetDailyInfo(type).buyTimes;
    }

    public int GetCount(LifeSkillType type)
    {
        // The uint difference is cast to int, so in the default unchecked context a shortfall
        // shows as negative, for example 3 - 5 gives -2, which the <= 0 check in UseLifeSkill
        // catches.
        return (int)(m_dailyInfo[(int)type].buyUseCount - m_dailyInfo[(int)type].useCount);
    }

    public bool CheckCanMining(int npcID)
    {
        // Checks every level from 1 to the current mining level and returns true if npcID is in
        // any product's target list; it stops with false at the first level that has no config
        // row.
        int lv = m_lifeSkills[(int)LifeSkillType.Mining].m_level;
        for(int i = 1; i <= lv; ++i)
        {
            Database.Cfglifeskill skillData = Database.Cfglifeskill.GetSkillDataByTypeAndLevel((int)LifeSkillType.Mining, i);
            if(skillData == null) return false;
            for(int j = 0; j < skillData.product.Length; ++j)
            {
                Database.Cfglifeskill_info infoData = Database.Cfglifeskill_info.Get(skillData.product[j]);
                if (infoData == null) continue;
                if (infoData.target == null) continue;

                for(int k = 0; k < infoData.target.Length; ++k)
                {
                    if (infoData.target[k] == npcID) return true;
                }
            }
        }

        return false;
    }

    public int GetDailyExp()
    {
        // A fixed value that does not depend on any state.
        return 2000;
    }

    public bool IsAutoHuntOpen()
    {
        PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
        // The key is per player code; the default of 1 means auto hunt counts as on when it was
        // never set.
        return UnityEngine.PlayerPrefs.GetInt("AutoHunt_" + player.code, 1) == 1;
    }

    public void SetAutoHuntState(bool isOpen)
    {
        PelnoTra.LocalPlayer player = PelnoTra.LPersistentData.localPlayer;
        UnityEngine.PlayerPrefs.SetInt("AutoHunt_" + player.code, isOpen ? 1 : 0);
    }

    public bool CheckRedPointShow()
    {
        // The red point shows when cooking or making can produce at least one recipe.
        if (CheckCanOutput(LifeSkillType.Cooking) || CheckCanOutput(LifeSkillType.Making))
            return true;

        return false;
    }

    /// <summary>
    /// A recipe of this type counts as producible when the level meets its requirement and every
    /// stuff entry has enough items in the bag. Entries skipped by continue (null, empty, unknown
    /// item or missing count) are not counted, so the recipe fails the final check. The break stops
    /// at the first shortage. Example: two entries, both satisfied, give nCount 2, which equals
    /// Length, so the result is true.
    /// </summary>
    public bool CheckCanOutput(LifeSkillType type)
    {
        int lv = GetSkillLevel(type);

        Database.Cfglifeskill_info[] skillInfos = Database.Cfglifeskill_info.GetAll();
        if(skillInfos == null)
        {
            return false;
        }
        for (int i = 0; i < skillInfos.Length; ++i)
        {
            if(skillInfos[i].type == (int)type)
            {
                if(lv >= skillInfos[i].level)
                {
                    int[] needInfo;
                    int nCount = 0;
                    for (int j = 0; j < skillInfos[i].stuff.Length; ++j)
                    {
                        needInfo = skillInfos[i].stuff[j];
                        if (needInfo == null) continue;
                        if (needInfo.Length == 0) continue;

                        Database.Cfgitem itemData = Database.Cfgitem.GetFromDict(needInfo[0]);
                        if (itemData == null) continue;
                        if (needInfo.Length < 2) continue;

                        if (Goods.BackpackInfoManager.Instance.GetItemCountInBag(itemData.id) < needInfo[1])
                        {
                            break;
                        }
                        nCount ++;
                    }

                    if (nCount == skillInfos[i].stuff.Length)
                        return true;
                }
            }
        }

        return false;
    }
}
