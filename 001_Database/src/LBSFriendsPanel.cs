/*
 * Shows nearby players found by location, both as a list filtered by sex and as markers on a
 * native map opened through AMapPlugin. OnUIResLoaded finds the widgets, wires the buttons and
 * subscribes to head-picture downloads, friend-list updates and app resume; OnPreDestroy removes
 * those subscriptions and stops the position timer. The list path goes from ChangeGPS or
 * UpdateList into m_LBSFriendsList, then UpdateLBSFriendsList copies the row template for each
 * player and records each row's head in m_teamList. The map path starts in OpenLBS; zoom changes
 * pick a distance bucket and UpdateLBSShow syncs markers against ShowLBSMapFriendsList, while
 * OnPicDownloadHandler refreshes rows and markers as pictures arrive.
 */
using UnityEngine;
using Friends;
using System.Collections.Generic;
using Network.Messages;
using Network;
using Common;

public class LBSFriendsPanel : UIScene
{

	/// <summary>
	/// Values for m_selectSexType; All means both the male and female check marks are on.
	/// </summary>
	enum SelectSexType
	{
		Male = 1,
		Female = 2,
		All = 3,
	};

	/// <summary>
	/// Current sex filter; it starts with both sexes shown.
	/// </summary>
	SelectSexType m_selectSexType = SelectSexType.All;
	/// <summary>
	/// Key into FriendsManager's distance-keyed lists that the list view reads. It is static, so
	/// every instance shares it and it outlives the panel.
	/// </summary>
	public static int m_ShowDis = 999;
	/// <summary>
	/// Distance thresholds the map zoom is sorted into, in ascending order. GetLBSDisLevel picks
	/// the first one larger than the visible height.
	/// </summary>
	public static int[] m_LBSDisLevel = new int[] { 500, 1000, 2000, 5000, 10000 };
	/// <summary>
	/// Index into m_LBSDisLevel of the bucket now drawn on the map. It is static, so it survives
	/// reopening the panel, and GetLBSDisLevel compares against it to skip redraws.
	/// </summary>
	public static int m_lbsdisIndex = 0;

	private Transform m_openGPSBtn;
	private Transform m_GPSSelect;


	private Transform m_maleBtn;
	private Transform m_maleSelect;


	private Transform m_femaleBtn;
	private Transform m_femaleSelect;

    private Transform m_OpenLBSBtn;

    /// <summary>
    /// Players for the list view. ChangeGPS and GetLBSList replace it wholesale, and a missed
    /// dictionary lookup can leave it null.
    /// </summary>
    List<LBSRole> m_LBSFriendsList = new List<LBSRole>();
    /// <summary>
    /// Players that currently have a marker on the map. UpdateLBSShow diffs against it by name and
    /// CloseMapDelegate empties it.
    /// </summary>
    List<LBSRole> ShowLBSMapFriendsList = new List<LBSRole>();

	UIPanel m_panel;
	UIGrid m_grid;
	Transform m_clone;

	Transform m_None;

	protected override void OnUIResLoaded ()
	{
		m_openGPSBtn = transform.FindChild ("Offect/Toggles/OPenGPS");
		m_GPSSelect = transform.FindChild ("Offect/Toggles/OPenGPS/Check");

		m_maleBtn = transform.FindChild ("Offect/Toggles/Male");
		// The check marks are children of the toggle buttons, so the buttons must be found first.
		m_maleSelect = m_maleBtn.FindChild ("Check");

		m_femaleBtn = transform.FindChild ("Offect/Toggles/Female");
		m_femaleSelect = m_femaleBtn.FindChild ("Check");

        m_OpenLBSBtn = transform.FindChild("Offect/OpenLBSBtn");

		m_panel = transform.FindChild("Offect/Panel").GetComponent<UIPanel>();
		// The panel object also carries the grid that lays out the rows, and m_clone is the row
		// template copied for each player.
		m_grid = transform.FindChild("Offect/Panel").GetComponent<UIGrid>();
		m_clone = transform.FindChild("Offect/tmp");
		m_None = transform.FindChild("Offect/None");


        // Each sex toggle carries its own enum value as the listener parameter, which
        // ChangeSelectSex(GameObject) casts back.
        UIEventListener.Get(m_maleBtn.gameObject).parameter = SelectSexType.Male;
        UIEventListener.Get(m_maleBtn.gameObject).onClick += ChangeSelectSex;

        UIEventListener.Get(m_femaleBtn.gameObject).parameter = SelectSexType.Female;
        UIEventListener.Get(m_femaleBtn.gameObject).onClick += ChangeSelectSex;

        UIEventListener.Get(m_openGPSBtn.gameObject).onClick += OnClickGPSBtn;

        UIEventListener.Get(m_OpenLBSBtn.gameObject).onClick += OpenLBS;

        // Init must run after the lookups above because it touches the check marks and the panel.
        Init();

        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
        FriendsManager.Instance.onUpdateFriendList += UpdateListDelegate;
        PlatformInterface.callback_onResume += onResume;
	}

    /// <summary>
    /// Reads the GPS state and then draws the sex check marks, which also rebuilds the list.
    /// </summary>
    private void Init()
    {
        ChangeGPS();

        ChangeSelectSex();
    }

	/// <summary>
	/// Refreshes the list only when GPS was on at the last check; otherwise the rows stay as they
	/// are.
	/// </summary>
	public void UpdateList()
    {
        if (m_GPSisOpen)
        {
            GetLBSList();
            UpdateLBSFriendsList();
        }
    }

    /// <summary>
    /// 推荐列表更新
    /// </summary>
    /// <param name="list"></param>
    void UpdateListDelegate(List<Friend2InfoSimple> list)
    {
        UpdateList();
    }

    /// <summary>
    /// 空界面显示
    /// </summary>
    public void UpdateNone()
    {
        if (m_panel.transform.childCount > 0)
        {
            m_None.gameObject.SetActive(false);
        }
        else
        {
            m_None.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Leaves m_LBSFriendsList untouched when the manager has no data. When the manager has data
    /// but no entry for m_ShowDis, TryGetValue sets the list to null, which UpdateLBSFriendsList
    /// treats as empty.
    /// </summary>
    private void GetLBSList()
    {
        if (FriendsManager.Instance.m_LBSFriendsDic.Count > 0)
        {
            FriendsManager.Instance.m_LBSFriendsDic.TryGetValue(m_ShowDis, out m_LBSFriendsList);
        }
    }
    /// <summary>
    /// Pairs each row's role id with its head transform so OnPicDownloadHandler can find the row to
    /// update; it is rebuilt on every list refresh.
    /// </summary>
    List<NewFriendChatPanel.ChatInfoTrans> m_teamList = new List<NewFriendChatPanel.ChatInfoTrans>();

    private void UpdateLBSFriendsList()
    {
        // Old entries would point at rows that are destroyed just below.
        m_teamList.Clear();

        // DestroyImmediate is needed because the loop condition reads childCount, and a deferred
        // Destroy would not lower it until the end of the frame.
        while (m_panel.transform.childCount > 0)
        {
            DestroyImmediate(m_panel.transform.GetChild(0).gameObject);
        }

        // With no data, UpdateNone sees zero children and shows the empty placeholder.
        if (m_LBSFriendsList == null || m_LBSFriendsList.Count <= 0)
        {
            this.UpdateNone();
            return;
        }

        List<LBSRole> tempLBSRoleList = new List<LBSRole>();
        for (int i = 0; i < m_LBSFriendsList.Count; i++)
        {
            LBSRole tempLBSRole = m_LBSFriendsList[i];
            // Sex 1 passes unless the filter is Female, and sex 0 passes unless it is Male, so
            // with All both pass. Any other sex value never appears.
            if ((tempLBSRole.m_sex == 1 && m_selectSexType != SelectSexType.Female) || (tempLBSRole.m_sex == 0 && m_selectSexType != SelectSexType.Male))
            {
                tempLBSRoleList.Add(tempLBSRole);
            }
        }


        for (int i = 0; i < tempLBSRoleList.Count; i++)
        {
            LBSRole tempLBSRole = tempLBSRoleList[i];
            GameObject friendCell = NGUITools.AddChild(m_panel.gameObject, m_clone.gameObject);

            // Only even rows get the background sprite, so rows 0, 2 and 4 get it and the rows
            // alternate.
            friendCell.transform.FindChild("BgSpr").gameObject.SetActive(i % 2 == 0);

            // 头像的处理
            UISprite roleIcon = friendCell.transform.FindChild("headBg/headIcon").GetComponent<UISprite>();
            PlayerCareer.SetHeadIcon(tempLBSRole.m_race, tempLBSRole.m_sex, (int)tempLBSRole.m_career, tempLBSRole.m_head, roleIcon);

            // 等级
            UILabel lvLabel = friendCell.transform.FindChild("headBg/lv").GetComponent<UILabel>();
            lvLabel.text = tempLBSRole.m_level.ToString();


            UISprite occupationIcon = friendCell.transform.Find("detail/career").GetComponent<UISprite>();
            if (occupationIcon != null)
            {
                occupationIcon.spriteName = PlayerCareer.GetCareerIcon((int)tempLBSRole.m_career);
            }

            UISprite sexIcon = friendCell.transform.Find("detail/sex").GetComponent<UISprite>();
            if (sexIcon)
            {
                sexIcon.spriteName = PlayerCareer.GetSexIcon((int)tempLBSRole.m_sex);
            }

            UILabel name = friendCell.transform.FindChild("detail/name").GetComponent<UILabel>();
            if (name != null)
            {
                name.text = tempLBSRole.m_name;
            }

            UILabel server = friendCell.transform.Find("detail/ServerLabel").GetComponent<UILabel>();
            if (server != null)
            {
                server.text = tempLBSRole.m_server;
            }

            UILabel dis = friendCell.transform.Find("detail/DistanceLabel").GetComponent<UILabel>();
            if (dis != null)
            {
                dis.text = tempLBSRole.m_dist.ToString();
            }

            UILabel power = friendCell.transform.Find("detail/PowerLabel").GetComponent<UILabel>();
            if (power != null)
            {
                power.text = tempLBSRole.m_maxForceAll.ToString();
            }

            //访问
            GameObject visitBtn = friendCell.transform.Find("VisitBtn").gameObject;
            // The role id is stored as the listener parameter and cast back to ulong in the click
            // handlers.
            UIEventListener.Get(visitBtn).parameter = tempLBSRole.m_id;
            UIEventListener.Get(visitBtn).onClick += this.OnClickVisitBtn;

            //添加
            GameObject addFriendBtn = friendCell.transform.Find("AddBtn").gameObject;
            UIEventListener.Get(addFriendBtn).parameter = tempLBSRole.m_id;
            UIEventListener.Get(addFriendBtn).onClick += this.OnClickAddFriendBtn;

            // Existing friends get no add button and the visit button moves into its place, but
            // the visit button is then hidden either way.
            addFriendBtn.SetActive(!FriendsManager.Instance.IsMyFriendByRoleId(tempLBSRole.m_id));
            visitBtn.transform.localPosition =  FriendsManager.Instance.IsMyFriendByRoleId(tempLBSRole.m_id) ? new Vector3(484, 0, 0) : new Vector3(323, 0, 0);
            visitBtn.gameObject.SetActive(false);


            NewFriendChatPanel.ChatInfoTrans information = new NewFriendChatPanel.ChatInfoTrans(tempLBSRole.m_id, friendCell.transform.FindChild("headBg"));
            if (!m_teamList.Contains(information))
            {
                m_teamList.Add(information);
            }

            // Applies a head picture that is already cached right away; later downloads reach the
            // same handler through onPicDownload.
            OnPicDownloadHandler(tempLBSRole.m_id);
            


        }

        // Reposition lays out the new rows in the grid before the empty check runs.
        m_grid.Reposition();

        this.UpdateNone();
    }

    /// <summary>
    /// 跳转到访问界面
    /// </summary>
    /// <param name="go"></param>
    void OnClickVisitBtn(GameObject go)
    {
        // The parameter was set to the row's role id when the row was built.
        ulong roleId = (ulong)UIEventListener.Get(go).parameter;

        U2GS_EnterHome roleId2Home = new U2GS_EnterHome();

        roleId2Home.m_roleID = roleId;
        roleId2Home.m_flag = 1;
        // Asks the server to enter that role's home; this panel does nothing further with the
        // reply.
        Networker.Instance.SendMessage(roleId2Home);
    }

    /// <summary>
    /// 点击添加好友按钮
    /// </summary>
    /// <param name="go"></param>
    void OnClickAddFriendBtn(GameObject go)
    {
        ulong id = (ulong)UIEventListener.Get(go).parameter;

        FriendsManager.Instance.RequestAddFriend(id);

    }

    private void OnClickGPSBtn(GameObject go)
    {
        // Only opens the system settings page. The new GPS state is picked up in onResume when the
        // app comes back.
        AMapPlugin.Interface.OpenGPSSetting();
    }

    private void OpenLBS(GameObject go)
    {
        // With GPS off, a two-button message offers the settings page instead and the map is not
        // opened; the cancel button has no handler.
        if (!m_GPSisOpen)
        {
            var tempButtonInformation = new ButtonInformation();
            tempButtonInformation.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.orphans_strings_15);
            tempButtonInformation.buttonFunc = () =>
            {
                AMapPlugin.Interface.OpenGPSSetting();
            };
            var tempButtonInformation2 = new ButtonInformation();
            tempButtonInformation2.buttonName = Locale.TextManager.Instance.GetTextCancel();
            var tempStr = Locale.TextManager.GetText_S(Locale.TextDef.lbs_strings_1);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, tempStr, tempButtonInformation, tempButtonInformation2);

            return;
        }

        // OpenMapDelegate runs once the map is up and subscribes to marker and zoom events.
        AMapPlugin.Interface.OpenMap(OpenMapDelegate);

        // The guard keeps repeated opens from stacking several one-second timers; OnPreDestroy
        // cancels the timer.
        if (!IsInvoking("UpdateLBSPos"))
        {
            InvokeRepeating("UpdateLBSPos", 0f, 1f);            
        }

        AMapPlugin.Interface.SetCloseMapCB(CloseMapDelegate);

        FriendsManager.Instance.InitLBS();// 取得列表

    }

    private void ChangeSelectSex(GameObject go)
    {
        // The toggle keeps at least one sex selected. From All, clicking Male unchecks it and
        // leaves Female, and the reverse for Female. From a single sex, clicking the other one
        // returns to All, while clicking the selected one changes nothing.
        SelectSexType temp = (SelectSexType)UIEventListener.Get(go).parameter;
        if (m_selectSexType == SelectSexType.All)
        {
            if (temp == SelectSexType.Male)
            {
                m_selectSexType = SelectSexType.Female;
            }
            else
            {
                m_selectSexType = SelectSexType.Male;
            }
        }
        else
        {
            if (temp != m_selectSexType)
            {
            	m_selectSexType = SelectSexType.All;
            }
        }

        ChangeSelectSex();
        
    }

    /// <summary>
    /// InvokeRepeating calls this every second to move the local player's marker, keyed by the
    /// player's name, to the device's current location.
    /// </summary>
    void UpdateLBSPos()
    {
        AMapPlugin.Interface.UpdateMarker(PelnoTra.LPersistentData.localPlayer.GetProp_Name(), AMapPlugin.Interface.GetSelfLocation());
    }


    /// <summary>
    /// Syncs the two check marks with m_selectSexType and rebuilds the list, so every filter change
    /// redraws all rows.
    /// </summary>
    private void ChangeSelectSex()
    {
        switch (m_selectSexType)
        {
            case SelectSexType.All:
                m_maleSelect.gameObject.SetActive(true);
                m_femaleSelect.gameObject.SetActive(true);
                break;
            case SelectSexType.Male:
                m_maleSelect.gameObject.SetActive(true);
                m_femaleSelect.gameObject.SetActive(false);
                break;
            case SelectSexType.Female:
                m_maleSelect.gameObject.SetActive(false);
                m_femaleSelect.gameObject.SetActive(true);
                break;
        }

        UpdateLBSFriendsList();
    }

    /// <summary>
    /// Cached GPS state; UpdateList and OpenLBS read it instead of querying the plugin.
    /// </summary>
    private bool m_GPSisOpen = false;
    /// <summary>
    /// Also called on resume, so coming back from the GPS settings page refreshes both the check
    /// mark and the list.
    /// </summary>
    private void ChangeGPS()
    {
        m_GPSisOpen = AMapPlugin.Interface.GPSIsOpen();
        if (m_GPSisOpen)
        {
            m_GPSSelect.gameObject.SetActive(true);
            m_LBSFriendsList = FriendsManager.Instance.GetLBSList(m_ShowDis);
            UpdateLBSFriendsList();
        }
        else
        {
            m_GPSSelect.gameObject.SetActive(false);
            
        }
    }

    /// <summary>
    /// Resume callback from the platform layer. The transform check skips the refresh once Unity
    /// has torn down this object.
    /// </summary>
    void onResume(string msg)
    {
        Debug.LogError("onResume:" + msg);
        if (this.transform != null)
        {
            ChangeGPS();
        }
    }

  

    /// <summary>
    /// CloseMapDelegate removes the subscriptions added here, so each open and close pair leaves no
    /// handlers behind.
    /// </summary>
    void OpenMapDelegate()
    {
        AMapPlugin.Interface.MarkerClickEvent += OnLBSMarkerClick;
        AMapPlugin.Interface.ScaleChangeEvent += OnScaleChangeDeletgate;
    }

    /// <summary>
    /// Clearing ShowLBSMapFriendsList along with the markers means the next UpdateLBSShow starts
    /// from an empty map.
    /// </summary>
    void CloseMapDelegate()
    {
        AMapPlugin.Interface.ClearAll();
        ShowLBSMapFriendsList.Clear();

        AMapPlugin.Interface.MarkerClickEvent -= OnLBSMarkerClick;
        AMapPlugin.Interface.ScaleChangeEvent -= OnScaleChangeDeletgate;
    }

    void OnLBSMarkerClick(string name)
    {
        Log("哈哈哈 我被点击了!" + name);
    }

    void OnScaleChangeDeletgate(float scale)
    {

        // GetLBSDisLevel returns true when the zoom stays in the same bucket, so the map is only
        // redrawn when the bucket changes.
        if (GetLBSDisLevel(GetLBSScreenHeight(scale)))
        {
            return;
        }
        UpdateLBSShow(m_LBSDisLevel[m_lbsdisIndex]);
    }

    /// <summary>
    /// Syncs the map markers with the players within dis. Shown entries whose name appears in the
    /// new list are kept, and those names are dropped from the new list; shown entries with no
    /// match lose their marker. The new entries that remain are appended. Example: shown A,B and
    /// new B,C keeps B, removes A and adds C. An empty new list skips this step and keeps the old
    /// markers.
    /// </summary>
    public void UpdateLBSShow(int dis)
    {
        List<LBSRole> tempLBSFriendsList = new List<LBSRole>(FriendsManager.Instance.GetLBSList(dis));
        Log(dis + "距离的数据！" + tempLBSFriendsList.Count);
        if (tempLBSFriendsList.Count > 0)
        {

            for (int i = ShowLBSMapFriendsList.Count - 1; i >= 0; i--)
            {
                bool ishave = false;
                for (int j = tempLBSFriendsList.Count - 1; j >= 0; j--)
                {
                	if (ShowLBSMapFriendsList[i].m_name.Equals(tempLBSFriendsList[j].m_name))
                	{
                		ishave = true;
                        tempLBSFriendsList.RemoveAt(j);
                	}
                }

                if (!ishave)
                {
                	Log("移除目标：" + ShowLBSMapFriendsList[i].m_name);
                    AMapPlugin.Interface.RemoveMarker(ShowLBSMapFriendsList[i].m_name);
                    ShowLBSMapFriendsList.RemoveAt(i);
                }
                
            }

           
        }
        ShowLBSMapFriendsList.AddRange(tempLBSFriendsList);
        Log("ShowLBSMapFriendsList数据为空！" + ShowLBSMapFriendsList.Count);
        // If nothing ends up shown, it falls back to the list-view players, added in reverse
        // order.
        if ((ShowLBSMapFriendsList == null || ShowLBSMapFriendsList.Count == 0) && m_LBSFriendsList != null)
        {
        	for (int i = m_LBSFriendsList.Count - 1; i >= 0; i--)
        	{
                LBSRole tempLBSRole = new LBSRole();
                tempLBSRole = m_LBSFriendsList[i];
                ShowLBSMapFriendsList.Add(tempLBSRole);
        	}
           
        }

        Log("ShowLBSMapFriendsList数据为空！" + ShowLBSMapFriendsList.Count);
        // CreateMarker is called for every shown entry each time this runs, including entries kept
        // from before.
        for (int i = 0; i < ShowLBSMapFriendsList.Count; i++)
        {
            Log("创建界面内数据！" + i + "  " + ShowLBSMapFriendsList[i].m_id + "  " + (m_LBSFriendsList != null && i < m_LBSFriendsList.Count ? m_LBSFriendsList[i].m_id.ToString() : "-"));
            // The cached head picture comes first. If it is missing, the raw face bytes are
            // decoded into a new texture, and with no bytes the blank 200x200 texture is used as
            // it is.
            Texture2D texture = RoleHeadPicManager.Instance.GetRoleHeadPic(ShowLBSMapFriendsList[i].m_id, true, true);
            Log("1");
            if (texture == null)
            {
                Log("2");
                Texture2D newTexture = new Texture2D(200, 200);
                Log("3");
            	if (ShowLBSMapFriendsList[i].m_face != null && ShowLBSMapFriendsList[i].m_face.Count > 0)
                {
                    Log("4");
                    newTexture.LoadImage(ShowLBSMapFriendsList[i].m_face.ToArray());
                    Log("5");
                }
                Log("6");
                texture = newTexture;
                Log("7");
                if (texture == null)
                {

                    Log("8");
                    texture = Texture2D.whiteTexture;
                    Log("9");
                }
            }
            Log("移除完成目标：" + ShowLBSMapFriendsList[i].m_name);
            AMapPlugin.Interface.CreateMarker(ShowLBSMapFriendsList[i].m_name, new Vector2(ShowLBSMapFriendsList[i].m_lat, ShowLBSMapFriendsList[i].m_lng), texture);
            Log("创建完成目标：" + ShowLBSMapFriendsList[i].m_name + new Vector2(ShowLBSMapFriendsList[i].m_lat, ShowLBSMapFriendsList[i].m_lng));
        }

      
    }

    /// <summary>
    /// Runs for each downloaded picture and also directly from the list builder. For list rows with
    /// that role id it shows the picture in place of the sprite icon, or goes back to the icon when
    /// the picture or the UITexture is missing. For map entries with that id it recreates the
    /// marker with the best texture it has.
    /// </summary>
    void OnPicDownloadHandler(ulong id)
    {
        if (m_teamList.Count > 0)
        {
            for (int i = 0; i < m_teamList.Count; i++)
            {
                if (id == m_teamList[i].sendId)
                {
                    Texture2D newTexture = RoleHeadPicManager.Instance.GetRoleHeadPic(m_teamList[i].sendId, true, true);
                    UITexture newPic = m_teamList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
                    GameObject headIcon = m_teamList[i].trans.FindChild("headIcon").gameObject;
                    if (newTexture != null && newPic != null)
                    {
                        headIcon.SetActive(false);
                        newPic.gameObject.SetActive(true);
                        newPic.mainTexture = newTexture;
                    }
                    else
                    {
                        headIcon.SetActive(true);
                        newPic.gameObject.SetActive(false);
                    }
                }
            }
        }

        if (ShowLBSMapFriendsList.Count > 0)
        {
            for (int i = 0; i < ShowLBSMapFriendsList.Count; i++)
            {
                if (id == ShowLBSMapFriendsList[i].m_id)
                {
                    Texture2D texture = RoleHeadPicManager.Instance.GetRoleHeadPic(ShowLBSMapFriendsList[i].m_id, true, true);
                    if (texture == null)
                    {
                        Log("对象" + ShowLBSMapFriendsList[i].m_name + "头像为空啦！此处在回调中使用！");
                        Texture2D newTexture = new Texture2D(40, 40);
                        // This path uses a 40x40 texture and decodes any non-null face list, even
                        // an empty one.
                        if (ShowLBSMapFriendsList[i].m_face != null)
                        {
                            newTexture.LoadImage(ShowLBSMapFriendsList[i].m_face.ToArray());
                        }
                        texture = newTexture;
                        if (texture == null)
                        {
                            texture = Texture2D.whiteTexture;
                        }
                    }
                    AMapPlugin.Interface.CreateMarker(ShowLBSMapFriendsList[i].m_name, new Vector2(ShowLBSMapFriendsList[i].m_lat, ShowLBSMapFriendsList[i].m_lng), texture);
                }
            }
        }
    }

     /// <summary>
    /// 获取当前高度场景屏幕高度
    /// </summary>
    /// <param name="scale"></param>
    /// <returns></returns>
    float GetLBSScreenHeight(float scale)
    {
        // Turns the map scale into a visible height for bucketing; for example, scale 0.5 on a
        // 1280-high screen gives 640.
        return scale * ScreenTool.height;
    }

    /// <summary>
    /// 获取当前高度场景屏幕宽度
    /// </summary>
    /// <returns></returns>
    float GetLBSScreenWidth()
    {
        // Width counterpart of the method above; it reads the scale from the plugin instead of
        // taking a parameter.
        return AMapPlugin.Interface.GetScale() * ScreenTool.width;
    }

    /// <summary>
    /// 判断当前距离群body状态
    /// </summary>
    /// <param name="height"></param>
    /// <returns></returns>
    bool GetLBSDisLevel(float height)
    {
        int tempIndex = m_lbsdisIndex;
        for (int i = 0; i < m_LBSDisLevel.Length; i++)
        {
            if (height < m_LBSDisLevel[i])
            {
                m_lbsdisIndex = i;
                Log("范围" + m_LBSDisLevel[m_lbsdisIndex] + " 刷新" + (tempIndex == m_lbsdisIndex));
                return tempIndex == m_lbsdisIndex;
            }
            
        }
        m_lbsdisIndex = 4;
        Log("范围" + m_LBSDisLevel[m_lbsdisIndex] + " 刷新" + (tempIndex == m_lbsdisIndex));
        return tempIndex == m_lbsdisIndex;
    }


    /// <summary>
    /// Undoes what OnUIResLoaded and OpenLBS set up: the position timer, all map markers and the
    /// three event subscriptions.
    /// </summary>
    protected override void OnPreDestroy()
    {
        CancelInvoke("UpdateLBSPos");
        if (AMapPlugin.Interface != null) 
        {
            AMapPlugin.Interface.ClearAll();           
        }

        if (RoleHeadPicManager.Instance != null)
        {
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        }
      
        FriendsManager.Instance.onUpdateFriendList -= UpdateListDelegate;

        PlatformInterface.callback_onResume -= onResume;
    }

    Transform m_csBtn;
    /// <summary>
    /// Builds sample data and hooks a button that steps through the distance thresholds, but only
    /// when that button exists in the layout.
    /// </summary>
    void Ceshi()
    {
        m_csBtn = transform.FindChild("Offect/CSBtn");
        if (m_csBtn != null)
        {
            //测试数据
            List<LBSRole> cesLBSFriendsList = new List<LBSRole>();
            LBSRole tempLBSRole = new LBSRole();
            tempLBSRole.m_id = 1;
            cesLBSFriendsList.Add(tempLBSRole);
            if (FriendsManager.Instance.m_LBSFriendsDic.Keys.Equals(1000))
            {
                FriendsManager.Instance.m_LBSFriendsDic.Add(1000, cesLBSFriendsList);
            }

            List<LBSRole> cesLBSFriendsList2 = new List<LBSRole>();
            LBSRole tempLBSRole2 = new LBSRole();
            tempLBSRole2.m_id = 1;
            cesLBSFriendsList2.Add(tempLBSRole2);
            if (FriendsManager.Instance.m_LBSFriendsDic.Keys.Equals(2000))
            {
                FriendsManager.Instance.m_LBSFriendsDic.Add(2000, cesLBSFriendsList2);
            }

            UIEventListener.Get(m_csBtn.gameObject).onClick += delegate(GameObject _go) 
            {
                // Each click moves to the next threshold and wraps around; for example, index 4
                // goes to 0 and the map is redrawn at 500.
                m_lbsdisIndex++;
                if (m_lbsdisIndex >= m_LBSDisLevel.Length)
                {
                    m_lbsdisIndex = 0;
                }
                UpdateLBSShow(m_LBSDisLevel[m_lbsdisIndex]);
            };

        }
    }

    /// <summary>
    /// Writes each message both to the tagged log file and to the Unity console.
    /// </summary>
    public static void Log(string str)
    {
        ULogFile.sharedInstance.LogEx("LBSSSS", str);
        UnityEngine.Debug.Log(str);
    }

}
