/*
 * Shows a month-card panel built from server setting values: the card's begin time, its end time,
 * and one packed value whose upper 16 bits are the card level and lower 16 bits the days already
 * claimed. OnUIResLoaded subscribes to two setting signals, finds the widgets and calls
 * OnLevelChangedEx once, so the panel is filled before any signal arrives. OnPreDestroy removes
 * both handlers. Each refresh runs OnLevelChanged, then SetupLevel, then SetupReward, because the
 * rewards depend on m_level, m_day and m_daysPerLevel set in the earlier steps. Clicks send
 * network messages, and OnUpdate spins the 3D model and counts down the buy cooldown.
 */
using System;
using System.Collections.Generic;
using Network.Messages;
using UnityEngine;
using Locale;
using Database;
using Common;
using PelroTo;
using Welfare;

public class RechargeMonthCard : UIScene
{
    const string textureName = "Textures/UI/QianDao_bak";
    /// <summary>
    /// Cost table id sent in the purchase message. It is also the fallback id when Cfgcost.Get
    /// returns null.
    /// </summary>
    const int KMonthCardCostID = 1;
    /// <summary>
    /// 86400 seconds, used as the divisor that turns second spans into whole days.
    /// </summary>
    const int KSecPerDay = 24 * 60 * 60;
    /// <summary>
    /// Seconds the buy button stays locked after a confirmed purchase, and the divisor for the
    /// cooldown fill ratio.
    /// </summary>
    const float KBuyCD = 10f;
    #region varible
    UILabel    m_time;
    /// <summary>
    /// Card level, taken from the upper 16 bits of the packed setting. Zero means no card.
    /// </summary>
    int        m_level = 1;
    /// <summary>
    /// Position inside the current cycle, derived in SetupLevel from the remaining days. Zero means
    /// expired or less than one day left.
    /// </summary>
    int        m_day = 1;
    /// <summary>
    /// Days already claimed, taken from the lower 16 bits of the packed setting.
    /// </summary>
    int        m_process;
    uint       m_startTime;
    uint       m_endTime;
    /// <summary>
    /// Cycle length. It starts at 30 and is raised to m_process when that is larger. It is never
    /// lowered.
    /// </summary>
    int        m_daysPerLevel = 30;
    /// <summary>
    /// Buy cooldown seconds left. While this is above zero, OnClickBuy returns at once.
    /// </summary>
    float      m_cdTimer;
    Transform  m_buy;
    Transform  m_get;
    Transform  m_eff;//月卡图片
    UISprite   m_cd;
    /// <summary>
    /// Accumulated yaw in degrees for the spinning model.
    /// </summary>
    float      m_ry = 0;
    #endregion
    #region 功能

    public static void TipsEndTime(int remainday)
    {
    }

    /// <summary>
    /// Returns true when the level half of the packed value is zero. Otherwise it gives the same
    /// answer as RewardGetable.
    /// </summary>
    public static bool ShowVFX()
    {
        uint bits = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay), out bits);
        if (((bits >> 16) & 0xffff) == 0)
        {
            return true;
        }
        return RewardGetable();
    }

    /// <summary>
    /// Decides whether one more daily claim is open by comparing claimed days with the days that
    /// have passed in the card's full span.
    /// </summary>
    public static bool RewardGetable()
    {
        bool result = false; uint st = 0; uint et = 0; uint _bits = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardBeginTime), out st);
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardEndTime), out et);
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay), out _bits);
        uint level = (_bits >> 16) & 0xffff;
        int prec = (int)_bits & 0xffff;
        if (level == 0)
        {
            return false;
        }
        uint cur = (uint)GameTime.GetCurTime;
        // Total card length in whole days. For example, end minus begin of 30 × 86400 seconds
        // gives 30.
        uint start = (et - st) / KSecPerDay;
        if (cur > et)
        {
            // After expiry, a claim stays open until the claimed count reaches the full length.
            result = (prec < start);
        }
        else
        {
            // Before expiry, the whole days left plus the days claimed must stay below the total.
            // With a total of 30 and 25 days left, a claimed count of 4 gives 29 < 30 (open),
            // while 5 gives 30 (closed). This allows one claim per elapsed day.
            uint _remain = (et - cur) / KSecPerDay;
            result = ((prec + _remain) < start);
        }
        return result;
    }

    /// <summary>
    /// Wires the panel up after its resources load. Every lookup tolerates a missing child except
    /// where noted.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        UIManager.Instance.OpenCamera(Common.CameraType.CardScenceCamera);

        // Added here and removed in OnPreDestroy, so setting updates only reach a live panel.
        Game.Sig.Setting.slot_RecvSettingInfo += OnLevelChanged;
        Game.Sig.Setting.slot_RecvSettingInfoEX += OnLevelChangedEx;

        m_buy = rootTransform.FindChild("Buy");
        m_get = rootTransform.FindChild("Rewards/Get");
        
        if (m_buy)
        {
            // The CD sprite is optional. Without it the cooldown still counts down but is not
            // drawn.
            Transform t = m_buy.FindChild("CD");
            m_cd = t == null ? null : t.GetComponent<UISprite>();
            UIEventListener.Get(m_buy.gameObject).onClick = OnClickBuy;
            // With days left at 0, SetButton only applies the enabled style, which the buy button
            // always gets.
            SetButton(m_buy);
        }

        if (m_get)
        {
            UIEventListener.Get(m_get.gameObject).onClick = OnClickGet;
            SetButton(m_get);
        }

        Transform trans = rootTransform.FindChild("Time");
        m_time = trans == null ? null : trans.GetComponent<UILabel>();
        trans = rootTransform.FindChild("Scroll/Desc");
        UILabel _label = trans == null ? null : trans.GetComponent<UILabel>();
        if (_label) {
			string _labelstr = Locale.TextManager.GetText_S(TextDef.recharge_month_card_desc);
            _label.text = _labelstr;
        }
        // Passing the end-time type gets through OnLevelChangedEx's filter, so this call does the
        // first full refresh.
        OnLevelChangedEx(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardEndTime);
        InitBgPic();

        Transform _bakTran = transform.Find("bak");
        if (_bakTran != null)
        {
            _bakTran.gameObject.SetActive(false);
        }

    }

    protected override void OnPreDestroy()
    {
        // UIManager may already be gone during teardown, so the camera is closed only if it still
        // exists.
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.CardScenceCamera);
        }

        Game.Sig.Setting.slot_RecvSettingInfo -= OnLevelChanged;
        Game.Sig.Setting.slot_RecvSettingInfoEX -= OnLevelChangedEx;
    }

    void SetupUI()
    {
        OnLevelChanged();
        SetupReward();
    }

    void InitBgPic()
    {
        // The texture loads asynchronously. It is kept and recorded in m_dynaUsedTextures only if
        // a WelfarePanel is open with its monthCard set. Otherwise the loaded texture is unloaded
        // again.
        TextureLoader.AsyncLoadTexture(textureName, (retObject) =>
        {
            var _welfarRefer = UIManager.Instance.FindUISceneByType<WelfarePanel>();
            RechargeMonthCard panel = _welfarRefer == null ? null : _welfarRefer.monthCard;
            var _tex = retObject as Texture2D;
            if (panel != null)
            {
                UITexture monthCradTeuxrPic = rootTransform.FindChild("TextureBg").GetComponent<UITexture>();
                if (monthCradTeuxrPic != null && _tex != null)
                {
                    monthCradTeuxrPic.mainTexture = _tex;
                }
                m_dynaUsedTextures.Add(_tex);
                return;
            }
            TextureLoader.UnloadTexture(ref _tex);            
        });
        Transform trans = rootTransform.FindChild("Info/Anim");
        if (trans != null)
        {
            Transform _roleTransform = GameAssetsLoader.LoadModelFromFile("Prefab/card/sc_object_78");
            if (_roleTransform)
            {
                GameObject go = _roleTransform.gameObject;
                Vector3 toPos = new Vector3(500, -300, 7000);
                // The anchor's UI-camera position is mapped into 3D camera space, so the model
                // sits over the Info/Anim widget.
                toPos = Common.CommonHelper.UIHelps.GetPositionFromUICameraTo3DCamera(trans.position);
                // Moves the model and all its children to the UIRole layer.
                ModifyModelLayer(go.transform, LayerMask.NameToLayer("UIRole"));
                go.name = "effect";
                _roleTransform.parent = trans;
                _roleTransform.position = toPos;
                _roleTransform.localScale = Vector3.one;
                _roleTransform.localRotation = Quaternion.identity;

                // Once m_eff is set, OnUpdate starts rotating it.
                m_eff = _roleTransform;
            }

        }
    }

    /// <summary>
    /// Sets the layer depth-first on the node and every descendant. A null node stops that branch.
    /// </summary>
    void ModifyModelLayer(Transform trans, int layer)
    {
        if (trans != null)
        {
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; ++i)
            {
                ModifyModelLayer(trans.GetChild(i), layer);
            }
        }
    }

    /// <summary>
    /// Handles typed setting signals. Only the three card values and the hide flag cause a rebuild,
    /// and all other types are ignored. The welfare daily info is updated before the panel is
    /// redrawn.
    /// </summary>
    void OnLevelChangedEx(GameSettingData.GameSettingType type)
    {
        if (type == GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay
        ||  type == GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardBeginTime
        ||  type == GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardEndTime
        ||  type == GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_MonWelfare)
        {
            ULogFile.sharedInstance.Log("RMC_OnLevelChangedEx " + type);
            Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.MonthCard, 0);
            SetupUI();
        }
         
    }

    /// <summary>
    /// Reloads the begin and end times into fields and unpacks the packed value. For example,
    /// 0x0002000A gives level 2 and 10 claimed days.
    /// </summary>
    void OnLevelChanged()
    {
        uint bits = 0;

        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardBeginTime), out m_startTime);
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardEndTime), out m_endTime);
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)(GameSettingData.GameSettingType.PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay), out bits);

        m_level = (int)(bits >> 16);
        m_process = (int)(bits & 0x0000ffff);
        SetupLevel();
    }

    void SetupLevel()
    {
        // Widening the cycle keeps the bar fill at or below 1. For example, 35 claimed days shows
        // 35/35.
        if(m_process > m_daysPerLevel)
        {
            m_daysPerLevel = m_process;
        }

        Transform trans = rootTransform.FindChild("Level/LVFrom");
        UILabel label = trans == null ? null : trans.GetComponent<UILabel>();
        if(label)
        {
            label.text = m_level + Locale.TextManager.GetText_S(TextDef.level);
        }
        trans = rootTransform.FindChild("Level/LVTo");
        label = trans == null ? null : trans.GetComponent<UILabel>();
        if(label)
        {
            label.text = (m_level + 1) + Locale.TextManager.GetText_S(TextDef.level);
        }
        trans = rootTransform.FindChild("Level/Progress/Val");
        label = trans == null ? null : trans.GetComponent<UILabel>();
        if(label)
        {
            label.text = m_process + "/" + m_daysPerLevel;
        }
        trans = rootTransform.FindChild("Level/Progress/Bar");
        UISprite bar = trans == null ? null : trans.GetComponent<UISprite>();
        if(bar)
        {
            bar.fillAmount = (m_process+0f) / (m_daysPerLevel + 0f);
        }
        trans = rootTransform.FindChild("Time");
        label = trans == null ? null : trans.GetComponent<UILabel>();

        int cur = (int)GameTime.GetCurTime;
    // Whole days until the end time, rounded down. For example, 10.5 days left gives 10. An end
    // time already past gives a negative value, which is clamped to 0 on the next line.
    int remainday = (int)(m_endTime - cur) / KSecPerDay;

    remainday = remainday >= 0 ? remainday : 0;
    if (remainday > 0)
        {
            // Turns the remaining days into a day within the cycle. With a 30-day cycle, 25 days
            // left gives 5, 30 gives 30, and 45 gives 15.
            m_day = (m_daysPerLevel - (remainday % m_daysPerLevel));
    }
        else
        {
            m_day = 0;
    }
    ULogFile.sharedInstance.Log("cur = " + cur + " endTime = " +m_endTime+
        " remainday = " +remainday + " remainHour = " + ((m_endTime - m_startTime)%KSecPerDay)/3600);

    if (label)
        {
        string timestr = "";
        // A card with no whole day left shows the timeout text. Otherwise the remaining-day count
        // is formatted into the end-time text. The label is hidden entirely at level 0.
        if (remainday == 0 && m_level > 0)
        {
            timestr = Locale.TextManager.GetText_S(TextDef.recharge_monthcard_reward_timeout);
        }
        else
        {
            timestr = Locale.TextManager.GetText_S(TextDef.recharge_reward_monthcard_end_time);
            timestr = string.Format(timestr,remainday);
        }
        label.gameObject.SetActive(m_level > 0);
        label.text = timestr;
    }

    // True means the buy button is shown: either there is no card, or the cycle is fully claimed
    // and RewardGetable reports nothing open.
    bool _getable = (m_level == 0 || (m_process == m_daysPerLevel && !RewardGetable()));
        m_get.gameObject.SetActive(!_getable);
m_get.parent.FindChild("Geted").gameObject.SetActive(!_getable);
        m_buy.gameObject.SetActive(_getable);
        // Both buttons are restyled. For the claim button, SetButton's own RewardGetable check
        // decides its final visibility and that of Geted.
        foreach(var button in new Transform[]{m_get,m_buy})
        {
            trans = button;
            SetButton(trans,m_daysPerLevel,remainday);
        }
    }

    /// <summary>
    /// Buy is always styled as enabled. Claim is enabled only when RewardGetable is true. A
    /// disabled button gets its collider and button color switched off, and its sprite and label
    /// turn gray.
    /// </summary>
    void SetButton(Transform trans,int days = 0,int remainday = 0)
    {
        if (days > 0)
        {
            remainday = remainday % days;
        }
        if(trans)
        {
            bool status = false;
            if ((m_buy == trans))
            {
                status = true;
            }
            else
            {
                status = RewardGetable();
            }

            UIButtonColor button = trans.GetComponent<UIButtonColor>();
            if(button)
            {
                button.enabled = status;
            }
            BoxCollider collider = trans.GetComponent<BoxCollider>();
            if(collider)
            {
                collider.enabled = status;
            }
            UISprite sprite = trans.GetComponent<UISprite>();
            if (sprite)
            {
                sprite.color = status ? Color.white : Color.gray;
            }
            // Expects a Text child under every button passed in.
            UILabel label = trans.FindChild("Text").GetComponent<UILabel>();
            if(label)
            {
                label.color = status ? Color.white : Color.gray;
            }
            // The claim button is hidden when nothing is claimable. Geted is shown in its place
            // only if a card is owned.
            if (m_get == trans)
            {
                bool _selfStatus = (!status && (m_level > 0));
                trans.gameObject.SetActive(status);
                Transform _geted = trans.parent.FindChild("Geted");
                if (_geted)
                {
                    _geted.gameObject.SetActive(_selfStatus);
                }
            }
        }
    }

    void SetupReward()
    {   
        // Level 0 previews the level 1 configuration, so a player without a card still sees the
        // rewards.
        CfgMonthCard monthCard = CfgMonthCard.Get(m_level == 0 ? 1 : m_level);
        if(monthCard != null)
        {
            int _totalvalue = 0;
            Transform trans = rootTransform.FindChild("Info/FirstDay/Desc");
            UILabel label = trans == null ? null : trans.GetComponent<UILabel>();
            //第一天补差价
            CfgMonthCard.Reward[] reards = monthCard.GetReward(1);
            Cfgitem _item = Cfgitem.GetFromDict(reards[0].id);
            if (label != null && _item != null)
            {
                var _val = _item.useParam2 * reards[0].param;
                _totalvalue += ( _val);
                label.text =  _val + Locale.TextManager.GetText_S(TextDef.role_diamond);
            }

            trans = rootTransform.FindChild("Info/OtherDay/Desc");
            label = trans == null ? null : trans.GetComponent<UILabel>();
            //其余天
            reards = monthCard.GetReward(2);
            _item = Cfgitem.GetFromDict(reards[0].id);
            if (label != null && _item != null)
            {

                var _val = _item.useParam2 * reards[0].param;
                label.text =  _val+ Locale.TextManager.GetText_S(TextDef.role_diamond);
                // The other-day value counts for each remaining day of the cycle. For example, 100
                // on day one, 10 per other day and 30 days gives 100 + 29 × 10 = 390.
                _totalvalue += (_val * (m_daysPerLevel - 1));
            }

            trans = rootTransform.FindChild("Info/Total/Desc");
            label = trans == null ? null : trans.GetComponent<UILabel>();
            //总领取
            if (label != null)
            {
                label.text = string.Format(Locale.TextManager.GetText_S(TextDef.total_reward_diamond), _totalvalue);
            }

            // An owned card with m_day 0 shows the last day of the cycle. Otherwise the list shows
            // the rewards for m_day.
            int daytmp = ((m_level > 0 && m_day == 0) ? m_daysPerLevel : m_day);
            reards =  monthCard.GetReward(daytmp); 
            trans = rootTransform.FindChild("Rewards/List/Grid");
            int index = 0;
			int _carrer = (int)WorldState.activeScene.GetLocalPlayer().GetProp_Career(); 			
            if(trans != null && reards != null)
            {
                
                for(int i=0;i<reards.Length;++i)
                {
					// A reward whose career field is 0 applies to everyone. Any other value must
					// match the local player's career.
					if (reards[i].carrer == 0 || reards[i].carrer == _carrer)
					{
						Cfgitem item = null;
						Cfgequipment equip = null;
						// Ids below 30000 are looked up as items, and all others as equipment.
						bool isItem = reards[i].id < 30000;
						if (isItem)
						{
							item = Cfgitem.GetFromDict(reards[i].id);
						}
						else
						{
							equip = Cfgequipment.GetFromDict(reards[i].id);
						}
						GoodGrid grid = null;
						// Existing grid children are reused by index, and new ones are created
						// only past the current child count. The index counts only the rewards
						// that pass the career filter.
						if (trans.childCount > index)
						{
							grid = trans.GetChild(index).GetComponent<GoodGrid>();
							if (isItem)
							{
								grid.Set(item, reards[i].param);
							}
							else
							{
								grid.Set(equip, reards[i].param);
							}
							grid.name = reards[i].id.ToString();
						}
						else
						{
							if (isItem)
							{
								grid = GoodGrid.Create(item, reards[i].param);
							}
							else
							{
								grid = GoodGrid.Create(equip, reards[i].param);
							}
							grid.name = reards[i].id.ToString();
							Transform t = grid.transform;
							t.parent = trans;
							t.localPosition = Vector3.zero;
							t.localRotation = Quaternion.identity;
							t.localScale = Vector3.one;
							grid.gameObject.layer = trans.gameObject.layer;
						}
						grid.SetEffect("VFX/ui/g_37");
						++index;
					}
                }
            }

            // After the grid is refilled, it is repositioned and the scroll view is reset to the
            // start.
            UIGrid grid_ = trans.GetComponent<UIGrid>();
            UIScrollView view = trans.parent.GetComponent<UIScrollView>();
            if(grid_)
            {
                grid_.repositionNow = true;
            }
            if(view)
            {
                view.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Always sends the claim request. If less than one day remains and m_day is 0, it also opens a
    /// renewal dialog whose confirm button sends the same purchase message as OnClickBuy, but
    /// without starting the cooldown.
    /// </summary>
    void OnClickGet(GameObject go)
    {
        U2GS_MonthCardGettingEvent msg = new U2GS_MonthCardGettingEvent();
        msg.m_type = (uint)EventType.NextDayMonthFree;
        Network.Networker.Instance.SendMessage(msg);
        if (((int)m_endTime - (int)GameTime.GetCurTime) < KSecPerDay && m_day == 0)
        {
            ButtonInformation buttonInformation = new ButtonInformation();
            ButtonInformation buttonInformationCancel = new ButtonInformation();
            buttonInformationCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            buttonInformation.buttonName = Locale.TextManager.GetText_S(TextDef.characters_countdown1);
            buttonInformation.buttonDelegate = (p)=>{
                var _cost2 = Cfgcost.Get(KMonthCardCostID);
                var _msg = new U2GS_Buy4System();
                _msg.m_costID = (uint)(_cost2 == null ? KMonthCardCostID : _cost2.id);
                _msg.m_number = 1;
                Network.Networker.Instance.SendMessage(_msg);
            }; 
            string text = Locale.TextManager.GetText_S(TextDef.recharge_activity_monthcard_end_time);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, buttonInformation, buttonInformationCancel);

        }
    }

    /// <summary>
    /// Ignored while the cooldown runs. It compares the configured diamond cost with the player's
    /// diamonds, treating a missing cost entry as 0, and opens either a purchase confirmation or a
    /// recharge prompt.
    /// </summary>
    void OnClickBuy(GameObject go)
    {
        ULogFile.sharedInstance.Log("RMC_OnClickBuy ");
        if (m_cdTimer > 0)
        {
            return;
        }
        PelnoTra.LocalPlayer _player = WorldState.activeScene.GetLocalPlayer();
        var _cost = Cfgcost.Get(KMonthCardCostID);
        var _need = _cost == null ? 0 : _cost.diamond;
        var _diamond = _player.props.GetBaseProp<int>(RolebaseAttribute.Diamond);

        ButtonInformation buttonInformation = new ButtonInformation();
        ButtonInformation buttonInformationCancel = new ButtonInformation();
        buttonInformationCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        string text = "";
        if (_need <= _diamond)
        {
            
            buttonInformation.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            buttonInformation.buttonDelegate = (p) =>
            {
                // The cooldown starts only when the player confirms, not when the dialog opens.
                m_cdTimer = KBuyCD;
                var _msg = new U2GS_Buy4System();
                _msg.m_costID = (uint)(_cost == null ? KMonthCardCostID : _cost.id);
                _msg.m_number = 1;
                Network.Networker.Instance.SendMessage(_msg);
                ULogFile.sharedInstance.Log("RMC_U2GS_Buy4System "); 
            };
			text = Locale.TextManager.GetText_S(TextDef.recharge_monthcard_buy_confirm);
            text = string.Format(text,_need);
        }
        else
        {
            buttonInformation.buttonName = Locale.TextManager.GetText_S(TextDef.recharge);
            buttonInformation.buttonDelegate = (p) =>
            {
                // Not enough diamonds: confirming opens a cash recharge instead of buying.
                RechargeData.RequstBuy("", TRechargeType.cash, true);//充值
            };
			text = Locale.TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
            text = string.Format(text, _need);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, buttonInformation, buttonInformationCancel);
        
    }

    #endregion
    public override void OnUpdate()
    {
        if (m_eff != null)
        {
            // Spins the model at 20 degrees per second around Y.
            m_ry += (Time.deltaTime*20);
            m_eff.localRotation = Quaternion.Euler(new Vector3(0,m_ry,0));
        }

        if (m_cdTimer > 0)
        {
            m_cdTimer -= Time.deltaTime;
            if (m_cdTimer <= 0)
            {
                // When the timer crosses zero, the fill is cleared instead of being set to a
                // negative ratio.
                if (m_cd != null)
                {
                    m_cd.fillAmount = 0;
                }
                return;
            }
            // Fill shows the fraction of the cooldown still left. For example, 7.5 seconds left
            // gives 0.75.
            float _val = m_cdTimer / KBuyCD;
            if (m_cd != null)
            {
                m_cd.fillAmount = _val;
            }
        }
    }
}
