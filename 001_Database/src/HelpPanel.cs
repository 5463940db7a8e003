/*
 * Help window that lists help entries as cloned buttons in a grid and shows the selected entry's
 * localized text. SetLeftBtn walks the tree from HelpManager.GetFileTree, and SetAndAdd clones the
 * hidden template button for each child found in the Cfghelp config. OnClickBtn maps a clicked
 * button back to its content id through allBtnInfo. The first button this panel adds is clicked
 * automatically, so text appears without user input.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Database;

public class HelpPanel : UIScene
{

    private UIScrollView m_containUISc;
    private UILabel      m_containTitle;
    private UILabel      m_textDesc;
    private Transform offsetTrs;

    private GameObject m_btnTree;
    private GameObject m_cloneBtn;

    private UIGrid m_switchTreeGrid;

    /// <summary>
    /// Caches the scroll view, title and description labels, the grid parent and the template
    /// button; SetAndAdd and OnClickBtn depend on these being set first.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        offsetTrs = rootTransform.FindChild("Anchor/Offset");
        Transform contain = offsetTrs.FindChild("Contain");
        m_containUISc = contain.FindChild("Panel").GetComponent<UIScrollView>();
        m_containTitle = contain.FindChild("Name").GetComponent<UILabel>();
        m_textDesc = contain.FindChild("Panel/Desc").GetComponent<UILabel>();

        //列表
        m_btnTree = offsetTrs.FindChild("SwitchBtn/BtnTree").gameObject;
        m_cloneBtn = offsetTrs.FindChild("SwitchBtn/Button").gameObject;
        m_switchTreeGrid = m_btnTree.GetComponent<UIGrid>();

        UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick = delegate(GameObject _go)
        {
                UIManager.Instance.CloseScene(this);
        };
    }
    /// <summary>
    /// isFirst is cleared after the first button and is not reset here, so later SetLeftBtn calls
    /// do not auto-select. allBtnInfo keeps every button this panel adds, for click lookup.
    /// </summary>
    bool isFirst = true;
    List<BtnInfo> allBtnInfo = new List<BtnInfo>();

    public void SetLeftBtn(bool isAll, string groupName = null)
    {
        HelpNode[] nodes = HelpManager.GetFileTree;

        if (nodes == null)
            return;

        // Groups match by exact name, so with isAll false and no matching name no buttons are
        // added. Each call appends buttons next to any added earlier.
        for (int i = 0; i < nodes.Length; i++)
        {
            if (isAll || nodes[i].groupName == groupName)
            {
                for (int j = 0; j < nodes[i].arrChildContent.Length; j++)
                {
                    SetAndAdd(nodes[i].arrChildName[j], nodes[i].arrChildContent[j]);
                }
            }
        }

        // Reposition lays out the newly parented clones in the grid.
        if (m_switchTreeGrid != null)
            m_switchTreeGrid.Reposition();
    }

    void SetAndAdd(string childName, int contentId)
    {
        if (m_btnTree == null)
            return;


        // Children whose key has no Cfghelp row are skipped, so there can be fewer buttons than
        // the tree has children.
        Cfghelp cfghelp = Cfghelp.Get(childName);
        if (cfghelp == null)
            return;

        string originalName = cfghelp.chinese;

        BtnInfo btnInfo = new BtnInfo();
        btnInfo.contentId = contentId;

        GameObject btnObj = NGUITools.AddChild(m_btnTree, m_cloneBtn);
        btnObj.SetActive(true);
        UIEventListener.Get(btnObj).onClick += OnClickBtn;
        // The object name carries the display text because OnClickBtn uses go.name as the title.
        btnObj.name = originalName;

        UILabel[] labels = btnObj.GetComponentsInChildren<UILabel>();
        if(labels != null && labels.Length > 0)
        {
            for (int i = 0; i < labels.Length; i++)
            {
                if (labels[i] != null)
                {
                    labels[i].text = originalName;
                }
            }
        }

        btnInfo.obj = btnObj;

        allBtnInfo.Add(btnInfo);

        if (isFirst)
        {
            // Calls the click delegate directly, which runs OnClickBtn and fills the text. Setting
            // the toggle then shows the button as selected.
            UIEventListener.Get(btnObj).onClick(btnObj);
            btnObj.GetComponent<UIToggle>().value = true;
            isFirst = false;
        }
    }

    private void OnClickBtn(GameObject go)
    {
        BtnInfo btnInfo = null;
        // Linear search by object reference; a click from an object not in the list changes
        // nothing.
        for (int i = 0; i < allBtnInfo.Count;i++ )
        {
            if (allBtnInfo[i].obj == go)
            {
                btnInfo = allBtnInfo[i];
                break;
            }
        }
        if (btnInfo != null)
        {
            m_textDesc.text = Dataset.LocalizeString(btnInfo.contentId);
            m_containTitle.text = go.name;
            m_containUISc.ResetPosition();
        }
    }

    /// <summary>
    /// Returns the text after the last underscore, so "help_intro" gives "intro". With no
    /// underscore LastIndexOf is -1 and the whole string is returned; null gives null.
    /// </summary>
    string GetOriginalName(string str)
    {
        string originalName = null;

        if(str != null)
        {
            int valueIndex = str.LastIndexOf('_');
            originalName = str.Substring(valueIndex+1);
        }

        return originalName;
    }

    /// <summary>
    /// Pairs a cloned button with the content id that is localized when the button is clicked.
    /// </summary>
    public class BtnInfo
    {
        public GameObject obj;
        public int contentId;
    }
}
