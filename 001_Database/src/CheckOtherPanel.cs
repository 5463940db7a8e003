/*
 * Hosts the inspect-another-player window with three tabs: attributes, card and pet. The static
 * Open entry point records the wanted tab in mT before the scene loads. OnUIResLoaded later reads
 * mT to mark the starting toggle and create that tab's content. Tab content is built lazily by
 * AddPanelCode. The card and pet buttons ask CheckOtherManager for their data the first time it is
 * missing. On destroy the panel closes the camera, tips and message boxes, and clears the
 * manager's cached data.
 */
using System;
using System.Linq;
using UnityEngine;
using Common;

public class CheckOtherPanel : MaximizeBasePanel
{
    /// <summary>
    /// Values double as indices into m_buttons, and Count sizes that array.
    /// </summary>
    public enum PanelType : int
    {
        RoleAttribute = 0,
        RoleCard = 1,
        Pet = 2,
        Count = 3,
    }

    /// <summary>
    /// 主Button
    /// </summary>
    GameObject[] m_buttons = new GameObject[(int)PanelType.Count];
    GameObject m_attribute;
    /// <summary>
    /// Prefab assets loaded at most once and cached. The Tran fields are the containers that
    /// instances are parented under.
    /// </summary>
    UnityEngine.Object m_cardPanel;
    Transform m_cardPanelTran;
    UnityEngine.Object m_petPanel;
    Transform m_petPanelTran;

    CheckOtherAttributePanel attributePanel;
    CheckOtherCardPanel cardPanel;
    CheckOtherPetPanel petPanel;

    /// <summary>
    /// Static so Open can set it before an instance exists. OnUIResLoaded reads it once loading
    /// finishes.
    /// </summary>
    private static PanelType mT;  //面板类型标记
    private bool packageIsInite;

    /// <summary>
    /// Reuses an existing instance when one is found. For a new scene, the tab choice flows through
    /// mT into OnUIResLoaded instead.
    /// </summary>
    public static CheckOtherPanel Open(PanelType type = PanelType.RoleAttribute)
    {
        mT = type;
        var panel = UIManager.Instance.FindUISceneByType<CheckOtherPanel>(true);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<CheckOtherPanel>("UI/Panel/CheckOtherPanel/CheckOtherPanel", true);
        }
        else
        {
            panel.gameObject.SetActive(true);
            // The button is null until OnUIResLoaded has run, so tab switching is skipped on an
            // instance that has not finished loading.
            if (panel.m_buttons[(int)type] != null)
            {
                panel.AddPanelCode(type);
                panel.OnClick_MainToggle(panel.m_buttons[(int)type]);
            }
        }
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        UIManager.Instance.OpenCamera(CameraType.EquipCamera);
        // Buttons must be registered before SetPanelTrue marks the starting toggle. The base load
        // then runs last.
        var toggles = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles");
        var panelOffset = rootTransform.FindChild("PanelOffset");

        m_cardPanelTran = panelOffset.FindChild("Card");
        m_petPanelTran = panelOffset.FindChild("Pet");
        m_attribute = panelOffset.FindChild("Attribute").gameObject;

        m_buttons[(int)PanelType.RoleAttribute] = toggles.FindChild("Attribute_Button").gameObject;
        m_buttons[(int)PanelType.RoleCard] = toggles.FindChild("Card_Button").gameObject;
        m_buttons[(int)PanelType.Pet] = toggles.FindChild("Pet_Button").gameObject;
        AddButtonFunc();
        SetPanelTrue(mT);
        base.OnUIResLoaded();
    }

    /// <summary>
    /// 按钮点击限制
    /// </summary>
    protected override bool CheckFunction(bool isMain, GameObject go)
    {
        // Only main toggles are gated. The card tab depends on a server-side setting, and unknown
        // button names or non-main calls return false.
        if (isMain)
        {
            switch (go.name)
            {
                case "Attribute_Button": return true;
                case "Card_Button": return Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((int)GameSetting.kZhanKaiEnable);
                case "Pet_Button": return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks only the matching toggle as startsActive, then builds that tab's content.
    /// </summary>
    public void SetPanelTrue(PanelType type)
    {
        for (PanelType index = PanelType.RoleAttribute; index < PanelType.Count; ++index)
        {
            var _index = (int)index;
            // The bounds and null checks skip entries that were never filled.
            if (_index < m_buttons.Length && m_buttons[_index] != null)
                m_buttons[_index].RequireComponent<UIToggle>().startsActive= (index == type);
        }
        AddPanelCode(type);
    }

    /// <summary>
    /// Each case creates its content once and leaves later calls as no-ops. The attribute view
    /// lives in the hierarchy and only gets its component attached and started. The card and pet
    /// views are instantiated from prefabs under their containers.
    /// </summary>
    public void AddPanelCode(PanelType type)
    {
        switch (type)
        {
            case PanelType.RoleAttribute:
                {
                    if (attributePanel == null)
                    {
                        attributePanel = m_attribute.RequireComponent<CheckOtherAttributePanel>();
                        attributePanel.ComponentStart();
                    }
                }

                break;
            case PanelType.RoleCard:
                {
                    if (cardPanel == null)
                    {
                        if (m_cardPanel == null)
                        {
                            m_cardPanel = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/CheckOtherPanel/card");
                        }
                        GameObject go = Instantiate(m_cardPanel) as GameObject;
                        // After parenting, local position and scale are reset so the instance sits
                        // at the container's origin at unit size.
                        go.transform.parent = m_cardPanelTran;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = Vector3.one;
                        cardPanel = go.RequireComponent<CheckOtherCardPanel>();
                    }
                }
                break;
            case PanelType.Pet:
                {
                    if (petPanel == null)
                    {
                        if (m_petPanel == null)
                        {
                            m_petPanel = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/CheckOtherPanel/pet");
                        }
                        GameObject go = Instantiate(m_petPanel) as GameObject;
                        go.transform.parent = m_petPanelTran;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localScale = Vector3.one;
                        petPanel = go.RequireComponent<CheckOtherPetPanel>();
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Wires click handlers to the tab buttons, so all three entries of m_buttons must be set
    /// before this runs.
    /// </summary>
    private void AddButtonFunc()
    {
        UIEventListener.Get(m_buttons[(int)PanelType.RoleAttribute]).onClick = _go =>
         {
             AddPanelCode(PanelType.RoleAttribute);
             OnClick_MainToggle(_go);
         };

        UIEventListener.Get(m_buttons[(int)PanelType.RoleCard]).onClick = _go =>
        {
           // A server request is sent only when card data is not cached and the inspected role is
           // known. The roleInfo check avoids reading m_roleID from null.
           if (Singleton<CheckOtherManager>.Instance.cardInfo == null && Singleton<CheckOtherManager>.Instance.roleInfo != null)
			{
				Singleton<CheckOtherManager>.Instance.RequestOther(Singleton<CheckOtherManager>.Instance.roleInfo.m_roleID, CheckOtherType.Card);
			}
            OnClick_MainToggle(_go);
        };

        UIEventListener.Get(m_buttons[(int)PanelType.Pet]).onClick = _go =>
        {
            if (Singleton<CheckOtherManager>.Instance.petInfo == null && Singleton<CheckOtherManager>.Instance.roleInfo != null)
            {
                Singleton<CheckOtherManager>.Instance.RequestOther(Singleton<CheckOtherManager>.Instance.roleInfo.m_roleID, CheckOtherType.Pet);
            }
            OnClick_MainToggle(_go);
        };
    }

    /// <summary>
    /// Clearing the manager's data means the next inspection starts with null card and pet info, so
    /// the tab handlers request fresh data.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Singleton<MessageBoxManager>.Instance.CloseMessageBox(false);
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(CameraType.EquipCamera);
        }
        if (Singleton<global::UICommon.BaseTips>.Instance != null)
        {
            Singleton<global::UICommon.BaseTips>.Instance.CloseAllTips(global::UICommon.ItemType.Count);
        }
        if (Singleton<CheckOtherManager>.Instance != null)
        {
            Singleton<CheckOtherManager>.Instance.ClearData();
        }
        base.OnPreDestroy();
    }
}
