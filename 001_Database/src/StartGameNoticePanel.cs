/*
 * Login notice popup with a per-server "don't show again today" option kept in PlayerPrefs as
 * entries of the form serverId_date; separated by ';'. Auto-opening happens at most once per
 * process and only if the current server is not disabled for today. Manual opening always goes
 * ahead. The option toggle appears only when the panel was auto-opened. On destroy, if it was
 * ticked, today is recorded for the current server. The notice text is requested from the platform
 * when empty and shown through ShowContent.
 */
using System.Collections.Generic;
using System;
using Common;
using PelnoTra;

/// <summary>
/// 开发服登陆公告view
/// </summary>
public class StartGameNoticePanel : UIScene
{
    const string KeyOfNoticePushSetting = "key_of_start_game_notice_push_setting";
    /// <summary>
    /// Server id to the day auto-opening was turned off; loaded lazily on first use.
    /// </summary>
    static Dictionary<string, System.DateTime> s_disableDay;

    /// <summary>
    /// Set on the first successful auto-open and never reset, so later auto-open calls return null.
    /// </summary>
    static bool SAutoOpened = false;

    #region 静态代码
    /// <summary>
    /// Rebuilds the map from the stored string and drops entries from earlier days. Add throws if a
    /// server id appears twice in the stored string.
    /// </summary>
    protected static void LoadSetting()
    {
        if (s_disableDay == null)
        {
            s_disableDay = new Dictionary<string, System.DateTime>();
        }

        s_disableDay.Clear();

        System.DateTime now = System.DateTime.Now;

        // The trailing ';' gives an empty last piece; it splits into one part and is skipped.
        foreach (string setting in UnityEngine.PlayerPrefs.GetString(KeyOfNoticePushSetting, "").Split(';'))
        {
            string[] pair = setting.Split('_');
            if (pair.Length == 2)
            {
                string serverID = pair[0];
                // An entry whose text cannot be read as a date is skipped; the string comes from
                // DateTime.ToString in SaveSetting, so it must round-trip under the same culture.
                System.DateTime day;
                if (!System.DateTime.TryParse(pair[1], out day))
                {
                    continue;
                }

                // For example, a day of Jan 31 checked on Feb 1 is outdated because the month is
                // greater; on Jan 31 itself it is kept.
                bool dayOuted = now.Year > day.Year || now.Month > day.Month || now.Day > day.Day;

                if (serverID.Length > 0 && !dayOuted)
                {
                    s_disableDay.Add(serverID, day);
                }
            }
        }
    }

    /// <summary>
    /// Writes every entry using DateTime's default ToString, for example "123_" followed by the
    /// date and ";".
    /// </summary>
    protected static void SaveSetting()
    {
        if (s_disableDay != null)
        {
            string saveData = "";
            foreach (KeyValuePair<string, System.DateTime> pair in s_disableDay)
            {
                saveData += pair.Key + "_" + pair.Value + ";";
            }
            UnityEngine.PlayerPrefs.SetString(KeyOfNoticePushSetting, saveData);
        }
    }

    /// <summary>
    /// Replaces any entry for the current server with the current time and saves at once.
    /// </summary>
    protected static void DisableAutoOpen()
    {
        string serverID = PlatformHelper.SoftID.id.ToString();

        if (s_disableDay == null)
        {
            LoadSetting();
        }

        if (s_disableDay.ContainsKey(serverID))
        {
            s_disableDay.Remove(serverID);
        }
        System.DateTime time = System.DateTime.Now;
        s_disableDay.Add(serverID, time);
        SaveSetting();
    }

    /// <summary>
    /// True when there is no entry or when the entry is from an earlier day. That removal changes
    /// only the in-memory map until the next save.
    /// </summary>
    public static bool CanAutoOpen()
    {
        string serverID = PlatformHelper.SoftID.id.ToString();

        if (s_disableDay == null)
        {
            LoadSetting();
        }

        System.DateTime day;
        if (s_disableDay.TryGetValue(serverID, out day))
        {
            System.DateTime now = System.DateTime.Now;
            bool dayOuted = now.Year > day.Year || now.Month > day.Month || now.Day > day.Day;

            if (dayOuted)
            {
                s_disableDay.Remove(serverID);
            }

            return dayOuted;
        }

        return true;
    }

    public static StartGameNoticePanel Open(bool autoOpen)
    {
        if (autoOpen)
        {
            if (!CanAutoOpen() || SAutoOpened)
            {
                UnityEngine.Debug.Log("Skip auto open");
                return null;
            }
        }

        UnityEngine.Debug.Log("StartGameNoticePanel Open");

        if (autoOpen)
        {
            SAutoOpened = true;
        }

        StartGameNoticePanel panel = UIManager.Instance.FindUISceneByType<StartGameNoticePanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<StartGameNoticePanel>("UI/Panel/LoginProccessPanel/StartGameNoticePanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        // Called after opening because loading may not be finished; SetAutoOpen updates the toggle
        // now if loaded, and OnStart does it otherwise.
        panel.SetAutoOpen(autoOpen);

        return panel;
    }
 
    public static void Close()
    {
        StartGameNoticePanel panel = UIManager.Instance.FindUISceneByType<StartGameNoticePanel>(false);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }
    #endregion 静态代码

    protected override void OnUIResLoaded()
    {
        // Asks the platform for the login notice when none is cached.
        if (string.IsNullOrEmpty(GameNoticeData.startGameNoticeMessage))
        {
            PlatformInterface.ReqNotice("login");
        }

        if (!m_inited)
        {
            InitPanel();
        }
    }

    protected override void OnStart()
    {
        UnityEngine.Transform closeTF = rootTransform.FindChild("ToptRightAnchor/Close");
        if (closeTF != null)
        {
            // Both the close button and a click on the root close the panel; = replaces any
            // handler already set.
            UIEventListener.Get(closeTF.gameObject).onClick = OnClickClose;
        }

        UIEventListener.Get(rootGameObject).onClick = OnClickClose;

        UnityEngine.Transform tfCheck = rootTransform.FindChild("ToptRightAnchor/Choose");
        if (tfCheck != null)
        {
            // The "don't show again" toggle is visible only for auto-opened panels.
            tfCheck.gameObject.SetActive(m_autoOpened);
            UIEventListener.Get(tfCheck.gameObject).onClick = OnClickChoose;
        }
    }

    void SetAutoOpen(bool ao)
    {
        m_autoOpened = ao;

        if (hasLoaded)
        {
            UnityEngine.Transform tfCheck = rootTransform.FindChild("ToptRightAnchor/Choose");
            if (tfCheck != null)
            {
                tfCheck.gameObject.SetActive(m_autoOpened);
            }
        }
    }

    /// <summary>
    /// Finds the notice label under the board. m_inited is left false, so every ShowContent or
    /// hideContent call repeats the lookup.
    /// </summary>
    public void InitPanel()
    {
        //获取公告剧本
        noticeBoard = rootTransform.FindChild("ToptRightAnchor/NoticeBoard").gameObject;
        if (noticeBoard != null)
        {
            UnityEngine.GameObject notice = noticeBoard.transform.FindChild("DragPanel/NoticeLabel").gameObject;
            if(notice != null)
            {
                noticeLabel = notice.GetComponent<UILabel>();
            }
        }
        m_inited = false;
        
    }

    protected override void OnPreDestroy()
    {
        // Records today only if the user ticked the toggle and the panel was auto-opened.
        if (m_disableNextPush && m_autoOpened)
        {
            DisableAutoOpen();
        }
    }

    //展示公告消息
    public void ShowContent(string contentStr)
    {
        if (!m_inited)
        {
            InitPanel();
        }
        if (noticeBoard != null && !String.IsNullOrEmpty(contentStr) && noticeLabel != null)
        {
            noticeLabel.text = contentStr;
            noticeLabel.ResizeCollider();
        }
    }

    //隐藏公告
    public void hideContent()
    {
        if (!m_inited)
        {
            InitPanel();
        }

        if (noticeBoard != null && noticeLabel != null)
        {
            noticeLabel.text = String.Empty;
        }
    }

    void OnClickChoose(UnityEngine.GameObject go)
    {
        // Each click flips the flag and the Select marker, and nothing is saved until the panel is
        // destroyed.
        m_disableNextPush = !m_disableNextPush;
        UnityEngine.Transform tf = rootTransform.FindChild("ToptRightAnchor/Choose/Select");
        if (tf)
        {
            tf.gameObject.SetActive(m_disableNextPush);
        }
    }

    void OnClickClose(UnityEngine.GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    UILabel noticeLabel;
    UnityEngine.GameObject noticeBoard;
    //标记是否初始化
    bool m_inited = false;
    bool m_disableNextPush = false;
    bool m_autoOpened = false;
}
