/*
 * Drives a copy-map selection panel. It lists one entry per copy group, shows difficulty slots for
 * the chosen group, and shows detail for the chosen difficulty: level and force needs, remaining
 * daily entries, vitality cost, best grade, drops and preview. It also sends enter, buy-entry and
 * buy-vitality requests to the server. Open creates or reuses the panel and calls OnOpen, which
 * runs LoadCopys; a delayed click then goes through OnClickCopy and UpdateDiffLevel to
 * OnDifficutyChanged, which sets m_selectCopy. Heavier detail work sits in m_detailSteps, which
 * OnUpdate runs one step per frame and which restarts on every selection change. The static
 * s_lastSelCopyID keeps the last selections across panel instances; it is written on close and
 * read on open.
 */
using Common;
using Database;
using Game;
using Locale;
using Network.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using UICommon;
using UnityEngine;
internal class CopyPanel : MaximizeBasePanel
{
    /// <summary>
    /// Hint effect on the enter button. OnOpen hides it, and when a copy ID was passed in,
    /// DelayHintActive shows it again half a second later.
    /// </summary>
    GameObject m_clickHint;
    public static int getQuickTeamMInLv
    {
        get
        {
            return Goods.GoodsValue.GetInt("teamtalklv",30);
        }
    }
    public static int getMaxActionPoint
    {
        get
        {
            return Goods.GoodsValue.GetInt("player_action_point_max", 120);
        }
    }
    /// <summary>
    /// Limit on vitality purchases. AddActionPoint, CanAddActionAtNoAction and the buy-times label
    /// compare it with Copy.buyTimes.
    /// </summary>
    public static int getMaxActionBuyTimes
    {
        get
        {
            return Cfgglobalsetup.GetInt("action_buytime");
        }
    }

    public static int getBuyActionPointCost
    {
        get
        {
            return Goods.GoodsValue.GetInt("action_buy", 50);
        }
    }
    private const int KMaxStar = 7;
    /// <summary>
    /// Copy whose details are shown. OnDifficutyChanged sets it, and SetupCopy also overwrites it
    /// for each listed row; the detail steps skip their work while it is null.
    /// </summary>
    private Database.Copy.CopyData m_selectCopy;
    /// <summary>
    /// Slot count that LoadCopyDrops trims up to after the last filled drop slot.
    /// </summary>
    private const int KMinDropGrid = 10;
    /// <summary>
    /// Map ID to subtype for copies selected during this opening; OnClose copies it into
    /// s_lastSelCopyID.
    /// </summary>
    private Dictionary<int, int> m_defaultCopyID = new Dictionary<int, int>();
    /// <summary>
    /// Static, so it outlives the panel object: OnOpen seeds m_defaultCopyID from it, and when no
    /// copy ID is given it reads key 9 as the default; ClearSelectCopy empties it.
    /// </summary>
    private static Dictionary<int, int> s_lastSelCopyID = new Dictionary<int, int>();
    private int m_copyGroup = 13;
    private int m_diffGroup = 14;
    /// <summary>
    /// Number of difficulty slots, Diff1 to Diff4 under Difficultys/Grid, that UpdateDiffLevel
    /// fills.
    /// </summary>
    public const int KMaxDifficulty = 4;
    private List<string> m_difficultys = new List<string>();
    string m_currentImage;
    GameObject m_heroGroup;
    int m_hgOriLen;
    UISprite m_bar;
    /// <summary>
    /// Next entry of m_detailSteps to run; UpdateCopyDetail resets it to 0 so a new selection
    /// replays every step.
    /// </summary>
    int m_step;
    UISprite m_scoreSpr;
    // 难度等级顺序是：普通、困难、挑战（普通的ID为0,困难的ID为6，挑战的ID为9）
    private int[] param = new int[] { 0, 6, 9, -1 };
    /// <summary>
    /// Detail refresh work in a fixed order, filled once in OnUIResLoaded; OnUpdate runs one entry
    /// per frame while m_step is below its count.
    /// </summary>
    private List<Action> m_detailSteps = new List<Action>();
    GameObject m_lastSel;
    UnityEngine.Transform m_clearCopyLock;
    private int m_actionPoint;
    UILabel m_actionBuyTimes;
    UILabel m_inCopyUse;
    UnityEngine.Transform m_CopyClone;
    UISprite gradeSprite;
    UILabel m_waitTimeLabel;
    GameObject m_inShow;
    List<Material> m_dynaUsedMaterials = new List<Material>();
    GameObject buyTimesBtn;
    /// <summary>
    /// Maps a purchase number to its diamond price for the selected map's extra entries;
    /// InitBuyCopyEnterTimesData rebuilds it from buycost.
    /// </summary>
    public Dictionary<int, int> curMapBuyTimesCostMap = new Dictionary<int, int>();
    /// <summary>
    /// Extra entry purchases allowed for the selected map, taken from its buytime.
    /// </summary>
    int curMapMaxBuyTimes = 0;
    GameObject quickTeamBtn;
    GameObject clearBtn;
    Vector3 clearOldPos = new Vector3(150,-242,0);
    /// <summary>
    /// True only when the selected copy's best score earned rank_1. It gates OnClickClear and
    /// switches the clear button to full color.
    /// </summary>
    bool m_curSelectCopyPerfectPass = false;
    /// <summary>
    /// Grey tint for the clear button until a rank_1 pass; unHide restores full color.
    /// </summary>
    Color hide = new Color(0.5f, 0.5f, 0.5f);
    Color unHide = new Color(1, 1, 1);
    GameObject clearTipGo;

    /// <summary>
    /// 记录当前活动数据
    /// </summary>
    private Database.Cfgdailyinterface_index ActivityInfo;
    /// <summary>
    /// Extra daily entries from the VIP effect named by the activity record, added to every map's
    /// total in UpdateRemainCount. It stays 0 when vipShow is 0 or the VIP level is not open.
    /// </summary>
    private int m_vipCount;



    /// <summary>
    /// Runs once the panel prefab is loaded. It subscribes to the score, team-apply and team-member
    /// events (OnPreDestroy removes the same three), caches UI parts, restores saved selections,
    /// works out the VIP entry bonus and registers the detail steps.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        // Each subscription here has a matching removal in OnPreDestroy; without it the handlers
        // stay attached to the events after the panel is gone.
        Sig.Team.slot_SampleTeamApplySuccess += OnSampleTeamApplySucc;
        Sig.Copy.slot_HightestScoreChanged += OnHightestScoreChanged;
        TeamManager.Instance.m_onTeamMemberChanged += OnTeamMemberChanged;

        enterLabel = m_panelOffset.Find("Copy/Enter/text").GetComponent<UILabel>();
        m_CopyClone = m_panelOffset.Find("Copy/Copys/CopyClone");
        Init();



        m_clickHint = m_panelOffset.FindChild("Copy/Enter/ClickHintEffect").gameObject;

        // OnOpen clears and refills this map again, so what is written here lasts only until the
        // panel is opened.
        m_defaultCopyID.Clear();
        foreach (var pair in s_lastSelCopyID)
        {
            m_defaultCopyID[pair.Value] = pair.Key;
        }

        //临时活动数据
        ActivityInfo = Cfgdailyinterface_index.Get(999);

        var vipEffectId = ActivityInfo.vipShow;

        if (vipEffectId != 0)
        {
            var vipEffect = Singleton<Welfare.WelfareManager>.Instance.GetVipCardEffect(vipEffectId);
            var vipLv = Singleton<Welfare.WelfareManager>.Instance.GetVipLevelByEffectId(vipEffectId);
            int shopId;

            var isVipOpen = Singleton<Welfare.WelfareManager>.Instance.CheckVipOpen(vipLv, out shopId);

            // Param1 of the VIP card effect counts only when the VIP level tied to the effect is
            // open for the player; otherwise the bonus is 0.
            m_vipCount = isVipOpen ? vipEffect.Param1 : 0; 
        }
        // Each entry runs on its own frame in this order after every selection change: score,
        // preview, drops property, drops, conditions.
        m_detailSteps.Add(SetSelectCopyScore);
        m_detailSteps.Add(LoadCopyPreview);
        m_detailSteps.Add(LoadCopyDropsProperty);
        m_detailSteps.Add(LoadCopyDrops);
        m_detailSteps.Add(LoadCopyDiffByPopupList);
    }

    /// <summary>
    /// Undoes the three subscriptions made in OnUIResLoaded and releases every material listed in
    /// m_dynaUsedMaterials. TeamManager.Instance is checked for null before its handler is removed.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Sig.Copy.slot_HightestScoreChanged -= OnHightestScoreChanged;
        Sig.Team.slot_SampleTeamApplySuccess -= OnSampleTeamApplySucc;
        if (TeamManager.Instance != null)
        {
            TeamManager.Instance.m_onTeamMemberChanged -= OnTeamMemberChanged;
        }
        for (int i = 0; i < m_dynaUsedMaterials.Count; ++i)
        {
            TextureLoader.UnloadMaterial(m_dynaUsedMaterials[i]);
        }
        m_dynaUsedMaterials.Clear();
    }

    /// <summary>
    /// Wires the enter, quick-team, clear and add-times buttons and caches labels and objects that
    /// OnOpen and the detail methods write to.
    /// </summary>
    private void Init()
    {
        UIEventListener.Get(m_panelOffset.FindChild("Copy/Enter").gameObject).onClick = OnClickEnter;
        GameObject sampleTeamBtn = m_panelOffset.FindChild("Copy/SampleTeam").gameObject;
        var sampleText = m_panelOffset.FindChild("Copy/SampleTeam/text").GetComponent<UILabel>();
        // The button text depends on whether the player already has a team; SetupSampleTeamState
        // repeats this check on team changes.
        sampleText.text = Singleton<NewTeamManager>.Instance.myTeamInfo == null ?
            Locale.TextManager.GetText_S(TextDef.team_sample_team) :
            Locale.TextManager.GetText_S(TextDef.team_string_32);
        UIEventListener.Get(sampleTeamBtn).onClick = OnClickSampleTeam;
        GameObject clearButton = m_panelOffset.FindChild("Copy/Clear").gameObject;
        m_clearCopyLock = clearButton.transform.FindChild("Lock");
        UIEventListener.Get(clearButton).onClick = OnClickClear;
        m_actionBuyTimes = m_panelOffset.FindChild("Copy/PrevBG/ShowInfo/BuyTimes").GetComponent<UILabel>();
        m_waitTimeLabel = m_panelOffset.FindChild("Copy/PrevBG/ShowInfo/WaitTime/Value").GetComponent<UILabel>();
        buyTimesBtn = m_panelOffset.FindChild("Copy/PrevBG/ShowInfo/AddTimesButton").gameObject;
        UIEventListener.Get(buyTimesBtn).onClick += BuyCopyEnterTimes;
        gradeSprite = m_panelOffset.FindChild("Copy/PrevBG/gradeSprite").GetComponent<UISprite>();
        quickTeamBtn = m_panelOffset.FindChild("Copy/SampleTeam").gameObject;
        clearBtn = m_panelOffset.FindChild("Copy/Clear").gameObject;
        clearTipGo = m_panelOffset.FindChild("Copy/text").gameObject;
    }

    /// <summary>
    /// Fills the difficulty slots for one copy group and selects the slot whose subtype equals
    /// Diff. Slot i shows the i-th copy in sorted order, and subtype 9 copies with difficulty 1 to
    /// 4 get the matching difficulty text. Each shown slot gets its CopyData as click parameter, a
    /// red dot from newOpenCopys and a lock when the player's level is outside the copy's entry
    /// range. Slots past the list end are hidden and untoggled. The method ends by toggling the
    /// chosen slot and running OnDifficutyChanged on it.
    /// </summary>
    void UpdateDiffLevel(int GroupId, int Diff = 0)
    {

        int level = WorldState.activeScene.GetLocalPlayer().GetProp_Level();
        List<Copy.CopyData> diffs = Copy.GetCopyDiffs(GroupId);
        // A lower subtype sorts after a higher one, and within one subtype a lower difficulty
        // sorts after. Example: subtype 9 copies with difficulty 1, 2, 3, 4 land as 4, 3, 2, 1 in
        // Diff1 to Diff4.
        diffs.Sort((a, b) =>
        {
            if (a.m_map.subtype < b.m_map.subtype)
                return 1;
            if (a.m_map.subtype == b.m_map.subtype)
            {
                if (a.m_map.difficulty < b.m_map.difficulty)
                    return 1;
                else
                    return -1;
            }
            else
                return -1;
        });
        UnityEngine.Transform sel = null;
        string diffcontant = "";
        for (int i = 0; i < KMaxDifficulty; ++i)
        {
            UnityEngine.Transform diffTf = m_panelOffset.FindChild("Difficultys/Grid/Diff" + (i + 1));
            if (diffTf != null)
            {
                if (i < diffs.Count)
                {
                    // Subtypes 0 and 6 are passed over here, and the slot keeps whatever label,
                    // listener and scale it already had.
                    if (diffs[i].m_map.subtype == 0 || diffs[i].m_map.subtype == 6)
                    {
                        continue;
                    }
                    if (diffs[i].m_map.subtype == 9 && diffs[i].m_map.difficulty == 1) //普通难度
                    {
                        //设置背景
                        diffTf.FindChild("BG").GetComponent<UISprite>().spriteName = "Diff_0_0";
                        diffTf.FindChild("Sel").GetComponent<UISprite>().spriteName = "Diff_0_1";
                        diffcontant = Locale.TextManager.GetText_S(TextDef.difficult1);
                        diffTf.FindChild("BG/Text").GetComponent<UILabel>().text = diffcontant;
                        diffTf.FindChild("Sel/Text").GetComponent<UILabel>().text = diffcontant;
                    }
                    else if (diffs[i].m_map.subtype == 9 && diffs[i].m_map.difficulty == 2) //困难难度
                    {
                        //设置背景
                        diffTf.FindChild("BG").GetComponent<UISprite>().spriteName = "Diff_0_0";
                        diffTf.FindChild("Sel").GetComponent<UISprite>().spriteName = "Diff_0_1";
                        diffcontant = Locale.TextManager.GetText_S(TextDef.difficult2);
                        diffTf.FindChild("BG/Text").GetComponent<UILabel>().text = diffcontant;
                        diffTf.FindChild("Sel/Text").GetComponent<UILabel>().text = diffcontant;
                    }
                    else if (diffs[i].m_map.subtype == 9 && diffs[i].m_map.difficulty == 3) //挑战难度
                    {
                        //设置背景
                        diffTf.FindChild("BG").GetComponent<UISprite>().spriteName = "Diff_0_0";
                        diffTf.FindChild("Sel").GetComponent<UISprite>().spriteName = "Diff_0_1";
                        diffcontant = Locale.TextManager.GetText_S(TextDef.difficult3);
                        diffTf.FindChild("BG/Text").GetComponent<UILabel>().text = diffcontant;
                        diffTf.FindChild("Sel/Text").GetComponent<UILabel>().text = diffcontant;
                    }
                    else if (diffs[i].m_map.subtype == 9 && diffs[i].m_map.difficulty == 4)//天阙难度
                    {
                        //设置背景
                        diffTf.FindChild("BG").GetComponent<UISprite>().spriteName = "Diff_0_0";
                        diffTf.FindChild("Sel").GetComponent<UISprite>().spriteName = "Diff_0_1";
                        diffcontant = Locale.TextManager.GetText_S(TextDef.difficult4);
                        diffTf.FindChild("BG/Text").GetComponent<UILabel>().text = diffcontant;
                        diffTf.FindChild("Sel/Text").GetComponent<UILabel>().text = diffcontant;
                    }
                    UIEventListener lsn = UIEventListener.Get(diffTf.gameObject);
                    lsn.parameter = diffs[i];
                    lsn.onClick = OnDifficutyChanged;

                    // The red dot is looked up through param by slot index, not by this copy's own
                    // subtype.
                    diffTf.Find("redPoint").localScale = Singleton<CopyManager>.Instance.newOpenCopys.ContainsKey(param[i]) ? Vector3.one : Vector3.zero;
                    if (level < diffs[i].m_map.playerEnter_MinLevel || level > diffs[i].m_map.playerEnter_MaxLevel)
                    {
                        diffTf.Find("Lock").localScale = Vector3.one;
                    }
                    else
                    {
                        diffTf.Find("Lock").localScale = Vector3.zero;
                    }
                    diffTf.localScale = Vector3.one;
                    // Later matches overwrite earlier ones. With the order above and all four
                    // copies of subtype 9, Diff 9 selects Diff4, the difficulty 1 copy.
                    if (diffs[i].m_map.subtype == Diff)
                    {
                        sel = diffTf;
                    }
                }
                else
                {
                    diffTf.GetComponent<UIToggle>().value = false;
                    diffTf.localScale = Vector3.zero;
                }
            }
        }

        // Precondition: at least one shown slot's subtype equals Diff, because sel is used without
        // a null check. OnDifficutyChanged then sets m_selectCopy and restarts the detail steps.
        sel.GetComponent<UIToggle>().SetValue(true);
        OnDifficutyChanged(sel.gameObject);

    }

    /// <summary>
    /// Handles the add-times button. It refuses once today's purchases for the map reach
    /// curMapMaxBuyTimes. Otherwise it prices the next purchase through GetBuyTimesCostByTimes and
    /// shows either a confirm dialog that sends the buy request or a recharge prompt.
    /// </summary>
    private void BuyCopyEnterTimes(GameObject go)
    {
        // Purchases already made today for this map, read from the daily counter under
        // EnterCopyMap_Friend.
        int curUse = Daily.DailyManager.Instance.GetBuyMapEnterTimesCount(m_selectCopy.m_map.id, (int)Daily.TDailyCounter.EnterCopyMap_Friend);

        if (curUse >= curMapMaxBuyTimes)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax));
            return;
        }

        var p = WorldState.activeScene.GetLocalPlayer();
        // Price of the next purchase, hence curUse + 1: with two already bought, the tier for
        // purchase 3 applies.
        int needDiamond = GetBuyTimesCostByTimes(curUse + 1); //标识砖石是否足够。
        int diamond = p.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
        int bindDiamond = p.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);

        ButtonInformation btnInfo1 = new ButtonInformation();
        ButtonInformation btnInfo2 = new ButtonInformation();
        btnInfo2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        string message = "";

        // Either balance alone must cover the price; bound and normal diamonds are not added
        // together. Example: price 50 with 30 bound and 40 normal leads to the recharge prompt.
        if (needDiamond <= bindDiamond || needDiamond <= diamond)
        {
            // Purchases left, counting this one; the confirmation text shows it next to the price.
            int buytimes = curMapMaxBuyTimes - curUse;
            btnInfo1.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            btnInfo1.buttonDelegate = delegate(GameObject o)
            {
                U2GS_buy_action_count req = new U2GS_buy_action_count();
                // The map ID is narrowed to ushort to fit the message field.
                req.m_copyMapID = (ushort)m_selectCopy.m_map.id;
                Network.Networker.Instance.SendMessage(req);
            };
            message = String.Format(Locale.TextManager.GetText_S(TextDef.UI_copy_times_buy), needDiamond, buytimes);
        }
        else
        {
            btnInfo1.buttonName = TextManager.GetText_S(TextDef.recharge);
            btnInfo1.buttonDelegate = delegate(GameObject o)
            {
                RechargeData.RequstBuy("", TRechargeType.cash, true);
            };
            message = Locale.TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
            message = string.Format(message, needDiamond);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message, btnInfo1, btnInfo2);
    }

    private bool isInSampleTeam()
    {
        return TeamManager.Instance.isInTeam();
    }

    /// <summary>
    /// Returns the position of a subtype in param, which is also the difficulty slot index; a
    /// subtype not listed gives 0. Example: 9 gives 2, so OnClickCopy addresses Diff3; 5 gives 0,
    /// Diff1.
    /// </summary>
    private int GetIndex(int diff)
    {
        for (int i = 0; i < param.Length; ++i)
        {
            if (param[i] == diff)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the copy list. It takes one copy per group from Copy.CopyLevelDic, orders them by
    /// copyrand and shows each one whose subtype is neither 0 nor 6, reusing or cloning grid rows.
    /// It then picks a row to select and clicks it after a short delay.
    /// </summary>
    private void LoadCopys(int id)
    {
        Dictionary<int, List<Copy.CopyData>> copyList = Copy.CopyLevelDic;
        // A missing table is replaced by an empty one; all rows then stay hidden and nothing is
        // selected.
        if (copyList == null)
        {
            copyList = new Dictionary<int, List<Copy.CopyData>>();
        }

        List<Copy.CopyData> copys = new List<Copy.CopyData>();
        foreach (var pair in copyList)
        {
            if (pair.Value.Count > 0)
            {
                // Sorts the group by subtype in descending order, so the last element, which is
                // taken below, has the group's lowest subtype.
                pair.Value.Sort((a, b) =>
                  {
                      if (a.m_map.subtype >= b.m_map.subtype)
                      {
                          if (a.m_map.subtype == b.m_map.subtype)
                          {

                              return 0;
                          }
                          return -1;
                      }
                      return 1;
                  });
            }
            // Each group list must be non-empty, since its last element is read without a count
            // check.
            copys.Add(pair.Value[pair.Value.Count - 1]);
        }



        // Ascending copyrand sets the order in which rows appear.
        copys.Sort((a, b) =>
        {
            if (a.m_map.copyrand <= b.m_map.copyrand)
            {
                if (a.m_map.copyrand == b.m_map.copyrand)
                {
                    return 0;
                }
                return -1;
            }
            return 1;
        });
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            PelnoTra.Player player = scene.GetLocalPlayer();
            if (player != null && (player.props != null))
            {
                int playerLevel = player.props.GetBaseProp<int>(RolebaseAttribute.Level);

                UIScrollView copyScroll = m_panelOffset.FindChild("Copy/Copys/List").GetComponent<UIScrollView>();
                UIGrid grid = m_panelOffset.FindChild("Copy/Copys/List/Grid").GetComponent<UIGrid>();
                GameObject curSelObj = null;
                int curSelID = 0;
                if (null != grid)
                {
                    // All existing rows are hidden first; only rows reused or created below become
                    // active again.
                    for (int i = 0; i < grid.transform.childCount; ++i)
                    {
                        grid.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    int index = 0;
                    for (int i = 0; i < copys.Count; ++i)
                    {
                        var data = copys[i];
                        if (data.m_map.subtype != 0 && data.m_map.subtype != 6)
                        {
                            GameObject obj = null;

                            // Rows are matched by position i in the sorted list, so a skipped
                            // subtype still uses up a position.
                            if (i < grid.transform.childCount)
                            {
                                obj = grid.transform.GetChild(i).gameObject;
                            }
                            else
                            {
                                obj = NGUITools.AddChild(grid.gameObject, m_CopyClone.gameObject);
                            }
                            obj.SetActive(true);
                            // SetupCopy also assigns m_selectCopy, so after this loop it holds the
                            // last shown copy until the delayed click sets the real selection.
                            SetupCopy(obj, data, playerLevel);
                            // curSelID stays 0 here, so the first shown row is picked; a later row
                            // for which IsMapInGroup returns true replaces it.
                            if ((curSelID == 0 && index == 0) || Copy.IsMapInGroup(curSelID, data.m_map.subtype))
                            {
                                curSelObj = obj == null ? null : obj;
                            }
                            index++;
                        }
                    }
                    // Asks the NGUI grid to lay out its children on its next update.
                    grid.repositionNow = true;
                }

                if (copyScroll)
                {
                    copyScroll.ResetPosition();
                }
                // Initgrade delays the click by 0.2 seconds. With a null row, OnClickCopy only
                // marks the red point change.
                StartCoroutine(Initgrade(curSelObj));
                // curSelObj is null when no copy other than subtype 0 or 6 exists, and no toggle
                // is set then.
                if (curSelObj != null)
                    curSelObj.GetComponent<UIToggle>().SetValue(true);
            }
        }
    }
    /// <summary>
    /// Waits 0.2 seconds, then treats go as clicked, which fills the difficulty slots for its
    /// group.
    /// </summary>
    private IEnumerator Initgrade(GameObject go)
    {
        yield return new WaitForSeconds(0.2f);
        OnClickCopy(go);
    }

    /// <summary>
    /// First detail step. It asks the server for the selected copy's best score at most once per 60
    /// seconds per copy, keeping the time in the copy's m_lastReqTime; inside that window it reuses
    /// the cached m_highestScore through OnHightestScoreChanged. Example: a request at 100 s means
    /// a reselect at 130 s uses the cache and one at 161 s sends again. A time of 0 counts as never
    /// requested.
    /// </summary>
    private void SetSelectCopyScore()
    {
        if (m_selectCopy != null)
        {
            if (m_selectCopy.m_lastReqTime == 0 || (Time.time - m_selectCopy.m_lastReqTime) > 60f)
            {
                m_selectCopy.m_lastReqTime = Time.time;
                // 重新请求一下星级数据
                U2GS_RequestTargetCopyMapScore req = new U2GS_RequestTargetCopyMapScore();
                req.m_targetCopyMapID = (uint)m_selectCopy.m_map.id;
                Network.Networker.Instance.SendMessage(req);
            }
            else
            {
                OnHightestScoreChanged(m_selectCopy.m_map.id, m_selectCopy.m_highestScore);
            }

        }
    }

    /// <summary>
    /// Refreshes the quick part of the detail for m_selectCopy. It records the choice in
    /// m_defaultCopyID, colors the minimum-level and force labels, and updates entry counts and the
    /// enter button text. It then sets m_step to 0 so OnUpdate replays every detail step for the
    /// new copy.
    /// </summary>
    private void UpdateCopyDetail()
    {


        if (m_selectCopy != null)
        {
            m_defaultCopyID[m_selectCopy.m_map.id] = m_selectCopy.m_map.subtype;
            {
                PelnoTra.Player player = WorldState.activeScene.GetLocalPlayer();
                int playerLevel = player.props.GetBaseProp<int>(RolebaseAttribute.Level);
                // Locked when the level is outside the inclusive range from playerEnter_MinLevel
                // to playerEnter_MaxLevel. Example: a range of 30 to 60 locks at levels 29 and 61
                // but not at 30 or 60.
                bool lockCopy = m_selectCopy.m_map.playerEnter_MinLevel > playerLevel || m_selectCopy.m_map.playerEnter_MaxLevel < playerLevel;
                UnityEngine.Transform levelT = m_panelOffset.FindChild("Copy/PrevBG/ShowInfo/Level");
                UILabel topLevelLabel = levelT == null ? null : levelT.GetComponent<UILabel>();
                if (topLevelLabel != null)
                {
                    if (lockCopy)
                    {
                        topLevelLabel.color = Color.red;
                    }
                    else
                    {
                        topLevelLabel.color = Color.green;
                    }
                    topLevelLabel.text = m_selectCopy.m_map.playerEnter_MinLevel.ToString();
                }
                //副本提示战斗力
                m_waitTimeLabel.text = m_selectCopy.m_map.attack.ToString();
                UInt64 mtp = player == null ? 0 : player.GetForce(true);
                // Player force is cast from UInt64 to int before the comparison; the label turns
                // green when it meets or exceeds the required attack.
                m_waitTimeLabel.color = (int)(mtp) >= m_selectCopy.m_map.attack ? Color.green : Color.red;


                UpdateRemainCount();
                // Team copies (teamtype above 0) show the team-up text, matching OnClickEnter,
                // which routes them to team matching.
                enterLabel.text = m_selectCopy.m_map.teamtype > 0 ? Locale.TextManager.GetText_S(Locale.TextDef.team_up) : Locale.TextManager.GetText_S(Locale.TextDef.team_string_44);
                m_step = 0;
            }
        }
    }

    /// <summary>
    /// Writes remaining entries as remaining/total plus the vitality cost, then refreshes the
    /// quick-team text; m_selectCopy must be set. Total is the map's daily count plus bought
    /// entries plus the VIP bonus, and remaining subtracts normal and VIP entries used. Example: 3
    /// + 1 + 2 = 6 total, with 2 normal and 1 VIP entry used, gives 3/6.
    /// </summary>
    public void UpdateRemainCount()
    {
        {
            UnityEngine.Transform remainT = m_panelOffset.FindChild("Copy/PrevBG/ShowInfo/Count");
            UILabel countLabel = remainT == null ? null : remainT.GetComponent<UILabel>();
            if (countLabel != null)
            {
                int used = Daily.DailyManager.Instance.GetMapEnterCount(m_selectCopy.m_map.id, 1);
                int vipAdd = Daily.DailyManager.Instance.GetDailyCounter(Daily.TDailyCounter.EnterCopyMap_Vip, m_selectCopy.m_map.id);
                // A daily count of 9999 shows the common_wipe_infiniti text and hides the
                // add-times button.
                if (m_selectCopy.m_map.daily_entercount == 9999)
                {
                    countLabel.text = "[FFFF00]" + TextManager.GetText_S(TextDef.common_wipe_infiniti) + "[-]";
                    buyTimesBtn.SetActive(false);
                }
                else
                {
                    buyTimesBtn.SetActive(true);
                    // Reloads the purchase limit and price tiers for this map, so
                    // BuyCopyEnterTimes prices against the current selection.
                    InitBuyCopyEnterTimesData();
                    int buyTimes = Daily.DailyManager.Instance.GetBuyMapEnterTimesCount(m_selectCopy.m_map.id, (int)Daily.TDailyCounter.EnterCopyMap_Friend);
                    //副本vip之外的次数是活动的时候
                    int total = m_selectCopy.m_map.daily_entercount + buyTimes + m_vipCount;

                    countLabel.text = "[FFFF00]" + (total - used - vipAdd) + "[-]/" + total;
                }
                remainT = m_panelOffset.FindChild("Copy/PrevBG/ShowInfo/Count_1");
                // Also caches the cost label that UpdateActionPoint rewrites later.
                m_inCopyUse = remainT == null ? null : remainT.GetComponent<UILabel>();
                if (countLabel != null)
                {
                    int cost = m_selectCopy.m_map.useVitality;
                    m_inCopyUse.text = "[FFFF00]" + cost + "[-]";
                }
                SetupSampleTeamState();
            }
        }
    }

    /// <summary>
    /// Copies the selected map's buytime and buycost into the panel fields. Each buycost row is
    /// [purchase number, price]; rows shorter than two are skipped, and a repeated purchase number
    /// makes Dictionary.Add throw. Example: [[1,10],[3,20]] gives {1:10, 3:20}.
    /// </summary>
    private void InitBuyCopyEnterTimesData()
    {
        curMapMaxBuyTimes = m_selectCopy.m_map.buytime;
        curMapBuyTimesCostMap.Clear();
        int[][] buycost = m_selectCopy.m_map.buycost;
        for (int i = 0; i < buycost.Length; i++)
        {
            if (buycost[i].Length >= 2)
            {
                curMapBuyTimesCostMap.Add(buycost[i][0], buycost[i][1]);
            }
        }
    }

    /// <summary>
    /// Returns the price tier for a purchase number: the last key met during enumeration that is
    /// not above times, and that key's price. With {1:10, 3:20} added in that order, times 2 gives
    /// 10 and times 4 gives 20. Times 0 finds no key and returns 0 unless a key 0 exists.
    /// </summary>
    public int GetBuyTimesCostByTimes(int times)
    {
        int last = 0;
        foreach (KeyValuePair<int, int> item in curMapBuyTimesCostMap)
        {
            if (item.Key <= times)
            {
                last = item.Key;
            }
        }
        if (curMapBuyTimesCostMap.ContainsKey(last))
        {
            return curMapBuyTimesCostMap[last];
        }
        return 0;
    }

    /// <summary>
    /// Runs at most one detail step per frame, spreading the loading over frames; it idles once all
    /// steps have run until UpdateCopyDetail resets m_step.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_step < m_detailSteps.Count)
            m_detailSteps[m_step++]();
    }

    /// <summary>
    /// Detail step: hides the grid under Copy/CopyDrops/List while a copy is selected.
    /// </summary>
    private void LoadCopyDropsProperty()
    {
        if (m_selectCopy != null)
        {
            UIGrid grid = m_panelOffset.FindChild("Copy/CopyDrops/List/Grid").GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.gameObject.SetActive(false);
            }
        }
    }

    void OnTeamMemberChanged(TeamManager.TeamInfo data, ulong whoChanged)
    {
        SetupSampleTeamState();
    }

    /// <summary>
    /// Refreshes the button text and then closes the panel after a quick-team application succeeds.
    /// </summary>
    void OnSampleTeamApplySucc()
    {
        SetupSampleTeamState();
        Close();
    }

    /// <summary>
    /// Sets the quick-team button text from whether NewTeamManager holds a team; it runs on team
    /// changes and from UpdateRemainCount.
    /// </summary>
    public void SetupSampleTeamState()
    {
       
        UILabel sampleTeamLabel = m_panelOffset.FindChild("Copy/SampleTeam/text").GetComponent<UILabel>();
        if (sampleTeamLabel != null)
        {
            sampleTeamLabel.text = Singleton<NewTeamManager>.Instance.myTeamInfo == null ?
                Locale.TextManager.GetText_S(TextDef.team_sample_team) :
                Locale.TextManager.GetText_S(TextDef.team_string_32);
        }
    }

    /// <summary>
    /// Detail step. It fills the drop grid with one slot per known item ID in drop_show, reusing
    /// GoodGrid children by position and creating new ones as needed. Unknown item IDs are skipped
    /// without using a slot. The j passed to Set and Create is the item's position within its
    /// drop_show row, and the count label is hidden.
    /// </summary>
    private void LoadCopyDrops()
    {


        if (m_selectCopy != null)
        {
            int index = 0;
            UIGrid grid = m_panelOffset.FindChild("Copy/CopyDrops/ListItem/Grid").GetComponent<UIGrid>();
            if (grid != null)
            {
                int[][] props = m_selectCopy.m_map.drop_show;
                for (int i = 0; i < props.Length; ++i)
                {
                    for (int j = 0; j < props[i].Length; ++j)
                    {
                        Cfgitem cfg = Cfgitem.GetFromDict(props[i][j]);
                        if (cfg != null)
                        {
                            GoodGrid good = null;
                            if (grid.transform.childCount > index)
                            {
                                good = grid.transform.GetChild(index).GetComponent<GoodGrid>();
                                good.Set(cfg, j);
                            }
                            else
                            {
                                good = GoodGrid.Create(cfg, j);
                                good.gameObject.name = "Grid_" + index;
                                Transform tf = good.transform;
                                tf.parent = grid.transform;
                                tf.localPosition = Vector3.zero;
                                tf.localRotation = Quaternion.identity;
                                tf.localScale = Vector3.one;
                                good.gameObject.layer = grid.gameObject.layer;
                                // Only newly created slots get the click handler; reused slots
                                // keep the one set when they were created.
                                good.OnClick = OnClickDrop;
                            }
                            if(good != null)
                            {
                                good.SetBind(false);
                                UnityEngine.Transform numbg = (UnityEngine.Transform)good.transform.Find("Num");
                                if (numbg.gameObject)
                                {
                                    //不显示数量
                                    numbg.gameObject.SetActive(false);
                                }
                            }
                            index++;
                        }
                    }
                }
                // Removes children from the last filled slot up to KMinDropGrid. Destroy takes
                // effect at the end of the frame, so childCount does not shrink inside the loop.
                // Example: 4 items and 12 children destroys children 4 to 9, and the next loop
                // blanks children 10 and 11.
                for (int i = index; i < KMinDropGrid; ++i)
                {
                    if (grid.transform.childCount > index)
                    {
                        GameObject.Destroy(grid.transform.GetChild(index).gameObject);
                    }
                    index++;
                }
                for (int i = index; i < grid.transform.childCount; ++i)
                {
                    grid.transform.GetChild(i).GetComponent<GoodGrid>().SetEmpty();
                }
                grid.repositionNow = true;
                // After layout, OnRepositionDropList resets the drops scroll view.
                grid.onReposition = OnRepositionDropList;
            }
        }
    }

    /// <summary>
    /// 加载预览图
    /// </summary>
    private void LoadCopyPreview()
    {
        // Builds the texture path from the map name without its first three characters, so a name
        // shorter than three throws, and loads the texture asynchronously.
        if (m_selectCopy != null)
        {
            Transform trans = m_panelOffset.FindChild("Copy/CopyPreview");
            if (trans != null)
            {
                string textureName = m_selectCopy.m_map.name.Substring(3);
                TextureLoader.AsyncLoadTexture("Textures/Image_instance/Image_instance_" + textureName, delegate(UnityEngine.Object texture)
                {
                    // The load finishes later, so the callback returns when no open CopyPanel is
                    // found or any of the captured fields is null.
                    if (UIManager.Instance.FindUISceneByType<CopyPanel>(false)==null || m_selectCopy==null  || trans==null  || m_dynaUsedMaterials==null)
                    {
                        return;
                    }
                    UITexture uitexture = trans.GetComponent<UITexture>();
                    Texture2D texture2D = texture as Texture2D;
                    if (uitexture != null)
                    {
                        uitexture.mainTexture = texture2D;
                    }
                    else
                    {
                        // With no UITexture to take the texture, it is unloaded at once.
                        TextureLoader.UnloadTexture(ref texture2D);
                    }
                }, 0);
            }
        }
    }

    /// <summary>
    /// Detail step: runs each unlock condition of the selected copy through GetConditionDesc.
    /// </summary>
    private void LoadCopyDiffByPopupList()
    {
        if (m_selectCopy != null)
        {
            if (m_selectCopy.m_conds != null)
            {
                for (int i = 0; i < m_selectCopy.m_conds.Count; ++i)
                {
                    string name = "";
                    string help = "";
                    string param = "";
                    bool unlock = false;
                    GetConditionDesc(m_selectCopy.m_conds[i], out name, out help, out param, out unlock);
                }
            }
        }
    }

    /// <summary>
    /// Sets up one list row for a copy and returns it, or returns null when either argument is
    /// null. The row gets a lock from the entry-level range, the description on both its normal and
    /// selected labels, a click handler whose parameter is the copy's Instance_group, and the
    /// CopyData in UICustomDataHolder; OnClickCopy reads both back. It also overwrites
    /// m_selectCopy.
    /// </summary>
    GameObject SetupCopy(GameObject go, Copy.CopyData data, int lv)
    {

        if (go != null && data != null)
        {
            bool lockCopy = data.m_map.playerEnter_MinLevel > lv || data.m_map.playerEnter_MaxLevel < lv;
            go.transform.FindChild("Lock").gameObject.SetActive(lockCopy);
            UILabel label = go.transform.FindChild("BG/Text").GetComponent<UILabel>();
            if (label != null)
            {
                label.text = data.m_map.desc;
            }
            label = go.transform.FindChild("Sel/Text").GetComponent<UILabel>();
            if (label != null)
            {
                label.text = data.m_map.desc;
            }
            m_selectCopy = data;

            UIEventListener lsn = UIEventListener.Get(go);
            lsn.onClick = OnClickCopy;
            lsn.parameter = data.m_map.Instance_group;
            UICustomDataHolder.Get(go).data = data;
            return go;

        }
        return null;
    }

    /// <summary>
    /// Describes one unlock condition. name is the difficulty text for m_difficulty 0 to 3 and
    /// stays empty outside that range. Level conditions compare the player's level with m_param, so
    /// a param of 40 unlocks at level 40. Item conditions look up the item given by m_param and its
    /// count in the bag. Other condition types leave every output at its empty default.
    /// </summary>
    private void GetConditionDesc(Copy.Condition cond, out string name, out string condDesc, out string param, out bool isUnlock)
    {
        name = "";
        condDesc = "";
        param = "";
        isUnlock = false;
        if (cond != null)
        {
            int level = WorldState.activeScene.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Level);
            int[] diffTxts = { 
                              (int)TextDef.difficult1,
                              (int)TextDef.difficult2,
                              (int)TextDef.difficult3,
                              (int)TextDef.difficult4
            };
            if (diffTxts.Length > cond.m_difficulty && cond.m_difficulty >= 0)
            {
                name = Locale.TextManager.Instance.GetText(diffTxts[cond.m_difficulty]);
            }
            switch ((Copy.TCondition)cond.m_cond)
            {
                case Copy.TCondition.Level:
                    {
                        condDesc = Locale.TextManager.Instance.GetText(TextDef.attribute_playerLevel_show);
                        param = cond.m_param.ToString();
                        isUnlock = (level >= cond.m_param);
                    }
                    break;
                case Copy.TCondition.Item:
                    {
                        condDesc = Locale.TextManager.Instance.GetText(TextDef.G_12);
                        Cfgitem item = Cfgitem.GetFromDict(cond.m_param);
                        int count = Goods.BackpackInfoManager.Instance.GetItemCountInBag(cond.m_param);
                        param = item == null ? null : item.name;
                        isUnlock = (count >= cond.m_param);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the drop list's scroll view after the grid repositions.
    /// </summary>
    void OnRepositionDropList()
    {
        UIScrollView sv = m_panelOffset.FindChild("Copy/CopyDrops/List").GetComponent<UIScrollView>();
        if (sv)
        {
            sv.ResetPosition();
        }
    }

    /// <summary>
    /// Sets the sweep lock's scale and shows the clear button and its tip only for subtype 0
    /// copies.
    /// </summary>
    private void ResetButtonState()
    {
        if (m_selectCopy != null && m_selectCopy.m_map != null)
        {
            // Scale zero needs all three: not a challenge copy, level at least the sweep opening
            // level, and level minus getSweepLv at least the copy's minimum level. Example: level
            // 50 with an offset of 10 and a minimum of 40 gives 40 >= 40, so zero.
            m_clearCopyLock.localScale = m_selectCopy.m_map.subtype != (int)Copy.TCopyGroup.ChallengingCopy &&
                ItemCheck.GetLevel >= CopyClearPanel.getSweepOpenMinLv &&
                ItemCheck.GetLevel - CopyClearPanel.getSweepLv >= m_selectCopy.m_map.playerEnter_MinLevel
                ? Vector3.zero : Vector3.one;
            m_clearCopyLock.gameObject.SetActive(false);
            if (m_selectCopy.m_map.subtype == 0)
            {
                clearBtn.SetActive(true);
                clearTipGo.SetActive(true);
            }
            else
            {
                clearBtn.SetActive(false);
                clearTipGo.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Offers to buy vitality. It is blocked once Copy.buyTimes reaches getMaxActionBuyTimes.
    /// Otherwise it prices purchase Copy.buyTimes + 1 through CopyManager and shows either a
    /// confirm dialog that sends U2GS_buy_action_point or a recharge prompt when neither diamond
    /// balance alone covers the price. The optional go lets it act as a click handler, and
    /// EnterCopy calls it directly.
    /// </summary>
    public void AddActionPoint(GameObject go = null)
    {
        var s = WorldState.activeScene;
        var p = s.GetLocalPlayer();

        int needDiamond = Singleton<CopyManager>.Instance.GetBuyVitCostByTimes(Copy.buyTimes + 1); //标识砖石是否足够。
        int diamond = p.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
        int bindDiamond = p.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);

        if (getMaxActionBuyTimes <= Copy.buyTimes)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax));
            return;
        }
        ButtonInformation btnInfo1 = new ButtonInformation();
        ButtonInformation btnInfo2 = new ButtonInformation();
        btnInfo2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        string message = "";
        if (needDiamond <= bindDiamond || needDiamond <= diamond)
        {
            btnInfo1.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            btnInfo1.buttonDelegate = delegate(GameObject o)
            {
                U2GS_buy_action_point req = new U2GS_buy_action_point();
                Network.Networker.Instance.SendMessage(req);
            };
            // The confirmation text takes the price and the vitality gained from
            // CopyManager.VitDelta.
            message = string.Format(
                Locale.TextManager.GetText_S(TextDef.UI_copy_vitality_buy_inquiry),
                needDiamond, CopyManager.Instance.VitDelta());
            message = String.Format(
                message,
                needDiamond);
        }
        else
        {
            btnInfo1.buttonName = TextManager.GetText_S(TextDef.recharge);
            btnInfo1.buttonDelegate = delegate(GameObject o)
            {
                RechargeData.RequstBuy("", TRechargeType.cash, true);
            };
            message = Locale.TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
            message = string.Format(message, needDiamond);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message, btnInfo1, btnInfo2);
    }

    /// <summary>
    /// Waits half a second, then finds the open panel again and shows its click hint; if the panel
    /// closed in the meantime, nothing is shown.
    /// </summary>
    private IEnumerator DelayHintActive()
    {
        yield return new WaitForSeconds(0.5f);
        CopyPanel p = UIManager.Instance.FindUISceneByType<CopyPanel>(false);
        if (p != null)
        {
            m_clickHint = p.m_panelOffset.FindChild("Copy/Enter/ClickHintEffect").gameObject;
            m_clickHint.SetActive(true);
        }
    }

    /// <summary>
    /// Prepares each opening. It sets the click hint, restores saved selections and resolves the
    /// default copy. It then requests destroy time and vitality info from the server, reloads the
    /// copy list and shows the remaining vitality purchases.
    /// </summary>
    private void OnOpen(int defaultCopyID)
    {
        // A nonzero ID shows the hint after a delay; the coroutine runs on Common.Root.coro rather
        // than on this component.
        if (defaultCopyID != 0)
        {
            m_clickHint.SetActive(false);
            Common.Root.coro.StartCoroutine(DelayHintActive());
        }
        else
        {
            m_clickHint.SetActive(false);
        }

        m_defaultCopyID.Clear();
        foreach (var pair in s_lastSelCopyID)
        {
            m_defaultCopyID[pair.Key] = pair.Value;
        }
        // With no ID given, key 9 of the saved map supplies it; when that key is missing,
        // TryGetValue leaves defaultCopyID at 0.
        if (defaultCopyID == 0)
        {
            s_lastSelCopyID.TryGetValue(9, out defaultCopyID);
        }

        Database.Copy.CopyData copy = Database.Copy.GetCopy(defaultCopyID);

        // Uses the copy's subtype when the copy exists; otherwise the raw ID itself serves as the
        // group.
        int grp = copy == null ? defaultCopyID : copy.m_map.subtype;
        m_defaultCopyID[defaultCopyID] = grp;

        U2GS_get_copy_map_destory_time req = new U2GS_get_copy_map_destory_time();
        Network.Networker.Instance.SendMessage(req);
        LoadCopys(defaultCopyID);
        U2GS_get_action_point_info req1 = new U2GS_get_action_point_info();
        Network.Networker.Instance.SendMessage(req1);
        // Remaining vitality purchases: a limit of 5 with 2 bought shows 3 followed by the times
        // text. UpdateBuyTimes writes the same label the same way.
        m_actionBuyTimes.text = (getMaxActionBuyTimes - Copy.buyTimes) + Locale.TextManager.GetText_S(TextDef.timescount);


    }

    /// <summary>
    /// Rewrites the vitality cost label cached by UpdateRemainCount; m_selectCopy must be set.
    /// </summary>
    public void UpdateActionPoint()
    {
        int cost = m_selectCopy.m_map.useVitality;
        if (m_inCopyUse != null)
        {
            m_inCopyUse.text = "[FFFF00]" + cost + "[-]";
        }
    }

    public void UpdateBuyTimes()
    {
        m_actionBuyTimes.text = (getMaxActionBuyTimes - Copy.buyTimes) + Locale.TextManager.GetText_S(TextDef.timescount);
    }

    /// <summary>
    /// Saves this opening's selections into the static map before closing the scene, so the next
    /// Open can restore them.
    /// </summary>
    private void OnClose(GameObject go)
    {
        //关闭的时候保存玩家上次所选副本
        s_lastSelCopyID.Clear();
        foreach (var pair in m_defaultCopyID)
        {
            s_lastSelCopyID[pair.Key] = pair.Value;
        }
        m_clickHint.SetActive(false);
        UIManager.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Clears the player's blackboard and queued actions and stops any running action, then sends
    /// the enter request with the map ID narrowed to ushort. Nothing is sent unless the scene, the
    /// player and the action controller all exist.
    /// </summary>
    private void UserAcceptEnterCopyMap(GameObject go)
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            PelroTo.ActionCmdController ctrl = scene.GetLocalPlayerController();
            if (ctrl != null)
            {
                (ctrl as PelnoTra.PlayerController).blackboard.EraseAll();
                PelnoTra.LocalPlayer p = scene.GetLocalPlayer();

                if (p != null)
                {
                    PelroTo.ActionCmdController myplayerac = p.actionCmdController;
                    if (myplayerac != null)
                    {
                        myplayerac.Clear();
                        if (myplayerac.IsActionExecuting())
                        {
                            myplayerac.StopAction();
                        }

                        U2GS_EnterCopyMap msg = new U2GS_EnterCopyMap();
                        msg.m_copyMapID = (ushort)m_selectCopy.m_map.id;
                        Network.Networker.Instance.SendMessage(msg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the leave-team request first and the enter request second, in that order.
    /// </summary>
    private void UserAcceptLeaveTeamAndEnterCopyMap(GameObject go)
    {
        TeamManager.Instance.Send_LeaveAwayTeam();
        UserAcceptEnterCopyMap(go);
    }

    /// <summary>
    /// Routes the enter button. Team copies go to team matching through ToTeam, a player without a
    /// team goes through EnterCopy's checks, and a player in a team is asked to leave before
    /// entering.
    /// </summary>
    private void OnClickEnter(GameObject go)
    {
        if (m_selectCopy == null)
        {
            return;
        }
        var teamManager = Singleton<NewTeamManager>.Instance;
        if (m_selectCopy.m_map.teamtype > 0)
        {
            teamManager.ToTeam(m_selectCopy.m_map.id);
            return;
        }
        if (teamManager.myTeamInfo == null)
        {
            EnterCopy();
            return;
        }
        

        
        teamManager.AskLeaveTeamToCopy((ulong) (m_selectCopy.m_map.id));
    }
    /// <summary>
    /// True when current vitality is below the copy's cost and vitality purchases remain. Example:
    /// 8 points against a cost of 10 with 1 of 3 purchases used.
    /// </summary>
    public bool CanAddActionAtNoAction()
    {
        return Copy.actionPoint < m_selectCopy.m_map.useVitality && getMaxActionBuyTimes > Copy.buyTimes;
    }
    /// <summary>
    /// Refuses while the player is in combat and needs CheckSceneAssetFile to pass for the map.
    /// When CanAddActionAtNoAction holds, it offers a vitality purchase instead. Otherwise it asks
    /// for confirmation with the copy name inserted, and UserAcceptEnterCopyMap sends the request.
    /// </summary>
    private void EnterCopy()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
            if (player != null && player.props != null && player.props.IsInCombatState())
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.map_checkChangeMap));
                return;
            }
            if (m_selectCopy != null && ResourcePatch.CheckSceneAssetFile(m_selectCopy.m_map.id,m_selectCopy.m_map.GetLevelName()))
            {
                if (CanAddActionAtNoAction())
                {
                    AddActionPoint();
                    return;
                }
                ButtonInformation btnInfo1 = new ButtonInformation();
                ButtonInformation btnInfo2 = new ButtonInformation();
                btnInfo1.buttonName = Singleton<Locale.TextManager>.Instance.GetText(TextDef.I_12);
                btnInfo2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                btnInfo1.buttonDelegate = UserAcceptEnterCopyMap;
                string msg = Singleton<Locale.TextManager>.Instance.GetText(TextDef.J_12);
                // The name goes before the first full-width question mark, else before an ASCII
                // one, else at the end. Example: "Enter?" with the name Cave becomes "Enter[ Cave
                // ]?".
                int splitIndex = msg.IndexOf('？');
                if (splitIndex < 0)
                {
                    splitIndex = msg.IndexOf('?');
                }

                if (splitIndex < 0)
                    splitIndex = msg.Length;

                msg = msg.Insert(splitIndex, "[ " + m_selectCopy.m_map.show_name + " ]");
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, btnInfo1, btnInfo2);
            }
        }
    }

    /// <summary>
    /// Quick-team button. Without a team it opens the team hall for this map; a team leader gets
    /// the team panel with this map, and any other member gets it with map 0.
    /// </summary>
    private void OnClickSampleTeam(GameObject go)
    {
        if (m_selectCopy == null)
        {
            return;
        }
        var teamMgr = Singleton<NewTeamManager>.Instance;
        if (teamMgr.myTeamInfo == null)
        {
            NewTeamHallPanel.Open(m_selectCopy.m_map.id);
            return;
        }
        if (teamMgr.myTeamInfo.m_base.m_leaderID ==
            PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
        {
            NewTeamPanel.Open(needInit: true, mapID: m_selectCopy.m_map.id);
            return;
        } 
        NewTeamPanel.Open(needInit: true, mapID: 0); 
    }

    /// <summary>
    /// Sweeping needs a rank_1 best score on the selected copy and is refused for challenge copies;
    /// only then does CopyClearPanel open.
    /// </summary>
    private void OnClickClear(GameObject go)
    {
        if (m_selectCopy != null)
        {
            if (!m_curSelectCopyPerfectPass)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_clear_open));
                return;
            }
            if (m_selectCopy.m_map.subtype == (int)Database.Copy.TCopyGroup.ChallengingCopy)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.map_challenge_copy_could_not_clear));
                return;
            }
            CopyClearPanel.Open(m_selectCopy.m_map);
        }
    }

    /// <summary>
    /// Handles a click on a list row. It reads the group from the listener parameter and the
    /// CopyData from the data holder, then clears the row's red dot. It removes this copy from
    /// CopyManager's newly opened list for its subtype, dropping the key once the list is empty.
    /// Finally it updates that difficulty slot's red dot and refills the difficulty slots with this
    /// subtype selected. The red point change is marked in every case, including a null row.
    /// </summary>
    private void OnClickCopy(GameObject go)
    {
        if (go != null)
        {
            UIEventListener lsn = go.transform.GetComponent<UIEventListener>();
            if (lsn != null)
            {
                int grp = (int)lsn.parameter;
                go.transform.Find("redPoint").localScale = Vector3.zero;
                Copy.CopyData data = UICustomDataHolder.Get(go).data as Copy.CopyData;
                if (Singleton<CopyManager>.Instance.newOpenCopys.ContainsKey(data.m_map.subtype))
                {
                    var list = Singleton<CopyManager>.Instance.newOpenCopys[data.m_map.subtype];
                    for (int j = 0; j < list.Count; j++)
                    {
                        // A match needs both name and ID, and only the first match is removed.
                        if (list[j].m_map.name == data.m_map.name && list[j].m_map.id == data.m_map.id)
                        {
                            list.RemoveAt(j);
                            break;
                        }
                    }

                    if (list.Count == 0)
                    {
                        Singleton<CopyManager>.Instance.newOpenCopys.Remove(data.m_map.subtype);
                    }
                }
                int diff = GetIndex(data.m_map.subtype);
                // GetIndex maps the subtype to its slot, for example subtype 9 to Diff3.
                var tff = m_panelOffset.FindChild("Difficultys/Grid/Diff" + (diff + 1) + "/redPoint");
                if (tff)
                {
                    tff.localScale = Singleton<CopyManager>.Instance.newOpenCopys.ContainsKey(data.m_map.subtype) ? Vector3.one : Vector3.zero;
                }

                UpdateDiffLevel(grp, data.m_map.subtype);
            }
        }
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Copy);
    }

    /// <summary>
    /// Shows item tips for a clicked drop slot according to what its GoodGrid holds; types not
    /// listed do nothing.
    /// </summary>
    private void OnClickDrop(GameObject go)
    {
        if (go != null)
        {
            GoodGrid grid = go.transform.GetComponent<GoodGrid>();
            switch (grid.type)
            {
                case GoodGrid.TDataType.EDType_Item:
                    if (grid.item != null)
                    {
                        Singleton<BaseTips>.Instance.TipsPanelShow(grid.item.id, go, 
                            isCangeSeledState:false, buttonOne: null, buttonTwo: null,buttonThree: null, isCheckEquip:true);
                    }
                    break;
                case GoodGrid.TDataType.EDType_Equipment:
                    if (grid.equip != null)
                    {
                        Singleton<BaseTips>.Instance.TipsPanelShow(grid.item.id, go,
                            isCangeSeledState: false, buttonOne: null, buttonTwo: null, buttonThree: null, isCheckEquip: true);
                    }
                    break;
                case GoodGrid.TDataType.EDType_GoodBaseInfo:
                    {
                        Goods.GoodsInfoBase goodInfo = grid.good;
                        Goods.ItemInfo itemInfo = goodInfo as Goods.ItemInfo;
                        Goods.EquipInfo equipInfo = goodInfo as Goods.EquipInfo;
                        if (itemInfo != null)
                        {
                            Singleton<BaseTips>.Instance.TipsPanelShow(itemInfo.m_uid, go, buttonOne: null, buttonTwo: null, buttonThree: null, isCheckEquip: true);
                        }
                        else if (equipInfo != null)
                        {
                            Singleton<BaseTips>.Instance.TipsPanelShow(equipInfo.m_uid, go, buttonOne: null, buttonTwo: null, buttonThree: null, isCheckEquip: true);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Selects the copy that UpdateDiffLevel stored as the slot's click parameter. It plays the
    /// button sound, sets the grade sprite, stores m_selectCopy and refreshes the detail and
    /// buttons.
    /// </summary>
    private void OnDifficutyChanged(GameObject go)
    {
        UIButtonDefine defineType = go.GetComponent<UIButtonDefine>();
        if (defineType != null)
        {
            EventSound.play((int)defineType.type);
        }

        UIEventListener lsn = go == null ? null : go.GetComponent<UIEventListener>();
        if (lsn)
        {
            Copy.CopyData data = lsn.parameter as Copy.CopyData;
            gradeSprite.spriteName = CopyGradeStr(data.m_map.id);
            m_selectCopy = data;
            UpdateCopyDetail();
            ResetButtonState();
        }
    }

    /// <summary>
    /// Turns the best score of copy id into a grade sprite. A score of 0 means no grade and a
    /// hidden sprite. Otherwise the first threshold from time_1 to time_4 that the score does not
    /// exceed gives rank_1 to rank_4, and a score above all four gives rank_5. Example: thresholds
    /// 60, 90, 120 and 180 with a score of 75 give rank_2. Only rank_1 sets the perfect flag, which
    /// gives the clear button full color.
    /// </summary>
    private void OnHightestScoreChanged(int id, int score)
    {
        m_curSelectCopyPerfectPass = false;
        if (gradeSprite)
        {
            string grade = "";
            Database.Copy.CopyData data = Database.Copy.GetCopy(id);
            Database.Cfgdungeonschallenge c = Database.Cfgdungeonschallenge.Get(id);
            if (c != null && data != null)
            {
                if (data.m_highestScore == 0)
                {
                    grade = "";
                }
                else if (data.m_highestScore <= c.time_1)
                {
                    grade = "rank_1";
                    m_curSelectCopyPerfectPass = true;
                }
                else if (data.m_highestScore <= c.time_2)
                {
                    grade = "rank_2";
                }
                else if (data.m_highestScore <= c.time_3)
                {
                    grade = "rank_3";
                }
                else if (data.m_highestScore <= c.time_4)
                {
                    grade = "rank_4";
                }
                else
                {
                    grade = "rank_5";
                }

            }
            gradeSprite.spriteName = grade;
            gradeSprite.transform.gameObject.SetActive(grade.Length > 0);
            clearBtn.GetComponent<UISprite>().color = m_curSelectCopyPerfectPass ? unHide : hide;
        }
    }

    /// <summary>
    /// Same ranking as OnHightestScoreChanged, but it only returns the sprite name and leaves the
    /// perfect flag and the clear button alone.
    /// </summary>
    private string CopyGradeStr(int id)
    {
        string grade = "";
        Database.Copy.CopyData data = Database.Copy.GetCopy(id);
        Database.Cfgdungeonschallenge c = Database.Cfgdungeonschallenge.Get(id);
        if (c != null && data != null)
        {
            if (data.m_highestScore == 0)
            {
                grade = "";
            }
            else if (data.m_highestScore <= c.time_1)
            {
                grade = "rank_1";
            }
            else if (data.m_highestScore <= c.time_2)
            {
                grade = "rank_2";
            }
            else if (data.m_highestScore <= c.time_3)
            {
                grade = "rank_3";
            }
            else if (data.m_highestScore <= c.time_4)
            {
                grade = "rank_4";
            }
            else
            {
                grade = "rank_5";
            }

        }
        return grade;
    }

    UILabel enterLabel;

    /// <summary>
    /// Reuses an existing panel and reactivates it, or opens the panel from its prefab path; either
    /// way OnOpen runs on every call.
    /// </summary>
    public static CopyPanel Open(int defaultCopyID = 0)
    {
        CopyPanel panel = Common.UIManager.Instance.FindUISceneByType<CopyPanel>(true);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<CopyPanel>("UI/Panel/Copy/CopyPanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.OnOpen(defaultCopyID);
        return panel;
    }

    /// <summary>
    /// Saves the selection through OnClose when a panel is found, then always calls
    /// ImproveFoece.ImproveForcePanel.Close.
    /// </summary>
    public static void Close()
    {
        CopyPanel panel = Common.UIManager.Instance.FindUISceneByType<CopyPanel>(false);
        if (panel != null)
        {
            panel.OnClose(null);
        }
        ImproveFoece.ImproveForcePanel.Close();
    }

    /// <summary>
    /// Forgets all saved selections, so the next Open without an ID has no remembered default.
    /// </summary>
    public static void ClearSelectCopy()
    {
        s_lastSelCopyID.Clear();
    }
}
