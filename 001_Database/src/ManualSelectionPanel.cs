/*
 * Shows a pop-up list of buttons that are loaded from a cached prefab and stacked vertically under
 * Anchor_Btn. The background, title, close button and scroll clip region are sized from the button
 * count. Callers use CreateNewPanel, which takes the panel held by SinglePanelMgr, clears its old
 * buttons and creates new ones; the caller then fills each returned Btn with SetButton. Clicking a
 * button closes the panel through a chain of delayed coroutines that also runs the button's
 * callback. Clicking the background or the close button closes the panel directly.
 */
using System.Collections.Generic;
using Common;
using Common.CommonHelper;
using UnityEngine;
using Locale;

public class ManualSelectionPanel : UIScene
{
    /// <summary>
    /// Holds the buttons currently under Anchor_Btn in creation order. It is null until the first
    /// CreateBtn call, and null again after ClearBtnNodes.
    /// </summary>
    private List<Btn> m_btns;
    private UIScrollView m_panelScrollView;
    private UISprite m_BG;
    private Transform m_Anchor_Btn;
    private Transform m_Title;
    private Transform m_CloseBtn;

    //panelComponent资源相关
    private const string msr_btnComponentPath = "UI/Panel/ManualSelectionPanel/Btn_Component";
    /// <summary>
    /// Loads the button prefab on first request. It is released and dropped in OnPreDestroy, and
    /// built again on the next resource load.
    /// </summary>
    private ContainerUtils.CacheDataByCommand<GameObject> m_cacheBtnComponent = null;

    //panel修饰相关(设计规范)
    private static Vector2 ms_btnSize = new Vector2(160, 55);
    /// <summary>
    /// Each button slot is 60 units tall. The background adds 10 units at the top, 20 at the bottom
    /// and 40 for the title on top of the slots.
    /// </summary>
    private const int ms_picSize_x = 60;
    private static Vector3 ms_labelLocalPos = new Vector3(0, 0, 0);
    private const int ms_titleSize = 40;
    private const int ms_topOffset = 10;
    private const int ms_bottomOffset = 20;

    /// <summary>
    /// Caps the number of slots the background is sized for. More buttons than this are still
    /// created.
    /// </summary>
    private const int maxBtnCount = 5;

    public List<Btn> btns
    {
        get
        {
            return m_btns;
        }
    }

    protected override void OnUIResLoaded()
    {
        m_BG = UIHelps.GetComponentInChild<UISprite>(rootTransform, "BG");
        if (m_BG != null)
        {
            // onClick is cleared before the handler is added, so loading again does not stack a
            // second close handler.
            UIEventListener.Get(m_BG.gameObject).onClick = null;
            UIEventListener.Get(m_BG.gameObject).onClick += CloseManualUpdatePanel;
            UIHelps.CreateMaskCollider(m_BG.gameObject);
        }

        m_Anchor_Btn = rootTransform.FindChild("Anchor_Btn");
        m_Title = rootTransform.FindChild("Title");
        m_CloseBtn = rootTransform.FindChild("closeBtn");
        if (m_CloseBtn != null)
        {
            UIEventListener.Get(m_CloseBtn.gameObject).onClick = btnCloseThisPanelHandler;
        }

        if (m_Title != null)
        {
            // With no buttons yet, the title sits at the default height of 120.
            m_Title.localPosition = Vector3.up * CaculateTitleLocalPos_Y(0);
        }

        m_panelScrollView = UIHelps.GetComponentInChild<UIScrollView>(rootGameObject, "Anchor_Btn");

        if (m_cacheBtnComponent == null)
        {
            m_cacheBtnComponent = new ContainerUtils.CacheDataByCommand<GameObject>(
                getFunc: delegate
                {
                    return Res.ResManager.Instance.SyncLoadUIAsset<GameObject>(msr_btnComponentPath);
                },
                decisionFunc:delegate
                {
                    return true;
                }
                );
        }

        InitPanelFonts();
    }

    public void btnCloseThisPanelHandler(GameObject go)
    {
        UIHelps.CloseOpenedUIPanel<ManualSelectionPanel>();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnPreDestroy()
    {
        if (m_cacheBtnComponent != null)
        {
            m_cacheBtnComponent.Release();
            m_cacheBtnComponent = null;
        }
    }

    private void InitPanelFonts()
    {
        SetTitle(TextManager.GetText_S(TextDef.manualupdate_update));
    }

    private void ClearBtnObj()
    {
        if (m_btns != null)
        {
            // Destroys each button's GameObject and empties the list, but keeps the same list
            // instance.
            m_btns.ForEach(delegate(Btn _btn)
            {
                if (_btn != null && _btn.btnObj != null)
                {
                    GameObject.Destroy(_btn.btnObj);
                }
            }
            );
            m_btns.Clear();
        }
    }

    public void ClearBtnNodes()
    {
        if (m_btns != null)
        {
            // Destroys the existing button objects, then drops the list. CreateBtn then starts a new
            // list.
            ClearBtnObj();
            m_btns = null;
        }

        // A count of zero gives the empty layout: a 300-unit background with the title at 120.
        SetSizeOfBG();
    }

    /// <summary>
    /// Nothing is resized unless both the background and the title were found.
    /// </summary>
    public void SetSizeOfBG(int btnCount = 0)
    {
        if (m_BG != null && m_Title != null)
        {
            m_BG.width = 360;
            // For 3 buttons the background is 60*3 + 70 = 250 tall. The title and close button sit
            // at y 250/2 - 30 = 95, and the close button sits at x 145, near the right edge of the
            // 360-wide background.
            m_BG.height = CaculateBGSize(btnCount);
            m_Title.localPosition = Vector3.up * CaculateTitleLocalPos_Y(btnCount);
            Vector3 localPos = Vector3.zero;
            localPos = Vector3.up * CaculateTitleLocalPos_Y(btnCount);
            localPos.x = 145;
            m_CloseBtn.localPosition = localPos;

            if (m_panelScrollView != null)
            {
                UIPanel selfPanel = m_panelScrollView.transform.GetComponent<UIPanel>();
                if (selfPanel != null)
                {
                    // The clip height is the background minus the offsets and title: for 3
                    // buttons, 250 - 70 = 180. y_t is then 125 - 90 = 35, which puts the clip
                    // centre at -15, the middle of the buttons at 45, -15 and -75. The background
                    // is always 60n + 70 or 300, so y_t is always 35 and the centre always -15.
                    int height = m_BG.height - ms_topOffset - ms_bottomOffset - ms_titleSize;
                    int y_t = m_BG.height / 2 - height / 2;
                    selfPanel.baseClipRegion = new Vector4(0, -(50 - y_t), 200, height);
                }
            }
        }
    }

    private int CaculateBGSize(int maxCount)
    {
        if (maxCount > 0)
        {
            return ms_picSize_x * maxCount + ms_topOffset + ms_bottomOffset + ms_titleSize;
        }

        return 300;
    }

    private float CaculateBtnLocalPos_Y(int maxCount, int index)
    {
        // A non-positive count, or an index past the last slot, gives 0. Example: maxCount 3 and
        // index 0 give 250/2 - 10 - 30 - 40 = 45, and each following index is 60 lower.
        if (maxCount > 0 && maxCount > index)
        {
            return CaculateBGSize(maxCount) / 2f - ms_topOffset - 30 - ms_titleSize - index * ms_picSize_x;
        }

        return 0;
    }

    private float CaculateTitleLocalPos_Y(int maxCount)
    {
        if (maxCount > 0)
        {
            return CaculateBGSize(maxCount) / 2 - ms_topOffset - ms_bottomOffset;
        }
        
        return 120;
    }

    public List<Btn> CreateBtn(int btnCount, bool withSelectionMark = false)
    {
        // A non-positive count changes nothing and returns the current list, which may be null.
        if (btnCount > 0)
        {
            if (m_btns == null)
            {
                m_btns = new List<Btn>();
            }
            else
            {
                // When the list is reused, the old button objects are destroyed and the same list
                // instance is refilled.
                ClearBtnObj();
            }

            if (m_Anchor_Btn != null && m_cacheBtnComponent != null)
            {
                for (int i = 0; i < btnCount; ++i)
                {
                    GameObject btn_go = NGUITools.AddChild(m_Anchor_Btn.gameObject, m_cacheBtnComponent.GetCacheData());
                    if (btn_go != null)
                    {
                        // Positions use the full btnCount, so every button gets its own 60-unit
                        // slot, even beyond the five that the background is sized for.
                        btn_go.transform.localPosition = Vector3.up * CaculateBtnLocalPos_Y(btnCount, i);
                        btn_go.name = "Button" + i;
                        Btn _btn = new Btn();

                        UILabel tmpLabel = UIHelps.GetComponentInChild<UILabel>(btn_go.transform, "msg_Label");
                        if (tmpLabel != null)
                        {
                            if (withSelectionMark)
                            {
                                tmpLabel.transform.localPosition = ms_labelLocalPos;
                            }
                            else
                            {
                                tmpLabel.transform.localPosition = Vector3.zero;
                            }
                            _btn.btnLabel = tmpLabel;
                        }

                        Transform tmpSelectionTf = btn_go.transform.FindChild("selection_BG");
                        tmpSelectionTf.gameObject.SetActive(false);
                        if (tmpSelectionTf != null)
                        {
                            tmpSelectionTf.gameObject.SetActive(withSelectionMark);
                            _btn.selection_BG = tmpSelectionTf;
                        }

                        UIDragScrollView tmpDragScrollView = btn_go.GetComponent<UIDragScrollView>();
                        if (tmpDragScrollView != null)
                        {
                            // Points the drag handler at this panel's scroll view, so dragging on
                            // a button scrolls the list when there are more buttons than fit in
                            // the clip region.
                            tmpDragScrollView.scrollView = m_panelScrollView;
                        }

                        // Assigning btnObj also resets the button's click list to the delayed
                        // close and clears its custom data, so a button never given SetButton
                        // still closes the panel.
                        _btn.btnObj = btn_go;

                        m_btns.Add(_btn);
                    }
                }
            }

            // The background and clip region are sized for at most five buttons. With seven, the
            // buttons are laid out for seven but the frame matches five.
            SetSizeOfBG(Mathf.Min(m_btns.Count, maxBtnCount));
            return m_btns;
        }

        return m_btns;
    }

    public void SetTitle(string title)
    {
        if (m_Title != null)
        {
            UIHelps.WriteLabel(rootGameObject, "Title", title);
        }
    }

    /// <summary>
    /// Resets the background's click list to the close handler and then appends func. As a result
    /// func runs after the close, and repeated calls do not stack handlers.
    /// </summary>
    public void SetPanelCloseCallBackFunc(UIEventListener.VoidDelegate func = null)
    {
        if (m_BG != null)
        {
            UIEventListener.Get(m_BG.gameObject).onClick = null;
            UIEventListener.Get(m_BG.gameObject).onClick += CloseManualUpdatePanel;
            if (func != null)
            {
                UIEventListener.Get(m_BG.gameObject).onClick += func;
            }

            UIHelps.CreateMaskCollider(m_BG.gameObject);
        }
    }

    public static void CloseManualUpdatePanel(GameObject go)
    {
        UIHelps.CloseOpenedUIPanel<ManualSelectionPanel>();
    }

    /// <summary>
    /// Returns null and leaves getBtns unchanged when btnCount is not positive or SinglePanelMgr
    /// holds no panel.
    /// </summary>
    public static ManualSelectionPanel CreateNewPanel(int btnCount, ref List<Btn> getBtns, bool withSelectionMark = false)
    {
        if (btnCount > 0)
        {
            ManualSelectionPanel mpanel = Singleton<SinglePanelMgr>.Instance.manualSelectionPanel;
            if (mpanel != null)
            {
                mpanel.ClearBtnNodes();
                getBtns = mpanel.CreateBtn(btnCount, withSelectionMark);

                return mpanel;
            }
            
        }
        return null;
    }

    //Button内容数据类型
    public class Btn
    {
        /// <summary>
        /// Set through btnObj so that the default click setup runs on assignment.
        /// </summary>
        private GameObject m_btnObj;
        public GameObject btnObj
        {
            get
            {
                return m_btnObj;
            }
            set
            {
                m_btnObj = value;
                if (m_btnObj != null)
                {
                    SetBtnDefaultFunc(m_btnObj);
                }
            }
        }
        public UILabel btnLabel;
        public Transform selection_BG;
        //button点击的额外功能
        private UIEventListener.VoidDelegate m_callBackFunc = null;

        /// <summary>
        /// msg goes to the label. A null callBackFunc or null associateData keeps the value already
        /// stored. selected is applied to the toggle only when the button has a selection
        /// background.
        /// </summary>
        public void SetButton(string msg, UIEventListener.VoidDelegate callBackFunc = null,
            object associateData = null, bool selected = false)
        {
            if (m_btnObj != null)
            {
                UIToggle toggle = m_btnObj.GetComponent<UIToggle>();

                // The click list is rebuilt with only the delayed close, which calls
                // m_callBackFunc later. The callback is never added to onClick directly.
                UIEventListener.Get(m_btnObj).onClick = null;

                UIEventListener.Get(m_btnObj).onClick += CloseManualUpdatePanel_Wait;

                if (callBackFunc != null)
                {
                    m_callBackFunc = callBackFunc;
                }

                if (associateData != null)
                {
                    UICustomDataHolder.Get(m_btnObj).data = associateData;
                }

                if (selection_BG != null)
                {
                    if (toggle != null)
                    {
                        toggle.value = selected;
                    }
                }
            }

            if (btnLabel != null)
            {
                btnLabel.text = msg;
            }
        }

        private void SetBtnDefaultFunc(GameObject go)
        {
            if (m_btnObj != null)
            {
                UIEventListener.Get(m_btnObj).onClick = null;
                UIEventListener.Get(m_btnObj).onClick += CloseManualUpdatePanel_Wait;
                UICustomDataHolder.Get(m_btnObj).data = null;
            }
        }

        /// <summary>
        /// Both coroutines run on Root.coro. The outer DoFuncAfterFunc gets no first function and a
        /// delay argument of 0.5; its last function starts the inner one. The inner one gets the
        /// stored callback, a delay argument of 3, and the panel close for go.
        /// </summary>
        private void CloseManualUpdatePanel_Wait(GameObject go)
        {
            Root.coro.StartCoroutine(UIHelps.DoFuncAfterFunc(null, 0.5f, delegate
            {
                Root.coro.StartCoroutine(UIHelps.DoFuncAfterFunc(delegate
                {
                    if (m_callBackFunc != null)
                    {
                        m_callBackFunc(m_btnObj);
                    }
                }, 3, delegate{ManualSelectionPanel.CloseManualUpdatePanel(go);}));
            }));
        }
    }
}
