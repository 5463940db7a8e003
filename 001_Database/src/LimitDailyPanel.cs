/*
 * Lists the limited-time dailies that are active, shows the description and rewards of the
 * selected one, and lets the player join it. On resource load every daily goes through
 * ChangeDailyInfo, the active limit activities are kept, sorted by state and built as rows from a
 * template. Clicking a row fills the award grid and sets the join button. The static m_SelectDaily
 * can preselect a row, which GuideList scrolls to and highlights for a while. Joining hands the
 * daily to the daily manager and closes the enclosing NewDailyPanel.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Network;
using Network.Messages;
using PelnoTra;
using Database;

public class LimitDailyPanel : UIScene
{
    private GameObject tmp;
    private UIGrid grid;
    private UIScrollView gridScroll;

    private GameObject awardTmp;
    private UIGrid awardGrid;
    private UILabel desc;
    /// <summary>
    /// The BG object of the selected row; ClickDaily moves the sibling "select" marker and
    /// ClickJion reads the DailyInfo stored on it.
    /// </summary>
    private GameObject currentClickDaily;

    private GameObject m_jionBtn;
    private List<LimitDailyInfo> m_ListLimitDaily = new List<LimitDailyInfo>();
    /// <summary>
    /// Static so callers can choose a row before the panel is built; InitList and GuideList read
    /// it, and GuideList sets it back to Undefine.
    /// </summary>
    public static Daily.DailyType m_SelectDaily;
    /// <summary>
    /// Pairs a runtime daily with the first activity config whose DailyInterfaceid equals its type;
    /// the config is null when none matches.
    /// </summary>
    public class LimitDailyInfo
    {
        public Daily.DailyInfo daily;
        public Cfgactivity cfgActivity;
        public LimitDailyInfo(Daily.DailyInfo daily, Cfgactivity activity)
        {
            this.daily = daily;
            this.cfgActivity = activity;
        }
    }
    protected override void OnUIResLoaded()
    {
        tmp = rootTransform.Find("tmp").gameObject;
        grid = this.rootTransform.Find("dailys/grid").GetComponent<UIGrid>();
        m_jionBtn = this.rootTransform.Find("awards/btn").gameObject;
        gridScroll = this.rootTransform.Find("dailys").GetComponent<UIScrollView>();
        awardTmp = this.rootTransform.Find("awards/awards/tmp").gameObject;
        awardGrid = this.rootTransform.Find("awards/awards/grid").GetComponent<UIGrid>();
        desc = this.rootTransform.Find("awards/desc/value").GetComponent<UILabel>();

        // Every daily is passed to ChangeDailyInfo with -1 in its own loop, so each call has run
        // before the filter loop below checks IsDailyActive.
        for (int i = 0; i < Singleton<Daily.DailyManager>.Instance.m_dailyInfo.Count; i++)
        {
            Daily.DailyManager.Instance.ChangeDailyInfo(Singleton<Daily.DailyManager>.Instance.m_dailyInfo[i].type, -1);
        }
        for (int i = 0; i < Singleton<Daily.DailyManager>.Instance.m_dailyInfo.Count; i++)
        {
            bool bIsActive = Singleton<Daily.DailyManager>.Instance.IsDailyActive((int)Singleton<Daily.DailyManager>.Instance.m_dailyInfo[i].type);
            Daily.DailyInfo info = Singleton<Daily.DailyManager>.Instance.m_dailyInfo[i];
            // Only entries that are both limit activities and active are listed.
            if (info.isLimitActivity && bIsActive)
            {
                Cfgactivity ca = GetCfgActivity((int)info.type);
                LimitDailyInfo ldi = new LimitDailyInfo(info, ca);
                m_ListLimitDaily.Add(ldi);
            }
            
        }
        m_ListLimitDaily.Sort(SortLimitDaily);
        InitList(m_ListLimitDaily, grid.gameObject, tmp, gridScroll, true);
        UIEventListener.Get(m_jionBtn).onClick += new UIEventListener.VoidDelegate(ClickJion);
        GuideList();
    }

    /// <summary>
    /// Sorts by descending state because l2 is compared to l1: state 2 sorts before state 1.
    /// List.Sort is not stable, so entries with equal states may change order.
    /// </summary>
    private int SortLimitDaily(LimitDailyInfo l1 ,LimitDailyInfo l2)
    {
        return l2.daily.state.CompareTo(l1.daily.state);
    }
 
    /// <summary>
    /// Adds one row per limit daily under parent from template mTmp, skipping entries with no index
    /// config or no runtime info, then repositions the grid. Each row's BG carries its DailyInfo
    /// for clicks and scrolls the given view when dragged. With nothing preselected the row at
    /// index 0 is clicked; otherwise the row whose type matches m_SelectDaily is clicked and its
    /// index kept for GuideList.
    /// </summary>
    private void InitList(List<LimitDailyInfo> DailyList, GameObject parent, GameObject mTmp, UIScrollView scroll, bool firstClick = false)
    {
        int roleLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        Transform child = null;
        Daily.DailyInfo daily = null;
        for (int i = 0; i < DailyList.Count; i++)
        {
            LimitDailyInfo ldi = DailyList[i];
            if (ldi.daily.isLimitActivity)
            {
                Cfgdailyinterface_index info = Cfgdailyinterface_index.Get((int)ldi.daily.type);
                if (info == null)
                {
                    continue;
                }
                daily = Daily.DailyManager.Instance.GetDailyInfo(ldi.daily.type);
                if (daily == null)
                {
                    continue;
                }
                GameObject cld = NGUITools.AddChild(parent, mTmp);
                cld.SetActive(true);
                // The row takes the daily type as its name.
                cld.name = ldi.daily.type.ToString();
                child = cld.transform;
                GameObject BG = child.Find("BG").gameObject;
                UICustomDataHolder.Get(BG).data = ldi.daily;
                UIEventListener.Get(BG).onClick = ClickDaily;
                BG.GetComponent<UIDragScrollView>().scrollView = scroll;
                CfgDailyInterface cinfo = CfgDailyInterface.Get((int)ldi.daily.type);

                child.Find("Name").GetComponent<UISprite>().spriteName = string.Format("ActiveName_" + info.activity_icon);
                child.Find("times/LevelCount/value").GetComponent<UIArrayTexture>().SetStrContent(cinfo.level.ToString(), Color.white, '!');
                // The mask covers rows whose state is below 1.
                child.Find("mask").gameObject.SetActive(daily.state < 1);
                child.Find("times/TimeCount/value").GetComponent<UILabel>().text = info.begintime;

                // Shows the child under Type whose name is the state number; if none exists
                // nothing changes.
                Transform trans = child.Find("Type/" + daily.state);
                if (trans != null)
                {
                    trans.gameObject.SetActive(true);
                }

                AddTextrue("Textures/DailyPanelImage/Daily_" + info.activity_icon, child.FindChild("Texture")); 
                // i counts list entries, skipped ones included, so if entry 0 was skipped this
                // branch clicks no row.
                if (i == 0 && m_SelectDaily == Daily.DailyType.Undefine)
                {
                    ClickDaily(BG);
                }
                else if (m_SelectDaily == ldi.daily.type)
                {
                    ClickDaily(BG);
                    guideindex = i;
                }
            }

        }
        parent.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// Stays -1 when no row matched the preselected daily; GuideList then only clears the
    /// selection.
    /// </summary>
    int guideindex = -1;
    private int guideTimeriD = 0;
    /// <summary>
    /// Scrolls the list so the preselected row is visible, then plays a scale tween on its select
    /// marker for 2.4 seconds with the scroll view disabled. Example: guideindex 5 moves the list
    /// by (5 - 3) * -500 = -1000; guideindex 7 would give -2000, clamped to -1329. Indices 0 to 3
    /// need no scroll.
    /// </summary>
    private void GuideList()
    {
        if (m_SelectDaily == Daily.DailyType.Undefine)
            return;
        if (guideindex < 0)
        {
            m_SelectDaily = Daily.DailyType.Undefine;
            return;
        }

        if (guideindex > 3)
        {
            Vector3 newPos = new Vector3((guideindex - 3) * -500, 0, 0);
            if (newPos.x < -1329f)
                newPos.x = -1329f;
            gridScroll.MoveRelative(newPos);
        }
        Transform selectobj = grid.GetChild(guideindex).FindChild("select");
        gridScroll.enabled = false;
        selectobj.GetComponent<TweenScale>().enabled = true;
        GameObject temp = new GameObject();
        temp = selectobj.parent.gameObject;
        // The marker sits under "selectpanel" during the tween; temp keeps the row so the timer
        // callback can put it back.
        selectobj.parent = this.rootTransform.FindChild("selectpanel");
        // The timer id is kept so OnPreDestroy can cancel the callback if the panel goes away
        // first.
        guideTimeriD = TimerUtil.SetTimeOut(2.4f, delegate()
        {
            selectobj.GetComponent<TweenScale>().enabled = false;
            gridScroll.enabled = true;
            selectobj.parent = temp.transform;
            selectobj.transform.localScale = new Vector3(1, 1, 1);
            selectobj.gameObject.SetActive(false);
            selectobj.gameObject.SetActive(true);
        }
        );

        m_SelectDaily = Daily.DailyType.Undefine;
    }
    /// <summary>
    /// Loads a row texture asynchronously; a result is tracked and applied only while the panel and
    /// its root still exist, else unloaded, and a null result is ignored.
    /// </summary>
    private void AddTextrue(string path, Transform trans)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            Texture2D tex = retObject as Texture2D;
            if (tex != null)
            {
                if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                {
                    m_dynaUsedTextures.Add(tex);
                    if (trans != null)
                    {
                        UITexture texture = trans.GetComponent<UITexture>();
                        if (texture != null)
                        {
                            texture.mainTexture = tex;
                        }
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }
        }
        );
    }
    /// <summary>
    /// Picks the index config with the lowest unlock level above the role level, or null when every
    /// config is at or below it. On equal levels the earlier one in DailyList stays, since only a
    /// strictly lower level replaces it. Example: role level 30 and configs at 25, 40, 35 give the
    /// 35 one.
    /// </summary>
    private void CheckNextOpenDaily(out Cfgdailyinterface_index nextOpenDaily)
    {
        nextOpenDaily = null;
        Cfgdailyinterface_index info = null;
        int roleLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        for (int i = 0; i < Cfgdailyinterface_index.DailyList.Count; ++i)
        {
            info = Cfgdailyinterface_index.DailyList[i];
            if (info.level > roleLevel)
            {
                if (nextOpenDaily == null)
                {
                    nextOpenDaily = info;
                }
                else
                {
                    if (info.level < nextOpenDaily.level)
                    {
                        nextOpenDaily = info;
                    }
                }
            }
        }       
    }

    /// <summary>
    /// Moves the select marker from the previous row to obj's row, then shows the daily's
    /// description and reward icons. Award children are named by output index and reused across
    /// clicks, and children past this daily's output count are hidden. The join button's collider
    /// and color follow the daily's isValid flag.
    /// </summary>
    private void ClickDaily(GameObject obj)
    {
        if (currentClickDaily != null)
        {
            // If the previous row has no select marker, the click is dropped and the selection
            // stays as it was.
            if(currentClickDaily.transform.parent.Find("select")== null)
            {
                return;
            }
            currentClickDaily.transform.parent.Find("select").gameObject.SetActive(false);
        }
        currentClickDaily = obj;
        currentClickDaily.transform.parent.Find("select").gameObject.SetActive(true);
        Daily.DailyInfo info = UICustomDataHolder.Get(obj).data as Daily.DailyInfo;
        Cfgdailyinterface_index cfg = Cfgdailyinterface_index.Get((int)info.type);
        if (cfg == null)
        {
            // With no index config the marker has already moved, but the description, awards and
            // join button keep the previous daily's values.
            return;
        }
        desc.text = cfg.describe_all;
        Transform child = null;
        Cfgitem itemCfg = null;
        
        for (int i = 0; i < cfg.main_output.Length; ++i)
        {
            // An output with no item config leaves its slot untouched, neither refreshed nor
            // hidden by this loop.
            itemCfg = Cfgitem.Get(cfg.main_output[i]);
            if (itemCfg != null)
            {
                child = awardGrid.transform.Find(i.ToString());
                if (child == null)
                {
                    child = NGUITools.AddChild(awardGrid.gameObject, awardTmp).transform;
                    child.name = i.ToString();
                }
                child.gameObject.SetActive(true);
                UISprite iconSpr = child.Find("icon").GetComponent<UISprite>();
                child.Find("iconBg").GetComponent<UISprite>().spriteName = "Gridbak_" + itemCfg.quality;
                UIResourPath.SetAllIcon(ResourceType.Item, iconSpr, itemCfg.iconPath.ToString());
                // Only the item id is set, which is what ClickItem passes to the tips panel.
                Goods.ItemInfo newInfo = new Goods.ItemInfo();
                newInfo.m_id = (uint)itemCfg.id;
                UICustomDataHolder.Get(iconSpr.gameObject).data = newInfo;
                UIEventListener.Get(iconSpr.gameObject).onClick = ClickItem;
            }
        }

        // Finds the extra slots by their index names, so award children must keep the names set
        // when they were added.
        for (int i = cfg.main_output.Length; i < awardGrid.transform.childCount; ++i)
        {
            awardGrid.transform.Find(i.ToString()).gameObject.SetActive(false);
        }

        awardGrid.Reposition();
        m_jionBtn.GetComponent<BoxCollider>().enabled = info.isValid;
        m_jionBtn.GetComponent<UISprite>().color = info.isValid ? Color.white : Color.gray;
    }
    protected override void OnPreDestroy()
    {
        TimerUtil.RemoveTimeOut(guideTimeriD);
    }

    /// <summary>
    /// Shows item tips for the clicked icon, using the id stored by ClickDaily.
    /// </summary>
    private void ClickItem(GameObject obj)
    {
        Goods.GoodsInfoBase itemInfo = UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;
        if (itemInfo != null)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)itemInfo.m_id, obj, true, null, null, null, true);
        }
    }

    /// <summary>
    /// Joins the daily stored on the selected row, then closes the whole daily panel.
    /// </summary>
    private void ClickJion(GameObject go)
    {

        Daily.DailyInfo info = UICustomDataHolder.Get(currentClickDaily).data as Daily.DailyInfo;
        Singleton<Daily.DailyManager>.Instance.OnPanelButtonClick(info.type);
        NewDailyPanel.Close();
    }
    
    /// <summary>
    /// 开启选中
    /// </summary>
    public void SetOpenSelect(Daily.DailyType daily)
    {
        // Clicks every row whose stored type equals daily; if several match, the last one ends up
        // selected.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            GameObject go = grid.transform.GetChild(i).FindChild("BG").gameObject;
            Daily.DailyInfo dInfo = UICustomDataHolder.Get(go).data as Daily.DailyInfo;
            if (dInfo.type == daily)
            {
                ClickDaily(go);
            }
        }
    }
    /// <summary>
    /// Linear search over all activity configs, returning the first whose DailyInterfaceid equals
    /// dailyId, or null.
    /// </summary>
    private Cfgactivity GetCfgActivity(int dailyId)
    {

        Cfgactivity cfg = null;
        Cfgactivity[] configs = Cfgactivity.GetAll();
        for (int i = 0; i < configs.Length; i++)
        {
            if (configs[i].DailyInterfaceid == dailyId)
            {
                cfg = configs[i];
                return cfg;
            }
        }
        return cfg;        
    }   
}
