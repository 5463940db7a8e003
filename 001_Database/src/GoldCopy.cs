/*
 * Shows the money-dungeon tracker: a countdown of the seconds left, the current and maximum
 * chapter, and one row per monster giving kills over the total. Open reuses an existing panel or
 * loads the prefab, then stores the server message and rebuilds the view. initPanel relies on the
 * labels, row template and list parent that OnUIResLoaded caches. Update ticks CountDown about
 * once per second while seconds remain. The button sends a next-chapter request to the server,
 * throttled by a half-second gate.
 */
using UnityEngine;
using Network.Messages;
using Common;


public class GoldCopy : UIScene
{
    private UILabel m_countdown;                //倒计时
    private UILabel m_curWave;                  //当前波数

    /// <summary>
    /// Hidden row template; initPanel clones it once for each monster that has a config entry.
    /// </summary>
    private Transform m_ProcessItem;            //进度条模板

    private GS2U_MoneyDungeonInfo m_msg;

    /// <summary>
    /// Seeded from the message and lowered by one on each CountDown tick; Update stops ticking once
    /// it reaches 0.
    /// </summary>
    public int m_leftSeconds = 0;
    /// <summary>
    /// Seconds between two CountDown ticks.
    /// </summary>
    private float m_endWaitTime = 1.0f;
    /// <summary>
    /// Hours, minutes and seconds for the display, split from m_leftSeconds and then counted down
    /// alongside it.
    /// </summary>
    private ulong m_hours_0 = 0;
    private ulong m_minutes_0 = 0;
    private ulong m_seconds_0 = 0;

    private Transform m_listParent;
    /// <summary>
    /// Earliest Time.time at which Update may tick again; it starts at 0, so the first tick happens
    /// on the first frame after the timer is set.
    /// </summary>
    private float m_endInitTime = 0f;
    /// <summary>
    /// Time.time before which further clicks are ignored.
    /// </summary>
    private float m_waitClickTime = 0;

    public static GoldCopy Open(GS2U_MoneyDungeonInfo msg)
    {
        GoldCopy panel = UIManager.Instance.FindUISceneByType<GoldCopy>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<GoldCopy>("UI/Panel/GoldCopy/GoldCopy", false, true);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        // The message must be stored before initPanel, which returns early when m_msg is null.
        panel.m_msg = msg;
        panel.initPanel();
        
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        m_countdown = rootTransform.Find("Anchor/missTextInfo/Time/countdown").GetComponent<UILabel>();
        m_curWave = rootTransform.Find("Anchor/missTextInfo/Offset/0/num").GetComponent<UILabel>();

        m_ProcessItem = rootTransform.Find("Anchor/missTextInfo/Offset/ProcessItem");
        m_ProcessItem.gameObject.SetActive(false);
        m_listParent = rootTransform.Find("Anchor/missTextInfo/Offset/0/ItemHrlist");
        UIEventListener.Get(rootTransform.Find("Anchor/missTextInfo/Button").gameObject).onClick = btnNextChapter;
        
    }
    /// <summary>
    /// A click sends only once Time.time has passed m_waitClickTime, then moves that gate 0.5 s
    /// ahead, so clicks within half a second send a single request.
    /// </summary>
    private void btnNextChapter(GameObject go)
    {
        if (m_waitClickTime < Time.time)
        {
            U2GS_MoneyDungeonNext msg = new U2GS_MoneyDungeonNext();
            Network.Networker.Instance.SendMessage(msg);
            m_waitClickTime = Time.time + 0.5f;
        }
    }
    void Update()
    {
        if (m_leftSeconds > 0)
        {
            if (m_endInitTime < Time.time)
            {
                CountDown(ref m_leftSeconds, ref m_hours_0, ref m_minutes_0, ref m_seconds_0, m_countdown);
                m_endInitTime = Time.time + m_endWaitTime;
            }
        }
    }
    private void initPanel()
    {
        if (m_msg == null) return;
        // For example, 3725 seconds splits into 3725 / 3600 = 1 hour, 125 / 60 = 2 minutes and 125
        // % 60 = 5 seconds.
        m_leftSeconds = (int)m_msg.m_leftSeconds;
        m_hours_0 = (ulong)m_leftSeconds / 3600;
        m_minutes_0 = (ulong)((m_leftSeconds % 3600) / 60);
        m_seconds_0 = (ulong)((m_leftSeconds % 3600) % 60);

        m_curWave.text = m_msg.m_curChapter+ "/" + m_msg.m_maxChapter;

        // Removes rows left from an earlier message before building new ones; Unity's Destroy
        // takes effect at frame end, so indexing by childCount still reaches every child.
        for (int i = 0; i < m_listParent.childCount; i++)
        {
            Destroy(m_listParent.GetChild(i).gameObject);
        }

        // The ID, kill and max lists are read at the same index i, so they must stay parallel; IDs
        // with no monster config get no row.
        for (int i = 0; i < m_msg.m_listMonsterID.Count; i++)
        {
            var data = Database.Cfgmonster.Get(m_msg.m_listMonsterID[i]);
            if (data != null)
            {
                GameObject go = GameObject.Instantiate(m_ProcessItem.gameObject);
                go.transform.parent = m_listParent;
                Common.UnityUtils.Reset(go.transform);
                go.SetActive(true);
                go.transform.Find("Target").GetComponent<UILabel>().text = string.Format("{0}:{1}", Locale.TextManager.GetText_S(Locale.TextDef.moneyDungeon_text1), data.ShowName);
                go.transform.Find("Process").GetComponent<UILabel>().text = m_msg.m_listMonsterCountKill[i] + "/" + m_msg.m_listMonsterCountMax[i];
            }

        }

        UIGrid grid = m_listParent.GetComponent<UIGrid>();
        // Asks the grid to lay out the newly added rows.
        grid.repositionNow = true;
    }
    /// <summary>
    /// Moves the clock back one second, borrowing from minutes when seconds are 0 and from hours
    /// when minutes are 0, e.g. 01:00:00 becomes 00:59:59. If all three are already 0 it returns
    /// after lowering time, without touching the label. Once time reaches 0 the label is cleared.
    /// </summary>
    private void CountDown(ref int time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown, string titleName = "")
    {
        time--;
        if (seconds <= 0)
        {
            if (minutes <= 0)
            {
                if (hours <= 0)
                    return;
                hours--;
                minutes = 59;
                seconds = 59;
            }
            else
            {
                minutes--;
                seconds = 59;
            }
        }
        else
        {
            seconds--;
        }

        // Pads to two digits; a char plus a string concatenates, so 5 becomes "05".
        string strHours = hours < 10 ? '0' + hours.ToString() : hours.ToString();
        string strMinutes = minutes < 10 ? '0' + minutes.ToString() : minutes.ToString();
        string strSeconds = seconds < 10 ? '0' + seconds.ToString() : seconds.ToString();

        string strTime = "{0}:{1}:{2}";
        textCountdown.text = titleName + string.Format(strTime, strHours, strMinutes, strSeconds);
        if (time <= 0)
        {
            textCountdown.text = "";
            return;
        }
    }
}
