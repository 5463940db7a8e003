/*
 * Drives a compact team panel in a Unity UI scene: it lists up to four party members with level,
 * name, health bar, leader mark and head picture, and offers buttons that open the fuller team,
 * hall and recommendation panels. OnUIResLoaded looks up every child by path, wires the click
 * handlers, and subscribes to the team-member-changed and head-picture-downloaded events, which
 * OnPreDestroy removes again. Two SetTeamMember overloads fill the same member slots from two
 * sources, a team message from the server and TeamManager data, and both rebuild TeamList, the
 * player-ID-to-slot map that OnPicDownloadHandler reads when a picture arrives. Three separate
 * flags or calls control visibility: isShow for Anchor, m_isShow for Anchor/Offset, and
 * SwitchVisible for TeamList.
 */
using UnityEngine;
using System;
using Common.CommonHelper;
using System.Collections.Generic;
using Network.Messages;
using Common;
using Locale;
using Friends;

public class TeamFasterPanel : UIScene
{
    /// <summary>
    /// Number of member slots. It sizes m_members and m_memberHpBar and is the limit behind the
    /// invite, match and add-member buttons.
    /// </summary>
    private const int MaxMemberNum = 4;

    /// <summary>
    /// Set only by IsShow. While false, OnTeamMemChanged ignores updates; they are dropped, not
    /// queued, so the slots keep old data until the next update arrives while it is true.
    /// </summary>
    private bool m_isShow = true;
    /// <summary>
    /// Localized level suffix, filled in OnUIResLoaded and appended after each member's level
    /// number.
    /// </summary>
    private string levelStr = "";
    /// <summary>
    /// Toggled by OnClick_HideAllPanel to pick which of m_outPos and m_inPos the tween moves
    /// toward.
    /// </summary>
    private bool m_hideAllPanel;

    public TweenPosition m_hideAnmi;

    private Transform m_teamBtn;

    // 组队列表
    private Transform m_teamList;
    private GameObject m_showTeamPanel;
    private GameObject m_leaveTeam;
    private GameObject m_addMember;

    /// <summary>
    /// Slot transforms Member0 to Member3. This array and m_memberHpBar share indices, so slot i's
    /// bar is m_memberHpBar[i].
    /// </summary>
    private Transform[] m_members;
    private UIProgressBar[] m_memberHpBar;

    // 队员二级菜单
    private Transform m_subUI;
    private Transform subUIGrid;
    private bool m_isShowSubUI;
    private Transform m_curSubUIOwner;  // 某个队友

    /// <summary>
    /// Rebuilt on every SetTeamMember call. It pairs each shown player's ID with the slot showing
    /// them, so a picture download can find where to draw the face.
    /// </summary>
    private List<NewFriendChatPanel.ChatInfoTrans> TeamList = new List<NewFriendChatPanel.ChatInfoTrans>()  ;


    private GameObject creatTeamBtn;
    private GameObject teamHallBtn;
    private GameObject noTeam;
    private GameObject team;
    private GameObject invitationBtn;
    private GameObject matchFlag;
    private UIGrid teamGrid;
    private GameObject memberCountFlag;
    private UILabel memberCountLabel;
	private GameObject noTeam_matchFlag;

    private PelroTo.VFX.BindVFXContainer m_vfxPlayer;

    public Action actionCloseTaskTips;

    /// <summary>
    /// Wanted visibility of Anchor. It is stored even before the UI loads, and ApplyShow applies it
    /// once loading finishes.
    /// </summary>
    bool isShow = true;

    /// <summary>
    /// Reuses an existing instance by reactivating it, so only one panel of this type exists; the
    /// prefab is loaded only when none is found.
    /// </summary>
    public static TeamFasterPanel Open()
    {
        TeamFasterPanel panel = UIManager.Instance.FindUISceneByType<TeamFasterPanel>();
        if (panel == null)
            panel = UIManager.Instance.OpenScene<TeamFasterPanel>("UI/Panel/Team/TeamFasterPanel");
        else panel.gameObject.SetActive(true);

        return panel;
    }

    /// <summary>
    /// Does nothing if no instance is open.
    /// </summary>
    public static void Close()
    {
        TeamFasterPanel panel = UIManager.Instance.FindUISceneByType<TeamFasterPanel>();
        if (panel != null)
            UIManager.Instance.CloseScene(panel);
    }

    public TweenPosition GetTp()
    {
        return m_hideAnmi;
    }

    /// <summary>
    /// Before resources load, rootTransform is not usable, so the call is dropped rather than
    /// deferred.
    /// </summary>
    public void SwitchVisible(bool visible)
    {
        if (!hasLoaded)
            return;


           rootTransform.FindChild("Anchor/Offset/TeamList").gameObject.SetActive(visible);


    }

    /// <summary>
    /// Runs once when the prefab is ready. Every lookup below is by fixed path, and a missing child
    /// throws here. Visibility is applied at the end, after all references are set.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        levelStr = TextManager.GetText_S(TextDef.level);
        m_vfxPlayer = new PelroTo.VFX.BindVFXContainer();

        Transform offsetTransform = this.rootGameObject.transform.FindChild("Anchor/Offset").transform;

        // 面板的隐藏和开启
        m_hideAnmi = offsetTransform.GetComponent<TweenPosition>();

        // 组队菜单

        m_teamBtn = offsetTransform.FindChild("ToggleGroup/Team");
        m_teamList = offsetTransform.FindChild("TeamList");
        // The first click on a hidden list only shows it. Once the list is active, a click opens
        // the hall when there is no team, or the team panel when there is one. If the team menu is
        // locked, the early return skips both showing the list and the tips callback.
        UIEventListener.Get(m_teamBtn.gameObject).onClick += (go) =>
            {
                if(m_teamList.gameObject.activeSelf)
                {
                    if (Singleton<NewTeamManager>.Instance.myTeamInfo == null)
                    {
                        if (!MainMenuPanel.IsMenuActive(TMenuType.Team))
                        {
                            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_28), null, null, 0, MsgPriority.Low, true, true);
                            return;
                        }
                        NewTeamHallPanel.Open(0);
                    }
                    else NewTeamPanel.Open(true, 0);
                }

                SwitchVisible(true);
                if (actionCloseTaskTips != null) actionCloseTaskTips.Invoke();
            };

        // These nodes are found by full path from the root, which resolves to the same
        // Anchor/Offset subtree as offsetTransform above.
        memberCountFlag = rootTransform.Find("Anchor/Offset/ToggleGroup/Team/countFlag").gameObject;
        memberCountLabel = rootTransform.Find("Anchor/Offset/ToggleGroup/Team/countFlag/value").GetComponent<UILabel>();
        creatTeamBtn = rootTransform.Find("Anchor/Offset/TeamList/noteam/creatTeam").gameObject;
        teamHallBtn = rootTransform.Find("Anchor/Offset/TeamList/noteam/teamHall").gameObject;
        noTeam = rootTransform.Find("Anchor/Offset/TeamList/noteam").gameObject;
        team = rootTransform.Find("Anchor/Offset/TeamList/team").gameObject;
        teamGrid = rootTransform.Find("Anchor/Offset/TeamList/team").GetComponent<UIGrid>();
        invitationBtn = rootTransform.Find("Anchor/Offset/TeamList/team/InvitationBtn").gameObject;
        matchFlag = rootTransform.Find("Anchor/Offset/TeamList/team/InvitationBtn/matchFlag").gameObject;
		noTeam_matchFlag = rootTransform.Find ("Anchor/Offset/TeamList/noteam/matchFlag").gameObject;

        // Plain assignment, not +=, so this replaces any handler already on the button.
        UIEventListener.Get(invitationBtn).onClick = (o) =>
            {
                if (!MainMenuPanel.IsMenuActive(TMenuType.Team))
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_28), null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                NewTeamRecommendPanel.Open(0);
            };

        // Opens the team panel, then sends the team request. The same pair of calls runs in
        // OnClick_Member when the player has no team.
        UIEventListener.Get(creatTeamBtn).onClick = (o) =>
        {
            if (!MainMenuPanel.IsMenuActive(TMenuType.Team))
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_28), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            NewTeamPanel.Open(false, 0);
            Singleton<NewTeamManager>.Instance.RequestTeamOp(1, 0, 0);
        };

        UIEventListener.Get(teamHallBtn).onClick = (o) =>
            {
                if (!MainMenuPanel.IsMenuActive(TMenuType.Team))
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_28), null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
                NewTeamHallPanel.Open(0);
            };

        // 找队伍页面
        m_showTeamPanel = m_teamList.FindChild("FindTeam").gameObject;
        // Both FindTeam and AddMember lead to OnClick_FindTeam.
        UIEventListener.Get(m_showTeamPanel).onClick += OnClick_FindTeam;

        // 离开队伍
        m_leaveTeam = m_teamList.FindChild("LeaveTeam").gameObject;
        UIEventListener.Get(m_leaveTeam).onClick += OnClick_Leave;

        // 添加队员
        m_addMember = m_teamList.FindChild("AddMember").gameObject;
        UIEventListener.Get(m_addMember).onClick += OnClick_FindTeam;

        m_members = new Transform[MaxMemberNum];
        m_memberHpBar = new UIProgressBar[MaxMemberNum];
        // Each slot must have an HpBar child with a UIProgressBar, or this loop throws during
        // load.
        for (int i = 0; i < MaxMemberNum; i++)
        {
            m_members[i] = m_teamList.FindChild("team/Member" + i);
            UIEventListener.Get(m_members[i].gameObject).onClick += OnClick_Member;
            m_memberHpBar[i] = m_members[i].FindChild("HpBar").GetComponent<UIProgressBar>();
        }

        //设置二级菜单
        m_subUI = m_teamList.FindChild("SubUI");
        subUIGrid = m_subUI.FindChild("SubUI");
        UIEventListener.Get(subUIGrid.FindChild("ReMove").gameObject).onClick += OnClick_ReMove;
        UIEventListener.Get(subUIGrid.FindChild("Leader").gameObject).onClick += OnClick_ReSetLeader;
        UIEventListener.Get(subUIGrid.FindChild("Talk").gameObject).onClick += OnClick_TalkTO;
        UIEventListener.Get(subUIGrid.FindChild("AddFriend").gameObject).onClick += OnClick_AddFriend;
        UIEventListener.Get(subUIGrid.FindChild("Leave").gameObject).onClick += OnClick_Leave;
        // The member submenu starts hidden, and every submenu action hides it again after it runs.
        m_subUI.gameObject.SetActive(false);

        // 成员显示变化添加事件
        Singleton<TeamManager>.Instance.m_onTeamMemberChanged += OnTeamMemChanged;

        //玩家头像下载
        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;

        // The list starts hidden, so the first team-button click shows it.
        SwitchVisible(false);
        ApplyShow();
    }

    public void SwitchShow(bool show)
    {
        isShow = show;
        ApplyShow();
    }

    /// <summary>
    /// Anchor is shown or hidden from the stored isShow. Calls made before load or after close are
    /// skipped; OnUIResLoaded calls this again so a value set early still takes effect.
    /// </summary>
    private void ApplyShow()
    {
        if (hasClosed || !hasLoaded)
            return;
        rootTransform.FindChild("Anchor").gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Fills slots from a server team message. A null message shows the no-team view with its match
    /// flag taken from NewTeamManager.isInMatch. Otherwise the first count entries fill slots 0 to
    /// count-1, and extra entries beyond four are never shown.
    /// </summary>
    public void SetTeamMember(GS2U_MyTeamInfo myTeamInfo, bool updateHead)
    {
        TeamList.Clear();

        if (myTeamInfo == null)
        {
            noTeam.SetActive(true);
            team.SetActive(false);
            memberCountFlag.SetActive(false);
			noTeam_matchFlag.SetActive (Singleton<NewTeamManager>.Instance.isInMatch);
            return;
        }
        int count = myTeamInfo.m_infos.Count;
        memberCountFlag.SetActive(true);
        // The badge shows the total entry count in the message, even if it is larger than the four
        // slots.
        memberCountLabel.text = count.ToString();

        for (int i = 0; i < m_members.Length; i++)
        {
            if (count > i)
            {
                TeamMemberInfo info = myTeamInfo.m_infos[i];
                m_members[i].gameObject.SetActive(true);

                UILabel lvL = m_members[i].Find("lv").GetComponent<UILabel>();
                UILabel nameL = m_members[i].Find("Name").GetComponent<UILabel>();
                // Three looks are used. An m_code of 0 greys everything. A member on another map
                // gets grey text and a grey health bar but white icons. Anyone else is fully
                // white. The text colors are set with inline color tags.
                if (info.m_code == 0)
                {
                    lvL.text = "[929292FF]" + info.m_level + levelStr + "[-]";
                    m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.grey;
                    nameL.text = "[929292FF]" + info.m_playerName + "[-]";
                    m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.grey;
                    m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.grey;
                    m_members[i].Find("Leader").GetComponent<UISprite>().color = Color.grey;
                }
                else if (!Singleton<NewTeamManager>.Instance.IsInSameMap(info.m_playerID))
                {
                    lvL.text = "[929292FF]" + info.m_level + levelStr + "[-]";
                    m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.grey;
                    nameL.text = "[929292FF]" + info.m_playerName + "[-]";
                    m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.white;
                    m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.white;
                    m_members[i].Find("Leader").GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    lvL.text = "[FFFFFFFF]" + info.m_level + levelStr + "[-]";
                    m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.white;
                    nameL.text = "[FFFFFFFF]" + info.m_playerName + "[-]";
                    m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.white;
                    m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.white;
                    m_members[i].Find("Leader").GetComponent<UISprite>().color = Color.white;
                }

                // The crown appears only on the entry whose ID matches the team's leader ID.
                m_members[i].FindChild("Leader").gameObject.SetActive(info.m_playerID == myTeamInfo.m_base.m_leaderID);

                PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head,
                    m_members[i].FindChild("Icon").GetComponent<UISprite>());
                // The percentage is scaled to the bar's 0 to 1 range; for example, 75 gives 0.75.
                m_memberHpBar[i].value = info.m_hpPercent / 100.0f;

                NewFriendChatPanel.ChatInfoTrans ct = new NewFriendChatPanel.ChatInfoTrans(info.m_playerID, m_members[i]);
                if(!TeamList.Equals(ct))
                    TeamList.Add(ct);

                if (updateHead)
                {
                    // Reapplies any cached picture to this slot right away instead of waiting for
                    // the download event.
                    OnPicDownloadHandler(info.m_playerID);
                }
            }
            else
            {
                m_members[i].gameObject.SetActive(false);
            }
        }


        // The invite button shows while slots remain, for example with 3 of 4 filled. The match
        // flag also needs m_canBeSearched to equal 1.
        invitationBtn.SetActive(count < MaxMemberNum);
        matchFlag.SetActive(myTeamInfo.m_infos.Count < MaxMemberNum && myTeamInfo.m_base.m_canBeSearched == 1);

        noTeam.SetActive(false);
        team.SetActive(true);

        // Asks the grid to lay out again, since slots were just switched on or off.
        teamGrid.repositionNow = true;
    }

    Vector3 m_outPos = new Vector3(100f, 95f, 0f);
    Vector3 m_inPos = new Vector3(-120f, 95f, 0f);
    void OnClick_HideAllPanel(GameObject go)
    {
        m_hideAllPanel = !m_hideAllPanel;
        if (m_hideAllPanel)
        {
            m_hideAnmi.to = m_inPos;
            m_hideAnmi.PlayForward();
        }
        else
        {
            m_hideAnmi.to = m_outPos;
            m_hideAnmi.PlayForward();
        }
    }

    /// <summary>
    /// Event handler added in OnUIResLoaded. The whoChanged argument is not used; the whole list is
    /// redrawn each time.
    /// </summary>
    public void OnTeamMemChanged(TeamManager.TeamInfo data, ulong whoChanged)
    {
        if (m_isShow)
            SetTeamMember(data);
    }
    /// <summary>
    /// Fills slots from TeamManager data, skipping the local player, so slot numbers pack other
    /// members from 0 up. Each slot's object name is set to the member's index in data.m_members,
    /// which the submenu handlers parse back. For example, with the local player at index 0 and
    /// others at 1 and 2, slot 0 is named "1" and slot 1 is named "2".
    /// </summary>
    public void SetTeamMember(TeamManager.TeamInfo data)
    {
        bool isLeader = false;
        TeamList.Clear();
        if (data != null && m_members != null && m_members[0] != null)
        {
            TeamManager.TeamMember member = null;
            int member_cnt = 0;
            for (int i = 0; i < data.m_members.Count; i++)
            {
                member = data.m_members[i];
                // The local player is matched by the role ID in the persistent props. Their entry
                // only records whether they lead, then the loop moves on.
                if (member.m_playerID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                {
                    // 自己是队长,才能添加成员
                    isLeader = TeamManager.Instance.IsMemberLeader(i);
                    continue;
                }
                m_members[member_cnt].name = i.ToString();
                m_members[member_cnt].FindChild("Name").GetComponent<UILabel>().text = member.m_playerName;
                m_members[member_cnt].FindChild("Icon").GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon(member.m_career, true);
                m_memberHpBar[member_cnt].value = member.m_hpPC / 100.0f;
                // The Dead marker shows at exactly 0 percent health. The IsOnline child below is
                // shown when the member is offline, the reverse of what its name suggests.
                m_members[member_cnt].FindChild("Dead").gameObject.SetActive(member.m_hpPC == 0);
                m_members[member_cnt].gameObject.SetActive(true);
                m_members[member_cnt].FindChild("Leader").gameObject.SetActive(TeamManager.Instance.IsMemberLeader(i));
                m_members[member_cnt].FindChild("IsOnline").gameObject.SetActive(!member.m_isOnline);

                NewFriendChatPanel.ChatInfoTrans ct = new NewFriendChatPanel.ChatInfoTrans(member.m_playerID, m_members[member_cnt]);
                if (!TeamList.Contains(ct))
                    TeamList.Add(ct);

                // Called for every member on each refresh, unlike the other overload, which uses
                // the updateHead flag.
                OnPicDownloadHandler(member.m_playerID);

                member_cnt++;
            }
            for (int i = member_cnt; i < MaxMemberNum; i++)
            {
                if (m_members[i] != null)
                    m_members[i].gameObject.SetActive(false);
            }
            m_showTeamPanel.SetActive(false);
            // The leave button shows only when no other members remain. Add-member needs the local
            // player to lead and to have 1 or 2 others, because member_cnt + 1 < 4 counts the
            // local player. It is placed 70 units below per member; with 2 others it sits at y =
            // -140.
            m_leaveTeam.SetActive(member_cnt == 0);
            m_addMember.SetActive(isLeader && (member_cnt > 0 && member_cnt + 1 < MaxMemberNum));
            if (m_addMember.activeSelf)
            {
                m_addMember.transform.localPosition = new Vector3(0, -member_cnt * 70, 0);
            }
        }
        else
        {
            m_showTeamPanel.SetActive(true);
            m_leaveTeam.SetActive(false);
            // OnUpdate calls this every frame until a local player exists, then it clears itself
            // and does nothing more.
            refrashTeamInfo = delegate()
            {
                if (GameUtil.GetLocalPlayer() == null)
                    return;
                refrashTeamInfo = null;
            };
            for (int i = 0; i < MaxMemberNum; i++)
            {
                m_members[i].gameObject.SetActive(false);
            }
            m_addMember.SetActive(false);
        }

        // The submenu is hidden on every refresh, so it never points at a slot whose contents just
        // changed.
        m_subUI.gameObject.SetActive(false);
    }

	private Action refrashTeamInfo;
	/// <summary>
	/// Runs the pending refresh delegate, if one is set, once per frame after the base update.
	/// </summary>
	public override void OnUpdate() {
		base.OnUpdate ();
		if(refrashTeamInfo!=null)
		{
			refrashTeamInfo();
		}
	}

    /// <summary>
    /// Removes the two handlers added in OnUIResLoaded. The null checks allow teardown after those
    /// managers are gone.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (TeamManager.Instance != null)
            TeamManager.Instance.m_onTeamMemberChanged -= OnTeamMemChanged;
        if (RoleHeadPicManager.Instance != null)
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
    }

    /// <summary>
    /// Tints every sprite and label under the given transform white when bol is true and grey
    /// otherwise.
    /// </summary>
    void ChangeOnline(Transform trans, bool bol)
    {
        var Sprites = trans.GetComponentsInChildren<UISprite>();
        var Labels = trans.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < Sprites.Length; i++)
        {
            Sprites[i].color = bol ? Color.white : Color.gray;
        }
        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i].color = bol ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// Same routing as the team button and the create button: with no team it opens the panel and
    /// sends the request; otherwise it opens the panel for the existing team.
    /// </summary>
    private void OnClick_Member(GameObject go)
    {
        if (Singleton<NewTeamManager>.Instance.myTeamInfo == null)
        {
            NewTeamPanel.Open(false, 0);
            Singleton<NewTeamManager>.Instance.RequestTeamOp(1, 0, 0);
        }
        else NewTeamPanel.Open(true, 0);
    }

    /// <summary>
    /// Players below level 10 get the locked-menu prompt instead of the team panel. Opening the
    /// panel also closes the submenu.
    /// </summary>
    void OnClick_FindTeam(GameObject go)
    {
        PelnoTra.LocalPlayer localPlayer = GameUtil.GetLocalPlayer();
        if (localPlayer == null)
            return;
        if (localPlayer != null && localPlayer.GetProp_Level() >= 10)
        {
            TeamPanel.Open();
            m_isShowSubUI = false;
            m_subUI.gameObject.SetActive(false);
        }
        else
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_28), null, null, 0, MsgPriority.Low, true, true);
        }
    }

    /// <summary>
    /// The slot name holds an index into TeamManager's member list (see SetTeamMember(TeamInfo)). A
    /// non-numeric name makes int.Parse throw.
    /// </summary>
    void OnClick_ReMove(GameObject go)
    {
        if (m_curSubUIOwner != null)
        {
            ButtonInformation btn1 = new ButtonInformation();
            ButtonInformation btn2 = new ButtonInformation();
            btn1.buttonName = TextManager.Instance.GetTextConfirm();
            btn2.buttonName = TextManager.Instance.GetTextCancel();
            int index = int.Parse(m_curSubUIOwner.name);
            // The player ID is read when Confirm is pressed, not when the dialog opens, so it
            // follows whatever member sits at that index at that moment.
            btn1.buttonFunc = () =>
            {
                TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_RemoveMember,
                    TeamManager.Instance.m_teamInfo.m_members[index].m_playerID);
            };
            string str = string.Format(TextManager.GetText_S(TextDef.team_kick_Affirm), TeamManager.Instance.m_teamInfo.m_members[index].m_playerName);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, btn1, btn2, 0, MsgPriority.Low, true, true);
        }
        m_isShowSubUI = false;
        m_subUI.gameObject.SetActive(false);
    }

    void OnClick_ReSetLeader(GameObject go)
    {
        if (m_curSubUIOwner != null)
        {
            ButtonInformation btn1 = new ButtonInformation();
            ButtonInformation btn2 = new ButtonInformation();
            btn1.buttonName = TextManager.Instance.GetTextConfirm();
            btn2.buttonName = TextManager.Instance.GetTextCancel();
            int index = int.Parse(m_curSubUIOwner.name);
            // As with removal, the member at the parsed index is looked up only when Confirm is
            // pressed.
            btn1.buttonFunc = () =>
            {
                TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_AwardLeader,
                    TeamManager.Instance.m_teamInfo.m_members[index].m_playerID);
            };
            string str = string.Format(TextManager.GetText_S(TextDef.team_Give_leader_Affirm), TeamManager.Instance.m_teamInfo.m_members[index].m_playerName);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, btn1, btn2, 0, MsgPriority.Low, true, true);
        }
        m_isShowSubUI = false;
        m_subUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Asks the friends system to open a chat with the member at the parsed index. The submenu then
    /// closes.
    /// </summary>
    void OnClick_TalkTO(GameObject go)
    {
        if (m_curSubUIOwner != null)
        {
            int index = int.Parse(m_curSubUIOwner.name);
            TeamManager.TeamMember member = TeamManager.Instance.m_teamInfo.m_members[index];
            FriendsManager.Instance.RequestChatWithOther(member.m_playerID);
        }
        m_isShowSubUI = false;
        m_subUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends a friend request for the member at the parsed index. The submenu closes whether or not
    /// an owner was set.
    /// </summary>
    void OnClick_AddFriend(GameObject go)
    {
        if (m_curSubUIOwner != null)
        {
            int index = int.Parse(m_curSubUIOwner.name);
            FriendsManager.Instance.RequestAddFriend(TeamManager.Instance.m_teamInfo.m_members[index].m_playerID);
        }
        m_isShowSubUI = false;
        m_subUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// No owner is needed here: the dialog always asks about the local player leaving, and only
    /// Confirm sends the request.
    /// </summary>
    void OnClick_Leave(GameObject go)
    {
        ButtonInformation btn1 = new ButtonInformation();
        ButtonInformation btn2 = new ButtonInformation();
        btn1.buttonName = TextManager.Instance.GetTextConfirm();
        btn2.buttonName = TextManager.Instance.GetTextCancel();
        btn1.buttonFunc = () =>
        {
            TeamManager.Instance.Send_LeaveAwayTeam();
        };
        string str = string.Format(TextManager.GetText_S(TextDef.team_Leave_team_Affirm));
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, btn1, btn2, 0, MsgPriority.Low, true, true);

        m_isShowSubUI = false;
        m_subUI.gameObject.SetActive(false);
    }

    public GameObject m_margin = null;
	/// <summary>
	/// The first call builds a Margin texture object under Anchor/Offset and starts an async load.
	/// Later calls only reactivate it. Until the load callback runs, the new object shows no
	/// texture.
	/// </summary>
	public void ShowPlanesMargin()
	{
		if(this.m_margin == null)
		{
            m_margin = new GameObject();
            m_margin.name = "Margin";
            UIPanel panel = rootTransform.GetComponent<UIPanel>();
            // The margin uses the panel's layer so the same UI camera renders it.
            m_margin.layer = panel.gameObject.layer;
            Transform parent = rootTransform.FindChild("Anchor/Offset");
            m_margin.transform.parent = parent;
            m_margin.transform.localPosition = Vector3.zero;
            UITexture ut = m_margin.AddComponent<UITexture>();

            TeamFasterPanel tPanel = this;
			// On a successful load, the texture is sized to the screen scale and anchored
			// top-right. It is moved by minus the parent's local position so it lines up with the
			// root's origin, and given depth -1 to draw behind other widgets. The texture is added
			// to m_dynaUsedTextures. If the load fails or a captured reference is null, the
			// texture is unloaded instead.
			TextureLoader.AsyncLoadTexture("Default/Texture/ef_huanjin01", delegate(UnityEngine.Object texture) {
				Texture2D tex = texture as Texture2D;
				if(tex != null && ut != null && tPanel != null)
				{
					ut.mainTexture = tex;
					Vector3 scale = UIHelps.AutoScaleSuitScreen();
					ut.width = (int)(scale.x);
					ut.height = (int)(scale.y);
					ut.pivot = UIWidget.Pivot.TopRight;
                    m_margin.transform.localPosition = new Vector3(-parent.localPosition.x, -parent.localPosition.y, 0);
					m_margin.transform.localScale = Vector3.one;
					ut.depth = -1;
					m_dynaUsedTextures.Add(tex);
				}
				else
				{
					TextureLoader.UnloadTexture(ref tex);
				}
			});

            return;
		}
		else
		{
			m_margin.SetActive(true);
		}
    }

    const string texturePath = "Default/Texture/ef_huanjin01";

    /// <summary>
    /// 处理玩家头像获取
    /// </summary>
    void OnPicDownloadHandler(UInt64 id)
    {
        if (TeamList.Count > 0)
        {
            for (int i = 0; i < TeamList.Count; i++ )
            {
                if (id == TeamList[i].sendId)
                {
                    Texture2D tex = RoleHeadPicManager.Instance.GetRoleHeadPic(TeamList[i].sendId);
                    UITexture texture = TeamList[i].trans.FindChild("Texture").GetComponent<UITexture>();
                    var icon = TeamList[i].trans.FindChild("Icon").gameObject;
                    if (tex != null && texture != null)
                    {
                        icon.SetActive(false);
                        texture.gameObject.SetActive(true);
                        texture.mainTexture = tex;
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

    /// <summary>
    /// Only hides the margin object, so ShowPlanesMargin can reactivate it without loading again.
    /// </summary>
    public void ClosePlanesMargin()
    {
        if (this.m_margin != null)
        {
            this.m_margin.SetActive(false);
        }
    }

    /// <summary>
    /// Hides or shows Anchor/Offset and sets m_isShow. While hidden, member-change events stop
    /// redrawing the slots.
    /// </summary>
    public void IsShow(bool value)
    {
        rootTransform.FindChild("Anchor/Offset").gameObject.SetActive(value);
        m_isShow = value;
    }

}
