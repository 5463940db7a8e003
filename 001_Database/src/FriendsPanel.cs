/*
 * Drives a five-page friends window (friends, temporary, blacklist, nearby, gift), where each page
 * is a content root and a background root found by path. OnStart wires the buttons only once,
 * guarded by m_isLoad, and OnOpen does nothing until that flag is set. Open reuses or creates the
 * scene and then calls OnOpen, which re-subscribes to FriendsManager and online/offline signals
 * and shows the friends page. Reload is the shared path: it records the page in m_type, shows only
 * that page's roots, hides the grid rows and asks FriendsManager to resync that list. Every
 * subscribed event and every page button ends in Reload.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;
using Common;
using Database;

public class FriendsPanel : UIScene
{
    /// <summary>
    /// Last seen search text, so OnInputChange acts only when the input value really changes.
    /// </summary>
    private string m_searchText = "";
    private UIInput m_searchInput;
    /// <summary>
    /// Page currently shown. Reload sets it, OnAdd and OnRemove compare incoming events against it,
    /// and Reposition uses it to pick the nearby layout.
    /// </summary>
    private TFriendType m_type = TFriendType.EFriendType_Friend;
    /// <summary>
    /// The gift label's original text, captured the first time the gift page loads and used from
    /// then on as the format string. Reload overwrites the label with the formatted result, so
    /// formatting the label's current text again would have no placeholders left.
    /// </summary>
    private string m_formatAP = null;
    /// <summary>
    /// Time of the last accepted one-key gain click, used for its three-second throttle. Because it
    /// starts at zero, clicks in the first three seconds of game time are ignored as well.
    /// </summary>
    private float m_fLastTime;
    


    public static FriendsPanel Open()
    {
        // An existing instance is reused so there is only one panel. A found panel just has its
        // root reactivated instead of being created again from the prefab path.
        FriendsPanel win = Common.UIManager.Instance.FindUISceneByType<FriendsPanel>(false);

        if (win == null)
        {
            win = Common.UIManager.Instance.OpenScene<FriendsPanel>("UI/Panel/Friends/FriendsPanel", true, true);            
        }
        else
        {
            win.rootGameObject.SetActive(true);
        }
        
        // OnOpen subscribes to manager events on each open, dropping any earlier copy first;
        // OnPreDestroy is where they are finally removed.
        win.OnOpen();
        return win;
    }

    public static void Close()
    {
        // Closing goes through OnClose, so the same UIManager call runs as for the close button.
        FriendsPanel win = Common.UIManager.Instance.FindUISceneByType<FriendsPanel>(false);
        if (win != null)
        {
            win.OnClose(null);        
        }
    }

    /// <summary>
    /// Maps each page type to its content root path. OnOpen and Reload walk it to show the chosen
    /// page and hide the other four.
    /// </summary>
    private Dictionary<TFriendType, string> m_dictTFT = new Dictionary<TFriendType, string>();
    /// <summary>
    /// Same mapping to each page's background root, toggled in step with the content roots.
    /// </summary>
    private Dictionary<TFriendType, string> m_dictTFT2 = new Dictionary<TFriendType, string>();

    /// <summary>
    /// Set by the first OnStart. It keeps the button handlers from being added twice and tells
    /// OnOpen that the dictionaries and widgets are ready.
    /// </summary>
    private bool m_isLoad = false;

    protected override void OnStart()
    {
        // Without this guard a second OnStart would add every onClick handler again, so one click
        // would run OnSelectPage twice.
        if (!m_isLoad)
        {
            m_isLoad = true;
            
            base.OnStart();

            UIEventListener closeEventListener = UIEventListener.Get(this.rootTransform.FindChild("Anchor/ButtonClose").gameObject);
            if (closeEventListener)
            {
                closeEventListener.onClick += this.OnClose;
            }

            Transform toggle = this.rootTransform.FindChild("Anchor/Option/A_FriendList");
            if (toggle != null)
            {
                toggle.GetComponent<UIToggle>().value = true;
            }

            GameObject go = this.rootTransform.FindChild("Anchor/Content4/Anchor/Input").gameObject;
            m_searchInput = (go != null) ? go.GetComponent<UIInput>() : null;

            if (m_searchInput != null)
            {
                EventDelegate.Add(m_searchInput.onChange, OnInputChange);
            }

            // The Count check keeps Dictionary.Add from throwing on a duplicate key if the map is
            // already filled.
            if (m_dictTFT.Count == 0)
            {
                m_dictTFT.Add(TFriendType.EFriendType_Friend, "Anchor/Content1");
                m_dictTFT.Add(TFriendType.EFriendType_Temp, "Anchor/Content2");
                m_dictTFT.Add(TFriendType.EFriendType_Black, "Anchor/Content3");
                m_dictTFT.Add(TFriendType.EFriendType_Nearby, "Anchor/Content4");
                m_dictTFT.Add(TFriendType.EFriendType_Friend_Gift, "Anchor/Content5");
            }
            

            if (m_dictTFT2.Count == 0)
            {
                m_dictTFT2.Add(TFriendType.EFriendType_Friend, "Anchor/BGFor1");
                m_dictTFT2.Add(TFriendType.EFriendType_Temp, "Anchor/BGFor2");
                m_dictTFT2.Add(TFriendType.EFriendType_Black, "Anchor/BGFor3");
                m_dictTFT2.Add(TFriendType.EFriendType_Nearby, "Anchor/BGFor4");
                m_dictTFT2.Add(TFriendType.EFriendType_Friend_Gift, "Anchor/BGFor5");
            }
            
            

            Transform tf = null; 

            tf = this.rootTransform.FindChild("Anchor/Option/A_FriendList");
            if (tf)
            {
                UIEventListener buttonEvent = UIEventListener.Get(tf.gameObject);
                // Each tab stores its page type as an int in the listener parameter and
                // OnSelectPage casts it back. For example, clicking C_BlackList reloads the
                // blacklist page.
                buttonEvent.parameter = (int)TFriendType.EFriendType_Friend;
                buttonEvent.onClick += OnSelectPage;
            }

            tf = this.rootTransform.FindChild("Anchor/Option/B_TempFriend");
            if (tf)
            {
                UIEventListener buttonEvent = UIEventListener.Get(tf.gameObject);
                buttonEvent.parameter = (int)TFriendType.EFriendType_Temp;
                buttonEvent.onClick += OnSelectPage;
            }

            tf = this.rootTransform.FindChild("Anchor/Option/C_BlackList");
            if (tf)
            {
                UIEventListener buttonEvent = UIEventListener.Get(tf.gameObject);
                buttonEvent.parameter = (int)TFriendType.EFriendType_Black;
                buttonEvent.onClick += OnSelectPage;
            }

            tf = this.rootTransform.FindChild("Anchor/Option/D_AddFriend");
            if (tf)
            {
                UIEventListener buttonEvent = UIEventListener.Get(tf.gameObject);
                buttonEvent.parameter = (int)TFriendType.EFriendType_Nearby;
                buttonEvent.onClick += OnSelectPage;
            }

            tf = this.rootTransform.FindChild("Anchor/Option/E_GiftList");
            if (tf)
            {
                UIEventListener buttonEvent = UIEventListener.Get(tf.gameObject);
                buttonEvent.parameter = (int)TFriendType.EFriendType_Friend_Gift;
                buttonEvent.onClick += OnSelectPage;
            }

            // The one-key gain button sits under the gift page's background root, so it is visible
            // only while that page is shown.
            tf = this.rootTransform.FindChild("Anchor/BGFor5/OneKeyGain");
            if (tf != null)
            {
                UIEventListener.Get(tf.gameObject).onClick += OnOneKeyGain;
            }


            InitSearchComponent();
        }
    }

    void OnOpen()
    {
        if (m_isLoad)
        {
            Sig.Friend.slot_OnFriendOffline -= OnFriendOnOffLine;
            Sig.Friend.slot_OnFriendOnline -= OnFriendOnOffLine;
            Singleton<FriendsManager>.Instance.m_onAddSomeone -= OnAdd;
            Singleton<FriendsManager>.Instance.m_onDelSomeone -= OnRemove;
            Singleton<FriendsManager>.Instance.m_onNearbyChanged -= OnNearbyChanged;
            Singleton<FriendsManager>.Instance.m_onAPChanged -= OnAPChange;
            Singleton<FriendsManager>.Instance.m_onLvChanged -= OnLvChange;
            Sig.Friend.slot_OnFriendOffline += OnFriendOnOffLine;
            Sig.Friend.slot_OnFriendOnline += OnFriendOnOffLine;
            Singleton<FriendsManager>.Instance.m_onAddSomeone += OnAdd;
            Singleton<FriendsManager>.Instance.m_onDelSomeone += OnRemove;
            Singleton<FriendsManager>.Instance.m_onNearbyChanged += OnNearbyChanged;
            Singleton<FriendsManager>.Instance.m_onAPChanged += OnAPChange;
            Singleton<FriendsManager>.Instance.m_onLvChanged += OnLvChange;

            foreach (var kv in m_dictTFT)
            {
                this.rootTransform.FindChild(kv.Value).gameObject.SetActive(kv.Key == TFriendType.EFriendType_Friend);
            }


            foreach (var kv in m_dictTFT2)
            {
                this.rootTransform.FindChild(kv.Value).gameObject.SetActive(kv.Key == TFriendType.EFriendType_Friend);
            }

            // Every open starts on the friends page, whatever page was showing when the panel was
            // last closed.
            Reload(TFriendType.EFriendType_Friend);
        }
    }

    void OnClose(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }

    protected override void OnPreDestroy()
    {
        Sig.Friend.slot_OnFriendOnline -= OnFriendOnOffLine;
        Sig.Friend.slot_OnFriendOffline -= OnFriendOnOffLine;

        // Casting to object makes this a plain reference check, bypassing any overloaded ==
        // operator on the instance's type.
        if ((object)Singleton<FriendsManager>.Instance != null)
        {
            Singleton<FriendsManager>.Instance.m_onAddSomeone -= OnAdd;
            Singleton<FriendsManager>.Instance.m_onDelSomeone -= OnRemove;
            Singleton<FriendsManager>.Instance.m_onNearbyChanged -= OnNearbyChanged;
            Singleton<FriendsManager>.Instance.m_onAPChanged -= OnAPChange;
            Singleton<FriendsManager>.Instance.m_onLvChanged -= OnLvChange;
        }
    }


    void SortFriends()
    {

    }
    

    void LoadTempFriend()
    {

    }

    void LoadBlacklist()
    {
        UIScrollView scroll = GetScrollView(TFriendType.EFriendType_Black);
        UIGrid grid = GetGrid(TFriendType.EFriendType_Black);
        GameObject prefab = GetPrefab(TFriendType.EFriendType_Black);

        // Resets the blacklist grid layout and scroll position before Reload requests the
        // blacklist.
        Vector3 clientSize = GetScrollViewClipSize(scroll);

        Vector3 cell = new Vector3(grid.cellWidth, grid.cellHeight, 0.0f);
        Reposition(grid, scroll);
        if (scroll != null)
        {
            scroll.ResetPosition();
        }
    }

    void LoadNearbyPlayers()
    {

    }

    void LoadFriend_Gift()
    {

    }


    void InitSearchComponent()
    {
        // Both buttons live on the nearby page (Content4), beside the search input.
        GameObject search = this.rootTransform.FindChild("Anchor/Content4/Anchor/Button").gameObject;
        if (search != null)
        {
            UIEventListener.Get(search).onClick += this.OnSearch;
        }

        GameObject refresh = this.rootTransform.FindChild("Anchor/Content4/Anchor/Button2").gameObject;
        if (refresh != null)
        {
            UIEventListener.Get(refresh).onClick += this.OnRefreshNearby;
        }
    }

    UIGrid GetGrid(TFriendType pageType)
    {
        UIGrid grid = null;

        switch (pageType)
        {
            case TFriendType.EFriendType_Friend:
                // On the nearby page the grid sits one level deeper, under Content4/Panel. Any
                // type outside the five pages returns null.
                grid = this.rootTransform.FindChild("Anchor/Content1/UIGrid").GetComponent<UIGrid>();
                break;
            case TFriendType.EFriendType_Temp:
                grid = this.rootTransform.FindChild("Anchor/Content2/UIGrid").GetComponent<UIGrid>();
                break;
            case TFriendType.EFriendType_Black:
                grid = this.rootTransform.FindChild("Anchor/Content3/UIGrid").GetComponent<UIGrid>();
                break;
            case TFriendType.EFriendType_Nearby:
                grid = this.rootTransform.FindChild("Anchor/Content4/Panel/UIGrid").GetComponent<UIGrid>();
                break;
            case TFriendType.EFriendType_Friend_Gift:
                grid = this.rootTransform.FindChild("Anchor/Content5/UIGrid").GetComponent<UIGrid>();
                break;
        }

        return grid;
    }

    UIScrollView GetScrollView(TFriendType pageType)
    {
        UIScrollView scroll = null;

        switch (pageType)
        {
            case TFriendType.EFriendType_Friend:
                // The scroll view is the page's content root, except on the nearby page, where it
                // is Content4/Panel. Other types give null.
                scroll = this.rootTransform.FindChild("Anchor/Content1").GetComponent<UIScrollView>();
                break;
            case TFriendType.EFriendType_Temp:
                scroll = this.rootTransform.FindChild("Anchor/Content2").GetComponent<UIScrollView>();
                break;
            case TFriendType.EFriendType_Black:
                scroll = this.rootTransform.FindChild("Anchor/Content3").GetComponent<UIScrollView>();
                break;
            case TFriendType.EFriendType_Nearby:
                scroll = this.rootTransform.FindChild("Anchor/Content4/Panel").GetComponent<UIScrollView>();
                break;
            case TFriendType.EFriendType_Friend_Gift:
                scroll = this.rootTransform.FindChild("Anchor/Content5").GetComponent<UIScrollView>();
                break;
        }

        return scroll;
    }

    Vector3 GetScrollViewClipSize(UIScrollView scroll)
    {
        UIPanel panel = (scroll == null) ? null : scroll.transform.GetComponent<UIPanel>();

        // Without a scroll view or a UIPanel on it, the result is Vector3.zero, so Reposition then
        // places the first row half a cell below y = 0.
        if (panel)
        {
            return panel.GetViewSize();
        }

        return Vector3.zero;
    }

    Vector3 GetScrollViewClipSize(TFriendType pageType)
    {
        UIScrollView scroll = GetScrollView(pageType);
        return GetScrollViewClipSize(scroll);
    }

    GameObject GetPrefab(TFriendType type)
    {  
        // Every page type loads the same list-row asset synchronously.
        return Res.ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/Friends/friensList", null);
    }

    void Reposition(UIGrid grid, UIScrollView scroll)
    {
        Vector3 clientSize = GetScrollViewClipSize(scroll);
        
        Vector3 cell = (grid == null) ? Vector3.zero : new Vector3(grid.cellWidth,grid.cellHeight,0.0f);
        Transform tf = (grid == null) ? null : grid.transform;

        // Children are laid out in two columns: even child indexes go left, odd ones go right, and
        // row = i / 2. Each row's y is half the clip height minus (row + 0.5) cells, so the first
        // row starts half a cell below the top edge.
        if (tf && tf.childCount > 0)
        {
            int index = 0;

            if (m_type == TFriendType.EFriendType_Nearby)
            {
                for (int i = 0; i < tf.childCount; ++i)
                {
                    Transform it = tf.GetChild(i);

                    if (it.gameObject.activeSelf)
                    {
                        // Example with clip height 400 and a 200 by 100 cell: child 0 lands at
                        // (-160, 150), child 1 at (101, 150) and child 2 at (-160, 50). Slots come
                        // from i, so an inactive child leaves its slot empty.
                        it.localPosition = new Vector3(
                            (i % 2 == 0) ? cell.x * -0.5f - 10 - 50 : cell.x * -0.25f - 10 + 191 - 30,
                            (clientSize.y / 2.0f - cell.y * ((i / 2) + 0.5f)),
                            0.0f);

                        index++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < tf.childCount; ++i)
                {
                    Transform it = tf.GetChild(i);

                    if (it.gameObject.activeSelf)
                    {
                        // Same grid without the nearby page's extra shift of 50 and 30 to the
                        // left. With the numbers above, child 0 gets x -110 and child 1 gets x
                        // 131.
                        it.localPosition = new Vector3(
                            (i % 2 == 0) ? cell.x * -0.5f - 10 : cell.x * -0.25f - 10 + 191,
                            (clientSize.y / 2.0f - cell.y * ((i / 2) + 0.5f)),
                            0.0f);

                        index++;
                    }
                }
            }
        }
    }

    void OnInputChange()
    {
        // Only real changes count. Clearing the field completely asks for a fresh nearby list
        // without waiting for a search click.
        if (m_searchText != m_searchInput.value)
        {
            m_searchText = m_searchInput.value;
            
            if (m_searchInput.value.Length == 0)
            {
                Singleton<FriendsManager>.Instance.RequestSyncList(TFriendType.EFriendType_Nearby);
            }
        }
    }

    void OnSearch(GameObject go)
    {
        // Empty text sends no search. After a search is sent, the input loses focus.
        if (m_searchInput != null && m_searchInput.value.Length > 0)
        {
            Singleton<FriendsManager>.Instance.FriendSearch(m_searchInput.value as string);
            m_searchInput.isSelected = false;
        }
    }

    void OnRefreshNearby(GameObject go)
    {
        Singleton<FriendsManager>.Instance.RequestSyncList(TFriendType.EFriendType_Nearby);
    }

    void OnRemove(ulong friendID, TFriendType type)
    {
        // Events for a list other than the one on screen are ignored; a later Reload of that page
        // requests its list anyway.
        if (m_type == type)
        {
            Reload(m_type);
        }
    }

    void OnAdd(ulong friendID, TFriendType type)
    {
        if (m_type == type)
        {
            Reload(m_type);
        }
    }

    private void Reload(TFriendType type)
    {
        // m_type is set first because the event handlers and Reposition read it.
        m_type = type;

        UIGrid grid = null;

        foreach (var kv in m_dictTFT)
        {
            this.rootTransform.FindChild(kv.Value).gameObject.SetActive(m_type == kv.Key);
        }

        foreach (var kv in m_dictTFT2)
        {
            this.rootTransform.FindChild(kv.Value).gameObject.SetActive(m_type == kv.Key);
        }


        UIScrollView scroll = GetScrollView(m_type);

        if (scroll != null)
        {
            scroll.ResetPosition();
        }

        grid = GetGrid(type);
        int index = 0;
        
        // Every row in the page's grid is hidden before the sync request, so rows from the
        // previous load stay hidden until something reactivates them.
        for (index = 0; index < grid.transform.childCount; ++index)
        {
            grid.transform.GetChild(index).gameObject.SetActive(false);
        }


       
        // Each page requests its own list from FriendsManager. The gift page requests the friend
        // list, and EFriendType_Server and any other type request nothing.
        switch (type)
        {
            case TFriendType.EFriendType_Friend:
                Singleton<FriendsManager>.Instance.RequestSyncList(TFriendType.EFriendType_Friend);
                break;
            case TFriendType.EFriendType_Temp:
                LoadTempFriend();
                Singleton<FriendsManager>.Instance.RequestSyncList(TFriendType.EFriendType_Temp);
                break;
            case TFriendType.EFriendType_Black:
                LoadBlacklist();
                Singleton<FriendsManager>.Instance.RequestSyncList(TFriendType.EFriendType_Black);
                break;
            case TFriendType.EFriendType_Nearby:
                LoadNearbyPlayers();
                Singleton<FriendsManager>.Instance.RequestSyncList(TFriendType.EFriendType_Nearby);
                break;
            case TFriendType.EFriendType_Friend_Gift:
                LoadFriend_Gift();
                UILabel label = this.rootTransform.FindChild("Anchor/BGFor5/Label").GetComponent<UILabel>();
                if (label != null)
                {
                    // The first load captures the format string and later loads reuse it. For
                    // example, if the label read "{0}/{1}" with a daily count of 3 and a
                    // configured maximum of 10, it becomes "3/10".
                    if (m_formatAP == null)
                    {
                        m_formatAP = label.text;
                    }

                    int dailyAP = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.Friend_Action_Point_Gain, 1);
                    int maxAP = 0;

                   maxAP = Cfgglobalsetup.GetInt("friend_count_gain_ap_max");

                    label.text  = string.Format(m_formatAP, dailyAP, maxAP);
                }
                Singleton<FriendsManager>.Instance.RequestSyncList(TFriendType.EFriendType_Friend);
                break;
            case TFriendType.EFriendType_Server:
            default:
                break;

        }
    }

    /// <summary>
    /// AP, level and nearby changes all rebuild the current page, whichever it is.
    /// </summary>
    void OnAPChange()
    {
        Reload(m_type);
    }

    void OnLvChange()
    {
        Reload(m_type);
    }

    void OnNearbyChanged()
    {
        Reload(m_type);
    }

    void OnSelectPage(GameObject go)
    {
        UIEventListener ev = UIEventListener.Get(go);

        if (ev)
        {
            // The parameter holds a boxed int set in OnStart. It is unboxed to int and then cast
            // to the page type.
            TFriendType index = (TFriendType)((int)ev.parameter);
            Reload(index);
        }
    }

    void OnOneKeyGain(GameObject go)
    {
        // Clicks are throttled to one per three seconds: a click at 10.0 is accepted, one at 11.5
        // is dropped, and one at 13.0 is accepted again.
        if ((Time.time - m_fLastTime) < 3)
            return;

        m_fLastTime = Time.time;

        int dailyAPGreenHand = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.Friend_Action_Point_Gain, 1);
        int maxAP = 0;

        maxAP = Cfgglobalsetup.GetInt("friend_count_gain_ap_max");

        SortFriends();

        List<ulong> idList = new List<ulong>();
        
    
        // A gain request goes out only when the id list holds at least one friend.
        if (idList.Count > 0)
        {
            Singleton<FriendsManager>.Instance.ActionPointChange(idList, FriendAPOT.EFAPOT_Gain);
        }
    }

    /// <summary>
    /// Any friend going online or offline rebuilds whatever page is shown, not just the friends
    /// page.
    /// </summary>
    void OnFriendOnOffLine(ulong id)
    {
        Reload(m_type);
    }
}
