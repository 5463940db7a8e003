/*
 * Plain data holder that keeps an item's equipment info, level, price, name, type, description,
 * quality, bind flag and the clicked GameObject together; level and price start at 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipTipsModel
{
    public Goods.EquipInfo equipInfo;
    public int itemLevel = 1;
    public string timeDesc = string.Empty;
    public int itemPrice = 1;
    public int classId;
    public int classCount;
    public string itemName;
    public string itemType;
    public string itemDesc;
    public int itemClasee;
    public int itemQuality;
    public bool isBind;
    public UICommon.BaseTips.EquipOtherInfo curEquipInfo;
    public List<Goods.Info> itemInfo;
    public GameObject clickObj;
}
