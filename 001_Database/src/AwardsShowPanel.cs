/*
 * Shows a preview of one day's seven-day-aim rewards. Open finds or opens the scene, stores the
 * config rows in m_showItem and calls InitPanel. InitPanel sends each row, by its preview value,
 * to one of four slot transforms filled by OnUIResLoaded, and showRewardItemList builds one item
 * per coin or item reward under that slot. InitPanel indexes those slot lists, so OnUIResLoaded
 * has to have filled them first. Clicking the root, the background or the close button closes the
 * scene.
 */
using Common;
using Network;
using System;
using System.Collections.Generic;
using Database;
using UnityEngine;

public class AwardsShowPanel : UIScene
{
    /// <summary>
    /// m_loginReward holds one slot and m_achieveReward three; InitPanel picks them by index, so
    /// their order matters.
    /// </summary>
    private List<Transform> m_loginReward = new List<Transform>();
    private List<Transform> m_achieveReward = new List<Transform>();
    UILabel m_title;
    UILabel m_title_0;
    UILabel m_title_1;
    List<Cfgseven_day_aim> m_showItem = new List<Cfgseven_day_aim>();
    /// <summary>
    /// Finds an existing instance and reactivates it, or opens a new one. Either way it replaces
    /// the rows and runs InitPanel again.
    /// </summary>
    public static AwardsShowPanel Open(List<Cfgseven_day_aim> showItem)
    {
        AwardsShowPanel panel = UIManager.Instance.FindUISceneByType<AwardsShowPanel>();
        if (panel == null)

            panel = UIManager.Instance.OpenScene<AwardsShowPanel>("UI/Panel/ThirtyDaysLandingPanel/AwardsShowPanel", true);
        else
        {
            panel.gameObject.SetActive(true);
        }
        // This has to be assigned before InitPanel, which reads it.
        panel.m_showItem = showItem;
        panel.InitPanel();
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        m_loginReward.Add(rootTransform.Find("loginRewardShow/rewardShow/item_0"));
        m_achieveReward.Add(rootTransform.Find("achiveRewardShow/rewardShow/item_0"));
        m_achieveReward.Add(rootTransform.Find("achiveRewardShow/rewardShow/item_1"));
        m_achieveReward.Add(rootTransform.Find("achiveRewardShow/rewardShow/item_2"));
        m_title_0 = rootTransform.Find("loginRewardShow").GetComponent<UILabel>();
        m_title_0.text = Locale.TextManager.GetText_S(Locale.TextDef.day_aim_loginPreview);
        m_title_1 = rootTransform.Find("achiveRewardShow").GetComponent<UILabel>();
        m_title_1.text = Locale.TextManager.GetText_S(Locale.TextDef.achievement_text);
        m_title = rootTransform.Find("title").GetComponent<UILabel>();
        UIEventListener.Get(rootGameObject).onClick += ClosePanel;
        UIEventListener.Get(rootTransform.FindChild("BG").gameObject).onClick += ClosePanel;
        UIEventListener.Get(rootTransform.FindChild("CloseBtn").gameObject).onClick = delegate (GameObject _go)
        {
            UIManager.Instance.CloseScene(this);
        };
    }

    private void ClosePanel(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    void InitPanel()
    {
        // An empty list leaves the title and slots as they are, and this check also guards the
        // m_showItem[0] read below.
        if (m_showItem.Count <= 0)
        {
            return;
        }
        // Only the first row's day fills the title. For example, rows for day 3 put 3 into the
        // formatted text.
        m_title.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.day_aim_dayPreview), m_showItem[0].day);
        // i is the position within a slot. It restarts at 0 for each row, so coins come first and
        // items continue after them. For example, 2 coins and 1 item give positions 0, 1 and 2.
        int j = 0;
        int i = 0;
        for (j = 0; j < m_showItem.Count; j++)
        {
            if (m_showItem[j].preview == 1)//登陆礼包
            {
                i = 0;
                for (int k = 0; k < m_showItem[j].rewardCoin.Length; k++)
                {
                    // Each rewardCoin entry is a pair of coin type and amount, and getCoinItemId
                    // turns the type into an item id. Each rewardItem entry below is a pair of
                    // item id and count.
                    showRewardItemList(m_loginReward[0], Singleton<ThirtyDaysLandingManager>.Instance.getCoinItemId(m_showItem[j].rewardCoin[k][0]), (uint)m_showItem[j].rewardCoin[k][1], i);
                    i++;
                }

                for (int k = 0; k < m_showItem[j].rewardItem.Length; k++)
                {
                    showRewardItemList(m_loginReward[0], m_showItem[j].rewardItem[k][0], (uint)m_showItem[j].rewardItem[k][1], i);
                    i++;
                }
            }
            else if (m_showItem[j].preview == 2)//成就奖励
            {
                i = 0;
                for (int k = 0; k < m_showItem[j].rewardCoin.Length; k++)
                {
                    showRewardItemList(m_achieveReward[0], Singleton<ThirtyDaysLandingManager>.Instance.getCoinItemId(m_showItem[j].rewardCoin[k][0]), (uint)m_showItem[j].rewardCoin[k][1], i);
                    i++;
                }

                for (int k = 0; k < m_showItem[j].rewardItem.Length; k++)
                {
                    showRewardItemList(m_achieveReward[0], m_showItem[j].rewardItem[k][0], (uint)m_showItem[j].rewardItem[k][1], i);
                    i++;
                }
            }
            else if (m_showItem[j].preview == 3)//成就奖励
            {
                i = 0;
                for (int k = 0; k < m_showItem[j].rewardCoin.Length; k++)
                {
                    showRewardItemList(m_achieveReward[1], Singleton<ThirtyDaysLandingManager>.Instance.getCoinItemId(m_showItem[j].rewardCoin[k][0]), (uint)m_showItem[j].rewardCoin[k][1], i);
                    i++;
                }

                for (int k = 0; k < m_showItem[j].rewardItem.Length; k++)
                {
                    showRewardItemList(m_achieveReward[1], m_showItem[j].rewardItem[k][0], (uint)m_showItem[j].rewardItem[k][1], i);
                    i++;
                }
            }
            else if (m_showItem[j].preview == 4)//成就奖励
            {
                i = 0;
                for (int k = 0; k < m_showItem[j].rewardCoin.Length; k++)
                {
                    showRewardItemList(m_achieveReward[2], Singleton<ThirtyDaysLandingManager>.Instance.getCoinItemId(m_showItem[j].rewardCoin[k][0]), (uint)m_showItem[j].rewardCoin[k][1], i);
                    i++;
                }

                for (int k = 0; k < m_showItem[j].rewardItem.Length; k++)
                {
                    showRewardItemList(m_achieveReward[2], m_showItem[j].rewardItem[k][0], (uint)m_showItem[j].rewardItem[k][1], i);
                    i++;
                }
            }
        }
    }
    
    /// <summary>
    /// Only ids below 30000 are looked up. For any other id, or one with no config, nothing is
    /// created and the method returns. The item is placed at y = index * 100, and its Num label is
    /// reused to show the config name.
    /// </summary>
    private void showRewardItemList(Transform parent, int itemID, uint num, int index=0)
    {
        Cfgitem cfg = null;
        GameObject item = null;
        bool b = itemID < 30000;
        if (b)
        {
            cfg = Cfgitem.GetFromDict(itemID);
        }
        if (b && cfg != null)
        {
            item = ItemSet.SetItem(parent.gameObject, cfg, num, true); 
        }

        if (cfg == null)
        {
            return;
        }
        // cfg is non-null here only when the lookup ran and SetItem created item.
        item.gameObject.name = (itemID).ToString();
        item.transform.localScale = Vector3.one;
        // For example, index 2 gives a local position of (0, 200, 0).
        item.transform.localPosition = new Vector3(0, index*100, 0);
        UILabel name = item.transform.Find("Num").GetComponent<UILabel>();
        item.transform.Find("Num").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
        name.enabled = true;
        name.color = Color.white;
        name.effectStyle = UILabel.Effect.None;
        name.overflowMethod = UILabel.Overflow.ResizeFreely;
        // The bracketed prefix is an NGUI colour tag applied to the item name.
        name.text = "[737373]" + cfg.name;
        Vector3 pos = name.transform.localPosition;
        // Moves the label 30 units below its position in the item prefab.
        name.transform.localPosition = new Vector3(0, pos.y - 30, pos.z);
    }
}
