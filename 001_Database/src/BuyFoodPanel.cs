/*
 * Shows a feeding panel that lists each configured zoo food with its icon, name and backpack
 * count, and feeds the pet whose id was given to OpenWith. OpenWith reuses an open instance or
 * loads the prefab, then stores the pet id. OnUIResLoaded builds one row per food entry by writing
 * the template's own widgets and then cloning it. In a row, the icon shows an item tip. The button
 * checks the bag count again, lets an open HomesteadPanel feed the pet, sends a pet-food request
 * for the player's own home and closes the panel; a background click also closes it.
 */
using Common;
using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;
using UICommon;
using UnityEngine;

// 喂食界面
public class BuyFoodPanel : UIScene
{

    private int petId = 0;
    public static BuyFoodPanel OpenWith(int _petId)
    {
        BuyFoodPanel uiPanel = UIManager.Instance.FindUISceneByType<BuyFoodPanel>();

        if (uiPanel == null)
        {
            uiPanel = UIManager.Instance.OpenScene<BuyFoodPanel>("UI/Panel/Home/BuyFoodPanel");
        }
        else
        {
            uiPanel.gameObject.SetActive(true);
        }
        // The pet id is stored after opening and is read only when a buy button is clicked, so a
        // reused panel always feeds the most recently given pet.
        uiPanel.petId = _petId;
        return uiPanel;
    }

    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.Find("SpBg").gameObject).onClick = ClickBgHandler;

        Transform listRoot = rootTransform.Find("List");
        Transform itemTemplate = rootTransform.Find("List/Item");
        // These widgets belong to the template itself; each loop pass overwrites them before
        // cloning, so every clone keeps that food's values and the template keeps the last food's.
        UISprite spIcon = itemTemplate.Find("Icon").GetComponent<UISprite>();
        UILabel lblItemName = itemTemplate.Find("LblName").GetComponent<UILabel>();
        UILabel lblItemNum = itemTemplate.Find("LblNum").GetComponent<UILabel>();
        UILabel lbllikeLognum = itemTemplate.Find("LblLike").GetComponent<UILabel>();

        // One row per food config entry; an empty array leaves only the template and no clickable
        // rows.
        Cfghome_zoofood[] foodArr = Cfghome_zoofood.GetAll();
        for (int i = 0; i < foodArr.Length; i++)
        {
            //cfgitem data
            var itemCfg = Cfgitem.Get(foodArr[i].give_item_id);
            UIResourPath.SetAllIcon(ResourceType.Item, spIcon, itemCfg.iconPath.ToString());
            lblItemName.text = itemCfg.name;
            int itemNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(foodArr[i].give_item_id);
            lblItemNum.text = itemNum.ToString();
            lbllikeLognum.text = "";
            GameObject tmpItem = Instantiate(itemTemplate.gameObject) as GameObject;

            tmpItem.SetActive(true);
            tmpItem.transform.parent = itemTemplate.parent;
            // Rows are spaced 160 units apart from x = -207: row 0 at -207, row 1 at -47, row 2 at
            // 113.
            tmpItem.transform.localPosition = new Vector3(i * 160 - 207, 0, 0);
            tmpItem.transform.localScale = Vector3.one;
            UIEventListener clickIcon = UIEventListener.Get(tmpItem.transform.Find("Icon").gameObject);
            // Stored boxed as int here and as ushort on the button; each handler unboxes with the
            // matching type, and a mismatch would throw InvalidCastException.
            clickIcon.parameter = foodArr[i].give_item_id;
            clickIcon.onClick = ClickIconHandler;
            UIEventListener clickbtn = UIEventListener.Get(tmpItem.transform.Find("Btn").gameObject);

            clickbtn.parameter = (ushort)foodArr[i].give_item_id;
            clickbtn.onClick = ClickBtnBuyHandler;

        }
    }

    /// <summary>
    /// Returns false only when petId appears in the array; an empty array yields true.
    /// </summary>
    bool IsLike(int[] arrUnlikePet, int petId)
    {
        for (int i = 0; i < arrUnlikePet.Length; i++)
        {
            if (arrUnlikePet[i] == petId)
            {
                return false;
            }
        }
        return true;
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
    void ClickBtnBuyHandler(GameObject obj)
    {
        UIEventListener clickBtn = UIEventListener.Get(obj);
        ushort itemID = (ushort)clickBtn.parameter;
		// The count is read again at click time rather than taken from the row's label; with none
		// left, a prompt is shown and the panel closes without sending anything.
		if(Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemID) <= 0)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.zoo_no_food));
			UIManager.Instance.CloseScene(this);
			return;
		}
		
		
		// The homestead panel's breed is told to feed only when that panel is open; the server
		// request below is sent either way.
		HomesteadPanel homestd = UIManager.Instance.FindUISceneByType<HomesteadPanel>();
		if(homestd != null)
		{
		  homestd.breed.FeedPet(petId);
		}
		
        U2GS_GetPetFood getPetfood = new U2GS_GetPetFood();
        getPetfood.m_homeID = Singleton<HomeManager>.Instance.GetMyHomeInfo().m_homeID;
        // Narrowed to ushort to fit the message field; ids above 65535 would lose their high bits.
        getPetfood.m_petID = (ushort)petId;
        getPetfood.m_itemID = itemID;
        getPetfood.m_areaType = 3;//宠物仓
        Networker.Instance.SendMessage(getPetfood);

        UIManager.Instance.CloseScene(this);

    }
}
