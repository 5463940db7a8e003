using UnityEngine;

/// <summary>
/// Plain data for one item tip: the item's config row, the held item (when there is one) with its
/// count, whether it is bound, the time text and the object the tip is placed beside.
/// </summary>
public class ItemTipsModel
{
    public Database.Cfgitem item;
    public Goods.ItemInfo itemInfo;
    public int itemNum;
    public bool isBind;
    public string timeDesc = string.Empty;
    public GameObject clickObj;
}
