/*
 * Lists every fertilizer-type item with its icon, name and gold price, and applies the chosen one
 * to a plot. OpenWith stores the area id and block index, and OnUIResLoaded clones one row per
 * item from the template after writing that item's values into it. A row's icon opens an item tip.
 * Its button sends a fertilize plant operation for the home on the current map, then closes the
 * panel.
 */
using System.Collections.Generic;
using Common;
using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;
using UICommon;
using UnityEngine;

//施肥界面
public class FertilizationPanel : UIScene
{

	private int areaId = 0;
	private int blockIndex = 0;
    public static FertilizationPanel OpenWith(int _areaId,int _blockIndex)
    {
        FertilizationPanel uiPanel = UIManager.Instance.FindUISceneByType<FertilizationPanel>();

        if (uiPanel == null)
        {
            uiPanel = UIManager.Instance.OpenScene<FertilizationPanel>("UI/Panel/Home/FertilizationPanel");
        }
        else
        {
            uiPanel.gameObject.SetActive(true);
        }
		// Both values are stored after opening and are read only when a button is clicked, so a
		// reused panel targets the latest plot.
		uiPanel.areaId = _areaId;
		uiPanel.blockIndex = _blockIndex;
        return uiPanel;
    }

    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.Find("SpBg").gameObject).onClick = ClickBgHandler;

        Transform listRoot = rootTransform.Find("List");
        Transform itemTemplate = rootTransform.Find("List/Item");
        UISprite spIcon = itemTemplate.Find("Icon").GetComponent<UISprite>();
        UISprite spCostType = itemTemplate.Find("CostType").GetComponent<UISprite>();
        UILabel lblItemName = itemTemplate.Find("LblName").GetComponent<UILabel>();
        UILabel lblItemCost = itemTemplate.Find("LblCost").GetComponent<UILabel>();

        // An empty list creates no rows.
        List<Cfgitem> itemArr = Cfgitem.GetByType((int)ITEMTYPE.ITEMTYPE_FERTILIZER);
        for (int i = 0; i < itemArr.Count; i++)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, spIcon, itemArr[i].iconPath.ToString());
            lblItemName.text = itemArr[i].name;
            lblItemCost.text = itemArr[i].price.ToString();
            // The cost icon is always set to gold, whatever the item.
            UIResourPath.SetMoneyIcon(WealthType.Gold, spCostType);

            GameObject tmpItem = Instantiate(itemTemplate.gameObject) as GameObject;

            tmpItem.SetActive(true);
            tmpItem.transform.parent = itemTemplate.parent;
            // Same spacing as the feeding panel: x = i*160 - 207.
            tmpItem.transform.localPosition = new Vector3(i * 160 - 207, 0, 0);
            tmpItem.transform.localScale = Vector3.one;
            UIEventListener clickIcon = UIEventListener.Get(tmpItem.transform.Find("Icon").gameObject);
            clickIcon.parameter = itemArr[i].id;
            clickIcon.onClick = ClickIconHandler;
            UIEventListener clickBtn = UIEventListener.Get(tmpItem.transform.Find("Btn").gameObject);

            // Boxed as ushort to match the unboxing cast in ClickBtnSeedHandler; the icon's int
            // parameter matches ClickIconHandler.
            clickBtn.parameter = (ushort)itemArr[i].id;
            clickBtn.onClick = ClickBtnSeedHandler;

        }
    }
    protected override void OnPreDestroy()
    {

    }
    void ClickBgHandler(GameObject obj)
    {
        UIManager.Instance.CloseScene(this);
    }
    void ClickIconHandler(GameObject obj)
    {
        UIEventListener clickIcon = UIEventListener.Get(obj);
        Singleton<BaseTips>.Instance.TipsPanelShow((int)clickIcon.parameter, obj);
    }
    void ClickBtnSeedHandler(GameObject obj)
    {
        UIEventListener clickBtn = UIEventListener.Get(obj);
		U2GS_HomePlantOperate_Request req = new U2GS_HomePlantOperate_Request();
		// Area id and block index are narrowed to byte, and the block index goes into the
		// m_itemUid field.
		req.m_areaType = (byte)areaId;
		// Uses the home on the current map rather than the player's own home, unlike the feeding
		// panel.
		req.m_homeID = Singleton<HomeManager>.Instance.GetCurrMapHomeInfo().m_homeID;
		req.m_itemUid = (byte)blockIndex;
		req.m_itemID = (ushort)clickBtn.parameter;
		req.m_operateType = (byte)HomePlantOpType.HomePlantOpType_Fertilize;
		Networker.Instance.SendMessage(req);
		
        UIManager.Instance.CloseScene(this);
        
    }
}
