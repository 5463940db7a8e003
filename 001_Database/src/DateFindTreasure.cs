/*
 * Runs the treasure-hunt date panel: Open reuses or creates the scene, stores the server welcome
 * message, then builds the panel from config and that message. Update counts down the start
 * overlay once per second. After it ends, each frame places arrow effects at the local player and
 * turns each one toward a monster position sent by the server. Score messages update a label, a
 * progress bar and reward-threshold highlights built from config; the highlights and the reward
 * list are skipped once today's entry count is over its limit. Destroying the panel unloads the
 * effects and resets the camera view.
 */
using System;
using System.Collections.Generic;
using Network.Messages;
using PelnoTra;
using PelroTo.VFX;
using UnityEngine;
using Common.CommonHelper;
using Common;
using PelroTo;
using Database;
using Object = UnityEngine.Object;

using Locale;

public class DateFindTreasure : UIScene
{
	private LocalPlayer playerTran; 

    Vector2 m_curPlayerPos;


    private ulong m_endWaitTime = 1;
    private Countdown m_Countdown;

    private UILabel m_timeLabel;
    private int m_reffushTime;
    private UILabel m_curIntegral;
    private UIProgressBar m_pressbar;
    Transform m_beginTime;
	UISprite m_beginCountdownSp;
    private int m_beginCountDown;
    private int m_endCountDown;
	private bool m_isBegin;
	private ulong m_endInitTime;

	private float m_beginWaitTime = 1f;
	private float m_beginInitTime;

    private ulong m_hours_0;
    private ulong m_minutes_0;
    private ulong m_seconds_0;

    private ulong m_hours_1;
    private ulong m_minutes_1;
    private ulong m_seconds_1;

    private int m_scoreMax;
    private Vector2 m_endPoint;
    private float m_endDistence;
    private float m_distence;
    private Transform m_pebbleBar;
    private Transform m_pebbleButton;
    private bool m_isExpandPebble = true;
    private Transform m_nodePebble;

    private Transform m_ItemVrlist;
    private Transform m_comboGr;
    private UISprite m_combofilled;
    private UILabel m_comboNum;
    private UILabel m_txtNoReward;

    const string VFX_PUSH_BOX = "other/vfx_26_50";
    const string ChargeEffectSlot = "p_m_origin";
    private uint m_curMyEffectIndex;
    private uint m_curOtherEffectIndex;
    private Transform m_socreItem;
    private bool m_isCanSendMsg = true;

    GS2U_DateFindTreasure_Welcome_Sync m_welcome;
    int m_curScore;
    Transform m_arrowClone;
    Transform m_arrowGruop;
    Camera m_mainCamera;
    Camera mUiCamera;
    int m_arroWidth;
    List<Vector3> m_lstNpcsPos;
    /// <summary>
    /// Maps each arrow effect's transform to the world position it should point at; it is rebuilt
    /// on every monster position sync.
    /// </summary>
    Dictionary<Transform, Vector3> m_arrowDic; 
    VFXBase m_VFXBase;
    /// <summary>
    /// Handles of the arrow effects currently playing, kept so they can be unloaded on the next
    /// sync or on destroy.
    /// </summary>
    List<uint> m_vfxIndex;
    /// <summary>
    /// Maps a reward score threshold to the highlight object on that reward's row; it is filled by
    /// updateIntegralPanel and read by setScore.
    /// </summary>
    Dictionary<int, GameObject> m_DicSocreItem = new Dictionary<int, GameObject>();
    int m_EnterCount;
    int m_MaxNum;
    public static DateFindTreasure Open(GS2U_DateFindTreasure_Welcome_Sync msg)
    {
        // An already open instance is reactivated rather than opened twice, so m_welcome and
        // InitPanel always apply to the single live panel.
        DateFindTreasure df = UIManager.Instance.FindUISceneByType<DateFindTreasure>();
        if (df == null)
        {
            df = UIManager.Instance.OpenScene<DateFindTreasure>("UI/Panel/DateUndergroundCity/DatePushBoxPanel");
        }
        else
        {
            df.gameObject.SetActive(true);
        }

        df.m_welcome = msg;

        // InitPanel reads nodes such as m_beginTime and m_curIntegral, which are assigned in
        // OnUIResLoaded, so those must already be resolved when this runs.
        df.InitPanel();

        return df;
    }


    #region Overrides

    private int m_curViewType;

    protected override void OnUIResLoaded()
    {
        m_arrowDic = new Dictionary<Transform, Vector3>();
        m_vfxIndex = new List<uint>();
        m_curIntegral = rootTransform.Find("Anchor/missTextInfo/Offset/0/curIntegral").GetComponent<UILabel>();
        m_pressbar = rootTransform.Find("Anchor/missTextInfo/Offset/0/pressbar").GetComponent<UIProgressBar>();
        m_timeLabel = rootTransform.Find("Anchor/Time/countDown/txt").GetComponent<UILabel>();
        // The Countdown component is added at runtime to the time label's object instead of being
        // looked up.
        m_Countdown = m_timeLabel.gameObject.AddComponent<Countdown>();
        rootTransform.Find("Anchor/BattleInfo").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;

        m_pebbleBar = rootTransform.Find ("Anchor/missTextInfo/Offset");

        rootTransform.Find("Anchor/missTextInfo").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;
        rootTransform.Find("Anchor/Time").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;
		m_beginTime = rootTransform.Find("Anchor/beginTime");
		m_beginTime.gameObject.SetActive(false);
		m_beginCountdownSp = m_beginTime.Find("beginCountdown").GetComponent<UISprite>();
		BoxCollider boxCollid = Common.CommonHelper.UIHelps.CreateMaskCollider(Common.CommonHelper.UIHelps.GetGameObject(m_beginTime, "Bg"));
		if(null != boxCollid)
			boxCollid.enabled = true;
        m_pebbleButton = rootTransform.Find("Anchor/missTextInfo/Offset/Button");
        m_pebbleButton.gameObject.SetActive(true);
        UIEventListener.Get(m_pebbleButton.gameObject).onClick += OnButtonExpandInfo;

        m_ItemVrlist = rootTransform.Find("Anchor/missTextInfo/Offset/0/ItemVrlist");
        m_socreItem = rootTransform.Find("Anchor/missTextInfo/Offset/0/Item");
        m_socreItem.gameObject.SetActive(false);

        m_comboGr = rootTransform.Find("Anchor/BattleInfo/comboGr/");
        m_combofilled = m_comboGr.FindChild("combofilled").GetComponent<UISprite>();
        m_comboNum = m_comboGr.FindChild("comboNum").GetComponent<UILabel>();
        m_comboGr.gameObject.SetActive(false);

        m_arrowGruop = rootTransform.Find("Anchor/Time/arrowGruop");
        m_arrowClone = rootTransform.Find("Anchor/Time/arrowGruop/arrowClone_0");
        m_arroWidth = m_arrowClone.GetComponent<UISprite>().width;
        m_txtNoReward = rootTransform.Find("Anchor/missTextInfo/Offset/txtNoReward").GetComponent<UILabel>();

        // Today's entry count is compared with the configured daily limit further down; if config
        // entry 4 is missing, m_MaxNum stays 0 and any count above 0 shows the no-reward text.
        m_EnterCount = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.DailyType_Date_FindTreasure);

        Cfgappointment appointment = Cfgappointment.Get(4);
        if (appointment != null)
        {
            m_MaxNum = appointment.daily_count;
        }
        m_txtNoReward.gameObject.SetActive(m_EnterCount > m_MaxNum);

        UIEventListener.Get(rootTransform.Find("Anchor/Time/TutorialBtn").gameObject).onClick += OnOpenTutorialPanel;

        Singleton<PelroTo.VFXManager>.Instance.PreloadPrefab("ui/vfx_25_51",true);
        Singleton<PelroTo.VFXManager>.Instance.PreloadPrefab("ui/vfx_25_52",true);
        
        int roleid = 0;

        if (LPersistentData.props != null)
        {

            roleid = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.RoleID);
        }
        // The PlayerPrefs key is the role id followed by the panel name, so role 1001 uses
        // "1001DateFindTreasure"; the tutorial opens automatically only the first time per role on
        // this device, and role id 0 is used when props are not loaded.
        if (PlayerPrefs.GetInt(roleid + "DateFindTreasure") == 0)
        {
            PlayerPrefs.SetInt(roleid + "DateFindTreasure", 1);
            TheTutorialPanel.Open(appointment);
        }
        
        
        CameraControl cameraControl = PelnoTra.Scene.GetCameraControl();
        if (cameraControl != null)
        {
            // Switching the camera to the treasure view here is undone in OnPreDestroy by
            // ResetViewSetting(true).
            cameraControl.curViewType = ViewType.VIEW_DATE_TREASURE;
            cameraControl.ResetViewSetting();
        }
        
    }

    void OnOpenTutorialPanel(GameObject go)
    {
        Cfgappointment appointment = Cfgappointment.Get(4);
        if (appointment != null)
        {
            TheTutorialPanel.Open(appointment);
        }
    }

    void OnButtonExpandInfo(GameObject go)
    {     
        // Expanded puts the bar at local x 0; collapsed slides it left by the width of its Back
        // sprite, so a 300 wide sprite moves it to -300 over 0.8 seconds.
        m_isExpandPebble = !m_isExpandPebble;

        Vector3 localPos = m_pebbleBar.transform.localPosition;
        float width = m_pebbleBar.transform.Find("Back").GetComponent<UISprite>().width;
        localPos.x = m_isExpandPebble ? 0:-width;
        TweenPosition.Begin(m_pebbleBar.gameObject, 0.8f, localPos);
        // Only the sign of the z component changes, so the toggle button faces the opposite way in
        // each state.
        m_pebbleButton.localRotation = new Quaternion(0,0,m_isExpandPebble ? -1 : 1,1);
    }

	void Update()
	{
		if(m_isBegin)
		{
			CheckCollision();
		}

		// m_beginInitTime holds the time of the next tick and starts at 0, so the first decrement
		// happens on the first frame; with m_timeForBegin 3 the count goes 3→2 at once, 1 a second
		// later and 0 a second after that, when play begins.
		if(m_beginCountDown > 0 && m_beginInitTime < Time.time)
		{
			m_beginInitTime = Time.time + m_beginWaitTime;
			m_beginCountDown --;
			FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)m_beginCountDown);
			// The overlay sprite is cleared on each tick and the digits are shown through
			// FloatCountdown instead.
			m_beginCountdownSp.spriteName = "";
			if(m_beginCountDown <= 0)
			{
				m_isBegin= true;
				m_beginTime.gameObject.SetActive(false);
            }
		}
	}
    #endregion

    // 检测碰撞
    private void CheckCollision()
    {
        // Keeps every arrow effect on the player and aimed at its target monster; until
        // ReffushMonsterPos has found the local player and received positions, it returns without
        // doing anything.
        if (playerTran == null)
        {
            return;
        }

        if (m_lstNpcsPos == null || m_lstNpcsPos.Count <= 0)   
        {
            return;
        }

        if (!m_isCanSendMsg)
        {
            return;
        }

        if (m_VFXBase == null)
        {
            // The player's charge effect is looked up lazily in case it was not available when
            // InitEffect played it.
            m_VFXBase = Singleton<PelroTo.VFXManager>.Instance.Get(m_curMyEffectIndex);
        }

        Vector2 curPlayerPos2 = playerTran.position2d;

        // m_isRestPos is set while ReffushMonsterPos rebuilds m_arrowDic; the loop below is
        // skipped whenever it is set.
        if (m_isRestPos)
        {
            return;
        } 
        foreach (KeyValuePair<Transform, Vector3> kvp in m_arrowDic)
        {
            if (kvp.Key != null)
            {
                kvp.Key.position = this.playerTran.position;
                // LookAt uses the stored monster position, whose height is 0, so arrows tilt when
                // the player is not at height 0.
                kvp.Key.LookAt(kvp.Value);
            }
        }   
    }

    // 刷新宝箱 秘宝中
    public void ResetFindTreasure(GS2U_Date_ResetFindTreasure_Sync msg)
    {
        // The reset message's fields are not read; only a localized refresh notice is shown.
        EggRewardPanel.Open(TextManager.GetText_S(TextDef.date_hide_refresh));
    }


    bool m_isRestPos;
    public void ReffushMonsterPos(GS2U_MonsterMoveSync msg)
    {
        if (msg == null || msg.m_monsterPosList == null)
        {
            return;
        }
        // InitEffect runs first because the loop below places effects at playerTran's position.
        m_isRestPos = true;
        InitEffect();
        m_lstNpcsPos = new List<Vector3>();
        for (int i = 0; i < msg.m_monsterPosList.Count; i++)
        {
            // The server sends ground coordinates; height is fixed at 0.
            Vector3 pos = new Vector3(msg.m_monsterPosList[i].m_x, 0, msg.m_monsterPosList[i].m_z);
            m_lstNpcsPos.Add(pos);
        }
        // Effects from the previous sync are unloaded before new ones are made, so there is one
        // arrow per current monster.
        for (int i = 0; i < m_vfxIndex.Count; i++)
        {
            Singleton<VFXManager>.Instance.Unload(m_vfxIndex[i]);
        }
        m_vfxIndex.Clear();
        m_arrowDic.Clear();
        m_arrowDic = new Dictionary<Transform, Vector3>();

        for (int i = 0; i < m_lstNpcsPos.Count; i++)
        {
            uint uiEffIndex = 0;
            VFXBase vfx = null;
            // Arrow effects alternate by index: even indices play other/vfx_26_51 and odd ones
            // other/vfx_26_52.
            int id = i % 2 == 0 ? 1: 2;
            uiEffIndex =  Singleton<VFXManager>.Instance.PlayAt("other/vfx_26_5" + id, this.playerTran.position, LayerUtils.SceneObject);
                vfx = Singleton<PelroTo.VFXManager>.Instance.Get(uiEffIndex);
            m_arrowDic[vfx.transform] = m_lstNpcsPos[i];
            m_vfxIndex.Add(uiEffIndex);
        }        
        m_isRestPos = false;
    }

    private void InitEffect()
    {
        // Setup runs only while the local player is still unknown, so the player, cameras and
        // charge effect are fetched once and later calls do nothing.
        if (playerTran == null)
        {
            if (EntityHelps.GetLP() != null)
            {
                playerTran = EntityHelps.GetLP();
                m_curPlayerPos = playerTran.position2d;
                this.m_mainCamera = Common.CommonHelper.EntityHelps.getMainCamera;
                mUiCamera = UIManager.Instance.camera;

                //播放初始动画
                if (PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(playerTran, VFX_PUSH_BOX, ChargeEffectSlot, out m_curMyEffectIndex))
                {
                    // The handle m_curMyEffectIndex is also unloaded in OnPreDestroy.
                    m_VFXBase = Singleton<PelroTo.VFXManager>.Instance.Get(m_curMyEffectIndex);
                }
            }          
        }
    }

    private void InitPanel()
    {
        // date_nbox_endpoint holds three values: end point x, end point z, then the end distance.
        float[] arr = Cfgglobalsetup.GetFloatArray("date_nbox_endpoint");
        float x =  arr[0];
        float z =  arr[1];
        m_endDistence = arr[2];
        m_endPoint = new Vector2(x, z);
        m_distence = Cfgglobalsetup.GetFloatArray("date_nbox_instance")[0];
        m_scoreMax = Cfgglobalsetup.GetIntArray("date_hide_scoreMax")[0];

		m_beginCountDown = m_welcome.m_timeForBegin;
		m_beginTime.gameObject.SetActive(m_beginCountDown > 0);
		// A start countdown of 0 or less means play begins at once with no overlay.
		m_isBegin = m_beginCountDown > 0 ? false :true;

        // The main panel countdown covers the start wait plus the play time, so 5 seconds to begin
        // and 300 to play show 305.
        m_endCountDown = (int)m_welcome.m_timeForEnd + (int)m_welcome.m_timeForBegin;
        if (m_endCountDown > 0)
        {
            MainPanel parent = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (parent)
            {
                parent.SetMainPanelCountDown(true, Singleton<WeaponMaterialManager>.Instance.TransTimeFormat((uint)m_endCountDown), (uint)m_endCountDown);
            }
        }
        else
        {
            m_hours_0 = 0;
            m_minutes_0 = 0;
            m_seconds_0 = 0;
        }
        // The initial score comes from the welcome message; setScore also sets the progress bar.
        setScore((int)m_welcome.m_score);

        updateIntegralPanel();
    }
    void updateIntegralPanel()
    {
        // Over the daily limit no reward rows are built, which matches the no-reward text shown in
        // OnUIResLoaded.
        if (m_EnterCount > m_MaxNum)
        {
            return;
        }

        Cfgappointment_reward[] values = Cfgappointment_reward.GetAll();
        if (values != null)
        {
            Cfgappointment_reward appointment_reward = null;

            int rolelv = 0;
            if (LPersistentData.props != null)
            {
                rolelv = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            }

            // Every reward row with id 4 whose level is at or below the role level matches, and
            // the last match in array order is kept.
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].id == 4 && rolelv >= values[i].level)
                {
                    appointment_reward = values[i];
                }
            }

            // The child named Item is the hidden template; every other child is destroyed from the
            // end so that removing children does not skip any index.
            Transform item = m_ItemVrlist.Find("Item");
            item.gameObject.SetActive(false);
            for (int c = m_ItemVrlist.childCount - 1; c >= 0; c--)
            {
                Transform child = m_ItemVrlist.GetChild(c);
                if (child != item)
                {
                    child.gameObject.SetActive(false);
                    Object.Destroy(child.gameObject);
                }
            }
            m_DicSocreItem.Clear();
            if (appointment_reward == null)
            {
                return;
            }
            for (int i = 0; i < appointment_reward.reward.Length; ++i)
            {
                // Each reward entry is a pair of score threshold and item id; entries with
                // threshold 0 are skipped.
                if (appointment_reward.reward[i][0] == 0)
                {
                    continue;
                }
                GameObject cloneObj = GameObject.Instantiate(item.gameObject);
                cloneObj.transform.parent = m_ItemVrlist;
                cloneObj.transform.localScale = Vector3.one;
                cloneObj.transform.localPosition = Vector3.zero;

                cloneObj.SetActive(true);
                cloneObj.transform.Find("Score").GetComponent<UILabel>().text = appointment_reward.reward[i][0].ToString();

                showRewardItemList(cloneObj.transform, appointment_reward.reward[i][1]);
                // If two entries share a threshold, only the first row's highlight is registered.
                if (!m_DicSocreItem.ContainsKey(appointment_reward.reward[i][0]))
                {
                    m_DicSocreItem.Add(appointment_reward.reward[i][0], cloneObj.transform.Find("vfx").gameObject);
                }
            }
            // repositionNow makes the UIGrid lay out the new clones on its next update.
            this.m_ItemVrlist.GetComponent<UIGrid>().repositionNow = true;
        }
    }

     void showRewardItemList(Transform parent, int itemID)
    {             
        Cfgitem item = null;
        GoodGrid grid = null;

        // Only ids below 30000 are looked up as items; any other id leaves the row without an item
        // grid.
        bool isItem = itemID < 30000;

        if (isItem)
        {
            item = Cfgitem.GetFromDict(itemID);
        }

        if (isItem && item != null)
        {
            grid = GoodGrid.Create(item,0);
        }

        if (item == null) { return; }
       
        grid.transform.parent = parent;
        grid.gameObject.name = itemID.ToString();
        grid.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
        grid.transform.localPosition = Vector3.zero;

        // The depths keep the item's icon, background and count drawn in a fixed order on the
        // reward row.
        grid.transform.Find("Icon").GetComponent<UISprite>().depth = 22;
        grid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
        grid.transform.Find("Bind").gameObject.SetActive(true);
         grid.transform.Find("Num").GetComponent<UILabel>().depth = 21;
         grid.transform.Find("BG").GetComponent<UISprite>().depth = 21;
    }

    private void setScore(int score)
    {
        this.m_curScore = score;
        m_curIntegral.text = score.ToString();
        // Float division, so 150 of 300 fills the bar to 0.5.
        m_pressbar.value = (float)score / m_scoreMax;
      

        if (m_EnterCount > m_MaxNum)
        {
            return;
        }

        GameObject go = null;

        // Highlights are only switched on here, never off, so every threshold at or below the
        // score stays lit; with thresholds 100 and 200, a score of 150 lights only the 100 row.
        foreach (int _score in m_DicSocreItem.Keys)
        {
            if (score >= _score)
            {
                go = m_DicSocreItem[_score];
                if (go != null)
                {
                    go.SetActive(true);
                }
            }
        }
    }

    //显示时间区域
    void CountDown(ref int time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown, string titleName ="")
    {
        // Lowers the remaining total by one second and steps the hour, minute and second fields
        // down, so 0:01:00 becomes 0:00:59; when all three are already 0 it returns before
        // changing the label.
        time -= 1;

        if (seconds <= 0)
        {
            if (minutes <= 0)
            {
                if (hours <= 0)
                {
                    return;
                }
                else
                {
                    hours -= 1;
                    minutes = 59;
                }
            }
            else
            {
                minutes -= 1;
                seconds = 59;
            }
        }
        else
        {
            seconds -= 1;
        }

        // Each field is padded to two digits, so 5 hours 3 minutes 9 seconds shows as 05:03:09.
        string SHours = hours < 10 ? "0" + hours : hours.ToString();
        string SMinutes = minutes < 10 ? "0" + minutes : minutes.ToString();
        string SSeconds = seconds < 10 ? "0" + seconds : seconds.ToString();
        string strFormat = "{0}:{1}:{2}";
        textCountdown.text = titleName + string.Format(strFormat, SHours, SMinutes, SSeconds);

        // Once the total runs out the label is emptied, replacing the text set just above.
        if (time <= 0)
        {
            textCountdown.text = "";
			return;
        }
    }

    public void RefreshSocre(GS2U_Date_FindTreasure_Sync msg)
    {
		// The gain is taken before setScore overwrites m_curScore, so going from 120 to 150
		// reports 30.
		int addscore = msg.m_score - m_curScore;
        setScore((int)msg.m_score);

		EggRewardPanel.Open(string.Format(TextManager.GetText_S(TextDef.date_hide_connect), addscore));
    }

    public static void ClosePanel()
    {
        DateFindTreasure df = UIManager.Instance.FindUISceneByType<DateFindTreasure>();
        if (df != null)
        {
            UIManager.Instance.CloseScene(df);         
        }
    }


    protected override void OnPreDestroy()
    {
        // Arrow effects are unloaded here as well as in ReffushMonsterPos, since the panel can
        // close between syncs.
        for (int i = 0; i < m_vfxIndex.Count;i++)
        {
            Singleton<VFXManager>.Instance.Unload(m_vfxIndex[i]);
        }
        m_arrowDic.Clear();
        if (m_lstNpcsPos != null)
        {
            m_lstNpcsPos.Clear();
        }
        
        Singleton<PelroTo.VFXManager>.Instance.Unload(m_curMyEffectIndex);

        CameraControl cameraControl = PelnoTra.Scene.GetCameraControl();
        if (cameraControl != null)
        {
            // Passing true restores the camera from the treasure view set in OnUIResLoaded.
            cameraControl.ResetViewSetting(true);
        }
        
    }
}
