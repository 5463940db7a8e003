/*
 * Fills one row of an activity reward overview: the activity name, and for each reward category a
 * number of lit stars. SetData stores the config row. When the scene's UI resources are loaded,
 * the child widgets are found and InitContent draws from that row, so SetData has to be called
 * first.
 */
using UnityEngine;
using Database;

public class RewardOverviewTemplate : UIScene
{
    public Cfgactivitylist m_activitylist;

    UILabel m_activityName;
    GameObject m_activityGoldstar;
    GameObject m_diamondstar;
    GameObject m_expstar;
    GameObject m_honourstar;
    GameObject m_goddessstar;
    GameObject m_petstar;
    GameObject m_strengthenstar;
    GameObject m_gemstar;


    protected override void OnUIResLoaded()
    {
        m_activityName = rootTransform.Find("activityName/Label").GetComponent<UILabel>();

        // Each star field is the parent node whose children are the individual star icons.
        m_activityGoldstar = rootTransform.Find("activityGold/star").gameObject;
        m_diamondstar = rootTransform.Find("diamond/star").gameObject;
        m_expstar = rootTransform.Find("exp/star").gameObject;
        m_honourstar = rootTransform.Find("honour/star").gameObject;
        m_goddessstar = rootTransform.Find("goddess/star").gameObject;
        m_petstar = rootTransform.Find("pet/star").gameObject;
        m_strengthenstar = rootTransform.Find("strengthen/star").gameObject;
        m_gemstar = rootTransform.Find("gem/star").gameObject;

        InitContent();
    }


    void InitContent()
    {
        m_activityName.text = m_activitylist.name;

        SetStar(m_activitylist.gold, m_activityGoldstar);
        SetStar(m_activitylist.diamond, m_diamondstar);
        SetStar(m_activitylist.exp, m_expstar);
        SetStar(m_activitylist.honour, m_honourstar);
        SetStar(m_activitylist.goddess, m_goddessstar);
        SetStar(m_activitylist.pet, m_petstar);
        SetStar(m_activitylist.strengthen, m_strengthenstar);
        SetStar(m_activitylist.gem, m_gemstar);

        // set background color
        if (m_activitylist.id % 2 == 0)
        {
            SetBackgroundColor(m_activityName.gameObject.transform.parent.gameObject);
            SetBackgroundColor(m_activityGoldstar.transform.parent.gameObject);
            SetBackgroundColor(m_diamondstar.transform.parent.gameObject);
            SetBackgroundColor(m_expstar.transform.parent.gameObject);
            SetBackgroundColor(m_honourstar.transform.parent.gameObject);
            SetBackgroundColor(m_goddessstar.transform.parent.gameObject);
            SetBackgroundColor(m_petstar.transform.parent.gameObject);
            SetBackgroundColor(m_strengthenstar.transform.parent.gameObject);
            SetBackgroundColor(m_gemstar.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Turns on the first `star` children and leaves the others as they are. E.g. star 5 with 3
    /// children lights 3, and zero or a negative value lights none.
    /// </summary>
    void SetStar(int star, GameObject go)
    {
        if (go == null)
        {
            return;
        }

        for (int i = 0; i < star; ++i)
        {
            if (i >= go.transform.childCount)
            {
                break;
            }
            go.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    void SetBackgroundColor(GameObject go)
    {
        // Expects every cell passed in to have a child named "Background" holding a UISprite.
        go.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "Pr_Slot2_c1";
    }


    // pass in the used data
    public void SetData(Cfgactivitylist activitylist)
    {
        m_activitylist = activitylist;
    }

}
