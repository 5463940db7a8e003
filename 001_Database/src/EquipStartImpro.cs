/*
 * Drives an equipment star-upgrade screen. It binds scene objects once resources load, builds one
 * selectable entry per equipment part, and shows the selected part's star level, progress pips,
 * success rate, base properties and material costs. Upgrade buttons send a request for the
 * selected part only when RefreshEquipInfo left materialNoEnoughId at zero; otherwise a prompt and
 * an item jump appear. Server replies arrive through EquipImproStartRes, which refreshes the part
 * label, the bonus rows and, for the selected part, the detail view. Bonus text is laid out in two
 * switchable lists, and result lines fill a ring of at most 15 reused record rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using Database;
using Goods;
using Locale;
using Network.Messages;
using UICommon;
using UnityEngine;

public partial class EquipStartImpro : UIScene
{
    #region 变量定义

    //最大显示的祝福提升记录
    const int maxRecord = 15;

    /// <summary>
    /// Local position for the next record row; AddRecord places each row here, then moves y down by
    /// that row's label height plus 10.
    /// </summary>
    private Vector3 recordPos = Vector3.zero;
    /// <summary>
    /// Progress pip objects collected by InitProgressInfo in name order 0, 1, 2 and so on.
    /// RefreshEquipInfo shows and fills them by their index.
    /// </summary>
    private List<GameObject> progressInfo = new List<GameObject>();
    /// <summary>
    /// Reused base-property rows, created on first need by SetBaseProps; rows past the count in use
    /// are hidden rather than destroyed.
    /// </summary>
    private PropsInfo[] propsInfo = new PropsInfo[10];

    /// <summary>
    /// One entry per equipment part, indexed by the part byte 0 to 7. The index is also the part
    /// number sent to the server and the suffix of the equipback_ sprite names.
    /// </summary>
    private PartsInfo[] partInfos = new PartsInfo[8];
    /// <summary>
    /// Ring of record rows filled lazily by GetRecordInfo, which wraps back to slot 0 after
    /// maxRecord rows and reuses that row's object.
    /// </summary>
    private RecordInfo[] recordInfos = new RecordInfo[maxRecord];

    #region 界面属性
    private GameObject propsParent;
    private GameObject propsCloneObj;
    private GameObject itemParent;
    private GameObject itemObj;
    private UISprite itemBg;
    private UILabel itemName;
    private UILabel curLevel;
    private UILabel nextLevel;
    private UISprite blessValue;
    private UILabel successValue;
    private Transform progressVfxTrs;
    private UILabel allBonusItemIndex;
    private GameObject propertyItem;
    private GameObject recordParent;
    private GameObject recordCloneObj;
    private GameObject allBonusParent;
    private GameObject curBonusParent;
    /// <summary>
    /// Item id of the first cost whose UILabelTool.SetMaterial call returned true for the selected
    /// part, money checked before item. Zero lets SendImproMsg send the request.
    /// </summary>
    private int materialNoEnoughId;
    private MaterialInfo itemMaterial;
    private MaterialInfo moneyMaterial;
    private GameObject improBtn;
    private GameObject improOneKeyBtn;
    private UIScrollView propertyView;
    private UIScrollView dropView;
    private UILabel allBonusTitleLab;
    private UILabel curBonusTitleLab;
    #endregion


    /// <summary>
    /// Selected part, null until InitPartInfo selects its first created entry. Its stored progress
    /// is compared with reply progress to decide on playing the progress effect.
    /// </summary>
    private PartsInfo curPartInfo;

    private int recordIndex;// 记录到哪里(>=15重置到0)
    #endregion

    #region 界面初始
    /// <summary>
    /// The scene objects exist only once resources are loaded, so every lookup and binding runs
    /// here, after the base handler.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        ComponentStart();
    }

    /// <summary>
    /// Order matters: ChangeShowBonusInfo and InitProgressInfo run before InitPartInfo, because
    /// selecting the first part calls RefreshEquipInfo, which sets the pips in progressInfo.
    /// RefreshAllBonusInfo(true) then creates the level rows that later refreshes look up by name.
    /// </summary>
    public void ComponentStart()
    {
        rootGameObject.SetActive(true);

        //属性信息
        propsParent = rootTransform.Find("ImproveInfo/PropertyInfo/Panel/Grid").gameObject;
        propsCloneObj = propsParent.transform.Find("Clone").gameObject;
        // The template stays hidden; SetBaseProps activates each clone it makes.
        propsCloneObj.SetActive(false);
        propertyView = rootTransform.Find("ImproveInfo/PropertyInfo/Panel").GetComponent<UIScrollView>();

        Transform itemTrans = rootTransform.Find("ImproveInfo/Top");
        itemParent = itemTrans.Find("Item").gameObject;
        itemBg = itemParent.GetComponent<UISprite>();
        itemName = itemTrans.Find("Name").GetComponent<UILabel>();
        curLevel = itemTrans.Find("CurrentLevel").GetComponent<UILabel>();
        nextLevel = itemTrans.Find("NextLevel").GetComponent<UILabel>();

        blessValue = rootTransform.Find("States/Bless/Bar").GetComponent<UISprite>();
        successValue = rootTransform.Find("States/SuccessValue/Value").GetComponent<UILabel>();

        //记录信息
        dropView = rootTransform.Find("Record/Panel").GetComponent<UIScrollView>();
        recordParent = rootTransform.Find("Record/Panel/Grid").gameObject;
        recordCloneObj = recordParent.transform.Find("Clone").gameObject;
        recordParent.SetActive(false);

        propertyItem = rootTransform.Find("Record/Panel/Template").gameObject;
        // The template's Index label: setting it before cloning gives each new bonus row its
        // number, because the clone copies the template's current text.
        allBonusItemIndex = rootTransform.Find("Record/Panel/Template/Index").GetComponent<UILabel>();
        // Hides the bonus row template by zero scale; AddBonusProperty and RefreshAllBonusInfo
        // clone it for each row.
        propertyItem.transform.localScale = Vector3.zero;

        allBonusParent = rootTransform.Find("Record/Panel/GridTwo").gameObject;
        curBonusParent = rootTransform.Find("Record/Panel/GridThree").gameObject;

        //材料显示
        itemMaterial = new MaterialInfo(rootTransform.Find("Cost/Item"));
        moneyMaterial = new MaterialInfo(rootTransform.Find("Cost/Money"));

        //升星按钮
        improBtn = rootTransform.Find("Buttons/ImproveBtn").gameObject;
        // The plain button sends type 0 and the one-key button type 1, both for the selected part.
        UIEventListener.Get(improBtn).onClick = (GameObject _go) =>
            {
                SendImproMsg(0);
            };

        improOneKeyBtn = rootTransform.Find("Buttons/ImproveOneKeyBtn").gameObject;
        UIEventListener.Get(improOneKeyBtn).onClick = (GameObject _go) =>
            {
                SendImproMsg(1);
            };

        allBonusTitleLab = rootTransform.Find("Record/Title/LabelOne").GetComponent<UILabel>();
        curBonusTitleLab = rootTransform.Find("Record/Title/LabelTwo").GetComponent<UILabel>();

        // The first title shows the per-level list (isAll false), the second the summed bonus row.
        UIEventListener.Get(allBonusTitleLab.gameObject).onClick = (GameObject _go) =>
        {
            ChangeShowBonusInfo(false);
        };
        UIEventListener.Get(curBonusTitleLab.gameObject).onClick = (GameObject _go) =>
        {
            ChangeShowBonusInfo(true);
        };

        // Starts on the summed bonus list.
        ChangeShowBonusInfo(true);
        InitProgressInfo();

        InitPartInfo();
        RefreshAllBonusInfo(true);
    }

    
    /// <summary>
    /// 初始化左边列表
    /// </summary>
    private void InitPartInfo()
    {
        // Only the first part that gets an entry is selected, so the detail view is filled at
        // startup.
        bool isInitInfo = true;
        UIScrollView scrollView = rootTransform.Find("Parts/ScrollView").GetComponent<UIScrollView>();
        // Each arrow scrolls by 90 units, then snaps the list back inside its bounds so repeated
        // clicks cannot carry it past either end.
        UIEventListener.Get(rootTransform.Find("Parts/ArrowUp").gameObject).onClick = (GameObject _go) =>
            {
                scrollView.MoveRelative(new Vector3(0, -90, 0));
                scrollView.RestrictWithinBounds(true);
            };
        UIEventListener.Get(rootTransform.Find("Parts/ArrowDown").gameObject).onClick = (GameObject _go) =>
                {
                    scrollView.MoveRelative(new Vector3(0, 90, 0));
                    scrollView.RestrictWithinBounds(true);
                };
        GameObject parentObj = rootTransform.Find("Parts/ScrollView/Grid").gameObject;
        GameObject cloneObj = parentObj.transform.Find("Clone").gameObject;
        UISprite sprite = cloneObj.GetComponent<UISprite>();
        // The template is active while being cloned so the copies start active, and is hidden
        // again after the loop.
        cloneObj.SetActive(true);

        for (byte i = 0; i < partInfos.Length; i++)
        {
            // The sprite is set on the template before each clone, so each copy keeps the sprite
            // of its own index; entry 3 gets equipback_3.
            UIResourPath.SetAllSprite(ResourceType.Public, sprite, "equipback_" + i);
            GameObject child = NGUITools.AddChild(parentObj, cloneObj);

            if (child != null)
            {
                child.name = i.ToString();
                partInfos[i] = new PartsInfo(i, child);

                // A part with no upgrade info is shown at level 0.
                var info = Singleton<EquipUpStarManager>.Instance.GetInfoByType(i);
                int level = info == null ? 0 : info.m_level;

                RefreshEquipPartLv(i, level);
                UIEventListener listener = UIEventListener.Get(child);
                listener.parameter = partInfos[i];
                // The listener parameter carries the PartsInfo back to OnClick_PartsInfo; += keeps
                // any handler already attached.
                listener.onClick += OnClick_PartsInfo;
                if (isInitInfo)
                {
                    OnClick_PartsInfo(child);
                    isInitInfo = false;
                }
            }
        }

        cloneObj.SetActive(false);
    }

    /// <summary>
    /// 初始化进度条信息
    /// </summary>
    private void InitProgressInfo()
    {
        // Collects children named 0, 1, 2 and so on until the first missing name, so the scene
        // sets the pip count and a gap in the names ends the list there.
        Transform parent = rootTransform.Find("States/Progress/Progress");
        // The progress effect plays at this transform's position.
        progressVfxTrs = parent;
        int index = 0;
        while (true)
        {
            Transform child = parent.Find(index.ToString());
            if (child == null)
                break;

            progressInfo.Add(child.gameObject);
            index++;
        }
    }
    #endregion

    #region 消息处理
    /// <summary>
    /// Handles an upgrade reply. The part's level label is always updated and the bonus rows are
    /// refilled in place (isInit false finds them by level name). The detail view refreshes only
    /// when the reply's part is the selected one. The effect plays when reply progress exceeds the
    /// stored progress, for example stored 2 and reply 3.
    /// </summary>
    public void EquipImproStartRes(GS2U_EquipUpStarRes info)
    {
        if (info != null && info.m_equipUpStarInfo != null)
        {
            RefreshEquipPartLv(info.m_equipUpStarInfo.m_pos, (int)info.m_equipUpStarInfo.m_level);
            RefreshAllBonusInfo(false);
            if (curPartInfo != null && info.m_equipUpStarInfo.m_pos == curPartInfo.part)
            {
                RefreshEquipInfo(info.m_equipUpStarInfo);
                if (curPartInfo.progress < info.m_equipUpStarInfo.m_prog)
                {
                    // An exception from playing the effect is caught and dropped, so it does not
                    // stop the reply handling.
                    try{
                    Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/vfx_25_47", progressVfxTrs.position, PelroTo.LayerUtils.UITop, null, 1, 1, false, true);}
                    catch{ };
                }
            }
        }
    }

    /// <summary>
    /// Sends only when a part is selected and the last RefreshEquipInfo set no blocking id.
    /// Otherwise it shows the no-material prompt and opens the item jump for materialNoEnoughId,
    /// passing ImprovePanel in the panel list.
    /// </summary>
    private void SendImproMsg(byte type)
    {
        if (materialNoEnoughId == 0 && curPartInfo != null)
        {
            U2GS_EquipUpStar msg = new U2GS_EquipUpStar();
            msg.m_pos = curPartInfo.part;
            msg.m_type = type;
            Network.Networker.Instance.SendMessage(msg);
            return;
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.upStar_NoMaterial), null, null, 0, MsgPriority.Low, true, true);
        ItemJumpPanel.ItemJump(materialNoEnoughId, new UIPanelName[] { UIPanelName.ImprovePanel });
    }

    #endregion

    #region 界面显示

    /// <summary>
    /// 点击左边列表
    /// </summary>
    private void OnClick_PartsInfo(GameObject go)
    {
        // The PartsInfo comes from the listener parameter; a click from an object without one is
        // ignored.
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener != null)
        {
            PartsInfo partInfo = listener.parameter as PartsInfo;
            if (partInfo != null)
            {
                // The previous highlight is cleared before the new one is set; clicking the
                // selected part again just keeps it highlighted.
                if (curPartInfo != null)
                {
                    curPartInfo.selectObj.SetActive(false);
                }
                partInfo.selectObj.SetActive(true);

                Network.Messages.EquipUpStarInfo info = Singleton<EquipUpStarManager>.Instance.GetInfoByType(partInfo.part);
                curPartInfo = partInfo;
                // Keeps the old progress when the manager has no info for the part;
                // RefreshEquipInfo then returns at once and leaves the view as it was.
                curPartInfo.progress = info == null ? curPartInfo.progress : info.m_prog;
                RefreshEquipInfo(info);
            }
        }
    }

    /// <summary>
    /// 显示装备信息
    /// </summary>
    private void RefreshEquipInfo(EquipUpStarInfo info)
    {
        // Reset first, so a null info or a missing current-level config leaves no blocking id;
        // only a SetMaterial call that returns true sets one.
        materialNoEnoughId = 0;
        if (info == null)
        {
            return;
        }

        if (itemObj != null)
        {
            // The old equipment icon is destroyed before a new one is made under the same parent.
            GameObject.DestroyImmediate(itemObj);
        }

        // Configs for the current and next level of this part. A missing entry shows MAX, so at
        // the top level the next-level label reads MAX.
        Cfgequipstar curInfo = Cfgequipstar.GetStarByLvAndPart((int)info.m_level, (int)info.m_pos);
        Cfgequipstar nextInfo = Cfgequipstar.GetStarByLvAndPart((int)info.m_level + 1, (int)info.m_pos);

        itemName.text = Goods.GoodsValue.GetEquipTypeName(info.m_pos) + TextManager.GetText_S(TextDef.improveStar);
        curLevel.text = curInfo == null ? "MAX" : curInfo.desc;
        nextLevel.text = nextInfo == null ? "MAX" : nextInfo.desc;
        Goods.EquipInfo equipInfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, info.m_pos) as Goods.EquipInfo;
        itemObj = ItemSet.SetEquip(itemParent, equipInfo, false, false);
        UIResourPath.SetAllSprite(ResourceType.Public, itemBg, "equipback_" + info.m_pos);

        SetBaseProps(equipInfo, curInfo, nextInfo);

        if (curInfo != null)
        {
            //设置进度条信息
            for (int i = 0; i < progressInfo.Count; i++)
            {
                // Pip i is shown when the level needs more than i steps and filled when server
                // progress exceeds i. With progress 5 and m_prog 2, pips 0 to 4 show and pips 0
                // and 1 are filled.
                progressInfo[i].SetActive(curInfo.progress > i);
                progressInfo[i].GetComponent<UISprite>().enabled = info.m_prog > i ? true : false;
            }
            // odd is a fraction cast down to a whole percent: 0.5 shows 50% and 0.257 shows 25%.
            successValue.text = (int)(curInfo.odd * 100) + "%";

            int moneyId = ItemSet.GetWealthyItemId(WealthType.BindGold);
            moneyMaterial.SetMaterialInfo(moneyId);
            itemMaterial.SetMaterialInfo(curInfo.cost_item);

            // With a next level, the money and item costs are checked in that order and only the
            // first call returning true is kept. At the top level both labels are set with a zero
            // id and amount.
            if (nextInfo != null)
            {
                if (UILabelTool.SetMaterial(moneyMaterial.value, WealthType.BindGold, curInfo.cost_coin))
                {
                    if (materialNoEnoughId == 0)
                    {
                        materialNoEnoughId = moneyId;
                    }
                }
                if (UILabelTool.SetMaterial(itemMaterial.value, curInfo.cost_item, curInfo.cost_num))
                {
                    if (materialNoEnoughId == 0)
                    {
                        materialNoEnoughId = curInfo.cost_item;
                    }
                }
            }
            else
            {
                if (UILabelTool.SetMaterial(moneyMaterial.value, 0, 0))
                {
                    if (materialNoEnoughId == 0)
                    {
                        materialNoEnoughId = moneyId;
                    }
                }
                if (UILabelTool.SetMaterial(itemMaterial.value, 0, 0))
                {
                    if (materialNoEnoughId == 0)
                    {
                        materialNoEnoughId = curInfo.cost_item;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 显示装备基本属性
    /// </summary>
    private void SetBaseProps(EquipInfo equipInfo, Cfgequipstar curInfo, Cfgequipstar nextInfo)
    {
        // Lists only entries with propType 1, a non-zero key and value, and a known battle
        // property. index counts the rows shown, so skipped entries leave no gaps.
        int index = 0;
        if (equipInfo != null && curInfo != null)
        {
            for (int i = 0; i < equipInfo.info.Count; i++)
            {
                Goods.Info info = equipInfo.info[i];
                if (info != null && info.m_propKey != 0 && info.m_propValue != 0 && info.m_propType == 1)
                {
                    CfgbattlePropInfo battleInfo = CfgbattlePropInfo.Get(info.m_propKey);
                    if (battleInfo != null)
                    {
                        // Rows are kept across refreshes and made from the hidden template only on
                        // first need.
                        PropsInfo prop = index < propsInfo.Length ? propsInfo[index] : null;
                        if (prop == null)
                        {
                            propsInfo[index] = prop = new PropsInfo(NGUITools.AddChild(propsParent, propsCloneObj));
                        }
                        // Each row is placed by the row index.
                        prop.obj.transform.localPosition = new Vector3(0, -50 * index);
                        prop.obj.SetActive(true);
                        prop.nameLab.text = battleInfo.desc;
                        prop.befValueLab.text = UIData.GetAttributrInfo(battleInfo.display, info.m_propValue, info.m_calcType);
                        // The right column shows the current and next level ratio as +( a → b ),
                        // with MAX in place of b at the top level.
                        prop.afterValueLab.text = string.Format("+( {0} → {1} )", UIData.GetAttributrInfo(battleInfo.display, curInfo.ratio, true),
                            nextInfo == null ? "MAX" : UIData.GetAttributrInfo(battleInfo.display, nextInfo.ratio, true));
                        index++;
                    }
                }
            }
        }

        // Hides rows left over from a part that had more properties.
        for (int i = index; i < propsInfo.Length; i++)
        {
            if (propsInfo[i] != null)
            {
                propsInfo[i].obj.SetActive(false);
            }
        }

        // Scrolls the property list back to its start after its contents change.
        propertyView.ResetPosition();
    }

    private void RefreshEquipPartLv(int type, int lv)
    {
        // Sets the part's label to the level's config desc; an unknown level or a part outside
        // partInfos leaves the label unchanged.
        Cfgequipstar starInfo = Cfgequipstar.GetStarByLvAndPart(lv, type);

        if (starInfo != null && type < partInfos.Length && partInfos[type] != null)
        {
            partInfos[type].levelLab.text = starInfo.desc;
        }
    }

    /// <summary>
    /// 刷新加成属性信息
    /// </summary>
    /// <param name="isInit">是否是初始化</param>
    private void RefreshAllBonusInfo(bool isInit)
    {
        // Builds both lists. Each level with bonus text gets a row, green when the level is at or
        // below equipMinLev and grey above. A single summary row shows every attribute summed over
        // levels up to equipMinLev; GetBonusProperty gathers these sums in properties.
        int equipMinLev = Singleton<EquipUpStarManager>.Instance.GetStarMinLv();

        float bonusPosY = 0.0f;
        List<Database.TProperty> properties = new List<TProperty>();
        Cfgequipstar[] starInfo = Cfgequipstar.GetAll();
        if (starInfo != null)
        {
            for (int i = 0; i < starInfo.Length; i++)
            {
                int level = starInfo[i].level;

                string bonusStr = GetBonusProperty(level, properties, equipMinLev);
                if (!string.IsNullOrEmpty(bonusStr))
                {
                    if (isInit)
                    {
                        // On init a row is cloned for each level. Later calls find that row by the
                        // level name UpdateBonusProperty gave it, so the levels with text must be
                        // the same as at init.
                        UpdateBonusProperty(AddBonusProperty(), level, bonusStr, level > equipMinLev ? Color.grey : Color.green, false, ref bonusPosY);
                    }
                    else
                    {
                        Transform tf = allBonusParent.transform.FindChild(level.ToString());
                        UpdateBonusProperty(tf.gameObject, level, bonusStr, level > equipMinLev ? Color.grey : Color.green, false, ref bonusPosY);
                    }
                }
            }
        }

        // The layout offset restarts because the summary row is placed at the top of its own list.
        bonusPosY = 0.0f;
        StringBuilder tmpStr = StringUtils.newStringBuilder;
        for (int i = 0; i < properties.Count; i++)
        {
            CfgbattlePropInfo pInfo = CfgbattlePropInfo.Get(properties[i].id);
            if (pInfo != null)
            {
                tmpStr.Append(pInfo.desc);
                tmpStr.AppendLine(SetLabel(null, properties[i].value, pInfo.display));
            }
        }

        GameObject curBonusObj = null;
        // The summary row is created once and reused; the index label is cleared before cloning so
        // this row carries no number.
        if (curBonusParent.transform.childCount > 0)
        {
            curBonusObj = curBonusParent.transform.GetChild(0).gameObject;
        }
        else
        {
            allBonusItemIndex.text = string.Empty;
            curBonusObj = NGUITools.AddChild(curBonusParent, propertyItem);
        }
        // equipMinLev is passed as the level, so the title formats equip_start_improProps with it.
        UpdateBonusProperty(curBonusObj, equipMinLev, tmpStr.ToString(), Color.green, true, ref bonusPosY);
    }


    /// <summary>
    /// 新建加成展示(资源重用)
    /// </summary>
    /// <returns>新建的加成展示</returns>
    private GameObject AddBonusProperty()
    {
        // Numbers the row from the child count before cloning, so rows read 1., 2., 3. in creation
        // order.
        int count = allBonusParent.transform.childCount;
        allBonusItemIndex.text = string.Format("{0}.", count + 1);
        return NGUITools.AddChild(allBonusParent, propertyItem);
    }

    /// <summary>
    /// 把升星到这级的属性加入property，并返回使用的文本信息
    /// </summary>
    private string GetBonusProperty(int level, List<TProperty> property, int lowesLevel)
    {
        // Writes one line for each known attribute of the level's improInfo: its desc followed by
        // the formatted value. Entries at or below lowesLevel are also summed by id into property,
        // known or not; two levels each giving id 5 with value 10 leave one entry of 20. An empty
        // result makes the caller skip the level.
        StringBuilder tmpStr = StringUtils.newStringBuilder;
        Cfgequipstar starInfo = Cfgequipstar.Get(level);
        TProperty[] info = starInfo == null ? null : starInfo.improInfo;
        if (info != null)
        {
            for (int i = 0; i < info.Length; i++)
            {
                CfgbattlePropInfo prop = CfgbattlePropInfo.Get((int)info[i].id);
                if (prop != null)
                {
                    tmpStr.Append(prop.desc);
                    tmpStr.AppendLine(SetLabel(null, info[i].value, prop.display));
                }
                if (level <= lowesLevel)
                {
                    // Find by id merges repeats; calcType is kept from the first entry seen.
                    TProperty p = property.Find(t => t.id == info[i].id);
                    if (p == null)
                    {
                        p = new TProperty();
                        p.id = info[i].id;
                        p.value = info[i].value;
                        p.calcType = info[i].calcType;
                        property.Add(p);
                    }
                    else
                    {
                        p.value += info[i].value;
                    }
                }
            }
        }
        return tmpStr.ToString();
    }


    /// <summary>
    /// 设定文本
    /// </summary>
    private string SetLabel(UILabel label, float value, int type)
    {
        // Formats the value with the attribute's display type. The label may be null, and every
        // caller here passes null to get the text only.
        string str = UIData.GetAttributrInfo(type, value);
        if (label != null)
        {
            label.text = str;
        }
        return str;
    }


    /// <summary>
    /// Stacks rows downward: the row goes to -posy, then posy grows by the title height and the
    /// text height. A title 20 high and text 60 high move the next row to y -80. The text sits 3
    /// units below the title.
    /// </summary>
    private void UpdateBonusProperty(GameObject go, int level, string text, Color color, bool isAll, ref float posy)
    {
        go.transform.localPosition = new Vector3(0, -posy);

        UILabel label = go.transform.Find("Level").GetComponent<UILabel>();
        //总加成额外调整位置
        if (isAll)
        {
            // The summary row's title moves 20 units to the left.
            label.transform.localPosition = new Vector3(-20, 0);
        }
        label.text = isAll ? string.Format(TextManager.GetText_S(TextDef.equip_start_improProps), level) :
                               string.Format(TextManager.GetText_S(TextDef.equip_start_improLv), level);
        posy += label.height;

        Transform tf = go.transform.Find("Property");
        tf.localPosition = new Vector3(tf.localPosition.x, -label.height - 3);
        label = tf.GetComponent<UILabel>();
        label.text = text;
        posy += label.height;
        label.color = color;

        // Named after its level so RefreshAllBonusInfo can find the row again with FindChild.
        go.name = level.ToString();
        go.SetActive(true);
    }

    /// <summary>
    /// 切换加成显示
    /// </summary>
    private void ChangeShowBonusInfo(bool isAll)
    {
        // Only one list is active at a time; its title turns green, the other turns white, and the
        // scroll view is reset to its start.
        allBonusParent.SetActive(!isAll);
        curBonusParent.SetActive(isAll);

        allBonusTitleLab.color = isAll ? Color.white : Color.green;
        curBonusTitleLab.color = isAll ? Color.green : Color.white;
        dropView.ResetPosition();
    }
    #endregion

    /// <summary>
    /// Turns a reply into a record line by m_type, upgrade results for 0 and unload results for 1;
    /// other types add nothing.
    /// </summary>
    private void AddRecord(GS2U_EquipUpStarRes info)
    {
        switch (info.m_type)
        {
            case 0://升级
                switch (info.m_res)
                {
                    case 0://物品数量不足
                    case 1://金币不足
                        AddRecord(TextManager.GetText_S(TextDef.upStar_NoMaterial));
                        break;
                    case 2://提升进度
                        AddRecord(TextManager.GetText_S(TextDef.upStar_AddProgress));
                        break;
                    case 3://升级成功
                        // The level name comes from the config for the reply's part and new level;
                        // no line is added when that config is missing.
                        Cfgequipstar info2 = Cfgequipstar.GetStarByLvAndPart((int)info.m_equipUpStarInfo.m_level, info.m_equipUpStarInfo.m_pos);
                        if (info2 != null)
                        {
                            AddRecord(string.Format(TextManager.GetText_S(TextDef.upStar_AddLevel), info2.desc));
                        }
                        break;
                    case 4://升级失败（只有一键升级才会有该值）
                        AddRecord(TextManager.GetText_S(TextDef.upStar_Fail));
                        break;
                }
                break;
            case 1://卸载
                switch (info.m_res)
                {
                    case 0://物品数量不足
                    case 1://金币不足
                        {
                            // The cost text uses the coin amount and the first entry of
                            // m_costList, so these cases expect the list to hold at least one
                            // entry.
                            string value = GetMaterialStr(info.m_coin, info.m_costList[0].m_itemID, info.m_costList[0].m_itemNum);
                            AddRecord(string.Format(TextManager.GetText_S(TextDef.improve_UnloadMoney), value));
                        }
                        break;
                    case 2://卸载成功
                        Cfgequipstar info3 = Cfgequipstar.GetStarByLvAndPart((int)info.m_equipUpStarInfo.m_level, info.m_equipUpStarInfo.m_pos);
                        if (info3 != null)
                        {
                            AddRecord(string.Format(TextManager.GetText_S(TextDef.improve_Unload), info3.desc));
                        }
                        break;
                    case 3://未卸载
                        {
                            string value = GetMaterialStr(info.m_coin, info.m_costList[0].m_itemID, info.m_costList[0].m_itemNum);
                            value = string.Format(TextManager.GetText_S(TextDef.improve_TipsCost), value);
                            // This case asks for confirmation with the cost instead of adding a
                            // record; OK sends the unload request through SendCancleMsg.
                            MessageBox.ShowOKCancelBox(value, SendCancleMsg);
                        }
                        break;
                    case 4://装备没有升星
                        AddRecord(TextManager.GetText_S(TextDef.imporve_NoNeedUnload));
                        break;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The unload is confirmed: it is asked again for the selected slot (type 1, unload).
    /// </summary>
    private void SendCancleMsg(GameObject go)
    {
        // Nothing is sent when no part is selected.
        if (curPartInfo != null)
        {
            U2GS_EquipUpStar msg = new U2GS_EquipUpStar();
            msg.m_pos = curPartInfo.part;
            msg.m_type = 1;
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    private string GetMaterialStr(uint coinNum, int itemId, int itemNum)
    {
        // Builds the gold label, a colon, the coin amount and a comma, then the item name, a colon
        // and the count. The item part is left out when the id has no config, so the text ends
        // with the comma.
        StringBuilder tmpStr = StringUtils.newStringBuilder;
        if (coinNum >= 0)
        {
            tmpStr.Append(TextManager.GetText_S(TextDef.role_gold));
            tmpStr.Append(":");
            tmpStr.Append(coinNum);
            tmpStr.Append(",");
        }
        if (itemNum >= 0)
        {
            Cfgitem info = Cfgitem.GetFromDict(itemId);
            if (info != null)
            {
                tmpStr.Append(info.name);
                tmpStr.Append(":");
                tmpStr.Append(itemNum);
            }
        }
        return tmpStr.ToString();
    }

    private void AddRecord(string str)
    {
        // Empty text adds nothing. Each line takes the next ring row and then moves recordPos down
        // by its label height plus 10; heights 20 and 30 place the first three rows at y 0, -30
        // and -70.
        if (!string.IsNullOrEmpty(str))
        {
            RecordInfo info = GetRecordInfo();
            info.lab.text = str;
            info.trs.localPosition = recordPos;
            recordPos.y -= (info.lab.height + 10);
            // Once the content is taller than the view, the pivot goes bottom-left and the view
            // resets so the newest line is visible; otherwise the drag amount is set to 0, 0.
            if (dropView.shouldMoveVertically)
            {
                dropView.contentPivot = UIWidget.Pivot.BottomLeft;
                dropView.ResetPosition();
            }
            else
            {
                dropView.SetDragAmount(0, 0, false);
            }
        }
    }

    private RecordInfo GetRecordInfo()
    {
        // Wraps before reading, so the 16th call reuses slot 0's object and overwrites its text;
        // the index moves on after each fetch.
        recordIndex = recordIndex >= maxRecord ? 0 : recordIndex;
        RecordInfo info = recordInfos[recordIndex];
        if (info == null)
        {
            info = new RecordInfo(NGUITools.AddChild(recordParent, recordCloneObj));
            recordInfos[recordIndex] = info;
        }
        recordIndex++;
        return info;
    }

    /// <summary>
    /// View state for one part: the part number, the last known progress, and the highlight and
    /// level label found under the entry's SelectFlag and Level children.
    /// </summary>
    private class PartsInfo
    {
        public byte part;
        public int progress;
        public GameObject selectObj;
        public UILabel levelLab;
        public PartsInfo(byte part, GameObject go)
        {
            this.part = part;
            selectObj = go.transform.Find("SelectFlag").gameObject;
            levelLab = go.transform.Find("Level").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// One base-property row, with labels for the name, the current value and the current-to-next
    /// ratio.
    /// </summary>
    private class PropsInfo
    {
        public GameObject obj;
        public UILabel nameLab;
        public UILabel befValueLab;
        public UILabel afterValueLab;
        public PropsInfo(GameObject go)
        {
            obj = go;
            Transform tf = go.transform;
            nameLab = tf.Find("Name").GetComponent<UILabel>();
            befValueLab = tf.Find("BeforeValue").GetComponent<UILabel>();
            afterValueLab = tf.Find("AfterValue").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// One cost display. Its value label is written by UILabelTool.SetMaterial in RefreshEquipInfo,
    /// while SetMaterialInfo sets the icon and the tips click.
    /// </summary>
    private class MaterialInfo
    {
        private GameObject obj;
        public UILabel value;
        private UISprite icon;
        public MaterialInfo(Transform trs)
        {
            obj = trs.gameObject;
            value = trs.Find("Num").GetComponent<UILabel>();
            icon = trs.Find("Icon").GetComponent<UISprite>();
        }

        public void SetMaterialInfo(int itemId)
        {
            Database.Cfgitem item = Database.Cfgitem.GetFromDict(itemId);
            // An unknown item id hides the whole cost display.
            obj.SetActive(item != null);
            if (item != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());
                // The handler is replaced on each call, so a click shows tips for the latest item
                // only.
                UIEventListener.Get(obj).onClick = (GameObject _go) =>
                    {
                        Singleton<BaseTips>.Instance.TipsPanelShow(item, obj, true,null,null,null,true);
                    };
            }
        }
    }

    /// <summary>
    /// A reused record row; the constructor activates the cloned object and finds its Label.
    /// </summary>
    private class RecordInfo
    {
        public Transform trs;
        public UILabel lab;
        public RecordInfo(GameObject obj)
        {
            obj.SetActive(true);
            trs = obj.transform;
            lab = trs.Find("Label").GetComponent<UILabel>();
        }
    }
}
