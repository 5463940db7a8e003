/*
 * Shows a ready-check popup for a team about to enter a dungeon copy, with a ten-second countdown
 * bar, one head slot per member, and confirm and cancel buttons. Resource loading wires the
 * buttons, names the four slots after member player IDs and subscribes to head-picture downloads.
 * OnUpdate then drives the countdown and, five seconds after it ends, replaces this popup with the
 * team panel. Confirming sends a ready flag of 1 and locks the buttons, while cancelling, or a
 * non-leader letting the clock run out, sends 0. The leader only watches, since both buttons stay
 * disabled for them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Friends;
using Locale;

/// <summary>
/// Plain data record for one entry in a list of team copies; the constructor copies each argument
/// into the field of the same name.
/// </summary>
public class TeamCopyInfo
{
    public string copyName = "";
    public bool isTittle;
    public int mapID;
    public int copyType;
    public bool isShow;

    public TeamCopyInfo(bool _isTittle, int _mapID, int _copyType, bool _isShow, string _copyName)
    {
        isTittle = _isTittle;
        mapID = _mapID;
        copyType = _copyType;
        isShow = _isShow;
        copyName = _copyName;
    }

}

public class NewTeamQuickStartPanel : UIScene
{
    /// <summary>
    /// Seconds of countdown before the popup switches to the enter-tips view.
    /// </summary>
    float mTime = 10;
    /// <summary>
    /// Extra seconds after the countdown before the popup closes, so with the defaults it closes 15
    /// seconds after count.
    /// </summary>
    float overTime = 5;
    UIProgressBar process;
    UILabel btnLabel;
    GameObject cancelBtn;
    /// <summary>
    /// Time.time when resources loaded; all countdown math measures elapsed time from here.
    /// </summary>
    float count;
    
    NewTeamManager mgr;

    /// <summary>
    /// Four player slots, found as Players/0 to Players/3 and renamed to member player IDs so they
    /// can be matched by ID string.
    /// </summary>
    Transform[] trans = new Transform[4];

    string cancelStr = "";
    string timeStr = "";
    GameObject enterTips;
    UILabel copyName;

    /// <summary>
    /// Cleared once a non-leader confirms; after that, cancel clicks are ignored and the timeout no
    /// longer sends a not-ready flag.
    /// </summary>
    bool updateFlag = true;
    /// <summary>
    /// Set once the countdown has run out; OnUpdate uses it to start the overTime wait.
    /// </summary>
    bool updateOverTimeFlag = false;

    GameObject okBtn;

    /// <summary>
    /// Member IDs paired with their slot, so a finished head-picture download can be routed to the
    /// right slot.
    /// </summary>
    List<NewFriendChatPanel.ChatInfoTrans> m_teamList = new List<NewFriendChatPanel.ChatInfoTrans>();

    public static NewTeamQuickStartPanel Open()
    {
        // Reuses a panel already in the scene list and just reactivates it; the prefab is loaded
        // only when none exists.
        NewTeamQuickStartPanel panel = Common.UIManager.Instance.FindUISceneByType<NewTeamQuickStartPanel>(true);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<NewTeamQuickStartPanel>("UI/Panel/NewTeamPanel/NewTeamQuickStartPanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    public static void Close()
    {
        NewTeamQuickStartPanel panel = Common.UIManager.Instance.FindUISceneByType<NewTeamQuickStartPanel>(false);
        if (panel != null)
        {
            panel.OnClosed();
        }
    }

    public override UISceneType sceneType
    {
        get { return UISceneType.PopUp; }
    }

    protected override void OnUIResLoaded()
    {
        mgr = NewTeamManager.Instance;
        enterTips = rootTransform.Find("enterTips").gameObject;
        cancelStr = TextManager.GetText_S(TextDef.D_4);
        timeStr = TextManager.GetText_S(TextDef.needforspeedtext5);
        count = Time.time;
        process = rootTransform.Find("process").GetComponent<UIProgressBar>();
        btnLabel = rootTransform.Find("close/Label").GetComponent<UILabel>();
        cancelBtn = rootTransform.Find("close").gameObject;
        okBtn = rootTransform.Find("ok").gameObject;


        // Confirm locks both buttons and turns the local player's own slot from grey to white by
        // matching the slot name against the role ID. For non-leaders it also switches to the
        // enter-tips view and reports ready with flag 1.
        UIEventListener.Get(okBtn).onClick = delegate(GameObject o)
        {
            TaskManager.GetInstance().ClearTaskRunningData();
            cancelBtn.GetComponent<UISprite>().color = Color.grey;
            cancelBtn.GetComponent<BoxCollider>().enabled = false;
            okBtn.GetComponent<UISprite>().color = Color.grey;
            okBtn.GetComponent<BoxCollider>().enabled = false;
            for (int i = 0; i < trans.Length; ++i)
            {
                if (trans[i].name == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString())
                {
                    trans[i].Find("icon").GetComponent<UISprite>().color = Color.white;
                    trans[i].Find("Texture").GetComponent<UITexture>().color = Color.white;
                    break;
                }
            }
            if (!mgr.IsLeader())
            {
                ShowEnterTips();
                updateFlag = false;
                mgr.RequestTeamOp((int)Network.Protocol.CS_Team_OP.CS_TEAM_READY, 1);
            }
        };
       

        // The leader cannot confirm or cancel here, so both buttons start greyed with colliders
        // off. Other members get them white, with colliders following this component's enabled
        // state.
        if (mgr.IsLeader())
        {
            cancelBtn.GetComponent<UISprite>().color = Color.grey;
            cancelBtn.GetComponent<BoxCollider>().enabled = false;
            okBtn.GetComponent<UISprite>().color = Color.grey;
            okBtn.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            cancelBtn.GetComponent<UISprite>().color = Color.white;
            cancelBtn.GetComponent<BoxCollider>().enabled = enabled;
            okBtn.GetComponent<UISprite>().color = Color.white;
            okBtn.GetComponent<BoxCollider>().enabled = enabled;
        }
        UIEventListener.Get(cancelBtn).onClick = ClickCancel;

        // Slots and the copy-name label must be found before InitPlayer, which writes into both.
        for (int i = 0; i < trans.Length; ++i)
        {
            trans[i] = rootTransform.Find("Players/" + i);
        }
        copyName = rootTransform.Find("process/label").GetComponent<UILabel>();

        InitPlayer();

        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
    }


    void ShowEnterTips()
    {

        enterTips.SetActive(true);
        cancelBtn.SetActive(false);
        okBtn.SetActive(false);
        process.gameObject.SetActive(false);

    }


    /// <summary>
    /// Does nothing when there is no team info or member list. Assumes no more than four members,
    /// the length of trans.
    /// </summary>
    void InitPlayer()
    {
        if (mgr.myTeamInfo != null && mgr.myTeamInfo.m_infos != null)
        {
            UISprite head = null;
            UITexture icon = null;
            for (int i = 0; i < mgr.myTeamInfo.m_infos.Count; ++i)
            {
                Network.Messages.TeamMemberInfo info = mgr.myTeamInfo.m_infos[i];
                trans[i].name = info.m_playerID.ToString();
                trans[i].Find("level").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.equip_refining_level), mgr.myTeamInfo.m_infos[i].m_level);
                head = trans[i].Find("icon").GetComponent<UISprite>();
                icon = trans[i].Find("Texture").GetComponent<UITexture>();
                // Every member except the leader starts grey and is turned white later by
                // UpdateHeadIconState or by the confirm click.
                if (info.m_playerID != mgr.myTeamInfo.m_base.m_leaderID)
                {
                    head.color = Color.grey;
                    icon.color = Color.grey;
                }
                PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head, head);
                NewFriendChatPanel.ChatInfoTrans ift = new NewFriendChatPanel.ChatInfoTrans(info.m_playerID, trans[i]);
                if (!m_teamList.Contains(ift))
                {
                    m_teamList.Add(ift);
                }
                // Applies an already downloaded picture at once; otherwise the sprite icon stays
                // until the download event fires.
                OnPicDownloadHandler(info.m_playerID);
            }
            Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(mgr.myTeamInfo.m_base.m_copyMapID);
            // Falls back to a generic text when the copy map ID has no map setting.
            copyName.text = map != null ? string.Format(TextManager.GetText_S(TextDef.team_string_21), map.show_name) : TextManager.GetText_S(TextDef.team_string_22);
        }
    }

    /// <summary>
    /// Turns the slot named after id white, stopping at the first match; an unknown id changes
    /// nothing.
    /// </summary>
    public void UpdateHeadIconState(ulong id)
    {
        for (int i = 0; i < trans.Length; ++i)
        {
            if (trans[i].name == id.ToString())
            {           
                    trans[i].Find("icon").GetComponent<UISprite>().color = Color.white;
                    trans[i].Find("Texture").GetComponent<UITexture>().color = Color.white;     
                    return;
            }
        }
    }


    void ClickCancel(GameObject obj)
    {
        // After a confirm, cancel clicks do nothing.
        if (!updateFlag)
        {
            return;
        }
        cancelBtn.GetComponent<UISprite>().color = Color.grey;
        cancelBtn.GetComponent<BoxCollider>().enabled = false;
        okBtn.GetComponent<UISprite>().color = Color.grey;
        okBtn.GetComponent<BoxCollider>().enabled = false;
        // Reports not ready with flag 0, closes, then reopens the team panel. With no team info
        // left, it opens the default panel and asks the server to create a team.
        mgr.RequestTeamOp((int)Network.Protocol.CS_Team_OP.CS_TEAM_READY, 0);
        OnClosed();
        if (mgr.myTeamInfo == null)
        {
            NewTeamPanel.Open();
            NewTeamManager.Instance.RequestTeamOp((int)Network.Protocol.CS_Team_OP.CS_TEAM_CREATE);
        }
        else
        {
            NewTeamPanel.Open(true);
        }
    }

    /// <summary>
    /// Example with the defaults: 3.4 s after load the bar is at 0.34 and the label shows 6 seconds
    /// left, because the int cast truncates 6.6. From 10 s the bar stays full and the enter tips
    /// show. At 15 s the popup closes and the team panel reopens as in ClickCancel.
    /// </summary>
    public override void OnUpdate()
    {
        if (updateOverTimeFlag && (Time.time - count - mTime >= overTime))
        {
            updateOverTimeFlag = false;
            OnClosed();
            if (mgr.myTeamInfo == null)
            {
                NewTeamPanel.Open();
                NewTeamManager.Instance.RequestTeamOp((int)Network.Protocol.CS_Team_OP.CS_TEAM_CREATE);
            }
            else
            {
                NewTeamPanel.Open(true);
            }
        }
        if (Time.time - count < mTime)
        {
            process.value = (Time.time - count) / mTime;
            btnLabel.text = cancelStr + string.Format(timeStr, (int)(mTime - (Time.time - count)));
        }
        else
        {
            updateOverTimeFlag = true;
            ShowEnterTips();
            process.value = 1.0f;
            btnLabel.text = cancelStr;
            // This branch runs on each update after the countdown is over; only a non-leader who
            // has not confirmed reports not ready here.
            if (!mgr.IsLeader() && updateFlag)
                mgr.RequestTeamOp((int)Network.Protocol.CS_Team_OP.CS_TEAM_READY, 0);
        }
    }

    /// <summary>
    /// Called by the head-picture download event and directly from InitPlayer. For the matching
    /// member it shows the downloaded texture and hides the sprite icon, or shows the icon when no
    /// picture is available yet.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (m_teamList.Count > 0)
        {
            for (int index = 0; index < m_teamList.Count; ++index)
            {
                if (id == m_teamList[index].sendId)
                {
                    Texture2D headPic = RoleHeadPicManager.Instance.GetRoleHeadPic(m_teamList[index].sendId);
                    UITexture texture = m_teamList[index].trans.FindChild("Texture").GetComponent<UITexture>();
                    GameObject icon = m_teamList[index].trans.FindChild("icon").gameObject;
                    if (headPic != null && texture != null)
                    {
                        icon.SetActive(false);
                        texture.gameObject.SetActive(true);
                        texture.mainTexture = headPic;
                    }
                    else
                    {
                        icon.SetActive(true);
                        texture.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    protected void OnClosed()
    {
        Common.UIManager.Instance.CloseScene(this);
    }


    /// <summary>
    /// Unsubscribes so the picture manager stops calling into a destroyed panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (RoleHeadPicManager.Instance != null)
        {
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        }
    }
}
