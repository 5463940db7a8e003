/*
 * Fills a grid of backpack equipment slots for the resolve screen and tracks which equipment the
 * player has marked for resolving. Awake builds one empty slot per opened bag cell and names each
 * slot by its index. OnEnable then fills the slots one per frame from the equipment list, keyed in
 * mDic by that same index. Clicks and SelectAll toggle each slot's "Click" marker and keep
 * mresolveEquip in step, after which SetRsolveGet sums the expected yield and pushes it to the
 * owning EquipResolvePanel. That panel must be assigned before any selection, and holding a slot
 * for a second opens its tips panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Database;
using Goods;
using Common;


public class EquipResolveItem : ItemManagement
{
    /// <summary>
    /// Pairs a slot GameObject with the equipment shown in it; there is one entry per loaded slot
    /// in mDic.
    /// </summary>
    class ResourceInfo
    {
        public GameObject obj;
        public EquipInfo equipInfo;
    }

    List<GameObject> objList = new List<GameObject>();
    BackpackInfo backpackInfo;
    List<EquipInfo> mequip;
    /// <summary>
    /// Keyed by slot index, which is also the slot's GameObject name and its index in objList and
    /// mequip. An index is present only after AddItem has loaded it and until UpdateOne removes it.
    /// </summary>
    Dictionary<int, ResourceInfo> mDic = new Dictionary<int, ResourceInfo>();
    //分解装备
    public List<EquipInfo> mresolveEquip = new List<EquipInfo>();
    EquipResolvePanel m_equipResolvePanel;
    /// <summary>
    /// Must be set before any click or SelectAll, because selection changes call this panel's
    /// methods without a null check.
    /// </summary>
    public EquipResolvePanel equipResolvePanel
    {
        set
        {
            m_equipResolvePanel = value;
        }
    }
    /// <summary>
    /// Count of equipment entries already loaded, so a later OnEnable resumes from the first
    /// unloaded index instead of reloading.
    /// </summary>
    int loadNum = 0;
    /// <summary>
    /// Seconds a slot must be held before its tips open.
    /// </summary>
    float m_openTipsTime = 1f;

    //------按住物品查看
    GameObject m_pressObj;
    float m_pressTime = 0f; //记录按住的时间
    bool m_isPressObj = false;
    bool m_tipsOpen = false;
    public GameObject ClickObj
    {
        get
        {
            return clickObj;
        }
    }
    /// <summary>
    /// Finds the equipment under the last clicked slot by parsing the slot name as its index.
    /// Returns null when nothing was clicked or that slot holds no loaded entry.
    /// </summary>
    public EquipInfo ClickEquip
    {
        get
        {
            if (clickObj != null)
            {
                int sortId = System.Convert.ToInt32(clickObj.name);
                ResourceInfo result = null;
                if (mDic.TryGetValue(sortId, out result))
                {
                    return result.equipInfo;
                }
            }
            return null;
        }
    }

    void Awake()
    {
        Initialize();
    }

    void OnEnable()
    {
        // Unity stops this coroutine when the object is deactivated, so loading may be split over
        // several enable cycles. Awake has already built the slots it fills.
        StartCoroutine(UpdateAllIEnumerator(loadNum));
    }

    void Update()
    {
        // Hold time accumulates only while a press is active. Releasing before m_openTipsTime
        // clears the flag in OnPress, so no tips open; reaching it opens the tips once and stops
        // counting until the next press.
        if (m_isPressObj)
        {
            m_pressTime += Time.deltaTime;
            if (m_pressTime >= m_openTipsTime)
            {
                SetTips();
                m_isPressObj = false;
            }
        }
    }

    void Initialize()
    {
        // Slot count comes from the bag's opened cells while contents come from GetEquipList, so
        // AddItem relies on every equipment index also having a slot.
        backpackInfo = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
        mequip = BackpackInfoManager.Instance.GetEquipList(0);
        if (backpackInfo != null)
        {
            for (int i = 0; i < backpackInfo.m_openedCount; i++)
            {
                GameObject item = null;
                item = ItemSet.SetItemBg(this.gameObject, -1, 0, 0, 0, null, ItemSet.LockState.NoLock);
                UIEventListener _listener = UIEventListener.Get(item);
                _listener.onClick += OnClick_Cur;
                _listener.onPress += OnPress;

                // The index used as the name is how every handler maps a clicked GameObject back
                // to its mDic key.
                item.name = System.Convert.ToString(i);
                objList.Add(item);
            }
            // Lays out the new slots once, after all of them have been created.
            transform.GetComponent<UIGrid>().Reposition();
        }
    }

	IEnumerator UpdateAllIEnumerator(int index)
	{
		// Adds one entry per frame and records progress after each, e.g. with 30 items and loadNum
		// 12 it resumes at index 12.
		for (int i = index; i < mequip.Count; ++i)
		{
			AddItem(i);
			loadNum = i + 1;
			yield return new WaitForEndOfFrame();
		}
	}

    /// <summary>
    /// Reached through the panel when goods are deleted. Finds the loaded slot holding that uid; if
    /// that equipment was selected, it is dropped from the selection and the yield is recomputed.
    /// Then the slot's item display is destroyed and the key is forgotten, while the slot object
    /// stays in objList. Breaking right after mDic.Remove keeps the enumeration of mDic.Keys from
    /// continuing over a changed dictionary.
    /// </summary>
    public void UpdateOne(ulong uid)
    {
        foreach (int key in mDic.Keys)
        {
            if (mDic[key].equipInfo.m_uid == uid)
            {
                if (mresolveEquip.Contains(mDic[key].equipInfo))
                {
                    mresolveEquip.Remove(mDic[key].equipInfo);
                    SetRsolveGet();
                }
                RemoveItem(key);
                mDic.Remove(key);
                break;
            }
        }
    }


    public void SelectAll()
    {
        ResourceInfo result;
        for (int i = 0; i < objList.Count; i++)
        {
            // Unity's overloaded bool test skips slots whose object has been destroyed.
            if(objList[i])
            {
                Transform trans = GetItemTrs(objList[i].transform);
                if (trans != null)
                {
                    GameObject click = trans.FindChild("Click").gameObject;

                    int sortId = System.Convert.ToInt32(objList[i].name);
                    result = null;
                    if (mDic.TryGetValue(sortId, out result))
                    {
                        // Quality mask bit test: with the default mask 3 (binary 011), quality 1
                        // gives 3 & 2 = 2 and is selected, while quality 2 gives 3 & 4 = 0 and is
                        // cleared. Equipment for which ForceUp returns true is selected only when
                        // the panel's high-power option is on.
                        if ((m_equipResolvePanel.m_selectQuality & (1 << result.equipInfo.m_quality)) > 0 &&
                            (m_equipResolvePanel.m_selectHightPowerEquip || !ForceUp(objList[i].transform)))
                        {
                            //选中
                            click.SetActive(true);
                            UpdateResolveEquip(sortId, true);
                        }
                        else
                        {
                            //没选中
                            click.SetActive(false);
                            UpdateResolveEquip(sortId, false);
                        }
                    }
                }
            }
        }
        //计算分解剩余值
        SetRsolveGet();
    }

    /// <summary>
    /// Loads index sortId from mequip into the slot of the same index; a repeat call for an already
    /// loaded index does nothing.
    /// </summary>
    void AddItem(int sortId)
    {
        if (!mDic.ContainsKey(sortId))
        {
            ResourceInfo info = new ResourceInfo();
            info.equipInfo = mequip[sortId];
            info.obj = objList[sortId];
            mDic.Add(sortId, info);
            GameObject baseObj = ItemSet.SetEquip(mDic[sortId].obj, info.equipInfo, false);
            if (baseObj != null)
            {
                //取消穿戴的那个对号
                GameObject useObj = GetUseObj(baseObj.transform);
                if (useObj != null)
                {
                    useObj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Destroys only the item display that GetItem finds under the slot, leaving the slot object in
    /// place. It reads the mDic entry, so it must run before that key is removed.
    /// </summary>
    void RemoveItem(int sortId)
    {
        GameObject item = GetItem(mDic[sortId].obj.transform);
        if (item != null)
        {
            Object.DestroyImmediate(item);
        }
    }

    /// <summary>
    /// Toggles selection only when the slot has an item with a "Click" child; an empty slot still
    /// becomes clickObj.
    /// </summary>
    void OnClick_Cur(GameObject go)
    {
        Transform trans = go.transform;
        GameObject click = null;
        if (trans != null)
        {
            Transform itemTrans = GetItemTrs(trans);
            click = (itemTrans == null) ? null : itemTrans.FindChild("Click").gameObject;
            if (click != null)
            {
                click.SetActive(!click.activeSelf);
                // The marker's new active state decides whether the equipment joins or leaves
                // mresolveEquip.
                UpdateResolveEquip(System.Convert.ToInt32(go.name), click.activeSelf);
                //计算分解剩余值
                SetRsolveGet();
            }
        }
        clickObj = go;
    }

    //-------------------按住物品查看
    void OnPress(GameObject go, bool isPress)
    {
        // A release clears m_pressObj, so SetTips only runs for a slot that is still held.
        m_isPressObj = isPress;
        if (m_isPressObj)
        {
            m_pressObj = go;
            m_pressTime = 0f;
        }
        else
        {
            m_pressObj = null;
        }
    }

    /// <summary>
    /// Opens tips for the held slot's equipment if that slot is loaded, then clears the held
    /// object.
    /// </summary>
    private void SetTips()
    {
        int sortId = System.Convert.ToInt32(m_pressObj.name);
        ResourceInfo result = null;
        if (mDic.TryGetValue(sortId, out result))
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(result.equipInfo, 
                m_pressObj, null, null, null, 
                true);
        }

        m_pressObj = null;
    }

    //更新分解列表
    void UpdateResolveEquip(int index, bool isAdd)
    {
        // Adds or removes the slot's equipment while keeping mresolveEquip free of duplicates; an
        // unloaded index changes nothing.
        ResourceInfo result = null;
        if (mDic.TryGetValue(index, out result))
        {
            bool hasResolve = mresolveEquip.Contains(result.equipInfo);
            if (isAdd)
            {
                if (!hasResolve)
                {
                    mresolveEquip.Add(result.equipInfo);
                }
            }
            else
            {
                if (hasResolve)
                {
                    mresolveEquip.Remove(result.equipInfo);
                }
            }
        }
    }

    //计算分解剩余--
    void SetRsolveGet()
    {
        //洗练石数量
        Dictionary<int,int> dicPurpleWash = new Dictionary<int,int>();
        // Running total of the first value in each CalculateResolveGet result.
        int getMC = 0;
        for (int i = 0; i < mresolveEquip.Count; ++i)
        {
            int[] purpleResult = PriceMath.CalculateResolveGet(mresolveEquip[i]);
            getMC += purpleResult[0];
            // Results with a positive second value are grouped by it, and their third values are
            // summed. For example, results {10,5,1} and {20,5,2} give getMC 30 and {5:3}, while
            // {15,0,0} adds only 15.
            if (purpleResult[1] > 0)
            {
                if (dicPurpleWash.ContainsKey(purpleResult[1]))
                {
                    dicPurpleWash[purpleResult[1]] += purpleResult[2];
                }
                else
                {
                    dicPurpleWash.Add(purpleResult[1], purpleResult[2]);
                }
            }
        }
        // Besides updating the label, the panel enables its resolve button only for a non-empty
        // selection and keeps the grouped totals for its confirmation text.
        m_equipResolvePanel.SetResolveGet(getMC);
        m_equipResolvePanel.SetResolveBtn(mresolveEquip.Count>0);
        m_equipResolvePanel.SetGetOtherTip(dicPurpleWash.Count > 0);
        m_equipResolvePanel.SetResult(dicPurpleWash);
    }
}
