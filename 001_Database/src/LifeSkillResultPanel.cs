/*
 * Open reuses an open result panel or opens a new one, then hands SetInfo a copy of the manager's
 * collected items with its experience and level-up flag. SetInfo writes the title, experience and
 * level-up mark and clones one list row per item, using the fields OnUIResLoaded finds under the
 * panel's root.
 */
using System.Collections.Generic;
using Common;
using Database;
using UnityEngine;

/// <summary>
/// What a round of fishing, mining or hunting brought: the items collected (taken from
/// LifeSkillManager when the panel opens, before the manager clears them), the experience gained
/// and whether the skill levelled up. For a hunt, the pool hunted is named.
/// </summary>
public class LifeSkillResultPanel : UIScene
{
    private UILabel m_title;
    private UILabel m_exp;
    private GameObject m_levelUp;
    private Transform m_list;

    public static LifeSkillResultPanel Open(LifeSkillType type, int poolid = 0)
    {
        LifeSkillResultPanel panel = UIManager.Instance.FindUISceneByType<LifeSkillResultPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<LifeSkillResultPanel>("UI/Panel/LifeSkill/LifeSkillResultPanel", true, true);
        }
        if (panel != null)
        {
            LifeSkillManager manager = Singleton<LifeSkillManager>.Instance;
            // A new list is built so the rows keep the items even after the manager's own list is
            // cleared.
            panel.SetInfo(type, poolid, new List<Network.Messages.itemInfo>(manager.getItem), manager.addExp, manager.isLevelUp);
        }
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        Transform offset = rootTransform.Find("Anchor/Offset");
        m_title = offset.Find("Title").GetComponent<UILabel>();
        m_exp = offset.Find("Exp").GetComponent<UILabel>();
        m_levelUp = offset.Find("LevelUp").gameObject;
        m_list = offset.Find("List");
        UIEventListener.Get(offset.Find("ButtonClose").gameObject).onClick = OnClickClose;
    }

    private void SetInfo(LifeSkillType type, int poolid, List<Network.Messages.itemInfo> items, int exp, bool levelUp)
    {
        // A poolid of 0 means no pool. The title then falls back to the skill type's enum name,
        // and it also does so when the id has no row. For example, Open(type) with the default
        // poolid shows type.ToString().
        Cfglifeskill_info pool = poolid == 0 ? null : Cfglifeskill_info.Get(poolid);
        m_title.text = pool != null ? pool.name : type.ToString();
        m_exp.text = exp.ToString();
        m_levelUp.SetActive(levelUp);
        // One row per collected item. An empty list clones no rows, and the item count is only the
        // count sent by the manager.
        CloneItemsForList(m_list, items.Count, (Transform row, int i) =>
        {
            Cfgitem item = Cfgitem.Get(items[i].m_itemID);
            row.Find("Name").GetComponent<UILabel>().text = item == null ? string.Empty : item.name;
            row.Find("Num").GetComponent<UILabel>().text = items[i].m_itemNum.ToString();
        });
    }

    private void OnClickClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
}
