/*
 * Builds an equipment crafting panel with two lists. On the left is a tree of sorted groups, each
 * a header row followed by its craftable subtype rows. On the right are the recipes of the
 * selected subtype, each with its material slots. InitEquipmentList fills the tree, then
 * SetLeftListFristShow picks the first subtype, and the click path UpdateDetailOnClick →
 * UpdateDetail → UpdateDetailList builds the recipe rows. Header and subtype rows are told apart
 * only by the boxed type of their listener parameter: int for headers, double for subtypes. Bag
 * equipment used as material is reserved per slot in shared collections that UpdateDetail clears,
 * and a make click sends those reserved ids and stores the recipe for the result mask.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Locale;
using UICommon;
using Goods;
using Network;
using Network.Messages;
using Database;
using PelnoTra;
using PelroTo;
using UIPanelName = Common.UIPanelName;

public class MakeEquipsPanel : UIScene
{
    private UIScrollView m_leftScrollowView;
    private UIScrollView m_rightScrollowView;

    Transform m_LeftitemList;//左列表父物体
    Transform m_itemParent;//左列表父脚本
    UILabel m_itemParentLAb;//父脚本label
    private Transform m_LeftitemClone; //左物体
    private UILabel m_itemCloneLab;//名称label
    private UILabel m_itemCloneLab_1;//名称label
    private Transform m_redTrans;//红点

    Transform m_detailTrans;//右列表父物
    Transform m_RightItemClone;//右物体

    GameObject m_select;//左物体
    private UILabel m_NeedMoney;//金钱消耗
    
    private Transform m_equimentIcon;//装备图标

    private UILabel m_equipmentName;//图标名字
    private UILabel m_equimentState;//装备状态
    private UILabel m_equipmentLevel;//等级
    private UILabel m_equipmentPart;//部位

    private UILabel m_equimentExpend;//消耗标签

    private Transform m_materialList;//材料列表
    private GameObject m_makeBtn;//制造按钮

    /// <summary>
    /// Start and end positions, duration and effect scale used by the result mask animation in
    /// IntiMaskPanel.
    /// </summary>
    public Vector3 from_position = new Vector3(0, -200f, 0);
    public Vector3 to_position = new Vector3(0,-50f,0);
    public float item_time =0.75f;
    public Vector3 vfx_scale = new Vector3(120, 120f, 120f);
    private Transform m_MaskPanel;

    /// <summary>
    /// Unique ids of bag equipment already placed in a material slot of the current right list.
    /// GetEquipInBag and GetCanReplaceEquip skip these, so a piece already placed is not offered
    /// for another slot. UpdateDetail clears this list each time.
    /// </summary>
    private List<ulong> m_equpmentUIDList = new List<ulong>();
    /// <summary>
    /// Maps a material slot transform to the uid of the bag piece it holds. Slots showing only a
    /// preview have no entry, so the make request leaves them out.
    /// </summary>
    private Dictionary<Transform, ulong> m_slotUIDMap = new Dictionary<Transform, ulong>();
    /// <summary>
    /// Recipe of the last make click. IntiMaskPanel builds the result icon from it, so OpenMask
    /// only works after a make click has set it.
    /// </summary>
    CfgItemTinker cursendinfo;
    /// <summary>
    /// Effect currently attached to the mask. A new load unloads the old one first, and a mask tap
    /// unloads it.
    /// </summary>
    VFXBase vfx;
    /// <summary>
    /// Subtype entries grouped by group key, refilled by every InitEquipmentList call.
    /// </summary>
    Dictionary<int, List<Database.CfgItemTinker.MakeEquimentInfo>> dataGroup;
    protected override void OnUIResLoaded()
    {
        // The child lookups below need the loaded prefab, so nothing is wired before that.
        if (!hasLoaded) { return; }

        m_LeftitemList = rootTransform.FindChild("ItemList/Panel/List");
        m_leftScrollowView = rootTransform.FindChild("ItemList/Panel").GetComponent<UIScrollView>();
        m_itemParent = rootTransform.FindChild("ItemList/Parent");
        // Template rows. Headers are cloned from m_itemParent and subtype rows from
        // m_LeftitemClone, and their labels and red dot are written just before each clone so the
        // copy carries those values.
        m_LeftitemClone = rootTransform.FindChild("ItemList/Item");
        m_itemParentLAb = m_itemParent.transform.FindChild("Name").GetComponent<UILabel>();
        m_itemCloneLab_1 = m_LeftitemClone.transform.FindChild("Background/Name").GetComponent<UILabel>();
        m_itemCloneLab = m_LeftitemClone.transform.FindChild("Checkmark/Name").GetComponent<UILabel>();
        m_redTrans = m_LeftitemClone.transform.FindChild("CanMake");



        m_detailTrans = rootTransform.FindChild("Detail/Panel/List");
        m_rightScrollowView = rootTransform.FindChild("Detail/Panel").GetComponent<UIScrollView>();
        m_RightItemClone = rootTransform.FindChild("Detail/ItemClone");

        m_select = rootTransform.FindChild("ItemList/Select").gameObject;
        m_NeedMoney = rootTransform.FindChild("Detail/NeedMoney/Num").GetComponent<UILabel>();

        m_MaskPanel = rootTransform.FindChild("MaskPanel");
        // Tapping the mask hides it and unloads the effect, so the next OpenMask loads a fresh
        // one.
        UIEventListener.Get(m_MaskPanel.gameObject).onClick += (go) =>
        {
            if(vfx)
            {
                Singleton<VFXManager>.Instance.Unload(vfx);
                vfx = null;
            }
            m_MaskPanel.gameObject.SetActive(false);
        };


        UIEventListener.Get(m_select).onClick += OnSelectOnClick;
        // The filter starts from the toggle's initial state, so the first build matches what the
        // toggle shows.
        isSelect = m_select.GetComponent<UIToggle>().startsActive;
        InitEquipmentList();
    }

    public void OpenMask()
    {
        m_MaskPanel.gameObject.SetActive(true);
        IntiMaskPanel();
    }

    void IntiMaskPanel()
    {
       
        // The effect loads through a callback. When it arrives, any older effect is unloaded, and
        // the new one is attached under the mask's vfx node and moved to the top UI layer.
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("ui/vfx_25_176", true, (_vfx, arrObj) =>
        {
            if (_vfx == null)
                return;
            if (vfx != null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx);
                vfx = null;
            }
               
            vfx = _vfx;
            vfx.transform.parent = m_MaskPanel.FindChild("vfx");
            UnityUtils.SetLayerRecursively(vfx.transform, LayerUtils.UITop, true);
            vfx.transform.localPosition = Vector3.zero;
            vfx.transform.localScale = vfx_scale;
            vfx.ResetScale();
            vfx.transform.localEulerAngles = Vector3.one;
        });
        GameObject m_item = m_MaskPanel.FindChild("Item/item").gameObject;
        UILabel m_name = m_MaskPanel.FindChild("Item/name").GetComponent<UILabel>();
        Goods.EquipInfo equip = null;
        equip = EquipProduced.ProduceEquip(cursendinfo.itemid, cursendinfo.Quality, false);
        // The previous result icon, if any, is removed immediately rather than at frame end,
        // before the new one is set.
        if (m_item.transform.childCount != 0)
        {
            DestroyImmediate(m_item.transform.GetChild(0).gameObject);
        }
        Transform forcesigntransform = ItemSet.SetEquip(m_item, equip, false, false).transform.Find("ForceSign");
        if (forcesigntransform != null)
        {
            forcesigntransform.gameObject.SetActive(false);
        }
        m_name.text = Cfgequipment.Get(cursendinfo.itemid).Name;
        // Both tweens are reset and replayed on each call. They fade alpha from 0.3 to 1 while
        // moving from from_position to to_position over item_time seconds (0.75 by default).
        m_MaskPanel.FindChild("Item").transform.position = from_position;
        TweenAlpha alpha = Common.UnityUtils.RequireComponent<TweenAlpha>(m_MaskPanel.FindChild("Item").gameObject);
        TweenPosition pos = Common.UnityUtils.RequireComponent<TweenPosition>(m_MaskPanel.FindChild("Item").gameObject);
        print(pos.gameObject.activeInHierarchy);
        alpha.enabled = true;
        pos.enabled = true;
        alpha.ResetToBeginning();
        pos.ResetToBeginning();
        alpha.duration = item_time;
        pos.duration = item_time;
        alpha.from = 0.3f;
        alpha.to = 1f;
        pos.from = from_position;
        pos.to = to_position;
        alpha.PlayForward();
        pos.PlayForward();
    }

    bool isSelect = false;
    /// <summary>
    /// Flips the level filter and rebuilds the whole left tree.
    /// </summary>
    void OnSelectOnClick(GameObject go)
    {
        isSelect = !isSelect;
        InitEquipmentList();
    }
    /// <summary>
    /// 初始化装备树形列表
    /// </summary>
    public void InitEquipmentList()
    {
        if (!hasLoaded)
        { return; }
        // The tree is rebuilt from scratch on every call.
        DestroyAllChild(m_LeftitemList);
        Database.CfgItemTinker.GetMakeEquimentList(1, out dataGroup);
        //奇葩啊，为啥要我先转List，真是个奇葩。先转成List，对就能排序啊。
        List<List<int>> itembool = new List<List<int>>();
        List<int> dataGroupkey = new List<int>();
        foreach (var dataKeyValue in dataGroup)
        {
            {
                dataGroupkey.Add(dataKeyValue.Key);
            }
        }
        // Dictionary enumeration order is not defined, so the keys are sorted to give the groups a
        // stable ascending order.
        dataGroupkey.Sort();
        for (int j = 0; j < dataGroupkey.Count; j++)
        {
            List<int> item = new List<int>();
            for (int k = 0; k < dataGroup[dataGroupkey[j]].Count; k++)
            {
                item.Add(dataGroup[dataGroupkey[j]][k].m_index);
            }
            itembool.Add(item);
        }


        // count tracks how many children have been appended so far, so it is also the next child's
        // sibling index. Headers store it as their parameter for UpdateShowSub.
        int count = 0;
        int nowLevel = WorldState.activeScene.GetLocalPlayer().GetProp_Level();
        if (dataGroupkey != null)
        {
            for (int i = 0; i < dataGroupkey.Count; i++)
            {
                List<int> subtypes = new List<int>();
                for (int j = 0; j < dataGroup[dataGroupkey[i]].Count; j++)
                {
                    subtypes.Add(dataGroup[dataGroupkey[i]][j].m_index);
                }
                // The header label comes from the first config of the group's first subtype. It is
                // written to the template before cloning so the clone shows it.
                List<CfgItemTinker> suitList = CfgItemTinker.GetSuitList(subtypes[0]);

                m_itemParentLAb.text = suitList[0].subgroupname;
                GameObject gs = NGUITools.AddChild(m_LeftitemList.gameObject, m_itemParent.gameObject);
                gs.GetComponent<UIToggle>().startsActive = true;
                if (gs != null)
                {
                    gs.name = "p_" + dataGroupkey[i].ToString();
                    UIEventListener listener = UIEventListener.Get(gs);
                    // Boxed as int, which marks this row as a header in every later check.
                    listener.parameter = count++;
                    listener.onClick = UpdateShowSub;
                }
                for (int j = 0; j < subtypes.Count; j++)
                {
                    // A subtype is listed only if at least one of its equipment entries passes the
                    // player's career check.
                    bool isCanEquip = false;
                    for (int k = 0; k < dataGroup[dataGroupkey[i]][j].m_equimentList.Count; k++)
                    {
                        if (ItemCheck.CheckEquipCareer(dataGroup[dataGroupkey[i]][j].m_equimentList[k].Occupation))
                        {
                            isCanEquip = true;
                        }
                    }
                    suitList = CfgItemTinker.GetSuitList(subtypes[j]);
                    // Subtypes whose openlv is above the player's level are not shown. With the
                    // filter on, only those unlocked within the last 19 levels remain: at level
                    // 50, openlv 31 shows (31+19=50) but openlv 30 does not (49<50).
                    if (suitList[0].openlv <= nowLevel)
                    {
                        //只是提示玩家有比较好的装备没有打造，没必要提示全部，提示20级之内的提示全部。反之，将所有提示打上。
                        if (((suitList[0].openlv + 19) >= nowLevel) || (!isSelect))
                        {
                            if (suitList != null && isCanEquip)
                            {
                                m_itemCloneLab_1.text = suitList[0].Sub_Groupname;
                                m_itemCloneLab.text = suitList[0].Sub_Groupname;
                                // The red dot is hidden by scale rather than by active state. It
                                // is set on the template before cloning.
                                m_redTrans.localScale = ResourceMakeManager.GetNoEnoughMaterialList(suitList) ? Vector3.one : Vector3.zero;
                                GameObject go = NGUITools.AddChild(m_LeftitemList.gameObject, m_LeftitemClone.gameObject);
                                // gs now points at the last subtype row added, so after the loop
                                // it still points at the header only if no subtype qualified.
                                gs = go;

                                // count equals 1 only right after the first surviving header,
                                // before any subtype is added, so the first subtype under that
                                // header starts checked.
                                if (1 == count)
                                {
                                    if (go != null)
                                    {
                                        go.GetComponent<UIToggle>().SetValue(true);
                                    }
                                }
                                if (go != null)
                                {
                                    go.name = suitList[0].id.ToString();
                                    UIEventListener lis = UIEventListener.Get(go);
                                    // Boxed as double, which marks a subtype row.
                                    // UpdateDetailOnClick and UpdateRedPoint unbox it as double
                                    // and then cast it to int.
                                    lis.parameter = (double)subtypes[j];
                                    lis.onClick = UpdateDetailOnClick;
                                    go.SetActive(true);
                                    count++;
                                }
                            }

                        }
                    }
                }
                //发现我真是个傻指针，直接判断子类的listener
                if (UIEventListener.Get(gs).parameter as int? != null)
                {
                    // The `as int?` test is non-null only for a header, so a group with no
                    // qualifying subtype removes its own header. --count gives the header's
                    // sibling index, and DestroyImmediate keeps later indices in step with count.
                    DestroyImmediate(m_LeftitemList.GetChild(--count).gameObject);
                }
            }
            m_LeftitemList.GetComponent<UIGrid>().Reposition();
        }
        m_leftScrollowView.ResetPosition();
        SetLeftListFristShow();
        UpdateRedPoint();
    }


    /// <summary>
    /// 左侧第一个子节点显示
    /// </summary>
    private void SetLeftListFristShow()
    {
        // Picks the first subtype row (double parameter) and skips headers. If there are no
        // subtype rows, the right side is left unchanged.
        for (int i = 0; i < m_LeftitemList.childCount; i++)
        {
            if (UIEventListener.Get(m_LeftitemList.GetChild(i).gameObject).parameter as double? != null)
            {
                m_LeftitemList.GetChild(i).gameObject.GetComponent<UIToggle>().startsActive = true;
                UpdateDetailOnClick(m_LeftitemList.GetChild(i).gameObject);
                return;
            }
        }
    }
    /// <summary>
    /// 根据物品是否可以制作更新红点
    /// </summary>
    /// <returns></returns>
    private bool UpdateRedPoint()
    {
        // Walks the rows in sibling order. Each subtype row's dot follows GetNoEnoughMaterialList,
        // and these results are ORed into hasPoint. When the next header is reached, the previous
        // header's dot is written and the flag is reset, and the last row writes the final
        // header's dot. Example: H1, A(true), B(false), H2, C(false) gives H1 shown and H2 hidden.
        bool havePoint = false;
        bool hasPoint = false;
        Transform tempTow = null;
        for (int i = 0; i < m_LeftitemList.childCount; i++)
        {
            if (UIEventListener.Get(m_LeftitemList.GetChild(i).gameObject).parameter as double? != null)
            {
                List<CfgItemTinker> data = CfgItemTinker.GetSuitList((int)(double)UIEventListener.Get(m_LeftitemList.GetChild(i).gameObject).parameter);
                Transform point = m_LeftitemList.GetChild(i).FindChild("CanMake");
                bool ishas = ResourceMakeManager.GetNoEnoughMaterialList(data);
                point.localScale = ishas ? Vector3.one : Vector3.zero;
                if (ishas)
                {
                    hasPoint = true;
                }
            }
            if (UIEventListener.Get(m_LeftitemList.GetChild(i).gameObject).parameter as int? != null)
            {
                if (tempTow != null)
                {
                    if (hasPoint)
                    {
                        tempTow.localScale = Vector3.one;
                    }
                    else
                    {
                        tempTow.localScale = Vector3.zero;
                    }
                }
                hasPoint = false;
                tempTow = m_LeftitemList.GetChild(i).FindChild("CanMake");
            }
            if (i == m_LeftitemList.childCount - 1)
            {
                if (tempTow != null)
                {
                    if (hasPoint)
                    {
                        tempTow.localScale = Vector3.one;
                    }
                    else
                    {
                        tempTow.localScale = Vector3.zero;
                    }
                }
            }
        }
        return havePoint;
    }

    /// <summary>
    /// 销毁节点子类
    /// </summary>
    /// <param name="trans"></param>
    void DestroyAllChild(Transform trans)
    {
        if (trans == null)
        { return; }
        // t stays 0. The loop ends because detaching each child lowers childCount at once, whereas
        // Destroy alone takes effect only at frame end.
        int t = 0;
        while (t < trans.childCount)
        {
            Transform child = trans.GetChild(0);
            child.parent = null;
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 控制显示
    /// </summary>
    /// <param name="go"></param>
    void UpdateShowSub(GameObject go)
    {
        // id is the header's sibling index stored at creation. Siblings after it are shown or
        // hidden to match the header's toggle, up to the next header (int parameter).
        Transform index = go.transform.parent;
        int id = (int)UIEventListener.Get(go).parameter;
        bool isToggle = go.transform.GetComponent<UIToggle>().value;
        for (int j = id + 1; j < index.childCount; j++)
        {
            GameObject temps = index.GetChild(j).gameObject;
            string tempb = temps.name;
            if (UIEventListener.Get(temps).parameter as int? != null)
            {
                break;
            }
            temps.SetActive(isToggle);
        }
        UIGrid gird = index.GetComponent<UIGrid>();
        if (gird != null)
        {
            gird.Reposition();
        }
    }

    private void UpdateDetailOnClick(GameObject go)
    {
        Subtype = (int)(double)UIEventListener.Get(go).parameter;
        UpdateDetail();
    }

    int Subtype;
    public void UpdateDetail()
    {
        Scene s = WorldState.activeScene;
        // The money label shows the player's current gold.
        m_NeedMoney.text = UIData.GetStrNum((ulong)s.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Gold), NumBit.BIT_4);
        DestroyAllChild(m_detailTrans);
        // Reservations belong to the rows being rebuilt, so they are dropped before the new rows
        // reserve bag pieces again.
        m_equpmentUIDList.Clear();
        m_slotUIDMap.Clear();
        List<CfgItemTinker> suitList = null;
        suitList = CfgItemTinker.GetSuitList(Subtype);
        if (suitList != null && suitList.Count > 0)
        {
            // Only configs that pass the career check get a row.
            for (int i = 0; i < suitList.Count; i++)
            {
                if (ItemCheck.CheckEquipCareer(suitList[i].Occupation))
                {
                    UpdateDetailList(suitList[i]);
                }
            }
            m_detailTrans.GetComponent<UIGrid>().Reposition();
            m_rightScrollowView.ResetPosition();
        }
        UpdateRedPoint();
    }


    /// <summary>
    /// 设置右侧Detail数据，在更新装备之后，如果没有做保存会在进行一次查找
    /// </summary>
    private void UpdateDetailList(CfgItemTinker item)
    {
        GameObject go = NGUITools.AddChild(m_detailTrans.gameObject, m_RightItemClone.gameObject);
        if (go == null)
        {
            return;
        }

        // These fields are reassigned for each new row, so they always refer to the most recently
        // built one.
        m_equimentIcon = go.transform.FindChild("Equiment");
        m_equipmentName = go.transform.FindChild("Name").GetComponent<UILabel>();
        m_equimentState = go.transform.FindChild("State").GetComponent<UILabel>();
        m_equipmentLevel = go.transform.FindChild("Level").GetComponent<UILabel>();
        m_equipmentPart = go.transform.FindChild("Part").GetComponent<UILabel>();
        m_equimentExpend = go.transform.FindChild("Expend").GetComponent<UILabel>();
        m_equimentExpend.gameObject.SetActive(false);
        m_materialList = go.transform.FindChild("Item");
        m_makeBtn = go.transform.FindChild("Make").gameObject;
        // This local copy is captured by the make handler so that it keeps this row's slots after
        // the field moves on to later rows.
        Transform materialList = m_materialList;
        Goods.EquipInfo equip = null;
        Database.Cfgequipment cfgEquipment = null;
        // The icon shows equipment produced from the recipe's item id and quality. Clicking it
        // marks that instance as a make preview and opens its tips.
        equip = EquipProduced.ProduceEquip(item.itemid, item.Quality, false);
        cfgEquipment = Cfgequipment.Get(item.itemid);

        GameObject equipicon = ItemSet.SetEquip(m_equimentIcon.gameObject, equip);
        if (equipicon != null)
        {
            Transform forcesigntransform = equipicon.transform.Find("ForceSign");
            if (forcesigntransform != null)
            {
                forcesigntransform.gameObject.SetActive(false);
            }
        }
        if (equipicon != null)
        {
            BoxCollider _boxCollider = equipicon.AddComponent<BoxCollider>();
            // A 100×100 collider makes the icon clickable.
            _boxCollider.size = new Vector3(100f, 100f, 0f);
            UIEventListener.Get(equipicon).onClick = (_go) =>
            {
                equip.isMakeEquip = true;
                Singleton<BaseTips>.Instance.TipsPanelShow(equip, equipicon, null, null, null, true);
            };
        }
        if (cfgEquipment != null)
        {
            m_equipmentName.text = cfgEquipment.Name;
            m_equipmentName.color = GoodsValue.GetColor(cfgEquipment.QualityType);
            m_equipmentLevel.text = cfgEquipment.EquipLevel.ToString();
            m_equipmentPart.text = Singleton<EquipRefiningManager>.Instance.GetNamebyType(cfgEquipment.Type);
        }
        // The State label is shown when an item with this equipment id is in the equip bag, in
        // equip storage, or worn.
        if (Singleton<BackpackInfoManager>.Instance.GetGoodsByID(ContainerType.Item_Location_Equip_Bag, (uint)cfgEquipment.ID) != null || Singleton<BackpackInfoManager>.Instance.GetGoodsByID(ContainerType.Item_Location_Equip_Storage, (uint)cfgEquipment.ID) != null || Singleton<BackpackInfoManager>.Instance.GetGoodsByID(ContainerType.Item_Location_Dress, (uint)cfgEquipment.ID) != null)
        {
            m_equimentState.gameObject.SetActive(true);
        }
        else
        { m_equimentState.gameObject.SetActive(false); }
        // slotIndex advances only when a slot was filled, so a failed material reuses the same
        // slot instead of leaving a gap.
        int slotIndex = 0;
        for (int i = 0; i < item.payItem.Length; i++)
        {
            // An entry whose first value is negative is a currency cost, shown in the Expend label
            // as its second value. Other entries take a material slot. NeedItem is read with
            // payItem's index, so the two arrays must line up entry by entry.
            if (item.payItem[i][0] < 0)
            {
                m_equimentExpend.gameObject.SetActive(true);
                m_equimentExpend.text = (item.payItem[i][1].ToString());
            }
            else
            {
                Cfgitem.Get(item.payItem[i][0]);
                // Ids below 30000 are filled as plain items, and the rest as equipment.
                if (item.NeedItem[i].id < 30000)
                {
                    if (SetItemInfo(m_materialList.GetChild(slotIndex), item.NeedItem[i]))
                    { slotIndex++; }
                }
                else
                {
                    if (SetEquipInfo(m_materialList.GetChild(slotIndex), item.NeedItem[i], null))
                    { slotIndex++; }
                }
            }
        }

        UIEventListener.Get(m_makeBtn).onClick = (_go) =>
        {
            if (item != null)
            {
                // If any material is missing, the request is not sent: a prompt shows and the
                // source of the first missing id is opened.
                List<int> noEnoughItemId = null;
                ResourceMakeManager.GetNoEnoughMaterialId(item.NeedItem, out noEnoughItemId);
                if (noEnoughItemId != null && noEnoughItemId.Count > 0)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.prompt_materialNotEnough), null, null, 0, MsgPriority.Low);
                    ItemJumpPanel.ItemJump(noEnoughItemId[0], UIPanelName.ResourceMakePanel);
                    return;
                }
                // Requests one craft of this recipe's id.
                U2GS_EqupmentCombin Combin = new U2GS_EqupmentCombin();
                Combin.m_combinID = (uint)item.id;
                Combin.m_combinNum = 1;
                // Only the equipment reserved by this row's own material slots is sent.
                List<ulong> rowUIDList = new List<ulong>();
                for (int k = 0; k < materialList.childCount; k++)
                {
                    if (m_slotUIDMap.ContainsKey(materialList.GetChild(k)))
                    {
                        rowUIDList.Add(m_slotUIDMap[materialList.GetChild(k)]);
                    }
                }
                Combin.m_equpmentUIDList = rowUIDList;
                // Set before sending so the result mask can show the item that was made.
                cursendinfo = item;
                Networker.Instance.SendMessage(Combin);
            }
        };
    }


    /// <summary>
    /// 获取装备信息
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="itemMaterial"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    private bool SetEquipInfo(Transform parent, Materialcost itemMaterial, Goods.EquipInfo info)
    {
        // info is non-null only when a piece was picked in the selection panel. Otherwise an
        // unreserved matching piece is looked up in the bag.
        bool IsSetSucceed = false;
        if (info == null)
            info = GetEquipInBag(itemMaterial.id);

        bool isInBag = true;
        // If no piece is in the bag, a preview equipment is built instead and the slot keeps no
        // uid.
        if (info == null)
        {
            info = EquipProduced.ProduceEquip(itemMaterial.id, -1, true) as Goods.EquipInfo;
            isInBag = false;
        }
        else if(!m_equpmentUIDList.Contains(info.m_uid))
        {
            m_equpmentUIDList.Add(info.m_uid);
        }
        if (isInBag)
        {
            m_slotUIDMap[parent] = info.m_uid;
        }
        else
        {
            m_slotUIDMap.Remove(parent);
        }
        // The icon is built from the config at the config's quality, not from the bag piece.
        // Without a config nothing is drawn and false is returned.
        Cfgequipment cfgEquipment = Cfgequipment.Get(itemMaterial.id);
        if (cfgEquipment != null)
        {
            Goods.EquipInfo itemequip = EquipProduced.ProduceEquip(cfgEquipment.ID, cfgEquipment.QualityType, false) as Goods.EquipInfo;
            GameObject itemicon = ItemSet.SetEquip(parent.gameObject, itemequip);
            UILabel lab = parent.FindChild("Label").GetComponent<UILabel>();
            lab.text = "";
            GameObject btn = parent.FindChild("Btn").gameObject;
            btn.SetActive(true);
            lab.gameObject.SetActive(true);
            if (itemicon != null)
            {
                BoxCollider _boxCollider = itemicon.AddComponent<BoxCollider>();
                _boxCollider.size = new Vector3(100f, 100f, 0f);
                itemicon.transform.localScale = Vector3.one;
                UIEventListener.Get(itemicon).onClick = (_go) =>
                {
                    Singleton<BaseTips>.Instance.TipsPanelShow(itemequip, itemicon, null, null, null, true);
                };
            }
            // A slot holding a bag piece offers Replace, and the selection panel lists only
            // unreserved pieces of this id. Choosing one destroys the old icon, releases the old
            // uid, and reruns this method with the new piece, which reserves it and updates
            // m_slotUIDMap.
            if (isInBag)
            {
                btn.transform.FindChild("Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.common_Prompt_Replace);
                UIEventListener.Get(btn).onClick = (_go) =>
                    {
                        EquipInfoDel del = ((newInfo) =>
                            {
                                if (itemequip != null)
                                {
                                    DestroyImmediate(itemicon);
                                }
                                
                                if (m_equpmentUIDList.Contains(info.m_uid))
                                {
                                    m_equpmentUIDList.Remove(info.m_uid);
                                }
                                SetEquipInfo(parent, itemMaterial, newInfo);
                            });
                        Singleton<SinglePanelMgr>.Instance.EquipSelectpanel(del, SelectType.OtherEquips, GetCanReplaceEquip(itemMaterial.id));
                    };
            }
            else
            {
                
                // A slot with no bag piece offers Get, which opens the material's source.
                btn.transform.FindChild("Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.common_Prompt_Get);
                UIEventListener.Get(btn).onClick = (_go) =>
                    {
                        ItemJumpPanel.ItemJump(itemMaterial.id, UIPanelName.ResourceMakePanel);
                    };
            }
            IsSetSucceed = true;
        }
        return IsSetSucceed;
    }
    /// <summary>
    /// 该方法传入参数分别为父物体和相关名称数量和id
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="itemMaterial"></param>
    /// <returns></returns>
    private bool SetItemInfo(Transform parent, Materialcost itemMaterial)
    {
        bool IsSetSucceed = false;

        // The method succeeds only if an icon was created.
        GameObject itemicon = ItemSet.SetItem(parent.gameObject, itemMaterial.id, 0, true);
        UILabel lab = parent.FindChild("Label").GetComponent<UILabel>();
        GameObject btn = parent.FindChild("Btn").gameObject;
        btn.SetActive(true);
        lab.gameObject.SetActive(true);
        if (itemicon != null)
        {
            BoxCollider _boxCollider = itemicon.AddComponent<BoxCollider>();
            _boxCollider.size = new Vector3(100f, 100f, 0f);
            itemicon.transform.localScale = Vector3.one;
            UIEventListener.Get(itemicon).onClick = (_go) =>
            { Singleton<BaseTips>.Instance.TipsPanelShow(itemMaterial.id, itemicon, true, null, null, null, true); };
            // When SetMaterial returns true, the button becomes Get and opens the material's
            // source; otherwise the button is hidden.
            if (UILabelTool.SetMaterial(lab, itemMaterial.id, itemMaterial.needNum))
            {
                btn.transform.FindChild("Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.common_Prompt_Get);
                UIEventListener.Get(btn).onClick = (_go) =>
                {
                    ItemJumpPanel.ItemJump(itemMaterial.id, UIPanelName.ResourceMakePanel);
                };
            }
            else
            {
                btn.SetActive(false);
            }
            IsSetSucceed = true;
        }
        return IsSetSucceed;
    }
    /// <summary>
    /// 根据ID获取可替换的装备
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    protected List<Goods.EquipInfo> GetCanReplaceEquip(int id)
    {
        // Candidates for Replace are bag pieces with this id that no slot has reserved yet.
        List<Goods.EquipInfo> tempInfo = new List<EquipInfo>();
        List<Goods.EquipInfo> GetList = Singleton<BackpackInfoManager>.Instance.GetEquipListById(id);
        for (int j = 0; j < GetList.Count; j++)
        {
            if (GetList[j] != null && !m_equpmentUIDList.Contains(GetList[j].m_uid))
            {
                tempInfo.Add(GetList[j]);
            }
        }
        return tempInfo;
    }

    protected Goods.EquipInfo GetEquipInBag(int id)
    {
        // Returns the last unreserved bag piece with this id in list order, or null if there is
        // none.
        Goods.EquipInfo info = null;
        List<Goods.EquipInfo> GetList = Singleton<BackpackInfoManager>.Instance.GetEquipListById(id);
        for (int j = 0; j < GetList.Count; j++)
        {
            if (GetList[j] != null && !m_equpmentUIDList.Contains(GetList[j].m_uid))
            {
                info = GetList[j];
            }
        }
        return info;
    }
}
