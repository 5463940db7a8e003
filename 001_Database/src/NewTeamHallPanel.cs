/*
 * Runs a team lobby screen. The left side is a list of copies grouped under collapsible titles,
 * the right side lists open teams for the selected copies, and a nearby-teams popup sits on top.
 * Buttons handle quick match, team creation and a refresh with a cooldown. Clicking a copy toggles
 * its map id in both the panel's mapID list and the manager's quickMatchMapID, starts a loading
 * countdown and asks the manager for teams; the public UpdateTeams, DelayUpdateTeams and
 * OpenNearbyPanel take the resulting lists. OnUpdate drives three timers from Time.time: the
 * loading timeout, the refresh cooldown and the matching dots. Avatars are filled through two
 * lists of slot records that both the row builders and the head-picture download event read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Network;
using Common;
using Network.Messages;
using Database;

public class NewTeamHallPanel : MaximizeBasePanel
{
    /// <summary>
    /// Assigned in OnUIResLoaded; the click handlers and public update methods read it, so they
    /// assume resources have already loaded.
    /// </summary>
    private NewTeamManager mgr;

    private GameObject matchBtn;
    private UILabel matchLabel;
    private GameObject creatTeamBtn;
    private GameObject updateBtn;
    private GameObject nearbyBtn;
    private UILabel updateBtnLabel;

    private GameObject tmp;
    private GameObject copyTmp;
    private GameObject copyTittleTmp;

    private UIGrid copyGrid;
    private UIScrollView copyScroll;

    private UIGrid teamGrid;
    private UIScrollView teamScroll;

    private GameObject loading;
    private GameObject loadTips;

    private GameObject maskPanel;
    private GameObject maskObj;

    private GameObject noTeamTips;

    private UILabel tipsPoint;


    /// <summary>
    /// Seconds the refresh button stays disabled after a click; OnUpdate counts down against it
    /// from updateStartTime.
    /// </summary>
    private float updateCDTime = 5f;
    /// <summary>
    /// Map ids of the selected copies, kept in step with mgr.quickMatchMapID by ClickCopy and used
    /// for team queries, refresh and picking a map when creating a team. This list holds int while
    /// the manager's list holds ushort, hence the casts in comparisons.
    /// </summary>
    private List<int> mapID = new List<int>();

    /// <summary>
    /// Localized level suffix, loaded in OnUIResLoaded and spliced into copy row labels by
    /// CreatCopy.
    /// </summary>
    private string levelStr = "";

    private string m_Bg1Str = "Base_Bg4_1";
    private string m_Bg2Str = "Base_Bg4_4";

    /// <summary>
    /// Daily activity entries per section; InitCopy reloads all five from the manager whenever any
    /// one of them is empty.
    /// </summary>
    private List<CfgDailyInterface> dailysPVE = new List<CfgDailyInterface>();
    private List<CfgDailyInterface> dailysPVP = new List<CfgDailyInterface>();
    private List<CfgDailyInterface> dailysGod = new List<CfgDailyInterface>();
    private List<CfgDailyInterface> dailysDefence = new List<CfgDailyInterface>();
    private List<CfgDailyInterface> dailysSlime = new List<CfgDailyInterface>();

    /// <summary>
    /// True until UpdateSerchTeam has run its first delayed team refresh.
    /// </summary>
    public bool IsFirst
    {
        get
        {
            return isFirst;
        }
    }



    /// <summary>
    /// Enables the matching dots in OnUpdate; set by UpdateMatchState.
    /// </summary>
    private bool isUpdateTipsPoint;
    /// <summary>
    /// Refresh cooldown state: set by the refresh button and cleared by OnUpdate once the time runs
    /// out.
    /// </summary>
    private bool isUpdateCDTime;
    private float updateStartTime;
    public bool isCountDown = false;//正在loading

    /// <summary>
    /// Loading countdown thresholds in seconds after starTime: the tip shows from showTipsTime, and
    /// at endTipsTime the wait is abandoned.
    /// </summary>
    private float showTipsTime = 5f;
    private float endTipsTime = 10f;
    private float starTime;
    /// <summary>
    /// Static so that Open can set it before the panel's resources load; InitCopy reads it once to
    /// preselect that copy and then resets it to 0.
    /// </summary>
    private static int requestMapID;
    /// <summary>
    /// Time.time at which the current dot cycle began.
    /// </summary>
    private float matchFlag;
    /// <summary>
    /// 打开界面
    /// </summary>
    /// <returns></returns>
    public static NewTeamHallPanel Open(int mapID = 0)
    {
        Singleton<FriendsManager>.Instance.RequestAllListByType(0);

        requestMapID = mapID;
        // Reuses a live panel if one is found and only opens the scene otherwise; requestMapID is
        // stored beforehand in both cases.
        NewTeamHallPanel panel = UIManager.Instance.FindUISceneByType<NewTeamHallPanel>(true);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<NewTeamHallPanel>("UI/Panel/NewTeamPanel/NewTeamHallPanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public static void Close()
    {
        // Does nothing when no panel is found.
        NewTeamHallPanel panel = UIManager.Instance.FindUISceneByType<NewTeamHallPanel>(false);
        if (panel != null)
        {
            panel.OnClosed();
        }
    }



    public override void OnUpdate()
    {
        //检查倒计时
        if (isCountDown)
        {
            // Trace: if ClickCopy ran at t=20, the tip appears at t=25 and the wait is abandoned
            // at t=30. The return skips the cooldown and dot updates for that frame only.
            if (Time.time - starTime >= endTipsTime)
            {
                if (currentClickCopy != null)
                {
                    // Flips the clicked row's flag again, undoing the visual toggle ClickCopy
                    // made; the map id lists are not touched here.
                    var go = currentClickCopy.transform.Find("flag").gameObject;
                    go.SetActive(!go.activeSelf);
                }
                ShowLoading(false);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_01));
                return;
            }
            else if (!loadTips.activeSelf && Time.time - starTime >= showTipsTime && Time.time - starTime < endTipsTime)
            {
                loadTips.SetActive(true);
            }
        }

        if (isUpdateCDTime)
        {
            // Example: refresh clicked at 10.0; at 12.3 the remaining 2.7 is truncated to 2 for
            // the label; from 15.0 the button is restored.
            if (updateCDTime - (Time.time - updateStartTime) <= 0)
            {
                isUpdateCDTime = false;
                updateStartTime = 0f;
                updateBtnLabel.text = Singleton<TextManager>.Instance.GetText(TextDef.guildtask_ui_click2);
                updateBtn.GetComponent<BoxCollider>().enabled = true;
                updateBtn.GetComponent<UISprite>().color = Color.white;
            }
            else
            {
                string str = Singleton<TextManager>.Instance.GetText(TextDef.orphans_strings_13);
                updateBtnLabel.text = string.Format(str, (int)(updateCDTime - (Time.time - updateStartTime)));
            }
        }


        //匹配点动画
        if (isUpdateTipsPoint)
        {
            // With delayTime 0.5: elapsed 0.5 shows one dot, 1.0 two, 1.5 three, and from 2.0 the
            // text clears and the cycle restarts. During the first 0.5 the text keeps its previous
            // value.
            if (Time.time - matchFlag >= delayTime && Time.time - matchFlag < 2 * delayTime)
            {
                tipsPoint.text = ".";
            }
            else if (Time.time - matchFlag >= 2 * delayTime && Time.time - matchFlag < 3 * delayTime)
            {
                tipsPoint.text = ". .";
            }
            else if (Time.time - matchFlag >= 3 * delayTime && Time.time - matchFlag < 4 * delayTime)
            {
                tipsPoint.text = ". . .";
            }
            else if (Time.time - matchFlag >= 4 * delayTime)
            {
                tipsPoint.text = "";
                matchFlag = Time.time;
            }
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        // Sizes the target widget to the full screen in UI units, e.g. a width of 1920 with
        // pixelSizeAdjustment 0.5 gives 960.
        var parent = m_panelOffset.FindChild("NewTeamHallPanel");
        var target = parent.Find("target").GetComponent<UIWidget>();
        UIRoot root = UIManager.Instance.root.GetComponent<UIRoot>();
        target.width = (int)(ScreenTool.width * root.pixelSizeAdjustment);
        target.height = (int)(ScreenTool.height * root.pixelSizeAdjustment);

        levelStr = TextManager.GetText_S(TextDef.level);
        mgr = Singleton<NewTeamManager>.Instance;

        mgr.isExitTeamFromTeamPanel = false;

        maskPanel = parent.Find("left/copy/maskPanel").gameObject;
        maskObj = parent.Find("left/copy/maskPanel/mask").gameObject;
        tipsPoint = parent.Find("left/copy/maskPanel/tips/point").GetComponent<UILabel>();

        noTeamTips = parent.Find("right/right/tips").gameObject;

        // The mask covers the copy list while matching (UpdateMatchState shows it), so a click
        // there only shows a prompt and changes no selection.
        UIEventListener.Get(maskObj).onClick = (o) =>
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_02));
        };

        loading = parent.Find("center/loading").gameObject;
        loadTips = parent.Find("center/loading/tips").gameObject;

        matchBtn = parent.Find("rightBottom/matchBtn").gameObject;
        matchLabel = parent.Find("rightBottom/matchBtn/Label").GetComponent<UILabel>();
        // When not matching, starts a quick match over every selected map id and refuses if none
        // is selected; while matching, sends team op 13 with zero arguments.
        UIEventListener.Get(matchBtn).onClick = (o) =>
        {
            if (!mgr.isInMatch)
            {
                if (mgr.quickMatchMapID.Count == 0)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_03));
                    return;
                }
                mgr.RequestQuickTeamMatch(mgr.quickMatchMapID);
            }
            else
            {
                mgr.RequestTeamOp(13, 0, 0);
            }
        };

        creatTeamBtn = parent.Find("rightBottom/creatTeamBtn").gameObject;
        // Closes this panel before opening the team panel, then asks to create a team. It uses map
        // 0 when nothing is selected, otherwise a random selected map; the integer Random.Range
        // excludes its upper bound, so the index stays within 0..Count-1.
        UIEventListener.Get(creatTeamBtn).onClick = (o) =>
        {
            OnClosed();
            NewTeamPanel.Open(false, 0);
            if (mapID.Count == 0)
            {
                Singleton<NewTeamManager>.Instance.RequestTeamOp(1, 0, 0);
            }
            else
            {
                int i = Random.Range(0, mapID.Count);
                Singleton<NewTeamManager>.Instance.RequestTeamOp(1, (ulong)mapID[i], 0);
            }

        };

        updateBtn = parent.Find("leftBottom/updateBtn").gameObject;
        nearbyBtn = parent.Find("leftBottom/nearbyBtn").gameObject;
        updateBtnLabel = parent.Find("leftBottom/updateBtn/Label").GetComponent<UILabel>();
        // Ignored when nothing is selected; otherwise the collider is disabled and the sprite
        // greyed until OnUpdate's cooldown restores them.
        UIEventListener.Get(updateBtn).onClick = (o) =>
        {
            if (mapID.Count > 0)
            {
                updateBtn.GetComponent<BoxCollider>().enabled = false;
                updateBtn.GetComponent<UISprite>().color = Color.grey;
                updateStartTime = Time.time;
                isUpdateCDTime = true;

                mgr.RequestQueryTeamList(mapID);
            }
        };
        // Only sends a query for teams on this line; this handler does not open the popup itself.
        UIEventListener.Get(nearbyBtn).onClick += (o) =>
            {
                U2GS_QueryTeamListThisLine send = new U2GS_QueryTeamListThisLine();
                Networker.Instance.SendMessage(send);
            };

        // The popup is shown and hidden by scaling its transform between one and zero, not by
        // deactivating it.
        nearbyPanel = parent.Find("nearbyPanel");
        nearbyGrid = parent.Find("nearbyPanel/panel/grid").GetComponent<UIGrid>();
        nearbyScroll = parent.Find("nearbyPanel/panel").GetComponent<UIScrollView>();
        nearbyClose = parent.Find("nearbyPanel/close").gameObject;
        nearbyTips = parent.Find("nearbyPanel/bgs/tips").gameObject;
        UIEventListener.Get(nearbyClose).onClick += (o) =>
        {
            // Closing clears the nearby avatar list first, so later picture downloads no longer
            // touch rows about to be destroyed. Rows are taken by child position and destroyed
            // immediately, in reverse order, so Reposition sees the grid already emptied.
            m_teamListForNearby.Clear();
            nearbyScroll.ResetPosition();
            Transform temp = null;
            for (int i = nearbyGrid.transform.childCount - 1; i >= 0; i--)
            {
                temp = nearbyGrid.transform.GetChild(i);
                if (temp != null)
                {
                    GameObject.DestroyImmediate(temp.gameObject);
                }
            }
            nearbyGrid.Reposition();
            nearbyPanel.localScale = Vector3.zero;
        };






        // tmp is the row template for both the team grid and the nearby grid; copyTmp and
        // copyTittleTmp are templates for copy rows and section titles.
        tmp = parent.Find("center/panel/tmp").gameObject;
        copyTmp = parent.Find("left/copy/copyTmp").gameObject;
        copyTittleTmp = parent.Find("left/copy/tittleTmp").gameObject;
        copyGrid = parent.Find("left/copy/panel/grid").GetComponent<UIGrid>();
        copyScroll = parent.Find("left/copy/panel").GetComponent<UIScrollView>();

        teamGrid = parent.Find("right/right/panel/grid").GetComponent<UIGrid>();
        teamScroll = parent.Find("right/right/panel").GetComponent<UIScrollView>();

        // Rebuilds mapID from the manager's quick-match selection, so reopening keeps the earlier
        // selection and fetches its teams at once.
        mapID.Clear();
        //获取已匹配地图ID
        if (mgr.quickMatchMapID.Count > 0)
        {
            for (int i = 0; i < mgr.quickMatchMapID.Count; i++)
            {
                mapID.Add(mgr.quickMatchMapID[i]);
            }

            mgr.RequestQueryTeamList(mapID);
        }

        
        mgr.RequestTeamOp(11, 0, 0);
        // InitCopy may call ClickCopy, which uses loading, teamGrid and the map lists, so it must
        // run after all the lookups above.
        InitCopy();

        // Both handlers are removed in OnPreDestroy; each one only touches the slots in its own
        // list.
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler2;
    }

    private GameObject nearbyTips;

    /// <summary>
    /// A null list shows the empty tip and the popup with no new rows. Rows from a previous opening
    /// are removed by the close button, not here.
    /// </summary>
    public void OpenNearbyPanel(List<TeamSnapshot> infoList)
    {
        if (infoList == null)
        {
            //没队伍 不用排序
            nearbyTips.SetActive(true);
            nearbyPanel.localScale = Vector3.one;
            return;
        }

        // Sorting by copy map id keeps teams of the same copy together.
        infoList.Sort(delegate(TeamSnapshot a, TeamSnapshot b)
        {
            return a.m_base.m_copyMapID.CompareTo(b.m_base.m_copyMapID);
        });

        nearbyTips.SetActive(infoList.Count <= 0);

        TeamSnapshot info = null;
        UnityEngine.Transform t;

        int level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);

        for (int i = 0; i < infoList.Count; i++)
        {
            info = infoList[i];
            Cfgmapsetting data = Cfgmapsetting.Get(info.m_base.m_copyMapID);

            //过滤其他等级可见的
            if (data != null && (((info.m_members != null && data.teamtype > 0 && info.m_members.Count >= data.teamtype) || data.playerEnter_MinLevel > level)))
            {
                continue;
            }
            // Nearby rows are created fresh on every call, unlike UpdateTeams, which reuses rows
            // by name.
            t = NGUITools.AddChild(nearbyGrid.gameObject, tmp).transform;
            // Rows are named by their index in the sorted list. Skipped teams leave gaps in the
            // names.
            t.name = i.ToString();
            t.gameObject.SetActive(true);
            GameObject joinBtn = t.Find("joinBtn").gameObject;

            UICustomDataHolder.Get(joinBtn).data = info;

            // Each row is new, so += leaves a single handler on the button.
            UIEventListener.Get(joinBtn).onClick += ClickJoin;


            UIDragScrollView drag = t.Find("drag").GetComponent<UIDragScrollView>();
            drag.scrollView = nearbyScroll;

            // Striping follows the sorted index, so when teams are skipped two adjacent rows can
            // share a background.
            t.Find("Bg").gameObject.SetActive(i % 2 != 0);
            //name
            t.Find("copyName").GetComponent<UILabel>().text = data != null ? data.show_name : "";
            //Name
            t.Find("Name").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.team_string_05),mgr.GetLeaderName(info));

            //level
            t.Find("level").GetComponent<UILabel>().text = data != null ? data.playerEnter_MinLevel.ToString() : "";

            //players
            UnityEngine.Transform players = t.Find("players");

            // Slot records go into the nearby list, so OnPicDownloadHandler2 fills these avatars.
            UpdatePlayer(info,players, t.Find("friendFlag").gameObject, t.Find("guildFlag").gameObject, m_teamListForNearby);
        }
        // Repositions at once because the popup becomes visible in this same call.
        nearbyGrid.Reposition();
        nearbyPanel.localScale = Vector3.one;
    }

    /// <summary>
    /// Waits one second, then detaches the template's anchors and hides the template before filling
    /// the team grid; rows cloned later copy that state and are activated individually.
    /// </summary>
    IEnumerator UpdateSerchTeam(List<TeamSnapshot> infoList)
    {
        yield return new WaitForSeconds(1f);
        isFirst = false;
        ResetTmp(tmp.transform);
        tmp.SetActive(false);
        UpdateTeams(infoList);
    }

    /// <summary>
    /// The label is reset to the start text only when not matching; while matching, MatchTime
    /// rewrites it every second if startTime is above 0. With startTime 0 the repeat is cancelled.
    /// </summary>
    public void UpdateMatchState(ulong startTime)
    {
        if (!mgr.isInMatch)
        {
            matchLabel.text = TextManager.GetText_S(TextDef.crossServer_Arena_Start);
        }
        maskPanel.SetActive(mgr.isInMatch);


        isUpdateTipsPoint = mgr.isInMatch;
        matchFlag = mgr.isInMatch ? Time.time : 0;
        mStartTime = startTime;
        if (startTime > 0)
        {
            // The first MatchTime call happens immediately, then once per second.
            InvokeRepeating("MatchTime", 0, 1);
        }
        else
        {
            CancelInvoke("MatchTime");
        }
    }
    ulong mStartTime;
    /// <summary>
    /// Shows GameTime.GetCurTime minus the match start, in whatever unit GameTime uses; it shows
    /// nothing while mStartTime is 0.
    /// </summary>
    void MatchTime()
    {
        if (mStartTime > 0)
        {
            matchLabel.text = string.Format(TextManager.GetText_S(TextDef.activity_limited_strings_3), GameTime.GetCurTime - mStartTime);
        }
        
    }
    //界面打开时 那些是有动画的可以直接隐藏掉
    void ResetTmp(Transform t)
    {
        Transform anchor = null;
        t.transform.Find("drag").GetComponent<UIWidget>().SetAnchor(anchor);
        t.transform.Find("Name").GetComponent<UILabel>().SetAnchor(anchor);
        t.transform.Find("copyName").GetComponent<UILabel>().SetAnchor(anchor);
        t.transform.Find("joinBtn").GetComponent<UISprite>().SetAnchor(anchor);
        t.transform.Find("players").GetComponent<UIWidget>().SetAnchor(anchor);
    }

    /// <summary>
    /// Defers UpdateTeams by one second through UpdateSerchTeam.
    /// </summary>
    public void DelayUpdateTeams(List<TeamSnapshot> infoList)
    {
        StartCoroutine(UpdateSerchTeam(infoList));
    }

    //更新队伍列表
    public void UpdateTeams(List<TeamSnapshot> infoList)
    {
        if (infoList == null)
        {
            noTeamTips.SetActive(true);
            for (int i = 0; i < teamGrid.transform.childCount; i++)
            {
                Transform temp = teamGrid.transform.Find(i.ToString());
                if (temp != null)
                {
                    temp.gameObject.SetActive(false);
                }
            }
            teamGrid.repositionNow = true;
            return;
        }
        noTeamTips.SetActive(infoList.Count<=0);
        teamScroll.ResetPosition();
        TeamSnapshot info = null;
        // Cleared so that the avatar handler only touches slots belonging to the current teams.
        m_teamList.Clear();

        int teamNum = 0;
        for (int i = 0; i < infoList.Count; i++)
        {
            info = infoList[i];
            Transform temp = teamGrid.transform.Find(i.ToString());
            if (temp == null)
            {
                temp = NGUITools.AddChild(teamGrid.gameObject, tmp).transform;
                temp.name = i.ToString();
            }

            temp.gameObject.SetActive(true);
            temp.localScale = Vector3.one;

            GameObject joinBtn = temp.Find("joinBtn").gameObject;

            UICustomDataHolder.Get(joinBtn).data = info;

            // Assigned with = because rows are reused; += would stack a handler on each refresh.
            UIEventListener.Get(joinBtn).onClick = ClickJoin;

            Cfgmapsetting data = Cfgmapsetting.Get(info.m_base.m_copyMapID);

            temp.Find("Bg").gameObject.SetActive(i % 2 != 0);
            //name
            temp.Find("copyName").GetComponent<UILabel>().text = data != null ? data.show_name : "";
            //Name
            temp.Find("Name").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.team_string_05), mgr.GetLeaderName(info));
            //level
            temp.Find("level").GetComponent<UILabel>().text = data != null ? data.playerEnter_MinLevel.ToString() : "";
            
            //players
            UpdatePlayer(info, temp.Find("players"), temp.Find("friendFlag").gameObject, temp.Find("guildFlag").gameObject, m_teamList);
            teamNum++;
        }

        // Hides leftover rows. Example: 5 rows exist and 3 teams arrive, so rows "3" and "4" are
        // hidden and kept for reuse.
        for (int i = teamNum; i < teamGrid.transform.childCount; i++)
        {
            Transform temp = teamGrid.transform.Find(i.ToString());
            if (temp != null)
            {
                temp.gameObject.SetActive(false);
            }
        }
        // Defers the layout to the grid's next update instead of repositioning now.
        teamGrid.repositionNow = true;
    }

    /// <summary>
    /// A friend wins: the friend flag shows and the method returns true. A guild match shows only
    /// the guild flag but still returns false. A guild id of 0 never matches.
    /// </summary>
    private bool SetFriendAndGuildFlag(TeamMemberSnapshot info, GameObject friendFlag, GameObject guildFlag)
    {
        if (Singleton<FriendsManager>.Instance.IsMyFriendByRoleId(info.m_playerID))
        {
            guildFlag.SetActive(false);
            friendFlag.SetActive(true);
            return true;
        }
        if (info.m_guildID != 0 && info.m_guildID == Singleton<Guild.GuildManager>.Instance.guildID)
        {
            guildFlag.SetActive(true);
            friendFlag.SetActive(false);
        }
        else
        {
            guildFlag.SetActive(false);
            friendFlag.SetActive(false);
        }

        return false;
    }

    void UpdatePlayer(TeamSnapshot team, Transform parent, GameObject friendFlag, GameObject guildFlag, List<NewFriendChatPanel.ChatInfoTrans> list)
    {
        if (team.m_members == null)
        {
            return;
        }
        // Once a friend is found, later members are not checked. Otherwise each member overwrites
        // both flags, so the last member decides. Example: a guild member followed by an unrelated
        // member leaves both flags off.
        bool b = false;
        // Slots are found by child name "0", "1" and so on, and their count comes from the
        // parent's children, not the team size.
        for (int n = 0; n < parent.childCount; n++)
        {
            Transform t = parent.Find(n.ToString());
            UISprite icon = t.Find("icon").GetComponent<UISprite>();
            UILabel level = t.Find("level").GetComponent<UILabel>();


            if (team.m_members.Count > n)
            {
                TeamMemberSnapshot info = team.m_members[n];
                
                level.text = info.m_level.ToString();

                //icon
                PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head, icon);

                // The record is added before the handler call below, because the handler looks up
                // slots in this list by player id.
                NewFriendChatPanel.ChatInfoTrans chat = new NewFriendChatPanel.ChatInfoTrans(info.m_playerID, t);
                if (!list.Contains(chat))
                {
                    list.Add(chat);
                }

                //专属图片
                if (list == m_teamList)  //正在组队的列表
                {
                    OnPicDownloadHandler(info.m_playerID);
                }
                else //正在附近组队列表
                {
                    OnPicDownloadHandler2(info.m_playerID);
                }


                if (!b)
                {
                    b = SetFriendAndGuildFlag(info, friendFlag, guildFlag);
                }
            }
            else
            {
                // An empty slot gets its level cleared and its sprite set to "None".
                level.text = "";
                icon.spriteName = "None";
            }
        }
    }

    /// <summary>
    /// Reads the team snapshot stored on the button by the row builders and sends team op 3 with
    /// that team's id.
    /// </summary>
    void ClickJoin(GameObject obj)
    {
        TeamSnapshot info = UICustomDataHolder.Get(obj).data as TeamSnapshot;
        if (info == null)
            return;

        mgr.RequestTeamOp(3, info.m_base.m_teamID);

    }

    /// <summary>
    /// Builds the copy list in a fixed section order. The running global counter is passed to each
    /// builder as flag; the first daily section receives 1, so only that section can apply the
    /// default preselection. Each builder returns the row it selected through an out value, and the
    /// first non-null one is scrolled into view.
    /// </summary>
    void InitCopy()
    {
        int global = 0;
        int level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        List<Transform> list = new List<Transform>();
        Transform temp = null;
        if (dailysPVE.Count == 0 || dailysPVP.Count == 0 || dailysGod.Count == 0 || dailysDefence.Count == 0 || dailysSlime.Count == 0)
        {
            // The out parameters replace all five lists, including any that were not empty.
            mgr.InitDailyData(out dailysPVE, out dailysPVP, out dailysGod, out dailysDefence, out dailysSlime);
        }
        
        //------日常玩法
        global++;
        //普通日常
        CreatDailyCopy(dailysPVE, TeamCopyType.NormalDaily, level, requestMapID, global, out temp);
        list.Add(temp);
        
        global++;
        //竞技日常
        CreatDailyCopy(dailysPVP, TeamCopyType.AthleticDaily, level, requestMapID, global, out temp);
        list.Add(temp);

        global++;
        //我要相亲
        CreatDailyForDate(level, requestMapID, global, out temp);
        list.Add(temp);

        global++;
        //神之试炼
        CreatDailyCopy(dailysGod, TeamCopyType.God, level, requestMapID, global, out temp);
        list.Add(temp);

        global++;
        //元素试炼
        CreatDailyCopy(dailysDefence, TeamCopyType.ElementalDefense, level, requestMapID, global, out temp);
        list.Add(temp);

        global++;
        //你说的秘境
        CreatDailyCopy(dailysSlime, TeamCopyType.SlimeSecret, level, requestMapID, global, out temp);
        list.Add(temp);




        //副本部分
        int[] mapIDs = new int[] { 9 };

        for (int n = 0; n < mapIDs.Length; n++)
        {
            //难度 副本信息
            Dictionary<int, List<Copy.CopyData>> data = Copy.difficultys(mapIDs[n]);

            if (data != null)
            {
                foreach (var item in data)
                {
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        if (item.Value[i].m_map.teamtype == 0)
                        {
                            //竞技场没有这个模式
                            continue;
                        }
                        if (level >= item.Value[i].m_map.playerEnter_MinLevel)
                        {
                            global++;
                        }
                        else
                        {
                            continue;
                        }

                        // The title is created once per group, found by its name.
                        if (copyGrid.transform.Find(mapIDs[n].ToString()) == null)
                        {
                            CreatCopyTittle(mapIDs[n].ToString(), mgr.CopyTypeStr(mapIDs[n]), mapIDs[n]);
                        }
   
                        GameObject selObj = null;
                        GameObject copyRow = CreatCopy(item.Key.ToString(), level, item.Value[i].m_map, mapIDs[n], out selObj);
                        if (copyRow == null)
                        {
                            continue;
                        }

                        // Same preselection rules as in CreatDailyCopy.
                        if (requestMapID == 0)
                        {
                            //快速匹配
                            if (mgr.quickMatchMapID.Count > 0)
                            {
                                copyRow.transform.Find("select/flag").gameObject.SetActive(level >= item.Value[i].m_map.playerEnter_MinLevel && mgr.quickMatchMapID.Contains((ushort)item.Value[i].m_map.id));
                            }
                            //上次匹配的副本 可能有问题首次也是0
                            else if(mgr.lastMapID > 0)
                            {
                                if (mgr.lastMapID == item.Value[i].m_map.id)
                                {
                                    ClickCopy(selObj);
                                    temp = selObj.transform.parent;
                                }
                            }
                            //进来的时候拿默认值的副本
                            else if (global == 1)
                            {
                                ClickCopy(selObj);
                            }
                        }
                        else
                        {
                            //指定副本
                            if (item.Value[i].m_map.id == requestMapID)
                            {
                                mgr.quickMatchMapID.Clear();
                                mapID.Clear();
                                ClickCopy(selObj);
                                temp = selObj.transform.parent;
                            }
                        }
                    }
                }
                // Added once after the whole group; temp still holds the last value written, which
                // may come from an earlier section.
                list.Add(temp);
            }
        }
        // Consumed here, so the requested copy is preselected only on this build.
        requestMapID = 0;
        // Repositioned before the row positions are read below.
        copyGrid.Reposition();

        // Scrolls to the first non-null target. Trace: with the scroll at y 0 and the target row
        // at y -240, the scroll moves to 240 and clipOffset.y becomes -240, keeping the clip
        // region over the moved content.
        for (int i = 0; i < list.Count; i++)
        {
            temp = list[i];
            if (temp != null)
            {
                var op = new Vector3(copyScroll.transform.localPosition.x, copyScroll.transform.localPosition.y - temp.localPosition.y, copyScroll.transform.localPosition.z);
                copyScroll.transform.localPosition = op;
                copyScroll.panel.clipOffset = new Vector2(copyScroll.panel.clipOffset.x, -op.y);
                copyScroll.UpdatePosition();
                copyScroll.RestrictWithinBounds(true, false, true);
                break;
            }
            //开启的时候获取到要直接跳转的地方 然后跳出
        }

    }

    /// <summary>
    /// Title rows carry a TeamCopyInfo marked as a title along with the copy type, which
    /// ClickCopyTittle and ShowCopy use to fold that section's rows.
    /// </summary>
    Transform CreatCopyTittle(string objName, string name, int type)
    {
        GameObject temp = NGUITools.AddChild(copyGrid.gameObject, copyTittleTmp);
        temp.SetActive(true);
        temp.name = objName;
        temp.transform.Find("Label").GetComponent<UILabel>().text = name;
        UICustomDataHolder.Get(temp).data = new TeamCopyInfo(true, 0, type, true, "");
        UIEventListener.Get(temp).onClick = ClickCopyTittle;
        return temp.transform;
    }

    //不同副本生成的界面不一样
    GameObject CreatCopy(string objName, int level, Cfgmapsetting map, int type, out GameObject selObj)
    {
        selObj = null;
        if (level < map.playerEnter_MinLevel)
        {
            return null;
        }
        GameObject temp = NGUITools.AddChild(copyGrid.gameObject, copyTmp);
        temp.SetActive(true);
        temp.name = objName;

        UILabel tempLabel = temp.transform.Find("Label").GetComponent<UILabel>();
        UILabel selTempLabel = temp.transform.Find("select/flag/Label").GetComponent<UILabel>();
        // Example: a minimum level of 30 gives "【30" + levelStr + "】" followed by the copy name.
        tempLabel.text = "【" + map.playerEnter_MinLevel + levelStr + "】" + map.show_name;

        SetCopyName(tempLabel, "【" + map.playerEnter_MinLevel + levelStr + "】" + map.show_name, temp);
        selTempLabel.text = tempLabel.text;
        GameObject lockFlag = temp.transform.Find("lock").gameObject;
        lockFlag.SetActive(level < map.playerEnter_MinLevel);
        GameObject selectFlag = temp.transform.Find("select").gameObject;
        // The row and its select child carry equal copy info; ClickCopy reads the one on the
        // select child.
        UICustomDataHolder.Get(selectFlag).data = new TeamCopyInfo(false, map.id, type, false, map.show_name);
        UICustomDataHolder.Get(temp).data = new TeamCopyInfo(false, map.id, type, false, map.show_name);

        UIEventListener.Get(selectFlag).onClick = ClickCopy;
        selectFlag.SetActive(level >= map.playerEnter_MinLevel);

        // Type 17 rows depend on the appointment record: with valid equal to 1 the row stays
        // selectable; otherwise it is locked and the select child hidden, though selObj is still
        // returned.
        if (type == 17)
        {
            DateUndergroundManager.AppointmentDataInfo info = Singleton<DateUndergroundManager>.Instance.GetAppointmentDataInfoByMap(map.id);
            bool b = info != null && info.valid == 1;
            if (!lockFlag.activeSelf)
            {
                lockFlag.SetActive(!b);
            }
            if (selectFlag.activeSelf)
            {
                selectFlag.SetActive(b);
            }
        }

        selObj = selectFlag;
        return temp;
    }
    /// <summary>
    /// Estimates overflow as character count times font size. For example, 12 characters at size 20
    /// is 240, which exceeds a width of 200, so both point markers show.
    /// </summary>
    private void SetCopyName(UILabel label, string text, GameObject obj)
    {
        obj.transform.Find("point").gameObject.SetActive(label.width < text.ToCharArray().Length * label.fontSize);
        obj.transform.Find("select/flag/point").gameObject.SetActive(label.width < text.ToCharArray().Length * label.fontSize);
    }
    
    //日常副本
    void CreatDailyCopy(List<CfgDailyInterface> dailys,TeamCopyType type,int level,int mRequestMapID,int flag,out Transform targetTran)
    {
            targetTran = null;
            int t = (int)type;
            for (int j = 0; j < dailys.Count; j++)
            {
                //该副本模块有 生成标题
                if (j == 0)
                {
                    CreatCopyTittle(t.ToString(), mgr.CopyTypeStr(t), t);
                }

                //该每日活动就有的副本地图ID
                foreach (int[] item in dailys[j].mapid_team)
                {
                    // The second element of each mapid_team entry is used as the map id.
                    int mapid = item[1];
                    Cfgmapsetting data = Cfgmapsetting.Get(mapid);
                    if (level < data.playerEnter_MinLevel)
                    {
                        continue;
                    }
                    GameObject selObj = null;
                    GameObject temp = CreatCopy(data.id.ToString(), level, data, t, out selObj);
                    if (temp == null)
                    {
                        continue;
                    }

                    // Without a requested map: if the manager already has a quick-match selection,
                    // matching flags are shown directly without ClickCopy, so no query is sent
                    // here; otherwise the row equal to lastMapID is clicked, or in the first
                    // section the rows are clicked as the default. A ClickCopy made while an
                    // earlier one's loading countdown is still running returns at once.
                    if (mRequestMapID == 0)
                    {
                        //快速匹配
                        if (mgr.quickMatchMapID.Count > 0)
                        {
                            temp.transform.Find("select/flag").gameObject.SetActive(level >= data.playerEnter_MinLevel && mgr.quickMatchMapID.Contains((ushort)data.id));
                        }
                        //上次匹配的副本 可能有问题首次也是0
                        else if (mgr.lastMapID > 0)
                        {
                            if (mgr.lastMapID == mapid)
                            {
                                ClickCopy(selObj);
                                targetTran = selObj.transform.parent;
                            }
                        }
                        //进来的时候拿默认值的副本
                        else if (flag == 1)
                        {
                            ClickCopy(selObj);
                        }
                    }
                    else
                    {
                        //指定副本
                        if (data.id == mRequestMapID)
                        {
                            // Both lists are cleared first, so the requested copy becomes the only
                            // selection.
                            mgr.quickMatchMapID.Clear();
                            mapID.Clear();
                            ClickCopy(selObj);
                            targetTran = selObj.transform.parent;
                        }
                    }
                }
            }
    }

    /// <summary>
    /// Builds the type 17 section from the appointment records. The title is created only when the
    /// first record passes the level check.
    /// </summary>
    private void CreatDailyForDate(int level, int mRequestMapID, int flag, out Transform targetTran)
    {
        targetTran = null;
        DateUndergroundManager mDateUndergroundManager = Singleton<DateUndergroundManager>.Instance;
        int t = 17;
        List<DateUndergroundManager.AppointmentDataInfo> list = mDateUndergroundManager.AppointmentDateInfos;
        for (int i = 0; i < list.Count; i++)
        {
            int mapId = list[i].cfg.mapid;
            Cfgmapsetting data = Cfgmapsetting.Get(mapId);
            if (level < data.playerEnter_MinLevel)
                continue;

            if (i == 0)
            {
                CreatCopyTittle(t.ToString(), mgr.CopyTypeStr(t), t);
            }

            GameObject selObj = null;
            GameObject temp = CreatCopy(data.id.ToString(), level, data, t, out selObj);
            if (temp == null)
            {
                continue;
            }

            if (mRequestMapID == 0)
            {
                //快速匹配
                if (mgr.quickMatchMapID.Count > 0)
                {
                    temp.transform.Find("select/flag").gameObject.SetActive(level >= data.playerEnter_MinLevel && mgr.quickMatchMapID.Contains((ushort)data.id));
                }
                //上次匹配的副本 可能有问题首次也是0
                else if (mgr.lastMapID > 0)
                {
                    if (mgr.lastMapID == mapId)
                    {
                        targetTran = selObj.transform.parent;
                        ClickCopy(selObj);
                    }
                }
                //进来的时候拿默认值的副本
                else if (flag == 1)
                {
                    ClickCopy(selObj);
                }
            }
            else
            {
                //指定副本
                if (data.id == mRequestMapID)
                {
                    mgr.quickMatchMapID.Clear();
                    mapID.Clear();
                    ClickCopy(selObj);
                    targetTran = selObj.transform.parent;
                }
            }
        }
    }



    /// <summary>
    /// Arrow rotation 0 marks a section as expanded and 180 as collapsed; isShow is flipped after
    /// ShowCopy has used the old value.
    /// </summary>
    void ClickCopyTittle(GameObject obj)
    {
        TeamCopyInfo info = UICustomDataHolder.Get(obj).data as TeamCopyInfo;
        if (info == null)
            return;
        ShowCopy(info, !info.isShow);
        
        obj.transform.FindChild("arrow").localEulerAngles = !info.isShow ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180);
        info.isShow = !info.isShow;
    }


    /// <summary>
    /// Title rows are excluded through isTittle, so only the copy rows of the matching type are
    /// shown or hidden.
    /// </summary>
    void ShowCopy(TeamCopyInfo tci, bool isShow)
    {
        for (int i = 0; i < copyGrid.transform.childCount; i++)
        {
            TeamCopyInfo t = UICustomDataHolder.Get(copyGrid.transform.GetChild(i).gameObject).data as TeamCopyInfo;
            if (t != null && !t.isTittle && tci.copyType == t.copyType)
            {
                copyGrid.transform.GetChild(i).gameObject.SetActive(isShow);
            }
        }
        copyGrid.repositionNow = true;
    }

    private GameObject currentClickCopy;
    /// <summary>
    /// Returns at once while a loading countdown runs. Trace: with nothing selected, clicking map
    /// 101 gives mapID [101], turns the flag on and queries teams. Clicking it again empties the
    /// list, so loading stops and all team rows are hidden without a query.
    /// </summary>
    void ClickCopy(GameObject obj)
    {
        ////正在loading了
        if (isCountDown)
        {
            return;
        }
        ShowLoading(true);
        currentClickCopy = obj;

        GameObject selObj = obj.transform.Find("flag").gameObject;
        bool isSelect = selObj.activeSelf;
        TeamCopyInfo info = UICustomDataHolder.Get(obj).data as TeamCopyInfo;
        if (info == null)
            return;

        if (isSelect)
        {
            if (mapID.Contains(info.mapID))
            {
                mapID.Remove(info.mapID);
            }
            if (mgr.quickMatchMapID.Contains((ushort)info.mapID))
            {
                mgr.quickMatchMapID.Remove((ushort)info.mapID);
            }
        }
        else
        {
            if (!mapID.Contains(info.mapID))
            {
                mapID.Add(info.mapID);
            }
            if (!mgr.quickMatchMapID.Contains((ushort)info.mapID))
            {
                mgr.quickMatchMapID.Add((ushort)info.mapID);
            }
        }

        selObj.SetActive(!isSelect);

        if (mapID.Count == 0)
        {
            ShowLoading(false);
            teamScroll.ResetPosition();
            for (int i = 0; i < teamGrid.transform.childCount; i++)
            {
                // Rows are found by index name, as in UpdateTeams.
                teamGrid.transform.Find(i.ToString()).gameObject.SetActive(false);
            }
            return;
        }

        mgr.RequestQueryTeamList(mapID);
    }

    /// <summary>
    /// isCountDown gates both ClickCopy and the timeout check in OnUpdate; starTime anchors the tip
    /// and timeout thresholds.
    /// </summary>
    public void ShowLoading(bool isShow)
    {
        if (isShow)
        {
            starTime = Time.time;
            isCountDown = true;

            loading.SetActive(true);
            loadTips.SetActive(false);
        }
        else
        {
            starTime = 0;
            isCountDown = false;
            loading.SetActive(false);
            loadTips.SetActive(false);
        }
    }

    /// <summary>
    /// Updates every slot of the given player in the team list. It shows the head texture when the
    /// picture and the Texture child both exist, otherwise the sprite icon. UpdatePlayer also calls
    /// it directly, so cached pictures appear without waiting for a download.
    /// </summary>
    void OnPicDownloadHandler(ulong id)
    {
        if (m_teamList.Count > 0)
        {
            for (int i = 0; i < m_teamList.Count; i++)
            {
                if (id == m_teamList[i].sendId)
                {
                    //取的是登录下载的头像
                    Texture2D pic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_teamList[i].sendId, true, true);//头像
                    UITexture texture = m_teamList[i].trans.FindChild("Texture").GetComponent<UITexture>();
                    GameObject icon = m_teamList[i].trans.FindChild("icon").gameObject;
                    if (pic != null && texture != null)
                    {
                        icon.SetActive(false);
                        texture.gameObject.SetActive(true);
                        texture.mainTexture = pic;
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
    /// Same as OnPicDownloadHandler, but over the nearby popup's slot list.
    /// </summary>
    void OnPicDownloadHandler2(ulong id)
    {
        if (m_teamListForNearby.Count > 0)
        {
            for (int i = 0; i < m_teamListForNearby.Count; i++)
            {
                if (id == m_teamListForNearby[i].sendId)
                {
                    //取的是登录下载的头像
                    Texture2D pic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_teamListForNearby[i].sendId, true, true);//头像
                    UITexture texture = m_teamListForNearby[i].trans.FindChild("Texture").GetComponent<UITexture>();
                    GameObject icon = m_teamListForNearby[i].trans.FindChild("icon").gameObject;
                    if (pic != null && texture != null)
                    {
                        icon.SetActive(false);
                        texture.gameObject.SetActive(true);
                        texture.mainTexture = pic;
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
        UIManager.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Unsubscribes only if the picture manager still exists, and stops the repeating MatchTime.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (Singleton<Friends.RoleHeadPicManager>.Instance != null)
        {
            Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
            Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler2;
        }
        CancelInvoke("MatchTime");
    }


    /// <summary>
    /// Length in seconds of each step of the matching dots.
    /// </summary>
    public float delayTime = 0.5f;

    /// <summary>
    /// Slot records for avatars: UpdateTeams clears the first list, and the nearby close button
    /// clears the second.
    /// </summary>
    private List<NewFriendChatPanel.ChatInfoTrans> m_teamList = new List<NewFriendChatPanel.ChatInfoTrans>();
    private List<NewFriendChatPanel.ChatInfoTrans> m_teamListForNearby = new List<NewFriendChatPanel.ChatInfoTrans>();

    private Transform nearbyPanel;
    private UIGrid nearbyGrid;
    private UIScrollView nearbyScroll;
    private GameObject nearbyClose;
    private bool isFirst = true;

}
