/*
 * Builds and drives a seven-day goal panel. It shows one tab per day and three type tabs along the
 * top, and lists the goal rows for the chosen day and type with a claim state for each.
 * OnUIResLoaded computes the event's remaining time and current day. InitDailyList then builds the
 * day tabs and selects day 1 through OnClick_Tab, which fills the list via DisplayList,
 * Conditional and DisplayGift and orders it with SortItem. ReffushRedPoint and Conditional both
 * test each config entry's subType1/2/3 against the manager's m_conditions, the player level, the
 * closet level and the pet and equipment managers. Update ticks the countdown label once per
 * second. ReffushPanelState marks a claimed row and refreshes the markers on its day tab.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network.Messages;
using System;
using Network;
using Database;
using Goods;
using Locale;
using UICommon;
using MountAndPet;

public class SevenDayTagertPanel : UIScene
{
    /// <summary>
    /// Scroll list parent that holds the cloned goal rows; every child is destroyed whenever the
    /// day or type selection changes.
    /// </summary>
    private Transform m_list;
    /// <summary>
    /// Hidden template row; DisplayList clones it once per config entry, and its BoxCollider height
    /// sets the row spacing.
    /// </summary>
    private Transform m_node;
    private Transform m_TitleBtn_0;
    private Transform m_TitleBtn_1;
    private Transform m_TitleBtn_2;
    /// <summary>
    /// Live countdown label, rewritten by CountDown on each tick and set to the end text once the
    /// time runs out.
    /// </summary>
    private UILabel m_Residualtime;
    /// <summary>
    /// Static label showing the begin and end times of the event window.
    /// </summary>
    private UILabel m_Residualtime_0;

    private UILabel m_label_0;
    private UILabel m_label_1;
    private UILabel m_label_2;

    private UILabel m_HighSpritelabel_0;
    private UILabel m_HighSpritelabel_1;
    private UILabel m_HighSpritelabel_2;

    private float m_endWaitTime = 1f; //活动开启后，每隔多长时间刷新一次

    /// <summary>
    /// The four countdown parts are split from m_lastTime once on load, then kept in step with it
    /// by CountDown on each tick.
    /// </summary>
    private ulong m_days;
    private ulong m_hour;
    private ulong m_minite;
    private ulong m_seconds;

    /// <summary>
    /// Remaining event seconds; while it is above zero Update keeps ticking, and at zero the
    /// countdown stops.
    /// </summary>
    private ulong m_lastTime = 0;
    /// <summary>
    /// One-based day number since the event began; day tabs above it are treated as locked and only
    /// open a reward preview.
    /// </summary>
    private int m_curDay;

    /// <summary>
    /// Time.time at which the next countdown tick is due; starting at 0 makes the first Update tick
    /// at once.
    /// </summary>
    private float m_endInitTime = 0.0f;

    /// <summary>
    /// Every config row; entries are filtered by their day and type fields each time a tab is
    /// selected.
    /// </summary>
    private Cfgseven_day_aim[] m_sevenlist;

    /// <summary>
    /// Currently selected day tab. Its UIEventListener parameter holds the day number, which
    /// onClickTabHandler and ReffushRedPoint read, so it must be set before either runs.
    /// </summary>
    private GameObject m_curSelect;

    /// <summary>
    /// Entries being shown in the list for the current day and type selection.
    /// </summary>
    private List<Cfgseven_day_aim> m_curSelectDayList = new List<Cfgseven_day_aim>();

    private List<Transform> listNode = new List<Transform>();//保存克隆出来的子节点
    private List<Transform> m_tabBtnList = new List<Transform>();//保存克隆出来的tab按钮

    /// <summary>
    /// Values are 3 when the goal is met but unclaimed, 2 when it is not met, and 1 when it is
    /// claimed; CompareInfo puts higher values first.
    /// </summary>
    private Dictionary<int, int> m_sortList = new Dictionary<int, int>();//排序参数字典

    /// <summary>
    /// Captured once on load from the closet-level property and the player level, so conditions 205
    /// and 101 use these values until the panel reloads.
    /// </summary>
    private int m_wingLevel = 0;
    private int m_lplevel = 0;

    /// <summary>
    /// Currently highlighted type tab; onClickTabHandler ignores a click on it so the same list is
    /// not rebuilt.
    /// </summary>
    GameObject m_selecTab = null;
    /// <summary>
    /// Number of day tabs InitDailyList builds.
    /// </summary>
    private int m_sevenday = 7;
    /// <summary>
    /// Vertical spacing between day tabs; InitDailyList overwrites it from the template background
    /// height.
    /// </summary>
    private int m_itemHeight = 75;

    /// <summary>
    /// Reuses an already open instance by reactivating it; otherwise it loads the scene from the
    /// prefab path. Either way the panel is returned.
    /// </summary>
    public static SevenDayTagertPanel Open()
    {
        // Looks up an existing instance first so repeated calls never stack two copies of the
        // panel.
        SevenDayTagertPanel thePanel = Common.UIManager.Instance.FindUISceneByType<SevenDayTagertPanel>();
        if(thePanel == null)
        {
            thePanel = Common.UIManager.Instance.OpenScene<SevenDayTagertPanel>("UI/Panel/ThirtyDaysLandingPanel/SevenDayTagertPanel");
        }
        else
        {
            thePanel.gameObject.SetActive(true);
        }
        return thePanel;
    }

    public override UISceneType sceneType { get { return UISceneType.Normal; } }

    /// <summary>
    /// Wires up the scene once its resources have loaded. It finds the nodes, computes the event
    /// window and countdown, then builds the day tabs. If the event has ended or there is no local
    /// player, it returns early and no tabs or rows are built.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_list = rootTransform.Find("Anchor/Offset/Content/SevendayTarget/Rewards/List");
        m_node = rootTransform.Find("Anchor/Offset/Content/SevendayTarget/Rewards/Copy");
        // Hides the template so that only its clones appear in the list.
        m_node.gameObject.SetActive(false);

        m_TitleBtn_0 = rootTransform.Find("Anchor/Offset/ChangeTabBtn/1");
        m_label_0 = m_TitleBtn_0.Find("Label").GetComponent<UILabel>();
        m_HighSpritelabel_0 = m_TitleBtn_0.Find("HighSprite/Label").GetComponent<UILabel>();
        // Type-tab markers start hidden; ReffushRedPoint turns them on for the selected day.
        m_TitleBtn_0.Find("Vfx").gameObject.SetActive(false);

        m_TitleBtn_1 = rootTransform.Find("Anchor/Offset/ChangeTabBtn/2");
        m_TitleBtn_1.Find("Vfx").gameObject.SetActive(false);
        m_label_1 = m_TitleBtn_1.Find("Label").GetComponent<UILabel>();
        m_HighSpritelabel_1 = m_TitleBtn_1.Find("HighSprite/Label").GetComponent<UILabel>();

        m_TitleBtn_2 = rootTransform.Find("Anchor/Offset/ChangeTabBtn/3");
        m_TitleBtn_2.Find("Vfx").gameObject.SetActive(false);
        m_label_2 = m_TitleBtn_2.Find("Label").GetComponent<UILabel>();
        m_HighSpritelabel_2 = m_TitleBtn_2.Find("HighSprite/Label").GetComponent<UILabel>();

        m_Residualtime = rootTransform.Find("Anchor/Offset/Content/SevendayTarget/Residualtime").GetComponent<UILabel>();
        m_Residualtime_0 = rootTransform.Find("Anchor/Offset/Content/SevendayTarget/Residualtime_0").GetComponent<UILabel>();

        UIEventListener.Get(rootTransform.FindChild("Anchor/Offset/CloseButton").gameObject).onClick = delegate(GameObject _go)
        {
            Common.UIManager.Instance.CloseScene(this);
        };

        // All three type tabs share one handler, which reads the tab's own name ("1", "2" or "3")
        // as the entry type to filter on.
        UIEventListener.Get(m_TitleBtn_0.gameObject).onClick = onClickTabHandler;
        UIEventListener.Get(m_TitleBtn_1.gameObject).onClick = onClickTabHandler;
        UIEventListener.Get(m_TitleBtn_2.gameObject).onClick = onClickTabHandler;

        // Loads the config table before any tab can be built; InitDailyList returns at once if
        // this is null.
        m_sevenlist = Cfgseven_day_aim.GetAll();

        //活动持续的总时间
        ulong totaltime = 604800;


        // 604800 seconds is seven 86400-second days; both the displayed end time and the remaining
        // time derive from begin plus that span.
        System.DateTime beginTime = GameTime.GetYouWantTime(Singleton<ThirtyDaysLandingManager>.Instance.m_timeBegin);
        System.DateTime endTime = GameTime.GetYouWantTime(Singleton<ThirtyDaysLandingManager>.Instance.m_timeBegin + totaltime);

        string beginStr = GameTime.GetTimeMDHM(beginTime);
        string endStr = GameTime.GetTimeMDHM(endTime);
        m_Residualtime_0.text = beginStr + "--" + endStr;

        // Remaining seconds until the event end. The end time is compared before subtracting, so
        // the else branch catches a current time at or past the end.
        if (Singleton<ThirtyDaysLandingManager>.Instance.m_timeBegin + totaltime > GameTime.GetCurTime)
            m_lastTime = (Singleton<ThirtyDaysLandingManager>.Instance.m_timeBegin + totaltime - GameTime.GetCurTime);
        else
            m_lastTime = 0;

        ulong remainder = 0;

        // Splits the remaining seconds into parts. Example: 90061 s gives 1 day with 3661 left,
        // then 1 hour with 61 left, then 1 minute and 1 second.
        if (m_lastTime > 0)
        {
            remainder = m_lastTime;
            m_days = m_lastTime / 86400;
            remainder %= 86400;

            m_hour = remainder / 3600;
            remainder %= 3600;

            m_minite = remainder / 60;
            m_seconds = remainder % 60;
        }
        else
        {
            //倒计时刷新
            m_Residualtime.text = Locale.TextManager.GetText_S(Locale.TextDef.day_aim_end);
            // With the event over, no tabs or list are built, and Update never ticks because
            // m_lastTime is 0.
            return;
        }

        //判断天数
        ulong chaTime = GameTime.GetCurTime - Singleton<ThirtyDaysLandingManager>.Instance.m_timeBegin;

        // Elapsed whole days plus one gives the current day. Example: 90000 s elapsed gives
        // 90000/86400 = 1, so m_curDay is 2 and tabs for days 1 and 2 are unlocked. At exactly
        // zero elapsed, m_curDay is left unchanged.
        if (chaTime > 0)
        {
            remainder = chaTime;
            ulong days1 = remainder / 86400;

            m_curDay = (int)days1 + 1;
        }

        PelnoTra.LocalPlayer localPlayer = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
        // Without a local player the level values cannot be read, so the method returns before the
        // background texture and tabs are set up.
        if (localPlayer == null)
        {
            return;
        }
        m_lplevel = localPlayer.GetProp_Level();
        m_wingLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetLevel);

        // Loads the title background asynchronously, then builds the tabs, which also selects day
        // 1 and fills the list.
        LoadTexture("Textures/UI/Base_Bg_6", NGUITools.FindChildComponent<UITexture>(rootTransform, "Anchor/Offset/BG/TitleBG"));
        InitDailyList();
    }

    /// <summary>
    /// Loads a texture asynchronously and assigns it to the given UITexture when the load
    /// completes.
    /// </summary>
    private void LoadTexture(string path, UITexture uiTexture)
    {
        TextureLoader.AsyncLoadTexture(path, delegate (UnityEngine.Object retObject)
        {
            Texture2D tex = retObject as Texture2D;
            // Unity's overloaded equality reports a destroyed panel as null, so a texture that
            // arrives after the panel is gone is unloaded instead of applied.
            if (this != null)
            {
                if (uiTexture != null && tex != null)
                {
                    uiTexture.mainTexture = tex;
                    // Shifts the UV rect slightly down in y when the texture is applied.
                    uiTexture.uvRect = new UnityEngine.Rect(0f, -0.01f, 1f, 1f);
                }
                // Passes the texture to AddDynaUsedTextures even when the target UITexture is
                // null.
                AddDynaUsedTextures(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
    }

    /// <summary>
    /// Switches the list to another entry type for the day already selected. It needs m_curSelect,
    /// so it does nothing before a day tab has been chosen.
    /// </summary>
    void onClickTabHandler(GameObject go)
    {
        if (go == m_selecTab || m_curSelect == null)
            return;

        // Clears the highlight on all three type tabs first; only the clicked tab is lit again,
        // and only if it has at least one entry.
        for (int j = 0; j < 3; j++)
        {
            Transform child = rootTransform.Find("Anchor/Offset/ChangeTabBtn/" + (j + 1)).FindChild("HighSprite");
            child.GetComponent<UISprite>().gameObject.SetActive(false);
        }

        // The day comes from the selected day tab, not from the clicked type tab.
        int day_c = (int)m_curSelect.GetComponent<UIEventListener>().parameter;

        m_curSelectDayList.Clear();
        listNode.Clear();
        m_sortList.Clear();

        // Unity's Destroy is deferred to the end of the frame, so childCount does not shrink
        // during this loop and every old row is removed.
        for (int j = 0; j < m_list.childCount; j++)
        {
            UnityEngine.Object.Destroy(m_list.GetChild(j).gameObject);
        }

        for (int i = 0; i < m_sevenlist.Length; i++)
        {
            // The type tab's name is parsed as the entry type, so these buttons must keep the
            // names "1", "2" and "3".
            if (m_sevenlist[i].day == day_c && m_sevenlist[i].type == int.Parse(go.name))
            {
                Transform child = rootTransform.Find("Anchor/Offset/ChangeTabBtn/" + go.name).FindChild("HighSprite");
                child.GetComponent<UISprite>().gameObject.SetActive(true);

                m_curSelectDayList.Add(m_sevenlist[i]);
            }
        }

        DisplayList(m_curSelectDayList);
        // Rows are first laid out in config order by DisplayList and then reordered by claim
        // state.
        SortItem();

        m_selecTab = go;
    }

    /// <summary>
    /// Ticks the countdown while time remains. Each tick subtracts one second and schedules the
    /// next tick m_endWaitTime seconds later.
    /// </summary>
    void Update()
    {
        if (m_lastTime > 0 && m_endInitTime < Time.time)
        {
            //倒计时刷新
            CountDown(ref m_lastTime, ref m_days, ref m_hour, ref m_minite, ref m_seconds, m_Residualtime, "");
            m_endInitTime = Time.time + m_endWaitTime;
        }
    }

    /// <summary>
    /// Builds the seven day tabs under ChangeButton, using the first existing child as the
    /// template. It reuses existing children and clones the template for the rest. The first tab is
    /// selected at once, and the red-dot markers are refreshed for every unlocked day.
    /// </summary>
    private void InitDailyList()
    {
        if (m_sevenlist == null)
        {
            return;
        }

        Transform parent = rootTransform.FindChild("Anchor/Offset/ChangeButton");
        Transform child = null;
        if (parent != null)
            child = parent.GetChild(0);

        if (parent == null || child == null)
        {
            return;
        }

        UISprite tabBg = child.FindChild("Background").GetComponent<UISprite>();
        // Spacing is the template background height plus 3. Example: a 72-pixel background gives
        // 75, so tab i sits at y = -75·i.
        m_itemHeight = tabBg.height + 3;

        for (int i = 0; i < m_sevenday; i++)
        {
            GameObject tabItem = null;
            if (i < parent.childCount)
                tabItem = parent.GetChild(i).gameObject;
            else
                tabItem = NGUITools.AddChild(parent.gameObject, child.gameObject);

            // Names "1".."7" are matched against aim.day by ReffushPanelState to find the tab for
            // a claimed goal.
            tabItem.name = (i + 1).ToString();
            m_tabBtnList.Add(tabItem.transform);

            UILabel text_1 = tabItem.transform.FindChild("Label").GetComponent<UILabel>();
            UILabel text_2 = tabItem.transform.FindChild("HighSprite/Label").GetComponent<UILabel>();
            UISprite highSprite = tabItem.transform.FindChild("HighSprite").GetComponent<UISprite>();
            tabItem.transform.FindChild("Vfx").gameObject.SetActive(false);
            if (text_1 && text_2)
            {
                text_1.text = string.Format(TextManager.GetText_S(TextDef.checkIn_sevenDay),i + 1);
                text_2.text = string.Format(TextManager.GetText_S(TextDef.checkIn_sevenDay),i + 1);
            }
            tabItem.transform.localPosition = new Vector3(0, -i * m_itemHeight, 0);

            tabItem.SetActive(true);

            UIEventListener listener = UIEventListener.Get(tabItem);
            listener.onClick = OnClick_Tab;
            // The listener parameter carries the day number that OnClick_Tab, onClickTabHandler
            // and ReffushRedPoint read.
            listener.parameter = i + 1;

            // Selecting day 1 here sets m_curSelect, which ReffushRedPoint requires. It runs
            // before the red-dot call below so that call has a selected day to compare against.
            if (i == 0)
            {
                m_selecTab = m_TitleBtn_0.gameObject;
                tabItem.GetComponent<UIToggle>().value = true;
                highSprite.alpha = 1;
                OnClick_Tab(tabItem);
            }
            else
                highSprite.alpha = tabItem.GetComponent<UIToggle>().value ? 1 : 0;

            // Red dots are computed only for unlocked days; locked tabs keep their Vfx hidden from
            // the setup above.
            if ((i + 1) <= m_curDay)
            {
                ReffushRedPoint(tabItem.transform, i + 1);
            }

        }
    }

    /// <summary>
    /// Selects a day tab. For an unlocked day it rebuilds the list with that day's type-1 entries,
    /// renames the three type tabs from the config, and refreshes the day's markers. For a locked
    /// day it restores the previous selection's toggle and opens a preview of the rewards.
    /// </summary>
    void OnClick_Tab(GameObject go)
    {
        if (go == null) return;
        // Clicking the selected day again does nothing, which keeps its list and scroll position.
        if (m_curSelect == go)
            return;

        int day_cur = (int)go.GetComponent<UIEventListener>().parameter;

        m_curSelectDayList.Clear();
        listNode.Clear();
        m_sortList.Clear();

        // Days up to m_curDay are open; a later day only shows its preview entries and does not
        // change m_curSelect.
        if (day_cur <= m_curDay)
        {
            // Each new day starts on type tab 1, so only that tab's highlight is shown.
            for (int j = 0; j < 3; j++)
            {
                UISprite child = rootTransform.Find("Anchor/Offset/ChangeTabBtn/" + (j + 1)).FindChild("HighSprite").GetComponent<UISprite>();
                if (j == 0)
                    child.gameObject.SetActive(true);
                else
                    child.gameObject.SetActive(false);
            }

            for (int j = 0; j < m_list.childCount; j++)
            {
                UnityEngine.Object.Destroy(m_list.GetChild(j).gameObject);
            }

            for (int i = 0; i < m_sevenlist.Length; i++)
            {
                if (m_sevenlist[i].day == day_cur)
                {
                    // Only type-1 entries go into the list; type-2 and type-3 entries only supply
                    // the names of their tabs.
                    if (m_sevenlist[i].type == 1)
                    {
                        m_label_0.text = m_sevenlist[i].name;
                        m_HighSpritelabel_0.text = m_sevenlist[i].name;
                        m_curSelectDayList.Add(m_sevenlist[i]);

                        m_selecTab = m_TitleBtn_0.gameObject;
                    }
                    else if (m_sevenlist[i].type == 2)
                    {
                        m_label_1.text = m_sevenlist[i].name;
                        m_HighSpritelabel_1.text = m_sevenlist[i].name;
                    }
                    else if (m_sevenlist[i].type == 3)
                    {
                        m_label_2.text = m_sevenlist[i].name;
                        m_HighSpritelabel_2.text = m_sevenlist[i].name;
                    }
                }
            }

            DisplayList(m_curSelectDayList);
            SortItem();

            m_curSelect = go;

            // Recomputes this day's tab marker and, because it is now the selected day, the three
            // type-tab markers too.
            ReffushRedPoint(m_curSelect.transform, day_cur);
        }
        else
        {
            List<Cfgseven_day_aim> theAry = new List<Cfgseven_day_aim>();
            for (int i = 0; i < m_sevenlist.Length; i++)
            {
                if (m_sevenlist[i].day == day_cur)
                {
                    // Only entries with a positive preview value appear in the locked-day preview.
                    if (m_sevenlist[i].preview > 0)
                        theAry.Add(m_sevenlist[i]);
                }
            }

            // Reverts the toggle visuals from the clicked locked tab back to the previously
            // selected day, which must already be set.
            go.GetComponent<UIToggle>().value = false;
            UISprite highSprite = go.transform.FindChild("HighSprite").GetComponent<UISprite>();
            highSprite.alpha = 0;
            m_curSelect.GetComponent<UIToggle>().value = true;
            UISprite lstHighSprite = m_curSelect.transform.FindChild("HighSprite").GetComponent<UISprite>();
            lstHighSprite.alpha = 1;
            AwardsShowPanel.Open(theAry);
        }
    }
    /// <summary>
    /// Y position of the first row and the row height; DisplayList computes both, and SortItem
    /// reuses them to lay out rows in their new order.
    /// </summary>
    private float firstY = 0;
    private float Y;

    /// <summary>
    /// Creates one row per entry by cloning the template. It fills in the title, progress text,
    /// claim state and reward icons, and records a default sort value for each row. The rows are
    /// placed top-down, and the scroll view is reset afterwards.
    /// </summary>
    private void DisplayList(List<Cfgseven_day_aim> ary)
    {
        if (ary == null)
        {
            return;
        }

        int j = 0;

        Y = m_node.GetComponent<BoxCollider>().size.y;
        // baseClipRegion.w is the panel's clip height, so the first row is centred at the top of
        // the visible area. Example: with a 400-high clip and 100-high rows, firstY is 149.9 and
        // the rows sit at 149.9, 49.9 and -50.1.
        firstY = (m_list.GetComponent<UIPanel>().baseClipRegion.w - Y) / 2 - 0.1f;

        for (int i = 0; ary != null && i < ary.Count; i++)
        {
            int id = ary[i].id;

            Transform node = null;
            node = UnityEngine.Object.Instantiate(m_node.gameObject).transform;
            // Each row is named by its entry id; CompareInfo parses this name and
            // ReffushPanelState finds the row by it.
            node.name = id.ToString();
            node.parent = m_list;
            // Reparenting keeps the world scale, so the local scale is reset to match the list.
            node.localScale = Vector3.one;

            listNode.Add(node);

            node.localPosition = new Vector3(0, firstY - Y * j, 0);
            node.gameObject.SetActive(true);

            Transform NotGet = node.Find("LeftInfo/NotGet");
            Transform CanGet = node.Find("LeftInfo/CanGet");
            Transform Geted = node.Find("LeftInfo/Geted");
            Geted.gameObject.SetActive(false);
            CanGet.gameObject.SetActive(false);
            // All three state nodes start hidden; Conditional then shows exactly one of them,
            // except when m_conditions is null and none is shown.
            NotGet.gameObject.SetActive(false);


            node.Find("tagert/tagetTitle").GetComponent<UILabel>().text = ary[i].show;

            UILabel textlabel = node.Find("tagert/curtaget").GetComponent<UILabel>();
            // Dictionary.Add throws on a repeated key, so the caller must clear m_sortList first
            // and the entry list must not hold one id twice.
            m_sortList.Add(ary[i].id, 2);
            textlabel.text = "";

            // Conditional may overwrite both the progress text and the sort value set just above.
            Conditional(node, ary[i], textlabel);

            UIEventListener listener = UIEventListener.Get(CanGet.gameObject);
            // The claim button carries its entry so that OnButton can send the right id.
            listener.parameter = ary[i];
            listener.onClick = OnButton;

            DisplayGift(node, ary[i]);//显示奖励物品

            j++;
        }
        m_list.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Lights the Vfx marker on a day tab when any entry for that day has met a condition but has
    /// not been claimed. For the selected day it also lights the marker on the type tab of each
    /// such entry. It only ever shows markers on the day tab, so callers hide them first when a
    /// goal is claimed.
    /// </summary>
    private void ReffushRedPoint(Transform node, int day)
    {
        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions == null)
            return;

        int j = 0;
        // Reads the selected day from m_curSelect, so this needs a day tab to have been selected
        // first.
        int day_c = (int)m_curSelect.GetComponent<UIEventListener>().parameter;
        if (day_c == day)
        {
            // For the selected day, the three type-tab markers are reset here so they reflect only
            // the result computed below.
            for (j = 0; j < 3; j++)
            {
                Transform child = rootTransform.Find("Anchor/Offset/ChangeTabBtn/" + (j + 1)).FindChild("Vfx");
                child.gameObject.SetActive(false);
            }
        }

        bool m_isok = false;

        Transform NewPower = node.FindChild("Vfx");

        for (int i = 0; i < m_sevenlist.Length; i++)
        {
            if (m_sevenlist[i].day == day)
            {
                Cfgseven_day_aim aa = m_sevenlist[i];
                // Each condition is judged on its own, with m_isok reset every pass, so one
                // passing condition is enough to light the marker. Conditional instead keeps the
                // result of the last matching condition.
                for (int k = 0; k < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions.Count; k++)
                {
                    m_isok = false;
                    if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args != null)
                    {
                        // The else-if chain tests a condition only against the first subtype it
                        // equals, checking subType1, then subType2, then subType3.
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == aa.subType1)
                        {
                            // For types 1, 3 and 4, every pair of an args1 value and an m_args
                            // value that match adds one to the count. Example: args1 {5,7} with
                            // m_args {7,5,9} gives 2, which meets the length 2. A value repeated
                            // in m_args is counted each time.
                            if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 1
                                || Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 4
                                || Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 3)
                            {
                                int index = 0;
                                int count = 0;
                                for (index = 0; index < aa.args1.Length; index++)
                                {
                                    for (int ii = 0; ii < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args.Count; ii++)
                                    {
                                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[ii] == aa.args1[index])
                                            count++;
                                    }
                                }

                                if (count >= aa.args1.Length)
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else
                            {
                                // Other subType1 conditions pass when the first progress value
                                // reaches the first target value.
                                if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[0] >= aa.args1[0])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == aa.subType2)
                        {
                            // Type 101 compares the player level captured on load against
                            // args2[0].
                            if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 101)
                            {
                                if (m_lplevel >= aa.args2[0])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 102)
                            {
                                // Type 102 counts lit pets whose Quality equals args2[0], or every
                                // lit pet when it is -1, and needs at least args2[1] of them.
                                int type = aa.args2[0];
                                int arg = aa.args2[1];
                                int _count = 0;

                                for (int _k = 0; _k < Singleton<MAndPManager>.Instance.MAPetList.Count; _k++)
                                {
                                    if (type == -1)
                                    {
                                        if (Singleton<MAndPManager>.Instance.MAPetList[_k].IsLight)
                                            _count++;
                                    }
                                    else if (Singleton<MAndPManager>.Instance.MAPetList[_k].IsLight && Singleton<MAndPManager>.Instance.MAPetList[_k].Quality == type)
                                    {
                                        _count++;
                                    }
                                }

                                if (_count >= arg)
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 106)
                            {
                                // Type 106 sums all progress values when args2[0] is -1; otherwise
                                // it reads the single value at that zero-based index. The result
                                // must reach args2[1].
                                int type = aa.args2[0];
                                int arg = aa.args2[1];
                                int _count = 0;
                                if (type == -1)
                                {
                                    for (int i_k = 0; i_k < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args.Count; i_k++)
                                    {
                                        _count += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[i_k];
                                    }
                                }
                                else
                                {
                                    _count = (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[type];
                                }
                                if (_count >= arg)
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 105)
                            {
                                // Type 105 passes when the progress value is non-zero and no
                                // greater than the target, so a lower value is better here and
                                // zero never passes.
                                if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[0] <= aa.args2[0] && Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[0] != 0)
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else
                            {
                                if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[0] >= aa.args2[0])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                        }
                        else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == aa.subType3)
                        {
                            if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 201)
                            {
                                int count = 0;
                                // Type 201 counts equipment star entries whose level reaches
                                // args3[0] and needs args3[1] of them; null slots are skipped.
                                for (int i_k = 0; i_k < Singleton<EquipUpStarManager>.Instance.equipStarInfos.Length; i_k++)
                                {
                                    if (Singleton<EquipUpStarManager>.Instance.equipStarInfos[i_k] != null
                                        && Singleton<EquipUpStarManager>.Instance.equipStarInfos[i_k].m_level >= aa.args3[0])
                                        count++;
                                }
                                if (count >= aa.args3[1])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 202)
                            {
                                int count = 0;
                                // Type 202 does the same count over equipment refine entries.
                                for (int i_k = 0; i_k < Singleton<EquipRefiningManager>.Instance.equipRefines.Count; i_k++)
                                {
                                    if (Singleton<EquipRefiningManager>.Instance.equipRefines[i_k] != null
                                        && Singleton<EquipRefiningManager>.Instance.equipRefines[i_k].m_level >= aa.args3[0])
                                        count++;
                                }
                                if (count >= aa.args3[1])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 203)
                            {
                                int type = aa.args3[0];
                                int arg = aa.args3[1];
                                int _count = 0;
                                if (type == -1)
                                {
                                    for (int i_k = 0; i_k < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args.Count; i_k++)
                                    {
                                        _count += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[i_k];
                                    }
                                }
                                else
                                {
                                    // Type 203 sums progress values from the one-based position
                                    // args3[0] to the end. Example: args3[0] = 2 with m_args
                                    // {4,3,2} sums 3+2 = 5.
                                    for (int i_k = type - 1; i_k < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args.Count; i_k++)
                                    {
                                        _count += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[i_k];
                                    }
                                }
                                if (_count >= arg)
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 205)
                            {
                                // Type 205 compares the closet level captured on load against
                                // args3[0].
                                if (m_wingLevel >= aa.args3[0])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 206)
                            {
                                int _count = 0;
                                // Types 206, 207 and 208 count lit pets whose level, Star or
                                // reBorn value reaches args3[0], and need args3[1] of them.
                                for (int i_k = 0; i_k < Singleton<MountAndPet.MAndPManager>.Instance.MAPetList.Count; i_k++)
                                {
                                    if (Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i_k].IsLight && Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i_k].level >= aa.args3[0])
                                    {
                                        _count++;
                                    }
                                }
                                if (_count >= aa.args3[1])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 207)
                            {
                                int _count = 0;
                                for (int i_k = 0; i_k < Singleton<MountAndPet.MAndPManager>.Instance.MAPetList.Count; i_k++)
                                {
                                    if (Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i_k].IsLight && Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i_k].Star >= aa.args3[0])
                                    {
                                        _count++;
                                    }
                                }
                                if (_count >= aa.args3[1])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 208)
                            {
                                int _count = 0;
                                for (int i_k = 0; i_k < Singleton<MountAndPet.MAndPManager>.Instance.MAPetList.Count; i_k++)
                                {
                                    if (Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i_k].IsLight && Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i_k].reBorn >= aa.args3[0])
                                    {
                                        _count++;
                                    }
                                }
                                if (_count >= aa.args3[1])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 209)
                            {
                                int _count = 0;
                                // Types 209 and 210 count the progress values that reach args3[0],
                                // and need args3[1] of them.
                                for (int i_k = 0; i_k < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args.Count; i_k++)
                                {
                                    if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[i_k] >= aa.args3[0])
                                        _count++;
                                }
                                if (_count >= aa.args3[1])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                            else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_type == 210)
                            {
                                int _count = 0;
                                for (int i_k = 0; i_k < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args.Count; i_k++)
                                {
                                    if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[k].m_args[i_k] >= aa.args3[0])
                                        _count++;
                                }
                                if (_count >= aa.args3[1])
                                {
                                    m_isok = true;
                                }
                                else
                                {
                                    m_isok = false;
                                }
                            }
                        }
                        // An entry with all three subtypes zero has no requirement and counts as
                        // met, but only while some condition with non-null args is being looked
                        // at.
                        if (aa.subType1 == 0 && aa.subType2 == 0 && aa.subType3 == 0)
                        {
                            m_isok = true;
                        }
                        if (m_isok)
                        {
                            // An entry already listed in m_alreadyReward never lights a marker,
                            // even when its condition is met.
                            if (Singleton<ThirtyDaysLandingManager>.Instance.m_alreadyReward == null
                                || (Singleton<ThirtyDaysLandingManager>.Instance.m_alreadyReward != null
                                && !Singleton<ThirtyDaysLandingManager>.Instance.m_alreadyReward.Contains((ushort)(aa.id))))
                            {
                                NewPower.gameObject.SetActive(true);
                                // Type-tab markers are lit only for the selected day, since those
                                // tabs show the selected day's entries.
                                if (day_c == aa.day)
                                {
                                    if (aa.type == 1)
                                        m_TitleBtn_0.FindChild("Vfx").gameObject.SetActive(true);
                                    else if (aa.type == 2)
                                        m_TitleBtn_1.FindChild("Vfx").gameObject.SetActive(true);
                                    else if (aa.type == 3)
                                        m_TitleBtn_2.FindChild("Vfx").gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets one row's claim state and progress text. A claimed entry shows Geted with sort value 1.
    /// Otherwise every condition that matches a subtype is evaluated, and the last one evaluated
    /// decides between CanGet (sort 3) and NotGet (sort 2). With no condition data it returns early
    /// and leaves the row as DisplayList set it.
    /// </summary>
    private void Conditional(Transform node, Cfgseven_day_aim aim, UILabel textlabel)
    {
        int j = 0;
        bool isok = false;
        bool bGeted = false;

        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions == null)
            return;

        Transform NotGet = node.Find("LeftInfo/NotGet");
        Transform CanGet = node.Find("LeftInfo/CanGet");
        Transform Geted = node.Find("LeftInfo/Geted");

        // The claimed check comes first and returns at once, so a claimed row never shows progress
        // text or a claim button.
        if (Singleton<ThirtyDaysLandingManager>.Instance.m_alreadyReward != null)
        {
            for (j = 0; j < Singleton<ThirtyDaysLandingManager>.Instance.m_alreadyReward.Count; j++)
            {
                if (Singleton<ThirtyDaysLandingManager>.Instance.m_alreadyReward[j] == aim.id)
                {
                    bGeted = true;
                    Geted.gameObject.SetActive(bGeted);
                    NotGet.gameObject.SetActive(!bGeted);
                    CanGet.gameObject.SetActive(!bGeted);
                    m_sortList[aim.id] = 1;
                    return;
                }
            }
        }

        // Unlike ReffushRedPoint, isok is not reset for each condition; a condition that matches
        // no subtype leaves the previous result in place.
        for (j = 0; j < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions.Count; j++)
        {
            if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args != null)
            {
                if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == aim.subType1)
                {
                    if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 1
                        || Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 4
                        || Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 3)
                    {
                        int index = 0;
                        int count = 0;
                        for (index = 0; index < aim.args1.Length; index++)
                        {
                            for (int ii = 0; ii < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args.Count; ii++)
                            {
                                if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[ii] == aim.args1[index])
                                    count++;
                            }
                        }

                        if (count >= aim.args1.Length)
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else
                    {
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[0] >= aim.args1[0])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                }
                else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == aim.subType2)
                {
                    if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 101)
                    {
                        // Builds "(current/target)", with the target wrapped in an NGUI colour tag
                        // chosen by whether it is met. Example: level 35 against 40 gives "(35/" +
                        // tag + "40[-])".
                        string targetText = "";
                        if (m_lplevel >= aim.args2[0])
                        {
                            targetText = "[00ff00]" + aim.args2[0] + "[-]";
                            isok = true;
                        }
                        else
                        {
                            targetText = "[ff0000]" + aim.args2[0] + "[-]";
                            isok = false;
                        }

                        textlabel.text = "(" + m_lplevel + "/" + targetText + ")";
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 102)
                    {
                        int type = aim.args2[0];
                        int arg = aim.args2[1];
                        int count = 0;

                        for (int i = 0; i < Singleton<MAndPManager>.Instance.MAPetList.Count; i++)
                        {
                            if (type == -1)
                            {
                                if (Singleton<MAndPManager>.Instance.MAPetList[i].IsLight)
                                    count++;
                            }
                            else if (Singleton<MAndPManager>.Instance.MAPetList[i].IsLight && Singleton<MAndPManager>.Instance.MAPetList[i].Quality == type)
                            {
                                count++;
                            }
                        }

                        string targetText = "";
                        if (count >= aim.args2[1])
                        {
                            targetText = "[00ff00]" + aim.args2[1] + "[-]";
                            isok = true;
                        }
                        else
                        {
                            targetText = "[ff0000]" + aim.args2[1] + "[-]";
                            isok = false;
                        }

                        textlabel.text = "(" + count + "/" + targetText + ")";
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 106)
                    {
                        int type = aim.args2[0];
                        int arg = aim.args2[1];
                        int count = 0;
                        if (type == -1)
                        {
                            for (int k = 0; k < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args.Count; k++)
                            {
                                count += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[k];
                            }
                        }
                        else
                        {
                            count = (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[type];
                        }

                        string targetText = "";
                        if (count >= arg)
                        {
                            targetText = "[00ff00]" + arg + "[-]";
                            isok = true;
                        }
                        else
                        {
                            targetText = "[ff0000]" + arg + "[-]";
                            isok = false;
                        }

                        textlabel.text = "(" + count + "/" + targetText + ")";
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 105)
                    {
                        // For type 105 the text comes from a localized format string holding the
                        // progress value, and is set only when that value is non-zero.
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[0] != 0)
                            textlabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.day_aim_pvp), Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[0]);
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[0] <= aim.args2[0] && Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[0] != 0)
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else
                    {
                        string targetText = "";
                        if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[0] >= aim.args2[0])
                        {
                            targetText = "[00ff00]" + aim.args2[0] + "[-]";
                            isok = true;
                        }
                        else
                        {
                            targetText = "[ff0000]" + aim.args2[0] + "[-]";
                            isok = false;
                        }

                        textlabel.text = "(" + Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[0] + "/" + targetText + ")";
                    }
                }
                else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == aim.subType3)
                {
                    // subType3 conditions set only the claim state; the progress label keeps the
                    // empty text DisplayList gave it.
                    if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 201)
                    {
                        int count = 0;
                        for (int i = 0; i < Singleton<EquipUpStarManager>.Instance.equipStarInfos.Length; i++)
                        {
                            if (Singleton<EquipUpStarManager>.Instance.equipStarInfos[i] != null
                                && Singleton<EquipUpStarManager>.Instance.equipStarInfos[i].m_level >= aim.args3[0])
                                count++;
                        }
                        if (count >= aim.args3[1])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 202)
                    {
                        int count = 0;
                        for (int i = 0; i < Singleton<EquipRefiningManager>.Instance.equipRefines.Count; i++)
                        {
                            if (Singleton<EquipRefiningManager>.Instance.equipRefines[i] != null
                                && Singleton<EquipRefiningManager>.Instance.equipRefines[i].m_level >= aim.args3[0])
                                count++;
                        }
                        if (count >= aim.args3[1])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 203)
                    {
                        int type = aim.args3[0];
                        int arg = aim.args3[1];
                        int count = 0;
                        if (type == -1)
                        {
                            for (int i = 0; i < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args.Count; i++)
                            {
                                count += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[i];
                            }
                        }
                        else
                        {
                            for (int i = type - 1; i < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args.Count; i++)
                            {
                                count += (int)Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[i];
                            }
                        }
                        if (count >= arg)
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 205)
                    {
                        if (m_wingLevel >= aim.args3[0])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 206)
                    {
                        int count = 0;
                        for (int i = 0; i < Singleton<MountAndPet.MAndPManager>.Instance.MAPetList.Count; i++)
                        {
                            if (Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i].IsLight && Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i].level >= aim.args3[0])
                            {
                                count++;
                            }
                        }
                        if (count >= aim.args3[1])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 207)
                    {
                        int count = 0;
                        for (int i = 0; i < Singleton<MountAndPet.MAndPManager>.Instance.MAPetList.Count; i++)
                        {
                            if (Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i].IsLight && Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i].Star >= aim.args3[0])
                            {
                                count++;
                            }
                        }
                        if (count >= aim.args3[1])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 208)
                    {
                        int count = 0;
                        for (int i = 0; i < Singleton<MountAndPet.MAndPManager>.Instance.MAPetList.Count; i++)
                        {
                            if (Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i].IsLight && Singleton<MountAndPet.MAndPManager>.Instance.MAPetList[i].reBorn >= aim.args3[0])
                            {
                                count++;
                            }
                        }
                        if (count >= aim.args3[1])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 209)
                    {
                        int count = 0;
                        for (int i = 0; i < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args.Count; i++)
                        {
                            if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[i] >= aim.args3[0])
                                count++;
                        }
                        if (count >= aim.args3[1])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }
                    else if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_type == 210)
                    {
                        int count = 0;
                        for (int i = 0; i < Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args.Count; i++)
                        {
                            if (Singleton<ThirtyDaysLandingManager>.Instance.m_conditions[j].m_args[i] >= aim.args3[0])
                                count++;
                        }
                        if (count >= aim.args3[1])
                        {
                            isok = true;
                        }
                        else
                        {
                            isok = false;
                        }
                    }

                }
            }
        }
        // Entries without any subtype are always claimable unless they are already claimed.
        if (aim.subType1 == 0 && aim.subType2 == 0 && aim.subType3 == 0)
        {
            isok = true;
        }
        Geted.gameObject.SetActive(false);
        NotGet.gameObject.SetActive(!isok);
        CanGet.gameObject.SetActive(isok);
        // Stores the row's rank for CompareInfo, so that met goals sort above unmet ones.
        m_sortList[aim.id] = isok ? 3 : 2;
    }

    /// <summary>
    /// Adds the reward icons for one row: coins first, then items, each from an [id, count] pair.
    /// Coin ids are mapped to item ids through the manager. The running position shifts each icon
    /// 90 units further left.
    /// </summary>
    private void DisplayGift(Transform node, Cfgseven_day_aim or)
    {
        Transform parent = node.Find("List");
        int pos = 0;
        for (int j = 0; j < or.rewardCoin.Length; j++)
        {
            showRewardItemList(parent, Singleton<ThirtyDaysLandingManager>.Instance.getCoinItemId(or.rewardCoin[j][0]), (uint)(or.rewardCoin[j][1]), pos);
            // The position advances even when showRewardItemList draws nothing for an id, so a
            // skipped reward leaves a gap.
            pos++;
        }
        for (int j = 0; j < or.rewardItem.Length; j++)
        {
            showRewardItemList(parent, or.rewardItem[j][0], (uint)(or.rewardItem[j][1]), pos);
            pos++;
        }
    }

    /// <summary>
    /// Forces a row into its claimed look; ReffushPanelState uses it after a claim.
    /// </summary>
    private void UpdateOne(Transform node)
    {
        Transform NotGet = node.Find("LeftInfo/NotGet");
        Transform CanGet = node.Find("LeftInfo/CanGet");
        Transform Geted = node.Find("LeftInfo/Geted");

        CanGet.gameObject.SetActive(false);
        NotGet.gameObject.SetActive(false);
        Geted.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends a claim request for the clicked row's entry, with the id narrowed to ushort. The row
    /// itself changes only when ReffushPanelState is called.
    /// </summary>
    private void OnButton(GameObject go)
    {
        Cfgseven_day_aim theevent = (Cfgseven_day_aim)go.GetComponent<UIEventListener>().parameter;
        U2GS_SevenDayAimReward_Request msg = new U2GS_SevenDayAimReward_Request();
        msg.m_id = (ushort)theevent.id;

        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Advances the countdown by one second and redraws the label from the day, hour and minute
    /// parts. Hours and minutes are zero-padded, so 5 is shown as "05". When time reaches zero the
    /// end text replaces the countdown. If every part is already zero it returns before redrawing.
    /// </summary>
    void CountDown(ref ulong time, ref ulong days, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown, string titleName = "")
    {
        // time is unsigned, so the later test time <= 0 only matches exactly zero.
        time -= 1;
        // Borrow cascade: seconds, then minutes, then hours, then days. Example: 1d 00:00:00
        // becomes 0d 23:59:59, because a borrow refills every lower field. The label shows days,
        // hours and minutes only.
        if (seconds <= 0)
        {
            if (minutes <= 0)
            {
                if (hours <= 0)
                {
                    if (days <= 0)
                    {
                        return;
                    }
                    else
                    {
                        days--;
                        hours = 23;
                        minutes = 59;
                        seconds = 59;
                    }
                }
                else
                {
                    hours--;
                    minutes = 59;
                    seconds = 59;
                }
            }
            else
            {
                minutes--;
                seconds = 59;
            }
        }
        else
        {
            seconds--;
        }

        string day = (days).ToString();
        string hour = hours < 10 ? "0" + hours : hours.ToString();
        string minite = minutes < 10 ? "0" + minutes : minutes.ToString();
        string str = Locale.TextManager.GetText_S(Locale.TextDef.day_aim_last);
        textCountdown.text = titleName + string.Format(str, day, hour, minite);

        if (time <= 0)
        {
            textCountdown.text = Locale.TextManager.GetText_S(Locale.TextDef.day_aim_end);
        }
    }
    /// <summary>
    /// Marks entry id as claimed. If its row is shown, it switches to Geted with sort value 1 and
    /// the list is re-sorted. The matching day tab's marker is then hidden and recomputed, so it
    /// comes back only if another met, unclaimed goal remains that day.
    /// </summary>
    public void ReffushPanelState(ushort id)
    {
        if (m_sortList.ContainsKey(id))
        {
            m_sortList[id] = 1;
            // Finds the row by its child name, which DisplayList set to the entry id.
            Transform node = m_list.Find(id + "");
            UpdateOne(node);
            SortItem();
        }

        Cfgseven_day_aim aim = Cfgseven_day_aim.Get(id);
        if (aim != null)
        {
            for (int i = 0; i < m_tabBtnList.Count; i++)
            {
                // Day tabs are named by day number, so parsing the name gives the day to match.
                if (int.Parse(m_tabBtnList[i].name) == aim.day)
                {
                    m_tabBtnList[i].Find("Vfx").gameObject.SetActive(false);
                    ReffushRedPoint(m_tabBtnList[i], aim.day);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Creates one reward icon at the given slot. Only ids below 30000 that resolve to an item
    /// config get an icon; any other id returns with nothing drawn. The icon gets a 100x100
    /// collider and stores its id so that OnSelected can show item tips.
    /// </summary>
    private void showRewardItemList(Transform parent, int itemID, uint count, int index)
    {
        GoodsInfoBase goodsinfo = new ItemInfo() { m_id = (uint)itemID, isBind = true, m_count = count };
        Cfgitem cfgItem = null;
        GameObject uit = null;
        bool result = itemID < 30000;
        if (result)
        {
            cfgItem = Database.Cfgitem.GetFromDict(itemID);
        }
        if (result && cfgItem != null)
        {
            uit = ItemSet.SetItem(parent.gameObject, cfgItem, count);
        }

        if (cfgItem == null)
        {
            return;
        }

        uit.gameObject.name = itemID.ToString();
        uit.transform.localScale = Vector3.one;
        // Slot index n sits at x = -90·n, so icons run leftward from the first.
        uit.transform.localPosition = new Vector3(-index * 90, 0, 0);

        uit.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
        // OnSelected reads back this stored id to open the item tips.
        UICustomDataHolder.Get(uit.gameObject).data = (int)goodsinfo.m_id;

        UIEventListener.Get(uit.gameObject).onClick = OnSelected;

        GoodsNodeInfo _GoodsNode = uit.GetComponent<GoodsNodeInfo>();
        if (_GoodsNode != null)
        {
            _GoodsNode.UpdateData();
        }
    }

    /// <summary>
    /// Shows item tips for a clicked reward icon; ids of zero or less are ignored.
    /// </summary>
    void OnSelected(GameObject go)
    {
        if (go != null)
        {
            int id = (int)UICustomDataHolder.Get(go).data;
            if (id > 0)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(id, go, true, null, null);
            }
        }
    }
    /// <summary>
    /// Reorders the existing rows by claim state and id, then places them top-down with the same
    /// spacing DisplayList uses. The rows are moved, not rebuilt.
    /// </summary>
    private void SortItem()
    {
        listNode.Sort(CompareInfo);
        for (int index = 0; index < listNode.Count; index++)
        {
            listNode[index].localPosition = new Vector3(listNode[index].localPosition.x, firstY - Y * index, 0);
        }
    }
    /// <summary>
    /// Higher sort values come first. On equal values, a is placed first when its id is smaller;
    /// otherwise 0 is returned. If either id is missing from m_sortList the result is 0.
    /// </summary>
    private int CompareInfo(Transform a, Transform b)
    {
        // Row names must be numeric ids; int.Parse throws on any other name.
        int idA = int.Parse(a.name);
        int idB = int.Parse(b.name);
        int sortA = 0;
        int sortB = 0;
        if (m_sortList.TryGetValue(idA, out sortA) && m_sortList.TryGetValue(idB, out sortB))
        {
            if (sortB > sortA)
            {
                return 1;
            }
            else if (sortB < sortA)
            {
                return -1;
            }
            else
            {
                if (idB > idA)
                {
                    return -1;
                }
                return 0;
            }
        }
        return 0;
    }

    protected override void OnPreDestroy()
    {
    }
}
