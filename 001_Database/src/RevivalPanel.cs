/*
 * Shows the death screen and sends revive requests to the server. Open reuses or opens the single
 * panel and calls SetMode, which decodes the server's revive type into three flags and starts the
 * countdown clock. In normal mode SetMode also arranges the camp, paid and exit buttons; in battle
 * mode it shows only a countdown. OnUpdate closes the panel once the local player is alive;
 * otherwise it runs CountDown, which sends an automatic revive when the clock expires, if the
 * cooldown option is allowed. The player-revived signal subscribed in OnStart also closes the
 * panel, and OnPreDestroy unsubscribes it.
 */
using UnityEngine;
using Common;
using Locale;
using Network;
using Goods;
using Common.CommonHelper;
using Network.Messages;

public class RevivalPanel : UIScene
{
    private Transform tempTran;

    public static RevivalPanel Open(bool bBattleMode = false)
    {
        RevivalPanel revivalPanel = UIManager.Instance.FindUISceneByType<RevivalPanel>();
        // An existing panel is reactivated instead of reopened. SetMode runs in both cases, so
        // every Open recomputes the flags, the timer and the buttons.
        if (null == revivalPanel)
        {
            revivalPanel = UIManager.Instance.OpenScene<RevivalPanel>("UI/Panel/RevivalPanel/RevivalPanel", false, true);
        }
        else
        {
            revivalPanel.gameObject.SetActive(true);
        }

        if (null != revivalPanel)
        {
            revivalPanel.SetMode(bBattleMode);
        }

        return revivalPanel;
    }

    public static void Close()
    {
        RevivalPanel revivalPanel = UIManager.Instance.FindUISceneByType<RevivalPanel>(false);
        if (null != revivalPanel)
        {
            UIManager.Instance.CloseScene(revivalPanel);            
        }
    }

    public static void SetPanelActive(bool active)
    {
        RevivalPanel revivalPanel = UIManager.Instance.FindUISceneByType<RevivalPanel>();
        if (null != revivalPanel)
        {
            // Toggles the whole root object, not just the NormalMode or BattleMode child.
            revivalPanel.tempTran.gameObject.SetActive(active);
        }
    }

    public override UISceneType sceneType
    {
        get
        {
            return UISceneType.Normal;
        }
    }

    protected override void OnUIResLoaded()
    {
        // rootTransform is cached here because InitPanelObjs and the static SetPanelActive reach
        // the children through tempTran.
        tempTran = rootTransform;

        InitPanelObjs();
    }

    protected override void OnStart()
    {
        isCampsiteReviva = false;
        isCDCampsiteReviva = false;
        isNowReviva = false;

        revivaCDTime = 0;
        // The exit button starts hidden; only ShowBothBtn turns it on.
        SureExitButton.SetActive(false);
        InitPanelObjFuncs();

        InitFont();
    }

    /// <summary>
    /// revivaType works as a bit set: 1 allows camp revive, 2 allows camp revive after the
    /// cooldown, and 4 allows paid instant revive. For example, 5 = 1 + 4 enables camp and instant.
    /// Values above 7 set no flag.
    /// </summary>
    private void InitRevivaStyle(uint revivaType)
    {
        switch (revivaType)
        {
            case 0:
                //外面不可能会传过来0
                break;
            case 1:
                isCampsiteReviva = true;
                break;
            case 2:
                isCDCampsiteReviva = true;
                break;
            case 3:
                isCampsiteReviva = true;
                isCDCampsiteReviva = true;
                break;
            case 4:
                isNowReviva = true;
                break;
            case 5:
                isCampsiteReviva = true;
                isNowReviva = true;
                break;
            case 6:
                isCDCampsiteReviva = true;
                isNowReviva = true;
                break;
            case 7:
                isCampsiteReviva = true;
                isCDCampsiteReviva = true;
                isNowReviva = true;
                break;
        }
    }

    public override void OnUpdate()
    {
        //针对一些奇怪的情况处理
        PelnoTra.Scene scene = WorldState.activeScene;
        if (null != scene)
        { 
            PelnoTra.LocalPlayer localPlayer = scene.GetLocalPlayer();            
            // Closes the panel as soon as the active scene's local player is alive, whatever
            // revived them.
            if (null != localPlayer && false == localPlayer.IsDead())
            {
                UIManager.Instance.CloseScene(this);
            }
        }

        CountDown();
    }

    protected override void OnPreDestroy()
    {
        // Pairs with the += in InitPanelObjFuncs.
        Game.Sig.player.slot_PlayerRevived -= OnPlayerRevived;
    }
    
    void InitPanelObjs()
    {
        m_normalMode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode");
        m_battleMode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/BattleMode");

        m_battleCountDown = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/BattleMode/CountDown");

        m_normalCountDownText = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton/CountDown");
        m_normalText = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton/Text");
        m_sureButton = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/SureButton");
        m_staticLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/Bg/StaticLabel");

        m_sureButton2 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/SureButton2");
        m_sureButton2Obj = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/SureButton2/SureButton2");
        m_sureButton2_Text = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton2/Text");
        m_sureButton2_Sprite = UIHelps.GetComponentInChild<UISprite>(tempTran, "Anchor/Offset/NormalMode/SureButton2/Sprite");
        m_sureButton2_CostText = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton2/CostText");
        m_autoReviveText = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/Bg/AutoReviveText");
        m_ReviveCount = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/count");

        if (null != m_sureButton)
        {
            // Copies the prefab's button positions into the shared statics, replacing their
            // initial values, so ShowBothBtn can restore them after centring a button.
            ms_btn1Pos = m_sureButton.transform.localPosition;
        }
        if (null != m_sureButton2)
        {
            ms_btn2Pos = m_sureButton2.transform.localPosition;
        }

        SureExitButton = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/SureExitButton");
    }

    void InitPanelObjFuncs()
    {
        Game.Sig.player.slot_PlayerRevived += OnPlayerRevived;

        UIEventListener.Get(m_sureButton).onClick += OnClickRevival;

        UIEventListener.Get(SureExitButton).onClick += ActivityPanel.OnClickLeaveCopyMap;
    }

    void InitFont()
    {
        SetLabel(m_normalText, TextManager.GetText_S(TextDef.revive_tips_camp), Color.white);
        SetLabel(m_sureButton2_Text, TextManager.GetText_S(TextDef.revive_tips_now), Color.white);

        Database.Cfgmapsetting mapsetting = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
        GameSettingData.PlayerDeadAndReviveData revivaData = Singleton<GameSettingData>.Instance.playerReviveData;
        // Remaining revives are shown only on maps with fuhuotype 1 and a positive limit: a limit
        // of 5 with 2 used shows 3.
        if (mapsetting.fuhuotype == 1 && mapsetting.resurrection_times > 0)
        {
            SetLabel(m_ReviveCount, string.Format(TextManager.GetText_S(TextDef.reborn_count), mapsetting.resurrection_times - revivaData.m_conut), Color.black);
        }
    }

    public void SetMode(bool bBattleMode)
    {
        isBattleMode = bBattleMode;

        // SetTime must run before SetInstantReviveBtn, which lays out the buttons from the flags
        // SetTime sets.
        SetTime(isBattleMode);

        m_normalMode.SetActive(!bBattleMode);
        m_battleMode.SetActive(bBattleMode);

        // Only one countdown label is active per mode, and CountDown writes to it only in battle
        // mode.
        m_activeCountDown = bBattleMode ? m_battleCountDown : m_normalCountDownText;
        m_activeCountDown.gameObject.SetActive(true);

        SetInstantReviveBtn(bBattleMode);
    }

    void SetTime(bool bBattleMode)
    {
        // The flags are reset first so that an earlier revive type does not carry over when the
        // panel is reused.
        isCampsiteReviva = false;
        isCDCampsiteReviva = false;
        isNowReviva = false;

        GameSettingData.PlayerDeadAndReviveData pdrData = Singleton<GameSettingData>.Instance.playerReviveData;
        if (null != pdrData)
        {
            InitRevivaStyle(pdrData.m_revivaType);
        }
        revivaCDTime  = GetReviveTime();

        // m_endTime is the game-time second at which the cooldown ends: Time.time 100.7 truncates
        // to 100, and a cooldown of 20 gives 120.
        SetEndTime((int)revivaCDTime);


        if (true == bBattleMode)
        {
            if (Database.MapUtil.MapIsGuildPVP(Database.Cfgmapsetting.Get(WorldState.activeScene.mapId)))
            {
                int revivalTime = 0;

                if (revivalTime > 0)
                {
                    revivaCDTime = revivalTime;
                }
            }

            // Both branches start a fresh clock of revivaCDTime.
            m_autoReviveCounter = new Clocks((int)revivaCDTime);
            m_autoReviveCounter.SetAlarm();
        }
        else
        {
            m_autoReviveCounter = new Clocks((int)revivaCDTime);
            m_autoReviveCounter.SetAlarm();
        }

        // The countdown and the automatic revive run only when the revive type includes the
        // cooldown camp option (bit 2).
        m_toCountDown = isCDCampsiteReviva;
     
    }

    void SetEndTime(int addEndTime)
    {
        m_endTime = (int)Time.time;
        m_endTime = m_endTime + addEndTime;
    }

    void ShowTips()
    {
    }
    
    void CountDown()
    {
        if (false == m_toCountDown)
        {
            return;
        }
        
        // Whole seconds left until m_endTime, used by the battle-mode label. The value is not
        // floored, so it can go below zero.
        m_curCount = m_endTime - (int)Time.time;

        if (true == m_toCountDown && null != m_autoReviveCounter)
        {
            // When the clock expires, one type-3 revive request is sent. Clearing m_toCountDown
            // stops further requests and, through the early return, further label updates.
            if (true == m_autoReviveCounter.OverTime())
            {
                //如果是副本复活自动倒计时，则自动调用复活
                CDCampsiteEndReviva();

                m_toCountDown = false;
            }
        }

        if (null != m_autoReviveCounter)
        {
            // Remaining time is the cooldown minus the clock's Interval, floored at 0: 20 and 7
            // give 13.
            int tmpNum = (int)revivaCDTime - (int)m_autoReviveCounter.Interval;
            if (tmpNum < 0)
            {
                tmpNum = 0;
            }

            SetLabel(m_autoReviveText, string.Format("{0} {1}", TextManager.GetText_S(TextDef.revive_auto_countDown), tmpNum.ToString()), Color.white);
        }

        if (null != m_activeCountDown && true == isBattleMode)
        {
            m_activeCountDown.text = string.Format(TextManager.GetText_S(TextDef.common_PlayerRevival), m_curCount);
        }
    }

    /// <summary>
    /// The camp revive button sends revive type 1. The panel is closed by the revive signal or by
    /// OnUpdate, not here.
    /// </summary>
    void OnClickRevival(GameObject go)
    {
        LogToFile("RequestRevive ...");

        U2GS_RequestRevive msg = new U2GS_RequestRevive();

        msg.m_reviveType = 1u;

        Networker.Instance.SendMessage(msg);
        Networker.Instance.Reflush();
    }

    void CDCampsiteEndReviva()
    {
        U2GS_RequestRevive msg = new U2GS_RequestRevive();

        msg.m_reviveType = 3u;

        Networker.Instance.SendMessage(msg);
        Networker.Instance.Reflush();
    }

    void OnClickTips(GameObject go)
    {
        int clickId = -1;
        bool isJump = true;
        // The button name must parse as an integer. Cases 1, 2 and 4 open the matching screen when
        // its menu is active; case 3 only suppresses the prompt; any other number shows the
        // inactive-system prompt.
        if (int.TryParse(go.name, out clickId))
        {
            switch (clickId)
            {
                case 1:
                    if (MainMenuPanel.IsMenuActive(TMenuType.EquipRefining))
                    {
                        isJump = false;
                        PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfo_Panel.PlayerInfoPanel.PageType.Intensify, PlayerInfo_Panel.RoleIntensify.IntensifyPage.Refining);
                    }
                    break;
                case 2:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
                    {
                        isJump = false;
                        MountAndPet.RidePetPanel.Open();
                    }
                    break;
                case 3:
                    if (MainMenuPanel.IsMenuActive(TMenuType.TransformP)) isJump = false;
                    break;
                case 4:
                    if (MainMenuPanel.IsMenuActive(TMenuType.EquipInlayGem))
                    {
                        isJump = false;
                        PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfo_Panel.PlayerInfoPanel.PageType.Intensify, PlayerInfo_Panel.RoleIntensify.IntensifyPage.InlayGem);
                    }
                    break;
                default:
                    break;
            }
            if (isJump)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                    MsgType.SystemPrompt,
                    TextManager.GetText_S(TextDef.system_is_inactive)
                    );
            }
        }
    }

    void OnPlayerRevived(PelnoTra.Player player)
    {
        if (null != player && player.IsLocalPlayer())
        {
            Close();
        }
    }



    int GetReviveTime()
    {
        GameSettingData.PlayerDeadAndReviveData pdrData = Singleton<GameSettingData>.Instance.playerReviveData;

        if (null != pdrData)
        {
            return (int)pdrData.m_normalReviveCDTime;
        }

        // Falls back to 23 when the settings hold no revive data.
        return 23;
    }

    void SetInstantReviveBtn(bool isBattleMode)
    {
        // In battle mode there are no revive buttons, labels or cost to set up.
        if (isBattleMode)
        {
            return;
        }
        
        ShowBothBtn();

        PelnoTra.LocalPlayer lp = EntityHelps.GetLP();
        if (null != lp)
        {
            PelnoTra.Character.DeadInfo deadInfo = Singleton<GameSettingData>.Instance.deadInfo;
            if (null != deadInfo)
            {
                string killerName = string.Format(TextManager.GetText_S(TextDef.revive_staticLabel), UIHelps.GetUILabelColorStr(Database.Cfgserverstrings.Localize(deadInfo.m_killerName), Color.red));

                SetLabel(m_staticLabel, killerName, Color.white);
            }
            else
            {
                SetLabel(m_staticLabel, TextManager.GetText_S(TextDef.F_4), Color.white);
            }

            GameSettingData.PlayerDeadAndReviveData pdrData = Singleton<GameSettingData>.Instance.playerReviveData;

            if (null != pdrData)
            {
                // Removes any handler left from an earlier SetMode before attaching
                // SendRequestReviveCostMsg.
                UIEventListener.Get(m_sureButton2Obj).onClick = null;
                UIHelps.SetUIEventVoidDelegate(m_sureButton2Obj, SendRequestReviveCostMsg, true);

                UIResourPath.SetMoneyIcon(RoleDefine.GetWealthTypeOfUseType(pdrData.m_moneyType), m_sureButton2_Sprite);
                m_sureButton2_Sprite.gameObject.SetActive(false);
                m_sureButton2_Sprite.gameObject.SetActive(true);

                SetLabel(m_sureButton2_CostText, pdrData.m_value.ToString(), Color.white);
            }

            Database.Cfgmapsetting mapsetting = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            // The paid button loses its collider and turns grey once the map's revive limit is
            // used up: a limit of 3 with 3 used leaves 0.
            if (mapsetting.fuhuotype == 1 && mapsetting.resurrection_times >= 0)
            {
                if (mapsetting.resurrection_times - pdrData.m_conut <= 0)
                {
                    m_sureButton2Obj.transform.GetComponent<BoxCollider>().enabled = false;
                    m_sureButton2Obj.transform.GetComponent<UISprite>().color = Color.gray;
                }
            }

        }
    }

    void SetLabel(UILabel label, string msg ,Color color)
    {
        if (null != label)
        {
            label.text = UIHelps.GetUILabelColorStr(msg, color);
        }
    }

    /// <summary>
    /// Checks funds locally before sending revive type 2; when funds are short, only a prompt is
    /// shown and nothing is sent.
    /// </summary>
    void SendRequestReviveCostMsg(GameObject go)
    {
        LogToFile("RequestReviveCost ...");

        GameSettingData.PlayerDeadAndReviveData pdrData = Singleton<GameSettingData>.Instance.playerReviveData;
        if (null != pdrData)
        {
            int needMoney = (int)pdrData.m_value;

            PelnoTra.LocalPlayer playerInfo = WorldState.activeScene.GetLocalPlayer();
            int diamond = playerInfo.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
            int bindDiamond = playerInfo.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
            int gold = playerInfo.props.GetBaseProp<int>(RolebaseAttribute.Gold);

            string message = "";
            // 金币复活
            if (pdrData.m_moneyType == 100)
            {
                if (needMoney <= gold)
                {
                    U2GS_RequestRevive msg = new U2GS_RequestRevive();
                    msg.m_reviveType = 2u;
                    Networker.Instance.SendMessage(msg);
                    Networker.Instance.Reflush();
                }
                else
                {
                    message = TextManager.GetText_S(TextDef.fuhuo_message);
                    message = string.Format(message, needMoney);

                    Singleton<SinglePanelMgr>.Instance.MessagePanel(
                        MsgType.SystemPrompt,
                        message
                        );
                }
            }
            else
            {
                // A non-gold cost passes if either diamond balance covers it alone: a cost of 50
                // with 30 bound and 40 normal fails, although the two total 70.
                if (needMoney <= bindDiamond || needMoney <= diamond)
                {
                    U2GS_RequestRevive msg = new U2GS_RequestRevive();
                    msg.m_reviveType = 2u;
                    Networker.Instance.SendMessage(msg);
                    Networker.Instance.Reflush();
                }
                else
                {
                    message = TextManager.GetText_S(TextDef.fuhuo_message);
                    message = string.Format(message, needMoney);

                    Singleton<SinglePanelMgr>.Instance.MessagePanel(
                        MsgType.SystemPrompt,
                        message
                        );
                }
            }
        }
    }

    void ShowAutoReviveBtnOnly()
    {
        if (null != m_sureButton)
        {
            m_sureButton.SetActive(true);
            Vector3 pos = m_sureButton.transform.localPosition;
            pos.x = 0f;
            m_sureButton.transform.localPosition = pos;
        }
        
        if (null != m_sureButton2)
        {
            m_sureButton2.SetActive(false);
        }
    }

    /// <summary>
    /// Lays out the two revive buttons from the flags: when both options are allowed, they keep
    /// their saved positions; when only one is allowed, that button is centred; when neither is,
    /// both are hidden.
    /// </summary>
    void ShowBothBtn()
    {
        if (null == m_sureButton || null == m_sureButton2)
        {
            return;
        }

        if (true == isCampsiteReviva && true == isNowReviva)
        {
            m_sureButton.SetActive(true);
            m_sureButton.transform.localPosition = ms_btn1Pos;

            m_sureButton2.SetActive(true);
            m_sureButton2.transform.localPosition = ms_btn2Pos;

            return;
        }

        if (true == isCampsiteReviva && false == isNowReviva)
        {
            m_sureButton.SetActive(true);
            // Centres a copy of the shared static position, so later deaths keep the original layout.
            Vector3 pos = ms_btn1Pos;
            pos.x = 0f;
            m_sureButton.transform.localPosition = pos;

            m_sureButton2.SetActive(false);
           
            return;
        }

        if (false == isCampsiteReviva && true == isNowReviva)
        {
            m_sureButton.SetActive(false);

            m_sureButton2.SetActive(true);
            // Copies the shared static before changing x, so the saved position itself is not
            // altered.
            Vector3 pos = ms_btn2Pos;
            pos.x = 0f;
            m_sureButton2.transform.localPosition = pos;


            if (false == isCDCampsiteReviva)
            {
                //当次选项是立即复活，时间复活按钮特殊避让
                SureExitButton.SetActive(true);
                m_sureButton2.transform.localPosition = ms_btn2Pos;
            }
            return;
        }

        // With neither camp nor instant revive allowed, both buttons are hidden.
        m_sureButton.SetActive(false);

        m_sureButton2.SetActive(false);
    }

    void SetSureBtnClickable(bool click)
    {
        if (null != m_sureButton)
        {
            BoxCollider boxCollider = m_sureButton.GetComponent<BoxCollider>();
            if (null != boxCollider)
            {
                // Enables or disables clicks on the camp button through its collider, leaving the
                // button visible.
                boxCollider.enabled = click;
            }
        }
    }

    void LogToFile(string msg)
    {
        // Writes to the "RunningLog" channel of the shared ULogFile.
        ULogFile.sharedInstance.LogEx("RunningLog", msg);
    }

    const int msr_autoReviveCountTime = 30;

    Common.CommonHelper.Clocks m_autoReviveCounter;
    
    int m_curCount;

    int m_endTime;

    int revivaCDTime;

    /// <summary>
    /// Starts true, but SetTime overwrites it from the cooldown flag on every SetMode.
    /// </summary>
    bool m_toCountDown = true;

    /* 死亡时间内需要进行的操作 */
    // 如果死亡时间内，可以立即复活
    bool isNowReviva = false;
    // 如果死亡时间内，可以战场复活
    bool isCampsiteReviva = false;
    // 如果死亡时间内，可以CD之后进行战场复活
    bool isCDCampsiteReviva = false;

    // 奇怪的 是否是演武场模式
    bool isBattleMode = false;

    UILabel m_normalText;
    UILabel m_normalCountDownText;
    UILabel m_battleCountDown;
    UILabel m_activeCountDown;    // m_battleCountDown 或 m_normalCountDownText
    GameObject SureExitButton;
    UILabel m_staticLabel;    // 显示死亡后的1号文字提示

    GameObject m_sureButton;
    GameObject m_normalMode;
    GameObject m_battleMode;

    GameObject m_sureButton2;
    GameObject m_sureButton2Obj;
    UILabel m_sureButton2_Text;
    UISprite m_sureButton2_Sprite;
    UILabel m_sureButton2_CostText;
    UILabel m_autoReviveText;
    UILabel m_ReviveCount;
    

    /// <summary>
    /// These are static, so positions captured by one panel instance are shared with later
    /// instances.
    /// </summary>
    static Vector3 ms_btn1Pos = new Vector3(-120f, -94.5f, 0);
    static Vector3 ms_btn2Pos = new Vector3(122.5f, -94.5f, 0);
}
