/*
 * Builds and runs a dropdown list on a GameObject that carries a UISprite button. SetOptions
 * accepts either strings or ready-made GameObjects and turns them into a clipped, vertically
 * scrolling one-column grid placed above, below, left or right of the button. The string overload
 * builds each row, a thin separator sprite named Background plus a Label, and passes the rows to
 * the GameObject overload. That overload clears any earlier list, then runs SetupPopupList,
 * SetupBackgound, SetupGrid, SetupList and SetupOptios in that order, because each step reads
 * sizes or objects the one before it stored in fields. A button click toggles the list open or
 * closed, and a row click selects that row by index, moves its highlight, calls the changed
 * delegate and closes the list.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

public class PopupList : MonoBehaviour
{
    /// <summary>
    /// Strings that Awake passes to SetOptions together with expanding; a null or empty list makes
    /// SetOptions return false and nothing is built.
    /// </summary>
    public List<string> items;
    public Expanding expanding;
    /// <summary>
    /// Spacing in pixels used in several places: added to the button height, to each grid cell
    /// height, to the visible height of each row, and as the left inset of the highlight sprites.
    /// </summary>
    public int offset = 3;
    string m_defaultItemBg    = "Line_V_1";
    string m_selectItem       = "Base_Bg4_0";
    string m_defaultBg        = "Bg_1";

    string m_chooseBgSpr = "Bg_Select_0";
    string m_chooseSpr = "Select_0";
    /// <summary>
    /// OnSelectItem gives the selected row's Label labelcolor and every other row's Label
    /// labelselectcolor.
    /// </summary>
    Color labelcolor = new Color(95f / 255f, 62f / 255f, 33f / 255f);
    Color labelselectcolor = new Color(95f / 255f, 62f / 255f, 33f / 255f);

    public enum Expanding
    {
        Up,
        Down,
        Left,
        Right,
    }

    public delegate void OnChangedOptionDelegate(int index, GameObject option);

    OnChangedOptionDelegate m_onChanged;

    UIPanel      m_panel;
    UIGrid       m_grid;
    UIScrollView m_scroll;
    BoxCollider  m_boxCollider;
    UISprite     m_background;
    UISprite     m_buttonSpr;

    Transform m_popupList;

    Transform m_options;

    /// <summary>
    /// Bounds of the first row only; every grid cell, row collider and the clip width use this one
    /// size.
    /// </summary>
    Vector3 m_itemSize;
    /// <summary>
    /// Only y is read, as extra height added to the visible list height in SetupBackgound.
    /// </summary>
    Vector2 m_offset  = new Vector2(12, 18);
    int     m_itemCount;
    /// <summary>
    /// Last index given to OnSelectItem, stored as given even when it is out of range.
    /// </summary>
    int     m_select;

    /// <summary>
    /// Set by OnOpen and cleared by OnClose; OnOptionDelegate reads it to decide whether a button
    /// click opens or closes the list.
    /// </summary>
    bool m_bOpened;
    bool m_enable = true;

    /// <summary>
    /// End states stored by InitTweenPosition: open is the current placement at full scale, closed
    /// is shifted half the background size toward the button and flattened along the expand axis.
    /// </summary>
    Vector3 m_opendEndPosition;
    Vector3 m_closeEndPosition;
    Vector3 m_opendEndScale;
    Vector3 m_closeEndScale;

    TweenPosition m_tp;
    float m_tweenTime = 0.12f;

    // Use this for initialization
    void Awake()
    {
        // Builds the list from the Inspector fields on wake, so the button UISprite must already
        // be on this GameObject.
        SetOptions(items, expanding);
    }

    public OnChangedOptionDelegate changed
    {
        get { return m_onChanged; }
        set { m_onChanged = value; }
    }

    public int value
    {
        get
        {
            return m_select;
        }
        set
        {
            // Out-of-range values fall back to row 0 instead of being rejected; with 4 rows, both
            // value = 4 and value = -1 select row 0. Both paths notify changed.
            if (value >= m_itemCount || value < 0)
            {
                OnSelectItem(0);
                return;
            }
            OnSelectItem(value);
        }
    }

    /// <summary>
    /// When false, button clicks are ignored, but selection through value or SetSelect still works.
    /// </summary>
    public bool enable
    {
        get { return m_enable; }
        set { m_enable = value; }
    }

    /// <summary>
    /// 初始化选项
    /// </summary>
    /// <param name="items">选项</param>
    /// <param name="ex">弹出方位</param>
    /// <param name="background">选项背景</param>
    public bool SetOptions(List<string> items, Expanding ex, UISprite background = null, int defaultSel = 0, bool showChoose = true)
    {
        // The button sprite supplies the default row width, the base depth and, in SetupBackgound,
        // the list placement; without it nothing is built.
        m_buttonSpr = transform.GetComponent<UISprite>();
        if (m_buttonSpr == null)
        {
            ULogFile.sharedInstance.LogError("Need uisprite");
            return false;
        }


        if (items == null || items.Count == 0)
        {
            return false;
        }

        Vector2 area2;
        // Row width follows the given background sprite when there is one, otherwise the button
        // width.
        area2.x = background == null ? m_buttonSpr.width * 1.0f : background.width;
        area2.y = m_buttonSpr.height + offset;

        #region change list to gameobject 
        List<GameObject> itemsLst = new List<GameObject>();
        for (int i = 0; i < items.Count; i++ )
        {
            // Each row is a bare GameObject named after its text until SetupOptios renames it to
            // its index.
            GameObject bg = new GameObject();
            bg.name = items[i];
            bg.transform.localPosition = Vector3.zero;
            bg.transform.localScale = Vector3.one;

            // The child named Background is a 2-pixel separator 24 units below the row centre;
            // SetupOptios looks for this exact name and puts the click collider on it.
            GameObject uiLine = NGUITools.AddChild(bg);
            uiLine.name = "Background";
            UISprite uisprite = NGUITools.AddMissingComponent<UISprite>(uiLine);
            uisprite.atlas = UIResourPath.MonsterManualAtlas;
            uisprite.spriteName = m_defaultItemBg;
            uisprite.type = UIBasicSprite.Type.Sliced;
            uisprite.depth = m_buttonSpr.depth + 1;
            uisprite.width = (int)area2.x;
            uisprite.height = 2;
            uisprite.transform.localPosition = new Vector3(0, -24, 0);

            GameObject tmp = NGUITools.AddChild(bg);
            tmp.name = "Label";
            UILabel label = NGUITools.AddMissingComponent<UILabel>(tmp);
            UIResourPath.SetNormalFont(label, FontStyle.Normal);            
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
            label.text = items[i];
            // The label is drawn 10 depth steps above the separator so it stays on top;
            // OnSelectItem finds it by the name Label to recolour it.
            label.depth = uisprite.depth + 10;
            itemsLst.Add(bg);
        }

        #endregion
        // The result is not checked; the only failure that overload reports is a null or empty
        // list, which is ruled out here.
        SetOptions(itemsLst, ex, background, defaultSel, showChoose);
        return true;
    }

    /// <summary>
    /// 初始化选项
    /// </summary>
    /// <param name="items">选项</param>
    /// <param name="ex">弹出方位</param>
    /// <param name="backgound">选项背景</param>
    public bool SetOptions(List<GameObject> items, Expanding ex, UISprite backgound = null, int defaultSel = 0, bool showChoose = true)
    {
        if (items == null || items.Count == 0)
        {
            return false;
        }

        // Destroys the previous PopupList subtree so SetOptions can be called again with a new
        // item set.
        Clear();
        // Order matters: SetupPopupList measures m_itemSize and creates m_background,
        // SetupBackgound sizes it, SetupList clips to that size, and SetupOptios needs the m_grid
        // that SetupGrid creates.
        SetupPopupList(items);
        SetupBackgound(backgound, ex);
        SetupGrid();
        SetupList();
        SetupOptios(items, showChoose);

        // Tween end states are taken from the final placement and background size set by the steps
        // above.
        InitTweenPosition(m_background.localSize, ex);
        // Repositioning the grid and resetting the scroll lay the new rows out from the top.
        m_grid.repositionNow = true;
        m_scroll.ResetPosition();

        // Selects defaultSel and fires changed during setup; an out-of-range defaultSel highlights
        // no row and skips the callback.
        OnSelectItem(defaultSel);

        // Plain assignment replaces any earlier click handler on the button, so repeated
        // SetOptions calls do not stack handlers.
        UIEventListener.Get(this.gameObject).onClick = OnOption;

        m_popupList.gameObject.SetActive(false);

        // OnClose also clears m_bOpened and disables the blocking collider, so the list always
        // starts closed.
        OnClose();

        return true;
    }

    /// <summary>
    /// Unlike the value setter, passes idx through unchecked; isNotify false moves the highlight
    /// without calling changed.
    /// </summary>
    public void SetSelect(int idx, bool isNotify = true)
    {
        OnSelectItem(idx, isNotify);
    }

    /// <summary>
    /// Adds two sprites to a row, ChooseBg behind and Choose in front, both pushed to the row's
    /// left edge; OnSelectItem later shows Choose only on the selected row. Sprites that are passed
    /// in are copied; otherwise defaults are sized from their atlas sprite data.
    /// </summary>
    void AddChoose(Transform parent, UISprite chooseBg = null, UISprite choose = null, int parentDepth = 0)
    {
        GameObject bgchoose = NGUITools.AddChild(parent.gameObject);
        bgchoose.name = "ChooseBg";
        UISprite bgUi = NGUITools.AddMissingComponent<UISprite>(bgchoose);


        //选中图层
        GameObject uichoose = NGUITools.AddChild(parent.gameObject);
        uichoose.name = "Choose";
        UISprite uiUi = NGUITools.AddMissingComponent<UISprite>(uichoose);
        // v.x is the row width, used below to move both sprites to the row's left edge.
        Vector2 v = NGUIMath.CalculateRelativeWidgetBounds(parent).size;
        if (chooseBg == null)
        {
            bgUi.atlas = UIResourPath.MonsterManualAtlas;
            bgUi.spriteName = m_chooseBgSpr;
            bgUi.type = UIBasicSprite.Type.Sliced;
            bgUi.depth = parentDepth + 1;
            if (bgUi.atlas != null)
            {
                UISpriteData data = bgUi.atlas.GetSprite(bgUi.spriteName);
                if (data != null)
                {
                    bgUi.width = data.width;
                    bgUi.height = data.height;
                }
            }

        }
        else
        {
            bgUi.atlas = chooseBg.atlas;
            bgUi.spriteName = chooseBg.spriteName;
            bgUi.width = chooseBg.width;
            bgUi.height = chooseBg.height;
            bgUi.type = chooseBg.type;
            bgUi.depth = chooseBg.depth;
        }

        if (choose == null)
        {
            UIResourPath.SetAllSprite(ResourceType.Public, uiUi, m_chooseSpr);
            uiUi.atlas = UIResourPath.public1Atlas;
            uiUi.type = UIBasicSprite.Type.Sliced;
            uiUi.depth = parentDepth + 2;
            if (uiUi.atlas != null)
            {
                UISpriteData data = uiUi.atlas.GetSprite(uiUi.spriteName);
                if (data != null)
                {
                    uiUi.width  = data.width;
                    uiUi.height = data.height;
                }
            }

        }
        else
        {
            uiUi.atlas = choose.atlas;
            uiUi.spriteName = choose.spriteName;
            uiUi.width = choose.width;
            uiUi.height = choose.height;
            uiUi.type = choose.type;
            uiUi.depth = choose.depth;
        }

        // Choose is centred inside ChooseBg: offset plus half their width difference. With offset
        // 3, a ChooseBg 40 wide and a Choose 20 wide, this gives 3 + 10 = 13.
        int intervalWidth = offset;
        if (bgUi != null)
        {
            intervalWidth += (bgUi.width - uiUi.width) / 2;
        }

        // -(v.x/2 - w/2) puts a sprite's left edge on the row's left edge. For a row 200 wide and
        // a Choose 20 wide: -(100 - 10) + 13 = -77.
        uichoose.transform.localPosition = new Vector3(-(v.x / 2f - uiUi.width / 2) + intervalWidth, 0);
        bgchoose.transform.localPosition = new Vector3(-(v.x / 2f - bgUi.width / 2) + offset, 0);
    }


    /// <summary>
    /// 列表
    /// </summary>
    /// <param name="items"></param>
    void SetupPopupList(List<GameObject> items)
    {
        // Only the first row is measured; m_itemCount is kept for the range checks in OnSelectItem
        // and the value setter.
        m_itemSize = NGUIMath.CalculateRelativeWidgetBounds(items[0].transform).size;
        m_itemCount = items.Count;

        // Builds the hierarchy List > PopupList > {Options, background}; Clear destroys PopupList,
        // and SetupList later gives List its own panel.
        GameObject list = NGUITools.AddChild(gameObject);
        list.name = "List";
        m_popupList = NGUITools.AddChild(list).transform;
        m_popupList.name = "PopupList";

        m_options = NGUITools.AddChild(m_popupList.gameObject).transform;
        m_options.name = "Options";

        Transform background = NGUITools.AddChild(m_popupList.gameObject).transform;
        background.name = "background";
        m_background = NGUITools.AddMissingComponent<UISprite>(background.gameObject);
    }

    void SetupBackgound(UISprite background, Expanding ex)
    {
        Vector2 area = m_buttonSpr.localSize;

        if (background == null)
        {
            // The default background is one row wide and eight button heights tall; the height is
            // then cut down below.
            m_background.width = (int)(m_itemSize.x);
            m_background.height = (int)(area.y * 8);
            m_background.atlas = UIResourPath.MonsterManualAtlas;
            m_background.spriteName = m_defaultBg;
            m_background.type = UIBasicSprite.Type.Advanced;
            m_background.leftType = UIBasicSprite.AdvancedType.Tiled;
            m_background.rightType = UIBasicSprite.AdvancedType.Tiled;
            m_background.bottomType = UIBasicSprite.AdvancedType.Tiled;
            m_background.topType = UIBasicSprite.AdvancedType.Tiled;
            m_background.depth = m_buttonSpr.depth;
        }
        else
        {
            m_background.width = background.width;
            m_background.height = background.height;
            m_background.atlas = background.atlas;
            m_background.spriteName = background.spriteName;
            m_background.type = background.type;
            m_background.depth = background.depth;
        }

        Vector2 area2 = m_background.localSize;
        // Visible height covers at most three rows: min(count, 3) × (row height + offset) +
        // m_offset.y, used only when it is smaller than the background. For rows 30 high, offset 3
        // and 5 items: 3 × 33 + 18 = 117.
        float area3 = (m_itemCount >= 3 ? 3 : m_itemCount) * (m_itemSize.y + offset) + m_offset.y;

        if (area3 < area2.y)
        {
            area2.y = area3;
        }

        m_background.width = (int)area2.x;
        m_background.height = (int)area2.y;

        // A collider twice the screen size in UI units sits on the background; while it is
        // enabled, which is only while the list is open, clicks that reach it close the list.
        m_boxCollider = NGUITools.AddMissingComponent<BoxCollider>(m_background.gameObject);
        float adjust = UIRoot.GetPixelSizeAdjustment(gameObject);
        m_boxCollider.size = new Vector3(ScreenTool.width * adjust * 2.0f, ScreenTool.height * adjust * 2.0f);
        m_boxCollider.enabled = false;
        m_boxCollider.isTrigger = false;

        // The background is recreated on every SetOptions, so this += adds one handler per new
        // background.
        UIEventListener.Get(m_background.gameObject).onClick += OnClose;

        // Places the list centre just outside the button, at half the list size plus half the
        // button size along the chosen axis. For Down, with a list 117 high and a button 40 high,
        // y = -78.5.
        switch (ex)
        {
            case Expanding.Up:
                m_popupList.localPosition = new Vector3(0, area2.y / 2f + area.y / 2f);
                break;
            case Expanding.Down:
                m_popupList.localPosition = new Vector3(0, -(area2.y / 2f + area.y / 2f));
                break;
            case Expanding.Left:
                m_popupList.localPosition = new Vector3(-(area2.x / 2f + area.x / 2f), 0);
                break;
            case Expanding.Right:
                m_popupList.localPosition = new Vector3(area2.x / 2f + area.x / 2f, 0);
                break;
        }
    }

    void SetupGrid()
    {
        GameObject list = NGUITools.AddChild(m_options.gameObject);
        list.name = "Grid";
        m_grid = NGUITools.AddMissingComponent<UIGrid>(list);
        // sorted orders the children by name, and SetupOptios sets each name to the row index.
        m_grid.sorted = true;
        m_grid.cellWidth = m_itemSize.x;
        m_grid.cellHeight = m_itemSize.y + offset;
        m_grid.maxPerLine = 1;
    }

    void SetupList()
    {
        Vector2 area = m_background.localSize;

        // The options panel soft-clips to the row width and the background height and scrolls
        // vertically; disableDragIfFits stops dragging when all rows fit.
        m_panel = NGUITools.AddMissingComponent<UIPanel>(m_options.gameObject);
        m_scroll = NGUITools.AddMissingComponent<UIScrollView>(m_options.gameObject);
        m_panel.clipping = UIDrawCall.Clipping.SoftClip;
        m_panel.baseClipRegion = new Vector4(0, 0, m_itemSize.x, area.y);
        m_panel.depth = m_background.depth + 10;
        // List gets a panel one depth below the options panel, so the background it draws stays
        // under the clipped rows.
        NGUITools.AddMissingComponent<UIPanel>(m_popupList.parent.gameObject).depth = m_panel.depth - 1;
        m_scroll.disableDragIfFits = true;
        m_scroll.movement = UIScrollView.Movement.Vertical;
        
    }

    void SetupOptios(List<GameObject> items, bool showChoose = true)
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Each row is moved under the grid and renamed to its index; OnSelectItem parses that
            // name back with Convert.ToInt32, so the names must stay numeric.
            items[i].transform.parent = m_grid.transform;
            items[i].transform.localPosition = Vector3.zero;
            items[i].transform.localScale = Vector3.one;

            items[i].transform.name = i.ToString();

            // Rows from the string overload already have a Background separator; rows without one
            // get a new child with a default separator. The click collider and listener go on this
            // child, not on the row.
            Transform trans = items[i].transform.FindChild("Background");

            UISprite uisprite = trans == null ? null : trans.GetComponent<UISprite>();
            // Depth sits one above an existing separator, or two above the list background when
            // there is none; the highlight sprites build on this value.
            int depth = uisprite == null ? m_background.depth + 2 : uisprite.depth + 1;
            if (trans == null)
            {
                trans = NGUITools.AddChild(items[i]).transform;
            }

            if (uisprite == null)
            {
                uisprite = NGUITools.AddMissingComponent<UISprite>(trans.gameObject);
                uisprite.width = (int)m_itemSize.x;
                uisprite.height = 2;
                uisprite.atlas = UIResourPath.MonsterManualAtlas;
                uisprite.spriteName = m_defaultItemBg;
                uisprite.type = UIBasicSprite.Type.Sliced;
            }
            uisprite.depth = depth;

            BoxCollider btn_bc = NGUITools.AddMissingComponent<BoxCollider>(trans.gameObject);
            btn_bc.size = new Vector3(m_itemSize.x, m_itemSize.y, 0);
            // The collider covers a full row, with its centre raised half a row height from the
            // Background child's origin.
            btn_bc.center = new Vector3(0, m_itemSize.y / 2f, 0);
            btn_bc.isTrigger = true;

            UIEventListener btnListener = UIEventListener.Get(trans.gameObject);
            // The row index travels on the listener's parameter; OnSelectOption reads it back to
            // select the row.
            btnListener.parameter = i;
            btnListener.onClick += OnSelectOption;

            // Lets drags that start on a row scroll the list.
            NGUITools.AddMissingComponent<UIDragScrollView>(trans.gameObject);
            if (showChoose)
            {
                AddChoose(items[i].transform, null, null, depth);
            }
        }
    }

    void InitTweenPosition(Vector2 area, Expanding ex)
    {
        if (m_popupList != null)
        {
            // Only stores the end states; the open end is the current placement at full scale.
            m_opendEndPosition = m_popupList.localPosition;
            m_opendEndScale = new Vector3(1, 1, 1);
            m_closeEndPosition = m_opendEndPosition;
            switch (ex)
            {
                case Expanding.Up:
                    m_closeEndPosition.y -= area.y / 2f;
                    m_closeEndScale = new Vector3(1, 0, 1);
                    break;
                case Expanding.Down:
                    m_closeEndPosition.y += area.y / 2f;
                    m_closeEndScale = new Vector3(1, 0, 1);
                    break;
                case Expanding.Left:
                    m_closeEndPosition.x -= area.x / 2f;
                    m_closeEndScale = new Vector3(0, 1, 1);
                    break;
                case Expanding.Right:
                    m_closeEndPosition.x += area.x / 2f;
                    m_closeEndScale = new Vector3(0, 1, 1);
                    break;
            }
        }
    }

    void Clear()
    {
        if (m_popupList != null)
        {
            // SetOptions replaces the grid, scroll, options and background references right after
            // this call.
            Destroy(m_popupList.gameObject);
            m_popupList = null;
        }

        m_grid = null;
        m_scroll = null;
    }

    /// <summary>
    /// Walks every grid child and compares idx with the child's numeric name. On the matching row
    /// it shows Choose and sets the label colour; rows without a Choose child are left untouched.
    /// curSelect ends as the matching row, or null when none matches.
    /// </summary>
    void OnSelectItem(int idx, bool isNotify = true)
    {
        m_select = idx;

        GameObject curSelect = null;

        if (m_options != null)
        {
            Transform grid = m_options.FindChild("Grid");
            if (grid != null)
            {
                for (int i = 0; i < grid.childCount; i++)
                {
                    GameObject item = grid.GetChild(i).gameObject;
                    bool compare = idx == Convert.ToInt32(item.name);
                    Transform choose = item == null ? null : item.transform.FindChild("Choose");
                    if (choose != null)
                    {
                        choose.gameObject.SetActive(compare);
                            if (item.transform.FindChild("Label") != null)
                            {
                               item.transform.FindChild("Label").GetComponent<UILabel>().color = compare ? labelcolor : labelselectcolor;
                            }
                    }
                    if (compare)
                    {
                        curSelect = item;
                    }
                }
            }
        }
        // changed fires only for in-range indices; an out-of-range index still updates m_select
        // and hides every highlight, with no callback.
        if (isNotify && m_onChanged != null && idx >= 0 && idx < m_itemCount)
        {

            m_onChanged(idx, curSelect);
        }
    }

    void OnSelectOption(GameObject go)
    {
        // Row click: reads the index stored on the clicked listener and selects that row with
        // notification, then plays a sound and closes the list.
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener != null)
        {
            int idx = (int)listener.parameter;
            OnSelectItem(idx, true);
        }
        EventSound.play(13);
        OnClose();
    }

    /// <summary>
    /// 按钮点击
    /// </summary>
    /// <param name="go"></param>
    public void OnOption(GameObject go)
    {
        // The clicked object is ignored; every click goes through the enable and open checks.
        OnOptionDelegate();
    }

    void OnOptionDelegate()
    {
        if (!m_enable) return;
        if (m_bOpened)
        {
            OnClose();
            return;
        }
        OnOpen();        
    }

    /// <summary>
    /// 选项重置
    /// </summary>
    void ResetPosition()
    {
        // Unhooks itself from m_tp's onFinished so it runs once per hookup, then re-lays out the
        // grid and scrolls back to the top.
        if (m_tp != null)
        {
            EventDelegate.Remove(m_tp.onFinished, ResetPosition);
        }

        if (m_options != null)
        {
            UIScrollView scroll = m_options.GetComponent<UIScrollView>();
            UIGrid grid = m_options.GetComponentInChildren<UIGrid>();
            if (grid != null)
            {
                grid.repositionNow = true;
            }
            if (scroll != null)
            {
                scroll.ResetPosition();
            }
        }
    }

    /// <summary>
    /// 打开选项
    /// </summary>
    void OnOpen()
    {
        m_bOpened = true;
        if (m_boxCollider != null)
        {
            // The full-screen collider is enabled before the list is shown, so clicks outside the
            // rows close it.
            m_boxCollider.enabled = true;
        }
        if (m_scroll != null)
        {
            m_scroll.movement = UIScrollView.Movement.Vertical;
        }

        if (m_popupList != null)
        {
            m_popupList.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭选项
    /// </summary>
    /// <param name="go"></param>
    void OnClose(GameObject go = null)
    {
        // The GameObject parameter fits the background's click handler; closing only hides the
        // list and disables the collider.
        m_bOpened = false;
        if (m_boxCollider != null)
        {
            m_boxCollider.enabled = false;
        }

        if (m_popupList != null)
        {
            m_popupList.gameObject.SetActive(false);
        }
    }
}
