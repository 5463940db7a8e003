/*
 * Builds the closet's left column of fashion-type tabs and keeps their look in step with the
 * closet manager. The constructor clones one template item per type found in the manager's fashion
 * data, in ascending enum order, and records each clone in a type-to-item map. Clicking a tab asks
 * the manager to select that type; the selection-change event then restyles tabs through Select.
 * The fashion-result event refreshes each tab's red-point marker. Event subscriptions made in the
 * constructor are removed again in Release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Closet.Model;
using Network.Messages;
using Database;
using System.Text.RegularExpressions;
using Common;


namespace Closet.UI
{
    class ClosetPanelLeft : ClosetUIBase
    {
        /// <summary>
        /// 同DataManager
        /// </summary>
        private IClosetInternal mManagerIns;
        private GameObject mReset;
        /// <summary>
        /// mItemTem
        /// </summary>
        private GameObject mItemTem;
        /// <summary>
        /// 容器
        /// </summary>
        private UIGrid mItemGrid;
        /// <summary>
        /// Maps each fashion type to its tab object; filled only by AddItem, so the event handlers
        /// can index only types that were present when the panel was built.
        /// </summary>
        private Dictionary<eFashionType, GameObject> mItemHeap = new Dictionary<eFashionType, GameObject>();
        private Transform mNode;

        public ClosetPanelLeft(Transform node, Transform root)
            : base (node, root, eClosetUIType.CpLeft)
        {
            mNode = node;

            // The template lives inside the grid, so clones parented to the grid sit beside it.
            mItemGrid = node.FindChild("ItemGrid").GetComponent<UIGrid>();

            mItemTem = node.FindChild("ItemGrid/Item").gameObject;

            mReset = node.FindChild("reset").gameObject;

            mManagerIns = Singleton<ClosetManager>.Instance;

            // 列表类型
            var typeColl = mManagerIns.AllFasionData;
            if (typeColl != null)
            {
                // 类型
                var list = new List<eFashionType>(typeColl.Keys);
                // 排序
                list.Sort((eFashionType a, eFashionType b) =>
                {
                    // Orders types by their enum value, so tabs appear in ascending enum order
                    // regardless of dictionary order.
                    return a < b ? -1 : 1;
                });

                mItemHeap.Clear();

                foreach (eFashionType tp in list)
                    AddItem(tp);

                // Lays out the grid only once, after every clone has been added.
                mItemGrid.Reposition();

                mManagerIns.SelectFashionType(mManager.CurSelectType);

                // The template is hidden only after cloning, so it never shows as an extra tab.
                mItemTem.SetActive(false);
            }

            UIEventListener.Get(mReset).onClick = OnResetClick;

            mManager.FashionOperateResultEvent += MManager_FashionOperateResultEvent;

            mManager.SelectFashionTypeChangeEvent += MManager_SelectFashionTypeChangeEvent;
        }


        #region 功能方法

        protected override void Release()
        {
            // Unsubscribes the same two handlers added in the constructor, so the manager keeps no
            // reference to a released panel.
            mManager.FashionOperateResultEvent -= MManager_FashionOperateResultEvent;

            mManager.SelectFashionTypeChangeEvent -= MManager_SelectFashionTypeChangeEvent;
        }


        /// <summary>
        /// 增加item
        /// </summary>
        private void AddItem(eFashionType type)
        {
            // Each tab is a copy of the template and is reset to full scale at the world origin
            // before the grid lays it out.
            var go = GameObject.Instantiate(mItemTem) as GameObject;

            go.SetActive(true);

            go.transform.SetParent(mItemGrid.transform);

            go.transform.localScale = UnityEngine.Vector3.one;

            go.transform.position = UnityEngine.Vector3.zero;

            // The lambda captures this call's type, so each tab selects its own type when clicked.
            UIEventListener.Get(go).onClick = delegate(GameObject o)
            {
                mManagerIns.SelectFashionType(type);
            };
            // Select runs before the item is added to mItemHeap, so the skip check inside Select
            // cannot match this new item yet.
            Select(type, go);

            mItemHeap.Add(type, go);


        }

        private string GetSpriteName(eFashionType type, eLabelState state)
        {
            string value = "error";
            switch (type)
            {
                case eFashionType.Back: value = "Wing";
                    break;
                case eFashionType.Breastplate: value = "cloth";
                    break;
                case eFashionType.Emoticon: value = "expression";
                    break;
                case eFashionType.Hand: value = "Weapon";
                    break;
                case eFashionType.Helmat: value = "head";
                    break;
                case eFashionType.Spirit: value = "elf";
                    break;
                default:
                    break;
            }
            // Combines a per-type base name with the numeric state, e.g. Back in a state whose
            // value is 2 gives "Wing_2"; unlisted types give "error_" plus the number.
            return string.Format("{0}_{1}", value, (int)state);

        }
        private String GetSpriteName(eLabelState state)
        {
            // The background sprite has only two forms: suffix 1 for Selected, 0 for any other
            // state.
            return string.Format("Bg_lab_{0}", state == eLabelState.Selected ? 1 : 0);
        }
        private void Select(eFashionType type, GameObject item)
        {
            UILabel lbl = item.GetComponentInChildren<UILabel>();
            UISprite spt = item.GetComponent<UISprite>();
            UISprite sptMask = GameUtil.GetComponent<UISprite>(item, "Sprite");
            UIButton btn = item.GetComponent<UIButton>();

            spt.spriteName = GetSpriteName(type, eLabelState.UnLock);
            sptMask.spriteName = GetSpriteName(eLabelState.UnLock);
            // Restyles every other tab in the grid except the one already mapped to the current
            // selection.
            UIButton[] buttons = mItemGrid.GetComponentsInChildren<UIButton>();
            if (buttons != null)
                foreach (UIButton b in buttons)
                {
                    if (mItemHeap.ContainsKey(mManager.CurSelectType) && mItemHeap[mManager.CurSelectType] == b.gameObject)
                    {
                        continue;
                    }
                    // Sets only the last digit of the sprite name to 1, e.g. "head_0" becomes
                    // "head_1".
                    b.normalSprite = Regex.Replace(b.normalSprite, @"\d$", 1.ToString());
                    b.gameObject.GetComponent<UISprite>().spriteName = b.normalSprite;
                    // sptMask was just set to the UnLock background, so each restyled tab gets the
                    // suffix-0 background.
                    GameUtil.GetComponent<UISprite>(b.gameObject, "Sprite").spriteName = sptMask.spriteName;

                }
            // The item shows the Selected sprite only when its type equals the manager's current
            // selection; otherwise it shows UnSelected.
            spt.spriteName = GetSpriteName(type, type == mManager.CurSelectType ? eLabelState.Selected : eLabelState.UnSelected);
            sptMask.spriteName = GetSpriteName(type == mManager.CurSelectType ? eLabelState.Selected : eLabelState.UnSelected);

            btn.normalSprite = spt.spriteName;
            // The red point reflects the manager's FashionActivate answer for this type.
            item.transform.FindChild("RedPoint").gameObject.SetActive(mManager.FashionActivate(type, true));

            spt.SetDirty();
        }

        /// <summary>
        /// 时装操作完成
        /// </summary>
        /// <param name="msg">如果参数为空, 更新所有类型, 反之更新单个类型</param>
        private void MManager_FashionOperateResultEvent(GS2U_FashionResult msg)
        {
            #region 空处理, 所有类型
            // A null message means refresh every tab's red point.
            if (msg == null)
            {
                foreach (KeyValuePair<eFashionType, GameObject> data in mItemHeap)
                {
                    data.Value.transform.FindChild("RedPoint").gameObject.SetActive(mManager.FashionActivate(data.Key, true));

                }
                return;
            }
            #endregion
            // Only results whose m_type is 0 update a marker; others are ignored.
            if (msg.m_type != 0)
                return;

            var cfg = Cfgfashion.Get((int)msg.m_fashionID);

            if (cfg == null)
                return;

            // The config's SubType is read as the fashion type, which must be a key in mItemHeap
            // or the indexer throws.
            eFashionType type = (eFashionType)cfg.SubType;

            mItemHeap[type].transform.FindChild("RedPoint").gameObject.SetActive(mManager.FashionActivate(type, true));
        }

        /// <summary>
        /// 改变选择的类型
        /// </summary>
        /// <param name="type">类型</param>
        private void MManager_SelectFashionTypeChangeEvent(eFashionType type)
        {
            // The type must have a tab in mItemHeap; the indexer throws for any other type.
            Select(type, mItemHeap[type]);
        }

        public void ChangeSelectType(eFashionType type)
        {
            // Only asks the manager to select the type; restyling happens when the manager raises
            // its selection-change event.
            mManagerIns.SelectFashionType(type);
        }

        /// <summary>
        /// 重置当前显示时装
        /// </summary>
        private void OnResetClick(GameObject go)
        {
            // Delegates to the center panel's Reset, which restores the fashion shown there.
            GetUIArea<ClosetPanelCenter>().Reset();

        }
        #endregion

    }
}
