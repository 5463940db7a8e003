/*
 * Drives the client side of a battlefield event from three server messages: a ranking list, an
 * award list and a state change. Initialize loads a daily config entry and registers one handler
 * per message, and Uninitialize disposes that registration, so handlers run only between those two
 * calls. The rank and award handlers first call CloseDisorderedWorldPanel, which closes the panel
 * and drops the message when the active scene is on another map. State messages are filtered by
 * the player's level against the config entry and can open an entry prompt or start the panel's
 * leave countdown. The prompts send join or leave requests to the server.
 */
using UnityEngine;
using Common;
using Goods;
using Locale;
using Network;
using Network.Messages;
using UICommon;


public class DisorderedWorldManager : Singleton<DisorderedWorldManager> 
{ 
	NetMessageReg m_msgReg;
    /// <summary>
    /// Map the panel belongs to; any other active map closes it.
    /// </summary>
    public const int mapID = 8000;
    /// <summary>
    /// 混沌战场限制等级
    /// </summary>
    public Database.CfgDailyInterface disordDaily;

#region singleton ctor and dctor

	public override void Initialize()
	{
        if (disordDaily == null)
        {
            // Loaded only when not already set, so the entry fetched on the first Initialize is
            // kept. The state handler reads its level and expects this to be non-null.
            disordDaily = Database.CfgDailyInterface.Get(28);
        }
		// The registration object owns all three bindings; disposing it in Uninitialize removes
		// them together.
		m_msgReg = new NetMessageReg(
			NetMessageReg.Bind<GS2U_lsbattlefield_rank_list>(OnNetMessage),
			NetMessageReg.Bind<GS2U_lsbattlefield_award_list>(OnNetMessage),
			NetMessageReg.Bind<GS2U_synch_lsbattlefield_state>(OnNetMessage)
			);
	}
	
	void OnNetMessage(GS2U_lsbattlefield_rank_list msg)
	{
        if (msg == null) return;
        if (CloseDisorderedWorldPanel()) return;
        if (msg.m_rank_list == null || msg.m_rank_list.Count <= 0) return;
        var panel = UIManager.Instance.FindUISceneByType<DisorderedWorldPanel>(false);
        // A non-empty ranking opens the panel if it is missing, so rankings can bring the UI up on
        // their own.
        if (panel == null) panel = DisorderedWorldPanel.Open();
        panel.UpdateRank(msg.m_rank_list);
	}
    // 打开奖励ui
    void OnNetMessage(GS2U_lsbattlefield_award_list msg)
    {
        if (CloseDisorderedWorldPanel()) return;
        // Unlike rankings, awards never open the panel; with no panel the award list is ignored.
        var panel = UIManager.Instance.FindUISceneByType<DisorderedWorldPanel>(false);
        if (panel != null)
            panel.ShowResultPanel(msg);
    }
	void OnNetMessage(GS2U_synch_lsbattlefield_state msg)
	{
        if (msg == null) return;
        if (msg.m_state == 0) return;
        // Players below the configured level ignore every non-zero state, including the countdown.
        if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) < disordDaily.level)
            return;
        // State 1 shows the entry prompt, 4 starts the leave countdown, and 2 and 3 are accepted
        // but do nothing.
        if (msg.m_state == 1)
            ShowEnterTip();
        else if (msg.m_state == 2) { }
        else if (msg.m_state == 3) { }
        else if (msg.m_state == 4)
        {
            if (CloseDisorderedWorldPanel()) return;
            var panel = UIManager.Instance.FindUISceneByType<DisorderedWorldPanel>(false);
            if (panel == null) panel = DisorderedWorldPanel.Open();
            panel.StartLeaveCount();
        }
	}
	#endregion singleton ctor and dctor
    public void RequestEnterDisorderedWorld()
    {
        var msg = new U2GS_Join_lsbattlefield();
        Networker.Instance.SendMessage(msg);
    }

	public override void Uninitialize()
	{
		if (m_msgReg != null)
		{
			m_msgReg.Dispose();
			m_msgReg = null;
		}
	}
    public void ClearData()
    {
    }


    /// <summary>
    /// 显示进入混沌战场确认框
    /// </summary>
    public void ShowEnterTip()
    {
        // 如果在奥运赛车副本里不弹出此确认框
        if (WorldState.activeScene != null)
        {
            Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (map != null && Daily.DailyManager.Instance.IsBikeRaceMap(map))
            {
                return;
            }
        }
        var buttonInfo1 = new ButtonInformation();
        buttonInfo1.buttonName = TextManager.GetText_S(TextDef.C_4);
        // Confirming only sends the join request; entering the map itself is left to the server.
        buttonInfo1.buttonDelegate = (go) => { RequestEnterDisorderedWorld(); };
        var buttonInfo2 = new ButtonInformation();
        buttonInfo2.buttonName = TextManager.GetText_S(TextDef.D_4);

        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.oneking_getin), buttonInfo1, buttonInfo2);
    }
    /// <summary>
    /// 显示退出混沌战场确认框
    /// </summary>
    public void ShowOutTip()
    {
        var buttonInfo1 = new ButtonInformation();
        buttonInfo1.buttonName = TextManager.GetText_S(TextDef.map_leave_battleField);

        var buttonInfo2 = new ButtonInformation();
        buttonInfo2.buttonName = TextManager.GetText_S(TextDef.D_4);
        // Confirming clears the local player's blackboard, when its controller is a
        // PlayerController that has one, and then asks the server to leave the copy map. If there
        // is no active scene, nothing is sent.
        buttonInfo1.buttonDelegate = (go) => {
            if (WorldState.activeScene == null)
                return;
            var ctrl = WorldState.activeScene.GetLocalPlayer().actionCmdController as PelnoTra.PlayerController;
            var bb = ctrl == null ? null : ctrl.blackboard;
            if (bb != null)
                bb.EraseAll();
            var msg = new U2GS_LeaveCopyMap();
            Networker.Instance.SendMessage(msg);
        };
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.oneking_guidance), buttonInfo1, buttonInfo2);
    }

    /// <summary>
    /// 检测混沌战场ui是否需要关闭
    /// </summary>
    bool CloseDisorderedWorldPanel()
    {
        // With no active scene the check returns false, so messages are still handled. Example:
        // active map 1234 differs from 8000, so the panel is closed if open and true is returned
        // even when no panel was open.
        var scene = WorldState.activeScene;
        if (scene != null && scene.mapId != mapID)
        {
            var panel = UIManager.Instance.FindUISceneByType<DisorderedWorldPanel>(false);
            if (panel != null) DisorderedWorldPanel.Close();
            return true;
        }
        return false;
    }
}
