/*
 * Shows one backpack item offered for quick use and sends a use request when its button is
 * clicked. BackpackInfoManager pushes items through updateItemQuickUse. UpdatePanel fills in the
 * name, quality colour, icon, count and button text. A null item hides the panel and clears the
 * manager's quick-use list. The subscription is added when resources load and removed before
 * destruction.
 */
using System;
using UnityEngine;
using Common;
using Database;
using Locale;
using Goods;
using Network;

/// <summary>
/// 物品快捷使用
/// </summary>
public class ItemQuickUse : UIScene 
{
    GameObject useBtn;

    UILabel btnLabel;

    UILabel itemName;

    UISprite itemIcon;

    UISprite itemQulity;

    UILabel itemNum;


    ItemQuickUseInfo currentItem;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        useBtn = rootTransform.Find("useBtn").gameObject;
        UIEventListener.Get(useBtn).onClick = ClickUseBtn;
        btnLabel = useBtn.transform.Find("Label").GetComponent<UILabel>();
        itemName = rootTransform.Find("name").GetComponent<UILabel>();
        itemIcon = rootTransform.Find("Item/Icon").GetComponent<UISprite>();
        itemQulity = rootTransform.Find("Item/QualityBg").GetComponent<UISprite>();
        itemNum = rootTransform.Find("Item/Num").GetComponent<UILabel>();    
    
        Singleton<BackpackInfoManager>.Instance.updateItemQuickUse += UpdatePanel;

    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        // The manager instance is checked first because it may already be gone when the panel is
        // torn down.
        if (Singleton<BackpackInfoManager>.Instance != null)
        {
            Singleton<BackpackInfoManager>.Instance.updateItemQuickUse -= UpdatePanel;
        } 
    }

    public void UpdatePanel(ItemQuickUseInfo info)
    {
        currentItem = info;
        if (currentItem == null)
        {
            Singleton<BackpackInfoManager>.Instance.itemQuickUseList.Clear();
            // Hides the panel by scaling it to zero while its objects stay active.
            rootTransform.localScale = Vector3.zero;
            return;
        }
        Cfgitem itemInfo = Cfgitem.Get(currentItem.itemID);
        // An unknown item ID leaves the previous display unchanged.
        if (itemInfo == null)
            return;
        itemName.text = itemInfo.name;
        itemName.color = GoodsValue.GetColor(itemInfo.quality);
        UIResourPath.SetAllIcon(ResourceType.Item, itemIcon, itemInfo.iconPath.ToString());
        UIResourPath.SetQualityBgGrid(itemQulity, itemInfo.quality);
        // A count of one shows no number; any count above one switches the button text to use-all.
        itemNum.text = currentItem.num == 1 ? "" : currentItem.num.ToString();
        btnLabel.text = currentItem.num > 1 ? TextManager.GetText_S(TextDef.goods_alluse) : TextManager.GetText_S(TextDef.goods_use);
    }

    void ClickUseBtn(GameObject obj)
    {
        if (currentItem == null)
        {
            return;
        }
        // Uses the whole count, narrowed to UInt16, for the item's unique ID and item ID.
        BackpackInfoManager.SendPlayerUseItem(currentItem.uid, currentItem.itemID, (UInt16)currentItem.num, false , 0.5f);
    }

}
/// <summary>
/// Holds the unique ID, item ID and count of the item currently offered.
/// </summary>
public class ItemQuickUseInfo
{
    public ulong uid;
    public int itemID;
    public int num;
    public ItemQuickUseInfo(ulong uID, int id, int count)
    {
        uid = uID;
        itemID = id;
        num = count;
    }
}
