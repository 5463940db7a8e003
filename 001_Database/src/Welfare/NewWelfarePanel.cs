/*
 * Runs a welfare screen with two parts: a scrollable column of toggle buttons on the left, one per
 * daily welfare entry from WelfareManager, and a content area on the right where each page is
 * found or cloned on demand and shown alone. Open finds or opens the scene and records a target
 * page through ToPage. Once resources load, OnUIResLoaded registers page script types and
 * red-point listeners, then ApplyToPage builds the list and selects either the requested page or
 * the first visible button. InitConfig fills m_contents, InitDailyList maps entry ids to DailyObj
 * button wrappers, UpdateDailyList stacks and highlights the buttons, and OnClickWelfare swaps the
 * visible page. Other code reaches page scripts through GetScript and the public refresh methods.
 */
using UnityEngine;
using System.Collections.Generic;
using Network.Messages;
using Common;

namespace Welfare
{
    public class NewWelfarePanel : MaximizeBasePanel
    {
        /// <summary>
        /// Describes one content page: the child name looked up under PanelOffset/Content, a
        /// template path to clone when that child is missing, the welfare type, and a param that
        /// tells apart several pages of one type, such as operator activity tabs. m_content stays
        /// null until OnClickWelfare shows the page.
        /// </summary>
        private class TContentConfig
        {
            public string m_name = "";
            public string m_template = "";

            public int m_param = 0;
            public GameObject m_content = null;

            public WelfareType m_type;

            public TContentConfig(WelfareType type, string name, string template, int param = 0)
            {
                m_name = name;
                m_template = template;
                m_content = null;
                m_type = type;
                m_param = param;
            }
        }

        /// <summary>
        /// Wraps one left-hand button: its transform, the "Vfx" flash child used as its red point,
        /// the "Check" sprite whose alpha marks the selected button, the welfare entry it opens,
        /// and whether it should be shown.
        /// </summary>
        private class DailyObj
        {
            public bool isShow;
            //按钮
            public Transform btnTrs;
            //闪烁
            public GameObject vfxObj;
            //按钮被背景状态
            public UISprite highSpr;
            //福利内容
            public WelfareInfo data;

            /// <summary>
            /// The button must have children named Vfx and Check. Visibility starts from the menu
            /// open condition and the entry's show type.
            /// </summary>
            public DailyObj(WelfareInfo info, Transform self)
            {
                data = info;
                var type = info.type;
                btnTrs = self;
                vfxObj = btnTrs.FindChild("Vfx").gameObject;
                highSpr = btnTrs.Find("Check").GetComponent<UISprite>();
                //按钮是否开启
                isShow = MainMenuPanel.IsMenuActive(info.openconditions, info.parameter) && info.showType != WelfareShowType.NoShow;

                // These two cases can only narrow isShow, never turn it on. For example, a
                // SevenDay entry whose open condition holds still ends hidden when
                // NeedShowSevenDay returns false. Other types keep the value computed above.
                switch (type)
                {
                    case WelfareType.SevenDay:
                        isShow &= Singleton<WelfareManager>.Instance.NeedShowSevenDay();
                        break;
                    case WelfareType.MobileBind:
                        // Shown only when the static flag equals exactly 1, so the default 0 hides
                        // the mobile bind button.
                        isShow &= showByCommand_mobileBind == 1;
                        break;
                };
            }
        }

        //手机绑定显示标记
        public static uint showByCommand_mobileBind;

        //每日福利列表信息
        private List<WelfareInfo> m_dailyInfo;
        /// <summary>
        /// Keyed by WelfareInfo.id. It is cleared in ResetUI and refilled by InitDailyList, and
        /// UpdateDailyList only lays out entries that have a wrapper here.
        /// </summary>
        private Dictionary<int, DailyObj> m_dailyObj = new Dictionary<int, DailyObj>();
        //按钮右上角红点
        private Dictionary<WelfareType, GameObject> m_point = new Dictionary<WelfareType, GameObject>();
        //每日福利界面
        private Dictionary<WelfareType, System.Type> m_types = new Dictionary<WelfareType, System.Type>();
        //界面缓存列表
        private List<TContentConfig> m_contents = new List<TContentConfig>();
        //约定的按钮高度
        private int m_itemHeight = 75;
        /// <summary>
        /// Assigned in InitDailyList and scrolled back to its start by UpdateDailyList on the first
        /// layout.
        /// </summary>
        private UIScrollView scroll;

        /// <summary>
        /// 打开福利界面
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static NewWelfarePanel Open(WelfareType type = WelfareType.Undefine)
        {
            // Reactivates an existing instance before falling back to opening the scene from its
            // prefab path. If resources are not loaded yet, ToPage only stores the target, and
            // OnUIResLoaded applies it later.
            var panel = Common.UIManager.Instance.FindUISceneByType<NewWelfarePanel>(true);
            if (panel == null)
                panel = Common.UIManager.Instance.OpenScene<NewWelfarePanel>("UI/Panel/WelfarePanel/NewWelfarePanel", true);
            else
            {
                panel.gameObject.SetActive(true);
            }

            if (panel != null)
            {
                panel.ToPage(type);
            }

            return panel;
        }

        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();

            Common.UIManager.Instance.OpenCamera(Common.CameraType.CAMERA_WELFARE);
            // Runs before ResetUI, so InitConfig reads the operator activity list only after this
            // call.
            Singleton<WelfareManager>.Instance.RefreshOperatorAct();

            // Maps each welfare type to the script that OnClickWelfare attaches to its page, and
            // GetScript searches this map in reverse. MonthCard and GloryPraise are registered
            // only when their server setting flags are true; without an entry, a page is still
            // shown but no script is attached.
            m_types.Add(WelfareType.EveryDay, typeof(NewEveryDayPanel));
            m_types.Add(WelfareType.SevenDay, typeof(SevenDayPanel));
            m_types.Add(WelfareType.MobileBind, typeof(MobileBind));
            m_types.Add(WelfareType.FriedsLottery, typeof(LuckyCoinWelfare));
            if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673612u))
            {
                m_types.Add(WelfareType.MonthCard, typeof(RechargeMonthCard));
            }

            m_types.Add(WelfareType.LeavedExp, typeof(LeavedExp));
            m_types.Add(WelfareType.ResUpdate, typeof(ResUpdateReward));
            m_types.Add(WelfareType.GrowGift, typeof(GrowGift));
            m_types.Add(WelfareType.OnlineReward, typeof(OnlineRewardPanel));
            m_types.Add(WelfareType.SevendayTarget, typeof(SevendayTargetPanel));
            m_types.Add(WelfareType.OperatorActivity, typeof(OperatorActivity));
            m_types.Add(WelfareType.GoddessRefindRes, typeof(GoddessRefindRespanel));
            m_types.Add(WelfareType.MoneyTree, typeof(MoneyTreePanel));
            m_types.Add(WelfareType.FoodsGet, typeof(FoodsGetPanel));
            m_types.Add(WelfareType.VIPCard, typeof(VipCard));
            if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673674u))
            {
                m_types.Add(WelfareType.GloryPraise, typeof(GloryPraisePanel));
            }

            //红点监听
            Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdatePoint, RedPointType.Welfare, RedPointType.GoddessRes);
            Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdatePoint, RedPointType.Welfare, RedPointType.FoodsGets);
            // With false, this only hides the pages and rebuilds m_contents. ApplyToPage then
            // builds the button list and picks the page.
            ResetUI(false);
            ApplyToPage();
        }

        /// <summary>
        /// Maps each red-point type to the flash object of its welfare button. Types with no stored
        /// button object are ignored.
        /// </summary>
        private void UpdatePoint(RedPointType type)
        {
            if (type == RedPointType.GoddessRes && m_point.ContainsKey(WelfareType.GoddessRefindRes))
            {
                m_point[WelfareType.GoddessRefindRes].SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.GoddessRes));
            }
            if (type == RedPointType.FoodsGets && m_point.ContainsKey(WelfareType.FoodsGet) && m_point[WelfareType.FoodsGet] != null)
            {
                m_point[WelfareType.FoodsGet].SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.FoodsGets));
            }
        }

        /// <summary>
        /// Checks the managers for null before closing the welfare camera and unregistering the
        /// red-point callback.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (Common.UIManager.Instance != null)
            {
                Common.UIManager.Instance.CloseCamera(Common.CameraType.CAMERA_WELFARE);
            }
            if (Singleton<RedPointManager>.Instance != null)
            {
                Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdatePoint,
                RedPointType.Welfare, RedPointType.GoddessRes);
            }
        }

        //获取脚本
        public T GetScript<T>(int param = 0) where T : MonoBehaviour
        {
            // Takes the first welfare type whose registered script type is T, then the page config
            // with that type and param. For example, GetScript<OperatorActivity>(3) looks for the
            // OperatorActivity config with m_param 3, the OptAct_3 tab.
            WelfareType type = WelfareType.Undefine;

            foreach (var item in m_types)
            {
                if (item.Value == typeof(T))
                {
                    type = item.Key;
                    break;
                }
            }

            TContentConfig config = m_contents.Find(o => (o.m_type == type && o.m_param == param));

            // The Unity object test is false until OnClickWelfare has created the page, so callers
            // get null for pages never opened.
            if (config.m_content)
                return config.m_content.GetComponent<T>();

            return null;
        }

        /// <summary>
        /// Rebuilds m_contents from scratch, which drops any m_content links from earlier clicks;
        /// OnClickWelfare finds the pages again by name. Fixed pages use an empty template path and
        /// are expected to exist by name under PanelOffset/Content.
        /// </summary>
        private void InitConfig()
        {
            //读取当天福利信息
            m_dailyInfo = Singleton<WelfareManager>.Instance.m_dailyInfo;

            m_contents.Clear();
            m_contents.Add(new TContentConfig(WelfareType.EveryDay, "NewEveryDay", ""));
            m_contents.Add(new TContentConfig(WelfareType.SevenDay, "SevenDay", ""));
            m_contents.Add(new TContentConfig(WelfareType.MobileBind, "MobileCheck", ""));
            m_contents.Add(new TContentConfig(WelfareType.FriedsLottery, "FriendsLottery", ""));
            m_contents.Add(new TContentConfig(WelfareType.MonthCard, "MonthCard", ""));
            m_contents.Add(new TContentConfig(WelfareType.LeavedExp, "LeavedExp", ""));
            m_contents.Add(new TContentConfig(WelfareType.ResUpdate, "ResUpdate", ""));
            m_contents.Add(new TContentConfig(WelfareType.GrowGift, "GrowingGift", ""));
            m_contents.Add(new TContentConfig(WelfareType.OnlineReward, "OnlineReward", ""));
            m_contents.Add(new TContentConfig(WelfareType.SevendayTarget, "SevendayTarget", ""));
            m_contents.Add(new TContentConfig(WelfareType.GoddessRefindRes, "GoddessRefindRes", ""));
            m_contents.Add(new TContentConfig(WelfareType.MoneyTree, "MoneyTree", ""));
            m_contents.Add(new TContentConfig(WelfareType.FoodsGet, "FoodsGetPanel", ""));
            m_contents.Add(new TContentConfig(WelfareType.VIPCard, "VipCard", ""));
            m_contents.Add(new TContentConfig(WelfareType.GloryPraise, "GloryPraise", ""));

            // Collects distinct exchange types in first-seen order. For example, activities with
            // types 2, 5, 2 give tags [2, 5], which become pages OptAct_2 and OptAct_5, both
            // cloned from the OptActivity template with the tag as param.
            List<int> tags = new List<int>();

            //运营活动界面获取
            List<GS2U_OperateAct_Exchange> optActs = Singleton<WelfareManager>.Instance.m_operatorActivity;
            for (int i = 0; i < optActs.Count; i++)
            {
                //第一次加入tab类型
                if (!tags.Exists(t => (t == optActs[i].m_exchangeType)))
                {
                    tags.Add(optActs[i].m_exchangeType);
                }
            }

            for (int i = 0; i < tags.Count; i++)
            {
                m_contents.Add(new TContentConfig(WelfareType.OperatorActivity, "OptAct_" + tags[i], "Anchor/Offset/Template/OptActivity", tags[i]));
            }
        }

        /// <summary>
        /// 初始化左侧每日福利列表
        /// </summary>
        private GameObject InitDailyList()
        {
            // Returns null when the container or its first child is missing. The first child is
            // the clone template and is also reused as the first button.
            Transform toggles = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles");
            Transform templete = toggles == null ? null : toggles.GetChild(0);

            if (toggles == null || templete == null)
                return null;

            int index = 0;
            scroll = toggles.GetComponent<UIScrollView>();

            // Hides everything first, so only buttons activated in the loop below, or repositioned
            // later, are visible.
            PanelTool.HideAllChild(toggles);
            UISprite spr = templete.FindChild("Check").GetComponent<UISprite>();
            // Row spacing is the Check sprite height plus a 3 pixel gap. For example, a 72 pixel
            // sprite gives 75, the same as the default.
            m_itemHeight = spr.height + 3;

            // FoodsGet never gets a button, and MoneyTree, GloryPraise and VIPCard need server
            // flags. A skipped entry still advances index, so the child at that position stays
            // hidden.
            for (; index < m_dailyInfo.Count; index++)
            {
                var type = m_dailyInfo[index].type;
                if (type == WelfareType.FoodsGet)
                    continue;
                if (type == WelfareType.MoneyTree && !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673667u))
                    continue;
                if (type == WelfareType.GloryPraise && !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673674u))
                    continue;
                if (type == WelfareType.VIPCard && !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673669u))
                    continue;

                GameObject child = null;
                // Children are reused by position, and new ones are cloned from the template when
                // the list is longer than the existing children.
                if (index < toggles.childCount)
                    child = toggles.GetChild(index).gameObject;
                else
                    child = NGUITools.AddChild(toggles.gameObject, templete.gameObject);
                // The name is the type plus a positive param, for example OperatorActivity with
                // param 4 gives "OperatorActivity4". OpenMusePanel finds buttons by the names
                // "LeavedExp" and "EveryDay".
                child.name = m_dailyInfo[index].type + (m_dailyInfo[index].param > 0 ? "" + m_dailyInfo[index].param : "");
                child.SetActive(true);
                UILabel nameLabel = child.transform.FindChild("Name").GetComponent<UILabel>();
                UILabel checkedNameLabel = child.transform.FindChild("Check/Name").GetComponent<UILabel>();
                if (nameLabel && checkedNameLabel)
                {
                    nameLabel.text = m_dailyInfo[index].name;
                    checkedNameLabel.text = m_dailyInfo[index].name;
                }

                // The entry is stored on the listener so that OnClickWelfare can read it back to
                // choose the page.
                UIEventListener listener = UIEventListener.Get(child);
                listener.onClick = OnClickWelfare;
                listener.parameter = m_dailyInfo[index];

                DailyObj daily = new DailyObj(m_dailyInfo[index], child.transform);

                // Replacing by id means a duplicate id keeps only the last button built.
                if (m_dailyObj.ContainsKey(m_dailyInfo[index].id))
                {
                    m_dailyObj[m_dailyInfo[index].id] = daily;
                }
                else
                {
                    m_dailyObj.Add(m_dailyInfo[index].id, daily);
                }

                // The flash object becomes the red point for this welfare type, and a later entry
                // of the same type overwrites it.
                if (daily.vfxObj != null)
                {
                    if (m_point.ContainsKey(m_dailyInfo[index].type))
                    {
                        m_point[m_dailyInfo[index].type] = daily.vfxObj;
                    }
                    else
                    {
                        m_point.Add(m_dailyInfo[index].type, daily.vfxObj);
                    }
                }
            }

            // Here index equals the entry count, so this hides leftover children from a longer
            // earlier list.
            for (; index < toggles.childCount; index++)
            {
                toggles.GetChild(index).gameObject.SetActive(false);
            }

            return UpdateDailyList(true);
        }

        /// <summary>
        /// 刷新每日福利列表
        /// </summary>
        private GameObject UpdateDailyList(bool isFirst)
        {
            // Walks the entries in list order and stacks the visible ones downward with no gaps.
            // For example, with a height of 75 and entries A visible, B hidden, C visible, A sits
            // at y 0 and C at y -75. Returns the first visible button, or null if none is visible.
            GameObject first = null;
            //用于调整位置
            int showIndex = 0;

            for (int index = 0; index < m_dailyInfo.Count; index++)
            {
                DailyObj daily = null;
                if (m_dailyObj.TryGetValue(m_dailyInfo[index].id, out daily))
                {
                    var info = m_dailyInfo[index];
                    daily.btnTrs.gameObject.SetActive(daily.isShow);
                    if (daily.isShow)
                    {
                        if (first == null)
                        {
                            first = daily.btnTrs.gameObject;
                        }
                        daily.btnTrs.localPosition = new Vector3(0, -showIndex * m_itemHeight, 0);

                        // On the first layout, the top visible button is selected and highlighted.
                        // Later calls keep the current selection and only mirror each toggle into
                        // its highlight alpha.
                        if (isFirst)
                        {
                            daily.btnTrs.GetComponent<UIToggle>().value = showIndex == 0;
                            daily.highSpr.alpha = showIndex == 0 ? 1 : 0;
                        }
                        else
                        {
                            daily.highSpr.alpha = daily.btnTrs.GetComponent<UIToggle>().value ? 1 : 0;
                        }

                        // Sets the default flash rule, which the three type checks below override,
                        // because the last SetActive call wins.
                        daily.vfxObj.SetActive(info.showType == WelfareShowType.ShowAndVfx && info.needVfx);
                        if (info.type == WelfareType.LeavedExp)
                        {
                            bool halfFull = Singleton<WelfareManager>.Instance.IsLeaveExpHalfFull();
                            daily.vfxObj.SetActive(halfFull);
                        }
                        if (info.type == WelfareType.GoddessRefindRes)
                        {
                            bool bRet = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.GoddessRes);
                            //清理贴图
                            Singleton<TransformManager>.Instance.RetrieveResAble();
                            daily.vfxObj.SetActive(bRet);
                        }
                        if (info.type == WelfareType.FoodsGet)
                        {
                            var bRet = Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.FoodsGets);
                            daily.vfxObj.SetActive(bRet);
                        }
                        showIndex++;
                    }
                }
            }

            // The scroll view is reset only on the first layout, so later refreshes keep the
            // user's scroll position.
            if (isFirst)
                scroll.ResetPosition();

            return first;
        }

        public void ResetUI(bool needSelFist = true)
        {
            // Clearing the map drops every button wrapper. Until InitDailyList runs again,
            // UpdateDailyList has nothing to lay out and ApplyToPage finds no target.
            m_dailyObj.Clear();
            Transform content = rootTransform.FindChild("PanelOffset/Content");
            for (int i = 0; i < content.childCount; i++)
                content.GetChild(i).gameObject.SetActive(false);
            InitConfig();

            // With true, this rebuilds the list and opens the first visible button. Nothing opens
            // when the list is empty, because OnClickWelfare ignores null.
            if (needSelFist)
            {
                GameObject fist = InitDailyList();
                OnClickWelfare(fist);
            }
        }

        /// <summary>
        /// 外部刷新七日签到按钮
        /// </summary>
        public void SevenDayCheckState(int index, CheckState state)
        {
            SevenDayPanel sdPanel = GetScript<SevenDayPanel>();

            // Only days 1 to 7 are forwarded. The call does nothing while the seven-day page has
            // not been created.
            if (index >= 1 && index <= 7 && sdPanel != null)
            {
                sdPanel.ChangeBtnState(index, state);
            }
        }

        /// <summary>
        /// 外部刷新每日领取按钮
        /// </summary>
        public void FoodGetsCheckState(bool isget)
        {
            // Does nothing until the foods page has been opened once and its script attached.
            FoodsGetPanel foodsPanel = GetScript<FoodsGetPanel>();

            if (foodsPanel != null)
            {
                foodsPanel.CheckBtn(isget);
            }
        }

        /// <summary>
        /// 外部刷新金钱树目前领取情况
        /// </summary>
        /// <param name="msg"></param>
        public void MoneyTreeCheckState(GS2U_MoneyTreeAck msg)
        {
            // Does nothing until the money tree page has been opened once and its script attached.
            MoneyTreePanel moneyPanel = GetScript<MoneyTreePanel>();
            if (moneyPanel != null)
            {
                moneyPanel.UpdatePanel(msg);
            }
        }

        /// <summary>
        /// 外部刷新提示
        /// </summary>
        /// <param name="info"></param>
        public void ChangeCheckState(WelfareInfo info)
        {
            if (info == null)
                return;

            // Only MobileBind and LeavedExp refresh their page here. Any non-null info still
            // relays out the list, with isFirst false so the current selection is kept.
            if (info.type == WelfareType.MobileBind)
            {
                MobileBind script = GetScript<MobileBind>();
                if (script)
                    script.ChangeBtnState();
            }
            else if (info.type == WelfareType.LeavedExp)
            {
                LeavedExp script = GetScript<LeavedExp>();
                if (script)
                {
                    script.UpdateLeavedInfo();
                }
            }

            //红点消除
            UpdateDailyList(false);
        }

        //跳转用
        private int toPageParam = 0;
        private WelfareType toPage = WelfareType.Undefine;

        /// <summary>
        /// The param picks among pages of the same type, for example one operator activity tab.
        /// </summary>
        public void ToPage(WelfareType _page, int _param = 0)
        {
            toPage = _page;
            toPageParam = _param;
            ApplyToPage();
        }

        private void ApplyToPage()
        {
            // Returns early before resources load; OnUIResLoaded calls this again. The stored
            // target is not cleared, so later calls select it again.
            if (hasClosed || !hasLoaded)
                return;

            GameObject first = InitDailyList();

            if (toPage == WelfareType.Undefine)
            {
                OnClickWelfare(first);
                return;
            }

            // Matches both type and param. The toggle is set for the visual state, then the click
            // handler shows the page. When nothing matches, no page is selected.
            foreach (var item in m_dailyObj.Values)
            {
                if (item.data.type == toPage && item.data.param == toPageParam && item.btnTrs != null)
                {
                    UIToggle tog = item.btnTrs.GetComponent<UIToggle>();
                    if (tog != null)
                    {
                        tog.SetValue(true);
                    }

                    OnClickWelfare(item.btnTrs.gameObject);
                    return;
                }
            }
        }

        //资源找回对象
        public ResUpdateReward resUpdateReward { get { return GetScript<ResUpdateReward>(); } }
        //月卡对象
        public RechargeMonthCard monthCard { get { return GetScript<RechargeMonthCard>(); } }

        /// <summary>
        /// 点击左侧每日福利进入某一页福利界面
        /// </summary>
        /// <param name="go"></param>
        private void OnClickWelfare(GameObject go)
        {
            // Ignores null, which InitDailyList returns when no button is visible or the container
            // is missing.
            if (go == null)
                return;
            UIEventListener listener = go.GetComponent<UIEventListener>();
            WelfareInfo info = (WelfareInfo)listener.parameter;

            TContentConfig content = null;
            // Picks the config whose type and param match the clicked entry. An entry with no
            // config does nothing.
            if (info != null && null != (content = m_contents.Find(o => (info.type == o.m_type && info.param == o.m_param))))
            {
                Transform contentTrans = rootTransform.FindChild("PanelOffset/Content");
                Transform selected = contentTrans.FindChild(content.m_name);
                Transform template = null;

                //还没创建
                if (selected == null)
                {
                    // Clones the template only when the page does not exist yet, and names the
                    // clone so later clicks find it by name.
                    if ((template = rootTransform.FindChild(content.m_template)) != null)
                    {
                        selected = NGUITools.AddChild(contentTrans.gameObject, template.gameObject).transform;
                        selected.name = content.m_name;
                    }
                }

                //这里判断一次是因为有些福利可能因为没有页面或没创建或其它情况脚本为空
                if (selected != null)
                {
                    System.Type scriptType = typeof(Component);

                    // Attaches the registered script only if the page lacks it. Types missing from
                    // m_types show their page with no script added.
                    if (m_types.TryGetValue(info.type, out scriptType))
                    {
                        Component script = selected.GetComponent(scriptType);
                        if (script == null)
                            script = selected.gameObject.AddComponent(scriptType);

                        //多个活动
                        if (info.type == WelfareType.OperatorActivity)
                        {
                            (((object)script) as OperatorActivity).type = info.param;
                        }
                    }

                    content.m_content = selected.gameObject;

                    // Shows only the selected page. Pages never opened still have null m_content
                    // and stay hidden from ResetUI.
                    for (int i = 0; i < m_contents.Count; i++)
                    {
                        if (m_contents[i].m_content != null)
                            m_contents[i].m_content.SetActive(selected.gameObject == m_contents[i].m_content);
                    }
                }
            }
        }

        /// <summary>
        /// Depends on the "LeavedExp" and "EveryDay" button names that InitDailyList sets. Calls
        /// the click handler directly, moves the toggle from EveryDay to LeavedExp, then relays out
        /// with isFirst false so the highlights follow the toggles.
        /// </summary>
        public void OpenMusePanel()
        {
            Transform tfToggle = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles");
            Transform tf = tfToggle.FindChild("LeavedExp");
            Transform tfEveryDay = tfToggle.Find("EveryDay");
            tf.GetComponent<UIEventListener>().onClick(tf.gameObject);
            tfEveryDay.GetComponent<UIToggle>().value = false;
            tf.GetComponent<UIToggle>().value = true;
            UpdateDailyList(false);
        }
    }
};
