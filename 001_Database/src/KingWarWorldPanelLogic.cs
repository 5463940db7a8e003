/*
 * Holds client-side player data on the singleton: base info strings, picture and tag data, a
 * praise count, and a waiting countdown measured against a configured number of hours.
 * EnterToLoginInitData clears everything and reloads the configured hours, while
 * BackToLoginClearData only clears. ClearData also drops the king war buff, result and mirror data
 * kept by the network half of the class.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Network;
using Network.Messages;
using Locale;
using Common;

public partial class KingWarWorldPanelLogic : Singleton<KingWarWorldPanelLogic>
{
    public int waitingHour
    {
        get
        {
            // Recomputed on every read from the server time. With 24 configured hours and 9000
            // seconds elapsed, 9000/3600 = 2.5 floors to 2, giving 22. Once the elapsed hours
            // reach the configured count, the start time resets to 0, so later reads return 0
            // until SetWaitingTime is called again.
            if (m_beginWaitingTime > 0)
            {
                int passHour = (int)Math.Floor((GameTime.GetCurServeTime - m_beginWaitingTime)/(float)3600);
                if (passHour < 0)
                    passHour = 0;
                if( m_confEffectiveHour <= passHour)
                {
                    m_waitingHour = 0;
                    m_beginWaitingTime = 0;
                }
                else
                {
                    m_waitingHour = m_confEffectiveHour - passHour;
                }
            }
            else
            {
                m_waitingHour = 0;
            }
            return m_waitingHour;
        }
    }

    public string[] baseInfo
    {
        get
        {
            return m_baseInfo;
        }
    }

    public int impressionsNumMax
    {
        get
        {
            return m_impressionsNumMax;
        }
    }

    public uint praiseNum
    {
        get
        {
            return m_praiseNum;
        }
    }

    public byte[] picData
    {
        get
        {
            return m_picData;
        }
    }

    public void SetReadingPicData(byte[] data)
    {
        m_readingPicData = data;
    }

    public void SetReadingTagStr(string tag)
    {
        m_readingTag = tag;
    }

    public List<string> tags
    {
        get
        {
            return m_tags;
        }
    }

    #region CommonFunc

    /// <summary>
    /// ClearData zeroes m_confEffectiveHour, so ReadConf must run after it.
    /// </summary>
    public void EnterToLoginInitData()
    {
        ClearData();
        ReadConf();
        
    }
    void ReadConf()
    {
        // The "banned" setting's setpara is parsed with int.Parse, which throws on non-numeric
        // text; a missing setting leaves the hours at 0.
        Database.Cfgglobalsetup cfg = Database.Cfgglobalsetup.Get("banned");
        if (cfg != null)
            m_confEffectiveHour = int.Parse(cfg.setpara);
    }
    public void BackToLoginClearData()
    {
        ClearData();
    }

    private void ClearData()
    {
        m_sectionPic = null;
        m_picData = null;
        m_praiseNum = 0;
        m_tags = null;
        m_readingPicData = null;
        m_readingTag = null;
        // The info arrays are emptied in place and keep their length of four.
        for (int i = 0; i < m_baseInfo.Length; i++)
        {
            m_baseInfo[i] = null;
        }
        for (int i = 0; i < m_readingBaseInfo.Length; i++)
        {
            m_readingBaseInfo[i] = null;
        }

        m_beginWaitingTime = 0;
        m_waitingHour = 0;
        m_confEffectiveHour = 0;
        m_kingWarBuffData = null;
        m_kingBattleResult = null;
        m_marrorInfo = null;
    }

    public bool IsCanTagSelf()
    {
        // Tagging is allowed when no tag list exists or when it holds fewer than m_tagNumMax (12)
        // entries.
        if (m_tags == null || m_tags.Count < m_tagNumMax )
            return true;
        return false;
    }

    /// <summary>
    /// Builds the personality_judge text from the stranger role text, a time-range text and
    /// curServeTime. The range is picked by comparing tickedMinutes with the minute thresholds,
    /// from under one hour (personality_time_0) up to the year threshold (personality_time_5).
    /// </summary>
    public string FriendsImpressDetail(uint uid)
    {
        string content = null;
        string role = TextManager.GetText_S(TextDef.personality_stranger);
        string curServeTime = null;
        UInt32 tickedMinutes = 0;
        if (tickedMinutes < m_oneHourMinutes)
        {
            content = string.Format(TextManager.GetText_S(TextDef.personality_judge), role, TextManager.GetText_S(TextDef.personality_time_0), curServeTime);
        }
        else if (tickedMinutes >= m_oneHourMinutes && tickedMinutes < m_oneDayMinutes)
        {
            content = string.Format(TextManager.GetText_S(TextDef.personality_judge), role, TextManager.GetText_S(TextDef.personality_time_1), curServeTime);
        }
        else if (tickedMinutes >= m_oneDayMinutes && tickedMinutes < m_oneWeekMinutes)
        {
            content = string.Format(TextManager.GetText_S(TextDef.personality_judge), role, TextManager.GetText_S(TextDef.personality_time_2), curServeTime);
        }
        else if (tickedMinutes >= m_oneWeekMinutes && tickedMinutes < m_oneMonthMinutes)
        {
            content = string.Format(TextManager.GetText_S(TextDef.personality_judge), role, TextManager.GetText_S(TextDef.personality_time_3), curServeTime);
        }
        else if (tickedMinutes >= m_oneMonthMinutes && tickedMinutes < m_oneYearMinutes)
        {
            content = string.Format(TextManager.GetText_S(TextDef.personality_judge), role, TextManager.GetText_S(TextDef.personality_time_4), curServeTime);
        }
        else if (tickedMinutes >= m_oneYearMinutes)
        {
            content = string.Format(TextManager.GetText_S(TextDef.personality_judge), role, TextManager.GetText_S(TextDef.personality_time_5), curServeTime);
        }
        return content;
    }

    public void BaseInfoChange(int type)
    {
        // type is 1-based: type 1 copies m_readingBaseInfo[0] into m_baseInfo[0], and values
        // outside 1 to 4 are ignored.
        if (type - 1 < m_baseInfo.Length && type - 1 >= 0)
        {
            m_baseInfo[type - 1] = m_readingBaseInfo[type - 1];
        }
    }

    public void DeleteTag(int index)
    {
        // A null list and out-of-range or negative indexes are ignored.
        if (m_tags != null && m_tags.Count > index && index >= 0)
        {
            m_tags.RemoveAt(index);
        }
    }

    public void SetWaitingTime(ulong value)
    {
        m_beginWaitingTime = value;
    }

    /// <summary>
    /// Returns a new list with value first, followed by the items of list, and leaves list
    /// unchanged; a null list returns null rather than a one-item list.
    /// </summary>
    public static List<T> AddvalueAtListFirst<T>(List<T> list, T value)
    {
        List<T> retList = null;
        if (list != null)
        {
            retList = new List<T>();
            retList.Add(value);
            for (int i = 0; i < list.Count; ++i)
            {
                retList.Add(list[i]);
            }
        }
        return retList;
    }

    public void Tick(float delatime)
    {
    }

    #endregion

    #region PlayerInfo

    /// <summary>
    /// Four slots each; m_readingBaseInfo holds pending values that BaseInfoChange copies into
    /// m_baseInfo.
    /// </summary>
    public string[] m_readingBaseInfo = new string[4];
    private string[] m_baseInfo = new string[4];

    public static int picMaxLength = 4000000;
    public static int picEveryMaxLength = 10000;
    private byte[] m_readingPicData;
    private string m_readingTag;

    //之前存的数据
    private byte[] m_picData;//头像数据
    private uint m_praiseNum;//点赞
    private List<string> m_tags;

    /// <summary>
    /// Start time that waitingHour compares with GameTime.GetCurServeTime; 0 means no countdown is
    /// running.
    /// </summary>
    private ulong m_beginWaitingTime;//开始倒计时时间
    private int m_waitingHour;//倒计时
    private int m_confEffectiveHour;//有效的时间

    /// <summary>
    /// Minute thresholds used by FriendsImpressDetail: 60, 1440, 10080 and 43200.
    /// </summary>
    private UInt32 m_oneHourMinutes = 60;
    private UInt32 m_oneDayMinutes = 24 * 60;
    private UInt32 m_oneWeekMinutes = 7 * 24 * 60;
    private UInt32 m_oneMonthMinutes = 30 * 24 * 60;
    private UInt32 m_oneYearMinutes = 15678000;

    private int m_oneMinutesOfSeconds = 60;

    private const int m_tagNumMax = 12;//最大印象数量
    private const int m_impressionsNumMax = 50;//最大认识印象数量

    #endregion

    #region Compressed

    private List<byte>[] m_sectionPic;

    #endregion

}
