/*
 * Shows a prompt naming the sender and the target map from a GS2U_ReceiveNotice, with a 30-second
 * countdown on the cancel button. Open stores the message in a static field that OnUIResLoaded
 * reads to fill in the text and start the countdown timer. Confirming runs entry checks on the
 * local player and on the team members. It then either sends a U2GS_DateEnter_Request for maps of
 * certain subtypes or reports Ready to the team. Cancelling posts a team chat line. When the
 * countdown runs out, the panel closes itself, first starting team matching if the team is marked
 * searchable.
 */
using UnityEngine;
using Common;
using Network.Messages;
using Locale;
using Database;
using Network;

public class NoticeLeaderPanel : UIScene
{
    private NewTeamManager mgr;

    /// <summary>
    /// Static so that Open can set it before the panel's resources load; every instance reads the
    /// last message passed to Open.
    /// </summary>
    private static GS2U_ReceiveNotice notice;

    private GameObject okBtn;
    private GameObject cancelBtn;

    private UILabel noticeLabel;
    private UILabel cancelLabel;
    Cfgmapsetting map;

    int countDownID = 0;

    public static NoticeLeaderPanel Open(GS2U_ReceiveNotice msg)
    {
        // Set before the panel is opened or found, so OnUIResLoaded sees this message.
        notice = msg;
        NoticeLeaderPanel panel = UIManager.Instance.FindUISceneByType<NoticeLeaderPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<NoticeLeaderPanel>("UI/Panel/NewTeamPanel/NoticeLeaderPanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);           
        }

        return panel;
    }

    public static void Close()
    {
        NoticeLeaderPanel panel = UIManager.Instance.FindUISceneByType<NoticeLeaderPanel>(false);
        if (panel != null)
        {
            panel.OnClosed();
        }
    }

    protected override void OnUIResLoaded()
    {
        mgr = Singleton<NewTeamManager>.Instance;
        okBtn = rootTransform.Find("ok").gameObject;
        UIEventListener.Get(okBtn).onClick = ClickOk;

        cancelBtn = rootTransform.Find("close").gameObject;
        cancelLabel = rootTransform.Find("close/Label").GetComponent<UILabel>();
        UIEventListener.Get(cancelBtn).onClick = ClickCancel;

        noticeLabel = rootTransform.Find("notice").GetComponent<UILabel>();
        if (notice != null)
        {
            map = Cfgmapsetting.Get((int)notice.m_mapID);
            if (map != null)
            {
                // When the map ID has no Cfgmapsetting entry, the label keeps its authored text
                // and map stays null, so ClickOk refuses to proceed.
                noticeLabel.text = string.Format(TextManager.GetText_S(TextDef.team_string_48), notice.m_sendRoleName, map.show_name);
            }
        }

        // The ID is kept so the timer can be removed when the countdown ends and again in
        // OnPreDestroy.
        countDownID = TimerUtil.SetTimeOut(1f, CountDown, -1);
    }

    int countDown = 30;
    private void CountDown()
    {
        // Unity's overloaded equality makes a destroyed panel compare equal to null, so a tick
        // that arrives after destruction does nothing.
        if (this == null)
        {
            return;
        }

        // Starting at 30, the ticks show 30 down to 1; the tick that finds 0 stops the timer and
        // closes the panel.
        if (countDown > 0)
        {
            if (cancelLabel != null)
            {
                cancelLabel.text = GetTimeStr(countDown);
            }

            countDown--;
        }
        else
        {
            TimerUtil.RemoveTimeOut(countDownID);
            if (cancelLabel != null)
            {
                cancelLabel.text = GetTimeStr(0);
            }

            // Timing out with a searchable team (m_canBeSearched 1) starts matching. It goes
            // through the open NewTeamPanel when there is one; otherwise it requests StartMatch
            // directly and clears the flag locally.
            if (mgr != null && mgr.myTeamInfo.m_base.m_canBeSearched == 1)
            {
                NewTeamPanel panel = UIManager.Instance.FindUISceneByType<NewTeamPanel>(false);
                if (panel != null)
                {                   
                    panel.ClickMatch(null);
                }
                else
                {
                    mgr.RequestTeamOp((byte)ETeamOp.StartMatch);
                    mgr.myTeamInfo.m_base.m_canBeSearched = 0;
                }
            }

            UIManager.Instance.CloseScene(this);
        }
    }

    string GetTimeStr(int time)
    {
        string timeStr = TextManager.GetText_S(TextDef.D_4);
        // At zero only the base text is shown, without the seconds.
        if (time > 0)
        {
            timeStr += string.Format(TextManager.GetText_S(TextDef.needforspeedtext5), time);
        }

        return timeStr;
    }

    void ClickOk(GameObject obj)
    {
        if (map == null)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_36), null, null, 0, MsgPriority.Low, true, true);
            return;
        }

        if (mgr.myTeamInfo != null && mgr.myTeamInfo.m_infos != null)
        {
            // If the local player lacks the action points for the map and purchases remain, the
            // buy dialog opens instead of running any team checks.
            if (Database.Copy.actionPoint < map.useVitality && (int)Cfgglobalsetup.GetInt("action_buytime") > Database.Copy.buyTimes)
            {
                AddActionPoint(null);
                return;
            }

            string prompt = ""; 
            
            Cfgmapsetting ConfigMap = null;
            Cfgmapsetting groupConfigMap = null;
            // For each member the checks run in this order, and the first failure prompts with
            // that member's name and aborts. The checks are: member in a map of nonzero type,
            // group map of type 2, team larger than map.teamtype, too few action points, and no
            // entries left (skipped when daily_entercount is 9999). Then come a level below the
            // minimum and m_code 0. Assist members skip the action-point and entry checks.
            for (int i = 0; i < mgr.myTeamInfo.m_infos.Count; i++)
            {
                var bAssit = mgr.IsAssit(mgr.myTeamInfo.m_infos[i].m_playerID, (ushort)map.id);
                ConfigMap = Cfgmapsetting.Get((int)mgr.myTeamInfo.m_infos[i].m_mapID);
                groupConfigMap = Cfgmapsetting.Get((int)mgr.myTeamInfo.m_infos[i].m_groupID);
                if (ConfigMap != null && ConfigMap.type != 0)
                {
                    prompt = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.team_string_13);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, prompt, null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                else if (groupConfigMap != null && groupConfigMap.type == 2)
                {
                    prompt = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.team_string_14);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, prompt, null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                
                
                // This test does not depend on the member, so it fires on the first member that
                // passes the two checks above.
                if (map.teamtype < mgr.myTeamInfo.m_infos.Count)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.team_string_35), map.teamtype), null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                else if (!bAssit && map.useVitality > 0 && mgr.myTeamInfo.m_infos[i].m_actionPoint < map.useVitality)
                {                    
                    prompt = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.skill_noEnoughEnergy);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, prompt, null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                else if (!bAssit && mgr.myTeamInfo.m_infos[i].m_copyMapLeftCount <= 0 && map.daily_entercount != 9999)
                {
                    prompt = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.team_string_15);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, prompt, null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                else if (map != null && mgr.myTeamInfo.m_infos[i].m_level < map.playerEnter_MinLevel)
                {
                    prompt = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.equipExchange_levelLower);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, prompt, null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                else if (mgr.myTeamInfo.m_infos[i].m_code == 0)
                {
                    prompt = mgr.myTeamInfo.m_infos[i].m_playerName + TextManager.GetText_S(TextDef.team_string_16);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, prompt, null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
            }

            // Maps of subtype 24 to 27 send a U2GS_DateEnter_Request for the appointment on that
            // map. They return without reporting Ready or closing the panel, and send nothing when
            // no appointment is found.
            if (map != null && (map.subtype == 24 || map.subtype == 25 || map.subtype == 26 || map.subtype == 27))
            {
                var appointment = DateUndergroundManager.Instance.GetAppointmentByMapID(map.id);
                if (null != appointment)
                {
                    U2GS_DateEnter_Request request = new U2GS_DateEnter_Request();
                    request.m_id = (byte)appointment.id;
                    Networker.Instance.SendMessage(request);
                }
                return;
            }
        }

        // Reached when every check passed, or directly when there is no team member list.
        mgr.RequestTeamOp((byte)ETeamOp.Ready);
        UIManager.Instance.CloseScene(this);
    }

    void ClickCancel(GameObject obj)
    {
        // Declining posts a fixed team chat line before closing.
        Singleton<ChatManager>.Instance.SendTextChat(ChatChannel.TEAM, TextManager.GetText_S(TextDef.team_string_50), 0, "");

        UIManager.Instance.CloseScene(this);
    }

    void AddActionPoint(GameObject go)
    {
        PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();

        // The cost is for the next purchase, which is buyTimes + 1.
        int needDiamond = CopyManager.Instance.GetBuyVitCostByTimes(Copy.buyTimes + 1);
        int Diamond = player.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
        int BindDiamond = player.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
        // At or past the action_buytime limit, only a prompt is shown.
        if (Cfgglobalsetup.GetInt("action_buytime") <= Copy.buyTimes)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        ButtonInformation buttonInfomationLeft = new ButtonInformation();
        ButtonInformation buttonInfomationRight = new ButtonInformation();
        buttonInfomationRight.buttonName = TextManager.Instance.GetTextCancel();
        string messageStr = "";
        // One diamond balance alone must cover the cost; the two are not added together. The
        // confirm button sends U2GS_buy_action_point; otherwise the left button opens a cash
        // recharge.
        if (needDiamond <= BindDiamond || needDiamond <= Diamond)
        {
            buttonInfomationLeft.buttonName = TextManager.Instance.GetTextConfirm();
            buttonInfomationLeft.buttonDelegate = (GameObject o) =>
            {
                U2GS_buy_action_point buy_Action_Point = new U2GS_buy_action_point();
                Networker.Instance.SendMessage(buy_Action_Point);
            };
            messageStr = string.Format(TextManager.GetText_S(TextDef.UI_copy_vitality_buy_inquiry), needDiamond, CopyManager.Instance.VitDelta());
            messageStr = string.Format(messageStr, needDiamond);
        }
        else
        {
            buttonInfomationLeft.buttonName = TextManager.GetText_S(TextDef.recharge);
            buttonInfomationLeft.buttonDelegate = (GameObject o) =>
            {
                RechargeData.RequstBuy(string.Empty, TRechargeType.cash, true);
            };
            messageStr = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
            messageStr = string.Format(messageStr, needDiamond);
        }
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, messageStr, buttonInfomationLeft, buttonInfomationRight, 40, MsgPriority.Low, true, true);
    }

    protected void OnClosed()
    {
        UIManager.Instance.CloseScene(this);
    }

    protected override void OnPreDestroy()
    {
        // countDownID stays 0 until OnUIResLoaded registers the timer, so only a registered timer
        // is removed.
        if (countDownID != 0)
            TimerUtil.RemoveTimeOut(countDownID);
    }
}
