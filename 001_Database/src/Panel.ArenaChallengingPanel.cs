/*
 * Drives the ladder 1v1 arena scene UI, from the pre-battle countdown through the fight timer to
 * the result popup. When its resources load, it hides every other UI scene outside
 * ms_dontHidePanelList, starts a 1-second ticker and shows the configured fight length on
 * MainPanel. SetCountDownSecs starts the pre-battle countdown. When that countdown ends, or when
 * ForceToStartBattle is called, CountDownEnd starts the total fight timer and turns off the
 * background mask. SetSubPanelBattleEndPanelShow hands the battle-end message to
 * ArenaChallengingBattleEndSubPanel, and OnPreDestroy restores the hidden UI. The static
 * InitDelegate hooks the scene's leave-world signal once, and that hook closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

using PelnoTra;
using Common;
using Database;
using PelroTo;
using Locale;
using Network.Messages;

/// <summary>
/// OnUIResLoaded must read the config before InitFont, because SetTotalCountDown uses
/// m_totelChallengeTime.
/// </summary>
public class ArenaChallengingPanel : UIScene
{
    private byte m_countDownSecs;		//倒计时秒数

    private UILabel m_challengeGiveUpLabel;  //放弃挑战
    private UILabel m_challengeCountDownTimerLabel; //倒计时
    private GameObject m_challengeGiveUpBtn;         //放弃按钮
    private Transform m_centerAnchor;
    /// <summary>
    /// Holds only the objects HideUI itself deactivated, so ShowUI re-enables exactly those and
    /// leaves the rest alone.
    /// </summary>
    private List<GameObject> m_toHide = new List<GameObject>();

    public Common.CommonHelper.Clocks m_ticker;  //计时器

    //计时器
    public Common.CommonHelper.Clocks m_countDownTimer;    //开始倒计时
    public Common.CommonHelper.Clocks m_totalChallengeTimer; //本局挑战总时间

    private ArenaChallengingBattleEndSubPanel m_arenaChallengingBattleEndSubPanel;
    private UIPanel m_battleEndPanel;
	/// <summary>
	/// The default of 180 is replaced by the "jjc_time" setting in InitPanelObjs.
	/// </summary>
	private uint m_totelChallengeTime = 180;


    protected override void OnUIResLoaded()
    {
        InitPanelObjs();
        InitPanelObjFuncs();
        InitFont();
        RegNetMsgCallBack();
        HideUI();
    }

    protected override void OnStart()
    {
        // By the time the load completes the panel may be closed. It is looked up again through
        // UIManager, and the texture is unloaded if the panel is gone.
        TextureLoader.AsyncLoadTexture("Textures/UI/Result_panel", delegate(UnityEngine.Object retObject)
        {
            Texture2D tex = retObject as Texture2D;
            ArenaChallengingPanel panel = Common.UIManager.Instance.FindUISceneByType<ArenaChallengingPanel>();
            if (panel != null)
            {
                UITexture BG_tittle = rootTransform.FindChild("SubPanel/BattleEndPanel/BG_tittle").GetComponent<UITexture>();
                if (BG_tittle != null && tex != null)
                {
                    BG_tittle.mainTexture = tex;
                }
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
    }

    public override void OnUpdate()
    {
        if (m_ticker != null)
        {
            float deltaTime = Time.deltaTime;
            // Countdown work happens only when the ticker built with 1.0 in InitPanelObjFuncs
            // reports its alarm, not on every frame.
            if (m_ticker.TimesUp(deltaTime))
            {
                if (m_countDownTimer != null)
                {
                    // Rounds the remaining time up. Example: with 5 countdown seconds and an
                    // Interval of 1.3, 5 - 1.3 = 3.7 and the display shows 4.
                    byte countDownSec = (byte)Mathf.Ceil(m_countDownSecs - (float)m_countDownTimer.Interval);  //向上取整
                    SetCountDownUILabelSecond(countDownSec);
                    if (m_countDownTimer.OverTime())
                    {
                        m_countDownTimer = null;
                    }
                }

                if (m_totalChallengeTimer != null)
                {
                    // Dropping the finished timer makes m_totalChallengeTimer null again, which is
                    // the state ForceToStartBattle tests for.
                    if (m_totalChallengeTimer.OverTime())
                    {
                        m_totalChallengeTimer = null;
                    }
                }
            }
        }

    }

    protected override void OnPreDestroy()
    {
        // Restores the hidden UI before the result popup releases its effect and textures.
        ShowUI();
        if (m_arenaChallengingBattleEndSubPanel != null)
        {
            m_arenaChallengingBattleEndSubPanel.OnDestory();
        }
    }

    private void InitPanelObjs()
    {
        Transform root = rootTransform;
        m_challengeGiveUpLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(root, "RightAnchor/ChallengeGiveUp/Label");
        m_challengeCountDownTimerLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(root, "CenterAnchor/ChallengeCountDownTimer/Label");
        m_challengeGiveUpBtn = Common.CommonHelper.UIHelps.GetGameObject(root, "RightAnchor/ChallengeGiveUp");
        m_centerAnchor = root.FindChild("CenterAnchor");
        m_battleEndPanel = Common.CommonHelper.UIHelps.GetComponentInChild<UIPanel>(root, "SubPanel/BattleEndPanel");
        if (m_battleEndPanel != null)
        {
            // RequireComponent attaches the result popup script to the BattleEndPanel node if it
            // is not there yet, so the popup's Awake wiring runs on that node.
            m_arenaChallengingBattleEndSubPanel = Common.UnityUtils.RequireComponent<ArenaChallengingBattleEndSubPanel>(m_battleEndPanel.gameObject);
        }
		m_totelChallengeTime = (uint)Cfgglobalsetup.GetInt("jjc_time");

        Common.CommonHelper.UIHelps.CreateMaskCollider(Common.CommonHelper.UIHelps.GetGameObject(root, "BG"));
    }

    private void InitPanelObjFuncs()
    {
        if (m_ticker == null)
        {
            m_ticker = new Common.CommonHelper.Clocks(1.0f);
            m_ticker.SetAlarm();
        }
    }

    private void InitFont()
    {
        if (m_challengeGiveUpLabel != null)
        {
            m_challengeGiveUpLabel.text = TextManager.GetText_S(TextDef.common_Arena_ChallengeGiveUp);
        }
        SetTotalCountDown(m_totelChallengeTime);
    }

    private void RegNetMsgCallBack()
    {

    }

    /// <summary>
    /// Casts the base message and opens the result popup only for a GS2U_Ladder1v1BattleEnd; null
    /// or other message types are ignored.
    /// </summary>
    private void OnGS2U_Ladder1v1BattleEnd(Network.Messages.BaseMessage msg)
    {
        if (msg != null)
        {
            Network.Messages.GS2U_Ladder1v1BattleEnd temMsg = msg as Network.Messages.GS2U_Ladder1v1BattleEnd;
            if (temMsg != null)
            {
                SetSubPanelBattleEndPanelShow(true, temMsg);
            }

        }

    }


    //设置倒计时UI
    public static void SetArenaChallengingPanelCountDown(byte countDownSecs)
    {
        // A static entry point that acts only when SinglePanelMgr currently has an arena panel;
        // otherwise the call does nothing.
        ArenaChallengingPanel arenaCPanel = Singleton<SinglePanelMgr>.Instance.getArenaChallengingPanel;
        if (arenaCPanel != null)
        {
            arenaCPanel.SetCountDownUIShow(true);
            arenaCPanel.SetCountDownUILabelSecond(countDownSecs);
        }

    }

    //开始倒计时
    public void SetCountDownSecs(byte countDownSecs)
    {
        m_countDownSecs = countDownSecs;
        // CountDownEnd is handed to the clock as its end callback, so the fight timer starts when
        // this countdown expires.
        m_countDownTimer = new Common.CommonHelper.Clocks((float)countDownSecs, true, null, CountDownEnd);
        m_countDownTimer.SetAlarm();

        SetCountDownUIShow(true);
        SetCountDownUILabelSecond(m_countDownSecs);
    }

    //倒计时结束
    public void CountDownEnd()
    {
        // Registering the leave hook here covers a player who leaves mid-fight without using the
        // result popup.
        ArenaChallengingPanel.InitDelegate();
        if (m_countDownTimer != null)
        {
            m_countDownTimer = null;
        }

        SetCountDownUIShow(false);
        // Starts the fight timer with the configured length and turns off the background mask that
        // blocked input during the countdown.
        m_totalChallengeTimer = new Common.CommonHelper.Clocks((float)m_totelChallengeTime, true);
        m_totalChallengeTimer.SetAlarm();

        BoxCollider maskCollider = Common.CommonHelper.UIHelps.GetComponentInChild<BoxCollider>(rootTransform, "BG");
        if (maskCollider != null)
        {
            maskCollider.enabled = false;
        }
    }

    //建筑怪物死了 强制开始战斗
    public static void ForceToStartBattle(uint totelBattleTime)
    {
        ArenaChallengingPanel arenaCPanel = Singleton<SinglePanelMgr>.Instance.getArenaChallengingPanel;
        // A running total timer means the fight has already started, so the forced start is
        // skipped. The totelBattleTime argument is not read.
        if (arenaCPanel != null && arenaCPanel.m_totalChallengeTimer == null)
        {
            arenaCPanel.CountDownEnd();
        }

    }

    public void SetCountDownUIShow(bool toShow)
    {
        if (toShow)
        {
            // Only showing touches the mask. Hiding leaves it enabled, and CountDownEnd switches
            // it off separately.
            BoxCollider maskCollider = Common.CommonHelper.UIHelps.CreateMaskCollider(Common.CommonHelper.UIHelps.GetGameObject(rootTransform, "BG"));
            if (maskCollider != null)
            {
                maskCollider.enabled = true;
            }
        }

        if (m_centerAnchor != null)
        {
            m_centerAnchor.gameObject.SetActive(toShow);
        }
    }


    public void SetCountDownUILabelSecond(byte sec)
    {
        if (m_challengeCountDownTimerLabel != null)
        {
            // The seconds are forwarded to the FloatCountdown singleton, and this label's own text
            // is not written; the label only has to exist.
            FloatCountdown.FloatCountdown.Instance.SetStartCountdown(sec);
        }
    }

    private void SetTotalCountDown(uint secs)
    {
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        // With no MainPanel open, the fight length is simply not shown.
        if(mainPanel)
            mainPanel.SetMainPanelCountDown(true, Singleton<WeaponMaterialManager>.Instance.TransTimeFormat(secs), secs, true);
    }

    public void SetSubPanelBattleEndPanelShow(bool toShow, Network.Messages.GS2U_Ladder1v1BattleEnd msg = null)
    {
        if (m_arenaChallengingBattleEndSubPanel != null)
        {
            // Shows or hides the popup before filling it, because SetPanelShow reactivates the
            // object and restarts its auto-close clock.
            m_arenaChallengingBattleEndSubPanel.SetPanelShow(toShow);
        }

        if (toShow)
        {
            if (m_arenaChallengingBattleEndSubPanel != null && msg != null)
            {
                m_arenaChallengingBattleEndSubPanel.SetPanelInfo(msg);
            }
        }

        // The fight timer is dropped on every call, whether the popup is shown or hidden.
        if (m_totalChallengeTimer != null)
        {
            m_totalChallengeTimer = null;
        }
    }

    private void HideUI()
    {
        Common.UIManager.Instance.HideAllExclude(ms_dontHidePanelList);
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
        {
            mainPanel.SetMianPanelAnchorShow(false);
            Transform skillOffset = mainPanel.transform.FindChild("BottomRight/SkillOffset/Transform");
            // The skill node is recorded only if it was visible in the hierarchy, so ShowUI never
            // turns on one that was already hidden.
            if(skillOffset != null && skillOffset.gameObject.activeInHierarchy)
            {
                skillOffset.gameObject.SetActive(false);
                m_toHide.Add(skillOffset.gameObject);
            }
        }
    }
    private void ShowUI()
    {
        if (Common.UIManager.Instance != null)
        {
            Common.UIManager.Instance.ShowAll();
            MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel != null)
            {
                mainPanel.SetMianPanelAnchorShow(true);
            }
        }

        // Runs even when UIManager is gone, and the list is not cleared afterward.
        for (int i = 0; i < m_toHide.Count; ++i )
        {
            GameObject go = m_toHide[i];
            if (go != null)
            {
                go.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Static, so the leave-world handler is added only once per run no matter how many arena
    /// panels open. It is never removed.
    /// </summary>
    private static bool ms_delegated = false;
    public static void InitDelegate()
    {
        if (ms_delegated == false)
        {
			ms_delegated = true;
            Game.Sig.scene.slot_LeaveWorldState += Auto_ClosePanel;
        }
    }

    public static void Auto_ClosePanel(PelnoTra.Scene mainScene)
    {
        // Closes whichever ArenaChallengingPanel is open. The PelnoTra.Scene argument is not used.
        Common.CommonHelper.UIHelps.CloseOpenedUIPanel<ArenaChallengingPanel>();
    }

    /// <summary>
    /// HideAllExclude receives these type names as the panels to leave visible.
    /// </summary>
    private static string[] ms_dontHidePanelList =
	{
		typeof(ArenaChallengingPanel).Name,
		typeof(HUDSys.HUDPanel).Name,
		typeof(MainPanel).Name,
		typeof(MainMenuPanel).Name,
	};   //仅保留hud血条		如果更改 相应的地方也要改 全局搜索ms_dontHidePanelList即可
}
