/*
 * Keeps the client-side state of a bike race activity and drives the race UI from server messages.
 * Initialize binds one handler per race message type and Uninitialize disposes that binding, so
 * handlers only run between the two calls. Apply and cancel requests go out through Networker, and
 * their replies set or clear the signed-up team and the main panel's sign-up effect. Map state
 * syncs move through ready, begin, race and end. On ready the race panel opens or its countdown
 * updates; on the later states the ranking list is replaced and sorted. Milestone and give-up
 * syncs patch one team and re-sort, and item syncs overwrite the two local item slots.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Locale;
using Network;
using Network.Messages;
using PelroTo;
using PelnoTra;
using Database;

//赛车比赛系统
public class BikeRaceManager : Singleton<BikeRaceManager>
{
    #region 生命周期

    //网络消息
    NetMessageReg m_msgReg;

    //是否初始化了
    bool m_isInit;

    //视角跟随相机的角度
    public float camAngleLerp;
    //视角跟随相机的距离
    public float camFollowDistace;

    /// <summary>
    /// Set from apply sync and apply ack, cleared when the local player's cancel ack arrives, and
    /// looked up from the ready-state team list when still null.
    /// </summary>
    public RaceTeamBase raceTeamBase = null; //报名的队伍
    public int raceType;//当前比赛类型1.S型 2.U型
    /// <summary>
    /// Two item slots where 0 means empty; CheckSkillIsFull depends on that, and item syncs
    /// overwrite both slots each time.
    /// </summary>
    public int[] mySkills = new int[2]; //自己的道具技能
    public BikeRacePanel bikeRacePanel; //赛车panel
    /// <summary>
    /// Taken from the begin, race and end state syncs and kept sorted by SortRankList, so index 0
    /// is the team currently in front.
    /// </summary>
    public List<RaceTeamEx> rankInfo;//排行榜信息
    /// <summary>
    /// Raw RaceMapState value from the last state sync; the give-up handler reads it to decide
    /// whether to refresh the rank display.
    /// </summary>
    public int raceState;
    /// <summary>
    /// Seconds from the most recent ready-state sync, stored before the panel is opened or updated.
    /// </summary>
    public int prepareCountTime;

    /// <summary>
    /// 初始化资源
    /// </summary>
    public override void Initialize()
    {
        // The flag stops a second Initialize from registering the handlers twice.
        if (!m_isInit)
        {
            RegistMsg();

            m_isInit = true;
        }
    }
    /// <summary>
    /// 卸载资源
    /// </summary>
    public override void Uninitialize()
    {
        if (m_isInit)
        {
            UnRegistMsg();

            m_isInit = false;
        }
    }

    /// <summary>
    /// Resets only the race data; message registration and the camera fields stay as they are, and
    /// the skill array is zeroed in place rather than replaced.
    /// </summary>
    public void ClearData()
    {
        rankInfo = null;
        bikeRacePanel = null;
        raceTeamBase = null;
        raceType = 0;
        raceState = 0;
        prepareCountTime = 0;
        for (int i = 0; i < mySkills.Length; i++)
        {
            mySkills[i] = 0;
        }
    }

    #endregion


    #region 网络消息处理

    void RegistMsg()
    {
        // Each Bind pairs a message type with the OnNetMessage overload whose parameter is that
        // type.
        m_msgReg = new NetMessageReg(
           NetMessageReg.Bind<GS2U_RaceApplyInfo_Sync>(OnNetMessage),
           NetMessageReg.Bind<GS2U_RaceApply_Ack>(OnNetMessage),
           NetMessageReg.Bind<GS2U_RaceCancel_Ack>(OnNetMessage),
           NetMessageReg.Bind<GS2U_RaceType_Sync>(OnNetMessage),
           NetMessageReg.Bind<GS2U_RaceMapState_Sync>(OnNetMessage),
           NetMessageReg.Bind<GS2U_RaceMapMilestone_Sync>(OnNetMessage),
           NetMessageReg.Bind<GS2U_RaceMapItem_Sync>(OnNetMessage),
           NetMessageReg.Bind<GS2U_RaceMapGiveUp_Sync>(OnNetMessage)
        );
    }





    void UnRegistMsg()
    {
        // Handles Uninitialize before any registration, and nulls the field so a later RegistMsg
        // starts fresh.
        if (null != m_msgReg)
        {
            m_msgReg.Dispose();
        }

        m_msgReg = null;
    }

    /// <summary>
    /// 处理赛车报名信息同步
    /// </summary>
    void OnNetMessage(GS2U_RaceApplyInfo_Sync msg)
    {
        if (null == msg) { return; }
        this.raceTeamBase = msg.m_info;
    }

    /// <summary>
    /// 请求报名 发送消息
    /// </summary>
    public void RequestRaceApply()
    {
        U2GS_RaceApply_Request msg = new U2GS_RaceApply_Request();
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 处理赛车报名返回 
    /// </summary>
    void OnNetMessage(GS2U_RaceApply_Ack msg)
    {
        if (null == msg) { return; }
        this.raceTeamBase = msg.m_info;
        // Each UI step is skipped when its panel is not open; Unity's object-to-bool conversion
        // covers destroyed panels as well as null.
        MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>();
        if (panel)
        {
            ///主界面显示已报名
            panel.ShowRaceSignUpVfx(true);
        }
        //如果存在报名界面，则关闭。直接参加比赛。没有的话从后面进入比赛
        BikeRaceEnterPanel raceEnterPanel = UIManager.Instance.FindUISceneByType<BikeRaceEnterPanel>();
        if (raceEnterPanel)
        {
            UIManager.Instance.CloseScene(raceEnterPanel);
        }
     
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.race_enrol));
    }


    /// <summary>
    /// 请求取消报名 发送消息
    /// </summary>
    public void RequestCancelRaceApply()
    {
        U2GS_RaceCancel_Request msg = new U2GS_RaceCancel_Request();
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 处理取消报名返回 
    /// </summary>
    void OnNetMessage(GS2U_RaceCancel_Ack msg)
    {
        if (null == msg) { return; }
        if (raceTeamBase == null) { return; }
        if (raceTeamBase.m_members == null) { return; }
        // If the local player cancelled, the whole team is dropped; otherwise only that teammate
        // is removed from the local copy. Example: a teammate with id 42 cancels, and the entry
        // with m_id 42 is removed while raceTeamBase stays set.
        if (LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) == msg.m_role.m_id)
        {
            raceTeamBase = null;
            MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (panel)
            {
                ///主界面显示无已报名
                panel.ShowRaceSignUpVfx(false);
            }
            return;
        }
        // Only the first member with a matching id is removed.
        for (int i = 0; i < raceTeamBase.m_members.Count; i++)
        {
            if (msg.m_role.m_id == raceTeamBase.m_members[i].m_id)
            {
                raceTeamBase.m_members.RemoveAt(i);
                return;
            }
        }

    }


    /// <summary>
    /// 处理比赛类型
    /// </summary>
    void OnNetMessage(GS2U_RaceType_Sync msg)
    {
        if (null == msg) { return; }
        raceType = msg.m_type;
    }




    /// <summary>
    ///  处理比赛地图状态准备，开始，结束，成员信息倒计时时间
    /// </summary>
    void OnNetMessage(GS2U_RaceMapState_Sync msg)
    {
        if (null == msg) { return; }
        raceState = msg.m_state;
        if (msg.m_state == (int)RaceMapState.RACE_STATE_READY)//倒计时
        {
            // When the team is still unknown at countdown, each team in the sync is scanned for
            // one containing the local role id.
            if (raceTeamBase == null && msg.m_info != null)
            {
                ulong roleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                RaceTeamBase tempRace = null;
                for (int i = 0; i < msg.m_info.Count; i++)
                {
                    // The inner break only leaves the member loop, so this check ends the team
                    // loop once a match is stored.
                    if (raceTeamBase != null) { break; }
                    tempRace = msg.m_info[i].m_base;
                    if (tempRace.m_members != null)
                    {
                        for (int j = 0; j < tempRace.m_members.Count; j++)
                        {
                            if (tempRace.m_members[j].m_id == roleID)
                            {
                                this.raceTeamBase = tempRace;
                                break;
                            }
                        }
                    }
                }
            }
            prepareCountTime = msg.m_sec;
            // The first ready sync opens the panel; later ready syncs only pass the new countdown
            // seconds to it.
            if (bikeRacePanel == null)
            {
                bikeRacePanel = OpenBikeRacePanel();
            }
            else
            {
                bikeRacePanel.UpdateCountDownPanel(msg.m_sec);
            }
            return;
        }
        // The states are distinct values, so at most one of these blocks matches. Each one returns
        // early only when the panel exists, and the later checks could not match anyway.
        if (msg.m_state == (int)RaceMapState.RACE_STATE_BEGIN)//倒计时之后
        {
            rankInfo = msg.m_info;
            if (null != rankInfo)
            {
                // Sorts the server's list in place, and that list is now the one held in rankInfo.
                rankInfo.Sort(this.SortRankList);
            }
            if (bikeRacePanel != null)
            {
                bikeRacePanel.UpdateInfoPanel(msg, false);
                bikeRacePanel.ShowGo();
                return;
            }
        }
        if (msg.m_state == (int)RaceMapState.RACE_STATE_RACE)//游戏中
        {
            rankInfo = msg.m_info;
            if (null != rankInfo)
            {
                rankInfo.Sort(this.SortRankList);
            }
            if (bikeRacePanel != null)
            {
                bikeRacePanel.UpdateInfoPanel(msg,true);
                return;
            }
        }
        if (msg.m_state == (int)RaceMapState.RACE_STATE_END)//比赛结束
        {
            rankInfo = msg.m_info;
            if (null != rankInfo)
            {
                rankInfo.Sort(this.SortRankList);
            }
            if (bikeRacePanel != null)
            {
                bikeRacePanel.UpdateResultInfo(msg);
                return;
            }
        }
    }

    /// <summary>
    ///  处理比赛里程碑消息
    /// </summary>
    void OnNetMessage(GS2U_RaceMapMilestone_Sync msg)
    {
        if (null == msg) { return; }
        // Milestone updates are ignored until a begin, race or end sync has supplied rankInfo.
        if (rankInfo == null) { return; }
        for (int i = 0; i < rankInfo.Count; i++)
        {
            if (msg.m_applyID == rankInfo[i].m_applyID)
            {
                // Only the reporting team's sort key changes, then the whole list is re-sorted so
                // its position can move.
                rankInfo[i].m_sort = msg.m_sort;
                rankInfo.Sort(this.SortRankList);
                if (bikeRacePanel != null)
                {
                    bikeRacePanel.UpdateRank();
                }
                return;
            }

        }

    }

    /// <summary>
    /// 请求使用道具
    /// </summary>
    public void RequestUseItem(byte itemID)
    {
        U2GS_RaceMapItem_Request request = new U2GS_RaceMapItem_Request();
        request.m_itemID = itemID;
        Networker.Instance.SendMessage(request);
    }
    /// <summary>
    ///处理道具信息
    /// </summary>
    void OnNetMessage(GS2U_RaceMapItem_Sync msg)
    {

        // Item syncs apply only when they name the local team and the local role.
        if (null == msg || this.raceTeamBase == null) { return; }
        if (msg.m_applyID != this.raceTeamBase.m_applyID) { return; }
        ulong roleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        if (roleID != msg.m_roleID) { return; }

        // The leader reads list A of the item message, and any other member reads list B.
        List<byte> skillInfoList = roleID == raceTeamBase.m_leaderID ? msg.m_item.m_listItemIDA : msg.m_item.m_listItemIDB;
        //不可以拾取的情况
        if (msg.m_getOrUse == true && this.CheckSkillIsFull() == true) { return; }
  
        //赋值
        for (int i = 0; i < skillInfoList.Count; i++)
        {
            // Copies the server list into the slots in order, then zeroes the rest. Example: list
            // [5] gives mySkills {5, 0}.
            this.mySkills[i] = skillInfoList[i];
        }
        for (int i = skillInfoList.Count; i < this.mySkills.Length; i++)
        {
            this.mySkills[i] = 0;
        }
        BikeRaceSkillPanel skillPanel = UIManager.Instance.FindUISceneByType<BikeRaceSkillPanel>();
        if (skillPanel)
        {
            skillPanel.UpdateSkill(msg.m_itemID, msg.m_getOrUse);
        }

        // On use, the cast effect plays at the local player's position: cast_vfx[1] when raceType
        // is 2, otherwise cast_vfx[0], and only when the config row has at least two entries.
        if(msg.m_getOrUse==false)
        {
            Database.Cfgrace_item _item= Database.Cfgrace_item.Get(msg.m_itemID);
            if(_item!=null && _item.cast_vfx!=null && _item.cast_vfx.Length >= 2)
            {
                string vfx = raceType==2 ? _item.cast_vfx[1] : _item.cast_vfx[0];
                VFXManager.Instance.PlayAt(vfx, WorldState.activeScene.GetLocalPlayer().transform.position, LayerUtils.LocalPlayer);
            }

        }
    }

    //保护代码  道具是否都有
    public bool CheckSkillIsFull()
    {
        // Returns true only when no slot holds 0. Example: {3, 0} gives false and {3, 7} gives
        // true.
        for (int i = 0; i < this.mySkills.Length; i++)
        {
            if (this.mySkills[i] == 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    ///  处理放弃消息
    /// </summary>
    void OnNetMessage(GS2U_RaceMapGiveUp_Sync msg)
    {
        // Finds the team of the role that gave up, records that role id in m_giveUpID, and
        // re-sorts the list.
        if (null == msg || rankInfo == null) { return; }
        for (int i = 0; i < rankInfo.Count; i++)
        {
            for (int j = 0; j < rankInfo[i].m_base.m_members.Count; j++)
            {
                if (rankInfo[i].m_base.m_members[j].m_id == msg.m_role.m_id)
                {
                    rankInfo[i].m_giveUpID = msg.m_role.m_id;
                    rankInfo.Sort(this.SortRankList);
                    if (bikeRacePanel != null)
                    {
                        // The rank display is refreshed only during begin and race, not during
                        // ready or end.
                        if (raceState == (int)RaceMapState.RACE_STATE_BEGIN ||
                            raceState == (int)RaceMapState.RACE_STATE_RACE)
                        {
                            bikeRacePanel.UpdateRank();
                        }
                    }
                    return;
                }
            }
        }
    }
    #endregion

    #region 排序

    /// <summary>
    /// Comparison for List.Sort: more laps first, then more milestones, then lower time first.
    /// Example: r1 has 3 laps and r2 has 2, so 2.CompareTo(3) is -1 and r1 sorts ahead. m_giveUpID
    /// is not compared, so the order only changes when m_sort differs.
    /// </summary>
    public int SortRankList(RaceTeamEx r1, RaceTeamEx r2)
    {
        int value = r2.m_sort.m_laps.CompareTo(r1.m_sort.m_laps);//圈数(技术代码规则[正序-升序(规则有点绕需要反写)，反序-降序(规则和正序相反反写)])
        if (value == 0)
        {
            value = r2.m_sort.m_milestone.CompareTo(r1.m_sort.m_milestone);//航点数（当前航点索引-->1段航点+1个过场）
            if (value == 0)
            {
                value = r1.m_sort.m_time.CompareTo(r2.m_sort.m_time);//时间	(系统层注：1.时间每秒*1000，代表1圈的航点。过场不算时间，-->2.注意积分时间并非真正的时间，真正时间需要去今天00:00:00时间 + 积分时间)
            }
        }
        return value;
    }
    #endregion

    #region 比赛UI界面
    /// <summary>
    ///隐藏主界面游戏元素
    /// </summary>
    public void NoshowOnMainPanel()
    {
        // Hides the panels by scaling them to zero instead of closing them, and ShowOnMainPanel
        // restores them by scaling back to one.
        TaskSys.TaskTipsPanel taskTip =  UIManager.Instance.FindUISceneByType<TaskSys.TaskTipsPanel>();
        if (taskTip)
        {
            taskTip.transform.localScale = Vector3.zero;
        }
        TeamFasterPanel teamFaster = UIManager.Instance.FindUISceneByType<TeamFasterPanel>();
        if (teamFaster)
        {
            teamFaster.transform.localScale = Vector3.zero;
        }

    }

    /// <summary>
    ///显示主界面游戏元素
    /// </summary>
    public void ShowOnMainPanel()
    {
        TaskSys.TaskTipsPanel taskTip = UIManager.Instance.FindUISceneByType<TaskSys.TaskTipsPanel>();
        if (taskTip)
        {
            taskTip.transform.localScale = Vector3.one;
        }
        TeamFasterPanel teamFaster = UIManager.Instance.FindUISceneByType<TeamFasterPanel>();
        if (teamFaster)
        {
            teamFaster.transform.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// 检查距离是否碰撞
    /// </summary>
    public bool CheckPointDistance(float targetX, float targetZ, float x, float z, float disctance)
    {
        // Compares flat X/Z distance, ignoring height, and the limit is inclusive. Example: target
        // (0,0) and point (3,4) gives a distance of 5, so a limit of 5 returns true.
        return (Mathf.Abs(Mathf.Sqrt(Mathf.Pow((x - targetX), 2) + Mathf.Pow((z - targetZ), 2)))) <= disctance;
    }
    /// <summary>
    /// 弹出退出按钮
    /// </summary>
    public void ShowOutTip()
    {
        ButtonInformation btnYes = new ButtonInformation();
        btnYes.buttonName = TextManager.GetText_S(Locale.TextDef.map_leave_copy);
        ButtonInformation btnNo = new ButtonInformation();
        btnNo.buttonName = TextManager.GetText_S(Locale.TextDef.D_4);
        // Only the confirm button has a delegate, which sends the leave-map request; the other
        // button only has a label.
        btnYes.buttonDelegate = delegate(UnityEngine.GameObject obj)
        {
            LeaveMap();
        };
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(Locale.TextDef.needforspeedtext6), btnYes, btnNo);
    }

    public void LeaveMap()
    {
        U2GS_LeaveCopyMap leaveMsg = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(leaveMsg);
    }

    /// <summary>
    /// 打开赛车界面
    /// </summary>
    public BikeRacePanel OpenBikeRacePanel() {
        // Opens the activity process panel and loads the race panel prefab from this resource path
        // at a fixed local position.
        return ActivityProcessPanel.Open().InitProcessPanel<BikeRacePanel>("UI/Panel/BikeRacePanel/BikeRacePanel", new Vector3(188.3f, 4.7f, 0f));
    }
    #endregion

    #region 工具方法
    /// <summary>
    /// 判断是否在赛车地图中
    /// </summary>
    public bool IsRace()
    {
        // Returns false when no scene is active, such as during a scene change, instead of reading
        // a map id.
        if (WorldState.activeScene == null) { return false; }
        return MapUtil.MapIsRace(WorldState.activeScene.mapId);
    }


    /// <summary>
    /// 判断是否是队长
    /// </summary>
    public bool IsLeader(ulong roleID)
    {
        // Returns false when no team is signed up, whatever role id is passed in.
        if (raceTeamBase == null) { return false; }
        if (raceTeamBase.m_leaderID == roleID) { return true; }
        return false;
    }
    #endregion

    




}
