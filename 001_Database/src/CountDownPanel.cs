/*
 * Shows a duel countdown digit and a win, lose or draw result, each with a sound, on a panel
 * driven by the CountDownPanelLogic singleton. SetCountDown starts or stops the countdown, and
 * setting DuelResultShow shows a result, cancels any running countdown and starts a 5000 ms
 * display timer. Tick must be called every frame; it measures elapsed time with GameTime
 * milliseconds, pushes each new digit to the panel and closes the panel once neither a countdown
 * nor a result is showing. The panel reads the digit back through
 * CountDownPanelLogic.CountDownNumShow, so the logic stores the digit before asking the panel to
 * refresh.
 */
using Common;
using UnityEngine;
using Locale;

public class CountDownPanel : UIScene
{
	private UILabel m_numLabel;
	private UILabel m_resultLabel;

	/// <summary>
	/// Caches the digit and result labels under Anchor/Offset; if that node is not found both
	/// labels stay null.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		Transform t = rootTransform.Find("Anchor/Offset");
		
		if(t != null)
		{
			m_numLabel = t.Find("Num").GetComponent<UILabel>();
			m_resultLabel = t.Find("Result").GetComponent<UILabel>();
		}
	}
	
	/// <summary>
	/// Shows the number label and hides the result. A digit of 0 leaves the previous text in place.
	/// </summary>
	public void ChangeCountDownShow()
	{
		m_numLabel.gameObject.SetActive(true);
		int countdown = CountDownPanelLogic.Instance.CountDownNumShow;
        if (countdown != 0)
        {
            m_numLabel.text = countdown.ToString();
        }
		
		HiddenResult();

        // Assumes CombatCountdown1 through CombatCountdown5 are consecutive in the enum. For
        // example, countdown 3 plays CombatCountdown1 - 2.
        if (countdown > 0 && countdown <= 5)
        {
            EventSound.TEvent eventId = EventSound.TEvent.CombatCountdown1 - countdown + 1;
            EventSound.play(eventId);
        }
	}
	
    public void HiddenCountDownShow()
    {
        m_numLabel.gameObject.SetActive(false);
    }

	/// <summary>
	/// Codes 0, 1 and 2 mean fail, success and draw, as noted on m_result; any other code keeps the
	/// old text and plays no sound, but the label is still shown. The countdown digit is always
	/// hidden.
	/// </summary>
	public void ShowResult(int result)
	{
        if (result == 0)
        {
            m_resultLabel.text = TextManager.GetText_S(TextDef.duel_fail);
            EventSound.play(EventSound.TEvent.CombatLose);
        }
        else if (result == 1)
        {
            m_resultLabel.text = TextManager.GetText_S(TextDef.duel_success);
            EventSound.play(EventSound.TEvent.CombatSccess);
        }
        else if (result == 2)
        {
            m_resultLabel.text = TextManager.GetText_S(TextDef.duel_draw);
            EventSound.play(EventSound.TEvent.CombatTimeIsOver);
        }
		m_resultLabel.gameObject.SetActive(true);
		
		HiddenCountDownShow();
	}
	
	public void HiddenResult()
	{
		m_resultLabel.gameObject.SetActive(false);
	}

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (WorldState.activeScene != null)//考虑pk没有传送阵情况
        {
            // When the current map is of type Planes, MainPanel is told to show its planes tips,
            // with a flag saying whether the subtype is DuelPlanes.
            var map = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (map != null && map.GetMapType() == Database.TMapType.Planes)
                Common.UIManager.Instance.FindUISceneByType<MainPanel>().ShowPlanesTips(map.subtype == (int)Database.TMapSubType.DuelPlanes);
        }
    }
}

public class CountDownPanelLogic : Singleton<CountDownPanelLogic>
{
	private bool m_isCountdown = false;
	private bool m_isDuelCountdownTimeFinish = false;//倒数是否结束
    /// <summary>
    /// Overwritten by each SetCountDown call, after clamping to at most 5. ClearData resets the
    /// shown digit to this value.
    /// </summary>
    private int m_countdownTime = 3;
    private DuelCountDownState m_countDownState = DuelCountDownState.Undefine;//倒数状态
	private const int m_maxCountdownTime = 5;
	/// <summary>
	/// Millisecond timestamp taken when the countdown starts; each Tick measures the elapsed time
	/// from it.
	/// </summary>
	private double m_countdownTimeMark = 0;
	private int m_countDownNumShow;
	
	private int m_result = -1;//-1：未知 0:失败 1：胜利 2:平局
    private const int m_showResultTime = 5000;//5秒
	private double m_showResultTimeMark = 0;

    public int CountDownNumShow
    {
        get{ return m_countDownNumShow; }
    }

    /// <summary>
    /// 战斗结果
    /// </summary>
    public int DuelResultShow
    {
        get
        {
            return m_result;
        }
        set
        {
            // Values outside 0..2 are ignored completely and do not restart the timer. A valid
            // value cancels a running countdown, which hides the digit, and restarts the 5000 ms
            // display timer.
            if (value > -1 && value < 3)
            {
                m_result = value;
                CountDownPanel panel = SinglePanelMgr.Instance.countDownPanel;
                if (panel != null)
                {
                    panel.ShowResult(m_result);
                }
                if (IsCountdown)
                {
                    SetCountDown(false);
                }
                m_showResultTimeMark = GameTime.GetNowTimeMillisecond();
            }
        }
    }

    /// <summary>
    /// 获取倒数时刻代表的意义
    /// </summary>
    /// <value>The type of the count down.</value>
    public DuelCountDownState CountDownState
    {
        get { return m_countDownState; }
    }

	public bool IsCountdown
	{
		get {return m_isCountdown;}
	}

	public bool IsDuelCountdownTimeFinish
	{
		get {return m_isDuelCountdownTimeFinish;}
	}
	
	/// <summary>
	/// Only the upper bound is clamped, so 8 becomes 5, while 0 or less ends on the next Tick.
	/// Stopping with the default arguments also resets the state to Undefine.
	/// </summary>
	public void SetCountDown(bool value,DuelCountDownState state = DuelCountDownState.Undefine ,int countdownTime = 5)
	{
		m_isCountdown = value;
        m_countDownState = state;
        if (countdownTime > m_maxCountdownTime)
        {
            countdownTime = m_maxCountdownTime;
        }
        m_countdownTime = countdownTime;

		if(IsCountdown)
		{
			m_isDuelCountdownTimeFinish = false;
            m_countdownTimeMark = GameTime.GetNowTimeMillisecond();
            m_countDownNumShow = m_countdownTime;

            CountDownPanel panel = SinglePanelMgr.Instance.countDownPanel;
            if (panel != null)
            {
                panel.ChangeCountDownShow();
            }
            // Starting a countdown drops any pending result, so TickResultShow stops timing it.
            if (m_result != -1)
            {
                m_result = -1;
            }
		}
		else
		{
            CountDownPanel panel = SinglePanelMgr.Instance.TryGetCountDownPanel();
            if (panel != null)
            {
                panel.HiddenCountDownShow();
            }
		}
	}
	
	/// <summary>
	/// deltaTime is not read; all timing comes from GameTime.
	/// </summary>
	public void Tick(float deltaTime)
	{
		TickCountNum();
		TickResultShow();
	}
	
	private void TickCountNum()
	{
		if(m_isCountdown)
		{
            double nowTime = GameTime.GetNowTimeMillisecond();
			// The test is strict, so a 3 s countdown ends only after more than 3000 ms have
			// passed.
			if(nowTime - m_countdownTimeMark > m_countdownTime * 1000)
			{
				m_isDuelCountdownTimeFinish = true;
				m_isCountdown = false;
				m_countdownTimeMark = nowTime;

                CountDownPanel panel = SinglePanelMgr.Instance.TryGetCountDownPanel();
                if (panel != null)
                {
                    if (m_countDownState == DuelCountDownState.Start)
                    {
                        EventSound.play(EventSound.TEvent.CombatStart);
                    }
                    panel.HiddenCountDownShow();
                    // With a result still showing, the panel stays open and TickResultShow closes
                    // it later.
                    if (m_result == -1)
                    {
                        UIManager.Instance.CloseScene(panel);
                    }
                }
			}
			else
			{
                // The digit is the total minus the whole seconds elapsed. For example, a 3 s
                // countdown at 1500 ms gives 3 - 1 = 2. The panel refreshes only when the digit
                // changes, so each number's sound plays once.
                int cdnum = m_countdownTime - (int)((nowTime - m_countdownTimeMark) / 1000);
                if (cdnum != m_countDownNumShow)
                {
                    m_countDownNumShow = cdnum;

                    CountDownPanel panel = SinglePanelMgr.Instance.TryGetCountDownPanel();
                    if (panel != null)
                    {
                        panel.ChangeCountDownShow();
                    }
                }
			}
		}
	}
	
	private void TickResultShow()
	{
		if(m_result != -1)
		{
			double nowTime = GameTime.GetNowTimeMillisecond();
			if(nowTime - m_showResultTimeMark >= m_showResultTime)
			{
				m_result = -1;

                CountDownPanel panel = SinglePanelMgr.Instance.TryGetCountDownPanel();
                if (panel != null)
                {
                    panel.HiddenResult();
                    // A countdown started during the result display keeps the panel open.
                    if (!m_isCountdown)
                    {
                        UIManager.Instance.CloseScene(panel);
                    }
                }
			}
		}
	}
	
	public void EnterToLoginInitData ()
	{
		ClearData();
	}
	
	public void BackToLoginClearData ()
	{
		ClearData();
	}

	/// <summary>
	/// m_result and m_countDownState are left as they are.
	/// </summary>
	private void ClearData()
	{
		m_isCountdown = false;
		m_isDuelCountdownTimeFinish = false;
        m_countdownTimeMark = 0;
		m_countDownNumShow = m_countdownTime;
	}
}
