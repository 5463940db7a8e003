/*
 * Builds and runs a tabbed panel of operation activities, with one tab per open activity type and
 * a content page under "Content" for the selected tab. Open stores the requested type in a static
 * field. When the UI resources load, OnUIResLoaded registers the red-point callbacks, selects that
 * tab and schedules a check for expired tabs. Clicking a tab sends a request to the matching
 * manager. Server replies come back through OperationActivityManager.OnPlayerBusinessInfoBack into
 * OpenPanel, which creates or refreshes the content page and hides the previous one. The isclick
 * flag and m_curOpenType are shared between the click and reply paths, so a reply is shown only
 * after a click that asked for it.
 */
using System.Collections.Generic;
using Common;
using Network.Messages;
using Res;
using PelroTo;
using UnityEngine;
using Object = UnityEngine.Object;

namespace OperationActivity
{
    /// <summary>
    /// Each tab added by AddToggle carries its OperationActivityType in two places. Its GameObject
    /// name is type.ToString(), which DestroyToggle uses to find it. Its UIEventListener parameter
    /// holds the type itself, which the other methods unbox and compare.
    /// </summary>
    public class OperationActivityPanel : MaximizeBasePanel
    {
        /// <summary>
        /// Written by Open before the panel is found or created, so a newly loaded instance reads
        /// it in OnUIResLoaded. OnPreDestroy resets it to Undefine, so a later Open called without
        /// an argument does not reuse the old choice.
        /// </summary>
        private static OperationActivityType                mType;
        /// <summary>
        /// Attached in OnUIResLoaded to the existing "Content/RechargeRebate" child.
        /// CumulativeRecharge and RechargeRebate both use this one panel.
        /// </summary>
        private        RechargeRebatePanel                  m_rechargeRebatePanel;
        /// <summary>
        /// The content pages from here down to m_growMoney stay null until OpenPanel first
        /// instantiates them. DestroyToggle destroys them when their tab expires.
        /// </summary>
        public         DailySuperGift                       m_dailySuperGift;
        public         LuckyWheelPanel                      m_luckyWheel;
        public         DiscountPanel                        m_discountPanel;
        public         GrowMoney                            m_growMoney;
        /// <summary>
        /// Type of the last reply that OpenPanel accepted. A click or a reply for the same type
        /// returns early, so the current page is not rebuilt.
        /// </summary>
        private        OperationActivityType                m_curOpenType;
        /// <summary>
        /// Page that OpenPanel hides before it shows the page for another type.
        /// </summary>
        private        GameObject                           m_curOpenPanel;
        /// <summary>
        /// Tab that OpenPage selects. AddToggle fills it with the first added type while it is
        /// still Undefine.
        /// </summary>
        public         OperationActivityType                m_firstToggle;
        /// <summary>
        /// Starts true, so a reply that arrives before any click is still handled. Each click sets
        /// it again, and each accepted reply clears it.
        /// </summary>
        private        bool                                 isclick = true;
        public         Transform                            togglelist;
        /// <summary>
        /// Stays false until SetOpenPage runs, so an earlier call to OpenPage does nothing.
        /// </summary>
        private        bool                                 setData;
        /// <summary>
        /// Timer id from TimerUtil, kept so OnPreDestroy can remove the pending CheckValidToggle
        /// call.
        /// </summary>
        private        int                                  checkValidToggleTime;

        /// <summary>
        /// Effects loaded onto tabs by AddVfx with needCashVfx set. UnLoadAllVfx releases them when
        /// the panel is destroyed.
        /// </summary>
        List<VFXBase>                          vfxBase = new List<VFXBase>();

        /// <summary>
        /// Reusing a panel that is already there only activates its GameObject. This method itself
        /// does not call SetOpenPage, so only the stored mType changes.
        /// </summary>
        public static OperationActivityPanel Open(OperationActivityType type = OperationActivityType.Undefine)
        {
            mType = type;
            OperationActivityPanel panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();

            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<OperationActivityPanel>("UI/Panel/OperationActivity/OperationActivityPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            return panel;
        }

        /// <summary>
        /// Does nothing when FindUISceneByType returns no panel.
        /// </summary>
        public static void Close()
        {
            OperationActivityPanel panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>(false);

            if (panel != null)
            {
                UIManager.Instance.CloseScene(panel);
            }
        }

        /// <summary>
        /// The recharge panel component is attached before anything can open it, and togglelist is
        /// assigned before SetOpenPage walks it. After registering for four red-point types, it
        /// calls UpdatePanelRedState once for each, so the "Prompt" marks match the current state
        /// without waiting for a change. CheckValidToggle is scheduled 1.0 second after load.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();

            m_rechargeRebatePanel = m_panelOffset.Find("Content/RechargeRebate").gameObject.AddComponent<RechargeRebatePanel>();
            togglelist = m_mainToggleList;
            UIEventListener.Get(m_publicUI.FindChild("TopLeft/Close").gameObject).onClick += OnClick_Close;
            RedPointManager.Instance.AddRedPointUpdateUI(UpdatePanelRedState, RedPointType.GrowMoney, RedPointType.CumulativeRecharge, RedPointType.RechargeRebate, RedPointType.DialDiamond);
            UpdatePanelRedState(RedPointType.GrowMoney);
            UpdatePanelRedState(RedPointType.CumulativeRecharge);
            UpdatePanelRedState(RedPointType.RechargeRebate);
            UpdatePanelRedState(RedPointType.DialDiamond);
            SetOpenPage(mType);
            checkValidToggleTime = TimerUtil.SetTimeOut(1.0f, CheckValidToggle);
        }

        /// <summary>
        /// OpenPanel receives the business info replies. OnPreDestroy removes this handler again.
        /// </summary>
        protected override void OnStart()
        {
            OperationActivityManager.Instance.OnPlayerBusinessInfoBack += OpenPanel;
        }

        /// <summary>
        /// Maps the red-point type to the activity type of its tab, scans the main tabs for one
        /// whose parameter equals it, then shows or hides that tab's "Prompt" child. For example, a
        /// GrowMoney red point maps to GrowthFundActive, which is the single tab
        /// CreateDynamicToggle adds for both growth fund types. An unmapped red-point type stays
        /// Undefine, which matches none of the tabs AddToggle creates, so nothing changes. If
        /// several tabs match, the last one found is used.
        /// </summary>
        public void UpdatePanelRedState(RedPointType type)
        {
            OperationActivityType newType = OperationActivityType.Undefine;

            switch (type)

            {
                case RedPointType.GrowMoney:
                    newType = OperationActivityType.GrowthFundActive;

                    break;
                case RedPointType.CumulativeRecharge:
                    newType = OperationActivityType.CumulativeRecharge;

                    break;
                case RedPointType.RechargeRebate:
                    newType = OperationActivityType.RechargeRebate;

                    break;
                case RedPointType.DialDiamond:
                    newType = OperationActivityType.DialDiamond;

                    break;
            }

            Transform toggle = null;

            for (int i = 0; i < m_mainToggleList.childCount; i++)
            {
                if (m_mainToggleList.transform.GetChild(i) == null)
                {
                    continue;
                }


                // Unboxing a null parameter into the enum would throw, so tabs without a parameter
                // are skipped first.
                if (UIEventListener.Get(m_mainToggleList.transform.GetChild(i).gameObject).parameter != null && (OperationActivityType)UIEventListener.Get(m_mainToggleList.transform.GetChild(i).gameObject).parameter == newType)
                {
                    toggle = m_mainToggleList.transform.GetChild(i);
                }
            }

            if (toggle != null)
            {
                toggle.FindChild("Prompt").gameObject.SetActive(RedPointManager.Instance.GetRedPointState(type));
            }
        }

        /// <summary>
        /// The order of the AddToggle calls sets the tab order, and the first tab added becomes the
        /// default m_firstToggle. With no open activities, no tabs are added. Lucky wheel and group
        /// buy are not checked with IsValidToggle. Lucky wheel appears for either wheel type, and
        /// group buy depends on DiscountManager.ActivityValid.
        /// </summary>
        protected override void CreateDynamicToggle()
        {
            base.CreateDynamicToggle();
            List<OperationActivityType> m_data = OperationActivityManager.Instance.m_openActivity;

            if (m_data.Count == 0)
            {
                return;
            }

            if (m_data.Contains(OperationActivityType.DailyGift) && IsValidToggle(OperationActivityType.DailyGift))
            {
                AddToggle(OperationActivityType.DailyGift, Locale.TextManager.GetText_S(Locale.TextDef.bussiness_binfeng_des1)); //每日超值礼包
            }

            if ((m_data.Contains(OperationActivityType.GrowthFundActive) && IsValidToggle(OperationActivityType.GrowthFundActive)) || (m_data.Contains(OperationActivityType.GrowthFundGet) && IsValidToggle(OperationActivityType.GrowthFundGet)))
            {
                AddToggle(OperationActivityType.GrowthFundActive, Locale.TextManager.GetText_S(Locale.TextDef.bussiness_binfeng_des3)); //成长基金
            }

            // Besides the activity data, this tab also needs a boolean server setting read from
            // GameSettingData to be true.
            if (m_data.Contains(OperationActivityType.CumulativeRecharge) && IsValidToggle(OperationActivityType.CumulativeRecharge) && GameSettingData.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673656u))
            {
                AddToggle(OperationActivityType.CumulativeRecharge, Locale.TextManager.GetText_S(Locale.TextDef.bussiness_binfeng_des4)); //累计充值
            }

            if (m_data.Contains(OperationActivityType.RechargeRebate) && IsValidToggle(OperationActivityType.RechargeRebate))
            {
                AddToggle(OperationActivityType.RechargeRebate, Locale.TextManager.GetText_S(Locale.TextDef.bussiness_binfeng_des5)); //充值返利
            }

            if (m_data.Contains(OperationActivityType.DialDiamond) || m_data.Contains(OperationActivityType.DialBindDiamond ))
            {
                AddToggle(OperationActivityType.DialDiamond, Locale.TextManager.GetText_S(Locale.TextDef.bussiness_binfeng_des6)); //幸运转盘
            }

            if (m_data.Contains(OperationActivityType.GroupBuy) && DiscountManager.Instance.ActivityValid)
            {
                AddToggle(OperationActivityType.GroupBuy, Locale.TextManager.GetText_S(Locale.TextDef.group_buy_name)); //超级折扣
            }
        }

        /// <summary>
        /// Only the first entry's isValid flag counts. A null or empty list gives false.
        /// </summary>
        private bool IsValidToggle(OperationActivityType type)
        {
            List<OperationActivityInfo> data = OperationActivityManager.Instance.GetDataByType(type);

            if (data != null && data.Count > 0 && data[0].isValid)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 检查是否有过期的toggle
        /// </summary>
        private void CheckValidToggle()
        {
            // Unity's overloaded equality makes a destroyed panel compare equal to null, so a
            // timer that fires after destruction returns here.
            if (this == null)
            {
                return;
            }

            List<OperationActivityInfo> data = null;
            OperationActivityType       operationActivityType = OperationActivityType.Undefine;

            // Lucky wheel and group buy are skipped because their tabs are not validated through
            // GetDataByType here. Every other open type loses its tab when its data is null,
            // empty, or has an invalid first entry.
            for (int i = 0; i < OperationActivityManager.Instance.m_openActivity.Count; i++)
            {
                operationActivityType = OperationActivityManager.Instance.m_openActivity[i];

                if (operationActivityType == OperationActivityType.DialDiamond
                    || operationActivityType == OperationActivityType.DialBindDiamond
                    || operationActivityType == OperationActivityType.GroupBuy)
                {
                    continue;
                }

                // The shared growth fund tab stays while either of its types is valid, as in
                // CreateDynamicToggle.
                if (operationActivityType == OperationActivityType.GrowthFundActive
                    || operationActivityType == OperationActivityType.GrowthFundGet)
                {
                    if (!(OperationActivityManager.Instance.m_openActivity.Contains(OperationActivityType.GrowthFundActive) && IsValidToggle(OperationActivityType.GrowthFundActive))
                        && !(OperationActivityManager.Instance.m_openActivity.Contains(OperationActivityType.GrowthFundGet) && IsValidToggle(OperationActivityType.GrowthFundGet)))
                    {
                        DestroyToggle(OperationActivityType.GrowthFundActive);
                    }

                    continue;
                }

                data = OperationActivityManager.Instance.GetDataByType(operationActivityType);

                if (data == null)
                {
                    DestroyToggle(operationActivityType);
                }
                else if (data.Count == 0)
                {
                    DestroyToggle(operationActivityType);
                }
                else if (!data[0].isValid)
                {
                    DestroyToggle(operationActivityType);
                }
            }
        }

        /// <summary>
        /// Finds the tab by the name AddToggle gave it. If no tab has that name, it returns before
        /// touching any page, so calling it again for the same type is harmless. Detaching the tab
        /// and destroying it at once removes it from m_mainToggleList immediately. That way
        /// OpenPage and SetTogglePos, called at the end of this method, see the list without it.
        /// </summary>
        public void DestroyToggle(OperationActivityType type)
        {
            Transform toggle = m_mainToggleList.Find(type.ToString());

            if (toggle != null)
            {
                toggle.parent = null;
                DestroyImmediate(toggle.gameObject);
            }
            else
            {
                return;
            }

            // The shared recharge panel is only hidden, because it is the component attached in
            // OnUIResLoaded and serves two types. The pages that OpenPanel instantiated are
            // destroyed, and OpenPanel creates them again if needed.
            switch (type)
            {
                case OperationActivityType.CumulativeRecharge:
                case OperationActivityType.RechargeRebate:

                    if (m_rechargeRebatePanel != null)
                    {
                        m_rechargeRebatePanel.gameObject.SetActive(false);
                    }

                    break;
                case OperationActivityType.DailyGift:

                    if (m_dailySuperGift != null)
                    {
                        Destroy(m_dailySuperGift.gameObject);
                    }

                    break;
                case OperationActivityType.DialDiamond:

                    if (m_luckyWheel != null)
                    {
                        Destroy(m_luckyWheel.gameObject);
                    }

                    break;
                case OperationActivityType.GroupBuy:

                    if (m_discountPanel != null)
                    {
                        Destroy(m_discountPanel.gameObject);
                    }

                    break;
                case OperationActivityType.GrowthFundActive:
                case OperationActivityType.GrowthFundGet:

                    if (m_growMoney != null)
                    {
                        Destroy(m_growMoney.gameObject);
                    }

                    break;
                case OperationActivityType.CashGiftBag:
                    break;
            }

            // Undefine matches no tab, so OpenPage falls back to selecting the first remaining
            // tab.
            SetOpenPage(OperationActivityType.Undefine);
            SetTogglePos();
        }

        /// <summary>
        /// For main tabs, asks OperationActivityManager whether the tab's stored type is open. Tabs
        /// without a listener or parameter, and all non-main tabs, give false.
        /// </summary>
        protected override bool CheckFunction(bool isMain, GameObject go)
        {
            if (isMain)
            {
                if (UIEventListener.Get(go) == null)
                {
                    return false;
                }

                if (UIEventListener.Get(go).parameter == null)
                {
                    return false;
                }

                return OperationActivityManager.Instance.CheckOpen((OperationActivityType)UIEventListener.Get(go).parameter);
            }
            return false;
        }

        /// <summary>
        /// Each unsubscription is skipped when that manager's Instance is null. The timer removal
        /// and the effect unloading run in every case.
        /// </summary>
        protected override void OnPreDestroy()
        {
            mType = OperationActivityType.Undefine;

            if (OperationActivityManager.Instance != null)
            {
                OperationActivityManager.Instance.OnPlayerBusinessInfoBack -= OpenPanel;
            }

            if (RedPointManager.Instance != null)
            {
                RedPointManager.Instance.RemoveRedPointUpdateUI(UpdatePanelRedState, RedPointType.GrowMoney, RedPointType.CumulativeRecharge, RedPointType.RechargeRebate, RedPointType.DialDiamond);
            }

            TimerUtil.RemoveTimeOut(checkValidToggleTime);
            UnLoadAllVfx();
        }

        /// <summary>
        /// Sets setData, so OpenPage stops returning early from now on.
        /// </summary>
        private void SetOpenPage(OperationActivityType type)
        {
            m_firstToggle = type;
            setData       = true;
            OpenPage();
        }

        /// <summary>
        /// Waits until the base panel reports it has loaded and not closed, and until a page has
        /// been requested. It marks the matching tab as selected and calls OnClick_MainToggle
        /// directly, so the request for that tab's data is sent as if it had been clicked.
        /// </summary>
        private void OpenPage()
        {
            if (hasLoaded == false || hasClosed == true || setData == false)
            {
                return;
            }
            for (int i = 0; i < togglelist.childCount; i++)
            {
                if (UIEventListener.Get(togglelist.transform.GetChild(i).gameObject).parameter != null && (OperationActivityType)UIEventListener.Get(togglelist.transform.GetChild(i).gameObject).parameter == m_firstToggle)
                {
                    togglelist.transform.GetChild(i).GetComponent<UIToggle>().SetValue(true);
                    OnClick_MainToggle(togglelist.transform.GetChild(i).gameObject);
                    return;
                }
            }

            // With no match, it falls back to the first tab. With no tabs, nothing is opened.
            if (togglelist.childCount == 0)
            {
                return;
            }

            // Selecting the first tab runs the same click path as a real click.
            togglelist.transform.GetChild(0).GetComponent<UIToggle>().SetValue(true);
            OnClick_MainToggle(togglelist.transform.GetChild(0).gameObject);
        }

        /// <summary>
        /// Clones m_mainToggleClone under the main tab list. Both labels get the given text. By
        /// default the checked label has no effect and the colour (49, 39, 37)/255. Types listed in
        /// ToggoleListWithVFX instead get a particle effect, an outline of (219, 77, 0)/255 and the
        /// text colour (255, 251, 226)/255.
        /// </summary>
        private void AddToggle(OperationActivityType type, string toggleName)
        {
            GameObject toggle = NGUITools.AddChild(m_mainToggleList.gameObject, m_mainToggleClone);
            toggle.name                              = type.ToString();
            UIEventListener.Get(toggle.gameObject).parameter  = type;
            toggle.transform.Find("Name").GetComponent<UILabel>().text       = toggleName;

            UILabel checkedNameLabel = toggle.transform.Find("Check/Name").GetComponent<UILabel>();
            checkedNameLabel.text        = toggleName;
            checkedNameLabel.effectStyle = UILabel.Effect.None;
            checkedNameLabel.color       = new Color(49.0f / 255.0f, 39.0f / 255.0f, 37.0f / 255.0f);

            if (OperationActivityManager.Instance.ToggoleListWithVFX.Contains(type))
            {
                // Scaled 60 times and kept in vfxBase for unloading. Its render queue is set
                // relative to the "Check" widget.
                AddVfx(toggle.transform, "VFX/ui/vfx_25_203", Vector3.zero, 60, true, toggle.transform.FindChild("Check"));
                checkedNameLabel.effectStyle = UILabel.Effect.Outline;
                checkedNameLabel.effectColor = new Color(219.0f / 255.0f, 77.0f / 255.0f, 0.0f);
                checkedNameLabel.color       = new Color(1.0f, 251.0f / 255.0f, 226.0f / 255.0f);
            }

            if (m_firstToggle == OperationActivityType.Undefine)
            {
                m_firstToggle = type;
            }
        }

        /// <summary>
        /// 需要释放的vfx,目前只有toggle上的先缓存一下
        /// </summary>
        void UnLoadAllVfx()
        {
            // An effect destroyed elsewhere compares equal to null and is skipped. The list is
            // cleared afterwards either way.
            for (int i = 0; i < vfxBase.Count; i++)
            {
                if (vfxBase[i] != null)
                {
                    VFXManager.Instance.Unload(vfxBase[i]);
                }
            }

            vfxBase.Clear();
        }



        /// <summary>
        /// LoadVFX delivers the effect through a callback, so the panel may already be destroyed
        /// when it runs. The this != null check then drops the effect. Reset runs before the scale
        /// and position are set, so it does not undo them. The layer is copied from the parent,
        /// which keeps the effect on the same camera layer as the tab.
        /// </summary>
        private void AddVfx(Transform m_raceVfxRoot, string path, Vector3 pos,float scale = 1.0f,bool needCashVfx = true, Transform tagetTran = null, bool isFront = false)
        {
            VFXManager.Instance.LoadVFX<VFXffect>(path, false, (vfx, arrobj) =>
            {
                if (vfx != null && this != null)
                {
                    vfx.transform.parent              = m_raceVfxRoot;
                    vfx.transform.name                = "effect";
                    vfx.transform.Reset();
                    vfx.transform.SetLayerRecursively(m_raceVfxRoot.gameObject.layer, true);
                    vfx.Play();
                    vfx.transform.localScale    = Vector3.one * scale;
                    vfx.transform.localPosition = pos;
                    vfx.ResetScale();

                    if (needCashVfx)
                    {
                        vfxBase.Add(vfx);
                    }

                    if (tagetTran != null)
                    {
                        UIVFXRenderQueue.SetUIVFXRenderQueue(vfx, tagetTran.GetComponent<UIWidget>(), isFront);
                    }
                }
            });
        }

        /// <summary>
        /// Closes through the static Close, which looks the panel up again instead of using this
        /// instance.
        /// </summary>
        private void OnClick_Close(GameObject go)
        {
            Close();
        }

        /// <summary>
        /// The base handling runs first. A tab without a parameter, or the tab whose page is
        /// already current, sends no request. Setting isclick lets OpenPanel accept the next reply.
        /// Lucky wheel and group buy send their requests to their own managers. All other types ask
        /// OperationActivityManager, whose reply arrives at OpenPanel through
        /// OnPlayerBusinessInfoBack.
        /// </summary>
        protected override void OnClick_MainToggle(GameObject go)
        {
            base.OnClick_MainToggle(go);

            if (UIEventListener.Get(go) == null)
            {
                return;
            }

            if (UIEventListener.Get(go).parameter == null)
            {
                return;
            }

            if (m_curOpenType == (OperationActivityType)UIEventListener.Get(go).parameter)
            {
                return;
            }

            isclick = true;

            if ((OperationActivityType)UIEventListener.Get(go).parameter == OperationActivityType.DialDiamond)
            {
                LuckyWheelManager.Instance.RequestSelfDialInfo();
            }
            else if ((OperationActivityType)UIEventListener.Get(go).parameter == OperationActivityType.GroupBuy)
            {
                DiscountManager.Instance.RequestOpen();
            }
            else
            {
                OperationActivityManager.Instance.RequestBusinessInfo((OperationActivityType)UIEventListener.Get(go).parameter);
            }
        }

        public void OpenPanel(OperationActivityType type, GS2U_BusinessPlayerInfo info = null)
        {
            // A reply is handled only after a tab click sets isclick, so replies that arrive
            // unasked are ignored. GrowthFundGet passes while the growth fund is current because
            // its page needs both replies and the second may arrive after isclick was cleared.
            if (!isclick && !(type == OperationActivityType.GrowthFundGet && m_curOpenType == OperationActivityType.GrowthFundActive))
            {
                return;
            }

            // A second reply for the page that is already current is ignored.
            if (m_curOpenType == type)
            {
                return;
            }

            // Replies other than GrowthFundGet hide the page shown before. The growth fund page is
            // switched to by its GrowthFundActive reply.
            if (m_curOpenPanel != null && type != OperationActivityType.GrowthFundGet)
            {
                m_curOpenPanel.SetActive(false);
            }

            switch (type)
            {
                // Both recharge types reuse one panel, which Initialize rebuilds for the given
                // type and reply.
                case OperationActivityType.CumulativeRecharge:
                case OperationActivityType.RechargeRebate:
                    m_curOpenPanel = m_rechargeRebatePanel.gameObject;
                    m_rechargeRebatePanel.gameObject.SetActive(true);
                    m_rechargeRebatePanel.Initialize(type, info);
                    break;

                case OperationActivityType.DailyGift:

                    // The first time, it instantiates the prefab under "Content" with unit scale
                    // and zero position, then passes the claim count to SetActivityNum. Later
                    // replies refresh the existing page through Init.
                    if (m_dailySuperGift == null)
                    {
                        GameObject t_go = Instantiate(ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/OperationActivity/DailySuperGift")) as GameObject;
                        t_go.transform.parent        = m_panelOffset.Find("Content");
                        t_go.transform.localScale    = Vector3.one;
                        t_go.transform.localPosition = Vector3.zero;
                        m_dailySuperGift             = t_go.AddComponent<DailySuperGift>();
                        m_dailySuperGift.SetActivityNum(info.m_claimNum);
                    }
                    else
                    {
                        m_dailySuperGift.Init(info.m_claimNum);
                    }

                    m_curOpenPanel = m_dailySuperGift.gameObject;
                    m_dailySuperGift.gameObject.SetActive(true);

                    break;

                case OperationActivityType.DialDiamond:

                    // Created the same way as the daily gift page. An existing wheel page is
                    // refreshed without using info.
                    if (m_luckyWheel == null)
                    {
                        GameObject t_go = Instantiate(ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/LuckyWheelPanel/LuckyWheelPanel")) as GameObject;
                        t_go.transform.parent        = m_panelOffset.Find("Content");
                        t_go.transform.localScale    = Vector3.one;
                        t_go.transform.localPosition = Vector3.zero;
                        m_luckyWheel                 = t_go.AddComponent<LuckyWheelPanel>();
                    }
                    else
                    {
                        m_luckyWheel.UpdteWheelPanel();
                    }

                    m_curOpenPanel = m_luckyWheel.gameObject;
                    m_luckyWheel.gameObject.SetActive(true);
                    break;

                case OperationActivityType.GroupBuy:

                    if (m_discountPanel == null)
                    {
                        GameObject t_go = Instantiate(ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/DiscountPanel/DiscountPanel")) as GameObject;
                        t_go.transform.parent        = m_panelOffset.Find("Content");
                        t_go.transform.localScale    = Vector3.one;
                        t_go.transform.localPosition = Vector3.zero;
                        m_discountPanel              = t_go.AddComponent<DiscountPanel>();
                    }
                    else
                    {
                        m_discountPanel.UpdatePanel();
                    }

                    m_curOpenPanel = m_discountPanel.gameObject;
                    m_discountPanel.gameObject.SetActive(true);
                    break;

                // 成长基金，需要两个协议都返回来，才可以打开
                case OperationActivityType.GrowthFundActive: // 激活信息
                    // Each half of the reply is kept in a static field on GrowMoney, and the page
                    // is shown only once the other half is already stored. For example, if
                    // GrowthFundActive arrives while PlayerinfoForGet is null, the reply is only
                    // stored. m_curOpenType then becomes GrowthFundActive and isclick is cleared.
                    // The later GrowthFundGet reply still passes the isclick test at the top,
                    // stores its half, finds PlayerinfoForBuy set, and shows the page.
                    GrowMoney.PlayerinfoForBuy = info;
                    if (GrowMoney.PlayerinfoForGet != null)
                    {
                        if (m_growMoney == null)
                        {
                            GameObject t_go = Instantiate(ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/OperationActivity/GrowMoney")) as GameObject;
                            t_go.transform.parent = m_panelOffset.Find("Content");
                            t_go.transform.localScale = Vector3.one;
                            t_go.transform.localPosition = Vector3.zero;
                            m_growMoney = t_go.AddComponent<GrowMoney>();
                        }
                        m_curOpenPanel = m_growMoney.gameObject;
                        m_growMoney.gameObject.SetActive(true);
                    }
                    break;
                case OperationActivityType.GrowthFundGet: // 领取信息
                    GrowMoney.PlayerinfoForGet = info;
                    if(GrowMoney.PlayerinfoForBuy != null)
                    {
                        if (m_growMoney == null)
                        {
                            GameObject t_go = Instantiate(ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/OperationActivity/GrowMoney")) as GameObject;
                            t_go.transform.parent = m_panelOffset.Find("Content");
                            t_go.transform.localScale = Vector3.one;
                            t_go.transform.localPosition = Vector3.zero;
                            m_growMoney = t_go.AddComponent<GrowMoney>();
                        }
                        m_curOpenPanel = m_growMoney.gameObject;
                        m_growMoney.gameObject.SetActive(true);
                    }
                    break;
                case OperationActivityType.CashGiftBag:
                    break;
            }

            // Recorded even when the growth fund page is still waiting for its other half.
            // Clearing isclick makes later replies that nobody asked for return early.
            m_curOpenType = type;
            isclick       = false;
        }
    }
}
