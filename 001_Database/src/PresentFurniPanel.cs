/*
 * Lets the visitor pick furniture from their own backpack and give it to the owner of the home
 * being visited. Open stores the target home's info in a static field. Init builds one grid cell
 * per furniture item that has both an item and a furniture config, attaches the goods object to
 * the cell, and selects the first one. ClickOk sends a request to give one unit of the selected
 * item. When the result comes back, UpdatePanel either removes that item's cell or updates its
 * count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Goods;
using Database;



public class PresentFurniPanel : UIScene
{
    Transform mTran;

    GameObject closeBtn;

    UIGrid grid;

    GameObject tmp;

    UIScrollView scroll;

    GameObject okBtn;

    UILabel nameLabel;
    UILabel lv;
    UILabel stylish;
    UILabel infoLabel;
    UILabel desc;

    /// <summary>
    /// Static so Open can set the target home before the scene loads; ClickOk reads its owner and
    /// home IDs.
    /// </summary>
    static GS2U_HomeInfo otherInfo;

    /// <summary>
    /// The selected cell; it stays null when the backpack yields no cells, and ClickOk then does
    /// nothing.
    /// </summary>
    GameObject currentItem;

    protected override void OnUIResLoaded()
    {
        mTran = rootTransform.Find("Anchor");

        closeBtn = mTran.Find("RightPanel/CloseBtn").gameObject;
        UIEventListener.Get(closeBtn).onClick += delegate(GameObject o) { Close(); };

        grid = mTran.Find("RightPanel/itemPanel/grid").GetComponent<UIGrid>();

        tmp = mTran.Find("RightPanel/tmp").gameObject;

        scroll = mTran.Find("RightPanel/itemPanel").GetComponent<UIScrollView>();

        okBtn = mTran.Find("RightPanel/sureBtn").gameObject;
        UIEventListener.Get(okBtn).onClick += ClickOk;

        nameLabel = mTran.Find("InfoPanel/Name").GetComponent<UILabel>();
        lv = mTran.Find("InfoPanel/Level").GetComponent<UILabel>();
        stylish = mTran.Find("InfoPanel/Info/stylish").GetComponent<UILabel>();
        infoLabel = mTran.Find("InfoPanel/Info/Info").GetComponent<UILabel>();
        desc = mTran.Find("InfoPanel/Info/Desc").GetComponent<UILabel>();

        Init();
    }

    public static PresentFurniPanel Open(GS2U_HomeInfo info)
    {
        otherInfo = info;
        PresentFurniPanel panel = UIManager.Instance.FindUISceneByType<PresentFurniPanel>();

        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<PresentFurniPanel>("UI/Panel/Home/PresentFurniPanel");
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        PresentFurniPanel panel = UIManager.Instance.FindUISceneByType<PresentFurniPanel>();

        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    void Init()
    {
        BackpackInfo backInfo = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Furniture);

        if (backInfo == null) { return; }
        Dictionary<UInt64, GoodsInfoBase> fruGoods = backInfo.m_goodsOfUid;
        if (fruGoods == null) { return; }

        Transform trans = null;
        Cfghome_furniture cfgFurni = null;
        Cfgitem cfgItem = null;

        int k = 0;

        foreach (KeyValuePair<UInt64, GoodsInfoBase> kv in fruGoods)
        {
            cfgItem = Cfgitem.Get((int)kv.Value.m_id);
            cfgFurni = Cfghome_furniture.Get((int)kv.Value.m_id);
            // Goods without both an item config and a furniture config get no cell.
            if (cfgFurni == null || cfgItem == null) { continue; }
            trans = NGUITools.AddChild(grid.gameObject, tmp).transform;
            trans.gameObject.SetActive(true);
            // UpdatePanel later finds the cell by this name, using the item id from the result
            // message.
            trans.name = cfgFurni.id.ToString();
            UIResourPath.SetAllIcon(ResourceType.Item, trans.Find("icon").GetComponent<UISprite>(), cfgItem.iconPath.ToString());
            trans.Find("num").GetComponent<UILabel>().text = kv.Value.m_count.ToString();
            // ClickItem and ClickOk read this goods object back from the cell.
            UICustomDataHolder.Get(trans.gameObject).data = kv.Value;

            UIEventListener.Get(trans.gameObject).onClick += ClickItem;

            // Only the first cell created is selected automatically, so the info panel starts
            // filled in.
            if (k == 0)
            {
                ClickItem(trans.gameObject);
            }
            k++;
        }
    }

    //显示当前选中物件信息
    void ClickItem(GameObject obj)
    {
        // Clicking the selected cell again does nothing; otherwise the old highlight is turned off
        // before the new one is shown.
        if (currentItem == obj) { return; }
        if (currentItem != null) { currentItem.transform.Find("select").gameObject.SetActive(false); }

        GoodsInfoBase goods = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
        currentItem = obj;
        obj.transform.Find("select").gameObject.SetActive(true);
        UpdateItemInfo(obj.transform, goods);
    }

    /// <summary>
    /// 更新物件信息
    /// </summary>
    void UpdateItemInfo(Transform tran, GoodsInfoBase goods)
    {
        Cfghome_furniture cfgFurni = Cfghome_furniture.Get((int)goods.m_id);
        if (cfgFurni == null) { return; }

        nameLabel.text = cfgFurni.name;

        Cfglifeskill_info cfgLife = Cfglifeskill_info.Get(cfgFurni.poolid);
        // The level comes from the life-skill row linked by poolid and is blank when none exists;
        // the description line appears only when home_level is not 0.
        lv.text = cfgLife == null ? "" : cfgLife.level.ToString();
        stylish.text = cfgFurni.stylish.ToString();
        infoLabel.text = Singleton<HomeManager>.Instance.GetFurnitureDesByFunction(cfgFurni.function);
        desc.text = cfgFurni.home_level == 0 ? "" : string.Format(Locale.TextManager.GetText_S(Locale.TextDef.furniture_function_desc4), cfgFurni.home_level);
    }

    void ClickOk(GameObject obj)
    {
        if (currentItem == null) { return; }
        GoodsInfoBase goods = UICustomDataHolder.Get(currentItem).data as GoodsInfoBase;

        if (goods != null)
        {
            U2GS_GivingFurniTrueForPartner msg = new U2GS_GivingFurniTrueForPartner();
            msg.m_partherRoleID = otherInfo.m_ownerID;
            msg.m_homeID = otherInfo.m_homeID;
            // Always one unit, area type 1, sent to the visited home's owner. The panel stays open
            // and the result reaches UpdatePanel.
            msg.m_areaType = 1;
            msg.m_itemID = (UInt16)goods.m_id;
            msg.m_num = 1;

            Network.Networker.Instance.SendMessage(msg);
        }
    }

    public void UpdatePanel(GS2U_GivingFurniTrueForPartnerResult msg)
    {
        Transform goodsTran = grid.transform.Find(msg.m_itemID.ToString());
        if (goodsTran == null) { return; }
        GoodsInfoBase goods = Singleton<BackpackInfoManager>.Instance.GetGoodsByID(ContainerType.Item_Location_Furniture, msg.m_itemID);
        // When the backpack no longer holds the item, its cell is removed. DestroyImmediate takes
        // it out at once, so the scroll reset and Reposition in the same frame lay out only the
        // remaining cells.
        if (goods == null)
        {
            UnityEngine.GameObject.DestroyImmediate(goodsTran.gameObject);
            scroll.ResetPosition();
            grid.Reposition();
        }
        else
        {
            goodsTran.Find("num").GetComponent<UILabel>().text = goods.m_count.ToString();
        }
    }

    protected override void OnPreDestroy()
    {
    }
}
