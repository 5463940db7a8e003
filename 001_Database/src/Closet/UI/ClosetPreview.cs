/*
 * Shows a preview of fashion collection sets. On the left is a list of sets, ordered by how many
 * of their pieces the player owns. On the right are the selected set's pieces, each marked as
 * owned or locked. The constructor caches the UI nodes and starts a coroutine that fills the left
 * list one entry per frame and selects the first entry; it also writes the total bonus of all
 * owned sets. Selecting a set restarts a second coroutine that fills the right list, sends the
 * set's piece ids to the center area, and writes that set's bonus labels. Close stops both
 * coroutines, destroys every spawned entry, shows the LevelUp node again and calls CloseAction
 * with false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Closet.Model;
using Database;
using Object = UnityEngine.Object;
using UnityEngine;
using Common;

namespace Closet.UI
{
    class ClosetPreview : ClosetUIBase
    {
        /// <summary>
        /// Localized format strings filled in the constructor; STR_SpecialATTGOT is only loaded in
        /// Select when a set has an extra gain.
        /// </summary>
        private string STR_POINTSCORE = "";
        private string STR_BASEATTGOT = "";
        private string STR_SpecialATTGOT = "";
        private string STR_GOT = "";
        private string STR_DOSTH_GET = "";
        private GameObject mWholeAtt;
        private UILabel mAContent;
        private UILabel mBContent;
        private UILabel mCContent;

        private GameObject mSelected;
        private GameObject mSelectedRight;

        /// <summary>
        /// mItemList holds the left set entries and mItemListPriview the right piece entries; both
        /// are destroyed and cleared on Close.
        /// </summary>
        private readonly List<GameObject> mItemList = new List<GameObject>();
        private readonly List<GameObject> mItemListPriview = new List<GameObject>();
        private GameObject mItemTem;
        private UIGrid mItemGrid;

        private GameObject mItem;
        private UIGrid mGrid;
        private Transform mNode;
        /// <summary>
        /// mCoroutine drives the left list and mCoroutineItem the right list; both run on
        /// Common.Root.coro, so they keep running until stopped here.
        /// </summary>
        private Coroutine mCoroutine;
        private Coroutine mCoroutineItem;
        public Action<bool> CloseAction;
        public ClosetPreview(Transform node, Transform root) : base(node, root, eClosetUIType.CpPreview)
        {

            STR_POINTSCORE = Locale.TextManager.Instance.GetText(Locale.TextDef.closet_addscore2);
            STR_BASEATTGOT = Locale.TextManager.Instance.GetText(Locale.TextDef.closet_baseattgot);
            STR_GOT = Locale.TextManager.Instance.GetText(Locale.TextDef.closet_got);
            STR_DOSTH_GET = Locale.TextManager.Instance.GetText(Locale.TextDef.closet_dosth_get);
            mManager = ClosetManager.Instance;
            mNode = node;
            mNode.gameObject.SetActive(true);
            mItem = mNode.FindChild("CollectionList/Item").gameObject;
            mGrid = GameUtil.GetComponent<UIGrid>(mNode, "CollectionList");
            mItemGrid = GameUtil.GetComponent<UIGrid>(mNode, "ItemList");
            mItemTem = mNode.FindChild("ItemList/Item").gameObject;
            mAContent = GameUtil.GetComponent<UILabel>(mNode, "Label/A/content");
            mBContent = GameUtil.GetComponent<UILabel>(mNode, "Label/B/content");
            mWholeAtt = mNode.FindChild("WholeAtt").gameObject;
            // The backdrop is stretched to the full UI screen size, and skipped if the node has no
            // Back sprite.
            var back = GameUtil.GetComponent<UISprite>(node, "Back");
            if (back != null)
            {
                back.width = GameUtil.GetUIScreenWidth();
                back.height = GameUtil.GetUIScreenHeight();
            }
            
            UIEventListener.Get(GameUtil.GetComponent<Transform>(node, "Return/ReturnBtn").gameObject).onClick =
            (go) =>
            {
                Close();
            };

            if (mCoroutine != null)
            {
                Common.Root.coro.StopCoroutine(mCoroutine);
            }

            mCoroutine = Common.Root.coro.StartCoroutine(RefrashSetList());
            CollectAllWholeSetInfo();
            mWholeAtt.SetActive(true);
            // LevelUp stays hidden while the preview is open; Close turns it back on.
            mClosetPanel.transform.FindChild("AnchorCenter/LevelUp").gameObject.SetActive(false);
        }

        public void Close()
        {
            mClosetPanel.transform.FindChild("AnchorCenter/LevelUp").gameObject.SetActive(true);
            mNode.gameObject.SetActive(false);
            if (mCoroutine != null)
            {
                Common.Root.coro.StopCoroutine(mCoroutine);
                mCoroutine = null;
            }
            if (mCoroutineItem != null)
            {
                Common.Root.coro.StopCoroutine(mCoroutineItem);
                mCoroutineItem = null;
            }

            if(CloseAction != null)
                CloseAction(false);
            foreach (var i in mItemList)
            {
                Object.Destroy(i);
            }
            mItemList.Clear();

            foreach (var i in mItemListPriview)
            {
                Object.Destroy(i);
            }

            mItemListPriview.Clear();
        }
        /// <summary>
        /// Rebuilds the left list: it destroys old entries, sorts sets by owned piece count in
        /// descending order and adds one entry per frame. For example, a set with 3 owned pieces
        /// comes before one with 1 owned piece. Ties return 0, and List.Sort is unstable, so equal
        /// sets may appear in any order.
        /// </summary>
        IEnumerator RefrashSetList()
        {
            foreach (var i in mItemList)
            {
                Object.Destroy(i);
            }
            mItemList.Clear();

            // Waits a frame so the deferred Object.Destroy calls finish before new entries are
            // placed in the grid.
            yield return true;

            var isFirst = true;
            var allFasionSetList = new List<CfgfashionCollection>(mManager.AllFasionSetData.Keys);
            allFasionSetList.Sort((itemA, itemB) =>
            {
                var cA = 0;
                mManager.AllFasionSetData[itemA].ForEach((data) =>
                {
                    if (mManager.MyFasionData.ContainsKey(data))
                    {
                        cA++;
                    }
                });
                var cB = 0;
                mManager.AllFasionSetData[itemB].ForEach((data) =>
                {
                    if (mManager.MyFasionData.ContainsKey(data))
                    {
                        cB++;
                    }
                });

                if (cA == cB)
                    return 0;
                return cA > cB ? -1 : 1;
            });

            foreach (var fashioncollection in allFasionSetList)
            {
                var item = AddItem(fashioncollection);
                mGrid.Reposition();

                // Only the first (most-owned) set is selected automatically, right after its entry
                // is added.
                if (isFirst)
                {
                    Select(fashioncollection, item);
                    isFirst = !isFirst;
                }

                yield return true;
            }
        }
        /// <summary>
        /// Clones the hidden template under the grid and labels it with the set name. Clicking it
        /// calls Select, and it is tracked in mItemList so it can be destroyed later.
        /// </summary>
        GameObject AddItem(CfgfashionCollection set)
        {
            var item = Object.Instantiate(mItem);
            item.transform.SetParent(mGrid.transform);
            item.gameObject.SetActive(true);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;

            item.GetComponentInChildren<UILabel>().text = set.name;
            item.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
                                                            {
                                                                Select(set, item);
                                                            }));
            mItemList.Add(item);
            return item;
        }
        /// <summary>
        /// Switches the preview to one set: it restarts the right list, updates the center model
        /// and highlight, and fills labels A, B and C.
        /// </summary>
        void Select(CfgfashionCollection set, GameObject item)
        {
            // Removes the previous set's pieces at once; the list itself is cleared when the new
            // RefrashItemList runs to its first yield inside StartCoroutine.
            if (mCoroutineItem != null)
            {
                Common.Root.coro.StopCoroutine(mCoroutineItem);
                foreach (var i in mItemListPriview)
                {
                    Object.DestroyImmediate(i);
                }
            }
            mCoroutineItem = Common.Root.coro.StartCoroutine(RefrashItemList(mManager.AllFasionSetData[set]));
            var idList = new List<int>();
            mManager.AllFasionSetData[set].ForEach((cfg) =>
            {
                idList.Add(cfg.Id);
            });
            // The ids of every piece in the set are passed to the center area together.
            GetUIArea<ClosetPanelCenter>().SetFashion(idList.ToArray());
            if (mSelected != null)
            {
                mSelected.gameObject.SetActive(false);
            }

            mSelected = item.transform.FindChild("Selected").gameObject;
            mSelected.SetActive(true);

            // The career bonus from GetAttadd is shown with one decimal, e.g. 3.5.
            var numA = GetAttadd(set);
            var numC = set.Extra_gain;
            mAContent.text = string.Format(STR_BASEATTGOT, numA.ToString("0.0"));
            mBContent.text = string.Format(STR_POINTSCORE, set.suitPoint);
            // Label C appears only when Extra_gain has rows, and only the first row is read: [0]
            // is the battle property id, [1] the value and [2] a mode flag. With [x, 120, 0] the
            // value text is "120"; with [x, 0.05, 1] it is "5.0%". If no property info is found, C
            // stays visible with its earlier text.
            if (numC == null || numC.Length == 0)
            {
                mNode.FindChild("Label/C").gameObject.SetActive(false);
            }
            else
            {
                mNode.FindChild("Label/C").gameObject.SetActive(true);
                mCContent = GameUtil.GetComponent<UILabel>(mNode, "Label/C/content");
                STR_SpecialATTGOT = Locale.TextManager.Instance.GetText(Locale.TextDef.closet_Special);
                var desc1 = CfgbattlePropInfo.Get((int)numC[0][0]);
                if (desc1 != null)
                {
                    if (numC[0][2] == 0)
                    {
                        var valueText = ((int)numC[0][1]).ToString();
                        mCContent.text = string.Format(STR_SpecialATTGOT, desc1.desc, valueText);
                    }
                    else
                    {
                        mCContent.text = string.Format(STR_SpecialATTGOT, desc1.desc, (numC[0][1] * 100).ToString("0.0") + "%");
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as RefrashSetList for the set's pieces. The scroll view is reset after each
        /// add so the list stays at its start, and the first piece is highlighted.
        /// </summary>
        IEnumerator RefrashItemList(List<Cfgfashion> itemList)
        {
            foreach (var i in mItemListPriview)
            {
                Object.Destroy(i);
            }
            mItemListPriview.Clear();
            yield return true;

            var scrollView = mItemGrid.GetComponent<UIScrollView>();
            var isFirst = true;
            foreach (var cfg in itemList)
            {
                var item = AddRightItem(cfg);
                mItemListPriview.Add(item);
                mItemGrid.Reposition();
                scrollView.ResetPosition();
                if (isFirst)
                {
                    SelectRight(item);
                    isFirst = !isFirst;
                }
                yield return true;
            }
        }
        /// <summary>
        /// Picks the icon by career: Warrior uses Icon[0], Magician Icon[1] and Bravo Icon[2]; any
        /// other career keeps Icon[0].
        /// </summary>
        GameObject AddRightItem(Cfgfashion cfg)
        {
            var resId = cfg.Icon[0];
            switch (mCareer)
            {
                case Career.Warrior:
                    resId = cfg.Icon[0];
                    break;
                case Career.Magician:
                    resId = cfg.Icon[1];
                    break;
                case Career.Bravo:
                    resId = cfg.Icon[2];
                    break;
            }

            // A piece counts as locked when it is not in MyFasionData. The value is captured at
            // creation, so the click handler below does not see later changes.
            var isLock = !mManager.MyFasionData.ContainsKey(cfg);
            var item = Object.Instantiate(mItemTem);
            item.SetActive(true);
            item.transform.SetParent(mItemGrid.transform);
            item.transform.localScale = Vector3.one;

            UIResourPath.SetAllIcon(ResourceType.Item, GameUtil.GetComponent<UISprite>(item, "Icon"), resId.ToString());
            var level = GameUtil.GetComponent<UILabel>(item, "label");
            // Owned pieces show STR_GOT wrapped in an NGUI colour tag; locked ones show
            // STR_DOSTH_GET in grey.
            level.text = isLock ? STR_DOSTH_GET : "[6fbf00]" + STR_GOT + "[-]";
            if (isLock) { level.color = Color.grey; }

            // Clicking the label of a locked piece closes the preview and sends the manager to
            // that piece's SubType as a fashion type; clicking an owned label does nothing.
            UIEventListener.Get(level.gameObject).onClick = (go) =>
            {
                if (isLock)
                {
                    Close();
                    mManager.SelectFashionType((eFashionType)cfg.SubType);
                }
            };

            var name = GameUtil.GetComponent<UILabel>(item, "Name");
            name.text = cfg.fashion;
            name.color = isLock ? Color.grey : name.color;

            UIEventListener.Get(item.transform.FindChild("Btn").gameObject).onClick = (go) => { SelectRight(item); };
            return item;
        }

        /// <summary>
        /// Keeps exactly one right entry highlighted by hiding the previously selected marker
        /// first.
        /// </summary>
        private void SelectRight(GameObject item)
        {
            if (mSelectedRight != null)
            {
                mSelectedRight.gameObject.SetActive(false);
            }

            mSelectedRight = item.transform.FindChild("Selected").gameObject;
            mSelectedRight.SetActive(true);
        }
        /// <summary>
        /// Sums the career bonus of every set for which HavedThis is true. For example, two owned
        /// sets with 0.02 and 0.03 give 2.0 + 3.0, shown as "5.0".
        /// </summary>
        void CollectAllWholeSetInfo()
        {
            float numSum = 0;
            foreach (var set in mManager.AllFasionSetData)
            {
                if (mManager.HavedThis(set.Key))
                {
                    numSum += GetAttadd(set.Key);
                }
            }

            GameUtil.GetComponent<UILabel>(mWholeAtt, "Label").text = string.Format(STR_BASEATTGOT, numSum.ToString("0.0"));
        }
        /// <summary>
        /// Chooses the bonus table by career: Warrior reads Paladin, Magician Wizard and Bravo
        /// Assassin. It returns 0 for other careers or a null table, and otherwise scales only
        /// [0][1] by 100, so 0.035 becomes 3.5.
        /// </summary>
        float GetAttadd(CfgfashionCollection set)
        {
            float[][] careerBonus = null;
            switch (mCareer)
            {
                case Career.Warrior: careerBonus = set.Paladin; break;
                case Career.Magician: careerBonus = set.Wizard; break;
                case Career.Bravo: careerBonus = set.Assassin; break;
            }
            if (careerBonus == null) { return 0; }
            return careerBonus[0][1] * 100;
        }
    }
}
