/*
 * Drives an equipment attribute-replacement screen. The player picks an equip through the
 * selection panel, its attributes fill the left list, and the selected attribute's possible
 * replacements fill the right list with their value ranges. ComponentStart runs from OnUIResLoaded
 * and must come first, because it builds the fixed pools of 20 left rows and 50 right labels that
 * every later method indexes into. Picking an equip flows through SetselectEquipInfo, SetLeftInfo
 * and SelectReplaceAttribute, which in turn call ShowCanGetAttribute and NeedMaterial.
 * NeedMaterial leaves materialNoEnoughId holding the first short cost, and the wash button checks
 * it before sending.
 */
using System.Collections.Generic;
using UnityEngine;
using Goods;
using UICommon;
using Database;
using Common;
using Network;
using Network.Messages;

public class EquipReplace : UIScene
{
    /// <summary>
    /// Pool sizes: at most 20 current attributes and 50 candidate attributes can be displayed;
    /// entries beyond these counts are not shown.
    /// </summary>
    private const int maxAttributeCount = 20;
    private const int maxReplaceAttributeCount = 50;


    #region 公用组件

    /// <summary>
    /// One pooled row of the left list. type holds the property key and affiexID the affix id later
    /// passed to ShowCanGetAttribute; SetLeftAttribute writes both.
    /// </summary>
    class LeftAtrInfo
    {
        public int type;
        public ushort affiexID;
        public GameObject obj;
        public UISprite select;
        public UILabel name;
        public UILabel value;
    }
    List<LeftAtrInfo> leftInfo = new List<LeftAtrInfo>(maxAttributeCount);
    List<UILabel> rightInfo = new List<UILabel>(maxReplaceAttributeCount);
    private GameObject m_itemParent;                             //装备item父节点
    private GameObject m_selectItem;                             //装备item

    private UILabel m_itemName;                                  //装备名称
    private UILabel m_replaceSign;                               //装备洗练与替换标志

    #region 公用组件
    private Transform m_vfxPos;                                  //置换背景特效  
    #endregion

    #region 属性组件
    private UIScrollView m_leftPanelSV;
    private UIScrollView m_rightPanelSV;
    private UILabel m_replaceAttribute;                    //可得属性信息
    private UILabel m_replaceTimes;                        //置换次数
    #endregion

    #region 材料需求组件
    private UILabel m_needGold;
    private UILabel m_materialOneNum;
    private UILabel m_materialTwoNum;
    private UISprite m_materialOneIcon;
    private UISprite m_materialTwoIcon;
    private GameObject m_materialOneObj;
    private GameObject m_materialTwoObj;
    /// <summary>
    /// Item id of the first cost the player cannot cover, or 0 when every cost is met. NeedMaterial
    /// resets it and refills it on each call.
    /// </summary>
    int materialNoEnoughId = 0;
    #endregion

    private EquipInfo m_equipInfo;         //装备信息
    /// <summary>
    /// Row currently highlighted in the left list; its select sprite is switched off before another
    /// row is chosen.
    /// </summary>
    private LeftAtrInfo m_selectInfo;      //当前选中属性

    #endregion
    #region UI资源加载模板方法重载
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        ComponentStart();
    }
    #endregion


    /// <summary>
    /// 初始化各UI组件
    /// </summary>
    public void ComponentStart()
    {
        // Widgets are found by fixed child paths under rootTransform, so renaming a node in the UI
        // prefab breaks the matching FindChild. The method also wires the gold tip, the equip
        // picker and the wash button, then builds both row pools.
        m_replaceAttribute = rootTransform.FindChild("ReplaceAttribute/Info").GetComponent<UILabel>();
        m_vfxPos = rootTransform.FindChild("ReplaceAttribute/VfxPos");
        m_replaceTimes = rootTransform.FindChild("Times").GetComponent<UILabel>();



        Transform _left = rootTransform.FindChild("LeftInfo/Top");
        m_itemParent = _left.FindChild("ItemPic").gameObject;
        m_itemName = _left.FindChild("ItemName").GetComponent<UILabel>();
        m_replaceSign = _left.FindChild("ReplaceSign").GetComponent<UILabel>();

        Transform _material = rootTransform.FindChild("NeedMaterial");
        m_needGold = _material.FindChild("Money/Num").GetComponent<UILabel>();
        m_materialOneObj = _material.FindChild("MaterialOne").gameObject;
        m_materialTwoObj = _material.FindChild("MaterialTwo").gameObject;
        m_materialOneNum = _material.FindChild("MaterialOne/Num").GetComponent<UILabel>();
        m_materialTwoNum = _material.FindChild("MaterialTwo/Num").GetComponent<UILabel>();
        m_materialOneIcon = _material.FindChild("MaterialOne/Icon").GetComponent<UISprite>();
        m_materialTwoIcon = _material.FindChild("MaterialTwo/Icon").GetComponent<UISprite>();
        GameObject moneyObj = _material.FindChild("Money").gameObject;
        UIEventListener.Get(moneyObj).onClick = (_go) =>
        {
            BaseTips.Instance.TipsPanelShow((int)ItemSet.GetWealthyItemId(WealthType.BindGold), moneyObj);
        };

        UIEventListener.Get(_left.FindChild("BG").gameObject).onClick = (go) =>
            {
                // The picker is filtered to equips with replace or random attributes. Its callback
                // loads the pick with isUpdate false, so the candidate list on the right is
                // rebuilt.
                EquipInfoDel del = (info) =>
                {
                    SetselectEquipInfo(info,false);//选择装备信息
                };
                SinglePanelMgr.Instance.EquipSelectpanel(del, SelectType.ContainAddAttribute);
            };

        //点击洗练按钮
        UIEventListener.Get(rootTransform.FindChild("Button/WashBtn").gameObject).onClick = (go) =>
            {
                // Checks run in order: no equip selected, then any shortage recorded by
                // NeedMaterial, which also opens ItemJumpPanel for that item id. Only when both
                // pass does it call SendMsg with type 1.
                if (m_equipInfo == null)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.common_EquipReplace_Message1));
                }
                else if (materialNoEnoughId != 0)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.prompt_materialNotEnough));
                    ItemJumpPanel.ItemJump(materialNoEnoughId, new UIPanelName[] { UIPanelName.ImprovePanel });
                }
                else
                {
                    SendMsg(1);
                }
            };

        InitializeLeftInfo();

        InitializeRightInfo();
    }

    bool SendMsg(byte type)
    {
        return false;
    }

    #region 基础属性
    /// <summary>
    /// 对左侧列表信息进行初始化
    /// </summary>
    void InitializeLeftInfo()
    {
        // Clones the hidden Info template 20 times, 45 units apart (row i sits at y = -45·i, so
        // row 3 is at -135). Clones copy the template's inactive state and stay hidden until
        // SetLeftAttribute activates them.
        m_leftPanelSV = rootTransform.FindChild("LeftInfo/AddAttribute/Panel").GetComponent<UIScrollView>();
        GameObject Parent = rootTransform.FindChild("LeftInfo/AddAttribute/Panel/InfoParent").gameObject;

        GameObject mod = Parent.transform.FindChild("Info").gameObject;
        mod.SetActive(false);

        int index = 0;
        //累加方式创建20个UI
        for (int i = 0; i < maxAttributeCount; i++)
        {
            GameObject obj = NGUITools.AddChild(Parent, mod);
            if (obj != null)
            {
                LeftAtrInfo info = new LeftAtrInfo();
                Transform trform = obj.transform;
                info.obj = obj;
                // Each row is named by its index, "0" to "19", because SelectReplaceAttribute
                // parses the name back to find its LeftAtrInfo.
                obj.name = index.ToString();
                info.name = trform.FindChild("Name").GetComponent<UILabel>();
                info.value = trform.FindChild("Value").GetComponent<UILabel>();
                info.select = trform.FindChild("Select").GetComponent<UISprite>();
                trform.localPosition = new Vector3(0, -i * 45, 0);
                leftInfo.Add(info);
                index++;

                UIEventListener.Get(obj).onClick += SelectReplaceAttribute;
            }
        }
    }

    /// <summary>
    /// 对右侧列表信息进行初始化
    /// </summary>
    void InitializeRightInfo()
    {
        // The template stays active but its UILabel is disabled, so the 50 clones exist yet draw
        // nothing until SetRightInfo enables them. Rows are 35 units apart.
        m_rightPanelSV = rootTransform.FindChild("ReplaceAttribute/Panel").GetComponent<UIScrollView>();
        GameObject Parent = rootTransform.FindChild("ReplaceAttribute/Panel/InfoParent").gameObject;

        GameObject mod = Parent.transform.FindChild("Info").gameObject;
        mod.SetActive(true);
        mod.GetComponent<UILabel>().enabled = false;

        int index = 0;
        //累加方式创建50个UI
        for (int i = 0; i < maxReplaceAttributeCount; i++)
        {
            GameObject obj = NGUITools.AddChild(Parent, mod);
            if (obj != null)
            {
                UILabel label = obj.GetComponent<UILabel>();
                obj.transform.localPosition = new Vector3(0, -i * 35, 0);
                rightInfo.Add(label);
                index++;
            }
        }
    }

    /// <summary>
    /// 选择替换属性(左侧列表)
    /// </summary>
    void SelectReplaceAttribute(GameObject go,bool isUpdate)
    {
        // Switches off the old highlight, maps the clicked row back to its pool entry through its
        // numeric name, and highlights it. With isUpdate true the candidate list is left as it is;
        // the material cost is recomputed in every case.
        if (m_selectInfo != null)
        {
            m_selectInfo.select.enabled = false;
        }

        int index = 0;

        if (int.TryParse(go.name, out index) && index < leftInfo.Count && leftInfo[index] != null)
        {
            m_selectInfo = leftInfo[index];
            m_selectInfo.select.enabled = true;
            if (!isUpdate)
            {
                ShowCanGetAttribute(m_selectInfo.affiexID);
            } 
        }
        NeedMaterial();
    }
    /// <summary>
    /// Single-argument form that matches the click delegate registered in InitializeLeftInfo. A
    /// click always passes isUpdate false, so the candidate list is rebuilt.
    /// </summary>
    void SelectReplaceAttribute(GameObject go)
    {
        SelectReplaceAttribute(go, false);
    }
    #endregion

    #region 消耗材料

    void NeedMaterial()
    {
        // Cost priority is material one, then material two, then bind gold. Only the first
        // shortage is kept, because each later check requires materialNoEnoughId to still be 0.
        materialNoEnoughId = 0;//物品是否足够
        if (m_equipInfo != null)
        {
            Cfgequipment cfg = Cfgequipment.GetFromDict((int)m_equipInfo.m_id);
            if (cfg != null)
            {
                SetMaterial(cfg.enchantitem1, m_materialOneIcon, m_materialOneNum,m_materialOneObj);
                SetMaterial(cfg.enchantitem2, m_materialTwoIcon, m_materialTwoNum, m_materialTwoObj);
                // The gold cost depends on the equip's item level, its quality and how many times
                // it has already been replaced.
                long money = (long)PriceMath.GetReplaceMoney(cfg.ItemLevel, m_equipInfo.m_quality, m_equipInfo.replacetimes);
                if (UILabelTool.SetMaterial(m_needGold, WealthType.BindGold, money))
                {
                    if (materialNoEnoughId == 0)
                        materialNoEnoughId = (int)ItemSet.GetWealthyItemId(WealthType.BindGold);
                }
            }
        }
    }
    void SetMaterial(int[] table, UISprite icon, UILabel num,GameObject obj)
    {
        // table holds the item id at index 0 and the required count at index 1. A null table
        // leaves the slot untouched, and a count of 0 or less hides it.
        if (null == table)
            return;
        int curCount = 0; int needCount = 0;
        needCount = table[1];
        if (needCount <= 0)
        {
            obj.SetActive(false);
            return;
        }
        else
            obj.SetActive(true);
        int itemId = table[0];
        Cfgitem item = Cfgitem.GetFromDict(itemId);
        if (item != null)
        {
            //图标
            UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());
            //点击事件
            UIEventListener.Get(obj).onClick = (_go) =>
            {
                BaseTips.Instance.TipsPanelShow(item, obj);
            };
        }
        // A true result is treated as a shortage. Only the first short item id is recorded.
        if (UILabelTool.SetMaterial(num, itemId, needCount) && materialNoEnoughId == 0)
        {
            materialNoEnoughId = itemId;
        }
    }

    #endregion

    /// <summary>
    /// 可获得属性类型(右侧列表)
    /// </summary>
    void ShowCanGetAttribute(int type)
    {
        // Labels are filled from the top, and index advances only when SetRightInfo succeeds, so
        // affixes without property config leave no gaps. At most 50 are shown; the remaining
        // labels are hidden and the scroll view is reset.
        int index = 0;
        // type receives the selected row's affiexID.
        List<CfgEquipAffixes> affixs = AttributrReplace.GetAllReplaceAffix(m_equipInfo, type);
        if (affixs!=null)
        {
            for (int i = 0; i < affixs.Count; i++)
            {
                if (index < rightInfo.Count && SetRightInfo(affixs[i], rightInfo[index]))
                {
                    index++;
                }
            }
        }
        
        HideRightInfo(index);
        m_rightPanelSV.ResetPosition();
    }

    bool SetRightInfo(CfgEquipAffixes affixs, UILabel label)
    {
        if (affixs != null && label != null)
        {
            CfgbattlePropInfo prop = CfgbattlePropInfo.Get(affixs.PropType);
            if (prop != null)
            {
                label.enabled = true;
                // Shows the property description followed by the Min to Max2 range, each end
                // wrapped in NGUI color tags. A non-zero MulityOrPlus is passed as the display
                // flag for both ends.
                label.text = string.Format("{0}([00ff00]{1}[-]---[00ff00]{2}[-])", prop.desc, UIData.GetAttributrInfo(prop.display, affixs.Min,affixs.MulityOrPlus != 0), UIData.GetAttributrInfo(prop.display, affixs.Max2,affixs.MulityOrPlus != 0));
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 隐藏剩余的显示块
    /// </summary>
    void HideRightInfo(int startIndex)
    {
        for (int i = startIndex; i < rightInfo.Count; i++)
        {
            if (rightInfo[i] != null)
            {
                rightInfo[i].enabled = false;
            }
        }
    }
    /// <summary>
    /// 更新一件装备
    /// </summary>
    /// <param name="info"></param>
    public void UpDateEquipInfo(EquipInfo info)
    {
        // Refreshes only when the incoming info is the same item (matching uid) as the one on
        // screen. isUpdate is true here, so the candidate list is kept and only the left side and
        // costs are redrawn.
        if (info == null || m_equipInfo == null || m_equipInfo.m_uid != info.m_uid)
        {
            return;
        }
        SetselectEquipInfo(info,true);
    }

    #region 选中装备
    /// <summary>
    /// 点击选中装备
    /// </summary>
    /// <param name="info"></param>
    void SetselectEquipInfo(EquipInfo info,bool isUpdate)
    {
        // DestroyImmediate removes the previous equip icon at once, so the new one created under
        // m_itemParent does not overlap it. A null info shows the select-equip prompt and clears
        // the replace sign.
        if (m_selectItem != null)
        {
            DestroyImmediate(m_selectItem);
        }
        m_equipInfo = info;    //装备信息
        if (m_equipInfo != null)
        {
            m_replaceTimes.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.resource_replaceTimes), info.replacetimes.ToString());
            m_selectItem = ItemSet.SetEquip(m_itemParent, info);//装备展示 
            Cfgequipment cfg = Cfgequipment.GetFromDict((int)m_equipInfo.m_id);
            if (cfg != null)
            {
                m_itemName.text = cfg.Name;//装备名称
            } 
            SetLeftInfo(m_equipInfo,isUpdate);
        }
        else
        {
            m_itemName.text = Locale.TextManager.GetText_S(Locale.TextDef.resource_selectEquip);//装备名称
            m_replaceSign.text = null;
        }
    }

    /// <summary>
    /// 初始化左侧属性列表
    /// </summary>
    /// <param name="info"></param>
    void SetLeftInfo(EquipInfo info,bool isUpdate)
    {
        if (info != null)
        {
            // An equip that already has a Replace attribute shows only that attribute, in row 0.
            // Otherwise every Random attribute fills the rows in order, up to 20. Row 0 is then
            // selected, so a new pick always starts on the first attribute.
            if (!SetReplaceSign(m_equipInfo))
            {
                int index = 0;
                for (int i = 0; i < info.info.Count; i++)
                {
                    if(info.info[i].m_propType ==EquipmentDefine.EquipAttributeType.Random && index < leftInfo.Count && SetLeftAttribute(leftInfo[index], info.info[i]))
                    {
                        index++;
                    }
                }
                HideLeftAttribute(index);
            }

            if (leftInfo[0] != null)
            {
                SelectReplaceAttribute(leftInfo[0].obj,isUpdate);
            }
        }
        m_leftPanelSV.ResetPosition();
    }

    /// <summary>
    /// 刷新洗练属性信息
    /// </summary>
    /// <param name="info"></param>
    bool SetReplaceSign(EquipInfo info)
    {
        if (info != null)
        {
            // The first Replace attribute found is used and later ones are ignored. Only that case
            // returns true, which makes SetLeftInfo skip listing Random attributes.
            for (int i = 0; i < info.info.Count; i++)
            {
                if (info.info[i].m_propType == EquipmentDefine.EquipAttributeType.Replace)
                {
                    m_replaceSign.text = Locale.TextManager.GetText_S(Locale.TextDef.resource_isReplace);
                    if (SetLeftAttribute(leftInfo[0], info.info[i]))
                    {
                        HideLeftAttribute(1);
                    }
                    else
                    {
                        HideLeftAttribute(0);
                    }
                    return true;
                }
            }
            m_replaceSign.text = Locale.TextManager.GetText_S(Locale.TextDef.resource_noReplace);
        }
        return false;
    }

    /// <summary>
    /// 设置左侧选择属性的显示
    /// </summary>
    /// <param name="leftInfo"></param>
    /// <param name="info"></param>
    bool SetLeftAttribute(LeftAtrInfo leftInfo, Info info)
    {
        // Activates the row and copies the attribute's affix id, key, description and formatted
        // value. It returns true whenever both arguments are non-null, even when no property
        // config exists for the key; in that case the labels keep their previous text.
        if (leftInfo != null && info != null)
        {
            leftInfo.obj.SetActive(true);
            CfgbattlePropInfo prop = CfgbattlePropInfo.Get(info.m_propKey);
            if (prop != null)
            {
                leftInfo.affiexID = info.m_affixId;
                leftInfo.type = info.m_propKey;
                leftInfo.name.text = prop.desc;
                leftInfo.value.text = UIData.GetAttributrInfo(prop.display, info.m_propValue, info.m_calcType);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 隐藏剩余部分
    /// </summary>
    /// <param name="startIndex"></param>
    void HideLeftAttribute(int startIndex)
    {
        // Deactivates pooled rows from startIndex to the end, so HideLeftAttribute(0) hides all of
        // them.
        for (int i = startIndex; i < leftInfo.Count; i++)
        {
            if (leftInfo[i] != null)
            {
                leftInfo[i].obj.SetActive(false);
            }
        }
    }

    #endregion

}
