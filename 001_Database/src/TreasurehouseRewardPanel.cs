using System;
using System.Collections.Generic;
using Common;
using Database;
using MountAndPet;
using Network.Messages;
using UnityEngine;

/// <summary>
/// The draw's rewards: each item with its count, pets the player did not have lit before the
/// draw marked new. "Again" repeats the same kind of draw; closing runs the caller's close action.
/// </summary>
public class TreasurehouseRewardPanel : UIScene
{
    private Transform m_list;
    private GameObject m_againBtn;
    private Action m_again;
    private Action m_onClose;

    /// <summary>
    /// lotteryMsg is the draw request that gave these rewards; petList is the player's pets as
    /// they were before the draw; again is null when the draw can't be repeated from here.
    /// </summary>
    public static TreasurehouseRewardPanel Open(GS2U_lottery_award_items msg, U2GS_lottery_start lotteryMsg, Action again, List<MAPNode> petList, Action onClose)
    {
        TreasurehouseRewardPanel panel = UIManager.Instance.FindUISceneByType<TreasurehouseRewardPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<TreasurehouseRewardPanel>("UI/Panel/Treasurehouse/TreasurehouseRewardPanel", true, true);
        }
        if (panel != null)
        {
            panel.SetInfo(msg, again, petList, onClose);
        }
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        Transform offset = rootTransform.Find("Anchor/Offset");
        m_list = offset.Find("List");
        m_againBtn = offset.Find("AgainBtn").gameObject;
        UIEventListener.Get(m_againBtn).onClick = OnClickAgain;
        UIEventListener.Get(offset.Find("CloseBtn").gameObject).onClick = OnClickClose;
    }

    private void SetInfo(GS2U_lottery_award_items msg, Action again, List<MAPNode> petList, Action onClose)
    {
        m_again = again;
        m_onClose = onClose;
        m_againBtn.SetActive(again != null);
        List<lottery_award_item_info> items = msg == null || msg.m_award_item_list == null ? new List<lottery_award_item_info>() : msg.m_award_item_list;
        CloneItemsForList(m_list, items.Count, (Transform row, int i) =>
        {
            Cfgitem item = Cfgitem.Get((int)items[i].m_itemID);
            row.Find("Name").GetComponent<UILabel>().text = item == null ? string.Empty : item.name;
            row.Find("Num").GetComponent<UILabel>().text = items[i].m_itemNumber.ToString();
            row.Find("New").gameObject.SetActive(IsNewPet(item, petList));
        });
    }

    /// <summary>
    /// A pet item (type 7, its useParam1 the pet) is new when that pet was not lit before the draw.
    /// </summary>
    private static bool IsNewPet(Cfgitem item, List<MAPNode> petList)
    {
        if (item == null || item.itemType != 7)
        {
            return false;
        }
        return petList == null || petList.Find((MAPNode node) => node.ID == item.useParam1 && node.IsLight) == null;
    }

    private void OnClickAgain(GameObject go)
    {
        Action again = m_again;
        UIManager.Instance.CloseScene(this);
        if (again != null)
        {
            again();
        }
    }

    private void OnClickClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    protected override void OnPreDestroy()
    {
        if (m_onClose != null)
        {
            m_onClose();
        }
    }
}
