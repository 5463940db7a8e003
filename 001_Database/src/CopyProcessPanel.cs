/*
 * Drives the copy-map progress panel: it shows the schedule count, one row per sub-goal, a tracked
 * target's HP bar and the party's members. The static entry points store the latest server
 * messages in static fields, then find or open the single panel and hand it those messages. The
 * process setter does most of the work. It emits the overall completion fraction, marks mission
 * objects usable or not, and rebuilds the rows. The character setter starts a timed run of
 * floating texts that OnUpdate plays and reports back to the server when done. OnUIResLoaded
 * caches widgets, registers network handlers and replays the stored process, and OnPreDestroy
 * clears the static state.
 */
using Common;
using Database;
using FloatCountdown;
using Friends;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Res;
using System;
using System.Collections;
using System.Collections.Generic;
using TaskSys;
using UnityEngine;

/// <summary>
/// A UIScene subclass; the stored process and character messages live in static fields, so they
/// outlive any one panel instance until OnPreDestroy clears them.
/// </summary>
public class CopyProcessPanel : UIScene
{

    /// <summary>
    /// Values compared against CopyObj.m_targetType; SetupProcessItem also handles a literal type 3
    /// that has no member here.
    /// </summary>
    public enum EntityType
    {
        Monster = 1,
        MissionObj = 2,
    }

    private const string KItemPrefab = "UI/Panel/Copy/ProcessItem";
    /// <summary>
    /// Static so a message arriving before the panel finishes loading is kept and replayed by
    /// OnUIResLoaded through the process setter.
    /// </summary>
    private static Network.Messages.GS2U_CopyMapProcess m_process;
    /// <summary>
    /// Static for the same reason; OnUpdate reads it to play the character strings in order.
    /// </summary>
    private static Network.Messages.GS2U_CopyMapSchedulePlayCharacter m_Character;
    /// <summary>
    /// Time.time after which OnUpdate shows the next character string.
    /// </summary>
    private float m_initTime;
    private float m_waitTime;
    /// <summary>
    /// Index into m_Character.m_characterIDs of the next string to show.
    /// </summary>
    private int m_showIndex;
    /// <summary>
    /// Set by the character setter and cleared by OnUpdate after the last string.
    /// </summary>
    private bool m_countdown;
    /// <summary>
    /// Decides whether UpdateProcess starts the reposition coroutine; the process setter recomputes
    /// it from the active map.
    /// </summary>
    private bool m_displayProcess = true;
    private GameObject m_itemPrefab;
    private UISprite mBackSprite;
    private BoxCollider mBackBoxCollider;
    private UILabel mHeadLabel;
    private UILabel mProcess;
    /// <summary>
    /// Cell width and height are copied from the grid's UIGrid in UpdateProcess.
    /// </summary>
    private int m_width;
    /// <summary>
    /// Amount the back sprite and its collider grow for each newly created row.
    /// </summary>
    private int CellHeight = 32;
    private int m_cellHeight;
    private int m_row;
    /// <summary>
    /// Set while UpdatePosition runs, so UpdateProcess never starts a second copy of it.
    /// </summary>
    private bool m_isInReposition;
    private GameObject toggleGroup;
    /// <summary>
    /// Polled by OnUpdate until a scene is active, then it clears itself.
    /// </summary>
    private System.Action m_refrashAction;
    /// <summary>
    /// Entity code of the tracked target from the goddess-code reply; attack results are filtered
    /// by it.
    /// </summary>
    private ulong m_targetCode;
    private Network.NetMessageReg m_msgReg;
    /// <summary>
    /// Count of schedules with an animation or characters, rebuilt by RefrashInfo.
    /// </summary>
    private int m_needRemoveOne;
    /// <summary>
    /// Number of schedules with an animation or characters; it is subtracted from the total in the
    /// progress label.
    /// </summary>
    private int rvAniAndChar;


    /// <summary>
    /// A null argument keeps the previously stored message, so each message type can be passed
    /// alone. The panel is reused if it is already open. Opening also hides the task tips root and
    /// the team panel.
    /// </summary>
    public static CopyProcessPanel Open(Network.Messages.GS2U_CopyMapProcess process, Network.Messages.GS2U_CopyMapSchedulePlayCharacter character)
    {
        if (process != null)
            m_process = process;
        if (character != null)
            m_Character = character;
        var panel = UIManager.Instance.FindUISceneByType<CopyProcessPanel>();
        // An existing panel is shown only while no NpcShowOnePanel is open.
        if (panel == null)
            panel = UIManager.Instance.OpenScene<CopyProcessPanel>("UI/Panel/Copy/CopyProcessPanel", false, true);
        else
            panel.rootGameObject.SetActive(UIManager.Instance.FindUISceneByType<NpcShowOnePanel>() == null);
        TaskTipsPanel.Open().mRootTP.gameObject.SetActive(false);
        TeamFasterPanel t = TeamFasterPanel.Open();
        if(t != null)
        {
            t.IsShow(false);
        }
        return panel;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public static void Close()
    {
        // Does nothing when the panel is not open.
        var panel = UIManager.Instance.FindUISceneByType<CopyProcessPanel>();
        if (panel != null)
            UIManager.Instance.CloseScene(panel);
    }

    /// <summary>
    /// Returns whether the panel existed, so the caller can tell if the request had any effect.
    /// </summary>
    public static bool Show(bool isShow)
    {
        var panel = UIManager.Instance.FindUISceneByType<CopyProcessPanel>();
        if (panel != null)
        {
            panel.rootGameObject.SetActive(isShow);
        }
        return panel != null;
    }

    /// <summary>
    /// Opens the panel if needed, then assigns the message to the process setter. On a fresh panel
    /// the setter only stores it until loading finishes.
    /// </summary>
    public static void ProcessChanged(Network.Messages.GS2U_CopyMapProcess msg)
    {
        var panel = Open(msg, null);
        panel.process = msg;
    }

    /// <summary>
    /// Returns null when the panel is not open, even if a static message is still stored.
    /// </summary>
    public static Network.Messages.GS2U_CopyMapProcess GetProcess()
    {
        var panel = UIManager.Instance.FindUISceneByType<CopyProcessPanel>();
        if (panel != null)
        {
            return panel.process;
        }
        return null;
    }

    /// <summary>
    /// Same pattern as ProcessChanged, routing the message to the character setter.
    /// </summary>
    public static void Character(Network.Messages.GS2U_CopyMapSchedulePlayCharacter msg)
    {
        var panel = Open(null, msg);
        panel.character = msg;
    }

    /// <summary>
    /// The setter stores the message, emits the overall progress fraction, updates mission-object
    /// usability for the current schedule and refreshes the rows and label.
    /// </summary>
    public Network.Messages.GS2U_CopyMapProcess process
    {
        get { return m_process; }
        set
        {
            m_process = value;
            // Before loading completes, or after closing, only the value is stored; OnUIResLoaded
            // assigns it again once the widgets exist.
            if (hasClosed || !hasLoaded)
                return;
            if (m_process != null && m_process.m_scheduleList != null)
            {
                // 进度条上每个子进度条应该为多少
                float schedulPerPart = ((float)(m_process.m_curSchedule - 1) / m_process.m_allSchedule);
                // Sums current and target counts over every sub-goal of the current schedule.
                int lastTargetInitCount = 0, lastTargetMaxCount = 0;
                for (int i = 0; i < m_process.m_scheduleList.Count; ++i)
                {
                    lastTargetInitCount += m_process.m_scheduleList[i].m_curNumber;
                    lastTargetMaxCount += m_process.m_scheduleList[i].m_allNumber;
                }
                // An empty or all-zero target list is treated as a total of 1, so the sub-fraction
                // becomes 0 instead of a division by zero.
                lastTargetMaxCount = lastTargetMaxCount == 0 ? 1 : lastTargetMaxCount;
                // Share of the current schedule that is done, e.g. 2 of 5 sub-goal units in a
                // 4-schedule copy gives 0.25 × 0.4 = 0.1, for a total of 0.6.
                float lastProcessPartValue = (1.0f / m_process.m_allSchedule) * ((float)lastTargetInitCount / lastTargetMaxCount);

                float currentProcessValue = schedulPerPart + lastProcessPartValue;
                Game.Sig.Copy.emit_ProcessChanged((currentProcessValue));
            }
            else if (m_process != null && m_process.m_scheduleList == null)
            {
                // With no sub-goal list, only a schedule number past the total counts as finished
                // (1); otherwise no signal is emitted.
                if (m_process.m_curSchedule > m_process.m_allSchedule)
                {
                    Game.Sig.Copy.emit_ProcessChanged(1f);
                }
            }
            else
            {
                // A null process resets the progress to 0.
                Game.Sig.Copy.emit_ProcessChanged(0f);
            }

            if (m_process != null)
            {
                // Mission objects are updated when the current schedule has just started (all
                // counts zero) or is fully complete.
                if (IsSubScheduleIni(m_process.m_scheduleList) || IsSubScheduleComplete(m_process.m_scheduleList))
                {
                    // Declared first so the lambda can refer to its own delegate and unsubscribe
                    // itself after running once.
                    Game.SigDef.EnterScene slot = null;
                    var slot2 = new Game.SigDef.EnterScene((mapid) =>
                    {
                        // The map's copy sub-conditions are indexed by schedule number minus one;
                        // the key selects the schedule settle config whose collection lists the
                        // mission object ids.
                        List<KeyValuePair<int, int>> tList = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId).m_lstCopySubCondition;
                        // Indexes outside the list, such as schedule 0, skip the object update but
                        // still unsubscribe the slot.
                        int scheduleIndex = m_process.m_curSchedule - 1;

                        if (scheduleIndex >= 0 && scheduleIndex < tList.Count)
                        {

                            KeyValuePair<int, int> scheduleState = tList[m_process.m_curSchedule - 1];
                            var sche = Database.CfgcopymapScheduleSettle.Get(scheduleState.Key);
                            if (sche != null)
                            {
                                for (int i = 0; i < sche.m_lstCopyScheduleCollection.Count; ++i)
                                    SetExistingMissObj(sche.m_lstCopyScheduleCollection[i].Key);
                            }
                        }


                        Game.Sig.scene.slot_EnterScene -= slot;
                    });
                    slot = slot2;
                    // With no active scene, the update waits for the next EnterScene signal;
                    // otherwise it runs now, and the map id argument is ignored by the lambda.
                    if (WorldState.activeScene == null)
                    {
                        Game.Sig.scene.slot_EnterScene += slot;
                    }
                    else
                    {
                        slot(0);
                    }
                }
            }

            if (WorldState.activeScene != null)
            {
                var map = Database.Copy.GetCopy(WorldState.activeScene.mapId);
                // Progress is shown only on maps that have a copy entry, except plane maps, which
                // always show it and get their own header and tab texts.
                m_displayProcess = map != null;

                var mapSetting = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
                if (mapSetting != null && mapSetting.GetMapType() == TMapType.Planes)
                {
                    m_displayProcess = true;
                    rootTransform.FindChild("Anchor/Offset/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.planar_progress);
                    rootTransform.FindChild("Anchor/ToggleGroup/process/Check/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.planar);
                }

                if (m_displayProcess)
                {
                    UpdateProcess();
                }
            }
        }
    }



    /// <summary>
    /// Write-only: it restarts the character sequence with a 2-second lead-in before the first
    /// string.
    /// </summary>
    public Network.Messages.GS2U_CopyMapSchedulePlayCharacter character
    {
        set
        {
            m_initTime = Time.time + 2f;
            m_waitTime = 0f;
            m_showIndex = 0;
            m_Character = value;
            // The countdown starts only when the message carries an ID list; otherwise m_countdown
            // keeps its previous value.
            if (m_Character != null && m_Character.m_characterIDs != null)
            {
                m_countdown = true;
            }
        }
    }

    /// <summary>
    /// Called once the panel prefab is loaded. The widget lookups here must run before RefrashInfo,
    /// SetTeamMember and the final process assignment, which all use them.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        // 初始化添加
        InitRvAniAndChar();
        mBackSprite = this.rootTransform.FindChild("Anchor/Offset/Back").GetComponent<UISprite>();
        // Clicking the back area asks the local player's controller blackboard to auto-move within
        // the copy map.
        UIEventListener.Get(mBackSprite.gameObject).onClick =
            (go) =>
            {
                // Needs both a local player and an action controller; the controller is cast to
                // PlayerController.
                if (PelnoTra.LPersistentData.localPlayer != null &&
                PelnoTra.LPersistentData.localPlayer.actionCmdController != null)
                    ((PelnoTra.LPersistentData.localPlayer.actionCmdController) as PelnoTra.PlayerController).blackboard.Write_CopyMapAutoMove();
            };
        mBackBoxCollider = this.rootTransform.FindChild("Anchor/Offset/Back").GetComponent<BoxCollider>();
        mHeadLabel = this.rootTransform.FindChild("Anchor/Offset/Head").GetComponent<UILabel>();
        mProcess = this.rootTransform.FindChild("Anchor/Offset/process").GetComponent<UILabel>();
        teamObj = this.rootTransform.Find("Anchor/team").gameObject;
        levelStr = TextManager.GetText_S(TextDef.level);
        // MaxMemberNum is 4, so four member slots named Member0 to Member3 are cached with their
        // HP bars.
        m_members = new Transform[MaxMemberNum];
        m_memberHpBar = new UIProgressBar[MaxMemberNum];
        for (int i = 0; i < MaxMemberNum; i++)
        {
            m_members[i] = _rootTransform.Find("Anchor/team/Grid/Member" + i);
            m_memberHpBar[i] = m_members[i].FindChild("HpBar").GetComponent<UIProgressBar>();
        }
        memberCountFlag = this.rootTransform.Find("Anchor/ToggleGroup/Team/countFlag").gameObject;
        memberCountLabel = this.rootTransform.Find("Anchor/ToggleGroup/Team/countFlag/value").GetComponent<UILabel>();
        noTeamObj = this.rootTransform.Find("Anchor/team/noteam").gameObject;
        creatTeam = this.rootTransform.Find("Anchor/team/noteam/creatTeam").gameObject;
        teamHall = this.rootTransform.Find("Anchor/team/noteam/teamHall").gameObject;
        targetLife = this.rootTransform.Find("Anchor/Offset/TargetLife").gameObject;
        targetName = this.rootTransform.Find("Anchor/Offset/TargetLife/Name").GetComponent<UILabel>();
        targetHp = this.rootTransform.Find("Anchor/Offset/TargetLife/Bar").GetComponent<UIProgressBar>();
        UIEventListener creatEvent = UIEventListener.Get(creatTeam);
        UIEventListener hallEvent = UIEventListener.Get(teamHall);
        // Both no-team buttons only show the same system prompt.
        UIEventListener.VoidDelegate callBack = (o) =>
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_30),
                null, null, 0, MsgPriority.Low);
        };
        hallEvent.onClick = creatEvent.onClick = callBack;
        toggleGroup = this.rootTransform.Find("Anchor/ToggleGroup").gameObject;

        m_needRemoveOne = 0;

        // Without an active scene, the refresh is deferred to OnUpdate through m_refrashAction,
        // which also recounts the animated schedules.
        if (WorldState.activeScene != null)
        {
            RefrashInfo();
        }
        else
        {
            m_refrashAction = (() =>
            {
                if (WorldState.activeScene != null)
                {
                    InitRvAniAndChar();
                    RefrashInfo();
                    m_refrashAction = null;
                }
            });
        }

        SetTeamMember(Singleton<NewTeamManager>.Instance.myTeamInfo, true);
        // Registers handlers for the goddess-code reply and for attack results; OnPreDestroy
        // disposes this registration.
        m_msgReg = new NetMessageReg(Network.NetMessageReg.Bind<Network.Messages.GS2U_RequestGoddessCodeAck>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_AttackResult>(OnNetMessage));
        // Asks the server for the goddess code one second after loading.
        TimerUtil.SetTimeOut(1.0f, () =>
        {
            Network.Messages.U2GS_RequestGoddessCode msg = new Network.Messages.U2GS_RequestGoddessCode();
            Network.Networker.Instance.SendMessage(msg);
        });
        // Re-runs the process setter with the stored message now that the widgets exist.
        process = m_process;
    }

    /// <summary>
    /// Looks up the entity with the returned code in the active scene; a missing entity or one that
    /// is not a Monster hides the target bar.
    /// </summary>
    private void OnNetMessage(Network.Messages.GS2U_RequestGoddessCodeAck iMsg)
    {
        m_targetCode = iMsg.m_goddessCode;
        PelnoTra.Monster monster = WorldState.activeScene.entities.Find(m_targetCode) as PelnoTra.Monster;
        if (monster == null)
        {
            targetLife.SetActive(false);
            return;
        }
        Cfgmonster cfg = Cfgmonster.GetFromDict(monster.id);
        if (m_targetCode != 0 && monster != null)
        {
            targetLife.SetActive(true);
            targetName.text = cfg.ShowName;
        }
        else
        {
            targetLife.SetActive(false);
        }
    }

    /// <summary>
    /// Only results for the tracked target move the bar.
    /// </summary>
    private void OnNetMessage(Network.Messages.GS2U_AttackResult iMsg)
    {
        if (iMsg.m_targetCode == m_targetCode)
        {
            // The HP percentage is scaled to the 0–1 bar range, e.g. 45 becomes 0.45.
            targetHp.value = (float)(iMsg.m_bhp_per / 100f);
        }
    }

    #region 初始化判断下当前进度应该显示几个锁定动画
    /// <summary>
    /// Adds one to rvAniAndChar for each schedule of the current map whose init config has an
    /// animation or a non-empty character list; it returns without counting when no scene is
    /// active.
    /// </summary>
    private void InitRvAniAndChar()
    {
        if (WorldState.activeScene == null)
            return;
        Cfgmapsetting mCfgmapsetting = Cfgmapsetting.Get(WorldState.activeScene.mapId);
        if (mCfgmapsetting != null)
        {
            CfgcopymapScheduleInit mCfgcopymapScheduleInit = null;
            for (int i = 0; i < mCfgmapsetting.scheduleConf.Length; ++i)
            {
                // The first element of each scheduleConf entry is the schedule init config id.
                mCfgcopymapScheduleInit = CfgcopymapScheduleInit.Get(mCfgmapsetting.scheduleConf[i][0]);
                if (mCfgcopymapScheduleInit != null)
                {
                    if (mCfgcopymapScheduleInit.animation > 0 ||
                    (mCfgcopymapScheduleInit.characters != null &&
                    mCfgcopymapScheduleInit.characters.Length != 0))
                    {
                        ++rvAniAndChar;
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs the deferred refresh, then steps the character sequence whenever its scheduled time has
    /// passed.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_refrashAction != null) m_refrashAction();
        // m_initTime gates each step, so strings appear one at a time at the configured intervals.
        if (m_countdown && m_Character != null && m_initTime < Time.time)
        {
            if (m_showIndex < m_Character.m_characterIDs.Count)
            {
                // The ID is cast to int for the config lookup; a missing config is skipped and the
                // next ID is tried on the following frame, since m_initTime stays unchanged.
                var cfgId = Database.CfgcopymapScheduleCharacters.Get((int)m_Character.m_characterIDs[m_showIndex]);
                if (cfgId != null)
                {
                    var cfgStr = Database.Cfgserverstrings.Get(cfgId.stringid);
                    FloatCountdown.FloatCountdown.Instance.SetValue(cfgStr.chs);
                    // The config's nextsec sets the delay before the next string.
                    m_initTime = Time.time + cfgId.nextsec;
                }
                m_showIndex += 1;
            }
            else
            {
                // After the last string, the server is told which schedule finished playing and
                // the floating countdown time is set to 0.
                m_countdown = false;
                Network.Messages.U2GS_CopyMapSchedulePlayCharacterOver msg = new Network.Messages.U2GS_CopyMapSchedulePlayCharacterOver();
                msg.m_schedule = m_Character.m_schedule;
                Network.Networker.Instance.SendMessage(msg);
                FloatCountdown.FloatCountdown.Instance.SetTime(0);
            }
        }
    }

    /// <summary>
    /// Requires an active scene. It hides the tab group on maps of type 2, sets the map name and
    /// recounts the animated schedules before refreshing the progress.
    /// </summary>
    private void RefrashInfo() {
        var mapSetting = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
        if (mapSetting != null)
        {
            toggleGroup.SetActive(mapSetting.type != 2);
        }
        mHeadLabel.text = WorldMap.GetMapNameByID(WorldState.activeScene.mapId);


        m_needRemoveOne = 0;

        // Uses the same animation-or-characters rule as InitRvAniAndChar.
        if (mapSetting != null && mapSetting.scheduleConf != null && mapSetting.scheduleConf.Length != 0)
        {
            CfgcopymapScheduleInit mCfgcopymapScheduleInit = null;
            for (int i = 0; i < mapSetting.scheduleConf.Length; ++i)
            {
                mCfgcopymapScheduleInit = CfgcopymapScheduleInit.Get(mapSetting.scheduleConf[i][0]);
                if (mCfgcopymapScheduleInit == null) continue;
                if (mCfgcopymapScheduleInit.animation > 0 ||
                    (mCfgcopymapScheduleInit.characters != null &&
                    mCfgcopymapScheduleInit.characters.Length != 0))
                {
                    ++m_needRemoveOne;
                }

            }
        }


        UpdateProcess();
    }

    #region UpdateProcess
    /// <summary>
    /// Updates the count label, rebuilds the sub-goal rows from the current schedule list, then
    /// places the target bar below the rows and starts the reposition coroutine if needed.
    /// </summary>
    private void UpdateProcess()
    {
        if (m_process != null && mHeadLabel != null && mProcess != null)
        {
            mHeadLabel.text = WorldMap.GetMapNameByID(WorldState.activeScene.mapId);

            // Counts the animated or character schedules among those already reached, so they can
            // be removed from the shown current number.
            int iCount = 0;
            var mapSetting = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (mapSetting != null)
            {
                for (int i = 0; i < m_process.m_curSchedule && i < mapSetting.scheduleConf.Length; ++i)
                {
                    Database.CfgcopymapScheduleInit mCfgcopymapScheduleInit = Database.CfgcopymapScheduleInit.Get(mapSetting.scheduleConf[i][0]);
                    if (mCfgcopymapScheduleInit != null)
                    {
                        if (mCfgcopymapScheduleInit.animation > 0 ||
                        (mCfgcopymapScheduleInit.characters != null &&
                        mCfgcopymapScheduleInit.characters.Length != 0))
                        {
                            ++iCount;
                        }
                    }
                }
            }


            // Writes the clamped value back into the stored message, so later readers see a
            // schedule number no larger than the total.
            m_process.m_curSchedule = m_process.m_curSchedule > m_process.m_allSchedule ? m_process.m_allSchedule : m_process.m_curSchedule;
            // Both numbers leave out the animated schedules, e.g. 5 schedules with 2 animated, now
            // at 3 with 1 animated reached, show "2/3".
            mProcess.text = string.Format("{0}/{1}", m_process.m_curSchedule - iCount, m_process.m_allSchedule - rvAniAndChar);
        }

        Transform target = null;
        // Uses FindChild(...).gameObject, so the null check only helps if the lookup itself
        // returns an object.
        GameObject proc = _rootTransform.FindChild("Anchor/Offset").gameObject;
        if (proc != null)
        {
            target = _rootTransform.FindChild("Anchor/Offset/Grid");


            if (target != null)
            {
                // Every existing row is first hidden by scaling it to zero; rows that are still
                // needed are scaled back up, so no row is ever destroyed.
                m_row = 0;
                for (int i = 0; i < target.childCount; i++)
                    target.GetChild(i).localScale = Vector3.zero;

                if (m_process != null && m_process.m_scheduleList != null)
                {
                    // The row prefab is loaded synchronously on first use and then cached.
                    if (m_itemPrefab == null)
                    {
                        m_itemPrefab = ResManager.Instance.SyncLoadUIAsset<GameObject>(KItemPrefab);
                    }
                    for (int i = 0; i < m_process.m_scheduleList.Count; i++)
                    {
                        GameObject go = null;
                        // Existing children are reused in order; only rows beyond the current
                        // child count are created.
                        if (i < target.childCount)
                        {
                            go = target.GetChild(i).gameObject;
                            go.transform.localScale = Vector3.one;
                        }
                        else
                        {
                            go = NGUITools.AddChild(target.gameObject, m_itemPrefab);
                            go.transform.localScale = Vector3.one;
                            go.transform.localPosition = Vector3.zero;
                            // Only new rows grow the back sprite and collider, so the background
                            // never shrinks when the list gets shorter.
                            mBackSprite.height += CellHeight;
                            mBackBoxCollider.size += new Vector3(0f, CellHeight, 0f);
                        }

                        // Rows are spaced 30 units apart and named by index.
                        go.transform.localPosition = Vector3.down * i * 30;
                        go.name = i.ToString();
                        SetupProcessItem(go.transform, m_process.m_scheduleList[i]);
                        m_row++;
                    }
                }
                // Cell sizes are read from the grid and a reposition is requested for the next
                // grid update.
                var tGrid = target.GetComponent<UIGrid>();
                if (tGrid)
                {
                    m_width = (int)tGrid.cellWidth;
                    m_cellHeight = (int)tGrid.cellHeight;
                    tGrid.repositionNow = true;
                }
            }
        }
        // Places the target bar under the rows, e.g. 3 children give y = 90 − 90 = 0; the count
        // includes hidden rows.
        targetLife.transform.localPosition = new Vector3(-310, 90 - target.childCount * 30, 0f);

        if (m_displayProcess )
        {

            // The flag prevents overlapping coroutines while one is still waiting.
            if (m_isInReposition == false)
            {
                m_isInReposition = true;
                Root.coro.StartCoroutine(UpdatePosition());
            }
        }
    }

    /// <summary>
    /// Fills one row: the left label shows progress clamped to the target, e.g. 7 of 5 shows "5/5";
    /// the right label describes the target by type.
    /// </summary>
    private void SetupProcessItem(Transform item, CopyObj proc)
    {
        if (item != null && proc != null)
        {
            var left = item.FindChild("Process").GetComponent<UILabel>();
            left.text = (proc.m_curNumber > proc.m_allNumber ? proc.m_allNumber : proc.m_curNumber) + "/" + proc.m_allNumber;

            var right = item.FindChild("Target").GetComponent<UILabel>();
            if (right != null)
            {
                // Types 1 and 2 prefix a localized verb to the monster or object name, and a
                // missing config shows "Error".
                if (proc.m_targetType == (int)EntityType.Monster)  // Monster
                {
                    var monster = Database.Cfgmonster.GetFromDict(proc.m_targetID);
                    right.text = TextManager.GetText_S(TextDef.task_kill) + (monster == null ? "Error" : monster.ShowName);
                }
                else if (proc.m_targetType == (int)EntityType.MissionObj)  // 可交互物
                {
                    var mission = Database.Cfgobject.Get(proc.m_targetID);
                    right.text = TextManager.GetText_S(TextDef.task_collection) + ((mission == null) ? "Error" : mission.name);
                }
                else if (proc.m_targetType == 3)
                {
                    // Type 3 shows a fixed localized text with no name.
                    right.text = TextManager.GetText_S(TextDef.fb_killall);
                }
                else
                    ULogFile.sharedInstance.LogError("Invalid process, target type undefined." + proc.m_targetType);
            }
        }
    }
    #endregion

    /// <summary>
    /// Number of team member slots cached in OnUIResLoaded.
    /// </summary>
    private const int MaxMemberNum = 4;
    private string levelStr = "";
    /// <summary>
    /// Pairs member player ids with their slot transforms, so OnPicDownloadHandler can find where
    /// to place a head picture.
    /// </summary>
    private List<NewFriendChatPanel.ChatInfoTrans> TeamList = new List<NewFriendChatPanel.ChatInfoTrans>();
    private Transform[] m_members;
    private GameObject memberCountFlag;
    private UILabel memberCountLabel;
    private UIProgressBar[] m_memberHpBar;
    private GameObject teamObj;
    private GameObject noTeamObj;
    private GameObject creatTeam;
    private GameObject teamHall;

    private GameObject targetLife;
    private UILabel targetName;
    private UIProgressBar targetHp;

    /// <summary>
    /// Runs on Root.coro and polls every 0.1 s until MainPanel and its activity panel exist. It
    /// then waits until the nearest UIAnchor above the activity panel is disabled, and finally
    /// clears m_isInReposition.
    /// </summary>
    private System.Collections.IEnumerator UpdatePosition()
    {
        MainPanel mp = UIManager.Instance.FindUISceneByType<MainPanel>();
        while (mp == null)
        {
            yield return new WaitForSeconds(0.1f);
            mp = UIManager.Instance.FindUISceneByType<MainPanel>();
        }

        ActivityPanel ap = mp.activityPanel;
        while (ap == null)
        {
            yield return new WaitForSeconds(0.1f);
            ap = mp.activityPanel;
        }
        UIAnchor anchor = null;
        // The search starts at the activity panel's parent and stops at the first ancestor with a
        // UIAnchor; with none found, the wait below is skipped.
        for (Transform t = ap.transform.parent; t != null; t = t.parent)
        {
            if ((anchor = t.GetComponent<UIAnchor>()) != null)
                break;
        }
        while (anchor != null && anchor.enabled)
            yield return new WaitForSeconds(0.1f);

        // The coroutine is not owned by this panel, so a panel closed during the wait exits here
        // and leaves the flag set.
        if (hasClosed)
            yield break;
        m_isInReposition = false;
    }

    /// <summary>
    /// True when every sub-goal count is zero; an empty list is also true, and a null list is
    /// false.
    /// </summary>
    public static bool IsSubScheduleIni(List<CopyObj> copyObj)
    {
        if (copyObj == null) return false;
        for (int i = 0; i < copyObj.Count; ++i)
        {
            if (copyObj[i].m_curNumber != 0) return false;
        }
        return true;
    }
    /// <summary>
    /// True when each current count has reached its target; an empty list is true and a null list
    /// is false.
    /// </summary>
    public static bool IsSubScheduleComplete(List<CopyObj> copyObj)
    {
        if (copyObj == null) return false;
        for (int i = 0; i < copyObj.Count; ++i)
        {
            if (copyObj[i].m_allNumber > copyObj[i].m_curNumber) return false;
        }
        return true;
    }


    /// <summary>
    /// Returns every MissionObject in the active scene with the given config id, or null when no
    /// scene is active.
    /// </summary>
    public static System.Collections.Generic.List<MissionObject> GetMissionObjectInActiveScene(int missionObjId)
    {
        Scene scene = WorldState.activeScene;

        if (scene != null)
        {
            System.Collections.Generic.List<MissionObject> it = scene.entities.FindAll<MissionObject>();
            if (it != null)
            {
                return it.FindAll(t => t.id == missionObjId);
            }
        }
        return null;
    }

    /// <summary>
    /// Marks all matching scene objects usable if the current schedule targets that object id, and
    /// unusable otherwise.
    /// </summary>
    public void SetExistingMissObj(int missObjId)
    {
        var objs = GetMissionObjectInActiveScene(missObjId);
        if (objs != null)
        {
            for (int i = 0; i < objs.Count; ++i)
            {
                if (IsCopyUseObject(missObjId))
                    objs[i].SetCanUse();
                else
                    objs[i].SetCanNotUse();
            }
        }
    }

    /// <summary>
    /// Searches the current schedule list for a MissionObj-type entry with the given target id; a
    /// missing process or list returns false.
    /// </summary>
    public bool IsCopyUseObject(int objId)
    {
        if (m_process != null && m_process.m_scheduleList != null)
        {
            for (int i = 0; i < m_process.m_scheduleList.Count; ++i)
            {
                if (m_process.m_scheduleList[i].m_targetType == (int)EntityType.MissionObj
                    && m_process.m_scheduleList[i].m_targetID == objId)
                    return true;
            }
        }
        return false;
    }

    #region 队伍信息

    /// <summary>
    /// Fills the four member slots from the team info, or shows the no-team view when it is null.
    /// When updateHead is set, the downloaded head pictures are applied as well.
    /// </summary>
    public void SetTeamMember(GS2U_MyTeamInfo myTeamInfo, bool updateHead)
    {
        TeamList.Clear();
        if (myTeamInfo == null)
        {
            for (int i = 0; i < m_members.Length; i++)
            {
                m_members[i].gameObject.SetActive(false);
                m_members[i].localScale = Vector3.zero;
            }
            memberCountFlag.SetActive(false);
            noTeamObj.SetActive(true);
            noTeamObj.transform.localScale = Vector3.one;
        }
        else
        {
            noTeamObj.SetActive(false);
            noTeamObj.transform.localScale = Vector3.zero;
            // The badge shows the full member count; slots beyond the four cached ones are not
            // drawn.
            int mCount = myTeamInfo.m_infos.Count;

            memberCountFlag.SetActive(true);
            memberCountLabel.text = mCount.ToString();
            for (int i = 0; i < m_members.Length; i++)
            {
                if (mCount > i)
                {
                    TeamMemberInfo info = myTeamInfo.m_infos[i];

                    m_members[i].gameObject.SetActive(true);
                    m_members[i].localScale = Vector3.one;
                    UILabel lvLabel = m_members[i].Find("lv").GetComponent<UILabel>();
                    UILabel nameLabel = m_members[i].Find("Name").GetComponent<UILabel>();
                    UISprite Leader = m_members[i].Find("Leader").GetComponent<UISprite>();

                    // The leader mark compares against NewTeamManager's own team info rather than
                    // the argument.
                    if (Singleton<NewTeamManager>.Instance.myTeamInfo != null && Singleton<NewTeamManager>.Instance.myTeamInfo.m_base.m_leaderID == info.m_playerID)
                    {
                        Leader.gameObject.SetActive(true);
                    }
                    else
                        Leader.gameObject.SetActive(false);
                    // The [RRGGBBAA]…[-] prefixes are NGUI colour markup. A zero m_code greys the
                    // whole slot including icon and leader mark; a member in another map greys
                    // only the texts and HP bar.
                    if (info.m_code == 0)
                    {
                        lvLabel.text = ("[929292FF]" + info.m_level + levelStr + "[-]");
                        m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.grey;
                        nameLabel.text = ("[929292FF]" + info.m_playerName + "[-]");
                        m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.grey;
                        m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.grey;
                        Leader.color = Color.grey;
                    }
                    else if (!Singleton<NewTeamManager>.Instance.IsInSameMap(info.m_playerID))
                    {
                        lvLabel.text = ("[929292FF]" + info.m_level + levelStr + "[-]");
                        m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.grey;
                        nameLabel.text = ("[929292FF]" + info.m_playerName + "[-]");
                        m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.white;
                        m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.white;
                        Leader.color = Color.white;
                    }
                    else
                    {
                        lvLabel.text = ("[FFFFFFFF]" + info.m_level + levelStr + "[-]");
                        m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.white;
                        nameLabel.text = ("[FFFFFFFF]" + info.m_playerName + "[-]");
                        m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.white;
                        m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.white;
                        Leader.color = Color.white;
                    }
                    // The class icon is set in every case, after the colours above are applied.
                    PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head,
                        m_members[i].FindChild("Icon").GetComponent<UISprite>());
                    // The HP percentage is scaled to the bar's 0–1 range.
                    m_memberHpBar[i].value = info.m_hpPercent / 100f;
                    // Records the slot so OnPicDownloadHandler can find it by player id.
                    NewFriendChatPanel.ChatInfoTrans iTmp = new NewFriendChatPanel.ChatInfoTrans(info.m_playerID, m_members[i]);
                    if (!TeamList.Equals(iTmp))
                    {
                        TeamList.Add(iTmp);
                    }
                    // Head pictures are applied only when the caller asks for it.
                    if (updateHead)
                    {
                        OnPicDownloadHandler(info.m_playerID);
                    }
                }
                else
                {
                    m_members[i].localScale = Vector3.zero;
                    m_members[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// For each recorded slot of the given player, shows the cached head texture if one exists and
    /// hides the class icon; otherwise it shows the icon.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (TeamList.Count > 0)
        {
            for (int i = 0; i < TeamList.Count; ++i)
            {
                if (id == TeamList[i].sendId)
                {
                    Texture2D roleHeadPic = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(TeamList[i].sendId);
                    UITexture headTex = TeamList[i].trans.FindChild("Texture").GetComponent<UITexture>();
                    GameObject headSprite = TeamList[i].trans.FindChild("Icon").gameObject;
                    // Both a texture and the Texture child are needed to switch to the picture.
                    if (roleHeadPic != null && headTex != null)
                    {
                        headSprite.SetActive(false);
                        headTex.gameObject.SetActive(true);
                        headTex.mainTexture = roleHeadPic;
                    }
                    else
                    {
                        headSprite.SetActive(true);
                        headTex.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    #endregion


    /// <summary>
    /// Clears the static messages so a later Open starts from new data. It also unbinds the network
    /// handlers and forgets the tracked target.
    /// </summary>
    protected override void OnPreDestroy()
    {
        m_process = null;
        m_Character = null;
        if (m_msgReg != null)
        {
            // Disposing the registration stops the two OnNetMessage handlers from running after
            // the panel is gone.
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        m_targetCode = 0;
    }

}
