/*
 * Shows the item collection for one badge: a list of item cells, each bright or dimmed by whether
 * the player owns it, plus the badge's description, achievement points and an owned/total count.
 * Open reuses an open panel or opens a new one, stores the badge id and calls OnOpen. OnOpen loads
 * the badge config, fills the list and then fills the labels, because SetItems computes the counts
 * that SetInfo prints. OnUIResLoaded caches the child objects, including an item prototype that
 * SetItems restyles and clones once per item. Clicking a cell shows that item's description, and
 * the first cell is clicked automatically.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

public class BadgeObjectPanel : UIScene
{
    // 对应徽章表的id
    public int m_badgeId = 0;

    public GameObject m_itemsList;
    //每行个数3
    const int countPerRow = 3;
    const int MaxRowNum = 2;

    // 说明和成就点
    GameObject m_labs;

    UIScrollView m_itemScrolView;

    private UILabel m_description;
    private UILabel m_achievePoint;

    private Database.Cfgachievecollection m_badgeInfo;

    // 道具原型
    private GameObject m_item;
    
    // 对应表的atlas关键字
    UISprite m_itemPic;
    UILabel m_itemLab;

    UILabel m_proportion;
    const float IconColorValue = 90f;
    const float LabColorValue = 120f;
    private const string ItemStr = "item_";

    int m_mapId = 0;
    int m_acquiredItemsCount = 0;
    int m_totalItemsCount = 0;
    /// <summary>
    /// Called with another id while the panel is open, this reactivates the panel, and OnOpen
    /// rebuilds the list for the new badge.
    /// </summary>
    public static BadgeObjectPanel Open(int badgeID)
    {
        BadgeObjectPanel ui = UIManager.Instance.FindUISceneByType<BadgeObjectPanel>();
        if (ui == null)
        {
            ui = UIManager.Instance.OpenScene<BadgeObjectPanel>("UI/Panel/AchievementPanel/BadgeObjectPanel");
        }
        else
        {
            ui.gameObject.SetActive(true);
        }
        
        ui.m_badgeId = badgeID;
        ui.OnOpen();
        return ui;
    }

    /// <summary>
    /// Does nothing when no panel of this type is open.
    /// </summary>
    public static void Close()
    {
        BadgeObjectPanel aPanel = UIManager.Instance.FindUISceneByType<BadgeObjectPanel>();
        if (aPanel != null)
        {
            UIManager.Instance.CloseScene(aPanel);
        }
    }

    protected override void OnUIResLoaded()
    {
        Transform offset = this.rootTransform.FindChild("Offset");
        // The close button closes this scene instance directly instead of going through the static
        // Close.
        UIEventListener.Get(offset.FindChild("Btns/Close").gameObject).onClick += delegate(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        };

        this.m_itemsList = offset.transform.FindChild("InnerPanel/InnerList").gameObject;
        m_itemScrolView = m_itemsList.GetComponent<UIScrollView>();

        this.m_labs = offset.FindChild("Labels").gameObject;

        this.m_description = m_labs.transform.FindChild("Description").GetComponent<UILabel>();
        this.m_achievePoint = m_labs.transform.FindChild("AchievePoint").GetComponent<UILabel>();

        // m_item is the prototype cell; m_itemPic and m_itemLab are its own sprite and label,
        // which SetItems sets before each clone.
        this.m_item = offset.FindChild("Item").gameObject;
        m_itemPic = m_item.transform.FindChild("ItemPic").GetComponent<UISprite>();

        m_itemLab = m_item.transform.FindChild("ItemName").GetComponent<UILabel>();

        this.m_proportion = m_labs.transform.FindChild("Proportion").GetComponent<UILabel>();
    }

    void OnOpen()
    {
        // m_badgeInfo is read straight away, so m_badgeId must exist in the collection table.
        m_badgeInfo = Database.Cfgachievecollection.Get(m_badgeId);
        m_mapId = m_badgeInfo.map;
        
        // SetItems must run first: it sets m_acquiredItemsCount and m_totalItemsCount, which
        // SetInfo writes into the proportion label.
        SetItems();

        SetInfo();
    }

    void SetInfo()
    {
        Database.Cfgachievement achiBase = Database.Cfgachievement.Get(m_badgeInfo.achieveid);
        if (achiBase != null)
        {
            // Only the second value of the first reward list is shown, as the achievement points;
            // with fewer than two values the label keeps its earlier text.
            List<int> rewardItem = achiBase.GetReward(0);
            if (rewardItem != null && rewardItem.Count > 1)
            {
                m_achievePoint.text = rewardItem[1].ToString();
            }
        }
        
        UILabel instanceName = m_labs.transform.FindChild("InstanceName").GetComponent<UILabel>();
        instanceName.text = m_badgeInfo.describe;

        // For example, 2 owned items out of 5 gives "2/5".
        m_proportion.text = Common.StringUtils.CombineString(m_acquiredItemsCount.ToString(),"/",m_totalItemsCount.ToString());
    }

    /// <summary>
    /// Bright items get full white; dimmed ones get a grey of about 0.35 on the icon (90/256) and
    /// about 0.47 on the name (120/256).
    /// </summary>
    void SetItemColor(GameObject obj,bool isBright)
    {
        if (obj == null)
            return;
        Transform IcoTransform = obj.transform.FindChild("ItemPic");
        Transform LabTransform = obj.transform.FindChild("ItemName");

        UISprite sprite = IcoTransform.GetComponent<UISprite>();
        UILabel lab = LabTransform.GetComponent<UILabel>();

        if (isBright)
        {
            sprite.color = new Color(1f, 1f, 1f);
            lab.color = new Color(1f, 1f, 1f);
        }
        else
        {
            sprite.color = new Color(90f / 256f, 90f / 256f, 90f / 256f);
            lab.color = new Color(120f / 256f, 120f / 256f, 120f / 256f);
        }
    }
    /// <summary>
    /// The count is reset on every call, and cells from an earlier call are removed before the
    /// list is filled again.
    /// </summary>
    void SetItems()
    {
        m_acquiredItemsCount = 0;
        Common.CommonHelper.UIHelps.RemoveChildren(m_itemsList.transform);
        if (m_badgeInfo != null)
        {
            List<int> itemsIdList = m_badgeInfo.GetItems();
            
            bool bright = false;
            m_totalItemsCount = itemsIdList.Count;
            for (int k = 0; k < m_totalItemsCount; ++k)
            {
                // The prototype's sprite and name are set first so the clone made below copies
                // them.
                Database.Cfgitem cfgItem = Database.Cfgitem.GetFromDict(itemsIdList[k]);
                if (cfgItem != null)
                {
                    // 从道具表读取
                    UIResourPath.SetAllSprite(ResourceType.Item, m_itemPic, Common.StringUtils.CombineString(BadgeObjectPanel.ItemStr, cfgItem.useParam1.ToString()));
                    m_itemLab.text = cfgItem.name;
                }
                
                //拷贝背景
                GameObject newItem = NGUITools.AddChild(m_itemsList, m_item);
                UIEventListener.Get(newItem).onClick += OnClickItem;
                // The name "item_<id>" is what OnClickItem splits on "_" to get the id back. This
                // line reads the id from the badge's item list, so it works without a cfgItem.
                newItem.name = Common.StringUtils.CombineString(BadgeObjectPanel.ItemStr, itemsIdList[k].ToString());

                newItem.transform.localScale = Vector3.one;
                // Ownership is checked per map and item id; each owned item adds one to the count
                // that SetInfo shows.
                bright = Singleton<AchievementManager>.Instance.IsOwnedBadgeItem(m_mapId, itemsIdList[k]);
                if (bright) m_acquiredItemsCount++;                

                // Clicking the first cell in code fills the description as soon as the list is
                // built.
                if (k == 0)
                    OnClickItem(newItem);
                SetItemColor(newItem,bright);
            }
        }
    }
    /// <summary>
    /// Places background cells on a 3-column grid where column c and row r sit at x = -288 + 96c, y
    /// = 72 - 89r. For index 4, rowIdx is 1 and colIdx is 1, so the first loop places two cells at
    /// x = -192 and x = -96 on y = -17.
    /// </summary>
    void Fillbalck(int index)
    {
        int rowIdx = index / countPerRow;
        int colIdx = index % countPerRow;
        //剩余列
        int colNum = countPerRow - colIdx;
        for (int j = 0; j < colNum; ++j)
        {
            GameObject backObj = ItemSet.SetItemBg(m_itemsList, -1);
            backObj.transform.localPosition = new Vector3(-288 + (colIdx + j) * 96, 72 + rowIdx * (-89));
        }
        int rowNum = MaxRowNum - rowIdx;
        for (int i = 0; i < rowNum; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                GameObject backObj = ItemSet.SetItemBg(m_itemsList, -1);
                backObj.transform.localPosition = new Vector3(-288 + j * 96, 72 + i * (-89));
            }
        }
    }
    void OnClickItem(GameObject go)
    {
        //解析ID
        string[] atlas = go.name.Split(new char[] { '_' });
        int itemId = 0;
        if (atlas != null && atlas.Length > 1)
        {
            int.TryParse(atlas[1], out itemId);
        }

        // When no item has that id, the description keeps its previous text.
        Database.Cfgitem cfgItem = Database.Cfgitem.GetFromDict(itemId);
        if (cfgItem != null)
        {
            m_description.text = cfgItem.desc;
        }
    
    }
}
