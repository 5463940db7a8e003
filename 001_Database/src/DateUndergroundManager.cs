/*
 * Routes server sync messages for several date mini-games to the matching UI panel, and keeps
 * appointment configuration rows with a validity flag that depends on the day. Initialize builds
 * one NetMessageReg that binds each listed message type to its OnNetMessage overload, and
 * UnInitialize disposes it. Welcome messages open a panel through its static Open. Most other
 * messages look up the panel that is already open and are dropped when it is not found.
 * Appointment data is built lazily from Cfgappointment.GetAll, then rechecked against server time
 * and re-sorted on every read of AppointmentDateInfos.
 */
using System;
using System.Collections.Generic;
using Common;
using PelnoTra;
using Network;
using Network.Messages;
using UnityEngine;

public class DateUndergroundManager : Singleton<DateUndergroundManager>
{
    /// <summary>
    /// Holds the handler registrations; null means not registered. Initialize and UnInitialize both
    /// test it, so repeated calls neither register twice nor dispose twice.
    /// </summary>
    protected NetMessageReg m_msgReg;

	/// <summary>
	/// 地下城相关配置
	/// </summary>
	private Database.Cfgappointment[] cfgAppointmentArr;

	/// <summary>
	/// 相关约会数据
	/// </summary>
	private List<AppointmentDataInfo> appointmentDateInfos;

	public override void Initialize()
	{
		if (this.m_msgReg == null)
		{
			// The generic argument of each Bind picks the OnNetMessage overload with the matching
			// parameter type. Handling a new message needs both an entry here and an overload with
			// that message type.
			this.m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[]
			{
				NetMessageReg.Bind<GS2U_DateLink_Welcome_Sync>(new Action<GS2U_DateLink_Welcome_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_GameEnd_Sync>(new Action<GS2U_DateLink_GameEnd_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_ResetGem_Sync>(new Action<GS2U_DateLink_ResetGem_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_Link_Sync>(new Action<GS2U_DateLink_Link_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_BuffAddScore_Sync>(new Action<GS2U_DateLink_BuffAddScore_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_BuffPower_Sync>(new Action<GS2U_DateLink_BuffPower_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_BuffBuff_Sync>(new Action<GS2U_DateLink_BuffBuff_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_BuffAddTime_Sync>(new Action<GS2U_DateLink_BuffAddTime_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_DeduffBuff_Sync>(new Action<GS2U_DateLink_DeduffBuff_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_Select_Ack>(new Action<GS2U_DateLink_Select_Ack>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DateLink_MainTime_Sync>(new Action<GS2U_DateLink_MainTime_Sync>(OnNetMessage)),

				NetMessageReg.Bind<GS2U_DatePushBox_Succeed_Sync>(new Action<GS2U_DatePushBox_Succeed_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DatePushBox_Welcome_Sync>(new Action<GS2U_DatePushBox_Welcome_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_DatePushBox_GreateNPC_Sync>(new Action<GS2U_DatePushBox_GreateNPC_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_Date_ResetBox_Sync>(new Action<GS2U_Date_ResetBox_Sync>(OnNetMessage)),

				NetMessageReg.Bind<GS2U_DatePoolShooting_Welcome_Sync>(new Action<GS2U_DatePoolShooting_Welcome_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_Date_ResetPoolShooting_Sync>(new Action<GS2U_Date_ResetPoolShooting_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_Date_RefreshSocre_Sync>(new Action<GS2U_Date_RefreshSocre_Sync>(OnNetMessage)),

				NetMessageReg.Bind<GS2U_DateFindTreasure_Welcome_Sync>(new Action<GS2U_DateFindTreasure_Welcome_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_Date_ResetFindTreasure_Sync>(new Action<GS2U_Date_ResetFindTreasure_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_Date_FindTreasure_Sync>(new Action<GS2U_Date_FindTreasure_Sync>(OnNetMessage)),
				NetMessageReg.Bind<GS2U_Date_PlayerAnimation_Sync>(new Action<GS2U_Date_PlayerAnimation_Sync>(OnNetMessage)),

                NetMessageReg.Bind<GS2U_MonsterMoveSync>(new Action<GS2U_MonsterMoveSync>(OnNetMessage))
            });
		}
	}

    /// <summary>
    /// A null message or a null position list returns before any monster or panel is touched.
    /// </summary>
    private void OnNetMessage(GS2U_MonsterMoveSync msg)
    {
        if (null == msg || null == msg.m_monsterPosList)
            return;
        // Each entry is matched to a monster by its code in the active scene and set on the ground
        // at the given x and z; codes with no monster are skipped.
        for(int i = 0; i < msg.m_monsterPosList.Count; ++i)
        {
            Monster monster = WorldState.activeScene.Find<Monster>(msg.m_monsterPosList[i].m_code);
            if(null != monster)
            {
                monster.RayCastToGroundXOZ(new Vector2(msg.m_monsterPosList[i].m_x, msg.m_monsterPosList[i].m_z));
            }
        }
        // After the scene monsters are moved, the whole message is also passed to the
        // find-treasure panel, if one is open.
        DateFindTreasure dateFindTreasure = global::Common.UIManager.Instance.FindUISceneByType<DateFindTreasure>(false);
        if(null != dateFindTreasure)
        {
            dateFindTreasure.ReffushMonsterPos(msg);
        }
    }

    /// <summary>
    /// Ignores the message contents and plays the skillcast1 animation once on every monster
    /// currently in the active scene.
    /// </summary>
    private void OnNetMessage(GS2U_Date_PlayerAnimation_Sync msg)
    {
        List<Monster> monsterList = WorldState.activeScene.entities.listMonster;
        for(int i = 0; i < monsterList.Count; ++i)
        {
            monsterList[i].Play("skillcast1", WrapMode.Once, true, 0.2f, 1f, 0f);
        }
    }

    private void OnNetMessage(GS2U_Date_ResetFindTreasure_Sync msg)
    {
        DateFindTreasure dateFindTreasure = global::Common.UIManager.Instance.FindUISceneByType<DateFindTreasure>(false);
        if(null != dateFindTreasure)
        {
            dateFindTreasure.ResetFindTreasure(msg);
        }
    }

    /// <summary>
    /// Each welcome handler is the entry point for its game and opens the panel through a static
    /// Open. Later sync messages for that game look up this panel and do nothing until it exists.
    /// </summary>
    private void OnNetMessage(GS2U_DateFindTreasure_Welcome_Sync msg)
    {
        DateFindTreasure.Open(msg);
    }

    /// <summary>
    /// The find-treasure score update goes to DateFindTreasure.RefreshSocre, not to the pool party
    /// panel.
    /// </summary>
    private void OnNetMessage(GS2U_Date_FindTreasure_Sync msg)
    {
        DateFindTreasure dateFindTreasure = global::Common.UIManager.Instance.FindUISceneByType<DateFindTreasure>(false);
        if (null != dateFindTreasure)
        {
            dateFindTreasure.RefreshSocre(msg);
        }
    }

    /// <summary>
    /// Despite its generic name, this score message only updates an open pool party panel.
    /// </summary>
    private void OnNetMessage(GS2U_Date_RefreshSocre_Sync msg)
    {
        DatePoolParty datePP = global::Common.UIManager.Instance.FindUISceneByType<DatePoolParty>(false);
        if (null != datePP)
        {
            datePP.RefreshSocre(msg);
        }
    }

    private void OnNetMessage(GS2U_Date_ResetPoolShooting_Sync msg)
    {
        DatePoolParty datePP = global::Common.UIManager.Instance.FindUISceneByType<DatePoolParty>(false);
        if (null != datePP)
        {
            datePP.ResetShooting(msg);
        }
    }

    private void OnNetMessage(GS2U_DatePoolShooting_Welcome_Sync msg)
    {
        DatePoolParty.Open(msg);
    }

    private void OnNetMessage(GS2U_Date_ResetBox_Sync msg)
    {
        DatePushBoxPanel dateBox = global::Common.UIManager.Instance.FindUISceneByType<DatePushBoxPanel>(false);
        if(null != dateBox)
        {
            dateBox.ResetBox(msg);
        }
    }

    private void OnNetMessage(GS2U_DatePushBox_GreateNPC_Sync msg)
    {
        DatePushBoxPanel dateBox = global::Common.UIManager.Instance.FindUISceneByType<DatePushBoxPanel>(false);
        if (null != dateBox)
        {
            dateBox.CreateBoxSuccsee(msg);
        }
    }

    private void OnNetMessage(GS2U_DatePushBox_Welcome_Sync msg)
    {
        DatePushBoxPanel.Open(msg);
    }

    private void OnNetMessage(GS2U_DatePushBox_Succeed_Sync msg)
    {
        DatePushBoxPanel dateBox = global::Common.UIManager.Instance.FindUISceneByType<DatePushBoxPanel>(false);
        if (null != dateBox)
        {
            dateBox.UpdateBoxNpcState(msg);
        }
    }

    private void OnNetMessage(GS2U_DateLink_DeduffBuff_Sync msg)
    {
        // Every link-game handler below follows the same pattern: find the open EliminatePanel and
        // pass the message on, or drop it when none is open.
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.GS2U_DateLink_DeduffBuff_Sync(msg);
        }
    }

    private void OnNetMessage(GS2U_DateLink_BuffAddTime_Sync msg)
    {
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.GS2U_DateLink_BuffAddTime_Sync(msg);
        }
    }

    private void OnNetMessage(GS2U_DateLink_BuffBuff_Sync msg)
    {
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.GS2U_DateLink_BuffBuff_Sync(msg);
        }
    }

    private void OnNetMessage(GS2U_DateLink_BuffPower_Sync msg)
    {
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.GS2U_DateLink_BuffPower_Sync(msg);
        }
    }

    private void OnNetMessage(GS2U_DateLink_BuffAddScore_Sync msg)
    {
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.DateLink_BuffAddScore(msg);
        }
    }

    private void OnNetMessage(GS2U_DateLink_Link_Sync msg)
    {
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.DateLink_Link(msg);
        }
    }

    private void OnNetMessage(GS2U_DateLink_Select_Ack msg)
    {
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.DateLink_Select(msg);
        }
    }

    private void OnNetMessage(GS2U_DateLink_MainTime_Sync msg)
    {
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.GS2U_DateLink_MainTime_Sync(msg);
        }
    }

	private void OnNetMessage(GS2U_DateLink_Welcome_Sync msg)
	{
		EliminatePanel.Open(msg);
	}

	private void OnNetMessage(GS2U_DateLink_GameEnd_Sync msg)
	{
        // A reward panel that is already showing is closed first, so the Open at the end shows a
        // fresh panel for this result instead of leaving the old one up.
        DateRewardPanel rewardPanel = global::Common.UIManager.Instance.FindUISceneByType<DateRewardPanel>(false);
        if (null != rewardPanel)
            rewardPanel.ClosePanel();
        // The push-box and link game panels are closed through their static ClosePanel before the
        // reward panel opens, so the reward panel is the only one of these left up when the game
        // ends.
        DatePushBoxPanel.ClosePanel();
        EliminatePanel.ClosePanel();
		DateRewardPanel.Open(msg);
	}

    private void OnNetMessage(GS2U_DateLink_ResetGem_Sync msg)
    {
        EliminatePanel dateEP = global::Common.UIManager.Instance.FindUISceneByType<EliminatePanel>(false);
        if (null != dateEP)
        {
            dateEP.DateLink_ResetGem(msg);
        }
    }

    /// <summary>
    /// 隐藏主界面按钮
    /// </summary>
    public void NoshowOnMainPanel()
    {
        // The role pet is hidden only when it is active, and the backpack button is hidden as
        // well; nothing happens when no main panel is found.
        MainPanel mainPanel = global::Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
        if (null != mainPanel && null != mainPanel.m_rolePet && mainPanel.m_rolePet.gameObject.activeSelf)
            mainPanel.m_rolePet.gameObject.SetActive(false);
        if (null != mainPanel)
            mainPanel.GetbackpackBtn.SetActive(false);
    }

    /// <summary>
    /// 显示主界面按钮
    /// </summary>
    public void ShowOnMainPanel()
    {
        // Mirrors NoshowOnMainPanel: it shows the pet only when it is inactive, then shows the
        // backpack button.
        MainPanel mainPanel = global::Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
        if (null != mainPanel && null != mainPanel.m_rolePet && mainPanel.m_rolePet.gameObject.activeSelf == false)
            mainPanel.m_rolePet.gameObject.SetActive(true);
        if (null != mainPanel)
            mainPanel.GetbackpackBtn.SetActive(true);
    }

    public void UnInitialize()
	{
		if (this.m_msgReg != null)
		{
			// The registration is disposed and then set to null, so a later Initialize registers
			// the handlers again.
			this.m_msgReg.Dispose();
			this.m_msgReg = null;
		}
	}

	#region 相关约会数据

    /// <summary>
    /// Pairs one configuration row with a validity flag. CheckAppointmentValid rewrites that flag
    /// each time AppointmentDateInfos is read, and the same objects are reused, so any held
    /// reference sees the flag change.
    /// </summary>
    public class AppointmentDataInfo
    {
        //是否有效 1有效  0 无效
        public int valid;

        public Database.Cfgappointment cfg;

        public AppointmentDataInfo(int isValid, Database.Cfgappointment cfgAp)
        {
            valid = isValid;
            cfg = cfgAp;
        }
    }

	/// <summary>
	/// 按地图id获取配置
	/// </summary>
	public Database.Cfgappointment GetAppointmentByMapID(int mapID)
	{
        // The configuration array is loaded on the first call and then cached. The linear scan
        // returns the first row whose mapid matches, or null when none does.
        if (null == cfgAppointmentArr)
            cfgAppointmentArr = Database.Cfgappointment.GetAll();
		for (int i = 0; i < cfgAppointmentArr.Length; i++)
		{
			if (cfgAppointmentArr[i].mapid == mapID)
				return cfgAppointmentArr[i];
		}
		return null;
	}

    /// <summary>
    /// 相关约会数据
    /// </summary>
    public List<AppointmentDataInfo> AppointmentDateInfos
	{
		get
		{
            // The list is built only once, with every entry starting as invalid (0). Later reads
            // reuse these same objects.
            if (null == appointmentDateInfos)
            {
                appointmentDateInfos = new List<AppointmentDataInfo>();
                Database.Cfgappointment[] cfgs = Database.Cfgappointment.GetAll();
                for (int i = 0; i < cfgs.Length; i++)
                {
                    appointmentDateInfos.Add(new AppointmentDataInfo(0, cfgs[i]));
                }
            }

            // On every read, validity is checked again against the current server time, and the
            // cached list is sorted in place. A caller that keeps the list will see its order
            // change after the next read.
            System.DateTime nowTime = GameTime.GetDataTimeBySerTime(GameTime.GetCurServeTime);
            for (int i = 0; i < appointmentDateInfos.Count; i++)
            {
                CheckAppointmentValid(nowTime, appointmentDateInfos[i]);
            }
            appointmentDateInfos.Sort(SortAppointmentDataInfo);
            return appointmentDateInfos;
		}
	}

    /// <summary>
    /// 按地图id获取当期的约会数据
    /// </summary>
    public AppointmentDataInfo GetAppointmentDataInfoByMap(int mapID)
    {
        AppointmentDataInfo info = null;
        // Reading the property checks validity and sorts before the search, and it assigns the
        // same list back to the field. The first entry with a matching mapid in the sorted order
        // is returned, or null when none matches.
        appointmentDateInfos = AppointmentDateInfos;
        for (int i = 0; i < appointmentDateInfos.Count; i++)
        {
            if(appointmentDateInfos[i].cfg.mapid == mapID)
            {
                info = appointmentDateInfos[i];
                break;
            }
        }

        return info;
    }

    /// <summary>
    /// For type 2, param holds weekdays and the entry is valid when any of them is today's.
    /// DayOfWeek counts Sunday as 0, so a param of 7 also counts as Sunday. Example: params {3,7}
    /// on a Sunday: 3 is not 0, then 7 matches Sunday, so valid becomes 1. On a Tuesday (2) nothing
    /// matches, so valid becomes 0. Type 1 is always valid.
    /// </summary>
    private void CheckAppointmentValid(DateTime dt, AppointmentDataInfo info)
    {
        //条件类型 1开启双排队伍  2每周两天
        if (info.cfg.type == 2)
        {
            int[] vs = info.cfg.param;
            for (int i = 0; i < vs.Length; i++)
            {
                if (vs[i] == (int)dt.DayOfWeek || (dt.DayOfWeek == DayOfWeek.Sunday && vs[i] == 7))
                {
                    info.valid = 1;
                    return;
                }
            }
            info.valid = 0;
        }
        else if(info.cfg.type == 1)
        {
            // Types other than 1 and 2 leave the flag unchanged, so such entries keep their
            // starting 0.
            info.valid = 1;
        }
    }

    /// <summary>
    /// Sorts valid entries before invalid ones by comparing valid in descending order, then by
    /// ascending config id. Example: (valid 0, id 1), (valid 1, id 5), (valid 1, id 2) sorts to id
    /// 2, id 5, id 1.
    /// </summary>
    private int SortAppointmentDataInfo(AppointmentDataInfo a1, AppointmentDataInfo a2)
    {
        int result = a2.valid.CompareTo(a1.valid);
        if(result == 0)
            result = a1.cfg.id.CompareTo(a2.cfg.id);
        return result;
    }

	#endregion
}
