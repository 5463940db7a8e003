/*
 * Drives a cumulative-recharge reward page: it shows the player's accumulated charge total and
 * builds one row per recharge-accumulation config, with reward icons, a knight icon and a claim
 * button. Awake subscribes to setting signals, wires the top buttons and starts SetupUI, which
 * fills rows across frames through SetupRewards, SetupGrid and SetupKnight. Rows are collected in
 * listNode and laid out by SortItem using the grid's cellHeight. When server settings change,
 * OnPrizeLevelChanged re-evaluates every row's button with SetButtonGet, turns off effects on
 * claimed rows and re-sorts. Most coroutine steps stop early once the RechargeActivityPanel scene
 * can no longer be found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

public class RechargeCamulative : MonoBehaviour
{
    /// <summary>
    /// Row transforms added by SetupUI in config order; SortItem reorders this list and positions
    /// the rows from it.
    /// </summary>
    List<Transform> listNode = new List<Transform>();
    UILabel m_total;
    bool m_isSetupUI = false;
	// Use this for initialization
	void Awake () {
        // Both handlers are removed in OnDestroy; keep the two lists paired so no signal outlives
        // this component.
        Game.Sig.Setting.slot_RecvSettingInfo += OnPrizeLevelChanged;
        Game.Sig.Setting.slot_RecvSettingInfoEX += OnPrizeLevelChangedEx;

        Transform trans = transform.FindChild("panel/Total");
        m_total = trans == null ? null : trans.GetComponent<UILabel>();

        uint total = 0;
        // First, uncoloured display of the total; SetupUI and OnPrizeLevelChanged later rewrite it
        // with green markup.
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge, out total);
        if (m_total)
        {
            m_total.text = total.ToString();
        }
        trans = transform.FindChild("Recharge");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick = OnClickRecharge;
        }

        trans = transform.FindChild("RankInfo");
        if (trans)
        {
            UIEventListener.Get(trans.gameObject).onClick = delegate(GameObject _go) { VipPanel.Open(); };
        }
        // Runs on the shared Common.Root.coro host, not on this behaviour, so deactivating this
        // object does not stop it; the panel-existence checks and the activeSelf wait inside
        // SetupUI handle that.
        Common.Root.coro.StartCoroutine(SetupUI());
	}

    void OnDestroy()
    {
        Game.Sig.Setting.slot_RecvSettingInfo -= OnPrizeLevelChanged;
        Game.Sig.Setting.slot_RecvSettingInfoEX -= OnPrizeLevelChangedEx;
    }
    
    IEnumerator SetupUI()
    {
        if (Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false) == null)
        {
            yield break;
        }
        uint total = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge, out total);

        if (m_total)
        {
            m_total.text = "[00ff00]" + total.ToString() + "[-]";
        }

        uint name = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel, out name);
        // Only the low 16 bits are used as the claimed level, e.g. a stored 0x00020005 gives level
        // 5.
        int level = (int)(name & 0x0000ffff);

        Transform trans = transform.FindChild("Rewards/List/Grid");
        UIGrid grid = trans == null ? null : trans.GetComponent<UIGrid>();
        // The grid's first child serves as the template for rows beyond the ones already present.
        Transform child = (trans == null ? null : trans.GetChild(0));
        GameObject prefab = child == null ? null : child.gameObject;
        if (grid)
        {
            // The grid stays hidden while rows are filled, and is shown again only after all rows
            // are built.
            trans.gameObject.SetActive(false);
            UIScrollView scroll = trans.parent.GetComponent<UIScrollView>();

            Database.CfgRechargeAccumulation[] ids = Database.CfgRechargeAccumulation.GetAll();
            for (int i = 0; i < ids.Length; i++)
            {
                GameObject go = null;
                if (i < trans.childCount)
                {
                    go = trans.GetChild(i).gameObject;
                }
                else
                {
                    go = NGUITools.AddChild(trans.gameObject, prefab);
                }
                listNode.Add(go.transform);
                // Waiting on the row coroutine finishes each row, including its scene and player
                // waits, before the next starts; the knight config is looked up with the same id
                // as the accumulation config.
                yield return RechargeActivityPanel.panel.StartCoroutine(SetupRewards(go, ids[i], Database.Cfgknighted_level.Get(ids[i].id), level, total));
                // Yields a frame at rows 0, 5, 10 and so on to spread the building work over
                // frames.
                if (i % 5 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false) == null)
                {
                    yield break;
                }
                grid.repositionNow = true;
                if (scroll)
                {
                    scroll.ResetPosition();
                }
            }
            // Showing the grid waits until this object is itself active again.
            while (!this.gameObject.activeSelf)
            {
                yield return new WaitForEndOfFrame();
            }
            if (Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false) == null)
            {
                yield break;
            }
            trans.gameObject.SetActive(true);
            grid.repositionNow = true;
            if (scroll)
            {
                scroll.ResetPosition();
            }
            // Saved before the grid component is removed because SortItem spaces rows by it;
            // without a grid it stays 0 and SortItem stacks every row at the origin.
            cellHeight = grid.cellHeight;
            // Removing the UIGrid keeps it from repositioning children over the manual layout
            // SortItem applies.
            DestroyImmediate(grid);
        }
        SortItem();
    }
    float cellHeight;
    /// <summary>
    /// Fills one row: the requirement text, the claim button state, the reward icons for the
    /// player's career, then the knight icon in the same grid.
    /// </summary>
    IEnumerator SetupRewards(GameObject go, Database.CfgRechargeAccumulation config, Database.Cfgknighted_level knight, int level, uint total)
    {
        if (Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false) == null)
        {
            yield break;
        }

        bool isGeted = false;
        if (go != null && config != null)
        {
            Transform trans = go.transform.FindChild("Text");
            UILabel label = trans == null ? null : trans.GetComponent<UILabel>();
            if (label)
            {
                string str = Locale.TextManager.GetText_S(Locale.TextDef.recharge_reward_camulative_need);
                // The required diamond amount is inserted in yellow markup into the localized
                // format string.
                str = string.Format(str, "[ffff00]" + config.diamond + "[-]");
                label.text = str;
            }

            trans = go.transform.FindChild("Get");
            UIEventListener ui = trans == null ? null : UIEventListener.Get(trans.gameObject);
            if (ui)
            {
                // The config id becomes the button's parameter, which SetButtonGet, OnClickGet and
                // CompareInfo all read as the row's grade.
                ui.parameter = config.id;
                ui.onClick = OnClickGet;
                // The returned claimed flag decides below whether reward icons get an effect.
                isGeted = SetButtonGet(trans, level, total, false);
            }
            
            PelnoTra.Scene scene = WorldState.activeScene;
            // Polls each second for the scene, then every two seconds for the local player; the
            // row waits as long as either is missing.
            while (scene == null)
            {
                yield return new WaitForSeconds(1);
                scene = WorldState.activeScene;
            }
            PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
            while (player == null)
            {
                yield return new WaitForSeconds(2);
                player = scene.GetLocalPlayer();
            }
            int career = (int)player.GetProp_Career();

            trans = go.transform.FindChild("List/Grid");
            Database.Reward[] rewards = config.reward;
            int gridIndex = 0;
            if (trans)
            {
                for (int i = 0; rewards != null && i < rewards.Length; i++)
                {
                    // A reward with carrer 0 is shown to every career; others only to the matching
                    // one.
                    if (rewards[i].carrer == 0 || rewards[i].carrer == career)
                    {
                        // The slot index advances only when SetupGrid reports success, so skipped
                        // rewards leave no gaps.
                        if (SetupGrid(trans, gridIndex, rewards[i].id, rewards[i].param, !isGeted && rewards[i].effect))
                            gridIndex++;

                        if (Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false) == null)
                        {
                            yield break;
                        }
                        UIGrid gridComponent = trans.GetComponent<UIGrid>();
                        if (gridComponent)
                        {
                            gridComponent.repositionNow = true;
                        }
                    }
                }
                SetupKnight(trans, knight, isGeted);
            }
        }
    }

    /// <summary>
    /// Creates or reuses a child named knight with an icon child, styles it as an 84x84 sliced slot
    /// and makes a click open KnightRewardPanel with the knight id.
    /// </summary>
    void SetupKnight(Transform trans, Database.Cfgknighted_level knight, bool isGeted)
    {
        if (trans != null && knight != null)
        {
            GameObject go = null;
            Transform child = trans.FindChild("knight");
            if (child == null)
            {
                go = NGUITools.AddChild(trans.gameObject);
                go.name = "knight";
                NGUITools.AddChild(go).name = "icon";
            }
            else
            {
                go = child.gameObject;
            }
            // AddMissingComponent makes repeat calls on a reused knight slot keep its existing
            // components.
            UISprite board = NGUITools.AddMissingComponent<UISprite>(go);
            UIResourPath.SetAllSprite(ResourceType.Public, board, "Grid");

            board.type = UIBasicSprite.Type.Sliced;
            board.depth = 1;
            board.width = 84;
            board.height = 84;

            BoxCollider c = NGUITools.AddMissingComponent<BoxCollider>(go);
            // The collider matches the 84x84 board so the whole slot is clickable.
            c.size = new Vector3(board.width, board.height);

            UIEventListener ie = NGUITools.AddMissingComponent<UIEventListener>(go);
            ie.parameter = knight.id;
            ie.onClick = OnClickKnight;
            NGUITools.AddMissingComponent<UIButtonColor>(go);
            NGUITools.AddMissingComponent<UIDragScrollView>(go);

            UISprite sprite = NGUITools.AddMissingComponent<UISprite>(go.transform.FindChild("icon").gameObject);
            // The icon takes its sprite's native size when the sprite data is found, otherwise it
            // keeps its current size.
            UISpriteData data = UIResourPath.SetAllSprite(ResourceType.Item, sprite, "item_" + knight.icon);
            if (data != null)
            {
                sprite.width = data.width;
                sprite.height = data.height;
            }

            sprite.depth = 2;
            Transform effectTrans = go.transform.FindChild("effect");
            // The effect is instantiated only once, and only for an unclaimed row whose knight has
            // is_effect set; an existing effect is just toggled by is_effect here, and
            // OnPrizeLevelChanged hides it once claimed.
            if (!isGeted && effectTrans == null && knight.is_effect != 0)
            {
                UnityEngine.Object asset = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Skin/ItemEffect");
                if (asset != null)
                {
                    GameObject cloneG = UnityEngine.Object.Instantiate(asset) as GameObject;
                    cloneG.name = "effect";
                    cloneG.transform.parent = go.transform;
                    cloneG.transform.localPosition = Vector3.zero;
                    cloneG.transform.localScale = Vector3.one;
                    cloneG.transform.localRotation = Quaternion.identity;
                    effectTrans = cloneG.transform;
                    foreach (UITexture t in cloneG.transform.GetComponentsInChildren<UITexture>(true))
                    {
                        // Depth 5 draws the effect above the board at depth 1 and the icon at
                        // depth 2.
                        t.depth = 5;
                    }
                }
            }
            if (effectTrans)
            {
                effectTrans.gameObject.SetActive(knight.is_effect != 0);
            }
        }
    }

    /// <summary>
    /// Ids below 30000 are read as items and others as equipment, e.g. 25000 from Cfgitem and 30000
    /// from Cfgequipment; the slot at idx is reused when it already has a GoodGrid, else a new one
    /// is inserted at that sibling index.
    /// </summary>
    bool SetupGrid(Transform parent, int idx, int id, int param, bool effect)
    {
        if (parent == null) return false;

        Database.Cfgitem cfgItem = null;
        Database.Cfgequipment cfgEquip = null;
        bool isItem = id < 30000;
        if (isItem)
        {
            cfgItem = Database.Cfgitem.GetFromDict(id);
        }
        else
        {
            cfgEquip = Database.Cfgequipment.GetFromDict(id);
        }
        GoodGrid childGrid = null;

        if (parent.childCount > idx && parent.GetChild(idx).GetComponent<GoodGrid>() != null)
        {
            childGrid = parent.GetChild(idx).GetComponent<GoodGrid>();
            if (isItem)
            {
                childGrid.Set(cfgItem, param);
            }
            else
            {
                childGrid.Set(cfgEquip, param);
            }
            childGrid.gameObject.name = id.ToString();
        }
        else
        {
            if (isItem)
            {
                childGrid = GoodGrid.Create(cfgItem, param);
            }
            else
            {
                childGrid = GoodGrid.Create(cfgEquip, param);
            }
            childGrid.gameObject.name = id.ToString();

            Transform trans = childGrid.transform;
            trans.parent = parent.transform;
            trans.SetSiblingIndex(idx);
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
            childGrid.gameObject.layer = parent.gameObject.layer;
        }
        childGrid.OnClick = OnClickItem;
        // The effect asset path is passed only when the caller asked for an effect.
        childGrid.SetEffect(effect ? "UI/Skin/ItemEffect" : "");
        return true;
    }

    /// <summary>
    /// Sends the claim request for the row's grade, then one VIP-reward request for each level from
    /// the claimed level plus one up to that grade, e.g. claimed 2 and grade 5 sends levels 3, 4
    /// and 5; with grade at or below the claimed level the loop sends none.
    /// </summary>
    void OnClickGet(GameObject go)
    {
        UIEventListener ie = go.GetComponent<UIEventListener>();
        if (ie)
        {
            int grade = (int)ie.parameter;
            Network.Messages.U2GS_RechargeGettingEvent net = new Network.Messages.U2GS_RechargeGettingEvent();
            net.m_type = 2;
            net.m_grade = (uint)grade;
            Network.Networker.Instance.SendMessage(net);

            uint name = 0;
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel, out name);

            int start = ((int)name & 0x0000ffff) + 1;
            for (int i = start; i <= grade; i++)
			{
                Network.Messages.U2GS_GetVipReward message = new Network.Messages.U2GS_GetVipReward();
                message.m_vipLevel = (short)i;
                Network.Networker.Instance.SendMessage(message);
			}
        }
    }

    /// <summary>
    /// Shows a confirm dialog for a row whose requirement is not met; confirming opens the cash
    /// recharge purchase, and the cancel button carries no action.
    /// </summary>
    void OnClickUnGeteable(GameObject go)
    {
        ButtonInformation buttonInfo = new ButtonInformation();
        buttonInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

        ButtonInformation buttonInfo2 = new ButtonInformation();
        buttonInfo2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        buttonInfo2.buttonDelegate = delegate(GameObject o) { RechargeData.RequstBuy("", TRechargeType.cash, true); };
                                                
        string str = Locale.TextManager.GetText_S(Locale.TextDef.recharge_reward_not_enougth_recharge_confirm);

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, buttonInfo2, buttonInfo);
    }

    void OnClickRecharge(GameObject go)
    {
        RechargeData.RequstBuy("", TRechargeType.cash, true);
    }

    /// <summary>
    /// Reacts only to the accumulated-charge and claimed-level settings, and also asks the panel to
    /// refresh its claim-all state.
    /// </summary>
    void OnPrizeLevelChangedEx(GameSettingData.GameSettingType type)
    {
        if (type == GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel ||
            type == GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge)
        {
            OnPrizeLevelChanged();
            RechargeActivityPanel.RefreshGetAll();
        }
    }

    /// <summary>
    /// Rereads both settings, re-evaluates every row's button, turns off the effects of rows now
    /// counted as claimed, re-sorts and updates the page's indicator on the panel.
    /// </summary>
    void OnPrizeLevelChanged()
    {
        uint total = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_AccCharge, out total);

        if (m_total)
        {
            m_total.text = "[00ff00]" + total.ToString() + "[-]";
        }

        uint name = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_GetAccChargePrizeLevel, out name);
        int level = (int)(name & 0x0000ffff);

        Transform trans = transform.FindChild("Rewards/List/Grid");
        if (trans)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform t = trans.GetChild(i);
                Transform get = t.FindChild("Get");
                // SetButtonGet returns true for rows whose grade is at or below the claimed level.
                if (SetButtonGet(get, level, total, false))
                {
                    GoodGrid[] grids = t.GetComponentsInChildren<GoodGrid>();
                    foreach (GoodGrid g in grids)
                    {
                        g.DisableEffect();
                    }
                    Transform tt = t.FindChild("List/Grid/knight/effect");
                    if (tt)
                    {
                        tt.gameObject.SetActive(false);
                    }
                }
            }
        }
        SortItem();
        Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false).UpdateLight(RechargeActivityPanel.TPageType.CamulativeCharge);
    }

    /// <summary>
    /// Sorts the rows and places row i at y = -cellHeight * i, e.g. with a cell height of 120 the
    /// third row sits at -240; the panel is marked dirty so it redraws with the new positions.
    /// </summary>
    void SortItem()
    {
        listNode.Sort(CompareInfo);
        for(int i = 0; i < listNode.Count; i++)
        {
            listNode[i].localPosition = new UnityEngine.Vector3(0, - cellHeight * i, 0);
        }
        UIPanel panel = transform.FindChild("Rewards/List").GetComponent<UIPanel>();
        if(panel)
        {
            panel.SetDirty();
        }
    }
    /// <summary>
    /// Orders rows by grade ascending, with claimed rows pushed after all unclaimed ones by adding
    /// 9999999 to their key, e.g. an unclaimed grade 3 keeps key 3 while a claimed grade 1 gets
    /// 10000000.
    /// </summary>
    int CompareInfo(Transform a, Transform b)
    {
        UIEventListener info_Buy = a.FindChild("Get").GetComponent<UIEventListener>();
        int activeExpired = info_Buy == null ? 0 : (int)info_Buy.parameter;
        Transform child = a.FindChild("Geted");
        // activeInHierarchy is used, so a Geted marker under an inactive parent does not count as
        // claimed.
        if (child != null && child.gameObject.activeInHierarchy)
        {
            activeExpired = 9999999 + activeExpired;
        }

        UIEventListener info_Buy2 = b.FindChild("Get").GetComponent<UIEventListener>();
        int activeExpired2 = info_Buy2 == null ? 0 : (int)info_Buy2.parameter;
        Transform child2 = b.FindChild("Geted");
        if (child2 != null && child2.gameObject.activeInHierarchy)
        {
            activeExpired2 = 9999999 + activeExpired2;
        }

        if (activeExpired > activeExpired2)
        {
            return 1;
        }
        if (activeExpired == activeExpired2)
        {
            return 0;
        }

        return -1;
    }

    /// <summary>
    /// A row counts as claimed when level &gt;= grade; with isInit true both the button and the
    /// Geted marker are hidden, and the returned flag still reports the claimed state.
    /// </summary>
    bool SetButtonGet(Transform trans, int level = 0, uint total = 0, bool isInit = true)
    {
        bool isGeted = false;
        if (trans)
        {
            UIEventListener ui = trans.GetComponent<UIEventListener>();
            int grade = ui == null ? 0 : (int)ui.parameter;
            isGeted = level >= grade;
            trans.gameObject.SetActive(!isGeted && !isInit);

            Transform geted = trans.parent.FindChild("Geted");
            if (geted)
            {
                geted.gameObject.SetActive(isGeted && !isInit);
            }
            if (!isGeted && !isInit)
            {
                Database.CfgRechargeAccumulation config = Database.CfgRechargeAccumulation.Get(grade);
                // Claimable needs a config, an unclaimed grade and enough charge, e.g. level 2,
                // grade 3 and 500 diamonds required: total 600 is claimable, total 400 is not.
                bool geteable = config != null && grade > level && !(config.diamond > total);
                if (geteable)
                {
                    // Claimable rows get OnClickGet with a white button; the rest get the recharge
                    // prompt with a gray button.
                    ui.onClick = OnClickGet;
                }
                else
                {
                    ui.onClick = OnClickUnGeteable;
                }

                UISprite btn = trans.GetComponent<UISprite>();
                if (btn)
                {
                    btn.color = geteable ? Color.white : Color.gray;
                }
                UILabel textLabel = trans.FindChild("Text").GetComponent<UILabel>();
                if (textLabel)
                {
                    textLabel.text = Locale.TextManager.GetText_S((Locale.TextDef)(geteable ? Locale.TextDef.recharge_rewarded : Locale.TextDef.recharge_got));
                }
            }
        }
        return isGeted;
    }
    /// <summary>
    /// Opens details for a clicked reward icon according to the data kind stored in its GoodGrid.
    /// </summary>
    void OnClickItem(GameObject go)
    {
        if (go != null)
        {
            GoodGrid grid = go.transform.GetComponent<GoodGrid>();
            switch (grid.type)
            {
                case GoodGrid.TDataType.EDType_Item:
                    if (grid.item != null)
                    {
                        // Items with useType 14 open the pet preview panel instead of the normal
                        // tips.
                        if (grid.item.useType == 14)
                        {
                            RechargeShowPetPanel.Open(grid.item);
                            break;
                        }
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(grid.item.id, go);
                    }
                    break;
                case GoodGrid.TDataType.EDType_Equipment:
                    if (grid.equip != null)
                    {
                        // Equipment tips also pass the grid's param alongside the equipment id.
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(grid.equip.ID, grid.param, false, go);
                    }
                    break;
                case GoodGrid.TDataType.EDType_GoodBaseInfo:
                    {
                        // Goods-info entries are shown by their unique id, as item or equipment
                        // depending on their runtime type.
                        Goods.GoodsInfoBase bag = grid.good as Goods.GoodsInfoBase;
                        Goods.ItemInfo item = bag as Goods.ItemInfo;
                        Goods.EquipInfo equip = bag as Goods.EquipInfo;
                        if (item != null)
                        {
                            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(item.m_uid, go);
                        }
                        else if (equip != null)
                        {
                            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equip.m_uid, go);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The knight slot's parameter holds the knight config id set in SetupKnight.
    /// </summary>
    void OnClickKnight(GameObject go)
    {
        UIEventListener ui = go.GetComponent<UIEventListener>();
        if (ui)
        {
            int grade = (int)ui.parameter;
            KnightRewardPanel.Open(grade);
        }
    }
}
