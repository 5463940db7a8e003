/*
 * A Unity panel that shows and drives recasting for the equipment in one dressed slot. It has two
 * pages: a property page with the slot's overall recast value and a progress bar for each
 * property, and a mastery page with three entries that unlock over time. Awake caches child nodes.
 * OnEnable wires the click handlers and the manager callback, then calls SetPart, which rebuilds
 * every display and the cost from EquipRecastManager data. The buttons send requests through that
 * manager. Its OnEquipRecastBack callback returns the slot's previous info to OnRefresh, which
 * shows the gains and plays effects. Goods updates re-run SetCost so the cost label follows the
 * inventory.
 */
using UnityEngine;
using Common;
using Network.Messages;
using System.Collections.Generic;
using System;
using Locale;
using Database;
using PelroTo;
using Goods;

/// <summary>
/// The Set* methods share per-slot state through fields. SetProperty and SetMastery store configs,
/// values and max flags, which SetCost, SetTip and the click handlers read later.
/// </summary>
public class EquipRecast : MonoBehaviour
{
    private Transform m_toggleList;
    private UIToggle m_propertyTog;
    /// <summary>
    /// These prompt markers are the red points on the two page toggles. UpdateRedPoint switches
    /// them on or off for the current slot.
    /// </summary>
    private GameObject m_properPrompt;
    private UIToggle m_masteryTog;
    private GameObject m_masteryPrompt;
    private UISprite m_costIcon;
    private UILabel m_costLabel;
    private UILabel m_nextLevelTip;
    private UITexture m_bg1;
    private UITexture m_bg2;
    private UITexture m_bg3;

    /// <summary>
    /// Holds five effect parents. Indices 0 to 2 are the mastery entry backgrounds, 3 is the
    /// equipment icon and 4 is the property list background. SetEffect picks from these.
    /// </summary>
    private Transform[] m_effectNodeList;

    private int m_selectPart = 0;
    /// <summary>
    /// The 0-based dressed-slot index. Config lookups and server requests use the value plus 1. The
    /// setter rebuilds only on a real change, so assigning the current slot again keeps the mastery
    /// selection and cost as they are.
    /// </summary>
    public int selectPart
    {
        get
        {
            return m_selectPart;
        }
        set
        {
            if (m_selectPart != value)
            {
                m_selectPart = value;
                SetPart();
            }
        }
    }


    private Transform m_property;
    private UILabel m_partTitle;
    private UISprite m_equipIcon;
    private UIProgressBar m_equipRecastProgress;
    private UILabel m_equipRecastProgressLabel;
    private Transform m_propertyList;
    private UIButtonDefine m_propertyButton;

    /// <summary>
    /// The mastery code always expects exactly three entries, named Property0 to Property2 with
    /// toggles Switch0 to Switch2.
    /// </summary>
    private Transform[] m_masteryList = new Transform[3];
    private UIToggle[] m_masteryToggleList = new UIToggle[3];
    private Transform m_mastery;
    private UIButtonDefine m_masteryButton;

    private EquipRecastManager mgr;

    /// <summary>
    /// Level and career are read once, in Awake. They serve as keys for both recast config lookups.
    /// </summary>
    private int m_level;
    private int m_career;

    private void Awake()
    {
        // Size 5 is the three mastery backgrounds plus the icon and the property background, all
        // filled later in Awake.
        m_effectNodeList = new Transform[5];

        m_property = transform.Find("Property");
        m_mastery = transform.Find("Mastery");
        //------------------------------------------
        m_toggleList = transform.Find("Toggles");
        // OnClick_Toggle compares the clicked object's name with this toggle's name to decide
        // which page to show.
        m_propertyTog = m_toggleList.Find("Property").GetComponent<UIToggle>();
        m_properPrompt = m_propertyTog.transform.Find("Prompt").gameObject;
        m_masteryTog = m_toggleList.Find("Mastery").GetComponent<UIToggle>();
        m_masteryPrompt = m_masteryTog.transform.Find("Prompt").gameObject;
        m_costIcon = transform.Find("Cost/Icon").GetComponent<UISprite>();
        m_costLabel = transform.Find("Cost/Value").GetComponent<UILabel>();
        m_nextLevelTip = transform.Find("Tip").GetComponent<UILabel>();

        m_bg1 = transform.Find("BG/Base_Bg_17").GetComponent<UITexture>();
        m_bg2 = transform.Find("BG/Base_Bg_18").GetComponent<UITexture>();
        m_bg3 = transform.Find("BG/Base_Bg_19").GetComponent<UITexture>();
        // The backgrounds load asynchronously. Until each callback runs, the textures stay as they
        // are in the prefab.
        LoadTexture(m_bg1, "Textures/UI/Base_Bg_17");
        LoadTexture(m_bg2, "Textures/UI/Base_Bg_18");
        LoadTexture(m_bg3, "Textures/UI/Base_Bg_19");
        //-------------------------------- 装备属性
        m_partTitle = m_property.Find("Up/Title").GetComponent<UILabel>();
        m_equipIcon = m_property.Find("Up/EquipItem/Icon").GetComponent<UISprite>();
        m_equipRecastProgress = m_property.Find("Up/Progress/Change").GetComponent<UIProgressBar>();
        m_equipRecastProgressLabel = m_property.Find("Up/Progress/Txt").GetComponent<UILabel>();
        m_propertyList = m_property.Find("Down");
        m_propertyButton = m_property.Find("Enchanting").GetComponent<UIButtonDefine>();

        //-------------------------------- 装备专精
        for (int i = 0; i < 3; i++)
        {
            m_masteryList[i] = m_mastery.Find("Property" + i);
            m_masteryToggleList[i] = m_masteryList[i].Find("Switch" + i).GetComponent<UIToggle>();
            m_effectNodeList[i] = m_masteryList[i].Find("BG");
            // Each mastery toggle routes to OnClick_MasteryToggle, which dispatches on the object
            // name "Switch0", "Switch1" or "Switch2". This handler is added with +=, while the
            // handlers set in OnEnable use =.
            UIEventListener.Get(m_masteryToggleList[i].gameObject).onClick += OnClick_MasteryToggle;
        }
        m_masteryButton = m_mastery.Find("Enchanting").GetComponent<UIButtonDefine>();
        // The equipment icon is the anchor for the property burst effect. The property list
        // background is the parent for the property result effect.
        m_effectNodeList[3] = m_equipIcon.transform;
        m_effectNodeList[4] = m_propertyList.Find("bg");

        mgr = Singleton<EquipRecastManager>.Instance;
        m_level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        // The stored career is reduced to its base career before it is used as a config key.
        m_career = Database.Cfgplayer_desc.GetBaseCareer(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
    }

    /// <summary>
    /// The type argument is not read. Both prompts come from the manager's flags for the currently
    /// selected slot.
    /// </summary>
    private void UpdateRedPoint(RedPointType type)
    {
        m_properPrompt.SetActive(Singleton<EquipRecastManager>.Instance.GetPartProperRecast(m_selectPart));
        m_masteryPrompt.SetActive(Singleton<EquipRecastManager>.Instance.GetPartMasteryRecast(m_selectPart));
    }

    private void OnEnable()
    {
        // These handlers are assigned with = rather than +=, so enabling the panel again replaces
        // them instead of stacking them.
        UIEventListener.Get(m_propertyTog.gameObject).onClick = OnClick_Toggle;
        UIEventListener.Get(m_masteryTog.gameObject).onClick = OnClick_Toggle;
        UIEventListener.Get(m_propertyButton.gameObject).onClick = OnClick_PropertyButton;
        UIEventListener.Get(m_masteryButton.gameObject).onClick = OnClick_MasteryButton;
        // This assignment replaces any existing callback on the manager. OnDisable removes it with
        // -=.
        Singleton<EquipRecastManager>.Instance.OnEquipRecastBack = OnRefresh;
        // The cost icon and label are cleared to a placeholder first. SetPart(false) then
        // recomputes them and resets the mastery selection to the first entry.
        UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, null);
        m_costLabel.text = "-/-";
        SetPart(false);
        Game.Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
    }

    private void OnDisable()
    {
        Singleton<EquipRecastManager>.Instance.OnEquipRecastBack -= OnRefresh;
        Game.Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
    }

    /// <summary>
    /// The callback assigns the texture only when both the target UITexture and a Texture2D result
    /// exist. Otherwise it passes the result to TextureLoader.UnloadTexture, for example when the
    /// target was destroyed before the load finished.
    /// </summary>
    private void LoadTexture(UITexture bgTexture, string path)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            Texture2D texture = retObject as Texture2D;

            if (bgTexture != null && texture != null)
            {
                bgTexture.mainTexture = texture;
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        }, 0);
    }

    /// <summary>
    /// The order matters. m_isFail is cleared before SetMastery may set it. SetProperty and
    /// SetMastery run before SetCost and SetTip, which read m_curPropCfg, m_maxCount,
    /// m_curRecastVal, m_maxMastery and the selected mastery cost table. OnRefresh calls SetEffect
    /// after this, and SetEffect reads m_isFail.
    /// </summary>
    private void SetPart(bool isRefresh = false, RecastPosInfo oldInfo = null)
    {
        m_isFail = false;
        SetIcon();
        SetProperty(isRefresh,oldInfo);
        SetMastery(isRefresh,oldInfo);
        SetCost();
        SetTip();
        UpdateRedPoint(RedPointType.EquipRecast);
    }

    /// <summary>
    /// The title is the slot name followed by a localized suffix. An equipped slot shows the item's
    /// icon. An empty slot shows the slot's placeholder sprite, resized to its atlas size.
    /// </summary>
    private void SetIcon()
    {
        m_partTitle.text = Singleton<EquipRefiningManager>.Instance.GetNamebyType(m_selectPart) + TextManager.GetText_S(TextDef.equip_refining_increase);
        // The slot index is cast to byte and used as the position in the dressed-equipment
        // container.
        GoodsInfoBase equip = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)m_selectPart);
        if (null != equip)
        {
            Cfgequipment equipCfg = Cfgequipment.GetFromDict((int)equip.m_id);
            m_equipIcon.gameObject.SetActive(true);
            UIResourPath.SetAllIcon(ResourceType.Item, m_equipIcon, equipCfg.Icon.ToString());
        }
        else
        {
            UIResourPath.SetEquipBgGrid(m_equipIcon, m_selectPart);
            UISpriteData data = m_equipIcon.GetAtlasSprite();
            if (null != data)
            {
                m_equipIcon.width = data.width;
                m_equipIcon.height = data.height;
            }
        }
    }

    /// <summary>
    /// Indexed by mastery id 1 to 3; index 0 is never set. SetMastery replaces the array on each
    /// run that finds a config, which clears the old max flags.
    /// </summary>
    private bool[] m_maxMastery = new bool[4];
    private void SetProperty(bool isRefresh = false,RecastPosInfo oldInfo = null)
    {
        // 读表
        CfgequipRecastInit cfgInit = mgr.GetEquipRecastInit(m_level, m_career, m_selectPart + 1, out m_propertyNextLevel);
        if (cfgInit == null)
        {
            return;
        }
        m_curPropCfg = cfgInit;

        if (null == mgr.equipRecastInfo)
        {
            return;
        }

        RecastPosInfo recastPosInfo = mgr.equipRecastInfo[m_selectPart];
        //当前精炼值显示
        m_curRecastVal = recastPosInfo.m_recastVal;
        // The cap is the last entry of ReCastValue. Example with ReCastValue {100,300,600}: a
        // value of 650 is clamped to 600, the bar is full and the label reads "600 (max text)". A
        // value of 250 gives a bar of 250/600 ≈ 0.417 and the label "250/600".
        int maxRecastVal = cfgInit.ReCastValue[cfgInit.ReCastValue.Length - 1];
        if (m_curRecastVal > maxRecastVal)
        {
            m_curRecastVal = (uint)maxRecastVal;
        }
        m_equipRecastProgress.value = (float)m_curRecastVal / (uint)maxRecastVal;
        m_equipRecastProgressLabel.text = m_curRecastVal >= maxRecastVal ? maxRecastVal + " (" + TextManager.GetText_S(TextDef.godWeapon_upmax) + ")" : m_curRecastVal + "/" + maxRecastVal;

        // Counts the property bars at their maximum. SetCost and OnClick_PropertyButton treat a
        // count of 3 as fully maxed.
        m_maxCount = 0;
        CfgbattlePropInfo propCfg = null;
        List<RecastPropInfo> recastInfos = recastPosInfo.m_recastInfo;
        float curpropVal = 0.0f;
        float changeValue = 0.0f;
        // Each server property entry i fills the row named "Progress" + i. On a refresh, row i of
        // oldInfo is compared with row i of the new info.
        for (int i = 0; i < recastInfos.Count; i++)
        {
            var titleTran = m_propertyList.Find("Progress" + i);
            propCfg = CfgbattlePropInfo.Get((int)recastInfos[i].m_propIndex);
            curpropVal = (float)recastInfos[i].m_propValue;
            //属性名字等于类型名Title
            titleTran.GetComponent<UILabel>().text = propCfg != null?propCfg.desc:"";
            //属性icon Icon
            UISprite iconSp = titleTran.Find("Icon").GetComponent<UISprite>();
            iconSp.spriteName = "Attribute_" + propCfg.propertyId;
            UISpriteData data = iconSp.GetAtlasSprite();
            if (null != data)
            {
                iconSp.width = data.width;
                iconSp.height = data.height;
            }

            //进度条 Change
            titleTran.Find("Change").GetComponent<UIProgressBar>().value = curpropVal / recastInfos[i].m_propValMax;
            //进度条数值
            titleTran.Find("ProgressLabel").GetComponent<UILabel>().text = curpropVal >= recastInfos[i].m_propValMax ? recastInfos[i].m_propValMax + " (" + TextManager.GetText_S(TextDef.godWeapon_upmax) + ")" : curpropVal + "/" + recastInfos[i].m_propValMax;

            if (curpropVal >= recastInfos[i].m_propValMax)
            {
                m_maxCount++;
            }

            //加成红色显示
            UILabel addVal = titleTran.Find("AddVal").GetComponent<UILabel>();
            // On a refresh, the gain is the new value minus the old one, cut to an int. Example:
            // old 40, new 47.6 gives 7.6, shown as "+7". A zero or negative change hides the
            // label.
            if (isRefresh && null != oldInfo.m_recastInfo)
            {
                changeValue = curpropVal - oldInfo.m_recastInfo[i].m_propValue;
                if (changeValue <= 0)
                {
                    addVal.gameObject.SetActive(false);
                    continue;
                }
                addVal.gameObject.SetActive(true);
                string strChange = "";
                strChange = Math.Abs((int)changeValue).ToString();
                addVal.text = "+" + strChange;
            }
            else
            {
                addVal.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Entries 1 to 3 map to list index id - 1. An entry is locked when there is no extra info or
    /// when its id exceeds the list count. A locked entry shows its unlock threshold, taken from
    /// m_curPropCfg.LockCastVal, so SetProperty must have stored the property config first.
    /// </summary>
    private void SetMastery(bool isRefresh = false, RecastPosInfo oldInfo = null)
    {
        CfgequipRecastAdvance cfgInit = mgr.GetEquipRecastAdvance(m_level, m_career, m_selectPart + 1, out m_masteryNextLevel);
        if (cfgInit == null)
        {
            return;
        }
        m_curMasteryCfg = cfgInit;
        m_maxMastery = new bool[4];

        if (null == mgr.equipRecastInfo)
        {
            return;
        }
        var recastInfos = mgr.equipRecastInfo[m_selectPart].m_recastInfo_ext;
        m_curMasteryInfo = recastInfos;
        CfgbattlePropInfo propCfg = null;
        float curbattleVal = 0.0f;
        float changeValue = 0.0f;
        for (int id = 1; id <= 3; id++)
        {
            if (null == recastInfos)
            {
                m_masteryList[id - 1].Find("Property").gameObject.SetActive(false);
                var titleTran = m_masteryList[id - 1].Find("LockLabel");
                titleTran.gameObject.SetActive(true);
                UILabel label = titleTran.GetComponent<UILabel>();
                label.text = string.Format(TextManager.GetText_S(TextDef.equipRecast_unlock_text), m_curPropCfg.LockCastVal[id - 1]);
                continue;
            }
            if (id > recastInfos.Count)
            {
                m_masteryList[id - 1].Find("Property").gameObject.SetActive(false);
                var titleTran = m_masteryList[id - 1].Find("LockLabel");
                titleTran.gameObject.SetActive(true);
                UILabel label = titleTran.GetComponent<UILabel>();
                label.text = string.Format(TextManager.GetText_S(TextDef.equipRecast_unlock_text), m_curPropCfg.LockCastVal[id - 1]);
                continue;
            }
            var titleTran2 = m_masteryList[id - 1].Find("Property");
            titleTran2.gameObject.SetActive(true);
            m_masteryList[id - 1].Find("LockLabel").gameObject.SetActive(false);

            propCfg = CfgbattlePropInfo.Get((int)recastInfos[id - 1].m_propIndex);
            //属性名字等于类型名Title
            UILabel titleLabel = titleTran2.Find("Title").GetComponent<UILabel>();
            titleLabel.text = propCfg != null?propCfg.desc:"";
            //属性icon Icon
            UISprite iconSp = titleLabel.transform.Find("Icon").GetComponent<UISprite>();
            iconSp.spriteName = "Attribute_" + propCfg.propertyId;
            UISpriteData data = iconSp.GetAtlasSprite();
            if (null != data)
            {
                iconSp.width = data.width;
                iconSp.height = data.height;
            }
            // 显示数值Val
            UILabel valLabel = titleTran2.Find("Val").GetComponent<UILabel>();
            curbattleVal = recastInfos[id - 1].m_propValue;
            // Only the selected entry's value is stored, so SetCost can pick the cost band for the
            // entry that is currently chosen.
            m_curSelectMasteryVal = m_curSelectMastery == id ? curbattleVal : m_curSelectMasteryVal;

            // 显示格式
            int type = 0;
            // Each entry has its own display mode in the advance config. Mode 1 prints the value
            // as a percentage.
            switch (id)
            {
                case 1:
                    type = cfgInit.displaymode_1;
                    break;
                case 2:
                    type = cfgInit.displaymode_2;
                    break;
                case 3:
                    type = cfgInit.displaymode_3;
                    break;
            }

            if (type == 1)  // 百分比
            {
                // The "0.00%" format multiplies by 100, so a stored 0.125 shows as "12.50%".
                valLabel.text = curbattleVal >= recastInfos[id - 1].m_propValMax ? recastInfos[id - 1].m_propValMax.ToString("0.00%") + " (" + TextManager.GetText_S(TextDef.godWeapon_upmax) + ")" : curbattleVal.ToString("0.00%");
            }
            else
            {
                valLabel.text = curbattleVal >= recastInfos[id - 1].m_propValMax ? recastInfos[id - 1].m_propValMax + " (" + TextManager.GetText_S(TextDef.godWeapon_upmax) + ")" : curbattleVal.ToString();
            }
            if (curbattleVal >= recastInfos[id - 1].m_propValMax)
            {
                m_maxMastery[id] = true;
            }
            //加成红色显示
            UILabel changeValueLabel = titleTran2.Find("Change").GetComponent<UILabel>();
            // The change label appears only on the entry whose advance was requested last,
            // recorded in OnClick_MasteryButton. A zero or negative gain shows the negative text
            // and sets m_isFail, which makes SetEffect play the failure effect.
            if (isRefresh && null != oldInfo.m_recastInfo_ext && m_curChangeMastery == id)
            {
                changeValue = curbattleVal - oldInfo.m_recastInfo_ext[id - 1].m_propValue;
                changeValueLabel.gameObject.SetActive(true);
                m_isFail = changeValue <= 0;//专精消耗了精炼值却没有加成显示精炼失败
                
                if (changeValue <= 0)
                    changeValueLabel.text = TextManager.GetText_S(TextDef.equipRecast_speacialprop_negative);
                else
                {
                    string strChange = "";
                    //根据类型的改变显示不同的加成
                    if (type == 1)  //百分比
                    {
                        strChange = Math.Abs(changeValue).ToString("0.00%");
                    }
                    else
                    {
                        // Gains that are not percentages are cut to an int before display, so 3.9
                        // shows as "+3".
                        strChange = Math.Abs((int)changeValue).ToString();
                    }
                    changeValueLabel.text = "+" + strChange;
                }
            }
            else
            {
                changeValueLabel.gameObject.SetActive(false);
            }
        }

        // toggle默认选中第一个
        if (!isRefresh)
        {
            m_masteryToggleList[0].SetValue(true);
            if (null != m_curMasteryInfo)
            {
                OnClick_MasteryToggle(m_masteryToggleList[0].gameObject);
            }
        }
    }

    /// <summary>
    /// The tip uses the level and next level of the active page's config. It is hidden when there
    /// is no property config, when the config level is at or above m_propertyNextLevel (on either
    /// page), or when the next level is int.MaxValue.
    /// </summary>
    private void SetTip()
    {
        if (m_curPropCfg == null)
        {
            m_nextLevelTip.gameObject.SetActive(false);
            return;
        }

        int cfgLevel = m_curPage == 0 ? m_curPropCfg.Level : m_curMasteryCfg.Level;
        int nextLevel = m_curPage == 0 ? m_propertyNextLevel : m_masteryNextLevel;

        if (cfgLevel >= m_propertyNextLevel || nextLevel == int.MaxValue)
        {
            m_nextLevelTip.gameObject.SetActive(false);
            return;
        }
        m_nextLevelTip.gameObject.SetActive(true);
        m_nextLevelTip.text = string.Format(TextManager.GetText_S(TextDef.equipRecast_ui_text), nextLevel);
    }

    /// <summary>
    /// Fills m_costItemId and m_isEnough for the active page. On paths that show "-/-" and return
    /// early, those two fields keep their previous values.
    /// </summary>
    private void SetCost()
    {
        int[] cost = new int[2];
        if (m_curPage == 0)
        {
            if (m_curPropCfg == null || m_maxCount >= 3)
            {
                m_costLabel.text = "-/-";
                UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, null);
                return;
            }
            // The current recast value is matched against the ReCastValue intervals, and a later
            // match overrides an earlier one. With {100,300,600}: a value of 50 takes cost[0], 200
            // takes cost[1], and 300 matches both intervals, so it ends on cost[2].
            if (m_curPropCfg.ReCastValue.Length > 1)//配置属性值不等于1的时候，处理消耗道具
            {
                for (int i = 0; i < m_curPropCfg.ReCastValue.Length; i++)
                {
                    if (i == 0)//从1-安定值开始
                    {
                        cost = m_curPropCfg.cost[0];
                    }
                    else if (m_curRecastVal >= m_curPropCfg.ReCastValue[i - 1] && m_curRecastVal <= m_curPropCfg.ReCastValue[i])//所有区间值
                    {
                        cost = m_curPropCfg.cost[i];
                    }
                }
            }
            else//配置属性值等于1的时候，默认区间值
            {
                cost = m_curPropCfg.cost[0];
            }
        }
        else
        {
            if (m_curSelectMasteryCostInfo == null)
            {
                m_costLabel.text = "-/-";
                UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, null);
                return;
            }
            // An entry at its maximum shows "-/-", but keeps the icon of the first cost row's
            // item.
            if (m_maxMastery[m_curSelectMastery])
            {
                m_costLabel.text = "-/-";
                var itemCfgM = Cfgitem.Get(m_curSelectMasteryCostInfo[0][0]);
                if (itemCfgM != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, itemCfgM.iconPath.ToString());
                }
                return;
            }
            cost = m_curSelectMasteryCostInfo[0];
            //当前配置属性不为1时，区分区间使用不同消耗
            if (m_curSelectMasteryCostInfo.GetLength(0) > 1)
            {
                for (int i = 1; i < m_curSelectMasteryPropRange.Length; i++)
                {
                    if (m_curSelectMasteryVal >= m_curSelectMasteryPropRange[i - 1])
                    {
                        cost = m_curSelectMasteryCostInfo[i - 1];
                    }
                }
            }
        }

        // Each cost row is [item id, count]. The button handlers keep the item id to open its
        // item-jump panel.
        m_costItemId = cost[0];
        int costItemNum = cost[1];

        var itemCfg = Cfgitem.Get(m_costItemId);
        if (itemCfg != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, itemCfg.iconPath.ToString());
        }

        // m_isEnough is the negation of what UILabelTool.SetMaterial returns. Both buttons send a
        // request only when it is true.
        m_isEnough = !UILabelTool.SetMaterial(m_costLabel, m_costItemId, costItemNum, 0);
    }

    /// <summary>
    /// Type 1 uses the property list background as the effect parent with scale (735,700,1), and
    /// also plays a burst at the equipment icon. Type 2 uses the background of the advanced mastery
    /// entry with scale (540,500,1). Score 1 to 3 selects the effect, and score 3 also shows the
    /// "perfect" message.
    /// </summary>
    private void SetEffect(int score, int type)// 1强化 2专精
    {
        string path = "";
        Transform p = type == 1 ? m_effectNodeList[4] : m_effectNodeList[m_curEffectNodeId];
        Vector3 v = type == 1 ? new Vector3(735, 700, 1) : new Vector3(540, 500, 1);

        if (type == 1)
        {
            Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_156", m_effectNodeList[3].position, LayerUtils.UITop, null, 1f, 1f, false, true);
        }

        switch (score)
        {
            case 1:
                path = type == 1 ? "vfx_25_157" : "vfx_25_167";
                break;
            case 2:
                path = type == 1 ? "vfx_25_158" : "vfx_25_161";
                break;
            case 3:
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.equipRecast_score_perfect), null, null, 0, MsgPriority.Low, true, true);
                path = type == 1 ? "vfx_25_159" : "vfx_25_162";
                break;
        }
        // A mastery advance that raised nothing overrides any score-based effect with the failure
        // effect.
        if (m_isFail && type == 2)
        {
            path = "vfx_25_160";
        }
        LoadEffect(path, p, v);
    }

    /// <summary>
    /// The loaded effect is moved onto the UITop layer, parented and centred, then played. Its
    /// scale is set after Play, followed by ResetScale.
    /// </summary>
    private void LoadEffect(string path, Transform parent, Vector3 scale)
    {
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("ui/" + path, true, delegate(VFXffect vfx, object[] arrobj)
        {
            if (vfx != null)
            {
                UnityUtils.SetLayerRecursively(vfx.transform, LayerUtils.UITop, true);
                vfx.transform.parent = parent;
                vfx.transform.localPosition = Vector3.zero;
                vfx.Play(true, true, true);
                vfx.transform.localScale = scale;
                vfx.ResetScale();
            }
        });
    }

    /// <summary>
    /// The selected mastery id, from 1 to 3. It indexes m_maxMastery directly and is sent,
    /// unchanged, in the advance request.
    /// </summary>
    private int m_curSelectMastery = 1;
    private uint m_curRecastVal = 0;
    private Database.CfgequipRecastInit m_curPropCfg;
    private Database.CfgequipRecastAdvance m_curMasteryCfg;
    private int m_propertyNextLevel = 0;
    private int m_masteryNextLevel = 0;
    private float m_curSelectMasteryVal = 0.0f;
    private float[] m_curSelectMasteryPropRange;
    private int[][] m_curSelectMasteryCostInfo;
    /// <summary>
    /// 0 for the property page, 1 for the mastery page. SetCost and SetTip read it.
    /// </summary>
    private int m_curPage = 0;
    private List<RecastPropInfo> m_curMasteryInfo;
    private int m_costItemId = 0;
    private bool m_isEnough;
    private int m_maxCount = 0;

    /// <summary>
    /// The id of the mastery entry whose advance was sent last, with 0 meaning none. It decides
    /// which entry shows a change label after the refresh.
    /// </summary>
    private int m_curChangeMastery = 0;
    private int m_curEffectNodeId = 0;
    private bool m_isFail = false;

    /// <summary>
    /// Pages switch by scaling to zero rather than deactivating, so both page hierarchies stay
    /// active. Opening the mastery page resets the selection to the first entry. The tip and cost
    /// are then recomputed for the new page.
    /// </summary>
    private void OnClick_Toggle(GameObject go)
    {
        go.GetComponent<UIToggle>().SetValue(true);
        if (go.name.Equals(m_propertyTog.name))
        {
            m_property.localScale = Vector3.one;
            m_mastery.localScale = Vector3.zero;
            m_curPage = 0;
        }
        else
        {
            m_property.localScale = Vector3.zero;
            m_mastery.localScale = Vector3.one;
            m_curPage = 1;
            m_masteryToggleList[0].SetValue(true);
            OnClick_MasteryToggle(m_masteryToggleList[0].gameObject);
        }
        SetTip();
        SetCost();
    }

    /// <summary>
    /// At three maxed bars it only shows a message. With enough material it requests a recast for
    /// the 1-based slot. Otherwise it opens the item-jump panel for the cost item, passing
    /// PlayerInfoPanel.
    /// </summary>
    private void OnClick_PropertyButton(GameObject go)
    {
        if (m_maxCount >= 3)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.equipRecast_prop_max), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        if (m_isEnough)
        {
            mgr.RequestEquipRecast((ushort)(m_selectPart + 1));
        }
        else
        {
            ItemJumpPanel.ItemJump(m_costItemId, new UIPanelName[] { UIPanelName.PlayerInfoPanel });
        }
    }
    
    /// <summary>
    /// The checks run in order: entry unlocked, entry not maxed, material enough. On success, the
    /// requested entry and its effect node are recorded before the response arrives, so OnRefresh
    /// can show that entry's change and place its effect.
    /// </summary>
    private void OnClick_MasteryButton(GameObject go)
    {
        if (null == m_curMasteryInfo)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.equipRecast_speacialprop_unlock), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        if (m_curMasteryInfo.Count < m_curSelectMastery)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.equipRecast_speacialprop_unlock), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        if (m_maxMastery[m_curSelectMastery])
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.equipRecast_speacialprop_max), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        if (m_isEnough)
        {
            mgr.ReqEquipRecastAdvance((ushort)(m_selectPart + 1), (ushort)m_curSelectMastery);
            m_curChangeMastery = m_curSelectMastery;
            m_curEffectNodeId = m_curSelectMastery - 1;
        }
        else
        {
            ItemJumpPanel.ItemJump(m_costItemId, new UIPanelName[] { UIPanelName.PlayerInfoPanel });
        }
    }

    /// <summary>
    /// The cost table is cleared first, so a locked entry leaves SetCost on "-/-". Each Props_n
    /// array skips its first two elements, and the rest become value thresholds. For example, a
    /// Props_1 of length 5 gives 3 thresholds.
    /// </summary>
    private void OnClick_MasteryToggle(GameObject go)
    {
        m_curSelectMasteryCostInfo = null;
        switch (go.name)
        {
            case "Switch0":
                m_curSelectMastery = 1;
                if (null != m_curMasteryInfo)
                {
                    if (m_curMasteryInfo.Count >= 1)
                    {
                        m_curSelectMasteryPropRange = new float[m_curMasteryCfg.Props_1.Length - 2];
                        for (int i = 2; i < m_curMasteryCfg.Props_1.Length; i++)
                        {
                            m_curSelectMasteryPropRange[i - 2] = m_curMasteryCfg.Props_1[i];
                        }
                        m_curSelectMasteryCostInfo = m_curMasteryCfg.Cost_1;
                        m_curSelectMasteryVal = (float)m_curMasteryInfo[0].m_propValue;
                    }
                    else
                    {
                        m_curSelectMasteryCostInfo = null;
                    }
                }
                break;
            case "Switch1":
                m_curSelectMastery = 2;
                if (null != m_curMasteryInfo)
                {
                    if (m_curMasteryInfo.Count >= 2)
                    {
                        m_curSelectMasteryPropRange = new float[m_curMasteryCfg.Props_2.Length - 2];
                        for (int i = 2; i < m_curMasteryCfg.Props_2.Length; i++)
                        {
                            m_curSelectMasteryPropRange[i - 2] = m_curMasteryCfg.Props_2[i];
                        }
                        m_curSelectMasteryCostInfo = m_curMasteryCfg.Cost_2;
                        m_curSelectMasteryVal = (float)m_curMasteryInfo[1].m_propValue;
                    }
                    else
                    {
                        m_curSelectMasteryCostInfo = null;
                    }
                }
                break;
            case "Switch2":
                m_curSelectMastery = 3;
                if (null != m_curMasteryInfo)
                {
                    if (m_curMasteryInfo.Count >= 3)
                    {
                        m_curSelectMasteryPropRange = new float[m_curMasteryCfg.Props_3.Length - 2];
                        for (int i = 2; i < m_curMasteryCfg.Props_3.Length; i++)
                        {
                            m_curSelectMasteryPropRange[i - 2] = m_curMasteryCfg.Props_3[i];
                        }
                        m_curSelectMasteryCostInfo = m_curMasteryCfg.Cost_3;
                        m_curSelectMasteryVal = (float)m_curMasteryInfo[2].m_propValue;
                    }
                    else
                    {
                        m_curSelectMasteryCostInfo = null;
                    }
                }
                break;
            default:
                break;
        }
        SetCost();
    }

    /// <summary>
    /// Rebuilds with isRefresh true, so the mastery selection stays and gains are measured against
    /// oldInfo. It then plays the effect, which needs the m_isFail set during the rebuild.
    /// </summary>
    private void OnRefresh(RecastPosInfo oldInfo = null, int score = 1, int type = 1)
    {
        SetPart(true,oldInfo);
        SetEffect(score, type);
        UpdateRedPoint(RedPointType.EquipRecast);
    }

    /// <summary>
    /// Only updates with bag type 1 recompute the cost. Other bag types are ignored.
    /// </summary>
    private void OnGoodsUpdateOne(byte bagType, byte sortId)
    {
        if(bagType != 1)
        {
            return;
        }
        SetCost();
    }

}
