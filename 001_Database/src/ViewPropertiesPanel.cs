/*
 * Shows a title and a block of text in a scrollable popup. Open reuses an existing instance by
 * reactivating its root, or else opens the prefab, and then always sets the text and resets the
 * scroll. The close button and the background both close the scene, and the static Close closes
 * any open instance.
 */
using UnityEngine;
using Common;
using UICommon;
using PelroTo;
using Locale;
using Game;

public  class ViewPropertiesPanel:UIScene
{
    public static ViewPropertiesPanel Open(string name, string properties)
    {
        ViewPropertiesPanel panal = UIManager.Instance.FindUISceneByType<ViewPropertiesPanel>();
        if (panal == null)
        {
            panal = UIManager.Instance.OpenScene<ViewPropertiesPanel>("UI/Panel/ViewPropertiesPanel/ViewPropertiesPanel");
        }
        else {
            panal.rootGameObject.SetActive(true);
        }
        // Runs on both paths, so reopening replaces the earlier title and text.
        panal.SetData(name, properties);
        return panal;
    }
    protected override void OnUIResLoaded()
    {
        // Assigning with = replaces any earlier click handler rather than stacking a second one.
        rootTransform.FindChild("Anchor/Close").gameObject.AddMissingComponent<UIEventListener>().onClick = OnClose;
        rootTransform.FindChild("Anchor/BG").gameObject.AddMissingComponent<UIEventListener>().onClick = OnClose;
    }

    public static void Close()
    {
        ViewPropertiesPanel panal = UIManager.Instance.FindUISceneByType<ViewPropertiesPanel>();
        if (panal != null)
        {
            panal.OnClose(null);
        }
    }

    public void SetData(string name, string properties)
    {
        UILabel nameLable = rootTransform.FindChild("Anchor/Name").GetComponent<UILabel>();
        // Unity's bool conversion skips a missing label without throwing.
        if (nameLable)
            nameLable.text = name;
        UILabel PropertiesLable = rootTransform.FindChild("Anchor/TxtPanel/Txt").GetComponent<UILabel>();
        if (PropertiesLable)
            PropertiesLable.text = properties;
        rootTransform.FindChild("Anchor/TxtPanel").GetComponent<UIScrollView>().ResetPosition();
    }

    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
}
