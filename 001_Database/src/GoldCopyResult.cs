/*
 * Shows the settlement panel at the end of the money dungeon: one row per monster display name
 * with its kill count, and a leave button whose caption counts down. Open reuses or loads the
 * panel, stores the result message and builds the rows. OnUIResLoaded caches the list and
 * template, starts the timer and reads the countdown length from global config. Update recomputes
 * the remaining seconds every frame and, at zero, runs the same leave path as the button.
 */
using UnityEngine;
using Network.Messages;
using Common;


public class GoldCopyResult : UIScene
{
    private Transform m_ItemHrlist;
    private Transform m_ProcessItem;//进度条模板
    private GS2U_MoneyDungeonCopyMapResult m_msg;
    private float curTime = 0f;
    /// <summary>
    /// Default only; OnUIResLoaded replaces it with the first value of the moneyDungeon_time_settle
    /// setting.
    /// </summary>
    private int leaveTime = 10;

    private UILabel m_leavePrompt;

    public static GoldCopyResult Open(GS2U_MoneyDungeonCopyMapResult msg)
    {
        GoldCopyResult panel = UIManager.Instance.FindUISceneByType<GoldCopyResult>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<GoldCopyResult>("UI/Panel/GoldCopy/GoldCopyResult", true, true);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        panel.m_msg = msg;
        panel.initPanel();
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        m_ItemHrlist = rootTransform.Find("Anchor/missTextInfo/Offset/0/ItemHrlist");
        m_ProcessItem = rootTransform.Find("Anchor/missTextInfo/Offset/ProcessItem");
        m_ProcessItem.gameObject.SetActive(false);
        rootTransform.Find("Anchor").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;
        m_leavePrompt = rootTransform.Find("Anchor/missTextInfo/Button/txtlabel").GetComponent<UILabel>();
        UIEventListener.Get(rootTransform.Find("Anchor/missTextInfo/Button").gameObject).onClick = LeaveCopyMap;
        // The leave countdown is measured from this moment.
        curTime = Time.time;
        leaveTime = Database.Cfgglobalsetup.GetIntArray("moneyDungeon_time_settle")[0];
    }
    void Update()
    {
        LeaveTime(Time.time);
    }
    private void initPanel()
    {
        if (m_msg == null) return;
        if (m_msg.m_listMonsterID == null)
        {
            return;
        }

        // Merges entries whose monsters share a display name: kills from later duplicates are
        // added into the first, and the later entries are removed. For example, names A, B, A with
        // kills 3, 1, 2 become A, B with 5, 1. j walks downward so RemoveAt never shifts an index
        // still to be visited. This edits the message's own lists.
        for (int i = 0; i < m_msg.m_listMonsterID.Count; i++)
        {
            var currentData = Database.Cfgmonster.Get(m_msg.m_listMonsterID[i]);
            if (currentData == null) continue;
			Debug.LogError(currentData.ShowName+m_msg.m_listMonsterID[i]);
            for (int j = m_msg.m_listMonsterID.Count - 1; j > i; j--)
            {
                var data = Database.Cfgmonster.Get(m_msg.m_listMonsterID[j]);
                if(data != null && currentData.ShowName == data.ShowName)
                {
                    m_msg.m_listMonsterCountKill[i] += m_msg.m_listMonsterCountKill[j];
                    m_msg.m_listMonsterID.RemoveAt(j);
                    m_msg.m_listMonsterCountKill.RemoveAt(j);
                }
            }
        }

        // Builds one row per remaining entry, showing the name and the merged kill total.
        for (int i = 0; i < m_msg.m_listMonsterID.Count; i++)
        {
            var data = Database.Cfgmonster.Get(m_msg.m_listMonsterID[i]);
            if (data != null)
            {
                GameObject go = GameObject.Instantiate(m_ProcessItem.gameObject);
                go.transform.parent = m_ItemHrlist;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                go.transform.Find("Target").GetComponent<UILabel>().text = data.ShowName;
                go.transform.Find("Process").GetComponent<UILabel>().text = m_msg.m_listMonsterCountKill[i].ToString();
            }
        }
        UIGrid grid = m_ItemHrlist.GetComponent<UIGrid>();
        grid.repositionNow = true;
    }

    /// <summary>
    /// Whole seconds left, truncated; e.g. with curTime 100 and leaveTime 10, at time 103.4 the
    /// result is (int)6.6 = 6. At 0 or below the panel leaves the dungeon by itself.
    /// </summary>
    private void LeaveTime(float time)
    {
        int prompt = (int)(curTime + leaveTime - time); 
        if(prompt <= 0)
        {
            LeaveCopyMap(null);
            return;
        }
        m_leavePrompt.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.common_leave), prompt.ToString());
    }

    /// <summary>
    /// Closes the panel first; the leave request goes to the server only when there is no active
    /// scene, no local player, or the local player is not dead.
    /// </summary>
    private void LeaveCopyMap(GameObject go)
    {//离开副本
        ClosePanel();
        
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {

            PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
            if (player != null && player.IsDead())
            {
                return;
            }
        }

        U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
        Network.Networker.Instance.SendMessage(msg);
    }
    private void ClosePanel()
    {

        UIManager.Instance.CloseScene(this, true);
    }
}
