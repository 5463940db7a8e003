/*
 * Parses the server list JSON into ServerInfo entries and keeps, per platform account, a record of
 * which servers the user logged into and the last role used on each. Records live in a static
 * dictionary that is loaded lazily from PlayerPrefs when first needed, or again when
 * OnPlatformLogin switches the storage keys to an account. The login, role selection, entry and
 * deletion hooks update it and save it straight back. LoginRecord and GetRecordServer join the
 * parsed servers with these records to order the server list.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;
using Common;

class LoginModuleEx
{
    /// <summary>
    /// Servers from the last ParseServerList call; cleared at the start of every parse.
    /// </summary>
    static List<ServerInfo> s_servers = new List<ServerInfo>();

    /// <summary>
    /// Null means not loaded yet; the getters and OnLogin load it on first use.
    /// </summary>
    static Dictionary<int, LoginServerRecord> s_record = null;
    /// <summary>
    /// Server id of the most recent login; it selects the record that the role hooks update.
    /// </summary>
    static int s_latestLoginServerID = 0;
    
    /// <summary>
    /// PlayerPrefs keys; OnPlatformLogin gives them a per-account suffix.
    /// </summary>
    static string s_keyOfLognRecord = "login_record_v1";
    static string s_keyOfLatestLoginServerID = "latest_login_server_id_v1";
    
    public static List<ServerInfo> servers
    {
        get
        {
            return s_servers;
        }
    }

    /// <summary>
    /// Matching ignores case and surrounding spaces; unknown strings become hide, so such servers
    /// only show for whitelisted accounts.
    /// </summary>
    public static TServerState ParseState(string str)
    {
        str = str.Trim().ToLower();
        switch (str)
        {
            case "open":
                return TServerState.open;
            case "close":
                return TServerState.close;
            case "debug":
                return TServerState.debug;
            case "hide":
                return TServerState.hide;
            case "test":
                return TServerState.test;
            default:
                return TServerState.hide;
        }
    }

    /// <summary>
    /// Strips every double quote and trims the whole string, but not the entries. For example,
    /// "\"a, b\"" gives "a" and " b".
    /// </summary>
    public static List<string> ParseWhiteKey(string str, char[] split)
    {
        string unquoted = str.Replace("\"", "");
        return unquoted.Trim().Split(split).ToList();
    }

    /// <summary>
    /// Returns 0 when the text is not an integer.
    /// </summary>
    static int ParseInt(string str)
    {
        int result = 0;
        int.TryParse(str, out result);
        return result;
    }

    /// <summary>
    /// A tick is 100 ns, so dividing by 10,000,000 gives whole seconds since 0001-01-01. An
    /// unparsable date returns 0.
    /// </summary>
    static long GetDateInSecond(string date)
    {
        DateTime time;
        if (DateTime.TryParse(date, out time))
        {
            return time.Ticks / 10000000L;
        }
        return 0;
    }

    static List<TServerLabel> ParseLabels(string str, char[] split)
    {
        List<TServerLabel> labels = new List<TServerLabel>();
        string[] strArray = str.Split(split);
        foreach(var item in strArray)
        {
            switch(item.Trim().ToLower())
            {
                case "censor":
                    labels.Add(TServerLabel.censor);
                    break;
                case "general":
                    labels.Add(TServerLabel.general);
                    break;
                case "hot":
                    labels.Add(TServerLabel.hot);
                    break;
                case "full":
                    labels.Add(TServerLabel.full);
                    break;
                case "new":
                    labels.Add(TServerLabel.New);
                    break;
                case "recommend":
                    labels.Add(TServerLabel.recommend);
                    break;
                default:
                    labels.Add(TServerLabel.censor);
                    break;
            }
        }
        return labels;
    }

    /// <summary>
    /// Replaces s_servers with the servers in the JSON that this account may see; on an error
    /// response or missing data the list stays empty.
    /// </summary>
    public static void ParseServerList(string json)
    {
        s_servers.Clear();
        JSONNode jsonNode = SimpleJSON.JSON.Parse(json);
        var errorCode = jsonNode["error_code"];
        // Any error_code value other than "P1111" ends the parse before any server is added.
        if (errorCode != null && errorCode.Value != null && errorCode.Value != "P1111") return;

        var whiteKeyGlobal = string.Empty;
        var whiteKeyNode = jsonNode["white_key"];
        if (whiteKeyNode != null)
        {
            whiteKeyGlobal = whiteKeyNode.Value;
            // Semicolons in the global key become commas, so it splits with the same separator as
            // the per-server keys.
            if(!string.IsNullOrEmpty(whiteKeyGlobal))
               whiteKeyGlobal = whiteKeyGlobal.Replace(";", ",");
        }
        // A non-empty global white key overrides each server's own white_key.
        var useGlobalKey = !string.IsNullOrEmpty(whiteKeyGlobal);
        var dataNode = jsonNode["data"];
        var listNode = dataNode == null ? null : dataNode["list"];

        if (listNode != null)
        {
            var accountID = Singleton<LoginLogic>.Instance.loginInfo.userID;

            char[] keySplit = new char[1] { ',' };
            for (int i = 0; i < listNode.Count; ++i)
            {
                ServerInfo serverInfo = null;
                var itemNode = listNode[i];
                if (itemNode != null)
                {
                    try
                    {
                        TServerState state = ParseState((string)itemNode["status"]);
                        string white_key = useGlobalKey ? whiteKeyGlobal : (itemNode["white_key"]).ToString();
                        var whiteKey = ParseWhiteKey(white_key, keySplit);
                        var nameNode = itemNode["name"];
                        //valid server
                        if (state != TServerState.close && !(state == TServerState.hide && !white_key.Contains(accountID)))
                        {
                            // Reached for every server that is not closed; a hidden server is kept
                            // only if the raw key string contains the account's userID as a
                            // substring.
                            serverInfo = new ServerInfo();
                            serverInfo.id = ParseInt((string)itemNode["serverid"]);
                            serverInfo.name = Database.Cfgserverstrings.ParseNotice((string)nameNode);
                            serverInfo.ip = (string)itemNode["ip"];
                            serverInfo.port = ParseInt((string)itemNode["port"]);
                            serverInfo.openTime = (string)itemNode["open_time"];
                            serverInfo.version = (string)itemNode["version"];
                            serverInfo.status = state;
                            serverInfo.white_key = whiteKey;
                            serverInfo.releaseData = GetDateInSecond(serverInfo.openTime);
                            serverInfo.labaels = ParseLabels((string)itemNode["label"], keySplit);
                            s_servers.Add(serverInfo);
                        }
                    }
                    catch(Exception e)
                    {
                        // A malformed entry is reported and skipped, and the rest of the list is
                        // still parsed.
                        LogUploader.LogHandler("Exception", StackTraceUtility.ExtractStringFromException(e), LogType.Exception);
                        CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(e));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads from whichever keys are current, so it reflects the account set by OnPlatformLogin if
    /// that was called.
    /// </summary>
    protected static void LoadLoginRecord()
    {
        s_latestLoginServerID = PlayerPrefs.GetInt(s_keyOfLatestLoginServerID, 0);
        var record = PlayerPrefs.GetString(s_keyOfLognRecord, "");

        if (s_record == null)
            s_record = new Dictionary<int, LoginServerRecord>();
        else
            s_record.Clear();

        if (!string.IsNullOrEmpty(record))
        {
            // Saving ends every record with a comma, and RemoveEmptyEntries drops the empty piece
            // after the last one.
            var split = record.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);   
            foreach (var s in split)         
            {
                var item = LoginServerRecord.FromString(s);
                // Entries that fail to parse are skipped, and if a server id appears twice, the
                // first entry wins.
                if(item != null && !s_record.ContainsKey(item.m_serverid))
                {
                    s_record.Add(item.m_serverid, item);
                }
            }
        }
    }

    protected static void SaveLoginRecord()
    {
        PlayerPrefs.SetInt(s_keyOfLatestLoginServerID, s_latestLoginServerID);

        if (s_record != null)
        {
            string str = "";
            foreach (var item in s_record)
            {
                // Produces "r1,r2," and so on, which is the format LoadLoginRecord splits.
                str += string.Format("{0},", LoginServerRecord.ToString(item.Value));
            }

            PlayerPrefs.SetString(s_keyOfLognRecord, str);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Must run before records are read or written for an account, otherwise the shared unsuffixed
    /// keys are used.
    /// </summary>
    public static void OnPlatformLogin(string account)
    {
        s_keyOfLognRecord = "login_record_v1_" + account;
        s_keyOfLatestLoginServerID = "latest_login_server_id_v1_" + account;
        LoadLoginRecord();
    }

    /// <summary>
    /// Creates the server's record if needed, replaces its role list with rolesid, marks the server
    /// as latest and saves everything.
    /// </summary>
    public static void OnLogin(int serverid, List<ulong> rolesid)
    {
        if (s_record == null)
            LoadLoginRecord();
        
        LoginServerRecord value = null;
        if(!s_record.TryGetValue(serverid, out value))
        {
            value = new LoginServerRecord();
            s_record.Add(serverid, value);
        }
        value.m_serverid = serverid;
        value.m_rolesID = rolesid;

        s_latestLoginServerID = serverid;

        SaveLoginRecord();
    }

    /// <summary>
    /// Updates only the latest login server's record; if no record exists for it, nothing is saved.
    /// </summary>
    public static void OnSelectedRole(ulong roleid)
    {
        LoginServerRecord value = null;
        if (s_record.TryGetValue(s_latestLoginServerID, out value))
        {
            value.m_latestRoleID = roleid;
            SaveLoginRecord();
        }
    }

    public static void OnEnterGameWithRole(ulong roleid, int level, int race, int sex, int carrer, int head)
    {
        LoginServerRecord value = null;
        // The latest server is taken from the selected login info rather than the value stored by
        // OnLogin.
        s_latestLoginServerID = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.iserverid;
        if (!s_record.TryGetValue(s_latestLoginServerID, out value))
        {
            value = new LoginServerRecord();
            value.m_serverid = s_latestLoginServerID;
            List<UInt64> rolesID = new List<UInt64>();
            rolesID.Add(roleid);
            value.m_rolesID = rolesID;
            s_record.Add(s_latestLoginServerID, value);
        }
        value.m_latestRoleID = roleid;
        value.m_latestRoleLevel = level;
        value.m_latestRoleCarrer = carrer;
        value.m_latestRoleRace = race;
        value.m_latestRoleSex = sex;
        value.m_latestRoleHead = head;

        SaveLoginRecord();
    }

    /// <summary>
    /// Clears the stored role details only when the deleted role is the latest one on the latest
    /// server; other deletions change nothing.
    /// </summary>
    public static void OnDeleteRole(ulong roleid)
    {
        LoginServerRecord value = null;
        if (s_record.TryGetValue(s_latestLoginServerID, out value))
        {
            if(value.m_latestRoleID == roleid)
            {
                value.m_latestRoleID = 0;
                value.m_latestRoleLevel = 0;
                value.m_latestRoleRace = 0;
                value.m_latestRoleSex = 0;
                value.m_latestRoleCarrer = 0;
                value.m_latestRoleHead = 1;
                SaveLoginRecord();
            }
        }
    }

    /// <summary>
    /// Orders servers into three groups: those with a login record, then those labelled New, then
    /// the rest. Each group is sorted by ServerListPanel.SortServer before the groups are joined.
    /// </summary>
    public static List<ServerInfo> LoginRecord()
    {
        if (s_record == null)
            LoadLoginRecord();

        var left = new List<ServerInfo>();
        var midArea = new List<ServerInfo>();
        var rightArea = new List<ServerInfo>();

        for (int i= 0; i < s_servers.Count; ++i)
        {
            var item = s_servers[i];
            if (s_record.ContainsKey(item.id)) left.Add(item);
            else
            {
                if(item.labaels.Contains(TServerLabel.New)) 
                    midArea.Add(item);
                else
                    rightArea.Add(item);
            }
        }

        ServerListPanel.SortServer(left);
        ServerListPanel.SortServer(midArea);
        ServerListPanel.SortServer(rightArea);

        left.AddRange(midArea);
        left.AddRange(rightArea);
        return left;
    }

    /// <summary>
    /// Returns only the parsed servers that have a login record, sorted the same way.
    /// </summary>
    public static List<ServerInfo> GetRecordServer()
    {
        if (s_record == null)
            LoadLoginRecord();

        var left = new List<ServerInfo>();

        for (int i = 0; i < s_servers.Count; ++i)
        {
            var item = s_servers[i];
            if (s_record.ContainsKey(item.id)) 
                left.Add(item);
        }

        ServerListPanel.SortServer(left);
        return left;
    }

    /// <summary>
    /// Returns null when the server has no record.
    /// </summary>
    public static LoginServerRecord GetRecord(int serverid)
    {
        if (s_record == null)
            LoadLoginRecord();

        LoginServerRecord record = null;
        s_record.TryGetValue(serverid, out record);
        return record;
    }

    /// <summary>
    /// Loads the records first, so the value reflects the saved latest server id.
    /// </summary>
    public static int LatestServerID
    {
        get
        {
            if (s_record == null)
                LoadLoginRecord();
            return s_latestLoginServerID;
        }
    }
}
