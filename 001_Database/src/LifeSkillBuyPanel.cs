/*
 * Shows the purchasable use-count bundles for one life skill type and lets the player buy one with
 * a wealth currency. Open reuses the existing panel or creates it, stores the type, and rebuilds
 * the rows through InitData. InitData depends on the list and labels that OnUIResLoaded caches.
 * Each row's Buy button carries its config entry as its listener parameter. OnClick_Buy reads that
 * entry back, checks the player's backpack balance, and either asks LifeSkillManager to buy or
 * shows a shortage prompt; in both cases the panel then closes.
 */
using UnityEngine;
using Network.Messages;
using System.Collections.Generic;
using Config;
using Common;
using Common.CommonHelper;

public class LifeSkillBuyPanel : UIScene {

    LifeSkillType m_openType;

    Transform m_list;
    UILabel m_limitCount;
    UILabel m_title;

    #region Base UIScene

    public static LifeSkillBuyPanel Open(LifeSkillType type)
    {
        LifeSkillBuyPanel m = UIManager.Instance.FindUISceneByType<LifeSkillBuyPanel>();
        if (m == null)
        {
            m = UIManager.Instance.OpenScene<LifeSkillBuyPanel>("UI/Panel/LifeSkill/LifeSkillBuyPanel");
        }
        else
        {
            m.gameObject.SetActive(true);
        }
        // The type has to be stored before InitData runs, because it selects both the buy table
        // and the title.
        m.m_openType = type;
        m.InitData();
        return m;
    }
    public static void Close()
    {
        LifeSkillBuyPanel m = UIManager.Instance.FindUISceneByType<LifeSkillBuyPanel>();
        if (m != null)
        {
            UIManager.Instance.CloseScene(m);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        Transform anchor = rootTransform.Find("Offset");
        m_list = anchor.Find("List");
        m_limitCount = anchor.Find("Limit").GetComponent<UILabel>();
        m_title = anchor.Find("Title").GetComponent<UILabel>();

        InitEvent();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    #endregion
    void InitEvent()
    {
        UIEventListener.Get(rootTransform.Find("Offset/Close").gameObject).onClick = OnClick_Close;
    }
    void InitData()
    {
        // Hides every existing row first, so rows left from a previously opened type never remain.
        // For UnDefine the list stays empty and the title is not rewritten.
        PanelTool.HideAllChild(m_list);
        if (m_openType == LifeSkillType.UnDefine)
        {
            return;
        }
        // Judging by how the rows read it, each entry is laid out as [bundle count, wealth use
        // type, cost, product item id].
        int[][] info = Singleton<LifeSkillManager>.Instance.GetBuyArray(m_openType);
        CloneItemsForList(m_list, info.Length, (child, index) =>
        {
            int[] i = info[index];
            // Any entry that does not have exactly four values hides its row instead of showing
            // partial data.
            if (i.Length == 4)
            {
                child.Find("Num").GetComponent<UILabel>().text = "x" + i[0];

                // The cost icon is resolved in steps: use type to wealth type, then to that
                // wealth's item id, then to the item config's icon path.
                Database.Cfgitem itemInfo = Database.Cfgitem.GetFromDict(ItemSet.GetWealthyItemId(RoleDefine.GetWealthTypeOfUseType(i[1])));
                UISprite sprite = child.Find("Cost/Icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, sprite, itemInfo.iconPath.ToString());
                

                child.Find("Cost").GetComponent<UILabel>().text = i[2].ToString();
                itemInfo = Database.Cfgitem.GetFromDict(i[3]);
                sprite = child.Find("Icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, sprite, itemInfo.iconPath.ToString());
                

                UIEventListener.VoidDelegate d = OnClick_Buy;
                UIEventListener e = UIEventListener.Get(child.Find("Buy").gameObject);
                e.onClick = d;
                // Storing the whole entry array here lets OnClick_Buy recover the count, currency
                // and cost without a lookup.
                e.parameter = i;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        });

        m_limitCount.text = "";
        m_title.text = Singleton<LifeSkillManager>.Instance.GetBuyPanelTitle(m_openType);
    }
    #region 按钮回调
    void OnClick_Buy(GameObject go)
    {
        // Example: for the entry {5, t, 100, id}, if the main backpack holds at least 100 of
        // wealth t, the player buys 5 counts with sound 10. Otherwise the insufficient-resources
        // prompt appears with sound 22.
        int[] i = (int[])UIEventListener.Get(go).parameter;
        int itemID = ItemSet.GetWealthyItemId(RoleDefine.GetWealthTypeOfUseType(i[1]));
        if (Goods.BackpackInfoManager.GetItemNum((int)Goods.EBackpackType.Main,(int)RoleDefine.GetWealthTypeOfUseType(i[1]), true) >= i[2])
        {
            Singleton<LifeSkillManager>.Instance.BuyCount(m_openType, i[0]);
            EventSound.play(10);
        }
        else
        {
             Singleton<SinglePanelMgr>.Instance.MessagePanel(
                     MsgType.SystemPrompt,
                    Locale.TextManager.GetText_S(Locale.TextDef.mallsourcelack),
                     null, null, 0, MsgPriority.Low, true, true);  
            EventSound.play(22);
        }
        // Closes after either outcome, so a failed purchase also dismisses the panel.
        Close();
    }
    void OnClick_Close(GameObject go)
    {
        Close();
    }
    #endregion
}
