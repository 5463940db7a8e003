/*
 * Downloads and parses the login server list. Raw JSON text is stored through SetserverListText,
 * with a test-list twin used only in developer mode. ReadDownLoadedServerListText parses that text
 * into serverListJSON, and GetLSInfos then walks each list's data.list array through
 * ReadServerElementFormData to build LSInfo entries. Each entry's raw status and label text is
 * rewritten by SpellLoginServerState into a comma-joined numeric string, and entries whose last
 * recognised state leaves them invisible are dropped. Whitelist checks compare against the user ID
 * captured at the start of GetLSInfos, so login info must be set before that call.
 */
using Common;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLauncher : Singleton<GameLauncher>
{
    /// <summary>
    /// Text, parsed JSON and flags live on the one instance held by GameLauncher, and the static
    /// members reach it through Singleton&lt;GameLauncher&gt;.Instance.serverListLauncher. The
    /// entry cache, global white key, captured user ID, lock and fake-time counter are static and
    /// shared.
    /// </summary>
    public class ServerListLauncher
    {
        #region 内部类型

        /// <summary>
        /// Value the root error_code node must hold. ReadServerListNode skips the whole list when a
        /// non-null error_code node holds anything else.
        /// </summary>
        public const string gameServerListErrorCode_Succ = "P1111";
        /// <summary>
        /// Member names serve as JSON keys through ToString; here only content is read, from the
        /// announcement node.
        /// </summary>
        public enum LoginAnnouncement
        {
            mode = 0,
            login,
            gameid,
            fgi,
            version,
            type,
            content,
        }
        //selected by server now.
        public enum LSInfoStateEnums
        {
            /// <summary>
            /// Only the names matter here: SpellLoginServerState compares each raw state element
            /// against them exactly, untrimmed and case-sensitive, and the numeric values are not
            /// used.
            /// </summary>
            open = 0,
            close = 1,
            debug = 2,
            hide = 3,
        }

        /// <summary>
        /// Label text is trimmed and lower-cased, then matched against these names, and the integer
        /// values are what SpellLoginServerLabel writes into the status string. IsNew is matched by
        /// the literal "new" because its name differs. The censor name is looked for only among the
        /// states, where it sets censorMark.
        /// </summary>
        public enum LSInfoLabelEnums
        {
            censor = -1,
            general = 0,
            hot = 1,
            full = 2,
            IsNew = 6,
            recommend = 7,
        }

        /// <summary>
        /// One list entry after normalisation: strings are trimmed, status holds the numeric string
        /// built by SpellLoginServerState, status_original keeps the raw status text, and
        /// releaseData holds seconds or a fake counter value.
        /// </summary>
        public class LSInfo
        {
            public string serverid;
            public string version;
            public string name;
            public string status;
            public string status_original;
            public string ip;
            public string port;
            public string white_key;
            public string openTime;
            public long releaseData;
            public bool censorMark;

            private int m_servID;
            /// <summary>
            /// Parsed lazily from serverid and cached, with zero meaning "not yet parsed". An ID of
            /// "0" or an unparsable one is therefore re-parsed on every read, and once a non-zero
            /// value is cached, later changes to serverid are not seen.
            /// </summary>
            public int iserverid
            {
                get
                {
                    if(m_servID == 0)
                    {
                        int.TryParse(serverid, out m_servID);
                    }
                    return m_servID;
                }
            }

            /// <summary>
            /// Runs the name through Database.Cfgserverstrings.ParseNotice and drops everything up
            /// to and including the first underscore, so a parsed name "S1_Dragon" shows as
            /// "Dragon"; a name with no underscore is returned whole.
            /// </summary>
            public string displayName
            {
                get
                {
                    ///模拟normal登录服玩家删除为方便玩家辨识，暂时屏蔽服务器备注
                    string matainName = Database.Cfgserverstrings.ParseNotice(name);
                    int index = matainName.IndexOf('_');
                    if (index >= 0)
                    {
                        return matainName.Substring(index + 1);
                    }

                    return matainName;
                }
            }
            /// <summary>
            /// Field-wise equality that decides whether the cache holds an unchanged entry.
            /// status_original, openTime, releaseData and censorMark are not compared, and a null
            /// on either side gives false, even when both are null.
            /// </summary>
            public static bool CompareTo(LSInfo l, LSInfo r)
            {
                if (l != null && r != null)
                {
                    if (
                   l.serverid == r.serverid &&
                   l.version == r.version &&
                   l.name == r.name &&
                   l.status == r.status &&
                   l.ip == r.ip &&
                   l.port == r.port &&
                   l.white_key == r.white_key)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Names are keys into the SDK data JSON; the serverlist name is also appended to the URL
        /// read from that key.
        /// </summary>
        public enum PlatFormSDKEveDataType
        {
            status = 0,
            auth,
            callback,
            datacenter_service,
            log,
            pay,
            serverlist,

        }
        #endregion

        #region 表格

        /// <summary>
        /// Raw downloaded main-list text; every read and write goes through the shared static
        /// locker.
        /// </summary>
        protected string m_serverListText = string.Empty;
        public string serverListText
        {
            get
            {
                lock (locker)
                {
                    return m_serverListText;
                }
            }
            set
            {
                lock (locker)
                {
                    m_serverListText = value;
                }
            }
        }

        protected string m_serverListText_Test = string.Empty;
        public string serverListText_Test
        {
            get
            {
                lock (locker)
                {
                    return m_serverListText_Test;
                }
            }
            set
            {
                lock (locker)
                {
                    m_serverListText_Test = value;
                }
            }
        }

        /// <summary>
        /// An empty value falls back to LocalVersion's serverListURL on the next read. Assigning
        /// "", as GetServerListURLFromSDK does when the SDK gives nothing, therefore restores that
        /// default instead of leaving the URL empty.
        /// </summary>
        private static string m_gameServerListURL = "";
        public static string gameServerListURL
        {
            get
            {
                if(string.IsNullOrEmpty(m_gameServerListURL))
                {
                    m_gameServerListURL = Singleton<LocalVersion>.Instance.serverListURL;
                }
                return m_gameServerListURL;
            }
            set
            {
                m_gameServerListURL = value;
            }
        }

        /// <summary>
        /// Test-list location, read only by gameServerListGETURL_Test.
        /// </summary>
        public static string gameServerListURL_Test = "http://serverlist.example/serverlist";

        /// <summary>
        /// Adds the client ID as a query parameter: with URL U and client ID C the result is
        /// "U?client_id=C". The ID is fetched from PlatformInterface on every read.
        /// </summary>
        public static string gameServerListGETURL
        {
            get
            {
                return string.Format("{0}?{1}={2}", gameServerListURL, serverListPostKey, getClientId());
            }
        }

        /// <summary>
        /// Same shape as the main GET URL, but uses the fixed PC client ID.
        /// </summary>
        public static string gameServerListGETURL_Test
        {
            get
            {
                return string.Format("{0}?{1}={2}", gameServerListURL_Test, serverListPostKey, getClientId_PC);
            }
        }

        /// <summary>
        /// Node names in the list JSON: error_code and white_key sit at the root, entries sit at
        /// data.list, and the notice sits at announcement.content.
        /// </summary>
        public static readonly string serverListNoodNameErrorCode = "error_code";

        public static readonly string serverListNoodNameJsonRoot = "data";
        public static readonly string serverListNoodNameJson = "list";
        public static readonly string serverListAnnouncementJson = "announcement";
        public static readonly string serverListWhiteKeyNodeJson = "white_key";

        public static readonly string serverListPostKey = "client_id";
        public static string serverListPostValue = string.Empty;
        public static string serverListPostContentStr = string.Empty;
        public static bool separedWhiteKey = false;

        private bool m_downloadServerListTextSuccessed = false;
        /// <summary>
        /// In developer mode this reports true only once both lists are downloaded. The setter
        /// marks only the main list; the test flag is set separately.
        /// </summary>
        public bool downloadServerListTextSuccessed
        {
            get
            {
                lock (locker)
                {
                    if (Singleton<LocalVersion>.Instance.developer)
                    {
                        return m_downloadServerListTextSuccessed && m_downloadServerListTextSuccessed_Test;
                    }

                    return m_downloadServerListTextSuccessed;
                }
            }
            set
            {
                lock (locker)
                {
                    m_downloadServerListTextSuccessed = value;
                }
            }
        }

        private bool m_downloadServerListTextSuccessed_Test = false;
        public bool downloadServerListTextSuccessed_Test
        {
            get
            {
                lock (locker)
                {
                    return m_downloadServerListTextSuccessed_Test;
                }
            }
            set
            {
                lock (locker)
                {
                    m_downloadServerListTextSuccessed_Test = value;
                }
            }
        }

        public JSONNode serverListJSON = null;
        public JSONNode serverListJSON_Test = null;
        /// <summary>
        /// Last entry seen per serverid, filled by CheckLSIsNotBeLog during parsing and read by
        /// GetServerNameByID. UnLoadServerList does not clear it, and it also holds entries that
        /// were dropped as hidden.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, LSInfo> m_logedLSInfo = new System.Collections.Generic.Dictionary<string, LSInfo>();
        /// <summary>
        /// User ID captured by GetLSInfos and read by CheckWhiteKey. Until GetLSInfos has run it is
        /// empty, so every whitelist check fails.
        /// </summary>
        private static string tempUserID = string.Empty;
        /// <summary>
        /// Root white_key of the list currently being read, with ';' turned into ','. When
        /// non-empty it replaces every entry's own white_key.
        /// </summary>
        private static string _globalWhiteKey = string.Empty;

        /// <summary>
        /// Static, so all instances share one lock. C# locks are re-entrant, which lets
        /// SetserverListText hold it while the property setters take it again on the same thread.
        /// </summary>
        private static object locker = new object();

        public bool readServerListSuccessed = false;
        /// <summary>
        /// Setting writes both the main and test read flags. Reading needs both to be true in
        /// developer mode, and otherwise only the main one.
        /// </summary>
        public bool serverListReaded
        {
            get
            {
                if (Singleton<LocalVersion>.Instance.developer)
                {
                    return readServerListSuccessed && readServerListSuccessed_Test;
                }
                    
                return readServerListSuccessed;
            }
            set
            {
                readServerListSuccessed = value;
                readServerListSuccessed_Test = value;
            }
        }
        public bool readServerListSuccessed_Test = false;

        #endregion

        #region 自定义运营相关
        /// <summary>
        /// Stores text only when it is non-empty, so an empty or null download leaves the previous
        /// text and download flag as they were.
        /// </summary>
        public static void SetserverListText(string text)
        {
            lock (locker)
            {
                if (!string.IsNullOrEmpty(text))
                { 
                    Singleton<GameLauncher>.Instance.serverListLauncher.serverListText = text;
                    Singleton<GameLauncher>.Instance.serverListLauncher.downloadServerListTextSuccessed = true;
                }
            }
        }

        /// <summary>
        /// Test-list twin of SetserverListText, with the same rule that empty text is ignored.
        /// </summary>
        public static void SetserverListText_Test(string text)
        {
            lock (locker)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    Singleton<GameLauncher>.Instance.serverListLauncher.serverListText_Test = text;
                    Singleton<GameLauncher>.Instance.serverListLauncher.downloadServerListTextSuccessed_Test = true;
                }
            }
        }

        /// <summary>
        /// Parses the main list, keeps the JSON, sets the read flag and hands the raw text to
        /// LoginModuleEx.ParseServerList; a parse exception is logged. The finally block checks the
        /// field, not the local, so a failed parse after an earlier success leaves the earlier JSON
        /// and flag in place.
        /// </summary>
        public void ReadDownLoadedServerListText(string textStr)
        {
            try
            {
                JSONNode json = JSONNode.Parse(textStr);
                if (json != null)
                {
                    serverListJSON = json;
                    readServerListSuccessed = true;
					LoginModuleEx.ParseServerList (textStr);
                }
            }
            catch (Exception ex)
            {
                LogErrorToFile(string.Format("Read ServerList FAILED : Error[{0}]", ex.ToString()));
            }
            finally
            {
                ///数据读取时如果出错，服务器数据无法解析，判定为读取该条URL数据无效
                if (serverListJSON == null)
                {
                    readServerListSuccessed = false;
                    LogErrorToFile(string.Format("Read Load ServerList FAILED : address[{0}]", gameServerListURL));
                }
            }
        }

        /// <summary>
        /// Test-list twin of ReadDownLoadedServerListText. It logs warnings rather than errors and
        /// does not pass the text on to LoginModuleEx.
        /// </summary>
        public void ReadDownLoadedServerListText_Test(string textStr)
        {
            try
            {
                JSONNode json = JSONNode.Parse(textStr);
                if (json != null)
                {
                    serverListJSON_Test = json;
                    readServerListSuccessed_Test = true;
                }
            }
            catch (Exception ex)
            {
                LogWarningToFile(string.Format("(Local area)ServerList_Test.json Read FAILED : Error[{0}]", ex.ToString()));
            }
            finally
            {
                ///数据读取时如果出错，服务器数据无法解析，判定为读取该条URL数据无效
                if (serverListJSON_Test == null)
                {
                    readServerListSuccessed_Test = false;
                    LogWarningToFile(string.Format("(Local area)ServerList_Test.json Read FAILED : address[{0}]", gameServerListURL_Test));
                }
            }
        }
        /// <summary>
        /// Appends "serverlist" to the value of the SDK's serverlist key, so an SDK value of
        /// "base/" becomes "base/serverlist". An empty result resets the URL, so the getter falls
        /// back to LocalVersion.
        /// </summary>
        public void GetServerListURLFromSDK()
        {
            var slURL = GetInfoFromJsonClassNode(Singleton<GameLauncher>.Instance.SDKEveData, PlatFormSDKEveDataType.serverlist.ToString());
            if (!string.IsNullOrEmpty(slURL))
            {
                gameServerListURL = slURL;
                gameServerListURL += PlatFormSDKEveDataType.serverlist.ToString();
            }
            else
            {
                gameServerListURL = "";
            }
            
            LogToFile(string.Format("ServerList DownLoad URL is : [{0}] ", slURL));
        }
        /// <summary>
        /// Clears the parsed JSON, the text and all four flags for both lists, so the lists must be
        /// downloaded and read again. The static entry cache and global white key are left
        /// untouched.
        /// </summary>
        public void UnLoadServerList()
        {
            if (serverListJSON != null) 
            {
                serverListJSON = null;
            }

            if (serverListJSON_Test != null) 
            {
                serverListJSON_Test = null;
            }
            {
                readServerListSuccessed = (false);
                readServerListSuccessed_Test = (false);
                serverListText = (null);
                downloadServerListTextSuccessed = (false);
                serverListText_Test = (null);
                downloadServerListTextSuccessed_Test = (false);
            }
        }

        /// <summary>
        /// Looks up the cached entry's raw name. An empty or unseen ID, or a null cached entry,
        /// gives an empty string.
        /// </summary>
        public static string GetServerNameByID(string id)
        {
            string retStr = string.Empty;
            if (!string.IsNullOrEmpty(id))
            {
                LSInfo name = null;
                if (m_logedLSInfo.TryGetValue(id, out name))
                {
                    if (name != null)
                    {
                        retStr = name.name;
                    }
                }
            }
            return retStr;
        }

        /// <summary>
        /// Stores info under its serverid unless an entry equal by LSInfo.CompareTo is already
        /// cached. Returns true when it stores the entry, and false when the entry is unchanged or
        /// info is null.
        /// </summary>
        private static bool CheckLSIsNotBeLog(LSInfo info)
        {
            if (info != null)
            {
                LSInfo logedInfo = null;
                if (m_logedLSInfo.TryGetValue(info.serverid, out logedInfo))
                {
                    if (LSInfo.CompareTo(info, logedInfo)) 
                    { 
                        return false;
                    }
                }

                m_logedLSInfo[info.serverid] = info;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the element is null or has an empty serverid. The white key is settled
        /// before the status is built, because SpellLoginServerState checks the current user
        /// against it. The result is null when the final state does not make the server visible,
        /// for example "close" or a "hide" with no whitelist match. An exception is logged, and
        /// whatever was set on the entry so far is returned.
        /// </summary>
        public static LSInfo ReadServerElementFormData(JSONNode serverNodeJSON)
        {
            LSInfo info = null;
            string id = string.Empty;
            if (serverNodeJSON != null)
            {
                if (!string.IsNullOrEmpty(id = serverNodeJSON[ServerAttributes.serverid.ToString()]))
                {
                    try
                    {
                        bool setHide = false;
                        info = new LSInfo();
                        //模拟normal登录服玩家删除为方便玩家辨识，暂时屏蔽服务器备注
                        info.name = TrimStr(serverNodeJSON[ServerAttributes.name.ToString()]);
                        // ParseNotice runs here on the stored name, and displayName runs it again
                        // when displaying.
                        info.name = Database.Cfgserverstrings.ParseNotice(info.name);

                        ///- 先接受其服务器数据
                        string server_white_key = TrimStr(serverNodeJSON[ServerAttributes.white_key.ToString()]);
                        ///- 当无全局白名单时使用服务器列表数据
                        info.white_key = TrimStr(string.IsNullOrEmpty(_globalWhiteKey) ? server_white_key : _globalWhiteKey);

                        info.serverid = TrimStr(id);
                        info.version = TrimStr(serverNodeJSON[ServerAttributes.version.ToString()]);
                        string originalStatus = TrimStr(serverNodeJSON[ServerAttributes.status.ToString()]);
                        string originalLabel = TrimStr(serverNodeJSON[ServerAttributes.label.ToString()]);
                        // censorMark and setHide are filled by ref. setHide ends as the visibility
                        // set by the last recognised state.
                        info.status = SpellLoginServerState(originalStatus, originalLabel, ref info.censorMark, ref setHide, info.white_key);

                        info.status_original = originalStatus;
                        info.ip = TrimStr(serverNodeJSON[ServerAttributes.ip.ToString()]);
                        info.port = TrimStr(serverNodeJSON[ServerAttributes.port.ToString()]);
                        string opTime = TrimStr(serverNodeJSON[ServerAttributes.open_time.ToString()]);
                        // An empty or unparsable open_time yields the decreasing fake counter
                        // instead of seconds.
                        info.releaseData = GetDataStrDateTimeInfoSec(opTime);
                        info.openTime = opTime;

                        // The return value is ignored. This call comes before the visibility test,
                        // so dropped entries are cached too.
                        CheckLSIsNotBeLog(info);
                        //如果是屏蔽狀態，返回空.
                        if (!setHide)
                        {
                            return null;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogErrorToFile(string.Format("ReadServerElementFormData (json) Exception : [{0}]", ex.ToString()));
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Reads the key as a string through SimpleJSON's string conversion. A null node or empty
        /// key gives an empty string, and an exception is logged and also gives an empty string.
        /// </summary>
        private string GetInfoFromJsonClassNode(JSONNode JsonClassNode, string key)
        {
            string retStr = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(key) && JsonClassNode != null)
                {
                    retStr = JsonClassNode[key];
                }
            }
            catch (Exception ex)
            {
                LogErrorToFile(string.Format("Get JSONNode FAILED, NodeName[{0}] Exception : {1}", key, ex.ToString()));
            }
            return retStr;
        }

        /// <summary>
        /// Captures the logged-in user ID for whitelist checks, then resets the fake open-time
        /// counter so each call numbers undated entries from 1000 down again. In developer mode the
        /// test-list entries come first, followed by the main list. An exception is logged, and the
        /// entries read before it are returned; an empty result is logged as an error.
        /// </summary>
        public List<LSInfo> GetLSInfos()
		{
			List<LSInfo> retInfo = new List<LSInfo>();
			tempUserID = Singleton<LoginLogic>.Instance.loginInfo.userID;

			//ms_fakeServerOpenTime是服务器时间假数据，每获取一次，就在原来基础上减少1.所以顺序不会出问题.
			try
			{
				ms_fakeServerOpenTime = 1000;
				// The test list is read only in developer mode and only after it has been parsed.
				if (Singleton<LocalVersion>.Instance.developer && serverListJSON_Test != null)
				{
					ReadServerListNode(serverListJSON_Test, retInfo);
				}
				if (serverListJSON != null)
				{
					ReadServerListNode(serverListJSON, retInfo);
				}
				else
				{
					LogWarningToFile("Server List Is NULL!!!");
				}
			}
			catch (Exception ex)
			{
				LogErrorToFile(string.Format("Read LoginServer Info FAILED : Exception[{0}]", ex.ToString()));
			}
			finally
			{
				if (retInfo == null || retInfo.Count == 0)
				{
					LogErrorToFile("Server List Is NULL!!!");
				}
			}

			return retInfo;
		}

        ///json格式的服务器列表
        private void ReadServerListNode(JSONNode serverListJSON, List<LSInfo> retInfo)
        {
            ///获取node节点中的错误码,错误码不为Succ时，表示响应出错，读取错误的js数据
            JSONNode node0 = serverListJSON[serverListNoodNameErrorCode];
            // Only a non-null error_code node with a different value rejects the list; a null node
            // counts as success.
            if (node0 != null && node0.Value != gameServerListErrorCode_Succ)
            {
                return;
            }

            // Reset for each list so the test list's key does not carry into the main list. ';'
            // becomes ',' because CheckWhiteKey splits only on ',', so "a;b" becomes "a,b".
            _globalWhiteKey = string.Empty;
            JSONNode whiteKeyNode = serverListJSON[serverListWhiteKeyNodeJson];
            if (whiteKeyNode != null)
            {
                _globalWhiteKey = whiteKeyNode.Value;
                if (!string.IsNullOrEmpty(_globalWhiteKey))
                {
                    LogToFile(string.Format("Global white_key[{0}]", _globalWhiteKey));
                    _globalWhiteKey = _globalWhiteKey.Replace(";", ",");
                }
            }

            JSONNode node1 = serverListJSON[serverListNoodNameJsonRoot];
            if (node1 != null)
            {
                JSONNode listNode = node1[serverListNoodNameJson];
                if (listNode != null)
                {
                    // Each element becomes an entry. Null results, meaning invisible entries, null
                    // elements or entries without a serverid, are skipped.
                    for (int i = 0; i < listNode.Count; i++)
                    {
                        LSInfo lsInfo = ReadServerElementFormData(listNode[i]);
                        if (lsInfo != null)
                        {
                            retInfo.Add(lsInfo);
                        }
                    }
                }
            }
        }

        ///读取登录服务器上的公告信息
        public string ReadAnnouncementNoticeInfo()
        {
            ///json数据
            if (serverListJSON != null)
            {
                // Only the main list is consulted; the test list's announcement is never read.
                JSONNode serverListAnnouncementNode = serverListJSON[serverListAnnouncementJson];
                if (serverListAnnouncementNode != null)
                {
                    string content = serverListAnnouncementNode[LoginAnnouncement.content.ToString()];
                    if (!string.IsNullOrEmpty(content))
                    {
                        return content;
                    }
                }
            }

            return string.Empty;
        }


        ///拼接服务器状态，callee:get platform , set server status ,加入白名单机制之后，添加屏蔽标志
        private static string SpellLoginServerState(string states, string labels, ref bool setSpecialMark, ref bool forceToShowServer, string whiteKey = null)
        {
            string retStr = string.Empty;
            // Empty states give "" and leave both ref flags as they were.
            // ReadServerElementFormData starts setHide at false, so such an entry is dropped.
            if (string.IsNullOrEmpty(states))
            {
                return retStr;
            }

            string[] allState = null;
            // The first pass only looks for a trimmed, case-insensitive "censor" element, which
            // sets the censor mark.
            allState = states.Split(new char[] { ',' });
            if (allState != null)
            {
                if (allState != null)
                {
                    for (int i = 0, iMax = allState.Length; i < iMax; ++i)
                    {
                        string stateElm = allState[i];
                        if (!string.IsNullOrEmpty(stateElm))
                        {
                            if (stateElm.Trim().ToLower() == LSInfoLabelEnums.censor.ToString())
                            {
                                setSpecialMark = true;
                                break;
                            }
                        }
                    }
                }
                // The second pass matches raw elements exactly. Open, debug and a whitelisted hide
                // append the state number, a comma and the label numbers, and make the server
                // visible. Close, or a hide without a match, appends the close number and hides
                // it. With states "open" and labels "hot,new" the result is the open number
                // followed by ",1,6,". Several matching states are concatenated, and the last one
                // decides visibility.
                for (int i = 0, iMax = allState.Length; i < iMax; ++i)
                {
                    string stateElm = allState[i];
                    if (!string.IsNullOrEmpty(stateElm))
                    {
                        if (stateElm == LSInfoStateEnums.open.ToString())
                        {
                            retStr += ((int)TServerState.open).ToString();
                            retStr += ",";
                            retStr += SpellLoginServerLabel(labels);
                            forceToShowServer = true;
                        }
                        else if (stateElm == LSInfoStateEnums.close.ToString())
                        {
                            retStr += ((int)TServerState.close).ToString();
                            forceToShowServer = false;
                        }
                        else if (stateElm == LSInfoStateEnums.hide.ToString())
                        {
                            ///检验白名单;如果检测到版署屏蔽属性，则设置为白名单依然可见的情况
                            if (!string.IsNullOrEmpty(whiteKey))
                            {
                                // CheckWhiteKey's out value is overwritten in both branches, so
                                // only the true/false result matters here.
                                if(CheckWhiteKey(whiteKey, out forceToShowServer))
                                {
                                    retStr += ((int)TServerState.hide).ToString();
                                    retStr += ",";
                                    retStr += SpellLoginServerLabel(labels);
                                    forceToShowServer = true;
                                }
                                else
                                {
                                    retStr += ((int)TServerState.close).ToString();
                                    forceToShowServer = false;
                                }
                            }
                            else
                            {
                                retStr += ((int)TServerState.close).ToString();
                                forceToShowServer = false;
                            }
                        }
                        else if (stateElm == LSInfoStateEnums.debug.ToString())
                        {
                            retStr += ((int)TServerState.debug).ToString();
                            retStr += ",";
                            retStr += SpellLoginServerLabel(labels);
                            forceToShowServer = true;
                        }
                    }
                }
            }

            return retStr;
        }

        private static string SpellLoginServerLabel(string labels)
        {
            // Each trimmed, lower-cased label adds its enum number and a comma, in input order.
            // Unknown labels such as "general" add nothing, so "hot,,New" gives "1,6,".
            string retStr = string.Empty;
            if (string.IsNullOrEmpty(labels))
            {
                return retStr;
            }

            string[] allLabels = null;
            allLabels = labels.Split(new char[] { ',' });
            if (allLabels != null)
            {
                for (int i = 0, iMax = allLabels.Length; i < iMax; ++i)
                {
                    string labelElm = allLabels[i];
                    if (!string.IsNullOrEmpty(labelElm))
                    {
                        if (labelElm.Trim().ToLower() == "new")
                        {
                            retStr += ((int)LSInfoLabelEnums.IsNew).ToString();
                            retStr += ",";
                        }
                        if (labelElm.Trim().ToLower() == LSInfoLabelEnums.full.ToString())
                        {
                            retStr += ((int)LSInfoLabelEnums.full).ToString();
                            retStr += ",";
                        }
                        if (labelElm.Trim().ToLower() == LSInfoLabelEnums.hot.ToString())
                        {
                            retStr += ((int)LSInfoLabelEnums.hot).ToString();
                            retStr += ",";
                        }
                        if (labelElm.Trim().ToLower() == LSInfoLabelEnums.recommend.ToString())
                        {
                            retStr += ((int)LSInfoLabelEnums.recommend).ToString();
                            retStr += ",";
                        }
                    }
                }
            }

            return retStr;

        }

        public static bool CheckWhiteKey(string keys, out bool forceToShowServer)
        {
            // An empty key list returns true without forcing visibility. Otherwise each non-empty
            // ID is compared with the captured user ID: a match returns true and sets
            // forceToShowServer, and no match gives false. An empty user ID also gives false. With
            // keys "u1,u2", user "u2" matches on the second ID, while user "u3" gives false.
            bool retBool = true;
            forceToShowServer = false;
            if (!string.IsNullOrEmpty(keys)) 
            {
                string[] all = null;
                all = keys.Split(new char[] { ',' });
                if (all != null)
                {
                    if (all.Length != 0)
                    {
                        string tempCurUsrID = tempUserID;
                        if (!string.IsNullOrEmpty(tempCurUsrID))
                        {
                            for (int i = 0, iMax = all.Length; i < iMax; ++i)
                            {
                                string id = all[i];
                                if (!string.IsNullOrEmpty(id))
                                {
                                    if (id != tempCurUsrID)
                                    {
                                        retBool = false;
                                    }
                                    else
                                    {
                                        retBool = true;
                                        forceToShowServer = true;
                                        LogToFile("This is a White_Key PLayer, force show this server : UserID == " + tempCurUsrID);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            retBool = false;
                        }
                    }
                }
            }

            return retBool;
        }

        ///转化时间格式为秒
        public static long GetDataStrDateTimeInfoSec(string data)
        {
            // Ticks are 100 ns units, so dividing by 10000 and then 1000 gives whole seconds since
            // 0001-01-01. Empty or unparsable input returns the fake counter and then decrements
            // it, so undated entries get 1000, 999 and so on in read order.
            if (!string.IsNullOrEmpty(data))
            {
                DateTime dt = new DateTime(100);
                if (DateTime.TryParse(data, out dt))
                { 
                    return dt.Ticks / 10000 / 1000;
                }
            }
            return ms_fakeServerOpenTime--;
        }

        private static string TrimStr(string str)
        {
            // Null becomes empty, so callers never receive null.
            if (!string.IsNullOrEmpty(str)) 
            {
                return str.Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// These helpers use the prefix "LoginModule." and hide the outer GameLauncher log helpers
        /// inside this class.
        /// </summary>
        private static void LogToFile(string msg)
        {
            ULogFile.sharedInstance.LogEx("RunningLog", string.Format("LoginModule.{0}", msg));
        }

        private static void LogWarningToFile(string msg)
        {
            ULogFile.sharedInstance.LogWarningEx("RunningLog", string.Format("LoginModule.{0}", msg));
        }

        private static void LogErrorToFile(string msg)
        {
            ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("LoginModule.{0}", msg));
        }

        /// <summary>
        /// Shared counter for undated entries; GetLSInfos resets it before every read.
        /// </summary>
        private static int ms_fakeServerOpenTime = 1000;

        #endregion 
    }
    #region 数据
    private const string _getClientId_PC = "CLIENT_ID_PLACEHOLDER";
    /// <summary>
    /// Constant client ID used in the test-list GET URL.
    /// </summary>
    public static string getClientId_PC
    {
        get
        {
            return _getClientId_PC;
        }
    }

	private const string _gameServerListURL_PC = "http://serverlist.example/serverlist";
    /// <summary>
    /// Logs the value on every read.
    /// </summary>
    public static string gameServerListURL_PC
    {
        get
        {
            GameLauncher.LogToFile(string.Format("gameServerListURL_PC is : [{0}]", _gameServerListURL_PC));
            return _gameServerListURL_PC;
        }
    }
    #endregion


    public ServerListLauncher serverListLauncher;

    public GameLauncher()
    {
        // Each GameLauncher creates its own launcher. The static members of ServerListLauncher
        // reach it through the singleton instance.
        if (serverListLauncher == null)
        {
            serverListLauncher = new ServerListLauncher();
        }
    }

    #region json游戏数据
    /// <summary>
    /// Queries the platform and parses the result on every read, with no caching. A platform
    /// exception, empty text or parse failure gives null, and the exceptions are logged.
    /// </summary>
    public JSONNode SDKEveData
    {
        get
        {
            string str = string.Empty;
            try
            {
                str = PlatformInterface.GetEveData();
                LogToFile("PlatformInterface.GetEveData : " + str);
            }
            catch (System.Exception e)
            {
                LogErrorToFile(string.Format("Get (EveData) From SDK FAILED, Exception : [{0}]", e));
            }

            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    JSONNode json = JSON.Parse(str);
                    if (json != null)
                    {
                        return json;
                    }
                }
            }
            catch (System.Exception e)
            {
                LogErrorToFile(string.Format("Get (EveData) From SDK FAILED, Json data error [{0}]", e));
            }

            return null;
        }
    }
    #endregion

    public override void Uninitialize()
    {  
    }

    #region 日志

    public static void LogToFile(string msg)
    {
        // Empty messages are skipped; the others get the prefix "GameLauncher. ".
        if (!string.IsNullOrEmpty(msg))
            ULogFile.sharedInstance.LogEx("RunningLog", string.Format("GameLauncher. {0}", msg));
    }
    public static void LogWarningToFile(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
            ULogFile.sharedInstance.LogWarningEx("RunningLog", string.Format("GameLauncher. {0}", msg));
    }

    public static void LogErrorToFile(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
            ULogFile.sharedInstance.LogErrorEx("RunningLog", "GameLauncher. {0}", msg);
    }


    #endregion

	/// <summary>
	/// Asked of the platform each time gameServerListGETURL is built.
	/// </summary>
	public static string getClientId()
	{
		return PlatformInterface.GetClientId();
	}
}
