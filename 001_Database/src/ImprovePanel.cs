using UnityEngine;
using Network.Messages;

/// <summary>
/// 装备强化（强化、升星、洗练）管理界面
/// </summary>
public class ImprovePanel : UIScene
{
    // 节点元素
    private Transform offset;
    private Transform contentTrs;
    private GameObject m_closeBtn;
    private GameObject m_helpBtn;
    private GameObject m_equipRefiningPanel;
    private GameObject m_equipReplacePanel;
    /// <summary>
    /// Public, unlike the other tabs, and created lazily on first use of the refining tab.
    /// </summary>
    public EquipRefiningPanel equipRefining;
    private EquipReplace equipReplace;
    private EquipStartImpro equipStartImpro;

    /// <summary>
    /// Tab handlers and the tab layout are bound later, in OpenByType, which must run before any
    /// tab click reaches contentTrs.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        offset = rootGameObject.transform.FindChild("Anchor/Offset");
        m_equipRefiningPanel = offset.FindChild("SwitchPackage/EquipmentRefining").gameObject;
        m_equipReplacePanel = offset.FindChild("SwitchPackage/ReplaceAttribute").gameObject;
        m_helpBtn = offset.FindChild("HelpButton").gameObject;
        m_closeBtn = offset.FindChild("CloseButton").gameObject;
        UIEventListener.Get(m_closeBtn).onClick += OnClick_Close;
        GetBroadcast();
    }

    void GetBroadcast()
    {
        // Must stay paired with the unsubscribe in OnPreDestroy, or the signal keeps calling into
        // a destroyed panel.
        Game.Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
    }

    protected override void OnPreDestroy()
    {
        Singleton<UICommon.BaseTips>.Instance.CloseAllTips(UICommon.ItemType.Count);
        Game.Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
    }

    /// <summary>
    /// 设置标签名称
    /// </summary>
    private void SetName()
    {
        offset.FindChild("SwitchButton/GemAttribute/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.resource_gemAttribute);
        offset.FindChild("SwitchButton/ImproveEquip/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.resource_equipImprove);
        offset.FindChild("SwitchButton/JewelryMaking/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.resource_jewelryMaking);
    }

    //关闭
    private void OnClick_Close(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// 背包格子状况
    /// </summary>
    /// <param name="bagType"></param>
    /// <param name="sortId"></param>
    void OnGoodsUpdateOne(byte bagType, byte sortId)
    {
        // Only backpack and equipped-item changes reach the reroll tab; other containers are
        // ignored.
        if (bagType == (byte)Goods.ContainerType.Item_Location_Bag || bagType == (byte)Goods.ContainerType.Item_Location_Dress)
        {
            // The cast gives null for non-equipment goods, and that null is still passed on to the
            // reroll tab.
            Goods.EquipInfo equip = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByIndex((Goods.ContainerType)bagType, sortId) as Goods.EquipInfo;
            if (equipReplace != null)
            {
                equipReplace.UpDateEquipInfo(equip);
            }

        }
    }
    /// <summary>
    /// Forwards a star result to the star tab only if that tab has been opened.
    /// </summary>
    public void EquipImproStart(GS2U_EquipUpStarRes info)
    {
        if (equipStartImpro != null)
        {
            equipStartImpro.EquipImproStartRes(info);
        }
    }

    /// <summary>
    /// 打开指定类型界面
    /// </summary>
    /// <param name="type">类型</param>
    public void OpenByType(int type)
    {
        // Handlers are assigned with = rather than +=, so calling OpenByType again does not stack
        // click handlers.
        Transform BtnListTrans = offset.FindChild("SwitchButton");
        contentTrs = offset.FindChild("SwitchPackage");
        GameObject TabRefining = BtnListTrans.FindChild("EquipmentRefining").gameObject;
        UIEventListener.Get(TabRefining).onClick = OnClick_EquipmentRefining;
        GameObject TabReplace = BtnListTrans.FindChild("ReplaceAttribute").gameObject;
        TabReplace.gameObject.SetActive(MainMenuPanel.IsMenuActive(TMenuType.EquipReplace));
        UIEventListener.Get(TabReplace).onClick = OnClick_ReplaceAttribute;
        bool showOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)SettingDefine.PanelSettings.BESHOW_EQUIPSTAR);
        GameObject TabUpStart = BtnListTrans.FindChild("ImproveEquip").gameObject;
        // The star tab needs both the server-side display setting and the unlocked menu; the same
        // flag is checked again in case 1.
        TabUpStart.SetActive(showOpen && MainMenuPanel.IsMenuActive(TMenuType.EquipUpStar));
        UIEventListener.Get(TabUpStart).onClick = OnClick_ImproveEquip;
        UIGrid myGrid = BtnListTrans.GetComponent<UIGrid>();
        // The grid is repositioned because hidden tabs would otherwise leave gaps.
        if ((bool)myGrid)
        {
            myGrid.repositionNow = true;
        }
        // 0 is refining, 1 is star upgrade, 2 is reroll; a tab that is hidden or an unknown type
        // leaves nothing selected.
        switch (type)
        {
            case 0:
                if (TabRefining.activeSelf)
                {
                    TabRefining.GetComponent<UIToggle>().SetValue(true);
                    OnClick_EquipmentRefining(null);
                }
                break;
            case 1:
                if (showOpen && TabUpStart.activeSelf)
                {
                    TabUpStart.GetComponent<UIToggle>().SetValue(true);
                    OnClick_ImproveEquip(null);
                }
                break;
            case 2:
                if (TabReplace.activeSelf)
                {
                    TabReplace.GetComponent<UIToggle>().SetValue(true);
                    OnClick_ReplaceAttribute(null);
                }
                break;
        }
    }
    /// <summary>
    /// 装备强化
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_EquipmentRefining(GameObject go)
    {
        // The component is created on first click and reused afterwards; each tab handler follows
        // the same pattern.
        if (equipRefining == null)
        {
            equipRefining = Common.UnityUtils.RequireComponent<EquipRefiningPanel>(contentTrs.FindChild("EquipmentRefining").gameObject);
        }
    }
    /// <summary>
    /// 装备升星
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_ImproveEquip(GameObject go)
    {
        if (equipStartImpro == null)
        {
            equipStartImpro = Common.UnityUtils.RequireComponent<EquipStartImpro>(contentTrs.FindChild("ImproveEquip").gameObject);
        }
    }
    /// <summary>
    /// 装备洗练
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_ReplaceAttribute(GameObject go)
    {
        if (equipReplace == null)
        {
            equipReplace = Common.UnityUtils.RequireComponent<EquipReplace>(contentTrs.FindChild("ReplaceAttribute").gameObject);
        }
    }
}
