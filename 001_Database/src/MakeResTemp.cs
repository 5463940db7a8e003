/*
 * Provides the shared detail side of a crafting panel: a target icon, six material slots and two
 * money slots filled from the selected recipe, plus the search box and background textures.
 * OnUIResLoaded finds the widgets, builds the slot wrappers, asks the subclass for its list and
 * starts loading textures. Selecting a recipe goes through UpdateDetail, which stores curInfo and
 * clears every slot. It then fills the slots in order while lowering m_maxNum from backpack counts
 * and the daily limit. The equipment helpers share m_equpmentUIDList: a piece placed in a slot is
 * reserved there so no other slot or replacement picks it, and the list goes out with the craft
 * request.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

public class MakeResTemp : UIScene
{
    #region 内部Class
    /// <summary>
    /// Wraps one material slot: its root object, the Get/Replace button and its label, and itemObj,
    /// the icon currently placed in the slot, which ClearAllMaterial destroys.
    /// </summary>
    protected class MaterialShowInfo
    {
        public GameObject obj;
        public Transform getBtnTrs;
        public UILabel getBtnLab;
        public GameObject itemObj;
        public MaterialShowInfo(Transform trs)
        {
            obj = trs.gameObject;
            getBtnTrs = trs.FindChild("GetBtn");
            getBtnLab = getBtnTrs.FindChild("Name").GetComponent<UILabel>();
        }
    }
    /// <summary>
    /// Wraps one money slot's root, amount label and icon; the slot is shown and hidden by scaling
    /// trs.
    /// </summary>
    protected class MoneyShowInfo
    {
        public Transform trs;
        public UILabel numLab;
        public UISprite iconSpr;
        public MoneyShowInfo(Transform trs)
        {
            this.trs = trs;
            numLab = trs.FindChild("Num").GetComponent<UILabel>();
            iconSpr = trs.FindChild("Icon").GetComponent<UISprite>();
        }
    }
    #endregion
    
    #region 加载特效Texture
    /// <summary>
    /// One path per child of BG/Textures, matched by index; the array needs at least as many
    /// entries as there are children.
    /// </summary>
    protected string[] m_BGTexturePath = new string[]{ "Textures/UI/Base_Bg_17", "Textures/UI/Base_Bg_18", "Textures/UI/Base_Bg_19", "Textures/UI/Base_Bg_20" };
    /// <summary>
    /// Order matters: InitShowInfo must fill the slot arrays before InitItemList. InitItemList
    /// selects a first recipe, and UpdateDetail then reads every slot in ClearAllMaterial.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        detailTrs = rootTransform.FindChild("Detail");
        targetParentObj = detailTrs.FindChild("TargetItem").gameObject;
        m_dailyCount = detailTrs.Find("DailyCount/Value").GetComponent<UILabel>();
        m_searchInput = rootTransform.FindChild("ItemList/Search").GetComponent<UIInput>();
        UnityEngine.Transform inputTrs = m_searchInput.transform;
        UIEventListener.Get(inputTrs.Find("Button").gameObject).onClick += OnClick_Search;
        InitShowInfo();
        InitItemList();
        InitBgPic();
    }
    private void InitBgPic()
    {
        // Panels without BG/Textures skip background loading.
        Transform texturesTrans = _rootTransform.Find("BG/Textures");
        
        if(texturesTrans == null)
            return;
        
        for(int i = 0; i < texturesTrans.childCount; i++)
            _LoadTexture(m_BGTexturePath[i], texturesTrans.GetChild(i).GetComponent<UITexture>());
    }
    
    private void _LoadTexture(string path, UITexture bg)
    {
        TextureLoader.AsyncLoadTexture(path,
                                       (UnityEngine.Object retObject)
                                       => 
                                       {
            UnityEngine.Texture2D temp = retObject as UnityEngine.Texture2D;
            // The load may finish after the panel closes; in that case the texture is unloaded at
            // once instead of being assigned and recorded in m_dynaUsedTextures.
            if(!hasClosed)
            {
                if(bg != null && temp != null)
                    bg.mainTexture = temp;
                
                m_dynaUsedTextures.Add(temp);
            }
            else
                TextureLoader.UnloadTexture(ref temp);
        }, 0);
    }
    #endregion

    #region 需求按钮显示
    /// <summary>
    /// Filled in order by SetMoneyInfo; money costs beyond the second get no slot.
    /// </summary>
    protected MoneyShowInfo[] moneyShowInfo = new MoneyShowInfo[2];//钱种类只有2种
    /// <summary>
    /// Filled in order by SetItemInfo and SetEquipInfo; materials beyond the sixth are not shown.
    /// </summary>
    protected MaterialShowInfo[] materialShowInfo = new MaterialShowInfo[6];
    /// <summary>
    /// Uids of backpack equipment currently reserved as materials; cleared on each UpdateDetail and
    /// rebuilt as equipment slots are filled.
    /// </summary>
    protected List<ulong> m_equpmentUIDList = new List<ulong>();
    public UnityEngine.Vector3 targetPos
    {
        get
        {
            // World position of the target slot, or zero before the slot has been found.
            return targetParentObj == null ? UnityEngine.Vector3.zero : targetParentObj.transform.position;
        }
    }
    //初始化右侧（目标/需求）
    protected void InitShowInfo()
    {
        // Slots are looked up by the child names '0' to '5' under NeedMaterial and '0' and '1'
        // under NeedMoney.
        Transform materialTrs = detailTrs.FindChild("NeedMaterial");
        for(int i = 0; i < materialShowInfo.Length; i++)
        {
            materialShowInfo[i] = new MaterialShowInfo(materialTrs.FindChild(i.ToString()));
        }

        Transform moneyTrs = detailTrs.FindChild("NeedMoney");
        for(int i = 0; i < moneyShowInfo.Length; i++)
        {
            moneyShowInfo[i] = new MoneyShowInfo(moneyTrs.FindChild(i.ToString()));
            // The click shows tips only if SetMoneyInfo has stored a Cfgitem in the listener
            // parameter; otherwise it does nothing.
            UIEventListener.Get(moneyShowInfo[i].trs.gameObject).onClick = (GameObject _go) =>
            {
                if(_go != null)
                {
                    Database.Cfgitem itemInfo = UIEventListener.Get(_go).parameter as Database.Cfgitem;
                    if(itemInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo, _go, true, null, null, null, true);
                    }
                }
            };
        }
    }
    #endregion

    #region 左侧物品按钮初始化
    /// <summary>
    /// The base versions do nothing, and a subclass fills m_itemListParent. InitItemList runs from
    /// OnUIResLoaded and after an empty search, and ReInitItemList runs with each non-empty query.
    /// </summary>
    public virtual void InitItemList()
    {
        
    }
    protected virtual void ReInitItemList(string checkName)
    {
        
    }

    //搜索
    protected void OnClick_Search(GameObject go)
    {
        // An empty query or the placeholder text restores the full list and asks for a name
        // instead of searching.
        string itemName = m_searchInput.value;
        if(itemName.Equals("") || itemName.Equals(Locale.TextManager.GetText_S(Locale.TextDef.compose_text)))
        {
            InitItemList();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.itemtinker_inputname), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        ReInitItemList(itemName);
    }
    #endregion

    #region Update详细信息
    protected Transform detailTrs;

    protected GameObject curTargetObj;
    protected GameObject targetParentObj;
    /// <summary>
    /// Craft quantity cap, recomputed by UpdateDetail; starts at 1.
    /// </summary>
    protected int m_maxNum = 1;
    /// <summary>
    /// Chosen craft quantity; it scales the displayed costs and the target icon count.
    /// </summary>
    protected int m_curNum = 1;
    protected UILabel m_dailyCount;

    protected Transform m_itemListParent;
    protected UIInput m_searchInput;
    /// <summary>
    /// Recipe shown in the detail area; null until the first selection.
    /// </summary>
    protected Database.CfgItemTinker curInfo;

    protected void DestroyAllChild(Transform parent)
    {
        if(parent == null)
            return;
        // The index never advances. Each pass detaches child 0, which drops childCount at once,
        // while Destroy only takes effect later in the frame. Detaching also keeps the dying
        // objects out of the child indices the list rebuild assigns next.
        for(int i = 0; i < parent.childCount; )
        {
            Transform trs = parent.GetChild(0);
            trs.parent = null;
            UnityEngine.Object.Destroy(trs.gameObject);
        }
    }
    //选中列表更新信息
    protected void UpdateDetail(GameObject go)
    {
        // Rows carry a CfgItemTinker in their listener parameter. Header rows carry an int, which
        // casts to null and is ignored by the overload below.
        if(go != null)
        {
            UIEventListener listener = UIEventListener.Get(go);
            UpdateDetail(listener.parameter as Database.CfgItemTinker);
        }
    }
    protected void UpdateDetail(Database.CfgItemTinker info)
    {
        if(info == null)
            return;

        // curInfo is set first so that later refreshes (input changes, goods changes,
        // UpdatePrompt) redraw this recipe.
        curInfo = info;
        SetTargetInfo(info.itemid, info.Quality, info.sourceType);

        ClearAllMaterial();
        // Reservations are dropped so SetEquipInfo can pick equipment afresh for the new recipe.
        m_equpmentUIDList.Clear();

        //需求
        int materialShowCount = 0;
        int moneyShowCount = 0;
        // Starts with no cap. Only ordinary item materials lower it, in SetItemInfo, so a recipe
        // costing only money or equipment leaves m_maxNum at int.MaxValue.
        m_maxNum = int.MaxValue;
        // Exchanges left today: the recipe's daily maximum minus today's ResourceExchange count
        // for this id; 5 allowed with 3 used leaves 2.
        int dailycount = info.maxchange_day - Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.ResourceExchange, info.id);
        m_dailyCount.text = dailycount.ToString();
        if(curInfo.NeedItem != null)
            for(int i = 0; i < curInfo.NeedItem.Length; i++)
            {
                Database.Materialcost tempInfo = curInfo.NeedItem[i];
                if(tempInfo != null)
                {
                    if(tempInfo.id < 0)//小于0是各种钱
                    {
                        // A slot advances only if SetMoneyInfo succeeds, so a money cost that
                        // cannot be shown leaves its slot to the next one; costs past the slot
                        // count get null and are skipped.
                        MoneyShowInfo showInfo = moneyShowCount < moneyShowInfo.Length ? moneyShowInfo[moneyShowCount] : null;
                        if(SetMoneyInfo(showInfo, tempInfo))
                            moneyShowCount++;
                    }
                    else
                    {
                        // Unlocks the slot about to be filled, since ClearAllMaterial locked every
                        // slot.
                        if(materialShowCount < materialShowInfo.Length && materialShowInfo[materialShowCount].obj != null)
                            materialShowInfo[materialShowCount].obj.transform.Find("lock").gameObject.SetActive(false);
                        MaterialShowInfo showInfo = materialShowCount < materialShowInfo.Length ? materialShowInfo[materialShowCount] : null;
                        // Ids from 0 to 29999 are ordinary items; 30000 and above go to
                        // SetEquipInfo.
                        if(tempInfo.id < 30000)//item 个人计算
                        {
                            if(SetItemInfo(dailycount, showInfo, tempInfo))
                                materialShowCount++;
                        }
                        else if(SetEquipInfo(showInfo, tempInfo, null))//装备
                        {
                            materialShowCount++;
                        }
                    }
                }
            }
    }

    //3级菜单收放
    protected void UpdateShowSub(GameObject go)
    {
        // go is a header whose int parameter is its own child index, so the scan starts right
        // after it and stops at the next header. With a header at 0, rows 1 to 3 and a header at
        // 4, clicking header 0 shows or hides rows 1 to 3, following the toggle state after the
        // click.
        Transform parentTrs = go.transform.parent;
        int parentNum = (int)UIEventListener.Get(go).parameter;
        bool value = go.transform.GetComponent<UIToggle>().value;
        for(int j = parentNum + 1; j < parentTrs.childCount; j++)
        {
            GameObject obj = parentTrs.GetChild(j).gameObject;
            if(UIEventListener.Get(obj).parameter is int)
                break;
            obj.SetActive(value);
        }
        UIGrid grid = parentTrs.GetComponent<UIGrid>();
        if(grid != null)
        {
            grid.Reposition();
        }
    }

    #region 设定目标
    protected bool SetTargetInfo(int itemId, int quality, int sourceType)
    {
        bool isSet = false;
        // The previous target icon is destroyed immediately so only one icon sits under
        // targetParentObj.
        if(curTargetObj != null)
        {
            UnityEngine.Object.DestroyImmediate(curTargetObj);
            curTargetObj = null;
        }
        Goods.EquipInfo equip = null;
        // sourceType 0 and 2 show a plain item with count m_curNum, and type 1 builds an equipment
        // preview at the given quality. Any other type leaves no target and returns false.
        if(sourceType == 0 || sourceType == 2)
        {
            curTargetObj = ItemSet.SetItem(targetParentObj, itemId, (uint)m_curNum, false, false);
        }
        else if(sourceType == 1)
        {
            equip = UICommon.EquipProduced.ProduceEquip(itemId, quality, false);
            curTargetObj = ItemSet.SetEquip(targetParentObj, equip, false, false);
        }
        if(curTargetObj != null)
        {
            curTargetObj.AddComponent<BoxCollider>().size = new UnityEngine.Vector3(100, 100, 0);
            // Tips follow the same branch as creation, using the itemId, sourceType and equip
            // captured here.
            UIEventListener.Get(curTargetObj).onClick = delegate(GameObject _go)
            {
                if(sourceType == 0 || sourceType == 2)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemId, curTargetObj, true, null, null, null, true);
                }
                else if(sourceType == 1)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((Goods.GoodsInfoBase)equip, curTargetObj, null, null, null, true);
                }
            };
            isSet = true;
        }
        return isSet;
    }
    #endregion

    #region 设置需求显示
    protected bool SetMoneyInfo(MoneyShowInfo showInfo, Database.Materialcost material)
    {
        bool isSet = false;
        if(showInfo != null && material != null)
        {
            // Money cost ids are negated WealthType values: id -k maps to WealthType k, then to
            // that currency's item, which supplies the icon and tips.
            Database.Cfgitem itemInfo = Database.Cfgitem.GetFromDict(ItemSet.GetWealthyItemId((WealthType)(-material.id)));
            if(itemInfo != null)
            {
                // Full scale makes the slot visible again after ClearAllMaterial hid it.
                showInfo.trs.localScale = UnityEngine.Vector3.one;
                UIResourPath.SetAllIcon(ResourceType.Item, showInfo.iconSpr, itemInfo.iconPath.ToString());
                UIEventListener.Get(showInfo.trs.gameObject).parameter = itemInfo;
                // The amount shown is the per-craft cost times m_curNum; 100 per craft at quantity
                // 3 shows 300.
                UILabelTool.SetMaterial(showInfo.numLab, (WealthType)(-material.id), material.needNum * m_curNum);
                isSet = true;
            }
        }
        return isSet;
    }
    //item 个人计算
    protected bool SetItemInfo(int dailyCount, MaterialShowInfo showInfo, Database.Materialcost material)
    {
        bool isSet = false;
        if(showInfo != null && material != null)
        {
            // The icon is built with count 1; its number label then shows the required total set
            // below.
            GameObject itemObj = ItemSet.SetItem(showInfo.obj, material.id, 1, false, false);
            if(itemObj != null)
            {
                showInfo.itemObj = itemObj;
                UILabel numlab = ItemManagement.GetItemNum(showInfo.itemObj.transform);
                if(numlab != null)
                    numlab.enabled = true;
                
                showInfo.getBtnLab.text = Locale.TextManager.GetText_S(Locale.TextDef.common_Prompt_Get);
                // Crafts the backpack can cover, by integer division: 7 owned at 3 each gives 2.
                int ownNum = Goods.BackpackInfoManager.GetItemNum((int)Goods.EItemJudgeType.ItemTypeAll, material.id, false) / material.needNum;
                // The cap becomes the smallest of the running cap, this material's coverage and
                // the daily remainder. Coverage 2 with 5 left today gives 2, and a later material
                // covering 1 lowers it to 1.
                m_maxNum = Mathf.Min(m_maxNum, Mathf.Min(ownNum, dailyCount));
                bool show = UILabelTool.SetMaterial(numlab, material.id, material.needNum * m_curNum, 0);
                // The Get button shows only when SetMaterial returns true.
                showInfo.getBtnTrs.localScale = show ? UnityEngine.Vector3.one : UnityEngine.Vector3.zero;
                UIEventListener.Get(showInfo.getBtnTrs.gameObject).onClick = delegate(GameObject _go)
                {
                    ItemJumpPanel.ItemJump(material.id, new Common.UIPanelName[] { Common.UIPanelName.ResourceMakePanel });
                };
                
                itemObj.AddComponent<BoxCollider>().size = new UnityEngine.Vector3(100, 100, 0);
                UIEventListener.Get(itemObj).onClick = delegate(GameObject _go)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(material.id, itemObj, true, null, null, null, true);
                };
                isSet = true;
            }
        }
        return isSet;
    }
    protected bool SetEquipInfo(MaterialShowInfo showInfo, Database.Materialcost material, Goods.EquipInfo equip)
    {
        bool isSet = false;
        if(showInfo != null && material != null)
        {
            // With no piece passed in, takes an unreserved piece with this id from the backpack;
            // the Replace callback passes the chosen piece instead.
            if(equip == null)
            {
                equip = GetEquipInBag(material.id);
            }
            bool isOwn = true;
            if(equip == null)
            {
                // Nothing suitable in the backpack: a preview piece is built, marked as not owned,
                // and nothing is reserved, so the slot offers Get instead of Replace.
                equip = UICommon.EquipProduced.ProduceEquip(material.id, -1, true);
                isOwn = false;
            }
            else if(!m_equpmentUIDList.Contains(equip.m_uid))
            {
                // Owned pieces are reserved so GetEquipInBag and GetCanReplaceEquip skip them for
                // other slots.
                m_equpmentUIDList.Add(equip.m_uid);
            }
            
            GameObject itemObj = ItemSet.SetEquip(showInfo.obj, equip, false, false);
            if(itemObj != null)
            {
                showInfo.itemObj = itemObj;
                showInfo.getBtnTrs.localScale = UnityEngine.Vector3.one;
                if(isOwn)
                {
                    showInfo.getBtnLab.text = Locale.TextManager.GetText_S(Locale.TextDef.common_Prompt_Replace);
                    UIEventListener.Get(showInfo.getBtnTrs.gameObject).onClick = delegate(GameObject _go)
                    {
                        // On selection the slot is rebuilt in place. Its icon is destroyed, this
                        // piece's reservation is released, and SetEquipInfo runs again with the
                        // chosen piece, which reserves it.
                        EquipInfoDel del = delegate(Goods.EquipInfo info)
                        {
                            if(showInfo.itemObj != null)
                            {
                                UnityEngine.Object.DestroyImmediate(showInfo.itemObj);
                                showInfo.itemObj = null;
                            }
                            if(m_equpmentUIDList.Contains(equip.m_uid))
                                m_equpmentUIDList.Remove(equip.m_uid);
                            SetEquipInfo(showInfo, material, info);
                        };
                        // The picker lists only unreserved backpack pieces with the same id, so
                        // the piece now in the slot is not offered.
                        Singleton<SinglePanelMgr>.Instance.EquipSelectpanel(del, SelectType.OtherEquips, GetCanReplaceEquip(material.id));				
                    };
                }
                else
                {
                    showInfo.getBtnLab.text = Locale.TextManager.GetText_S(Locale.TextDef.common_Prompt_Get);
                    UIEventListener.Get(showInfo.getBtnTrs.gameObject).onClick = delegate(GameObject _go)
                    {
                        ItemJumpPanel.ItemJump(material.id, new Common.UIPanelName[] { Common.UIPanelName.ResourceMakePanel });
                    };
                }
				
                itemObj.AddComponent<BoxCollider>().size = new UnityEngine.Vector3(100, 100, 0);
                UIEventListener.Get(itemObj).onClick = delegate(GameObject _go)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((Goods.GoodsInfoBase)equip, itemObj, null, null, null, true);
                };
                isSet = true;
            }
        }
        return isSet;
    }

    protected Goods.EquipInfo GetEquipInBag(int id)
    {
        Goods.EquipInfo equip = null;
        List<Goods.EquipInfo> equipList = Singleton<Goods.BackpackInfoManager>.Instance.GetEquipListById(id);
        // The loop does not stop at a match, so the last unreserved piece in the backpack list is
        // returned, or null if every piece is reserved.
        for(int i = 0; i < equipList.Count; i++)
        {
            if(equipList[i] != null && !m_equpmentUIDList.Contains(equipList[i].m_uid))
            {
                equip = equipList[i];
            }
        }
        return equip;
    }
    
    protected List<Goods.EquipInfo> GetCanReplaceEquip(int id)
    {
        List<Goods.EquipInfo> equipList = new List<Goods.EquipInfo>();
        List<Goods.EquipInfo> allEquipList = Singleton<Goods.BackpackInfoManager>.Instance.GetEquipListById(id);
        for(int i = 0; i < allEquipList.Count; i++)
        {
            if(allEquipList[i] != null && !m_equpmentUIDList.Contains(allEquipList[i].m_uid))
            {
                equipList.Add(allEquipList[i]);
            }
        }
        return equipList;
    }

    #endregion

    #region 清空
    protected void ClearAllMaterial()
    {
        // Returns every slot to its empty look: lock shown, icon destroyed at once, Get button and
        // money slots hidden by zero scale. InitShowInfo must have run first, since every slot
        // entry is read.
        for(int i = 0; i < materialShowInfo.Length; i++)
        {
            if(materialShowInfo[i].obj != null)
                materialShowInfo[i].obj.transform.Find("lock").gameObject.SetActive(true);
            if(materialShowInfo[i].itemObj != null)
            {
                UnityEngine.Object.DestroyImmediate(materialShowInfo[i].itemObj);
                materialShowInfo[i].itemObj = null;
            }
            materialShowInfo[i].getBtnTrs.localScale = UnityEngine.Vector3.zero;
        }
        for(int i = 0; i < moneyShowInfo.Length; i++)
            moneyShowInfo[i].trs.localScale = UnityEngine.Vector3.zero;
    }
    #endregion
    #endregion

    #region 更新箭头提示
    public void UpdateAllItemPrompt()
    {
        if(m_itemListParent != null)
        {
            List<int> tip = null;
            for(int i = 0; i < m_itemListParent.childCount; i++)
            {
                UnityEngine.Transform itemTrs = m_itemListParent.GetChild(i);
                if(itemTrs != null)
                {
                    int infoId = 0;
                    UnityEngine.Transform promptTrs = itemTrs.FindChild("CanMake");
                    // Only rows named by a recipe id parse as int; group headers named 'p_...' and
                    // rows without a CanMake child are skipped.
                    if(promptTrs != null && int.TryParse(itemTrs.name, out infoId))
                    {
                        Database.CfgItemTinker info = Database.CfgItemTinker.Get(infoId);
                        if(info != null)
                        {
                            // The marker shows when GetNoEnoughMaterialId returns true; tip is
                            // reused across rows and not read here.
                            promptTrs.localScale = ResourceMakeManager.GetNoEnoughMaterialId(info.NeedItem, out tip) ? UnityEngine.Vector3.one : UnityEngine.Vector3.zero;
                        }
                    }
                }
            }
        }
    }

    public void UpdatePrompt(Database.CfgItemTinker info)
    {
        // Redraws the detail area only for the recipe currently selected, so updates for other
        // recipes leave the selection and the quantity cap untouched.
        if(info != null && curInfo != null && info.id == curInfo.id)
            UpdateDetail(info);
    }
    #endregion
}
