/*
 * Hosts the equipment resolve screen. After its resources load, it finds the close button,
 * attaches an EquipResolvePanel to the EquipResolve child and subscribes to attribute changes, so
 * the local player's PurpleEssence reaches that panel. Closing reopens the player info package
 * page on its refining tab. Teardown tells OnOpen_Closed false, calls DestroyBroadcast and
 * unsubscribes.
 */
using PelnoTra;
using Common;
using Game;
using UnityEngine;
using UICommon;

#region 装备分解主面板
//ResolvePanel
/// <summary>
/// 装备分解主面板
/// </summary>
public class ResolvePanel : UIScene
{
    private Transform offset;
    private GameObject m_closeBtn;
    private GameObject m_equipResolvePanel;
    public EquipResolvePanel equipResolvePanel;
    /// <summary>
    /// Told false when the panel closes.
    /// </summary>
    public System.Action<bool> OnOpen_Closed;
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        offset = base.rootGameObject.transform.FindChild("Anchor/Offset");
        m_closeBtn = offset.FindChild("Close_Button").gameObject;
        m_equipResolvePanel = offset.FindChild("EquipResolve").gameObject;
        UIEventListener.Get(m_closeBtn).onClick += OnClick_Close;
        if (m_equipResolvePanel != null)
        {
            equipResolvePanel = m_equipResolvePanel.AddComponent<EquipResolvePanel>();
        }
        Sig.property.slot_AttributeChange_int += OnWealthChange;
    }
    private void OnWealthChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only the local player's PurpleEssence changes pass on, with the value cast to uint.
        if (character != null && character.IsLocalPlayer())
        {
            if (type == RolebaseAttribute.PurpleEssence)
            {
                PurpleChange((uint)value);
            }
        }
    }
    private void PurpleChange(uint value)
    {
        equipResolvePanel.SetPurpleEssence(value);
    }
    void OnClick_Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
        PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfo_Panel.PlayerInfoPanel.PageType.Package, PlayerInfo_Panel.RoleIntensify.IntensifyPage.Refining);
    }    
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (OnOpen_Closed != null) { OnOpen_Closed(false); }
        equipResolvePanel.DestroyBroadcast();
        if (BaseTips.Instance != null)//判断是否存在
        {
            Singleton<BaseTips>.Instance.CloseAllTips(ItemType.Count);
        }
        // Matches the subscription in OnUIResLoaded, so the signal stops calling this panel after
        // it is destroyed.
        Sig.property.slot_AttributeChange_int -= OnWealthChange;
    }    
}
#endregion
