/*
 * Client controller for the timed square-dance activity. It registers five server message handlers
 * plus scene enter and exit signals, and coordinates TSDScene (ground effect, area test) with
 * TSDPanel (choice buttons, progress). An activity-start message opens the scene on a fixed map,
 * and ApllyForDance asks to join. The action-list message opens the panel with four dance IDs and
 * the correct one; button clicks send a selection, and the server's verdict shows or hides the
 * guide effect. The static Update must be called regularly: it polls the daily experience counter
 * and reports entering or leaving the area to the server.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using PelnoTra;
using NpcDancer;
using UnityEngine;

/// <summary>
/// 限时广场舞
/// </summary>
public class TimelimitedSquareDancing : IDisposable, ITsd
{
    /// <summary>
    /// Handle of the latest countdown timer, kept so Dispose can cancel it.
    /// </summary>
    private int timeID;
    private static TimelimitedSquareDancing mInstance;
    private Common.CommonHelper.Clocks mCountdown;  //倒计时
    private bool mIsApplyForDance;//是否申请过跳舞
    /// <summary>
    /// Set by Quit or by entering another map. It blocks action lists, countdowns and area reports
    /// until ApllyForDance clears it.
    /// </summary>
    private bool mIsQuit;
    /// <summary>
    /// The four dance IDs from the server, indexed by the numeric eDanceType value.
    /// </summary>
    private List<uint> mDanceIDList = new List<uint>();
    private uint mCurrentID;
    /// <summary>
    /// Activity map ID; 0 means the activity is not running, and outgoing selection and break
    /// messages are dropped.
    /// </summary>
    private uint mMapID;//动作图

    /// <summary>
    /// Remembers whether the player was inside (1) or outside (-1) the area, so Refrash acts only
    /// on a change.
    /// </summary>
    private Common.CommonHelper.ThresholdValueTrigger mTVTrigger;//玩家是否再舞蹈区域
    private Network.NetMessageReg mMsgReger;//消息监听
    private TSDPanel mPanel;

    /// 跳舞时间
    private float mTime;
    /// <summary>
    /// Daily experience cap from the per-level config, set in ApllyForDance; Refrash derives
    /// TSDcurEXP and TSDrate against it.
    /// </summary>
    private float TSDallExp;
    private float TSDcurEXP;
    public float TSDrate;

    private TimelimitedSquareDancing()
    {
        mMsgReger = new Network.NetMessageReg(
            Network.NetMessageReg.Bind<Network.Messages.GS2U_ActivityState>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_ActionList>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_SwitchDance>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_SelectDanceID>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_BreakDance>(OnNetMessage)
            );

        Game.Sig.scene.slot_EnterScene += Scene_slot_EnterScene;
        Game.Sig.scene.slot_ExitScene += Scene_slot_ExitScene;
    }

    void IDisposable.Dispose()
    {
        if (mMsgReger != null)
        {
            mMsgReger.Dispose();
            mMsgReger = null;
        }

        Game.Sig.scene.slot_EnterScene -= Scene_slot_EnterScene;
        Game.Sig.scene.slot_ExitScene -= Scene_slot_ExitScene;
        TimerUtil.RemoveTimeOut(timeID);
    }

    private void Scene_slot_EnterScene(int mapid)
    {
        // Coming back to the activity map redraws the ground effect in the color of the current
        // correct dance; entering any other map ends participation.
        if (mapid == mMapID)
        {
            if (TSDScene.IsOpen == true)
            {
                TSDScene.Instance.RefrashScene((uint)mapid,GetDance(mCurrentID));
            }
        }
        else
        {
            mIsQuit = true;
            TSDScene.Instance.RemoveSceneVFX();  
        }      
    }

    private void Scene_slot_ExitScene(int mapid)
    {
        TSDPanel.Close();
    }

    /// 接收开启消息
    private void OnNetMessage(Network.Messages.GS2U_ActivityState msg)
    {
        // Only activity 22 is handled here; other activities send the same message type.
        if (msg.m_activityID != 22) { return; }

        // Phases of 2 and above start the activity, 0 ends it, and 1 changes nothing.
        if (msg.m_phase >= 2)//活动开始
        {
            // mMapID is set before the break message because SendMsg_U2GS_BreakDance drops
            // messages while it is 0.
            mMapID = 2;
            TSDScene.Instance.Open(mMapID, eDanceType.Blue);
            SendMsg_U2GS_BreakDance();//打断舞步
        }
        else if (msg.m_phase == 0)//活动结束
        {            
            mMapID = 0;
            TSDScene.Instance.Close();
            TSDPanel.Close();
            // Brings back normal music after PlayDanceMusic replaced it.
            Singleton<GameSettingData>.Instance.ForceRePlayMusic();
        } 
    }

    /// 接收申请
    private void OnNetMessage(Network.Messages.GS2U_ActionList msg)
    {
        if (mIsQuit) { return; }
        if (mMapID == 0) { return; }
        mIsApplyForDance = true;
        mDanceIDList = msg.m_danceIDs;
        mCurrentID = msg.m_correctID;
        mPanel = TSDPanel.Open(mDanceIDList);
        // GetDance turns the correct ID's position in the list into a color, so the guide effect
        // points at the correct button.
        mPanel.CurrentDance(GetDance(mCurrentID));
        TSDScene.Instance.RefrashScene(mMapID, GetDance(mCurrentID));//切换地图表现
        if (mPanel != null)
        {
            mPanel.ShowVfx();
        }
        // The trigger starts from the player's current position, so Refrash reports only later
        // crossings and not the starting side.
        mTVTrigger = new Common.CommonHelper.ThresholdValueTrigger(0, TSDScene.Instance.IsInArea() ? 1 : -1);

        //开启表演
        NpcDancerMgr.Instance.StartDance((int)mCurrentID);

        PlayDanceMusic();
    }

    /// 选择减少十秒
    private void OnNetMessage(Network.Messages.GS2U_SwitchDance msg)
    {
        if (mIsQuit) { return; }
        if (mMapID == 0) { return; }
        byte time = msg.m_second;
        // The callback captures time and lowers it after each call, so the floating countdown
        // shows m_second, then one less, and so on. Each new message overwrites timeID.
        timeID = TimerUtil.SetTimeOut(1f,
            new TimerUtil.Callback(() =>
            {
                FloatCountdown.FloatCountdown.Instance.SetTime(
                    Locale.TextManager.Instance.GetText(Locale.TextDef.square_dancing_string_5), time, true); time--;
            }), 11);
        if (mPanel != null)
        {
            mPanel.HideVfx();
        }
    }

    /// 根据返回确定是否选择了正确的人物动作
    private void OnNetMessage(Network.Messages.GS2U_SelectDanceID msg)
    {
        if (msg.m_correct)
        {
            // A correct choice is sent back as a ShowAction with the same dance ID.
            Network.Messages.U2GS_ShowAction danceID = new Network.Messages.U2GS_ShowAction();
            danceID.m_actionIndex = msg.m_danceID;
            Network.Networker.Instance.SendMessage(danceID);
            if (mPanel != null)
            {
                mPanel.HideVfx();
            }
        }
        else
        {
            if (mPanel != null)
            {
                // After a wrong choice the guide stays on the correct button.
                mPanel.ShowVfx();
            }
        }
    }

    /// 动作被打断
    private void OnNetMessage(Network.Messages.GS2U_BreakDance msg)
    {
        if (mPanel != null)
        {
            mPanel.ShowVfx();
        }
    }

    /// 发送申请消息
    private void SendMsg_U2GS_ApplyDance()
    {
        Network.Messages.U2GS_ApplyDance msg = new Network.Messages.U2GS_ApplyDance();
        msg.m_type = 1;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// 发送判断是否进入区域消息
    private void SendMsg_U2GS_DanceArea(byte exitOrEnter)
    {
        Network.Messages.U2GS_DanceArea msg = new Network.Messages.U2GS_DanceArea();
        // 1 reports entering the area and 2 leaving it, as Refrash and Quit use them.
        msg.m_type = exitOrEnter;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// 发送选择动作消息
    private void SendMsg_U2GS_SelectDanceID(uint id)
    {
        if (mMapID == 0) {
            return;
        }
        Network.Messages.U2GS_SelectDanceID danceID = new Network.Messages.U2GS_SelectDanceID();
        danceID.m_danceID = id;
        Network.Networker.Instance.SendMessage(danceID);
    }

    /// 发送打断跳舞消息
    private void SendMsg_U2GS_BreakDance()
    {
        if (mMapID == 0) { return; }
        Network.Messages.U2GS_BreakDance msg = new Network.Messages.U2GS_BreakDance();
        Network.Networker.Instance.SendMessage(msg);
    }

    #region 继承接口方法

    /// 申请
    void ITsd.ApllyForDance()
    {
        mIsQuit = false;
        // Expects an active scene with a local player.
        int level = WorldState.activeScene.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Level);
        if (level < Cfgdailyinterface_index.Get(103).level)//判断等级
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                Locale.TextManager.GetText_S(Locale.TextDef.equipExchange_levelLower),
                null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        else
        {
            // Caches the divisor Refrash uses; TSDallExp stays 0 until this runs.
            TSDallExp = CfgindexFunction.Get(level).squaredance_exp[1];
            mTVTrigger = new Common.CommonHelper.ThresholdValueTrigger(0, TSDScene.Instance.IsInArea() ? 1 : -1);
            SendMsg_U2GS_ApplyDance();
        }
    }

    /// 点击跳舞
    bool ITsd.Dance(eDanceType type)
    {
        // GetID returns 99999999 for a type outside the list, and this check rejects it. Before
        // any action list arrives the list is empty, so every click returns false.
        uint id = GetID(type);
        if (id > 88888888) { return false; }
        SendMsg_U2GS_SelectDanceID(id);
        return true;
    }

    /// 退出
    void ITsd.Quit()
    {
        mIsQuit = true;
        TSDPanel.Close();
        SendMsg_U2GS_DanceArea(2);
        Singleton<GameSettingData>.Instance.ForceRePlayMusic();
    }

    /// 玩家是否在广场舞区域
    bool ITsd.IsInArea(Character player)
    {
        return TSDScene.Instance.IsInArea(player);
    }

    /// 获取当前经验获取比率
    float ITsd.GetExpRate(UILabel text)
    {
        // Example: 15000 of 30000 gives a rate of 0.5 and label values "1.5W" and "3.0W"; 9999 is
        // printed as "9999".
        if (TSDrate >= 0f && TSDrate <= 1f)
        {
            text.gameObject.SetActive(true);
            if (TSDrate < 1f)
            {
                //经验显示(万)
                string curEXP = TSDcurEXP > 9999 ? (TSDcurEXP / 10000).ToString("0.0") + "W" : ((int)TSDcurEXP).ToString();
                string totalEXP = TSDallExp > 9999 ? (TSDallExp / 10000).ToString("0.0") + "W" : ((int)TSDallExp).ToString();
                text.text = String.Format(Locale.TextManager.GetText_S(Locale.TextDef.square_dancing_string_12), curEXP, totalEXP);
            }
            return TSDrate;
        }
        else
        {
            // A negative rate gives an empty bar and leaves the label alone; a rate above 1 clears
            // the label and reports a full bar.
            if (TSDrate < 0f)
            {
                return 0f;
            }
            else
            {
                text.text = "";//今日获取经验达到最大值
                return 1f;
            }
        }
    }

    #endregion

    #region 私有方法用到的辅助方法
    private uint GetID(eDanceType type)
    {
        int temp = (int)type;
        // Any type whose value is at or past the list count, including Undefine when the list is
        // short, gets the sentinel.
        if (temp >= mDanceIDList.Count) { return 99999999; }
        return  mDanceIDList[temp];
    }

    private eDanceType GetDance(uint id)
    {
        if (mDanceIDList.Contains(id) == false) { return eDanceType.Undefine; }
        // The reverse of GetID: the ID's position in the list becomes the color.
        return (eDanceType)mDanceIDList.IndexOf(id);
    }

    private void Refrash()
    {
        if (TSDScene.IsOpen == false) { return; }
        // Runs on every Update while the saved flag is on, so the rate follows the daily counter
        // as it changes.
        TSDcurEXP = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.TSD_EXPslot, 1);        
        TSDrate = TSDcurEXP / TSDallExp;

        if (mTVTrigger != null)
        {
            bool isIn = TSDScene.Instance.IsInArea();
            // The server notice and the panel switch happen only when the player changes side,
            // only while not quit, and only on the activity map.
            if (mTVTrigger.SetCurrent(isIn ? 1 : -1))
            {
                if (mIsQuit == false)
                {
                    if (CheckPlayerMap() == true)//通知PK服
                    {
                        SendMsg_U2GS_DanceArea((byte)(isIn ? 1 : 2));
       
                        if (isIn == true)//UI控制
                        {
                            TSDPanel.Open(mDanceIDList);
                        }
                        else
                        {
                            TSDPanel.Close();
                        }
                    }
                }
            }
        }
    }

    private bool CheckPlayerMap()
    {
        // Map 2 is the same ID that OnNetMessage assigns when the activity starts.
        return WorldState.activeScene != null && WorldState.activeScene.mapId == 2;
    }

    private void PlayDanceMusic()
    {
        // The config row's name is also used as the background music name.
        CfgBubbleExpression action = CfgBubbleExpression.Get((int)mCurrentID);
        if (action == null) { return; }
        SoundSystem.Instance.PlayBGMusic(action.name);
    }

    #endregion

    #region 静态管理

    public static void Release()
    {
        if (mInstance != null)
        {
            ((IDisposable)mInstance).Dispose();
        }
        TSDScene.Instance.Close();
        // Clearing the instance makes the next Instance access build a new one, which registers
        // its handlers again.
        mInstance = null;
    }

    public static void Update()
    {
        // Does nothing until Instance has been read at least once.
        if (mInstance != null)
        {
            mInstance.Refrash();
        }
    }

    /// 接口
    public static ITsd Instance
    {
        // The behavior methods are explicit ITsd implementations, so callers such as TSDPanel
        // reach them only through this property.
        get
        {
            if (mInstance == null)
            {
                mInstance = new TimelimitedSquareDancing();
            }
            return mInstance;
        }
    }

    #endregion
}
