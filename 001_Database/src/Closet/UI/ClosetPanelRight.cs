/*
 * Drives the closet's right-hand panel. It lists the fashion entries of the chosen slot, lets the
 * player pick one and a duration, shows the cost and unlock condition, and sends buy, dress and
 * undress requests through mManager. A slot change from the manager restarts a coroutine that
 * destroys the old item objects, sorts the slot's data, moves the worn entry to the front and adds
 * one item per frame into mItemDic. Selecting an item rebuilds the duration toggles. Turning one
 * on resets mIsOK, lets SetConsume and SetCondional AND their checks into it, and then calls
 * RefrashUnlockState to set the buttons and the per-frame countdown. Operation results from the
 * manager refresh the unlock state and the lock, limit and red-point markers on the listed items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Database;
using Closet.Model;
using Goods;
using Network;
using Network.Messages;
using Locale;
using UICommon;
using UnityEngine;

namespace Closet.UI
{
    class ClosetPanelRight : ClosetUIBase
    {
        /// <summary>
        /// Per-frame callback run by Update. RefrashUnlockState clears it on every call and sets it
        /// only for an owned timed item while a non-zero duration is selected, so the
        /// remaining-time label updates.
        /// </summary>
        System.Action mRefrashTime;
        /// <summary>
        /// The selected fashion entry. The rebuild sets it to the first item added, and
        /// OnSelectItem sets it on explicit selection. The unlock handler, SetConsume, SetCondional
        /// and RefrashUnlockState all read it.
        /// </summary>
        Database.Cfgfashion mCurrentItem;
        //默认永久
        uint mCurItemTime;
        //条件是否满足
        bool mIsOK = true;
        /// <summary>
        /// Duration toggles built by OnSelectItem for the current item; they are destroyed and
        /// cleared before the next set is built.
        /// </summary>
        List<UIToggle> mTimeItemList = new List<UIToggle>();
        /// <summary>
        /// Maps each listed entry to its instantiated item. OnSelectItem indexes it with
        /// mCurrentItem, so the current item must be present here. SetOpenItem treats an empty
        /// dictionary as a grid that has not been built yet.
        /// </summary>
        Dictionary<Database.Cfgfashion, GameObject> mItemDic = new Dictionary<Database.Cfgfashion, GameObject>();
        /// <summary>
        /// The running rebuild coroutine, kept so a new rebuild can stop it before starting.
        /// </summary>
        Coroutine mCoroutine;
        /// <summary>
        /// Assigned on every loop pass in OnSelectItem, so it ends up holding the last duration
        /// item created. Update watches its x position.
        /// </summary>
        GameObject mFirstTimeItem;
        private UILabel mTimeLabel;
        private GameObject mUnlockLabel;
        private GameObject mBtnList;
        private GameObject mDressBtn;
        private GameObject mUndressBtn;
        private GameObject mUnlockBtn;
        private GameObject mContional;
        private GameObject mSelected;

        private UIGrid mTimeGrid;
        private Transform mTimeItem;
        private GameObject mTimeLimit;

        private UIGrid mItemGrid;
        private Transform mNode;

        /// <summary>
        /// Localized strings loaded once in the constructor. STR_ADDPOINTS is used as a format
        /// string with the fashion point value, and STR_DAY is appended to a day count.
        /// </summary>
        string STR_ADDPOINTS = "";
        string STR_DAY = "";
        string STR_FOREVER = "";
        string STR_CONSUME = "";
        /// <summary>
        /// Item id requested by SetOpenItem before the grid exists. The next rebuild selects and
        /// scrolls to it, then resets it to 0 so it applies only once.
        /// </summary>
        int m_opneItemId = 0;

        /// <summary>
        /// Caches child nodes by path, wires the button handlers and subscribes to two manager
        /// events; Release removes both subscriptions.
        /// </summary>
        public ClosetPanelRight(Transform node, Transform root) : base(node, root, eClosetUIType.CpRight)
        {
            STR_ADDPOINTS = Singleton<TextManager>.Instance.GetText(TextDef.closet_addscore1);
            STR_DAY = Singleton<TextManager>.Instance.GetText(TextDef.closet_day);
            STR_FOREVER = Singleton<TextManager>.Instance.GetText(TextDef.buff_eternal);
            STR_CONSUME = Singleton<TextManager>.Instance.GetText(TextDef.closet_consume);
            mNode = node;
            mItemGrid = node.FindChild("Panel/ItemGrid").GetComponent<UIGrid>();

            mTimeGrid = node.FindChild("TimeLimit/Grid").GetComponent<UIGrid>();
            mTimeItem = node.FindChild("TimeLimit/Grid/Item");
            mTimeLimit = node.FindChild("TimeLimit").gameObject;
            mUnlockLabel = node.FindChild("Unlocklabel").gameObject;
            mBtnList = node.FindChild("Btn").gameObject;
            mDressBtn = node.FindChild("Btn/Dress").gameObject;
            mUndressBtn = node.FindChild("Btn/Undress").gameObject;
            mContional = node.FindChild("Conditional").gameObject;
            mUnlockBtn = node.FindChild("UnLock").gameObject;

            mTimeLabel = GameUtil.GetComponent<UILabel>(mNode, "Time");
            UIEventListener.Get(mDressBtn).onClick = OnClick;
            UIEventListener.Get(mUndressBtn).onClick = OnClick;
            // Buys only when the selected duration mCurItemTime is one of the current item's
            // timeLimit values and mIsOK still holds. In any other case the click does nothing.
            UIEventListener.Get(node.FindChild("UnLock").gameObject).onClick = (o) =>
            {
                if (mCurrentItem == null) return;
                for (int i = 0; i < mCurrentItem.timeLimit.Length; i++)
                {
                    if (mCurItemTime == mCurrentItem.timeLimit[i])
                    {
                        if (mIsOK == false) return;
                        mManager.BuyFashion(mCurrentItem, mCurItemTime);
                        break;
                    }
                }
            };
            mManager.SelectFashionTypeChangeEvent += RefrashGrid;
            mManager.FashionOperateResultEvent += MManager_FashionOperateResultEvent;
        }
        protected override void Release()
        {
            mManager.FashionOperateResultEvent -= MManager_FashionOperateResultEvent;
            mManager.SelectFashionTypeChangeEvent -= RefrashGrid;
        }
        /// <summary>
        /// Besides the countdown, this keeps flagging the time grid for repositioning while the
        /// last duration item sits away from x = 0. That covers layout that settles some frames
        /// after the toggles are created.
        /// </summary>
        public override void Update()
        {
            if (mRefrashTime != null)
                mRefrashTime();
            if (mFirstTimeItem != null && mFirstTimeItem.transform.localPosition.x != 0)
                mTimeGrid.repositionNow = true;
        }
        /// <summary>
        /// The rebuild spans many frames. The previous run is stopped first so two runs never add
        /// items to mItemDic at the same time; Dictionary.Add would throw on a repeated entry.
        /// </summary>
        void RefrashGrid(eFashionType type)
        {
            if (mCoroutine != null)
                Common.Root.coro.StopCoroutine(mCoroutine);
            mCoroutine = Common.Root.coro.StartCoroutine(RefrashGrid_Coro(type));
        }
        IEnumerator RefrashGrid_Coro(eFashionType type)
        {
            // A yield does not end the coroutine: with mRoot null it only waits one frame and then
            // carries on.
            if (mRoot == null) yield return true;
            
            foreach (KeyValuePair<Cfgfashion, GameObject> p in mItemDic)
            {
                GameObject.Destroy(p.Value);
            }
            mItemDic.Clear();
            // Unity destroys objects at the end of the frame, so waiting a frame here lets the old
            // items disappear before new ones are added to the grid.
            yield return true;
            mLP = GameUtil.GetLocalPlayer();
            int career = mLP.props.GetBaseProp<int>(RolebaseAttribute.Career);
            // The base career chosen here decides which icon index CreateFashionItem uses.
            mCareer = (Career)Database.Cfgplayer_desc.GetBaseCareer(career);
            if (mNode == null) mNode = mRoot.transform;
            mItemGrid = mNode.FindChild("Panel/ItemGrid").GetComponent<UIGrid>();
            UIScrollView scrollView = mItemGrid.transform.parent.GetComponent<UIScrollView>();
            bool isFirst = true;
            // The list object comes from the manager, so sorting it here also reorders the
            // manager's own data.
            List<Cfgfashion> dataCollection = mManager.AllFasionData[type];
            // Owned entries come first, by quality from high to low and then by Id ascending.
            // Unowned entries that FashionActivate(x, false) accepts come next in the same order.
            // The rest come last, by quality from low to high and then by Id. Example: owned
            // qualities 5 and 3 give 5, 3, while two unowned, inactivatable qualities 5 and 3 give
            // 3, 5.
            dataCollection.Sort((a, b) =>
            {
                bool aHave = mManager.MyFasionData.ContainsKey(a);
                bool bHave = mManager.MyFasionData.ContainsKey(b);
                if (aHave && bHave)
                {
                    if (b.Quality > a.Quality) return 1;
                    else if (b.Quality == a.Quality) return a.Id - b.Id;
                    else return -1;
                }
                else if (!aHave && bHave)
                {
                    return 1;
                }
                else if(!aHave && !bHave)
                {
                    bool aCan = mManager.FashionActivate(a, false);
                    bool bCan = mManager.FashionActivate(b, false);
                    if (aCan && bCan)
                    {
                        if (b.Quality > a.Quality) return 1;
                        else if (b.Quality == a.Quality) return a.Id - b.Id;
                        else return -1;
                    }
                    else if (!aCan && bCan)
                    {
                        return 1;
                    }
                    else if (!aCan && !bCan)
                    {
                        if (b.Quality < a.Quality) return 1;
                        else if (b.Quality == a.Quality) return a.Id - b.Id;
                        else return -1;
                    }
                    else
                        return -1;
                }
                else
                {
                    return -1;
                }
            });
            int breastplateCurID = mLP.props.GetBaseProp<int>(RolebaseAttribute.FashionClothes);
            int helmatCurID = mLP.props.GetBaseProp<int>(RolebaseAttribute.FashionHead);
            int emoticonCurID = mLP.props.GetBaseProp<int>(RolebaseAttribute.FashionExpression);
            int handCurID = mLP.props.GetBaseProp<int>(RolebaseAttribute.FashionMajorHand);
            int spiritCurID = mLP.props.GetBaseProp<int>(RolebaseAttribute.FashionSpirit);
            int backCurID = mLP.props.GetBaseProp<int>(RolebaseAttribute.FashionWing);
            // The slot is taken from the first entry of the list. When no case matches,
            // fashionCurID stays 0 and is looked up as an Id.
            eFashionType subType = (eFashionType)dataCollection[0].SubType;
            int fashionCurID = 0;
            switch (subType)
            {
                case eFashionType.Back: fashionCurID = backCurID; break;
                case eFashionType.Breastplate: fashionCurID = breastplateCurID; break;
                case eFashionType.Emoticon: fashionCurID = emoticonCurID; break;
                case eFashionType.Hand: fashionCurID = handCurID; break;
                case eFashionType.Helmat: fashionCurID = helmatCurID; break;
                case eFashionType.Spirit: fashionCurID = spiritCurID; break;
            }
            // Moves the currently worn entry to the front, ahead of the sort order, so it becomes
            // the first item added and therefore the default mCurrentItem.
            Cfgfashion first = dataCollection.Find((cfg) => cfg.Id == fashionCurID);
            if (first != null)
            {
                dataCollection.Remove(first);
                dataCollection.Insert(0, first);
            }
            Cfgfashion selectItem = null;
            float scorllValue = 0;
            for (int i = 0; i < dataCollection.Count; i++)
            {
                Cfgfashion cfg = dataCollection[i];
                if (m_opneItemId != 0 && cfg.Id == m_opneItemId)
                {
                    selectItem = cfg;
                    m_opneItemId = 0;
                    // Indices 0 to 2 keep the list at the top. Otherwise the scroll amount is
                    // (i+1)/Count; for example, index 9 of 20 gives 0.5.
                    scorllValue = i < 3 ? 0 : (float)(i + 1) / dataCollection.Count;
                }

                // AddItem fails only when CreateFashionItem returns null. The grid is re-laid and
                // the scroll view reset after each item, so the list grows visibly one frame at a
                // time.
                if (AddItem(cfg))
                {
                    if(isFirst)
                    {
                        mCurrentItem = cfg;
                        isFirst = !isFirst;
                    }
                    mItemGrid.Reposition();
                    scrollView.ResetPosition();
                }
                yield return true;
            }

            // Runs only after every item exists, because OnSelectItem indexes mItemDic. A null
            // selectItem keeps the first added item selected.
            OnSelectItem(selectItem);
            if (scorllValue != 0)
                scrollView.SetDragAmount(0, scorllValue, false);
        }
        /// <summary>
        /// Builds one list item from the template. The icon index is 0, 1 or 2 by career, and 0 for
        /// other careers. The Lock marker shows when the entry is not owned, the Limit marker shows
        /// when it is owned with a non-zero stored value, and the RedPoint comes from
        /// FashionActivate(cfg, true). The supplied onClick runs from the Btn child.
        /// </summary>
        protected GameObject CreateFashionItem(Database.Cfgfashion cfg, Transform parent, System.Action onClick)
        {
            int icon = cfg.Icon[0];
            switch (mCareer)
            {
                case Career.Warrior: icon = cfg.Icon[0]; break;
                case Career.Magician: icon = cfg.Icon[1]; break;
                case Career.Bravo: icon = cfg.Icon[2]; break;
            }
            bool isLock = !mManager.MyFasionData.ContainsKey(cfg);
            GameObject go = GameObject.Instantiate(mFashionItemTem);
            go.SetActive(true);
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            UISpriteEx iconSprite = GameUtil.GetComponent<UISpriteEx>(go, "Icon");
            UIResourPath.SetAllIcon(ResourceType.Item, iconSprite, icon.ToString());
            UISprite bgSprite = GameUtil.GetComponent<UISprite>(go, "QualityBg");
            UIResourPath.SetQualityBgGrid(bgSprite, cfg.Quality);
            go.transform.FindChild("Lock").gameObject.SetActive(isLock);
            UILabel nameLabel = GameUtil.GetComponent<UILabel>(go, "Name");
            nameLabel.text = cfg.fashion;
            nameLabel.color = GoodsValue.GetColor(cfg.Quality);
            nameLabel.effectColor = GoodsValue.GetEffectColor(cfg.Quality);
            UIEventListener.Get(go.transform.FindChild("Btn").gameObject).onClick = (btn) =>
            {
                if (onClick != null)
                    onClick();
            };
            
            bool isTimelimit = false;
            if(!isLock)
            {
                // A stored value of 0 is treated as permanent ownership; any other value marks the
                // entry as timed.
                isTimelimit = mManager.MyFasionData[cfg] != 0;
            }
            else
            {
                // Unowned entries that cannot be activated have their icon and background greyed.
                if (!mManager.FashionActivate(cfg, false))
                {
                    iconSprite.color = Color.gray;
                    bgSprite.color = Color.gray;
                }
            }
            go.transform.FindChild("Limit").gameObject.SetActive(isTimelimit);
            go.transform.FindChild("RedPoint").gameObject.SetActive(mManager.FashionActivate(cfg,true));
            return go;
        }

        bool AddItem(Cfgfashion cfg)
        {
            GameObject go = CreateFashionItem(cfg, mItemGrid.transform, () =>
            {
                OnSelectItem(cfg);
            });
            if (go == null) return false;
            mItemDic.Add(cfg, go);
            return true;
        }

        /// <summary>
        /// Hides the cost and condition labels, which only reappear when a duration toggle is
        /// turned on. A null argument keeps the current item, which lets the rebuild and RefrashUI
        /// reuse it.
        /// </summary>
        void OnSelectItem(Cfgfashion cfg = null)
        {
            GameUtil.GetComponent<UILabel>(mNode, "Conditional/Consume").gameObject.SetActive(false);
            GameUtil.GetComponent<UILabel>(mNode, "Conditional/Conditinal").gameObject.SetActive(false);
            mTimeLimit.SetActive(true);
            if (cfg != null)
                mCurrentItem = cfg;
            if (mCurrentItem == null) return;
            var limitData = mCurrentItem.timeLimit;
            List<int> times = limitData != null ? new List<int>(limitData) : null;
            if(times != null && times.Count > 0)
            {
                mTimeItemList.ForEach(t => GameObject.Destroy(t.gameObject));
                mTimeItemList.Clear();
                // Sorts ascending, so 0 (forever) comes first: {30, 0, 7} becomes 0, 7, 30.
                times.Sort((a, b) => a > b ? 1 : -1);
                foreach(var data in times)
                {
                    GameObject go = GameObject.Instantiate(mTimeItem.gameObject) as GameObject;
                    go.transform.SetParent(mTimeGrid.transform);
                    go.SetActive(true);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    var tbg = go.GetComponent<UISprite>();
                    // Fixes the toggle to 50 by 50 and resizes its collider to match the new size.
                    tbg.width = 50; tbg.height = 50;
                    tbg.ResizeCollider();
                    GameUtil.GetComponent<UILabel>(go, "Label").text = data != 0 ? data.ToString() + STR_DAY : STR_FOREVER;
                    UILabel rewardLable = GameUtil.GetComponent<UILabel>(go, "reward");
                    // The points label shows only on the forever option and only when fashionPoint
                    // is above 0.
                    rewardLable.gameObject.SetActive(data == 0);
                    if (mCurrentItem.fashionPoint > 0)
                    {
                        rewardLable.text = string.Format(STR_ADDPOINTS, mCurrentItem.fashionPoint);
                    }
                    else
                    {
                        rewardLable.gameObject.SetActive(false);
                    }
                    UIToggle toggle = go.GetComponent<UIToggle>();
                    mTimeItemList.Add(toggle);
                    // NGUI toggles that share a group number are mutually exclusive, so only one
                    // duration can be on.
                    toggle.group = 123;
                    // onChange also fires when a toggle turns off; only the on case acts. mIsOK is
                    // reset before SetConsume and SetCondional can clear it, and
                    // RefrashUnlockState must run last because it tints the unlock button from the
                    // result.
                    toggle.onChange.Add(new EventDelegate(() =>
                    {
                        if (toggle.value)
                        {
                            mCurItemTime = (uint)data;
                            mIsOK = true;
                            SetConsume(data == 0);
                            SetCondional();
                            RefrashUnlockState(data == 0);
                        }
                    }));
                    mFirstTimeItem = go;
                }
                // Layout is requested now and again four frames later, because freshly created
                // toggles may not be positioned yet.
                mTimeGrid.repositionNow = true;
                TimerUtil.AddFramesAction(()=>
                {
                    mTimeGrid.repositionNow = true;
                }, 4);
            }
            if (mSelected != null) mSelected.SetActive(false);
            // Moves the Selected highlight from the previous item to the current one. This throws
            // if mCurrentItem is not in mItemDic.
            mSelected = mItemDic[mCurrentItem].transform.FindChild("Selected").gameObject;
            mSelected.SetActive(true);
            mItemDic[mCurrentItem].transform.FindChild("RedPoint").gameObject.SetActive(false);
            // Only explicit selections are passed to AddCheckedList; the selection's red point is
            // already hidden above.
            if(cfg != null)
                mManager.AddCheckedList(cfg);
            // Previews the selected entry in the centre panel.
            GetUIArea<ClosetPanelCenter>().SetFashion(new int[] { mCurrentItem.Id });
        }

        /// <summary>
        /// The cost array is read as [itemId, count], from costItemForever or costItem depending on
        /// the duration. An empty array counts as enough. Example: a cost of 5 with 3 in the bag
        /// makes isEnough false, and that clears mIsOK.
        /// </summary>
        void SetConsume(bool isForever)
        {
            UILabel comsumeLable = GameUtil.GetComponent<UILabel>(mNode, "Conditional/Consume");
            comsumeLable.gameObject.SetActive(true);
            comsumeLable.text = string.Empty;
            GameUtil.GetComponent<UIToggle>(comsumeLable.gameObject, "Sprite").gameObject.SetActive(false);


            GameObject list = comsumeLable.transform.Find("List").gameObject;
            GameObject item = list.transform.Find("tmp").gameObject;
            item.SetActive(false);
            // Every child of the list, including the template, is hidden before the first child is
            // reused for the cost.
            PanelTool.HideAllChild(list.transform);
            bool isEnough = true;
            int[] consume = isForever ? mCurrentItem.costItemForever : mCurrentItem.costItem;
            if (consume.Length != 0)
            {
                AddItemList(list, item, consume[0], consume[1], list.transform.GetChild(0));
                isEnough = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(consume[0]) >=consume[1];
            }
            mIsOK &= isEnough;
        }

        /// <summary>
        /// Shows one cost entry in the given node, or in a new child cloned from itemNode when node
        /// is null. It returns without showing anything when the id or count is 0 or the item
        /// config is missing. The item id is stored on the background so that ClickItem can open
        /// its tips.
        /// </summary>
        private void AddItemList(GameObject list,GameObject itemNode, int itemId, int itemNum,Transform node = null)
        {
            if (itemId == 0 || itemNum == 0) return;
            Cfgitem p = Cfgitem.Get(itemId);
            if (p == null) return;

            Transform tr = node == null ? NGUITools.AddChild(list, itemNode.gameObject).transform : node;
            tr.gameObject.SetActive(true);
            
            UISprite icon = tr.Find("icon").GetComponent<UISprite>();
            UILabelTool.SetMaterial(tr.Find("num").GetComponent<UILabel>(), itemId, itemNum, 0);
            UIResourPath.SetAllIcon(ResourceType.Item, icon, p.iconPath.ToString());
            UISprite bg = tr.Find("iconBg").GetComponent<UISprite>();
            UIResourPath.SetQualityBgGrid(bg, p.quality);
            ItemInfo info = new ItemInfo();
            info.m_id = (uint)p.id;
            UICustomDataHolder.Get(bg.gameObject).data = info;
            UIEventListener.Get(bg.gameObject).onClick = ClickItem;
        }
        /// <summary>
        /// Reads the stored data as GoodsInfoBase; when that yields null, no tips open.
        /// </summary>
        private void ClickItem(GameObject obj)
        {
            GoodsInfoBase info =  UICustomDataHolder.Get(obj).data as GoodsInfoBase;
            if (info != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow((int)info.m_id, obj, true, null, null, null, true);
            }
        }
        /// <summary>
        /// Repositions the grid and resets the scroll view on whichever of these components the
        /// transform has; a null transform does nothing.
        /// </summary>
        void ResetGridOrScrollView(Transform list)
        {
            if (list == null) return;
            UIGrid g = list.GetComponent<UIGrid>();
            if (g != null) g.Reposition();
            UIScrollView s = list.GetComponent<UIScrollView>();
            if (s != null) s.ResetPosition();
        }

        /// <summary>
        /// Only a single condition with 2 or 3 values is evaluated. Types 1 and 2 compare the
        /// refine or star maximum with ary[1]. Types 3 and 4 compare the equipment or pet value for
        /// quality ary[1] with ary[2]. Any other shape leaves both texts empty and counts as met.
        /// </summary>
        void SetCondional()
        {
            string split = "{0}/{1}";
            UILabel conditionLable = GameUtil.GetComponent<UILabel>(mNode, "Conditional/Conditinal");
            UILabel label = GameUtil.GetComponent<UILabel>(mNode, "Conditional/Conditinal/Label");
            conditionLable.text = string.Empty;
            label.text = string.Empty;
            conditionLable.gameObject.SetActive(true);
            bool isEnough = true;
            int[][] conditions = mCurrentItem.condition;
            if(conditions != null && conditions.Length == 1)
            {
                if(conditions[0].Length == 3 || conditions[0].Length == 2)
                {
                    int[] ary = conditions[0];
                    switch (ary[0])
                    {
                        case 1:
                        case 2:
                            {
                                int refineAndStar = ary[0] == 1 ? DataUtil.EquipRefineMaxLevel() : DataUtil.EquipStarMaxLevel();
                                conditionLable.text = string.Format(Singleton<TextManager>.Instance.GetText((ary[0] == 1) ? TextDef.closet_condition_tip_4 : TextDef.closet_condition_tip_5), ary[1]);
                                // The progress value is clamped to the requirement; for example, a
                                // refine maximum of 12 against 10 shows "10/10".
                                label.text = string.Format(split, Mathf.Clamp(refineAndStar, 0, ary[1]), ary[1]);
                                isEnough = refineAndStar >= ary[1];
                            }
                            break;
                        case 3:
                        case 4:
                            {
                                int eqpPetQuliaty = ary[0] == 3 ? DataUtil.EquipQuliaty(ary[1]) : DataUtil.PetQuliaty(ary[1]);
                                conditionLable.text = string.Format(Singleton<TextManager>.Instance.GetText((ary[0] == 3) ? TextDef.closet_condition_tip_6 : TextDef.closet_condition_tip_7), ary[2], GameUtil.QualityStr((uint)ary[1]));
                                label.text = string.Format(split, Mathf.Clamp(eqpPetQuliaty, 0, ary[2]), ary[2]);
                                isEnough = eqpPetQuliaty >= ary[2];
                            }
                            break;
                    }
                    
                }
            }
            conditionLable.color = label.color = isEnough ? Color.green : Color.red;
            mIsOK &= isEnough;
        }
        /// <summary>
        /// Sets button visibility for the current item. Unowned: the unlock button and conditions
        /// show, greyed with scaling off when mIsOK is false. Owned with stored value 0: the
        /// durations are hidden and the method stops. Owned timed with forever chosen: unlock and
        /// conditions show again and the dress buttons hide. Owned timed with a day count chosen:
        /// the dress buttons and a per-frame countdown show.
        /// </summary>
        void RefrashUnlockState(bool isForever)
        {
            // Cleared first so a countdown set for a previous item or duration never keeps
            // running.
            mRefrashTime = null;
            if (mCurrentItem != null)
            {
                bool isHave = mManager.MyFasionData.ContainsKey(mCurrentItem);
                mUnlockBtn.SetActive(!isHave);
                mUnlockBtn.transform.GetComponent<UISprite>().color = mIsOK ? Color.white : Color.grey;
                mUnlockBtn.transform.GetComponent<UIButtonScale>().enabled = mIsOK;
                mUnlockLabel.SetActive(isHave);
                mBtnList.SetActive(isHave);
                RefrashDressBtn(mCurrentItem);
                mContional.SetActive(!isHave);
                mTimeLabel.gameObject.SetActive(false);
                if(isHave)
                {
                    if(mManager.MyFasionData[mCurrentItem] == 0)
                    {
                        mTimeLimit.SetActive(false);
                        return;
                    }
                    if (isForever)
                    {
                        mUnlockBtn.SetActive(isHave);
                        mUnlockBtn.transform.GetComponent<UISprite>().color = mIsOK ? Color.white : Color.grey;
                        mUnlockBtn.transform.GetComponent<UIButtonScale>().enabled = mIsOK;
                        mUnlockLabel.SetActive(!isHave);
                        mBtnList.SetActive(!isHave);
                        RefrashDressBtn(mCurrentItem);
                        mContional.SetActive(isHave);
                    }
                    else
                    {
                        mUnlockLabel.SetActive(false);
                        mTimeLabel.gameObject.SetActive(true);
                        mBtnList.SetActive(true);
                        RefrashDressBtn(mCurrentItem);
                        mRefrashTime = () =>
                        {
                            mTimeLabel.text = mManager.GetTime(mCurrentItem);
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Shows Undress when the slot's current fashion from GetStartFashion is this entry and
        /// Dress otherwise; with no current fashion, Dress shows. Both buttons carry cfg as their
        /// parameter for OnClick.
        /// </summary>
        void RefrashDressBtn(Database.Cfgfashion cfg)
        {
            Database.Cfgfashion dressCfg = mManager.GetStartFashion((eFashionType)cfg.SubType);
            if (dressCfg != null)
            {

                mDressBtn.SetActive(dressCfg.Id != cfg.Id);
                mUndressBtn.SetActive(dressCfg.Id == cfg.Id);
            }
            else
            {
                mDressBtn.SetActive(true);
                mUndressBtn.SetActive(false);
            }
            UIEventListener.Get(mDressBtn).parameter = cfg;
            UIEventListener.Get(mUndressBtn).parameter = cfg;
        }
        /// <summary>
        /// Picks the operation by object name; "Dress" and "Undress" are the child names looked up
        /// in the constructor.
        /// </summary>
        void OnClick(GameObject go)
        {
            Cfgfashion cfg = (Cfgfashion)UIEventListener.Get(go).parameter;
            if (cfg == null) return;
            switch(go.name)
            {
                case "Dress": mManager.Operate(eFashionOperate.Dress, cfg); break;
                case "Undress": mManager.Operate(eFashionOperate.Undress, cfg); break;
            }
        }
        /// <summary>
        /// Re-runs selection on the current item, which rebuilds the duration toggles and the
        /// item's highlight.
        /// </summary>
        public void RefrashUI()
        {
            OnSelectItem(mCurrentItem);
        }
        /// <summary>
        /// The forever flag passed on is whether the result's fashion is stored with value 0, while
        /// RefrashUnlockState itself works on mCurrentItem. Only results with m_type 0 go on to
        /// clear the item's Lock and RedPoint, set Limit from m_value and restore the icon colour.
        /// Every item's red point is then recomputed, because one result can change what others can
        /// activate.
        /// </summary>
        private void MManager_FashionOperateResultEvent(GS2U_FashionResult msg)
        {
            if (msg == null) return;
            Database.Cfgfashion cfg = Database.Cfgfashion.Get((int)msg.m_fashionID);
            if (cfg == null) return;
            RefrashUnlockState(mManager.MyFasionData[cfg] == 0);
            if (msg.m_type != 0) return;
            if(mItemDic.ContainsKey(cfg))
            {
                GameObject go = mItemDic[cfg];
                go.transform.FindChild("Lock").gameObject.SetActive(false);
                go.transform.FindChild("RedPoint").gameObject.SetActive(false);
                go.transform.FindChild("Limit").gameObject.SetActive(msg.m_value != 0);
                GameUtil.GetComponent<UISpriteEx>(go, "Icon").color = Color.white;
            }
            foreach(var p in mItemDic)
            {
                p.Value.transform.FindChild("RedPoint").gameObject.SetActive(mManager.FashionActivate(p.Key, true));
            }
        }

        /// <summary>
        /// Id 0 is ignored. Before the grid is built, the id is kept for the next rebuild.
        /// Otherwise the matching listed entry is selected, and an id with no match does nothing.
        /// </summary>
        public void SetOpenItem(int itemId)
        {
            if (itemId == 0) return;
            if(mItemDic.Count == 0)
            {
                m_opneItemId = itemId;
                return;
            }
            foreach(Cfgfashion cfg in mItemDic.Keys)
            {
                if(cfg.Id == itemId)
                {
                    OnSelectItem(cfg);
                    break;
                }    
            }
        }



	}
}
