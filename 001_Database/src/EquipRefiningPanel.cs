/*
 * Shows and drives equipment refining for the eight worn equipment slots. OnUIResLoaded calls
 * ComponentStart, which finds the UI children, wires the click handlers, builds the
 * cumulative-bonus rows and runs UpdatePanel. UpdatePanel reads the selected slot's level from
 * EquipRefiningManager and the next level's material cost from CfgequipIntenLevel. It then
 * refreshes the icons, the before/after property rows, the bonus list and every slot's level
 * label. Fields such as currentType, currentLevel, bMaxLevel, materialId and materialNoEnoughId
 * are set by UpdatePanel and read later by the click handlers. A refine click either jumps to an
 * item source or sends a U2GS_EquipRefine request for the selected slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UICommon;
using Goods;
using Common;
using PelnoTra;
using Network.Messages;
using Database;
using Locale;

/// <summary>
/// The UI references below are only assigned once OnUIResLoaded has run ComponentStart, so no other
/// method here can be used before the UI resources are loaded.
/// </summary>
public class EquipRefiningPanel : UIScene
{
    #region 全局变量
    private const int maxAttributeNum = 10;  // 最大属性项数
    private const int nameWidth = 72;        // 名称中英文字符串的宽度
    private const int chineseWidth = 18;     // 一个中文字符的长度
    /// <summary>
    /// Slot buttons under the parts grid are named "0" to "7" to match this count. The same value 8
    /// is passed as the type to GetBonusInfoByType when reading the per-level bonus rows.
    /// </summary>
    private const int partsNum = 8;          // 部位数量
    /// <summary>
    /// Refreshed by UpdatePanel from GetLevelByType(currentType), so it is only current after
    /// UpdatePanel has run.
    /// </summary>
    private int currentLevel;                // 当前等级(强化部位等级)
    /// <summary>
    /// Starts at 0, the first slot. It is cast to byte for backpack lookups and for the refine
    /// request, and compared with slot indices to place the selection flag.
    /// </summary>
    private int currentType;                 // 当前操作身上部位类型
    /// <summary>
    /// Set from the next level's cost row, or 0 at max level before UpdatePanel's icon fallback
    /// fills it from the current level's row.
    /// </summary>
    private int materialId;                  // 耗用材料ID
    private int materialCost;                // 材料耗费
    private int goldCost;                    // 金币耗费
    private bool improveLvMax = true;        // 强化等级是否已经满级
    private bool bMaxLevel;                  // 已经是满级
    /// <summary>
    /// True when gold plus bind gold covers goldCost; it only decides the colour of the cost label.
    /// </summary>
    private bool goldEnough = true;          // 金币是否足够
    /// <summary>
    /// Object returned by ItemSet.SetEquip on the current icon. It is destroyed at the start of
    /// each UpdatePanel, so refreshes do not stack equipment objects on the icon.
    /// </summary>
    private GameObject itemObj;              // 装备道具
    #endregion
    #region 界面更新资源引用
    private Transform equipImprove;
    private Goods.EquipInfo m_equipInfo;
    private GameObject m_selectItem;
    private GameObject m_improveBtn;
    private UILabel m_gold;
    private UILabel m_bindGold;
    private UILabel m_goldCost;
    private GameObject m_materialOneObj;
    private UISprite m_materialOneIcon;
    private UILabel m_materialOneNum;
    private Transform m_top;
    /// <summary>
    /// Holds the material id when UILabelTool.SetMaterial reports a shortage, otherwise 0.
    /// OnClick_Improve uses it to choose between jumping to the item source and sending a request.
    /// </summary>
    private int materialNoEnoughId;
    private UISprite m_currentIcon;
    private UILabel m_currentName;
    private UILabel m_currentLevel;
    private UILabel m_nextLevel;
    private GameObject m_allBonusTemplate;
    private UILabel m_allBonusItemIndex;
    private GameObject m_allBonusGrid;
    private GameObject m_allBonusGridTotal;
    private GameObject m_partsGrid;
    private UILabel m_propertyBeforeValue;
    private UILabel m_propertyAfterValue;
    private UILabel m_propertyName;
    private UILabel m_allBonusLab;
    private UILabel m_allBonusTotalLab;
    private GameObject m_propertyItem;
    private Transform m_property;
    private UIScrollView m_scrollView;
    private UIScrollView m_propertyView;
    private UIScrollView m_allBonusGridScro;
    private UIGrid m_propertyGrid;
    #endregion
    #region UI资源重载和初始化
    /// <summary>
    /// The base call runs first, so rootGameObject is ready before ComponentStart searches its
    /// children.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        ComponentStart();
    }
    public void ComponentStart()
    {
        equipImprove      = rootGameObject.transform;
        m_improveBtn      = equipImprove.FindChild("ImproveBtn").gameObject;
        m_gold            = equipImprove.FindChild("Money/Gold/Label").GetComponent<UILabel>();
        m_bindGold        = equipImprove.FindChild("Money/BindGold/Label").GetComponent<UILabel>();
        m_scrollView      = equipImprove.FindChild("Parts/ScrollView").GetComponent<UIScrollView>();
        // 耗用材料
        Transform costObj = equipImprove.FindChild("Cost");
        m_goldCost        = costObj.FindChild("Money/Num").GetComponent<UILabel>();
        m_materialOneObj  = costObj.FindChild("MaterialOne").gameObject;
        m_materialOneIcon = costObj.FindChild("MaterialOne/Icon").GetComponent<UISprite>();
        m_materialOneNum  = costObj.FindChild("MaterialOne/Num").GetComponent<UILabel>();
        // 强化信息
        m_currentIcon     = equipImprove.FindChild("ImproveInfo/Top/Icon").GetComponent<UISprite>();
        m_currentName     = equipImprove.FindChild("ImproveInfo/Top/Name").GetComponent<UILabel>();
        m_currentLevel    = equipImprove.FindChild("ImproveInfo/Top/CurrentLevel").GetComponent<UILabel>();
        m_nextLevel       = equipImprove.FindChild("ImproveInfo/Top/NextLevel").GetComponent<UILabel>();
        // 当前信息/下级属性
        m_propertyView    = equipImprove.FindChild("ImproveInfo/PropertyInfo/Panel").GetComponent<UIScrollView>();
        m_propertyItem    = equipImprove.FindChild("ImproveInfo/PropertyInfo/Panel/Template").gameObject;
        m_propertyBeforeValue = equipImprove.FindChild("ImproveInfo/PropertyInfo/Panel/Template/BeforeValue").GetComponent<UILabel>();
        m_propertyAfterValue  = equipImprove.FindChild("ImproveInfo/PropertyInfo/Panel/Template/AfterValue").GetComponent<UILabel>();
        m_propertyName        = equipImprove.FindChild("ImproveInfo/PropertyInfo/Panel/Template/Name").GetComponent<UILabel>();
        m_property        = equipImprove.FindChild("ImproveInfo/PropertyInfo/Panel/Grid");
        m_propertyGrid    = m_property.GetComponent<UIGrid>();

        // 累计属性
        m_allBonusLab     = equipImprove.FindChild("AllBonus/Title/Label").GetComponent<UILabel>();
        m_allBonusTotalLab = equipImprove.FindChild("AllBonus/Title/AllLabel").GetComponent<UILabel>();
        m_allBonusGrid     = equipImprove.FindChild("AllBonus/Panel/Grid").gameObject;
        m_allBonusGridTotal = equipImprove.FindChild("AllBonus/Panel/GridTwo").gameObject;
        m_allBonusTemplate = equipImprove.FindChild("AllBonus/Panel/Template").gameObject;
        m_allBonusItemIndex = equipImprove.FindChild("AllBonus/Panel/Template/Index").GetComponent<UILabel>();

        m_partsGrid       = equipImprove.FindChild("Parts/ScrollView/Grid").gameObject;
        // These handlers are added with +=, so each call of ComponentStart adds another
        // subscription and each click would run the handler once per call.
        UIEventListener.Get(m_currentIcon.gameObject).onClick       += OnClick_Icon;
        UIEventListener.Get(m_improveBtn).onClick                   += OnClick_Improve;
        UIEventListener.Get(m_materialOneObj).onClick               += OnClick_Material;

        // OnClick_Part identifies a slot by parsing the clicked object's name, so these children
        // must keep their numeric names.
        for (int i = 0; i < partsNum; i++)
            UIEventListener.Get(equipImprove.FindChild("Parts/ScrollView/Grid/" + i).gameObject).onClick += OnClick_Part;

        UIEventListener.Get(equipImprove.FindChild("Parts/ArrowUp").gameObject).onClick            += OnClick_Up;
        UIEventListener.Get(equipImprove.FindChild("Parts/ArrowDown").gameObject).onClick          += OnClick_Down;

        // The per-level title shows the per-level grid and the total title shows the total grid.
        // Both lambdas use m_allBonusGridScro, which is only assigned later in this method.
        UIEventListener.Get(m_allBonusLab.gameObject).onClick = (_go) => { ChangeShowBonusInfo(false); };
        UIEventListener.Get(m_allBonusTotalLab.gameObject).onClick = (_go) => { ChangeShowBonusInfo(true); };

        // 累计属性初始化
        UpdateAllBonusInfo();
        // 界面数据变更
        UpdatePanel();
        // 初始化
        m_propertyItem.transform.localScale     = Vector3.zero;
        // Both templates stay in the hierarchy but are hidden by zero scale. The code fills in
        // their labels and then clones them to make new rows.
        m_allBonusTemplate.transform.localScale = Vector3.zero;
        // This must be assigned before the ChangeShowBonusInfo call below, because that call
        // resets this scroll view.
        m_allBonusGridScro      = equipImprove.FindChild("AllBonus/Panel").GetComponent<UIScrollView>();
        // 归位一次
        m_allBonusGridScro.ResetPosition();
        // The panel opens showing the accumulated total rather than the per-level list.
        ChangeShowBonusInfo(true);
    }
    #endregion
    #region 界面UI事件逻辑处理
    /// <summary>
    /// 部位选中点击向上
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Up(GameObject go)
    {
        // Each arrow click shifts the slot list by 90 units on y. RestrictWithinBounds(true) then
        // pulls it back inside the scroll area if the shift overshoots the ends.
        m_scrollView.MoveRelative(new Vector3(0, -90, 0));
        m_scrollView.RestrictWithinBounds(true);
    }
    /// <summary>
    /// 部位选中点击向下
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Down(GameObject go)
    {
        m_scrollView.MoveRelative(new Vector3(0, 90, 0));
        m_scrollView.RestrictWithinBounds(true);
    }
    /// <summary>
    /// 点击显示左边装备的Tips
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Icon(GameObject go)
    {
        // Looks up the item worn in the selected slot. The as cast passes null to the tips panel
        // when that item is not an EquipInfo.
        GoodsInfoBase tipsData = BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)currentType);
        UICommon.BaseTips.Instance.TipsPanelShow(tipsData as Goods.EquipInfo, this.rootGameObject, null, null, null, true);
    }
    /// <summary>
    /// 选择不同的部位
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Part(GameObject go)
    {
        // A name that does not parse is ignored. Clicking the slot that is already selected also
        // skips the refresh.
        int type = -1;
        if (int.TryParse(go.name, out type) && currentType != type)
        {
            // 更新部位
            currentType = type;
            // 界面数据变更
            UpdatePanel();
        }
    }
    /// <summary>
    /// 点击强化
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Improve(GameObject go)
    {
        // The value was computed by the last UpdatePanel, so it reflects the materials as of that
        // refresh.
        if (materialNoEnoughId != 0) // 材料不足跳转相关界面
            ItemJumpPanel.ItemJump(materialNoEnoughId, new Common.UIPanelName[] { Common.UIPanelName.ImprovePanel });
        else
        {
            // 发送部位强化请求
            U2GS_EquipRefine egReq = new U2GS_EquipRefine();
            // The request carries only the slot index. The panel does not refresh itself here, so
            // updated levels appear only when UpdatePanel is called again.
            egReq.m_type = (byte)currentType;
            Network.Networker.Instance.SendMessage(egReq);
        }
    }
    /// <summary>
    /// 点击材料查看材料的Tips
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Material(GameObject go)
    {
        // Shows the tips for the material id chosen by the last UpdatePanel, anchored to the
        // clicked material object.
        UICommon.BaseTips.Instance.TipsPanelShow(materialId, go, false);
    }
    #endregion
    #region 界面数据显示逻辑处理
    /// <summary>
    /// 界面UI变更
    /// </summary>
    public void UpdatePanel()
    {
        // DestroyImmediate removes the previous equipment object at once, before SetEquip below
        // creates the new one on the same icon.
        if (this.itemObj != null)
            GameObject.DestroyImmediate(this.itemObj);

        currentLevel = EquipRefiningManager.Instance.GetLevelByType(currentType);
        // Max level means an exact match with the manager's maxLevel. For example, with maxLevel
        // 10 and a slot at 10, all costs are zeroed and labels show "MAX".
        bMaxLevel = EquipRefiningManager.Instance.maxLevel == currentLevel;

        // Costs come from the next level's row. For example, a slot at level 3 reads
        // CfgequipIntenLevel row 4.
        int nextLevel = currentLevel + 1;
        if (bMaxLevel)
        {
            this.materialId = 0;
            this.materialCost = 0;
            this.goldCost = 0;
        }
        else
        {
            CfgequipIntenLevel item = CfgequipIntenLevel.Get(nextLevel);
            if (item != null)
            {
                int career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
                if (item.arrMaterialcost != null)
                {
                    this.materialId = item.arrMaterialcost.id;
                    this.materialCost = item.arrMaterialcost.needNum;
                }
                this.goldCost = 0;
            }
        }

        // When SetMaterial returns true, the material id is stored as the missing one. At max
        // level materialId is 0, so the result is 0 either way. This runs before the fallback
        // below, so the fallback id only affects the icon.
        materialNoEnoughId = UILabelTool.SetMaterial(m_materialOneNum, this.materialId, materialCost) ? this.materialId : 0;
        // 设置装备图标
        itemObj = ItemSet.SetEquip(m_currentIcon.gameObject, BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)currentType) as EquipInfo);
        // Sets the slot's background sprite by index, for example "equipback_3" for slot 3.
        UIResourPath.SetAllIcon(ResourceType.Public, m_currentIcon, "equipback_" + currentType);

        m_goldCost.text = goldCost.ToString();
        // Gold and bind gold are read as int and widened to ulong so their sum can be compared
        // with goldCost.
        ulong currGold = (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
        ulong bindGold = (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold);
        goldEnough = (currGold + bindGold) >= (ulong)goldCost;
        m_goldCost.color = goldEnough ? Color.white : Color.red;

        // Both level labels show "MAX" at max level. Otherwise they show currentLevel and
        // currentLevel + 1 through the same localized format.
        m_currentLevel.text = (bMaxLevel)? "MAX" : string.Format(TextManager.GetText_S(TextDef.equip_refining_level), currentLevel);
        m_nextLevel.text    = (bMaxLevel)? "MAX" : string.Format(TextManager.GetText_S(TextDef.equip_refining_level), nextLevel);
        m_currentName.text = EquipRefiningManager.Instance.GetImproveNamebyType(currentType);

        // When no next-level cost was found, the material id is taken from the current level's row
        // so the material icon can still be shown.
        if (materialId == 0)
        {
            CfgequipIntenLevel PriceItem = CfgequipIntenLevel.Get(this.currentLevel);
            if (PriceItem != null)
            {
                materialId = PriceItem.arrMaterialcost.id;
            }
        }
        // 设置材料图标
        Database.Cfgitem materialData = Database.Cfgitem.GetFromDict(materialId);
        if (materialData != null)
        { 
            UIResourPath.SetAllIcon(ResourceType.Item, m_materialOneIcon, materialData.iconPath.ToString());
        }
        // 属性更新
        UpdateProperty();
        // 强化部位等级
        RefreshPartsLevel();
    }
    /// <summary>
    /// 属性更新
    /// </summary>
    private void UpdateProperty()
    {
        // Clears the old rows first, so each refresh rebuilds the property list from scratch.
        RemoveAllChildren(m_property);
        AddExtraPropertyItems();
        m_propertyGrid.Reposition();
        // The grid is repositioned and the scroll view reset after the rows are added, so the list
        // starts at the top.
        m_propertyView.ResetPosition();
        UpdateAllBonusInfo();
    }
    private void RemoveAllChildren(Transform trans)
    {
        // Runs from the last child down. Destroy only takes effect at the end of the frame, so
        // each child is deactivated first to stop it showing in the meantime.
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            trans.GetChild(i).gameObject.SetActive(false);
            GameObject.Destroy(trans.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 额外属性添加
    /// </summary>
    private void AddExtraPropertyItems()
    {
        int career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
        // Bonuses for the current level and for the next one. Rows pair them by property id to
        // show the value before and after refining.
        TProperty[] currentArray = EquipRefiningManager.Instance.GetBonusInfoByType(currentLevel, career, currentType);
        TProperty[] nextArray = EquipRefiningManager.Instance.GetBonusInfoByType(currentLevel + 1, career, currentType);
        // At max level there is no next step, so each current bonus gets a row with "MAX" as its
        // after value.
        if (bMaxLevel)
        {
            // 最大等级
            if (currentArray != null)
                for (int i = 0; i < currentArray.Length; i++)
                {
                    CfgbattlePropInfo info = CfgbattlePropInfo.Get(currentArray[i].id);
                    SetLabel(m_propertyBeforeValue, currentArray[i].value, info.display);
                    m_propertyAfterValue.text = "MAX";
                    if (info != null)
                        m_propertyName.text = info.desc + TextManager.GetText_S(TextDef.equip_refining_increase);
                    // Each row is a clone of the template taken right after the template's labels
                    // were filled in, so the clone carries this property's texts.
                    NGUITools.AddChild(m_property.gameObject, m_propertyItem).SetActive(true);
                }
            return;
        }
        // Below max level, a missing next-level array means no rows are added.
        if (nextArray == null) return;
        // 不是满级
        for (int i = 0; i < nextArray.Length; i++)
        {
            CfgbattlePropInfo info = CfgbattlePropInfo.Get(nextArray[i].id);
            float before = 0;
            // 查找相同属性的数值
            if (currentArray != null)
            {
                for (int a = 0; a < currentArray.Length; a++)
                {
                    // Matches by property id. A property new at the next level keeps before at 0.
                    if (currentArray[a].id == nextArray[i].id)
                    {
                        before = currentArray[a].value;
                        SetLabel(m_propertyBeforeValue, before, info.display);
                        break;
                    }
                }
            }
            else // 当前无附加属性
                SetLabel(m_propertyBeforeValue, 0, info.display);
            // 强化后
            float after = nextArray[i].value;
            SetLabel(m_propertyAfterValue, after, info.display);
            if (info != null)
                m_propertyName.text = info.desc + TextManager.GetText_S(TextDef.equip_refining_increase);
            // As in the max-level branch, the template's current texts are cloned into a new grid
            // row.
            NGUITools.AddChild(m_property.gameObject, m_propertyItem).SetActive(true);
        }
    }
    /// <summary>
    /// 附加属性设置
    /// </summary>
    /// <param name="label"></param>
    /// <param name="value"></param>
    /// <param name="type"></param>
    private string SetLabel(UILabel label, float value, int type)
    {
        // Formats a value by its display type. Callers pass a null label when they only need the
        // text, as the bonus summaries do.
        string text = UIData.GetAttributrInfo(type, value);
        if (label != null)
            label.text = text;
        return text;
    }
    /// <summary>
    /// 更新部位等级
    /// </summary>
    private void RefreshPartsLevel()
    {
        for (int i = 0; i < partsNum; i++)
        {
            // Slot children are found by their index name, the same names OnClick_Part parses.
            GameObject partsItem = m_partsGrid.transform.FindChild(i + "").gameObject; ;
            UILabel levelLabel = partsItem.transform.FindChild("Level").gameObject.GetComponent<UILabel>();
            
            // Each slot's level is compared with maxLevel on its own, so any slot can show "MAX"
            // independently of the selected one.
            bool max = EquipRefiningManager.Instance.maxLevel == EquipRefiningManager.Instance.GetLevelByType(i);
            levelLabel.text    = (max)? "MAX" : string.Format(TextManager.GetText_S(TextDef.equip_refining_level), EquipRefiningManager.Instance.GetLevelByType(i));
            // 部位选中标记
            partsItem.transform.FindChild("SelectFlag").gameObject.SetActive(i == currentType);
        }
    }
    /// <summary>
    /// 强化累计属性Info变更
    /// </summary>
    private void UpdateAllBonusInfo()
    {
        // An empty per-level grid means this is the first build and rows are cloned. Later calls
        // reuse existing rows by finding them by level name.
        bool all = (m_allBonusGrid.transform.childCount == 0);
        RolePropertyComponent rp = PelnoTra.LPersistentData.props;
        int career = (rp != null) ? rp.GetBaseProp<int>(RolebaseAttribute.Career) : 0;
        // Levels at or below this value are drawn green and added to the total; higher levels are
        // grey and left out of it.
        int lowestLevel = EquipRefiningManager.Instance.GetLowestLevel();
        float posy = 0;
        List<TProperty> pList = new List<TProperty>();
        CfgequipIntenLevel[] levelItems = CfgequipIntenLevel.GetAll();
        if (levelItems != null)
            for (int i = 0; i < levelItems.Length; i++)
            {
                int level = levelItems[i].Level;
                // Returns the text for this level and, when the level is reached, adds its values
                // into pList.
                string text = GetBonusProperty(level, career, pList, lowestLevel);
                // Levels with no bonus text get no row. Because the same filter runs on later
                // calls, a row exists for each name looked up below.
                if (string.IsNullOrEmpty(text)) continue;
                if (all)
                    UpdateBonusProperty(AddBonusProperty(), level, text, (level > lowestLevel) ? Color.grey : Color.green, false, ref posy);
                else
                {
                    Transform child = m_allBonusGrid.transform.FindChild(level.ToString());
                    // Relies on the row having been named with its level by UpdateBonusProperty
                    // when it was created.
                    UpdateBonusProperty(child.gameObject, level, text, (level > lowestLevel) ? Color.grey : Color.green, false, ref posy);
                }
            }

        // 累计属性
        posy = 0;
        // The total lists each accumulated property on its own line, as description followed by
        // formatted value.
        StringBuilder sb = Common.StringUtils.newStringBuilder;
        for (int i = 0; i < pList.Count; i++)
        {
            TProperty property = pList[i];
            CfgbattlePropInfo pInfo = CfgbattlePropInfo.Get(property.id);
            if (pInfo != null)
            {
                sb.Append(pInfo.desc);
                sb.AppendLine(SetLabel(null, property.value, pInfo.display));
            }
        }
        GameObject allObj = null;
        // The single total row is reused once it exists.
        if (m_allBonusGridTotal.transform.childCount > 0)
        {
            allObj = m_allBonusGridTotal.transform.GetChild(0).gameObject;
        }
        else
        {
            // The index label is cleared before cloning, so the total row has no number.
            m_allBonusItemIndex.text = string.Empty;
            allObj = NGUITools.AddChild(m_allBonusGridTotal, m_allBonusTemplate);
        }
        // The total row shows lowestLevel in its heading, since only levels up to that value were
        // summed into it.
        UpdateBonusProperty(allObj, lowestLevel, sb.ToString(), Color.green, true, ref posy);
    }
    /// <summary>
    /// 强化累计属性
    /// </summary>
    /// <param name="level"></param>
    /// <param name="career"></param>
    /// <param name="property"></param>
    /// <param name="lowesLevel"></param>
    /// <returns></returns>
    private string GetBonusProperty(int level, int career, List<TProperty> property, int lowesLevel)
    {
        StringBuilder sb = StringUtils.newStringBuilder;
        // Reads the bonus rows for this level with type partsNum, not a single slot.
        TProperty[] list = EquipRefiningManager.Instance.GetBonusInfoByType(level, career, partsNum);
        if (list != null)
            for (int a = 0; a < list.Length; a++)
            {
                CfgbattlePropInfo info = CfgbattlePropInfo.Get(list[a].id);
                if (info != null)
                {
                    sb.Append(info.desc);
                    sb.AppendLine(SetLabel(null, list[a].value, info.display));
                }
                // Only reached levels are summed by property id. For example, attack 10 at level 1
                // and 15 at level 2 give a total of 25 when lowestLevel is 2, while level 3's
                // bonus is left out.
                if (level <= lowesLevel)
                {
                    // TProperty is handled as a reference here, so adding to bonus.value changes
                    // the entry already in the list.
                    TProperty bonus = property.Find(t => t.id == list[a].id);
                    if (bonus == null)
                    {
                        bonus = new TProperty();
                        bonus.id = list[a].id;
                        bonus.value = list[a].value;
                        property.Add(bonus);
                    }
                    else
                    {
                        bonus.value += list[a].value;
                    }
                }
            }
        return sb.ToString();
    }
    /// <summary>
    /// 更新显示
    /// </summary>
    /// <param name="go"></param>
    /// <param name="level"></param>
    /// <param name="text"></param>
    /// <param name="color"></param>
    /// <param name="posy"></param>
    private void UpdateBonusProperty(GameObject go, int level, string text, Color color,bool isAll, ref float posy)
    {
        // posy counts the height used so far, and each row is placed that far down. For example, a
        // 20-high level label and a 60-high property label move the next row to -80.
        go.transform.localPosition = new Vector3(0, -posy, 0);
        UILabel levelLabel = go.transform.FindChild("Level").GetComponent<UILabel>();
        // The total row's heading is shifted 20 units left, which a reused per-level row does not
        // get.
        if (isAll) levelLabel.transform.localPosition = new Vector3(-20, 0, 0);
        levelLabel.text            = (isAll)? string.Format(TextManager.GetText_S(TextDef.equip_refining_allproperty_activate), level) : string.Format(TextManager.GetText_S(TextDef.equip_refining_all_level_activate), level);
        posy += levelLabel.height;
        Transform trans            = go.transform.FindChild("Property");
        // The property label sits 3 units below the level label.
        trans.localPosition        = new Vector3(trans.localPosition.x, -levelLabel.height - 3, 0);
        UILabel propertyLabel      = trans.GetComponent<UILabel>();
        propertyLabel.text         = text;
        posy += propertyLabel.height;
        propertyLabel.color        = color;
        // Naming the row by its level lets later refreshes find it with FindChild.
        go.name                    = level.ToString();
        go.SetActive(true);
    }
    /// <summary>
    /// 添加累计属性Item
    /// </summary>
    /// <returns></returns>
    private GameObject AddBonusProperty()
    {
        // The template's index label is set before cloning, so the new row is numbered by its
        // position. For example, with 3 existing rows the new one shows "4.".
        int count = m_allBonusGrid.transform.childCount;
        m_allBonusItemIndex.text = string.Format("{0}.", (count + 1));
        return NGUITools.AddChild(m_allBonusGrid, m_allBonusTemplate);
    }
    private void ChangeShowBonusInfo(bool isAll)
    {
        // Only one grid is active at a time. The active title is green and the other is white.
        m_allBonusGrid.SetActive(!isAll);
        m_allBonusGridTotal.SetActive(isAll);
        m_allBonusLab.color = isAll ? Color.white : Color.green;
        m_allBonusTotalLab.color = isAll ? Color.green : Color.white;
        m_allBonusGridScro.ResetPosition();
    }
    #endregion
    #region 金钱UI显示更新
    /// <summary>
    /// Only the label text changes. goldEnough and the cost colour are recomputed on the next
    /// UpdatePanel.
    /// </summary>
    public void SetGold(uint gold)
    {
        m_gold.text = gold.ToString();
    }
    public void SetBindGold(uint bindGold)
    {
        m_bindGold.text = bindGold.ToString();
    }
    #endregion
}
