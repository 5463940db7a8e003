/*
 * Lists where materials can be obtained, with one row per qualifying CfgAccessresources entry and
 * the count the player holds. A coroutine walks the table and adds at most one row per frame.
 * Every row is built by filling in a single template through cached label and sprite references
 * and then copying it, so the fields must be set before the copy. Rows are kept by config ID in
 * addClone. Later passes, started by OnEnable or by UpdateAll, find rows already built and only
 * rewrite their count text. Clicking a row's button opens the related menu through
 * ImproveForcePanel.OpenOtherPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Database;
using UnityEngine;
using Common;

namespace ImproveFoece
{
    public class GetMaterial : MonoBehaviour
    {
        /// <summary>
        /// Position in the config array. OnEnable and UpdateAll reset it to 0 so that the scan
        /// starts over.
        /// </summary>
        private int loadNum;
        /// <summary>
        /// Count of rows created so far, which sets each new row's vertical offset. It is never
        /// reset, so new rows always go below the earlier ones.
        /// </summary>
        private int index;
        private int iconHeight;
        private GameObject parent;
        private GameObject clone;
        private UISprite iconSpr;
        private UILabel valueLab;
        private UILabel promptLab;
        private UILabel getWayLab;
        /// <summary>
        /// Built rows by config ID. Because a row is only added the first time its ID passes the
        /// filter, a row is never built twice.
        /// </summary>
        private Dictionary<int, Transform> addClone = new Dictionary<int, Transform>();

        void Awake()
        {
            parent = transform.FindChild("List/Grid").gameObject;
            Transform clone = transform.FindChild("Clone");
            // The template is parked at GameUtil.Impossible_3DPosition; only its copies are placed
            // in the grid.
            clone.position = GameUtil.Impossible_3DPosition;
            this.clone = clone.gameObject;
            // These references point into the template, not into any copy. AddPage writes through
            // them before copying.
            iconSpr = clone.FindChild("Info/Icon").GetComponent<UISprite>();
            valueLab = clone.FindChild("Info/Value").GetComponent<UILabel>();
            promptLab = clone.FindChild("Prompt").GetComponent<UILabel>();
            getWayLab = clone.FindChild("GetWay").GetComponent<UILabel>();
            iconHeight = iconSpr.height;
        }

        void OnEnable()
        {
            loadNum = 0;
            StartCoroutine(UpdatePageInfo());
        }

        public void UpdateAll()
        {
            loadNum = 0;
            // Unity cannot start a coroutine on an inactive object. While the page is hidden, the
            // rescan in OnEnable covers the update instead.
            if (this.gameObject.activeInHierarchy)
                StartCoroutine(UpdatePageInfo());
        }

        private IEnumerator UpdatePageInfo()
        {
            CfgAccessresources[] keys = Database.CfgAccessresources.GetAll();
            while (loadNum < keys.Length)
            {
                CfgAccessresources dbInfo = keys[loadNum];
                // An entry passes when it exists, new_rule is 0 and its menu is active. Entries
                // whose exRelation_UI is 22 must also pass IsDailyActive for exRelation_UI_Son.
                if (dbInfo != null && dbInfo.new_rule == 0 && MainMenuPanel.IsMenuActive((TMenuType)dbInfo.exRelation_UI))
                {
                    if (dbInfo.exRelation_UI != 22 || Singleton<Daily.DailyManager>.Instance.IsDailyActive(dbInfo.exRelation_UI_Son))
                    {
                        AddPage(dbInfo);
                        // The wait happens only after a row is added or refreshed, so skipped
                        // entries cost no frame. For example, 10 entries with 4 passing take 4
                        // frames.
                        yield return new WaitForEndOfFrame();
                    }
                }
                loadNum++;
            }
            // The grid is repositioned once, after the scan finishes.
            UIGrid uiGrid = gameObject.GetComponentInChildren<UIGrid>();
            if (uiGrid != null)
            {
                uiGrid.Reposition();
            }
        }

        private void AddPage(CfgAccessresources dbInfo)
        {
            Transform clone = null;

            // An already built row only has its count updated; its text, icon and click target
            // stay as first built.
            if (addClone.TryGetValue(dbInfo.ID, out clone))
            {
                // For Type_id 84 the count is the number of items in the pet-bag container.
                // Otherwise it is GetItemNum passed through UIData.GetStrNum with 4. The count is
                // shown only when Number_display is 1; any other value shows "-".
                string countText = dbInfo.Type_id == 84 ? Goods.BackpackInfoManager.Instance.GetContainerTypeItemNum(Goods.ContainerType.Item_Location_Pet_Bag).ToString() : UIData.GetStrNum((uint)Goods.BackpackInfoManager.GetItemNum(dbInfo.Type, dbInfo.Type_id), 4);
                clone.FindChild("Info/Value").GetComponent<UILabel>().text = dbInfo.Number_display == 1 ? countText : "-";
                return;
            }
            if (dbInfo.Type_id == 84)
            {
                valueLab.text = dbInfo.Number_display == 1 ? Goods.BackpackInfoManager.Instance.GetContainerTypeItemNum(Goods.ContainerType.Item_Location_Pet_Bag).ToString() : "-";
            }
            else
            {
                valueLab.text = dbInfo.Number_display == 1 ? UIData.GetStrNum((uint)Goods.BackpackInfoManager.GetItemNum(dbInfo.Type, dbInfo.Type_id), 4) : "-";
            }
            promptLab.text = dbInfo.Description_1;
            getWayLab.text = dbInfo.Description_2;

            // A Type of 1 treats Type_id as a WealthType and uses a money icon. Otherwise the
            // item's icon path is used, or an empty string when the item id is not found.
            if (dbInfo.Type == 1)
            {
                UIResourPath.SetMoneyIcon((WealthType)dbInfo.Type_id, iconSpr);
            }
            else
            {
                Cfgitem item = Cfgitem.GetFromDict(dbInfo.Type_id);
                UIResourPath.SetAllIcon(ResourceType.Item, iconSpr, item == null ? string.Empty : item.iconPath.ToString());
            }

                // The copy takes the template's current state, including the text and icon set
                // just above.
                GameObject go = NGUITools.AddChild(parent, this.clone);

            if (go != null)
            {
                go.SetActive(true);
                clone = go.transform;
                addClone[dbInfo.ID] = clone;
                // Rows are stacked 104.6 units apart, so the third row (index 2) sits at y -209.2,
                // until the grid repositions them at the end of the scan.
                clone.localPosition = new Vector3(0, -104.6f * index, 0);
                // The handler captures this entry's dbInfo, so each button opens its own menu and
                // sub id.
                UIEventListener.Get(clone.FindChild("Btn").gameObject).onClick = (GameObject _go) =>
                {
                    ImproveForcePanel.OpenOtherPanel((TMenuType)dbInfo.exRelation_UI, dbInfo.exRelation_UI_Son);
                };

                index++;
            }
        }
    }
}
