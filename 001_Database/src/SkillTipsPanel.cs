/*
 * Shows a timed tooltip for a skill from a SkillTipsInfo. One slot always shows, and a second
 * section can show either the next-level slot and its condition or a max-level note. SetTipsInfo
 * chooses the section's visibility and resizes the background sprite and its click collider to
 * match. The panel closes on a click on its background or root, or after 10 seconds.
 */
using Common;
using Locale;
using UnityEngine;
using System.Collections;

/// <summary>
/// isMaxSkill defaults to true, so a caller that passes only the first description gets the
/// max-level layout.
/// </summary>
public class SkillTipsInfo
{
    public Database.Cfgskill Skill1ID;
    public string desc1;
    public string nextCondition;
    public string desc2;
    public bool isMaxSkill;
    public SkillTipsInfo(Database.Cfgskill Skill1ID, string desc1, string desc2 = null,string condition = null,bool isMaxSkill =true)
    {
        this.Skill1ID = Skill1ID;
        this.desc1 = desc1;
        this.desc2 = desc2;
        this.isMaxSkill = isMaxSkill;
        this.nextCondition = condition;
    }
}



public class SkillTipsPanel : UIScene
{

    /// <summary>
    /// The config row last shown; SetTipsInfo replaces it.
    /// </summary>
    private Database.Cfgskill m_skill1ID = new Database.Cfgskill();

    GameObject m_mask;
    GameObject m_bigtips;
    UISprite m_tipsBgSprite;
    UILabel m_tipsLab;
    UILabel m_nextSkillCondition;
    UILabel m_maxSkillCondition;
    Transform m_skill1;
    Transform m_skill2;
    /// <summary>
    /// Unlike SkillDetailPanel.Open, an existing instance is returned as it is, without
    /// reactivating it.
    /// </summary>
    public static SkillTipsPanel Open()
    {
        SkillTipsPanel panel = Common.UIManager.Instance.FindUISceneByType<SkillTipsPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<SkillTipsPanel>("UI/Panel/SkillTipsPanel/SkillTipsPanel");
        }
        return panel;
    }

    /// <summary>
    /// Caches the children under "Offset" that SetTipsInfo writes to. The lookups assume each named
    /// child exists.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        Transform _offset = rootTransform.FindChild("Offset");
        m_tipsBgSprite = _offset.FindChild("bg").GetComponent<UISprite>();
        m_tipsLab = _offset.FindChild("skillTitle").GetComponent<UILabel>();
        m_nextSkillCondition = _offset.FindChild("bigtips/nextSkillCondition").GetComponent<UILabel>();
        m_maxSkillCondition = _offset.FindChild("bigtips/maxSkillCondition").GetComponent<UILabel>();
        m_skill1 = _offset.FindChild("Skill1");
        m_skill2 = _offset.FindChild("bigtips/Skill2");
        m_bigtips = _offset.FindChild("bigtips").gameObject;
        m_mask = rootTransform.FindChild("mask").gameObject;
    }

    public void SetTipsInfo(SkillTipsInfo skilltips)
    {
        m_skill1ID = skilltips.Skill1ID;
        setskilltittle(skilltips.Skill1ID);
        SetSkillInfo(skilltips.Skill1ID,m_skill1);
        m_skill1.FindChild("skillDescribe").GetComponent<UILabel>().text = skilltips.desc1;
        if (skilltips.desc2 != null)
        {
            // Both slots show the icon of the same config row; only their descriptions differ.
            SetSkillInfo(skilltips.Skill1ID, m_skill2);
            UILabel desc = m_skill2.FindChild("skillDescribe").GetComponent<UILabel>();
            m_nextSkillCondition.text = skilltips.nextCondition;
            desc.text = skilltips.desc2;
            
        }
        else
        {
            m_skill2.gameObject.SetActive(false);
        }
        // The max flag decides the section's children after the desc2 branch, so a null desc2 with
        // isMaxSkill false still shows the second slot.
        if (skilltips.isMaxSkill)
        {
            m_maxSkillCondition.gameObject.SetActive(true);
            m_nextSkillCondition.gameObject.SetActive(false);
            m_skill2.gameObject.SetActive(false);
        }
        else
        {
            m_maxSkillCondition.gameObject.SetActive(false);
            m_nextSkillCondition.gameObject.SetActive(true);
            m_skill2.gameObject.SetActive(true);
        }

        // The short layout is used only when there is no second description and the skill is not
        // at max. The collider centre is half the 180 height below the top; the tall layout below
        // uses 333 with a centre of -170.
        if (skilltips.desc2 == null && !skilltips.isMaxSkill)
        {
            m_bigtips.SetActive(false);
            m_tipsBgSprite.height = 180;
            BoxCollider bc = m_tipsBgSprite.gameObject.GetComponent<BoxCollider>();
            bc.center = new Vector3(0, -90, 0);
            bc.size = new Vector3(360, 180, 0);    
            return;
        }

        m_bigtips.SetActive(true);
        m_tipsBgSprite.height = 333;
        BoxCollider bc1 = m_tipsBgSprite.gameObject.GetComponent<BoxCollider>();
        bc1.center = new Vector3(0, -170, 0);
        bc1.size = new Vector3(360, 333, 0);
    }

    void setskilltittle(Database.Cfgskill skill) {
        // Produces "【type】name", where the type text is active for any non-zero SkillType and
        // passive for 0.
        string tittle = "【{0}】{1}";
        if (skill.SkillType != 0)
        {
            tittle =string.Format( tittle, TextManager.GetText_S(TextDef.skill_active_show),skill.SkillName);
        }
        else
        {
            tittle = string.Format(tittle, TextManager.GetText_S(TextDef.skill_passive_show), skill.SkillName);
        }
        m_tipsLab.text = tittle;
    }

    void SetSkillInfo(Database.Cfgskill Skill, Transform trans)
    {
        if (Skill != null)
        {
            UISprite icon = trans.FindChild("skillSlot/skillIcon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Skill, icon, Skill.SkillIcon.ToString());
        }
    }
    void Close(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// Start runs after OnUIResLoaded has cached m_tipsBgSprite, so the click handlers and the
    /// 10-second auto-close are attached once per instance.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_tipsBgSprite.gameObject).onClick += Close;
        UIEventListener.Get(rootTransform.gameObject).onClick += Close;
        StartCoroutine(ClosePanel());
    }

    IEnumerator ClosePanel()
    {
        yield return new WaitForSeconds(10);
        Close(this.gameObject);
    }

    void Update()
    {
            
    }
}
