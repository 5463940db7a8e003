/*
 * Runs a full-screen achievement panel with three views: achievement rows grouped by type, a
 * nickname/title panel and a grid of badges. Open finds or creates the panel. OnUIResLoaded caches
 * the template widgets and subscribes to attribute and red-point changes. OnStart fills the
 * totals, the type-1 rows and the badge grid. Each row and badge is cloned from a hidden template
 * after the template's own labels are rewritten, so the template works like a stamp. The
 * achievement or badge id is appended to each clone's name after an underscore, and the click
 * handlers split it back out to request rewards or open details.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Config;
using Locale;
using PelnoTra;
using Common;
using Database;
using UI;
using Network.Messages;

public class AchievementPanel : MaximizeBasePanel
{
    #region 成就
    /// <summary>
    /// The values 0 to 2 match the keys of the toggle dictionary in SetBeginToggle, so Num matches
    /// no toggle there.
    /// </summary>
    public enum AchiToggleType { Achievement, NickName, Badge, Num }
    /// <summary>
    /// Static, so every panel instance shares it; it is filled from localized text in OnUIResLoaded
    /// before any row can be stamped as done.
    /// </summary>
    private static string DoneStr = string.Empty;
    public static string BadgeDoneStr = string.Empty;
    GameObject m_detailList;
    GameObject m_detailItem;
    GameObject m_typeItem;
    GameObject m_typeList;
    GameObject m_badgeItem;
    GameObject m_badgeList;
    GameObject m_diamondSp;
    /// <summary>
    /// Local y of the first detail row; each later row sits one template height lower.
    /// </summary>
    const int DetailBeginY = 197;
    const int TypeBeginY = 192;
    /// <summary>
    /// Read from the template's Bg sprite and used as the vertical step between rows.
    /// </summary>
    int m_detailItemHeight;
    int m_typeHeight;
    UILabel m_detailName;
    UILabel m_detailPoint;
    UILabel m_detailDiamend;
    UILabel m_detailProcess;            //完成度
    UILabel m_detailDescrip;
    UILabel m_typeName;
    UILabel m_typeHitName;
    UILabel m_hurt;
    UILabel m_survival;
    UILabel m_recover;
    UILabel m_badgePercent;             //勋章完成百分比
    UISprite m_badgeSp;                 //勋章
    UISprite m_badgeBgSp;
    UILabel m_badgeName;
    UIProgressBar m_detailBarExp;       //对应进度条
    UISprite m_rewardPercent;           //以对应可领取百分比
    UIScrollView m_detailScrollView;
    /// <summary>
    /// Holds every cloned detail row so DestoryDetailList can remove them before a rebuild.
    /// </summary>
    List<GameObject> m_cacheDetailList = new List<GameObject>();
    /// <summary>
    /// Entry i is the sub-toggle for achievement type i + 1 and for red-point index i + 1.
    /// </summary>
    List<GameObject> m_cacheTypeList = new List<GameObject>();

    UILabel m_totalDiamendsCount;       //累计已获得的钻石与总钻石量的比例
    UILabel m_totalPointsCount;     //获得积分情况
    /// <summary>
    /// One-based type id; Reset rebuilds the list for this type.
    /// </summary>
    int m_currentType = 1;
    Transform m_achievePanel;
    GameObject m_nicknamePanel;
    public List<AchievementManager.AchieveItem> m_achieveList;

    int m_achiPoints;                             //成就积分
    int m_diamends;                               //钻石
    const int PropertyRatio = 100;                  //乘以100 显示成 100%

    /// <summary>
    /// Badges per grid row, so badge i lands in column i % 4 and row i / 4.
    /// </summary>
    const int MaxBadgeRowNum = 4;

    /// <summary>
    /// 用以区分哪类钻石已点击
    /// </summary>
    List<int> m_diamondEnableFlag = new List<int>();
    /// <summary>
    /// Used as the factor 100 for percentages and as the divisor that turns achievement points into
    /// a displayed percent.
    /// </summary>
    const float SpriteGrayColor = 100;

    System.Action mAction;

    /// <summary>
    /// Shows a prompt and returns null while the achievement menu is locked; otherwise reactivates
    /// an existing panel or opens the prefab.
    /// </summary>
    public static AchievementPanel Open()
    {
        if (!MainMenuPanel.IsMenuActive(TMenuType.Achievement))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
                Locale.TextManager.GetText_S(Locale.TextDef.personality_noPicFunc), 
                null, null, 0, 
                MsgPriority.Low, 
                true, 
                true);
            return null;
        }

        var panel = Common.UIManager.Instance.FindUISceneByType<AchievementPanel>(true);
        if (panel == null) panel = Common.UIManager.Instance.OpenScene<AchievementPanel>(
                "UI/Panel/AchievementPanel/AchievementPanel",
                true,
                false);
        else panel.gameObject.SetActive(true);
        return panel;
    }

    public static void Close()
    {
        // Does nothing when no panel is found.
        var panel = Common.UIManager.Instance.FindUISceneByType<AchievementPanel>(false);
        if (panel != null)
            Common.UIManager.Instance.CloseScene(panel, true);
    }

    /// <summary>
    /// Caches template widgets and labels by child path, so the prefab's hierarchy must keep these
    /// names.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        // These strings must be loaded before SetDetailList marks rows as done or SetBadgeList
        // writes percentages.
        DoneStr = Locale.TextManager.GetText_S(Locale.TextDef.common_doneStr);
        BadgeDoneStr = Locale.TextManager.GetText_S(Locale.TextDef.common_done);

        Transform offset = m_panelOffset.FindChild("Anchor/Offset");
        offset.Find("TitleLimitePanel").gameObject.AddComponent<TitleLimitePanel>();
        offset.Find("DetailItem").gameObject.AddComponent<DiamondMoveCurve>();
        m_achievePanel = offset.Find("AchievePanel");
        m_nicknamePanel = offset.Find("NicknamePanel").gameObject;
        if(m_nicknamePanel != null)
        {
            m_nicknamePanel.AddComponent<TitleSystemPanel>();
        }
        m_detailList = offset.FindChild("AchievePanel/DetailList").gameObject;
        m_detailScrollView = m_detailList.GetComponent<UIScrollView>();
        m_typeList = offset.FindChild("AchievePanel/TypeList").gameObject;
        m_diamondSp = offset.FindChild("AchievePanel/Labels/DiamdSp").gameObject;
        m_badgeList = offset.FindChild("BadgePanel/BadgeList").gameObject;

        m_detailItem = offset.FindChild("DetailItem").gameObject;
        Transform item = m_detailItem.transform;
        m_detailName = item.FindChildComponent<UILabel>("AchieveName");
        m_detailProcess = item.FindChildComponent<UILabel>("AchieveName/Bar/Label");
        m_detailDiamend = item.FindChildComponent<UILabel>("DiamdFrame/Label");
        m_detailPoint = item.FindChildComponent<UILabel>("PointFrame/Label");
        m_rewardPercent = item.FindChildComponent<UISprite>("PointFrame/Percent");
        m_detailDescrip = item.FindChildComponent<UILabel>("Description");
        m_detailBarExp = item.FindChildComponent<UIProgressBar>("AchieveName/Bar/Sprite");
        // The row height comes from the template's background sprite, so resizing that sprite
        // changes the row spacing.
        m_detailItemHeight = m_detailItem.transform.FindChild("Bg").GetComponent<UISprite>().height;

        m_typeItem = offset.FindChild("TypeItem").gameObject;
        m_typeName = m_typeItem.transform.FindChild("TypeName").GetComponent<UILabel>();
        m_typeHitName = m_typeItem.transform.FindChild("Light/TypeName").GetComponent<UILabel>();
        m_typeHeight = m_typeItem.transform.FindChild("Bg").GetComponent<UISprite>().height;

        m_badgeItem = offset.FindChild("BadgeItem").gameObject;
        m_badgeName = m_badgeItem.transform.FindChild("Name").GetComponent<UILabel>();
        m_badgePercent = m_badgeItem.transform.FindChild("Percent").GetComponent<UILabel>();
        m_badgeSp = m_badgeItem.transform.FindChild("Badge").GetComponent<UISprite>();
        m_badgeBgSp = m_badgeItem.transform.FindChild("BadgeBg").GetComponent<UISprite>();

        Transform labels = offset.FindChild("AchievePanel/Labels");
        m_totalDiamendsCount = labels.FindChild("GetDiamdNum").GetComponent<UILabel>();
        m_totalPointsCount = labels.FindChild("AchieveNum").GetComponent<UILabel>();

        Transform property = offset.FindChild("AchievePanel/AchieveProperty");
        m_hurt = property.FindChild("Hurt/From").GetComponent<UILabel>();
        m_survival = property.FindChild("Survival/From").GetComponent<UILabel>();
        m_recover = property.FindChild("Recover/From").GetComponent<UILabel>();

        // This subscription is removed in OnPreDestroy.
        Game.Sig.property.slot_AttributeChange_int += OnPointsChanged;

        // Created before any reward click can bind it; OnPreDestroy stops its effects.
        vfxCont = new PelroTo.VFX.BindVFXContainer();

        // Selects the second sub-toggle of the first main toggle when the panel opens.
        SetTypeList();

        // The callback is removed in OnPreDestroy. The four calls below set the current states
        // right away. ChangeRedPointState indexes m_cacheTypeList, so CreateDynamicToggle must
        // have added at least four sub-toggles by now.
        RedPointManager.Instance.AddRedPointUpdateUI(UpdateRedPoint, RedPointType.BraveRoad, RedPointType.EndlessWealth, RedPointType.Peak_of_perfection, RedPointType.Sociality);
        UpdateRedPoint(RedPointType.BraveRoad);
        UpdateRedPoint(RedPointType.EndlessWealth);
        UpdateRedPoint(RedPointType.Peak_of_perfection);
        UpdateRedPoint(RedPointType.Sociality); 
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Points are read from the player before SetAchieveInfo writes them, and type 1 matches
        // the starting value of m_currentType.
        IniAchieveInfo();
        SetAchieveInfo();

        
        m_achieveList = AchievementManager.Instance.GetOrdedSchedulesByType(1);

        SetDetailList();
        SetBadgeInfo();

        SetBadgeList();
    }
    
                                            
    /// <summary>
    /// 刷新红点
    /// </summary>
    /// <param name="type"></param>
    private void UpdateRedPoint(RedPointType type)
    {
          // Maps each red-point type to a one-based sub-toggle index; other types are ignored.
          switch (type)
	            {
		            case (RedPointType.BraveRoad):
                        ChangeRedPointState(1,RedPointManager.Instance.GetRedPointState(RedPointType.BraveRoad));
                        break;
                    case (RedPointType.EndlessWealth):
                        ChangeRedPointState(2,RedPointManager.Instance.GetRedPointState(RedPointType.EndlessWealth));
                        break;
                    case (RedPointType.Peak_of_perfection):
                        ChangeRedPointState(3,RedPointManager.Instance.GetRedPointState(RedPointType.Peak_of_perfection));
                        break;
                    case (RedPointType.Sociality):
                        ChangeRedPointState(4,RedPointManager.Instance.GetRedPointState(RedPointType.Sociality));
                        break;
                    default:
                        break;
	            }
    }


    private void SetBadgeInfo()
    {
        Transform badgeobj = m_panelOffset.FindChild("Anchor/Offset/BadgePanel");
        int total = AchievementManager.Instance.BadgesTotalCount;
        int current = AchievementManager.Instance.BadgesCurrentCount;
        badgeobj.FindChild("ObjectNum").GetComponent<UILabel>().text = current.ToString();
        // For example, 3 of 8 badges gives 3 / 8 * 100 = 37.5, which rounds up to show "38 %".
        float badgePercent = Mathf.Ceil(current/(float)total*SpriteGrayColor);
        badgeobj.FindChild("TotalPercent").GetComponent<UILabel>().text = Common.StringUtils.CombineString(badgePercent.ToString()," %");
    }

    /// <summary>
    /// For each badge, the template's labels and sprites are rewritten, the template is cloned into
    /// the grid, and a click handler is attached to the clone.
    /// </summary>
    private void SetBadgeList()
    {
        List<AchievementManager.BadgeItem> all = AchievementManager.Instance.GetAllBadgeItems();
        int col = 0;
        int row = 0;
        for (int i = 0; i < all.Count; i++)
        {
            int totalcount = all[i].m_badgeInfo.GetItems().Count;
            List<uint> completeds = null;
            // Completed entries are keyed by the badge's map id; a missing entry counts as zero
            // completed.
            AchievementManager.Instance.m_dicBadge.TryGetValue(all[i].m_badgeInfo.map, out completeds);
            int currentCount = 0;
            if (completeds!= null)
            {
                currentCount = completeds.Count;
            }

            float percent = currentCount / (float)totalcount;

            m_badgePercent.text = Common.StringUtils.CombineString(BadgeDoneStr, Mathf.Ceil(percent * SpriteGrayColor).ToString(), " %");
            m_badgeName.text = all[i].m_badgeInfo.describe;
            m_badgeSp.spriteName = all[i].m_badgeInfo.pic;
            m_badgeSp.MakePixelPerfect();

            m_badgeBgSp.spriteName = all[i].m_badgeInfo.pic;
            m_badgeBgSp.MakePixelPerfect();
            // The background copy of the badge sprite fills the uncompleted share: 1 of 4 done
            // gives a fill of 0.75.
            m_badgeBgSp.fillAmount = Mathf.Clamp01( 1- percent);
            GameObject badgeObject = NGUITools.AddChild(m_badgeList, m_badgeItem);

            col = i % MaxBadgeRowNum;
            row = i / MaxBadgeRowNum;

            // Column step 203 and row step -202 from (-305, 101); badge 5 is at column 1, row 1,
            // so it sits at (-102, -101).
            badgeObject.transform.localPosition = new Vector3(-305 + col * 203, 101 + row * -202, 0);
            // OnClickBadge parses the map id back out of this name.
            badgeObject.name = Common.StringUtils.CombineString("BadgeItem_", all[i].m_badgeInfo.map.ToString());

            UIEventListener.Get(badgeObject).onClick += OnClickBadge;
        }
    }

    /// <summary>
    /// Any attribute change on the local player re-reads achievement points from its properties
    /// instead of using the passed value; changes on other characters are ignored.
    /// </summary>
    void OnPointsChanged(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.IsLocalPlayer())
        {
            m_achiPoints = character.props.GetBaseProp<int>(RolebaseAttribute.PriProp_Achieve);
            SetAchieveInfo();
        }
    }

    /// <summary>
    /// With no active scene, both fields keep their previous values, which are zero on first open.
    /// </summary>
    void IniAchieveInfo()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            PelnoTra.LocalPlayer lp = scene.GetLocalPlayer();
            m_achiPoints = lp.props.GetBaseProp<int>(RolebaseAttribute.PriProp_Achieve);
            m_diamends = AchievementManager.Instance.m_diamends;
        }
    }

    /// <summary>
    /// Writes the diamond and point totals against the configured maximums, plus the derived
    /// attribute percentage.
    /// </summary>
    void SetAchieveInfo()
    {
        m_totalDiamendsCount.text = Common.StringUtils.CombineString(
            m_diamends.ToString(),
            "/",
            Cfgachievement.TotalDiamend.ToString());


        m_totalPointsCount.text = Common.StringUtils.CombineString(
            m_achiPoints.ToString(),
            "/",
            Cfgachievement.TotalPoints.ToString());
        // Points divided by 100 are shown as a percent: 250 points shows "2.5 %" on all three
        // attribute labels.
        float percent = m_achiPoints / SpriteGrayColor;
        m_hurt.text = Common.StringUtils.CombineString(percent.ToString(), " %");
        m_survival.text = Common.StringUtils.CombineString(percent.ToString(), " %");
        m_recover.text = Common.StringUtils.CombineString(percent.ToString(), " %");

        if (m_panelOffset != null)
        {
            // The bottom bar shows the same points total, in the form "points/total".
            GameUtil.GetComponent<UILabel>(m_panelOffset, "Anchor/Offset/AchievePanel/buttomPanel/back/num").text 
                = string.Format("{0}/{1}",m_achiPoints,Database.Cfgachievement.TotalPoints.ToString());
        }
    }

    /// <summary>
    /// Re-reads diamonds and points from AchievementManager rather than from player properties,
    /// then rebuilds the rows for the current type.
    /// </summary>
    public void Reset()
    {
        m_diamends = AchievementManager.Instance.m_diamends;
        m_achiPoints = AchievementManager.Instance.m_achievePoints;
        SetAchieveInfo();
        ResetCanRequestLogo();
        m_achieveList = AchievementManager.Instance.GetOrdedSchedulesByType(m_currentType);

        DestoryDetailList();
        SetDetailList();
        // Clearing the ids lets the diamond burst play again for any row.
        m_diamondEnableFlag.Clear();


        UpdateRedPoint(RedPointType.BraveRoad);
        UpdateRedPoint(RedPointType.EndlessWealth);
        UpdateRedPoint(RedPointType.Peak_of_perfection);
        UpdateRedPoint(RedPointType.Sociality);
    }
    /// <summary>
    /// Each clone is detached and hidden before Destroy. Unity only destroys it at the end of the
    /// frame, so without this the grid reposition in SetDetailList would still place the old rows.
    /// </summary>
    void DestoryDetailList()
    {
        for (int i = 0; i < m_cacheDetailList.Count; i++)
        {
            m_cacheDetailList[i].transform.parent = null;
            m_cacheDetailList[i].SetActive(false);
            UnityEngine.Object.Destroy(m_cacheDetailList[i]);
        }
        m_cacheDetailList.Clear();
    }

    /// <summary>
    /// 设置详细样例外观
    /// </summary>
    void SetItemExample(AchievementManager.AchieveItem aItem)
    {
        m_detailName.text = aItem.m_name;
        if (m_detailName.text == "女神禁闭室")
        {

            print("");
        }
        else if (m_detailName.text == "等级")
        {
            print("");
        }

        m_detailDiamend.text = aItem.m_diamend.ToString();
        m_detailPoint.text = aItem.m_point.ToString();
        m_detailDescrip.text = aItem.m_description;
        // The reward marker fills by rewarded steps over total steps: RewardStep 2 of m_totalStep
        // 5 fills 0.4.
        float percent = Mathf.Clamp01((aItem.RewardStep) / ((float)( aItem.m_totalStep)));
        m_rewardPercent.fillAmount = percent;
        float experience = 0;
        // A reward id below the completed id means a finished step is waiting to be claimed, so
        // the bar shows full.
        if (aItem.m_schedule.m_scheduleRewardID < aItem.m_schedule.m_scheduleCompleteID)
        {
            experience = 1;
        }
        else
        {
            experience = (float)aItem.CompleteNum / aItem.TargetNum;
        }

        // A negative ratio, such as one from a TargetNum of -1, is shown as a full bar.
        experience = experience >= 0 ? experience : 1;
        float progress = Mathf.Clamp01(experience);
        m_detailBarExp.value = progress;
        // Rounds down: a progress of 0.456 shows "45%".
        m_detailProcess.text = Common.StringUtils.CombineString(Mathf.Floor(progress * SpriteGrayColor).ToString(), "%");

    }

    /// <summary>
    /// index is one-based. SubState records each type's state, and the main achievement toggle
    /// shows its prompt while any type has one.
    /// </summary>
    public void ChangeRedPointState(int index, bool state)
    {
        GameObject subParent = m_cacheTypeList[index - 1];

        subParent.transform.FindChild("Prompt").gameObject.SetActive(state);

        GameObject parent = m_mainToggleList.FindChild("AchieveTog").gameObject;

        SubState[index] = state;
        parent.transform.FindChild("Prompt").gameObject.SetActive(SubState.ContainsValue(true));
        
    }

    /// <summary>
    /// The flag's parent is a detail row named with an underscore and the achievement id.
    /// </summary>
    void OnClickAcquireFlag(GameObject go)
    {
        int achieveId = 0;
        int.TryParse(go.transform.parent.name.Split('_')[1], out achieveId);
        AchieveSchedule item = null;
        AchievementManager.Instance.DicSchedule.TryGetValue(achieveId,out item);

        if(item != null)
        {
            Cfgachievement achieveInfo = Cfgachievement.Get(achieveId);
            Cfgtitlesystem titleSystemInfo = Cfgtitlesystem.Get(achieveInfo.GetTitleIndex());
            // The title step stored in the config is zero-based, so the title counts as earned
            // only once the reward id reaches that step plus one.
            int titleStepIndex = achieveInfo.GetTitleStepIndex() + 1;

            // For example, with a title step index of 2, a reward id of 2 or lower still shows the
            // hint; a reward id of 3 shows nothing.
            if (item.m_scheduleRewardID < titleStepIndex)
            {
                int index = achieveInfo.GetTitleStepIndex();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                  MsgType.SystemMsg,
                  Common.StringUtils.CombineString(achieveInfo.Getdescription(index),
                  "，" + Locale.TextManager.GetText_S(Locale.TextDef.common_to_obtain_the_title) + "：\n",
                  "\"", titleSystemInfo.title, "\""),
                  null,
                  null,
                  0,
                  MsgPriority.Low,
                  true,
                  true);
            }     

        }
    }



    /// <summary>
    /// For each item, the template is stamped with that item's data and cloned. The clone is named
    /// with the id, given a diamond reward icon, and set to one of three states: claimable, fully
    /// done, or in progress.
    /// </summary>
    private void SetDetailList()
    {
        if(m_achieveList!=null)
        {
            AchievementManager.AchieveItem itemExample = null;
            for (int i = 0; i < m_achieveList.Count; i++)
            {
                itemExample = m_achieveList[i];
                itemExample.hadClick = false;
                SetItemExample(itemExample);
                GameObject newItem = NGUITools.AddChild(m_detailList, m_detailItem);

                // Row i is placed at y = 197 - height * i, and the grid is repositioned after the
                // loop.
                newItem.transform.localPosition = new Vector3(13, DetailBeginY - m_detailItemHeight * i);

                newItem.name = Common.StringUtils.CombineString(newItem.name, "_", m_achieveList[i].Id.ToString());
         
                GameObject button = newItem.transform.FindChild("Button").gameObject;
                GameObject acquireFlag = newItem.transform.FindChild("AcquireFlag").gameObject;
                GameObject clickBg = newItem.transform.Find("AchievmentBg").gameObject;
                GameObject bar = newItem.transform.Find("AchieveName/Bar").gameObject;
                GameObject over = newItem.transform.Find("over").gameObject;
                UIGrid sItemGrid = newItem.GetComponentInChildren<UIGrid>();
                // The diamond reward icon gets raised depths so its frame, icon and count draw
                // above the row.
                GameObject clone = ItemSet.SetItem(sItemGrid.gameObject, 3, (uint)itemExample.m_diamend, false, false);
                clone.GetComponent<UISprite>().depth = 29;
                clone.GetComponent<UISprite>().spriteName = "Head_bg_0";
                GameUtil.GetComponent<UISprite>(clone, "Icon").depth = 32;
                GameUtil.GetComponent<UILabel>(clone, "Num").depth = 34;
                sItemGrid.Reposition();
                

                clickBg.SetActive(false);
                UIEventListener.Get(acquireFlag).onClick += OnClickAcquireFlag;
   

                // More steps are completed than rewarded, so the row shows its claim button, and
                // that button carries the item as its click parameter.
                if (itemExample.CompleteID > itemExample.RewardStep)
                {
                    clickBg.SetActive(true);
                    UIEventListener.Get(newItem.transform.Find("Button").gameObject).onClick += OnClickGetAchievementButton;
                    UIEventListener.Get(newItem.transform.Find("Button").gameObject).parameter = itemExample;
                    bar.SetActive(false);
                    button.SetActive(true);
                    over.SetActive(false);
                }
                else if (itemExample.CompleteID == itemExample.RewardStep && itemExample.TargetNum == -1)
                {
                    UILabel lbl = button.GetComponent<UILabel>();
                    lbl.text = DoneStr;
                    lbl.transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
                    lbl.color = new Color32(0x50, 0x72, 0x24, 0xff);
                    // Removing the collider stops the stamped label from taking clicks.
                    UnityEngine.Object.Destroy(button.GetComponent<BoxCollider>());
                    button.transform.Find("SelectBg").gameObject.SetActive(false);
                    button.SetActive(false);
                    bar.SetActive(false);
                    over.SetActive(true);
                }
                else
                {
                    button.SetActive(false);
                    clickBg.SetActive(false);
                    over.SetActive(false);
                }
                SetTitleState(acquireFlag, itemExample);
                m_cacheDetailList.Add(newItem);
            }
            m_detailList.GetComponent<UIGrid>().Reposition();
        }
        
    }

    /// <summary>
    /// Does nothing when the achievement has no config entry.
    /// </summary>
    void SetTitleState(GameObject titleStar, AchievementManager.AchieveItem item)
    {
        Cfgachievement achieveInfo = Cfgachievement.Get(item.Id);
        UISprite sp = titleStar.GetComponent<UISprite>();
        if (achieveInfo != null)
        {
            int index = achieveInfo.GetTitleStepIndex();
            // The title star is grey while rewards are below the title step and white when they
            // equal it. It is hidden once rewards pass that step or when the achievement grants no
            // title.
            if (index != -1)
            {
                if (item.RewardStep < index)
                {
                    // 100 / 256 is about 0.39, a dimmed grey.
                    sp.color = new Color(100f / 256, 100f / 256, 100f / 256, 1);
                }
                else if (item.RewardStep == index)
                {
                    sp.color = new Color(1, 1, 1, 1);
                }
                else
                {
                    titleStar.SetActive(false);
                }
            }
            else
            {
                titleStar.SetActive(false);
            }
        }
    }

    void ResetCanRequestLogo()
    {

    }



    /// <summary>
    /// Keys 1 to 4 match the red-point indices used by UpdateRedPoint.
    /// </summary>
    Dictionary<int, bool> SubState = new Dictionary<int, bool>()
    {
        {1,false},
        {2,false},
        {3,false},
        {4,false},
    };
    

    /// <summary>
    /// Adds one sub-toggle per type name, in array order, so position i in m_cacheTypeList stands
    /// for type i + 1.
    /// </summary>
    protected override void CreateDynamicToggle()
    {
        base.CreateDynamicToggle();

        GameObject subListParent = m_mainToggleList.FindChild("AchieveTog/SubList").gameObject;
        string[] names = AchievementManager.Instance.m_typeNames;
        for (int i = 0; i < names.Length; i++)
        {
            GameObject subTog = NGUITools.AddChild(subListParent, m_subToggleClone);
            GameUtil.GetComponent<UILabel>(subTog, "Name").text = names[i];
            GameUtil.GetComponent<UILabel>(subTog, "Check/Name").text = names[i];
            // The sub-toggle is named by its zero-based index.
            subTog.name = i.ToString();
            m_cacheTypeList.Add(subTog);
            UIEventListener.Get(subTog).onClick += OnClickTypeItem;
            if (i == 0)
            {
                UpdateToggleLblColor();
            }
        }

    }

    void SetTypeList()
    {
        // Assumes the first main toggle holds the achievement sub-list and that it has at least
        // two children.
        Transform toggle = m_mainToggleList.GetChild(0);
        OnClick_MainToggle(toggle.gameObject);
        toggle.Find("SubList").GetChild(1).GetComponent<UIToggle>().value = true;
    }


    /// <summary>
    /// Loads the list for the clicked type, shows the achievement view over the nickname view,
    /// scrolls back to the top and rebuilds the rows.
    /// </summary>
    void OnClickTypeItem(GameObject go)
    {
        int index = m_cacheTypeList.FindIndex(t => t == go);
        if (index != -1)
        {
            m_achieveList = AchievementManager.Instance.GetOrdedSchedulesByType(index+1);

            m_currentType = index + 1;

            m_achievePanel.gameObject.SetActive(true);
            m_nicknamePanel.SetActive(false);
            
            m_detailScrollView.ResetPosition();
            DestoryDetailList();

            SetDetailList();

            UpdateToggleLblColor();
    
        }
    }

    void UpdateToggleLblColor()
    {
        
    }


    Color selectColor = new Color(255 / 255f, 237 / 255f, 189 / 255f);
    Color normalColor = new Color(124 / 255f, 82 / 255f, 36 / 255f);
    /// <summary>
    /// hadClick blocks repeat requests from the same row until SetDetailList clears the flag on the
    /// next rebuild.
    /// </summary>
    void OnClickGetAchievementButton(GameObject go)
    {
        AchievementManager.AchieveItem aItem = UIEventListener.Get(go).parameter as AchievementManager.AchieveItem;
        if (aItem != null)//是否之前领取过
        {
            if (aItem.hadClick)
            {
                return;
            }
            else
            {
                aItem.hadClick = !aItem.hadClick;
            }
        }
        // The button's parent is the row; its name holds the achievement id after the underscore.
        GameObject parentClickItem = go.transform.parent.gameObject;
        string[] varss = parentClickItem.name.Split('_');
        int id = 0;
        int.TryParse(varss[1], out id);
        vfxCont.Bind(parentClickItem.transform);
        // The effect and the ten diamond curves play only once per id until Reset clears
        // m_diamondEnableFlag.
        if (!m_diamondEnableFlag.Contains(id))
        {
            vfxCont.StopAll();
            Transform button = parentClickItem.transform.Find("Button");
            Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/vfx_25_52", button.position, LayerMask.NameToLayer("UITop"), null, 1f, 1f, false, true);
            m_diamondEnableFlag.Add(id);
            for (int i = 0; i < 10; ++i)
            {
                // Each added component is given the panel's diamond icon as its end object and
                // started at once.
                DiamondMoveCurve diamondMoveCurve = parentClickItem.AddComponent<DiamondMoveCurve>();
                diamondMoveCurve.m_endObj = m_diamondSp;
                diamondMoveCurve.Begin();

            }
        }
        string[] vars = parentClickItem.transform.name.Split('_');
        if (vars != null && vars.Length > 1)
        {
            int achieveId = 0;
            int.TryParse(vars[1], out achieveId);

            // The reward request is sent even when the burst is skipped.
            AchievementManager.Instance.RequestAchieveValue(achieveId);
        }
    }

    /// <summary>
    /// The badge map id defaults to 0 when the name has no underscore.
    /// </summary>
    void OnClickBadge(GameObject go)
    {
        string[] vars = go.name.Split('_');
        int id = 0;
        if (vars != null && vars.Length > 1)
        {
            int.TryParse(vars[1], out id);
        }
        BadgeObjectPanel.Open(id);
    }

    protected override void OnClick_MainToggle(GameObject go)
    {
        base.OnClick_MainToggle(go);

        // Switching to any other main toggle hides the achievement view.
        if (go.name != "AchieveTog")
        {
            m_achievePanel.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Only the toggle whose key equals the enum value is marked as starting active, so Num leaves
    /// all three inactive.
    /// </summary>
    public void SetBeginToggle(AchiToggleType achiType)
    {
        Transform togglesParent = m_publicUI.FindChild("Toggles");
        Dictionary<int, UIToggle> togglesDic = new Dictionary<int, UIToggle>
        {
            {0,togglesParent.FindChild("AchieveTog").GetComponent<UIToggle>()},
            {1,togglesParent.FindChild("NicknameTog").GetComponent<UIToggle>()},
            {2,togglesParent.FindChild("BadgeTog").GetComponent<UIToggle>()}
        };
        foreach (KeyValuePair<int, UIToggle> item in togglesDic)
        {
            if (item.Key == (int)achiType)
            {
                item.Value.startsActive = true;
            }
            else
            {
                item.Value.startsActive = false;
            }
        }
    }
    
    PelroTo.VFX.BindVFXContainer vfxCont;
    /// <summary>
    /// Clones the diamond template under the diamond layer at a world position and resets its scale
    /// to 1.
    /// </summary>
    public GameObject CopyDiamondGameObject(Vector3 startPos)
    {
        GameObject diamondObject = m_panelOffset.FindChild("Anchor/Offset/CopyDiamond").gameObject;
        GameObject copyDiamon = NGUITools.AddChild(m_panelOffset.FindChild("Anchor/Offset/DiamodPanel").gameObject, diamondObject);
        copyDiamon.transform.position = startPos;
        copyDiamon.transform.localScale = new Vector3(1f, 1f, 1f);
        return copyDiamon;
    }
    /// <summary>
    /// Undoes the two subscriptions made in OnUIResLoaded and stops any effects still bound to the
    /// container.
    /// </summary>
    protected override void OnPreDestroy()
    {
        RedPointManager.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.BraveRoad, RedPointType.EndlessWealth, RedPointType.Peak_of_perfection, RedPointType.Sociality);
        Game.Sig.property.slot_AttributeChange_int -= OnPointsChanged;

        vfxCont.StopAll();
    }
    #endregion
}
