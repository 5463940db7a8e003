using UnityEngine;
using Goods;
using Database;
using Game;
using PelnoTra;
using PelroTo;
/// <summary>
/// 道具使用按钮UI
/// </summary>
public class ItemUse : UIScene
{
    /// <summary>
    /// Stored statically so the value is kept even when no ItemUse instance exists; it is forwarded
    /// only while one is loaded.
    /// </summary>
    private static int m_chooseTargetValue;
    public static int chooseTargetValue
    {
        set
        {
            m_chooseTargetValue = value;
            if (itemUse != null)
            {
                itemUse.SetChooseTarget(m_chooseTargetValue);
            }
        }
    }
    private static ItemUse itemUse;
    private string m_hangingUpSprite = "AutoFight_Close";
    private string m_hangUpSprite = "AutoFight_Open";
    public GameObject m_hangUpBtn;

    UILabel m_hangUp;
    UILabel m_hangingUp;

    UISprite m_itemUseSprite;

    //攻击收集提示效果
    VFXffect m_attackVfx;

    int m_itemId;
    int m_itemCdType;
    int m_itemNum;
    Transform itemTrs;
    UILabel m_itemNumLab;
    ItemCD m_itemCd;
    bool isChooseTargetPanelOPen;
    Vector3 itemTrsLocalPos;

    Vector3 improssablePos = new Vector3(0, 0, 0);
    Vector3 chooseTargetLocalPos = Vector3.zero;

    /// <summary>
    /// 初始化UI完成的回调函数, 保证在此回调中调用成员控件
    /// </summary>
    protected override void OnUIResLoaded()
    {
        // The static instance lets chooseTargetValue reach this panel; Destroy clears it.
        itemUse = this;

        itemTrs = rootTransform.FindChild("Item");
        m_itemUseSprite = rootTransform.FindChild("Item/Background").GetComponent<UISprite>();

        // The item button's starting local position is recorded before anything can move it.
        itemTrsLocalPos = itemTrs.localPosition;

        m_itemNumLab = itemTrs.FindChild("Num").GetComponent<UILabel>();
        m_itemCd = Common.UnityUtils.RequireComponent<ItemCD>(itemTrs.FindChild("Foreground").gameObject);

        Sig.goods.slot_ItemCD += ItemCd;
        Sig.goods.slot_GoodsUpdateOne += GoodsUpdateOne;
        Sig.goods.slot_GoodsUpdateAll += GoodsUpdateAll;

        Sig.property.slot_AttributeChange_int += AttributeChangeInt;

        // InitItemUse needs itemTrs, the count label and m_itemCd, so it must run after they are
        // found above.
        InitItemUse();

        m_hangUpBtn = rootTransform.FindChild("Button").gameObject;
        if (m_hangUpBtn != null)
        {
            UIEventListener.Get(m_hangUpBtn).onClick += OnClick_HangUP;
            Transform label = m_hangUpBtn.transform.FindChild("Label");
            m_hangUp = label == null ? null : label.GetComponent<UILabel>();
            if (m_hangUp != null)
            {
                m_hangUp.gameObject.SetActive(true);
            }
            label = m_hangUpBtn.transform.FindChild("UnLabel");
            m_hangingUp = label == null ? null : label.GetComponent<UILabel>();
            if (m_hangingUp != null)
            {
                m_hangingUp.gameObject.SetActive(false);
            }
        }

        Sig.scene.slot_HangUpModelChange += HangUpModelChange;
        // Two handlers listen to the same attribute signal; Destroy removes both.
        Sig.property.slot_AttributeChange_int += this.OnAttributeChangeInt;
        Sig.mission.slot_AddNewCompleteTask += OnUpdateTask;
        Sig.mission.slot_AddNewAcceptTask += OnUpdateTask;

        UIEventListener.Get(itemTrs.gameObject).onClick += (GameObject _go) =>
        {
            // With no stock the click opens the carry store instead of using an item.
            if (m_itemNum > 0)
            {
                if (m_itemCd.IsInCd)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(
                        MsgType.SystemPrompt,
                        Locale.TextManager.GetText_S(Locale.TextDef.prompt_itemCd),
                        null, null, 0, MsgPriority.Low, true, true);
                    return;
                }

                BackpackInfo backpackInfo = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Bag);
                if (backpackInfo != null && backpackInfo.m_goodsOfUid != null)
                {
                    GoodsInfoBase goodsInfoTemp = null;

                    // A bound stack wins as soon as one is found; otherwise the last matching
                    // unbound stack is used.
                    foreach (var goodsInfo in backpackInfo.m_goodsOfUid.Values)
                    {
                        if (goodsInfo != null && (long)goodsInfo.m_id == m_itemId)
                        {
                            if (goodsInfo.isBind)
                            {
                                goodsInfoTemp = goodsInfo;
                                break;
                            }
                            goodsInfoTemp = goodsInfo;
                        }
                    }

                    if (goodsInfoTemp != null)
                    {
                        BackpackInfoManager.SendPlayerUseItem(goodsInfoTemp.m_uid, m_itemId, 1, true, 0.5f);
                    }
                }
            }
            else
            {
                // When PanelTool.IsInCross(true) is true the out-of-stock prompt and the store are
                // skipped.
                if (PanelTool.IsInCross(true))
                    return;
                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                    MsgType.SystemPrompt,
                    Locale.TextManager.GetText_S(Locale.TextDef.F_2),
                    null, null, 0, MsgPriority.Low, true, true);
                if (CarryStorePanel.Open() != null)
                {
                    Singleton<Shop.ShopManager>.Instance.LookInfoItemListAtShopID("nPC_Shop_ID");
                }

            }
        };

        LoadAttackVFX();
    }

    private void OnClick_HangUP(GameObject go)
    {
        MainPanel main = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
        ControlPadPanel panel = main == null ? null : main.m_controlSkill;
        if (panel)
            panel.BeginAutoAttack();
    }

    void OnUpdateTask(int id)
    {
        UpdateHangupEnable();
    }


    public void OnAttributeChangeInt(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (type == RolebaseAttribute.Level)
        {
            UpdateHangupEnable();
        }
    }

    public bool UpdateHangupEnable()
    {
        bool show = false;
        // The menu-unlock state is also the return value, even when map rules hide the button.
        show = MainMenuPanel.IsMenuActive(TMenuType.HangUp);
        if (WorldState.activeScene != null)
        {
            var map = Cfgmapsetting.Get(WorldState.activeScene.mapId);
            LocalPlayer lPlayer = LPersistentData.localPlayer;
            if (m_hangUpBtn != null && lPlayer != null && lPlayer.skin != null && map != null)
            {
                // In a scene the button also needs map auto_battle other than 3, the player not
                // transformed, and the map not a treasure-hunt or battle-royale map; if the
                // player, skin or map config is missing, the button keeps its current state.
                m_hangUpBtn.SetActive(show && map.auto_battle != 3 && !lPlayer.skin.isTransform && !MapUtil.MapIsFindTreasure(map)&&!MapUtil.MapIsBattleRoyale(map));
            }
        }
        else if (m_hangUpBtn != null)
        {
            m_hangUpBtn.SetActive(show);
        }

        return show;
    }

    private void HangUpModelChange(PelnoTra.Character owner)
    {
        if (owner != null && owner.IsLocalPlayer())
        {
            LocalPlayer lp = owner as LocalPlayer;
            ChangeHangUpShowState(lp);
        }
    }


    void ChangeHangUpShowState(LocalPlayer lp)
    {
        // Assumes m_hangUpBtn was found in OnUIResLoaded; it is used here without a null check.
        UISprite spriteRot = m_hangUpBtn.transform.Find("Background").GetComponent<UISprite>();
        
        if (spriteRot != null && lp != null && lp.actionCmdController != null)
        {
            PelnoTra.PlayerController p_c = lp.actionCmdController as PelnoTra.PlayerController;
            if (p_c != null && p_c.blackboard != null)
            {
                PelnoTra.PlayerBT.Blackboard bd = p_c.blackboard;
                if (m_hangingUp != null)
                {
                    m_hangingUp.gameObject.SetActive(bd.autoAttack);
                }

                if (m_hangUp != null)
                {
                    m_hangUp.gameObject.SetActive(!bd.autoAttack);
                }

                // With auto attack on, the background is hidden and only the UnLabel text shows.
                string spriteName = bd.autoAttack ? m_hangingUpSprite : m_hangUpSprite;
                spriteRot.gameObject.SetActive(!bd.autoAttack);
                spriteRot.spriteName = spriteName;
            }
        }
    }


    public void Destroy()
    {
        itemUse = null;
        Sig.goods.slot_ItemCD -= ItemCd;
        Sig.goods.slot_GoodsUpdateOne -= GoodsUpdateOne;
        Sig.goods.slot_GoodsUpdateAll -= GoodsUpdateAll;


        Sig.property.slot_AttributeChange_int -= AttributeChangeInt;
        Sig.scene.slot_HangUpModelChange -= HangUpModelChange;

        Sig.property.slot_AttributeChange_int -= this.OnAttributeChangeInt;
        Sig.mission.slot_AddNewCompleteTask -= OnUpdateTask;
        Sig.mission.slot_AddNewAcceptTask -= OnUpdateTask;

        if (Singleton<VFXManager>.Instance != null)
            Singleton<VFXManager>.Instance.Unload(m_attackVfx);

    }


    public void InitItemUse()
    {
        int curItemID = Singleton<BackpackInfoManager>.Instance.curItemId;
        // Without a chosen item, the configured default item id is used, with zero as its
        // fallback.
        m_itemId = (curItemID == 0) ?
            GoodsValue.GetInt("percentage_agent", 0)
            : curItemID;

        Cfgitem cfgItem = Cfgitem.GetFromDict(m_itemId);
        // An unknown item id leaves the icon, cooldown and count as they were.
        if (cfgItem == null)
        {
            return;
        }

        UIResourPath.SetAllIcon(ResourceType.Item, itemTrs.FindChild("Background").GetComponent<UISprite>(), cfgItem.iconPath.ToString());
        UIResourPath.SetAllIcon(ResourceType.Item, itemTrs.FindChild("Foreground").GetComponent<UISprite>(), cfgItem.iconPath.ToString());

        m_itemCdType = cfgItem.cdGroup;
        // The cooldown is keyed by the item's cd group, which ItemCd compares against.
        m_itemCd.SetCD((ushort)m_itemCdType);

        UpdateItemNum();
    }


    void ItemCd(byte bagType, ushort itemType)
    {
        // Only cooldowns for bag type 1 and this item's cd group restart the timer.
        if (itemType == m_itemCdType && bagType == 1)
        {
            if (m_itemCd != null)
            {
                m_itemCd.SetCD(itemType);
            }
        }
    }

    void UpdateItemNum()
    {
        m_itemNum = BackpackInfoManager.Instance.GetItemCountInBag(m_itemId);
        m_itemNumLab.text = m_itemNum.ToString();
    }

    void GoodsUpdateOne(byte bagType, byte index)
    {
        if (bagType == 1)
        {
            GoodsInfoBase goodsInfo = BackpackInfoManager.Instance.GetGoodsByIndex((ContainerType)bagType, index);
            // A null slot also recounts, since the changed slot may have just emptied this item.
            if (goodsInfo == null || (long)goodsInfo.m_id == m_itemId)
            {
                UpdateItemNum();
            }

            // When the current item runs out, the button switches to the item GetUseItemInfo
            // returns, saves it through setting 35002, and reinitialises.
            if (m_itemNum == 0)
            {
                if ((goodsInfo == null || (long)goodsInfo.m_id != m_itemId))
                {
                    GoodsInfoBase goods = BackpackInfoManager.Instance.GetUseItemInfo();
                    if (goods == null)
                    {
                        return;
                    }

                    GameSettingData.Instance.SwitchServerData(35002, goods.m_id, true);
                    BackpackInfoManager.Instance.curItemId = (int)goods.m_id;

                    InitItemUse();
                }
            }
        }
    }

    void GoodsUpdateAll(byte bagType)
    {
        if (bagType == 1)
        {
            UpdateItemNum();
        }
    }

    void AttributeChangeInt(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (type == RolebaseAttribute.Level && owner != null && owner.IsLocalPlayer())
        {
            var localPlayer = owner as PelnoTra.LocalPlayer;
        }
    }

    void LoadAttackVFX()
    {
        Singleton<VFXManager>.Instance.LoadVFX<VFXffect>("ui/vfx_25_207", true, (vfx_1, arrObj) =>
        {
            if (vfx_1 == null)
                return;
			
            // The panel may be destroyed before loading ends; the effect is then unloaded so it is
            // not left orphaned.
            if (arrObj == null || this == null)
            {
                Singleton<VFXManager>.Instance.Unload(vfx_1);
                return;
            }

            vfx_1.transform.SetParent(m_hangingUp.transform);
            vfx_1.transform.localPosition = Vector3.zero;
            vfx_1.ResetScale();
            // ResetScale runs first, then the effect is scaled 60 times to fit the UI label it
            // sits under.
            vfx_1.transform.localScale = Vector3.one * 60f;
            Common.UnityUtils.SetLayerRecursively(vfx_1.transform, m_hangingUp.gameObject.layer, true);
            // The layer and render queue follow m_hangingUp so the effect draws with the
            // auto-fight label.
            UIVFXRenderQueue.SetUIVFXRenderQueue(vfx_1, m_hangingUp, true);

            m_attackVfx = vfx_1;
        }, m_hangingUp);
    }

    private void SetChooseTarget(int value)
    {

    }
}
