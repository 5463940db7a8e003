/*
 * Keeps the player's per-goddess wake records received from the server and answers queries about
 * them for UI code. Initialize binds three network handlers and a property signal. The full-list
 * message replaces listWakeInfo and sorts it by card id, while a single-record message patches its
 * entry in place or appends one, then refreshes open panels and the goddess red point. Progress is
 * read so that 100 means ready to unlock and anything above 100 counts as unlocked; the query
 * methods and the main-screen button rely on this. Uninitialize drops the handlers but leaves the
 * list, which UninitializeData clears.
 */
using System.Collections.Generic;
using Common;
using Database;
using Game;
using PelnoTra;
using GameLogic;
using static PelnoTra.Skill;
using UnityEngine;
using Network;
using Network.Messages;

/*
 * 女神相关信息管理
 */
public class TransformManager : Singleton<TransformManager>
{
    #region Data
    /// <summary>
    /// 消息注册
    /// </summary>
    private NetMessageReg m_msgReg;
    /// <summary>
    /// 存放人物身上的女神信息数据
    /// </summary>
    public List<WakeInfo> listWakeInfo = new List<WakeInfo>();

    public bool hasShowGoodsLivenessPrompt = false;
    /// <summary>
    /// The active-skill handler shows the ready prompt only while this is set and then resets it.
    /// </summary>
    public bool needFightTip = false;     //标记需要提示


    //女神出生被动技能
    public Dictionary<int, int[]> goddessStartPassiveSkillsMap = new Dictionary<int, int[]>();
    #endregion
    #region Interface
    public override void Initialize()
    {
        // Each binding routes its message type to the matching OnNetMessage overload.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]{
                NetMessageReg.Bind<GS2U_WakeInfoList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_WakeInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GoddessActiveSkill>(OnNetMessage),
                });

        Sig.property.slot_AttributeChange_int += GoddessInfoChange;
    }

    public override void Uninitialize()
    {
        // Resets the prompt flags but keeps listWakeInfo; UninitializeData clears it separately.
        hasShowGoodsLivenessPrompt = false;
        needFightTip = false;

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        Sig.property.slot_AttributeChange_int -= GoddessInfoChange;
    }

    public void UninitializeData()
    {
        if (listWakeInfo != null)
            listWakeInfo.Clear();
    }

    #region Bind
    /// <summary>
    /// 属性绑定监听
    /// </summary>
    void GoddessInfoChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {

    }
    #endregion

    /// <summary>
    /// 获取该女神解封信息,每个女神的解封信息唯一。
    /// </summary>
    public WakeInfo GetWakeInfo(int cardId)
    {
        // Linear scan that returns the first matching record, or null when the card has none.
        if (listWakeInfo == null)
            return null;
        for (int i = 0; i < listWakeInfo.Count; ++i)
        {
            if (listWakeInfo[i].m_cardID == cardId)
                return listWakeInfo[i];
        }
        return null;
    }

    /// <summary>
    /// 判断是否有可解封的女神
    /// </summary>
    public bool GoddessUpgradeAble()
    {
        if (listWakeInfo == null || listWakeInfo.Count == 0)
            return false;
        // Career 1 and liveness 0 are the fallbacks when no properties are cached; with liveness 0
        // only a zero cost can pass the check below.
        int career = 1;
        ulong barracks = 0;
        if(LPersistentData.props != null)
		{
            barracks = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_Liveness);
            // With no liveness at all nothing can be afforded, so the scan is skipped.
            if (barracks == 0)
            {
                return false;
            }
            career = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
        }
		Cfgtransform curCardCfg = null;

        for (int i = 0; i < listWakeInfo.Count; i++)
        {
            // Only goddesses already past 100 are considered, and the cost comes from the config
            // for the next level.
            if(listWakeInfo[i].m_activeProgress>100)
            {
                curCardCfg = Cfgtransform.Get(career,listWakeInfo[i].m_cardID, listWakeInfo[i].m_level+1);
                if (curCardCfg != null)
                {
                    // Fragment[1] is compared with the liveness value: a second entry of 50 with
                    // liveness 80 returns true, and with liveness 40 it does not; configs with
                    // fewer than two entries are skipped.
                    if (curCardCfg.Fragment.Length > 1 && (ulong)(long)curCardCfg.Fragment[1] <= barracks)
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }

    public bool RetrieveResAble()
    {
        if (WorldState.activeScene == null)
        {
            return false;
        }
        LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
        if (localPlayer == null)
        {
            return false;
        }
        // Resource retrieval needs a local player of level 20 or more and at least one refind
        // entry with a positive count.
        if (localPlayer.GetProp_Level() < 20)
        {
            return false;
        }

        DailyActiveManager manager = DailyActiveManager.Instance;
        if (manager.RefindResList != null && manager.RefindResList.Count > 0)
        {
            for (int i = 0; i < manager.RefindResList.Count; ++i)
            {
                if (manager.RefindResList[i].m_number > 0)
                    return true;
            }
        }
        return false;
    }
    #endregion

    #region Net
    /// <summary>
    /// 消息返回：玩家所有卡片信息。第一次转生信息下来(每次登陆仅发送一次)
    /// </summary>
    private void OnNetMessage(GS2U_WakeInfoList msg)
    {
        if(listWakeInfo != null)
        {
            listWakeInfo.Clear();
        }
        // The old list is cleared and then replaced by the message's own list object, so later
        // single-record updates modify that list.
        listWakeInfo = msg.m_wakeInfoList;
        TransformPanel panel = UIManager.Instance.FindUISceneByType<TransformPanel>();
        if (panel != null)
        {
            panel.UpdateUI();
        }
        // Sorted ascending by card id, so GetNeedShowProgressGoddess picks the lowest-id goddess
        // still at or below 100.
        SortByCardId(listWakeInfo);
        
    }

    /// <summary>
    /// 消息返回：某个卡的转生信息更新
    /// </summary>
    private void OnNetMessage(GS2U_WakeInfo msg)
    {
        if (listWakeInfo == null)
        {
            listWakeInfo = new List<WakeInfo>();
        }
        // Updating an existing object in place keeps references held elsewhere, such as the
        // main-screen button's info, pointing at current data.
        WakeInfo oriInfo = GetWakeInfo(msg.m_wakeInfo.m_cardID);
        //判断是否本地是否已存在
        if (oriInfo != null)
        {   //若存在
            oriInfo.m_level = msg.m_wakeInfo.m_level;
            oriInfo.m_curNum = msg.m_wakeInfo.m_curNum;
            oriInfo.m_curState = msg.m_wakeInfo.m_curState;
            oriInfo.m_unlockStateMax = msg.m_wakeInfo.m_unlockStateMax;
            oriInfo.m_activeProgress = msg.m_wakeInfo.m_activeProgress;
        }
        else
        {   //若不存在
            // New cards are appended at the end without re-sorting, so they follow the sorted
            // entries.
            oriInfo = new WakeInfo();
            oriInfo.m_cardID = msg.m_wakeInfo.m_cardID;
            oriInfo.m_level = msg.m_wakeInfo.m_level;
            oriInfo.m_curNum = msg.m_wakeInfo.m_curNum;
            oriInfo.m_curState = msg.m_wakeInfo.m_curState;
            oriInfo.m_unlockStateMax = msg.m_wakeInfo.m_unlockStateMax;
            oriInfo.m_activeProgress = msg.m_wakeInfo.m_activeProgress;
            listWakeInfo.Add(oriInfo);
        }

        //界面刷新
        TransformPanel transPanel = UIManager.Instance.FindUISceneByType<TransformPanel>();
        if (transPanel != null)
        {
            transPanel.UpdateUI();
        }
        //专属按钮刷新
        GoddessShapeShowPanel goddessPanel = UIManager.Instance.FindUISceneByType<GoddessShapeShowPanel>();
        if (goddessPanel)
        {
            // This panel receives the message's record rather than the stored one.
            goddessPanel.Init(msg.m_wakeInfo, false);
        }
        // Marks the goddess red point as changed after every single-record update.
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Goddess);
    }

    /// <summary>
    /// 激活专属技能
    /// </summary>
    private void OnNetMessage(GS2U_GoddessActiveSkill msg)
    {
        if(msg==null)
        {
            return;
        }

        MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
        
        if (needFightTip)
        {
            // The ready prompt is shown once per setting of needFightTip, and the flag is then
            // cleared.
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.transform_ready), null, null, 0, MsgPriority.Low, true, true);
            needFightTip = false;
        }
        TransformPanel transPanel = UIManager.Instance.FindUISceneByType<TransformPanel>();
        if (transPanel != null)
        {
            transPanel.UpdateUI();
        }
    }
    #endregion

    /// <summary>
    /// 初始化出生被动技能
    /// </summary>
    public void InitGoddessStartPassiveSkillsMap()
    {
        // Cleared first so that repeated calls do not hit the duplicate-key exception of
        // Dictionary.Add.
        Singleton<TransformManager>.Instance.goddessStartPassiveSkillsMap.Clear();
        int[][] skillTable = Cfgglobalsetup.GetIntArray_2d("transformopenfirstdesc");
        for (int i = 0; i < skillTable.Length; i++)
        {
            // Keys are 1-based row numbers: row 0 of the table becomes key 1, and row 1 becomes
            // key 2.
            Singleton<TransformManager>.Instance.goddessStartPassiveSkillsMap.Add(i + 1, skillTable[i]);
        }
    }

    /// <summary>
    /// 判断是否有女神专属技能可解锁
    /// </summary>
    public bool ActiveSkillUnLock()
    {
        if (listWakeInfo == null)
            return false;
        for (int i = 0; i < listWakeInfo.Count; ++i)
        {
            // True as soon as any goddess reaches 100 while the goddess menu entry is active; the
            // menu check does not depend on the entry.
            if (listWakeInfo[i].m_activeProgress >= 100)
            {
                if (MainMenuPanel.IsMenuActive(TMenuType.TransformP))
                {
                    return true;
                } 
            }
        }
        return false;
    }

    /// <summary>
    /// 主界面获取女神
    /// </summary>
    public WakeInfo GetNeedShowProgressGoddess()
    {
        if (listWakeInfo == null)
        {
            return null;
        }
		
        for (int i = 0; i < listWakeInfo.Count; ++i)
        {
            // Progress at or below 100 means not yet unlocked; when several qualify, the earliest
            // in list order wins.
            if (listWakeInfo[i].m_activeProgress <= 100)
            {
                return listWakeInfo[i];
            }
        }
        return null;
    }

    public bool IsUnlockAllGoddess()
    {
        // Returns true for an empty list, so having no records counts as all unlocked.
        for (int i = 0; i < listWakeInfo.Count; ++i)
        {
            if (listWakeInfo[i].m_activeProgress <= 100)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 插排排序，升序
    /// </summary>
    private  static void SortByCardId(List<WakeInfo> list)
    {
        if (list == null)
        {
            return;
        }
        // Insertion sort: each element shifts its larger-id predecessors one place right, and the
        // strict > keeps equal ids in their original order. For ids [3,1,2], i=1 gives [1,3,2] and
        // i=2 gives [1,2,3].
        for (int i = 1; i < list.Count; i++) {  
            WakeInfo wakeInfo = list[i];  
            int j = i;  
            while (j > 0 && list[j - 1].m_cardID > wakeInfo.m_cardID) {  
                list[j] = list[j - 1];  
                j--;  
            }  
            list[j] = wakeInfo;  
        }  
    }

}
