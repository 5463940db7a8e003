/*
 * Drives the client side of a timed grid activity on a board of cells numbered 1 to 36. Open
 * stores the server's welcome message, and InitPanel loads board geometry and limits from config.
 * Update then runs a start countdown, a cooldown timer and a combo timer each frame. Once the
 * start countdown ends, CheckCollision maps the local player's x/z position to a cell through the
 * recursive getIndex and sends select or deselect requests, throttled by m_sendWaitTime. The
 * public DateLink_ and GS2U_DateLink_ handlers apply server messages: they replace the shared
 * m_indexValue cell list, update score and reward widgets, and play or unload effects.
 */
#region

using System.Collections.Generic;
using Common;
using Common.CommonHelper;
using FloatCountdown;
using Locale;
using Network.Messages;
using PelroTo;
using UnityEngine;

#endregion

public partial class EliminatePanel : UIScene
{
    private Countdown m_Countdown;
    private UILabel m_timeLabel;
    private UILabel m_reffushNum;

    private Transform m_buttonReffush;
    private UILabel m_reffushCountdown;
    /// <summary>
    /// Resets left, shown in the num label; btnReffushHandler sends nothing while it is zero, and
    /// it changes only through server messages.
    /// </summary>
    private int m_hasReffushNum;
    private int m_allReffushNum;
    /// <summary>
    /// Seconds left on the cooldown shown by m_reffushCountdown; Update ticks it down once per
    /// m_reffushWaitTime and hides the label at zero.
    /// </summary>
    private int m_reffushTime;
    private UILabel m_curIntegral;
    private UIProgressBar m_pressbar;

    private GS2U_DateLink_Welcome_Sync m_welcome;
    private Transform m_beginTime;
    private UILabel m_beginTimeLb;
    private UISprite m_beginCountdownSp;

    /// <summary>
    /// Whole seconds before the board becomes active; Update decrements it once per m_beginWaitTime
    /// and sets m_isBegin when it reaches zero.
    /// </summary>
    private int m_beginCountDown;
    private int m_endCountDown;

    /// <summary>
    /// Gates CheckCollision, so no position checks or select requests happen until the start
    /// countdown has finished.
    /// </summary>
    private bool m_isBegin;
    /// <summary>
    /// Set only by a select reply for the local role; while true, standing in a cell sends no
    /// further select requests.
    /// </summary>
    private bool m_isInRegion;

    private ulong m_endInitTime;
    private float m_beginInitTime;
    private float m_reffushCDInitTime;
    /// <summary>
    /// Starts true so no deselect request is sent before the local player has been confirmed in a
    /// cell.
    /// </summary>
    private bool m_isOutRegion = true;
    private ulong m_endWaitTime = 1;
    private float m_beginWaitTime = 1;

    /// <summary>
    /// Hour/minute/second split of the end countdown, recomputed whenever a message carries a new
    /// remaining time.
    /// </summary>
    private ulong m_hours_0;
    private ulong m_minutes_0;
    private ulong m_seconds_0;

    private ulong m_hours_1;
    private ulong m_minutes_1;
    private ulong m_seconds_1;

    /// <summary>
    /// Hour/minute/second split of the cooldown, filled by CalculationReffushCd and decremented in
    /// place by CountDown.
    /// </summary>
    private ulong m_hours_2;
    private ulong m_minutes_2;
    private ulong m_seconds_2;

    /// <summary>
    /// Maps each reward score threshold to the vfx object of its reward entry; setScore activates
    /// entries whose threshold the score has reached.
    /// </summary>
    private Dictionary<int, GameObject> m_DicSocreItem = new Dictionary<int, GameObject>();
    /// <summary>
    /// Last cell sent in a select request; reused as the cell id of the following deselect request.
    /// </summary>
    private int m_curIndex;
    private int m_scoreMax;
    private Transform playerTran;
    /// <summary>
    /// Gem values in display order; initGemListScore pairs position i with score list entry i.
    /// </summary>
    private List<ushort> m_listGem;

    private Transform m_pebbleBar;
    private Transform m_pebbleButton;
    private Transform m_nodePebble;
    private Transform m_ItemVrlist;
    private Transform m_ItemHrlist;

    private Transform m_comboGr;
    private UISprite m_combofilled;
    private UILabel m_comboNum;

    private int m_date_link_time_combo;
    /// <summary>
    /// Time.time at which Update hides the combo group.
    /// </summary>
    private float m_waitLinkTime;
    private bool m_isCombo;

    private byte m_indexA;
    private byte m_indexB;
    private byte m_combo;
    private byte m_comboMax;
    public byte m_time;
    public byte m_power;

    private bool m_isExpandPebble = true;

    private const string VFX_TOUCH_YES = "other/vfx_26_40";
    private const string VFX_COMBO_YES = "other/vfx_26_41";

    private const string VFX_score = "other/vfx_26_41";

    /// <summary>
    /// Effect handles returned by PlayAt; only the latest handle for the local role and the latest
    /// for any other role are kept for Unload.
    /// </summary>
    private uint m_curMyEffectIndex;
    private uint m_curOtherEffectIndex;

    private ulong m_MyRoleId;
    /// <summary>
    /// Minimum gap in seconds between two requests; select and deselect share the same
    /// m_sendInitTime throttle.
    /// </summary>
    private float m_sendWaitTime = 0.3f;
    private float m_reffushWaitTime = 1;

    private Transform m_socreItem;
    /// <summary>
    /// Today's entry count; when it exceeds m_MaxNum the reward list is not built and the no-reward
    /// text is shown.
    /// </summary>
    private int m_EnterCount;
    private int m_MaxNum;
    private UILabel m_txtNoReward;

    /// <summary>
    /// Cell width along x in world units, replaced from config in InitPanel; getIndex halves it
    /// with integer division, so 8 gives a half-width of 4.
    /// </summary>
    private int sizeX = 8;
    private int sizeY = 8;
    /// <summary>
    /// Gap between neighbouring cells; with the defaults, cell centres lie sizeX + distX = 10 units
    /// apart, leaving a 2-unit strip that belongs to no cell.
    /// </summary>
    private int distX = 2;
    private int distY = 2;
    private int n = 6;

    private int m_curViewType;
    private float m_sendInitTime;
    private float m_reffushInitTime;
    /// <summary>
    /// World x and z of the board centre, read from config; getIndex starts its search here.
    /// </summary>
    private float m_pointX;
    private float m_pointY;

    /// <summary>
    /// Cell ids 1 to 36 in row-major order, with rows along z and columns along x, passed to
    /// getIndex as the full board.
    /// </summary>
    private List<byte> m_indexList;
    /// <summary>
    /// Per-cell value indexed by cell id minus 1; CheckCollision only selects cells whose value is
    /// above zero, and each server message carrying a matrix replaces the whole list.
    /// </summary>
    private List<byte> m_indexValue;

    /// <summary>
    /// Reuses an open panel by reactivating it, otherwise opens a new one; m_welcome is assigned
    /// before InitPanel because InitPanel does nothing while it is null.
    /// </summary>
    public static EliminatePanel Open(GS2U_DateLink_Welcome_Sync msg)
    {
        EliminatePanel panel = UIManager.Instance.FindUISceneByType<EliminatePanel>();
        if (panel == null)
            panel = UIManager.Instance.OpenScene<EliminatePanel>("UI/Panel/DateUndergroundCity/EliminatePanel");
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        panel.m_welcome = msg;
        panel.InitPanel();
        return panel;
    }

    /// <summary>
    /// Caches the widgets the handlers use, hides the start overlay, cooldown button, score
    /// template and combo group, and preloads both effects ahead of the first PlayAt.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_curIntegral = rootTransform.Find("Anchor/missTextInfo/Offset/0/curIntegral").GetComponent<UILabel>();
        m_pressbar = rootTransform.Find("Anchor/missTextInfo/Offset/0/pressbar").GetComponent<UIProgressBar>();
        m_timeLabel = rootTransform.Find("Anchor/Time/countDown/txt").GetComponent<UILabel>();
        m_Countdown = m_timeLabel.gameObject.AddComponent<Countdown>();
        UIEventListener.Get(rootTransform.Find("Anchor/Time/LeaveCopyMap").gameObject).onClick =
            ActivityPanel.OnClickLeaveCopyMap;
        rootTransform.Find("Anchor/BattleInfo").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;
        m_pebbleBar = rootTransform.Find("Anchor/missTextInfo/Offset");
        rootTransform.Find("Anchor/missTextInfo").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;
        rootTransform.Find("Anchor/Time").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;

        m_reffushNum = rootTransform.Find("Anchor/BattleInfo/num").GetComponent<UILabel>();


        m_beginTime = rootTransform.Find("Anchor/beginTime");
        m_beginTime.gameObject.SetActive(false);
        m_beginTimeLb = m_beginTime.Find("txtLastTime").GetComponent<UILabel>();
        m_beginCountdownSp = m_beginTime.Find("beginCountdown").GetComponent<UISprite>();
        var initMaskCollider = UIHelps.CreateMaskCollider(UIHelps.GetGameObject(m_beginTime, "Bg"));
        if (initMaskCollider != null)
            initMaskCollider.enabled = true;

        m_buttonReffush = rootTransform.Find("Anchor/BattleInfo/ButtonReffush");
        m_buttonReffush.gameObject.SetActive(false);

        m_pebbleButton = rootTransform.Find("Anchor/missTextInfo/Offset/Button");
        m_pebbleButton.gameObject.SetActive(true);
        UIEventListener.Get(m_pebbleButton.gameObject).onClick += OnButtonExpandInfo;

        m_reffushCountdown = rootTransform.Find("Anchor/BattleInfo/reffushCountdown").GetComponent<UILabel>();
        m_ItemVrlist = rootTransform.Find("Anchor/missTextInfo/Offset/0/ItemVrlist");
        m_ItemHrlist = rootTransform.Find("Anchor/missTextInfo/Offset/0/ItemHrlist");
        m_socreItem = rootTransform.Find("Anchor/missTextInfo/Offset/0/Item");
        m_socreItem.gameObject.SetActive(false);

        m_comboGr = rootTransform.Find("Anchor/BattleInfo/comboGr/");
        m_combofilled = m_comboGr.FindChild("combofilled").GetComponent<UISprite>();
        m_comboNum = m_comboGr.FindChild("comboNum").GetComponent<UILabel>();
        m_comboGr.gameObject.SetActive(false);

        m_txtNoReward = rootTransform.Find("Anchor/missTextInfo/Offset/txtNoReward").GetComponent<UILabel>();

        Singleton<VFXManager>.Instance.PreloadPrefab(VFX_TOUCH_YES, true);
        Singleton<VFXManager>.Instance.PreloadPrefab(VFX_COMBO_YES, true);

        m_EnterCount = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.DailyType_Date_Link);
        Database.Cfgappointment appointment = Database.Cfgappointment.Get(1);
        if (appointment != null)
        {
            m_MaxNum = appointment.daily_count;
        }
        // If config row 1 is missing, m_MaxNum stays 0, so any entry count above zero hides
        // rewards and shows m_txtNoReward.
        m_txtNoReward.gameObject.SetActive(m_EnterCount > m_MaxNum);
        int roleId = 0;

        if (PelnoTra.LPersistentData.props != null)
            roleId = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.RoleID);

        // PlayerPrefs.GetInt returns 0 for a missing key, so the tutorial opens once per role id
        // and the key is then set to 1; without props the role id is 0 and such sessions share one
        // key.
        if (PlayerPrefs.GetInt(roleId + "EliminatePanel") == 0)
        {
            PlayerPrefs.SetInt(roleId + "EliminatePanel", 1);
            TheTutorialPanel.Open(appointment);
        }
        UIEventListener.Get(rootTransform.Find("Anchor/Time/TutorialBtn").gameObject).onClick +=
            OnOpenTutorialPanel;

        // The camera view type is switched here and restored by OnPreDestroy.
        CameraControl camera = PelnoTra.Scene.GetCameraControl();
        if (camera != null)
        {
            camera.curViewType = ViewType.VIEW_DATE_LINK;
            camera.ResetViewSetting(false);
        }
    }

    private void OnOpenTutorialPanel(GameObject go)
    {
        Database.Cfgappointment appointment = Database.Cfgappointment.Get(1);
        if (appointment != null)
        {
            TheTutorialPanel.Open(appointment);
        }
    }

    /// <summary>
    /// Slides the info bar between x = 0 when expanded and minus the Back sprite width when
    /// collapsed, over 0.8 seconds; a 300-wide sprite moves it to -300.
    /// </summary>
    private void OnButtonExpandInfo(GameObject go)
    {
        m_isExpandPebble = !m_isExpandPebble;

        Vector3 pos = m_pebbleBar.transform.localPosition;
        float sprWidth = m_pebbleBar.Find("Back").GetComponent<UISprite>().width;
        pos.x = m_isExpandPebble ? 0 : -sprWidth;

        TweenPosition.Begin(m_pebbleBar.gameObject, 0.8f, pos);

        // Only the sign of the z component changes, so the button is mirrored between the two
        // states.
        m_pebbleButton.localRotation = new Quaternion(0, 0, m_isExpandPebble ? -1 : 1, 1);
    }

    /// <summary>
    /// Each timer compares Time.time with its own next-tick time, so it fires at most once per wait
    /// interval whatever the frame rate.
    /// </summary>
    private void Update()
    {
        if (m_isBegin)
        {
            CheckCollision();
        }

        // 检测开始倒计时
        if (m_beginCountDown > 0 && m_beginInitTime < Time.time)
        {
            m_beginInitTime = Time.time + m_beginWaitTime;
            --m_beginCountDown;

            // The sprite is cleared and the digit shown through FloatCountdown; starting from 3,
            // the values 2, 1 and 0 are pushed one second apart, and at 0 the board opens.
            m_beginCountdownSp.spriteName = "";
            FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)m_beginCountDown);
            if (m_beginCountDown <= 0)
            {
                m_isBegin = true;
                m_beginTime.gameObject.SetActive(false);
            }
        }

        // 检测刷新倒计时
        if (m_reffushTime > 0 && m_reffushCDInitTime < Time.time)
        {
            // CountDown decrements m_reffushTime and the h/m/s fields together, so they stay in
            // step with the label.
            CountDown(ref m_reffushTime, ref m_hours_2, ref m_minutes_2, ref m_seconds_2, m_reffushCountdown,
                TextManager.GetText_S(TextDef.common_FashionPanel_Message2));
            m_reffushCDInitTime = Time.time + m_reffushWaitTime;
            if (m_reffushTime <= 0)
            {
                // With the time at zero this hides the cooldown label.
                CalculationReffushCd();
            }
        }
        // Combo倒计时
        if (m_isCombo && Time.time > m_waitLinkTime)
        {
            m_isCombo = false;
            m_comboGr.gameObject.SetActive(false);
        }
    }

    // 检测碰撞
    private void CheckCollision()
    {
        // The local player is looked up lazily because it may not exist yet when the panel opens;
        // until it does, nothing is checked.
        if (this.playerTran == null)
        {
            var lp = Common.CommonHelper.EntityHelps.GetLP();
            if (lp != null)
            {
                playerTran = lp.transform;
                m_MyRoleId = ulong.Parse(lp.GetProp_RoleID());
            }
        }
        if (playerTran == null)
            return;

        // The ground plane uses x and z; z is passed to getIndex as its y.
        var x = playerTran.localPosition.x;
        var z = playerTran.localPosition.z;

        RET currentIndex = getIndex(x, z, m_pointX, m_pointY, m_indexList);

        // Select goes out only when the player is inside a cell with a positive value, not yet
        // confirmed in a cell, and the throttle has expired; cell ids are 1-based, hence index -
        // 1.
        if (currentIndex.isIn && !m_isInRegion && m_sendInitTime < Time.time && m_indexValue[(currentIndex.index - 1)] > 0) 
        {
            U2GS_DateLink_Select_Request msg = new U2GS_DateLink_Select_Request();
            msg.m_index = currentIndex.index;
            msg.m_x = x;
            msg.m_y = z;
            msg.m_isSelect = true;
            Network.Networker.Instance.SendMessage(msg);

            m_curIndex = currentIndex.index;
            m_sendInitTime = Time.time + m_sendWaitTime;
        }
        // Deselect uses the remembered m_curIndex because the current position lies in no cell; it
        // repeats every m_sendWaitTime until the reply sets m_isOutRegion.
        if (!currentIndex.isIn && !m_isOutRegion && m_sendInitTime < Time.time)
        {
            U2GS_DateLink_Select_Request msg = new U2GS_DateLink_Select_Request();
            msg.m_index = (byte)m_curIndex;
            msg.m_x = x;
            msg.m_y = z;
            msg.m_isSelect = false;
            Network.Networker.Instance.SendMessage(msg);
            m_sendInitTime = Time.time + m_sendWaitTime;
        }
    }

    // 初始化面板数据
    private void InitPanel()
    {
        // Without a welcome message nothing is initialised, so board, timers and score stay as
        // they were.
        if (m_welcome == null)
        {
            return;
        }

        m_listGem = m_welcome.m_listGem;
        m_indexValue = m_welcome.m_listGemMatrix;
        m_reffushTime = m_welcome.m_resetCD;

        m_indexList = new List<byte>();
        // The quadrant split in getIndex relies on this count being a square divisible by 4.
        for (byte i = 1; i <= 36; i++)
            m_indexList.Add(i);

        m_pointX = Database.Cfgglobalsetup.GetFloatArray("date_link_posXY")[0];
        m_pointY = Database.Cfgglobalsetup.GetFloatArray("date_link_posXY")[1];

        sizeX = Database.Cfgglobalsetup.GetIntArray("date_link_sizeXY")[0];
        sizeY = Database.Cfgglobalsetup.GetIntArray("date_link_sizeXY")[1];

        distX = Database.Cfgglobalsetup.GetIntArray("date_link_distXY")[0];
        distY = Database.Cfgglobalsetup.GetIntArray("date_link_distXY")[1];
        m_scoreMax = Database.Cfgglobalsetup.GetIntArray("date_link_scoreMax")[0];
        m_allReffushNum = Database.Cfgglobalsetup.GetIntArray("date_link_count_reshuffle")[0];
        m_date_link_time_combo = Database.Cfgglobalsetup.GetIntArray("date_link_time_combo")[0];
       

        m_hasReffushNum = m_welcome.m_resetCount;
        m_reffushNum.text = m_hasReffushNum.ToString();

        // 开始倒计时
        m_beginCountDown = m_welcome.m_timeForBegin;
        m_beginTime.gameObject.SetActive(m_beginCountDown > 0);
        // With no start delay the board is active immediately and the overlay stays hidden.
        m_isBegin = m_beginCountDown <= 0;

        // 结束倒计时
        m_endCountDown = m_welcome.m_timeForEnd + m_welcome.m_timeForBegin;
        if (m_endCountDown > 0)
        {
            MainPanel mainObj = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (mainObj)
            {
                mainObj.SetMainPanelCountDown(true,
                    Singleton<WeaponMaterialManager>.Instance.TransTimeFormat((uint)m_endCountDown),
                    (uint)m_endCountDown, true);
            }
        }
        else
        {
            m_hours_0 = 0;
            m_minutes_0 = 0;
            m_seconds_0 = 0;
        }
        // Runs before updateIntegralPanel, so this call lights only entries already in
        // m_DicSocreItem from an earlier build.
        setScore(m_welcome.m_score);
        updateIntegralPanel();
        CalculationReffushCd();
    }

    /// <summary>
    /// Splits m_reffushTime into the h/m/s fields CountDown works on; 3725 seconds gives 1 h, 2
    /// min, 5 s. A zero or negative time hides the label instead.
    /// </summary>
    private void CalculationReffushCd()
    {
        // 刷新倒计时
        if (m_reffushTime > 0)
        {
            m_hours_2 = (ulong)m_reffushTime / 3600;
            m_minutes_2 = (ulong)(m_reffushTime % 3600) / 60;
            m_seconds_2 = (ulong)(m_reffushTime % 3600) % 60;
            m_reffushCountdown.gameObject.SetActive(true);
        }
        else
        {
            m_reffushCountdown.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets all 36 cell values to 1, which makes every cell pass CheckCollision's positive-value
    /// test.
    /// </summary>
    private void ReffushGemstone()
    {
        m_indexValue = new List<byte>();
        for (byte i = 1; i <= 36; i++)
            m_indexValue.Add(1);
    }

    /// <summary>
    /// Score 150 with m_scoreMax 300 fills the bar to 0.5; then every threshold not above the score
    /// is lit, so thresholds 100 and 200 with score 150 light only 100. Effects are only turned on
    /// here, never off.
    /// </summary>
    private void setScore(int score)
    {
        m_curIntegral.text = score.ToString();

        m_pressbar.value = (float)score / m_scoreMax;

        if (m_EnterCount > m_MaxNum)
        {
            return;
        }
        GameObject obj = null;
        foreach (var value in m_DicSocreItem.Keys)
        {
            if (score >= value)
            {
                obj = m_DicSocreItem[value];
                if (obj != null)
                {
                    obj.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the vertical reward list from the last reward row, in array order, whose id is 1
    /// and whose level the role has reached, then rebuilds the gem score list.
    /// </summary>
    private void updateIntegralPanel()
    {
        if (m_EnterCount > m_MaxNum)
        {
            return;
        }

        Database.Cfgappointment_reward[] arr = Database.Cfgappointment_reward.GetAll();
        if (arr != null)
        {
            Database.Cfgappointment_reward index = null;
            int roleLevel = 0;
            if (PelnoTra.LPersistentData.props != null)
                roleLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i].id == 1 && roleLevel >= arr[i].level)
                {
                    index = arr[i];
                }
            }
            // The child named Item is the clone template; it is hidden and kept while every other
            // child is destroyed.
            Transform socreItem = m_ItemVrlist.Find("Item");
            socreItem.gameObject.SetActive(false);
            for (int i = m_ItemVrlist.childCount - 1; i >= 0; i--)
            {
                Transform child = m_ItemVrlist.GetChild(i);
                if (child != socreItem)
                    GameObject.Destroy(child.gameObject);
            }
            m_DicSocreItem.Clear();
            for (int i = 0; i < index.reward.Length; i++)
            {
                // Each reward entry is [score threshold, item id]; zero thresholds are skipped,
                // and when two entries share a threshold only the first one's vfx is registered.
                if (index.reward[i][0] != 0)
                {
                    GameObject item = GameObject.Instantiate(socreItem.gameObject) as GameObject;
                    item.transform.parent = m_ItemVrlist;
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.one;
                    item.SetActive(true);
                    item.transform.Find("Score").GetComponent<UILabel>().text = index.reward[i][0].ToString();

                    showRewardItemList(item.transform, index.reward[i][1]);

                    if (!m_DicSocreItem.ContainsKey(index.reward[i][0]))
                    {
                        m_DicSocreItem.Add(index.reward[i][0], item.transform.Find("vfx").gameObject);
                    }
                }
            }
            m_ItemVrlist.GetComponent<UIGrid>().repositionNow = true;
        }
        initGemListScore();
    }

    /// <summary>
    /// Builds one horizontal entry per gem, up to the shorter of the config score list and
    /// m_listGem; entry i shows score list value i and the icon from the first combina row whose
    /// first element equals gem i.
    /// </summary>
    private void initGemListScore()
    {
        int[] socreList = Database.Cfgglobalsetup.GetIntArray("date_link_scorelist");
        int[][] combina = Database.Cfgglobalsetup.GetIntArray_2d("date_link_combina");

        int i = 0;
        // Unity defers Destroy to the end of the frame, so childCount and GetChild(i) stay stable
        // while this loop runs.
        for (i = 0; i < m_ItemHrlist.childCount; i++)
        {
            GameObject.Destroy(m_ItemHrlist.GetChild(i).gameObject);
        }

        for (i = 0; i < socreList.Length && i < m_listGem.Count; i++)
        {
            GameObject item = GameObject.Instantiate(m_socreItem.gameObject) as GameObject;
            item.transform.parent = m_ItemHrlist;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            item.transform.Find("Score").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.date_link_score),
                socreList[i].ToString());
            UISprite stone = item.transform.Find("Icon").GetComponent<UISprite>();
            for (int j = 0; j < combina.Length; j++)
            {
                if (combina[j][0] == m_listGem[i])
                {
                    int id = combina[j][1];
                    // If no combina row matches, the icon keeps the template's sprite.
                    stone.spriteName = string.Format("remove_{0}", id);
                    break;
                }
            }
        }

        m_ItemHrlist.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Adds an item grid under a reward entry only for ids below 30000 that exist in the item
    /// table; any other id leaves the entry without an item.
    /// </summary>
    private void showRewardItemList(Transform parent, int itemID)
    {
        Database.Cfgitem item = null;
        GoodGrid grid = null;
        bool isItemIDItem = (itemID < 30000);

        if (isItemIDItem)
        {
            item = Database.Cfgitem.GetFromDict(itemID);
        }

        if (isItemIDItem && item != null)
        {
            grid = GoodGrid.Create(item);
        }

        if (item == null)
        {
            return;
        }
        grid.transform.parent = parent;
        grid.gameObject.name = itemID.ToString();
        grid.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        grid.transform.localPosition = Vector3.zero;

        // Depths 21 and 22 draw the icon above the quality background, border and count label.
        grid.transform.Find("Icon").GetComponent<UISprite>().depth = 22;
        grid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
        grid.transform.Find("Bind").gameObject.SetActive(true);
        grid.transform.Find("Num").GetComponent<UILabel>().depth = 21;
        grid.transform.Find("BG").GetComponent<UISprite>().depth = 21;
    }

    /// <summary>
    /// Handles select and deselect replies for any role; only replies for the local role change
    /// m_isInRegion and m_isOutRegion, which is what stops CheckCollision's repeated requests.
    /// </summary>
    public void DateLink_Select(GS2U_DateLink_Select_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        m_indexValue = msg.m_listGemMatrix;
        if (msg.m_isSelect)
        {
            // The effect uses the message's x and y as world x and z, at the local player's
            // height.
            Vector3 point = new Vector3(msg.m_x, playerTran.position.y, msg.m_y);
            if (msg.m_roleID == m_MyRoleId)
            {
                m_isInRegion = true;
                m_isOutRegion = false;
                m_curMyEffectIndex = Singleton<VFXManager>.Instance.PlayAt(VFX_TOUCH_YES, point, LayerUtils.SceneObject);
            }
            else
            {
                // Only one handle for other roles is held, so a later select by another role
                // replaces it.
                m_curOtherEffectIndex = Singleton<VFXManager>.Instance.PlayAt(VFX_TOUCH_YES, point, LayerUtils.SceneObject);
            }
        }
        else
        {
            if (msg.m_roleID == m_MyRoleId)
            {
                m_isInRegion = false;
                m_isOutRegion = true;
            }
            // The handle unloaded depends on whether the reply belongs to the local role.
            Singleton<VFXManager>.Instance.Unload(msg.m_roleID == m_MyRoleId ? m_curMyEffectIndex : m_curOtherEffectIndex);
        }
    }

    public void DateLink_BuffAddScore(GS2U_DateLink_BuffAddScore_Sync msg)
    {
        EggRewardPanel.Open(string.Format(TextManager.GetText_S(TextDef.date_link_addscore),
            msg.m_score));
        // The displayed total comes from the message's full score, not from adding the gain
        // locally.
        setScore(msg.m_scoreAll);
    }

    /// <summary>
    /// Applies a board reset: new cell values, remaining count, gem order and cooldown, then
    /// rebuilds the gem score list and unloads both touch effects.
    /// </summary>
    public void DateLink_ResetGem(GS2U_DateLink_ResetGem_Sync msg)
    {
        if (msg != null)
        {
            m_indexValue = msg.m_listGemMatrix;
            EggRewardPanel.Open(TextManager.GetText_S(TextDef.date_link_reset));
            m_hasReffushNum = msg.m_resetCount;
            m_reffushNum.text = m_hasReffushNum.ToString();
            m_listGem = msg.m_listGem;
            m_reffushTime = msg.m_resetCD;
            CalculationReffushCd();
            initGemListScore();

            Singleton<VFXManager>.Instance.Unload(m_curMyEffectIndex);
            Singleton<VFXManager>.Instance.Unload(m_curOtherEffectIndex);
        }
    }

    public void DateLink_Link(GS2U_DateLink_Link_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        EggRewardPanel.Open(string.Format(TextManager.GetText_S(TextDef.date_link_connect), msg.m_score));
        setScore(msg.m_scoreAll);

        m_combo = msg.m_combo;
        m_comboMax = msg.m_comboMax;
        m_indexA = msg.m_indexA;
        m_indexB = msg.m_indexB;
        m_indexValue = msg.m_listGemMatrix;

        if (m_combo > 0)
        {
            // The two linked cells are zeroed locally, ids being 1-based, so CheckCollision will
            // not select them even if the received matrix still lists them.
            m_indexValue[m_indexA - 1] = 0;
            m_indexValue[m_indexB - 1] = 0;

            m_comboGr.gameObject.SetActive(true);
            m_combofilled.fillAmount = 0;
            m_isCombo = true;
            m_comboNum.text = string.Format(TextManager.GetText_S(TextDef.common_FashionPanel_Message2),
                m_combo.ToString());
            // The fill runs from 0 to 1 over the combo time and Update hides the group once
            // m_waitLinkTime passes; a 5-second combo time fills over 5 seconds, and each new
            // combo restarts both.
            TweenSpriteFillAmount.Begin(m_combofilled, m_date_link_time_combo, 0, 1);
            m_waitLinkTime = Time.time + m_date_link_time_combo;

            Vector3 point = new Vector3(msg.m_xA, playerTran.localPosition.y, msg.m_yA);
            Singleton<VFXManager>.Instance.PlayAt(VFX_COMBO_YES, point, LayerUtils.SceneObject);

            point = new Vector3(msg.m_xB, playerTran.localPosition.y, msg.m_yB);
            Singleton<VFXManager>.Instance.PlayAt(VFX_COMBO_YES, point, LayerUtils.SceneObject);
        }
    }

    public void GS2U_DateLink_BuffPower_Sync(GS2U_DateLink_BuffPower_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        // Stores the message's time and power values and shows both in the popup text.
        m_time = msg.m_time;
        m_power = msg.m_power;
        EggRewardPanel.Open(string.Format(TextManager.GetText_S(TextDef.date_link_scoretimes),
            m_time, m_power));
    }

    public void GS2U_DateLink_BuffBuff_Sync(GS2U_DateLink_BuffBuff_Sync msg)
    {
        // The popup shows the buff's name from the buff table; an id without a row shows nothing.
        Database.Cfgbuff buffItem = Database.Cfgbuff.Get(msg.m_buffID);
        if (buffItem != null)
        {
            EggRewardPanel.Open(string.Format(TextManager.GetText_S(TextDef.date_link_addbuff), buffItem.BuffName));
        }
    }

    public void GS2U_DateLink_BuffAddTime_Sync(GS2U_DateLink_BuffAddTime_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        // Replaces the end countdown with the remaining time and splits it as CalculationReffushCd
        // does; 125 seconds gives 0 h, 2 min, 5 s. The popup shows only the added time.
        m_endCountDown = msg.m_timeRemainder;

        m_hours_0 = (ulong)m_endCountDown / 3600;
        m_minutes_0 = (ulong)(m_endCountDown % 3600) / 60;
        m_seconds_0 = (ulong)(m_endCountDown % 3600) % 60;

        EggRewardPanel.Open(string.Format(TextManager.GetText_S(TextDef.date_link_addtime), msg.m_timeAdd));
    }

    public void GS2U_DateLink_DeduffBuff_Sync(GS2U_DateLink_DeduffBuff_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        Database.Cfgbuff buffItem = Database.Cfgbuff.Get(msg.m_buffID);
        if (buffItem != null)
        {
            EggRewardPanel.Open(string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_link_debuff),
                buffItem.BuffName));
        }
    }

    public void GS2U_DateLink_MainTime_Sync(GS2U_DateLink_MainTime_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        // Same end-countdown update as GS2U_DateLink_BuffAddTime_Sync, without a popup.
        m_endCountDown = msg.m_timeRemainder;
        m_hours_0 = (ulong)m_endCountDown / 3600;
        m_minutes_0 = (ulong)(m_endCountDown % 3600) / 60;
        m_seconds_0 = (ulong)(m_endCountDown % 3600) % 60;
    }

    private void btnReffushHandler(GameObject go)
    {
        // Sends a reset request at most once per m_reffushWaitTime while resets remain; the
        // remaining count changes only when DateLink_ResetGem arrives.
        if (m_reffushInitTime < Time.time && m_hasReffushNum > 0)
        {
            U2GS_DateLink_ResetGem_Request msg = new U2GS_DateLink_ResetGem_Request();
            Network.Networker.Instance.SendMessage(msg);
            m_reffushInitTime = Time.time + m_reffushWaitTime;
        }
    }

    /// <summary>
    /// Subtracts one second from time and from the h/m/s fields, borrowing from minutes when
    /// seconds are zero and from hours when both are; 00:01:00 becomes 00:00:59. With all three
    /// fields at zero it returns without touching the label.
    /// </summary>
    private void CountDown(ref int time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown,
        string titleName = "")
    {
        time--;

        if (seconds <= 0)
        {
            if (minutes <= 0)
            {
                if (hours <= 0)
                    return;
                else
                {
                    --hours;
                    minutes = 59;
                }
            }
            else
            {
                --minutes;
                seconds = 59;
            }
        }
        else
        {
            --seconds;
        }
        // Values below 10 get a leading zero, so 5 shows as 05.
        string sHours = hours < 10 ? "0" + hours : hours.ToString();
        string sMinutes = minutes < 10 ? "0" + minutes : minutes.ToString();
        string sSeconds = seconds < 10 ? "0" + seconds : seconds.ToString();

        string tContent = "{0}:{1}:{2}";
        textCountdown.text = titleName + string.Format(tContent, sHours, sMinutes, sSeconds);
        // Once the total reaches zero the label is emptied, overriding the text just written.
        if (time <= 0)
        {
            textCountdown.text = "";
            return;
        }
    }

    public static void ClosePanel()
    {
        // Does nothing when no panel of this type is open.
        EliminatePanel panel = UIManager.Instance.FindUISceneByType<EliminatePanel>();
        if (panel != null)
            UIManager.Instance.CloseScene(panel);
    }

    protected override void OnPreDestroy()
    {
        // Unloads both touch effects and resets the camera view that OnUIResLoaded switched.
        base.OnPreDestroy();

        Singleton<VFXManager>.Instance.Unload(m_curMyEffectIndex);
        Singleton<VFXManager>.Instance.Unload(m_curOtherEffectIndex);
        CameraControl camera = PelnoTra.Scene.GetCameraControl();
        if (camera != null)
            camera.ResetViewSetting(true);
    }

    /// <summary>
    /// 获取当前点所属的区域位置
    ///     先用1,2,3,4四个象限决定所在象限，剩下9宫格时逐格判断
    /// </summary>
    /// <param name="x">x坐标</param>
    /// <param name="y">z坐标</param>
    /// <param name="xc">中心范围点x坐标</param>
    /// <param name="yc">中心范围点y坐标</param>
    /// <param name="listIndex">当前范围区域的下标集合</param>
    private RET getIndex(float x, float y, float xc, float yc, List<byte> listIndex)
    {
        // A list of one id is a single bounds test, a count divisible by 4 recurses into the
        // quadrant holding the point, and any other count, 9 in practice, is tested cell by cell.
        byte size = (byte)listIndex.Count;
        if (1 == size)
        {

            return (new RET()
            {
                isIn = (x >= xc - sizeX / 2 && x <= xc + sizeX / 2 && y >= yc - sizeY / 2 && y <= yc + sizeY / 2),
                index = listIndex[0],
                x = x,
                z = y
            });
        }

        if (size % 4 == 0)
        {
            // For 36 cells distance = 6 / 4 = 1.5, so with size 8 and gap 2 the centre moves 15
            // units on each axis, to the middle of the quadrant's three cells.
            float distance = (float)System.Math.Sqrt(listIndex.Count) / 4;
            // Points exactly on a centre line go to the quadrant on the positive side.
            if (x >= xc && y >= yc)
            {
                float xt = xc + ((sizeX + distX) * distance);
                float yt = yc + ((sizeY + distY) * distance);

                return getIndex(x, y, xt, yt, fliterListByQuadrant1(listIndex));
            }
            else if (x < xc && y >= yc)
            {
                float xt = xc - ((sizeX + distX) * distance);
                float yt = yc + ((sizeY + distY) * distance);
                return getIndex(x, y, xt, yt, fliterListByQuadrant2(listIndex));
            }
            else if (x < xc && y < yc)
            {
                float xt = xc - ((sizeX + distX) * distance);
                float yt = yc - ((sizeY + distY) * distance);
                return getIndex(x, y, xt, yt, fliterListByQuadrant3(listIndex));
            }
            else
            {
                float xt = xc + ((sizeX + distX) * distance);
                float yt = yc - ((sizeY + distY) * distance);
                return getIndex(x, y, xt, yt, fliterListByQuadrant4(listIndex));
            }
        }
        else
        {
            // Centres are listed row by row from low z to high z, x increasing within each row,
            // matching the order in which the quadrant filters keep ids.
            List<Vector2> listPoint = new List<Vector2>();
            listPoint.Add(new Vector2(xc - sizeX - distX, yc - sizeY - distY));
            listPoint.Add(new Vector2(xc, yc - sizeY - distY));
            listPoint.Add(new Vector2(xc + sizeX + distX, yc - sizeY - distY));

            listPoint.Add(new Vector2(xc - sizeX - distX, yc));
            listPoint.Add(new Vector2(xc, yc));
            listPoint.Add(new Vector2(xc + sizeX + distX, yc));

            listPoint.Add(new Vector2(xc - sizeX - distX, yc + sizeY + distY));
            listPoint.Add(new Vector2(xc, yc + sizeY + distY));
            listPoint.Add(new Vector2(xc + sizeX + distX, yc + sizeY + distY));

            for (int r = 0; r < listPoint.Count; r++)
            {
                // With centre (0, 0) and defaults, point (12, 3) falls in quadrant 1 with ids 22,
                // 23, 24, 28, 29, 30, 34, 35, 36 around (15, 15); the cell centred at (15, 5)
                // spans x 11 to 19 and z 1 to 9, so r = 1 and the result is id 23.
                if (x >= listPoint[r].x - sizeX / 2 && x <= listPoint[r].x + sizeX / 2 &&
                    y >= listPoint[r].y - sizeY / 2 && y <= listPoint[r].y + sizeY / 2)
                {
                    RET ret = new RET();

                    ret.isIn = true;
                    ret.index = listIndex[r];
                    // These coordinates are the cell centre less 1; CheckCollision sends the
                    // player's own position instead.
                    ret.x = listPoint[r].x - 1;
                    ret.z = listPoint[r].y - 1;

                    return ret;
                }
            }
            // A point in a gap between cells, or outside the 3x3 block, returns index 0 and isIn
            // false.
            return (new RET() { isIn = false, index = 0 });
        }
    }

    private List<byte> fliterListByQuadrant1(List<byte> list)
    {
        // Treats the list as a square of side sqrt(count); for 36 entries side is 6 and half is 3,
        // so each quadrant filter keeps 9 ids.
        byte size = (byte)System.Math.Sqrt(list.Count);
        byte half = (byte)(size / (byte)2);
        List<byte> listGame = new List<byte>();
        for (byte i = 0; i < list.Count; i++)
        {
            // Column (position mod side) and row (position div side) both in the upper half:
            // larger x and larger z.
            if (i % size >= half && i / size >= half)
            {
                listGame.Add(list[i]);
            }
        }
        return listGame;
    }

    private List<byte> fliterListByQuadrant2(List<byte> list)
    {
        byte size = (byte)System.Math.Sqrt(list.Count);
        byte half = (byte)(size / (byte)2);
        List<byte> listGame = new List<byte>();
        for (byte i = 0; i < list.Count; i++)
        {
            // Columns in the lower half with rows in the upper half, matching the x < xc, y >= yc
            // branch.
            if (i % size < half && i / size >= half)
            {
                listGame.Add(list[i]);
            }
        }
        return listGame;
    }

    private List<byte> fliterListByQuadrant3(List<byte> list)
    {
        byte size = (byte)System.Math.Sqrt(list.Count);
        byte half = (byte)(size / (byte)2);
        List<byte> listGame = new List<byte>();
        for (byte i = 0; i < list.Count; i++)
        {
            // Column and row both in the lower half, for points below and left of the centre.
            if (i % size < half && i / size < half)
            {
                listGame.Add(list[i]);
            }
        }
        return listGame;
    }

    private List<byte> fliterListByQuadrant4(List<byte> list)
    {
        byte size = (byte)System.Math.Sqrt(list.Count);
        byte half = (byte)(size / (byte)2);
        List<byte> listGame = new List<byte>();
        for (byte i = 0; i < list.Count; i++)
        {
            // Columns in the upper half with rows in the lower half, for x >= xc and y < yc.
            if (i % size >= half && i / size < half)
            {
                listGame.Add(list[i]);
            }
        }
        return listGame;
    }
}
