/*
 * Shows a shop panel where a king-war player buys buff stacks, either for themselves or, as
 * defender, for a "mirror" side, and sends the purchase requests to the server. OnUIResLoaded
 * finds the child widgets, wires the buttons and draws once from KingWarWorldPanelLogic's
 * kingWarBuffData. It then subscribes to updateKingBuffData so later data pushes redraw through
 * UpdateShowData; OnPreDestroy removes that subscription. UpdateShowData caches whether each
 * purchase is affordable and whether the buff is at its last level. The click handlers only read
 * those cached flags and m_isDefender, so their behaviour is as of the last redraw.
 */
using UnityEngine;
using Network;
using Common;

public class BuyBuffPanel : UIScene
{
    /// <summary>
    /// Maximum stack counts used for the "remaining" label: a defender at floor 3 gets the
    /// arguments 8 - 3 = 5 and 8, an attacker at floor 3 gets 5 - 3 = 2 and 5.
    /// </summary>
    const int Defender_Max_Buff_Num = 8;
    const int Attack_Max_Buff_Num = 5;    
    /// <summary>
    /// Count labels. m_defendMirrorBuffNum and m_defendBuffNum are bound in InitPanelShow to
    /// different widgets depending on role; in defender mode m_defendBuffNum is never bound.
    /// </summary>
    UILabel          m_selfBuffNum;
    UILabel          m_defendBuffNum;
    UILabel          m_defendMirrorBuffNum;
    UILabel          m_lastNumShow;
    UILabel          m_mirrorLastNumShow;
    Transform        m_self;
    Transform        m_mirror;
    Transform        m_defender;
    UILabel          m_selfOneCost;
    UILabel          m_selfAllCost;
    UILabel          m_selfDesc;
    UILabel          m_mirrorOneCost;
    UILabel          m_mirrorAllCost;
    UILabel          m_mirrorDesc;
    /// <summary>
    /// Affordability flags, filled by UpdateShowData from backpack wealth at redraw time and
    /// checked by the click handlers; an earlier redraw's values stay until the next one.
    /// </summary>
    bool             m_isDefender;
    bool             m_oneEnough;
    bool             m_allEnough;
    bool             m_oneMirrorEnough;
    bool             m_allMirrorEnough;

    /// <summary>
    /// Reuses an existing instance of the panel by reactivating it; the prefab is only loaded when
    /// none is found.
    /// </summary>
    public static BuyBuffPanel Open()
    {
        BuyBuffPanel panel = Common.UIManager.Instance.FindUISceneByType<BuyBuffPanel>(false);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<BuyBuffPanel>("UI/Panel/KingWarWorld/BuyBuffPanel", true, true);
        }else{
            panel.gameObject.SetActive(true);
        }
        return panel;
    }
    public static void Close()
    {
        BuyBuffPanel panel = Common.UIManager.Instance.FindUISceneByType<BuyBuffPanel>(false);
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel, true);
        }
    }
    /// <summary>
    /// The Self, Mirror and Defender roots must be found before InitEvent and InitPanelShow,
    /// because both look up children under them. The subscription comes last, after the first draw.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_self        = _rootTransform.Find("Self");
        m_mirror      = _rootTransform.Find("Mirror");
        m_defender    = _rootTransform.Find("Defender");
        m_selfBuffNum = m_self.Find("Icon/CurNum").GetComponent<UILabel>();
        m_lastNumShow = m_self.Find("Label").GetComponent<UILabel>();
        m_selfOneCost = m_self.Find("BuyOne/Cost").GetComponent<UILabel>();
        m_selfAllCost = m_self.Find("BuyAll/Cost").GetComponent<UILabel>();
        m_selfDesc    = m_self.Find("Desc").GetComponent<UILabel>();

        m_mirrorOneCost = m_mirror.Find("BuyOne/Cost").GetComponent<UILabel>();
        m_mirrorAllCost = m_mirror.Find("BuyAll/Cost").GetComponent<UILabel>();
        m_mirrorDesc = m_mirror.Find("Desc").GetComponent<UILabel>();
        InitEvent();
        InitPanelShow();
        Singleton<KingWarWorldPanelLogic>.Instance.updateKingBuffData+=UpdateShowData;
    }

    void InitEvent()
    {
        UIEventListener.Get(_rootTransform.Find("CloseButton").gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_self.Find("BuyOne").gameObject).onClick += OnClick_BuyOneForSelf;
        UIEventListener.Get(m_self.Find("BuyAll").gameObject).onClick += OnClick_BuyAllForSelf;
        UIEventListener.Get(m_mirror.Find("BuyOne").gameObject).onClick += OnClick_BuyOneForMirror;
        UIEventListener.Get(m_mirror.Find("BuyAll").gameObject).onClick += OnClick_BuyAllForMirror;
    }
    
    /// <summary>
    /// Chooses the layout by role. A defender sees the Mirror purchase section, and its count label
    /// is the mirror count. An attacker sees a read-only Defender section showing both the defender
    /// and mirror counts. If data is null, no section or role is set and UpdateShowData returns at
    /// once.
    /// </summary>
    void InitPanelShow()
    {
        KingWarWorldPanelLogic.KingWarBuffData data = Singleton<KingWarWorldPanelLogic>.Instance.kingWarBuffData;
        if (data != null){
            m_self.gameObject.SetActive(true);
            if (data.m_isDefender)
            {
                m_mirror.gameObject.SetActive(true);
                m_defender.gameObject.SetActive(false);
                m_defendMirrorBuffNum = m_mirror.Find("Icon/CurNum").GetComponent<UILabel>();
                m_mirrorLastNumShow = m_mirror.Find("Label").GetComponent<UILabel>();
            }
            else
            {
                m_mirror.gameObject.SetActive(false);
                m_defender.gameObject.SetActive(true);
                m_defendMirrorBuffNum = m_defender.Find("MirrorIcon/CurNum").GetComponent<UILabel>();
                m_defendBuffNum = m_defender.Find("DefenderIcon/CurNum").GetComponent<UILabel>();
            }
            m_isDefender = data.m_isDefender;
        }
        UpdateShowData(data);
    }
    /// <summary>
    /// Each buff ID in data is a row ID in CfgacKingBattleBuyBuff. In that row, floor is the
    /// current stack, coin and coinType give the cost of one, and oneKeyBuyCoin and
    /// oneKeyBuyCoinType give the cost of buying all. When the own row is missing, the labels and
    /// flags for that side keep their previous values.
    /// </summary>
    void UpdateShowData(KingWarWorldPanelLogic.KingWarBuffData data)
    {
        if (data == null)
            return;
        int selfBuffID = 0;
        Database.CfgacKingBattleBuyBuff cfg = null;
        Database.Cfgbuff buffCfg = null;
        if (data.m_isDefender)
        {
            cfg = Database.CfgacKingBattleBuyBuff.Get((int)data.m_defenderbuff);
            if (cfg != null)
            {
                m_selfBuffNum.text = "x" + cfg.floor;
                m_lastNumShow.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.kingBattle_BUFF_bug), Defender_Max_Buff_Num - cfg.floor, Defender_Max_Buff_Num);
                m_selfOneCost.text = cfg.coin.ToString();
                // The cost type is mapped to a wealth item ID, and the Main backpack count of that
                // item is compared with the price. For example, 40 held against a coin of 50 gives
                // false.
                m_oneEnough = Goods.BackpackInfoManager.GetItemNum(PackageType.Main, (int)RoleDefine.GetWealthTypeOfUseType(cfg.coinType), true) >= cfg.coin;
                m_selfAllCost.text = cfg.oneKeyBuyCoin.ToString();
                m_allEnough = Goods.BackpackInfoManager.GetItemNum(PackageType.Main, (int)RoleDefine.GetWealthTypeOfUseType(cfg.oneKeyBuyCoinType), true) >= cfg.oneKeyBuyCoin;
                buffCfg = Database.Cfgbuff.Get(cfg.buffID);
                m_selfDesc.text = buffCfg.BuffDescribe;

                // The same cfg variable is reused for the mirror row, so from here on it no longer
                // describes the defender's own buff.
                cfg = Database.CfgacKingBattleBuyBuff.Get((int)data.m_mirrorBuff);
                // An empty string is shown when the mirror ID has no config row; the price labels
                // are then left unchanged.
                m_defendMirrorBuffNum.text = cfg == null ? "" : "x" + cfg.floor;
                if (cfg != null)
                {
                    m_mirrorLastNumShow.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.kingBattle_BUFF_bug), Defender_Max_Buff_Num - cfg.floor, Defender_Max_Buff_Num);
                    m_mirrorOneCost.text = cfg.coin.ToString();
                    m_oneMirrorEnough = Goods.BackpackInfoManager.GetItemNum(PackageType.Main, (int)RoleDefine.GetWealthTypeOfUseType(cfg.coinType), true) >= cfg.coin;
                    m_mirrorAllCost.text = cfg.oneKeyBuyCoin.ToString();
                    m_allMirrorEnough = Goods.BackpackInfoManager.GetItemNum(PackageType.Main, (int)RoleDefine.GetWealthTypeOfUseType(cfg.oneKeyBuyCoinType), true) >= cfg.oneKeyBuyCoin;
                    buffCfg = Database.Cfgbuff.Get(cfg.buffID);
                    m_mirrorDesc.text = buffCfg.BuffDescribe;
                }
                // selfBuffID is set only when the own row was found. Otherwise it stays 0, and the
                // later button check looks up ID 0.
                selfBuffID = (int)data.m_defenderbuff;
                
            }
        }
        else
        {
            cfg = Database.CfgacKingBattleBuyBuff.Get((int)data.m_attackBuff);
            if (cfg != null)
            {
                m_selfBuffNum.text = "x" + cfg.floor;
                m_lastNumShow.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.kingBattle_BUFF_bug), Attack_Max_Buff_Num - cfg.floor, Attack_Max_Buff_Num);
                m_selfOneCost.text = cfg.coin.ToString();
                m_oneEnough = Goods.BackpackInfoManager.GetItemNum(PackageType.Main, (int)RoleDefine.GetWealthTypeOfUseType(cfg.coinType), true) >= cfg.coin;
                m_selfAllCost.text = cfg.oneKeyBuyCoin.ToString();
                m_allEnough = Goods.BackpackInfoManager.GetItemNum(PackageType.Main, (int)RoleDefine.GetWealthTypeOfUseType(cfg.oneKeyBuyCoinType), true) >= cfg.oneKeyBuyCoin;
                buffCfg = Database.Cfgbuff.Get(cfg.buffID);
                m_selfDesc.text = buffCfg.BuffDescribe;

                // In attacker mode, the defender and mirror stack counts are shown for information
                // only; no prices or flags are computed for them.
                cfg = Database.CfgacKingBattleBuyBuff.Get((int)data.m_defenderbuff);
                m_defendBuffNum.text = cfg == null ? "" : "x" + cfg.floor;

                cfg = Database.CfgacKingBattleBuyBuff.Get((int)data.m_mirrorBuff);
                m_defendMirrorBuffNum.text = cfg == null ? "" : "x" + cfg.floor;

                selfBuffID = (int)data.m_attackBuff;
                
            }
        }
        // Refreshed on every update so the self-purchase handlers send the defender or attacker
        // message that matches the latest data.
        m_isDefender = data.m_isDefender;
        // A row whose nextCfgID is -1 has no further level, so both self buttons are greyed and
        // their colliders are disabled, which keeps clicks from reaching the handlers. Any other
        // row, or no row at all, re-enables them.
        cfg = Database.CfgacKingBattleBuyBuff.Get(selfBuffID);
        if (cfg != null && cfg.nextCfgID == -1){
            m_self.Find("BuyOne").GetComponent<BoxCollider>().enabled = false;
            m_self.Find("BuyOne").GetComponent<UISprite>().color = Color.gray;
            m_self.Find("BuyAll").GetComponent<BoxCollider>().enabled = false;
            m_self.Find("BuyAll").GetComponent<UISprite>().color = Color.gray;
        }else{
            m_self.Find("BuyOne").GetComponent<BoxCollider>().enabled = true;
            m_self.Find("BuyOne").GetComponent<UISprite>().color = Color.white;
            m_self.Find("BuyAll").GetComponent<BoxCollider>().enabled = true;
            m_self.Find("BuyAll").GetComponent<UISprite>().color = Color.white;
        }
        // Mirror buttons are only updated for defenders, since the Mirror section is hidden for
        // attackers.
        if (m_isDefender)
        {
            cfg = Database.CfgacKingBattleBuyBuff.Get((int)data.m_mirrorBuff);
            if (cfg != null && cfg.nextCfgID == -1)
            {
                m_mirror.Find("BuyOne").GetComponent<BoxCollider>().enabled = false;
                m_mirror.Find("BuyOne").GetComponent<UISprite>().color = Color.gray;
                m_mirror.Find("BuyAll").GetComponent<BoxCollider>().enabled = false;
                m_mirror.Find("BuyAll").GetComponent<UISprite>().color = Color.gray;
            }
            else
            {
                m_mirror.Find("BuyOne").GetComponent<BoxCollider>().enabled = true;
                m_mirror.Find("BuyOne").GetComponent<UISprite>().color = Color.white;
                m_mirror.Find("BuyAll").GetComponent<BoxCollider>().enabled = true;
                m_mirror.Find("BuyAll").GetComponent<UISprite>().color = Color.white;
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
    /// <summary>
    /// Removes the handler added in OnUIResLoaded so a destroyed panel is not redrawn. The removal
    /// is guarded by the PanelLogicManager singleton existing.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if(Singleton<PanelLogicManager>.Instance!=null)
            Singleton<KingWarWorldPanelLogic>.Instance.updateKingBuffData -= UpdateShowData;
    }

    void OnClick_Close(GameObject go)
    {
        EventSound.play(EventSound.Sound.close_show);        
        Close();
    }
    /// <summary>
    /// Sends a message carrying no fields. Neither the displayed counts nor the flags change here;
    /// the display changes only when UpdateShowData runs again. When the cached flag is false, a
    /// low-priority system prompt and a failure sound are shown instead.
    /// </summary>
    void OnClick_BuyOneForSelf(GameObject go)
    {
        if (m_oneEnough)
        {
            if (m_isDefender)
            {
                Network.Messages.U2GS_KingBattleBuyDeffenderBuff msg = new Network.Messages.U2GS_KingBattleBuyDeffenderBuff();
                Networker.Instance.SendMessage(msg);
            }
            else
            {
                Network.Messages.U2GS_KingBattleBuyAttackerBuff msg = new Network.Messages.U2GS_KingBattleBuyAttackerBuff();
                Networker.Instance.SendMessage(msg);
            }
            EventSound.play(EventSound.Sound.purchase);
        }else{
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.redEnvelope_DiamondNotEnough), null, null, 0, MsgPriority.Low, true, true);
            EventSound.play(EventSound.Sound.failed_show);
        }
    }
    /// <summary>
    /// Same flow as the single purchase, but it checks m_allEnough and sends the one-key variant of
    /// the role's message.
    /// </summary>
    void OnClick_BuyAllForSelf(GameObject go)
    {
        if (m_allEnough)
        {
            if (m_isDefender)
            {
                Network.Messages.U2GS_KingBattleBuyDeffenderBuffOneKey msg = new Network.Messages.U2GS_KingBattleBuyDeffenderBuffOneKey();
                Networker.Instance.SendMessage(msg);
            }
            else
            {
                Network.Messages.U2GS_KingBattleBuyAttackerBuffOneKey msg = new Network.Messages.U2GS_KingBattleBuyAttackerBuffOneKey();
                Networker.Instance.SendMessage(msg);
            }
            EventSound.play(EventSound.Sound.purchase);
        }else{
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.redEnvelope_DiamondNotEnough), null, null, 0, MsgPriority.Low, true, true);
            EventSound.play(EventSound.Sound.failed_show);
        }
    }

    /// <summary>
    /// Mirror purchases exist only on the defender's Mirror section, so no role check is needed
    /// here. Affordability comes from m_oneMirrorEnough, which was computed from the mirror row's
    /// cost.
    /// </summary>
    void OnClick_BuyOneForMirror(GameObject go)
    {
        if (m_oneMirrorEnough)
        {
            Network.Messages.U2GS_KingBattleBuyMirrorBuff msg = new Network.Messages.U2GS_KingBattleBuyMirrorBuff();
            Networker.Instance.SendMessage(msg);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.redEnvelope_DiamondNotEnough), null, null, 0, MsgPriority.Low, true, true);
            EventSound.play(EventSound.Sound.failed_show);
        }
    }
    /// <summary>
    /// One-key mirror purchase, gated by m_allMirrorEnough, which was computed from the mirror
    /// row's oneKeyBuyCoin and oneKeyBuyCoinType.
    /// </summary>
    void OnClick_BuyAllForMirror(GameObject go)
    {
        if (m_allMirrorEnough)
        {
            Network.Messages.U2GS_KingBattleBuyMirrorBuffOneKey msg = new Network.Messages.U2GS_KingBattleBuyMirrorBuffOneKey();
            Networker.Instance.SendMessage(msg);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.redEnvelope_DiamondNotEnough), null, null, 0, MsgPriority.Low, true, true);
            EventSound.play(EventSound.Sound.failed_show);
        }
    }
}
