/*
 * Shows the next-stage careers that a base career can transfer to, with each one's icon, name,
 * race-specific description, weapon text and stat bars. Open stores race, sex and base career in
 * static fields, refuses a base career of 0, and then opens the scene or reactivates it.
 * OnUIResLoaded finds the title and list, wires the close button and calls InitCareers.
 * InitCareers reuses the list's existing child items, clones the first child when more are needed,
 * hides the surplus, and then re-lays the grid and scroll view.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using Locale;
using Common;

public class TransferCareersPanel : UIScene
{
    /// <summary>
    /// Static so Open can store the values before the scene's resources load, for OnUIResLoaded and
    /// InitCareers to read later.
    /// </summary>
    private static int m_race =0;
    private static int m_sex=0;
    private static int m_baseCareer = 0;

    private UILabel m_baseCareerName;
    private UISprite m_careerTitleBg;
    private Transform m_careerList;

    public static TransferCareersPanel Open(int race, int sex,  int baseCareer)
    {
        if (baseCareer == 0)
            return null;
        m_race = race;
        m_sex = sex;
        m_baseCareer = baseCareer;
        TransferCareersPanel panel = Common.UIManager.Instance.FindUISceneByType<TransferCareersPanel>(false);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<TransferCareersPanel>("UI/Panel/LoginProccessPanel/TransferCareersPanel", false, true);
        }
        else {
            // Reactivating an existing panel reruns InitCareers once its resources are loaded,
            // so the list shows the new base career.
            panel.gameObject.SetActive(true);
            // A non-null list shows OnUIResLoaded has already run; otherwise it will call
            // InitCareers itself.
            if (panel.m_careerList != null)
                panel.InitCareers();
        }
        return panel;
    }

    public static void Close()
    {
        TransferCareersPanel panel = Common.UIManager.Instance.FindUISceneByType<TransferCareersPanel>(false);
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_baseCareerName    = _rootTransform.Find("Title/BaseName").GetComponent<UILabel>();
        m_careerTitleBg     = _rootTransform.Find("Title/BG").GetComponent<UISprite>();
        m_careerList        = _rootTransform.Find("CareerList");

        InitEvent();
        InitCareers();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    private void InitEvent()
    {
        UIEventListener.Get(_rootTransform.Find("Title/Close").gameObject).onClick += new UIEventListener.VoidDelegate(OnClick_Close);
    }

    private void InitCareers()
    {
        Cfgplayer_desc baseCareerInfo               = Cfgplayer_desc.Get(m_baseCareer);
        m_baseCareerName.text         = baseCareerInfo.name;
        // Builds the sprite name from the Career enum name of the base career id.
        m_careerTitleBg.spriteName  = "Bg_Tittle_" + ((Career)m_baseCareer).ToString();
        List<Cfgplayer_desc> nextCareers  = Cfgplayer_desc.GetNextStageCareersInfo(m_baseCareer);

        Transform nextCareerItem    = null;
        Cfgplayer_desc nextCareer     = null;
        int index                   = 0;
        for (; index < nextCareers.Count; index++)
        {
            nextCareer = nextCareers[index];
            // With 3 next careers and 2 children, children 0 and 1 are reused and a third is
            // cloned from child 0; with 1 career and 3 children, the loop below hides 2. The list
            // needs at least one child to serve as the template.
            if (index < m_careerList.childCount)
            {
                nextCareerItem      = m_careerList.GetChild(index);
                nextCareerItem.gameObject.SetActive(true);
            }
            else
            {
                nextCareerItem      = GameObject.Instantiate(m_careerList.GetChild(0).gameObject, m_careerList).transform;
            }
            Common.UnityUtils.Reset(nextCareerItem);
            nextCareerItem.Find("Icon").GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon(nextCareer.id, true);
            nextCareerItem.Find("Name").GetComponent<UILabel>().text        = nextCareer.name;
            // Race is used as an index into the description array, so it must be in range.
            nextCareerItem.Find("Desc").GetComponent<UILabel>().text        = nextCareer.describles[m_race];
            nextCareerItem.Find("Weapon").GetComponent<UILabel>().text      = Singleton<TextManager>.Instance.GetWeaponTextByType(nextCareer.weapon);

            Transform levelValue        = nextCareerItem.Find("Power");
            // Each child under Power takes the show_para entry at the same index, so show_para
            // needs at least as many entries as there are bars.
            for (int i = 0; i < levelValue.childCount; i++)
            {
                levelValue.GetChild(i).Find("ProgressBar").GetComponent<UIProgressBar>().value = nextCareer.show_para[i];
            }
        }

        for (; index < m_careerList.childCount; index++)
        {
            m_careerList.GetChild(index).gameObject.SetActive(false);
        }

        // Re-lays the grid after items were shown, cloned or hidden, and scrolls back to the
        // start.
        m_careerList.GetComponent<UIGrid>().Reposition();
        m_careerList.GetComponent<UIScrollView>().ResetPosition();
    }

    private void OnClick_Close(GameObject go)
    {
        Close();
    }
}
