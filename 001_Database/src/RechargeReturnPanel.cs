/*
 * Shows a recharge-return panel with a message and one bound reward item. Open reactivates an
 * existing instance or else loads the prefab. OnUIResLoaded finds the child widgets, loads the
 * goods node template, wires the buttons, and then calls InitPanel to fill in the text and clone
 * the item node. The return button sends a request message and closes the panel; the later button
 * only closes it.
 */
using Common;
using Goods;
using Locale;
using Network;
using Network.Messages;
using System;
using UnityEngine;

class RechargeReturnPanel : UIScene
{
    GameObject m_return;
    GameObject m_later;
    GameObject m_extraPos;
    UILabel m_text;

    private UnityEngine.Object m_node;

    public static RechargeReturnPanel Open()
    {
        RechargeReturnPanel scene = UIManager.Instance.FindUISceneByType<RechargeReturnPanel>();
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<RechargeReturnPanel>("UI/Panel/Shop/RechargeReturn");
        }
        else
        {
            scene.rootGameObject.SetActive(true);
        }

        return scene;
    }

    public static void Close()
    {
        // Does nothing when no instance is open.
        RechargeReturnPanel srp = UIManager.Instance.FindUISceneByType<RechargeReturnPanel>();
        if (srp != null)
        {
            srp.OnClose();
        }
    }

    protected override void OnUIResLoaded()
    {
        m_text = rootTransform.FindChild("Anchor/Text").GetComponent<UILabel>();
        m_return = rootTransform.FindChild("Anchor/Return").gameObject;
        m_later = rootTransform.FindChild("Anchor/Later").gameObject;
        m_extraPos = rootTransform.FindChild("Anchor/Extra/Pos").gameObject;

        // GoodsNodeInfo is added to the loaded template so that each clone made by Instantiate in
        // InitPanel carries it, and the GetComponent call there finds it.
        m_node = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PlayerInfoPanel/GoodsNode");
        (m_node as GameObject).AddComponent<GoodsNodeInfo>();

        UIEventListener.Get(m_return).onClick = OnClickReturn;
        UIEventListener.Get(m_later).onClick = OnClickClose;

        InitPanel();
    }

    void InitPanel()
    {
        // The reward item id comes from the global setup key pre_recharge, and the role's total
        // and name fill the two format slots of the localized text.
        int itemId = Database.Cfgglobalsetup.GetInt("pre_recharge");
        int totalCount = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_PreRecharge);
        string roleName = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
        m_text.text = string.Format(TextManager.GetText_S(TextDef.recharge_return), totalCount, roleName);

        GameObject itemNode = GameObject.Instantiate(m_node) as GameObject;
        itemNode.transform.parent = m_extraPos.transform;
        itemNode.transform.localPosition = UnityEngine.Vector3.zero;
        itemNode.transform.localScale = UnityEngine.Vector3.one;
        ItemInfo item = new ItemInfo();
        item.m_id = (uint)itemId;
        item.isBind = true;

        // OnSelected reads this data back as GoodsInfoBase and opens the item tips with its id; if
        // the cast gives null, no tips appear.
        UICustomDataHolder.Get(itemNode).data = item;
        UIEventListener.Get(itemNode).onClick = OnSelected;
        GoodsNodeInfo goodsInfo = itemNode.GetComponent<GoodsNodeInfo>();
        if (goodsInfo != null)
        {
            goodsInfo.UpdateData(null, null);
        }
    }

    void OnClose()
    {
        UIManager.Instance.CloseScene(this);
    }

    void OnClickReturn(GameObject go)
    {
        U2GS_RechargeGettingEvent msg = new U2GS_RechargeGettingEvent();
        msg.m_type = 10;
        msg.m_grade = 10;

        // The panel closes straight after sending, without waiting for a reply.
        Networker.Instance.SendMessage(msg);

        OnClose();
    }

    void OnClickClose(GameObject go)
    {
        OnClose();
    }

    void OnSelected(GameObject go)
    {
        if (go != null)
        {
            GoodsInfoBase info = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (info != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go);
            }
        }
    }
}
