/*
 * Builds the NPC shop's item grid. Initialize caches one template's child widgets, then a
 * coroutine fills that template from each entry, clones it under this object's grid, names the
 * clone after the entry's sort id, and adds one entry per frame. Clicking a clone moves the
 * selection marker to it, recovers its entry from the name, and passes it to
 * NPCShopPanel.ShowPropInfo. The entry bought last is reselected shortly after its clone appears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;

public class ShopPropItem : MonoBehaviour
{
    public int maxColumns = 4;
    public int spacing = 100;
    public int padding = 90;

    public GameObject targetItem;
    /// <summary>
    /// Static, so every instance of this component shares one selection.
    /// </summary>
    public static GameObject clickObj = null;

    private UISprite m_icon = null;
    private UISprite m_quality = null;
    private UISprite m_qualityBg = null;
    private UILabel m_name = null;
    private UILabel m_price = null;
    private UISprite m_priceIcon = null;

    private NPCShopPanel shopPanel = null;
    private List<LookInfoItem> props = null;
    private int timeID;
    /// <summary>
    /// Must be set before Initialize, which calls the panel straight away.
    /// </summary>
    public NPCShopPanel SetNPCShopPanel
    {
        set { shopPanel = value; }
    }

    public void Initialize(List<LookInfoItem> props)
    {
        shopPanel.SetActiveShowMessage(false);
        GetComponent();
        this.props = props;
        if (targetItem != null)
        {
            // The template is moved off-screen and activated for cloning, with its selection
            // marker hidden so clones start unselected.
            targetItem.transform.localPosition = GameUtil.Impossible_3DPosition;
            targetItem.SetActive(true);
            ItemManagement.GetSelectObj(targetItem.transform).SetActive(false);
            StartCoroutine(UpdateAllIEnumerator());
        }
    }

    private System.Collections.IEnumerator UpdateAllIEnumerator()
    {
        for (int i = props.Count - 1; i >= 0; i--)
        {
            // Each step rewrites the shared template and then clones it, so the cached widget
            // references always point at the template, never at the clones.
            SetItem(targetItem, props[i]);
            GameObject go = NGUITools.AddChild(this.gameObject, targetItem) as GameObject;
            UIEventListener.Get(go).onClick += OnClick_Item;
            go.name = Convert.ToString(props[i].m_sortid);
            if (props[i].m_sortid == NPCShop.oldBuySortId)
            {
                shopPanel.SetActiveShowMessage(true);
                // The click is delayed by 0.1 s through a timer that OnDestroy cancels; the this
                // != null check is false once the Unity object has been destroyed.
                timeID = TimerUtil.SetTimeOut(0.1f, () =>
                {
                    if (this != null)
                        OnClick_Item(go);
                });
            }
            gameObject.GetComponent<UIGrid>().Reposition();
            yield return new WaitForEndOfFrame();
        }
        shopPanel.SetDragAmount(0f, 0f, false);
    }
    private void OnClick_Item(GameObject go)
    {
        if (clickObj != null)
        {
            ItemManagement.GetSelectObj(clickObj.transform).SetActive(false);
        }
        clickObj = go;
        ItemManagement.GetSelectObj(go.transform).SetActive(true);
        LookInfoItem info = GetClickItem();
        shopPanel.ShowPropInfo(info);
    }

    private void SetItem(GameObject go, LookInfoItem info)
    {
        // Items are checked before equipment. For items the table's quality is written back into
        // the entry, which ShowPropInfo later uses for colour.
        Database.Cfgitem dbItem = Database.Cfgitem.GetFromDict((int)info.m_itemid);
        Database.Cfgequipment dbEquip = Database.Cfgequipment.GetFromDict((int)info.m_itemid);

        string name = null;
        if (dbItem != null)
        {
            info.m_quality = (byte)dbItem.quality;
            name = dbItem.name;
            UIResourPath.SetAllIcon(ResourceType.Item, m_icon, dbItem.iconPath.ToString());
        }
        else if (dbEquip != null)
        {
            name = dbEquip.Name;
            UIResourPath.SetAllIcon(ResourceType.Equip, m_icon, dbEquip.Icon.ToString());
        }
        m_name.text = name;
        m_price.text = info.m_value.ToString();

        UIResourPath.SetAllSprite(ResourceType.Public, m_priceIcon, UIResourPath.GetMoneyIcon(info.m_type));
        UIResourPath.GetQualityGrid(m_quality, info.m_quality);
        UIResourPath.SetQualityBgGrid(m_qualityBg, info.m_quality);
    }

    private void GetComponent()
    {
        Transform child = targetItem.transform;
        m_icon = child.FindChild("Pic").GetComponent<UISprite>();
        m_quality = child.FindChild("Pic/Quality").GetComponent<UISprite>();
        m_qualityBg = child.FindChild("Pic/QualityBG").GetComponent<UISprite>();
        m_name = child.FindChild("Name").GetComponent<UILabel>();
        m_price = child.FindChild("Price").GetComponent<UILabel>();
        m_priceIcon = child.FindChild("Price/BG").GetComponent<UISprite>();
    }

    private LookInfoItem GetClickItem()
    {
        if (clickObj != null)
        {
            // Clone names are the decimal sort ids, so the first entry with a matching sort id is
            // returned; null is returned when nothing is selected or nothing matches.
            uint clickID = Convert.ToUInt32(clickObj.name);
            for (int i = 0; i < props.Count; i++)
            {
                if (props[i].m_sortid == clickID)
                    return props[i];
            }
        }
        return null;
    }

    void OnDestroy()
    {
        TimerUtil.RemoveTimeOut(timeID);
    }
}
