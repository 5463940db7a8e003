/*
 * Shows a gem upgrade preview: the current gem, the gem it becomes, the copies held against the
 * two needed, and the gold cost. The panel opens either for a gem inlaid in equipment, given by
 * equipment and gem position, or for a gem item id. The two entry points set upgrade type 1 or 4,
 * and then the shared InitData fills the view from item and gem property configs. A missing config
 * or a gem with no upgrade target closes the panel. The upgrade button passes the type, positions
 * and item id to InlayGemManager.GemOperate, opens the item source when copies are short, and
 * closes.
 */
using Common;
using Database;
using Game;
using PelnoTra;
using Locale;
using Network.Messages;
using Goods;
using UnityEngine;

public class InlayGemUpPanel : UIScene
{
    /// <summary>
    /// 1 for an inlaid gem and 4 for an item id; passed unchanged to GemOperate.
    /// </summary>
    private int m_upGemType; //升级类型
    private int m_equipPos;
    private int m_gemPos;
    private int m_itemID;
    /// <summary>
    /// Set by InitData when fewer than two copies are counted. It makes the upgrade button also
    /// open the item jump.
    /// </summary>
    private bool m_lackGem;
    private Transform m_preGemNode;
    private Transform m_nextGemNode;
    private UILabel m_cost;
    private int m_career;

    public static InlayGemUpPanel Open(int equipPos, int gemPos)
    {
        // InitData runs after Open, whether the scene was newly opened or reused.
        InlayGemUpPanel panel = Open();
        panel.InitData(equipPos, gemPos);
        return panel;
    }

    public static InlayGemUpPanel Open(int id)
    {
        InlayGemUpPanel panel = Open();
        panel.InitData(id);
        return panel;
    }

    private static InlayGemUpPanel Open()
    {
        // Reuses an existing instance by reactivating it instead of opening a second one.
        InlayGemUpPanel panel = UIManager.Instance.FindUISceneByType<InlayGemUpPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<InlayGemUpPanel>("UI/Panel/PlayerInfoPanel/InlayGemUpPanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        InlayGemUpPanel panel = UIManager.Instance.FindUISceneByType<InlayGemUpPanel>(false);
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }

    /// <summary>
    /// Nodes are cached and button handlers attached once the UI resources have loaded.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_preGemNode = _rootTransform.Find("PreGem");
        m_nextGemNode = _rootTransform.Find("NextGem");
        m_cost = _rootTransform.Find("Cost/Value").GetComponent<UILabel>();
        InitEvent();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    private void InitData(int equipPos, int gemPos)
    {
        // Reads the gem id from the socket at these positions and the player's base career, which
        // the attribute icon uses later.
        m_upGemType = 1;
        m_equipPos = equipPos;
        m_gemPos = gemPos;
        InlayGemManager.GemInfo info = InlayGemManager.Instance.GetGemInfo(m_equipPos, m_gemPos);
        m_itemID = (int)info.m_info.m_gemID;
        m_career = Cfgplayer_desc.GetBaseCareer(LPersistentData.localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Career));
        InitData();
    }

    private void InitData(int id)
    {
        // Positions keep their earlier values (zero on a new panel) and are sent as they are by
        // OnClick_UpGem.
        m_upGemType = 4;
        m_itemID = id;
        InitData();
    }

    private void InitData()
    {
        bool isClose = false;
        // An id of 0, a missing item config, or useParam2 not above 0 (no upgrade target) closes
        // the panel.
        if (m_itemID != 0)
        {
            Cfgitem tempItem = Cfgitem.GetFromDict(m_itemID);
            if (tempItem != null && tempItem.useParam2 > 0)
            {                
                UISprite spr = m_preGemNode.Find("Icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, spr, tempItem.iconPath.ToString());
                spr = m_preGemNode.Find("BG").GetComponent<UISprite>();
                UIResourPath.SetQualityBgGrid(spr, tempItem.quality);
                UILabel label = m_preGemNode.Find("Name").GetComponent<UILabel>();
                label.text = tempItem.name;
                label.color = GoodsValue.GetColor(tempItem.quality);
                label.effectColor = GoodsValue.GetEffectColor(tempItem.quality);
                int count = BackpackInfoManager.Instance.GetItemCountInBag(m_itemID);
                // For an inlaid gem, the socketed copy is added to the bag count. For example, one
                // in the bag shows 2/2 and is not lacking.
                if (m_upGemType == 1)
                {
                    count += 1;
                }
                string color = "[00ff00]";
                m_lackGem = false;
                if (count < 2)
                {
                    m_lackGem = true;
                    color = "[ff0000]";
                }
                m_preGemNode.Find("Num").GetComponent<UILabel>().text = color + count + "[-]" + "/" + 2;
                // The gem property row is keyed by useParam4 and useParam3. Its cost[0][1] is the
                // gold price compared with the player's gold.
                Cfggemproperty ecoGem = Cfggemproperty.GetFromDict(tempItem.useParam4, (int)tempItem.useParam3);
                if (ecoGem != null)
                {
                    int cost = ecoGem.cost[0][1];
                    float localGold = WorldState.activeScene.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Gold);
                    string goldText = UIData.GetStrNum((ulong)localGold, 4);
                    color = "[00ff00]";
                    if (cost > localGold)
                    {
                        color = "[ff0000]";
                    }
                    m_cost.text = color + goldText + "[-]" + "/" + cost;
                }
                // Without a property row, the panel closes before any further lookup.
                if (ecoGem == null)
                {
                    Close();
                    return;
                }
                CfgbattlePropInfo attributeInfo = CfgbattlePropInfo.Get(ecoGem.pro[0][0]);
                m_preGemNode.Find("Desc").GetComponent<UILabel>().text = "+" + ecoGem.pro[0][1];
                spr = m_preGemNode.Find("AttributeIcon").GetComponent<UISprite>();
                int propertyId = attributeInfo.propertyId;
                // For career 201, property id 136 is replaced by 137 in the icon name.
                propertyId = m_career == 201 && propertyId == 136 ? 137 : propertyId;
                spr.spriteName = "Attribute_" + propertyId;
                UISpriteData sprSprite = spr.GetAtlasSprite();
                if (sprSprite != null)
                {
                    spr.width = sprSprite.width;
                    spr.height = sprSprite.height;
                }

                // useParam2 is the id of the upgraded gem, whose config fills the next-gem node.
                Cfgitem nextItem = Cfgitem.GetFromDict(tempItem.useParam2);
                spr = m_nextGemNode.Find("Icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, spr, nextItem.iconPath.ToString());
                spr = m_nextGemNode.Find("BG").GetComponent<UISprite>();
                UIResourPath.SetQualityBgGrid(spr, nextItem.quality);
                label = m_nextGemNode.Find("Name").GetComponent<UILabel>();
                label.text = nextItem.name;
                label.color = GoodsValue.GetColor(nextItem.quality);
                label.effectColor = GoodsValue.GetEffectColor(nextItem.quality);
                ecoGem = Cfggemproperty.GetFromDict(nextItem.useParam4, (int)nextItem.useParam3);
                CfgbattlePropInfo nextAttributeInfo = CfgbattlePropInfo.Get(ecoGem.pro[0][0]);
                m_nextGemNode.Find("Desc").GetComponent<UILabel>().text = "+" + ecoGem.pro[0][1];
                spr = m_nextGemNode.Find("AttributeIcon").GetComponent<UISprite>();
                // Uses propertyId from the current gem, including the career swap above, rather
                // than nextAttributeInfo.
                spr.spriteName = "Attribute_" + propertyId;
                sprSprite = spr.GetAtlasSprite();
                if (sprSprite != null)
                {
                    spr.width = sprSprite.width;
                    spr.height = sprSprite.height;
                }
            }
            else
            {
                isClose = true;
            }
        }
        else
        {
            isClose = true;
        }
        if (isClose)
        {
            Close();
        }
    }

    private void InitEvent()
    {
        UIEventListener.Get(_rootTransform.Find("CloseButton").gameObject).onClick += OnClick_Close;
        UIEventListener.Get(_rootTransform.Find("UpButton").gameObject).onClick += OnClick_UpGem;
    }

    private void OnClick_Close(GameObject go)
    {
        Close();
    }

    private void OnClick_UpGem(GameObject go)
    {
        // The request is sent even when copies are short; the item jump then follows, and the
        // panel closes either way.
        InlayGemManager.Instance.GemOperate(m_upGemType, m_equipPos, m_gemPos, (ulong)m_itemID);
        if (m_lackGem)
        {
            ItemJumpPanel.ItemJump(m_itemID, new UIPanelName[0]);
        }
        Close();
    }
}
