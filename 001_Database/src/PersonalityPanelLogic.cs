/*
 * Keeps one set of profile-panel data: four base-info strings, a photo byte array, a praise count,
 * a tag list and an inactivity countdown. Server results follow a two-step pattern: a pending
 * value (m_readingBaseInfo, m_readingPicData, m_readingTag) is stored first, and only a successful
 * result call copies it into the live field. Photo uploads arrive in numbered sections that are
 * gathered in m_sectionPic and joined once every slot is filled. EnterToLoginInitData clears
 * everything and then reloads the hour limit from config, while BackToLoginClearData only clears.
 * When the personality panel is open, praise, tag and picture changes are pushed to it.
 */
using System.Collections.Generic;
using Network.Messages;
using UnityEngine;
using Locale;
using System;

using System.Linq;
using Common;

public class PersonalityPanelLogic : Singleton<PersonalityPanelLogic>
{

    private string[] m_baseInfo = new string[4];
    public string[] m_readingBaseInfo = new string[4];
    private byte[] m_picData;
    private uint m_praiseNum;
    private List<string> m_tags;
    public static int picMaxLength = 4000000;
    public static int picEveryMaxLength = 10000;
    private const int m_tagNumMax = 12;
    private const int m_impressionsNumMax = 50;
    private byte[] m_readingPicData;
    private string m_readingTag;

    //不活跃状态相关数据
    private ulong m_beginWaitingTime = 0;//开始等待时间
    private int m_waitingHour = 0;
    private int m_confEffectiveHour;     //配置有效时间
    /// <summary>
    /// Reading this property has side effects: once the limit has passed, it clears the start time,
    /// so later reads return 0 without doing any time math.
    /// </summary>
    public int waitingHour
    {
        get
        {
            if (m_beginWaitingTime > 0)
            {
                // The time difference is divided by 3600, so it is treated as seconds. With a
                // limit of 24 and a start 7200 s ago, tpass is 2 and 22 hours remain. With a start
                // 90000 s ago, tpass is 25 and the countdown resets.
                int tpass = (int)Math.Floor(((float)(GameTime.GetCurServeTime - m_beginWaitingTime) / 3600.0f));
                if (tpass < 0) tpass = 0;

                if (m_confEffectiveHour <= tpass)
                {
                    m_waitingHour = 0;
                    m_beginWaitingTime = 0;
                    //设为活跃
                }
                else
                {
                    m_waitingHour = m_confEffectiveHour - tpass;
                }
            }
            else
                m_waitingHour = 0;
            return m_waitingHour;
        }
    }

    private const uint m_oneHourMinutes = 60;//一小时的分钟数
    private const uint m_oneDayMinutes = 1440;//一天的分钟数
    private const uint m_oneWeekMinutes = 10080;//一周的分钟数
    private const uint m_oneMonthMinutes = 43200;//一个月的分钟数
    private const uint m_oneYearMinutes = 15678000;
    private const int m_oneMinutesOfSeconds = 60;//一分钟的秒数

    /// <summary>
    /// Holds one slot per photo section. A slot stays null until its section arrives.
    /// </summary>
    private  List<byte>[] m_sectionPic;

    public string[] baseInfo
    {
        get { return m_baseInfo; }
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
        get { return m_tags; }
    }

    public int impressionsNumMax
    {
        get { return m_impressionsNumMax; }
    }

    public uint praiseNum
    {
        get { return m_praiseNum; }
    }
    public byte[] picData
    {
        get { return m_picData; }
    }

    public void EnterToLoginInitData()
    {
        ClearData();
        ReadConf();
    }

    /// <summary>
    /// 暂时只有非活跃时限
    /// </summary>
    private void ReadConf()
    {
        // A missing entry leaves the limit at the 0 set by ClearData, so the countdown ends on its
        // first read. int.Parse throws if setpara is not a whole number.
        Database.Cfgglobalsetup data=Database.Cfgglobalsetup.Get("banned");
        if (data != null)
        {
            m_confEffectiveHour = int.Parse(data.setpara);
        }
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
        for (int index = 0; index < m_baseInfo.Length; index++)
        {
            m_baseInfo[index] = null;
        }
        for (int index = 0; index < m_readingBaseInfo.Length; index++)
        {
            m_readingBaseInfo[index] = null;
        }

        m_beginWaitingTime = 0;
        m_waitingHour = 0;
        m_confEffectiveHour = 0;
	}

    public bool IsCanTagSelf()
    {
        // A null tag list counts as empty, so tagging is allowed until 12 tags exist.
        return m_tags == null || m_tags.Count < m_tagNumMax;
    }

    public string FriendsImpressDetail(uint uid)
    {
        string judge = null;
        string tagStr = null;
        string stranger = Locale.TextManager.GetText_S(Locale.TextDef.personality_stranger);

        uint minutes = 0;
       
        // The elapsed minutes pick a time text: under 60 gives time_0, under 1440 time_1, under
        // 10080 time_2, under 43200 time_3, below m_oneYearMinutes time_4, and anything above that
        // time_5. The chosen text is formatted into personality_judge together with the stranger
        // label and the tag string.
        if (minutes < m_oneHourMinutes)
        {
            judge = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.personality_judge), stranger, Locale.TextManager.GetText_S(Locale.TextDef.personality_time_0), tagStr);
        }
        else if (minutes >= m_oneHourMinutes && minutes < m_oneDayMinutes)
        {
            judge = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.personality_judge), stranger, Locale.TextManager.GetText_S(Locale.TextDef.personality_time_1), tagStr);
        }
        else if (minutes >= m_oneDayMinutes && minutes < m_oneWeekMinutes)
        {
            judge = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.personality_judge), stranger, Locale.TextManager.GetText_S(Locale.TextDef.personality_time_2), tagStr);
        }
        else if (minutes >= m_oneWeekMinutes && minutes < m_oneMonthMinutes)
        {
            judge = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.personality_judge), stranger, Locale.TextManager.GetText_S(Locale.TextDef.personality_time_3), tagStr);
        }
        else if (minutes >= m_oneMonthMinutes && minutes < m_oneYearMinutes)
        {
            judge = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.personality_judge), stranger, Locale.TextManager.GetText_S(Locale.TextDef.personality_time_4), tagStr);
        }
        else if (minutes >= m_oneYearMinutes)
        {
            judge = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.personality_judge), stranger, Locale.TextManager.GetText_S(Locale.TextDef.personality_time_5), tagStr);
        }
        return judge;
    }

    public void InitLoadingPhoto(Network.Messages.UpLoadingPhoto msg)
    {
        // A section count of zero or less drops any partial buffer but leaves m_picData untouched.
        if (msg.m_sectionNum <= 0)
        {
            m_sectionPic = null;
            return;
        }
        // The section buffer is kept between messages while the section count is unchanged, so
        // chunks pile up until every slot is filled. A different count, or a buffer already
        // holding a complete photo, starts a fresh, empty buffer.
        if (m_sectionPic == null ||m_sectionPic.Length != msg.m_sectionNum || CheckPhotoComplete(m_sectionPic))
        {
            m_sectionPic = new List<byte>[msg.m_sectionNum];
        }
        // LinkPhotoData returns null until the photo is complete, so hasPhoto reads false while
        // sections are pending. With three sections, chunks 0 and 1 leave m_picData null, and
        // chunk 2 fills it with the joined bytes.
        m_picData = LinkPhotoData(m_sectionPic, msg);
    }

    public static bool hasPhoto
    {
        get
        {
            return Singleton<PersonalityPanelLogic>.Instance.picData != null;
        }
    }
    public static byte[] LinkPhotoData(List<byte>[] sectionPic, UpLoadingPhoto msg)
    {
        byte[] data = null;
        if ((sectionPic != null) && (msg != null))
        {
            // An out-of-range index is ignored, but the completeness check still runs.
            if ((msg.m_sectionIndex >= 0) && (msg.m_sectionIndex < sectionPic.Length))
            {
                // A repeated index overwrites the earlier chunk for that slot.
                sectionPic[msg.m_sectionIndex] = msg.m_data;
            }

            if (CheckPhotoComplete(sectionPic))
            {
                List<byte> fulldata = new List<byte>();
                for (int index = 0; index < sectionPic.Length; index++)
                {
                    // Sections are joined in index order, whatever order they arrived in.
                    fulldata.AddRange(sectionPic[index]);
                }
                data = fulldata.ToArray();
            }
        }
        return data;
    }

    public static bool CheckPhotoComplete(List<byte>[] sectionPic)
    {
        // A null array counts as incomplete. A zero-length array counts as complete because the
        // loop never runs.
        bool result = false;
        if (sectionPic != null)
        {
            result = true;
            for (int index = 0; index < sectionPic.Length; index++)
            {
                if (sectionPic[index] == null)
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }

    public void UpLoadingPhotoResult(bool result)
    {
        // If no pending picture was set, a successful result does nothing and shows no prompt. The
        // pending data is not cleared afterwards.
        if (result && m_readingPicData!=null)
        {
            m_picData = m_readingPicData;
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.personality_picUpdateSucc), null, null);
        }
    }

    /// <summary>
    /// base信息改变
    /// </summary>
    public void BaseInfoChange(int type)
    {
        // type is 1-based: values 1 to 4 copy slots 0 to 3 from the pending array, and any other
        // value is ignored.
        if ((type-1) < m_baseInfo.Length && (type-1) >= 0)
        {
            m_baseInfo[type-1] = m_readingBaseInfo[type-1];
        }

    }
    /// <summary>
    /// 点赞刷新
    /// </summary>
    public void ChangePraiseNum()
    {
        m_praiseNum++;
        PersonalityPanel personalityPanel = SinglePanelMgr.Instance.TryGetPersonalityPanel();
        if (personalityPanel != null)
        {
            personalityPanel.PaiseNum(m_praiseNum);
        }
    }

    public void DeleteTag(int index)
    {
        // The panel is told to remove the same index only after the local removal succeeds.
        if (m_tags!=null && m_tags.Count > index && index >=0)
        {
            m_tags.RemoveAt(index);
            PersonalityPanel personalityPanel = SinglePanelMgr.Instance.TryGetPersonalityPanel();
            if (personalityPanel != null)
            {
                personalityPanel.DeleteTags(TagType.Tag, index);
            }
        }
    }

    public void SetWaitingTime(ulong value)
    {
        // The value must be in the same units as GetCurServeTime. A value of 0 means there is no
        // countdown.
        m_beginWaitingTime = value;
    }

    public void AddTagResult(bool result)
    {
        if (result) 
        {
            if (!string.IsNullOrEmpty(m_readingTag))
            {
                // AddvalueAtListFirst returns null for a null list, so the list must exist before
                // the call.
                if (m_tags == null)
                    m_tags = new List<string>();
                // The new tag goes to the front, and m_tags is replaced by a fresh list.
                m_tags = AddvalueAtListFirst(m_tags, m_readingTag);
            }
        }
    }

    /// <summary>
    /// Copies the list into a new one with the value placed first. The input list is not modified.
    /// </summary>
    public static List<T> AddvalueAtListFirst<T>(List<T> list, T value)
    {
        List<T> relist=null;
        if (list != null)
        {
            relist = new List<T>();
            relist.Add(value);
            for (int index = 0; index < list.Count; index++)
            {
                relist.Add(list[index]);
            }
        }
        return relist;
    }
    public void Tick(float delatime)
    {
    }

    public static void GetPictureDoneFromLocal(string filePath)
    {
        // The picture is accepted only when the path equals the device's photoPath, using
        // string.Compare's culture-sensitive comparison.
        if (!string.IsNullOrEmpty(filePath) && string.Compare(PlatformHelper.DevicesOperator.photoPath, filePath) == 0)
        {
            PersonalityPanel personalityPanel = SinglePanelMgr.Instance.TryGetPersonalityPanel();
            if (personalityPanel != null)
            {
                personalityPanel.GetPictureDone(filePath);
            }
        }
    }
}
