/*
 * Drives an equipment refining panel: for the selected equipment slot it shows the current and
 * next refine level, attribute gains, material cost, success odds and an optional lucky charm, and
 * beside that the set bonus tied to the lowest level across all slots. Awake caches child widgets
 * and effect anchor points and subscribes to the refining manager and goods signals; OnEnable
 * rebuilds the display through SetPart and SetAll. A refine click checks the level cap, role level
 * and the material flags set by SetCost and SetOddsInfo, plays flying-material and charm effects
 * on timers, and sends the request after a delay. The reply comes back through RefiningRecv, which
 * plays a result effect and refreshes. Loaded effects and timer ids are kept in lists so CleanVFX
 * can unload and cancel them; the chosen charm id is stored in PlayerPrefs between panel
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Locale;
using Common;
using Game;
using Goods;
using Network;
using Network.Messages;
using Database;
using PelroTo;
using PelnoTra;

namespace PlayerInfo_Panel
{
    /// <summary>
    /// Expects fixed child paths such as Part, All, Suit, LuckyCharm, Cost and VFX under its own
    /// transform, and an object named "shade" under its parent.
    /// </summary>
    public class EquipRefining : MonoBehaviour
    {
        /// <summary>
        /// One selectable charm option, built from a row of rune_odd where [0] is the item id, [1]
        /// the count consumed per refine and [2] the odds bonus.
        /// </summary>
        public class LuckyCharmInfo
        {
            public int itemId;
            /// <summary>
            /// Odds bonus as a fraction; it is displayed as (int)(value * 100), so 0.05 shows as
            /// "5%" and 0.155 truncates to "15%".
            /// </summary>
            public float value;
            /// <summary>
            /// Backpack count taken when the object is built and not refreshed afterwards;
            /// OnChoiceLuckyCharm compares this snapshot with costNum.
            /// </summary>
            public int itemNum;
            public int costNum;
            public LuckyCharmInfo(int _id, float _value, int _num = 0, int _costNum = 0)
            {
                itemId = _id;
                value = _value;
                itemNum = _num;
                costNum = _costNum;
            }
        }

        public RoleIntensify m_parent;
        /// <summary>
        /// Config row for the selected slot at its current level, set in SetPart; SetOddsInfo reads
        /// odd, standard_odd and limit_level from it, so SetPart must run before SetOddsInfo is
        /// called.
        /// </summary>
        private CfgequipIntenLevel curdata;
        /// <summary>
        /// Enabled when a refine starts and hidden by the timer in PlayResultVfx one second after
        /// the result effect loads.
        /// </summary>
        GameObject shade;

        private Transform m_part;
        private Transform m_partAttributes;
        private UILabel m_partTitle;
        private UILabel m_partCurLevel;
        private UILabel m_partNextLevel;
        private GameObject m_partUpArrow;
        /// <summary>
        /// Equipment cell whose TweenScale pulses as each wave of material effects reaches it.
        /// </summary>
        private Transform m_partItem;

        private Transform m_all;
        private Transform m_allAttributes;
        private UILabel m_allCurLevel;
        private UILabel m_allNextLevel;
        private GameObject m_allUpArrow;

        private Transform m_suitPage;
        private Transform m_suitAttributeList;
        private UITexture m_suitTitle;

        private UILabel m_equipLevel;
        private UISprite m_equipIcon;
        private UISprite m_equipQuality;

        private UILabel m_equipUpOdds;
        private UILabel m_failAdd;
        private UILabel m_limitLevel;
        private UILabel m_costLabel;
        private UISprite m_costIcon;
        /// <summary>
        /// Cost material id, also used as the jump target when materials are short; at max level it
        /// comes from the current level's row if one exists, else it stays 0.
        /// </summary>
        private int m_costItemID;

        // 强化所需的物品数量
        private int m_cost;
        // 强化的材料是否足够
        private bool m_isEnough;
        // 幸运符是否足够
        private bool m_isLuckyCharmEnough;
        // 强化部位类型
        private int m_selectPart;
        // 当前部位的强化等级
        private int m_selectLevel;

        /// <summary>
        /// Background texture loaded asynchronously in Start and unloaded in OnDestroy.
        /// </summary>
        private UITexture m_bg;

        /// <summary>
        /// Set to true at the end of Awake and not cleared in this class; OnEnable, the refine
        /// click and the effect load callbacks check it before touching cached widgets.
        /// </summary>
        private bool m_hasLoaded;

        //"幸运符", 如果用幸运符, 成功率那边就显示为[结果原成功率,幸运符增加的成功率]
        private Transform m_luckyCharm; 
        private GameObject m_addLuckyCharm;
        private UISprite m_luckyCharmIcon;
        private UILabel m_luckyCharmNum;
        private GameObject m_luckyCharmChoice;
        private GameObject m_luckyCharmGet;

        /// <summary>
        /// Choice panel whose rows InitLuckyCharmPanel clones from m_luckyCharmItem into
        /// m_luckyCharmList and OnClick_HideLuckyCharmPanel destroys.
        /// </summary>
        private GameObject m_luckyCharmChoicePanel;
        private GameObject m_luckyCharmHideBtn;
        private GameObject m_luckyCharmItem;
        private GameObject m_luckyCharmList;

        // 幸运符道具信息
        private float[][] m_curLuckyCharmInfo;
        // 当前使用幸运符ID, 0为默认成功率
        private int m_curSelectLuckyCharm;
        /// <summary>
        /// Charm currently chosen, or null; restored on the first SetPart from PlayerPrefs and
        /// cleared by SetOddsInfo when the held count falls below its cost.
        /// </summary>
        private LuckyCharmInfo m_luckyCharmInfo;

        /// <summary>
        /// Shows the charm's "+N%" bonus next to the base odds, or an empty string when no charm is
        /// held.
        /// </summary>
        private UILabel m_equipUpOddsEx;

        // 上一次选择的幸运符
        private int m_lastLuckyCharmItemId;

        /// <summary>
        /// Handle of the effect played when a charm is chosen; 0 means none, and a new selection
        /// unloads the old one before playing again.
        /// </summary>
        private uint m_luckyCharmVfx;
        /// <summary>
        /// Makes SetPart restore the saved charm only on its first call for this instance.
        /// </summary>
        private bool isFirstSetPart = true;
        //用于表示是否已经达到了基础成功率
        private bool m_reachStandard = true;
        /// <summary>
        /// Being static, a "don't ask again" answer from the confirm dialog lasts for every
        /// instance of this panel until the process ends; it is written as !notNeed when the
        /// delayed send runs.
        /// </summary>
        private static bool m_needTip = true;//是否需要点击强化做二次确认

        /// <summary>
        /// 强化计时器
        /// </summary>
        private List<int> timerids = new List<int>();
        #region VFX
        //特效挂点
        private Transform VFX;
        //失败特效的挂点
        public Transform loseendpoint;

        /// <summary>
        /// Used twice: the gap between waves is type1time * type1interval, and each wave's flight
        /// time is type1time / (1 + (type1wave - 1) * type1interval). With 0.5, 0.1 and 3 waves the
        /// gap is 0.05 s and the flight 0.5 / 1.2 ≈ 0.417 s.
        /// </summary>
        public float type1interval = 0.1f;//波次之间的间隔
        public float type2interval = 0.1f;

        /// <summary>
        /// Passed unchanged to BethelMove.InitBethelMove for the material effects of each template.
        /// </summary>
        public float type1speedmode = 1.5f;//曲线运动的速度系数
        public float type2speedmode = 1.5f;

        public float in_speedmode = 3f;//魔法喷涌特效的速度系数

        /// <summary>
        /// Total time budget that PlayMaterialVfx divides among the waves of template 1; type2time
        /// does the same for any other template value.
        /// </summary>
        public float type1time = 0.5f;
        public float type2time = 0.5f;
        /// <summary>
        /// Flight time of the charm effect in PlayRuneVfx for template 1 and for other templates
        /// respectively.
        /// </summary>
        public float type1innertime = 0.5f;
        public float type2innertime = 0.5f;

        /// <summary>
        /// The first wave plays at click time and the repeating timer in OnClick_RefiningOne is
        /// given type1wave - 1, the waves left after the first.
        /// </summary>
        public int type1wave = 1;//强化一次动画播放波次数
        public int type1count = 1;//强化动画一次波次发射数量
        public int type2wave = 1;//强化一次动画播放波次数
        public int type2count = 1;//强化动画一次波次发射数量

        /// <summary>
        /// GetRomPiont offsets each curve waypoint by a uniform random amount in [-romrange,
        /// romrange] on x and y.
        /// </summary>
        public float romrange = 0.5f;//魔法喷涌特效路径点的随机范围
        /// <summary>
        /// Delay after an effect arrives before it is removed from vfxlist and unloaded.
        /// </summary>
        public float waittime = 0.1f;//特效到达后等待销毁的时间
        /// <summary>
        /// The cell pulse starts this long before the flight ends, e.g. 0.417 - 0.1 = 0.317 s after
        /// the wave is fired.
        /// </summary>
        public float front_scale_time = 0.1f;//被击中前放大的提前时间

        public float in_type1inwaittime = 0.1f;//魔法喷涌特效发送的等待时间
        public float in_type2inwaittime = 0.1f;//魔法喷涌特效发送的等待时间

        /// <summary>
        /// The refine request is sent only after this delay so the effects play first; cdtag blocks
        /// further clicks until then.
        /// </summary>
        public float mes_type1waittime = 0.5f;//强化结果信息发送的时间
        public float mes_type2waittime = 0.5f;//强化结果信息发送的时间

        public Vector3 m_scale = new Vector3(900, 900, 900);//加载时的缩放大小
        public Vector3 re_scale = new Vector3(500, 500, 500);//成功失败加载时的缩放大小
        public Vector3 in_scale = new Vector3(1000, 1000, 1000);//魔法喷涌特效  加载时的缩放大小

        public Vector3 item_scale = new Vector3(1.1f, 1.1f, 1.1f);//被击中时特效放大倍数
        public Vector3 item_last_scale = new Vector3(1.2f, 1.2f, 1.2f);//最后一个被击中特效放大倍数

        /// <summary>
        /// Index 0 is the duration of the forward scale-up and index 1 the duration of the reverse
        /// scale-down started when it finishes.
        /// </summary>
        public float[] item_scale_time = new float[2] { 0.2f, 0.15f };//item强化时间
        public float[] item_last_scale_time = new float[2] { 0.25f, 0.2f };//item强化时间


        //曲线运动的起始点与终点
        public List<Transform> m_startendpoint = new List<Transform>();
        //魔法喷涌起止点
        public List<Transform> in_startendpoint = new List<Transform>();
        //魔法喷涌两个曲线点
        public List<Transform> in_waypoint = new List<Transform>();
        //单数的路径点
        public List<Transform> oddwaypoint = new List<Transform>();
        //双数的路径点
        public List<Transform> evenwaypoint = new List<Transform>();
        #endregion
        //存储vfx列表
        private List<VFXBase> vfxlist = new List<VFXBase>();

        /// <summary>
        /// The setter refreshes through SetPart only when the value actually changes, so assigning
        /// the current slot again keeps the charm and effect state.
        /// </summary>
        public int selectPart
        {
            get
            {
                return m_selectPart;
            }
            set
            {
                if (m_selectPart != value)
                {
                    m_selectPart = value;
                    SetPart(false);
                }
            }
        }

        /// <summary>
        /// Every lookup uses a fixed child path; a missing child raises a NullReferenceException on
        /// its line. Widgets must be cached before InitEvent, which uses m_suitPage, m_luckyCharm
        /// and m_luckyCharmHideBtn.
        /// </summary>
        void Awake()
        {
            m_part = base.transform.Find("Part");
            m_partAttributes = m_part.Find("AttributeList");
            m_partTitle = m_part.Find("Title").GetComponent<UILabel>();
            m_partCurLevel = m_part.Find("CurLevel").GetComponent<UILabel>();
            m_partNextLevel = m_part.Find("NextLevel").GetComponent<UILabel>();
            m_partUpArrow = m_part.Find("UpArrow").gameObject;
            m_partItem = m_part.Find("EquipItem");
            // Found on the parent, not on this panel, so the shade covers more than this panel's
            // own hierarchy.
            shade = base.transform.parent.FindChild("shade").gameObject;


            m_equipLevel = m_partItem.Find("Level").GetComponent<UILabel>();
            m_equipIcon = m_partItem.Find("Icon").GetComponent<UISprite>();
            m_equipQuality = m_partItem.Find("BG").GetComponent<UISprite>();

            m_all = base.transform.Find("All");
            m_allAttributes = m_all.Find("AttributeList");
            m_allCurLevel = m_all.Find("CurLevel").GetComponent<UILabel>();
            m_allNextLevel = m_all.Find("NextLevel").GetComponent<UILabel>();
            m_allUpArrow = m_all.Find("UpArrow").gameObject;

            m_equipUpOddsEx = base.transform.Find("OddEx").GetComponent<UILabel>();

            m_equipUpOdds = base.transform.Find("Odds").GetComponent<UILabel>();
            m_failAdd = m_equipUpOdds.transform.Find("Add").GetComponent<UILabel>();
            m_limitLevel = base.transform.Find("LimitLevel").GetComponent<UILabel>();

            m_costLabel = base.transform.Find("Cost/Value").GetComponent<UILabel>();
            m_costIcon = base.transform.Find("Cost/Icon").GetComponent<UISprite>();

            m_suitPage = base.transform.Find("Suit");
            m_suitAttributeList = m_suitPage.Find("AttributeList");
            m_suitTitle = m_suitPage.Find("Title").GetComponent<UITexture>();

            // 背景图
            m_bg = base.transform.Find("BG/Texture").GetComponent<UITexture>();

            // Stays hidden until SuitSucceed fills and opens it.
            m_suitPage.gameObject.SetActive(false);

            // 幸运符
            m_luckyCharm = base.transform.Find("LuckyCharm");
            m_addLuckyCharm = m_luckyCharm.Find("Add").gameObject;
            m_luckyCharmIcon = m_luckyCharm.Find("Icon").GetComponent<UISprite>();
            m_luckyCharmNum = m_luckyCharm.Find("Num").GetComponent<UILabel>();
            m_luckyCharmChoice = m_luckyCharm.Find("Choice").gameObject;
            m_luckyCharmGet = m_luckyCharm.Find("Get").gameObject;
            m_luckyCharmChoicePanel = m_luckyCharm.Find("List").gameObject;

            m_luckyCharmHideBtn = m_luckyCharmChoicePanel.transform.Find("Hide").gameObject;
            m_luckyCharmItem = m_luckyCharmChoicePanel.transform.Find("Clone").gameObject;
            m_luckyCharmList = m_luckyCharmChoicePanel.transform.Find("List").gameObject;

            VFX = transform.Find("VFX");

            // Order matters: index 0 is the start and index 1 the end for PlayOneMoveVfx and
            // PlayBethelMove, and m_startendpoint[1] also parents the success effect. "end" is
            // shared with the charm path.
            m_startendpoint.Add(VFX.FindChild("m_start"));
            m_startendpoint.Add(VFX.FindChild("end"));

            in_startendpoint.Add(VFX.FindChild("in_start"));
            in_startendpoint.Add(VFX.FindChild("end"));
            in_waypoint.Add(VFX.FindChild("in_way0"));
            in_waypoint.Add(VFX.FindChild("in_way1"));

            // PlayBethelMove reads exactly [0] and [1] from whichever waypoint list it is given,
            // so each list needs two entries.
            oddwaypoint.Add(VFX.FindChild("odd0"));
            oddwaypoint.Add(VFX.FindChild("odd1"));
            evenwaypoint.Add(VFX.FindChild("even0"));
            evenwaypoint.Add(VFX.FindChild("even1"));


            // Parent of the failure effect; success effects attach to m_startendpoint[1] instead.
            loseendpoint = VFX.FindChild("end1");

            InitEvent();

            // Set last so that a failed lookup above leaves the panel marked as not loaded.
            m_hasLoaded = true;
        }

        /// <summary>
        /// Both textures arrive asynchronously through _LoadTexture, which handles a callback that
        /// lands after the panel is destroyed.
        /// </summary>
        void Start()
        {
            _LoadTexture(m_suitTitle, "Textures/UI/Base_bg_62");
            _LoadTexture(m_bg, "Textures/UI/Base_bg_0");
        }

        /// <summary>
        /// Rebuilds the slot and set displays every time the panel is shown, so counts changed
        /// while it was hidden are picked up.
        /// </summary>
        void OnEnable()
        {
            if (m_hasLoaded)
            {
                InitData();
            }
        }
        /// <summary>
        /// True from a refine click until the delayed send runs; CleanVFX also clears it while
        /// cancelling the pending send timer, so a refresh during the wait drops the request and
        /// allows a new click.
        /// </summary>
        bool cdtag = false;
        /// <summary>
        /// SetPart must come first because it sets curdata and m_selectLevel; SetAll depends only
        /// on the manager's lowest level.
        /// </summary>
        private void InitData()
        {
            SetPart();
            SetAll();
        }

        /// <summary>
        /// At max level the cost label shows "-/-", m_isEnough is forced true and m_cost is left as
        /// set by SetPart. Otherwise the current level's row gives the material and count, and
        /// items that can be converted add floor(held / needed per conversion): holding 7 with 3
        /// per conversion adds 2. m_isEnough is the negation of what UILabelTool.SetMaterial
        /// returns.
        /// </summary>
        private void SetCost()
        {
            int level = Singleton<EquipRefiningManager>.Instance.GetLevelByType(m_selectPart);
            if (Singleton<EquipRefiningManager>.Instance.maxLevel == level)
            {
                m_isEnough = true;
                m_costItemID = 0;
                m_costLabel.text = "-/-";
                CfgequipIntenLevel intenData = CfgequipIntenLevel.GetDataByLevelAndPart(level, m_selectPart);
                if (intenData != null)
                {
                    m_costItemID = intenData.arrMaterialcost.id;
                }
            }
            else
            {
                int transformItemCount = 0;
                CfgequipIntenLevel intenData = CfgequipIntenLevel.GetDataByLevelAndPart(level, m_selectPart);
                if (intenData != null && intenData.arrMaterialcost != null)
                {
                    m_costItemID = intenData.arrMaterialcost.id;
                    m_cost = intenData.arrMaterialcost.needNum;
                    if (intenData.arrMaterialTransform[0] != null)
                    {
                        transformItemCount = BackpackInfoManager.GetItemNum(0, intenData.arrMaterialTransform[0].id) / intenData.arrMaterialTransform[0].needNum;
                    }
                }
                m_isEnough = !UILabelTool.SetMaterial(m_costLabel, m_costItemID, m_cost, transformItemCount);
            }

            // The icon is drawn in both branches from whatever m_costItemID ended up holding.
            Cfgitem item = Cfgitem.GetFromDict(m_costItemID);
            if (item != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, item.iconPath.ToString());
            }
        }

        /// <summary>
        /// Clears running effects and pending timers first, so a slot change or a server reply
        /// cancels any unsent request. It then reads the slot's level from the manager, loads
        /// curdata, fills the level labels, cost, equipment cell, odds area and attribute rows,
        /// hiding the odds and charm widgets at max level.
        /// </summary>
        private void SetPart(bool succeed = false)
        {
            CleanVFX();
            EquipRefineLevel info = Singleton<EquipRefiningManager>.Instance.GetInfoByType(m_selectPart);
            bool isMax = Singleton<EquipRefiningManager>.Instance.maxLevel == info.m_level;

            RolePropertyComponent props = LPersistentData.props;
            int career = props.GetBaseProp<int>(RolebaseAttribute.Career);
            int level = props.GetBaseProp<int>(RolebaseAttribute.Level);

            m_selectLevel = info.m_level;

            curdata = CfgequipIntenLevel.GetDataByLevelAndPart(m_selectLevel, m_selectPart);
            // Each row is [item id, cost, odds bonus]; this loop and the charm methods read rows 0
            // to 2, so rune_odd needs at least three rows.
            m_curLuckyCharmInfo = curdata.rune_odd;
            if (isFirstSetPart)
            {
                isFirstSetPart = false;
                // Saved by OnDestroy under the same key; if no row matches, m_luckyCharmInfo stays
                // null and SetOddsInfo shows the empty charm slot.
                m_lastLuckyCharmItemId = PlayerPrefs.GetInt("refiningLuckyCharm");
                for (int i = 0; i < 3; i++)
                {
                    if ((int)m_curLuckyCharmInfo[i][0] == m_lastLuckyCharmItemId)
                    {
                        int itemNum = BackpackInfoManager.GetItemNum(0, (int)m_curLuckyCharmInfo[i][0]);
                        m_luckyCharmInfo = new LuckyCharmInfo((int)m_curLuckyCharmInfo[i][0], m_curLuckyCharmInfo[i][2], itemNum, (int)m_curLuckyCharmInfo[i][1]);
                    }
                }
            }

            m_partCurLevel.text = "+" + info.m_level;
            // At max level this text is replaced just below with the top-level message.
            m_partNextLevel.text = "+" + (info.m_level + 1);

            m_partTitle.text = Singleton<EquipRefiningManager>.Instance.GetImproveNamebyType(m_selectPart);

            m_partUpArrow.gameObject.SetActive(!isMax);

            if (isMax)
            {
                // SetCost does not touch m_cost in its max-level branch, so it is zeroed here.
                m_cost = 0;
                m_partNextLevel.text = TextManager.GetText_S(TextDef.common_reach_top_level);
            }
            SetCost();

            m_equipLevel.text = "+" + info.m_level;

            // The slot index doubles as the position in the worn-equipment container.
            GoodsInfoBase goodsInfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)m_selectPart);
            if (goodsInfo != null)
            {
                Cfgequipment equipInfo = Cfgequipment.GetFromDict((int)goodsInfo.m_id);
                m_equipIcon.gameObject.SetActive(true);
                UIResourPath.SetAllIcon(ResourceType.Equip, m_equipIcon, equipInfo.Icon.ToString());
                m_equipQuality.gameObject.SetActive(true);
                UIResourPath.SetQualityBgGrid(m_equipQuality, equipInfo.QualityType);
            }
            else
            {
                // With nothing worn, the cell shows a quality-0 frame and the slot's placeholder
                // sprite, resized to its atlas size.
                UIResourPath.SetQualityBgGrid(m_equipQuality, 0);
                UIResourPath.SetEquipBgGrid(m_equipIcon, m_selectPart);
                UISpriteData spriteData = m_equipIcon.GetAtlasSprite();
                if (null != spriteData)
                {
                    m_equipIcon.width = spriteData.width;
                    m_equipIcon.height = spriteData.height;
                }
            }

            if (isMax)
            {
                m_equipUpOdds.gameObject.SetActive(false);
                m_limitLevel.gameObject.SetActive(false);
                m_luckyCharm.gameObject.SetActive(false);
                m_equipUpOddsEx.gameObject.SetActive(false);
            }
            else
            {
                SetOddsInfo(m_luckyCharmInfo);
            }

            TProperty[] curArray = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(info.m_level, career, m_selectPart);
            // Fetched even at max level; SetAttributeList ignores nextArray when isMax is true.
            TProperty[] nextArray = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(info.m_level + 1, career, m_selectPart);

            if (curArray != null && curArray.Length != 0)
            {
                SetAttributeList(m_partAttributes, isMax, curArray, nextArray);
            }
        }

        /// <summary>
        /// Set bonuses are driven by the lowest refine level across slots: GetShowSetProps turns it
        /// into the current tier and the next one, and a null next tier means the set is maxed.
        /// Part type 8 is passed to the bonus lookup, one past the slot indices 0 to 7 that the
        /// level checks loop over.
        /// </summary>
        private void SetAll()
        {
            RolePropertyComponent props = LPersistentData.props;
            int career = props != null ? props.GetBaseProp<int>(RolebaseAttribute.Career) : 0;

            int lowestLevel = Singleton<EquipRefiningManager>.Instance.GetLowestLevel();
            CfgequipIntenLevel curData;
            CfgequipIntenLevel nextData;
            CfgequipIntenLevel.GetShowSetProps(lowestLevel, out curData, out nextData);
            bool isMax = nextData == null;

            m_allCurLevel.text = " +" + (curData == null ? 0 : curData.Level);
            m_allNextLevel.text = isMax ? TextManager.GetText_S(TextDef.common_reach_top_level) : "+" + nextData.Level;


            TProperty[] curArray = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(curData == null ? 0 : curData.Level, career, 8);
            TProperty[] nextArray = isMax ? null : Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(nextData.Level, career, 8);

            if (curArray != null && curArray.Length != 0)
            {
                SetAttributeList(m_allAttributes, isMax, curArray, nextArray);
            }
        }

        /// <summary>
        /// Reuses existing child rows and clones child 0 for any extra, so the parent needs at
        /// least one template child. Rows pair curArray[i] with nextArray[i] by position, and the
        /// icon and name come from the current entry's property id; rows left over from a longer
        /// earlier list are hidden, then the grid and scroll view are reset.
        /// </summary>
        private void SetAttributeList(Transform parent, bool isMax, TProperty[] curArray, TProperty[] nextArray)
        {
            Transform item = null;
            CfgbattlePropInfo battleProperty = null;
            int i;
            for (i = 0; i < curArray.Length; i++)
            {
                battleProperty = CfgbattlePropInfo.Get(curArray[i].id);
                if (i < parent.childCount)
                {
                    item = parent.GetChild(i);
                }
                else
                {
                    // The clone is created directly as a child of parent, so it takes the next
                    // child index and is reused on the next call.
                    item = Instantiate<GameObject>(parent.GetChild(0).gameObject, parent).transform;
                }

                item.Reset();

                item.gameObject.SetActive(true);

                UISprite spriteIcon = item.Find("Icon").GetComponent<UISprite>();
                // Icon sprite names follow "Attribute_" plus the property id, e.g. "Attribute_3".
                spriteIcon.spriteName = "Attribute_" + battleProperty.propertyId;
                UISpriteData spriteData = spriteIcon.GetAtlasSprite();
                if (null != spriteData)
                {
                    spriteIcon.width = spriteData.width;
                    spriteIcon.height = spriteData.height;
                }

                UILabel label = null;
                Transform name = item.Find("Name");
                if (name != null)
                {
                    label = name.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.text = battleProperty.desc;
                    }
                }

                label = item.Find("CurValue").GetComponent<UILabel>();
                label.text = "+" + UIData.GetAttributrInfo(battleProperty.display, curArray[i].value, false);

                label = item.Find("NextValue").GetComponent<UILabel>();
                if (isMax)
                {
                    label.text = TextManager.GetText_S(TextDef.common_reach_top_level);
                }
                else if (nextArray[i] != null)
                {
                    label.text = "+" + UIData.GetAttributrInfo(battleProperty.display, nextArray[i].value, false);
                }

                name = item.Find("BG");
                if (name != null)
                {
                    // Striping: the background shows on rows 1, 3, 5 and so on.
                    name.gameObject.SetActive(i % 2 == 1);
                }
            }

            // Continues from where the fill loop stopped, hiding only the surplus rows.
            for (; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }

            UIGrid grid = parent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }

            UIScrollView scrollView = parent.GetComponent<UIScrollView>();
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
        }

        /// <summary>
        /// Button handlers are added with +=, while the charm button and hide button handlers
        /// replace any existing ones with =. The manager events and goods signal are unsubscribed
        /// in OnDestroy.
        /// </summary>
        private void InitEvent()
        {
            UIEventListener.Get(base.transform.Find("RefiningOne").gameObject).onClick += OnClick_RefiningOne;
            UIEventListener.Get(base.transform.Find("RefiningAll").gameObject).onClick += OnClick_RefiningAll;
            UIEventListener.Get(m_suitPage.Find("OK").gameObject).onClick += OnClick_CloseSuitPage;

            // Receives the refined slot and whether it succeeded; see RefiningRecv.
            Singleton<EquipRefiningManager>.Instance.OnEquipRefiningBack += RefiningRecv;
            Singleton<EquipRefiningManager>.Instance.OnSuitSucceed += SuitSucceed;

            UIEventListener.Get(m_luckyCharm.gameObject).onClick = OnClick_AddLuckyCharm;
            UIEventListener.Get(m_luckyCharmHideBtn).onClick = OnClick_HideLuckyCharmPanel;

            Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
        }

        void Update()
        {
        }

        /// <summary>
        /// Unloads every effect in vfxlist and cancels every timer in timerids, including a pending
        /// refine send, and clears cdtag. The result effect from PlayResultVfx is in neither list,
        /// so it survives this and is removed by its own timer.
        /// </summary>
        public void CleanVFX()
        {
            cdtag = false;
            for (int i = 0; i < vfxlist.Count; i++)
            {
                Singleton<VFXManager>.Instance.Unload(vfxlist[i]);
            }
            vfxlist.Clear();
            for (int i = 0; i < timerids.Count; i++)
            {
                TimerUtil.RemoveTimeOut(timerids[i]);
            }
            timerids.Clear();
        }
        /// <summary>
        /// Persists m_curSelectLuckyCharm, which is 0 when no usable charm is selected, so the next
        /// panel's first SetPart can restore it.
        /// </summary>
        void OnDestroy()
        {
            CleanVFX();
            if (Singleton<EquipRefiningManager>.Instance != null)
            {
                Singleton<EquipRefiningManager>.Instance.OnEquipRefiningBack -= RefiningRecv;
                Singleton<EquipRefiningManager>.Instance.OnSuitSucceed -= SuitSucceed;
            }

            Texture2D content = null;
            if (m_bg != null)
            {
                content = m_bg.mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref content);
            }
            if (m_suitTitle != null)
            {
                content = m_suitTitle.mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref content);
            }
            PlayerPrefs.SetInt("refiningLuckyCharm", m_curSelectLuckyCharm);
            PlayerPrefs.Save();

            if (m_luckyCharmVfx != 0)
            {
                Singleton<VFXManager>.Instance.Unload(m_luckyCharmVfx);
            }
            Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
        }

        /// <summary>
        /// 统计各部位的精炼等级，判断最低等级的部位是否都满足等级条件
        /// </summary>
        /// <param name="levels"></param>
        /// <returns></returns>
        private bool CheckLevelLimit(out List<int> levels)
        {
            var level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            levels = new List<int>();

            //把已强化的精炼等级加入到列表
            for (int i = 0; i < 8; i++)
            {
                // First pass collects the distinct refine levels of slots 0 to 7.
                var myLevel = Singleton<EquipRefiningManager>.Instance.GetLevelByType(i);
                if (!levels.Contains(myLevel))
                {
                    levels.Add(myLevel);
                }
            }
            // Ascending order puts the lowest level at index 0, which both this method and
            // CheckOnekeyMaterialEnough use.
            levels.Sort(SortLevel);
            int lowestLevel = levels[0];
            int index = 0;
            int passCount = 0;
            // With slot levels 3, 3, 5, 5, 5, 5, 5, 5 and role level 3, both level-3 slots pass;
            // with role level 4, neither does.
            for (int i = 0; i < 8; i++)
            {
                var myLevel = Singleton<EquipRefiningManager>.Instance.GetLevelByType(i);
                if (myLevel == lowestLevel)
                {
                    index++;
                    if (level <= myLevel)
                    {
                        passCount++;
                    }
                }
            }
            // True only when every slot at the lowest level has a role level no higher than that
            // slot level. index counts those slots and passCount counts the ones that pass.
            return index != 0 && index == passCount;
        }

        /// <summary>
        /// 升序比较
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private int SortLevel(int a, int b)
        {
            return a.CompareTo(b);
        }

        /// <summary>
        /// Scans the slots sitting at the lowest level and, for each one not at max, looks up the
        /// next level's row by level alone through CfgequipIntenLevel.Get. It returns true at the
        /// first slot whose material, counting conversions, covers the need. needID receives the
        /// last material id examined, or 0 if none was.
        /// </summary>
        private bool CheckOnekeyMaterialEnough(List<int> levels, out int needID)
        {
            int needId = 0;
            int needNum = 0;
            int level = levels[0];
            for (int i = 0; i < 8; i++)
            {
                int itemLevel = Singleton<EquipRefiningManager>.Instance.GetLevelByType(i);
                if (itemLevel == level)
                {
                    bool isMax = Singleton<EquipRefiningManager>.Instance.maxLevel == level;
                    int nextLevel = level + 1;
                    if (!isMax)
                    {
                        CfgequipIntenLevel curData = CfgequipIntenLevel.Get(nextLevel);
                        if (curData != null)
                        {
                            int career = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
                            if (curData.arrMaterialcost != null)
                            {
                                needId = curData.arrMaterialcost.id;
                                // needNum holds the backpack count here, not the required count.
                                needNum = BackpackInfoManager.GetItemNum(0, needId);
                                //如果背包物品足够
                                if (needNum >= curData.arrMaterialcost.needNum)
                                {
                                    needID = needId;
                                    return true;
                                }
                                else
                                {
                                    // When no conversion item is configured both values are 0, and
                                    // the transformItemId == 0 check below skips the division by
                                    // zero.
                                    int transformItemId = curData.arrMaterialTransform[0] != null ? curData.arrMaterialTransform[0].id : 0;
                                    int transformItemNum = curData.arrMaterialTransform[0] != null ? curData.arrMaterialTransform[0].needNum : 0;
                                    int transformNum = BackpackInfoManager.GetItemNum(0, transformItemId);
                                    // Example: needing 10, holding 6, and holding 9 conversion
                                    // items at 3 each gives 6 + 3 = 9, which is still short.
                                    needNum += transformItemId == 0 ? 0 : transformNum / transformItemNum;
                                    if (needNum >= curData.arrMaterialcost.needNum)
                                    {
                                        needID = needId;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            needID = needId;
            return false;
        }
        /// <summary>
        /// True when any of the three charm items is held at all, regardless of whether the count
        /// covers its cost.
        /// </summary>
        private bool CheckHasLuckyCharm()
        {
            int charmCount = 0;
            for (int i = 0; i < 3; i++)
            {
                charmCount += BackpackInfoManager.GetItemNum(0, (int)m_curLuckyCharmInfo[i][0]);
            }
            return charmCount > 0;
        }

        /// <summary>
        /// Appends three new rows on every call; OnClick_HideLuckyCharmPanel destroys them, so the
        /// panel must be hidden before it is built again. Each row carries a LuckyCharmInfo as its
        /// event parameter for OnChoiceLuckyCharm, and only the currently selected charm shows its
        /// Select marker.
        /// </summary>
        private void InitLuckyCharmPanel()
        {
            for (int i = 0; i < 3; i++)
            {
                int itemId = (int)m_curLuckyCharmInfo[i][0];
                int costNum = (int)m_curLuckyCharmInfo[i][1];
                float value = m_curLuckyCharmInfo[i][2];

                GameObject go = NGUITools.AddChild(m_luckyCharmList, m_luckyCharmItem);
                UISprite icon = go.transform.Find("Icon").GetComponent<UISprite>();
                Cfgitem item = Cfgitem.GetFromDict(itemId);
                go.transform.Find("Name").GetComponent<UILabel>().text = item.name;
                UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());
                int itemNum = BackpackInfoManager.GetItemNum(0, itemId);
                go.transform.Find("Icon/Num").GetComponent<UILabel>().text = itemNum.ToString();
                // A bonus of 0.1 is shown as "10%" inside the localized template.
                go.transform.Find("Value").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.equip_inten_runeodd), (int)(value * 100) + "%");
                if (m_curSelectLuckyCharm != 0)
                {
                    go.transform.Find("Select").gameObject.SetActive(m_curSelectLuckyCharm == itemId);
                }
                else
                {
                    go.transform.Find("Select").gameObject.SetActive(false);
                }
                LuckyCharmInfo info = new LuckyCharmInfo(itemId, value, itemNum, costNum);
                UIEventListener.Get(go).parameter = info;
                UIEventListener.Get(go).onClick = OnChoiceLuckyCharm;
            }
            ResetGridOrScrollView(m_luckyCharmList.transform);
        }

        /// <summary>
        /// Recomputes the charm state from scratch: it zeroes m_curSelectLuckyCharm and sets it
        /// again only when the given charm is held in at least its cost. With no charm, or one held
        /// below cost, the slot shows the add button, or the get button when no charm is held at
        /// all. Below the required role level only the limit text shows and the charm flags keep
        /// their earlier values; the refine click checks limit_level itself before reading them.
        /// </summary>
        private void SetOddsInfo(LuckyCharmInfo info = null, bool needVFX = false)
        {
            m_reachStandard = true;
            m_curSelectLuckyCharm = 0;
            int myLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            if (curdata.limit_level <= myLevel)
            {
                m_equipUpOdds.gameObject.SetActive(true);
                m_equipUpOddsEx.gameObject.SetActive(true);
                m_limitLevel.gameObject.SetActive(false);
                m_luckyCharm.gameObject.SetActive(true);
                // A base odd of 0.35 displays as "35%".
                string odd = (int)(curdata.odd * 100) + "%";
                m_equipUpOdds.text = odd;
                m_equipUpOddsEx.text = (info == null || BackpackInfoManager.GetItemNum(0, info.itemId) <= 0) ?
                    "" : ("+" + (int)(info.value * 100) + "%");
                m_failAdd.text = (info == null || BackpackInfoManager.GetItemNum(0, info.itemId) <= 0) ?
                    TextManager.GetText_S(TextDef.equip_inten_oddtext) : "";
                // Only the no-charm case can leave this false; any non-null info forces it back to
                // true below, which skips the low-odds confirm dialog.
                m_reachStandard = curdata.odd >= curdata.standard_odd;//没用幸运符时判断是否达到基础成功率
                if (info == null)
                {
                    m_isLuckyCharmEnough = true;
                    m_luckyCharmIcon.gameObject.SetActive(false);
                    m_addLuckyCharm.gameObject.SetActive(true);
                    m_luckyCharmChoice.SetActive(true);
                    m_luckyCharmNum.gameObject.SetActive(false);

                    bool hasLuckyCharm = CheckHasLuckyCharm();
                    m_luckyCharmGet.SetActive(!hasLuckyCharm);
                    m_luckyCharmChoice.SetActive(hasLuckyCharm);
                }
                else
                {
                    m_reachStandard = true;
                    // Held below cost: the selection is dropped and m_luckyCharmInfo cleared, so
                    // later refreshes treat it as no charm.
                    if (BackpackInfoManager.GetItemNum(0, info.itemId) < info.costNum)
                    {
                        m_isLuckyCharmEnough = true;
                        m_curSelectLuckyCharm = 0;
                        m_luckyCharmInfo = null;
                        m_luckyCharmIcon.gameObject.SetActive(false);
                        m_addLuckyCharm.gameObject.SetActive(true);
                        m_luckyCharmChoice.SetActive(true);
                        m_luckyCharmNum.gameObject.SetActive(false);
                        bool hasLuckyCharm = CheckHasLuckyCharm();
                        m_luckyCharmGet.SetActive(!hasLuckyCharm);
                        m_luckyCharmChoice.SetActive(hasLuckyCharm);
                    }
                    else
                    {
                        m_luckyCharmIcon.gameObject.SetActive(true);
                        m_addLuckyCharm.gameObject.SetActive(false);
                        m_luckyCharmChoice.SetActive(false);
                        m_luckyCharmGet.SetActive(false);
                        Cfgitem item = Cfgitem.GetFromDict(info.itemId);

                        UIResourPath.SetAllIcon(ResourceType.Item, m_luckyCharmIcon, item.iconPath.ToString());
                        m_luckyCharmNum.gameObject.SetActive(true);
                        // SetMaterial returns true when short, so the flag is its negation.
                        m_isLuckyCharmEnough = !SetMaterial(m_luckyCharmNum, info.itemId, info.costNum);
                        m_curSelectLuckyCharm = info.itemId;
                        // The selection effect plays only on an explicit choice; refreshes from
                        // goods updates pass needVFX as false.
                        if (needVFX)
                        {
                            if (m_luckyCharmVfx != 0)
                            {
                                Singleton<VFXManager>.Instance.Unload(m_luckyCharmVfx);
                            }
                            m_luckyCharmVfx = Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_170", m_luckyCharmIcon.transform.position, LayerUtils.UITop);
                        }
                    }
                }
            }
            else
            {
                m_equipUpOdds.gameObject.SetActive(false);
                m_limitLevel.gameObject.SetActive(true);
                m_equipUpOddsEx.gameObject.SetActive(false);
                m_limitLevel.text = string.Format(TextManager.GetText_S(TextDef.equip_inten_level), curdata.limit_level);
            }
        }

        /// <summary>
        /// Counts what is held by id range: 1 to 29999 are stack items from the backpack plus
        /// conversions, above 30000 counts equipment instances with that id plus conversions, and
        /// negative ids are wealth types read from bag 1 and mapped to a display id. An id of 0 or
        /// exactly 30000 counts as 0. Returns true when the count is below needNum.
        /// </summary>
        private bool SetMaterial(UILabel label, int itemId, long needNum, int transformItemCount = 0)
        {
            long itemCount = 0;
            if (itemId > 0 && itemId < 30000)
            {
                itemCount = (uint)BackpackInfoManager.GetItemNum(0, itemId) + transformItemCount;
            }
            else if (itemId > 30000)
            {
                itemCount = Singleton<BackpackInfoManager>.Instance.GetEquipListById(itemId).Count + transformItemCount;
            }
            else if (itemId < 0)
            {
                itemCount = (uint)BackpackInfoManager.GetItemNum(1, -itemId, true);
                itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
            }

            if (label != null)
            {
                // Writes NGUI colour markup "held/needed", with the needed part in 00ff00 when
                // enough and ff0000 when short; holding 2 of 3 gives "[000000]2/[-][ff0000]3[-]".
                label.text = string.Format("[000000]{0}/[-][{1}]{2}[-]", UIData.GetStrNum((ulong)itemCount), itemCount >= needNum ? "00ff00" : "ff0000", UIData.GetStrNum((ulong)needNum));
            }

            return itemCount < needNum;
        }

        private void ResetGridOrScrollView(Transform list)
        {
            if (list == null)
            {
                return;
            }
            UIGrid grid = list.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            UIScrollView scrollView = list.GetComponent<UIScrollView>();
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
        }

        /// <summary>
        /// The load may finish after the panel is destroyed; Unity's overloaded equality makes this
        /// == null true then, and the texture is unloaded instead of being assigned.
        /// </summary>
        private void _LoadTexture(UITexture trans, string path)
        {
            TextureLoader.AsyncLoadTexture(path, delegate(Object retObject) {
                Texture2D ap = retObject as Texture2D;
                if (this != null)
                {
                    if ((trans != null) && (ap != null))
                    {
                        trans.mainTexture = ap;
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref ap);
                }
            }, 0);
        }

        #region Recv
        /// <summary>
        /// The result effect plays first. A reply for the selected slot rebuilds it fully, which
        /// also cancels leftover effects; a reply for another slot refreshes only the cost, because
        /// material counts may have changed. SetAll always runs since the lowest level may have
        /// risen.
        /// </summary>
        private void RefiningRecv(byte part, bool succeed)
        {
            PlayResultVfx(succeed);
            if (part == m_selectPart)
            {
                SetPart(succeed);
            }
            else
            {
                SetCost();
            }
            SetAll();
        }

        /// <summary>
        /// Loads the success or failure effect and parents it to the success end point or to
        /// loseendpoint. It is not added to vfxlist, so the CleanVFX inside the following SetPart
        /// leaves it alone; its own one-second timer, also untracked, hides the shade and unloads
        /// it.
        /// </summary>
        private void PlayResultVfx(bool result)
        {
            VFXBase vfx = null;
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(result ? "ui/vfx_25_171" : "ui/vfx_25_172", true, delegate(VFXffect _vfx, object[] arrObj)
            {
                if (_vfx == null)
                {
                    return;
                }
                // Drops effects that finish loading before the panel is ready.
                if (!m_hasLoaded)
                {
                    Singleton<VFXManager>.Instance.Unload(_vfx);
                    return;
                }
                vfx = _vfx;
                _vfx.transform.parent = result ? m_startendpoint[1] : loseendpoint;
                _vfx.transform.SetLayerRecursively(LayerUtils.UITop, true);
                _vfx.transform.localPosition = Vector3.zero;//面板
                _vfx.transform.localScale = re_scale;
                _vfx.ResetScale();
                _vfx.transform.localEulerAngles = Vector3.one;

                TimerUtil.SetTimeOut(1f, delegate
                {
                    if (this == null)
                    {
                        return;
                    }
                    if (shade != null)
                        shade.SetActive(false);
                    if (vfx != null)
                    {
                        Singleton<VFXManager>.Instance.Unload(vfx);
                    }
                });
            });
        }

        // 强化成功
        private void RefiningSucceed() 
        {
            Debug.LogError("精炼成功特效表现添加");
        }
        #endregion

        /// <summary>
        /// 套装强化成功
        /// </summary>
        /// <param name="lowesLevel"></param>
        private void SuitSucceed(int lowesLevel)
        {
            RolePropertyComponent props = LPersistentData.props;
            int career = props != null ? props.GetBaseProp<int>(RolebaseAttribute.Career) : 0;
            CfgequipIntenLevel curData = null;
            CfgequipIntenLevel nextData = null;
            // The suit page opens only when the row for the new lowest level at the selected slot
            // has SuitIs equal to 1.
            CfgequipIntenLevel intenData = CfgequipIntenLevel.GetDataByLevelAndPart(lowesLevel, m_selectPart);
            if (intenData != null && intenData.SuitIs == 1)
            {
                // Tiers are looked up from one level below the new lowest level and shown as the
                // current and next set bonus.
                CfgequipIntenLevel.GetShowSetProps(lowesLevel - 1, out curData, out nextData);

                m_suitPage.gameObject.SetActive(true);
                m_suitPage.Find("Title/CurLevel").GetComponent<UILabel>().text = "+" + (curData == null ? 0 : curData.Level);
                m_suitPage.Find("Title/NextLevel").GetComponent<UILabel>().text = "+" + nextData.Level;

                TProperty[] curArray = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(curData == null ? 0 : curData.Level, career, 8);
                TProperty[] nextArray = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(nextData.Level, career, 8);

                if (curArray != null && curArray.Length != 0)
                {
                    SetAttributeList(m_suitAttributeList, false, curArray, nextArray);
                }
            }
        }

        /// <summary>
        /// Guards run in order: the IsInCross check, loaded state, next level existing, role level
        /// against limit_level, then the material and charm flags. When both flags hold, it either
        /// asks for confirmation first or proceeds directly; both paths set cdtag, schedule the
        /// send, show the shade, start the effects and register every timer in timerids. Otherwise
        /// it jumps to where the charm, checked first, or the material can be obtained.
        /// </summary>
        private void OnClick_RefiningOne(GameObject go)
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }

            if (!m_hasLoaded)
            {
                return;
            }
            int curLv = Singleton<EquipRefiningManager>.Instance.GetLevelByType(m_selectPart);
            CfgequipIntenLevel intenData = CfgequipIntenLevel.GetDataByLevelAndPart(curLv, m_selectPart);
            // No row for the next level means the slot is at its cap.
            if(CfgequipIntenLevel.GetDataByLevelAndPart(curLv + 1, m_selectPart) == null)
            {
                //已达到精炼上限
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_reach_top_level), null, null, 0, MsgPriority.Low, true, true);
                return;
            }

            if (intenData.limit_level > LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.equip_inten_level), intenData.limit_level), null, null, 0, MsgPriority.Low, true, true);
                return;
            }

            //判断缺少材料的地方
            if (m_isEnough && m_isLuckyCharmEnough)
            {
                // Created now but filled inside the timer, so slot and charm id are read when the
                // send runs, not at click time.
                Network.Messages.U2GS_EquipRefine msg = new Network.Messages.U2GS_EquipRefine();
                int timerid = -1;
                // The dialog appears only while tips are enabled and the base odds are below
                // standard with no charm info passed to the last SetOddsInfo.
                if (m_needTip && !m_reachStandard)
                {
                    // The callback receives the dialog's check box state, which turns off future
                    // confirmations once the request is sent.
                    ConfirmWithCheckPanel.Open(TextManager.GetText_S(TextDef.equip_inten_lowrate_text), null, delegate(bool notNeed)
                    {
                        if (cdtag)
                        {
                            return;
                        }
                        cdtag = true;//防止等待期间重复发送
                        // A Vfx_templates value of 1 selects the type1 settings; any other value
                        // uses the type2 settings.
                        timerid = TimerUtil.SetTimeOut(intenData.Vfx_templates == 1 ? mes_type1waittime : mes_type2waittime, delegate
                        {
                            if (this == null)
                            {
                                return;
                            }
                            cdtag = false;
                            m_needTip = !notNeed;
                            msg.m_type = (byte)m_selectPart;
                            msg.m_goodluckCharmId = (ushort)m_curSelectLuckyCharm;
                            Networker.Instance.SendMessage(msg);
                        });
                        timerids.Add(timerid);
                        shade.SetActive(true);

                        // The charm effect is delayed by in_type1inwaittime or in_type2inwaittime
                        // and only plays when a charm will be consumed.
                        if (m_curSelectLuckyCharm != 0)
                        {
                            float targettime;
                            if (intenData.Vfx_templates == 1)
                                targettime = in_type1inwaittime;
                            else
                                targettime = in_type2inwaittime;
                            timerid = TimerUtil.SetTimeOut(targettime, delegate
                            {
                                if (this == null)
                                {
                                    return;
                                }
                                PlayRuneVfx(intenData.Vfx_templates);
                            });
                            timerids.Add(timerid);
                        }
                        PlayMaterialVfx(intenData.Vfx_templates);
                        // Counts waves already fired; the first is played just above, and the
                        // repeating timer raises it and marks the last wave. With 3 waves the
                        // timer calls give 2 and then 3, and the call with 3 passes islast as
                        // true.
                        int waveindex = 1;
                        if (type1wave > 1 || type2wave > 1)
                        {
                            float targettime;
                            if (intenData.Vfx_templates == 1)
                                targettime = type1time * type1interval;
                            else
                                targettime = type2time * type2interval;
                            timerid = TimerUtil.SetTimeOut(targettime, delegate
                            {
                                if (this == null)
                                {
                                    return;
                                }
                                waveindex++;
                                PlayMaterialVfx(intenData.Vfx_templates, waveindex == (intenData.Vfx_templates == 1 ? type1wave : type2wave));
                            }, intenData.Vfx_templates == 1 ? type1wave - 1 : type2wave - 1);
                            timerids.Add(timerid);
                        }
                    });
                }
                else
                {
                    // Blocks a second click while a send is still pending.
                    if (cdtag)
                    {
                        return;
                    }
                    cdtag = true;
                    timerid = TimerUtil.SetTimeOut(intenData.Vfx_templates == 1 ? mes_type1waittime : mes_type2waittime, delegate
                    {
                        if (this == null)
                        {
                            return;
                        }
                        cdtag = false;
                        msg.m_type = (byte)m_selectPart;
                        msg.m_goodluckCharmId = (ushort)m_curSelectLuckyCharm;
                        Networker.Instance.SendMessage(msg);
                    });
                    timerids.Add(timerid);
                    shade.SetActive(true);

                    if (m_curSelectLuckyCharm != 0)
                    {
                        float targettime;
                        if (intenData.Vfx_templates == 1)
                            targettime = in_type1inwaittime;
                        else
                            targettime = in_type2inwaittime;
                        timerid = TimerUtil.SetTimeOut(targettime, delegate
                        {
                            if (this == null)
                            {
                                return;
                            }
                            PlayRuneVfx(intenData.Vfx_templates);
                        });
                        timerids.Add(timerid);
                    }
                    PlayMaterialVfx(intenData.Vfx_templates);

                    int waveindex = 1;
                    if (type1wave > 1 || type2wave > 1)
                    {
                        float targettime;
                        if (intenData.Vfx_templates == 1)
                            targettime = type1time * type1interval;
                        else
                            targettime = type2time * type2interval;
                        timerid = TimerUtil.SetTimeOut(targettime, delegate
                        {
                            if (this == null)
                            {
                                return;
                            }
                            waveindex++;
                            PlayMaterialVfx(intenData.Vfx_templates,waveindex == (intenData.Vfx_templates == 1 ? type1wave : type2wave));
                        },intenData.Vfx_templates == 1? type1wave - 1 : type2wave - 1, null);
                        timerids.Add(timerid);
                    }
                }
            }
            else if (!m_isLuckyCharmEnough)
            {
                ItemJumpPanel.ItemJump(m_luckyCharmInfo.itemId, UIPanelName.PlayerInfoPanel);
            }
            else
            {
                ItemJumpPanel.ItemJump(m_costItemID, UIPanelName.PlayerInfoPanel);
            }
        }
        //将需要用的材料通过VFX播放并移动消除
        private void PlayMaterialVfx(int type,bool islast = false)
        {
            float time = 0;
            if (type == 1)
            {
                // Example: type1time 0.5 and one wave gives time 0.5, so the pulse starts at 0.5 -
                // 0.1 = 0.4 s.
                time = type1time / (1 + (type1wave - 1) * type1interval);

                for (int k = 0; k < type1count; k++)
                {
                    if (k % 2 == 1)
                    {
                        PlayOneMoveVfx("ui/vfx_25_130", m_startendpoint, oddwaypoint, time, m_scale, type1speedmode);
                    }
                    else
                    {
                        PlayOneMoveVfx("ui/vfx_25_130", m_startendpoint, evenwaypoint, time, m_scale, type1speedmode);
                    }
                }
            }
            else
            {
                time = type2time / (1 + (type2wave - 1) * type2interval);

                for (int k = 0; k < type2count; k++)
                {
                    if (k % 2 == 1)
                    {
                        PlayOneMoveVfx("ui/vfx_25_130", m_startendpoint, oddwaypoint, time, m_scale, type2speedmode);
                    }
                    else
                    {
                        PlayOneMoveVfx("ui/vfx_25_130", m_startendpoint, evenwaypoint, time, m_scale, type2speedmode);
                    }
                }
            }
            var timerid = TimerUtil.SetTimeOut(time - front_scale_time, delegate
            {
                if (this == null)
                {
                    return;
                }
                // The cell may already be destroyed when the timer fires; UnityEngine.Object's
                // bool conversion catches that.
                if (!m_partItem) return;
                var ts = m_partItem.GetComponent<TweenScale>();
                ts.to = islast ? item_last_scale : item_scale;
                ts.duration = islast ? item_last_scale_time[0] : item_scale_time[0];
                ts.PlayForward();
                ts.onFinished.Add(new EventDelegate(delegate()
                {
                    ts.duration = islast ? item_last_scale_time[1] : item_scale_time[1];
                    ts.PlayReverse();
                }));
            });
            timerids.Add(timerid);
        }
        //幸运符通过VFX播放并移动消除
        private void PlayRuneVfx(int type)
        {
            // The charm effect follows the in_ start, end and waypoint lists with its own scale
            // and speed.
            if (type == 1)
            {
                PlayOneMoveVfx("ui/vfx_25_132", in_startendpoint, in_waypoint, type1innertime, in_scale, in_speedmode);
            }
            else
            {
                PlayOneMoveVfx("ui/vfx_25_132", in_startendpoint, in_waypoint, type2innertime, in_scale, in_speedmode);
            }
        }
        /// <summary>
        /// Loads one effect asynchronously; once loaded it is recorded in vfxlist so CleanVFX can
        /// unload it, parented to the start point on the UITop layer with the given scale, then
        /// sent along its curve.
        /// </summary>
        private void PlayOneMoveVfx(string vfxname, List<Transform> start_endpoint, List<Transform> waypoints, float time, Vector3 Scale, float speedmode)
        {
            if (start_endpoint == null || start_endpoint.Count == 0) return;
            VFXBase temp = null;
            
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(vfxname, true, delegate(VFXffect _vfx, object[] arrObj)
            {
                if (_vfx == null)
                {
                    return;
                }
                if (!m_hasLoaded)
                {
                    Singleton<VFXManager>.Instance.Unload(_vfx);
                    return;
                }
                if (_vfx != null)
                {
                    temp = _vfx;
                    vfxlist.Add(temp);
                }
                if (start_endpoint == null || start_endpoint.Count == 0)
                {
                    Singleton<VFXManager>.Instance.Unload(_vfx);
                    return;
                }
                _vfx.transform.parent = start_endpoint[0];
                _vfx.transform.SetLayerRecursively(LayerUtils.UITop, true);
                _vfx.transform.localPosition = Vector3.zero;//面板
                _vfx.transform.localScale = Scale;
                _vfx.transform.localEulerAngles = Vector3.one;
                PlayBethelMove(temp, start_endpoint, waypoints, time, speedmode);
            });
        }
        // The loaded effect flies along its path and is unloaded once it has arrived.
        private void PlayBethelMove(VFXBase temp, List<Transform> start_endpoint, List<Transform> waypoints, float time, float speedmode)
        {
            // Reuses a BethelMove already on a pooled effect or adds one, and PlayAgain runs
            // before InitBethelMove. The path goes from start_endpoint[0] through two jittered
            // waypoints to start_endpoint[1], taking the given time.
            var bethelmove = temp.gameObject.AddMissingComponent<BethelMove>();
            bethelmove.PlayAgain();
            bethelmove.InitBethelMove(temp.gameObject, start_endpoint[0].position, GetRomPiont(waypoints[0]), GetRomPiont(waypoints[1]),
                start_endpoint[1].position, time,
                delegate ()
                {
                    //在此处添加播放消除
                    var timerid = TimerUtil.SetTimeOut(waittime, delegate
                    {
                        // The timer can outlive the panel or the effect, so both are checked
                        // before unloading.
                        if (this == null)
                        {
                            return;
                        }
                        if (temp == null)
                        {
                            return;
                        }
                        vfxlist.Remove(temp);
                        Singleton<VFXManager>.Instance.Unload(temp);
                    });
                    timerids.Add(timerid);
                }
                , speedmode, false);
        }

        /// <summary>
        /// Jitters a waypoint in world space and flattens z to 0: a point at (1, 2, 5) with
        /// romrange 0.5 becomes x in [0.5, 1.5], y in [1.5, 2.5], z 0.
        /// </summary>
        private Vector3 GetRomPiont(Transform trans)
        {
            //路径点随机范围值
            var targetx = trans.position.x + Random.Range(-romrange, romrange);
            var targety = trans.position.y + Random.Range(-romrange, romrange);
            return new Vector3(targetx, targety, 0);
        }

        private void OnClick_RefiningAll(GameObject go)
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
        }

        private void OnClick_CloseSuitPage(GameObject go)
        {
            m_suitPage.gameObject.SetActive(false);
        }

        /// <summary>
        /// With any charm held, it opens and builds the choice panel. Otherwise it jumps to the
        /// source of the first charm row and clears the selection, so SetOddsInfo redraws the empty
        /// slot.
        /// </summary>
        private void OnClick_AddLuckyCharm(GameObject go)
        {
            if (CheckHasLuckyCharm())
            {
                m_luckyCharmChoicePanel.gameObject.SetActive(true);
                InitLuckyCharmPanel();
            }
            else
            {
                ItemJumpPanel.ItemJump((int)m_curLuckyCharmInfo[0][0], UIPanelName.PlayerInfoPanel);
                m_curSelectLuckyCharm = 0;
                m_luckyCharmInfo = null;
                SetOddsInfo();
            }

        }

        /// <summary>
        /// Clicking the selected row deselects it and leaves the panel open with its marker off.
        /// Any other row closes the panel, then either jumps to obtain the charm when the snapshot
        /// count is below cost, or selects it and plays the selection effect.
        /// </summary>
        private void OnChoiceLuckyCharm(GameObject go)
        {
            LuckyCharmInfo temp = (LuckyCharmInfo)UIEventListener.Get(go).parameter;
            if (temp.itemId == m_curSelectLuckyCharm)
            {
                m_curSelectLuckyCharm = 0;
                m_luckyCharmInfo = null;
                go.transform.Find("Select").gameObject.SetActive(false);
                SetOddsInfo();
                return;
            }

            OnClick_HideLuckyCharmPanel(null);
            if (temp.itemNum < temp.costNum)
            {
                ItemJumpPanel.ItemJump(temp.itemId, UIPanelName.PlayerInfoPanel);
                m_curSelectLuckyCharm = 0;
                m_luckyCharmInfo = null;
                SetOddsInfo();
            }
            else
            {
                m_luckyCharmInfo = temp;
                SetOddsInfo(temp, true);
            }
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so childCount and the indices stay
        /// stable while this loop runs.
        /// </summary>
        private void OnClick_HideLuckyCharmPanel(GameObject go)
        {
            m_luckyCharmChoicePanel.SetActive(false);
            for (int i = 0; i < m_luckyCharmList.transform.childCount; i++)
            {
                Destroy(m_luckyCharmList.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Only bag type 1 changes trigger a refresh. The current charm is re-validated, and
        /// cleared if stock fell below its cost, and the cost label and m_isEnough are recomputed.
        /// </summary>
        private void OnGoodsUpdateOne(byte bagType, byte sortId)
        {
            if (bagType != 1)
            {
                return;
            }

            SetOddsInfo(m_luckyCharmInfo);
            SetCost();
        }
    }
}
