/*
 * Shows a popup listing the items a task wants handed in and submits the hand-in. `Open` stores
 * the item pairs, task id and NPC code in static fields before creating the scene, because
 * `OnUIResLoaded` and `InitInfo` read them once loading finishes. A null or empty dictionary opens
 * nothing. When the panel already exists, only the static fields change, since rows are built in
 * `OnUIResLoaded`. The hand-in button submits the first pair when the bag holds enough, then
 * closes, and `OnPreDestroy` clears the statics.
 */
namespace TaskSys
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Goods;
    using UnityEngine;

    public class TaskHandinPanel : UIScene
    {
        /// <summary>
        /// These statics are shared by every instance: `Open` sets them and `OnPreDestroy` resets
        /// them.
        /// </summary>
        static ushort mTaskID = 0;
        static ulong mNpcCode = 0;
        static Dictionary<int, int> mItemDic;

        public static TaskHandinPanel Open(Dictionary<int, int> itemDic, ushort taskID, ulong npcCode)
        {
            if (itemDic == null)
            {
                return null;
            }
            if (itemDic.Count == 0)
            {
                return null;
            }
            mItemDic = itemDic;
            mTaskID = taskID;
            mNpcCode = npcCode;

            var panel = Common.UIManager.Instance.FindUISceneByType<TaskHandinPanel>(false);
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<TaskHandinPanel>(Config.MediaPath.UI + "Panel/Task/TaskHandinPanel", open_action_mask: true);
            }
            return panel;
        }

        public static void Close()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<TaskHandinPanel>(false);
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel);
            }
        }

        public override UISceneType sceneType
        {
            get
            {
                return UISceneType.PopUp;
            }
        }

        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();
            UIEventListener.Get(GameUtil.GetComponent<Transform>(rootGameObject, "close").gameObject).onClick = (go) =>
                {
                };
            UIEventListener.Get(GameUtil.GetComponent<UISprite>(rootGameObject, "handinBtn").gameObject).onClick = (go) =>
                {
                    // The hand-in request goes through the task manager's internal interface.
                    ITaskMangerInternal tmpPt = Singleton<TaskManager>.Instance;
                    ushort itemID = 0;
                    uint itemCount = 0;
                    // The loop breaks after the first entry, so only one pair is submitted. For
                    // example, from `{1001:3, 1002:5}` only the first pair the dictionary yields
                    // is sent.
                    foreach (var itemAccount in mItemDic)
                    {
                        itemID = (ushort)itemAccount.Key;
                        itemCount = (uint)itemAccount.Value;
                        break;
                    }
                    // The same split at 30000 used by `HandInTaskExecuter` picks item or equipment
                    // counts.
                    var itemdata = itemID <= 30000 ? Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemID) : Singleton<BackpackInfoManager>.Instance.GetEquipCountInBag(itemID);
                    if (itemdata >= itemCount)
                    {
                        // When the bag holds too few, no hand-in is sent, but the panel still
                        // closes below.
                        tmpPt.Handin(mTaskID, mNpcCode, itemID, itemCount);
                    }

                    Close();
                };
            UIEventListener.Get(GameUtil.GetComponent<UISprite>(rootGameObject, "cancelBtn").gameObject).onClick = (go) =>
            {
                Close();
            };
            InitInfo();
        }

        protected override void OnPreDestroy()
        {
            base.OnPreDestroy();
            // Resetting here keeps stale values from reaching an instance opened later without
            // `Open`.
            mTaskID = 0;
            mNpcCode = 0;
            mItemDic = null;
        }

        void InitInfo()
        {
            if (mItemDic == null)
            {
                return;
            }
            var label = GameUtil.GetComponent<UILabel>(rootGameObject, "info");
            var item = GameUtil.GetComponent<Transform>(rootGameObject, "ItemList/Item");
            // The info label is cleared, then each pair is appended as name, `x` and count with no
            // separator. For example, Herb 3 and Ore 2 give "Herbx3Orex2".
            label.text = "";
            foreach (var acc in mItemDic)
            {
                string name = "";
                int itemCount = 1;
                System.Boolean IsItem = true;
                // Ids above 30000 use equipment config and counts. A pair with no config is
                // skipped and gets no row.
                if (acc.Key > 30000)
                {
                    var cfg = Database.Cfgequipment.Get(acc.Key);
                    if (cfg == null)
                    {
                        continue;
                    }
                    itemCount = Singleton<BackpackInfoManager>.Instance.GetEquipCountInBag(acc.Key);
                    name = cfg.Name;
                    IsItem = false;
                }
                else
                {
                    var cfg = Database.Cfgitem.Get(acc.Key);
                    if (cfg == null)
                    {
                        continue;
                    }
                    itemCount = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(acc.Key);
                    name = cfg.name;
                    IsItem = true;
                }
                // The template row is cloned under its own parent. `Reposition` at the end lays
                // out every clone on the grid.
                GameObject temp = UnityEngine.Object.Instantiate(item.gameObject) as GameObject;
                temp.transform.parent = item.parent;
                temp.transform.localScale = Vector3.one;
                temp.SetActive(true);
                GameObject item_icon = temp.transform.Find("Icon").gameObject;
                // The id is stored as a string on the icon so `ClickItem` can parse it back.
                Common.UICustomDataHolder.Get(item_icon).data = acc.Key.ToString();
                UIEventListener.Get(item_icon).onClick = ClickItem;
                string numStr = "{0}";
                // The owned count is red when it is below the required count and green otherwise.
                // For example, owning 2 of 3 shows a red "2" followed by "/3".
                if (acc.Value > itemCount)
                {
                    numStr = GameUtil.ColourStringForNGUI("ff0000", numStr);
                }
                else
                {
                    numStr = GameUtil.ColourStringForNGUI("00ff00", numStr);
                }
                if (IsItem)
                {
                    ItemSet.SetItem(item_icon, acc.Key, 1);
                }
                else
                {
                    ItemSet.SetEquip(item_icon, acc.Key);
                }

                GameUtil.GetComponent<UILabel>(temp, "Name").text = name;
                GameUtil.GetComponent<UILabel>(temp, "label").text = string.Format(numStr + "/{1}", itemCount, acc.Value);
                label.text += string.Format("{0}x{1}", name, acc.Value);
            }
            item.parent.GetComponent<UIGrid>().Reposition();
        }

        void ClickItem(GameObject obj)
        {
            int itemID = int.Parse(Common.UICustomDataHolder.Get(obj).data as string);
            // Ids below 30000 get item tips. An id of exactly 30000 takes the equipment branch
            // here, while `InitInfo` treats it as an item.
            if (itemID < 30000)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemID, obj, false, null, null, null, true);
                return;
            }
            Database.Cfgequipment e = Database.Cfgequipment.Get(itemID);
            if (e != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemID, e.QualityType, false, obj);
            }
        }
    }
}
