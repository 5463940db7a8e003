/*
 * Runs the dark land side HUD: the time left, the player's magic crystal count, the daily entry
 * count, a waiting-for-floor indicator and a pop-up notice for crystals gained. On load it
 * resolves its labels and tweens, sets the visible rows from DarkLandLogic.IsTiming, and
 * subscribes to integer attribute changes and the daily-count network message. OnPreDestroy
 * removes both subscriptions. DarkLandLogic drives the waiting indicator and the crystal notice
 * through SetWaitingState, SetGetNumInfo and CloseGetNumInfo, and OnUpdate counts the time down
 * every frame.
 */
using UnityEngine;
using Locale;
using Database;
using Network;
using Network.Messages;
using Common;
using Daily;
using Game;
using static Client;
using PelnoTra;

public class DarkLandSideTipPanel : UIScene
{
    private UILabel m_timeValue;
    private UILabel m_numValue;
    private UILabel m_getDesc;
    private TweenAlpha m_getDescAlpha;
    private TweenScale m_getDescScale;
    private float m_leftSeconds;
    /// <summary>
    /// Fade-out of the crystal notice takes 0.2 seconds and its pop-in scale takes 0.3 seconds.
    /// </summary>
    private const float m_tweenAlphaTime = 0.2f;
    private const float m_tweenScaleTime = 0.3f;
    /// <summary>
    /// Background height in pixels with the time row shown (200) and without it (135).
    /// </summary>
    private const int m_timeVisualHeight = 200;
    private const int m_timeUnVisualHeight = 135;
    /// <summary>
    /// The crystal notice pops in from half size.
    /// </summary>
    private Vector3 m_tweenScaleBegin = new Vector3(0.5f, 0.5f, 0.5f);
    private GameObject m_waitingPoint;
    private UILabel m_waitDesc;

    private UILabel m_getCount;
    /// <summary>
    /// Daily maximum read from the global setup key "dark_maximum", shown as the denominator of the
    /// entry counter.
    /// </summary>
    private int m_GetCountMaxDay;
    private NetMessageReg m_msgReg;

    /// <summary>
    /// The crystal count is seeded from the persisted local player data, and after that only
    /// attribute-change signals update it.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        Transform offset = rootTransform.Find("Anchor/Offset");
        UILabel timeDesc = offset.Find("InfoShowPoint/Time/Desc").GetComponent<UILabel>();
        //遗忘之地时间
        timeDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.timeTip);
        //遗忘之地结晶
        UILabel numDesc = offset.Find("InfoShowPoint/Num/Desc").GetComponent<UILabel>();
        numDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.magicCrystalTip);
        m_timeValue = offset.Find("InfoShowPoint/Time/Value/Label").GetComponent<UILabel>();
        m_numValue = rootTransform.Find("Anchor1/GetCountDay/Label1").GetComponent<UILabel>();

        Transform getDescTrans = rootTransform.Find("Center_Anchor/Offset/GetDesc");
        m_waitingPoint = offset.Find("WaitingPoint").gameObject;
        m_waitDesc = m_waitingPoint.transform.Find("Desc").GetComponent<UILabel>();
        m_getDesc = getDescTrans.GetComponent<UILabel>();
        m_getDescAlpha = getDescTrans.GetComponent<TweenAlpha>();
        m_getDescScale = getDescTrans.GetComponent<TweenScale>();
        SetNumIcon();
        SetTimeAndNumVisual();
        InitWatingVisual();
        NumUpdate(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.MagicCrystal));

        // Must be removed in OnPreDestroy, or the signal would keep calling a destroyed panel.
        Game.Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;

        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_SendPlayerDailyCountList>(OnNetMessage)
            );
        m_getCount = rootTransform.Find("Anchor1/GetCountDay/Label").GetComponent<UILabel>();
        rootTransform.Find("Anchor1").GetComponent<UIAnchor>().uiCamera = Common.UIManager.Instance.camera;
        m_GetCountMaxDay = Database.Cfgglobalsetup.GetInt("dark_maximum");
        // Initial counter shown until a daily count list message arrives and replaces the
        // numerator.
        m_getCount.text = string.Format("{0}/{1}", Singleton<DailyManager>.Instance.GetMapEnterCount(6, 6), m_GetCountMaxDay);
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    private void InitWatingVisual()
    {
        m_waitingPoint.SetActive(false);
    }

    private void SetNumIcon()
    {
        Database.Cfgitem item = Database.Cfgitem.GetFromDict(ItemSet.GetWealthyItemId(WealthType.MagicCrystal));
        if (item != null)
        { 
            UISprite curPic = rootTransform.Find("Anchor/Offset/InfoShowPoint/Num/pic").GetComponent<UISprite>();
            if (curPic != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, curPic, item.iconPath.ToString());
            }
        }
    }

    /// <summary>
    /// Only reacts to the local player's MagicCrystal change; the value is shown as received,
    /// whatever relativeValue says.
    /// </summary>
    public void OnAttributeChangeInt(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character.IsLocalPlayer())
        {
            switch (type)
            {
                case RolebaseAttribute.MagicCrystal:
                    NumUpdate(value);
                    break;
            }
        }
    }

    /// <summary>
    /// When timing is off the whole info block is hidden, not just the time row.
    /// </summary>
    private void SetTimeAndNumVisual()
    {
        Transform infoShowPoint = rootTransform.Find("Anchor/Offset/InfoShowPoint");
        UISprite bg = infoShowPoint.Find("Bg").GetComponent<UISprite>();
        Transform time = infoShowPoint.Find("Time");
        if (DarkLandLogic.IsTiming)
        {
            infoShowPoint.gameObject.SetActive(true);
            time.gameObject.SetActive(true);
            bg.height = m_timeVisualHeight;
        }
        else
        {
            infoShowPoint.gameObject.SetActive(false);
            time.gameObject.SetActive(false);
            bg.height = m_timeUnVisualHeight;
        }
    }

    /// <summary>
    /// The floor number is only formatted into the text when waiting; hiding keeps the previous
    /// text.
    /// </summary>
    public void SetWaitingState(bool isWaiting, int floor)
    {
        m_waitingPoint.SetActive(isWaiting);
        if (isWaiting && m_waitDesc != null)
        {
            m_waitDesc.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.waitingToEnterFloor), floor);
        }
    }
    
    public override void OnUpdate()
    {
        TimeUpdate();
    }

    public void SetTime(float value)
    {
        m_leftSeconds = value;
    }

    /// <summary>
    /// Subtracts the frame time from the stored seconds each frame and truncates to whole seconds
    /// before splitting into days, hours and minutes. For example, 3661.7 becomes 3661, which is 0
    /// days, 1 hour and 1 minute. Nothing happens unless SetTime has set a starting value and
    /// IsTiming is on.
    /// </summary>
    private void TimeUpdate()
    {
        if (DarkLandLogic.IsTiming)
        {
            int d, h, m;
            m_leftSeconds -= Time.deltaTime;
            GameTime.TransSecondsToTime((int)m_leftSeconds, out d, out h, out m);
            m_timeValue.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.leftTimeToSecond), d, h, m);
        }
    }

    public void NumUpdate(int num)
    {
        m_numValue.text = num.ToString();
    }

    /// <summary>
    /// An empty name or a negative number is ignored and the current notice stays as it is.
    /// </summary>
    public void SetGetNumInfo(string name,int num)
    {
        if (!string.IsNullOrEmpty(name) && num >= 0)
        {
            m_getDesc.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.killGetMagicCrystal), name,num);
            // Resets and replays the scale tween from half size to full size over 0.3 seconds, so
            // each new notice pops in again.
            m_getDescScale.ResetToBeginning();
            m_getDescScale.from = m_tweenScaleBegin;
            m_getDescScale.to = Vector3.one;
            m_getDescScale.duration = m_tweenScaleTime;
            m_getDescScale.PlayForward();

            // Stops any fade started by CloseGetNumInfo and forces full opacity, so a new notice
            // is visible even if the previous one was fading out.
            m_getDescAlpha.enabled = false;
            m_getDesc.alpha = 1;
        }
    }

    /// <summary>
    /// Fades the notice from fully visible to invisible over 0.2 seconds.
    /// </summary>
    public void CloseGetNumInfo()
    {
        m_getDescAlpha.ResetToBeginning();
        m_getDescAlpha.from = 1;
        m_getDescAlpha.to = 0;
        m_getDescAlpha.duration = m_tweenAlphaTime;
        m_getDescAlpha.PlayForward();
    }

    /// <summary>
    /// Uses only the first entry whose id and type both equal DailyType.DarkLand, showing its value
    /// over the configured maximum. A list without such an entry leaves the counter unchanged.
    /// </summary>
    private void OnNetMessage(GS2U_SendPlayerDailyCountList iMsg)
	{		
		if (null != iMsg && null != iMsg.m_playerDailyCountList)
		{
            for (int i = 0, imax = iMsg.m_playerDailyCountList.Count; i < imax; i++)
			{
                PlayerDailyCount info = iMsg.m_playerDailyCountList[i];
                if (info.m_dailyID == (uint)DailyType.DarkLand && info.m_dailyType == (uint)DailyType.DarkLand)
                {
                    m_getCount.text = string.Format("{0}/{1}", info.m_dailyValue, m_GetCountMaxDay);
                    break;
                }
			}           
            

		}
    }
}
