/*
 * Hosts the daily screen with three tabs, a daily list, a limit list and a daily-activity view.
 * When the scene's resources load, each tab's sub-panel is built from its own prefab and placed
 * under its parent transform. Open and OpenByConfId store a tab index (Open also a daily type) in
 * static fields before opening or re-activating the scene, and OnUIResLoaded reads them to choose
 * the starting toggle and to route the daily type to a tab. The red point on the activity tab
 * follows the ActiveReward state through a RedPointManager callback, which OnPreDestroy removes
 * when it resets the static fields.
 */
using Common;
using Database;
using System;
using UnityEngine;
public class NewDailyPanel : MaximizeBasePanel
{
    GameObject dailyBtn;
    GameObject limitBtn;
    GameObject dailyactiveBtn;
    UnityEngine.Object dailyListPanelObj;
    public Transform dailyListParent;
    UIToggle dailyToggle;
    public DailyListPanel dailyListPanel;

    UnityEngine.Object limitListPanelObj;
    Transform limitListParent;
    UIToggle limitToggle;
    public LimitDailyPanel limitListPanel;

    UnityEngine.Object dailyActiveObj;
    Transform dailyActiveParent;
    UIToggle activeToggle;
    GameObject activeRedPoint;
    public DailyActivePanel dailyActivePanel;
    
    private static int m_openIndex = 0;
    private static int m_dailyType = 0;
    /// <summary>
    /// A dailyType of 0 keeps the stored type, so a nonzero type lasts until OnPreDestroy clears
    /// it. Both entry points cache all daily index configs before opening.
    /// </summary>
    public static NewDailyPanel Open(int openIndex = 0, int dailyType=0)
    {
        if (dailyType != 0)
        {
            m_dailyType = dailyType;         
        }
        m_openIndex = openIndex;
        Cfgdailyinterface_index.CacheAll();
        NewDailyPanel uis = Common.UIManager.Instance.FindUISceneByType<NewDailyPanel>(true);
        if (uis == null)
        {
            uis = Common.UIManager.Instance.OpenScene<NewDailyPanel>("UI/Panel/DailyPanel/DailyPanel", true);
        }
        else
        {
            uis.gameObject.SetActive(true);
        }
        return uis;
    }

    /// <summary>
    /// Works like Open but leaves the stored daily type unchanged.
    /// </summary>
    public static NewDailyPanel OpenByConfId(int openIndex = 0)
    {
        Cfgdailyinterface_index.CacheAll();
        m_openIndex = openIndex;
        NewDailyPanel uis = Common.UIManager.Instance.FindUISceneByType<NewDailyPanel>(false);
        if (uis == null)
        {
            uis = Common.UIManager.Instance.OpenScene<NewDailyPanel>("UI/Panel/DailyPanel/DailyPanel", true);
        }
        else
        {
            uis.gameObject.SetActive(true);
        }
        return uis;
    }

    public static void Close()
    {
        NewDailyPanel uis = Common.UIManager.Instance.FindUISceneByType<NewDailyPanel>(false);
        if (uis != null)
        {
            Common.UIManager.Instance.CloseScene(uis);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        dailyBtn = this.rootTransform.Find("PublicUI/TogglesOffset/Toggles/1").gameObject;
        dailyToggle = dailyBtn.GetComponent<UIToggle>();
        limitBtn = this.rootTransform.Find("PublicUI/TogglesOffset/Toggles/2").gameObject;
        limitToggle = limitBtn.GetComponent<UIToggle>();
        dailyactiveBtn = this.rootTransform.Find("PublicUI/TogglesOffset/Toggles/3").gameObject;
        activeToggle = dailyactiveBtn.GetComponent<UIToggle>();
        activeRedPoint = this.rootTransform.Find("PublicUI/TogglesOffset/Toggles/3/Prompt").gameObject;

        dailyListParent = this.rootTransform.Find("PanelOffset/daily");
        limitListParent = this.rootTransform.Find("PanelOffset/limit");
        dailyActiveParent = this.rootTransform.Find("PanelOffset/dailyActive");

        // Each sub-panel is built only once: its prefab is loaded synchronously unless already
        // held, instantiated under its tab parent at unit scale, and its component required. The
        // list panels sit at zero position and the activity panel at offset (82, -26, 0).
        if (dailyListPanel == null)
        {
            if (dailyListPanelObj == null)
                dailyListPanelObj = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/DailyPanel/DailyList", null);
            GameObject obj = UnityEngine.Object.Instantiate(dailyListPanelObj) as GameObject;
            obj.transform.parent = dailyListParent;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            dailyListPanel = UnityUtils.RequireComponent<DailyListPanel>(obj);
        }

        if (limitListPanel == null)
        {
            if (limitListPanelObj == null)
                limitListPanelObj = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/DailyPanel/LimitList", null);
            GameObject obj = UnityEngine.Object.Instantiate(limitListPanelObj) as GameObject;
            obj.transform.parent = limitListParent;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            limitListPanel = UnityUtils.RequireComponent<LimitDailyPanel>(obj);
        }

        if (dailyActivePanel == null)
        {
            if (dailyActiveObj == null)
                dailyActiveObj = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/DailyPanel/DailyActive", null);
            GameObject obj = UnityEngine.Object.Instantiate(dailyActiveObj) as GameObject;
            obj.transform.parent = dailyActiveParent;
            obj.transform.localPosition = new Vector3(82, -26, 0);
            obj.transform.localScale = Vector3.one;
            dailyActivePanel = UnityUtils.RequireComponent<DailyActivePanel>(obj);
        }

        // The callback is registered so later ActiveReward changes refresh the marker; the direct
        // call sets its first state.
        RedPointManager.Instance.AddRedPointUpdateUI(UpdateRedPoint, RedPointType.ActiveReward);
        UpdateRedPoint(RedPointType.ActiveReward);
        // Sets the starting toggle from m_openIndex first, so a daily type below can still switch
        // it.
        FristOpenPanel();
        if (m_dailyType != 0)
        {           
            // An unknown daily type ends setup here, leaving the toggle chosen from m_openIndex.
            Cfgdailyinterface_index cfgType = Cfgdailyinterface_index.Get(m_dailyType);
            if (cfgType == null)
                return;
            // activitytype 1 or 4 hands the type to the daily list, and 2 forces index 1 and
            // reruns FristOpenPanel so the limit tab starts active; other values change nothing.
            if (cfgType.activitytype == 1 || cfgType.activitytype == 4)
            {
                dailyListPanel.SetDailyType(m_dailyType);
            }
            else if (cfgType.activitytype == 2)
            {
                m_openIndex = 1;
                FristOpenPanel();
            }
        }
    }

    private void UpdateRedPoint(RedPointType type)
    {
        if (type == RedPointType.ActiveReward)
        {
            activeRedPoint.SetActive(RedPointManager.Instance.GetRedPointState(RedPointType.ActiveReward));
        }
    }

    /// <summary>
    /// Only startsActive is set, which UIToggle uses for its first state. Index 0 and any value
    /// outside 0 to 2 both start on the daily tab.
    /// </summary>
    private void FristOpenPanel()
    {
        switch (m_openIndex)
        {
            case 0:
                dailyToggle.startsActive = true;
                limitToggle.startsActive = false;
                activeToggle.startsActive = false;

                break;
            case 1:
                dailyToggle.startsActive = false;
                limitToggle.startsActive = true;
                activeToggle.startsActive = false;
                break;
            case 2:
                dailyToggle.startsActive = false;
                limitToggle.startsActive = false;
                activeToggle.startsActive = true;
                break;
            default:
                dailyToggle.startsActive = true;
                limitToggle.startsActive = false;
                activeToggle.startsActive = false;
                break;
        }

    }

    protected override void OnPreDestroy()
    {
        // Clears the static request fields so the next Open starts on the daily tab with no daily
        // type.
        m_dailyType = 0;
        m_openIndex = 0;
        base.OnPreDestroy();
        RedPointManager.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.ActiveReward);
    }
}
