/*
 * Shows the rewards of a guild donation task in a popup. The static Open stores the reward list
 * and task in static fields before finding or opening the scene. A newly loaded panel reads them
 * in OnUIResLoaded, while an already open one is reactivated and redrawn directly. ShowReward
 * turns each reward's count into a per-unit amount by dividing it by the task's target_conf[1]. It
 * lists only rewards whose amount is nonzero and whose item exists.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;
using Database;

public class GuildLoopTaskGetRewardPanel : UIScene
{

    GameObject rewardClose;

    GameObject rewardTmp;
    UIGrid rewardGrid;

    /// <summary>
    /// Static so that Open can hand data to a panel whose resources are not loaded yet; each call
    /// to Open overwrites them.
    /// </summary>
    static List<CfgguildDonation_reward.Donation_reward> rewards;
    static Cfgtask task;

    public static GuildLoopTaskGetRewardPanel Open(List<CfgguildDonation_reward.Donation_reward> _rewards, Cfgtask _task)
    {
        rewards = _rewards;
        task = _task;
        GuildLoopTaskGetRewardPanel panel = UIManager.Instance.FindUISceneByType<GuildLoopTaskGetRewardPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<GuildLoopTaskGetRewardPanel>("UI/Panel/Guild/GuildLoopTaskGetRewardPanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
            // rewardGrid is only set in OnUIResLoaded, so an existing panel that has not finished
            // loading is not drawn here; its own setup draws it.
            if (panel.rewardGrid != null && rewards != null && task != null)
            {
                panel.ShowReward(rewards, task);
            }
        }
        return panel;
    }


    public static void Close()
    {
        GuildLoopTaskGetRewardPanel panel = UIManager.Instance.FindUISceneByType<GuildLoopTaskGetRewardPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }


    protected override void OnUIResLoaded()
    {
        rewardClose = rootTransform.Find("close").gameObject;
        // Both the mask and the close button close the scene.
        UIEventListener.Get(rootTransform.Find("mask").gameObject).onClick = UIEventListener.Get(rewardClose).onClick = (GameObject o) => { Close(); };
        rewardTmp = rootTransform.Find("tmp").gameObject;
        rewardGrid = rootTransform.Find("panel/grid").GetComponent<UIGrid>();
        if (rewards != null && task != null)
        {
            ShowReward(rewards, task);
        }
    }

    void ShowReward(List<CfgguildDonation_reward.Donation_reward> rewards, Cfgtask task)
    {
        Cfgitem cfg = null;
        Transform t = null;
        int rewardCount = 0;
        int id = 0;
        for (int i = 0; i < rewardGrid.transform.childCount; i++)
        {
            rewardGrid.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < rewards.Count; i++)
        {
            // Integer division: a count of 10 with target_conf[1] of 3 gives 3, and any count
            // below the divisor gives 0, which skips the reward.
            rewardCount = rewards[i].count / task.target_conf[1];
            if (rewardCount == 0)
            {
                continue;
            }
            // Rewards of type 1 carry an item ID directly; other types carry a WealthType that
            // ItemSet maps to its item ID.
            id = rewards[i].type == 1 ? rewards[i].id : ItemSet.GetWealthyItemId((WealthType)rewards[i].id);
            cfg = Cfgitem.Get(id);
            if (cfg == null)
            {
                continue;
            }
            // Rows are named by reward index, so skipped rewards leave gaps in the indices. Rows
            // left over from an earlier list were hidden above.
            t = rewardGrid.transform.Find(i.ToString());
            if (t == null)
            {
                t = NGUITools.AddChild(rewardGrid.gameObject, rewardTmp).transform;
                t.name = i.ToString();
            }
            t.gameObject.SetActive(true);
            Goods.ItemInfo info = new Goods.ItemInfo();
            info.m_id = (uint)id;
            GameObject item = t.Find("item").gameObject;
            UICustomDataHolder.Get(item).data = info;
            UIEventListener.Get(item).onClick = ClickItem;

            UIResourPath.SetAllIcon(ResourceType.Item, t.Find("item/icon").GetComponent<UISprite>(), "" + cfg.iconPath);
            t.Find("item/num").GetComponent<UILabel>().text = rewardCount.ToString();
        }


        rewardGrid.Reposition();
    }


    /// <summary>
    /// Always shows item tips, since every reward here has been resolved to an item ID.
    /// </summary>
    void ClickItem(GameObject obj)
    {
        Goods.GoodsInfoBase info = UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;
        if (info != null)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, obj);
        }
    }
}
