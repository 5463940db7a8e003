/*
 * Builds a pop-up picker with emoticons grouped by VIP level, preset sentences from CfgChatCommon,
 * and grids of backpack items, equipment, materials and runes, then forwards clicks to delegates
 * set by the owner. Awake caches the four goods containers and wires every tab and button
 * listener. Start builds the emoticon and sentence lists once and selects the Item page. From then
 * on, OnEnable and tab clicks refill only the current goods grid. The m_delegate array, m_curPage,
 * m_trans, m_toggleItems and m_itemsGO are all indexed by TItemPageType, so those enum values must
 * stay 0 to 3.
 */
using Database;
using Goods;
using Locale;
using Rune;
using System;
using System.Collections.Generic;
using UnityEngine;
using TFace = HTMLUtilities.TFace;
using Common;

public class MailInsertPanel : MonoBehaviour
{
    /// <summary>
    /// Minimum number of slots a goods or rune grid shows, so a near-empty bag still draws a full
    /// page of empty cells.
    /// </summary>
    private const int KMinGridNr = 24;
    private UIEventListener.VoidDelegate _voidDelegateFace;
    private UIEventListener.VoidDelegate _voidDelegateUseful;
    private Transform m_frame;
    private Transform m_frameL;
    private GameObject m_commonItem;

    /// <summary>
    /// Click handlers per goods page, filled through the voidDelegate* properties. Each one is
    /// copied into GoodGrid.OnClick only when its page is refreshed.
    /// </summary>
    private UIEventListener.VoidDelegate[] m_delegate = new UIEventListener.VoidDelegate[4];
    /// <summary>
    /// End means no page has been chosen yet. UpdateCurPage ignores that value until Start sets
    /// Item.
    /// </summary>
    private TItemPageType m_curPage = TItemPageType.End;
    /// <summary>
    /// Grid containers per goods page, indexed by TItemPageType (Item 0, Equipment 1, Rune 2,
    /// Material 3 maps to the Jewel panel).
    /// </summary>
    private Transform[] m_trans = new Transform[4];
    /// <summary>
    /// Tab toggles and the panels they show, kept in parallel so that OnToggleItemChanged can show
    /// each panel from its toggle's value.
    /// </summary>
    private UIToggle[] m_toggleItems = new UIToggle[4];
    private GameObject[] m_itemsGO = new GameObject[4];

    private void Awake()
    {
        // These lookups must run before InitEvent and UpdateCurPage, which index m_trans and clone
        // m_commonItem.
        Transform anchor = this.transform.Find("Anchor");
        m_trans[1] = anchor.Find("EquipmentPanel/Mask/Child");
        m_trans[0] = anchor.Find("ItemsPanel/Mask/Child");
        m_trans[2] = anchor.Find("RunePanel/Mask/Child");
        m_trans[3] = anchor.Find("JewelPanel/Mask/Child");
        m_commonItem = anchor.Find("CommonItem").gameObject;

        InitEvent();
    }

    private void Start()
    {
        // Runs after Awake and after the first OnEnable. The OnEnable refresh does nothing on
        // first activation because m_curPage is still End, so setting Item here and refreshing is
        // what fills the first grid.
        SetFaceDelegate();
        SetCommondDelegate();
        m_curPage = TItemPageType.Item;
        UpdateCurPage();
    }

    private void OnDestroy()
    {
    }

    private void OnEnable()
    {
        // Refills the current goods page each time the panel is shown again, for example after
        // OnCloseInsertPanel deactivated it.
        UpdateCurPage();
    }

    /// <summary>
    /// Registers the listeners. Goods tabs carry a TItemPageType in parameter for OnClickTab, and
    /// type tabs carry a TPageType for OnChangePage.
    /// </summary>
    private void InitEvent()
    {
        // Clicking the frame sprite closes the panel just as the Close button does.
        UIEventListener closeListener = UIEventListener.Get(this.transform.FindChild("Anchor/FrameSprite").gameObject);
        closeListener.onClick = OnCloseInsertPanel;

        UIEventListener closeBtnlistener = UIEventListener.Get(this.transform.FindChild("Anchor/Close").gameObject);
        closeBtnlistener.onClick = OnCloseInsertPanel;

        //tabs
        Transform child = null;
        GameObject goEqui = this.transform.FindChild("Anchor/RightItemsGrid/Equipment").gameObject;
        UIToggle uitEqui;
        if (goEqui)
        {
            UIEventListener tabListener = UIEventListener.Get(goEqui);
            tabListener.onClick = OnClickTab;
            // The parameter is stored as an int and cast back to TItemPageType in OnClickTab.
            tabListener.parameter = (int)TItemPageType.Equipment;
            uitEqui = goEqui.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Equipment] = uitEqui;
        }
        m_itemsGO[(int)TItemPageType.Equipment] = this.transform.FindChild("Anchor/EquipmentPanel").gameObject;

        GameObject goItem = this.transform.FindChild("Anchor/RightItemsGrid/Items").gameObject;
        UIToggle uitItem;
        if (goItem)
        {
            UIEventListener tabListener = UIEventListener.Get(goItem);
            tabListener.onClick = OnClickTab;
            tabListener.parameter = (int)TItemPageType.Item;
            uitItem = goItem.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Item] = uitItem;
        }        
        m_itemsGO[(int)TItemPageType.Item] = this.transform.FindChild("Anchor/ItemsPanel").gameObject;

        GameObject goJewel = this.transform.FindChild("Anchor/RightItemsGrid/Jewel").gameObject;
        UIToggle uitJewel;
        if (goJewel) 
        {
            UIEventListener tabListener = UIEventListener.Get(goJewel);
            tabListener.onClick = OnClickTab;
            // The Jewel tab and panel are bound to the Material page type.
            tabListener.parameter = (int)TItemPageType.Material;
            uitJewel = goJewel.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Material] = uitJewel;
        }        
        m_itemsGO[(int)TItemPageType.Material] = this.transform.FindChild("Anchor/JewelPanel").gameObject;

        GameObject goRune = this.transform.FindChild("Anchor/RightItemsGrid/Rune").gameObject;
        UIToggle uitRune;
        if (goRune)
        {
            UIEventListener tabListener = UIEventListener.Get(goRune);
            tabListener.onClick = OnClickTab;
            tabListener.parameter = (int)TItemPageType.Rune;
            uitRune = goRune.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Rune] = uitRune;
        }        
        m_itemsGO[(int)TItemPageType.Rune] = this.transform.FindChild("Anchor/RunePanel").gameObject;

        GameObject goParent = this.transform.FindChild("Anchor/TypeGrid/Items").gameObject;
        if (goParent) 
        {
            UIEventListener parentListener = UIEventListener.Get(goParent);
            // The assignment with = must come before the += further down on this same object.
            // Reversing the order would replace the page-change handler instead of adding to it.
            parentListener.onClick = OnToggleItemChanged;

        }

        //panels
        child = this.transform.FindChild("Anchor/TypeGrid/Face");
        if (child)
        {
            UIEventListener tabListener = UIEventListener.Get(child.gameObject);
            tabListener.onClick += OnChangePage;
            tabListener.parameter = (int)TPageType.Face;
            // Applies the Face frame layout once at startup, as if the Face tab had been clicked.
            OnChangePage(child.gameObject);
        }

        //item
        child = this.transform.FindChild("Anchor/TypeGrid/Items");
        if (child)
        {
            UIEventListener tabListener = UIEventListener.Get(child.gameObject);
            tabListener.onClick += OnChangePage;
            tabListener.parameter = (int)TPageType.Item;
        }

        child = this.transform.FindChild("Anchor/TypeGrid/Useful");
        if (child)
        {
            UIEventListener tabListener = UIEventListener.Get(child.gameObject);
            tabListener.onClick += OnChangePage;
            tabListener.parameter = (int)TPageType.Common;
        }

        child = this.transform.FindChild("Anchor/TypeGrid/History");
        if (child)
        {
            UIEventListener tabListener = UIEventListener.Get(child.gameObject);
            tabListener.onClick += OnChangePage;
            tabListener.parameter = (int)TPageType.History;
        }
    }

    /// <summary>
    /// Lays out every supported emoticon under FacePanel, grouped by required VIP level in
    /// ascending order with free emoticons last. Each group gets a caption, rows of six icons and a
    /// decoration row. Icons the player's VIP level does not unlock are tinted gray.
    /// </summary>
    private void SetFaceDelegate()
    {
        Transform child = this.transform.Find("Anchor/FacePanel/Mask/Child");
        Transform spSplit = this.transform.Find("Anchor/FacePanel/Mask/Child/Split");
        Transform goBgs = this.transform.Find("Anchor/FacePanel/Mask/fenge/column");
        UIGrid gridFaces = this.transform.Find("Anchor/FacePanel/Mask/fenge/row").GetComponent<UIGrid>();
        GameObject spSprite = this.transform.Find("Anchor/FacePanel/Mask/fenge/sprite").gameObject;
        UIAtlas atlas = UIResourPath.expression;
        Dictionary<string, int> expressionVip = HTMLUtilities.expressionVip;
        Dictionary<string, HTMLUtilities.TFace> supported = HTMLUtilities.supportedFace;

        //sort
        Dictionary<int, List<HTMLUtilities.TFace>> listVips = new Dictionary<int, List<HTMLUtilities.TFace>>();
        foreach(KeyValuePair<string, HTMLUtilities.TFace> tl in supported)
        {
            // Faces with no VIP entry, or an entry of 0, are keyed as 100 so that they sort after
            // every real VIP level. For example, keys 3, 100 and 1 end up ordered 1, 3, 100.
            int vip = 0;
            expressionVip.TryGetValue(tl.Value.m_prefix, out vip);
            if(vip == 0)
            {
                vip = 100;
            }
            List<HTMLUtilities.TFace> faces = null;
            if(!listVips.TryGetValue(vip, out faces))
            {
                faces = new List<TFace>();
                listVips.Add(vip, faces);
            }
            faces.Add(tl.Value);
        }

        List<KeyValuePair<int, List<TFace>>> list = new List<KeyValuePair<int, List<TFace>>>();
        foreach (KeyValuePair<int, List<TFace>> tl in listVips)
        {
            list.Add(tl);
        }
        list.Sort((KeyValuePair<int, List<TFace>> a, KeyValuePair<int, List<TFace>> b) =>
        {           
            // Ascending by VIP key. Subtraction is safe here because the keys are small.
            return a.Key - b.Key;
        });

        int selw = 50;  int selh = 50;
        int _curIndex = 0;     
        // Six icons per row. Horizontally icons are 50 wide plus a 26 gap, so x steps by 76. A
        // full row moves y down by 50 + 28 = 78.
        int _curNum = 6;
        Vector2 postion = Vector2.zero;
        Vector2 itemsize = new Vector2(selw, selh);

        if(spSplit != null)
        {
            // The template caption stays hidden. Copies of it are made per group.
            spSplit.gameObject.SetActive(false);
        }

        int curVip = Singleton<Common.VipManager>.Instance.VipLevel;
        for(int i = 0; i < list.Count; i++)
        {
            KeyValuePair<int, List<TFace>> tl = list[i];
            // Turns the sort key 100 back into 0, so free emoticons get the normal caption and are
            // never grayed.
            int vip = tl.Key == 100 ? 0 : tl.Key;
            if(vip >= 0)
            {
                List<TFace> listFaces = tl.Value;
                if(listFaces.Count == 0)
                {
                    continue;
                }

                //change row
                if (_curIndex != 0)
                {
                    _curIndex = 0;
                    postion.y -= (itemsize.y);
                    postion.x = 0;
                }
                GameObject splitObj = spSplit == null ? null : NGUITools.AddChild(child.gameObject, spSplit.gameObject);
                if (splitObj)
                {
                    splitObj.transform.localPosition = new Vector3(spSplit.localPosition.x, postion.y, 0);
                    splitObj.SetActive(false);
                    UILabel lb = splitObj.GetComponent<UILabel>();
                    if (lb != null)
                    {
                        // Moves below the caption by half of the icon height plus the label
                        // height.
                        postion.y -= (itemsize.y + lb.height) / 2;
                        if (vip > 0)
                        {
                            string vipFormat = TextManager.GetText_S(TextDef.chat_insert_expression_for_vip);
                            lb.text = string.Format(vipFormat, vip);
                        }
                        else
                        {
                            lb.text = TextManager.GetText_S(TextDef.chat_insert_expression_normal);
                        }
                    }
                }
                int rowCount = 1;
                for (int j = 0; j < listFaces.Count; j++)
                {
                    TFace f = listFaces[j];
                    // Gray only when the group's level is above the current VIP level. For
                    // example, with VipLevel 2, group 3 is gray and groups 1 and 0 are white.
                    GameObject faceObj = SetupFace(child, atlas, f, selw, selh, (int)itemsize.x, (int)itemsize.y, vip > curVip ? Color.gray : Color.white);
                    if (faceObj)
                    {
                        faceObj.transform.localPosition = postion;
                        _curIndex++;
                        if (_curIndex >= _curNum)
                        {
                            _curIndex = 0;
                            postion.x = 0;
                            postion.y -= (itemsize.y + 28);
                            // Each completed row adds one decoration sprite to the row grid and
                            // increments rowCount for the background height.
                            rowCount++;

                            GameObject dec = NGUITools.AddChild(gridFaces.gameObject, spSprite);
                            dec.SetActive(true);

                        }
                        else
                        {
                            postion.x += (itemsize.x + 26);
                        }
                    }
                }
                // One more decoration for the group's last (possibly partial) row.
                GameObject go = NGUITools.AddChild(gridFaces.gameObject, spSprite);
                go.SetActive(true);

                gridFaces.repositionNow = true;

                // Background column width grows 78 per row counted in this group and is reapplied
                // to every column child for each group.
                int width = rowCount * (selh + 28);
                for (int k = 0; k < goBgs.childCount; k++)
                {
                    goBgs.GetChild(k).GetComponent<UISprite>().width = width;
                }

            }
        }       
    }

    /// <summary>
    /// Creates one clickable emoticon cell. w and h size the sprite, while selw and selh size the
    /// collider and the selection highlight. The TFace is stored as the listener parameter so that
    /// OnFaceIconClick can recover it.
    /// </summary>
    private GameObject SetupFace(Transform parent, UIAtlas atlas, TFace face, int w, int h, int selw, int selh, Color color)
    {
        if (parent == null || face == null)
        {
            return null;
        }

        GameObject go = NGUITools.AddChild(parent.gameObject);
        go.name = face.m_prefix;
        UISprite sp = go.AddComponent<UISprite>();
        sp.atlas = atlas;
        sp.spriteName = face.m_prefix;
        sp.width = w;
        sp.height = h;
        sp.color = color;
        // Animated faces cycle through the frame names listed for their prefix at 5 frames per
        // second, looping. If no frame list exists, the component is added without frames.
        if (face.m_type != HTMLUtilities.TFaceType.None)
        {
            UISpriteAnimation anim = go.AddComponent<UISpriteAnimation>();
            Dictionary<string, List<string>> prefixSprs = HTMLUtilities.prefixSprs;   
            List<string> lfs = null;
            if(prefixSprs.TryGetValue(face.m_prefix, out lfs))
            {
                anim.SetSprites(lfs);
            }
            anim.snap = false;
            anim.isLoop = true;
            anim.framesPerSecond = anim.isLoop ? 5 : 5;
        }
        BoxCollider colider = go.AddComponent<BoxCollider>();
        colider.size = new Vector3(selw, selh);
        go.AddComponent<TweenColor>();
        // Lets dragging on an icon scroll the enclosing scroll view.
        go.AddComponent<UIDragScrollView>();

        GameObject goSelect = NGUITools.AddChild(go);
        goSelect.name = "Select";
        UISprite spSelect = goSelect.AddComponent<UISprite>();
        UIResourPath.SetAllSprite(ResourceType.Public, spSelect, "Select");
        spSelect.width = selw; spSelect.height = selh;
        // Drawn one depth above the icon so the highlight appears on top when active.
        spSelect.depth = sp.depth + 1;

        UIToggle toggle = go.AddComponent<UIToggle>();
        //toggle
        toggle.group = 23;
        toggle.activeSprite = spSelect;

        UIEventListener listenter = UIEventListener.Get(go);
        listenter.onClick += OnFaceIconClick;
        listenter.parameter = face;
        return go;
    }

    /// <summary>
    /// Fills CommonPanel with one entry per preset sentence. Existing children are reused in order
    /// and extra entries are cloned from m_commonItem. Every entry forwards clicks through
    /// OnSendCommond.
    /// </summary>
    private void SetCommondDelegate()
    {
        Transform child = this.transform.Find("Anchor/CommonPanel/Mask/Child");
        UIGrid grid = child == null ? null : child.GetComponent<UIGrid>();

        CfgChatCommon[] cfgs = CfgChatCommon.GetAll();
        for (int i = 0; i < cfgs.Length; i++)
        {
            GameObject go = null;
            if (i < child.childCount)
            {
                go = child.GetChild(i).gameObject;
            }
            else
            {
                go = GameObject.Instantiate(m_commonItem) as GameObject;
                go.transform.parent = child;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.Euler(0, 0, 0);
                go.transform.localScale = Vector3.one;
            }
            // Three-digit names such as 007 keep the configuration order when names are compared
            // as text.
            go.name = i.ToString("000");
            UIEventListener.Get(go).onClick += OnSendCommond;
            UILabel lbl = go.transform.Find("Text").GetComponent<UILabel>();
            UIResourPath.SetNormalFont(lbl);
            lbl.text = cfgs[i].sentence;

        }
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Fills a goods grid with one GoodGrid per item and pads with empty cells. Cells are reused by
    /// child index, and new ones are created only when more are needed. Existing children are never
    /// removed, so the grid never shrinks.
    /// </summary>
    private void RefresGoods(Transform parentTrans, List<GoodsInfoBase> goods, UIEventListener.VoidDelegate eventDelegate)
    {
        if (parentTrans == null || goods == null)
            return;

        UIGrid grid = parentTrans.GetComponent<UIGrid>();
        if (grid)
        {
            // Cell count is at least KMinGridNr, rounded up to whole rows, and never less than the
            // existing children. For example, 30 goods with maxPerLine 8 gives 30 % 8 = 6, so 32
            // cells. If 40 children already exist, all 40 are kept and 10 are emptied.
            int childCount = goods.Count < KMinGridNr ? KMinGridNr : goods.Count;
            int remainder = childCount % grid.maxPerLine;
            if (remainder > 0)
                childCount += grid.maxPerLine - remainder;
            childCount = childCount < parentTrans.childCount ? parentTrans.childCount : childCount;
            for (int i = 0; i < childCount; i++)
            {               
                GoodGrid goodGrid = null;
                GameObject go = i < parentTrans.childCount ? parentTrans.GetChild(i).gameObject : null;
                if (go == null)
                {
                    goodGrid = GoodGrid.CreateEmpty();
                    Transform child = goodGrid.transform;
                    child.parent = grid.transform;
                    child.localPosition = Vector3.zero;
                    child.localRotation = Quaternion.identity;
                    child.localScale = Vector3.one;
                    goodGrid.gameObject.layer = grid.gameObject.layer;
                }
                else
                {
                    goodGrid = go.GetComponent<GoodGrid>();
                }
                if (i < goods.Count)
                {
                    // Equipment cells are named by instance uid and other goods by their config
                    // id.
                    if (goods[i].GetType() == typeof(EquipInfo))
                    {
                        goodGrid.gameObject.name = goods[i].m_uid.ToString();
                    }
                    else
                    {
                        goodGrid.gameObject.name = goods[i].m_id.ToString();
                    }
                    goodGrid.Set(goods[i]);
                    goodGrid.OnClick = eventDelegate;
                }
                else
                {
                    goodGrid.SetEmpty();
                    goodGrid.gameObject.name = "Empty_" + i;
                }
            }
            grid.repositionNow = true;

            // Scrolls back to the top after a refill, but only when the scroll view's object is
            // active.
            UIScrollView uiScrollView = parentTrans.parent.GetComponent<UIScrollView>();
            if (uiScrollView != null && uiScrollView.gameObject.activeSelf == true)
            {
                uiScrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Same slot logic as RefresGoods, but for runes. A null list is treated as empty and still
    /// shows KMinGridNr empty cells.
    /// </summary>
    private void RefresRune(Transform parentTrans, List<Network.Messages.RuneInfo> runs, UIEventListener.VoidDelegate eventDelegate)
    {
        if (parentTrans == null)
            return;

        UIGrid grid = parentTrans.GetComponent<UIGrid>();
        if (grid)
        {
            int childCount = runs == null ? KMinGridNr : runs.Count < KMinGridNr ? KMinGridNr : runs.Count;
            int remainder = childCount % grid.maxPerLine;
            if (remainder > 0)
                childCount += grid.maxPerLine - remainder;
            childCount = childCount < parentTrans.childCount ? parentTrans.childCount : childCount;
            for (int i = 0; i < childCount; i++)
            {               
                GoodGrid goodGrid = null;
                GameObject go = i < parentTrans.childCount ? parentTrans.GetChild(i).gameObject : null;
                if (go == null)
                {
                    goodGrid = GoodGrid.CreateEmpty();
                    Transform child = goodGrid.transform;
                    child.parent = grid.transform;
                    child.localPosition = Vector3.zero;
                    child.localRotation = Quaternion.identity;
                    child.localScale = Vector3.one;
                    goodGrid.gameObject.layer = grid.gameObject.layer;
                }
                else
                {
                    goodGrid = go.GetComponent<GoodGrid>();
                }
                if (runs != null && i < runs.Count)
                {
                    goodGrid.gameObject.name = runs[i].m_runeUID.ToString();
                    // The cell is built from the rune config looked up by m_runeID, plus the
                    // instance level and bind flag.
                    Cfgrune rune = Cfgrune.Get((int)runs[i].m_runeID);
                    goodGrid.Set(rune, (int)runs[i].m_level);
                    goodGrid.SetBind(runs[i].m_isBind);
                    goodGrid.OnClick = eventDelegate;
                }
                else
                {
                    goodGrid.SetEmpty();
                    goodGrid.gameObject.name = "Empty_" + i;
                }
            }
            grid.repositionNow = true;

            UIScrollView uiScrollView = parentTrans.parent.GetComponent<UIScrollView>();
            if (uiScrollView != null && uiScrollView.gameObject.activeSelf == true)
            {
                uiScrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Collects the data for m_curPage and refills its grid with that page's click delegate. Runes
    /// come from RuneManager. Item, Equipment and Material are copied into one GoodsInfoBase list.
    /// None and End are ignored.
    /// </summary>
    private void UpdateCurPage()
    {
        if (m_curPage == TItemPageType.Rune)
        {
            List<Network.Messages.RuneInfo> listRune = Singleton<RuneManager>.Instance.listRuneInfo;
            RefresRune(m_trans[(int)m_curPage], listRune, m_delegate[(int)m_curPage]);
        }
        else if ((int)m_curPage > (int)TItemPageType.None && (int)m_curPage < (int)TItemPageType.End)
        {
            List<GoodsInfoBase> goods = new List<GoodsInfoBase>();
            switch(m_curPage)
            { 
                case TItemPageType.Item:
                    {
                        List<ItemInfo> items = Singleton<BackpackInfoManager>.Instance.GetItemList();
                        for (int i = 0; i < items.Count; i++)
                        {
                            goods.Add(items[i]);
                        }
                    }
                    break;
                case TItemPageType.Equipment:
                    {
                        List<EquipInfo> items = Singleton<BackpackInfoManager>.Instance.GetEquipList(true);
                        for (int i = 0; i < items.Count; i++)
                        {
                            goods.Add(items[i]);
                        }
                    }
                    break;
                case TItemPageType.Material:
                    {
                        List<GoodsInfoBase> items = Singleton<BackpackInfoManager>.Instance.GetBaseInfo(ContainerType.Item_Location_Material_Bag);
                        for (int i = 0; i < items.Count; i++)
                        {
                            goods.Add(items[i]);
                        }
                    }
                    break;
            }
            RefresGoods(m_trans[(int)m_curPage], goods, m_delegate[(int)m_curPage]);
        }
    }
    /// <summary>
    /// Handler for emoticon clicks. It is only reached for faces the player's VIP level allows.
    /// </summary>
    public UIEventListener.VoidDelegate voidDelegateFace
    {
        set { _voidDelegateFace = value; }
        get { return _voidDelegateFace; }
    }

    /// <summary>
    /// Assigning a delegate after a page was drawn takes effect on that page's cells at its next
    /// refresh.
    /// </summary>
    public UIEventListener.VoidDelegate voidDelegateItem
    {
        set { m_delegate[(int)TItemPageType.Item] = value; }
        get { return m_delegate[(int)TItemPageType.Item]; }
    }

    public UIEventListener.VoidDelegate voidDelegateEqui
    {
        set { m_delegate[(int)TItemPageType.Equipment] = value; }
        get { return m_delegate[(int)TItemPageType.Equipment]; }
    }

    public UIEventListener.VoidDelegate voidDelegateJewel
    {
        set { m_delegate[(int)TItemPageType.Material] = value; }
        get { return m_delegate[(int)TItemPageType.Material]; }
    }

    public UIEventListener.VoidDelegate voidDelegateRune
    {
        set { m_delegate[(int)TItemPageType.Rune] = value; }
        get { return m_delegate[(int)TItemPageType.Rune]; }
    }

    /// <summary>
    /// Handler for preset sentence clicks. It receives the clicked entry object.
    /// </summary>
    public UIEventListener.VoidDelegate voidDelegateUseful
    {
        set { _voidDelegateUseful = value; }
        get { return _voidDelegateUseful; }
    }

    /// <summary>
    /// Switches the background frame: Item and Face use BGSprite, while History and Common use
    /// BGSpriteL. It also rewinds the History or Common scroll view so that the page opens at the
    /// top.
    /// </summary>
    void OnChangePage(GameObject go)
    {
        UIEventListener el = go.GetComponent<UIEventListener>();
        if (el)
        {
            TPageType type = (TPageType)(int)el.parameter;

            //panel frame            
            m_frame = this.transform.FindChild("Anchor/BGSprite");
            m_frameL = this.transform.FindChild("Anchor/BGSpriteL");
            bool isTrue = (type != TPageType.Item && type != TPageType.Face);
            if (m_frame)
            {
                m_frame.gameObject.SetActive(!isTrue);
            }
            if (m_frameL)
            {
                m_frameL.gameObject.SetActive(isTrue);
            }

            //sel
            UIScrollView uiScrollView = null;
            if (type == TPageType.History)
            {
                uiScrollView = this.transform.FindChild("Anchor/HistoryPanel").GetComponent<UIScrollView>();
            }
            else if (type == TPageType.Common)
            {
                uiScrollView = this.transform.FindChild("Anchor/CommonPanel").GetComponent<UIScrollView>();
            }

            if (uiScrollView != null)
            {
                //panel reset
                uiScrollView.ResetPosition();
            }
        }
    }

    void OnSendCommond(GameObject go)
    {
        if (_voidDelegateUseful != null)
        {
            _voidDelegateUseful(go);
        }
    }

    void OnFaceIconClick(GameObject go)
    {
        UIEventListener el = go.GetComponent<UIEventListener>();
        TFace f = el == null ? null : el.parameter as TFace;
        int vip = 0;
        Dictionary<string, int> map = HTMLUtilities.expressionVip;
        // Only faces listed in expressionVip can be locked. Faces missing from the map are always
        // forwarded.
        if (f != null && map.TryGetValue(f.m_prefix, out vip))
        {
            if (vip > Singleton<Common.VipManager>.Instance.VipLevel)
            {
                // A locked face shows a system message with a confirm button and is not forwarded.
                var bi = new ButtonInformation();
                bi.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.chat_insert_expression_cannot_use_), bi, null);
                return;
            }
        }
        if (_voidDelegateFace != null)
        {
            _voidDelegateFace(go);
        }
    }

    void OnClickTab(GameObject go)
    {
        UIEventListener el = go == null ? null : go.GetComponent<UIEventListener>();
        if (el != null)
        {
            TItemPageType type = (TItemPageType)el.parameter;
            // Clicking the already active tab does not refresh the grid.
            if (type != m_curPage)
            {
                m_curPage = type;
                UpdateCurPage();
            }
        }

    }
    /// <summary>
    /// Shows each goods panel whose tab toggle is on and hides the rest. It runs on the Items
    /// type-tab click.
    /// </summary>
    void OnToggleItemChanged(GameObject go)
    {
        for (int i = 0; i < (int)TItemPageType.End; i++)
        {
            if (m_toggleItems[i] != null && m_itemsGO[i])
            {
                m_itemsGO[i].SetActive(m_toggleItems[i].value);
            }
        }
    }

    private void OnCloseInsertPanel(GameObject go)
    {
        // Only deactivates the panel. Reactivating it goes through OnEnable, which refreshes the
        // current page.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The numeric values index the four-element arrays, and End doubles as their count.
    /// </summary>
    private enum TItemPageType
    {
        None = -1,
        Item,
        Equipment,
        Rune,
        Material,
        End
    }

    /// <summary>
    /// Stored in type-tab listener parameters and read back in OnChangePage.
    /// </summary>
    private enum TPageType
    {
        Face,
        History,
        Item,
        Common,
    }
}
