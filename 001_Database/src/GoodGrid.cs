/*
 * Shows one goods cell, with an icon, a count or level label, a quality background and a bind
 * mark, cloned from a shared chat item prefab. The cell can hold a config item, equipment, rune, a
 * live goods instance, or nothing. Each Create overload clones the prefab and adds this component.
 * When the clone is active, Awake runs inside AddComponent, caches the child widgets and wires the
 * background click. The matching Set overload then records the data kind and value and redraws
 * through SetupUI, which fills the widgets for that kind and ends with SetupQuality. A click first
 * goes to OnClickNode if it is set, then to the custom OnClick delegate, and otherwise opens a
 * tips panel.
 */
using System;
using UnityEngine;
using Res;
using Common;
using UICommon;
using Database;
using Goods;

/// <summary>
/// 道具格子
/// </summary>
class GoodGrid : MonoBehaviour
{
    public enum TDataType
    {
        EDType_Empty,           //空
        EDType_GoodBaseInfo,    //道具装备统一显示(目前有ItemInfo、EquipInfo)
        EDType_Item,            //道具
        EDType_Equipment,       //装备
        EDType_Rune,            //宝石
    };
    /// <summary>
    /// Custom click handler set through the OnClick property; it is used only when OnClickNode is
    /// null.
    /// </summary>
    private UIEventListener.VoidDelegate m_goodDelegate;
    /// <summary>
    /// When set, a click builds a chat node and passes it here instead of opening tips. SetEmpty
    /// clears it.
    /// </summary>
    public InsertPanel.ClickNode OnClickNode;
    private UISprite m_sprIcon;
    private UISprite m_sprQualityBg;
    private UISprite m_sprBind;//绑定标志
    private UISprite m_Bg;
    private UILabel m_lbNum;
    /// <summary>
    /// Loaded synchronously by the static initializer and shared by every Create call.
    /// </summary>
    private static GameObject prefab = ResManager.Instance.SyncLoadUIAsset<GameObject>("UI/Panel/ChatSystem/Item");

    private GoodGrid.TDataType m_dataType;
    private Goods.GoodsInfoBase m_good;
    private Cfgequipment m_equip;
    private Cfgitem m_item;
    private Cfgrune m_rune;
    /// <summary>
    /// Its meaning depends on the kind: the count for items and goods instances, the quality for
    /// equipment (SetupUI and the tips call read it that way), and the level for runes.
    /// </summary>
    private int m_param;

    public static GoodGrid Create(Goods.GoodsInfoBase good, int  param =0)
    {
        // Every Create overload returns null when Instantiate gives no object, and otherwise
        // returns the new component already filled with data.
        GameObject obj = (GameObject)GameObject.Instantiate(prefab);
        if(obj!=null)
        {
            GoodGrid gg = obj.AddComponent<GoodGrid>();
            gg.Set(good,param);
            return gg;
        }
        return null;
    }

    public static GoodGrid Create(Database.Cfgitem item,int num=0)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(prefab);
        if (obj != null)
        {
            GoodGrid gg = obj.AddComponent<GoodGrid>();
            gg.Set(item,num);
            return gg;
        }
        return null;
    }

    public static GoodGrid Create(Database.Cfgequipment equip,int param=0)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(prefab);
        if (obj != null)
        {
            GoodGrid gg = obj.AddComponent<GoodGrid>();
            gg.Set(equip,param);
            return gg;
        }
        return null;
    }
    public static GoodGrid CreateEmpty()
    {
        GameObject obj = (GameObject)GameObject.Instantiate(prefab);
        if (obj != null)
        {
            GoodGrid gg = obj.AddComponent<GoodGrid>();
            gg.SetEmpty();
            return gg;
        }
        return null;
    }

    public UISprite sprQualityBg
    {
        get
        {
            return m_sprQualityBg;
        }
    }

    public UISprite sprBg
    {
        get
        {
            return m_Bg;
        }
    }

    public UISprite sprBind
    {
        get
        {
            return m_sprBind;
        }
    }

    public UILabel lbNum
    {
        get
        {
            return m_lbNum;
        }
    }
    void Awake()
    {
        // The cell starts untoggled. SetupUI runs here with the default Empty kind, so the cell
        // starts blank until a Set call.
        UIToggle toggle = transform.GetComponent<UIToggle>();
        if (toggle != null)
        {
            toggle.value = false;
        }
        m_sprIcon = transform.FindChild("Icon").GetComponent<UISprite>();
        m_lbNum = transform.FindChild("Num").GetComponent<UILabel>();
        m_sprQualityBg = transform.FindChild("QualityBG").GetComponent<UISprite>();
        m_sprBind = transform.FindChild("Bind").GetComponent<UISprite>();
        m_Bg = transform.FindChild("BG").GetComponent<UISprite>();
        UIEventListener.Get(m_Bg.gameObject).onClick = OnClickGood;
        SetupUI();
        SetBind(false);
    }

    public void Set(Goods.GoodsInfoBase good,int num = 0)
    {
        // Returns early when the same object, count and kind are set again, which skips a needless
        // redraw. The redraw is skipped while the GameObject is inactive. When it runs, good must
        // be non-null because isBind is read from it.
        if (m_good == good&&m_param==num&&m_dataType==TDataType.EDType_GoodBaseInfo)
            return;
        m_dataType = TDataType.EDType_GoodBaseInfo;
        m_good = good;
        m_param = num;
        if (gameObject.activeSelf)
        {
            SetupUI();
            SetBind(good.isBind);
        }
    }

    public void SetBind(bool bind)
    {
        if (m_sprBind)
        {
            m_sprBind.gameObject.SetActive(bind);
        }
    }
    public void Set(Cfgequipment equip,int param)
    {
        if (m_equip == equip && m_param == param && m_dataType == TDataType.EDType_Equipment)
            return;
        m_dataType=TDataType.EDType_Equipment;
        m_equip = equip;
        m_param = param;
        if (gameObject.activeSelf)
        {
            SetupUI();
        }
    }

    public void Set(Cfgitem item,int num)
    {
        if (m_item == item && m_param == num && m_dataType == TDataType.EDType_Item)
            return;
        // Unlike the equipment and goods-instance overloads, the item and rune overloads redraw
        // even while inactive.
        m_dataType=TDataType.EDType_Item;
        m_item = item;
        m_param = num;
        SetupUI();
    }

    public void Set(Cfgrune rune, int param)
    {
        if (m_rune == rune && m_param == param && m_dataType == TDataType.EDType_Rune)
            return;
        m_dataType = TDataType.EDType_Rune;
        m_rune = rune;
        m_param = param;
        SetupUI();
    }

    /// <summary>
    /// Does nothing unless the kind is Item. Unlike SetupItem, it shows the label even for 0 or
    /// less.
    /// </summary>
    public void SetNumber(int num)
    {
        if (m_dataType == TDataType.EDType_Item)
        {
            m_param = num;
            if (m_lbNum)
            {
                m_lbNum.text = num.ToString();
                m_lbNum.gameObject.SetActive(true);
            }
        }
    }

    public void SetNumber(string param, Color color)
    {
        if (m_dataType == TDataType.EDType_Item)
        {
            // Sets the count to 0, so a later SetupUI shows "0" and then hides the label, which
            // drops this custom text.
            m_param = 0;
            if (m_lbNum)
            {
                m_lbNum.text = param;
                m_lbNum.color = color;
                m_lbNum.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears all data references and the chat callback. m_param and the custom OnClick delegate
    /// are kept.
    /// </summary>
    public void SetEmpty()
    {
        m_dataType=TDataType.EDType_Empty ;
        OnClickNode = null;
        m_good = null;
        m_equip = null;
        m_item = null;
        m_rune = null;
        if (gameObject.activeSelf)
        {
            SetupUI();
        }
    }

    public void DisableEffect()
    {
        SetEffect("");
    }

    /// <summary>
    /// The old child named "effect" is destroyed at once, not at frame end, so it is gone before
    /// the new one is added. A null or empty path leaves no effect, which is how DisableEffect
    /// works. A new effect is placed at the cell's local origin and moved to the cell's layer. Its
    /// particles are started and every UITexture in it gets depth 10.
    /// </summary>
    public void SetEffect(string effect)
    {
        Transform tran = transform.FindChild("effect");
        if (tran)
        {
            DestroyImmediate(tran.gameObject);
        }
        if (!string.IsNullOrEmpty(effect))
        {
            UnityEngine.Object obj = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>(effect);
            if (obj != null)
            {
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                ModifyModelLayer(go.transform, gameObject.layer);
                go.name = "effect";
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                if (go != null)
                {
                    go.SetActive(true);
                    foreach (ParticleSystem particle in go.transform.GetComponentsInChildren<ParticleSystem>(true))
                    {
                        particle.Play();
                    }
                    foreach (UITexture tex in go.transform.GetComponentsInChildren<UITexture>(true))
                    {
                        tex.depth = 10;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets the layer on the given transform and, recursively, on all of its descendants.
    /// </summary>
    private void ModifyModelLayer(Transform trans, int layer)
    {
        if (trans != null)
        {
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; i++)
            {
                ModifyModelLayer(trans.GetChild(i), layer);
            }
        }
    }

    public GoodGrid.TDataType type
    {
        get
        {
            return m_dataType;
        }
    }
    public Goods.GoodsInfoBase good
    {
        get
        {
            return m_good;
        }
    }

    public Cfgequipment equip
    {
        get
        {
            return m_equip;
        }
    }

    public Cfgitem item
    {
        get
        {
            return m_item;
        }
    }

    public int param
    {
        get
        {
            return m_param;
        }
    }
    public UIEventListener.VoidDelegate OnClick
    {
        get
        {
            return m_goodDelegate;
        }
        set
        {
            m_goodDelegate = value;
        }
    }

    void SetupUI()
    {
        // -1 stays for the Empty kind and for an instance that is neither an item nor equipment,
        // and SetupQuality then hides the quality background.
        int quality = -1;   //品质颜色(空 : 白 : 蓝 : 紫 : 橙 : 红)

        // Shows the icon, count and quality widgets first, so each kind's setup only has to fill
        // them or hide them again.
        SetupEmpty(false);
        switch(m_dataType)
        {
            case TDataType.EDType_Empty:
                SetupEmpty(true);
                break;
            case TDataType.EDType_Item:
                {

                    SetupItem(m_item);
                    quality = (m_item == null ? 0 : m_item.quality);
                    break;
                }
            case TDataType.EDType_Rune:
                {
                    SetupRune(m_rune);
                    quality = (m_rune == null ? 0 : m_rune.quality);
                    break;
                }
            case TDataType.EDType_Equipment:
                {
                    SetupEquip(m_equip);
                    // For equipment the quality comes from m_param, not from the config.
                    quality = m_param;
                    break;
                }
            case TDataType.EDType_GoodBaseInfo:
                {
                    Goods.ItemInfo item = m_good as Goods.ItemInfo;
                    Goods.EquipInfo equip = m_good as Goods.EquipInfo;

                    if (item != null)
                    {
                        // A goods instance looks up its config by m_id. Items take their quality
                        // from the config, while equipment takes it from the instance's own
                        // m_quality.
                        Cfgitem cfg = item == null ? null : Cfgitem.GetFromDict((int)item.m_id);
                        SetupItem(cfg);
                        quality = cfg == null ? 0 : cfg.quality;
                    }
                    else if (equip != null)
                    {
                        Cfgequipment cfg = equip == null ? null : Cfgequipment.GetFromDict((int)equip.m_id);
                        SetupEquip(cfg);
                        quality = equip.m_quality;
                    }
                    else 
                    {
                        SetupEmpty(true);
                    }
                    break;
                }
        }

        SetupQuality(quality);

    }

    void SetupQuality(int q)
    {
        // Any quality of 0 or more shows the background, with its sprite chosen by
        // UIResourPath.SetQualityBgGrid.
        if (m_sprQualityBg)
        {
            m_sprQualityBg.gameObject.SetActive(q >= 0);
            if (q >= 0)
            {
                UIResourPath.SetQualityBgGrid(m_sprQualityBg, q);
            }
        }
    }

    void SetupEquip(Cfgequipment equip)
    {
        if (equip != null)
        {
            if(m_sprIcon != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Equip, m_sprIcon, equip.Icon.ToString());
            }

            if (m_lbNum != null)
            {
                // Equipment cells never show a count.
                m_lbNum.gameObject.SetActive(false);
            }
        }
        else
        {
            SetupEmpty(true);
        }

    }

    void SetupItem(Cfgitem item)
    {
        if (item != null)
        {
            if (m_sprIcon != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, m_sprIcon, item.iconPath.ToString());
            }

            if (m_lbNum != null)
            {
                // Counts above 10000 are shown in units of 10000 with one decimal and a "W"
                // suffix. For example, 25000 gives 2.5 and so "2.5W", while exactly 10000 shows
                // "10000".
                if (m_param > 10000)
                {
                    float tenThousands = m_param / 10000.0f;
                    m_lbNum.text = tenThousands.ToString("0.0") + "W";
                }
                else
                {
                    m_lbNum.text = m_param.ToString();
                }
                // A count of 0 or less hides the label.
                m_lbNum.gameObject.SetActive(m_param>0);
            }
        }
        else
        {
            SetupEmpty(true);
        }
    }
       
    void SetupRune(Cfgrune rune)
    {
        if (rune != null)
        {
            if (m_sprIcon != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Rune, m_sprIcon, rune.Icon.ToString());
            }
            // Shows the level, for example param 3 gives "Lv.3". The label stays visible because
            // SetupEmpty(false) showed it earlier.
            m_lbNum.text = "Lv."+param;
        }
        else
        {
            SetupEmpty(true);
        }
    }
    void SetupEmpty(bool isEmpty)
    {
        if (m_sprIcon != null)
        {
            m_sprIcon.gameObject.SetActive(!isEmpty);
        }
        if (m_lbNum != null)
        {
            m_lbNum.gameObject.SetActive(!isEmpty);
        }
        if (m_sprQualityBg != null)
        {
            m_sprQualityBg.gameObject.SetActive(!isEmpty);
        }
        // The bind mark is hidden whether or not the cell is empty, so after a redraw it must be
        // set again, as the goods-instance Set does with SetBind.
        if (m_sprBind)
        {
            m_sprBind.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Order of precedence: the chat callback, then the custom delegate, then the default tips.
    /// </summary>
    void OnClickGood(GameObject go)
    {
        if (OnClickNode != null)
        {
            OnInsertNode(gameObject);
        }
        else
        {
            if (m_goodDelegate != null)
            {
                m_goodDelegate(gameObject);
            }
            else
            {
                OnClickItem(gameObject);
            }
        }
    }

    /// <summary>
    /// Only goods instances and runes produce a node and a name. Any other kind calls OnClickNode
    /// with a null node and an empty name.
    /// </summary>
    void OnInsertNode(GameObject go)
    {
        GoodGrid gg = go.transform.GetComponent<GoodGrid>();
        ChatNode chatNode = null;
        string goodName = "";
        switch (gg.type)
        {
            case TDataType.EDType_GoodBaseInfo:
                {
                    GoodsInfoBase good = gg.good;
                    Goods.ItemInfo item = good as Goods.ItemInfo;
                    Goods.EquipInfo equip = good as Goods.EquipInfo;
                    if (item != null)
                    {
                        int id = (int)item.m_id;
                        chatNode = ChatManager.Instance.GetItemNode(id);
                        goodName = Cfgitem.GetFromDict(id).name;
                    }
                    else if (equip != null)
                    {
                        chatNode = ChatManager.Instance.GetEquipNode(equip.m_uid);
                        goodName = Cfgequipment.GetFromDict((int)equip.m_id).Name;
                    }
                    break;
                }
            case TDataType.EDType_Rune:
                {
                    if (gg.m_rune != null)
                    {
                        // The rune uid is parsed from the GameObject's name, so a rune cell used
                        // for chat insertion must be named with its uid.
                        ulong runeUid = System.Convert.ToUInt64(go.name);
                        chatNode = ChatManager.Instance.GetRuneNode(runeUid);
                        goodName = gg.m_rune.Name;
                    }
                    break;
                }
        }
        OnClickNode(chatNode,goodName);
    }
    /// <summary>
    /// A goods instance opens tips by its instance uid. A config item whose use type is
    /// EIUT_OpenPet opens the pet panel, and other items open tips by config id. Equipment opens
    /// tips with m_param as the extra argument. Rune and Empty cells do nothing.
    /// </summary>
    void OnClickItem(GameObject go)
    {
        if (go != null)
        {
            GoodGrid gg = go.transform.GetComponent<GoodGrid>();
            switch(gg.type)
            {
                case TDataType.EDType_GoodBaseInfo:
                    {
                        GoodsInfoBase good = gg.good;
                        Goods.ItemInfo item = good as Goods.ItemInfo;
                        Goods.EquipInfo equip = good as Goods.EquipInfo;
                        if (item != null)
                        {
                            BaseTips.Instance.TipsPanelShow(item.m_uid,go,null,null,null,true);
                        }
                        else if (equip != null)
                        {
                            BaseTips.Instance.TipsPanelShow(equip.m_uid,go,null,null,null,true);
                        }
                        break;
                    }
                case TDataType.EDType_Item:
                    {
                        Cfgitem item = gg.item;
                        if (item != null)
                        {
                            if (item.useType == (int)TItemUseType.EIUT_OpenPet)
                            {
                                RechargeShowPetPanel.Open(item);
                            }
                            else
                            {
                                BaseTips.Instance.TipsPanelShow(item.id,go,false,null,null,null,true);
                            }
                        }
                        break;
                    }
                case TDataType.EDType_Equipment:
                    {
                        Cfgequipment equip = gg.equip;
                        if (equip != null)
                        {
                            BaseTips.Instance.TipsPanelShow(equip.ID,gg.param,false,go);
                        }
                        break;
                    }
            }
        }
    }

}
