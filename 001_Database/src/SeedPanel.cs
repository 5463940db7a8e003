/*
 * Offers a list of seeds for planting in one home area. OpenWith finds or opens the scene and
 * passes it the area and furniture ids. Init builds the list only after both the resources have
 * loaded and the data has been set, so both OnUIResLoaded and SetData call it and the later call
 * does the work. Each seed item allowed at the home level is copied from a template row with its
 * name, price, currency and bag count. Clicking an icon shows tips. Clicking a button sends a
 * plant request and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Database;
using Goods;
using Network;
using Network.Messages;
using UICommon;

public class SeedPanel : UIScene
{
    int areaId;
    ulong furnitureUid;

    int homeLevel;

    UISprite spIcon;
    UISprite spCostType;
    UILabel lblName;
    UILabel lblCost;
    UILabel lblCount;

    Transform transItemClone;

    /// <summary>
    /// Becomes true in SetData. Init waits for it as well as for the scene load.
    /// </summary>
    bool setData = false;

    public static SeedPanel OpenWith(int _areaId, ulong _furnitureUid)
    {
        SeedPanel panel = UIManager.Instance.FindUISceneByType<SeedPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<SeedPanel>("UI/Panel/Home/SeedPanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        panel.SetData(_areaId, _furnitureUid);

        return panel;
    }

    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.Find("SpBg").gameObject).onClick = ClickBgHandler;

        transItemClone = rootTransform.Find("List/Item");

        // These labels and sprites belong to the template item. Init fills them before each copy,
        // so every clone starts with that seed's values.
        spIcon = transItemClone.Find("Icon").GetComponent<UISprite>();
        spCostType = transItemClone.Find("CostType").GetComponent<UISprite>();
        lblName = transItemClone.Find("LblName").GetComponent<UILabel>();
        lblCost = transItemClone.Find("LblCost").GetComponent<UILabel>();
        lblCount = transItemClone.Find("LblCount").GetComponent<UILabel>();

        Init();
    }

    protected override void OnPreDestroy()
    {
    }

    public void SetData(int _areaId, ulong _furnitureUid)
    {
        this.areaId = _areaId;
        this.furnitureUid = _furnitureUid;

        setData = true;

        Init();
    }

    void Init()
    {
        // Stops until both setup steps are done, and skips a closed panel.
        if (hasLoaded == false || hasClosed == true || setData == false)
        {
            return;
        }

        HomesteadPanel panel = UIManager.Instance.FindUISceneByType<HomesteadPanel>(false);
        if (panel != null)
        {
            panel.plantation.GetPlantTrans(furnitureUid);
        }

        GS2U_HomeInfo homeInfo = HomeManager.Instance.GetMyHomeInfo();
        // Seeds whose plant level is above this home level are left out of the list.
        homeLevel = (int)homeInfo.m_homeLvl;

        List<Cfgitem> cfgList = Cfgitem.GetByType((int)ItemSubType.HomeSeeds);
        for (int i = 0; i < cfgList.Count; i++)
        {
            // The item's useParam1 is used as the plant config id, which supplies the level, price
            // and currency.
            Cfghome_plants homeCfg = Cfghome_plants.Get(cfgList[i].useParam1);
            if (homeCfg.level <= homeLevel)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, spIcon, cfgList[i].iconPath.ToString());
                lblName.text = cfgList[i].name;

                string costString = "";
                costString = homeCfg.price.ToString();
                lblCount.text = BackpackInfoManager.Instance.GetItemCountInBag(cfgList[i].id).ToString();
                // Appends the currency name to the price, so the label reads as the number
                // followed by that name.
                costString += RoleDefine.GetNameOfWealthyUseType(homeCfg.buy_type);
                lblCost.text = costString;
                GameObject itemClone = GameObject.Instantiate(transItemClone.gameObject) as GameObject;
                itemClone.SetActive(true);
                itemClone.transform.parent = transItemClone.parent;
                // Uses the index in the full seed list, so a skipped seed leaves an empty gap.
                // Index 0 sits at x = -155 and index 2 at x = 115.
                itemClone.transform.localPosition = new Vector3(0 + i * 135 - 155, 0, 0);
                itemClone.transform.localScale = Vector3.one;

                UIEventListener iconLis = UIEventListener.Get(itemClone.transform.Find("Icon").gameObject);
                // The icon keeps the item id as an int for the tips lookup. The button keeps it as
                // a ushort, which is the type the plant request expects.
                iconLis.parameter = cfgList[i].id;
                iconLis.onClick = ClickIconHandler;

                UIEventListener btnLis = UIEventListener.Get(itemClone.transform.Find("Btn").gameObject);
                btnLis.parameter = (ushort)cfgList[i].id;
                btnLis.onClick = ClickBtnSeedHandler;
            }
        }
    }

    void ClickBgHandler(GameObject obj)
    {
        UIManager.Instance.CloseScene(this);
    }

    void ClickIconHandler(GameObject obj)
    {
        UIEventListener iconLis = UIEventListener.Get(obj);
        BaseTips.Instance.TipsPanelShow((int)iconLis.parameter, obj);
    }

    void ClickBtnSeedHandler(GameObject obj)
    {
        UIEventListener buildLis = UIEventListener.Get(obj);

        U2GS_HomePlantOperate_Request seedMsgReq = new U2GS_HomePlantOperate_Request();
        seedMsgReq.m_areaType = (byte)areaId;
        seedMsgReq.m_homeID = HomeManager.Instance.GetMyHomeInfo().m_homeID;
        seedMsgReq.m_itemID = (ushort)buildLis.parameter;
        // Operation type 1 is sent with the area as a byte, the stored furniture uid and the
        // chosen seed id, and the panel then closes.
        seedMsgReq.m_operateType = 1;
        seedMsgReq.m_itemUid = furnitureUid;
        Networker.Instance.SendMessage(seedMsgReq);

        UIManager.Instance.CloseScene(this);
    }
}
