/*
 * Keeps the client's marriage state and exchanges marriage messages with the game server.
 * Initialize binds one handler per server message type and loads the ring item ids; the handlers
 * replace the cached base info, skill list, ring info or friend list, then report changes through
 * the delegate fields, red-point marks or the propose panels. The Request methods only send
 * messages, and their results come back through those handlers. The query methods combine the
 * cached state with the spouse-skill and wedding-ring config tables to find skill tiers, ring
 * totals and whether ring or skill red points should show.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using Network.Messages;
using PelnoTra;
using UI;
using Common;

/// <summary>
/// Used as a singleton: other code, including this class, reaches it through
/// Singleton&lt;NewMarriageManager&gt;.Instance.
/// </summary>
public class NewMarriageManager:Singleton<NewMarriageManager>
{
    /// <summary>
    /// 援求婚戒类型
    /// </summary>
    public enum RingType
    {
        None=0,
        /// <summary>
        /// GetTypeByItemID does not follow declaration order: m_rings[0] maps to Silver, [1] to
        /// Gold, [2] to Diomand, [3] to Color and [4] to Bright.
        /// </summary>
        Diomand,//钻石
        Gold,//黄金
        Silver,//白银
        Color,//彩钻
        Bright,//璀璨
    }

    /// <summary>
    /// Replaced as a whole by every base info sync; a nonzero m_id is what marks the player as
    /// married.
    /// </summary>
    public GS2U_MarriageBaseInfo_Sync marrigaeInfo;

    //副roleid　姓名和头像
    public GS2U_Friend2FormalForMarriage_Sync friendsInfo;

    //婚姻技能
    public List<SkillInfoForMarraige> skillInfo;

    //按组分类的技能
    public Dictionary<int, List<Cfgspouseskill>> groupSkills;

    //婚戒信息
    public GS2U_MarriageRingUp_Sync ringInfo;

    /// <summary>
    /// Holds the handler bindings made in RegistMsg; disposing it in UnRegistMsg removes them.
    /// </summary>
    private Network.NetMessageReg m_msgReg;

    /// <summary>
    /// Stops Initialize from binding the handlers twice and Uninitialize from releasing bindings
    /// that were never made.
    /// </summary>
    private bool m_isInit = false;

    //更新亲密度回调
    public delegate void UpdateCloseness(uint closeness);

    /// <summary>
    /// Called with the new closeness after every non-null base info sync, including the first one.
    /// </summary>
    public UpdateCloseness onUpdateCloseness;

    //更新技能回调(是否升级技能,升级的技能)
    public delegate void UpdateCurrentSkill(bool isUpgradeSkill,SkillInfoForMarraige skill);

    /// <summary>
    /// The first argument is true only when the acknowledged skill's new and old levels differ.
    /// </summary>
    public UpdateCurrentSkill onUpdateCurrentSkill;

    //更新婚戒回调
    public delegate void UpdateRing(GS2U_MarriageRingUp_Sync ring);

    /// <summary>
    /// Called on every ring sync with the message as received, even when it is null.
    /// </summary>
    public UpdateRing onUpateRing;

    public override void Initialize()
    {
        if (!m_isInit)
        {
            RegistMsg();
            m_isInit = true;
            // perPagePlayers is read once from the first value of the config array and is not
            // reset by Uninitialize or ClearData.
            if(perPagePlayers==0)
            {
                perPagePlayers = Cfgglobalsetup.GetIntArray("friend2_formal_page_count")[0];
            }
        }
    }

    public override void Uninitialize()
    {
        if (m_isInit)
        {
            UnRegistMsg();
            m_isInit = false;
        }
    }

    private void RegistMsg()
    {
        m_msgReg = new Network.NetMessageReg(
            Network.NetMessageReg.Bind<GS2U_MarriageBaseInfo_Sync>(OnNetMessage),
            Network.NetMessageReg.Bind<GS2U_MarriagePropose_Ask>(OnNetMessage),
            Network.NetMessageReg.Bind<GS2U_MarriagePropose_Ack>(OnNetMessage),
            Network.NetMessageReg.Bind<GS2U_MarriageBreak_Ack>(OnNetMessage),
            Network.NetMessageReg.Bind<GS2U_MarriageSkillUp_Ack>(OnNetMessage),
            Network.NetMessageReg.Bind<GS2U_MarriageSkill_Sync>(OnNetMessage),
            Network.NetMessageReg.Bind<GS2U_MarriageRingUp_Sync>(OnNetMessage),
            Network.NetMessageReg.Bind<GS2U_Friend2FormalForMarriage_Sync>(OnNetMessage),
            Network.NetMessageReg.Bind<GS2U_MarriageProposeRefresh_Ack>(OnNetMessage)
            );

        // m_rings is filled only here, so after ClearData GetTypeByItemID returns None until
        // Uninitialize and Initialize run again.
        m_rings = Cfgglobalsetup.GetIntArray("marriage_RingItemList");
    }

    private void UnRegistMsg()
    {
        if (null != m_msgReg)
        {
            m_msgReg.Dispose();
        }
        // Cleared so that a later UnRegistMsg does not dispose the same bindings again.
        m_msgReg = null;
    }

    /// <summary>
    /// Resets the cached state and the friend-list paging. ringInfo, groupSkills, perPagePlayers,
    /// the callbacks and the message bindings are left as they are.
    /// </summary>
    public void ClearData()
    {
        marrigaeInfo = null;
        m_isMarrigae = false;
        m_rings = null;
        friendsInfo = null;
        skillInfo = null;
        updateType = FriendUpdateType.None;
        friendTopPage = 0;
        friendBottomPage = 0;
        friendTopPosY = 0;
        friendBottomPosY = 0;
    }

    private void OnNetMessage(GS2U_MarriageBaseInfo_Sync msg)
    {
        // A gain prompt is shown only when state was cached before, so the first sync after login
        // or ClearData never shows one.
        if (marrigaeInfo != null && msg != null)
        {
            // The intimacy item config is looked up once and reused for every later prompt.
            if (intimacyItem == null)
            {
                intimacyItem = Cfgitem.Get(IntimacyID);
            }
            // The unsigned difference is used only when closeness rose. For example, going from
            // 100 to 120 gives a prompt of 20 intimacy.
            uint diff = msg.m_closeness - marrigaeInfo.m_closeness;
            if (msg.m_closeness > marrigaeInfo.m_closeness)
            {
                SimpleChatPanel.GoodsPrompt(ResourceType.Item, intimacyItem.iconPath.ToString(), intimacyItem.name, intimacyItem.quality, (int)diff, 0);
                // Closeness decides both the ring and the skill red-point checks, so both are
                // marked for rechecking.
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.MarriageRingUpgrade,RedPointType.MarriageSkillUpgrade);
            }
        }
        marrigaeInfo = msg;
        // A null message or an id of zero sets the state to unmarried.
        m_isMarrigae = (marrigaeInfo != null && marrigaeInfo.m_id != 0uL);
        if (msg != null && onUpdateCloseness!=null)
        {
            onUpdateCloseness(msg.m_closeness);
        }
    }
    /// <summary>
    /// 请求结婚
    /// </summary>
    /// <param name="id"></param>
    /// <param name="itemID"></param>
    /// <param name="manifesto"></param>
    public void RequestMarriage(ulong id, uint itemID, string manifesto)
    {
        // Sends a proposal to the player with this id using the chosen ring item and text. The
        // outcome arrives as GS2U_MarriagePropose_Ack.
        U2GS_MarriagePropose_Request msg = new U2GS_MarriagePropose_Request();
        msg.m_id = id;
        msg.m_item = itemID;
        msg.m_manifesto = manifesto;
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// 求婚
    /// </summary>
    /// <param name="msg"></param>
    void OnNetMessage(GS2U_MarriagePropose_Ask msg)
    {
        if (msg == null) return;
        // An open tip panel is reused, so a new proposal replaces the one shown instead of opening
        // a second panel.
        ProposeTipPanel panel = UIManager.Instance.FindUISceneByType<ProposeTipPanel>(false);
        if (null == panel)
        {
            panel = ProposeTipPanel.Open();
        }
        panel.InitTip(msg);
    }
    /// <summary>
    /// 回复求婚
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isAgree"></param>
    public void ReplyMarriage(ulong id,bool isAgree)
    {
        U2GS_MarriagePropose_Reply msg = new U2GS_MarriagePropose_Reply();
        msg.m_id = id;
        msg.m_isAgreed = isAgree;
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// 求婚结果
    /// </summary>
    /// <param name="msg"></param>
    void OnNetMessage(GS2U_MarriagePropose_Ack msg)
    {
        if (msg == null) return;
        // On success both the reply tip and the proposal panel are closed if they are open. A
        // failed result changes nothing here.
        if (msg.m_isS)
        {
            if(null!=UIManager.Instance.FindUISceneByType<ProposeTipPanel>(false))
            {
                ProposeTipPanel.Close();
            }//求婚成功 关闭应答面板

            if (null != UIManager.Instance.FindUISceneByType<ProposePanel>(false))
            {
                ProposePanel.Close();
            }//关闭求婚界面
        }
    }
    /// <summary>
    /// 请求离婚
    /// </summary>
    /// <param name="isTeam"></param>
    public void RequestBreakMarrigae(bool isTeam)
    {
        U2GS_MarriageBreak_Request msg = new U2GS_MarriageBreak_Request();
        msg.m_isTeam = isTeam;
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// 离婚
    /// </summary>
    /// <param name="msg"></param>
    void OnNetMessage(GS2U_MarriageBreak_Ack msg)
    {
        if (msg != null)
        {
            // The localized divorce text is formatted with the name from the message and shown as
            // a system prompt.
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
                string.Format(Locale.TextManager.GetText_S(Locale.TextDef.marriage_remove), msg.m_name));
        }
    }
    /// <summary>
    /// 提升技能
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cost"></param>
    public void RequestSkillUp(uint cost,uint id)
    {
        // cost comes before id in the parameter list, which is the reverse of the order of the
        // fields being set.
        U2GS_MarriageSkillUp_Request msg = new U2GS_MarriageSkillUp_Request();
        msg.m_id = id;
        msg.m_cost = cost;
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// 技能升级应答
    /// </summary>
    /// <param name="msg"></param>
    void OnNetMessage(GS2U_MarriageSkillUp_Ack msg)
    {
        if (msg == null) return;
        // Nothing is updated if no skill list has been synced yet or the message has no skill.
        if (msg.m_skill == null || skillInfo == null) return;
        // Only the first entry with a matching id is replaced. If there is no match the list is
        // unchanged, but the callback and red-point mark still fire.
        for(int i=0;i<skillInfo.Count;i++)
        {
            if(skillInfo[i].m_id == msg.m_skill.m_id)
            {
                skillInfo[i] = msg.m_skill;
                break;
            }
        }
        if(onUpdateCurrentSkill!=null)
        {
            onUpdateCurrentSkill(msg.m_lvNew != msg.m_lvOld, msg.m_skill);
        }
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.MarriageSkillUpgrade);
    }
    /// <summary>
    /// 技能变化通知
    /// </summary>
    /// <param name="msg"></param>
    void OnNetMessage(GS2U_MarriageSkill_Sync msg)
    {
        if (msg != null)
        {
            // The whole list is replaced, and a null message leaves the old list in place.
            skillInfo = msg.m_listSkill;
        }
    }
    /// <summary>
    /// 请求升级婚戒
    /// </summary>
    /// <param name="cost"></param>
    public void RequestRingUp(uint cost)
    {
        U2GS_MarriageRingUp_Request msg = new U2GS_MarriageRingUp_Request();
        msg.m_cost = cost;
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// 婚戒变化通知
    /// </summary>
    /// <param name="msg"></param>
    void OnNetMessage(GS2U_MarriageRingUp_Sync msg)
    {
        // A null message clears ringInfo, and GetRingTotalLevel then falls back to 1.
        ringInfo = msg;
        if (onUpateRing != null)
        {
            onUpateRing(msg);
        }
    }

    /// <summary>
    /// 求婚的小伙伴列表
    /// </summary>
    /// <param name="msg"></param>
    void OnNetMessage(GS2U_Friend2FormalForMarriage_Sync msg)
    {
        // Every friend sync opens the proposal panel if it is not already open.
        friendsInfo = msg;
        ProposePanel panel = UIManager.Instance.FindUISceneByType<ProposePanel>(false);
        if (panel == null) panel = ProposePanel.Open();

        // With updateType None the sync counts as a fresh load: both page markers are set to the
        // received page and the panel builds the list from scratch. Otherwise the panel updates
        // the list it already has.
        if(updateType == FriendUpdateType.None)
        {
            friendTopPage = msg.m_page;
            friendBottomPage = msg.m_page;
            panel.InitFriends();
            return;
        }
        panel.UpdateFriendList();
    }

    void OnNetMessage(GS2U_MarriageProposeRefresh_Ack msg)
    {
        // Only refreshes the ring item when the proposal panel is open, and the message content is
        // not read.
        ProposePanel panel = UIManager.Instance.FindUISceneByType<ProposePanel>(false);
        if(null!=panel)
        {
            panel.UpdateRingItem();
        }
    }
    /// <summary>
    /// 求婚请求小伙伴信息
    /// </summary>
    /// <param name="page"></param>
    public void RequestFriendsInMarriage(byte page)
    {
        // The reply comes through the GS2U_Friend2FormalForMarriage_Sync handler, which opens the
        // proposal panel.
        U2GS_Friend2FormalForMarriage_Request msg = new U2GS_Friend2FormalForMarriage_Request();
        msg.m_page = page;
        Network.Networker.Instance.SendMessage(msg);
    }
    
    /// <summary>
    /// 请求获取婚姻任务
    /// </summary>
    public void RequestGetMarriageTask()
    {
        U2GS_MarriageAcceptTask_Request msg = new U2GS_MarriageAcceptTask_Request();
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// 提交婚姻任务
    /// </summary>
    public void RequestHandInMarriageTask()
    {
        U2GS_MarriageSubmitTask_Request msg = new U2GS_MarriageSubmitTask_Request();
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// 组里配置表数据按经验大小排序
    /// 算出当前经验所在的技能
    /// </summary>
    /// <param name="groupID"></param>
    /// <param name="exp"></param>
    /// <param name="currentExp">当前所在技能的经验</param>
    /// <returns></returns>
    public Cfgspouseskill GetSkillByGroupIDAndExp(int groupID,int exp,ref float currentExp)
    {
        // Built once from the whole config table. Entries are grouped by group id in table order,
        // and the cache is never rebuilt.
        if(groupSkills == null)
        {
            groupSkills = new Dictionary<int, List<Cfgspouseskill>>();
            Cfgspouseskill[] allSkills = Cfgspouseskill.GetAll();
            List<Cfgspouseskill> list = null;
            for (int i = 0; i < allSkills.Length; i++)
            {
                if (!groupSkills.ContainsKey(allSkills[i].group))
                {
                    list = new List<Cfgspouseskill>();
                    list.Add(allSkills[i]);
                    groupSkills.Add(allSkills[i].group, list);
                }else
                {
                    groupSkills[allSkills[i].group].Add(allSkills[i]);
                }
            }
        }

        if(groupSkills.ContainsKey(groupID))
        {
            List<Cfgspouseskill> list = groupSkills[groupID];
            // Zero exp returns the group's first entry and leaves currentExp as it is.
            if (exp == 0)
            {
                return list[0];
            }
            // Each entry's exp is taken away from what is left in turn. With entry exps 10, 20, 30
            // and exp 25, the remainder is 15, then -5, so list[0] is returned with currentExp 15.
            // With exp 30 the remainder reaches 0 at the second entry, so list[1] is returned with
            // currentExp 0.
            int esplisCurrentExp = exp;
            for (int i = 0; i < list.Count; i++)
            {
                esplisCurrentExp = esplisCurrentExp - list[i].exp;
                if (esplisCurrentExp == 0)
                {
                    currentExp = 0;
                    return list[i];
                }
                if (esplisCurrentExp < 0)
                {
                    if (i > 0)
                    {
                        currentExp = esplisCurrentExp + list[i].exp;
                        return list[i - 1];
                    }
                }
            }
        }

        // Also reached for an unknown group, or when exp is greater than the sum of every entry in
        // the group.
        return null;
    }
    /// <summary>
    /// 组里配置表数据按经验大小排序
    /// 根据等级找技能配置
    /// </summary>
    /// <param name="groupID"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public Cfgspouseskill GetSkillByGroupIDAndLevel(int groupID,int level)
    {
        // Scans the whole table on each call and returns the first entry matching both group and
        // level.
        Cfgspouseskill[] allSkills = Cfgspouseskill.GetAll();
        for (int i = 0; i < allSkills.Length; i++)
        {
            if (allSkills[i].group == groupID && allSkills[i].skilllevel == level)
            {
                return allSkills[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 获取技能最大等级
    /// </summary>
    /// <param name="groupID"></param>
    /// <returns></returns>
    public int GetSkillMaxLevel(int groupID)
    {
        // The group must have at least one entry, since the last collected entry is read without a
        // check. Its level counts as the maximum only if the table lists the group in ascending
        // level order.
        Cfgspouseskill[] allSkills = Cfgspouseskill.GetAll();
        List<Cfgspouseskill> list = new List<Cfgspouseskill>();
        for (int i = 0; i < allSkills.Length; i++)
        {
            if (allSkills[i].group == groupID)
            {
                list.Add(allSkills[i]);
            }
        }
        Cfgspouseskill skill = list[list.Count - 1];
        return skill.skilllevel;
    }
    /// <summary>
    /// 获取婚戒阶级
    /// </summary>
    /// <returns></returns>
    public int GetRingTotalLevel()
    {
        if (ringInfo != null)
        {
            // Stages are counted as ten levels each. For example, stage 3 level 4 gives 2*10+4 =
            // 24. SkillUpgrade uses this total as the cap on skill level.
            return ((int)ringInfo.m_topNew - 1) * 10 + (int)ringInfo.m_lvNew;
        }
        return 1;
    }
    /// <summary>
    /// 获取戒指某idlv配置表信息
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public Cfgweddingring GetRingCfg(uint stage, uint level)
    {
        // The loop does not stop early, so if several entries match, the last one wins. If none
        // match it returns null.
        Cfgweddingring cfg = null;
        Cfgweddingring[] cfgRings = Cfgweddingring.GetAll();
        for (int i = 0; i < cfgRings.Length; i++)
        {
            if (cfgRings[i].stage == stage && cfgRings[i].level == level)
            {
                cfg = cfgRings[i];
            }
        }
        return cfg;
    }
    /// <summary>
    /// 是否是升阶
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="level"></param>
    /// <param name="exp"></param>
    /// <returns></returns>
    public bool IsRingUpStage(uint stage, uint level, uint exp)
    {
        // True only when level is the last entry of its stage in table order and exp covers the
        // cumulative exp of that stage up to level. The stage must have at least one config entry.
        uint currentTotalExp = GetCurrentTotalExp((int)stage, (int)level);
        Cfgweddingring[] cfgRings = Cfgweddingring.GetAll();
        List<Cfgweddingring> cfgRingsOfCurrentStage = new List<Cfgweddingring>();
        for (int i = 0; i < cfgRings.Length; i++)
        {
            if (cfgRings[i].stage == stage)
            {
                cfgRingsOfCurrentStage.Add(cfgRings[i]);
            }
        }
        if (cfgRingsOfCurrentStage[cfgRingsOfCurrentStage.Count - 1].stage == stage && cfgRingsOfCurrentStage[cfgRingsOfCurrentStage.Count - 1].level == level && exp >= currentTotalExp)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 阶级满级
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="level"></param>
    /// <param name="exp"></param>
    /// <returns></returns>
    public bool IsRingUpStageTopLimit(uint stage, uint level, uint exp)
    {
        uint currentTotalExp = GetCurrentTotalExp((int)stage, (int)level);
        Cfgweddingring[] cfgRings = Cfgweddingring.GetAll();
        List<Cfgweddingring> cfgRingsOfCurrentStage = new List<Cfgweddingring>();
        // Stays true only if no config entry exists for the next stage, which means this stage is
        // the highest.
        bool isStageLimit = true;
        for (int i = 0; i < cfgRings.Length; i++)
        {
            if (cfgRings[i].stage == stage)
            {
                cfgRingsOfCurrentStage.Add(cfgRings[i]);
            }
            if(cfgRings[i].stage == stage+1)
            {
                isStageLimit = false;
            }
        }
        if (cfgRingsOfCurrentStage[cfgRingsOfCurrentStage.Count - 1].stage == stage && cfgRingsOfCurrentStage[cfgRingsOfCurrentStage.Count - 1].level == level && exp >= currentTotalExp)
        {
            // Gives the same level and exp test as IsRingUpStage, but returns true only when no
            // higher stage exists.
            return isStageLimit;
        }
        return false;
    }
    /// <summary>
    /// 戒指阶级对应的总经验
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public uint GetCurrentTotalExp(int stage, int level)
    {
        // Adds the exp of every entry in the stage at or below level. For example, levels 1 to 3
        // with exp 100, 200 and 300 at level 2 give 300.
        uint exp = 0;
        Cfgweddingring[] cfgRings = Cfgweddingring.GetAll();
        for (int i = 0; i < cfgRings.Length; i++)
        {
            if (cfgRings[i].stage == stage && cfgRings[i].level <= level)
            {
                exp += (uint)cfgRings[i].exp;
            }
        }
        return exp;
    }
    /// <summary>
    /// 婚戒红点
    /// </summary>
    /// <returns></returns>
    public bool RingUpgrade()
    {
        // Shows the ring red point only when the player is married, ring info has been synced and
        // a config entry exists for the current stage and level.
        if (marrigaeInfo == null)
        {
            return false;
        }
        if (marrigaeInfo.m_id == 0)
        {
            return false;
        }
        if (ringInfo == null)
        {
            return false;
        }
        Cfgweddingring cfgRing = Singleton<NewMarriageManager>.Instance.GetRingCfg(ringInfo.m_topNew, ringInfo.m_lvNew);
        if(cfgRing == null)
        {
            return false;
        }
        // Before the end of a stage, the ring can be upgraded once closeness reaches the entry's
        // intimacy requirement.
        if (!Singleton<NewMarriageManager>.Instance.IsRingUpStage((uint)cfgRing.stage, (uint)cfgRing.level, (uint)ringInfo.m_expNew))//提升婚戒
        {
            if (marrigaeInfo.m_closeness >= cfgRing.intimacy)
            {
                return true;
            }
        }
        else//进阶
        {
            // At the end of the top stage there is nothing left to advance to.
            if(IsRingUpStageTopLimit((uint)cfgRing.stage, (uint)cfgRing.level, (uint)ringInfo.m_expNew))
            {
                return false;
            }
            // Advancing a stage also needs the role's level to be at least the entry's levelLimit.
            RolePropertyComponent rolePro = LPersistentData.props;
            if (null == rolePro) return false;
            int level = rolePro.GetBaseProp<int>(RolebaseAttribute.Level);
            if(level<cfgRing.levelLimit)
            {
                return false;
            }

            int itemID = 0;
            int itemCount = 0;
            int count = 0;
            // Each break item pair is item id and required count, and any shortfall in the bag
            // rules out advancing. count reaches the array length only when no item failed, so an
            // entry with no break items returns true.
            for(int i=0;i<cfgRing.break_itemID.Length;i++)
            {
                itemID = cfgRing.break_itemID[i][0];
                itemCount = cfgRing.break_itemID[i][1];
                if (Goods.BackpackInfoManager.Instance.GetItemCountInBag(itemID) < itemCount)
                {
                    return false;
                }
                count++;
            }
            if(count>=cfgRing.break_itemID.Length)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 技能提升
    /// </summary>
    /// <returns></returns>
    public bool SkillUpgrade()
    {
        if (skillInfo == null)
            return false;
        // currentExp is only an output required by the call and is overwritten on each loop.
        float currentExp = 0;
        Cfgspouseskill currentSkill = null;
        for (int i = 0; i < skillInfo.Count; i++)
        {
            currentSkill = Singleton<NewMarriageManager>.Instance.GetSkillByGroupIDAndExp((int)skillInfo[i].m_id, (int)skillInfo[i].m_exp, ref currentExp);
            if (currentSkill != null)
            {
                // A skill can only be raised while its level is below the ring's total level from
                // GetRingTotalLevel.
                if (currentSkill.skilllevel < Singleton<NewMarriageManager>.Instance.GetRingTotalLevel())//满级无法提升
                {
                    // marrigaeInfo is read without a null check here, so it must be synced before
                    // a skill with a matching config entry reaches this line.
                    if (currentSkill.intimacy <= Singleton<NewMarriageManager>.Instance.marrigaeInfo.m_closeness)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 通过道具ID获取戒指类型
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public RingType GetTypeByItemID(int itemID)
    {
        // At least three ring ids must be configured; the fourth and fifth are optional.
        if(m_rings==null||m_rings.Length<3)
        {
            return RingType.None;
        }
        if (itemID == m_rings[0])
        {
            return RingType.Silver;
        }
        else if (itemID == m_rings[1])
        {
            return RingType.Gold;
        }
        else if (itemID == m_rings[2])
        {
            return RingType.Diomand;
        }
        else if (m_rings.Length > 3 && itemID == m_rings[3])
        {
            return RingType.Color;
        }
        else if (m_rings.Length > 4 && itemID == m_rings[4])
        {
            return RingType.Bright;
        }
        return RingType.None;
    }
    /// <summary>
    /// 是否是婚后状态
    /// </summary>
    /// <returns></returns>
    public bool isMarrigae
    {
        get
        {
            return m_isMarrigae;
        }
    }

    /// <summary>
    /// Set only by the base info handler and ClearData, and exposed read-only through isMarrigae.
    /// </summary>
    private bool m_isMarrigae = false;

    /// <summary>
    /// The proposal panel code is expected to set this; while it is None the next friend sync
    /// resets both page markers.
    /// </summary>
    public FriendUpdateType updateType = FriendUpdateType.None;

    /// <summary>
    /// Number of players per friend page, taken from config in Initialize.
    /// </summary>
    public int perPagePlayers = 0;

    /// <summary>
    /// Set to the received page on a fresh friend load and reset to 0 by ClearData.
    /// </summary>
    public int friendTopPage = 0;

    public int friendBottomPage = 0;

    /// <summary>
    /// This and friendBottomPosY are reset to 0 by ClearData but never written elsewhere in this
    /// class.
    /// </summary>
    public float friendTopPosY = 0;

    public float friendBottomPosY = 0;

    //亲密度道具ID
    private const int IntimacyID = 32;

    //戒指id
    private int[] m_rings;

    /// <summary>
    /// Cached config for the IntimacyID item and kept across ClearData.
    /// </summary>
    private Cfgitem intimacyItem = null;
}
