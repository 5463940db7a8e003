/*
 * Sets up a panel of extra attributes for another player. It shows levels for the Awake and Mount
 * sections, adds labelled rows copied from one hidden template, and uses a horizontal list that
 * snaps to whole item widths after a drag. ComponentStart must run before the Init methods and
 * SetAttribute, because it caches the offset transform and the template labels they use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Locale;
using Database;
using Network.Messages;
using Common.CommonHelper;

public class RPOtherAttribute: UIScene
{
    private const float itemWidth = 295f;
    private const float propsSpace = 38f;
    private Transform offsetTrs;

    private GameObject m_property;
    private UILabel m_propertyName;
    private UILabel m_propertyValue;

    public void ComponentStart(GS2U_LookRPInfo_Result info)
    {
        offsetTrs = rootTransform.FindChild("Property/List/Offset");

        m_property = rootTransform.FindChild("Property/PropertyClone").gameObject;
        m_propertyName = m_property.transform.FindChild("Name").GetComponent<UILabel>();
        m_propertyValue = m_property.transform.FindChild("Value").GetComponent<UILabel>();
        // Switching on and then off leaves the template hidden; SetAttribute activates each copy
        // itself.
        m_property.SetActive(true);
        m_property.SetActive(false);
    }

    protected override void OnUIResLoaded()
    {
        GameObject listGo = rootTransform.FindChild("Property/List").gameObject;
        UIScrollView listView = UnityUtils.RequireComponent<UIScrollView>(listGo);
        SpringPanel showPanel = UnityUtils.RequireComponent<SpringPanel>(listGo);
        UIPanel panel = listGo.GetComponent<UIPanel>();
        listView.onDragFinished = () =>
        {
            // Rounds the clip region's x to a multiple of itemWidth and springs the panel there.
            // For x = 400: 400 / 295 + 0.5 = 1.86, which truncates to 1, so the target is -295.
            float offsetX = (int)(panel.finalClipRegion.x / itemWidth + 0.5f) * itemWidth;
            showPanel.target = new Vector3(-offsetX, 0, 0);
            showPanel.enabled = true;
        };
    }

    private void InitAwake(int level)
    {
        Transform core = offsetTrs.FindChild("Awake");
        GameObject attGo = core.FindChild("Attribute").gameObject;
        SetLevel(core, level);
    }

    private void InitMount(int level, int count)
    {
        Transform core = offsetTrs.FindChild("Mount");
        GameObject attGo = core.FindChild("Attribute").gameObject;

        SetLevel(core, level);

        int index = 0;
        // Mount gets a single row, counted from a fresh index of 0.
        SetAttribute(attGo, TextManager.GetText_S(TextDef.common_RPOtherAttribute_MountCount), count.ToString(), ref index);
    }

    void SetLevel(Transform trs, int level)
    {
        UILabel label = trs.FindChild("Level").GetComponent<UILabel>();
        label.text = level.ToString();
    }

    /// <summary>
    /// Returns null and leaves index unchanged when name or value is empty. Otherwise it copies the
    /// template under parent at y = -38 * index and advances index, so the second row sits at -38.
    /// </summary>
    GameObject SetAttribute(GameObject parent, string name, string value, ref int index)
    {
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
        {
            return null;
        }
        m_propertyName.text = name;
        m_propertyValue.text = value;
        GameObject newObj = NGUITools.AddChild(parent, m_property);
        if (newObj != null)
        {
            newObj.SetActive(true);
            newObj.transform.localPosition = new Vector3(0, -propsSpace * index, 0);
            index++;
        }
        return newObj;
    }
}
