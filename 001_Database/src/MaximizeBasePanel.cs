/*
 * Base for full-screen panels that share one frame: a top bar with gold, vitality, bind diamond
 * and diamond counts, a close button, a page title, and a column of main toggles with optional
 * sub-toggle lists. Loading the resources finds the shared widgets and then calls the subclass
 * hooks in a fixed order: build the panel UI, create dynamic toggles, fill data, wire events.
 * Because of that order, toggles made by a subclass already exist when SetTogglePos lays them out.
 * Currency labels are first filled from persistent role properties and then kept current through
 * property-change signals, which are unsubscribed in OnPreDestroy. Subclasses override
 * CheckFunction to hide toggles for features that are not open.
 */
using System;
using UnityEngine;
using Common;
using PelnoTra;
using Database;
using Network.Messages;
using Network;
using Welfare;
using Game;
using Locale;

/// <summary>
/// 最大化窗口
/// </summary>
public abstract class MaximizeBasePanel : UIScene
{
    /// <summary>
    /// Counter shared by all instances. Each panel takes the next value, so the first loaded panel
    /// gets group 101 and the next gets 102, and toggles of two panels never share a group.
    /// </summary>
    static int ToggleGroupID = 100;
    private int m_toggleGroupID;
    protected Transform m_publicUI;
    protected Transform m_panelOffset;

    protected UILabel bds;
    protected UILabel m_vitality;
    protected UILabel bdt;
    protected UILabel m_bindDiamond;
    protected UILabel m_pageName;

    protected Transform m_mainToggleList;
    protected GameObject m_mainToggleClone;
    protected GameObject m_subToggleClone;
    protected UISprite m_subListBG;
    protected Transform m_curOpenMainToggle;
    /// <summary>
    /// Vertical step in pixels between main toggles. SubToggleSpace is the step between sub-toggles
    /// and also the height each sub item adds to a sub list background.
    /// </summary>
    private const int MainToggleSpace = 65;
    private const int SubToggleSpace = 57;
    private const int ToggleListDepth = 6;
    
    public override UISceneType sceneType { get { return UISceneType.Maximize; } }

    protected GameObject m_addGoldBtn;            // 金币可否获得

    /// <summary>
    /// 载入ui
    /// </summary>
    protected override void OnUIResLoaded()
    {
        // The group ID is taken before the base load so it is ready when the toggle templates are
        // assigned below.
        m_toggleGroupID = GetTogglGrupID();

        base.OnUIResLoaded();

        UIRoot uiRoot = UIManager.Instance.root.GetComponent<UIRoot>();

        m_publicUI = _rootTransform.Find("PublicUI");
        m_panelOffset = _rootTransform.Find("PanelOffset");

        m_mainToggleList = m_publicUI.Find("TogglesOffset/Toggles");
        m_mainToggleList.GetComponent<UIPanel>().depth = ToggleListDepth;
        m_mainToggleClone = m_publicUI.Find("MainToggle").gameObject;
        // The templates carry this panel's group, so copies instantiated from them join the same
        // group.
        m_mainToggleClone.GetComponent<UIToggle>().group = m_toggleGroupID;
        m_subToggleClone = m_publicUI.Find("SubToggle").gameObject;
        m_subToggleClone.GetComponent<UIToggle>().group = m_toggleGroupID;
        
        Transform top = m_publicUI.Find("Top");
        UISprite topBg = top.Find("BG").GetComponent<UISprite>();

        Transform topRight = m_publicUI.Find("TopRight");

        bds = topRight.Find("Gold/Value").GetComponent<UILabel>();
        m_vitality = topRight.Find("Vitality/Value").GetComponent<UILabel>();
        m_bindDiamond = topRight.Find("BindDiamond/Value").GetComponent<UILabel>();
        bdt = topRight.Find("Diamond/Value").GetComponent<UILabel>();

        Transform topLeft = m_publicUI.Find("TopLeft");
        m_pageName = topLeft.Find("PageName").GetComponent<UILabel>();

        Transform bottom = m_publicUI.Find("Bottom");
        UISprite bottomBG = bottom.Find("BG0").GetComponent<UISprite>();

        m_addGoldBtn = m_publicUI.Find("TopRight/Gold/Add").gameObject;
        // The add-gold button is shown only when the money tree welfare feature is open.
        m_addGoldBtn.SetActive(Singleton<WelfareManager>.Instance.IsWlfareOpen(WelfareType.MoneyTree));            // 金币可否获得

        // InitEvent must come after CreateDynamicToggle, because it ends by calling SetTogglePos
        // on whatever toggles exist at that point.
        OnLoadPanelUI();
        CreateDynamicToggle();
        InitData();
        InitEvent();
    }

    private int GetTogglGrupID()
    {
        // The counter is increased before it is returned, so the starting value 100 itself is
        // never handed out.
        ToggleGroupID++;
        return ToggleGroupID;
    }

    /// <summary>
    /// 载入面板ui
    /// </summary>
    protected virtual void OnLoadPanelUI()
    {
    }

    /// <summary>
    /// 动态创建菜单
    /// </summary>
    protected virtual void CreateDynamicToggle()
    {
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    protected virtual void InitData()
    {
        // The action point request is sent even when no properties are cached; the labels are
        // filled only when props exist.
        U2GS_get_action_point_info txMessage = new U2GS_get_action_point_info();
        Networker.Instance.SendMessage(txMessage);

        RolePropertyComponent props = LPersistentData.props;
        if (props == null)
            return;

        bds.text = FormatNum(props.GetBaseProp<int>(RolebaseAttribute.Gold));
        m_vitality.text = FormatNum(props.GetBaseProp<int>(RolebaseAttribute.ActivePoint));
        m_bindDiamond.text = FormatNum(props.GetBaseProp<int>(RolebaseAttribute.BindDiamond));
        bdt.text = FormatNum(props.GetBaseProp<int>(RolebaseAttribute.Diamond));
    }

    /// <summary>
    /// 检测菜单系统功能是否开？
    /// </summary>
    protected virtual bool CheckFunction(bool isMain, GameObject go)
    {
        // By default every toggle is open. Returning false for a main toggle (isMain true) or for
        // a sub item hides it in SetTogglePos.
        return true;
    }

    /// <summary>
    /// 初始化事件
    /// </summary>
    protected virtual void InitEvent()
    {
        // Each of these subscriptions is matched by a removal in OnPreDestroy; the three handlers
        // are overloads picked by signature.
        Sig.property.slot_AttributeChange_int += CharacterAttributeChanged;
        Sig.property.slot_AttributeChange_UInt64 += CharacterAttributeChanged;
        Sig.property.slot_AttributeChange_float += CharacterAttributeChanged;

        // The close button closes this panel through the UI manager.
        UIEventListener.Get(m_publicUI.Find("TopLeft/Close").gameObject).onClick += (GameObject _go) => { UIManager.Instance.CloseScene(this); };      // 关闭
        UIEventListener.Get(m_addGoldBtn).onClick += OnClick_AddGold;                   // 跳转到金币系统
        UIEventListener.Get(m_publicUI.Find("TopRight/Vitality/Add").gameObject).onClick += OnClick_AddVitality;
        UIEventListener.Get(m_publicUI.Find("TopRight/Vitality/Value").gameObject).onClick += OnClick_ShowVitalityDownCount;
        UIEventListener.Get(m_publicUI.Find("TopRight/BindDiamond/Add").gameObject).onClick += OnClick_AddBindDiamond;
        UIEventListener.Get(m_publicUI.Find("TopRight/Diamond/Add").gameObject).onClick += OnClick_AddDiamond;
        SetTogglePos();
    }

    /// <summary>
    /// Lays out the main toggle column from the top down. It hides toggles whose feature is closed
    /// and stacks the rest without gaps.
    /// </summary>
    public void SetTogglePos()
    {
        Transform toggle = null;
        Transform subList = null;
        Transform item = null;

        // Running y position for the next visible main toggle. It starts at 0 and drops by
        // MainToggleSpace, 65, for each toggle placed.
        int invalidMainCount = 0;
        for(int i=0; i<m_mainToggleList.childCount; ++i)
        {
            toggle = m_mainToggleList.GetChild(i);
            // 检测功能是否开启
            if (CheckFunction(true, toggle.gameObject) == false)
            {
                // Closed toggles are hidden by scaling to zero rather than deactivating, and every
                // object they would switch on is turned off. OnClick_MainToggle recognises hidden
                // toggles by that zero scale.
                toggle.localScale = Vector3.zero;
                UIToggledObjects obj = toggle.GetComponent<UIToggledObjects>();
                if (obj != null)
                {
                    for (int j = 0; j < obj.activate.Count; j++)
                    {
                        obj.activate[j].SetActive(false);
                    }
                }
            }
            else
            {
                toggle.GetComponent<UIToggle>().group = m_toggleGroupID;
                // Every open main toggle needs a SubList child, even one without sub items. More
                // than one child is read as having sub items besides the BG sprite.
                subList = toggle.Find("SubList");
                // 有无子菜单
                if (subList.childCount > 1)
                {
                    // Despite its name, invalidSubCount is the running y position of the next
                    // visible sub item: 0, then -57, then -114, and so on.
                    int invalidSubCount = 0;
                    int consisSubCount = 0;
                    for (int j = 0; j < subList.childCount; j++)
                    {
                        item = subList.GetChild(j);
                        if (item.name.Equals("BG"))
                            continue;

                        // Closed sub items skip positioning and click wiring, so the visible ones
                        // close up with no gaps.
                        if (CheckFunction(false, item.gameObject) == false)
                        {
                            item.localScale = Vector3.zero;
                            UIToggledObjects obj = item.GetComponent<UIToggledObjects>();
                            if (obj != null)
                            {
                                for (int k = 0; k < obj.activate.Count; k++)
                                {
                                    obj.activate[k].SetActive(false);
                                }
                            }
                            continue;
                        }

                        item.GetComponent<UIToggle>().group = m_toggleGroupID;
                        ++consisSubCount;

						//子菜单有效
						item.localPosition = new Vector3(0, invalidSubCount, 0);
                        invalidSubCount -= SubToggleSpace;
                        UIEventListener.Get(item.gameObject).onClick += OnClick_SubToggle;
                        
                    }

                    if (consisSubCount > 0)
                    {
                        // A main toggle with visible sub items leaves the radio group (group 0)
                        // and hides its check mark. It then only expands its list, while the sub
                        // items carry the selection.
                        toggle.GetComponent<UIToggle>().group = 0;
                        toggle.Find("Check").gameObject.SetActive(false);

                        var backgroundMainTF = subList.Find("BG");
                        UISprite backgoundMain = backgroundMainTF.GetComponent<UISprite>();
                        // The background fits the visible sub items: three of them give a height
                        // of 57 × 3 = 171.
                        backgoundMain.height = SubToggleSpace * consisSubCount;
                    }
                    else
                    {
                        // A main toggle whose sub items are all hidden is hidden too. The continue
                        // skips its position step and click handler, so the next toggle takes its
                        // place.
                        toggle.localScale = Vector3.zero;
                        continue;
                    }
                }
                else
                {
                    // Toggles without sub items hide the SubClick arrow.
                    toggle.Find("SubClick").gameObject.SetActive(false);
                }
				//主菜单位置
                toggle.localPosition = new Vector3(0, invalidMainCount, 0);
                invalidMainCount -= MainToggleSpace;
                UIEventListener.Get(toggle.gameObject).onClick += OnClick_MainToggle;

                // Every sub list starts collapsed; OnClick_MainToggle opens it.
                subList.localScale = Vector3.zero;
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();

        Sig.property.slot_AttributeChange_int -= CharacterAttributeChanged;
        Sig.property.slot_AttributeChange_UInt64 -= CharacterAttributeChanged;
        Sig.property.slot_AttributeChange_float -= CharacterAttributeChanged;
    }

    /// <summary>
    /// 属性对象变化：int类型
    /// </summary>
    /// <param name="owner">变化的属性的拥有者</param>
    /// <param name="type">属性类型</param>
    /// <param name="value">新值/增值。由relativeValue指示</param>
    /// <param name="relativeValue">value是否“相对于原有属性值的差值”。false表示value是直接赋值，true表示value是基于原有属性值的差</param>
    protected virtual void  CharacterAttributeChanged(Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Signals can arrive before the widgets are found, or for other characters; both cases are
        // ignored.
        if (hasLoaded == false)
            return;
        if (owner == null)
            return;
        if (owner.IsLocalPlayer() == false)
            return;

        // Only the four currencies shown in the top bar are handled; other attribute types fall
        // through.
        switch(type)
        {
            case RolebaseAttribute.Gold:
                bds.text = FormatNum(value);
                break;
            case RolebaseAttribute.ActivePoint:
                m_vitality.text = FormatNum(value);
                break;
            case RolebaseAttribute.BindDiamond:
                m_bindDiamond.text = FormatNum(value);
                break;
            case RolebaseAttribute.Diamond:
                bdt.text = FormatNum(value);
                break;
        }
    }

    /// <summary>
    /// 属性对象变化：UInt64类型
    /// </summary>
    /// <param name="owner">变化的属性的拥有者</param>
    /// <param name="type">属性类型</param>
    /// <param name="value">属性值</param>
    protected virtual void CharacterAttributeChanged(Character owner, RolebaseAttribute type, UInt64 value)
    { }

    /// <summary>
    /// 属性对象变化：float类型
    /// </summary>
    /// <param name="owner">变化的属性的拥有者</param>
    /// <param name="type">属性类型</param>
    /// <param name="value">属性值</param>
    protected virtual void CharacterAttributeChanged(Character owner, RolebaseAttribute type, float value)
    { }

    private void OnClick_AddGold(GameObject go)
    {
        Welfare.NewWelfarePanel.Open(WelfareType.MoneyTree);
    }

    private void OnClick_AddVitality(GameObject go)
    {
        LocalPlayer mainPlayer = WorldState.activeScene.GetLocalPlayer();

        // Price of the next purchase, looked up with one more than the number of purchases already
        // made.
        int curVitCost = Singleton<CopyManager>.Instance.GetBuyVitCostByTimes(Copy.buyTimes + 1);           // 所需消耗钻石

        int bdtNum = mainPlayer.props.GetBaseProp<int>(RolebaseAttribute.Diamond);          // 拥有钻石
        // Inside this method, this local hides the bds label field.
        int bds = mainPlayer.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);         // 拥有绑钻

        // Once the configured purchase limit is reached, a low-priority prompt is shown and no
        // dialog opens.
        if (Cfgglobalsetup.GetInt("action_buytime") <= Copy.buyTimes)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.UI_copy_times_buymax), null, null, 0, MsgPriority.Low);
            return;
        }

        ButtonInformation confirmBn = new ButtonInformation();
        ButtonInformation cancelBn = new ButtonInformation();
        cancelBn.buttonName = TextManager.Instance.GetTextCancel();
        string message = "";
        // Either bind diamonds alone or diamonds alone must cover the cost; the two balances are
        // not added together.
        if (curVitCost <= bds || curVitCost <= bdtNum)           // 条件充足
        {
            confirmBn.buttonName = TextManager.Instance.GetTextConfirm();
            confirmBn.buttonDelegate = (GameObject o) =>
            {
                U2GS_buy_action_point message2 = new U2GS_buy_action_point();
                Networker.Instance.SendMessage(message2);
            };

            message = string.Format(TextManager.GetText_S(TextDef.UI_copy_vitality_buy_inquiry), curVitCost, Singleton<CopyManager>.Instance.VitDelta());
            message = string.Format(message, curVitCost);
        }
        else
        {
            // When neither balance is enough, the confirm button opens the cash recharge flow
            // instead of buying.
            confirmBn.buttonName = TextManager.GetText_S(TextDef.recharge);
            confirmBn.buttonDelegate = (GameObject o) =>
            {
                RechargeData.RequstBuy("", TRechargeType.cash, true);
            };

            message = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
            message = string.Format(message, curVitCost);
        }
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, message, confirmBn, cancelBn, 40, MsgPriority.Low);
    }

    private void OnClick_ShowVitalityDownCount(GameObject go)
    {
        // Opens the countdown panel only if it is not already open.
        if (UIManager.Instance.FindUISceneByType<AddPointCountDownPanel>() == null)
        {
            AddPointCountDownPanel.Open();
        }
    }

    private void OnClick_AddBindDiamond(GameObject go)
    {
        AchievementPanel.Open();
    }

    private void OnClick_AddDiamond(GameObject go)
    {
        RechargeData.RequstBuy("", TRechargeType.cash, true);
    }

    /// <summary>
    /// 主标签点击
    /// </summary>
    protected virtual void OnClick_MainToggle(GameObject go)
    {
		//有子菜单
        if (go.transform.Find("SubList").childCount > 1)
        {
            // Every visible main toggle is laid out again from y 0, because opening a list pushes
            // the toggles below it down.
            int invalidMainCount = 0;

            Transform obj = null;
            Transform subList=null;
            for (int i = 0; i < m_mainToggleList.childCount; i++)
            {
                obj = m_mainToggleList.GetChild(i);
                // Toggles hidden by SetTogglePos are skipped and take no space.
                if (obj.localScale == Vector3.zero)
                    continue;
                obj.localPosition = new Vector3(0, invalidMainCount, 0);
                subList = obj.Find("SubList");
                //当前菜单被点击
                if (obj == go.transform)
                {
					//重复点击，关闭
                    if (m_curOpenMainToggle != null && m_curOpenMainToggle == obj)
                    {
                        // Clicking the open toggle again collapses it and turns its arrow back.
                        m_curOpenMainToggle = null;
                        subList.localScale = Vector3.zero;
                        obj.Find("SubClick").localEulerAngles = Vector3.zero;
                    }
					//打开
                    else
                    {
                        // Only one list is open at a time; m_curOpenMainToggle remembers which
                        // one.
                        m_curOpenMainToggle = obj;
                        subList.localScale = Vector3.one;
                        // Toggles below move down by one SubToggleSpace for each sub list child
                        // except BG. With three sub items, the next toggle lands at 0 - 171 - 65 =
                        // -236.
                        invalidMainCount -= SubToggleSpace * (subList.childCount - 1);
                        // While the list is open, the arrow is rotated -90 degrees around z.
                        obj.Find("SubClick").localEulerAngles = new Vector3(0, 0, -90);
                    }
                }
				//别的主菜单，关闭
                else
                {
                    subList.localScale = Vector3.zero;
                    obj.Find("SubClick").localEulerAngles = Vector3.zero;
                }
                invalidMainCount -= MainToggleSpace;
            }

        }
        else
        {
            // A toggle without sub items shows its Name label as the page title.
            m_pageName.text = go.transform.Find("Name").GetComponent<UILabel>().text; 
        }

    }

    protected virtual void OnClick_SubToggle(GameObject go)
    {
        m_pageName.text = go.transform.Find("Name").GetComponent<UILabel>().text;
    }

    protected void _LoadTexture(UITexture bgTexture, string path)
    {
        // The callback may run after the target widget is gone. In that case, or when the result
        // is not a Texture2D, the loaded object is unloaded instead of used.
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            Texture2D texture = retObject as Texture2D;
            if (bgTexture != null && texture != null)
            {
                bgTexture.mainTexture = texture;
                // Textures assigned here are recorded in the base class's m_dynaUsedTextures.
                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        });
    }
    /// <summary>
    /// Shortens large amounts using localized unit suffixes. Below 10000 the number is printed as
    /// is; 123456 becomes 12.35 with the ten-thousand suffix; 250000000 becomes 2.5 with the
    /// hundred-million suffix. Int properties are passed in and widened to float.
    /// </summary>
    protected string FormatNum(float coin)
    {
        string value = "";
        if (coin < 10000)
        {
            value = coin.ToString();
        }
        else if (coin >= 10000 && coin < 100000000)
        {
            value = Math.Round((coin/10000.0f),2) + Locale.TextManager.GetText_S(Locale.TextDef.common_ten_thousand); 
        }
        else if (coin >= 100000000)
        {
            value = Math.Round((coin/100000000.0f), 2) + Locale.TextManager.GetText_S(Locale.TextDef.common_hundred_million);
        }
        return value;
    }
}
