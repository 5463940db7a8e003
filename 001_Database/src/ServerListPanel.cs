/*
 * Shows the login server picker: a paged list of all servers plus a filtered view of servers that
 * have a login record and a view of servers labelled as recommended, with a bottom bar for the
 * selected server and an enter button. Open stores the server list in a static field, so every
 * instance reads the same list. Once the UI resources load, the panel sorts that list, builds page
 * toggles and fills the visible server items. Clicks update m_selected, and OnClick_Login sends
 * m_selected to the login logic. Role head pictures that download later are applied through
 * OnPicDownloadHandler.
 */
using Common;
using Friends;
using Goods;
using Locale;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerListPanel : UIScene
{
    /// <summary>
    /// Which set of servers the list shows. UnDefind is the default value of m_curType, so the
    /// first SetServerList call never matches the current state and is never skipped.
    /// </summary>
    private enum TServerType
    {
        UnDefind,
        HavePlayer,
        Recommend,
        All,
    }
    /// <summary>
    /// Sort modes read from the "server_list_sort_type" config value. None and End only bound the
    /// valid range, so any value outside 0 to 6 falls back to IDInc.
    /// </summary>
    private enum TSortType
    {
        None = -1,
        IDInc,
        IDDec,
        OpenTimeInc,
        OpenTimeDec,
        NameInc,
        NameDec,
        RoleInc,
        End,
    }
    /// <summary>
    /// Page toggle naming order read from "server_list_area_sort_type". Values outside 0 to 1 fall
    /// back to AreaDec.
    /// </summary>
    private enum TAreaSortType
    {
        None = -1,
        AreaDec,
        AreaInc,
        End,
    }
    /// <summary>
    /// Static so that Open can store the list before the panel instance exists or loads its
    /// resources. InitData and GetServers read it later.
    /// </summary>
    private static List<ServerInfo> m_servers;

    /// <summary>
    /// Servers per page of the "All" view. For example, 17 servers give 17 / 8 = 2 pages plus a
    /// remainder of 1, so m_pageCount is 3.
    /// </summary>
    private const int KMaxServerPerGroup = 8;

    private Transform m_serverTrans;
    private Transform m_toggleTrans;

    private ServerInfo m_selected;
    private int m_pageCount;
    private TServerType m_curType;
    /// <summary>
    /// Starts at -1 so that, together with the UnDefind type, the first SetServerList call always
    /// rebuilds the list.
    /// </summary>
    private int m_curPage = -1;
    /// <summary>
    /// Id from the last-login setting, kept only if that id is in m_servers. Otherwise it stays 0,
    /// and SetServerList selects the first item instead.
    /// </summary>
    private int m_defualtServerID;

    private Transform m_allNode;
    private Transform m_selectNode;
    private UILabel m_serverName;
    private UISprite m_serverStateIcon;
    private UILabel m_serverStateDesc;
    private UIToggle m_agree;
    private UILabel m_version;
    private UILabel m_resVersion;

    public static ServerListPanel Open(List<ServerInfo> servers)
    {
        // An empty or null list shows a system message and opens nothing. Callers must handle the
        // null return.
        if (servers == null || servers.Count == 0)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.login_getGSOnlineFailed));
            return null;
        }
        m_servers = servers;
        // An existing panel is reused and only reactivated, so no second instance is created.
        ServerListPanel accountServerList = UIManager.Instance.FindUISceneByType<ServerListPanel>();
        if (accountServerList == null)
        {
            accountServerList = UIManager.Instance.OpenScene<ServerListPanel>("UI/Panel/LoginProccessPanel/ServerListPanel", true);
        }
        else
        {
            accountServerList.gameObject.SetActive(true);
        }
        return accountServerList;
    }

    public static void Close()
    {
        ServerListPanel accountServerList = UIManager.Instance.FindUISceneByType<ServerListPanel>();
        if (accountServerList != null)
        {
            UIManager.Instance.CloseScene(accountServerList);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        // These lookups must come before InitEvent and InitData, because both use the cached
        // transforms.
        m_allNode = _rootTransform.Find("Anchor/Offset");
        m_serverTrans = m_allNode.Find("ServerList");
        m_toggleTrans = m_allNode.Find("Toggles");

        m_selectNode = _rootTransform.Find("Bottom/Offset");
        m_serverName = m_selectNode.Find("Server").GetComponent<UILabel>();
        m_serverStateIcon = m_selectNode.Find("Server/Icon").GetComponent<UISprite>();
        m_serverStateDesc = m_selectNode.Find("Server/State").GetComponent<UILabel>();
        m_agree = m_selectNode.Find("Agree").GetComponent<UIToggle>();

        m_version = _rootTransform.Find("BottomRight/Offset/Version").GetComponent<UILabel>();
        m_resVersion = _rootTransform.Find("BottomRight/Offset/ResVersion").GetComponent<UILabel>();
        InitEvent();
        InitData();
        // Subscribed here and removed in OnPreDestroy, so a destroyed panel does not receive
        // download callbacks.
        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        if (RoleHeadPicManager.Instance != null)
        {
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        }
    }

    private void InitEvent()
    {
        UIEventListener.Get(_rootTransform.Find("BottomLeft/Back").gameObject).onClick += OnClick_Back;
        // The close handler and the handlers set later for page and server items are assigned with
        // =, which replaces earlier handlers. The other buttons use += and add to whatever is
        // already attached.
        UIEventListener.Get(m_allNode.Find("Close").gameObject).onClick = OnClick_CloseServerList;
        UIEventListener.Get(m_selectNode.FindChild("EnterGame").gameObject).onClick += OnClick_Login;
        UIEventListener.Get(m_selectNode.Find("Server").gameObject).onClick += OnClick_ChangeServer;
        UIEventListener.Get(m_toggleTrans.Find("HavePlayer").gameObject).onClick += OnClick_HavePlayer;
        UIEventListener.Get(m_toggleTrans.Find("Recommend").gameObject).onClick += OnClick_Recommend;
        UIEventListener.Get(_rootTransform.Find("TopLeft/Offset/Notice").gameObject).onClick += OnClick_Notice;
    }

    private void InitData()
    {
        // Sorting must happen before paging, because GetServers slices m_servers by index and each
        // page then follows the sorted order.
        SortServer(m_servers);

        string idStr = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
        int id = 0;
        // A missing or non-numeric setting leaves id at 0, and no server is then matched as the
        // default.
        int.TryParse(idStr, out id);

        m_pageCount = m_servers.Count / KMaxServerPerGroup;
        if (m_servers.Count % KMaxServerPerGroup != 0)
        {
            m_pageCount++;
        }

        for (int i = 0; i < m_servers.Count; i++)
        {
            if (m_servers[i].id == id)
            {
                m_defualtServerID = m_servers[i].id;
                break;
            }
        }

        SetPages();

        // Servers with a record start in the HavePlayer view, and the others start in the
        // Recommend view. If that view was empty, SetServerList returned without selecting
        // anything, so the check below falls back to the first page of all servers.
        List<ServerInfo> havePlayerServers = LoginModuleEx.GetRecordServer();
        if (havePlayerServers != null && havePlayerServers.Count > 0)
        {
            SetServerList(TServerType.HavePlayer);
        }
        else
        {
            SetServerList(TServerType.Recommend);
        }

        if (m_selected == null)
        {
            SetServerList(TServerType.All, 0);
        }

        // Sets the bottom bar to the chosen server and hides the full list, so the panel opens in
        // the selected-server view.
        SetSelectServer();
        m_version.text = "CV" + LocalVersion.Instance.appVersion;
        m_resVersion.text = "GV" + LocalVersion.Instance.resVersion;
    }

    /// <summary>
    /// Sprite names for the state icon on each list item. The three below are for the bottom
    /// selection bar.
    /// </summary>
    private string m_stateNormal = "Sign_Server_1";
    private string m_stateHot = "Sign_Server_2";
    private string m_stateDebug = "Sign_Server_0";

    private string m_selectStateFlu = "State_Flu";
    private string m_selectStateHot = "State_Crowd";
    private string m_selectStateDebug = "State_Off";

    /// <summary>
    /// Also switches the view from the list to the selection bar. The status check comes first, so
    /// a hidden, test or debug server shows as closed even if it carries a hot label. The bracketed
    /// hex codes are NGUI colour tags, and "[-]" ends the colour.
    /// </summary>
    private void SetSelectServer()
    {
        m_allNode.gameObject.SetActive(false);
        m_selectNode.gameObject.SetActive(true);
        if (m_selected != null)
        {
            m_serverName.text = m_selected.name;
            string state = "";
            string desc = "";
            if (m_selected.status == TServerState.hide
                || m_selected.status == TServerState.test
                || m_selected.status == TServerState.debug)
            {
                state = m_selectStateDebug;
                desc = "[737373]" + TextManager.GetText_S(TextDef.Server_Close) + "[-]";
            }
            else if (m_selected.labaels.Contains(TServerLabel.full) ||
                m_selected.labaels.Contains(TServerLabel.hot))
            {
                state = m_selectStateHot;
                desc = "[ff0000]" + TextManager.GetText_S(TextDef.Server_Hot) + "[-]";
            }
            else
            {
                state = m_selectStateFlu;
                desc = "[00cc44]" + TextManager.GetText_S(TextDef.difficult1) + "[-]";
            }
            m_serverStateIcon.spriteName = state;
            m_serverStateDesc.text = desc;
        }
    }

    public static void SortServer(List<ServerInfo> servers)
    {
        TSortType sort = TSortType.IDInc;
        // For example, a value of 6 picks RoleInc, while 7 (End) or -1 leaves the default of
        // IDInc.
        int sortType = GoodsValue.GetInt("server_list_sort_type", 0);
        if (sortType > (int)TSortType.None && sortType < (int)TSortType.End)
        {
            sort = (TSortType)sortType;
        }
        switch (sort)
        {
            case TSortType.IDInc:
                // The comparers return 0, -1 or 1 explicitly, so no subtraction is involved.
                servers.Sort((ServerInfo a, ServerInfo b) => { return a.id == b.id ? 0 : a.id < b.id ? -1 : 1; });
                break;
            case TSortType.IDDec:
                servers.Sort((ServerInfo a, ServerInfo b) => { return a.id == b.id ? 0 : a.id < b.id ? 1 : -1; });
                break;
            case TSortType.OpenTimeInc:
                servers.Sort((ServerInfo a, ServerInfo b) => { return a.releaseData == b.releaseData ? 0 : a.releaseData < b.releaseData ? -1 : 1; });
                break;
            case TSortType.OpenTimeDec:
                servers.Sort((ServerInfo a, ServerInfo b) => { return a.releaseData == b.releaseData ? 0 : a.releaseData < b.releaseData ? 1 : -1; });
                break;
            case TSortType.NameInc:
                servers.Sort((ServerInfo a, ServerInfo b) => { return string.Compare(a.name, b.name); });
                break;
            case TSortType.NameDec:
                servers.Sort((ServerInfo a, ServerInfo b) => { return -string.Compare(a.name, b.name); });
                break;
            case TSortType.RoleInc:
                // For each position that has no login record, later servers that have a record are
                // swapped into it, which moves servers with records toward the front. The result
                // is not a stable order, and every position calls GetRecord again.
                for (int i = 0; i < servers.Count - 1; i++)
                {
                    if (LoginModuleEx.GetRecord(servers[i].id) == null)
                    {
                        for (int j = i; j < servers.Count; j++)
                        {
                            if (LoginModuleEx.GetRecord(servers[j].id) != null)
                            {
                                ServerInfo temp = servers[j];
                                servers[j] = servers[i];
                                servers[i] = temp;
                            }
                        }
                    }
                }
                int lasetSelectId = 0;
                // After that grouping, the last-login server is swapped to index 0, and the server
                // that was at index 0 moves to its old slot.
                if (int.TryParse(PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID), out lasetSelectId))
                {
                    for (int i = 0; i < servers.Count; i++)
                    {
                        if (servers[i].id == lasetSelectId)
                        {
                            ServerInfo temp = servers[0];
                            servers[0] = servers[i];
                            servers[i] = temp;
                            break;
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// HavePlayer returns the record list from LoginModuleEx directly, and Recommend filters
    /// m_servers by label; both ignore page. For All, a page at or past m_pageCount returns an
    /// empty list. Otherwise the count is clamped at the end: with 17 servers, page 2 gives start
    /// 16 and count 1.
    /// </summary>
    private List<ServerInfo> GetServers(TServerType type, int page)
    {
        List<ServerInfo> servers = new List<ServerInfo>();

        if (type == TServerType.HavePlayer)
        {
            servers = LoginModuleEx.GetRecordServer();
        }
        else if (type == TServerType.Recommend)
        {
            for (int i = 0; i < m_servers.Count; i++)
            {
                if (m_servers[i].CheckLable(TServerLabel.recommend))
                {
                    servers.Add(m_servers[i]);
                }
            }
        }
        else if (page < m_pageCount)
        {
            int start = page * KMaxServerPerGroup;
            int count = start + KMaxServerPerGroup > m_servers.Count ?
                m_servers.Count - start : KMaxServerPerGroup;
            servers = m_servers.GetRange(start, count);
        }
        return servers;
    }

    private void SetPages()
    {
        // The first two children of the toggle container are skipped, and page toggles start at
        // child index 2. Child 0 is the template cloned when more toggles are needed.
        TAreaSortType sortType = TAreaSortType.AreaDec;
        int hasSortType = GoodsValue.GetInt("server_list_area_sort_type", 0);
        if (hasSortType > (int)TAreaSortType.None && hasSortType < (int)TAreaSortType.End)
        {
            sortType = (TAreaSortType)hasSortType;
        }

        int i = 0;
        for (; i < m_pageCount; i++)
        {
            GameObject go = null;
            if (i + 2 < m_toggleTrans.childCount)
            {
                go = m_toggleTrans.GetChild(i + 2).gameObject;
            }
            else
            {
                go = GameObject.Instantiate(m_toggleTrans.GetChild(0).gameObject, m_toggleTrans).gameObject;
            }
            go.SetActive(true);
            Common.UnityUtils.Reset(go.transform);
            // With 3 pages, AreaDec names the toggles "00003", "00002", "00001" and AreaInc names
            // them "00000", "00001", "00002". The displayed label is always i + 1 either way, and
            // the name only changes order where the grid orders children by name.
            if (sortType == TAreaSortType.AreaDec)
            {
                go.name = string.Format("{0:D5}", m_pageCount - i);
            }
            else
            {
                go.name = string.Format("{0:D5}", i);
            }
            UIEventListener listener = UIEventListener.Get(go);
            listener.onClick = OnClick_Page;
            // The page index is stored as an int, and OnClick_Page casts it back.
            listener.parameter = i;

            UILabel groupLabel = go.transform.FindChild("Text").GetComponent<UILabel>();
            string str = string.Format(TextManager.GetText_S(TextDef.login_serverListGroupName), (i + 1).ToString());
            groupLabel.text = str;
            go.transform.Find("Check/Text").GetComponent<UILabel>().text = str;
        }

        // Hides leftover toggles from an earlier build that had more pages, so they are never
        // shown as stale pages.
        for (; i + 2 < m_toggleTrans.childCount; i++)
        {
            m_toggleTrans.GetChild(i + 2).gameObject.SetActive(false);
        }
        m_toggleTrans.GetComponent<UIGrid>().Reposition();
        m_toggleTrans.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Returns without changes when the same type and page are requested again. Otherwise it hides
    /// every item first, so an empty result leaves the list blank and m_selected untouched. Child 0
    /// of the server list is the clone template for extra items.
    /// </summary>
    private void SetServerList(TServerType dispType, int page = -1)
    {
        if (m_curType == dispType && m_curPage == page)
        {
            return;
        }
        for (int i = 0; i < m_serverTrans.childCount; i++)
        {
            m_serverTrans.GetChild(i).gameObject.SetActive(false);
        }
        m_curType = dispType;
        m_curPage = page;
        List<ServerInfo> hasServers = GetServers(m_curType, m_curPage);
        if (hasServers.Count == 0)
        {
            return;
        }
        GameObject defualtGo = null;
        for (int i = 0; i < hasServers.Count; i++)
        {
            GameObject go = null;
            if (i < m_serverTrans.childCount)
            {
                go = m_serverTrans.GetChild(i).gameObject;
            }
            else
            {
                go = GameObject.Instantiate(m_serverTrans.GetChild(0).gameObject, m_serverTrans).gameObject;
            }
            go.SetActive(true);
            Common.UnityUtils.Reset(go.transform);
            SetServerInfo(go, hasServers[i], i);
            UIEventListener listener = UIEventListener.Get(go);
            // Assigned with = so that reused items do not collect duplicate handlers across
            // rebuilds. The ServerInfo is stored for OnClick_Server.
            listener.onClick = OnClick_Server;
            listener.parameter = hasServers[i];
            if (hasServers[i].id == m_defualtServerID)
            {
                defualtGo = go;
                m_selected = hasServers[i];
            }
        }
        // If the default server is not in this view, the first item is selected. This overwrites
        // m_selected, so switching views changes the selection even without a click on a server.
        if (defualtGo == null || m_selected == null)
        {
            defualtGo = m_serverTrans.GetChild(0).gameObject;
            m_selected = hasServers[0];
        }
        defualtGo.GetComponent<UIToggle>().value = true;
        m_serverTrans.GetComponent<UIGrid>().Reposition();
        m_serverTrans.GetComponent<UIScrollView>().ResetPosition();
    }

    private void SetServerInfo(GameObject go, ServerInfo serverInfo, int idx)
    {
        if (go != null && serverInfo != null)
        {
            // For example, index 2, server 15, and openTime and name values X and Y give
            // "2_00015_X_Y".
            go.name = string.Format("{0}_{1:D5}_{2}_{3}", idx, serverInfo.serverid, serverInfo.openTime, serverInfo.name);
            go.transform.FindChild("Name").GetComponent<UILabel>().text = serverInfo.displayName;
            go.transform.FindChild("SelectBG/Name").GetComponent<UILabel>().text = serverInfo.displayName;

            // optionCanBeNone is set and value is false, so a reused item starts unchecked.
            // SetServerList then checks only the chosen item.
            var toggle = UnityUtils.RequireComponent<UIToggle>(go);
            toggle.optionCanBeNone = true;
            toggle.value = false;

            UISprite state = go.transform.FindChild("State").GetComponent<UISprite>();

            string res = m_stateDebug;
            // Same priority as SetSelectServer: a non-public status wins over the full or hot
            // labels, and anything else is shown as normal.
            if (serverInfo.status == TServerState.hide
                || serverInfo.status == TServerState.test
                || serverInfo.status == TServerState.debug)
            {
                res = m_stateDebug;
            }
            else if (serverInfo.labaels.Contains(TServerLabel.full) ||
                serverInfo.labaels.Contains(TServerLabel.hot))
            {
                res = m_stateHot;
            }
            else
            {
                res = m_stateNormal;
            }
            state.spriteName = res;
            go.transform.Find("New").gameObject.SetActive(serverInfo.labaels.Contains(TServerLabel.New));
            UISprite head = go.transform.Find("Head").GetComponent<UISprite>();
            GameObject select = go.transform.Find("SelectBG/Select").gameObject;
            LoginServerRecord roleInfo = LoginModuleEx.GetRecord(serverInfo.id);
            // The head is shown only when a login record exists with a role id above 0. That id is
            // stored as the head's listener parameter so OnPicDownloadHandler can find it later.
            // Calling the handler right away applies any picture GetRoleHeadPic already returns.
            if (head != null && roleInfo != null && roleInfo.m_latestRoleID > 0)
            {
                head.gameObject.SetActive(true);
                select.SetActive(true);
                PlayerCareer.SetHeadIcon(roleInfo.m_latestRoleRace, roleInfo.m_latestRoleSex, roleInfo.m_latestRoleCarrer, roleInfo.m_latestRoleHead, head);
                UIEventListener.Get(head.gameObject).parameter = roleInfo.m_latestRoleID;
                OnPicDownloadHandler(roleInfo.m_latestRoleID);
            }
            else
            {
                if (head != null)
                {
                    head.gameObject.SetActive(false);
                    select.gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnClick_Login(GameObject go)
    {
        // Nothing happens until the agreement toggle is checked, and no message is shown.
        if (!m_agree.value)
        {
            return;
        }
        if (m_selected != null)
        {
            if (GameLoginModule.TargetServerAvailable(m_selected, true))
            {
                // Saves IP, port and id so the next visit can preselect this server through the
                // last-login id read in InitData and SortServer.
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSIP, m_selected.ip);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSPort, m_selected.port);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSID, m_selected.serverid);
                LoginLogic.Instance.loginInfo.selectedLSInfo = m_selected.lsInfo;
                LoginLogic.Instance.LoginLS();
                UIManager.Instance.CloseScene(this);
            }
            else
            {
                ButtonInformation btnInfo = new ButtonInformation();
                btnInfo.buttonName = TextManager.GetText_S(TextDef.C_4);
                // The button reopens the picker with the server list held by LoginModuleEx.
                btnInfo.buttonDelegate = (GameObject _go) =>
                {
                    ServerListPanel.Open(LoginModuleEx.servers);
                };
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.login_serverAccessUnavailable_Maintenance), btnInfo);
            }
        }
        // Reached after a login attempt and also after the unavailable message. It finds the panel
        // by type and closes it if it is still open.
        Close();
    }

    private void OnClick_Back(GameObject go)
    {
        // Clears the default-server flag before returning to the start screen.
        LoginLogic.Instance.loginInfo.useDefaultServer = false;
        LoginLogic.QuitToStartGame();
        UIManager.Instance.CloseScene(this);
    }

    private void OnClick_HavePlayer(GameObject go)
    {
        SetServerList(TServerType.HavePlayer);
        // SetServerList may return early when the view is unchanged, but the toggle is still
        // forced on.
        go.GetComponent<UIToggle>().SetValue(true);
    }

    private void OnClick_Recommend(GameObject go)
    {
        SetServerList(TServerType.Recommend);
        go.GetComponent<UIToggle>().SetValue(true);
    }

    private void OnClick_Page(GameObject go)
    {
        // The int index stored by SetPages, which becomes the page argument of GetServers.
        int page = (int)UIEventListener.Get(go).parameter;
        SetServerList(TServerType.All, page);
        go.GetComponent<UIToggle>().SetValue(true);
    }

    private void OnClick_Server(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // The ServerInfo stored on the item by SetServerList. Selecting an item also switches back
        // to the selection bar.
        ServerInfo serverInfo = (ServerInfo)UIEventListener.Get(go).parameter;
        m_selected = serverInfo;
        SetSelectServer();
    }

    /// <summary>
    /// Only swaps visibility and keeps the current m_selected, unlike OnClick_Server.
    /// </summary>
    private void OnClick_CloseServerList(GameObject go)
    {
        m_allNode.gameObject.SetActive(false);
        m_selectNode.gameObject.SetActive(true);
    }

    private void OnClick_ChangeServer(GameObject go)
    {
        m_allNode.gameObject.SetActive(true);
        m_selectNode.gameObject.SetActive(false);
    }

    private void OnClick_Notice(GameObject go)
    {
        StartGameNoticePanel panel = StartGameNoticePanel.Open(false);
        // Reads the downloaded login notice before its text is read from startGameNoticeMessage.
        GameNoticeData.Instance.ReadDownLoadedLoginNoticeText(GameNoticeData.noticeMessage);
        string content = GameNoticeData.startGameNoticeMessage;
        panel.ShowContent(content);
    }

    /// <summary>
    /// Called for each finished download and directly from SetServerInfo. It scans every list item
    /// and updates only active heads whose stored role id equals id. A texture from
    /// RoleHeadPicManager replaces the sprite. Without a texture, the sprite is shown again and the
    /// texture object is hidden.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (m_serverTrans.childCount <= 0)
        {
            return;
        }
        for (int i = 0; i < m_serverTrans.childCount; i++)
        {
            GameObject head = m_serverTrans.GetChild(i).Find("Head").gameObject;
            if (head.activeSelf)
            {
                ulong tmpid = (ulong)UIEventListener.Get(head.gameObject).parameter;
                if (id == tmpid)
                {
                    Texture2D texture = RoleHeadPicManager.Instance.GetRoleHeadPic(tmpid, true);
                    UITexture loadedTexture = head.transform.FindChild("Texture").GetComponent<UITexture>();
                    UISprite showingSprite = head.GetComponent<UISprite>();
                    if (texture != null && loadedTexture != null)
                    {
                        showingSprite.enabled = false;
                        loadedTexture.gameObject.SetActive(true);
                        loadedTexture.mainTexture = texture;
                    }
                    else
                    {
                        showingSprite.enabled = true;
                        loadedTexture.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
