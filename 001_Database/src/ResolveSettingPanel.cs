using System;
using Common;
using UnityEngine;

/// <summary>
/// The equipment-resolve settings: which qualities the resolve panel selects by itself (one
/// toggle per quality under Quality, named by the quality's number, kept as a bit mask) and
/// whether it also selects equipment stronger than the worn one. Saving stores them in the
/// local settings the resolve panel reads and tells it through OnResolveChanged.
/// </summary>
public class ResolveSettingPanel : UIScene
{
    private const string QualityKey = "LocalSetting_AutoSelectQuality";
    private const string HighPowerKey = "LocalSetting_ResolveHigthPowerEquip";

    public event Action OnResolveChanged;

    private Transform m_qualityRoot;
    private UIToggle m_highPowerToggle;

    public static ResolveSettingPanel Open()
    {
        ResolveSettingPanel panel = UIManager.Instance.FindUISceneByType<ResolveSettingPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<ResolveSettingPanel>("UI/Panel/ResolvePanel/ResolveSettingPanel", true);
        }
        return panel;
    }

    protected override void OnUIResLoaded()
    {
        Transform offset = rootTransform.Find("Anchor/Offset");
        m_qualityRoot = offset.Find("Quality");
        m_highPowerToggle = offset.Find("HighPower").GetComponent<UIToggle>();
        UIEventListener.Get(offset.Find("SaveBtn").gameObject).onClick = OnClickSave;
        UIEventListener.Get(offset.Find("CloseBtn").gameObject).onClick = OnClickClose;

        // The same defaults as the resolve panel: qualities 0 and 1, no stronger equipment.
        int mask = PlayerPrefs.GetInt(QualityKey, 3);
        for (int i = 0; i < m_qualityRoot.childCount; i++)
        {
            Transform toggle = m_qualityRoot.GetChild(i);
            int quality = int.Parse(toggle.name);
            toggle.GetComponent<UIToggle>().value = (mask & (1 << quality)) != 0;
        }
        m_highPowerToggle.value = PlayerPrefs.GetInt(HighPowerKey, 0) == 1;
    }

    private void OnClickSave(GameObject go)
    {
        int mask = 0;
        for (int i = 0; i < m_qualityRoot.childCount; i++)
        {
            Transform toggle = m_qualityRoot.GetChild(i);
            if (toggle.GetComponent<UIToggle>().value)
            {
                mask |= 1 << int.Parse(toggle.name);
            }
        }
        PlayerPrefs.SetInt(QualityKey, mask);
        PlayerPrefs.SetInt(HighPowerKey, m_highPowerToggle.value ? 1 : 0);
        if (OnResolveChanged != null)
        {
            OnResolveChanged();
        }
        UIManager.Instance.CloseScene(this);
    }

    private void OnClickClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
}
