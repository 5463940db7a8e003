/*
 * Fills one talent entry: SetData stores the configs and info, then InitData writes the level
 * label and sets the skill icon from m_tp.Icon.
 */
using UnityEngine;
using Database;
using Common;
using Network.Messages;

public class TalentItem : MonoBehaviour
{
    public Database.CfgtalentExp m_Te;
    public Database.CfgtalentProp m_tp;
    public TalentInfo m_talentInfo;

    void Start()
    {

    }

    //初始化数据
    public void SetData(Database.CfgtalentExp te = null, Database.CfgtalentProp tp = null,TalentInfo talentInfo = null)
    {
        m_Te = te;
        m_tp = tp;
        m_talentInfo = talentInfo;
        InitData();
    }

    public void InitData()
    {
        // Nothing is drawn when both configs are null.
        if (m_Te == null && m_tp == null)
            return;
        var go = gameObject.transform.Find("Label").gameObject as GameObject;
        // Without an experience config the label shows 0; otherwise it shows the level from
        // m_talentInfo.
        if (m_Te == null)
            go.GetComponent<UILabel>().text = "" + 0;
        else
            go.GetComponent<UILabel>().text = "" + m_talentInfo.m_level+ "";
        go = gameObject.transform.Find("icon").gameObject as GameObject;
        UIResourPath.SetAllIcon(ResourceType.Skill, go.GetComponent<UISprite>(), Cfgskill.Get(m_tp.Icon).SkillIcon.ToString());
    }

    
    private void Destroy()
    {
        m_Te = null;
        m_tp = null;
    }
}
