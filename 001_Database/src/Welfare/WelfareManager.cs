/*
 * Tracks the list of welfare reward entries and decides for each whether it is hidden, greyed,
 * shown, or shown with an attention effect. Each entry in m_dailyInfo pairs a WelfareType and an
 * integer param with a check delegate: AddDailyInfo stores or replaces an entry, ChangeDailyInfo
 * re-runs its delegate, and SortAndUpdate re-sorts the list and pushes the result to open panels.
 * Server messages bound in Initialize, and changes to local-player attributes, fill the shared
 * state that the delegates read: sign-in slots, operator activities, level rewards, seven-day
 * missions and daily recharge. Initialize must run before messages arrive, and Uninitialize
 * unbinds them and clears the cached data.
 */
using PelnoTra;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using Database;
using UI;
using Common;
using Game;
using Locale;
using static Common.Utils;
using UnityEngine;
using Daily;
using OperationActivity;

namespace Welfare
{
    /// <summary>
    /// Reached through Singleton&lt;WelfareManager&gt;.Instance, as the class itself does in
    /// IsShowWelfare and RefreshOperatorAct, so every caller shares one entry list and one set of
    /// cached server data.
    /// </summary>
    public class WelfareManager : Singleton<WelfareManager>
    {
        /// <summary>
        /// Registers or refreshes an entry keyed by type and param. A match is replaced by a new
        /// WelfareInfo built from the given delegate, otherwise one is appended, and then the list
        /// is re-sorted and the panels refreshed. RechargeDay and a null delegate are refused with
        /// null, so callers must null-check the result, as the operator-activity handler does.
        /// </summary>
        public WelfareInfo AddDailyInfo(WelfareType type, CheckIsValid check, int param = 0)
        {
            if (type == WelfareType.RechargeDay)
            {
                return null;
            }
            if (check == null)
            {
                return null;
            }
            WelfareInfo info = null;
            // The scan stops at the first match, so at most one entry per type/param pair is kept.
            // Calling twice, as InitOtherInfo does on login and again on sign-in data, replaces
            // the entry rather than duplicating it.
            for (int i = 0; i < m_dailyInfo.Count; ++i)
            {
                if (m_dailyInfo[i].type == type && m_dailyInfo[i].param == param)
                {
                    m_dailyInfo[i] = new WelfareInfo(type, check, param);
                    info = m_dailyInfo[i];
                    break;
                }
            }
            if (info == null)
            {
                info = new WelfareInfo(type, check, param);
                m_dailyInfo.Add(info);
            }
            SortAndUpdate(info);
            return info;
        }

        /// <summary>
        /// Re-runs the stored delegate of the entry matching type and param and stores its show
        /// type; nothing happens when no entry matches. For RechargeDay it returns right after
        /// storing, which skips the re-sort, the panel update and the red-point mark that the other
        /// types get.
        /// </summary>
        public void ChangeDailyInfo(WelfareType type, int param = 0)
        {
            for (int i = 0; i < m_dailyInfo.Count; ++i)
            {
                if (m_dailyInfo[i].type == type && m_dailyInfo[i].param == param)
                {
                    m_dailyInfo[i].showType = m_dailyInfo[i].ckeckDel(type, param);
                    if (type == WelfareType.RechargeDay)
                    {
                        return;
                    }
                    SortAndUpdate(m_dailyInfo[i]);
                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Welfare);
                    break;
                }
            }
        }

        /// <summary>
        /// Sorts ascending by sortId using a subtraction comparer. It then passes the changed entry
        /// to an open NewWelfarePanel and recomputes the combined effect flag for the activity
        /// panel inside MainPanel; both panels are optional and are skipped when absent.
        /// </summary>
        void SortAndUpdate(WelfareInfo info)
        {
            m_dailyInfo.Sort((x, y) => { return x.sortId - y.sortId; });
            NewWelfarePanel welfare = Common.UIManager.Instance.FindUISceneByType<NewWelfarePanel>();
            if (welfare != null)
            {
                welfare.ChangeCheckState(info);
            }

            bool vfx = GetAllVfxState();
            MainPanel pie = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
            ActivityPanel actPanel = (pie == null) ? null : pie.m_activity;
            if (actPanel != null)
            {
                actPanel.SetWelfareState(vfx);
            }
        }

        /// <summary>
        /// Returns true when the welfare menu is active and some entry would be both shown and
        /// asking for the effect. The GoddessRes and GloryPraise red points are also consulted, but
        /// only inside the loop, so with an empty list the result is false.
        /// </summary>
        public bool GetAllVfxState()
        {
            if (!MainMenuPanel.IsMenuActive(TMenuType.Welfare))
            {
                return false;
            }
            for (int i = 0; i < m_dailyInfo.Count; ++i)
            {
                if (IsShowWelfare(m_dailyInfo[i]) && m_dailyInfo[i].needVfx &&
                    m_dailyInfo[i].showType == WelfareShowType.ShowAndVfx)
                {
                    return true;
                }
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.GoddessRes))
                {
                    return true;
                }
                if (Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.GloryPraise))
                {
                    return true;
                }
            }
            return false;
        }
        //剩余经验是否达到了上限的1/2
        public bool IsLeaveExpHalfFull()
        {
            // With no active scene or local player the method answers true. Otherwise it compares
            // the stored meditation exp with the level's OffLineExpFreeAll cap as a float ratio:
            // 600 of 1000 gives 0.6 and true, while 499 of 1000 gives false.
            if(WorldState.activeScene == null || WorldState.activeScene.GetLocalPlayer() == null)
            {
                return true;
            }
            int lv = WorldState.activeScene.GetLocalPlayer().GetProp_Level();
            int expAdd = GameUtil.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.PriProp_MeditationExp);
            int max = CfgindexFunction.Get(lv).OffLineExpFreeAll;
            return (float)expAdd/ max >= 0.5f;
        }
        /// <summary>
        /// Looks only at the first entry of the given type, whatever its param. For operator
        /// activities, which have one entry per exchange type, the answer therefore reflects
        /// whichever such entry comes first in sort order.
        /// </summary>
        public bool IsWlfareOpen(WelfareType type)
        {
            WelfareInfo info = m_dailyInfo.Find(o => o.type == type);
            return (info == null) ? false : IsShowWelfare(info);
        }

        /// <summary>
        /// An entry is shown when its menu open conditions hold and its show type is not NoShow.
        /// Three types add a further requirement: seven-day sign-in needs at least one seven-day
        /// slot filled, leaved exp needs the half-full test, and resource refind needs
        /// TransformManager to allow retrieval.
        /// </summary>
        bool IsShowWelfare(WelfareInfo info)
        {
            bool valid = false;
            valid = MainMenuPanel.IsMenuActive(info.openconditions, info.parameter) && info.showType != WelfareShowType.NoShow;
            switch (info.type)
            {
                case WelfareType.SevenDay:
                    valid = valid && Singleton<WelfareManager>.Instance.NeedShowSevenDay();
                    break;
                case WelfareType.LeavedExp:
                    valid = valid && IsLeaveExpHalfFull();
                    break;
                case WelfareType.GoddessRefindRes:
                    valid = valid && Singleton<TransformManager>.Instance.RetrieveResAble();
                    break;
            }
            return valid;
        }

        /// <summary>
        /// Each listed message type is routed to the matching OnNetMessage overload. The attribute
        /// slot lets AttributeChange refresh entries when local player properties change.
        /// </summary>
        public override void Initialize()
        {
            m_msgReg = new NetMessageReg(
                   NetMessageReg.Bind<GS2U_SignIn>(OnNetMessage),
                 NetMessageReg.Bind<EveryDaySignIn>(OnNetMessage),
                 NetMessageReg.Bind<SevenDaySignIn>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_BindPhoneResult>(OnNetMessage),
                 NetMessageReg.Bind<BindPhoneAwardGet>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_SyncServerTime>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_OperateAct_Exchange>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_WorldLevel>(OnNetMessage),
                 NetMessageReg.Bind<PlayerLevelReward>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_ReceivePlayerLevelRewardResult>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_SevenMissionDataList>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_SevenMissionDataUpdate>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_LotteryForTowerBeginTimeEndTime>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_MoneyTreeAck>(OnNetMessage),
                 NetMessageReg.Bind<GS2U_EveryDayGetPower_Sync>(OnNetMessage)
                 );

            Game.Sig.property.slot_AttributeChange_int += AttributeChange;
        }

        /// <summary>
        /// Releases the message bindings once, unsubscribes the attribute slot, then clears data
        /// through UninitializeData, so a later Initialize starts from empty lists.
        /// </summary>
        public override void Uninitialize()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            Game.Sig.property.slot_AttributeChange_int -= AttributeChange;
            UninitializeData();
        }
        public UInt64 LeavedExp;
        /// <summary>
        /// Adds the entries that need no sign-in data. The sign-in handler calls InitOtherInfo
        /// again, which does no harm because AddDailyInfo replaces entries by type and param.
        /// </summary>
        public void EnterToLoginInitData()
        {
            InitOtherInfo();
        }


        /// <summary>
        /// Resetting isInitRechargeDay lets the next AddDailyRecharge re-read the day and register
        /// its daily timer again. The level reward fields go back to null, so CanLevelReward
        /// reloads its configs and RefreshOperatorAct asks the server for the received list again.
        /// </summary>
        public void UninitializeData()
        {
            ClearCheckInfos();
            m_dailyInfo.Clear();
            isInitRechargeDay = false;
            m_signinAwardModel.Clear();
            m_levelRewardList = null;
            m_levelRewardAll = null;
        }

        // 体恤操作获得对应的活动信息
        public GS2U_OperateAct_Exchange GetOptActInfo(int id)
        {
            if (m_operatorActivity != null)
            {
                return m_operatorActivity.Find(o => o.m_exchangeID == id);
            }
            return null;
        }

        // 体恤操作获得对应的活动类型
        public List<GS2U_OperateAct_Exchange> GetOptActsInfo(int type)
        {
            // Builds a new list on each call, holding every stored activity whose exchange type
            // equals type, in arrival order; an empty list means none match.
            List<GS2U_OperateAct_Exchange> infos = new List<GS2U_OperateAct_Exchange>();
            for (int i = 0; i < m_operatorActivity.Count; i++)
            {
                if (m_operatorActivity[i].m_exchangeType == type)
                    infos.Add(m_operatorActivity[i]);
            }
            return infos;
        }

        /// <summary>
        /// Drops every operator-activity entry whose param matches a stored exchange type and
        /// empties the activity list before asking the server to resend, so the
        /// GS2U_OperateAct_Exchange replies rebuild both from scratch. It also requests seven-day
        /// mission data, and requests level reward data only while none has been received.
        /// </summary>
        public void RefreshOperatorAct()
        {
            for (int i = 0; i < m_operatorActivity.Count; i++)
            {
                // RemoveAll runs the predicate immediately, while i still holds this pass's value,
                // so each pass removes the entries for the i-th activity's exchange type.
                m_dailyInfo.RemoveAll(o => o.type == WelfareType.OperatorActivity && o.param == m_operatorActivity[i].m_exchangeType);
            }
            m_operatorActivity.Clear();
            U2GS_OperateExchangeRefresh msg = new U2GS_OperateExchangeRefresh();
            Networker.Instance.SendMessage(msg);
            U2GS_QuerySevenMissionData msgNew = new U2GS_QuerySevenMissionData();
            Networker.Instance.SendMessage(msgNew);
            if (Singleton<WelfareManager>.Instance.LevelRewardList == null)
            {
                PlayerLevelReward initMsg = new PlayerLevelReward();
                Networker.Instance.SendMessage(initMsg);
            }
        }

        /// <summary>
        /// Notice text in the name, content and title is run through Cfgserverstrings.ParseNotice
        /// before the message is stored, and the activity joins the entry for its exchange type.
        /// Several activities of the same type share that one entry, whose name ends up as the
        /// title of the latest one.
        /// </summary>
        void OnNetMessage(GS2U_OperateAct_Exchange msg)
        {
            msg.m_name = Cfgserverstrings.ParseNotice(msg.m_name);
            msg.m_content = Cfgserverstrings.ParseNotice(msg.m_content);
            msg.m_title = Cfgserverstrings.ParseNotice(msg.m_title);
            m_operatorActivity.Add(msg);
            WelfareInfo info = AddDailyInfo(WelfareType.OperatorActivity, CanOperatorActivity, msg.m_exchangeType);
            if (info != null)
            {
                info.name = msg.m_title;
            }
        }

        /// <summary>
        /// Fills the sign-in slots and creates the every-day and mobile-bind entries when their
        /// sign types are present. It then registers a callback with GameTime under a "4:00:00"
        /// setting; that callback moves the every-day slot, and the first seven-day slot still in
        /// UnCheck, to Check.
        /// </summary>
        void OnNetMessage(GS2U_SignIn msg)
        {
            InitOtherInfo();
            if (msg != null && msg.m_info_list != null)
            {
                for (int i = 0; i < msg.m_info_list.Count; ++i)
                {
                    // Each info is stored at the index given by its sign type, so the nine-slot
                    // array is addressed directly by sign type, and a later info with the same
                    // type overwrites an earlier one.
                    m_checkInInfo[msg.m_info_list[i].m_signType] = msg.m_info_list[i];
                }

                bool haveSignin = false, haveMobbileBind = false;
                // The flags make sure each entry is added once per message, even if its sign type
                // appears several times.
                for (int i = 0; i < msg.m_info_list.Count; ++i)
                {
                    if (!haveSignin && msg.m_info_list[i].m_signType == 0)
                    {
                        haveSignin = true;
                        AddDailyInfo(WelfareType.EveryDay, CanCheckEveryDay);
                    }
                    if (!haveMobbileBind && msg.m_info_list[i].m_signType == (int)CheckType.MobileBind)
                    {
                        haveMobbileBind = true;
                        AddDailyInfo(WelfareType.MobileBind, CanBindMobile);
                    }
                }

                Action bindSevenState = delegate()
                {
                    ChangeCheckState((int)CheckType.EveryDay, CheckState.Check);
                    // GetSevenDayCheckState returns 0 when no seven-day slot is in UnCheck, and 0
                    // is taken here to mean there is nothing more to change.
                    int index = GetSevenDayCheckState(CheckState.UnCheck);
                    if (index != 0)
                    {
                        ChangeCheckState(index, CheckState.Check);
                    }
                };
                GameTime.AddFunc(ActionType.CheckIn, msg.m_time, bindSevenState, "4:00:00");
            }

            // Sent whether or not the message carried any sign-in data.
            U2GS_QuerySevenMissionData msgNew = new U2GS_QuerySevenMissionData();
            Networker.Instance.SendMessage(msgNew);
        }

        void OnNetMessage(EveryDaySignIn msg)
        {
            ChangeCheckState((int)CheckType.EveryDay, CheckState.Checked);
        }

        void OnNetMessage(SevenDaySignIn msg)
        {
            // m_dayCount is used directly as the slot index, so it has to fall inside the
            // nine-slot array.
            ChangeCheckState(msg.m_dayCount, CheckState.Checked);
        }

        void InitOtherInfo()
        {
            AddFriendsLottery();
            AddMonthCard();
            AddResUpdateReward();
            AddDailyRecharge();
            AddGrowGift();

            AddDailyInfo(WelfareType.OnlineReward, CanOnlineReward);
            AddDailyInfo(WelfareType.GoddessRefindRes, CanRefindRes);
            AddDailyInfo(WelfareType.MoneyTree, CanShowMoneyTreeTarget);
            AddDailyInfo(WelfareType.FoodsGet, CanShowFoodsGets);
            AddVipCard();
            AddGloryPraise();
        }

        WelfareShowType CanRefindRes(WelfareType type, int param = 0)
        {
            if (!Singleton<TransformManager>.Instance.RetrieveResAble())
            {
                // The entry stays visible in both cases; only the effect depends on whether
                // TransformManager allows retrieval.
                return WelfareShowType.ShowNoVfx;
            }
            return WelfareShowType.ShowAndVfx;

        }
        #region 每日登录相关
        /// <summary>
        /// Updates a slot only when it exists and its state actually changes, so a repeated message
        /// shows no second prompt. A move to Checked shows the success prompt. The every-day index
        /// refreshes the EveryDay entry, and any other index refreshes SevenDay.
        /// </summary>
        void ChangeCheckState(int index, CheckState state)
        {
            if(m_checkInInfo != null && m_checkInInfo[index] != null && m_checkInInfo[index].m_signState != (byte)state)
            {
                m_checkInInfo[index].m_signState = (byte)state;
                if(state == CheckState.Checked)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_chickinSuccess), null, null);
                }
                if(index  == (int)CheckType.EveryDay)
                {
                    ChangeDailyInfo(WelfareType.EveryDay);
                }
                else
                {
                    ChangeDailyInfo(WelfareType.SevenDay);
                }
            }
        }
        /// <summary>
        /// Nulls each slot in place and keeps the array itself, so the checks that test
        /// m_checkInInfo for null still see an array.
        /// </summary>
        void ClearCheckInfos()
        {
            for (int i = 0; i < m_checkInInfo.Length; ++i)
            {
                m_checkInInfo[i] = null;
            }
        }

        /// <summary>
        /// Scans SevenDayOne through SevenDaySeven inclusive and returns the first slot in the
        /// given state, or 0 when none matches.
        /// </summary>
        int GetSevenDayCheckState(CheckState state)
        {
            if (m_checkInInfo != null)
            {
                for (int i = (int)CheckType.SevenDayOne, len = (int)CheckType.SevenDaySeven; i <= len; ++i)
                {
                    if (m_checkInInfo[i] != null && m_checkInInfo[i].m_signState == (byte)state)
                    {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// True as soon as any seven-day slot has been filled by sign-in data, whatever its state.
        /// </summary>
        public bool NeedShowSevenDay()
        {
            if (m_checkInInfo != null)
            {
                for (int i = (int)CheckType.SevenDayOne, len = (int)CheckType.SevenDaySeven; i <= len; ++i)
                {
                    if (m_checkInInfo[i] != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 添加福利项
        public void AddFriendsLottery()
        {
            AddDailyInfo(WelfareType.FriedsLottery, CanFriendsLottery);
        }

        public void AddGrowGift()
        {
            AddDailyInfo(WelfareType.GrowGift, CanGetGrowGift);
        }

        public void AddMonthCard()
        {
            AddDailyInfo(WelfareType.MonthCard, CanMonthCard);
        }

        public void AddResUpdateReward()
        {
            AddDailyInfo(WelfareType.ResUpdate, CanResUpdateReward);
        }
        public void AddVipCard()
        {
            AddDailyInfo(WelfareType.VIPCard, CanVipCard);
        }
        public void AddGloryPraise()
        {
            AddDailyInfo(WelfareType.GloryPraise, CanGloryPraise);
        }
        #endregion
        #region 可领取判定
        /// <summary>
        /// Gives the effect when any seven-day slot is still UnCheck. With no such slot, or no
        /// slots at all, the entry is greyed.
        /// </summary>
        WelfareShowType CanCheckSevenDay(WelfareType type, int param = 0)
        {
            if (m_checkInInfo != null)
            {
                for (int i = (int)CheckType.SevenDayOne, len = (int)CheckType.SevenDaySeven; i <= len; ++i)
                {
                    if (m_checkInInfo[i] != null && m_checkInInfo[i].m_signState == (byte)CheckState.UnCheck)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }
            }
            return WelfareShowType.GrayShow;
        }

        /// <summary>
        /// The sign state from NewEveryDayPanel decides first: CanSign gives the effect and
        /// ReplenishSign gives a plain show. Otherwise this month's cumulative awards are checked
        /// against the PriProp_DailySignInReward bitmask, and the entry is greyed when props are
        /// missing.
        /// </summary>
        WelfareShowType CanCheckEveryDay(WelfareType type, int param = 0)
        {
            WelfareShowType ret = WelfareShowType.GrayShow;
            RolePropertyComponent propertyLocal = LPersistentData.props;
            if (propertyLocal != null)
            {
                int dailySignin = propertyLocal.GetBaseProp<Int32>(RolebaseAttribute.PriProp_DailySignIn);
                int dailySigninRewards = propertyLocal.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignInReward);
                int signininDay, addSignInDay;
                NewEveryDayPanel.SignState state = NewEveryDayPanel.GetSignState(dailySignin, out signininDay, out addSignInDay);
                if (state == NewEveryDayPanel.SignState.CanSign)
                {
                    ret = WelfareShowType.ShowAndVfx;
                    return ret;
                }
                if (state == NewEveryDayPanel.SignState.ReplenishSign)
                {
                    ret = WelfareShowType.ShowNoVfx;
                    return ret;
                }

                List<Cfgmonthly_signinaward> awards = Cfgmonthly_signinaward.GetByMonth(GameTime.GetCurDateTime.Month);
                if (awards != null)
                {
                    for (int i = 0; i < awards.Count; ++i)
                    {
                        Cfgmonthly_signinaward data = awards[i];
                        // Bit total-1 of the reward mask marks the award for total sign-in days as
                        // taken. For example, total 7, eight days signed and a mask of 0x3F leave
                        // bit 6 clear, so that award is open and the effect is shown.
                        if (data != null && data.total > 0 && signininDay >= data.total && ((dailySigninRewards >> (data.total - 1)) & 1) == 0)
                        {
                            ret = WelfareShowType.ShowAndVfx;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Both Checked and UnCheck give the effect; any other state, or a missing slot, gives
        /// grey.
        /// </summary>
        WelfareShowType CanBindMobile(WelfareType type, int param = 0)
        {
            if (m_checkInInfo != null)
            {
                int index = (int)CheckType.MobileBind;
                if (m_checkInInfo[index] != null)
                {
                    if (m_checkInInfo[index].m_signState == (byte)CheckState.Checked ||
                        m_checkInInfo[index].m_signState == (byte)CheckState.UnCheck)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }
            }
            return WelfareShowType.GrayShow;
        }

        WelfareShowType CanFriendsLottery(WelfareType type, int param = 0)
        {
            // When the server setting flag is off the entry is hidden; otherwise any lucky coins
            // left give the effect.
            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673607u))
            {
                return WelfareShowType.NoShow;
            }
            if (Singleton<LuckyCoinLogic>.Instance.luckyCoinNum > 0)
            {
                return WelfareShowType.ShowAndVfx;
            }
            return WelfareShowType.GrayShow;
        }

        WelfareShowType CanGetGrowGift(WelfareType type, int param = 0)
        {
            // Hidden when its server setting flag is off. The packed value read under key 25014
            // holds received-gift bits in its low 16 bits and the purchase state in its high 16.
            // For example, 0x00010005 has a purchase state of 1, with gifts 1 and 3 received.
            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673630u))
            {
                return WelfareShowType.NoShow;
            }
            uint growState = 0;
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((UInt16)25014, out growState);
            UInt16 giftState = (UInt16)(growState & 0xffff);
            UInt16 purchaseState = (UInt16)(growState >> 16);
            // While the purchase state is 0 the entry shows the effect regardless of gifts.
            if(purchaseState == 0)
            {
                return WelfareShowType.ShowAndVfx;
            }
            Cfgkoreangift[] gifts = Cfgkoreangift.GetAll();
            RolePropertyComponent propertyLocal = LPersistentData.props;
            if (gifts != null && propertyLocal != null)
            {
                int lv = propertyLocal.GetBaseProp<int>(RolebaseAttribute.Level);
                for (int i = 0; i < gifts.Length; ++ i)
                {
                    // Any gift whose level requirement the player meets and that is not yet
                    // received gives the effect.
                    if (gifts[i].lv <= lv)
                    {
                        if(!IsGiftReceived(giftState, gifts[i].id))
                        {
                            return WelfareShowType.ShowAndVfx;
                        }
                    }
                }
            }
            return WelfareShowType.GrayShow;
        }

        /// <summary>
        /// Gift ids start at 1, so gift n is stored in bit n-1; ids of 0 or below count as not
        /// received.
        /// </summary>
        bool IsGiftReceived(UInt16 giftState, int giftId)
        {
            int index = giftId - 1;
            return (index >= 0 && ((giftState >> index) & 1) > 0);
        }

        WelfareShowType CanMonthCard(WelfareType type, int param = 0)
        {
            // Here a true flag hides the entry, the reverse of the friends lottery and grow gift
            // checks. Otherwise RechargeMonthCard.ShowVFX decides whether the effect is added.
            if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673612u))
            {
                return WelfareShowType.NoShow;
            }
            bool open = RechargeMonthCard.ShowVFX();
            if (!open)
            {
                return WelfareShowType.ShowNoVfx;
            }
            return WelfareShowType.ShowAndVfx;
        }

        WelfareShowType CanResUpdateReward(WelfareType type, int param = 0)
        {
            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673610u))
            {
                return WelfareShowType.NoShow;
            }
            // While some rewards remain, the entry shows, with the effect only when one can be
            // taken now. Once all rewards are taken the entry is greyed.
            bool open = ResUpdateReward.Getable();
            if (!ResUpdateReward.IsAllGeted())
            {
                if (!open)
                {
                    return WelfareShowType.ShowNoVfx;
                }
                return WelfareShowType.ShowAndVfx;
            }
            return WelfareShowType.GrayShow;
        }
        WelfareShowType CanShowSevenDayTarget(WelfareType type, int param = 0)
        {
            // Hidden when no mission list has arrived or its day count is past 7. A mission that
            // has reached its max but is not finished gives the effect. When every mission is
            // finished, including the case of an empty list, the entry is greyed.
            if (m_GS2U_SevenMissionDataList == null || m_GS2U_SevenMissionDataList.m_days > 7)
            {
                return WelfareShowType.NoShow;
            }
            int finishedCount = 0;
            for (int i = 0; i < m_GS2U_SevenMissionDataList.m_lists.Count; i++)
            {
                if (!m_GS2U_SevenMissionDataList.m_lists[i].m_isFinish && m_GS2U_SevenMissionDataList.m_lists[i].m_number >= m_GS2U_SevenMissionDataList.m_lists[i].m_max)
                {
                    return WelfareShowType.ShowAndVfx;
                }
                if (m_GS2U_SevenMissionDataList.m_lists[i].m_isFinish)
                {
                    finishedCount++;
                }
            }
            if (finishedCount >= m_GS2U_SevenMissionDataList.m_lists.Count) 
            {
                return WelfareShowType.GrayShow;
            }
            return WelfareShowType.ShowNoVfx;
        }

        WelfareShowType CanShowMoneyTreeTarget(WelfareType type, int param = 0)
        {
            // Gives the effect when the daily counter for lucky draw items, read with argument 1,
            // is 0 or below, and a plain show otherwise.
            if (Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.LuckyDrawItemNum, 1) <= 0)
            {
                return WelfareShowType.ShowAndVfx;
            }
            else
            {
                return WelfareShowType.ShowNoVfx;
            }
        }
        WelfareShowType CanShowFoodsGets(WelfareType type, int param = 0)
        {
            // IsCanGetsFoods returns false, so this check gives ShowNoVfx in every case.
            if (!IsCanGetsFoods())
            {
                return WelfareShowType.ShowNoVfx;
            }
            return WelfareShowType.ShowAndVfx;
        }

        WelfareShowType CanUpdateSevenDayTarget(WelfareType type, int param = 0)
        {
            // The mission update handler installs this check in place of the list-based one, so
            // after an update the entry reflects only the single mission in the latest update
            // message.
            if (!m_GS2U_SevenMissionDataUpdate.m_isFinish && (m_GS2U_SevenMissionDataUpdate.m_number >= m_GS2U_SevenMissionDataUpdate.m_max))
            {
                return WelfareShowType.ShowAndVfx;
            }
            return WelfareShowType.ShowNoVfx;

        }

        /// <summary>
        /// param is the exchange type. The entry is hidden when no activity of that type is stored.
        /// It shows the effect when at least one such activity lies within its start and end times,
        /// both bounds inclusive; the current time is narrowed to UInt32 for the comparison.
        /// </summary>
        WelfareShowType CanOperatorActivity(WelfareType type, int param = 0)
        {
            bool show = false, ret = false;
            UInt32 curtime = (UInt32)GameTime.GetCurTime;
            for (int i = 0; i < m_operatorActivity.Count; i++)
            {
                if (m_operatorActivity[i].m_exchangeType == param)
                {
                    show = true;
                    ret |= (curtime >= m_operatorActivity[i].m_startTime && curtime <= m_operatorActivity[i].m_endTime);
                }
            }
            if (!show)
            {
                return WelfareShowType.NoShow;
            }
            if (!ret)
            {
                return WelfareShowType.ShowNoVfx;
            }
            else
            {
                return WelfareShowType.ShowAndVfx;
            }
        }

        /// <summary>
        /// Bit id-1 of PriProp_OnLineReward marks a reward as taken. An untaken reward whose time
        /// is below the online time gives the effect: with times 300, 600 and 1800, online time 700
        /// and mask 1, reward 2 is open, so the effect is shown. With no untaken rewards, or no
        /// configs at all, the entry is greyed.
        /// </summary>
        WelfareShowType CanOnlineReward(WelfareType type, int param = 0)
        {
            int onlineTime = 0;
            UInt64 onLineReward = 0;
            UInt64 step = 1;
            bool allTaken = true;
            if (LPersistentData.props != null)
            {
                onlineTime = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_OnLineTime);
                onLineReward = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_OnLineReward);
            }
            Cfgonline_reward[] rewards = Cfgonline_reward.GetAll();
            if (rewards != null)
            {
                for (int i = 0; i < rewards.Length; ++i)
                {
                    Cfgonline_reward reward = rewards[i];
                    if (reward != null)
                    {
                        if ((onLineReward & (step << (reward.id - 1))) == 0)
                        {
                            allTaken = false;
                            if (reward.time < onlineTime)
                            {
                                return WelfareShowType.ShowAndVfx;
                            }
                        }
                    }
                }
            }
            if (allTaken)
            {
                return WelfareShowType.GrayShow;
            }
            return WelfareShowType.ShowNoVfx;
        }

        /// <summary>
        /// The config is loaded once into m_levelRewardAll. Each config id is a level, and any
        /// level at or below the player's that is missing from the received list gives the effect.
        /// Without props the level counts as 0.
        /// </summary>
        WelfareShowType CanLevelReward(WelfareType type, int param = 0)
        {
            if (m_levelRewardAll == null)
            {
                m_levelRewardAll = Cfglevel_reward.GetAll();
            }
            int lv = 0;
            if (LPersistentData.props != null)
            {
                lv = LPersistentData.props.GetBaseProp<Int32>(RolebaseAttribute.Level);
            }
            for (int i = 0; m_levelRewardAll != null && i < m_levelRewardAll.Length; ++i)
            {
                int rewardLv = m_levelRewardAll[i].id;
                if (lv >= rewardLv)
                {
                    bool has = false;
                    for (int j = 0; m_levelRewardList != null && j < m_levelRewardList.Count; ++j)
                    {
                        if (m_levelRewardList[j] == rewardLv)
                        {
                            has = true;
                            break;
                        }
                    }
                    if (!has)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }
            }
            return WelfareShowType.GrayShow;
        }

        WelfareShowType CanVipCard(WelfareType type, int param = 0)
        {
            // Never shows the effect; the server setting flag only decides between a plain show
            // and hidden.
            if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673669u))
            {
                return WelfareShowType.ShowNoVfx;
            }
            return WelfareShowType.NoShow;
        }

        WelfareShowType CanGloryPraise(WelfareType type, int param = 0)
        {
            // Hidden when its flag is off; otherwise OperationActivityManager.CRS_GloryPraise
            // decides whether the effect is added.
            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673674u))
            {
                return WelfareShowType.NoShow;
            }
            if (OperationActivityManager.CRS_GloryPraise())
            {
                return WelfareShowType.ShowAndVfx;
            }
            return WelfareShowType.ShowNoVfx;
        }
        #endregion

        void OnNetMessage(GS2U_SyncServerTime msg)
        {
            if (msg != null)
            {
                // Sets GameTime's current time from the server, which the time-based checks here
                // then read.
                GameTime.SetCurTime = msg.m_time;
            }
        }

        /// <summary>
        /// Results are cached per type in m_signinAwardModel. On a miss, the first config of that
        /// type whose signtype matches is cached and returned. When none matches, null is returned
        /// and nothing is cached, so the next call queries the config again.
        /// </summary>
        public Cfgsigninaward GetSigninAwardModel(int type)
        {
            Cfgsigninaward award = null;
            if (!m_signinAwardModel.TryGetValue(type, out award))
            {
                List<Cfgsigninaward> awards = Cfgsigninaward.GetByType(type);
                if (awards != null)
                {
                    for (int i = 0; i < awards.Count; ++i)
                    {
                        if (awards[i] != null && awards[i].signtype == type)
                        {
                            m_signinAwardModel[type] = awards[i];
                            return awards[i];
                        }
                    }
                }
            }
            return award;
        }

        /// <summary>
        /// Nine slots addressed directly by sign type; each slot stays null until the sign-in
        /// message fills it.
        /// </summary>
        public SignInInfo[] m_checkInInfo = new SignInInfo[9];
        /// <summary>
        /// Re-sorted by sortId after every AddDailyInfo, and after ChangeDailyInfo on any type
        /// other than RechargeDay.
        /// </summary>
        public List<WelfareInfo> m_dailyInfo = new List<WelfareInfo>();
        Dictionary<int, Cfgsigninaward> m_signinAwardModel = new Dictionary<int, Cfgsigninaward>();
        /// <summary>
        /// One activity is added per exchange message, and the list is emptied by
        /// RefreshOperatorAct before a refresh request.
        /// </summary>
        public List<GS2U_OperateAct_Exchange> m_operatorActivity = new List<GS2U_OperateAct_Exchange>();
        NetMessageReg m_msgReg;

        void OnNetMessage(GS2U_BindPhoneResult msg)
        {
            // A bind result moves the phone slot to Check, and the award message below moves it to
            // Checked.
            ChangeMobileBindState(CheckType.MobileBind, CheckState.Check);
        }

        void OnNetMessage(BindPhoneAwardGet msg)
        {
            ChangeMobileBindState(CheckType.MobileBind, CheckState.Checked);
        }

        /// <summary>
        /// Unlike ChangeCheckState, the new state is written without comparing it to the old one,
        /// and no prompt is shown.
        /// </summary>
        void ChangeMobileBindState(CheckType type, CheckState state)
        {
            int index = (int)type;
            if (m_checkInInfo != null)
            {
                SignInInfo info = m_checkInInfo[index];
                if (info != null)
                {
                    info.m_signState = (byte)state;
                    ChangeDailyInfo(WelfareType.MobileBind);
                }
            }            
        }
        /// <summary>
        /// Gives the effect while any meditation exp is stored; without props the entry stays a
        /// plain show.
        /// </summary>
        WelfareShowType ChangeLeavedExp(WelfareType type, int param = 0)
        {
            if (LPersistentData.props != null)
            {
                if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_MeditationExp) <= 0)
                {
                    return WelfareShowType.ShowNoVfx;
                }
                else
                {
                    return WelfareShowType.ShowAndVfx;
                }
            }
            return WelfareShowType.ShowNoVfx;
        }
        public bool IsCanGetsFoods()
        {
            return false;
        }

        /// <summary>
        /// Runs its body once, until UninitializeData resets the flag. The day is taken four hours
        /// back, so the recharge day turns over at 4:00; for example, Tuesday 03:30 still counts as
        /// Monday. The timer registered with "4:00:00" then calls ChangeRechargeDaily(0), which
        /// leaves both totals at 0.
        /// </summary>
        void AddDailyRecharge()
        {
            if (!isInitRechargeDay)
            {
                isInitRechargeDay = true;
                getReward = 0;
                rechargeMoney = 0;
                dailyDay = GameTime.GetCurDateTime.AddHours(-4).DayOfWeek;
                AddDailyInfo(WelfareType.RechargeDay, CheRechargeDay);
                GameTime.AddFunc(ActionType.DailyRecharge, GameTime.GetCurTime, () =>
                {
                    ChangeRechargeDaily(0);
                }, "4:00:00");
            }
        }

        WelfareShowType CheRechargeDay(WelfareType type, int param = 0)
        {
            // As with the month card, a true flag hides the entry. Otherwise the effect is shown
            // when some tier for the current recharge day needs no more diamonds than were
            // recharged and has an id above the last reward taken. For example, with 500 recharged
            // and last reward 1, a tier with id 2 needing 300 qualifies.
            if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673609u))
            {
                return WelfareShowType.NoShow;
            }
            List<CfgDailyrecharge> cfgs = CfgDailyrecharge.GetDailyItemByGay(dailyDay);
            if (cfgs != null)
            {
                for (int i = 0; i < cfgs.Count; ++i)
                {
                    if (rechargeMoney >= cfgs[i].diamond && getReward < cfgs[i].id)
                    {
                        return WelfareShowType.ShowAndVfx;
                    }
                }
            }
            return WelfareShowType.ShowNoVfx;
        }

        /// <summary>
        /// value packs the recharged amount in bits 8 and up and the last reward id in the low 8
        /// bits, so 0x1F403 gives 500 and 3. When the 4:00-based day differs from the stored one,
        /// both totals are reset to 0 and value is ignored. The recharge panel, when open, receives
        /// the new totals.
        /// </summary>
        public void ChangeRechargeDaily(uint value)
        {
            AddDailyRecharge();
            System.DayOfWeek day = GameTime.GetCurDateTime.AddHours(-4).DayOfWeek;
            if (day != dailyDay)
            {
                rechargeMoney = 0;
                getReward = 0;
                dailyDay = day;
            }
            else
            {
                rechargeMoney = value >> 8;
                getReward = value & 0xFF;
            }
            ChangeDailyInfo(WelfareType.RechargeDay);
            RechargeActivityPanel rechargePanel = Common.UIManager.Instance.FindUISceneByType<RechargeActivityPanel>(false);
            if(rechargePanel != null)
            {
                rechargePanel.RechargeDailyChange(day, rechargeMoney, getReward);
            }
        }
        /// <summary>
        /// Absolute begin and end times of the lottery, worked out when the lottery message
        /// arrives.
        /// </summary>
        public ulong m_beginTime;
        public ulong m_endTime;
        public bool isActivityStart;
        public uint rechargeMoney;
        public uint getReward;
        public DayOfWeek dailyDay;
        bool isInitRechargeDay = false;
        List<byte> m_levelRewardList;
        Cfglevel_reward[] m_levelRewardAll;
        public GS2U_SevenMissionDataList m_GS2U_SevenMissionDataList;
        public GS2U_SevenMissionDataUpdate m_GS2U_SevenMissionDataUpdate;
        public GS2U_LotteryForTowerBeginTimeEndTime m_LotteryBeginTimeEndTime;
        void OnNetMessage(GS2U_WorldLevel msg)
        {
            // Stores the world level in LPersistentData and refreshes the main panel's world exp
            // display when that panel is present.
            if (msg != null)
            {
                PelnoTra.LPersistentData.worldLevel = msg.m_worldLevel;
                MainPanel mp = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
                if (mp != null && mp.m_roleAttribute != null)
                {
                    mp.m_roleAttribute.UpdateWorldExp();
                }
            }
        }

        void OnNetMessage(PlayerLevelReward msg)
        {
            // Replaces the received list with the server's full list and emits it to listeners.
            m_levelRewardList = msg.m_receiveRewardLevel;
            Game.Sig.player.emit_LevelReward(m_levelRewardList);
        }

        /// <summary>
        /// A level already in the list is ignored, and nothing is emitted. Otherwise the level is
        /// appended, creating the list if needed, and the full list is emitted.
        /// </summary>
        void OnNetMessage(GS2U_ReceivePlayerLevelRewardResult msg)
        {
            for (int i = 0; m_levelRewardList != null && i < m_levelRewardList.Count; ++i)
            {
                if (m_levelRewardList[i] == msg.m_level)
                {
                    return;
                }
            }
            if (m_levelRewardList == null)
            {
                m_levelRewardList = new List<byte>();
            }
            m_levelRewardList.Add(msg.m_level);
            Game.Sig.player.emit_LevelReward(m_levelRewardList);
        }

        void OnNetMessage(GS2U_SevenMissionDataList msg)
        {
            // A message without a mission list is dropped, and the previous list stays in place.
            if (msg == null || msg.m_lists == null)
            {
                return;
            }
            m_GS2U_SevenMissionDataList = msg;
            AddDailyInfo(WelfareType.SevendayTarget, CanShowSevenDayTarget);
        }

        void OnNetMessage(GS2U_SevenMissionDataUpdate msg)
        {
            if (msg == null)
            {
                return;
            }
            m_GS2U_SevenMissionDataUpdate = msg;
            AddDailyInfo(WelfareType.SevendayTarget, CanUpdateSevenDayTarget);
        }

        /// <summary>
        /// The message gives begin and end as offsets from now, so both are turned into absolute
        /// times by adding the current game time.
        /// </summary>
        void OnNetMessage(GS2U_LotteryForTowerBeginTimeEndTime msg)
        {
            if (msg == null)
            {
                return;
            }
            m_LotteryBeginTimeEndTime = msg;
            m_beginTime = (ulong)m_LotteryBeginTimeEndTime.m_beginTime + GameTime.GetCurTime;
            m_endTime = (ulong)m_LotteryBeginTimeEndTime.m_endTime + GameTime.GetCurTime;
        }

        /// <summary>
        /// Forwards the acknowledgement to whichever of the two welfare panels is open, then
        /// refreshes the money tree entry.
        /// </summary>
        void OnNetMessage(GS2U_MoneyTreeAck msg)
        {
            WelfarePanel welfare = Common.UIManager.Instance.FindUISceneByType<WelfarePanel>();
            NewWelfarePanel newWelfare = Common.UIManager.Instance.FindUISceneByType<NewWelfarePanel>();
            if (welfare != null)
            {
                welfare.MoneyTreeCheckState(msg);
            }
            if (newWelfare != null)
            {
                newWelfare.MoneyTreeCheckState(msg);
            }
            ChangeDailyInfo(WelfareType.MoneyTree);
        }

        /// <summary>
        /// The FoodsGets red point is marked only when NewWelfarePanel is open.
        /// </summary>
        void OnNetMessage(GS2U_EveryDayGetPower_Sync msg)
        {
            NewWelfarePanel newWelfare = Common.UIManager.Instance.FindUISceneByType<NewWelfarePanel>();
            if (newWelfare != null)
            {
                newWelfare.FoodGetsCheckState(msg.m_isGetSuc);
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.FoodsGets);
            }
        }

        /// <summary>
        /// ResetUI runs only when the started flag flips. A current time exactly equal to the begin
        /// or the end time matches neither branch, so the flag keeps its previous value at those
        /// moments.
        /// </summary>
        public void CalculationLotteryTime()
        {
            if (m_endTime < GameTime.GetCurTime || m_beginTime > GameTime.GetCurTime)
            {
                if (isActivityStart)
                {
                    isActivityStart = false;
                    ActivityPanel.ResetUI();
                }
            }

            else if (m_beginTime < GameTime.GetCurTime && m_endTime > GameTime.GetCurTime)
            {
                if (!isActivityStart)
                {
                    isActivityStart = true;
                    ActivityPanel.ResetUI();
                }
            }
        }

        string[] vipIconName = { "", "Crown_0", "Crown_1", "Crown_2" };

        public static float lastGetTime = float.MinValue;

        public List<byte> LevelRewardList
        {
            get
            {
                return m_levelRewardList;
            }
        }

        /// <summary>
        /// Linear search over all effect configs; returns null when no effect_id matches.
        /// </summary>
        public Cfgvip_card_effect GetVipCardEffect(int effectId)
        {
            Cfgvip_card_effect[] datas = Cfgvip_card_effect.GetAll();
            for (int i = 0; i < datas.Length; ++i)
            {
                if (datas[i].effect_id == effectId)
                {
                    return datas[i];
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown effect maps to level 0, which CheckVipOpen rejects, so the result is false.
        /// </summary>
        public bool CheckVipOpenByEffect(int effectID)
        {
            int type = GetVipLevelByEffectId(effectID);
            int leftTime = 0;
            return CheckVipOpen(type, out leftTime);
        }
        /// <summary>
        /// Types 1 to 3 select PriProp_Vip1 to PriProp_Vip3, each holding an expiry in server time;
        /// any other type gives false with leftDay 0. The card counts as open while its expiry lies
        /// ahead, with leftDay set to the whole days remaining.
        /// </summary>
        public bool CheckVipOpen(int type, out int leftDay)
        {
            leftDay = 0;
            if (type < 1 || type > 3)
            {
                return false;
            }
           RolebaseAttribute attribute = RolebaseAttribute.PubProp_Start;
            switch(type)
            {
                case 1:
                    attribute = RolebaseAttribute.PriProp_Vip1;
                    break;
                case 2:
                    attribute = RolebaseAttribute.PriProp_Vip2;
                    break;
                case 3:
                    attribute = RolebaseAttribute.PriProp_Vip3;
                    break;
            }
            var config = LPersistentData.props.GetBaseProp<ulong>(attribute);
            if (config > 0)
            {
                long curTime = (long)GameTime.GetCurServeTime;
                long overTime = (long)config;
                long leftTime = overTime - curTime;
                if (leftTime <= 0)
                {
                    return false;
                }
                // Integer division already truncates before FloorToInt; for example, 200000
                // seconds left gives 2 days.
                leftDay = Mathf.FloorToInt(leftTime / (3600 * 24));
                return true;
            }
            return false;
        }

        //             --1.基础特权, 2.进阶特权, 3.奢华特权
        public string GetVipIconName(int type)
        {
            // Types 1 to 3 pick their icon name from vipIconName; any other type returns null.
            if (type < 1 || type > 3)
            {
                return null;
            }
            return vipIconName[type];
        }

        public int GetVipLevelByEffectId(int effectId)
        {
            Cfgvip_card_effect cfg = GetVipCardEffect(effectId);
            if (cfg != null)
            {
                return Cfgvip_card_eco.Get(cfg.vip_card_id).type;
            }
            return 0;
        }

        public void OpenVipCardPanel()
        {
            // Opens the panel at the VIP card tab only when two server setting flags are on and
            // the welfare menu is active; otherwise a prompt is shown.
            if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673669u) 
                && Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673617u)
                && MainMenuPanel.IsMenuActive(TMenuType.Welfare))
            {
                NewWelfarePanel.Open(WelfareType.VIPCard);
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.vip_go_to_tips), null, null);
            }
        }

        void AttributeChange(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            // Only changes to the local player count. Meditation exp refreshes the leaved exp
            // entry, either sign-in property refreshes the every-day entry, and level refreshes
            // the grow gift entry.
            if (owner != null && owner.IsLocalPlayer())
            {
                switch (type)
                {
                    case RolebaseAttribute.PriProp_MeditationExp:
                        ChangeDailyInfo(WelfareType.LeavedExp);
                        break;
                    case RolebaseAttribute.PriProp_DailySignIn:
                    case RolebaseAttribute.PriProp_DailySignInReward:
                        ChangeDailyInfo(WelfareType.EveryDay);
                        break;
                    case RolebaseAttribute.Level:
                        ChangeDailyInfo(WelfareType.GrowGift);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
