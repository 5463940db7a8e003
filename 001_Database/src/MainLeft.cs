/*
 * Sets up the left-side main-screen widgets. Awake finds the GM and WW buttons, wires them to open
 * their panels and hides them both, subscribes to player-prompt and team signals, and applies the
 * current team state once. Start sets the localized text of the camera-setting label. Destroy must
 * be called to remove the four signal subscriptions added in Awake. The egg and team click
 * handlers either send a trigger-event message or open the team panel.
 */
using Common;
using PelnoTra;
using UnityEngine;
using Goods;
using Database;
using UnityEngine.Rendering;

public class MainLeft : MonoBehaviour
{
    bool m_isOne = false;

    private Transform offset;

    private GameObject m_gm;
    private GameObject m_ww;

    public void SetMainStyle(bool isOne)
    {
        
    }

	Vector3 teamOne = new Vector3(60f, -210f, 0f); //队伍位置1
	Vector3 teamTwo = new Vector3(60f, -210f, 0f); //队伍位置2
	
	Vector3 backpackOne = new Vector3(60f, -290f, 0f); //背包位置1
	Vector3 backpackTwo = new Vector3(480f, 70f, 0f); //背包位置2
	
	
	Vector3 systemOne = new Vector3(165f, -210f, 0); //世界vs主页位置
	Vector3 systemTwo = new Vector3(165f, -210f, 0);   //世界vs队伍位置
	
	
	Vector3 bossBatRankOne = new Vector3(150f, -250f, 0); //右边排行位置1
	Vector3 bossBatRankTwo = new Vector3(645f, 65f, 0); //右边排行位置2

	/// <summary>
	/// Ten seconds, as given by the field's initializer.
	/// </summary>
	float m_waitTime = 10f;

	/// <summary>
	/// Fixed local target position, in UI units.
	/// </summary>
	Vector3 m_TargetPos = new Vector3(1056.69f,-435f,0);

    //闪烁时间
    const float twinkTime = 0.5f;

    bool isPrompt = false;
    bool twink = false;

    float time = 0f;

    GameObject m_btnInvitation = null;

    float m_initTime;
    
    public void SetEggsTipsBtn(bool isShow)
    {
        // Only the time of the call is stored; isShow is not read.
        m_initTime = Time.time;
    }
    
    public void SetRedTips(bool show, int num = 0)
    {
    }

    void Awake()
    {
        offset = this.transform;

        m_gm = offset.FindChild("GM").gameObject;
        m_ww = offset.FindChild("WW").gameObject;

        // Plain assignment replaces any earlier click handler on these buttons instead of adding
        // to it.
        UIEventListener.Get(m_gm).onClick = delegate(GameObject o) {
            GMPanel.Open();
        };
        UIEventListener.Get(m_ww).onClick = delegate(GameObject o) {
            AddPointCountDownPanel.Open();
        };

        // Both buttons start hidden even though their click handlers are wired.
        m_gm.SetActive(false);
        m_ww.SetActive(false);


        // These four subscriptions hold references to this component until Destroy removes them.
        Game.Sig.player.slot_PlayerPrompt += OnGoodsPrompt;
        Game.Sig.Team.slot_TeamMemberChanged += OnTeamMemberChanged;

        Game.Sig.Team.slot_PrepareEnterCopy += OnPrepareToEnterCopy;
        Game.Sig.Team.slot_SampleTeamApplySuccess += StartPrepareTeam;

        //初始默认为个人的状态
        OnTeamMemberChanged(TeamManager.Instance.m_teamInfo, 0);
    }

    private void Start()
    {
        InitPanelFont();
    }

    #region 界面跳出

    public void Destroy()
    {

        // Each removal matches one subscription made in Awake.
        Game.Sig.player.slot_PlayerPrompt -= OnGoodsPrompt;
        Game.Sig.Team.slot_TeamMemberChanged -= OnTeamMemberChanged;
        Game.Sig.Team.slot_PrepareEnterCopy -= OnPrepareToEnterCopy;
        Game.Sig.Team.slot_SampleTeamApplySuccess -= StartPrepareTeam;

    }
    #endregion

    /// <summary>
    /// 开始队伍匹配
    /// </summary>
    void StartPrepareTeam()
    {
      
    }

    /// <summary>
    /// 匹配成功 进入不同的队伍
    /// </summary>
    /// <param name="time"></param>
    void OnPrepareToEnterCopy(int time)
    {

    }

    /// <summary>
    /// 队伍状态变化
    /// </summary>
    /// <param name="data"></param>
    /// <param name="whoChanged"></param>
    public void OnTeamMemberChanged(TeamManager.TeamInfo data, ulong whoChanged)
    {



    }

    /// <summary>
    /// 背包提示
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isPrompt"></param>
    void OnGoodsPrompt(TMenuType type, bool isPrompt)
    {

    }

    void Update()
    {
        if (isPrompt)
        {
            // Elapsed time since the time field, worked out only while isPrompt is true.
            float currentTime = Time.time - time;
        }
    }

    #region 排行榜位置改变

    void MoveToTarget(Vector3 pos)
    {
    }

    void MoveToBack(Vector3 pos)
    {
    }

    void OnMoveToTargetFinish()
    {
        // Set by the finish callback of the move toward the target.
        m_isMoveOver = true;
    }

    void OnMoveToBackFinish()
    {
        m_isMoveToTarget = false;
    }

    #endregion

    #region ON CLICK
    void btnRedTipsHandler(GameObject go)
    {

    }

    void OnEggsClick(GameObject go)
    {
        // Hidden before the message is sent, so a second click cannot send it again.
        go.SetActive(false);
        Network.Messages.GS2U_TriggerEvent msg = new Network.Messages.GS2U_TriggerEvent();
        Network.Networker.Instance.SendMessage(msg);

    }

    void OnTeamClick(GameObject go)
    {
        // Opens the team panel on every click, whatever the current team state.
        TeamPanel.Open();
    }
    #endregion

    /// <summary>
    /// 设置字体
    /// </summary>
    void InitPanelFont()
    {
        // Looks for the label at "SystemSet/Label" under this transform and leaves it alone if
        // none is found.
        UILabel label = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(this.transform, "SystemSet/Label");
        if (label != null)
        {
            label.text = Locale.TextManager.GetText_S(Locale.TextDef.common_cameraSetting);
        }
    }
    bool m_isMoveOver = false;
    bool m_isMoveToTarget = false;
}
