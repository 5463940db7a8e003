/*
 * Shows one backpack container as a grid of slot objects and builds slot backgrounds and contents
 * a few per frame. It turns clicks into selection, item tips or slot-unlock purchases. Init binds
 * a ContainerType to its BackpackInfo. OnEnable and UpdateAll then run UpdateAllIEnumerator, which
 * walks slot indices using the shared loadNum and loadBgNum counters and calls UpdateBg and
 * UpdateOne. mLable holds one GameObject per slot, named with its index, so click handlers read
 * the slot back from the name. Clicking a locked slot prices the unlock from config and sends
 * OpenNewBagSlot on confirm, and AddLable turns newly opened slots into normal ones.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Goods;
using Common;
using Network;
using Network.Messages;
using Locale;
using Database;
using Game;
using UICommon;

public class ItemStorage : ItemManagement
{
	/// <summary>
	/// Holds the summed cost for one currency type when unlocking slots; AddMoney keeps at most one
	/// entry per type in a list.
	/// </summary>
	private class OpenBagMoney
	{
		public int type;
		public int num;

		public OpenBagMoney(int type, int num) 
		{
			this.type = type;
			this.num = num;
		}
	}

	/// <summary>
	/// Raised from OnClick_Cur with the clicked slot index when a different slot is chosen in the
	/// dress container under the second backpack style.
	/// </summary>
	public delegate void SelectChanged(int sortID);
    public ContainerType m_type;
    public ItemSet.DressShowPageType m_showPage;
    /// <summary>
    /// When true, bag containers show storage-side buttons such as MoveIn instead of Use or Dress,
    /// both in SetBackpackButton and in ShowMessage.
    /// </summary>
    public bool isStorage = false;

    public int maxLine = 5;             //每行格子数
    public int spacing = 100;           //列距
    public int padding = 100;           //行距
    /// <summary>
    /// Next slot index UpdateAllIEnumerator will process; setting it to 0 makes the next pass start
    /// from the first slot.
    /// </summary>
    private byte loadNum;               //更新式加载 Item 计数
    /// <summary>
    /// One past the highest slot index whose background has been built; backgrounds below it are
    /// kept when only contents are reloaded.
    /// </summary>
    private int loadBgNum;              //更新式加载数量计数

    /// <summary>
    /// Slot objects by slot index; UpdateBg removes and reinserts at the same index so list
    /// position matches the slot index and the object's name.
    /// </summary>
    private List<GameObject> mLable = new List<GameObject>();
    /// <summary>
    /// Role level cached by Initialize; UpdateBg uses it to pick the lock appearance, while
    /// Onclick_OpenLable reads the current level instead.
    /// </summary>
    private int curLevel;
    private BackpackInfo backpackInfo = null;
    /// <summary>
    /// Number of slots open by default; slot index defaultNum maps to row 1 of Cfgopenbag in both
    /// CanOpenBag and GetOpenBagMoney.
    /// </summary>
    private int defaultNum;
    /// <summary>
    /// Slot count computed by Onclick_OpenLable and sent by SureBtn, so SureBtn sends the value
    /// from the latest locked-slot click.
    /// </summary>
    private int openNum;
    public SelectChanged OnSelectChanged = null;	//data changed message
	/// <summary>
	/// Set on the first Init call so later calls keep the first settings.
	/// </summary>
	private bool hasInit = false; //已经初始化
    //选中的物品对象
    public GameObject ClickObj { get { return clickObj; } }

    /// <summary>
    /// Runs once; later calls return at once even with different arguments. If no BackpackInfo
    /// exists for _type, Initialize is skipped and backpackInfo stays null, so the loading
    /// coroutine and locked-slot clicks do nothing.
    /// </summary>
    public void Init(int _maxLine,int _spacing, int _padding, ContainerType _type, ItemSet.DressShowPageType _showPage, bool _isStorage)
    {
		//已经初始化，不用再初始化了
		if (hasInit)
		{
			return;
		}
		hasInit = true;

        maxLine = _maxLine;
        spacing = _spacing;
        padding = _padding;
        m_type = _type;
        m_showPage = _showPage;

        backpackInfo = BackpackInfoManager.Instance.GetBackpackInfoByType(m_type);
        isStorage = _isStorage;
        if (null != backpackInfo)
        {
            Initialize();
        }
    }

    /// <summary>
    /// Unity stops coroutines when the object is deactivated, so loading is restarted here; for
    /// other containers it resumes from loadNum, and if loading had finished nothing is reloaded.
    /// </summary>
    void OnEnable()
    {
        // 装备栏变化的时候必须重新加载一遍背景，因为会影响等级限制以及需要脱装备
        if (m_type == ContainerType.Item_Location_Dress)
        {
            loadNum = 0;
            loadBgNum = 0;
        }

        StartCoroutine(UpdateAllIEnumerator());
    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void  Initialize()
    {
        defaultNum = GoodsValue.GetDefaultBox();        // 获取默认开启的背包格子数
        curLevel = ItemCheck.GetLevel;                  // 获取当前角色等级      
    }
    /// <summary>
    /// 当点到一个锁住的格子的时候
    /// </summary>
    private void Onclick_OpenLable(GameObject go)
    {
        // Handler for locked slots, attached in UpdateBg and detached by AddLable once the slot is
        // opened.
        if (backpackInfo == null)
        {
            return;
        }
        // The slot index comes from the object name that UpdateBg set.
        int count = Convert.ToInt16(go.name);             // 当前锁住格子的索引
        // Only the clicked slot's level requirement is checked, and a prompt is shown when it is
        // not met.
        if (CanOpenBag(count, ItemCheck.GetLevel, true))
        {
            int oldCanUseNum = backpackInfo.m_openedCount;      // 当前开了多少格子
            // Every slot from the first closed one up to the clicked one is opened: with 20 open
            // (indices 0 to 19) and slot 22 clicked, openNum is 22 - 20 + 1 = 3.
            openNum = count - oldCanUseNum + 1;                 // 要开多少格子
            // Passing oldCanUseNum - 1 makes GetOpenBagMoney start at index 20, the first closed
            // slot, and stop at 22.
            List<OpenBagMoney> money = GetOpenBagMoney(oldCanUseNum - 1, count);// 所要耗费的金钱
            ButtonInformation okBtn = new ButtonInformation();
            okBtn.buttonName = TextManager.Instance.GetTextConfirm();
            okBtn.buttonFunc = new EventDelegate.Callback(SureBtn);

            // The cancel button gets no callback, so nothing is sent when it is chosen.
            ButtonInformation noBtn = new ButtonInformation();
            noBtn.buttonName = TextManager.Instance.GetTextCancel();
            // The message is filled with the cost text and the number of slots to open.
            string str = string.Format(TextManager.GetText_S(TextDef.goods_willCost), GetMoneyDesc(money),openNum);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, okBtn, noBtn);
        }
    }
    /// <summary>
    /// 开格子成功
    /// </summary>
    private void SureBtn()
    {
        OpenNewBagSlot openBag = new OpenNewBagSlot();
        // Both values are narrowed to byte for the message; openNum comes from the latest
        // Onclick_OpenLable.
        openBag.m_bagType = (byte)m_type;
        openBag.m_openNum = (byte)openNum;
        Networker.Instance.SendMessage(openBag);
    }
    /// <summary>
    /// 取得背包增加了之后所要收取的价格
    /// </summary>
    /// <param name="startBagIndex">起始背包格子</param>
    /// <param name="endBagIndex">终止背包格子</param>
    /// <returns>价格</returns>
    private List<OpenBagMoney> GetOpenBagMoney(int startBagIndex, int endBagIndex)
    {
        // Sums the price of each slot after startBagIndex up to endBagIndex inclusive. Config rows
        // are keyed by i - defaultNum + 1: with defaultNum 20, slots 20, 21 and 22 read rows 1, 2
        // and 3. Slots without a row add nothing, so the list can be empty.
        List<OpenBagMoney> money = new List<OpenBagMoney>();
        for (int i = startBagIndex + 1; i <= endBagIndex; i++)
        {
            Cfgopenbag item = Cfgopenbag.Get(i - defaultNum + 1);
            if (item != null)
            {
                AddMoney(money, item.needType, item.needNum);
            }
        }
        return money;
    }
    
    private string GetMoneyDesc(List<OpenBagMoney> money)
    {
        string msg = StringUtils.newStringBuilder.ToString();
        // Each entry is written as its amount followed by the currency name, with a comma before
        // every entry after the first.
        for (int i = 0; i < money.Count; i++ )
        {
            if (i > 0 && i < money.Count)
            {
                msg += ",";
            }
            msg += money[i].num.ToString();
            msg += RoleDefine.GetNameOfWealthyUseType(money[i].type);
        }
        return msg.ToString();
    }

    private void AddMoney(List<OpenBagMoney> money, int type, int num)
    {
        // Adds num to an existing entry of the same type, otherwise appends a new one, so entries
        // stay in first-seen order: (1,10), (1,20), (2,5) yield [(1,30), (2,5)].
        for (int i = 0; i < money.Count; i++)
        {
            if (money[i].type == type)
            {
                money[i].num += num;
                return;
            }
        }
        OpenBagMoney temp = new OpenBagMoney(type, num);
        money.Add(temp);
    }

    /// <summary>
    /// 增加显示的格子
    /// </summary>
    /// <param name="num"></param>
    public void AddLable(int num)
    {
        // Turns num slots starting at the current m_openedCount into usable slots by hiding LockBg
        // and swapping the click handler to OnClick_Cur. It indexes mLable directly, so those
        // slots must already be built by UpdateBg. With 20 open and num 3, indices 20, 21 and 22
        // change.
        if (num > 0 && backpackInfo != null)
        {
            byte index = (byte)backpackInfo.m_openedCount;
            int count = index + num;
            for (int i = index; i < count; i++)
            {
                // Slots without a LockBg child are left unchanged.
                if (mLable[i] != null && mLable[i].transform.FindChild("LockBg") != null)
                {
                    mLable[i].transform.FindChild("LockBg").gameObject.SetActive(false);
                    UIEventListener.Get(mLable[i]).onClick -= Onclick_OpenLable;
                    UIEventListener.Get(mLable[i]).onClick += OnClick_Cur;
                }
            }
        }
    }
    /// <summary>
    /// 开格子的时候要做出的判断
    /// </summary>
    /// <param name="index"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    private bool CanOpenBag(int index, int level, bool prompt)
    {
        // Uses the same config row as GetOpenBagMoney. With no row for this slot it returns false
        // and shows no prompt; otherwise the slot opens once level reaches needlevel, so needlevel
        // 30 passes at level 30.
        Cfgopenbag item = Cfgopenbag.Get(index - defaultNum + 1);
        if (item != null)
        {
            if (level >= item.needlevel)
            {
                return true;
            }
            if (prompt)
            {
                ButtonInformation okBtn = new ButtonInformation();
                okBtn.buttonName = TextManager.Instance.GetTextConfirm();
                string str = string.Format(TextManager.GetText_S(TextDef.common_ItemStorage_Message1), item.needlevel);
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, okBtn, null);
            }
        }
        return false;
    }
    /// <summary>
    /// 装备强化的时候改变提示小标识
    /// </summary>
    /// <param name="sortId">操作的装备的区域索引</param>
    public void UpdateForceSign(byte sortId)
    {
        int force = BackpackInfoManager.equipForce[sortId];         // 刷强化提示的装备也必须是穿在角色身上的
        // This local shadows the field, so equipment in the equipment bag is scanned whatever
        // container this grid shows, and each item's m_index is used as a slot index into this
        // grid's mLable.
        BackpackInfo backpackInfo = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
        if (backpackInfo == null || backpackInfo.m_goodsOfUid == null)
        {
            return;
        }
        // For each equipment of the enhanced part's type, the sign gets its force minus the worn
        // force: 150 against 120 gives 30.
        foreach (var item in backpackInfo.m_goodsOfUid.Values) {
            EquipInfo mEquip = item as EquipInfo;
            if (mEquip != null)
            {
                Cfgequipment cfg = Cfgequipment.GetFromDict((int)item.m_id);
                if (cfg != null && (byte)cfg.Type == sortId)
                {
                    // Indices past the built slots, and empty entries, are skipped.
                    if (mEquip.m_index >= mLable.Count)
                    {
                        continue;
                    }
                    if (mLable[mEquip.m_index] == null)
                    {
                        continue;
                    }
                    ItemSet.SetForceSign(GetForceSignSpr(mLable[mEquip.m_index].transform), (int)mEquip.equipForce - force);
                }
            }

        }
    }
    public void UpdateAll(bool needResetBG = false)
    {
        // Restarts loading from slot 0. Without needResetBG the backgrounds below loadBgNum are
        // kept and only contents are redrawn. When the object is inactive no coroutine starts
        // here; OnEnable starts one later with the reset counters.
        loadNum = 0;
        if (needResetBG)
        {
            loadBgNum = 0;
        }
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateAllIEnumerator());
        }
    }
    IEnumerator UpdateAllIEnumerator()
    {
        if (backpackInfo != null)
        {
            // Walks slots from loadNum up to m_allCount, building a background only for an index
            // at or past loadBgNum and contents only for open slots. It waits for the end of the
            // frame after indices 4, 9, 14 and so on, so 23 slots load over five frames.
            while (loadNum < backpackInfo.m_allCount)
            {
                if (loadNum >= loadBgNum)
                {
                    // Raising loadBgNum before UpdateBg marks this background as built, so a later
                    // pass without a reset skips it.
                    loadBgNum = loadNum + 1;
                    UpdateBg(loadNum);
                }

                if (loadNum < backpackInfo.m_openedCount)
                {
                    UpdateOne(loadNum, false);
                }
                if (loadNum % 5 == 4)   // 每次加载5个Item Bg
                {
                    yield return new WaitForEndOfFrame();
                }
                loadNum++;
            }
        }
    }
    /// <summary>
    /// 在显示格子开始更新背景框
    /// </summary>
    /// <param name="index"></param>
    void UpdateBg(byte index)
    {
        // The old slot object is destroyed and its list entry removed first, so the Insert below
        // puts the new object back at the same index.
        RemoveBG(index);
        GameObject item = null;
        if (index < backpackInfo.m_openedCount)     // 开启的格子刷新
        {
            // loadIndex stays -1 except in the dress container, where it is the equipment part
            // index passed to ItemSet.SetItemBg and the upgrade managers.
            int loadIndex = -1;
            int starLevel = 0;
            int refineLevel = 0;
            InlayGemManager.GemInfo[] gemInfoList = null;
            if(ContainerType.Item_Location_Dress == m_type)
            {
                loadIndex = index;
                if (CheckEquiped(index)) // 只有装备才有这几个项
                {
                    // RoleBaseInfo shows both refine and star levels; the Refining, UpStar and
                    // InlayGem pages each show only their own data.
                    if (m_showPage == ItemSet.DressShowPageType.RoleBaseInfo
                        || m_showPage == ItemSet.DressShowPageType.Refining)
                    {
                        refineLevel = EquipRefiningManager.Instance.GetLevelByType(loadIndex);    //获取装备精炼等级
                    }
                    if (m_showPage == ItemSet.DressShowPageType.RoleBaseInfo
                        || m_showPage == ItemSet.DressShowPageType.UpStar)
                    {
                        starLevel = EquipUpStarManager.Instance.GetStarLvByType((byte)loadIndex);// 装备升星星级
                    }
                    if (m_showPage == ItemSet.DressShowPageType.InlayGem)
                    {
                        gemInfoList = InlayGemManager.Instance.GetGemInfoList(loadIndex);
                    }
                }                
            }

			item = ItemSet.SetItemBg(gameObject, loadIndex, 0, starLevel, refineLevel, gemInfoList);// 存下数据            
            UIEventListener.Get(item).onClick += OnClick_Cur;
        }
        else        // 锁住的格子刷新
        {
            ItemSet.LockState lockState = ItemSet.LockState.NoLock;
				// Uses the level cached by Initialize and no prompt: a slot whose requirement is
				// met gets Lock, any other, including one without a config row, gets
				// LockAndNoHiden.
				lockState = CanOpenBag(index, curLevel, false) ? ItemSet.LockState.Lock : ItemSet.LockState.LockAndNoHiden;

            item = ItemSet.SetItemBg(gameObject,-1, 0,0,0,null, lockState);
            UIEventListener.Get(item).onClick += Onclick_OpenLable;
        }
        // The name holds the slot index that the click handlers convert back.
        item.name = Convert.ToString(index);
        mLable.Insert(index,item);
        // Slots fill rows of maxLine from left to right: with maxLine 5 and spacing and padding
        // 100, index 7 lands at x = 2 * 100 = 200 and y = -7 / 5 * 100 + 1 = -99, since the
        // integer division truncates to -1.
        item.transform.localPosition = new Vector3(index % maxLine * spacing, -index / maxLine * padding + 1, 0);
    }
    private bool CheckEquiped(byte sortId)
    {
        // 索引对应装备ID就说明已穿在角色上
        GoodsInfoBase temp = null;
        // A slot counts as worn when m_goodsOfIndex has a non-null entry at its index.
        backpackInfo.m_goodsOfIndex.TryGetValue(sortId, out temp);
        return (temp != null);
      
    }
    /// <summary>
    /// 刷新显示格子中的某一个
    /// </summary>
    /// <param name="sortId"></param>
    public void UpdateOne(byte sortId,bool needRefreshBG = false)
    {
        // With needRefreshBG the whole slot object is rebuilt first, and its child objects are
        // destroyed with it.
        if (needRefreshBG)
        {
            UpdateBg(sortId);
        }

        // The item visual is cleared before the guard, so a slot that is now empty shows nothing.
        RemoveItem(sortId);
        if (backpackInfo == null || sortId >= mLable.Count)
        {
            return;
        }
        GoodsInfoBase temp = null;
        backpackInfo.m_goodsOfIndex.TryGetValue(sortId, out temp);
        if (temp != null)
        {
            bool isNew = BackpackInfoManager.Instance.GoodsIsNew(m_type, temp.m_uid, false);
            EquipInfo mEquip = temp as EquipInfo;
            ItemInfo mitem = temp as ItemInfo;
            if (mEquip != null)
            {
                ItemSet.SetEquip(mLable[sortId], mEquip, isNew);
            }
            else if (mitem != null)
            {
                // Items show their stack count and bind flag; a cooldown is attached only in the
                // plain bag container and only when the item config exists.
                uint count = ((ItemInfo)temp).m_count;
                Cfgitem refItem = Cfgitem.GetFromDict((int)temp.m_id);
                ItemSet.SetItem(mLable[sortId], refItem,count, temp.isBind,isNew);
                if (refItem != null && m_type == ContainerType.Item_Location_Bag)
                {
                    SetItemCD((ushort)refItem.cdGroup, sortId);
                }
            }
        }
        // If this slot is the selected one, its buttons are refreshed for the new contents.
        if (mLable[sortId] == clickObj)
        {
            SetBackpackButton(sortId);
        }
    }       
    /// <summary>
    /// 刷新背景
    /// </summary>
    /// <param name="sortId"></param>
    private void RemoveBG(byte sortId)
    {
        // DestroyImmediate removes the object within this call, before UpdateBg creates its
        // replacement. RemoveAt shifts later entries down by one until the Insert in UpdateBg
        // restores them.
        if (sortId < mLable.Count)
        {
            GameObject temp = mLable[sortId];
            if (temp != null)
            {                    
                DestroyImmediate(temp);
                mLable.RemoveAt(sortId);
            }
        }
    }
    /// <summary>
    /// 刷新物体
    /// </summary>
    private void RemoveItem(byte sortId)
    {
        // Only the item child found by GetItem is destroyed; the slot background and its list
        // entry stay.
        if (sortId < mLable.Count && mLable[sortId] != null)
        {
            GameObject item = GetItem(mLable[sortId].transform);
            if (item != null)
            {
                DestroyImmediate(item);
            }
        }
    }
    /// <summary>
    /// 设置物品的CD倒计时
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="sortId"></param>
    public void SetItemCD(ushort itemType, byte sortId)
    {
        // A cooldown group of 0 means none, so nothing is shown.
        if (itemType > 0
            && mLable != null
            && sortId < mLable.Count
            && mLable[sortId] != null)
        {
            GameObject cd = GetItemCDObj(mLable[sortId].transform);
            if (cd != null)
            {
                cd.SetActive(true);
                cd.RequireComponent<ItemCD>().SetCD(itemType);
            }
        }
    }
    public void SetClickObj(GameObject go)
    {
        OnClick_Cur(go);
    }
    /// <summary>
    /// 当点击一个正常的格子的时候
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_Cur(GameObject go)
    {       
        
        // Shared by real clicks and SetClickObj; the slot index is read from the object name set
        // in UpdateBg.
        if (go == null)
        {
            return;
        }
        EventSound.play(EventSound.TEvent.ItemSelect);
        Transform tra = go.transform;

        byte sortId = Convert.ToByte(go.name);
        if (clickObj != null)
        {
            GameObject selectObj = GetSelectObj(clickObj.transform);
            if (selectObj != null)        //上次选中背景旁边的小黄点边框消失
            {
                selectObj.SetActive(false);
            }
        }
        // Expects every normal slot to have a selection child; the previous slot's marker was
        // hidden just above.
        GetSelectObj(tra).SetActive(true);    
        if (m_type != ContainerType.Item_Location_Dress || m_showPage == ItemSet.DressShowPageType.RoleBaseInfo)      // 无装备的栏里面的物品才能被选中
        {
            clickObj = go;
        }
        if(BackpackInfoManager.bagStyle || m_type == ContainerType.Item_Location_Recycle)//第一种背包样式或者是回收栏
        {
            // Only a slot holding an item opens the tips panel and clears its new mark.
            if(GetItemTrs(tra) != null)
            {
                    ShowMessage(sortId, go);
                    BackpackInfoManager.Instance.DelGoodsPrompt(m_type,sortId);        // 客户端只发送给服务器,服务器未检测到不会回复
                    GetNewObj(tra).SetActive(false);
            }

            // For containers where clickObj was set above, it already equals go here, so the
            // method returns; only dress pages other than RoleBaseInfo can reach the final
            // assignment.
            if (clickObj == go)     // 前后点击对象一样就不刷新了
            {
                return;
            }
        }
        else            //第二种背包样式
        {
            if (GetItemTrs(tra) != null)
            {
                BackpackInfoManager.Instance.DelGoodsPrompt(m_type, sortId);        // 客户端只发送给服务器,服务器未检测到不会回复
                GetNewObj(tra).SetActive(false);
            }

            // Because clickObj is set above for non-dress containers and the RoleBaseInfo page,
            // this holds on every click for them. Other dress pages show tips only when the same
            // slot is clicked twice, and otherwise raise OnSelectChanged.
            if(clickObj == go)     // 前后点击对象一样
            {
                ShowMessage(sortId,go);
            }
            else if (m_type == ContainerType.Item_Location_Dress && (m_showPage != ItemSet.DressShowPageType.RoleBaseInfo || m_showPage != ItemSet.DressShowPageType.UnDefine))
            {
                if (OnSelectChanged != null)
                {
                    OnSelectChanged(sortId);
                }
            }      
            // Buttons are refreshed on every click in this style.
            SetBackpackButton(sortId);
        }

        clickObj = go;      // 进行赋值，重开UI之后会使用新的go对象
    }
    /// <summary>
    /// 设置按钮的显示状态
    /// </summary>
    private void SetBackpackButton(byte sortId)
    {
        // Picks the button pair from the container type and from whether this grid is the
        // storage-side view; Recycle and any type not listed get no call.
        switch (m_type)
        {
            case ContainerType.Item_Location_Dress:
                {
                    if (m_showPage == ItemSet.DressShowPageType.RoleBaseInfo)
                    {
                        SetBagButton(sortId, UICommon.UIButtonType.Discharge, UICommon.UIButtonType.None);
                    }
                    else
                    {
                        SetBagButton(sortId, UICommon.UIButtonType.None, UICommon.UIButtonType.None);
                    }
                    break;
                }
            case ContainerType.Item_Location_Bag:               
                {
                    if (isStorage)          //仓库背包只有二个按钮
                    {
                        SetStorageButton(sortId, UICommon.UIButtonType.MoveIn, UICommon.UIButtonType.Remove);
                    }
                    else                    //正常背包有二个按钮
                    {
                        SetBagButton(sortId, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove);
                    }
                    break;
                }
            case ContainerType.Item_Location_Storage:
                {
                    SetStorageButton(sortId, UICommon.UIButtonType.MoveOut, UICommon.UIButtonType.None);
                    break;
                }
            case ContainerType.Item_Location_Equip_Bag:
                {
                    if (isStorage)          //仓库背包
                    {
                        SetStorageButton(sortId, UICommon.UIButtonType.MoveIn, UICommon.UIButtonType.Remove);
                    }
                    else                    //正常背包
                    {
                        SetBagButton(sortId, UICommon.UIButtonType.Dress, UICommon.UIButtonType.Remove);
                    }
                    break;
                }
            case ContainerType.Item_Location_Equip_Storage:
                {
                    SetStorageButton(sortId, UICommon.UIButtonType.MoveOut, UICommon.UIButtonType.None);
                    break;
                }
            case ContainerType.Item_Location_Pet_Bag:
                {
                    if (isStorage)          //仓库背包只有二个按钮
                    {
                        SetStorageButton(sortId, UICommon.UIButtonType.MoveIn, UICommon.UIButtonType.Remove);
                    }
                    else                    //正常背包有二个按钮
                    {
                        SetBagButton(sortId, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove);
                    }
                    break;
                }
            case ContainerType.Item_Location_Pet_Storage:
                {
                    SetStorageButton(sortId, UICommon.UIButtonType.MoveOut, UICommon.UIButtonType.None);
                    break;
                }
            case ContainerType.Item_Location_Material_Bag:
                {
                    if (isStorage)          //仓库背包只有二个按钮
                    {
                        SetStorageButton(sortId, UICommon.UIButtonType.MoveIn, UICommon.UIButtonType.Remove);
                    }
                    else                    //正常背包有二个按钮
                    {
                        SetBagButton(sortId, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove);
                    }
                    break;
                }
            case ContainerType.Item_Location_Material_Storage:
                {
                    SetStorageButton(sortId, UICommon.UIButtonType.MoveOut, UICommon.UIButtonType.None);
                    break;
                }
        }
    }
    /// <summary>
    /// 设置背包的选项被按下时的内容
    /// </summary>
    private void SetBagButton(byte sortId, UICommon.UIButtonType one = UICommon.UIButtonType.None,UICommon.UIButtonType two = UICommon.UIButtonType.None)
    {
        GoodsInfoBase temp = BackpackInfoManager.Instance.GetGoodsByIndex(m_type, sortId);
    }

    /// <summary>
    /// 设置按钮的显示状态
    /// </summary>
    private void SetStorageButton(byte sortId, UICommon.UIButtonType one = UICommon.UIButtonType.None, UICommon.UIButtonType two = UICommon.UIButtonType.None)
    {
        GoodsInfoBase temp = BackpackInfoManager.Instance.GetGoodsByIndex(m_type, sortId);
    }
    private void ShowMessage(byte sortId, GameObject go)
    {
        // Opens the tips panel for the slot, with buttons chosen by container type and, in bags,
        // by the item's config and the current game state.
        switch (m_type)
        {
            case ContainerType.Item_Location_Dress:
                {
                    if (m_showPage == ItemSet.DressShowPageType.RoleBaseInfo)
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Dress, sortId, go, UICommon.UIButtonType.Discharge, UICommon.UIButtonType.Strengthen, UICommon.UIButtonType.None);
                    }
                    else
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Dress, sortId, go);
                    }
                    break;
                }
            case ContainerType.Item_Location_Bag:
                {
                    if (isStorage)
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.MoveIn);
                    }
                    else
                    {
                        Goods.GoodsInfoBase temp = Goods.BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Bag, sortId);
                        if (temp != null)
                        {
                            Cfgitem item = Cfgitem.Get((int)temp.m_id);
                            // When UseJumpPage is 1 and the mount and pet manager has no current
                            // battle info, only Remove is offered; otherwise the item-type checks
                            // below decide.
                            if (item != null && item.UseJumpPage == 1 && Singleton<MountAndPet.MAndPManager>.Instance.CurBattleInfo == null)
                            {
                                BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Remove);
                            }
                            else if (item != null && item.itemType == (int)Item_TypeID.Item_Convertible)
                            {
                                // On a bike-race map Use is left out, and a pet exchange entry in
                                // Cfgsourceshop adds Recover.
                                bool isMapBikeRace = false;
                                if (WorldState.activeScene != null)
                                {
                                    Cfgmapsetting settingM = Cfgmapsetting.Get(WorldState.activeScene.mapId);
                                    isMapBikeRace = (settingM != null) && Singleton<Daily.DailyManager>.Instance.IsBikeRaceMap(settingM);   
                                }

                                if (Cfgsourceshop.GetPetExchangeSourceshop(item.id) != null)
                                {
                                    if (isMapBikeRace)
                                    {
                                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Remove, UICommon.UIButtonType.Recover);
                                    }
                                    else
                                    {
                                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove, UICommon.UIButtonType.Recover);
                                    }
                                }
                                else
                                {
                                    if (isMapBikeRace)
                                    {
                                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Remove, UICommon.UIButtonType.None);
                                    }
                                    else
                                    {
                                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove, UICommon.UIButtonType.None);
                                    }
                                }
                            }
							else if(item != null && item.itemType == (int)Item_TypeID.Item_GuildTransport)
							{
								// A guild transport item already in play offers TakeBack instead
								// of Use.
								if(Guild.GuildManager.Instance.IsPlaying(temp))
								{
									BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.TakeBack, UICommon.UIButtonType.None, UICommon.UIButtonType.None);
								}
								else
								{
									BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Use, UICommon.UIButtonType.None, UICommon.UIButtonType.None);
								}
							}
                            else
                            {
                                BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove);
                            }
                        }
                        else
                        {
                            // An empty slot still gets the default Use and Remove pair.
                            BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove);
                        }
                    }
                    break;
                }
            case ContainerType.Item_Location_Storage:
                {
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Storage, sortId, go, UICommon.UIButtonType.MoveOut);
                    }
                    break;
                }
            case ContainerType.Item_Location_Equip_Bag:
                {
                    if (isStorage)
                    {
                        {
                            BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Equip_Bag, sortId, go, UICommon.UIButtonType.MoveIn);
                        }
                    }
                    else
                    {
                        {
                            BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Equip_Bag, sortId, go,
                                UICommon.UIButtonType.Dress, UICommon.UIButtonType.Strengthen, UICommon.UIButtonType.Lock);
                        }
                    }
                    break;
                }
            case ContainerType.Item_Location_Equip_Storage:
                {
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Equip_Storage, sortId, go, UICommon.UIButtonType.MoveOut);
                    }
                    break;
                }
            case ContainerType.Item_Location_Recycle:
                {
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Recycle, sortId, go, UICommon.UIButtonType.Recover);
                    }
                    break;
                }
            case ContainerType.Item_Location_Pet_Bag:
                {
                    if (isStorage)
                    {
                        {
                            BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Pet_Bag, sortId, go, UICommon.UIButtonType.MoveIn);
                        }
                    }
                    else
                    {
                        GoodsInfoBase temp = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(
                            ContainerType.Item_Location_Pet_Bag, sortId);
                        // An empty slot opens no panel.
                        if (temp == null)
                            break;
                        if (Cfgitem.Get((int)temp.m_id).itemType == (int)Item_TypeID.Item_Pet)
                        {
                            Cfgpet petItem = Cfgpet.GetPet((int)temp.m_id);
                            MountAndPet.MAPNode petInfo =
                                MountAndPet.MAndPManager.Instance.GetInfoByID((ushort)petItem.PetID);
                            int itemCode = petItem.need_fragment[0];
                            int needNum = petItem.need_fragment[1];
                            // Compose is offered when the count of this same item id reaches
                            // need_fragment[1], that count is positive and the pet is not yet lit;
                            // returning here skips the plain Recover panel below.
                            if (BackpackInfoManager.GetItemNum(0, (int)temp.m_id) >= needNum && needNum > 0 && !petInfo.IsLight)
                            {
                                BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Pet_Bag, sortId, go, UICommon.UIButtonType.Recover, UICommon.UIButtonType.PetCompose);
                                return;
                            }
                            {
                                BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Pet_Bag, sortId, go, UICommon.UIButtonType.Recover);
                            }
                        }
                        else
                        {
                            {
                                BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Pet_Bag, sortId, go, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove);
                            }
                        }
                    }
                    break;
                }
            case ContainerType.Item_Location_Pet_Storage:
                {
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Pet_Storage, sortId, go, UICommon.UIButtonType.MoveOut);
                    }
                    break;
                }
            case ContainerType.Item_Location_Material_Bag:
                {
                    if (isStorage)
                    {
                            BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Material_Bag, sortId, go, UICommon.UIButtonType.MoveIn);
                    }
                    else
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Material_Bag, sortId, go, UICommon.UIButtonType.Use,
                            UICommon.UIButtonType.Remove, UICommon.UIButtonType.Compose);
                    }
                    break;
                }
            case ContainerType.Item_Location_Material_Storage:
                {
                    {
                        BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Material_Storage, sortId, go, UICommon.UIButtonType.MoveOut);
                    }
                    break;
                }
        }
    }

    public GameObject FindObjByIndex(byte index)
    {
        // Returns null for an index past the built slots.
        if (mLable != null && index < mLable.Count)
        {
            return mLable[index];
        }
        return null;
    }
}
