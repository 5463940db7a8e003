/*
 * Fills in one trade-list slot from a record stored as the parameter of this object's
 * UIEventListener, and opens a tip when the slot's "Back" child is clicked. UpdateData accepts any
 * of three record types and reduces each to an item id, a stack count and a quality. The id range
 * then picks which config table supplies the icon, name and quality frame. OnTips reads its record
 * from UICustomDataHolder instead and only reacts when that record is a QueryTradeList.
 */
using UnityEngine;
using Database;
using UICommon;
using Common;
using Network.Messages;

public class BussyItem : MonoBehaviour
{
    void Awake()
    {
        // The click handler is bound once here, so later UpdateData calls only change what the
        // slot shows and never rebind it.
        UIEventListener.Get(transform.Find("Back").gameObject).onClick = OnTips;
    }

    /// <summary>
    /// Call this after setting the listener parameter. If the parameter is none of the three record
    /// types, the slot is hidden and nothing else is touched.
    /// </summary>
    public void UpdateData()
    {
        QueryTradeList info = UIEventListener.Get(gameObject).parameter as QueryTradeList;
        DealRecord dealLog = UIEventListener.Get(gameObject).parameter as DealRecord;
        ReferenceItem comItem = UIEventListener.Get(gameObject).parameter as ReferenceItem;
        
        // Only a QueryTradeList carries a stack count and quality. Deal records and reference
        // items are shown as a single unit with quality 0 until the config lookup below replaces
        // that quality.
        int count = 0;
        uint itemId = 0;
        int quality = 0;
        if(info != null)
        {
            count = (int)info.m_pileCount;
            itemId = info.m_itemID;
            quality = info.m_quality;
        }
        else if(dealLog != null)
        {
            count = 1;
            itemId = dealLog.m_itemID;
            quality = 0;
        }
        else if(comItem != null)
        {
            count = 1;
            itemId = comItem.m_itemID;
            quality = 0;
        }
        else
        {
            gameObject.SetActive(false);
            return;
        }         

        UISprite sp = transform.Find("Icon").GetComponent<UISprite>();
        UISprite quality_icon = transform.Find("Quality").GetComponent<UISprite>();
        UILabel num_lbl = transform.Find("Num").GetComponent<UILabel>();
        // The Name and Selected/Name children are optional in the prefab, so a null here just
        // skips the name text. Icon, Quality and Num must exist.
        UILabel name_lbl = transform.Find("Name") == null ? null : transform.Find("Name").GetComponent<UILabel>();
        UILabel selected_name_lbl = transform.Find("Selected/Name") == null ? null : transform.Find("Selected/Name").GetComponent<UILabel>();

        // A stack of 1 or less shows no number at all. A stack of 5 shows "5".
        num_lbl.text = count <= 1 ? "" : count.ToString();
        num_lbl.gameObject.SetActive(count > 1);
        // This sets a first quality frame from the record. A found config entry replaces it with
        // the table's quality below.
        UIResourPath.SetQualityBgGrid(quality_icon, quality);
        // The id range picks the table: 100000 or more goes to Cfgrune, 30001 to 99999 to
        // Cfgequipment, and everything else (30000 included, because the test is strict) to
        // Cfgitem.
        if ((int)itemId >= 100000)
        {
            Cfgrune runeData = Cfgrune.Get((int)itemId);
            if (runeData != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Rune, sp, runeData.Icon.ToString());
                if (name_lbl != null)
                {
                    name_lbl.text = runeData.Name;
                }
                if (selected_name_lbl != null)
                {
                    selected_name_lbl.text = runeData.Name;
                }
                UIResourPath.SetQualityBgGrid(quality_icon, runeData.quality);
            }
            else
            {
                // With no config entry, a default picture is shown, the name labels keep their old
                // text, and the frame stays at the record's quality.
                UIResourPath.SetAllIcon(ResourceType.Rune, sp, ItemSet.defaultEquipPic.ToString());
            }
        }
        else if ((int)itemId > 30000)
        {
            Cfgequipment equipData = Cfgequipment.GetFromDict((int)itemId);
            if (equipData != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Equip, sp, equipData.Icon.ToString());
                if (name_lbl != null)
                {
                    name_lbl.text = equipData.Name;
                }
                if (selected_name_lbl != null)
                {
                    selected_name_lbl.text = equipData.Name;
                }
                UIResourPath.SetQualityBgGrid(quality_icon, equipData.QualityType);
            }
            else
            {
                UIResourPath.SetAllIcon(ResourceType.Equip, sp, ItemSet.defaultEquipPic.ToString());
            }
        }
        else
        {
            Cfgitem itemData = Cfgitem.GetFromDict((int)itemId);
            if (itemData != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, sp, itemData.iconPath.ToString());
                if (name_lbl != null)
                {
                    name_lbl.text = itemData.name;
                }
                if (selected_name_lbl != null)
                {
                    selected_name_lbl.text = itemData.name;
                }
                UIResourPath.SetQualityBgGrid(quality_icon, itemData.quality);
            }
            else
            {
                // Items fall back to the item default picture, while the rune and equipment
                // branches both use the equipment default.
                UIResourPath.SetAllIcon(ResourceType.Item, sp, ItemSet.defaultItemPic.ToString());
            }
        }
    }

    /// <summary>
    /// The tip is anchored on the "Back" child. The same 100000 id threshold as UpdateData
    /// separates rune tips from the general tip panel, which is keyed by the item's unique id.
    /// </summary>
    void OnTips(GameObject go)
    {
        QueryTradeList info = UICustomDataHolder.Get(gameObject).data as QueryTradeList;
        if(info != null)
        {
            if(info.m_itemID >= 100000)
            {
                Singleton<UICommon.BaseTips>.Instance.RuneTipsShow(transform.Find("Back").gameObject, info.m_itemUID);
            }
            else
            {       
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(info.m_itemUID, 100000000UL, transform.Find("Back").gameObject);
            }
        }
    }
}
