/*
 * Builds and runs the strip of activity buttons at the top right of the HUD, plus the minimap name
 * and line labels and the leave-map and experience buttons. After the UI resources load, a
 * three-second timer runs DelayInit. DelayInit clones a template button for each main-menu config
 * entry whose effect is 2, 20 or 21, puts each clone in one of two rows by the hundreds digit of
 * its sort value, and subscribes to scene, task, attribute, activity and red-point events. Most of
 * those events lead to ResetUIVisible, which re-checks each button's visibility, lays out the rows
 * in SortActiveBtns and rebuilds the row tweens in InitTweenPos. The Show button switches between
 * the two rows by playing one tween whose finish callback starts the other. Timers and red points
 * are released in OnPreDestroy, and signal handlers are removed in the public Destroy method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using CommonTools;
using Daily;
using Database;
using GuideSys;
using Locale;
using Network;
using Network.Messages;
using OperationActivity;
using PelroTo;
using UnityEngine;
using Welfare;


public class ActivityPanel : UIScene
{
    /// <summary>
    /// Off-screen local position. SortActiveBtns parks a button here when the button is flagged
    /// needDown and m_isAllDown holds, and such a button takes no slot in its row.
    /// </summary>
    readonly Vector3 uiImpossiblePos = new Vector3(1000, 0, 0);
    readonly int maxCount = 5;
    
    /// <summary>
    /// Red dot on the Show button. It shows the red state of whichever row is currently hidden (see
    /// UpdateRedPoint and the tween finish callbacks).
    /// </summary>
    Transform m_showActivityRedPoint;

    /// <summary>
    /// Red-point summaries for each row. UpdateRedPoint sets row one from SevenDayTarget or
    /// Welfare, and row two from Achievement or Treasurehouse.
    /// </summary>
    bool m_LineOneRedActive = false;
    bool m_LineTwoRedActive = false;
    private Vector3 promptSrcPos = Vector3.zero;
    private bool m_isAllDown = true;
    /// <summary>
    /// Falls back to a path lookup under offsettrans when m_showActivity has not been cached. Both
    /// fields are assigned in OnUIResLoaded, so this getter is only usable after that runs.
    /// </summary>
    public GameObject ShowBtn
    {
        get { return m_showActivity != null ? m_showActivity.gameObject : offsettrans.FindChild("ShowBtn/Show").gameObject; }
    }
    Transform m_showActivity = null;
    GameObject m_TopFUNCUI;
    /// <summary>
    /// Position tweens on the MenuOne and MenuTwo parents. Besides animating, row one's tween
    /// direction serves as the toggle state that ShowActivity and InitTweenPos branch on.
    /// </summary>
    TweenPosition m_activeOneAmin = null;
    TweenPosition m_activeTwoAmin = null;

    /// <summary>
    /// Set true when ShowActivity plays row one's tween forward. That tween ends with row one
    /// hidden and row two shown, so true means row two is, or is becoming, the visible row.
    /// </summary>
    public bool m_isLineOne;
    /// <summary>
    /// Number of buttons InitActivity created. The Show button is hidden when this is zero.
    /// </summary>
    int m_totalMenuCount = 0;
    /// <summary>
    /// Horizontal step between buttons in a row. It is negative, so each later button sits further
    /// left; the second button sits at -80 * 1 - 25 = -105.
    /// </summary>
    const int spacing = -80;

    /// <summary>
    /// Lazy cache from menu type to cloned button, filled by GetObjByType only when a lookup
    /// succeeds.
    /// </summary>
    Dictionary<TMenuType, GameObject> allCloneObjext = new Dictionary<TMenuType, GameObject>();
    /// <summary>
    /// Effects loaded by AddFirstChargeVFX. At most two are recorded, and UnloadFirstRechargeVfx
    /// unloads and clears them.
    /// </summary>
    private List<VFXBase> firstRechargeVfxCash = new List<VFXBase>();

    Transform offsettrans;
    GameObject m_miniMap = null;
    GameObject m_activityNode = null;
    private GameObject m_btnLeaveCopyMap = null;
    private GameObject m_btnExp = null;

    GameObject m_dailyObjVfx = null;
    GameObject m_welfareObjVfx = null;
    GameObject m_dailyActiveVfx = null;
    GameObject m_achieveObjVfx = null;

    /// <summary>
    /// Depth passed to AddBtnVfx for the ring effects placed on buttons.
    /// </summary>
    const int SkillEffectDepth = 12;

    /// <summary>
    /// One cloned activity button: its config row, the instance, whether SortActiveBtns may park it
    /// off screen, and its "NewMsg" child, which serves as its red dot.
    /// </summary>
    class MenuBtnInfo
    {
        public CfgmainMenu menu;
        public GameObject obj;
        public bool needDown;
        public GameObject goRP;
        public MenuBtnInfo(CfgmainMenu menu, GameObject obj, bool needDown, GameObject goRP)
        {
            this.menu = menu;
            this.obj = obj;
            this.needDown = needDown;
            this.goRP = goRP;
        }
    }

    /// <summary>
    /// Counts of visible buttons placed in each row by the last SortActiveBtns call. InitTweenPos
    /// uses them to size each row's slide.
    /// </summary>
    int lineOneCount = 0;
    int lineTwoCount = 0;
    /// <summary>
    /// Static flag set at the end of DelayInit on any instance. ResetUI and ResetUIVisible check it
    /// before touching the buttons.
    /// </summary>
    static bool Isloaded = false;

    /// <summary>
    /// Buttons in ascending sort order, built by InitActivity. Null until DelayInit runs.
    /// </summary>
    MenuBtnInfo[] m_topMenuInfo;
    MenuBtnInfo[] m_hideMenuInfo;
    GameObject m_topMenuOneParent;
    GameObject m_topMenuTwoParent;
    UIPanel uipanelActivityNode;

    /// <summary>
    /// Caches the transforms the panel needs, then defers the rest of setup by three seconds. The
    /// timer handle is kept so OnPreDestroy can cancel it if the panel goes away first.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        offsettrans = rootTransform;
        m_TopFUNCUI = offsettrans.FindChild("TopRightFUNCUI").gameObject;

        m_topMenuOneParent = offsettrans.FindChild("TopRightFUNCUI/ActivityClip/MenuOne").gameObject;
        m_activityNode = offsettrans.FindChild("TopRightFUNCUI/ActivityClip").gameObject;
        m_activeOneAmin = m_topMenuOneParent.GetComponent<TweenPosition>();

        m_topMenuTwoParent = offsettrans.FindChild("TopRightFUNCUI/ActivityClip/MenuTwo").gameObject;
        m_activeTwoAmin = m_topMenuTwoParent.GetComponent<TweenPosition>();

        m_showActivity = offsettrans.FindChild("TopRightFUNCUI/ShowBtn/Show");
        m_showActivityRedPoint = offsettrans.FindChild("TopRightFUNCUI/ShowBtn/redPoint");
        uipanelActivityNode = m_activityNode.GetComponent<UIPanel>();
        // The minimap name object lives on MainPanel. If MainPanel is not found, m_miniMap stays
        // null and InitEvent skips all minimap setup.
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel)
        {
            m_miniMap = mainPanel.TopRight.FindChild("MapName").gameObject;
        }
        timeindex = TimerUtil.SetTimeOut(3, DelayInit);
    }
    /// <summary>
    /// Timer handles for the delayed init, the deferred UIPanel refresh and the planes tip.
    /// OnPreDestroy cancels all three.
    /// </summary>
    int timeindex = 0;
    int timeID = 0;
    int timeID2 = 0;

    /// <summary>
    /// Second stage of setup, run by the timer. The buttons must exist (InitActivity) before
    /// anything reads m_topMenuInfo, so the steps run in this order. The hasClosed guard covers a
    /// panel closed during the three-second wait.
    /// </summary>
    void DelayInit()
    {
        if (hasClosed) return;

        // 组件所在的界面可能先于此Manager关闭，在执行此回调的时候，调用了已被关闭界面组件 导致空访问错误
        if (this == null) return;

        InitActivity();//初始化限时活动按钮
        InitDaily();
        // Seeds the Welfare and DailyActive ring effects from the managers' current states. Both
        // look up their buttons through GetObjByType, so this must follow InitActivity.
        SetWelfareState(Singleton<WelfareManager>.Instance.GetAllVfxState());
        SetDailyActiveState(Singleton<DailyActiveManager>.Instance.haveNoGetedReward);
        InitEvent();//初始化按钮功能
        ResetUIVisible();//重置按钮状态
        ShowActivity();

        // UpdateRedPoint is called whenever any of these types changes.
        Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint,
            new[]
            {
                RedPointType.Welfare, RedPointType.Daily, RedPointType.Treasurehouse, RedPointType.Copy,
                RedPointType.SevenDayTarget, RedPointType.Achievement, RedPointType.ThirtyDayTarget, RedPointType.FirstRecharge,
                RedPointType.OperationAction, RedPointType.CollectFont,
            });

        // UpdateRedPoint ignores its argument and reads every state, so any value triggers a full
        // refresh.
        UpdateRedPoint(RedPointType.Count);
        UpdateRedPoint(RedPointType.ThirtyDayTarget);

        // Set only after the buttons exist, so the static ResetUI never reaches an instance whose
        // m_topMenuInfo is still null.
        ActivityPanel.Isloaded = true;
        // These subscriptions are removed in Destroy, not in OnPreDestroy.
        Game.Sig.scene.slot_EnterScene += SceneChanged;
        Game.Sig.scene.slot_ChangeMap += OnChangeMap;
        Game.Sig.task.slot_CompleteTask += ResetUIVisible;
        Game.Sig.mission.slot_AddNewAcceptTask += ResetUIVisible;
        Game.Sig.mission.slot_SyncTaskWithServer += ResetUIVisible;
        Game.Sig.property.slot_AttributeChange_int += ResetUIVisible;
        Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack += SetFirstRechargeIconVisible;
        Game.Sig.OperatorActivity.slot_OnActStateChanged += OnActStateChange;
        Game.Sig.player.slot_PlayerPrompt += OnGoodsPrompt;
        Singleton<ThirtyDaysLandingManager>.Instance.m_SevenDayLoginCallback += this.ResetUIVisible;
        // Asks WorldMap for the current line of the active map. This is skipped when there is no
        // active scene.
        if (WorldState.activeScene != null)
        {
            WorldMap.RequestCurrentMapLine(WorldState.activeScene.mapId);
        }
        // The reply arrives through OnPlayerBusinessInfoBack, subscribed above.
        // SetFirstRechargeIconVisible acts only when the reply is of the FirstRecharge type.
        Singleton<OperationActivityManager>.Instance.RequestPlayerBusinessInfo();
    }
    /// <summary>
    /// Cancels all three pending timers first, so no callback runs against a torn-down panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        TimerUtil.RemoveTimeOut(timeindex);
        TimerUtil.RemoveTimeOut(timeID);
        TimerUtil.RemoveTimeOut(timeID2);
        base.OnPreDestroy();
        if(Singleton<RedPointManager>.Instance != null)
        {
            // This removal list matches the registration list in DelayInit. Keep the two lists in
            // step when editing either one.
            Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, new[]{RedPointType.Welfare, RedPointType.Daily, RedPointType.Treasurehouse, RedPointType.Copy, RedPointType.SevenDayTarget, RedPointType.Achievement, RedPointType.ThirtyDayTarget ,RedPointType.FirstRecharge, RedPointType.OperationAction, RedPointType.CollectFont});
        }
    }

    /// <summary>
    /// For each DailyType from Daily_1 up to, but not including, the value 108, finds the matching
    /// entry in m_dailyInfo and calls ChangeDailyInfo with -1. When several entries share a type,
    /// the last one wins, because later matches overwrite data. Types with no entry are skipped.
    /// The cost grows with the number of types times the number of entries.
    /// </summary>
    void InitDaily()
    {
        for (var i = Daily.DailyType.Daily_1; (int)i < 108; i++)
        {
            DailyInfo data = null;
            for (var j = 0; j < Daily.DailyManager.Instance.m_dailyInfo.Count; j++)
            {
                if (Daily.DailyManager.Instance.m_dailyInfo[j].type == i)
                    data = Daily.DailyManager.Instance.m_dailyInfo[j];
            }
            if (data != null)
            {
                Daily.DailyManager.Instance.ChangeDailyInfo(data.type, -1);
            }
        }
    }
    /// <summary>
    /// Sets each button's red dot from the menu id. Each id maps to one red-point type, id 30 is
    /// always on, and ids not listed keep their current state. The Show button's dot is then set
    /// from the row summaries.
    /// </summary>
    void UpdateRedPoint(RedPointType type)
    {
        // Returns early before load or after close, because the dots belong to cloned buttons.
        if (!base.hasLoaded || base.hasClosed) return;
        for (int i = 0; i < m_topMenuInfo.Length; i++)
        {
            if (m_topMenuInfo[i].menu.id == 26)
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Welfare))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 30)
            {
                m_topMenuInfo[i].goRP.SetActive(true);
            }
            else if (m_topMenuInfo[i].menu.id == 22)
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Daily))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 53)
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Treasurehouse))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 20)
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Copy))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 58)
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.SevenDayTarget))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 63)//30天活动红点
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.ThirtyDayTarget))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 29)
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Achievement))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 73)
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.FirstRecharge))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 71)
            {
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.OperationAction))
                {
                    m_topMenuInfo[i].goRP.SetActive(true);
                }
                else
                {
                    m_topMenuInfo[i].goRP.SetActive(false);
                }
            }
            else if (m_topMenuInfo[i].menu.id == 81)
            {
                // Same rule as the branches above, written as a single assignment.
                m_topMenuInfo[i].goRP.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.CollectFont));
            }

        }
        // Only these four types feed the Show button's dot. The other types affect only their own
        // buttons.
        m_LineOneRedActive = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.SevenDayTarget) || Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Welfare);
        m_LineTwoRedActive = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Achievement) || Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.Treasurehouse);
        // When m_isLineOne is true, row two is the visible row, so the dot reports row one, the
        // hidden row. Otherwise it reports row two.
        if (m_isLineOne)
        {
            m_showActivityRedPoint.gameObject.SetActive(m_LineOneRedActive);
        }
        else
        {
            m_showActivityRedPoint.gameObject.SetActive(m_LineTwoRedActive);
        }
    }

    /// <summary>
    /// Counts elapsed days from the start time as whole 86400-second days plus one, and reports the
    /// activity over after day 7. A gap of 604800 seconds gives day 8, so it is over. A gap of
    /// 518400 seconds gives day 7, so it is not over. A zero gap returns false.
    /// </summary>
    bool IsSevenDayActivityOver()
    {
        UInt64 pass = GameTime.GetCurTime - Singleton<ThirtyDaysLandingManager>.Instance.m_timeBegin;
        if ((pass > 0) && (int)(pass / 86400) + 1 > 7)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Collects menu configs with effect 21, 20 or 2 and sorts them by sort ascending. A sort value
    /// whose hundreds digit is 1 goes to row one; every other value goes to row two. For example,
    /// 105 goes to row one, while 203 and 99 go to row two.
    /// </summary>
    void InitActivity()
    {
        Database.CfgmainMenu[] list = CfgmainMenu.GetAll();
        List<CfgmainMenu> menus = new List<CfgmainMenu>();
        int typeDaily = 2;
        int typeBoos = 21;
        int typeFirst = 20;
        for (int i = 0; i < list.Length; i++)
		{
			var cfg = list[i];
		    if (cfg == null)
		        continue;
            if (cfg.effect == typeBoos || cfg.effect == typeFirst)
                menus.Add(cfg);
            else if (cfg.effect == typeDaily)
                menus.Add(cfg);
        }
        // The hidden template button. Its icon and label are rewritten before each clone, so every
        // copy carries its own entry's text and sprite.
        GameObject clone = offsettrans.FindChild("TopRightFUNCUI/ActivityClip/Clone").gameObject;
        UISprite sprIcon = clone.transform.FindChild("Icon").GetComponent<UISprite>();
        UILabel labName = clone.transform.FindChild("Name").GetComponent<UILabel>();

        menus.Sort((CfgmainMenu a, CfgmainMenu b) =>
        {
            return a.sort - b.sort;
        });

        m_topMenuInfo = new MenuBtnInfo[menus.Count];
        GameObject menu = null;
        for (int i = 0; i < menus.Count; i++)
        {
            if (menus[i].sort / 100 == 1)
            {
                menu = OnAddMenu(menus[i], m_topMenuOneParent, clone, sprIcon, labName);
            }
            else
            {
                menu = OnAddMenu(menus[i], m_topMenuTwoParent, clone, sprIcon, labName);
            }

            // Every clone must contain a "NewMsg" child, which becomes its red dot.
            m_topMenuInfo[i] = new MenuBtnInfo(menus[i], menu, false, menu.transform.FindChild("NewMsg").gameObject);

            // Menu id 58 is hidden as soon as the seven-day period has ended.
            if (m_topMenuInfo[i].menu.id == 58)
            {
                if(IsSevenDayActivityOver())
                {
                    m_topMenuInfo[i].obj.SetActive(false);
                }
                else
                {
                    m_topMenuInfo[i].obj.SetActive(true);
                }
            }
            m_totalMenuCount++;
        }

        // The Show button is wired here and shown only when at least one button was created. The
        // template is hidden last, after every clone has been made from it.
        UIEventListener.Get(m_showActivity.gameObject).onClick += OnClick_ShowActivity;
        m_showActivity.gameObject.SetActive(m_totalMenuCount > 0);
		clone.SetActive(false);
    }

    //初始化伸展按钮位置
    void InitTweenPos()
    {
        // Row one slides from x = -218 to -218 - count * spacing + 30. With three visible buttons
        // that is -218 + 240 + 30 = 52. Row two runs the same span in reverse, using its own
        // count. Both tweens take 0.4 seconds.
        Vector3 fromPos = new Vector3(-218, 0, 0);
        Vector3 toPos = new Vector3(-218 - lineOneCount * (spacing) + 30, 0, 0);
        m_activeOneAmin.from = fromPos;
        m_activeOneAmin.to = toPos;
        m_activeOneAmin.duration = 0.4f;

        Vector3 fr_p2 = new Vector3(-218 - lineTwoCount * (spacing) + 30, 0, 0);
        Vector3 to_p2 = new Vector3(-218, 0, 0);
        m_activeTwoAmin.from = fr_p2;
        m_activeTwoAmin.to = to_p2;
        m_activeTwoAmin.duration = 0.4f;

        // Snaps both row parents to the end positions that match row one's current tween
        // direction, so rebuilding the tweens after a layout change does not make the rows jump.
        if (m_topMenuOneParent != null && m_topMenuTwoParent != null)
        {
            if (m_activeOneAmin.direction == AnimationOrTween.Direction.Forward)
            {
                m_topMenuOneParent.transform.localPosition = toPos;
                m_topMenuTwoParent.transform.localPosition = to_p2;
            }
            else
            {
                m_topMenuOneParent.transform.localPosition = fromPos;
                m_topMenuTwoParent.transform.localPosition = fr_p2;
            }
        }

        // Handlers are cleared before being added because ResetUIVisible calls this method
        // repeatedly; without the clear, callbacks would pile up.
        m_activeOneAmin.onFinished.Clear();
        // When row one finishes sliding forward, it hides and row two shows and slides in. The dot
        // then reports the now-hidden row one, and the guide that ShowActivity paused is
        // restarted.
        EventDelegate.Add(m_activeOneAmin.onFinished, () =>
        {
            if (m_activeOneAmin.direction == AnimationOrTween.Direction.Forward)
            {
                m_activeTwoAmin.gameObject.SetActive(true);
                m_activeTwoAmin.PlayForward();
                m_activeOneAmin.gameObject.SetActive(false);
                m_showActivityRedPoint.gameObject.SetActive(m_LineOneRedActive);
                GuideSysManager.GetInstance().ReStart(this);
            }
        });
        m_activeTwoAmin.onFinished.Clear();
        // When row two finishes sliding back, it hides and row one shows and slides back in. The
        // dot reports the now-hidden row two.
        EventDelegate.Add(m_activeTwoAmin.onFinished, () =>
        {
            if (m_activeTwoAmin.direction == AnimationOrTween.Direction.Reverse)
            {
                m_activeOneAmin.gameObject.SetActive(true);
                m_activeOneAmin.PlayReverse();
                m_activeTwoAmin.gameObject.SetActive(false);
                m_showActivityRedPoint.gameObject.SetActive(m_LineTwoRedActive);
                GuideSysManager.GetInstance().ReStart(this);
                // Buttons are named by config id, so this finds the button with id 73. Its two
                // icon effects are re-added unless the Icon already has two or more children,
                // which stops duplicates piling up.
                Transform chargeTransform = m_topMenuOneParent.transform.Find(73.ToString());
                if (chargeTransform != null)
                {
                    Transform iconTransform = chargeTransform.transform.Find("Icon");
                    if (iconTransform.childCount >= 2)
                    {
                        return;
                    }
                    AddFirstChargeVFX(iconTransform, "VFX/ui/vfx_25_189"
                        , Vector3.zero, 50, iconTransform, true);
                    AddFirstChargeVFX(iconTransform, "VFX/ui/vfx_25_188"
                        , new Vector3(2, -25), 50, iconTransform, true);
                }
            }
        });
    }
    /// <summary>
    /// Writes the entry's label and sprite into the template, then clones it under the row parent.
    /// The clone is named with the config id, and the click handler parses that name back into an
    /// id. Id 24 opens the shop directly; any other id goes through MainMenuPanel.MainMenuFunc.
    /// </summary>
    GameObject OnAddMenu(CfgmainMenu cfg, GameObject parent, GameObject clone, UISprite spr, UILabel lab)
    {
        lab.text = cfg.Name;
        UIResourPath.SetAllSprite(ResourceType.MainMenu, spr, "MenuIcon_" + cfg.icon);

        GameObject obj = NGUITools.AddChild(parent, clone);
        obj.name = cfg.id.ToString();
        UIEventListener.Get(obj).onClick = (GameObject _go) =>
        {
            int id = int.Parse(_go.name);
            if (id == 24)
            {
                NewShopPanel.Open(NewShopPanel.ShopPanelType.ShopPanel);
                return;
            }
            else
            {
                MainMenuPanel.MainMenuFunc((TMenuType)id, 0);
            }
        };

        // These three menu types get a ring effect when they are created.
        switch ((TMenuType)cfg.id)
        {
            case TMenuType.RechargeActivity:
            case TMenuType.SecretShop:
            case TMenuType.LotteryForm:
                AddBtnVfx(obj, SkillEffectDepth);
                break;
        }

        // The FirstCharge button hides its name label and gets two effects layered on its icon,
        // with the second one offset downward.
        if ((TMenuType)cfg.id == TMenuType.FirstCharge)
        {
            Transform icon = obj.transform.Find("Icon");
            obj.transform.Find("Name").gameObject.SetActive(false);
            AddFirstChargeVFX(icon, "VFX/ui/vfx_25_189"
                        , Vector3.zero, 50, icon, true);
            AddFirstChargeVFX(icon, "VFX/ui/vfx_25_188"
                , new Vector3(2, -25), 50, icon, true);
        }
        return obj;
    }
    /// <summary>
    /// Unloads every recorded first-recharge effect and empties the cache, so later
    /// AddFirstChargeVFX calls can record new ones.
    /// </summary>
    private void UnloadFirstRechargeVfx()
    {
        for (int i = 0; i < firstRechargeVfxCash.Count;++i )
        {
            Singleton<VFXManager>.Instance.Unload(firstRechargeVfxCash[i]);
            firstRechargeVfxCash[i] = null;
        }
        firstRechargeVfxCash.Clear();
    }
    /// <summary>
    /// Loads the effect asynchronously. The callback parents it under tran, resets its transform,
    /// copies tran's layer, then applies scale and position. When taget is given, its render queue
    /// is ordered against taget's UIWidget, in front when isFront is true.
    /// </summary>
    private void AddFirstChargeVFX(Transform tran, string path,Vector3 pos,float scale=1f,Transform taget = null,bool isFront = false)
    {
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(path, false, delegate(VFXffect vfx, object[] arrobj)
        {
            // `this != null` uses Unity's destroyed-object check, because the load may finish
            // after the panel has been destroyed.
            if ((vfx != null) && (this != null))
            {
                vfx.transform.parent = tran;
                vfx.transform.Reset();
                vfx.transform.SetLayerRecursively(tran.gameObject.layer);
                vfx.Play(true, true);
                vfx.transform.localScale = Vector3.one * scale;
                vfx.transform.localPosition = pos;
                vfx.ResetScale();
                if (taget!= null)
                {
                    UIVFXRenderQueue.SetUIVFXRenderQueue(vfx,taget.GetComponent<UIWidget>(),isFront);
                }
                // An effect is recorded only while fewer than two are held.
                if (firstRechargeVfxCash.Count < 2)
                {
                    firstRechargeVfxCash.Add(vfx);
                }
            }
        }, new object[0]);
    }
    /// <summary>
    /// Switches which row is visible. If row one's tween is not set forward, row one slides out and
    /// row two follows, and the first-recharge effects are unloaded first. Otherwise row two slides
    /// back and row one follows. The guide is paused for the animation and restarted in the finish
    /// callbacks, and the Show button's dot stays hidden until those callbacks set it.
    /// </summary>
    public void ShowActivity(GameObject go = null)
    {
        if (m_TopFUNCUI != null && m_TopFUNCUI.activeSelf)
            GuideSysManager.GetInstance().Pause(this);
        if (m_activeOneAmin.direction != AnimationOrTween.Direction.Forward)
        {
            UnloadFirstRechargeVfx();//卸载收起来时所有位置显示的奖励光效
            m_activeOneAmin.PlayForward();
            m_isLineOne = true;
            m_showActivityRedPoint.gameObject.SetActive(false);
        }
        else
        {
            m_activeTwoAmin.PlayReverse();
            m_isLineOne = false;
            m_showActivityRedPoint.gameObject.SetActive(false);
        }
        DirectSetShowActivityBtn();
    }

    public void OnClick_ShowActivity(GameObject go = null)
    {
        // Clicks are ignored whenever OperateCD.OpCdHandle returns false for this 1.5 cooldown.
        if (!OperateCD.OpCdHandle(0, false, 1.5f)) return;
        ShowActivity(null);
    }

    /// <summary>
    /// Rotates the Show button's arrow to match m_isLineOne: forward when row two is the visible
    /// row, reversed otherwise.
    /// </summary>
    void DirectSetShowActivityBtn()
    {
        if (m_isLineOne)
        {
            m_showActivity.GetComponent<TweenRotation>().PlayForward();
        }
        else
        {
            m_showActivity.GetComponent<TweenRotation>().PlayReverse();
        }
    }

    /// <summary>
    /// Lays out the visible buttons in each row from the right. The x position is spacing * index -
    /// beginOffset, so the third visible button in a row sits at -80 * 2 - 25 = -185. Inactive
    /// buttons take no slot, which closes the gaps in each row. The resulting counts drive
    /// InitTweenPos.
    /// </summary>
    void SortActiveBtns()
    {
        //记录
        lineOneCount = 0;
        lineTwoCount = 0;
        for (int i = 0; i < m_topMenuInfo.Length; i++)
        {
            if (m_topMenuInfo[i].obj != null && m_topMenuInfo[i].obj.activeSelf)
            {
                if (m_topMenuInfo[i].needDown && m_isAllDown)
                {
                    m_topMenuInfo[i].obj.transform.localPosition = uiImpossiblePos;
                    continue;
                }

                int line = m_topMenuInfo[i].menu.sort / 100;
                if (line == 1)
                {
                    m_topMenuInfo[i].obj.transform.localPosition = new Vector3((spacing * lineOneCount) - beginOffset, 0f, 0f);
                    lineOneCount++;
                }
                else
                {
                    m_topMenuInfo[i].obj.transform.localPosition = new Vector3(spacing * lineTwoCount - beginOffset, 0f, 0f);
                    lineTwoCount++;
                }
            }
        }
    }
    /// <summary>
    /// Looks in the cache first, then scans m_topMenuInfo by menu id and caches a hit. A miss is
    /// not cached, so it is rescanned on every call. Returns null before InitActivity runs.
    /// </summary>
    GameObject GetObjByType(TMenuType type)
    {
        GameObject obj = null;
        if (allCloneObjext.TryGetValue(type, out obj))
        {
            return obj;
        }
        else
        {
            int ctype = (int)type;
            if (m_topMenuInfo != null)
            {
                for (int i = 0; i < m_topMenuInfo.Length; i++)
                {
                    if (m_topMenuInfo[i].menu.id == ctype)
                    {
                        obj = m_topMenuInfo[i].obj;
                        allCloneObjext[type] = obj;
                        return obj;
                    }
                }
            }
        }

        return null;
    }

    public bool GetDailyOpen()
    {
        return MainMenuPanel.IsMenuActive(TMenuType.Daily);
    }

    /// <summary>
    /// Wires the minimap and the optional leave and experience buttons, then applies the current
    /// map's state through OnChangeMap.
    /// </summary>
    void InitEvent()
    {
        if (m_miniMap != null)
        {
            UIEventListener.Get(m_miniMap).onClick += OnClickMap;
            SetMapName();
        }
        Transform leaveBtn = offsettrans.FindChild("LeaveCopyMap");
        if (leaveBtn != null)
        {
            m_btnLeaveCopyMap = leaveBtn.gameObject;
            UIEventListener.Get(leaveBtn.gameObject).onClick += OnClickLeaveCopyMap;
        }

        Transform expBtn = offsettrans.FindChild("Expbutton");
        if (expBtn != null)
        {
            m_btnExp = expBtn.gameObject;
            UIEventListener.Get(expBtn.gameObject).onClick += OnClickExpBtn;
        }

        var scene = WorldState.activeScene;
        if (scene != null)
        {
            Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(scene.mapId);
            OnChangeMap(map);
        }
    }
    void OnClickMap(GameObject go)
    {
        if (WorldMap.OpenCheck())
        {
            var worldMapPanel = Singleton<SinglePanelMgr>.Instance.worldMapPanel;
        }
    }
    /// <summary>
    /// A mapId of -1 means the active scene's map, or 0 when there is no active scene. A homestead
    /// with home info shows the home's name instead.
    /// </summary>
    public void SetMapName(int mapId = -1)
    {
        GameObject nameObj = m_miniMap.transform.FindChild("BackPanel/Name").gameObject;
        if (nameObj != null)
        {
            UILabel lab = nameObj.GetComponent<UILabel>();
            if (lab != null)
            {
                // Lets NGUI parse markup in the name text.
                lab.supportEncoding = true;
                if (mapId == -1)
                {
                    var scene = WorldState.activeScene;
                    mapId = scene != null ? scene.mapId : 0;
                }
                if (Database.MapUtil.MapIsHomestead(Database.Cfgmapsetting.Get(mapId)))
                {
                    if (Singleton<HomeManager>.Instance.GetCurrMapHomeInfo() != null)
                    {
                        lab.text = Singleton<HomeManager>.Instance.GetCurrMapHomeInfo().m_homeName;
                        return;
                    }
                }
                // Maps that are not a homestead, or a homestead with no home info, fall
                // back to the name of the map id.
                lab.text = WorldMap.GetMapNameByID(mapId);
            }
        }
    }

    /// <summary>
    /// Static entry point for other code. It finds the instance through MainPanel and refreshes
    /// only after some instance has finished DelayInit.
    /// </summary>
    public static void ResetUI()
    {
        MainPanel mainpanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        ActivityPanel ap = (mainpanel == null) ? null : mainpanel.activityPanel;
        if (null != ap && ActivityPanel.Isloaded)
        {
            ap.ResetUIVisible();
        }
    }
    /// <summary>
    /// Adapter so signals that carry an int can trigger a full refresh.
    /// </summary>
    void ResetUIVisible(int param0)
    {
        ResetUIVisible();
    }
    /// <summary>
    /// Re-checks only the button with menu id 73 and lays the rows out again. The tweens are left
    /// as they are.
    /// </summary>
    void SetFirstRechargeIconVisible(OperationActivityType type, GS2U_BusinessPlayerInfo info)
    {
        if (type == OperationActivityType.FirstRecharge && m_topMenuInfo != null)
        {
            for (int i = 0; i < m_topMenuInfo.Length; i++)
            {
                if (m_topMenuInfo[i].menu.id == 73)
                {
                    SetMenuInfoActice(m_topMenuInfo[i]);
                    SortActiveBtns();
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Reacts only to the local player. A change to PriProp_PreRecharge first shows or hides the
    /// RechargeReturn button depending on whether the new value is nonzero, and a change to Level
    /// needs no extra step. Both then trigger a full refresh.
    /// </summary>
    void ResetUIVisible(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        bool bReset = false;
        if (character != null && character.IsLocalPlayer())
        {
            switch (type)
            {
                case RolebaseAttribute.PriProp_PreRecharge:
                    bReset = true;
                    GameObject goObj = GetObjByType(TMenuType.RechargeReturn);
                    if (goObj != null)
                        goObj.SetActive(value != 0);
                    break;
                case RolebaseAttribute.Level:
                    bReset = true;
                    break;
                default:
                    break;
            }
        }
        if (bReset)
        {
            ResetUIVisible();
        }
    }

    /// <summary>
    /// Full refresh. The order matters: SetMenuInfoActice sets the active flags that SortActiveBtns
    /// reads, and SortActiveBtns produces the row counts that InitTweenPos needs. The first guard
    /// lets the refresh run before this instance has loaded if any instance has set Isloaded.
    /// </summary>
    void ResetUIVisible()
    {
		if(!base.hasLoaded)
        {
			if(ActivityPanel.Isloaded == false)
            {
				return;
			}
		}
        InitDaily();
        if (m_topMenuInfo == null)
        {
            return;
        }
        for (int i = 0; i < m_topMenuInfo.Length; i++)
        {
            SetMenuInfoActice(m_topMenuInfo[i]);
        }

        Database.Cfgmapsetting map = null;
        var scene = WorldState.activeScene;
        if (scene != null)
        {
            map = Database.Cfgmapsetting.Get(scene.mapId);
        }

        ResetFunctionState(map);
        SortActiveBtns();
        InitTweenPos();
        // Re-runs the recharge activity check with placeholder arguments, because OnActStateChange
        // ignores both of them.
        OnActStateChange(0, false);
    }

    /// <summary>
    /// Applies one button's visibility rule. Most types need the menu to be active in
    /// MainMenuPanel. Some also need a server switch read from GameSettingData by key.
    /// TreasureTower depends only on WelfareManager.isActivityStart. ThirtyDayTarget also needs a
    /// button icon from ThirtyDaysLandingManager.
    /// </summary>
    private void SetMenuInfoActice(MenuBtnInfo info)
    {
        if (info == null || info.menu == null || info.obj == null) return;
        bool isOpen = true;

        switch ((TMenuType)info.menu.id)
        {
            case TMenuType.Rank:
                isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673605u);
                info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Rank) &&isOpen);
                break;
            case TMenuType.Lottery:
                isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(
                            1673645u);
                info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Lottery) && isOpen);
                break;
            case TMenuType.RechargeActivity:
                isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(
                            1673614u);
                info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.RechargeActivity) && isOpen);
                break;
            case TMenuType.TreasureTower:
                info.obj.SetActive(Singleton<WelfareManager>.Instance.isActivityStart);
                break;
            case TMenuType.SevenDayTarget:
                info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.SevenDayTarget)&&!IsSevenDayActivityOver());
                break;
            case TMenuType.ThirtyDayTarget:
                info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.ThirtyDayTarget) && Singleton<ThirtyDaysLandingManager>.Instance.GetThirtyDayBtnIcon() !=null);
                break;
            case TMenuType.FirstCharge:
                isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673653u);
                // `over` starts true and becomes false only when all of these hold: the list has
                // tiers, the last tier has business data, the player's m_claimMoney exceeds that
                // tier's, and the player's claim count covers every tier. With three tiers, a last
                // tier of 100, a player at 150 and three claims, the button hides. With only two
                // claims, it stays visible.
                bool over = true;
                GS2U_BusinessPlayerInfo playerinfo = Singleton<OperationActivityManager>.Instance.GetPlayerInfoByType(OperationActivityType.FirstRecharge);
                List<OperationActivityInfo> itemlist = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.FirstRecharge);
                if ( itemlist!=null && itemlist.Count>0 &&itemlist[itemlist.Count-1]!=null && itemlist[itemlist.Count-1].business!=null
                    && playerinfo != null && itemlist[itemlist.Count-1].business.m_claimMoney< playerinfo.m_claimMoney &&playerinfo.m_claimNum!=null 
                    && playerinfo.m_claimNum.Count >= itemlist.Count)
                {
                    over = false;
                }
                bool state = isOpen & over;
                // A hidden FirstCharge button also releases its icon effects.
                if (!state)
                {
                    UnloadFirstRechargeVfx();
                }
                info.obj.SetActive(state);
                break;
            case TMenuType.Collectword:
                isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673672u);//集字活动
                info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Collectword) && isOpen);
                break;
            default:
                info.obj.SetActive(MainMenuPanel.IsMenuActive((TMenuType)info.menu.id));
                break;
        }
    }

    /// <summary>
    /// Updates the boss battle rank panel first. Then, for a known map, shows the top strip only on
    /// the plain Map type outside cross. Row one's parent is active only while it is the visible
    /// row (m_isLineOne false).
    /// </summary>
    void ResetFunctionState(Database.Cfgmapsetting map)
    {
        UpdateBossBattleState(map);
        if (map != null)
        {
            if (m_topMenuOneParent != null)
            {
                m_topMenuOneParent.SetActive(map.GetMapType() == Database.TMapType.Map && !m_isLineOne);
            }

            if (m_showActivity != null)
            {
                m_showActivity.gameObject.SetActive(map.GetMapType() == Database.TMapType.Map);
            }

            if (m_TopFUNCUI != null)
            {
                m_TopFUNCUI.SetActive(map.GetMapType() == Database.TMapType.Map && !PanelTool.IsInCross(false));
            }
            if (m_TopFUNCUI != null && m_TopFUNCUI.activeSelf)
            {
                //延时刷新，使界面recomputeBounds后setdirty，立刻生效会导致界面残留在屏幕上，显示错乱。
                timeID =  TimerUtil.SetTimeOut(0.1f, () =>
                {
                    if (hasClosed) return;

                    if (uipanelActivityNode != null)
                    {
                        uipanelActivityNode.SetDirty();
                    }
                });
                // Re-adds the effects to the button with id 73 when its Icon has no children and
                // row one is the visible row.
                Transform chargeTransform = m_topMenuOneParent.transform.Find(73.ToString());
                if (chargeTransform != null)
                {
                    Transform iconTransform = chargeTransform.transform.Find("Icon");
                    if (iconTransform.childCount <= 0 && !m_isLineOne)
                    {
                        this.AddFirstChargeVFX(iconTransform, "VFX/ui/vfx_25_189"
                            , Vector3.zero, 50, iconTransform, true);
                        AddFirstChargeVFX(iconTransform, "VFX/ui/vfx_25_188"
                            , new Vector3(2, -25), 50, iconTransform, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the leave button except on guild grab and guild PVP battle maps and maps whose type is
    /// 0. cfgMap must not be null, since its type is read.
    /// </summary>
    public void UpdateLeaveMapBtnState(Database.Cfgmapsetting cfgMap)
    {
        if (m_btnLeaveCopyMap != null)
        {
            m_btnLeaveCopyMap.SetActive(!Database.MapUtil.MapIsGuildGrab(cfgMap) && !Database.MapUtil.MapIsGuildPVPBattle(cfgMap)
             && cfgMap.type != 0);
        }
    }
    /// <summary>
    /// When the leave button ends up visible, any open message box is closed, and the button label
    /// is set from the map type. A Planes map starts the main panel countdown from all_time, and
    /// one second later shows the planes tip when subtype is 4. A Map type clears the countdown.
    /// The line label is refreshed even when map is null.
    /// </summary>
    void OnChangeMap(Database.Cfgmapsetting map)
    {
        if (map != null)
        {
            Database.TMapType type = map.GetMapType();
            if (m_btnLeaveCopyMap != null)
            {
                UpdateLeaveMapBtnState(map);
                if(m_btnLeaveCopyMap.activeSelf)
                {
                    MessageBoxManager.Instance.ClosePanel();
                }
                UILabel lab = m_btnLeaveCopyMap.transform.FindChild("Label").GetComponent<UILabel>();
                if (lab)
                {
                    lab.text = GetLeaveBtnName(type);
                }
                if (type == TMapType.Map)
                {
                    MainPanel mainpanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
                    if (mainpanel)
                    {
                        mainpanel.SetMainPanelCountDown(false, "", 0);
                    }
                }
                else if (type == TMapType.Planes)
                {
                    MainPanel mainpanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
                    if (mainpanel)
                    {
                        mainpanel.SetMainPanelCountDown(true, Singleton<WeaponMaterialManager>.Instance.TransTimeFormat((uint)map.all_time), (uint)map.all_time);
                    }
                    timeID2 = TimerUtil.SetTimeOut(1f, () =>
                    {
                        if (mainpanel != null && map != null)
                        {
                            mainpanel.ShowPlanesTips(map.subtype == 4);
                        }
                    });
                }
            }
            ResetFunctionState(map);
        }

        ChangeMapLine(WorldMap.m_worldLine);
    }

    /// <summary>
    /// Writes the line number into the localized channel text and wraps it in brackets. m_miniMap
    /// must be set.
    /// </summary>
    public void ChangeMapLine(uint Line)
    {
        GameObject lineBtg = m_miniMap.transform.FindChild("BackPanel/Channel").gameObject;
        if(lineBtg != null)
        {
            UILabel labLine = lineBtg.GetComponent<UILabel>();
            labLine.text = "[" + string.Format(TextManager.GetText_S(TextDef.map_changeChannel),Line.ToString()) + "]";
        }
        
    }

    /// <summary>
    /// Picks a text id for each leave-able map type. Any other type passes -1 to GetText_S.
    /// </summary>
    string GetLeaveBtnName(TMapType type)
    {
        int id = -1;
        switch (type)
        {
            case TMapType.Copy:
                id = 14318;
                break;
            case TMapType.Planes:
                id = 14319;
                break;
            case TMapType.PlayMap:
                id = 1867;
                break;
        }
        return TextManager.GetText_S(id);
    }

    /// <summary>
    /// Removes the signal handlers added in DelayInit. The manager singletons are null-checked
    /// first.
    /// </summary>
    public void Destroy()
    {
        Game.Sig.scene.slot_EnterScene -= SceneChanged;
        Game.Sig.scene.slot_ChangeMap -= OnChangeMap;
        Game.Sig.mission.slot_AddNewCompleteTask -= ResetUIVisible;
        Game.Sig.task.slot_CompleteTask -= ResetUIVisible;
        Game.Sig.mission.slot_AddNewAcceptTask -= ResetUIVisible;
        Game.Sig.mission.slot_SyncTaskWithServer -= ResetUIVisible;
        Game.Sig.property.slot_AttributeChange_int -= ResetUIVisible;
        Game.Sig.OperatorActivity.slot_OnActStateChanged -= OnActStateChange;
        Game.Sig.player.slot_PlayerPrompt -= OnGoodsPrompt;
        if (null != Singleton<OperationActivityManager>.Instance)
        {
            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack -= SetFirstRechargeIconVisible;
        }
        if (null != Singleton<ThirtyDaysLandingManager>.Instance && Singleton<ThirtyDaysLandingManager>.Instance.m_SevenDayLoginCallback != null)
        {
            Singleton<ThirtyDaysLandingManager>.Instance.m_SevenDayLoginCallback -= this.ResetUIVisible;
        }
    }

    /// <summary>
    /// Adds a ring effect to the Daily button once and keeps a reference; turning the state off
    /// destroys the effect.
    /// </summary>
    public void SetDailyState(bool state)
    {
        if (state)
        {
            if (m_dailyObjVfx == null)
            {
                m_dailyObjVfx = AddBtnVfx(GetObjByType(TMenuType.Daily), SkillEffectDepth);
            }
        }
        else
        {
            if (m_dailyObjVfx != null)
            {
                GameObject.Destroy(m_dailyObjVfx);
            }
        }
    }

    /// <summary>
    /// Unlike the other state setters, this one keeps the achievement effect and only toggles
    /// whether it is active.
    /// </summary>
    public void SetAchieveState(bool state)
    {
        if (state)
        {
            if (m_achieveObjVfx == null)
            {
                m_achieveObjVfx = AddBtnVfx(GetObjByType(TMenuType.Achievement), SkillEffectDepth);
            }
            else
            {
                m_achieveObjVfx.SetActive(true);
            }
        }
        else
        {
            if (m_achieveObjVfx != null)
            {
                m_achieveObjVfx.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Adds the Welfare ring effect once; turning the state off destroys it.
    /// </summary>
    public void SetWelfareState(bool state)
    {
        if (state)
        {
            if (m_welfareObjVfx == null)
            {
                m_welfareObjVfx = AddBtnVfx(GetObjByType(TMenuType.Welfare), SkillEffectDepth);
            }
        }
        else
        {
            if (m_welfareObjVfx != null)
            {
                GameObject.Destroy(m_welfareObjVfx);
            }
        }
    }

    /// <summary>
    /// Adds the DailyActive ring effect once; turning the state off destroys it.
    /// </summary>
    public void SetDailyActiveState(bool state)
    {
        if (state)
        {
            if (m_dailyActiveVfx == null)
            {
                m_dailyActiveVfx = AddBtnVfx(GetObjByType(TMenuType.DailyActive), SkillEffectDepth);
            }
        }
        else
        {
            if (m_dailyActiveVfx != null)
            {
                GameObject.Destroy(m_dailyActiveVfx);
            }
        }
    }

    /// <summary>
    /// Sizes the ring 25 units larger than the button's widget in each dimension, so an 80x80
    /// button gets a 105x105 ring. Without a parent or widget, no size is passed.
    /// </summary>
    GameObject AddBtnVfx(GameObject parentObj, int effectDepth = 0)
    {
        Vector2? vfxSize = new Vector2?();
        if (parentObj != null)
        {
            UIWidget wparentObj = parentObj.transform.GetComponent<UIWidget>();
            if (wparentObj != null)
            {
                vfxSize = new Vector2(wparentObj.width + 25, wparentObj.height + 25);
            }
        }
        return UIBtnEffectTool.Instance.AddSkillRingAsChild(parentObj, effectDepth, vfxSize);
    }

    void SceneChanged(int mapid)
    {
        SetMapName(mapid);
    }

    /// <summary>
    /// Opens the experience panel only if it is not already open.
    /// </summary>
    void OnClickExpBtn(GameObject obj)
    {
        if (UIManager.Instance.FindUISceneByType<UseExpPanel>() == null)
        {
            UIManager.Instance.OpenScene<UseExpPanel>("UI/Panel/UseExpPanel/UseExpPanel", true, true);
        }
    }
    /// <summary>
    /// Hides the revival panel, stops the local player's current action and resets its state
    /// machine. A team member on a map of type 1 leaves through the team manager. Special map kinds
    /// hand off to their own managers. Every other map asks for confirmation before sending
    /// U2GS_LeaveCopyMap.
    /// </summary>
    public static void OnClickLeaveCopyMap(GameObject go)
    {
        RevivalPanel.SetPanelActive(false);
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }
        PelnoTra.LocalPlayer lp = scene.GetLocalPlayer();
        if (lp == null)
        {
            return;
        }
        lp.actionCmdController.StopAction();
        lp.fsm.TryTransTo(PelroTo.EntityState._Begin, null);
        Database.Cfgmapsetting scenedenfine = Database.Cfgmapsetting.Get(scene.mapId);
        if (Singleton<NewTeamManager>.Instance.myTeamInfo != null && scenedenfine.type == 1)
        {
            Singleton<NewTeamManager>.Instance.LevelCopy();
            return;
        }
        if (Singleton<Daily.DailyManager>.Instance.IsDisorderedWorld(scenedenfine))//无序大作战地图
        {
            Singleton<DisorderedWorldManager>.Instance.ShowOutTip();
        }
        else if(Singleton<Daily.DailyManager>.Instance.IsBikeRaceMap(scenedenfine))//自行车比赛地图
        {
            Singleton<BikeRaceManager>.Instance.ShowOutTip();
        }
        else if(MapUtil.MapIsBattleRoyale(scenedenfine))
        {
            Singleton<BattleRoyaleManager>.Instance.ShowOutTip();
        }
        else if(Singleton<Daily.DailyManager>.Instance.IsGoldCopyMap(scenedenfine))
        {
            Singleton<MaterialCopyManager>.Instance.ShowOutTip();
        }
        else if(MapUtil.MapIsArena(scenedenfine))
        {
            Singleton<ArenaPanelManager>.Instance.OnClick_GiveUpChallenge();
        }
        else
        {
            ButtonInformation commingBack = new ButtonInformation();
            ButtonInformation comingCancel = new ButtonInformation();
            commingBack.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.C_4);
            // On confirm, closes the revival panel, hides the wake marker, clears the player's
            // behaviour blackboard, then sends the leave request. Cancel shows the revival panel
            // again.
            commingBack.buttonDelegate = (GameObject a) =>
            {
                RevivalPanel.Close();
                MainPanel mainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
                if (mainPanel != null && mainPanel.m_controlSkill != null)
                    mainPanel.m_controlSkill.m_wakeTemp.SetActive(false);

                PelnoTra.PlayerController pc = lp.actionCmdController as PelnoTra.PlayerController;
                PelnoTra.PlayerBT.Blackboard bb = (pc == null) ? null : pc.blackboard;
                if (bb != null)
                {
                    bb.EraseAll();
                }
                Network.Messages.U2GS_LeaveCopyMap cpmap = new Network.Messages.U2GS_LeaveCopyMap();
                Network.Networker.Instance.SendMessage(cpmap);
            };
            comingCancel.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.D_4);
            comingCancel.buttonFunc = () =>
            {
                RevivalPanel.SetPanelActive(true);
            };

            string text = string.Empty;
            // Type 2 with subtype 2 uses the rift text, filled with the rift_cd value (30 seconds
            // when unset) and a newline. Other type 2 maps, type 3 maps and all remaining maps
            // each use their own text.
            if (scenedenfine != null && scenedenfine.type == 2)
            {
                if (scenedenfine.subtype == 2)
                {
                    text = TextManager.GetText_S(TextDef.map_leave_space_holes_comfirm);
                    float cd = Goods.GoodsValue.GetFloat("rift_cd", 30.0f);//秒
                    text = string.Format(text, cd, '\n');
                }
                else
                {
                    text = TextManager.GetText_S(TextDef.map_leave_plane_comfirm);
                }
            }
            else if (scenedenfine != null && scenedenfine.type == 3)
            {
                text = TextManager.GetText_S(TextDef.map_play_leave_comfirm);
            }
            else
            {
                text = TextManager.GetText_S(TextDef.map_copy_leave_comfirm);
            }
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, commingBack, comingCancel, 0, MsgPriority.Low, true, true);
        }
    }
    public GameObject buttonLeaveCopyMap
    {
        get { return m_btnLeaveCopyMap; }
    }

    /// <summary>
    /// Opens the boss battle rank panel only when there is an active scene, the boss battle flag is
    /// 1, and the map has type 3 and subtype 8. When the map has a Belongto value above zero, that
    /// parent map's config is checked instead, one level only. In every other case the panel is
    /// closed.
    /// </summary>
    public void UpdateBossBattleState(Database.Cfgmapsetting map = null)
    {
        bool show = false;
        if (WorldState.activeScene != null)
        {
            if (Singleton<DailyManager>.Instance.m_bossBattleInfo != null && Singleton<DailyManager>.Instance.m_bossBattleInfo.m_flag == 1)
            {
                if (map == null)
                {
                    map = Cfgmapsetting.Get(WorldState.activeScene.mapId);
                }
                if (map != null && map.Belongto > 0)
                {
                    map = Cfgmapsetting.Get(map.Belongto);
                }
                if (map != null && map.type == 3 && map.subtype == 8)
                {
                    show = true;
                }
            }
        }
        if (show)
        {
            BossBattleRankPanel.Open();
        }
        else
        {
            BossBattleRankPanel.Close();
        }
    }

    /// <summary>
    /// True requests the rank data from the server; false closes the rank panel directly.
    /// </summary>
    public void SetKingWarWorldRankState(bool state)
    {
        if (state)
        {
            Network.Messages.U2GS_RequestActivityMapRank request = new Network.Messages.U2GS_RequestActivityMapRank();
            request.m_type = 5;    //王城战总榜
            Network.Networker.Instance.SendMessage(request);
        }
        else
        {
            KingWarWorldRankPanel.Close();
        }
    }

    /// <summary>
    /// Returns null until the panel has loaded.
    /// </summary>
    public UILabel GetTimeLabel()
    {
        if (!base.hasLoaded)
        {
            return null;
        }
        return m_miniMap.transform.FindChild("BackPanel/Time").GetComponent<UILabel>();
    }

    /// <summary>
    /// Both arguments are ignored. The recharge activity button gets one ring effect named "Light",
    /// created the first time an activity exists. Later calls find it by that name and only toggle
    /// it to match HasActivty.
    /// </summary>
    void OnActStateChange(int id, bool isOpen)
    {
        GameObject rechargeActObj = GetObjByType(TMenuType.RechargeActivity);
        if (rechargeActObj)
        {
            bool hasAct = RechargeActivityPanel.HasActivty();
            Transform lightTrans = rechargeActObj.transform.FindChild("Light");
            if ((lightTrans == null) && hasAct)
            {
                GameObject createObj = AddBtnVfx(rechargeActObj.gameObject, SkillEffectDepth);
                if (createObj)
                {
                    createObj.name = "Light";
                    lightTrans = createObj.transform;
                }
            }
            if (lightTrans != null)
            {
                lightTrans.gameObject.SetActive(hasAct);
            }
        }
    }

    /// <summary>
    /// Finds the button's "NewMsg" child. While prompting, it moves to promptSrcPos and its alpha
    /// tween is enabled; otherwise it returns to the origin and the tween is disabled.
    /// </summary>
    void OnGoodsPrompt(TMenuType type, bool isPrompt)
    {
        GameObject obj = GetObjByType(type);
        if (obj != null)
        {
            Transform trans = NGUITools.FindChildComponent<Transform>(obj.transform, "NewMsg");
            if (trans != null)
            {
                trans.localPosition = isPrompt ? promptSrcPos : Vector3.zero;
                trans.GetComponent<TweenAlpha>().enabled = isPrompt;
            }
        }
    }

    /// <summary>
    /// Subtracted from every button's x in SortActiveBtns, so the first button in each row sits at
    /// -25.
    /// </summary>
    float beginOffset = 25.0f;
}
