/*
 * Shows a grid of equipment for the player to pick from and returns the choice through an
 * EquipInfoDel callback. SetCallBack stores the callback and builds a grid of empty slots, then a
 * coroutine fills one slot per frame. Clicking a filled slot shows its tip and records it in the
 * static equipInfo. The select button passes that equip to the callback and closes the panel, and
 * OnPreDestroy clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Goods;
using UICommon;
using Common;

public class EquipSelectPanel : UIScene
{
    List<EquipInfo> equipList = new List<EquipInfo>();
    List<GameObject> objList = new List<GameObject>();
    Dictionary<ulong, GoodsInfoBase> m_dressDic;
    /// <summary>
    /// Static, so the last clicked slot and the chosen equip are shared by every instance of this
    /// panel.
    /// </summary>
    static GameObject clickObj;//选中装备

    static EquipInfo equipInfo;

    const int maxLine = 5;//一行五个
    const int spacing = 95;//间隔
    const int padding = 95;//边距

    EquipInfoDel func;//获取当前装备回调
    Transform offsetTrs;
    GameObject tipsObj;
    #region UI资源加载模板方法重载
    protected override void OnUIResLoaded()
    {
        offsetTrs = rootTransform.FindChild("Anchor/Offset");
        tipsObj = offsetTrs.FindChild("Tips").gameObject;
        UIEventListener.Get(offsetTrs.FindChild("SelectBtn").gameObject).onClick = (go) =>
        {
            if (func != null && equipInfo != null)
            {
                func(equipInfo);
            }
            UIManager.Instance.CloseScene(this);
        };
        UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick = (go) =>
        {
            UIManager.Instance.CloseScene(this);
        };
    }

    protected override void OnPreDestroy()
    {
        // Clearing the static choice stops a later panel from returning an equip that was clicked
        // in this one.
        equipInfo = null;
        BaseTips.Instance.CloseAllTips(ItemType.Count);
    }

    #endregion

    /// <summary>
    /// 设置回调
    /// </summary>
    /// <param name="func"></param>
    /// <param name="type"></param>
    /// <param name="equips"></param>
    public void SetCallBack(EquipInfoDel func, SelectType type, List<EquipInfo> equips)
    {
        this.func = func;
        Initialize(type, equips);
        StartCoroutine(UpdateAllIEnumerator(0));
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="rootTrans"></param>
    void Initialize(SelectType type, List<EquipInfo> equips)
    {
        GameObject mod = offsetTrs.FindChild("Panel/Item").gameObject;

        m_dressDic = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress).m_goodsOfUid;

        switch (type)
        {
            case SelectType.All:
                equipList = BackpackInfoManager.Instance.GetEquipList(true);
                break;
            case SelectType.ContainAddAttribute:
                equipList = BackpackInfoManager.Instance.GetEquipList(true);
                RemoveNoAddAtr();
                break;
            case SelectType.OtherEquips:
                equipList = equips == null ? new List<EquipInfo>():equips;
                break;
        }

        int index = 0;
        // Uses at least 15 slots' worth of rows, and rows run from 0 to maxCount/5 inclusive. So
        // 15 or 17 equips both give 4 rows (20 slots), and 20 equips give 5 rows (25 slots). There
        // are always more slots than equips, which keeps AddItem's index in range.
        int maxCount = equipList.Count > 15 ? equipList.Count : 15;
        for (int i = 0; i <= maxCount / maxLine; i++)
        {
            for (int j = 0; j < maxLine; j++)
            {
                GameObject obj = null;
                obj = ItemSet.SetItemBg(mod);
                UIEventListener.Get(obj).onClick += OnClick_Cur;
                // The slot's name is its index, which OnClick_Cur converts back to look up
                // equipList.
                obj.name = index.ToString();
                obj.transform.localPosition = new Vector3(j * spacing, -i * spacing, 0);
                objList.Add(obj);
                index++;
            }
        }
    }

    /// <summary>
    /// 去除无法添加属性的装备
    /// </summary>
    void RemoveNoAddAtr()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
        for (int i = equipList.Count - 1; i >= 0; i--)
        {
            if(!IsContainAddAtr(equipList[i].info))
            {
                equipList.RemoveAt(i);
            }
        }
    }

    bool IsContainAddAtr(List<Info> info)
    {
        for (int i = 0; i < info.Count; i++)
        {
            if (info[i].m_propType == EquipmentDefine.EquipAttributeType.Replace || info[i].m_propType == EquipmentDefine.EquipAttributeType.Random)//装备替换属性 
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 异步加载物品
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateAllIEnumerator(int index)
    {
        // Waits for the end of the frame after each item, so a long list is loaded over several
        // frames.
        for (int i = index; i < equipList.Count; i++)
        {
            AddItem(i);
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// 加载item
    /// </summary>
    /// <param name="sortId"></param>
    void AddItem(int sortId)
    {
        EquipInfo info = equipList[sortId];
        if (info != null&&objList[sortId]!=null)
        {
            GameObject obj = ItemSet.SetEquip(objList[sortId], info);
            // m_dressDic holds the uids of worn equipment, and those slots get their Wear marker
            // shown.
            if (m_dressDic.ContainsKey(info.m_uid) && obj != null)
            {
                obj.transform.FindChild("Wear").gameObject.SetActive(true);
            }
        }
    }

    void OnClick_Cur(GameObject go)
    {
        // Only a slot holding an item updates the tip and the recorded choice. The highlight moves
        // to any clicked slot, including empty ones.
        if (ItemManagement.GetItemTrs(go.transform) != null)
        {
            byte index = System.Convert.ToByte(go.name);
            if (index < equipList.Count && equipList[index] != null)
            {
                BaseTips.Instance.TipsPanelShow(equipList[index], tipsObj);
                equipInfo = equipList[index];
            }
        }

        if (clickObj != null)
        {
            ItemManagement.GetSelectObj(clickObj.transform).SetActive(false);
        }
        ItemManagement.GetSelectObj(go.transform).SetActive(true);
        clickObj = go;
    }
}
