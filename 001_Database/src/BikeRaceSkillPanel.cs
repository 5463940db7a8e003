/*
 * Shows the bike race skill slots and a help list of every race item. Once the UI resources load,
 * each slot is blanked and wired to ClickItem, and the help list is built once. A slot holds its
 * item config through UICustomDataHolder, which UpdateSkill, ClickItem and DeletSkill all read.
 * UpdateSkill fills or clears slots as items are gained or lost, and clicking a filled slot asks
 * BikeRaceManager to use that item.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using UnityEngine;

public class BikeRaceSkillPanel : UIScene {
    /// <summary>
    /// Reuses an existing instance by reactivating it instead of opening a second copy, so repeated
    /// calls return the same panel.
    /// </summary>
    public static BikeRaceSkillPanel Open() {
        BikeRaceSkillPanel _ui = UIManager.Instance.FindUISceneByType<BikeRaceSkillPanel>();
        if (_ui == null)
            _ui = UIManager.Instance.OpenScene<BikeRaceSkillPanel>("UI/Panel/BikeRacePanel/BikeRaceSkillPanel", false, true);
        else
            _ui.gameObject.SetActive(true);

        return _ui;
    }

    public static void Close() {
        BikeRaceSkillPanel sceneRank = UIManager.Instance.FindUISceneByType<BikeRaceSkillPanel>();

        if (sceneRank != null)
            UIManager.Instance.CloseScene(sceneRank);
    }

    private Transform mTrans;
    private GameObject itemHelp;
    private GameObject itemHelpPanel;
    private GameObject closeItemHelpPanel;
    private GameObject itemTmp;
    private UIGrid itemGrid;
    private Transform skillsParent;
    private List<CfgneedForSpeedItem> itemList = new List<CfgneedForSpeedItem>();
    private List<GameObject> clickBtns = new List<GameObject>();

    protected override void OnUIResLoaded() {
        mTrans = rootTransform;
        skillsParent = mTrans.Find("Anchor/skill/skills");

        for (int i = 0; i < skillsParent.childCount; i++) {
            // Slots start with their icon cleared, and UpdateSkill sets it when a slot receives an
            // item.
            skillsParent.GetChild(i).Find("Background").GetComponent<UISprite>().spriteName = "";
        }

        itemHelp = mTrans.Find("Anchor/skill/itemHelp/Bg").gameObject;
        UIEventListener.Get(itemHelp).onClick = delegate(GameObject o) {
            itemHelpPanel.SetActive(true);
        };

        itemHelpPanel = mTrans.Find("Anchor/itemHelpPanel").gameObject;
        closeItemHelpPanel = mTrans.Find("Anchor/itemHelpPanel/Content/CloseButton").gameObject;
        UIEventListener.Get(closeItemHelpPanel).onClick = delegate(GameObject o) {
            itemHelpPanel.SetActive(false);
        };

        itemTmp = mTrans.Find("Anchor/itemHelpPanel/Content/tmp").gameObject;
        itemGrid = mTrans.Find("Anchor/itemHelpPanel/Content/panel/grid").GetComponent<UIGrid>();

        for (int i = 0; i < skillsParent.childCount; i++) {
            UIEventListener.Get(skillsParent.GetChild(i).gameObject).onClick = ClickItem;
        }

        InitItemPanel();
    }

    /// <summary>
    /// With isGet, the item goes into the first slot whose stored data is null, and the loop stops
    /// there. If every slot is full, the item is not shown. Without isGet, every slot holding that
    /// id is passed to DeletSkill.
    /// </summary>
    public void UpdateSkill(int itemID, bool isGet) {
        Transform tran = null;

        for (int i = 0; i < skillsParent.childCount; i++) {
            tran = skillsParent.GetChild(i);
            Cfgrace_item data = UICustomDataHolder.Get(tran.gameObject).data as Cfgrace_item;

            if (isGet && data == null) {
                Cfgrace_item item = Cfgrace_item.Get(itemID);
                UICustomDataHolder.Get(tran.gameObject).data = item;
                UIResourPath.SetAllIcon(ResourceType.Skill, tran.Find("Background").GetComponent<UISprite>(), item.icon.ToString());
                return;
            }
            else if (!isGet && data != null) {
                if (data.id == itemID) {
                    DeletSkill(tran.gameObject);
                }
            }
        }

    }

    /// <summary>
    /// A slot is cleared only if ClickItem recorded it in clickBtns. A slot that was filled but
    /// never clicked keeps its data and icon.
    /// </summary>
    private void DeletSkill(GameObject obj) {

        for (int i = 0; i < clickBtns.Count; i++) {
            if (clickBtns[i] == obj) {
                UICustomDataHolder.Get(obj).data = null;
                obj.transform.Find("Background").GetComponent<UISprite>().spriteName = "";
                clickBtns.Remove(obj);
                return;
            }
        }
    }

    private void InitItemPanel() {
        // Rows are fetched by id from 1 through rowCount, so the item table is read as consecutive
        // ids starting at 1.
        for (int i = 1; i <= Cfgrace_item.rowCount; i++) {
            Cfgrace_item item = Cfgrace_item.Get(i);
            GameObject obj = NGUITools.AddChild(itemGrid.gameObject, itemTmp);
            // Each clone is switched on explicitly, whatever active state the template had.
            obj.SetActive(true);

            UIResourPath.SetAllIcon(ResourceType.Skill, obj.transform.Find("icon").GetComponent<UISprite>(), item.icon.ToString());
            obj.transform.Find("label").GetComponent<UILabel>().text = item.text;
            obj.transform.Find("name").GetComponent<UILabel>().text = item.name;
        }

        itemGrid.Reposition();
    }

    private void ClickItem(GameObject obj) {
        Cfgrace_item item = UICustomDataHolder.Get(obj).data as Cfgrace_item;

        if (item == null)
            return;

        // Each slot is recorded only once, however often it is clicked, so DeletSkill can later
        // find and remove it.
        if (!clickBtns.Contains(obj))
            clickBtns.Add(obj);

        // The id is sent as a byte, so only its low eight bits reach the request.
        BikeRaceManager.Instance.RequestUseItem((byte)item.id);
    }

    protected override void OnPreDestroy() {
    }
}
