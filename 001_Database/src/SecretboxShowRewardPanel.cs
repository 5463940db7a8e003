/*
 * Lists the star-moon box rewards in four groups. OnUIResLoaded finds the four group roots and the
 * scroll view and calls InitPanel, which splits every Cfgstarmoonbox row by its jackpot value into
 * four lists and hands each list to UpdateData. UpdateData lays out up to ten icons per group in
 * two rows of five, and showRewardItemList builds each icon as an item, equipment or rune. Item
 * icons open a tip through OnSelected.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using Common;

public class SecretboxShowRewardPanel : UIScene
{
    Transform m_RewardShow_0;
    Transform m_RewardShow_1;
    Transform m_RewardShow_2;
    Transform m_RewardShow_3;
    UIScrollView m_ScrollView;
    /// <summary>
    /// X position of the first icon in each row; each following icon is 100 units further right.
    /// </summary>
    float m_x = -155f;

    public static SecretboxShowRewardPanel Open()
    {
        SecretboxShowRewardPanel panel = Common.UIManager.Instance.FindUISceneByType<SecretboxShowRewardPanel>(false);

        if (panel == null)
            panel = Common.UIManager.Instance.OpenScene<SecretboxShowRewardPanel>("UI/Panel/Secretbox/SecretboxShowRewardPanel", true, true);
        else
            panel.gameObject.SetActive(true);

        return panel;
    }
    protected override void OnUIResLoaded()
    {
        m_ScrollView = rootTransform.Find("rewardDragRoot").GetComponent<UIScrollView>();
        m_RewardShow_0 = rootTransform.Find("rewardDragRoot/RewardShow_0");
        m_RewardShow_1 = rootTransform.Find("rewardDragRoot/RewardShow_1");
        m_RewardShow_2 = rootTransform.Find("rewardDragRoot/RewardShow_2");
        m_RewardShow_3 = rootTransform.Find("rewardDragRoot/RewardShow_3");

        UIEventListener.Get(rootTransform.FindChild("CloseBtn").gameObject).onClick =
        (GameObject _go) =>
        {
            Common.UIManager.Instance.CloseScene(this, true);
        };
        InitPanel();
    }
    private void InitPanel()
    {
        Database.Cfgstarmoonbox[] star_moonBbox = Database.Cfgstarmoonbox.GetAll();
        List<int> idlist1 = new List<int>();
        List<int> idlist2 = new List<int>();
        List<int> idlist3 = new List<int>();
        List<int> idlist4 = new List<int>();
        // Only jackpot values 1 to 4 are kept, in config order, so rows with any other value are
        // not shown.
        for (int i = 0; i < star_moonBbox.Length; i++)
        {
            if (star_moonBbox[i].jackpot == 1)
            {
                idlist1.Add(star_moonBbox[i].item);
            }
            else if (star_moonBbox[i].jackpot == 2)
            {
                idlist2.Add(star_moonBbox[i].item);
            }
            else if (star_moonBbox[i].jackpot == 3)
            {
                idlist3.Add(star_moonBbox[i].item);
            }
            else if (star_moonBbox[i].jackpot == 4)
            {
                idlist4.Add(star_moonBbox[i].item);
            }
        }

        UpdateData(m_RewardShow_0, idlist1, m_x);
        UpdateData(m_RewardShow_1, idlist2, m_x);
        UpdateData(m_RewardShow_2, idlist3, m_x);
        UpdateData(m_RewardShow_3, idlist4, m_x);
    }
    void UpdateData(Transform rewardShow, List<int> idlist,float start = 0f)
    {
        // An empty group leaves its row untouched.
        if (idlist.Count <= 0)
        {
            return;
        }
        int shownCount;
        Transform rewardShowTrans = rewardShow.Find("rewardShow");
        // Each group shows at most ten icons: indexes 0 to 4 sit on the row at y -3 and indexes 5
        // to 9 on the row at y -93. With start -155, index 7 lands at x -155 + 2×100 = 45.
        shownCount = Mathf.Min(idlist.Count, 10);
        for (int i = 0; i < shownCount; i++)
        {
            Vector3 pos = Vector3.zero;
            if (i < 5)
            {
                pos = new Vector3(start + i * 100, -3f, 0f);
            }
            else 
            {
                pos = new Vector3(start + (i-5) * 100, -93f, 0f);
            }
            showRewardItemList(rewardShowTrans, idlist[i], 1, pos);
        }
    }
    void showRewardItemList(Transform parent, int itemID, int count, Vector3 pos)
    {
        Database.Cfgitem cfgItem = null;
        Database.Cfgequipment cfgEquip = null;
        GameObject iTem = null;

        // Here info only carries the id that is stored on item icons.
        Goods.GoodsInfoBase info = new Goods.ItemInfo();
        info.m_id = (uint)itemID;
        info.isBind = true;
        info.m_count = (uint)count;

        // Ids below 30000 are looked up as items and the rest as equipment; an id that yields
        // neither falls through to the rune check.
        bool isItem = itemID < 30000;
        //ITEM类型
        if (isItem)
        {
            cfgItem = Cfgitem.GetFromDict(itemID);
        }
        if (isItem && cfgItem != null)
        {
            iTem = ItemSet.SetItem(parent.gameObject, cfgItem, (uint)count, true, false);
        }

        //EQUIP类型
        if (!isItem)
        {
            cfgEquip = Cfgequipment.GetFromDict(itemID);
            if (cfgEquip != null)
            {
                iTem = ItemSet.SetEquip(parent.gameObject, cfgEquip.ID, false, true, cfgEquip.QualityType, false);
            }
        }
        if (iTem == null)
        {
            Cfgrune cfgRune = Cfgrune.Get(itemID);
            if (cfgRune != null)
            {
                iTem = ItemSet.SetRune(parent.gameObject, cfgRune.ID, false, true, cfgRune.quality);
            }
            // Returns right after the rune check whether or not a rune was built, so a rune icon
            // skips the scroll, position and collider setup below.
            return;
        }
        // Lets a drag that starts on an icon scroll the reward list.
        UIDragScrollView dragView = iTem.AddComponent<UIDragScrollView>();
        dragView.scrollView = m_ScrollView;
        iTem.gameObject.name = itemID.ToString();
        iTem.transform.localScale = Vector3.one;
        iTem.transform.position = Vector3.zero;
        iTem.transform.localPosition = pos;
        // A 100 by 100 collider lets the icon receive clicks and drags and matches the 100-unit
        // spacing.
        BoxCollider coll = iTem.AddComponent<BoxCollider>();
        coll.size = new Vector3(100, 100, 0);
        // Only item icons store their id and get the tip click; equipment icons are shown without
        // one.
        if (isItem)
        {
            Common.UICustomDataHolder.Get(iTem.gameObject).data = (int)info.m_id;
            UIEventListener.Get(iTem.gameObject).onClick = OnSelected;
            GoodsNodeInfo goods = iTem.GetComponent<GoodsNodeInfo>();
            if (goods != null)
            {
                
                goods.UpdateData(null, null);
            }
        }
    }
    void OnSelected(GameObject go)
    {
        if (go != null)
        {
            // Reads the id stored by showRewardItemList, and ids that are not positive show no
            // tip.
            int itemID = (int)Common.UICustomDataHolder.Get(go).data;
            if (itemID > 0)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemID, go, true, null, null, null,true);
            }
        }
    }
}
