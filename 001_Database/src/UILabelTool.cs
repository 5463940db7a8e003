/*
 * Formats owned/needed labels for costs and reports whether the player is short. The id chooses
 * the source: positive ids are items, ids above 30000 are equipment counted by matching entries,
 * and negative ids are a negated WealthType. Each method returns true when the owned count is
 * below the needed count.
 */
using Goods;
using UnityEngine;

// UILabel工具
public static class UILabelTool
{
    // 设置物品限制条件
    public static bool SetMaterial(UILabel label, int itemId, long needNum, int transformItemCount = 0)
    {
        long hsNum = 0;
        // In this overload, ids 0 and 30000 match no branch and count as 0 owned.
        // transformItemCount is added for items and equipment but not for wealth.
        if (itemId > 0 && itemId < 30000)
        {
            hsNum = BackpackInfoManager.GetItemNum(0, itemId) + transformItemCount;
        }
        else if (itemId > 30000)
        {
            hsNum = Goods.BackpackInfoManager.Instance.GetEquipListById(itemId).Count + transformItemCount;
        }
        else if (itemId < 0)
        {
            // For wealth, the negated id is the WealthType value.
            hsNum = BackpackInfoManager.GetItemNum(1, -itemId, true);
            itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
        }

        if (label != null)
        {
            // Only the needed part is coloured: green when enough is owned, red when short. For
            // example, 3 owned of 5 needed uses ff0000.
            label.text = string.Format("{0}/[{1}]{2}[-]", UIData.GetStrNum((ulong)hsNum), (hsNum >= needNum ? "00ff00" : "ff0000"), UIData.GetStrNum((ulong)needNum));
        }

        return hsNum < needNum;
    }
    /// <summary>
    /// 设置物品限制条件。无颜色标记。
    /// </summary>
    public static bool SetMaterial_NoRichText(UILabel label, int itemId, long needNum)
    {
        long hsNum = 0;
        // Branch order differs from SetMaterial: here 30000 itself counts as an item.
        if (itemId > 30000)
        {
            hsNum = Goods.BackpackInfoManager.Instance.GetEquipListById(itemId).Count;
        }
        else if (itemId > 0)
        {
            hsNum = BackpackInfoManager.GetItemNum(0, itemId);
        }
        else if (itemId < 0)
        {
            hsNum = BackpackInfoManager.GetItemNum(1, -itemId, true);
            itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
        }

        if (label != null)
        {
            label.text = string.Format("{0}/{1}", UIData.GetStrNum((ulong)hsNum), UIData.GetStrNum((ulong)needNum));
        }

        return hsNum < needNum;
    }

    // 设置货币限制
    public static bool SetMaterial(UILabel label, WealthType type, long needNum)
    {
        // Negates the wealth type so it takes the negative-id branch, e.g. type 2 becomes id -2.
        return SetMaterial(label, -(int)type, needNum, 0);
    }
}
