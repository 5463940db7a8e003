/*
 * Runs a timed box-pushing minigame panel. Opening it with a welcome message reads the end point,
 * the push distance and the score cap from global config, then runs a one-second-step start
 * countdown. Once started, each frame compares the local player with the scene's NPC boxes. When
 * the player is close enough to a box, it picks the push side by angle, checks the target cell on
 * the navigator and sends one push request, then blocks further requests until the server replies
 * or a one-second timeout passes. Server replies remove boxes, add score and light reward
 * milestone markers, and per-box direction effects are built by coroutines and unloaded on reset
 * or destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Network.Messages;
using Common;
using Common.CommonHelper;
using PelnoTra;
using FloatCountdown;
using Locale;
using Database;
using Network;
using PelroTo;
using Daily;

public class DatePushBoxPanel : UIScene
{
    //玩家
    PelnoTra.LocalPlayer playerTran;
    //玩家当前位置
    Vector2 m_curPlayerPos;

    Countdown m_Countdown;


    UILabel m_timeLabel;

    /// <summary>
    /// Read only by CalculationReffushCd, which splits a positive value into hours, minutes and
    /// seconds.
    /// </summary>
    int m_reffushTime;

    UILabel m_curIntegral;
    UIProgressBar m_pressbar;

    Transform m_beginTime;
    UISprite m_beginCountdownSp;

    int m_beginCountDown;
    int m_endCountDown;
    bool m_isBegin;

    ulong m_endWaitTime = 1;
    ulong m_endInitTime;

    /// <summary>
    /// Seconds between steps of the start countdown in Update.
    /// </summary>
    float m_beginWaitTime = 1;
    float m_beginInitTime;

    /// <summary>
    /// Seconds after a push request before Update lets another one be sent if no server reply has
    /// arrived.
    /// </summary>
    float m_touchBoxWaitTime = 1;
    float m_touchBoxInitTime;

    float m_reffushArrowWaitTime = 1;
    float m_reffushArrowInitTime;

    float m_reffushCDInitTime;

    ulong m_hours_0;
    ulong m_minutes_0;
    ulong m_seconds_0;


    ulong m_hours_1;
    ulong m_minutes_1;
    ulong m_seconds_1;


    ulong m_hours_2;
    ulong m_minutes_2;
    ulong m_seconds_2;
    //上限
    int m_scoreMax;
    //终点位置
    Vector2 m_endPoint;
    //宝箱终点捡到距离
    float m_endDistence;
    //宝箱与玩家最小距离
    float m_distence;

    Transform m_pebbleBar; //石子
    Transform m_pebbleButton; //石子展开收缩按钮
    Transform m_nodePebble; //石子子节点

    Transform m_ItemVrlist;

    Transform m_comboGr;
    UISprite m_combofilled;
    UILabel m_comboNum;

    UILabel m_txtNoReward;

    const string VFX_PUSH_BOX = "other/vfx_26_50";

    const string ChargeEffectSlot = "p_m_origin";
    uint m_curMyEffectIndex;
    uint m_curOtherEffectIndex;

    Transform m_socreItem;
    /// <summary>
    /// Maps each reward milestone score to that reward row's "vfx" highlight object; a non-empty
    /// map tells updateIntegralPanel the list is already built.
    /// </summary>
    Dictionary<int, GameObject> m_DicSocreItem = new Dictionary<int, GameObject>();

    GS2U_DatePushBox_Welcome_Sync m_welcome;

    int m_curScore;

    bool m_isExpandPebble = true; //是否展开石头

    /// <summary>
    /// Gate for push requests: CheckCollision clears it when it sends, and Update (after the
    /// timeout) or UpdateBoxNpcState sets it again.
    /// </summary>
    bool m_isCanSendMsg = true;

    Transform m_arrowClone;
    Transform m_arrowGruop;

    Camera m_mainCamera;

    Camera mUiCamera;

    int m_arroWidth;

    List<PelnoTra.Npc> m_lstNpcs;
    /// <summary>
    /// Each box NPC's direction effect, which CheckCollision moves to the player and turns toward
    /// its box.
    /// </summary>
    Dictionary<PelnoTra.Npc, Transform> m_arrowDic;

    VFXBase m_VFXBase;
    /// <summary>
    /// Ids of the per-box effects, kept so ResetBox and OnPreDestroy can unload them.
    /// </summary>
    List<uint> m_vfxIndex;

    /// <summary>
    /// Today's entry count; when it exceeds m_MaxNum the reward list is hidden and the no-reward
    /// label is shown.
    /// </summary>
    int m_EnterCount;

    int m_MaxNum;

    private int m_curViewType;

    /// <summary>
    /// Reuses an existing panel by reactivating it, otherwise loads the prefab; either way it
    /// stores the welcome message and reruns InitPanel. InitPanel reads widgets cached by
    /// OnUIResLoaded, so those must already be found.
    /// </summary>
    public static DatePushBoxPanel Open(GS2U_DatePushBox_Welcome_Sync msg)
    {
        var panel = Common.UIManager.Instance.FindUISceneByType<DatePushBoxPanel>(false);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<DatePushBoxPanel>(
                       "UI/Panel/DateUndergroundCity/DatePushBoxPanel", false, true);

        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.m_welcome = msg;
        panel.InitPanel();
        return panel;
    }

    /// <summary>
    /// Caches widgets and points their anchors at the UI camera, reads the daily entry limit, shows
    /// the tutorial on a role's first visit, switches the camera to the box view and starts
    /// InitBoxNpc.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_arrowDic = new Dictionary<PelnoTra.Npc, Transform>();
        m_vfxIndex = new List<uint>();
        m_curIntegral = rootTransform.Find("Anchor/missTextInfo/Offset/0/curIntegral").GetComponent<UILabel>();
        m_pressbar = rootTransform.Find("Anchor/missTextInfo/Offset/0/pressbar").GetComponent<UIProgressBar>();
        m_timeLabel = rootTransform.Find("Anchor/Time/countDown/txt").GetComponent<UILabel>();
        m_Countdown = m_timeLabel.gameObject.AddComponent<Countdown>();
        UIEventListener.Get(rootTransform.Find("Anchor/Time/LeaveCopyMap").gameObject).onClick = ActivityPanel.OnClickLeaveCopyMap;

        {
            var anchor = rootTransform.Find("Anchor/BattleInfo").GetComponent<UIAnchor>();
            {
                anchor.uiCamera = Common.UIManager.Instance.camera;
            }
        }

        //这里是石子背景
        m_pebbleBar = rootTransform.Find("Anchor/missTextInfo/Offset");
        {
            var anchor = rootTransform.Find("Anchor/missTextInfo").GetComponent<UIAnchor>();
            {
                anchor.uiCamera = Common.UIManager.Instance.camera;
            }
        }

        {
            var anchor = rootTransform.Find("Anchor/Time").GetComponent<UIAnchor>();
            {
                anchor.uiCamera = Common.UIManager.Instance.camera;
            }
        }

        m_beginTime = rootTransform.Find("Anchor/beginTime");
        m_beginTime.gameObject.SetActive(false);
        m_beginCountdownSp = m_beginTime.Find("beginCountdown").GetComponent<UISprite>();

        BoxCollider collider = UIHelps.CreateMaskCollider(UIHelps.GetGameObject(m_beginTime, "Bg"));
        if (collider != null)
        {
            collider.enabled = true;
        }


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

        // With daily_count 3, a counter of 4 hides rewards while 3 still shows them; if the config
        // row is missing m_MaxNum stays 0, so any count above 0 hides them.
        m_EnterCount = Singleton<DailyManager>.Instance.GetDailyCounter(
            TDailyCounter.DailyType_Date_PushBox, 0);
        var configAppointment = Cfgappointment.Get((int)DateLimited.DateBox);
        if (configAppointment != null)
        {
            m_MaxNum = (int)configAppointment.daily_count;
        }


        m_txtNoReward.gameObject.SetActive(m_EnterCount > m_MaxNum);

        UIEventListener.Get(rootTransform.Find("Anchor/Time/TutorialBtn").gameObject).onClick += OnOpenTutorialPanel;

        Singleton<VFXManager>.Instance.PreloadPrefab("other/vfx_26_51", true);
        Singleton<VFXManager>.Instance.PreloadPrefab("other/vfx_26_52", true);

        // Falls back to role id 0 when the player's props are not loaded.
        var m_roleID = 0;
        if (LPersistentData.props != null)
        {
            m_roleID = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.RoleID);
        }
        // The key is the role id followed by the panel name (role 1001 gives
        // "1001DatePushBoxPanel"); an unset key reads 0, so the tutorial opens once per role and
        // the key is then set to 1.
        if (PlayerPrefs.GetInt("" + m_roleID + "DatePushBoxPanel") == 0)
        {
            PlayerPrefs.SetInt("" + m_roleID + "DatePushBoxPanel", 1);
            TheTutorialPanel.Open(configAppointment);
        }

        // The view set here is undone by ResetViewSetting(true) in OnPreDestroy.
        var cameraControl = Scene.GetCameraControl();
        if (cameraControl != null)
        {
            cameraControl.curViewType = ViewType.VIEW_DATE_BOX;
            cameraControl.ResetViewSetting();
        }

		Root.coro.StartCoroutine(InitBoxNpc());

    }

	private void OnOpenTutorialPanel(GameObject go)
	{
		var m_point = Cfgappointment.Get((int)DateLimited.DateBox);
		if (m_point != null)
		{
			TheTutorialPanel.Open(m_point);
		}
	}

    /// <summary>
    /// Collapsing slides the bar left by the width of its Back sprite and expanding returns it to x
    /// 0, over 0.8 seconds. The button's z rotation sign flips with the state.
    /// </summary>
    void OnButtonExpandInfo(GameObject go)
    {
        m_isExpandPebble = !m_isExpandPebble;

        Vector3 nodePeblePos = m_pebbleBar.transform.localPosition;
        float endValue = m_pebbleBar.Find("Back").GetComponent<UISprite>().width;
        nodePeblePos.x = m_isExpandPebble ? 0 : -endValue;

        TweenPosition.Begin(m_pebbleBar.gameObject, 0.8f, nodePeblePos);

        m_pebbleButton.localRotation = new Quaternion(0, 0, (m_isExpandPebble == true) ? -1 : 1, 1);
    }

    /// <summary>
    /// Does three independent jobs each frame: collision checks once started, reopening the request
    /// gate after its timeout, and stepping the start countdown.
    /// </summary>
    void Update()
    {
        if (m_isBegin)
        {
            CheckCollision();
        }

        if (m_touchBoxInitTime < Time.time)
        {
            m_isCanSendMsg = true;
        }

        // m_beginInitTime starts at 0, so the first step happens at once; with m_timeForBegin 3
        // the display goes 2, then 1 a second later, then 0, which sets m_isBegin and hides the
        // overlay.
        if (m_beginCountDown > 0 && m_beginInitTime <= Time.time)
        {
            m_beginInitTime = Time.time + m_beginWaitTime;

            m_beginCountDown--;

            FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)m_beginCountDown);
            m_beginCountdownSp.spriteName = "";
            if (m_beginCountDown <= 0)
            {
                m_isBegin = true;
                m_beginTime.gameObject.SetActive(false);
            }
        }
    }

    void CheckCollision()
    {
        if (playerTran == null)
        {
            return;
        }

        // Returning while a request is pending also freezes the direction effects until the gate
        // reopens.
        if (m_lstNpcs == null || m_lstNpcs.Count <= 0 || m_isCanSendMsg == false)
        {
            return;
        }

        // Fetches the player's push effect by index if InitBoxNpc did not get it.
        if (m_VFXBase == null)
        {
            m_VFXBase = Singleton<VFXManager>.Instance.Get(m_curMyEffectIndex);
        }

        Vector2 pos = playerTran.position2d;
        for (int i = 0; i < m_lstNpcs.Count; i++)
        {
            Transform arrowTran;
            if (m_arrowDic.TryGetValue(m_lstNpcs[i], out arrowTran))
            {
                if (arrowTran != null)
                {
                    // A box whose code is 0 has its effect hidden; any other has its effect placed
                    // at the player and aimed at the box.
                    if (m_lstNpcs[i].code == 0)
                    {
                        arrowTran.gameObject.SetActive(false);
                    }
                    else
                    {
                        arrowTran.gameObject.SetActive(true);
                        arrowTran.position = playerTran.position;
                        arrowTran.LookAt(m_lstNpcs[i].transform);
                    }
                }
            }

            // A push is considered only within half of m_distence; with m_distence 2 the player
            // must be within 1 unit of the box.
            if (Vector2.Distance(pos, m_lstNpcs[i].position2d) <= m_distence / 2)
            {
                // dir points from the box to the player, and the axis within 45 degrees of it
                // chooses the push side. Exact diagonals match none of the first three tests and
                // fall into the last branch.
                Vector2 dir = pos - m_lstNpcs[i].position2d;
                Vector3 unitDir = dir.normalized;

                float angleRight = Vector2.Angle(Vector2.right, unitDir);
                float angleLeft = Vector2.Angle(Vector2.left, unitDir);
                float angleUp = Vector2.Angle(Vector2.up, unitDir);
                float angleDown = Vector2.Angle(Vector2.down, unitDir);

                Vector3 playerPos;

                U2GS_DatePushBox_Request msg;

                bool isCanSend = false;
                if (angleRight < 45)
                {
                    // The target is the box moved m_distence away from the player along that axis,
                    // keeping the box's height as y and its 2D y as z. For example, a box at
                    // (10,5), a player at (11,5) and m_distence 2 give angleRight 0 and target
                    // (8,5).
                    playerPos = new Vector3(m_lstNpcs[i].position2d.x - m_distence, m_lstNpcs[i].position.y, m_lstNpcs[i].position2d.y);

                    if (playerTran.scene.navigator.IsBlocked(playerPos) == false)
                    {
                        isCanSend = true;
                    }

                }
                else if (angleLeft < 45)
                {
                    playerPos = new Vector3(m_lstNpcs[i].position2d.x + m_distence, m_lstNpcs[i].position.y, m_lstNpcs[i].position2d.y);

                    if (playerTran.scene.navigator.IsBlocked(playerPos) == false)
                    {
                        isCanSend = true;
                    }
                }
                else if (angleUp < 45)
                {
                    playerPos = new Vector3(m_lstNpcs[i].position2d.x, m_lstNpcs[i].position.y, m_lstNpcs[i].position2d.y - m_distence);

                    if (playerTran.scene.navigator.IsBlocked(playerPos) == false)
                    {
                        isCanSend = true;
                    }
                }
                else
                {
                    playerPos = new Vector3(m_lstNpcs[i].position2d.x, m_lstNpcs[i].position.y, m_lstNpcs[i].position2d.y + m_distence);

                    if (playerTran.scene.navigator.IsBlocked(playerPos) == false)
                    {
                        isCanSend = true;
                    }
                }
                // The request is sent only when the target cell is not blocked.
                if (isCanSend && m_isCanSendMsg)
                {
                    // The server is asked to delete the box when its target lies within half of
                    // m_endDistence of the end point.
                    float endDist = Vector2.Distance(new Vector2(playerPos.x, playerPos.z), m_endPoint);

                    // Closing the gate and stamping the time stops a request being sent every
                    // frame while the player stays in range.
                    m_isCanSendMsg = false;

                    m_touchBoxInitTime = Time.time + m_touchBoxWaitTime;

                    msg = new U2GS_DatePushBox_Request();
                    msg.m_code = m_lstNpcs[i].code;
                    msg.m_isDelete = endDist < m_endDistence / 2;
                    msg.m_x = playerPos.x;
                    msg.m_z = playerPos.z;
                    Networker.Instance.SendMessage(msg);
                }
            }
        }
    }
    //更新箱子状态
    public void UpdateBoxNpcState(GS2U_DatePushBox_Succeed_Sync msg)
    {
        // Finds the box by its code. A deleted box has its effect hidden and leaves the list, and
        // the score gain is shown before setScore stores the new total (current 30, server 50
        // shows 20).
        if (msg != null)
        {
            for (int i = 0; i < m_lstNpcs.Count; i++)
            {
                if (m_lstNpcs[i].code == msg.m_code)
                {
                    if (msg.m_isDelete)
                    {
                        Transform arrowTran;
                        if (m_arrowDic.TryGetValue(m_lstNpcs[i], out arrowTran))
                        {
                            if (arrowTran != null)
                            {
                                arrowTran.gameObject.SetActive(false);
                            }
                        }
                        m_lstNpcs.Remove(m_lstNpcs[i]);
                        int score = msg.m_score - m_curScore;
                        EggRewardPanel.Open(String.Format(TextManager.GetText_S(TextDef.date_box_connect), score));
                        setScore(msg.m_score);
                    }
                    // Stops after the first box with a matching code.
                    break;
                }
            }
        }
        // Reopens the request gate whether or not a box matched, including on a null message.
        m_isCanSendMsg = true;
    }

    /// <summary>
    /// Unloads every per-box effect and rebuilds them a second later in CreateEffect; the player's
    /// own push effect is kept.
    /// </summary>
    public void ResetBox(GS2U_Date_ResetBox_Sync msg)
    {
        EggRewardPanel.Open(TextManager.GetText_S(TextDef.date_box_reset));

        for (int i = 0; i < m_vfxIndex.Count; i++)
        {
            Singleton<VFXManager>.Instance.Unload(m_vfxIndex[i]);
        }
        m_vfxIndex.Clear();

        m_arrowDic.Clear();

        Root.coro.StartCoroutine(CreateEffect());
    }

    /// <summary>
    /// After a one-second wait, reads the scene's NPC list and sets up the player and cameras once,
    /// playing the player's push effect on its slot. It then plays one effect per NPC at the
    /// player's position, alternating vfx_26_51 and vfx_26_52 by even or odd index (both preloaded
    /// in OnUIResLoaded). Dictionary.Add throws if the same NPC is added twice.
    /// </summary>
    private IEnumerator InitBoxNpc()
    {
        yield return new WaitForSeconds(1f);
        m_lstNpcs = WorldState.activeScene.entities.listNpc;

        if (playerTran == null && EntityHelps.GetLP() != null)
        {
            playerTran = EntityHelps.GetLP();
            m_curPlayerPos = playerTran.position2d;

            m_mainCamera = EntityHelps.getMainCamera;
            mUiCamera = UIManager.Instance.camera;

            if (PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(playerTran, VFX_PUSH_BOX, ChargeEffectSlot, out m_curMyEffectIndex))
            {
                m_VFXBase = Singleton<VFXManager>.Instance.Get(m_curMyEffectIndex);
            }
        }

        for (int i = 0; i < m_lstNpcs.Count; i++)
        {
            uint otherVfxId = 0;
            VFXBase otherVfxBase = null;
            int vfxInex = i % 2 == 0 ? 1 : 2;
            otherVfxId = Singleton<VFXManager>.Instance.PlayAt("other/vfx_26_5" + vfxInex, playerTran.position, LayerUtils.SceneObject);
            otherVfxBase = Singleton<VFXManager>.Instance.Get(otherVfxId);
            m_arrowDic.Add(m_lstNpcs[i], otherVfxBase.transform);
            m_vfxIndex.Add(otherVfxId);
        }
    }

    /// <summary>
    /// Same per-NPC effect setup as InitBoxNpc but into a fresh dictionary; it relies on playerTran
    /// already being set by InitBoxNpc.
    /// </summary>
    private IEnumerator CreateEffect()
    {
        yield return new WaitForSeconds(1f);
        m_lstNpcs = WorldState.activeScene.entities.listNpc;
        m_arrowDic = new Dictionary<PelnoTra.Npc, Transform>();
        for (int i = 0; i < m_lstNpcs.Count; i++)
        {
            uint otherVfxId = 0;
            VFXBase otherVfxBase = null;
            int vfxInex = i % 2 == 0 ? 1 : 2;
            otherVfxId = Singleton<VFXManager>.Instance.PlayAt("other/vfx_26_5" + vfxInex, playerTran.position, LayerUtils.SceneObject);
            otherVfxBase = Singleton<VFXManager>.Instance.Get(otherVfxId);
            m_arrowDic.Add(m_lstNpcs[i], otherVfxBase.transform);
            m_vfxIndex.Add(otherVfxId);
        }
    }

    public void CreateBoxSuccsee(GS2U_DatePushBox_GreateNPC_Sync msg)
    {
    }

    private void InitPanel()
    {
        // date_nbox_endpoint holds the end point's x, its y and the pickup range, in that order.
        float endPointX = Database.Cfgglobalsetup.GetFloatArray("date_nbox_endpoint")[0];
        float endPointY = Database.Cfgglobalsetup.GetFloatArray("date_nbox_endpoint")[1];
        m_endDistence = Database.Cfgglobalsetup.GetFloatArray("date_nbox_endpoint")[2];

        m_endPoint = new Vector2(endPointX, endPointY);

        //宝箱与玩家最小距离
        m_distence = Database.Cfgglobalsetup.GetFloatArray("date_nbox_instance")[0];

        //上限
        m_scoreMax = Database.Cfgglobalsetup.GetIntArray("date_nbox_scoreMax")[0];

        m_beginCountDown = m_welcome.m_timeForBegin;
        m_beginTime.gameObject.SetActive(m_beginCountDown > 0);
        m_isBegin = m_beginCountDown <= 0;

        // The end countdown includes the start countdown; for example, 10 seconds to begin and 60
        // to play gives 70 seconds on the main panel.
        m_endCountDown = m_welcome.m_timeForEnd + m_welcome.m_timeForBegin;
        if (m_endCountDown > 0)
        {
            var main = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (main)
            {
                main.SetMainPanelCountDown(true,
                        Singleton<WeaponMaterialManager>.Instance.TransTimeFormat((uint)m_endCountDown), (uint)m_endCountDown, true);
            }
        }
        else
        {
            m_hours_0 = 0;
            m_minutes_0 = 0;
            m_seconds_0 = 0;
        }
        setScore(m_welcome.m_score);

        updateIntegralPanel();
    }

    void CalculationReffushCd()
    {
        if (m_reffushTime > 0)
        {
            // For 3725 seconds: 3725 / 3600 = 1 hour, 125 / 60 = 2 minutes, 125 % 60 = 5 seconds.
            m_hours_2 = (ulong)(m_reffushTime) / 3600;
            m_minutes_2 = (ulong)(m_reffushTime % 3600) / 60;
            m_seconds_2 = (ulong)(m_reffushTime % 3600 % 60);
        }
    }

    /// <summary>
    /// Builds the reward list once, and not at all when today's entries exceed the limit. The
    /// chosen config is the last row in array order with the DateBox id and a level at or below the
    /// player's.
    /// </summary>
    private void updateIntegralPanel()
    {
        if (m_EnterCount > m_MaxNum || m_DicSocreItem.Count > 0)
        {
            return;
        }
        Database.Cfgappointment_reward[] AUs = Database.Cfgappointment_reward.GetAll();

        if (AUs != null)
        {

            //赋值s

            Database.Cfgappointment_reward currAU = null;
            int playerLv = 0;
            if (LPersistentData.props != null)
            {
                playerLv = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            }

            for (int i = 0; i < AUs.Length; i++)
            {
                if (AUs[i].id == (int)DateLimited.DateBox && playerLv >= AUs[i].level)
                {
                    currAU = AUs[i];
                }
            }


            Transform item = m_ItemVrlist.Find("Item");
            item.gameObject.SetActive(false);
            // Each reward entry pairs a score threshold [0] with an item id [1]; entries with
            // threshold 0 are skipped, and for duplicate thresholds only the first row's vfx is
            // kept.
            for (int i = 0; i < currAU.reward.Length; i++)
            {
                if (currAU.reward[i][0] != 0)
                {
                    GameObject go = GameObject.Instantiate(item.gameObject) as GameObject;
                    go.transform.parent = m_ItemVrlist;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    go.SetActive(true);
                    go.transform.Find("Score").GetComponent<UILabel>().text = currAU.reward[i][0].ToString();
                    showRewardItemList(go.transform, currAU.reward[i][1]);
                    if (!m_DicSocreItem.ContainsKey(currAU.reward[i][0]))
                    {
                        m_DicSocreItem.Add(currAU.reward[i][0], go.transform.Find("vfx").gameObject);
                    }
                }
            }

            m_ItemVrlist.GetComponent<UIGrid>().repositionNow = true;
        }
    }


    /// <summary>
    /// summary:显示奖励
    /// </summary>
    private void showRewardItemList(Transform parent, int itemID)
    {
        Cfgitem temItem = null;
        GoodGrid ins = null;
        // Only ids below 30000 are looked up as items; other ids add no icon.
        bool isItem = itemID < 30000;
        if (isItem)
        {
            temItem = Cfgitem.GetFromDict(itemID);
        }
        if (isItem && temItem != null)
        {
            ins = GoodGrid.Create(temItem);
        }

        if (temItem == null) return;

        ins.transform.parent = parent;
        ins.gameObject.name = itemID.ToString();
        ins.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        ins.transform.localPosition = Vector3.zero;

        // Fixed depths keep the icon drawn above its quality frame, count and background.
        ins.transform.Find("Icon").GetComponent<UISprite>().depth = 22;
        ins.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
        ins.transform.Find("Bind").gameObject.SetActive(true);
        ins.transform.Find("Num").GetComponent<UILabel>().depth = 21;
        ins.transform.Find("BG").GetComponent<UISprite>().depth = 21;
    }

    /// <summary>
    /// The progress bar is score over the cap, so 45 of 90 shows 0.5. Every milestone at or below
    /// the score is lit and none is switched off here; with rewards hidden it only updates the text
    /// and bar.
    /// </summary>
    private void setScore(int score)
    {
        m_curScore = score;
        m_curIntegral.text = score.ToString();
        m_pressbar.value = (float)score / (float)m_scoreMax;
        if (m_EnterCount > m_MaxNum)
        {
            return;
        }

        GameObject go = null;
        foreach (var integral in m_DicSocreItem.Keys)
        {
            if (score >= integral)
            {
                go = m_DicSocreItem[integral];
                if (go != null)
                {
                    go.SetActive(true);
                }
            }
        }
    }

    //CountDown ---> 倒数计时器
    //time -----> 倒数秒时间
    //hours-----> 时
    //minutes---> 分
    //seconds---> 秒
    //textCountdown-----> 要显示的文本
    void CountDown(ref int time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown, string titleName = "")
    {
        // Counts both the plain seconds and the clock down by one step, borrowing from minutes and
        // then hours, so 00:01:00 shows 00:00:59. At 00:00:00 it returns without changing the
        // text, and once time reaches 0 the label is cleared.
        time--;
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
                    hours--;
                    minutes = 59;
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
        string h = hours < 10 ? "0" + hours.ToString() : hours.ToString();
        string m = minutes < 10 ? "0" + minutes.ToString() : minutes.ToString();
        string s = seconds < 10 ? "0" + seconds.ToString() : seconds.ToString();
        string val = "{0}:{1}:{2}";
        textCountdown.text = titleName + string.Format(val, h, m, s);
        if (time <= 0)
        {
            textCountdown.text = "";
            return;
        }
    }

    /// <summary>
    /// Does nothing if the panel is not open.
    /// </summary>
    public static void ClosePanel()
    {
        var panel = Common.UIManager.Instance.FindUISceneByType<DatePushBoxPanel>(false);
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
    }

    /// <summary>
    /// Unloads the per-box effects and the player's push effect, drops the NPC list reference and
    /// restores the camera view set in OnUIResLoaded.
    /// </summary>
    protected override void OnPreDestroy()
    {
        for (int i = 0; i < m_vfxIndex.Count; i++)
        {
            Singleton<VFXManager>.Instance.Unload(m_vfxIndex[i]);
        }
        m_arrowDic.Clear();
        m_lstNpcs = null;

        Singleton<VFXManager>.Instance.Unload(m_curMyEffectIndex);

        var cameraControl = Scene.GetCameraControl();
        if (cameraControl != null)
        {
            cameraControl.ResetViewSetting(true);
        }
    }
}
