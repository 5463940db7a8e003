/*
 * Loads a help tree from a binary file once, caches it in static fields, and opens or closes the
 * help panel. GetFileTree triggers the lazy load, and HelpPanel.SetLeftBtn reads the cached nodes
 * to build its buttons. OpenHelpPanel decides whether every group is shown or only one configured
 * group. UninitializeData drops the cache, so the next GetFileTree reads the file again.
 */
using UnityEngine;
using Database;
using Common;

/// <summary>
/// One group of the help tree. arrChildName and arrChildContent are parallel arrays of equal
/// length, pairing each child's config key with the id later passed to Dataset.LocalizeString.
/// </summary>
public class HelpNode
{
    public string groupName;
    public string[] arrChildName;
    public int[] arrChildContent;
}
public class HelpManager
{

    static HelpNode[] arrHelpNode;
    static int nodeCount;

    /// <summary>
    /// Reads in order an int group count, then for each group a string name, an int child count and
    /// that many string and int pairs. For example, the sequence 1, "A", 2, "x", 10, "y", 11 gives
    /// one node with names {x, y} and content {10, 11}. An empty tree still leaves a non-null
    /// array, so the file is not read again.
    /// </summary>
    static void LoadFileTree()
    {
        if (arrHelpNode != null)
            return;
        
        string path = Common.FileUtils.GetAssetRoot() + "/FileRoot/Help.bt";
        // On iPhone, falls back to the streaming assets copy when the file is absent under the
        // asset root.
        if (Application.platform == RuntimePlatform.IPhonePlayer && !System.IO.File.Exists(path))
        {
            path = Application.streamingAssetsPath + "/FileRoot/Help.bt";
        }
        ByteArray ba = new ByteArray(path);
        nodeCount = ba.Read_int();

        arrHelpNode = new HelpNode[nodeCount];
        for (int i = 0; i < nodeCount; i++)
        {
            HelpNode node = new HelpNode();
            arrHelpNode[i] = node;
            node.groupName = ba.Read_string();
            int childCount = ba.Read_int();
            node.arrChildName = new string[childCount];
            node.arrChildContent = new int[childCount];
            for (int j = 0; j < childCount; j++)
            {

                node.arrChildName[j] = ba.Read_string();
                node.arrChildContent[j] = ba.Read_int();
            }
        }
    }

    public static HelpNode[] GetFileTree
    {
        get 
        {
            if (arrHelpNode == null)
                LoadFileTree();

            return arrHelpNode; 
        }
    }



    /// <summary>
    /// 打开help界面
    /// </summary>
    /// <param name="isAll">true  全部展示</param>
    public static void OpenHelpPanel(bool isAll, string panelName = null)
    {
        HelpPanel panel = Singleton<SinglePanelMgr>.Instance.helpPanel;
        if (panel != null)
        {
            if (isAll)
            {
                panel.SetLeftBtn(isAll);
            }
            else 
            {
                // With isAll false, a null or empty panelName does nothing. A name with no config
                // row, or a row with an empty help field, falls back to showing every group.
                if (!string.IsNullOrEmpty(panelName))
                {
                    CfgPanelHelp cfgPanelHelp = CfgPanelHelp.Get(panelName.ToLower());
                    if (cfgPanelHelp != null && !string.IsNullOrEmpty(cfgPanelHelp.help))
                        panel.SetLeftBtn(isAll, cfgPanelHelp.help);
                    else
                        panel.SetLeftBtn(true);
                }
            }
        }
    }

    /// <summary>
    /// 关闭help界面
    /// </summary>
    static public void CloseHelpPanel()
    {
        // Looks the panel up in the default global UI group at slot 0, not through SinglePanelMgr.
        HelpPanel panel = Game.GlobalUI.sharedInstance.TryGet<HelpPanel>(Game.GlobalUI.GroupId.Default, 0);
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel);
        }
    }

    public static void UninitializeData()
    {
        arrHelpNode = null;
    }
}
