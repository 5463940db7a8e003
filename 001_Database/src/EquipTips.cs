/*
 * Builds and lays out an equipment tooltip from an EquipTipsModel. SetInfo is the entry point: it
 * removes the rows cloned last time, then SetMes and SetAttribute clone label templates into a
 * scrolling panel. Each row adds its height to the running offset panelY. SetPanel clips and
 * positions the panel from that total, SetButton wires up the action buttons, and SetBackground
 * sizes the frame from the y cursor posy. All row builders share panelY and the cloneObj list, so
 * they must run inside one SetInfo pass, in the order SetInfo calls them.
 */
using System.Collections.Generic;
using Common;
using Goods;
using Common.CommonHelper;
using Database;
using Locale;
using UICommon;
using UnityEngine;
using System;

public class EquipTips : UIScene
{
    /// <summary>
    /// Vertical gap in UI units between the divider line and the first block of the tooltip.
    /// SetInfo uses it to derive topy.
    /// </summary>
    [HideInInspector]
    private const float space = 5f;

    /// <summary>
    /// UID of the equipment currently shown. SetMes sets it and getUid returns it.
    /// </summary>
    private ulong m_uid;

    /// <summary>
    /// Last lock state passed to SetLock. SetNormalBtn reapplies it when a Lock-type button label
    /// is attached later.
    /// </summary>
    private bool isLock;

    /// <summary>
    /// Running y cursor for the bottom section. SetInfo seeds it from the divider line, SetPanel
    /// moves it below the equip-force block, and SetButton and SetBackground read it.
    /// </summary>
    private float posy;
    /// <summary>
    /// Running height of the content cloned into the scroll panel. Each row builder places its row
    /// at -panelY and then adds that row's height.
    /// </summary>
    private float panelY;
    /// <summary>
    /// Reciprocal of UIHelps.activeScale. Dividing ScreenTool.height by it converts screen height
    /// into this UI's units.
    /// </summary>
    private float size;
    /// <summary>
    /// Top of the content area: the divider line's y minus space. SetPanel and the money and force
    /// positions are measured from it.
    /// </summary>
    private float topy;
    /// <summary>
    /// Width of the picture background, captured once. It is used as the clip and collider width of
    /// the scroll panel.
    /// </summary>
    private int backWidth;
    private float buttonHeight;
    /// <summary>
    /// Height of the template description label. SetPanel uses it to center the money and force
    /// rows.
    /// </summary>
    private float flontHeight;
    #region UI
    /// <summary>
    /// Local position of the page-name template. SetPageName overwrites only y before placing each
    /// clone.
    /// </summary>
    private Vector3 m_pagePos;
    private Transform m_offset;
    private Transform topTrans;
    private GameObject m_picture;
    private UISprite m_lockSign;
    private UILabel m_name;
    private UILabel m_type;

    private UILabel m_level;
    private UILabel m_timeDesc;        //有效时间描述
    private Color m_typeColor;
    private Color m_levelColor;


    private Transform m_improve;
    private UILabel m_curImproLv;    //当前强化等级和精炼等级


    private Transform m_moneyObj;
    private UILabel m_moneyValue;
    private UISprite m_moneySign;

    //物品的背景
    private UISprite m_background;

    private UISprite m_picBackground;


    private Transform m_dragPanel;
    private Transform m_panel;

    private GameObject m_baseAttribute;
    private GameObject m_baseInfo;

    private UILabel m_baseInfoDesc;
    private UILabel m_baseInfoValue;
    private UISprite m_baseInfoSign;

    private GameObject m_pageName;
    private UILabel m_pageLabel;

    private GameObject btnRight;
    private GameObject btnLeft;

    private Transform m_buttonOne;
    private UILabel m_buttonOneText;

    private Transform m_buttonTwo;
    private UILabel m_buttonTwoText;

    private Transform m_buttonOne_left;
    private UILabel m_buttonOneText_left;

    private Transform m_buttonTwo_left;
    private UILabel m_buttonTwoText_left;

    private Transform m_line;
    private GameObject m_closeBtn;

    private Transform m_changeInfo;
    private UILabel m_defense;
    private UILabel m_hurt;
    private UILabel m_hpRes;

    private Transform m_equipForce;

    private UILabel m_lockBtnLab;

    private UISprite m_panelBg;

    private Transform m_buttonThree;//按键3-右-链接
    private Transform m_buttonThree_left;//按键3-左-链接
    private UILabel m_buttonThreeText;//按键3-右-字体
    private UILabel m_buttonThreeText_left;//按键3-左-字体

    //装备精炼加成信息
    private GameObject equipRefiningInfoObj = null;

    //装备强化加成信息
    private GameObject equipStarImproInfoObj = null;

    //宝石信息
    private GameObject gemItemObj = null;                //宝石模板
    private GameObject m_downTrans;               //宝石信息父节点
    #endregion

    /// <summary>
    /// Every object created for the current tooltip: row clones, header clones, gem icons and item
    /// pictures. SetInfo destroys them all before building again.
    /// </summary>
    private List<GameObject> cloneObj = new List<GameObject>();

    //获得装备UID
    public ulong getUid
    {
        get { return m_uid; }
    }

    //UI初始化
    protected override void OnUIResLoaded()
    {
        // Caches every widget reference once the UI prefab is loaded. SetInfo depends on all of
        // these lookups having run first.
        m_offset = rootGameObject.transform.FindChild("Anchor/Offset");

        topTrans = m_offset.FindChild("Top");

        m_picture = topTrans.FindChild("ItemPic").gameObject;

        m_lockSign = topTrans.FindChild("Lock").GetComponent<UISprite>();
        m_name = topTrans.FindChild("Name").GetComponent<UILabel>();
        m_type = topTrans.FindChild("Type").GetComponent<UILabel>();

        m_level = topTrans.FindChild("Level").GetComponent<UILabel>();
        m_timeDesc = topTrans.FindChild("Time").GetComponent<UILabel>();
        // Default label colors, kept so that SetMes can restore them after a previous tooltip
        // turned them red.
        m_typeColor = m_type.color;
        m_levelColor = m_level.color;

        m_improve = m_offset.FindChild("ImproveLv");
        m_curImproLv = m_improve.FindChild("CurLv").GetComponent<UILabel>();

        m_background = m_offset.FindChild("Background").GetComponent<UISprite>();
        m_picBackground = m_background.transform.FindChild("PicBack").GetComponent<UISprite>();

        m_dragPanel = m_offset.FindChild("DragPanel");

        m_panel = m_offset.FindChild("Panel");

        m_downTrans = m_offset.FindChild("Down").gameObject;

        m_baseAttribute = m_panel.FindChild("Attribute").gameObject;
        m_baseInfo = m_baseAttribute.transform.FindChild("Info").gameObject;
        m_baseInfoDesc = m_baseInfo.GetComponent<UILabel>();
        m_baseInfoValue = m_baseInfo.transform.FindChild("Value").GetComponent<UILabel>();
        m_baseInfoSign = m_baseInfo.transform.FindChild("Sign").GetComponent<UISprite>();

        m_pageName = m_baseAttribute.transform.FindChild("PageName").gameObject;
        m_pageLabel = m_pageName.GetComponent<UILabel>();
        m_pagePos = m_pageName.transform.localPosition;

        btnRight = m_offset.FindChild("btnRight").gameObject;
        btnLeft = m_offset.FindChild("btnLeft").gameObject;

        m_buttonOne = m_offset.FindChild("btnRight/ButtonOne");
        m_buttonOneText = m_buttonOne.FindChild("Text").GetComponent<UILabel>();

        // The "left" button fields point to the btnLeft children.
        m_buttonOne_left = m_offset.FindChild("btnLeft/ButtonOne");
        m_buttonOneText_left = m_buttonOne_left.FindChild("Text").GetComponent<UILabel>();

        m_buttonTwo = m_offset.FindChild("btnRight/ButtonTwo");
        m_buttonTwoText = m_buttonTwo.FindChild("Text").GetComponent<UILabel>();

        m_buttonTwo_left = m_offset.FindChild("btnLeft/ButtonTwo");
        m_buttonTwoText_left = m_buttonTwo_left.FindChild("Text").GetComponent<UILabel>();

        m_closeBtn = m_offset.FindChild("ButtonClose").gameObject;
        m_line = m_offset.FindChild("Line");

        m_equipForce = m_offset.FindChild("EquipForce");
        m_panelBg = m_offset.FindChild("EquipForce/BG").GetComponent<UISprite>();

        m_changeInfo = m_offset.FindChild("ChangeInfo");

        m_moneyObj = m_offset.FindChild("Money");
        m_moneyValue = m_offset.FindChild("Money/Value").GetComponent<UILabel>();
        m_moneySign = m_offset.FindChild("Money/Sign").GetComponent<UISprite>();

        m_defense = m_changeInfo.FindChild("Defense").GetComponent<UILabel>();
        m_hurt = m_changeInfo.FindChild("Hurt").GetComponent<UILabel>();
        m_hpRes = m_changeInfo.FindChild("HpRes").GetComponent<UILabel>();

        // Templates are hidden here so that only the active clones made by the row builders appear
        // in the panel.
        backWidth = m_picBackground.width;

        m_lockSign.enabled = false;

        m_dragPanel.gameObject.SetActive(false);


        m_baseInfoSign.gameObject.SetActive(false);
        m_baseInfo.SetActive(false);
        m_pageName.SetActive(false);

        m_buttonThree = m_offset.FindChild("btnRight/ButtonThree");
        m_buttonThree_left = m_offset.FindChild("btnLeft/ButtonThree");

        m_buttonThreeText = m_buttonThree.Find("Text").GetComponent<UILabel>();
        m_buttonThreeText_left = m_buttonThree_left.Find("Text").GetComponent<UILabel>();

        //装备精炼加成信息
        equipRefiningInfoObj = m_offset.FindChild("EquipForce/equipEquipRefiningInfo").gameObject;

        //装备强化加成信息
        equipStarImproInfoObj = m_offset.FindChild("EquipForce/equipStarImproInfo").gameObject;

        //宝石信息
        gemItemObj = m_offset.FindChild("EquipForce/GemItem").gameObject;
        // Example: activeScale 0.5 gives size 2, so a 720-pixel screen counts as 1440 UI units in
        // the height caps.
        size = 1f / UIHelps.activeScale;
        flontHeight = m_baseInfoDesc.height;
        // Button sprite height plus a 10-unit gap.
        buttonHeight = m_buttonOne.GetComponent<UISprite>().height + 10;
    }

    //锁定功能
    public void SetLock(bool isLock)
    {
        // Locked items show the unlock text on the lock button, so the button offers the opposite
        // action.
        this.isLock = isLock;

        m_lockSign.enabled = isLock;

        if (m_lockBtnLab != null)
        {
            m_lockBtnLab.text = isLock ? TextManager.GetText_S(TextDef.tips_unLock) : TextManager.GetText_S(TextDef.tips_lock);
        }
    }

    //设置装备Tips信息
    public void SetInfo(EquipTipsModel m, ButtonInformation buttonOne, ButtonInformation buttonTwo, ButtonInformation buttonThree, bool closeAll,
        GameObject changePosObj = null, bool showStrenthBtn = true)
    {
        // A click on the tooltip body always closes every tip. The close button honors closeAll.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject _go)
        {
            OnClick_Close(true);
        };

        UIEventListener.Get(m_closeBtn).onClick = delegate(GameObject _go)
        {
            OnClick_Close(closeAll);
        };

        // The gem icon strip starts hidden and only SetInlayGemInfo turns it back on. A null model
        // or null equipInfo returns here, after the handlers are set but before any old content is
        // cleared.
        m_downTrans.SetActive(false);
        if (m == null || m.equipInfo == null)
        {
            return;
        }

        // Previous clones are destroyed at once rather than at the end of the frame, because new
        // rows reuse the same parent.
        m_panel.GetComponent<UIScrollView>().ResetPosition();

        for (var i = 0; i < cloneObj.Count; i++)
        {
            DestroyImmediate(cloneObj[i]);
        }
        cloneObj.Clear();
        // Layout state is reset before any row is built. panelY restarts at 0 and posy and topy
        // are taken from the divider line.
        panelY = 0;

        posy = m_line.localPosition.y;
        topy = posy - space;

        // When only the second button is given, it is moved into slot one so that a single button
        // always fills the first slot.
        if (buttonOne == null && buttonTwo != null)
        {
            ButtonInformation tempBtn = buttonOne;
            buttonOne = buttonTwo;
            buttonTwo = tempBtn;
        }

        // The order matters: SetMes fills panelY, SetPanel sizes and clips from it and moves posy,
        // then SetButton and SetBackground read posy.
        SetMes(m);

        SetPanel(buttonOne, buttonTwo, m.equipInfo, m.itemPrice);

        SetButton(buttonOne, buttonTwo, buttonThree, showStrenthBtn);
        SetBackground();

        TipsSet.SetPos(m.clickObj, m_offset, m_background, changePosObj);

        // isDress becomes true when the shown item is not found among worn items. In that case a
        // second tip opens for the item currently worn in the same slot, anchored at the TopLeft
        // child, for comparison.
        bool isDress = false;
        if (m.equipInfo != null)
        {
            EquipInfo _einfo = null;
            if (isDress = Singleton<BackpackInfoManager>.Instance.GetGoodsByUID(ContainerType.Item_Location_Dress, m.equipInfo.m_uid) == null)
            {
                Cfgequipment _equipinfo = Cfgequipment.GetFromDict((int)m.equipInfo.m_id);
                if (_equipinfo != null)
                {
                    _einfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)_equipinfo.Type) as EquipInfo;
                    Singleton<BaseTips>.Instance.EquipTipsPanelShow(_einfo, m_offset.FindChild("TopLeft").gameObject, null, null, null, true, null, true, gameObject);
                }
            }
        }

        // The IsDress marker is shown only when the item was found among worn items.
        topTrans.FindChild("IsDress").gameObject.SetActive(!isDress);
    }

    /// <summary>
    /// Fills the static caption labels with localized text.
    /// </summary>
    private void SetName()
    {
        topTrans.FindChild("Type/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_type);
        topTrans.FindChild("Level/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.A_11);

        m_panel.FindChild("Money/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.tips_price);

        m_improve.FindChild("CurLv/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.resource_improveLevel);
    }
    /// <summary>
    /// Level and quality of the item being shown. SetBattleInfo uses them to look up the roll range
    /// for each stat.
    /// </summary>
    private int m_curLevel;
    private int m_curQuality;
    /// <summary>
    /// Set when the item is worn or belongs to another player. SetPanel uses it to pick the clip
    /// height.
    /// </summary>
    private bool m_isEquip;
    //设置装备的详细信息
    private void SetMes(EquipTipsModel m)
    {
        // Starts as true so that an item without equipInfo never gets a red type label.
        bool clint = true;
        bool isCanWear = ItemCheck.CheckLevel(m.itemLevel);

        Color itemColor = GoodsValue.GetTipsNameColor(m.itemQuality);
        m_curLevel = m.itemLevel;
        m_curQuality = m.itemQuality;
        if (m.equipInfo != null)
        {
            // Worn items and other players' items get a slot background that carries the slot's
            // refining level and star level. Other items get only the equipment picture.
            if (Singleton<BackpackInfoManager>.Instance.GetContainerByUID(m.equipInfo.m_uid) == ContainerType.Item_Location_Dress || m.equipInfo.isOthers)
            {
                m_isEquip = true;
                int part = Cfgequipment.Get((int)m.equipInfo.m_id).Type;
                int equiplv = 0;
                int starlv = 0;
                equiplv = Singleton<EquipRefiningManager>.Instance.GetLevelByType(part);
                starlv = Singleton<EquipUpStarManager>.Instance.GetStarLvByType((byte)part);
                ItemSet.SetItemBg(m_picture, part, 0, starlv, equiplv, null, ItemSet.LockState.NoLock);
                cloneObj.Add(ItemSet.SetEquip(m_picture, m.equipInfo, false, true));
            }
            else
            {
                cloneObj.Add(ItemSet.SetEquip(m_picture, m.equipInfo, false, true));
            }
            clint = ItemCheck.CheckEquipCareer(m.itemClasee);
            SetLock(m.equipInfo.isLock);
            m_uid = m.equipInfo.m_uid;
        }
        if (!string.IsNullOrEmpty(m.itemName))
        {
            m_name.text = m.itemName;
        }

        m_name.color = itemColor;

        if (!string.IsNullOrEmpty(m.itemType))
        {
            m_type.text = m.itemType;
        }

        m_type.color = m_typeColor;
        // The type label turns red when the player's career cannot use the item. The level label
        // turns red when ItemCheck.CheckLevel fails.
        if (!clint)
        {
            m_type.color = Color.red;
        }

        m_level.text = m.itemLevel.ToString();
        m_timeDesc.text = m.timeDesc;
        m_level.color = m_levelColor;
        if (!isCanWear)
        {
            m_level.color = Color.red;
        }

        Transform m_desc = m_offset.FindChild("Desc");
        // A description of "0" is treated as no description. When a description is present, the
        // label height plus 65 units is reserved above the attribute rows.
        if (!string.IsNullOrEmpty(m.itemDesc) && m.itemDesc != "0")
        {
            m_desc.localScale = Vector3.one;
            UILabel label = m_desc.GetComponent<UILabel>();
            label.text = m.itemDesc;

            panelY += label.height + 65;
        }
        else
        {
            m_desc.localScale = Vector3.zero;
        }

        SetAttribute(m);
    }

    //设置装备属性
    private void SetAttribute(EquipTipsModel m)
    {
        List<Info> infoList = m.itemInfo;
        Cfgequipment partInfo = Cfgequipment.Get((int)m.equipInfo.m_id);
        if (infoList != null)
        {
            // curType starts at 0, so a header appears only when the type changes to a non-zero
            // value. Unknown types leave name null, and a header is still added if null differs
            // from the previous header name.
            byte curType = 0;
            int curequipStarLv = 0;
            string pageName = null;
            for (int i = 0; i < infoList.Count; ++i)
            {
                if (curType != infoList[i].m_propType)
                {
                    curType = infoList[i].m_propType;

                    string name = null;
                    bool showLine = false;
                    switch ((EquipmentDefine.EquipAttribute)infoList[i].m_propType)
                    {
                        case EquipmentDefine.EquipAttribute.BaseAttribute:  //基础属性
                            {
                                name = TextManager.GetText_S(TextDef.tips_baseAttribute);
                                showLine = true;
                            }
                            break;
                        case EquipmentDefine.EquipAttribute.PrimordialLock: //原始属性
                        case EquipmentDefine.EquipAttribute.FoundryLock:    //锻造属性
                        case EquipmentDefine.EquipAttribute.RefineLock:     //精锻属性
                        // All four random and skill types share one localized header. The name
                        // comparison below stops a repeated header when these types follow one
                        // another.
                        case EquipmentDefine.EquipAttribute.EquipSkill:     //装备技能上限属性
                            {
                                panelY += 20;
                                name = TextManager.GetText_S(TextDef.randomattribute);
                            }
                            break;
                    }

                    if (name != pageName)
                    {
                        //添加页面名称
                        SetPageName(name, showLine);
                        pageName = name;
                    }
                }

                // Skill entries show the skill description in yellow and carry no value. Every
                // other entry goes through SetBattleInfo, and entries of type 3 are drawn in
                // yellow.
                if (infoList[i].m_propType == (byte)EquipmentDefine.EquipAttribute.EquipSkill)
                {
                    SetSkillInfo(infoList[i].m_propKey, Color.yellow);
                }
                else
                {
                    float partValue = -1f;
                    //当找到伤害属性时，加上星级加成
                    if (curequipStarLv > 0 && infoList[i].m_propType == 1)
                    {
                        Cfgequipstar curCfgInfo = Cfgequipstar.GetStarByLvAndPart(curequipStarLv, partInfo.Type);
                        if (curCfgInfo != null)
                        {
                            partValue = infoList[i].m_propValue * curCfgInfo.ratio;
                        }
                    }

                    SetBattleInfo(infoList[i].m_propKey, infoList[i].m_propType, infoList[i].m_propValue, infoList[i].m_calcType,
                        infoList[i].m_propType == 3 ? Color.yellow : Color.white, partValue, (int)m.equipInfo.m_id);

                }
            }
        }

        //未洞悉装备
        if (m.equipInfo.isMakeEquip)
        {
            // Randomprop[1] is the number of hidden rows. Example: {x, 3} draws a header and three
            // "???" rows. Any other array length draws none.
            int pronum = 0;
            if (partInfo.Randomprop != null && partInfo.Randomprop.Length == 2)
                pronum = partInfo.Randomprop[1];

            if (pronum > 0)
            {
                panelY += 20;
                base.name = TextManager.GetText_S(TextDef.randomattribute);
                //添加页面名称
                SetPageName(base.name, false);
            }
            for (int i = 0; i < pronum; ++i)
            {
                m_baseInfoDesc.color = Color.white;
                SetInfoValue("???", "???", Color.white, false);
            }
        }

        // The refining, star, gem and recast sections are shown only for worn items or other
        // players' items, because they read per-slot data keyed by the equipment's slot type.
        if (Singleton<BackpackInfoManager>.Instance.GetContainerByUID(m.equipInfo.m_uid) == ContainerType.Item_Location_Dress || m.equipInfo.isOthers)
        {
            int part = partInfo.Type;

            //布置附加属性
            SetEquipRefiningInfo(part);
            //装备强化(升星)加成
            SetEquipStarImproInfo(part);

            //布置宝石属性
            SetInlayGemInfo(part);

            //布置洗练属性
            SetPropRecast(part);
        }

        //布置图鉴属性
        SetTierBonus(m.classId, m.classCount);

        //布置必出属性
        SetRandomProperty(m.equipInfo == null ? null : m.equipInfo.m_randomPropsCount);

        // Bottom padding of 5 units after the last row.
        panelY += 5;
    }

    //精炼加成属性
    private void SetEquipRefiningInfo(int part)
    {
        // The section is skipped when the refining menu is not unlocked or the slot's refining
        // level is 0.
        if (!MainMenuPanel.IsMenuActive(TMenuType.EquipRefining))
            return;

        int partLv = Singleton<EquipRefiningManager>.Instance.GetLevelByType(part);

        if (partLv == 0)
            return;

        int Career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);

        // The bonuses depend on the refining level, the player's career and the slot. Null entries
        // in the result are skipped.
        TProperty[] EquipRefiningProps = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(partLv, Career, part);
        if (EquipRefiningProps != null)
        {
            panelY += 20;
            SetPageName(TextManager.GetText_S(TextDef.tips_intenAttribute), false);

            for (int i = 0; i < EquipRefiningProps.Length; i++)
            {
                if (EquipRefiningProps[i] == null)
                    continue;

                CfgbattlePropInfo curCfgInfo = CfgbattlePropInfo.Get(EquipRefiningProps[i].id);

                // Clones the template row directly and writes its own text with NGUI color markup.
                // Example: with a template height of 24, the row sits at -(panelY+10) and panelY
                // grows by 34.
                GameObject obj = NGUITools.AddChild(m_baseAttribute, m_baseInfo);
                cloneObj.Add(obj);
                obj.SetActive(true);
                obj.transform.localPosition = new Vector3(0, -panelY - 10, 0);
                panelY += m_baseInfoDesc.height + 10;

                obj.GetComponent<UILabel>().color = Color.white;
                obj.transform.FindChild("Value").GetComponent<UILabel>().color = Color.white;

                obj.GetComponent<UILabel>().text = "[6fbf00]" + curCfgInfo.desc + "[-]";
                // The bonus value is cast to int, so any fraction is dropped.
                obj.transform.FindChild("Value").GetComponent<UILabel>().text = "[6fbf00]+" + (int)EquipRefiningProps[i].value + "[-]";
            }
        }
    }

    //强化加成属性
    private void SetEquipStarImproInfo(int part)
    {
        // The section needs the star menu unlocked and a star level above 0 for the slot.
        if (!MainMenuPanel.IsMenuActive(TMenuType.EquipUpStar))
            return;

        int equipStarLv = Singleton<EquipUpStarManager>.Instance.GetStarLvByType((byte)part);
        if (equipStarLv <= 0)
        {
            //不存在这个部件
            return;
        }

        panelY += 20;
        //装备强化(升星)
        SetPageName(TextManager.GetText_S(TextDef.tips_starAttribute), false);


        EquipInfo equip = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)part) as EquipInfo;

        //装备星级加成属性信息
        Cfgequipstar curCfgInfo = Cfgequipstar.GetStarByLvAndPart(equipStarLv, part);

        //主属性加成%数
        TProperty[] mainBaseProps = Singleton<EquipUpStarManager>.Instance.GetBonusInfoByType(equipStarLv, part);

        //极品属性
        float[][] mainProps = curCfgInfo.starProps;

        // Two rows are drawn, one labeled base attribute and one labeled random attribute. Both
        // show mainBaseProps[0].value1 as a percentage. Example: 0.125 is shown as "+12.5%".
        if (mainBaseProps != null && mainBaseProps.Length != 0)
        {
            for (int i = 0; i < 2; i++)
            {
                GameObject obj = NGUITools.AddChild(m_baseAttribute, m_baseInfo);
                cloneObj.Add(obj);
                obj.SetActive(true);
                obj.transform.localPosition = new Vector3(0, -panelY - 10, 0);
                panelY += m_baseInfoDesc.height + 10;

                obj.GetComponent<UILabel>().color = Color.white;
                obj.transform.FindChild("Value").GetComponent<UILabel>().color = Color.white;

                obj.GetComponent<UILabel>().text = "[6fbf00]" + Goods.GoodsValue.GetEquipTypeName(part) +
                (i == 0 ? TextManager.GetText_S(TextDef.tips_baseAttribute) : TextManager.GetText_S(TextDef.randomattribute)) + "[-]";
                obj.transform.FindChild("Value").GetComponent<UILabel>().text = "[6fbf00]+" + (mainBaseProps[0].value1 * 100).ToString("0.0") + "%[-]";
            }
        }

        //主次属性
        for (int i = 0; i < mainProps.Length; i++)
        {
            CfgbattlePropInfo propInfo = CfgbattlePropInfo.Get((int)mainProps[i][0]);
            if (propInfo == null)
                continue;

            GameObject obj = NGUITools.AddChild(m_baseAttribute, m_baseInfo);
            cloneObj.Add(obj);
            obj.SetActive(true);
            obj.transform.localPosition = new Vector3(0, -panelY - 10, 0);
            panelY += m_baseInfoDesc.height + 10;

            obj.GetComponent<UILabel>().color = Color.white;
            obj.transform.FindChild("Value").GetComponent<UILabel>().color = Color.white;

            obj.GetComponent<UILabel>().text = "[6fbf00]" + propInfo.desc + "[-]";
            obj.transform.FindChild("Value").GetComponent<UILabel>().text = "[6fbf00]+" + (int)mainProps[i][2] + "[-]";
        }
    }

    //宝石加成属性
    private void SetInlayGemInfo(int part)
    {
        // The section needs the gem menu unlocked. With no gem data the icon strip is hidden.
        // Slots that are null or have gem id 0 are ignored.
        if (!MainMenuPanel.IsMenuActive(TMenuType.EquipInlayGem))
            return;

        InlayGemManager.GemInfo[] gemInfo = Singleton<InlayGemManager>.Instance.GetGemInfoList(part);

        if (gemInfo == null)
        {
            m_downTrans.SetActive(false);
            return;
        }

        List<InlayGemManager.GemInfo> curGemInfo = new List<InlayGemManager.GemInfo>();

        for (int i = 0; i < gemInfo.Length; i++)
        {
            if (gemInfo[i] != null && gemInfo[i].m_info.m_gemID != 0)
            {
                curGemInfo.Add(gemInfo[i]);
            }
        }

        if (curGemInfo.Count == 0)
        {
            return;
        }

        panelY += 20;
        SetPageName(TextManager.GetText_S(TextDef.tips_gemAttribute), false);

        string name = string.Empty;
        float value = 0;
        int level = 0;

        List<Cfgitem> gemList = new List<Cfgitem>();

        for (int i = 0; i < curGemInfo.Count; i++)
        {
            // One text row per configured gem shows the property name and value, plus the gem name
            // in Value2, all in the gem's quality color.
            Cfgitem curCfgInfo = Cfgitem.GetFromDict((int)curGemInfo[i].m_info.m_gemID);
            if (curCfgInfo != null)
            {
                gemList.Add(curCfgInfo);
                Singleton<InlayGemManager>.Instance.Getproperty((int)curGemInfo[i].m_info.m_gemID, out name, out value, out level);

                GameObject obj = NGUITools.AddChild(m_baseAttribute, m_baseInfo);
                cloneObj.Add(obj);
                obj.SetActive(true);
                obj.transform.localPosition = new Vector3(0, -panelY - 10, 0);
                panelY += m_baseInfoDesc.height + 10;
                Color _tColor = GoodsValue.GetColor(curCfgInfo.quality);

                obj.GetComponent<UILabel>().text = name;
                obj.GetComponent<UILabel>().color = _tColor;
                obj.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + value.ToString("0");
                obj.transform.FindChild("Value").GetComponent<UILabel>().color = _tColor;
                obj.transform.FindChild("Value2").GetComponent<UILabel>().text = curCfgInfo.name;
                obj.transform.FindChild("Value2").GetComponent<UILabel>().color = _tColor;
                obj.transform.FindChild("Value2").GetComponent<UILabel>().gameObject.SetActive(true);
            }
        }

        // 70 units are reserved for the icon strip. Turning the strip on also makes SetPanel use
        // the smaller clip height.
        panelY += 70;
        m_downTrans.SetActive(true);

        //显示宝石图标
        int width = 82;
        for (int i = 0; i < gemList.Count; i++)
        {
            GameObject itemObj = NGUITools.AddChild(m_downTrans, gemItemObj);
            cloneObj.Add(itemObj);
            itemObj.SetActive(true);

            // Icons are spaced 82 units apart starting at x=50: gem 0 at 50, gem 1 at 132, gem 2
            // at 214.
            itemObj.transform.localPosition = new Vector3(50 + width * i, 10, 0);
            UIResourPath.SetAllIcon(ResourceType.Item, itemObj.transform.Find("Icon").GetComponent<UISprite>(), gemList[i].iconPath.ToString());
            itemObj.transform.Find("level").GetComponent<UILabel>().text = "lv." + gemList[i].useParam3;
        }
    }


    //布置洗练相关信息
    private void SetPropRecast(int part)
    {
        Network.Messages.RecastPosInfo recastInfo = Singleton<EquipRecastManager>.Instance.GetRecastInfo(part);

        if (recastInfo == null)
        {
            return;
        }

        if (recastInfo.m_recastVal == 0)
        {
            return;
        }

        panelY += 20;
        SetPageName(TextManager.GetText_S(TextDef.tips_recastAttribute), false);

        CfgbattlePropInfo pinfo = null;

        List<Network.Messages.RecastPropInfo> recastProp = recastInfo.m_recastInfo;

        for (int i = 0; i < recastProp.Count; ++i)
        {
            GameObject obj = NGUITools.AddChild(m_baseAttribute, m_baseInfo);
            cloneObj.Add(obj);
            obj.SetActive(true);
            obj.transform.localPosition = new Vector3(0, -panelY - 10, 0);
            panelY += m_baseInfoDesc.height + 10;
            pinfo = CfgbattlePropInfo.Get((int)recastProp[i].m_propIndex);

            float value = recastProp[i].m_propValue;
            obj.GetComponent<UILabel>().text = (pinfo != null ? pinfo.desc : "");
            obj.GetComponent<UILabel>().color = Color.white;
            obj.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + value.ToString("0");
            obj.transform.FindChild("Value").GetComponent<UILabel>().color = Color.white;

            obj.transform.FindChild("Value2").GetComponent<UILabel>().text = "MAX";
            obj.transform.FindChild("Value2").GetComponent<UILabel>().color = Color.white;

            // The MAX tag is shown only when the rolled value has reached m_propValMax.
            obj.transform.FindChild("Value2").GetComponent<UILabel>().gameObject.SetActive(value >= recastProp[i].m_propValMax);
        }

        //洗练只出属性
        recastProp = recastInfo.m_recastInfo_ext;
        // A null extra list ends the section. An empty list still adds its header.
        if (recastProp == null)
        {
            return;
        }

        panelY += 20;
        SetPageName(TextManager.GetText_S(TextDef.tips_recastonlyAttribute), false);

        int Lv = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        int career = Cfgplayer_desc.GetBaseCareer(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));

        int starLv = 0;
        // The advance config is looked up by player level, base career and the slot number plus
        // one. Its displaymode fields choose the number format for the first three extra rows.
        CfgequipRecastAdvance recast_advance = Singleton<EquipRecastManager>.Instance.GetEquipRecastAdvance(Lv, career, part + 1, out starLv);

        for (int i = 0; i < recastProp.Count; ++i)
        {
            GameObject obj = NGUITools.AddChild(m_baseAttribute, m_baseInfo);
            cloneObj.Add(obj);
            obj.SetActive(true);
            obj.transform.localPosition = new Vector3(0, -panelY - 10, 0);
            panelY += m_baseInfoDesc.height + 10;
            pinfo = CfgbattlePropInfo.Get((int)recastProp[i].m_propIndex);

            obj.GetComponent<UILabel>().text = (pinfo != null ? pinfo.desc : "");
            obj.GetComponent<UILabel>().color = Color.white;

            float value = recastProp[i].m_propValue;
            int displaymode = 0;

            string text = "";

            // Only indexes 0 to 2 have a display mode. Rows after those keep mode 0 and are shown
            // as whole numbers.
            switch (i)
            {
                case 0:
                    displaymode = recast_advance.displaymode_1;
                    break;
                case 1:
                    displaymode = recast_advance.displaymode_2;
                    break;
                case 2:
                    displaymode = recast_advance.displaymode_3;
                    break;
            }

            // Mode 1 shows a percentage: 0.125 is shown as "12.50%". Values at or above the
            // maximum are shown as the maximum itself.
            if (displaymode == 1)
            {
                text = (value >= recastProp[i].m_propValMax) ? recastProp[i].m_propValMax.ToString("0.00%") : value.ToString("0.00%");
            }
            else
            {
                text = (value >= recastProp[i].m_propValMax) ? recastProp[i].m_propValMax.ToString("0") : value.ToString("0");
            }

            obj.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + text;
            obj.transform.FindChild("Value").GetComponent<UILabel>().color = Color.white;

            obj.transform.FindChild("Value2").GetComponent<UILabel>().text = "MAX";
            obj.transform.FindChild("Value2").GetComponent<UILabel>().color = Color.white;

            obj.transform.FindChild("Value2").GetComponent<UILabel>().gameObject.SetActive(value >= recastProp[i].m_propValMax);
        }
    }

    //显示图鉴星星数量
    private void SetStar(int lv, UISprite[] stars)
    {
        // Each sprite group covers five levels. Example: lv 7 gives index (7-1)/5 = 1, so
        // "SmallStar_1", with 7%5 = 2 stars lit. lv 10 gives index 1 with 5 stars lit. lv 0 gives
        // index 0 with none lit.
        int smallStarInex = (lv - 1) / 5;
        string smallStarSpName = "SmallStar_" + smallStarInex;

        for (int i = 0; i < stars.Length; i++)
        {
            // All stars are reset to the base sprite first, so stars lit by a higher previous
            // level go dark.
            stars[i].spriteName = "PetStar_Base";
        }
        int litStarCount;
        // A multiple of five lights all five stars rather than none. lv above 0 assumes stars has
        // at least five entries.
        if (lv % 5 == 0 && lv != 0)
        {
            litStarCount = 5;
        }
        else
        {
            litStarCount = lv % 5;
        }
        for (int i = 0; i < litStarCount; i++)
        {
            stars[i].spriteName = smallStarSpName;
        }
    }

    //显示技能描述
    private void SetSkillInfo(int skillId, Color color)
    {
        // Skill id 0 means no skill and draws nothing. An id with no config also draws nothing.
        if (skillId == 0)
        {
            return;
        }

        Cfgskill curCfgInfo = Cfgskill.Get(skillId);

        if (curCfgInfo != null)
        {
            // The raw skill text passes through SkillPanelLogic.ReplaceString before display. The
            // row has no value.
            string desc = SkillPanelLogic.ReplaceString(curCfgInfo.SkillInfo);
            string value = null;

            SetInfoValue(desc, value, color, false);
        }
    }

    //显示属性
    private void SetBattleInfo(int key, byte type, float value, bool calc, Color color, float partValue = -1f, int equipID = 0)
    {
        // Key 0 means an unused slot. Config-less keys are skipped. Stats tied to another career
        // are drawn gray.
        if (key == 0)
        {
            return;
        }

        CfgbattlePropInfo curCfgInfo = CfgbattlePropInfo.Get(key);
        if (curCfgInfo != null)
        {
            string name = curCfgInfo.desc;
            if (curCfgInfo.Propclass != 0 && curCfgInfo.Propclass != ItemCheck.GetCareer)
            {
                color = Color.gray;
            }

            string addValue = value.ToString("0");
            switch (type)
            {
                // Defense and skill types show the bare value. Other types get quality coloring
                // and a roll range, but only when equipID resolves to an equipment config and a
                // wash entry exists for the current level, quality and key.
                case (byte)EquipmentDefine.EquipAttribute.DEF:
                    break;
                case (byte)EquipmentDefine.EquipAttribute.EquipSkill:
                    break;
                default:
                    //显示出装备属性在品质中的表现
                    if (Cfgequipment.Get(equipID) != null)
                    {
                        CfgequipWash washInfo = Singleton<EquipSmeltManager>.Instance.GetEquipPropInfo(m_curLevel, m_curQuality, key);

                        if (washInfo != null)
                        {
                            // The value is compared with the top of the roll range. Example: 90 of
                            // 100 gives 0.9, which is quality color 4. 50 of 100 gives 0.5, which
                            // is color 2. Below 0.33 gives color 1.
                            float normalValue = value / washInfo.valueUp;

                            if (normalValue >= 0.88)
                                color = GoodsValue.GetColor(4);
                            else if (normalValue >= 0.57)
                                color = GoodsValue.GetColor(3);
                            else if (normalValue >= 0.33)
                                color = GoodsValue.GetColor(2);
                            else
                                color = GoodsValue.GetColor(1);

                            // Appends the range as "[down～up]" after the value.
                            addValue += "  [" + washInfo.valueDown.ToString("0") + "～" + washInfo.valueUp.ToString("0") + "]";
                            m_baseInfoDesc.color = color;
                        }
                    }

                    break;
            }

            SetInfoValue(name, addValue, color, type == 4);
        }
    }

    //装备套装属性
    private void SetTierBonus(int classId, int classCount)
    {
        if (classId == 0)
        {
            return;
        }

        List<CfgTierBonus> infoList = CfgTierBonus.GetTierBonusList(classId);

        if (infoList == null || infoList.Count == 0)
        {
            return;
        }

        string showText = TextManager.GetText_S(TextDef.tips_suitAttribute);
        SetPageName(showText);

        // The needed count comes from the last tier. Example: tiers of 2, 4 and 6 pieces with 3
        // owned give "Name(3/6)".
        showText = string.Format("{0}({1}/{2})", infoList[0].TierName, classCount, infoList[infoList.Count - 1].Count);
        SetInfoValue(showText, null, Color.green, false);

        for (int i = 0; i < infoList.Count; ++i)
        {
            Color bonusColor = new Color(0.5f, 0.5f, 0.5f);
            // Tiers whose piece count has been reached are green, the others gray. With 3 owned,
            // only the 2-piece tier is green.
            if (classCount >= infoList[i].Count)
            {
                bonusColor = Color.green;
            }

            SetBonusName(infoList[i].Count, bonusColor);

            bool calc1 = infoList[i].MulityOrPlus1 == 0;
            bool calc2 = infoList[i].MulityOrPlus2 == 0;
            bool calc3 = infoList[i].MulityOrPlus3 == 0;
            bool calc4 = infoList[i].MulityOrPlus4 == 0;

            // Type 0 and the default equipID of 0 are passed, so a roll range appears only if
            // Cfgequipment.Get(0) returns an entry.
            SetBattleInfo(infoList[i].PropType1, 0, infoList[i].Value1, calc1, bonusColor);
            SetBattleInfo(infoList[i].PropType2, 0, infoList[i].Value2, calc2, bonusColor);
            SetBattleInfo(infoList[i].PropType3, 0, infoList[i].Value3, calc3, bonusColor);
            SetBattleInfo(infoList[i].PropType4, 0, infoList[i].Value4, calc4, bonusColor);

            SetSkillInfo(infoList[i].Skill1, bonusColor);
            SetSkillInfo(infoList[i].Skill2, bonusColor);
            SetSkillInfo(infoList[i].Skill3, bonusColor);
            SetSkillInfo(infoList[i].Skill4, bonusColor);
        }
    }

    //装备鉴定属性预留接口
    private void SetRandomProperty(int[] propertyCount)
    {
        // Only propertyCount[0] is used. Example: {3} draws three green prompt rows numbered 1, 2
        // and 3.
        if (propertyCount == null || propertyCount.Length == 0)
        {
            return;
        }
        for (int i = 0; i < propertyCount[0]; i++)
        {
            string promptFormat = TextManager.GetText_S(TextDef.common_random_prompt);
            SetInfoValue(string.Format(promptFormat, (i + 1)), string.Empty, Color.green, false);
        }

    }

    //设置套装名称
    private void SetBonusName(int count, Color color)
    {
        // The localized format takes the piece count. The row has no value.
        string name = string.Format(TextManager.GetText_S(TextDef.tips_suitDesc), count);
        string value = null;

        SetInfoValue(name, value, color, false);
    }

    //设置页面名称
    private void SetPageName(string name, bool notShowLine = false)
    {
        // The template text is set before cloning so that the clone carries it. The Line child is
        // activated only when the second argument is false.
        m_pageLabel.text = name;
        GameObject obj = NGUITools.AddChild(m_baseAttribute, m_pageName);
        cloneObj.Add(obj);
        obj.SetActive(true);

        if (!notShowLine)
        {
            obj.transform.FindChild("Line").gameObject.SetActive(true);
        }

        // The header is placed at -panelY, and the label's font size is then added to panelY.
        m_pagePos.y = -panelY;

        obj.transform.localPosition = m_pagePos;

        panelY += m_pageLabel.fontSize;
    }

    //显示描述和属性
    private void SetInfoValue(string desc, string value, Color color, bool isRecast)
    {
        // Text and colors are written to the hidden template and then cloned, so each row copies
        // the current template state. The isRecast argument does not affect the result.
        m_baseInfoDesc.text = desc;
        m_baseInfoValue.text = value;
        m_baseInfoDesc.color = color;
        m_baseInfoValue.color = color;
        GameObject obj = NGUITools.AddChild(m_baseAttribute, m_baseInfo);
        cloneObj.Add(obj);
        obj.SetActive(true);
        obj.transform.localPosition = new Vector3(0, -panelY - 10, 0);
        panelY += m_baseInfoDesc.height + 10;
    }

    //设置物品价格
    private void SetPanel(ButtonInformation btnOne, ButtonInformation btnTwo, EquipInfo equip, int price)
    {
        m_moneyValue.text = price.ToString();

        // height starts at 15 and SetEquipForce adds the force background height plus 5. Example:
        // a 40-unit background gives 60.
        float height = 15;
        SetEquipForce(equip.equipForce, ref height);
        m_panel.localPosition = new Vector3(0, -275, 0);
        UIPanel panel = m_panel.GetComponent<UIPanel>();
        if (btnOne == null && btnTwo == null)
        {
            // Content is capped at the screen height in UI units plus topy minus height, and the
            // drag area is enabled when the cap applies. Example: 720 / 1, topy -105 and height 60
            // give a cap of 555.
            if ((panelY > ScreenTool.height / size + topy - height))
            {
                panelY = ScreenTool.height / size - height + topy;
                m_dragPanel.gameObject.SetActive(true);
            }
        }
        else
        {
            if (panelY > ScreenTool.height / size + topy - height)
            {
                panelY = ScreenTool.height / size - height + topy;
                m_dragPanel.gameObject.SetActive(true);
            }
        }

        float viewHeight = 0;

        // The visible height is the content height, limited to maxSlot (340), or to maxSlot plus
        // 80 when the item is worn and the gem strip is hidden.
        if (m_isEquip)
        {
            viewHeight = Mathf.Min(panelY, m_downTrans.activeSelf ? maxSlot : maxSlot + 80);
        }
        else
        {
            viewHeight = Mathf.Min(panelY, maxSlot);
        }

        // The clip rectangle is centered at -viewHeight/2, so it extends down from the panel
        // origin by viewHeight.
        panel.baseClipRegion = new Vector4(0, -viewHeight / 2, backWidth, viewHeight);

        BoxCollider box = m_dragPanel.GetComponent<BoxCollider>();
        box.size = new Vector3(backWidth, panelY, 0);
        box.center = new Vector3(0, -panelY, 0);

        // The money row and the force block are placed below the content, measured from topy. posy
        // then moves to the bottom of the force block for the buttons and the background.
        m_moneyObj.localPosition = new Vector3(0, -(panelY - topy - 15 + height - flontHeight / 2), 0);

        Vector3 forcePos = m_equipForce.localPosition;
        forcePos.y = -(panelY - topy - 10 + (height - flontHeight) / 2);

        posy = forcePos.y - (height - flontHeight) / 2 - flontHeight;

        // The force background stretches with the content: panelY plus its own local y, minus 50,
        // rounded down.
        m_panelBg.height = Mathf.FloorToInt((panelY + m_panelBg.transform.localPosition.y) - 50);

        panel.GetComponent<UIScrollView>().ResetPosition();
    }

    //设置金钱类型
    private void SetMoneyIcon(WealthType type, UISprite sprite)
    {
        // Prestige and Honor leave the sprite as it was.
        switch (type)
        {
            case WealthType.Gold:
                sprite.spriteName = "Money";
                break;
            case WealthType.BindGold:
                sprite.spriteName = "GoldLock";
                break;
            case WealthType.Diamond:
                sprite.spriteName = "Diamond";
                break;
            case WealthType.BindDiamond:
                sprite.spriteName = "Diamond_lock";
                break;
            case WealthType.Prestige:
                break;
            case WealthType.Honor:
                break;
        }
    }

    private void SetEquipForce(int value, ref float height)
    {
        // The force number is drawn as character images by UIArrayTexture, then the background
        // height plus 5 is added to the caller's running height.
        m_equipForce.FindChild("Force").GetComponent<UIArrayTexture>().SetStrContent(value.ToString(), Color.white, '1');
        height += m_equipForce.FindChild("Bg").GetComponent<UISprite>().height + 5;
    }

    //设置数值和颜色 value单位必须为1
    public static void SetColor(UILabel label, float value)
    {
        // Values within ±0.0001 count as zero and show a white "0%". Positive values are green and
        // get a leading "+". Negative values are red and keep their own sign from
        // UIData.GetAttributrInfo.
        Color color = Color.green;

        if (value >= 0.0001)
        {
            if (value > float.MaxValue)
            {
                label.text = "100%";
            }
            else
            {
                label.text = "+" + UIData.GetAttributrInfo(2, value);
            }
        }
        else if (value <= -0.0001)
        {
            color = Color.red;

            if (value < float.MinValue)
            {
                label.text = "-100%";
            }
            else
            {
                label.text = UIData.GetAttributrInfo(2, value);
            }
        }
        else
        {
            color = Color.white;

            label.text = "0%";
        }

        label.color = color;
    }

    //设置按钮回调
    private void SetButton(ButtonInformation buttonOne, ButtonInformation buttonTwo, ButtonInformation buttonThree, bool showStrenthBtn = true)
    {
        // With no first or second button, every button on both sides is hidden and posy moves up 5
        // units.
        if (buttonOne == null && buttonTwo == null)
        {
            m_buttonOne.gameObject.SetActive(false);
            m_buttonTwo.gameObject.SetActive(false);


            m_buttonOne_left.gameObject.SetActive(false);
            m_buttonTwo_left.gameObject.SetActive(false);
            m_buttonThree.gameObject.SetActive(false);
            m_buttonThree_left.gameObject.SetActive(false);
            posy -= 5;
        }
        else
        {
            if (buttonOne != null)
            {
                m_buttonOne_left.gameObject.SetActive(true);
                m_buttonOne.gameObject.SetActive(true);
                Vector3 buttonPos = m_buttonOne.transform.localPosition;
                buttonPos.y = posy;
                SetNormalBtn(buttonOne, m_buttonOne, m_buttonOneText);
                SetNormalBtn(buttonOne, m_buttonOne_left, m_buttonOneText_left);
            }
            else
            {
                m_buttonOne.gameObject.SetActive(false);
                m_buttonOne_left.gameObject.SetActive(false);
            }

            if (buttonTwo != null)
            {
                // The second button appears only when showStrenthBtn is true and the refining menu
                // is unlocked.
                m_buttonTwo.gameObject.SetActive(showStrenthBtn&&MainMenuPanel.IsMenuActive(TMenuType.EquipRefining));
                m_buttonTwo_left.gameObject.SetActive(showStrenthBtn && MainMenuPanel.IsMenuActive(TMenuType.EquipRefining));
                Vector3 buttonPos = m_buttonTwo.transform.localPosition;
                // buttonPos is a copy of the position and is never written back, so setting y here
                // does not move the button.
                buttonPos.y = posy;
                SetNormalBtn(buttonTwo, m_buttonTwo, m_buttonTwoText);
                SetNormalBtn(buttonTwo, m_buttonTwo_left, m_buttonTwoText_left);
            }
            else
            {
                m_buttonTwo.gameObject.SetActive(false);
                m_buttonTwo_left.gameObject.SetActive(false);
            }
            // The third button's label and handlers are set only on the right-side copy. The left
            // copy is only shown or hidden.
            if (buttonThree != null)
            {
                m_buttonThree.gameObject.SetActive(true);
                m_buttonThree_left.gameObject.SetActive(true);
                Vector3 buttonPos = m_buttonThree.transform.localPosition;
                buttonPos.y = posy;
                SetNormalBtn(buttonThree, m_buttonThree, m_buttonThreeText);
            }
            else
            {
                m_buttonThree.gameObject.SetActive(false);
                m_buttonThree_left.gameObject.SetActive(false);

            }
        }
    }

    //设置按键回调
    private void SetNormalBtn(ButtonInformation btnInfo, Transform btnTrs, UILabel name)
    {
        // onClick is assigned and the UIButton list is set. Calling this again on the same button
        // replaces the earlier handlers. For buttons other than Lock, the assignment further
        // down replaces the listener delegate set here.
        UIEventListener.Get(btnTrs.gameObject).onClick = btnInfo.buttonDelegate;
        EventDelegate.Set(btnTrs.GetComponent<UIButton>().onClick, btnInfo.buttonFunc);

        // For a Lock button, the label is kept so that later SetLock calls can update its text,
        // and the current lock state is applied now.
        if (btnInfo.type == UIButtonType.Lock)
        {
            m_lockBtnLab = name;

            SetLock(isLock);
        }
        else
        {
            name.text = btnInfo.buttonName;

            UIEventListener.Get(btnTrs.gameObject).onClick = delegate(GameObject _go)
            {
                OnClick_Close(true);
            };
        }
    }

    /// <summary>
    /// Capped again in SetBackground as the screen height in UI units.
    /// </summary>
    int maxHeight = ScreenTool.height;

    /// <summary>
    /// Base clip height of the scroll panel in UI units. SetPanel adds 80 for worn items without
    /// the gem strip.
    /// </summary>
    int maxSlot = 340;

    //设置背景
    private void SetBackground()
    {
        // The background reaches 20 units below posy and is capped at the screen height in UI
        // units. Example: posy -600 gives 580.
        maxHeight = (int)(ScreenTool.height / size);
        int backHeight = 0;
        if (m_isEquip)
        {
            backHeight = -(int)posy - 20;
        }
        else
        {
            backHeight = (int)-posy - 20;
        }

        if (backHeight > ScreenTool.height / size)
        {
            backHeight = (int)(ScreenTool.height / size);
        }

        if (backHeight > maxHeight)
        {
            backHeight = maxHeight;
        }

        m_background.height = backHeight;
        m_picBackground.height = backHeight;

        // The right button column is aligned to the bottom of the background, offset by half a
        // grid cell when it has children.
        float offset = m_background.transform.localPosition.y - (backHeight - btnRight.GetComponent<UIGrid>().cellHeight * (btnRight.transform.childCount > 0 ? 0.5f : 0f));
        btnRight.transform.localPosition = new Vector3(btnRight.transform.localPosition.x, offset, 0);

        BoxCollider picBox = m_picBackground.GetComponent<BoxCollider>();
        // The collider is centered at half the height because the sprite extends downward from its
        // origin.
        picBox.center = new Vector3(0, -backHeight / 2f, 0);
        picBox.size = new Vector3(m_picBackground.width, m_picBackground.height, 0);
    }

    //关闭Tips
    private void OnClick_Close(bool isAll)
    {
        // Closing all tips goes through BaseTips. Otherwise only this scene closes.
        if (isAll)
        {
            Singleton<BaseTips>.Instance.CloseAllTips(UICommon.ItemType.Count);
        }
        else
        {
            UIManager.Instance.CloseScene(this, true);
        }
    }

    //弹出Tips左移
    public void ShowBtnLeft(bool isShowLeft)
    {
        // Only one of the two button columns is active at a time.
        btnLeft.SetActive(isShowLeft);
        btnRight.SetActive(!isShowLeft);
    }
}
