/*
 * Holds the client's game notices and turns them into marquee messages. Server notices enter
 * through SetNoticeData. Type 0 is shown at once if the player is in the world; types 1 and 2 are
 * queued in a dictionary keyed by ID plus a sorted ID list, with one pair for one-shot notices and
 * one for repeating ones. The GameNoticeDataTicker created by the constructor reads these
 * collections each second, calls AnnounceNotice when a notice is due and removes expired ones
 * through the RemoveData methods. It also keeps per-type server notice responses, an MD5 of the
 * queued IDs, and the login notice text parsed from downloaded JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using Locale;
using Database;
using SimpleJSON;
using Common.CommonHelper;

public class GameNoticeData : Singleton<GameNoticeData>
{
    private GameNoticeDataTicker m_ticker;

    public class PlayStruct
    {
        public NoticeInfo noticeInfo;
        /// <summary>
        /// An absolute Time.time value at which the notice becomes due.
        /// </summary>
        public float startTmie;
    }
    /// <summary>
    /// Each dictionary is paired with one of the ID lists below: the add and remove methods here
    /// change an ID in both together. The lists are kept sorted ascending, so the ticker handles
    /// notices in ID order.
    /// </summary>
    public Dictionary<long, PlayStruct> notices_once_LS = new Dictionary<long, PlayStruct>();
    public Dictionary<long, PlayStruct> notices_repeat_LS = new Dictionary<long, PlayStruct>();

    public List<long> noticeIDList_once_LS = new List<long>();
    public List<long> noticeIDList_repeat_LS = new List<long>();

    public static string startGameNoticeMessage;
    public static readonly string startGameNoticeNodeName = "notice";

    public static string activityNoticeMessage;

    private static string m_noticeMessage = string.Empty;
    /// <summary>
    /// Every get and set of this property takes noticeLocker around the backing field.
    /// </summary>
    public static string noticeMessage
    {
        get 
        {
            lock (noticeLocker)
            {
                return m_noticeMessage;
            }
        }

        set
        {
            lock (noticeLocker)
            {
                m_noticeMessage = value;
            }
        }
    }

    public static object noticeLocker = new object();

    public const string gameNoticePostAddress = "http://notice.selrifen123.example/";
    public const string gameNoticeClientIDPost = "client_id";
    public const string gameNoticeTypePost = "type";
    public const string gameNoticeTypeLogin = "login";

    public const string gameNoticeListErrorCode = "P1111";
    public const string gameNoticeList_error_code = "error_code";
    public const string gameNoticeList_data = "data";

    public const string gameNoticeList_type = "login";
    public const string gameNoticeList_mode = "text";
    public const string gameNoticeList_status = "show";

    public Dictionary<byte, GS2U_XmlNoticeResponse> noticeLists_GS = new Dictionary<byte, GS2U_XmlNoticeResponse>();
    public enum NoticeResponseType
    {
        GameUpdate = 1,
        GameEvent = 2
    }

    public enum LoginNoticeType
    {
        type = 0,
        version = 1,
        mode = 2,
        link = 3,
        content = 4,
        start_time = 5,
        end_time = 6,
        status = 7,
        game = 8,
        fgi = 9,
        sort = 10
    }

    public enum LoginNoticeTypeEnum
    {
        error_code = 0,
        message = 1,
        data = 2
    }

    public GameNoticeData()
    {
        // m_ticker is null at this point on construction, so each construction creates a new
        // ticker object. DontDestroyOnLoad keeps it alive across scene loads, and DontSave keeps
        // it out of saved scenes.
        if(m_ticker == null)
        {
            GameObject go = new GameObject();
            go.name = "GameNoticeTicker";
            GameObject.DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.DontSave;

            m_ticker = go.AddComponent<GameNoticeDataTicker>();
            if (m_ticker != null)
            {
                m_ticker.StartTicker();
            }
        }
    }

    public string NoticeIDListMD5_Normal()
    {
        string comma = "";
        // IDs are joined with an empty separator, so IDs 3 and 12 become "312" before hashing.
        // When nothing is queued, the method returns an empty string rather than a hash.
        string idList = GetIDList_Normal(comma);
        if (!string.IsNullOrEmpty(idList))
        {
            return StringUtils.ConvertToMd5(idList).ToLower();
        }
        return string.Empty;
    }

    public string GetIDList_Normal(string comma="")
    {
        string allID = string.Empty;
        List<long> list = GetCombinedList_Normal();
        if(list != null)
        {
            for (int i = 0;i < list.Count;i++)
            {
                allID += list[i].ToString() + comma;
            }
        }
        return allID;
    }

    public string NoticeIDListMD5_Panel(NoticeResponseType type)
    {
        string md5 = string.Empty;
        GS2U_XmlNoticeResponse data = null;
        // Looks up the response stored by SetNoticeData(GS2U_XmlNoticeResponse) under the enum
        // value cast to byte and returns its m_sign, or an empty string when none is stored.
        if (noticeLists_GS != null && noticeLists_GS.TryGetValue((byte)type, out data))
        {
            if (data != null)
            {
                md5 = data.m_sign;
            }
        }
        return md5;
    }

    PlayStruct MakeStruct(NoticeInfo info)
    {
        // The delay counts from now: at Time.time 100 with m_afterSecondStart 30, the notice
        // becomes due at 130. Re-adding an existing ID therefore restarts its wait.
        return new PlayStruct()
        {
            noticeInfo = info,
            startTmie = Time.time + info.m_afterSecondStart
        };
    }
    public void AnnounceNotice(NoticeInfo noticeInfo)
    {        
        // The parsed text is written back into the same NoticeInfo, so a queued repeating notice
        // goes through ParseNotice again on each showing.
        noticeInfo.m_content = Cfgserverstrings.ParseNotice(noticeInfo.m_content);
        // Position 0 shows the text uncolored, positions 1 and 2 both apply m_color, and any other
        // position shows nothing.
        if (noticeInfo.m_pos == 0)
        {
            SinglePanelMgr.Instance.MarqueeShow(noticeInfo.m_content.ToString(), 1, false, 100f);//逼协议字段不理它，暂时用主界面和顶层
        }
        else if (noticeInfo.m_pos == 1)//飘窗(飘窗标签)
        {
            SinglePanelMgr.Instance.MarqueeShow(StrAddColorForLabel(noticeInfo.m_content.ToString(),noticeInfo.m_color), 1, false, 100f);
        }
        else if (noticeInfo.m_pos == 2)
        {
            SinglePanelMgr.Instance.MarqueeShow(StrAddColorForLabel(noticeInfo.m_content.ToString(), noticeInfo.m_color), 1, false, 100f);
        }
    }
    private string StrAddColorForLabel(string str, int color)
    {
        if (str != null)
        {
            return EasyMath.DecodeUInt32ToString(str, color);
        }
        return string.Empty;
    }
    private void SetNoticeData(NoticeInfo info)
    {
        sbyte type = info.m_type;
        // Type 0 is shown at once, but only while the current tick scene is in WorldState;
        // otherwise it is dropped, not queued. Types other than 0, 1 and 2 are ignored.
        if (type == 0)
        {
            Common.GameManager.IGameScene currentScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
            if (currentScene != null)
            {
                Common.GameManager.IGameState state = currentScene.GetCurrentState();
                if (state != null && state is WorldState)
                {
                    AnnounceNotice(info);
                }
            }
        }
        
        //一次性公告
        if (type == 1)
        {
            AddDataToOnce_Normal(info);
        }
        //循环公告
        if (type == 2)//渐消
        {
            AddDataToRepeat_Normal(info);
        }
    }
    public void SetNoticeData(List<NoticeInfo> infos)
    {
        if (infos != null && infos.Count > 0)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                SetNoticeData(infos[i]);
            }
        }
    }

    public void RemoveData_Normal(long id)
    {
        RemoveData_Once_Normal(id);
        RemoveData_Repeat_Normal(id);
    }

    public void RemoveData_Normal(List<long> ids)
    {
        if (ids != null && ids.Count > 0)
        {
            for (int i = 0; i < ids.Count; i++)
            {
                RemoveData_Normal(ids[i]);
            }
        }
    }

    public void RemoveData_Once_Normal(long id)
    {
        // The list is touched only when the ID was a key, which keeps the dictionary and the list
        // in step.
        if(notices_once_LS.Remove(id))
            noticeIDList_once_LS.Remove(id);
    }

    public void RemoveData_Repeat_Normal(long id)
    {
        if (notices_repeat_LS.Remove(id))
            noticeIDList_repeat_LS.Remove(id);
    }

    void AddDataToOnce_Normal(NoticeInfo info)
    {
        // A new ID is appended and the list is re-sorted ascending. A known ID only gets a fresh
        // PlayStruct, so its wait restarts and its place in the list stays the same.
        if(!notices_once_LS.ContainsKey(info.m_id))
        {
            notices_once_LS.Add(info.m_id, MakeStruct(info));

            noticeIDList_once_LS.Add(info.m_id);
            noticeIDList_once_LS.Sort((long x,long y) =>
            {
                if (x > y)
                {
                    return 1;
                }
                else if (x == y)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            });
        }
        else
        {
            notices_once_LS[info.m_id] = MakeStruct(info);
        }
    }

    void AddDataToRepeat_Normal(NoticeInfo info)
    {
        // Follows the same rules as the one-shot queue, applied to the repeating pair.
        if(!notices_repeat_LS.ContainsKey(info.m_id))
        {
            notices_repeat_LS.Add(info.m_id, MakeStruct(info));

            noticeIDList_repeat_LS.Add(info.m_id);
            noticeIDList_repeat_LS.Sort((long x,long y) =>
            {
                if (x > y)
                {
                    return 1;
                }
                else if (x == y)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            });
        }
        else
        {
            notices_repeat_LS[info.m_id] = MakeStruct(info);
        }
    }

    List<long> GetCombinedList_Normal()
    {
        // Returns one ascending list of both queues' IDs. An ID present in both queues appears
        // twice, which changes the hash input.
        if(noticeIDList_once_LS != null && noticeIDList_repeat_LS != null)
        {
            List<long> combinedList = new List<long>(noticeIDList_once_LS);
            combinedList.AddRange(noticeIDList_repeat_LS);
            combinedList.Sort((long x, long y) =>
            {
                if (x > y)
                {
                    return 1;
                }
                else if (x == y)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            });

            return combinedList;
        }
        return null;
    }

    public void SetNoticeData(GS2U_XmlNoticeResponse data)
    {
        if(data != null)
        {
            // Stored under the response's m_type, which is the key NoticeIDListMD5_Panel reads.
            Common.CommonHelper.ContainerUtils.DictionaryAdd<byte, GS2U_XmlNoticeResponse>(noticeLists_GS, data.m_type, data);
        }
    }

    public void DeleteNoticeData(GS2U_XmlNoticeResponse data)
    {
        noticeLists_GS.Remove(data.m_type);
    }

    public static string GetNoticeDownAddress()
    {
        string noticeDownAddress = string.Empty;
        JSONNode sdkJSONData = GameLauncher.Instance.SDKEveData;
        if (sdkJSONData != null)
        {
            // Reads the "notice" node of the SDK data; the address stays empty when no SDK data is
            // loaded.
            noticeDownAddress = sdkJSONData[startGameNoticeNodeName];
        }

        return noticeDownAddress;
    }

    public static void SetNoticeMessage(string str)
    {
        noticeMessage = str;
    }

    public void ReadDownLoadedLoginNoticeText(string textStr)
    {
        try
        {
            JSONNode json = JSON.Parse(textStr);
            if (json != null)
            {
                // Enum member names serve as the JSON keys, so
                // LoginNoticeTypeEnum.error_code.ToString() reads the "error_code" field.
                string errorCode = json[LoginNoticeTypeEnum.error_code.ToString()];
                JSONNode dataJson = json[LoginNoticeTypeEnum.data.ToString()];
                // The entries are read only when error_code equals gameNoticeListErrorCode and a
                // data node exists.
                if (errorCode == gameNoticeListErrorCode && dataJson != null)
                {
                    if (dataJson != null)
                    {
                        for (int i = 0; i < dataJson.Count; i++)
                        {
                            JSONNode nodeJSON = dataJson[i];
                            if (nodeJSON != null)
                            {
                                string type = nodeJSON[LoginNoticeType.type.ToString()];
                                string mode = nodeJSON[LoginNoticeType.mode.ToString()];
                                string status = nodeJSON[LoginNoticeType.status.ToString()];
                                // Only entries with type login, mode text and status show are
                                // taken. When several match, the last one in the array wins,
                                // because each overwrites startGameNoticeMessage.
                                if (type == gameNoticeList_type && mode == gameNoticeList_mode && status == gameNoticeList_status)
                                {
                                    startGameNoticeMessage = nodeJSON[LoginNoticeType.content.ToString()];
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            // Parse and lookup errors are logged and swallowed, leaving startGameNoticeMessage as
            // it was.
            ULogFile.sharedInstance.LogErrorEx("RunningLog", "DownLoadedLoginNoticeJSON error : " + e.ToString());
        }
    }
}
