/*
 * Builds a grid of exchange entries from a list of ExchangeResource records. SetInfo stores the
 * list, and Initialize caches the template's child widgets. UpdateAll then drops entries by shop
 * config, player level and career, fills the template through SetItem for each remaining entry,
 * and clones it into a grid. Each clone carries its Cfgsourceshop in a PassData holder, which
 * GetClickItem reads back on a click so the selection marker can move and the panel can show the
 * entry. clickObj holds the current selection shared by OnEnable, ShowCurrentItem and UpdateOne,
 * and a static id on the panel can preselect one entry once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Common;
using Database;
using Goods;

using Network;
using Network.Messages;

/// <summary>
/// 资源兑换单项.
/// </summary>
public class ResExchangeItem : MonoBehaviour
{
    /// <summary>
    /// Template row; SetItem writes into it and every grid clone copies its state at that moment.
    /// </summary>
    public GameObject targetItem = null;
    /// <summary>
    /// 列数.
    /// </summary>
    public int maxColumns = 4;
    /// <summary>
    /// 间隔.
    /// </summary>
    public int spacing = 300;
    /// <summary>
    /// 填充.
    /// </summary>
    public int padding = 100;

    /// <summary>
    /// Currently selected clone; the first clone by default, or the one requested through the
    /// panel's static id.
    /// </summary>
    public GameObject clickObj = null;
    int curGroup;

    

    UISprite m_icon; //图片
    UISprite m_quality; //品质图片
    UISprite m_qualityBg;//品质背景
    UILabel m_name; //名称
    UILabel m_price1;//价格
    UILabel m_price2;//价格2
    UISprite m_priceIcon1;
    UISprite m_priceIcon2;

    GameObject m_hideBg;

    private ResExchangePanel resExchangePanel;
    /// <summary>
    /// UpdateAll's selection branch, both click handlers and UpdateOne dereference this panel, so
    /// it has to be assigned before SetInfo or any click.
    /// </summary>
    public ResExchangePanel SetNPCShopPanel { set { resExchangePanel = value; } }

    List<ExchangeResource> props;

    /// <summary>
    /// Does nothing until SetInfo has supplied a list.
    /// </summary>
    public void ShowCurrentItem()
    {
        if (props != null)
        {
            OnClick_Item(clickObj);
        }    
    }



    void OnEnable()
    {
        if (props != null)
        {
            if (resExchangePanel != null)
            { resExchangePanel.GetDragPanel().GetComponent<UIScrollView>().disableDragIfFits = transform.childCount < 8; }
            OnClick_Item(clickObj);
        }
    }


    GameObject isPiece;
    public void Initialize()
    {
        GetComponent();
        if (targetItem != null)
        {
            targetItem.SetActive(true);
            // Hides the template's selection marker so that clones start unselected.
            ItemManagement.GetSelectObj(targetItem.transform).SetActive(false);
            UpdateAll();
        }
    }

    private void UpdateAll()
    {
        int nCount = 0;
        int career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
        for (int i = 0; i < props.Count; i++)
        {
            Cfgsourceshop cfgsource = Cfgsourceshop.Get((int)props[i].m_id);
            if (cfgsource == null) { continue; }
            // Entries missing from the shop config, above the player's level or not matching the
            // career get no clone and don't advance nCount, so the grid has no gaps.
            if (!(ItemCheck.GetLevel >= cfgsource.openlv && cfgsource.CheckCareer(career))) { continue; }
            PassData passData = new PassData { id = cfgsource.id, attachedData = cfgsource };
            SetItem(targetItem, cfgsource);
            GameObject go = NGUITools.AddChild(gameObject, targetItem);
            UICustomDataHolder.Get(go).data = passData;
            UIEventListener.Get(go).onClick += OnClick_item_ShowPetHandler;
            go.name = Convert.ToString(cfgsource.itemid);
            // Example with maxColumns 4, spacing 300, padding 100 and nCount 5: x = 5 % 4 * 300 =
            // 300; y = -5 / 4 * 100 = -1 * 100 = -100, so row two, column two.
            go.transform.localPosition = new Vector3(nCount % maxColumns * spacing, -nCount / maxColumns * padding, 0);
            if (nCount == 0) { clickObj = go; }
            nCount++;
        }

        // One-shot preselection: the id is reset to 0 after the search, whether or not a match was
        // found.
        if (ResExchangePanel.m_openSelectItemID != 0)
        {
            for (int i = 0; i < props.Count; i++)
            {
                if (ResExchangePanel.m_openSelectItemID == props[i].m_itemID)
                {
                    // Clones are named after the item id, so the clone is looked up by name; an
                    // entry skipped by the config, level or career filter above has no clone.
                    Transform target = transform.Find(props[i].m_itemID.ToString());
                    if (target == null) { break; }
                    // Fraction is ceil((i+1)/2) over half the list size. For i = 2 and 10 entries:
                    // 3/2 = 1, plus 1 for the odd remainder, gives 2, and 2 / 5 = 0.4.
                    float m_drgAmount = (float)((i + 1) / 2 + ((i + 1) % 2 == 0 ? 0 : 1)) / (float)(props.Count / 2);
                    resExchangePanel.SetPanelDrgAmount(0f, m_drgAmount);
                    clickObj = target.gameObject;
                    GameObject selected = clickObj.transform.Find("Selected").gameObject;
                    selected.SetActive(true);
                    TweenScale selectedTweenScale = selected.GetComponent<TweenScale>();
                    selectedTweenScale.enabled = true;
                    selectedTweenScale.Play(true);
                    // After 1.6 seconds the pulse is reversed and the scale reset. The guard skips
                    // this if the panel has closed or the tween object has been destroyed.
                    TimerUtil.SetTimeOut(1.6f, () => {
                        if (resExchangePanel.hasClosed || selectedTweenScale == null) { return; }
                        selectedTweenScale.Play(false);
                        selectedTweenScale.enabled = false;
                        selectedTweenScale.transform.localScale = Vector3.one;
                    });
                    break;
                }
            }
            { ResExchangePanel.m_openSelectItemID = 0; }
        }
    }


    /// <summary>
    /// 点击物品.
    /// </summary>
    /// <param name="go">物品.</param>
    private void OnClick_item_ShowPetHandler(GameObject go)
    {
        // A null sender leaves the current selection untouched.
        if (go == null)
        {
            return;
        }

        if (clickObj != null)
        {
            ItemManagement.GetSelectObj(clickObj.transform).SetActive(false);
        }

        clickObj = go;
        ItemManagement.GetSelectObj(go.transform).SetActive(true);

        // The panel is only updated while this grid object is itself active; the marker moves
        // either way.
        if (this.gameObject.activeSelf)
        {
            Cfgsourceshop cfgsource = GetClickItem(go);
            if (cfgsource != null)
            {
                //显示信息.
                resExchangePanel.ShowPropInfo(cfgsource);

                Cfgitem cfgitem = Cfgitem.GetFromDict(cfgsource.itemid);
            }
        }
    }

    /// <summary>
    /// 点击.物品选中并显示信息
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Item(GameObject go)
    {
        // Same selection move as the click handler, but the config goes to the panel even when
        // GetClickItem returns null.
        if (go == null)
        {
            return;
        }



        if (clickObj != null)
        {
            ItemManagement.GetSelectObj(clickObj.transform).SetActive(false);
        }

        clickObj = go;
        ItemManagement.GetSelectObj(go.transform).SetActive(true);


        if (this.gameObject.activeSelf)
        {
            Cfgsourceshop cfgsource = GetClickItem(go);
            

            //显示信息.
            resExchangePanel.ShowPropInfo(cfgsource);
        }
    }

    void SetItem(GameObject go, Cfgsourceshop info)
    {
        // Looks the id up as a general item first and as equipment only when no item matches. If
        // neither matches, the name and icon keep the previous entry's values.
        Cfgitem cfgitem = Cfgitem.GetFromDict(info.itemid);
        if (cfgitem != null)
        {
            m_name.text = cfgitem.name;
            m_name.color = GoodsValue.GetColor(cfgitem.quality);
            UIResourPath.SetQualityBgGrid(m_quality, cfgitem.quality);
            UIResourPath.SetAllIcon(ResourceType.Item, m_icon, cfgitem.iconPath.ToString());
            // The piece badge shows only for items of the pet-piece type; it is off for equipment.
            isPiece.SetActive(cfgitem.itemType == (int)ItemTypeDefine.PetPiece);
        }
        else
        {
            
            isPiece.SetActive(false);
            Cfgequipment cfgequipment = Cfgequipment.GetFromDict(info.itemid);
            if (cfgequipment != null)
            {
                m_name.text = cfgequipment.Name;
                m_name.color = GoodsValue.GetColor(cfgequipment.QualityType);
                // The equipment branch takes its quality frame from the shop entry, while the name
                // colour comes from the equipment config.
                UIResourPath.SetQualityBgGrid(m_quality, info.Quality);
                UIResourPath.SetAllIcon(ResourceType.Equip, m_icon, cfgequipment.Icon.ToString());
            }
        }
        
        int priceCount = info.payItem.Length;
        m_price2.gameObject.SetActive(false);
        // The cover is shown once the remaining exchange count reaches zero or less.
        m_hideBg.SetActive(EquipResolveManager.Instance.GetRemainCount(info) <= 0);
        for (int i = 0; i < priceCount; i++)
        {
            UISprite priceIcon = m_priceIcon1;
            UILabel priceLabel = m_price1;
            // Each payItem row is [item id, amount]. A non-positive id is negated and read as a
            // WealthType, then mapped to that currency's item id.
            int itemId = info.payItem[i][0];
            // Row 1 fills the second price slot and is shown only if its amount is above zero;
            // every other row writes into the first slot.
            if (i == 1)
            {
                priceIcon = m_priceIcon2;
                priceLabel = m_price2;
                m_price2.gameObject.SetActive(info.payItem[i][1] > 0);
            }
            Cfgitem cfgitemPay = Cfgitem.GetFromDict(itemId > 0 ? itemId : ItemSet.GetWealthyItemId((WealthType)(-itemId)));
            if (cfgitemPay != null)
            {
                UICustomDataHolder.Get(priceIcon.gameObject).data = cfgitemPay;
                UIResourPath.SetAllIcon(ResourceType.Item, priceIcon, cfgitemPay.iconPath.ToString());
            }
            priceLabel.text = info.payItem[i][1].ToString();
        }
    }

    /// <summary>
    /// 组件对象获取.
    /// </summary>
    void GetComponent()
    {
        // All lookups are relative to the template, so the cached widgets belong to the template
        // and not to any clone.
        Transform parent = targetItem.transform;
        m_icon = parent.FindChild("Pic").GetComponent<UISprite>();
        m_quality = parent.FindChild("Pic/Quality").GetComponent<UISprite>();
        m_qualityBg = parent.FindChild("Pic/QualityBG").GetComponent<UISprite>();
        m_name = parent.FindChild("Name").GetComponent<UILabel>();
        m_price1 = parent.FindChild("Price1").GetComponent<UILabel>();
        m_price2 = parent.FindChild("Price2").GetComponent<UILabel>();
        m_priceIcon1 = parent.FindChild("Price1/BG").GetComponent<UISprite>();
        m_priceIcon2 = parent.FindChild("Price2/BG").GetComponent<UISprite>();
        m_hideBg = parent.FindChild("HideBG").gameObject;
        isPiece = parent.FindChild("Pic/isPiece").gameObject;
    }

    class PassData
    {
        public int id;
        public int specialCode;
        public object attachedData;
    }

    /// <summary>
    /// 获取所点击物品信息.
    /// </summary>
    /// <param name="sender"></param>
    /// <returns></returns>
    Cfgsourceshop GetClickItem(GameObject sender)
    {
        // Returns the shop config attached in UpdateAll, or null when the sender carries no
        // PassData or a different payload.
        PassData passData = UICustomDataHolder.Get(sender).data as PassData;
        if (passData != null)
        {
            Cfgsourceshop cfgsource = passData.attachedData as Cfgsourceshop;
            if (cfgsource != null)
            {
                return cfgsource;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the grid straight away; calling it again adds a second set of clones next to any that
    /// exist already.
    /// </summary>
    public void SetInfo(List<ExchangeResource> item, int group)
    {
        curGroup = group;
        props = item;
        Initialize();
    }

    /// <summary>
    /// 更新一条
    /// </summary>
    /// <param name="info"></param>
    public void UpdateOne(ExchangeResource info)
    {
        // Replaces the stored record with the same m_id; if there is no match the list stays as it
        // was.
        for (int i = 0; i < props.Count; i++)
        {
            if (props[i].m_id == info.m_id)
            {
                props[i] = info;
                break;
            }
        }
        var obj = Cfgsourceshop.Get((int)info.m_id);
        resExchangePanel.ShowPropInfo(obj);
        // Only the selected clone's sold-out cover is refreshed, matched by comparing its name
        // with the updated item id.
        if (info.m_itemID.ToString() == clickObj.name)
        {
            clickObj.transform.FindChild("HideBG").gameObject.SetActive(EquipResolveManager.Instance.GetRemainCount(obj) <= 0);
        }
    }
}
