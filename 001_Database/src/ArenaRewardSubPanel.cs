using Database;
using Goods;
using UICommon;
using UnityEngine;
using System;
using System.Collections.Generic;
using Locale;
using Common.CommonHelper;
using Common;

public class ArenaRewardSubPanel : MonoBehaviour 
{
    /// <summary>
    /// Ladder entries with id 1 to 3 use the top sample and have their own sprite and name; higher
    /// ids use the plain sample.
    /// </summary>
    const int msr_rewardTopCount = 3;

    private ArenaPanel.RePositionTransition m_markReposition;

    private static Dictionary <int, RewardResData> ms_arenaRankShow = null;
    private static string ms_arenaDefaultRankName;

    // PanelObject
    private GameObject m_closeButton = null;

    // 控件
    private UIScrollView m_rewardContentUIScrollView = null;
    private UIGrid m_rewardContentUIGrid = null;
    private UILabel m_titleLable = null;
    private UILabel m_countDownLabel = null;
    private UILabel m_myRankLabel = null;
    private GameObject m_rewardSample1 = null;
    private GameObject m_rewardSample2 = null;

    private List<UIScrollView> m_contentUIScrollViews = new List<UIScrollView>();
    private List<UIGrid> m_contentUIGrids = new List<UIGrid>();

    /// <summary>
    /// Fires about once per second so the countdown label shows whole seconds.
    /// </summary>
    Common.CommonHelper.Clocks m_ticker = new Common.CommonHelper.Clocks( 1f); 
    // 刷新时间Day, Hour
    const DayOfWeek m_rewardRefreshDay = DayOfWeek.Monday;
    const int m_rewardRefreshHour = 4;

    /// <summary>
    /// Looks up the panel objects here, before OnEnable, which writes to the labels.
    /// </summary>
    void Awake()
    {
        InitPanelObjs();
        InitPanelObjFuncs();
        InitFont();
    }

    void OnEnable()
    {
        // Each time the panel opens, grids are repositioned and scroll views recentered over the
        // next frames.
        m_markReposition = ArenaPanel.RePositionTransition.REPOSITION;
        WriteCommonLabel(m_myRankLabel, TextManager.GetText_S(TextDef.common_Arena_CurRank), Singleton<ArenaPanelManager>.Instance.oldRank.ToString(), Color.white);

        RefreshRewardCountDownLabel();
    }

    void Start()
    {
        ReadRewardDatas();
    }

    /// <summary>
    /// The three-stage step spreads layout over frames: reposition, skip a frame, then recenter, so
    /// the scroll views reset against the grid positions already applied.
    /// </summary>
    void Update()
    {
        if (m_markReposition == ArenaPanel.RePositionTransition.REPOSITION)
        {
            m_markReposition = ArenaPanel.RePositionTransition.WAITING;
            RepositionAllGrid();
        }
        else if (m_markReposition == ArenaPanel.RePositionTransition.WAITING)
        {
            m_markReposition = ArenaPanel.RePositionTransition.RECENTER;
        }
        else if (m_markReposition == ArenaPanel.RePositionTransition.RECENTER)
        {
            m_markReposition = ArenaPanel.RePositionTransition.DEFAULT;
            ReCenterAllScrollView();
        }

        if (m_ticker != null && m_ticker.TimesUp(Time.deltaTime))
        {
            RefreshRewardCountDownLabel();
        }
    }

    void InitPanelObjs()
    {
        Transform thisTransform = transform;
        m_closeButton = UIHelps.GetGameObject(thisTransform, "Anchor/CenterOffset/CloseButton");
        m_rewardContentUIScrollView = UIHelps.GetComponentInChild<UIScrollView>(thisTransform, "Anchor/CenterOffset/RewardContent");
        m_rewardContentUIGrid = UIHelps.GetComponentInChild<UIGrid>(thisTransform, "Anchor/CenterOffset/RewardContent/VerticalGrid");
        m_rewardSample1 = UIHelps.GetGameObject(thisTransform, "Prefabs/RewardSample1");
        m_rewardSample2 = UIHelps.GetGameObject(thisTransform, "Prefabs/RewardSample2");

        m_titleLable = UIHelps.GetComponentInChild<UILabel>(thisTransform, "Anchor/CenterOffset/BG/TitleBG/Title");
        m_countDownLabel = UIHelps.GetComponentInChild<UILabel>(thisTransform, "Anchor/CenterOffset/RewardTipsLabelBG/CountDown_Label");
        m_myRankLabel = UIHelps.GetComponentInChild<UILabel>(thisTransform, "Anchor/CenterOffset/RewardTipsLabelBG/MyRank_Label");

        UIHelps.CreateMaskCollider(UIHelps.GetGameObject(thisTransform, "Anchor/CenterOffset/BG"));
    }

    void InitPanelObjFuncs()
    {
        //关闭按钮
        UIHelps.SetUIEventVoidDelegate(m_closeButton, OnClick_CloseArenaRewardSubPanel, true);
    }

    void InitFont()
    {
        // The rank table and default rank name are static and filled once, so their text is
        // localized only on first use.
        if(ms_arenaRankShow == null)
        {
            Dictionary<int, RewardResData> temp = new Dictionary<int, RewardResData>(msr_rewardTopCount);
            temp.Add(1, new RewardResData("rank_rich", TextManager.GetText_S(TextDef.common_Arena_Rank1)));
            temp.Add(2, new RewardResData("rank_white", TextManager.GetText_S(TextDef.common_Arena_Rank2)));
            temp.Add(3, new RewardResData("rank_black", TextManager.GetText_S(TextDef.common_Arena_Rank3)));

            ms_arenaRankShow = temp;
        }

        if(string.IsNullOrEmpty(ms_arenaDefaultRankName))
        {
            ms_arenaDefaultRankName = TextManager.GetText_S(TextDef.common_Arena_RankShow);
        }

        if(m_titleLable != null)
        {
            m_titleLable.text = TextManager.GetText_S(TextDef.common_Arena_WeeklyReward);
        }
    }

    public void OnClick_ShowArenaRewardSubPanel(GameObject go)
    {
        SetShowPanelStep(true);
    }

    void OnClick_CloseArenaRewardSubPanel(GameObject go)
    {
        SetShowPanelStep(false);
    }

    /// <summary>
    /// Opens a pet preview for pet items and a tips panel for other goods.
    /// </summary>
    void OnClick_RewardItem(GameObject go)
    {
        if (go != null)
        {
            var gridPlus = go.transform.GetComponent<GoodGrid>();
            if (gridPlus == null) return;
            switch (gridPlus.type)
            {
                case GoodGrid.TDataType.EDType_Item :
                    // A null item leaves the switch with no tips shown.
                    if (gridPlus.item == null) break;
                    // 处理宠物
                    if( gridPlus.item.useType == (int)TItemUseType.EIUT_OpenPet )
                    {
                        RechargeShowPetPanel.Open(gridPlus.item);
                    }
                    else                  
                    Singleton<BaseTips>.Instance.TipsPanelShow(gridPlus.item.id, go);
                    break;
                case GoodGrid.TDataType.EDType_Equipment:
                    if (gridPlus.equip == null) break;
                    Singleton<BaseTips>.Instance.TipsPanelShow(gridPlus.equip.ID, gridPlus.param, parent: go);
                    break;
				case GoodGrid.TDataType.EDType_GoodBaseInfo:
				{
					Goods.GoodsInfoBase goods = gridPlus.good;
					Goods.ItemInfo itemInfo = goods as Goods.ItemInfo;
					Goods.EquipInfo  equipInfo = goods as Goods.EquipInfo;
					if( itemInfo != null )
					{
						Singleton<BaseTips>.Instance.TipsPanelShow(itemInfo.m_uid,go);
					}
					else if( equipInfo != null )
					{
						Singleton<BaseTips>.Instance.TipsPanelShow(equipInfo.m_uid,go);
					}
					break;
				}
            }
        }
    }

    /// <summary>
    /// Builds every reward row once in Start; rows are not rebuilt when the panel reopens.
    /// </summary>
    void ReadRewardDatas()
    {
        Cfgladder_item[] ladders = Cfgladder_item.GetAll();

        if (ladders != null)
        {
            for (int i = 0; i < ladders.Length; ++i)
            {
                Cfgladder_item ladder = ladders[i];

                if (ladder == null)
                    continue;
                
                GameObject newObj = null;

                // Row type follows the config id, not the rank field; ids 1 to 3 are the top rows.
                if (ladders[i].id <= msr_rewardTopCount)
                {
                    newObj = CreateRewardComponent(RewardType.Top, ladders[i].id);
                }
                else
                {
                    newObj = CreateRewardComponent(RewardType.Other, ladders[i].id);
                }

                if (newObj != null)
                {
                    newObj.name = ladders[i].id.ToString();

                    // All items go into the same RewardContainer under the row.
                    for (int itemIndex = 0; itemIndex < ladder.m_ladderItemInfo.Count; ++itemIndex)
                    {
                        Cfgladder_item.ItemInfo rewardItem = ladder.m_ladderItemInfo[itemIndex];
                        if (rewardItem != null)
                        {
                            Transform sectionTransform = newObj.transform.FindChild("RewardListPanel/RewardContainer");//RewardGrid
                            SetRewardComponentItems(sectionTransform, rewardItem.m_itemID, rewardItem.m_itemCount, rewardItem.m_showEffect);
                        }
                    }
                }
            }
            // Triggers a layout pass now that new rows exist.
            m_markReposition = ArenaPanel.RePositionTransition.REPOSITION;
        }
    }

    // 设置显示步骤
    void SetShowPanelStep(bool toShow)
    {
        gameObject.SetActive(toShow);
    }

    // RewardType封装组件, RewardList赋值,为Clone化的预设
    GameObject CreateRewardComponent(RewardType rewardType, int arenaRankIndex)
    {
        GameObject newRewardObj = null;
        // Needs the first sample even to build an Other row; without it no rows are created.
        if (m_rewardContentUIGrid != null && m_rewardSample1)
        {
            if(rewardType == RewardType.Top && m_rewardSample1 != null)
            {
                newRewardObj = CreateRewardObj(m_rewardSample1);
            }
            else if(rewardType == RewardType.Other && m_rewardSample2 != null)
            {
                newRewardObj = CreateRewardObj(m_rewardSample2);
            }
        }

        if (newRewardObj != null)
        {
            // set
            Transform itemTransform = newRewardObj.transform;

            // scrollView
            UIScrollView scrollView = UIHelps.GetComponentInChild<UIScrollView>(itemTransform, "RewardListPanel");
            if(scrollView != null)
            {
                m_contentUIScrollViews.Add(scrollView);
            }

            // grid
            UIGrid grid = UIHelps.GetComponentInChild<UIGrid>(itemTransform, "RewardListPanel/RewardContainer");
            // The grid is added even when null; SetRepositionUIGrid skips null entries.
            if(m_contentUIGrids != null)
            {
                m_contentUIGrids.Add(grid);
            }

            // rankIndex
            UISprite indexSprite = UIHelps.GetComponentInChild<UISprite>(itemTransform, "Icon");
            UILabel indexLabel = UIHelps.GetComponentInChild<UILabel>(itemTransform, "Icon/Rank_Label");
            RewardResData resData = null;
            if (ms_arenaRankShow != null && ms_arenaRankShow.TryGetValue(arenaRankIndex, out resData) && resData != null)
            {
                UIResourPath.SetAllSprite(ResourceType.Public, indexSprite, resData.m_spriteName);
                WriteLabel(indexLabel, resData.m_rankName, Color.white);
            }
            else
            {
                // Non-top rows hide the medal and show the default rank format filled with the
                // config's rank value.
                indexSprite.enabled = false;
                Cfgladder_item cfg = Cfgladder_item.Get(arenaRankIndex);
                if (cfg != null)
                    WriteLabel(indexLabel, string.Format(ms_arenaDefaultRankName, cfg.rank), Color.white);
            }
        }

        return newRewardObj;
    }

    // 创建显示的物品
    void SetRewardComponentItems(Transform parent, int id, int count, bool effect = false)
    {
        if (parent == null)
        {
            return;
        }

        Database.Cfgitem itemData = null;
        Database.Cfgequipment equipData = null;

        // Ids below 30000 are read from the item table; all others from the equipment table.
        bool isItem = id < 30000;
        if (isItem)
        {
            itemData = Cfgitem.GetFromDict(id);
        }
        else
        {
            equipData = Cfgequipment.GetFromDict(id);
        }

        GoodGrid itemScript = null;

        if (isItem)
        {
            itemScript = GoodGrid.Create(itemData, count);
        }
        else
        {
            itemScript = GoodGrid.Create(equipData, count);
        }
        if (itemScript != null)
        {
            itemScript.gameObject.name = id.ToString();
            Transform itemTrans = itemScript.transform;
            itemTrans.parent = parent;
            itemTrans.localPosition = Vector3.zero;
            itemTrans.localRotation = Quaternion.identity;
            itemTrans.localScale = Vector3.one;
            itemScript.gameObject.layer = parent.gameObject.layer;

            // Dragging an item scrolls the outer reward list rather than the row's own scroll
            // view.
            SetGoodGridTargetScrollView(itemScript, m_rewardContentUIScrollView);

            itemScript.OnClick = OnClick_RewardItem;
            // An empty path is passed when no effect is wanted.
            itemScript.SetEffect(effect?"UI/Skin/ItemEffect":"");
        }
    }

    void RepositionAllGrid()
    {
        SetRepositionUIGrid(m_rewardContentUIGrid);
        if (m_contentUIGrids != null)
        {
            m_contentUIGrids.ForEach((_grid) =>
            {
                SetRepositionUIGrid(_grid);
            });
        }
    }

    void ReCenterAllScrollView()
    {
        SetReCenterScrollView(m_rewardContentUIScrollView);

        if (m_contentUIScrollViews != null)
        {
            m_contentUIScrollViews.ForEach((_scrollView) =>
            {
                SetReCenterScrollView(_scrollView);
            });
        }
    }

    void SetRepositionUIGrid(UIGrid grid)
    {
        if (grid != null)
        {
            grid.repositionNow = true;
            grid.Reposition();
        }
    }

    void SetReCenterScrollView(UIScrollView scrollView)
    {
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }

    void WriteLabel(UILabel label, string mas, Color color)
    {
        if (label != null)
        {
            label.text = UIHelps.GetUILabelColorStr(mas, color);
        }
    }

    void WriteCommonLabel(UILabel label, string ahead, string append, Color color)
    {
        if (label != null)
        {
            label.text = UIHelps.GetUILabelColorStr(string.Format("{0} : {1}", ahead, append), color);
        }
    }

    /// <summary>
    /// Counts down to the next Monday 04:00 from game time. Example: 1 day 2:03:04 left shows "1"
    /// day, "02" hour, "03" minute, "04" second.
    /// </summary>
    void RefreshRewardCountDownLabel()
    {
        string timeLimitString = string.Empty;

        DateTime now = GameTime.GetCurDateTime;
        
        TimeSpan countDown = UIHelps.GetNextRefreshTime_Weekly(m_rewardRefreshDay, m_rewardRefreshHour, 0, 0, now) - now;
        timeLimitString = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", 
                                        countDown.Days, TextManager.GetText_S( TextDef.closet_day ), 
                                        countDown.Hours.ToString("00"), TextManager.GetText_S( TextDef.hour ), 
                                        countDown.Minutes.ToString("00"), TextManager.GetText_S( TextDef.minute ), 
                                        countDown.Seconds.ToString("00"), TextManager.GetText_S( TextDef.B_4 ));

        WriteCommonLabel(m_countDownLabel, TextManager.GetText_S(TextDef.common_Arena_AwardTimeLeft), timeLimitString, Color.white);

    }

    GameObject CreateRewardObj(GameObject prefab)
    {
        if (prefab != null && m_rewardContentUIGrid != null)
        {
            return NGUITools.AddChild(m_rewardContentUIGrid.gameObject, prefab);
        }

        return null;
    }

    void SetGoodGridTargetScrollView(GoodGrid goodGrid, UIScrollView tagUIScrollView)
    {
        if (goodGrid != null && tagUIScrollView != null)
        {
            UIDragScrollView scrollView = UIHelps.GetComponentInChild<UIDragScrollView>( goodGrid.transform,"BG");
            if (scrollView != null)
            {
                scrollView.scrollView = tagUIScrollView;
            }
        }
    }

    enum RewardType
    {
        Top = 0,
        Other,
    }

    class RewardResData
    {
        public string    m_spriteName;
        public string    m_rankName;

        public RewardResData(string spriteName, string rankName)
        {
            m_spriteName = spriteName;
            m_rankName = rankName;
        }
    }
}
