/*
 * Builds the rune crafting list shown under ItemList/Panel/List, in two ways. InitItemList lays
 * out collapsible groups of type 2 recipes, sorted by group id, with one header row per group and
 * hidden recipe rows beneath it. ReInitItemList instead lays out a flat list of the recipes that
 * match a search string. Both write a row's name and can-make mark into a template before cloning
 * it, select the first recipe row through UpdateDetail, and reset the scroll view. Each row keeps
 * its data in UIEventListener.parameter: an int for a header, the recipe config for a recipe row.
 */
using System.Collections.Generic;
using Database;
using UnityEngine;

public class MakeRunesPanel : MakeResTemp
{
    public override void InitItemList()
    {
        // The code below reads template children, so it does nothing until the UI resources have
        // loaded.
        if (!hasLoaded)
        {
            return;
        }

        // Keys are group ids and values are that group's recipe ids. Each group is assumed to be
        // non-empty, since its first id supplies the header name.
        Dictionary<int, List<int>> dataGroup;
        CfgItemTinker.GetDataIndexByType(2, out dataGroup);  //获取关联群组合成配置文件id

        // 获取面板
        Transform runePanelTran = rootTransform.FindChild("ItemList/Panel");
        m_searchInput.transform.Find("Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.compose_text);
        m_itemListParent = runePanelTran.FindChild("List");

        GameObject groupPanelTemplate = rootTransform.FindChild("ItemList/Parent").gameObject;
        UILabel groupNameText = groupPanelTemplate.transform.FindChild("Name").GetComponent<UILabel>();
        GameObject itemButtonTemplate = rootTransform.FindChild("ItemList/Item").gameObject;
        // The templates are edited in place before each clone, so each copy carries the name and
        // mask state last written into the template.
        UILabel itemNameText = itemButtonTemplate.transform.FindChild("Name").GetComponent<UILabel>();
        Transform mask = itemButtonTemplate.transform.FindChild("CanMake");

        // Clears the previous rows so that the sibling positions tracked by index below start at
        // zero.
        DestroyAllChild(m_itemListParent);

        //开启按钮组初始化，获取当前群组配置文件数据
        List<List<int>> sortGroup = new List<List<int>>();
        List<int> keyGroupId = new List<int>();
        foreach (var VARIABLE in dataGroup)
        {
            keyGroupId.Add(VARIABLE.Key);
        }
        keyGroupId.Sort();  //按群组id对按钮进行排序
        for (int i = 0; i < keyGroupId.Count; ++ i)
        {
            sortGroup.Add(dataGroup[keyGroupId[i]]);
        }

        List<int> needItem = null;
        List<int> groupTinskId = null;
        // index counts the objects created under List so far, so it always equals the sibling
        // position of the next one. A header stores that position as its parameter.
        int index = 0;
        if (sortGroup != null)
        {
            for (int i = 0; i < sortGroup.Count; i++)
            {
                groupTinskId = sortGroup[i];
                var tempTinker = CfgItemTinker.Get(groupTinskId[0]);  //获取群组内第一个document
                groupNameText.text = tempTinker.subgroupname;

                var ParentObj = NGUITools.AddChild(m_itemListParent.gameObject, groupPanelTemplate);
                // lastObj stays on the header when no recipe in the group passes the career check,
                // and the test after the loop relies on this.
                GameObject lastObj = ParentObj;
                ParentObj.GetComponent<UIToggle>().value = false;
                if (ParentObj != null)
                {
                    ParentObj.name = "p_" + keyGroupId[i];
                    UIEventListener childList = UIEventListener.Get(ParentObj);
                    childList.parameter = index++;
                    childList.onClick = UpdateShowSub;
                    ParentObj.SetActive(true);
                }

                //获取开启子按钮
                for (int m = 0; m < groupTinskId.Count; m++)
                {
                    tempTinker = CfgItemTinker.Get(groupTinskId[m]);
                    // 装备类型符合选定的职业
                    if ((tempTinker != null && ItemCheck.CheckEquipCareer(tempTinker.Occupation)))
                    {
                        Cfgitem item = Cfgitem.GetFromDict(tempTinker.itemid);
                        itemNameText.text = item != null ? item.name : string.Empty;
                        // The CanMake mask is shown at scale one when GetNoEnoughMaterialId
                        // reports every material in hand, and is hidden at scale zero otherwise.
                        mask.localScale = ResourceMakeManager.GetNoEnoughMaterialId(tempTinker.NeedItem, out needItem) ? Vector3.one : Vector3.zero;
                        var childObj = NGUITools.AddChild(m_itemListParent.gameObject, itemButtonTemplate);
                        lastObj = childObj;
                        // index is 1 only for the first recipe row placed after a single header.
                        // Example: the first group has no eligible recipe, so its header is
                        // removed and index falls back to 0. The second header then takes 0 and
                        // raises index to 1, so that group's first recipe is the one selected and
                        // shown in detail.
                        if (index == 1)
                        {
                            UpdateDetail(tempTinker);
                            if (childObj != null)
                            {
                                childObj.GetComponent<UIToggle>().SetValue(true);
                            }
                        }

                        if (childObj != null)
                        {
                            childObj.name = tempTinker.id + "";
                            UIEventListener childList = UIEventListener.Get(childObj);
                            childList.parameter = tempTinker;
                            childList.onClick = (UIEventListener.VoidDelegate)UpdateDetail;
                            // Recipe rows start hidden. The header's handler, UpdateShowSub,
                            // receives the header's sibling position as its parameter.
                            childObj.SetActive(false);
                            index++;
                        }
                    }
                }

                // Only a header carries an int parameter, so this is true when the group added no
                // recipe row, and GetChild(index - 1) is that header. DestroyImmediate removes it
                // at once, so later sibling positions and the grid layout no longer count it.
                if (UIEventListener.Get(lastObj).parameter is int)
                {
                    // 一个子按钮也没开启，滤除父按钮
                    DestroyImmediate(m_itemListParent.GetChild(--index).gameObject);
                }
            }

            // Repositions the grid once every header and recipe row exists.
            m_itemListParent.GetComponent<UIGrid>().Reposition();
        }

        // The grouped view always hides the no-result notice that an earlier search may have
        // shown.
        runePanelTran.Find("FoundNothing").gameObject.SetActive(false);
        ///重新设置列表滑动范围，默认滑动到顶部
        runePanelTran.GetComponent<UIScrollView>().ResetPosition();
    }

    protected override void ReInitItemList(string checkName)
    {
        // Scans every recipe config instead of the grouped index. It keeps only recipes of type 2
        // that pass the career check, whose openlv is at or below the player's level, and whose
        // item name contains checkName.
        var Listtinker = CfgItemTinker.GetAll();

        // 获取面板
        Transform runePanelTran = rootTransform.FindChild("ItemList/Panel");
        m_itemListParent = runePanelTran.FindChild("List");
        GameObject itemButtonTemplate = rootTransform.FindChild("ItemList/Item").gameObject;
        UILabel itemNameText = itemButtonTemplate.transform.FindChild("Name").GetComponent<UILabel>();
        Transform mask = itemButtonTemplate.transform.FindChild("CanMake");

        DestroyAllChild(m_itemListParent);
        int playerLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);

        List<int> needItem = null;
        int index = 0;
        if (Listtinker != null)
        {
            for (int i = 0; i < Listtinker.Length; i++)
            {
                var tempTinker = Listtinker[i];
                if (tempTinker != null && (ItemCheck.CheckEquipCareer(tempTinker.Occupation))
                    && (tempTinker.sourceType == 2 && tempTinker.openlv <= playerLevel))
                {
                    Cfgitem item = Cfgitem.GetFromDict(tempTinker.itemid);
                    itemNameText.text = item != null ? item.name : string.Empty;
                    // 过滤与搜索框不匹配的符文信息
                    if (itemNameText.text.IndexOf(checkName) == -1)
                    {
                        continue;
                    }

                    mask.localScale = ResourceMakeManager.GetNoEnoughMaterialId(tempTinker.NeedItem, out needItem) ? Vector3.one : Vector3.zero;

                    var childObj = NGUITools.AddChild(m_itemListParent.gameObject, itemButtonTemplate);
                    // The first match is selected and its details are shown.
                    if (index == 0)
                    {
                        UpdateDetail(tempTinker);
                        if (childObj != null)
                        {
                            childObj.GetComponent<UIToggle>().SetValue(true);
                        }
                    }

                    if (childObj != null)
                    {
                        childObj.name = tempTinker.id + "";
                        // No grid repositions these rows, so they are stacked by hand 65 units
                        // apart: index 0 sits at y 0 and index 2 at y -130.
                        childObj.transform.localPosition = new Vector3(0, -65 * index, 0);
                        index++;
                        UIEventListener childList = UIEventListener.Get(childObj);
                        childList.parameter = tempTinker;
                        childList.onClick += (UIEventListener.VoidDelegate)UpdateDetail;
                    }
                }
            }
        }

        // index counts the rows added, so the notice shows only when no recipe matched.
        runePanelTran.Find("FoundNothing").gameObject.SetActive(index == 0);
        ///重新设置列表滑动范围，默认滑动到顶部
        runePanelTran.GetComponent<UIScrollView>().ResetPosition();
    }
}
