/*
 * Drives a skill button's cooldown overlay, counting down in milliseconds each frame and setting
 * sprite fill to remaining divided by maximum. Two timers share the component: the main skill
 * cooldown on the "Foreground" sprite, and a wake cooldown on the "WakeSkillRemain" sprite.
 * maxTime must be set before isCD is turned on, because the isCD setter discards the value while
 * maxTime is zero or less. When isWakeSkillMainCD is set, the end of the main cooldown loads the
 * main panel's unique-button effect and fills the wake sprite. Special weapon skills keep their
 * remaining time and stay in cooldown instead of being reset.
 */
using UnityEngine;
using Common;

public class SkillCDShow : MonoBehaviour
{
    double m_skillCDMaxTime;
    double m_skillCDRemainTime;
    UISprite m_sprite;
    bool m_isCD;
    UILabel cdLabel;


    /// <summary>
    /// Wake cooldown state, in the same milliseconds as the main timer; the Max field is the
    /// denominator for the wake fill ratio.
    /// </summary>
    double m_skillWakeCDRemainTime;
    private double m_skillWakeCDRemainTimeMax;
    UISprite m_WakeSprite;
    bool m_isWakeCD;

    public bool IsWakeCD
    {
        get { return m_isWakeCD; }
        set { m_isWakeCD = value; }
    }    
    
    public double SkillWakeCDRemainTime
    {
        get { return m_skillWakeCDRemainTime; }
        // Sets both the remaining and the maximum wake time, so each call restarts the wake
        // countdown from full; it also finds the wake sprite and clears its fill. Call it before
        // setting IsWakeCD, since Update divides by the maximum and uses the sprite.
        set
        {
            m_skillWakeCDRemainTime = value;
            m_skillWakeCDRemainTimeMax = value;
            if (m_WakeSprite == null)
            {
                m_WakeSprite = transform.FindChild("WakeSkillRemain").GetComponent<UISprite>();
            }
            m_WakeSprite.fillAmount = 0;
        }
    }

    public bool isWakeSkillMainCD;

    int skillID;
    public double skillCDRemainTime
    {
        get { return m_skillCDRemainTime; }
        set { 
            // For special weapon skills the assigned value is ignored, but the zero check below
            // still runs against the stored time.
            if (!ControlPadPanel.IsSpecialWeaponSkill(skillID))
            {
                m_skillCDRemainTime = value;
            }
            // At zero or below, the overlay is reset: the label is cleared and the fill emptied,
            // with the sprite looked up first if Awake has not cached it.
            if (m_skillCDRemainTime <= 0)
            {
                if (m_sprite == null)
                {
                    m_sprite = transform.FindChild("Foreground").GetComponent<UISprite>();
                }
                if (cdLabel != null)
                {
                    cdLabel.text = string.Empty;
                }
                m_sprite.fillAmount = 0;
            }
        }
    }

    public double maxTime
    {
        get { return m_skillCDMaxTime; }
        set { m_skillCDMaxTime = value; }
    }
    public int SkillID
    {
        set { skillID = value; }
    }

    public bool isCD
    {
        get { return m_isCD; }
        set 
        {
            // Turning cooldown off resets the remaining time to 0 through the skillCDRemainTime
            // setter, which also clears the overlay; special weapon skills skip this.
            if (!value)
            {
                if(!ControlPadPanel.IsSpecialWeaponSkill(skillID))
                skillCDRemainTime = 0;
            }
            // While maxTime is not positive, the flag is left unchanged, whether the new value is
            // on or off.
            if (maxTime <= 0f)
            {
                return;
            }
            m_isCD = value;
        }
    }

	/// <summary>
	/// Caches the child "Label" and "Foreground" components that the setters and Update write to.
	/// </summary>
	void Awake ()
	{
	    cdLabel = transform.FindChild("Label").GetComponent<UILabel>();
        m_sprite = transform.FindChild("Foreground").GetComponent<UISprite>();
	}

    void Update()
    {
        if (m_isWakeCD)
        {
            // Time.deltaTime is in seconds, so multiplying by 1000 keeps the timers in
            // milliseconds. Example: a 5000 max after one second of frames leaves 4000, a fill of
            // 0.8. The wake timer runs before the maxTime check, so it counts even when no main
            // cooldown is set.
            m_skillWakeCDRemainTime -= Time.deltaTime*1000;
            m_WakeSprite.fillAmount = (float)(m_skillWakeCDRemainTime / m_skillWakeCDRemainTimeMax);
            if (m_WakeSprite.fillAmount <= 0)
            {
                m_isWakeCD = false;
            }
        }
        // With no main maximum, the main overlay is not updated, which also avoids dividing by
        // zero below.
        if (m_skillCDMaxTime <= 0.0)
        {
            return;
        }
        if (isCD)
        {
            ShowCDTime(m_skillCDRemainTime);
            m_skillCDRemainTime -= Time.deltaTime * 1000;
            m_sprite.fillAmount = (float)(m_skillCDRemainTime / maxTime);
            // Completion is detected from the sprite fill rather than from the remaining time.
            if (m_sprite.fillAmount == 0)
            {
                if (!ControlPadPanel.IsSpecialWeaponSkill(skillID))
                {
                    m_skillCDRemainTime = 0;
                    isCD = false;
                }
                // The flag is cleared here, so the unload block further down does not run in the
                // same frame that loads the effect.
                if (isWakeSkillMainCD)
                {
                    isWakeSkillMainCD = false;
                    MainPanel mainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
                    if (mainPanel!=null && mainPanel.m_controlSkill !=null)
                    {
                        mainPanel.m_controlSkill.LoadUniqueBtnVFX();
                        if (m_WakeSprite == null)
                        {
                            m_WakeSprite = transform.FindChild("WakeSkillRemain").GetComponent<UISprite>();
                        }
                        // A full wake sprite with its countdown stopped marks the wake state as
                        // ready.
                        m_WakeSprite.fillAmount = 1f;
                        m_isWakeCD = false;
                        
                    }
                }
                ShowCDTime(-1d);
            }

            // While the main cooldown runs for a wake skill, the unique-button effect is unloaded
            // each frame. If the wake countdown is not active, the wake sprite is kept empty.
            if (isWakeSkillMainCD)
            {
                MainPanel mainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
                if (mainPanel != null && mainPanel.m_controlSkill != null)
                {
                    mainPanel.m_controlSkill.UnloadUniqueBtnVFX();
                }
                if (!m_isWakeCD)
                {
                    if (m_sprite.fillAmount > 0)
                    {
                        if (m_WakeSprite == null)
                        {
                            m_WakeSprite = transform.FindChild("WakeSkillRemain").GetComponent<UISprite>();
                        }
                        m_WakeSprite.fillAmount = 0f;
                    }
                }
            }
        }
    }

    void ShowCDTime(double remainTime)
    {
    }
}
