/*
 * Runs a pop-up book of collectable stones with three pages: a grid of stones, eight to a spread;
 * one stone's pieces with their clues and rewards; and the story of one piece. Open checks a
 * server flag and either reuses the existing scene or opens the prefab. OnUIResLoaded finds the
 * widgets, loads the config lists, picks the starting stone and loads the book model, and a timer
 * then calls SetPage. A page switch happens in two steps. ShowPage fades out the current page and
 * records the target m_pageType, and the fade-out's onFinished handler fades in the target page,
 * plays the book clip named by playAnimationStr and fills the page through Showpackge.
 * m_curPiecePage and m_curStoryPage index the config lists, and FloatingStoneManager's curStone
 * and curPiece decide what is unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network.Messages;
using System;
using Goods;
using Network;
using Res;
using GuideSys;

/// <summary>
/// The scene stays alive between opens, because Open reactivates it. All page content is rebuilt
/// from the manager each time a page is shown, so the fields hold only widget references, list
/// indices and the current selection.
/// </summary>
public class FloatingStonePanel : UIScene{
    /// <summary>
    /// The three pages of the book. m_pageType holds the page on screen, or the target page while a
    /// fade is still running.
    /// </summary>
    private enum PageType{
        Stones = 0,
        Piece,
        StoneStory,
    }

    /// <summary>
    /// Receives the index given to _LoadTexture. UpdateOneStone passes a piece id, so its callback
    /// can compare that id with curPiece.
    /// </summary>
    private delegate void LoadedTexAction(int index);
    /// <summary>
    /// Prepended to each config texturepath before async loading, both for piece cells and for the
    /// story picture.
    /// </summary>
    const string StonePath = "Textures/FloatingStone/";
    const string PiecePath = "Textures/FloatingStone/";
    /// <summary>
    /// Starts as Piece, so the first SetPage after opening shows a single stone's pieces rather
    /// than the grid.
    /// </summary>
    private PageType m_pageType = PageType.Piece;
    private string m_bookPath = "Prefab/UI/model/book/ui_book";
    /// <summary>
    /// Names the book Animation clip to play at the next page change. The flip handlers set
    /// "open_right" or "open_left" and OnClick_Close sets "close"; the clip is played only when a
    /// fade-out finishes.
    /// </summary>
    private string playAnimationStr = "open";
    const int m_SingPageStonesCount = 4;//单页Stone个数
    /// <summary>
    /// Filled from GetStonesData; m_curPiecePage indexes this list, and UpdateOneStone reads
    /// stoneid from the entry to fetch that stone's pieces.
    /// </summary>
    private List<Database.CfgFloatingPiece> m_CfgAllstones;//总Stone数据
    private List<Database.CfgFloatingPiece> m_CfgStonePiece;//一个Stone数据
    /// <summary>
    /// Filled from GetAllStoneData; m_curStoryPage indexes it, and OnClick_StonePiece finds a
    /// piece's position here with IndexOf.
    /// </summary>
    private List<Database.CfgFloatingPiece> m_CfgAllStonePiece;//所有Stone数据
    private int m_stonePageCount;//Stone总页码
    private int m_piecePageCount;//Piece总页码
    private int m_curStonesPage = 0;//stones当前页码
    /// <summary>
    /// Although named as a page, this is an index into m_CfgAllstones and selects which stone the
    /// piece page shows.
    /// </summary>
    private int m_curPiecePage = 0;//Piece当前页码
    /// <summary>
    /// An index into m_CfgAllStonePiece, used for the story page title and text.
    /// </summary>
    private int m_curStoryPage = 0;//Story当前页码
    private GameObject m_allStonePage;//Stones页
    private GameObject m_stonePage;//StonePiece页
    private GameObject m_stonestoryPage;
    private TweenAlpha m_allStonePagetween;
    private TweenAlpha m_stonePagetween;
    private TweenAlpha m_stonestoryPagetween;
    private Transform m_leftStones;//左stuon List
    private Transform m_rightStones;//右stuon List
    private GameObject m_stoneClone;//stoneClone
    private GameObject pieceClone;
    private UISprite m_stoneSpr;
    private UILabel m_stoneName;
    private UILabel m_stoneDesc;
    private Transform m_pieceList;
    private Transform m_clueList;
    private Transform m_clueClone;
    private GameObject m_openMenu;
    private GameObject m_openMenuList;
    private GameObject m_Attribute;
    private GameObject m_AttributeList;
    private GameObject m_Items;
    private GameObject m_ItemsList;
    private GameObject m_storyPic;
    private UILabel m_storyTitle;
    private UILabel m_storyText;
    /// <summary>
    /// The "Bg" object of the selected piece cell. Its UIEventListener parameter holds the piece
    /// config that OnClick_GetReward sends, and OnClick_StonePiece compares clicks against it to
    /// detect a second click.
    /// </summary>
    private GameObject m_currentPieceObj;

    private GameObject m_CloseBtn;
    private GameObject m_CatalogBtn;
    private GameObject m_PreBtn;
    private GameObject m_NextBtn;
    private GameObject m_ReturnBtn;


    private Transform m_getRewardBtn;
    private Transform m_geted;
    private GameObject m_bookObj;//book
    private Animation m_bookAnimation;//动画
    /// <summary>
    /// Shown as soon as a fade-out starts and hidden when a fade-in finishes, so it covers the
    /// whole page transition.
    /// </summary>
    private GameObject m_mask; //面板

    /// <summary>
    /// Handle of the timer that first calls SetPage; OnPreDestroy removes it if the panel dies
    /// before it fires.
    /// </summary>
    private int timerIndex = 0;

    /// <summary>
    /// Nothing in this class assigns these two fields, so Showpackge always calls UpdateOneStone
    /// with both arguments true.
    /// </summary>
    bool m_needwriter = true;
    bool m_needupdateCur = true;
    /// <summary>
    /// Returns null and shows a prompt when the indexed server bool is false. Otherwise it returns
    /// the scene that is already open, reactivated, or a new one built from the prefab path.
    /// </summary>
    public static FloatingStonePanel Open() {
            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673670u))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                    Locale.TextManager.GetText_S(Locale.TextDef.personality_noPicFunc));
                return null;
            }
        FloatingStonePanel panel = Common.UIManager.Instance.FindUISceneByType<FloatingStonePanel>();
        if (panel == null) {
            panel = Common.UIManager.Instance.OpenScene<FloatingStonePanel>("UI/Panel/FloatingStone/FloatingStonePanel");
        } else panel.gameObject.SetActive(true);
        
        return panel;
    }
    /// <summary>
    /// Does nothing when no scene of this type is found.
    /// </summary>
    public static void Close() {
        FloatingStonePanel panel = Common.UIManager.Instance.FindUISceneByType<FloatingStonePanel>(false);
        if (panel != null)
            Common.UIManager.Instance.CloseScene(panel);
    }

    public override UISceneType sceneType
    {
        get
        {
            // PopUp type, so the UIManager treats this scene as a pop-up over other scenes.
            return UISceneType.PopUp;
        }
    }

    /// <summary>
    /// The order of steps matters here. Widgets must be found before InitEvent binds to them, the
    /// config lists must be filled before SetPage reads them, and the timers start only after the
    /// book load callback runs.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        #region 获取控件

        // Every Find path below must exist in the prefab; a missing child leaves a null reference,
        // and .gameObject or GetComponent on it throws.
        m_allStonePage = _rootTransform.Find("AllStone").gameObject;
        m_stonePage = _rootTransform.Find("Stone").gameObject;
        m_stonestoryPage = _rootTransform.Find("StoneStory").gameObject;
        m_allStonePagetween = m_allStonePage.GetComponent<TweenAlpha>();
        m_stonePagetween = m_stonePage.GetComponent<TweenAlpha>();
        m_stonestoryPagetween = m_stonestoryPage.GetComponent<TweenAlpha>();

        #region Stone页
        Transform stonesTrans = m_allStonePage.transform;
        m_leftStones = stonesTrans.Find("ListLeft");
        m_rightStones = stonesTrans.Find("ListRight");
        // The template is itself a child of ListLeft, so UpdateStones reuses it as the first cell
        // of the left list.
        m_stoneClone = m_leftStones.Find("Clone").gameObject;
        #endregion
        #region StonePiece页
        Transform piecestones = m_stonePage.transform.Find("Left/Stone");
        m_stoneSpr = piecestones.Find("Sprite").GetComponent<UISprite>();
        m_stoneName = piecestones.Find("Name").GetComponent<UILabel>();
        m_stoneDesc = piecestones.Find("Desc").GetComponent<UILabel>();
        m_pieceList = m_stonePage.transform.Find("Left/List");
        m_clueList = m_stonePage.transform.Find("Right/Clue/ClueList");
        m_clueClone = m_stonePage.transform.Find("Right/Clue/Clone");
        // Cloned with NGUITools.AddChild when a stone has more pieces than the list already holds.
        pieceClone = m_stonePage.transform.Find("Left/Clone").gameObject;
        Transform piecerewards = m_stonePage.transform.Find("Right/Rewards");
        m_openMenu = piecerewards.Find("OpenMenu").gameObject;
        m_openMenuList = piecerewards.Find("OpenMenu/List").gameObject;
        m_Attribute = piecerewards.Find("Attribute").gameObject;
        m_AttributeList = piecerewards.Find("Attribute/List").gameObject;
        m_Items = piecerewards.Find("Items").gameObject;
        m_ItemsList = piecerewards.Find("Items/List").gameObject;
        // The Rewards button and marker are also looked up again under m_Items by
        // UpdateRewardHandle if these references are lost.
        m_getRewardBtn = piecerewards.FindChild("GetReward");
        m_geted = piecerewards.FindChild("Geted");
        #endregion
        #region 翻页按钮
        m_CloseBtn = _rootTransform.Find("Static/Option/Close").gameObject;
        m_CatalogBtn = _rootTransform.Find("Static/Option/Catalog").gameObject;
        m_PreBtn = _rootTransform.Find("Static/Option/Pre").gameObject;
        m_NextBtn = _rootTransform.Find("Static/Option/Next").gameObject;
        m_ReturnBtn = _rootTransform.Find("Static/Option/Retrurn").gameObject;
        #endregion
        #region StoneStory
        m_storyPic = m_stonestoryPage.transform.Find("Right/PieceTexture").gameObject;
        m_storyTitle = m_stonestoryPage.transform.Find("Left/Name").GetComponent<UILabel>();
        m_storyText = m_stonestoryPage.transform.Find("Left/Condition").GetComponent<UILabel>();
        #endregion
        // Kept as a local because the book load callback captures it as the parent for the book
        // model.
        Transform BgTex = _rootTransform.Find("Static/BgTex");
        m_mask = _rootTransform.Find("Static/Mask").gameObject;


        #endregion
        #region UpdateData
        // Loaded once per resource load; UpdateStones and UpdateOneStone still query the manager
        // again each time they draw.
        m_CfgAllstones = Singleton<FloatingStoneManager>.Instance.GetStonesData();
        m_CfgStonePiece = Singleton<FloatingStoneManager>.Instance.GetStoneAllPieceData(m_curPiecePage);
        m_CfgAllStonePiece = Singleton<FloatingStoneManager>.Instance.GetAllStoneData();

        // Picks the first stone whose reward is claimable (CheckStoneReward returns 1) or that is
        // the current stone. Example: stones A, B, C with curStone equal to C's id and B claimable
        // gives index 1, because B comes before C.
        m_curPiecePage =  m_CfgAllstones.FindIndex(a =>
                {
                    if (Singleton<FloatingStoneManager>.Instance.CheckStoneReward(a.stoneid) == 1) return true;
                    if (a.stoneid == Singleton<FloatingStoneManager>.Instance.curStone) return true;
                    return false;                    
                });

        // Opened here and closed again in OnPreDestroy.
        UIManager.Instance.OpenCamera(Common.CameraType.FloatStoneCameraIndex);
        // Float division runs before CeilToInt, so the result rounds up: 12 stones give 12/8 ->
        // 2. The 8 matches two columns of m_SingPageStonesCount (4 each).
        m_stonePageCount = Mathf.CeilToInt(m_CfgAllstones.Count / 8f);
        #endregion
        // Called before the book load, so the tween handlers and buttons are already wired when
        // the delayed SetPage runs.
        InitEvent();
        // Callback for the pooled book model. If the panel has already closed, the model is
        // unloaded and nothing else runs. Otherwise the model is parented under BgTex, its
        // Object01 child gets BgTex's layer, its transform is reset, and the "open" clip plays.
        ResManager.Instance.LoadAssetsFromPool(m_bookPath, GameObjectPool.rolePool, (Transform tran, string str, object[] objs) =>
        {
            if (hasClosed)
            {
                if (tran != null) PelroTo.GameAssetsLoader.Unload(tran);
                return;
            }
            if (tran != null)
            {
                m_bookObj = tran.gameObject;
                tran.parent = BgTex;
                m_bookObj.transform.FindChild("Object01").gameObject.layer  = BgTex.gameObject.layer;
                m_bookObj.transform.Reset();
                m_bookAnimation = m_bookObj.GetComponent<Animation>();
                if (m_bookAnimation != null)
                {
                    m_bookAnimation.Play(playAnimationStr);
                }
            }
            // These timers are set outside the null check, so the option fade-in and SetPage still
            // run when the book model failed to load.
            TimerUtil.SetTimeOut(1.2f, delegate {EventSound.play("floatingsys_02"); });
            // At 1.3 s, just after the book opens, the option buttons fade in and the first page
            // is filled; the handle is kept so OnPreDestroy can cancel this step.
            timerIndex = TimerUtil.SetTimeOut(1.3f, delegate
            { 
            TweenAlpha tweener =_rootTransform.Find("Static/Option").GetComponent<TweenAlpha>();
            tweener.enabled = true;            
            tweener.PlayForward();
            SetPage();
            });
            
        }, 0);
        // The guide system is paused for 1.8 s, which covers the book opening and the first
        // SetPage at 1.3 s.
        GuideSys.GuideSysManager.GetInstance().Pause(this);
        TimerUtil.SetTimeOut(1.8f, delegate
        {
            GuideSys.GuideSysManager.GetInstance().ReStart(this);
        });

    }
    /// <summary>
    /// Wires the buttons and the manager events; the two manager handlers are removed again in
    /// OnPreDestroy. The three tween onFinished handlers below drive every page switch that
    /// ShowPage starts.
    /// </summary>
    protected void InitEvent() {
        UIEventListener.Get(m_CloseBtn).onClick += OnClick_Close;
        UIEventListener.Get(m_PreBtn).onClick += OnClick_PrePage;
        UIEventListener.Get(m_NextBtn).onClick += OnClick_NextPage;
        UIEventListener.Get(m_CatalogBtn).onClick += OnClick_CatalogPage;
        UIEventListener.Get(m_ReturnBtn).onClick += OnClick_Return;
        Singleton<FloatingStoneManager>.Instance.m_newPieceHandle += SetPage;
        Singleton<FloatingStoneManager>.Instance.m_getRewardStoneHandle += UpdateRewardHandle;
        // Runs when the stone grid fade ends. After a Reverse fade-out, the grid is hidden and the
        // target page fades in after 0.6 s; if the target is the grid itself (a page flip within
        // it), the grid stays active and fades in again. After a Forward fade-in the mask is
        // removed.
        EventDelegate.Add(m_allStonePagetween.onFinished, delegate() 
        {
            if (m_allStonePagetween.direction == AnimationOrTween.Direction.Reverse)
            {
                if (m_pageType == PageType.Piece)
                {
                    m_allStonePagetween.gameObject.SetActive(false);
                    m_stonePagetween.enabled = true;
                    m_stonePagetween.delay = 0.6f;
                    m_stonePagetween.PlayForward();
                }
                else if (m_pageType == PageType.StoneStory) {
                    m_allStonePagetween.gameObject.SetActive(false);
                    m_stonestoryPagetween.enabled = true;
                    m_stonestoryPagetween.delay = 0.6f;
                    m_stonestoryPagetween.PlayForward();
                }
                else if (m_pageType == PageType.Stones)
                {
                    m_allStonePagetween.gameObject.SetActive(true);                    
                    m_allStonePagetween.delay = 0.6f;
                    m_allStonePagetween.PlayForward();
                }                
                // playAnimationStr was set by the click that started this switch, so the clip
                // matches the flip direction.
                if (m_bookAnimation != null)
                {
                    m_bookAnimation.Play(playAnimationStr);
                    EventSound.play("floatingsys_01");
                }
                // Fills the target page right after its fade-in is queued; the 0.6 s delay hides
                // the rebuild.
                Showpackge();
            }
            else if (m_allStonePagetween.direction == AnimationOrTween.Direction.Forward)
            {
                m_mask.SetActive(false);
            }
        });
        // Same switching rule as the grid handler, for the end of the piece page fade.
        EventDelegate.Add(m_stonePagetween.onFinished, delegate()
        {
            if (m_stonePagetween.direction == AnimationOrTween.Direction.Reverse)
            {
                if (m_pageType == PageType.Stones)
                {
                    m_stonePagetween.gameObject.SetActive(false);
                    m_allStonePagetween.enabled = true;
                    
                    m_allStonePagetween.delay = 0.6f;
                    m_allStonePagetween.PlayForward();
                }
                else if (m_pageType == PageType.StoneStory) {
                    m_stonePagetween.gameObject.SetActive(false);
                    m_stonestoryPagetween.enabled = true;
                    m_stonestoryPagetween.delay = 0.6f;
                    m_stonestoryPagetween.PlayForward();
                }
                else if (m_pageType == PageType.Piece)
                {
                    m_stonePagetween.gameObject.SetActive(true);                    
                    m_stonePagetween.delay = 0.6f;
                    m_stonePagetween.PlayForward();
                }
                if (m_bookAnimation != null)
                {
                    m_bookAnimation.Play(playAnimationStr);
                    EventSound.play("floatingsys_01");
                }
                Showpackge();
            }
            else if (m_stonePagetween.direction == AnimationOrTween.Direction.Forward)
            {
                m_mask.SetActive(false);
            }
        });
        // Same switching rule again, for the end of the story page fade.
        EventDelegate.Add(m_stonestoryPagetween.onFinished, delegate()
        {
            if (m_stonestoryPagetween.direction == AnimationOrTween.Direction.Reverse)
            {
                if (m_pageType == PageType.Piece)
                {
                    m_stonestoryPagetween.gameObject.SetActive(false);
                    m_stonePagetween.enabled = true;
                    m_stonePagetween.delay = 0.6f;
                    m_stonePagetween.PlayForward();
                }
                else if (m_pageType == PageType.Stones) {
                    m_stonestoryPagetween.gameObject.SetActive(false);
                    m_allStonePagetween.enabled = true;
                    m_allStonePagetween.delay = 0.6f;
                    m_allStonePagetween.PlayForward();
                }
                else if (m_pageType == PageType.StoneStory)
                {
                    m_stonestoryPagetween.gameObject.SetActive(true);
                    m_stonestoryPagetween.delay = 0.6f;
                    m_stonestoryPagetween.PlayForward();
                }
                if (m_bookAnimation != null)
                {
                    m_bookAnimation.Play(playAnimationStr);
                    EventSound.play("floatingsys_01");
                }
                Showpackge();
            }
            else if (m_stonestoryPagetween.direction == AnimationOrTween.Direction.Forward)
            {
                m_mask.SetActive(false);
            }
        });         
    }
    public override void OnUpdate()
    {
        base.OnUpdate();        
    }
    /// <summary>
    /// Cancels only the first SetPage timer. It unhooks the manager events when the singleton still
    /// exists and returns the book model to the loader.
    /// </summary>
    protected override void OnPreDestroy()
    {
        UIManager.Instance.CloseCamera(Common.CameraType.FloatStoneCameraIndex);
        if (timerIndex != 0) TimerUtil.RemoveTimeOut(timerIndex);
        base.OnPreDestroy();
        if (Singleton<FloatingStoneManager>.Instance != null)
        {
            Singleton<FloatingStoneManager>.Instance.m_newPieceHandle -= SetPage;
            Singleton<FloatingStoneManager>.Instance.m_getRewardStoneHandle -= UpdateRewardHandle;
        }
        if (m_bookObj != null) { PelroTo.GameAssetsLoader.Unload(m_bookObj.transform); m_bookObj = null; }
    }
    /// <summary>
    /// 第一次设置页面
    /// </summary>
    private void SetPage() {
        switch (m_pageType)
        {
            
            case PageType.Piece:
                m_stonePage.SetActive(true);
                m_CloseBtn.SetActive(true);
                m_ReturnBtn.SetActive(false);
                UpdateOneStone(false, true);
                break;
            case PageType.Stones:
                m_allStonePage.SetActive(true);
                m_CloseBtn.SetActive(false);
                m_ReturnBtn.SetActive(true);
                m_currentPieceObj = null;
                UpdateStones();
                break;
            case PageType.StoneStory:
                m_stonestoryPage.SetActive(true);
                m_CloseBtn.SetActive(false);
                m_ReturnBtn.SetActive(true);
                m_currentPieceObj = null;
                UpdateStoneStory();
                break ;
        }
        m_allStonePagetween.enabled = true;
        m_stonePagetween.enabled = true;
        m_stonestoryPagetween.enabled = true;
    }
    /// <summary>
    /// Starts the fade-out of the page for the current m_pageType, with no delay, and shows the
    /// mask; the real switch waits for that tween's onFinished handler. m_pageType is changed only
    /// after the switch, because the switch must read the old page. Example: on the piece page,
    /// Catalog reverses m_stonePagetween and sets Stones, and when the fade ends the grid fades in.
    /// </summary>
    private void ShowPage(PageType curPageType ,bool needwriter = true, bool needupdateCur = true) {

        switch (m_pageType)
        {
            case PageType.Piece:
                m_stonePagetween.enabled = true;
                m_stonePagetween.delay = 0f;
                m_stonePagetween.PlayReverse();
                m_mask.SetActive(true);
                break;
            case PageType.Stones:
                m_allStonePagetween.enabled = true;
                m_allStonePagetween.delay = 0f;
                m_allStonePagetween.PlayReverse();
                m_mask.SetActive(true);
                break;
            case PageType.StoneStory:
                m_stonestoryPagetween.enabled = true;
                m_stonestoryPagetween.delay = 0f;
                m_stonestoryPagetween.PlayReverse();
                m_mask.SetActive(true);
                break;
        }
        m_pageType = curPageType;        
    }
    /// <summary>
    /// Fills whichever page m_pageType now names; it is called from the onFinished handlers once
    /// the old page has faded out.
    /// </summary>
    private void Showpackge()
    {
        switch (m_pageType)
        {

            case PageType.Piece:
                m_stonePage.SetActive(true);
                m_CloseBtn.SetActive(true);
                m_ReturnBtn.SetActive(false);
                UpdateOneStone(m_needwriter, m_needwriter);
                break;
            case PageType.Stones:
                m_allStonePage.SetActive(true);
                m_CloseBtn.SetActive(false);
                m_ReturnBtn.SetActive(true);
                m_currentPieceObj = null;
                UpdateStones();
                break;
            case PageType.StoneStory:
                m_stonestoryPage.SetActive(true);
                m_CloseBtn.SetActive(false);
                m_ReturnBtn.SetActive(true);
                m_currentPieceObj = null;
                UpdateStoneStory();
                break;
        }
    }    
    /// <summary>
    /// 更新Stone陨石页面数据
    /// </summary>    
    private void UpdateStones()
    {
        
        List<Database.CfgFloatingPiece> m_CfgAllstones = Singleton<FloatingStoneManager>.Instance.GetStonesData();
        // Index of the first stone on this page: page 2 gives 2 * 4 * 2 = 16.
        int curCount = m_curStonesPage * m_SingPageStonesCount * 2;
        // showCount is the end index of the current page: curCount plus 8, capped at the stone
        // count.
        int showCount = Mathf.Min(m_CfgAllstones.Count, curCount + m_SingPageStonesCount * 2);
        int i = 0; int j = 0;
        Transform l_row = null; Transform trans = null;

        for(int k=curCount;k<showCount;k++){
            // i counts the cells placed so far, so the first four go left and the rest go right.
            if(i < m_SingPageStonesCount )
                l_row = m_leftStones;
            else   
                l_row = m_rightStones;

            // Reuses existing cells in the row and clones m_stoneClone only when the row has fewer
            // children than j.
            if (j < l_row.childCount)
                trans = l_row.GetChild(j);
            else           
                trans =  GameObject.Instantiate<GameObject>(m_stoneClone, l_row).transform;
            trans.gameObject.SetActive(true);

            trans.Find("Name").GetComponent<UILabel>().text = m_CfgAllstones[k].stonename;
            trans.Find("Sprite").GetComponent<UISprite>().spriteName = m_CfgAllstones[k].icon;
            // The red dot shows when the stone's reward is claimable (CheckStoneReward returns 1).
            trans.Find("redPoint").gameObject.SetActive(Singleton<FloatingStoneManager>.Instance.CheckStoneReward(m_CfgAllstones[k].stoneid) == 1);
            var obj =trans.Find("Bg").gameObject;
            // Clearing first keeps repeated refreshes from stacking click handlers; the parameter
            // carries the config that OnClick_Stone reads back.
            UIEventListener.Get(obj).ClearAll();
            UIEventListener.Get(obj).parameter = m_CfgAllstones[k];
            UIEventListener.Get(obj).onClick += OnClick_Stone;
            i++; j++;
            // j restarts at 0 after four cells so the next cell begins the right-hand row; the row
            // just completed is laid out again by its UIGrid.
            if (j == m_SingPageStonesCount)
            {
                j = 0;
                l_row.GetComponent<UIGrid>().Reposition();
            } 
        }
    }
    /// <summary>
    /// 更新单个Stone页面数据
    /// </summary>
    private void UpdateOneStone(bool needwriter = true, bool needupdateCur = true){
        m_currentPieceObj = null;
        List<Database.CfgFloatingPiece> m_CfgStorePiece = Singleton<FloatingStoneManager>.Instance.GetStoneAllPieceData(m_CfgAllstones[m_curPiecePage].stoneid);
        m_stoneSpr.spriteName = m_CfgStorePiece[0].icon;
        m_stoneName.text = m_CfgStorePiece[0].stonename;
        m_stoneDesc.text = m_CfgStorePiece[0].desc;
        int ShowCount = Mathf.Max(m_CfgStorePiece.Count,m_pieceList.childCount);
        // Resets the template to the normal look before it is cloned, so new cells do not inherit
        // a gray or blurred state.
        pieceClone.GetComponent<UITextureEx>().SetNormal();
        Transform tran = null;
        int isfirst = 0;
        for (int i = 0; i < ShowCount; i++)
        {
           if (i < m_CfgStorePiece.Count)
            {
                if (i < m_pieceList.childCount)
                {
                    tran = m_pieceList.GetChild(i);
                }
                else {
                    tran = NGUITools.AddChild(m_pieceList.gameObject, pieceClone).transform;
                }                
            } 
           else {
               if (i >= m_CfgStorePiece.Count && i < m_pieceList.childCount)
               {
                   tran = m_pieceList.GetChild(i).transform;
                   tran.gameObject.SetActive(false);
               }
               continue;
           }          

            tran.gameObject.SetActive(true);
            tran.name = (i+1).ToString();
            // Added if missing and set to pulse alpha from 0.8 to 0.4 over 1 s. It stays disabled
            // until this cell is chosen as the highlighted piece.
            TweenAlpha tweens = Common.UnityUtils.RequireComponent<TweenAlpha>(tran.gameObject);
            UITextureEx bgTex = tran.GetComponent<UITextureEx>();
            tweens.from = 0.8f;
            tweens.to = 0.4f;
            tweens.duration = 1f;
            tweens.enabled = false;
            
            bgTex.color = Color.white;
            bgTex.SetNormal();
            // Runs after the texture arrives, with the piece id. The current piece turns gray
            // unless getAll is set, in which case it pulses. Later pieces turn gray and then blur
            // after 0.1 s, and earlier pieces stay normal. Example: with curPiece 105, piece 103
            // stays normal, 105 is gray, and 107 is gray, then blurred.
            _LoadTexture(bgTex, StonePath + m_CfgStorePiece[i].texturepath, m_CfgStorePiece[i].id,(index)=>{
                if (hasClosed) return; 
                if (index == Singleton<FloatingStoneManager>.Instance.curPiece)
                {
                    if (!Singleton<FloatingStoneManager>.Instance.getAll)
                    {                        
                        bgTex.SetGray();
                    }else tweens.enabled = true;
                }
                else if (index > Singleton<FloatingStoneManager>.Instance.curPiece)
                {
                    bgTex.SetGray();
                    TimerUtil.SetTimeOut(0.1f, () =>
                    {
                        // The cell may be destroyed during the 0.1 s delay, so the null check
                        // guards the blur.
                        if (bgTex == null) return;
                        bgTex.SetBlur();
                    });
                }
            });
            // The red dot marks a claimable piece reward (CheckReward returns 1).
            tran.Find("redPoint").gameObject.SetActive(Singleton<FloatingStoneManager>.Instance.CheckReward(m_CfgStorePiece[i].id) == 1);
            GameObject obj = tran.Find("Bg").gameObject;
            UIEventListener.Get(obj).ClearAll();
            UIEventListener.Get(obj).parameter = m_CfgStorePiece[i];
            UIEventListener.Get(obj).onClick += OnClick_StonePiece;
            UIToggle toggle = obj.GetComponent<UIToggle>();
            toggle.value = false;
            // Selects the piece whose clues are shown. A claimable piece wins and sets isfirst,
            // which stops all later selection. Inside the current stone, the curPiece cell is
            // selected but isfirst stays 0, so a later claimable piece can still take over. In any
            // other stone, the first cell is selected and pulses.
            if (needupdateCur &&isfirst == 0) { 
                if(Singleton<FloatingStoneManager>.Instance.CheckReward(m_CfgStorePiece[i].id) == 1){
                            UpdateStoneClue(m_CfgStorePiece[i],needwriter);                       
                            toggle.value = true;
                            m_currentPieceObj = obj;
                            isfirst = m_CfgStorePiece[i].id;
                 }
                else if (m_CfgStorePiece[i].stoneid == Singleton<FloatingStoneManager>.Instance.curStone) {
                    if (m_CfgStorePiece[i].id == Singleton<FloatingStoneManager>.Instance.curPiece)
                    {
                        UpdateStoneClue(m_CfgStorePiece[i], needwriter);
                        toggle.value = true;
                        m_currentPieceObj = obj;
                    }
                }
                else if (i == 0)
                {
                    UpdateStoneClue(m_CfgStorePiece[i], needwriter);
                    toggle.value = true;
                    tran.GetComponent<TweenAlpha>().enabled = true;
                    tran.GetComponent<TweenAlpha>().PlayForward();
                    m_currentPieceObj = obj;
                }
                
            }            
        }
        // Lays the grid out again after cells were shown or hidden.
        m_pieceList.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// 更新碎片线索
    /// </summary>
    private void UpdateStoneClue(Database.CfgFloatingPiece cfgStorePiece,bool needwriter = true)
    {
        List<Conditions> m_SaveclueData = Singleton<FloatingStoneManager>.Instance.GetStonePieceAllData(cfgStorePiece.id);
        GameObject clone = null;
        Transform trans = null;
        Transform tt = null;
        Transform condition = null;
        for (int i = 0; i < m_clueList.childCount;i++ )
        {
            m_clueList.GetChild(i).gameObject.SetActive(false);
            Transform t =  m_clueList.GetChild(i).Find("Condition");
            for (int j = 0; j < t.childCount; j++)
            {
                t.GetChild(j).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < m_SaveclueData.Count;i++ ) {
            Database.CfgFloatingClue Clue = Database.CfgFloatingClue.Get((int)m_SaveclueData[i].m_cluesID);
            // Type 1 clues go into group "1" with the main heading; every other type goes into
            // group "2" with the secondary heading.
            string clueName = "1";
            if (Clue.type == 1)
            {
                clueName = "1";
            }
            else clueName = "2";
            // clone is reset to null at the end of each pass, so each clue looks its group up
            // again and creates it only if absent.
            if (m_clueList.FindChild(clueName) != null) clone = m_clueList.FindChild(clueName).gameObject;
            if(clone == null)
               clone = NGUITools.AddChild(m_clueList.gameObject, m_clueClone.gameObject);
            clone.SetActive(true);
            clone.name = clueName;
            clone.transform.FindChild("Name").GetComponent<UILabel>().text =
                Clue.type == 1 ? Locale.TextManager.GetText_S(Locale.TextDef.floating_mainclue) : Locale.TextManager.GetText_S(Locale.TextDef.floating_secondclue);
            trans = clone.transform.FindChild("Clone");
            condition = clone.transform.FindChild("Condition");
            for (int k = 0; k < condition.childCount; k++)
            {
                // Because every line was hidden above, this picks the lines in order and reuses
                // them before any new one is cloned.
                if (!condition.GetChild(k).gameObject.activeSelf) { tt = condition.GetChild(k); break; }
            }
            if (tt == null)   tt = NGUITools.AddChild(condition.gameObject, trans.gameObject).transform;
             // Reset to 1 on each pass, because some states below lower it to 0.5 and the line
             // object is reused.
             tt.GetComponent<TweenAlpha>().from = 1f;
            tt.gameObject.SetActive(true);        
            tt.name = Clue.condid.ToString();
            string colorstr = "";
            if (!m_SaveclueData[i].m_condComplete) colorstr = "[808080]{0}[-]";
            else colorstr = "[312725]{0}[-]";
            // Task clues. A task in state OK is drawn dark with alpha starting at 0.5. A task not
            // in the queue shows the locked text instead of its desc, colored by m_condComplete.
            if (Clue.type == 1 || Clue.type == 7)
            {
                string cluedesc = Clue.desc;
                if (TaskManager.GetInstance().QueryTaskState((int)Clue.condid) == TaskSys.eTaskState.OK)
                {
                    tt.GetComponent<TweenAlpha>().from = 0.5f;
                    colorstr = "[312725]{0}[-]";
                }
                else if (TaskManager.GetInstance().QueryTaskState((int)Clue.condid) == TaskSys.eTaskState.NotInTheQuene)
                { cluedesc = Locale.TextManager.GetText_S(Locale.TextDef.floating_cluelocked); }
                tt.GetComponent<UILabel>().text = string.Format(colorstr, cluedesc);
            }
            else if (Clue.type == 3)
            {
                string cluedesc = Clue.desc;
                Network.Messages.AchieveSchedule dd = null;
                Singleton<AchievementManager>.Instance.DicSchedule.TryGetValue((int)Clue.condid, out dd);
                if (dd != null)
                {
                    float progress = 0f;
                    float clampedProgress = 0f;
                    if (dd.m_scheduleRewardID < dd.m_scheduleCompleteID)
                    {
                        progress = 1f;
                        clampedProgress = 1f;
                    }
                    else
                    {
                        Database.Cfgachievement accomplishment = Database.Cfgachievement.Get((int)dd.m_achieveID);
                        progress = (float)dd.m_scheduleCompleteNum / (float)accomplishment.GetTargetNum(dd.m_scheduleRewardID);
                        progress = ((progress >= 0f) ? progress : 1f);
                        clampedProgress = Mathf.Clamp01(progress);
                    }
                    if (clampedProgress <= 0f)
                    {
                        colorstr = "[808080]{0}[-]";
                    }
                    else if (clampedProgress > 0f && clampedProgress < 1f)
                    {
                        tt.GetComponent<TweenAlpha>().from = 0.5f;
                        colorstr = "[312725]{0}[-]";
                    }
                    else if (clampedProgress == 1f)
                    {
                        colorstr = "[312725]{0}[-]";
                    }
                    tt.GetComponent<UILabel>().text = string.Format(colorstr, Clue.desc);
                }
                else
                {
                    // Logged when the achievement schedule is not in DicSchedule.
                    Debug.LogError("Can't Find ach with Achievement!");
                }  
            }
            tt = null;clone = null;
        }
        // Stacks the groups vertically. Each active line moves both offsets down by its label
        // height plus 2, and each group adds a 10 gap. Example: two 20-high lines in group 1 sit
        // at 0 and -22, and group 2 starts at -44 - 10 = -54. Hidden groups are positioned too and
        // still add the 10 gap.
        int startY = 0;
        int count = 0;
        for (int i = 0; i < m_clueList.childCount;i++ ) {
            m_clueList.GetChild(i).localPosition = new Vector3(0, startY, 0);
            Transform t = m_clueList.GetChild(i).Find("Condition");
            count = 0;
            for (int j = 0; j < t.childCount; j++)
            {
                if (t.GetChild(j).gameObject.activeSelf) {
                    t.GetChild(j).localPosition = new Vector3(0, count, 0);
                    startY -= (t.GetChild(j).GetComponent<UILabel>().height + 2);
                    count -= t.GetChild(j).GetComponent<UILabel>().height +2;
                }
            }
            startY -= 10;
        }
       UpdateGetRward(cfgStorePiece);
    }

    /// <summary>
    /// Each piecereward row is read as {kind, id, value}; kinds 1 and 2 both become items, kind 3
    /// becomes an attribute, and other kinds and null or empty rows are skipped. Example: {3, 5,
    /// 20} becomes attribute key 5 with value +20. It then fills the item, attribute and
    /// unlocked-function sections, hiding any that are empty.
    /// </summary>
    private void UpdateGetRward(Database.CfgFloatingPiece cfgStorePiece)
    {
        GameObject clone = null;
        Transform trans = null;
        List<Goods.ItemInfo> items = new List<ItemInfo>();
        List<Goods.Info> arrtibutes = new List<Info>();
        if (cfgStorePiece.piecereward != null && cfgStorePiece.piecereward.Length > 0)
        {
            for (int i = 0; i < cfgStorePiece.piecereward.Length; i++)
            {
                if (cfgStorePiece.piecereward[i] != null && cfgStorePiece.piecereward[i].Length > 0)
                {
                    int[] t = cfgStorePiece.piecereward[i];
                    switch (t[0])
                    {
                        case 1:
                            Goods.ItemInfo mm = new ItemInfo();
                            mm.m_id = (uint)t[1];
                            mm.m_count = (uint)t[2];
                            items.Add(mm);
                            break;
                        case 2:
                            Goods.ItemInfo prop = new Goods.ItemInfo();                            
                            prop.m_id = (uint)t[1];
                            prop.m_count = (uint)t[2];
                            items.Add(prop);
                            break;
                        case 3:
                            Goods.Info attri = new Info();
                            attri.m_propKey = (byte)t[1];
                            attri.m_propValue = t[2];
                            arrtibutes.Add(attri);
                            break;
                    }
                }
            }
        }
        if (items != null && items.Count > 0)
        {
            m_Items.SetActive(true);
            // Child 0 of the list is the template. Cells past the item count are hidden, and
            // missing cells are cloned from child 0.
            int showItemCount = Mathf.Max(items.Count, m_ItemsList.transform.childCount);
            clone = m_ItemsList.transform.GetChild(0).gameObject;
            trans = null;
            for (int i = 0; i < showItemCount; i++)
            {
                if (i < items.Count)
                {
                    if (i < m_ItemsList.transform.childCount)
                    {
                        trans = m_ItemsList.transform.GetChild(i);
                    }
                    else
                        trans = NGUITools.AddChild(m_ItemsList, clone).transform;
                }
                else
                {
                    if (i >= items.Count && i < m_ItemsList.transform.childCount)
                    {
                        trans = m_ItemsList.transform.GetChild(i).transform; trans.gameObject.SetActive(false);
                    }
                    continue;
                }
                trans.gameObject.SetActive(true);
                if (trans.childCount > 0)
                {
                    // The old content of the cell is removed at once, before ItemSet builds the
                    // new content in the same frame.
                    DestroyImmediate(trans.GetChild(0).gameObject);
                }
                // Ids below 30000 are drawn with SetTipsItem and a count; higher ids are drawn
                // with SetEquip.
                if (items[i].m_id < 30000)
                {
                    ItemSet.SetTipsItem(trans.gameObject, (int)items[i].m_id, items[i].m_count);
                }
                else
                {
                    ItemSet.SetEquip(trans.gameObject, (int)items[i].m_id, true);
                }
            }
            m_ItemsList.GetComponent<UIGrid>().Reposition();


            // The reward state is shown only when the piece has items. Result 1 shows the
            // GetReward button, 0 shows the Geted marker, and -1 hides both.
            int geted = Singleton<FloatingStoneManager>.Instance.CheckReward(cfgStorePiece.id);

            switch (geted)
            {
                case 1:
                    m_getRewardBtn.gameObject.SetActive(true);
                    m_geted.gameObject.SetActive(false);
                    UIEventListener.Get(m_getRewardBtn.gameObject).onClick += OnClick_GetReward;
                    break;
                case 0:
                    m_geted.gameObject.SetActive(true);
                    m_getRewardBtn.gameObject.SetActive(false);
                    break;
                case -1:
                    m_geted.gameObject.SetActive(false);
                    m_getRewardBtn.gameObject.SetActive(false);
                    break;
            }
        }else
        {
            m_Items.SetActive(false);
        }
        if (arrtibutes != null && arrtibutes.Count > 0)
        {
            m_Attribute.SetActive(true);
            // Same reuse and hide pattern as the items list. Each row shows the battle property's
            // desc and the value with a leading "+".
            int showItemCount = Mathf.Max(arrtibutes.Count, m_AttributeList.transform.childCount);
            clone = m_AttributeList.transform.GetChild(0).gameObject;
            trans = null;
            for (int i = 0; i < showItemCount; i++)
            {
                if (i < arrtibutes.Count)
                {
                    if (i < m_AttributeList.transform.childCount)
                    {
                        trans = m_AttributeList.transform.GetChild(i);
                    }
                    else
                        trans = NGUITools.AddChild(m_AttributeList, clone).transform;
                }
                else
                {
                    if (i >= arrtibutes.Count && i < m_AttributeList.transform.childCount)
                    {
                        trans = m_AttributeList.transform.GetChild(i).transform; trans.gameObject.SetActive(false);
                    }
                    continue;
                }
                var info = Database.CfgbattlePropInfo.Get(arrtibutes[i].m_propKey);
                trans.gameObject.SetActive(true);
                trans.Find("Name").GetComponent<UILabel>().text = info.desc;
                trans.Find("Value").GetComponent<UILabel>().text = "+"+arrtibutes[i].m_propValue.ToString();
            }
            m_AttributeList.GetComponent<UIGrid>().Reposition();
        }
        else
        {
            m_Attribute.SetActive(false);
        }
        // A nonzero openfunction shows one menu entry from CfgmainMenu, using the first cell of
        // the list. A missing menu config hides the section.
        if (cfgStorePiece.openfunction != 0)
        {
            m_openMenu.SetActive(true);
            clone = m_openMenuList.transform.GetChild(0).gameObject;
            var menu = Database.CfgmainMenu.Get((int)cfgStorePiece.openfunction);
            if (menu != null)
            {
                ResourceType typ = ResourceType.Acquaintance;
                UISprite spr = clone.transform.Find("Sprite").GetComponent<UISprite>();
                int iconid = menu.icon;
                UIResourPath.SetAllIcon(typ, spr, iconid.ToString());
                clone.transform.Find("Label").GetComponent<UILabel>().text = menu.Name;
            }
            else { m_openMenu.SetActive(false); }
        }
        else
        {
            m_openMenu.SetActive(false);
        }
    }

    /// <summary>
    /// Type 1 returns true when a task with this id is in the TaskManager's TaskHeap; type 2 and
    /// any other type return false.
    /// </summary>
    private bool CheckCule(int type, int id) { 
        bool m = false;
        switch (type)
        { 
            case 1:
                TaskSys.Task task = ((TaskSys.ITaskMangerInternal)Singleton<TaskManager>.Instance).TaskHeap.Find((a) =>
                {
                    if (a.ID == id) return true;
                    return false;
                });
                if (task != null) m = true;
                break;
            case 2:
                break;
        }
        return m;
    }
    /// <summary>
    /// Shows the piece at m_curStoryPage. The title is the stone name plus the 1-based number, so
    /// index 2 gives "#3". A TypeWriter is added once and reset each time so the story text
    /// replays.
    /// </summary>
    private void UpdateStoneStory() {
        Database.CfgFloatingPiece storyData = m_CfgAllStonePiece[m_curStoryPage];
        if (storyData == null) return;
        // Index 0 and no callback: the story picture needs no lock state.
        _LoadTexture(m_storyPic.GetComponent<UITextureEx>(),StonePath+storyData.texturepath, 0);
        m_storyTitle.text = storyData.stonename+"#"+ (m_curStoryPage+1);
        m_storyText.text = storyData.story;
        if (!((NGUIMonoBehaviour)m_storyText).GetComponent<TypeWriter>()) ((Component)m_storyText).gameObject.AddComponent<TypeWriter>();
        ((NGUIMonoBehaviour)m_storyText).GetComponent<TypeWriter>().ResetToBeginning();
    }
    /// <summary>
    /// Manager callback after a reward request. It finds the button and marker again under m_Items
    /// if the references are null, clears isclick so another request can be sent, sets the button
    /// or marker from geted, and rebuilds the piece page.
    /// </summary>
    private void UpdateRewardHandle(bool geted){
        if ((UnityEngine.Object)m_geted == null || (UnityEngine.Object)m_getRewardBtn == null)
        { 
                    UnityEngine.Debug.LogError("m_getRewardBtn  m_geted=null");
                    UnityEngine.Debug.LogError((UnityEngine.Object)m_Items == null);
            m_getRewardBtn = m_Items.transform.FindChild("GetReward");
             m_geted=m_Items.transform.FindChild("Geted");
            
        }
        isclick = false;
        m_geted.gameObject.SetActive(geted);
        m_getRewardBtn.gameObject.SetActive(!geted);
        UpdateOneStone(false, true);
    }
    /// <summary>
    /// Loads asynchronously. When both the widget and a Texture2D are present, the texture is
    /// assigned, recorded in m_dynaUsedTextures, and then the action runs with index. Otherwise the
    /// loaded object is unloaded and the action never runs.
    /// </summary>
    private void _LoadTexture(UITextureEx bgTexture, string path, int index,LoadedTexAction actoin = null)
    {
        TextureLoader.AsyncLoadTexture(path,
        (UnityEngine.Object retObject) =>
        {
            Texture2D tex = retObject as Texture2D;
            if (bgTexture != null && tex != null)
            {
                bgTexture.mainTexture = tex;
                m_dynaUsedTextures.Add(tex);
                if (actoin != null) actoin(index);
            }
            else TextureLoader.UnloadTexture(ref tex);
        }
        , 0);
    }
    /// <summary>
    /// Clears every onFinished handler first so the fade-outs below do not trigger a page switch.
    /// It then fades out all pages and the option bar with no delay, plays the "close" clip at 0.5
    /// s, and closes the scene at 1.5 s.
    /// </summary>
    void OnClick_Close(GameObject go) {
        m_allStonePagetween.onFinished.Clear();
        m_stonePagetween.onFinished.Clear();
        m_stonestoryPagetween.onFinished.Clear();
        m_allStonePagetween.delay = 0;
        m_stonePagetween.delay = 0;
        m_stonestoryPagetween.delay = 0;

        m_allStonePagetween.PlayReverse();
        m_stonePagetween.PlayReverse();
        m_stonestoryPagetween.PlayReverse();
        playAnimationStr = "close";
        TweenAlpha tweener = _rootTransform.Find("Static/Option").GetComponent<TweenAlpha>();
        tweener.enabled = true;
        tweener.delay = 0;
        tweener.PlayReverse();
        TimerUtil.SetTimeOut(0.5f, delegate {  if (m_bookAnimation != null)m_bookAnimation.Play(playAnimationStr);  });

        TimerUtil.SetTimeOut(1.5f, delegate { Close();});
    }
    /// <summary>
    /// Moves the index for the current page type forward, checks the bounds and the lock, and on
    /// rejection restores the index, shows a prompt and returns without flipping. Example: with 5
    /// stones and index 4, the index becomes 5, 5 + 1 &gt; 5, so it is set back to 4. A valid step
    /// calls ShowPage with the same type, so the same page fades out and back in.
    /// </summary>
    void OnClick_NextPage(GameObject go) {
        switch (m_pageType) { 
            case PageType.Piece:
                m_curPiecePage++;
                if (m_curPiecePage + 1 > m_CfgAllstones.Count)
                {
                    m_curPiecePage = m_CfgAllstones.Count - 1;
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_noturnright));
                    return;
                }
                else {
                    // A stone is locked when its stoneid is greater than curStone.
                    if (m_CfgAllstones[m_curPiecePage].stoneid > Singleton<FloatingStoneManager>.Instance.curStone)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_piecelocked));
                        m_curPiecePage--;
                        return;
                    }
                    playAnimationStr = "open_right";
                }
                break;
            case PageType.Stones:
                m_curStonesPage++;
                    if (m_curStonesPage + 1 > m_stonePageCount)
                {
                    m_curStonesPage = m_stonePageCount;
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_noturnright));
                    return;
                }
                playAnimationStr = "open_right";
                break;
            case PageType.StoneStory:
                m_curStoryPage++;
                    if (m_curStoryPage + 1 > m_CfgAllStonePiece.Count)
                {
                    m_curStoryPage = m_CfgAllStonePiece.Count-1;
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_noturnright));
                    return;
                }
                // Stories are readable only for pieces with ids below curPiece.
                if (m_CfgAllStonePiece[m_curStoryPage].id >= Singleton<FloatingStoneManager>.Instance.curPiece)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_storylocked));
                    m_curStoryPage--;
                    return;
                }
                playAnimationStr = "open_right";
                break;
        }
        ShowPage(m_pageType,true,true);       
    }
    /// <summary>
    /// Mirror of OnClick_NextPage, stepping backwards, with the same lock rules and the "open_left"
    /// clip.
    /// </summary>
    void OnClick_PrePage(GameObject go) {

        switch (m_pageType)
        {
            case PageType.Piece:
                m_curPiecePage--;
                    if (m_curPiecePage< 0)
                    {
                        m_curPiecePage = 0;
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_noturnleft));
                        return;
                    }
                    else {
                        if (m_CfgAllstones[m_curPiecePage].stoneid > Singleton<FloatingStoneManager>.Instance.curStone)
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_piecelocked));
                            m_curPiecePage++;
                            return;
                        }
                    playAnimationStr = "open_left";
                    }
                break;
            case PageType.Stones:
                m_curStonesPage--;
                if (m_curStonesPage < 0)
                {
                    m_curStonesPage = 0;
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_noturnleft));
                    return;
                }
                playAnimationStr = "open_left";
                break;
            case PageType.StoneStory:
                m_curStoryPage--;
                if (m_curStoryPage < 0)
                {
                    m_curStoryPage = 0;
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_noturnleft));
                    return;
                }
                else if (m_CfgAllStonePiece[m_curStoryPage].id >= Singleton<FloatingStoneManager>.Instance.curPiece)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_storylocked));
                    m_curStoryPage++;
                    return;
                }
                playAnimationStr = "open_left";
                break;
        }
        ShowPage(m_pageType,true,true);
       
    }
    /// <summary>
    /// Ignored when the grid is already shown. playAnimationStr is set after ShowPage but still
    /// applies, because the clip plays only once the fade-out finishes.
    /// </summary>
    void OnClick_CatalogPage(GameObject go) {


        if (m_pageType == PageType.Stones) return;
        ShowPage(PageType.Stones, true,true);
        playAnimationStr = "open_right";
    }
    /// <summary>
    /// Returns to the piece page for the unchanged m_curPiecePage.
    /// </summary>
    void OnClick_Return(GameObject go) {
       
        ShowPage(PageType.Piece, true, true);
        playAnimationStr = "open_left";
    }

    /// <summary>
    /// Set when a reward request is sent and cleared in UpdateRewardHandle, so repeated clicks
    /// while waiting send nothing.
    /// </summary>
    bool isclick = false;
    void OnClick_GetReward(GameObject go) {
        if (!isclick)
        {
            EventSound.play(30);
            // The piece id comes from the selected cell's listener parameter, set in
            // UpdateOneStone.
            Database.CfgFloatingPiece pieceData = UIEventListener.Get(m_currentPieceObj).parameter as Database.CfgFloatingPiece;
            U2GS_RequestFloatingAward awrad = new U2GS_RequestFloatingAward();
            awrad.m_pieceID = (uint)pieceData.id;
            Networker.sharedInstance.SendMessage(awrad);
            isclick = true;
        }
    }
    /// <summary>
    /// The parameter was set by UpdateStones. Locked stones, whose stoneid is greater than
    /// curStone, only show a prompt; otherwise the stone's index in m_CfgAllstones becomes
    /// m_curPiecePage and the piece page opens.
    /// </summary>
    void OnClick_Stone(GameObject go) {
        EventSound.play((int)Common.ClientGlobal.EventSoundTypeDetailed.Button_Developer_13);
        Database.CfgFloatingPiece pieceData = UIEventListener.Get(go).parameter as Database.CfgFloatingPiece;
        if (pieceData == null) return; 
        if (pieceData.stoneid > Singleton<FloatingStoneManager>.Instance.curStone)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_stonelocked));
            return;
        }
        m_curPiecePage = m_CfgAllstones.IndexOf(pieceData);
        ShowPage(PageType.Piece, true, true);
        playAnimationStr = "open_right";
    }
    /// <summary>
    /// The first click on a piece selects it and shows its clues, and a second click on the same
    /// cell opens its story. A locked piece (id above curPiece) gives a prompt and sets the
    /// previous selection's toggle back on. The branches move the pulsing TweenAlpha on the cell,
    /// the parent of Bg. Example: with curPiece 105 and 101 selected, clicking 103 stops 101 and
    /// pulses 103, and clicking 103 again opens its story.
    /// </summary>
    void OnClick_StonePiece(GameObject go) {
        EventSound.play((int)Common.ClientGlobal.EventSoundTypeDetailed.Button_Developer_13);
        Database.CfgFloatingPiece pieceData = UIEventListener.Get(go).parameter as Database.CfgFloatingPiece;
        if (pieceData == null) return;

        if (pieceData.id > Singleton<FloatingStoneManager>.Instance.curPiece)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_piecelocked));
            if (m_currentPieceObj != null) m_currentPieceObj.GetComponent<UIToggle>().value = true;
            return;
        }
        else if (pieceData.id < Singleton<FloatingStoneManager>.Instance.curPiece && m_currentPieceObj != null && m_currentPieceObj != go)
        {
            m_currentPieceObj.transform.parent.GetComponent<TweenAlpha>().enabled = false;
            m_currentPieceObj.transform.parent.GetComponent<UITexture>().color = Color.white;
            go.transform.parent.GetComponent<TweenAlpha>().enabled = true;
        }
        else if (pieceData.id == Singleton<FloatingStoneManager>.Instance.curPiece && Singleton<FloatingStoneManager>.Instance.getAll)
        {
            //正好是最后一块碎片
            m_currentPieceObj.transform.parent.GetComponent<TweenAlpha>().enabled = false;
            m_currentPieceObj.transform.parent.GetComponent<UITexture>().color = Color.white;

            go.transform.parent.GetComponent<TweenAlpha>().enabled = true;
        }
        else if (m_currentPieceObj != null)
        {
            m_currentPieceObj.transform.parent.GetComponent<TweenAlpha>().enabled = false;
            m_currentPieceObj.transform.parent.GetComponent<UITexture>().color = Color.white;
            go.transform.parent.GetComponent<TweenAlpha>().enabled = false;
            go.transform.parent.GetComponent<UITexture>().color = Color.white;
        }


        if (m_currentPieceObj == go)
        {

            // The story is locked for the current piece and later ones unless getAll is set; then
            // the current piece's story can open too.
            if (pieceData.id >= Singleton<FloatingStoneManager>.Instance.curPiece && !Singleton<FloatingStoneManager>.Instance.getAll)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.floating_storylocked));
                return;
            }
            m_curStoryPage = m_CfgAllStonePiece.IndexOf(pieceData);
            ShowPage(PageType.StoneStory, true, true);
            playAnimationStr = "open_right";
        }
        else
        {
            UpdateStoneClue(pieceData, true);
        }
        // Updated last, so the equality check above compares against the previous selection.
        m_currentPieceObj = go;
    }
}
