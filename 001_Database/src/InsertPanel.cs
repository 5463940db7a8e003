/*
 * Builds and drives a chat insert panel with four pages: emoticon faces, backpack goods, stock
 * phrases and recent chat history. Open finds or creates the panel. Once the UI resource loads,
 * OnUIResLoaded binds the goods containers and tab handlers, and ResetDeleget then fills every
 * page from the expression tables, the phrase config, the stored history list and the backpack.
 * Clicks flow back out through three public delegates: OnClickText for a phrase, OnClickNode for a
 * face or a goods cell, and OnClickHistory for a past message. The arrays indexed by
 * TItemPageType, together with m_curPage, form the shared state that tab clicks and UpdateCurPage
 * read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Database;
using Common;
using Text = System.Text;
using Goods;
using Locale;

public class InsertPanel : UIScene
{
    private const int KMinGridNr = 24;        //grid最小数量，用于显示格子

    #region  成员字段：2个Transform、1个GameObject

    Transform m_frame;
    Transform m_frameL;
    GameObject m_commonItem;

    #endregion

    #region 静态方法：打开、关闭面板

    /// <summary>
    /// Reuses an existing InsertPanel when one is found and reactivates it; otherwise it opens a
    /// new one from the prefab path. The delegates are not touched here, so values set on an
    /// earlier open stay on a reused panel.
    /// </summary>
    public static InsertPanel Open()
    {
        InsertPanel panel = UIManager.Instance.FindUISceneByType<InsertPanel>(false);
        if (panel == null)
            panel = UIManager.Instance.OpenScene<InsertPanel>("UI/Panel/ChatSystem/InsertPanel", false, true);
        else
            panel.gameObject.SetActive(true);

        return panel;
    }

    /// <summary>
    /// Does nothing when no panel is found, so a second call after closing has no effect.
    /// </summary>
    public static void Close()
    {
        InsertPanel panel = UIManager.Instance.FindUISceneByType<InsertPanel>(false);
        if (panel != null)
            UIManager.Instance.CloseScene(panel, true);
    }

    #endregion

    #region  界面初始化：控件和事件的绑定

    /// <summary>
    /// Runs once the prefab is loaded and must finish before ResetDeleget, because RefresGoods
    /// reads m_trans and SetCommondDelegate clones m_commonItem, and both are set here.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        //绑定控件
        Transform trans = rootTransform.Find("Anchor");

        // Each goods page stores the grid parent it fills; the Material slot points at JewelPanel,
        // matching the Jewel tab that InitEvent binds to Material.
        m_trans[(int)TItemPageType.Equipment] = trans.Find("RightItems/EquipmentPanel/Mask/Child");
        m_trans[(int)TItemPageType.Item] = trans.Find("RightItems/ItemsPanel/Mask/Child");
        m_trans[(int)TItemPageType.Rune] = trans.Find("RightItems/RunePanel/Mask/Child");
        m_trans[(int)TItemPageType.Material] = trans.Find("RightItems/JewelPanel/Mask/Child");
            
        m_commonItem = trans.Find("CommonItem").gameObject;

        //绑定事件
        m_curPage = TItemPageType.Item;
        // m_curPage is set to Item just before this, so the first UpdateCurPage shows the item bag
        // rather than the End value the field starts with.
        InitEvent();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    #endregion

    #region  成员方法：显示、关闭、事件触发

    /// <summary>
    /// Refills all four pages in one pass. Call it after OnUIResLoaded, and after SetHistorys if
    /// the history page should show the new list, since SetHistoryDelegate reads m_historyChat at
    /// call time.
    /// </summary>
    public void ResetDeleget()
    {
        //设置表情面板
        SetFaceDelegate();
        //设置常用语面板
        SetCommondDelegate();
        //设置最近浏览面板
        SetHistoryDelegate();
        //刷新Item类型的显示
        UpdateCurPage();
    }

    /// <summary>
    /// A null list is ignored, leaving the previous history (initially empty) in place; a non-null
    /// list is kept by reference.
    /// </summary>
    public void SetHistorys(List<List<ChatNode>> historys) { if (historys != null) m_historyChat = historys; }

    /// <summary>
    /// 初始化 
    /// </summary>
    void InitEvent()
    {
        // Both the background frame and the close button route to Close.
        UIEventListener.Get(rootTransform.FindChild("Anchor/FrameSprite").gameObject).onClick = OnCloseInsertPanel;
        UIEventListener.Get(rootTransform.FindChild("Anchor/Close").gameObject).onClick = OnCloseInsertPanel;

        //初始化物品格子的toggle
        GameObject togObj;
        UIToggle tog;

        //装备按钮
        togObj = rootTransform.FindChild("Anchor/RightItems/RightItemsGrid/Equipment").gameObject;
        // The four item tabs share OnClickTab and tell it which page they stand for through the
        // listener parameter, which OnClickTab casts back to TItemPageType.
        if (togObj)
        {
            UIEventListener eventListen = UIEventListener.Get(togObj);
            eventListen.onClick = OnClickTab;
            eventListen.parameter = TItemPageType.Equipment;
            tog = togObj.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Equipment] = tog;
        }
        // The panel object is stored even when its tab is missing; OnToggleItemChanged then skips
        // the slot through its null toggle check.
        m_itemsGO[(int)TItemPageType.Equipment] = rootTransform.FindChild("Anchor/RightItems/EquipmentPanel").gameObject;

        //物品按钮
        togObj = rootTransform.FindChild("Anchor/RightItems/RightItemsGrid/Items").gameObject;
        if (togObj)
        {
            UIEventListener eventListen = UIEventListener.Get(togObj);
            eventListen.onClick = OnClickTab;
            eventListen.parameter = TItemPageType.Item;
            tog = togObj.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Item] = tog;
        }
        m_itemsGO[(int)TItemPageType.Item] = rootTransform.FindChild("Anchor/RightItems/ItemsPanel").gameObject;

        //材料按钮
        togObj = rootTransform.FindChild("Anchor/RightItems/RightItemsGrid/Jewel").gameObject;
        if (togObj)
        {
            UIEventListener eventListen = UIEventListener.Get(togObj);
            eventListen.onClick = OnClickTab;
            eventListen.parameter = TItemPageType.Material;
            tog = togObj.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Material] = tog;
        }
        m_itemsGO[(int)TItemPageType.Material] = rootTransform.FindChild("Anchor/RightItems/JewelPanel").gameObject;

        //宝物按钮
        togObj = rootTransform.FindChild("Anchor/RightItems/RightItemsGrid/Rune").gameObject;
        if (togObj)
        {
            UIEventListener eventListen = UIEventListener.Get(togObj);
            eventListen.onClick = OnClickTab;
            eventListen.parameter = TItemPageType.Rune;
            tog = togObj.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Rune] = tog;
        }
        m_itemsGO[(int)TItemPageType.Rune] = rootTransform.FindChild("Anchor/RightItems/RunePanel").gameObject;

        //显示切换
        togObj = rootTransform.FindChild("Anchor/TypeGrid/Items").gameObject;
        if (togObj)
        {
            // This assignment with = has to come before the += OnChangePage below on the same
            // Items object. In the reverse order it would replace OnChangePage, and a click on
            // Items would no longer switch the frame.
            UIEventListener.Get(togObj).onClick = OnToggleItemChanged;
        }

        Transform trans = null;

        //表情
        trans = rootTransform.FindChild("Anchor/TypeGrid/Face");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick += OnChangePage;
            UIEventListener.Get(trans.gameObject).parameter = TPageType.Face;
            // Called once by hand so the background starts in its small form, the one the Face
            // page uses.
            OnChangePage(trans.gameObject);                
        }

        //物品
        trans = rootTransform.FindChild("Anchor/TypeGrid/Items");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick += OnChangePage;
            UIEventListener.Get(trans.gameObject).parameter = TPageType.Item;
        }

        //常用语
        trans = rootTransform.FindChild("Anchor/TypeGrid/Useful");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick += OnChangePage;
            UIEventListener.Get(trans.gameObject).parameter = TPageType.Common;
        }

        //历史
        trans = rootTransform.FindChild("Anchor/TypeGrid/History");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick += OnChangePage;
            UIEventListener.Get(trans.gameObject).parameter = TPageType.History;
        }
    }

    /// <summary>
    /// 设置表情框显示
    /// </summary>
    private void SetFaceDelegate()
    {
        Transform parent = rootTransform.Find("Anchor/FacePanel/Mask/Child");
        Transform child = rootTransform.Find("Anchor/FacePanel/Mask/Child/Split");

        // Faces are grouped by VIP tier from expressionVip. A face with no entry gets 0 from
        // TryGetValue, and both that case and a real 0 are stored under key 100.
        UIAtlas atlas = UIResourPath.expression;
        Dictionary<string, int> vips = HTMLUtilities.expressionVip;
        Dictionary<string, HTMLUtilities.TFace> faces = HTMLUtilities.supportedFace;
        Dictionary<int, List<HTMLUtilities.TFace>> facesVipDic = new Dictionary<int, List<HTMLUtilities.TFace>>();
        foreach (KeyValuePair<string, HTMLUtilities.TFace> kv in faces)
        {
            int vip = 0xffff;
            vips.TryGetValue(kv.Value.m_prefix, out vip);
            if (vip == 0)
            { vip = 100; }
            List<HTMLUtilities.TFace> tfaces = null;
            if (!facesVipDic.TryGetValue(vip, out tfaces))
            {
                tfaces = new List<HTMLUtilities.TFace>();
                facesVipDic.Add(vip, tfaces);
            }
            tfaces.Add(kv.Value);
        }

        List<KeyValuePair<int, List<HTMLUtilities.TFace>>> ordered = new List<KeyValuePair<int, List<HTMLUtilities.TFace>>>();
        foreach (KeyValuePair<int, List<HTMLUtilities.TFace>> kv in facesVipDic)
        {
            ordered.Add(kv);
        }

        // Groups sort by ascending key, so with tiers 3 and 5 plus free faces under key 100, the
        // order is 3, 5, then the free group.
        ordered.Sort(delegate(KeyValuePair<int, List<HTMLUtilities.TFace>> a, KeyValuePair<int, List<HTMLUtilities.TFace>> b)
        {
            return a.Key - b.Key;
        });

        // Each face is 60x60 on a 70x70 pitch, nine to a row; pos starts at the top left, and y
        // goes down by 70 for each row.
        int picW = 60;
        int picH = 60;
        int spaceW = 10;
        int spaceH = 10;
        int gridCount = 9;
        int count = 0;
        Vector2 pos = Vector2.zero;                                     //计算表情的实际位置   

        Vector2 spaceSpr = new Vector2(picW + spaceW, picH + spaceH);

        if (null != child)
        { child.gameObject.SetActive(false); }

        int vipLevel = VipManager.Instance.VipLevel;
        for (int i = 0; i < ordered.Count; i++)
        {
            KeyValuePair<int, List<HTMLUtilities.TFace>> kv = ordered[i];
            // Key 100 is mapped back to tier 0, so free faces are compared against VipLevel as
            // tier 0.
            int vip = kv.Key == 100 ? 0 : kv.Key;
            // Every non-negative tier passes this test, so the free group and all VIP tiers are laid out.
            if (0 <= vip)
            {
                List<HTMLUtilities.TFace> lv = kv.Value;
                if (0 != lv.Count)
                {
                    // A new tier starts on a fresh row unless the previous tier ended exactly at a
                    // row break. For example, 11 faces fill row 0 and two cells of row 1, leaving
                    // count at 2, so the next tier begins on row 2 at y = -140.
                    if (0 != count)
                    {
                        count = 0;
                        pos.y -= spaceSpr.y;
                        pos.x = 0;
                    }

                    for(int j = 0; j < lv.Count; j++)
                    {
                        HTMLUtilities.TFace face = lv[j];
                        // Faces above the player's VipLevel are drawn grey but are still created
                        // and clickable; OnFaceIconClick performs the lock check.
                        GameObject temp = SetupFace(parent, atlas, face, picW, picH, (int)spaceSpr.x, (int)spaceSpr.y, vip > vipLevel ? Color.gray : Color.white);     //获取表情GameObject
                        if (temp != null)
                        {
                            temp.transform.localPosition = pos;

                            // After the ninth face in a row, count resets to 0 and x returns to 0
                            // one row lower.
                            if (++count < gridCount)
                                pos.x += spaceSpr.x;                            //x方向递增
                            else
                            {
                                count = 0;
                                pos.x = 0;
                                pos.y -= spaceSpr.y;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one face cell under parent: a sprite, an animation unless the face is a Frame type, a
    /// collider of the full pitch size so the gaps between icons still take clicks, a Select
    /// highlight used as the toggle's active sprite, and a click handler that carries the face as
    /// its parameter. Returns null without creating anything when parent or face is missing.
    /// </summary>
    private GameObject SetupFace(Transform parent, UIAtlas atlas, HTMLUtilities.TFace face,
        int w, int h, int selw, int selh, Color color)
    {
        if (!parent || face == null)
            return null;

        GameObject obj = NGUITools.AddChild(parent.gameObject);
        obj.name = face.m_prefix;

        UISprite spr = obj.AddComponent<UISprite>();
        spr.atlas = atlas;
            spr.spriteName = face.m_prefix;
        spr.width = w;
        spr.height = h;
        spr.color = color;
        //动画的发挥创建和设置
        if (face.m_type != HTMLUtilities.TFaceType.Frame)
        {
            UISpriteAnimation sprani = obj.AddComponent<UISpriteAnimation>();
            
            // If prefixSprs has no frame list for this prefix, the animation is still added but no
            // sprites are set on it.
            Dictionary<string, List<string>> prefixs = HTMLUtilities.prefixSprs;
            List<string> sprList = null;

            if (prefixs.TryGetValue(face.m_prefix, out sprList))
                sprani.SetSprites(sprList);
            sprani.snap = false;
            sprani.isLoop = true;
            sprani.framesPerSecond = sprani.isLoop ? 5 : 5;
        }

        //为表情添加BoxCollider组件，以接受UIEventListener.onClick消息
        BoxCollider collider = obj.AddComponent<BoxCollider>();
        collider.size = new Vector3(selw, selh, 0);
        obj.AddComponent<TweenColor>();
        obj.AddComponent<UIDragScrollView>();

        GameObject child = NGUITools.AddChild(obj);
        child.name = "Select";
        UISprite selsp = child.AddComponent<UISprite>();
        UIResourPath.SetAllSprite(ResourceType.Public, selsp, "Select_0");
        selsp.depth = 5;
        selsp.width = 80;
        selsp.height = 80;

        //为表情添加UIToggle组件
        UIToggle toggle = obj.AddComponent<UIToggle>();
        // All face toggles share one group, so selecting a face clears the highlight on the
        // previously selected one.
        toggle.group = 23;
        toggle.activeSprite = selsp;
        UIEventListener eventlistener = UIEventListener.Get(obj);
        eventlistener.onClick = eventlistener.onClick + OnFaceIconClick;
        eventlistener.parameter = face;
        return obj;
    }

    /// <summary>
    /// 设置常用语框
    /// </summary>
    private void SetCommondDelegate()
    {
        // Reuses existing children of the phrase grid by index and clones m_commonItem only for
        // extra rows; children beyond the config count are left as they are.
        Transform parent = rootTransform.Find("Anchor/CommonPanel/Mask/Child");

        UIGrid mygrid = (parent == null) ? null : parent.GetComponent<UIGrid>();
        CfgChatCommon[] cfgCommon = CfgChatCommon.GetAll();

      
        for (int idx = 0; idx < cfgCommon.Length; ++idx)
        {
            GameObject showObj = null;
            if (idx < parent.childCount)
            {
                showObj = parent.GetChild(idx).gameObject;
            }
            else
            {
                showObj = UnityEngine.Object.Instantiate(m_commonItem) as GameObject;
                showObj.transform.parent = parent;
                showObj.transform.localPosition = Vector3.zero;
                showObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                showObj.transform.localScale = Vector3.one;
            }
            // Zero-padded names such as 007 keep the rows in config order when the names are
            // compared as text.
            showObj.name = idx.ToString("000");

            UIEventListener.Get(showObj).onClick += OnSendCommond;
            // OnSendCommond later reads the text back from a label under the clicked row instead
            // of keeping the config index.
            UILabel lable = showObj.transform.Find("Text").GetComponent<UILabel>();
            UIResourPath.SetNormalFont(lable);
            lable.text = cfgCommon[idx].sentence;
        }

        if (mygrid != null)
            mygrid.Reposition();
    }

    /// <summary>
    /// 设置历史框
    /// </summary>
    private void SetHistoryDelegate()
    {
        // Adds one row per entry of m_historyChat to the history grid. Each row is a sliced
        // background with a collider, a grey label, and a click handler whose parameter is the
        // entry index used by OnPickHistory.
        Transform parent = rootTransform.Find("Anchor/HistoryPanel/Mask/Child");

        UIGrid mygrid = (parent == null) ? null : parent.GetComponent<UIGrid>();
        for (int i = 0; i < m_historyChat.Count; i++)
        {
            // Rows are created fresh here rather than reused from existing children.
            GameObject showObj = NGUITools.AddChild(mygrid.gameObject);
            UISprite sprite = showObj.AddComponent<UISprite>();
            UIResourPath.SetAllSprite(ResourceType.Public, sprite, "Base_Bg4_10");
            sprite.type = UIBasicSprite.Type.Sliced;
            sprite.width = (int)mygrid.cellWidth;
            // The row is two pixels shorter than a grid cell.
            sprite.height = (int)mygrid.cellHeight - 2;
            sprite.autoResizeBoxCollider = true;
            sprite.depth = 1;
            showObj.AddComponent<BoxCollider>().size = new Vector3(sprite.width, sprite.height);
            UIEventListener listener = UIEventListener.Get(showObj);
            listener.onClick = listener.onClick + OnPickHistory;
            listener.parameter = i;
            //增加文字
            GameObject tempObj = NGUITools.AddChild(showObj);
            tempObj.name = "text";

            UILabel lable = tempObj.AddComponent<UILabel>();
            UIResourPath.SetNormalFont(lable);
            lable.overflowMethod = UILabel.Overflow.ResizeFreely;
            lable.depth = sprite.depth + 1;
            lable.color = new Color32(166, 166, 166, 255);
            List<ChatNode> nodes = m_historyChat[i];
            // Each row's text joins the display text of all its nodes; a node with an empty
            // m_param1 is logged with the row index but is still appended.
            Text.StringBuilder tempBuffer = StringUtils.newStringBuilder;
            for (int nidx = 0; nidx < nodes.Count; ++nidx)
            {
                if (nodes[nidx].m_param1.Length == 0)
                    ULogFile.sharedInstance.LogError("error" + i);
                tempBuffer.Append(nodes[nidx].GetDisplayText());
            }
            string result = tempBuffer.ToString();
            // Both kinds of line break are replaced by the literal <br> before the width is
            // measured.
            result = result.Replace("\n", "<br>").Replace("\r", "<br>");
            //////////////////计算宽度////////////////////////
            int nLen = 0;
            while (nLen < result.Length)
            {
                // Appends one character at a time and checks the printed text's width, stopping
                // with "..." once it comes within 50 px of the cell width.
                if (lable.printedSize.x + 50 < mygrid.cellWidth)
                    lable.text += result[nLen++].ToString();
                else
                {
                    // Example: with a 400 px cell, characters stop being added once the printed
                    // width reaches 350 px, and then ... is appended. Text that fits ends the loop
                    // without an ellipsis.
                    lable.text += "...";
                    break;
                }
            }
            //////添加拖拽功能
            showObj.AddComponent<UIDragScrollView>();
        }
        // The grid repositions on its next update rather than at once, and the scroll view is
        // reset only when it is active.
        mygrid.repositionNow = true;

        UIScrollView scrollView = NGUIMonoBehaviour.GetComponent<UIScrollView>(mygrid.transform.parent);
        if (scrollView != null && scrollView.gameObject.activeSelf)
            scrollView.ResetPosition();
    }

    /// <summary>
    /// 刷新格子数据
    /// </summary>
    /// <param name="parentTrans"></param>
    /// <param name="goods"></param>
    private void RefresGoods(Transform parentTrans, List<GoodsInfoBase> goods)
    {
        // Fills a goods grid with at least KMinGridNr cells, padded with empty cells to a whole
        // number of rows and never fewer than the children already present. Returns without change
        // when either argument is null or the parent has no UIGrid.
        if (parentTrans == null || goods == null)
            return;

        UIGrid grid = parentTrans.GetComponent<UIGrid>();
        if (grid)
        {
            // Example: 10 goods with maxPerLine 5 rise to 24, which leaves a remainder of 4 and
            // gives 25 cells; 30 goods with maxPerLine 7 leave a remainder of 2 and give 35 cells.
            int gridCount = goods.Count < KMinGridNr ? KMinGridNr : goods.Count;
            int mod = gridCount % grid.maxPerLine;
            if (mod > 0)
                gridCount += grid.maxPerLine - mod;

            // Existing children past the new count are kept and shown as empty cells, so the grid
            // never shrinks.
            gridCount = gridCount < parentTrans.childCount ? parentTrans.childCount : gridCount;
            Transform trans = null;
            GoodGrid go = null;
            for (int i = 0; i < gridCount; i++)
            {
                go = null;
                // Missing cells are created with GoodGrid.CreateEmpty and placed on the grid's
                // layer; existing children are expected to carry a GoodGrid.
                trans = i < parentTrans.childCount ? parentTrans.GetChild(i) : null;
                if (trans == null)
                {
                    go = GoodGrid.CreateEmpty();
                    Transform t = go.transform;
                    t.parent = grid.transform;
                    t.localPosition = Vector3.zero;
                    t.localRotation = Quaternion.identity;
                    t.localScale = Vector3.one;
                    go.gameObject.layer = grid.gameObject.layer;
                }
                else
                {
                    go = trans.GetComponent<GoodGrid>();
                }

                if (i < goods.Count)
                {
                    // Equipment cells are named by m_uid and other goods by m_id; only the exact
                    // type EquipInfo counts here, not a subclass.
                    if (goods[i].GetType() == typeof(EquipInfo))
                    {
                        go.gameObject.name = goods[i].m_uid.ToString();
                    }
                    else
                    {
                        go.gameObject.name = goods[i].m_id.ToString();
                    }
                    go.Set(goods[i], 0);
                    // The panel's current OnClickNode value is copied into the cell, so a delegate
                    // assigned to the panel later reaches the cells only after the next refresh.
                    go.OnClickNode = OnClickNode;
                }
                else
                {
                    go.SetEmpty();
                    go.gameObject.name = "Empty_" + i;
                }
            }

            grid.repositionNow = true;

            UIScrollView scrollView = parentTrans.parent.GetComponent<UIScrollView>();
            if (scrollView != null && scrollView.gameObject.activeSelf)
                scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// 刷新当前显示类型的格子数据
    /// </summary>
    void UpdateCurPage()
    {
        // Copies the list for m_curPage from BackpackInfoManager into one GoodsInfoBase list, then
        // fills the grid stored for that page.
        List<GoodsInfoBase> goods = new List<GoodsInfoBase>();
        switch (m_curPage)
        {
            //物品Tab
            case TItemPageType.Item:
                List<ItemInfo> items = BackpackInfoManager.Instance.GetItemList();
                for(int i=0; i < items.Count; ++i)
                {
                    goods.Add(items[i]);
                }
                break;
            //装备Tab
            case TItemPageType.Equipment:
                List<EquipInfo> equips = BackpackInfoManager.Instance.GetEquipList(true);
                for (int i = 0; i < equips.Count; ++i)
                {
                    goods.Add(equips[i]);
                }
                break;
            //宝石Tab
            case TItemPageType.Material:
                List<GoodsInfoBase> materials = BackpackInfoManager.Instance.GetBaseInfo(ContainerType.Item_Location_Material_Bag);
                for (int i = 0; i < materials.Count; ++i)
                {
                    goods.Add(materials[i]);
                }
                break;
            //宝物Tab
            case TItemPageType.Rune:
                List<GoodsInfoBase> runes = BackpackInfoManager.Instance.GetBaseInfo(ContainerType.Item_Location_Pet_Bag);
                for (int i = 0; i < runes.Count; ++i)
                {
                    goods.Add(runes[i]);
                }
                break;
        }

        RefresGoods(m_trans[(int)m_curPage], goods);
    }

    /// <summary>
    /// 按钮方法：设置页面切换
    /// </summary>
    /// <param name="go"></param>
    private void OnChangePage(GameObject go)
    {
        // Reads the TPageType stored on the clicked listener; Item and Face show the small
        // background, while History and Common show the large one.
        UIEventListener eventListen = go.GetComponent<UIEventListener>();
        if (eventListen)
        {
            TPageType type = (TPageType)eventListen.parameter;
            m_frame = rootTransform.FindChild("Anchor/BGSprite");
            m_frameL = rootTransform.FindChild("Anchor/BGSpriteL");
            bool bLargeFrame = type == TPageType.Item || type == TPageType.Face ? false : true;
            if (m_frame)
            {
                m_frame.gameObject.SetActive(!bLargeFrame);
            }
            if (m_frameL)
            {
                m_frameL.gameObject.SetActive(bLargeFrame);
            }
            UIScrollView scrollView = null;
            // Only the History and Common scroll views are reset to their start; Face and Item
            // keep their scroll position.
            if (type == TPageType.History)
            {
                scrollView = rootTransform.FindChild("Anchor/HistoryPanel").GetComponent<UIScrollView>();
            }
            else if (type == TPageType.Common)
            {
                scrollView = rootTransform.FindChild("Anchor/CommonPanel").GetComponent<UIScrollView>();
            }
            if (scrollView)
            {
                scrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// 按钮方法：发送常用消息
    /// </summary>
    /// <param name="go"></param>
    void OnSendCommond(GameObject go)
    {
        // Sends the text of the first label found under the clicked phrase row; nothing happens
        // when no OnClickText handler is set.
        if (OnClickText != null)
        {
            string text = go.GetComponentInChildren<UILabel>().text;
            OnClickText(text);
        }
    }

    /// <summary>
    /// 按钮方法：发送表情消息
    /// </summary>
    /// <param name="go"></param>
    private void OnFaceIconClick(GameObject go)
    {
        UIEventListener ev = go.GetComponent<UIEventListener>();
        HTMLUtilities.TFace face = ev == null ? null : (HTMLUtilities.TFace)ev.parameter;
        int vip = 0;
        Dictionary<string, int> vips = HTMLUtilities.expressionVip;
        // Only faces listed in expressionVip with a tier above the player's VipLevel are blocked
        // with a message; faces with no entry pass this check.
        if (face != null && vips.TryGetValue(face.m_prefix, out vip) && vip > VipManager.Instance.VipLevel)
        {
                ButtonInformation button = new ButtonInformation();
                button.buttonName = TextManager.Instance.GetTextConfirm();
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.chat_insert_expression_cannot_use_),
                    button, null, 0, MsgPriority.Low, true,true);
            return;
        }

        if (OnClickNode != null)
        {
            // The face is passed on as the chat node built by GetFramesImage, together with its
            // prefix.
            OnClickNode(ChatManager.Instance.GetFramesImage(face), face.m_prefix);
        }
    }

    /// <summary>
    /// 按钮方法：最近聊天记录选择
    /// </summary>
    /// <param name="go"></param>
    private void OnPickHistory(GameObject go)
    {
        UIEventListener ev = go.GetComponent<UIEventListener>();
        if (ev)
        {
            int idx = (int)ev.parameter;
            // The stored index is checked against the current history list, since SetHistorys may
            // have replaced the list after the rows were built.
            if (idx >= 0 && idx < m_historyChat.Count)
            {
                if (OnClickHistory != null)
                {
                    OnClickHistory(m_historyChat[idx]);
                }
            }
        }
    }

    /// <summary>
    /// 按钮方法：设置当前显示类型
    /// </summary>
    /// <param name="go"></param>
    private void OnClickTab(GameObject go)
    {
        UIEventListener ev = (go == null) ? null : go.GetComponent<UIEventListener>();
        if (ev != null)
        {
            TItemPageType page = (TItemPageType)ev.parameter;
            // Clicking the tab already shown does nothing, so the grid is rebuilt only when the
            // page actually changes.
            if (page != m_curPage)
            {
                m_curPage = page;
                UpdateCurPage();
            }
        }
    }

    /// <summary>
    /// 按钮方法：切换物品按钮的toggle状态
    /// </summary>
    /// <param name="go"></param>
    void OnToggleItemChanged(GameObject go)
    {
        // Shows each goods panel whose toggle is on and hides the rest; slots with no toggle or no
        // panel are skipped.
        for (int i = 0; i < (int)TItemPageType.End; i++)
        {
            if (m_toggleItems[i] != null && m_itemsGO[i])
                m_itemsGO[i].SetActive(m_toggleItems[i].value);
        }
    }

    /// <summary>
    /// 按钮方法：关闭面板
    /// </summary>
    /// <param name="go"></param>
    void OnCloseInsertPanel(GameObject go)
    {
        Close();
    }

    #endregion

    #region 类型和变量
    /// <summary>
    /// Marked NonSerialized so Unity leaves these runtime callbacks out of serialization.
    /// </summary>
    [System.NonSerialized]
    public ClickText OnClickText;
    [System.NonSerialized]
    public ClickNode OnClickNode;

    public delegate void ClickText(string text);
    public delegate void ClickNode(ChatNode node, string text);

    /// <summary>
    /// These values are used as listener parameters for the page buttons and are read back in
    /// OnChangePage.
    /// </summary>
    enum TPageType
    {
        Face = 0,        //表情
        History = 1,        //最近浏览
        Item = 2,        //物品
        Common = 3,        //常用语
    }

    /// <summary>
    /// Item through Material index m_trans, m_toggleItems and m_itemsGO, and End gives the length
    /// of those arrays.
    /// </summary>
    enum TItemPageType
    {
        None = -1,
        Item = 0,        //物品
        Equipment = 1,        //装备
        Rune = 2,        //宝物
        Material = 3,        //材料
        End = 4,
    }

    /// <summary>
    /// Starts at End and is set to Item in OnUIResLoaded.
    /// </summary>
    private TItemPageType m_curPage = TItemPageType.End;
    private Transform[] m_trans = new Transform[(int)TItemPageType.End];
    private UIToggle[] m_toggleItems = new UIToggle[(int)TItemPageType.End];
    private GameObject[] m_itemsGO = new GameObject[(int)TItemPageType.End];
    /// <summary>
    /// Starts empty, so SetHistoryDelegate adds no rows until SetHistorys supplies a list.
    /// </summary>
    private List<List<ChatNode>> m_historyChat = new List<List<ChatNode>>();

    public delegate void ClickHistory(List<ChatNode> nodes);

    /// <summary>
    /// Receives the node list of the clicked history row.
    /// </summary>
    public ClickHistory OnClickHistory;
    #endregion
}
