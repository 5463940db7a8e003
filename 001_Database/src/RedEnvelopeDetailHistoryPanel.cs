/*
 * Shows the details of the currently selected red envelope: the creator's head, level, name and
 * amount taken, plus either a single-recipient view or a multi-recipient view with totals and a
 * list of takers. Open reuses or opens the scene and calls InitPanel, which reads the selection
 * from RedEnvelopeManager and fills widgets cached in OnUIResLoaded. An optional fore page shows
 * the unopened envelope first, and clicking it plays an effect and swaps to the detail page.
 * Manager events keep the taker list and creator picture up to date, and OnPreDestroy removes
 * those handlers and unloads the effects.
 */
using Common;
using Friends;
using Network.Messages;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;

public class RedEnvelopeDetailHistoryPanel : UIScene
{
    private Transform m_forePage;
    private Transform m_detailPage;

    private UISprite m_headIcon;
    private UITexture m_headTexture;
    private UILabel m_level;
    private UILabel m_name;
    private UILabel m_money;

    //---------詳細----------
    private UILabel m_luckContent;

    private Transform m_single;
    private Transform m_more;

    private UILabel m_totalNum;
    private UILabel m_totalMoney;
    private UIGrid m_takeList;
    private Transform m_takeItem;
    private ulong m_curShowRedID;

    private bool m_isShowOpen;//是否显示拆开红包页面

    /// <summary>
    /// Returns the panel after applying isShowOpen and running InitPanel again; an instance that
    /// already exists is reactivated instead of being opened again.
    /// </summary>
    public static RedEnvelopeDetailHistoryPanel Open(bool isShowOpen = false)
    {
        RedEnvelopeDetailHistoryPanel panel = UIManager.Instance.FindUISceneByType<RedEnvelopeDetailHistoryPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<RedEnvelopeDetailHistoryPanel>("UI/Panel/RedEnvelopePanel/RedEnvelopeDetailHistoryPanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.m_isShowOpen = isShowOpen;
        panel.InitPanel();
        return panel;
    }

    public static void Close()
    {
        var scene = UIManager.Instance.FindUISceneByType<RedEnvelopeDetailHistoryPanel>(false);
        if (scene != null)
        {
            UIManager.Instance.CloseScene(scene, true);
        }
    }

    void InitPanel()
    {
        // With no selected detail there is nothing to show, so the panel closes itself.
        var entry = Singleton<RedEnvelopeManager>.Instance.GetCurSelectDetail();
        if (entry == null)
        {
            Close();
            return;
        }
        this.tmpBase = entry.m_baseInfo;//临时保存详情
        PlayerCareer.SetHeadIcon(tmpBase.m_creatorRace, tmpBase.m_creatorSex, (int)tmpBase.m_creatorCareer, tmpBase.m_creatorHead, m_headIcon);
        m_level.text = tmpBase.m_creatorLevel.ToString();
        m_name.text = tmpBase.m_creatorName;
        m_money.text = tmpBase.m_takenMoney.ToString();
        // Called directly so that a creator picture which is already available replaces the icon
        // at once; later downloads reach the same handler through onPicDownload.
        OnPicDownloadHandler(tmpBase.m_creatorRoleID);
        // Target type 5 uses the single layout. Every other type uses the multi layout with totals
        // and the taker list. m_luckContent is rebound to the label inside whichever layout is
        // shown.
        if (entry.m_baseInfo.m_targetType == 5)
        {
            m_luckContent = m_single.Find("LuckContent").GetComponent<UILabel> ();
            m_more.gameObject.SetActive(false);
            m_single.gameObject.SetActive(true);
        }
        else
        {
            m_luckContent = m_more.Find ("LuckContent").GetComponent<UILabel> ();
            m_totalNum.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.AlreadyReceive),
                tmpBase.m_takenNumber, tmpBase.m_allNumber);
            m_totalMoney.text = tmpBase.m_takenMoney + "/" + tmpBase.m_allMoney;
            m_more.gameObject.SetActive(true);
            m_single.gameObject.SetActive(false);
            SetList(entry.m_takenList);
        }
        // An empty luck message leaves the label's existing text unchanged.
        if (!string.IsNullOrEmpty(entry.m_baseInfo.m_luckContent))
        {
            m_luckContent.text = entry.m_baseInfo.m_luckContent;
        }
        // Each handler is removed before it is added, so repeated opens keep a single
        // registration per click handler.
        UIEventListener.Get(m_forePage.Find("Background").gameObject).onClick -= OnClick_ShowDetail;
        UIEventListener.Get(m_detailPage.Find("OKButton").gameObject).onClick -= OnClick_Close;
        UIEventListener.Get(m_detailPage.Find("OpenRed").gameObject).onClick -= OnClick_OpenRedEnvelopePanel;
        UIEventListener.Get(m_forePage.Find("Background").gameObject).onClick += OnClick_ShowDetail;
        UIEventListener.Get(m_detailPage.Find("OKButton").gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_detailPage.Find("OpenRed").gameObject).onClick += OnClick_OpenRedEnvelopePanel;
        // With isShowOpen the unopened envelope page is shown first, and clicking its background
        // reveals the details; otherwise the details are shown directly.
        if (m_isShowOpen)
        {
            m_forePage.gameObject.SetActive(true);
            m_detailPage.gameObject.SetActive(false);
        }
        else
        {
            m_forePage.gameObject.SetActive(false);
            m_detailPage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Also bound to m_detailChanged, so it may be called before the UI has loaded; in that case it
    /// returns without doing anything.
    /// </summary>
    private void SetList(List<takeHistory> takeList) 
    {
        if (!hasLoaded)
		{
			return;
		}

        int takerCount = takeList == null ? 0 : takeList.Count;
        Transform item = null;
        takeHistory take = null;

        // Puts the largest take first and keeps the rest in arrival order, because each entry
        // larger than the current head is inserted at the front. For example, 5, 8, 3, 9 becomes
        // 9, 8, 5, 3, and 5, 3, 8 becomes 8, 5, 3. On a tie the earlier entry stays first.
        List<takeHistory> list = new List<takeHistory>();
        if (takerCount > 0) {
            list.Add (takeList [0]);
        }
        for (int i = 1; i < takerCount; i++)
        {
            take = takeList[i];
            if (take.m_takeMoney > list[0].m_takeMoney) {
                list.Insert (0, take);
            } else {
                list.Add (take);
            }
        }
        takeList = list;

        // Existing rows are reused by index and reactivated, and extra rows are cloned from the
        // first row, so the list needs at least one child as a template. Only row 0 shows the Best
        // marker.
        for (int i = 0; i < takerCount; i++)
        {
            take = takeList[i];
            if (i < m_takeList.transform.childCount)
            {
                item = m_takeList.transform.GetChild(i);
                item.gameObject.SetActive(true);
            }
            else
            {
                item = UnityEngine.Object.Instantiate<GameObject>(m_takeList.transform.GetChild(0).gameObject).transform;
                item.parent = m_takeList.transform;
            }
            UnityUtils.Reset(item);
            item.Find("Name").GetComponent<UILabel>().text = take.m_takeName;
            item.Find("Money").GetComponent<UILabel>().text = take.m_takeMoney.ToString();
            if (i == 0)
            {
                item.Find ("Best").gameObject.SetActive (true);
            }
            else
            {
                item.Find ("Best").gameObject.SetActive (false);
            }
        }
        // Rows beyond the current taker count are hidden rather than destroyed, so the next update
        // can reuse them.
        for (int i = takerCount; i < m_takeList.transform.childCount; i++)
        {
            m_takeList.transform.GetChild(i).gameObject.SetActive(false);
        }
        m_takeList.Reposition();
    }

    /// <summary>
    /// Caches every widget that InitPanel and SetList use, starts loading both background textures
    /// and two effects, and subscribes to the detail-changed and head-picture events.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_forePage = _rootTransform.Find("ForePage");
        Singleton<VFXManager>.Instance.PreloadPrefab("ui/vfx_25_57", true);

        m_detailPage = _rootTransform.Find("DetailPage");
        var headTrans = m_detailPage.Find("Head");
        m_headIcon = headTrans.Find("Icon").GetComponent<UISprite>();
        m_headTexture = headTrans.Find("Texture").GetComponent<UITexture>();
        m_name = headTrans.Find("Name").GetComponent<UILabel>();
        m_level = headTrans.Find("Level").GetComponent<UILabel>();

        m_money = m_detailPage.Find("Get/Money").GetComponent<UILabel>();
        //----------詳細
        m_single = m_detailPage.Find("Single");
        m_luckContent = m_single.Find("LuckContent").GetComponent<UILabel>();
        m_more = m_detailPage.Find("More");
        m_totalMoney = m_more.Find("Info/Money").GetComponent<UILabel>();
        m_totalNum = m_more.Find("Info/Number").GetComponent<UILabel>();
        m_takeList = m_more.Find("List").GetComponent<UIGrid>();
        m_takeItem = m_takeList.GetChild(0);


        _LoadTexture("Textures/UI/BaseFrame_OpenRedEnvelope", m_forePage.Find("Background").GetComponent<UITexture>());
        _LoadTexture("Textures/UI/BaseFrame_OpenRedEnvelope_1", m_detailPage.Find("Background").GetComponent<UITexture>());
        // Each effect callback unloads the loaded asset it receives, then plays the effect by path
        // at the Mask position and stores the returned id in m_vfxIDs for later unloading.
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("ui/vfx_25_51", true, (vfx, orr) =>
        {
            if (vfx != null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx);
            }
            m_vfxIDs.Add(Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_51", base.rootTransform.Find("Mask").position, rootTransform.Find("Mask").gameObject.layer, null, 1, 1));
        });
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("ui/vfx_25_56", true, (vfx, orr) =>
        {
            if (vfx != null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx);
            }
            m_vfxIDs.Add(Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_56", base.rootTransform.Find("Mask").position, PelroTo.LayerUtils.UITop, null, 1, base.rootTransform.lossyScale.x * 20));
        });

        Singleton<RedEnvelopeManager>.Instance.m_detailChanged += SetList;
        Singleton<RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();

    }

    /// <summary>
    /// Unsubscribes from both managers and unloads the effects, checking each singleton for null
    /// before using it.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (Singleton<RedEnvelopeManager>.Instance != null)
        {
            Singleton<RedEnvelopeManager>.Instance.m_detailChanged -= SetList;
        }
        if (Singleton<RoleHeadPicManager>.Instance != null)
        {
            Singleton<RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
        }
        if (Singleton<VFXManager>.Instance != null)
        {
            for (int i = 0; i < m_vfxIDs.Count; i++)
            {
                Singleton<VFXManager>.Instance.Unload(m_vfxIDs[i]);
            }
        }
    }

    /// <summary>
    /// Ignores downloads for other roles. For the creator it shows the downloaded texture in place
    /// of the icon, or shows the icon when no texture is available.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (tmpBase != null && id == tmpBase.m_creatorRoleID)
        {
            Texture2D tex = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(tmpBase.m_creatorRoleID, true, true);
            if (tex != null && m_headTexture != null)
            {
                m_headIcon.gameObject.SetActive(false);
                m_headTexture.gameObject.SetActive(true);
                m_headTexture.mainTexture = tex;
            }
            else
            {
                m_headIcon.gameObject.SetActive(true);
                m_headTexture.gameObject.SetActive(false);
            }
        }
    }

    #region Click
    /// <summary>
    /// Unloads the effects playing so far, plays the detail effect that was preloaded in
    /// OnUIResLoaded, and swaps to the detail page.
    /// </summary>
    void OnClick_ShowDetail(GameObject go) {
        for (int i = 0; i < m_vfxIDs.Count; i++)
        {
            Singleton<VFXManager>.Instance.Unload(m_vfxIDs[i]);
        }
        m_vfxIDs.Add(Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_57", m_detailPage.position, PelroTo.LayerUtils.UITop, null, 1, m_detailPage.lossyScale.x * 20));
        m_forePage.gameObject.SetActive(false);
        m_detailPage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes this panel and opens the main red envelope panel at the page that matches the
    /// selected envelope's target type.
    /// </summary>
    void OnClick_OpenRedEnvelopePanel(GameObject go) {
        Close();
        RedEnvelopePanel.Open(RedEnvelopePanel.TotalPageType.RedEnvelope,
            (RedEnvelopePanel.RedEnvelopePageType)Singleton<RedEnvelopeManager>.Instance.GetCurSelectDetail().m_baseInfo.m_targetType, 0ul);
    }

    void OnClick_Share(GameObject go) {
    }

    void OnClick_Close(GameObject go) {
        Close();
    }
    #endregion

    #region 加载
    /// <summary>
    /// Loads a texture asynchronously into the given widget. The this != null check uses Unity's
    /// destroyed-object comparison, so a texture that arrives after the panel is destroyed is
    /// unloaded rather than kept.
    /// </summary>
    private void _LoadTexture(string path, UITexture trans)
    {
        TextureLoader.AsyncLoadTexture(path, (retObject) =>
        {
            Texture2D tex = retObject as Texture2D;
            if (this != null)
            {
                UITexture it = trans;
                if (it != null && tex != null)
                {
                    it.mainTexture = tex;
                }
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        }, 0);
    }
    #endregion

    /// <summary>
    /// Ids returned by VFXManager.PlayAt; OnPreDestroy passes every stored id to Unload.
    /// </summary>
    private List<uint> m_vfxIDs = new List<uint>();
    /// <summary>
    /// Base info of the envelope on show, replaced in InitPanel and compared with download ids in
    /// OnPicDownloadHandler; it starts as an empty instance rather than null.
    /// </summary>
    private Network.Messages.redEnvelopeBaseInfo tmpBase = new redEnvelopeBaseInfo();
}
