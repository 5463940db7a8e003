/*
 * Lets the player pick one backpack item and a slider percentage, and saves both to the game
 * settings when the panel is destroyed. Awake builds a list of items sorted by id, with duplicate
 * ids merged, and lays it out as a grid of clickable cells. It then restores the saved percentage
 * and preselects the item that BackpackInfoManager reports as in use. Clicking a cell moves the
 * highlight and copies that item into the SelectItem slot, and the slider keeps curPercent between
 * 0 and 0.99. OnPreDestroy sends each setting only when it differs from the stored server value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using Database;
using Goods;
using UICommon;

public class AutoUseItemPanel : UIScene 
{
    Transform offset;

    GameObject m_items;

    GameObject m_curItem;

    GameObject m_selectItem;

    GameObject m_clickItem;

    GameObject m_closeBtn;

    UISlider m_slider;

    UIScrollView m_scrollview;

    /// <summary>
    /// Fraction from 0 to 0.99, shared by the slider, SetPercent and OnPreDestroy; it is saved as a
    /// whole percentage.
    /// </summary>
    float curPercent = 0.5f;

    int maxLine = 5;
    int spacing = 100;
    int padding = 100;
    /// <summary>
    /// Minimum number of grid cells. AddLabel raises it to the item count when there are more
    /// items, so a short list is padded with empty cells.
    /// </summary>
    int itemCount = 10;
    const float maxPercent = 0.99f;
    const float minPercent = 0f;
    GameSettingData gameSet = Singleton<GameSettingData>.Instance;

    ItemNum curItem;

    List<ItemNum> itemNum = new List<ItemNum>();

    /// <summary>
    /// One entry per distinct item id, holding the summed counts of all backpack stacks with that
    /// id.
    /// </summary>
    class ItemNum
    {
        public int itemId;
        public uint itemNum;
        public Database.Cfgitem itemInfo;
    }

    void Awake()
    {
        offset = rootTransform.FindChild("Anchor/Offset");

        m_items = offset.FindChild("Panel/Items").gameObject;
        m_selectItem = offset.FindChild("SelectItem").gameObject;

        m_closeBtn = offset.FindChild("CloseButton").gameObject;
        UIEventListener.Get(m_closeBtn).onClick = delegate(GameObject _go)
        {
            UIManager.Instance.CloseScene(this);
        };

        m_slider = offset.FindChild("Slider").GetComponent<UISlider>();
        m_scrollview = offset.FindChild("Panel").GetComponent<UIScrollView>();

        UIEventListener.Get(m_selectItem).onClick = delegate(GameObject _go)
        {
            if (curItem != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(curItem.itemInfo, _go);
            }
        };

        m_slider.onChange.Add(new EventDelegate(ChangeCallback));

        // The item list must exist before SetPercent, because SetPercent calls SetShowItem, which
        // searches itemNum for the in-use item.
        AddItems();

        AddLabel();

        SetPercent();
    }
    protected override void OnPreDestroy()
    {
        // Rounds to the nearest whole percent: 0.456 gives 45.6 + 0.5 = 46.1, stored as 46.
        int curPercentNum = (int)(curPercent * 100 + 0.5);
        uint serverPercentNum = 0;
        gameSet.TryGetServerDataFromDict((ushort)35003, ref serverPercentNum, 60);
        // The percentage is sent only when it differs from the stored value.
        if (curPercentNum != (int)serverPercentNum)
        {
            gameSet.SwitchServerData(
                (ushort)35003, 
                (uint)curPercentNum
                );
        }

        uint curItemId = 0;
        gameSet.TryGetServerDataFromDict(
            (ushort)35002,
            out curItemId
            );
        // The item id is written only when an item is chosen and differs from the stored id. The
        // backpack manager's curItemId is updated in the same step.
        if (null != curItem && curItem.itemId != curItemId)
        {
            gameSet.SwitchServerData(
                        (ushort)35002, 
                        (uint)curItem.itemId
                        );
            Singleton<BackpackInfoManager>.Instance.curItemId = curItem.itemId;

        }
    }

    void SetPercent()
    {
        uint percentNum = 0;
        gameSet.TryGetServerDataFromDict((ushort)35003, ref percentNum, 60);
        // Converts the stored whole percent back to a fraction, e.g. 60 becomes 0.6.
        // SetSliderValue then clamps it, so 100 becomes 0.99.
        curPercent = (float)(percentNum) / 100;
        SetSliderValue();
        SetShowItem();

    }

    /// <summary>
    /// Selects the listed entry that matches the backpack manager's in-use item. If no entry
    /// matches, curItem stays unchanged and the slot is not redrawn.
    /// </summary>
    void SetShowItem()
    {
        GoodsInfoBase baseItem = Singleton<BackpackInfoManager>.Instance.GetUseItemInfo();
        if (null == baseItem)
        {
            return;
        }
        int itemId = (int)baseItem.m_id;

        for (int i = 0; i < itemNum.Count; i++)
        {
            if (itemNum[i].itemId == itemId)
            {
                curItem = itemNum[i];
                ShowItem();
            }
        }
    }

    void ChangeCallback()
    {
        curPercent = m_slider.value;
        SetSliderValue();
    }

    void SetSliderValue()
    {
        // Clamps to [0, 0.99] and writes the result back to the slider, so the handle cannot rest
        // at the very end.
        if (curPercent > maxPercent)
        {
            curPercent = maxPercent;
        }
        else if (curPercent < minPercent)
        {
            curPercent = 0;

        }

        m_slider.value = curPercent;
    }


    void AddItems()
    {
        List<ItemInfo> itemsList = Singleton<BackpackInfoManager>.Instance.GetItemList(3, 1, ItemCheck.GetLevel);
        if (null == itemsList || null == itemNum)
        {
            return;
        }

        // Merges stacks that share an id: stacks of 5 and 3 of the same id become one entry of 8.
        // Ids with no Cfgitem config row are left out.
        for (int i = 0; i < itemsList.Count; i++)
        {
            bool found = false;
            for (int j = 0; j < itemNum.Count; j++)
            {
                if (itemNum[j].itemId == itemsList[i].m_id)
                {
                    found = true;
                    itemNum[j].itemNum = itemNum[j].itemNum + itemsList[i].m_count;
                    break;
                }
            }
            if (found)
            {
                continue;
            }
            Database.Cfgitem item = Database.Cfgitem.GetFromDict((int)itemsList[i].m_id);
            if (null != item)
            {
                ItemNum items = new ItemNum();
                items.itemId = (int)itemsList[i].m_id;
                items.itemNum = itemsList[i].m_count;
                items.itemInfo = item;
                itemNum.Add(items);
            }
            
        }

        // Sorting by ascending id fixes the grid order. The cell names set in AddLabel are indexes
        // into this sorted list.
        itemNum.Sort(new ItemIdComparer());

    }

    private class ItemIdComparer : IComparer<ItemNum>
    {
        public int Compare(ItemNum x, ItemNum y)
        {
            return x.itemId - y.itemId;
        }
    }

    /// <summary>
    /// Builds rows of maxLine cells. With 12 items, itemCount becomes 12 and rows = ceil(12/5) = 3,
    /// giving 15 cells named 0–14 at x = column*100 and y = -row*100. Cells 12–14 stay empty and
    /// get no click handler. Scrolling is enabled only when there are more than 10 items.
    /// </summary>
    void AddLabel()
    {
        int id = 0;

        if (itemCount < itemNum.Count)
        {
            itemCount = itemNum.Count;
            m_scrollview.enabled = true;
        }
        else
        {
            m_scrollview.enabled = false;
        }

        for (int i = 0; i < Math.Ceiling((double)itemCount / (double)maxLine); i++)
        {
            for (int j = 0; j < maxLine; j++)
            {
                GameObject obj = ItemSet.SetItemBg(m_items);
                if ((id < itemNum.Count) && (null != itemNum[id]) && (null != obj))
                {
                    ItemSet.SetItem(obj, itemNum[id].itemInfo, itemNum[id].itemNum);

                    UIEventListener.Get(obj).onClick += Onclick_Item;
                }

                obj.name = id.ToString();
                obj.transform.localPosition = new Vector3(j * spacing, -i * padding, 0);
                id++;
            }
        }
    }

    void Onclick_Item(GameObject go)
    {
        // The cell's name is its index into itemNum, as assigned in AddLabel.
        ItemNum items = itemNum[Convert.ToInt32(go.name)];

        if (null != items)
        {
            // Clicking the already chosen item again opens its tips instead of reselecting it.
            if (null != curItem && curItem == items)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(items.itemInfo, go);
                return;
            }
            // Only one highlight is kept: the previous cell's selection marker is hidden before
            // the new one is shown.
            if (null != m_clickItem)
            {
                m_clickItem.SetActive(false);
            }
            m_clickItem = ItemManagement.GetSelectObj(go.transform);
            m_clickItem.SetActive(true);

            curItem = items;
            ShowItem();
        }
    }

    void ShowItem()
    {
        // The slot's previous item object is destroyed first, so repeated selections don't pile up
        // items under SelectItem.
        if (null != m_curItem)
        {
            Destroy(m_curItem);
        }
        if (null != curItem)
        {
            m_curItem = ItemSet.SetItem(m_selectItem, curItem.itemInfo, curItem.itemNum);
        }
    }

}
