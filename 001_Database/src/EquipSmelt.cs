/*
 * Drives the equipment smelting screen for one dress slot. It reads the equipped item in the
 * selected slot, lists up to three of its smeltable properties, and previews the chosen property's
 * change together with the item cost. SetPart picks between the empty or locked views and
 * SetPropList, which fills two parallel lists indexed by m_curSelectNode; SetChangeInfo and
 * SetCost then read those lists and the cost config. The smelt button sends a request through
 * EquipSmeltManager, whose refresh event reruns SetPart and SetChangeInfo with the server reply so
 * old and new values can be shown. Bag updates rerun only SetCost.
 */
using System.Collections.Generic;
using Common;
using Database;
using Game;
using Locale;
using PelroTo;
using UnityEngine;

public class EquipSmelt : MonoBehaviour
{
    UITexture m_bg1;
    UITexture m_bg2;
    UITexture m_bg3;
    UITexture m_people;
    UISprite m_equipIcon;
    Transform m_noneEquip; //无装备界面
    Transform m_smeltProp; //可洗炼属性界面
    Transform m_propCondition; //不可洗炼属性界面
    Transform m_changeProp; //更换属性界面
    Transform m_changeCondition; //不可更换属性界面
    Transform m_changeMax; // 属性已满界面
    /// <summary>
    /// One node per property slot. Slot i is found as "prop" + i under SmeltProp and matches toggle
    /// i and entry i of the info lists.
    /// </summary>
    GameObject[] m_propArry = new GameObject[3];
    UISprite m_costIcon;
    UILabel m_costLabel;
    GameObject m_smeltBtn;
    UIToggle[] m_toggleArry = new UIToggle[3];
    private int m_selectPart;
    public int selectPart
    {
        get { return m_selectPart; }
        // Only a real change rebuilds the panel. SetPart runs with isRefresh false and so already
        // selects slot 0 through OnClick_PropToggle; the node is then reset to 0 as well.
        set
        {
            if (m_selectPart != value)
            {
                m_selectPart = value;
                SetPart();
                m_curSelectNode = 0;
            }
        }
    }
    /// <summary>
    /// Entry i describes displayed slot i. SetChangeInfo and OnClick_Smelt read it with
    /// m_curSelectNode, and each SetPropList call rebuilds it.
    /// </summary>
    List<SmeltInfo> m_curSmeltInfoList;
    /// <summary>
    /// Maps displayed slot i to the property's index in the equipment's info list. The index is
    /// sent with the smelt request and compared with the server reply's m_index.
    /// </summary>
    private List<int> m_indexList;
    /// <summary>
    /// Cost row for the current level, quality and part. It is null when the slot is empty or below
    /// the limits, which makes SetCost show "-/-".
    /// </summary>
    private CfgequipWashEco m_curCostInfo;
    private int m_curSelectNode;
    private bool m_curPropCanSmelt = true;
    /// <summary>
    /// Cleared when there is no eligible item or the chosen property is at its cap, and checked
    /// first by OnClick_Smelt.
    /// </summary>
    private bool m_canSmelt = true;
    /// <summary>
    /// Written only by SetCost when the cost config is present; otherwise it keeps its previous
    /// value.
    /// </summary>
    private bool m_isEnough = false;
    private int m_curLevel;
    private int m_curQuality;


    /// <summary>
    /// Snapshot of one displayed property. canSmelt is false once the rounded value reaches the
    /// config's valueUp.
    /// </summary>
    private struct SmeltInfo
    {
        public CfgbattlePropInfo propInfo;
        public int propVal;
        public bool canSmelt;
        public string color;
        public SmeltInfo(CfgbattlePropInfo _propInfo, int _propVal = 0, bool _canSmelt = true, string _color = "")
        {
            propInfo = _propInfo;
            propVal = _propVal;
            canSmelt = _canSmelt;
            color = _color;
        }
    }

    void Awake()
    {
        // Caches every node once by fixed child paths and starts loading the background textures.
        m_bg1 = transform.Find("BG/Base_Bg_17").GetComponent<UITexture>();
        m_bg2 = transform.Find("BG/Base_Bg_18").GetComponent<UITexture>();
        m_bg3 = transform.Find("BG/Base_Bg_19").GetComponent<UITexture>();
        m_people = transform.Find("NoneEquip/bg/Texture").GetComponent<UITexture>();

        LoadTexture(m_bg1, "Textures/UI/Base_Bg_17");
        LoadTexture(m_bg2, "Textures/UI/Base_Bg_18");
        LoadTexture(m_bg3, "Textures/UI/Base_Bg_19");
        LoadTexture(m_people, "Textures/UI/Base_Bg_52");

        m_equipIcon = transform.Find("EquipItem/Icon").GetComponent<UISprite>();
        m_noneEquip = transform.Find("NoneEquip");
        m_noneEquip.Find("Condition").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.equip_wash_no_equip);
        m_smeltProp = transform.Find("Property/SmeltProp");
        m_propCondition = transform.Find("Property/Condition");
        m_propCondition.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.equip_wash_tips);
        m_changeProp = transform.Find("Change/ChangeProp");
        m_changeCondition = transform.Find("Change/Condition");
        m_changeCondition.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.equip_wash_tips2);
        m_changeMax = transform.Find("Change/Max");
        m_changeMax.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.equip_wash_getup);
        m_smeltBtn = transform.Find("SmeltButton").gameObject;
        UIEventListener.Get(m_smeltBtn).onClick += OnClick_Smelt;

        //属性        
        for (int i = 0; i < 3; i++)
        {
            m_propArry[i] = m_smeltProp.Find("prop" + i).gameObject;
			m_toggleArry[i] = m_propArry[i].transform.Find("Switch").GetComponent<UIToggle>();
            // The slot index is stored as the listener parameter and read back by
            // OnClick_PropToggle to set m_curSelectNode.
            UIEventListener.Get(m_toggleArry[i].gameObject).parameter = i;
            UIEventListener.Get(m_toggleArry[i].gameObject).onClick += OnClick_PropToggle;
        }

        //价格
        m_costIcon = transform.Find("Cost/Icon").GetComponent<UISprite>();
        m_costLabel = transform.Find("Cost/Value").GetComponent<UILabel>();
        // Preloads the effect that SetChangeInfo plays when a smelt raises a value.
        VFXManager.Instance.PreloadPrefab("ui/vfx_25_115", true);
		// Set last, so SetChangeInfo does nothing until every node above is cached.
		hasLoaded = true;
    }

    void Start()
    {
        // Both subscriptions are undone in OnDestroy; keep the pairs matched or a destroyed panel
        // keeps getting callbacks.
        EquipSmeltManager.Instance.OnRefreshEquipSmelt += OnRefreshPanel;
        Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
        // First build of the view for the initial slot value.
        SetPart();
    }

    void OnDestroy()
    {
        EquipSmeltManager.Instance.OnRefreshEquipSmelt -= OnRefreshPanel;
        Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
    }
    void LoadTexture(UITexture bgTexture, string path)
    {
        // The callback can run after the target is gone. A texture that cannot be applied is
        // unloaded instead of kept.
        TextureLoader.AsyncLoadTexture(path, (retObject) =>
        {
            Texture2D bgTex = retObject as Texture2D;
            if (bgTexture != null && bgTex != null)
            {
                bgTexture.mainTexture = bgTex;
            }
            else
            {
                TextureLoader.UnloadTexture(ref bgTex);
            }
        });
    }

    /// <summary>
    /// 判断是否有装备
    /// </summary>
    void SetPart( bool isRefresh = false)
    {
        // Looks up the item in the dress container at the selected slot index, so selectPart must
        // fit in a byte.
        var equipInfo = Goods.BackpackInfoManager.Instance.GetGoodsByIndex(Goods.ContainerType.Item_Location_Dress, (byte)selectPart);
        if (equipInfo != null)
        {
            var info = equipInfo as Goods.EquipInfo;
            m_noneEquip.gameObject.SetActive(false);
            m_changeMax.gameObject.SetActive(false);
            var equipData = Cfgequipment.GetFromDict((int)equipInfo.m_id);
            UIResourPath.SetAllIcon(ResourceType.Equip, m_equipIcon, equipData.Icon.ToString());
            int equipQuality = equipData.QualityType;
            int equipLevel = equipData.LevelGroup;
            int qualityLimit = EquipSmeltManager.Instance.m_qualityLimit;
            int levelLimit = EquipSmeltManager.Instance.m_levelLimit;

            // Smelt panels need both the quality and the level limit. For example, quality 4 and
            // level 3 with limits 4 and 5 fails on level, so the two condition labels show
            // instead.
            m_smeltProp.gameObject.SetActive(equipQuality >= qualityLimit && equipLevel >= levelLimit);
            m_propCondition.gameObject.SetActive(equipQuality < qualityLimit || equipLevel < levelLimit);
            m_changeProp.gameObject.SetActive(equipQuality >= qualityLimit && equipLevel >= levelLimit);
            m_changeCondition.gameObject.SetActive(equipQuality < qualityLimit || equipLevel < levelLimit);

            // Cleared first so that the ineligible and empty branches leave SetCost with no cost
            // to show.
            m_curCostInfo = null;
            if (equipQuality >= qualityLimit && equipLevel >= levelLimit )
            {                
                SetPropList(info, isRefresh);
            }
            else
            {
                // Below the limits, the no-equipment view is shown as well as the condition
                // labels.
                m_noneEquip.gameObject.SetActive(true);
                m_canSmelt = false;
                SetCost(false);
            }

        }
        else
        {
            m_curCostInfo = null;
            m_noneEquip.gameObject.SetActive(true);
            m_canSmelt = false;
            SetCost(false);
        }
    }
    /// <summary>
    /// smelt属性
    /// </summary>
    /// <param name="info">角色装备数据</param>
    void SetPropList(Goods.EquipInfo info, bool isRefresh = false)
    {
        // Both lists are rebuilt on each call, so indices from an earlier build do not carry over.
        m_indexList = new List<int>();

        List<Goods.Info> propList = new List<Goods.Info>();
        for (int i = 0; i < info.info.Count; i++)
        {
            // Only entries with property type 3 are listed. i is kept so a slot maps back to the
            // item's own index; for example, types [1,3,3] give m_indexList [1,2].
            if (info.info[i].m_propType == 3 )
            {
                propList.Add(info.info[i]);
                m_indexList.Add(i);
            }
        }
        m_curLevel = EquipSmeltManager.Instance.GetEuipLevel((int)info.m_id);
        m_curQuality = info.m_quality;
        // The cost depends on the level EquipSmeltManager reports for this item, the item's
        // quality and the slot.
        m_curCostInfo = EquipSmeltManager.Instance.GetEquipSmeltCost(m_curLevel, m_curQuality, m_selectPart);
       
        CfgbattlePropInfo propInfo = null;
        m_curSmeltInfoList = new List<SmeltInfo>();
        for (int i = 0; i < 3; i++)
        {
            bool hasPropValue = propList.Count > i;
			// Slots beyond the number of smeltable properties are hidden. With two properties,
			// slot 2 is off and has no list entry.
			m_propArry[i].SetActive(hasPropValue);

			if (hasPropValue)
            {
				CfgequipWash propData = EquipSmeltManager.Instance.GetEquipPropInfo(m_curLevel, m_curQuality, propList[i].m_propKey);
                // Rounds to nearest for non-negative values: 12.5 becomes 13 and 12.4 becomes 12.
                int propValue = (int)(propList[i].m_propValue + 0.5f);
                string color = EquipSmeltManager.Instance.GetPropColor(propData, propValue);
                propInfo = CfgbattlePropInfo.Get(propList[i].m_propKey);

                m_propArry[i].transform.Find("Name").GetComponent<UILabel>().text = propInfo != null ? "[" + color + "]" + propInfo.desc + "[-]" : "";
                UISprite icon = m_propArry[i].transform.Find("Icon").GetComponent<UISprite>();
                // Icons are named by property id, and the sprite is resized to its atlas size when
                // the atlas has it.
                icon.spriteName = "Attribute_" + propInfo.propertyId;
                UISpriteData sprSprite = icon.GetAtlasSprite();
                if(sprSprite != null)
                {
                    icon.width = sprSprite.width;
                    icon.height = sprSprite.height;            
                }
                m_propArry[i].transform.Find("OldValue").GetComponent<UILabel>().text = "+" + propValue;

                //最大值属性
                if(propValue >= propData.valueUp)
                {
                    // At or above valueUp, the slot shows Max and hides the range. Otherwise it
                    // shows the config range; for example, value 40 with range 20-50 shows the
                    // range text.
                    m_propArry[i].transform.Find("Max").gameObject.SetActive(true);
                    m_propArry[i].transform.Find("Range").gameObject.SetActive(false);
                }
                else
                {
                    m_propArry[i].transform.Find("Max").gameObject.SetActive(false);               
			        UILabel rangeLabel = m_propArry[i].transform.Find("Range").GetComponent<UILabel>();
                    rangeLabel.gameObject.SetActive(true);
                    rangeLabel.text = TextManager.GetText_S(TextDef.equip_wash_range)
                    + "(" + propData.valueDown + "-" + propData.valueUp + ")";
                }

                // canSmelt uses the same cap test, so a maxed slot later sends SetChangeInfo to
                // the full view.
                m_curSmeltInfoList.Add(new SmeltInfo(propInfo, propValue, propValue < propData.valueUp, color));
                
            }
        }
        // A refresh keeps the current selection; a fresh build selects slot 0 and ticks its
        // toggle.
        if(! isRefresh)
        {
            OnClick_PropToggle(m_toggleArry[0].gameObject);
            m_toggleArry[0].SetValue(true);
        }
    }

	private bool hasLoaded = false;
    /// <summary>
    /// msg is non-null only when called from OnRefreshPanel after a smelt reply.
    /// </summary>
    void SetChangeInfo( Network.Messages.GS2U_WashEquip msg = null )
    {
		if (!hasLoaded)
			return;
		// Returns when the selected slot has no entry, for example slot 2 when only two smeltable
		// properties exist.
		if(m_curSmeltInfoList.Count <= m_curSelectNode)
        {
            return;
        }
        SmeltInfo curInfo = m_curSmeltInfoList[m_curSelectNode];
        // A smeltable property shows the change preview. A capped one switches to the full view
        // and blanks the cost.
        if(curInfo.canSmelt)
        {
            m_changeMax.gameObject.SetActive(false);
            m_changeProp.gameObject.SetActive(true);
            m_canSmelt = true;
            
            m_changeProp.Find("prop/Name").GetComponent<UILabel>().text = curInfo.propInfo != null ? "[" + curInfo.color + "]" + curInfo.propInfo.desc + "[-]" : "";
            UISprite icon = m_changeProp.Find("prop/Icon").GetComponent<UISprite>();
            icon.spriteName = "Attribute_" + curInfo.propInfo.propertyId;
            UISpriteData sprSprite = icon.GetAtlasSprite();
            if (sprSprite != null)
            {
                icon.width = sprSprite.width;
                icon.height = sprSprite.height;           
            }
            // The result view is used only when the reply is for this slot and for the property's
            // original index in the item. Any other case shows the neutral replace preview.
            if(msg != null && msg.m_equipPos == m_selectPart && msg.m_index == m_indexList[m_curSelectNode])
            {
                // The old value comes from the manager and is rounded. The new value is the
                // freshly rebuilt entry, because SetPart ran just before.
                m_changeProp.Find("prop/OldValue").GetComponent<UILabel>().text = "+" + (int)(EquipSmeltManager.Instance.m_oldValue + 0.5f);
                m_changeProp.Find("prop/NewValue").GetComponent<UILabel>().text = "+" + curInfo.propVal;
                
                // Both values are truncated before subtracting; for example, new 15.7 and old 12.2
                // give 15 - 12 = 3. Zero or less takes the falling branch.
                int changeValue = (int)msg.m_propInfo.m_propValue - (int)EquipSmeltManager.Instance.m_oldValue;
                if(changeValue > 0)
                {
                    m_changeProp.Find("Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.equip_wash_rise);
                    m_changeProp.Find("prop/NewValue").GetComponent<UILabel>().color = Color.green;
                    VFXManager.Instance.LoadVFX<VFXffect>("ui/vfx_25_115", true, (vfx, arrobj) =>
                        {
                            if (vfx != null)
                            {
                                // The load finishes later. If the panel was destroyed in the
                                // meantime, the effect is unloaded rather than attached.
                                if (this == null)
                                {
                                    VFXManager.Instance.Unload(vfx);
                                    return;
                                }
                                vfx.transform.SetLayerRecursively(LayerUtils.UITop);
                                vfx.transform.parent = m_changeProp.Find("EffectPoint");
                                vfx.transform.localPosition = Vector3.zero;
                                vfx.Play();
                                vfx.transform.localScale = new Vector3(680, 100, 1);
                                vfx.ResetScale();
                            }
                        });
                
                    Component vfxComp = m_changeProp.Find("prop/ChangeValue");
                    vfxComp.gameObject.SetActive(true);
                    vfxComp.GetComponent<UILabel>().text = (changeValue).ToString();
                }
                else
                {
                    m_changeProp.Find("Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.equip_wash_down);
                    m_changeProp.Find("prop/NewValue").GetComponent<UILabel>().color = Color.red;
                    m_changeProp.Find("prop/ChangeValue").gameObject.SetActive(false);
                }
                SetCost(false);
                
            }
            else
            {
                m_changeProp.Find("Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.equip_wash_replace);
                m_changeProp.Find("prop/OldValue").GetComponent<UILabel>().text =  "+" + curInfo.propVal;
                // Before a smelt the new value is unknown, so a grey placeholder is shown.
                m_changeProp.Find("prop/NewValue").GetComponent<UILabel>().text =  "???";
                m_changeProp.Find("prop/NewValue").GetComponent<UILabel>().color = Color.grey;
                m_changeProp.Find("prop/ChangeValue").gameObject.SetActive(false);
                SetCost(false);
            }                
        }
        else
        {
            m_changeProp.gameObject.SetActive(false);
            m_changeMax.gameObject.SetActive(true);
            m_canSmelt = false;
            // true blanks the cost to "-/-", since a capped property cannot be smelted.
            SetCost(true);
        }
    }

    /// <summary>
    /// 设置消耗
    /// </summary>
    /// <param name="propMax">新属性是否为满</param>
    void SetCost(bool propMax = false)
    {
        // With propMax or no cost config the cost row is blanked, and m_isEnough is left
        // unchanged.
        if (propMax || m_curCostInfo == null)
        {
            m_costIcon.spriteName = null;
            m_costLabel.text = "-/-";
            m_curPropCanSmelt = false;
        }
        else
        {
            if (m_curCostInfo != null)
            {
                m_curPropCanSmelt = true;
                var itemConfig = Cfgitem.Get(m_curCostInfo.item);
                if (itemConfig != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, itemConfig.iconPath.ToString());
                }
                // m_isEnough is the negated return of UILabelTool.SetMaterial, which receives the
                // label, the item and the required count.
                m_isEnough = !UILabelTool.SetMaterial(m_costLabel, m_curCostInfo.item, m_curCostInfo.itemNum);
            }
        }
    }

    void OnClick_PropToggle(GameObject go)
    {
        // Reads the slot index stored in Awake.
        m_curSelectNode = (int)UIEventListener.Get(go).parameter;
        SetChangeInfo();
    }

    void OnRefreshPanel(Network.Messages.GS2U_WashEquip msg)
    {
        // Rebuilds with isRefresh true so the selection stays on the slot just smelted, then shows
        // the result.
        SetPart(true);
        SetChangeInfo( msg);
    }

    void OnClick_Smelt(GameObject go)
    {
        // Does nothing when PanelTool.IsInCross(true) is true.
        if (PanelTool.IsInCross(true))
        {
            return;
        }
        if(m_canSmelt)
        {
            if(m_isEnough)
            {
                // Sends the part, the property id, the property's index in the item and its
                // current value; all but the value are cast to ushort.
                EquipSmeltManager.Instance.ReqEquipSmelt((ushort)m_selectPart, (ushort)m_curSmeltInfoList[m_curSelectNode].propInfo.propertyId, (ushort)m_indexList[m_curSelectNode], m_curSmeltInfoList[m_curSelectNode].propVal);
            }
            else
            {
                // Without enough material, the player is sent to the item's source instead.
                ItemJumpPanel.ItemJump(m_curCostInfo.item, new UIPanelName[] { UIPanelName.PlayerInfoPanel });
            }
        }        
    }

    void OnGoodsUpdateOne(byte bagType, byte sortId)
    {
        // Only changes to bag type 1 refresh the cost.
        if (bagType != 1)
            return;
        SetCost(false);
    }
}
