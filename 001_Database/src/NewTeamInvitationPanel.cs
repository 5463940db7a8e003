/*
 * Shows the team invitations held in the shared NewTeamManager list as a scrolling grid of rows,
 * each with a map name, inviter, entry level, age and accept button. Open reuses an existing scene
 * or loads one. Once its UI resources load, the panel caches localized format strings, wires its
 * buttons and fills the grid. UpdateInvite can be called again to refresh the rows from the list.
 * Accepting or ignoring all removes entries from that same list, hides the main panel's invite
 * indicator when nothing remains and closes the scene; accepting then sends a join request through
 * the manager.
 */
using System.Collections.Generic;
using UnityEngine;

using Common;
using Locale;
using Network;
using Network.Messages;
using Database;

public class NewTeamInvitationPanel : UIScene
{
    NewTeamManager mgr;

    GameObject tmp;
    GameObject ignoreAll;
    GameObject close;
    GameObject closeBtn;
    UIScrollView scorll;
    UIGrid grid;

    /// <summary>
    /// Returns the single instance. An existing scene is only reactivated, so its rows are not
    /// rebuilt here; a new scene fills itself once its resources load.
    /// </summary>
    public static NewTeamInvitationPanel Open()
    {
        NewTeamInvitationPanel invitePnl = UIManager.Instance.FindUISceneByType<NewTeamInvitationPanel>();
        if (invitePnl == null)
        {
            invitePnl = UIManager.Instance.OpenScene<NewTeamInvitationPanel>("UI/Panel/NewTeamPanel/NewTeamInvitationPanel", true, true);
        }
        else
        {
            invitePnl.gameObject.SetActive(true);
        }
        return invitePnl;
    }

    /// <summary>
    /// Does nothing when no panel scene is found.
    /// </summary>
    public static void Close()
    {
        NewTeamInvitationPanel invitePnl = UIManager.Instance.FindUISceneByType<NewTeamInvitationPanel>();

        if (invitePnl != null)
        {
            invitePnl.OnClosed();
        }
    }

    /// <summary>
    /// Localized format templates, filled in OnUIResLoaded and used for the level label and the
    /// invite age text.
    /// </summary>
    string levelStr = "";
    string dayStr = "";
    string hourStr = "";
    string minStr = "";
    string secStr = "";

    protected override void OnUIResLoaded()
    {
        levelStr = TextManager.GetText_S(TextDef.equip_refining_level);
        dayStr = TextManager.GetText_S(TextDef.partner_show_days);
        hourStr = TextManager.GetText_S(TextDef.partner_show_hours);
        minStr = TextManager.GetText_S(TextDef.friend_17);
        secStr = TextManager.GetText_S(TextDef.pet_territory_text_timeago);

        mgr = Singleton<NewTeamManager>.Instance;

        tmp = rootTransform.Find("tmp").gameObject;
        ignoreAll = rootTransform.Find("ignoreAllBtn").gameObject;
        // Discards every pending invite at once and hides the main panel's invite indicator, so
        // the indicator no longer points at an empty list.
        UIEventListener.Get(ignoreAll).onClick = delegate(GameObject o) 
        {
            MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel)
            {       
                mainPanel.ShowTeamInvite(false);
            }
            mgr.invites.Clear();
            OnClosed();
        };
        close = rootTransform.Find("close").gameObject;
        closeBtn = rootTransform.Find("closeBtn").gameObject;
        // The chained assignment gives both close controls the same handler.
        UIEventListener.Get(closeBtn).onClick = UIEventListener.Get(close).onClick = delegate(GameObject o) { OnClosed(); };
        scorll = rootTransform.Find("panel").GetComponent<UIScrollView>();
        grid = rootTransform.Find("panel/grid").GetComponent<UIGrid>();

        UpdateInvite();
    }

    public void UpdateInvite()
    {
        int count = 0;
        ulong curMS = GameTime.GetCurServeTime;
        for(int i = 0; i < mgr.invites.Count; i++)
        {
            InviteInfo inviteInfo = mgr.invites[i];

            // Rows are named by their index, so an existing child is reused and only missing rows
            // are cloned from the template.
            Transform invite = grid.transform.Find(i.ToString());
            if (invite == null)
            {
                invite = NGUITools.AddChild(grid.gameObject, tmp).transform;
                invite.name = i.ToString();
            }
            invite.gameObject.SetActive(true);

            Cfgmapsetting mapsetting = Cfgmapsetting.Get(inviteInfo.info.m_copyMapID);

            invite.Find("copyName").GetComponent<UILabel>().text = (mapsetting != null) ? mapsetting.show_name : "";
            invite.Find("Name").GetComponent<UILabel>().text = inviteInfo.info.m_inviterPlayerName;
            invite.Find("level").GetComponent<UILabel>().text = (mapsetting != null) ? string.Format(levelStr, mapsetting.playerEnter_MinLevel) : "";
            invite.Find("time").GetComponent<UILabel>().text = GetStrTime(curMS - inviteInfo.time);

            invite.Find("friendFlag").gameObject.SetActive(inviteInfo.info.m_friendState == 1);
            GameObject acceptBtn = invite.Find("acceptBtn").gameObject;
            UICustomDataHolder.Get(acceptBtn).data = inviteInfo;
            UIEventListener.Get(acceptBtn).onClick = ClickAccept;
            count++;
        }
        // Rows past the current count are left over from a longer earlier list. They are hidden
        // rather than destroyed, so a later refresh can reuse them.
        for (int i = count; i < grid.transform.childCount; i++)
        {
            Transform invite = grid.transform.Find(i.ToString());
            if (invite != null)
            {
                invite.gameObject.SetActive(false);
            }
        }

        // Lays the grid out again after rows were shown or hidden.
        grid.repositionNow = true;
    }

    void ClickAccept(GameObject obj)
    {
        // While the team menu is not active, accepting is refused with a prompt and the invite
        // stays in the list.
        if (!MainMenuPanel.IsMenuActive(TMenuType.Team))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.personality_noPicFunc), null, null, 0, MsgPriority.Low, true);
            return;
        }

        InviteInfo inviteInfo = UICustomDataHolder.Get(obj).data as InviteInfo;
        if (inviteInfo == null)
        {
            return;
        }

        // Removes only the first invite from the same inviter ID, then stops. The inner break also
        // skips the indicator update when no main panel exists.
        if (mgr.invites != null)
        {
            for (int i = 0; i < mgr.invites.Count; i++)
            {
                if (mgr.invites[i].info.m_inviterPlayerID == inviteInfo.info.m_inviterPlayerID)
                {
                    mgr.invites.Remove(mgr.invites[i]);

                    if (mgr.invites.Count == 0)
                    {
                        MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
                        if (!mainPanel)
                        {
                            break;
                        }
                        mainPanel.ShowTeamInvite(false);
                    }
                    break;
                }
            }
        }
        OnClosed();
        // The panel closes before the request is sent. The first argument is passed as given.
        mgr.ReqeustAccetpInvite(1, inviteInfo.info.m_inviterPlayerID);
    }

    /// <summary>
    /// Treats t as seconds, picks the largest unit whose threshold is strictly exceeded and
    /// truncates. For example, 7200 gives 2 hours, exactly 3600 is not over the hour limit and
    /// gives 60 minutes, and 45 stays in seconds.
    /// </summary>
    string GetStrTime(ulong t)
    {
        if (t > 24*60*60)
        {
            return string.Format(dayStr, (int)(t/(24*60*60)));
        }
        if (t > 60*60)
        {
            return string.Format(hourStr, (int)(t/(60*60)));
        }
        if (t > 60)
        {
            return string.Format(minStr, (int)(t / 60));
        }

        return string.Format(secStr, t);
    }

    protected void OnClosed()
    {
        UIManager.Instance.CloseScene(this);
    }

    protected override void OnPreDestroy()
    {
    }
}

/// <summary>
/// Pairs a received invite message with a timestamp, which UpdateInvite subtracts from the current
/// server time to show the invite's age.
/// </summary>
public class InviteInfo
{
    public ulong time;
    public GS2U_InviteUJoinTeam info;

    public InviteInfo(ulong _time, GS2U_InviteUJoinTeam _info)
    {
        time = _time;
        info = _info;
    }
}
