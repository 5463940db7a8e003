/*
 * Main screen of an active life skill session. It shows the skill name, level, remaining use
 * count, spirit value, and a grid of items gathered so far. InitEvent subscribes to
 * LifeSkillManager's reward and use-count events and to the character attribute signal;
 * OnPreDestroy removes those subscriptions. A reward refreshes the level and rebuilds the grid.
 * Any cell whose shown number changes plays an effect, and the effect ids are kept so they can be
 * unloaded before the next rebuild and on destroy. When the use count reaches zero, the panel asks
 * the manager to finish the skill.
 */
using UnityEngine;
using Common;
using Network.Messages;
using System.Collections.Generic;
using Common.CommonHelper;
using Config;
using static Game.Sig;
using PelnoTra;
using PelroTo;

public class LifeSkillGetPanel : UIScene {

    /// <summary>
    /// Minimum number of grid cells, so an empty haul still shows two rows of five placeholders.
    /// </summary>
    int GridNum = 10;
    /// <summary>
    /// SetOpen indexes this array by the numeric value of the skill type, so it covers values 0
    /// through 4. Entries 0 and 4 leave the icon blank.
    /// </summary>
    string[] sprName = new string[]{
        "",
        "fish_2",
        "hunt_1",
        "mining_3",
        ""};

    LifeSkillType m_openType;

    UILabel m_title;
    UILabel m_level;
    UILabel m_count;
    UISprite m_icon;
    UISprite m_spiritIcon;

    UILabel m_spiritVal;

    Transform m_list;

    /// <summary>
    /// Starts empty and is replaced by the manager's getItem list on each reward, so the first grid
    /// shows only placeholder cells.
    /// </summary>
    List<itemInfo> m_getListData;

    /// <summary>
    /// Handles returned by VFXManager.PlayAt. Zero handles are skipped when unloading.
    /// </summary>
    List<uint> m_vfxID;

    const string DEFAULT_SPRITE = "Base_Bg4_7_1";

    #region Base UIScene

    public static LifeSkillGetPanel Open(LifeSkillType type)
    {
        LifeSkillGetPanel m = UIManager.Instance.FindUISceneByType<LifeSkillGetPanel>();
        if (m == null)
        {
            m = UIManager.Instance.OpenScene<LifeSkillGetPanel>("UI/Panel/LifeSkill/LifeSkillGetPanel");
        }
        else
        {
            m.gameObject.SetActive(true);
        }
        m.SetOpen(type);
        return m;
    }
    public static void Close()
    {
        LifeSkillGetPanel m = UIManager.Instance.FindUISceneByType<LifeSkillGetPanel>();
        if (m != null)
        {
            UIManager.Instance.CloseScene(m);
        }
    }

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        Transform anchor = rootTransform.Find("Anchor/Offset");
        m_title = anchor.Find("Title").GetComponent<UILabel>();
        m_level = anchor.Find("Level").GetComponent<UILabel>();
        m_count = anchor.Find("Num").GetComponent<UILabel>();
        m_icon = anchor.Find("Icon").GetComponent<UISprite>();
        m_spiritVal = anchor.Find("SpiritNum").GetComponent<UILabel>();
        m_spiritIcon = anchor.Find("SpiritIcon").GetComponent<UISprite>();

        m_list = anchor.Find("List");
        m_getListData = new List<itemInfo>();
        m_vfxID = new List<uint>();

        InitEvent();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        // Unloads running effects and detaches every handler, so manager and attribute events do
        // not reach a destroyed panel. The manager unsubscribe is guarded in case the singleton is
        // already gone.
        ClearAllVfx();

        if (Singleton<LifeSkillManager>.Instance != null)
        {
            Singleton<LifeSkillManager>.Instance.OnGiveReword -= OnGiveReword;
            Singleton<LifeSkillManager>.Instance.OnUpdateUseingCount -= OnUpdateUseingCount;
        }

        property.slot_AttributeChange_int -= CharacterAttributeChanged;
    }

    #endregion

    void SetOpen(LifeSkillType type)
    {
        m_openType = type;
        m_title.text = Singleton<LifeSkillManager>.Instance.GetSkillTypeString(m_openType);
        m_level.text = Singleton<LifeSkillManager>.Instance.GetSkillLevel(m_openType).ToString();
        m_count.text = ":" + Singleton<LifeSkillManager>.Instance.GetCount(m_openType);
        m_spiritVal.text = ":" + LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_SpiritValue);
        // The spirit label uses the stored base property and gets the same ":" prefix as the count
        // label.
        m_icon.spriteName = sprName[(int)m_openType]; 

        UpdateList();
    }
    void InitEvent()
    {
        UIEventListener.Get(m_icon.gameObject).onClick += OnClick_Buy;
        Singleton<LifeSkillManager>.Instance.OnGiveReword += OnGiveReword;
        Singleton<LifeSkillManager>.Instance.OnUpdateUseingCount += OnUpdateUseingCount;
        UIEventListener.Get(m_spiritIcon.gameObject).onClick = OnClick_AddSpirit;
        property.slot_AttributeChange_int += CharacterAttributeChanged;
    }

    void ClearAllVfx()
    {
        for (int i = 0; i < m_vfxID.Count; i++)
        {
            if (m_vfxID[i] != 0)
            {
                Singleton<VFXManager>.Instance.Unload(m_vfxID[i]);
            }
        }
        m_vfxID.Clear();
    }
    void UpdateList()
    {
        ClearAllVfx();
        // Rounds the item count down to a multiple of 5, adds a row of 5, and keeps at least
        // GridNum cells. For example, 0 items give max(10, 5) = 10 cells, 10 items give 15, and 12
        // items give 15, so at least one empty row always follows the items.
        int cellCount = Mathf.Max(GridNum, m_getListData.Count / 5 * 5 + 5);
        CloneItemsForList(m_list, cellCount, (child, index) =>
        {
            //cellCount代表背景个数 data.Count对应加载图标的个数
            Database.Cfgitem info = index < m_getListData.Count ? Database.Cfgitem.GetFromDict(m_getListData[index].m_itemID) : null;
            if (info != null)
            {
                UISprite sprite = child.GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, sprite, info.iconPath.ToString());
                UIEventListener itemListener = UIEventListener.Get(sprite.gameObject);
                itemListener.onClick = OnClick_ShowTips;
                itemListener.parameter = info.id;
                UILabel e = child.Find("Num").GetComponent<UILabel>();
                // Compares the number already on the label with the new count before overwriting
                // it. The effect therefore plays only for cells whose quantity changed since the
                // last rebuild.
                if (e.text != m_getListData[index].m_itemNum.ToString())
                {
                    // Plays the effect at the cell's world position on the UI layer and records
                    // its id so ClearAllVfx can unload it.
                    uint vid = Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_128", child.position, LayerUtils.UI, null, 1f, 0.45f, true, true);
                    m_vfxID.Add(vid);
                }
                UISprite itemBg = child.Find("BG").GetComponent<UISprite>();
                UIResourPath.SetQualityBgGrid(itemBg, info.quality);
                child.Find("Num").GetComponent<UILabel>().text = m_getListData[index].m_itemNum.ToString();
            }
            else
            {
                // Cells past the data are reset to a blank icon, an empty number and the default
                // background, so no stale item stays after the list shrinks.
                child.GetComponent<UISprite>().spriteName = "";
                child.Find("Num").GetComponent<UILabel>().text = "";
                child.Find("BG").GetComponent<UISprite>().spriteName = DEFAULT_SPRITE;     
            }
        });
    }

    void OnGiveReword(GS2U_GiveRewardAck msg)
    {
        // Ignores rewards that arrive before the widgets exist or that belong to another skill
        // type. The message type is compared as an int.
        if (!hasLoaded || msg.m_type != (int)m_openType)
        {
            return;
        }
        // An empty reward shows a "nothing gained" prompt whose wording depends on whether the
        // skill is fishing. The list and level are still refreshed below.
        if (msg.m_infos == null || msg.m_infos.Count == 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(
                      MsgType.SystemPrompt, m_openType == LifeSkillType.Fishing ? Locale.TextManager.GetText_S(Locale.TextDef.lifeNONE) : Locale.TextManager.GetText_S(Locale.TextDef.lifeGongNONE),
                       null, null, 0, MsgPriority.Low, true, true);
        }
        else
        {
            for (int i = 0; i < msg.m_infos.Count; i++)
            {
                Database.Cfgitem itemInfo = Database.Cfgitem.GetFromDict(msg.m_infos[i].m_itemID);
                Database.Cfglifeskill_info info = Database.Cfglifeskill_info.GetByItemId(msg.m_infos[i].m_itemID);
                // Each reward item gets its own prompt. The experience shown comes from the item's
                // life skill info, or 0 when the item has none.
                int value = info == null ? 0 : info.get_exp;

                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                     MsgType.SystemPrompt, 
                    string.Format(m_openType == LifeSkillType.Fishing ? Locale.TextManager.GetText_S(Locale.TextDef.lifeGet):Locale.TextManager.GetText_S(Locale.TextDef.lifeGongGet),
                            itemInfo.name, value),
                     null, null, 0, MsgPriority.Low, true, true); 
            }

        }
        // Takes the manager's list reference directly, so the grid reflects whatever the manager
        // holds at this moment.
        m_getListData = Singleton<LifeSkillManager>.Instance.getItem;
        m_level.text = Singleton<LifeSkillManager>.Instance.GetSkillLevel(m_openType).ToString();
        UpdateList();

    }

    void OnUpdateUseingCount(LifeSkillType type)
    {
        if (hasLoaded && type == m_openType)
        {
            int value = Singleton<LifeSkillManager>.Instance.GetCount(m_openType);
            // When the remaining count reaches zero, the skill is finished and the label is not
            // updated, so it keeps its previous number.
            if (value == 0)
            {
                Singleton<LifeSkillManager>.Instance.FinishLifeSkill(m_openType);
            }
            else
            {
                m_count.text = ":" + value;
            }
            
        }
    }

    #region 按钮事件
    void OnClick_Buy(GameObject go)
    {
        LifeSkillBuyPanel.Open(m_openType);
    }
    void OnClick_ShowTips(GameObject go)
    {
        // The parameter is the config item id set in UpdateList; an id of 0 shows no tips.
        int id = (int)UIEventListener.Get(go).parameter;
        if (id != 0)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(id, go, false, null, null, null, true);
        }
    }
    void OnClick_AddSpirit(GameObject go)
    {
        LifeSkillBuySpiritPanel.Open(true);
    }
    #endregion

    void CharacterAttributeChanged(Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Reacts only to spirit changes on the local player. It reads the current stored value
        // rather than the event's value argument.
        if (hasLoaded && owner != null && owner.IsLocalPlayer())
        {
            if (type == RolebaseAttribute.PriProp_SpiritValue)
            {
                m_spiritVal.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_SpiritValue).ToString();
            }
        }
    }
}
